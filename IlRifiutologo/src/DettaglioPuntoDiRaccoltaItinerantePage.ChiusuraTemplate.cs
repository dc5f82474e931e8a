/*
 * Builds the row template for a list of closing days, where each row shows the date in bold
 * followed by the closure description on one line, both bound to the row's item.
 */
using Xamarin.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    /// <summary>
    /// Pagina di Dettaglio PuntoDiRaccoltaItinerante.
    /// </summary>
    public partial class DettaglioPuntoDiRaccoltaItinerantePage : ContentPage
    {
        /// <summary>
        /// Template di una riga dei giorni di chiusura: data in grassetto e descrizione della chiusura.
        /// </summary>
        private DataTemplate CreaTemplateGiorniChiusura()
        {
            // The factory lambda runs for each row created, so every row gets its own pair of
            // labels instead of sharing instances.
            return new DataTemplate(() =>
            {
                var labelData = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    TextColor = Color.FromHex("#3B4D5E")
                };
                // Bound by property name on the row's binding context, so a mismatched name leaves
                // the label blank rather than throwing.
                labelData.SetBinding(Label.TextProperty, "DescrizioneData");

                var labelChiusura = new Label
                {
                    FontSize = 15,
                    TextColor = Color.FromHex("#3B4D5E")
                };
                labelChiusura.SetBinding(Label.TextProperty, "DescrizioneChiusura");

                // Horizontal orientation places the description right after the date.
                return new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { labelData, labelChiusura }
                };
            });
        }
    }
}
