/*
 * Reports log messages to Firebase Crashlytics as non-fatal exceptions, and does nothing while the
 * global Firebase switch is off. The main Log overload builds a Java throwable from the message,
 * the optional cause and the properties, and records it. The shorter overloads either forward to
 * it or record nothing.
 */
using App.Platform.Providers;
using App.Platform.Services.LoggingService;
using Firebase.Crashlytics;
using Java.Lang;
using System.Collections.Generic;
using Exception = System.Exception;
using ILoggingService = App.Platform.Services.LoggingService.ILoggingService;

namespace App.Platform.Droid.Services.Crashlytics
{
    public class FirebaseCrashlyticsService : ILoggingService
    {
        public LoggingLevel Level => LoggingLevel.Error;

        /// <summary>
        /// Returns null when Firebase is off and an empty string once the report has been recorded,
        /// so callers can tell the two cases apart.
        /// </summary>
        public string Log(string message, Exception exception = null, Dictionary<string, string> properties = null,
            string attachmentText = null)
        {
            if (!GlobalConfig.IsFirebaseEnabled)
            {
                return null;
            }

            // The message is recorded, with the exception argument attached as the cause when given.
            var throwable = exception != null
                ? new Throwable(message, Throwable.FromException(exception))
                : new Throwable(message);

            if (properties != null)
            {
                foreach (var (key, value) in properties)
                {
                    throwable.Data.Add(key, value);
                }
            }

            if (!string.IsNullOrEmpty(attachmentText))
            {
                // The attachment text is written to the Crashlytics log before the exception is
                // recorded, so it travels with this report.
                FirebaseCrashlytics.Instance.Log(attachmentText);
            }

            FirebaseCrashlytics.Instance.RecordException(throwable);

            return string.Empty;
        }

        public string Log(string message, Exception exception = null, string attachmentText = null)
        {
            return Log(message, exception, null, attachmentText);
        }

        /// <summary>
        /// This overload records nothing and always returns an empty string.
        /// </summary>
        public string Log(string path, string message)
        {
            return string.Empty;
        }

        public void SetUserId(string userId)
        {
            if (!GlobalConfig.IsFirebaseEnabled)
            {
                return;
            }

            FirebaseCrashlytics.Instance.SetUserId(userId);
        }
    }
}
