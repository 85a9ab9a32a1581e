using System;
using Brasalia.Core.Api.Fields;
using Brasalia.Core.Api.Fields.Metadata;
using Brasalia.Core.Api.Models.Exceptions;
using Brasalia.Core.Api.Models.Validators;
using Newtonsoft.Json;
using Brasalia.Core.Shared.Settings;

namespace Brasalia.Core.Api.Models.Serialize.Club
{
    /// <summary>
    /// Club summary returned with authentication, including its time zone name.
    /// </summary>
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
