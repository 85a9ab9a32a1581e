/*
 * Counts member bookings and workouts and, at certain counts, asks the member to rate the app in
 * its store. The counters and the yes, no and later answers live in a settings object taken from
 * preferences; it is changed in place and assigned back after each step. RequestReview is the
 * single entry point: it bumps the counts, saves, and only then decides whether to prompt.
 */
using System;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Models.Settings;
using App.Platform.Services.LauncherService;
using App.Platform.Services.PreferenceService;
using App.Platform.Utils;

namespace Member.Base.Services
{
    [Provides(typeof(RateMeService))]
    public class RateMeService
    {
        /// <summary>
        /// A flags enum, so one event can carry both Booking and Workout and bump both counts.
        /// </summary>
        [Flags]
        public enum RateEvent
        {
            None = 0,
            Booking = 1 << 0, // 1
            Workout = 1 << 1, // 2
        }
        private readonly RateMeSettings _rateSettings;
        private readonly IBasePreferences _preferences;

        public RateMeService(IBasePreferences preferences)
        {
            _preferences = preferences;
            _rateSettings = preferences.RateMeSettings;
        }

        /// <summary>
        /// The counts are raised before the check, so ShouldShowAlert sees the new values.
        /// </summary>
        public async Task RequestReview(RateEvent rateEvent)
        {
            if (rateEvent.HasFlag(RateEvent.Booking))
                _rateSettings.BookingCount++;
            if (rateEvent.HasFlag(RateEvent.Workout))
                _rateSettings.WorkoutCount++;
            Save();
            await ShowAlertIfNeeded(rateEvent);
        }

        private async Task ShowAlertIfNeeded(RateEvent rateEvent)
        {
            var rateUrl = _preferences.StoreUrl;
            // Without an absolute store URL there is no prompt, but the counts have already been
            // saved.
            if (string.IsNullOrEmpty(rateUrl) || Uri.IsWellFormedUriString(rateUrl, UriKind.Absolute) == false)
                return;
            // After Yes or No, the member is never prompted again.
            if (_rateSettings.YesPressed || _rateSettings.NoPressed)
                return;
            if (ShouldShowAlert(rateEvent) == false)
                return;
            var localization = Resolver.Resolve<ILocalization>().RateMe;
            // The pressed button's label is returned. Any other result changes no flag, and Save
            // still runs.
            var result = await Resolver.Resolve<IExtendedAlert>().DisplayAlert(localization.Title, localization.Text, localization.NoButton, localization.YesButton, localization.LaterButton);
            if (result == localization.NoButton)
            {
                _rateSettings.NoPressed = true;
            }
            else if (result == localization.LaterButton)
            {
                LaterButtonAction(rateEvent);
            }
            else if (result == localization.YesButton)
            {
                _rateSettings.YesPressed = true;
                rateUrl += Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS ? "?action=write-review" : string.Empty;
                await Resolver.Resolve<ILauncherService>().TryOpenAsync(rateUrl);
            }
            Save();
        }

        private bool ShouldShowAlert(RateEvent rateEvent)
        {
            if (_rateSettings.LaterPressed)
            {
                // After Later, a prompt comes at every fifth booking: 5, 10, 15. Before Later, it
                // comes at every third: 3, 6, 9. This check ignores the event's flags.
                if (_rateSettings.BookingCount > 0 && _rateSettings.BookingCount % 5 == 0)
                    return true;
            }
            else
            {
                if (_rateSettings.BookingCount > 0 && _rateSettings.BookingCount % 3 == 0)
                    return true;
            }
            // The workout prompt comes at counts 1, 4, 7, and only for a workout event.
            return rateEvent.HasFlag(RateEvent.Workout) && (_rateSettings.WorkoutCount - 1) % 3 == 0; // First workout is 1 so subtracting that first one.
        }

        /// <summary>
        /// Only the counts named in this event are reset. For example, Later on a booking event
        /// sets BookingCount to 0, so the next booking prompt comes at 5.
        /// </summary>
        private void LaterButtonAction(RateEvent rateEvent)
        {
            _rateSettings.LaterPressed = true;
            if (rateEvent.HasFlag(RateEvent.Booking))
                _rateSettings.BookingCount = 0;
            if (rateEvent.HasFlag(RateEvent.Workout))
                _rateSettings.WorkoutCount = 0;
        }

        private void Save()
        {
            _preferences.RateMeSettings = _rateSettings;
        }
    }
}
