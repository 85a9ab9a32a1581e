/*
 * Maps a tag category from JSON. Its names are per-key translations, and it carries entity types,
 * a disabled flag and a logo URL.
 */
using System.Collections.Generic;
using Brasalia.Core.Api.Models.Serialize.Tag;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.TagCategory
{
    public class Lang
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("disabled")]
        public bool Disabled { get; set; }

        /// <summary>
        /// Each key maps to a Lang holding the name for that key. A key missing from the dictionary
        /// means no name is present for it.
        /// </summary>
        [JsonProperty("translations")]
        public Dictionary<string, Lang> Translations { get; set; }

        [JsonProperty("tag_category_entities")]
        public List<TagEntityType> TagCategoryEntities { get; set; }

        [JsonProperty("logo_url")]
        public string LogoUrl { get; set; }
    }
}
