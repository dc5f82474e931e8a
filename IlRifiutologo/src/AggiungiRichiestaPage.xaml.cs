/*
 * Page for adding a biomass request: the constructor builds a view model from the page's
 * Navigation, the user id and the request type, then binds it to the page. Both the toolbar close
 * button and the view model's OnClose event are routed to this page's OnClose callback. Picker
 * handlers copy the chosen list item into the view model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AggiungiRichiestaPage : ContentPage
    {
        AggiungiRichiestaViewModel _viewModel;

        Action<BiomasseResponse> _onClose;
        public Action<BiomasseResponse> OnClose
        {
            get { return _onClose; }
            set
            {
                // Reassigning the same delegate does nothing, so no change notification is raised.
                if (Equals(OnClose, value)) return;
                _onClose = value;
                OnPropertyChanged();
            }
        }

        public AggiungiRichiestaPage(string idUtente, TipologiaRichiestaBiomasse tipologiaRichiesta)
        {
            InitializeComponent();
            _viewModel = new AggiungiRichiestaViewModel(Navigation, idUtente, tipologiaRichiesta);
            _viewModel.Bind(this);

            // Aggiungo la action sulla toolbar per chiudere  
            ToolbarItems.Add(new ToolbarItem
            {
                IconImageSource = "chiudi",
                Text = "Chiudi",
                Command = new Command(() =>
                {
                    // Closing is ignored while the view model is busy; a null argument means
                    // closing without a result.
                    if (_viewModel.IsNotBusy)
                        OnClose?.Invoke(null);
                })
            });

            // The view model's result is cast to BiomasseResponse before being passed on.
            _viewModel.OnClose += (result) =>
            {
                OnClose?.Invoke((BiomasseResponse)result);
            };
        }


        private async void BidoniPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private async void FascinePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1 means nothing is selected, so the handler returns before indexing the
            // list.
            if (FascinePicker.SelectedIndex == -1) return;
            _viewModel.SelectedFascine = _viewModel.Fascine[FascinePicker.SelectedIndex];

            // This request type allows at most 10 items in total: with 4 bins and 8 bundles the
            // total is 12, so bundles are cut to 10 - 4 = 6, the picker shows 6, and an alert is
            // displayed.
            if (_viewModel.TipologiaRichiesta == TipologiaRichiestaBiomasse.PadovaPonteSNiccoloSaonara &&
                _viewModel.SelectedBidoni + _viewModel.SelectedFascine > 10)
            {
                _viewModel.SelectedFascine = 10 - _viewModel.SelectedBidoni;
                FascinePicker.SelectedItem = _viewModel.SelectedFascine;
                await App.DisplayAlert("Controlla il numero di fascine. È possibile conferire massimo 10 elementi totali", "Attenzione", "OK");
            }
        }

        private void SacchiPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same -1 guard as the bundles picker; bags have no total cap here.
            if (SacchiPicker.SelectedIndex == -1) return;
            _viewModel.SelectedSacchi = _viewModel.Sacchi[SacchiPicker.SelectedIndex];
        }
    }
}
