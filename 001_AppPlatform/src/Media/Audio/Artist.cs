/*
 * Plain data holder for an artist: an id and a title.
 */
namespace App.Platform.Media.Audio
{
    public class Artist
    {
        public string Id { get; set; }
        public string Title { get; set; }
    }
}
