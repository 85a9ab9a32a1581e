// Stand-in for SkiaSharp.QrCode, which no registry here serves: QRCoder makes the QR matrix and SkiaSharp draws it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace SkiaSharp.QrCode
{
    public enum ECCLevel
    {
        L,
        M,
        Q,
        H,
    }

    public class QRCodeData
    {
        internal QRCodeData(List<BitArray> modules)
        {
            Modules = modules;
        }

        internal List<BitArray> Modules { get; }
    }

    public class QRCodeGenerator : IDisposable
    {
        public QRCodeData CreateQrCode(string plainText, ECCLevel eccLevel, bool forceUtf8 = false, bool utf8BOM = false)
        {
            using var generator = new QRCoder.QRCodeGenerator();
            var level = Enum.Parse<QRCoder.QRCodeGenerator.ECCLevel>(eccLevel.ToString());
            return new QRCodeData(generator.CreateQrCode(plainText, level, forceUtf8, utf8BOM).ModuleMatrix);
        }

        public void Dispose()
        {
        }
    }

    public static class QRCodeRenderer
    {
        /// <summary>
        /// Black modules on white, the quiet zone included, stretched over width x height.
        /// </summary>
        public static void Render(this SKCanvas canvas, QRCodeData data, int width, int height)
        {
            var count = data.Modules.Count;
            float w = (float)width / count, h = (float)height / count;
            using var paint = new SKPaint { Color = SKColors.White };
            canvas.DrawRect(0, 0, width, height, paint);
            paint.Color = SKColors.Black;
            for (var y = 0; y < count; y++)
            {
                for (var x = 0; x < count; x++)
                {
                    if (data.Modules[y][x])
                    {
                        canvas.DrawRect(x * w, y * h, w, h, paint);
                    }
                }
            }
        }
    }
}
