/*
 * Wraps a single top-up product returned by the show call.
 */
namespace Member.Base.Api.Models.Serialize.Products.Show
{
  using Newtonsoft.Json;

  public class Response : Brasalia.Core.Api.ResponseMessage
  {
    [JsonProperty("topup_product")]
    public TopupProduct.Index TopupProduct { get; set; }
  }
}
