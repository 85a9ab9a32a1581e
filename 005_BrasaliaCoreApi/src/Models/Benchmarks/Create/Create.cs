/*
 * Defines the JSON bodies for creating a benchmark. The request nests every field under a
 * "benchmark" key. The response reports failures the same way, as an "errors" array inside
 * "benchmark". Both classes are partial and extend the RequestMessage and ResponseMessage base
 * types.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Brasalia.Core.Api.Models.Serialize;

namespace Brasalia.Core.Api.Models.Benchmarks.Create
{
	public partial class Request : RequestMessage
	{
		[JsonProperty("benchmark")]
		public BenchmarkHash Benchmark { get; set; }
	}

	public partial class Request
	{
		public partial class BenchmarkHash
		{
			[JsonProperty("user_id")]
			public long UserId { get; set; }
			[JsonProperty("date")]
			public DateTime Date { get; set; }
			[JsonProperty("notes")]
			public string Notes { get; set; }
			/// <summary>
			/// Scored is a plain bool and Score a plain long, so neither can be left out by setting
			/// it to null.
			/// </summary>
			[JsonProperty("scored")]
			public bool Scored { get; set; }
			[JsonProperty("score")]
			public long Score { get; set; }
			[JsonProperty("set_id")]
			public long SetId { get; set; }
			[JsonProperty("benchmark_values")]
			public List<Serialize.BenchmarkValue.Index> BenchmarkValues { get; set; }
		}

	}
}

namespace Brasalia.Core.Api.Models.Benchmarks.Create
{
	public partial class Response : ResponseMessage
	{
		[JsonProperty("benchmark")]
		public BenchmarkHash Benchmark { get; set; }
	}

	public partial class Response
	{
		public partial class BenchmarkHash
		{
			/// <summary>
			/// The array is null when the response carries no "errors" key.
			/// </summary>
			[JsonProperty("errors")]
			public Serialize.Error.Index[] Errors { get; set; }
		}

	}
}
