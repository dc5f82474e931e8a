/*
 * Renders a NotUnderlinedEntry as an EditText whose background, underline included, is tinted
 * transparent. The field also cannot take focus when the entry is ReadOnly.
 */
using Android.Content;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace IlRifiutologo.Droid
{
    public class NotUnderlinedEntryRenderer : EntryRenderer
    {
        public NotUnderlinedEntryRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (this.Control == null)
                return;

            // SrcIn replaces the background's pixels with the transparent colour, which hides the
            // underline while the drawable keeps its padding.
            this.Control.Background.SetColorFilter(Android.Graphics.Color.Transparent, PorterDuff.Mode.SrcIn);

            if (e.NewElement != null)
            {
                var entry = (NotUnderlinedEntry)e.NewElement;
                Control.Focusable = !entry.ReadOnly;
            }
        }
    }
}
