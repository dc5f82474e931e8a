/*
 * Lets the user pick a municipality and then an address. The page builds a view model bound to
 * itself and loads the municipality list when it appears. The focus handlers open selector popups
 * whose selection events store the choice in the view model and run its command. Choosing an
 * address or changing the civic-number index then calls ChooseCategory.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelezioneComunePage : ContentPage
    { 
        private readonly PrimaSelezioneComuneViewModel _viewModel;

        public SelezioneComunePage() 
        {  
            InitializeComponent();
            _viewModel = new PrimaSelezioneComuneViewModel(Navigation);
            _viewModel.Bind(this);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The list loads only while IsLoaded is false, so appearing again does not reload it
            // once it is set.
            if (!_viewModel.IsLoaded)
                await _viewModel.LoadComuni();
        }

        async void Handle_ComuneFocused(object sender, System.EventArgs e)
        {
            // No popup opens while the page is busy.
            if (IsBusy) return;
            var comuniPopup = new ComuniSelectorPage(_viewModel.Comuni);
            comuniPopup.OnSelectedValue += (senderObject, eventArgs) =>
            {
                // The selection is stored before the optional command runs, so the command sees it
                // already set.
                _viewModel.SelectedComune = eventArgs.SelectedItem;
                _viewModel.SelectedComuneCommand?.Execute(eventArgs.SelectedItem);
            };

            await Navigation.OpenPageSingleClickAsync(comuniPopup);
        }

        async void Handle_IndirizzoFocused(object sender, System.EventArgs e)
        {
            if (IsBusy) return;
            var indirizziPopup = new IndirizziSelectorPage(_viewModel.Indirizzi);
            indirizziPopup.OnSelectedValue += async (senderObject, eventArgs) =>
            {
                _viewModel.SelectedIndirizzo = eventArgs.SelectedItem;
                _viewModel.SelectedIndirizzoCommand?.Execute(eventArgs.SelectedItem);
                // Moves on to category selection once the address has been stored.
                await _viewModel.ChooseCategory();
            };

            await Navigation.OpenPageSingleClickAsync(indirizziPopup);
        }

        async void Handle_CivicoSelectedIndexChanged(object sender, System.EventArgs e)
        {
            await _viewModel.ChooseCategory();
        }
    }
}
