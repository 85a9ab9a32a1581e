/*
 * Opening-hours row for a directory entry, with a title and start and end times.
 */
using System;
using Brasalia.Core.Api.Fields;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.DirectoryOpeningHours
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("directory_id")]
        public long DirectoryId { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Start and end times stay as strings exactly as received; no time parsing happens here.
        /// </summary>
        [JsonProperty("start_time")]
        public string StartTime { get; set; }        

        [JsonProperty("end_time")]
        public string EndTime { get; set; }
    }
}
