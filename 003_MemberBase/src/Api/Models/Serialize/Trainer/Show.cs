/*
 * Detailed trainer profile with qualifications, bio, image, cover photo and the relationship
 * counts held in RelationshipsHash.
 */
using Newtonsoft.Json;
using System;

using Cell = Brasalia.Core.Api.Fields;
using Cell1 = Brasalia.Core.Api.Models.Serialize.Location;
using SQLite;

namespace Member.Base.Api.Models.Serialize.Trainer
{
    public class Show
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("qualifications")]
        public string Qualifications { get; set; }
        [JsonProperty("bio")]
        public string Bio { get; set; }
        [JsonProperty("image")]
        public Cell.Attachment Image { get; set; }
        /// <summary>
        /// Written as an explicit null when there is no cover photo, instead of dropping the key.
        /// </summary>
        [JsonProperty("cover_photo", NullValueHandling = NullValueHandling.Include)]
        public Cell.Attachment CoverPhoto { get; set; }
        [JsonProperty("relationships")]
        public RelationshipsHash Relationships { get; set; }

        /// <summary>
        /// Text before the first single space of Name: "Ann Lee" gives "Ann", and a name with no
        /// space is returned whole. A leading space yields an empty string, and a null Name throws.
        /// </summary>
        [Ignore]
        public string FirstName => Name.Split(' ')[0];
    }
}
