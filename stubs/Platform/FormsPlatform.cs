// Stand-in for the phone platform that hosts a Xamarin.Forms app (what Forms.Init and LoadApplication do
// in a platform head): no screen is drawn. Pages that are shown are platform-enabled and get their
// appearing call; each alert is printed as "[title] message" and answered.
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Micro.Pi.Platform
{
    public static class FormsPlatform
    {
        static readonly object _alertSubscriber = new object();
        static bool _initialized;

        public static void Init()
        {
            if (_initialized) return;
            _initialized = true;

            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            // Each alert is printed and answered true at once, unlike a real platform, which shows
            // a dialog and waits for the user's choice.
            MessagingCenter.Subscribe<Page, AlertArguments>(_alertSubscriber, Page.AlertSignalName, (page, alert) =>
            {
                Console.WriteLine($"[{alert.Title}] {alert.Message}");
                alert.SetResult(true);
            });
        }

        public static void LoadApplication(Application application)
        {
            Application.Current = application;
            application.SendStart();
            Show(application.MainPage);
            if (application.MainPage is NavigationPage navigationPage)
            {
                Show(navigationPage.RootPage);
                navigationPage.Pushed += (sender, e) => Show(e.Page);
            }
        }

        static void Show(Page page)
        {
            page.IsPlatformEnabled = true;
            page.SendAppearing();
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;

            /// <summary>
            /// Gives the OS family name, such as Unix or Win32NT, instead of the Android or iOS a
            /// real Xamarin.Forms platform reports; MicroService sends this value to the server.
            /// </summary>
            public string RuntimePlatform => Environment.OSVersion.Platform.ToString();

            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            /// <summary>
            /// Runs the action at once on the calling thread, whereas a real platform queues it for
            /// the UI thread.
            /// </summary>
            public void BeginInvokeOnMainThread(Action action) => action();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Large => 18, _ => 14
            };

            public Color GetNamedColor(string name) => Color.Default;

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => { if (!callback()) timer.Dispose(); }, null, interval, interval);
            }

            public Ticker CreateTicker() => throw new NotSupportedException();

            public Task<System.IO.Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            public void OpenUriAction(Uri uri) => throw new NotSupportedException();

            public void QuitApplication() => throw new NotSupportedException();
        }
    }
}
