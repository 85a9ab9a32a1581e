/*
 * Body for setting the starred state of an item, given by its id, its kind and the wanted starred
 * value.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Star
{
    public class Form
    {
        /// <summary>
        /// The EnumMember values give the wire strings only when a string enum converter is in use;
        /// without one Newtonsoft writes the number. None is 0, so an unset kind becomes none, and
        /// it is the one lowercase value while the rest match their member names.
        /// </summary>
        public enum StarrableTypeEnum
        {
            [EnumMember(Value = "none")]
            None,
            [EnumMember(Value = "Workout")]
            Workout,
            [EnumMember(Value = "Announcement")]
            Announcement,
            [EnumMember(Value = "Service")]
            Service,
            [EnumMember(Value = "AnnouncementCategory")]
            AnnouncementCategory,
            [EnumMember(Value = "WorkoutCategory")]
            WorkoutCategory,
            [EnumMember(Value = "ContentProviderProduct")]
            ContentProviderProduct,
            [EnumMember(Value = "ContentProviderCategory")]
            ContentProviderCategory,
        }

        [JsonProperty("starrable_id")]
        public long StarrableId { get; set; }
        [JsonProperty("starrable_type")]
        public StarrableTypeEnum StarrableType { get; set; }
        [JsonProperty("starred")]
        public bool Starred { get; set; }
    }
}
