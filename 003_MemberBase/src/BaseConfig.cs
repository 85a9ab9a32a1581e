/*
 * Static switches read across the member app, including whether subtitles are upper-cased and
 * whether the session-rating prompt runs after home loads.
 */
using Member.Base.Pages.Home;
using Member.Base.Utils;
using App.Platform.Services.PreferenceService;

namespace Member.Base
{
    public static class BaseConfig
    {
        /// <summary>
        /// Write-only from outside; it is read only by ToUpperIfConfigured.
        /// </summary>
        public static bool UseCapitalizedSubtitles { private get; set; }
        /// <summary>
        /// Null text stays null, and the text is upper-cased only while the flag is set.
        /// </summary>
        public static string ToUpperIfConfigured(this string text)
        {
            return UseCapitalizedSubtitles ? text?.ToUpper() : text;
        }

        public static bool EnableRateSession { get; set; }
        public static bool IsDailyTimetable { get; set; }
        public static bool AllowPdfSharing { get; set; } = true;
        public static WorkoutTags WorkoutTags { get; set; } = new WorkoutTags();
    }
}
