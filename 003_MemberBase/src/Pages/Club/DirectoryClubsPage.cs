/*
 * Lists directory clubs in a grid, fetched from the directories API and sorted by name. The search
 * text is sent as a full-text filter, and results are limited to the intent's region when one is
 * set. Tapping a club stores it in that same intent and opens DirectoryClubDetails, so the
 * selected region travels along with it.
 */
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Utils;
using Member.Base.Api.Controllers;
using Member.Base.Api.Models.Directories.Index;
using Member.Base.CollectionItems;
using static Member.Base.Localization;
using Xamarin.Forms;

namespace Member.Base.Pages.Club
{
    [Provides(typeof(DirectoryClubsPage))]
    public class DirectoryClubsPage : AsyncBaseListViewPageWithIntent<ClubDirectoryIntent, CollectionClubDirectoryItem>
    {
        protected Label BottomLabel { get; set; }

        /// <summary>
        /// Three columns on desktop and two elsewhere; derived pages can override this.
        /// </summary>
        protected virtual int ItemsInRow => Device.Idiom == TargetIdiom.Desktop ? 3 : 2;

        protected override void SetupControls()
        {
            base.SetupControls();

            Title = Localization.ClubDirectory.ClubsTitle;
            SearchBar.Placeholder = Localization.ClubDirectory.SearchClubs;
            CollectionList.ItemsLayout = new GridItemsLayout(ItemsInRow, ItemsLayoutOrientation.Vertical);

            BottomLabel = new Label();
            BottomLabel.SetStyleClass("BottomRegionBarLabel");
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            // The bar sits in row 2 of the list layout and stays hidden until OnIntentSet finds a
            // selected region.
            this.ListPageLayout.Children.Add(new ContentView()
            {
                StyleClass = new string[]
                {
                    "BottomRegionBar"
                },
                IsVisible = false,
                Content = this.BottomLabel
            }, 0, 2);
        }

        protected override void SetupListViewHeader()
        {
            // Only the search bar is added as the header; the base header setup is not called.
            ListPageLayout.Children.Add(SearchBar);
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();

            // The page may be opened without an intent. An empty one is created so that
            // LoadPageAsync and OnItemTapped can read and write Intent safely.
            Intent ??= new ClubDirectoryIntent();
            // The cast assumes BottomLabel's parent is the ContentView added in SetupLayout.
            if (Intent.SelectedRegion != null)
            {
                ((View)this.BottomLabel.Parent).IsVisible = true;
                this.BottomLabel.Text = Intent.SelectedRegion.Name;
            }
        }

        protected override async Task LoadPageAsync()
        { 
            DirectoriesController directoriesController = new DirectoriesController();
            // RegionIds holds the single selected region id, or null to search all regions. A null
            // search text stays null after the conditional Trim.
            Request request = new Request
            {
                UnifiedSorting = new Request.UnifiedSortingHash
                {
                    Name = true
                },
                UnifiedFilters = new Request.UnifiedFiltersHash
                {
                    Fulltext = SearchBar.Text?.Trim(),
                    RegionIds = Intent.SelectedRegion == null ? null : new System.Collections.Generic.List<string>()
                    {
                        Intent.SelectedRegion.Id.ToString()
                    }
                }
            };
            var response = await directoriesController.IndexAsync(request);

            // A response with no Data leaves the list empty.
            ItemsSource = response.Data?.Directories;
        }

        protected override async Task OnItemTapped(object item)
        {
            // Tapped items that are not a directory Show are ignored.
            if (item is Api.Models.Serialize.Directory.Show show)
            {
                Intent.SelectedClub = show;
                await NavigationService.NavigateToAsync<ClubDirectoryIntent, DirectoryClubDetails>(Intent, true);
            }
        }
    }
}
