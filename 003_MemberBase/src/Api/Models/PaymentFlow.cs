/*
 * Lists payment flow kinds, each bound through EnumMember to the lowercase string used for it when
 * serialized.
 */
using System.Runtime.Serialization;

namespace Member.Base.Api.Models {
	public enum PaymentFlow {
		[EnumMember(Value = "none")] None,
		[EnumMember(Value = "redirect")] Redirect,
		[EnumMember(Value = "api")] Api,
		[EnumMember(Value = "stripe")] Stripe,
		[EnumMember(Value = "gocardless")] Gocardless,
		[EnumMember(Value = "spreedly")] Spreedly
	}
}
