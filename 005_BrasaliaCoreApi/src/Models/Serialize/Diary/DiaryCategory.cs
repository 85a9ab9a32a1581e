/*
 * Names diary categories; their wire strings keep spaces and capitals, as in "Food Diary".
 */
namespace Brasalia.Core.Api.Models.Serialize.Diary
{
    using System.Runtime.Serialization;

    public enum DiaryCategory
    {
        [EnumMember(Value = "none")]
        None,

        [EnumMember(Value = "Food Diary")]
        FoodDiary,

        [EnumMember(Value = "General")]
        General,

        [EnumMember(Value = "Activity")]
        Activity,

        [EnumMember(Value = "Exercise Record")]
        ExerciseRecord,

        /// <summary>
        /// ExcerciseDiary is an alias with ExerciseRecord's value 4 and no wire string of its own.
        /// </summary>
        ExcerciseDiary = ExerciseRecord,
    }
}
