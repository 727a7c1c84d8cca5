/*
 * Runs a fund-allocation upload screen. The user picks one of four API types, enters member
 * credentials and logs in through a FundAllocation object. Allocation rows then come either from a
 * chosen text file or from the ccfundupload table, where GetData joins them with '^'; loaders
 * split each line on commas into batch dictionaries shared through variables, and uploadfiles
 * sends every batch through fund_alloc. A one-second timer starts the BackgroundWorker about once
 * per TIMER period, but only while bStart is true, and only a successful login sets it. Messages
 * raised by FundAllocation are marshalled onto the UI thread into the message list, and the
 * Records tab lists today's rows that already carry an export status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Reports.Data;
using Reports.Logs;
using System.Globalization;
using DevExpress.XtraEditors;
using System.Linq;
using System.Configuration;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net;
using Oracle.ManagedDataAccess.Client;
using System.Timers;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Security.Policy;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using VB = Microsoft.VisualBasic;

namespace Reports.Reports
{
    public partial class frmAllocation : Form
    {
        /// <summary>
        /// Set to the invariant culture in the constructor; no shown code reads it afterwards.
        /// </summary>
        protected CultureInfo provider;
        /// <summary>
        /// Static, so every instance of this form shares it. It ticks once a second on a
        /// thread-pool thread and decides when the background worker runs.
        /// </summary>
        static System.Timers.Timer aTimer;
        /// <summary>
        /// Milliseconds counted since the last poll. Each tick adds 1000, and it is reset to zero
        /// once it passes timetosend. It is static, so all instances share one count.
        /// </summary>
        public static long timereq;
        /// <summary>
        /// Poll period in milliseconds, read from the TIMER setting. With 60000 the test timereq
        /// &gt; timetosend first holds at 61000, so a poll is due about every 61 seconds. If the
        /// setting reads back as null, Convert gives 0 and a poll is due on every tick.
        /// </summary>
        public static long timetosend;
        /// <summary>
        /// Configuration dialog, shown modally when no DB address is configured. It is kept in a
        /// field so that Fc_FormClosing can read its Valid flag.
        /// </summary>
        Formconfig fc;
        /// <summary>
        /// Runs bw_DoWork off the UI thread. It is created in the constructor and started or
        /// cancelled only from ATimer_Elapsed.
        /// </summary>
        BackgroundWorker bw;
        /// <summary>
        /// Selected exchange code. Load sets it to "N" and Getlogin overwrites it from the combo's
        /// value; login work proceeds only while it equals "N".
        /// </summary>
        string exch;
        /// <summary>
        /// Output folder next to the executing assembly. Load creates it if missing, and the upload
        /// file dialog starts in it.
        /// </summary>
        private string _path;
        /// <summary>
        /// API client from the latest login attempt. It is null until Getlogin builds one and is
        /// replaced on every attempt; loaders, uploads and inquiries all go through it.
        /// </summary>
        FundAllocation fund_alloc;
        /// <summary>
        /// Set false when the DB address setting is missing, and set true again only if the
        /// configuration dialog closes with Valid set.
        /// </summary>
        bool validip = true;
        /// <summary>
        /// Copy of the API type combo text, taken in Getlogin. Every dispatch in this class
        /// compares it with "NSE", "GLOBE", "ICCL" or "ORBIS", so before the first login none of
        /// those branches run.
        /// </summary>
        private string Apitype = string.Empty;
        /// <summary>
        /// First character of the request-type combo text, so "I – Immediate" becomes "I". It is
        /// copied into every NSE, GLOBE and ORBIS batch.
        /// </summary>
        private string reqtype = string.Empty;
        /// <summary>
        /// Member id copied at login. It prefixes message and reference ids and serves as the ORBIS
        /// member and TM code.
        /// </summary>
        private string memid = string.Empty;
        /// <summary>
        /// Version text copied at login and stamped on every NSE batch.
        /// </summary>
        private string vers = string.Empty;
        /// <summary>
        /// Poll switch read by the timer. A successful login sets it true and a failed one sets it
        /// false; it is public, so other code can also stop or start polling.
        /// </summary>
        public bool bStart = false;
        /// <summary>
        /// Expects param as '^'-separated parts. When the second part is "CLOUD", the database name
        /// and password come from a licence request whose answer is '$'-separated; otherwise the
        /// first part is the database and the second the password. An empty param only writes a log
        /// line, and a non-empty param without '^' throws IndexOutOfRangeException at data[1].
        /// </summary>
        public frmAllocation(string param)
        {
            InitializeComponent();
            provider = CultureInfo.InvariantCulture;
            if (param != string.Empty)
            {
                string[] data = param.Split('^');
                // get license
                string response = string.Empty;
                if (data[1] == "CLOUD")
                {
                    // Ensures a LICNO key exists. When it reads back blank, the user is asked for
                    // the number in an input box.
                    Dal.AddAppSettingsadd("LICNO", "");
                    string licno = ConfigurationManager.AppSettings["LICNO"];
                    if (licno == "")
                    {
                        licno = VB.Interaction.InputBox("Enter Licence  No.", "Licence Confirmation", "",100,100);
                    }
                    if (licno != "")
                    {
                        try
                        {
                            // The licence number is appended to a fixed request string.
                            // AddAppSettings runs only after SendRequest returns, so a request
                            // that throws leaves the number unsaved.
                            response = Dal.SendRequest("4.05$$$GetPasswordAndValidDate$BACKOFF$" + licno);
                            Dal.AddAppSettings("LICNO",licno);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                    // If the input box is left empty or the request throws, response is still
                    // empty. Split('$') then yields one element, and indexing [1] throws
                    // IndexOutOfRangeException out of the constructor.
                    Variables.Database = response.Split('$')[0];
                    Variables.Password = response.Split('$')[1];
                }
                else
                {
                    Variables.Database = data[0];
                    Variables.Password = data[1];
                }
                string[] keys = System.Configuration.ConfigurationManager.AppSettings.AllKeys;
                // The DB address check runs twice, once on a missing or empty key and once on a
                // null or empty value read afterwards, so the dialog appears again if the first
                // one stored nothing. Each dialog is modal, so the constructor waits for it.
                if (!keys.Contains("DBIP") || System.Configuration.ConfigurationManager.AppSettings["DBIP"] == string.Empty)
                {
                    validip = false;
                    fc = new Formconfig();
                    fc.FormClosing += Fc_FormClosing;
                    fc.ShowDialog();
                }
                // Read again after the dialog so that an address it saved is picked up.
                Variables.dbip = ConfigurationManager.AppSettings["DBIP"];
                if (Variables.dbip == null || Variables.dbip == string.Empty)
                {
                    validip = false;
                    fc = new Formconfig();
                    fc.FormClosing += Fc_FormClosing;
                    fc.ShowDialog();
                }
                Variables.dbip = ConfigurationManager.AppSettings["DBIP"];
                Variables.port = ConfigurationManager.AppSettings["PORT"];
                // Registers default values for settings. Several of them, such as BYPASSEXCH,
                // CMCODEFORORBIS and SUCESSATNMAS, are read later in this class through
                // ConfigurationManager, and Load repeats most of these calls.
                Dal.AddAppSettingsadd("API", "NSE");
                Dal.AddAppSettingsadd("COMPANYTYPE", "TELMEVIO");
                Dal.AddAppSettingsadd("CLRTYPE", "NCL");
                Dal.AddAppSettingsadd("ICCLURL", "N");
                Dal.AddAppSettingsadd("NSEHTTP", "N");
                Dal.AddAppSettingsadd("BYPASSEXCH", "N");
                Dal.AddAppSettingsadd("CMCODEFORORBIS", "");
                Dal.AddAppSettingsadd("DBCONFIRM", "N");
            }
            else
            {
                LogWriter.WriteLog("PARAMETER NOT FOUND");
            }
            // No API type is selected yet at this point, so the combo's current, normally empty,
            // text is appended to the caption.
            this.Text = this.Text + " " + cmbapitype.Text;
            bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            // Lets the timer call CancelAsync when bStart turns false while a poll is running.
            bw.WorkerSupportsCancellation = true;
            Dal.AddAppSettingsadd("DBIP", "N");
            Dal.AddAppSettingsadd("PORT", "");
            Dal.AddAppSettingsadd("TIMER", "60000");
            // TIMER's default is registered on the line before this read. A non-numeric value
            // throws FormatException here.
            timetosend = Convert.ToInt64(ConfigurationManager.AppSettings["TIMER"]);

            // 1000 ms with AutoReset: Elapsed fires every second for the life of the timer.
            // Enabling it here starts counting before the form is shown.
            aTimer = new System.Timers.Timer(1000);
            aTimer.Elapsed += ATimer_Elapsed;
            aTimer.AutoReset = true;
            aTimer.Enabled = true;
        }

        /// <summary>
        /// Counts ticks. When a poll is due it resets the count, then starts the worker if bStart
        /// is set and the worker is idle, or requests cancellation if bStart is clear and the
        /// worker is busy. A poll that falls due while the worker is still busy is skipped, and
        /// counting starts over either way. Exceptions thrown here are caught and ignored.
        /// </summary>
        private void ATimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                timereq += 1000;
                if (timereq > timetosend)
                {
                    // Reset before the checks, so the next poll is a full period away even when
                    // this one is skipped.
                    timereq = 0;
                    if (bStart)
                    {
                        if (!bw.IsBusy)
                        {
                            // Calling RunWorkerAsync while a cancellation is still pending is
                            // avoided; the tick simply returns.
                            if (bw.CancellationPending)
                                return;
                            bw.RunWorkerAsync();
                        }
                    }
                    else
                    {
                        if (bw.IsBusy)
                        {
                            if (bw.CancellationPending)
                                return;
                            // Only requests cancellation; the worker stops when bw_DoWork returns.
                            bw.CancelAsync();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
               
            }
        }

        /// <summary>
        /// One poll. It reads today's rows through GetData and hands the '^'-joined text to
        /// doThingsup, all on the worker thread. Exceptions thrown here end up in the worker's
        /// completion result rather than on the UI thread.
        /// </summary>
        void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            doThingsup(GetData());
        }
        private delegate void SetTextCallback(string text);
        /// <summary>
        /// Invoke runs the Add on the UI thread and blocks the caller until it is done, so messages
        /// from the worker, the timer or tasks appear in the order they arrive. If the window
        /// handle does not exist yet, Invoke throws InvalidOperationException.
        /// </summary>
        private void setmessage(string message)
        {
            this.Invoke((MethodInvoker)delegate
            {
                this.listBox1.Items.Add(message);
            });
        }

        /// <summary>
        /// Valid comes from Formconfig. Closing the dialog without it leaves validip false.
        /// </summary>
        private void Fc_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (fc != null && fc.Valid)
            {
                validip = true;
            }
        }

        /// <summary>
        /// Order matters. The first filldata call sees no API type selected and only shows the key
        /// fields. Setting SelectedIndex = 0 afterwards raises SelectedIndexChanged, which calls
        /// filldata again with "NSE" and fills the credential fields. Upload then stays disabled
        /// until a login succeeds.
        /// </summary>
        private void frmAllocation_Load(object sender, EventArgs e)
        {
            exch = "N";
            // Exchange list from weeklypara, showing stn_name with stn_code as the value.
            // Selecting "N" picks the row with that code; if no such row exists, no exchange ends
            // up selected and login cannot proceed.
            DataTable dt = Dal.getTable("select stn_code, stn_name from  weeklypara");
            cmbexch.DataSource = dt;
            cmbexch.DisplayMember = "stn_name";
            cmbexch.ValueMember = "stn_code";
            cmbexch.SelectedValue = exch;
            // The output folder is created beside the executable if it is missing, and _path ends
            // up pointing inside it.
            _path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (!Directory.Exists(_path + "\\output"))
            {
                Directory.CreateDirectory(_path + "\\output");
            }
            _path = _path + "\\output";
            // Index 0 is the immediate request type, so reqtype reads "I" unless the user changes
            // it.
            cmbreqtype.SelectedIndex = 0;
            filldata();
            cmbapitype.SelectedIndex = 0;
            button2.Enabled = false;
            Dal.AddAppSettingsadd("API", "NSE");
            Dal.AddAppSettingsadd("COMPANYTYPE", "TELMEVIO");
            Dal.AddAppSettingsadd("CLRTYPE", "NCL");
            Dal.AddAppSettingsadd("ICCLURL", "N");
            Dal.AddAppSettingsadd("PRODUCT", "N");
            Dal.AddAppSettingsadd("ACCOUNTID", "N");
            Dal.AddAppSettingsadd("SUCESSATNMAS", "N");
            Dal.AddAppSettingsadd("BYPASSEXCH", "N");
            Dal.AddAppSettingsadd("DBCONFIRM", "N");
            Dal.AddAppSettingsadd("DIONSEGMENT", "Equity");
        }
        /// <summary>
        /// Fills the credential fields for the selected API type from a comma-separated setting.
        /// FNSEBASEURL and GLOBEURL must split into exactly 6 parts, and ICCLURL and ORBIS into 7,
        /// in the order member id, user id, key, URL, version, batch and then password. The stored
        /// batch part is never used: the batch box is always reset to "1". A missing key or the
        /// value "N" loads blank fields and a fixed default URL, while a wrong part count leaves
        /// the fields as they were.
        /// </summary>
        private void filldata()
        {
            // The key field is shown first for every type, and only the ORBIS branch hides it
            // again.
            label3.Visible = true;
            txtkey.Visible = true;
            if (cmbapitype.Text == "NSE")
            {
                string[] keys = System.Configuration.ConfigurationManager.AppSettings.AllKeys;
                if (keys.Contains("FNSEBASEURL") && System.Configuration.ConfigurationManager.AppSettings["FNSEBASEURL"] != "N")
                {

                    string apiurl = System.Configuration.ConfigurationManager.AppSettings["FNSEBASEURL"];
                    string[] val = apiurl.Split(',');
                    if (val.Length == 6)
                    {
                        txtMemid.Text = val[0];
                        txtuserid.Text = val[1];
                        txtkey.Text = val[2];
                        txturl.Text = val[3];
                        txtVersion.Text = val[4];
                        txtBatch.Text = "1";

                    }
                }
                else
                {
                    txtMemid.Text = "";
                    txtuserid.Text = "";
                    txtkey.Text = "";
                    txturl.Text = "https://www.connect2nse.com";
                    txtVersion.Text = "1.0";
                    txtBatch.Text = "1";
                }
                // NSE and GLOBE log in without a password, so that field and its label are hidden.
                txtPassword.Visible = false;
                label11.Visible = false;
            }
            else if (cmbapitype.Text == "GLOBE")
            {
                string[] keys = System.Configuration.ConfigurationManager.AppSettings.AllKeys;
                if (keys.Contains("GLOBEURL") && System.Configuration.ConfigurationManager.AppSettings["GLOBEURL"] != "N")
                {

                    string apiurl = System.Configuration.ConfigurationManager.AppSettings["GLOBEURL"];
                    string[] val = apiurl.Split(',');
                    if (val.Length == 6)
                    {
                        txtMemid.Text = val[0];
                        txtuserid.Text = val[1];
                        txtkey.Text = val[2];
                        txturl.Text = val[3];
                        txtVersion.Text = val[4];
                        txtBatch.Text = "1";

                    }
                }
                else
                {
                    txtMemid.Text = "";
                    txtuserid.Text = "";
                    txtkey.Text = "";
                    txturl.Text = "https://AllocAPI.zennedor.in";
                    txtVersion.Text = "1.0";
                    txtBatch.Text = "1";
                }
                txtPassword.Visible = false;
                label11.Visible = false;
            }
            else if (cmbapitype.Text == "ICCL")
            {
                // ICCL needs both key and password, so both fields stay visible.
                txtPassword.Visible = true;
                label11.Visible = true;
                string[] keys = System.Configuration.ConfigurationManager.AppSettings.AllKeys;
                if (keys.Contains("ICCLURL") && System.Configuration.ConfigurationManager.AppSettings["ICCLURL"] != "N")
                {

                    string apiurl = System.Configuration.ConfigurationManager.AppSettings["ICCLURL"];
                    string[] val = apiurl.Split(',');
                    if (val.Length == 7)
                    {
                        txtMemid.Text = val[0];
                        txtuserid.Text = val[1];
                        txtkey.Text = val[2];
                        txturl.Text = val[3];
                        txtVersion.Text = val[4];
                        txtBatch.Text = "1";
                        txtPassword.Text = val[6];
                    }
                }
                else
                {
                    txtMemid.Text = "";
                    txtuserid.Text = "";
                    txtkey.Text = "";
                    txturl.Text = "https://classapi.bseindia.com";
                    txtVersion.Text = "1.0";
                    txtBatch.Text = "1";
                    txtPassword.Text = "";
                }
            }
            else if (cmbapitype.Text == "ORBIS")
            {
                // ORBIS uses the password instead of the key. Its saved setting keeps the key part
                // empty, so val[2] is skipped below and the hidden key box keeps whatever text it
                // had.
                txtPassword.Visible = true;
                label11.Visible = true;
                label3.Visible = false;
                txtkey.Visible = false;
                string[] keys = System.Configuration.ConfigurationManager.AppSettings.AllKeys;
                if (keys.Contains("ORBIS") && System.Configuration.ConfigurationManager.AppSettings["ORBIS"] != "N")
                {

                    string apiurl = System.Configuration.ConfigurationManager.AppSettings["ORBIS"];
                    string[] val = apiurl.Split(',');
                    if (val.Length == 7)
                    {
                        txtMemid.Text = val[0];
                        txtuserid.Text = val[1];
                        txturl.Text = val[3];
                        txtVersion.Text = val[4];
                        txtBatch.Text = "1";
                        txtPassword.Text = val[6];
                    }
                }
                else
                {
                    txtMemid.Text = "";
                    txtuserid.Text = "";
                    txtkey.Text = "";
                    txturl.Text = "https://rms.orbisonline.in:51527";
                    txtVersion.Text = "1.0";
                    txtBatch.Text = "1";
                    txtPassword.Text = "";
                }
            }
        }

        /// <summary>
        /// Copies the form into Apitype, reqtype, memid and vers and checks the fields each type
        /// requires. It then saves them to that type's setting in the same comma layout filldata
        /// reads, builds a FundAllocation, subscribes to its messages and calls the type's login
        /// method. IsLogin decides what happens next: success locks the inputs, enables upload and
        /// sets bStart so the timer starts polling, while failure unlocks the inputs and clears
        /// bStart.
        /// </summary>
        private void Getlogin()
        {
            Apitype = cmbapitype.Text;
            // Substring(0, 1) throws ArgumentOutOfRangeException if the combo text is empty. With
            // the designer items loaded it yields "I" or "E".
            reqtype = cmbreqtype.Text.Substring(0, 1);
            memid = txtMemid.Text;
            vers = txtVersion.Text;
            // With an empty API type nothing happens and no message is shown; "Select apitype"
            // appears only for an unknown non-empty value.
            if (Apitype != string.Empty)
            {
                if (Apitype == "NSE")
                {
                    // NSE needs every text field except the password, plus a selected exchange.
                    if (cmbexch.SelectedValue != null && txtBatch.Text != string.Empty && txtMemid.Text != string.Empty && txtuserid.Text != string.Empty && txtkey.Text != string.Empty && txturl.Text != string.Empty && txtVersion.Text != string.Empty)
                    {
                        exch = cmbexch.SelectedValue.ToString();
                        // The wait cursor lasts only until the UI thread processes messages again.
                        // The login call below runs on the UI thread and blocks it until it
                        // returns.
                        Cursor.Current = Cursors.WaitCursor;
                        // For any other exchange code nothing is saved or sent, the inputs stay as
                        // they were, and no message is shown.
                        if (exch == "N")
                        {
                            // Saved before the login attempt, so even credentials that fail are
                            // stored and filled back in next time.
                            Dal.AddAppSettings("FNSEBASEURL", txtMemid.Text + "," + txtuserid.Text + "," + txtkey.Text + "," + txturl.Text + "," + txtVersion.Text + "," + txtBatch.Text);
                            fund_alloc = new FundAllocation(txtMemid.Text, txtuserid.Text, txtkey.Text, txturl.Text, exch, txtVersion.Text, "NSE", txtBatch.Text);
                            // Subscribed before the login call so that messages raised during
                            // login reach the list.
                            fund_alloc.clMessage += Fund_alloc_clMessage;
                            fund_alloc.GetLogin();
                            // IsLogin is read right after the call returns; the lock state and
                            // bStart follow it.
                            if (fund_alloc.IsLogin)
                            {
                                button1.Enabled = false;
                                button2.Enabled = true;
                                txtBatch.Enabled = false;
                                txtkey.Enabled = false;
                                txtMemid.Enabled = false;
                                txturl.Enabled = false;
                                txtuserid.Enabled = false;
                                txtVersion.Enabled = false;
                                cmbexch.Enabled = false;
                                cmbapitype.Enabled = false;
                                bStart = true;
                            }
                            else
                            {
                                button1.Enabled = true;
                                button2.Enabled = false;
                                txtBatch.Enabled = true;
                                txtkey.Enabled = true;
                                txtMemid.Enabled = true;
                                txturl.Enabled = true;
                                txtuserid.Enabled = true;
                                txtVersion.Enabled = true;
                                cmbexch.Enabled = true;
                                cmbapitype.Enabled = true;
                                bStart = false;
                            }
                        }
                        Cursor.Current = Cursors.Default;
                    }
                    else
                    {
                        MessageBox.Show("Select Exchange");
                    }
                }
                else if (Apitype == "GLOBE")
                {
                    // GLOBE does not require a user id. Unlike the other branches, it shows no
                    // message when a required field is empty.
                    if (cmbexch.SelectedValue != null && txtBatch.Text != string.Empty && txtMemid.Text != string.Empty && txtkey.Text != string.Empty && txturl.Text != string.Empty && txtVersion.Text != string.Empty)
                    {
                        exch = cmbexch.SelectedValue.ToString();
                        Cursor.Current = Cursors.WaitCursor;
                        if (exch == "N")
                        {
                            Dal.AddAppSettings("GLOBEURL", txtMemid.Text + "," + txtuserid.Text + "," + txtkey.Text + "," + txturl.Text + "," + txtVersion.Text + "," + txtBatch.Text);
                            fund_alloc = new FundAllocation(txtMemid.Text, txtuserid.Text, txtkey.Text, txturl.Text, exch, txtVersion.Text, "GLOBE", txtBatch.Text);
                            fund_alloc.clMessage += Fund_alloc_clMessage;
                            fund_alloc.GetloginGlobe();
                            if (fund_alloc.IsLogin)
                            {
                                button1.Enabled = false;
                                button2.Enabled = true;
                                txtBatch.Enabled = false;
                                txtkey.Enabled = false;
                                txtMemid.Enabled = false;
                                txturl.Enabled = false;
                                txtuserid.Enabled = false;
                                txtVersion.Enabled = false;
                                cmbexch.Enabled = false;
                                cmbapitype.Enabled = false;
                                bStart = true;
                            }
                            else
                            {
                                button1.Enabled = true;
                                button2.Enabled = false;
                                txtBatch.Enabled = true;
                                txtkey.Enabled = true;
                                txtMemid.Enabled = true;
                                txturl.Enabled = true;
                                txtuserid.Enabled = false;
                                txtVersion.Enabled = true;
                                cmbexch.Enabled = true;
                                cmbapitype.Enabled = true;
                                bStart = false;
                            }
                        }
                        Cursor.Current = Cursors.Default;
                    }
                }
                else if (Apitype == "ICCL")
                {
                    
                    // ICCL requires a password as well as all the NSE fields.
                    if (cmbexch.SelectedValue != null && txtBatch.Text != string.Empty && txtuserid.Text != string.Empty && txtPassword.Text != string.Empty && txtMemid.Text != string.Empty && txtkey.Text != string.Empty && txturl.Text != string.Empty && txtVersion.Text != string.Empty)
                    {
                        exch = cmbexch.SelectedValue.ToString();
                        Cursor.Current = Cursors.WaitCursor;
                        if (exch == "N")
                        {
                            Dal.AddAppSettings("ICCLURL", txtMemid.Text + "," + txtuserid.Text + "," + txtkey.Text + "," + txturl.Text + "," + txtVersion.Text + "," + txtBatch.Text+","+txtPassword.Text);
                            fund_alloc = new FundAllocation(txtMemid.Text, txtuserid.Text, txtkey.Text, txturl.Text, exch, txtVersion.Text, "ICCL", txtBatch.Text, txtPassword.Text);
                            fund_alloc.clMessage += Fund_alloc_clMessage;
                            fund_alloc.GetLoginICCL();
                            if (fund_alloc.IsLogin)
                            {
                                button1.Enabled = false;
                                button2.Enabled = true;
                                txtBatch.Enabled = false;
                                txtkey.Enabled = false;
                                txtMemid.Enabled = false;
                                txturl.Enabled = false;
                                txtuserid.Enabled = false;
                                txtVersion.Enabled = false;
                                cmbexch.Enabled = false;
                                cmbapitype.Enabled = false;
                                txtPassword.Enabled = false;
                                label11.Enabled = true;
                                bStart = true;
                            }
                            else
                            {
                                button1.Enabled = true;
                                button2.Enabled = false;
                                txtBatch.Enabled = true;
                                txtkey.Enabled = true;
                                txtMemid.Enabled = true;
                                txturl.Enabled = true;
                                txtuserid.Enabled = true;
                                txtVersion.Enabled = true;
                                cmbexch.Enabled = true;
                                cmbapitype.Enabled = true;
                                txtPassword.Enabled = true;
                                label11.Enabled = true;
                                bStart = false;
                            }
                        }
                        Cursor.Current = Cursors.Default;
                    }
                    else
                    {
                        MessageBox.Show("Select Exchange");
                    }
                }
                else if (Apitype == "ORBIS")
                {
                    // ORBIS requires a password but not the key.
                    if (cmbexch.SelectedValue != null && txtBatch.Text != string.Empty && txtuserid.Text != string.Empty && txtPassword.Text != string.Empty && txtMemid.Text != string.Empty && txturl.Text != string.Empty && txtVersion.Text != string.Empty)
                    {
                        exch = cmbexch.SelectedValue.ToString();
                        Cursor.Current = Cursors.WaitCursor;
                        if (exch == "N")
                        {
                            // The empty third part keeps the 7-part layout filldata expects while
                            // storing no key.
                            Dal.AddAppSettings("ORBIS", txtMemid.Text + "," + txtuserid.Text + ",," + txturl.Text + "," + txtVersion.Text + "," + txtBatch.Text+","+txtPassword.Text);
                            fund_alloc = new FundAllocation(txtMemid.Text, txtuserid.Text, txtkey.Text, txturl.Text, exch, txtVersion.Text, "ORBIS", txtBatch.Text, txtPassword.Text);
                            fund_alloc.clMessage += Fund_alloc_clMessage;
                            fund_alloc.GetLoginORBIS();
                            if (fund_alloc.IsLogin)
                            {
                                button1.Enabled = false;
                                button2.Enabled = true;
                                txtBatch.Enabled = false;
                                txtkey.Enabled = false;
                                txtMemid.Enabled = false;
                                txturl.Enabled = false;
                                txtuserid.Enabled = false;
                                txtVersion.Enabled = false;
                                cmbexch.Enabled = false;
                                cmbapitype.Enabled = false;
                                txtPassword.Enabled = false;
                                label11.Enabled = true;
                                bStart = true;
                            }
                            else
                            {
                                button1.Enabled = true;
                                button2.Enabled = false;
                                txtBatch.Enabled = true;
                                txtkey.Enabled = true;
                                txtMemid.Enabled = true;
                                txturl.Enabled = true;
                                txtuserid.Enabled = true;
                                txtVersion.Enabled = true;
                                cmbexch.Enabled = true;
                                cmbapitype.Enabled = true;
                                txtPassword.Enabled = true;
                                label11.Enabled = true;
                                bStart = false;
                            }
                        }
                        Cursor.Current = Cursors.Default;
                    }
                    else
                    {
                        MessageBox.Show("Select Exchange");
                    }
                }
                else
                {
                    MessageBox.Show("Select apitype");
                }
            }
        }

        /// <summary>
        /// Handler for FundAllocation.clMessage. It drops null and empty text and appends the rest
        /// through setmessage, which works from any thread.
        /// </summary>
        private void Fund_alloc_clMessage(string message)
        {
            if (message != null && message != string.Empty)
            {
                setmessage(message);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Getlogin();
        }

        /// <summary>
        /// Upload from a file. The dialog opens in the output folder, and cancelling leaves
        /// FileName empty so nothing loads. Because &amp;&amp; short-circuits, GetToken is called
        /// only once a file is picked, and an empty token skips the upload without a message. The
        /// button is enabled only in the successful-login branch, after fund_alloc has been built.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.InitialDirectory = _path;
            ofd.ShowDialog();
            if (ofd.FileName != string.Empty && fund_alloc.GetToken()!=string.Empty)
            {
                loadrecord(ofd.FileName);
            }
        }
        /// <summary>
        /// Worker-thread step: load and upload the rows. Then, when SUCESSATNMAS is "Y" and message
        /// ids are queued, the follow-up goes to FundAllocation.doresponse, not to this form's
        /// doresponse.
        /// </summary>
        private void doThingsup(string data)
        {
            loadfromhttp(data);
            if(ConfigurationManager.AppSettings["SUCESSATNMAS"]=="Y" && fund_alloc!=null && variables.gmsgid != null && variables.gmsgid.Count > 0)
            {
                fund_alloc.doresponse();
            }
        }
        /// <summary>
        /// Returns at once and does its work in a thread-pool task. Each queued message id is
        /// queried through GetRespose_nse and the JSON answer is deserialized into ResponseData.
        /// When the top code and the first inquiry entry's errCd match the first pair checked, the
        /// client, amount and product go to every notifier list on fund_alloc that is set, and the
        /// id is removed. The two other errCd values remove the id without notifying, and any other
        /// answer leaves it queued for a later pass.
        /// </summary>
        public void doresponse()
        {
            Task.Run(() => {

                if (fund_alloc != null && variables.gmsgid != null && variables.gmsgid.Count > 0)
                {
                    // Iterates a ToList copy of the values, so removing ids from gmsgid inside the
                    // loop does not disturb the enumeration.
                    foreach (Responsemgid msg in variables.gmsgid.Values.ToList())
                    {
                        string respose = fund_alloc.GetRespose_nse(msg);
                        // An empty response leaves the entry untouched, so it is queried again on
                        // the next pass.
                        if (respose != string.Empty)
                        {
                            msg.Res = JsonConvert.DeserializeObject<ResponseData>(respose);
                            if (msg.Res.messages.code == "01010000")
                            {
                                // inquiryResponse[0] assumes at least one entry. An empty array
                                // throws inside the task, and nothing here observes that
                                // exception.
                                if (msg.Res.data.inquiryResponse[0].errCd == "01050100")
                                {
                                    if (fund_alloc.symp != null)
                                    {

                                        foreach (var sy in fund_alloc.symp)
                                        {
                                            sy.SendPacket(msg.client, msg.Amount);
                                        }
                                        // Each non-null list removes the id again. If none of the
                                        // four lists is set, the id stays queued even on this
                                        // matching code.
                                        variables.gmsgid.Remove(msg.MsgId);
                                    }
                                    if (fund_alloc.odl != null)
                                    {
                                        foreach (var s in fund_alloc.odl)
                                        {
                                            s.sendodin(msg.client, msg.Amount.ToString(),msg.product);
                                        }
                                        variables.gmsgid.Remove(msg.MsgId);
                                    }
                                    if (fund_alloc.srl != null)
                                    {
                                        foreach (var s in fund_alloc.srl)
                                        {
                                            s.Sendsaraldeposit(msg.client, msg.Amount.ToString(),msg.product);
                                        }
                                        variables.gmsgid.Remove(msg.MsgId);
                                    }
                                    if (fund_alloc.dion != null)
                                    {
                                        foreach (var s in fund_alloc.dion)
                                        {
                                            // This list receives only the client and the amount
                                            // text; the product is not passed.
                                            s.SendPacket(msg.client, msg.Amount.ToString());
                                        }
                                        variables.gmsgid.Remove(msg.MsgId);
                                    }
                                }
                                else if (msg.Res.data.inquiryResponse[0].errCd == "01050103" || msg.Res.data.inquiryResponse[0].errCd == "01050104")
                                {
                                    variables.gmsgid.Remove(msg.MsgId);
                                }
                            }
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Sends every batch the last loader built for the current API type. When BYPASSEXCH is
        /// "Y", NSE, GLOBE and ICCL batches go to the matching ...only methods instead of the
        /// exchange upload, and ORBIS batches are not sent at all.
        /// </summary>
        private void uploadfiles()
        {
            //upload data to server
            if (Apitype == "NSE")
            {
                foreach (var fnse in variables.db.HN)
                {
                    if (ConfigurationManager.AppSettings["BYPASSEXCH"] == "Y")
                    {
                        fund_alloc.getupdatectclnseonly(fnse.Value);
                    }
                    else
                    {
                        fund_alloc.GetUpload(fnse.Value);
                    }
                }
                
            }
            else if (Apitype == "GLOBE")
            {
                foreach (var fglobe in variables.dbGlobe.HN)
                {
                    if (ConfigurationManager.AppSettings["BYPASSEXCH"] == "Y")
                    {
                        fund_alloc.getupdatectclglobeonly(fglobe.Value);
                    }
                    else
                    {
                        fund_alloc.GetUpload_globe(fglobe.Value);
                    }
                }
            }
            else if (Apitype == "ICCL")
            {
                foreach (var ficcl in variables.dbIccl.HN)
                {
                    if (ConfigurationManager.AppSettings["BYPASSEXCH"] == "Y")
                    {
                        fund_alloc.getupdatectclicclonly(ficcl.Value);
                    }
                    else
                    {
                        fund_alloc.GetUpload_iccl(ficcl.Value);
                    }
                }
            }
            else if (Apitype == "ORBIS")
            {
                foreach (var forbis in variables.dbOrbis.HN)
                {
                    if (ConfigurationManager.AppSettings["BYPASSEXCH"] != "Y")
                    {
                        fund_alloc.GetUpload_orbis(forbis.Value);
                    }
                }
            }
        }
        /// <summary>
        /// File variant: each line of the file is one comma-separated record in the layout GetData
        /// produces.
        /// </summary>
        private void loadrecord(string Filename)
        {
            if (Filename != string.Empty)
            {
                string[] lines = File.ReadAllLines(Filename);
                if (Apitype == "NSE")
                {
                    loadrecords(lines);
                    uploadfiles();
                }
                else if (Apitype == "GLOBE")
                {
                    // The three GLOBE passes share dbGlobe.HN, and each loader clears it first.
                    // uploadfiles therefore has to run after each pass; moving the uploads to the
                    // end would send only the last pass's batches. The passes select NCL, MCXCCL
                    // and NCCL rows by cmCode.
                    loadrecords_globe(lines);
                    uploadfiles();
                    loadrecords_globe_mcxccl(lines);
                    uploadfiles();
                    loadrecords_globe_nccl(lines);
                    uploadfiles();
                }
                else if (Apitype == "ICCL")
                {
                    loadrecords_ICCL(lines);
                    uploadfiles();
                }
                else if (Apitype == "ORBIS")
                {
                    loadrecords_orbis(lines);
                    uploadfiles();
                }
            }
        }
        /// <summary>
        /// Poll variant: GetData's '^'-joined rows are split back into lines. An empty string skips
        /// all loading and uploading.
        /// </summary>
        private void loadfromhttp(string records)
        {
            if (records != string.Empty)
            {
                string[] lines = records.Split('^');
                if (Apitype == "NSE")
                {
                    loadrecords(lines);
                    uploadfiles();
                }
                else if (Apitype == "GLOBE")
                {
                    loadrecords_globe(lines);
                    uploadfiles();
                    loadrecords_globe_mcxccl(lines);
                    uploadfiles();
                    loadrecords_globe_nccl(lines);
                    uploadfiles();
                }
                else if (Apitype == "ICCL")
                {
                    loadrecords_ICCL(lines);
                    uploadfiles();
                }
                else if (Apitype == "ORBIS")
                {
                    loadrecords_orbis(lines);
                    uploadfiles();
                }
            }
        }
        
        /// <summary>
        /// NSE loader. It builds RequestFund batches in variables.db.HN under keys 0, 1, 2 and so
        /// on, and keeps only lines whose action field is U or D. Each line needs at least 17 comma
        /// fields: 0 to 13 are record fields, 14 is the action, 15 the amount and 16 the row id;
        /// fewer fields throw IndexOutOfRangeException. A non-numeric amount throws
        /// FormatException.
        /// </summary>
        private void loadrecords(string[] lines)
        {
            //reset list
            if (variables.db == null)
            {
                variables.db = new Data_batch();
            }
            else
            {
                // Clearing the existing dictionary keeps the same Data_batch object that
                // uploadfiles reads and drops the batches of the previous load.
                variables.db.HN.Clear();
            }
            // A batch size of 0 throws DivideByZeroException at the first kept record; non-numeric
            // text throws FormatException here.
            int batchsize = Convert.ToInt32(txtBatch.Text);
            int ind = 0;
            RequestFund reqdata = null;
            foreach (string line in lines)
            {
                string[] data = line.Split(',');
                if (data[14] == "U" || data[14] == "D")
                {
                    // If key ind exists, the current batch still has room and reqdata already
                    // refers to it. Otherwise a new batch is created under ind.
                    if (variables.db.HN.ContainsKey(ind))
                    {
                        AllocationRequest alloc = new AllocationRequest();
                        alloc.curDate = data[0];
                        alloc.segment = data[1];
                        alloc.cmCode = data[2];
                        alloc.tmCode = data[3];
                        alloc.cpCode = data[4];
                        alloc.cliCode = data[5];
                        alloc.accType = data[6];
                        alloc.amt = Convert.ToDouble(data[7]);
                        alloc.filler1 = data[8];
                        alloc.filler2 = data[9];
                        alloc.filler3 = data[10];
                        alloc.filler4 = data[11];
                        alloc.filler5 = data[12];
                        alloc.filler6 = data[13];
                        alloc.action = data[14];
                        alloc.Amount = Convert.ToDouble(data[15]);
                        alloc.rowId = data[16];
                        reqdata.data.allocationRequest.Add(alloc);
                        // ind advances when a batch fills. Example with batch size 2 and five U
                        // lines: keys 0 and 1 get two records each and key 2 gets one.
                        if (((reqdata.data.allocationRequest.Count) % batchsize) == 0)
                        {
                            ind++;
                        }
                    }
                    else
                    {
                        reqdata = new RequestFund();
                        reqdata.version = vers;
                        reqdata.data.requestType = reqtype;
                        // msgId is memid followed by a timestamp to the tenth of a second. The
                        // one-second pause before stamping keeps consecutive batches apart;
                        // without it, batches built within the same tenth would share an id.
                        Thread.Sleep(1000);
                        reqdata.data.msgId = memid + DateTime.Now.ToString("yyyyMMddHHmmssf");
                        variables.db.HN.Add(ind, reqdata);
                        AllocationRequest alloc = new AllocationRequest();
                        alloc.curDate = data[0];
                        alloc.segment = data[1];
                        alloc.cmCode = data[2];
                        alloc.tmCode = data[3];
                        alloc.cpCode = data[4];
                        alloc.cliCode = data[5];
                        alloc.accType = data[6];
                        alloc.amt = Convert.ToDouble(data[7]);
                        alloc.filler1 = data[8];
                        alloc.filler2 = data[9];
                        alloc.filler3 = data[10];
                        alloc.filler4 = data[11];
                        alloc.filler5 = data[12];
                        alloc.filler6 = data[13];
                        alloc.action = data[14];
                        alloc.Amount = Convert.ToDouble(data[15]);
                        alloc.rowId = data[16];
                        reqdata.data.allocationRequest.Add(alloc);
                        if (((reqdata.data.allocationRequest.Count) % batchsize) == 0)
                        {
                            ind++;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// ICCL loader. It keeps lines whose action field is A or T, reads field 13 as trfToSeg,
        /// and numbers each record by its position in its batch. Batch keys and the batch-size
        /// split work as in loadrecords.
        /// </summary>
        private void loadrecords_ICCL(string[] lines)
        {
            //reset list
            if (variables.dbIccl == null)
            {
                variables.dbIccl = new Data_batch_ICCL();
            }
            else
            {
                variables.dbIccl.HN.Clear();
            }
            int batchsize = Convert.ToInt32(txtBatch.Text);
            int ind = 0;
            RequestFund_ICCL reqdata = null;
            foreach (string line in lines)
            {
                string[] data = line.Split(',');
                if (data[14] == "A" || data[14] == "T")
                {
                    if (variables.dbIccl.HN.ContainsKey(ind))
                    {
                        DataRec alloc = new DataRec();
                        alloc.curDate = data[0];
                        alloc.segment = data[1];
                        alloc.cmCode = data[2];
                        alloc.tmCode = data[3];
                        alloc.cpCode = data[4];
                        alloc.cliCode = data[5];
                        alloc.accType = data[6];
                        alloc.amt = Convert.ToDouble(data[7]);
                        alloc.filler1 = data[8];
                        alloc.filler2 = data[9];
                        alloc.filler3 = data[10];
                        alloc.filler4 = data[11];
                        alloc.filler5 = data[12];
                        alloc.trfToSeg = data[13];
                        alloc.action = data[14];
                        alloc.Amount = Convert.ToDouble(data[15]);
                        alloc.rowId = data[16];
                        reqdata.dlist.Add(alloc);
                        // Numbered after Add, so Count already includes this record and numbering
                        // starts at 1. Example: the third record for client C01 in a batch gets
                        // recordNo "3" and intRefNo "C01-3".
                        alloc.recordNo = reqdata.dlist.Count.ToString();
                        alloc.intRefNo = data[5] + "-" + reqdata.dlist.Count.ToString();
                        if (((reqdata.dlist.Count) % batchsize) == 0)
                        {
                            ind++;
                        }
                    }
                    else
                    {
                        reqdata = new RequestFund_ICCL();
                        // The version comes from fund_alloc.Version rather than from vers.
                        reqdata.ver = fund_alloc.Version;
                        // uniqueRefId is the date, then memid, then HHmmss, so it only changes
                        // once per second. The one-second pause after adding each batch keeps
                        // consecutive batches from sharing it.
                        reqdata.uniqueRefId = DateTime.Now.ToString("yyyyMMdd") + memid + DateTime.Now.ToString("HHmmss");
                        Thread.Sleep(1000);
                        variables.dbIccl.HN.Add(ind, reqdata);
                        DataRec alloc = new DataRec();
                        alloc.curDate = data[0];
                        alloc.segment = data[1];
                        alloc.cmCode = data[2];
                        alloc.tmCode = data[3];
                        alloc.cpCode = data[4];
                        alloc.cliCode = data[5];
                        alloc.accType = data[6];
                        alloc.amt = Convert.ToDouble(data[7]);
                        alloc.filler1 = data[8];
                        alloc.filler2 = data[9];
                        alloc.filler3 = data[10];
                        alloc.filler4 = data[11];
                        alloc.filler5 = data[12];
                        alloc.trfToSeg = data[13];
                        alloc.action = data[14];
                        alloc.rowId = data[16];
                        alloc.Amount = Convert.ToDouble(data[15]);
                        reqdata.dlist.Add(alloc);
                        alloc.intRefNo = data[5] + "-" + reqdata.dlist.Count.ToString();
                        alloc.recordNo = reqdata.dlist.Count.ToString();
                        if (((reqdata.dlist.Count) % batchsize) == 0)
                        {
                            ind++;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// GLOBE NCL pass. It keeps U or D lines whose cmCode is M50302, tags each batch with
        /// clrtype NCL, and prefixes msgId with memid and a ddMMyyyyHHmmssf timestamp.
        /// </summary>
        private void loadrecords_globe(string[] lines)
        {
            //reset list
            if (variables.dbGlobe == null)
            {
                variables.dbGlobe = new Data_batch_Globe();
            }
            else
            {
                variables.dbGlobe.HN.Clear();
            }
            int batchsize = Convert.ToInt32(txtBatch.Text);
            int ind = 0;
            RequestFund_Globe reqdata = null;
            foreach (string line in lines)
            {
                string[] data = line.Split(',');
                if (data[14] == "U" || data[14] == "D")
                {
                    if (data[2] == "M50302")
                    {
                        if (variables.dbGlobe.HN.ContainsKey(ind))
                        {
                            AllocationRequest alloc = new AllocationRequest();
                            alloc.curDate = data[0];
                            alloc.segment = data[1];
                            alloc.cmCode = data[2];
                            alloc.tmCode = data[3];
                            alloc.cpCode = data[4];
                            alloc.cliCode = data[5];
                            alloc.accType = data[6];
                            alloc.amt = Convert.ToDouble(data[7]);
                            alloc.filler1 = data[8];
                            alloc.filler2 = data[9];
                            alloc.filler3 = data[10];
                            alloc.filler4 = data[11];
                            alloc.filler5 = data[12];
                            alloc.filler6 = data[13];
                            alloc.action = data[14];
                            alloc.Amount = Convert.ToDouble(data[15]);
                            alloc.rowId = data[16];
                            reqdata.data.allocationRequest.Add(alloc);
                            if (((reqdata.data.allocationRequest.Count) % batchsize) == 0)
                            {
                                ind++;
                            }
                        }
                        else
                        {
                            reqdata = new RequestFund_Globe();
                            // The access token from the login is fetched and copied into every new
                            // batch.
                            reqdata.AccessToken = fund_alloc.GetToken();
                            reqdata.data.requestType = reqtype;
                            reqdata.clrtype = "NCL";
                            reqdata.data.msgId = memid + DateTime.Now.ToString("ddMMyyyyHHmmssf");
                            Thread.Sleep(1000);
                            variables.dbGlobe.HN.Add(ind, reqdata);
                            AllocationRequest alloc = new AllocationRequest();
                            alloc.curDate = data[0];
                            alloc.segment = data[1];
                            alloc.cmCode = data[2];
                            alloc.tmCode = data[3];
                            alloc.cpCode = data[4];
                            alloc.cliCode = data[5];
                            alloc.accType = data[6];
                            alloc.amt = Convert.ToDouble(data[7]);
                            alloc.filler1 = data[8];
                            alloc.filler2 = data[9];
                            alloc.filler3 = data[10];
                            alloc.filler4 = data[11];
                            alloc.filler5 = data[12];
                            alloc.filler6 = data[13];
                            alloc.action = data[14];
                            alloc.Amount = Convert.ToDouble(data[15]);
                            alloc.rowId = data[16];
                            reqdata.data.allocationRequest.Add(alloc);
                            if (((reqdata.data.allocationRequest.Count) % batchsize) == 0)
                            {
                                ind++;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// GLOBE MCXCCL pass. It keeps A or T lines whose cmCode is 8090, and msgId is prefixed
        /// with the line's tmCode (field 3) instead of memid.
        /// </summary>
        private void loadrecords_globe_mcxccl(string[] lines)
        {
            //reset list
            if (variables.dbGlobe == null)
            {
                variables.dbGlobe = new Data_batch_Globe();
            }
            else
            {
                variables.dbGlobe.HN.Clear();
            }
            int batchsize = Convert.ToInt32(txtBatch.Text);
            int ind = 0;
            RequestFund_Globe reqdata = null;
            foreach (string line in lines)
            {
                string[] data = line.Split(',');
                if (data[14] == "A" || data[14] == "T")
                {
                    if (data[2] == "8090")
                    {
                        if (variables.dbGlobe.HN.ContainsKey(ind))
                        {
                            AllocationRequest alloc = new AllocationRequest();
                            alloc.curDate = data[0];
                            alloc.segment = data[1];
                            alloc.cmCode = data[2];
                            alloc.tmCode = data[3];
                            alloc.cpCode = data[4];
                            alloc.cliCode = data[5];
                            alloc.accType = data[6];
                            alloc.amt = Convert.ToDouble(data[7]);
                            alloc.filler1 = data[8];
                            alloc.filler2 = data[9];
                            alloc.filler3 = data[10];
                            alloc.filler4 = data[11];
                            alloc.filler5 = data[12];
                            alloc.filler6 = data[13];
                            alloc.action = data[14];
                            alloc.Amount = Convert.ToDouble(data[15]);
                            alloc.rowId = data[16];
                            reqdata.data.allocationRequest.Add(alloc);
                            if (((reqdata.data.allocationRequest.Count) % batchsize) == 0)
                            {
                                ind++;
                            }
                        }
                        else
                        {
                            reqdata = new RequestFund_Globe();
                            reqdata.AccessToken = fund_alloc.GetToken();
                            reqdata.data.requestType = reqtype;
                            reqdata.clrtype = "MCXCCL";
                            reqdata.data.msgId = data[3] + DateTime.Now.ToString("ddMMyyyyHHmmssf");
                            Thread.Sleep(1000);
                            variables.dbGlobe.HN.Add(ind, reqdata);
                            AllocationRequest alloc = new AllocationRequest();
                            alloc.curDate = data[0];
                            alloc.segment = data[1];
                            alloc.cmCode = data[2];
                            alloc.tmCode = data[3];
                            alloc.cpCode = data[4];
                            alloc.cliCode = data[5];
                            alloc.accType = data[6];
                            alloc.amt = Convert.ToDouble(data[7]);
                            alloc.filler1 = data[8];
                            alloc.filler2 = data[9];
                            alloc.filler3 = data[10];
                            alloc.filler4 = data[11];
                            alloc.filler5 = data[12];
                            alloc.filler6 = data[13];
                            alloc.action = data[14];
                            alloc.Amount = Convert.ToDouble(data[15]);
                            alloc.rowId = data[16];
                            reqdata.data.allocationRequest.Add(alloc);
                            if (((reqdata.data.allocationRequest.Count) % batchsize) == 0)
                            {
                                ind++;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// GLOBE NCCL pass. It keeps U or D lines whose cmCode is M51085, and, like the MCXCCL
        /// pass, prefixes msgId with the tmCode field.
        /// </summary>
        private void loadrecords_globe_nccl(string[] lines)
        {
            //reset list
            if (variables.dbGlobe == null)
            {
                variables.dbGlobe = new Data_batch_Globe();
            }
            else
            {
                variables.dbGlobe.HN.Clear();
            }
            int batchsize = Convert.ToInt32(txtBatch.Text);
            int ind = 0;
            RequestFund_Globe reqdata = null;
            foreach (string line in lines)
            {
                string[] data = line.Split(',');
                if (data[14] == "U" || data[14] == "D")
                {
                    if (data[2] == "M51085")
                    {
                        if (variables.dbGlobe.HN.ContainsKey(ind))
                        {
                            AllocationRequest alloc = new AllocationRequest();
                            alloc.curDate = data[0];
                            alloc.segment = data[1];
                            alloc.cmCode = data[2];
                            alloc.tmCode = data[3];
                            alloc.cpCode = data[4];
                            alloc.cliCode = data[5];
                            alloc.accType = data[6];
                            alloc.amt = Convert.ToDouble(data[7]);
                            alloc.filler1 = data[8];
                            alloc.filler2 = data[9];
                            alloc.filler3 = data[10];
                            alloc.filler4 = data[11];
                            alloc.filler5 = data[12];
                            alloc.filler6 = data[13];
                            alloc.action = data[14];
                            alloc.Amount = Convert.ToDouble(data[15]);
                            alloc.rowId = data[16];
                            reqdata.data.allocationRequest.Add(alloc);
                            if (((reqdata.data.allocationRequest.Count) % batchsize) == 0)
                            {
                                ind++;
                            }
                        }
                        else
                        {
                            reqdata = new RequestFund_Globe();
                            reqdata.AccessToken = fund_alloc.GetToken();
                            reqdata.data.requestType = reqtype;
                            reqdata.clrtype = "NCCL";
                            reqdata.data.msgId = data[3] + DateTime.Now.ToString("ddMMyyyyHHmmssf");
                            Thread.Sleep(1000);
                            variables.dbGlobe.HN.Add(ind, reqdata);
                            AllocationRequest alloc = new AllocationRequest();
                            alloc.curDate = data[0];
                            alloc.segment = data[1];
                            alloc.cmCode = data[2];
                            alloc.tmCode = data[3];
                            alloc.cpCode = data[4];
                            alloc.cliCode = data[5];
                            alloc.accType = data[6];
                            alloc.amt = Convert.ToDouble(data[7]);
                            alloc.filler1 = data[8];
                            alloc.filler2 = data[9];
                            alloc.filler3 = data[10];
                            alloc.filler4 = data[11];
                            alloc.filler5 = data[12];
                            alloc.filler6 = data[13];
                            alloc.action = data[14];
                            alloc.Amount = Convert.ToDouble(data[15]);
                            alloc.rowId = data[16];
                            reqdata.data.allocationRequest.Add(alloc);
                            if (((reqdata.data.allocationRequest.Count) % batchsize) == 0)
                            {
                                ind++;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// ORBIS loader. It keeps only lines whose action field is A and sends each as action "U".
        /// CMCode comes from CMCODEFORORBIS and TMCode from memid, so fields 0, 2, 3 and 8 to 13
        /// are not used. reqid is memid plus a yyyyMMddHHmmssf timestamp, and batch keys work as in
        /// loadrecords.
        /// </summary>
        private void loadrecords_orbis(string[] lines)
        {
            //reset list
            if (variables.dbOrbis == null)
            {
                variables.dbOrbis = new Data_batch_ORBIS();
            }
            else
            {
                variables.dbOrbis.HN.Clear();
            }
            int batchsize = Convert.ToInt32(txtBatch.Text);
            int ind = 0;
            RequestFund_orbis reqdata = null;
            foreach (string line in lines)
            {
                string[] data = line.Split(',');
                if (data[14] == "A")
                {
                    if (variables.dbOrbis.HN.ContainsKey(ind))
                    {
                        Allocationrequest alloc = new Allocationrequest();
                        alloc.segment = data[1];
                        alloc.CMCode =System.Configuration.ConfigurationManager.AppSettings["CMCODEFORORBIS"];
                        alloc.TMCode = memid;
                        alloc.CPCode = data[4];
                        alloc.cliCode = data[5];
                        alloc.accountType = data[6];
                        alloc.amount = Convert.ToDouble(data[7]);
                        alloc.action = "U";
                        alloc.Amount =Convert.ToDouble(data[15]);
                        alloc.rowId = data[16];
                        reqdata.allocationRequest.Add(alloc);
                        if (((reqdata.allocationRequest.Count) % batchsize) == 0)
                        {
                            ind++;
                        }
                    }
                    else
                    {
                        reqdata = new RequestFund_orbis();
                        reqdata.requestType = reqtype;
                        reqdata.reqid = memid + DateTime.Now.ToString("yyyyMMddHHmmssf");
                        reqdata.memberCode = memid;
                        Thread.Sleep(1000);
                        variables.dbOrbis.HN.Add(ind, reqdata);
                        Allocationrequest alloc = new Allocationrequest();
                        alloc.segment = data[1];
                        alloc.CMCode = System.Configuration.ConfigurationManager.AppSettings["CMCODEFORORBIS"];
                        alloc.TMCode = memid;
                        alloc.CPCode = data[4];
                        alloc.cliCode = data[5];
                        alloc.accountType = data[6];
                        alloc.amount = Convert.ToDouble(data[7]);
                        alloc.action = "U";
                        alloc.Amount = Convert.ToDouble(data[15]);
                        alloc.rowId = data[16];
                        reqdata.allocationRequest.Add(alloc);
                        if (((reqdata.allocationRequest.Count) % batchsize) == 0)
                        {
                            ind++;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Refills the credential fields whenever the API type changes. A successful login disables
        /// the combo, so it does not fire again until a later login fails.
        /// </summary>
        private void cmbapitype_SelectedIndexChanged(object sender, EventArgs e)
        {
            filldata();
        }
       
       
        /// <summary>
        /// Builds the query for the current API type, runs it and returns the export column of each
        /// row, joined with '^'. Each value is the stored export text, a comma, an amount and a
        /// comma with the row id, so the stored text must hold 15 fields for the loaders' indexes
        /// 15 and 16 to land on the amount and the row id. Only today's rows with no batch number
        /// and no export status are selected, and an unknown Apitype leaves the query text empty.
        /// </summary>
        public string GetData()
        {
            string str = string.Empty;
            string sql = string.Empty;
            string val = string.Empty;
            if (Apitype == "NSE")
            {
                // decode yields AMOUNT only when segfrom is 'NEW', otherwise 0. trunc(funddate) is
                // compared with today's date written as dd-MMM-yyyy text, where MMM uses the
                // current culture's month abbreviation.
                sql = "select export||','||decode(segfrom,'NEW', AMOUNT,0)||','||rowid export from ccfundupload WHERE clgcorp='NCL' and batchno is null AND export IS NOT NULL and EXPSTATUS is null and cmcode!='M50302' and  trunc(funddate)='" + DateTime.Now.Date.ToString("dd-MMM-yyyy") + "'";
            }
            else if (Apitype == "GLOBE")
            {
                // GLOBE selects the three clearing corps and cmcodes that the three GLOBE loader
                // passes filter on.
                sql = "select export||','||decode(segfrom,'NEW', AMOUNT,0)||','||rowid export from ccfundupload WHERE clgcorp IN('NCL','MCCL','NCCL') and batchno is null AND export IS NOT NULL and EXPSTATUS is null and cmcode IN('M50302','8090','M51085') and trunc(funddate)='" + DateTime.Now.Date.ToString("dd-MMM-yyyy") + "'";
            }
            else if (Apitype == "ICCL")
            {
                // ICCL also sends 0 when fundtype is 'D', even for 'NEW' rows.
                sql = "select export||','||decode(segfrom,'NEW',decode(fundtype,'D',0,amount) ,0)||','||rowid export from ccfundupload WHERE clgcorp='ICCL' and batchno is null AND export IS NOT NULL and EXPSTATUS is null and cmcode!='M50302' and  trunc(funddate)='" + DateTime.Now.Date.ToString("dd-MMM-yyyy") + "'";
            }
            else if (Apitype == "ORBIS")
            {
                // ORBIS selects all four clearing corps but only rows whose target segment is FO
                // or CD.
                sql = "select export||','||decode(segfrom,'NEW', AMOUNT,0)||','||rowid export from ccfundupload WHERE clgcorp IN('NCL','MCCL','NCCL','ICCL') and batchno is null AND export IS NOT NULL and EXPSTATUS is null and SEGTO IN ('FO','CD') and trunc(funddate)='" + DateTime.Now.Date.ToString("dd-MMM-yyyy") + "'";
            }
            DataTable dt = Dal.getTable(sql);
            Dal.Excutecomd(str);
            foreach (DataRow dr in dt.Rows)
            {
                // Example: rows "A" and "B" give "A^B". No rows give an empty string, which
                // loadfromhttp ignores.
                if (val == string.Empty)
                {
                    val = dr["export"].ToString();
                }
                else
                {
                    val = val + "^" + dr["export"].ToString();
                }
            }
            return val;
        }
        /// <summary>
        /// Same shape as GetData, but the last appended part is ackno instead of the row id. It
        /// requires ackno to be present, has no EXPSTATUS filter, and the ICCL amount here has no
        /// fundtype rule.
        /// </summary>
        public string getAckos()
        {
            string val = string.Empty;
            string sql = string.Empty;
            if (Apitype == "NSE")
            {
                sql = "select  export||','||decode(segfrom,'NEW', AMOUNT,0)||','||ackno export from ccfundupload WHERE clgcorp='NCL' and batchno is null AND export IS NOT NULL  and ackno is not null  and cmcode!='M50302' and  trunc(funddate)='" + DateTime.Now.Date.ToString("dd-MMM-yyyy") + "'";
            }
            else if (Apitype == "GLOBE")
            {
                sql = "select export||','||decode(segfrom,'NEW', AMOUNT,0)||','||ackno  export from ccfundupload WHERE clgcorp IN('NCL','MCCL','NCCL') and batchno is null AND export IS NOT NULL  and ackno is not null and cmcode IN('M50302','8090','M51085') and trunc(funddate)='" + DateTime.Now.Date.ToString("dd-MMM-yyyy") + "'";
            }
            else if (Apitype == "ICCL")
            {
                sql = "select  export||','||decode(segfrom,'NEW', AMOUNT,0)||','||ackno  export from ccfundupload WHERE clgcorp='ICCL' and batchno is null AND export IS NOT NULL and    ackno is not null and cmcode!='M50302' and  trunc(funddate)='" + DateTime.Now.Date.ToString("dd-MMM-yyyy") + "'";
            }
            else if (Apitype == "ORBIS")
            {
                sql = "select export||','||decode(segfrom,'NEW', AMOUNT,0)||','||ackno  export from ccfundupload WHERE clgcorp IN('NCL','MCCL','NCCL','ICCL') and batchno is null AND export IS NOT NULL  and ackno is not null AND SEGTO IN ('FO','CD') and trunc(funddate)='" + DateTime.Now.Date.ToString("dd-MMM-yyyy") + "'";
            }
            DataTable dt = Dal.getTable(sql);
            foreach (DataRow dr in dt.Rows)
            {
                if (val == string.Empty)
                {
                    val = dr["export"].ToString();
                }
                else
                {
                    val = val + "^" + dr["export"].ToString();
                }
            }
            return val;
        }

        /// <summary>
        /// Manual status inquiry for a typed message id, and only after a login has built
        /// fund_alloc. NSE builds a Responsemgid from the id plus fixed comma fields and queries
        /// it, with the return value not used here; the other types only show a message.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            if (txtMsgid.Text != string.Empty && fund_alloc != null)
            {
                if (Apitype == "NSE")
                {
                    LogWriter.WriteLog("S");
                    // The fixed fields after the id fill the remaining comma positions
                    // Responsemgid parses, so only the typed message id changes between calls.
                    Responsemgid msg = new Responsemgid(txtMsgid.Text + ",A,b,0.00,1");
                    fund_alloc.GetRespose_nse(msg);
                }
                else if (Apitype == "GLOBE")
                {
                    MessageBox.Show("Api response not implemnted");
                }
                else if (Apitype == "ICCL")
                {
                    MessageBox.Show("Api response not implemnted");
                }
                else if (Apitype == "ORBIS")
                {
                    MessageBox.Show("Api response not implemnted");
                }
            }
        }

        /// <summary>
        /// Tab index 1 is Records. The grid is queried again on every selection, so it shows the
        /// latest rows.
        /// </summary>
        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            if(e.TabPageIndex == 1)
            {
                GetDataRecords();
            }
        }
        /// <summary>
        /// Loads today's rows that already have an export status into the grid, newest first.
        /// Before the first login Apitype is empty, so the query text is empty as well.
        /// </summary>
        public void GetDataRecords()
        {
            string str = string.Empty;
            string sql = string.Empty;
            
            if (Apitype == "NSE")
            {
                // funddate arrives already formatted as text by to_char, and ackno is selected
                // along with the designer's columns.
                sql = "select clientcd,to_char(funddate,'dd/MM/yyyy hh24:mi:ss') funddate, segto Segment,ucccode,clgcorp,amount,deposit,export,ackno from ccfundupload WHERE clgcorp='NCL' and batchno is null AND export IS NOT NULL and EXPSTATUS is not null and cmcode!='M50302' and   trunc(funddate)='"+ DateTime.Now.Date.ToString("dd-MMM-yyyy") + "' order by funddate desc ";
            }
            else if (Apitype == "GLOBE")
            {
                sql = "select clientcd, to_char(funddate,'dd/MM/yyyy hh24:mi:ss') funddate, segto Segment,ucccode,clgcorp,amount,deposit,export,ackno from ccfundupload WHERE clgcorp IN('NCL','MCCL','NCCL') and batchno is null AND export IS NOT NULL and EXPSTATUS is not null and cmcode IN('M50302','8090','M51085') and trunc(funddate)='" + DateTime.Now.Date.ToString("dd-MMM-yyyy") + "' order by funddate desc";
            }
            else if (Apitype == "ICCL")
            {
                sql = "select clientcd,to_char(funddate,'dd/MM/yyyy hh24:mi:ss') funddate, segto Segment,ucccode,clgcorp,amount,deposit,export,ackno from ccfundupload WHERE clgcorp='ICCL' and batchno is null AND export IS NOT NULL and EXPSTATUS is not null and cmcode!='M50302' and  trunc(funddate)='" + DateTime.Now.Date.ToString("dd-MMM-yyyy") + "' order by funddate desc";
            }
            else if (Apitype == "ORBIS")
            {
                sql = "select clientcd, to_char(funddate,'dd/MM/yyyy hh24:mi:ss') funddate, segto Segment,ucccode,clgcorp,amount,deposit,export,ackno from ccfundupload WHERE clgcorp IN('NCL','MCCL','NCCL','ICCL') and batchno is null AND export IS NOT NULL and EXPSTATUS is not null AND SEGTO IN ('FO','CD') and trunc(funddate)='" + DateTime.Now.Date.ToString("dd-MMM-yyyy") + "' order by funddate desc";
            }
            
            DataTable dt = Dal.getTable(sql);
            Dal.Excutecomd(str);
            // ForceInitialize before assigning the DataSource makes the grid finish its own setup
            // first. PopulateColumns then builds the view's columns from the DataTable's columns,
            // so ackno also gets one.
            gridControl1.ForceInitialize();
            gridControl1.DataSource = dt;
            gridView1.PopulateColumns();
            gridView1.RefreshData();
        }

        /// <summary>
        /// Posts a fixed JSON inquiry with fixed headers to the NSE status-inquiry endpoint and
        /// logs the body whether or not the status is a success. Reading .Result blocks the UI
        /// thread until the reply arrives, and only exceptions reach the user.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            using HttpClient client = new HttpClient();
            try
            {
                // ServicePointManager.SecurityProtocol is process-wide, so this also applies to
                // connections opened later elsewhere in the process.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
                var request = new HttpRequestMessage(HttpMethod.Post, @"https://www.connect2nse.com/coll-allocation/allocation-statusInquiry");
                request.Headers.Clear();
                request.Headers.Add("Authorization", "Bearer YOUR_ACCESS_TOKEN");
                request.Headers.Add("nonce", "YOUR_NONCE");
                request.Headers.Add("Cookie", "HttpOnly");
                var content = new StringContent(@"{ ""version"":""1.0"",""data"":{ ""msgId"":""11456202306221522370"",""dataFormat"":""CSV""}}", null, "application/json");
                request.Content = content;
                Task<HttpResponseMessage> response = client.SendAsync(request);

                if (response.Result.IsSuccessStatusCode)
                {
                    LogWriter.WriteLog("NSE_INQ_RESPONSE_" + response.Result.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    LogWriter.WriteLog("NSE_INQ_RESPONSE_" + response.Result.Content.ReadAsStringAsync().Result);
                   
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Sends one fixed packet through a Dion object. The designer hides button4, so this runs
        /// only if the button is made visible.
        /// </summary>
        private void button4_Click_1(object sender, EventArgs e)
        {
            Dion obj = new Dion("https://trade.pelvidex.in:6002/TradingAPI/Services.UpdateFundTransferStatus");
            obj.SendPacket("Q2AM01", "1");
        }

        /// <summary>
        /// Forwards every message, empty ones included, to the list, unlike Fund_alloc_clMessage.
        /// </summary>
        private void Si_clMessage(string message)
        {
            setmessage(message);
        }
        
        /// <summary>
        /// Returns true only when SslPolicyErrors is None. Used as a certificate validation
        /// callback, it accepts only certificates that raised no policy errors.
        /// </summary>
        public static bool IgnoreCertificateErrorHandler(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
