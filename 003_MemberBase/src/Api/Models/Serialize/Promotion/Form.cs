/*
 * Carries a promotion code and any errors returned for it; Index is aliased to the shared error
 * type.
 */
namespace Member.Base.Api.Models.Serialize.Promotion
{
  using Brasalia.Core.Api.Models.Serialize.Error;
  using Newtonsoft.Json;
  using System;
  using Index = Brasalia.Core.Api.Models.Serialize.Error.Index;

  public class Form
  {
    [JsonProperty("code")]
    public string Code { get; set; }

    [JsonProperty("errors")]
    public Index[] Errors { get; set; }
  }
}
