/*
 * Reports errors to App Center Crashes with an optional text attachment and sets the App Center
 * user id. Its Log methods send data to the service rather than building text, so they hand back
 * an empty string.
 */
using System;
using System.Collections.Generic;
using App.Platform.Exceptions;
using App.Platform.Providers;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;

namespace App.Platform.Services.LoggingService
{
	public class AppCenterLoggingService : ILoggingService
	{
        public LoggingLevel Level => LoggingLevel.Error;
        public string Log(string message, Exception exception = null, Dictionary<string, string> properties = null, string attachmentText = null)
		{
			// With no exception given, the message is wrapped in a BaseException, so TrackError
			// always receives an exception to report.
			exception = exception ?? new BaseException(message);

			// The attachment file name carries the local time down to the minute, so calls made
			// within the same minute share the same name.
			var log = $"logs_{DateTime.Now:dd-MM-yyyy_HH-mm}.txt";
			var attachment = Microsoft.AppCenter.Crashes.ErrorAttachmentLog.AttachmentWithText(attachmentText, log);

            Crashes.TrackError(exception, properties, new[] { attachment });
			return string.Empty;
		}

        public string Log(string message, Exception exception, string attachmentText)
        {
			return Log(message, exception, null, attachmentText);
		}

		public string Log(string path, string message)
        {
			return string.Empty;
		}
        public void SetUserId(string userId)
        {
            AppCenter.SetUserId(userId);
        }
    }
}
