/*
 * A Frame with no padding and a transparent background that exposes blur radius, border width and
 * border radius as one-way bindable properties, with defaults of 10, 0 and 0. Nothing here draws
 * with them; they are values for whatever renders the frame.
 */
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class BlurredFrame : Frame
    {
        public static readonly BindableProperty BlurRadiusProperty = BindableProperty.Create(nameof(BlurRadius), typeof(double), typeof(BlurredFrame), 10d, BindingMode.OneWay);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(BlurredFrame), 0d, BindingMode.OneWay);
        public static readonly BindableProperty BorderRadiusProperty = BindableProperty.Create(nameof(BorderRadius), typeof(double), typeof(BlurredFrame), 0d, BindingMode.OneWay);
        public double BlurRadius
        {
            get => (double) GetValue(BlurRadiusProperty);
            set => SetValue(BlurRadiusProperty, value);
        }

        public double BorderWidth
        {
            get => (double) GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }
        
        public double BorderRadius
        {
            get => (double) GetValue(BorderRadiusProperty);
            set => SetValue(BorderRadiusProperty, value);
        }

        public BlurredFrame()
        {
            // Frame pads its content by default; zero lets the content reach the edges.
            Padding = new Thickness(0);
            BackgroundColor = Color.Transparent;
        }
    }
}
