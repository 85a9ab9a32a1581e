/*
 * Location record read from JSON and also stored in a local SQLite table named Location_Index,
 * keyed by the server id. Its nested directory object cannot be a column, so it travels through a
 * text blob column described on the Directory property.
 */
using Directory = Brasalia.Core.Api.Models.Serialize.Directory;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Brasalia.Core.Api.Models.Serialize.Location
{
    [Table("Location_Index")]
    public class Index
    {
        [PrimaryKey]
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("parent_id")]
        public long? ParentId { get; set; }

        [JsonProperty("hidden")]
        public bool Hidden { get; set; }

        [JsonProperty("region_id")]
        public long? RegionId { get; set; }

        [JsonProperty("alt_id")]
        public string AltId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("short_code")]
        public string ShortCode { get; set; }

        [JsonProperty("number")]
        public long? Number { get; set; }

        [JsonProperty("latitude")]
        public float? Latitude { get; set; }

        [JsonProperty("longitude")]
        public float? Longitude { get; set; }

        [JsonProperty("directory_is_enabled")]
        public bool DirectoryIsEnabled { get; set; }

        [JsonProperty("parent_name")]
        public string ParentName { get; set; }

        /// <summary>
        /// Sqlite can't store directories. We store them as string,
        /// and serialize/deserialize manually.
        /// </summary>
        [JsonProperty("directory")]
        [TextBlob("DirectoryBlobbed")]
        public Directory.Show Directory { get; set; }

        /// <summary>
        /// Column that holds the Directory object as text. The TextBlob attribute names this
        /// property, so renaming it means changing that string too. SQLite-Net Extensions fills and
        /// reads it only in its WithChildren operations, so a plain insert or get leaves Directory
        /// and this text out of step.
        /// </summary>
        public string DirectoryBlobbed { get; set; }
    }
}
