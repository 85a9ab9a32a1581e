/*
 * Names the kinds of product a purchase can hold, each tied to a snake_case wire string by its
 * EnumMember attribute.
 */
using System.Runtime.Serialization;

namespace Brasalia.Core.Api.Models.Serialize.Purchase
{
    public enum ProductTypeEnum
    {
        [EnumMember(Value = "none")]
        None,
        [EnumMember(Value = "service")]
        Service,
        [EnumMember(Value = "service_package")]
        ServicePackage,
        [EnumMember(Value = "external_product")]
        ExternalProduct,
        [EnumMember(Value = "topup_product")]
        TopUpProduct,
        /// <summary>
        /// TopupProduct equals TopUpProduct (4); numbering resumes from that value, so
        /// ContentProviderProduct is still 5 and the later members keep their numbers.
        /// </summary>
        TopupProduct = TopUpProduct,
        [EnumMember(Value = "content_provider_product")]
        ContentProviderProduct,
        [EnumMember(Value = "product")]
        Product,
        [EnumMember(Value = "bundle")]
        Bundle
    }
}
