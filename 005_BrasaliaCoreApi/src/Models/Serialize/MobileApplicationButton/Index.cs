/*
 * Describes one mobile app button as sent in JSON: its section, an optional area section, the
 * button kind, title, name, a linked service category, an icon URL and a position. AreaSection is
 * nullable, so it stays null when the JSON leaves it out.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.MobileApplicationButton
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("section")]
        public MobileApplicationSection.Section Section { get; set; }

        [JsonProperty("area_section")]
        public MobileApplicationSection.AreaSection? AreaSection { get; set; }

        [JsonProperty("button")]
        public MobileApplicationSection.Button Button { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("service_category")]
        public ServiceCategory.Index ServiceCategory { get; set; }

        [JsonProperty("button_icon_url")]
        public string ButtonIconUrl { get; set; }

        [JsonProperty("position")]
        public int Position { get; set; }
    }
}
