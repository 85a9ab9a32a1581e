/*
 * End-to-end tests of a new member's first sign-in. The member passes each confirmation step in
 * order: choose a club, accept the rules and terms, see the PIN, change the password, answer
 * onboarding questions and go through an introduction. A second Phone on the same Club then signs
 * in with the new password and lands on the home page, so the steps are not asked again. Declining
 * the terms returns to the start screen.
 */
using Member.Tests.Support;
using Xunit;

namespace Member.Tests.Jobs
{
    public class ConfirmationTests
    {
        const string Sam = "new@example.com";

        [Fact]
        public void ANewMemberGivesEachConfirmationInTurnAndIsNotAskedAgain()
        {
            using var club = new Club();
            using (var phone = new Phone(club))
            {
                var clubs = phone.SignIn(Sam, "welcome1");
                Assert.Contains("- Obla Riverside", clubs);
                Assert.Contains("agree to the club rules", phone.Do("tap Obla Riverside"));
                Assert.Contains("web: (html)", phone.Do("tap Accept"));
                // Two more accepts pass the remaining terms pages before the welcome page with the
                // member's PIN.
                var pin = phone.Do("tap Accept", "tap Accept");
                Assert.Contains("Welcome / Sam New", pin);
                Assert.Contains("4321", pin);

                Assert.Contains("Please change your password", phone.Do("tap Next"));
                // The password form is checked in turn. Typing only the current password fails on
                // length, then mismatched confirmations fail, then a matching pair passes. Each
                // error must be dismissed with OK before retrying.
                Assert.Contains("The new password needs at least 6 characters.", phone.Do("type Current password welcome1", "tap Change"));
                Assert.Contains("The new passwords don't match.",
                    phone.Do("tap OK", "type New password secret9", "type Confirm new password secret8", "tap Change"));
                Assert.Contains("A few questions before you start.", phone.Do("tap OK", "type Confirm new password secret9", "tap Change"));

                // NEXT and then FINISH stay disabled until the current question is answered.
                Assert.Contains("[NEXT] (disabled)", phone.Do("tap Continue"));
                Assert.Contains("[FINISH] (disabled)", phone.Do("tap No", "tap Next"));
                Assert.Contains("Welcome to your OblaTix app", phone.Do("tap Strength", "tap Finish"));

                // Closing the welcome page shows no OK button. A left swipe then brings up a
                // dialog with CANCEL, whose OK leads on into the introduction pages.
                Assert.DoesNotContain("[OK]", phone.Do("tap Close"));
                Assert.Contains("[CANCEL]", phone.Do("swipe left"));
                Assert.Contains("you around", phone.Do("tap OK"));
                Assert.Contains("[FINISH]", phone.Do("tap Continue", "tap Next", "tap Next", "tap Next"));
                Assert.Contains("HELLO SAM", phone.Do("tap Finish"));
            }

            // The first Phone is disposed at the end of its block, and the new one talks to the
            // same Club, so the server keeps what was completed.
            using var again = new Phone(club);
            Assert.Contains("HELLO SAM", again.SignIn(Sam, "secret9"));
        }

        [Fact]
        public void DecliningTheTermsLogsTheMemberOut()
        {
            using var club = new Club();
            using var phone = new Phone(club);

            phone.SignIn(Sam, "welcome1");
            Assert.Contains("[Get started]", phone.Do("tap Obla City", "tap Decline"));
        }
    }
}
