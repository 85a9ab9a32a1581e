/*
 * Carries a sign-up request as two JSON objects. user holds the new account's profile and contact
 * fields, and purchase holds a product type and a receipt with its type. All of these are
 * serialized under the snake_case keys in the attributes.
 */
using System;
namespace Member.Base.Api.Models.Sessions.SignUp
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("user")]
        public UserHash User { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("purchase")]
        public PurchaseHash Purchase { get; set; }

        /// <summary>
        /// Most profile fields are strings or nullable values, so each can hold null; ClubId is the
        /// one field that cannot.
        /// </summary>
        public class UserHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("name")]
            public string Name { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("email")]
            public string Email { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("password")]
            public string Password { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("sex")]
            public string Sex { get; set; }

            /// <summary>
            /// Height and Weight are strings rather than numbers, so a value such as "180" goes out
            /// as a JSON string, not as the number 180.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("height")]
            public string Height { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("weight")]
            public string Weight { get; set; }

            /// <summary>
            /// Dob is a nullable DateTime, so leaving it unset gives null instead of
            /// DateTime.MinValue.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("dob")]
            public DateTime? Dob { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("home_location_id")]
            public long? HomeLocationId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("mobile_number")]
            public string MobileNumber { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("town")]
            public string Town { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("postcode")]
            public string Postcode { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("country_id")]
            public long? CountryId { get; set; }

            /// <summary>
            /// ClubId is the only non-nullable id in UserHash: a body without club_id deserializes
            /// it as 0, and an unset value is sent as 0, not null.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("club_id")]
            public long ClubId { get; set; }
        }

        /// <summary>
        /// The three purchase fields are free strings; this model does not limit product_type or
        /// receipt_type to a fixed set of values.
        /// </summary>
        public class PurchaseHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("product_type")]
            public string ProductType { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("receipt")]
            public string Receipt { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("receipt_type")]
            public string ReceiptType { get; set; }
        }
    }
}
