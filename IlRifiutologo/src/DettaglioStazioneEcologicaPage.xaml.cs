/*
 * Xamarin.Forms page that creates its view model from the page's navigation and the given id,
 * binds it, and scrolls the main scroll view to a clicked accordion item.
 */
using Xamarin.CustomControls;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace IlRifiutologo
{
    

    public partial class DettaglioStazioneEcologicaPage : ContentPage
    {
        private readonly DettaglioStazioneEcologicaViewModel _viewModel;

        public DettaglioStazioneEcologicaPage(int id)
        {
            InitializeComponent();
            _viewModel = new DettaglioStazioneEcologicaViewModel(Navigation, id);
            _viewModel.Bind(this);
            NavigationPage.SetBackButtonTitle(this, string.Empty); 
        }

        private  async void HandleSconti_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            // Scrolling waits 500 ms, so the position is read after the accordion has had time to
            // change its layout.
            await Task.Delay(500);
            // The sender must be an Element, or the cast throws; the element's top is aligned to
            // the viewport's start.
            await MainScroll.ScrollToAsync((Element)sender, ScrollToPosition.Start, true);
        }
    }
}
