/*
 * Calls the program's non-public entry point with a screen name and a DATABASE^PASSWORD argument.
 * It checks which form each screen opens, and that a cloud login fails.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Reports.Data;
using Xunit;

namespace Reports.Tests
{
    /// <summary>The start (Program.Main) as `Reports.exe SCREEN "DATABASE^PASSWORD"` runs it.</summary>
    public class StartTests
    {
        /// <summary>
        /// Because reflection makes the call, any exception Main throws arrives wrapped in
        /// TargetInvocationException.
        /// </summary>
        static void Start(params string[] args) =>
            typeof(Dal).Assembly.GetType("Reports.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });

        [Fact]
        public void EachScreenOpensOnTheDatabase()
        {
            TestDb.Create();
            var screens = new Dictionary<string, string>
            {
                { "UPLOAD", "frmUploadFiles" }, { "ALLOCATION", "frmAllocation" }, { "GST", "frmGstExport" },
                { "FTP", "frmFtp" }, { "CLIENTHELP", "frmClienthelp" },
            };
            foreach (var screen in screens)
            {
                var opened = new List<string>();
                // The timer ticks on this thread while Main runs. Each tick records the type name
                // of every open form and closes it, and opened[0] is the first form seen.
                using (var timer = new Timer { Interval = 300 })
                {
                    timer.Tick += (s, e) =>
                    {
                        // The open forms are copied before closing, since each Close changes
                        // Application.OpenForms.
                        foreach (Form f in new List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
                        {
                            opened.Add(f.GetType().Name);
                            f.Close();
                        }
                    };
                    timer.Start();
                    Start(screen.Key, "BACKOFF^backoff");
                }
                Assert.Equal(screen.Value, opened[0]);
            }
        }

        [Fact]
        public void CloudModeStaysRefusedWithoutTheLicenceGateway()
        {
            TestDb.Create();
            Dal.AddAppSettings("LICNO", "12345");
            var ex = Assert.Throws<TargetInvocationException>(() => Ui.AutoClose(() => Start("UPLOAD", "ANY^CLOUD")));
            // TestDb.Create had set Database to BACKOFF, so an empty value shows Main replaced it.
            Assert.IsType<IndexOutOfRangeException>(ex.InnerException);
            // The gateway gave no database and no password.
            Assert.Equal(string.Empty, Variables.Database);
        }
    }
}
