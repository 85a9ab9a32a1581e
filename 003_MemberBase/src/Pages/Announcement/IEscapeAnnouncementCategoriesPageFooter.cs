namespace Member.Base.Pages.Announcement
{
	// Optional footer view under the announcement categories list, registered by an app.
	public interface IEscapeAnnouncementCategoriesPageFooter
	{
	}
}
