// Stand-in for the AdMob interstitial that the platform heads implement: no ad is requested; it records
// the unit id and prints that the interstitial was loaded.
using System;
using Micro.Pi.Renderers.Admob;

namespace Micro.Pi.Platform
{
    public class AdmobInterstitial : IAdmobInterstitial
    {
        public string AdUnitId { get; set; }

        public bool IsLoaded { get; private set; }

        public void Load()
        {
            IsLoaded = true;
            Console.WriteLine($"Interstitial {AdUnitId} loaded");
        }
    }
}
