/*
 * End-to-end tests of buying and managing packages: a bundle paid from the wallet, a cash order
 * left pending, a declined card, payment pages opened on the server, promo codes, a wallet top up,
 * and pausing then resuming a package. Each test starts a fresh Club and a Phone from
 * Phone.SignedIn. ChoosePayment and MyPackages are shared command sequences. The wallet balances
 * asserted in these tests start from £50.00.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Member.Tests.Support;
using Xunit;

namespace Member.Tests.Jobs
{
    public class PackageTests
    {
        const string Menu = "tap BrasaliaNavigationBarMenu";

        // The trainer's PT package opened by its link and bought up to the choice of payment method.
        static string ChoosePayment(Phone phone) =>
            phone.Do("link https://app.club.example/#/home/service-categories/overview/7/trainer/201/packages?package_id=4", "tap Buy", "tap CONFIRM");

        static string MyPackages(Phone phone) => phone.Do(Menu, "tap Memberships", "tap My packages");

        [Fact]
        public void ABundleWithTermsIsBoughtFromTheWalletAndItsPackagesShowInMyPackages()
        {
            using var club = new Club();
            using var phone = Phone.SignedIn(club);

            var list = phone.Do(Menu, "tap Memberships", "tap Classes");
            Assert.Matches(@"- 10 CLASS PASS\s+£80\.00", list);
            Assert.Contains("- STARTER BUNDLE", list);
            Assert.Contains("Bundle classes expire after one month.", phone.Do("tap STARTER BUNDLE", "tap Buy"));
            // The wallet shows £50.00 and leaves £25.00, so the bundle costs £25.00. Its packages,
            // such as the drop-in class, then appear under My packages.
            Assert.Matches(@"Wallet balance\s+£50\.00[\s\S]*Balance remaining\s+£25\.00", phone.Do("tap I agree"));
            Assert.Contains("ALERT Thank you", phone.Do("tap Buy"));
            phone.Do("tap OK");

            Assert.Contains("DROP-IN CLASS", MyPackages(phone));
            Assert.Contains("£25.00", phone.Do(Menu, "tap Settings", "tap OBLA CREDIT"));
            // With £25.00 left, the £80.00 class pass cannot be paid from the wallet. Buying it
            // raises the balance alert, and Top up lists top-up packages.
            Assert.Contains("ALERT Not enough balance", phone.Do("back", Menu, "tap Memberships", "tap Classes", "tap 10 CLASS PASS", "tap Buy"));
            Assert.Contains("- TOP UP 20", phone.Do("tap Top up"));
        }

        [Fact]
        public void PayingCashMakesAnOrderThatIsLeftPending()
        {
            using var club = new Club();
            using var phone = Phone.SignedIn(club);

            Assert.Contains("[Cash]", ChoosePayment(phone));
            Assert.Contains("ALERT Thank you", phone.Do("tap Cash", "tap Buy"));
            phone.Do("tap OK");
            // The cash purchase completes, but the package must not appear because the order stays
            // pending.
            Assert.DoesNotContain("PT SESSION", MyPackages(phone));
        }

        [Fact]
        public void TheBillingServiceDeclinesTheCardAndNothingIsBought()
        {
            using var club = new Club();
            using var phone = Phone.SignedIn(club);

            ChoosePayment(phone);
            // This test makes no call to the club's billing accept endpoint, and the card check
            // fails with nothing bought. The top-up test makes that call first and succeeds.
            phone.Do("tap Pay by credit card (Stripe)", "type Card number 4242", "type Valid thru 12");
            Assert.Contains("The card could not be checked.", phone.Do("tap Buy"));
            phone.Do("tap OK", "back");
            Assert.DoesNotContain("PT SESSION", MyPackages(phone));
        }

        [Fact]
        public void DirectDebitAndSpreedlyOpenTheirPaymentPagesOnTheServer()
        {
            using var club = new Club();
            using var phone = Phone.SignedIn(club);

            ChoosePayment(phone);
            // Each external method opens a web page at the club server's own URL for its flow. The
            // second URL also holds a numeric id and the provider name.
            Assert.Contains($"web: {club.Url}/api/external/gocardless/init_redirect_flow", phone.Do("tap Pay by direct debit"));
            // After going back, Buy and CONFIRM must be tapped again to reach the payment choice.
            phone.Do("back", "tap Buy", "tap CONFIRM");
            Assert.Matches($@"web: {Regex.Escape(club.Url)}/api/mobile/spreedly_express/init_flow/\d+\?payment_provider=spreedly_globalpayments",
                phone.Do("tap Pay by credit card (Globalpayments)"));
        }

        [Fact]
        public void APromoCodeIsCheckedAndAGoodOneLowersThePrice()
        {
            using var club = new Club();
            using var phone = Phone.SignedIn(club);

            phone.Do(Menu, "tap Memberships", "tap Classes", "tap DROP-IN CLASS", "tap Buy");
            // APPLY stays disabled once the field is cleared after typing.
            Assert.Contains("[APPLY] (disabled)", phone.Do("type Got a promo code? X", "type Got a promo code?"));
            Assert.Contains("Promo code invalid or has expired", phone.Do("type Got a promo code? NOPE", "tap APPLY"));
            // A good code takes £1.00 off the £10.00 drop-in class. The price shows as £9.00, and
            // the confirmation shows the subtraction.
            Assert.Matches(@"£9\.00[\s\S]*Promo code applied!", phone.Do("type Got a promo code? WELCOME10", "tap APPLY"));
            Assert.Contains("£10.00 - £1.00", phone.Do("tap CONFIRM"));
        }

        [Fact]
        public async Task ATopUpPaidByAnAcceptedCardRaisesTheBalance()
        {
            using var club = new Club();
            using var phone = Phone.SignedIn(club);
            using (var http = new HttpClient())
                (await http.PutAsync(club.Url + "/billing/accept", null)).EnsureSuccessStatusCode();

            phone.Do(Menu, "tap Memberships", "tap Classes", "tap WALLET", "tap TOP UP", "tap TOP UP 20", "tap Buy");
            phone.Do("tap Pay by credit card (Stripe)", "type Card number 4242", "type Valid thru 12");
            Assert.Contains("ALERT Thank you", phone.Do("tap Buy"));
            // £50.00 plus the £20.00 top up gives £70.00.
            Assert.Contains("£70.00", phone.Do("tap OK", Menu, "tap Settings", "tap OBLA CREDIT"));
        }

        [Fact]
        public void MyPackagesPauseForChosenDatesAndResume()
        {
            using var club = new Club();
            using var phone = Phone.SignedIn(club);

            Assert.Matches(@"10 CLASS PASS\s+28 OF 30 REMAINING\s+£80\.00", MyPackages(phone));
            // The class pass offers no dates for a pause, so an alert says so.
            Assert.Contains("There are no dates for using the pause", phone.Do("tap 10 CLASS PASS", "tap PAUSE"));

            // The monthly package's PAUSE shows a range. Opening Change and updating without edits
            // must keep the same text.
            var shown = Regex.Match(phone.Do("tap OK", "back", "tap MONTHLY UNLIMITED", "tap PAUSE"), "From .+ until .+").Value;
            Assert.Contains(shown, phone.Do("tap Change", "tap UPDATE"));
            var change = phone.Do("tap Change");
            // Reads the second "  - " line of the date list, which is taken as a start date and
            // parsed with the invariant culture. The expected text then ends 14 days after that
            // start, both dates in d MMM yyyy form.
            var start = change.Split('\n').Where(l => l.StartsWith("  - ")).ElementAt(1)[4..].Trim();
            var since = DateTime.Parse(start, CultureInfo.InvariantCulture);
            var range = FormattableString.Invariant($"From {since:d MMM yyyy} until {since.AddDays(14):d MMM yyyy}");
            Assert.Contains(range, phone.Do($"tap {start}", "tap 2", "tap UPDATE"));
            // Confirming pauses the package. RESUME ends the pause, and the PAUSE button shows
            // again.
            Assert.Contains("ALERT Paused", phone.Do("tap CONFIRM PAUSE"));
            Assert.Contains("ALERT Resumed", phone.Do("tap OK", "tap RESUME"));
            Assert.Contains("[PAUSE]", phone.Do("tap OK"));
        }
    }
}
