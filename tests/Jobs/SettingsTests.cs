/*
 * Checks the member's settings screens: profile and photo, password, notification switches,
 * booking permissions, wallet, billing and receipts, account deletion and the tutorial. Most tests
 * make a change with one Phone, then sign in on a second Phone on the same Club to show that the
 * change is read back from the server. Link is the deep link into settings that the link step
 * opens, with a sub-page path appended where one is needed.
 */
using System;
using System.IO;
using Member.Tests.Support;
using Xunit;

namespace Member.Tests.Jobs
{
    public class SettingsTests
    {
        const string Link = "link https://club.example/#/home/settings";

        [Fact]
        public void TheProfileShowsTheServersValuesAndAnEditIsKeptForTheNextSignIn()
        {
            using var club = new Club();
            // A fresh temp folder becomes this Phone's own folder, and the image written as
            // gallery/me.png is what Choose photo picks up.
            var folder = Directory.CreateTempSubdirectory("phone").FullName;
            Directory.CreateDirectory(Path.Combine(folder, "gallery"));
            File.WriteAllBytes(Path.Combine(folder, "gallery", "me.png"),
                Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="));
            using var phone = new Phone(club, folder);
            phone.SignIn();
            // Before a photo is chosen, the picker offers no Remove; after Choose photo, the
            // second Phone finds Remove, so the photo reached the server.
            Assert.DoesNotContain("[Remove]", phone.Do("tap ProfilePickImageControl"));
            phone.Do("tap Choose photo");

            var profile = phone.Do(Link + "/profile/edit");
            // The edit page is filled from the member's server record: mobile number, address and
            // country.
            Assert.Contains("[Mobile number: 07700900101]", profile);
            Assert.Contains("[Address line 1: 12 Fleet Street]", profile);
            Assert.Contains("United Kingdom", profile);
            // Name and mobile number are changed and saved together. The second Phone then greets
            // the member by the new first name in capitals and reads back the new number.
            Assert.Contains("ALERT Saved", phone.Do("type Name Janet Doe", "type Mobile number 07700900999", "tap Save"));

            using var again = new Phone(club);
            Assert.Contains("HELLO JANET", again.SignIn());
            Assert.Contains("[Remove]", again.Do("tap ProfilePickImageControl"));
            again.Do("tap Cancel");
            Assert.Contains("[Mobile number: 07700900999]", again.Do(Link + "/profile/edit"));
        }

        [Fact]
        public void ChangingThePasswordRefusesAWrongOneOrAMismatchAndTheNewOneSignsIn()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            // The new-password field keeps newpass1 through all three saves, and only the current
            // and confirm fields are retyped, so each failed attempt fails for exactly one reason.
            phone.Do("tap BrasaliaNavigationBarMenu", "tap Settings", "tap CHANGE PASSWORD",
                "type Current password wrong1", "type New password newpass1", "type Confirm new password newpass1");
            Assert.Contains("Your current password is wrong.", phone.Do("tap Save"));
            Assert.Contains("The new passwords don't match.", phone.Do("tap OK", "type Current password secret1", "type Confirm new password other12", "tap Save"));
            Assert.Contains("Your password has been changed.", phone.Do("tap OK", "type Confirm new password newpass1", "tap Save"));

            using var again = new Phone(club);
            // Only the password is overridden, so the default account signs in with the new one.
            Assert.Contains("== Home", again.SignIn(password: "newpass1"));
        }

        [Fact]
        public void NotificationSwitchesSaveToTheServerAndTheLastOneOnIsKept()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            Assert.Matches(@"App push\s+\(on\)", phone.Do(Link + "/notifications"));
            // App push starts on. Turning it off and Email on, with a pause between, brings the
            // at-least-one alert. After OK, Email shows on, and a fresh sign-in reads Email on and
            // App push off.
            Assert.Contains("At least one must be on.", phone.Do("tap App push", "wait 3", "tap Email"));
            Assert.Matches(@"Email\s+\(on\)", phone.Do("tap OK"));

            using var again = new Phone(club);
            again.SignIn();
            Assert.Matches(@"Email\s+\(on\)\s+App push\s+\(off\)", again.Do(Link + "/notifications"));
        }

