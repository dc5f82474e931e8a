/*
 * Hides the Android status bar while a page is on screen. When the element changes, the renderer
 * subscribes to the page's Appearing and Disappearing events, which set and clear the Fullscreen
 * flag on the hosting activity's window.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace IlRifiutologo.Droid
{
    /// <summary>
    /// Page renderer used to prevent the status bar overlay with certain content.
    /// </summary>
    public class NoStatusBarPageRenderer : PageRenderer
    {
        public NoStatusBarPageRenderer(Android.Content.Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                e.NewElement.Appearing += (sender, ed) =>
                {
                    HideStatusBar();
                };

                e.NewElement.Disappearing += (sender, ed) =>
                {
                    ShowStatusBar();
                };
            }
        }

        public void HideStatusBar()
        {
            // The renderer's Context must be an Activity, or this cast throws.
            Android.App.Activity activity = (Android.App.Activity)Context;
            activity.Window.AddFlags(Android.Views.WindowManagerFlags.Fullscreen);
        }

        public void ShowStatusBar()
        {
            Android.App.Activity activity = (Android.App.Activity)Context;
            // Clearing the flag shows the status bar again for the page that appears next.
            activity.Window.ClearFlags(Android.Views.WindowManagerFlags.Fullscreen);
        }
    }
}
