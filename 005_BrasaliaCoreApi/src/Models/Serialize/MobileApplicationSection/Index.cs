/*
 * Describes one mobile app section: its id, the section value, a title and the service categories
 * shown in it.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.MobileApplicationSection
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("section")]
        public Section Section { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("service_categories")]
        public System.Collections.Generic.List<ServiceCategory.Index> ServiceCategories { get; set; }
    }
}
