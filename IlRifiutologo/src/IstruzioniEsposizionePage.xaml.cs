/*
 * Builds a screen that binds a view model made from the page's navigation, adds a profile toolbar
 * button, and, on a button tap, picks which booking page to open from the pickup configuration and
 * the user's company.
 */
using IlRifiutologo.Data;
using IlRifiutologo.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IlRifiutologo.Helpers;
namespace IlRifiutologo
{
    public partial class IstruzioniEsposizionePage : ContentPage
    {
        public IstruzioniEsposizionePage()
        {

            InitializeComponent();
            var vm = new IstruzioniEsposizioneViewModel(Navigation);
            vm.Bind(this);
            // The toolbar button opens the user profile page with the same login key that the
            // exposure-mode screen uses.
            this.ToolbarItems.Add(new ToolbarItem()
            {
                IconImageSource = "profilo",
                Command = new Command(async () =>
                {
                    await Navigation.OpenPageSingleClickAsync(new ProfiloUtentePage(LoginKeys.RitiroIngombranti));
                })
            });
        }

        private async void Button2_Clicked(object sender, EventArgs e)
        {
            // Only an explicit true picks a garden-waste form; false, or null if the flag is
            // nullable, falls through to the general pickup booking page.
            if (DataManager.ConfigurazionePrenotazioneRitiro.IsSfalci == true)
            {
                // Norsavik has its own garden-waste booking form; every other company
                // uses the standard one.
                if(DataManager.UserData.Comune.Azienda.Id == Aziende.Norsavik)
                {
                    await Navigation.OpenPageSingleClickAsync(new PrenotazioneSfalciNorsavikPage());
                }
                else
                {
                    await Navigation.OpenPageSingleClickAsync(new PrenotazioneSfalciPage());

                }
            }
            else
            {
                await Navigation.OpenPageSingleClickAsync(new PrenotazioneRitiroPage());

            }
        }
    }
}
