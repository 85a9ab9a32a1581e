/*
 * Shows the preferences page: switches for the global notification settings, a switch per linked
 * client for email redirection, a default location picker, a delete-account command when a
 * positive club id is configured and, on iOS, a calendar subscription button. LoadPageAsync
 * fetches the personal settings set and fills the stack layout that SetupLayout built around the
 * controls from SetupControls. Toggling a notification switch restarts a two second timer whose
 * callback posts the whole settings set. Linked-client switches reuse
 * SettingsPermissionsPage.Item, which posts on its own after a pause. Picking a location updates
 * the profile and refreshes the runtime location.
 */
using Brasalia.Core.Api;
using Member.Base.Api.Controllers.Settings;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.NotificationSettingsSet.Personal;
using Member.Base.Api.Models.NotificationSettingsSet.Update;
using Member.Base.Api.Models.Serialize.NotificationSetting;
using Member.Base.Api.Models.Serialize.NotificationSettingsSet;
using Brasalia.Core.Api.Models.Serialize.Profile;
using Member.Base.Popups;
using App.Platform;
using App.Platform.Api.Controllers.Stats;
using App.Platform.CollectionItems;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Exceptions;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Services;
using App.Platform.Services.AppLinkService;
using App.Platform.Services.LauncherService;
using App.Platform.Services.PreferenceService;
using App.Platform.Services.PushNotificationService;
using App.Platform.Services.SettingsService;
using App.Platform.Utils;
using Brasalia.Core.Api.Models.Serialize.Client;
using Brasalia.Core.Api.Models.Serialize.Location;
using Brasalia.Core.Api.Models.Serialize.Profile;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using static Member.Base.Popups.DeleteAccountPopup;
using static Brasalia.Core.Api.Models.Stats.Create.Request.TickHash;

namespace Member.Base.Pages.Settings
{
    [Provides(typeof(SettingsPreferencesPage))]
    public class SettingsPreferencesPage : AsyncContentPageWithIntent<EmptyIntent>
    {
        private StackLayout _pageLayout;
        /// <summary>
        /// Created in SetupControls and added to the page in SetupLayout, so SetupControls must
        /// have run first.
        /// </summary>
        private LoadingStackLayout _bottomLayout;
        /// <summary>
        /// Debounce timer for notification switch changes; replaced on every accepted change.
        /// </summary>
        private MasterTimer _prefsTimer;
        /// <summary>
        /// The push-notification setting that OnUpdatePrefs checks to decide whether to record a
        /// disabled-push event; it stays null if no key matches.
        /// </summary>
        private Api.Models.Serialize.NotificationSetting.Index _pushNotificationSet;

        protected Api.Models.Serialize.NotificationSettingsSet.Index NotificationsSet { get; set; }

        public static bool IsAvailable { get; set; } = true;

        public SettingsPreferencesPage() { }

        protected override void SetupControls()
        {
            base.SetupControls();

            this.Title = this.Localization.SettingsPage.Preferences.ToUpper();

            var subscribeCalendarButton = new Button
            {
                StyleClass = new[] { "BottomButtonStackButton" },
                Text = Localization.SettingsPreferencesPage.SubscribeCalendar.ToUpper()
            };

            // The button exists on every platform but is only visible on iOS.
            _bottomLayout = new LoadingStackLayout()
            {
                IsVisible = Device.RuntimePlatform == Device.iOS,
                StyleClass = new[] { "CalendarLoadingLayout" },
                Children = { subscribeCalendarButton }
            };

            subscribeCalendarButton.Command = new AsyncCommand(() => _bottomLayout.WaitFor(OnCalendarClicked()));
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            _pageLayout = new StackLayout();
            NavigableElementHelper.SetStyleClass(_pageLayout, "PageLayout");
            _pageLayout.Children.Add(_bottomLayout);
            Content = _pageLayout;
        }

