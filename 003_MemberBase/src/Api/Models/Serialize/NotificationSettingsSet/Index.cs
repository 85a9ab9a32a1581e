/*
 * Holds a settings set received from JSON, with its owner ids, timestamps and the nested
 * NotificationSetting.Index items. It pairs with NotificationSettingsSet.Form, which has the same
 * ids but nests its settings under a different key.
 */
#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."

namespace Member.Base.Api.Models.Serialize.NotificationSettingsSet
{
    using Newtonsoft = global::Newtonsoft;
        
    
    public class Index
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public long? Id { get; set; }
    
        [Newtonsoft.Json.JsonProperty("club_id")]
        public long? ClubId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("user_id")]
        public long? UserId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("created_at")]
        public System.DateTime? CreatedAt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("updated_at")]
        public System.DateTime? UpdatedAt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("lead_client_name")]
        public string LeadClientName { get; set; }
    
        /// <summary>
        /// This is nullable, so null means the payload gave no value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("global_notifications_enabled_by_lead_client")]
        public bool? GlobalNotificationsEnabledByLeadClient { get; set; }

        /// <summary>
        /// The received list uses the key notification_settings, while the form sends
        /// notification_settings_attributes.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("notification_settings")]
        public System.Collections.Generic.List<Member.Base.Api.Models.Serialize.NotificationSetting.Index> NotificationSettings { get; set; }
    }
}
