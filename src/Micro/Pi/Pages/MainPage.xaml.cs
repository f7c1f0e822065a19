/*
 * Handles the main list screen's events; every action works through the bound MainViewModel. Add
 * picks a file through the registered IFileService, builds a new FileItem and opens the conversion
 * choice popup. That popup's message comes back to the constructor's subscription and starts the
 * conversion. Sort and Rename open popups that share this view model, Purchase pushes the purchase
 * page with a new CartViewModel, and each appearance asks the view model to load the list.
 */
using System;
using System.IO;
using FormsToolkit;
using Micro.Pi.Interfaces;
using Micro.Pi.Models;
using Micro.Pi.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Micro.Pi.Pages
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Null when BindingContext is not a MainViewModel; every handler below would then throw
        /// NullReferenceException.
        /// </summary>
        protected MainViewModel ViewModel => BindingContext as MainViewModel;

        public MainPage()
        {
            InitializeComponent();

            // SelectConversionPage sends the picked file with its chosen output extension.
            MessagingService.Current.Subscribe<FileItem>(this, Constants.MessageKeys.ConversionSelected,
                async (service, fileItem) => await ViewModel.ConvertFileItem(fileItem));
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Loading happens only when the view model's own check allows it.
            if (ViewModel.CanExcecuteLoadFileItemCommand())
            {
                await ViewModel.ExecuteLoadFileItemCommand();
            }
        }

        private async void Add_OnClicked(object sender, EventArgs e)
        {
            var filePath = await DependencyService.Get<IFileService>().PickFile();
            // Null or empty means the picker was cancelled.
            if (string.IsNullOrEmpty(filePath)) return;

            // For "C:\docs\Report.PDF" this gives FileName "Report.PDF" and FileExtension ".PDF",
            // dot and case kept, which is the form FileExtensions expects.
            var fileItem = new FileItem
            {
                Id = Guid.NewGuid().ToString(),
                CreatedDate = DateTime.Now,
                FileName = Path.GetFileName(filePath),
                FilePath = filePath,
                FileExtension = Path.GetExtension(filePath)
            };
            await PopupNavigation.PushAsync(new SelectConversionPage(fileItem));
        }

        private async void Sort_OnClicked(object sender, EventArgs e)
        {
            await PopupNavigation.PushAsync(new SortFilePage { BindingContext = ViewModel });
        }

        private async void Purchase_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PurchasePage { BindingContext = new CartViewModel() });
        }

        private async void Rename_OnClicked(object sender, EventArgs e)
        {
            // Only a row with an output file can be renamed.
            var row = (sender as MenuItem)?.CommandParameter as FileItemModel;
            if (row?.FilePath == null) return;

            await PopupNavigation.PushAsync(new RenamePage(row) { BindingContext = ViewModel });
        }
    }
}
