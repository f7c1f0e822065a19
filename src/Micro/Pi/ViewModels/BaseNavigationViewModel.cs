using System.Collections.Generic;
using System.Threading.Tasks;
using Micro.Pi.Data;
using MvvmHelpers;
using Xamarin.Forms;

namespace Micro.Pi.ViewModels
{
    /// <summary>
    /// Base for view models that act as their own INavigation by forwarding every call to the
    /// current main page's navigation, so pages can be pushed or popped without holding a page
    /// reference.
    /// </summary>
    public abstract class BaseNavigationViewModel : BaseViewModel, INavigation
    {
        protected readonly IMicroService _microService;

        protected BaseNavigationViewModel()
        {
            _microService = new MicroService();
        }

        /// <summary>
        /// Looked up on every call rather than cached, so it always follows whatever page is
        /// currently set as Application.Current.MainPage; it is null before a main page exists.
        /// </summary>
        INavigation _navigation
        {
            get { return Application.Current?.MainPage?.Navigation; }
        }

        public void InsertPageBefore(Page page, Page before)
        {
            // Unlike the other members this call has no null check, so it throws if no main page
            // is set yet.
            this._navigation.InsertPageBefore(page, before);
        }

        public async Task<Page> PopAsync()
        {
            // When there is no navigation, the pop methods return a null page instead of throwing.
            var task = this._navigation?.PopAsync();
            return task != null ? await task : await Task.FromResult((Page)null);
        }

        public async Task<Page> PopAsync(bool animated)
        {
            var task = this._navigation?.PopAsync(animated);
            return task != null ? await task : await Task.FromResult((Page)null);
        }

        public async Task<Page> PopModalAsync()
        {
            var task = this._navigation?.PopModalAsync();
            return task != null ? await task : await Task.FromResult((Page)null);
        }

        public async Task<Page> PopModalAsync(bool animated)
        {
            var task = this._navigation?.PopModalAsync(animated);
            return task != null ? await task : await Task.FromResult((Page)null);
        }

        /// <summary>
        /// When there is no navigation, the pop-to-root and push methods complete without doing
        /// anything.
        /// </summary>
        public async Task PopToRootAsync()
        {
            var task = this._navigation?.PopToRootAsync();
            if (task != null)
                await task;
        }

        public async Task PopToRootAsync(bool animated)
        {
            var task = this._navigation?.PopToRootAsync(animated);
            if (task != null)
                await task;
        }

        public async Task PushAsync(Page page)
        {
            var task = this._navigation?.PushAsync(page);
            if (task != null)
                await task;
        }

        public async Task PushAsync(Page page, bool animated)
        {
            var task = this._navigation?.PushAsync(page, animated);
            if (task != null)
                await task;
        }

        public async Task PushModalAsync(Page page)
        {
            var task = this._navigation?.PushModalAsync(page);
            if (task != null)
                await task;
        }

        public async Task PushModalAsync(Page page, bool animated)
        {
            var task = this._navigation?.PushModalAsync(page, animated);
            if (task != null)
                await task;
        }

        public void RemovePage(Page page)
        {
            this._navigation?.RemovePage(page);
        }

        /// <summary>
        /// Both stacks are null rather than empty when there is no main page.
        /// </summary>
        public IReadOnlyList<Page> ModalStack => this._navigation?.ModalStack;
        public IReadOnlyList<Page> NavigationStack => this._navigation?.NavigationStack;

        public bool IsInitialized { get; set; }
    }
}
