/*
 * SQLite row holding an ETag plus request and response text; Url is the primary key, so there is
 * one row per URL.
 */
using SQLite;

namespace App.Platform.Database
{
    [Table("ETagEntity")]
    public class ETagEntity
    {
        [PrimaryKey] public string Url { get; set; }

        public string Etag { get; set; }

        public string RequestBlobbed { get; set; }

        public string ResponseBlobbed { get; set; }
    }
}
