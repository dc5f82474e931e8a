/*
 * Creates a view model from the page's navigation and the given id once the XAML is loaded, then
 * binds that view model to the page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DettaglioPuntoDiDistribuzionePage : ContentPage
    {
        DettaglioPuntiDiDistribuzioneViewModel _viewModel;

        public DettaglioPuntoDiDistribuzionePage(int id)
        {
            InitializeComponent();
            _viewModel = new DettaglioPuntiDiDistribuzioneViewModel(Navigation, id);
            _viewModel.Bind(this);
            // An empty title leaves only the arrow on the back button of pages pushed from this
            // one.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }
    }
}
