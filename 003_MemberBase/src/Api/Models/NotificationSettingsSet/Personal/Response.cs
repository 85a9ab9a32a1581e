/*
 * Response holding one notification settings set in its Index serialized form under a single JSON
 * key.
 */
using Brasalia.Core.Api;
using Newtonsoft.Json;
using Member.Base.Api.Models.Serialize.NotificationSettingsSet;

namespace Member.Base.Api.Models.NotificationSettingsSet.Personal
{
    public class Response : ResponseMessage
    {
        [JsonProperty("notification_settings_set")]
        public Member.Base.Api.Models.Serialize.NotificationSettingsSet.Index NotificationSettingsSet { get; set; }
    }
}
