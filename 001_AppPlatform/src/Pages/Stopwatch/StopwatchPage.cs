/*
 * Runs a lap stopwatch. LapTimerField draws either the total and lap times or a prepare countdown
 * for a StopwatchSession. StopwatchPage wires the LapButtons actions to that session and hooks its
 * change, status and prepare-done callbacks. Those callbacks update the field, the lap list and
 * the button states on the main thread, and play sounds for the countdown and the start. Whether
 * Start counts down first depends on the countdown preference saved by StopwatchSettingsPage.
 */
using System;
using Xamarin.Forms;
using static App.Platform.Utils.Session;
using App.Platform.Services.PreferenceService;
using App.Platform.Media.Audio;
using App.Platform.Commands;
using Xamarin.Forms.Shapes;
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;
using App.Platform.Utils;
using App.Platform.CollectionItems;
using System.Linq;

namespace App.Platform.Pages.Stopwatch
{
	/// <summary>
	/// Fixed-height timer panel. The RelativeLayout places the lap time at (20,10) and the total
	/// time at (20,30), centers the countdown, and puts the settings button 50 units from the right
	/// edge.
	/// </summary>
	public class LapTimerField : StackLayout
	{
		public Label TimeLabel { get; set; }
		public Label LapTimeLabel { get; set; }
		public Label PrepareLabel { get; set; }
		public Button SettingsButton { get; set; }

		protected RelativeLayout RelativeLayout { get; set; }

		public LapTimerField()
		{
			TimeLabel = new Label
			{
				StyleClass = new string[] { "LapTimerFieldTimeLabel" },
				Text = "00:00:00"
			};
			LapTimeLabel = new Label
			{
				StyleClass = new string[] { "LapTimerFieldLapTimeLabel" },
				Text = "00:00:00"
			};
			PrepareLabel = new Label
			{
				StyleClass = new string[] { "LapTimerFieldPrepareLabel" },
				Text = "5",
				IsVisible = false
			};
			SettingsButton = new Button
			{
				StyleClass = new string[] { "LapTimerFieldSettingsButton" }
			};
			RelativeLayout = new RelativeLayout();
			RelativeLayout.Children.Add(
				view: TimeLabel,
				xConstraint: Constraint.RelativeToParent((parent) =>
				{
					return 20;
				}),
				yConstraint: Constraint.RelativeToParent((parent) =>
				{
					return 30;
				})
			);
			RelativeLayout.Children.Add(
				view: PrepareLabel,
				xConstraint: Constraint.RelativeToParent((parent) =>
				{
					// Centered using the label's own measured size, so the position updates as the
					// countdown text changes width.
					return (parent.Width - PrepareLabel.Width) / 2;
				}),
				yConstraint: Constraint.RelativeToParent((parent) =>
				{
					return (parent.Height - PrepareLabel.Height) / 2;
				})
			);
			RelativeLayout.Children.Add(
				view: LapTimeLabel,
				xConstraint: Constraint.RelativeToParent((parent) =>
				{
					return 20;
				}),
				yConstraint: Constraint.RelativeToParent((parent) =>
				{
					return 10;
				})
			);
			RelativeLayout.Children.Add(
				view: SettingsButton,
				xConstraint: Constraint.RelativeToParent((parent) =>
				{
					return (parent.Width - 50);
				}),
				yConstraint: Constraint.RelativeToParent((parent) =>
				{
					return 0;
				})
			);
			HeightRequest = 109;
			Children.Add(RelativeLayout);
		}

		public void UpdateTime(object model)
		{
			// Models other than a StopwatchSession are ignored.
			if (model is StopwatchSession session)
			{
				var prepareTime = session.PrepareTime;
				// While PrepareTime is above zero, only the countdown number is shown. The times
				// and the settings button are hidden.
				var prepareInProgress = prepareTime > 0;
				SettingsButton.IsVisible = !prepareInProgress;
				LapTimeLabel.IsVisible = !prepareInProgress;
				TimeLabel.IsVisible = !prepareInProgress;
				PrepareLabel.IsVisible = prepareInProgress;

				// The prepare style applies until the countdown finishes, and the running style
				// applies while running. In any other state the style class is left as it was.
				if (!session.PrepareStateFinished)
				{
					StyleClass = new string[] { "LapTimerFieldPrepare" };
				}
				else if (session.State == StopwatchSessionState.Running)
				{
					StyleClass = new string[] { "LapTimerFieldRunning" };
				}

				if (prepareInProgress)
				{
					PrepareLabel.Text = prepareTime.ToString();
					// Returns early, so the time labels keep their last text during the countdown.
					return;
				}

				TimeSpan tmpTimespan = session.TotalTime;
				// Shows minutes:seconds:hundredths and drops hours. For example, 1 h 2 min 3.456 s
				// shows as "02:03:45", since 456 / 10 = 45.
				string time = string.Format("{0:D2}:{1:D2}:{2:D2}", tmpTimespan.Minutes, tmpTimespan.Seconds, tmpTimespan.Milliseconds / 10);
				TimeLabel.Text = time;
				tmpTimespan = session.LapTime;
				time = string.Format("{0:D2}:{1:D2}:{2:D2}", tmpTimespan.Minutes, tmpTimespan.Seconds, tmpTimespan.Milliseconds / 10);
				LapTimeLabel.Text = time;
			}
		}
	}

