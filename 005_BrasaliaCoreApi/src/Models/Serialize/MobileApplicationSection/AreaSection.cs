namespace Brasalia.Core.Api.Models.Serialize.MobileApplicationSection
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Area a home-page button opens; values are lowercase snake_case like Section's.
    /// </summary>
    public enum AreaSection
    {
        [EnumMember(Value = "announcement")]
        Announcement,

        [EnumMember(Value = "encouragements")]
        Encouragements,

        [EnumMember(Value = "on_demand")]
        OnDemand,

        [EnumMember(Value = "stopwatch")]
        Stopwatch,

        [EnumMember(Value = "timer")]
        Timer,

        [EnumMember(Value = "training_programs")]
        TrainingPrograms,
    }
}
