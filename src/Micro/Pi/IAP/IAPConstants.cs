/*
 * Builds in-app product IDs by adding a suffix to the device package name, which is fetched again
 * on every read.
 */
using Xamarin.Forms;
using Micro.Pi.Interfaces;

namespace Micro.Pi.IAP
{
    public class IAPConstants
    {
        public static string RemoveAds => $"{DependencyService.Get<IDevice>().PackageName}.removeads";

        public static string UnlimitedConversion => $"{DependencyService.Get<IDevice>().PackageName}.unlimited";
    }
}
