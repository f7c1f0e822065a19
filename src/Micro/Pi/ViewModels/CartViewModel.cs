using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Micro.Pi.Data;
using Micro.Pi.Helpers;
using Micro.Pi.IAP;
using Micro.Pi.Interfaces;
using Micro.Pi.Models;
using MvvmHelpers;
using Plugin.Settings;
using Xamarin.Forms;

namespace Micro.Pi.ViewModels
{
    /// <summary>
    /// Splits the in-app products into those already owned (shown as unlocked) and those still for
    /// sale (shown as locked with a price).
    /// </summary>
    public class CartViewModel : BaseNavigationViewModel
    {
        public ObservableRangeCollection<ConversionModel> AvailableProducts { get; set; }
        public ObservableRangeCollection<ConversionModel> PurchasedProducts { get; set; }

        public CartViewModel()
        {
            AvailableProducts = new ObservableRangeCollection<ConversionModel>();
            PurchasedProducts = new ObservableRangeCollection<ConversionModel>();
        }

        public async Task LoadProducts()
        {
            IsBusy = true;
            // Purchase data must be loaded before PurchasedProducts and the localized prices are
            // read below.
            await IAPHelper.EnsureDataLoaded();
            // Only the product ids, used to decide which items still go into the for-sale list.
            var purchaseProducts = IAPHelper.PurchasedProducts.Select(p => p.ProductId).ToList();

            // Purchases other than the two known products are ignored here.
            var purchasedProducts = IAPHelper.PurchasedProducts
                .Where(p => p.ProductId == IAPConstants.UnlimitedConversion || p.ProductId == IAPConstants.RemoveAds)
                .Select(p => new ConversionModel
                {
                    Type = p.ProductId == IAPConstants.UnlimitedConversion ? ConversionType.Unlimited : ConversionType.RemoveAds,
                    Status = ConversionStatus.Unlocked
                }).ToList();
            PurchasedProducts.ReplaceRange(purchasedProducts);

            var products = new List<ConversionModel>();

            // A product is offered only if it is not owned, so with both owned AvailableProducts
            // ends up empty.
            if (!purchaseProducts.Contains(IAPConstants.RemoveAds))
            {
                var product = new ConversionModel
                {
                    Type = ConversionType.RemoveAds,
                    Price = IAPHelper.RemoveAds.LocalizedPrice,
                    Status = ConversionStatus.Locked
                };

                products.Add(product);
            }

            if (!purchaseProducts.Contains(IAPConstants.UnlimitedConversion))
            {
                var product = new ConversionModel
                {
                    Type = ConversionType.Unlimited,
                    Price = IAPHelper.UnlimitedConversion.LocalizedPrice,
                    Status = ConversionStatus.Locked
                };

                products.Add(product);
            }

            AvailableProducts.ReplaceRange(products);

            // IsBusy is not reset if loading throws above, since there is no try/finally.
            IsBusy = false;
        }
    }
}
