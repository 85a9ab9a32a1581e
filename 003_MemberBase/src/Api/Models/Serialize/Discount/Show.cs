/*
 * Carries a discount's JSON fields. Every member is nullable, so a key left out of the payload
 * reads as null rather than zero or false.
 */
#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."

namespace Member.Base.Api.Models.Serialize.Discount
{
    using Newtonsoft = global::Newtonsoft;
        
    
    public class Show
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public long? Id { get; set; }
    
        [Newtonsoft.Json.JsonProperty("free_text")]
        public bool? FreeText { get; set; }
    
        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }
    
        /// <summary>
        /// AmountOff and PercentageOff are separate optional values, and nothing here checks which
        /// one is set.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("amount_off")]
        public long? AmountOff { get; set; }
    
        [Newtonsoft.Json.JsonProperty("percentage_off")]
        public long? PercentageOff { get; set; }
    }
}
