#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."

namespace Member.Base.Api.Models.Serialize.Occurrence
{
    using Newtonsoft = global::Newtonsoft;
        
    
    /// <summary>
    /// A bookable occurrence of a scheduled service, e.g. a one hour class at 9am on 1st January
    /// </summary>
    public class Index : global::Member.Base.Api.Models.Serialize.Occurrence.IOccurrence
    {
        /// <summary>
        /// The database id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public long Id { get; set; }
    
        /// <summary>
        /// Date the occurrence is at
        /// </summary>
        [Newtonsoft.Json.JsonProperty("occurs_at")]
        public System.DateTime OccursAt { get; set; }
        
        /// <summary>
        /// restricted to whole hours
        /// </summary>
        [Newtonsoft.Json.JsonProperty("duration_in_hours")]
        public long DurationInHours { get; set; }
    
        /// <summary>
        /// restricted to whole minutes that can be added to the hours
        /// </summary>
        [Newtonsoft.Json.JsonProperty("duration_in_minutes")]
        public long DurationInMinutes { get; set; }
    
        /// <summary>
        /// Name of the trainer
        /// </summary>
        [Newtonsoft.Json.JsonProperty("trainer_name")]
        public string TrainerName { get; set; }
    
        /// <summary>
        /// Top level location name, used together with SubLocationName to build Place.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("location_name")]
        public string LocationName { get; set; }
    
        /// <summary>
        /// A second layer of location from Locations, Area or room is based on booking
        /// </summary>
        [Newtonsoft.Json.JsonProperty("sub_location_name")]
        public string SubLocationName { get; set; }
    
        /// <summary>
        /// URL for the activity/class logo
        /// </summary>
        [Newtonsoft.Json.JsonProperty("service_logo_url")]
        public string ServiceLogoUrl { get; set; }
    
        /// <summary>
        /// Title of the service this occurrence was scheduled from.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("service_title")]
        public string ServiceTitle { get; set; }
    
        /// <summary>
        /// Description of the service this occurrence was scheduled from.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("service_description")]
        public string ServiceDescription { get; set; }
    
        /// <summary>
        /// Maximum number of clients this service can be booked for
        /// </summary>
        [Newtonsoft.Json.JsonProperty("service_group_size")]
        public long ServiceGroupSize { get; set; }
    
        /// <summary>
        /// Number of clients who have booked on to this occurrence and not cancelled
        /// </summary>
        [Newtonsoft.Json.JsonProperty("attended_clients_count")]
        public long AttendedClientsCount { get; set; }
    
        /// <summary>
        /// Service this occurrence has been scheduled from
        /// </summary>
        [Newtonsoft.Json.JsonProperty("service_id")]
        public long ServiceId { get; set; }
    
        /// <summary>
        /// The activity category of the booking
        /// </summary>
        [Newtonsoft.Json.JsonProperty("service_category_id")]
        public long ServiceCategoryId { get; set; }
    
        /// <summary>
        /// Position user is waiting on if they are on the wait list
        /// </summary>
        [Newtonsoft.Json.JsonProperty("position_on_waiting_list")]
        public long PositionOnWaitingList { get; set; }
    
        /// <summary>
        /// If the requesting user has joined this occurrence already
        /// </summary>
        [Newtonsoft.Json.JsonProperty("is_joined")]
        public bool IsJoined { get; set; }
    
        /// <summary>
        /// If the requesting user is waiting on this occurrence to come out of the wait list
        /// </summary>
        [Newtonsoft.Json.JsonProperty("is_waiting")]
        public bool IsWaiting { get; set; }
    
        /// <summary>
        /// A readonly occurrence is created from a booking with a recurrence chain. Edit or delete the recurrence chain first to update and delete them.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("is_readonly")]
        public bool IsReadonly { get; set; }
    
        /// <summary>
        /// A requested occurrence is created from a booking with a request. A chain cannot be readonly and requested at the same time.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("is_requested")]
        public bool IsRequested { get; set; }
    
