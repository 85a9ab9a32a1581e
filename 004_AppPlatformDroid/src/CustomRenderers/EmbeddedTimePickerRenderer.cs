/*
 * Binds an Android TimePicker in 24-hour mode to the control's Time property in both directions.
 * Element changes push Time into the picker through UpdateTime. The picker's listener writes each
 * user change back as hours and minutes.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using App.Platform.Controls;
using App.Platform.Droid.CustomRenderers;
using Xamarin.Forms.Platform.Android;

namespace App.Platform.Droid.CustomRenderers
{
    public class EmbeddedTimePickerRenderer : ViewRenderer<EmbeddedTimePicker, TimePicker>,
        TimePicker.IOnTimeChangedListener
    {
        public EmbeddedTimePickerRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<EmbeddedTimePicker> e)
        {
            base.OnElementChanged(e);

            // The native picker is created once and reused when the renderer receives a new
            // element.
            if (Control == null)
            {
                SetNativeControl(new TimePicker(Context));
            }

            if (e.NewElement != null)
            {
                Control.SetIs24HourView(Java.Lang.Boolean.True);
                Control.SetOnTimeChangedListener(this);
                // Looks up the platform's "toggle_mode" view by name in the android package and
                // hides it; if the lookup finds nothing, the step is skipped.
                var toggleModeId = Resources.GetIdentifier("toggle_mode", "id", "android");
                var toggleModeView = FindViewById(toggleModeId);
                if (toggleModeView != null)
                {
                    toggleModeView.Visibility = ViewStates.Gone;
                }
                UpdateTime();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == EmbeddedTimePicker.TimeProperty.PropertyName)
            {
                UpdateTime();
            }
        }

        public void OnTimeChanged(TimePicker view, int hourOfDay, int minute)
        {
            if (Element == null || Control == null)
            {
                return;
            }
            // Seconds are always zero, e.g. 14:30 becomes 14:30:00.
            Element.Time = new TimeSpan(hourOfDay, minute, 0);
        }

        private void UpdateTime()
        {
            if (Element == null || Control == null)
            {
                return;
            }
            // Only the hour and minute components are copied; a Time of 1.02:05:00 shows as 02:05.
            Control.Hour = Element.Time.Hours;
            Control.Minute = Element.Time.Minutes;
        }
    }
}
