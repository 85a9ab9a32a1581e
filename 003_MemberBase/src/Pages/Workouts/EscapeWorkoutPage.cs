/*
 * Runs the on-screen player for one workout. It builds the controls in code, lays them out around
 * an octagonal progress graphic, and repaints them as a WorkoutPlayer raises start, pause, resume,
 * stop, done, per-exercise, and prepare/work/rest tick events. The layout methods place the
 * instances that SetupControls creates, so they depend on it having run first. UpdateUiVisibility
 * derives most controls' visibility from the player's stopped and paused flags; each handler calls
 * it or sets its own labels, style classes and sounds for the current phase. The progress graphic
 * is an SVG document whose cell fills are rewritten in place each tick from the elapsed-time
 * ratio.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using App.Platform.Api;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Media.Audio;
using App.Platform.Utils;
using App.Platform.Views;
using Member.Base.Api.Models.Serialize.Excercise;
using Member.Base.Services;
using Member.Base.Utils;
using Xamarin.Forms;
using Member.Base.Views;
using Ioc = App.Platform.Ioc;

namespace Member.Base.Pages.Workouts
{
    [Ioc.XamlRef("WorkoutPage")]
    [Ioc.Provides(typeof(WorkoutPage))]
    public class EscapeWorkoutPage : WorkoutPage
    {
        /// <summary>
        /// Horizontal margin between the screen edge and the large bottom buttons. It also feeds
        /// the spacing math for the two small buttons.
        /// </summary>
        protected const double padding = 10;
        /// <summary>
        /// Height of the strip at the very bottom that holds NextExerciseLabel. Every bottom button
        /// is positioned directly above this strip.
        /// </summary>
        protected const double nextExerciseLabelHeight = 30;

        /// <summary>
        /// These statics are not readonly, and the derived sizes below are computed once when the
        /// type initializes. Assigning buttonSize later therefore leaves smallButtonSize and
        /// clockSize unchanged. With the defaults, both derived sizes are 54.
        /// </summary>
        protected static double buttonSize = 90;
        protected static double smallButtonSize = 0.6 * buttonSize;
        protected static double defaultOctagonSize = 220;
        protected static double clockSize = 0.6 * buttonSize;

        #region Controls



        /// <summary>
        /// Autoplays its clip and hosts LearnTheExerciseBanner as a child. Tapping it switches to
        /// the exercise's preview clip and pauses the workout.
        /// </summary>
        public SmartVideoView VideoView { get; set; }

        public Button StartButton { get; set; }

        public Button PauseButton { get; set; }

        public Button ResumeButton { get; set; }

        public Button StopButton { get; set; }

        public Button PreviewExercisesButton { get; set; }

        public Button SelectTracksButton { get; set; }

        public Button PrevExerciseButton { get; set; }

        public Button NextExerciseButton { get; set; }



        public Label CurrentExerciseLabel { get; set; }

        public Label NextExerciseLabel { get; set; }

        public Label TimerLabel { get; set; }

        public Label ExerciseSectionLabel { get; set; }




        /// <summary>
        /// Grid that stacks the video, the fallback logo and the title labels in one cell.
        /// Visibility alone decides which of them shows.
        /// </summary>
        public Grid VideoViewStackLayout { get; set; }

        public View NotesLayout { get; set; }

        public CircleImage NoVideoLogoImage { get; set; }

        public Grid ExerciseInfoLayout { get; set; }

        /// <summary>
        /// Octagonal progress graphic. UpdateOctagonProgressbar edits its SourceXml document in
        /// place.
        /// </summary>
        public SvgView OctagonProgressbar { get; set; }

        public Button ExerciseInfoButton { get; set; }

        public StackLayout LabelsLayout { get; set; }

        public EscapeTitleLabel TitleLabel { get; set; }

        public Label SubtitleLabel { get; set; }

        public Label DescriptionLabel { get; set; }

        public Label NotesLabel { get; set; }

        public Label EndLabel { get; set; }

        public Label TimeRemainingLabel { get; set; }

        public View BottomLayout { get; set; }


        public Label ClockLabel { get; set; }

        public Image ClockImage { get; set; }




        /// <summary>
        /// Made visible only by the video tap handler. Every UpdateUiVisibility call hides it
        /// again.
        /// </summary>
        public Label LearnTheExerciseBanner { get; set; }

        /// <summary>
        /// Translucent overlay with a spinner that covers the bottom layout. OnPageLoading shows it
        /// and OnPageLoaded hides it.
        /// </summary>
        public Grid LoadingLayout { get; set; }

        #endregion


        /// <summary>
        /// Index of the exercise whose video VideoView currently holds. The value -1 means none is
        /// loaded, so the next ShowVideoForExercise call loads whatever index it gets.
        /// </summary>
        private int _currentExerciseVideo = -1;


        /// <summary>
        /// With the default octagon size this is 176. It is the side of the square shared by
        /// StartButton, TimerLabel and EndLabel. fontScale is overwritten by OctagonSize on each
        /// layout pass.
        /// </summary>
        protected double startButtonSize = 0.8 * defaultOctagonSize;
        protected double octagonBottomPadding = 105;
        protected double fontScale = 1;

        /// <summary>
        /// Base timer font size before RescaleButtonsAccordingToOctagon multiplies it by fontScale
        /// and rounds it.
        /// </summary>
        protected double TimerLabelFontSize = 70;

        /// <summary>
        /// Creates every control and wires its command, but only fixes nesting inside small
        /// containers. Positioning on screen is left to SetupBottomLayout and SetupLayout, which
        /// place these same instances.
        /// </summary>
        protected override void SetupControls()
        {
            base.SetupControls();

            StartButton = new Button()
            {
                Text = Localization.WorkoutPage.StartButton,
                StyleClass = new[] {"StartWorkoutButton"},
                Command = new Command(StartWorkout)
            };

            PauseButton = new Button()
            {
                Text = Localization.WorkoutPage.PauseButton,
                StyleClass = new[] {"PauseWorkoutButton"},
                Command = new Command(PauseWorkout)
            };

            ResumeButton = new Button()
            {
                Text = Localization.WorkoutPage.ResumeButton,
                StyleClass = new[] {"ResumeWorkoutButton"},
                Command = new Command(ResumeWorkout)
            };

            StopButton = new Button()
            {
                Text = Localization.WorkoutPage.StopButton,
                StyleClass = new[] {"StopWorkoutButton"},
                Command = new Command(StopWorkout)
            };

            PreviewExercisesButton = new Button()
            {
                StyleClass = new[] {"PreviewExercisesButton"},
                Command = new AsyncCommand(async () =>
                {
                    // The preview page receives the current Model, so it lists the same exercises
                    // whose count is shown on this button.
                    var intent = new PreviewExercisesPage.IntentType() { Workout = Model };
                    await NavigationService.NavigateToAsync<PreviewExercisesPage.IntentType, PreviewExercisesPage>(intent);
                })
            };


            SelectTracksButton = new Button()
            {
                StyleClass = new[] {"SelectTracksButton"},
                Command = new AsyncCommand(OnPickMusicTracksClicked)
            };

            PrevExerciseButton = new Button()
            {
                StyleClass = new[] {"PrevExerciseButton"},
                Text = Localization.WorkoutPage.PrevExerciseButton,
                Command = new Command(PrevExercise)
            };

            NextExerciseButton = new Button()
            {
                StyleClass = new[] {"NextExerciseButton"},
                Text = Localization.WorkoutPage.NextExerciseButton,
                Command = new Command(NextExercise)
            };

            NextExerciseLabel = new Label()
            {
                StyleClass = new[] {"NextExerciseLabel"}
            };

            ExerciseSectionLabel = new Label()
            {
                StyleClass = new[] {"ExerciseSectionButton"}
            };


            TimerLabel = new Label()
            {
                StyleClass = new[] {"TimerWorkoutLabel"}
            };

            CurrentExerciseLabel = new Label()
            {
                StyleClass = new[] {"CurrentExerciseLabel"}
            };

            VideoView = new SmartVideoView()
            {
                Autoplay = true,
                VideoViewClickCommand = new Command(() =>
                {
                    // The tap prefers the preview clip's player URL and falls back to the loop
                    // clip, the reverse of the loop-first order used in ShowVideoForExercise.
                    var exercise = WorkoutPlayer.CurrentExercise;
                    VideoView.Url = exercise.PreviewVideo?.PlayerUrl ?? exercise.LoopVideo?.PlayerUrl;
                    PauseWorkout();
                    // The banner is set after PauseWorkout. The pause and resume handlers both
                    // call UpdateUiVisibility, which hides it again.
                    LearnTheExerciseBanner.IsVisible = true;
                }),
                VideoView =
                {
                    ShowControls = false
                }
            };

            NoVideoLogoImage = new CircleImage();
            NoVideoLogoImage.SetStyleClass("NoVideoLogoImage");
            NoVideoLogoImage.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(OnShowPreviewImage)
            });
            
            TitleLabel = new EscapeTitleLabel();

            SubtitleLabel = new Label()
            {
            };
            SubtitleLabel.SetStyleClass("TextLabelSubtitle");

            DescriptionLabel = new Label()
            {
            };
            DescriptionLabel.SetStyleClass("TextLabelDescription");

            NotesLabel = new Label();
            NotesLabel.SetStyleClass("NotesLayoutNotesValue");
            LabelsLayout = new StackLayout()
            {
                StyleClass = new[] {"StackLayoutStackLayoutVideoViewStackLayoutText"},
                Children =
                {
                    TitleLabel,
                    SubtitleLabel,
                    DescriptionLabel,
                }
            };

            VideoViewStackLayout = new Grid()
            {
                StyleClass = new string[] {"StackLayoutStackLayoutVideoView"}
            };
            // All three children share the grid's single cell, and later children draw on top. The
            // labels therefore sit over the logo, which sits over the video.
            VideoViewStackLayout.Children.Add(VideoView);
            VideoViewStackLayout.Children.Add(NoVideoLogoImage);
            VideoViewStackLayout.Children.Add(LabelsLayout);

            LearnTheExerciseBanner = new Label()
            {
                StyleClass = new[] {"LearnTheExerciseLabel"},
                Text = Localization.WorkoutPage.LearnExercice
            };
            // Adding the banner inside the video view lets it overlay the playing clip rather than
            // take its own row.
            VideoView.Children.Add(LearnTheExerciseBanner);

            //** ExerciseInfo **//
            ExerciseInfoLayout = new Grid();
            ExerciseInfoLayout.SetStyleClass("ExerciseInfo");
            // Stays hidden until OnExerciseStartWorkoutPlayer finds a non-blank note. It then
            // toggles NotesLayout on and off.
            ExerciseInfoButton = new Button()
            {
                StyleClass = new[] {"ExerciseInfoButton"},
                IsVisible = false,
                Command = new Command(() =>
                {
                    NotesLayout.IsVisible = !NotesLayout.IsVisible;
                })
            };
            ExerciseInfoLayout.Children.Add(CurrentExerciseLabel);
            ExerciseInfoLayout.Children.Add(ExerciseInfoButton);

            //** Bottom stackLayout **//
            var octagonSvg = XDocument.Load(ResourceHelper.LoadStreamFromResource("OctagonProgressbar.svg"));
            OctagonProgressbar = new SvgView
            {
                SourceXml = octagonSvg,
                Aspect = Aspect.AspectFill,
                HasShadow = false
            };

            EndLabel = new Label()
            {
                StyleClass = new[] {"BottomLabelEnd"},
                Text = Localization.WorkoutPage.End
            };

            TimeRemainingLabel = new Label()
            {
            };
            TimeRemainingLabel.SetStyleClass("TimeRemainingLabel");


            ClockLabel = new Label()
            {
            };
            ClockLabel.SetStyleClass("ClockLabel");

            ClockImage = new Image();
            ClockImage.SetStyleClass("ClockImage");

            // Built hidden. The ActivityIndicator is centred and scaled up three times within the
            // overlay.
            LoadingLayout = new Grid
            {
                Children =
                {
                    new ActivityIndicator
                    {
                        IsEnabled = true,
                        IsRunning = true,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Margin = 100,
                        WidthRequest = 100,
                        HeightRequest = 100,
                        Scale = 3
                    }
                },
                BackgroundColor = Color.FromRgba(200, 200, 200, 200),
                IsVisible = false
            };


            // Later stretched over the whole bottom layout. Its bottom padding equals half the
            // start button size, which is 88 with the defaults.
            NotesLayout = new ScrollView()
            {
                IsVisible = false,
                StyleClass = new[] {"NotesLayout"},
                Content = new StackLayout()
                {
                    StyleClass = new[] {"NotesLayoutStackLayout"},
                    Padding = new Thickness(0, 0, 0, startButtonSize / 2),
                    Children =
                    {
                        new Label
                        {
                            StyleClass = new[] {"NotesLayoutNotesTitle"},
                            Text = Localization.WorkoutPage.Note + ":"
                        },
                        NotesLabel,
                    }
                }
            };
        }
        /// <summary>
        /// Returns the octagon's edge as the smaller of 220 and the parent height minus the bottom
        /// padding. As a side effect it stores fontScale as that size relative to 220, divided by
        /// the device font factor. For example, a parent 300 tall with factor 1 gives size 195 and
        /// fontScale ≈ 0.886. Several constraints call it on every layout pass, so fontScale
        /// reflects the latest pass.
        /// </summary>
        protected double OctagonSize(View parent)
        {
            var size = Math.Min(defaultOctagonSize, parent.Height - octagonBottomPadding);
            fontScale = size / defaultOctagonSize / Ioc.Resolver.Resolve<IDevice>().FontSizeFactor;
            return size;
        }

        /// <summary>
        /// Pins a full-size button at the left edge, just above the next-exercise strip. Preview,
        /// Pause and Resume all share this slot, and UpdateUiVisibility leaves exactly one of them
        /// visible.
        /// </summary>
        private void AddLeftButton(RelativeLayout relativeLayout, Button button)
        {
            relativeLayout.Children.Add(button, 
                Constraint.RelativeToParent(parent => padding),
                Constraint.RelativeToParent(parent => parent.Height - nextExerciseLabelHeight - buttonSize),
                Constraint.RelativeToParent(parent => buttonSize),
                Constraint.RelativeToParent(parent => buttonSize)
            );
        }
        /// <summary>
        /// Mirror of AddLeftButton at x = width − padding − buttonSize. SelectTracks occupies the
        /// slot while stopped and Stop occupies it otherwise.
        /// </summary>
        private void AddRightButton(RelativeLayout relativeLayout, Button button)
        {
            relativeLayout.Children.Add(button, 
                Constraint.RelativeToParent(parent => parent.Width - padding - buttonSize),
                Constraint.RelativeToParent(parent => parent.Height - nextExerciseLabelHeight - buttonSize),
                Constraint.RelativeToParent(parent => buttonSize),
                Constraint.RelativeToParent(parent => buttonSize)
            );
        }

        /// <summary>
        /// Builds the bottom area as a RelativeLayout whose constraint lambdas are re-evaluated on
        /// each layout pass. Children added later draw on top, so the buttons sit over NotesLayout
        /// and the loading overlay covers everything. Controls that share a rectangle rely on
        /// UpdateUiVisibility to show only one.
        /// </summary>
        protected virtual View SetupBottomLayout()
        {
            // Splits the width left between the two large buttons into three equal gaps around the
            // two small buttons. For width 400: space = (400 − 20 − 180 − 108) / 3 ≈ 30.67. Index
            // 0 then lands at x ≈ 130.67 and index 1 at ≈ 215.33.
            Func<int, Func<RelativeLayout, double>> xOffsetForSmallButton = index =>
            {
                return parent =>
                {
                    var space = (parent.Width - padding * 2 - buttonSize * 2 - smallButtonSize * 2) / 3;
                    return padding + buttonSize + space + index * (space + smallButtonSize);
                };
            };

            var bottomRelativeLayout = new RelativeLayout {
                VerticalOptions = LayoutOptions.FillAndExpand,
                StyleClass = new[] {"StackLayoutRelativeLayoutBottom"}};

            bottomRelativeLayout.Children.Add(NextExerciseLabel,
                Constraint.RelativeToParent(p => 0), // start at beginning
                Constraint.RelativeToParent(p => p.Height - nextExerciseLabelHeight), // at end of middle layout
                Constraint.RelativeToParent(p => p.Width), // use full width
                Constraint.RelativeToParent(p => nextExerciseLabelHeight) // fill bottom
            );

            //Clock image
            bottomRelativeLayout.Children.Add(ClockImage,
                Constraint.RelativeToParent(p => 0.5 * (p.Width - clockSize)),
                Constraint.RelativeToParent(p => p.Height - nextExerciseLabelHeight - 0.5 * buttonSize - 0.5 * clockSize),
                Constraint.RelativeToParent(p => clockSize),
                Constraint.RelativeToParent(p => clockSize)
            );

            //Clock label
            bottomRelativeLayout.Children.Add(ClockLabel,
                Constraint.RelativeToParent(p => 0.5 * (p.Width - clockSize)),
                Constraint.RelativeToParent(p => p.Height - nextExerciseLabelHeight - 0.5 * buttonSize - 0.5 * clockSize + 3),
                Constraint.RelativeToParent(p => clockSize),
                Constraint.RelativeToParent(p => clockSize)
            );

            // Centred horizontally and vertically within the height left after
            // octagonBottomPadding. OctagonSize is evaluated separately for each of the four
            // constraints.
            bottomRelativeLayout.Children.Add(
                OctagonProgressbar,
                Constraint.RelativeToParent(p => 0.5 * (p.Width - OctagonSize(p))),
                Constraint.RelativeToParent(p => 0.5 * (p.Height - OctagonSize(p) - octagonBottomPadding)),
                Constraint.RelativeToParent(OctagonSize),
                Constraint.RelativeToParent(OctagonSize)
            );

            // TimerLabel, EndLabel and StartButton all use this same square, centred in the
            // octagon.
            bottomRelativeLayout.Children.Add(
                TimerLabel,
                Constraint.RelativeToParent(p => 0.5 * (p.Width - startButtonSize)),
                Constraint.RelativeToParent(p => 0.5 * (p.Height - startButtonSize - octagonBottomPadding)),
                Constraint.RelativeToParent(p => startButtonSize),
                Constraint.RelativeToParent(p => startButtonSize)
            );

            bottomRelativeLayout.Children.Add(
                EndLabel,
                Constraint.RelativeToParent(p => 0.5 * (p.Width - startButtonSize)),
                Constraint.RelativeToParent(p => 0.5 * (p.Height - startButtonSize - octagonBottomPadding)),
                Constraint.RelativeToParent(p => startButtonSize),
                Constraint.RelativeToParent(p => startButtonSize)
            );

            // Covers the upper half of the start-button square's vertical band across the full
            // width. TimeRemainingLabel below starts at that square's vertical centre and covers
            // the lower half.
            bottomRelativeLayout.Children.Add(
                ExerciseSectionLabel,
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => 0.5 * (p.Height - startButtonSize - octagonBottomPadding)),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => 0.5 * startButtonSize)
            );
            bottomRelativeLayout.Children.Add(
                TimeRemainingLabel,
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => 0.5 * (p.Height - octagonBottomPadding)),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => 0.5 * startButtonSize)
            );

            // Added before the buttons, so the buttons stay tappable above the notes when they are
            // open.
            bottomRelativeLayout.Children.Add(NotesLayout,
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height)
            );

            AddLeftButton(bottomRelativeLayout, PreviewExercisesButton);
            AddLeftButton(bottomRelativeLayout, PauseButton);
            AddLeftButton(bottomRelativeLayout, ResumeButton);

            AddRightButton(bottomRelativeLayout, SelectTracksButton);
            AddRightButton(bottomRelativeLayout, StopButton);

            // Small buttons are vertically centred on the large-button row: y = height − 30 − 45 −
            // 27 with the defaults.
            bottomRelativeLayout.Children.Add(PrevExerciseButton,
                Constraint.RelativeToParent(xOffsetForSmallButton(0)),
                Constraint.RelativeToParent(p => p.Height - nextExerciseLabelHeight - 0.5 * buttonSize - 0.5 * smallButtonSize),
                Constraint.RelativeToParent(p => smallButtonSize),
                Constraint.RelativeToParent(p => smallButtonSize)
            );

            bottomRelativeLayout.Children.Add(NextExerciseButton,
                Constraint.RelativeToParent(xOffsetForSmallButton(1)),
                Constraint.RelativeToParent(p => p.Height - nextExerciseLabelHeight - 0.5 * buttonSize - 0.5 * smallButtonSize),
                Constraint.RelativeToParent(p => smallButtonSize),
                Constraint.RelativeToParent(p => smallButtonSize)
            );

            bottomRelativeLayout.Children.Add(StartButton,
                Constraint.RelativeToParent(p => 0.5 * (p.Width - startButtonSize)),
                Constraint.RelativeToParent(p => 0.5 * (p.Height - startButtonSize - octagonBottomPadding)),
                Constraint.RelativeToParent(p => startButtonSize),
                Constraint.RelativeToParent(p => startButtonSize)
            );

            // loading indicator on top of everything
            bottomRelativeLayout.Children.Add(
                LoadingLayout,
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height)
            );

            return bottomRelativeLayout;
        }

        /// <summary>
        /// Stacks three rows: a video header sized to 16:9 of the screen width, a fixed 25-unit
        /// exercise-info row, and the bottom layout filling the rest. The display width is
        /// converted from pixels to layout units by dividing by density. For example, 1080 px at
        /// density 3 gives 360 units, so the video row is 202.5 tall.
        /// </summary>
        protected override void SetupLayout()
        {
            base.SetupLayout();
            BottomLayout = SetupBottomLayout();

            const double videoAspect = 16.0 / 9.0;
            double videoHeight = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Width / Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density / videoAspect;


            //This layout holds the video header, the exercise info row and the bottom layout
            var layout = new Grid()
            {
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        Height = videoHeight
                    },
                    new RowDefinition
                    {
                        Height = 25
                    },
                    new RowDefinition
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    },
                }
            };


            layout.SetStyleClass("PageLayout");
            VideoViewStackLayout.HeightRequest = videoHeight;
            layout.Children.Add(VideoViewStackLayout);
            // Column 0, row 1. BottomLayout goes to row 2 and fills all remaining height.
            layout.Children.Add(ExerciseInfoLayout, 0, 1);

            layout.Children.Add(BottomLayout, 0, 2);

            Content = layout;
        }


        /// <summary>
        /// Scales fonts from fontScale, starting from 52 on iOS or 44 elsewhere. For example,
        /// fontScale 0.9 on Android gives round(39.6) = 40. Spanish then drops this to 32, and that
        /// reduction is applied after rounding. With the same scale the timer gets round(63) = 63
        /// and the end label round(46.8) = 47.
        /// </summary>
        protected virtual void RescaleButtonsAccordingToOctagon()
        {
            var fontSize = Math.Round((Device.RuntimePlatform == Device.iOS ? 52.0 : 44.0) * fontScale);
            if (Localization.CurrentLanguage.Code == "es")
            {
                fontSize *= 0.8;
            }
            StartButton.FontSize = fontSize;
            TimerLabel.FontSize = Math.Round(TimerLabelFontSize * fontScale);
            EndLabel.FontSize = Math.Round(52.0 * fontScale);
        }

        /// <summary>
        /// Shows the overlay, then reuses the stop handler to reset sounds, video, labels and
        /// styles. If no layout pass has set fontScale yet, the rescale uses its initial value of
        /// 1, and OnPageLoaded rescales again.
        /// </summary>
        protected override void OnPageLoading()
        {
            base.OnPageLoading();

            LoadingLayout.IsVisible = true;
            OnStopWorkoutPlayer();
            UpdateOctagonProgressbar(0, isStart: true);
            RescaleButtonsAccordingToOctagon();
        }



        /// <summary>
        /// Fills the idle-screen texts from Model only when one is set. Progress is reset and the
        /// overlay hidden either way, before the base class runs.
        /// </summary>
        protected override void OnPageLoaded()
        {
            if (Model != null)
            {
                RescaleButtonsAccordingToOctagon();

                TitleLabel.Text = Model.Title;
                SubtitleLabel.Text = Model.SubTitle;
                DescriptionLabel.Text = Model.Description;
                // Integer division of the total seconds gives whole minutes, so 1500 seconds shows
                // 25.
                ClockLabel.Text = (Model.TotalTime / 60).ToString();
                ExerciseSectionLabel.Text = Model.Title;
                // The preview button shows only the exercise count, for example 8.
                PreviewExercisesButton.Text = Model.Excercises.Count.ToString();
            }
            UpdateOctagonProgressbar(0, isStart: true);
            LoadingLayout.IsVisible = false;

            base.OnPageLoaded();
        }

        /// <summary>
        /// A missing WorkoutPlayer counts as stopped and not paused. While stopped, the start,
        /// preview, tracks and clock controls show. While running, the timer, stop, prev/next and
        /// exactly one of Pause or Resume show. EndLabel and the banner are always hidden here;
        /// OnDone re-shows EndLabel afterwards.
        /// </summary>
        protected virtual void UpdateUiVisibility()
        {
            var isStopped = WorkoutPlayer?.IsStopped ?? true;
            var isPaused = WorkoutPlayer?.IsPaused ?? false;
            // The loop clip's FileUrl is chosen whenever it is non-null. An empty loop FileUrl
            // therefore counts as no video even if a preview file exists.
            var hasCurrentExerciseVideo = !string.IsNullOrEmpty(WorkoutPlayer?.CurrentExercise?.LoopVideo?.FileUrl ?? WorkoutPlayer?.CurrentExercise?.PreviewVideo?.FileUrl);

            LearnTheExerciseBanner.IsVisible = false;
            EndLabel.IsVisible = false;

            // Notes and the info button are only forced off when stopped. While running,
            // OnExerciseStartWorkoutPlayer sets them per exercise.
            if (isStopped)
            {
                NotesLayout.IsVisible = false;
                ExerciseInfoButton.IsVisible = false;

            }
            LabelsLayout.IsVisible = isStopped;

            VideoView.IsVisible = !isStopped && hasCurrentExerciseVideo;
            NoVideoLogoImage.IsVisible = !isStopped && !hasCurrentExerciseVideo;

            StartButton.IsVisible = isStopped;
            TimerLabel.IsVisible = !isStopped;
            PreviewExercisesButton.IsVisible = isStopped;
            SelectTracksButton.IsVisible = isStopped;
            ResumeButton.IsVisible = !isStopped && isPaused;
            PauseButton.IsVisible = !isStopped && !isPaused;
            StopButton.IsVisible = !isStopped;

            ClockLabel.IsVisible = isStopped;
            ClockImage.IsVisible = isStopped;

            PrevExerciseButton.IsVisible = !isStopped;
            NextExerciseButton.IsVisible = !isStopped;
        }

        /// <summary>
        /// Every handler added here is removed again in UnSubscribeToWorkoutPlayerEvents. Music
        /// callbacks are wired in the same step.
        /// </summary>
        protected override void SubscribeToWorkoutPlayerEvents(WorkoutPlayer workoutPlayer)
        {
            workoutPlayer.OnStart += OnStartWorkoutPlayer;
            workoutPlayer.OnPause += OnPauseWorkoutPlayer;
            workoutPlayer.OnResume += OnResumeWorkoutPlayer;
            workoutPlayer.OnStop += OnStopWorkoutPlayer;
            workoutPlayer.OnDone += OnDoneWorkoutPlayer;
            workoutPlayer.OnExerciseStart += OnExerciseStartWorkoutPlayer;
            workoutPlayer.OnPrepare += OnPrepareWorkoutPlayer;
            workoutPlayer.OnPrepareTick += OnPrepareTickWorkoutPlayer;
            workoutPlayer.OnWork += OnWorkWorkoutPlayer;
            workoutPlayer.OnWorkTick += OnWorkTickWorkoutPlayer;
            workoutPlayer.OnRest += OnRestWorkoutPlayer;
            workoutPlayer.OnRestTick += OnRestTickWorkoutPlayer;
            SetupWorkoutMusicCallbacks(workoutPlayer);
        }

        /// <summary>
        /// A null player is ignored, so this is a no-op before any player exists.
        /// </summary>
        protected override void UnSubscribeToWorkoutPlayerEvents(WorkoutPlayer workoutPlayer)
        {
            if (workoutPlayer == null) return;
            workoutPlayer.OnStart -= OnStartWorkoutPlayer;
            workoutPlayer.OnPause -= OnPauseWorkoutPlayer;
            workoutPlayer.OnResume -= OnResumeWorkoutPlayer;
            workoutPlayer.OnStop -= OnStopWorkoutPlayer;
            workoutPlayer.OnDone -= OnDoneWorkoutPlayer;
            workoutPlayer.OnExerciseStart -= OnExerciseStartWorkoutPlayer;
            workoutPlayer.OnPrepare -= OnPrepareWorkoutPlayer;
            workoutPlayer.OnPrepareTick -= OnPrepareTickWorkoutPlayer;
            workoutPlayer.OnWork -= OnWorkWorkoutPlayer;
            workoutPlayer.OnWorkTick -= OnWorkTickWorkoutPlayer;
            workoutPlayer.OnRest -= OnRestWorkoutPlayer;
            workoutPlayer.OnRestTick -= OnRestTickWorkoutPlayer;
        }

        /// <summary>
        /// Returns immediately when the index is already loaded. This lets a rest-time preload make
        /// the later exercise-start call cheap. The stop handler resets the index to -1 so a
        /// restart reloads the video.
        /// </summary>
        private async Task ShowVideoForExercise(int index)
        {
            if (_currentExerciseVideo == index)
            {
                return;
            }
            _currentExerciseVideo = index;

            // Reads from the player's workout, not Model. The index must be within its exercise
            // list.
            var exercise = WorkoutPlayer.Workout.Excercises[_currentExerciseVideo];
            var loopVideo = exercise.LoopVideo;
            var previewVideo = exercise.PreviewVideo;

            var videoUrl = loopVideo?.FileUrl ?? previewVideo?.FileUrl;

            if (videoUrl != null)
            {
                VideoView.IsVisible = true;
                NoVideoLogoImage.IsVisible = false;
                VideoView.VideoView.Playback.Muted = true;
                // A locally cached copy, when the downloader returns one, is played instead of the
                // remote file.
                var cachedVideoUrl = Ioc.Resolver.Resolve<FileDownloader>().CheckCachedVersionOfFile(videoUrl);
                VideoView.Url = cachedVideoUrl ?? videoUrl;
                VideoView.VideoView.Playback.Loop = true;
                // Autoplay would start the new clip, so it is paused straight away when the
                // workout is paused.
                if (WorkoutPlayer.IsPaused)
                {
                    await VideoView.Pause();
                }
            }
            else
            {
                VideoView.IsVisible = false;
                NoVideoLogoImage.IsVisible = true;
                // With no video file, the logo shows the video's image URL from cache, using the
                // club image as fallback.
                NoVideoLogoImage.SourceFromCache(loopVideo?.Url ?? previewVideo?.Url, BasePreferences.CurrentClub.ImageUrl);
                await VideoView.VideoView.StopAsync();
            }
        }

        /// <summary>
        /// Shows the phase countdown and the total time remaining, then feeds the elapsed ratio to
        /// the progress bar. For example, a total of 600 seconds with 150 remaining gives 450 / 600
        /// = 0.75.
        /// </summary>
        protected virtual void SetTimerTime(long seconds)
        {
            var timeSpan = TimeSpan.FromSeconds(seconds);
            TimerLabel.Text = timeSpan.ToString(@"mm\:ss", Localization.Culture);

            var timeRemainingSpan = TimeSpan.FromSeconds(WorkoutPlayer.TimeRemaining);
            var timeRemaining = timeRemainingSpan.ToString(@"mm\:ss", Localization.Culture);

            TimeRemainingLabel.Text = string.Format(Localization.WorkoutPage.TimeRemainingPattern, timeRemaining);

            var ratio = (Model.TotalTime - WorkoutPlayer.TimeRemaining).Value / (double)Model.TotalTime;
            UpdateOctagonProgressbar(ratio);
        }

        /// <summary>
        /// Treats the children of the SVG root's first element as the progress cells. With progress
        /// p, cells whose numeric id is below floor((count + 1) × p) get the completed colour. For
        /// 40 cells at 0.5 that is floor(20.5) = 20. isStart instead fills one cell per whole
        /// minute of total time, so 1200 seconds fills 20. isEnd paints every cell with the end
        /// colour regardless of progress.
        /// </summary>
        protected void UpdateOctagonProgressbar(double progress, bool isStart = false, bool isEnd = false)
        {
            var lines = OctagonProgressbar?.SourceXml?.Root?.Elements().FirstOrDefault()?.Elements();
            if (lines != null)
            {
                var lineCount = lines.Count();
                var completedLines = (int) Math.Floor((lineCount + 1) * progress);
                if (isStart)
                {
                    completedLines = (int) ((Model?.TotalTime ?? 0) / 60);
                }
                foreach (var line in lines)
                {
                    var attr = line.Attributes("id").FirstOrDefault();
                    if (attr != null)
                    {
                        // The id text after the "cell_" prefix is the cell number. When parsing
                        // fails, idx stays 0.
                        int.TryParse(attr.Value.Substring("cell_".Length), out var idx);
                        var color = idx < completedLines ? "#FF000000" : "#80FFFFFF";

                        if (isEnd)
                        {
                            color = "#FF979797";
                        }
                        var fillAttr = line.Attributes("fill").FirstOrDefault();
                        if (fillAttr != null)
                        {
                            fillAttr.Value = color;
                        }
                    }
                }

                // The fills were edited in place on the same XDocument. Assigning it back hands
                // the changed document to the view.
                OctagonProgressbar.SourceXml = OctagonProgressbar.SourceXml;
            }
        }

        private void OnShowPreviewImage()
        {
        }
        #region WorkoutPlayer event handlers
        #region Start

        /// <summary>
        /// Starting only changes visibility. Labels and styles follow from the later phase and
        /// exercise events.
        /// </summary>
        protected virtual void OnStartWorkoutPlayer()
        {
            UpdateUiVisibility();
        }
        #endregion

        #region Pause

        /// <summary>
        /// Pauses all sounds and the clip, then switches the bottom area and timer to the paused
        /// styles.
        /// </summary>
        protected virtual void OnPauseWorkoutPlayer()
        {
            Ioc.Resolver.Resolve<ISoundPlayer>().PauseAllSounds();
            VideoView.VideoView.PauseAsync();
            UpdateUiVisibility();
            BottomLayout.SetStyleClass("StackLayoutRelativeLayoutBottomPause");
            TimerLabel.SetStyleClass("StackLayoutRelativeLayoutBottomPauseLabelTimer");
        }


        #endregion

        #region Resume

        /// <summary>
        /// Restores sounds and the clip, then picks the bottom style from the player's current
        /// phase. This keeps Prepare and Rest colours when resuming mid-phase.
        /// </summary>
        protected virtual void OnResumeWorkoutPlayer()
        {
            Ioc.Resolver.Resolve<ISoundPlayer>().ResumeAllSounds();
            VideoView.VideoView.ResumeAsync();
            UpdateUiVisibility();

            BottomLayout.SetStyleClass("StackLayoutRelativeLayoutBottomWork");
            TimerLabel.SetStyleClass("TimerWorkoutLabel");

            
            var labelBottomLayoutStyle = WorkoutPlayer.Status switch
            {
                WorkoutPlayerStatus.Prepare => "StackLayoutRelativeLayoutBottomPrepare",
                WorkoutPlayerStatus.Rest => "StackLayoutRelativeLayoutBottomRest",
                WorkoutPlayerStatus.Work => "StackLayoutRelativeLayoutBottomWork"
            };
            BottomLayout.SetStyleClass(labelBottomLayoutStyle);
        }

        #endregion

        #region Stop

        /// <summary>
        /// Also called from OnPageLoading as the reset path. Clearing _currentExerciseVideo makes
        /// the next run reload its first video. Remaining time falls back to 0 when TotalTime is
        /// null.
        /// </summary>
        protected virtual void OnStopWorkoutPlayer()
        {
            Ioc.Resolver.Resolve<ISoundPlayer>().StopAllSounds();
            VideoView.VideoView.StopAsync();
            _currentExerciseVideo = -1;

            UpdateUiVisibility();

            UpdateOctagonProgressbar(0, isStart: true);

            CurrentExerciseLabel.Text = "";
            NextExerciseLabel.Text = "";

            if (Model != null)
            {
                var timeRemainingSpan = TimeSpan.FromSeconds(Model.TotalTime ?? 0);
                var timeRemaining = timeRemainingSpan.ToString(@"mm\:ss", Localization.Culture);
                TimeRemainingLabel.Text = string.Format(Localization.WorkoutPage.TimeRemainingPattern, timeRemaining);
                ExerciseSectionLabel.Text = Model.Title;
            }

            BottomLayout.SetStyleClass("StackLayoutRelativeLayoutBottom");
            TimerLabel.SetStyleClass("TimerWorkoutLabel");
        }

        #endregion

        #region Done

        /// <summary>
        /// Calls UpdateUiVisibility, then overrides it so only EndLabel occupies the centre square.
        /// The progress bar is filled to 1 and then repainted entirely in the end colour. The
        /// review request runs last, after the UI has been updated.
        /// </summary>
        protected virtual async void OnDoneWorkoutPlayer()
        {
            PlayWorkoutSound(null, "Done.wav");
            await VideoView.VideoView.StopAsync();
            UpdateUiVisibility();
            UpdateOctagonProgressbar(1, isEnd: false);
            CurrentExerciseLabel.Text = "";
            NextExerciseLabel.Text = "";
            TimeRemainingLabel.Text = string.Format(Localization.WorkoutPage.TimeRemainingPattern, "00:00");
            StartButton.IsVisible = false;
            TimerLabel.IsVisible = false;
            EndLabel.IsVisible = true;

            NextExerciseLabel.Text = Localization.WorkoutPage.SelectAnother;
            ExerciseSectionLabel.Text = Model.Title;
            
            BottomLayout.SetStyleClass("StackLayoutRelativeLayoutBottom");
            UpdateOctagonProgressbar(0, isEnd: true);

            await Ioc.Resolver.Resolve<RateMeService>().RequestReview(RateMeService.RateEvent.Workout);
        }

        #endregion

        #region Exercise step

        /// <summary>
        /// Awaits the video first, then fills the labels. The info button shows only for a
        /// non-blank note, and the notes panel is closed when there is none.
        /// </summary>
        protected virtual async void OnExerciseStartWorkoutPlayer(int index)
        {
            await ShowVideoForExercise(index);

            var exercises = WorkoutPlayer.Workout.Excercises;
            var exercise = exercises[index];

            NotesLabel.Text = exercise.Note;
            CurrentExerciseLabel.Text = exercise.Name;



            ExerciseInfoButton.IsVisible = !string.IsNullOrWhiteSpace(exercise.Note);
            if (!ExerciseInfoButton.IsVisible)
            {
                NotesLayout.IsVisible = false;
            }

            var timeRemainingSpan = TimeSpan.FromSeconds(WorkoutPlayer.TimeRemaining);
            var timeRemaining = timeRemainingSpan.ToString(@"mm\:ss", System.Globalization.CultureInfo.InvariantCulture);
            TimeRemainingLabel.Text = string.Format(Localization.WorkoutPage.TimeRemainingPattern, timeRemaining);

            // Prev is enabled past the first exercise and Next before the last. For example, with
            // 5 exercises at index 4, Next is disabled and the label switches to the last-exercise
            // text.
            PrevExerciseButton.IsEnabled = (index > 0);
            NextExerciseButton.IsEnabled = ((index + 1) < exercises.Count);
            NextExerciseLabel.Text = (index + 1) < exercises.Count
                ? string.Format(Localization.WorkoutPage.NextPattern, exercises[index + 1].Name)
                : Localization.WorkoutPage.LastExercise;
        }

        #endregion

        #region Prepare

        /// <summary>
        /// Plays the exercise's prepare audio and switches the section label and bottom style to
        /// the prepare phase.
        /// </summary>
        protected virtual void OnPrepareWorkoutPlayer(long session, long cycles)
        {
            PlayWorkoutSound(WorkoutPlayer.CurrentExercise.PrepareAudioFileUrl);
            ExerciseSectionLabel.Text = Localization.WorkoutPage.Prepare;
            BottomLayout.SetStyleClass("StackLayoutRelativeLayoutBottomPrepare");
        }

        /// <summary>
        /// Reapplies the prepare style on every tick, so a resume or other style change within the
        /// phase is overwritten within one tick.
        /// </summary>
        private void OnPrepareTickWorkoutPlayer(long seconds)
        {
            BottomLayout.SetStyleClass("StackLayoutRelativeLayoutBottomPrepare");
            LastThreeSecondsSound(seconds);
            SetTimerTime(seconds);
        }

        #endregion

        #region Work

        /// <summary>
        /// For sets-and-reps exercises the section label shows the counts, with any notes on a line
        /// above. For example, Sessions 3 and Cycles 10 give "&lt;Sets&gt; 3, &lt;Reps&gt;: 10".
        /// Other kinds show the generic work text.
        /// </summary>
        protected virtual void OnWorkWorkoutPlayer(long session, long cycles)
        {
            PlayWorkoutSound(WorkoutPlayer.CurrentExercise.WorkAudioFileUrl, "Start.mp3");
            var curExercise = WorkoutPlayer.CurrentExercise;
            if (curExercise.Kind == Show.KindEnum.SetsReps)
            {
                var label = Localization.WorkoutPage.Sets + " " + curExercise.Sessions.ToString() + ", " + Localization.WorkoutPage.Reps + ": " + curExercise.Cycles.ToString();

                if (!string.IsNullOrEmpty(curExercise.Notes))
                {
                    label = curExercise.Notes + "\n" + label;
                }

                ExerciseSectionLabel.Text = label;
            }
            else
            {
                ExerciseSectionLabel.Text = Localization.WorkoutPage.Work;
            }
            BottomLayout.SetStyleClass("StackLayoutRelativeLayoutBottomWork");
        }

        /// <summary>
        /// Both work and rest ticks play the final-seconds cue and refresh the timer and progress
        /// bar.
        /// </summary>
        private void OnWorkTickWorkoutPlayer(long seconds)
        {
            LastThreeSecondsSound(seconds);
            SetTimerTime(seconds);
        }

        #endregion

        #region Rest

        /// <summary>
        /// When the rest's session and cycle numbers equal the exercise's totals, this is the rest
        /// after its final round. The next exercise's video is then preloaded, provided one exists
        /// in Model.
        /// </summary>
        protected virtual async void OnRestWorkoutPlayer(long session, long cycles)
        {
            PlayWorkoutSound(WorkoutPlayer.CurrentExercise.RestAudioFileUrl, "Rest.mp3");
            ExerciseSectionLabel.Text = Localization.WorkoutPage.Rest;
            BottomLayout.SetStyleClass("StackLayoutRelativeLayoutBottomRest");

            

            var currentExercise = WorkoutPlayer.CurrentExercise;
            if (currentExercise.Sessions == session && currentExercise.Cycles == cycles)
            {
                var nextExerciseIndex = WorkoutPlayer.CurrentExerciseIndex + 1;
                if (nextExerciseIndex < Model.Excercises.Count)
                {
                    await ShowVideoForExercise(nextExerciseIndex);
                }
            }
        }

        private void OnRestTickWorkoutPlayer(long seconds)
        {
            LastThreeSecondsSound(seconds);
            SetTimerTime(seconds);
        }

        #endregion

        /// <summary>
        /// Shows the number of selected tracks, or a music-note symbol when none are chosen.
        /// </summary>
        protected override void OnTracksSelected(string[] trackIds)
        {
            SelectTracksButton.Text = trackIds.Any() ? trackIds.Length.ToString() : "♫";
        }
        #endregion
        
        /// <summary>
        /// Runs the base teardown and then stops the video playback.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            VideoView.VideoView.StopAsync();
        }
    }
}
