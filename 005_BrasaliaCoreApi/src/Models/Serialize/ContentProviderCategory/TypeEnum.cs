/*
 * Names content provider categories with their snake_case wire strings, then adds alias members
 * that reuse those values under the names the app's pages use.
 */
namespace Brasalia.Core.Api.Models.Serialize.ContentProviderCategory
{
    using System.Runtime.Serialization;

    public enum TypeEnum
    {
        [EnumMember(Value = "none")]
        None,

        [EnumMember(Value = "program")]
        Program,

        [EnumMember(Value = "video")]
        Video,

        [EnumMember(Value = "merchandise")]
        Merchandise,

        [EnumMember(Value = "workout")]
        Workout,

        [EnumMember(Value = "wellbeing")]
        Wellbeing,

        [EnumMember(Value = "mind_and_body")]
        MindAndBody,

        [EnumMember(Value = "watch_and_workout")]
        WatchAndWorkout,

        // The names the app's pages use (no EnumMember: a repeated value breaks Newtonsoft's enum parsing).
        Program298 = Program,
        /// <summary>
        /// FitnessProgram is 1, the same as Program, so either name compares equal to a category
        /// parsed from program.
        /// </summary>
        FitnessProgram = Program,
        VideoProduct = Video,
        MerchandiseProduct = Merchandise,
        /// <summary>
        /// Fixed shares Merchandise's value 3, as does MerchandiseProduct, and WorkoutProduct
        /// shares Workout's 4.
        /// </summary>
        Fixed = Merchandise,
        WorkoutProduct = Workout,
    }
}
