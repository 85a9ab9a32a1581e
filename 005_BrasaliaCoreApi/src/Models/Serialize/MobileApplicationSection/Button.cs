namespace Brasalia.Core.Api.Models.Serialize.MobileApplicationSection
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Where a button stands: a side of the home page, or the bottom tab bar (OnDemand).
    /// </summary>
    public enum Button
    {
        [EnumMember(Value = "left")]
        Left,

        [EnumMember(Value = "right")]
        Right,

        [EnumMember(Value = "on_demand")]
        OnDemand,
    }
}
