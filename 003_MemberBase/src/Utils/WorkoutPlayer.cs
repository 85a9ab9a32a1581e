/*
 * Plays a workout's exercises one after another, creating an ExercisePlayer for the current
 * exercise and feeding it one Tick per second from a MasterTimer. The exercise player's phase
 * callbacks are forwarded as this class's Prepare, Work and Rest events and update Status. Its
 * completion callback either starts the next exercise or ends the workout and records stats.
 * Pause, Resume and Stop only flip flags and stop or restart the shared timer, and Start must run
 * first since it creates that timer.
 */
using App.Platform.Ioc;
using App.Platform.Utils;
using Brasalia.Core.Api.Models.Serialize.User;
using Member.Base.Api.Models.Serialize.Excercise;
using Member.Base.Api.Models.Serialize.Workout;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using Xamarin.Forms;
using App.Platform.Api.Controllers.Stats;
using App.Platform.Extensions;
using App.Platform.Services;
using App.Platform.Services.PreferenceService;

namespace Member.Base.Utils
{
    public class WorkoutPlayer
    {
        public delegate void EmptyEventHandler();
        public delegate void StateChangeEventHandler(long session, long cycles);
        public delegate void StateTickEventHandler(long seconds);
        public delegate void ExerciseStartHandler(int index);
        #region Debug

        /// <summary>
        /// Gates the Debug.WriteLine traces; they only print when this is true.
        /// </summary>
        static readonly bool DebugLog = false;
        #endregion

        #region Events

        /// <summary>
        /// Each event starts with an empty delegate, so raising it needs no null check even with no
        /// subscribers.
        /// </summary>
        public event EmptyEventHandler OnStart = delegate { };
        public event EmptyEventHandler OnPause = delegate { };
        public event EmptyEventHandler OnResume = delegate { };
        public event EmptyEventHandler OnStop = delegate { };
        public event ExerciseStartHandler OnExerciseStart = delegate { };
        public event StateChangeEventHandler OnPrepare = delegate { };
        public event StateTickEventHandler OnPrepareTick = delegate { };
        public event StateChangeEventHandler OnWork = delegate { };
        public event StateTickEventHandler OnWorkTick = delegate { };
        public event StateChangeEventHandler OnRest = delegate { };
        public event StateTickEventHandler OnRestTick = delegate { };

        public event EmptyEventHandler OnDone = delegate { };
        #endregion

        #region Properties


        public WorkoutPlayer(Api.Models.Serialize.Workout.Show workout)
        {
            this.Workout = workout;
        }
        public Api.Models.Serialize.Workout.Show Workout { get; set; }

        public ExercisePlayer ExercisePlayer { get; private set; }

        public bool IsPaused { get; private set; }

        public bool IsStopped { get; private set; }


        public int CurrentExerciseIndex { get; private set; }

        /// <summary>
        /// Reads the exercise at CurrentExerciseIndex, so it is only valid while that index lies
        /// inside the Excercises list.
        /// </summary>
        public Api.Models.Serialize.Excercise.Show CurrentExercise => Workout.Excercises[CurrentExerciseIndex];


        /// <summary>
        /// Total time remaining of the workout
        /// </summary>
        public long TimeRemaining { get; private set; }

        public WorkoutPlayerStatus Status { get; private set; }

        #endregion
        #region Actions
        /// <summary>
        /// StartExercise runs before the new timer exists, so its timer calls reach only a timer
        /// from an earlier run. That timer is then stopped and replaced, leaving a single timer
        /// firing every 1000 ms after a first 1000 ms delay.
        /// </summary>
        public void Start()
        {

            this.CurrentExerciseIndex = 0;
            this.IsPaused = false;
            this.IsStopped = false;

            this.StartExercise(this.CurrentExerciseIndex);
            this.OnStart();
            _timer?.Stop();

            _timer = new MasterTimer(delegate
            {
                //invoking on main thread to prevent issues when screen is locked (iOS block timer callback).
                Device.BeginInvokeOnMainThread(Tick);
            }, 1000, 1000);
        }

        public void Pause()
        {
            this.IsPaused = true;
            this.OnPause();
            _timer?.Stop();
        }

        /// <summary>
        /// Restarts the existing timer with a 1000 ms delay and period; before Start there is no
        /// timer and nothing ticks.
        /// </summary>
        public void Resume()
        {
            this.IsPaused = false;
            this.OnResume();
            _timer?.Change(1000, 1000);
        }

        /// <summary>
        /// Resume does not clear IsStopped, so after this only Start makes Tick work again.
        /// </summary>
        public void Stop()
        {
            this.IsStopped = true;
            this.OnStop();
            _timer?.Stop();
        }

        /// <summary>
        /// Clamps at 0, so on the first exercise it restarts that exercise from its beginning.
        /// </summary>
        public void PrevExercise()
        {

            this.CurrentExerciseIndex = Math.Max(this.CurrentExerciseIndex - 1, 0);
            this.StartExercise(this.CurrentExerciseIndex);
        }

        /// <summary>
        /// No upper bound is checked here; the OnDone handler calls this only when another exercise
        /// follows.
        /// </summary>
        public void NextExercise()
        {

            this.CurrentExerciseIndex++;

            this.StartExercise(this.CurrentExerciseIndex);
        }
        #endregion

