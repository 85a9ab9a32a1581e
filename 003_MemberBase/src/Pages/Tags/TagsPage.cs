/*
 * Lists tags as a grid and opens a trainer list for the tapped tag. Loading asks the tags endpoint
 * for tags of the set entity type and categories, sorted by name, then keeps only names that
 * contain the search text, ignoring case; SetItemSource shows that list. Later searches filter the
 * loaded list in memory without a new request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Api;
using App.Platform.Ioc;
using App.Platform.Pages;
using Brasalia.Core.Api.Models.Serialize.Tag;
using Member.Base.Api.Controllers.Tags;
using Member.Base.CollectionItems;
using Member.Base.Pages.Trainers;
using Xamarin.Forms;
using Tag = Brasalia.Core.Api.Models.Serialize.Tag.Index;
using AnnouncementCategory = Brasalia.Core.Api.Models.Serialize.AnnouncementCategory.Index;

namespace Member.Base.Pages.Tags
{
    [Provides(typeof(TagsPage))]
    public class TagsPage : AsyncBaseListViewPageWithIntent<EmptyIntent, CollectionTagCell, Api.Models.Tags.Index.Request>
    {
        /// <summary>
        /// Its values are sent as the tag category filter of the request.
        /// </summary>
        public List<string> DefaultTagIds { get; set; }

        public TagEntityType EntityType { get; set; }

        public string TagCategory { get; set; }

        public AnnouncementCategory AnnouncementCategory { get; set; }

        protected List<Tag> Tags;

        protected override void SetupControls()
        {
            base.SetupControls();

            Tags = new List<Tag>();

            CollectionList.ItemsLayout = new GridItemsLayout(CellsInRow, ItemsLayoutOrientation.Vertical);
        }

        protected override void SetupListViewHeader()
        {
            ListPageLayout.Children.Add(SearchBar);
        }

        /// <summary>
        /// Filters by EntityType and DefaultTagIds and asks the server to sort the tags by name.
        /// </summary>
        protected override Api.Models.Tags.Index.Request PrepareRequest()
        {
            return new()
            {
                UnifiedFilters = new Api.Models.Tags.Index.Request.UnifiedFiltersHash {
                                EntityType = EntityType,
                                TagCategories = RequestHelper.NullOrArray(DefaultTagIds),
                        },
                UnifiedSorting = new Api.Models.Tags.Index.Request.UnifiedSortingHash()
                {
                                Name = true
                        }
            };
        }

        protected override async Task LoadPageAsync()
        {
            var request = PrepareRequest();
            var result = await new TagsController()
                .IndexAsync(request, GenerateCts());
            // The current search text is applied at load time too, so a reload keeps the filter
            // and Tags holds only the matching tags.
            Tags = !string.IsNullOrWhiteSpace(SearchBar.Text)
                ? result.Data.Tags.Where(x => x.Name.Contains(SearchBar.Text, StringComparison.OrdinalIgnoreCase)).ToList()
                : result.Data.Tags;
        }

        protected override void SetItemSource()
        {
            ItemsSource = Tags;
        }

        protected override async Task OnItemTapped(object item)
        {
            if (item is Tag tag)
            {
                // The trainer list takes over this page's search placeholder and shows the tag
                // name as its title; setting page.Tag makes its request filter trainers by that
                // tag's id.
                await NavigationService.NavigateToAsync<TrainersPage>(page =>
                {
                    page.SearchBar.Placeholder = SearchBar.Placeholder;
                    page.Title = tag.Name;
                    page.Tag = tag;
                }, true);
            }
        }

        protected override void SearchTriggered()
        {
            // With nothing loaded the current items stay as they are; an empty search shows the
            // whole of Tags again.
            if (Tags.Count > 0)
            {
                ItemsSource = string.IsNullOrWhiteSpace(SearchBar.Text)
                    ? Tags
                    : Tags.Where(x =>
                        x.Name.Contains(SearchBar.Text, StringComparison.OrdinalIgnoreCase));
            }
        }
    }
}
