using System.Threading.Tasks;

namespace App.Platform.Media
{
    /// <summary>
    /// Writes a re-encoded copy of an image and returns its path (implemented on Android).
    /// </summary>
    public interface INormalizeImageOrientation
    {
        Task<string> NormalizeImage(string fullpath);
    }
}
