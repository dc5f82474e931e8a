/*
 * Builds the pickup booking page in code, binding its fields, visibility and commands to the
 * binding context.
 */
using System;
using System.ComponentModel;
using System.Runtime;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    public partial class PrenotazioneAnagraficaPage : ContentPage
    {
        /// <summary>
        /// Keeps a reference to the civico picker, which starts hidden.
        /// </summary>
        private Picker NumeroCivicoPicker;

        private void InitializeComponent()
        {
            var textColor = Color.FromHex("#3B4D5E");
            var greenColor = Color.FromHex("#67A720");
            var lightColor = Color.FromHex("#F1F3F4");
            var separatorColor = Color.FromHex("#889DB1");
            var disabledColor = Color.FromHex("#D7D9DA");
            var whiteColor = Color.FromHex("#FFFFFF");

            BackgroundColor = Color.White;

            var mainLayout = new StackLayout
            {
                Padding = new Thickness(15, 30),
                Spacing = 20
            };

            // Header
            var headerGrid = new Grid();

            var headerStack = new StackLayout { Spacing = 20 };
            CompressedLayout.SetIsHeadless(headerStack, true);

            var titleLabel = new Label
            {
                FontSize = 22,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Prenota il ritiro a domicilio",
                TextColor = textColor
            };
            AutomationProperties.SetHelpText(titleLabel, "Registrazione utente");
            AutomationProperties.SetIsInAccessibleTree(titleLabel, true);
            AutomationProperties.SetName(titleLabel, "Prenota il ritiro a domicilio");
            headerStack.Children.Add(titleLabel);

            var greetingLabel = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = textColor
            };
            AutomationProperties.SetIsInAccessibleTree(greetingLabel, false);
            greetingLabel.SetBinding(Label.TextProperty, new Binding("Nominativo", stringFormat: "Ciao {0}"));
            headerStack.Children.Add(greetingLabel);

            headerStack.Children.Add(new BoxView
            {
                Margin = new Thickness(10, 0),
                HeightRequest = 0.5,
                Opacity = 0.5,
                VerticalOptions = LayoutOptions.Center,
                Color = textColor
            });
            headerGrid.Children.Add(headerStack);

            headerGrid.Children.Add(new Image
            {
                Margin = new Thickness(0, 5, -15, 0),
                HeightRequest = 75,
                HorizontalOptions = LayoutOptions.End,
                Source = "truck_big_ritiro",
                WidthRequest = 75
            });
            mainLayout.Children.Add(headerGrid);

            // Info box
            var infoFrame = new Frame
            {
                Padding = new Thickness(10),
                BorderColor = greenColor,
                BackgroundColor = lightColor,
                CornerRadius = 3,
                HasShadow = false
            };

            var infoGrid = new Grid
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
            callTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("CallNumberCommand"));
            callTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("GreenPhoneNumber"));
            infoGrid.GestureRecognizers.Add(callTap);

            var exclamationLabel = new Label
            {
                FontSize = 40,
                Text = "!",
                TextColor = greenColor
            };
            Grid.SetRow(exclamationLabel, 0);
            Grid.SetColumn(exclamationLabel, 0);
            infoGrid.Children.Add(exclamationLabel);

            var infoLabel = new Label
            {
                FontSize = 16,
                TextColor = textColor
            };
            Grid.SetRow(infoLabel, 0);
            Grid.SetColumn(infoLabel, 1);

            var infoText = new FormattedString();
            infoText.Spans.Add(new Span { Text = "Buongiorno," });
            infoText.Spans.Add(new Span { Text = Environment.NewLine });
            infoText.Spans.Add(new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                Text = "questa funzionalità dell'app offre un'unica data per il ritiro a domicilio."
            });
            infoText.Spans.Add(new Span { Text = Environment.NewLine });
            infoText.Spans.Add(new Span { Text = "Se desideri scegliere la data, puoi concordarla telefonicamente col " });
            var phoneSpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                TextColor = greenColor
            };
            phoneSpan.SetBinding(Span.TextProperty, new Binding("GreenPhoneNumber", stringFormat: "servizio clienti {0}"));
            infoText.Spans.Add(phoneSpan);
            infoText.Spans.Add(new Span { Text = " (gratuito anche da cellulare)." });
            infoText.Spans.Add(new Span { Text = Environment.NewLine });
            infoText.Spans.Add(new Span { Text = "Se decidi di proseguire, accetti la data proposta dal sistema." });
            infoText.Spans.Add(new Span { Text = Environment.NewLine });
            infoText.Spans.Add(new Span { Text = "Se vorrai annullarla sarà necessario chiamare il servizio clienti " });
            infoText.Spans.Add(new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                Text = "almeno 48 ore prima "
            });
            infoText.Spans.Add(new Span { Text = "dell'appuntamento." });
            infoLabel.FormattedText = infoText;
            infoGrid.Children.Add(infoLabel);

            infoFrame.Content = infoGrid;
            mainLayout.Children.Add(infoFrame);

            // Material type
            var materialLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 22,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Materiale da ritirare",
                TextColor = textColor
            };
            AutomationProperties.SetIsInAccessibleTree(materialLabel, true);
            AutomationProperties.SetName(materialLabel, "Materiale da ritirare");
            materialLabel.SetBinding(IsVisibleProperty, new Binding("HasSfalci"));
            mainLayout.Children.Add(materialLabel);

            var typeFrame = new Frame
            {
                Padding = new Thickness(0),
                BackgroundColor = lightColor,
                CornerRadius = 4,
                HasShadow = false
            };
            Grid.SetRow(typeFrame, 0);
            typeFrame.SetBinding(IsVisibleProperty, new Binding("HasSfalci"));

            var typeGrid = new Grid
            {
                Padding = new Thickness(20),
                ColumnSpacing = 10,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.5) },
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) }
                }
            };

            var ingombrantiStack = new StackLayout { VerticalOptions = LayoutOptions.Center };
            Grid.SetColumn(ingombrantiStack, 0);
            AutomationProperties.SetIsInAccessibleTree(ingombrantiStack, true);
            AutomationProperties.SetName(ingombrantiStack, "INGOMBRANTI");
            var ingombrantiTap = new TapGestureRecognizer { CommandParameter = "ingombranti" };
            ingombrantiTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SelectRitiroTypeCommand"));
            ingombrantiStack.GestureRecognizers.Add(ingombrantiTap);

            var ingombrantiImage = new Image
            {
                HeightRequest = 50,
                WidthRequest = 50
            };
            AutomationProperties.SetIsInAccessibleTree(ingombrantiImage, false);
            ingombrantiImage.SetBinding(Image.SourceProperty, new Binding("IngombrantiImage"));
            ingombrantiStack.Children.Add(ingombrantiImage);

            var ingombrantiLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "INGOMBRANTI"
            };
            AutomationProperties.SetIsInAccessibleTree(ingombrantiLabel, false);
            ingombrantiLabel.SetBinding(Label.TextColorProperty, new Binding("IngombrantiTextColor"));
            ingombrantiStack.Children.Add(ingombrantiLabel);
            typeGrid.Children.Add(ingombrantiStack);

            var typeSeparator = new BoxView { Color = separatorColor };
            Grid.SetColumn(typeSeparator, 1);
            typeGrid.Children.Add(typeSeparator);

            var sfalciStack = new StackLayout { VerticalOptions = LayoutOptions.Center };
            Grid.SetColumn(sfalciStack, 2);
            AutomationProperties.SetIsInAccessibleTree(sfalciStack, true);
            AutomationProperties.SetName(sfalciStack, "SFALCI E POTATURE");
            var sfalciTap = new TapGestureRecognizer { CommandParameter = "sfalci" };
            sfalciTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SelectRitiroTypeCommand"));
            sfalciStack.GestureRecognizers.Add(sfalciTap);

            var sfalciImage = new Image
            {
                HeightRequest = 50,
                WidthRequest = 50
            };
            AutomationProperties.SetIsInAccessibleTree(sfalciImage, false);
            sfalciImage.SetBinding(Image.SourceProperty, new Binding("SfalciImage"));
            sfalciStack.Children.Add(sfalciImage);

            var sfalciLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "SFALCI E POTATURE"
            };
            AutomationProperties.SetIsInAccessibleTree(sfalciLabel, false);
            sfalciLabel.SetBinding(Label.TextColorProperty, new Binding("SfalciTextColor"));
            sfalciStack.Children.Add(sfalciLabel);
            typeGrid.Children.Add(sfalciStack);

            typeFrame.Content = typeGrid;
            mainLayout.Children.Add(typeFrame);

            // Personal data
            var anagraficaLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 22,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Anagrafica ritiro",
                TextColor = textColor
            };
            AutomationProperties.SetIsInAccessibleTree(anagraficaLabel, true);
            AutomationProperties.SetName(anagraficaLabel, "Anagrafica ritiro");
            mainLayout.Children.Add(anagraficaLabel);

            var formFrame = new Frame
            {
                BackgroundColor = lightColor,
                HasShadow = false
            };
            var formStack = new StackLayout { Spacing = 15 };

            var nomeEntry = new NotUnderlinedEntry
            {
                BackgroundColor = Color.White,
                HeightRequest = 40,
                MaxLength = 40,
                Placeholder = "Nome e Cognome",
                TextColor = textColor
            };
            AutomationProperties.SetHelpText(nomeEntry, "Inserisci il tuo nome e cognome");
            AutomationProperties.SetIsInAccessibleTree(nomeEntry, true);
            AutomationProperties.SetName(nomeEntry, "Nome e Cognome");
            nomeEntry.SetBinding(Entry.TextProperty, new Binding("NomeCognome"));
            formStack.Children.Add(new Frame
            {
                Padding = new Thickness(10, 5),
                BackgroundColor = whiteColor,
                HasShadow = false,
                Content = nomeEntry
            });

            var codiceFiscaleEntry = new NotUnderlinedEntry
            {
                BackgroundColor = Color.White,
                HeightRequest = 40,
                Placeholder = "Codice Fiscale",
                TextColor = textColor
            };
            AutomationProperties.SetHelpText(codiceFiscaleEntry, "Inserisci il tuo Codice Fiscale");
            AutomationProperties.SetIsInAccessibleTree(codiceFiscaleEntry, true);
            AutomationProperties.SetName(codiceFiscaleEntry, "Codice Fiscale");
            codiceFiscaleEntry.SetBinding(Entry.TextProperty, new Binding("CodiceFiscale"));
            formStack.Children.Add(new Frame
            {
                Padding = new Thickness(10, 5),
                BackgroundColor = whiteColor,
                HasShadow = false,
                Content = codiceFiscaleEntry
            });

            var telefonoEntry = new NotUnderlinedEntry
            {
                BackgroundColor = Color.White,
                HeightRequest = 40,
                Placeholder = "Telefono Cellulare",
                TextColor = textColor
            };
            AutomationProperties.SetHelpText(telefonoEntry, "Inserisci il tuo Telefono Cellulare");
            AutomationProperties.SetIsInAccessibleTree(telefonoEntry, true);
            AutomationProperties.SetName(telefonoEntry, "Telefono Cellulare");
            telefonoEntry.SetBinding(Entry.TextProperty, new Binding("TelefonoCellulare"));
            formStack.Children.Add(new Frame
            {
                Padding = new Thickness(10, 5),
                BackgroundColor = whiteColor,
                HasShadow = false,
                Content = telefonoEntry
            });

            var comuneEntry = new NotUnderlinedEntry
            {
                BackgroundColor = disabledColor,
                HeightRequest = 40,
                InputTransparent = true,
                IsReadOnly = true,
                Placeholder = "Comune",
                TextColor = textColor
            };
            AutomationProperties.SetHelpText(comuneEntry, "Inserisci il tuo comune");
            AutomationProperties.SetIsInAccessibleTree(comuneEntry, true);
            AutomationProperties.SetName(comuneEntry, "Comune");
            comuneEntry.SetBinding(Entry.TextProperty, new Binding("SelectedComune.Name"));
            formStack.Children.Add(new Frame
            {
                Padding = new Thickness(10, 5),
                BackgroundColor = disabledColor,
                HasShadow = false,
                Content = comuneEntry
            });

            var indirizzoFrame = new Frame
            {
                Padding = new Thickness(10, 5),
                BackgroundColor = whiteColor,
                HasShadow = false
            };
            var indirizzoTap = new TapGestureRecognizer();
            indirizzoTap.Tapped += Handle_IndirizzoFocused;
            indirizzoFrame.GestureRecognizers.Add(indirizzoTap);
            var indirizzoEntry = new NotUnderlinedEntry
            {
                BackgroundColor = Color.White,
                HeightRequest = 40,
                InputTransparent = true,
                Placeholder = "Indirizzo",
                TextColor = textColor
            };
            AutomationProperties.SetHelpText(indirizzoEntry, "Inserisci il tuo indirizzo");
            AutomationProperties.SetIsInAccessibleTree(indirizzoEntry, true);
            AutomationProperties.SetName(indirizzoEntry, "Indirizzo");
            indirizzoEntry.SetBinding(Entry.TextProperty, new Binding("SelectedIndirizzo.Indirizzo"));
            indirizzoFrame.Content = indirizzoEntry;
            formStack.Children.Add(indirizzoFrame);

            var civicoStack = new StackLayout { Spacing = 0 };
            civicoStack.SetBinding(IsVisibleProperty, new Binding("IsCivicoVisible"));

            var civicoFrame = new Frame
            {
                Padding = new Thickness(10, 5),
                BackgroundColor = whiteColor,
                HasShadow = false
            };
            var civicoTap = new TapGestureRecognizer();
            civicoTap.Tapped += TapGestureRecognizer_Tapped;
            civicoFrame.GestureRecognizers.Add(civicoTap);
            var civicoEntry = new NotUnderlinedEntry
            {
                BackgroundColor = Color.White,
                HeightRequest = 40,
                InputTransparent = true,
                Placeholder = "Numero Civico",
                TextColor = textColor
            };
            AutomationProperties.SetHelpText(civicoEntry, "Inserisci il tuo numero civico");
            AutomationProperties.SetIsInAccessibleTree(civicoEntry, true);
            AutomationProperties.SetName(civicoEntry, "Numero Civico");
            civicoEntry.ReadOnly = true;
            civicoEntry.SetBinding(Entry.TextProperty, new Binding("SelectedCivico.NumeroCivico"));
            civicoFrame.Content = civicoEntry;
            civicoStack.Children.Add(civicoFrame);

            var civicoPicker = new Picker
            {
                Title = "Numero civico",
                BackgroundColor = Color.White,
                HeightRequest = 40,
                IsVisible = false,
                ItemDisplayBinding = new Binding("NumeroCivico"),
                TextColor = textColor,
                StyleId = "NumeroCivicoPicker"
            };
            civicoPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("Civici"));
            civicoPicker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedCivico"));
            NumeroCivicoPicker = civicoPicker;
            civicoStack.Children.Add(civicoPicker);
            formStack.Children.Add(civicoStack);

            var civicoLiberoFrame = new Frame
            {
                Padding = new Thickness(10, 5),
                BackgroundColor = whiteColor,
                HasShadow = false
            };
            civicoLiberoFrame.SetBinding(IsVisibleProperty, new Binding("IsNotCivicoVisible"));
            var civicoLiberoEntry = new NotUnderlinedEntry
            {
                BackgroundColor = Color.White,
                HeightRequest = 40,
                Placeholder = "Numero Civico",
                TextColor = textColor
            };
            AutomationProperties.SetHelpText(civicoLiberoEntry, "Inserisci il tuo numero civico");
            AutomationProperties.SetIsInAccessibleTree(civicoLiberoEntry, true);
            AutomationProperties.SetName(civicoLiberoEntry, "Numero Civico");
            civicoLiberoEntry.SetBinding(Entry.TextProperty, new Binding("NumeroCivico"));
            civicoLiberoFrame.Content = civicoLiberoEntry;
            formStack.Children.Add(civicoLiberoFrame);

            var avantiButton = new Button
            {
                Padding = new Thickness(20, 7),
                BackgroundColor = greenColor,
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                Text = "AVANTI",
                TextColor = Color.White
            };
            AutomationProperties.SetHelpText(avantiButton, "Avanti");
            AutomationProperties.SetIsInAccessibleTree(avantiButton, true);
            AutomationProperties.SetName(avantiButton, "Avanti");
            avantiButton.SetBinding(Button.CommandProperty, new Binding("AvantiCommand"));
            avantiButton.SetBinding(IsEnabledProperty, new Binding("IsNotBusy"));
            avantiButton.SetBinding(IsVisibleProperty, new Binding("IsNotBusy"));
            formStack.Children.Add(avantiButton);

            var busyStack = new StackLayout();
            busyStack.SetBinding(IsVisibleProperty, new Binding("IsBusy"));
            var busyIndicator = new ActivityIndicator
            {
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Visual = VisualMarker.Material,
                WidthRequest = 40
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
            busyIndicator.SetBinding(IsVisibleProperty, new Binding("IsBusy"));
            busyIndicator.SetDynamicResource(StyleProperty, "ActivityIndicatorStyle");
            busyStack.Children.Add(busyIndicator);
            formStack.Children.Add(busyStack);

            formFrame.Content = formStack;
            mainLayout.Children.Add(formFrame);

            Content = new ScrollView { Content = mainLayout };
        }
    }
}
