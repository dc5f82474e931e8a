/*
 * Shows a page bound to itself so its XAML reads the logged-in user's Nominativo, adds a profile
 * toolbar button, and navigates to IstruzioniEsposizionePage when its button is clicked.
 */
using IlRifiutologo.Data;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CambiaFinalePage : ContentPage
    {
        //Finto Binding a Nominativo x Login
        public string Nominativo => DataManager.LoginUserInfo.Nominativo;

        public CambiaFinalePage()
        {
            // Nothing here raises a change notification for Nominativo, so bindings show the value
            // read when BindingContext is assigned.
            InitializeComponent();

            //Finto Binding a Nominativo x Login
            this.BindingContext = this;

            this.ToolbarItems.Add(new ToolbarItem
            {
                IconImageSource = "profilo",
                Command = new Command(async () =>
                {
                    // The profile page gets LoginKeys.RitiroIngombranti, while SceltaProdottiPage
                    // passes PrenotazioneCDR.
                    await this.Navigation.OpenPageSingleClickAsync(new ProfiloUtentePage(LoginKeys.RitiroIngombranti));
                })
            });
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.OpenPageSingleClickAsync(new IstruzioniEsposizionePage());
        }
    }
}
