/*
 * Renders a CircleImage on Android by keeping a rounded-rectangle clipping path in a ClippingTools
 * instance in step with the view. Element changes, size changes, every layout pass and certain
 * property changes all lead to UpdateClippingPath followed by Invalidate, which asks Android to
 * redraw. The three Apply methods share the same guard and body, so each does nothing until the
 * renderer has a ViewGroup and its Element is a CircleImage.
 */
using Android.Content;
using Android.Graphics;
using App.Platform.Controls;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AImage = Xamarin.Forms.Image;

namespace App.Platform.Droid.CustomRenderers
{
    public class CircleImageRenderer : ImageRenderer
    {
        /// <summary>
        /// Holds the paths rebuilt by UpdateClippingPath; it is protected so subclasses can reach
        /// them.
        /// </summary>
        protected ClippingTools clippingTools = new ClippingTools();
        public CircleImageRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Null when the Element is not a CircleImage, which the Apply guards check before
        /// UpdateClippingPath dereferences it.
        /// </summary>
        public CircleImage CircleImage => Element as CircleImage;


        protected override void OnElementChanged(ElementChangedEventArgs<AImage> e)
        {
            base.OnElementChanged(e);
            ApplyShadowSettings();
            ApplyBorderSettings();
            ApplyCornerRadius();
        }


        /// <summary>
        /// A BorderRadius of zero or more is used as is; a negative one falls back to half the
        /// current Width, so Width 200 with BorderRadius -1 passes 100, a circle when Width equals
        /// Height. ClippingTools then scales the radius by screen density.
        /// </summary>
        protected void UpdateClippingPath()
        {
            var circleRadius = CircleImage.BorderRadius >= 0
                   ? CircleImage.BorderRadius
                   : this.Width / 2;
            clippingTools.UpdateClipping(Width, Height, (float)circleRadius);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            UpdateClippingPath();
            Invalidate();
        }

        protected void ApplyCornerRadius()
        {
            if (this.ViewGroup == null)
            {
                return;
            }
            if (CircleImage == null)
            {
                return;
            }
            UpdateClippingPath();
            Invalidate();
        }

        protected void ApplyShadowSettings()
        {
            if (this.ViewGroup == null)
            {
                return;
            }
            if (CircleImage == null)
            {
                return;
            }
            UpdateClippingPath();
            Invalidate();
        }

        protected void ApplyBorderSettings()
        {
            if (this.ViewGroup == null)
            {
                return;
            }
            if (CircleImage == null)
            {
                return;
            }
            UpdateClippingPath();
            Invalidate();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Property names are compared against ExtendedStackLayout's bindable properties, and
            // each matching group ends in the same path rebuild and redraw.
            if (e.PropertyName == ExtendedStackLayout.BorderColorProperty.PropertyName ||
                e.PropertyName == ExtendedStackLayout.BorderWidthProperty.PropertyName)
            {
                ApplyBorderSettings();
            }

            if (e.PropertyName == ExtendedStackLayout.ShadowColorProperty.PropertyName ||
                e.PropertyName == ExtendedStackLayout.ShadowRadiusProperty.PropertyName ||
                e.PropertyName == ExtendedStackLayout.ShadowOpacityProperty.PropertyName)
            {
                ApplyShadowSettings();
            }

            if (e.PropertyName == ExtendedStackLayout.BorderRadiusProperty.PropertyName)
            {
                ApplyCornerRadius();
            }

        }

        /// <summary>
        /// Runs on every layout pass, so the path is rebuilt and a redraw requested each time.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            ApplyShadowSettings();
        }
    }
}
