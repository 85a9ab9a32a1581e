/*
 * Lists pause allowance kinds, none, endless or limited, with EnumMember giving each its
 * serialized string.
 */
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.ServicePackage {
	public enum PauseAllowanceType {
		[EnumMember(Value = "none")] None,
		[EnumMember(Value = "endless")] Endless,
		[EnumMember(Value = "limited")] Limited
	}
}
