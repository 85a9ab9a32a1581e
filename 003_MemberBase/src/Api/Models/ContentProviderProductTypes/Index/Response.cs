/*
 * Response body listing content provider product types as values of the core category TypeEnum,
 * the same type the category filter accepts.
 */
using Brasalia.Core.Api.Models.Serialize;
using Newtonsoft.Json;
using ContentProviderCategory = Brasalia.Core.Api.Models.Serialize.ContentProviderCategory;

namespace Member.Base.Api.Models.ContentProviderProductTypes.Index
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [JsonProperty("product_types")]
        public ContentProviderCategory.TypeEnum[] ProductTypes { get; set; }
    }
}
