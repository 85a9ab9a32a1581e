/*
 * Lists the units an expiry period may use, each bound by EnumMember to its lowercase serialized
 * string.
 */
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.ServicePackage {
	public enum ExpiresPeriodTypeEnum {
		[EnumMember(Value = "none")] None,
		[EnumMember(Value = "day")] Day,
		[EnumMember(Value = "week")] Week,
		[EnumMember(Value = "month")] Month
	}
}
