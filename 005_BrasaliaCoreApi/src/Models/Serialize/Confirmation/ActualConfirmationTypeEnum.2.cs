namespace Brasalia.Core.Api.Models.Serialize.Confirmation
{
    /// <summary>
    /// Has no EnumMember values, so it is probably not read straight from server strings.
    /// </summary>
    public enum ActualConfirmationTypeEnum
    {
        None,
        Invalid,
        TermsAndConditions,
        HealthCommitmentStatement,
        Induction,
        MemberPin,
        TemporaryPassword,
        HomeLocation,
        Questionnaire,
        ImageSlides,
    }
}
