namespace Brasalia.Core.Api.Models.Serialize.ContentProviderCategory
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Content provider category kinds. None maps to "none" so a missing or empty category still
    /// parses.
    /// </summary>
    public enum TypeEnum
    {
        [EnumMember(Value = "none")]
        None,

        [EnumMember(Value = "program")]
        Program,

        [EnumMember(Value = "video")]
        Video,

        [EnumMember(Value = "merchandise")]
        Merchandise,

        [EnumMember(Value = "workout")]
        Workout,
    }
}
