// Phone stand-in: Xamarin.Forms' platform part (one main thread running a queue, timers, ticker, device info, system resources).
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    // The phone's network: counts the app's requests in flight, so a screen is printed only once their answers are in.
    public class Network : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        public static int Busy;
        public static DateTime LastDone;

        public static void Watch() => DiagnosticListener.AllListeners.Subscribe(new Network());

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                Interlocked.Increment(ref Busy);
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                LastDone = DateTime.UtcNow;
                Interlocked.Decrement(ref Busy);
            }
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }

    public static class MainLoop
    {
        static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        static readonly List<(DateTime Due, TimeSpan Every, Func<bool> Tick)> Timers = new List<(DateTime, TimeSpan, Func<bool>)>();
        public static Thread Thread;
        public static int Busy;
        public static Func<bool> WaitingForUser = () => false;

        public static void Post(Action action) => Queue.Add(action);

        public static void StartTimer(TimeSpan every, Func<bool> tick)
        {
            lock (Timers)
                Timers.Add((DateTime.UtcNow + every, every, tick));
        }

        // Runs the queue and due timers for at most `max`; with settle, stops once nothing has run for a while and no timer
        // is due soon (briefly when no async handler is still running or the user is being asked, else after 1.5 s).
        public static void Run(TimeSpan max, bool settle)
        {
            var end = DateTime.UtcNow + max;
            var lastWork = DateTime.UtcNow;
            while (true)
            {
                if (RunTimers())
                    lastWork = DateTime.UtcNow;
                var now = DateTime.UtcNow;
                bool timerSoon;
                lock (Timers)
                    timerSoon = Timers.Any(t => t.Due <= now.AddMilliseconds(600));
                var quiet = now - (Network.Busy > 0 ? now : Network.LastDone > lastWork ? Network.LastDone : lastWork);
                if (now >= end || settle && !timerSoon && quiet >= TimeSpan.FromMilliseconds(Busy == 0 || WaitingForUser() ? 300 : 1500))
                    return;
                if (Queue.TryTake(out var action, 10))
                {
                    Invoke(action);
                    lastWork = DateTime.UtcNow;
                }
            }
        }

        static bool RunTimers()
        {
            List<(DateTime Due, TimeSpan Every, Func<bool> Tick)> due;
            lock (Timers)
            {
                due = Timers.Where(t => t.Due <= DateTime.UtcNow).ToList();
                Timers.RemoveAll(due.Contains);
            }
            foreach (var t in due)
                Invoke(() =>
                {
                    if (t.Tick())
                        StartTimer(t.Every, t.Tick);
                });
            return due.Count > 0;
        }

        static void Invoke(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("crash: " + e);
            }
        }
    }

    class MainContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == MainLoop.Thread)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            MainLoop.Post(() =>
            {
                try { d(state); }
                finally { done.Set(); }
            });
            done.Wait();
        }

        public override void OperationStarted() => Interlocked.Increment(ref MainLoop.Busy);
        public override void OperationCompleted() => Interlocked.Decrement(ref MainLoop.Busy);
        public override SynchronizationContext CreateCopy() => this;
    }

    public class PlatformServices : IPlatformServices
    {
        static readonly HttpClient Http = new HttpClient();
        readonly string _folder;
        public static readonly List<Uri> Opened = new List<Uri>();

        public PlatformServices(string folder) => _folder = folder;

        public bool IsInvokeRequired => Thread.CurrentThread != MainLoop.Thread;
        public string RuntimePlatform => Xamarin.Forms.Device.Android;
        /// <summary>
        /// Always Light in this stub, whereas Xamarin.Forms on Android reads the device's
        /// night-mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action);
        public void StartTimer(TimeSpan interval, Func<bool> callback) => MainLoop.StartTimer(interval, callback);
        public Ticker CreateTicker() => new MainTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        /// <summary>
        /// Always Color.Default in this stub, whereas Android looks the name up among the app's
        /// colour resources.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => new Store(_folder);
        /// <summary>
        /// Android starts a view intent for the address. Here nothing opens and the address is only
        /// added to Opened.
        /// </summary>
        public void OpenUriAction(Uri uri) => Opened.Add(uri);
        public void QuitApplication() => Environment.Exit(0);
        /// <summary>
        /// Android measures the native view, but this stub has none. Every view reports a height of
        /// 40 and a width of at most 100, so a width constraint of 60 gives 60 × 40.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(Math.Min(widthConstraint, 100), 40));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
            NamedSize.Body => 16, NamedSize.Caption => 12, NamedSize.Header => 96, NamedSize.Title => 24, NamedSize.Subtitle => 16, _ => 14
        };
    }

    class MainTicker : Ticker
    {
        int _generation;

        /// <summary>
        /// Android's ticker follows the display's frames, while this one is a 16 ms main-loop
        /// timer. A timer stops itself once DisableTimer or a later EnableTimer has changed the
        /// generation.
        /// </summary>
        protected override void EnableTimer()
        {
            var generation = ++_generation;
            MainLoop.StartTimer(TimeSpan.FromMilliseconds(16), () =>
            {
                if (generation != _generation)
                    return false;
                SendSignals();
                return true;
            });
        }

        protected override void DisableTimer() => _generation++;
    }

    class Store : IIsolatedStorageFile
    {
        readonly string _root;
        public Store(string root) => _root = root;
        string P(string path) => Path.Combine(_root, path);
        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(P(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(P(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(P(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(P(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(P(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(P(path), mode, access, share));
    }

    class PhoneInfo : DeviceInfo
    {
        public PhoneInfo() => CurrentOrientation = DeviceOrientation.Portrait;
        /// <summary>
        /// A fixed 1080 × 2340 portrait screen at scale 3, instead of the real device's metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 2340);
        public override Size ScaledScreenSize => new Size(360, 780);
        public override double ScalingFactor => 3;
    }

    class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// Android supplies a dictionary holding the Device.Styles entries, but this one is empty,
        /// so lookups of those style keys find nothing.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    public static class Platform
    {
        // What Forms.Init does on Android, for the calling thread as the main thread.
        public static void Init(string folder)
        {
            Network.Watch();
            MainLoop.Thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new MainContext());
            Xamarin.Forms.Device.PlatformServices = new PlatformServices(folder);
            Xamarin.Forms.Device.Info = new PhoneInfo();
            Xamarin.Forms.Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }
    }
}
