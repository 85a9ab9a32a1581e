namespace Member.Base.Pages.Club
{
    // Optional footer view under the content providers list, registered by an app.
    public interface IContentProvidersPageFooter
    {
    }
}
