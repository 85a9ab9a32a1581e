/*
 * Pairs a whole-number amount with a currency code under snake_case JSON keys, and lets one Money
 * be subtracted from another.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Fields
{
    public class Money
    {
        [JsonProperty("amount")]
        public long Amount { get; set; }

        [JsonProperty("currency_code")]
        public string CurrencyCode { get; set; }

        /// <summary>
        /// The result keeps the left operand's currency: 500 minus 200 gives 300.
        /// </summary>
        public static Money operator -(Money a, Money b)
        {
            return new Money
            {
                CurrencyCode = a.CurrencyCode,
                Amount = a.Amount - b.Amount,
            };
        }
    }
}
