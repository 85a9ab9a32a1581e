/*
 * Event data pairing a SkiaSharp touch action with a Xamarin.Forms point; the constructor sets
 * both, and both stay writable.
 */
using System;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class LongPressEventArgs : EventArgs
    {
        public SKTouchAction Type { get; set; }
        public Point Location { get; set; }

        public LongPressEventArgs(SKTouchAction type, Point location)
        {
            Type = type;
            Location = location;
        }
    }
}
