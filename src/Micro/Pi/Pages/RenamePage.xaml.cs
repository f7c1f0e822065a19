/*
 * A popup that renames a file on disk and then updates that file's record in the persisted file
 * list. The new path keeps the old directory and extension, and only the base name comes from the
 * text box. After the move, the FileItem with the matching Id gets the new output path and name,
 * the list is saved back to Settings, and the main view model reloads if its command can run.
 */
using Micro.Pi.Models;
using Micro.Pi.ViewModels;
using Newtonsoft.Json;
using PCLStorage;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Micro.Pi.Helpers;
using Micro.Pi.Interfaces;

namespace Micro.Pi.Pages
{
    public partial class RenamePage : PopupPage
    {
        protected MainViewModel ViewModel => BindingContext as MainViewModel;

        public FileItemModel FileItem { get; set;}

        public RenamePage(FileItemModel fileItem)
        {
            InitializeComponent();
            FileItem = fileItem;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            txtRename.Text = FileItem.FileName;
            txtRename.Focus();
        }

        private async void Cancel_OnClicked(object sender, EventArgs e)
        {
            await PopupNavigation.PopAsync();
        }

        private async void OK_OnClicked(object sender, EventArgs e)
        {
            // An empty name leaves the popup open and does nothing.
            if (txtRename.Text.Length <= 0) return;

            var extenstion = Path.GetExtension(FileItem.FilePath);
            var directory = Path.GetDirectoryName(FileItem.FilePath);
            // For example, FilePath /docs/a.png and the text b give /docs/b.png.
            var newFilePath = Path.Combine(directory, txtRename.Text + extenstion);

            // Because an existing target name is refused here, the ReplaceExisting option below
            // does not overwrite a different file found by this check.
            var checkFile = await FileSystem.Current.GetFileFromPathAsync(newFilePath);
            if (checkFile != null)
            {
                "Filename already exists.".ToToast(ToastNotificationType.Info);
                return;
            }

            var file = await FileSystem.Current.GetFileFromPathAsync(FileItem.FilePath);
            if (file == null)
            {
                "File not found".ToToast(ToastNotificationType.Info);
                return;
            }

            await file.MoveAsync(newFilePath , NameCollisionOption.ReplaceExisting);

            // Only the Output fields change, so the record keeps its source path; the list is
            // written back only when the Id is found.
            var fileList = JsonConvert.DeserializeObject<List<Models.FileItem>>(Settings.FileList);
            var item = fileList.FirstOrDefault(p => p.Id == FileItem.Id);
            if (item != null)
            {
                item.OutputFilePath = newFilePath;
                item.OutputFileName = Path.GetFileName(newFilePath);
                Settings.FileList = JsonConvert.SerializeObject(fileList);

                if (ViewModel.CanExcecuteLoadFileItemCommand())
                {
                    await ViewModel.ExecuteLoadFileItemCommand();
                }
            }

            await PopupNavigation.PopAsync();
        }
    }
}
