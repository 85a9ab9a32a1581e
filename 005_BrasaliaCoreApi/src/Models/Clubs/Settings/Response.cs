/*
 * Wraps the club settings object under a "settings" key in the response.
 */
using Newtonsoft.Json;
using Brasalia.Core.Api.Models.Serialize;

namespace Brasalia.Core.Api.Models.Clubs.Settings
{
	public partial class Response : ResponseMessage
	{
		[JsonProperty("settings")]
		public Serialize.Club.Settings Settings { get; set; }
	}

}
