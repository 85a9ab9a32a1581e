/*
 * Confirmation step read from JSON. The server describes a step with two fields, a general Type
 * and an optional numbered ConfirmationType. ActualConfirmationType merges them into one
 * ActualConfirmationTypeEnum value. The mapping decides which confirmation page handles the step.
 */
using System;
using System.Runtime.Serialization;
using Brasalia.Core.Api.Fields;
using Newtonsoft.Json;
using SQLite;


namespace Brasalia.Core.Api.Models.Serialize.Confirmation
{
    public class Index
    {
        [JsonProperty("id")]
        public long? Id { get; set; }

        /// <summary>
        /// TypeEnum comes from the Fields namespace; only three of its values are tested below.
        /// </summary>
        [JsonProperty("type")]
        public TypeEnum Type { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("access_pin")]
        public string AccessPin { get; set; }

        [JsonProperty("norm_set")]
        public Serialize.NormSet.Show NormSet { get; set; }

        /// <summary>
        /// When this enum is handled as a string, each member reads and writes as the digit in its
        /// EnumMember value, which matches its position from 0 to 4.
        /// </summary>
        public enum ConfirmationTypeEnum
        {
            [EnumMember(Value = "0")]
            Induction,

            [EnumMember(Value = "1")]
            MemberPin,

            [EnumMember(Value = "2")]
            HealthCommitmentStatement,

            [EnumMember(Value = "3")]
            Questionnaire,

            [EnumMember(Value = "4")]
            ImageSlides
        }

        /// <summary>
        /// Nullable, so steps that send no "confirmation_type" skip the first mapping stage.
        /// </summary>
        [JsonProperty("confirmation_type")]
        public ConfirmationTypeEnum? ConfirmationType { get; set; }

        [JsonProperty("image_urls")]
        public string[] ImageUrls { get; set; }

        /// <summary>
        /// Not a SQLite column. Mapping runs in two stages: ConfirmationType chooses a value first,
        /// then three Type values override it. For example, ConfirmationType MemberPin with Type
        /// HomeLocation gives HomeLocation, MemberPin with another Type gives MemberPin, and a null
        /// ConfirmationType with another Type gives Invalid.
        /// </summary>
        [Ignore]
        public ActualConfirmationTypeEnum ActualConfirmationType
        {
            get
            {
                var result = ActualConfirmationTypeEnum.Invalid;

                if (ConfirmationType.HasValue)
                {
                    switch (ConfirmationType.Value)
                    {
                        case ConfirmationTypeEnum.HealthCommitmentStatement:
                            result = ActualConfirmationTypeEnum.HealthCommitmentStatement;
                            break;

                        case ConfirmationTypeEnum.Induction:
                            result = ActualConfirmationTypeEnum.Induction;
                            break;

                        case ConfirmationTypeEnum.MemberPin:
                            result = ActualConfirmationTypeEnum.MemberPin;
                            break;

                        case ConfirmationTypeEnum.ImageSlides:
                            result = ActualConfirmationTypeEnum.ImageSlides;
                            break;

                        case ConfirmationTypeEnum.Questionnaire:
                            result = ActualConfirmationTypeEnum.Questionnaire;
                            break;

                        default:
                            result = ActualConfirmationTypeEnum.Invalid;
                            break;
                    }
                }

                // Runs after the first switch, so for these three Type values the type wins over
                // any ConfirmationType; other Type values keep the earlier result.
                switch (this.Type)
                {
                    case TypeEnum.TermsAndConditions:
                        result = ActualConfirmationTypeEnum.TermsAndConditions;
                        break;

                    case TypeEnum.TemporaryPassword:
                        result = ActualConfirmationTypeEnum.TemporaryPassword;
                        break;

                    case TypeEnum.HomeLocation:
                        result = ActualConfirmationTypeEnum.HomeLocation;
                        break;
                }

                return result;
            }
        }
    }
}
