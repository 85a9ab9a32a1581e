/*
 * Canvas view that draws a QR code for its QrCodeContent string. Each content change invalidates
 * the surface, and the paint handler regenerates the code from scratch.
 */
using System;
using System.Linq;
using SkiaSharp;
using SkiaSharp.QrCode;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class SkQrCodeImage : SKCanvasView
    {
        public static readonly BindableProperty QrCodeContentProperty =
            BindableProperty.CreateAttached("QrCodeContent", typeof(string), typeof(SkQrCodeImage), null,
                propertyChanged: OnQrCodeContentPropertyChanged);

        public string QrCodeContent
        {
            get => (string)GetValue(QrCodeContentProperty);
            set => SetValue(QrCodeContentProperty, value);
        }

        /// <summary>
        /// Invalidating makes OnPaintSurface run again, so each content change redraws the code.
        /// </summary>
        private static void OnQrCodeContentPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            ((SkQrCodeImage)bindable).InvalidateSurface();
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs args)
        {
            base.OnPaintSurface(args);
            var info = args.Info;
            var canvas = args.Surface.Canvas;
            // Clearing first wipes the previous code, so empty or null content leaves a blank
            // surface.
            canvas.Clear();

            if (!string.IsNullOrEmpty(QrCodeContent))
            {

                using (var generator = new QRCodeGenerator())
                {
                    QRCodeData code = generator.CreateQrCode(
                        QrCodeContent, ECCLevel.L, false, false
                    );

                    // The side is the shorter canvas dimension: a 300 by 200 surface renders a 200
                    // by 200 code.
                    int size = Math.Min(info.Width, info.Height);
                    canvas.Render(code, size, size);
                }
            }
        }
    }
}
