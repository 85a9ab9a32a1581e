/*
 * Names the payment providers, each mapped by EnumMember to its serialized string, such as
 * spreedly_checkout for SpreedlyCheckout.
 */
using System.Runtime.Serialization;

namespace Member.Base.Api.Models {
	public enum PaymentProvider {
		[EnumMember(Value = "none")] None,
		[EnumMember(Value = "paypal")] Paypal,
		[EnumMember(Value = "dps")] Dps,
		[EnumMember(Value = "paychoice")] PayChoice,
		[EnumMember(Value = "stripe")] Stripe,
		[EnumMember(Value = "smartpay")] Smartpay,
		[EnumMember(Value = "apple")] Apple,
		[EnumMember(Value = "google")] Google,
		[EnumMember(Value = "offline")] Offline,
		[EnumMember(Value = "gocardless")] Gocardless,
		[EnumMember(Value = "wallet")] Wallet,
		[EnumMember(Value = "spreedly_test")] SpreedlyTest,
		[EnumMember(Value = "spreedly_globalpayments")] SpreedlyGlobalpayments,
		[EnumMember(Value = "spreedly_checkout")] SpreedlyCheckout,
		[EnumMember(Value = "cash")] Cash,
		/// <summary>
		/// CreditCard is an alias with Stripe's numeric value, so the two compare equal and a
		/// Stripe value may print as either name.
		/// </summary>
		CreditCard = Stripe
	}
}
