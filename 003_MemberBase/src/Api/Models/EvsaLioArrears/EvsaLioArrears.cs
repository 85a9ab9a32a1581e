/*
 * Request and response shapes for a JSON call that sends an action name and gets back a single URL
 * string.
 */
using Brasalia.Core.Api;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.EvsaLioArrears
{
    public class Request : RequestMessage
    {
        [JsonProperty("action_name")]
        public string ActionName { get; set; }
    }

    public class Response : ResponseMessage
    {
        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
