/*
 * Walks the merchandise shop from its deep link through category, product detail, cart quantities
 * and a wallet checkout. Each test signs in with Phone.SignedIn and starts from the Shop link.
 * Prices come from the seed; the £12.00 bottle is the basis of the totals below.
 */
using Member.Tests.Support;
using Xunit;

namespace Member.Tests.Jobs
{
    public class ShopTests
    {
        const string Shop = "link https://app.club.example/#/home/shop/merchandise";

        [Fact]
        public void TheShopLinkLeadsThroughCategoriesAndProductsToAProductsDetails()
        {
            using var club = new Club();
            using var phone = Phone.SignedIn(club);

            Assert.Contains("- MERCHANDISE", phone.Do(Shop));
            Assert.Matches(@"OBLA WATER BOTTLE\s+£12\.00", phone.Do("tap MERCHANDISE"));
            var detail = phone.Do("tap OBLA WATER BOTTLE");
            Assert.Contains("Steel bottle, 750 ml.", detail);
            Assert.Contains("[Add to cart]", detail);
        }

        [Fact]
        public void AProductGoesInTheCartOnceItsQuantityStaysAboveZeroAndTheTotalFollows()
        {
            using var club = new Club();
            using var phone = Phone.SignedIn(club);

            phone.Do(Shop, "tap MERCHANDISE", "tap OBLA WATER BOTTLE", "tap Add to cart");
            // After adding, the button reads Added to cart and the cart badge shows 1 on its own
            // line; tapping that 1 opens the cart.
            Assert.Matches(@"\n  1\n[\s\S]*\[Added to cart\]", phone.Do("tap Added to cart"));
            Assert.Matches(@"Quantity\s+3\n", phone.Do("tap 1", "tap Edit", "tap +", "tap +"));
            // Quantity stops at one: from 3, the three minus taps go 3, 2, 1, and the last tap
            // leaves it at 1.
            Assert.Matches(@"Quantity\s+1\n", phone.Do("tap -", "tap -", "tap -"));
            // One plus gives 2, and the overview totals 2 × £12.00 = £24.00.
            Assert.Matches(@"Quantity\s+2\s+Total\s+£24\.00", phone.Do("tap +", "tap Overview"));
        }

        [Fact]
        public void TheEditedBillingAddressIsUsedAndPayingFromTheWalletEmptiesTheCart()
        {
            using var club = new Club();
            using var phone = Phone.SignedIn(club);

            phone.Do(Shop, "tap MERCHANDISE", "tap OBLA WATER BOTTLE", "tap Add to cart", "tap 1", "tap Proceed to purchase");
            // Proceed to purchase first opens the billing address, and the edited town is saved
            // before checkout goes on.
            Assert.Contains("ALERT Saved", phone.Do("type Town Camden", "tap Save"));
            var checkout = phone.Do("tap OK", "tap Proceed to purchase", "tap Proceed to purchase");
            // Shipping of £3.00 plus the £12.00 bottle gives £15.00, and the saved town shows in
            // the address.
            Assert.Matches(@"Shipping\s+£3\.00\s+Total\s+£15\.00", checkout);
            Assert.Contains("Camden", checkout);
            // Choosing the wallet shows £35.00, which is the £50.00 balance less the £15.00 total.
            Assert.Contains("£35.00", phone.Do("tap Buy", "tap Wallet"));
            Assert.Contains("ALERT Thank you", phone.Do("tap Buy"));
            Assert.Contains("[icon ToolbarLayoutCartButton]", phone.Do("tap OK"));
        }
    }
}
