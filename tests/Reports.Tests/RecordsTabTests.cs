/*
 * Seeds CCFUNDUPLOAD with rows that each differ from a matching row in one field. It then opens
 * the allocation form, switches to its second tab and checks that the listed clients are exactly
 * those passing every filter.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Reports.Data;
using Reports.Reports;
using Xunit;

namespace Reports.Tests
{
    /// <summary>The Records tab of the allocation screen (frmAllocation.GetDataRecords).</summary>
    public class RecordsTabTests
    {
        /// <summary>
        /// Builds the insert by concatenation. A null expstatus becomes SQL null and any other
        /// value is quoted. The date is formatted to fit the to_date mask.
        /// </summary>
        static void Row(string client, DateTime date, string clgcorp, string cmcode, string expstatus)
        {
            TestDb.Exec("insert into CCFUNDUPLOAD (clientcd, funddate, segfrom, segto, ucccode, clgcorp, cmcode, amount, deposit, export, expstatus) values ('"
                + client + "', to_date('" + date.ToString("dd/MM/yyyy HH:mm:ss") + "','dd/MM/yyyy hh24:mi:ss'), 'NEW', 'CM', 'U" + client + "', '"
                + clgcorp + "', '" + cmcode + "', 1000, 1000, 'line', " + (expstatus == null ? "null" : "'" + expstatus + "'") + ")");
        }

        [Fact]
        public void ListsTodaysProcessedRowsOfTheApiType()
        {
            TestDb.Create();
            // Emptied first, so rows from the demo data cannot appear in the list.
            TestDb.Exec("delete from CCFUNDUPLOAD");
            DateTime now = DateTime.Now;
            // A1 and A2 are the only rows dated today with clgcorp NCL, cmcode M1 and a non-null
            // expstatus. Each B row breaks exactly one of these.
            Row("A1", now, "NCL", "M1", "Under Process");
            Row("A2", now, "NCL", "M1", "Process successfully");
            Row("B1", now, "NCL", "M1", null);                       // not sent yet
            Row("B2", now.AddDays(-1), "NCL", "M1", "Under Process"); // another day
            Row("B3", now, "ICCL", "M1", "Under Process");           // ICCL's
            Row("B4", now, "NCL", "M50302", "Under Process");        // GLOBE's

            frmAllocation form = null;
            // AutoClose closes any window the constructor opens while it runs.
            Ui.AutoClose(() => form = new frmAllocation(Variables.Database + "^" + Variables.Password));
            form.bStart = false;
            form.Show();
            Application.DoEvents();
            // The login keeps the chosen API type.
            typeof(frmAllocation).GetField("Apitype", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, "NSE");
            var tabs = (TabControl)typeof(frmAllocation).GetField("tabControl1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            // Selecting index 1 raises the tab change, and DoEvents lets the grid fill before it
            // is read.
            tabs.SelectedIndex = 1;
            Application.DoEvents();

            var grid = LookupTests.Grid(form);
            // The column is located by its header text, not by position.
            int client = grid.Columns.Cast<DataGridViewColumn>().First(c => c.HeaderText == "CLIENTCD").Index;
            var clients = grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[client].Value.ToString()).OrderBy(c => c);
            Assert.Equal(new[] { "A1", "A2" }, clients);
            form.Close();
        }
    }
}
