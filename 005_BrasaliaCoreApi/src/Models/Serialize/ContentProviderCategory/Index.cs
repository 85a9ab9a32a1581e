/*
 * Content provider category with name, type, logo, product count and starred flag, read from JSON.
 */
using System;
using Brasalia.Core.Api.Fields;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.ContentProviderCategory
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Held as the raw string from JSON rather than converted to a bool.
        /// </summary>
        [JsonProperty("disabled")]
        public string Disabled { get; set; }

        [JsonProperty("logo_url")]
        public string LogoUrl { get; set; }

        [JsonProperty("products_count")]
        public long ProductsCount { get; set; }

        [JsonProperty("starred")]
        public bool Starred { get; set; }
    }
}
