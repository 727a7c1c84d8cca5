/*
 * Exercises the fund allocation form and its FundAllocation object through reflection, against
 * local HTTP services that write one journal line per request. Open recreates the database, starts
 * the services, writes the app settings, shows the form and selects an API type. Row then seeds
 * CCFUNDUPLOAD, and File turns those rows into an upload file. Call runs the form's private
 * handlers under Ui.AutoClose. Login (button1_Click) has to come before loadrecord or Tick, and
 * Row before File, because File reads the rowids of rows already inserted. Assertions read the
 * form's controls, the stored expstatus and ackno, and the journal lines.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Reports.Data;
using Reports.Reports;
using Xunit;

namespace Reports.Tests
{
    /// <summary>
    /// The Fund Allocation screen (frmAllocation with FundAllocation) against the stand-in
    /// allocation services: login, upload from a file, the timer run, the NSE status inquiry.
    /// </summary>
    public class AllocationTests
    {
        /// <summary>
        /// Binding flags that let the helpers reach the form's private instance fields and
        /// handlers.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        // The API settings per API type (memberid,userid,key,url,version,batch[,password]), as
        // the stand-in's accounts know them.
        static string Setting(string api, string key = null)
        {
            // Each result is a comma list of memberid,userid,key,url,version,batch[,password]. A
            // given key replaces only the third field. Batch is always 1, so each upload line goes
            // out as its own request unless the batch text box is changed.
            switch (api)
            {
                // The url ends in nse/coll/, which is the value the login test expects to see in
                // txturl.
                case "NSE": return "90001,NSECOLL01," + (key ?? "nse-coll-secret-6B3D20F8") + "," + Services.Url + "nse/coll/,1.0,1";
                // The user id field is left empty for GLOBE.
                case "GLOBE": return "90001,," + (key ?? "Globe#Alloc2026") + "," + Services.Url + "globe/,1.0,1";
                case "ICCL": return "3001,ICCLAPI01," + (key ?? "iccl-secret-91C4E7A2") + "," + Services.Url + "iccl/,1.0,1,Iccl#Alloc2026";
                // ORBIS, and any other type, gets an empty key field and carries a password as the
                // seventh field.
                default: return "90001,ORBISAPI01,," + Services.Url + "orbis/,1.0,1,Orbis#Alloc2026";
            }
        }

        /// <summary>
        /// Maps the type to its settings key. NSE gives FNSEBASEURL, ORBIS gives ORBIS unchanged,
        /// and the rest append URL, so GLOBE gives GLOBEURL and ICCL gives ICCLURL.
        /// </summary>
        static string KeyOf(string api) => api == "NSE" ? "FNSEBASEURL" : api == "ORBIS" ? api : api + "URL";

        /// <summary>The screen started as ALLOCATION does, on a fresh database without allocation rows, API type chosen.</summary>
        static frmAllocation Open(string api, string key = null, string successAtNse = "N")
        {
            // Each test starts from a new database; the delete below leaves only the rows that the
            // test itself adds.
            TestDb.Create();
            TestDb.Exec("delete from CCFUNDUPLOAD");
            // The exchange list: WEEKLYPARA as the Upload Data screen's first run makes it.
            TestDb.Exec("create table weeklypara(stn_code varchar2(1), stn_name varchar2(50), member_id varchar2(10))");
            // Station codes and names come from stnmast, with its memberid column copied into
            // member_id.
            TestDb.Exec("insert into weeklypara(stn_code, stn_name, member_id) select stn_code, stn_name, memberid from stnmast");
            Services.Start();
            Dal.AddAppSettings("DBIP", Variables.dbip);
            Dal.AddAppSettings("PORT", Variables.port);
            // The TIMER value is large, and runs in these tests are started through Tick rather
            // than by waiting.
            Dal.AddAppSettings("TIMER", "3600000");
            // All five sinks start switched off; only the queue test points them anywhere.
            foreach (string sink in new[] { "SYMPHONY", "ODIN", "SARAL", "DION", "BYPASSEXCH" }) Dal.AddAppSettings(sink, "N");
            // Only the queue test passes "Y" here.
            Dal.AddAppSettings("SUCESSATNMAS", successAtNse);
            Dal.AddAppSettings("NSEINQURL", Services.Url + "nse/coll/coll-allocation/allocation-statusInquiry");
            Dal.AddAppSettings(KeyOf(api), Setting(api, key));
            // Cleared before each form is built, so no message id left by an earlier test remains.
            variables.gmsgid = null;
            // The constructor receives the database and password joined by '^'.
            var form = new frmAllocation(Variables.Database + "^" + Variables.Password);
            form.Show();
            // The type is selected after Show, and DoEvents lets the selection handlers run before
            // the test reads controls such as txturl.
            Control<ComboBox>(form, "cmbapitype").SelectedItem = api;
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Reads a private field by name and casts it to T; a wrong name fails because GetField
        /// returns null.
        /// </summary>
        static T Control<T>(frmAllocation form, string name) => (T)typeof(frmAllocation).GetField(name, Any).GetValue(form);
        static FundAllocation Fund(frmAllocation form) => Control<FundAllocation>(form, "fund_alloc");
        /// <summary>
        /// Invokes a private method on the form with the given arguments, wrapped in Ui.AutoClose
        /// together with the form.
        /// </summary>
        static void Call(frmAllocation form, string method, params object[] args) =>
            Ui.AutoClose(() => typeof(frmAllocation).GetMethod(method, Any).Invoke(form, args), form);
        /// <summary>
        /// The list box items are joined with newlines so that one Contains check covers every
        /// message listed.
        /// </summary>
        static string Messages(frmAllocation form) => string.Join("\n", Control<ListBox>(form, "listBox1").Items.Cast<object>());

        /// <summary>An open allocation row of the day given (today by default), its export line built as the back office does.</summary>
        static void Row(string client, string clgcorp, string cmcode, string action, string segto = "CM", int daysAgo = 0, string status = null, string segment = "CM")
        {
            // The export line has 15 comma fields: date, segment, cmcode, member, CP01, client, C,
            // 1500, six empty fields, segto and action. For example, Row("TM01","NCL","90001","U")
            // gives "dd-MMM-yyyy,CM,90001,90001,CP01,TM01,C,1500,,,,,,CM,U".
            DateTime day = DateTime.Now.AddDays(-daysAgo);
            string export = day.ToString("dd-MMM-yyyy") + "," + segment + "," + cmcode + ",90001,CP01," + client + ",C,1500,,,,,," + segto + "," + action;
            // funddate keeps the time of day, segfrom is NEW, ucccode is U plus the client code,
            // and expstatus stays null unless a status is given.
            TestDb.Exec("insert into CCFUNDUPLOAD (clientcd, funddate, segfrom, segto, ucccode, clgcorp, cmcode, amount, deposit, export, expstatus, fundtype) values ('"
                + client + "', to_date('" + day.ToString("dd/MM/yyyy HH:mm:ss") + "','dd/MM/yyyy hh24:mi:ss'), 'NEW', '" + segto + "', 'U" + client + "', '"
                + clgcorp + "', '" + cmcode + "', 1500, 1500, '" + export + "', " + (status == null ? "null" : "'" + status + "'") + ", 'C')");
        }

        /// <summary>The upload file of the rows given: export, amount and rowid, one line each.</summary>
        static string File(params string[] clients)
        {
            // The same file name is used on each call, so every call overwrites it.
            string path = Path.Combine(Repo.TempDir(), "alloc.txt");
            // Each line is the export, then the amount, then the rowid; FundAllocation uses the
            // rowid to find the accepted row.
            DataTable dt = Dal.getTable("select clientcd, export||','||amount||','||rowid line from ccfundupload");
            // Lines are written in the order the clients are given. A client without a row throws
            // on [0], and a repeated client repeats its first row.
            System.IO.File.WriteAllLines(path, clients.Select(c => dt.Select("clientcd='" + c + "'")[0]["line"].ToString()));
            return path;
        }

        /// <summary>One tick of the TIMER period, as the screen's timer gives it, and the run it starts.</summary>
        static void Tick(frmAllocation form)
        {
            // timetosend is copied into timereq before the elapsed handler is invoked directly
            // with a null sender and null args.
            frmAllocation.timereq = frmAllocation.timetosend;
            typeof(frmAllocation).GetMethod("ATimer_Elapsed", Any).Invoke(form, new object[] { null, null });
            // Waits at most 100 polls of 100 ms, about ten seconds, for the background worker bw,
            // pumping messages so its completion handlers can run.
            for (int i = 0; i < 100 && Control<System.ComponentModel.BackgroundWorker>(form, "bw").IsBusy; i++) { Application.DoEvents(); Thread.Sleep(100); }
        }

        /// <summary>
        /// Reads the first row for the client; Rows[0] throws if the client has none.
        /// </summary>
        static DataRow Stored(string client) => Dal.getTable("select expstatus, ackno from ccfundupload where clientcd='" + client + "'").Rows[0];

        /// <summary>
        /// Requiring spaces on both sides of the name keeps one service's lines from matching
        /// another's. Trailing whitespace is trimmed so that EndsWith checks work.
        /// </summary>
        static string[] Journal(string service) =>
            Services.JournalText().Split('\n').Select(l => l.TrimEnd()).Where(l => l.Contains(" " + service + " ")).ToArray();

        [Fact]
        public void LoginPerApiTypeFromTheSettingsKeepsTheTokenAndEnablesUpload()
        {
            // Each API type gets its own freshly opened form and database.
            foreach (string api in new[] { "NSE", "GLOBE", "ICCL", "ORBIS" })
            {
                using (var form = Open(api))
                {
                    Assert.Equal(Services.Url + api.ToLower() + (api == "NSE" ? "/coll/" : "/"), Control<TextBox>(form, "txturl").Text);
                    // button1_Click is the login button; the upload button2 becomes enabled only
                    // after a login that succeeds.
                    Call(form, "button1_Click", form, EventArgs.Empty);
                    FundAllocation fund = Fund(form);
                    Assert.True(fund.IsLogin, api + ": " + Messages(form));
                    Assert.Equal(api, fund.apitype);
                    Assert.False(string.IsNullOrEmpty(fund.AccessToken));
                    Assert.True(Control<Button>(form, "button2").Enabled);
                    Assert.Contains("Login N Sucessfully", Messages(form));
                }
            }
        }

        [Fact]
        public void LoginWithAWrongSecretIsListedAndLeavesUploadOff()
        {
            // The wrong key replaces only the secret field of the NSE setting.
            using (var form = Open("NSE", key: "wrong-secret"))
            {
                Call(form, "button1_Click", form, EventArgs.Empty);
                Assert.False(Fund(form).IsLogin);
                Assert.False(Control<Button>(form, "button2").Enabled);
                // Both the service's own error text and the form's login message are expected in
                // the list.
                Assert.Contains("invalid_client", Messages(form));
                Assert.Contains("Login N Error Unauthorized", Messages(form));
            }
        }

        [Fact]
        public void UploadPerApiTypeMarksTheAcceptedRowsUnderProcessWithTheirAckno()
        {
            // Each row array holds the client, clgcorp, cmcode, action and segto, in that order.
            var cases = new[]
            {
                new { Api = "NSE", Rows = new[] { new[] { "NS01", "NCL", "90001", "U", "CM" } } },
                new { Api = "GLOBE", Rows = new[] { new[] { "GL01", "NCL", "M50302", "U", "CM" }, new[] { "GL02", "MCCL", "8090", "A", "CM" }, new[] { "GL03", "NCCL", "M51085", "U", "CM" } } },
                new { Api = "ICCL", Rows = new[] { new[] { "IC01", "ICCL", "3001", "A", "FO" } } },
                new { Api = "ORBIS", Rows = new[] { new[] { "OR01", "NCL", "90001", "A", "FO" } } },
            };
            foreach (var c in cases)
            {
                using (var form = Open(c.Api))
                {
                    foreach (var r in c.Rows) Row(r[0], r[1], r[2], r[3], r[4]);
                    Call(form, "button1_Click", form, EventArgs.Empty);
                    // loadrecord receives the file path directly, which skips the file dialog.
                    Call(form, "loadrecord", File(c.Rows.Select(r => r[0]).ToArray()));
                    // NSE's requests are journaled as nse-coll; the other types use their
                    // lowercase name.
                    string service = c.Api == "NSE" ? "nse-coll" : c.Api.ToLower();
                    foreach (var r in c.Rows)
                    {
                        DataRow row = Stored(r[0]);
                        Assert.Equal("Under Process", row["expstatus"].ToString());
                        // With a batch of 1, each client appears in exactly one request line that
                        // ends with its own code.
                        string line = Journal(service).Single(l => l.EndsWith("clients=" + r[0]));
                        // The ackno saved for the row must appear in that request's line as
                        // "=ackno ".
                        Assert.Contains("=" + row["ackno"] + " ", line);
                    }
                }
            }
            // The three GLOBE rows sent NCL, MCCL and NCCL, in that order. MCCL is expected to
            // arrive as clrtype MCXCCL, while the other two pass through unchanged.
            Assert.Equal(new[] { "NCL", "MCXCCL", "NCCL" }, Journal("globe").Select(l => Regex.Match(l, "clrtype=(\\w+)").Groups[1].Value).ToArray());
        }

        [Fact]
        public void TimerRunSendsOnlyTodaysOpenRows()
        {
            using (var form = Open("NSE"))
            {
                // Of the four rows, only TM01 is today's, still open and of type NSE. TM02 is a
                // day old, TM03 is already Under Process, and TM04 is ICCL.
                Row("TM01", "NCL", "90001", "U");
                Row("TM02", "NCL", "90001", "U", daysAgo: 1);
                Row("TM03", "NCL", "90001", "U", status: "Under Process");
                Row("TM04", "ICCL", "3001", "A");
                // A login refused first: the ticks before the login that succeeds don't stop the timer run.
                Control<TextBox>(form, "txtkey").Text = "wrong-secret";
                Call(form, "button1_Click", form, EventArgs.Empty);
                // This tick comes after the refused login; the tick after the second login must
                // still send.
                Tick(form);
                Control<TextBox>(form, "txtkey").Text = "nse-coll-secret-6B3D20F8";
                Call(form, "button1_Click", form, EventArgs.Empty);
                Tick(form);
                Assert.Equal("Under Process", Stored("TM01")["expstatus"].ToString());
                // TM02's null expstatus reads back as an empty string.
                Assert.Equal("", Stored("TM02")["expstatus"].ToString());
                // Exactly one nse-coll line mentions any of the TM clients.
                Assert.Single(Journal("nse-coll"), l => l.Contains("TM"));
                Assert.Contains(Journal("nse-coll"), l => l.EndsWith("clients=TM01"));
            }
        }

        [Fact]
        public void TimerRunQueuesTheNseAllocationOnceThenMarksAndPushesItOnceWithOdinsProduct()
        {
            using (var form = Open("NSE", successAtNse: "Y"))
            {
                LimitTests.Point("Odin@2024", LimitTests.Sinks);
                Row("QU01", "NCL", "90001", "U", segment: "FO");
                Call(form, "button1_Click", form, EventArgs.Empty);
                // doThingsup is fed GetData's output directly, running once without the timer.
                Call(form, "doThingsup", form.GetData());
                // The next run starts while this one is still inquiring.
                Fund(form).doresponse();
                // Waits up to about ten seconds for the dion sink's line for QU01, which is the
                // sign that the push has finished.
                for (int i = 0; i < 100 && !Journal("dion").Any(l => l.Contains("client=QU01 ")); i++) { Application.DoEvents(); Thread.Sleep(100); }
                Application.DoEvents();
                Assert.Equal("Process successfully", Stored("QU01")["expstatus"].ToString());
                Assert.Contains("01050100", Messages(form));
                // The second run must not add the same allocation again, so no "same key" message
                // may appear.
                Assert.DoesNotContain("same key", Messages(form));
                // Every sink in LimitTests.Sinks receives QU01 exactly once.
                foreach (string sink in LimitTests.Sinks) Assert.Single(Journal(sink.ToLower()), l => l.Contains("client=QU01 "));
                // The row's segment is FO, and ODIN's line for it must carry product=3.
                Assert.Contains(" product=3 ", Journal("odin").Single(l => l.Contains("client=QU01 ")));
            }
        }

        [Fact]
        public void OdinPushesFromAThreadWithAWinFormsContextDoNotWaitOnIt()
        {
            LimitTests.Point("Odin@2024", "ODIN");
            var previous = SynchronizationContext.Current;
            // A WinForms synchronization context is installed on the test thread; the finally
            // block puts the previous one back.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                var messages = new List<string>();
                // The ODIN setting is '~'-separated, and its first four fields go to the OdinLimit
                // constructor.
                string[] fields = ConfigurationManager.AppSettings["ODIN"].Split('~');
                // Eight clients with random six-character suffixes, so their journal lines cannot
                // match lines from earlier runs.
                string[] clients = Enumerable.Range(1, 8).Select(i => "OW" + Guid.NewGuid().ToString("N").Substring(0, 6)).ToArray();
                foreach (string client in clients)
                {
                    var odin = new OdinLimit(fields[0], fields[1], fields[2], fields[3]);
                    odin.clMessage += messages.Add;
                    // Each push is made in turn on this same thread, with a new OdinLimit for each
                    // client.
                    odin.sendodin(client, "400", "1");
                }
                Assert.DoesNotContain(messages, m => m.Contains("timed out"));
                // Each of the eight clients reaches the journal exactly once.
                foreach (string client in clients) Assert.Single(Journal("odin"), l => l.Contains("client=" + client + " "));
            }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
        }

        [Fact]
        public void SecretIsHiddenForOrbisAloneAndShownAgainForTheOthers()
        {
            using (var form = Open("ORBIS"))
            {
                // With ORBIS selected at open, the key box is hidden.
                Assert.False(Control<TextBox>(form, "txtkey").Visible);
                foreach (string api in new[] { "NSE", "GLOBE", "ICCL" })
                {
                    Control<ComboBox>(form, "cmbapitype").SelectedItem = "ORBIS";
                    // Each type is selected after ORBIS, so the check proves that leaving ORBIS
                    // shows the key box and label3 again.
                    Control<ComboBox>(form, "cmbapitype").SelectedItem = api;
                    Assert.True(Control<TextBox>(form, "txtkey").Visible && Control<Label>(form, "label3").Visible, api);
                }
            }
        }

        [Fact]
        public void InquiryListsNsesAnswerForTheMessageId()
        {
            using (var form = Open("NSE"))
            {
                Row("IQ01", "NCL", "90001", "U");
                Call(form, "button1_Click", form, EventArgs.Empty);
                Call(form, "loadrecord", File("IQ01"));
                // The ackno stored by the upload serves as the message id for the inquiry.
                Control<TextBox>(form, "txtMsgid").Text = Stored("IQ01")["ackno"].ToString();
                Call(form, "button3_Click", form, EventArgs.Empty);
                Assert.Contains("\"errCd\":\"01050100\"", Messages(form));
                // An id that no upload produced gets a different errCd back.
                Control<TextBox>(form, "txtMsgid").Text = "90001000";
                Call(form, "button3_Click", form, EventArgs.Empty);
                Assert.Contains("\"errCd\":\"01050104\"", Messages(form));
            }
        }

        [Fact]
        public void BatchSizeTwoSplitsThreeLinesIntoTwoRequests()
        {
            using (var form = Open("NSE"))
            {
                foreach (string c in new[] { "BA01", "BA02", "BA03" }) Row(c, "NCL", "90001", "U");
                // A batch of 2 over three lines gives two requests: BA01 and BA02 with 2 × 1500 =
                // 3000, then BA03 alone with 1500.
                Control<TextBox>(form, "txtBatch").Text = "2";
                Call(form, "button1_Click", form, EventArgs.Empty);
                Call(form, "loadrecord", File("BA01", "BA02", "BA03"));
                string[] sent = Journal("nse-coll").Where(l => l.Contains("clients=BA")).ToArray();
                Assert.Equal(2, sent.Length);
                Assert.EndsWith("records=2 amt=3000 clients=BA01,BA02", sent[0]);
                Assert.EndsWith("records=1 amt=1500 clients=BA03", sent[1]);
            }
        }

        [Fact]
        public void IcclTokenOfAnEarlierDayIsRenewedThroughIcclsLogin()
        {
            using (var form = Open("ICCL"))
            {
                Row("RN01", "ICCL", "3001", "A", "FO");
                Call(form, "button1_Click", form, EventArgs.Empty);
                FundAllocation fund = Fund(form);
                string yesterdays = fund.AccessToken;
                // Setting LoginTime a day back makes the token old. loadrecord must log in again,
                // which yields a new token and today's LoginTime, and still send the row.
                fund.LoginTime = DateTime.Now.AddDays(-1);
                Call(form, "loadrecord", File("RN01"));
                Assert.NotEqual(yesterdays, fund.AccessToken);
                Assert.Equal(DateTime.Now.Date, fund.LoginTime.Date);
                Assert.Equal("Under Process", Stored("RN01")["expstatus"].ToString());
            }
        }
    }
}
