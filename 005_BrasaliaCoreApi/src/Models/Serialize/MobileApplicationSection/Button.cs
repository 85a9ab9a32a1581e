namespace Brasalia.Core.Api.Models.Serialize.MobileApplicationSection
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Side of the home page a button stands on.
    /// </summary>
    public enum Button
    {
        [EnumMember(Value = "left")]
        Left,

        [EnumMember(Value = "right")]
        Right,
    }
}
