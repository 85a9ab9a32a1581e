/*
 * Lists workout player phases, prepare, work and rest, with None as the zero default.
 */
namespace Member.Base.Utils {
	public enum WorkoutPlayerStatus {
		None,
		Prepare,
		Work,
		Rest
	}
}
