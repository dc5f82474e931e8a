/*
 * Only loads the page's XAML layout; no view model is attached.
 */
using Xamarin.Forms;

namespace IlRifiutologo{
	public partial class RegistrationAlexaPage : ContentPage
	{
		public RegistrationAlexaPage()
		{
			InitializeComponent();
		}
	}
}
