/*
 * Carries one notification setting for sending: a key plus a nullable flag for each recipient
 * role, with Errors for any validation messages. Every flag is bool?, so a flag left unset stays
 * null and can be told apart from an explicit false.
 */
#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."

namespace Member.Base.Api.Models.Serialize.NotificationSetting
{
    using Newtonsoft = global::Newtonsoft;
        
    
    public class Form
    {
        /// <summary>
        /// This is null when the form has no id.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public long? Id { get; set; }
    
        /// <summary>
        /// Links this setting to its parent set. NotificationSettingsSet.Form gathers these forms
        /// in NotificationSettingsAttributes.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("notification_settings_set_id")]
        public long? NotificationSettingsSetId { get; set; }
    
        /// <summary>
        /// The key says which setting this is. NotificationSetting.Index turns two known keys into
        /// display names.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("key")]
        public string Key { get; set; }
    
        /// <summary>
        /// The role flags mirror those on NotificationSetting.Index one for one, so a flag added to
        /// one class must also be added to the other to carry it across.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("to_client")]
        public bool? ToClient { get; set; }
    
        [Newtonsoft.Json.JsonProperty("to_trainer")]
        public bool? ToTrainer { get; set; }
    
        [Newtonsoft.Json.JsonProperty("to_manager")]
        public bool? ToManager { get; set; }
    
        [Newtonsoft.Json.JsonProperty("to_front_house_manager")]
        public bool? ToFrontHouseManager { get; set; }
    
        [Newtonsoft.Json.JsonProperty("to_system")]
        public bool? ToSystem { get; set; }
    
        [Newtonsoft.Json.JsonProperty("to_administrator")]
        public bool? ToAdministrator { get; set; }
    
        [Newtonsoft.Json.JsonProperty("to_self_employed")]
        public bool? ToSelfEmployed { get; set; }
    
        [Newtonsoft.Json.JsonProperty("to_independent_trainer")]
        public bool? ToIndependentTrainer { get; set; }
    
        [Newtonsoft.Json.JsonProperty("to_sjd_accountant")]
        public bool? ToSjdAccountant { get; set; }
    
        [Newtonsoft.Json.JsonProperty("to_content_provider")]
        public bool? ToContentProvider { get; set; }
    
        [Newtonsoft.Json.JsonProperty("to_accountant")]
        public bool? ToAccountant { get; set; }
    
        [Newtonsoft.Json.JsonProperty("to_content_user")]
        public bool? ToContentUser { get; set; }
    
        [Newtonsoft.Json.JsonProperty("to_pt_manager")]
        public bool? ToPtManager { get; set; }
    
        [Newtonsoft.Json.JsonProperty("errors")]
        public Brasalia.Core.Api.Models.Serialize.Error.Index[] Errors { get; set; }
    }
}
