/*
 * Extends the standard label with bindable border settings (radius, width, colour) and shadow
 * settings (colour, radius, opacity, offset). The class only stores these values and exposes them
 * for binding; nothing in it reads them or changes how the label draws. Every property is
 * registered as two-way, so a value set on the control is also pushed back to a bound source. The
 * only explicit non-empty defaults are a black border colour, a transparent shadow colour and a
 * zero offset.
 */
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class ExtendedLabel : Label
    {
        /// <summary>
        /// The registered name comes from nameof, so it always matches the CLR property that wraps
        /// it.
        /// </summary>
        public static readonly BindableProperty BorderRadiusProperty = BindableProperty.Create(nameof(BorderRadius), typeof(float), typeof(ExtendedLabel), null, BindingMode.TwoWay);
        public float BorderRadius
        {
            get { return (float)base.GetValue(BorderRadiusProperty); }
            set
            {
                base.SetValue(BorderRadiusProperty, value);
            }
        }

        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(float), typeof(ExtendedLabel), null, BindingMode.TwoWay);
        public float BorderWidth
        {
            get { return (float)base.GetValue(BorderWidthProperty); }
            set
            {
                base.SetValue(BorderWidthProperty, value);
            }
        }

        /// <summary>
        /// With a black default, a border colour is already present even if only the width is set.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ExtendedLabel), Color.Black, BindingMode.TwoWay);
        public Color BorderColor
        {
            get { return (Color)base.GetValue(BorderColorProperty); }
            set
            {
                base.SetValue(BorderColorProperty, value);
            }
        }

        /// <summary>
        /// A transparent default means the other shadow settings have no colour to show until this
        /// one is set.
        /// </summary>
        public static readonly BindableProperty ShadowColorProperty = BindableProperty.Create(nameof(ShadowColor), typeof(Color), typeof(ExtendedLabel), Color.Transparent, BindingMode.TwoWay);
        public Color ShadowColor
        {
            get { return (Color)base.GetValue(ShadowColorProperty); }
            set
            {
                base.SetValue(ShadowColorProperty, value);
            }
        }

        public static readonly BindableProperty ShadowRadiusProperty = BindableProperty.Create(nameof(ShadowRadius), typeof(float), typeof(ExtendedLabel), null, BindingMode.TwoWay);
        public float ShadowRadius
        {
            get { return (float)base.GetValue(ShadowRadiusProperty); }
            set
            {
                base.SetValue(ShadowRadiusProperty, value);
            }
        }

        public static readonly BindableProperty ShadowOpacityProperty = BindableProperty.Create(nameof(ShadowOpacity), typeof(float), typeof(ExtendedLabel), null, BindingMode.TwoWay);
        public float ShadowOpacity
        {
            get { return (float)base.GetValue(ShadowOpacityProperty); }
            set
            {
                base.SetValue(ShadowOpacityProperty, value);
            }
        }

        /// <summary>
        /// The offset is an x,y pair in one Point; Point.Zero puts the shadow directly under the
        /// text.
        /// </summary>
        public static readonly BindableProperty ShadowOffsetProperty = BindableProperty.Create(nameof(ShadowOffset), typeof(Point), typeof(ExtendedLabel), Point.Zero, BindingMode.TwoWay);
        public Point ShadowOffset
        {
            get { return (Point)base.GetValue(ShadowOffsetProperty); }
            set
            {
                base.SetValue(ShadowOffsetProperty, value);
            }
        }
    }
}
