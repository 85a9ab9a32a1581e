using System.IO;
using System.Threading.Tasks;
using Android.Graphics;
using App.Platform.Ioc;
using App.Platform.Media;

namespace App.Platform.Droid.Media
{
    [Provides(typeof(INormalizeImageOrientation))]
    public class NormalizeImageOrientation : INormalizeImageOrientation
    {
        public async Task<string> NormalizeImage(string fullpath)
        {
            // The output goes next to the source, for example a.jpg becomes a.jpg.normalized.jpeg.
            string normalizedImagePath = fullpath + ".normalized.jpeg";
            var bitmap = await BitmapFactory.DecodeFileAsync(fullpath);
            // The file is created or truncated even when decoding fails, so the returned path may
            // point to an empty file.
            await using FileStream outputStream = new(
                normalizedImagePath,
                FileMode.Create,
                FileAccess.Write);

            if (bitmap != null)
            {
                // The decoded pixels ignore the EXIF orientation and the re-encoded file has no
                // EXIF, so the rotation that the tag asks for is applied to the pixels first.
                var orientation = (Android.Media.Orientation)new Android.Media.ExifInterface(fullpath)
                    .GetAttributeInt(Android.Media.ExifInterface.TagOrientation, (int)Android.Media.Orientation.Normal);
                var degrees = orientation switch
                {
                    Android.Media.Orientation.Rotate90 => 90,
                    Android.Media.Orientation.Rotate180 => 180,
                    Android.Media.Orientation.Rotate270 => 270,
                    _ => 0
                };
                if (degrees != 0)
                {
                    var matrix = new Matrix();
                    matrix.PostRotate(degrees);
                    bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
                }
                // Re-encodes the upright pixels at full quality.
                await bitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, 100, outputStream);
            }

            return normalizedImagePath;
        }
    }
}
