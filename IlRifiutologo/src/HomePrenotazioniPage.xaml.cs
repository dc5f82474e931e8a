/*
 * Creates a HomePrenotazioniViewModel with this page's Navigation, binds it to the page, and adds
 * a toolbar button that opens a profile page.
 */
using System;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePrenotazioniPage : ContentPage
    {
        public HomePrenotazioniPage()
        {
            // Loads the XAML first, so its elements exist before the view model binds.
            InitializeComponent();
            HomePrenotazioniViewModel hpvm = new HomePrenotazioniViewModel(Navigation);
            hpvm.Bind(this);
           
            // The handler builds a new ProfiloUtentePage with LoginKeys.RitiroIngombranti on each
            // tap.
            ToolbarItems.Add(new ToolbarItem { IconImageSource="profilo", Command= new Command( async ()=> { await Navigation.OpenPageSingleClickAsync(new ProfiloUtentePage(LoginKeys.RitiroIngombranti)); }) });
        }
    }
}
