/*
 * Defines a tag that is both read from JSON and stored as a SQLite row through sqlite-net with
 * SQLiteNetExtensions. Its announcement categories and announcements link through the two join
 * tables below, each row pairing a tag id with the other side's id. Its tag category comes only
 * from JSON.
 */
using Brasalia.Core.Api.Models.Serialize.AnnouncementCategory;
using Brasalia.Core.Api.Models.Serialize.TagCategory;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;

namespace Brasalia.Core.Api.Models.Serialize.Tag
{
    [Table("Tag_Index")]
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }


        // SQLite
        [PrimaryKey]
        public long LocalSqliteId
        {
            // Both accessors go straight through to Id, so the SQLite primary key always equals
            // the server id. Setting either one changes both.
            get { return Id; }
            set { Id = value; }
        }


        [JsonProperty("tag_image_url")]
        public string TagImageUrl { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Not stored in SQLite; this value exists only while the object is in memory after JSON
        /// parsing.
        /// </summary>
        [Ignore]
        [JsonProperty("tag_category")]
        public TagCategory.Index TagCategory { get; set; }

        /// <summary>
        /// CascadeOperation.All means the extension library's recursive read, insert and delete
        /// calls also walk these categories through the join table.
        /// </summary>
        [ManyToMany(typeof(TagAnnouncementCategoryJoin), CascadeOperations = CascadeOperation.All)]
        public List<AnnouncementCategory.Index> AnnouncementCategories { get; set; }

        [ManyToMany(typeof(TagAnnouncementJoin), CascadeOperations = CascadeOperation.All)]
        public List<Announcement.Index> Announcements { get; set; }
    }

    /// <summary>
    /// Join rows carry only the two foreign keys; one row per tag–category link.
    /// </summary>
    [Table("Tag_AnnouncementCategoryJoin")]
    public class TagAnnouncementCategoryJoin
    {
        [ForeignKey(typeof(AnnouncementCategory.Index))]
        public long AnnouncementCategoryId { get; set; }

        [ForeignKey(typeof(Index))]
        public long TagId { get; set; }
    }

    [Table("Tag_AnnouncementJoin")]
    public class TagAnnouncementJoin
    {
        [ForeignKey(typeof(Announcement.Index))]
        public long AnnouncementId { get; set; }

        [ForeignKey(typeof(Index))]
        public long TagId { get; set; }
    }
}
