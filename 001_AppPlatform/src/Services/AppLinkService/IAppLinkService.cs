/*
 * Declares entry points for app-link data: a push is received, a push or link is opened, and the
 * last link is reopened.
 */
namespace App.Platform.Services.AppLinkService
{
    public interface IAppLinkService
    {
        void ReceivePush(AppLinkData data);

        void OpenPush(AppLinkData data);

        void OpenLink(AppLinkData link);

        void OpenLastLink();
    }
}
