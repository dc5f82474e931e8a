using Xamarin.Forms;

namespace IlRifiutologo
{
    public partial class DashboardPage : ContentPage
    {
        private readonly DashboardViewModel _viewModel;

        public DashboardPage()
        {
            InitializeComponent();

            // Hidden because row 0 of the layout acts as its own header.
            NavigationPage.SetHasNavigationBar(this, false);

            // Row of the door-to-door list (one per ConferimentiPap item), built by
            // ConferimentoPapItemTemplate.
            BindableLayout.SetItemTemplate(ConferimentiPapLayout, new DataTemplate(new ConferimentoPapItemTemplate().LoadDataTemplate));

            // The view model receives this page's Navigation so it can push pages onto the same
            // stack.
            _viewModel = new DashboardViewModel(Navigation);
            // Binding comes after InitializeComponent so the XAML-built elements already exist.
            _viewModel.Bind(this);

            // set the back button in the pages to have no name (just the previous arrow icon)
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so each return to the tab counts; skipped when Logger is
            // null.
            App.Logger?.TrackPage("dashboard");
        }
    }
}
