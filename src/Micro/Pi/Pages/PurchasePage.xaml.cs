/*
 * Shows purchased and available in-app products from a CartViewModel and buys a product when an
 * available row is tapped. The first appearance loads the products once, guarded by the view
 * model's IsInitialized flag. BindData then switches between the empty labels and the lists and
 * sizes each list. A purchase connects to billing, buys the product, clears IAPHelper's cached
 * product state, rebinds, then updates the ad and unlimited settings, and disconnects afterward.
 */
using Micro.Pi.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using Micro.Pi.IAP;
using Micro.Pi.Models;
using Micro.Pi.Helpers;

namespace Micro.Pi.Pages
{
    public partial class PurchasePage : ContentPage
    {
        protected CartViewModel ViewModel => BindingContext as CartViewModel;

        public PurchasePage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The flag is set before awaiting, so a second OnAppearing during the load sees it set
            // and returns without starting another load.
            if (ViewModel.IsInitialized) return;
            ViewModel.IsInitialized = true;
            await BindData();
        }

        private async void AvailableItems_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;

            var producId = (e.Item as ConversionModel)?.ProductId;

            try
            {
                var connected = await CrossInAppBilling.Current.ConnectAsync();

                if (!connected)
                {
                    await DisplayAlert("Connectivity Error", "Unable to connect to the internet.", "OK");
                    return;
                }

                var purchase = await CrossInAppBilling.Current.PurchaseAsync(producId, ItemType.InAppPurchase, "payload", new IAPVerify());
                if (purchase == null)
                {
                    await DisplayAlert("Error", "Failed to make the purchase", "OK");
                }
                else
                {
                    // Reload runs before the settings change, so the rebinding happens while
                    // HasAds and IsUnlimited still hold their old values.
                    await Reload();

                    // Both IDs are rebuilt from the package name for each comparison.
                    if (purchase.ProductId == IAPConstants.RemoveAds)
                    {
                        Settings.HasAds = false;
                    }

                    if (purchase.ProductId == IAPConstants.UnlimitedConversion)
                    {
                        Settings.IsUnlimited = true;
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
            finally
            {
                // Errors from disconnecting are caught and dropped so that none of them escapes
                // from this async void handler.
                try
                {
                    await CrossInAppBilling.Current.DisconnectAsync();
                }
                catch {}
            }
        }

        private async void PurchasedItems_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }

        /// <summary>
        /// Each list's height is its row count times 61; for example, 3 purchased items give 183.
        /// An empty list is hidden and its label is shown instead.
        /// </summary>
        private async Task BindData()
        {
            await ViewModel.LoadProducts();

            if (ViewModel.PurchasedProducts.Count > 0)
            {
                lblPurchasedEmtpy.IsVisible = false;
                lvPurchasedItems.IsVisible = true;
                lvPurchasedItems.HeightRequest = ViewModel.PurchasedProducts.Count * 61;
            }
            else
            {
                lblPurchasedEmtpy.IsVisible = true;
                lvPurchasedItems.IsVisible = false;
            }

            if (ViewModel.AvailableProducts.Count > 0)
            {
                lblProductEmpty.IsVisible = false;
                lvAvailableItems.IsVisible = true;
                lvAvailableItems.HeightRequest = ViewModel.AvailableProducts.Count * 61;
            }
            else
            {
                lblProductEmpty.IsVisible = true;
                lvAvailableItems.IsVisible = false;
            }
        }

        /// <summary>
        /// Empties IAPHelper's cached purchases and both product fields before rebinding, so the
        /// next load starts from a cleared state.
        /// </summary>
        private async Task Reload()
        {
            IAPHelper.PurchasedProducts.Clear();
            IAPHelper.UnlimitedConversion = null;
            IAPHelper.RemoveAds = null;

            await BindData();
        }
    }
}
