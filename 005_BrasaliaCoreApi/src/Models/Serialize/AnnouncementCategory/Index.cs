/*
 * Announcement category that is read from JSON and cached in the AnnouncementCategory_Index table,
 * keyed by its server id. Tags hang off a many-to-many join. Downloaded is kept out of the table,
 * so it holds a value only in memory.
 */
using System;
using System.Collections.Generic;
using Brasalia.Core.Api.Fields;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;


namespace Brasalia.Core.Api.Models.Serialize.AnnouncementCategory
{
    [Table("AnnouncementCategory_Index")]
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// Proxy of Id that serves as the SQLite key; assigning either property changes both.
        /// </summary>
        [PrimaryKey]
        public long LocalSqliteId {
            get { return Id; }
            set { Id = value; }
        }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("colour")]
        public string Colour { get; set; }

        [JsonProperty("disabled")]
        public bool Disabled { get; set; }

        [JsonProperty("is_overall_category")]
        public bool IsOverallCategory { get; set; }

        /// <summary>
        /// Stored as a plain number; nothing here sorts by it.
        /// </summary>
        [JsonProperty("priority")]
        public long Priority { get; set; }

        [JsonProperty("logo_url")]
        public string LogoUrl { get; set; }

        [JsonProperty("starred")]
        public bool Starred { get; set; }

        [JsonProperty("timestamp")]
        public DateTime? Timestamp { get; set; }

        [JsonProperty("club_id")]
        public long ClubId { get; set; }

        /// <summary>
        /// Join rows live in TagAnnouncementCategoryJoin, and reads, inserts and deletes follow
        /// this list only through SQLiteNetExtensions' cascading calls.
        /// </summary>
        [ManyToMany(typeof(Tag.TagAnnouncementCategoryJoin), CascadeOperations = CascadeOperation.CascadeRead | CascadeOperation.CascadeInsert | CascadeOperation.CascadeDelete)]
        public List<Tag.Index> Tags { get; set; }

        /// <summary>
        /// Not a column, so every row loaded from SQLite comes back with false here until code sets
        /// it.
        /// </summary>
        [Ignore]
        public bool Downloaded { get; set; }
    }
}
