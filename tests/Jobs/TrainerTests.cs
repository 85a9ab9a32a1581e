/*
 * Drives the member app end to end through a Phone bound to a Club. Each test builds its own Club
 * and Phone, disposed by the using declarations, and signs in. It then opens a deep link and sends
 * text commands such as "tap", "type" and "back". Phone.Do takes one or more commands in order,
 * and the tests check the screen text that comes back after the last one.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Member.Tests.Support;
using Xunit;

namespace Member.Tests.Jobs
{
    public class TrainerTests
    {
        /// <summary>
        /// Deep links are this prefix plus a route; the trainer tests use category 7 and the
        /// services test uses category 5.
        /// </summary>
        const string Link = "link https://app.club.example/#/home/";

        [Fact]
        public void TheTrainersListOpensAProfileAndASearchNarrowsIt()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            var list = phone.Do(Link + "service-categories/overview/7/trainers");
            Assert.Contains("- Maria Lopez", list);
            Assert.Contains("- Tom Baker", list);
            var profile = phone.Do("tap Maria Lopez");
            Assert.Contains("MARIA LOPEZ", profile);
            Assert.Contains("Level 3 PT", profile);
            Assert.Contains("[Book]", profile);
            // A search with a single match opens that trainer straight away.
            var found = phone.Do("back", "type Search Tom");
            Assert.Contains("TOM BAKER", found);
            Assert.Contains("Yoga and mobility.", found);
        }

        [Fact]
        public void BookingAPersonalTrainingSlotTakesItAndShowsItInMySchedule()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            // Next week: every slot of it is still to come, whatever the time now.
            const string Next = "tap PeriodViewButtonNextPeriod";
            // Opens trainer 201's profile, picks the personal training service, then pages on to
            // next week's slots.
            var slots = phone.Do(Link + "service-categories/overview/7/trainer/201", "tap Book", "tap PERSONAL TRAINING", Next);
            // Next week shows seven "09:00 - 10:00" slots; after one is booked, the same count at
            // the end drops to six.
            Assert.Equal(7, Regex.Matches(slots, "- 09:00 - 10:00").Count);
            phone.Do("tap 09:00 - 10:00");
            // 09:10 is not on a 15-minute step, so the booking is refused with an error alert.
            var refused = phone.Do("type Starts 09:10", "tap Book with ML");
            Assert.Contains("ALERT Error", refused);
            Assert.Contains("steps of 15 minutes", refused);

            Assert.Contains("ALERT Booked", phone.Do("tap OK", "type Starts 09:00", "tap Book with ML"));
            // "tap OK" dismisses the booked alert, and paging to next week shows the new booking
            // under My bookings.
            var mine = phone.Do("tap OK", Next);
            Assert.Contains("== My bookings", mine);
            Assert.Contains("Personal training at Obla City", mine);
            slots = phone.Do(Link + "service-categories/overview/7/trainer/201", "tap Book", "tap PERSONAL TRAINING", Next);
            Assert.Equal(6, Regex.Matches(slots, "- 09:00 - 10:00").Count);
        }

        [Fact]
        public void TheServicesOfACategoryListAndAServiceOpensItsClasses()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            var services = phone.Do(Link + "service-categories/overview/5/services");
            Assert.Contains("- SPIN", services);
            Assert.Contains("- YOGA", services);
            Assert.DoesNotContain("HIIT", services);
            var service = phone.Do("tap SPIN");
            Assert.Contains("45 mins | 12 attendees", service);
            // The classes of the service on a day of next week: the week shown starts on Monday,
            // so this week's days may be over.
            var days = Regex.Matches(phone.Do("tap Book", "tap WeekSelectorButtonNext"), @"\[(\w\w / \d+)\]").Select(m => m.Groups[1].Value).ToList();
            // days holds the day labels matching "xx / n" from next week's selector; index 1 taps
            // the second one.
            var classes = phone.Do("tap " + days[1]);
            Assert.Contains("Spin at Obla City", classes);
            Assert.DoesNotContain("Yoga", classes);
        }
    }
}
