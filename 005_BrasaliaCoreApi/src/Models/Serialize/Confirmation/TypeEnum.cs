/*
 * Names the kinds of confirmation, each tied by its EnumMember attribute to a snake_case wire
 * string such as temporary_password.
 */
namespace Brasalia.Core.Api.Models.Serialize.Confirmation
{
    using System.Runtime.Serialization;

    public enum TypeEnum
    {
        /// <summary>
        /// None is 0, so a field that is never assigned reads as None.
        /// </summary>
        [EnumMember(Value = "none")]
        None,

        [EnumMember(Value = "club")]
        Club,

        [EnumMember(Value = "promo")]
        Promo,

        [EnumMember(Value = "temporary_password")]
        TemporaryPassword,

        [EnumMember(Value = "details")]
        Details,

        [EnumMember(Value = "use_of_cookies")]
        UseOfCookies,

        [EnumMember(Value = "terms_and_conditions")]
        TermsAndConditions,

        [EnumMember(Value = "home_location")]
        HomeLocation,
    }
}
