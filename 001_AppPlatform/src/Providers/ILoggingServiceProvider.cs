/*
 * Logging contract for debug messages and exceptions, and for error exceptions. The caller file
 * and member names are filled in automatically at each call site by the caller-info attributes, so
 * callers leave them out. It also returns a backup of the logs, clears the logs and sets the user
 * id.
 */
using System;
using System.Runtime.CompilerServices;

namespace App.Platform.Providers
{
    public interface ILoggingServiceProvider
    {
        void Debug(string message, [CallerFilePath] string sourceFilePath = "", [CallerMemberName] string memberName = "");

        void Debug(Exception exception = null, string attachmentText = null, [CallerFilePath] string sourceFilePath = "", [CallerMemberName] string memberName = "");

        void Error(Exception exception, string attachmentText = null, [CallerFilePath] string sourceFilePath = "", [CallerMemberName] string memberName = "");

        string GetLogsBackup();

        void ClearLogs();

        void SetUserId(string userId);
    }
}
