/*
 * Builds in code the view for one booking card. A details block holds a header row with the id and
 * creation date, an RDS/CASE code line that can be hidden, and lines for name, address and phone.
 * A grey band lists the products using CreateProdottoTemplate, and a status band is tinted by
 * StatusColor. Every value comes from bindings, so all text and colours follow the BindingContext
 * that the returned Frame receives.
 */
using System;
using Xamarin.Forms;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Xamarin.Essentials;
using System.Net.Http;

namespace IlRifiutologo {
    public partial class HomePrenotazioniPage : ContentPage
    {
        /// <summary>
        /// Each call builds a new view tree. The binding paths must match property names on the
        /// bound item, or those elements stay empty.
        /// </summary>
        private View LoadPrenotazioneTemplate()
        {
            var textColor = Color.FromHex("#3B4D5E");
            var cardColor = Color.FromHex("#F1F3F4");

            var idLabel = new Label { FontSize = 16, TextColor = textColor };
            var idFormatted = new FormattedString();
            idFormatted.Spans.Add(new Span { Text = "ID: " });
            var idSpan = new Span { FontAttributes = FontAttributes.Bold, FontSize = 16 };
            // Only the id span is bold and bound. The "ID: " prefix span is fixed text that shares
            // one label with it.
            idSpan.SetBinding(Span.TextProperty, new Binding("IdPrenotazione"));
            idFormatted.Spans.Add(idSpan);
            idLabel.FormattedText = idFormatted;

            var dataLabel = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = textColor
            };
            // "{0:d}" is the short date pattern, so the label reads "del " followed by the date
            // with no time part.
            dataLabel.SetBinding(Label.TextProperty, new Binding("DataCreazione", stringFormat: "del {0:d}"));

            var intestazione = new StackLayout { Orientation = StackOrientation.Horizontal };
            intestazione.Children.Add(idLabel);
            intestazione.Children.Add(dataLabel);

            var codiceLabel = new Label { FontSize = 16, TextColor = textColor };
            // Visibility follows the HasCodiceRds flag, not whether CodiceRds has text, so the
            // whole line, prefix included, hides only when that flag is false.
            codiceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasCodiceRds"));
            var codiceFormatted = new FormattedString();
            codiceFormatted.Spans.Add(new Span { Text = "Codice RDS/CASE: " });
            var codiceSpan = new Span { FontAttributes = FontAttributes.Bold, FontSize = 16 };
            codiceSpan.SetBinding(Span.TextProperty, new Binding("CodiceRds"));
            codiceFormatted.Spans.Add(codiceSpan);
            codiceLabel.FormattedText = codiceFormatted;

            var nominativoLabel = new Label { FontSize = 16, TextColor = textColor };
            nominativoLabel.SetBinding(Label.TextProperty, new Binding("Nominativo"));

            var indirizzoLabel = new Label { FontSize = 16, TextColor = textColor };
            indirizzoLabel.SetBinding(Label.TextProperty, new Binding("Indirizzo"));

            var telefonoLabel = new Label { FontSize = 16, TextColor = textColor };
            // The binding's format adds the "Telefono: " prefix, so the bound property supplies
            // just the number.
            telefonoLabel.SetBinding(Label.TextProperty, new Binding("Telefono", stringFormat: "Telefono: {0}"));

            var dettagli = new StackLayout { Padding = new Thickness(10) };
            dettagli.Children.Add(intestazione);
            dettagli.Children.Add(codiceLabel);
            dettagli.Children.Add(nominativoLabel);
            dettagli.Children.Add(indirizzoLabel);
            dettagli.Children.Add(telefonoLabel);

            var prodotti = new StackLayout
            {
                Margin = new Thickness(1),
                Padding = new Thickness(10, 20),
                BackgroundColor = cardColor
            };
            // Each product gets its own child view built by CreateProdottoTemplate; an empty or null
            // list leaves only the padded grey band.
            prodotti.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Prodotti"));
            // One product template instance is created per card and shared by all of that card's
            // product rows.
            BindableLayout.SetItemTemplate(prodotti, CreateProdottoTemplate());

            var statoLabel = new Label { FontSize = 16, TextColor = textColor };
            statoLabel.SetBinding(Label.TextProperty, new Binding("StatusMessage"));

            var stato = new StackLayout
            {
                Margin = new Thickness(1),
                Padding = new Thickness(10, 20)
            };
            // The status band's background is bound directly, so StatusColor must supply a Color.
            stato.SetBinding(VisualElement.BackgroundColorProperty, new Binding("StatusColor"));
            stato.Children.Add(statoLabel);

            // Zero spacing stacks the three blocks edge to edge.
            var contenuto = new StackLayout { Spacing = 0 };
            contenuto.Children.Add(dettagli);
            contenuto.Children.Add(prodotti);
            contenuto.Children.Add(stato);

            // Zero padding plus IsClippedToBounds lets the inner bands reach the green border and
            // be cut to its rounded corners.
            return new Frame
            {
                Padding = new Thickness(0),
                BorderColor = Color.FromHex("#7FC334"),
                CornerRadius = 3f,
                HasShadow = false,
                IsClippedToBounds = true,
                BackgroundColor = cardColor,
                Content = contenuto
            };
        }
    }
}
