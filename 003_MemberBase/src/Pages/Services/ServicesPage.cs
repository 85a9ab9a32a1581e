/*
 * A searchable list of services, filtered by the current service category and location, an
 * optional activity category and the starred toggle, and sorted by name. PrepareRequest builds the
 * filter that LoadPageAsync sends. The bottom toolbar's location and linked-client controls
 * trigger a reload. Tapping a service opens ServicePage for its id.
 */
using System;
using System.Threading.Tasks;
using App.Platform.Api;
using App.Platform.Controls.BottomToolbars;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.ViewModels;
using App.Platform.ViewModels.Base;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Models.Serialize.ActivityCategory;
using Brasalia.Core.Api.Models.Serialize.Location;
using Member.Base.Api.Models.Serialize.Service;
using Member.Base.Api.Models.Services.Index;
using Member.Base.CollectionItems;
using Member.Base.Views.BottomToolbars;
using Xamarin.Essentials;
using Xamarin.Forms;
using RollersBottomToolbar = Member.Base.Views.BottomToolbars.RollersBottomToolbar;

namespace Member.Base.Pages.Services
{
    [Provides(typeof(ServicesPage))]
    public class ServicesPage : AsyncBaseListViewPageWithIntent<EmptyIntent, CollectionServiceItem, Request>
    {
        /// <summary>
        /// When this is set, results are limited to that activity category. When it is null, the
        /// filter is omitted.
        /// </summary>
        public Api.Models.Serialize.ActivityCategory.Index ActivityCategory { get; set; }
        protected override bool EnableStarButton => true;

        protected override void SetupControls()
        {
            base.SetupControls();

            SearchBar.Placeholder = Localization.ServicesPage.SearchPlaceholder;
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();
            // The title falls back to the generic localized title when no service category is
            // selected.
            Title = RuntimeSettings.CurrentServiceCategory?.NameInMemberApp ?? Localization.ServicesPage.Title;
        }

        protected override void SetupBottomBar()
        {
            // Changing the location or linked clients reloads the content, so PrepareRequest picks
            // up the new RuntimeSettings values.
            BottomToolbar = new RollersBottomToolbar().WithLocations(onUpdate: ReloadContent)
                                                      .WithLinkedClients(() => ReloadContent());
        }

        /// <summary>
        /// Only the search bar is placed above the list.
        /// </summary>
        protected override void SetupListViewHeader()
        {
            ListPageLayout.Children.Add(SearchBar);
        }

        protected override async Task OnItemTapped(object item)
        {
            // Only service index models are handled. Any other tapped object is ignored.
            if (item is Api.Models.Serialize.Service.Index service)
            {
                // ServicePage loads its own data, so only the id is passed.
                await NavigationService.NavigateToAsync<ServicePage>(page =>
                {
                    page.ModelId = service.Id;
                }, true);
            }
        }
        
        protected override async Task LoadPageAsync()
        {
            var request = PrepareRequest();
            var response = await new ServicesController().IndexAsync(request);
            ItemsSource = response.Data?.Services;
        }
        
        protected override Request PrepareRequest()
        {
            return new Request
            {
                UnifiedFilters = new Request.UnifiedFiltersHash
                {
                    Starred = ShowStarred,
                    ActivityCategoryId = ActivityCategory?.Id,
                    ServiceCategoryId = RuntimeSettings.CurrentServiceCategory?.Id,
                    Fulltext = SearchBar.Text,
                    LocationId = RequestHelper.NullOrValue(RuntimeSettings.Location.Id)
                },
                UnifiedSorting = new Request.UnifiedSortingHash
                {
                    Name = true
                }
            };
        }
    }
}