    [Ioc.Provides(typeof(StopwatchPage))]
    public class StopwatchPage : BaseAsyncContentPageWithIntent<EmptyIntent>
    {
        public LapTimerField LapTimerField { get; set; }
        public LapButtons LapButtons { get; set; }
        public Label DescriptionLabel { get; set; }
        public CollectionView LapList { get; set; }
        /// <summary>
        /// Created in SetupLayout. The button actions set in SetupControls only dereference it when
        /// pressed, so they work only after SetupLayout has run.
        /// </summary>
        private StopwatchSession _session;

        /// <summary>
        /// Resolved again on every access.
        /// </summary>
        private Localization.ILocalization _localization => Ioc.Resolver.Resolve<Localization.ILocalization>();

        protected override void SetupControls()
        {
            base.SetupControls();

            this.Title = _localization.StopwatchPage.Title;
            LapTimerField = new LapTimerField();
            DescriptionLabel = new Label
            {
                StyleClass = new string[] { "DescriptionLabel" },
                Text = _localization.StopwatchPage.Description,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            LapButtons = new LapButtons()
            {
                VerticalOptions = LayoutOptions.End
            };
            LapButtons.StartAction = () =>
            {
                DescriptionLabel.IsVisible = false;
                LapList.IsVisible = true;
                LapButtons.HugeStartButton.IsVisible = false;
                var prefsService = Ioc.Resolver.Resolve<IPreferencesService>();
                var stopwatchCountdown = prefsService.Get(AppPrefs.STOPWATCH_COUNTDOWN, false);
                // Counts down only when the preference is on and the session was just reset. With
                // the countdown on, a fresh start calls Prepare, but resuming after Stop calls
                // Start directly.
                if (!stopwatchCountdown || !_session.IsReseted)
                    _session.Start();
                else
                    _session.Prepare();
            };
            // Restores the starting view, with the description and the large start button visible
            // and the list and the small buttons hidden, before resetting the session.
            LapButtons.ResetAction = () =>
            {
                DescriptionLabel.IsVisible = true;
                LapList.IsVisible = false;
                LapButtons.HugeStartButton.IsVisible = true;
                LapButtons.StartButton.IsVisible = false;
                LapButtons.ResetButton.IsVisible = false;
                _session.Reset();
            };
            LapButtons.StopAction = () => _session.Stop();
            LapButtons.SplitAction = () => _session.Split();
            LapList = new CollectionView
            {
                IsVisible = false
            };

            LapList.ItemTemplate = new DataTemplate(typeof(CollectionLapItem));
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            var layout = new StackLayout
            {
                StyleClass = new string[] { "PageLayout" },
                Children = {
                    LapTimerField,
                    DescriptionLabel,
                    LapList,
                    LapButtons
                }
            };

            Content = layout;
            _session = new StopwatchSession();
            // Callbacks are assigned right after creation so the first session event already
            // reaches the page.
            _session.ChangedWithSplit = SessionChanged;
            _session.StateChanged = SessionStatusChanged;
            _session.OnPrepareDone = SessionPrepareDone;
            LapTimerField.SettingsButton.Command = new AsyncCommand(() => NavigationService.NavigateToAsync<StopwatchSettingsPage>(true));
        }

        protected void SessionChanged(Session session, bool withSplit)
        {
            // Page style matches the field's logic: prepare while counting down, running once
            // started, and unchanged otherwise.
            if (!session.PrepareStateFinished)
            {
                this.StyleClass = new List<string> { "PrepareState" };
            }
            else if (session.State == StopwatchSessionState.Running)
            {
                this.StyleClass = new List<string> { "RunningState" };
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                // The product is positive only for PrepareTime between 0 and 4 exclusive. With p =
                // 3 it is 1 × 3 = 3, so the tick plays, while p = 4 gives 0 and p = 5 gives -5, so
                // both stay silent.
                if (session.State == StopwatchSessionState.Running && ((4 - _session.PrepareTime) * _session.PrepareTime) > 0)
                {
                    Ioc.Resolver.Resolve<ISoundPlayer>().PlayResourceAsync("Seconds.mp3");
                }
                LapTimerField.UpdateTime(_session);
                if (withSplit)
                {
                    // A new array is assigned so the list sees a fresh snapshot of the laps, and
                    // it scrolls to the newest lap.
                    LapList.ItemsSource = _session.Laps.ToArray();
                    if (_session.Laps.Count > 0)
                    {
                        LapList.ScrollTo(_session.Laps.Last(), position: ScrollToPosition.End);
                    }
                }
            });
        }

        protected void SessionStatusChanged(Session session)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                var stopwatchSession = (StopwatchSession)session;
                // The buttons depend on both the run state and whether the countdown has finished.
                LapButtons.SetState(stopwatchSession.State, stopwatchSession.PrepareStateFinished);
                LapList.ItemsSource = stopwatchSession.Laps.ToArray();
            });
        }

        /// <summary>
        /// Plays the start sound when the countdown ends.
        /// </summary>
        protected void SessionPrepareDone()
        {
            Ioc.Resolver.Resolve<ISoundPlayer>().PlayResourceAsync("Start.mp3");
        }

        public override void Destroy()
        {
            base.Destroy();
            // Stops and then resets, so the session is cleared whenever the page is destroyed.
            _session.Stop();
            _session.Reset();
            Ioc.Resolver.Resolve<ISoundPlayer>().PlayResourceAsync("ButtonClick.wav");
        }
    }
}
