/*
 * End-to-end tests of the home page and app-wide navigation: the greeting, next class and week
 * counts, every menu entry, the bottom tabs, the web account view, deep links and push
 * notifications, recovery after losing the server, and the rating prompt after the third booking.
 * Most tests connect the Phone straight to the Club. The retry test places a Line relay between
 * them, so the server can be made unreachable while it keeps running. Disposal runs in reverse
 * declaration order: phone, then line, then club.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Member.Tests.Support;
using Xunit;

namespace Member.Tests.Jobs
{
    public class HomeTests
    {
        const string Site = "https://app.club.example/#/home";

        [Fact]
        public void TheHomePageShowsTheMembersNamePhotoNextClassAndWeek()
        {
            using var club = new Club();
            using var phone = new Phone(club);

            var home = phone.SignIn();
            Assert.Contains("HELLO JANE", home);
            Assert.Matches(@"Your next session\s+Spin\s+\w{3} \d+ \w{3} 07:00", home);
            // Seeded: door visits 1 and 3 days ago, a class attended 2 days ago; the week starts on Monday.
            var day = ((int)DateTime.UtcNow.DayOfWeek + 6) % 7;
            Assert.Matches($@"Your week\s+{(day >= 1 ? 1 : 0) + (day >= 3 ? 1 : 0)}\s+{(day >= 2 ? 1 : 0)}\s+Visits\s+Classes", home);
            Assert.Contains("[Choose photo]", phone.Do("tap ProfilePickImageControl"));
        }

        [Fact]
        public void TheMenuOpensEachOblaTixEntryAndTheTabsFromTheSettingsSwitchPages()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            // For entries paired with a title, the menu opens a hub and a second tap picks the
            // page headed by that title. For the other entries, the page is headed by the entry
            // name itself.
            foreach (var (entry, title) in new[] { ("Timetable", "Classes"), ("Gym visits", null), ("Workouts", null), ("News", null),
                ("Memberships", "My packages"), ("My account", null), ("My bookings", null), ("Contact us", null), ("Settings", null) })
            {
                var screen = phone.Do("tap BrasaliaNavigationBarMenu", "tap " + entry);
                if (title != null)
                    screen = phone.Do("tap " + title);
                Assert.Contains("== " + (title ?? entry), screen);
            }

            // Spaces are removed so the tab labels match however the dump pads them. The screen
            // here is the last one the loop opened.
            Assert.Contains("HOME\nPROGRAMS\nBOOKINGS\n", phone.Screen.Replace(" ", ""));
            Assert.Contains("== My bookings", phone.Do("tap BOOKINGS"));
            Assert.Contains("== Programs", phone.Do("tap PROGRAMS"));
            Assert.Contains("HELLO JANE", phone.Do("tap HOME"));
        }

        [Fact]
        public void ViewMyOblaTixOpensTheWebAccountWithTheSignedInCookies()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            var web = phone.Do("tap View my OblaTix");
            Assert.Contains("== My account", web);
            // The web view must open on the members' site carrying the session cookies: a token
            // and a JSON user record with the member's id and name.
            Assert.Matches("web: https://app.members-club.example/members/ cookies: brasalia_token=\\w+; brasalia_user=\\{\"id\":101,\"name\":\"Jane Doe\"", web);
        }

        [Fact]
        public void AppLinksAndOpenedNotificationsOpenThePagesTheyName()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            // Each app link path must open a page containing the paired text. An unknown path
            // falls back to the home page.
            foreach (var (link, shows) in new[] { ("/schedule/occurrences/1160", "Spin"), ("/schedule/my_schedule", "== My bookings"),
                ("/service-categories/overview/7/trainers", "Maria Lopez"), ("/service-categories/overview/7/trainer/201/services", "== Maria's activities"),
                ("/service-categories/overview/5/service-packages", "10 CLASS PASS"), ("/directories", "Obla Riverside"), ("/settings/transactions", "== Transactions"),
                ("/settings/profile/password", "== Change password"), ("/settings/permissions", "== PERMISSIONS"), ("/my-development/announcement-categories", "Club news"),
                ("/stopwatch", "== Stopwatch"), ("/my-development/workouts/index/my", "== Workouts"), ("/elsewhere", "HELLO JANE") })
                Assert.Contains(shows, phone.Do($"link {Site}{link}"));

            // A push with an applink opens that page. A push with only a message shows an alert
            // holding the text.
            Assert.Contains("== Feedback", phone.Do($"push {{\"message\": \"Tell us\", \"applink\": \"{Site}/feedback\"}}"));
            var message = phone.Do("push {\"message\": \"The pool is open\"}");
            Assert.Contains("ALERT Notification\n  The pool is open", message);
        }

        [Fact]
        public void WithTheServerStoppedThePageOffersRetryWhichLoadsItOnceTheServerIsBack()
        {
            using var club = new Club();
            using var line = new Line(club);
            using var phone = new Phone(line.Url);
            phone.SignIn();

            line.Up = false;
            // With the line down, opening a page, going back and waiting makes the home page's
            // reload fail and show Retry. Retry succeeds only after the line is up again.
            phone.Do("tap BrasaliaNavigationBarMenu", "tap My account", "back", "wait 16");
            Assert.Matches(@"Failed to load\s+\[Retry\]", phone.Do("screen"));
            line.Up = true;
            Assert.Contains("HELLO JANE", phone.Do("tap Retry"));

            // Network off and on are switches on the phone, separate from the Line. The banner
            // must appear and then go away.
            Assert.Contains("No internet connection", phone.Do("network off"));
            Assert.DoesNotContain("No internet connection", phone.Do("network on"));
        }

        [Fact]
        public void TheThirdBookingAsksForARatingWhoseYesOpensTheStorePage()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            // Each occurrence is booked through its deep link. After the third booking the rating
            // prompt is on screen, and Yes opens the app's store page.
            foreach (var occurrence in new[] { 1161, 1163, 1181 })
                phone.Do($"link {Site}/schedule/occurrences/{occurrence}", "tap Book");
            Assert.Contains("Rate the app", phone.Screen);
            Assert.Contains("opened: https://play.google.com/store/apps/details?id=com.oblatix.member", phone.Do("tap Yes"));
        }

        // The phone's line to the club: with Up false the club is unreachable, as a stopped server is.
        sealed class Line : IDisposable
        {
            /// <summary>
            /// Port 0 lets the OS pick a free loopback port. Url gives the phone this port instead
            /// of the club's.
            /// </summary>
            readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            /// <summary>
            /// Holds every relayed socket pair so setting Up can cut live connections. It is locked
            /// because the Relay loop adds to it while the test thread sets Up.
            /// </summary>
            readonly List<TcpClient> _open = new List<TcpClient>();
            bool _up = true;

            public Line(Club club)
            {
                _listener.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;
                _ = Relay(new Uri(club.Url).Port);
            }

            public string Url { get; }

            public bool Up
            {
                get => _up;
                // Any assignment, Up = true included, disposes all open connections. While the
                // value is false, Relay also refuses new ones, so the phone's requests fail as
                // with a stopped server.
                set
                {
                    _up = value;
                    lock (_open)
                    {
                        _open.ForEach(c => c.Dispose());
                        _open.Clear();
                    }
                }
            }

            /// <summary>
            /// Accepts phone connections in an endless loop. While up, each connection gets its own
            /// connection to the club's port and two copy tasks, one per direction. When either
            /// copy ends, the socket on the other side is disposed, which ends the pair.
            /// </summary>
            async Task Relay(int port)
            {
                while (true)
                {
                    var phone = await _listener.AcceptTcpClientAsync();
                    // While down, an incoming connection is closed at once instead of relayed.
                    if (!_up)
                    {
                        phone.Dispose();
                        continue;
                    }
                    var club = new TcpClient();
                    await club.ConnectAsync(IPAddress.Loopback, port);
                    lock (_open)
                        _open.AddRange(new[] { phone, club });
                    _ = phone.GetStream().CopyToAsync(club.GetStream()).ContinueWith(_ => club.Dispose());
                    _ = club.GetStream().CopyToAsync(phone.GetStream()).ContinueWith(_ => phone.Dispose());
                }
            }

            public void Dispose()
            {
                // Stopping the listener ends new accepts. Setting Up to false then closes every
                // relayed pair.
                _listener.Stop();
                Up = false;
            }
        }
    }
}
