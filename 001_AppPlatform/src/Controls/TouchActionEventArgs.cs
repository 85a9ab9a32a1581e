/*
 * Extends SkiaSharp touch event data with extra gesture points and flags. The constructor copies
 * only id, action type, location and contact flag from the given event, and the caller sets the
 * added members.
 */
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class TouchActionEventArgs : SKTouchEventArgs
    {

        public Point Location { get; set; }
        public Point Offset { get; set; }
        public Point Delta { get; set; }
        public Point StartPoint { get; set; }
        public bool IsTap { get; set; }
        public bool IsLongPressInvoked { get; set; }

        public TouchActionEventArgs(SKTouchEventArgs e) : base(e.Id, e.ActionType, e.Location, e.InContact)
        {
        }
    }
}
