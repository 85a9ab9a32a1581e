/*
 * Enum of confirmation kinds that the app works with, with aliases that reuse the numbers of
 * earlier members.
 */
using Brasalia.Core.Api.Fields;
using Newtonsoft.Json;
using SQLite;


namespace Brasalia.Core.Api.Models.Serialize.Confirmation
{
    public enum ActualConfirmationTypeEnum
    {
        /// <summary>
        /// First member, value 0, so default(ActualConfirmationTypeEnum) is Invalid.
        /// </summary>
        Invalid,

        Induction,

        TermsAndConditions,

        TemporaryPassword,

        MemberPin,

        HealthCommitmentStatement,

        HomeLocation,

        ImageSlides,

        Questionnaire,

        Private,

        // The names that the app's confirmation pages use for the kinds above.
        HomeClub = HomeLocation,

        Commitment = TermsAndConditions,

        PollDCF = HealthCommitmentStatement,

        PollNotDCF = Induction,

        Pin = MemberPin,

        ImageText = ImageSlides
    }
}
