/*
 * Lists payment types with no EnumMember attributes, and None is value zero.
 */
namespace Member.Base.Api.Models.Serialize.ServicePackage {
	public enum PaymentType {
		None,
		Regular,
		Installment,
		Immediate
	}
}
