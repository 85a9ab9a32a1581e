/*
 * Bindable model for a date picker view: it holds the selected date, the allowed range and the
 * text color, and draws nothing itself.
 */
using System;
using Xamarin.Forms;

namespace App.Platform.Controls
{
	public class EmbeddedDatePicker : View
	{
		/// <summary>
		/// Bound two-way so a date chosen in the view flows back to the bound source; the callback
		/// reassigns the new value through Date.
		/// </summary>
		public static BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(EmbeddedDatePicker), null, BindingMode.TwoWay, null, null, (bindable, oldValue, newValue) => {
			var datePicker = (EmbeddedDatePicker)bindable;
			if (newValue != oldValue)
				datePicker.Date = (DateTime)newValue;
		});

		public DateTime Date {
			get => (DateTime)GetValue(DateProperty);
			set => SetValue(DateProperty, value);
		}

		/// <summary>
		/// No explicit default is passed for MinimumDate or MaximumDate.
		/// </summary>
		public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create(nameof(MinimumDate), typeof(DateTime), typeof(EmbeddedDatePicker), null);

		public DateTime MinimumDate {
			get => (DateTime)GetValue(MinimumDateProperty);
			set => SetValue(MinimumDateProperty, value);
		}

		public static readonly BindableProperty MaximumDateProperty = BindableProperty.Create(nameof(MaximumDate), typeof(DateTime), typeof(EmbeddedDatePicker), null);

		public DateTime MaximumDate {
			get => (DateTime)GetValue(MaximumDateProperty);
			set => SetValue(MaximumDateProperty, value);
		}

		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(EmbeddedDatePicker), Color.Black);

		public Color TextColor {
			get => (Color)GetValue(TextColorProperty);
			set => SetValue(TextColorProperty, value);
		}
	}
}
