/*
 * Stores a SQLite row keyed by workout id. TextBlob serializes the SongIds sequence into the
 * SelectedIds text column when the row is saved.
 */
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Member.Base.Models.Settings
{
    [Table("WorkoutSettings")] 
    public class WorkoutSettings
    {
        [PrimaryKey] 
        public long WorkoutId { get; set; }

        [TextBlob("SelectedIds")]
        public IEnumerable<string> SongIds { get; set; }

        public string SelectedIds { get; set; }
        
        
    }
}
