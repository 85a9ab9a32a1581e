// Phone stand-in: starts a Xamarin.Forms app as the Android host does (004 MainActivity.OnCreate / LoadApplication),
// then reads commands from standard input and prints the screen after each.
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace Phone
{
    public static class Program
    {
        // The app is wired in here. BeforeApp(folder) is the host's part before the app exists
        // (Resolver.PlatformRegistrator = ...; Xamarin.Essentials.Platform.Init(folder)); CreateApp is InitializeApp.
        public static Action<string> BeforeApp = folder =>
        {
            App.Platform.Ioc.Resolver.PlatformRegistrator = new PhoneRegistrator(folder);
            Xamarin.Essentials.Platform.Init(folder);
        };
        public static Func<Application> CreateApp = () => new Member.OblaTix.Application();

        // args: [phone data folder (default ./phone, kept between starts)] [link the app is opened with]
        public static void Main(string[] args)
        {
            var folder = System.IO.Path.GetFullPath(args.Length > 0 ? args[0] : "phone");
            Directory.CreateDirectory(folder);
            Platform.Init(folder);
            NativeMedia.MediaGallery.Folder = Path.Combine(folder, "gallery");
            Screen.Attach();
            BeforeApp(folder);
            var app = CreateApp();
            Application.Current = app;
            PhoneVideo.Attach(app);
            if (args.Length > 1)
                app.SendOnAppLinkRequestReceived(new Uri(args[1]));
            app.SendStart();
            Console.Write(Settle());
            string line;
            while ((line = Console.ReadLine()?.Trim()) != null && line != "quit")
            {
                if (line.Length == 0)
                    continue;
                var command = line.Split(' ')[0];
                var rest = line.Substring(command.Length).Trim();
                string note = null;
                if (command == "wait")
                {
                    if (double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                        MainLoop.Run(TimeSpan.FromSeconds(seconds), false);
                    else
                        note = "not seconds: " + rest;
                }
                else
                    MainLoop.Post(() => note = command switch
                    {
                        "screen" => null,
                        "tap" => Screen.Tap(rest),
                        "type" => Screen.Type(rest),
                        "back" => Screen.Back(),
                        "swipe" => Screen.Swipe(rest),
                        "network" => Send(() => Xamarin.Essentials.Connectivity.NetworkAccess = rest == "off" ? Xamarin.Essentials.NetworkAccess.None : Xamarin.Essentials.NetworkAccess.Internet),
                        "push" => Send(() => App.Platform.Ioc.Resolver.Resolve<App.Platform.Services.AppLinkService.IAppLinkService>()
                            .OpenPush(App.Platform.Ioc.Resolver.Resolve<App.Platform.Services.PushNotificationService.IPushNotificationService>().ParseNotification(rest))),
                        "open" => Open(rest),
                        "link" => Uri.TryCreate(rest, UriKind.Absolute, out var uri) ? Send(() => app.SendOnAppLinkRequestReceived(uri)) : "not a link: " + rest,
                        _ => "unknown command: " + command
                    });
                var screen = Settle();
                Console.Write((note == null ? "" : "? " + note + "\n") + screen);
            }
            app.SendSleep();
            MainLoop.Run(TimeSpan.FromSeconds(1), true);
            Environment.Exit(0);
        }

        // `open TYPE [JSON]`: opens an app page (a popup) by its type's full name through the app's NavigationService (DialogService),
        // as a test does for the pages nothing in the app leads to; the JSON's values go to the page's properties, its "Intent" to its intent.
        static string Open(string rest)
        {
            var parts = rest.Split(' ', 2);
            var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.FullName == parts[0]);
            if (type == null)
                return "no page " + parts[0];
            var json = JObject.Parse(parts.Length > 1 ? parts[1] : "{}");
            var intent = json["Intent"];
            json.Remove("Intent");
            if (typeof(App.Platform.Popups.BasePopup).IsAssignableFrom(type))
                return Call(typeof(App.Platform.Services.Navigation.IDialogService), "PushPopup", new[] { type }, (object)null);
            var intentType = type.GetProperty("Intent", BindingFlags.Instance | BindingFlags.NonPublic)?.PropertyType ?? typeof(object);
            Action<object> fill = page => JsonConvert.PopulateObject(json.ToString(), page);
            var lambda = Delegate.CreateDelegate(typeof(Action<>).MakeGenericType(type), fill.Target, fill.Method);
            return Call(typeof(App.Platform.Services.Navigation.INavigationService), "NavigateToAsync", new[] { intentType, type }, lambda, intent?.ToObject(intentType), true);
        }

        static string Call(Type service, string name, Type[] types, params object[] args)
        {
            var task = (Task)service.GetMethods().First(m => m.Name == name && m.IsGenericMethod && m.GetGenericArguments().Length == types.Length && m.GetParameters().Length == args.Length)
                .MakeGenericMethod(types).Invoke(App.Platform.Ioc.Resolver.Resolve(service), args);
            return task.Exception?.InnerException?.Message;
        }

        static string Send(Action action)
        {
            action();
            return null;
        }

        // Lets pending work finish (pages appearing included) before the screen is printed.
        static string Settle()
        {
            for (var round = 0; round < 10; round++)
            {
                MainLoop.Run(TimeSpan.FromSeconds(10), true);
                if (!Screen.Sync())
                    break;
            }
            return Screen.Print();
        }
    }
}
