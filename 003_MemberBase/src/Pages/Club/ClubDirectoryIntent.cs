/*
 * Holds the region picked in the region list and the club tapped in the club list while moving
 * between directory pages.
 */
using App.Platform.Pages;
using Member.Base.Api.Models.Serialize.Directory;
using RegionIndex = Brasalia.Core.Api.Models.Serialize.Region.Index;

namespace Member.Base.Pages.Club
{
    public class ClubDirectoryIntent : EmptyIntent
    {
        public RegionIndex SelectedRegion { get; set; }

        public Show SelectedClub { get; set; }
    }
}
