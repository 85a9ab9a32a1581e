/*
 * Lists relationship kinds, each mapped by EnumMember to a snake_case string such as
 * has_booking_with for HasBookingWith; None is value zero.
 */
using System;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Trainers.Index {
	public enum RelationshipTypeEnum {
		[EnumMember(Value = "none")] None,
		[EnumMember(Value = "has_package_with")] HasPackageWith,
		[EnumMember(Value = "has_booking_with")] HasBookingWith,
		[EnumMember(Value = "has_assessment_with")] HasAssessmentWith,
		[EnumMember(Value = "has_workout_from")] HasWorkoutFrom,
		[EnumMember(Value = "is_allocated_to")] IsAllocatedTo
	}
}
