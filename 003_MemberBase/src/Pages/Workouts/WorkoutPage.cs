/*
 * Plays a workout whose id arrives in the intent. LoadPageAsync first builds the background music
 * queue and then fetches the workout details into Model. StartWorkout creates a WorkoutPlayer,
 * lets subclasses subscribe to it through the virtual hooks and starts it. The music queue comes
 * from song ids saved in per-workout settings. It plays and stops with the player's start, stop
 * and done events, and a player that arrives before the queue exists is held until BuildMediaQueue
 * finishes. Minimizing the application or destroying the page stops the workout.
 */
using App.Platform.Api.Controllers.Stats;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Media.Audio;
using App.Platform.Media.Music;
using App.Platform.Services;
using App.Platform.Services.DatabaseService;
using App.Platform.Utils;
using static Brasalia.Core.Api.Models.Stats.Create.Request;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Models.Serialize.Workout;
using Member.Base.Api.Models.Workouts.Show;
using Member.Base.Models.Settings;
using Member.Base.Utils;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Pages.Workouts
{
    public partial class WorkoutPage : AsyncContentPageWithIntent<Index>
    {
        /// <summary>
        /// Stays null on a simulator, with no saved songs, without both permissions, or until
        /// BuildMediaQueue has run.
        /// </summary>
        private App.Platform.Media.Audio.IMusicQueue _mediaQueue;
        /// <summary>
        /// The player whose events currently drive the queue; it is unsubscribed when another
        /// player takes its place.
        /// </summary>
        private WorkoutPlayer _prevSubscribedWorkoutPlayer;
        /// <summary>
        /// A player that asked for music callbacks while the queue was null; BuildMediaQueue passes
        /// it back to SetupWorkoutMusicCallbacks.
        /// </summary>
        private WorkoutPlayer _prevMustSubscribeWorkoutPlayer;

        private readonly IRepository _repo;

        public Show Model { get; set; }

        public bool Autostart { get; set; }

        protected WorkoutPlayer WorkoutPlayer { get; set; }

        public WorkoutPage()
        {
            _repo = Resolver.Resolve<IRepository>();
            // Stops a running workout when the application is minimized; nothing happens if no
            // player was created.
            Resolver.Resolve<App.Platform.Application>().OnApplicationMinimized += () =>
            {
                if (WorkoutPlayer != null)
                    StopWorkout();
            };
        }

        protected override void SetupControls()
        {
            base.SetupControls();
            Title = Localization.WorkoutPage.Title;
        }

        protected override async Task LoadPageAsync()
        {
            // Runs before Model is set, so on first load the queue uses the intent's id.
            await BuildMediaQueue();

            var response = await new WorkoutsController().ShowAsync(Intent.Id);
            Model = response.Data.Workout;
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();
            if (Autostart)
            {
                StartWorkout();
            }
        }

        /// <summary>
        /// Does nothing until the details are loaded. Each call makes a new player, and the
        /// subclass hook subscribes before Start so its handlers see the start.
        /// </summary>
        protected void StartWorkout()
        {
            if (Model == null)
                return;

            WorkoutPlayer = new WorkoutPlayer(Model);
            SubscribeToWorkoutPlayerEvents(WorkoutPlayer);
            WorkoutPlayer.Start();
            StatsController.TrackWorkoutEvent(TickHash.OperationNameEnum.AppStartWorkout, Model.Id);
        }

        /// <summary>
        /// These controls expect StartWorkout to have created the player.
        /// </summary>
        protected void PauseWorkout()
        {
            WorkoutPlayer.Pause();
        }

        protected void ResumeWorkout()
        {
            WorkoutPlayer.Resume();
        }

        protected void StopWorkout()
        {
            WorkoutPlayer.Stop();
        }

        protected void PrevExercise()
        {
            WorkoutPlayer.PrevExercise();
        }

        protected void NextExercise()
        {
            WorkoutPlayer.NextExercise();
            // Sends the index of the exercise the player has just moved to.
            StatsController.TrackWorkoutEvent(TickHash.OperationNameEnum.AppToNextWorkoutExercise, Model.Id, WorkoutPlayer.CurrentExerciseIndex);
        }

        private async Task BuildMediaQueue()
        {
            if (Resolver.Resolve<IDevice>().IsSimulator())
                return;

            var id = Model?.Id ?? Intent?.Id;
            if (!id.HasValue)
                return;

            var settings = await _repo.GetAsync<WorkoutSettings>(id.Value, true);

            // Missing settings or songs give an empty array, which OnTracksSelected still
            // receives.
            var tracks = settings?.SongIds?.ToArray() ?? new string[] { };

            OnTracksSelected(tracks);
            if (tracks.Length > 0)
            {
                var perms = await Resolver.Resolve<IPermissionsService>().CheckAndRequestPermissionsAsync<Permissions.BasePermission>(new Permissions.Media(), new Permissions.StorageRead());
                // Music is queued only if both requested permissions come back and both are
                // granted.
                if (perms.Count == 2 && perms.All(x => x.Value == PermissionStatus.Granted))
                {
                    _mediaQueue = Resolver.Resolve<IMusicPlayer>()
                        .CreateQueueFromLibraryItems(tracks);

                    // loop
                    _mediaQueue.Loop = true;
                }
            }

            if (_prevMustSubscribeWorkoutPlayer != null)
            {
                // The field is cleared before the call because SetupWorkoutMusicCallbacks stores
                // the player again if the queue is still null.
                var prevMustSubscribeWorkoutPlayer = _prevMustSubscribeWorkoutPlayer;
                _prevMustSubscribeWorkoutPlayer = null;
                SetupWorkoutMusicCallbacks(prevMustSubscribeWorkoutPlayer);
            }
        }

        /// <summary>
        /// Moves the music callbacks to the given player, dropping them from the one subscribed
        /// before, so only one player drives the queue.
        /// </summary>
        protected void SetupWorkoutMusicCallbacks(WorkoutPlayer workoutPlayer)
        {
            if (_mediaQueue == null)
            {
                _prevMustSubscribeWorkoutPlayer = workoutPlayer;
                return;
            }

            if (_prevSubscribedWorkoutPlayer != null)
                UnSubscribeWorkoutMusicEvents(_prevSubscribedWorkoutPlayer);

            _prevSubscribedWorkoutPlayer = workoutPlayer;
            SubscribeWorkoutMusicEvents(_prevSubscribedWorkoutPlayer);
        }

        private void OnMediaQueuePlayAsync()
        {
            // The handlers read the field each time, so they act on whichever queue exists when
            // the event fires.
            _mediaQueue?.PlayAsync();
        }

        private void OnMediaQueueStop()
        {
            _mediaQueue?.Stop();
        }

        /// <summary>
        /// Music plays from the start of the workout until it stops or is done.
        /// </summary>
        private void SubscribeWorkoutMusicEvents(WorkoutPlayer workoutPlayer)
        {
            workoutPlayer.OnStart += OnMediaQueuePlayAsync;
            workoutPlayer.OnStop += OnMediaQueueStop;
            workoutPlayer.OnDone += OnMediaQueueStop;
        }

        private void UnSubscribeWorkoutMusicEvents(WorkoutPlayer workoutPlayer)
        {
            if (workoutPlayer == null)
                return;
            workoutPlayer.OnStart -= OnMediaQueuePlayAsync;
            workoutPlayer.OnStop -= OnMediaQueueStop;
            workoutPlayer.OnDone -= OnMediaQueueStop;
        }

        /// <summary>
        /// Lets the member pick the songs for this workout, keeps them in its settings and rebuilds
        /// the music queue from them.
        /// </summary>
        protected async Task OnPickMusicTracksClicked()
        {
            var id = Model?.Id ?? Intent.Id;
            var settings = await _repo.GetAsync<WorkoutSettings>(id, true) ?? new WorkoutSettings { WorkoutId = id };
            // A null picker result leaves SongIds null, which BuildMediaQueue treats as no tracks.
            settings.SongIds = (await Resolver.Resolve<ISongsPicker>().PickSongsAsync(settings.SongIds))?.ToList();
            await _repo.SaveAsync(settings, true);
            // Clearing the queue makes BuildMediaQueue build a new one, and the player already
            // subscribed then drives it through the same handlers.
            _mediaQueue?.Stop();
            _mediaQueue = null;
            await BuildMediaQueue();
        }

        /// <summary>
        /// Plays the cached file for the cue, or else the bundled fallback resource, or nothing if
        /// neither is available.
        /// </summary>
        protected void PlayWorkoutSound(string audioCue, string fallbackSound = null)
        {
            if (!string.IsNullOrEmpty(audioCue))
            {
                var path = Resolver.Resolve<FileDownloader>().CheckCachedVersionOfFile(audioCue);

                if (!string.IsNullOrEmpty(path))
                {
                    Resolver.Resolve<ISoundPlayer>().PlayFileAsync(path, true);
                    return;
                }
            }
            if (!string.IsNullOrEmpty(fallbackSound))
            {
                Resolver.Resolve<ISoundPlayer>().PlayResourceAsync(fallbackSound);
            }
        }

        protected void LastThreeSecondsSound(long seconds)
        {
            // Fires for every value of 3 or less, so calls with 3, 2 and 1 each play the tick.
            if (seconds <= 3)
            {
                Resolver.Resolve<ISoundPlayer>().PlayResourceAsync("Seconds.mp3");
            }
        }

        /// <summary>
        /// Virtual hooks for subclasses to attach and detach their own player handlers and to react
        /// to the chosen tracks.
        /// </summary>
        protected virtual void SubscribeToWorkoutPlayerEvents(WorkoutPlayer workoutPlayer) { }

        protected virtual void UnSubscribeToWorkoutPlayerEvents(WorkoutPlayer workoutPlayer) { }

        protected virtual void OnTracksSelected(string[] trackIds) { }

        public override void Destroy()
        {
            base.Destroy();
            WorkoutPlayer?.Stop();
            _mediaQueue?.Stop();
            Resolver.Resolve<ISoundPlayer>().StopAllSounds();
            UnSubscribeToWorkoutPlayerEvents(WorkoutPlayer);
            UnSubscribeWorkoutMusicEvents(WorkoutPlayer);
            // Clearing the player makes the minimize handler skip StopWorkout after the page is
            // destroyed.
            WorkoutPlayer = null;
        }

    }
}
