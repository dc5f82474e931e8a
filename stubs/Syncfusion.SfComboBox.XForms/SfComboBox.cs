// Stand-in for Syncfusion.Xamarin.SfComboBox (Syncfusion.XForms.ComboBox): SfComboBox, here a
// Forms Picker over DataSource showing each item's DisplayMemberPath, so choosing an item sets SelectedItem and
// SelectedIndex and their bindings. The look of the drop-down (and filtering, which only narrows
// the list as the user types) is only held: nothing is drawn.
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
	public enum SuggestionMode
	{
		Contains,
	}

	public class SfComboBox : Picker
	{
		public static readonly BindableProperty DataSourceProperty = BindableProperty.Create(nameof(DataSource), typeof(IList), typeof(SfComboBox), null,
			propertyChanged: (b, o, n) => ((SfComboBox)b).ItemsSource = (IList)n);

		public IList DataSource
		{
			get => (IList)GetValue(DataSourceProperty);
			set => SetValue(DataSourceProperty, value);
		}

		private string _displayMemberPath;

		/// <summary>The property of an item that the box shows.</summary>
		public string DisplayMemberPath
		{
			get => _displayMemberPath;
			set { _displayMemberPath = value; ItemDisplayBinding = new Binding(value); }
		}

		public string SelectedValuePath { get; set; }
		public DataTemplate ItemTemplate { get; set; }
		public string Watermark { get => Title; set => Title = value; }
		public Color WatermarkColor { get => TitleColor; set => TitleColor = value; }
		public bool AllowFiltering { get; set; }
		public bool IsEditableMode { get; set; }
		public bool ShowClearButton { get; set; }
		public bool ShowSuggestionsOnFocus { get; set; }
		public SuggestionMode SuggestionMode { get; set; }
		public string NoResultsFoundText { get; set; }
		public double MaximumDropDownHeight { get; set; }
		public double DropDownItemHeight { get; set; }
		public Color DropDownBackgroundColor { get; set; }
		public Color DropDownTextColor { get; set; }
		public Color SelectedDropDownItemColor { get; set; }
	}
}
