using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using App.Platform.Controls;
using App.Platform.Droid.CustomRenderers;
using App.Platform.Ioc;
using App.Platform.Utils;
using Application = Xamarin.Forms.Application;

namespace App.Platform.Droid.CustomRenderers
{
    // This frame is used to intercept click events and send it to the controls bar
    public class InterceptFrame : FrameLayout
    {
        public Action<MotionEvent> MotionAction;

        public InterceptFrame(Context context) : base(context)
        {
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Touches are observed and then passed down, because returning false leaves the
            // children to handle the event.
            MotionAction?.Invoke(ev);
            return false;
        }
    }
}
