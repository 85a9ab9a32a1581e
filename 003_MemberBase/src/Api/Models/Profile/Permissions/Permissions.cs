/*
 * Request and response for profile permissions. The request nests an optional user id and hashed
 * permissions. Their client section holds two lists of long ids, book_for and
 * email_redirection_for. The response returns the user in the core Profile Form shape.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Serialize.Profile;

namespace Member.Base.Api.Models.Profile.Permissions
{
    public class Request : RequestMessage
    {
        [JsonProperty("user")]
        public UserHash User { get; set; }

        public class UserHash
        {
            [JsonProperty("id")]
            public long? Id { get; set; }

            [JsonProperty("hashed_permissions")]
            public HashedPermissionsHash HashedPermissions { get; set; }

            public class HashedPermissionsHash
            {
                [JsonProperty("client")]
                public ClientHash Client { get; set; }

                public class ClientHash
                {
                    /// <summary>
                    /// Null and an empty list are distinct values for these lists in the model, so
                    /// callers should choose deliberately which to send.
                    /// </summary>
                    [JsonProperty("book_for")]
                    public List<long> BookFor { get; set; }

                    [JsonProperty("email_redirection_for")]
                    public List<long> EmailRedirectionFor { get; set; }
                }
            }
        }
    }

    public class Response : ResponseMessage
    {
        [JsonProperty("user")]
        public Form User { get; set; }
    }
}
