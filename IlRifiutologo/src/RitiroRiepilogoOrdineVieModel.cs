/*
 * Builds the read-only summary shown after a pickup booking. The constructor splits the chosen
 * products into RAEE and other items by IsRaee and keeps only each description. The name, address,
 * phone number and timestamped message are read from shared data each time they are bound.
 * GoBackHomeCommand unwinds the navigation stack back to HomePrenotazioniPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using IlRifiutologo.Data;
using MvvmHelpers;
using Xamarin.Forms;

namespace IlRifiutologo
{
    /// <summary>
    /// Holds one line of list text, the Descrizione of a selected product.
    /// </summary>
    public class FakeObject
    {
        public string Text { get; set; }
    }

    public class RitiroRiepilogoOrdineVieModel : ViewModelBase
    {
        #region Public Properties

        public ICommand GoBackHomeCommand => GetCommand(nameof(GoBackHomeCommand));

        public ObservableRangeCollection<FakeObject> ProdottiRaee
        {
            get => _prodottiRaee;
            set
            {
                if (Equals(ProdottiRaee, value))
                    return;

                _prodottiRaee = value;
                // HasRaee is notified together with the list because it is computed from it;
                // ProdottiIngombranti does the same for HasIngombranti.
                OnPropertyChanged(nameof(HasRaee));
                OnPropertyChanged(nameof(ProdottiRaee));
            }
        }

        public ObservableRangeCollection<FakeObject> ProdottiIngombranti
        {
            get => _prodottiIngombranti;
            set
            {
                if (Equals(ProdottiIngombranti, value))
                    return;

                _prodottiIngombranti = value;
                OnPropertyChanged(nameof(HasIngombranti));
                OnPropertyChanged(nameof(ProdottiIngombranti));
            }
        }

        public bool HasRaee => ProdottiRaee.Any();
        public bool HasIngombranti => ProdottiIngombranti.Any();

        public string Nominativo => DataManager.LoginUserInfo.Nominativo;

        /// <summary>
        /// Produces "street number, town". The number comes from RitiroCivico when it is set,
        /// otherwise from RitiroNumeroCivico.
        /// </summary>
        public string Indirizzo => Settings.RitiroIndirizzo.Indirizzo + " " + (Settings.RitiroCivico?.NumeroCivico ?? Settings.RitiroNumeroCivico) + ", " + Settings.RitiroComune.Name;

        public string GreenPhoneNumber => DataManager.UserData.Comune.Azienda.RitiroIngombranti.NumeroTelefonoCellulare;

        /// <summary>
        /// DateTime.Now is read twice on each get and formatted with the current culture's long
        /// date and long time patterns.
        /// </summary>
        public string SummaryText => $"Richiesta di prenotazione del {DateTime.Now:D} alle {DateTime.Now:T}. " +
                                      "Le sarà notificata a breve la data dell’appuntamento.";

        #endregion

        #region Private Variables

        ObservableRangeCollection<FakeObject> _prodottiRaee = new ObservableRangeCollection<FakeObject>();
        ObservableRangeCollection<FakeObject> _prodottiIngombranti = new ObservableRangeCollection<FakeObject>();

        #endregion

        #region Constructors

        public RitiroRiepilogoOrdineVieModel(INavigation navigation, IEnumerable<BindableProdottoRitiro> prodotti) : base(navigation)
        {
            AddCommand(nameof(GoBackHomeCommand), new Command(async () => await GoBackHome()));

            ProdottiRaee = new ObservableRangeCollection<FakeObject>
            (prodotti.Where(x => x.SelectedProdotto.IsRaee)
                .Select(x => new FakeObject { Text = x.SelectedProdotto.Descrizione }));

            ProdottiIngombranti = new ObservableRangeCollection<FakeObject>
                (prodotti.Where(x => !x.SelectedProdotto.IsRaee)
                    .Select(x => new FakeObject { Text = x.SelectedProdotto.Descrizione }));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Finds the index of the first HomePrenotazioniPage, removes every page between it and the
        /// top, then pops the top. For example, with the stack Root, Home, A, B, Summary, foo is 1
        /// and t is 5 - 1 - 2 = 2. The two removals drop B and then A, and PopAsync lands on Home.
        /// </summary>
        async Task GoBackHome()
        {
            var foo = 0;

            while (!(Navigation.NavigationStack[foo] is HomePrenotazioniPage))
            {
                foo++;
            }

            var t = Navigation.NavigationStack.Count - foo - 2;
            for (var i = 0; i < t; i++)
            {
                // Count - 2 is always the page just under the top, and this index moves down after
                // each removal.
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
            }

            await Navigation.PopAsync();
        }

        #endregion
    }
}
