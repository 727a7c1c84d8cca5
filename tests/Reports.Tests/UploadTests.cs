/*
 * Exercises the upload screen on a database rebuilt for each test, since xUnit constructs the
 * class once per test. Forms are opened through Ui.Answer so any dialogs they raise are answered
 * or closed. Private fields and handlers are reached by reflection. Select File runs with its file
 * dialog answered by a path written to a temp folder. Converted files land in an output folder
 * beside the program's assembly; Write clears earlier ones there, and Gunzip reads new ones back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Reports.Data;
using Reports.Reports;
using Xunit;

namespace Reports.Tests
{
    /// <summary>
    /// The Upload Data screen (frmUploadFiles) on a fresh stand-in database: first run, the
    /// database and exchange config dialogs, and Select File conversions (button4_Click).
    /// </summary>
    public class UploadTests
    {
        /// <summary>
        /// Covers public and non-public instance members, so Get and Click reach designer fields
        /// and handlers.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        readonly string dir;
        readonly string output = Path.Combine(Path.GetDirectoryName(typeof(frmUploadFiles).Assembly.Location), "output");

        public UploadTests()
        {
            TestDb.Create();
            // Setting DBIP and PORT keeps the form from opening its database dialog. The test that
            // needs that dialog clears DBIP itself.
            Dal.AddAppSettings("DBIP", "127.0.0.1");
            Dal.AddAppSettings("PORT", "1521");
            dir = Repo.TempDir();
        }

        /// <summary>
        /// declaring names the type whose field is read, for when it differs from the runtime type
        /// of o.
        /// </summary>
        static T Get<T>(object o, string field, Type declaring = null) => (T)(declaring ?? o.GetType()).GetField(field, Any).GetValue(o);

        /// <summary>
        /// Calls a handler as its event would, with o as sender and empty arguments.
        /// </summary>
        static void Click(object o, string handler) => o.GetType().GetMethod(handler, Any).Invoke(o, new object[] { o, EventArgs.Empty });

        static frmUploadFiles Open()
        {
            frmUploadFiles form = null;
            // With no file and no handler, any window the constructor opens is closed, and message
            // boxes return Cancel.
            Ui.Answer(() => form = new frmUploadFiles("BACKOFF^pwd"), null);
            form.Show();
            return form;
        }

        /// <summary>Select File for exchange and file type (1 to 5) with the dialog answered by path.</summary>
        List<string> SelectFile(frmUploadFiles form, string exch, int type, string path)
        {
            Get<ComboBox>(form, "cmbexch").SelectedValue = exch;
            // File types are numbered from 1 but the combo from 0, so type 3 selects index 2.
            Get<ComboBox>(form, "cmbfiletype").SelectedIndex = type - 1;
            // Returns the texts of the message boxes button4_Click showed.
            return Ui.Answer(() => Click(form, "button4_Click"), path);
        }

        string Write(string name, params string[] lines)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllLines(path, lines);
            // Deletes outputs named after an earlier run of the same file, so assertions see only
            // what this run wrote.
            foreach (var old in Directory.GetFiles(output, Path.GetFileNameWithoutExtension(name) + "*")) File.Delete(old);
            return path;
        }

        string Gunzip(string name) => frmUploadFiles.Unzip(File.ReadAllBytes(Path.Combine(output, name)));

        const string HoldingHeader = "Member PAN,Week Day,Demat Account,Account Type,UCC,Client Name,Client PAN,ISIN,Security Type,Name of Security,Unit Type,Pledged Qty,Free Qty,Total Qty";

        [Fact]
        public void FirstRunCreatesWeeklyparaSeedsNseAndListsTheStations()
        {
            var form = Open();
            // The first run fills weeklypara with one row per stnmast station. Only the N row gets
            // a login URL and a version.
            var para = Dal.getTable("select stn_code, member_id, login, version from weeklypara");
            var stations = Dal.getTable("select stn_code, memberid from stnmast");
            Assert.Equal(stations.Rows.Count, para.Rows.Count);
            var n = para.Select("stn_code = 'N'")[0];
            Assert.Equal(stations.Select("stn_code = 'N'")[0]["memberid"].ToString(), n["member_id"].ToString());
            Assert.Equal("https://www.devconnect2nse.com/inspectionapi/login", n["login"]);
            Assert.Equal("1.0", n["version"]);
            Assert.All(para.Select("stn_code <> 'N'"), r => Assert.Equal(string.Empty, r["login"].ToString()));
            var exch = Get<ComboBox>(form, "cmbexch");
            Assert.Equal(para.Rows.Count, exch.Items.Count);
            Assert.Equal("N", exch.SelectedValue);
            // The form's exch field follows the combo's selection.
            Assert.Equal("N", Get<string>(form, "exch"));
            form.Close();
        }

        [Fact]
        public void DatabaseDialogSavesServerAndPortWhenDbipIsEmpty()
        {
            // An empty DBIP makes the constructor open the database dialog, which the handler
            // below fills and saves.
            Dal.AddAppSettings("DBIP", string.Empty);
            try
            {
                frmUploadFiles form = null;
                Ui.Answer(() => form = new frmUploadFiles("BACKOFF^pwd"), null, f =>
                {
                    Get<TextBox>(f, "txtip").Text = "127.0.0.1";
                    Get<TextBox>(f, "txtport").Text = "1521";
                    Get<Button>(f, "btnsave").PerformClick();
                });
                Assert.Equal("127.0.0.1", ConfigurationManager.AppSettings["DBIP"]);
                Assert.Equal("1521", ConfigurationManager.AppSettings["PORT"]);
                Assert.True(Get<bool>(form, "validip"));
            }
            finally
            {
                // Restored even on failure, so later tests still find a server setting.
                Dal.AddAppSettings("DBIP", "127.0.0.1");
            }
        }

        [Fact]
        public void ConfigSavesTheStationRowThatLoginReads()
        {
            // Opening the upload form once creates the weeklypara rows that the config form edits.
            Open().Close();
            var cfg = new frmuploadConfig();
            cfg.Show();
            Get<ComboBox>(cfg, "cmbstn").SelectedValue = "M";
            var values = new Dictionary<string, string>
            {
                ["member_id"] = "55001", ["login_id"] = "mcxuser", ["password"] = "Secret#1", ["encryptkey"] = "mcxkey",
                ["memberpan"] = "ABCDE1234F", ["login"] = "http://127.0.0.1:9/mcx/insp/login", ["holdingupload"] = "http://127.0.0.1:9/mcx/insp/holding",
                ["cashupload"] = "http://127.0.0.1:9/mcx/insp/cash", ["eodbankbal"] = "http://127.0.0.1:9/mcx/insp/bank", ["logout"] = "http://127.0.0.1:9/mcx/insp/logout",
                ["version"] = "2.0", ["batchsize"] = "100",
            };
            // Each text box is named txt plus its column name, so the keys of values serve both
            // for filling the form and for reading the saved row back.
            foreach (var v in values) ((TextBox)cfg.Controls["txt" + v.Key]).Text = v.Value;
            // Saving shows exactly one message box, with the text Saved.
            Assert.Equal(new[] { "Saved" }, Ui.Answer(() => Click(cfg, "btnsave_Click"), null));
            cfg.Close();
            var row = Dal.getTable("select * from weeklypara where stn_code = 'M'").Rows[0];
            foreach (var v in values) Assert.Equal(v.Value, row[v.Key].ToString());
            var hl = new holding("M", string.Empty);
            // For file type 4, the URL is the saved holding URL with Daily appended.
            Assert.Equal("http://127.0.0.1:9/mcx/insp/holdingDaily", hl.Geturl("4"));
            Assert.Equal("mcxkey", hold.key);
        }

        [Fact]
        public void WeeklyHoldingBecomesOneFilePerWeekDay()
        {
            var form = Open();
            // Three rows on two week days must split into one file per day, numbered _01 and _02.
            string path = Write("ABCDE1234F_HS_13122026.csv", HoldingHeader,
                "ABCDE1234F,07-12-2026,IN30000110000001,BEN,C001,Ravi Kumar,AAAPK1234A,INE002A01018,EQ,RELIANCE,Shares,10.12345,5,15.12345",
                "ABCDE1234F,08-12-2026,IN30000110000002,BEN,C002,Sita Rao,AAAPR5678B,INE009A01021,EQ,INFOSYS,Shares,0,2.5,2.5",
                "ABCDE1234F,07-12-2026,IN30000110000003,BEN,C003,Amit Shah,AAAPS9012C,INE040A01034,EQ,HDFCBANK,Shares,1.0006,0,1.0006");
            Assert.Contains("files converted " + path, SelectFile(form, "N", 1, path));
            Assert.False(Get<Button>(form, "button3").Enabled, "Upload before the login");
            var first = JObject.Parse(Gunzip("ABCDE1234F_HS_13122026_01.txt.gz"));
            var second = JObject.Parse(Gunzip("ABCDE1234F_HS_13122026_02.txt.gz"));
            // lastWeekDay comes from the date in the file name, not from any row.
            Assert.Equal("13-12-2026", (string)first["lastWeekDay"]);
            Assert.Equal("07-12-2026", (string)first["weekDay"]);
            Assert.Equal("08-12-2026", (string)second["weekDay"]);
            // recId keeps each row's position in the source file, so the second day's file holds
            // recId 2.
            Assert.Equal(new[] { "1", "3" }, first["holdingData"].Select(h => (string)h["recId"]));
            Assert.Equal("2", (string)second["holdingData"][0]["recId"]);
            // Quantities are rounded to three decimals: 10.12345 becomes 10.123, and 1.0006
            // becomes 1.001.
            Assert.Equal(10.123m, (decimal)first["holdingData"][0]["totalPldgQty"]);
            Assert.Equal(1.001m, (decimal)first["holdingData"][1]["totalQty"]);
            Assert.Equal("RELIANCE", (string)first["holdingData"][0]["nameOfCommodity"]);
            form.Close();
        }

        [Fact]
        public void HoldingFileWithAShortRowOrNoDateInItsNameIsNotConverted()
        {
            var form = Open();
            const string row = "ABCDE1234F,07-12-2026,IN30000110000001,BEN,C001,Ravi Kumar,AAAPK1234A,INE002A01018,EQ,RELIANCE,Shares,10,5,15";
            // The middle row has 13 fields instead of 14.
            string path = Write("ABCDE1234F_HS_14122026.csv", HoldingHeader, row,
                "ABCDE1234F,07-12-2026,IN30000110000002,BEN,C002,Sita Rao,AAAPR5678B,INE009A01021,EQ,INFOSYS,Shares,0,2",
                "ABCDE1234F,08-12-2026,IN30000110000003,BEN,C003,Amit Shah,AAAPS9012C,INE040A01034,EQ,HDFCBANK,Shares,1,0,1");
            var shown = SelectFile(form, "M", 1, path);
            Assert.Contains("File is not in proper format", shown);
            Assert.DoesNotContain("files converted " + path, shown);
            // One bad row stops the whole file, and no output is written.
            Assert.Empty(Directory.GetFiles(output, "ABCDE1234F_HS_14122026*"));

            // The period date is read from the name (PAN_HS_ddMMyyyy): without it the error is shown.
            path = Write("ABCDE1234F_HS.csv", HoldingHeader, row);
            foreach (string exch in new[] { "N", "M" })
            {
                shown = SelectFile(form, exch, 1, path);
                Assert.DoesNotContain("files converted " + path, shown);
                // Without the date in the name, both exchanges show an error mentioning length and
                // convert nothing.
                Assert.Contains(shown, t => t.Contains("length"));
            }
            form.Close();
        }

        [Fact]
        public void CashFileIsGzippedAsItIs()
        {
            var form = Open();
            string path = Write("CASH_13122026.csv", "Member PAN,Date,Cash,Cash Equivalent", "ABCDE1234F,13-12-2026,150000.50,25000");
            SelectFile(form, "M", 2, path);
            // The output is the input text unchanged, only gzipped, and its name ends in .gz
            // without .txt.
            Assert.Equal(File.ReadAllText(path), Gunzip("CASH_13122026.gz"));
            form.Close();
        }

        [Fact]
        public void BankBalancesWeeklyAndDailyLayouts()
        {
            var form = Open();
            string weekly = Write("BANK_13122026.csv",
                "Sr.No,Bank Name,Account No,Account Type,Opening Balance,Deposits,Withdrawals,Closing Balance,Balance Date",
                "1,HDFC Bank,50100012345678,Client,1000,500.25,200,1300.25,13-12-2026");
            SelectFile(form, "N", 3, weekly);
            // The weekly layout is compared as exact text after unzipping, not parsed.
            Assert.Equal("{BankBalanceData:[{SrNo:1,Bank Name:HDFC Bank,Account No:50100012345678,Account Type:\"Client\",Opening Balance:\"1000\","
                + "Deposits:\"500.25\",Withdrawals:\"200\",Closing Balance:\"1300.25\",Balance Date:\"13-12-2026\"}]}", Gunzip("BANK_13122026.txt.gz"));

            string daily = Write("BANKD_13122026.csv", "Date,Bank Name,Account No,Closing Balance", "13-12-2026,HDFC Bank,50100012345678,1300.25");
            // The daily layout is file type 5, and its output parses as JSON.
            SelectFile(form, "M", 5, daily);
            var row = JObject.Parse(Gunzip("BANKD_13122026.gz"))["BankBalanceData"][0];
            Assert.Equal("HDFC Bank", (string)row["Bank Name"]);
            Assert.Equal("1300.25", (string)row["Closing Balance"]);

            string wrong = Write("BANKX_13122026.csv", "Date,Bank Name,Closing Balance", "13-12-2026,HDFC Bank,1300.25");
            // A header that fits neither layout yields exactly one message box.
            Assert.Equal(new[] { "File is not in proper format" }, SelectFile(form, "N", 3, wrong));
            form.Close();
        }
    }
}
