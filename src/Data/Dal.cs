/*
 * Runs SQL against an Oracle database over short-lived connections. Each query helper calls
 * GetConnection, which copies the login values from Variables into the static fields, builds a
 * connection string and opens a new connection. The helper then closes that connection in finally,
 * except GetReader, which leaves closing to the reader. The values are re-read on every call, so a
 * change to Variables applies from the next call. The class also edits the executable's
 * appSettings, reloading them after each save, and posts a request string over HTTP, reading the
 * reply from the response status text.
 */
using System;
using System.Windows.Forms;
using Reports.Logs;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using System.Configuration;
using System.IO;
using System.Runtime.Remoting.Contexts;
using System.Net;
using System.Text;
using System.Reflection;


namespace Reports.Data
{
    public class Dal
    {
        public static string SqlDatabase;
        public static string SqlUser;
        public static string SqlPassword;
        public static string dbip;
        public static string port;
        private static OracleConnection conn = null;
        private static object ob;
        public static string Clientcode;
        public Dal()
        {
             
            ob = "RMS.DataAccess.OracleDataAccess";
        }
        /// <summary>
        /// Opens into the caller's variable, not the static conn field, which the ref parameter
        /// hides. On failure it logs, shows a dialog and returns false, and the variable may then
        /// hold a connection that failed to open.
        /// </summary>
        public static bool GetConnection(ref OracleConnection conn)
        {
            
            
               SqlDatabase     = Variables.Database;
               SqlUser         = Variables.Userid;
               SqlPassword     = Variables.Password;
                port            = Variables.port;
                  dbip        = Variables.dbip;
               
            string ConnStr;
            // A missing DBIP key reads as null, which is not "N", so it takes the host form. With
            // "N", Data Source is the database name alone, an alias the Oracle client resolves.
            // Otherwise it is host:port/service: dbip "h", port "1521" and Database "svc" give
            // "Data Source=h:1521/svc".
            if (ConfigurationManager.AppSettings["DBIP"] == "N")
            {
                ConnStr = "Data Source=" + SqlDatabase + ";User Id=" + SqlUser + ";Password=" + SqlPassword;

            }
            else
            {
                ConnStr = "Data Source=" + dbip + ":" + port+"/"+ SqlDatabase + ";User Id=" + SqlUser + ";Password=" + SqlPassword;

            }
            try
            {
                conn = new OracleConnection(ConnStr);
                conn.Open();
                return true;
            }
            catch (Exception ex)
            {

                LogWriter.WriteLog(ex.Message);
                MessageBox.Show("connectivity issue with database, Please Check Database");

                return false;
            }

        }

