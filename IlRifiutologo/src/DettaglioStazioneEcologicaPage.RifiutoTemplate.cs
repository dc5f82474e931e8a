/*
 * Builds the per-item view for a list of items that have a name, a colour, an optional limit and
 * an optional discount. Each item becomes a two-column row: the left column shows the name, and
 * the right column stacks one coloured badge for the limit and one for the discount. Both columns
 * share the item's colour. All values come from bindings against each item's BindingContext.
 */
using IlRifiutologo.ViewModels;
using Xamarin.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace IlRifiutologo
{
    public partial class DettaglioStazioneEcologicaPage : ContentPage
    {
        /// <summary>
        /// The factory lambda runs for each item cell, so every item gets its own grid and labels
        /// rather than sharing controls.
        /// </summary>
        private DataTemplate CreateRifiutoTemplate()
        {
            return new DataTemplate(() =>
            {
                // Star widths split the width 60:40 after the 1-unit column spacing; for example,
                // 301 units of width gives 180 and 120.
                var grid = new Grid
                {
                    ColumnSpacing = 1,
                    RowSpacing = 0,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) }
                    }
                };
                // The item's MarginTop must supply a Thickness-compatible value; it spaces this
                // row from its neighbours.
                grid.SetBinding(View.MarginProperty, "MarginTop");

                var nomeLayout = new StackLayout { Padding = new Thickness(8, 5) };
                Grid.SetColumn(nomeLayout, 0);
                nomeLayout.SetBinding(VisualElement.BackgroundColorProperty, "Colore");

                var nomeLabel = new Label
                {
                    FontSize = 12,
                    TextColor = Color.Black
                };
                nomeLabel.SetBinding(Label.TextProperty, "Nome");
                nomeLayout.Children.Add(nomeLabel);
                grid.Children.Add(nomeLayout);

                var infoLayout = new StackLayout { Padding = new Thickness(8, 5) };
                Grid.SetRow(infoLayout, 0);
                Grid.SetColumn(infoLayout, 1);
                // Binding the same Colore as the left column makes the row read as one band split
                // by the 1-unit gap.
                infoLayout.SetBinding(VisualElement.BackgroundColorProperty, "Colore");

                var limiteLabel = new Label
                {
                    Padding = new Thickness(4),
                    BackgroundColor = Color.FromHex("#954E57"),
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Color.White
                };
                // When HasLimite is false the badge is hidden, and the StackLayout gives it no
                // space, so the discount badge moves up.
                limiteLabel.SetBinding(VisualElement.IsVisibleProperty, "HasLimite");
                // A Limite of 5 is shown as "Limite: 5".
                limiteLabel.SetBinding(Label.TextProperty, "Limite", stringFormat: "Limite: {0}");
                infoLayout.Children.Add(limiteLabel);

                var scontoLabel = new Label
                {
                    Padding = new Thickness(4),
                    BackgroundColor = Color.FromHex("#67A720"),
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Color.White
                };
                scontoLabel.SetBinding(VisualElement.IsVisibleProperty, "HasSconto");
                scontoLabel.SetBinding(Label.TextProperty, "Sconto", stringFormat: "Sconto: {0}");
                infoLayout.Children.Add(scontoLabel);

                grid.Children.Add(infoLayout);

                return grid;
            });
        }
    }
}
