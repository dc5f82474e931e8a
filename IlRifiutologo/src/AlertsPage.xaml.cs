/*
 * Builds the alerts screen by loading its XAML layout, then creating a view model tied to this
 * page's navigation and binding it to the page.
 */
using IlRifiutologo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertsPage : ContentPage
    {
        public AlertsPage()
        {
            InitializeComponent();

            var viewModel = new AlertsViewModel(Navigation);
            viewModel.Bind(this);
            // An empty title leaves pages pushed on top of this one with a back button that shows
            // no text.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }
    }
}
