/*
 * Builds the product list request body, which combines full-text and id filters with a paging
 * window.
 */
namespace Member.Base.Api.Models.Serialize.Products.Index
{
  using Newtonsoft.Json;
  using System.Collections.Generic;

  public class Request : Brasalia.Core.Api.RequestMessage
  {
    [JsonProperty("unified_filters")]
    public UnifiedFilters UnifiedFilters { get; set; }

    [JsonProperty("limit")]
    public Limit Limit { get; set; }
  }

  public class UnifiedFilters
  {
    [JsonProperty("fulltext")]
    public string Fulltext { get; set; }

    [JsonProperty("id")]
    public List<string> Id { get; set; }
  }

  public class Limit
  {
    /// <summary>
    /// Start and Count set the paging window. For example, Start 20 and Count 10 asks for the third
    /// page of ten.
    /// </summary>
    [JsonProperty("start")]
    public int Start { get; set; }

    [JsonProperty("count")]
    public int Count { get; set; }
  }
}
