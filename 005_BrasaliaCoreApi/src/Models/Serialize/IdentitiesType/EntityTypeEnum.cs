namespace Brasalia.Core.Api.Models.Serialize.IdentitiesType
{
    using System.Runtime.Serialization;

    /// <summary>
    /// What an identity type identifies the member by.
    /// </summary>
    public enum EntityTypeEnum
    {
        [EnumMember(Value = "mobile")]
        Mobile,
    }
}
