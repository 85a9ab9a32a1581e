/*
 * Plays a workout's looping video above a scrollable area holding its title, subtitle and
 * description, with optional toolbar buttons to star the workout or filter by read state. It
 * reuses PreviewExercisesPage.IntentType but reads only WorkoutId, and LoadPageAsync always
 * fetches the workout. OnPageLoading, SetupFailedLayout and OnPageLoaded each swap what the bottom
 * area shows: the spinner, the failure view, or the labels. Video start and end events are sent to
 * stats. The end event is sent only after the page has begun to disappear. ToggleStarred flips the
 * star on the server, then reruns OnPageLoaded to refresh the whole view.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using App.Platform.Pages;
using App.Platform.Ioc;
using App.Platform.Utils;
using App.Platform.Controls;
using App.Platform.Views;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Models.Workouts.Show;
using Member.Base.Api.Controllers.Tags;
using Member.Base.Api.Models.Stars.Touch;
using Member.Base.Api.Models.Serialize.Workout;
using static Brasalia.Core.Api.Models.Stats.Create.Request.TickHash;

namespace Member.Base.Pages.Workouts
{
    [Provides(typeof(VideoWorkoutPage))]
    public class VideoWorkoutPage : AsyncContentPageWithIntent<PreviewExercisesPage.IntentType>
    {
        /// <summary>
        /// Static, so these flags apply to every instance. They are read in SetupToolbar and must
        /// be set before that runs.
        /// </summary>
        public static bool ShouldShowStarButtonInToolbar = false;
        public static bool ShouldShowReadFilterInToolbar = false;

        public VideoWorkoutPage()
        {
            // Assigns a static flag on the platform ContentPage, so the change is not limited to
            // this page.
            App.Platform.Pages.ContentPage.ShouldKeepScreenActive = true;
        }

        /// <summary>
        /// Set in OnDisappearing; PlaybackStatusChanged checks it before reporting the video end.
        /// </summary>
        private bool _isClose = false;

        /// <summary>
        /// Created at field initialization, so the instance already exists when SetupControls
        /// attaches the status handler and sets its layout options.
        /// </summary>
        public SmartVideoView VideoView { get; set; } = new SmartVideoView()
        {
            IsLoopEnabled = true,
        };

        public StackLayout BottomLayout { get; set; }

        public BoxView Separator { get; set; }

        public ScrollView BottomScrollView { get; set; }

        public Label TitleLabel { get; set; }

        public Label SubtitleLabel { get; set; }

        public Label DescriptionLabel { get; set; }

        public LoadingStackLayout ToolbarStarButtonLoadingStackLayout { get; set; }

        protected Show Model { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();
            TitleLabel = new Label().WithStyleClass("StackLayoutLabelTitleLabel");
            SubtitleLabel = new Label();
            DescriptionLabel = new Label().WithStyleClass("StackLayoutLabelDescriptionLabel");
            BottomLayout = new StackLayout().WithStyleClass("StackLayoutStackLayoutText");
            BottomScrollView = new ScrollView()
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            VideoView.VerticalOptions = LayoutOptions.Start;
            VideoView.StatusChanged += PlaybackStatusChanged;
        }

        private void PlaybackStatusChanged(VideoNetworksStatus status)
        {
            if (status == VideoNetworksStatus.Start)
                App.Platform.Api.Controllers.Stats.StatsController.TrackWorkoutEvent(OperationNameEnum.StartWorkoutVideo, Model.Id);
            else if (status == VideoNetworksStatus.End && _isClose)
            {
                // Scales the fraction to a whole percent, truncated by the cast: 0.437 becomes
                // 43.7, then 43.
                var percent = (int)(VideoView.Percent * 100);

                App.Platform.Api.Controllers.Stats.StatsController.TrackWorkoutEvent(OperationNameEnum.EndWorkoutVideo, Model.Id, percent);
            }
        }

        protected override async void OnDisappearing()
        {
            // Set before the pause is awaited, so any End status raised from here on passes the
            // check in PlaybackStatusChanged.
            _isClose = true;
            await VideoView.Pause();

            base.OnDisappearing();
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            this.BottomLayout.Children.Clear();
            this.BottomLayout.Children.Add(new StackLayout()
            {
                Children =
                {
                    this.TitleLabel,
                    this.SubtitleLabel,
                }
            });

            this.BottomLayout.Children.Add(new StackLayout()
            {
                Children =
                {
                    this.DescriptionLabel,
                }
            });

            this.BottomScrollView.Content = this.BottomLayout;

            this.Separator = new BoxView().WithStyleClass("Separator");

            this.Content = new StackLayout()
            {
                Spacing = -10,
                Children =
                {
                    this.VideoView,
                    this.Separator,
                    this.BottomScrollView,
                }
            };

            (this.Content as StackLayout).LayoutChanged += OnRootStackLayoutChanged;
        }

        protected void OnRootStackLayoutChanged(object sender, System.EventArgs e)
        {
            if (this.Content is Layout<View> layout)
            {
                // Keeps the video at 16:9 of the inner width. For example, width 400 with 0
                // padding gives 400 / 16 * 9 = 225.
                this.VideoView.HeightRequest = ((layout.Width - (layout.Padding.Left) - (layout.Padding.Right)) / 16) * 9;
            }
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            // With no model, the bottom area keeps whatever it currently shows.
            if (Model == null)
                return;

            // The text area held the loading spinner; it gets its labels back here.
            BottomLayout.Children.Clear();
            BottomLayout.Children.Add(new StackLayout { Children = { TitleLabel, SubtitleLabel } });
            BottomLayout.Children.Add(new StackLayout { Children = { DescriptionLabel } });
            TitleLabel.Text = Model.Title;
            SubtitleLabel.Text = Model.SubTitle;
            DescriptionLabel.Text = Model.Description;

            // The button exists only when ShouldShowStarButtonInToolbar was set. Its style class
            // switches between filled and outline to mirror Model.Starred.
            if (ToolbarStarButton != null)
            {
                var starredButtonStyle = Model.Starred ? "ToolbarStarFilledButton" : "ToolbarStarButton";
                ToolbarStarButton.StyleClass = new[] { starredButtonStyle };
            }

            VideoView.ThumbnailUrl = Model.LandingImageUrl;
            VideoView.Url = Model.VideoUrl;
        }

        protected override void OnPageLoading()
        {
            this.BottomLayout.Children.Clear();
            this.BottomLayout.Children.Add(this.ActivityIndicator);
        }

        protected override void SetupFailedLayout()
        {
            this.BottomLayout.Children.Clear();
            this.BottomLayout.Children.Add(this.PageLoadFailedView);
        }

        protected override async Task LoadPageAsync()
        {
            var response = await new WorkoutsController().ShowAsync(this.Intent.WorkoutId);

            Model = response.Data.Workout;
        }

        protected override void SetupToolbar()
        {
            base.SetupToolbar();

            if (ShouldShowStarButtonInToolbar)
            {
                this.ToolbarStarButton = new Button()
                {
                    StyleClass = new[] { "ToolbarStarButton" },
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Command = new Command(async () => { await ToggleStarred(); }),
                };

                // On iOS the button is wrapped in a LoadingStackLayout so ToggleStarred can show
                // progress. On other platforms that property stays null and the loading toggles
                // are skipped.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    var button = new LoadingStackLayout()
                    {
                        Children =
                        {
                            this.ToolbarStarButton,
                        },
                    };

                    this.ToolbarStarButtonLoadingStackLayout = button;
                    // Inserting at index 0 places the button first; the read-filter button,
                    // inserted later at 0, ends up ahead of it.
                    this.ToolbarElements.Insert(0, this.ToolbarStarButtonLoadingStackLayout);
                }
                else
                {
                    this.ToolbarElements.Insert(0, this.ToolbarStarButton);
                }
            }

            if (ShouldShowReadFilterInToolbar)
            {
                // Has no command, so tapping it does nothing in this page.
                var button = new Button
                {
                    StyleClass = new[] { "ToolbarFilterReadButton" }
                };
                this.ToolbarElements.Insert(0, button);
            }
        }

        protected async Task ToggleStarred()
        {
            if (this.ToolbarStarButtonLoadingStackLayout != null)
                this.ToolbarStarButtonLoadingStackLayout.IsLoading = true;

            // Sends the negation of the current state. Model.Starred is flipped locally only after
            // the server reports success.
            var model = await new StarsController().StarWorkout(Model.Id, !Model.Starred);

            if (this.ToolbarStarButtonLoadingStackLayout != null)
                this.ToolbarStarButtonLoadingStackLayout.IsLoading = false;

            if (model.IsSuccessStatusCode)
            {
                Model.Starred = !Model.Starred;

                // Rebuilds the bottom area and restyles the star button. It also assigns the video
                // URLs again.
                OnPageLoaded();
            }
        }
    }
}
