/*
 * An interstitial ad with a settable unit id; the host registers AdmobInterstitial for it.
 */
namespace Micro.Pi.Renderers.Admob
{
    public interface IAdmobInterstitial
    {
        string AdUnitId { get; set; }

        void Load();
    }
}
