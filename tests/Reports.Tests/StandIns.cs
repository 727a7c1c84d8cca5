using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Reports.Tests
{
    /// <summary>Paths of the checkout, found from the test assembly's folder.</summary>
    public static class Repo
    {
        public static readonly string Root = Find();

        static string Find()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Reports.csproj"))) dir = dir.Parent;
            return dir.FullName;
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "reports-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    /// <summary>
    /// The stand-in services (stubs/Services), started once per test run on a free port of
    /// 127.0.0.1, with a journal file of their own.
    /// </summary>
    public static class Services
    {
        static Process process;
        public static string Journal { get; private set; }
        public static int Port { get; private set; }
        public static string Url => "http://127.0.0.1:" + Port + "/";

        public static void Start()
        {
            if (process != null) return;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Journal = Path.Combine(Repo.TempDir(), "journal.txt");
            var exe = Path.Combine(Repo.Root, "stubs", "Services", "bin", "Debug", "net48", "Services.exe");
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + Port) { UseShellExecute = false, RedirectStandardOutput = true };
            info.EnvironmentVariables["SERVICES_JOURNAL"] = Journal;
            process = Process.Start(info);
            process.OutputDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            AppDomain.CurrentDomain.DomainUnload += (s, e) => { try { process.Kill(); } catch (InvalidOperationException) { } };
            for (int i = 0; i < 100; i++)
            {
                try { using (var c = new TcpClient("127.0.0.1", Port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new InvalidOperationException("the stand-in services did not start");
        }

        public static string JournalText() => File.Exists(Journal) ? File.ReadAllText(Journal) : string.Empty;
    }

    /// <summary>
    /// Closes the message boxes and dialogs the program's code shows while action runs: a
    /// Windows Forms timer closes every open form that was not open before, so MessageBox.Show
    /// returns Cancel. Returns how many it closed.
    /// </summary>
    public static class Ui
    {
        public static int AutoClose(Action action, params Form[] keep)
        {
            int closed = 0;
            var before = new System.Collections.Generic.List<Form>(keep);
            foreach (Form f in Application.OpenForms) before.Add(f);
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in new System.Collections.ArrayList(Application.OpenForms))
                    {
                        if (!before.Contains(f)) { f.Close(); closed++; }
                    }
                };
                timer.Start();
                action();
                timer.Stop();
            }
            return closed;
        }
    }
}
