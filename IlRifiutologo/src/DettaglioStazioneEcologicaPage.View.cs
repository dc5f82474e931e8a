/*
 * Builds the detail page for an ecological station entirely in code, with every displayed value
 * coming from bindings to property paths on the page's binding context. A busy indicator bound to
 * IsBusy sits above a zoomable scroll whose content is visible only while LoadingComplete is true.
 * Each repeated list gets a DataTemplate from a loader object that holds the page in root and an
 * array of the list's ancestor views in parentValues, ordered from the template outward to the
 * page. The two product accordion items share one click handler.
 */
using MvvmHelpers;
using Xamarin.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DettaglioStazioneEcologicaPage : ContentPage
    {
        private ZoomableScrollView MainScroll;
        /// <summary>
        /// Kept as fields, like ScontiAccordionItemView2, so code outside InitializeComponent can
        /// reach the two product accordion items; both items are wired to HandleSconti_OnClick.
        /// </summary>
        private AccordionItemView ScontiAccordionItemView;
        private AccordionItemView ScontiAccordionItemView2;

        public DettaglioStazioneEcologicaPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each loader's parentValues array is assigned only after its DataTemplate exists, because
        /// the template is the array's first entry.
        /// </summary>
        private void InitializeComponent()
        {
            var darkColor = Color.FromHex("#3B4D5E");
            var lightBackground = Color.FromHex("#F1F3F4");
            var sectionColor = Color.FromHex("#889DB1");

            this.SetBinding(TitleProperty, "Titolo");
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = Color.White;

            var rootLayout = new StackLayout();

            var busyLayout = new StackLayout { Padding = new Thickness(15) };
            busyLayout.SetBinding(IsVisibleProperty, "IsBusy");
            var activityIndicator = new ActivityIndicator
            {
                HeightRequest = 40,
                WidthRequest = 40,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Visual = VisualMarker.Material
            };
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            activityIndicator.SetBinding(IsVisibleProperty, "IsBusy");
            activityIndicator.SetDynamicResource(StyleProperty, "ActivityIndicatorStyle");
            busyLayout.Children.Add(activityIndicator);
            rootLayout.Children.Add(busyLayout);

            MainScroll = new ZoomableScrollView { Padding = new Thickness(0, 0, 0, 10), StyleId = "MainScroll" };

            var detailsLayout = new StackLayout { Spacing = 0 };
            detailsLayout.SetBinding(IsVisibleProperty, "LoadingComplete");

            var headerLayout = new StackLayout { Padding = new Thickness(15), BackgroundColor = darkColor };
            headerLayout.Children.Add(new Image { HorizontalOptions = LayoutOptions.Center, Source = "stazione_ecologica" });
            headerLayout.Children.Add(CreateHeaderLabel(19, "Stazione.Nome"));
            headerLayout.Children.Add(CreateHeaderLabel(15, "Stazione.Indirizzo"));
            detailsLayout.Children.Add(headerLayout);

            var arrowGrid = new Grid { BackgroundColor = Color.White };
            Grid.SetRow(arrowGrid, 1);
            Grid.SetColumnSpan(arrowGrid, 3);
            arrowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            arrowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            arrowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var arrowImage = new Image { BackgroundColor = darkColor, HorizontalOptions = LayoutOptions.Center, Source = "arrow_down_white" };
            Grid.SetColumn(arrowImage, 1);
            arrowGrid.Children.Add(arrowImage);
            detailsLayout.Children.Add(arrowGrid);

            var contentLayout = new StackLayout { Margin = new Thickness(0, 5, 0, 0), Padding = new Thickness(10) };

            var descriptionFrame = new Frame { BackgroundColor = lightBackground, BorderColor = Color.Transparent, CornerRadius = 5, HasShadow = false };
            descriptionFrame.SetBinding(IsVisibleProperty, "IsDescrizioneVisible");
            var descriptionLayout = new StackLayout { Spacing = 0 };
            var descriptionLabel = new Label { HorizontalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center, TextColor = darkColor };
            descriptionLabel.SetBinding(Label.TextProperty, "Stazione.Descrizione");
            descriptionLayout.Children.Add(descriptionLabel);
            descriptionFrame.Content = descriptionLayout;
            contentLayout.Children.Add(descriptionFrame);

            var orariLayout = new StackLayout();
            orariLayout.SetBinding(IsVisibleProperty, "IsOrariVisible");
            orariLayout.Children.Add(new Label { Margin = new Thickness(0, 15, 0, 0), FontSize = 24, Text = "Orari", TextColor = sectionColor });
            orariLayout.Children.Add(new BoxView { HeightRequest = 0.5, Color = darkColor });
            var orariRepeater = new RepeaterView { Padding = new Thickness(0), ShowSeparator = true, Spacing = 25 };
            orariRepeater.SetBinding(RepeaterView.ItemsSourceProperty, "Aperture");
            orariRepeater.SetValue(RepeaterView.SeparatorColorProperty, darkColor);
            orariRepeater.SetValue(RepeaterView.SeparatorHeightProperty, 0.2);
            var aperturaLoader = new AperturaItemTemplate { root = this };
            var aperturaTemplate = new DataTemplate(aperturaLoader.LoadDataTemplate);
            aperturaLoader.parentValues = new object[] { aperturaTemplate, orariRepeater, orariLayout, contentLayout, detailsLayout, MainScroll, rootLayout, this };
            orariRepeater.SetValue(RepeaterView.ItemTemplateProperty, aperturaTemplate);
            orariLayout.Children.Add(orariRepeater);
            contentLayout.Children.Add(orariLayout);

            var chiusureLayout = new StackLayout { Margin = new Thickness(0, 15, 0, 0) };
            chiusureLayout.SetBinding(IsVisibleProperty, "IsChiusureVisible");
            chiusureLayout.Children.Add(new Label { FontSize = 16, Text = "Chiusa nei seguenti giorni:", TextColor = darkColor });
            var chiusureFrame = new Frame { Padding = new Thickness(6), BackgroundColor = lightBackground, BorderColor = Color.Transparent, CornerRadius = 5, HasShadow = false };
            var chiusureRepeater = new RepeaterView { Padding = new Thickness(0), ShowSeparator = true, Spacing = 5 };
            chiusureRepeater.SetBinding(RepeaterView.ItemsSourceProperty, "Chiusure");
            chiusureRepeater.SetValue(RepeaterView.SeparatorColorProperty, darkColor);
            chiusureRepeater.SetValue(RepeaterView.SeparatorHeightProperty, 0.2);
            var chiusuraLoader = new ChiusuraItemTemplate { root = this };
            var chiusuraTemplate = new DataTemplate(chiusuraLoader.LoadDataTemplate);
            chiusuraLoader.parentValues = new object[] { chiusuraTemplate, chiusureRepeater, chiusureFrame, chiusureLayout, contentLayout, detailsLayout, MainScroll, rootLayout, this };
            chiusureRepeater.SetValue(RepeaterView.ItemTemplateProperty, chiusuraTemplate);
            chiusureFrame.Content = chiusureRepeater;
            chiusureLayout.Children.Add(chiusureFrame);
            contentLayout.Children.Add(chiusureLayout);

            contentLayout.Children.Add(new Label { Margin = new Thickness(0, 20, 0, 0), FontSize = 24, Text = "Conferimento", TextColor = sectionColor });
            contentLayout.Children.Add(new Label
            {
                Margin = new Thickness(0, 0, 0, 5),
                FontSize = 15,
                Text = "I materiali da conferire sono da trasportare con mezzi propri e consegnare separando un rifiuto dall'altro.",
                TextColor = darkColor
            });

            var accordion = new AccordionView { KeepOnlyOneItemOpen = false, Spacing = 0 };

            var comuniItem = new AccordionItemView();
            ApplyAccordionItemStyle(comuniItem, "CHI PUÒ CONFERIRE");
            comuniItem.SetBinding(IsVisibleProperty, "IsComuniVisible");
            var comuniLayout = new StackLayout { Padding = new Thickness(5, 8) };
            comuniLayout.Children.Add(new Label { Text = "Possono conferire anche cittadini dei seguenti comuni:", TextColor = darkColor });
            var comuniFlex = new FlexLayout { AlignItems = FlexAlignItems.Start, Direction = FlexDirection.Row, Wrap = FlexWrap.Wrap };
            comuniFlex.SetBinding(BindableLayout.ItemsSourceProperty, "Stazione.Comuni");
            var comuneLoader = new ComuneItemTemplate { root = this };
            var comuneTemplate = new DataTemplate(comuneLoader.LoadDataTemplate);
            comuneLoader.parentValues = new object[] { comuneTemplate, comuniFlex, comuniLayout, comuniItem, accordion, contentLayout, detailsLayout, MainScroll, rootLayout, this };
            BindableLayout.SetItemTemplate(comuniFlex, comuneTemplate);
            comuniLayout.Children.Add(comuniFlex);
            comuniItem.ItemContent = comuniLayout;
            accordion.Children.Add(comuniItem);

            ScontiAccordionItemView = new AccordionItemView { StyleId = "ScontiAccordionItemView" };
            ApplyAccordionItemStyle(ScontiAccordionItemView, "COSA SI PUÒ CONFERIRE");
            ScontiAccordionItemView.SetBinding(IsVisibleProperty, "IsConferimentoProdottiVisible");
            ScontiAccordionItemView.OnClick += HandleSconti_OnClick;
            var prodottiLayout = new StackLayout { Padding = new Thickness(5, 8), Spacing = 0 };
            prodottiLayout.Children.Add(CreateProdottiHeader());
            var prodottiList = new StackLayout { Spacing = 0 };
            prodottiList.SetBinding(BindableLayout.ItemsSourceProperty, "Prodotti");
            var prodottoLoader = new ProdottoItemTemplate { root = this };
            var prodottoTemplate = new DataTemplate(prodottoLoader.LoadDataTemplate);
            prodottoLoader.parentValues = new object[] { prodottoTemplate, prodottiList, prodottiLayout, ScontiAccordionItemView, accordion, contentLayout, detailsLayout, MainScroll, rootLayout, this };
            BindableLayout.SetItemTemplate(prodottiList, prodottoTemplate);
            prodottiLayout.Children.Add(prodottiList);
            ScontiAccordionItemView.ItemContent = prodottiLayout;
            accordion.Children.Add(ScontiAccordionItemView);

            ScontiAccordionItemView2 = new AccordionItemView { StyleId = "ScontiAccordionItemView2" };
            ApplyAccordionItemStyle(ScontiAccordionItemView2, "SCONTI E DETTAGLI SUI PRODOTTI CONFERIBILI");
            ScontiAccordionItemView2.SetBinding(IsVisibleProperty, "IsConferimentoProdotti2Visible");
            ScontiAccordionItemView2.OnClick += HandleSconti_OnClick;
            var scontatiLayout = new StackLayout { Padding = new Thickness(5, 8), Spacing = 0 };
            scontatiLayout.Children.Add(CreateProdottiHeader());
            var scontatiList = new StackLayout { Spacing = 0 };
            scontatiList.SetBinding(BindableLayout.ItemsSourceProperty, "ProdottiScontatiLimitati");
            var scontatoLoader = new ProdottoScontatoItemTemplate { root = this };
            var scontatoTemplate = new DataTemplate(scontatoLoader.LoadDataTemplate);
            scontatoLoader.parentValues = new object[] { scontatoTemplate, scontatiList, scontatiLayout, ScontiAccordionItemView2, accordion, contentLayout, detailsLayout, MainScroll, rootLayout, this };
            BindableLayout.SetItemTemplate(scontatiList, scontatoTemplate);
            scontatiLayout.Children.Add(scontatiList);
            ScontiAccordionItemView2.ItemContent = scontatiLayout;
            accordion.Children.Add(ScontiAccordionItemView2);

            contentLayout.Children.Add(accordion);
            detailsLayout.Children.Add(contentLayout);
            MainScroll.Content = detailsLayout;
            rootLayout.Children.Add(MainScroll);
            Content = rootLayout;
        }

        /// <summary>
        /// Makes a bold, centered white label for the dark header, with its text taken from the
        /// binding path; for example, "Stazione.Nome" shows the bound station's name.
        /// </summary>
        private static Label CreateHeaderLabel(double fontSize, string path)
        {
            var label = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = fontSize,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        private static void ApplyAccordionItemStyle(AccordionItemView item, string text)
        {
            // The same green colors the item text whether the item is open or closed, and the
            // button background matches the page's light frame color.
            var activeColor = Color.FromHex("#67A720");
            var buttonBackground = Color.FromHex("#F1F3F4");

            item.Padding = new Thickness(0, 2);
            item.SetValue(AccordionItemView.ActiveBorderColorProperty, Color.Transparent);
            item.SetValue(AccordionItemView.ActiveTextColorProperty, activeColor);
            item.SetValue(AccordionItemView.BorderColorProperty, Color.Transparent);
            item.SetValue(AccordionItemView.ButtonActiveBackgroundColorProperty, buttonBackground);
            item.SetValue(AccordionItemView.ButtonBackgroundColorProperty, buttonBackground);
            item.SetValue(AccordionItemView.FontAttributesProperty, FontAttributes.Bold);
            item.SetValue(AccordionItemView.FontSizeProperty, 16d);
            item.SetValue(AccordionItemView.InnerPaddingProperty, new Thickness(5, 0));
            item.SetValue(AccordionItemView.RightImageProperty, new FileImageSource { File = "arrow_grey" });
            item.SetValue(AccordionItemView.RotateImagesProperty, true);
            item.SetValue(AccordionItemView.TextProperty, text);
            item.SetValue(AccordionItemView.TextColorProperty, activeColor);
            item.SetValue(AccordionItemView.TextPositionProperty, TextPosition.Center);
        }

        private static Grid CreateProdottiHeader()
        {
            var grid = new Grid { ColumnSpacing = 1, RowSpacing = 0 };
            // The star widths split the row 60:40; for example, 201 units of width minus the
            // 1-unit column spacing leaves 200, which gives columns of 120 and 80.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            grid.Children.Add(CreateHeaderCell("DESCRIZIONE RIFIUTO"), 0, 0);
            grid.Children.Add(CreateHeaderCell("LIMITE/SCONTI CONFERIMENTO AL GIORNO"), 1, 0);
            return grid;
        }

        private static StackLayout CreateHeaderCell(string text)
        {
            // Both columns of the product header use this cell, so they share one background and
            // text style.
            var cell = new StackLayout { Padding = new Thickness(8, 5), BackgroundColor = Color.FromHex("#697A89") };
            cell.Children.Add(new Label { FontAttributes = FontAttributes.Bold, FontSize = 12, Text = text, TextColor = Color.White });
            return cell;
        }
    }
}
