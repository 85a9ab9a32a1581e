/*
 * Defines the JSON bodies for listing benchmarks. The request combines filters for one user with a
 * start/count window. The response returns the matching benchmarks together with a count value.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Brasalia.Core.Api.Models.Serialize;

namespace Brasalia.Core.Api.Models.Benchmarks.Index
{
	public partial class Request : RequestMessage
	{
		[JsonProperty("unified_filters")]
		public UnifiedFiltersHash UnifiedFilters { get; set; }
		[JsonProperty("limit")]
		public LimitHash Limit { get; set; }
	}

	public partial class Request
	{
		public partial class UnifiedFiltersHash
		{
			[JsonProperty("user_id")]
			public long UserId { get; set; }
			/// <summary>
			/// The nullable Since, Till and Disabled filters can be left null; UserId is a plain
			/// long and cannot.
			/// </summary>
			[JsonProperty("since")]
			public DateTime? Since { get; set; }
			[JsonProperty("till")]
			public DateTime? Till { get; set; }
			[JsonProperty("disabled")]
			public bool? Disabled { get; set; }
		}

		public partial class LimitHash
		{
			/// <summary>
			/// Start and Count are plain longs, so an unset window is sent with both values at
			/// zero.
			/// </summary>
			[JsonProperty("start")]
			public long Start { get; set; }
			[JsonProperty("count")]
			public long Count { get; set; }
		}

	}
}

namespace Brasalia.Core.Api.Models.Benchmarks.Index
{
	public partial class Response : ResponseMessage
	{
		[JsonProperty("benchmarks")]
		public List<Serialize.Benchmark.Index> Benchmarks { get; set; }
		[JsonProperty("count")]
		public long Count { get; set; }
	}

}
