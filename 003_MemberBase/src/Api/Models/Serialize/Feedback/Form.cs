/*
 * Carries a feedback submission: the text, an optional recipient user id, an attachment and any
 * errors returned with it.
 */
#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."

namespace Member.Base.Api.Models.Serialize.Feedback
{
    using Newtonsoft = global::Newtonsoft;
        
    
    public class Form
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public long Id { get; set; }
    
        [Newtonsoft.Json.JsonProperty("send_to_user_id")]
        public long? SendToUserId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("text")]
        public string Text { get; set; }
    
        /// <summary>
        /// NullValueHandling.Include writes filename as null when no attachment is set, rather than
        /// dropping the key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("filename", NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public Brasalia.Core.Api.Fields.Attachment Filename { get; set; }
    
        [Newtonsoft.Json.JsonProperty("errors")]
        public Brasalia.Core.Api.Models.Serialize.Error.Index[] Errors { get; set; }
    }
}
