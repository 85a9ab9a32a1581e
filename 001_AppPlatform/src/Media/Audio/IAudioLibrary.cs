/*
 * Queries the device music library asynchronously for all songs, the songs of an album or
 * playlist, all artists, the albums of an artist, and all playlists.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace App.Platform.Media.Audio
{
    public interface IAudioLibrary
    {
        Task<IEnumerable<Song>> QuerySongsAsync();

        Task<IEnumerable<Song>> QuerySongsAsync(Album album);

        Task<IEnumerable<Song>> QuerySongsAsync(Playlist playlist);

        Task<IEnumerable<Artist>> QueryArtistsAsync();

        Task<IEnumerable<Album>> QueryAlbumsAsync(Artist artist);

        Task<IEnumerable<Playlist>> QueryPlaylistsAsync();
    }
}
