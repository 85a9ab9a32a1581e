using System;

namespace App.Platform
{
    /// <summary>
    /// Descibes global themes and configurations for the application
    /// </summary>
    public static class GlobalConfig
    {
        /// <summary>
        /// Describes whether the safe area will be used, otherwise the main content will be placed under the title bar on iOS and under the device bars on Android.
        /// </summary>
        public static bool UseSafeArea { get; set; }

        /// <summary>
        /// Describes whether the tab bar should be enabled for the application, otherwise normal title bar is used and the screen is located in the navigation stack.
        /// </summary>
        public static bool EnableTabsBar { get; set; }

        /// <summary>
        /// The default first day of the week.
        /// </summary>
        public static DayOfWeek FirstDayOfWeek { get; set; } = DayOfWeek.Monday;

        /// <summary>
        /// Describes which email helpers should show up as the support email
        /// type in the support screen
        /// </summary>
        public static string SupportEmail { get; set; } = "support@helpdesk.example";

        /// <summary>
        /// Describes whether the custom confirmation popups should be used.
        /// </summary>
        public static bool UseCustomPopUp { get; set; }

        /// <summary>
        /// Describes if the app is ready to take photos, e.g. if permissions which
        /// are need by the camera are accepted.
        /// </summary>
        public static bool CanTakeImage { get; set; } = true;

        /// <summary>
        /// Describes whether native side menu will contain social links
        /// </summary>
        public static bool IsSocialsOnMenuLayout { get; set; }

        /// <summary>
        /// Whether Analytics are enabled right away
        /// </summary>
        public static bool IsAppCenterEnabled { get; set; } = true;
        /// <summary>
        /// Defaults to true, like the setting above.
        /// </summary>
        public static bool IsFirebaseEnabled { get; set; } = true;
        
        /// <summary>
        /// Whether Popups should use Capitalized words
        /// </summary>
        public static bool UseCapitalizedPopUps { private get; set; }
        /// <summary>
        /// Extension method: returns the text in upper case only when UseCapitalizedPopUps is set;
        /// null text stays null.
        /// </summary>
        public static string ToUpperPopUpIfConfigured(this string text){
            return UseCapitalizedPopUps ? text?.ToUpper() : text;
        }
        
        /// <summary>
        /// Most of the projects using this template had tutorial images
        /// so that's why we included it and it did not seem inappropriate to put it here, in the config.
        /// 
        /// The ratio, provide mutliplier to the width to get the expected height of the image.
        /// The assets array provides all assets of the image which should be placed in Assets folder, splitted by platforms.
        ///
        /// </summary>
        public class TutorialImageSet
        {
            /// <summary>
            /// Width multiplier giving the height, e.g. a ratio of 1.5 on a 200-wide image gives
            /// 300.
            /// </summary>
            public double Ratio { get; set; }
            public string[] Asset { get; set; }
        }
        public static TutorialImageSet[] TutorialAssets { get; set; }
    }
}
