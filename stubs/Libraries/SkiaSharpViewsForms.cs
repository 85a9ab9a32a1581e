// Stand-in for SkiaSharp.Views.Forms, whose canvas is drawn and touched by a platform renderer: here a plain
// Xamarin.Forms view that is never painted or touched, plus the Forms-to-Skia color conversion.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public enum SKTouchAction
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Cancelled,
    }

    public class SKTouchEventArgs : EventArgs
    {
        public SKTouchEventArgs(long id, SKTouchAction type, SKPoint location, bool inContact)
        {
            Id = id;
            ActionType = type;
            Location = location;
            InContact = inContact;
        }

        public long Id { get; }
        public SKTouchAction ActionType { get; }
        public SKPoint Location { get; }
        public bool InContact { get; }
        public bool Handled { get; set; }
    }

    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View
    {
        public event EventHandler<SKTouchEventArgs> Touch;

        public bool EnableTouchEvents { get; set; }

        /// <summary>
        /// Gives layout units here, while SkiaSharp.Views.Forms reports pixels.
        /// </summary>
        public SKSize CanvasSize => new SKSize((float)Width, (float)Height);

        /// <summary>
        /// Does nothing here, while SkiaSharp.Views.Forms schedules a repaint.
        /// </summary>
        public void InvalidateSurface()
        {
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
        }
    }

    public static class Extensions
    {
        public static SKColor ToSKColor(this Color color)
        {
            return new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
        }
    }
}
