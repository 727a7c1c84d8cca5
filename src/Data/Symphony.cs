/*
 * Sends a pay-in to a Symphony limit API. SendPacket first calls LoginSymphony for a token, then
 * posts a JSON SymphonyRequest with that token in the Authorization header. On a SUCCESS reply it
 * posts a confirmation through SendConfirmation when DBCONFIRM is Y. Each call opens and disposes
 * its own HttpClient, blocks on the request, and reports outcomes, reply bodies and exception
 * messages through clMessage and the log writer. Exceptions are caught inside each method, so a
 * failed login yields an empty token and SendPacket then sends nothing.
 */
using System;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;


namespace Reports.Data
{
    public class Symphony
    {
        private string _LoginUrl;
        private string _RequestUrl;
        private string _UserId;
        private string _Passowrd;

        /// <summary>
        /// The credentials sent at login. Only the four-argument constructor fills them, and they
        /// are not updated when UserId or Passowrd change later.
        /// </summary>
        private Symphony_login _sln;

        public delegate void ClassMessage(string message);
        public event ClassMessage clMessage;

        /// <summary>
        /// Leaves every field null, including Login. LoginUrl, RequestUrl and Login must be set
        /// before LoginSymphony or SendPacket is used.
        /// </summary>
        public Symphony()
        {

        }

        public Symphony(string user,string pass, string loginurl,string Requesturl)
        {
            _sln = new Symphony_login();

            _LoginUrl = loginurl;
            _RequestUrl = Requesturl;
            _UserId = user;
            _Passowrd = pass;


            // Copies the credentials into the login object once. LoginSymphony serializes this
            // object, not UserId and Passowrd.
            _sln.userID = _UserId;
            _sln.password = _Passowrd;
        }

        public string LoginUrl
        {
            get
            {
                return _LoginUrl;
            }

            set
            {
                _LoginUrl = value;
            }
        }

