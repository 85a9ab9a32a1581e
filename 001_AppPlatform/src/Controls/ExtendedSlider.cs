/*
 * Extends the standard slider with a bindable TintColor that defaults to blue and binds two-way;
 * nothing here applies the colour to the slider's drawing.
 */
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class ExtendedSlider : Slider
    {
        public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(ExtendedSlider), Color.Blue, BindingMode.TwoWay);
        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }
    }
}
