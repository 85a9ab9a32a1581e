/*
 * Bindable model for a time picker view, holding the chosen time, its allowed range, a minute step
 * and the text color. Time is bound two-way so a pick flows back to the source, and the class
 * itself draws nothing.
 */
using System;
using Xamarin.Forms;

namespace App.Platform.Controls
{
	public class EmbeddedTimePicker : View
	{
		public static readonly BindableProperty TimeProperty = BindableProperty.Create(nameof(Time), typeof(TimeSpan), typeof(EmbeddedTimePicker), TimeSpan.Zero, BindingMode.TwoWay, propertyChanged: OnTimePropertyChanged);

		/// <summary>
		/// Runs after each change of TimeProperty and reassigns the new value through Time.
		/// </summary>
		private static void OnTimePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var timePicker = (EmbeddedTimePicker)bindable;
			if (newValue != oldValue)
				timePicker.Time = (TimeSpan)newValue;
		}

		public TimeSpan Time
		{
			get => (TimeSpan)GetValue(TimeProperty);
			set => SetValue(TimeProperty, value);
		}

		public static readonly BindableProperty MinimumTimeProperty = BindableProperty.Create(nameof(MinimumTime), typeof(TimeSpan), typeof(EmbeddedTimePicker), TimeSpan.Zero);

		public TimeSpan MinimumTime
		{
			get => (TimeSpan)GetValue(MinimumTimeProperty);
			set => SetValue(MinimumTimeProperty, value);
		}
		
		/// <summary>
		/// The upper bound defaults to 24 hours, so with MinimumTime at zero the whole day is
		/// allowed.
		/// </summary>
		public static readonly BindableProperty MaximumTimeProperty = BindableProperty.Create(nameof(MaximumTime), typeof(TimeSpan), typeof(EmbeddedTimePicker), new TimeSpan(24, 0, 0));

		public TimeSpan MaximumTime
		{
			get => (TimeSpan)GetValue(MaximumTimeProperty);
			set => SetValue(MaximumTimeProperty, value);
		}

		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(EmbeddedTimePicker), Color.Black);

		public Color TextColor
		{
			get => (Color)GetValue(TextColorProperty);
			set => SetValue(TextColorProperty, value);
		}

		/// <summary>
		/// Minute step stored for the view, defaulting to 1.
		/// </summary>
		public static readonly BindableProperty MinuteIntervalProperty = BindableProperty.Create(nameof(MinuteInterval), typeof(int), typeof(EmbeddedTimePicker), 1);

		public int MinuteInterval
		{
			get => (int)GetValue(MinuteIntervalProperty);
			set => SetValue(MinuteIntervalProperty, value);
		}
	}
}
