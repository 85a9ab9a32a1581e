/*
 * Returns one page of top-up products, with a count alongside the list.
 */
namespace Member.Base.Api.Models.Serialize.Products.Index
{
  using Member.Base.Api.Models.Serialize.TopupProduct;
  using Newtonsoft.Json;
  using System.Collections.Generic;

  public class Response : Brasalia.Core.Api.ResponseMessage
  {
    [JsonProperty("topup_products")]
    public List<TopupProduct.Index> TopupProducts { get; set; }

    [JsonProperty("count")]
    public int Count { get; set; }
  }
}
