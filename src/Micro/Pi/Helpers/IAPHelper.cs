/*
 * Fills the static cache from the store, at most until both products are found. After a successful
 * connect it replaces the owned-purchases list and looks up both product ids, keeping each one by
 * matching ProductId. A failed connect returns with the cache unchanged. Exceptions reach the
 * caller.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Micro.Pi.IAP;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;

namespace Micro.Pi.Helpers
{
    /// <summary>
    /// The store's answers, kept until PurchasePage clears them: the owned purchases and the two
    /// products' info.
    /// </summary>
    public static class IAPHelper
    {
        public static List<InAppBillingPurchase> PurchasedProducts { get; } = new List<InAppBillingPurchase>();

        public static InAppBillingProduct RemoveAds { get; set; }

        public static InAppBillingProduct UnlimitedConversion { get; set; }

        public static async Task EnsureDataLoaded()
        {
            // Both products must be known to skip the store; if only one came back, the next call
            // asks again.
            if (RemoveAds != null && UnlimitedConversion != null) return;

            try
            {
                // Returning here still runs the finally block, so DisconnectAsync is called even
                // when the connect failed.
                if (!await CrossInAppBilling.Current.ConnectAsync()) return;

                // Clearing first keeps a repeated load from adding the same purchases twice.
                PurchasedProducts.Clear();
                PurchasedProducts.AddRange(await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase));

                var products = (await CrossInAppBilling.Current.GetProductInfoAsync(ItemType.InAppPurchase,
                    IAPConstants.RemoveAds, IAPConstants.UnlimitedConversion)).ToList();
                RemoveAds = products.FirstOrDefault(p => p.ProductId == IAPConstants.RemoveAds);
                UnlimitedConversion = products.FirstOrDefault(p => p.ProductId == IAPConstants.UnlimitedConversion);
            }
            finally
            {
                // Runs whether the calls succeed, throw or return early.
                await CrossInAppBilling.Current.DisconnectAsync();
            }
        }
    }
}
