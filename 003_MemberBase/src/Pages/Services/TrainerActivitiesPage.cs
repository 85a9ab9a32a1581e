/*
 * Lists trainer activities sorted by service title, optionally limited to one Trainer, with a
 * search bar header, a star filter and a bottom toolbar whose location and linked-client choices
 * reload the list. Tapping a one-person activity opens its timeslots. Any other activity opens the
 * club schedule filtered by its service and trainer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Api;
using App.Platform.Ioc;
using App.Platform.Pages;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Models;
using Member.Base.Api.Models.Serialize.Trainer;
using Member.Base.Api.Models.Serialize.TrainerActivity;
using Member.Base.Api.Models.TrainerActivities.Index;
using Member.Base.CollectionItems;
using Member.Base.Pages.Schedule;
using Member.Base.Views.BottomToolbars;
using Request = Member.Base.Api.Models.TrainerActivities.Index.Request;
using Index = Member.Base.Api.Models.Serialize.TrainerActivity.Index;

namespace Member.Base.Pages.Services
{
    [Provides(typeof(TrainerActivitiesPage))]
    public class TrainerActivitiesPage : AsyncBaseListViewPageWithIntent<EmptyIntent, CollectionTrainerActivityItem, Request>
    {
        /// <summary>
        /// This is passed to the controller as the second argument of IndexAsync and defaults to
        /// true.
        /// </summary>
        protected bool ShowNonBookable { get; set; } = true;
        protected override bool EnableStarButton => true;
        public Show Trainer { get; set; }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            Title = Localization.TrainerActivitiesPage.Title;
            SearchBar.Placeholder = Localization.TrainerActivitiesPage.SearchPlaceholder;
            base.SetupLayout();
        }

        protected override void SetupBottomBar()
        {
            BottomToolbar = new RollersBottomToolbar().WithLocations().WithLinkedClients(ReloadContent);
        }

        protected override async Task OnItemTapped(object item)
        {
            var trainerActivity = item as Index;

            // A group size of 1 means individual booking, so the user picks a timeslot directly.
            if (trainerActivity.Service.GroupSize == 1)
            {
                await NavigationService.NavigateToAsync<TimeslotsPage>(page =>
                {
                    page.TrainerActivity = trainerActivity;
                });
            }
            else
            {
                // The keys use the array query-parameter form and are handed to the schedule page
                // as app link parameters.
                var scheduleParams = new Dictionary<string, string>()
                {
                    {"service_ids[]", trainerActivity.Service.Id.ToString() },
                    {"trainer_ids[]", trainerActivity.Trainer.Id.ToString() }
                };

                await NavigationService.NavigateToAsync<ClubSchedulePage>(page =>
                {
                    page.AppLinksParameters = scheduleParams;
                });
            }
        }

        protected override void SetupListViewHeader()
        {
            ListPageLayout.Children.Add(SearchBar);
        }
        /// <summary>
        /// A null Trainer leaves the trainer filter empty, and Starred follows the star button
        /// state.
        /// </summary>
        protected override Request PrepareRequest()
        {
            return new Request
            {
                UnifiedFilters = new Request.UnifiedFiltersHash
                {
                    TrainerId = Trainer?.Id,
                    LocationId = RequestHelper.NullOrValue(RuntimeSettings.Location.Id),
                    ServiceCategoryId = RuntimeSettings.CurrentServiceCategory?.Id,
                    Starred = ShowStarred
                }
            };
        }

        protected override async Task LoadPageAsync()
        {
            var result = await new TrainerActivitiesController().IndexAsync(PrepareRequest(), ShowNonBookable);

            // When the response has no data, ItemsSource becomes null rather than an empty list.
            ItemsSource = result.Data?.TrainerActivities?.OrderBy(x => x.Service.ServiceTitle).ToList();
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();

            // For a given trainer, the title is replaced with one built from the trainer's first
            // name.
            if(Trainer != null)
            {
                Title = string.Format(Localization.TrainerActivitiesPage.PersonalTitle, Trainer.FirstName);
            }
        }
    }
}
