/*
 * Drives a page where the user picks a comune and an indirizzo, backed by a view model that is
 * built with the page's Navigation and bound to the page. Data loads only on the page's first
 * appearance, tracked by IsFirstLoad. The focus handlers open selector pages seeded with the view
 * model's lists. Each selector writes the chosen item back into the view model and runs the
 * matching selection command.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace IlRifiutologo
{
    [XamlFilePath("Pages/Ritiro/PrenotazioneAnagrafica.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrenotazioneAnagraficaPage : ContentPage
    {
        /// <summary>
        /// Raises the property-changed notification only when the value actually changes.
        /// </summary>
        bool IsFirstLoad
        {
            get => isFirstLoad;
            set
            {
                if (isFirstLoad != value)
                {
                    isFirstLoad = value;
                    OnPropertyChanged();
                }
            }
        }

        private readonly PrenotazioneAnagraficaViewModel _viewModel;

        public PrenotazioneAnagraficaPage()
        {
            // Set before anything else so the first OnAppearing call takes the loading branch.
            IsFirstLoad = true;
            InitializeComponent();

            _viewModel = new PrenotazioneAnagraficaViewModel(Navigation);
            _viewModel.Bind(this);



            ToolbarItems.Add(new ToolbarItem()
            {
                IconImageSource = "profilo",
                Command = new Command(async () =>
                {
                    await Navigation.OpenPageSingleClickAsync(new ProfiloUtentePage(LoginKeys.RitiroIngombranti));
                }),
            });
        }
        private bool isFirstLoad;

        protected override async void OnAppearing()
        {
            
                base.OnAppearing();

                // Later appearances, such as returning from the selector pages opened below, skip
                // the reload.
                if (IsFirstLoad)
                {
                    App.Logger?.TrackPage("prenotazione_anagrafica");
                    await _viewModel.LoadData();

                    // The flag is cleared only after LoadData has completed.
                    IsFirstLoad = false;
                    await Task.Delay(1000);
                }
        }

        private async void Handle_ComuneFocused(object sender, EventArgs e)
        {
            // While the page's IsBusy flag is set, focusing the field opens nothing.
            if (IsBusy)
            {
                return;
            }

            var comuniSelectorPage = new ComuniSelectorPage(_viewModel.Comuni);
            comuniSelectorPage.OnSelectedValue += (senderObject, eventArgs) =>
            {
                // The property is assigned first; the command, if one exists, then receives the
                // same item as its parameter.
                _viewModel.SelectedComune = eventArgs.SelectedItem;

                _viewModel.SelectedComuneCommand?.Execute(eventArgs.SelectedItem);

            };
            await Navigation.OpenPageSingleClickAsync(comuniSelectorPage);
        }

        private async void Handle_IndirizzoFocused(object sender, EventArgs e)
        {

            if (IsBusy)
            {
                return;
            }

            var indirizziSelectorPage = new IndirizziSelectorPage(_viewModel.Indirizzi);
            indirizziSelectorPage.OnSelectedValue += (senderObject, eventArgs) =>
            {
                _viewModel.SelectedIndirizzo = eventArgs.SelectedItem;

                _viewModel.SelectedIndirizzoCommand?.Execute(eventArgs.SelectedItem);
            };
            await Navigation.OpenPageSingleClickAsync(indirizziSelectorPage);
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Tapping the surrounding area moves focus to the number picker.
            NumeroCivicoPicker.Focus();
        }
    }
}
