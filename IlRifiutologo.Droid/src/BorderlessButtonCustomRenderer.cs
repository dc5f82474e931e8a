/*
 * Changes how the Android button is drawn in one way only: on API level 21 or later it clears the
 * native button's state list animator, so pressing the button no longer raises it or changes its
 * shadow.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Java.Lang;
using Color = Android.Graphics.Color;

namespace IlRifiutologo.Droid
{
    public class BorderlessButtonCustomRenderer : Xamarin.Forms.Platform.Android.ButtonRenderer
    {
        public BorderlessButtonCustomRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            // The base call must run first because it creates Control, which the check below
            // reads.
            base.OnElementChanged(e);

            // Only if on 5.0+, disable elevation and shadow
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21 && Control != null)
            {
                Control.StateListAnimator = null;
            }
        }
    }
}
