/*
 * Drives the member app's startup and navigation. OnStart initialises navigation, runs the login
 * flow and registers for push notifications. The login flow either auto-logs in straight to home
 * or shows the getting-started and login pages. ShowHomePage first runs the commitment check, then
 * sets the master-detail root, records the app open, reopens the last app link and loads extra
 * data such as the session-rating prompt. Services registered in RegisterTypes are later fetched
 * through Resolver, and server app settings can rename page titles in SetupLocalizationOverrides.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform;
using App.Platform.Api.Controllers.Stats;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Pages.Auth;
using App.Platform.Pages.Commitment;
using App.Platform.Services.AppLinkService;
using App.Platform.Services.Navigation;
using App.Platform.Services.PaymentsService;
using App.Platform.Services.PreferenceService;
using App.Platform.Services.SettingsService;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Api.Models.Occurrences.Index;
using Member.Base.Popups;
using Member.Base.Services;
using Member.Base.Services.SettingsService;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using PlatformApplication = App.Platform.Application;

namespace Member.Base 
{
	public class Application : PlatformApplication
	{
		protected override void OnStart()
		{
			base.OnStart();
			NavigationService.InitializeAsync();
			ShowLoginPage();
			TryRegisteringForPushNotifications();
		}

		public override void RegisterTypes(IDependencyContainer c)
		{
			base.RegisterTypes(c);

			c.RegisterSingle<App.Platform.Services.Navigation.INavigationService, Member.Base.Services.NavigationService>();
			// Both registrations below capture this one local, so whichever resolves first creates
			// the instance and the concrete and interface lookups share it.
			Localization loc = null;
			c.RegisterSingle(() => loc ?? (loc = new Localization()));
			c.RegisterSingle<App.Platform.Localization.ILocalization>(() => loc ?? (loc = new Localization()));
			c.RegisterSingle(typeof(Brasalia.Core.Api.Tags));

			c.RegisterSingle<IBookingManager, Member.Base.Services.BookingManager>();
			c.RegisterSingle<IStripe, Member.Base.Services.Stripe>();

			// Registered with Register rather than RegisterSingle, unlike the services above.
			c.Register<IUserConfigService, Member.Base.Services.SettingsService.UserConfigService>();
		}

		protected override void SetupPageOverrides(IDependencyContainer c)
		{
			GlobalConfig.IsSocialsOnMenuLayout = true;
		}

		public override void OnPushNotificationTokenObtained(string deviceToken)
		{

		}

		/// <summary>
		/// Returns false and leaves navigation alone when the commitment page does not succeed;
		/// only on success does the home setup run.
		/// </summary>
		public override async Task<bool> ShowHomePage()
		{
			if (await ShowCommitmentPage())
			{
				ShowRootPage();
				StatsController.TrackAppOpen();
				Resolver.Resolve<IAppLinkService>().OpenLastLink();
				LoadExtendedData();
				return true;
			}

			return false;
		}

		public virtual void ShowRootPage(Type startHomePage = null, object homePageIntent = null)
		{
			// With no type passed, the home page is used as the detail page of a master-detail
			// root.
			startHomePage ??= typeof(Pages.Home.HomePage);
			NavigationService.SetRootAsync<App.Platform.Pages.ContentPage>(startHomePage, null, homePageIntent, RootNavigationType.MasterDetail);
		}

		public override async Task InitialAppSync()
		{
			var settings = Resolver.Resolve<IBookingManager>();
			await settings.InitializeLocation();
			await settings.InitializeLinkedClients();
		}

		public virtual bool ShouldShowGettingStartedPage => true;

		public virtual bool ShouldShowCommitmentPage() => true;

		public virtual bool ShouldShowTutorialPage => false;

		public virtual bool ShouldUseOAuthLogin => false;

		/// <summary>
		/// A successful autologin goes home and returns, so the getting-started and login pages are
		/// skipped. Otherwise getting-started is shown unless suppressed, and is awaited until it
		/// yields a result before the login root replaces it.
		/// </summary>
		public override async void ShowLoginPage(bool doNotShowGettingStartedPage = false)
		{
			base.ShowLoginPage(doNotShowGettingStartedPage);

			var userConfig = Resolver.Resolve<IUserConfigService>();
			var autologin = await userConfig.TryAutologin();
			if (autologin)
			{
				await ShowHomePage();
				return;
			}

			if (!doNotShowGettingStartedPage && ShouldShowGettingStartedPage)
			{
				await ShowGettingStartedPage();
			}

			if (ShouldUseOAuthLogin)
			{
				await NavigationService.SetRootAsync<Pages.Auth.OAuthLoginPage>();
			}
			else
			{
				await NavigationService.SetRootAsync<LoginPage>();
			}
		}

		public async Task ShowGettingStartedPage()
		{
			var page = await NavigationService.SetRootAsync<GettingStartedPage>();
			await page.WaitForResult<bool>();
		}

		protected override async void OnResume()
		{
			base.OnResume();

			var prefs = Resolver.Resolve<IBasePreferences>();
			// Only a remembered or current user re-runs the commitment check on resume. The root
			// is reset only when the commitment page is what is showing, so other screens stay
			// where they were.
			if (prefs.RememberMe != null || prefs.CurrentUser != null)
			{
				var commitmentResult = await ShowCommitmentPage();
				if (commitmentResult && MainPage is BaseCommitmentPage)
				{
					ShowRootPage();
				}
			}
		}

		/// <summary>
		/// Offline mode is allowed exactly when the current club has access control enabled.
		/// </summary>
		public override bool CheckOfflinePermission() => Resolver.Resolve<IBasePreferences>().CurrentClubSettings.AccessControlEnabled;

		public override async Task ActivateOfflinePage()
		{
			var page = await Resolver.Resolve<App.Platform.Services.Navigation.INavigationService>().PushModalAsync<App.Platform.Pages.EmptyIntent, Pages.Scan.GenerateQrCodePage>();
			// The QR page opens modally with its left navigation bar button removed.
			page.UpdateNavigationBar(NavigationBarLeftButton.None);
		}

		protected virtual async Task LoadExtendedData()
		{
			// The server is asked for the current user's occurrences that can be prompted, and the
			// last one in the returned list becomes the subject of the rating popup. An empty or
			// null list shows nothing.
			if (BaseConfig.EnableRateSession)
			{
				var lastOccurrenceRequest = new Request
				{
					UnifiedFilters = new Request.UnifiedFiltersHash
					{
						CanBePrompted = true,
						ClientId = Resolver.Resolve<IBasePreferences>().CurrentUser.Id
					}
				};
				var lastOccurrence = (await new OccurrencesController().IndexAsync(lastOccurrenceRequest)).Data.Occurrences?.LastOrDefault();

				if (lastOccurrence != null)
				{
					var rateSessionIntent = new RateSessionIntent
					{
						IsPrompt = true,
						OccurrenceId = lastOccurrence.Id,
						TrainerName = lastOccurrence.TrainerName,
						ServiceName = lastOccurrence.ServiceTitle,
						SessionDate = lastOccurrence.OccursAt
					};
					await Resolver.Resolve<App.Platform.Services.Navigation.IDialogService>().PushPopup<RateSessionPopup>(rateSessionIntent);
				}
			}
		}

		public override void SetupLocalizationOverrides()
		{
			var settings = Resolver.Resolve<IBasePreferences>().AppSettings;
			var loc = Resolver.Resolve<Localization>();

			// Each title comes from the first server entry whose section or button matches and
			// falls back to the built-in text when none matches. For example, a Services section
			// titled "Classes" makes ServicesPage.Title "Classes", while a missing entry keeps the
			// default.
			if (settings?.Sections != null)
			{
				loc.ServicesPage.Title = settings.Sections.FirstOrDefault(x => x.Section == Brasalia.Core.Api.Models.Serialize.MobileApplicationSection.Section.Services)?.Title ?? loc.ServicesPage.Title;
				loc.ServicePackagesPage.Title = settings.Sections.FirstOrDefault(x => x.Section == Brasalia.Core.Api.Models.Serialize.MobileApplicationSection.Section.ServicePackages)?.Title ?? loc.ServicePackagesPage.Title;
				loc.SchedulePage.ClubScheduleTitle = settings.Sections.FirstOrDefault(x => x.Section == Brasalia.Core.Api.Models.Serialize.MobileApplicationSection.Section.Occurrence)?.Title ?? loc.SchedulePage.ClubScheduleTitle;
				loc.TrainersPage.Title = settings.Sections.FirstOrDefault(x => x.Section == Brasalia.Core.Api.Models.Serialize.MobileApplicationSection.Section.Staff)?.Title ?? loc.TrainersPage.Title;
			}

			if (settings?.Workouts != null)
			{
				loc.WorkoutsPage.Title = settings.Workouts.FirstOrDefault(x => x.Button == Brasalia.Core.Api.Models.Serialize.MobileApplicationWorkout.Button.Workout)?.Title ?? loc.WorkoutsPage.Title;
				loc.AnnouncementsPage.Title = settings.Workouts.FirstOrDefault(x => x.Button == Brasalia.Core.Api.Models.Serialize.MobileApplicationWorkout.Button.Announcement)?.Title ?? loc.AnnouncementsPage.Title;
				loc.StopwatchPage.Title = settings.Workouts.FirstOrDefault(x => x.Button == Brasalia.Core.Api.Models.Serialize.MobileApplicationWorkout.Button.Stopwatch)?.Title ?? loc.StopwatchPage.Title;
			}
		}

		protected override bool UsePushNotifications => true;
	}
}
