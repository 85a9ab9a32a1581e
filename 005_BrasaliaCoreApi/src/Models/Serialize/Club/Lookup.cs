using System.Linq;
using Brasalia.Core.Api.Fields;
using Brasalia.Core.Api.Fields.Metadata;
using Brasalia.Core.Api.Models.Exceptions;
using Brasalia.Core.Api.Models.Validators;
using Newtonsoft.Json;
using Brasalia.Core.Shared.Settings;

namespace Brasalia.Core.Api.Models.Serialize.Club
{
    /// <summary>
    /// Short club entry for lists and lookups.
    /// </summary>
    public class Lookup
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }
    }
}
