/*
 * Client record that Json.NET fills from the API and that is cached in the Client_Index table.
 * Plain fields map to their own columns. Country, AllocatedTo and HashedPermissions are complex
 * types, so SQLiteNetExtensions' TextBlob attributes serialize each one into a companion string
 * property that SQLite actually stores. The two attachment fields are kept out of the table and
 * exist only in the JSON form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brasalia.Core.Api.Fields;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions;
using SQLiteNetExtensions.Attributes;

namespace Brasalia.Core.Api.Models.Serialize.Client
{
    [Table("Client_Index")]
    public class Index
    {
        /// <summary>
        /// Unlike the other cached models, the JSON id itself is the primary key, with no proxy
        /// property.
        /// </summary>
        [PrimaryKey]
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("phone_no")]
        public string PhoneNo { get; set; }

        [JsonProperty("mobile_no")]
        public string MobileNo { get; set; }

        [JsonProperty("work_no")]
        public string WorkNo { get; set; }

        [JsonProperty("sex")]
        public bool? Sex { get; set; }

        [JsonProperty("dob")]
        public string Dob { get; set; }

        [JsonProperty("town")]
        public string Town { get; set; }

        [JsonProperty("address_1")]
        public string Address1 { get; set; }

        [JsonProperty("address_2")]
        public string Address2 { get; set; }

        [JsonProperty("address_3")]
        public string Address3 { get; set; }

        [JsonProperty("disabled")]
        public bool Disabled { get; set; }

        [JsonProperty("disabled_until")]
        public DateTime? DisabledUntil { get; set; }

        [JsonProperty("disabled_description")]
        public string DisabledDescription { get; set; }

        [JsonProperty("alt_id")]
        public string AltId { get; set; }

        [JsonProperty("allocated_trainers")]
        public bool? AllocatedTrainers { get; set; }

        [JsonProperty("appointment_permission_code")]
        public string AppointmentPermissionCode { get; set; }

        [JsonProperty("disability_ids")]
        public string DisabilityIds { get; set; }

        [JsonProperty("nomical_user_id")]
        public string NomicalUserId { get; set; }

        [JsonProperty("access_pin")]
        public string AccessPin { get; set; }

        [JsonProperty("network_membership_number")]
        public string NetworkMembershipNumber { get; set; }

        [JsonProperty("deleted")]
        public string Deleted { get; set; }

        /// <summary>
        /// Non-nullable, so a missing key deserializes as 0.
        /// </summary>
        [JsonProperty("home_location_id")]
        public long HomeLocationId { get; set; }

        /// <summary>
        /// Not stored in SQLite. NullValueHandling.Include makes a null image appear as an explicit
        /// JSON null on output instead of dropping the key.
        /// </summary>
        [Ignore]
        [JsonProperty("image", NullValueHandling = NullValueHandling.Include)]
        public Fields.Attachment Image { get; set; }

        /// <summary>
        /// Same handling as Image: ignored by SQLite, written out even when null.
        /// </summary>
        [Ignore]
        [JsonProperty("cover_photo", NullValueHandling = NullValueHandling.Include)]
        public Fields.Attachment CoverPhoto { get; set; }

        /// <summary>
        /// TextBlob keeps this object out of the column list and serializes it into CountryBlobbed;
        /// it is rebuilt only when SQLiteNetExtensions' WithChildren methods read or write the row.
        /// </summary>
        [JsonProperty("country")]
        [TextBlob("CountryBlobbed")]
        public Api.Fields.Country Country { get; set; }

        [TextBlob("AllocatedToBlobbed")]
        [JsonProperty("allocated_to")]
        public List<Serialize.User.Lookup> AllocatedTo { get; set; }

        [TextBlob("HashedPermissionsBlobbed")]
        [JsonProperty("hashed_permissions")]
        public HashedPermissionsHash HashedPermissions { get; set; }

        /// <summary>
        /// Text columns that back the TextBlob properties above; their names must match the strings
        /// given in those attributes.
        /// </summary>
        public string CountryBlobbed { get; set; }
        public string AllocatedToBlobbed { get; set; }
        public string HashedPermissionsBlobbed { get; set; }

        /// <summary>
        /// Permission sets given as lists of numeric ids; each list stays null when its key is
        /// missing.
        /// </summary>
        public class HashedPermissionsHash
        {
            [JsonProperty("book_for")]
            public List<long> BookFor { get; set; }

            [JsonProperty("email_redirection_for")]
            public List<long> EmailRedirectionFor { get; set; }
        }
    }
}
