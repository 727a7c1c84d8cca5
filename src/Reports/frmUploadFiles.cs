/*
 * A form that turns holding-statement and bank-balance CSV files into JSON output files, mostly
 * gzip-compressed, in an output folder beside the executable, and posts a chosen output file to an
 * upload endpoint after a login. The constructor fills Variables with the database name, password,
 * host and port, either from its '^'-separated argument or from a licence lookup, and opens
 * Formconfig when no DBIP setting exists. Load creates and seeds the WEEKLYPARA table when it is
 * missing, binds the exchange list to it and creates the output folder. The file-type digit joined
 * to the exchange code, such as "1N", picks the loader and converter on Select File and picks the
 * uploader on Upload. Loaders fill the hold dictionaries, and the converters called right after
 * them write those dictionaries out.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Reports.Data;
using Reports.InsData;
using Reports.Logs;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Net;
using System.Globalization;
using System.Runtime;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace Reports.Reports
{
    public partial class frmUploadFiles : Form
    {

        /// <summary>
        /// Assigned the invariant culture in the constructor; the parsing code below passes
        /// CultureInfo.InvariantCulture directly instead of reading this field.
        /// </summary>
        protected System.Globalization.CultureInfo provider;
        /// <summary>
        /// Replaced by a new instance on each login in GetLogin. The upload methods read hl.nLogin
        /// for the token, member code and login id, and hl.Geturl for the target, so Upload can
        /// only work after a login has set it.
        /// </summary>
        holding hl;
        /// <summary>
        /// Set only while the configuration dialog is shown from the constructor; Fc_FormClosing
        /// reads its Valid flag when that dialog closes.
        /// </summary>
        Formconfig fc;
        /// <summary>
        /// Exchange code taken from the combo's selected value. GetLogin passes it to the holding
        /// constructor, and the value "B" hides the file path controls.
        /// </summary>
        string exch;
        /// <summary>
        /// Output folder, set in Load to the executable's folder plus \output. Every converter
        /// writes into it, and both file dialogs open in it.
        /// </summary>
        string _path;
        /// <summary>
        /// Allocation form, created each time button5 is clicked; button5 starts hidden.
        /// </summary>
        frmAllocation alc;
        /// <summary>
        /// Starts true. Cleared whenever DBIP is found missing in the constructor, and set back to
        /// true by Fc_FormClosing only when the config dialog ends with Valid.
        /// </summary>
        bool validip = true;

        /// <summary>
        /// param must hold at least two '^'-separated parts, or parameters[1] throws
        /// IndexOutOfRangeException. For example "DB^PWD" sets Database to DB and Password to PWD,
        /// while "X^CLOUD" takes both values from the licence lookup instead.
        /// </summary>
        public frmUploadFiles(string param)
        {

            InitializeComponent();

            provider = CultureInfo.InvariantCulture;
            // An empty argument skips all of the setup below and only logs, so Variables keep
            // whatever values they already had and no config dialog appears.
            if (param != string.Empty)
            {
                var parameters = param.Split('^');
                string cloudresult = string.Empty;

                // With CLOUD as the second part, the database name and password come from a remote
                // lookup keyed by licence number instead of from the argument.
                if (parameters[1] == "CLOUD")
                {
                    Dal.AddAppSettingsadd("LICNO", "");
                    // A licence number already stored in the settings is used as it is; an empty
                    // one makes the user type one into an input box.
                    var licno = ConfigurationManager.AppSettings["LICNO"];
                    if (licno == "")
                    {
                        licno = Microsoft.VisualBasic.Interaction.InputBox("Enter Licence  No.", "Licence Confirmation", "", 100, 100);

                    }

                    // If the input box is left empty, no request is sent and cloudresult stays
                    // empty, so the Split below yields a single element.
                    if (licno != "")
                    {
                        try
                        {
                            // The request is one string: a version text, then $$$, an operation
                            // name, BACKOFF and the licence number joined by $. The licence number
                            // is written to the settings only after the request returns without
                            // throwing.
                            cloudresult = Dal.SendRequest("4.05" + "$$$" + "GetPasswordAndValidDate" + "$" + "BACKOFF" + "$" + licno);
                            Dal.AddAppSettings("LICNO", licno);
                        }
                        catch (Exception ex)
                        {
                            // A failed request is only shown; execution carries on with
                            // cloudresult still empty.
                            MessageBox.Show(ex.Message);
                        }
                    }
                    // The reply is read as Database$Password, taking elements 0 and 1 of a '$'
                    // split. For a reply "DB$PW", Database becomes DB and Password becomes PW; any
                    // further '$' parts are ignored.
                    Variables.Database = cloudresult.Split('$')[0];
                    Variables.Password = cloudresult.Split('$')[1];
                }
                else
                {
                    // Outside the CLOUD case the argument itself carries both values: part 0 is
                    // the database and part 1 the password.
                    Variables.Database = parameters[0];
                    Variables.Password = parameters[1];
                }

                // A missing or empty DBIP setting opens Formconfig modally. ShowDialog blocks the
                // constructor until the dialog closes, and the FormClosing hook lets validip
                // follow its Valid flag.
                if (!ConfigurationManager.AppSettings.AllKeys.Contains("DBIP") || ConfigurationManager.AppSettings["DBIP"] == string.Empty)
                {
                    validip = false;
                    fc = new Formconfig();
                    fc.FormClosing += Fc_FormClosing;
                    fc.ShowDialog();

                }
                // The setting is read again after the dialog; if it is still null or empty, the
                // dialog is shown a second time with the same hook.
                Variables.dbip = ConfigurationManager.AppSettings["DBIP"];
                if (Variables.dbip == null || Variables.dbip == string.Empty)
                {
                    validip = false;
                    fc = new Formconfig();
                    fc.FormClosing += Fc_FormClosing;
                    fc.ShowDialog();
                }
                // Read last, after any dialogs, so whatever value is present at that point is
                // used. PORT is taken as it is, even when it is missing.
                Variables.dbip = ConfigurationManager.AppSettings["DBIP"];
                Variables.port = ConfigurationManager.AppSettings["PORT"];



            }
            else
                LogWriter.WriteLog("PARAMETER NOT FOUND");

        }


        /// <summary>
        /// Can only raise validip: a dialog closed without Valid leaves it false, and the
        /// constructor continues either way.
        /// </summary>
        private void Fc_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (fc != null)
                if (fc.Valid)
                {
                    validip = true;
                }
        }

        /// <summary>
        /// Once the list is bound, SelectedValue is the stn_code column of WEEKLYPARA; before
        /// binding it is null and exch keeps its previous value. Exchange "B" hides the path label,
        /// box and Select File button; Select File's switch has no "B" cases, while Upload's does.
        /// </summary>
        private void cmbexch_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbexch.SelectedValue != null)
                exch = cmbexch.SelectedValue.ToString();
            if (exch == "B")
            {
                label2.Visible = false;
                txtpath.Visible = false;
                button4.Visible = false;
            }
            else
            {
                label2.Visible = true;
                txtpath.Visible = true;
                button4.Visible = true;
            }
        }

        /// <summary>
        /// Opens the upload configuration dialog modally; nothing in this form reads a result from
        /// it.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            frmuploadConfig fuc = new frmuploadConfig();
            fuc.ShowDialog();
        }

        /// <summary>
        /// Login requires an exchange to be selected. The wait cursor covers GetLogin, which blocks
        /// the UI thread until it returns.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (cmbexch.SelectedValue != null)
            {
                Cursor.Current = Cursors.WaitCursor;
                GetLogin();
                Cursor.Current = Cursors.Default;

            }
            else
                MessageBox.Show("Select Exchange");
        }

        /// <summary>
        /// Creates a new hl for the current exch and hooks clMessage to the list box before calling
        /// GetLogin, so messages raised during the login are shown. On success Upload is enabled
        /// and Login and the exchange list are locked, so the exchange cannot change during the
        /// session. Exceptions are shown, not rethrown; an AggregateException shows one box per
        /// inner exception.
        /// </summary>
        private void GetLogin()
        {
            try
            {
                hl = new holding(exch, string.Empty);
                hl.clMessage += Hl_clMessage;
                hl.GetLogin();
                if (hl.IsLogin)
                {
                    button3.Enabled = true;
                    button2.Enabled = false;
                    cmbexch.Enabled = false;
                }
                else
                    button3.Enabled = false;

            }
            catch (AggregateException ex)
            {
                foreach (var ie in ex.InnerExceptions)
                {
                    MessageBox.Show(ie.Message);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Marshals the add through listBox1.Invoke, so it can be raised from a worker thread; null
        /// and empty messages are dropped.
        /// </summary>
        private void Hl_clMessage(string message)
        {
            if (message != null)
                if (message != string.Empty)
                    listBox1.Invoke(new Action(() => listBox1.Items.Add(message)));
        }

        /// <summary>
        /// Same marshalling as Hl_clMessage but through the form; used for status lines and server
        /// replies. Invoke waits until the item has been added.
        /// </summary>
        private void lbmsg(string Mes)
        {
            if (Mes != null)
                if (Mes != string.Empty)
                    this.Invoke(new MethodInvoker(() => listBox1.Items.Add(Mes)));
        }

        /// <summary>
        /// Schema setup runs only when user_tables lacks WEEKLYPARA, so it happens once per schema.
        /// The table gets one row per stnmast station, member ids copied from stnmast, and endpoint
        /// URLs with version 1.0 and batch size 0 for station N only. The DML is followed by an
        /// explicit commit.
        /// </summary>
        private void frmUploadFiles_Load(object sender, EventArgs e)
        {
            if (!Dal.Exist("select table_name from user_tables where table_name='WEEKLYPARA' "))
            {
                // The name is unquoted, so the database stores it in upper case, which is what the
                // existence check above looks for. stn_code holds one character, so each exchange
                // value used in the file keys below is a single letter.
                Dal.Excuteddl(
                      "create table weeklypara(stn_code varchar2(1),stn_name varchar2(50),member_id varchar2(10),login_id varchar2(16),password varchar2(50),login varchar2(100),holdingupload varchar2(100),cashupload varchar2(100),eodbankbal varchar2(100),logout varchar2(100),memberpan varchar2(11),encryptkey varchar2(350),batchsize number(12,0),version varchar2(5))");

                // Inserts only the stations not already present, so running this again adds no
                // duplicate rows.
                Dal.Excutecomd("insert into WEEKLYPARA(stn_code, stn_name, member_id) select stn_code, stn_name, memberid  from stnmast s where not EXISTS(select stn_code from WEEKLYPARA h where h.stn_code = s.stn_code)");
                // member_id is refreshed from stnmast on every row; a row whose station is missing
                // from stnmast gets null.
                Dal.Excutecomd("update WEEKLYPARA h set h.member_id=(select a.memberid from stnmast a where a.stn_code = h.stn_code)");
                Dal.Excutecomd("update WEEKLYPARA set  login = 'https://www.devconnect2nse.com/inspectionapi/login', HOLDINGUPLOAD = 'https://www.devconnect2nse.com/inspectionapi/tradingHoldingUpload/', CASHUPLOAD = 'https://www.devconnect2nse.com/inspectionapi/tradingCashAndCashEquivalentUpload/', EODBANKBAL = 'https://www.devconnect2nse.com/inspectionapi/tradingEodBalanceUpload/', logout = 'https://www.devconnect2nse.com/inspectionapi/logout',Version='1.0',BATCHSIZE='0'  where STN_CODE='N'");
                Dal.Excutecomd("commit");

            }
            // Upload starts disabled; a successful login, or a successful holding load after a
            // login, enables it.
            button3.Enabled = false;
            // Every WEEKLYPARA row becomes an exchange entry, showing stn_name and using stn_code
            // as the value.
            var dts = Dal.getTable("select stn_code, stn_name from  weeklypara");
            cmbexch.DataSource = dts;
            cmbexch.DisplayMember = "stn_name";
            cmbexch.ValueMember = "stn_code";
            // N is the default exchange and is selected in the list once it is bound (binding
            // raises SelectedIndexChanged, which sets exch, so it is set after).
            exch = "N";
            cmbexch.SelectedValue = exch;
            // The output folder sits beside the executing assembly and is created when missing.
            // \output is appended to _path only after the check, so all later code sees the full
            // folder path.
            _path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (!Directory.Exists(_path + @"\output"))
            {
                Directory.CreateDirectory(_path + @"\output");
            }
            _path = _path + @"\output";


        }

        /// <summary>
        /// Gzips the UTF-8 bytes of a string in memory. The GZipStream must be disposed before
        /// ToArray, because disposal flushes the last compressed block and the gzip footer; calling
        /// ToArray inside the inner using would return a truncated archive. Unzip reverses the
        /// process.
        /// </summary>
        public byte[] Zip(string inputStr)
        {


            var bytes = Encoding.UTF8.GetBytes(inputStr);

            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    using (var sw = new GZipStream(memoryStream, CompressionMode.Compress))
                        sw.Write(bytes, 0, bytes.Length);

                    return memoryStream.ToArray();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Reverses Zip: decompresses gzip bytes and decodes the result as UTF-8. Input that is not
        /// gzip makes the GZipStream throw. Used on the response body in uploadfile.
        /// </summary>
        public static string Unzip(byte[] bytes)
        {
            using (var memoryStream = new MemoryStream(bytes))
            {
                using (var outputStream = new MemoryStream())
                {
                    using (var decompressStream = new GZipStream(memoryStream,
                    CompressionMode.Decompress))
                        decompressStream.CopyTo(outputStream);

                    return Encoding.UTF8.GetString(outputStream.ToArray());
                }
            }
        }

        /// <summary>
        /// Writes one file per member entry in hsWeekly. The name is PAN in upper case, _HS_,
        /// lastWeekDay without dashes, then the entry counter in two digits. For example, the third
        /// key gives PAN_HS_ddMMyyyy_03.txt.gz.
        /// </summary>
        private void Convertfileshs()
        {
            // Starts at 1, so the files of the first hsWeekly key end in _01 and those of the
            // tenth end in _10.
            int fileNo = 1;

            foreach (var memberBatch in hold.hsWeekly.Values)
            {


                foreach (var memberdata in memberBatch.HN.Values)
                {

                    // Key "1M" gets the JSON as plain .txt; any other key gets the same JSON
                    // gzipped by Zip and named .txt.gz.
                    if (cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue == "1M")
                    {
                        File.WriteAllText(_path + @"\" + memberdata.memberPan.ToUpper() + "_HS_" + memberdata.lastWeekDay.Replace("-", "") + "_" + fileNo.ToString("00") + ".txt", JsonConvert.SerializeObject(memberdata));
                    }
                    else
                    {
                        // File.Create replaces an existing file of the same name, so converting
                        // the same source again overwrites the earlier output.
                        var fs = File.Create(_path + @"\" + memberdata.memberPan.ToUpper() + "_HS_" + memberdata.lastWeekDay.Replace("-", "") + "_" + fileNo.ToString("00") + ".txt" + ".gz");
                        var buffer = Zip(JsonConvert.SerializeObject(memberdata));

                        fs.Write(buffer, 0, buffer.Length);
                        fs.Close();
                    }
                }
                // fileNo counts hsWeekly keys, not members, so each key's files get their own suffix.
                fileNo++;
            }

        }

        /// <summary>
        /// Loads a holding statement CSV into hsMcx, which is cleared first so an earlier file's data
        /// is not kept. Quotes are removed before splitting on commas, so a comma inside a quoted
        /// field shifts the columns and fails the 14-field check. Returns false, after showing why,
        /// when the file was not read whole; the caller then converts nothing.
        /// </summary>
        private bool LoadRecordsmcx(string filename)
        {
            try
            {
                // The whole file is read at once; a missing or locked file throws and is handled
                // by the catch below.
                var lines = File.ReadAllLines(filename);
                int cnt;

                // recId counts data rows across the whole file, so ids run 1, 2, 3 over all groups
                // rather than restarting per group.
                int recordNo = 1;

                if (hold.hsMcx == null)
                {
                    hold.hsMcx = new Dictionary<string, Memberdata_batchmcx>();
                }
                else
                {
                    hold.hsMcx.Clear();
                }


                Memberdatamcx memberdata = new Memberdatamcx();

                foreach (string line in lines)
                {
                    var recd = line.Replace(@"""", "").Split(',');

                    // Any row whose first field is MEMBER PAN, in any letter case, is treated as a
                    // header and skipped, wherever it appears in the file.
                    if (recd[0].ToUpper() != "Member PAN".ToUpper())
                    {
                        if (recd.Length == 14)
                        {
                            // Rows are grouped by the second column. A repeated key takes the
                            // highest batch number in that group's HN, which is 1 here because
                            // this method only ever adds batch 1.
                            if (hold.hsMcx.ContainsKey(recd[1]))
                            {
                                cnt = hold.hsMcx[recd[1]].HN.Keys.Max();

                                memberdata = hold.hsMcx[recd[1]].HN[cnt];
                            }
                            else
                            {
                                // The first row of a group fixes memberPan and the period date.
                                // Later rows in the same group are added to this member even when
                                // their PAN differs.
                                memberdata = new Memberdatamcx();
                                memberdata.memberPan = recd[0].Trim();

                                // The period date comes from the file name, not from the rows. The
                                // eight characters from index 14 of the name without extension
                                // must be a ddMMyyyy date, so the name needs at least 22
                                // characters. If it doesn't match, the error is logged and shown and
                                // nothing is converted. The date is stored as dd-MM-yyyy.
                                memberdata.lastWeekDay = DateTime.ParseExact(Path.GetFileNameWithoutExtension(filename).Substring(14, 8), "ddMMyyyy", CultureInfo.InvariantCulture).ToString("dd-MM-yyyy");
                                // The group key is also stored as weekDay, unparsed.
                                memberdata.weekDay = recd[1];

                                var batdt = new Memberdata_batchmcx();
                                batdt.batch = 1;
                                batdt.HN.Add(batdt.batch, memberdata);

                                hold.hsMcx.Add(memberdata.weekDay, batdt);
                            }

                            // Quantities stay as text here, whereas LoadRecords parses them as
                            // decimals.
                            Holdingdatamcx holding = new Holdingdatamcx();
                            holding.dmat = recd[2].Trim();
                            holding.accountType = recd[3].Trim();
                            holding.ucc = recd[4].Trim();
                            holding.clientName = recd[5].Trim();
                            holding.pan = recd[6].Trim();
                            holding.isin = recd[7].Trim();
                            holding.securityType = recd[8].Trim();
                            holding.nameOfSecOrCommodity = recd[9].Trim();
                            holding.unitType = recd[10].Trim();
                            holding.totalPldgQty = recd[11].Trim();
                            holding.freeBalQty = recd[12].Trim();
                            holding.totalQty = recd[13].Trim();
                            holding.recId = recordNo.ToString();
                            // Every record is marked with action A.
                            holding.action = "A";

                            recordNo++;


                            memberdata.holdingData.Add(holding);
                        }
                        else

                        {
                            // A row without exactly 14 fields stops the load. Rows read before it
                            // remain in hsMcx but are not converted.
                            MessageBox.Show("File is not in proper format");
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                // Covers read errors, a bad date in the file name and a name shorter than 22
                // characters, where Substring throws. Upload is disabled even when a login is
                // active, and the caller converts nothing.
                LogWriter.Log(ex);
                MessageBox.Show(ex.Message);
                button3.Enabled = false;
                return false;
            }

            // Upload stays off until the login.
            button3.Enabled = hl != null && hl.IsLogin;
            return true;
        }

        /// <summary>
        /// Converts a weekly bank balance CSV. The first line supplies the key names and must have
        /// 9 columns. Each later row becomes one dictionary in BankBalanceData. Returns false,
        /// after the message, for a file not in that format; the caller then reports nothing.
        /// </summary>
        private bool loadrecordseodmcx(string filename)
        {
            var lines = File.ReadAllLines(filename);

            // Only the first line is used as headers, so a file with just a header line writes an
            // empty list.
            bool first = true;

            BankData bankdata = new BankData();
            // The initial array is replaced by the split of the first line.
            string[] heads = new string[9];

            bankdata.BankBalanceData = new List<Dictionary<string, string>>();

            foreach (string line in lines)
            {
                if (first == true)
                {
                    heads = line.Split(',');
                    first = false;

                }
                else if (heads.Length == 9)
                {
                    // Each data row maps header i to column i. A row with fewer than nine fields
                    // throws IndexOutOfRangeException out of this method; extra fields are
                    // ignored. Duplicate header names make Dictionary.Add throw.
                    Dictionary<string, string> dstr = new Dictionary<string, string>();

                    var bnkdtl = (line.Split(','));
                    // Dots are removed from the first header only; for example "Sr. No" becomes
                    // "Sr No".
                    dstr.Add(heads[0].Replace(".", "").Trim(), bnkdtl[0].Trim());
                    dstr.Add(heads[1].Trim(), bnkdtl[1].Trim());
                    dstr.Add(heads[2].Trim(), bnkdtl[2].Trim());
                    dstr.Add(heads[3].Trim(), (bnkdtl[3].Trim()));
                    dstr.Add(heads[4].Trim(), (bnkdtl[4].Trim()));
                    dstr.Add(heads[5].Trim(), (bnkdtl[5].Trim()));
                    dstr.Add(heads[6].Trim(), (bnkdtl[6].Trim()));
                    dstr.Add(heads[7].Trim(), (bnkdtl[7].Trim()));
                    dstr.Add(heads[8].Trim(), (bnkdtl[8].Trim()));

                    bankdata.BankBalanceData.Add(dstr);
                }
                else

                {
                    MessageBox.Show("File is not in proper format");
                    return false;
                }

            }

            // The JSON is written as <source stem>.json in the output folder, then gzipped into
            // <source stem>.gz; the .json file stays beside it.
            var fs = File.Create(_path + @"\" + Path.GetFileNameWithoutExtension(filename) + ".json");

            // All double quotes are removed from the serialized JSON, then every backslash becomes
            // a double quote. Example: a row {A:x} serializes to {"BankBalanceData":[{"A":"x"}]}
            // and ends as {BankBalanceData:[{A:x}]}, while a value serialized as a\"b ends as a"b.
            // ASCII encoding turns each non-ASCII character into '?'.
            var buffer = Encoding.ASCII.GetBytes(JsonConvert.SerializeObject(bankdata).Replace(@"""", "").Replace(@"\", @""""));

            fs.Write(buffer, 0, buffer.Length);
            fs.Close();


            FileInfo fi = new FileInfo(_path + @"\" + Path.GetFileNameWithoutExtension(filename) + ".json");
            // fi's name without extension equals the source stem, so the .gz shares that stem.
            FileInfo newFile = new FileInfo(_path + @"\" + Path.GetFileNameWithoutExtension(fi.FullName) + ".gz");

            // The compression stream is disposed before the file stream, which writes the gzip
            // footer into the file before it closes.
            using (FileStream originalFileStream = fi.OpenRead())
            {
                using (FileStream compressedFileStream = newFile.Create())
                {
                    using (GZipStream compressionStream = new
                    GZipStream(compressedFileStream, CompressionMode.Compress))
                    {
                        try
                        {
                            // A copy failure is written only to the console; the method still
                            // returns true.
                            originalFileStream.CopyTo(compressionStream);

                        }
                        catch (System.Exception ex)
                        {

                            Console.WriteLine(ex.Message);

                        }
                    }

                }

            }
            return true;
        }

        /// <summary>
        /// Daily bank balance loader used by 5M. The header line must have four columns and only
        /// those four are mapped. The JSON is written unchanged, keeping its quotes, and then
        /// gzipped into a .gz file beside it.
        /// </summary>
        private bool loadrecordseodmcxdaily(string filename)
        {

            var lines = File.ReadAllLines(filename);

            bool first = true;

            BankData bankdata = new BankData();
            string[] heads = new string[9];

            bankdata.BankBalanceData = new List<Dictionary<string, string>>();

            foreach (string line in lines)
            {
                if (first == true)
                {
                    heads = line.Split(',');
                    first = false;

                }
                else if (heads.Length == 4)
                {
                    // A row with fewer than four fields throws IndexOutOfRangeException out of
                    // this method.
                    Dictionary<string, string> dstr = new Dictionary<string, string>();

                    var bnkdtl = (line.Split(','));
                    dstr.Add(heads[0].Replace(".", "").Trim(), bnkdtl[0].Trim());
                    dstr.Add(heads[1].Trim(), bnkdtl[1].Trim());
                    dstr.Add(heads[2].Trim(), bnkdtl[2].Trim());
                    dstr.Add(heads[3].Trim(), (bnkdtl[3].Trim()));


                    bankdata.BankBalanceData.Add(dstr);
                }
                else

                {
                    MessageBox.Show("File is not in proper format");
                    return false;
                }

            }

            var fs = File.Create(_path + @"\" + Path.GetFileNameWithoutExtension(filename) + ".json");

            // Unlike the weekly bank loaders, no quote or backslash rewriting is applied before
            // encoding.
            var buffer = Encoding.ASCII.GetBytes(JsonConvert.SerializeObject(bankdata));

            fs.Write(buffer, 0, buffer.Length);
            fs.Close();


            FileInfo fi = new FileInfo(_path + @"\" + Path.GetFileNameWithoutExtension(filename) + ".json");
            FileInfo newFile = new FileInfo(_path + @"\" + Path.GetFileNameWithoutExtension(fi.FullName) + ".gz");

            using (FileStream originalFileStream = fi.OpenRead())
            {
                using (FileStream compressedFileStream = newFile.Create())
                {
                    using (GZipStream compressionStream = new
                    GZipStream(compressedFileStream, CompressionMode.Compress))
                    {
                        try
                        {
                            originalFileStream.CopyTo(compressionStream);

                        }
                        catch (System.Exception ex)
                        {

                            Console.WriteLine(ex.Message);

                        }
                    }

                }

            }
            return true;
        }

        /// <summary>
        /// Every entry in hsDaily is written to the same name, derived from the source file, so the
        /// last entry written is what remains.
        /// </summary>
        private void Convertfileshsdaily(string filename)
        {
            int fileNo = 1;

            foreach (var memberBatch in hold.hsDaily.Values)
            {


                foreach (var memberdata in memberBatch.HN.Values)
                {

                    if (cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue == "1M")
                    {
                        File.WriteAllText(_path + @"\" + Path.GetFileNameWithoutExtension(filename) + ".txt", JsonConvert.SerializeObject(memberdata));
                    }
                    else
                    {
                        // The 4N case passes only the file name and the 4M case the full path;
                        // GetFileNameWithoutExtension gives the same stem for both.
                        var fs = File.Create(_path + @"\" + Path.GetFileNameWithoutExtension(filename) + ".txt" + ".gz");
                        var buffer = Zip(JsonConvert.SerializeObject(memberdata));

                        fs.Write(buffer, 0, buffer.Length);
                        fs.Close();
                    }
                }
                fileNo++;
            }

        }

        /// <summary>
        /// Writes each hsMcx member as gzipped JSON named from the PAN, lastWeekDay and group
        /// number, in the same way as Convertfileshs, with no plain-text branch.
        /// </summary>
        private void Convertfileshsmcx()
        {
            int fileNo = 1;


            foreach (var memberBatch in hold.hsMcx.Values)
            {


                foreach (var memberdata in memberBatch.HN.Values)
                {


                    // Example: memberPan abc with lastWeekDay dd-MM-yyyy in the second group gives
                    // ABC_HS_ddMMyyyy_02.txt.gz.
                    var fs = File.Create(_path + @"\" + memberdata.memberPan.ToUpper() + "_HS_" + memberdata.lastWeekDay.Replace("-", "") + "_" + fileNo.ToString("00") + ".txt" + ".gz");

                    var buffer = Zip(JsonConvert.SerializeObject(memberdata));

                    fs.Write(buffer, 0, buffer.Length);
                    fs.Close();

                }
                fileNo++;
            }

        }

        /// <summary>
        /// This overload names every output after the given file, so each group overwrites the same
        /// .txt.gz and only the last one written remains.
        /// </summary>
        private void Convertfileshsmcx(string filename)
        {
            int fileNo = 1;


            foreach (var memberBatch in hold.hsMcx.Values)
            {


                foreach (var memberdata in memberBatch.HN.Values)

                {

                    var fs = File.Create(_path + @"\" + Path.GetFileNameWithoutExtension(filename) + ".txt" + ".gz");

                    var buffer = Zip(JsonConvert.SerializeObject(memberdata));

                    fs.Write(buffer, 0, buffer.Length);
                    fs.Close();

                }
                fileNo++;
            }

        }

        /// <summary>
        /// Select File: picks a source CSV, then runs the loader and converter chosen by the
        /// file-type digit and the exchange code. Example: "3-Bank Account Balances" with exchange
        /// N gives "3N", the weekly bank balance path. Keys with no case, such as any "B" key, do
        /// nothing after the file is picked.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            // Checked before the dialog and again after it, because cancelling the dialog leaves
            // the path empty.
            if (cmbexch.SelectedValue == null || cmbfiletype.Text == string.Empty)
            {
                MessageBox.Show("Select Filepath , filetype and Exchange");
                return;
            }

            else
            {
                var fdlg = new OpenFileDialog();
                fdlg.InitialDirectory = _path;
                fdlg.ShowDialog();
                txtpath.Text = fdlg.FileName;
                if (txtpath.Text == string.Empty || cmbexch.SelectedValue == null || cmbfiletype.Text == string.Empty)
                {
                    MessageBox.Show("Select Filepath , filetype and Exchange");
                    return;
                }

                // Substring(0, 1) takes the leading digit of the item text, so the digit prefixes
                // in the file-type list must stay in step with these cases; SelectedValue is the
                // stn_code. Text typed into the combo is used the same way, and empty text was
                // rejected above.
                var fileKey = cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue;
                switch (fileKey)
                {

                    case "1N":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            // The converter runs only when the loader returned true; a failed load
                            // has already shown its own message.
                            if (LoadRecords(txtpath.Text))
                            {
                                Convertfileshs();
                                MessageBox.Show("files converted " + txtpath.Text);
                                lbmsg("files converted " + txtpath.Text);
                            }
                            Cursor.Current = Cursors.Default;
                        }
                        break;
                    case "2N":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            // Cash data is not parsed: the whole source text is gzipped as it is
                            // into <stem>.gz.
                            var fs = File.Create(_path + @"\" + Path.GetFileNameWithoutExtension(fdlg.FileName) + ".gz");
                            var buffer = Zip(File.ReadAllText(fdlg.FileName));

                            fs.Write(buffer, 0, buffer.Length);
                            fs.Close();
                            MessageBox.Show("files converted " + txtpath.Text);
                            lbmsg("files converted " + txtpath.Text);
                            Cursor.Current = Cursors.Default;
                        }
                        break;
                    case "3N":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            // Weekly bank balances: loadrecordseod parses the rows and writes the
                            // output file itself.
                            if (loadrecordseod(txtpath.Text))
                            {
                                MessageBox.Show("files converted " + txtpath.Text);
                                lbmsg("files converted " + txtpath.Text);
                            }
                            Cursor.Current = Cursors.Default;


                        }
                        break;
                    case "4N":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            // Daily holdings: the loader fills hsDaily and the converter writes
                            // one file named after the source.
                            if (LoadRecordsdaily(txtpath.Text))
                            {
                                Convertfileshsdaily(Path.GetFileName(txtpath.Text));
                                MessageBox.Show("files converted " + txtpath.Text);
                                lbmsg("files converted " + txtpath.Text);
                            }
                            Cursor.Current = Cursors.Default;
                        }
                        break;
                    case "5N":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            // Daily bank balances accept a header of either four or nine columns.
                            if (loadrecordseoddaily(txtpath.Text))
                            {
                                MessageBox.Show("files converted " + txtpath.Text);
                                lbmsg("files converted " + txtpath.Text);
                            }
                            Cursor.Current = Cursors.Default;


                        }
                        break;
                    case "1M":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            // Holdings for exchange M go through the text-quantity loader and the
                            // PAN-named writer.
                            if (LoadRecordsmcx(txtpath.Text))
                            {
                                Convertfileshsmcx();
                                MessageBox.Show("files converted " + txtpath.Text);
                                lbmsg("files converted " + txtpath.Text);
                            }
                            Cursor.Current = Cursors.Default;
                        }
                        break;
                    case "2M":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            // Same as 2N: the raw source file is gzipped without parsing.
                            var fs = File.Create(_path + @"\" + Path.GetFileNameWithoutExtension(fdlg.FileName) + ".gz");
                            var buffer = Zip(File.ReadAllText(fdlg.FileName));

                            fs.Write(buffer, 0, buffer.Length);
                            fs.Close();
                            MessageBox.Show("files converted " + txtpath.Text);
                            lbmsg("files converted " + txtpath.Text);
                            Cursor.Current = Cursors.Default;
                        }
                        break;
                    case "3M":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            // Bank balances for exchange M produce both a .json and a .gz file.
                            if (loadrecordseodmcx(txtpath.Text))
                            {
                                MessageBox.Show("files converted " + txtpath.Text);
                                lbmsg("files converted " + txtpath.Text);
                            }
                            Cursor.Current = Cursors.Default;


                        }
                        break;
                    case "4M":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            // Both exchanges share the daily loader; here the full path is passed,
                            // which affects the output name only through its stem.
                            if (LoadRecordsdaily(txtpath.Text))
                            {
                                Convertfileshsdaily(txtpath.Text);
                                MessageBox.Show("files converted " + txtpath.Text);
                                lbmsg("files converted " + txtpath.Text);
                            }
                            Cursor.Current = Cursors.Default;
                        }
                        break;
                    case "5M":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            // Daily bank balances for exchange M require exactly four header
                            // columns.
                            if (loadrecordseodmcxdaily(txtpath.Text))
                            {
                                MessageBox.Show("files converted " + txtpath.Text);
                                lbmsg("files converted " + txtpath.Text);
                            }
                            Cursor.Current = Cursors.Default;


                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Loads a holding statement CSV into hsWeekly, which is cleared first. The row rules are the
        /// same as LoadRecordsmcx: the MEMBER PAN header is skipped, exactly 14 fields are
        /// required, rows are grouped by the second column, and recId runs over the whole file.
        /// </summary>
        private bool LoadRecords(string filename)
        {
            try
            {
                var lines = File.ReadAllLines(filename);
                int cnt;

                int recordNo = 1;

                if (hold.hsWeekly == null)
                {
                    hold.hsWeekly = new Dictionary<string, Memberdata_batch>();
                }
                else
                {
                    hold.hsWeekly.Clear();
                }


                Memberdata memberdata = new Memberdata();

                foreach (string line in lines)
                {
                    var recd = line.Replace(@"""", "").Split(',');

                    if (recd[0].ToUpper() != "Member PAN".ToUpper())
                    {
                        if (recd.Length == 14)
                        {
                            if (hold.hsWeekly.ContainsKey(recd[1]))
                            {
                                cnt = hold.hsWeekly[recd[1]].HN.Keys.Max();

                                memberdata = hold.hsWeekly[recd[1]].HN[cnt];
                            }
                            else
                            {
                                memberdata = new Memberdata();
                                memberdata.memberPan = recd[0].Trim();

                                // Only the first row of each group parses the file-name date, so a
                                // file containing only header rows never reads it.
                                memberdata.lastWeekDay = DateTime.ParseExact(Path.GetFileNameWithoutExtension(filename).Substring(14, 8), "ddMMyyyy", CultureInfo.InvariantCulture).ToString("dd-MM-yyyy");
                                memberdata.weekDay = recd[1];

                                var batdt = new Memberdata_batch();
                                batdt.batch = 1;
                                batdt.HN.Add(batdt.batch, memberdata);

                                hold.hsWeekly.Add(memberdata.weekDay, batdt);
                            }

                            Holdingdata holding = new Holdingdata();
                            holding.dmat = recd[2].Trim();
                            holding.accountType = recd[3].Trim();
                            holding.ucc = recd[4].Trim();
                            holding.clientName = recd[5].Trim();
                            holding.pan = recd[6].Trim();
                            holding.isin = recd[7].Trim();
                            holding.securityType = recd[8].Trim();
                            holding.nameOfCommodity = recd[9].Trim();
                            holding.unitType = recd[10].Trim();
                            // Quantities are parsed as invariant-culture decimals, so "12.50"
                            // becomes 12.50; a blank or non-numeric field throws FormatException,
                            // which the catch below shows before returning false.
                            holding.totalPldgQty = decimal.Parse(recd[11].Trim(), CultureInfo.InvariantCulture);
                            holding.freeBalQty = decimal.Parse(recd[12].Trim(), CultureInfo.InvariantCulture);
                            holding.totalQty = decimal.Parse(recd[13].Trim(), CultureInfo.InvariantCulture);
                            holding.recId = recordNo.ToString();

                            recordNo++;


                            memberdata.holdingData.Add(holding);
                        }
                        else

                        {
                            MessageBox.Show("File is not in proper format");
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                LogWriter.Log(ex);
                MessageBox.Show(ex.Message);
                button3.Enabled = false;
                return false;
            }

            // Upload stays off until the login.
            button3.Enabled = hl != null && hl.IsLogin;
            return true;
        }

        /// <summary>
        /// The daily holding loader fills hsDaily keyed on the row date, with the same 14-field and
        /// grouping rules as the weekly loaders.
        /// </summary>
        private bool LoadRecordsdaily(string filename)
        {
            try
            {
                var lines = File.ReadAllLines(filename);
                int cnt;

                int recordNo = 1;

                if (hold.hsDaily == null)
                {
                    hold.hsDaily = new Dictionary<string, Memberdata_batch_daily>();
                }
                else
                {
                    hold.hsDaily.Clear();
                }


                Memberdatadaily memberdata = new Memberdatadaily();

                foreach (string line in lines)
                {
                    var recd = line.Replace(@"""", "").Split(',');

                    if (recd[0].ToUpper() != "Member PAN".ToUpper())
                    {
                        if (recd.Length == 14)
                        {
                            // The key is the row's second column, stored as date; the date taken
                            // from the file name goes to filePeriodDate instead.
                            if (hold.hsDaily.ContainsKey(recd[1]))
                            {
                                cnt = hold.hsDaily[recd[1]].HN.Keys.Max();

                                memberdata = hold.hsDaily[recd[1]].HN[cnt];
                            }
                            else
                            {
                                memberdata = new Memberdatadaily();
                                memberdata.memberPan = recd[0].Trim();

                                // filePeriodDate follows the same file-name rule as the weekly
                                // loaders, while date keeps the row's own text unparsed.
                                memberdata.filePeriodDate = DateTime.ParseExact(Path.GetFileNameWithoutExtension(filename).Substring(14, 8), "ddMMyyyy", CultureInfo.InvariantCulture).ToString("dd-MM-yyyy");
                                memberdata.date = recd[1];

                                var batdt = new Memberdata_batch_daily();
                                batdt.batch = 1;
                                batdt.HN.Add(batdt.batch, memberdata);

                                hold.hsDaily.Add(memberdata.date, batdt);
                            }

                            // Daily records reuse the weekly Holdingdata type, with decimal
                            // quantities.
                            Holdingdata holding = new Holdingdata();
                            holding.dmat = recd[2].Trim();
                            holding.accountType = recd[3].Trim();
                            holding.ucc = recd[4].Trim();
                            holding.clientName = recd[5].Trim();
                            holding.pan = recd[6].Trim();
                            holding.isin = recd[7].Trim();
                            holding.securityType = recd[8].Trim();
                            holding.nameOfCommodity = recd[9].Trim();
                            holding.unitType = recd[10].Trim();
                            holding.totalPldgQty = decimal.Parse(recd[11].Trim(), CultureInfo.InvariantCulture);
                            holding.freeBalQty = decimal.Parse(recd[12].Trim(), CultureInfo.InvariantCulture);
                            holding.totalQty = decimal.Parse(recd[13].Trim(), CultureInfo.InvariantCulture);
                            holding.recId = recordNo.ToString();

                            recordNo++;


                            memberdata.holdingData.Add(holding);
                        }
                        else

                        {
                            MessageBox.Show("File is not in proper format");
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                LogWriter.Log(ex);
                MessageBox.Show(ex.Message);
                button3.Enabled = false;
                return false;
            }

            // Upload stays off until the login.
            button3.Enabled = hl != null && hl.IsLogin;
            return true;
        }

        /// <summary>
        /// Weekly bank balance loader used by 3N. It maps each row by header like
        /// loadrecordseodmcx, but strips quotes from column 1 and wraps columns 4 to 9 in literal
        /// double quotes. The output is a single file with no intermediate .json: plain .txt for
        /// key "3M", otherwise .txt.gz.
        /// </summary>
        private bool loadrecordseod(string filename)
        {
            var lines = File.ReadAllLines(filename);

            bool first = true;

            BankData bankdata = new BankData();
            string[] heads = new string[9];

            bankdata.BankBalanceData = new List<Dictionary<string, string>>();

            foreach (string line in lines)
            {
                if (first == true)
                {
                    heads = line.Split(',');
                    first = false;

                }
                else if (heads.Length == 9)
                {
                    Dictionary<string, string> dstr = new Dictionary<string, string>();

                    var bnkdtl = (line.Split(','));
                    // Quotes inside the first column are removed before it is stored.
                    dstr.Add(heads[0].Replace(".", "").Trim(), bnkdtl[0].Trim().Replace("\"", ""));
                    dstr.Add(heads[1].Trim(), bnkdtl[1].Trim());
                    dstr.Add(heads[2].Trim(), bnkdtl[2].Trim());
                    // Example: a value 100.50 is stored as "100.50" with its quotes. Serialization
                    // escapes those quotes as backslash-quote, the rewrite below turns them back
                    // into plain quotes, and the output reads Balance:"100.50" while keys and the
                    // first three values lose their quotes.
                    dstr.Add(heads[3].Trim(), (@"""" + bnkdtl[3].Trim() + @""""));
                    dstr.Add(heads[4].Trim(), (@"""" + bnkdtl[4].Trim() + @""""));
                    dstr.Add(heads[5].Trim(), (@"""" + bnkdtl[5].Trim() + @""""));
                    dstr.Add(heads[6].Trim(), (@"""" + bnkdtl[6].Trim() + @""""));
                    dstr.Add(heads[7].Trim(), (@"""" + bnkdtl[7].Trim() + @""""));
                    dstr.Add(heads[8].Trim(), (@"""" + bnkdtl[8].Trim() + @""""));

                    bankdata.BankBalanceData.Add(dstr);
                }
                else

                {
                    MessageBox.Show("File is not in proper format");
                    return false;
                }

            }
            if (cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue == "3M")
            {
                var str = JsonConvert.SerializeObject(bankdata).Replace(@"""", "").Replace(@"\", @"""");


                File.WriteAllText(_path + @"\" + Path.GetFileNameWithoutExtension(filename) + ".txt", str);
                return true;
            }


            // Output is <source stem>.txt.gz in the output folder, replacing any earlier file of
            // that name.
            var fs = File.Create(_path + @"\" + Path.GetFileNameWithoutExtension(filename) + ".txt" + ".gz");
            var buffer = Zip(JsonConvert.SerializeObject(bankdata).Replace(@"""", "").Replace(@"\", @""""));

            fs.Write(buffer, 0, buffer.Length);
            fs.Close();
            return true;
        }

        /// <summary>
        /// Daily bank balance loader used by 5N. It accepts a header of four or nine columns; the
        /// first three values are stored bare and later ones are wrapped in quotes. A header cell
        /// that is exactly two double-quote characters, an empty quoted CSV field, drops that
        /// column.
        /// </summary>
        private bool loadrecordseoddaily(string filename)
        {
            var lines = File.ReadAllLines(filename);

            bool first = true;

            BankData bankdata = new BankData();
            string[] heads = new string[9];

            bankdata.BankBalanceData = new List<Dictionary<string, string>>();

            foreach (string line in lines)
            {
                if (first == true)
                {
                    heads = line.Split(',');
                    first = false;

                }
                else if (heads.Length == 4 || heads.Length == 9)
                {
                    Dictionary<string, string> dstr = new Dictionary<string, string>();

                    var bnkdtl = (line.Split(','));
                    dstr.Add(heads[0].Replace(".", "").Trim(), bnkdtl[0].Trim());
                    dstr.Add(heads[1].Trim(), bnkdtl[1].Trim());
                    dstr.Add(heads[2].Trim(), bnkdtl[2].Trim());
                    // The comparison uses the untrimmed header, so a cell with spaces around the
                    // two quotes is kept as a key.
                    if (heads[3] != @"""""")
                        dstr.Add(heads[3].Trim(), (@"""" + bnkdtl[3].Trim() + @""""));

                    if (heads.Length == 9)
                    {
                        if (heads[4] != @"""""")
                            dstr.Add(heads[4].Trim(), (@"""" + bnkdtl[4].Trim() + @""""));
                        if (heads[5] != @"""""")
                            dstr.Add(heads[5].Trim(), (@"""" + bnkdtl[5].Trim() + @""""));
                        if (heads[6] != @"""""")
                            dstr.Add(heads[6].Trim(), (@"""" + bnkdtl[6].Trim() + @""""));
                        if (heads[7] != @"""""")
                            dstr.Add(heads[7].Trim(), (@"""" + bnkdtl[7].Trim() + @""""));
                        if (heads[8] != @"""""")
                            dstr.Add(heads[8].Trim(), (@"""" + bnkdtl[8].Trim() + @""""));
                    }

                    bankdata.BankBalanceData.Add(dstr);
                }
                else

                {
                    MessageBox.Show("File is not in proper format");
                    return false;
                }

            }
            if (cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue == "3M")
            {
                var str = JsonConvert.SerializeObject(bankdata).Replace(@"""", "").Replace(@"\", @"""");


                File.WriteAllText(_path + @"\" + Path.GetFileNameWithoutExtension(filename) + ".txt", str);
                return true;
            }


            var fs = File.Create(_path + @"\" + Path.GetFileNameWithoutExtension(filename) + ".txt" + ".gz");
            // Same quote rewrite as loadrecordseod, so wrapped values keep their quotes and all
            // other values and keys lose them.
            var buffer = Zip(JsonConvert.SerializeObject(bankdata).Replace(@"""", "").Replace(@"\", @""""));

            fs.Write(buffer, 0, buffer.Length);
            fs.Close();
            return true;
        }


        private void button5_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Owner drawing lets long messages wrap: the text is drawn into e.Bounds, whose height
        /// MeasureItem set. Index -1 is raised for an empty list and is ignored.
        /// </summary>
        private void listBox1_DrawItem(object sender, DrawItemEventArgs e)
        {

            if (e.Index != -1)
            {
                e.DrawBackground();
                e.DrawFocusRectangle();
                using (var brush = new SolidBrush(e.ForeColor))
                    e.Graphics.DrawString(listBox1.Items[e.Index].ToString(), e.Font, brush, e.Bounds);
            }
        }

        /// <summary>
        /// With OwnerDrawVariable each item has its own height: the text is measured against the
        /// list width, so a reply that needs three lines at that width gets three lines of height.
        /// The float height is cast to int, dropping the fraction.
        /// </summary>
        private void listBox1_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            if (e.Index != -1)
                e.ItemHeight = (int)e.Graphics.MeasureString(listBox1.Items[e.Index].ToString(), listBox1.Font, listBox1.Width).Height;
        }
        #region uploading


        /// <summary>
        /// Upload: the user picks an output file, and the key built from the file type and exchange
        /// chooses both the uploader and the hl.Geturl slot it posts to. The type, path and file
        /// controls are disabled during the call and re-enabled afterwards, since the catch does
        /// not return. The call runs on the UI thread, so the form does not repaint until the reply
        /// arrives.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            var fdlg = new OpenFileDialog();
            fdlg.InitialDirectory = _path;
            fdlg.ShowDialog();
            // A cancelled file dialog leaves FileName empty: nothing to upload.
            if (fdlg.FileName == string.Empty || cmbexch.SelectedValue == null || cmbfiletype.Text == string.Empty)
            {
                MessageBox.Show("Select Filepath , filetype and Exchange");
                return;
            }
            button3.Enabled = false;
            cmbfiletype.Enabled = false;
            txtpath.Enabled = false;
            button4.Enabled = false;
            try
            {
                switch (cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue)
                {
                    case "1N":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            // Key N uses slot 1 for weekly and daily holdings, slot 2 for cash and
                            // slot 3 for both kinds of bank balance.
                            uploadfile(fdlg.FileName, hl.Geturl("1"), cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue);
                            MessageBox.Show("files Uploded" + fdlg.FileName);
                            lbmsg("files Uploded" + fdlg.FileName);
                            Cursor.Current = Cursors.Default;
                        }
                        break;
                    case "2N":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            uploadfile(fdlg.FileName, hl.Geturl("2"), cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue);
                            MessageBox.Show("files Uploded" + fdlg.FileName);
                            lbmsg("files Uploded" + fdlg.FileName);
                            Cursor.Current = Cursors.Default;
                        }
                        break;
                    case "3N":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            uploadfile(fdlg.FileName, hl.Geturl("3"), cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue);
                            MessageBox.Show("files Uploded" + fdlg.FileName);
                            lbmsg("files Uploded" + fdlg.FileName);
                            Cursor.Current = Cursors.Default;


                        }
                        break;
                    case "4N":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            uploadfile(fdlg.FileName, hl.Geturl("1"), cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue);
                            MessageBox.Show("files Uploded" + fdlg.FileName);
                            lbmsg("files Uploded" + fdlg.FileName);
                            Cursor.Current = Cursors.Default;
                        }
                        break;
                    case "5N":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            uploadfile(fdlg.FileName, hl.Geturl("3"), cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue);
                            MessageBox.Show("files Uploded" + fdlg.FileName);
                            lbmsg("files Uploded" + fdlg.FileName);
                            Cursor.Current = Cursors.Default;


                        }
                        break;
                    case "1B":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            // Key B uses the same slots as N, but its uploaders send the token and
                            // dates as headers; daily files go to uploadfilebsedaily.
                            uploadfilebse(fdlg.FileName, hl.Geturl("1"), cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue);
                            MessageBox.Show("files Uploded" + fdlg.FileName);
                            lbmsg("files Uploded" + fdlg.FileName);
                            Cursor.Current = Cursors.Default;
                        }
                        break;
                    case "2B":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            uploadfilebse(fdlg.FileName, hl.Geturl("2"), cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue);
                            MessageBox.Show("files Uploded" + fdlg.FileName);
                            lbmsg("files Uploded" + fdlg.FileName);
                            Cursor.Current = Cursors.Default;
                        }
                        break;
                    case "3B":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            uploadfilebse(fdlg.FileName, hl.Geturl("3"), cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue);
                            MessageBox.Show("files Uploded" + fdlg.FileName);
                            lbmsg("files Uploded" + fdlg.FileName);
                            Cursor.Current = Cursors.Default;


                        }
                        break;
                    case "4B":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            uploadfilebsedaily(fdlg.FileName, hl.Geturl("1"), cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue);
                            MessageBox.Show("files Uploded" + fdlg.FileName);
                            lbmsg("files Uploded" + fdlg.FileName);
                            Cursor.Current = Cursors.Default;
                        }
                        break;
                    case "5B":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            uploadfilebsedaily(fdlg.FileName, hl.Geturl("3"), cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue);
                            MessageBox.Show("files Uploded" + fdlg.FileName);
                            lbmsg("files Uploded" + fdlg.FileName);
                            Cursor.Current = Cursors.Default;


                        }
                        break;
                    case "1M":
                        {

                            Cursor.Current = Cursors.WaitCursor;
                            // Key M gives each file type its own slot, 1 to 5, and mostly its own
                            // uploader; 1M and 2M share uploadfilemcx.
                            uploadfilemcx(fdlg.FileName, hl.Geturl("1"), cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue);
                            MessageBox.Show("files Uploded" + fdlg.FileName);
                            lbmsg("files Uploded" + fdlg.FileName);
                            Cursor.Current = Cursors.Default;
                        }
                        break;
                    case "2M":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            uploadfilemcx(fdlg.FileName, hl.Geturl("2"), cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue);
                            MessageBox.Show("files Uploded" + fdlg.FileName);
                            lbmsg("files Uploded" + fdlg.FileName);
                            Cursor.Current = Cursors.Default;
                        }
                        break;
                    case "3M":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            uploadfilemcxbank(fdlg.FileName, hl.Geturl("3"), cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue);
                            MessageBox.Show("files Uploded" + fdlg.FileName);
                            lbmsg("files Uploded" + fdlg.FileName);
                            Cursor.Current = Cursors.Default;


                        }
                        break;
                    case "4M":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            uploadfilemcxholddaily(fdlg.FileName, hl.Geturl("4"), cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue);
                            MessageBox.Show("files Uploded" + fdlg.FileName);
                            lbmsg("files Uploded" + fdlg.FileName);
                            Cursor.Current = Cursors.Default;
                        }
                        break;
                    case "5M":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            uploadfilemcxbankdaily(fdlg.FileName, hl.Geturl("5"), cmbfiletype.Text.Substring(0, 1) + cmbexch.SelectedValue);
                            MessageBox.Show("files Uploded" + fdlg.FileName);
                            lbmsg("files Uploded" + fdlg.FileName);
                            Cursor.Current = Cursors.Default;


                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // A refused or failed upload is shown, and the controls below are enabled again.
                MessageBox.Show(ex.Message + "  " + (ex.InnerException != null ? ex.InnerException.Message : string.Empty));
                LogWriter.Log(ex);
            }
            button3.Enabled = true;
            cmbfiletype.Enabled = true;
            txtpath.Enabled = true;
            button4.Enabled = true;

        }

        /// <summary>
        /// Posts the file as one multipart part named File with a Bearer token. On 200 the body is
        /// gunzipped and saved as &lt;stem&gt;_res.txt in the output folder; any other status is
        /// shown. Errors inside are shown and logged but not rethrown, so button3_Click sees no
        /// exception from here.
        /// </summary>
        private void uploadfile(string filename, string url, string tpy)
        {
            // An empty path or a file that does not exist does nothing, with no message.
            if (filename != string.Empty)
            {
                if (File.Exists(filename))
                {
                    // ServicePointManager settings are process-wide, so this protocol choice also
                    // applies to later requests in the application.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
                    // UseDefaultCredentials sends the Windows logon credentials when the server
                    // asks for authentication.
                    var httpHandler = new HttpClientHandler()
                    {
                        UseDefaultCredentials = true,
                    };
                    // The using declaration disposes the client, and with it the handler, when the
                    // enclosing block ends.
                    using var client = new HttpClient(httpHandler);


                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/gzip"));
                    client.DefaultRequestHeaders.Add("Authorization", "Bearer " + hl.nLogin.token);
                    client.DefaultRequestHeaders.Add("Accept", @"*/*");


                    client.DefaultRequestHeaders.Add("Accept-Encoding", "deflate");
                    client.DefaultRequestHeaders.Add("Connection", "keep-alive");

                    using (var content = new MultipartFormDataContent("Upload----" + DateTime.Now.ToString(CultureInfo.InvariantCulture)))
                    {
                        // The FileStream is owned by the StreamContent, and disposing the
                        // multipart content at the end of its using disposes both.
                        var stream = new StreamContent(new FileStream(filename, FileMode.Open));

                        stream.Headers.ContentType = new MediaTypeHeaderValue("application/gzip");
                        content.Add(stream, "File", Path.GetFileName(filename));

                        // Blocking on .Result holds the UI thread until the reply arrives or the
                        // client's default timeout expires.
                        using (var result = client.PostAsync(url, content))
                        {
                            try
                            {
                                if (result.Result.StatusCode == HttpStatusCode.OK)
                                {
                                    var dstr = result.Result.Content.ReadAsByteArrayAsync();
                                    // The response body must be gzip: Unzip throws on anything
                                    // else, and the general catch below shows that error.
                                    File.WriteAllText(_path + @"\" + Path.GetFileNameWithoutExtension(filename) + "_res" + ".txt", Unzip(dstr.Result));
                                }
                                else
                                {
                                    MessageBox.Show(result.Result.StatusCode.ToString());
                                }
                            }
                            catch (TaskCanceledException ex)
                            {
                                MessageBox.Show("Operation File Upload failed : " + ex.Message);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message + "  " + (ex.InnerException != null ? ex.InnerException.Message : string.Empty));
                                LogWriter.Log(ex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Posts the file as multipart part File, sending the token, member code, login id and two
        /// date headers. The date is the third '_' field of the file name, so
        /// PAN_HS_ddMMyyyy_01.txt.gz yields it; a name with fewer fields or another date form
        /// throws before anything is sent. The reply text is listed whatever its status.
        /// </summary>
        private void uploadfilebse(string filename, string url, string tpy)
        {
            if (filename != string.Empty)
            {
                if (File.Exists(filename))
                {
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
                    using var client = new HttpClient();

                    var dt = DateTime.ParseExact(Path.GetFileName(filename).Split('_')[2], "ddMMyyyy", CultureInfo.InvariantCulture);

                    client.DefaultRequestHeaders.Add("token", hl.nLogin.token);
                    client.DefaultRequestHeaders.Add("lastweekdate", dt.Date.ToString("dd-MM-yyyy"));
                    // lastweekdate and weekdate get the same dd-MM-yyyy value.
                    client.DefaultRequestHeaders.Add("weekdate", dt.Date.ToString("dd-MM-yyyy"));
                    client.DefaultRequestHeaders.Add("membercode", hl.nLogin.memberCode);
                    client.DefaultRequestHeaders.Add("loginid", hl.nLogin.loginId);


                    using (var content = new MultipartFormDataContent("Upload----" + DateTime.Now.ToString(CultureInfo.InvariantCulture)))
                    {

                        {
                            // The part is typed application/zip even though the converters write
                            // gzip files.
                            var stream = new StreamContent(new FileStream(filename, FileMode.Open));
                            stream.Headers.ContentType = new MediaTypeHeaderValue("application/zip");
                            content.Add(stream, "File", Path.GetFileName(filename));

                        }

                        using (var result = client.PostAsync(url, content))
                        {

                            var stres = result.Result.Content.ReadAsStringAsync();
                            lbmsg(stres.Result);
                        }




                    }
                }
            }

        }

        /// <summary>
        /// Daily variant of uploadfilebse: only lastweekdate carries the date, and a status other
        /// than 200 is shown as "&lt;status&gt; failed" instead of listing the reply.
        /// </summary>
        private void uploadfilebsedaily(string filename, string url, string tpy)
        {
            if (filename != string.Empty)
            {
                if (File.Exists(filename))
                {
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
                    using var client = new HttpClient();

                    var dt = DateTime.ParseExact(Path.GetFileName(filename).Split('_')[2], "ddMMyyyy", CultureInfo.InvariantCulture);

                    client.DefaultRequestHeaders.Add("token", hl.nLogin.token);
                    client.DefaultRequestHeaders.Add("lastweekdate", dt.Date.ToString("dd-MM-yyyy"));
                    client.DefaultRequestHeaders.Add("membercode", hl.nLogin.memberCode);
                    client.DefaultRequestHeaders.Add("loginid", hl.nLogin.loginId);


                    using (var content = new MultipartFormDataContent("Upload----" + DateTime.Now.ToString(CultureInfo.InvariantCulture)))
                    {

                        {
                            var stream = new StreamContent(new FileStream(filename, FileMode.Open));
                            stream.Headers.ContentType = new MediaTypeHeaderValue("application/zip");
                            content.Add(stream, "File", Path.GetFileName(filename));
                        }

                        using (var result = client.PostAsync(url, content))
                        {
                            if (result.Result.StatusCode == HttpStatusCode.OK)
                            {
                                var stres = result.Result.Content.ReadAsStringAsync();

                                lbmsg(stres.Result);
                            }
                            else
                            {
                                MessageBox.Show(result.Result.StatusCode.ToString() + " failed");
                            }
                        }




                    }
                }
            }

        }

        /// <summary>
        /// Builds the multipart body by hand in memory and posts it with HttpWebRequest, with
        /// Authorization carrying the raw token and no scheme. The reply, decoded according to its
        /// Content-Encoding, is saved as &lt;stem&gt;_res.txt and also listed when it contains
        /// hdrCode. Errors are not caught here, so they reach button3_Click's catch.
        /// </summary>
        private void uploadfilemcx(string filename, string url, string tpy)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(url);



            // The boundary is 28 dashes followed by the current tick count in hex, which changes
            // on every call.
            string boundary = "----------------------------" + DateTime.Now.Ticks.ToString("x");
            wr.ContentType = "multipart/form-data; boundary=" + boundary;
            wr.Headers.Add("Accept-Encoding", "gzip");
            wr.Method = "POST";
            wr.KeepAlive = true;

            // 600000 ms, ten minutes, bounds both GetRequestStream and GetResponse.
            wr.Timeout = 600000;
            wr.AutomaticDecompression = DecompressionMethods.GZip;
            wr.Credentials = System.Net.CredentialCache.DefaultCredentials;
            wr.Headers.Add("Accept-Encoding", "gzip");

            // A null token throws here; an empty token sends no Authorization header.
            if (hl.nLogin.token.Length > 0)
            {
                wr.Headers["Authorization"] = hl.nLogin.token;
            }

            Stream memStream = new MemoryStream();

            // Each part is framed by CRLF, two dashes and the boundary; the body is laid out as
            // separator, part header, file bytes, separator.
            byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
            string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n" +
                " Content-Type: application/gzip" + "\r\n\r\n";
            memStream.Write(boundarybytes, 0, boundarybytes.Length);

            if (!String.IsNullOrEmpty(filename))
            {

                wr.Method = "POST";
                wr.KeepAlive = true;
                wr.Timeout = 600000;



                // The filename parameter is filled with the path exactly as passed in, which here
                // is the full path.
                string header = String.Format(headerTemplate, "file", filename);
                byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(header);
                memStream.Write(headerbytes, 0, headerbytes.Length);

                FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
                byte[] buf = new byte[1024];

                int len;

                while ((len = fs.Read(buf, 0, buf.Length)) != 0)
                {
                    memStream.Write(buf, 0, len);
                }

                memStream.Write(boundarybytes, 0, boundarybytes.Length);
                fs.Close();
                // ContentLength must be set before GetRequestStream, so the whole body is buffered
                // in memory first and its length is known.
                wr.ContentLength = memStream.Length;
                Stream rqstream = wr.GetRequestStream();
                memStream.Position = 0;
                   byte[] tempBuffer = new byte[memStream.Length];
                memStream.Read(tempBuffer, 0, tempBuffer.Length);

                memStream.Close();
                rqstream.Write(tempBuffer, 0, tempBuffer.Length);
                rqstream.Close();
            }
            // GetResponse throws WebException for error statuses, and that exception propagates to
            // button3_Click.
            HttpWebResponse response = (HttpWebResponse)wr.GetResponse();
            Stream responseStream = response.GetResponseStream();
            Stream rawStream = responseStream;
            // A gzip or deflate Content-Encoding is unwrapped by hand; otherwise the raw stream is
            // read as it is.
            if (response.ContentEncoding.ToLower().Contains("gzip"))
                responseStream = new GZipStream(responseStream, CompressionMode.Decompress);
            else if (response.ContentEncoding.ToLower().Contains("deflate"))
                responseStream = new DeflateStream(responseStream, CompressionMode.Decompress);

            // Text is decoded with Encoding.Default, the platform's default encoding.
            StreamReader reader = new StreamReader(responseStream, Encoding.Default);

            string str = reader.ReadToEnd();

            // Reads whatever remains on the raw stream after the decoded read.
            new StreamReader(rawStream).ReadToEnd();
            response.Close();
            responseStream.Close();

            if (str.Contains("hdrCode"))
            {
                lbmsg(str);
            }

            // The reply file is named from the uploaded file's stem, so uploading X.txt.gz writes
            // X.txt_res.txt; all replies are saved, whether or not they contain hdrCode.
            File.WriteAllText(_path + @"\" + Path.GetFileNameWithoutExtension(filename) + "_res" + ".txt", str);
        }

        /// <summary>
        /// Same hand-built multipart post as uploadfilemcx, but the part is typed
        /// application/octet-stream and no Accept-Encoding or automatic decompression is set. Reply
        /// decoding, hdrCode listing and the _res.txt file work the same way.
        /// </summary>
        private void uploadfilemcxbank(string filename, string url, string tpy)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

            string boundary = "----------------------------" + DateTime.Now.Ticks.ToString("x");
            req.ContentType = "multipart/form-data; boundary=" + boundary;
            req.Method = "POST";
            req.KeepAlive = true;
            req.Credentials = CredentialCache.DefaultCredentials;

            if (hl.nLogin.token.Length > 0)
            {
                req.Headers["Authorization"] = hl.nLogin.token;
            }

            Stream body = new MemoryStream();

            byte[] separator = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
            string partHeader = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n" +
                " Content-Type: application/octet-stream" + "\r\n\r\n";
            body.Write(separator, 0, separator.Length);

            if (!String.IsNullOrEmpty(filename))
            {
                req.Method = "POST";
                req.KeepAlive = true;
                // The timeout is set only when a file name is given; otherwise GetResponse uses
                // the default.
                req.Timeout = 600000;

                byte[] partHeaderBytes = Encoding.UTF8.GetBytes(String.Format(partHeader, "file", filename));
                body.Write(partHeaderBytes, 0, partHeaderBytes.Length);

                FileStream source = new FileStream(filename, FileMode.Open, FileAccess.Read);
                byte[] chunk = new byte[1024];
                int read;
                while ((read = source.Read(chunk, 0, chunk.Length)) != 0)
                {
                    body.Write(chunk, 0, read);
                }

                body.Write(separator, 0, separator.Length);
                source.Close();
                // The length of the buffered body is fixed before the request stream is opened, as
                // HttpWebRequest requires.
                req.ContentLength = body.Length;
                Stream requestStream = req.GetRequestStream();
                body.Position = 0;
                byte[] payload = new byte[body.Length];
                body.Read(payload, 0, payload.Length);
                body.Close();
                requestStream.Write(payload, 0, payload.Length);
                requestStream.Close();
            }

            HttpWebResponse response = (HttpWebResponse)req.GetResponse();
            Stream responseStream = response.GetResponseStream();
            Stream rawStream = responseStream;
            if (response.ContentEncoding.ToLower().Contains("gzip"))
                responseStream = new GZipStream(responseStream, CompressionMode.Decompress);
            else if (response.ContentEncoding.ToLower().Contains("deflate"))
                responseStream = new DeflateStream(responseStream, CompressionMode.Decompress);

            string reply = new StreamReader(responseStream, Encoding.Default).ReadToEnd();
            new StreamReader(rawStream).ReadToEnd();
            response.Close();
            responseStream.Close();

            // Only replies containing hdrCode are listed; every reply is saved.
            if (reply.Contains("hdrCode"))
            {
                lbmsg(reply);
            }

            File.WriteAllText(_path + @"\" + Path.GetFileNameWithoutExtension(filename) + "_res" + ".txt", reply);
        }

        /// <summary>
        /// Sends the file's text as a JSON request instead of multipart: double quotes become
        /// single quotes, holding.CompressString transforms the text, and the result is wrapped as
        /// {...} inside quotes. A gzip Content-Encoding header is sent with that body.
        /// </summary>
        private void uploadfilemcxhold(string filename, string url, string tpy)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

            string json = File.ReadAllText(filename);
            json = holding.CompressString(json.Replace("\"", "'"));

            req.Headers.Add("Accept-Encoding", "gzip");
            req.Headers.Add("compression", "true");
            req.AutomaticDecompression = DecompressionMethods.GZip;
            req.Headers.Add("Content-Encoding", "gzip");
            // The token is set without the length check that the multipart uploaders use, so an
            // empty token sends an empty Authorization header.
            req.Headers["Authorization"] = hl.nLogin.token;

            if (!String.IsNullOrEmpty(json))
            {
                req.Method = "POST";
                req.ContentType = "application/json";
                req.KeepAlive = true;
                req.Timeout = 600000;

                // Example: a transformed text T is sent as the bytes of "{T}", outer quote
                // characters included, encoded with Encoding.Default.
                byte[] payload = Encoding.Default.GetBytes("\"{" + json + "}\"");
                req.ContentLength = payload.Length;
                Stream requestStream = req.GetRequestStream();
                requestStream.Write(payload, 0, payload.Length);
                requestStream.Close();
            }

            HttpWebResponse response = (HttpWebResponse)req.GetResponse();
            Stream responseStream = response.GetResponseStream();
            Stream rawStream = responseStream;
            if (response.ContentEncoding.ToLower().Contains("gzip"))
                responseStream = new GZipStream(responseStream, CompressionMode.Decompress);
            else if (response.ContentEncoding.ToLower().Contains("deflate"))
                responseStream = new DeflateStream(responseStream, CompressionMode.Decompress);

            string reply = new StreamReader(responseStream, Encoding.Default).ReadToEnd();
            new StreamReader(rawStream).ReadToEnd();
            response.Close();
            responseStream.Close();

            if (reply.Contains("hdrCode"))
            {
                lbmsg(reply);
            }

            File.WriteAllText(_path + @"\" + Path.GetFileNameWithoutExtension(filename) + "_res" + ".txt", reply);
        }

        /// <summary>
        /// Used by 4M. Apart from variable names it matches uploadfilemcx, posting the file as a
        /// gzip-typed part to Geturl slot 4, with the ten-minute timeout set up front.
        /// </summary>
        private void uploadfilemcxholddaily(string filename, string url, string tpy)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

            string boundary = "----------------------------" + DateTime.Now.Ticks.ToString("x");
            req.ContentType = "multipart/form-data; boundary=" + boundary;
            req.Headers.Add("Accept-Encoding", "gzip");
            req.Method = "POST";
            req.KeepAlive = true;
            req.Timeout = 600000;
            req.AutomaticDecompression = DecompressionMethods.GZip;
            req.Credentials = CredentialCache.DefaultCredentials;
            req.Headers.Add("Accept-Encoding", "gzip");

            if (hl.nLogin.token.Length > 0)
            {
                req.Headers["Authorization"] = hl.nLogin.token;
            }

            Stream body = new MemoryStream();

            byte[] separator = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
            string partHeader = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n" +
                " Content-Type: application/gzip" + "\r\n\r\n";
            body.Write(separator, 0, separator.Length);

            if (!String.IsNullOrEmpty(filename))
            {
                req.Method = "POST";
                req.KeepAlive = true;
                req.Timeout = 600000;

                byte[] partHeaderBytes = Encoding.UTF8.GetBytes(String.Format(partHeader, "file", filename));
                body.Write(partHeaderBytes, 0, partHeaderBytes.Length);

                FileStream source = new FileStream(filename, FileMode.Open, FileAccess.Read);
                byte[] chunk = new byte[1024];
                int read;
                while ((read = source.Read(chunk, 0, chunk.Length)) != 0)
                {
                    body.Write(chunk, 0, read);
                }

                body.Write(separator, 0, separator.Length);
                source.Close();
                // As in the other hand-built posts, the body length is known before the request
                // stream is opened.
                req.ContentLength = body.Length;
                Stream requestStream = req.GetRequestStream();
                body.Position = 0;
                byte[] payload = new byte[body.Length];
                body.Read(payload, 0, payload.Length);
                body.Close();
                requestStream.Write(payload, 0, payload.Length);
                requestStream.Close();
            }

            HttpWebResponse response = (HttpWebResponse)req.GetResponse();
            Stream responseStream = response.GetResponseStream();
            Stream rawStream = responseStream;
            if (response.ContentEncoding.ToLower().Contains("gzip"))
                responseStream = new GZipStream(responseStream, CompressionMode.Decompress);
            else if (response.ContentEncoding.ToLower().Contains("deflate"))
                responseStream = new DeflateStream(responseStream, CompressionMode.Decompress);

            string reply = new StreamReader(responseStream, Encoding.Default).ReadToEnd();
            new StreamReader(rawStream).ReadToEnd();
            response.Close();
            responseStream.Close();

            if (reply.Contains("hdrCode"))
            {
                lbmsg(reply);
            }

            File.WriteAllText(_path + @"\" + Path.GetFileNameWithoutExtension(filename) + "_res" + ".txt", reply);
        }

        /// <summary>
        /// Used by 5M. It matches uploadfilemcxbank, posting the file as an octet-stream part to
        /// Geturl slot 5.
        /// </summary>
        private void uploadfilemcxbankdaily(string filename, string url, string tpy)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

            string boundary = "----------------------------" + DateTime.Now.Ticks.ToString("x");
            req.ContentType = "multipart/form-data; boundary=" + boundary;
            req.Method = "POST";
            req.KeepAlive = true;
            req.Credentials = CredentialCache.DefaultCredentials;

            if (hl.nLogin.token.Length > 0)
            {
                req.Headers["Authorization"] = hl.nLogin.token;
            }

            Stream body = new MemoryStream();

            byte[] separator = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
            string partHeader = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n" +
                " Content-Type: application/octet-stream" + "\r\n\r\n";
            body.Write(separator, 0, separator.Length);

            if (!String.IsNullOrEmpty(filename))
            {
                req.Method = "POST";
                req.KeepAlive = true;
                req.Timeout = 600000;

                byte[] partHeaderBytes = Encoding.UTF8.GetBytes(String.Format(partHeader, "file", filename));
                body.Write(partHeaderBytes, 0, partHeaderBytes.Length);

                FileStream source = new FileStream(filename, FileMode.Open, FileAccess.Read);
                byte[] chunk = new byte[1024];
                int read;
                while ((read = source.Read(chunk, 0, chunk.Length)) != 0)
                {
                    body.Write(chunk, 0, read);
                }

                body.Write(separator, 0, separator.Length);
                source.Close();
                req.ContentLength = body.Length;
                Stream requestStream = req.GetRequestStream();
                body.Position = 0;
                byte[] payload = new byte[body.Length];
                body.Read(payload, 0, payload.Length);
                body.Close();
                requestStream.Write(payload, 0, payload.Length);
                requestStream.Close();
            }

            HttpWebResponse response = (HttpWebResponse)req.GetResponse();
            Stream responseStream = response.GetResponseStream();
            Stream rawStream = responseStream;
            if (response.ContentEncoding.ToLower().Contains("gzip"))
                responseStream = new GZipStream(responseStream, CompressionMode.Decompress);
            else if (response.ContentEncoding.ToLower().Contains("deflate"))
                responseStream = new DeflateStream(responseStream, CompressionMode.Decompress);

            string reply = new StreamReader(responseStream, Encoding.Default).ReadToEnd();
            new StreamReader(rawStream).ReadToEnd();
            response.Close();
            responseStream.Close();

            // Listing depends on hdrCode in the reply; the _res.txt file is written in all cases.
            if (reply.Contains("hdrCode"))
            {
                lbmsg(reply);
            }

            File.WriteAllText(_path + @"\" + Path.GetFileNameWithoutExtension(filename) + "_res" + ".txt", reply);
        }
        #endregion

        private void cmbfiletype_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens the allocation form modally with an empty argument; button5 starts hidden, and
        /// nothing in this form makes it visible.
        /// </summary>
        private void button5_Click_1(object sender, EventArgs e)
        {
            alc = new frmAllocation(string.Empty);
            alc.ShowDialog();
        }

        /// <summary>
        /// JSON root for the bank balance outputs: it serializes as an object with one
        /// BankBalanceData array, holding one string-to-string object per CSV data row.
        /// </summary>
        public class BankData
        {
            public List<Dictionary<string, string>> BankBalanceData = new List<Dictionary<string, string>>();
        }

    }

}
