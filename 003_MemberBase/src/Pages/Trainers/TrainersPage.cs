/*
 * Lists trainers sorted by name and opens a trainer's detail page on tap. The request is built
 * from the search text, the optional tag and runtime settings for linked client, location and
 * current service category. When redirection is on and exactly one trainer comes back, the page
 * goes straight to that trainer, pushing when the navigation stack holds one page and switching
 * otherwise, and still fills its own list. The bottom toolbar gets ReloadContent as its callback
 * for locations and linked clients.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Api;
using App.Platform.Ioc;
using App.Platform.Pages;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Serialize.Trainer;
using Member.Base.Api.Models.Trainers.Index;
using Member.Base.CollectionItems;
using Member.Base.Utils;
using Member.Base.Views.BottomToolbars;
using Xamarin.Forms;
using Tag = Brasalia.Core.Api.Models.Serialize.Tag.Index;
using Index = Member.Base.Api.Models.Serialize.Trainer.Index;

namespace Member.Base.Pages.Trainers
{
    [Provides(typeof(TrainersPage))]
    public class TrainersPage : AsyncBaseListViewPageWithIntent<EmptyIntent, CollectionTrainerCell, Request>
    {
        public Tag Tag { get; set; }

        /// <summary>
        /// Static, so a change applies to every trainer list until it is set again; it decides
        /// whether a single result opens that trainer directly.
        /// </summary>
        public static bool ShouldRedirectIfSingle { get; set; } = true;

        protected override void SetupControls()
        {
            base.SetupControls();
            SearchBar.Placeholder = Localization.TrainersPage.SearchPlaceholder;
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();
            // Uses the current service category's member-app name as the title, falling back to
            // the localized default when there is no category or that name is null.
            Title = RuntimeSettings.CurrentServiceCategory?.NameInMemberApp ?? Localization.TrainersPage.Title;
        }

        protected override void SetupBottomBar()
        {
            BottomToolbar = new RollersBottomToolbar().WithLocations(false, ReloadContent).WithLinkedClients(ReloadContent);
        }

        protected override async Task OnItemTapped(object item)
        {
            if (item is Index trainer)
            {
                await NavigationService
                    .NavigateToAsync<TrainerPage>(page =>
                    {
                        page.ModelIndex = trainer;
                        page.ModelId = trainer.Id;
                    }, true);
            }
        }

        protected override void SetupListViewHeader()
        {
            ListPageLayout.Children.Add(SearchBar);
        }

        protected override async Task LoadPageAsync()
        {
            var request = PrepareRequest();
            var result = await new TrainersController()
                .IndexAsync(request, GenerateCts());

            // A failed request leaves ItemsSource unchanged.
            if (result.IsSuccessStatusCode)
            {
                if (ShouldRedirectIfSingle && result.Data.Trainers.Count == 1)
                {
                    // Fills the detail page from the first trainer, which is the only one because
                    // the count is exactly one.
                    void Action(TrainerPage page)
                    {
                        var trainer = result.Data.Trainers.First();
                        page.ModelId = trainer.Id;
                        page.ModelIndex = trainer;
                    }

                    // A stack holding exactly one page takes the push; deeper stacks use
                    // SwitchToAsync instead.
                    if (NavigationService.MainNavigation.NavigationStack.Count == 1)
                        await NavigationService.NavigateToAsync<TrainerPage>(Action, true);
                    else
                        await NavigationService.SwitchToAsync<TrainerPage>(Action);
                }

                // Runs after a redirect too, so the list is filled when the user comes back; names
                // are ordered with the default string comparison.
                ItemsSource = result.Data.Trainers?.OrderBy(x => x.Name)
                    .ToList();
            }
        }

        /// <summary>
        /// Each optional setting is handed to RequestHelper whether or not it is present, search
        /// text goes in as the full-text filter, and the disabled filter is always sent as false.
        /// </summary>
        protected override Request PrepareRequest()
        {
            return new()
            {
                ClientId = RuntimeSettings.LinkedClient?.Id,
                UnifiedFilters = new Request.UnifiedFiltersHash
                {
                    Fulltext = SearchBar.Text,
                    TrainerActivityLocationIds = RequestHelper.NullOrValue(RuntimeSettings.Location?.Id),
                    Disabled = false,
                    ServiceCategoryId = RequestHelper.NullOrArray(RuntimeSettings.CurrentServiceCategory?.Id),
                    TagIds = RequestHelper.NullOrArray(Tag?.Id)
                }
            };
        }
    }
}
