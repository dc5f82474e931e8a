/*
 * Builds the bookings home page in code: a header with a booking button, a tap-to-call notice, and
 * active and closed booking lists bound to view-model property names, with a spinner shown while
 * busy.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    public partial class HomePrenotazioniPage : ContentPage
    {
        private static readonly Color TextDark = Color.FromHex("#3B4D5E");
        private static readonly Color AccentGreen = Color.FromHex("#67A720");
        private static readonly Color AlertBackground = Color.FromHex("#F1F3F4");

        private void InitializeComponent()
        {
            BackgroundColor = Color.White;

            var titleLabel = new Label
            {
                FontSize = 22,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Prenota il ritiro a domicilio",
                TextColor = TextDark
            };
            AutomationProperties.SetIsInAccessibleTree(titleLabel, true);
            AutomationProperties.SetName(titleLabel, "Prenota il ritiro a domicilio");

            var greetingLabel = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = TextDark
            };
            AutomationProperties.SetIsInAccessibleTree(greetingLabel, false);
            greetingLabel.SetBinding(Label.TextProperty, new Binding("Nominativo", stringFormat: "Ciao {0}"));

            var bookButton = new Button
            {
                Padding = new Thickness(20, 7),
                BackgroundColor = AccentGreen,
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                Text = "PRENOTA UN RITIRO",
                TextColor = Color.White
            };
            AutomationProperties.SetHelpText(bookButton, "Prenota");
            AutomationProperties.SetIsInAccessibleTree(bookButton, true);
            AutomationProperties.SetName(bookButton, "Prenota");
            bookButton.SetBinding(Button.CommandProperty, "NuovoRitiroCommand");

            var headerStack = new StackLayout { Spacing = 20 };
            CompressedLayout.SetIsHeadless(headerStack, true);
            headerStack.Children.Add(titleLabel);
            headerStack.Children.Add(greetingLabel);
            headerStack.Children.Add(bookButton);

            var truckImage = new Image
            {
                Margin = new Thickness(0, 5, -15, 0),
                HeightRequest = 75,
                HorizontalOptions = LayoutOptions.End,
                Source = "truck_big_ritiro",
                WidthRequest = 75
            };

            var headerGrid = new Grid();
            headerGrid.Children.Add(headerStack);
            headerGrid.Children.Add(truckImage);

            var alertGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(15) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = new GridLength(0) }
                }
            };
            var callTap = new TapGestureRecognizer();
            callTap.SetBinding(TapGestureRecognizer.CommandProperty, "CallNumberCommand");
            callTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "GreenPhoneNumber");
            alertGrid.GestureRecognizers.Add(callTap);

            var exclamationLabel = new Label
            {
                FontSize = 40,
                Text = "!",
                TextColor = AccentGreen,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(exclamationLabel, 0);
            Grid.SetColumn(exclamationLabel, 0);
            alertGrid.Children.Add(exclamationLabel);

            var alertText = new FormattedString();
            alertText.Spans.Add(new Span { Text = "Dopo avere ricevuto la notifica con la data, puoi " });
            alertText.Spans.Add(new Span { Text = "modificare/annullare ", FontAttributes = FontAttributes.Bold });
            alertText.Spans.Add(new Span { Text = "la prenotazione fino a 48 ore prima dell’appuntamento chiamando " });
            alertText.Spans.Add(new Span { Text = "il servizio clienti ➜", TextColor = AccentGreen });

            var alertLabel = new Label
            {
                FontSize = 16,
                TextColor = TextDark,
                FormattedText = alertText
            };
            Grid.SetRow(alertLabel, 0);
            Grid.SetColumn(alertLabel, 1);
            alertGrid.Children.Add(alertLabel);

            var alertFrame = new Frame
            {
                Padding = new Thickness(10),
                BorderColor = AccentGreen,
                CornerRadius = 3f,
                HasShadow = false,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = AlertBackground,
                Content = alertGrid
            };
            alertFrame.SetBinding(VisualElement.IsVisibleProperty, "AlertIsVisible");

            var separator = new BoxView
            {
                Margin = new Thickness(10, 0),
                HeightRequest = 0.5,
                Opacity = 0.5,
                VerticalOptions = LayoutOptions.Center,
                Color = TextDark
            };

            var activeTitleLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 22,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Elenco prenotazioni attive",
                TextColor = TextDark
            };
            AutomationProperties.SetIsInAccessibleTree(activeTitleLabel, true);
            AutomationProperties.SetName(activeTitleLabel, "Elenco prenotazioni attive");
            activeTitleLabel.SetBinding(VisualElement.IsVisibleProperty, "IsNotBusy");

            var noActiveLabel = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Nessuna prenotazione attiva",
                TextColor = TextDark
            };
            AutomationProperties.SetIsInAccessibleTree(noActiveLabel, true);
            AutomationProperties.SetName(noActiveLabel, "Nessuna prenotazione attiva");
            noActiveLabel.SetBinding(VisualElement.IsVisibleProperty, "HasNotPrenotazioni");

            var activeList = new StackLayout { Spacing = 25 };
            activeList.SetBinding(BindableLayout.ItemsSourceProperty, "Prenotazioni");
            BindableLayout.SetItemTemplate(activeList, new DataTemplate(LoadPrenotazioneTemplate));

            var activeContainer = new StackLayout();
            activeContainer.SetBinding(VisualElement.IsVisibleProperty, "IsNotBusy");
            activeContainer.Children.Add(activeList);

            var closedTitleLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 22,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "Elenco prenotazioni concluse",
                TextColor = TextDark
            };
            AutomationProperties.SetIsInAccessibleTree(closedTitleLabel, true);
            AutomationProperties.SetName(closedTitleLabel, "Elenco prenotazioni concluse");
            closedTitleLabel.SetBinding(VisualElement.IsVisibleProperty, "IsNotBusy");

            var noClosedLabel = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Nessuna prenotazione conclusa",
                TextColor = TextDark
            };
            AutomationProperties.SetIsInAccessibleTree(noClosedLabel, true);
            AutomationProperties.SetName(noClosedLabel, "Nessuna prenotazione conclusa");
            noClosedLabel.SetBinding(VisualElement.IsVisibleProperty, "HasNotPrenotazioniConcluse");

            var closedList = new StackLayout { Spacing = 25 };
            closedList.SetBinding(BindableLayout.ItemsSourceProperty, "PrenotazioniConcluse");
            closedList.SetBinding(VisualElement.IsVisibleProperty, "IsNotBusy");
            BindableLayout.SetItemTemplate(closedList, new DataTemplate(LoadPrenotazioneTemplate));

            var busyIndicator = new ActivityIndicator
            {
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Visual = VisualMarker.Material,
                WidthRequest = 40
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            busyIndicator.SetDynamicResource(VisualElement.StyleProperty, "ActivityIndicatorStyle");

            var busyContainer = new StackLayout { Padding = new Thickness(15) };
            busyContainer.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            busyContainer.Children.Add(busyIndicator);

            var mainStack = new StackLayout
            {
                Padding = new Thickness(15, 30),
                Spacing = 20,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainStack.Children.Add(headerGrid);
            mainStack.Children.Add(alertFrame);
            mainStack.Children.Add(separator);
            mainStack.Children.Add(activeTitleLabel);
            mainStack.Children.Add(noActiveLabel);
            mainStack.Children.Add(activeContainer);
            mainStack.Children.Add(closedTitleLabel);
            mainStack.Children.Add(noClosedLabel);
            mainStack.Children.Add(closedList);
            mainStack.Children.Add(busyContainer);

            var scrollView = new ScrollView { Content = mainStack };
            Grid.SetRow(scrollView, 0);

            var rootGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = new GridLength(0) }
                }
            };
            rootGrid.Children.Add(scrollView);

            Content = rootGrid;
        }
    }

    [XamlCompilation(XamlCompilationOptions.Skip)]
    [EditorBrowsable(EditorBrowsableState.Never)]
#pragma warning disable RCS1102
    public class HomePrenotazioniPageXamlTemp : ContentPage
#pragma warning restore RCS1102
    {
        /// <summary>
        /// Casts the inherited binding context, so a context of any other type makes this getter
        /// throw.
        /// </summary>
        public new HomePrenotazioniViewModel BindingContext => (HomePrenotazioniViewModel)base.BindingContext;

    }
}
