/*
 * Plays one-off sound files, each on its own MediaPlayer. The returned task completes with true
 * when the sound finishes, and with false on an error or when StopAllSounds ends it. Active
 * players are tracked in a set along with a stop callback for each, so the stop, pause and resume
 * methods act on all of them. When ducking is requested, every player in every live music queue is
 * set to 20% volume for the sound's duration and then set to full volume.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Media;
using Android.Net.Nsd;
using App.Platform.Ioc;
using App.Platform.Media.Audio;
using App.Platform.Utils;

namespace App.Platform.Droid.Media.Audio;

[App.Platform.Ioc.Provides(typeof(ISoundPlayer), Singleton = true)]
public class SoundPlayer : ISoundPlayer
{
    protected HashSet<MediaPlayer> players = [];

    /// <summary>
    /// For each player, holds the callback that undoes ducking and completes the play task with
    /// false, so that a caller awaiting a stopped sound is released.
    /// </summary>
    private readonly Dictionary<MediaPlayer, Action> stopActions = new();

    protected void SetDuckingVolume(float volume)
    {
        // Relies on the IMusicPlayer registration being this platform's MusicPlayer, whose
        // internal queue list it reads directly.
        var musicPlayer = Resolver.Resolve<IMusicPlayer>() as MusicPlayer;
        foreach (var musicQueueRef in musicPlayer.musicQueues)
        {
            if (musicQueueRef.TryGetTarget(out var musicQueue))
            {
                foreach (var player in musicQueue.MediaPlayers)
                {
                    player.SetVolume(volume, volume);
                }
            }
        }
    }

    public async Task<bool> PlayFileAsync(string filename, bool duck = false)
    {    
        var completionSource = new TaskCompletionSource<bool>();
        
        if (duck)
        {
            SetDuckingVolume(0.2f);
        }

        var player = new MediaPlayer();
        await player.SetDataSourceAsync(filename);

        players.Add(player);
        // TrySetResult is used in all three paths because whichever of stop, error or completion
        // happens first decides the result. Later ones are ignored.
        stopActions[player] = () =>
        {
            if (duck)
            {
                SetDuckingVolume(1.0f);
            }
            completionSource.TrySetResult(false);
        };

        player.Error += (sender, e) =>
        {
            if (duck)
            {
                SetDuckingVolume(1.0f);
            }
            completionSource.TrySetResult(false);
        };
        player.Completion += (sender, e) =>
        {
            if (duck)
            {
                SetDuckingVolume(1.0f);
            }
            completionSource.TrySetResult(true);
        };
        // Prepare blocks until the file is ready to play.
        player.Prepare();
        player.Start();

        var result = await completionSource.Task;

        players.Remove(player);
        stopActions.Remove(player);
        // don't dispose, causes crashes when stopped during play

        return result;
    }

    public async Task<bool> PlayResourceAsync(string resourceName)
    {
        // Delegates with the app assembly taken from the resolved AppDomain.
        return await PlayResourceAsync(resourceName, Resolver.Resolve<AppDomain>().AppAssembly); 
    }

    public async Task<bool> PlayResourceAsync(string resourceName, System.Reflection.Assembly assembly)
    {
        try
        {
            // The resource is turned into a cached file path and played without ducking. Any
            // exception, whether from caching or from playback setup, gives false.
            var filename = await ResourceHelper.CachedFile(resourceName);
            var result = await PlayFileAsync(filename);
            return result;
        }
        catch
        {
            return false;
        }
    }

    public bool SoundIsDisabled()
    {
        return false;
    }

    public void StopAllSounds()
    {
        // The callbacks are gathered and run only after both collections are cleared. The awaiting
        // PlayFileAsync calls then resume against emptied collections, so their Remove calls find
        // nothing.
        var pending = new List<Action>();
        foreach (var player in players)
        {
            player.Stop();
            player.Dispose();
            if (stopActions.TryGetValue(player, out var onStop))
            {
                pending.Add(onStop);
            }
        }
        players.Clear();
        stopActions.Clear();
        foreach (var onStop in pending)
        {
            onStop();
        }
    }

    public void PauseAllSounds()
    {
        foreach (var player in players)
        {
            player.Pause();
        }
    }

    public void ResumeAllSounds()
    {
        foreach (var player in players)
        {
            player.Start();
        }
    }
}
