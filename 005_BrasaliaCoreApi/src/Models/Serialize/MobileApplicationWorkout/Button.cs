/*
 * Lists the workout-area entries a mobile application workout setting can name. EnumMember maps
 * each one to its lowercase wire value, for example "media_files" for MediaFiles.
 */
namespace Brasalia.Core.Api.Models.Serialize.MobileApplicationWorkout
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Workout-area entry a mobile application workout setting names.
    /// </summary>
    public enum Button
    {
        [EnumMember(Value = "announcement")]
        Announcement,

        [EnumMember(Value = "media_files")]
        MediaFiles,

        [EnumMember(Value = "new")]
        New,

        [EnumMember(Value = "plan")]
        Plan,

        [EnumMember(Value = "stopwatch")]
        Stopwatch,

        [EnumMember(Value = "workout")]
        Workout,

        [EnumMember(Value = "workouts")]
        Workouts,
    }
}