        [Fact]
        public void BookingPermissionsBetweenFamilyMembersAreKept()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            var permissions = phone.Do("tap BrasaliaNavigationBarMenu", "tap Settings", "tap PERMISSIONS");
            // The member can book for the linked account, but not the other way round. Tapping Me
            // turns on the linked account's right to book for the member, and the wait lets time
            // pass before the second sign-in reads it back as on.
            Assert.Matches(@"I can book for\s+- Tom Doe\s+\(on\)\s+- Tom Doe can book for\s+- Me\s+\(off\)", permissions);
            phone.Do("tap Me", "wait 2");

            using var again = new Phone(club);
            again.SignIn();
            Assert.Matches(@"Tom Doe\s+\(on\)\s+- Tom Doe can book for\s+- Me\s+\(on\)", again.Do(Link + "/permissions"));
        }

        [Fact]
        public void WalletCardAddressAndTransactionsWithAReceipt()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            var wallet = phone.Do("tap BrasaliaNavigationBarMenu", "tap Settings", "tap OBLA CREDIT");
            // The wallet shows a £50.00 balance. Its default switch is turned off here, and the
            // last Phone reopens the wallet after a fresh sign-in to check that it stayed off.
            Assert.Contains("£50.00", wallet);
            Assert.Matches(@"Default OBLA CREDIT\s+\(off\)", phone.Do("tap Default OBLA CREDIT", "wait 1"));

            var billing = phone.Do(Link + "/billing");
            // The card row shows only the card's last four digits after an empty label, and the
            // billing address starts out as the profile's address.
            Assert.Contains("[: 4242]", billing);
            Assert.Contains("12 Fleet Street", billing);
            // Address line and town are changed in separate saves, each confirmed with OK, and
            // both must show once the billing page is reopened.
            Assert.Contains("ALERT Saved", phone.Do("tap Billing address", "type Address line 1 1 High Street", "tap Save"));
            Assert.Contains("ALERT Saved", phone.Do("tap OK", "type Town Leeds", "tap Save"));
            Assert.Matches(@"1 High Street[\s\S]*Leeds", phone.Do("tap OK", Link + "/billing"));

            // All transactions totals £45.00, and tapping a membership line opens its receipt with
            // a PDF document name.
            Assert.Contains("Total £45.00", phone.Do("tap All transactions"));
            Assert.Matches(@"== Receipt(.|\n)*document: \w+\.pdf", phone.Do("tap MONTHLY UNLIMITED"));

            using var again = new Phone(club);
            again.SignIn();
            // Link alone opens the settings root, from which the wallet is reopened.
            Assert.Matches(@"Default OBLA CREDIT\s+\(off\)", again.Do(Link, "tap OBLA CREDIT"));
        }

        [Fact]
        public void DeletingTheAccountNeedsTheRightPasswordAndLogsOut()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            // The first tap on Delete my account asks for the password, and the same button is
            // tapped again to confirm each attempt.
            phone.Do(Link + "/notifications", "tap Delete my account");
            Assert.Contains("The password is wrong", phone.Do("type Password wrong1", "tap Delete my account"));
            Assert.Contains("ALERT Account deleted", phone.Do("type Password secret1", "tap Delete my account"));
            // After deletion, the app returns to its first screen and the same credentials no
            // longer sign in.
            Assert.Contains("[Get started]", phone.Do("tap OK"));
            Assert.Contains("ALERT Log in failed", phone.SignIn());
        }

        [Fact]
        public void TheTutorialCanBeReplayedFromSettings()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            // The tutorial has a Continue page, then three Next pages before Finish, which lands
            // on Home.
            Assert.Contains("[CONTINUE]", phone.Do("tap BrasaliaNavigationBarMenu", "tap Settings", "tap App tutorial"));
            Assert.Contains("[FINISH]", phone.Do("tap CONTINUE", "tap NEXT", "tap NEXT", "tap NEXT"));
            Assert.Contains("== Home", phone.Do("tap FINISH"));
        }
    }
}
