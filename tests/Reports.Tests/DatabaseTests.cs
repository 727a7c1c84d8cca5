/*
 * Calls the jobs' own query methods directly on the test database with its demo rows. One test has
 * the upload screen's first load create WEEKLYPARA, and checks that a later load keeps edited
 * values. Another has the allocation form's GetData pick rows per API type, and
 * FundAllocation.getUpdate take a row out of that set. A third has the GST export screen list
 * invoice months and registrations. UseTestDb recreates the database and points DBIP and PORT at
 * it, and the reflection helpers reach private members.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Reports.Data;
using Reports.Reports;
using Xunit;

namespace Reports.Tests
{
    /// <summary>The jobs' own queries on the stand-in database with its demo data.</summary>
    public class DatabaseTests
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        static void UseTestDb()
        {
            TestDb.Create();
            Dal.AddAppSettings("DBIP", Variables.dbip);
            Dal.AddAppSettings("PORT", Variables.port);
        }

        /// <summary>
        /// Fails with a null reference if no field of that name exists on the form's type.
        /// </summary>
        static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, Any).GetValue(form);
        }

        static void Call(object form, string method, params object[] args)
        {
            form.GetType().GetMethod(method, Any).Invoke(form, args);
        }

        [Fact]
        public void UploadDataLaterRunsKeepWhatConfigSaved()
        {
            UseTestDb();
            // A fresh database has no WEEKLYPARA; the first load of frmUploadFiles creates it.
            Assert.False(Dal.Exist("select table_name from user_tables where table_name='WEEKLYPARA' "));
            using (var form = new frmUploadFiles("BACKOFF^backoff"))
                Ui.AutoClose(() => Call(form, "frmUploadFiles_Load", form, EventArgs.Empty));
            Assert.True(Dal.Exist("select table_name from user_tables where table_name='WEEKLYPARA' "));
            // These edits to station N's login and station B's member_id must survive the second
            // load.
            TestDb.Exec("update weeklypara set login='http://127.0.0.1:9/login' where stn_code='N'");
            TestDb.Exec("update weeklypara set member_id='3999' where stn_code='B'");
            using (var form = new frmUploadFiles("BACKOFF^backoff"))
                Ui.AutoClose(() => Call(form, "frmUploadFiles_Load", form, EventArgs.Empty));
            DataTable t = Dal.getTable("select stn_code, member_id, login from weeklypara order by stn_code");
            // Rows are ordered by stn_code, so N is row 2. M keeps the member id 56001 taken from
            // the demo data.
            Assert.Equal(new[] { "B=3999", "M=56001", "N=90001" }, t.Rows.Cast<DataRow>().Select(r => r["stn_code"] + "=" + r["member_id"]));
            Assert.Equal("http://127.0.0.1:9/login", t.Rows[2]["login"]);
        }

        [Fact]
        public void AllocationGetDataTakesTodaysOpenRowsOfItsApiType()
        {
            UseTestDb();
            using (var form = new frmAllocation("BACKOFF^backoff"))
            {
                ((System.Timers.Timer)typeof(frmAllocation).GetField("aTimer", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Stop();
                Func<string, string[]> getData = api =>
                {
                    // The private Apitype field is set directly, with no combo box involved.
                    form.GetType().GetField("Apitype", Any).SetValue(form, api);
                    string data = form.GetData();
                    // An empty result means no rows at all; otherwise the rows are separated by
                    // '^'.
                    return data == string.Empty ? new string[0] : data.Split('^');
                };
                // cliCode (field 5) and the amount appended as field 15, per API type: NSE's
                // release (segfrom OLD) goes with 0; the earlier day's and the processed rows stay out.
                Func<string[], string[]> summary = lines => lines.Select(l => l.Split(',')).Select(f => f[5] + "=" + Convert.ToDouble(f[15])).OrderBy(s => s).ToArray();
                string[] nse = getData("NSE");
                Assert.Equal(new[] { "C001=1000.5", "C002=0" }, summary(nse));
                Assert.Equal(new[] { "C003=500" }, summary(getData("GLOBE")));
                Assert.Equal(new[] { "C004=750.25" }, summary(getData("ICCL")));
                Assert.Equal(new[] { "C001=300" }, summary(getData("ORBIS")));
                // Each NSE line has 17 fields: the 15-field export, then the amount at index 15
                // and the rowid at index 16.
                Assert.All(nse, l => Assert.Equal(17, l.Split(',').Length));
                Assert.All(nse, l => Assert.Equal(DateTime.Now.ToString("dd-MMM-yyyy"), l.Split(',')[0]));

                // The appended rowid is what FundAllocation marks the accepted row by.
                string[] c001 = nse.First(l => l.Split(',')[5] == "C001").Split(',');
                var fund = new FundAllocation("90001", "user", "secret", "http://127.0.0.1:9/", "CM", "1.0", "NSE", "1");
                // getUpdate takes the type, ackno, client, rowid and amount. After it runs, C001
                // no longer comes back from GetData, and its row holds Under Process with the
                // ackno.
                fund.getUpdate("NSE", "ACK1", "C001", c001[16], 1000.5);
                Assert.Equal(new[] { "C002=0" }, summary(getData("NSE")));
                Assert.Equal("Under Process", Dal.getTable("select expstatus from ccfundupload where ackno='ACK1' and clientcd='C001' and segto='CM'").Rows[0]["expstatus"]);
            }
        }

        [Fact]
        public void GstExportListsMonthsNewestFirstAndRegistrations()
        {
            UseTestDb();
            // Two client_invoice months are expected, later first. The cdclient_invoice row's
            // month is not listed, and the 23:00 row on a month's last day still falls in that
            // month.
            TestDb.Exec("delete from client_invoice");
            TestDb.Exec("delete from gstnmaster");
            TestDb.Exec("insert into client_invoice (clientcode, webtel_invno, wdate) values ('G1', 'I1', to_date('05/09/2026', 'dd/MM/yyyy'))");
            TestDb.Exec("insert into client_invoice (clientcode, webtel_invno, wdate) values ('G1', 'I2', to_date('31/10/2026 23:00:00', 'dd/MM/yyyy hh24:mi:ss'))");
            TestDb.Exec("insert into client_invoice (clientcode, webtel_invno, wdate) values ('G1', 'I3', to_date('01/10/2026', 'dd/MM/yyyy'))");
            TestDb.Exec("insert into cdclient_invoice (clientcode, webtel_invno, wdate) values ('G1', 'I4', to_date('01/12/2026', 'dd/MM/yyyy'))");
            TestDb.Exec("insert into gstnmaster (gststatecode, gstnregno, apptype) values ('27', '27AAACG1234F1Z5', 'CAP')");
            TestDb.Exec("insert into gstnmaster (gststatecode, gstnregno, apptype) values ('27', '27AAACG1234F1Z5', 'CUR')");
            TestDb.Exec("insert into gstnmaster (gststatecode, gstnregno, apptype) values ('24', '24AAACG1234F1Z9', 'CAP')");
            // A registration that appears twice is listed once, and the row with an empty
            // gstnregno is left out.
            TestDb.Exec("insert into gstnmaster (gststatecode, gstnregno, apptype) values ('29', '', 'CAP')");
            using (var form = new frmGstExport("BACKOFF^backoff"))
            {
                Call(form, "intcombo");
                Assert.Equal(new object[] { "2026-10", "2026-09" }, Field<ComboBox>(form, "cmbDate").Items.Cast<object>());
                Assert.Equal(new object[] { "2026-10", "2026-09" }, Field<ComboBox>(form, "cmbDateTo").Items.Cast<object>());
                Assert.Equal("2026-10", Field<ComboBox>(form, "cmbDate").SelectedItem);
                Assert.Equal(new[] { "24AAACG1234F1Z9", "27AAACG1234F1Z5" }, Field<ComboBox>(form, "cmbregno").Items.Cast<string>().OrderBy(s => s));
            }
        }
    }
}
