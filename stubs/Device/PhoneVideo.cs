// Phone stand-in for 004's VideoViewRenderer: each VideoView put on a page gets a player that shows no picture but keeps
// what it plays, and is told the player is ready, as the renderer does.
using System.Reflection;
using App.Platform.Controls;
using Xamarin.Forms;

namespace Phone
{
    public class PhoneVideo : VideoView.IPlayback
    {
        public static void Attach(Application app) => app.DescendantAdded += (_, e) =>
        {
            if (e.Element is VideoView v && v.Playback == null)
            {
                v.Playback = new PhoneVideo();
                v.NotifyPlayerReady();
            }
        };

        public string Url { get; private set; }
        public bool Loop { get; set; }
        public float Volume { get; set; } = 1;
        public bool Muted { get; set; }
        public double CurrentTime => 0;
        public double Duration => 0;
        public event Action Loading;
        public event Action Playing;
        public event Action Error;

        public void Play(string url)
        {
            Url = url;
            Playing?.Invoke();
        }

        public void PlayFile(string path) => Play(path);

        public void PlayResource(string resourceName, Assembly assembly) => Play(resourceName);

        public void Pause()
        {
        }

        public void Resume()
        {
        }

        public void Stop() => Url = null;
    }
}
