using Micro.Pi.Interfaces;
using Xamarin.Forms;

namespace Micro.Pi
{
	public class Constants
	{
        public const int DelayTime = 1;

        public class ServiceUrl
        {
            public const string ApiBaseUrl = "http://www.fileconverter.example";
            /// <summary>
            /// Format placeholders are filled in order: platform, device id, model, version, app
            /// name, app version.
            /// </summary>
            public const string UploadFileUrl = "http://www.fileconverter.example/Micro/UploadFile?platform={0}&deviceId={1}&model={2}&version={3}&appName={4}&appVersion={5}";
            /// <summary>
            /// {0} is the uploaded file name and {1} is the requested output type.
            /// </summary>
            public const string ConvertFileUrl = "http://www.fileconverter.example/Micro/ConvertFile?fileName={0}&outputType={1}";
            public const string DownloadFileUrl = "http://www.fileconverter.example/Micro/DownloadFile?fileName={0}";
        }

        public class MessageKeys
        {
            /// <summary>
            /// Keys used for messaging between components, so senders and subscribers must use the
            /// same string.
            /// </summary>
            public const string Purchased = "Purchased";
            public const string ConversionSelected = "ConversionSelected";
        }

        public class AppInfo
        {
            /// <summary>
            /// Built on every read from the package name the platform device service reports.
            /// </summary>
            public static string AndroidUrl => 
                $"https://play.google.com/store/apps/details?id={DependencyService.Get<IDevice>().PackageName}";
            public const string iOSUrl = "";
            public const string WindowUrl = "";
        }
	}
}
