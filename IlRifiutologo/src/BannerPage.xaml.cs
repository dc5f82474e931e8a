/*
 * Shows a popup with a banner image. Tapping the banner opens its link, if one is set, and then
 * closes the popup. The exit button only closes it.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;

namespace IlRifiutologo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BannerPage : PopupPage
	{
		private readonly string _url;
		public BannerPage(string image, string url)
		{
			InitializeComponent();
			BannerImage.Source = image;
			_url = url;
		}


		private async void Exit_Clicked(object sender, EventArgs e)
		{
			if (PopupNavigation.Instance.PopupStack.Any())
			{
				await PopupNavigation.Instance.PopAsync();
			}
		}

		private async void Handle_Tapped(object sender, EventArgs e)
		{
			try
			{
				if (!string.IsNullOrWhiteSpace(_url)) {
					await App.GoToUrl(_url);
				}

				// PopAsync runs only while some popup is still on the stack.
				if (PopupNavigation.Instance.PopupStack.Any())
				{
					await PopupNavigation.Instance.PopAsync();
				}
			}
			catch (Exception ex)
			{
				// A failure to open the link or close the popup is reported with the current
				// config data, so it does not leave the async void handler.
				App.Logger?.Report(ex, Settings.Current.GetConfigData());
			}
        }
    }
}
