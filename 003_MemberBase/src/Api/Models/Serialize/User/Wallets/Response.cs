/*
 * Reply listing wallets as Wallet Index models under the wallets key.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

using Wallet = Member.Base.Api.Models.Serialize.Wallet;

namespace Member.Base.Api.Models.Serialize.User.Wallets
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [JsonProperty("wallets")]
        public List<Wallet.Index> Wallets { get; set; }
    }
}
