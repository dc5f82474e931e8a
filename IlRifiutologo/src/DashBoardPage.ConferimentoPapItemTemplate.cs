/*
 * Builds the row view for one pickup item: a two-column grid with a pictogram on the left and a
 * stack of three labels on the right, all bound by path to the item's MacroProdotto, HasNote, Note
 * and Orario values.
 */
using Xamarin.Forms;

namespace IlRifiutologo
{
	public partial class DashboardPage : ContentPage
	{
		private sealed partial class ConferimentoPapItemTemplate
		{
			/// <summary>
			/// Each call builds a new grid. Its bindings resolve only once a binding context
			/// exposing those paths is set.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var grid = new Grid
				{
					Padding = new Thickness(0d, 2d)
				};
				// Column 0 sizes to the 60-wide pictogram; the star column takes the rest of the
				// width.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });

				var pittogrammaView = new PittogrammaView();
				Grid.SetColumn(pittogrammaView, 0);
				// The pictogram is exposed to screen readers under the same description the bold
				// label shows.
				AutomationProperties.SetIsInAccessibleTree(pittogrammaView, true);
				pittogrammaView.SetBinding(AutomationProperties.NameProperty, new Binding("MacroProdotto.Descrizione"));
				pittogrammaView.SetValue(PittogrammaView.CornerRadiusProperty, 5d);
				pittogrammaView.HeightRequest = 60d;
				pittogrammaView.HorizontalOptions = LayoutOptions.Center;
				pittogrammaView.SetBinding(PittogrammaView.PittogrammaProperty, new Binding("MacroProdotto.Pittogramma"));
				pittogrammaView.VerticalOptions = LayoutOptions.Center;
				pittogrammaView.WidthRequest = 60d;
				grid.Children.Add(pittogrammaView);

				// The 15 left margin keeps the text off the pictogram.
				var stackLayout = new StackLayout
				{
					Margin = new Thickness(15d, 0d, 0d, 0d),
					Spacing = 0d,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetColumn(stackLayout, 1);

				var descrizioneLabel = new Label
				{
					FontAttributes = FontAttributes.Bold,
					FontSize = 15d,
					HorizontalOptions = LayoutOptions.Start,
					TextColor = Color.FromHex("#3B4D5E"),
					VerticalOptions = LayoutOptions.End
				};
				descrizioneLabel.SetBinding(Label.TextProperty, new Binding("MacroProdotto.Descrizione"));
				stackLayout.Children.Add(descrizioneLabel);

				var noteLabel = new Label
				{
					FontSize = 15d,
					HorizontalOptions = LayoutOptions.Start,
					TextColor = Color.FromHex("#889DB1"),
					VerticalOptions = LayoutOptions.Start,
					VerticalTextAlignment = TextAlignment.Start
				};
				// When HasNote is false the note label is hidden, even though its text stays
				// bound.
				noteLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasNote"));
				// A Note of "porta" displays as "Note: porta".
				noteLabel.SetBinding(Label.TextProperty, new Binding("Note", stringFormat: "Note: {0}"));
				stackLayout.Children.Add(noteLabel);

				var orarioLabel = new Label
				{
					FontSize = 15d,
					HorizontalOptions = LayoutOptions.Start,
					TextColor = Color.FromHex("#889DB1"),
					VerticalOptions = LayoutOptions.Start,
					VerticalTextAlignment = TextAlignment.Start
				};
				// This label has no visibility binding, unlike the note label.
				orarioLabel.SetBinding(Label.TextProperty, new Binding("Orario", stringFormat: "Esposizione: {0}"));
				stackLayout.Children.Add(orarioLabel);

				grid.Children.Add(stackLayout);
				return grid;
			}
		}
	}
}
