/*
 * Builds a Xamarin.Forms page, hands it to a view model created with the page's Navigation, and
 * adds a toolbar button opening ProfiloUtentePage.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PrenotazioneSfalciPage : ContentPage 
	{
		public PrenotazioneSfalciPage ()
		{
			// Runs first so XAML-declared elements exist before Bind receives the page.
			InitializeComponent ();
			PrenotazioneSfalciViewModel viewModel = new PrenotazioneSfalciViewModel(Navigation);
			viewModel.Bind(this);

            ToolbarItems.Add(new ToolbarItem
            {
                IconImageSource = "profilo",
                Command = new Command(async () =>
                {
                    await Navigation.OpenPageSingleClickAsync(new ProfiloUtentePage(LoginKeys.RitiroIngombranti));
                })
            });
        }
    }
}
