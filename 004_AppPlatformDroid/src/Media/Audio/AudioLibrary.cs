/*
 * Answers song queries from the device's MediaStore through an AndroidX loader. QuerySongsAsync
 * starts loader 1 on the current activity with this object as its callbacks. It then awaits a
 * shared TaskCompletionSource, which OnLoadFinished completes with songs read from the returned
 * cursor. Because that source is a single readonly field, the first finished load fixes the result
 * for every later call on the same instance. The other queries throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using AndroidX.Loader.App;
using AndroidX.Loader.Content;
using Android.Database;
using Android.Provider;
using App.Platform.Media.Audio;
using Java.Interop;
using Xamarin.Essentials;
using Android.OS;

namespace App.Platform.Droid.Media.Audio;

[App.Platform.Ioc.Provides(typeof(IAudioLibrary))]
public class AudioLibrary : Java.Lang.Object, IAudioLibrary, LoaderManager.ILoaderCallbacks
{
    /// <summary>
    /// The loader manager calls this explicit interface implementation to build the query. The
    /// projection limits which columns the cursor returns.
    /// </summary>
    Loader LoaderManager.ILoaderCallbacks.OnCreateLoader(int id, Bundle args)
    {
        string selection = $"{MediaStore.Audio.Media.InterfaceConsts.IsMusic} != 0"; // != 0 => is true
        string[] projection =
        [
            MediaStore.Audio.Media.InterfaceConsts.Id,
            MediaStore.Audio.Media.InterfaceConsts.Artist,
            MediaStore.Audio.Media.InterfaceConsts.Title,
            MediaStore.Audio.Media.InterfaceConsts.DisplayName,
            MediaStore.Audio.Media.InterfaceConsts.Duration
        ];
        // Queries the external audio collection with no selection arguments and the provider's
        // default sort order.
        return new CursorLoader(Xamarin.Essentials.Platform.CurrentActivity,
            MediaStore.Audio.Media.ExternalContentUri, projection,
            selection, null, null);
    }

    public void OnLoadFinished(Loader loader, Java.Lang.Object? data)
    {
        // A null cursor completes the query with an empty list.
        if(data is null)
        {
            _taskSource.SetResult([]);
            return;
        }

        // SetResult throws on an already completed source, so later deliveries of load results are
        // ignored here.
        if(_taskSource.Task.IsCompleted)
            return;

        var cursor = data.JavaCast<ICursor>();

        if(cursor.MoveToFirst())
        {
            var songs = new List<Song>();
            do
            {
                // Title comes from the display-name column, not the title column. Id is the
                // integer row id as a string, the same form MusicPlayer appends to the external
                // content URI.
                var song = new Song()
                {
                    Id = cursor.GetInt(cursor.GetColumnIndex(MediaStore.Audio.Media.InterfaceConsts.Id)).ToString(),
                    Title = cursor.GetString(cursor.GetColumnIndex(MediaStore.Audio.Media.InterfaceConsts.DisplayName)),
                    Artist = cursor.GetString(cursor.GetColumnIndex(MediaStore.Audio.Media.InterfaceConsts.Artist)),
                };
                songs.Add(song);
            }
            while (cursor.MoveToNext());
            _taskSource.SetResult(songs);
        }
        else
            _taskSource.SetResult([]);
    }

    public void OnLoaderReset(Loader loader)
    { }

    /// <summary>
    /// Shared by all QuerySongsAsync calls and completed once.
    /// </summary>
    readonly TaskCompletionSource<IEnumerable<Song>> _taskSource = new();

    public async Task<IEnumerable<Song>> QuerySongsAsync()
    {
        LoaderManager.GetInstance(Xamarin.Essentials.Platform.CurrentActivity)
            .InitLoader(1, null, this);
        return await _taskSource.Task;
    }
    public Task<IEnumerable<Artist>> QueryArtistsAsync()
    {
        throw new NotImplementedException();
    }
    public Task<IEnumerable<Song>> QuerySongsAsync(Album album)
    {
        throw new NotImplementedException();
    }
    public Task<IEnumerable<Song>> QuerySongsAsync(Playlist playlist)
    {
        throw new NotImplementedException();
    }
    public Task<IEnumerable<Album>> QueryAlbumsAsync(Artist artist)
    {
        throw new NotImplementedException();
    }
    public Task<IEnumerable<Playlist>> QueryPlaylistsAsync()
    {
        throw new NotImplementedException();
    }
    
}
