/*
 * Opens the client look-up form over the demo party rows, checks its columns and rows, and drives
 * clicks as Windows delivers them. Click and Grid are internal so other test classes reuse them.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Reports.Data;
using Reports.Reports;
using Xunit;

namespace Reports.Tests
{
    /// <summary>The client look-up (frmClienthelp) on the demo PARTYMST rows.</summary>
    public class LookupTests
    {
        /// <summary>Clicks a point of a control through its window messages, as a user's click arrives.</summary>
        internal static void Click(Control control, Point point)
        {
            // WndProc is protected, so it is invoked through reflection to deliver the raw
            // messages.
            var wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            // lParam packs Y in the high word and X in the low word. For example, point (10, 30)
            // becomes (30 << 16) | 10 = 1966090.
            var at = (IntPtr)((point.Y << 16) | point.X);
            // Sends WM_LBUTTONDOWN with wParam 1 (left button held), then WM_LBUTTONUP, which is
            // the pair a real click produces.
            wndProc.Invoke(control, new object[] { Message.Create(control.Handle, 0x201, (IntPtr)1, at) });
            wndProc.Invoke(control, new object[] { Message.Create(control.Handle, 0x202, IntPtr.Zero, at) });
        }

        internal static DataGridView Grid(Form form)
        {
            // The form's private gridControl1 holds the grid, and its first child control is the
            // DataGridView that shows the rows.
            var grid = (Control)form.GetType().GetField("gridControl1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            return (DataGridView)grid.Controls[0];
        }

        [Fact]
        public void ClickingARowReturnsItsCodeAndCloses()
        {
            TestDb.Create();
            var codes = Dal.getTable("select PAR_CODE from PARTYMST").Rows.Cast<DataRow>().Select(r => r["PAR_CODE"].ToString()).ToList();
            // At least two codes are needed, so that row index 1, clicked below, exists.
            Assert.True(codes.Count >= 2);
            // Cleared first, so the final check proves the click set it.
            Dal.Clientcode = string.Empty;
            var form = new frmClienthelp();
            form.Show();
            Application.DoEvents();
            var grid = Grid(form);
            Assert.Equal(new[] { "CODE", "NAME", "UCI CODE", "BRANCH", "SUB BRANCH", "GROUP CLIENT", "EMAIL", "MOBILE" }, grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
            var shown = grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value.ToString()).ToList();
            // Compared after sorting, because the form may order rows differently from the query.
            Assert.Equal(codes.OrderBy(c => c), shown.OrderBy(c => c));

            // A click on the grid's auto-filter row (DevExpress's AutoFilterRowHandle) picks no client.
            var view = form.GetType().GetField("gridView1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            view.GetType().GetMethod("OnRowClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[]
                { new DevExpress.XtraGrid.Views.Grid.RowClickEventArgs(new MouseEventArgs(MouseButtons.Left, 1, 4, 4, 0), -2147483646) });
            Assert.Equal(string.Empty, Dal.Clientcode);
            Assert.True(form.Visible);

            // Targets column 1, row 1, with the click landing 4 pixels inside the cell. That row's
            // code must become Dal.Clientcode.
            var cell = grid.GetCellDisplayRectangle(1, 1, false);
            Click(grid, new Point(cell.X + 4, cell.Y + 4));

            Assert.Equal(shown[1], Dal.Clientcode);
            Assert.False(form.Visible);
        }
    }
}
