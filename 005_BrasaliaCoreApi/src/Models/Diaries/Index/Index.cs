/*
 * Defines the JSON bodies for listing diary entries. Here UnifiedFiltersHash sits directly in the
 * namespace, not nested inside Request as in the other index messages. Its nullable members let
 * callers leave any filter unset. The response returns diaries plus a count.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Brasalia.Core.Api.Models.Serialize;

namespace Brasalia.Core.Api.Models.Diaries.Index
{
	public partial class Request : RequestMessage
	{
		[JsonProperty("unified_filters")]
		public UnifiedFiltersHash UnifiedFilters { get; set; }
	}

	public partial class UnifiedFiltersHash
	{
		[JsonProperty("deleted")]
		public bool? Deleted { get; set; }
		/// <summary>
		/// Category is a free string here, while the show request uses the DiaryCategory enum.
		/// </summary>
		[JsonProperty("category")]
		public string Category { get; set; }
		[JsonProperty("exercise_id")]
		public long? ExerciseId { get; set; }
		[JsonProperty("workout_id")]
		public long? WorkoutId { get; set; }
	}

}

namespace Brasalia.Core.Api.Models.Diaries.Index
{
	public partial class Response : ResponseMessage
	{
		[JsonProperty("diaries")]
		public List<Serialize.Diary.Index> Diaries { get; set; }
		[JsonProperty("count")]
		public long Count { get; set; }
	}

}
