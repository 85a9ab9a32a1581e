/*
 * Renders one booking button for an occurrence, changing its text, command and style class to
 * match the occurrence's state and the current user's booking restrictions.
 * UpdateView(IOccurrence) works out when booking opens, then the private overload picks one of
 * five display cases. In the countdown case a timer calls UpdateTimer, which counts the
 * occurrence's SecondsUntilBookingOpen down and, at zero, adds a Join action and runs UpdateView
 * again. A tap either raises ActionRequested with the first action of the tapped item or starts
 * the add-to-calendar flow, and Dispose stops any running countdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Platform.Ioc;
using App.Platform.Providers;
using App.Platform.Services;
using App.Platform.Services.Navigation;
using App.Platform.Services.PreferenceService;
using App.Platform.Utils;
using Brasalia.Core;
using Member.Base.Api.Models.Serialize.Occurrence;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Action = Member.Base.Api.Models.Serialize.Occurrence.Action;

namespace Member.Base.Views.Schedule
{
    public class ActionView<T> : Grid
    {
        /// <summary>
        /// Holds the running countdown, if any; it is replaced whenever a new countdown starts and
        /// cleared by Dispose.
        /// </summary>
        private MasterTimer _timer;
        /// <summary>
        /// Picks short or long labels for the Leave and Wait actions in GetActionTranslations.
        /// </summary>
        private readonly bool _shortTitle;
        private readonly Localization _localization;

        public bool IsOnDetailPage { get; }

        /// <summary>
        /// Starts as an empty delegate, so it can be raised without a null check.
        /// </summary>
        public event Action<T, Action> ActionRequested = delegate { };

        protected Button ActionButton { get; }
        protected ActivityIndicator ActivityIndicator { get; }

        /// <summary>
        /// Write-only: true shows the spinner in place of the button and blanks its text, while
        /// false only swaps visibility back, so the text stays empty until UpdateView sets it
        /// again.
        /// </summary>
        public bool Locked
        {
            set
            {
                ActivityIndicator.IsVisible = value;
                ActionButton.IsVisible = !value;

                if (value)
                {
                    ActionButton.Text = "";
                }
            }
        }

        /// <summary>
        /// Both children are added without a row or column, so they share the grid's first cell and
        /// Locked decides which one is seen.
        /// </summary>
        public ActionView(bool isOnDetailPage = false, bool shortTitle = true)
        {
            StyleClass = new[] { "ActionView" };

            IsOnDetailPage = isOnDetailPage;
            _shortTitle = shortTitle;

            ActionButton = new Button
            {
                StyleClass = new[]
                {
                    "ActionViewExtendedButtonAction"
                }
            };

            ActivityIndicator = new ActivityIndicator
            {
                IsRunning = true,
                IsVisible = false,
            };

            Children.Add(ActionButton);
            Children.Add(ActivityIndicator);

            _localization = Resolver.Resolve<Localization>();
        }

        /// <summary>
        /// A null occurrence leaves the view as it was. For an occurrence at 18:00 with a 24-hour
        /// limit, booking opens at 18:00 the day before.
        /// </summary>
        public void UpdateView(IOccurrence occurrence)
        {
            if (occurrence == null)
            {
                return;
            }

            if (occurrence.RestrictToBookInAdvanceTimeInHours.HasValue)
            {
                var bookingStartDate = occurrence.OccursAt - TimeSpan.FromHours(occurrence.RestrictToBookInAdvanceTimeInHours.Value);
                UpdateView(occurrence.Actions, occurrence.ServiceCategoryId, occurrence.ServiceId, occurrence.IsReadonly, occurrence, bookingStartDate);
            }
            else
            {
                UpdateView(occurrence.Actions, occurrence.ServiceCategoryId, occurrence.ServiceId, occurrence.IsReadonly, occurrence);
            }
        }

        /// <summary>
        /// Cases are tried in order and the first match wins: booking not yet open, bookable
        /// action, read-only on a detail page, any other detail page, else hidden. The
        /// Join/Cancel-style command is set first and then kept, replaced or cleared by the chosen
        /// case.
        /// </summary>
        private void UpdateView(List<Action> actions, long serviceCategoryId, long serviceId, bool isReadonly, IOccurrence occurrence, DateTime? bookingStartDate = null)
        {
            var data = string.Empty;

            try
            {
                var styleClass = nameof(ActionView<T>);
                ActionButton.Command = new Command<T>(OnActionButtonClicked);

                var basePreferences = Resolver.Resolve<IBasePreferences>();
                var preferenceService = Resolver.Resolve<IBasePreferences>();
                // A missing profile or club settings counts as not banned and not restricted;
                // strike lists hold IDs as strings, hence the ToString calls.
                var isCurrentUserBookingBanned = preferenceService.CurrentUserProfile?.IsBookingBanned ?? false;
                var isCurrentUserAffectedByServiceCategoryBookingRestrictions = 
                    basePreferences.CurrentClubSettings?.StrikeServiceCategoryIds.Contains(serviceCategoryId.ToString()) ?? false;
                var isCurrentUserAffectedByServiceBookingRestrictions = basePreferences.CurrentClubSettings?.StrikeServiceIds.Contains(serviceId.ToString()) ?? false;

                // Only detail pages show the not-yet-open state; list views fall through to the
                // later cases.
                if (!isReadonly && bookingStartDate.HasValue && IsOnDetailPage && bookingStartDate > DateTimeOffset.Now)
                {
                    styleClass = "ActionViewDetailPageReadonly";
                    ActionButton.IsVisible = true;
                    ActionButton.IsEnabled = true;
                    ActionButton.Command = null;

                    // The old timer is disposed before the new one is made, so only one countdown
                    // changes the button. The timer is built with 0 and 1000 and calls
                    // UpdateTimer, which lowers the seconds by one per call.
                    if (occurrence.SecondsUntilBookingOpen > 0)
                    {
                        var timeFormat = $"{_localization.OccurrencePage.BookingOpensIn} {{0}}";
                        _timer?.Dispose();
                        _timer = new MasterTimer(t => UpdateTimer(occurrence, timeFormat), 0, 1000);
                    }
                    else
                    {
                        // With no seconds left to count, shows the fixed opening time in club
                        // time, upper-cased.
                        ActionButton.Text = _localization.OccurrencePage.BookingOpens + bookingStartDate.Value.ToClubTimeString(_localization.TimeFormats.BookingAvailableDateFormat).ToUpper();
                    }
                }
                else if (!isReadonly && actions?.Count > 0 && (!isCurrentUserBookingBanned
                    || !isCurrentUserAffectedByServiceCategoryBookingRestrictions
                    && !isCurrentUserAffectedByServiceBookingRestrictions))
                {
                    var action = actions.First();

                    ActionButton.IsEnabled = true;
                    ActionButton.Text = GetActionTranslations(action);
                    ActionButton.CommandParameter = occurrence;
                    // The style class comes from the enum name, so Join gives "ActionViewJoin".
                    styleClass = $"ActionView{action}";
                    ActionButton.IsVisible = true;
                }
                else if (isReadonly && IsOnDetailPage)
                {
                    ActionButton.IsEnabled = true;
                    ActionButton.Text = _localization.OccurrencePage.AddToCalendar;
                    ActionButton.CommandParameter = occurrence;
                    // Replaces the default command, so a tap opens the calendar flow instead of
                    // raising ActionRequested.
                    ActionButton.Command = new Command<IOccurrence>(OnAddToCalendar);
                    styleClass = "ActionViewAddToCalendar";
                    ActionButton.IsVisible = true;
                }
                else if (IsOnDetailPage)
                {
                    // The command is cleared, so the button shows a notice but does nothing when
                    // tapped.
                    ActionButton.Text = _localization.OccurrencePage.NoBookingAvailable;
                    ActionButton.Command = null;
                    styleClass = "ActionViewDetailPageReadonly";
                }
                else
                {
                    styleClass = "ActionViewReadonly";
                    // List views hide the button entirely when nothing can be done.
                    ActionButton.IsVisible = false;
                }

                this.SetStyleClass(styleClass);
            }
            catch (Exception ex)
            {
                // Errors are logged, not thrown, and the style class is then left as it was.
                Resolver.Resolve<ILoggingServiceProvider>().Error(ex, data);
            }
        }

        /// <summary>
        /// T is unconstrained, so the "Actions" property is read by reflection; anything that is
        /// not a non-empty List&lt;Action&gt; is ignored.
        /// </summary>
        protected void OnActionButtonClicked(T sender)
        {
            var reflectionProperty = sender.GetPropertyValue("Actions");

            if (reflectionProperty is List<Action> actions && actions.Count > 0)
            {
                var action = actions.FirstOrDefault();
                ActionRequested(sender, action);
            }
        }

        /// <summary>
        /// Actions without a case here get an empty label.
        /// </summary>
        public string GetActionTranslations(Action action)
        {
            switch (action)
            {
                case Action.Join:
                    return _localization.Book;
                case Action.Cancel:
                    return _localization.Cancel;
                case Action.Leave:
                    return _shortTitle ? _localization.Leave : _localization.LeaveWaitList;
                case Action.Decline:
                    return _localization.Decline;
                case Action.LateCancel:
                    return _localization.LateCancel;
                case Action.Wait:
                    return _shortTitle ? _localization.Join : _localization.JoinWaitList;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Being async void, it catches and logs every exception itself. Calendar read and write
        /// are required, while the reminders permission only decides whether a reminder is added.
        /// </summary>
        private async void OnAddToCalendar(IOccurrence occurrence)
        {
            try
            {
                var permissionService = Resolver.Resolve<IPermissionsService>();

                var requestResult = await permissionService.CheckAndRequestPermissionsAsync<Permissions.BasePermission>(new Permissions.CalendarRead(), new Permissions.CalendarWrite());
                var remindersResult = await permissionService.CheckAndRequestPermissionAsync(new Permissions.Reminders());

                // Any calendar permission not granted ends the flow without a message.
                if (requestResult.Values.Any(x => x != PermissionStatus.Granted))
                {
                    return;
                }

                var page = global::App.Platform.Application.Instanse.MainPage;
                Calendar selectedCalendar = null;
                var availableCalendars = await CrossCalendars.Current.GetCalendarsAsync();

                // Only calendars that accept new events are offered.
                var calendars = availableCalendars.Where(c => c.CanEditEvents);

                var selectCalendarResult = await page.DisplayActionSheet(_localization.SelectCalendar, _localization.Cancel, _localization.CreateNewCalendar, calendars.Select(x => x.Name).ToArray());

                // Cancel normally matches no calendar name, leaving selectedCalendar null so that
                // no event is added.
                if (selectCalendarResult == _localization.CreateNewCalendar) // Create new calendar
                {
                    var name = await page.DisplayPromptAsync(_localization.EnterCalendarName, null, _localization.SelectOptionPage.Done, _localization.Cancel);

                    // An empty or cancelled prompt creates no calendar.
                    if (!string.IsNullOrEmpty(name))
                    {
                        selectedCalendar = await CrossCalendars.Current.CreateCalendarAsync(name, null);
                    }
                }
                else // Select an existing calendar
                {
                    selectedCalendar = calendars.FirstOrDefault(x => x.Name == selectCalendarResult);
                }

                if (selectedCalendar != null)
                {
                    var start = occurrence.OccursAt;
                    // The name joins the service title, the localized "at" and the place; the end
                    // is the start plus the occurrence's Duration.
                    var calendarEvent = new CalendarEvent()
                    {
                        Name = occurrence.ServiceTitle + " " + _localization.At + " " + occurrence.Place,
                        Start = start,
                        End = start.Add(occurrence.Duration),
                    };

                    if (remindersResult == PermissionStatus.Granted)
                    {
                        // The reminder fires one hour before the start.
                        calendarEvent.Reminders = new List<CalendarEventReminder>() { new CalendarEventReminder() { TimeBefore = new TimeSpan(1, 0, 0) } };
                    }

                    await CrossCalendars.Current.AddOrUpdateEventAsync(selectedCalendar, calendarEvent);

                    await Resolver.Resolve<IDialogService>().PushConfirmationPopup(string.Format(_localization.AddCalendarEventSuccessPattern, selectedCalendar.Name), null, _localization.OccurrencePage.Ok);
                }
            }
            catch (Exception ex)
            {
                Resolver.Resolve<ILoggingServiceProvider>().Error(ex);
            }
        }

        /// <summary>
        /// Called from the timer, so the work is moved to the main thread before the button is
        /// touched.
        /// </summary>
        void UpdateTimer(IOccurrence occurrence, string timeFormat)
        {
            Device.BeginInvokeOnMainThread(
                () =>
                {
                    if (occurrence.SecondsUntilBookingOpen > 0)
                    {
                        // Shows the remaining seconds as minutes and seconds, so 125 seconds reads
                        // as "02m 05s"; hours and days are added in front when there are any.
                        var remaining = TimeSpan.FromSeconds(occurrence.SecondsUntilBookingOpen.GetValueOrDefault());
                        var time = string.Format(timeFormat, remaining.ToString(remaining.TotalDays >= 1 ? @"d\d\ hh\h\ mm\m\ ss\s" : remaining.TotalHours >= 1 ? @"hh\h\ mm\m\ ss\s" : @"mm\m\ ss\s"));
                        ActionButton.Text = time;
                        // Changes the occurrence itself, so the next call shows one second less.
                        occurrence.SecondsUntilBookingOpen--;
                    }
                    else
                    {
                        // At zero the timer stops, the limit is cleared and Join is added, so the
                        // rerun of UpdateView skips the countdown case and, for an occurrence that
                        // is not read-only, shows the bookable Join button.
                        Dispose();

                        occurrence.RestrictToBookInAdvanceTimeInHours = null;
                        occurrence.SecondsUntilBookingOpen = -1;
                        occurrence.Actions.Add(Action.Join);

                        UpdateView(occurrence);
                    }
                });
        }

        /// <summary>
        /// Calling it again does nothing, because the timer field is cleared.
        /// </summary>
        public void Dispose()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
