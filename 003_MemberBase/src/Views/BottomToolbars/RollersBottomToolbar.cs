/*
 * Adds fluent builder methods to the platform rollers toolbar. Each method registers a creator in
 * EntryCreators that builds one RollerEntryItem, then returns the toolbar for chaining. The
 * creators read booking manager state and the given getters when they are invoked, and they fix
 * SortPosition from 0 for locations to 4 for linked clients. Location and linked client entries
 * carry their own item list and write the choice back to the booking manager. The other entries
 * show a label and leave selection to the supplied command.
 */
using App.Platform.Controls;
using App.Platform.Controls.BottomToolbars;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Services.SettingsService;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using LocationIndex = Brasalia.Core.Api.Models.Serialize.Location.Index;
using ClientIndex = Brasalia.Core.Api.Models.Serialize.Client.Index;
using TrainerIndex = Member.Base.Api.Models.Serialize.Trainer.Index;

namespace Member.Base.Views.BottomToolbars
{
    public class RollersBottomToolbar : App.Platform.Controls.BottomToolbars.RollersBottomToolbar
    {
        public RollersBottomToolbar WithLocations(bool isLocked = false, Action onUpdate = null, Func<LocationIndex, string> labelSelector = null, LayoutOptions? layoutOptions = null, bool isAllClubsAllowed = false)
        {
            EntryCreators.Add(() =>
            {
                var bookingManager = Resolver.Resolve<IBookingManager>();

                // A virtual location forces a locked entry and resets the location to
                // NullLocation. Because isLocked is a captured parameter, later runs of this
                // creator also stay locked.
                if (bookingManager.VirtualLocation != null)
                {
                    isLocked = true;
                    bookingManager.Location = bookingManager.NullLocation;
                }
                else if (!isAllClubsAllowed && bookingManager.Location == bookingManager.NullLocation)
                {
                    // Without the all clubs option, NullLocation is replaced by the default or
                    // home club.
                    bookingManager.Location = bookingManager.DefaultOrHomeClub;
                }

                var vm = new RollerEntryItem<LocationIndex>
                {
                    SortPosition = 0,
                    SelectedValue = bookingManager.Location,
                    SetLabelSelector = labelSelector ?? ((v) => v?.GetLocationCode()),
                    LayoutOptions = layoutOptions
                };

                // A locked entry gets no item list and no update action, so it only shows the
                // label of the selected location.
                if (!isLocked)
                {
                    var locs = new System.Collections.Generic.List<LocationIndex>();

                    if (bookingManager.Locations != null)
                        locs.AddRange(bookingManager.Locations);

                    // Example: three locations with isAllClubsAllowed give four items, with
                    // NullLocation first. A single location never gets the all clubs item.
                    if (locs.Count > 1 & isAllClubsAllowed)
                        locs.Insert(0, bookingManager.NullLocation);

                    // Null items are dropped here, including NullLocation if it is null.
                    vm.SetItemsSource = locs.Where(x => x != null).ToList();
                    vm.SetNameSelector = (v) => v?.Name;
                    vm.NameSelectorBinding = "Name";
                    vm.SetUpadateAction = (v) =>
                    {
                        // Only the first selected value is used, and an empty selection assigns
                        // the default value.
                        bookingManager.Location = v.FirstOrDefault();
                        onUpdate?.Invoke();
                    };
                }

                return vm;
            });

            return this;
        }

        public RollersBottomToolbar WithTrainers(ICommand command, Func<TrainerIndex> getTrainer)
        {
            EntryCreators.Add(() =>
            {
                var vm = new RollerEntryItem<TrainerIndex>
                {
                    SortPosition = 1,
                    SelectedValue = getTrainer(),
                    SetLabelSelector = (v) => v?.Initials ?? Resolver.Resolve<Localization>().SchedulePage.AllInst,
                    Command = command
                };

                return vm;
            });

            return this;
        }

        public RollersBottomToolbar WithServices(ICommand command, Func<Member.Base.Api.Models.Serialize.Service.Index> getService)
        {
            EntryCreators.Add(() =>
            {
                var vm = new RollerEntryItem<Member.Base.Api.Models.Serialize.Service.Index>
                {
                    SortPosition = 2,
                    SelectedValue = getService(),
                    SetLabelSelector = (v) => v?.ShortName ?? Resolver.Resolve<Localization>().SchedulePage.AllTypes,
                    Command = command
                };

                return vm;
            });

            return this;
        }

        public RollersBottomToolbar WithActivityCategories(ICommand command, Func<Member.Base.Api.Models.Serialize.ActivityCategory.Index> getActivityCategory)
        {
            EntryCreators.Add(() =>
            {
                var vm = new RollerEntryItem<Member.Base.Api.Models.Serialize.ActivityCategory.Index>
                {
                    SortPosition = 3,
                    SelectedValue = getActivityCategory(),
                    SetLabelSelector = (v) => v?.ShortName ?? Resolver.Resolve<Localization>().SchedulePage.AllTypes,
                    Command = command
                };

                return vm;
            });

            return this;
        }

        public RollersBottomToolbar WithLinkedClients(Action onUpdate = null)
        {
            // The booking manager is resolved once at registration, but LinkedClient and
            // LinkedClients are read on each run of the creator.
            var bookingManager = Resolver.Resolve<IBookingManager>();
            EntryCreators.Add(() =>
            {
                var vm = new RollerEntryItem<ClientIndex>
                {
                    SortPosition = 4,
                    SelectedValue = bookingManager.LinkedClient,
                    SetItemsSource = bookingManager.LinkedClients,
                    SetNameSelector = (v) => v?.Name,
                    NameSelectorBinding = "Name",
                    SetLabelSelector = (v) => v?.GetInitials(),
                    SetUpadateAction = (v) =>
                    {
                        bookingManager.LinkedClient = v.FirstOrDefault();
                        onUpdate?.Invoke();
                    },
                };

                return vm;
            });

            return this;
        }
    }
}
