/*
 * Detail view of an announcement, mapped from JSON and stored in its own Announcement_Show table
 * apart from the list rows. It carries the same fields as the list item apart from the timestamp
 * and tags, so a detail row has no tag relation to load.
 */
using Brasalia.Core.Api.Fields;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;


namespace Brasalia.Core.Api.Models.Serialize.Announcement
{
    [Table("Announcement_Show")]
    public class Show
    {
        /// <summary>
        /// Mirrors Id in both directions, so the table is keyed by the server id and a second save
        /// of the same announcement collides on it.
        /// </summary>
        [PrimaryKey]
        public long LocalSqliteId {
            get { return Id; }
            set { Id = value; }
        }

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("sub_title")]
        public string SubTitle { get; set; }

        [JsonProperty("thumbnail_url")]
        public string ThumbnailUrl { get; set; }

        [JsonProperty("announcement_image_url")]
        public string AnnouncementImageUrl { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("kind")]
        public KindEnum Kind { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("source_url")]
        public string SourceUrl { get; set; }

        [JsonProperty("media_file_url")]
        public string MediaFileUrl { get; set; }

        [JsonProperty("starred")]
        public bool Starred { get; set; }
    }
}
