namespace Member.Base.Pages.Announcement
{
	// Optional footer view under an announcement category, registered by an app.
	public interface IEscapeAnnouncementCategoryPageFooter
	{
	}
}
