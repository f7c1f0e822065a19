/*
 * These tests drive the app in-process and give each test a new temporary data folder. Start
 * writes the stored file list, boots the app through Host.Program.Start and waits for the first
 * load to finish. The static helpers then read the root MainPage, its view model and the stored
 * list. They press toolbar items, buttons and list rows through Xamarin.Forms controller
 * interfaces. Network tests point the static HttpClient proxy at a loopback port where the
 * conversion server may be started. RunOnUiThread supplies a queue-based SynchronizationContext so
 * that code posting back to a UI context runs on the test thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using FormsToolkit;
using Micro.Pi.Helpers;
using Micro.Pi.Models;
using Micro.Pi.Pages;
using Micro.Pi.ViewModels;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using PCLStorage;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Micro.Pi.Tests
{
    /// <summary>
    /// Each test starts the app through the host's own set-up, over a fresh data folder.
    /// </summary>
    public abstract class AppTest
    {
        /// <summary>
        /// This list is shared by every test. That works only because the assembly attribute above
        /// turns off parallel test runs and each constructor clears the list.
        /// </summary>
        protected static readonly List<string> Alerts = new List<string>();

        static AppTest()
        {
            // Xamarin.Forms sends this message whenever a page shows an alert. The list object is
            // the subscriber key, and it subscribes once for the whole run, so tests can wait for
            // an alert by its text.
            MessagingCenter.Subscribe<Page, AlertArguments>(Alerts, Page.AlertSignalName, (page, alert) => Alerts.Add(alert.Message));
        }

        protected AppTest()
        {
            // CreateTempSubdirectory makes a new, uniquely named folder on every call. The
            // variable is set before any test calls Start.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("micro-pi-tests").FullName);
            Alerts.Clear();
        }

        protected static string Root => FileSystem.Current.LocalStorage.Path;

        /// <summary>
        /// This cast only works after Start has run, and only while the navigation root is a
        /// MainPage.
        /// </summary>
        protected static MainPage MainPage => (MainPage)((NavigationPage)Application.Current.MainPage).RootPage;

        protected static MainViewModel ViewModel => (MainViewModel)MainPage.BindingContext;

        /// <summary>
        /// The list is deserialized from Settings on every read, so it shows what the app last
        /// saved rather than what the view model holds.
        /// </summary>
        protected static List<FileItem> Stored => JsonConvert.DeserializeObject<List<FileItem>>(Settings.FileList);

        protected static App Start(params FileItem[] stored)
        {
            // Only the newest MainPage may take the conversion message.
            if (Application.Current?.MainPage is NavigationPage previous)
            {
                // Only the previous root page is unsubscribed, because the subscriber key is that
                // page.
                MessagingCenter.Unsubscribe<MessagingService, FileItem>(previous.RootPage, Constants.MessageKeys.ConversionSelected);
            }
            // With no arguments this stores an empty JSON array, so the app starts with no rows.
            Settings.FileList = JsonConvert.SerializeObject(stored);
            var app = Host.Program.Start();
            // This waits until the initial load clears IsBusy, so callers see loaded rows.
            WaitFor(() => !ViewModel.IsBusy);
            return app;
        }

        protected static void WaitFor(Func<bool> condition)
        {
            // The condition is checked before the deadline. A condition that is already true
            // returns at once, and one that never becomes true fails the test after about 30
            // seconds of 20 ms polls.
            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "timed out");
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Runs the action as a UI thread does: what it posts back to its context runs on this thread.
        /// </summary>
        protected static void RunOnUiThread(Func<Task> action)
        {
            var context = new QueueContext();
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                var task = action();
                // The continuation uses the default scheduler, not the queue context, so it can
                // end the loop below even while nothing is draining the queue. It fires whether
                // the task succeeds, fails or is cancelled.
                task.ContinueWith(_ => context.Queue.CompleteAdding(), TaskScheduler.Default);
                // The loop runs each posted callback in order on this thread and blocks while the
                // queue is empty.
                foreach (var (callback, state) in context.Queue.GetConsumingEnumerable())
                {
                    callback(state);
                }
                // Exceptions from the action surface here, once every post queued before
                // completion has run.
                task.GetAwaiter().GetResult();
            }
            finally
            {
                // The caller's context is restored even if a callback throws.
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>
        /// Only Post is queued. Send keeps the base behaviour and runs the callback directly on the
        /// calling thread.
        /// </summary>
        class QueueContext : SynchronizationContext
        {
            public readonly BlockingCollection<(SendOrPostCallback, object)> Queue = new BlockingCollection<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => Queue.Add((d, state));
        }

        /// <summary>
        /// Single throws unless exactly one toolbar item has this text.
        /// </summary>
        protected static void Click(Page page, string toolbarItem)
        {
            ((IMenuItemController)page.ToolbarItems.Single(p => p.Text == toolbarItem)).Activate();
        }

        protected static void ClickButton(Element root, string button)
        {
            ((IButtonController)Descendants(root).OfType<Button>().Single(p => p.Text == button)).SendClicked();
        }

        protected static IEnumerable<Element> Descendants(Element element)
        {
            // The result is depth-first with each child followed by its own descendants, and the
            // root is left out. For example, children A (holding A1) and B give A, A1, B.
            return ((IElementController)element).LogicalChildren.SelectMany(p => new[] { p }.Concat(Descendants(p)));
        }

        protected static IReadOnlyList<Cell> Rows(ListView listView)
        {
            // The cells come back in item order, so an index here matches an index in the bound
            // list.
            return ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
        }

        protected static void Tap(ListView listView, int index)
        {
            ((IListViewController)listView).NotifyRowTapped(index, Rows(listView)[index]);
        }

        protected static int FreePort()
        {
            // Port 0 lets the OS pick a free loopback port, which is released on Stop so a server
            // can bind it later.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Points the app's HTTP requests at a proxy on the port, where the conversion server may listen.
        /// </summary>
        protected static void UseServerPort(int port)
        {
            // DefaultProxy is process-wide, so every HttpClient that uses the default proxy sends
            // its requests to this port, even while no server is listening there.
            System.Net.Http.HttpClient.DefaultProxy = new WebProxy($"http://127.0.0.1:{port}");
        }

        protected static async Task<WebApplication> StartServer(int port)
        {
            var server = ConvertServer.Program.Build(new[] { "--urls", $"http://127.0.0.1:{port}" });
            await server.StartAsync();
            return server;
        }
    }
}
