/*
 * Builds the view for one item of a bound list in code: a single-row grid with the item's name on
 * the left and optional limit and discount badges on the right. Every displayed value, colour and
 * visibility comes from a binding against the item's binding context.
 */
using Xamarin.Forms;

namespace IlRifiutologo
{
    public partial class DettaglioStazioneEcologicaPage : ContentPage
    {
        private sealed partial class ProdottoScontatoItemTemplate
        {
            internal object[] parentValues;
            internal DettaglioStazioneEcologicaPage root;

            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    ColumnSpacing = 1,
                    RowSpacing = 0
                };
                // The item itself sets the outer margin of the whole row through its MarginTop
                // property.
                grid.SetBinding(View.MarginProperty, "MarginTop");
                // Star widths are proportional: with 301 units available, 1 goes to ColumnSpacing
                // and the rest splits 180 to the name column and 120 to the info column.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
                // Auto height lets the row grow to the taller of its two cells, such as when both
                // badges show.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var nameLayout = new StackLayout
                {
                    Padding = new Thickness(8, 5)
                };
                Grid.SetRow(nameLayout, 0);
                Grid.SetColumn(nameLayout, 0);
                nameLayout.SetBinding(VisualElement.BackgroundColorProperty, "Colore");

                var nameLabel = new Label
                {
                    FontSize = 12,
                    TextColor = Color.Black
                };
                nameLabel.SetBinding(Label.TextProperty, "Nome");
                nameLayout.Children.Add(nameLabel);
                grid.Children.Add(nameLayout);

                var infoLayout = new StackLayout
                {
                    Padding = new Thickness(8, 5)
                };
                Grid.SetRow(infoLayout, 0);
                Grid.SetColumn(infoLayout, 1);
                // Both cells bind to the same Colore value, so the row reads as one coloured band
                // broken only by the 1-unit column gap.
                infoLayout.SetBinding(VisualElement.BackgroundColorProperty, "Colore");

                // Start alignment keeps each badge as wide as its text instead of stretching
                // across the cell.
                var limitLabel = new Label
                {
                    Padding = new Thickness(4),
                    BackgroundColor = new Color(0.5843137502670288, 0.30588236451148987, 0.34117648005485535, 1),
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Color.White
                };
                // When HasLimite is false the badge is hidden and takes no space in the
                // StackLayout, so the discount badge moves up.
                limitLabel.SetBinding(VisualElement.IsVisibleProperty, "HasLimite");
                // The format wraps the bound value, so a Limite of 5 renders as "Limite: 5".
                limitLabel.SetBinding(Label.TextProperty, "Limite", stringFormat: "Limite: {0}");
                infoLayout.Children.Add(limitLabel);

                var discountLabel = new Label
                {
                    Padding = new Thickness(4),
                    BackgroundColor = new Color(0.40392157435417175, 0.6549019813537598, 0.125490203499794, 1),
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Color.White
                };
                discountLabel.SetBinding(VisualElement.IsVisibleProperty, "HasSconto");
                discountLabel.SetBinding(Label.TextProperty, "Sconto", stringFormat: "Sconto: {0}");
                infoLayout.Children.Add(discountLabel);

                grid.Children.Add(infoLayout);
                return grid;
            }
        }
    }
}
