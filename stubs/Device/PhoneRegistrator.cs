// Phone stand-in for 004's DependencyRegistrator and its [Provides] classes (push, browser, Firebase, device, files,
// alert, sound and music...): plain stand-ins that let the app's code run. Registered explicitly: this assembly is not scanned.
using System.Net;
using App.Platform.Ioc;
using App.Platform.Media.Audio;
using App.Platform.Providers;
using App.Platform.Services;
using App.Platform.Services.AnalyticsService;
using App.Platform.Services.AppLinkService;
using App.Platform.Services.LoggingService;
using App.Platform.Services.PushNotificationService;
using App.Platform.Utils;
using Xamarin.Forms;

namespace Phone
{
    public class PhoneRegistrator : IDependencyRegistrator
    {
        readonly string _folder;

        public PhoneRegistrator(string folder) => _folder = folder;

        public void RegisterTypes(IDependencyContainer container)
        {
            container.RegisterCollection<IAnalyticsService, PhoneAnalytics>();
            container.RegisterCollection<ILoggingService, PhoneCrashReports>();
            container.RegisterSingle<IPushNotificationService, PhonePush>();
            container.RegisterSingle<IBrowserService, PhoneBrowser>();
            container.RegisterSingle<ISecureService, PhoneSecure>();
            container.Register<ICookieManager>(new PhoneCookieManager());
            container.Register<IExtendedAlert, PhoneAlert>();
            container.Register<IDevice, PhoneDevice>();
            container.RegisterSingle<IFileUtils>(new PhoneFiles(_folder));
            container.RegisterSingle<App.Platform.PRIBEVIO.BackgroundImageProperty, PhoneBackgroundImage>();
            container.Register<IInitializationManager, InitializationManager>();
            container.Register<IAudioLibrary, PhoneAudioLibrary>();
            container.RegisterSingle<IMusicPlayer, PhoneMusicPlayer>();
            container.RegisterSingle<ISoundPlayer, PhoneSoundPlayer>();
            // The phone's setting for the club's server; without it the app's own Configuration.json decides.
            var server = Environment.GetEnvironmentVariable("PHONE_SERVER");
            if (!string.IsNullOrEmpty(server))
                container.RegisterSingle<IConfiguration>(() => new Configuration { BaseUrl = server, StripeApiBase = server });
        }
    }

    // Firebase analytics: events go nowhere.
    public class PhoneAnalytics : IAnalyticsService
    {
        public void TrackEvent(string name, IDictionary<string, string> data = null)
        {
        }
    }

    // Firebase crash reports: written to standard error.
    public class PhoneCrashReports : ILoggingService
    {
        public LoggingLevel Level => LoggingLevel.Error;

        public string Log(string message, Exception exception = null, Dictionary<string, string> properties = null, string attachmentText = null)
        {
            Console.Error.WriteLine($"crash report: {message} {exception}".TrimEnd());
            return string.Empty;
        }

        public string Log(string message, Exception exception = null, string attachmentText = null) => Log(message, exception, null, attachmentText);

        public string Log(string path, string message) => string.Empty;

        public void SetUserId(string userId)
        {
        }
    }

    // No push messages reach this phone: nothing is subscribed and none are shown; the `push` command opens one.
    public class PhonePush : IPushNotificationService
    {
        public bool Enabled { get; private set; }

        public void Initialization(bool enabled) => Enabled = enabled && App.Platform.GlobalConfig.IsFirebaseEnabled;

        public void Subscribe(long userId)
        {
        }

        public void Unsubscribe(long userId)
        {
        }

        public Task<List<AppLinkData>> Notifications() => Task.FromResult(new List<AppLinkData>());

        // An opened notification's data (JSON of Firebase's keys), read as 004's ParseNotification reads its bundle.
        public AppLinkData ParseNotification(object notification)
        {
            var d = Newtonsoft.Json.Linq.JObject.Parse((string)notification);
            return new AppLinkData
            {
                Link = Uri.TryCreate((string)d["applink"], UriKind.Absolute, out var link) ? link : null,
                Message = (string)d["message"], CommunicationId = (string)d["communication_id"], OccurrenceId = (long?)d["occurrence_id"], Date = DateTime.UtcNow
            };
        }
    }

    public class PhoneBrowser : IBrowserService
    {
        public void CloseBrowser()
        {
        }

        public Task OpenStoreProduct(string identifier) => Task.FromResult(false);
    }

    public class PhoneSecure : ISecureService
    {
        public void ProtectScreenSharing(VisualElement element = null)
        {
        }

        public void DisableProtection()
        {
        }
    }

    // The web view gets exactly the container's cookies for the address.
    public class PhoneCookieManager : ICookieManager
    {
        public void UpdateCookies(object view, Uri uri, CookieContainer cookies)
        {
            var copy = new CookieContainer();
            foreach (Cookie cookie in cookies.GetCookies(uri))
                copy.Add(cookie);
            ((WebView)view).Cookies = copy;
        }
    }

    // A three-button alert: the current page's action sheet, which the screen prints and `tap` answers with the button's text.
    public class PhoneAlert : IExtendedAlert
    {
        public Task<string> DisplayAlert(string title, string text, string button0, string button1, string button2) =>
            Xamarin.Forms.Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayActionSheet($"{title} / {text}", null, null, button0, button1, button2));
    }

    public class PhoneDevice : IDevice
    {
        public bool IsSimulator() => false;

        public string Language => System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;

        public Thickness SafeArea => new Thickness();

        public float FontSizeFactor => 1f;
    }

    // Files in the phone's folder: "files" is the app's private files folder (as FileSystem.AppDataDirectory).
    public class PhoneFiles : IFileUtils
    {
        public PhoneFiles(string folder)
        {
            CachePath = Path.Combine(folder, "files");
            Directory.CreateDirectory(CachePath);
        }

        public string CachePath { get; }

        public Stream ReadFileAsStream(string path) => new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);

        public StreamWriter GetStreamWriter(string path) => new StreamWriter(path, false);

        public void CreateDirectory(string path) => Directory.CreateDirectory(path);

        public bool FileExists(string path) => File.Exists(path);

        public string[] FindFiles(string path, string searchPattern) => Directory.GetFiles(path, searchPattern);

        public string[] FindFilesRecursive(string path, string searchPattern) => Directory.GetFiles(path, searchPattern, SearchOption.AllDirectories);

        public void FileDelete(string path) => File.Delete(path);

        public string PersonalFolderPath => Path.Combine(CachePath, "storage.db3");

        // Android reads the drawable of that name; here the image of that name (without extension) embedded in an app assembly.
        public byte[] GetResource(string name)
        {
            foreach (var assembly in Resolver.Resolve<App.Platform.AppDomain>().AppAssemblies)
                foreach (var resource in assembly.GetManifestResourceNames())
                    if (Path.GetExtension(resource) is ".png" or ".jpg" && Path.ChangeExtension(resource, null).EndsWith("." + name))
                    {
                        using var stream = new MemoryStream();
                        assembly.GetManifestResourceStream(resource).CopyTo(stream);
                        return stream.ToArray();
                    }
            return null;
        }
    }

    // No native views on this phone: elements never get a renderer, so there is nothing to paint a background on.
    public class PhoneBackgroundImage : App.Platform.PRIBEVIO.BackgroundImageProperty
    {
        protected override BindableProperty RendererProperty { get; } = BindableProperty.CreateAttached("Renderer", typeof(object), typeof(PhoneBackgroundImage), null);

        public override void SetImageToNativeElement(VisualElement element, object nativeImage)
        {
        }

        protected override void ClearImageFromNativeElement(VisualElement element)
        {
        }
    }
}
