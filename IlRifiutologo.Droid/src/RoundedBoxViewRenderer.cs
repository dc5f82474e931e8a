/*
 * Renders a RoundedBoxView as a plain Android View whose background is a GradientDrawable that
 * holds the fill colour, corner radius and border. The renderer calls InitializeFrom when the
 * element changes, and that creates the drawable. It calls UpdateFrom on each property change, and
 * that only edits the existing drawable. UpdateBorder and UpdateCornerRadius do nothing if the
 * background is not a GradientDrawable. Only the TopLeft value of CornerRadius is read, and it is
 * applied to all four corners.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Resource = Android.Resource;
using View = Android.Views.View;

namespace IlRifiutologo.Droid
{
    public static class UIViewExtensions
    {
        public static void InitializeFrom(this View nativeControl, RoundedBoxView formsControl)
        {
            if (nativeControl == null || formsControl == null)
            {
                return;
            }

            var drawable = new GradientDrawable();
            drawable.SetColor(formsControl.BackgroundColor.ToAndroid());
            nativeControl.Background = drawable;
            UpdateCornerRadius(nativeControl, formsControl.CornerRadius.TopLeft);
            UpdateBorder(nativeControl, formsControl.BorderColor, formsControl.BorderThickness);
        }

        public static void UpdateFrom(this View nativeControl, RoundedBoxView formsControl, string propertyChanged)
        {
            if (nativeControl == null || formsControl == null)
            {
                return;
            }

            // Each property name is checked in turn, and names not listed here are left to the
            // base renderer.
            if (propertyChanged == BoxView.CornerRadiusProperty.PropertyName)
            {
                UpdateCornerRadius(nativeControl, formsControl.CornerRadius.TopLeft);
            }

            if (propertyChanged == BoxView.BackgroundColorProperty.PropertyName)
            {
                var drawable = nativeControl.Background as GradientDrawable;
                drawable?.SetColor(formsControl.BackgroundColor.ToAndroid());
            }

            // Colour and thickness are set by a single stroke call, so a change to either one
            // applies both again.
            if (propertyChanged == RoundedBoxView.BorderColorProperty.PropertyName)
            {
                UpdateBorder(nativeControl, formsControl.BorderColor, formsControl.BorderThickness);
            }

            if (propertyChanged == RoundedBoxView.BorderThicknessProperty.PropertyName)
            {
                UpdateBorder(nativeControl, formsControl.BorderColor, formsControl.BorderThickness);
            }
        }

        public static void UpdateBorder(this View nativeControl, Color color, int thickness)
        {
            var drawable = nativeControl.Background as GradientDrawable;
            if (drawable != null)
            {
                // Thickness is multiplied by a fixed 3, not by the display density. For example, 2
                // gives a 6-pixel stroke.
                var scaledThickness = thickness * 3;
                drawable.SetStroke(scaledThickness, color.ToAndroid());
            }
        }

        public static void UpdateCornerRadius(this View nativeControl, double cornerRadius)
        {
            var drawable = nativeControl.Background as GradientDrawable;
            if (drawable != null)
            {
                // The radius is scaled by a fixed 3.7. For example, 10 becomes 37 pixels.
                var scaledCornerRadius = (float)(cornerRadius * 3.7);
                drawable.SetCornerRadius(scaledCornerRadius);
            }
        }
    }

    /// <summary>
    /// A boxview with a rounded corner
    /// </summary>
    public class RoundedBoxViewRenderer : ViewRenderer<RoundedBoxView, View>
    {
        public RoundedBoxViewRenderer(Context context)
            : base(context)
        {
        }

        private RoundedBoxView FormControl => Element;

        protected override void OnElementChanged(ElementChangedEventArgs<RoundedBoxView> e)
        {
            base.OnElementChanged(e);

            // InitializeFrom returns at once when no element is attached, so a detach creates no
            // drawable.
            this.InitializeFrom(FormControl);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            this.UpdateFrom(FormControl, e.PropertyName);
        }
    }
}
