/*
 * Exposes the current LoggingLevel, a user id setter and three Log overloads that each return a
 * string.
 */
using System;
using System.Collections.Generic;
using App.Platform.Providers;

namespace App.Platform.Services.LoggingService
{
    public interface ILoggingService
    {
        LoggingLevel Level { get; }

        string Log(string message, Exception exception = null, Dictionary<string, string> properties = null, string attachmentText = null);

        string Log(string message, Exception exception = null, string attachmentText = null);

        /// <summary>
        /// A call with two string arguments binds here, because a string cannot fill the Exception
        /// parameter of the other overloads.
        /// </summary>
        string Log(string path, string message);

        void SetUserId(string userId);
    }
}
