/*
 * One value inside a benchmark, with an optional norm link and an options object whose shape
 * depends on the answer format.
 */
using System;
using System.Collections.Generic;
using Brasalia.Core.Api.Fields;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.BenchmarkValue
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("norm_id")]
        public long? NormId { get; set; }

        [JsonProperty("score")]
        public long? Score { get; set; }

        [JsonProperty("scored")]
        public bool? Scored { get; set; }

        [JsonProperty("value")]
        public long? Value { get; set; }

        /// <summary>
        /// Only the sub-field that matches the answer format is expected to be filled; the others
        /// stay null when their key is absent.
        /// </summary>
        [JsonProperty("options")]
        public OptionsHash Options { get; set; }

        public class OptionsHash
        {
            /// <summary>
            /// Map of string keys to string values taken straight from the JSON object.
            /// </summary>
            [JsonProperty("free_table")]
            public Dictionary<string, string> FreeTable { get; set; }

            [JsonProperty("choices")]
            public string[] Choices { get; set; }

            [JsonProperty("free_text")]
            public string FreeText { get; set; }
        }
    }
}
