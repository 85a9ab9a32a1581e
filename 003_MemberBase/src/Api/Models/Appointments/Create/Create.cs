/*
 * Request and response for creating an appointment. The request nests client ids, an optional
 * location, a trainer activity and recurrence settings under "appointment". The response echoes an
 * appointment object that carries only an errors array, so a caller reads failures from
 * Response.Appointment.Errors.
 */
using System;
using Brasalia.Core.Api.Models.Serialize;
using Newtonsoft.Json;
using Error = Brasalia.Core.Api.Models.Serialize.Error;

namespace Member.Base.Api.Models.Appointments.Create
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [JsonProperty("appointment")]
        public AppointmentHash Appointment { get; set; }
        
        public class AppointmentHash
        {
            [JsonProperty("client_ids")]
            public long[] ClientIds { get; set; }
            [JsonProperty("location_id")]
            public long? LocationId { get; set; }
            /// <summary>
            /// Not nullable: if the caller never sets it, 0 is sent.
            /// </summary>
            [JsonProperty("trainer_activity_id")]
            public long TrainerActivityId { get; set; }
            [JsonProperty("reccurrence_attributes")]
            public ReccurrenceAttributesHash ReccurrenceAttributes { get; set; }
        
            public class ReccurrenceAttributesHash
            {
                [JsonProperty("starts_at")]
                public DateTime StartsAt { get; set; }
                
                /// <summary>
                /// The end is nullable, unlike StartsAt, which is always sent and is
                /// DateTime.MinValue when left unset.
                /// </summary>
                [JsonProperty("ends_at")]
                public DateTime? EndsAt { get; set; }
                
                [JsonProperty("template")]
                public TemplateEnum Template { get; set; }
                
                /// <summary>
                /// Explicit values pin None to 0, the default a fresh hash gets, and Single to 1.
                /// </summary>
                public enum TemplateEnum
                {
                    [System.Runtime.Serialization.EnumMember(Value = "none")] None = 0, 
                    [System.Runtime.Serialization.EnumMember(Value = "single")] Single = 1, 
                };
            }
        }
    }

    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [JsonProperty("appointment")]
        public AppointmentHash Appointment { get; set; }
        
        public class AppointmentHash
        {
            [JsonProperty("errors")]
            public Error.Index[] Errors { get; set; }
        }
    }
}
