/*
 * Response body for one directory, holding the detailed Show model under the key "directory".
 */
using Member.Base.Api.Models.Serialize.Directory;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Directories.Show
{   
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [JsonProperty("directory")]
        public Serialize.Directory.Show Directory { get; set; }
    }
}
