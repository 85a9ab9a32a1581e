/*
 * Asks for a song selection, starting from the current one, and returns the result as strings.
 */
namespace App.Platform.Media.Music
{
    public interface ISongsPicker
    {
        Task<IEnumerable<string>> PickSongsAsync(IEnumerable<string> currentSelection);
    }
}
