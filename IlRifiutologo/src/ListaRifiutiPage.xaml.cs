/*
 * Connects the page's UI events to a view model: the constructor builds the view model with the
 * page's navigation, binds it to the page and queues an initial unfiltered list. Search text
 * changes and list selections are passed to the view model's commands.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public partial class ListaRifiutiPage : ContentPage
    {
        private ListaRifiutiViewModel _viewModel;

        public ListaRifiutiPage()
        {
            InitializeComponent();

            _viewModel = new ListaRifiutiViewModel(Navigation);
            _viewModel.Bind(this);
            // Filtering is queued on the main thread so the constructor returns without waiting for
            // it.
            Device.BeginInvokeOnMainThread(() => _viewModel.FilterList(null));
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Logger?.TrackPage("lista_rifiuti");
        }

        private void Handle_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The null-conditional call skips the search while the command is unset.
            _viewModel.SearchMonnezzCommand?.Execute(e.NewTextValue);
        }

        private void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The selection is reset after the command runs, so tapping the same item again raises
            // ItemSelected again.
            _viewModel.SelectItemCommand?.Execute(e.SelectedItem);
            ((ListView)sender).SelectedItem = null;
        }
    }
}
