/*
 * Lists enabled regions taken from runtime settings, filtered locally by a name prefix typed in
 * the search bar. Tapping a region opens DirectoryClubsPage with a new ClubDirectoryIntent
 * carrying that region, so no API call is made on this page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Utils;
using Member.Base.CollectionItems;
using static Member.Base.Localization;
using Xamarin.Forms;
using RegionIndex = Brasalia.Core.Api.Models.Serialize.Region.Index;

namespace Member.Base.Pages.Club
{
    [Provides(typeof(DirectoryRegionsPage))]
    public class DirectoryRegionsPage : AsyncBaseListViewPageWithIntent<EmptyIntent, CollectionArrowItem>
    {
        protected override bool EnableStarButton => true;

        protected override async Task OnItemTapped(object item)
        {
            // If the item is not a RegionIndex, SelectedRegion is null and the clubs page lists
            // clubs from every region.
            await NavigationService.NavigateToAsync<ClubDirectoryIntent, DirectoryClubsPage>(new ClubDirectoryIntent()
            {
                SelectedRegion = item as RegionIndex
            }, true);
        }

        protected override void SetupControls()
        {
            // The bindings are set before base.SetupControls so the base cells bind to the region
            // Name.
            ListCellBindings = new[]
            {
                nameof(RegionIndex.Name)
            };

            base.SetupControls();
        }

        protected override void SetupListViewHeader()
        {
            ListPageLayout.Children.Add(SearchBar);
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            Title = Localization.ClubDirectory.RegionsTitle;
            SearchBar.Placeholder = Localization.ClubDirectory.SearchRegions;
        }

        protected override void SetItemSource()
        {
            var locations = RuntimeSettings.Locations;
            // A region is listed when it is not disabled, the first location with its RegionId has
            // DirectoryIsEnabled set to true, and its name starts with the trimmed search text,
            // ignoring case. An empty search matches every region.
            var items = RuntimeSettings.Regions!.Where(r =>
                !r.Disabled && locations?.FirstOrDefault(l => l.RegionId == r.Id)?.DirectoryIsEnabled == true &&
                r.Name.StartsWith(SearchBar.Text?.Trim() ?? string.Empty, StringComparison.CurrentCultureIgnoreCase));

            ItemsSource = items;
        }
    }
}
