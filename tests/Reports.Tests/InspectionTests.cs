/*
 * Tests the Upload Data screen's login and upload against local inspection services. Each test
 * gets a new instance, so the constructor runs each time: it recreates the database and starts the
 * services. It shows frmUploadFiles, which creates WEEKLYPARA, then rewrites the N, B and M rows
 * with the accounts from stubs/accounts.json and the service paths. It then loads the screen again
 * so that the exchange list picks those rows up. Tests call the login and upload handlers through
 * reflection under Ui.Answer, and check the list box, the saved reply file and the service
 * journal; Dispose closes the form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Reports.Data;
using Reports.Reports;
using Xunit;

namespace Reports.Tests
{
    /// <summary>
    /// Login and upload of the Upload Data screen (holding.GetLogin, frmUploadFiles.GetLogin and
    /// button3_Click) against the inspection stand-ins of stubs/Services, with WEEKLYPARA rows
    /// pointing at them.
    /// </summary>
    public class InspectionTests : IDisposable
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// Only the inspection section of accounts.json is kept, holding one account per station
        /// code.
        /// </summary>
        static readonly JObject accounts = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(Repo.Root, "stubs", "accounts.json")))["inspection"];
        /// <summary>
        /// The paths per station are login, holding upload, cash upload and bank balance upload, in
        /// the column order the insert below uses.
        /// </summary>
        static readonly Dictionary<string, string[]> paths = new Dictionary<string, string[]>
        {
            ["N"] = new[] { "nse/insp/login", "nse/insp/tradingHoldingUpload/", "nse/insp/tradingCashAndCashEquivalentUpload/", "nse/insp/tradingEodBalanceUpload/" },
            ["B"] = new[] { "bse/insp/login", "bse/insp/holdingUpload", "bse/insp/cashUpload", "bse/insp/bankBalanceUpload" },
            ["M"] = new[] { "mcx/insp/login", "mcx/insp/holdingUpload", "mcx/insp/cashUpload", "mcx/insp/bankBalanceUpload" },
        };
        readonly frmUploadFiles form;

        /// <summary>
        /// A fresh database, the stand-ins, and the screen after its first run (which creates
        /// WEEKLYPARA); then the N, B and M rows get the stand-in accounts and addresses, and the
        /// exchange list is bound again.
        /// </summary>
        public InspectionTests()
        {
            TestDb.Create();
            Services.Start();
            Dal.AddAppSettings("DBIP", "127.0.0.1");
            Dal.AddAppSettings("PORT", "1521");
            form = new frmUploadFiles("BACKOFF^pwd");
            form.Show();
            foreach (var station in paths.Keys)
            {
                var a = accounts[station];
                // Each path gets the service URL prefix and is quoted as an SQL literal.
                string[] p = paths[station].Select(x => "'" + Services.Url + x + "'").ToArray();
                // The station's row is deleted first, so after the insert each station has exactly
                // one row.
                TestDb.Exec("delete from weeklypara where stn_code='" + station + "'");
                TestDb.Exec("insert into weeklypara(stn_code, stn_name, member_id, login_id, password, encryptkey, login, holdingupload, cashupload, eodbankbal, version, batchsize) values ('"
                    + station + "', '" + station + "SE', '" + a["memberCode"] + "', '" + a["loginId"] + "', '" + a["password"] + "', '" + a["key"] + "', "
                    + string.Join(", ", p) + ", '1.0', 0)");
            }
            // This second load makes the exchange list bind the rewritten rows.
            Call("frmUploadFiles_Load", form, EventArgs.Empty);
        }

        public void Dispose() => form.Dispose();

        object Call(string method, params object[] args) => form.GetType().GetMethod(method, Any).Invoke(form, args);

        T Field<T>(string name) => (T)form.GetType().GetField(name, Any).GetValue(form);

        string Listed() => string.Join("\n", Field<ListBox>("listBox1").Items.Cast<object>());

        [Theory]
        [InlineData("N")]
        [InlineData("B")]
        [InlineData("M")]
        public void Login_keeps_the_token(string station)
        {
            // No message handler, and no dialog on the way; the credentials and the reply stay off
            // the disk.
            File.Delete("login.gz");
            // Both files are removed first, so the final check only sees files that this login
            // writes.
            File.Delete("resp.txt");
            var hl = new holding(station, string.Empty);
            // Ui.Answer returns the texts shown; an empty result means no dialog opened.
            Assert.Empty(Ui.Answer(hl.GetLogin));
            Assert.True(hl.IsLogin);
            Assert.Equal("601", hl.nLogin.code);
            Assert.False(string.IsNullOrEmpty(hl.nLogin.token));
            Assert.Contains("insp-" + station + " login " + accounts[station]["memberCode"] + "/" + accounts[station]["loginId"], Services.JournalText());
            Assert.False(File.Exists("login.gz") || File.Exists("resp.txt"));
        }

        [Fact]
        public void Login_errors_are_listed_and_leave_upload_off()
        {
            // With a wrong password, code 701 is listed and button3 stays disabled.
            TestDb.Exec("update weeklypara set password='Wrong#1' where stn_code='N'");
            Ui.Answer(() => Call("GetLogin"));
            Assert.False(Field<Button>("button3").Enabled);
            Assert.Contains("Error No. : 701", Listed());

            // A login address the service doesn't know: the failed status is listed, and no box opens.
            TestDb.Exec("update weeklypara set login='" + Services.Url + "nse/login' where stn_code='N'");
            Assert.Empty(Ui.Answer(() => Call("GetLogin")));
            Assert.False(Field<Button>("button3").Enabled);
            Assert.Contains("Error : NotFound", Listed());
        }

        /// <summary>
        /// One upload per exchange through Upload (button3_Click) after the screen's login: the
        /// stand-in's count comes back in the saved reply (_res.txt) or the list.
        /// </summary>
        [Theory]
        [InlineData("N", "1-Holding Statment", "ABCDE1234F_HS_13122026_01.txt.gz", "\"records\":3")]
        [InlineData("B", "1-Holding Statment", "ABCDE1234F_HS_13122026_01.txt.gz", "\"records\":3")]
        [InlineData("M", "3-Bank Account Balances", "Bank_13122026.json", "\"rows\":2")]
        public void Upload_reply_shows_the_count(string station, string type, string name, string count)
        {
            string file = Path.Combine(Repo.TempDir(), name);
            if (name.EndsWith(".gz"))
            {
                // Three holding records with recIds 1 to 3 are gzip-compressed, which the service
                // should count as "records":3.
                string json = "{\"memberPan\":\"ABCDE1234F\",\"lastWeekDay\":\"13-12-2026\",\"weekDay\":\"13-12-2026\",\"versionNo\":1.0,\"holdingData\":["
                    + string.Join(",", Enumerable.Range(1, 3).Select(i => "{\"recId\":\"" + i + "\",\"isin\":\"INE000A0100" + i + "\",\"totalQty\":10.0,\"action\":\"A\"}")) + "]}";
                using (var gz = new GZipStream(File.Create(file), CompressionMode.Compress))
                {
                    var bytes = Encoding.UTF8.GetBytes(json);
                    gz.Write(bytes, 0, bytes.Length);
                }
            }
            else
                File.WriteAllText(file, "{BankBalanceData:[{MemberPAN:ABCDE1234F,Bank Name:HDFC,Account No:1,Balance:500},{MemberPAN:ABCDE1234F,Bank Name:SBI,Account No:2,Balance:70}]}");
            // GetFileNameWithoutExtension strips only the last extension, so
            // ABCDE1234F_HS_13122026_01.txt.gz gives ABCDE1234F_HS_13122026_01.txt_res.txt. The
            // file is deleted first so that an old reply cannot satisfy the check.
            string result = Field<string>("_path") + @"\" + Path.GetFileNameWithoutExtension(file) + "_res.txt";
            File.Delete(result);

            Field<ComboBox>("cmbexch").SelectedValue = station;
            Ui.Answer(() => Call("GetLogin"));
            Assert.True(Field<Button>("button3").Enabled, Listed());
            Field<ComboBox>("cmbfiletype").Text = type;
            // The file path is passed to Ui.Answer together with the upload handler.
            Ui.Answer(() => Call("button3_Click", form, EventArgs.Empty), file);

            // The count is accepted either from the list or from the saved reply file.
            string reply = Listed() + (File.Exists(result) ? File.ReadAllText(result) : string.Empty);
            Assert.Contains(count, reply);
            Assert.Contains(name + " by " + accounts[station]["memberCode"], Services.JournalText());
        }

        [Fact]
        public void Upload_refused_by_the_server_is_shown_and_the_screen_stays_usable()
        {
            // Station M's bank balance address is pointed at a path the service does not serve,
            // which yields the 404.
            TestDb.Exec("update weeklypara set eodbankbal='" + Services.Url + "mcx/none' where stn_code='M'");
            string file = Path.Combine(Repo.TempDir(), "Bank_13122026.json");
            File.WriteAllText(file, "{BankBalanceData:[{MemberPAN:ABCDE1234F,Bank Name:HDFC,Account No:1,Balance:500}]}");
            Field<ComboBox>("cmbexch").SelectedValue = "M";
            Ui.Answer(() => Call("GetLogin"));
            Field<ComboBox>("cmbfiletype").Text = "3-Bank Account Balances";
            var shown = Ui.Answer(() => Call("button3_Click", form, EventArgs.Empty), file);
            Assert.Contains(shown, t => t.Contains("(404)"));
            Assert.DoesNotContain(shown, t => t.StartsWith("files Uploded"));
            // After the refusal, button3, button4 and the file type box must all be usable again.
            Assert.True(Field<Button>("button3").Enabled && Field<Button>("button4").Enabled && Field<ComboBox>("cmbfiletype").Enabled);
        }
    }
}
