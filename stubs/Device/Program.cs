// Phone stand-in: starts a Xamarin.Forms app as the Android host does (004 MainActivity.OnCreate / LoadApplication),
// then reads commands from standard input and prints the screen after each.
using System.Globalization;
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
            Screen.Attach();
            BeforeApp(folder);
            var app = CreateApp();
            Application.Current = app;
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