        #region internals

        private MasterTimer _timer;

        /// <summary>
        /// Runs on the main thread through the timer callback. Each tick while running takes one
        /// unit off TimeRemaining and advances the exercise player; ticks while paused, stopped or
        /// without a player do nothing.
        /// </summary>
        public void Tick()
        {
            if (!this.IsStopped && !this.IsPaused)
            {
                if (this.ExercisePlayer != null)
                {
                    this.TimeRemaining--;
                    this.ExercisePlayer.Tick();
                }
            }
        }

        /// <summary>
        /// Replaces the exercise player with a fresh one for the given index and resumes ticking
        /// unless paused. Callers must pass an index inside Excercises.
        /// </summary>
        protected void StartExercise(int exerciseIndex)
        {

            if (this.ExercisePlayer != null)
                this.ExercisePlayer.Stop();

            // The timer stays stopped from here until the end of the method, which restarts it
            // unless paused.
            _timer?.Stop();

            // TimeRemaining is the sum of durations from this exercise to the last. Example:
            // durations 30, 45 and 60 with index 1 give 105.
            this.TimeRemaining = 0;
            for (var i = exerciseIndex; i < Workout.Excercises.Count; i++)
            {
                this.TimeRemaining += Workout.Excercises[i].Duration;
            }

            this.ExercisePlayer = new ExercisePlayer(Workout.Excercises[exerciseIndex]);
            // Callbacks are assigned, not added, so each new player gets exactly this set.
            // Prepare, Work and Rest also record the phase in Status before raising the matching
            // event.
            this.ExercisePlayer.OnPrepare = (session, cycles) =>
            {
                if (DebugLog)
                {
                    Debug.WriteLine("[ExercisePlayer] OnPrepare ({0}, {1})", session, cycles);
                }
                this.Status = WorkoutPlayerStatus.Prepare;
                this.OnPrepare(session, cycles);
            };

            this.ExercisePlayer.OnPrepareTick = (seconds) =>
            {
                if (DebugLog)
                {
                    Debug.WriteLine("[ExercisePlayer] OnPrepareTick({0})", seconds);
                }
                this.OnPrepareTick(seconds);
            };

            this.ExercisePlayer.OnWork = (session, cycles) =>
            {
                if (DebugLog)
                {
                    Debug.WriteLine("[ExercisePlayer] OnWork ({0}, {1})", session, cycles);
                }
                this.Status = WorkoutPlayerStatus.Work;
                this.OnWork(session, cycles);
            };

            this.ExercisePlayer.OnWorkTick = (seconds) =>
            {
                if (DebugLog)
                {
                    Debug.WriteLine("[ExercisePlayer] OnWorkTick ({0})", seconds);
                }
                this.OnWorkTick(seconds);
            };

            this.ExercisePlayer.OnRest = (session, cycles) =>
            {
                if (DebugLog)
                {
                    Debug.WriteLine("[ExercisePlayer] OnRest ({0}, {1})", session, cycles);
                }
                this.Status = WorkoutPlayerStatus.Rest;
                this.OnRest(session, cycles);
            };

            this.ExercisePlayer.OnRestTick = (seconds) =>
            {
                if (DebugLog)
                {
                    Debug.WriteLine("[ExercisePlayer] OnRestTick({0})", seconds);
                }
                this.OnRestTick(seconds);
            };

            // If another exercise follows, completion records a WorkoutExerciseCompleted stat with
            // the finished index and moves on to it; after the last exercise it ends the workout
            // instead.
            this.ExercisePlayer.OnDone = () =>
            {
                if (this.CurrentExerciseIndex + 1 < Workout.Excercises.Count)
                {
                    StatsController.TrackWorkoutEvent(Brasalia.Core.Api.Models.Stats.Create.Request.TickHash
                        .OperationNameEnum.WorkoutExerciseCompleted, this.Workout.Id, this.CurrentExerciseIndex);

                    if (DebugLog)
                        Debug.WriteLine("[WorkoutPlayer] Exercise Done. NEXT EXERCISE");
                    NextExercise();
                }
                else
                {
                    if (DebugLog)
                        Debug.WriteLine("[WorkoutPlayer] Exercise Done. NO MORE EXERCISE");
                    // IsStopped is set before OnDone is raised and ExercisePlayer is cleared after
                    // it, so handlers still see the finished player and later ticks do nothing.
                    this.IsStopped = true;
                    OnDone();
                    this.ExercisePlayer = null;
                    StatsController.TrackWorkoutEvent(Brasalia.Core.Api.Models.Stats.Create.Request.TickHash
                        .OperationNameEnum.WorkoutCompleted, this.Workout.Id);
                }
            };

            // Listeners learn the new index before ConfigureSession is called on the new player.
            this.OnExerciseStart(exerciseIndex);

            this.ExercisePlayer.ConfigureSession();


            // Skipping exercises while paused keeps the timer halted until Resume.
            if (!this.IsPaused)
            {
                _timer?.Change(1000, 1000);
            }
        }
        #endregion


    }
}
