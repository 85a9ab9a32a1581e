/*
 * Carries a list of confirmations under the "confirmations" key in the response.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Brasalia.Core.Api.Models.Serialize;

namespace Brasalia.Core.Api.Models.Confirmations.Index
{
	public partial class Response : ResponseMessage
	{
		[JsonProperty("confirmations")]
		public List<Serialize.Confirmation.Index> Confirmations { get; set; }
	}

}
