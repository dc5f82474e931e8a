/*
 * Builds the exposure-mode screen: binds its view model to the page, adds the same profile toolbar
 * button as the instructions screen, and opens the instructions screen when its button is tapped.
 */
using System;

using Xamarin.Forms;
using IlRifiutologo.ViewModels;
using IlRifiutologo.Helpers;

namespace IlRifiutologo
{
    public partial class ModalitaEsposizionePage : ContentPage
    {
        public ModalitaEsposizionePage()
        {
            InitializeComponent();
            var vm = new ModalitaEsposizioneViewModel(Navigation);
            vm.Bind(this);
            this.ToolbarItems.Add(new ToolbarItem()
            {
                IconImageSource = "profilo",
                Command = new Command(async () =>
                {
                    await Navigation.OpenPageSingleClickAsync(new ProfiloUtentePage(LoginKeys.RitiroIngombranti));
                })
            }); ;
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // The new instructions page sets up its own view model and toolbar item in its
            // constructor.
            await Navigation.OpenPageSingleClickAsync(new IstruzioniEsposizionePage()); ;
        }
    }
}
