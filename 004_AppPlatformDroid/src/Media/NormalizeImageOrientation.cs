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
                // Re-encodes the decoded pixels at full quality; the EXIF orientation is not
                // applied.
                await bitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, 100, outputStream);
            }

            return normalizedImagePath;
        }
    }
}
