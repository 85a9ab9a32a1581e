/*
 * Drives the member app's class timetable through a scripted Phone against a seeded Club server,
 * checking listings, filters, favourites, calendar export, booking, wait lists, cancelling, bike
 * spots, session rating and booking for a linked family member. Each test builds its own Club and
 * Phone in using declarations, so both are disposed when the test ends. Timetable signs in and
 * opens the classes list, and Day then picks a date on the week selector. Date supplies the
 * club-time dates that both Day and the booking headings are built from. Expected counts such as
 * spaces left come from the seed described below.
 */
using System;
using System.Globalization;
using System.Linq;
using Member.Tests.Support;
using Xunit;

namespace Member.Tests.Jobs
{
    public class ScheduleTests
    {
        // Seeded classes each day: Spin 07:00 (12 places, 4 taken, bikes on a room map), Yoga 18:00 (10, 9 taken, late cancel
        // within 48 h), HIIT 12:30 at Riverside (full, 2 waiting), Gym visit 08:00 and one at 20:00 that isn't booked in the app.
        // Jane has Spin tomorrow (and 2 days ago), Tom in 2 days.
        static Phone Timetable(Club club)
        {
            // Signs in with the Phone's default account, then opens the menu, Timetable and
            // Classes; every test here except the session-rating one starts from this screen.
            var phone = new Phone(club);
            phone.SignIn();
            phone.Do("tap BrasaliaNavigationBarMenu", "tap Timetable", "tap Classes");
            return phone;
        }

        /// <summary>
        /// Takes today's date in the Europe/London zone, not the machine's zone, and adds n days,
        /// so near midnight the dates follow the club's day. Taking .Date drops the time, so
        /// Date(1) is tomorrow at 00:00.
        /// </summary>
        static DateTime Date(int n) => TimeZoneInfo.ConvertTime(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById("Europe/London")).Date.AddDays(n);

        // Taps the week selector's day N days from today (club time), turning the week first when it isn't shown.
        static string Day(Phone phone, int n)
        {
            var day = Date(n);
            // Builds the selector label from the first two letters of the invariant day name plus
            // the day of month, so a Wednesday the 15th gives "We / 15". The label is then looked
            // for in brackets, the way the screen text shows tappable items.
            var label = day.ToString("ddd", CultureInfo.InvariantCulture)[..2] + " / " + day.Day;
            // When the day isn't on the shown week, the next week is tried first; if it is still
            // missing, the date lay in an earlier week, so two taps back undo the forward turn and
            // go one week further back.
            if (!phone.Screen.Contains($"[{label}]"))
                phone.Do("tap WeekSelectorButtonNext");
            if (!phone.Screen.Contains($"[{label}]"))
                phone.Do("tap WeekSelectorButtonPrevious", "tap WeekSelectorButtonPrevious");
            // Returns the screen after the tap, so callers can assert on that day's list directly.
            return phone.Do("tap " + label);
        }

        [Fact]
        public void TheTimetableListsADaysClassesAndAnotherDayAndTheFiltersChangeIt()
        {
            using var club = new Club();
            using var phone = Timetable(club);

            // Tomorrow holds the seeded Spin that the signed-in member has booked and the Yoga
            // class with 9 of 10 places taken, hence "Booked" and "1 space left".
            var tomorrow = Day(phone, 1);
            Assert.Matches(@"- 07:00\s+Spin at Obla City \(Studio 1\)\s+Maria Lopez\s+Booked", tomorrow);
            Assert.Matches(@"- 18:00\s+Yoga at Obla City \(Studio 2\)\s+Tom Baker\s+1 space left", tomorrow);
            Assert.Contains("7 spaces left", Day(phone, 2));

            // Filters by trainer and widens the location to all clubs, so the Riverside HIIT,
            // which has that trainer, appears and Yoga, which has another trainer, does not. The
            // waits let time pass before the next tap.
            phone.Do("tap Filter", "type Search trainer Maria", "wait 1", "tap MARIA LOPEZ", "tap Location", "tap ALL LOCATIONS", "wait 1");
            var maria = phone.Do("tap Show");
            Assert.Contains("HIIT at Obla Riverside", maria);
            Assert.DoesNotContain("Yoga at", maria);
            // Clear all drops the trainer and location choices before the category is set, so only
            // the category narrows the list: Yoga stays and Spin goes.
            phone.Do("tap Filter", "tap Clear all", "tap Activity category", "tap MIND AND BODY", "wait 1");
            var yoga = phone.Do("tap Show");
            Assert.Contains("Yoga at", yoga);
            Assert.DoesNotContain("Spin at", yoga);
        }

