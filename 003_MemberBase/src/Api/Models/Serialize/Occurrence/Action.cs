/*
 * Lists occurrence actions, each mapped by EnumMember to its serialized string, such as
 * late_cancel for LateCancel; None is value zero and so the default.
 */
using System;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Occurrence {
	public enum Action {
		[EnumMember(Value = "none")] None,
		[EnumMember(Value = "join")] Join,
		[EnumMember(Value = "cancel")] Cancel,
		[EnumMember(Value = "leave")] Leave,
		[EnumMember(Value = "decline")] Decline,
		[EnumMember(Value = "late_cancel")] LateCancel,
		[EnumMember(Value = "wait")] Wait,
		[EnumMember(Value = "precheck")] Precheck
	}
}
