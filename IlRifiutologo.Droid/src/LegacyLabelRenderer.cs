/*
 * Subclasses the fast Label renderer without changing its behaviour. It adds the Context
 * constructor and an obsolete constructor that takes a JNI handle.
 */
using System;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;

namespace IlRifiutologo.Droid
{
    public class LegacyLabelRenderer : Xamarin.Forms.Platform.Android.FastRenderers.LabelRenderer
    {
        public LegacyLabelRenderer(Context context) : base(context)
        {
        }

        [Obsolete]
        public LegacyLabelRenderer(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
        {
        }
    }
}
