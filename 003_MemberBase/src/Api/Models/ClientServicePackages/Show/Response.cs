/*
 * Response body for one client service package, using the detailed Show model rather than the
 * Index model that the list and pause responses use.
 */
using Member.Base.Api.Models.Serialize.ClientServicePackage;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.ClientServicePackages.Show
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [JsonProperty("client_service_package")]
        public Serialize.ClientServicePackage.Show ClientServicePackage { get; set; }
    }
}
