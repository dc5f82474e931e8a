/*
 * Shows a page whose constructor loads its XAML, gives a new view model the page's navigation and
 * binds it; each appearance records a page view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaterialiIllustrativiPage : ContentPage
    {
        MaterialiIllustrativiViewModel _viewModel;
        public MaterialiIllustrativiPage()
        {
            InitializeComponent();
            _viewModel = new MaterialiIllustrativiViewModel(Navigation);
            _viewModel.Bind(this);
            // Pages pushed on top of this one show an empty back-button title.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Skips tracking when no logger is set.
            App.Logger?.TrackPage("materiali_informativi");
        }
    }
}
