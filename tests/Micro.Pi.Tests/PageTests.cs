/*
 * These tests drive the main page's popups and the purchase page: renaming a converted file,
 * sorting the stored list, and buying in-app products through the test billing implementation.
 * Each test seeds stored items with Start, activates toolbar items, context actions, buttons or
 * rows, waits for popups to close or alerts to appear, and checks both the files in the data
 * folder and the stored list. A last test checks that purchase verification rejects a signature it
 * cannot check.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Micro.Pi.Helpers;
using Micro.Pi.IAP;
using Micro.Pi.Models;
using Micro.Pi.Pages;
using Plugin.InAppBilling;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace Micro.Pi.Tests
{
    public class PageTests : AppTest
    {
        [Fact]
        public void Rename_MovesOutputFile_RefusingTakenAndEmptyNames()
        {
            var scan = new FileItem { Id = "1", FileName = "scan.tiff", OutputFileName = "scan.png", FileStatus = FileStatus.Done };
            scan.OutputFilePath = Path.Combine(Root, "scan.png");
            File.WriteAllText(scan.OutputFilePath, "png");
            // taken.png is placed in the data folder so that the name "taken" collides once the
            // extension is added.
            File.WriteAllText(Path.Combine(Root, "taken.png"), "png");
            Start(scan, new FileItem { Id = "2", FileName = "notes.txt", FileStatus = FileStatus.UploadFailed });
            var rows = Rows((ListView)MainPage.Content);
            var popups = PopupNavigation.PopupStack.Count;

            ((IMenuItemController)rows[1].ContextActions.Single()).Activate();
            Assert.Equal(popups, PopupNavigation.PopupStack.Count);

            ((IMenuItemController)rows[0].ContextActions.Single()).Activate();
            var page = Assert.IsType<RenamePage>(PopupNavigation.PopupStack.Last());
            var name = page.FindByName<Entry>("txtRename");
            // The entry starts with the current output name.
            Assert.Equal("scan.png", name.Text);

            name.Text = "taken";
            ClickButton(page, "OK");
            WaitFor(() => Alerts.Contains("Filename already exists."));
            // An empty name neither moves the file nor closes the popup.
            name.Text = "";
            ClickButton(page, "OK");
            Assert.True(File.Exists(scan.OutputFilePath));
            Assert.Same(page, PopupNavigation.PopupStack.Last());

            name.Text = "invoice";
            ClickButton(page, "OK");
            // A valid name closes the popup, bringing the stack back to its earlier count.
            WaitFor(() => PopupNavigation.PopupStack.Count == popups);

            var invoice = Path.Combine(Root, "invoice.png");
            Assert.True(File.Exists(invoice));
            Assert.False(File.Exists(scan.OutputFilePath));
            Assert.Equal(("invoice.png", invoice), (Stored[0].OutputFileName, Stored[0].OutputFilePath));
            // The row now shows the new output name.
            Assert.Equal("invoice.png", ViewModel.Items[0].FileName);
        }

        [Fact]
        public void Sort_StoresByNameOrNewestFirst_CancelKeepsOrder()
        {
            // Item a is the newest, b is one day old and x is two days old. The stored order b, x,
            // a matches neither sort.
            var now = DateTime.Now;
            Start(new FileItem { Id = "b", FileName = "b.tiff", OutputFileName = "b.png", CreatedDate = now.AddDays(-1) },
                new FileItem { Id = "x", FileName = "x.png", CreatedDate = now.AddDays(-2) },
                new FileItem { Id = "a", FileName = "a.tiff", OutputFileName = "a.png", CreatedDate = now });

            // This helper opens the sort popup, picks the radio button, presses the button, and
            // waits until the popup is gone and any reload has finished.
            void Sort(string by, string button)
            {
                Click(MainPage, "Sort");
                var page = Assert.IsType<SortFilePage>(PopupNavigation.PopupStack.Last());
                page.FindByName<RadioButton>(by).IsChecked = true;
                ClickButton(page, button);
                WaitFor(() => !PopupNavigation.PopupStack.Contains(page) && !ViewModel.IsBusy);
            }

            Sort("radName", "Cancel");
            Assert.Equal(new[] { "b", "x", "a" }, Stored.Select(p => p.Id));

            Sort("radName", "OK");
            // In the stored order after sorting by name, x (which has no output name) comes ahead
            // of a and b.
            Assert.Equal(new[] { "x", "a", "b" }, Stored.Select(p => p.Id));
            Assert.Equal(new[] { "x.png", "a.png", "b.png" }, ViewModel.Items.Select(p => p.FileName));

            Sort("radDate", "OK");
            // Sorting by date puts the newest first: a (now), then b (one day ago), then x (two
            // days ago).
            Assert.Equal(new[] { "a", "b", "x" }, Stored.Select(p => p.Id));
        }

        [Fact]
        public void Purchase_ListsProducts_UnpaidFails_OwnedShowsPurchased()
        {
            Start();
            Click(MainPage, "Purchase");
            var page = Assert.IsType<PurchasePage>(((NavigationPage)Application.Current.MainPage).CurrentPage);
            var available = page.FindByName<ListView>("lvAvailableItems");
            // Products load asynchronously, so the test waits until both rows exist.
            WaitFor(() => Rows(available).Count == 2);

            Assert.True(page.FindByName<Label>("lblPurchasedEmtpy").IsVisible);
            Assert.Equal(new[] { "Remove Ads", "Unlimited Conversion" }, Rows(available).Select(p => ((ConversionModel)p.BindingContext).Name));
            // Every product shows the price reported by the test billing implementation.
            Assert.All(Rows(available), p => Assert.Equal(InAppBillingImplementation.Price, ((ConversionModel)p.BindingContext).Price));

            Tap(available, 0);
            // Tapping an unowned product fails the purchase and raises an alert.
            WaitFor(() => Alerts.Contains("Failed to make the purchase"));

            CrossInAppBilling.Current.MarkOwned(IAPConstants.RemoveAds);
            Tap(available, 0);
            // Once the product is owned, the same tap moves it from the available list to the
            // purchased list.
            WaitFor(() => Rows(page.FindByName<ListView>("lvPurchasedItems")).Count == 1 && Rows(available).Count == 1);

            var purchased = (ConversionModel)Rows(page.FindByName<ListView>("lvPurchasedItems"))[0].BindingContext;
            Assert.Equal((ConversionType.RemoveAds, ConversionStatus.Unlocked), (purchased.Type, purchased.Status));
            Assert.Equal(ConversionType.Unlimited, ((ConversionModel)Rows(available)[0].BindingContext).Type);
            Assert.False(page.FindByName<Label>("lblPurchasedEmtpy").IsVisible);
        }

        [Fact]
        public async Task IAPVerify_RefusesSignatureItCannotCheck()
        {
            // The signature is well-formed Base64 of 256 bytes, and verification must still report
            // false.
            Assert.False(await new IAPVerify().VerifyPurchase("{\"productId\":\"removeads\"}", Convert.ToBase64String(new byte[256])));
        }
    }
}
