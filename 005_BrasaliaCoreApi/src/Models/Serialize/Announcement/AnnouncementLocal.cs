/*
 * Local SQLite row that records an Opened flag for each Id.
 */
using SQLite;

namespace Brasalia.Core.Api.Models.Serialize.Announcement
{
    [Table("Announcement_Local")]
    public class AnnouncementLocal
    {
        /// <summary>
        /// Id is set by the caller rather than auto-incremented, so inserting the same Id twice
        /// collides.
        /// </summary>
        [PrimaryKey]
        public long Id { get; set; }
        public bool Opened { get; set; }
    }
}
