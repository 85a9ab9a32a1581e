/*
 * Response body after unpausing installments, carrying the package in the same Index shape as the
 * pause response.
 */
using Member.Base.Api.Models.Serialize.ClientServicePackage;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.ClientServicePackages.UnpauseInstallments
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [JsonProperty("client_service_package")]
        public Serialize.ClientServicePackage.Index ClientServicePackage { get; set; }
    }
}
