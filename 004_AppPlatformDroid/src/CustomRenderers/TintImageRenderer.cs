/*
 * Tints a TintImage on Android by setting a colour filter on the native image view, applied when a
 * new element arrives and again whenever TintColor or Source changes.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using App.Platform.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Image = Xamarin.Forms.Image;
using Path = Android.Graphics.Path;


namespace App.Platform.Droid.CustomRenderers
{
    /// <summary>
    /// Keeps every member of this renderer from being removed by the linker.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class TintImageRenderer : ImageRenderer
    {
        public TintImageRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                SetColor();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == TintImage.TintColorProperty.PropertyName ||
                e.PropertyName == global::Xamarin.Forms.Image.SourceProperty.PropertyName)
            {
                SetColor();
            }
        }

        private void SetColor()
        {
            // Color.Default is treated as no tint, so no filter is set in that case.
            if (Element is TintImage view && view.TintColor != global::Xamarin.Forms.Color.Default)
            {
                // SrcIn keeps the image's alpha and replaces its colours with the tint, so an icon
                // on a transparent background is recoloured within its own shape.
                var filter = new PorterDuffColorFilter(view.TintColor.ToAndroid(), PorterDuff.Mode.SrcIn);
                Control.SetColorFilter(filter);
            }
        }
    }
}
