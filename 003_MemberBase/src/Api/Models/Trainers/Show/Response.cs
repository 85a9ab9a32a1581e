/*
 * Wraps one trainer in full detail as the serializer model's Show type, read from the trainer key.
 */
using Member.Base.Api.Models.Serialize.Trainer;
namespace Member.Base.Api.Models.Trainers.Show
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("trainer")]
        public Member.Base.Api.Models.Serialize.Trainer.Show Trainer { get; set; }
    }
}
