/*
 * Response body for a single announcement, holding the core show model under the key
 * "announcement".
 */
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Announcements.Show
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [JsonProperty("announcement")]
        public Brasalia.Core.Api.Models.Serialize.Announcement.Show Announcement { get; set; }
    }
}
