/*
 * Describes one error entry as it appears in the JSON that several response models carry in their
 * errors arrays: a raw on string, a coded type and an optional options object. Type maps each
 * snake_case error code in the JSON to an enum member through its EnumMember value. A run of alias
 * members at the end gives further names to some of those codes without adding new values. Options
 * holds payment-related strings that only some errors fill in.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.Error
{
    public class Index
    {
        /// <summary>
        /// Members without an explicit value number upward from None, which is 0, so None is also
        /// what Type holds when the JSON has no type key. The aliases at the end copy their
        /// targets' numbers. Inserting or reordering members above them moves the aliases along
        /// with their targets, but changes the integer form of every later member.
        /// </summary>
        public enum TypeEnum
        {
            [EnumMember(Value = "none")]
            None,

            [EnumMember(Value = "local_error_not_found")]
            LocalErrorNotFound,

            [EnumMember(Value = "is_incorrect")]
            IsIncorrect,

            [EnumMember(Value = "booking_allowed_in_sublocations_only")]
            BookingAllowedInSublocationsOnly,

            [EnumMember(Value = "is_not_billed")]
            IsNotBilled,

            [EnumMember(Value = "is_already_cancelled")]
            IsAlreadyCancelled,

            [EnumMember(Value = "is_already_refunded")]
            IsAlreadyRefunded,

            [EnumMember(Value = "is_earlier_then_tomorrow")]
            IsEarlierThenTomorrow,

            [EnumMember(Value = "conflicts")]
            Conflicts,

            [EnumMember(Value = "failed")]
            Failed,

            [EnumMember(Value = "taken")]
            Taken,

            [EnumMember(Value = "length")]
            Length,

            [EnumMember(Value = "confirmation")]
            Confirmation,

            [EnumMember(Value = "invalid")]
            Invalid,

            [EnumMember(Value = "presence")]
            Presence,

            [EnumMember(Value = "format")]
            Format,

            [EnumMember(Value = "duplicate")]
            Duplicate,

            [EnumMember(Value = "working_hours_violation")]
            WorkingHoursViolation,

            [EnumMember(Value = "spare_schedule_violation")]
            SpareScheduleViolation,

            [EnumMember(Value = "individual_appointment_requires_client")]
            IndividualAppointmentRequiresClient,

            [EnumMember(Value = "excess")]
            Excess,

            [EnumMember(Value = "numericality")]
            Numericality,

            [EnumMember(Value = "advance_time_restriction")]
            AdvanceTimeRestriction,

            [EnumMember(Value = "not_enough_credits")]
            NotEnoughCredits,

            [EnumMember(Value = "credits_cannot_used")]
            CreditsCannotUsed,

            [EnumMember(Value = "credits_cannot_used_trainer")]
            CreditsCannotUsedTrainer,

            [EnumMember(Value = "requires_action")]
            RequiresAction,

            [EnumMember(Value = "waiting_list_conflicts")]
            WaitingListConflicts,

            [EnumMember(Value = "booking_per_day_limit_exceeded")]
            BookingPerDayLimitExceeded,

            [EnumMember(Value = "booking_per_day_limit_exceeded_for_service_category")]
            BookingPerDayLimitExceededForServiceCategory,

            [EnumMember(Value = "booking_limit_exceeded")]
            BookingLimitExceeded,

            [EnumMember(Value = "booking_limit_exceeded_for_service_category")]
            BookingLimitExceededForServiceCategory,

            [EnumMember(Value = "location_trainers_limit_excess")]
            LocationTrainersLimitExcess,

            [EnumMember(Value = "location_clients_limit_excess")]
            LocationClientsLimitExcess,

            [EnumMember(Value = "age_restriction")]
            AgeRestriction,

            [EnumMember(Value = "strike_out")]
            StrikeOut,

            [EnumMember(Value = "spot_unavailable")]
            SpotUnavailable,

            [EnumMember(Value = "wait_list_limit")]
            WaitListLimit,

            [EnumMember(Value = "past")]
            Past,

            [EnumMember(Value = "not_supported")]
            NotSupported,

            [EnumMember(Value = "already_booked")]
            AlreadyBooked,

            [EnumMember(Value = "schedule_violated")]
            ScheduleViolated,

            [EnumMember(Value = "unknown")]
            Unknown,

            [EnumMember(Value = "no_credits_required")]
            NoCreditsRequired,

            [EnumMember(Value = "resource_size_restricted")]
            ResourceSizeRestricted,

            [EnumMember(Value = "wait_list_not_enabled")]
            WaitListNotEnabled,

            [EnumMember(Value = "lack_of_time_to_buy_service_pack")]
            LackOfTimeToBuyServicePack,

            [EnumMember(Value = "unrestricted")]
            Unrestricted,

            [EnumMember(Value = "occurrence_attendees_count_violated_min")]
            OccurrenceAttendeesCountViolatedMin,

            [EnumMember(Value = "stripe_credentials_error")]
            StripeCredentialsError,

            [EnumMember(Value = "type")]
            Type,

            // Other names for the codes above. No EnumMember here: Newtonsoft cannot parse enum
            // dictionary keys (ErrorLocalization) when two members carry the same value.
            ClientAgeLimitExcess = AgeRestriction,
            /// <summary>
            /// Each alias shares its target's numeric value, so a parsed is_already_cancelled
            /// compares equal to both IsAlreadyCancelled and AlreadyCancelled. For a value shared
            /// by two names, Enum.ToString and Enum.GetName may return either one.
            /// </summary>
            DailyBookingLimitExceeded = BookingPerDayLimitExceeded,
            DailyBookingServiceLimitExceeded = BookingPerDayLimitExceededForServiceCategory,
            FutureBookingLimitExceeded = BookingLimitExceeded,
            FutureBookingServiceLimitExceeded = BookingLimitExceededForServiceCategory,
            AlreadyCancelled = IsAlreadyCancelled,
            AlreadyRefunded = IsAlreadyRefunded,
            WaitingListLimitExceeded = WaitListLimit,
            StrikePeriodViolated = StrikeOut,
            /// <summary>
            /// NoCreditsAvailable and NotEnoughNumberOfCredits both resolve to NotEnoughCredits. A
            /// switch over this enum can hold only one case label for the three names, because a
            /// second label with the same value does not compile.
            /// </summary>
            NoCreditsAvailable = NotEnoughCredits,
            NotEnoughNumberOfCredits = NotEnoughCredits,
            NoCreditTypeValidService = CreditsCannotUsed,
            TimeFrameViolated = AdvanceTimeRestriction,
            ClassHasAlreadyStartedViolation = Past,
            /// <summary>
            /// DuplicatedBooking is the general duplicate code rather than a value of its own, so
            /// every duplicate error matches it.
            /// </summary>
            DuplicatedBooking = Duplicate
        }

        /// <summary>
        /// Extra data attached to an error, read from its options object. The keys name
        /// payment-provider values, and each property stays null when an error carries no options
        /// or omits that key.
        /// </summary>
        public class OptionsHash
        {
            [JsonProperty("stripe_account")]
            public string StripeAccount { get; set; }

            [JsonProperty("client_secret")]
            public string ClientSecret { get; set; }

            [JsonProperty("payment_intent_token")]
            public string PaymentIntentToken { get; set; }

            [JsonProperty("stripe_url")]
            public string StripeUrl { get; set; }

            [JsonProperty("setup_intent")]
            public string SetupIntent { get; set; }
        }

        /// <summary>
        /// Raw string from the JSON on key; it is neither checked nor parsed here.
        /// </summary>
        [JsonProperty("on")]
        public string On { get; set; }

        /// <summary>
        /// A code string missing from the EnumMember list above has no member to map to, so
        /// supporting a new server code means adding a member with its exact snake_case string.
        /// </summary>
        [JsonProperty("type")]
        public TypeEnum Type { get; set; }

        /// <summary>
        /// Null when the error has no options object.
        /// </summary>
        [JsonProperty("options")]
        public OptionsHash Options { get; set; }
    }
}
