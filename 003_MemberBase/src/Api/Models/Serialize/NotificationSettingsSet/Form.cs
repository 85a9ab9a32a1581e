/*
 * Carries a settings set for sending, with its club and user ids and the settings nested under
 * notification_settings_attributes. The nested list holds NotificationSetting.Form items, and
 * Errors holds any validation messages.
 */
#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."

namespace Member.Base.Api.Models.Serialize.NotificationSettingsSet
{
    using Newtonsoft = global::Newtonsoft;
        
    
    public class Form
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public long? Id { get; set; }
    
        [Newtonsoft.Json.JsonProperty("club_id")]
        public long? ClubId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("user_id")]
        public long? UserId { get; set; }

        [Newtonsoft.Json.JsonProperty("notification_settings_attributes")]
        public System.Collections.Generic.List<Member.Base.Api.Models.Serialize.NotificationSetting.Form> NotificationSettingsAttributes { get; set; }
    
        [Newtonsoft.Json.JsonProperty("errors")]
        public Brasalia.Core.Api.Models.Serialize.Error.Index[] Errors { get; set; }
    }
}
