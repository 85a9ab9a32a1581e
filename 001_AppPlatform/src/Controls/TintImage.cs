/*
 * Image with a bindable TintColor that defaults to Color.Default; this class does not apply the
 * tint itself.
 */
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class TintImage : Image
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create("TintColor", typeof(Color), typeof(TintImage), Color.Default);

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }
    }
}