        /// <summary>
        /// Runs a non-query statement and closes its connection in finally. Failures are logged
        /// with a "COMM#" prefix and rethrown. An empty string returns before any connection is
        /// opened.
        /// </summary>
        public static void Excutecomd(String cm)
        {
            if (cm == string.Empty)
                return;
            // Every ';' is removed, including any inside literals, so a trailing semicolon is
            // never sent.
            cm = cm.Replace(";", "");
            OracleCommand comm = new OracleCommand(cm, Dal.GetConnection());
            try
            {

                comm.ExecuteNonQuery();
            }
            catch (Exception ex)
            {  LogWriter.WriteLog("COMM#"+cm);
                LogWriter.WriteLog(ex);
                throw;
            }
            finally
            {
                if (comm.Connection != null)
                    comm.Connection.Close();
            }
           

        }
        /// <summary>
        /// Works like Excutecomd but without the empty check or semicolon removal, so text that
        /// needs semicolons, such as a PL/SQL block, is sent intact.
        /// </summary>
        public static void Excuteddl(String cm)
        {


            OracleCommand comm = new OracleCommand(cm, Dal.GetConnection());
            try
            {

                comm.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog(cm);
                LogWriter.WriteLog(ex);
                throw;
            }
            finally
            {
                if (comm.Connection != null)
                    comm.Connection.Close();
            }


        }
        /// <summary>
        /// Returns true when the query yields at least one row; only HasRows is checked. Errors are
        /// logged and rethrown, and the connection is closed either way.
        /// </summary>
        public static Boolean Exist(String cm)
        {
            OracleCommand comm = new OracleCommand(cm, Dal.GetConnection());
            Boolean chk = false;
            try
            {

                OracleDataReader dr = comm.ExecuteReader();
                if (dr.HasRows)
                {
                    chk = true;
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog(cm);
                throw ex;
            }
            finally
            {
                if (comm.Connection != null)
                    comm.Connection.Close();
            }
            return chk;

        }
        /// <summary>
        /// Returns an open reader on a new connection. CommandBehavior.CloseConnection ties the
        /// connection to the reader, so the caller must close the reader to release it.
        /// </summary>
        public static OracleDataReader GetReader(string cm)
        {
            cm = cm.Replace(";", "");
            OracleCommand comm = new OracleCommand(cm, Dal.GetConnection());
            return comm.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Returns an open connection or null. Errors while opening are logged and swallowed, and a
        /// connection that is not Open afterwards is dropped. The caller owns the returned
        /// connection and must close it.
        /// </summary>
        public static OracleConnection GetConnection()
        {

            SqlDatabase = Variables.Database;
            SqlUser = Variables.Userid;
            SqlPassword = Variables.Password;
            port = Variables.port;
            dbip = Variables.dbip;
            string ConnStr;
            if (ConfigurationManager.AppSettings["DBIP"] == "N")
            {
                ConnStr = "Data Source=" + SqlDatabase + ";User Id=" + SqlUser + ";Password=" + SqlPassword;

            }
            else
            {
                ConnStr = "Data Source=" + dbip + ":" + port + "/" + SqlDatabase + ";User Id=" + SqlUser + ";Password=" + SqlPassword;

            }
            OracleConnection conn = null;
            try
            {
                conn = new OracleConnection(ConnStr);
                conn.Open();
                if (conn.State != ConnectionState.Open)
                {
                    conn = null;
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog(ex);
                conn = null;
            }
            return conn;
        }

        public static string[]   acid        = { "7814" ,"0779"};
        public static bool APPTYPE = false;

        public static void dbmaint()
        {
        }

        /// <summary>
        /// Fills a DataSet table named "table" and returns it. Errors are logged with a "TABLE#"
        /// prefix and not rethrown, so a failed query can return null instead of throwing.
        /// </summary>
        public static DataTable getTable(String cm)
        {
            cm = cm.Replace(";", "");
            DataSet ds = new DataSet();
            OracleConnection conn = Dal.GetConnection();
            OracleDataAdapter da = new OracleDataAdapter(cm, conn);
            try
            {

                da.Fill(ds, "table");
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("TABLE#" + cm);
                LogWriter.WriteLog(ex);
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
            return ds.Tables["table"];
        }

        public static string[] para = new string[14];

        /// <summary>
        /// Adds or overwrites the key in the executable's config file, saves the modified sections
        /// and reloads appSettings so later reads see the value. Only ConfigurationErrorsException
        /// is caught, and it is reported to the console.
        /// </summary>
        public static void AddAppSettings(string key, string value)
        {
            try
            {
                var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                var settings = configFile.AppSettings.Settings;
                if (settings[key] == null)
                {
                    settings.Add(key, value);
                }
                else
                {
                    settings[key].Value = value;
                }
                configFile.Save(ConfigurationSaveMode.Modified);
                RefreshSection(configFile);
            }
            catch (ConfigurationErrorsException)
            {
                Console.WriteLine("Error writing app settings");
            }
        }

        /// <summary>
        /// Adds the key only if it is absent; an existing value is kept and nothing is saved.
        /// </summary>
        public static void AddAppSettingsadd(string key, string value)
        {
            try
            {
                var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                var settings = configFile.AppSettings.Settings;
                if (settings[key] == null)
                {
                    settings.Add(key, value);
                    // Saved only when a key was added: under Mono a save with nothing modified
                    // writes the file without its appSettings.
                    configFile.Save(ConfigurationSaveMode.Modified);
                    RefreshSection(configFile);
                }
            }
            catch (ConfigurationErrorsException)
            {
                Console.WriteLine("Error writing app settings");
            }
        }

        /// <summary>
        /// Refreshes appSettings after a save. Mono's RefreshSection keeps the configuration it
        /// read first, so its cached copy is dropped too (a no-op where that field is absent).
        /// </summary>
        private static void RefreshSection(Configuration configFile)
        {
            ConfigurationManager.RefreshSection(configFile.AppSettings.SectionInformation.Name);
            var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic)?.GetValue(null);
            system?.GetType().GetField("cfg", BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(system, null);
        }

        /// <summary>
        /// Posts ReqString as an ASCII form body and returns the status-description text after the
        /// first "&amp;&amp;&amp;", so "A&amp;&amp;&amp;B&amp;&amp;&amp;C" gives "B". A description
        /// without the separator throws IndexOutOfRangeException, which, like network errors, is
        /// logged and leaves the result empty.
        /// </summary>
        public static string SendRequest(string ReqString)
        {
            var SResult = string.Empty;
            try
            {
                var http = (HttpWebRequest)WebRequest.Create("http://reports-gateway.example:8089");
                http.Method = "POST";
                http.ContentType = "application/x-www-form-urlencoded";
                http.Accept = "Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
                using (var swJSONPayload = new StreamWriter(http.GetRequestStream(), Encoding.ASCII))
                {
                    swJSONPayload.Write(ReqString);
                }

                var httpResponse = (HttpWebResponse)http.GetResponse();
                SResult = httpResponse.StatusDescription.Split(new string[] { "&&&" }, StringSplitOptions.None)[1];




            }
            catch (Exception ex)
            {

                LogWriter.WriteLog(ex);
            }
            return SResult;
        }


        /// <summary>
        /// Always builds the host:port/service form, ignoring DBIP, after refreshing the static
        /// login fields from Variables.
        /// </summary>
        public static string GetConnectionSTR()
        {

            SqlDatabase = Variables.Database;
            SqlUser = Variables.Userid;
            SqlPassword = Variables.Password;
            port        = Variables.port;
            dbip        = Variables.dbip;

           string ConnStr ="Data Source=" + dbip + ":" + port + "/" + SqlDatabase + ";User Id=" + SqlUser + ";Password=" + SqlPassword;

            return ConnStr;

               
           
        }
    }
}
