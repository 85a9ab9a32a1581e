/*
 * Holds the reply to the service package listing: summary items from the serializer model's Index
 * type under service_packages, with a separate count read from the count key.
 */
using System;
using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.ServicePackage;
namespace Member.Base.Api.Models.ServicePackages.Index
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("service_packages")]
        public List<Member.Base.Api.Models.Serialize.ServicePackage.Index> ServicePackages { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("count")]
        public long Count { get; set; }
    }
}