        [Fact]
        public void AClassShowsItsDetailsGoesToTheCalendarAndItsServiceIsStarredForTheFavouritesFilter()
        {
            using var club = new Club();
            using var phone = Timetable(club);

            Day(phone, 1);
            // Opening a class shows its details, and tapping the toolbar star switches it to the
            // filled icon; the starred class is what the Favourites filter then keeps.
            var yoga = phone.Do("tap Yoga at");
            Assert.Matches(@"Yoga\s+at Obla City \(Studio 2\)\s+with Tom Baker\s+1 hour \| 10 attendees\s+Flow yoga for all levels.", yoga);
            Assert.Contains("[icon ToolbarStarFilledButton]", phone.Do("tap ToolbarStarButton"));
            // Back returns to the list before filtering by favourites.
            phone.Do("back", "tap Filter", "tap Favourites", "wait 1");
            var favourites = phone.Do("tap Show");
            Assert.Contains("Yoga at", favourites);
            Assert.DoesNotContain("Spin at", favourites);

            // Gym visits use the same week selector, so Day works there too; the 20:00 visit is
            // the one not booked in the app.
            phone.Do("tap BrasaliaNavigationBarMenu", "tap Gym visits");
            Day(phone, 1);
            // Adds the visit to a newly created calendar named Gym. The second Add to calendar
            // then offers that calendar between the create and cancel choices, which shows it was
            // kept.
            phone.Do("tap 20:00", "tap Add to calendar", "tap Create new calendar", "type Gym");
            Assert.Contains("ALERT Added to calendar Gym", phone.Do("tap Done"));
            Assert.Contains("[Create new calendar] [Gym] [Cancel]", phone.Do("tap OK", "tap Add to calendar"));
        }

        [Fact]
        public void BookingAClassFillsItsPlaceAndAFullClassJoinsTheWaitList()
        {
            using var club = new Club();
            using var phone = Timetable(club);

            Day(phone, 1);
            // Yoga's late-cancel window is 48 h, so a booking for tomorrow is already inside it
            // and the booked class offers "Late cancel" instead of a plain cancel.
            Assert.Contains("[Late cancel]", phone.Do("tap Yoga at", "tap Book"));
            phone.Do("back");
            // Switching to the next day and back rebuilds tomorrow's list; with the tenth of ten
            // places now taken, Yoga reads Full.
            Day(phone, 2);
            Assert.Matches(@"Yoga at .*\s+Tom Baker\s+Full", Day(phone, 1));

            // HIIT runs at Riverside, so the location filter must cover all clubs before it shows;
            // being full, it offers the waiting list.
            phone.Do("tap Filter", "tap Location", "tap ALL LOCATIONS", "wait 1", "tap Show");
            Assert.Matches(@"HIIT at .*\s+Maria Lopez\s+Waiting list", phone.Screen);
            Assert.Contains("[Leave waiting list]", phone.Do("tap HIIT at", "tap Join waiting list"));
            phone.Do("back");
            Day(phone, 2);
            // Two members were seeded on the waiting list, so joining makes three.
            Assert.Matches(@"HIIT at .*\s+Maria Lopez\s+3 on Wait List", Day(phone, 1));
        }

        [Fact]
        public void ABookingIsCancelledAndALateCancelAsksFirst()
        {
            using var club = new Club();
            using var phone = Timetable(club);

            Day(phone, 1);
            // Spin has no late-cancel rule in the seed, so Cancel frees the place at once and the
            // class offers Book again.
            Assert.Contains("[Book]", phone.Do("tap Spin at", "tap Cancel"));
            phone.Do("back", "tap Yoga at", "tap Book");
            // Inside Yoga's window, a late cancel asks first. Answering Cancel keeps the booking,
            // so Late cancel is still offered; only Late cancel followed by OK frees the place.
            Assert.Contains("Cancelling Yoga now counts as a late cancel", phone.Do("tap Late cancel"));
            Assert.Contains("[Late cancel]", phone.Do("tap Cancel"));
            Assert.Contains("[Book]", phone.Do("tap Late cancel", "tap OK"));
        }

