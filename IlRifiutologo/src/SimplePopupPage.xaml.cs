/*
 * Shows a popup with the given text and a button that closes it.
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
	public partial class SimplePopupPage : PopupPage
	{
		public SimplePopupPage(string testo)
		{
			InitializeComponent();
			TextPopup.Text = testo;
		}


		private async void Exit_Clicked(object sender, EventArgs e)
		{
			// The popup is popped only while the stack holds one, so an empty stack is left as it
			// is.
			if (PopupNavigation.Instance.PopupStack.Any())
			{
				await PopupNavigation.Instance.PopAsync();
			}
		}
	}
}
