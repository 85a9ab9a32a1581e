/*
 * Defines the JSON bodies for updating a benchmark. They mirror the create message, nested under
 * "benchmark", and add a Disabled flag. The response again carries errors inside "benchmark". The
 * nested hash types are separate from the create types, so changing one shape leaves the other
 * unchanged.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Brasalia.Core.Api.Models.Serialize;

namespace Brasalia.Core.Api.Models.Benchmarks.Update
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
			[JsonProperty("scored")]
			public bool Scored { get; set; }
			[JsonProperty("score")]
			public long Score { get; set; }
			[JsonProperty("set_id")]
			public long SetId { get; set; }
			/// <summary>
			/// A plain bool, so every update sends "disabled", and false is sent unless it is set.
			/// </summary>
			[JsonProperty("disabled")]
			public bool Disabled { get; set; }
			[JsonProperty("benchmark_values")]
			public List<Serialize.BenchmarkValue.Index> BenchmarkValues { get; set; }
		}

	}
}

namespace Brasalia.Core.Api.Models.Benchmarks.Update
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
			/// Validation errors come back nested under "benchmark", not at the top level of the
			/// response.
			/// </summary>
			[JsonProperty("errors")]
			public Serialize.Error.Index[] Errors { get; set; }
		}

	}
}
