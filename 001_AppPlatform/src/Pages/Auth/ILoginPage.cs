/*
 * Marker interface for the login page; it declares no members.
 */
namespace App.Platform.Pages.Auth
{
    public interface ILoginPage
    {
    }
}
