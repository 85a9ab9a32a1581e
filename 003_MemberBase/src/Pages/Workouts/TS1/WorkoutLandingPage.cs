/*
 * Builds the workout landing page: a scrolling grid with a background image faded by a gradient,
 * the title, duration, trainer notes, description and a horizontal row of equipment tags. A
 * progress bar, start button and star button are layered over it. Once the workout is loaded, its
 * tags fill those labels and the equipment row. The star button, wrapped in a loading stack, asks
 * the server to toggle the starred state and updates the toolbar from the response. Progress
 * updates widen the bar, and on completion they hide it and start the splash animation.
 */
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Api.Controllers.Stats;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Ioc;
using App.Platform.Services.ResourceService;
using App.Platform.Utils;
using Brasalia.Core.Api.Models.Serialize.Tag;
using Member.Base.Api.Controllers.Tags;
using Member.Base.Api.Models.Stars.Touch;
using Member.Base.Api.Models.Serialize.Workout;
using Member.Base.Utils;
using Xamarin.Forms;
using Tag = Brasalia.Core.Api.Models.Serialize.Tag.Index;
using StatTagType = Brasalia.Core.Api.Models.Stats.Create.Request.TickHash.OperationNameEnum;

namespace Member.Base.Pages.Workouts.TS1
{
    public class WorkoutLandingPage : Base.Pages.Workouts.WorkoutLandingPage
    {
        Grid _pageLayout;
        Label _trainerText;
        StackLayout _equipmentsView;
        ExtendedLabel _titleLabel;

        LoadingStackLayout _loadingStack;
               
        #region Initialization

        protected override void SetupControls()
        {
            base.SetupControls();
            _titleLabel = new ExtendedLabel().SetStyleClass("StackLayoutTextLabelTitle");
            StartButton.CornerRadius = 20;
        }

        /// <summary>
        /// Relies on SetupToolbar having already created _loadingStack, which is added as the last
        /// child of the page grid; base.SetupLayout is not called.
        /// </summary>
        protected override void SetupLayout()
        {
            _pageLayout = new Grid().SetStyleClass("PageLayout");

            var descriptionTitleLabel = new Label {Text = "Description"}.SetStyleClass("TitleStyle");
            DescriptionLabel.SetStyleClass("TextStyle");

            var equipmentsLabel = new Label {Text = "Equipment required"}.SetStyleClass("TitleStyle");
            
            var trainerTitleLabel = new Label {Text = "Trainer notes"}.SetStyleClass("TitleStyle");
            
            _trainerText = new Label().SetStyleClass("TrainerText");
            var gradientBox = new BoxView().SetStyleClass("GradientBox");
            var gradientColor = Resolver.Resolve<IStyleManager>().GetGlobalResource<Color>("ColorsBrasaliaMain");
            // Runs from fully transparent at 10% of the height to the opaque main color at the
            // bottom, top to bottom, over the background image.
            var gradientStops = new GradientStopCollection
            {
                new GradientStop(gradientColor.MultiplyAlpha(0), 0.1f),
                new GradientStop(gradientColor, 1f)
            };
         
            gradientBox.Background = new LinearGradientBrush(gradientStops, startPoint: new Point(0, 0), endPoint: new Point(0, 1));
           
            _equipmentsView = new StackLayout().SetStyleClass("EquipmentsView");

            // Each equipment tag bound later in PageLoadedForWorkout gets its view from
            // GetEquipmentView.
            BindableLayout.SetItemTemplate(_equipmentsView, new DataTemplate(GetEquipmentView));

            var topHorizontalLine = new BoxView().SetStyleClass("HorizontalLine");
            var bottomHorizontalLine = new BoxView().SetStyleClass("HorizontalLine");
            var backgroundLine = new BoxView().SetStyleClass("HorizontalLine");

            ProgressBar = new BoxView().SetStyleClass("ProgressBarLine");

            var mainScrollContent = new Grid().SetStyleClass("ScrollContent");
            // Children added without a row share row 0, so the image, gradient, subtitle and title
            // overlap; each horizontal line shares a row with a section title.
            mainScrollContent.Children.Add(BackgroundImageControl);
            mainScrollContent.Children.Add(gradientBox);
            mainScrollContent.Children.Add(SubtitleLabel);
            mainScrollContent.Children.Add(_titleLabel);
            mainScrollContent.Children.Add(_trainerText, 0, 1);
            mainScrollContent.Children.Add(descriptionTitleLabel, 0, 2);
            mainScrollContent.Children.Add(topHorizontalLine, 0, 2);
            mainScrollContent.Children.Add(DescriptionLabel, 0, 3);
            mainScrollContent.Children.Add(equipmentsLabel, 0, 4);
            mainScrollContent.Children.Add(bottomHorizontalLine, 0, 4);
            // Padding 20 with margin -20 lets the equipment row scroll edge to edge while its
            // first item keeps a 20-unit inset.
            mainScrollContent.Children.Add(new ScrollView {Content = _equipmentsView, Padding = new Thickness(20, 0), Margin = new Thickness(-20, 0), Orientation = ScrollOrientation.Horizontal}, 0, 5);
            mainScrollContent.Children.Add(backgroundLine, 0, 6);

            var scrollView = new ScrollView {Content = mainScrollContent, };
            _pageLayout.Children.Add(scrollView);
            _pageLayout.Children.Add(ProgressBar);
            _pageLayout.Children.Add(StartButton);
            _pageLayout.Children.Add(_loadingStack);
            
            Content = _pageLayout;
        }

