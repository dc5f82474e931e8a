/*
 * Builds a Xamarin.Forms page that creates its view model with the page's Navigation and passes
 * the page to its Bind method; on appearing it hides the navigation bar.
 */
using System;
using Xamarin.Forms;

namespace IlRifiutologo
{
	public partial class SelezioneTipoUtenzaPage : ContentPage
	{
		SelezioneTipoUtenzaViewModel _viewModel;

		public SelezioneTipoUtenzaPage()
		{
			InitializeComponent();

			_viewModel = new SelezioneTipoUtenzaViewModel(Navigation);
			_viewModel.Bind(this);
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The back-button title applies to pages pushed from this one, so their back button
            // shows no text.
            NavigationPage.SetBackButtonTitle(this, String.Empty);
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
