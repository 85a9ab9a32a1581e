/*
 * Turns push notifications and app links into in-app navigation. ReceivePush and OpenPush save the
 * payload as the last push and record a stats event. OpenPush and OpenLink then queue work:
 * HandleAuth decides whether the link may go ahead, and a stored handler either resolves the
 * link's fragment into a target page type, page configurator and intent (HandleLink) or prepares a
 * session-rating popup (HandleRateYourSession). OpenLastLink runs that queued work only once a
 * real page is on top of the navigation stack, navigates to the resolved target and then clears
 * every piece of pending state, so the order is always queue first, then deliver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using App.Platform;
using App.Platform.Api.Controllers.Stats;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Pages.Auth;
using App.Platform.Pages.Documents;
using App.Platform.Pages.Stopwatch;
using App.Platform.Popups;
using App.Platform.Providers;
using App.Platform.Services;
using App.Platform.Services.AppLinkService;
using App.Platform.Services.Navigation;
using App.Platform.Services.PreferenceService;
using App.Platform.Services.SettingsService;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Serialize;
using Brasalia.Core.Extensions;
using Member.Base.Api.Controllers;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Controllers.Shop.Products;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Serialize;
using Member.Base.Api.Models.Serialize.Occurrence;
using Member.Base.Api.Models.Serialize.TimeSlot;
using Member.Base.Pages.Announcement;
using Member.Base.Pages.Club;
using Member.Base.Pages.Feedback;
using Member.Base.Pages.Home;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.Services;
using Member.Base.Pages.Settings;
using Member.Base.Pages.Shop;
using Member.Base.Pages.ServicePackage;
using Member.Base.Pages.Trainers;
using Member.Base.Pages.Workouts;
using Member.Base.Popups;
using AnnouncementController = Member.Base.Api.Controllers.Media.AnnouncementsController;
using AnnouncementCategoryController = Member.Base.Api.Controllers.Media.AnnouncementCategoriesController;
using DirectoryController = Member.Base.Api.Controllers.DirectoriesController;
using OccurrenceController = Member.Base.Api.Controllers.Schedule.OccurrencesController;
using PaymentController = Member.Base.Api.Controllers.TransactionsController;
using ServicePackageController = Member.Base.Api.Controllers.Services.ServicePackagesController;
using TrainerController = Member.Base.Api.Controllers.Users.TrainersController;
using WorkoutController = Member.Base.Api.Controllers.Media.WorkoutsController;
using TimeSlotController = Member.Base.Api.Controllers.Schedule.AppointmentsController;
using App.Platform.Api;
using Lookup = Brasalia.Core.Api.Models.Serialize.Club.Lookup;
using OperationNameEnum = Brasalia.Core.Api.Models.Stats.Create.Request.TickHash.OperationNameEnum;
using PlatformApplication = App.Platform.Application;
using WorkoutCategory = Member.Base.Api.Models.Serialize.WorkoutCategory;
using ServiceCategory = Brasalia.Core.Api.Models.Serialize.ServiceCategory;
using ContentProviderCategory = Brasalia.Core.Api.Models.Serialize.ContentProviderCategory;
using AnnouncementCategory = Brasalia.Core.Api.Models.Serialize.AnnouncementCategory;

namespace Member.Base.Services.AppLinkService
{
    /// <summary>
    /// Registered as one shared instance, so the pending handlers and the Model, Lambda, Intent and
    /// Data target persist between calls until OpenLastLink consumes them.
    /// </summary>
    [Provides(typeof(IAppLinkService), Singleton = true)]
    public class AppLinkService : IAppLinkService
    {
        /// <summary>
        /// Deferred work for links, set by OpenLink; it resolves the link through HandleLink while
        /// a loading popup is shown.
        /// </summary>
        private Func<Task> _linkHandler;
        /// <summary>
        /// Deferred login set by HandleAuth for an /apps link with an identifier; OpenLastLink
        /// starts it without awaiting.
        /// </summary>
        private Func<Task> _authHandler;
        /// <summary>
        /// Deferred work for a notification that names an occurrence but has no link; it may leave
        /// a RateSessionIntent in Intent for OpenLastLink to show.
        /// </summary>
        private Func<Task> _rateSessionHandler;
        private readonly IDialogService _dialogService;
        private readonly IBookingManager _bookingManager;
        private readonly IBasePreferences _basePreferences;

        /// <summary>
        /// Page type to navigate to once the pending handler has run; null means no navigation.
        /// HandleLink sets it together with Lambda and Intent.
        /// </summary>
        public Type Model { get; private set; }
        /// <summary>
        /// Optional callback applied to the created page, used to copy an id, model or flag
        /// captured from the link into it; each one ignores pages of other types.
        /// </summary>
        public Action<ContentPage> Lambda { get; private set; }
        /// <summary>
        /// Optional object handed over with the target page; after a rate-session handler it is the
        /// argument of the popup instead.
        /// </summary>
        public object Intent { get; private set; }
        /// <summary>
        /// Payload of the notification being handled; OpenLastLink reads its Message when no
        /// handler is pending.
        /// </summary>
        public AppLinkData Data { get; private set; }

        public AppLinkService(IBookingManager bookingManager, IDialogService dialogService)
        {
            // Preferences are resolved here rather than injected like the other two dependencies;
            // HandleLink reads the current user and club settings from them.
            _basePreferences = Resolver.Resolve<IBasePreferences>();
            _bookingManager = bookingManager;
            _dialogService = dialogService;
        }

        public void ReceivePush(AppLinkData data)
        {
            // Saves the payload as the last push and records a received event; unlike OpenPush,
            // nothing is opened.
            Resolver.Resolve<IPreferencesService>().Save(AppPrefs.LAST_PUSH_NOTIFICATION, data);
            StatsController.TrackPushNotificationEvent(OperationNameEnum.PushNotificationReceived, data.CommunicationId);
        }

        public void OpenPush(AppLinkData data)
        {
            // Same bookkeeping as ReceivePush but with the opened event, after which the payload
            // takes the normal link path.
            Resolver.Resolve<IPreferencesService>().Save(AppPrefs.LAST_PUSH_NOTIFICATION, data);
            StatsController.TrackPushNotificationEvent(OperationNameEnum.PushNotificationOpened, data.CommunicationId);

            OpenLink(data);
        }

        public void OpenLink(AppLinkData data)
        {
            try
            {
                // The previous target is reset before evaluating the new payload; pending handlers
                // are not touched here and are cleared only after OpenLastLink has run them.
                Data = null;
                Model = null;
                Lambda = null;
                Intent = null;

                // HandleAuth returns false for /apps links, which only set up a login, and when no
                // remembered login exists; in both cases no link or rating work is queued, though
                // OpenLastLink is still called below.
                if (HandleAuth(data.Link))
                {
                    Data = data;

                    if (data.Link != null)
                    {
                        // HandleLink is deferred rather than called now, so page resolution and
                        // its API requests happen only when OpenLastLink finds a usable page on
                        // top.
                        _linkHandler = async () =>
                        {
                            _dialogService.ShowLoadingPopup();
                            try
                            {
                                await HandleLink(data.Link);
                            }
                            catch (Exception e)
                            {
                                Resolver.Resolve<ILoggingServiceProvider>().Error(e);
                            }
                            // Runs after a caught error too, so a HandleLink failure does not
                            // leave the loading popup open.
                            _dialogService.HideLoadingPopup();
                        };
                    }
                    else if (data.OccurrenceId.HasValue)
                    {
                        // Used only when the payload has no link; the rating popup itself is
                        // pushed by OpenLastLink after this handler completes.
                        _rateSessionHandler = async () =>
                        {
                            _dialogService.ShowLoadingPopup();
                            await HandleRateYourSession(data.OccurrenceId.Value);
                            _dialogService.HideLoadingPopup();
                        };
                    }
                }

                // Called in every case, so queued work, including an auth handler, is attempted at
                // once when the app is already showing a page.
                OpenLastLink();
            }
            catch (Exception e)
            {
                // Hides the loading popup in case the failure came after it was shown.
                Resolver.Resolve<ILoggingServiceProvider>().Error(e);
                _dialogService.HideLoadingPopup();
            }
        }

        /// <summary>
        /// async void, so callers cannot await it; a later call delivers work that an earlier call
        /// left pending because no usable page was on top.
        /// </summary>
        public async void OpenLastLink()
        {
            var navigationService = Resolver.Resolve<INavigationService>();
            // With no page or only StubPage on top nothing runs and nothing is cleared, so the
            // queued target waits for the next call.
            if (navigationService.TopPage != null && !(navigationService.TopPage is StubPage))
            {
                // Started without awaiting, so the switch to LoginPage proceeds alongside whatever
                // follows.
                _authHandler?.Invoke();
                // At most one branch runs: link handling wins over session rating, and the plain
                // message popup appears only when neither handler is pending.
                if (_linkHandler != null)
                {
                    await _linkHandler?.Invoke();
                }
                else if (_rateSessionHandler != null)
                {
                    await  _rateSessionHandler?.Invoke();

                    // Intent holds a RateSessionIntent only when HandleRateYourSession fetched an
                    // occurrence that can be rated; otherwise no popup is pushed.
                    if (Intent is RateSessionIntent rsp)
                    {
                        await _dialogService.PushPopup<RateSessionPopup>(rsp);
                    }
                }
                else if (!string.IsNullOrEmpty(Data?.Message))
                {
                    // A notification with text but no usable link or occurrence shows its message
                    // in a confirmation popup titled Notification.
                    await _dialogService.PushConfirmationPopup("Notification", Data.Message);
                }

                // Model comes from HandleLink, which has finished by this point because the link
                // handler was awaited above.
                if (Model != null)
                {
                    // Navigation happens only when the main page is a FlyoutPage whose detail is a
                    // NavigationPage; otherwise the resolved target is dropped by the reset below.
                    if ((((Xamarin.Forms.Application)PlatformApplication.Instanse)?.MainPage as Xamarin.Forms.FlyoutPage)?.Detail is Xamarin.Forms.NavigationPage)
                    {
                        // HomePage is opened through the generic overload; the fallback route that
                        // picks it sets no Lambda or Intent.
                        if (Model == typeof(HomePage))
                        {
                            navigationService.SetDetailPage<HomePage>();
                        }
                        else
                        {
                            // Lambda and Intent are handed over together with the resolved page
                            // type.
                            navigationService.SetDetailPage(Model, Lambda, Intent);
                        }
                    }
                }

                // Everything is cleared after one delivery so that a later OpenLastLink call does
                // not navigate to the same target again.
                Model = null;
                Lambda = null;
                Intent = null;
                Data = null;
                _linkHandler = null;
                _authHandler = null;
                _rateSessionHandler = null;
            }
        }

        /// <summary>
        /// A missing key yields an empty string rather than null; the callers' long.TryParse and
        /// DateTime.TryParse then fail on it, leaving 0 or DateTime.MinValue.
        /// </summary>
        private string GetParam(Dictionary<string, string> dictionary, string key)
        {
            if (!dictionary.ContainsKey(key))
                return string.Empty;
            return dictionary[key];
        }

        /// <summary>
        /// Splits a query string into key/value pairs. Example: "?a=1&amp;b=2&amp;a=3" loses the
        /// leading '?', splits into three parts and yields a=1 and b=2; the second a is ignored
        /// because the first occurrence of a key wins.
        /// </summary>
        private Dictionary<string, string> ParseParams(string query)
        {
            // Decoding happens first, so the splitting below works on decoded text.
            query = WebUtility.UrlDecode(query);
            var retval = new Dictionary<string, string>();
            // Null, empty and one-character input give an empty dictionary, so a lone '?' produces
            // no parameters.
            if (!string.IsNullOrEmpty(query) && query.Length > 1)
            {
                query = query.TrimStart('?');
                foreach (var keyValuePairString in query.Split('&'))
                {
                    // A part without '=' gets an empty value; for "a=b=c" only "b" is kept as the
                    // value of a.
                    var pair = keyValuePairString.Split('=');
                    if (!retval.ContainsKey(pair[0]))
                        retval.Add(pair[0], pair.Length > 1 ? pair[1] : string.Empty);
                }
            }

            return retval;
        }

        /// <summary>
        /// Decides whether the link may be acted on. An /apps link never proceeds to page
        /// navigation: with an identifier query parameter it only queues a login on LoginPage as
        /// that identifier. Any other link, or no link at all, proceeds only while RememberMe is
        /// set.
        /// </summary>
        private bool HandleAuth(Uri link)
        {
            var basePrefs = Resolver.Resolve<IBasePreferences>();

            // link is null for payloads carrying only an occurrence or a message; the
            // null-conditional sends that case to the RememberMe check.
            if (link?.AbsolutePath == "/apps")
            {
                ParseParams(link.Query).TryGetValue("identifier", out var identifier);
                if (!string.IsNullOrEmpty(identifier))
                {
                    // The identifier is captured now and used when OpenLastLink later starts this
                    // handler, which replaces the navigation root with LoginPage.
                    _authHandler = async () =>
                    {
                        var navigationService = Resolver.Resolve<INavigationService>();
                        await navigationService.SetRootAsync<LoginPage>((page) =>
                        {
                            page.BackdoorLoginAsUser(identifier);
                        });
                    };
                }

                return false;
            }
            else
            {
                return basePrefs.RememberMe != null;
            }
        }

        /// <summary>
        /// Fetches the occurrence and, only when the request succeeds and it can be rated, fills
        /// Intent with the popup data; any other outcome leaves Intent null and no popup appears.
        /// </summary>
        private async Task HandleRateYourSession(long occurrenceId)
        {
            var response = await new OccurrenceController().ShowAsync(occurrenceId);

            if (response.IsSuccessStatusCode)
            {
                var model = response.Data.Occurrence;

                if (model.CanBeRated)
                {
                    Intent = new RateSessionIntent
                    {
                        OccurrenceId = model.Id,
                        TrainerName = model.TrainerName,
                        ServiceName = model.ServiceTitle,
                        SessionDate = model.OccursAt
                    };
                }
            }
        }

        /// <summary>
        /// Maps the link's fragment to a pending target by setting Model and, where needed, Lambda,
        /// Intent or shared booking and shop state. Some routes first load data from the API and
        /// set nothing when the request fails or the item is not found. Only the fragment after '#'
        /// is matched; the schedule route also reads the query written after it.
        /// </summary>
        private async Task HandleLink(Uri link)
        {
            #region Links

            // Patterns are unanchored and all evaluated up front; the else-if chain below fixes
            // precedence. Longer alternatives come before "schedule" so it does not swallow them,
            // and group 2 is whatever follows an optional '?'.
            var clubSchedule = Regex.Match(link.Fragment, "#/home/(schedule/timeslot|schedule/my_schedule|schedule/index|schedule)\\??(.*)");
            var servicesByCategory = Regex.Match(link.Fragment, "#/home/service-categories/overview/([0-9]+)/trainers");
            var trainerInformation = Regex.Match(link.Fragment, "#/home/service-categories/overview/([0-9]+)/trainer/([0-9]+)/?(services|packages|communicate|)\\??(.*)");
            var serviceInformation = Regex.Match(link.Fragment, "#/home/services/services/index/edit/([0-9]+)");
            var trainerServices = Regex.Match(link.Fragment, "#/home/service-categories/overview/([0-9]+)/(services|service-packages|products/show/|products)([0-9]+)?");
            var directories = Regex.Match(link.Fragment, "#/home/(directories/overview|directories/regions|directories)/?([0-9]+|)");
            // Also matches the transactions, profile, product-channels and billing fragments with
            // an empty group 1, which is why those routes are tested earlier in the chain.
            var settings = Regex.Match(link.Fragment, "#/home/settings/?(permissions|notifications|connections|packages|)/?([0-9]+|)");
            var paymentTransaction = Regex.Match(link.Fragment, "#/home/settings/transactions/?([0-9]+|)");
            var settingsProfile = Regex.Match(link.Fragment, "#/home/settings/profile/(edit|password)");
            var productChannel = Regex.Match(link.Fragment, "#/home/settings/product-channels/overview/([0-9]+)");
            var billings = Regex.Match(link.Fragment, "#/home/settings/billing/?(edit|billing-address|shipping-address|)");
            var workouts = Regex.Match(link.Fragment, "#/home/my-development/workouts/?(index/workout/|index/all|index/my|index|)([0-9]+|)/?(show|)");
            var workoutCategories = Regex.Match(link.Fragment, "#/home/my-development/workout-categories/?(index/edit/|)([0-9]+)?/?(my|)");
            // Groups: 1 is "overview/" or empty, 2 the category id, 3 the sub-route, 4 the
            // announcement id; "announcements/index/show" precedes "announcements" so the longer
            // form is captured.
            var announcements = Regex.Match(link.Fragment, "#/home/my-development/announcement-categories/?(overview/|)([0-9]+|)/?(announcements/index/show|announcements|)/?([0-9]+|)");
            var sessions = Regex.Match(link.Fragment, "#/home/schedule/occurrences/([0-9]+)");
            // Matches every fragment containing "#/home", so it is tested last and acts as the
            // fallback; with none of the listed pages after it, group 1 is empty and HomePage is
            // chosen.
            var page = Regex.Match(link.Fragment, "#/home/?(cart|stopwatch|feedback|shop/merchandise|)");

            #endregion

            var scheme = link.Scheme == Resolver.Resolve<IConfiguration>().UrlScheme;

            // Tested before the schedule route because "#/home/schedule/occurrences/5" also
            // matches clubSchedule, with "schedule" in group 1 and "/occurrences/5" in group 2.
            if (sessions.Success)
            {
                // A failed parse leaves 0, which is still handed to the page.
                long.TryParse(sessions.Groups[1].Value, out long occurrence);

                // The lambda captures occurrence and is applied later to the page created for
                // Model.
                Lambda = p =>
                {
                    if (p is OccurrencePage page)
                        page.ModelId = occurrence;
                };
                Model = typeof(OccurrencePage);
            }
            else if (clubSchedule.Success)
            {
                var item = clubSchedule.Groups[1].Value;
                var scheduleParams = ParseParams(clubSchedule.Groups[2].Value);

                switch (item)
                {
                    case "schedule":
                    case "schedule/index":
                        var uri = new Uri(link.AbsoluteUri.Replace("/#", ""));
                        scheduleParams = ParseParams(uri.Query.Replace("?", ""));
                        Lambda = p =>
                        {
                            if (p is BaseSchedulePage page)
                                page.AppLinksParameters = scheduleParams;
                        };
                        Model = typeof(ClubSchedulePage);
                        break;
                    case "schedule/my_schedule":
                        Model = typeof(MySchedulePage);
                        break;
                    case "schedule/timeslot":
                        // The text after "schedule/timeslot?" carries trainer_activity_id and
                        // since; missing or unparsable values fall back to 0 and
                        // DateTime.MinValue.
                        var activityIdParam = clubSchedule.Groups[2].Value;
                        var clubScheduleArgs = ParseParams(activityIdParam);
                        var activityId = GetParam(clubScheduleArgs, "trainer_activity_id");
                        var sinceParam = GetParam(clubScheduleArgs, "since");
                        long.TryParse(activityId, out var trainerActivityId);
                        DateTime.TryParse(sinceParam, out var since);
                        // The requested window runs from since to seven days later.
                        var till = since.AddDays(7);

                        var response = await new TimeSlotController().TimeSlotsAsync(new Member.Base.Api.Models.Appointments.TimeSlots.Request()
                        {
                            TrainerActivityId = trainerActivityId,
                            ClientId = _basePreferences.CurrentUser?.Id,
                            Since = since,
                            Till = till
                        });

                        if (response.IsSuccessStatusCode)
                        {
                            // Only a slot starting exactly at since is used; with no match Model
                            // stays null and nothing opens.
                            var model = response.Data.TimeSlots.FirstOrDefault(x => x.Since == since);

                            if (model != null)
                            {
                                Intent = model;
                                Model = typeof(BookTimeslotPage);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            else if (servicesByCategory.Success)
            {
                long.TryParse(servicesByCategory.Groups[1].Value, out var categoryId);
                // The category goes into the booking manager instead of to the page; only its id
                // is known from the link.
                _bookingManager.CurrentServiceCategory = new ServiceCategory.Index
                {
                    Id = categoryId
                };

                Model = typeof(TrainersPage);
            }
            else if (trainerInformation.Success)
            {
                // Groups: 1 category id, 2 trainer id, 3 sub-route or empty, 4 the text after an
                // optional '?'.
                long.TryParse(trainerInformation.Groups[1].Value, out var categoryId);
                long.TryParse(trainerInformation.Groups[2].Value, out var trainerId);
                var paramsPart = trainerInformation.Groups[4].Value;
                var trainerInformationArgs = ParseParams(paramsPart);

                _bookingManager.CurrentServiceCategory = new ServiceCategory.Index
                {
                    Id = categoryId
                };

                var item = trainerInformation.Groups[3].Value;

                // No sub-route: only the trainer id is handed to TrainerPage and no request is
                // made here.
                if (string.IsNullOrEmpty(item))
                {
                    Lambda = page =>
                    {
                        if (page is TrainerPage trainerPage)
                            trainerPage.ModelId = trainerId;
                    };
                    Model = typeof(TrainerPage);
                }
                else
                {
                    // Every sub-route needs the trainer record; on a failed request nothing is set
                    // and the link opens nothing.
                    var result = await new TrainerController().ShowAsync(trainerId);

                    if (result.IsSuccessStatusCode)
                    {
                        switch (item)
                        {
                            case "communicate":
                                Lambda = page =>
                                {
                                    if (page is FeedbackPage feedbackPage)
                                        feedbackPage.Trainer = result.Data.Trainer;
                                };
                                Model = typeof(FeedbackPage);
                                break;
                            // "services" counts only without a query; "services?..." falls to the
                            // default case and sets nothing.
                            case "services" when string.IsNullOrEmpty(paramsPart):
                                Lambda = page =>
                                {
                                    if (page is TrainerActivitiesPage activitiesPage)
                                        activitiesPage.Trainer = result.Data.Trainer;
                                };
                                Model = typeof(TrainerActivitiesPage);
                                break;
                            case "packages":
                                // A missing or unparsable package_id gives 0, which opens the
                                // trainer's package list instead of one package.
                                long.TryParse(GetParam(trainerInformationArgs, "package_id"), out var packageId);
                                if (packageId == 0)
                                {
                                    Lambda = page =>
                                    {
                                        if (page is TrainerServicePackagesPage servicePackagesPage)
                                            servicePackagesPage.Trainer = result.Data.Trainer;
                                    };
                                    Model = typeof(TrainerServicePackagesPage);
                                }
                                else
                                {
                                    // Loads the trainer's packages sorted by position and picks
                                    // the one with package_id; an id outside that list opens
                                    // nothing.
                                    var response = await new ServicePackageController().IndexAsync(new Member.Base.Api.Models.ServicePackages.Index.Request()
                                    {
                                        UnifiedFilters = new Member.Base.Api.Models.ServicePackages.Index.Request.UnifiedFiltersHash()
                                        {
                                            TrainerId = trainerId,
                                        },
                                        UnifiedSorting = new Member.Base.Api.Models.ServicePackages.Index.Request.UnifiedSortingHash()
                                        {
                                            Position = true
                                        }
                                    });

                                    if (response.IsSuccessStatusCode)
                                    {
                                        var model = response.Data.ServicePackages.FirstOrDefault(x => x.Id == packageId);

                                        if (model != null)
                                        {
                                            // An already subscribed package leads to the client's
                                            // own package list; otherwise the detail page gets the
                                            // id and whether it can be subscribed to.
                                            if (model.Subscribed == true)
                                            {
                                                Model = typeof(ClientServicePackagesPage);
                                            }
                                            else
                                            {
                                                Lambda = p =>
                                                {
                                                    if (p is ServicePackagePage packagesPage)
                                                    {
                                                        packagesPage.ModelId = model.Id;
                                                        packagesPage.Subscribable = model.Subscribable;
                                                    }
                                                };
                                                Model = typeof(ServicePackagePage);
                                            }
                                        }
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            else if (serviceInformation.Success)
            {
                // The service id goes straight to ServicePage without a request.
                long.TryParse(serviceInformation.Groups[1].Value, out var serviceId);

                Lambda = p =>
                {
                    if (p is ServicePage page)
                        page.ModelId = serviceId;
                };
                Model = typeof(ServicePage);
            }
            else if (trainerServices.Success)
            {
                // Groups: 1 category id, 2 sub-route, 3 optional product id directly after
                // "products/show/"; a bare "products" matches but has no case and opens nothing.
                long.TryParse(trainerServices.Groups[1].Value, out var categoryId);
                var item = trainerServices.Groups[2].Value;

                _bookingManager.CurrentServiceCategory = new ServiceCategory.Index
                {
                    Id = categoryId
                };

                switch (item)
                {
                    case "services":
                        Model = typeof(ServicesPage);
                        break;
                    case "service-packages":
                        Model = typeof(ServicePackagesPage);
                        break;
                    case "products/show/":
                        long.TryParse(trainerServices.Groups[3].Value, out var productId);

                        // The product is looked up among the active products of the link's
                        // category, so a product from another category is not found.
                        var response = await new ContentProviderProductsController().IndexAsync(new Member.Base.Api.Models.ContentProviderProducts.Index.Request()
                        {
                            UnifiedFilters = new Member.Base.Api.Models.ContentProviderProducts.Index.Request.UnifiedFiltersHash()
                            {
                                Inactive = false,
                                CategoryIds = RequestHelper.NullOrArray(categoryId.ToString())
                            }
                        });

                        if (response.IsSuccessStatusCode)
                        {
                            var model = response.Data.ContentProviderProducts.FirstOrDefault((x) => x.Id == productId);

                            if (model != null)
                            {
                                // The selected product is written into the shared
                                // BaseShopPage.ShopIntent, and that same object is passed on as
                                // Intent.
                                BaseShopPage.ShopIntent.SelectedItem = model;
                                Intent = BaseShopPage.ShopIntent;
                                Model = typeof(ShopProductDetailPage);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            else if (directories.Success)
            {
                // Group 1 picks the route; group 2 is the directory id, empty when absent, which
                // parses to 0.
                var item = directories.Groups[1].Value;

                switch (item)
                {
                    case "directories/overview":
                        long.TryParse(directories.Groups[2].Value, out var id);

                        var response = await new DirectoryController().ShowAsync(id);

                        if (response.IsSuccessStatusCode)
                        {
                            Intent = new ClubDirectoryIntent()
                            {
                                SelectedClub = response.Data.Directory
                            };
                            Model = typeof(DirectoryClubDetails);
                        }
                        break;
                    case "directories/regions":
                        Model = typeof(DirectoryRegionsPage);
                        break;
                    case "directories":
                        Model = typeof(DirectoryClubsPage);
                        break;
                    default:
                        break;
                }
            }
            else if (paymentTransaction.Success)
            {
                // The transaction id is optional; without it (0) the history list opens.
                long.TryParse(paymentTransaction.Groups[1].Value, out var id);

                if (id == 0)
                {
                    Model = typeof(TransactionsHistoryPage);
                }
                else
                {
                    // Only the first 100 outgoing transactions (Income false) from the same
                    // calendar day a year ago up to today's date at midnight are searched; an id
                    // outside that set opens nothing.
                    var response = await new PaymentController().MoneyAsync(new Member.Base.Api.Models.Transactions.Money.Request()
                    {
                        Limit = new Member.Base.Api.Models.Transactions.Money.Request.LimitHash()
                        {
                            Start = 0,
                            Count = 100
                        },
                        UnifiedFilters = new Member.Base.Api.Models.Transactions.Money.Request.UnifiedFiltersHash()
                        {
                            Since = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).AddYears(-1),
                            Till = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day),
                            Income = false
                        }
                    });

                    if (response.IsSuccessStatusCode)
                    {
                        var model = response.Data.Data.FirstOrDefault(x => x.Id == id);

                        if (model != null)
                        {
                            // The receipt URL of the matching transaction is shown in PreviewPage.
                            Intent = new PreviewPageIntent
                            {
                                Url = (model.ReceiptUrl)
                            };
                            Model = typeof(PreviewPage);
                        }
                    }
                }
            }
            else if (settingsProfile.Success)
            {
                var item = settingsProfile.Groups[1].Value;

                switch (item)
                {
                    case "edit":
                        Model = typeof(SettingsProfilePage);
                        break;
                    case "password":
                        Model = typeof(SettingsChangePasswordPage);
                        break;
                    default:
                        break;
                }
            }
            else if (billings.Success)
            {
                // Group 1 is "edit", an address kind or empty; "edit" and empty both fall to the
                // default billing overview.
                var item = billings.Groups[1].Value;

                switch (item)
                {
                    case "billing-address":
                        // Both address routes open the same edit page; the intent type selects
                        // billing or shipping.
                        Intent = new EditBillingAddressIntent
                        {
                            Type = EditBillingAddressIntentType.Billing
                        };
                        Model = typeof(SettingsEditBillingAddressPage);
                        break;
                    case "shipping-address":
                        Intent = new EditBillingAddressIntent
                        {
                            Type = EditBillingAddressIntentType.Shipping
                        };
                        Model = typeof(SettingsEditBillingAddressPage);
                        break;
                    default:
                        Model = typeof(SettingsBillingPage);
                        break;
                }
            }
            else if (productChannel.Success)
            {
                long.TryParse(productChannel.Groups[1].Value, out var id);

                // The category id from the link is written into the shared ShopIntent, which
                // ShopProductsPage receives as its intent.
                BaseShopPage.ShopIntent.SelectedCategory = new ContentProviderCategory.Index()
                {
                    Id = id
                };
                Intent = BaseShopPage.ShopIntent;
                Model = typeof(ShopProductsPage);
            }
            else if (settings.Success)
            {
                // Group 1 is empty for "#/home/settings" and for settings sub-paths not listed in
                // the pattern, and both open SettingsPage.
                var item = settings.Groups[1].Value;

                switch (item)
                {
                    case "connections":
                    case "notifications":
                        Model = typeof(SettingsPreferencesPage);
                        break;
                    case "permissions":
                        Model = typeof(SettingsPermissionsPage);
                        break;
                    case "packages":
                        // Package id 0 (absent) opens the list; any other id opens that client
                        // package.
                        long.TryParse(settings.Groups[2].Value, out var packageId);
                        if (packageId == 0)
                        {
                            Model = typeof(ClientServicePackagesPage);
                        }
                        else
                        {
                            Lambda = p =>
                            {
                                if (p is ClientServicePackagePage packageDetailsPage)
                                    packageDetailsPage.ModelId = packageId;
                            };
                            Model = typeof(ClientServicePackagePage);
                        }
                        break;
                    default:
                        Model = typeof(SettingsPage);
                        break;
                }
            }
            else if (workouts.Success)
            {
                // Group 1 picks the route and group 2 holds the workout id after "index/workout/";
                // "index/all", "index" and an empty group all end in the default case.
                var item = workouts.Groups[1].Value;

                switch (item)
                {
                    case "index/workout/":
                        long.TryParse(workouts.Groups[2].Value, out var workoutId);

                        // All workouts are loaded without filters and searched locally for the id
                        // from the link.
                        var response = await new WorkoutController().IndexAsync();
                        if (response.IsSuccessStatusCode)
                        {
                            var workout = response.Data.Workouts.FirstOrDefault(x => x.Id == workoutId);
                            Lambda = p =>
                            {
                                if (p is WorkoutLandingPage landingPage)
                                    landingPage.Model = workout;
                            };

                            Model = typeof(WorkoutLandingPage);
                        }
                        break;
                    case "index/my":
                        Lambda = p =>
                        {
                            if (p is WorkoutsPage workoutsPage)
                                workoutsPage.ShowPrivateWorkoutsOnly = true;
                        };
                        Model = typeof(WorkoutsPage);
                        break;
                    default:
                        // Workout categories open for the current club, taken from
                        // CurrentClubSettings.
                        Intent = new Lookup()
                        {
                            Id = Resolver.Resolve<IBasePreferences>().CurrentClubSettings.Id
                        };
                        Model = typeof(WorkoutCategoriesPage);
                        break;
                }
            }
            else if (workoutCategories.Success)
            {
                // Group 2 is optional, so a fragment without an id parses to 0 and lists the
                // categories.
                long.TryParse(workoutCategories.Groups[2].Value, out var workoutCategoryId);
                if (workoutCategoryId == 0)
                {
                    Intent = new Lookup()
                    {
                        Id = Resolver.Resolve<IBasePreferences>().CurrentClubSettings.Id
                    };
                    Model = typeof(WorkoutCategoriesPage);
                }
                else
                {
                    // A group 3 equal to "my" limits the list to private workouts.
                    var filter = workoutCategories.Groups[3].Value;
                    Lambda = p =>
                    {
                        if (p is WorkoutsPage workoutsPage)
                            workoutsPage.ShowPrivateWorkoutsOnly = filter == "my";
                    };

                    Intent = new WorkoutCategory.Index()
                    {
                        Id = workoutCategoryId
                    };
                    Model = typeof(WorkoutsPage);
                }
            }
            else if (announcements.Success)
            {
                var item = announcements.Groups[1].Value;

                // Without "overview/" the route lists announcement categories, using the lookup id
                // -1.
                if (item == "overview/")
                {
                    long.TryParse(announcements.Groups[2].Value, out var categoryId);
                    // An empty group 3, as in "overview/5" alone, matches neither branch below and
                    // opens nothing.
                    item = announcements.Groups[3].Value;

                    if (item == "announcements/index/show")
                    {
                        long.TryParse(announcements.Groups[4].Value, out var announcementId);

                        var response = await new AnnouncementController().IndexAsync(new Member.Base.Api.Models.Announcements.Index.Request()
                        {
                            UnifiedFilters = new Member.Base.Api.Models.Announcements.Index.Request.UnifiedFiltersHash()
                            {
                                CategoryIds = RequestHelper.NullOrArray(categoryId),
                                Kind = null
                            }
                        });

                        if (response.IsSuccessStatusCode)
                        {
                            var model = response.Data.Announcements.FirstOrDefault((x) => x.Id == announcementId);
                            if (model != null)
                            {
                                // Text announcements are shown directly with the list item as
                                // intent; other kinds need the full record, whose content URL
                                // opens in PreviewPage with PDF sharing set from BaseConfig.
                                if(model.Kind == Brasalia.Core.Api.Models.Serialize.Announcement.KindEnum.Text)
                                {
                                    Intent = model;
                                    Model = typeof(AnnouncementPage);
                                }
                                else
                                {
                                    var details = await new AnnouncementController().ShowAsync(model.Id);
                                    if (details.IsSuccessStatusCode)
                                    {
                                        var announcementShow = details.Data.Announcement;
                                        Intent = new PreviewPageIntent()
                                        {
                                            Title = announcementShow?.Name,
                                            Url = announcementShow?.GetContentUrl(),
                                            AllowPdfSharing = BaseConfig.AllowPdfSharing
                                        };
                                        Model = typeof(PreviewPage);
                                    }
                                }
                            }
                        }
                    }
                    else if (item == "announcements")
                    {
                        long.TryParse(announcements.Groups[4].Value, out var announcementId);

                        // No trailing id: the category is looked up among enabled, non-overall
                        // categories sorted by priority; if it is not in that list, Intent is null
                        // but AnnouncementCategoryPage still opens.
                        if (announcementId == 0)
                        {
                            var response = await new AnnouncementCategoryController().IndexAsync(new Member.Base.Api.Models.AnnouncementCategories.Index.Request()
                            {
                                UnifiedFilters = new Member.Base.Api.Models.AnnouncementCategories.Index.Request.UnifiedFiltersHash()
                                {
                                    IsOverallCategory = false,
                                    Disabled = false
                                },
                                UnifiedSorting = new Member.Base.Api.Models.AnnouncementCategories.Index.Request.UnifiedSortingHash()
                                {
                                    Priority = true
                                }
                            });

                            if (response.IsSuccessStatusCode)
                            {
                                var category = response.Data.AnnouncementCategories.FirstOrDefault((x) => x.Id == categoryId);

                                Intent = category;
                                Model = typeof(AnnouncementCategoryPage);
                            }
                        }
                        else
                        {
                            // With a trailing id only the category id is passed and
                            // AnnouncementsPage opens; the trailing id itself is not used further.
                            Intent = new AnnouncementCategory.Index()
                            {
                                Id = categoryId
                            };
                            Model = typeof(AnnouncementsPage);
                        }
                    }
                }
                else
                {
                    Intent = new Lookup()
                    {
                        Id = -1
                    };
                    Model = typeof(AnnouncementCategoriesPage);
                }
            }
            else if (page.Success)
            {
                // cart and merchandise reuse the shared ShopIntent; merchandise also limits
                // ShopCategoriesPage to Fixed categories.
                switch (page.Groups[1].Value)
                {
                    case "cart":
                        Intent = BaseShopPage.ShopIntent;
                        Model = typeof(CartPage);
                        break;
                    case "shop/merchandise":
                        Lambda = page =>
                        {
                            if (page is ShopCategoriesPage shopCategoriesPage)
                                shopCategoriesPage.Type = ContentProviderCategory.TypeEnum.Fixed;
                        };
                        Intent = BaseShopPage.ShopIntent;
                        Model = typeof(ShopCategoriesPage);
                        break;
                    case "stopwatch":
                        Model = typeof(StopwatchPage);
                        break;
                    case "feedback":
                        Model = typeof(FeedbackPage);
                        break;
                    default:
                        Model = typeof(HomePage);
                        break;
                }
            }
        }
    }
}
