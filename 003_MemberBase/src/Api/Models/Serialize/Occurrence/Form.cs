/*
 * Maps the JSON for one scheduled class occurrence onto properties through Json.NET attributes,
 * and adds a few values computed from them for display. Booking state arrives as separate flags
 * and as optional errors and warnings arrays; AttendeesCountViolated reads Errors, so it depends
 * on the errors array having been deserialized first. Duration, Place and IsPast are worked out
 * from the stored fields on each read and are not serialized back under their own keys.
 */
namespace Member.Base.Api.Models.Serialize.Occurrence
{
  using Brasalia.Core.Api.Models.Serialize.Error;
  using Brasalia.Core.Api.Models.Serialize.Tag;
  using Newtonsoft.Json;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using ErrorIndex = Brasalia.Core.Api.Models.Serialize.Error.Index;

  public class Form : IOccurrence
  {
    [JsonProperty("id")]
    public long Id { get; set; }

    [JsonProperty("occurs_at")]
    public DateTime OccursAt { get; set; }

    [JsonProperty("duration_in_hours")]
    public Int64 DurationInHours { get; set; }

    [JsonProperty("duration_in_minutes")]
    public Int64 DurationInMinutes { get; set; }

    [JsonProperty("trainer_name")]
    public String TrainerName { get; set; }

    [JsonProperty("location_name")]
    public String LocationName { get; set; }

    [JsonProperty("sub_location_name")]
    public String SubLocationName { get; set; }

    [JsonProperty("service_logo_url")]
    public String ServiceLogoUrl { get; set; }

    [JsonProperty("service_title")]
    public String ServiceTitle { get; set; }

    [JsonProperty("service_id")]
    public Int64 ServiceId { get; set; }

    [JsonProperty("service_category_id")]
    public Int64 ServiceCategoryId { get; set; }

    [JsonProperty("service_description")]
    public String ServiceDescription { get; set; }

    [JsonProperty("service_group_size")]
    public Int64 ServiceGroupSize { get; set; }

    [JsonProperty("attended_clients_count")]
    public Int64 AttendedClientsCount { get; set; }

    [JsonProperty("restrict_to_book_in_advance_time_in_hours")]
    public Int64? RestrictToBookInAdvanceTimeInHours { get; set; }

    [JsonProperty("position_on_waiting_list")]
    public Int64 PositionOnWaitingList { get; set; }

    /// <summary>
    /// The initializer runs before deserialization, so the property stays true when the response
    /// has no "show_free_spaces" key.
    /// </summary>
    [JsonProperty("show_free_spaces")]
    public bool ShowFreeSpaces { get; set; } = true;

    [JsonProperty("is_joined")]
    public bool IsJoined { get; set; }

    [JsonProperty("is_waiting")]
    public bool IsWaiting { get; set; }

    [JsonProperty("is_readonly")]
    public bool IsReadonly { get; set; }

    [JsonProperty("is_requested")]
    public bool IsRequested { get; set; }

    /// <summary>
    /// False when the server sends no errors array.
    /// </summary>
    public bool AttendeesCountViolated => this.Errors?.Any(e => e.Type == ErrorIndex.TypeEnum.OccurrenceAttendeesCountViolatedMin) == true;

    [JsonProperty("lock_version")]
    public Int64 LockVersion { get; set; }

    [JsonProperty("with_room_map")]
    public bool WithRoomMap { get; set; }

    [JsonProperty("room_map_spot_id")]
    public Int64? RoomMapSpotId { get; set; }

    [JsonProperty("room_map_spot_number")]
    public Int64? RoomMapSpotNumber { get; set; }

    [JsonProperty("livestream_url")]
    public String LivestreamUrl { get; set; }

    [JsonProperty("livestream_origin")]
    public String LivestreamOrigin { get; set; }

    [JsonProperty("livestream_youtube_id")]
    public String LivestreamYoutubeId { get; set; }

    [JsonProperty("trainer_id")]
    public Int64? TrainerId { get; set; }

    [JsonProperty("actions")]
    public List<Action> Actions { get; set; }

    /// <summary>
    /// A missing or null "errors" key leaves this null, which makes AttendeesCountViolated false
    /// rather than throwing.
    /// </summary>
    [JsonProperty("errors")]
    public ErrorIndex[] Errors { get; set; }

    [JsonProperty("warnings")]
    public ErrorIndex[] Warnings { get; set; }

    [JsonProperty("tags")]
    public List<Brasalia.Core.Api.Models.Serialize.Tag.Index> Tags { get; set; }

    /// <summary>
    /// Null when the key is absent or null, which keeps "no value sent" apart from zero seconds.
    /// </summary>
    [JsonProperty("seconds_until_booking_open")]
    public int? SecondsUntilBookingOpen { get; set; }

    /// <summary>
    /// With DefaultValueHandling.Populate, Json.NET fills the property from the DefaultValue
    /// attribute when "can_be_rated" is missing, instead of leaving it untouched.
    /// </summary>
    [DefaultValue("false"), JsonProperty("can_be_rated", DefaultValueHandling = DefaultValueHandling.Populate)]
    public bool CanBeRated { get; set; }

    [DefaultValue("false"), JsonProperty("can_be_prompted", DefaultValueHandling = DefaultValueHandling.Populate)]
    public bool CanBePrompted { get; set; }

    /// <summary>
    /// TimeSpan normalises the minutes, so 1 hour and 90 minutes gives 2:30:00. Convert.ToInt32
    /// throws OverflowException for values outside the Int32 range.
    /// </summary>
    public TimeSpan Duration => new TimeSpan(Convert.ToInt32(this.DurationInHours), Convert.ToInt32(this.DurationInMinutes), 0);

    /// <summary>
    /// Equal names give just the location, for example "Gym". Different names give "Gym (Studio
    /// A)". The comparison is ordinal and case-sensitive, and two nulls count as equal, so the
    /// result is null.
    /// </summary>
    public string Place => this.LocationName == this.SubLocationName ? this.LocationName : $"{this.LocationName} ({this.SubLocationName})";

    /// <summary>
    /// DateTime comparison ignores Kind, so the result is correct only when OccursAt holds UTC
    /// time.
    /// </summary>
    public bool IsPast => this.OccursAt < DateTime.UtcNow;
  }
}
