/*
 * End-to-end tests of club screens: the region directory down to one club's details, the
 * access-code screen that registers the device and keeps working offline, and feedback with a
 * photo plus a message to a trainer. Access codes are compared with TOTP values the test computes
 * itself with a 60-second step. The current or the previous step is accepted, so crossing a minute
 * boundary mid-test does not fail it.
 */
using System;
using System.IO;
using System.Text;
using Member.Tests.Support;
using OtpNet;
using Xunit;

namespace Member.Tests.Jobs
{
    public class ClubTests
    {
        const string Link = "link https://app.club.example/#/home/";

        [Fact]
        public void TheDirectoryLeadsFromARegionToAClubsDetails()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            Assert.Contains("- London", phone.Do(Link + "directories/regions"));
            var clubs = phone.Do("tap London");
            Assert.Contains("- Obla City", clubs);
            Assert.Contains("- Obla Riverside", clubs);
            var details = phone.Do("tap Obla City");
            Assert.Contains("1 Moorgate, London", details);
            Assert.Contains("020 7946 0001", details);
            Assert.Contains("Mon-Fri 06:00:22:00", details);
            Assert.Contains("[View timetable]", details);
        }

        // The code the club's reader expects now (or one step ago): a TOTP of the app's secure key joined with the client id.
        static string Code(long id, int ago) => new Totp(Base32Encoding.ToBytes("C7TSRFO6C5HYTP7GWGPH7WNETFFLDLY3"
            + Base32Encoding.ToString(Encoding.ASCII.GetBytes(id.ToString("D10")))), 60).ComputeTotp(DateTime.UtcNow.AddSeconds(-ago));

        /// <summary>
        /// The screen must show two QR codes, each ending in the current or one-minute-old code.
        /// Client 101's code is prefixed by K and 16 hex digits, and client 103's by its id and a
        /// dash.
        /// </summary>
        static void AssertCodes(string screen)
        {
            Assert.Matches($@"\[qr K[0-9A-F]{{16}}({Code(101, 0)}|{Code(101, 60)})\]", screen);
            Assert.Matches($@"\[qr 103-({Code(103, 0)}|{Code(103, 60)})\]", screen);
        }

        [Fact]
        public void TheAccessCodeRegistersThePhoneAndShowsAgainOffline()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            Assert.Contains("ALERT Register this device", phone.Do("tap ToolbarLayoutScanElement"));
            Assert.Contains("== Home", phone.Do("tap Cancel"));
            Assert.Contains("ALERT Register this device", phone.Do("tap ToolbarLayoutScanElement"));
            // The first scan tap asks to register the device, and Cancel goes back home. Register
            // then shows the codes, and a later scan shows them directly with no alert.
            AssertCodes(phone.Do("tap Register"));
            var again = phone.Do("back", "tap ToolbarLayoutScanElement");
            Assert.DoesNotContain("ALERT", again);
            AssertCodes(again);

            // Disposing the club stops the server while the phone keeps running. The codes must
            // still appear after continuing offline, without the server.
            club.Dispose();
            Assert.Contains("No internet connection", phone.Do("back", "network off"));
            AssertCodes(phone.Do("tap CONTINUE OFFLINE"));
        }

        [Fact]
        public void FeedbackWithAPictureAndAMessageToATrainerAreSentAndAnEmptyOneRefused()
        {
            using var club = new Club();
            // A temp folder with a gallery subfolder holding an image file is given to the Phone,
            // so "Choose photo" has a picture to pick.
            var folder = Directory.CreateTempSubdirectory("phone").FullName;
            Directory.CreateDirectory(Path.Combine(folder, "gallery"));
            File.WriteAllBytes(Path.Combine(folder, "gallery", "photo.png"),
                Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="));
            using var phone = new Phone(club, folder);
            phone.SignIn();

            // Sending the empty form must raise an error alert. The message, the None choice and
            // the photo are filled in only after OK dismisses it.
            var refused = phone.Do(Link + "feedback", "tap Send");
            Assert.Contains("ALERT Error", refused);
            Assert.Contains("Attach a photo", phone.Do("tap OK", "type Write your message Great club!", "tap None", "tap Choose photo"));
            var sent = phone.Do("tap Send");
            Assert.Contains("ALERT Saved", sent);
            Assert.Contains("Thank you for your feedback.", sent);

            // The trainer deep link plus the message toolbar button opens a feedback form
            // addressed to that trainer, and a text-only message there is accepted.
            var trainer = phone.Do("tap OK", Link + "service-categories/overview/7/trainer/202", "tap ToolbarLayoutMessage");
            Assert.Contains("== Feedback for Tom", trainer);
            Assert.Contains("ALERT Saved", phone.Do("type Write your message Thanks for the session", "tap Send"));
        }
    }
}
