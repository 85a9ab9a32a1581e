/*
 * Shows content providers from the club API in a grid under a search bar, for either workouts or
 * announcements as the intent chooses. OnIntentSet sets the title and search placeholder for that
 * mode, and LoadPageAsync stores the fetched providers in ContentProviders. SetItemSource then
 * passes that list through DoLocalFiltering into ItemsSource. A tap opens the matching category
 * page with the tapped Lookup.
 */
using App.Platform.Ioc;
using Brasalia.Core.Api.Models.Serialize.Club;
using Member.Base.CollectionItems;
using Member.Base.Pages.Announcement;
using Member.Base.Pages.Workouts;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Member.Base.Pages.Club.ContentProvidersPageIntent;

namespace Member.Base.Pages.Club
{
    public class ContentProvidersPageIntent 
    {
        /// <summary>
        /// None keeps whatever title the base page set, and tapping an item does nothing.
        /// </summary>
        public enum ShowForEnum
        {
            None,
            Workouts,
            Announcements
        }

        public ShowForEnum ShowFor { get; set; }
    }
    
    [Provides(typeof(ContentProvidersPage))]
    public class ContentProvidersPage : AsyncBaseListViewPageWithIntent<ContentProvidersPageIntent, ContentProviderItem>
    {
        protected List<Lookup> ContentProviders { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();
            // CellsInRow sets how many columns the vertical grid has.
            CollectionList.ItemsLayout = new GridItemsLayout(CellsInRow, ItemsLayoutOrientation.Vertical);
        }

        protected override void SetupListViewHeader()
        {
            ListPageLayout.Children.Add(SearchBar);
        }

        protected override void OnIntentSet()
        {
            // The two checks are independent, so only Announcements or Workouts changes the title
            // and placeholder.
            if(Intent.ShowFor == ShowForEnum.Announcements)
            {
                Title = Localization.AnnouncementCategoriesPage.Title;
                SearchBar.Placeholder = Localization.AnnouncementCategoriesPage.SearchPlaceholder;
            }

            if(Intent.ShowFor == ShowForEnum.Workouts)
            {
                Title = Localization.WorkoutCategoriesPage.Title;
                SearchBar.Placeholder = Localization.WorkoutCategoriesPage.SearchPlaceholder;
            }
        }

        protected override async Task OnItemTapped(object item)
        {
            // The item is cast to Lookup, so every list item must be a Lookup. With ShowFor None
            // no case matches and the tap is ignored.
            switch(Intent.ShowFor)
            {
                case ShowForEnum.Workouts:
                    await NavigationService.NavigateToAsync<Lookup, WorkoutCategoriesPage>((Lookup)item);
                    break;
                case ShowForEnum.Announcements:
                    await NavigationService.NavigateToAsync<Lookup, AnnouncementCategoriesPage>((Lookup)item);
                    break;
            }
        }

        protected override async Task LoadPageAsync()
        {
            var response = await new Api.Controllers.Clubs.ContentProviderClubsController().LookupAsync();

            // On a failed response ContentProviders keeps its previous value, which is null before
            // the first successful load.
            if(response.IsSuccessStatusCode)
            {
                ContentProviders = response.Data.Data;
            }
        }

        protected override void SetItemSource()
        {
            ItemsSource = DoLocalFiltering();
        }

        /// <summary>
        /// Returns the loaded list unchanged, so subclasses can override it to narrow what
        /// SetItemSource shows.
        /// </summary>
        protected virtual List<Lookup> DoLocalFiltering()
        {
            return ContentProviders;
        }

        protected override void SetupBottomBar()
        {
            // The footer is optional. It is added at column 0, row 2 of the layout only when an
            // implementation is registered.
            if(Resolver.IsRegistered<IContentProvidersPageFooter>())
            {
                ListPageLayout.Children.Add(Resolver.Resolve<IContentProvidersPageFooter>() as View, 0, 2);
            }
        }

    }
}
