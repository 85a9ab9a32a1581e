/*
 * A wallet with both a float amount and a Money balance, its user id, a disabled flag and its
 * expiry data.
 */
using Newtonsoft.Json;
using System;
using Brasalia.Core.Api.Fields;

using Cell = Brasalia.Core.Api.Fields;

namespace Member.Base.Api.Models.Serialize.Wallet
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("amount")]
        public float Amount { get; set; }
        [JsonProperty("wallet_balance")]
        public Money WalletBalance { get; set; }
        [JsonProperty("user_id")]
        public long UserId { get; set; }
        [JsonProperty("disabled")]
        public bool Disabled { get; set; }
        [JsonProperty("is_amount_expirable")]
        public bool IsAmountExpirable { get; set; }
        /// <summary>
        /// Nullable, so a wallet without an expiry date deserializes to null; IsAmountExpirable is
        /// a separate flag.
        /// </summary>
        [JsonProperty("expires_at")]
        public DateTime? ExpiresAt { get; set; }
    }
}
