/*
 * Plays a sequence of MediaStore tracks. Each queue built from library ids holds one MediaPlayer
 * per id, and each player's data source is set asynchronously up front. When a track completes,
 * the queue moves to the next player, and wraps to the first when Loop is set. The singleton keeps
 * only weak references to the queues it creates, so SoundPlayer can reach live queues to lower
 * their volume without keeping them alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Media;
using Android.Provider;
using Xamarin.Forms;
using static Android.Graphics.ImageDecoder;

namespace App.Platform.Droid.Media.Audio;

[App.Platform.Ioc.Provides(typeof(App.Platform.Media.Audio.IMusicPlayer), Singleton = true)]
public class MusicPlayer : App.Platform.Media.Audio.IMusicPlayer
{
    /// <summary>
    /// Entries are never removed; SoundPlayer skips collected queues through TryGetTarget.
    /// </summary>
    internal List<WeakReference<MusicQueue>> musicQueues = []; 

    public App.Platform.Media.Audio.IMusicQueue CreateQueueFromLibraryItems(IEnumerable<string> ids)
    {
        var queue = new MusicQueue();
        queue.InitializeMediaPlayers(ids);
        musicQueues.Add(new WeakReference<MusicQueue>(queue, false));
        return queue;
    }



    internal class MusicQueue : App.Platform.Media.Audio.IMusicQueue
    {
        /// <summary>
        /// Null before the first PlayAsync and again after Stop. Pause and Resume do nothing while
        /// it is null.
        /// </summary>
        protected MediaPlayer CurrentMediaPlayer;

        /// <summary>
        /// Maps each player to its SetDataSourceAsync task, so PlayAsync can wait for the source
        /// before preparing.
        /// </summary>
        internal Dictionary<MediaPlayer, Task> MediaPlayerTasks = [];
        internal List<MediaPlayer> MediaPlayers = [];

        public bool Loop { get; set; }

        public void InitializeMediaPlayers(IEnumerable<string> ids)
        {
            foreach (var id in ids)
            {
                // The id is appended as a path segment, e.g. id 42 gives the external audio
                // content URI followed by /42.
                var uri = Android.Net.Uri.WithAppendedPath(MediaStore.Audio.Media.ExternalContentUri, id);

                var mediaPlayer = new MediaPlayer();
                var task = mediaPlayer.SetDataSourceAsync(Xamarin.Essentials.Platform.CurrentActivity, uri);
                // not sure why, but this needs to be called upfront, 
                // otherwise all kind of weired things happen with playing all files in the queue
                
                MediaPlayers.Add(mediaPlayer);
                MediaPlayerTasks[mediaPlayer] = task;

                mediaPlayer.Completion += OnMediaPlayerCompletion;
            }
        }

        public async Task PlayAsync()
        {
            if (MediaPlayers.Count == 0)
                return;

            // Starts at the first track only when nothing is current. The completion handler sets
            // the next player before calling here.
            CurrentMediaPlayer ??= MediaPlayers.First();
            await MediaPlayerTasks[CurrentMediaPlayer];
            // A stopped MediaPlayer must be prepared again before Start, which is why every play
            // prepares. SeekTo(0) rewinds a player that has played before, as happens when
            // looping.
            CurrentMediaPlayer.Prepare();
            CurrentMediaPlayer.SeekTo(0);
            CurrentMediaPlayer.Start();
        }

        public void Pause()
        {
            if (CurrentMediaPlayer == null)
                return;

            CurrentMediaPlayer.Pause();
        }

        public void Resume()
        {
            if (CurrentMediaPlayer == null)
                return;

            CurrentMediaPlayer.Start();
        }

        public void Stop()
        {
            CurrentMediaPlayer?.Stop();
            CurrentMediaPlayer = null;
        }

        /// <summary>
        /// As an async void event handler, exceptions from PlayAsync reach no caller. With three
        /// players and the current one at index 2, the next index is 3, which equals Count, so
        /// playback wraps to index 0 if Loop is set and stops otherwise.
        /// </summary>
        protected async void OnMediaPlayerCompletion(object? sender, EventArgs e)
        {
            if (CurrentMediaPlayer == null)
                return;

            CurrentMediaPlayer.Stop();
            var index = MediaPlayers.IndexOf(CurrentMediaPlayer) + 1;
            if (index >= MediaPlayers.Count)
            {
                if (Loop)
                {
                    CurrentMediaPlayer = MediaPlayers[0];
                    await PlayAsync();
                }
                else
                    Stop();
            }
            else
            {
                CurrentMediaPlayer = MediaPlayers[index];
                await PlayAsync();
            }
        }
    }
}
