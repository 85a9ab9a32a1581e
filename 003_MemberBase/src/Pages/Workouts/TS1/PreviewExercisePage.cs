/*
 * Builds the expandable exercise preview page with a collapsible details panel and a log history
 * section. SetupControls creates the history list and its spinner, which SetupLayout then places
 * into a scrolling grid alongside labels from the base page. LoadPageAsync loads the base data and
 * then the diaries. OnIntentSet fills KindLabels, which SetupLayout creates, so it relies on
 * SetupLayout having run first.
 */
using System;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Utils;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Models.Serialize.Excercise;
using Member.Base.Utils;
using Member.Base.ViewModels;
using Xamarin.Forms;
using Expandable;
using Member.Base.Views;

namespace Member.Base.Pages.Workouts.TS1
{
    public class PreviewExercisePage : Workouts.PreviewExercisePage
    {
        private ShowExpandView _showView;
        private ExpandableView _kindsLayout;
        
        protected override void SetupControls()
        {
            // Set before the base call so the flag is already false while the base controls are
            // built.
            UppercaseLabels = false;
            base.SetupControls();
            
            // These inherited fields are created here so that SetupLayout can give the history
            // list its item template and place both views in the same grid cell.
            _historyLayout = new StackLayout();
            _historyLayout.SetStyleClass("LogHistoryLayout");
            
            _historyIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                IsRunning = true
            };
            _historyIndicator.SetStyleClass("LoadingPageActivityIndicator");
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            
            var layout = new Grid();
            layout.SetStyleClass("PageLayout");

            KindLabels = new Label();
            KindLabels.SetStyleClass("KindLabels");
            
            NotesTitle.Text = Localization.WorkoutPage.Note;
            var firstStack = new StackLayout {Spacing = 0, Children = { SubtitleLabel, DescriptionLabel, NotesTitle, NotesLabel }};
            
            // Starts in the shown state to match the panel's initial IsExpanded = true.
            _showView = new ShowExpandView(true);
            
            var secondStack = new StackLayout{ Spacing = 5, Children = { _showView, KindLabels }};
            _kindsLayout = new ExpandableView
            {
                IsExpanded = true,
                Command = new Command(obj =>
                {
                    // Keeps the indicator in step with the panel by passing it the negation of
                    // IsExpanded at the moment the command runs.
                    _showView.Update(!_kindsLayout.IsExpanded);
                }),
                PrimaryView = secondStack,
                SecondaryView = firstStack
            };
            
            var historyLabel = new Label {Text = Localization.PreviewExercisePage.ExerciseHistory};
            historyLabel.SetStyleClass("HistoryLabel");
            var trackProgress = new Label { Padding = new Thickness(0,5), Text = Localization.PreviewExercisePage.TrackProgress };
            trackProgress.SetStyleClass("NewExerciseButton");
            trackProgress.GestureRecognizers.Add(new TapGestureRecognizer{Command =new Command(OnNewExerciseLog)});
            
            // Each item bound to the history layout is rendered by GetExerciseLogView.
            BindableLayout.SetItemTemplate(_historyLayout, new DataTemplate(GetExerciseLogView));
    
            var detailsLayout = new Grid();
            detailsLayout.SetStyleClass("DetailsLayout");
            detailsLayout.Children.Add(_kindsLayout);
            // Row 0 holds the kinds panel, row 1 holds the history heading on the left and the
            // track-progress link on the right, and row 2 holds the history list.
            detailsLayout.Children.Add(historyLabel, 0,1);
            detailsLayout.Children.Add(trackProgress, 1,1);
            detailsLayout.Children.Add(_historyLayout, 0,2);
            // The spinner shares row 2 with the history list, so it is drawn over the list rather
            // than beside it.
            detailsLayout.Children.Add(_historyIndicator, 0,2);
            
            Grid.SetColumnSpan(_kindsLayout, 2);
            Grid.SetColumnSpan(_historyLayout, 2);
            Grid.SetColumnSpan(_historyIndicator, 2);
            
            var detailsScrollView = new ScrollView
            {
                Content = detailsLayout
            };
            
            // Row 0 is left empty. The scroll view and BottomLayout both occupy row 3, and
            // BottomLayout, being added later, is drawn on top of the scrolling content.
            layout.Children.Add(TopGrid, 0,1);
            layout.Children.Add(NameLabel, 0,2);
            layout.Children.Add(detailsScrollView, 0,3);
            layout.Children.Add(BottomLayout, 0,3);

            Content = layout;
            // The handler is attached to the new root grid that was just assigned as Content.
            layout.LayoutChanged += ContentLayoutChanged;
        }

        protected override async Task LoadPageAsync()
        {
            await base.LoadPageAsync();
            // Diaries are loaded only after the base load has completed.
            await LoadDiaries();
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();
            
            var kinds = string.Empty;
            // Only pairs with a non-blank value are included, and each is followed by four spaces.
            // For example, titles Sets and Reps with values 3 and blank give "Sets 3    ". If
            // every value is blank, the result is an empty string.
            for (var i = 0; i < NUMBER_OF_LABELS; i++)
            {
                if (!string.IsNullOrWhiteSpace(ValueLabels[i].Text))
                    kinds += TitleLabels[i].Text + " " + ValueLabels[i].Text + "    ";
            }
            KindLabels.Text = kinds;
            
        }
    }
}
