/*
 * Settings page where the user picks a comune and an address, backed by a view model that the
 * constructor creates and binds. OnAppearing loads the comuni and then chooses a category. The
 * comune and address fields open selector pages, and each selection is written back into the view
 * model. Address and civico changes rerun ChooseCategory. The page's IsBusy flag is shared: it
 * blocks a second Close and keeps the selector pages from opening while loading runs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImpostazioniPage : ContentPage
    {
        private readonly ImpostazioniComuneViewModel _viewModel;

        public ImpostazioniPage()
        {
            IsFirstLoad = true;
            InitializeComponent();
            _viewModel = new ImpostazioniComuneViewModel(Navigation);
            _viewModel.Bind(this);
            // The command runs Close asynchronously, and a repeated tap while it runs is ignored
            // through IsBusy.
            ToolbarItems.Add(new ToolbarItem { IconImageSource = "chiudi", Text = "Chiudi", Command = new Command(async () => await Close()) });
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        private bool IsFirstLoad;

        private async Task Close()
        {
            try
            {
                // Stops a second close while the first is still waiting on the dialog or the save.
                if (IsBusy) return;
                IsBusy = true;

                // With nothing modified, the page closes at once without asking.
                if (!_viewModel.CheckModified())
                {
                    if (App.Current.MainPage.Navigation.ModalStack.Any())
                        await App.Current.MainPage.Navigation.PopModalAsync();

                    return;
                }

                var answer = await App.DisplayQuestion("Vuoi salvare le modifiche?", string.Empty, "Sì", "No");

                // Answering Sì with a failed save leaves the page open; answering No closes it and
                // drops the changes.
                if (answer && !await _viewModel.SaveData())
                    return;

                if (App.Current.MainPage.Navigation.ModalStack.Any())
                    await App.Current.MainPage.Navigation.PopModalAsync();
            }
            catch (Exception e)
            {
                // Errors are logged, not rethrown, and finally still clears IsBusy so the page can
                // be closed again.
                App.Logger?.Report(e, Settings.Current.GetConfigData());
            }
            finally
            {
                IsBusy = false;
            }
        }

        protected override async void OnAppearing()
        {
            try
            {
                // Once the view model reports itself loaded, later appearances skip the loading.
                if (_viewModel.IsLoaded)
                    return;

                IsBusy = true;

                await _viewModel.LoadComuni();

                // The category is chosen only after LoadComuni has loaded the data it depends on.
                await _viewModel.ChooseCategory();

                IsFirstLoad = false;
                base.OnAppearing();
            }
            catch (Exception e)
            {
                // Any failure while loading is shown to the user as a network problem and also
                // logged.
                App.DisplayNoNetworkMessage();
                App.Logger?.Report(e, Settings.Current.GetConfigData());
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void Handle_ComuneFocused(object sender, EventArgs e)
        {
            if (IsBusy) return;
            var page = new ComuniSelectorPage(_viewModel.Comuni);
            page.OnSelectedValue += (senderObject, eventArgs) =>
            {
                _viewModel.SelectedComune = eventArgs.SelectedItem;
                // The selected item is both assigned and passed to the command, if one is set.
                _viewModel.SelectedComuneCommand?.Execute(eventArgs.SelectedItem);
            };

            await Navigation.OpenPageSingleClickAsync(page, nameof(Handle_ComuneFocused));
        }

        private async void Handle_IndirizzoFocused(object sender, EventArgs e)
        {
            if (IsBusy) return;
            var page = new IndirizziSelectorPage(_viewModel.Indirizzi);
            page.OnSelectedValue += async (senderObject, eventArgs) =>
            {
                _viewModel.SelectedIndirizzo = eventArgs.SelectedItem;
                _viewModel.SelectedIndirizzoCommand?.Execute(eventArgs.SelectedItem);
                // A new address can change the category, so it is chosen again after the
                // selection.
                await _viewModel.ChooseCategory();
            };
            
            await Navigation.OpenPageSingleClickAsync(page, nameof(Handle_IndirizzoFocused));
        }

        private async void StartTutorial_Clicked(object sender, EventArgs e)
        {
            var page = new TutorialPage(TutorialType.Start);
            // The tutorial is pushed on this page's stack, so closing it pops back here.
            page.OnClose += async () => { await Navigation.PopAsync(); };
            await Navigation.OpenPageSingleClickAsync(page, nameof(StartTutorial_Clicked));
        }

        private async void BarcodeTutorial_Clicked(object sender, EventArgs e)
        {
            var page = new TutorialPage(TutorialType.Barcode);
            page.OnClose += async () => { await Navigation.PopAsync(); };
            await Navigation.OpenPageSingleClickAsync(page, nameof(BarcodeTutorial_Clicked));
        }

        private async void Handle_CivicoSelectedIndexChanged(object sender, EventArgs e)
        {
            // The civico affects the category, so it is chosen again on every change.
            await _viewModel.ChooseCategory();
        }
    }
}
