using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
    /// Answers the windows the program's code opens while action runs, as a user would: a timer
    /// types file into a file dialog's name box and presses Open, hands any other new window to
    /// other, or closes it (a message box then returns Cancel). Forms open before, and keep, are
    /// left alone. Returns the texts of the message boxes it closed.
    /// </summary>
    public static class Ui
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public static List<string> Answer(Action action, string file = null, Action<Form> other = null, params Form[] keep)
        {
            var texts = new List<string>();
            var seen = new HashSet<Form>(Application.OpenForms.Cast<Form>().Concat(keep));
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in new ArrayList(Application.OpenForms))
                    {
                        if (!seen.Add(f)) continue;
                        var dialog = f.GetType().GetField("owner", Any)?.GetValue(f) as FileDialog;
                        if (dialog != null)
                        {
                            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Any).GetValue(dialog)).Text = file;
                            ((Button)typeof(FileDialog).GetField("openSaveButton", Any).GetValue(dialog)).PerformClick();
                        }
                        else if (f.GetType().Name == "MessageBoxForm")
                        {
                            texts.Add((string)f.GetType().GetField("msgbox_text", Any).GetValue(f));
                            f.Close();
                        }
                        else if (other != null) other(f);
                        else f.Close();
                    }
                };
                timer.Start();
                action();
                timer.Stop();
            }
            return texts;
        }

        public static List<string> AutoClose(Action action, params Form[] keep) => Answer(action, null, null, keep);
    }
}
