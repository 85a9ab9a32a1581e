/*
 * Selects which address is being edited, billing or shipping, with None as the zero default.
 */
namespace Member.Base.Pages.Settings {
	public enum EditBillingAddressIntentType { None, Billing, Shipping }
}
