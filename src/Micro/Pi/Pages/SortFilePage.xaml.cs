/*
 * A popup for choosing the file list order, which is stored in Settings.OrderBy as 0 for date and
 * 1 for name. Confirming a changed choice reorders the persisted JSON list itself, saves it, and
 * asks the main view model to reload.
 */
using Micro.Pi.Models;
using Micro.Pi.ViewModels;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Micro.Pi.Helpers;

namespace Micro.Pi.Pages
{
    public partial class SortFilePage : PopupPage
    {
        protected MainViewModel ViewModel => BindingContext as MainViewModel;

        public SortFilePage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Any stored value other than 0 checks the name option.
            if (Settings.OrderBy == 0)
            {
                radDate.IsChecked = true;
            }
            else
            {
                radName.IsChecked = true;
            }
        }

        private async void OK_OnClicked(object sender, System.EventArgs e)
        {
            var orderBy = radDate.IsChecked ? 0 : 1;
            // If the choice is unchanged, OK only closes the popup and leaves the stored list as
            // it is.
            if(Settings.OrderBy != orderBy)
            {
                Settings.OrderBy = orderBy;
                var fileList = JsonConvert.DeserializeObject<List<Models.FileItem>>(Settings.FileList);
                if(Settings.OrderBy == 0)
                {
                    // Newest first.
                    fileList = fileList.OrderByDescending(p => p.CreatedDate).ToList();
                }
                else if(Settings.OrderBy == 1)
                {
                    // Sorted by output name, with ties broken by source name; under the default
                    // string comparer, entries with a null output name sort first.
                    fileList = fileList.OrderBy(p => p.OutputFileName).ThenBy(p => p.FileName).ToList();
                }
                Settings.FileList = JsonConvert.SerializeObject(fileList);
                if (ViewModel.CanExcecuteLoadFileItemCommand())
                {
                    await ViewModel.ExecuteLoadFileItemCommand();
                }
            }

            await PopupNavigation.PopAsync();
        }

        private async void Cancel_OnClicked(object sender, System.EventArgs e)
        {
            await PopupNavigation.PopAsync();
        }
    }
}
