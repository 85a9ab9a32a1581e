/*
 * Names the sections of the mobile app, each with its snake_case wire string, followed by aliases
 * that map page names onto those sections.
 */
namespace Brasalia.Core.Api.Models.Serialize.MobileApplicationSection
{
    using System.Runtime.Serialization;

    public enum Section
    {
        [EnumMember(Value = "none")]
        None,

        [EnumMember(Value = "timetable")]
        Timetable,

        [EnumMember(Value = "trainers")]
        Trainers,

        [EnumMember(Value = "classes")]
        Classes,

        [EnumMember(Value = "products")]
        Products,

        [EnumMember(Value = "my_development")]
        MyDevelopment,

        [EnumMember(Value = "home")]
        Home,

        [EnumMember(Value = "my_bookings")]
        MyBookings,

        [EnumMember(Value = "web")]
        Web,

        // The names the app's pages use (no EnumMember: a repeated value breaks Newtonsoft's enum parsing).
        Schedule = Timetable,
        /// <summary>
        /// Schedule through Enrollment, six aliases, all share Timetable's value 1, so each
        /// compares equal to a timetable section.
        /// </summary>
        ClubSchedule = Timetable,
        ClassTimetable = Timetable,
        Calendar = Timetable,
        Occurrence = Timetable,
        Enrollment = Timetable,
        /// <summary>
        /// Trainer and Staff both equal Trainers, which is 2.
        /// </summary>
        Trainer = Trainers,
        Staff = Trainers,
        Services = Classes,
        /// <summary>
        /// Services equals Classes (3); Packages and ServicePackages equal Products (4).
        /// </summary>
        Packages = Products,
        ServicePackages = Products,
        /// <summary>
        /// Area maps to MyDevelopment (5) and BookedClasses to MyBookings (7).
        /// </summary>
        Area = MyDevelopment,
        BookedClasses = MyBookings,
    }
}
