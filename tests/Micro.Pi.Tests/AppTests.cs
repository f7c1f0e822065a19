/*
 * These tests cover app start-up (the main page, its view model and a loaded interstitial ad), how
 * stored file items appear as list rows, and how output extensions map to icon names. The row test
 * also checks that a load run under a UI-like context changes the bound collection only on that
 * context's thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Micro.Pi.Models;
using Micro.Pi.Pages;
using Micro.Pi.Platform;
using Micro.Pi.Renderers.Admob;
using Micro.Pi.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace Micro.Pi.Tests
{
    public class AppTests : AppTest
    {
        [Fact]
        public void Start_ShowsMainPageAndLoadsInterstitial()
        {
            var app = Start();

            // Nothing has been pushed yet, so the current page is still the root.
            var page = Assert.IsType<MainPage>(Assert.IsType<NavigationPage>(app.MainPage).CurrentPage);
            Assert.IsType<MainViewModel>(page.BindingContext);
            var interstitial = Assert.IsType<AdmobInterstitial>(DependencyService.Get<IAdmobInterstitial>());
            Assert.Equal(AdmobId.AdsInterstitial, interstitial.AdUnitId);
            Assert.True(interstitial.IsLoaded);
        }

        [Fact]
        public void FileList_ShowsStoredRows_OnAppearingAndRefresh()
        {
            // The scan item points at an output file that does not exist until it is written
            // below. The gone item never gets its file, and the failed item has no output at all.
            var scan = new FileItem { Id = "1", FileName = "scan.tiff", OutputFileName = "scan.png", OutputFileExtension = ".png", OutputFileSize = "12.3 KB", FileStatus = FileStatus.Done };
            var gone = new FileItem { Id = "2", FileName = "old.bmp", OutputFileName = "old.png", OutputFileExtension = ".png", FileStatus = FileStatus.Done };
            var failed = new FileItem { Id = "3", FileName = "notes.txt", FileStatus = FileStatus.UploadFailed };
            scan.OutputFilePath = Path.Combine(Root, "scan.png");
            gone.OutputFilePath = Path.Combine(Root, "old.png");
            Start(scan, gone, failed);

            var listView = (ListView)MainPage.Content;
            // Before the file is written, the first row's last label reports it as missing.
            Assert.Equal("File not found", ((Label)Descendants(Rows(listView)[0]).OfType<Label>().Last()).Text);

            File.WriteAllText(scan.OutputFilePath, "png");
            // Refreshing is requested only once the list view allows it. The test then waits for
            // the reload to finish.
            WaitFor(() => ((IListViewController)listView).RefreshAllowed);
            ((IListViewController)listView).SendRefreshing();
            WaitFor(() => !ViewModel.IsBusy);

            var rows = Rows(listView).Select(row => Descendants(row).ToList()).ToList();
            var red = Color.FromRgba(255, 0, 0, 150);
            // The first label shows the output name when there is one, and the input name
            // otherwise, as for notes.txt.
            Assert.Equal(new[] { "scan.png", "old.png", "notes.txt" }, rows.Select(row => row.OfType<Label>().First().Text));
            Assert.Equal(new[] { "12.3 KB", "File not found", "Upload failed" }, rows.Select(row => row.OfType<Label>().Last().Text));
            // Rows with a problem use red with alpha 150. The row that has its output file keeps
            // the default colour.
            Assert.Equal(new[] { Color.Default, red, red }, rows.Select(row => row.OfType<Label>().Last().TextColor));
            Assert.Equal(new[] { "ic_done_black_24dp", "ic_done_black_24dp", "ic_error_outline_black_24dp" },
                rows.Select(row => ((FileImageSource)row.OfType<Image>().Last().Source).File));
            Assert.Equal(new[] { ColorEx.Primary, ColorEx.Primary, Color.Red }, rows.Select(row => row.OfType<Image>().Last().BackgroundColor));
            // Only the failed upload row shows its single button.
            Assert.Equal(new[] { false, false, true }, rows.Select(row => row.OfType<Button>().Single().IsVisible));
            // The first image of a row is the output-type icon, which is png for the .png output.
            Assert.Equal("png", ((FileImageSource)rows[0].OfType<Image>().First().Source).File);

            // The bound rows change on the thread that runs the load, as the list view needs.
            var threads = new List<int>();
            // The thread id is recorded for every collection change during the reload below.
            ViewModel.Items.CollectionChanged += (sender, e) => threads.Add(Environment.CurrentManagedThreadId);
            RunOnUiThread(ViewModel.ExecuteLoadFileItemCommand);
            // Every change ran on the test thread, which RunOnUiThread drains.
            Assert.Equal(new[] { Environment.CurrentManagedThreadId }, threads.Distinct());
        }

        [Theory]
        [InlineData(".PNG", "png")]
        [InlineData(".jpeg", "jpg")]
        [InlineData(".gif", "image")]
        [InlineData(".docx", "doc")]
        [InlineData(".xyz", "")]
        [InlineData(null, "")]
        public void OutputIcon_TestsSpecificKindsFirst(string extension, string icon)
        {
            // ".PNG" shows that matching ignores case. ".gif" falls through to the generic image
            // icon, while unknown and null extensions give an empty icon name.
            Assert.Equal(icon, new FileItem { OutputFileExtension = extension }.GetOutputIcon());
        }
    }
}
