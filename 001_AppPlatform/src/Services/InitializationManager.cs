/*
 * Starts App Center analytics and crash reporting when they are globally enabled, using
 * per-platform secrets from configuration, and attaches a logs backup to each crash report.
 */
using App.Platform.Ioc;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using App.Platform.Providers;
using System;

namespace App.Platform.Services
{
    [Provides(typeof(IInitializationManager))]
    public class InitializationManager : IInitializationManager
    {
        public virtual void ThirdPartyServices()
        {
            if (GlobalConfig.IsAppCenterEnabled)
            {
                var config = Resolver.Resolve<IConfiguration>()?.AppCenter;
                // Builds a secret string of the form ios=value;android=value. If the AppCenter
                // config is missing, both values are left empty.
                AppCenter.Start($"ios={config?.IOS};" + $"android={config?.Android}", typeof(Analytics), typeof(Crashes));

                Crashes.GetErrorAttachments = GetErrorAttachmentsCallback;
            }
        }

        private ErrorAttachmentLog[] GetErrorAttachmentsCallback(ErrorReport report)
        {
            // The file name embeds local time as day-month-year and hour-minute, so reports
            // created within the same minute share a name.
            var attachmentName = $"logs_backup_{DateTime.Now:dd-MM-yyyy_HH-mm}.txt";
            var attachmentContent = Resolver.Resolve<ILoggingServiceProvider>().GetLogsBackup();
            return new[] { ErrorAttachmentLog.AttachmentWithText(attachmentContent, attachmentName) };
        }
    }
}
