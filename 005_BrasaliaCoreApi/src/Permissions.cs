/*
 * Turns the set of permission strings granted to the user into named yes/no checks. Each property
 * asks whether one exact dotted string is in All. Nothing is inferred from prefixes: holding
 * "clients.benchmarks.create" does not make CanSeeAssesmentsButton true unless
 * "clients.benchmarks" is also present. HashSet's default string comparer is ordinal, so matching
 * is case-sensitive. Assigning All replaces the whole set, and every check reads the current set
 * each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brasalia.Core.Api
{
    public class Permissions
    {
        #region CanAddClient

        public bool CanAddClient => Contains("clients.create");

        #endregion

        #region CanEditClient

        public bool CanEditClient => Contains("clients.overview.update");

        #endregion

        #region CanSeeProfile

        public bool CanSeeProfile => Contains("settings.profile");

        #endregion

        #region CanUpdateProfile

        public bool CanUpdateProfile => Contains("settings.profile.update");

        #endregion

        #region CanChangePassword

        public bool CanChangePassword => Contains("settings.profile.change_password");

        #endregion

        #region CanManagePastAppointments

        public bool CanManagePastAppointments => Contains("schedule.can_manage_past_appointments");

        #endregion

        #region CanSeeMessageButton

        public bool CanSeeMessageButton => Contains("clients.message");

        #endregion

        #region CanSeePackagesButton

        public bool CanSeePackagesButton => Contains("clients.products.service_packages");

        #endregion

        #region CanCreatePackage

        public bool CanCreatePackage => Contains("clients.products.service_packages.create");

        #endregion


        #region CanSeeAssesments

        public bool CanSeeAssesmentsButton => Contains("clients.benchmarks");

        #endregion CanSeeAssesments

        #region CanCreateAssesments

        public bool CanCreateAssesments => Contains("clients.benchmarks.create");

        #endregion CanCreateAssesments

        #region CanUpdateAssesments

        public bool CanUpdateAssesments => Contains("clients.benchmarks.update");

        #endregion CanUpdateAssesments

        #region CanSeeMyDevelopment

        public bool CanSeeMyDevelopment => Contains("my_development");

        #endregion CanSeeMyDevelopment

        #region CanSeeMyDevelopmentWorkouts

        public bool CanSeeMyDevelopmentWorkouts => Contains("my_development.workouts");

        #endregion CanSeeMyDevelopmentWorkouts

        #region CanSeeMyDevelopmentAnnouncements

        public bool CanSeeMyDevelopmentAnnouncements => Contains("my_development.announcements");

        #endregion CanSeeMyDevelopmentAnnouncements

        #region CanSeeClientsMoneyTransaction

        /// <summary>
        /// Granted by the bare string "money" alone.
        /// </summary>
        public bool CanSeeClientsMoneyTransaction => Contains("money");

        #endregion

        /// <summary>
        /// Starts empty, so every check is false until the granted strings are loaded.
        /// </summary>
        public HashSet<string> All { get; set; } = new HashSet<string>();

        /// <summary>
        /// Any exception is caught and reported as false. For example, All set to null throws on
        /// Contains, and every permission then reads false.
        /// </summary>
        private bool Contains(string id)
        {
            try
            {
                return All.Contains(id);
            }
            catch
            {
                return false;
            }
        }
    }
}
