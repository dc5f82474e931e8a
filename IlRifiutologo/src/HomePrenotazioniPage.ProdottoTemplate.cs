/*
 * Builds the row template for a list of booked products. Each row is one label whose text joins
 * the bound category, a colon and the bound product count in bold.
 */
using System;
using System.Collections.Generic;
using Akavache;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    public partial class HomePrenotazioniPage : ContentPage
    {
        /// <summary>
        /// Pairs a display name with an integer value.
        /// </summary>
        private class PickerNumberModel
        {
            public string ItemName { get; set; }
            public int ItemValue { get; set; }
        }

        private Dictionary<string, int> prodotti;

        private static DataTemplate CreateProdottoTemplate()
        {
            // The factory runs for each created row, so every row gets its own spans and label
            // instead of sharing instances.
            return new DataTemplate(() =>
            {
                var categoriaSpan = new Span();
                // Bindings go by property name, so a renamed property in ProdottiPrenotazione
                // leaves its span empty without an error.
                categoriaSpan.SetBinding(Span.TextProperty, nameof(ProdottiPrenotazione.Categoria));

                var separatoreSpan = new Span { Text = ":" };

                var numeroSpan = new Span
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 16
                };
                numeroSpan.SetBinding(Span.TextProperty, nameof(ProdottiPrenotazione.NumeroProdotti));

                var testo = new FormattedString();
                testo.Spans.Add(categoriaSpan);
                testo.Spans.Add(separatoreSpan);
                testo.Spans.Add(numeroSpan);

                return new Label
                {
                    FontSize = 16,
                    TextColor = Color.FromHex("#3B4D5E"),
                    FormattedText = testo
                };
            });
        }
    }
}
