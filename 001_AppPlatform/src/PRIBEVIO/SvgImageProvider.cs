/*
 * Produces PNG byte arrays of a requested size in device pixels, from an SVG resource or encoded
 * image bytes. The image is tinted if asked, then padded, scaled by Aspect and centred, or
 * stretched as a nine-patch. It also downsizes image streams, re-encoding them in their own
 * format. Both Render overloads share GetScale and ScaleCanvas. The class is registered as a
 * singleton through ProvidesAttribute.
 */
using System;
using System.IO;
using App.Platform.Ioc;
using App.Platform.Utils;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace App.Platform.PRIBEVIO
{
	[Provides(typeof(ISvgImageProvider), Singleton = true)]
	public class SvgImageProvider : ISvgImageProvider
	{
		public object Render(string image, Aspect aspect, Size size, Thickness padding, Thickness ninePatchSides, Color? tintColor)
		{
			// Convert to pixels
			var scale = (float)DeviceDisplay.MainDisplayInfo.Density;
			// Padding arrives in device-independent units; at density 2, a left padding of 5
			// becomes 10 pixels.
			if (!padding.IsEmpty)
			{
				padding = new Thickness(
					padding.Left * scale,
					padding.Top * scale,
					padding.Right * scale,
					padding.Bottom * scale);
			}

			// At density 2.5, a 100 x 50 size gives 250 x 125 pixels, with fractions truncated.
			var destSize = new SKSize(
				(int)(size.Width * scale),
				(int)(size.Height * scale));
			// Create a bitmap and clear it
			var destBitmap = new SKBitmap((int)destSize.Width, (int)destSize.Height);
			var destCanvas = new SKCanvas(destBitmap);
			destCanvas.Clear();
			// read the picture
			var stream = ResourceHelper.LoadStreamFromResource(image);
			// When no resource has this name, the caller gets null instead of an empty image.
			if (stream is null)
			{
				return null;
			}

			var sourceSvg = new SKSvg();
			sourceSvg.Load(stream);
			var sourceSize = sourceSvg.CanvasSize;
			SKPaint paint = null;
			// The SrcIn blend keeps the drawing's alpha and replaces its colours with the tint, so
			// the image becomes a single-colour silhouette.
			if (tintColor.HasValue)
			{
				paint = new SKPaint
				{
					Style = SKPaintStyle.Stroke,
					ColorFilter = SKColorFilter.CreateBlendMode(tintColor.Value.ToSKColor(), SKBlendMode.SrcIn)
				};
			}

			// The SVG is first rasterised at its own canvas size. The sides are taken in source
			// pixels, without density scaling, and mark borders that keep their size while the
			// centre stretches. For a 48 x 48 source with sides of 8, the centre is (8, 8, 40,
			// 40).
			if (!ninePatchSides.IsEmpty)
			{
				var sourceBitmap = new SKBitmap((int)sourceSize.Width, (int)sourceSize.Height);
				var srcCanvas = new SKCanvas(sourceBitmap);
				srcCanvas.Clear();
				srcCanvas.DrawPicture(sourceSvg.Picture);

				var center = new SKRectI(
					(int)ninePatchSides.Left,
					(int)ninePatchSides.Top,
					sourceBitmap.Width - (int)ninePatchSides.Right,
					sourceBitmap.Height - (int)ninePatchSides.Bottom);
				var dest = SKRectI.Create(0, 0, destBitmap.Width, destBitmap.Height);
				destCanvas.DrawBitmapNinePatch(sourceBitmap, center, dest, paint);
				paint?.Dispose();
			}
			else
			{
				// The canvas is moved to the centred offset and scaled, so the vector picture is
				// drawn at the target size without rasterising first.
				var scaleFactor = GetScale(destSize, sourceSize, padding, aspect);
				var translatedRect = ScaleCanvas(destSize, sourceSize, scaleFactor);

				destCanvas.Translate(translatedRect.Left, translatedRect.Top);
				destCanvas.Scale(scaleFactor.X, scaleFactor.Y);
				destCanvas.DrawPicture(sourceSvg.Picture, paint);
				paint?.Dispose();
			}

			// The pixels are encoded to PNG and returned as a byte array.
			return destBitmap
				.PeekPixels()
				.Encode(SKEncodedImageFormat.Png, 100)
				.ToArray();
		}

		public object Render(byte[] image, Aspect aspect, Size size, Thickness padding, Thickness ninePatchSides, Color? tintColor)
		{
			// Unlike the SVG path, the bitmap is resized to the target rectangle and drawn at its
			// offset, instead of transforming the canvas.
			var sourceBitmap = SKBitmap.Decode(image);
			var sourceSize = new SKSize(sourceBitmap.Width, sourceBitmap.Height);

			// Convert to pixels
			var scale = (float)DeviceDisplay.MainDisplayInfo.Density;
			if (!padding.IsEmpty)
			{
				padding = new Thickness(
					padding.Left * scale,
					padding.Top * scale,
					padding.Right * scale,
					padding.Bottom * scale);
			}

			var destSize = new SKSize(
				(int)(size.Width * scale),
				(int)(size.Height * scale));
			// Create a bitmap and clear it
			var destBitmap = new SKBitmap((int)destSize.Width, (int)destSize.Height);
			var destCanvas = new SKCanvas(destBitmap);
			destCanvas.Clear();

			SKPaint paint = null;
			if (tintColor.HasValue)
			{
				paint = new SKPaint
				{
					Style = SKPaintStyle.Stroke,
					ColorFilter = SKColorFilter.CreateBlendMode(tintColor.Value.ToSKColor(), SKBlendMode.SrcIn)
				};
			}

			if (ninePatchSides.IsEmpty)
			{
				var scaleFactor = GetScale(destSize, sourceSize, padding, aspect);
				var translatedRect = ScaleCanvas(destSize, sourceSize, scaleFactor);

				// The rectangle's size comes from truncated ints, so the image may be a pixel
				// smaller than the exact scale.
				var resizedBitmap = sourceBitmap.Resize(translatedRect.Size, SKFilterQuality.High);
				destCanvas.DrawBitmap(resizedBitmap, translatedRect.Left, translatedRect.Top, paint);
				paint?.Dispose();
			}

			return destBitmap
				.PeekPixels()
				.Encode(SKEncodedImageFormat.Png, 100)
				.ToArray();
		}

		/// <summary>
		/// Decoding through a codec keeps the encoded format and origin, which the private overload
		/// needs.
		/// </summary>
		public Stream Resize(Stream source, int maxSize)
		{
			using var sourceStream = new SKManagedStream(source);
			using var data = SKData.Create(sourceStream);
			using var codec = SKCodec.Create(data);
			using var bmp = SKBitmap.Decode(codec);

			return Resize(bmp, maxSize, codec);
		}

		private Stream Resize(SKBitmap bitmap, int maxSize, SKCodec codec)
		{
			var info = codec.Info;
			// The longer side maps to maxSize, then density is applied. For a 4000 x 3000 image,
			// maxSize 800 and density 2, the scale is 0.2, giving 1600 x 1200 pixels.
			var scale = (float)maxSize / Math.Max(info.Size.Width, info.Size.Height);

			var density = (float)DeviceDisplay.MainDisplayInfo.Density;
			var resizedSize = new SKSize(
				(int)(info.Size.Width * scale * density),
				(int)(info.Size.Height * scale * density));

			SKData encoded;
			using var resized = bitmap.Resize(resizedSize.ToSizeI(), SKFilterQuality.High);
			// A RightTop origin is drawn rotated 90 degrees into a bitmap with swapped sides, 1200
			// x 1600 for the example above. The rotation is about that bitmap's centre, and the
			// clip bounds' corner places the unrotated image so that it fills it. Other origins
			// are encoded as stored.
			if (codec.EncodedOrigin == SKEncodedOrigin.RightTop)
			{
				using var rotated = new SKBitmap((int)resizedSize.Height, (int)resizedSize.Width);

				using var canvas = new SKCanvas(rotated);
				canvas.Clear();
				canvas.RotateDegrees(90, resizedSize.Height / 2, resizedSize.Width / 2);
				canvas.DrawBitmap(resized, canvas.LocalClipBounds.Left, canvas.LocalClipBounds.Top);
				encoded = rotated.Encode(codec.EncodedFormat, 100);
			}
			else
			{
				encoded = resized.Encode(codec.EncodedFormat, 100);
			}

			return encoded.AsStream();
		}

		/// <summary>
		/// "jpg" is not an enum name, so it is mapped by hand. Other strings parse ignoring case,
		/// and an unknown one leaves the enum's zero value.
		/// </summary>
		private SKEncodedImageFormat ParseContentType(string contentType)
		{
			var isSuccess = Enum.TryParse(contentType, true, out SKEncodedImageFormat format);
			return contentType == "jpg" ? SKEncodedImageFormat.Jpeg : format;
		}

		/// <summary>
		/// The available area is the destination minus padding. For 200 x 100 and a 50 x 50 source,
		/// x is 4 and y is 2. AspectFit uses 2 on both axes and AspectFill uses 4; any other aspect
		/// keeps 4 and 2, stretching the image.
		/// </summary>
		private SKPoint GetScale(SKSize destSize, SKSize sourceSize, Thickness padding, Aspect aspect)
		{
			float yScale, xScale;
			yScale = xScale = (float)(destSize.Width - padding.HorizontalThickness) / sourceSize.Width;
			yScale = (float)(destSize.Height - padding.VerticalThickness) / sourceSize.Height;

			// Use the smaller of the two scale factors for aspect fit
			// or the larger of the two for aspect fill
			if (aspect == Aspect.AspectFill)
			{
				xScale = yScale = Math.Max(xScale, yScale);
			}
			if (aspect == Aspect.AspectFit)
			{
				xScale = yScale = Math.Min(xScale, yScale);
			}
			return new SKPoint(xScale, yScale);
		}

		/// <summary>
		/// The scaled image is centred. A 50 x 50 source at scale 2 in 200 x 100 gives offset (50,
		/// 0) and rect (50, 0, 150, 100). At scale 4, the offset is (0, -50), so fill crops the top
		/// and bottom.
		/// </summary>
		private SKRectI ScaleCanvas(SKSize destSize, SKSize sourceSize, SKPoint scale)
		{
			// Calculate scaled dimensions and offset for cetering
			float xOffset = (float)((destSize.Width - sourceSize.Width * scale.X) / 2.0);
			float yOffset = (float)((destSize.Height - sourceSize.Height * scale.Y) / 2.0);
			var translatedRect = new SKRectI
			{
				Left = (int)xOffset,
				Top = (int)yOffset,
				Right = (int)(sourceSize.Width * scale.X + xOffset),
				Bottom = (int)(sourceSize.Height * scale.Y + yOffset)
			};
			return translatedRect;
		}
	}
}
