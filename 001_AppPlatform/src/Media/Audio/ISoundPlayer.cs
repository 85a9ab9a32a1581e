/*
 * Plays sound files, optionally ducking other audio, or plays resources, each returning a bool. It
 * can also stop, pause or resume all sounds together.
 */
using System.Threading.Tasks;

namespace App.Platform.Media.Audio
{
    public interface ISoundPlayer
    {
        Task<bool> PlayFileAsync(string filename, bool duck = false);

        Task<bool> PlayResourceAsync(string resourceName);

        void StopAllSounds();

        void PauseAllSounds();

        void ResumeAllSounds();
    }
}
