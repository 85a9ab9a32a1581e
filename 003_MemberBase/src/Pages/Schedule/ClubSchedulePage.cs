/*
 * Club schedule page titled with the current service category's member-app name, or the localized
 * club schedule title when there is none.
 */
using App.Platform.Ioc;
using Member.Base.Views.BottomToolbars;

namespace Member.Base.Pages.Schedule
{
	[Provides(typeof(ClubSchedulePage))]
	public class ClubSchedulePage : BaseSchedulePage
	{
		protected override void OnIntentSet()
		{
			base.OnIntentSet();

            Title = RuntimeSettings.CurrentServiceCategory?.NameInMemberApp ?? Localization.SchedulePage.ClubScheduleTitle;
		}
	}
}
