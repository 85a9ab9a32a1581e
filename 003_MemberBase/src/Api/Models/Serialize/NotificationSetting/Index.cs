/*
 * Represents a notification setting received from JSON and bound to Xamarin.Forms views through
 * BindableObject. IsEnabled is a view over ToClient: it reads true unless ToClient is explicitly
 * false. Setting it writes ToClient and raises PropertyChanged so bound controls update. Name maps
 * known keys to localized labels, while DisabledText and IsAvailable are UI-only state excluded
 * from JSON.
 */
#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."

namespace Member.Base.Api.Models.Serialize.NotificationSetting
{
    using Newtonsoft = global::Newtonsoft;
        
    
    public class Index : Xamarin.Forms.BindableObject
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public long? Id { get; set; }
    
        [Newtonsoft.Json.JsonProperty("notification_settings_set_id")]
        public long? NotificationSettingsSetId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("key")]
        public string Key { get; set; }
    
        [Newtonsoft.Json.JsonProperty("created_at")]
        public System.DateTime? CreatedAt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("updated_at")]
        public System.DateTime? UpdatedAt { get; set; }
    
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

        /// <summary>
        /// This is kept out of JSON because ToClient already carries the value.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsEnabled
        {
            get
            {
                // Null counts as enabled: a ToClient of null or true gives true, and only false
                // gives false.
                return ToClient != false;
            }

            set
            {
                // This compares against the current reading, so setting true while ToClient is
                // null changes nothing and ToClient stays null. It also stops repeated change
                // events for the same value.
                if (IsEnabled != value)
                {
                    ToClient = value;
                    // With no argument, the caller-name parameter reports IsEnabled. Changes to
                    // the role flags themselves raise no notification.
                    OnPropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public string DisabledText { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public string Name
        {
            get
            {
                // Only the two listed keys get a label. Any other key, or a null Key, returns
                // null, so callers must expect a missing name.
                switch (Key)
                {
                    case "global_notifications_enabled":
                        // Localization is resolved from the container on each read.
                        return App.Platform.Ioc.Resolver.Resolve<Localization>().Notifications.Email;
                    case "global_notifications_by_pushes_enabled":
                        return App.Platform.Ioc.Resolver.Resolve<Localization>().Notifications.AppPush;
                }

                return null;
            }
        }

        /// <summary>
        /// This defaults to true, so a setting counts as available until something sets it false.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsAvailable { get; set; } = true;
    }
}
