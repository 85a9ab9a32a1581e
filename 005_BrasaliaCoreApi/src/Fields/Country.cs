/*
 * Maps the JSON fields of a country record, including its dialing code, onto typed properties.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Fields
{
	public class Country
	{
		[JsonProperty("id")]
		public long Id { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("abbr")]
		public string Abbr { get; set; }

		[JsonProperty("dialing_code")]
		public string DialingCode { get; set; }
	}
}
