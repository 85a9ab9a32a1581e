/*
 * Describes a named, coloured working-time entry, its standard, disabled and editable flags, and
 * the services it covers.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

using Cell = Member.Base.Api.Models.Serialize.Service;

namespace Member.Base.Api.Models.Serialize.ServiceWorkingTime
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("color")]
        public string Color { get; set; }
        [JsonProperty("standard")]
        public bool? Standard { get; set; }
        [JsonProperty("disabled")]
        public bool? Disabled { get; set; }
        [JsonProperty("editable")]
        public bool Editable { get; set; }
        /// <summary>
        /// Cell aliases the Service namespace, so each entry here is that namespace's Lookup, not
        /// the ServiceWorkingTime Lookup declared next to this class.
        /// </summary>
        [JsonProperty("services")]
        public List<Cell.Lookup> Services { get; set; }
    }
}
