/*
 * Base Xamarin.Forms application that wires up dependency registration, start-up and app-wide
 * flows for derived apps. RegisterTypes fills the container, and OnStart then resolves and
 * initializes services in a fixed order before it announces the start through an event. After
 * start, connectivity changes drive a single shared error popup, and NavigationService, assigned
 * in OnStart, carries the commitment and login flows. Virtual members with empty or false defaults
 * act as hooks that subclasses override for home, login, offline, localization, page and push
 * behaviour.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using App.Platform.Api.Controllers;
using App.Platform.Api.Controllers.Users;
using App.Platform.Api.Network;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Pages;
using App.Platform.Pages.Commitment;
using App.Platform.Pages.Documents;
using App.Platform.Popups;
using App.Platform.Providers;
using App.Platform.Services;
using App.Platform.Services.AnalyticsService;
using App.Platform.Services.AppLinkService;
using App.Platform.Services.DatabaseService;
using App.Platform.Services.LauncherService;
using App.Platform.Services.LoggingService;
using App.Platform.Services.Navigation;
using App.Platform.Services.PaymentsService;
using App.Platform.Services.PreferenceService;
using App.Platform.Services.PushNotificationService;
using App.Platform.Services.ResourceService;
using App.Platform.Services.SettingsService;
using App.Platform.Utils;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Serialize.Confirmation;
using Brasalia.Core.Api.Models.Versions.Check;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using GlobalConfig = App.Platform.GlobalConfig;
using Index = Brasalia.Core.Api.Models.Serialize.Confirmation.Index;

namespace App.Platform
{
    public abstract class Application : Xamarin.Forms.Application, IDependencyRegistrator
    {
        // ReSharper disable once InconsistentNaming
        public new static Application Instanse => (Application) Current;

        /// <summary>
        /// 1 means text is not scaled; subclasses override this to enlarge or shrink fonts
        /// app-wide.
        /// </summary>
        public virtual double GlobalFontScale() {
            return 1;
        }

        /// <summary>
        /// Each event starts with an empty delegate, so the Trigger methods can invoke it with no
        /// subscribers and no null check.
        /// </summary>
        public event Action<Object> OnApplicationStarted = delegate { };
        public event Action OnApplicationMinimized = delegate { };
        public event Action OnApplicationMaximized = delegate { };
        public event Action OrientationChanged = delegate { };
        public event Action PushNotificationTokenRequested = delegate { };

        /// <summary>
        /// Assigned only in OnStart, so ShowCommitmentPage and ShowLoginPage need OnStart to have
        /// run first.
        /// </summary>
        protected INavigationService NavigationService;
        private ConnectivityPopup _connectionErrorPopup;

        public bool ApplicationStarted { get; set; }

        protected override void OnStart()
        {
            base.OnStart();

            Device.SetFlags(new[] {
                "Shapes_Experimental"
            });

            // Warmup classes that load slower when used for the first time
            InitializeCalendars();

            // Third-party services start before localization, styles, storage and push are set up.
            Resolver.Resolve<IInitializationManager>().ThirdPartyServices();

            // Set phone language before everything else
            Resolver.Resolve<ILocalization>().SetLanguage(null);

            Resolver.Resolve<IStyleManager>().Initialize();
            Resolver.Resolve<ISqliteStorage>().Initialize();
            Resolver.Resolve<IPushNotificationService>().Initialization(UsePushNotifications);

            Resolver.Resolve<FileDownloader>().LoadCachedFiles();

            NavigationService = Resolver.Resolve<INavigationService>();

            // One popup is created here and reused for every connectivity change, so its content
            // is rewritten before each push.
            _connectionErrorPopup = new ConnectivityPopup();

            // The flag is set before the event is raised, so handlers already see the app as
            // started.
            ApplicationStarted = true;
            OnApplicationStarted(this);

            // Subscribing last means the popup and services above exist before the first status
            // change arrives.
            var connectivityService = Resolver.Resolve<ConnectivityService>();
            connectivityService.ConnectivityStatusChanged += ShowConnectivityErrorPopup;
        }

        public virtual void RegisterTypes(IDependencyContainer c)
        {
            // domain is created lazily inside the closure and then cached, so every call to the
            // factory returns the same instance. It is forced here by AutoregisterImplementations,
            // so the assembly scan happens during registration.
            AppDomain domain = null;
            Func<AppDomain> domainFactory = () => domain ?? (domain = new AppDomain());

            // The factory and the application itself are registered as singletons, so both can be
            // resolved from the container.
            c.RegisterSingle(domainFactory);
            c.RegisterSingle(this);
            c.AutoregisterImplementations(domainFactory());

            // Services
            c.RegisterSingle<IConfiguration, Configuration>();
            c.RegisterSingle<INavigationService, NavigationService>();
            c.RegisterSingle<IDialogService, DialogService>();
            c.RegisterSingle<IServiceClient, ModernJsonClient>();
            c.RegisterSingle(typeof(ConnectivityService));

            // Both logging services are registered under the same interface as a collection rather
            // than one replacing the other.
            c.RegisterCollection<ILoggingService, AppCenterLoggingService>();
            c.RegisterCollection<ILoggingService, DebugLoggingService>();

            c.RegisterCollection<IAnalyticsService, AppCenterAnalyticsService>();

            c.RegisterSingle<ILoggingServiceProvider, LoggingServiceProvider>();
            c.RegisterSingle<IAnalyticsServiceProvider, AnalyticsServiceProvider>();
            c.RegisterSingle<IOpenUrlServiceProvider, OpenUrlServiceProvider>();

            c.RegisterSingle<IStripe, Services.PaymentsService.Stripe>();
            c.Register<ILauncherService, LauncherService>();
            c.RegisterSingle<IStyleManager, StyleManager>();

            // Registering pages
            c.Register<PreviewPage, QuickLookPreviewPage>();

            // Runs after all built-in registrations so subclasses can add or swap page types last.
            SetupPageOverrides(c);
        }

        protected virtual void SetupPageOverrides(IDependencyContainer c) {
        }

        protected virtual void InitializeServiceClient(string baseUrl) {
        }

        /// <summary>
        /// Every instance is discarded at once; only the cost of first construction is paid here.
        /// </summary>
        private void InitializeCalendars()
        {
            new ChineseLunisolarCalendar();
            new HebrewCalendar();
            new HijriCalendar();
            new JapaneseCalendar();
            new JapaneseLunisolarCalendar();
            new KoreanCalendar();
            new KoreanLunisolarCalendar();
            new PersianCalendar();
            new TaiwanCalendar();
            new TaiwanLunisolarCalendar();
            new ThaiBuddhistCalendar();
            new UmAlQuraCalendar();
        }

        public void TriggerApplicationMinimized()
        {
            OnApplicationMinimized();
        }

        public void TriggerApplicationMaximized()
        {
            OnApplicationMaximized();
        }

        /// <summary>
        /// Asks the versions API about this app and platform, e.g. "iOS" is sent as "ios". On any
        /// success the store URL is saved, even when no update is needed. If the version string
        /// fails to parse, version stays null and null &gt; AppInfo.Version is false, so no prompt
        /// appears. Otherwise the outdated alert is awaited and the store is then opened, on iOS
        /// through the product id and elsewhere through the stored URL.
        /// </summary>
        public async Task CheckForNewVersion() {
            var preferences = Resolver.Resolve<IBasePreferences>();
            var response = await new VersionsController()
                .CheckAsync(new Request
                    {App = Resolver.Resolve<IConfiguration>().App, Platform = Device.RuntimePlatform.ToLower()});

            if (response.IsSuccessStatusCode) {
                preferences.StoreUrl = response.Data.Url;
                Version.TryParse(response.Data.Version, out Version version);
                if (version > AppInfo.Version) {
                    var alert = Resolver.Resolve<ILocalization>().OutdatedVersionAlert;
                    await Resolver.Resolve<IDialogService>().PushConfirmationPopup(alert);
                    if (Device.RuntimePlatform == Device.iOS) {
                        await Resolver.Resolve<IBrowserService>().OpenStoreProduct(preferences.AppIdentifier);
                    }
                    else {
                        await Resolver.Resolve<ILauncherService>().TryOpenAsync(preferences.StoreUrl);
                    }
                }
            }
        }

        /// <summary>
        /// Both server-invalid statuses show the same message. NoInternet instead rebuilds the
        /// buttons so an offline option can appear when preferences allow it. Ok closes the popup
        /// only if it is currently shown, and any other status changes nothing.
        /// </summary>
        private void ShowConnectivityErrorPopup(ConnectivityStatus connectivityStatus)
        {
            switch (connectivityStatus) {
                case ConnectivityStatus.ServerInvalid:
                    _connectionErrorPopup.UpdateErrorContent(Resolver.Resolve<ILocalization>().NoServerConnectionAlert);
                    Resolver.Resolve<IDialogService>().PushPopup(_connectionErrorPopup);
                    break;
                case ConnectivityStatus.NoInternet:
                    var offlineAllowed = Resolver.Resolve<IBasePreferences>().OfflineAllowed;
                    _connectionErrorPopup.UpdateButtons(Resolver.Resolve<ILocalization>().NoInternetConnectionAlert,
                        offlineAllowed);
                    Resolver.Resolve<IDialogService>().PushPopup(_connectionErrorPopup);
                    break;
                case ConnectivityStatus.InternetOkServerInvalid:
                    _connectionErrorPopup.UpdateErrorContent(Resolver.Resolve<ILocalization>().NoServerConnectionAlert);
                    Resolver.Resolve<IDialogService>().PushPopup(_connectionErrorPopup);
                    break;
                case ConnectivityStatus.Ok:
                    if (_connectionErrorPopup.IsShown) {
                        _connectionErrorPopup.Close();
                    }

                    break;
            }
        }

        #region User

        public virtual void SetupLocalizationOverrides() {
        }

        /// <summary>
        /// Returns an empty list unless both the profile and the user are present. The user cookie
        /// is hand-built JSON in which id and home_id are bare numbers and the rest are quoted
        /// strings, e.g. {"id":5,"name":"Ann",...}.
        /// </summary>
        public virtual List<Cookie> GetCookies(string domain) {
            List<Cookie> cookies = new List<Cookie>();

            var preferences = Resolver.Resolve<IBasePreferences>();
            var currentUserProfile = preferences.CurrentUserProfile;
            var currentUser = preferences.CurrentUser;

            if (currentUserProfile != null && currentUser != null) {
                string user = $"{{\"id\":{currentUser.Id},\"name\":\"{currentUser.Name}\",\"strike_out\":\"{currentUserProfile.StrikeOutTill}\",\"alt_id\":\"{currentUser.AltId}\",\"home_id\":{currentUser.HomeLocationId},\"email\":\"{currentUser.Email}\"}}";
                cookies = new List<Cookie>
                {
                    BuildCookie(domain, "brasalia_token", preferences.RememberMe.BrasaliaToken),
                    BuildCookie(domain, "brasalia_user", user)
                };
            }
            return cookies;
        }

        /// <summary>
        /// The value is percent-encoded, so {"id":5 becomes %7B%22id%22%3A5. Path "/" sends the
        /// cookie for every path on the domain, and HttpOnly false leaves it readable by page
        /// scripts.
        /// </summary>
        protected Cookie BuildCookie(string domain, string key, string value)
        {
            return new Cookie(key, Uri.EscapeDataString(value))
            {
                Path = "/",
                HttpOnly = false,
                Domain = domain,
            };
        }

        /// <summary>
        /// Returns true when there is nothing to confirm, including when Data or Confirmations is
        /// null, because null &gt; 0 is false. Otherwise it walks the fixed order and shows only
        /// the first confirmation of each type as the new root page, waiting for a bool result. A
        /// dismissed page (status None) or a false result logs the user out and returns false at
        /// once, so later confirmations are skipped.
        /// </summary>
        protected async Task<bool> ShowCommitmentPage() {
            var pendingConfirmations =
                await new ConfirmationsController().IndexAsync();

            if (pendingConfirmations.Data?.Confirmations?.Count > 0) {
                ActualConfirmationTypeEnum[] order = {
                    ActualConfirmationTypeEnum.HomeClub,
                    ActualConfirmationTypeEnum.Commitment,
                    ActualConfirmationTypeEnum.PollDCF,
                    ActualConfirmationTypeEnum.PollNotDCF,
                    ActualConfirmationTypeEnum.Pin,
                    ActualConfirmationTypeEnum.TemporaryPassword,
                    ActualConfirmationTypeEnum.Questionnaire,
                    ActualConfirmationTypeEnum.ImageText
                };
                foreach (var actualConfirmationType in order) {
                    var confirmation = pendingConfirmations.Data.Confirmations
                        .FirstOrDefault(x => x.ActualConfirmationType == actualConfirmationType);
                    if (confirmation != null) {
                        Type commitmentPageType = GetCommitmentPageForConfirmation(confirmation);
                        if (commitmentPageType != null) {
                            var result = await (await NavigationService.SetRootAsync<BaseCommitmentPage>(
                                commitmentPageType,
                                parameter: confirmation)).WaitForResult<bool>();

                            if (result.Status == PageStatusResult.None ||
                                    !result.Value) {
                                Resolver.Resolve<IUserConfigService>().LogOut();
                                return false;
                            }
                        }
                    }
                }


                // The tutorial follows only when a listed type other than ImageText was pending
                // and tutorial assets are configured.
                if (pendingConfirmations.Data.Confirmations.Any(
                        x => x.ActualConfirmationType != ActualConfirmationTypeEnum.ImageText &&
                             order.Contains(x.ActualConfirmationType)) &&
                    GlobalConfig.TutorialAssets != null) {
                    await (await NavigationService.SetRootAsync<TutorialCommitmentPage>())
                        .WaitForResult<bool>();
                }
            }

            return true;
        }

        /// <summary>
        /// Both poll types share the web-view page. Any type not listed returns null, and
        /// ShowCommitmentPage then skips that confirmation.
        /// </summary>
        private Type GetCommitmentPageForConfirmation(Index confirmation) {
            switch (confirmation.ActualConfirmationType) {
                case ActualConfirmationTypeEnum.Commitment:
                    return typeof(CommitmentPage);

                case ActualConfirmationTypeEnum.PollDCF:
                    return typeof(WebViewCommitmentPage);

                case ActualConfirmationTypeEnum.PollNotDCF:
                    return typeof(WebViewCommitmentPage);

                case ActualConfirmationTypeEnum.Pin:
                    return typeof(MemberPinCommitmentPage);

                case ActualConfirmationTypeEnum.TemporaryPassword:
                    return typeof(ChangeTemporaryPasswordCommitmentPage);

                case ActualConfirmationTypeEnum.HomeClub:
                    return typeof(SelectHomeClubCommitmentPage);

                case ActualConfirmationTypeEnum.Questionnaire:
                    return typeof(QuestionnaireCommitmentPage);

                case ActualConfirmationTypeEnum.ImageText:
                    return typeof(ImageSlidesCommitmentPage);

                default:
                    return null;
            }
        }

        /// <summary>
        /// The default reports that no home page was shown; apps override it.
        /// </summary>
        public virtual Task<bool> ShowHomePage() {
            return Task.FromResult(false);
        }

        /// <summary>
        /// The root is set without awaiting, and the flag is ignored by this default.
        /// </summary>
        public virtual void ShowLoginPage(bool doNotShowGettingStartedPage = false) {
            NavigationService.SetRootAsync<StubPage>(null, null, RootNavigationType.NavigationPage);
        }

        public virtual Task InitialAppSync() {
            return Task.FromResult(false);
        }

        public virtual bool CheckOfflinePermission() {
            return false;
        }

        public virtual Task ActivateOfflinePage() {
            return Task.FromResult(false);
        }


        #endregion

        #region Open Url

        /// <summary>
        /// The in-app browser is closed before the URL is passed on, and the provider's answer is
        /// returned as is.
        /// </summary>
        public bool HandleUrl(Uri url)
        {
            Resolver.Resolve<IBrowserService>().CloseBrowser();
            return Resolver.Resolve<IOpenUrlServiceProvider>().HandleUrl(url);
        }

        /// <summary>
        /// Links using the app's own scheme are handled in-process; any other scheme goes to the
        /// app link service.
        /// </summary>
        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            if (uri.Scheme == Resolver.Resolve<IConfiguration>().UrlScheme) {
                HandleUrl(uri);
            }
            else {
                Resolver.Resolve<IAppLinkService>().OpenLink(new AppLinkData {Link = uri});
            }
        }

        #endregion

        #region Platform independent screen orientation

        /// <summary>
        /// Fullscreen video allows all four orientations, while normal screens default to the two
        /// portrait ones below.
        /// </summary>
        public virtual InterfaceOrientations InterfaceOrientationsForFullscreenVideoPlayback
        {
            get { return InterfaceOrientations.Portrait | InterfaceOrientations.PortraitUpsideDown
                        | InterfaceOrientations.LandscapeLeft | InterfaceOrientations.LandscapeRight; }
        }

        public virtual InterfaceOrientations SupportedIntefaceOrientations
        {
            get { return InterfaceOrientations.Portrait | InterfaceOrientations.PortraitUpsideDown; }
        }

        public void OnOrientationChanged()
        {
            OrientationChanged();
        }

        #endregion

        #region Push Notification Lifecycle

        /// <summary>
        /// Defaults to off; OnStart passes this to the push service, and it also gates
        /// TryRegisteringForPushNotifications.
        /// </summary>
        protected virtual bool UsePushNotifications => false;

        public virtual void OnPushNotificationTokenObtained(string deviceToken) {
        }

        /// <summary>
        /// The event is raised only when the app opts in, so platform code that requests a token
        /// never sees it otherwise.
        /// </summary>
        public void TryRegisteringForPushNotifications()
        {
            if (UsePushNotifications) {
                PushNotificationTokenRequested();
            }
        }

        #endregion
    }
}
