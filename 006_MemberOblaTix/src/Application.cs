/*
 * Configures the OblaTix member app on top of the shared base application. During page setup it
 * first lets the base register its defaults, then maps base page and collection-cell types to
 * their TS1 variants and a local workouts list page, and sets static switches on base pages and
 * config classes that turn features on or off. It also supplies the workout tag ids and two
 * tutorial image sets. On start it runs a one-time cache cleanup the first time version 4.9.1 of
 * the app launches.
 */
using Member.OblaTix.Pages.Workouts;
using App.Platform.Ioc;
using Member.Base;
using Member.Base.Pages.Workouts;
using Member.Base.Pages.Home;
using Member.Base.CollectionItems;
using App.Platform.Services.DatabaseService;
using App.Platform.Database;
using App.Platform.Utils;
using Member.Base.Pages.Announcement;
using Member.Base.Utils;
using Xamarin.Essentials;
using Member.Base.Views;
using Member.Base.Pages.Settings;
using App.Platform;

namespace Member.OblaTix
{
    /// <summary>
    /// Application for 'OblaTix'.
    /// </summary>
    public class Application : Base.Application
    {
        #region Constructor

        #endregion

        #region Base implementation

        /// <summary>
        /// Every change here goes into the container or into static members, so it affects all
        /// later resolutions and page instances.
        /// </summary>
        protected override void SetupPageOverrides(IDependencyContainer c)
        {
            // The base call comes first, so the registrations and flag values below are applied
            // after the base defaults.
            base.SetupPageOverrides(c);

            // Workouts
            c.Register<PreviewExercisePage, Base.Pages.Workouts.TS1.PreviewExercisePage>();
            c.Register<PreviewExercisesPage, Base.Pages.Workouts.TS1.PreviewExercisesPage>();
            c.Register<VideoWorkoutPage, Base.Pages.Workouts.TS1.VideoWorkoutPage>();
            c.Register<WorkoutPage, Base.Pages.Workouts.TS1.WorkoutPage>();
            c.Register<WorkoutLandingPage, Base.Pages.Workouts.TS1.WorkoutLandingPage>();
            c.Register<WorkoutCategoriesPage, Base.Pages.Workouts.TS1.WorkoutCategoriesPage>();
            // Here the TS1 results page is registered against its own type rather than against a
            // base abstraction.
            c.Register<Base.Pages.Workouts.TS1.WorkoutsResultPage, Base.Pages.Workouts.TS1.WorkoutsResultPage>();

            // Workouts list
            c.Register<Base.Pages.Workouts.WorkoutsPage, Pages.Workouts.WorkoutsPage>();

            // Collection cells
            c.Register<CollectionPreviewExerciseCell, Base.CollectionItems.TS1.CollectionPreviewExerciseCell>();
            c.Register<CollectionWorkoutCategoryCell, Base.CollectionItems.TS1.CollectionWorkoutCategoryCell>();
            c.Register<CollectionWorkoutCell, Base.CollectionItems.TS1.CollectionWorkoutCell>();

            // These home page switches show only the member's name in the welcome text and stop
            // the cover photo from being edited.
            Base.Pages.Home.HomePage.IsWelcomeNameOnly = true;
            HomePage.IsCoverPhotoEditable = false;

            // Star button in announcements
            AnnouncementPage.ShouldShowStarButtonInToolbar = true;
            // The announcement list page and the single announcement page each keep their own
            // flag, so both are set to show the star button.
            AnnouncementsPage.ShouldShowStarButtonInToolbar = true;

            // Title header
            EscapeTitleLabel.ForceLineBreakOnSpace = false;

            // No private internal workouts
            Base.Pages.Workouts.WorkoutsPage.ShouldShowPrivateFilterInToolbar = false;

            // No profile
            SettingsProfilePage.IsAvailable = false;

            // No billing
            SettingsBillingPage.IsAvailable = false;

            // Filter subtitle header
            BaseConfig.UseCapitalizedSubtitles = true;

            // Rate Session
            BaseConfig.EnableRateSession = true;

            // Workout Tags
            BaseConfig.WorkoutTags = new WorkoutTags((long)WorkoutRequest.Tags.OblaTixPersonalTraining,
                                                     (long)WorkoutRequest.Tags.OblaTixSmallGroupTraining,
                                                     (long)WorkoutRequest.Tags.OblaTixExperience);

            // Daily Timetable
            BaseConfig.IsDailyTimetable = true;

            // Tutorial Images:
            GlobalConfig.TutorialAssets = new GlobalConfig.TutorialImageSet [] {
                new GlobalConfig.TutorialImageSet
                {
                    // Each set pairs a screen ratio with five tutorial images, and each file name
                    // carries that ratio without its decimal point, so 2.16 gives the "_216"
                    // suffix and 1.77 gives "_177".
                    Ratio = 2.16,
                    Asset = new string [] {
                        "tutorial_0_216.png", "tutorial_1_216.png", "tutorial_2_216.png", "tutorial_3_216.png", "tutorial_4_216.png"
                    }
                },
                new GlobalConfig.TutorialImageSet
                {
                    Ratio = 1.77,
                    Asset = new string [] {
                        "tutorial_0_177.png", "tutorial_1_177.png", "tutorial_2_177.png", "tutorial_3_177.png", "tutorial_4_177.png"
                    }
                }
            };

            // Tabs
            GlobalConfig.EnableTabsBar = true;
        }

        /// <summary>
        /// The base start logic runs first, and the version-specific cleanup runs after it.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            // Clean up from previous version
            if (VersionTracking.IsFirstLaunchForVersion("4.9.1"))
            {
                // VersionTracking makes this block run only on the first launch of version 4.9.1,
                // so later launches of that version skip it.
                Resolver.Resolve<FileDownloader>().LoadCachedFiles(true);
                // All stored ETag entities are deleted, so no ETag kept from before the upgrade
                // stays in the repository.
                Resolver.Resolve<IRepository>().DeleteAll<ETagEntity>();
            }
        }

        #endregion

    }
}
