using Xamarin.Forms;

namespace App.Platform.Controls
{
    /// <summary>
    /// Attached corner radius to which the platform clips a view.
    /// </summary>
    public static class ClipLayout
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.CreateAttached("CornerRadius", typeof(double), typeof(ClipLayout), 0d);

        public static void SetCornerRadius(BindableObject view, double value)
        {
            view.SetValue(CornerRadiusProperty, value);
        }
    }
}
