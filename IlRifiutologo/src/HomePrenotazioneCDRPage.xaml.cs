/*
 * Sets up the page for booking at the CDR: it loads the XAML, binds a view model built with this
 * page's Navigation, and adds a toolbar icon that opens the user profile page.
 */
using System;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePrenotazioneCDRPage : ContentPage
    {
        public HomePrenotazioneCDRPage()
        {
            // The XAML is loaded before the view model is created and bound, so the page's
            // elements already exist when Bind runs.
            InitializeComponent();

            var viewmodel = new HomePrenotazioneCdrViewModel(Navigation);
            viewmodel.Bind(this);

            ToolbarItems.Add(new ToolbarItem
            {
                IconImageSource = "profilo",
                Command = new Command(async () => await Navigation.OpenPageSingleClickAsync(new ProfiloUtentePage(LoginKeys.PrenotazioneCDR)))
            });
        }
    }
}
