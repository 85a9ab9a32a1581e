/*
 * Defines what an occurrence exposes: when and where it happens, its service ids and title, and
 * the Action values it offers; only the two nullable booking properties are settable.
 */
using System;
using System.Collections.Generic;

namespace Member.Base.Api.Models.Serialize.Occurrence {
	public interface IOccurrence {
		DateTime OccursAt { get; }
		TimeSpan Duration { get; }
		string Place { get; }
		string ServiceTitle { get; }
		long Id { get; }
		long ServiceId { get; }
		long ServiceCategoryId { get; }
		bool IsReadonly { get; }
		List<Action> Actions { get; }
		long? RestrictToBookInAdvanceTimeInHours { get; set; }
		int? SecondsUntilBookingOpen { get; set; }
	}
}
