// Stand-in for Rg.Plugins.Popup: a popup is a ContentPage shown above the current page; PopupNavigation
// keeps the stack of shown popups, makes a pushed popup platform-enabled and sends it appearing, and
// sends a popped one disappearing.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Pages;

    public static class PopupNavigation
    {
        static readonly List<PopupPage> _popupStack = new List<PopupPage>();

        public static IReadOnlyList<PopupPage> PopupStack => _popupStack;

        public static Task PushAsync(PopupPage page)
        {
            _popupStack.Add(page);
            page.IsPlatformEnabled = true;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public static Task PopAsync()
        {
            var page = _popupStack.Last();
            _popupStack.Remove(page);
            page.SendDisappearing();
            return Task.CompletedTask;
        }
    }
}
