/*
 * Reuses the billing address editor as a checkout step and adds a proceed button. On a Billing
 * intent the button switches to this page again with a Shipping intent. On a Shipping intent it
 * switches to FinalCartPage with the shared ShopIntent.
 */
using App.Platform.Commands;
using App.Platform.Ioc;
using Member.Base.Pages.Settings;

namespace Member.Base.Pages.Shop
{
	[Provides(typeof(ShopSelectBillingAddressPage))]
	public class ShopSelectBillingAddressPage : SettingsEditBillingAddressPage
	{
		protected Xamarin.Forms.Button ProceedPurchaseButton { get; set; }

		protected override void SetupControls()
		{
			base.SetupControls();

			ProceedPurchaseButton = new Xamarin.Forms.Button()
			{
				Text = Localization.CartPage.ProceedAndPurchase,
				StyleClass = new[] { "ProceedPurchaseButton" },
				Command = new AsyncCommand(async () =>
				{
					if (Intent.Type == EditBillingAddressIntentType.Billing)
						await NavigationService.SwitchToAsync<EditBillingAddressIntent, ShopSelectBillingAddressPage>(new EditBillingAddressIntent { Type = EditBillingAddressIntentType.Shipping });

					if (Intent.Type == EditBillingAddressIntentType.Shipping)											
						await NavigationService.SwitchToAsync<ShopIntent, FinalCartPage>(BaseShopPage.ShopIntent);
				})
			};
		}

		protected override void SetupLayout()
		{
			// The base layout must exist first, because the proceed button is appended to the
			// StackLayout that the base sets as Content.
			base.SetupLayout();

			((Xamarin.Forms.StackLayout)Content).Children.Add(ProceedPurchaseButton);
		}
	}
}
