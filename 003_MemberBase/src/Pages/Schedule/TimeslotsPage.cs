/*
 * Shows the bookable time slots for the seven days starting at the day picked in the period view,
 * grouped under start-time headers, for either a trainer activity or a service. The setup hooks
 * build the period view and a separator, add them above the list, and reload the content when the
 * week or the linked client changes. LoadPageAsync fills TimeSlots, and SetItemSource then groups
 * it for the list. For a service, overlapping slots are merged into continuous ranges, and tapping
 * a slot opens the booking page with that slot.
 */
using App.Platform.Api;
using App.Platform.Controls.BottomToolbars;
using App.Platform.Controls.Schedule;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Utils;
using App.Platform.ViewModels.Base;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Api.Models.Appointments.TimeSlots;
using Member.Base.CollectionItems;
using Member.Base.Views.BottomToolbars;
using RollersBottomToolbar = Member.Base.Views.BottomToolbars.RollersBottomToolbar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Member.Base.Pages.Schedule
{
    [Provides(typeof(TimeslotsPage))]
    public class TimeslotsPage : AsyncBaseListViewPageWithIntent<EmptyIntent, CollectionTimeslotItem>
    {
        /// <summary>
        /// Set to true because SetItemSource hands the list groups keyed by formatted start time
        /// rather than a flat list.
        /// </summary>
        protected override bool IsGroupedCollection => true;

        protected List<Api.Models.Serialize.TimeSlot.Index> TimeSlots { get; set; }

        /// <summary>
        /// When both are set, TrainerActivity wins here and in LoadPageAsync; when neither is set,
        /// the title is kept and TimeSlots stays null.
        /// </summary>
        public Api.Models.Serialize.TrainerActivity.Index TrainerActivity { get; set; }
        
        public Api.Models.Serialize.Service.Show Service { get; set; }

        protected PeriodView PeriodView { get; set; }

        protected BoxView TopBarSeparator { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();
            
            PeriodView = new PeriodView();

            // The week argument is ignored because LoadPageAsync reads PeriodView.Day itself.
            PeriodView.OnDateChanged += week =>
              {
                  ReloadContent();
              };

            TopBarSeparator = new BoxView();
            TopBarSeparator.SetStyleClass("HorizontalLineMain");
            TopBarSeparator.HeightRequest = 2;
        }

        protected override void SetupBottomBar()
        {
            BottomToolbar = new RollersBottomToolbar()
                .WithLinkedClients(ReloadContent);
        }

        protected override async Task OnItemTapped(object item)
        {
            var model = item.GetModelFromObject<Api.Models.Serialize.TimeSlot.Index>();
            // Tapped items that don't carry a time slot model do nothing.
            if (model != null)
            {
                await NavigationService.NavigateToAsync<Api.Models.Serialize.TimeSlot.Index, BookTimeslotPage>(delegate {}, model, true);
            }
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            ListPageLayout.Children.Add(PeriodView);
            ListPageLayout.Children.Add(TopBarSeparator);
        }

        protected override void SetupEmptyView()
        {
            base.SetupEmptyView();
            NothingToShowView.Label.Text = Localization.SchedulePage.NoOccurrencesText;
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();

            if (TrainerActivity != null)
            {
                Title = TrainerActivity.Service.ServiceTitle;
            }
            else if (Service != null)
            {
                Title = Service.ServiceTitle;
            }
        }

        protected override async Task LoadPageAsync()
        {
            // Both bounds are midnight dates, so a day of Monday 14:00 gives Monday 00:00 through
            // the next Monday 00:00.
            var since = PeriodView.Day.Date;
            var till = PeriodView.Day.AddDays(7).Date;

            // Cleared before any await, so a load that throws or has neither source leaves an
            // empty list rather than the previous week's slots.
            TimeSlots = null;

            if (TrainerActivity != null)
            {
                var request = new Request
                {
                    TrainerActivityId = TrainerActivity.Id,
                    Since = since,
                    Till = till,
                    ClientId = RuntimeSettings.LinkedClient.Id
                };
                var response = await new AppointmentsController().TimeSlotsAsync(request);

                // Slots from the trainer activity path are used in the order returned, without
                // merging.
                TimeSlots = response.Data.TimeSlots;
            }
            else
            {
                if (Service != null)
                {
                    var request = new Request
                    {
                        ServiceId = Service.Id,
                        LocationId = RequestHelper.NullOrValue(RuntimeSettings.Location.Id),
                        Since = since,
                        Till = till,
                        ClientId = RuntimeSettings.LinkedClient.Id
                    };
                    var response = await new AppointmentsController().TimeSlotsAsync(request);

                    // Sorting by start is required because the loop below compares each slot only
                    // with the last range it kept.
                    var orderedSlots = response?.Data.TimeSlots?.OrderBy(x => x.Since);

                    if (orderedSlots != null)
                    {
                        TimeSlots = new List<Api.Models.Serialize.TimeSlot.Index>();
                        Api.Models.Serialize.TimeSlot.Index last = null;

                        foreach (var slot in orderedSlots)
                        {
                            // A new range starts only when the previous one ends strictly before
                            // this slot begins, so touching slots join. For example, 9:00–10:00,
                            // 9:30–11:00, 11:00–12:00 and 12:30–13:00 become 9:00–12:00 and
                            // 12:30–13:00.
                            if (last == null || last.Till < slot.Since)
                            {
                                // The merged slot is built from the page's Service and the current
                                // location, not from the API slot, so the booking page receives
                                // this data.
                                last = new Api.Models.Serialize.TimeSlot.Index
                                {
                                    Since = slot.Since,
                                    Till = slot.Till,

                                    TrainerActivity = new Api.Models.Serialize.TrainerActivity.Index
                                    {
                                        Service = new Api.Models.Serialize.Service.Index
                                        {
                                            Id = Service.Id,
                                            ServiceTitle = Service.ServiceTitle,
                                            DurationInHours = Service.DurationInHours,
                                            DurationInMinutes = Service.DurationInMinutes
                                        },
                                        Location = RuntimeSettings.Location
                                    }
                                };

                                TimeSlots.Add(last);
                            }
                            else if (slot.Till > last.Till)
                            {
                                // The end moves only forward, so a slot lying inside the current
                                // range leaves it unchanged.
                                last.Till = slot.Till;
                            }
                        }
                    }
                }
            }
        }

        protected override void SetItemSource()
        {
            // A null TimeSlots gives a null source. Slots whose start times format to the same
            // header text share one group.
            ItemsSource = TimeSlots?.GroupCollection(item => item.Since.ToClubTimeString(Localization.TimeFormats.ScheduleHeaderFormat));
        }

    }
}
