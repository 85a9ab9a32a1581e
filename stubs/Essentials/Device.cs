// Stand-in for Xamarin.Essentials (its package only throws on net10.0): the device, display, network, permissions
// and the phone's other apps (browser, launcher, share, email), fixed values and plain completions.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Fixed values here, unlike Xamarin.Essentials, which reads them from the device and gives
    /// Platform and Idiom as DevicePlatform and DeviceIdiom rather than strings.
    /// </summary>
    public static class DeviceInfo
    {
        public static string Model => "Phone";
        public static string Manufacturer => "Generic";
        public static string VersionString => "10";
        public static string Platform => "Android";
        public static string Idiom => "Phone";
    }

    public struct DisplayInfo
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public double Density { get; set; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// This is always a 1080 x 1920 screen at density 3, unlike Xamarin.Essentials, which
        /// reports the real display.
        /// </summary>
        public static DisplayInfo MainDisplayInfo => new DisplayInfo { Width = 1080, Height = 1920, Density = 3 };
    }

    public enum NetworkAccess { None, Internet }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public NetworkAccess NetworkAccess { get; set; }
    }

    public static class Connectivity
    {
        static NetworkAccess _access = NetworkAccess.Internet;

        // The phone's network switch (the phone's `network on|off` command); switching raises ConnectivityChanged.
        public static NetworkAccess NetworkAccess
        {
            get => _access;
            set => ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs { NetworkAccess = _access = value });
        }

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }

    public enum PermissionStatus { Unknown, Denied, Granted }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            /// <summary>
            /// Gives Granted at once without asking the user, unlike Xamarin.Essentials.
            /// </summary>
            public Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);
            public Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
        }

        public class CalendarRead : BasePermission { }
        public class CalendarWrite : BasePermission { }
        public class Camera : BasePermission { }
        public class Media : BasePermission { }
        public class Photos : BasePermission { }
        public class Reminders : BasePermission { }
        public class StorageRead : BasePermission { }
        public class StorageWrite : BasePermission { }
    }

    public class FeatureNotSupportedException : NotSupportedException { }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => Task.CompletedTask;
    }

    public static class Launcher
    {
        // Hands the address to the phone, which opens it in the app for it (browser, store).
        public static Task<bool> TryOpenAsync(Uri uri)
        {
            Xamarin.Forms.Device.OpenUri(uri);
            // Always gives true here, while Xamarin.Essentials returns whether the address could
            // be opened.
            return Task.FromResult(true);
        }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath) => FullPath = fullPath;
        public string FullPath { get; }
    }

    public class ShareMultipleFilesRequest
    {
        public List<ShareFile> Files { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareMultipleFilesRequest request) => Task.CompletedTask;
    }

    public class EmailMessage
    {
        public EmailMessage(string subject, string body, params string[] to)
        {
            Subject = subject;
            Body = body;
            To = new List<string>(to);
        }

        public string Subject { get; }
        public string Body { get; }
        public List<string> To { get; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message) => Task.CompletedTask;
    }
}
