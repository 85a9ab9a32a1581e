/*
 * Plain data holder for a song: id, title and artist name.
 */
namespace App.Platform.Media.Audio
{
    public class Song
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Artist { get; set; }
    }
}
