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

            var refused = phone.SignIn(password: "wrong");
            Assert.Contains("ALERT Log in failed", refused);
            Assert.Contains("[Log in]", phone.Do("tap OK"));

            var home = phone.Do("type Password secret1", "tap Log in");
            Assert.Contains("== Home", home);
            Assert.Contains("HELLO JANE", home);
        }
    }
}
