/*
 * Draws a toggle switch inside a Grid: a rounded rectangle serves as the track and a circle as the
 * thumb, both placed in the same cell. A tap flips the private on/off flag, passes the new state
 * to the Toggled callback and repaints. Every bindable colour or stroke property registers
 * Invalidate as its change handler, so any change also calls Update. Update moves the thumb by
 * switching its horizontal alignment between Start and End and refills both shapes. Setting
 * IsToggled from code repaints the switch but does not invoke Toggled.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Rectangle = Xamarin.Forms.Shapes.Rectangle;

namespace App.Platform.Controls
{
	public class ExtendedSwitch : Grid
	{
		/// <summary>
		/// Invoked only from the tap path, with the state after the flip, for example true when an
		/// off switch is tapped.
		/// </summary>
		public Action<bool> Toggled { get; set; }

		public static readonly BindableProperty ThumbStrokeProperty =
			BindableProperty.Create(nameof(ThumbStroke), typeof(Color), typeof(ExtendedSwitch), null, BindingMode.TwoWay, null, Invalidate);

		public Color ThumbStroke
		{
			get => (Color)GetValue(ThumbStrokeProperty);
			set => SetValue(ThumbStrokeProperty, value);
		}

		public static readonly BindableProperty ThumbStrokeThicknessProperty =
			BindableProperty.Create(nameof(ThumbStrokeThickness), typeof(double), typeof(ExtendedSwitch), null, BindingMode.TwoWay, null, Invalidate);

		public double ThumbStrokeThickness
		{
			get => (double)GetValue(ThumbStrokeThicknessProperty);
			set => SetValue(ThumbStrokeThicknessProperty, value);
		}

		public static readonly BindableProperty OnThumbColorProperty =
			BindableProperty.Create(nameof(OnThumbColor), typeof(Color), typeof(ExtendedSwitch), Color.White, BindingMode.TwoWay, null, Invalidate);

		public Color OnThumbColor
		{
			get => (Color)GetValue(OnThumbColorProperty);
			set => SetValue(OnThumbColorProperty, value);
		}

		public static readonly BindableProperty OffThumbColorProperty =
			BindableProperty.Create(nameof(OffThumbColor), typeof(Color), typeof(ExtendedSwitch), Color.Black, BindingMode.TwoWay, null, Invalidate);

		public Color OffThumbColor
		{
			get => (Color)GetValue(OffThumbColorProperty);
			set => SetValue(OffThumbColorProperty, value);
		}

		public static readonly BindableProperty OnColorProperty =
			BindableProperty.Create(nameof(OnColor), typeof(Color), typeof(ExtendedSwitch), Color.GreenYellow, BindingMode.TwoWay, null, Invalidate);

		public Color OnColor
		{
			get => (Color)GetValue(OnColorProperty);
			set => SetValue(OnColorProperty, value);
		}

		public static readonly BindableProperty OffColorProperty =
			BindableProperty.Create(nameof(OffColor), typeof(Color), typeof(ExtendedSwitch), Color.Gray, BindingMode.TwoWay, null, Invalidate);

		public Color OffColor
		{
			get => (Color)GetValue(OffColorProperty);
			set => SetValue(OffColorProperty, value);
		}

		public static readonly BindableProperty BorderColorProperty =
			BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ExtendedSwitch), Color.Black, BindingMode.TwoWay, null, Invalidate);

		public Color BorderColor
		{
			get => (Color)GetValue(BorderColorProperty);
			set => SetValue(BorderColorProperty, value);
		}

		/// <summary>
		/// Runs from the tap recognizer's command. It flips the state first so the callback and the
		/// repaint both see the new value.
		/// </summary>
		void ChangedHandler()
		{
			_isToggled = !_isToggled;
			Toggled?.Invoke(_isToggled);
			Update();
		}

		/// <summary>
		/// Shared change handler for every bindable property of this class; the old and new values
		/// are ignored because Update reads each property again.
		/// </summary>
		private static void Invalidate(BindableObject bindable, Object oldvalue, Object newvalue)
		{
			var appSwitch = (ExtendedSwitch)bindable;
			appSwitch.Update();
		}

		/// <summary>
		/// This flag is not a bindable property, so IsToggled cannot be a binding target and does
		/// not raise change notifications.
		/// </summary>
		bool _isToggled;

		public bool IsToggled
		{
			get { return _isToggled; }
			set
			{
				_isToggled = value;
				Update();
			}
		}

		/// <summary>
		/// The track is 35 by 18 with corner radii of 9, which is half its height, so its ends are
		/// fully round. The 16-unit thumb leaves 1 unit above and below it, and its 1-unit
		/// horizontal margin keeps it 1 unit from either end.
		/// </summary>
		public ExtendedSwitch()
		{
			WidthRequest = 35;
			HeightRequest = 18;
			HorizontalOptions = LayoutOptions.Start;

			VerticalOptions = LayoutOptions.Center;

			// Both shapes take their brushes from the property values at construction time, which
			// are the registered defaults because no binding has been applied yet.
			_background = new Rectangle
			{
				IsEnabled = false,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				Stroke = new SolidColorBrush(BorderColor),
				Fill = new SolidColorBrush(OffColor),
				StrokeThickness = 1,

				WidthRequest = 35,
				HeightRequest = 18,
				RadiusX = 9,
				RadiusY = 9
			};

			_thumb = new Ellipse
			{
				IsEnabled = false,
				Margin = new Thickness(1, 0),
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				Fill = new SolidColorBrush(OnColor),
				StrokeThickness = 0,
				WidthRequest = 16,
				HeightRequest = 16
			};

			// The track is added first so the thumb is drawn on top of it.
			Children.Add(_background);
			Children.Add(_thumb);
			GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(ChangedHandler)
			});
		}


		Rectangle _background;
		Ellipse _thumb;

		void Update()
		{
			// Returns without effect until the constructor has created both shapes.
			if (_thumb == null || _background == null)
				return;

			_thumb.StrokeThickness = ThumbStrokeThickness;
			_thumb.Stroke = new SolidColorBrush(ThumbStroke);

			// Only the alignment changes, so the thumb's position depends on the Grid's width: End
			// puts it at the right edge of the 35-unit area and Start at the left.
			if (_isToggled)
			{
				_thumb.Fill = new SolidColorBrush(OnThumbColor);
				_thumb.HorizontalOptions = LayoutOptions.End;
				_background.Fill = new SolidColorBrush(OnColor);
			}
			else
			{
				_thumb.Fill = new SolidColorBrush(OffThumbColor);
				_thumb.HorizontalOptions = LayoutOptions.Start;
				_background.Fill = new SolidColorBrush(OffColor);
			}

			// The track border is refilled on every update, so a BorderColor change shows through
			// Invalidate.
			_background.StrokeThickness = 1;
			_background.Stroke = new SolidColorBrush(BorderColor);
		}
	}
}
