/*
 * Maps the sign-in reply: the signed-in user, their club and identity, and a list of further user
 * accounts.
 */
using Brasalia.Core.Api.Models.Serialize.Club;
using Brasalia.Core.Api.Models.Serialize.Identity;
using Brasalia.Core.Api.Models.Serialize.User;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Brasalia.Core.Api.Models.Sessions.Auth
{
    public class Response : ResponseMessage
    {
        [JsonProperty("user")]
        public Serialize.User.Auth User { get; set; }

        [JsonProperty("club")]
        public Serialize.Club.Auth Club { get; set; }

        [JsonProperty("identity")]
        public Serialize.Identity.Auth Identity { get; set; }

        /// <summary>
        /// Listed beside User; its entries share the same Auth shape.
        /// </summary>
        [JsonProperty("users")]
        public List<Serialize.User.Auth> Users { get; set; }
    }
}
