/*
 * Shows a preview of one exercise from a workout, where the page intent is the exercise and
 * `Workout` is the workout that contains it. `SetupControls` creates the widgets, `SetupLayout`
 * arranges them and adds the stat rows, and `OnIntentSet` fills everything from the intent. The
 * stat rows are filled by exercise kind, and the next-exercise bar appears only when a later
 * exercise exists. Opening and closing are reported to `StatsController`, and leaving through the
 * next-exercise bar skips the close event. The diary methods add, list and delete log entries, and
 * they expect `_historyLayout` and `_historyIndicator` to be assigned before they run.
 */
using static Brasalia.Core.Api.Models.Stats.Create.Request;
using Member.Base.Api.Controllers.Media;
using App.Platform.Api.Controllers.Stats;
using Member.Base.Api.Models.Serialize.Excercise;
using App.Platform;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Pages.Common;
using App.Platform.Popups;
using App.Platform.Services.Navigation;
using App.Platform.Utils;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Member.Base.Pages.Workouts
{
    [Provides(typeof(PreviewExercisePage))]
    public class PreviewExercisePage : AsyncContentPageWithIntent<Show>
    {
        #region Variables
        /// <summary>
        /// Set just before switching to the next exercise, so `OnDisappearing` does not report a
        /// preview close for that move.
        /// </summary>
        protected bool _isNext;
        /// <summary>
        /// The exercise after the intent in `Workout.Excercises`, or null when the intent is the
        /// last one; it is set in `OnIntentSet` and used by the bottom bar's tap command.
        /// </summary>
        protected Show _nextExercise;
        protected Grid TopGrid;
        protected Label NotesTitle;
        protected Label KindLabels;
        /// <summary>
        /// Six fixed title/value slots; each exercise kind writes to its own indexes, and unused
        /// slots are hidden.
        /// </summary>
        public Label[] TitleLabels = new Label[NUMBER_OF_LABELS];
        public Label[] ValueLabels = new Label[NUMBER_OF_LABELS];
        protected bool UppercaseLabels = true;
        #endregion

        #region Constants
        protected const int NUMBER_OF_LABELS = 6;
        #endregion

        #region Init Constructor
        public PreviewExercisePage() { }
        #endregion

        #region Properties
        public Api.Models.Serialize.Workout.Show Workout { get; set; }
        public EmbeddedVideoWebView WebView { get; set; }
        public Image ImagePreview { get; set; }
        public StackLayout LabelsLayout { get; set; }
        public Label NameLabel { get; set; }
        public Label SubtitleLabel { get; set; }
        public Label DescriptionLabel { get; set; }
        public View NotesSeparator { get; set; }
        public Label NotesLabel { get; set; }
        public StackLayout NotesLayout { get; set; }
        public Grid BottomLayout { get; set; }
        protected StackLayout _historyLayout;
        protected ActivityIndicator _historyIndicator;
        #endregion

        /// <summary>
        /// The close event is reported only when the page is left some other way than the
        /// next-exercise bar.
        /// </summary>
        protected override void OnDisappearing()
        {
            if (!_isNext)
                StatsController.TrackWorkoutEvent(TickHash.OperationNameEnum.WorkoutPreviewClose, Workout.Id);
            base.OnDisappearing();
        }

        #region Methods
        protected override void SetupControls()
        {
            base.SetupControls();

            // The status handler is attached here, but the handler itself does nothing.
            WebView = new EmbeddedVideoWebView();
            NavigableElementHelper.SetStyleClass(WebView, "StackLayoutVideoView");
            WebView.StatusChanged += PlaybackStatusChanged;

            NameLabel = new Label();
            NavigableElementHelper.SetStyleClass(NameLabel, "StackLayoutStackLayoutLabelsLayoutLabelNameLabel");
            SubtitleLabel = new Label();
            NavigableElementHelper.SetStyleClass(SubtitleLabel, "StackLayoutStackLayoutBottomSectionLabelSubtitle");
            DescriptionLabel = new Label();
            NavigableElementHelper.SetStyleClass(DescriptionLabel, "StackLayoutStackLayoutBottomSectionLabelDescription");
            NotesLabel = new Label();
            NavigableElementHelper.SetStyleClass(NotesLabel, "StackLayoutStackLayoutBottomSectionLabelDescription");

            // Holds only the name at first; `SetupLayout` appends the six stat rows, so it must
            // run after this method.
            LabelsLayout = new StackLayout()
            {
                StyleClass = new string[] { "StackLayoutStackLayoutLabelsLayout" },
                Children =
                {
                    NameLabel
                }
            };

            ImagePreview = new Image()
            {
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFit,
                IsVisible = false,
            };
            NavigableElementHelper.SetStyleClass(ImagePreview, "ImagePreview");

            // Tapping the preview image opens it full screen through `OnShowPreviewImage`.
            ImagePreview.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new AsyncCommand(OnShowPreviewImage),
            });
        }

        void PlaybackStatusChanged(VideoNetworksStatus status)
        {
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            // The video and the still image share one grid cell, and `OnIntentSet` decides which
            // of them is visible.
            TopGrid = new Grid();
            TopGrid.Children.Add(WebView);
            TopGrid.Children.Add(ImagePreview);

            // Each pass adds one vertical pair (title above value) to `LabelsLayout`, so the slot
            // index matches the row's order on screen.
            for (int i = 0; i < NUMBER_OF_LABELS; i++)
            {
                TitleLabels[i] = new Label();
                NavigableElementHelper.SetStyleClass(TitleLabels[i], "StackLayoutStackLayoutsLayoutStackLayoutLabelTitleLabel");
                ValueLabels[i] = new Label();
                NavigableElementHelper.SetStyleClass(ValueLabels[i], "StackLayoutStackLayoutLabelsLayoutStackLayoutLabel");

                LabelsLayout.Children.Add(new StackLayout()
                {
                    StyleClass = new string[] { "StackLayoutStackLayoutLabelsLayoutStackLayout" },
                    Children =
                    {
                        TitleLabels[i],
                        ValueLabels[i],
                    }
                });
            }

            // The notes block and its separator start hidden and are shown only when the exercise
            // has a note.
            NotesTitle = new Label()
            {
                IsVisible = false,
                StyleClass = new string[] { "StackLayoutStackLayoutBottomSectionLabelSubtitle" },
                Text = Localization.WorkoutPage.Note + ":"
            };

            NotesLayout = new StackLayout()
            {
                IsVisible = false,
                StyleClass = new string[] { "StackLayoutStackLayoutBottomSection" },
                Children =
                {
                    NotesTitle,
                    NotesLabel
                }
            };

            NotesSeparator = new StackLayout()
            {
                IsVisible = false,
                StyleClass = new string[] { "StackLayoutStackLayoutSeparator2" },
            };

            var content = new StackLayout()
            {
                Spacing = 0,
                Children =
                {
                    LabelsLayout,
                    new StackLayout() { StyleClass = new string[] { "StackLayoutStackLayoutSeparator2" } },
                    new StackLayout()
                    {
                        StyleClass = new string[] { "StackLayoutStackLayoutBottomSection" },
                        Children =
                        {
                            SubtitleLabel,
                            DescriptionLabel,
                        },
                    },
                    NotesSeparator,
                    NotesLayout,
                },
            };

            // Hidden until `OnIntentSet` finds a following exercise; the label goes in column 1
            // and the arrow in column 2.
            BottomLayout = new Grid()
            {
                IsVisible = false,
            };
            NavigableElementHelper.SetStyleClass(BottomLayout, "NextExerciseLayout");
            BottomLayout.Children.Add(new Label()
            {
                StyleClass = new string[] { "NextExerciseLabel" },
                Text = Resolver.Resolve<Localization>().PreviewExercisesPage.NextExercise
            }, 1, 0);

            BottomLayout.Children.Add(new Image()
            {
                StyleClass = new string[] { "ArrowImage" },
            }, 2, 0);

            // Tapping the bar replaces this page with a new preview of `_nextExercise` and passes
            // the same `Workout` to it.
            BottomLayout.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new AsyncCommand(async () =>
                {
                    _isNext = true;
                    await NavigationService.SwitchToAsync<Show, PreviewExercisePage>(page => page.Workout = Workout, _nextExercise);
                }),
            });

            Content = new StackLayout()
            {
                Children = {
                    TopGrid,
                    new StackLayout() { StyleClass = new string[] { "StackLayoutStackLayoutSeparator" } },
                    new ScrollView()
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Content = content,
                    },
                    BottomLayout,
                }
            };

            // Update TopGrid height request, WebView and BottomLayout ownly if Content is Layout<View>
            if (Content is Layout<View> layout)
            {
                // Each layout pass resizes the video area to match the content width.
                layout.LayoutChanged += ContentLayoutChanged;
                // BottomLayout is added only when it is not already a child.
                if (!layout.Children.Contains(BottomLayout))
                    layout.Children.Add(BottomLayout);
            }
        }

        protected void ContentLayoutChanged(object sender, EventArgs e)
        {
            // Update TopGrid height request, WebView only if Content is Layout<View>
            if (Content is Layout<View> layout)
            {
                // Keeps a 16:9 video box inside the padding; for example, a width of 360 with no
                // padding gives 360 / 16 * 9 = 202.5.
                WebView.HeightRequest = (Content.Width - layout.Padding.Left - layout.Padding.Right) / 16 * 9;
                TopGrid.HeightRequest = WebView.HeightRequest;
            }
        }

        protected override Task LoadPageAsync()
        {
            // Gives the 1-based position of the exercise in the workout, so the third exercise
            // (index 2) is reported as 3; if the intent is not in the list, IndexOf returns -1 and
            // 0 is sent.
            var currentExerciseOrder = Workout.Excercises.IndexOf(Intent);
            StatsController.TrackWorkoutEvent(TickHash.OperationNameEnum.WorkoutPreviewOpen, Workout.Id, currentExerciseOrder + 1);
            return base.LoadPageAsync();
        }

        /// <summary>
        /// Loads the non-deleted diary entries for this exercise in this workout, shows them newest
        /// first in `_historyLayout`, and leaves the previous items in place when the request
        /// fails.
        /// </summary>
        protected async Task LoadDiaries()
        {
            _historyIndicator.IsVisible = true;

            var diariesRequest = new Brasalia.Core.Api.Models.Diaries.Index.Request()
            {
                UnifiedFilters = new Brasalia.Core.Api.Models.Diaries.Index.UnifiedFiltersHash()
                {
                    Deleted = false,
                    ExerciseId = Intent.Id,
                    WorkoutId = Workout.Id,
                },
            };
            var diariesResult = await new DiariesController().IndexAsync(diariesRequest);

            if (diariesResult.IsSuccessStatusCode)
            {
                var diaries = diariesResult.Data.Diaries.OrderByDescending(x => x.CreatedAt);
                BindableLayout.SetItemsSource(_historyLayout, diaries);
            }

            _historyIndicator.IsVisible = false;
        }

        /// <summary>
        /// Fills every control from the intent; it relies on `SetupControls`, `SetupLayout` and
        /// `Workout` being ready first.
        /// </summary>
        protected override void OnIntentSet()
        {
            base.OnIntentSet();

            Title = string.Empty;
            NameLabel.Text = Intent.Name;

            if (!(string.IsNullOrWhiteSpace(Intent.Note)))
            {
                NotesLabel.Text = Intent.Note;
                NotesSeparator.IsVisible = true;
                NotesLayout.IsVisible = true;
                NotesTitle.IsVisible = true;
            }

            // If either media item is an image, the image preview is shown, and the loop item's
            // URL is used whenever it is non-null.
            if (Intent.LoopVideo?.Kind == "image" || Intent.PreviewVideo?.Kind == "image")
            {
                ImagePreview.IsVisible = true;
                ImagePreview.SourceFromCache(Intent.LoopVideo?.Url ?? Intent.PreviewVideo?.Url, resolution: ImageResolution.HighResolution);
            }

            // The video view is hidden only when both player URLs are null or empty.
            if (string.IsNullOrEmpty(Intent.LoopVideo?.PlayerUrl) && string.IsNullOrEmpty(Intent.PreviewVideo?.PlayerUrl))
                WebView.IsVisible = false;
            else
            {
                WebView.IsVisible = true;
                // The loop video's player URL is used whenever it is non-null, otherwise the
                // preview video's URL is used, for both the embed markup and its base URL.
                WebView.Source = new HtmlWebViewSource()
                {
                    Html = VideoNetworks.EmbedVideoCode(Intent.LoopVideo?.PlayerUrl ?? Intent.PreviewVideo.PlayerUrl ?? string.Empty),
                    BaseUrl = Intent.LoopVideo?.PlayerUrl ?? Intent.PreviewVideo.PlayerUrl,
                };
            }

            // Clears all slots so that any slot the kind branch below does not fill stays empty
            // and is hidden by the loop further down.
            for (int i = 0; i < NUMBER_OF_LABELS; i++)
            {
                TitleLabels[i].Text = string.Empty;
                ValueLabels[i].Text = string.Empty;
            }

            if (Intent.Kind == Show.KindEnum.Time)
            {
                TitleLabels[0].Text = ApplyUpper(Localization.PreviewExercisesPage.Time);
                // Seconds are shown as minutes:seconds, so 95 becomes "01:35"; the "mm" format
                // shows only the minutes part of the TimeSpan, so 3700 seconds also shows as
                // "01:40".
                ValueLabels[0].Text = TimeSpan.FromSeconds(Intent.Work).ToString(@"mm\:ss", Localization.Culture);

                TitleLabels[1].Text = ApplyUpper(Localization.PreviewExercisesPage.Kcals);
                // A null, zero or negative calorie value becomes an empty string, which hides that
                // row.
                ValueLabels[1].Text = Intent.Kcals.GetValueOrDefault() <= 0 ? "" : Intent.Kcals.ToString();
            }
            else if (Intent.Kind == Show.KindEnum.Tabata)
            {
                TitleLabels[0].Text = ApplyUpper(Localization.PreviewExercisesPage.PrepTime);
                ValueLabels[0].Text = TimeSpan.FromSeconds(Intent.Prepare).ToString(@"mm\:ss", Localization.Culture);

                TitleLabels[1].Text = ApplyUpper(Localization.PreviewExercisesPage.WorkTime);
                ValueLabels[1].Text = TimeSpan.FromSeconds(Intent.Work).ToString(@"mm\:ss", Localization.Culture);

                TitleLabels[2].Text = ApplyUpper(Localization.PreviewExercisesPage.RestTime);
                ValueLabels[2].Text = TimeSpan.FromSeconds(Intent.Rest).ToString(@"mm\:ss", Localization.Culture);

                TitleLabels[3].Text = ApplyUpper(Localization.PreviewExercisesPage.Sessions);
                ValueLabels[3].Text = Intent.Sessions.ToString();

                TitleLabels[4].Text = ApplyUpper(Localization.PreviewExercisesPage.Cycles);
                ValueLabels[4].Text = Intent.Cycles.ToString();

                TitleLabels[5].Text = ApplyUpper(Localization.PreviewExercisesPage.Kcals);
                ValueLabels[5].Text = Intent.Kcals.GetValueOrDefault() <= 0 ? "" : Intent.Kcals.ToString();
            }
            else if (Intent.Kind == Show.KindEnum.SetsReps)
            {
                // For sets-and-reps exercises, `Sessions` is shown as sets, `Cycles` as reps and
                // `Notes` as the weight.
                TitleLabels[0].Text = ApplyUpper(Localization.PreviewExercisesPage.Sets);
                ValueLabels[0].Text = Intent.Sessions.ToString();

                TitleLabels[1].Text = ApplyUpper(Localization.PreviewExercisesPage.Reps);
                ValueLabels[1].Text = Intent.Cycles.ToString();

                TitleLabels[2].Text = ApplyUpper(Localization.PreviewExercisesPage.Weight);
                ValueLabels[2].Text = Intent.Notes;

                TitleLabels[3].Text = ApplyUpper(Localization.PreviewExercisesPage.Kcals);
                ValueLabels[3].Text = Intent.Kcals.GetValueOrDefault() <= 0 ? "" : Intent.Kcals.ToString();
            }

            // A title is shown only when its value has visible text, so empty values and unused
            // slots hide the whole pair.
            for (int i = 0; i < NUMBER_OF_LABELS; i++)
            {
                ValueLabels[i].IsVisible = TitleLabels[i].IsVisible = !string.IsNullOrWhiteSpace(ValueLabels[i].Text);
            }

            SubtitleLabel.Text = Intent.SubTitle;
            DescriptionLabel.Text = Intent.Description;

            // The following exercise is found by Id; if the intent has no match, `_nextExercise`
            // and the bar's visibility are left as they were.
            var curEx = Workout.Excercises?.FirstOrDefault(x => x.Id == Intent?.Id);
            if (curEx != null)
            {
                var curIndex = Workout.Excercises.IndexOf(curEx);
                // For the last exercise, curIndex + 1 equals Count, so there is no next exercise
                // and the bar is hidden.
                _nextExercise = curIndex + 1 < Workout.Excercises.Count ? Workout.Excercises[curIndex + 1] : null;
                BottomLayout.IsVisible = _nextExercise != null;
            }
        }

        /// <summary>
        /// Subclasses can set `UppercaseLabels` to false to keep the localized titles as written;
        /// otherwise ToUpper uses the current culture.
        /// </summary>
        string ApplyUpper(string text)
        {
            if (!UppercaseLabels)
                return text;
            return text.ToUpper();
        }
        #endregion

        #region Events
        protected async Task OnShowPreviewImage()
        {
            // Opens the same image URL that `OnIntentSet` loaded, with the loop item preferred
            // over the preview item.
            await NavigationService.NavigateToAsync<object, FullScreenImagePage>(Intent.LoopVideo?.Url ?? Intent.PreviewVideo?.Url, false);
        }

        /// <summary>
        /// Asks for sets, reps and weight in a popup and does nothing unless the user confirms. It
        /// then creates a diary entry for this exercise and workout, reloads the history on
        /// success, and shows an error popup on failure.
        /// </summary>
        protected async void OnNewExerciseLog(object obj)
        {
            var result = await DialogService.PushPopup<Popups.ExerciseLogPopup>(null);
            if (result.Result == PopupResult.OK)
            {
                var request = new Brasalia.Core.Api.Models.Diaries.Show.Request()
                {
                    Diary = new Brasalia.Core.Api.Models.Diaries.Show.Diary()
                    {
                        Category = Brasalia.Core.Api.Models.Serialize.Diary.DiaryCategory.ExcerciseDiary,
                        ExcerciseDiaryAttributes = new Brasalia.Core.Api.Models.Diaries.Show.ExcerciseDiaryAttributes()
                        {
                            WorkoutId = Workout.Id,
                            ExcerciseId = Intent.Id,
                            Sets = result.Popup.Sets,
                            Reps = result.Popup.Reps,
                            Weight = result.Popup.Weight,
                        }
                    }
                };
                // The indicator stays on across the create call; `LoadDiaries` turns it on and off
                // again itself, and the last line here hides it in every case.
                _historyIndicator.IsVisible = true;

                var createResult = await new DiariesController().CreateIndexAsync(request);

                if (createResult.IsSuccessStatusCode)
                    await LoadDiaries();
                else
                    await DialogService.PushConfirmationPopup("Error", "Please try again.", "OK");

                _historyIndicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Receives the bound list item; anything that is not a diary index item is ignored.
        /// Deletion needs the user to confirm in a popup that shows the entry's creation time, and
        /// the history is reloaded only if the delete succeeds.
        /// </summary>
        private async void OnExerciseLogRemove(object obj)
        {
            if (obj is Brasalia.Core.Api.Models.Serialize.Diary.Index diary)
            {
                var confirmResult = await DialogService.PushConfirmationPopup(Localization.DiaryRecordDeleteAlert.Title, GlobalConfig.ToUpperPopUpIfConfigured(string.Format(Localization.DiaryRecordDeleteAlert.Text, diary.CreatedAt?.ToClubTimeString(Localization.TimeFormats.ExerciseDiaryCreatedAt))), Localization.DiaryRecordDeleteAlert.ConfirmButton, Localization.DiaryRecordDeleteAlert.CancelButton);
                if (confirmResult == PopupResult.OK)
                {
                    var diariesResult = await new DiariesController().DeleteIndexAsync(diary.Id);

                    if (diariesResult.IsSuccessStatusCode)
                        await LoadDiaries();
                }
            }
        }
        /// <summary>
        /// Builds one history row as a five-column grid: date, sets, reps, weight and a delete
        /// button. The text comes from bindings on the diary item, and the date uses the same
        /// localized format as the delete prompt.
        /// </summary>
        protected virtual View GetExerciseLogView()
        {
            var layout = new Grid();
            NavigableElementHelper.SetStyleClass(layout, "ExerciseLogItemView");

            var createdAt = new Label() { HorizontalOptions = LayoutOptions.Start };
            NavigableElementHelper.SetStyleClass(createdAt, "LogText");
            createdAt.SetBinding(Label.TextProperty, "CreatedAt", stringFormat: "{0:" + Localization.TimeFormats.ExerciseDiaryCreatedAt + "}");
            var sets = new Label();
            NavigableElementHelper.SetStyleClass(sets, "LogText");
            sets.SetBinding(Label.TextProperty, "ExerciseSets", stringFormat: "{0} sets");
            var reps = new Label();
            NavigableElementHelper.SetStyleClass(reps, "LogText");
            reps.SetBinding(Label.TextProperty, "ExerciseReps", stringFormat: "{0} reps");
            var weight = new Label();
            NavigableElementHelper.SetStyleClass(weight, "LogText");
            weight.SetBinding(Label.TextProperty, "ExerciseWeight", stringFormat: "{0} kg");
            var deleteButton = new Button();
            NavigableElementHelper.SetStyleClass(deleteButton, "LogСrossButton");
            // Binding the command parameter to "." passes the whole diary item to
            // `OnExerciseLogRemove`, which needs it to get the entry's Id and creation time.
            deleteButton.SetBinding(Button.CommandParameterProperty, ".");
            deleteButton.Command = new Command(OnExerciseLogRemove);

            layout.Children.Add(createdAt);
            layout.Children.Add(sets, 1, 0);
            layout.Children.Add(reps, 2, 0);
            layout.Children.Add(weight, 3, 0);
            layout.Children.Add(deleteButton, 4, 0);

            return layout;
        }
        #endregion
    }
}
