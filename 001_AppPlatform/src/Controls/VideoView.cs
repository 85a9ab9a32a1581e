/*
 * Forms view that passes playback commands to an IPlayback implementation once a player has been
 * signaled ready. Every async command first awaits a TaskCompletionSource that NotifyPlayerReady
 * completes, so commands issued earlier wait until then. Assigning Playback hooks its Loading,
 * Playing and Error events so that they show or hide an activity indicator on the main thread.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using SimpleInjector;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace App.Platform.Controls
{
	public class VideoView : View
    {
		readonly ActivityIndicator _activityIndicator = new ActivityIndicator();

		/// <summary>
		/// NotifyPlayerReady completes this once; until then every awaiting command stays
		/// suspended.
		/// </summary>
		readonly TaskCompletionSource<bool> _playerCompletionSource = new TaskCompletionSource<bool>();

        public interface IPlayback
        {
			bool Loop { get; set; }
			float Volume { get; set; }
            bool Muted { get; set; }
			void Play(string url);
			void PlayFile(string path);
			void PlayResource(string resourceName, Assembly assembly);
            void Pause();
			void Resume();
			void Stop();
			event Action Loading;
            event Action Playing;
            event Action Error;
			double CurrentTime { get; }
			double Duration { get; }
        }
        public bool ShowControls { get; set; }
        public bool PlayFullscreen { get; set; }

        IPlayback _playback;
        public IPlayback Playback
        {
            get
            {
                return _playback;
            }
            set
            {
                // The value must not be null, since its events are subscribed right away;
                // assigning another instance adds handlers to it and leaves those on the previous
                // instance in place.
                _playback = value;

                _playback.Loading += () =>
                {
                    // The indicator is changed only through the main thread, whatever thread
                    // raised the player event.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        _activityIndicator.IsVisible = true;
                    });
                };

                _playback.Playing += () =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        _activityIndicator.IsVisible = false;
                    });
                };

                _playback.Error += () => 
                {
					Device.BeginInvokeOnMainThread(() =>
					{
						_activityIndicator.IsVisible = false;
					});
				};
            }
        }

		public async Task ConfigureAsync(bool? loop = null, float? volume = null)
		{
			await WaitForPlayer();
            // A null argument keeps the player's current value, so ConfigureAsync(volume: 0.5f)
            // leaves Loop unchanged.
            Playback.Volume = volume ?? Playback.Volume;
            Playback.Loop = loop ?? Playback.Loop;
		}

        public async Task WaitForPlayer()
        {
			await _playerCompletionSource.Task;
		}
		
		public async Task PlayAsync(string url)
		{
			await WaitForPlayer();
            Playback.Play(url);
		}

		public async Task PlayFileAsync(string path)
		{
			await WaitForPlayer();
			Playback.PlayFile(path);
		}

		public async Task PlayResourceAsync(string resourceName, Assembly assembly)
		{
			await WaitForPlayer();
			Playback.PlayResource(resourceName, assembly);
		}

		public async Task PauseAsync()
        {
			await WaitForPlayer();
			Playback.Pause();
		}

		public async Task ResumeAsync()
		{
			await WaitForPlayer();
			Playback.Resume();
		}

        public async Task StopAsync()
        {
			await WaitForPlayer();
			Playback.Stop();
		}

		public void NotifyPlayerReady()
        {
			// SetResult throws InvalidOperationException on a second call, so readiness can be
			// signaled only once.
			_playerCompletionSource.SetResult(true);
		}
    }
}
