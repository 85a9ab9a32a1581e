/*
 * Defines the JSON body that sends one diary entry, with its optional exercise attributes nested
 * inside. The key strings in the JsonProperty attributes are the wire names, so they must stay
 * exactly as written. The matching response adds no members beyond the ResponseMessage base.
 */
using Newtonsoft.Json;
using Brasalia.Core.Api.Models.Serialize;

namespace Brasalia.Core.Api.Models.Diaries.Show
{
	public partial class Request : RequestMessage
	{
		[JsonProperty("diary")]
		public Diary Diary { get; set; }
	}

	public partial class Diary
	{
		[JsonProperty("category")]
		public Serialize.Diary.DiaryCategory Category { get; set; }
		[JsonProperty("description")]
		public string Description { get; set; }
		[JsonProperty("deleted")]
		public bool? Deleted { get; set; }
		[JsonProperty("filename")]
		public string Filename { get; set; }
		[JsonProperty("excercise_diary_attributes")]
		public ExcerciseDiaryAttributes ExcerciseDiaryAttributes { get; set; }
	}

	public partial class ExcerciseDiaryAttributes
	{
		[JsonProperty("excercise_id")]
		public long? ExcerciseId { get; set; }
		[JsonProperty("workout_id")]
		public long? WorkoutId { get; set; }
		/// <summary>
		/// Sets, reps and weight are strings, so values go out as text, not numbers.
		/// </summary>
		[JsonProperty("sets")]
		public string Sets { get; set; }
		[JsonProperty("reps")]
		public string Reps { get; set; }
		[JsonProperty("weight")]
		public string Weight { get; set; }
	}

}

namespace Brasalia.Core.Api.Models.Diaries.Show
{
	public partial class Response : ResponseMessage
	{
	}

}
