/*
 * Holds a latitude and longitude pair, stored under lowercase JSON keys.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Fields
{
    public class GeoPoint
    {
        [JsonProperty("latitude")]
        public double Latitude { get; set; }

        [JsonProperty("longitude")]
        public double Longitude { get; set; }
    }
}
