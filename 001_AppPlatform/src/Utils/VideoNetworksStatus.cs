/*
 * End aliases Ended at 5, so Stop follows as 6 and Playing is 7.
 */
namespace App.Platform.Utils
{
    public enum VideoNetworksStatus
    { 
        None,
        Loaded,
        Start,
        Play,
        Pause,
        Ended,
        End = Ended,
        Stop,
        Playing,
    }
}
