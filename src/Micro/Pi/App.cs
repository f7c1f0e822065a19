using Xamarin.Forms;
using Micro.Pi.Pages;
using Micro.Pi.ViewModels;
using Micro.Pi.Renderers.Admob;
using Rg.Plugins.Popup.Pages;

namespace Micro.Pi
{
	public partial class App : Application
	{
		/// <summary>
		/// The root NavigationPage gets a MainViewModel as its binding context so that page content
		/// can inherit it.
		/// </summary>
		public App ()
		{
			InitializeComponent();
            var page = new NavigationPage(new MainPage())
            {
                BarTextColor = Color.White
            };
            page.BindingContext = new MainViewModel();

			MainPage = page;
		}

		protected override void OnStart ()
		{
            // The interstitial service is optional per platform, so a null lookup skips ad loading
            // instead of failing.
            var service = DependencyService.Get<IAdmobInterstitial>();
            if(service != null)
            {
                // The unit id must be set before Load so that the ad is requested for the right
                // unit.
                service.AdUnitId = AdmobId.AdsInterstitial;
                service.Load();
            }
		}

		protected override void OnSleep ()
		{
		}

		protected override void OnResume ()
		{
		}
	}
}