        protected override void SetupToolbar()
        {
            ToolbarStarButton = new Button {Command = new AsyncCommand(StarButtonClick)};
           
            _loadingStack = new LoadingStackLayout
            {
                Margin = new Thickness(0, 5, 15, 0),
                HeightRequest = 45, WidthRequest = 45, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start
            };
            _loadingStack.Children.Add(ToolbarStarButton);
        }

        #endregion
        protected override void PageLoadedForWorkout()
        {
            base.PageLoadedForWorkout();
            // Only the first duration and trainer tags are shown, and if none match, the labels
            // get null text; all equipment tags go to the row.
            var duration = TagsHelper.GetSpecificTagsByCategory(Workout.Tags, BaseConfig.WorkoutTags.DurationIds).FirstOrDefault();
            var mainTrainer = TagsHelper.GetSpecificTagsByCategory(Workout.Tags, BaseConfig.WorkoutTags.TrainerIds).FirstOrDefault();
            var equipments = TagsHelper.GetSpecificTagsByCategory(Workout.Tags, BaseConfig.WorkoutTags.EquipmentIds);
            
            _titleLabel.Text = Workout.Title;
            SubtitleLabel.Text = duration?.Name;
            _trainerText.Text = mainTrainer?.Name;

            BindableLayout.SetItemsSource(_equipmentsView, equipments);
        }

        /// <summary>
        /// Template for one equipment item: the icon in column 0 is bound to the tag's TagImageUrl
        /// and the name in column 1 to its Name.
        /// </summary>
        View GetEquipmentView()
        {
            var mainLayout = new Grid().SetStyleClass("EquipmentView");
            var imageIcon = new Image().SetStyleClass("EquipmentViewIcon");
            var textLabel = new Label { StyleClass = new[] { "TextStyle", "EquipmentViewText" } };

            imageIcon.SetBinding(Image.SourceProperty, nameof(Tag.TagImageUrl));
            textLabel.SetBinding(Label.TextProperty, nameof(Tag.Name));

            mainLayout.Children.Add(imageIcon);
            mainLayout.Children.Add(textLabel, 1, 0);
            
            return mainLayout;
        }

        protected override void UpdateProgressBar(double progress)
        {
            // Width scales with progress over the page width plus 30; at 0.5 on a 360-wide page it
            // is 0.5 × 390 = 195.
            ProgressBar.WidthRequest = (progress * (_pageLayout.Width + 30));
            // Any progress of 1 or more hides the bar and runs the splash animation.
            if (progress >= 1)
            {
                ProgressBar.IsVisible = false;
                SplashAnimation();
            }
        }

        async Task StarButtonClick()
        {
            // Requests the opposite of the current starred state; the local flag is then taken
            // from the response rather than from the request, and nothing changes if the call
            // fails.
            var response = await _loadingStack.WaitFor(new StarsController().StarWorkout(Workout.Id, !Workout.Starred));
            if (response.IsSuccessStatusCode)
            {
                Workout.Starred = response.Data.Star.Starred;
                UpdateToolbar(Workout);
                if (Workout.Starred)
                {
                    // A stats event is tracked only when the workout ends up starred.
                    StatsController.TrackWorkoutEvent(StatTagType.Unspecified, Workout.Id);
                }
            }
        }
    }
}
