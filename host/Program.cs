/*
 * Starts the app on the console-hosted platform, then prints what its main screen shows. Start
 * initializes the platform, registers this head's device info, console file picker and
 * interstitial with DependencyService, then builds App and loads it, which shows and sends
 * appearing to the main page. Main waits for the main view model to stop being busy, then prints
 * the page title, the toolbar item texts and one "name: status" line per row.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Micro.Pi.Interfaces;
using Micro.Pi.Platform;
using Micro.Pi.Renderers.Admob;
using Micro.Pi.ViewModels;
using PCLStorage;
using Xamarin.Forms;

namespace Micro.Pi.Host
{
    /// <summary>
    /// The platform head's part: registers the head's services, loads the app and prints its main screen.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // Start returns the already-loaded app.
            var app = Start();
            // The casts assume a NavigationPage whose current page is bound to a MainViewModel;
            // anything else throws InvalidCastException.
            var page = ((NavigationPage)app.MainPage).CurrentPage;
            var viewModel = (MainViewModel)page.BindingContext;
            // Checks every 10 ms; if IsBusy never turns false, this never returns.
            while (viewModel.IsBusy)
            {
                Thread.Sleep(10);
            }

            Console.WriteLine(page.Title);
            Console.WriteLine(string.Join(" | ", page.ToolbarItems.Select(p => p.Text)));
            foreach (var row in viewModel.Items)
            {
                Console.WriteLine($"{row.FileName}: {row.ProgressStatus}");
            }
        }

        public static App Start()
        {
            // Init registers the system resources provider that the Application constructor reads,
            // so it must run before new App().
            FormsPlatform.Init();
            DependencyService.Register<IDevice, HostDevice>();
            DependencyService.Register<IFileService, HostFileService>();
            DependencyService.Register<IAdmobInterstitial, AdmobInterstitial>();

            var app = new App();
            FormsPlatform.LoadApplication(app);
            return app;
        }
    }

    class HostDevice : IDevice
    {
        public string PackageName => "com.micro.pi";

        /// <summary>
        /// MicroService sends this value, escaped, as the device id in the upload URL.
        /// </summary>
        public string DeviceId => Environment.MachineName;

        public string Model => RuntimeInformation.OSDescription;

        public string Version => Environment.OSVersion.VersionString;

        public string AppName => "Micro.Pi";

        public string AppVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }

    class HostFileService : IFileService
    {
        public IFolder RootFolder => FileSystem.Current.LocalStorage;

        /// <summary>
        /// Asks for a path on the console; an empty answer cancels.
        /// </summary>
        public Task<string> PickFile()
        {
            Console.Write("File to convert: ");
            var path = Console.ReadLine();
            // Null (end of input), empty or blank input gives null, which MainPage treats as a
            // cancel; otherwise the path is trimmed, so "  a.png " becomes "a.png".
            return Task.FromResult(string.IsNullOrWhiteSpace(path) ? null : path.Trim());
        }
    }
}
