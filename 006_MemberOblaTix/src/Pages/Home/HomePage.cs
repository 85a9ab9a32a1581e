/*
 * Rebuilds the member home page. SetupControls creates a gradient veil over the cover image, a
 * first-name welcome, two counter labels that start at "0", and a button that opens the account
 * web page. SetupLayout stacks these into a page grid with a scrolling section grid. LoadPageAsync
 * then fills the counters with this week's attended classes and door visits. CreateYourWeekSection
 * places those same label instances, so the values loaded later appear in the layout.
 */
using App.Platform.Api;
using App.Platform.Commands;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Pages.Commitment;
using App.Platform.Utils;
using Brasalia.Core.Api;
using Member.Base.Api.Controllers.Clubs;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Api.Models.DoorAccessLogs;
using Member.Base.Api.Models.Occurrences;
using Member.Base.Pages.Web;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using App.Platform.Pages;
using Member.Base.Pages.Home;
using App.Platform.Services.ResourceService;

namespace Member.OblaTix.Pages.Home
{
    [Provides(typeof(Member.Base.Pages.Home.HomePage))]
    public class HomePage : Member.Base.Pages.Home.HomePage
    {
        /// <summary>
        /// Gradient overlay that shares row 0 with CoverImage.
        /// </summary>
        BoxView _gradientBox;
        /// <summary>
        /// Its command opens a cookie web view of the member account page.
        /// </summary>
        Button ViewMyOblaTix { get; set; }

        /// <summary>
        /// Holds the count of this week's door access logs.
        /// </summary>
        Label VisitsLabel { get; set; }

        /// <summary>
        /// Holds the count of this week's attended occurrences.
        /// </summary>
        Label ClassesLabel { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            _gradientBox = new BoxView();
            _gradientBox.SetStyleClass("GradientBox");

            var color = Resolver.Resolve<IStyleManager>().GetGlobalResource<Color>("ColorsBrasaliaMain");
            // The colour is fully transparent up to offset 0.1 and fully opaque at 1.
            var colors = new GradientStopCollection() { new GradientStop(color.MultiplyAlpha(0), 0.1f), new GradientStop(color, 1f) };

            // Start (0,0) and end (0,1) run the gradient top to bottom, so the cover image fades
            // into the main colour.
            _gradientBox.Background = new LinearGradientBrush(colors, new Xamarin.Forms.Point(0, 0), new Xamarin.Forms.Point(0, 1));

            // Keeps only the first word, upper-cased; for example, "Ana Lima" becomes "ANA". With
            // no current user, name is null and becomes "" below.
            var name = BasePreferences.CurrentUser?.Name.ToUpper().Split(" ")[0];
            var welcomeText = string.Format(Localization.HomePage.Hello.ToUpper(), name ?? "");

            WelcomeLabel = new Label
            {
                StyleClass = new[] { "LabelWelcome" },
                Text = welcomeText
            };

            VisitsLabel = new Label
            {
                StyleClass = new[] { "YourWeekValueLabelValue" },
                Text = "0"
            };

            ClassesLabel = new Label
            {
                StyleClass = new[] { "YourWeekValueLabelValue" },
                Text = "0"
            };

            // CornerRadius is set directly, alongside its style class.
            ViewMyOblaTix = new Button()
            {
                CornerRadius = 20,
                StyleClass = new[] { "ViewMyOblaTixButton" },
                Text = Localization.HomePage.ViewMyOblaTix,
                Command = new AsyncCommand(() =>
                {
                    return NavigationService.NavigateToAsync<CookieWebViewIntent, CookieWebViewPage>(new CookieWebViewIntent()
                    {
                        Title = Localization.WebMyAccount,
                        SourceUrl = "https://app.members-club.example/members/"
                    });
                })
            };
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            // Rows 0 to 4 hold, in order: separator, OccurrenceView, ban layout, separator, and
            // the your-week section.
            var grid = new Grid();
            grid.SetStyleClass("OccurrenceSectionGrid");

            grid.Children.Add(new ContentView { StyleClass = new[] { "Separator" } }, 0, 0);
            grid.Children.Add(OccurrenceView, 0, 1);
            grid.Children.Add(SetupBanLayout(), 0, 2);
            grid.Children.Add(new ContentView { StyleClass = new[] { "Separator" } }, 0, 3);
            grid.Children.Add(CreateYourWeekSection(), 0, 4);

            var scrollView = new ScrollView
            {
                Content = grid
            };

            var pageGrid = new Grid();
            pageGrid.SetStyleClass("PageLayout");

            // CoverImage and the gradient share row 0. The gradient is added later, so it draws on
            // top.
            pageGrid.Children.Add(CoverImage, 0, 0);
            pageGrid.Children.Add(_gradientBox, 0, 0);
            pageGrid.Children.Add(ProfileImage, 0, 1);
            pageGrid.Children.Add(WelcomeLabel, 0, 2);
            pageGrid.Children.Add(scrollView, 0, 3);
            pageGrid.Children.Add(scrollView, 0, 3);
            // Shares row 3 with the scroll view and, being added later, draws above it.
            pageGrid.Children.Add(ViewMyOblaTix, 0, 3);

            Content = pageGrid;
        }

