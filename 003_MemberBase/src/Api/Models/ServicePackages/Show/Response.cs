/*
 * Wraps the full record of one service package, typed as the serializer model's Show class and
 * read from the service_package key.
 */
using Member.Base.Api.Models.Serialize.ServicePackage;
namespace Member.Base.Api.Models.ServicePackages.Show
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("service_package")]
        public Member.Base.Api.Models.Serialize.ServicePackage.Show ServicePackage { get; set; }
    }
}
