/*
 * Draws a Xamarin.Forms Frame normally and then strokes a rounded-rectangle outline over it in the
 * frame's BorderColor. OnElementChanged stores the attached Frame in _frame. Draw reads that field
 * on every pass through DrawOutline, so an element must be attached before the first draw.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ARect = Android.Graphics.RectF;
using ADIrection = Android.Graphics.Path.Direction;
using ACanvas = Android.Graphics.Canvas;
using APaint = Android.Graphics.Paint;
using APath = Android.Graphics.Path;
using AStyle = Android.Graphics.Paint.Style;

namespace IlRifiutologo.Droid
{
    public class ExtendedFrameRenderer : FrameRenderer
    {
        Frame _frame;

        public ExtendedFrameRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                _frame = e.NewElement;
            }
        }

        public override void Draw(ACanvas canvas)
        {
            base.Draw(canvas);
            // The outline covers the whole canvas, and its corner radius of 4 is in
            // density-independent units that DrawOutline converts to pixels.
            DrawOutline(canvas, canvas.Width, canvas.Height, 4);
        } 

        private void DrawOutline(ACanvas canvas, int width, int height, float cornerRadius)
        {
            using (var strokePaint = new APaint { AntiAlias = true })
            using (var strokePath = new APath())
            using (var direction = ADIrection.Cw)
            using (var strokeStyle = AStyle.Stroke)
            using (var rect = new ARect(0, 0, width, height))
            {
                // Both radii are the same value, so each corner is a circular arc. For example, 4
                // units at density 2 gives 8 pixels.
                var scaledRadiusWidth = this.Context.ToPixels(cornerRadius);
                var scaledRadiusHeight = this.Context.ToPixels(cornerRadius);

                strokePath.AddRoundRect(rect, scaledRadiusWidth, scaledRadiusHeight, direction);

                // The stroke width is in raw pixels and is not scaled by density, unlike the
                // corner radius.
                strokePaint.StrokeWidth = 3;
                strokePaint.SetStyle(strokeStyle);
                strokePaint.Color = _frame.BorderColor.ToAndroid();

                canvas.DrawPath(strokePath, strokePaint);
            }
        }
    }
}