        protected override async Task LoadPageAsync()
        {
            // If this request fails, nothing is added and only the bottom layout remains.
            var response = await new NotificationSettingsSetsController().PersonalAsync(null);
            if (response.IsSuccessStatusCode)
            {
                NotificationsSet = response.Data.NotificationSettingsSet;

                var notificationSets = FilterVisibleSettings(NotificationsSet.NotificationSettings);
                // Uses Contains rather than equality, so any key holding this text matches and the
                // first one wins.
                _pushNotificationSet = notificationSets.FirstOrDefault(x => x.Key.Contains("global_notifications_by_pushes_enabled"));   
                
                // When the lead client controls global notifications, that switch is greyed out
                // and labelled with the lead client's name instead.
                if (NotificationsSet.GlobalNotificationsEnabledByLeadClient == true) 
                {
                    var globalNotifSet = notificationSets.FirstOrDefault(x => x.Key == "global_notifications_enabled");
                    if (globalNotifSet != null)
                    {
                        globalNotifSet.IsAvailable = false;
                        globalNotifSet.DisabledText = this.Localization.SettingsPreferencesPage.RedirectedTo + NotificationsSet.LeadClientName;
                    }
                }

                var allItems = new List<object>(notificationSets);
                var tokenFactory = Item.BuildTokeSourceFactory();
                // Linked-client items take the profile's lists by reference and share one token
                // factory, so their toggles debounce together.
                var profile = BasePreferences.CurrentUserProfile;
                foreach (var childClient in profile.LinkedClients)
                {
                    // A null name gives just the suffix, since null concatenates as empty. The
                    // overridden ControlList makes this switch add or remove the client id in
                    // EmailRedirectionFor rather than BookFor.
                    var item = new Item(childClient.Name?.Trim() + this.Localization.SettingsPreferencesPage.LinkedClientEmails, profile.Id, childClient.Id, profile.HashedPermissions.BookFor, profile.HashedPermissions.EmailRedirectionFor, tokenFactory);
                    allItems.Add(item);
                }

                // Every cell below is inserted at index 0, which reverses order again. For
                // settings S1, S2 and client C1, the reversed list [C1, S2, S1] yields children
                // [S1, S2, C1, location, delete, bottom].
                allItems.Reverse();

                var defaultLocationItem = new CollectionSelectOptionItem(null, null)
                {
                    TitlePropertyName = nameof(Brasalia.Core.Api.Models.Serialize.Location.Index.Name),
                    ValuePropertyName = nameof(Brasalia.Core.Api.Models.Serialize.Location.Index.Id),
                    PageTitle = Localization.SettingsPreferencesPage.DefaultLocation,
                    OptionList = RuntimeSettings.Locations,
                    SelectedOption = RuntimeSettings.DefaultOrHomeClub?.Id,
                    Label = this.Localization.SettingsPreferencesPage.DefaultLocation,
                    Value = RuntimeSettings.DefaultOrHomeClub?.GetLocationCode(),
                    Changed = new AsyncCommand<long>(SelectedDefaultLocationHandler)
                };

                var deleteAccountItem = new CollectionCommandItem
                {
                    Label = Localization.SettingsPreferencesPage.DeleteMyAccount,
                    Command = new AsyncCommand(async () =>
                    {
                        var popupResponse = await this.DialogService.PushPopup<DeleteAccountPopup>(null);

                        // Results other than these two show nothing.
                        if (popupResponse.Result == AccountDeletionResponse.Deleted)
                        {
                            await this.DialogService.PushConfirmationPopup(this.Localization.DeleteAccountPopup.SuccessAlert);
                            Resolver.Resolve<IUserConfigService>().LogOut();
                        }
                        else if (popupResponse.Result == AccountDeletionResponse.RenvatecError)
                        {
                            await this.DialogService.PushConfirmationPopup(this.Localization.DeleteAccountPopup.FailureAlert);
                        }
                    })
                };
                NavigableElementHelper.SetStyleClass(deleteAccountItem.TitleLabel, "DeleteAccountLabel");
                deleteAccountItem.ArrowImage.IsVisible = false;

                var conf = Resolver.Resolve<IConfiguration>();
                // The delete item is only offered when a positive club id is configured.
                if (conf.ClubId > 0)
                {
                    _pageLayout.Children.Insert(0, deleteAccountItem);
                }

                // Inserted after the delete item so that it sits above it.
                _pageLayout.Children.Insert(0, defaultLocationItem);

                foreach (var item in allItems)
                {
                    var cell = new CollectionSwitchItem { BindingContext = item };
                    // Binding paths are plain names resolved on each BindingContext, which is
                    // either a notification setting or an Item; Item exposes Name for this
                    // purpose.
                    cell.SetBindings(nameof(Item.Name), nameof(Item.IsEnabled), "IsAvailable", "DisabledText");
                    // Items save themselves through their IsEnabled setter, so this handler only
                    // acts on notification settings.
                    cell.Changed = new Command<object>(OnItemPreferenceChange);
                    _pageLayout.Children.Insert(0, cell);
                }
            }
        }

        private void OnItemPreferenceChange(object obj)
        {
            // Objects that are not notification settings fall through with no effect.
            var setting = obj as Api.Models.Serialize.NotificationSetting.Index;
            if (setting != null)
                if (NotificationsSet.NotificationSettings.Where(x => x.Key.StartsWith("global_notifications", StringComparison.InvariantCulture)).All(x => !x.IsEnabled))
                {
                    setting.IsEnabled = true;
                    DialogService.PushConfirmationPopup(
                        "Alert",
                        GlobalConfig.ToUpperPopUpIfConfigured(this.Localization.Notifications.OneMustBeOn),
                        this.Localization.OccurrencePage.Ok);

                }
                else
                {
                    // Disposing the previous timer before starting a new one means that, in a
                    // burst of changes, only the latest leads to OnUpdatePrefs.
                    _prefsTimer?.Dispose();
                    _prefsTimer = new MasterTimer(t => OnUpdatePrefs(), 2000, Timeout.Infinite);
                }
        }

