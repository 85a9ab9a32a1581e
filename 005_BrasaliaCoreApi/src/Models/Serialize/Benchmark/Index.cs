/*
 * Benchmark record from JSON holding its own score plus a list of per-item values and the norm set
 * they belong to.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.Benchmark
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("notes")]
        public string Notes { get; set; }

        /// <summary>
        /// Score, Scored and Disabled are nullable, so an absent key stays distinguishable from 0
        /// or false.
        /// </summary>
        [JsonProperty("score")]
        public long? Score { get; set; }

        [JsonProperty("scored")]
        public bool? Scored { get; set; }

        [JsonProperty("date")]
        public DateTime? Date { get; set; }

        [JsonProperty("disabled")]
        public bool? Disabled { get; set; }

        [JsonProperty("benchmark_values")]
        public List<Serialize.BenchmarkValue.Index> BenchmarkValues { get; set; }

        [JsonProperty("norm_set")]
        public Serialize.NormSet.Index NormSet { get; set; }
    }
}
