/*
 * Renders one workout tile: a background image, an escaped title, a clock icon with a duration
 * label, a star button inside a loading layout, and two progress lines, all in one grid. A model
 * update fills the title and the duration. It also loads the background, preferring the landing
 * image over the logo. The star button toggles the starred state through a request, just like the
 * workout category cell. In addition, when a workout becomes starred, a favorites event is
 * reported to StatsController.
 */
using App.Platform.Api.Controllers.Stats;
using App.Platform.Controls;
using App.Platform.Extensions;
using App.Platform;
using App.Platform.Ioc;
using App.Platform.Utils;
using static Brasalia.Core.Api.Models.Stats.Create.Request;
using Member.Base.Api.Controllers.Tags;
using Member.Base.Api.Models.Serialize.Workout;
using Member.Base.Views;
using Xamarin.Forms;

namespace Member.Base.CollectionItems
{
    [Provides(typeof(CollectionWorkoutCell))]
    public class CollectionWorkoutCell : CollectionViewCell
    {
        protected Grid LayoutCell;

        protected Image BackgroundImage;

        protected LoadingStackLayout LoadingLayout { get; set; }

        protected Button StarButton { get; set; }

        protected Image ClockImage { get; set; }

        protected Label ClockLabel { get; set; }

        protected BoxView BackgroundProgress { get; set; }

        protected BoxView ProgressBar { get; set; }

        protected EscapeTitleLabel Title { get; set; }

        protected override void SetupUI()
        {
            base.SetupUI();

            StarButton = new Button
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Command = new Command(StarButtonClick)
            };

            LoadingLayout = new LoadingStackLayout().WithStyleClass(BaseLayoutSpecs.CollectionWorkoutCellLoadingLayout);
            LoadingLayout.Children.Add(StarButton);

            LayoutCell = new Grid().WithStyleClass(BaseLayoutSpecs.CollectionWorkoutCellContent);
            BackgroundImage = new Image().WithStyleClass(BaseLayoutSpecs.CollectionWorkoutCellImage);
            ClockImage = new Image().WithStyleClass(BaseLayoutSpecs.CollectionWorkoutCellClockImage);
            ClockLabel = new Label().WithStyleClass(BaseLayoutSpecs.CollectionWorkoutCellClockLabel);
            Title = new EscapeTitleLabel();

            BackgroundProgress = new BoxView().WithStyleClass(BaseLayoutSpecs.BackgroundProgressBarLine);
            ProgressBar = new BoxView().WithStyleClass(BaseLayoutSpecs.ProgressBarLine);

            LayoutCell.Children.Add(BackgroundImage);
            LayoutCell.Children.Add(Title);
            LayoutCell.Children.Add(ClockLabel);
            LayoutCell.Children.Add(ClockImage);
            LayoutCell.Children.Add(LoadingLayout);
            LayoutCell.Children.Add(BackgroundProgress);
            // None of the children is given a row or column, so all sit in cell 0,0. Later
            // children are drawn above earlier ones, leaving the background image at the back and
            // the progress lines on top.
            LayoutCell.Children.Add(ProgressBar);

            Content = LayoutCell;
        }

        protected override void OnModelUpdated(object model)
        {
            // Models that are not a Workout Index leave every view in the tile unchanged.
            var workout = model as Index;
            if (workout != null)
            {
                Title.Text = workout.Title;

                // GetValueOrDefault turns a null TotalTime into 0, so a workout with no time shows
                // "0".
                ClockLabel.Text = ((workout.TotalTime.GetValueOrDefault()) / 60).ToString();

                // The landing image is used when present, otherwise the logo URL. The second
                // argument names the placeholder image resource.
                BackgroundImage.SourceFromCache(workout.LandingImageUrl ?? workout.LogoUrl,
                    "workout_landing_placeholder");

                UpdateStyles(workout);
            }
        }

        private async void StarButtonClick()
        {
            var index = Model as Index;
            if (index != null)
            {
                // Sends the opposite of the current Starred value, so each successful tap toggles
                // the star.
                var response =
                    await LoadingLayout.WaitFor(new StarsController().StarWorkout(index.Id, !index.Starred));
                if (response.IsSuccessStatusCode)
                {
                    index.Starred = !index.Starred;
                    UpdateStyles(index);
                    // The stats event is sent only when a successful request leaves the workout
                    // starred. Unstarring and failed requests report nothing.
                    if (index.Starred)
                    {
                        StatsController.TrackWorkoutEvent(TickHash.OperationNameEnum.WorkoutAddedToFavorites,
                            index.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every model update and after a successful toggle. If SetupUI has not yet created
        /// the button, ?. skips it.
        /// </summary>
        private void UpdateStyles(Index workout)
        {
            var button = StarButton;
            button?.WithStyleClass(workout.Starred
                ? BaseLayoutSpecs.CollectionViewButtonStarred
                : BaseLayoutSpecs.CollectionViewButtonUnStarred);
        }
    }
}
