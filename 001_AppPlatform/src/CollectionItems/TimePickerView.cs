/*
 * Shows a title, a formatted time and an optional image, with a hidden TimePicker that a tap
 * opens. A tap seeds the picker with the current Time and focuses it; when the picker loses focus,
 * its hours and minutes are written back to Time with the seconds dropped. Time is a two-way
 * bindable property whose change callback formats the value label in the localized culture and
 * raises TimeChanged. IsReadonly hides the image and blocks taps.
 */
using System;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.CollectionItems
{
    public class TimePickerView : ContentView
    {
        public static readonly BindableProperty TimeProperty = BindableProperty.Create(
            nameof(Time),
            typeof(TimeSpan?),
            typeof(TimePickerView),
            null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var self = (TimePickerView) bindable;
                var time = (TimeSpan?) newValue;
                self.Time = time;
                // A null time leaves the value label and TimeChanged untouched.
                if (time.HasValue)
                {
                    // For example, 9:05 with the format hh\:mm gives "09:05"; the colon is escaped
                    // because TimeSpan custom formats need literal characters escaped.
                    self.ValueLabel.Text = time.Value.ToString(self.TimeFormat, Resolver.Resolve<ILocalization>().Culture);
                    self.TimeChanged?.Invoke(time.Value);
                }
            });

        public TimeSpan? Time
        {
            get => (TimeSpan?) GetValue(TimeProperty);
            set => SetValue(TimeProperty, value);
        }

        /// <summary>
        /// Only read when Time changes, so a new format does not redraw a time already shown.
        /// </summary>
        public string TimeFormat { get; set; } = @"hh\:mm";

        public Label TitleLabel { get; set; }

        public Label ValueLabel { get; set; }

        protected Image OptionalImage { get; set; }

        public string Label
        {
            get => TitleLabel.Text;
            set => TitleLabel.Text = value;
        }

        private bool _isReadonly;

        public bool IsReadonly
        {
            get => _isReadonly;
            set
            {
                _isReadonly = value;
                OptionalImage.IsVisible = !_isReadonly;
            }
        }

        /// <summary>
        /// Called only with non-null new times.
        /// </summary>
        public Action<TimeSpan> TimeChanged;

        public TimePickerView()
        {
            var timePicker = new TimePicker
            {
                IsVisible = false
            };

            TitleLabel = new Label();
            TitleLabel.SetStyleClass("TimePickerCellStackLayoutLabelTitle");
            ValueLabel = new Label();
            ValueLabel.SetStyleClass("TimePickerCellStackLayoutLabel");
            OptionalImage = new Image();
            OptionalImage.SetStyleClass("TimePickerCellStackLayoutImage");

            var layout = new Grid();
            layout.SetStyleClass("TimePickerLayout");
            // Added without a cell, so it sits at row 0, column 0, and stays invisible.
            layout.Children.Add(timePicker);
            layout.Children.Add(TitleLabel, 0, 0);
            layout.Children.Add(ValueLabel, 1, 0);
            layout.Children.Add(OptionalImage, 2, 0);

            var gestureRecognizer = new TapGestureRecognizer();
            gestureRecognizer.Tapped += (sender, e) =>
            {
                if (!_isReadonly)
                {
                    if (Time != null)
                    {
                        // Seconds are dropped before seeding, so the picker starts at the shown
                        // hour and minute.
                        timePicker.Time = new TimeSpan(Time.Value.Hours, Time.Value.Minutes, 0);
                    }
                    timePicker.Focus();
                }
            };
            timePicker.Unfocused += (sender, e) =>
            {
                // This runs on any loss of focus, cancel included, so whatever time the picker
                // holds is written back; when Time was null, that is the picker's own starting
                // time.
                var time = new TimeSpan(timePicker.Time.Hours, timePicker.Time.Minutes, 0);
                Time = time;
            };

            layout.GestureRecognizers.Add(gestureRecognizer);
            Content = layout;
        }
    }
}