        protected override async Task LoadPageAsync()
        {
            await base.LoadPageAsync();

            // Get Your Week value
            var currentDate = DateTime.UtcNow.Date;
            // Start of the current week, with Monday as the first day, computed from today's UTC
            // date. Both queries use it as Since.
            var monday = currentDate.GetStartDayOfWeek(DayOfWeek.Monday);

            // Classes (Upcoming workouts)
            var occurrencesController = new OccurrencesController();
            // Asks for the current user's attended occurrences since Monday, restricted to service
            // category id 5.
            var occurrencesResponse = await occurrencesController.IndexAsync(new Member.Base.Api.Models.Occurrences.Index.Request()
            {
                UnifiedFilters = new Member.Base.Api.Models.Occurrences.Index.Request.UnifiedFiltersHash
                {
                    ClientId = BasePreferences.CurrentUser?.Id,
                    Since = monday,
                    ServiceCategoryId = RequestHelper.NullOrArray(5L),
                    IsAttended = true
                },
                ClientId = BasePreferences.CurrentUser?.Id
            });
            // The label shows Data.Count, the number of records in this response.
            ClassesLabel.Text = occurrencesResponse.Data.Count.ToString();

            // Visits (Door access logs)
            var doorAccessLogsController = new DoorAccessLogsController();
            // This request sets no ClientId, only Since. It runs after the classes query, so a
            // failure there leaves Visits at "0".
            var responseDoorAccessLogs = await doorAccessLogsController.IndexAsync(new Member.Base.Api.Models.DoorAccessLogs.Index.Request()
            {
                UnifiedFilters = new Member.Base.Api.Models.DoorAccessLogs.Index.Request.UnifiedFiltersHash
                {
                    Since = monday
                }
            });
            // Visits shows the number of log records returned.
            VisitsLabel.Text = responseDoorAccessLogs.Data.Count.ToString();
        }

        /// <summary>
        /// Builds the your-week block: a header spanning two columns over value/caption pairs.
        /// </summary>
        View CreateYourWeekSection()
        {
            var grid = new Grid();
            grid.SetStyleClass("YourWeekLayout");

            var yourWeekLabel = new Label
            {
                StyleClass = new[] { "YourWeekLabel" },
                Text = Localization.HomePage.YourWeek,
            };

            grid.Children.Add(yourWeekLabel, 0, 0);
            // The header spans both columns, so it stays centred across the two-column layout
            // below.
            Grid.SetColumnSpan(yourWeekLabel, 2);

            var classesText = new Label
            {
                StyleClass = new[] { "YourWeekValueLabelText" },
                Text = Localization.HomePage.Classes
            };

            var visitsText = new Label
            {
                StyleClass = new[] { "YourWeekValueLabelText" },
                Text = Localization.HomePage.Visits
            };

            // The location check is read once, at layout time. Changing the home location later
            // does not rearrange this grid.
            if (BasePreferences.CurrentUser?.HomeLocationId == 171) // Home location without visits data
            {
                grid.Children.Add(ClassesLabel, 0, 1);
                grid.Children.Add(classesText, 0, 2);

                // With only classes shown, both labels span two columns to fill the width.
                Grid.SetColumnSpan(ClassesLabel, 2);
                Grid.SetColumnSpan(classesText, 2);
            }
            else
            {
                // Visits goes in column 0 and classes in column 1, each value above its caption in
                // row 2.
                grid.Children.Add(VisitsLabel, 0, 1);
                grid.Children.Add(visitsText, 0, 2);
                grid.Children.Add(ClassesLabel, 1, 1);
                grid.Children.Add(classesText, 1, 2);
            }

            return grid;
        }
    }
}