        [Fact]
        public void MyScheduleListsTheBookingsAndACancelledOneLeavesIt()
        {
            using var club = new Club();
            using var phone = Timetable(club);
            // Formats tomorrow as a weekday name, day number and month name, the way the My
            // bookings heading is expected to read it; the invariant culture keeps the machine's
            // language out of it.
            var tomorrow = Date(1).ToString("dddd d MMMM", CultureInfo.InvariantCulture);
            // Opens My bookings. When tomorrow is a Monday, its booking sits in the next period,
            // so that period is turned to; otherwise the third step is "screen", which reads the
            // view without turning it.
            string Bookings() => phone.Do("tap BrasaliaNavigationBarMenu", "tap My bookings", Date(1).DayOfWeek == DayOfWeek.Monday ? "tap PeriodViewButtonNextPeriod" : "screen");

            Assert.Matches($@"- {tomorrow}\s+- 07:00\s+Spin at Obla City \(Studio 1\)\s+Maria Lopez\s+Booked", Bookings());
            phone.Do("tap BrasaliaNavigationBarMenu", "tap Timetable", "tap Classes");
            Day(phone, 1);
            phone.Do("tap Spin at", "tap Cancel", "back");
            // The test expects tomorrow's heading to leave the list together with its one
            // cancelled booking.
            Assert.DoesNotContain(tomorrow, Bookings());
        }

        [Fact]
        public void BookingABikeClassPicksASpotOnTheRoomMap()
        {
            using var club = new Club();
            using var phone = Timetable(club);

            // Spin uses a room map, and the member has no Spin booking on day two, so Book there
            // opens the spot chooser.
            Day(phone, 2);
            var map = phone.Do("tap Spin at", "tap Book");
            // [\s\S]* spans the line breaks between the heading and spots 1 to 4, which must
            // appear in that order.
            Assert.Matches(@"== Choose your spot[\s\S]*\[1\]\s+\[2\]\s+\[3\]\s+\[4\]", map);
            Assert.Matches(@"Booked on\s+Bike 3", phone.Do("tap 3", "tap Confirm"));
        }

        [Fact]
        public void TheLastSessionIsRatedAfterSignInOnlyWithBothRatings()
        {
            using var club = new Club();
            // Uses a plain Phone because a different account signs in: one whose last session is
            // still unrated, so the rating prompt follows sign-in.
            using var phone = new Phone(club);

            Assert.Contains("Rate your session", phone.SignIn("rita@example.com", "secret3"));
            // Five star taps followed by Leave feedback leave the prompt up; one more star tap
            // then lets the feedback through, which the test reads as both ratings now being
            // given.
            var stars = Enumerable.Repeat("tap StarButton", 5).Append("tap Leave feedback").ToArray();
            Assert.Contains("Rate your session", phone.Do(stars));
            Assert.DoesNotContain("Rate your session", phone.Do("tap StarButton", "tap Leave feedback"));
        }

        [Fact]
        public void TheMemberPickerBooksForTheLinkedFamilyMember()
        {
            using var club = new Club();
            using var phone = Timetable(club);

            // Tapping JD opens the member picker; after the linked member is chosen, TD is shown
            // in its place.
            Assert.Contains("PICKER", phone.Do("tap JD"));
            Assert.Contains("[TD]", phone.Do("tap Tom Doe"));
            // While acting for the linked member, tomorrow's Spin counts spaces instead of showing
            // Booked, since the booking there is not theirs.
            Assert.Matches(@"Spin at .*\s+Maria Lopez\s+7 spaces left", Day(phone, 1));
            phone.Do("tap Yoga at", "tap Book", "back");
            Day(phone, 2);
            // The linked member's Yoga booking takes the last place, so back as the signed-in
            // member the class offers only the waiting list.
            Assert.Matches(@"Yoga at .*\s+Tom Baker\s+Full", Day(phone, 1));
            phone.Do("tap TD", "tap Jane Doe");
            Assert.Matches(@"Yoga at .*\s+Tom Baker\s+Waiting list", phone.Screen);
        }
    }
}
