using System;
using Xamarin.Forms;

namespace App.Platform.Views
{
    /// <summary>
    /// ContentView with Swipe and Tap gesture recognizers to allow view to listen to the
    /// gestures events from the native side.
    /// </summary>
    public class GestureView : ContentView
    {
        /// <summary>
        /// Finger Swipe left event
        /// </summary>
        public event EventHandler Swiped = (a, b) => { };

        /// <summary>
        /// Finger Tap event
        /// </summary>
        public event EventHandler Tapped = (a, b) => { };

        /// <summary>
        /// Construct the content view and add event handlers
        /// </summary>
        public GestureView()
        {
            VerticalOptions = LayoutOptions.Fill;
            HorizontalOptions = LayoutOptions.Fill;
            Padding = new Thickness(0);
            
            // Only leftward swipes raise Swiped; other directions are not recognised here.
            var swipeLeft = new SwipeGestureRecognizer()
            {
                Direction = SwipeDirection.Left,
                Command = new Command(TriggerSwiped)
            };
            var tap = new TapGestureRecognizer()
            {
                Command = new Command(TriggerTapped)
            };
            
            GestureRecognizers.Add(swipeLeft);
            GestureRecognizers.Add(tap);
        }

        /// <summary>
        /// Triggers swipe event
        /// </summary>
        public virtual void TriggerSwiped()
        {
            // Virtual, so subclasses can replace the trigger; overrides that skip the base call
            // never raise the event.
            Swiped(this, new EventArgs());
        }

        /// <summary>
        /// Triggers tap event
        /// </summary>
        public virtual void TriggerTapped()
        {
            Tapped(this, new EventArgs());
        }
    }
}
