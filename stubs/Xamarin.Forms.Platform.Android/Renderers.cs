// Stand-in of the renderer base classes of the Android backend of Xamarin.Forms (Xamarin.Forms.Platform.Android),
// and of its ColorExtensions and ContextExtensions. A renderer is an Android view bound to a Forms element:
// SetElement raises OnElementChanged, and the element's property changes reach OnElementPropertyChanged.
using System;
using System.ComponentModel;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AButton = Android.Widget.Button;
using AColor = Android.Graphics.Color;

namespace Xamarin.Forms.Platform.Android
{
	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement NewElement { get; }

		public TElement OldElement { get; }
	}

	public abstract class VisualElementRenderer<TElement> : ViewGroup where TElement : VisualElement
	{
		protected VisualElementRenderer(Context context) : base(context)
		{
		}

		public TElement Element { get; private set; }

		public void SetElement(TElement element)
		{
			TElement old = Element;
			if (old != null)
				old.PropertyChanged -= OnElementPropertyChanged;
			// Unlike the Android backend, this stub's SetElement only moves the PropertyChanged
			// handler and raises OnElementChanged: it sets no renderer on the element and builds
			// no renderers for the element's children.
			Element = element;
			if (element != null)
				element.PropertyChanged += OnElementPropertyChanged;
			OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
		{
		}

		protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}
	}

	public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : global::Android.Views.View
	{
		protected ViewRenderer(Context context) : base(context)
		{
		}

		public TNativeView Control { get; private set; }

		/// <summary>
		/// The control is only stored here; the Android backend also adds it to this view group as
		/// a child.
		/// </summary>
		protected void SetNativeControl(TNativeView control)
		{
			Control = control;
		}
	}

	public class ButtonRenderer : ViewRenderer<Button, AButton>
	{
		public ButtonRenderer(Context context) : base(context)
		{
		}

		/// <summary>
		/// Only Text is copied, and only when the element is set; with no OnElementPropertyChanged
		/// override, later Text changes do not reach the Android button, unlike the backend's
		/// renderer.
		/// </summary>
		protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
		{
			if (e.NewElement != null && Control == null)
				SetNativeControl(new AButton(Context));
			if (e.NewElement != null)
				Control.Text = e.NewElement.Text;
			base.OnElementChanged(e);
		}
	}

	public class LabelRenderer : ViewRenderer<Label, TextView>
	{
		public LabelRenderer(Context context) : base(context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
		{
			if (e.NewElement != null && Control == null)
				SetNativeControl(new TextView(Context));
			if (e.NewElement != null)
				Control.Text = e.NewElement.Text;
			base.OnElementChanged(e);
		}
	}

	public class FormsEditText : EditText
	{
		public FormsEditText(Context context) : base(context)
		{
		}
	}

	public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
	{
		public EntryRenderer(Context context) : base(context)
		{
		}

		/// <summary>
		/// Text goes one way only: what is typed into the FormsEditText never reaches Entry.Text,
		/// unlike the backend's EntryRenderer.
		/// </summary>
		protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
		{
			if (e.NewElement != null && Control == null)
				SetNativeControl(new FormsEditText(Context));
			if (e.NewElement != null)
				Control.Text = e.NewElement.Text;
			base.OnElementChanged(e);
		}
	}

	public class FrameRenderer : VisualElementRenderer<Frame>
	{
		public FrameRenderer(Context context) : base(context)
		{
		}
	}

	public class PageRenderer : VisualElementRenderer<Page>
	{
		public PageRenderer(Context context) : base(context)
		{
		}
	}

	public class FormsTextView : TextView
	{
		public FormsTextView(Context context) : base(context)
		{
		}

		protected FormsTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}

	public static class ColorExtensions
	{
		public static AColor ToAndroid(this Color color)
		{
			int Byte(double v) => (int)Math.Round(Math.Clamp(v, 0, 1) * 255);
			return new AColor((Byte(color.A) << 24) | (Byte(color.R) << 16) | (Byte(color.G) << 8) | Byte(color.B));
		}
	}

	public static class ContextExtensions
	{
		/// <summary>Density-independent units to pixels, by the display's density.</summary>
		public static float ToPixels(this Context context, double dp) => (float)(dp * context.Resources.DisplayMetrics.Density);
	}
}

namespace Xamarin.Forms.Platform.Android.FastRenderers
{
	/// <summary>
	/// The backend's fast LabelRenderer renders a Label by itself; this stub is only a text view
	/// and takes no element.
	/// </summary>
	public class LabelRenderer : FormsTextView
	{
		public LabelRenderer(Context context) : base(context)
		{
		}

		[Obsolete]
		public LabelRenderer() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
		}
	}
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
	// The Android part imports this namespace (LegacyLabelRenderer) without using a type of it.
	public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
	{
		public NavigationPageRenderer(Context context) : base(context)
		{
		}
	}
}
