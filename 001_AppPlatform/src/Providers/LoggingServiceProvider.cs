/*
 * Passes log calls on to the injected logging services whose Level equals the call's level,
 * prefixing each message with the source file name and member name. At construction it moves the
 * previous session's cache log file into a backup file. Later, GetLogsBackup reads that backup and
 * removes it. The file steps in BackupLogs, WriteToLogs and GetLogsBackup share one lock object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using App.Platform.Services.LoggingService;
using App.Platform.Exceptions;

namespace App.Platform.Providers
{
    public class LoggingServiceProvider : ILoggingServiceProvider
    {
        readonly IEnumerable<ILoggingService> _loggers;
        /// <summary>
        /// Shared by the file operations on the two log paths so that a copy, append or read does
        /// not overlap another.
        /// </summary>
        readonly object _locker = new object();

        string LogsFilePath { get; }
        string LogsBackupFilePath { get; }

        public LoggingServiceProvider(IEnumerable<ILoggingService> loggers)
        {
            LogsFilePath = Path.Combine(FileSystem.CacheDirectory, "logs.txt");
            LogsBackupFilePath = Path.Combine(FileSystem.CacheDirectory, "logs_backup.txt");

            _loggers = loggers;

            BackupLogs();
        }

        /// <summary>
        /// After this runs, logs.txt no longer exists, so the new session starts with an empty log.
        /// The last session's text survives only in logs_backup.txt, which is overwritten.
        /// </summary>
        void BackupLogs()
        {
            lock (_locker)
            {
                if (File.Exists(LogsFilePath))
                {
                    File.Delete(LogsBackupFilePath);
                    File.Copy(LogsFilePath, LogsBackupFilePath, true);
                    File.Delete(LogsFilePath);
                }
            }
        }

        public void Debug(string message, string sourceFilePath = "", string memberName = "")
        {
            Log(message, LoggingLevel.Debug, null, null, sourceFilePath, memberName);
        }

        public void Debug(Exception exception = null, string attachmentText = null, string sourceFilePath = "", string memberName = "")
        {
            Log(null, LoggingLevel.Debug, exception, attachmentText, sourceFilePath, memberName);
        }

        /// <summary>
        /// With attachmentText "x", the attachment string becomes "\nATTACHMENTS:\nx". A
        /// BaseException then adds its own attachment string on a further line.
        /// </summary>
        public void Error(Exception exception, string attachmentText = null, [CallerFilePath] string sourceFilePath = "", [CallerMemberName] string memberName = "")
        {
            var fullString = $"\nATTACHMENTS:\n{attachmentText}";
            if (exception is BaseException baseException)
            {
                fullString += $"\n{baseException.GetAttachmentString()}";
            }

            Log(null, LoggingLevel.Error, exception, fullString, sourceFilePath, memberName);
        }

        /// <summary>
        /// Callers pass every argument explicitly, so the Caller attributes here never fill
        /// anything in. Example: sourceFilePath "/src/Foo.cs", memberName "Bar" and message null
        /// give "Foo.cs::Bar::". Loggers with any other Level receive nothing.
        /// </summary>
        void Log(string message, LoggingLevel level, Exception exception, string attachmentText, [CallerFilePath] string sourceFilePath = "", [CallerMemberName] string memberName = "")
        {
            message = $"{Path.GetFileName(sourceFilePath)}::{memberName}::{message}";

            foreach (var logger in _loggers.Where(x => x.Level == level))
            {
                logger.Log(message, exception, attachmentText);
            }
        }

        void WriteToLogs(string content)
        {
            try
            {
                lock (_locker)
                {
                    File.AppendAllText(LogsFilePath, content);
                }
            }
            catch (IOException ex)
            {
                Error(ex);
            }
        }

        /// <summary>
        /// The backup is deleted right after it is read, so each backup is returned once. It
        /// returns an empty string when there is no backup or when reading fails with an
        /// IOException, which is logged.
        /// </summary>
        public string GetLogsBackup()
        {
            var logs = string.Empty;

            try
            {
                lock (_locker)
                {
                    if (File.Exists(LogsBackupFilePath))
                    {
                        logs = File.ReadAllText(LogsBackupFilePath);
                        File.Delete(LogsBackupFilePath);
                    }
                }
            }
            catch (IOException ex)
            {
                Error(ex);
            }

            return logs;
        }

        public void ClearLogs()
        {
            if (File.Exists(LogsFilePath))
            {
                File.Delete(LogsFilePath);
            }

            if (File.Exists(LogsBackupFilePath))
            {
                File.Delete(LogsBackupFilePath);
            }
        }

        /// <summary>
        /// Only the Error-level loggers get the user id; Debug-level loggers are left unchanged.
        /// </summary>
        public void SetUserId(string userId)
        {
            foreach (var logger in _loggers.Where(x => x.Level == LoggingLevel.Error))
            {
                logger.SetUserId(userId);
            }
        }

    }
}
