/*
 * Shows the linked client's own bookings on the shared schedule page, with a period view on top
 * and a bottom toolbar for locations and linked clients, where a change of linked client reloads
 * the content.
 */
using App.Platform.Ioc;
using Member.Base.Api.Models.Occurrences.Index;
using Member.Base.Views.BottomToolbars;
using App.Platform.Controls;
using Xamarin.Forms;
using App.Platform.Controls.Schedule;

namespace Member.Base.Pages.Schedule
{
	[Provides(typeof(MySchedulePage))]
	public class MySchedulePage : BaseSchedulePage
	{
		protected override void SetupControls()
		{
			base.SetupControls();
			Title = Localization.SchedulePage.MyScheduleTitle;
		}

        protected override void SetupLayout()
		{
			base.SetupLayout();

            if (BaseConfig.EnableRateSession)
            {
                // When session rating is enabled, the previous button always shows.
                TimetableToolbar.AlwaysShowPrevButton = true;
            }
        }

        protected override View SetupTopBar()
        {
            return PeriodView = new PeriodView();
        }

        protected override void SetupBottomBar()
		{
			// Resets the location to the null location before the toolbar with location choice is
			// built.
			RuntimeSettings.Location = RuntimeSettings.NullLocation;
			BottomToolbar = new RollersBottomToolbar()
                .WithLocations()
				.WithLinkedClients(ReloadContent);
		}

		protected override void SetupEmptyView()
		{
			base.SetupEmptyView();
			NothingToShowView.Label.Text = Localization.SchedulePage.NoBookingsAlert;
		}

		/// <summary>
		/// Keeps the base request but filters by linked client only, clearing the category,
		/// individual, activity-category, trainer and service filters.
		/// </summary>
		protected override Request PrepareRequest()
		{
			var request = base.PrepareRequest();
			request.UnifiedFilters.ClientId = RuntimeSettings.LinkedClient.Id;
			request.UnifiedFilters.ServiceCategoryId = null;
			request.UnifiedFilters.Individual = null;
			request.UnifiedFilters.ActivityCategoryId = null;
			request.UnifiedFilters.TrainerId = null;
			request.UnifiedFilters.ServiceId = null;
			return request;
		}
	}
}
