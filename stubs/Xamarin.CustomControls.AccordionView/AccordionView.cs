// Stand-in for Xamarin.CustomControls.AccordionView: AccordionView stacks AccordionItemViews; each
// item is a header button showing its Text over its ItemContent, which shows only while the item
// is open. Tapping the header opens or closes the item (closing the others when
// KeepOnlyOneItemOpen) and raises OnClick. The colours, font, image and padding properties are only
// held: nothing is drawn.
using System;
using Xamarin.Forms;

namespace Xamarin.CustomControls
{
	public enum TextPosition
	{
		Center,
	}

	public class AccordionItemClickEventArgs : EventArgs
	{
	}

	public class AccordionView : StackLayout
	{
		public bool KeepOnlyOneItemOpen { get; set; }

		protected override void OnChildAdded(Element child)
		{
			base.OnChildAdded(child);
			if (child is AccordionItemView item)
				item.OnClick += (s, e) =>
				{
					if (KeepOnlyOneItemOpen && item.IsOpen)
						foreach (var other in Children)
							if (other != item && other is AccordionItemView otherItem)
								otherItem.IsOpen = false;
				};
		}
	}

	public class AccordionItemView : StackLayout
	{
		public static readonly BindableProperty ActiveBorderColorProperty = Create<Color>("ActiveBorderColor");
		public static readonly BindableProperty ActiveTextColorProperty = Create<Color>("ActiveTextColor");
		public static readonly BindableProperty BorderColorProperty = Create<Color>("BorderColor");
		public static readonly BindableProperty ButtonActiveBackgroundColorProperty = Create<Color>("ButtonActiveBackgroundColor");
		public static readonly BindableProperty ButtonBackgroundColorProperty = Create<Color>("ButtonBackgroundColor");
		public static readonly BindableProperty FontAttributesProperty = Create<FontAttributes>("FontAttributes");
		public static readonly BindableProperty FontSizeProperty = Create<double>("FontSize");
		public static readonly BindableProperty InnerPaddingProperty = Create<Thickness>("InnerPadding");
		public static readonly BindableProperty RightImageProperty = Create<ImageSource>("RightImage");
		public static readonly BindableProperty RotateImagesProperty = Create<bool>("RotateImages");
		public static readonly BindableProperty TextColorProperty = Create<Color>("TextColor");
		public static readonly BindableProperty TextPositionProperty = Create<TextPosition>("TextPosition");
		public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(AccordionItemView), null,
			propertyChanged: (b, o, n) => ((AccordionItemView)b)._header.Text = (string)n);

		private static BindableProperty Create<T>(string name) => BindableProperty.Create(name, typeof(T), typeof(AccordionItemView), default(T));

		private readonly Button _header = new Button();
		private View _itemContent;
		private bool _isOpen;

		public AccordionItemView()
		{
			Spacing = 0;
			_header.Clicked += (s, e) =>
			{
				IsOpen = !IsOpen;
				OnClick?.Invoke(this, new AccordionItemClickEventArgs());
			};
			Children.Add(_header);
		}

		public event EventHandler<AccordionItemClickEventArgs> OnClick;

		public View ItemContent
		{
			get => _itemContent;
			set
			{
				if (_itemContent != null)
					Children.Remove(_itemContent);
				_itemContent = value;
				if (value != null)
				{
					value.IsVisible = _isOpen;
					Children.Add(value);
				}
			}
		}

		internal bool IsOpen
		{
			get => _isOpen;
			set
			{
				_isOpen = value;
				if (_itemContent != null)
					_itemContent.IsVisible = value;
			}
		}
	}
}
