/*
 * Attached NonScalable flag for Label, Entry and Button. When the value changes, it divides the
 * current FontSize by the device's FontSizeFactor, removing the system font scaling from that
 * control. Other view types are ignored.
 */
namespace App.Platform
{
    using App.Platform.Ioc;
    using App.Platform.Utils;

    using Xamarin.Forms;

    public class AttachFont
    {
        public static bool GetNonScalable(BindableObject view)
        {
            return (bool)view.GetValue(NonScalableProperty);
        }

        public static void SetNonScalable(BindableObject view, object value)
        {
            view.SetValue(NonScalableProperty, value);
        }

        public static readonly BindableProperty NonScalableProperty = BindableProperty.CreateAttached(
            "NonScalable",
            typeof(bool),
            typeof(AttachFont),
            false,
            BindingMode.OneWay,
            null,
            OnNonScalableChanged,
            null,
            null,
            null);

        private static void OnNonScalableChanged(BindableObject view, object oldValue, object newValue)
        {
            // The division runs on every change of the value, whether it turns on or off. With a
            // factor of 1.25, a 20-point label becomes 16.
            float factor = Resolver.Resolve<IDevice>().FontSizeFactor;
            double actualSize;
            if (view is Label label)
            {
                actualSize = label.FontSize / factor;
                label.FontSize = actualSize;
                return;
            }

            if (view is Entry entry)
            {
                actualSize = entry.FontSize / factor;
                entry.FontSize = actualSize;
                return;
            }

            if (view is Button button)
            {
                var result = button.FontSize / factor;
                button.FontSize = result;
            }
        }
    }
}
