/*
 * Builds a SceltaProdottiViewModel from the page's Navigation and the booked station and time
 * slot, binds it to the page, and forwards list taps and the booking button to its commands.
 */
using IlRifiutologo.Data;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SceltaProdottiPage : ContentPage
    {
        SceltaProdottiViewModel _viewModel;

        public SceltaProdottiPage(StazioneEcologica cdrPrenotato, FasciaOraria orario)
        {
            InitializeComponent();

            _viewModel = new SceltaProdottiViewModel(this.Navigation, cdrPrenotato, orario);
            _viewModel.Bind(this);

            this.ToolbarItems.Add(new ToolbarItem
            {
                IconImageSource = "profilo",
                Command = new Command(async () =>
                {
                    await this.Navigation.OpenPageSingleClickAsync(new ProfiloUtentePage(LoginKeys.PrenotazioneCDR));
                })
            });
        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises ItemSelected again with index -1, and this check
            // keeps that second event from running the command.
            if (e.SelectedItemIndex != -1)
            {
                // Tapping the third row passes index 2 as the command parameter.
                _viewModel.SelectItemCommand?.Execute(e.SelectedItemIndex);
                ((ListView)sender).SelectedItem = null; //Così tolgo l'evidenziatura trattino
            }
        }

        private void PrenotaButton_Clicked(object sender, EventArgs e)
        {
            // The click's EventArgs is passed as the command parameter.
            _viewModel.PrenotaClickCommand?.Execute(e);
        }
    }
}
