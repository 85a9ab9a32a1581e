/*
 * Request and response for updating a notification settings set. Both use the Form shape, while
 * the Personal response uses the Index shape.
 */
using Brasalia.Core.Api;
using Newtonsoft.Json;
using Member.Base.Api.Models.Serialize.NotificationSettingsSet;

namespace Member.Base.Api.Models.NotificationSettingsSet.Update
{
    public class Request : RequestMessage
    {
        [JsonProperty("notification_settings_set")]
        public Member.Base.Api.Models.Serialize.NotificationSettingsSet.Form NotificationSettingsSet { get; set; }
    }

    public class Response : ResponseMessage
    {
        [JsonProperty("notification_settings_set")]
        public Member.Base.Api.Models.Serialize.NotificationSettingsSet.Form NotificationSettingsSet { get; set; }
    }
}
