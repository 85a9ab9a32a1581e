/*
 * Maps a user as returned at sign-in: ids, club, contact and image URLs, user type, home location
 * and access pin.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.User
{
    public class Auth
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("alt_id")]
        public string AltId { get; set; }

        [JsonProperty("club_id")]
        public long ClubId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }

        [JsonProperty("cover_photo_url")]
        public string CoverPhotoUrl { get; set; }

        [JsonProperty("type")]
        public UserTypeEnum Type { get; set; }

        /// <summary>
        /// Nullable, so a missing or null value stays null. Non-nullable ids such as ClubId read as
        /// 0 in that case.
        /// </summary>
        [JsonProperty("home_location_id")]
        public long? HomeLocationId { get; set; }

        [JsonProperty("club_name")]
        public string ClubName { get; set; }

        [JsonProperty("access_pin")]
        public string AccessPin { get; set; }
    }
}
