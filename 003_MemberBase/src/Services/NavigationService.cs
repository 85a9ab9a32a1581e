/*
 * Builds the member app's bottom tab bar from the custom buttons in the app settings, and decides
 * what the back button does. InitializeBottomTabs keeps only OnDemand buttons, sorts them by
 * Position, and uses GetTabPage to map each button's section and area section to a page type. Each
 * tab's command stores the button's service category on the booking manager and then opens the
 * mapped page as the detail page. CurrentTabIndex holds the tapped tab's index only while
 * SetDetailPage runs. On commitment pages the back press is swallowed, and when a flyout has a
 * single-page stack it goes to the home page instead.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Models;
using App.Platform.Pages;
using App.Platform.Services.Navigation;
using App.Platform.Services.PreferenceService;
using App.Platform.Services.SettingsService;
using Brasalia.Core.Api.Models.MobileApplications.Settings;
using Brasalia.Core.Api.Models.Serialize.Club;
using Brasalia.Core.Api.Models.Serialize.MobileApplicationButton;
using Brasalia.Core.Api.Models.Serialize.MobileApplicationSection;
using App.Platform;
using App.Platform.Ioc;
using Member.Base.Pages.Announcement;
using Member.Base.Pages.Home;
using Member.Base.Pages.Menu;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.Services;
using Member.Base.Pages.ServicePackage;
using Member.Base.Pages.Trainers;
using Member.Base.Pages.Workouts;
using Xamarin.Forms;
using Button = Brasalia.Core.Api.Models.Serialize.MobileApplicationSection.Button;

namespace Member.Base.Services
{
    public class NavigationService : App.Platform.Services.Navigation.NavigationService
    {
        public override async Task InitializeAsync()
        {
        }
        
        public override void InitializeBottomTabs()
        {
            var runtimeSettings = Resolver.Resolve<IBookingManager>();
            var settings = Resolver.Resolve<IBasePreferences>().AppSettings;
            var buttons = settings?.CustomButtons?.Where(x => x.Button == Button.OnDemand).OrderBy(x => x.Position);
            var tabs = buttons?.ToArray();

            // When the bar is disabled or there are no OnDemand buttons, Tabs is not assigned
            // here, so any earlier value stays.
            if (!GlobalConfig.EnableTabsBar || tabs is null || tabs.Length < 1)
            {
                return;
            }

            Tabs = new TabItemModel[tabs.Length];

            for (var i = 0; i < tabs.Length; i++)
            {
                var button = tabs[i];
                // The page type is resolved once per button, outside the command. It is null for
                // sections GetTabPage does not map.
                var tabPageType = GetTabPage(button.Section, button.AreaSection);
                var tab = new TabItemModel
                {
                    Title = button.Title,
                    Icon = button.ButtonIconUrl,
                    Command = new Command(obj =>
                    {
                        object extra = null;
                        // Button is declared inside the loop, so each command captures its own
                        // button's category rather than the last one.
                        runtimeSettings.CurrentServiceCategory = button.ServiceCategory;

                        if (tabPageType == typeof(WorkoutCategoriesPage))
                        {
                            // Only the workout categories page gets extra data: the current club's
                            // id, or -1 when there are no club settings, plus the button title.
                            extra = new Lookup()
                            {
                                Id  = Resolver.Resolve<IBasePreferences>().CurrentClubSettings?.Id ?? -1,
                                Title = button.Title
                            };
                        }

                        // Obj is the command parameter. If the tapped tab passes its own model,
                        // for example the third one, the index is 2. Any other parameter gives -1.
                        CurrentTabIndex = Array.IndexOf(Tabs, obj);
                        SetDetailPage<object, App.Platform.Pages.ContentPage>(tabPageType, null, extra);
                        // The reset means a non-negative index only marks navigation that a tab
                        // started.
                        CurrentTabIndex = -1;
                    })
                };

                Tabs[i] = tab;
            }
        }

        Type GetTabPage(Section section, AreaSection? areaSection)
        {
            Type tabPage = null;
            
            switch (section)
            {
                case Section.Services:
                    tabPage = typeof(ServicesPage);
                    break;
                case Section.Packages:
                    tabPage = typeof(ServicePackagesPage);
                    break;
                case Section.Schedule:
                    tabPage = typeof(ClubSchedulePage);
                    break;
                case Section.Trainers:
                    tabPage = typeof(TrainersPage);
                    break;
                case Section.Area:
                    // A null area section, or any value other than these three, leaves tabPage
                    // null for Section.Area.
                    if (areaSection.HasValue && areaSection == AreaSection.Timer)
                    {
                        tabPage = typeof(App.Platform.Pages.Stopwatch.StopwatchPage);
                    }
                    else if (areaSection.HasValue && areaSection == AreaSection.OnDemand)
                    {
                        tabPage = typeof(WorkoutCategoriesPage);
                    }
                    else if (areaSection.HasValue && areaSection == AreaSection.Encouragements)
                    {
                        tabPage = typeof(AnnouncementCategoriesPage);
                    }
                    break;
                case Section.Home:
                    tabPage = typeof(HomePage);
                    break;
                case Section.BookedClasses:
                    tabPage = typeof(MySchedulePage);
                    break;
            }

            return tabPage;
        }

        public override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so a commitment page cannot be left with
            // hardware back.
            if (TopPage is App.Platform.Pages.Commitment.BaseCommitmentPage)
            {
                return true;
            }
            
            // At the root of a flyout's main navigation, back returns to the home page rather than
            // falling through to the base handling.
            if (Application.Current.MainPage is FlyoutPage && MainNavigation.NavigationStack.Count == 1 && !(TopPage is HomePage))
            {
                SetDetailPage<HomePage>();
                return true;
            }
            
            return base.OnBackButtonPressed();
        }

        protected override Page GetMenuPage()
        {
            var menu = Resolver.Resolve<MenuPage>();
            // The menu is set up and its intent cleared each time it is requested.
            menu.SetupPage();
            menu.SetIntent(null);
            return menu;
        }
    }
}
