/*
 * Request and response for pausing installments of a client service package: the request nests a
 * start time and a duration under "pause", and the response returns the package as an index entry.
 */
using System;
using Member.Base.Api.Models.Serialize.ClientServicePackage;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.ClientServicePackages.PauseInstallments
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [JsonProperty("pause")]
        public PauseHash Pause { get; set; }

        public class PauseHash
        {
            [JsonProperty("since")]
            public DateTime Since { get; set; }

            /// <summary>
            /// Duration is a bare number whose unit is not set here; 0 is sent when unset.
            /// </summary>
            [JsonProperty("duration")]
            public long Duration { get; set; }
        }
    }
    
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [JsonProperty("client_service_package")]
        public Serialize.ClientServicePackage.Index ClientServicePackage { get; set; }
    }
}
