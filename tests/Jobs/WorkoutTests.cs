/*
 * Checks the workout section: categories and tag filters, a workout's landing page and exercises,
 * timed and video playback, and exercise logs. Workouts signs in and opens the menu's Workouts
 * page, where every test starts. Each test then moves on by tapping visible text.
 */
using Member.Tests.Support;
using Xunit;

namespace Member.Tests.Jobs
{
    public class WorkoutTests
    {
        static Phone Workouts(Club club)
        {
            var phone = new Phone(club);
            phone.SignIn();
            phone.Do("tap BrasaliaNavigationBarMenu", "tap Workouts");
            return phone;
        }

        [Fact]
        public void TheCategoriesLeadToAWorkoutListThatTheTagFiltersNarrow()
        {
            using var club = new Club();
            using var phone = Workouts(club);

            // The category list includes Favourites beside the seeded categories.
            Assert.Contains("- Mobility", phone.Screen);
            Assert.Contains("- Favourites", phone.Screen);
            var strength = phone.Do("tap Strength");
            Assert.Contains("Core Flow", strength);
            Assert.Contains("Coach Sam   20 min", strength);
            Assert.Contains("Equipment", phone.Do("tap Filter"));
            // The filter's Show button carries the match count, here one class, so its label
            // changes with the choice.
            var filtered = phone.Do("tap Classes", "tap Pilates", "tap Show 1 classes");
            Assert.Contains("Core Flow", filtered);
            Assert.DoesNotContain("Full Body Blast", filtered);
        }

        [Fact]
        public void AWorkoutsLandingPageLeadsToItsExercisesEachExpandable()
        {
            using var club = new Club();
            using var phone = Workouts(club);

            var landing = phone.Do("tap Full Body Blast");
            Assert.Contains("Two rounds, no kit.", landing);
            Assert.Contains("No kit", landing);
            Assert.Contains("FULL BODY BLAST", phone.Do("tap Start"));
            // Tapping 2 opens the exercise list, where each exercise's tip stays hidden until Show
            // and goes again with Hide.
            var exercises = phone.Do("tap 2");
            Assert.Contains("Work time 00:45", exercises);
            Assert.DoesNotContain("Keep your back straight.", exercises);
            Assert.Contains("Keep your back straight.", phone.Do("tap Show"));
            Assert.DoesNotContain("Keep your back straight.", phone.Do("tap Hide"));
        }

        [Fact]
        public void PlayingAWorkoutPausesResumesAndEnds()
        {
            using var club = new Club();
            using var phone = Workouts(club);

            phone.Do("tap Strength", "tap Core Flow", "tap Start");
            Assert.Contains("Prepare", phone.Do("tap Start"));
            var paused = phone.Do("tap Pause");
            Assert.Contains("[Resume]", paused);
            // While paused, the screen two seconds later is identical, so the timer has stopped.
            Assert.Equal(paused, phone.Do("wait 2"));
            Assert.Contains("[Pause]", phone.Do("tap Resume"));
            // Ten seconds after resuming, the workout has reached its end, with the rest and done
            // sounds and the choice to select another.
            var end = phone.Do("wait 10");
            Assert.Contains("sound: Rest.mp3", end);
            Assert.Contains("sound: Done.wav", end);
            Assert.Contains("End", end);
            Assert.Contains("Select another", end);
        }

        [Fact]
        public void AVideoWorkoutPlaysInItsVideoView()
        {
            using var club = new Club();
            using var phone = Workouts(club);

            var video = phone.Do("tap Morning Stretch", "tap Start");
            // The video view starts stopped, and tapping it plays the file served by the Club.
            Assert.Contains("video: (stopped)", video);
            Assert.Contains("Wake up gently.", video);
            Assert.Contains($"video: {club.Url}/files/morning-stretch.mp4", phone.Do("tap video"));
        }

        [Fact]
        public void AnExerciseLogNeedsAValueAndIsKept()
        {
            using var club = new Club();
            using var phone = Workouts(club);

            phone.Do("tap Full Body Blast", "tap Start", "tap 2", "tap Push-ups");
            // Submitting the empty form keeps it open, so a value is required. Once values are
            // submitted, reopening the exercise shows them instead of a new form.
            Assert.Contains("New Exercise Log", phone.Do("tap Track progress", "tap Submit"));
            phone.Do("type Sets: 3", "type Reps: 12", "type Weight: 20", "tap Submit");
            var kept = phone.Do("back", "tap Push-ups");
            Assert.DoesNotContain("New Exercise Log", kept);
            Assert.Contains("3 sets", kept);
            Assert.Contains("12 reps", kept);
            Assert.Contains("20 kg", kept);
        }
    }
}
