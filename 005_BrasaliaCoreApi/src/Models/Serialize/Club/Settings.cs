/*
 * Club-wide settings read from JSON, plus a nested WalletSettings object. Two cover-image
 * properties and the OTP interval get their values from DefaultValue attributes when the JSON
 * omits them. AcceptablePaymentCodes is computed and never serialized: it takes a fixed whitelist
 * of codes and narrows it to those listed in PaymentCodes. An empty or missing PaymentCodes list
 * leaves the whole whitelist in place.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.Club
{
    public class Settings
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("locale")]
        public string Locale { get; set; }

        /// <summary>
        /// A long, so a missing key deserializes as 0.
        /// </summary>
        [JsonProperty("booking_minutes_interval")]
        public long BookingMinutesInterval { get; set; }

        [JsonProperty("facebook_url")]
        public string FacebookUrl { get; set; }

        [JsonProperty("twitter_url")]
        public string TwitterUrl { get; set; }

        [JsonProperty("instagram_url")]
        public string InstagramUrl { get; set; }

        /// <summary>
        /// Populate fills a missing key with this placeholder name, and NullValueHandling.Ignore
        /// stops an explicit JSON null from being assigned as is.
        /// </summary>
        [DefaultValue("member_cover_image_placeholder")]
        [JsonProperty("client_default_cover_wall_url", DefaultValueHandling = DefaultValueHandling.Populate, NullValueHandling = NullValueHandling.Ignore)]
        public string ClientDefaultCoverWallUrl { get; set; }

        /// <summary>
        /// Same default handling as the client cover, with its own placeholder name.
        /// </summary>
        [DefaultValue("trainer_cover_image_placeholder")]
        [JsonProperty("trainer_default_cover_wall_url", DefaultValueHandling = DefaultValueHandling.Populate, NullValueHandling = NullValueHandling.Ignore)]
        public string TrainerDefaultCoverWallUrl { get; set; }

        [JsonProperty("strike_service_category_ids")]
        public List<string> StrikeServiceCategoryIds { get; set; }

        [JsonProperty("strike_service_ids")]
        public List<string> StrikeServiceIds { get; set; }

        [JsonProperty("other_locales")]
        public List<string> OtherLocales { get; set; }

        [JsonProperty("access_control_enabled")]
        public bool AccessControlEnabled { get; set; }

        /// <summary>
        /// Populate assigns the attribute's default whenever "otp_interval" is absent, instead of
        /// leaving the int at 0.
        /// </summary>
        [DefaultValue("60")]
        [JsonProperty("otp_interval", DefaultValueHandling = DefaultValueHandling.Populate)]
        public int OtpInterval { get; set; }

        [JsonProperty("wallet_settings")]
        public WalletSettings WalletSettings { get; set; }

        [JsonProperty("payment_codes")]
        public List<string> PaymentCodes { get; set; }

        /// <summary>
        /// Result keeps the whitelist's order. With PaymentCodes null or empty it returns all three
        /// codes; with ["5","7"] it returns ["5"]; with ["7"] it returns an empty array.
        /// </summary>
        [JsonIgnore]
        public string[] AcceptablePaymentCodes {
            get {
                return this.PaymentCodes == null || !this.PaymentCodes.Any() ? _acceptableCodes : _acceptableCodes.Where(x => this.PaymentCodes.Contains(x)).ToArray();
            }
        }

        /// <summary>
        /// An instance field initializer, so it is set during construction, before the property
        /// above can be read.
        /// </summary>
        private readonly string[] _acceptableCodes = { "3", "5", "33" };

        [JsonProperty("currency")]
        public string Currency { get; set; }

        /// <summary>
        /// Nullable, so a missing key leaves it null rather than false.
        /// </summary>
        [JsonProperty("attendees_size_required")]
        public bool? AttendeesSizeRequired { get; set; }

    }

    /// <summary>
    /// Wallet options nested inside club settings; its int fields default to 0 when their keys are
    /// absent.
    /// </summary>
    public class WalletSettings
    {
        [JsonProperty("wallet_enabled")]
        public bool WalletEnabled { get; set; }

        [JsonProperty("wallet_name")]
        public string WalletName { get; set; }

        /// <summary>
        /// Paired with the unit string below; the number alone carries no unit.
        /// </summary>
        [JsonProperty("wallet_balance_expiry_after")]
        public int WalletBalanceExpiryAfter { get; set; }

        [JsonProperty("wallet_balance_expiry_after_unit")]
        public string WalletBalanceExpiryAfterUnit { get; set; }

        [JsonProperty("wallet_minimum_activate_balance")]
        public int WalletMinimumActivateBalance { get; set; }
    }
}
