/*
 * Reads a star back in the same Form type and under the same key the request uses.
 */
namespace Member.Base.Api.Models.Stars.Touch
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("star")]
        public Member.Base.Api.Models.Serialize.Star.Form Star { get; set; }
    }
}
