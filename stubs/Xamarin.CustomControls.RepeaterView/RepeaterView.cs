// Stand-in for Xamarin.CustomControls.RepeaterView: a StackLayout that makes one child from
// ItemTemplate for each item of ItemsSource (with a separator line between items when
// ShowSeparator), made again when the source is replaced or the collection changes.
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Xamarin.CustomControls
{
	public class RepeaterView : StackLayout
	{
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RepeaterView), null,
			propertyChanged: (b, o, n) => ((RepeaterView)b).OnItemsSourceChanged(o as INotifyCollectionChanged, n as INotifyCollectionChanged));

		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RepeaterView), null,
			propertyChanged: (b, o, n) => ((RepeaterView)b).Populate());

		public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(RepeaterView), Color.Default);

		public static readonly BindableProperty SeparatorHeightProperty = BindableProperty.Create(nameof(SeparatorHeight), typeof(double), typeof(RepeaterView), 1d);

		private bool _showSeparator;

		public IEnumerable ItemsSource
		{
			get => (IEnumerable)GetValue(ItemsSourceProperty);
			set => SetValue(ItemsSourceProperty, value);
		}

		public DataTemplate ItemTemplate
		{
			get => (DataTemplate)GetValue(ItemTemplateProperty);
			set => SetValue(ItemTemplateProperty, value);
		}

		public Color SeparatorColor
		{
			get => (Color)GetValue(SeparatorColorProperty);
			set => SetValue(SeparatorColorProperty, value);
		}

		public double SeparatorHeight
		{
			get => (double)GetValue(SeparatorHeightProperty);
			set => SetValue(SeparatorHeightProperty, value);
		}

		public bool ShowSeparator
		{
			get => _showSeparator;
			set { _showSeparator = value; Populate(); }
		}

		private void OnItemsSourceChanged(INotifyCollectionChanged oldSource, INotifyCollectionChanged newSource)
		{
			if (oldSource != null)
				oldSource.CollectionChanged -= OnCollectionChanged;
			if (newSource != null)
				newSource.CollectionChanged += OnCollectionChanged;
			Populate();
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Populate();

		private void Populate()
		{
			Children.Clear();
			if (ItemsSource == null || ItemTemplate == null)
				return;
			foreach (var item in ItemsSource)
			{
				if (ShowSeparator && Children.Count > 0)
					Children.Add(new BoxView { Color = SeparatorColor, HeightRequest = SeparatorHeight });
				var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
				var content = template.CreateContent();
				var view = content is ViewCell cell ? cell.View : (View)content;
				view.BindingContext = item;
				Children.Add(view);
			}
		}
	}
}
