/*
 * Builds a stats tick: which feature, which operation and status, and related data items.
 * FeatureName is typed as an enum, while OperationName and Status are plain strings. Because of
 * that, OperationNameEnum's EnumMember texts are not applied when the request is serialized; the
 * caller must write the operation text itself.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Stats.Create
{
    public class Request : RequestMessage
    {
        [JsonProperty("tick")]
        public TickHash Tick { get; set; }

        public class TickHash
        {
            /// <summary>
            /// Sent as an enum, so its EnumMember text reaches the API only under a string enum
            /// converter.
            /// </summary>
            [JsonProperty("feature_name")]
            public FeatureNameEnum FeatureName { get; set; }

            [JsonProperty("operation_name")]
            public string OperationName { get; set; }

            [JsonProperty("status")]
            public string Status { get; set; }

            [JsonProperty("data_items")]
            public List<DataItem> DataItems { get; set; }

            // ATTENTION: MUST USE STRING FOR API VALUES
            public enum FeatureNameEnum
            {
                /// <summary>
                /// None is 0, the default, so a TickHash built without setting FeatureName carries
                /// None.
                /// </summary>
                [EnumMember(Value = "none")] None,
                [EnumMember(Value = "application")] Application,
                [EnumMember(Value = "workouts")] Workouts,
                [EnumMember(Value = "announcements")] Announcements,
                [EnumMember(Value = "notifications")] Notifications,
                [EnumMember(Value = "packages")] Packages,
                [EnumMember(Value = "purchases")] Purchases,
            }

            // ATTENTION: MUST USE STRING FOR API VALUES
            public enum OperationNameEnum
            {
                /// <summary>
                /// The primary members count up from None = 0. Play is 1, Open 2, Start 6, Skip 7,
                /// ExerciseEnd 8 and WorkoutEnd 9.
                /// </summary>
                [EnumMember(Value = "none")] None,
                [EnumMember(Value = "play")] Play,
                [EnumMember(Value = "open")] Open,
                [EnumMember(Value = "view")] View,
                [EnumMember(Value = "preview")] Preview,
                [EnumMember(Value = "preview_exercise")] PreviewExercise,
                [EnumMember(Value = "start")] Start,
                [EnumMember(Value = "skip")] Skip,
                [EnumMember(Value = "exercise_end")] ExerciseEnd,
                [EnumMember(Value = "workout_end")] WorkoutEnd,
                [EnumMember(Value = "play_video")] PlayVideo,
                [EnumMember(Value = "add_favorite")] AddFavorite,
                [EnumMember(Value = "receive")] Receive,
                [EnumMember(Value = "disable")] Disable,
                [EnumMember(Value = "pause")] Pause,
                [EnumMember(Value = "resume")] Resume,
                /// <summary>
                /// The purchase operations use texts such as "package_purchase", unlike the
                /// FeatureNameEnum texts such as "packages".
                /// </summary>
                [EnumMember(Value = "package_purchase")] Packages,
                [EnumMember(Value = "bundle_purchase")] Bundles,
                [EnumMember(Value = "topup_purchase")] TopUps,
                [EnumMember(Value = "pos_item_purchase")] Pos,
                [EnumMember(Value = "preview_close")] WorkoutPreviewClose,
                [EnumMember(Value = "end_video")] EndWorkoutVideo,

                // The names the app's pages track with, for the operations above.
                [EnumMember(Value = "none")] Unspecified = None,
                /// <summary>
                /// Each alias takes the number of its target and repeats the same EnumMember text.
                /// So whichever name a converter picks for a shared number, the text is the same.
                /// For example, PushNotificationOpened = Open = 2 gives "open". A value read back
                /// cannot tell aliases apart; AppOpenWorkout equals PushNotificationOpened.
                /// </summary>
                [EnumMember(Value = "open")] AppOpenWorkout = Open,
                [EnumMember(Value = "start")] AppStartWorkout = Start,
                [EnumMember(Value = "skip")] AppToNextWorkoutExercise = Skip,
                [EnumMember(Value = "preview")] WorkoutPreviewOpen = Preview,
                [EnumMember(Value = "preview_exercise")] OpenPreviewExercisesPage = PreviewExercise,
                [EnumMember(Value = "add_favorite")] WorkoutAddedToFavorites = AddFavorite,
                [EnumMember(Value = "add_favorite")] FavouriteWorkout = AddFavorite,
                [EnumMember(Value = "play_video")] StartWorkoutVideo = PlayVideo,
                [EnumMember(Value = "workout_end")] WorkoutCompleted = WorkoutEnd,
                [EnumMember(Value = "exercise_end")] WorkoutExerciseCompleted = ExerciseEnd,
                [EnumMember(Value = "receive")] PushNotificationReceived = Receive,
                [EnumMember(Value = "open")] PushNotificationOpened = Open,
                [EnumMember(Value = "disable")] PushNotificationDisabled = Disable,
            }
        }
    }
}
