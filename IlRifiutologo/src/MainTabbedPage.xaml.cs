/*
 * Builds the app's main tabbed screen with four tabs: a dashboard, a waste list, reports and a
 * map. The constructor publishes the page through a static Instance, creates and adds the tab
 * pages, and retitles the page when the selected tab changes. ChangeTab lets other code switch
 * tabs by Section value. The hardware back button returns to the dashboard first. Both compare
 * against the tab page fields.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainTabbedPage : TabbedPage
    {
        /// <summary>
        /// Singleton instance that points to this page
        /// </summary>
        public static MainTabbedPage Instance { get; private set; }

        DashboardPage _dashboard;
        ListaRifiutiPage _listaRifiuti;
        MappaPage _mappa;
        SegnalazioniPage _segnalazioni;

        public MainTabbedPage()
        {     
            InitializeComponent();

            // Set right after InitializeComponent so other code can reach this page, for example
            // to call ChangeTab; constructing another MainTabbedPage replaces it.
            Instance = this;

            // Must run before any tab switching, since ChangeTab and OnBackButtonPressed compare
            // against the fields it fills.
            InitToolbar();

            // Changes the title of the page on every page
            CurrentPageChanged += (sender, e) => 
            {
                // Each branch returns after setting the title; a page of any other type leaves the
                // previous title in place.
                if (CurrentPage is ListaRifiutiPage)
                {
                    Title = "Cerca rifiuto";
                    return;
                }
                if (CurrentPage is MappaPage)
                {
                    Title = "Punti di interesse";
                    return;
                }
                if (CurrentPage is SegnalazioniPage)
                {
                    Title = "Segnalazioni ambientali";
                    return;
                }
                if (CurrentPage is DashboardPage)
                {
                    Title = "Il Rifiutologo";
                    return;
                }
            };

            // Makes the back button nameless
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        void InitToolbar()
        {
            // Declare pages
            _dashboard = new DashboardPage
            {
                IconImageSource = "home",
                Title = App.HasActivatedSomethingForCecati ? "Home" : null
            };

            _listaRifiuti = new ListaRifiutiPage
            {
                IconImageSource = "lens",
                Title = App.HasActivatedSomethingForCecati ? "Rifiuti" : null
            };

            _segnalazioni = new SegnalazioniPage
            {
                IconImageSource = "camera",
                Title = App.HasActivatedSomethingForCecati ? "Segnalazioni" : null
            };

            _mappa = new MappaPage
            {
                IconImageSource = "pin",
                Title = App.HasActivatedSomethingForCecati ? "Mappa" : null
            };

            // Add pages
            Children.Add(_dashboard);
            Children.Add(_listaRifiuti);
            Children.Add(_segnalazioni);
            Children.Add(_mappa);
        }
        public void ChangeTab(Section section)
        {
            switch (section)
            {
                case Section.Mappa:
                    CurrentPage = _mappa;
                    break;
                case Section.Segnalazioni:
                    CurrentPage = _segnalazioni;
                    break;
                case Section.Dashboard:
                    CurrentPage = _dashboard;
                    break;
                // Any Section value not matched above selects the list page.
                default:
                    CurrentPage = _listaRifiuti;
                    break;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Se non stiamo mostrando la dashboard, la mostriamo e bloccando il tasto indietro in questa modalità.
            if (CurrentPage != _dashboard)
            {
                // Returning true consumes the press, so back from any other tab lands on the
                // dashboard; only from the dashboard does the default handling run.
                CurrentPage = _dashboard;
                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}
