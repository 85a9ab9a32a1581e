// Phone stand-in for 004's Media/Audio: the phone's music library (a few songs), and players that make no sound
// but keep what they would play in PhoneSoundPlayer.Played.
using App.Platform.Media.Audio;
using App.Platform.Utils;

namespace Phone
{
    public class PhoneSoundPlayer : ISoundPlayer
    {
        public static readonly List<string> Played = new List<string>();

        public Task<bool> PlayFileAsync(string filename, bool duck = false) => Task.FromResult(Play(filename, filename));

        static bool Play(string file, string name)
        {
            if (!File.Exists(file))
                return false;
            Played.Add(name);
            return true;
        }

        public async Task<bool> PlayResourceAsync(string resourceName)
        {
            try
            {
                return Play(await ResourceHelper.CachedFile(resourceName), resourceName);
            }
            catch
            {
                return false;
            }
        }

        public void StopAllSounds()
        {
        }

        public void PauseAllSounds()
        {
        }

        public void ResumeAllSounds()
        {
        }
    }

    public class PhoneMusicPlayer : IMusicPlayer
    {
        public IMusicQueue CreateQueueFromLibraryItems(IEnumerable<string> ids) => new Queue { Ids = ids.ToList() };

        class Queue : IMusicQueue
        {
            public List<string> Ids;

            public bool Loop { get; set; }

            public Task PlayAsync()
            {
                PhoneSoundPlayer.Played.AddRange(Ids.Select(id => "song " + id));
                return Task.CompletedTask;
            }

            public void Stop()
            {
            }
        }
    }

    public class PhoneAudioLibrary : IAudioLibrary
    {
        static readonly (string Id, string Title, string Artist, string Album, string Playlist)[] Music =
        {
            ("1", "Morning Run", "The Pacers", "Tempo", "Workout"),
            ("2", "Uphill", "The Pacers", "Tempo", "Workout"),
            ("3", "Cool Down", "Slow Lane", "Breathe", "Relax"),
            ("4", "Stretch", "Slow Lane", "Breathe", "Workout")
        };

        static Task<IEnumerable<T>> Answer<T>(IEnumerable<T> items) => Task.FromResult<IEnumerable<T>>(items.ToList());

        static Task<IEnumerable<Song>> Songs(Func<(string Id, string Title, string Artist, string Album, string Playlist), bool> where) =>
            Answer(Music.Where(where).Select(m => new Song { Id = m.Id, Title = m.Title, Artist = m.Artist }));

        public Task<IEnumerable<Song>> QuerySongsAsync() => Songs(m => true);

        public Task<IEnumerable<Song>> QuerySongsAsync(Album album) => Songs(m => m.Album == album.Id);

        public Task<IEnumerable<Song>> QuerySongsAsync(Playlist playlist) => Songs(m => m.Playlist == playlist.Id);

        public Task<IEnumerable<Artist>> QueryArtistsAsync() =>
            Answer(Music.Select(m => m.Artist).Distinct().Select(a => new Artist { Id = a, Title = a }));

        public Task<IEnumerable<Album>> QueryAlbumsAsync(Artist artist) =>
            Answer(Music.Where(m => m.Artist == artist.Id).Select(m => m.Album).Distinct().Select(a => new Album { Id = a, Title = a, Artist = artist.Title }));

        public Task<IEnumerable<Playlist>> QueryPlaylistsAsync() =>
            Answer(Music.Select(m => m.Playlist).Distinct().Select(p => new Playlist { Id = p, Title = p }));
    }
}
