/*
 * Maps a health-check JSON reply that reports whether each backing service is connected, and sums
 * them up in AllConnected.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api
{
    public class HealthCheckModel
    {
        [JsonProperty("rails")]
        public ConnectModel Rails { get; set; }
        [JsonProperty("redis")]
        public ConnectModel Redis { get; set; }
        [JsonProperty("mysql")]
        public ConnectModel Mysql { get; set; }
        [JsonProperty("elastic_search")]
        public object ElasticSearch { get; set; }

        /// <summary>
        /// Rails, Redis and Mysql must all be present in the JSON, or this throws. ElasticSearch
        /// only has to be a non-null value of any shape.
        /// </summary>
        public bool AllConnected => Rails.Connected && Redis.Connected && Mysql.Connected && ElasticSearch != null;

        public class ConnectModel
        {
            [JsonProperty("connected")]
            public bool Connected { get; set; }
        }
    }
}
