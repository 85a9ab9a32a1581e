/*
 * Plain data holder for a playlist: an id and a title.
 */
namespace App.Platform.Media.Audio
{
    public class Playlist
    {
        public string Id { get; set; }
        public string Title { get; set; }
    }
}
