/*
 * Manages Firebase topic subscriptions for a user and rebuilds AppLinkData from the notifications
 * that are still shown. Subscribe and Unsubscribe act only after Initialization has enabled the
 * service and the Firebase switch is on. Notifications reads each active notification's extras
 * through ParseNotification and then stamps it with its post time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using App.Platform.Ioc;
using Firebase.Messaging;
using App.Platform.Services.PushNotificationService;
using Application = Android.App.Application;

namespace App.Platform.Droid.Services.PushNotificationService
{
    public class PushNotificationService : IPushNotificationService
    {
        public bool Enabled { get; private set; }

        public void Initialization(bool enabled)
        {
            // Initialization must run first: Enabled starts false, so until then Subscribe and
            // Unsubscribe do nothing.
            Enabled = enabled && GlobalConfig.IsFirebaseEnabled;
        }

        public void Subscribe(long userId)
        {
            try
            {
                if (Enabled)
                {
                    // Each user has its own topic, so user 42 is subscribed to "user_42". Any
                    // exception is logged and not rethrown.
                    FirebaseMessaging.Instance.SubscribeToTopic($"user_{userId}");
                }
            }
            catch (Exception e)
            {
                Resolver.Resolve<App.Platform.Providers.ILoggingServiceProvider>().Error(e);
            }
        }

        public void Unsubscribe(long userId)
        {
            try
            {
                if (Enabled)
                {
                    FirebaseMessaging.Instance.UnsubscribeFromTopic($"user_{userId}");
                }
            }
            catch (Exception e)
            {
                Resolver.Resolve<App.Platform.Providers.ILoggingServiceProvider>().Error(e);
            }
        }

        public Task<List<App.Platform.Services.AppLinkService.AppLinkData>> Notifications()
        {
            var notificationManager = NotificationManager.FromContext(Application.Context);
            var notifications = notificationManager?.GetActiveNotifications();
            var notificationsData = new List<App.Platform.Services.AppLinkService.AppLinkData>();
            if (notifications == null || notifications.Length == 0)
            {
                return Task.FromResult(notificationsData);
            }

            foreach (var notification in notifications)
            {
                // Null extras, for example from a notification built below Android O, yield an
                // AppLinkData with no link, message or ids.
                var data = ParseNotification(notification.Notification?.Extras);

                var unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // The post time always replaces whatever date ParseNotification found.
                data.Date = unixEpoch.AddMilliseconds(notification.PostTime);

                notificationsData.Add(data);
            }

            return Task.FromResult(notificationsData);
        }

        /// <summary>
        /// Accepts any object, and anything other than a Bundle yields an empty AppLinkData.
        /// </summary>
        public App.Platform.Services.AppLinkService.AppLinkData ParseNotification(object extras)
        {
            var notificationData = new App.Platform.Services.AppLinkService.AppLinkData();

            if (extras is Bundle bundle)
            {
                var link = bundle.GetString("applink");
                if (!string.IsNullOrEmpty(link) && Uri.IsWellFormedUriString(link, UriKind.Absolute))
                {
                    notificationData.Link = new Uri(link);
                }

                var sentMillis = bundle.GetString("google.sent_time");

                // The date is taken from the first source that works: the "sent_time" text written
                // by BrasaliaFirebaseService, then "google.sent_time" read as epoch milliseconds,
                // and otherwise the current UTC time.
                if (DateTime.TryParse(bundle.GetString("sent_time"),
                        CultureInfo.InvariantCulture,
                        DateTimeStyles.None,
                        out var sentTime))
                {
                    notificationData.Date = sentTime;
                }
                else if (long.TryParse(sentMillis, out var valueMillis))
                {
                    var unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    notificationData.Date = unixEpoch.AddMilliseconds(valueMillis);
                }
                else
                {
                    notificationData.Date = DateTime.UtcNow;
                }

                notificationData.Message = bundle.GetString("message");
                notificationData.CommunicationId = bundle.GetString("communication_id");
                var occurrenceId = bundle.GetString("occurrence_id");
                if (!string.IsNullOrEmpty(occurrenceId))
                {
                    // As in the receiving service, an id that cannot be parsed is stored as 0.
                    long.TryParse(occurrenceId, out var occurrence);
                    notificationData.OccurrenceId = occurrence;
                }
            }

            return notificationData;
        }
    }
}
