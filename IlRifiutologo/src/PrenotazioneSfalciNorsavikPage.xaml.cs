/*
 * Lets the user choose counts of bins, bundles and sacks for a green-waste booking, copying each
 * picker choice into the view model by index, and adds a toolbar button that opens the profile
 * page. For one request type, the bundle handler caps bins plus bundles at 10.
 */
using Xamarin.Forms;

namespace IlRifiutologo
{
    public partial class PrenotazioneSfalciNorsavikPage : ContentPage
    {
        private PrenotazioneSfalciNorsavikViewModel _viewModel;
        public PrenotazioneSfalciNorsavikPage()
        {
            InitializeComponent();
            _viewModel = new PrenotazioneSfalciNorsavikViewModel (Navigation);
            _viewModel.Bind(this);

            ToolbarItems.Add(new ToolbarItem
            {
                IconImageSource = "profilo",
                Command = new Command(async () => await Navigation.OpenPageSingleClickAsync(new ProfiloUtentePage(LoginKeys.RitiroIngombranti)))
            });
        }

        private async void BidoniPicker_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // An index of -1 means nothing is selected, so returning here avoids indexing the list
            // with -1.
            if (BidoniPicker.SelectedIndex == -1) return;

            _viewModel.SelectedBidoni = _viewModel.Bidoni[BidoniPicker.SelectedIndex];
        }

        private async void FascinePicker_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (FascinePicker.SelectedIndex == -1) return;
            _viewModel.SelectedFascine = _viewModel.Fascine[FascinePicker.SelectedIndex];

            if (_viewModel.TipologiaRichiesta == TipologiaRichiestaBiomasse.PadovaPonteSNiccoloSaonara)
            {
                // If SelectedBidoni is null, the sum is null and the comparison below is false, so
                // no cap applies.
                int? value = _viewModel.SelectedBidoni + (_viewModel.SelectedFascine ?? 0);
                if (value > 10)
                {
                    // Example: 4 bins and 8 bundles total 12, so bundles become 6 and the picker
                    // is moved to 6 before the alert.
                    _viewModel.SelectedFascine = 10 - _viewModel.SelectedBidoni;
                    FascinePicker.SelectedItem = _viewModel.SelectedFascine;
                    await App.DisplayAlert("Controlla il numero di fascine. È possibile conferire massimo 10 elementi totali", "Attenzione", "OK");
                }
            }
        }

        private void SacchiPicker_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (SacchiPicker.SelectedIndex == -1) return;

            _viewModel.SelectedSacchi = _viewModel.Sacchi[SacchiPicker.SelectedIndex];
        }
    }
}
