/*
 * Deserializes a service summary from JSON and derives a short label from its title, which gives
 * an abbreviation wherever the full title will not fit.
 */
namespace Member.Base.Api.Models.Serialize.Service
{
  using Newtonsoft.Json;
  using System;
  using System.Linq;

  public class Index
  {
    [JsonProperty("id")]
    public Int64 Id { get; set; }

    [JsonProperty("group_size")]
    public Int64 GroupSize { get; set; }

    [JsonProperty("duration_in_hours")]
    public Int64 DurationInHours { get; set; }

    [JsonProperty("duration_in_minutes")]
    public Int64 DurationInMinutes { get; set; }

    [JsonProperty("declaration")]
    public String Declaration { get; set; }

    [JsonProperty("logo_url")]
    public String LogoUrl { get; set; }

    [JsonProperty("service_image_url")]
    public String ServiceImageUrl { get; set; }

    [JsonProperty("video_url")]
    public String VideoUrl { get; set; }

    [JsonProperty("service_title")]
    public String ServiceTitle { get; set; }

    [JsonProperty("starred")]
    public bool Starred { get; set; }

    /// <summary>
    /// Three cases in order. With several words it takes the capitalised first letters of up to
    /// three, so "Yoga Flow Power Hour" gives "YFP". With one word it takes up to three capitals,
    /// so "HIIT" gives "HII". Otherwise it takes the first character: "yoga" gives "y" and "Yoga"
    /// gives "Y". A null or blank title gives an empty string.
    /// </summary>
    public string ShortName
    {
      get
      {
        var name = this.ServiceTitle?.Trim();
        if (String.IsNullOrEmpty(name))
        {
          return String.Empty;
        }

        // Splitting the untrimmed title is harmless because RemoveEmptyEntries drops the empty
        // pieces around extra spaces. Only spaces separate words, so tabs do not.
        var words = this.ServiceTitle.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

        if (words.Length > 1)
        {
          return new String(words.Take(3).Select(x => Char.ToUpper(x[0])).ToArray());
        }

        var capLetters = name.ToCharArray().Where(Char.IsUpper).Take(3).ToArray();
        if (capLetters.Length > 1)
        {
          return new string(capLetters);
        }

        return name[0].ToString();
      }
    }

    public string Name => ServiceTitle;
  }
}
