// Stand-in for Plugin.InAppBilling: no store is reached. It connects, quotes one price for any product
// asked, owns nothing and answers every purchase with null (unpaid); only a test's own call to
// MarkOwned makes a product owned.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType { InAppPurchase }

    public interface IInAppBillingVerifyPurchase
    {
        Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null);
    }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
        public string LocalizedPrice { get; set; }
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
    }
}

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static InAppBillingImplementation Current { get; } = new InAppBillingImplementation();
    }

    public class InAppBillingImplementation
    {
        public const string Price = "$0.99";

        readonly HashSet<string> _owned = new HashSet<string>();

        public void MarkOwned(string productId)
        {
            _owned.Add(productId);
        }

        public Task<bool> ConnectAsync()
        {
            return Task.FromResult(true);
        }

        public Task DisconnectAsync()
        {
            return Task.CompletedTask;
        }

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            // Any id gets a product at the fixed price; the real plugin asks the store and leaves
            // out unknown ids.
            return Task.FromResult(productIds.Select(p => new InAppBillingProduct { ProductId = p, LocalizedPrice = Price }));
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            return Task.FromResult<IEnumerable<InAppBillingPurchase>>(_owned.Select(p => new InAppBillingPurchase { ProductId = p }).ToList());
        }

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase)
        {
            // verifyPurchase is never called here, unlike the plugin, which checks the store's
            // signed data with it.
            return Task.FromResult(_owned.Contains(productId) ? new InAppBillingPurchase { ProductId = productId } : null);
        }
    }
}
