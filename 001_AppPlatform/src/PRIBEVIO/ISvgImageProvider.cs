/*
 * Renders an image, given as a string or as bytes, into a platform object using aspect, size,
 * padding, nine-patch sides and an optional tint. It also resizes image streams to a maximum size.
 */
using System.IO;
using Xamarin.Forms;

namespace App.Platform.PRIBEVIO
{
    public interface ISvgImageProvider
    {
        object Render(string image, Aspect aspect, Size size, Thickness padding, Thickness ninePatchSides, Color? tintColor);

        object Render(byte[] image, Aspect aspect, Size size, Thickness padding, Thickness ninePatchSides, Color? tintColor);

        Stream Resize(Stream source, int maxSize);
    }
}
