/*
 * Short trainer record read from JSON, with the user type from the core library and a derived
 * Initials value.
 */
using Newtonsoft.Json;
using System;
using SQLite;
using System.Linq;

using Cell = Brasalia.Core.Api.Models.Serialize.User;
using Cell1 = Brasalia.Core.Api.Fields;

namespace Member.Base.Api.Models.Serialize.Trainer
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("type")]
        public Cell.UserTypeEnum Type { get; set; }
        /// <summary>
        /// NullValueHandling.Include writes a null image out as an explicit null instead of leaving
        /// the key out.
        /// </summary>
        [JsonProperty("image", NullValueHandling = NullValueHandling.Include)]
        public Cell1.Attachment Image { get; set; }

        /// <summary>
        /// First character of each space-separated word in Name, with empty words skipped: "Ann
        /// Lee" gives "AL". Marked Ignore so SQLite does not store it; a null Name throws.
        /// </summary>
        [Ignore]
        public string Initials => string.Concat(Name.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x[0]));
    }
}
