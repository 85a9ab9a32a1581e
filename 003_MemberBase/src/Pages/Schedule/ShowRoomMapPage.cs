using App.Platform.Ioc;

namespace Member.Base.Pages.Schedule
{
    /// <summary>
    /// The room map of a joined class, opened with the booked spot (SelectedSpotId) marked.
    /// </summary>
    [Provides(typeof(ShowRoomMapPage))]
    public class ShowRoomMapPage : RoomMapPage
    {
    }
}
