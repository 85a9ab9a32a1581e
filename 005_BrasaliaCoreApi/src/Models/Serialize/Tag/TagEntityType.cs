/*
 * Names the kinds of entity a tag can attach to, from workouts and media to services, trainers,
 * clients and occurrences, each with its plural snake_case wire string.
 */
namespace Brasalia.Core.Api.Models.Serialize.Tag
{
    using System.Runtime.Serialization;

    public enum TagEntityType
    {
        /// <summary>
        /// None is 0, the default, so an unset entity type reads as None rather than as a real
        /// kind.
        /// </summary>
        [EnumMember(Value = "none")]
        None,

        [EnumMember(Value = "workouts")]
        Workouts,

        [EnumMember(Value = "exercises")]
        Exercises,

        [EnumMember(Value = "media")]
        Media,

        [EnumMember(Value = "announcements")]
        Announcements,

        [EnumMember(Value = "locations")]
        Locations,

        [EnumMember(Value = "activity_categories")]
        ActivityCategories,

        [EnumMember(Value = "service_categories")]
        ServiceCategories,

        [EnumMember(Value = "services")]
        Services,

        [EnumMember(Value = "service_packages")]
        ServicePackages,

        [EnumMember(Value = "trainers")]
        Trainers,

        [EnumMember(Value = "clients")]
        Clients,

        /// <summary>
        /// Values follow declaration order, so Occurrences is 12, and inserting a member earlier
        /// would shift every later number.
        /// </summary>
        [EnumMember(Value = "occurrences")]
        Occurrences,
    }
}
