/*
 * Sends a confirmation to be confirmed, identified by an enum type and an optional id.
 */
using System;
using Newtonsoft.Json;
using Brasalia.Core.Api.Models.Serialize;

namespace Brasalia.Core.Api.Models.Confirmations.Confirm
{
	public partial class Request : RequestMessage
	{
		[JsonProperty("confirmation")]
		public ConfirmationHash Confirmation { get; set; }
	}

	public partial class Request
	{
		public partial class ConfirmationHash
		{
			[JsonProperty("type")]
			public Serialize.Confirmation.TypeEnum Type { get; set; }
			/// <summary>
			/// A nullable id lets a confirmation be identified by its type alone.
			/// </summary>
			[JsonProperty("id")]
			public long? Id { get; set; }
		}

	}
}
