/*
 * Shows a landing screen for the one workout held in Model and lets the member start it.
 * SetupControls creates the controls and SetupLayout stacks them into a single grid, so the first
 * must run before the second. On load, the labels, landing image and start-button parameter come
 * from the workout. Timer workouts keep the start button hidden until every content file is
 * cached. Missing files are downloaded with a progress bar first, and then the background fades in
 * and reveals the button. Pressing start picks the next page by item type, and opening the page
 * records stats and analytics events when it is on top of the navigation stack.
 */
using App.Platform.Api.Controllers.Stats;
using App.Platform.Commands;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Providers;
using App.Platform.Utils;
using Brasalia.Core.Api;
using static Brasalia.Core.Api.Models.Stats.Create.Request;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Models.Serialize.Workout;
using Member.Base.Api.Models.Workouts.Show;
using Member.Base.Utils;
using Member.Base.Views;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Pages.Workouts
{
    [XamlRef("WorkoutLandingPage")]
    [Provides(typeof(WorkoutLandingPage))]
    public class WorkoutLandingPage : AsyncContentPageWithIntent<EmptyIntent>
    {
        /// <summary>
        /// Root of the page; SetupLayout fills it with controls that SetupControls must already
        /// have created.
        /// </summary>
        protected Grid PageLayout;

        /// <summary>
        /// Null whenever Model is not an Index; OnPageLoaded checks the type before calling
        /// PageLoadedForWorkout, which reads this freely.
        /// </summary>
        public Index Workout => Model as Index;

        public object Model { get; set; }

        public Image BackgroundImageControl { get; set; }

        public EscapeTitleLabel EscapeTitleLabel { get; set; }

        public Label SubtitleLabel { get; set; }

        public Label SummaryLabel { get; set; }

        public Label DescriptionLabel { get; set; }

        public Label PriceLabel { get; set; }

        public Button StartButton { get; set; }

        public BoxView ProgressBar { get; set; }

        public Image ProgressBarBackground { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            Title = Localization.WorkoutLandingPage.Title;

            PageLayout = new Grid();
            PageLayout.SetStyleClass("PageLayout");

            BackgroundImageControl = new Image();
            BackgroundImageControl.SetStyleClass("BackgroundImageControl");

            EscapeTitleLabel = new EscapeTitleLabel();
            EscapeTitleLabel.SetStyleClass("StackLayoutTextLabelEscapeTitle");

            SubtitleLabel = new Label();
            SubtitleLabel.SetStyleClass("StackLayoutTextLabelSubtitle");

            SummaryLabel = new Label();
            SummaryLabel.SetStyleClass("StackLayoutTextLabelSummary");

            DescriptionLabel = new Label();
            DescriptionLabel.SetStyleClass("StackLayoutTextLabelDescription");

            PriceLabel = new Label();
            PriceLabel.SetStyleClass("LabelPrice");

            // The bar and its background stay hidden except while timer content is downloading.
            ProgressBar = new BoxView() { IsVisible = false };
            ProgressBar.SetStyleClass("StackLayoutProgressBar");

            ProgressBarBackground = new Image() { IsVisible = false };
            ProgressBarBackground.SetStyleClass("StackLayoutBackgroundPrgrs");

            StartButton = new Button
            {
                Text = Localization.WorkoutLandingPage.StartButton,
                Command = new AsyncCommand<Index>(OnStartClicked)
            };
            StartButton.SetStyleClass("ButtonStart");
        }

        /// <summary>
        /// The order of the adds is the top-to-bottom order of the text; subclasses can override to
        /// change the stack.
        /// </summary>
        protected virtual StackLayout SetupLabelsLayout()
        {
            var layout = new StackLayout { StyleClass = new[] { "StackLayoutText" } };
            layout.Children.Add(EscapeTitleLabel);
            layout.Children.Add(SubtitleLabel);
            layout.Children.Add(SummaryLabel);
            layout.Children.Add(DescriptionLabel);
            return layout;
        }

        /// <summary>
        /// In a Grid, children added later are drawn over earlier ones where they overlap, so the
        /// background image goes first and the start button last.
        /// </summary>
        protected override void SetupLayout()
        {
            var labelsLayout = SetupLabelsLayout();

            PageLayout.Children.Add(BackgroundImageControl);
            PageLayout.Children.Add(labelsLayout);
            PageLayout.Children.Add(PriceLabel);
            PageLayout.Children.Add(ProgressBarBackground);
            PageLayout.Children.Add(ProgressBar);
            PageLayout.Children.Add(StartButton);

            Content = PageLayout;
        }

        /// <summary>
        /// Animates opacity from 0 to 1 over 1000 ms in 16 ms steps with the default linear easing,
        /// so about 500 ms in it is near 0.5; the start button is shown only when it finishes.
        /// </summary>
        protected virtual void SplashAnimation()
        {
            BackgroundImageControl.Animate("SplashAnimation",
                    t =>
                    {
                        BackgroundImageControl.Opacity = t;
                    },
                    16, 1000,
                    finished: (x, y) =>
                    {
                        StartButton.IsVisible = true;
                    }
                );
        }

        /// <summary>
        /// Only the star button's style class changes, filled for starred workouts; nothing happens
        /// if there is no star button.
        /// </summary>
        protected void UpdateToolbar(Index workout)
        {
            var toolbarStarButton = ToolbarStarButton;
            if (toolbarStarButton != null)
            {
                toolbarStarButton.SetStyleClass(workout.Starred ? "ToolbarStarFilledButton" : "ToolbarStarButton");
            }
        }

        /// <summary>
        /// Pages whose Model is not an Index get only the base behaviour.
        /// </summary>
        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();
            if (Model is Index workout)
            {
                PageLoadedForWorkout();
                UpdateToolbar(workout);
            }
        }

        /// <summary>
        /// Non-timer workouts show the start button at once, while the timer branch hides it again
        /// until content is ready.
        /// </summary>
        protected virtual async void PageLoadedForWorkout()
        {
            EscapeTitleLabel.Text = Workout.Title;
            SubtitleLabel.Text = Workout.SubTitle;
            DescriptionLabel.Text = Workout.Description;
            StartButton.IsVisible = true;
            PriceLabel.IsVisible = false;
            SummaryLabel.IsVisible = false;
            BackgroundImageControl.SourceFromCache(Workout.LandingImageUrl);
            StartButton.CommandParameter = Model;

            if (Workout.ItemType == Index.ItemTypeEnum.Timer)
            {
                // Opacity 0 lets SplashAnimation fade the image in from fully transparent.
                BackgroundImageControl.Opacity = 0;
                StartButton.IsVisible = false;
                // Downloading is skipped when every content URL already has a cached file.
                if (!await ContentDownloaded())
                {
                    ProgressBar.IsVisible = true;
                    ProgressBarBackground.IsVisible = true;
                    // Distinct drops repeated URLs so each file is fetched once; progress is
                    // pushed to the main thread because UpdateProgressBar changes controls.
                    Resolver.Resolve<FileDownloader>()
                        .DownloadFileCollection(Workout.ShowModel.ContentUrls().Distinct().ToList(), progress =>
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                UpdateProgressBar(progress);
                            });
                        }, GenerateCts());
                }
                else
                {
                    SplashAnimation();
                }
            }

            // Events are sent only when this page is the top of the stack; a null Navigation or
            // stack skips them.
            if (Navigation?.NavigationStack?.LastOrDefault() == this)
            {
                var user = BasePreferences.CurrentUser;
                StatsController.TrackWorkoutEvent(TickHash.OperationNameEnum.AppOpenWorkout, Workout.Id);
                Resolver.Resolve<IAnalyticsServiceProvider>()
                    .TrackEvent(GetType().Name, ToEventDictionary(user.Id, Workout.Id, Workout.CategoryName, Workout.Title));
            }
        }

        /// <summary>
        /// Preview and Video workouts open their pages with just the workout id; every other type
        /// passes the whole workout to WorkoutPage.
        /// </summary>
        protected virtual async Task OnStartClicked(Index workout)
        {
            switch (workout.ItemType)
            {
                case Index.ItemTypeEnum.Preview:
                    await NavigationService.NavigateToAsync<PreviewExercisesPage.IntentType, PreviewExercisesPage>(
                        new PreviewExercisesPage.IntentType { WorkoutId = workout.Id }, true);
                    break;
                case Index.ItemTypeEnum.Video:
                    await NavigationService.NavigateToAsync<PreviewExercisesPage.IntentType, VideoWorkoutPage>(
                        new PreviewExercisesPage.IntentType { WorkoutId = workout.Id }, true);
                    break;
                default:
                    await NavigationService.NavigateToAsync<Index, WorkoutPage>(workout, true);
                    break;
            }
        }

        /// <summary>
        /// The bar spans the page width less 60: with Width 360 and progress 0.5 it is 150 wide. At
        /// 1 or more the bar hides and the splash starts.
        /// </summary>
        protected virtual void UpdateProgressBar(double progress)
        {
            ProgressBar.WidthRequest = progress * (Width - 60);
            if (progress >= 1)
            {
                this.ProgressBar.IsVisible = false;
                this.ProgressBarBackground.IsVisible = false;
                SplashAnimation();
            }
        }

        /// <summary>
        /// Fetches the workout details first when they are missing and stores them on the workout
        /// so later calls reuse them. The result is false at the first URL without a cached file.
        /// It is true when every URL is cached, when the list is empty or when the details could
        /// not be fetched.
        /// </summary>
        private async Task<bool> ContentDownloaded()
        {
            if (Workout?.ShowModel == null)
            {
                var response = await new WorkoutsController().ShowAsync(Workout.Id);
                if (response.IsSuccessStatusCode)
                    Workout.ShowModel = response.Data.Workout;
            }
            if (Workout?.ShowModel != null)
            {
                var allPathes = Workout.ShowModel.ContentUrls();
                foreach (var path in allPathes)
                {
                    var file = Resolver.Resolve<FileDownloader>().CheckCachedVersionOfFile(path);
                    if (string.IsNullOrEmpty(file))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the analytics payload with fixed snake_case keys; both ids are turned into
        /// strings with ToString.
        /// </summary>
        public IDictionary<string, string> ToEventDictionary(long userId, long workoutId,
            string workoutCategoryName, string workoutTitle)
        {
            return new Dictionary<string, string>
            {
                { "workout_id", workoutId.ToString() },
                { "workout_category_name", workoutCategoryName },
                { "workout_title", workoutTitle },
                { "user_id", userId.ToString() }
            };
        }

    }
}
