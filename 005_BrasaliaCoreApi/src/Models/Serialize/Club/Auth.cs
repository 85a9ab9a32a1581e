/*
 * Club summary with id, name, image URL and time zone string, as JSON returns it for auth.
 */
using System;
using Brasalia.Core.Api.Fields;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.Club
{
    public class Auth
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }

        [JsonProperty("time_zone")]
        public string TimeZone { get; set; }
    }
}
