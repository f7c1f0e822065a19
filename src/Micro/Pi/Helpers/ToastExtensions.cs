using Xamarin.Forms;

namespace Micro.Pi.Helpers
{
    public enum ToastNotificationType
    {
        Info,
        Success,
        Warning,
        Error
    }

    public static class ToastExtensions
    {
        /// <summary>
        /// Shows the text as an alert of the current main page, titled with the type.
        /// </summary>
        public static void ToToast(this string text, ToastNotificationType type)
        {
            Application.Current.MainPage.DisplayAlert(type.ToString(), text, "OK");
        }
    }
}
