/*
 * Links a trainer, a location and a service under one activity id. The location model comes from
 * the core library and the service from this program's Service namespace.
 */
using Newtonsoft.Json;
using System;
using Brasalia.Core.Api.Fields;

using Cell = Member.Base.Api.Models.Serialize.Trainer;
using Cell1 = Brasalia.Core.Api.Models.Serialize.Location;
using Cell2 = Member.Base.Api.Models.Serialize.Service;

namespace Member.Base.Api.Models.Serialize.TrainerActivity
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("trainer")]
        public Trainer.Index Trainer { get; set; }
        [JsonProperty("location")]
        public Cell1.Index Location { get; set; }
        [JsonProperty("service")]
        public Cell2.Index Service { get; set; }

    }
}