        private async Task OnUpdatePrefs()
        {
            // When pushes are switched off, the latest push notification is recorded before the
            // settings are saved.
            if (!_pushNotificationSet.IsEnabled) {
                var notifications = await Resolver.Resolve<IPushNotificationService>().Notifications();

                var savedNotification = Resolver.Resolve<IPreferencesService>().Get<AppLinkData>(AppPrefs.LAST_PUSH_NOTIFICATION);
                // Takes the newest notification dated after the saved one, falling back to the
                // saved one. With no saved notification, the comparison with a null date is false
                // for every entry, so the result stays null and nothing is stored or tracked.
                var lastNotification = notifications.OrderByDescending(x => x.Date).FirstOrDefault(x => x.Date > savedNotification?.Date) ?? savedNotification;

                if (lastNotification != null) {
                    Resolver.Resolve<IPreferencesService>().Save(AppPrefs.LAST_PUSH_NOTIFICATION, lastNotification);
                    // Only notifications from the last 24 hours are tracked; the event carries the
                    // saved notification's CommunicationId.
                    if (lastNotification.Date > DateTime.UtcNow.AddDays(-1)) {
                        StatsController.TrackPushNotificationEvent(OperationNameEnum.PushNotificationDisabled, savedNotification.CommunicationId);
                    }
                }
            }
            
            // Every setting in the set is sent, not just the visible ones, so the server gets the
            // full state after the last burst.
            var request = new Api.Models.NotificationSettingsSet.Update.Request
            {
                NotificationSettingsSet = new Api.Models.Serialize.NotificationSettingsSet.Form
                {
                    Id = NotificationsSet.Id,
                    ClubId = NotificationsSet.ClubId,
                    UserId = NotificationsSet.UserId,
                    NotificationSettingsAttributes = NotificationsSet.NotificationSettings?.Select(s => new Api.Models.Serialize.NotificationSetting.Form
                    {
                        Id = s.Id,
                        Key = s.Key,
                        ToClient = s.ToClient,
                        ToSystem = s.ToSystem,
                        ToTrainer = s.ToTrainer,
                        ToManager = s.ToManager,
                        ToPtManager = s.ToPtManager,
                        ToAccountant = s.ToAccountant,
                        ToContentUser = s.ToContentUser,
                        ToSelfEmployed = s.ToSelfEmployed,
                        ToSjdAccountant = s.ToSjdAccountant,
                        ToAdministrator = s.ToAdministrator,
                        ToContentProvider = s.ToContentProvider,
                        ToFrontHouseManager = s.ToFrontHouseManager,
                        ToIndependentTrainer = s.ToIndependentTrainer,
                        NotificationSettingsSetId = s.NotificationSettingsSetId
                    }).ToList()
                }
            };
            // A missing set id is sent as 0.
            await new NotificationSettingsSetsController().UpdateAsync(NotificationsSet.Id.GetValueOrDefault(), request);
        }

        private async Task SelectedDefaultLocationHandler(long id)
        {
            // The request carries the cached profile with DefaultLocationId set to the chosen id.
            var updateRequest = new Brasalia.Core.Api.Models.Profile.Update.Request { User = BasePreferences.CurrentUserProfile };
            updateRequest.User.DefaultLocationId = id;

            var response = await new global::App.Platform.Api.Controllers.Users.ProfileController().UpdateAsync(updateRequest, null);
            if (response.IsSuccessStatusCode)
            {
                // Only on success is the returned user cached and the current location recomputed.
                BasePreferences.CurrentUserProfile = response.Data.User;
                RuntimeSettings.UpdateCurrentLocation();
            }
        }

        private class Item : SettingsPermissionsPage.Item
        {
            public Item(
                string title,
                long userId,
                long clientId,
                List<long> bookFor,
                List<long> emailRedirectionFor,
                Func<CancellationTokenSource> refreshTokenSource)
                : base(title, userId, clientId, bookFor, emailRedirectionFor, refreshTokenSource)
            { }

            /// <summary>
            /// Sends toggles to the email redirection list, so these switches change
            /// EmailRedirectionFor while the base still posts both lists.
            /// </summary>
            protected override List<long> ControlList => EmailRedirectionFor;

            /// <summary>
            /// Exposes Title under the name that the switch cell binds to.
            /// </summary>
            public string Name => Title;
        }

        private List<Api.Models.Serialize.NotificationSetting.Index> FilterVisibleSettings(IEnumerable<Api.Models.Serialize.NotificationSetting.Index> list)
        {
            // Only keys starting with global_notifications are shown, compared with invariant
            // culture.
            return list.Where(x => x.Key.StartsWith("global_notifications", StringComparison.InvariantCulture)).ToList();
        }

        private async Task OnCalendarClicked()
        {
            // On success the returned link is handed to the launcher; any failure shows a generic
            // error popup.
            var response = await new ProfileController().SubscribeCalendarAsync(new() { Force = true });
            if (response.IsSuccessStatusCode)
            {
                await Resolver.Resolve<ILauncherService>().TryOpenAsync(response.Data.SubscribableCalendarLink);
            }
            else
            {
                await this.DialogService.PushConfirmationPopup(this.Localization.CommitmentPage.UnknownError, null, this.Localization.SettingsEditBillingAddressPage.Ok);
            }
        }
    }
}
