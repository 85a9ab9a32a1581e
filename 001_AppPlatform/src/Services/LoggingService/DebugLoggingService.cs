/*
 * Builds plain-text debug log entries and returns them to the caller instead of writing them
 * anywhere. Each entry ends with a ==========LOG_LINE========== separator so that consecutive
 * entries can be told apart.
 */
using System;
using System.Collections.Generic;
using App.Platform.Exceptions;
using App.Platform.Providers;
using Newtonsoft.Json;

namespace App.Platform.Services.LoggingService
{
	public class DebugLoggingService : ILoggingService
    {
        public LoggingLevel Level => LoggingLevel.Debug;
        public string Log(string message, Exception exception = null, Dictionary<string, string> properties = null, string attachmentText = null)
		{
			var content = $"{message}";

            // The exception message and stack trace go on their own lines after the message; a
            // null exception adds nothing.
            if (exception != null)
                content += $"\n{exception.Message}\n{exception.StackTrace}";

			// Null or empty attachment text is left out entirely, label included.
			if (!string.IsNullOrEmpty(attachmentText))
                content += $"\nAttachment Text::\n{attachmentText}";

            // A leading newline and the trailing marker frame each entry, with the local time in
            // the current culture's default format.
            return $"\n[{DateTime.Now}]: {content}\n==========LOG_LINE==========";
        }

        public string Log(string message, Exception exception = null, string attachmentText = null)
        {
			return Log(message, exception, null, attachmentText);
        }

		public string Log(string path, string message)
        {
            return $"{path}\n{message}\n==========LOG_LINE==========";
        }
        public void SetUserId(string userId)
        {
           
        }
    }

	public class LogBuilder
	{
		public string Text { get; set; }
	}
}
