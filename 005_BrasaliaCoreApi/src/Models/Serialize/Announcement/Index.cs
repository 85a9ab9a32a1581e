/*
 * Announcement list item that serves both as a Json.NET target and as a SQLite row in the
 * Announcement_Index table. Its primary key mirrors the JSON id, so a row written after download
 * can be found again by the server id. Tags are joined through a many-to-many table, which lets
 * the SQLiteNetExtensions WithChildren calls carry tag rows along with the announcement.
 */
using System;
using System.Collections.Generic;
using Brasalia.Core.Api.Fields;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;


namespace Brasalia.Core.Api.Models.Serialize.Announcement
{
    [Table("Announcement_Index")]
    public class Index
    {
        /// <summary>
        /// Getter and setter pass straight through to Id, so both names always hold the same value;
        /// setting either one changes the key.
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

        [JsonProperty("kind")]
        public KindEnum Kind { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("media_file_url")]
        public string MediaFileUrl { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("source_url")]
        public string SourceUrl { get; set; }

        [JsonProperty("starred")]
        public bool Starred { get; set; }

        /// <summary>
        /// Nullable, so a missing or null "timestamp" stays null rather than becoming
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty("timestamp")]
        public DateTime? Timestamp { get; set; }

        /// <summary>
        /// The cascade flags take effect only through SQLiteNetExtensions' WithChildren/recursive
        /// calls; plain sqlite-net Insert or Get leave this list untouched.
        /// </summary>
        [ManyToMany(typeof(Tag.TagAnnouncementJoin), CascadeOperations = CascadeOperation.CascadeRead | CascadeOperation.CascadeInsert | CascadeOperation.CascadeDelete)]
        public List<Tag.Index> Tags { get; set; }
    }
}
