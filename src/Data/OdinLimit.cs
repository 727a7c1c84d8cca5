/*
 * Raises a client's limit on an ODIN server through a WCF user-creation service in two calls: a
 * login that returns a session, then a limit update that carries that session. sendodin takes its
 * login fields from the tilde-separated ODIN setting. The values passed to the constructor are not
 * used; they only sit in the properties. Both messages are pipe-separated tag=value strings. Each
 * outgoing message, each reply and any exception text go to the log and to the clMessage event,
 * with the tag 68 value masked in the login message.
 */
using System;
using System.Text;

namespace Reports.Data
{
    public class OdinLimit
    {
        private string _UserId;
        private string _Passowrd;
        private string _ODINConnectServerIP;
        private string _ODINManagerIP;

        public delegate void ClassMessage(string message);
        public event ClassMessage clMessage;

        public OdinLimit(string user, string pwd, string serverip, string Managerip)
        {
            _UserId = user;
            _Passowrd = pwd;
            _ODINConnectServerIP = serverip;
            _ODINManagerIP = Managerip;
        }

        #region " Public Properties "
        public string UserId
        {
            get
            {
                return _UserId;
            }

            set
            {
                _UserId = value;
            }
        }

        public string Passowrd
        {
            get
            {
                return _Passowrd;
            }

            set
            {
                _Passowrd = value;
            }
        }

        public string ODINConnectServerIP
        {
            get
            {
                return _ODINConnectServerIP;
            }

            set
            {
                _ODINConnectServerIP = value;
            }
        }

        public string ODINManagerIP
        {
            get
            {
                return _ODINManagerIP;
            }

            set
            {
                _ODINManagerIP = value;
            }
        }
        #endregion

        public void sendodin(string tradingcode, string zamount, string product)
        {
            reports.odin.UserCreationClient ws = null;
            try
            {
                // The ODIN setting is split on '~' and fields 0, 1 and 3 are used. A value with
                // fewer than four fields throws IndexOutOfRangeException, and a missing setting
                // throws NullReferenceException; both land in the catch block.
                string[] userstrings = System.Configuration.ConfigurationManager.AppSettings["ODIN"].Split('~');

                    // The callback is process-wide and accepts a certificate only when it reports
                    // no policy errors.
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(OdinLimit.IgnoreCertificateErrorHandler);

                    // Field 391 joins field 0 of the setting with the local time as ddMMyyHHmmss.
                    // For example, user U1 gives U1_ followed by 12 digits.
                    string key = "63=FT1.0|64=101|67=" + userstrings[0] + "|68=" + userstrings[1] +"|51=4|391=" + userstrings[0] + "_" + DateTime.Now.ToString("ddMMyyHHmmss") + "|5005=1|395=" + userstrings[3];

                    // Builds a copy for logging with the tag 68 value replaced by asterisks. The
                    // replace matches only when that value sits between two pipes, which is how
                    // key is built, since 51 follows it.
                    string logkey = key.Replace("|68=" + userstrings[1] + "|", "|68=*****|");

                    // The client is built from the endpoint configuration named
                    // basicHttpBinding_UserCreation in the application config.
                    ws = new reports.odin.UserCreationClient( "basicHttpBinding_UserCreation" );

                    if (clMessage != null)
                    {
                        clMessage("odin_" + logkey + " " + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"));
                    }

                    global::Reports.Logs.LogWriter.WriteLog("odin_" + logkey + " " + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"));


                    // Under Mono a synchronous WCF call can wait on the caller's blocked WinForms context until it times out, so both calls run on the thread pool while this waits.
                    string r = System.Threading.Tasks.Task.Run(() => ws.Login(key)).GetAwaiter().GetResult();

                    if (clMessage != null)
                    {
                        clMessage("odin_" + r + " " + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"));
                    }

                    global::Reports.Logs.LogWriter.WriteLog("odin_" + r + " " + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"));

                    // The session is the fifth pipe field of the reply, taken after its first '='.
                    // For a|b|c|d|4=ABCDEFGHIJK|... it is ABCDEFGHIJK, and for 4=AB=C it is only
                    // AB. A reply with fewer than five fields, or with no '=' in that field,
                    // throws into the catch block.
                    string session = r.Split('|')[4].Split('=')[1];

                    // Only a session longer than ten characters leads to the limit update.
                    // Otherwise the method just closes the client, with the reply already logged.
                    if (session != null && session.Length > 10)
                    {
                        // A fresh 15-digit request id that includes milliseconds, ddMMyyHHmmssfff.
                        string reqid = DateTime.Now.ToString("ddMMyyHHmmssfff");
                        string pgmsg = "63=FT1.0|64=303|67=" + userstrings[0] + "|4=" + session + "|201=" + tradingcode + "|202=HO|251=" + zamount + "|252=" + reqid + "|253=" + product;

                        // The checksum is computed over ASCII characters, and any non-ASCII
                        // character becomes '?' in this buffer.
                        char[] buffer = System.Text.Encoding.ASCII.GetChars(System.Text.Encoding.ASCII.GetBytes(pgmsg));

                        string chk = variables.GenerateCheckSum(buffer, buffer.Length);

                        // The checksum goes last as field 999, over the message as built so far,
                        // so any added field must be appended before the checksum is computed.
                        pgmsg = pgmsg + "|999=" + chk;

                        global::Reports.Logs.LogWriter.WriteLog("odin_" + pgmsg + " " + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"));

            if (clMessage != null)
                        {
                            clMessage("odin_" + pgmsg + " " + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"));
                        }



                        string msg = System.Threading.Tasks.Task.Run(() => ws.UpdatePGLimits(pgmsg)).GetAwaiter().GetResult();

                        global::Reports.Logs.LogWriter.WriteLog("odin_" + msg + " " + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"));

                        if (clMessage != null)
                        {
                            clMessage("odin_" + msg + " " + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"));
                        }

                    }

                    // Close runs only when no exception occurred. The catch block calls Abort
                    // instead, because Close on a faulted WCF channel throws.
                    ws.Close();
            }
            catch (Exception ex)
            {
                if (ws != null) ws.Abort();
                global::Reports.Logs.LogWriter.Log(ex);
                // The inner exception's message is appended after two carriage returns when there
                // is one.
                global::Reports.Logs.LogWriter.WriteLog("odin_" + ex.Message + "\r\r" + (ex.InnerException != null ? ex.InnerException.Message : string.Empty));
                if (clMessage != null)
                {
                    clMessage("odin_" + ex.Message + "\r\r" + (ex.InnerException != null ? ex.InnerException.Message : string.Empty));
                }
            }
        }

        /// <summary>
        /// Returns true only when SslPolicyErrors is None, so a certificate with any chain, name or
        /// availability error is rejected.
        /// </summary>
        public static bool IgnoreCertificateErrorHandler(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
    }
}
