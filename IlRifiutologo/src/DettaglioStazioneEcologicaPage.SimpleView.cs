/*
 * Builds the station detail page's content in code rather than in XAML. The constructor binds the
 * page title, then places the generated layout inside the XAML-declared MainScroll. Every binding
 * path resolves against the page's inherited BindingContext, which is expected to expose the
 * DettaglioStazioneEcologicaViewModel properties named here. Boolean flags on that context show or
 * hide whole sections, and a busy flag drives a loading spinner with an overlay.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Pages/DettaglioStazioneEcologicaPage.xaml")]
    public partial class DettaglioStazioneEcologicaPage : ContentPage
    {
        public DettaglioStazioneEcologicaPage()
        {
            // Must run first: it creates the XAML elements and assigns the MainScroll field that
            // is used two lines below.
            InitializeComponent();
            SetBinding(TitleProperty, nameof(DettaglioStazioneEcologicaViewModel.Titolo));
            MainScroll.Content = CreateDettaglioLayout();
        }

        private View CreateDettaglioLayout()
        {
            var busyIndicator = new ActivityIndicator();
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(DettaglioStazioneEcologicaViewModel.IsBusy), BindingMode.TwoWay);
            busyIndicator.SetBinding(IsVisibleProperty, nameof(DettaglioStazioneEcologicaViewModel.IsBusy), BindingMode.TwoWay);

            // Added to the Grid after the details, so it sits above them and catches touches meant
            // for the hidden-or-loading content while busy.
            var busyOverlay = new BoxView { BackgroundColor = Color.Transparent };
            busyOverlay.SetBinding(IsVisibleProperty, nameof(DettaglioStazioneEcologicaViewModel.IsBusy), BindingMode.TwoWay);

            var nomeLabel = new Label { FontAttributes = FontAttributes.Bold };
            nomeLabel.SetBinding(Label.TextProperty, "Stazione.Nome");

            var indirizzoLabel = new Label();
            indirizzoLabel.SetBinding(Label.TextProperty, "Stazione.Indirizzo");

            var descrizioneLabel = new Label();
            descrizioneLabel.SetBinding(Label.TextProperty, "Stazione.Descrizione");

            var descrizioneSection = new StackLayout
            {
                Children =
                {
                    new Label { Text = "Descrizione", FontAttributes = FontAttributes.Bold },
                    descrizioneLabel
                }
            };
            // Each section has its own flag, so the heading disappears together with its content
            // when there is nothing to show.
            descrizioneSection.SetBinding(IsVisibleProperty, nameof(DettaglioStazioneEcologicaViewModel.IsDescrizioneVisible), BindingMode.TwoWay);

            var apertureList = CreateGiorniList(nameof(DettaglioStazioneEcologicaViewModel.Aperture));
            var orariSection = new StackLayout
            {
                Children =
                {
                    new Label { Text = "Orari", FontAttributes = FontAttributes.Bold },
                    apertureList
                }
            };
            orariSection.SetBinding(IsVisibleProperty, nameof(DettaglioStazioneEcologicaViewModel.IsOrariVisible), BindingMode.TwoWay);

            var chiusureList = CreateGiorniList(nameof(DettaglioStazioneEcologicaViewModel.Chiusure));
            var chiusureSection = new StackLayout
            {
                Children =
                {
                    new Label { Text = "Chiusure", FontAttributes = FontAttributes.Bold },
                    chiusureList
                }
            };
            chiusureSection.SetBinding(IsVisibleProperty, nameof(DettaglioStazioneEcologicaViewModel.IsChiusureVisible), BindingMode.TwoWay);

            var dettaglio = new StackLayout
            {
                Children =
                {
                    nomeLabel,
                    indirizzoLabel,
                    descrizioneSection,
                    orariSection,
                    chiusureSection
                }
            };
            // The whole detail stack stays hidden until loading finishes, so empty labels never
            // flash on screen.
            dettaglio.SetBinding(IsVisibleProperty, nameof(DettaglioStazioneEcologicaViewModel.LoadingComplete), BindingMode.TwoWay);

            // All three children share the single default cell. Later children draw on top, so the
            // spinner ends up above the overlay and the overlay above the details.
            return new Grid
            {
                Children =
                {
                    dettaglio,
                    busyOverlay,
                    busyIndicator
                }
            };
        }

        /// <summary>
        /// Renders a bound collection as a plain vertical list of labels.
        /// </summary>
        private static StackLayout CreateGiorniList(string itemsSourcePath)
        {
            var list = new StackLayout();
            BindableLayout.SetItemTemplate(list, new DataTemplate(() =>
            {
                var giornoLabel = new Label();
                // The "." path binds to the item itself, so each entry shows the item's string
                // form. For example, a string item appears exactly as stored.
                giornoLabel.SetBinding(Label.TextProperty, ".");
                return giornoLabel;
            }));
            // The path resolves against the context inherited from the page, so passing a property
            // name is enough here.
            list.SetBinding(BindableLayout.ItemsSourceProperty, itemsSourcePath);
            return list;
        }
    }
}
