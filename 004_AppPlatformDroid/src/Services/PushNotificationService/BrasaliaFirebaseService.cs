/*
 * Receives Firebase Cloud Messaging pushes and turns each one into AppLinkData. The message, link,
 * communication id and occurrence id come from the data payload, and the body comes from the
 * notification part when there is no data. The data is handed to the app link service first and is
 * then shown as a system notification. Tapping the notification opens the activity whose type name
 * contains "MainActivity", and the same fields are passed along as extras in the string form that
 * PushNotificationService.ParseNotification reads back.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using App.Platform.Ioc;
using App.Platform.Providers;
using App.Platform.Services.AnalyticsService;
using Firebase.Messaging;
using Java.Util;
using NativeMedia;
using System.Linq;
using App.Platform.Services.AppLinkService;
using App.Platform.Services.PushNotificationService;
using Application = Android.App.Application;
using Random = System.Random;

namespace App.Platform.Droid.Services.PushNotificationService
{
    [Service(Exported = false, DirectBootAware = true), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class BrasaliaFirebaseService : FirebaseMessagingService
    {
        // Shared by the channel creation and both notification builders, so every push lands in
        // the same channel.
        private static string RemoteNotificationsChannelId = "202";

        public override void OnMessageReceived(RemoteMessage remoteMessage)
        {
            try
            {
                var notification = remoteMessage.GetNotification();

                var data = new AppLinkData();
                var message = string.Empty;

                // The data payload takes priority, and the notification body is used only when the
                // data is absent or empty.
                if (remoteMessage.Data != null && remoteMessage.Data.Count > 0)
                {
                    remoteMessage.Data.TryGetValue("message", out message);
                    remoteMessage.Data.TryGetValue("applink", out var applink);
                    remoteMessage.Data.TryGetValue("communication_id", out var communicationId);

                    // A relative or malformed link is dropped and leaves Link null rather than
                    // failing the push.
                    if (!string.IsNullOrEmpty(applink) && Uri.IsWellFormedUriString(applink, UriKind.Absolute))
                    {
                        data.Link = new Uri(applink);
                    }

                    data.CommunicationId = communicationId;
                    remoteMessage.Data.TryGetValue("occurrence_id", out var occurrenceId);
                    if (!string.IsNullOrEmpty(occurrenceId))
                    {
                        // A value that fails to parse sets the id to 0: "abc" gives OccurrenceId 0
                        // rather than null.
                        long.TryParse(occurrenceId, out var occurrence);
                        data.OccurrenceId = occurrence;
                    }
                }
                else if (notification != null)
                {
                    message = notification.Body;
                }

                data.Message = message;
                var unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // SentTime is in milliseconds since the Unix epoch, so a value of 90000 gives one
                // and a half minutes past the epoch in UTC.
                data.Date = unixEpoch.AddMilliseconds(remoteMessage.SentTime);

                Resolver.Resolve<IAppLinkService>().ReceivePush(data);

                SendNotification(GetString(Resource.String.application_name), data);
            }
            catch (Exception e)
            {
                // Any failure is only logged, and in that case no notification is shown for this
                // push.
                Resolver.Resolve<ILoggingServiceProvider>().Error(e);
            }
        }

        public override void OnNewToken(string token)
        {
        }

        private void SendNotification(string title, AppLinkData data)
        {
            // Message content on tap
            CreateNotificationChannelIfNeeded(this, RemoteNotificationsChannelId);
            PendingIntent pendingIntent = null;

            // The first exported type whose full name contains "MainActivity" is used. If there is
            // none, pendingIntent stays null and the notification opens nothing when tapped.
            var mainActivityType = Resolver.Resolve<AppDomain>().RuntimeAppAssembly.GetExportedTypes()
                .FirstOrDefault(x => x.FullName.Contains("MainActivity"));
            var parameters = new Bundle();

            if (mainActivityType != null)
            {
                var intent = new Intent(this, mainActivityType);
                intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                // The default invariant format keeps whole seconds only, and it is the form that
                // ParseNotification reads back with the invariant culture.
                parameters.PutString("sent_time",
                    data.Date.ToString(CultureInfo.InvariantCulture));
                parameters.PutString("message", data.Message);
                if (!string.IsNullOrEmpty(data.Link?.AbsoluteUri))
                {
                    // The full absolute link is stored so that ParseNotification can read it back.
                    parameters.PutString("applink", data.Link?.AbsoluteUri);
                }

                if (!string.IsNullOrEmpty(data.CommunicationId))
                {
                    parameters.PutString("communication_id", data.CommunicationId);
                }

                if (data.OccurrenceId != null)
                {
                    parameters.PutString("occurrence_id", data.OccurrenceId.ToString());
                }

                intent.PutExtras(parameters);
                // Keeping the low 28 bits of the clock gives a non-negative request code that
                // changes between pushes, so UpdateCurrent does not overwrite the extras of an
                // earlier pending intent.
                var pendingIntentId = (int)(Java.Lang.JavaSystem.CurrentTimeMillis() & 0xFFFFFFF);
                // The Immutable flag is only available from API 23 (M), so older versions use
                // UpdateCurrent alone.
                var flags = Build.VERSION.SdkInt >= BuildVersionCodes.M
                    ? PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable
                    : PendingIntentFlags.UpdateCurrent;
                pendingIntent = PendingIntent.GetActivity(this, pendingIntentId,
                    intent, flags);
            }

            var notificationManager = NotificationManager.FromContext(this);

            // The icon is looked up by name, and GetIdentifier returns 0 when the drawable is
            // missing.
            var icon = this.Resources.GetIdentifier("icon_push", "drawable", Application.Context.PackageName);

            Notification notification;
            // Only this branch copies the parameters into the notification extras, which
            // PushNotificationService.Notifications reads back later. Below Android O the compat
            // notification does not carry the applink, message or id keys.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var notificationBuilder = new Notification.Builder(this, RemoteNotificationsChannelId);
                notificationBuilder
                    .SetContentTitle(title)
                    .SetSmallIcon(icon)
                    .SetContentText(data.Message)
                    .SetAutoCancel(true)
                    .SetShowWhen(false)
                    .SetContentIntent(pendingIntent)
                    .SetExtras(parameters);

                notification = notificationBuilder.Build();
            }
            else
            {
                var notificationBuilder = new NotificationCompat.Builder(this, RemoteNotificationsChannelId);
                notificationBuilder
                    .SetContentTitle(title)
                    .SetSmallIcon(icon)
                    .SetContentText(data.Message)
                    .SetAutoCancel(true)
                    .SetShowWhen(false)
                    .SetContentIntent(pendingIntent);

                notification = notificationBuilder.Build();
            }

            // A random id from 0 to 99998 means each push normally adds a new notification instead
            // of replacing the previous one, although two ids can still collide.
            notificationManager.Notify(new Random().Next(0, 99999), notification);
        }

        // Below Android O there are no channels, so nothing is done. From O on, the channel is
        // created once with the app name and high importance, and an existing channel is left as
        // it is.
        private static void CreateNotificationChannelIfNeeded(Context context, string channelId)
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                return;
            }

            var notificationManager = NotificationManager.FromContext(context);
            var notificationChannel = notificationManager.GetNotificationChannel(channelId);
            if (notificationChannel == null)
            {
                notificationChannel = new NotificationChannel(channelId, context.GetString(Resource.String.application_name), NotificationImportance.High);
                notificationManager.CreateNotificationChannel(notificationChannel);
            }
        }
    }
}
