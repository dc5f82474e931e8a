/*
 * Loads the XAML layout, then passes this page's navigation and LoginKeys.Alexa to a
 * LoginViewModel and binds it here.
 */
using Xamarin.Forms;

namespace IlRifiutologo{
	public partial class LoginAlexaPage : ContentPage
	{
		public LoginAlexaPage()
		{
			InitializeComponent();

			var vm = new LoginViewModel(this.Navigation, LoginKeys.Alexa);
			vm.Bind(this);
		}
	}
}