        /// <summary>
        /// A database lock number for editing so occurrences are not edited multiple times
        /// </summary>
        [Newtonsoft.Json.JsonProperty("lock_version")]
        public long LockVersion { get; set; }
    
        /// <summary>
        /// Time before the occurrence date, it will allow users to book from until they cannot book if they
        /// aren&#39;t on the manual addition list
        /// </summary>
        [Newtonsoft.Json.JsonProperty("restrict_to_book_in_advance_time_in_hours")]
        public long? RestrictToBookInAdvanceTimeInHours { get; set; }
    
        /// <summary>
        /// Actions the requesting user can take on this occurrence. The list is null when the
        /// server omits the field.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("actions")]
        public System.Collections.Generic.List<Member.Base.Api.Models.Serialize.Occurrence.Action> Actions { get; set; }
    
        /// <summary>
        /// Returns free spaces when getting the occurrence in its shallowest form
        /// </summary>
        [System.ComponentModel.DefaultValue("false")]
        [Newtonsoft.Json.JsonProperty("show_free_spaces", DefaultValueHandling=Newtonsoft.Json.DefaultValueHandling.Populate)]
        public bool ShowFreeSpaces { get; set; } = false;
    
        /// <summary>
        /// Integer of seconds until the client is allowed to book
        /// </summary>
        [Newtonsoft.Json.JsonProperty("seconds_until_booking_open")]
        public int? SecondsUntilBookingOpen { get; set; }
    
        /// <summary>
        /// Number that helps map the client to the activity category set on their directory
        /// </summary>
        [Newtonsoft.Json.JsonProperty("activity_category_id")]
        public long ActivityCategoryId { get; set; }
    
        /// <summary>
        /// Trainer id so it can be linked to the client
        /// </summary>
        [Newtonsoft.Json.JsonProperty("trainer_id")]
        public long? TrainerId { get; set; }
    
        /// <summary>
        /// Can the client leave a rating for this class if they've attended and it's finished
        /// </summary>
        [System.ComponentModel.DefaultValue("false")]
        [Newtonsoft.Json.JsonProperty("can_be_rated", DefaultValueHandling=Newtonsoft.Json.DefaultValueHandling.Populate)]
        public bool CanBeRated { get; set; } = false;
    
        /// <summary>
        /// Has this occurrence been prompted for a different service
        /// </summary>
        [System.ComponentModel.DefaultValue("false")]
        [Newtonsoft.Json.JsonProperty("can_be_prompted", DefaultValueHandling=Newtonsoft.Json.DefaultValueHandling.Populate)]
        public bool CanBePrompted { get; set; } = false;

        /// <summary>
        /// Built from the two wire fields and not stored by SQLite. The casts to int truncate
        /// values above int range. Example: 1 hour and 30 minutes gives 01:30:00, and 0 hours with
        /// 90 minutes gives 01:30:00 as well, because TimeSpan carries the overflow.
        /// </summary>
        [SQLite.Ignore]
        public System.TimeSpan Duration => new System.TimeSpan((int) DurationInHours, (int) DurationInMinutes, 0);

        /// <summary>
        /// Display text combining the location with its sub location, and not stored by SQLite.
        /// </summary>
        [SQLite.Ignore]
        public string Place
        {
            get
            {
                // When both names are equal, only one is shown. Example: "Main" and "Studio 2"
                // give "Main (Studio 2)". A null sub location with a non-null location gives "Main
                // ()".
                return LocationName == SubLocationName ? LocationName : $"{LocationName} ({SubLocationName})";
            }
        }

        /// <summary>
        /// Compares against UtcNow, so OccursAt must be in UTC. A local or unspecified kind from
        /// deserialization shifts the result by the local offset. Not stored by SQLite.
        /// </summary>
        [SQLite.Ignore]
        public bool IsPast => OccursAt < System.DateTime.UtcNow;
    }
}
