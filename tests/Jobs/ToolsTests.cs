/*
 * Checks the member tools and the base pages reached outside the menu: stopwatch and countdown,
 * workout music, social web views, an option list, joining and OAuth login, and server-backed
 * lists and top-up. Every test signs in on its own Club and Phone except the join test, which must
 * work before signing in. Sounds, web views and opened links appear in the screen text as sound:,
 * web: and opened: lines.
 */
using Member.Tests.Support;
using Xunit;

namespace Member.Tests.Jobs
{
    public class ToolsTests
    {
        [Fact]
        public void TheStopwatchRunsLapsStopsAndResetsAndCanCountDown()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            Assert.Contains("Time your training", phone.Do("link https://club.example/#/home/stopwatch"));
            // Start plays a click and swaps in Split, and each Split adds a numbered lap.
            var running = phone.Do("tap Start");
            Assert.Contains("sound: ButtonClick.wav", running);
            Assert.Contains("[Split]", running);
            Assert.Contains("- Lap 1", phone.Do("tap Split"));
            // Stop offers Reset, and Reset returns to the idle text.
            Assert.Contains("[Reset]", phone.Do("tap Stop"));
            Assert.Contains("Time your training", phone.Do("tap Reset"));

            // With Countdown on, Start first shows a count from 1 to 5; waiting six seconds
            // outlasts it, and the Start.mp3 sound follows.
            Assert.Matches(@"Countdown\s+\(on\)", phone.Do("tap LapTimerFieldSettingsButton", "tap Countdown"));
            Assert.Matches(@"Stopwatch\s+[1-5]\s", phone.Do("back", "tap Start"));
            Assert.Contains("sound: Start.mp3", phone.Do("wait 6"));
        }

        [Fact]
        public void SongsPickedFromThePhonesLibraryPlayWithTheWorkout()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            phone.Do("tap BrasaliaNavigationBarMenu", "tap Workouts", "tap Full Body Blast", "tap Start");
            // The ♫ button opens the music picker with the phone library's songs; picking two and
            // tapping Done removes the ♫ button from the player.
            var songs = phone.Do("tap ♫");
            Assert.Contains("== Modify music", songs);
            Assert.Contains("MORNING RUN", songs);
            Assert.DoesNotContain("[♫]", phone.Do("tap MORNING RUN", "tap COOL DOWN", "tap Done"));
            // Starting the workout then plays the songs, reported as song 1 and song 3.
            var playing = phone.Do("tap Start");
            Assert.Contains("sound: song 1", playing);
            Assert.Contains("sound: song 3", playing);
        }

        [Fact]
        public void TheClubsSocialPagesOpenInWebViews()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            // Each social image opens the club's page in a web view, and tapping another network
            // within it switches the view; the third page shows HTML content instead of an
            // address.
            Assert.Contains("web: https://facebook.com/oblafitness", phone.Do("tap BrasaliaNavigationBarMenu", "tap FacebookImage"));
            Assert.Contains("web: https://instagram.com/oblafitness", phone.Do("tap FACEBOOK", "tap Instagram"));
            var twitter = phone.Do("tap BrasaliaNavigationBarMenu", "tap TwitterImage");
            Assert.Contains("[TWITTER]", twitter);
            Assert.Contains("web: (html)", twitter);
        }

        [Fact]
        public void AnOptionChosenFromTheListShowsInItsRow()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            phone.Do("link https://club.example/#/home/settings/notifications");
            // Tapping OC on the notifications page opens the Default club list; choosing Riverside
            // and Done shows it in the row.
            var options = phone.Do("tap OC");
            Assert.Contains("== Default club", options);
            Assert.Contains("- Obla Riverside", options);
            Assert.Matches(@"Default club\s+Obla Riverside", phone.Do("tap Obla Riverside", "tap Done"));
        }

        [Fact]
        public void JoiningAndTheOAuthLoginWorkBeforeSigningIn()
        {
            using var club = new Club();
            using var phone = new Phone(club);

            // Pages are opened by their full type name. The first email is refused on sign-up, and
            // a different one is accepted.
            phone.Do("tap Get started", "open Member.Base.Pages.Auth.JoinPage", "type First name Jane", "type Surname Doe", "type Email jane@example.com");
            Assert.Contains("ALERT Sign up failed", phone.Do("tap Join"));
            Assert.Contains("Thanks for joining!", phone.Do("tap OK", "type Email kim@example.com", "tap Join"));

            // The OAuth page's Get started opens the local server's OAuth path.
            Assert.Contains("opened: http://127.0.0.1:5080/oauth", phone.Do("open Member.Base.Pages.Auth.OAuthLoginPage", "tap Get started"));
        }

        [Fact]
        public void TheBasePagesNoMenuListsWorkAgainstTheServer()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            // open takes a page type name and, optionally, its JSON parameters; the tags and
            // content-provider lists each lead on to their items.
            Assert.Contains("- HIIT", phone.Do("open Member.Base.Pages.Tags.TagsPage {\"EntityType\": \"Workouts\"}"));
            Assert.Contains("- Maria Lopez", phone.Do("tap HIIT"));
            Assert.Contains("- Obla Online", phone.Do("open Member.Base.Pages.Club.ContentProvidersPage {\"Intent\": {\"ShowFor\": \"Workouts\"}}"));
            Assert.Contains("Full Body Blast", phone.Do("tap Obla Online"));
            Assert.Contains("web: http://127.0.0.1", phone.Do("open Member.Base.Pages.EvsaLioArrearsPage"));

            // The top-up popup shows the £50.00 balance. An amount of 20 is refused as below the
            // minimum, 50 moves on to the payment-method sheet, and Cash shows the amount to pay.
            Assert.Contains("Your current balance is £50.00", phone.Do("open Member.Base.Popups.TopUpPopup"));
            Assert.Contains("Amount below minimum", phone.Do("type Top up amount 20", "tap CONFIRM"));
            Assert.Contains("SHEET Choose payment method", phone.Do("type Top up amount 50", "tap CONFIRM"));
            Assert.Matches(@"Pay in cash at the club.\s+£50\.00", phone.Do("tap Cash"));
        }
    }
}
