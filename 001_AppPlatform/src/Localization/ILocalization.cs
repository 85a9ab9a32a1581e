/*
 * Contract for the app's localized texts: single strings, alert texts, the active culture and
 * language, and the supported languages. It also holds per-area text groups, each given as its own
 * localization object. TryGetValue looks up a text by a path string and takes an optional default.
 * SetLanguage switches the language, and its code argument may be omitted.
 */
using System.Globalization;

namespace App.Platform.Localization
{
    public interface ILocalization
    {
        string AllOptions { get; }
        string Back { get; }
        string Cancel { get; }
        string Close { get; }
        string Continue { get; }
        CultureInfo Culture { get; }
        Locale CurrentLanguage { get; }
        string FacebookTitle { get; }
        string FailedLoad { get; }
        string Finish { get; }
        string InstagramTitle { get; }
        string ModifyMusic { get; }
        string NoSongsSelected { get; }
        string NothingToShow { get; }
        string PriceCurrencyValuePattern { get; }
        string QuestionStepOfCountPattern { get; }
        string Retry { get; }
        string SearchMusic { get; }
        string Select { get; }
        string SelectAsManyAsYouLike { get; }
        string SelectAtLeast { get; }
        string SelectUpTo { get; }
        Locale[] SupportedLanguages { get; }
        string ThankYou { get; }
        string TwitterTitle { get; }
        /// <summary>
        /// From here on, each member is a grouped set of texts for one area or page, unlike the
        /// single strings above.
        /// </summary>
        Localization.TimeFormatsLocalization AppTimeFormats { get; }
        Localization.ImagePickerMenuLocalization ImagePickerMenu { get; }
        AlertLocalization NoInternetConnectionAlert { get; }
        AlertLocalization NoServerConnectionAlert { get; }
        AlertLocalization OutdatedVersionAlert { get; }
        Localization.RateMeLocalization RateMe { get; }
        Localization.ScheduleLocalization Schedule { get; }
        Localization.CommitmentPageLocalization CommitmentPage { get; }
        Localization.GettingStartedPageLocalization GettingStartedPage { get; }
        Localization.LoginPageLocalization LoginPage { get; }
        Localization.PreviewPageLocalization PreviewPage { get; }
        Localization.SelectOptionPageLocalization SelectOptionPage { get; }
        Localization.SettingsChangePasswordPageLocalization SettingsChangePasswordPage { get; }
        Localization.StopwatchPageLocalization StopwatchPage { get; }
        Localization.StopwatchSettingsPageLocalization StopwatchSettingsPage { get; }

        /// <summary>
        /// The defaultValue argument is null unless the caller passes one.
        /// </summary>
        string TryGetValue(string path, string defaultValue = null);

        /// <summary>
        /// The code parameter defaults to null, so the method can be called without naming a
        /// language.
        /// </summary>
        void SetLanguage(string code = null);
    }
}
