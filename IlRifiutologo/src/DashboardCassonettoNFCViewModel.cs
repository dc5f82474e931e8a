/*
 * Shows a user's disposal cards on a dashboard. LoadData takes the physical cards from settings
 * and the virtual cards from a remote service, sorts the virtual ones by Stato into active,
 * not-active and blocked collections, then raises change notifications for the derived flags.
 * ImpostaDefault stores a card number as the default, fetches and saves its NFC certificate, and
 * reloads unless told not to. On the first appearance with no cards, when adding is allowed, a
 * modal add page opens; its close callback pops the modal and may reload. The constructor
 * registers commands by name, and the command properties look them up.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Plugin.NFC;
using Xamarin.Essentials;
using Xamarin.Forms;
using IlRifiutologo.Data;
using IlRifiutologo.Net;

namespace IlRifiutologo
{
    public class DashboardCassonettoNfcViewModel : ViewModelBase
    {
        /// <summary>
        /// Raw list from the service; LoadData clears and refills it on every successful run.
        /// </summary>
        public MvvmHelpers.ObservableRangeCollection<VirtualCard> ListaCarte { get; } = new MvvmHelpers.ObservableRangeCollection<VirtualCard>();

        public ICommand OpenListaConferimentiCommand
        {
            get
            {
                return GetCommand("OpenListaConferimentiCommand");
            }
        }

        public ICommand ImpostaDefaultCommand
        {
            get
            {
                return GetCommand("ImpostaDefaultCommand");
            }
        }

        public ICommand GoToMapCommand
        {
            get
            {
                return GetCommand("GoToMapCommand");
            }
        }

        public bool HasCarte => ListaCarte.Any() || CarteFisicheAttive.Any();

        public bool HasNotCarte => !HasCarte;

        /// <summary>
        /// Filled from ListaCarte by Stato 1, 0 and 2; a card with any other Stato stays in
        /// ListaCarte but lands in none of these.
        /// </summary>
        public MvvmHelpers.ObservableRangeCollection<VirtualCard> CarteAttive { get; } = new MvvmHelpers.ObservableRangeCollection<VirtualCard>();
        public MvvmHelpers.ObservableRangeCollection<VirtualCard> CarteFisicheAttive { get; } = new MvvmHelpers.ObservableRangeCollection<VirtualCard>();
        public MvvmHelpers.ObservableRangeCollection<VirtualCard> CarteNonAttive { get; } = new MvvmHelpers.ObservableRangeCollection<VirtualCard>();
        public MvvmHelpers.ObservableRangeCollection<VirtualCard> CarteBloccate { get; } = new MvvmHelpers.ObservableRangeCollection<VirtualCard>();

        /// <summary>
        /// These flags are recomputed on read and don't observe the collections, so LoadData raises
        /// their notifications itself after refilling.
        /// </summary>
        public bool HasCarteFisicheAttive => CarteFisicheAttive.Count > 0;
        public bool HasCarteAttive => CarteAttive.Count > 0;
        public bool HasCarteNonAttive => CarteNonAttive.Count > 0;
        public bool HasCarteBloccate => CarteBloccate.Count > 0;

        public bool IsConferisciVisibile =>
            HasCarteAttive &&
            Device.RuntimePlatform == Device.iOS
            && DataManager.UserData.HasCassonettiSmartyCompatibiliIOS;

        public bool MostraListaConferimentiTessereFisiche => !DataManager.UserData.IsTcp;

        /// <summary>
        /// Android always allows a virtual card, iOS only when the user data flags compatible bins,
        /// and any other platform never.
        /// </summary>
        public bool InserisciCartaVirtuale => Device.RuntimePlatform == Device.Android || (Device.RuntimePlatform == Device.iOS && DataManager.UserData.HasCassonettiSmartyCompatibiliIOS);

        public bool InserisciCartaFisica => !DataManager.UserData.IsTcp;

        public bool CanIAddCard => InserisciCartaVirtuale || InserisciCartaFisica;

        public bool NotCanIAddCard => !CanIAddCard;

        public DashboardCassonettoNfcViewModel(INavigation navigation) : base(navigation)
        {
            // The command parameter is cast to VirtualCard, so bindings must pass the card item
            // itself.
            Commands.Add("OpenListaConferimentiCommand", new Command(async item =>
            {
                await GoToListaConferimentiPage((VirtualCard)item);
            }));

            Commands.Add("ImpostaDefaultCommand", new Command(async item =>
            {
                await ImpostaDefault((VirtualCard)item);
            }));

            Commands.Add("GoToMapCommand", new Command(async () =>
            {
                await navigation.OpenPageSingleClickAsync(new MappaCassonettiSmartyPage());
            }));
        }

        protected override async void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing(sender, e);

            if (IsFirstLoad)
            {
                // Cleared before the await so later appearances, such as after the modal closes,
                // skip this first-load path.
                IsFirstLoad = false;
                await LoadData();

                // Checked after LoadData, so the flags reflect the freshly fetched cards.
                if (HasNotCarte && CanIAddCard)
                {
                    var w = new AggiungiCartaVirtualePage();
                    w.OnClose += async (reload) =>
                    {
                        // The pop is guarded so an empty modal stack is not popped.
                        if (Application.Current.MainPage.Navigation.ModalStack.Any())
                        {
                            await Application.Current.MainPage.Navigation.PopModalAsync();
                        }

                        if (reload)
                        {
                            await LoadData();
                        }
                    };
                    await Navigation.OpenModalPageSingleClickAsync(new NavigationPage(w)
                    {
                        BarBackgroundColor = Color.FromHex("#44870a"),
                        BarTextColor = Color.White
                    });
                }
            }
        }

        public async Task LoadData()
        {
            try
            {
                // A call made while a load is running returns at once without fetching.
                if (IsBusy)
                {
                    return;
                }

                // Runs inside the try, so a connection failure ends in the error alert below.
                await App.CheckConnection();
                IsBusy = true;

                var carteFisiche = Settings.Current.ListaCarteSmeraldoFisiche;
                CarteFisicheAttive.ReplaceRange(carteFisiche);

                ListaCarte.Clear();
                var response = await TorbetroServices.GetListVirtualCards(App.ApplicationId);
                // A null response is treated as an empty list.
                ListaCarte.AddRange(response ?? new System.Collections.Generic.List<VirtualCard>(), System.Collections.Specialized.NotifyCollectionChangedAction.Add);

                var carteNonAttive = ListaCarte.Where(x => x.Stato == 0);
                var carteAttive = ListaCarte.Where(x => x.Stato == 1);
                var carteBloccate = ListaCarte.Where(x => x.Stato == 2);

                if (carteAttive.Any())
                {
                    // The default is reset when none is stored or it isn't among the active cards;
                    // for example, with active cards A and B and stored default C, A becomes the
                    // default. If two active cards share the stored number, SingleOrDefault throws
                    // and the catch shows the error alert.
                    if (string.IsNullOrEmpty(Settings.Current.DefaultCardNumber) ||
                        carteAttive.SingleOrDefault(x => x.NumeroCarta == Settings.Current.DefaultCardNumber) == null)
                    {
                        // Passing false avoids a nested LoadData, which the busy check would cut
                        // short anyway.
                        await ImpostaDefault(carteAttive.First(), false);
                    }
                }

                CarteAttive.ReplaceRange(carteAttive);
                CarteBloccate.ReplaceRange(carteBloccate);
                CarteNonAttive.ReplaceRange(carteNonAttive);

                OnPropertyChanged(nameof(HasCarte));
                OnPropertyChanged(nameof(HasNotCarte));
                OnPropertyChanged(nameof(HasCarteFisicheAttive));
                OnPropertyChanged(nameof(HasCarteAttive));
                OnPropertyChanged(nameof(HasCarteBloccate));
                OnPropertyChanged(nameof(HasCarteNonAttive));
                OnPropertyChanged(nameof(IsConferisciVisibile));

                // Set only when the whole load succeeds.
                IsLoaded = true;
            }
            catch (Exception e)
            {
                App.Logger?.Report(e, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
            finally
            {
                // Cleared on success and on error alike, so the next LoadData can run.
                IsBusy = false;
            }
        }

        public async Task GoToListaConferimentiPage(VirtualCard card)
        {
            await Navigation.OpenPageSingleClickAsync(new ListaConferimentiPage(card, false));
        }

        /// <summary>
        /// The number is saved before the certificate request, so it stays changed even if the
        /// request fails; a null certificate is simply not saved.
        /// </summary>
        public async Task ImpostaDefault(VirtualCard card, bool reloadData = true)
        {
            Settings.Current.DefaultCardNumber = card.NumeroCarta;
            try
            {
                var cert = await TorbetroServices.GetNfcCertificate(App.ApplicationId, Settings.Current.DefaultCardNumber);
                if (cert != null)
                {
                    CertificateManager.SaveCertificate(cert);
                }
            }
            catch (Exception e)
            {
                App.Logger?.Report(e, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }

            // Reloads even after the error alert, so the lists show the new default.
            if (reloadData)
            {
                await LoadData();
            }
        }
    }
}
