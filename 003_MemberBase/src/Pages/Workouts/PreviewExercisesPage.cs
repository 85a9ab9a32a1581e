/*
 * Lists the exercises of one workout, grouped by section title, and opens an exercise detail page
 * when one is tapped. The intent carries either a ready workout or just its id. LoadPageAsync
 * fetches the workout only when none was passed and stores it back into the intent. SetItemSource
 * and the tap handler then both read that same intent workout.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Views;
using App.Platform.ViewModels.Base;
using App.Platform.Utils;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Models.Workouts.Show;
using Member.Base.Api.Models.Serialize.Excercise;
using Member.Base.CollectionItems;
using Brasalia.Core.Api;
using Member.Base.Api.Models.Serialize.Workout;
using App.Platform.Extensions;

namespace Member.Base.Pages.Workouts
{
    [Provides(typeof(PreviewExercisesPage))]
    public class PreviewExercisesPage : AsyncBaseListViewPageWithIntent<PreviewExercisesPage.IntentType, CollectionPreviewExerciseCell>
    {
        /// <summary>
        /// Hides a base member of the same name. Callers either set Workout directly or set
        /// WorkoutId so the page fetches the workout itself.
        /// </summary>
        public new class IntentType
        {
            public long WorkoutId { get; set; }

            public Member.Base.Api.Models.Serialize.Workout.Show Workout { get; set; }
        }

        /// <summary>
        /// Tells the base list to expect groups, matching the collection grouped by SectionTitle in
        /// SetItemSource.
        /// </summary>
        protected override bool IsGroupedCollection => true;

        protected override void SetupControls()
        {
            base.SetupControls();

            Title = Localization.PreviewExercisesPage.Title;
        }

        protected override async Task OnItemTapped(object item)
        {
            // A null result means the tapped item is not an exercise, so nothing happens.
            var model = ViewModelHelper.GetModelFromObject<Member.Base.Api.Models.Serialize.Excercise.Show>(item);

            if (model != null)
                await this.NavigationService.NavigateToAsync<Member.Base.Api.Models.Serialize.Excercise.Show, Member.Base.Pages.Workouts.PreviewExercisePage>(
                    page =>
                    {
                        // Hands the detail page the workout it came from, so it has that context
                        // alongside the tapped exercise.
                        page.Workout = this.Intent.Workout;
                    },
                    model,
                    true
                );
        }

        protected override async Task LoadPageAsync()
        {
            // A workout passed in by the caller skips the network request entirely.
            if (Intent.Workout == null)
            {
                var responseShow = await new WorkoutsController().ShowAsync(Intent.WorkoutId);

                // On failure Intent.Workout stays null, the open event is not tracked, and
                // SetItemSource yields a null source.
                if (!responseShow.IsSuccessStatusCode)
                    return;

                Intent.Workout = responseShow.Data.Workout;
            }

            // Tracks the open event only while this page is on top of the navigation stack. A null
            // Navigation or stack skips tracking.
            if (Navigation?.NavigationStack?.LastOrDefault() == this)
                App.Platform.Api.Controllers.Stats.StatsController.TrackWorkoutEvent(Brasalia.Core.Api.Models.Stats.Create.Request.TickHash.OperationNameEnum.OpenPreviewExercisesPage, Intent.Workout.Id);
        }

        protected override void SetItemSource()
        {
            // If either the workout or its exercise list is null, ItemsSource becomes null.
            this.ItemsSource = (IEnumerable)(Intent.Workout?.Excercises?.GroupCollection(item => item.SectionTitle));
        }
    }
}
