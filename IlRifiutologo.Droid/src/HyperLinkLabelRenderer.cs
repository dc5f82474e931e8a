/*
 * Replaces the default native view of a HyperLinkLabel with a new Android TextView. Its
 * AutoLinkMask is set to all match kinds, so web addresses, email addresses, phone numbers and map
 * addresses in the text become tappable links. The text, colour, size and italic style are copied
 * once, when the element changes.
 */
using Android.Content;
using IlRifiutologo;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AEntry = Android.Widget.EditText;
using ATextView = Android.Text.Util.MatchOptions;

namespace IlRifiutologo.Droid
{
    public class HyperLinkLabelRenderer : LabelRenderer
    {
        public HyperLinkLabelRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            // The direct cast assumes the renderer is used only for HyperLinkLabel elements. A
            // null result means no element is attached.
            var view = (HyperLinkLabel)Element;
            if (view == null)
            {
                return;
            }

            var textView = new Android.Widget.TextView(Context)
            {
                LayoutParameters = new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.WrapContent, Android.Views.ViewGroup.LayoutParams.WrapContent),

                AutoLinkMask = ATextView.All,
                Text = view.Text
            };
            textView.SetTextColor(view.TextColor.ToAndroid());
            textView.SetTextSize(Android.Util.ComplexUnitType.Dip, (float)view.FontSize);

            // This is an equality test, so Italic combined with Bold does not match and that text
            // stays non-italic.
            if (view.FontAttributes == FontAttributes.Italic)
            {
                textView.SetTypeface(textView.Typeface, Android.Graphics.TypefaceStyle.Italic);
            }

            SetNativeControl(textView);
        }
    }
}
