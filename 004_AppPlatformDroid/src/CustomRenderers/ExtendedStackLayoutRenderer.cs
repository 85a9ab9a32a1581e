/*
 * Draws an ExtendedStackLayout through a ClippingTools instance, which receives the view's size
 * and the element's border radius, border values and shadow values. Each size change, layout pass
 * and relevant property change sends fresh values through UpdateClippingPath and invalidates the
 * view. Draw hands the canvas and base.Draw to ClippingTools.Draw instead of drawing directly.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Views;
using App.Platform.Controls;
using App.Platform.Droid.CustomRenderers;
using Xamarin.Forms.Platform.Android;

namespace App.Platform.Droid.CustomRenderers
{
    public class ExtendedStackLayoutRenderer : VisualElementRenderer<ExtendedStackLayout>
    {
        protected ClippingTools clippingTools = new ClippingTools();

        public ExtendedStackLayoutRenderer(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Typed alias for Element, used by the null guards below.
        /// </summary>
        public ExtendedStackLayout ExtendedStackLayout => Element;

        protected override void OnElementChanged(ElementChangedEventArgs<ExtendedStackLayout> e)
        {
            base.OnElementChanged(e);

            // All three calls end in UpdateClippingPath, so creating the element computes the same
            // values three times.
            ApplyShadowSettings();
            ApplyBorderSettings();
            ApplyCornerRadius();
        }

        protected void UpdateClippingPath()
        {
            // Width and Height are the current size in pixels and are 0 before the first layout.
            clippingTools.UpdateClipping(Width, Height, (float) Element.BorderRadius);
            clippingTools.UpdateOutline(Element.BorderColor, (float) Element.BorderWidth, Element.ShadowColor,
                (float) Element.ShadowOpacity, (float) Element.ShadowRadius);
        }

        /// <summary>
        /// The values depend on width and height, so they are sent again whenever the view is
        /// resized.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            UpdateClippingPath();
            Invalidate();
        }

        public override void Draw(Canvas canvas)
        {
            clippingTools.Draw(canvas, base.Draw);
        }

        protected void ApplyCornerRadius()
        {
            // Without a native view group there is nothing to update yet.
            if (ViewGroup == null)
                return;

            if (ExtendedStackLayout == null)
                return;

            UpdateClippingPath();
            Invalidate();
        }

        protected void ApplyShadowSettings()
        {
            if (ViewGroup == null)
                return;

            if (ExtendedStackLayout == null)
                return;

            UpdateClippingPath();
            Invalidate();
        }

        protected void ApplyBorderSettings()
        {
            if (ViewGroup == null)
                return;

            if (ExtendedStackLayout == null)
                return;

            UpdateClippingPath();
            Invalidate();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Border, shadow and radius properties each trigger a recompute; other property
            // changes are ignored here.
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

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            // Runs on every layout pass, even when size and properties are unchanged.
            ApplyShadowSettings();
        }
    }
}
