/*
 * Renders one workout as a tile with a landing image, a star button, a gradient overlay, the
 * title, a line of trainer and duration tags, and an expand indicator. SetupUI builds the grid
 * once. OnModelUpdated reads the workout's tags, stores the equipment tags for subclasses and sets
 * the star style. Tapping the star sends a star request through the loading stack, and the model
 * and style change only after a successful reply. Subclasses extend the shared ItemLayout and
 * ExpandIndicator.
 */
using System.Collections.Generic;
using System.Linq;
using Member.Base.Api.Controllers.Tags;
using Member.Base.Api.Models.Stars.Touch;
using Member.Base.Api.Models.Serialize.Workout;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Serialize.Tag;
using App.Platform.Api.Controllers.Stats;
using static Brasalia.Core.Api.Models.Stats.Create.Request.TickHash;
using App.Platform.Controls;
using App.Platform.Ioc;
using App.Platform.Services.ResourceService;
using App.Platform.Utils;
using App.Platform.ViewModels.Base;
using Member.Base.Views;
using Xamarin.Forms;
using Member.Base.Utils;
using Member.Base.Api.Models.Serialize.WorkoutCategory;

namespace Member.Base.CollectionItems.TS1 {
    public class CollectionWorkoutCell : Member.Base.CollectionItems.CollectionWorkoutCell {

        #region Controls
        protected Grid ItemLayout;
        protected ShowExpandView ExpandIndicator;
        #endregion

        private LoadingStackLayout _loadingStack;
        private Button _starButton;
        private Label _workoutNameText;
        private Label _tagsText;
        private Image _workoutImage;

        #region Vars
        /// <summary>
        /// Set in OnModelUpdated from the workout's tags; derived cells read it after calling the
        /// base update.
        /// </summary>
        protected List<Brasalia.Core.Api.Models.Serialize.Tag.Index> EquipmentsTags;
        #endregion

        protected override void SetupUI() {
            // Create Layout and Controls
            this.ItemLayout = new Grid();
            this.ItemLayout.SetStyleClass("CollectionWorkoutCellLayout");

            var gradientBox = new BoxView();
            gradientBox.SetStyleClass("GradientBox");

            var color = Resolver.Resolve<IStyleManager>().GetGlobalResource<Color>("ColorsBrasaliaMain");
            // The gradient runs from top to bottom, from the main color at zero alpha (starting at
            // offset 0.1) to the full color at the bottom.
            var gradientStopCollection = new GradientStopCollection() {
                new GradientStop(color.MultiplyAlpha(0), 0.1f),
                new GradientStop(color, 1)
            };

            gradientBox.Background = new LinearGradientBrush(gradientStopCollection, new Point(0, 0), new Point(0, 1));

            this._starButton = new Button {
                Command = new Command(ToggleStarred)
            };

            // Wrapping the star button lets ToggleStarred await its request through this stack's
            // WaitFor.
            this._loadingStack = new LoadingStackLayout {
                Children = { this._starButton }
            };

            this._workoutImage = new Image();
            this._workoutImage.SetStyleClass("CollectionWorkoutCategoryCellWorkoutImage");
            this._workoutImage.SetBinding(Image.SourceProperty, "Model.LandingImageSource");

            this._workoutNameText = new Label();
            this._workoutNameText.SetStyleClass("CollectionWorkoutCellWorkoutNameText");
            this._workoutNameText.SetBinding(Label.TextProperty, "Model.Title");

            this._tagsText = new Label();
            this._tagsText.SetStyleClass("CollectionWorkoutCategoryCellTagsText");

            // Create gesture
            var gesture = new TapGestureRecognizer();
            // ExpandCommand is resolved on the cell's binding context, and the whole context is
            // passed as the parameter.
            gesture.SetBinding(TapGestureRecognizer.CommandProperty, "ExpandCommand");
            gesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

            // Create extra UI
            this.ExpandIndicator = new ShowExpandView(false);
            this.ExpandIndicator.GestureRecognizers.Add(gesture);

            // Put universal UI
            this.ItemLayout.Children.Add(this._workoutImage);
            this.ItemLayout.Children.Add(this._loadingStack);
            this.ItemLayout.Children.Add(gradientBox);
            this.ItemLayout.Children.Add(this._workoutNameText);
            this.ItemLayout.Children.Add(this._tagsText, 0, 1);
            this.ItemLayout.Children.Add(this.ExpandIndicator, 0, 1);

            this.Content = this.ItemLayout;
        }

        protected override void OnModelUpdated(object model) {

            if (model.GetModelFromObject<Member.Base.Api.Models.Serialize.Workout.Index>() is Member.Base.Api.Models.Serialize.Workout.Index workout) {
                // Each lookup filters the tags by the configured category ids, and FirstOrDefault
                // gives null when no tag of that kind exists.
                var duration = TagsHelper.GetSpecificTagsByCategory(workout.Tags, BaseConfig.WorkoutTags.DurationIds).FirstOrDefault();
                var trainer = TagsHelper.GetSpecificTagsByCategory(workout.Tags, BaseConfig.WorkoutTags.TrainerIds).FirstOrDefault();
                this.EquipmentsTags = TagsHelper.GetSpecificTagsByCategory(workout.Tags, BaseConfig.WorkoutTags.EquipmentIds);
                // Missing tags become empty strings. For example, trainer "Coach" with duration
                // "30 min" gives "Coach   30 min", while no trainer gives "   30 min".
                this._tagsText.Text = trainer?.Name + "   " + duration?.Name;

                this.UpdateStyles(workout.Starred);
            }
        }

        private void UpdateStyles(bool starred) {
            this._starButton.SetStyleClass(starred ? "ToolbarStarFilledButton" : "ToolbarStarButton");
        }

        /// <summary>
        /// Requests the opposite of the current starred flag, then applies the starred value
        /// returned by the server rather than the requested one. On a failed status nothing
        /// changes. The favourite event is tracked only when the result is starred.
        /// </summary>
        private async void ToggleStarred() {
            if (this.Model.GetModelFromObject<Member.Base.Api.Models.Serialize.Workout.Index>() is Member.Base.Api.Models.Serialize.Workout.Index workout) {
                var request = new StarsController().StarWorkout(workout.Id, !workout.Starred);
                var response = await this._loadingStack.WaitFor(request);
                if (response.IsSuccessStatusCode) {
                    workout.Starred = response.Data.Star.Starred;
                    this.UpdateStyles(workout.Starred);
                    if (workout.Starred) {
                        StatsController.TrackWorkoutEvent(OperationNameEnum.FavouriteWorkout, workout.Id);
                    }
                }
            }
        }
    }
}
