/*
 * A music queue that plays asynchronously, stops on request and can be set to loop.
 */
using System.Threading.Tasks;

namespace App.Platform.Media.Audio
{
    public interface IMusicQueue
    {
        bool Loop { get; set; }

        Task PlayAsync();

        void Stop();
    }
}
