/*
 * Talks to a Saral HTTP service using Basic authentication. saralapistatus posts to ApiStatus/ and
 * reports whether the body reads OK. Sendsaraldeposit runs that check first and, only if it
 * passes, posts a one-row pipe-separated deposit to Deposits/. Both methods block on the request,
 * create and dispose their own HttpClient, send every response body and exception message to
 * clMessage, and log successful bodies. Both also set process-wide TLS and certificate settings
 * before connecting.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Reports.Data
{
    public class SaralInfo
    {
        private string _UserId;
        private string _Passowrd;
        private string _Saralbaseurl;

        public delegate void ClassMessage(string message);
        public event ClassMessage clMessage;

        #region " public properties "

        public string Auth
        {
            get
            {
                // Rebuilt on every read from the current user and password. For example, user u
                // and password p give Basic dTpw.
                return "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(_UserId + ":" + _Passowrd));
            }
        }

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

        public string Saralbaseurl
        {
            get
            {
                return _Saralbaseurl;
            }

            set
            {
                _Saralbaseurl = value;
            }
        }

        #endregion


        public SaralInfo(string user, string pwd, string baseurl)
        {
            _UserId = user;
            _Passowrd = pwd;
            _Saralbaseurl = baseurl;
        }

        /// <summary>
        /// Accepts a certificate only when SslPolicyErrors is None.
        /// </summary>
        public static bool IgnoreCertificateErrorHandler(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;

        }

        public bool saralapistatus()
        {
            bool apistatus = false;

            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls13;

            System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(SaralInfo.IgnoreCertificateErrorHandler);

            HttpClient client = null;
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Clear();
                // Relative paths below resolve against this base. A base ending in /api/ gives
                // /api/ApiStatus/, while one ending in /api without the slash gives /ApiStatus/ at
                // the host root.
                client.BaseAddress = new Uri(_Saralbaseurl);
                client.DefaultRequestHeaders.Add("Authorization", Auth);

                // The body is empty; only the status and the response text are used.
                HttpContent _content = new StringContent("", System.Text.Encoding.UTF8, "text/plain");

                var responce = client.PostAsync("ApiStatus/",_content);
                responce.Wait();
                HttpResponseMessage val = responce.Result;

                // The body is raised before the status check, so listeners see it even for a
                // failing status, which leaves the result false.
                if (clMessage != null)
                {
                    clMessage(val.Content.ReadAsStringAsync().Result);
                }

                if (val.IsSuccessStatusCode)
                {
                    var respn = val.Content.ReadAsStringAsync();
                    // ToUpper makes the match case-insensitive: ok and Ok pass, but OK with
                    // surrounding whitespace or quotes does not.
                    if (respn.Result.ToUpper() == "OK") 
                    {
                        apistatus = true;
                    }
                    if (clMessage != null)
                    {
                        clMessage(respn.Result);
                    }
                    global::Reports.Logs.LogWriter.WriteLog("saral_response_" + respn.Result);
                }
            }
            catch (Exception ex)
            {
                // Any exception leaves the result false; only its message is raised and logged.
                if (clMessage != null)
                {
                    clMessage(ex.Message);
                }

                global::Reports.Logs.LogWriter.WriteLog(ex.Message);
            }
            finally
            {
                if (client != null)
                    client.Dispose();
            }

            return apistatus;
        }

        public void Sendsaraldeposit(string tradingcode,string zamount,string product)
        {
            // When the status check fails, nothing is sent and nothing is raised beyond the
            // check's own messages.
            if (saralapistatus())
            {
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls13;

                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(SaralInfo.IgnoreCertificateErrorHandler);

                HttpClient client = null;
                try
                {
                    client = new HttpClient();
                    client.DefaultRequestHeaders.Clear();
                    client.BaseAddress = new Uri(_Saralbaseurl);
                    client.DefaultRequestHeaders.Add("Authorization", Auth);

                    StringBuilder _SB = new StringBuilder();
                    // The body is a header line and one data row separated by CRLF. Client C1 with
                    // amount 500 gives the header line, then C1|159|500|0|1.
                    _SB.Append("ClientId|OPSCode|Deposit|Collateral|Flag"+ "\r\n");
                    _SB.Append(tradingcode + "|159|" + zamount + "|0|1");


                    string Inputdata = _SB.ToString();

                    global::Reports.Logs.LogWriter.WriteLog("Saral_" + Inputdata);

                    HttpContent _content = new StringContent(Inputdata, System.Text.Encoding.UTF8, "text/plain");

                    var responce = client.PostAsync("Deposits/", _content);

                    responce.Wait();
                    HttpResponseMessage val = responce.Result;


                    // As in the status check, the body is raised whatever the status; only a
                    // success status also writes it to the log.
                    if (clMessage != null)
                    {
                        clMessage(val.Content.ReadAsStringAsync().Result);

                    }

                    if (val.IsSuccessStatusCode)
                    {
                        var respn = val.Content.ReadAsStringAsync();

                        if (clMessage != null)
                        {
                            clMessage(respn.Result);
                        }

                        global::Reports.Logs.LogWriter.WriteLog("saral_response_" + respn.Result);
                    }
                }
                catch (Exception ex)
                {
                    if (clMessage != null)
                    {
                        clMessage(ex.Message);
                    }

                    global::Reports.Logs.LogWriter.WriteLog(ex.Message);
                }
                finally
                {
                    if (client != null)
                        client.Dispose();
                }
            }
        }
    }
}
