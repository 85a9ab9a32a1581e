/*
 * Holds the paths and paint used to clip a view's drawing to a rounded rectangle and stroke a
 * border with a shadow along its edge. UpdateClipping and UpdateOutline replace the shared fields
 * with new objects scaled by screen density, and the Draw overloads read them, so the fields hold
 * whatever the latest updates built. Each Draw saves the canvas, clips, runs the caller's drawing,
 * strokes the outline and restores the canvas.
 */
using Android.Graphics;
using Xamarin.Essentials;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;

namespace App.Platform.Droid.CustomRenderers
{
    public class ClippingTools
    {
        public Path clippingPath = new Path();
        public Path outlinePath = new Path();
        public Paint outlinePaint = new Paint();

        public void UpdateClipping(float width, float height, float borderRadius)
        {
            var density = (float)DeviceDisplay.MainDisplayInfo.Density;
            clippingPath = new Path();
            clippingPath.Reset();
            RectF rect = new RectF(0, 0, width, height);
            // Corner radii end up in pixels: borderRadius 10 at density 3 gives 30-pixel corners.
            // The rectangle starts at 0,0 and spans width by height.
            clippingPath.AddRoundRect(rect, borderRadius * density, borderRadius * density, Path.Direction.Cw);

            // Same shape as the clipping path, kept as a separate object for the stroke.
            this.outlinePath = new Path();
            this.outlinePath.Reset();
            this.outlinePath.AddRoundRect(rect, borderRadius * density, borderRadius * density, Path.Direction.Cw);
        }

        public void UpdateOutline(Color borderColor, float borderWidth,
                                        Color shadowColor, float shadowAlpha, float shadowRadius)
        {
            var density = (float)DeviceDisplay.MainDisplayInfo.Density;
            this.outlinePaint = new Paint();
            this.outlinePaint.AntiAlias = true;
            // A stroke is centred on its path, so doubling the width leaves borderWidth times
            // density inside the rectangle: borderWidth 1 at density 3 gives a 6-pixel stroke, 3
            // of them inside.
            this.outlinePaint.StrokeWidth = borderWidth * density * 2f;
            // A zero width makes the paint transparent instead of using the border colour.
            this.outlinePaint.Color = outlinePaint.StrokeWidth == 0
                ? global::Android.Graphics.Color.Transparent
                : borderColor.ToAndroid();
            this.outlinePaint.SetStyle(Paint.Style.Stroke);
            // Zero offsets spread the shadow evenly around the path; its alpha is the shadow
            // colour's alpha multiplied by shadowAlpha.
            this.outlinePaint.SetShadowLayer(shadowRadius * density,
                                             0,
                                             0,
                                             shadowColor.MultiplyAlpha(shadowAlpha).ToAndroid());
        }

        public void Draw(Canvas canvas, System.Action<Canvas> nestedDraw)
        {
            // RestoreToCount with this count undoes both clips, so drawing after this call is not
            // clipped.
            int restoreCounter = canvas.Save();
            canvas.ClipPath(clippingPath);
            // Call the original draw inside the clipping bounds
            nestedDraw(canvas);
            // Draw outside the clipping bounds for removing blur edge
            canvas.ClipRect(new Rect(0, 0, canvas.Width, canvas.Height));
            //Draw outline
            canvas.DrawPath(outlinePath, outlinePaint);
            canvas.RestoreToCount(restoreCounter);
        }

        /// <summary>
        /// Same sequence for drawing a child view, passing back the nested call's result.
        /// </summary>
        public bool Draw(Canvas canvas, global::Android.Views.View child, long drawingTime, System.Func<Canvas, global::Android.Views.View, long, bool> nestedDraw)
        {
            int restoreCounter = canvas.Save();
            canvas.ClipPath(clippingPath);
            // Call the original draw inside the clipping bounds
            bool result = nestedDraw(canvas, child, drawingTime);
            // Draw outside the clipping bounds for removing blur edge
            canvas.ClipRect(new Rect(0, 0, canvas.Width, canvas.Height));
            //Draw outline
            canvas.DrawPath(outlinePath, outlinePaint);
            canvas.RestoreToCount(restoreCounter);
            return result;
        }
    }
}
