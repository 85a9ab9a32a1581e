/*
 * Carries the service colors returned by the API as a list under colors, with a separate numeric
 * count read from the count key.
 */
using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.Service;
namespace Member.Base.Api.Models.Services.Colors
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("colors")]
        public List<Color> Colors { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("count")]
        public long Count { get; set; }
    }
}
