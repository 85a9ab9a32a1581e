/*
 * Base for reply bodies: server error entries and an exception text. DataResponseModel copies that
 * text into ErrorMessage.
 */
using Brasalia.Core.Api.Models.Serialize.Error;
using Newtonsoft.Json;

namespace Brasalia.Core.Api
{
    public class ResponseMessage
    {
        [JsonProperty("errors")]
        public Index[] Errors { get; set; }

        [JsonProperty("exception")]
        public string Exception { get; set; }
    }
}
