/*
 * Builds the page from its compiled XAML and hides the navigation bar each time the page appears
 * inside a NavigationPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FailurePage : ContentPage
    {
        public FailurePage()
        {
            this.InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, not just the first, so the bar stays hidden.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
