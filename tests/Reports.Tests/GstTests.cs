using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OfficeOpenXml;
using Reports.Data;
using Reports.Reports;
using Xunit;

namespace Reports.Tests
{
    /// <summary>The GST export (frmGstExport) on the demo rows of stubs/demo-gst.sql.</summary>
    public class GstTests
    {
        // Opens the screen as the start does, in folder dir, picks the month and registration,
        // presses Export and returns the messages the code showed.
        static List<string> Export(string dir)
        {
            TestDb.Create();
            Dal.AddAppSettings("DBIP", Variables.dbip);
            Dal.AddAppSettings("PORT", Variables.port);
            var texts = new List<string>();
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;
            try
            {
                using (var form = new frmGstExport("BACKOFF^" + Variables.Password))
                {
                    form.Show();
                    Combo(form, "cmbDate").SelectedItem = "2026-11";
                    Combo(form, "cmbDateTo").SelectedItem = "2026-11";
                    Combo(form, "cmbregno").SelectedItem = "27AAACG1234F1Z5";
                    texts = Ui.AutoClose(() => typeof(frmGstExport).GetMethod("button1_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty }));
                }
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
            return texts.Distinct().ToList();
        }

        static ComboBox Combo(Form form, string name) =>
            (ComboBox)typeof(frmGstExport).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        // The data rows (from row 3) of a sheet, each a checker of its cells, keyed by the invoice
        // number in column key. A checker takes column, value pairs; null means an empty cell.
        static Dictionary<string, Action<object[]>> Rows(ExcelWorksheet ws, int key)
        {
            var rows = new Dictionary<string, Action<object[]>>();
            for (int r = 3; ws.Cells[r, key].Value != null; r++)
            {
                int row = r;
                rows.Add(ws.Cells[r, key].Text, cells =>
                {
                    for (int k = 0; k < cells.Length; k += 2) Assert.Equal(cells[k + 1], ws.Cells[row, (int)cells[k]].Value);
                });
            }
            return rows;
        }

        [Fact]
        public void ExportWritesSalesAndPurchasesWithTheTaxSplit()
        {
            string dir = Repo.TempDir();
            File.Copy(Path.Combine(Repo.Root, "WEBGSTTemplate.xlsx"), Path.Combine(dir, "WEBGSTTemplate.xlsx"));
            var shown = Export(dir);
            string file = Path.Combine(dir, "WEBGST_27AAACG1234F1Z5_" + DateTime.Now.ToString("dd_MM_yyyy") + ".xlsx");
            Assert.Contains(new FileInfo(file).FullName + " exported", shown);

            using (var package = new ExcelPackage(new FileInfo(file)))
            {
                var sale = Rows(package.Workbook.Worksheets["SALE"], 6);
                Assert.Equal(4, sale.Count);
                // Intra-state: the combined rate 18 shows as 9 for CGST and for SGST.
                sale["GI2611001"](new object[] { 1, "27AABCG5678K1Z2", 3, "Gauri Traders Pvt Ltd", 4, "Maharashtra", 5, "Maharashtra", 7, "16/11/2026",
                    8, 1180.0, 9, "997152", 11, 1000.0, 14, null, 15, null, 16, 9.0, 17, 90.0, 18, 9.0, 19, 90.0, 24, "No" });
                sale["GC2611001"](new object[] { 1, "27AABCG5678K1Z2", 8, 590.0, 11, 500.0, 16, 9.0, 17, 45.0, 18, 9.0, 19, 45.0 });
                // Inter-state (segment F&O counts as CAP): the whole rate on IGST.
                sale["GI2611002"](new object[] { 1, "24AAFFG4321M1Z7", 3, "Girnar Exports LLP", 4, "Maharashtra", 5, "Gujarat", 7, "20/11/2026",
                    8, 2360.0, 11, 2000.0, 14, 18.0, 15, 360.0, 16, null, 17, null, 18, null, 19, null });
                // No registration: no GSTIN, the branch state as the name, the month's last day.
                sale["GI2611003"](new object[] { 1, "", 3, "Maharashtra", 5, "Karnataka", 7, "30/11/2026", 8, 354.0, 11, 300.0, 14, 18.0, 15, 54.0, 16, null });

                var purchase = Rows(package.Workbook.Worksheets["PURCHASE"], 5);
                Assert.Equal(2, purchase.Count);
                // gstflag CS: rate and tax halved over CGST and SGST.
                purchase["PI-101"](new object[] { 1, "27AADCG1111P1Z3", 2, "Gateway Data Services", 3, "Maharashtra", 4, "Maharashtra", 6, "09/11/2026",
                    7, 1180.0, 9, "Services", 10, 1000.0, 13, null, 14, null, 15, 9.0, 16, 90.0, 17, 9.0, 18, 90.0, 22, "Input Services" });
                // gstflag IG: no invoice number or date, so the bill number and the entry date.
                purchase["B202"](new object[] { 1, "29AAECG2222Q1Z8", 2, "Garuda Networks", 3, "Karnataka", 6, "18/11/2026",
                    7, 590.0, 10, 500.0, 13, 18.0, 14, 90.0, 15, null, 16, null });
            }
        }

        [Fact]
        public void ExportWithoutTemplateSaysItIsMissing()
        {
            string dir = Repo.TempDir();
            Assert.Contains("Template file Missing WEBGSTTemplate.xlsx", Export(dir));
            Assert.Empty(Directory.GetFiles(dir));
        }
    }
}
