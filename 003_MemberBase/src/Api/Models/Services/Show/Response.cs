/*
 * Wraps one service in full detail as the serializer model's Show type, read from the service key.
 */
using Member.Base.Api.Models.Serialize.Service;
namespace Member.Base.Api.Models.Services.Show
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("service")]
        public Member.Base.Api.Models.Serialize.Service.Show Service { get; set; }
    }
}
