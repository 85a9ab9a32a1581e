/*
 * Starts built helper programs with dotnet as child processes and talks to them over redirected
 * standard streams. Stand finds the dll, starts it and gathers stderr into Errors. Club passes a
 * port and waits for its first output line before Url is used. Phone gets its server address
 * through an environment variable and trades one input line for a screen block that ends with a
 * "--" line.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Member.Tests.Support
{
    /// <summary>
    /// Runs a built stand-in program (stubs/Server or stubs/Device) beside the tests, in either
    /// build layout (bin/Debug/net10.0 or an artifacts folder).
    /// </summary>
    public abstract class Stand : IDisposable
    {
        protected readonly Process Process;

        protected Stand(string project, string arguments, Action<ProcessStartInfo> setup = null)
        {
            var info = new ProcessStartInfo("dotnet", $"\"{Locate(project)}\" {arguments}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            // Runs before Process.Start, so callers can still change the start info.
            setup?.Invoke(info);
            Process = Process.Start(info);
            // The handler runs on another thread, so appends are done under a lock on Errors.
            Process.ErrorDataReceived += (_, e) => { if (e.Data != null) lock (Errors) Errors.AppendLine(e.Data); };
            Process.BeginErrorReadLine();
        }

        public StringBuilder Errors { get; } = new StringBuilder();

        static string Locate(string project)
        {
            var here = AppContext.BaseDirectory.TrimEnd('/');
            // First tries the artifacts layout: two folders up from the test output, then the
            // project's folder with the tests' own output folder name.
            var artifacts = Path.Combine(here, "..", "..", project, Path.GetFileName(here), project + ".dll");
            if (File.Exists(artifacts))
                return Path.GetFullPath(artifacts);
            var root = here;
            while (!File.Exists(Path.Combine(root, "MemberApp.slnx")))
                root = Path.GetDirectoryName(root);
            // The configuration is the name of the output folder's parent, so bin/Debug/x gives
            // Debug.
            var configuration = Path.GetFileName(Path.GetDirectoryName(here));
            return Path.Combine(root, "stubs", project, "bin", configuration, Path.GetFileName(here), project + ".dll");
        }

        public static int FreePort()
        {
            // Port 0 lets the OS choose a free port, which is read back before the listener is
            // stopped.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            try
            {
                // Kill(true) also ends child processes, and a process that exits between the check
                // and Kill throws InvalidOperationException, which is ignored.
                if (!Process.HasExited)
                    Process.Kill(true);
            }
            catch (InvalidOperationException)
            {
            }
            Process.Dispose();
        }
    }

    /// <summary>The club's server stand-in on a free loopback port, with its own fresh store.</summary>
    public sealed class Club : Stand
    {
        public Club(int port) : base("Server", port.ToString())
        {
            Url = $"http://127.0.0.1:{port}";
            // Blocks until the server writes its first line; the rest of stdout is then read in
            // the background and not awaited.
            Process.StandardOutput.ReadLine();
            Process.StandardOutput.ReadToEndAsync();
        }

        public Club() : this(FreePort())
        {
        }

        public string Url { get; }
    }

    /// <summary>The phone stand-in running the app against a club; Do sends one command and returns the screen.</summary>
    public sealed class Phone : Stand
    {
        public Phone(Club club, string folder = null) : this(club.Url, folder)
        {
        }

        public Phone(string server, string folder = null)
            : base("Device", $"\"{folder ?? Directory.CreateTempSubdirectory("phone").FullName}\"",
                info => info.Environment["PHONE_SERVER"] = server)
        {
            // Reads the start screen so that Screen is set before the first Do.
            Screen = Read();
        }

        public string Screen { get; private set; }

        public string Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                Process.StandardInput.WriteLine(command);
                Screen = Read();
            }
            return Screen;
        }

        /// <summary>A phone on which the member has just signed in.</summary>
        public static Phone SignedIn(Club club)
        {
            var phone = new Phone(club);
            phone.SignIn();
            return phone;
        }

        /// <summary>Signs in from a fresh start and returns the first screen after it.</summary>
        public string SignIn(string email = "jane@example.com", string password = "secret1")
            => Do("tap Get started", $"type Email {email}", $"type Password {password}", "tap Log in");

        string Read()
        {
            var screen = new StringBuilder();
            string line;
            // A screen is every line up to a "--" line; null means stdout has ended, so the
            // message includes the captured stderr.
            while ((line = Process.StandardOutput.ReadLine()) != null && line != "--")
                screen.AppendLine(line);
            if (line == null)
                throw new InvalidOperationException("The phone stopped: " + screen + Errors);
            return screen.ToString();
        }
    }
}
