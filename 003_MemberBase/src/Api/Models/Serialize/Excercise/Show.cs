#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."

namespace Member.Base.Api.Models.Serialize.Excercise
{
    using Newtonsoft = global::Newtonsoft;
        
    
    /// <summary>
    /// An excercise / exercise or movement in a programme
    /// </summary>
    public class Show
    {
        /// <summary>
        /// Id of the exercise.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public long Id { get; set; }
    
        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }
    
        /// <summary>
        /// Not nullable, so a missing kind falls back to None (0).
        /// </summary>
        [Newtonsoft.Json.JsonProperty("kind")]
        public KindEnum Kind { get; set; }
    
        /// <summary>
        /// Notes on how the move should be performed
        /// </summary>
        [Newtonsoft.Json.JsonProperty("notes")]
        public string Notes { get; set; }
    
        /// <summary>
        /// A note that would be particular to this scheduled move within the programme
        /// </summary>
        [Newtonsoft.Json.JsonProperty("note")]
        public string Note { get; set; }
    
        /// <summary>
        /// Code of the exercise as sent by the server.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("code")]
        public string Code { get; set; }
    
        /// <summary>
        /// The number of cycles for tabata
        /// </summary>
        [Newtonsoft.Json.JsonProperty("cycles")]
        public long Cycles { get; set; }

        /// <summary>
        /// Number of rounds of the prepare and cycles block, used in Duration for Tabata.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("sessions")]
        public long Sessions { get; set; }
    
        /// <summary>
        /// Number of seconds to prepare
        /// </summary>
        [Newtonsoft.Json.JsonProperty("prepare")]
        public long Prepare { get; set; }
    
        /// <summary>
        /// Number of seconds to work, this is how long the timer counts for in tabata
        /// </summary>
        [Newtonsoft.Json.JsonProperty("work")]
        public long Work { get; set; }
    
        /// <summary>
        /// Estimated kcals. Null when the server does not send a value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("kcals")]
        public long? Kcals { get; set; }
    
        /// <summary>
        /// Number of seconds to rest
        /// </summary>
        [Newtonsoft.Json.JsonProperty("rest")]
        public long Rest { get; set; }
    
        /// <summary>
        /// Thumbnail image that could be shown with the name instead of a gif
        /// </summary>
        [Newtonsoft.Json.JsonProperty("thumbnail_url")]
        public string ThumbnailUrl { get; set; }

        /// <summary>
        /// Total time as sent by the server. Duration does not use it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("total_time")]
        public long TotalTime { get; set; }

        /// <summary>
        /// Title of the programme section this move sits in.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("section_title")]
        public string SectionTitle { get; set; }

        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; }

        [Newtonsoft.Json.JsonProperty("sub_title")]
        public string SubTitle { get; set; }

        /// <summary>
        /// Video played in a loop while the move is performed.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("loop_video")]
        public VideoHash LoopVideo { get; set; }

        /// <summary>
        /// Video shown before starting the move.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("preview_video")]
        public VideoHash PreviewVideo { get; set; }
    
        /// <summary>
        /// Beep sound url for the prepare
        /// </summary>
        [Newtonsoft.Json.JsonProperty("prepare_audio_file_url")]
        public string PrepareAudioFileUrl { get; set; }
    
        /// <summary>
        /// Beep sound that could play on the start of the work
        /// </summary>
        [Newtonsoft.Json.JsonProperty("work_audio_file_url")]
        public string WorkAudioFileUrl { get; set; }
    
        /// <summary>
        /// Beep sound that could play on the start of the rest period
        /// </summary>
        [Newtonsoft.Json.JsonProperty("rest_audio_file_url")]
        public string RestAudioFileUrl { get; set; }

        /// <summary>
        /// Length in seconds, not stored by SQLite. For Tabata it is (prepare + (work + rest) ×
        /// cycles) × sessions. Example: 10, 20, 10, 8 cycles and 2 sessions give (10 + 30 × 8) × 2
        /// = 500. Every other kind uses Work alone.
        /// </summary>
        [SQLite.Ignore]
        public long Duration => Kind == KindEnum.Tabata ? (Prepare + (Work + Rest) * Cycles) * Sessions : Work;
    
        /// <summary>
        /// Wire values are case-sensitive strings, including "Sets/Reps". They only map when the
        /// serializer uses a string enum converter.
        /// </summary>
        public enum KindEnum
        {
            [System.Runtime.Serialization.EnumMember(Value = @"none")]
            None = 0,
            [System.Runtime.Serialization.EnumMember(Value = @"Tabata")]
            Tabata = 1,
            [System.Runtime.Serialization.EnumMember(Value = @"Time")]
            Time = 2,
            [System.Runtime.Serialization.EnumMember(Value = @"Sets/Reps")]
            SetsReps = 3,
        }
        
        /// <summary>
        /// Video reference with player and file links plus captions.
        /// </summary>
        public class VideoHash
        {
            [Newtonsoft.Json.JsonProperty("player_url")]
            public string PlayerUrl { get; set; }
        
            [Newtonsoft.Json.JsonProperty("file_url")]
            public string FileUrl { get; set; }
        
            [Newtonsoft.Json.JsonProperty("sub_title")]
            public string SubTitle { get; set; }
        
            [Newtonsoft.Json.JsonProperty("description")]
            public string Description { get; set; }
        
            [Newtonsoft.Json.JsonProperty("kind")]
            public string Kind { get; set; }
        
            [Newtonsoft.Json.JsonProperty("url")]
            public string Url { get; set; }
        }
    }
}
