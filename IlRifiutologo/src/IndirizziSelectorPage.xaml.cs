/*
 * Shows a searchable list of addresses and hands the one the user taps back to whoever opened the
 * page. The constructor drops entries with an empty Indirizzo and rewrites the rest in Italian
 * title case. Each text change runs a background filter into FilteredValues, and the list is bound
 * to this page. A selection sets SelectedValue, raises OnSelectedValue and pops the page.
 */
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IndirizziSelectorPage : ContentPage
    {
        Address _selectedValue;
        public Address SelectedValue
        {
            get => _selectedValue;
            set
            {
                // Skipping an equal value avoids raising PropertyChanged when nothing changed.
                if (Equals(_selectedValue, value))
                    return;

                _selectedValue = value;
                OnPropertyChanged();
            }
        }

        public event SelectedItemHandler<Address> OnSelectedValue;

        IList<Address> _values;
        public IList<Address> Values
        {
            get => _values;
            private set
            {
                if (Equals(Values, value))
                    return;

                _values = value;
                OnPropertyChanged();
            }
        }

        #region Private Variables
        /// <summary>
        /// Street-type words, full and abbreviated, that the multi-word fallback search ignores, so
        /// that only the distinctive words of a query are matched.
        /// </summary>
        readonly string[] stringsToExclude = { "v.", "via", "v.le", "viale", "v.lo", "vicolo", "pzza", "p.zza", "p.za", "piazza", "p.le", "piazzale", "p.tta", "p.ta", "piazzetta", "c.so", "corso" };
        #endregion

        #region Constructors
        public IndirizziSelectorPage(IList<Address> values)
        {
            InitializeComponent();

            CultureInfo currentCI = new CultureInfo("it-IT");
            // Capitalize the First Letter of every word
            Values = values.Where(i => !string.IsNullOrEmpty(i.Indirizzo)).ToList();
            foreach (Address item in Values)
            {
                item.Indirizzo = currentCI.TextInfo
                                    .ToTitleCase(item.Indirizzo.ToLower(currentCI))
                                    .Replace("'a", "'A")
                                    .Replace("'e", "'E")
                                    .Replace("'i", "'I")
                                    .Replace("'u", "'U")
                                    .Replace(" E ", " e ");
            }

            BindingContext = this;
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }
        #endregion

        #region Public Properties
        public ObservableRangeCollection<Address> FilteredValues { get; } = new ObservableRangeCollection<Address>();
        #endregion

        #region Overrides
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The list is reset to every address each time the page appears, so an earlier filter
            // result is not shown.
            FilteredValues.ReplaceRange(Values);
            SearchEntry.Focus();
        }
        #endregion

        #region Events
        async void Handle_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                // Cancelling stops a filter that is still running from later overwriting the full
                // list restored here.
                _cancellationTokenSource?.Cancel();
                FilteredValues.ReplaceRange(Values);
            }
            else
            {
                await Filter(e.NewTextValue);
            }
        }

        CancellationTokenSource _cancellationTokenSource;
        protected async Task Filter(string filterValue)
        {
            // Cancelling the previous source marks any earlier filter as stale, so only the newest
            // query can publish results.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();
            var task = new TaskFactory(_cancellationTokenSource.Token);
            // The token is captured here because _cancellationTokenSource is replaced by the next
            // call. The check on the main thread must test this run's own token.
            CancellationToken token = _cancellationTokenSource.Token;

            try
            {
                // If the token is cancelled before the task starts, awaiting it throws
                // TaskCanceledException, which is caught and ignored below.
                await task.StartNew(() =>
                {
                    filterValue = Address.GetIndirizzoAlternativo(filterValue);

                    List<Address> list = new List<Address>();
                    // Addresses that start with the query are added first, then every address that
                    // contains it anywhere. The prefix matches therefore appear twice, and
                    // Distinct removes the repeats below.
                    list.AddRange(Values.Where(x => x.Indirizzo.IndexOf(filterValue, StringComparison.OrdinalIgnoreCase) == 0 || x.IndirizzoAlternativo.IndexOf(filterValue, StringComparison.OrdinalIgnoreCase) == 0));
                    list.AddRange(Values.Where(x => x.Indirizzo.IndexOf(filterValue, StringComparison.OrdinalIgnoreCase) > -1 || x.IndirizzoAlternativo.IndexOf(filterValue, StringComparison.OrdinalIgnoreCase) > -1));

                    //Se non abbiamo trovato risultati per intero l'indirizzo proviamo a cercare le qualifiche di 'via', 'Corso', 'Piazza' e i civici tralasciandoli
                    if (!list.Any())
                    {
                        // The fallback runs only when nothing matched. For example, with "corso
                        // roma 12", "corso" is skipped and any address containing "roma" or "12"
                        // is added.
                        string[] splitTerms = filterValue.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        if (splitTerms.Length == 1)
                        {
                            string term = splitTerms[0];
                            IEnumerable<Address> l = Values.Where(x => x.Indirizzo.IndexOf(term, StringComparison.OrdinalIgnoreCase) > -1 || x.IndirizzoAlternativo.IndexOf(term, StringComparison.OrdinalIgnoreCase) > -1);
                            list.AddRange(l);
                        }
                        else
                        {
                            foreach (string term in splitTerms)
                            {
                                if (stringsToExclude.Contains(term, StringComparer.OrdinalIgnoreCase))
                                    continue;

                                IEnumerable<Address> l = Values.Where(x => x.Indirizzo.IndexOf(term, StringComparison.OrdinalIgnoreCase) > -1 || x.IndirizzoAlternativo.IndexOf(term, StringComparison.OrdinalIgnoreCase) > -1);
                                list.AddRange(l);
                            }
                        }
                    }

                    // FilteredValues is bound to the UI, so it is updated on the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Results are dropped if a newer query or a cleared entry cancelled this
                        // run while it was finishing.
                        if (!token.IsCancellationRequested)
                            FilteredValues.ReplaceRange(list.Distinct());
                    });

                }, _cancellationTokenSource.Token);
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception ex)
            {
                // Other errors are reported only when App.Logger is set; otherwise they are
                // ignored.
                App.Logger?.Report(ex, Settings.Current.GetConfigData());
            }
        }

        async void Handle_ItemSelected(object sender, EventArgs e)
        {
            //Se l'utente ha selezionato un valore lo assegnamo alla proprietà Selected....
            CollectionView view = (CollectionView)sender;
            // Clearing SelectedItem below fires this handler again with null, and this return ends
            // that second call.
            if (view.SelectedItem == null)
                return;

            SelectedValue = (Address)view.SelectedItem;
            OnPropertyChanged(nameof(SelectedValue));
            //Deselezioniamo il valore cliccato e chiudiamo il PopUp
            view.SelectedItem = null;
            // Subscribers get the chosen address before the page is popped.
            OnSelectedValue?.Invoke(this, new SelectedItemEventArgs<Address>(SelectedValue));

            await Navigation.PopAsync();
        }
        #endregion
    }
}
