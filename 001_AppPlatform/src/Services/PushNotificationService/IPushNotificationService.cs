/*
 * Declares push setup with an enabled flag and subscribe and unsubscribe by numeric user id.
 * Notifications become AppLinkData either one object at a time or as an awaited list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using App.Platform.Services.AppLinkService;

namespace App.Platform.Services.PushNotificationService
{
    public interface IPushNotificationService
    {
        bool Enabled { get; }

        void Initialization(bool enabled);

        void Subscribe(long userId);

        void Unsubscribe(long userId);

        Task<List<AppLinkData>> Notifications();

        AppLinkData ParseNotification(object notification);
    }
}
