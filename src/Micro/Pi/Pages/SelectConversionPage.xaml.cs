/*
 * A popup listing four image output formats. Tapping one sets the passed-in file item's output
 * extension, sends that item under the ConversionSelected message key, and closes the popup. The
 * item is changed in place, so the sender and any receivers share the same instance.
 */
using System;
using Micro.Pi.Models;
using Rg.Plugins.Popup.Pages;
using System.Collections.Generic;
using Xamarin.Forms;
using FormsToolkit;
using Rg.Plugins.Popup.Services;

namespace Micro.Pi.Pages
{
    public partial class SelectConversionPage : PopupPage
    {
        public FileItem SelectedFileItem { get; set; }
        public SelectConversionPage(FileItem selectedFileItem)
        {
            InitializeComponent();
            this.SelectedFileItem = selectedFileItem;
            // These Icon values match the names that FileItemExtension returns for the same
            // formats.
            lvConversions.ItemsSource = new List<Item>{
                new Item{Icon = "png" , Name = "To PNG"},
                new Item{Icon = "jpg" , Name = "To JPEG"},
                new Item{Icon = "tiff" , Name = "To TIFF"},
                new Item{Icon = "bmp" , Name = "To BMP"},
            };

            lvConversions.ItemTapped += async (sender, args) =>
            {
                lvConversions.SelectedItem = null;
                // The switch matches on the display name, so any change to a label must also be
                // made here; JPEG maps to .jpeg. A name that matches no case leaves the extension
                // unchanged, but the message is still sent.
                switch ((args.Item as Item).Name)
                {
                    case "To PNG":
                        SelectedFileItem.OutputFileExtension = ".png";
                        break;
                    case "To JPEG":
                        SelectedFileItem.OutputFileExtension = ".jpeg";
                        break;
                    case "To TIFF":
                        SelectedFileItem.OutputFileExtension = ".tiff";
                        break;
                    case "To BMP":
                        SelectedFileItem.OutputFileExtension = ".bmp";
                        break;
                    default:
                        break;
                }

                MessagingService.Current.SendMessage<FileItem>(Constants.MessageKeys.ConversionSelected, SelectedFileItem);
                await PopupNavigation.PopAsync();
            };

            // A fixed height for the four rows, 71 each.
            lvConversions.HeightRequest = 284;
        }
    }

    /// <summary>
    /// Row data for the list. Icon names the format icon, and Name is both the shown label and the
    /// key the tap handler switches on.
    /// </summary>
    public class Item
    {
        public string Icon { get; set; }
        public string Name { get; set; }
    }
}
