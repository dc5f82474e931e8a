// Stand-in for Mono.Android's Android.Views, Android.Widget, Android.Graphics, Android.Util and
// Android.Text.Util: the window and the view, paint and drawable types the renderers set. The host
// draws no pixels (the screen is text), so these keep the values they are given.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text.Util;
using Android.Util;

namespace Android.Views
{
    public enum WindowFeatures
    {
        ActionBar = 8,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        Fullscreen = 0x400,
        TranslucentStatus = 0x4000000,
    }

    public enum LayoutInDisplayCutoutMode
    {
        Default = 0,
        ShortEdges = 1,
        Never = 2,
    }

    public class WindowManagerLayoutParams : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; internal set; }

        public LayoutInDisplayCutoutMode LayoutInDisplayCutoutMode { get; set; }
    }

    public class Window : Java.Lang.Object
    {
        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();

        /// <summary>
        /// Always true in this stub, unlike Android, where it returns whether the feature is
        /// supported and fails once content has been set.
        /// </summary>
        public bool RequestFeature(WindowFeatures featureId) => true;

        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Attributes.Flags &= ~flags;
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) => Context = context;

        protected View(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public Context Context { get; }

        public Drawable Background { get; set; } = new Drawable();

        public Animation.StateListAnimator StateListAnimator { get; set; } = new Animation.StateListAnimator();

        public bool Focusable { get; set; } = true;

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public virtual void Draw(Canvas canvas)
        {
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }
}

namespace Android.Views.Accessibility
{
    public class AccessibilityManager : Java.Lang.Object
    {
        // No accessibility service runs on the stand-in phone.
        public bool IsEnabled => false;
    }
}

namespace Android.Animation
{
    public class StateListAnimator : Java.Lang.Object
    {
    }
}

namespace Android.Text.Util
{
    [Flags]
    public enum MatchOptions
    {
        WebUrls = 1,
        EmailAddresses = 2,
        PhoneNumbers = 4,
        MapAddresses = 8,
        All = 15,
    }
}

namespace Android.Widget
{
    public class TextView : Views.View
    {
        public TextView(Context context) : base(context)
        {
        }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string Text { get; set; }

        public MatchOptions AutoLinkMask { get; set; }

        public Typeface Typeface { get; private set; } = new Typeface();

        /// <summary>
        /// The colour is dropped in this stub, unlike Android, where the text is drawn in it.
        /// </summary>
        public void SetTextColor(Color color)
        {
        }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
        }

        /// <summary>
        /// The style is dropped in this stub; on Android a bold or italic style is applied to the
        /// face.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }

        public float Density { get; set; }
    }

    // logcat is the host's standard error.
    public static class Log
    {
        public static int Info(string tag, string msg) => Write("I", tag, msg);

        public static int Error(string tag, string msg) => Write("E", tag, msg);

        static int Write(string level, string tag, string msg)
        {
            Console.Error.WriteLine($"{level}/{tag}: {msg}");
            // Android's Log methods return the number of bytes written; this stub always returns
            // 0.
            return 0;
        }
    }
}

namespace Android.Graphics
{
    public readonly struct Color
    {
        readonly int argb;

        public Color(int argb) => this.argb = argb;

        public static Color Transparent => new Color(0);

        public static implicit operator int(Color color) => color.argb;
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
    }

    public class Typeface : Java.Lang.Object
    {
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom)
        {
        }
    }

    public class Path : Java.Lang.Object
    {
        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir)
        {
        }

        public sealed class Direction : Java.Lang.Object
        {
            public static Direction Cw => new Direction();
        }
    }

    public class Paint : Java.Lang.Object
    {
        public bool AntiAlias { get; set; }

        public float StrokeWidth { get; set; }

        public Color Color { get; set; }

        public void SetStyle(Style style)
        {
        }

        public sealed class Style : Java.Lang.Object
        {
            public static Style Stroke => new Style();
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public void DrawPath(Path path, Paint paint)
        {
        }
    }

    public static class PorterDuff
    {
        public enum Mode
        {
            SrcIn = 5,
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
        }
    }

    public class GradientDrawable : Drawable
    {
        /// <summary>
        /// Fill, stroke and corner radius are dropped in this stub, unlike Android, where the
        /// drawable keeps and draws them.
        /// </summary>
        public void SetColor(int argb)
        {
        }

        public void SetStroke(int width, int color)
        {
        }

        public void SetCornerRadius(float radius)
        {
        }
    }
}
