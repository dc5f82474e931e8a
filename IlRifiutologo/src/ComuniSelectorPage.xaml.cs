/*
 * Lets the user pick one Comune from a list given to the constructor, filtering it as they type.
 * On appearing, FilteredValues is filled with the full list and the search entry gets focus. Each
 * text change rebuilds FilteredValues, with names that start with the text ahead of names that
 * contain it later on. Tapping an item stores it in SelectedValue, raises OnSelectedValue and pops
 * the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmHelpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
	/// <summary>
	/// Carries the chosen item to handlers of the page's selection event.
	/// </summary>
	public class SelectedItemEventArgs<T>
	{
		public T SelectedItem { get; }

		public SelectedItemEventArgs(T selectedItem)
		{
			SelectedItem = selectedItem;
		}
	}

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ComuniSelectorPage : ContentPage
	{
		private Comune selectedValue;

		public Comune SelectedValue
		{
			get => selectedValue;
			set
			{
				// Skips the change notification when the same value is assigned again.
				if (Equals(selectedValue, value))
					return;

				selectedValue = value;
				OnPropertyChanged(nameof(SelectedValue));
			}
		}

		public event SelectedItemHandler<Comune> OnSelectedValue;

		private IList<Comune> _Values;

		public IList<Comune> Values
		{
			get => _Values;
			private set
			{
				if (Equals(Values, value))
					return;

				_Values = value;
				OnPropertyChanged(nameof(Values));
			}
		}

		public ObservableRangeCollection<Comune> FilteredValues { get; } = new ObservableRangeCollection<Comune>();

		public ComuniSelectorPage(IList<Comune> values)
		{
			InitializeComponent();

			Values = values;
			BindingContext = this;
			NavigationPage.SetBackButtonTitle(this, string.Empty);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			FilteredValues.ReplaceRange(Values);
			SearchEntry.Focus();
		}


		private void Handle_TextChanged(object sender, TextChangedEventArgs e)
		{
			// An empty or cleared search restores the full list.
			if (string.IsNullOrEmpty(e.NewTextValue))
				FilteredValues.ReplaceRange(Values);
			else
				Filter(e.NewTextValue);
		}

		private void Filter(string filterValue)
		{
			// Case-insensitive ordinal search, so with "ro" the name "Roma" (index 0) lands here
			// and "Verona" (index 3) in the next query.
			var filtered = Values.Where(x => x.Name.IndexOf(filterValue, StringComparison.OrdinalIgnoreCase) == 0)
				.ToList();
			var filteredContain = Values.Where(x =>
				x.Name.IndexOf(filterValue, StringComparison.OrdinalIgnoreCase) > 0);
			// Each name falls into only one group, since its index is either 0 or above 0, so
			// there are no duplicates.
			filtered.AddRange(filteredContain);
			FilteredValues.ReplaceRange(filtered);
		}

		private async void Handle_ItemSelected(object sender, EventArgs e)
		{
			var cv = (CollectionView) sender;
			if (cv.SelectedItem == null)
				return;
			SelectedValue = (Comune) cv.SelectedItem;
			OnPropertyChanged(nameof(SelectedValue));
			// Clearing the selection lets the same item be picked again; the change event this
			// raises is ignored by the null check above.
			cv.SelectedItem = null;
			OnSelectedValue?.Invoke(this, new SelectedItemEventArgs<Comune>(SelectedValue));
			// Handlers run before the page is popped.
			await Navigation.PopAsync();
		}
	}
}
