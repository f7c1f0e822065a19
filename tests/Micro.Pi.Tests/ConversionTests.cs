/*
 * These tests run the whole add-and-convert flow against the conversion server on a loopback port.
 * AddFile feeds the picker a path through standard input, presses Add and taps a format in the
 * popup that opens. The tests then wait on the view model row and check the stored item, the
 * output file's real format and the popup stack. The cases cover a successful PNG-to-JPEG
 * conversion, a cancelled pick, a conversion the server cannot perform, and a retry after the
 * upload failed with no server.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Micro.Pi.Models;
using Micro.Pi.Pages;
using Rg.Plugins.Popup.Services;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;
using Xamarin.Forms;
using Image = SixLabors.ImageSharp.Image;
using Xunit;

namespace Micro.Pi.Tests
{
    public class ConversionTests : AppTest
    {
        static string NewFile(string name)
        {
            // Each picked file gets its own temporary folder, away from the app's data folder, so
            // names never clash between tests.
            return Path.Combine(Directory.CreateTempSubdirectory("micro-pi-picked").FullName, name);
        }

        /// <summary>
        /// Answers the picker with the path, then taps the format in the popup.
        /// </summary>
        static void AddFile(string path, string format)
        {
            // The trailing newline ends the answer so a single line read returns the path.
            Console.SetIn(new StringReader(path + "\n"));
            Click(MainPage, "Add");
            var popup = Assert.IsType<SelectConversionPage>(PopupNavigation.PopupStack.Last());
            var conversions = popup.FindByName<ListView>("lvConversions");
            // If the format text is absent, IndexOf gives -1 and the row lookup throws.
            Tap(conversions, Rows(conversions).Select(p => ((TextCell)p).Text).ToList().IndexOf(format));
        }

        [Fact]
        public async Task Add_ConvertsPngToJpeg_AndCancelledPickStoresNothing()
        {
            var port = FreePort();
            UseServerPort(port);
            await using var server = await StartServer(port);
            Start();
            // The count is recorded so the test can check that no popup is opened or left behind.
            var popups = PopupNavigation.PopupStack.Count;

            // An empty answer stands for a cancelled pick, and the unchanged popup count shows
            // nothing followed.
            Console.SetIn(new StringReader("\n"));
            Click(MainPage, "Add");
            Assert.Equal(popups, PopupNavigation.PopupStack.Count);

            var png = NewFile("photo.png");
            using (var image = new Image<Rgba32>(4, 4))
            {
                image.SaveAsPng(png);
            }
            AddFile(png, "To JPEG");
            WaitFor(() => ViewModel.Items.FirstOrDefault()?.StatusIcon == "ic_done_black_24dp");

            var item = Assert.Single(Stored);
            Assert.Equal(FileStatus.Done, item.FileStatus);
            Assert.Equal(("photo.png", png, ".png"), (item.FileName, item.FilePath, item.FileExtension));
            // The output takes the input's base name with the target extension and is placed in
            // the app's data folder.
            Assert.Equal(Path.Combine(Root, "photo.jpeg"), item.OutputFilePath);
            Assert.IsType<JpegFormat>(Image.DetectFormat(item.OutputFilePath));
            // The stored size is the output file's byte length followed by " B".
            Assert.Equal($"{new FileInfo(item.OutputFilePath).Length} B", item.OutputFileSize);
            Assert.Equal(item.OutputFileSize, ViewModel.Items.Single().ProgressStatus);
            Assert.Equal(popups, PopupNavigation.PopupStack.Count);
        }

        [Fact]
        public async Task Add_TextFileToPng_EndsConvertFailed()
        {
            var port = FreePort();
            UseServerPort(port);
            await using var server = await StartServer(port);
            // A row stored beforehand lets the test check where the new item goes in the list.
            Start(new FileItem { Id = "old", FileName = "old.txt", FileStatus = FileStatus.UploadFailed });
            var text = NewFile("notes.txt");
            File.WriteAllText(text, "not an image");

            AddFile(text, "To PNG");
            WaitFor(() => ViewModel.Items.FirstOrDefault()?.ProgressStatus == "Convert failed");

            // The new item is stored ahead of the older one.
            Assert.Equal(new[] { FileStatus.ConvertFailed, FileStatus.UploadFailed }, Stored.Select(p => p.FileStatus));
            Assert.True(ViewModel.Items.First().RetryEnabled);
        }

        [Fact]
        public async Task Retry_AfterUploadFailed_EndsDone()
        {
            var port = FreePort();
            UseServerPort(port);
            // No server is listening on the port yet, so the first upload fails.
            Start();
            var tiff = NewFile("scan.tiff");
            using (var image = new Image<Rgba32>(4, 4))
            {
                image.SaveAsTiff(tiff);
            }

            AddFile(tiff, "To PNG");
            WaitFor(() => ViewModel.Items.FirstOrDefault()?.ProgressStatus == "Upload failed");

            // The server now binds the same port the proxy already points at, so the retry can
            // succeed.
            await using var server = await StartServer(port);
            var listView = (ListView)MainPage.Content;
            ClickButton(Rows(listView)[0], "Retry");
            WaitFor(() => ViewModel.Items.FirstOrDefault()?.StatusIcon == "ic_done_black_24dp");

            var item = Assert.Single(Stored);
            Assert.Equal(Path.Combine(Root, "scan.png"), item.OutputFilePath);
            Assert.IsType<PngFormat>(Image.DetectFormat(item.OutputFilePath));
        }
    }
}
