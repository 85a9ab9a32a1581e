/*
 * Copies settings kept in legacy database tables into the preferences service and declares this
 * storage as the singleton ISqliteStorage. The preferences service is resolved in the constructor.
 * The repository is resolved only when MigrateDataFromLegacyDb runs. That method checks four
 * tables in turn, reads the first row of each and writes its values into preferences. A missing or
 * empty table leaves the matching preferences as they were.
 */
using System.Threading.Tasks;
using SQLite;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Essentials;
using System.Linq;
using Member.Base.Models.Settings;
using App.Platform.Services.DatabaseService;
using App.Platform.Models.Settings;
using App.Platform.Services.PreferenceService;

namespace Member.Base.Services.DatabaseService
{
    [Provides(typeof(ISqliteStorage), Singleton = true)]
    public class BaseSqliteStorage : App.Platform.Services.DatabaseService.SqliteStorage
    {
        private readonly IBasePreferences _preferencesService;
        
        /// <summary>
        /// Stays null until MigrateDataFromLegacyDb assigns it.
        /// </summary>
        private IRepository _repository;
        /// <summary>
        /// Reported to the base storage as the current schema version.
        /// </summary>
        protected override int DatabaseVersion => 1;

        public BaseSqliteStorage(App.Platform.AppDomain appDomain) : base(appDomain)
        {
            _preferencesService = Resolver.Resolve<IBasePreferences>();
        }
        
        /// <summary>
        /// The body contains no await, so all copying finishes on the calling thread before the
        /// returned task completes.
        /// </summary>
        protected override async Task MigrateDataFromLegacyDb()
        {
            _repository = Resolver.Resolve<IRepository>();

            // The existence check comes before GetAll so that a table absent from the legacy file
            // is skipped rather than queried. Only the first row is used and any further rows are
            // ignored.
            if (_repository.IsExist<RememberMe>())
            {
                var rememberMe = _repository.GetAll<RememberMe>().FirstOrDefault();
                if (rememberMe != null)
                {
                    _preferencesService.RememberMe = rememberMe;
                }
            }

            if (_repository.IsExist<Stopwatch>())
            {
                var stopwatch = _repository.GetAll<Stopwatch>().FirstOrDefault();
                if (stopwatch != null)
                {
                    // Only the Countdown value moves to preferences, not the whole Stopwatch row.
                    _preferencesService.StopwatchCountdown = stopwatch.Countdown;
                }
            }

            if (_repository.IsExist<RateMeSettings>())
            {
                var rateMeSettings = _repository.GetAll<RateMeSettings>().FirstOrDefault();
                if (rateMeSettings != null)
                {
                    _preferencesService.RateMeSettings = rateMeSettings;
                }
            }

            if (_repository.IsExist<AutoLoginSettings>())
            {
                var autoLoginSettings = _repository.GetAll<AutoLoginSettings>().FirstOrDefault();
                if (autoLoginSettings != null)
                {
                    // One legacy row fans out into seven separate preferences.
                    _preferencesService.CurrentUser = autoLoginSettings.User;
                    _preferencesService.CurrentClub = autoLoginSettings.Club;
                    _preferencesService.CurrentClubSettings = autoLoginSettings.ClubSettings;
                    // ProductTypes is null-checked here, like ContentProviders below; a row
                    // without it leaves the preference null.
                    _preferencesService.ProductTypes = autoLoginSettings.ProductTypes?.ToList();
                    _preferencesService.AppSettings = autoLoginSettings.AppSettings;
                    // A row without ContentProviders stores null rather than failing on .All.
                    _preferencesService.ContentProviders = autoLoginSettings.ContentProviders?.All;
                    _preferencesService.UserLocale = autoLoginSettings.UserLocale;
                }
            }
        }
        
        /// <summary>
        /// This hook and PostMigration only defer to the base class and add no steps of their own.
        /// </summary>
        protected override Task PreMigration()
        {
            return base.PreMigration();
        }

        protected override Task PostMigration()
        {
            return base.PostMigration();
        }
    }
}
