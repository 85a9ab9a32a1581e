/*
 * Lists the trainers who have a free slot for the service, location and time window of a chosen
 * time slot. The caller sets TimeSlot. LoadPageAsync asks AppointmentsController for matching
 * slots for the linked client and keeps them in TimeSlots. The list shows each distinct trainer
 * once. Tapping a trainer opens BookingTrainerPage for that trainer's activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Pages;
using Member.Base.CollectionItems;
using Member.Base.Views.BottomToolbars;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Api.Models.Appointments.TimeSlots;
using Xamarin.Forms;
using Index = Member.Base.Api.Models.Serialize.TimeSlot.Index;
using TrainerIndex = Member.Base.Api.Models.Serialize.Trainer.Index;

namespace Member.Base.Pages.Trainers
{
    [Provides(typeof(BookingTrainersPage))]
    public class BookingTrainersPage :
        AsyncBaseListViewPageWithIntent<EmptyIntent, CollectionTrainerCell>
    {
        public Index TimeSlot { get; set; }
        public List<Index> TimeSlots { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();
            
            SearchBar.Placeholder = Localization.TrainersPage.SearchPlaceholder;
        }

        protected override void SetupBottomBar()
        {
            // ReloadContent is passed as the linked-clients callback, so switching client reloads
            // the list.
            BottomToolbar = new RollersBottomToolbar().WithLocations(true)
                .WithLinkedClients(ReloadContent);
        }

        protected override async Task OnItemTapped(object item)
        {
            if (item is TrainerIndex model)
            {
                await NavigationService.NavigateToAsync<BookingTrainerPage>(page =>
                {
                    page.ModelId = model.Id;
                    page.TimeSlot = TimeSlot;
                    // page.TimeSlot is this page's own TimeSlot object, so this assignment also
                    // changes TrainerActivity here. First throws if no loaded slot has both the
                    // tapped trainer and the current service.
                    page.TimeSlot.TrainerActivity = TimeSlots.First(x => x.TrainerActivity.Trainer.Id == model.Id && 
                        x.TrainerActivity.Service.Id == TimeSlot.TrainerActivity.Service.Id).TrainerActivity;
                }, true);
            }
        }

        protected override void SetupListViewHeader()
        {
            ListPageLayout.Children.Add(SearchBar);
        }

        protected override async Task LoadPageAsync()
        {
            var request = new Request
            {
                ServiceId = TimeSlot.TrainerActivity.Service.Id,
                LocationId = TimeSlot.TrainerActivity.Location.Id,
                Since = TimeSlot.Since,
                Till = TimeSlot.Till,
                ClientId = RuntimeSettings.LinkedClient.Id,
            };
            
            var result = await new AppointmentsController().TimeSlotsAsync(request);
            if (result.IsSuccessStatusCode)
            {
                TimeSlots = result.Data.TimeSlots;
                // Deduplicates trainers by Id and keeps the first one. For example, slots for
                // trainers 5, 5 and 7 give two items, 5 then 7. A null TimeSlots yields a null
                // ItemsSource.
                ItemsSource = TimeSlots?.Select(x => x.TrainerActivity.Trainer).GroupBy(trainer => trainer.Id).Select(group => group.FirstOrDefault());
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // Reloads on every appearance, so returning from a booking attempt refreshes
            // availability.
            ReloadContent();
        }
    }
}
