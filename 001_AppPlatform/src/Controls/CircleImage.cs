/*
 * Draws an Image with a rounded or circular clip and an optional border by filling one
 * BorderEffect and attaching it through EffectLayout.SetCustomEffect. A change to any of the three
 * bindable properties rebuilds the effect through UpdateBorder, and layout does the same while
 * BorderRadius keeps its -1 default. A radius of -1 means half the smaller side, so an 80 by 60
 * image gets a radius of 30.
 */
using System;
using App.Platform.Effects;
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class CircleImage : Image
    {
        /// <summary>
        /// One effect instance is reused; UpdateBorder overwrites its values and then attaches or
        /// detaches it.
        /// </summary>
        private readonly BorderEffect _effect = new BorderEffect();

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CircleImage), Color.Transparent,
                BindingMode.OneWay,
                propertyChanged: OnBorderColorChanged);

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(CircleImage), (double) 0,
                BindingMode.OneWay,
                propertyChanged: BorderWidthChanged);

        /// <summary>
        /// The -1 default marks automatic radius, which is taken from the current size.
        /// </summary>
        public static readonly BindableProperty BorderRadiusProperty =
            BindableProperty.Create(nameof(BorderRadius), typeof(double), typeof(CircleImage), (double)-1,
                BindingMode.OneWay,
                propertyChanged: OnBorderRadiusChanged);

		private static void OnBorderColorChanged(BindableObject bindable, object oldvalue, object newvalue) {
            var circleImage = (CircleImage)bindable;
            circleImage.UpdateBorder();
        }

        private static void BorderWidthChanged(BindableObject bindable, object oldvalue, object newvalue) {
            var circleImage = (CircleImage)bindable;
            circleImage.UpdateBorder();
        }

        private static void OnBorderRadiusChanged(BindableObject bindable, object oldvalue, object newvalue) {
            // Only non-negative values refresh the effect at once; negative ones, including the -1
            // automatic marker, wait for the next size allocation.
            double.TryParse(newvalue.ToString(), out var result);
            if (result >= 0) {
                var circleImage = (CircleImage)bindable;
                circleImage.UpdateBorder();
            }
        }

        public Color BorderColor {
            get => (Color) GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public double BorderWidth {
            get => (double) GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public double BorderRadius {
            get => (double) GetValue(BorderRadiusProperty);
            set => SetValue(BorderRadiusProperty, value);
        }

		protected override void OnSizeAllocated(double width, double height) {
			base.OnSizeAllocated(width, height);
			// Width and height are -1 before the first layout, so this waits for a real size and
			// recalculates only in automatic mode.
			if (width > -1 && height > -1 && BorderRadius == -1)
			{
				UpdateBorder(true);
			}
		}

		private void UpdateBorder(bool forceUpdate = false){

			if (forceUpdate || BorderRadius == -1) {
				var minValue = Math.Min(Width, Height);
				_effect.BorderRadius = 0.5f * (float) minValue;
			} else {
				_effect.BorderRadius = (float) BorderRadius;
            }

			_effect.BorderColor = BorderColor;
			_effect.BorderWidth = (float) BorderWidth;

			// With no border width and no rounding, the effect is removed instead of staying
			// attached with zeros.
			if (_effect.BorderWidth == 0 && _effect.BorderRadius == 0) {
				EffectLayout.SetCustomEffect(this, null);
			} else {
				EffectLayout.SetCustomEffect(this, _effect);
			}
		}
    }
}