        public string RequestUrl
        {
            get
            {
                return _RequestUrl;
            }

            set
            {
                _RequestUrl = value;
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

        public Symphony_login Login
        {
            get
            {
                return _sln;
            }

            set
            {
                _sln = value;
            }
        }

        public string LoginSymphony()
        {
            string Token = string.Empty;

            HttpClient httpClient = null;
            try
            {
                httpClient = new HttpClient();

                var request = new HttpRequestMessage(HttpMethod.Post, LoginUrl);

                // With the four-argument constructor, the body is a JSON object with userID and
                // password taken from Symphony_login.
                HttpContent _content = new StringContent(JsonConvert.SerializeObject(this.Login), System.Text.Encoding.UTF8, "application/json");

                request.Content = _content;

                var response = httpClient.SendAsync(request);

                // A non-success status makes EnsureSuccessStatusCode throw, so the call ends in
                // the catch block and the method returns an empty token.
                response.Result.EnsureSuccessStatusCode();

                if (response.Result.IsSuccessStatusCode)
                {

                    string res = response.Result.Content.ReadAsStringAsync().Result;

                    Symphony_loginResponse slresponse = JsonConvert.DeserializeObject<Symphony_loginResponse>(res);

                    // The token is kept only when type is SUCCESS in any letter case and a token
                    // is present. A null type or result throws and is caught, which also gives an
                    // empty token.
                    if (slresponse.type.ToUpper() == "SUCCESS" && slresponse.result.Token != null)
                    {
                        global::Reports.Logs.LogWriter.WriteLog("Symphony_" + slresponse.type);

                        if (clMessage != null)
                        {
                            clMessage("Symphony_" + slresponse.type);
                        }

                        Token = slresponse.result.Token;
                    }
                    else
                    {
                        global::Reports.Logs.LogWriter.WriteLog("Symphony_" + res);

                        if (clMessage != null)
                        {
                            clMessage("Symphony_" + res);
                        }
                    }

                }
                else
                {
                    global::Reports.Logs.LogWriter.WriteLog("Symphony_" + response.Result.StatusCode.ToString());
                    if (clMessage != null)
                    {
                        clMessage("Symphony_" + response.Result.StatusCode.ToString());
                    }
                }


            }
            catch (Exception ex)
            {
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

            // string.Empty means there is no usable login; SendPacket checks for this before
            // sending.
            return Token;
        }

        public void SendPacket(string client_code, double payin)
        {
            // Every packet logs in afresh; no token is kept between calls.
            string token = LoginSymphony();

            HttpClient httpClient = null;
            try
            {
                // With an empty token the method ends here, since the login has already reported
                // why.
                if (token != string.Empty)
                {
                    httpClient = new HttpClient();

                    var request = new HttpRequestMessage(HttpMethod.Post, RequestUrl);


                    // The token goes into Authorization as returned, with no scheme prefix added.
                    request.Headers.Add("Authorization", token);

                    // Fields not set below serialize with their defaults, so every other amount
                    // goes out as 0.
                    SymphonyRequest _symreq = new SymphonyRequest();

                    // The login id and the exchange, segment and product codes are fixed values,
                    // not taken from settings.
                    _symreq.LoginId = "ADMIN";
                    _symreq.ClientId = client_code;
                    _symreq.PayInAmout = payin;
                    _symreq.IsIncrementValue = true;
                    _symreq.RMSExchange = 31;
                    _symreq.RMSSegment = 31;
                    _symreq.RMSProduct = 63;

                    // The same serialized request is logged and then sent.
                    global::Reports.Logs.LogWriter.WriteLog("Symphony_" + JsonConvert.SerializeObject(_symreq));

                    HttpContent _content = new StringContent(JsonConvert.SerializeObject(_symreq), System.Text.Encoding.UTF8, "application/json");

                    request.Content = _content;

                    var response = httpClient.SendAsync(request);

                    // A non-success status throws here and is reported from the catch block.
                    response.Result.EnsureSuccessStatusCode();

                    if (response.Result.IsSuccessStatusCode)
                    {
                        string res = response.Result.Content.ReadAsStringAsync().Result;
                        SymphonyResponse slresponse = JsonConvert.DeserializeObject<SymphonyResponse>(res);

                        // A null type in the reply throws here and is reported as an exception,
                        // even though the HTTP call itself succeeded.
                        if (slresponse.type.ToUpper() == "SUCCESS")
                        {
                            global::Reports.Logs.LogWriter.WriteLog("Symphony_" + res);

                            if (clMessage != null)
                            {
                                clMessage("Symphony_" + res);
                            }

                            // The comparison is exact, so only Y triggers the confirmation; y or a
                            // missing setting does not.
                            if (System.Configuration.ConfigurationManager.AppSettings["DBCONFIRM"] == "Y")
                            {
                                // The message is client~amount~Success, so C1 with 2500.5 gives
                                // C1~2500.5~Success. The amount is formatted with the current
                                // culture, so a culture with a decimal comma gives 2500,5.
                                SendConfirmation(client_code + "~" + payin.ToString() + "~Success");
                            }
                        }
                        else
                        {
                            global::Reports.Logs.LogWriter.WriteLog("Symphony_" + res);
                            if (clMessage != null)
                            {
                                clMessage("Symphony_" + res);
                            }
                        }

                    }
                    else
                    {
                        global::Reports.Logs.LogWriter.WriteLog("Symphony_" + response.Result.StatusCode.ToString());
                        if (clMessage != null)
                        {
                            clMessage("Symphony_" + response.Result.StatusCode.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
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

        /// <summary>
        /// Posts the message inside a JSON data field to the confirmation webhook. Its failures are
        /// caught here, so they do not change what SendPacket has already reported.
        /// </summary>
        public void SendConfirmation(string Message)
        {
            HttpClient httpClient = null;
            try
            {
                // Process-wide, so this also applies to later connections.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls13;


                httpClient = new HttpClient();

                // The webhook address comes from the CONFIRMURL setting, by default the broker's own.
                var request = new HttpRequestMessage(HttpMethod.Post, ConfigurationManager.AppSettings["CONFIRMURL"] ?? "https://prd-api.broker.example/stocks-backend/api/v1/external/webhook");


                // Every confirmation carries the fixed header x-platform-type ANDROID.
                request.Headers.Add("x-platform-type", "ANDROID");

                // The JSON is built by concatenation, so for C1~2500.5~Success the body is
                // {"data": "C1~2500.5~Success"}.
                HttpContent _content = new StringContent("{\"data\": \"" + Message + "\"}", System.Text.Encoding.UTF8, "application/json");

                request.Content = _content;

                var response = httpClient.SendAsync(request);

                response.Result.EnsureSuccessStatusCode();

                if (response.Result.IsSuccessStatusCode)
                {
                    string res = response.Result.Content.ReadAsStringAsync().Result;
                    
                    global::Reports.Logs.LogWriter.WriteLog("Symphony_" + res);

                    if (clMessage != null)
                    {
                        clMessage("db-android_" + res);
                    }


                }
                else
                {
                    global::Reports.Logs.LogWriter.WriteLog("db-android_" + response.Result.StatusCode.ToString());
                    if (clMessage != null)
                    {
                        clMessage("db-android_" + response.Result.StatusCode.ToString());
                    }
                }

            }
            catch (Exception ex)
            {
                global::Reports.Logs.LogWriter.Log(ex);
                global::Reports.Logs.LogWriter.WriteLog("db-android__" + ex.Message);
                if (clMessage != null)
                {
                    clMessage("db-android__" + ex.Message);
                }
            }
            finally
            {
                if (httpClient != null)
                    httpClient.Dispose();
            }
        }
    }

    /// <summary>
    /// Serialized as the login body, with these property names as the JSON keys.
    /// </summary>
    public class Symphony_login
    {
        public string userID { get; set; }

        public string password { get; set; }
    }
}
