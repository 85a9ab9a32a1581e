/*
 * Describes one item attached to a stats tick: its id and a type string naming the kind of record.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Stats.Create
{
    public class DataItem
    {
        [JsonProperty("id")]
        public long? Id { get; set; }

        /// <summary>
        /// Nullable, so an unset type is sent as null rather than as None, which is value 0.
        /// </summary>
        [JsonProperty("type")]
        public TypeEnum? Type { get; set; }

        // ATTENTION: MUST USE STRING FOR API VALUES
        public enum TypeEnum
        {
            /// <summary>
            /// The EnumMember texts are used only when serialized through a string enum converter
            /// such as Newtonsoft's StringEnumConverter. Without one, the ordinal number is written
            /// instead.
            /// </summary>
            [EnumMember(Value = "none")] None,
            [EnumMember(Value = "Heritage::Workouts::Workout")] HeritageWorkoutsWorkout,
            [EnumMember(Value = "Heritage::Media::Announcement")] HeritageMediaAnnouncement,
            [EnumMember(Value = "Communication::Communication")] CommunicationCommunication,
            [EnumMember(Value = "Heritage::Clubs::ServicePackage")] HeritageClubsServicePackage,
            [EnumMember(Value = "Heritage::Products::External_product")] HeritageProductsExternalProduct,
            [EnumMember(Value = "Heritage::Clubs::Bundle")] HeritageClubsBundle,
            [EnumMember(Value = "Heritage::Products::Topup_product")] HeritageProductsTopupProduct,
        }
    }
}
