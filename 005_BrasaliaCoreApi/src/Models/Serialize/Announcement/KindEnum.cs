/*
 * Names announcement kinds, each tied to its lowercase wire string by EnumMember; None is 0, the
 * default for an unset value.
 */
namespace Brasalia.Core.Api.Models.Serialize.Announcement
{
    using System.Runtime.Serialization;

    public enum KindEnum
    {
        [EnumMember(Value = "none")]
        None,

        [EnumMember(Value = "video")]
        Video,

        [EnumMember(Value = "pdf")]
        Pdf,

        [EnumMember(Value = "text")]
        Text,

        [EnumMember(Value = "image")]
        Image,
    }
}
