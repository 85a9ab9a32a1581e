/*
 * Builds a playable IMusicQueue from a sequence of library item id strings.
 */
using System.Collections.Generic;

namespace App.Platform.Media.Audio
{
    public interface IMusicPlayer
    {
        IMusicQueue CreateQueueFromLibraryItems(IEnumerable<string> ids);
    }
}
