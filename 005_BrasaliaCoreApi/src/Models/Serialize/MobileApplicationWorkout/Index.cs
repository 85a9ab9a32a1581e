/*
 * Describes one mobile app workout entry: id, title, a visibility flag and the button it uses.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.MobileApplicationWorkout
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("visible")]
        public bool Visible { get; set; }

        [JsonProperty("button")]
        public Button Button { get; set; }
    }
}
