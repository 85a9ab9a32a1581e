/*
 * Request with an optional force flag, answered by a response holding a subscribable calendar link
 * string.
 */
using Brasalia.Core.Api;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Profile.SubscribeCalendar
{
    public class Request : RequestMessage
    {
        [JsonProperty("force")]
        public bool? Force { get; set; }
    }

    public class Response : ResponseMessage
    {
        [JsonProperty("subscribable_calendar_link")]
        public string SubscribableCalendarLink { get; set; }
    }
}
