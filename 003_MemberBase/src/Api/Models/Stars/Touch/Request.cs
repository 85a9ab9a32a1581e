/*
 * Sends one star, typed as the serializer Star Form, under the star key.
 */
namespace Member.Base.Api.Models.Stars.Touch
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("star")]
        public Member.Base.Api.Models.Serialize.Star.Form Star { get; set; }
    }
}
