/*
 * Request and response for creating feedback. Both use the same serialized feedback Form type
 * under the same "feedback" key.
 */
using Brasalia.Core.Api;
using Member.Base.Api.Models.Serialize.Feedback;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Feedbacks.Create
{
    public class Request : RequestMessage
    {
        [JsonProperty("feedback")]
        public Member.Base.Api.Models.Serialize.Feedback.Form Feedback { get; set; }
    }

    public class Response : ResponseMessage
    {
        [JsonProperty("feedback")]
        public Member.Base.Api.Models.Serialize.Feedback.Form Feedback { get; set; }
    }
}
