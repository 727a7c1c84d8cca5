/*
 * Logs in to the service picked by Exchange, using the address and LoginRequest that the
 * constructor read, and records the outcome in IsLogin and nLogin. Each branch serializes _rlogin
 * and sends it in a different form: plain JSON, Base64 gzip text wrapped in quotes and braces, or
 * raw gzip bytes. All three leave the reply text in one string, which is parsed once and sorted
 * into an error, success or failure message through clMessage. AggregateException and WebException
 * are reported and logged, and any other exception reaches the caller.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using Reports.Logs;
using System;
using System.Data;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ConnectionState = System.Data.ConnectionState;

namespace Reports.Data
{
    public partial class holding
    {
        /// <summary>
        /// Needs the constructor to have found a WEEKLYPARA row, since the address and request both
        /// come from it.
        /// </summary>
        public void GetLogin()
        {

            string responce = string.Empty;
            // Reset first so that only a successful reply in this call can leave IsLogin true.
            IsLogin = false;
            // SystemDefault leaves the choice of TLS version to the operating system.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
            
            try
            {
                dynamic json;

                if (Exchange == "B")
                {

                    // UseDefaultCredentials sends the current Windows user's credentials if the
                    // server asks for them.
                    HttpClient client = new HttpClient(new HttpClientHandler() { UseDefaultCredentials = true });


                    // 0 hours, 10 minutes, 1 second; an expired timeout surfaces wrapped in
                    // AggregateException through the .Result below.
                    client.Timeout = new TimeSpan(0, 10, 1);
                    // The password getter encrypts on each read, so the encrypted value is what is
                    // passed here, not the plain one.
                    Dal.AddAppSettings("BSEPASSOWORD", _rlogin.password);
                    // Serializing calls the same getter, so the JSON body carries the encrypted
                    // password next to memberCode and loginId.
                    var ln = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(_rlogin), Encoding.UTF8, "application/json");

                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.TryAddWithoutValidation("Content-Type", "application/jso");

                    // .Result blocks the calling thread and wraps any failure in
                    // AggregateException, handled by the first catch.
                    HttpResponseMessage response = client.PostAsync(_loginurl, ln).Result;
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        responce = response.Content.ReadAsStringAsync().Result;
                    }
                    else
                    {
                        // On a non-OK status responce stays empty, so the parse below yields null
                        // and nothing is recorded as a login.
                        if (clMessage != null)
                            clMessage("Error : " + response.StatusCode);
                    }

                }
                else if (Exchange == "M")
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_loginurl);
                    // Double quotes become single quotes before compressing, e.g. {"loginId":"A"}
                    // becomes {'loginId':'A'}, which is then gzipped and Base64-encoded.
                    string c = CompressString(Newtonsoft.Json.JsonConvert.SerializeObject(_rlogin).Replace("\"", "'"));
                   

                    request.Headers.Add("Accept-Encoding", "gzip");
                    request.Headers.Add("compression", "true");
                    request.AutomaticDecompression = DecompressionMethods.GZip;

                    request.Headers.Add("Content-Encoding", "gzip");
                    if (!String.IsNullOrEmpty(c))
                    {

                        request.Method = "POST";
                        request.ContentType = "application/json";
                        request.KeepAlive = false;

                        request.Timeout = 600000;

                        // The Base64 text is sent wrapped in literal quote-brace marks, encoded
                        // with the system's ANSI code page; ContentLength must equal this byte
                        // count.
                        var data = Encoding.Default.GetBytes("\"{" + c + "}\"");
                        request.ContentLength = data.Length;
                        Stream stream = request.GetRequestStream();
                        stream.Write(data, 0, data.Length);
                        stream.Close();
                    }
                    // GetResponse throws WebException for error status codes, so those usually
                    // reach the WebException catch rather than the else branch.
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        Stream responseStream = response.GetResponseStream();
                        if (response.ContentEncoding.ToLower().Contains("gzip"))
                            responseStream = new GZipStream(responseStream, CompressionMode.Decompress);
                        else if (response.ContentEncoding.ToLower().Contains("deflate"))
                            responseStream = new DeflateStream(responseStream, CompressionMode.Decompress);
                        responce = (new StreamReader(responseStream, Encoding.Default)).ReadToEnd();
                        // Strips the quotes around an embedded object and every backslash, e.g.
                        // "{\"token\":\"t\"}" becomes {"token":"t"}; backslashes inside values are
                        // removed as well.
                        responce = responce.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", "");
                        // The reply text is already read, so closing both here releases the
                        // connection.
                        response.Close();
                        responseStream.Close();
                    }
                    else
                    {
                        if (clMessage != null)
                            clMessage("Error : " + response.StatusCode);
                    }

                }
                else
                {
                    HttpClient client = new HttpClient(new HttpClientHandler() { UseDefaultCredentials = true });
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Add("Accept-Encoding", "deflate");
                    client.DefaultRequestHeaders.Add("Accept", "*/*");
                    Dal.AddAppSettings("NSEPASSOWORD", _rlogin.password);
                    // This branch sends the gzip bytes themselves, not Base64 text.
                    var byteContent = new ByteArrayContent(Zip(Newtonsoft.Json.JsonConvert.SerializeObject(_rlogin)));
                    byteContent.Headers.Add("Content-Type", "application/json");

                    HttpResponseMessage response = client.PostAsync(_loginurl, byteContent).Result;
                    if (response.StatusCode == HttpStatusCode.OK){
                        // The reply body is read as gzip and turned into UTF-8 text by UnZip.
                        responce = UnZip(response.Content.ReadAsByteArrayAsync().Result);
                    }else{
                        if (clMessage != null)
                            clMessage("Error : " + response.StatusCode);
                    }
                }
                // An object reply becomes a JObject read through dynamic member access; an empty
                // string gives null.
                json = JsonConvert.DeserializeObject(responce);

                // The branch is picked by a plain text search for "token" in the raw reply, not by
                // the parsed object. An empty reply leaves json null and falls to the last else,
                // which then adds no description (the failed status is already listed).
                if (json != null && clMessage != null && responce.Contains("token") == false)
                {
                    // Error replies carry hdrCode and hrdStatus, the shape of ConnctError, rather
                    // than code and status.
                    clMessage("Error No. : " + GetString(json.hdrCode) + " Status : = " + GetString(json.hrdStatus) + " Description : " +
                                     GetErrorDiscription(GetString(json.hdrCode)));
                }
                else if (responce.Contains("token"))
                {


                    if (Exchange == "B")
                    {

                        // This branch reads the result from errorCode, the other from code; "601"
                        // with a non-empty token is the only case accepted as success.
                        if (json.token.Value != null && json.token.Value != "" && GetString(json.errorCode) == "601")
                        {
                            // A new LoginResponce replaces nLogin only on success, so a failed
                            // call leaves the earlier nLogin in place while IsLogin is false.
                            nLogin = new LoginResponce();
                            nLogin.loginId = json.loginId;
                            nLogin.code = GetString(json.errorCode);
                            nLogin.memberCode = json.memberCode;
                            nLogin.status = json.status;
                            nLogin.token = json.token;
                            IsLogin = true;
                            if (clMessage != null)
                            {
                                clMessage("Login  Sucessfully " + nLogin.code + " Status : = " + nLogin.status + " Description : " + GetErrorDiscription(nLogin.code));
                            }
                        }
                    }
                    else
                    {

                        if (json.token.Value != null && json.token.Value != "" && GetString(json.code) == "601")
                        {
                            nLogin = new LoginResponce();
                            nLogin.loginId = json.loginId;
                            nLogin.code = GetString(json.code);
                            nLogin.memberCode = json.memberCode;
                            nLogin.status = json.status;
                            nLogin.token = json.token;
                            IsLogin = true;
                            if (clMessage != null)
                            {
                                clMessage("Login  Sucessfully " + nLogin.code + " Status : = " + nLogin.status + " Description : " + GetErrorDiscription(nLogin.code));
                            }
                        }
                    }
                }
                else
                {
                    // IsLogin is false from the start of each call, so a reply with a token but a
                    // code other than "601" leaves it false too.
                    IsLogin = false;
                    if (clMessage != null && json != null)
                    {
                        // Reports the code and status fields, the same names the non-"B" success
                        // path reads.
                        clMessage("Login  Error " + GetString(json.code) + "  Status=" + GetString(json.status) + "  Description : " + GetErrorDiscription(GetString(json.code)));
                    }
                }
            }
            catch (AggregateException ex)
            {
                // Each inner exception is reported and logged separately, so one failure can
                // produce several messages.
                foreach (var exception in ex.InnerExceptions)
                {
                    if (clMessage != null)
                        clMessage("Login  Error " + exception.Message);
                    LogWriter.Log(exception);
                }
            }
            catch (WebException ex)
            {
                if (clMessage != null)
                {
                    clMessage("Login  Error " + ex.Message);
                }
                LogWriter.Log(ex);
            }

        }

        /// <summary>
        /// gzip of the UTF-8 bytes of the text.
        /// </summary>
        public byte[] Zip(string text)
        {
            // Shares the compressor with CompressString, so both branches produce the same gzip
            // bytes for the same text.
            return variables.Zip(text);
        }

        /// <summary>
        /// The UTF-8 text of gzipped bytes.
        /// </summary>
        public string UnZip(byte[] bytes)
        {
            // Disposing the reader closes the GZipStream, which in turn closes the MemoryStream.
            using (var gz = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
            using (var reader = new StreamReader(gz, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// gzip of the UTF-8 bytes of the text, as Base64.
        /// </summary>
        public static string CompressString(string text)
        {
            // Base64 lets the compressed bytes travel inside the text body that the "M" branch
            // writes.
            return Convert.ToBase64String(variables.Zip(text));
        }
    }
}
