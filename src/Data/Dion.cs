/*
 * Posts one pay-in to a single configured URL as a form-encoded body and reports the outcome
 * through the clMessage event and the log writer. The URL comes from the constructor or the
 * Requesturl property. SendPacket reads the segment from configuration on every call. It blocks on
 * the HTTP call, catches exceptions itself and disposes its own HttpClient each time.
 */
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;


namespace Reports.Data
{
    public class Dion
    {
        private string _Requesturl;

        public delegate void ClassMessage(string message);
        public event ClassMessage clMessage;

        public Dion(string url)
        {
            _Requesturl = url;
        }
      
        public string Requesturl
        {
            get
            {
                return _Requesturl;
            }

            set
            {
                _Requesturl = value;
            }
        }

        public void SendPacket(string client_code, string payin)
        {
            HttpClient httpClient = null;
            try
            {
                // Sets the process-wide protocol list, so it also applies to every later HTTPS
                // connection the program makes, not only this one.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls13;

                httpClient = new HttpClient();

                var request = new HttpRequestMessage(HttpMethod.Post, Requesturl);

                string Dionsegment = System.Configuration.ConfigurationManager.AppSettings["DIONSEGMENT"];

                // An unset or empty DIONSEGMENT setting falls back to Equity.
                if (Dionsegment == null || Dionsegment == string.Empty)
                {
                    Dionsegment = "Equity";
                }

                

                // The reference is REF- followed by the local time down to milliseconds, 17 digits
                // in all. client_code and payin go into the body as given.
                HttpContent _content = new StringContent("Source=BackOffice&SegmentAccount="+ Dionsegment + "&ClientCode=" + client_code + "&Amount=" + payin + "&ReferenceNumber=REF-" +  DateTime.Now.ToString("yyyyMMddHHmmssfff") , System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");

                request.Content = _content;

                var response = httpClient.SendAsync(request);

                // Blocks on the send. A non-success status makes EnsureSuccessStatusCode throw, so
                // such a response is reported from the catch block with the exception message.
                response.Result.EnsureSuccessStatusCode();

                if (response.Result.IsSuccessStatusCode)
                {
                    string res = response.Result.Content.ReadAsStringAsync().Result;

                    global::Reports.Logs.LogWriter.WriteLog("Dion_" + res);
                    if (clMessage != null)
                    {
                        clMessage("Dion_" + res);
                    }
                }
                else
                {
                    global::Reports.Logs.LogWriter.WriteLog("Dion_" + response.Result.StatusCode.ToString());
                    if (clMessage != null)
                    {
                        clMessage("Dion_" + response.Result.StatusCode.ToString());
                    }
                }
                         
            }
            catch (Exception ex)
            {
                // Logs the full exception, then raises only its message to listeners.
                global::Reports.Logs.LogWriter.Log(ex);
                global::Reports.Logs.LogWriter.WriteLog("Symphony_" + ex.Message);
                if (clMessage != null)
                {
                    clMessage("Symphony_" + ex.Message);
                }
            }
            finally
            {
                if (httpClient != null)
                    httpClient.Dispose();
            }
        }
    }
}
