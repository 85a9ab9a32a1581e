/*
 * Extends StackLayout with bindable border settings (radius, colour, width) and shadow settings
 * (colour, radius, opacity). All are stored as doubles or colours and are registered as two-way.
 * The class only holds these values and has no drawing code of its own.
 */
using System;
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class ExtendedStackLayout : StackLayout
    {
        /// <summary>
        /// The default is written as 0d, not 0, so the stored value is a double and the (Double)
        /// cast in the getter succeeds.
        /// </summary>
        public static readonly BindableProperty BorderRadiusProperty = BindableProperty.Create(nameof(BorderRadius), typeof(Double), typeof(ExtendedStackLayout), 0d, BindingMode.TwoWay);
        public double BorderRadius
        {
            get { return (Double)base.GetValue(BorderRadiusProperty); }
            set
            {
                base.SetValue(BorderRadiusProperty, value);
            }
        }

        /// <summary>
        /// The border colour defaults to transparent, unlike the label's black default, so an unset
        /// colour gives a border with no colour.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ExtendedStackLayout), Color.Transparent, BindingMode.TwoWay);
        public Color BorderColor
        {
            get { return (Color)base.GetValue(BorderColorProperty); }
            set
            {
                base.SetValue(BorderColorProperty, value);
            }
        }
        /// <summary>
        /// The width default is also 0d, so a border has neither width nor colour until both are
        /// set.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(Double), typeof(ExtendedStackLayout), 0d, BindingMode.TwoWay);
        public double BorderWidth
        {
            get { return (Double)base.GetValue(BorderWidthProperty); }
            set
            {
                base.SetValue(BorderWidthProperty, value);
            }
        }

        public static readonly BindableProperty ShadowColorProperty = BindableProperty.Create(nameof(ShadowColor), typeof(Color), typeof(ExtendedStackLayout), Color.Transparent, BindingMode.TwoWay);
        public Color ShadowColor
        {
            get { return (Color)base.GetValue(ShadowColorProperty); }
            set
            {
                base.SetValue(ShadowColorProperty, value);
            }
        }

        public static readonly BindableProperty ShadowRadiusProperty = BindableProperty.Create(nameof(ShadowRadius), typeof(Double), typeof(ExtendedStackLayout), 0d, BindingMode.TwoWay);
        public double ShadowRadius
        {
            get { return (Double)base.GetValue(ShadowRadiusProperty); }
            set
            {
                base.SetValue(ShadowRadiusProperty, value);
            }
        }

        /// <summary>
        /// Opacity defaults to 1 while the shadow colour defaults to transparent, so setting
        /// ShadowColor alone yields a fully opaque shadow colour.
        /// </summary>
        public static readonly BindableProperty ShadowOpacityProperty = BindableProperty.Create(nameof(ShadowOpacity), typeof(Double), typeof(ExtendedStackLayout), 1d, BindingMode.TwoWay);
        public double ShadowOpacity
        {
            get { return (Double)base.GetValue(ShadowOpacityProperty); }
            set
            {
                base.SetValue(ShadowOpacityProperty, value);
            }
        }
    }
}
