/*
 * Plain data holder for an album: id, title and artist name.
 */
namespace App.Platform.Media.Audio
{
    public class Album
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Artist { get; set; }
    }
}
