/*
 * Covers starting the app and signing in: the first-run screens, refused and accepted passwords, a
 * login that holds two members, password reset, a sign-in kept between starts, and the update
 * prompt for an outdated app. The kept sign-in test shares one temp folder among three Phones in
 * turn. The update test changes the server's version before its Phone starts.
 */
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Member.Tests.Support;
using Xunit;

namespace Member.Tests.Jobs
{
    public class SignInTests
    {
        [Fact]
        public void TheFirstStartLeadsThroughGettingStartedToTheLoginFields()
        {
            using var club = new Club();
            using var phone = new Phone(club);

            // A new Phone with no stored session opens on Get started, and its login form then has
            // empty email and password fields.
            Assert.Contains("[Get started]", phone.Screen);
            var login = phone.Do("tap Get started");
            Assert.Contains("[Email: ]", login);
            Assert.Contains("[Password: ]", login);
            Assert.Contains("[Log in]", login);
        }

        [Fact]
        public void SigningInOpensTheMembersHomePageAndAWrongPasswordIsRefused()
        {
            using var club = new Club();
            using var phone = new Phone(club);

            // SignIn with only a wrong password fills in the default email, so after OK just the
            // password is retyped and Log in succeeds.
            var refused = phone.SignIn(password: "wrong");
            Assert.Contains("ALERT Log in failed", refused);
            Assert.Contains("[Log in]", phone.Do("tap OK"));

            var home = phone.Do("type Password secret1", "tap Log in");
            Assert.Contains("== Home", home);
            Assert.Contains("HELLO JANE", home);
            // 006's HomePage is in force in place of Member.Base's.
            Assert.Contains("[View my OblaTix]", home);
        }

        [Fact]
        public void ALoginHoldingTwoMembersAsksWhichOneAndOpensItsHome()
        {
            using var club = new Club();
            using var phone = new Phone(club);

            var picker = phone.SignIn("alex@example.com", "secret2");
            // The trailing newline pins the plain name entry, since the same name also begins the
            // Corporate entry.
            Assert.Contains("Alex Smith\n", picker);
            Assert.Contains("Alex Smith (Corporate)", picker);
            Assert.Contains("HELLO ALEX", phone.Do("tap Alex Smith (Corporate)"));
        }

        [Fact]
        public void ForgotPasswordNeedsTheEmailThenSendsTheReset()
        {
            using var club = new Club();
            using var phone = new Phone(club);

            // Forgot password with an empty email field only raises an alert; once an email is
            // typed, the reset is sent.
            Assert.Contains("ALERT Email needed", phone.Do("tap Get started", "tap Forgot password?"));
            Assert.Contains("ALERT Password reset\n", phone.Do("tap OK", "type Email jane@example.com", "tap Forgot password?"));
        }

        [Fact]
        public void TheNextStartSignsInByItselfUntilTheMemberLogsOut()
        {
            using var club = new Club();
            var folder = Directory.CreateTempSubdirectory("phone").FullName;
            // Each Phone is disposed before the next one starts on the same folder. The stored
            // sign-in from the first therefore opens Home on the second, and after Log out the
            // third starts on Get started.
            using (var first = new Phone(club, folder))
                first.SignIn();

            using (var again = new Phone(club, folder))
            {
                Assert.Contains("HELLO JANE", again.Screen);
                Assert.Contains("[Get started]", again.Do("tap BrasaliaNavigationBarMenu", "tap Log out"));
            }

            using var afterLogOut = new Phone(club, folder);
            Assert.Contains("[Get started]", afterLogOut.Screen);
        }

        [Fact]
        public async Task AnOutdatedAppAsksForTheUpdateAndOpensTheStore()
        {
            using var club = new Club();
            // Raises the server's version before the Phone is created, so the version check sees a
            // newer release; the alert then comes with the first tap, and Update opens the store
            // listing.
            await new HttpClient().PutAsync(club.Url + "/api/unified/versions.json", new StringContent("{\"version\":\"9.9.9\"}"));
            using var phone = new Phone(club);

            Assert.Contains("ALERT Update needed", phone.Do("tap Get started"));
            Assert.Contains("opened: https://play.google.com/store/apps/details?id=com.oblatix.member", phone.Do("tap Update"));
        }
    }
}
