namespace Micro.Pi
{
    public class AdmobId
    {
        public AdmobId()
        {
        }

        /// <summary>
        /// Read once in App.OnStart before the interstitial is loaded.
        /// </summary>
        public static string AdsInterstitial = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
    }
}
