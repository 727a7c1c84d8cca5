/*
 * Posts fund allocation requests to one of four remote APIs, chosen by apitype ("NSE", "GLOBE",
 * "ICCL" or "ORBIS"). When a request is accepted, it marks the matching ccfundupload row and
 * pushes the client code and amount to the objects in the symp, odl, srl and dion arrays, which
 * the constructor builds from app settings. Each upload first calls GetToken, which reuses
 * AccessToken while it is still fresh and otherwise runs the matching login method; that method
 * sets AccessToken and LoginTime. For NSE, when the SUCESSATNMAS setting is not "N", the push is
 * deferred: Do_response queues the allocation in the shared variables.gmsgid dictionary, and
 * doresponse later inquires about each queued MsgId, marks the row processed and pushes once the
 * inquiry confirms it. Messages from this class and from the push targets all leave through the
 * clMessage event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using System.IO;
using Newtonsoft.Json;
using System.Configuration;

using Reports.Logs;

namespace Reports.Data
{
    /// <summary>
    /// One instance serves one API type and one segment. It holds the credentials given to its
    /// constructor, the current token and its login time, and the push targets built from app
    /// settings. variables.gmsgid and the two static locks are shared across all instances.
    /// </summary>
    public class FundAllocation
    {



        /// <summary>
        /// Built from the SYMPHONY setting, one Symphony per '~'-separated entry. It stays null
        /// when the setting is missing or no longer than 12 characters, and every push step checks
        /// for null before looping over it.
        /// </summary>
        public Symphony[] symp;
        /// <summary>
        /// Built from the ODIN setting, one OdinLimit per '^'-separated entry. Each OdinLimit
        /// receives a product code that is worked out for each request from the PRODUCT setting and
        /// the segment.
        /// </summary>
        public OdinLimit[] odl;
        /// <summary>
        /// Built from the SARAL setting. It stays null unless the whole value splits into more than
        /// 12 '~'-separated parts.
        /// </summary>
        public SaralInfo[] srl;

        /// <summary>
        /// Built from the DION setting, one Dion per '^'-separated entry; only each entry's first
        /// field is used.
        /// </summary>
        public Dion[] dion;

        /// <summary>
        /// Set true by a login method only when a non-empty token came back, and false on an error
        /// status or an empty token. Exceptions during login leave it unchanged.
        /// </summary>
        private bool _IsLogin;
        private string _apitype;

        public string Status { set; get; }
        private string _Segment;
        private string _MemberId;
        private string _UserId;
        private string _Password;
        private string _BaseAddress;
        /// <summary>
        /// Token from the most recent successful login, whichever kind ran. A failed login leaves
        /// the previous value in place, together with its LoginTime, and GetToken depends on that
        /// when it re-checks after a login.
        /// </summary>
        private string _AccessToken;
        /// <summary>
        /// Last parsed GetLogin reply; the login error paths set it to null.
        /// </summary>
        private Login _nLogin;
        private Globeloingresponse _gLogin;
        private orbisloginResponse _oLogin;

        /// <summary>
        /// Sent as the version in every NSE status inquiry built by GetRespose_nse.
        /// </summary>
        private string _version;
        private string _Batch;

        /// <summary>
        /// Sent as the SecretKey header by GetLoginICCL. Only the nine-argument constructor or the
        /// Secky setter fills it.
        /// </summary>
        private string _seckey;
        /// <summary>
        /// Parsed ICCL login reply; its Token becomes AccessToken.
        /// </summary>
        private Loginiccl _iclogin;

        // variables.gmsgid is filled by GetUpload and drained by doresponse on a pool thread:
        // gmsgidLock guards each change to it, and responseLock lets one doresponse run at a time.
        private static readonly object gmsgidLock = new object();
        private static readonly object responseLock = new object();


        /// <summary>
        /// The value picks the token path in GetToken. "NSE", "GLOBE", "ICCL" and "ORBIS" each have
        /// one, and any other value gets an empty token. Do_response queues only when this is
        /// "NSE".
        /// </summary>
        public string apitype
        {
            get
            {
                return _apitype;
            }
            set
            {
                _apitype = value;
            }
        }

        public Loginiccl IClogin
        {
            get { return _iclogin; }
            set { _iclogin = value; }
        }


        /// <summary>
        /// Eight-argument overload: the third argument is the password and no secret key is stored,
        /// so Secky stays null until it is set. Each of the four settings is parsed independently;
        /// a missing key or a too-short value leaves that array null. A malformed entry throws out
        /// of the constructor.
        /// </summary>
        public FundAllocation(string memberid, string userid, string password, string baseadd, string segment, string ver, string apitype, string batch)
        {


            _MemberId = memberid;

            _UserId = userid;

            _Password = password;

            _BaseAddress = baseadd;

            _Segment = segment;

            _version = ver;

            _apitype = apitype;

            // SYMPHONY holds entries separated by '~', each with at least four ','-separated
            // fields, and the whole string must be longer than 12 characters. Example:
            // "a,b,c,d~e,f,g,h" gives two Symphony objects. An entry with fewer than four fields
            // throws IndexOutOfRangeException out of the constructor.
            if (ConfigurationManager.AppSettings.AllKeys.Contains("SYMPHONY") && ConfigurationManager.AppSettings["SYMPHONY"].Length > 12)
            {
                var entries = ConfigurationManager.AppSettings["SYMPHONY"].Split('~');
                int i = 0;
                symp = new Symphony[entries.Length];
                foreach (var entry in entries)
                {
                    var fields = entry.Split(',');
                    symp[i] = new Symphony(fields[0], fields[1], fields[2], fields[3]);
                    // Subscribing here sends each push target's messages through Symp_clMessage to
                    // this object's clMessage, which drops null and empty ones.
                    symp[i].clMessage += new Symphony.ClassMessage(Symp_clMessage);
                    i += 1;
                }
            }

            // ODIN uses different separators: entries split on '^' and fields on '~', with four
            // fields each. Example: "a~b~c~d^e~f~g~h" is 15 characters, so it passes the length
            // test and builds two OdinLimit objects.
            if (ConfigurationManager.AppSettings.AllKeys.Contains("ODIN") && ConfigurationManager.AppSettings["ODIN"].Length > 12)
            {

                var entries = ConfigurationManager.AppSettings["ODIN"].Split('^');
                int i = 0;
                odl = new OdinLimit[entries.Length];
                foreach (var entry in entries)
                {
                    var fields = entry.Split('~');
                    odl[i] = new OdinLimit(fields[0], fields[1], fields[2], fields[3]);
                    odl[i].clMessage += new OdinLimit.ClassMessage(Symp_clMessage);
                    i += 1;
                }

            }

            // This test counts the '~'-separated parts of the whole value, not its characters, so
            // the array is built only when the value holds at least 12 '~'. Entries then split on
            // '^' and fields on '~', three per entry. Example: six three-field entries hold 12 '~'
            // and make 13 parts, so they pass; five make 11 parts and do not.
            if (ConfigurationManager.AppSettings.AllKeys.Contains("SARAL") && ConfigurationManager.AppSettings["SARAL"].Split('~').Length > 12)
            {

                var entries = ConfigurationManager.AppSettings["SARAL"].Split('^');
                int i = 0;
                srl = new SaralInfo[entries.Length];
                foreach (var entry in entries)
                {
                    var fields = entry.Split('~');
                    srl[i] = new SaralInfo(fields[0], fields[1], fields[2]);
                    srl[i].clMessage += new SaralInfo.ClassMessage(Symp_clMessage);
                    i += 1;
                }
            }

            // Entries split on '^', and only each entry's first '~'-separated field reaches Dion.
            // A single-field entry is therefore enough, and any extra fields are ignored.
            if (ConfigurationManager.AppSettings.AllKeys.Contains("DION") && ConfigurationManager.AppSettings["DION"].Length > 12)
            {

                var entries = ConfigurationManager.AppSettings["DION"].Split('^');
                int i = 0;
                dion = new Dion[entries.Length];
                foreach (var entry in entries)
                {
                    var fields = entry.Split('~');
                    dion[i] = new Dion(fields[0]);
                    dion[i].clMessage += new Dion.ClassMessage(Symp_clMessage);
                    i += 1;
                }

            }



        }


        /// <summary>
        /// Nine-argument overload: the third argument is the ICCL secret key and the password comes
        /// last. Callers with eight and nine arguments get different parameter meanings at the same
        /// positions.
        /// </summary>
        public FundAllocation(string memberid, string userid, string key, string baseadd, string segment, string ver, string apitype, string batch, string password)
        {
            _MemberId = memberid;

            _UserId = userid;

            _Password = password;

            _BaseAddress = baseadd;

            _Segment = segment;

            _version = ver;

            _apitype = apitype;

            // The stored key is what GetLoginICCL later sends in the SecretKey header.
            _seckey = key;

            // The parsing below matches the eight-argument constructor step for step, so a change
            // to any setting's format has to be made in both places.
            if (ConfigurationManager.AppSettings.AllKeys.Contains("SYMPHONY") && ConfigurationManager.AppSettings["SYMPHONY"].Length > 12)
            {
                var entries = ConfigurationManager.AppSettings["SYMPHONY"].Split('~');
                int i = 0;
                symp = new Symphony[entries.Length];
                foreach (var entry in entries)
                {
                    var fields = entry.Split(',');
                    symp[i] = new Symphony(fields[0], fields[1], fields[2], fields[3]);
                    symp[i].clMessage += new Symphony.ClassMessage(Symp_clMessage);
                    i += 1;
                }
            }

            if (ConfigurationManager.AppSettings.AllKeys.Contains("ODIN") && ConfigurationManager.AppSettings["ODIN"].Length > 12)
            {

                var entries = ConfigurationManager.AppSettings["ODIN"].Split('^');
                int i = 0;
                odl = new OdinLimit[entries.Length];
                foreach (var entry in entries)
                {
                    var fields = entry.Split('~');
                    odl[i] = new OdinLimit(fields[0], fields[1], fields[2], fields[3]);
                    odl[i].clMessage += new OdinLimit.ClassMessage(Symp_clMessage);
                    i += 1;
                }

            }


            // Same part-count test as in the other constructor: at least 12 '~' in the whole SARAL
            // value.
            if (ConfigurationManager.AppSettings.AllKeys.Contains("SARAL") && ConfigurationManager.AppSettings["SARAL"].Split('~').Length > 12)
            {

                var entries = ConfigurationManager.AppSettings["SARAL"].Split('^');
                int i = 0;
                srl = new SaralInfo[entries.Length];
                foreach (var entry in entries)
                {
                    var fields = entry.Split('~');
                    srl[i] = new SaralInfo(fields[0], fields[1], fields[2]);
                    srl[i].clMessage += new SaralInfo.ClassMessage(Symp_clMessage);
                    i += 1;
                }
            }

            if (ConfigurationManager.AppSettings.AllKeys.Contains("DION") && ConfigurationManager.AppSettings["DION"].Length > 12)
            {

                var entries = ConfigurationManager.AppSettings["DION"].Split('^');
                int i = 0;
                dion = new Dion[entries.Length];
                foreach (var entry in entries)
                {
                    var fields = entry.Split('~');
                    dion[i] = new Dion(fields[0]);
                    dion[i].clMessage += new Dion.ClassMessage(Symp_clMessage);
                    i += 1;
                }

            }




        }




        /// <summary>
        /// Messages from this class go out through clMessage. With no subscriber they are dropped,
        /// because both raising methods check for null first.
        /// </summary>
        public delegate void ClassMessage(string message);
        public event FundAllocation.ClassMessage clMessage;
        /// <summary>
        /// Handler shared by all four kinds of push target. It forwards only non-null, non-empty
        /// text, whereas setmessge forwards anything, including empty strings.
        /// </summary>
        void Symp_clMessage(string message)
        {
            if (message != null && message != string.Empty && clMessage != null)
            {
                clMessage(message);
            }

        }

        private void setmessge(string message)
        {
            if (clMessage != null)
            {
                clMessage(message);
            }
        }

        /// <summary>
        /// ICCL secret key. GetLoginICCL reads it on every login, so a value set after construction
        /// takes effect at the next token refresh.
        /// </summary>
        public string Secky
        {
            get
            {
                return _seckey;
            }

            set
            {
                _seckey = value;
            }
        }

        public string Batch
        {
            get
            {
                return _Batch;
            }
            set
            {
                _Batch = value;
            }
        }


        /// <summary>
        /// Stamped with local time by each successful login. GetToken compares it with
        /// DateTime.Now, by elapsed seconds for NSE and by calendar date for the other types.
        /// </summary>
        public DateTime LoginTime { get; set; }


        /// <summary>
        /// Returns the cached token while it is still valid for the current apitype; otherwise it
        /// logs in once and returns the new token. The result is an empty string when the login
        /// fails, when apitype is none of the four known values, or when an exception is caught and
        /// reported. Callers put the result straight into headers without checking it.
        /// </summary>
        public string GetToken()
        {
            string token = string.Empty;
            try
            {
                if (apitype == "NSE")
                {
                    // NSE tokens are reused for less than 4844 seconds after LoginTime. Example:
                    // after a login at 10:00:00, the age at 11:20:00 is 4800 s and the cached
                    // token is returned; at 11:21:00 it is 4860 s and GetLogin runs.
                    var tokenAge = DateTime.Now.Subtract(LoginTime);

                    if (AccessToken != null && AccessToken != string.Empty && tokenAge.TotalSeconds < 4844)
                    {
                        token = AccessToken;
                    }
                    else
                    {
                        // The same test is repeated after GetLogin. A failed login leaves
                        // AccessToken and LoginTime unchanged, so an old token still fails the age
                        // test and the result stays empty.
                        GetLogin();
                        var newTokenAge = DateTime.Now.Subtract(LoginTime);

                        if (AccessToken != null && AccessToken != string.Empty && newTokenAge.TotalSeconds < 4844)
                        {
                            token = AccessToken;
                        }
                    }
                }
                else if (apitype == "GLOBE")
                {
                    // GLOBE, ICCL and ORBIS tokens count as valid for the calendar day of
                    // LoginTime. A token obtained at 23:59 is replaced at 00:00, while one
                    // obtained at 00:01 lasts almost a full day. The login methods store only
                    // non-empty tokens, so the null test stands in for an emptiness test here.
                    if (AccessToken != null)
                    {

                        if (LoginTime.Date == DateTime.Now.Date)
                        {
                            token = AccessToken;

                        }
                        else
                        {
                            // The day has changed, so a fresh login runs. If it fails, LoginTime
                            // keeps the earlier date and the token stays empty.
                            GetloginGlobe();
                            if (AccessToken != null)
                            {
                                if (LoginTime.Date == DateTime.Now.Date)
                                {
                                    token = AccessToken;
                                }

                            }
                        }
                    }
                    else
                    {
                        // There is no token yet, so log in first. The date check then passes only
                        // if that login succeeded and stamped LoginTime.
                        GetloginGlobe();
                        if (AccessToken != null)
                        {
                            if (LoginTime.Date == DateTime.Now.Date)
                            {
                                token = AccessToken;
                            }

                        }
                    }
                }
                else if (apitype == "ICCL")
                {
                    // Same calendar-day rule as GLOBE, with GetLoginICCL supplying the token.
                    if (AccessToken != null)
                    {

                        if (LoginTime.Date == DateTime.Now.Date)
                        {
                            token = AccessToken;

                        }
                        else
                        {
                            GetLoginICCL();
                            if (AccessToken != null)
                            {
                                if (LoginTime.Date == DateTime.Now.Date)
                                {
                                    token = AccessToken;
                                }

                            }
                        }
                    }
                    else
                    {
                        GetLoginICCL();
                        if (AccessToken != null)
                        {
                            if (LoginTime.Date == DateTime.Now.Date)
                            {
                                token = AccessToken;
                            }

                        }
                    }

                }
                else if (apitype == "ORBIS")
                {
                    // Same calendar-day rule again, with GetLoginORBIS supplying the token.
                    if (AccessToken != null)
                    {

                        if (LoginTime.Date == DateTime.Now.Date)
                        {
                            token = AccessToken;

                        }
                        else
                        {
                            GetLoginORBIS();
                            if (AccessToken != null)
                            {
                                if (LoginTime.Date == DateTime.Now.Date)
                                {
                                    token = AccessToken;
                                }

                            }
                        }
                    }
                    else
                    {
                        GetLoginORBIS();
                        if (AccessToken != null)
                        {
                            if (LoginTime.Date == DateTime.Now.Date)
                            {
                                token = AccessToken;
                            }

                        }
                    }

                }

            }
            catch (Exception ex)
            {
                // Exceptions are reported through clMessage rather than rethrown, and whatever
                // token was set so far, usually empty, is returned.
                setmessge(ex.Message);
            }
            return token;
        }


        public string Version
        {
            set
            {
                _version = value;
            }
            get
            {
                return _version;
            }
        }

        /// <summary>
        /// Callers can read this after a login method to learn the outcome, since those methods
        /// report through events and return nothing.
        /// </summary>
        public bool IsLogin
        {
            set
            {
                _IsLogin = value;
            }
            get
            {
                return _IsLogin;
            }
        }

        /// <summary>
        /// Segment "N" selects the NSE allocation paths in fundalloc and fundalloc_inq. Every login
        /// message includes this value.
        /// </summary>
        public string Segment
        {
            set
            {
                _Segment = value;
            }
            get
            {
                return _Segment;
            }
        }

        public Login nLogin
        {
            set
            {
                _nLogin = value;
            }
            get
            {
                return _nLogin;
            }
        }
        public Globeloingresponse gLogin
        {
            set
            {
                _gLogin = value;
            }
            get
            {
                return _gLogin;
            }
        }

        public orbisloginResponse oLogin
        {
            set
            {
                _oLogin = value;
            }
            get
            {
                return _oLogin;
            }
        }

        public string MemberId
        {
            set
            {
                _MemberId = value;
            }
            get
            {
                return _MemberId;
            }
        }

        public string UserId
        {
            set
            {
                _UserId = value;
            }
            get
            {
                return _UserId;
            }
        }
        public string Password
        {
            set
            {
                _Password = value;
            }
            get
            {
                return _Password;
            }
        }

        public string BaseAddress
        {
            set
            {
                _BaseAddress = value;
            }
            get
            {
                return _BaseAddress;
            }
        }

        /// <summary>
        /// Written by the four login methods on success and read by GetToken; setting it directly
        /// bypasses LoginTime, which GetToken still checks.
        /// </summary>
        public string AccessToken
        {
            set
            {
                _AccessToken = value;
            }
            get
            {
                return _AccessToken;
            }
        }

        /// <summary>
        /// Builds the Basic credential: the UTF-8 bytes of UserId, a colon and Password,
        /// Base64-encoded. Example: user "u" and password "p" give "u:p", which encodes to "dTpw".
        /// A null UserId or Password concatenates as empty text.
        /// </summary>
        public string Authorization()
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(UserId + ":" + Password));
        }

        /// <summary>
        /// Returns Base64 of a local timestamp in ddMMyyyyHHmmssfff form (17 digits, down to the
        /// millisecond), a colon and a random number. Each call makes a new value, so every request
        /// that calls it sends its own nonce.
        /// </summary>
        public string nonce()
        {
            byte[] buf = new byte[4];
            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                rng.GetBytes(buf);
            }
            // The unsigned 32-bit value modulo 999999 falls in 0..999998, which fits in an int
            // after the cast. Example: bytes that make 1000000 give 1, and 999999 gives 0.
            int num = (int)(BitConverter.ToUInt32(buf, 0) % 999999);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(DateTime.Now.ToString("ddMMyyyyHHmmssfff") + ":" + num.ToString()));
        }

        /// <summary>
        /// Returns the same literal that GetLogin puts into its form body; GetLogin writes the
        /// literal itself rather than calling this method.
        /// </summary>
        public string grant_type()
        {
            return "client_credentials";
        }


        /// <summary>
        /// NSE login. It posts a form with grant_type=client_credentials to coll-token, relative to
        /// BaseAddress, with Basic credentials and a nonce header. It blocks on the task and writes
        /// the raw reply to clMessage and the log. On a non-empty access_token it sets IsLogin,
        /// LoginTime and AccessToken. Failures are reported and swallowed, so callers learn the
        /// outcome only from those fields.
        /// </summary>
        public void GetLogin()
        {
            // SecurityProtocol is process-wide, so this assignment restricts every later
            // connection in the process, not only this one, to TLS 1.2 or 1.3.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Clear();
                    // Relative paths resolve against BaseAddress by the usual Uri rules. With a
                    // base ending in /api, coll-token becomes /coll-token; with a base ending in
                    // /api/, it becomes /api/coll-token. An unparsable BaseAddress throws
                    // UriFormatException, which the general catch handles.
                    client.BaseAddress = new Uri(_BaseAddress);
                    client.DefaultRequestHeaders
                        .Accept.Add(new MediaTypeWithQualityHeaderValue("application/x-www-form-urlencoded"));
                    client.DefaultRequestHeaders
                        .Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    // The Basic header carries UserId and Password from Authorization(), and the
                    // nonce header gets a new value for this request.
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Authorization());
                    client.DefaultRequestHeaders.Add("nonce", nonce());

                    var content = new FormUrlEncodedContent(new[]
                                        {
                            new KeyValuePair<string, string>("grant_type", "client_credentials")
                    });

                    // Wait blocks the calling thread until the reply arrives. Transport failures
                    // surface as AggregateException and are handled by the first catch.
                    var task = client.PostAsync("coll-token", content);

                    task.Wait();

                    var response = task.Result;
                    // By default PostAsync buffers the whole body before it completes, so the body
                    // can be read here for clMessage and read again below for parsing.
                    setmessge(response.Content.ReadAsStringAsync().Result);
                    if (response.IsSuccessStatusCode)
                    {

                        var result = response.Content.ReadAsStringAsync();
                        // A body that is not valid JSON throws here and ends in the general catch.
                        // AccessToken and LoginTime keep their earlier values in that case.
                        nLogin = Newtonsoft.Json.JsonConvert.DeserializeObject<Login>(result.Result);

                        LogWriter.WriteLog(result.Result + "\r\n");
                        // Only a non-empty access_token counts as a login; an HTTP success that
                        // carries an empty token is handled like an error status.
                        if (nLogin.access_token != null && nLogin.access_token != "")
                        {
                            IsLogin = true;
                            LoginTime = DateTime.Now;
                            AccessToken = nLogin.access_token;
                            setmessge("Login " + Segment + " Sucessfully " + response.StatusCode + " At " + DateTime.Now.ToString("HH:mm:ss"));
                        }
                        else
                        {
                            IsLogin = false;
                            setmessge("Login " + Segment + " Error " + response.StatusCode + " At " + DateTime.Now.ToString("HH:mm:ss"));
                            nLogin = null;
                        }
                    }
                    else
                    {
                        IsLogin = false;
                        setmessge("Login " + Segment + " Error " + response.StatusCode + " At " + DateTime.Now.ToString("HH:mm:ss"));
                        nLogin = null;
                    }
                }
            }
            catch (AggregateException ex)
            {
                // Blocking on the task wraps transport errors in AggregateException, and each
                // inner exception is logged and reported. This path leaves nLogin, IsLogin and the
                // token fields as they were.
                foreach (var exception in ex.InnerExceptions)
                {
                    LogWriter.WriteLog(exception);
                    setmessge("Login " + Segment + " Error " + exception.Message + " At " + DateTime.Now.ToString("HH:mm:ss"));
                }
            }
            catch (WebException ex)
            {
                LogWriter.WriteLog(ex);
                setmessge("Login " + Segment + " Error " + ex.Message + " At " + DateTime.Now.ToString("HH:mm:ss"));
                LogWriter.WriteLog(ex);
                nLogin = null;
            }
            catch (Exception ex)
            {
                // Catches anything else, such as UriFormatException from the Uri constructor or a
                // JSON parse error, reports it with the segment and time, and clears nLogin.
                setmessge("Login " + Segment + " Error " + ex.Message + " At " + DateTime.Now.ToString("HH:mm:ss"));
                LogWriter.WriteLog(ex);
                LogWriter.WriteLog(ex);
                nLogin = null;
            }


        }

        /// <summary>
        /// GLOBE login. It posts JSON built by GlobeLogin from the password alone to GetToken,
        /// relative to BaseAddress, with no Basic header and no nonce. On a non-empty AccessToken
        /// in the reply it stores the token, IsLogin and LoginTime, as GetLogin does.
        /// </summary>
        public void GetloginGlobe()
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Clear();
                    client.BaseAddress = new Uri(_BaseAddress);
                    // The request body is JSON, and UserId is not part of it.
                    var content = new StringContent(JsonConvert.SerializeObject(new GlobeLogin(_Password)), Encoding.UTF8, "application/json");
                    var task = client.PostAsync("GetToken", content);
                    task.Wait();
                    var response = task.Result;
                    setmessge(response.Content.ReadAsStringAsync().Result);
                    if (response.IsSuccessStatusCode)
                    {

                        var result = response.Content.ReadAsStringAsync();
                        gLogin = JsonConvert.DeserializeObject<Globeloingresponse>(result.Result);
                        LogWriter.WriteLog(result.Result + "\r\n");
                        // As with NSE, an HTTP success counts as a login only when it carries a
                        // non-empty token.
                        if (gLogin.AccessToken != null && gLogin.AccessToken != "")
                        {
                            IsLogin = true;
                            LoginTime = DateTime.Now;
                            AccessToken = gLogin.AccessToken;
                            setmessge("Login " + Segment + " Sucessfully " + response.StatusCode + " At " + DateTime.Now.ToString("HH:mm:ss"));
                        }
                        else
                        {
                            IsLogin = false;
                            setmessge("Login " + Segment + " Error " + response.StatusCode + " At " + DateTime.Now.ToString("HH:mm:ss"));
                            nLogin = null;
                        }
                    }
                    else
                    {
                        IsLogin = false;
                        setmessge("Login " + Segment + " Error " + response.StatusCode + " At " + DateTime.Now.ToString("HH:mm:ss"));
                        nLogin = null;
                    }


                }
            }
            catch (AggregateException ex)
            {
                foreach (var exception in ex.InnerExceptions)
                {
                    LogWriter.WriteLog(exception);
                    setmessge("Login " + Segment + " Error " + exception.Message + " At " + DateTime.Now.ToString("HH:mm:ss"));
                }
            }
            catch (WebException ex)
            {
                LogWriter.WriteLog(ex);
                setmessge("Login " + Segment + " Error " + ex.Message + " At " + DateTime.Now.ToString("HH:mm:ss"));
                LogWriter.WriteLog(ex);
                nLogin = null;
            }
            catch (Exception ex)
            {
                setmessge("Login " + Segment + " Error " + ex.Message + " At " + DateTime.Now.ToString("HH:mm:ss"));
                LogWriter.WriteLog(ex);
                nLogin = null;
            }



        }

        /// <summary>
        /// ICCL login. UserID, Password and SecretKey travel as request headers rather than in a
        /// body. The reply's Token becomes AccessToken on success, and the day rule in GetToken
        /// decides when to log in again.
        /// </summary>
        public void GetLoginICCL()
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders
                       .Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));


                    // The URL is built by string concatenation with BaseAddress, not through
                    // HttpClient.BaseAddress. Example: a base of /svc gives
                    // /svc/api/Authorization/Authorize.
                    HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, (_BaseAddress + "/api/Authorization/Authorize"));
                    request.Headers.Add("UserID", UserId);
                    request.Headers.Add("Password", Password);
                    request.Headers.Add("SecretKey", Secky);
                    var task = client.SendAsync(request);
                    task.Wait();

                    var response = task.Result;
                    setmessge(response.Content.ReadAsStringAsync().Result);
                    if (response.IsSuccessStatusCode)
                    {

                        var result = response.Content.ReadAsStringAsync();
                        // ReadAsStringAsync is called a second time on the buffered body, so it
                        // returns the same text that was logged above.
                        IClogin = Newtonsoft.Json.JsonConvert.DeserializeObject<Loginiccl>(result.Result);

                        LogWriter.WriteLog(result.Result + "\r\n");
                        // Only a non-empty Token is accepted, matching the rule the other login
                        // methods apply.
                        if (IClogin.Token != null && IClogin.Token != "")
                        {
                            IsLogin = true;
                            LoginTime = DateTime.Now;
                            AccessToken = IClogin.Token;
                            setmessge("Login " + Segment + " Sucessfully " + response.StatusCode + " At " + DateTime.Now.ToString("HH:mm:ss"));
                        }
                        else
                        {
                            IsLogin = false;
                            setmessge("Login " + Segment + " Error " + response.StatusCode + " At " + DateTime.Now.ToString("HH:mm:ss"));
                            nLogin = null;
                        }
                    }
                    else
                    {
                        IsLogin = false;
                        setmessge("Login " + Segment + " Error " + response.StatusCode + " At " + DateTime.Now.ToString("HH:mm:ss"));
                        nLogin = null;
                    }
                }
            }
            catch (AggregateException ex)
            {
                foreach (var exception in ex.InnerExceptions)
                {
                    LogWriter.WriteLog(exception);
                    setmessge("Login " + Segment + " Error " + exception.Message + " At " + DateTime.Now.ToString("HH:mm:ss"));
                }
            }
            catch (WebException ex)
            {
                LogWriter.WriteLog(ex);
                setmessge("Login " + Segment + " Error " + ex.Message + " At " + DateTime.Now.ToString("HH:mm:ss"));
                LogWriter.WriteLog(ex);
                nLogin = null;
            }
            catch (Exception ex)
            {
                setmessge("Login " + Segment + " Error " + ex.Message + " At " + DateTime.Now.ToString("HH:mm:ss"));
                LogWriter.WriteLog(ex);
                LogWriter.WriteLog(ex);
                nLogin = null;
            }
        }

        /// <summary>
        /// ORBIS login. It posts an orbislogin built from UserId and Password as JSON to
        /// CIMAllocation/generateTokenID, relative to BaseAddress. The reply's token field becomes
        /// AccessToken on success, and GetUpload_orbis later sends it as the bare Authorization
        /// value.
        /// </summary>
        public void GetLoginORBIS()
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Clear();
                    client.BaseAddress = new Uri(_BaseAddress);
                    var content = new StringContent(JsonConvert.SerializeObject(new orbislogin(_UserId, _Password)), Encoding.UTF8, "application/json");
                    var task = client.PostAsync("CIMAllocation/generateTokenID", content);
                    task.Wait();

                    var response = task.Result;
                    setmessge(response.Content.ReadAsStringAsync().Result);
                    if (response.IsSuccessStatusCode)
                    {

                        var result = response.Content.ReadAsStringAsync();
                        oLogin = Newtonsoft.Json.JsonConvert.DeserializeObject<orbisloginResponse>(result.Result);

                        LogWriter.WriteLog(result.Result + "\r\n");
                        // A reply without a non-empty token is treated like an error status, and
                        // AccessToken keeps any earlier value.
                        if (oLogin.token != null && oLogin.token != "")
                        {
                            IsLogin = true;
                            LoginTime = DateTime.Now;
                            AccessToken = oLogin.token;
                            setmessge("Login " + Segment + " Sucessfully " + response.StatusCode + " At " + DateTime.Now.ToString("HH:mm:ss"));
                        }
                        else
                        {
                            IsLogin = false;
                            setmessge("Login " + Segment + " Error " + response.StatusCode + " At " + DateTime.Now.ToString("HH:mm:ss"));
                            nLogin = null;
                        }
                    }

                    else
                    {
                        IsLogin = false;
                        setmessge("Login " + Segment + " Error " + response.StatusCode + " At " + DateTime.Now.ToString("HH:mm:ss"));
                        nLogin = null;
                    }
                }
            }
            catch (AggregateException ex)
            {
                foreach (var exception in ex.InnerExceptions)
                {
                    LogWriter.WriteLog(exception);
                    setmessge("Login " + Segment + " Error " + exception.Message + " At " + DateTime.Now.ToString("HH:mm:ss"));
                }
            }
            catch (WebException ex)
            {
                LogWriter.WriteLog(ex);
                setmessge("Login " + Segment + " Error " + ex.Message + " At " + DateTime.Now.ToString("HH:mm:ss"));
                LogWriter.WriteLog(ex);
                nLogin = null;
            }
            catch (Exception ex)
            {
                setmessge("Login " + Segment + " Error " + ex.Message + " At " + DateTime.Now.ToString("HH:mm:ss"));
                LogWriter.WriteLog(ex);
                nLogin = null;
            }
        }



        /// <summary>
        /// Writes a plain-text summary of the NSE token request to the log: masked credentials, a
        /// freshly made nonce, the grant type and the user id. Nothing is sent over the network.
        /// </summary>
        public void PostmanText()
        {
            LogWriter.WriteLog("Authorization   " + "****" +
                    "\r\nContent-Type  application/x-www-form-urlencoded\r\nnonce  " + nonce() +
                    "\r\nhttps://www.connect2nse.com/token\r\ngrant_type client_credentials\r\nuserid " + _UserId + "\r\npass " + "****");
        }

        /// <summary>
        /// Relative allocation path, defined only for Segment "N". Any other segment gives an empty
        /// string, and GetUpload then posts to BaseAddress followed by a bare '/'.
        /// </summary>
        public string fundalloc
        {
            get
            {
                string url = string.Empty;
                if (Segment == "N")
                {
                    url = "coll-allocation/allocation";
                }
                return url;
            }
        }

        /// <summary>
        /// Inquiry path, defined only for Segment "N"; any other segment gives an empty string.
        /// </summary>
        public string fundalloc_inq
        {
            get
            {
                string url = string.Empty;
                if (Segment == "N")
                {
                    url = "coll-allocation/allocation-statusinquiry";
                }
                return url;
            }
        }



        /// <summary>
        /// Asks NSE for the status of one queued allocation. It posts an inquiry_nse built from
        /// Version and mi.MsgId, with a bearer token and a nonce, and returns the reply body when
        /// the status is a success. An error status, a transport failure or any exception returns
        /// an empty string, which doresponse treats as no answer yet and leaves the MsgId queued.
        /// </summary>
        public string GetRespose_nse(Responsemgid mi)
        {

            string resdata = string.Empty;

            // A new HttpClient is created for every inquiry and disposed after it.
            var client = new HttpClient();
            try
            {

                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

                // The status inquiry uses the absolute URL of the NSEINQURL setting (default NSE's
                // address) rather than BaseAddress and fundalloc_inq.
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, ConfigurationManager.AppSettings["NSEINQURL"] ?? "https://www.connect2nse.com/coll-allocation/allocation-statusInquiry");

                request.Headers.Clear();
                // GetToken may run a full login here, so the first inquiry after the token expires
                // also pays for the login.
                request.Headers.Add("Authorization", "Bearer " + GetToken());
                request.Headers.Add("nonce", nonce());
                request.Headers.Add("Cookie", "HttpOnly");


                var body = new StringContent(JsonConvert.SerializeObject(new inquiry_nse(Version, mi.MsgId)), Encoding.UTF8, "application/json");

                // Setting CharSet to an empty string removes the charset parameter, so
                // Content-Type goes out as plain application/json instead of carrying ";
                // charset=utf-8".
                body.Headers.ContentType.CharSet = "";

                request.Content = body;


                var tsk = client.SendAsync(request);

                // Reading Result blocks until the reply arrives. Transport failures surface as
                // AggregateException and are reported and logged by the catch below.
                if (tsk.Result.IsSuccessStatusCode)
                {
                    var result = tsk.Result.Content.ReadAsStringAsync();
                    resdata = result.Result;
                    setmessge(result.Result);
                    LogWriter.WriteLog("NSE_INQ_RESPONSE_" + result.Result);


                }
                else
                {
                    setmessge(resdata);
                    LogWriter.WriteLog("NSE_INQ_RESPONSE_" + tsk.Result.Content.ReadAsStringAsync().Result);

                }

            }
            catch (Exception ex)
            {
                setmessge(ex.Message);
                LogWriter.Log(ex);
            }
            finally
            {
                client.Dispose();
            }
            return resdata;
        }


        /// <summary>
        /// NSE upload. It posts data as JSON with HttpWebRequest to BaseAddress, a '/', and
        /// fundalloc, with a bearer token and a nonce. On HTTP 200 with status "SUCCESS", it
        /// records the msgId as ACKNO on the row, then either pushes at once (SUCESSATNMAS "N") or
        /// queues the allocation for doresponse. Only allocationRequest[0] is read, so any further
        /// entries go to NSE but are neither recorded nor pushed.
        /// </summary>
        public void GetUpload(RequestFund data)
        {

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            string urlResponseData = string.Empty;

            // Example: a base ending in /api gives /api/coll-allocation/allocation, while a base
            // that already ends in '/' gives two slashes before the path.
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(BaseAddress + "/" + this.fundalloc);
            // The token is fetched before the request is sent, so an expired token triggers
            // GetLogin here. GetToken catches its own errors and returns an empty token, which is
            // still sent after "Bearer ".
            httpWebRequest.Headers.Add("Authorization", "Bearer " + GetToken());
            httpWebRequest.Headers.Add("nonce", nonce());
            httpWebRequest.Method = "POST";
            // The payload is serialized once for the log and again for the body. Both produce the
            // same JSON as long as the object is not changed in between.
            LogWriter.WriteLog(JsonConvert.SerializeObject(data));

            try
            {
                httpWebRequest.ContentType = "application/json";
                HttpWebResponse httpWebResponse;
                // Opening the request stream starts the request. Disposing the writer flushes and
                // closes the stream, which completes the body before GetResponse is called.
                using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    streamWriter.Write(JsonConvert.SerializeObject(data));
                    httpWebRequest.KeepAlive = true;
                }


                // GetResponse throws WebException for error statuses such as 400 or 500, so those
                // reach the outer catch and are reported by message only. The else branch below
                // sees only non-error statuses other than 200.
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    try
                    {
                        using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
                        {

                            urlResponseData = streamReader.ReadToEnd();
                            setmessge(urlResponseData);
                        }
                        // The reply is logged with a local timestamp so that it can be matched
                        // with the request logged above.
                        LogWriter.WriteLog("NSE_RESPONSE_" + urlResponseData + " " + Microsoft.VisualBasic.DateAndTime.Now.ToString("dd-MM-yyyy HH:mm:ss"));
                        // The reply must have status exactly "SUCCESS". Any other status skips
                        // both the row update and the push, and the row keeps its earlier state.
                        var reply = JsonConvert.DeserializeObject<ResponseData>(urlResponseData);
                        if (reply.status == "SUCCESS")
                        {
                            // getUpdate marks the row 'Under Process' and stores msgId as ACKNO;
                            // getUpdateres later finds the row again by that ACKNO.
                            getUpdate("NSE", data.data.msgId, data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].rowId, data.data.allocationRequest[0].amt);
                            // With SUCESSATNMAS "N", clients are pushed as soon as NSE accepts the
                            // request. Any other value, a missing key included, defers the push
                            // until doresponse sees a successful status inquiry.
                            if (ConfigurationManager.AppSettings["SUCESSATNMAS"] == "N")
                            {

                                // Pushes happen only for action "U" with a positive Amount.
                                // Requests with other actions still get the row update above.
                                if (symp != null && data.data.allocationRequest[0].action == "U" && data.data.allocationRequest[0].Amount > 0)
                                {
                                    foreach (var sim in symp)
                                    {
                                        // ACCOUNTID "N" pushes to each Symphony entry, and "13151"
                                        // pushes only when amt is also positive. Any other value,
                                        // or no setting at all, pushes nothing to symp.
                                        if (ConfigurationManager.AppSettings["ACCOUNTID"] == "N")
                                        {

                                            sim.SendPacket(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount);
                                        }
                                        else if (ConfigurationManager.AppSettings["ACCOUNTID"] == "13151" && data.data.allocationRequest[0].amt > 0)
                                        {

                                            sim.SendPacket(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount);
                                        }

                                    }
                                }
                                if (odl != null && data.data.allocationRequest[0].action == "U" && data.data.allocationRequest[0].Amount > 0)
                                {
                                    foreach (var sim in odl)
                                    {
                                        // With PRODUCT "N", the product code comes from the
                                        // segment: CM gives "1", FO gives "3", CD gives "10", and
                                        // anything else gives "1". Any other PRODUCT value is sent
                                        // as it stands. Example: segment FO with PRODUCT "N" sends
                                        // "3" to each OdinLimit.
                                        string product = string.Empty;
                                        if (ConfigurationManager.AppSettings["PRODUCT"] == "N")
                                        {
                                            if (data.data.allocationRequest[0].segment == "CM")
                                            {
                                                product = "1";
                                            }
                                            else if (data.data.allocationRequest[0].segment == "FO")
                                            {
                                                product = "3";
                                            }
                                            else if (data.data.allocationRequest[0].segment == "CD")
                                            {
                                                product = "10";
                                            }
                                            else
                                            {
                                                product = "1";
                                            }
                                        }
                                        else
                                        {
                                            product = ConfigurationManager.AppSettings["PRODUCT"].ToString();
                                        }
                                        sim.sendodin(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount.ToString(), product);
                                    }
                                }

                                if (srl != null && data.data.allocationRequest[0].action == "U" && data.data.allocationRequest[0].Amount > 0)
                                {
                                    foreach (var sim in srl)
                                    {

                                        // Saral deposits get an empty third argument on this
                                        // immediate path, while doresponse passes the queued
                                        // product instead.
                                        sim.Sendsaraldeposit(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount.ToString(), "");
                                    }
                                }

                                if (dion != null && data.data.allocationRequest[0].action == "U" && data.data.allocationRequest[0].Amount > 0)
                                {
                                    foreach (var sim in dion)
                                    {
                                        // Dion receives only the client code and the amount as
                                        // text, with no product.
                                        sim.SendPacket(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount.ToString());
                                    }
                                }
                            }
                            else
                            {
                                // Deferred path: nothing is pushed now. Do_response receives
                                // "msgId,cliCode,segment,Amount,product" and queues it for
                                // doresponse, but only if this instance's apitype is "NSE".
                                // Symphony's record keeps the same ACCOUNTID gate as the immediate
                                // path.
                                if (symp != null && data.data.allocationRequest[0].action == "U" && data.data.allocationRequest[0].Amount > 0)
                                {

                                    if (ConfigurationManager.AppSettings["ACCOUNTID"] == "N")
                                    {
                                        Do_response(data.data.msgId + "," + data.data.allocationRequest[0].cliCode + "," + data.data.allocationRequest[0].segment + "," + data.data.allocationRequest[0].Amount.ToString() + "," + "1");
                                    }
                                    else if (ConfigurationManager.AppSettings["ACCOUNTID"] == "13151" && data.data.allocationRequest[0].amt > 0)
                                    {
                                        Do_response(data.data.msgId + "," + data.data.allocationRequest[0].cliCode + "," + data.data.allocationRequest[0].segment + "," + data.data.allocationRequest[0].Amount + "," + "1");
                                    }

                                }
                                // If several systems are configured, Do_response runs once per
                                // system with the same msgId; one record is queued, and Odin's
                                // product below replaces the "1" queued for Symphony.
                                if (odl != null && data.data.allocationRequest[0].action == "U" && data.data.allocationRequest[0].Amount > 0)
                                {

                                    string product = string.Empty;
                                    if (ConfigurationManager.AppSettings["PRODUCT"] == "N")
                                    {
                                        if (data.data.allocationRequest[0].segment == "CM")
                                        {
                                            product = "1";
                                        }
                                        else if (data.data.allocationRequest[0].segment == "FO")
                                        {
                                            product = "3";
                                        }
                                        else if (data.data.allocationRequest[0].segment == "CD")
                                        {
                                            product = "10";
                                        }
                                        else
                                        {
                                            product = "1";
                                        }
                                    }
                                    else
                                    {
                                        product = ConfigurationManager.AppSettings["PRODUCT"].ToString();
                                    }

                                    // The product worked out here follows the same PRODUCT and
                                    // segment rules as the immediate path, so doresponse sends
                                    // Odin the same code it would have received at once.
                                    Do_response(data.data.msgId + "," + data.data.allocationRequest[0].cliCode + "," + data.data.allocationRequest[0].segment + "," + data.data.allocationRequest[0].Amount.ToString() + "," + product);


                                }

                                if (srl != null && data.data.allocationRequest[0].action == "U" && data.data.allocationRequest[0].Amount > 0)
                                {


                                    // Saral and Dion records carry an empty product. Do_response
                                    // does not copy an empty product over an existing entry, so a
                                    // product already queued for this msgId is kept.
                                    Do_response(data.data.msgId + "," + data.data.allocationRequest[0].cliCode + "," + data.data.allocationRequest[0].segment + "," + data.data.allocationRequest[0].Amount.ToString() + "," + "");

                                }

                                if (dion != null && data.data.allocationRequest[0].action == "U" && data.data.allocationRequest[0].Amount > 0)
                                {
                                    Do_response(data.data.msgId + "," + data.data.allocationRequest[0].cliCode + "," + data.data.allocationRequest[0].segment + "," + data.data.allocationRequest[0].Amount.ToString() + "," + "");

                                }

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors after a 200 land here, such as a body that is not JSON or a push
                        // target that throws. The row update may already have run, and pushes to
                        // later targets are skipped.
                        setmessge(ex.Message);
                        LogWriter.WriteLog(ex.Message);
                    }
                }
                else
                {
                    // This branch reports the status and closes the response. On the 200 branch
                    // the StreamReader closes the response stream instead.
                    setmessge(httpWebResponse.StatusCode.ToString() + " " + httpWebResponse.StatusDescription.ToString());
                    httpWebResponse.Close();
                }
            }
            catch (Exception er)
            {
                // Error statuses, transport failures and serialization errors end here, reported
                // by message only; the row is not touched.
                setmessge(er.Message);

                LogWriter.WriteLog(er.Message);
            }
        }

        /// <summary>
        /// GLOBE upload. It posts data as JSON to Allocation, relative to BaseAddress, with only an
        /// Accept header; GetToken is not called. A reply with messagesCode "100100" counts as
        /// accepted, and clients are then pushed at once for action "U" or "A" with a positive
        /// Amount. GLOBE has no deferred path.
        /// </summary>
        public void GetUpload_globe(RequestFund_Globe data)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Clear();
                    client.BaseAddress = new Uri(_BaseAddress);
                    client.DefaultRequestHeaders
                            .Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
                    LogWriter.WriteLog(JsonConvert.SerializeObject(data));
                    var task = client.PostAsync("Allocation", content);
                    task.Wait();

                    var response = task.Result;
                    // The buffered body is read here for clMessage and again below for parsing, so
                    // a successful reply appears twice in the messages.
                    setmessge(response.Content.ReadAsStringAsync().Result);
                    if (response.IsSuccessStatusCode)
                    {

                        var result = response.Content.ReadAsStringAsync();

                        setmessge(result.Result);
                        LogWriter.WriteLog("GLOBE_RESPONSE_" + result.Result);
                        var reply = JsonConvert.DeserializeObject<uploadResponse>(result.Result);
                        // Any code other than "100100" leaves the row unchanged and pushes
                        // nothing. The reply has already been logged above, which keeps the
                        // rejection visible.
                        if (reply.messagesCode == "100100")
                        {
                            getUpdate("GLOBE", data.data.msgId, data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].rowId, data.data.allocationRequest[0].amt);
                            // The symp, odl, srl and dion blocks below follow GetUpload's push
                            // rules, widened to actions "U" and "A". The same rules appear in
                            // getupdatectclglobeonly, so a change to one belongs in both.
                            if (symp != null)
                            {
                                // Action "U" or "A" with a positive Amount is required; ACCOUNTID
                                // then gates Symphony as in GetUpload.
                                if (data.data.allocationRequest[0].action == "U" || data.data.allocationRequest[0].action == "A")
                                {
                                    if (data.data.allocationRequest[0].Amount > 0)
                                    {
                                        foreach (var sim in symp)
                                        {

                                            if (ConfigurationManager.AppSettings["ACCOUNTID"] == "N")
                                            {

                                                sim.SendPacket(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount);
                                            }
                                            else if (ConfigurationManager.AppSettings["ACCOUNTID"] == "13151" && data.data.allocationRequest[0].amt > 0)
                                            {

                                                sim.SendPacket(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount);
                                            }
                                        }
                                    }
                                }
                            }
                            if (odl != null)
                            {
                                if (data.data.allocationRequest[0].action == "U" || data.data.allocationRequest[0].action == "A")
                                {

                                    if (data.data.allocationRequest[0].Amount > 0)
                                    {
                                        foreach (var sim in odl)
                                        {
                                            string product = string.Empty;
                                            if (ConfigurationManager.AppSettings["PRODUCT"] == "N")
                                            {
                                                if (data.data.allocationRequest[0].segment == "CM")
                                                {
                                                    product = "1";
                                                }
                                                else if (data.data.allocationRequest[0].segment == "FO")
                                                {
                                                    product = "3";
                                                }
                                                else if (data.data.allocationRequest[0].segment == "CD")
                                                {
                                                    product = "10";
                                                }
                                                else
                                                {
                                                    product = "1";
                                                }
                                            }
                                            else
                                            {
                                                product = ConfigurationManager.AppSettings["PRODUCT"].ToString();
                                            }
                                            sim.sendodin(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount.ToString(), product);
                                        }
                                    }
                                }
                            }

                            if (srl != null)
                            {
                                if (data.data.allocationRequest[0].action == "U" || data.data.allocationRequest[0].action == "A")
                                {
                                    if (data.data.allocationRequest[0].Amount > 0)
                                    {
                                        foreach (var sim in srl)
                                        {

                                            sim.Sendsaraldeposit(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount.ToString(), "");
                                        }
                                    }
                                }
                            }

                            if (dion != null)
                            {
                                if ((data.data.allocationRequest[0].action == "U" || data.data.allocationRequest[0].action == "A") && data.data.allocationRequest[0].Amount > 0)
                                {
                                    foreach (var sim in dion)
                                    {
                                        sim.SendPacket(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount.ToString());
                                    }

                                }
                            }
                        }
                    }
                    else
                    {
                        // On an error status the body is reported twice, once above and once here;
                        // the row is left as it was.
                        setmessge(response.Content.ReadAsStringAsync().Result);
                    }

                }


            }
            catch (Exception er)
            {
                setmessge(er.Message);
                LogWriter.WriteLog(er.Message);
            }

        }

        /// <summary>
        /// Posts an ORBIS allocation with the raw token and pushes on acceptance.
        /// </summary>
        public void GetUpload_orbis(RequestFund_orbis data)
        {
            // The assignment is repeated inside the try below; either one sets the same
            // process-wide value.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            HttpClient client = null;
            try
            {
                client = new HttpClient();
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
                client.DefaultRequestHeaders.Clear();
                client.BaseAddress = new Uri(_BaseAddress);
                client.DefaultRequestHeaders
                        .Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // The token goes in as the whole Authorization value, with no Bearer scheme.
                // TryAddWithoutValidation adds the text as it stands, without parsing it as a
                // credential. GetToken may log in first.
                client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", GetToken());

                var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
                LogWriter.WriteLog(JsonConvert.SerializeObject(data));
                // Blocking on the task turns transport errors into AggregateException, which the
                // catch below reports by message.
                var task = client.PostAsync("CIMAllocation/generateAllocationRequest", content);
                task.Wait();

                var response = task.Result;
                setmessge(response.Content.ReadAsStringAsync().Result);
                if (response.IsSuccessStatusCode)
                {

                    var result = response.Content.ReadAsStringAsync();
                    setmessge(result.Result);
                    LogWriter.WriteLog("ORBIS_RESPONSE_" + result.Result);
                    var reply = JsonConvert.DeserializeObject<UploadResponseorbis>(result.Result);
                    // The reply is accepted when messages.code is "00". The ACK that getUpdate
                    // stores is data.reqid and the recorded figure is the amount field, while the
                    // pushes use Amount.
                    if (reply.messages.code == "00")
                    {
                        getUpdate("ORBIS", data.reqid, data.allocationRequest[0].cliCode, data.allocationRequest[0].rowId, data.allocationRequest[0].amount);
                        // The push rules match GLOBE's: action "U" or "A", a positive Amount, and
                        // the ACCOUNTID and PRODUCT settings applied as in GetUpload.
                        if (symp != null)
                        {
                            if (data.allocationRequest[0].action == "U" || data.allocationRequest[0].action == "A")
                            {
                                if (data.allocationRequest[0].Amount > 0)
                                {
                                    foreach (var sim in symp)
                                    {
                                        if (ConfigurationManager.AppSettings["ACCOUNTID"] == "N")
                                        {
                                            sim.SendPacket(data.allocationRequest[0].cliCode, data.allocationRequest[0].Amount);
                                        }
                                        else if (ConfigurationManager.AppSettings["ACCOUNTID"] == "13151" && data.allocationRequest[0].amount > 0)
                                        {
                                            sim.SendPacket(data.allocationRequest[0].cliCode, data.allocationRequest[0].Amount);
                                        }
                                    }
                                }
                            }
                        }
                        if (odl != null)
                        {
                            if (data.allocationRequest[0].action == "U" || data.allocationRequest[0].action == "A")
                            {

                                if (data.allocationRequest[0].Amount > 0)
                                {

                                    foreach (var sim in odl)
                                    {
                                        string product = string.Empty;
                                        if (ConfigurationManager.AppSettings["PRODUCT"] == "N")
                                        {
                                            if (data.allocationRequest[0].segment == "CM")
                                            {
                                                product = "1";
                                            }
                                            else if (data.allocationRequest[0].segment == "FO")
                                            {
                                                product = "3";
                                            }
                                            else if (data.allocationRequest[0].segment == "CD")
                                            {
                                                product = "10";
                                            }
                                            else
                                            {
                                                product = "1";
                                            }
                                        }
                                        else
                                        {
                                            product = ConfigurationManager.AppSettings["PRODUCT"].ToString();
                                        }
                                        sim.sendodin(data.allocationRequest[0].cliCode, data.allocationRequest[0].Amount.ToString(), product);
                                    }
                                }
                            }
                        }

                        if (srl != null)
                        {
                            if (data.allocationRequest[0].action == "U" || data.allocationRequest[0].action == "A")
                            {
                                if (data.allocationRequest[0].Amount > 0)
                                {
                                    foreach (var sim in srl)
                                    {

                                        sim.Sendsaraldeposit(data.allocationRequest[0].cliCode, data.allocationRequest[0].Amount.ToString(), "");
                                    }
                                }
                            }
                        }

                        if (dion != null)
                        {
                            if ((data.allocationRequest[0].action == "U" || data.allocationRequest[0].action == "A") && data.allocationRequest[0].Amount > 0)
                            {
                                foreach (var sim in dion)
                                {
                                    sim.SendPacket(data.allocationRequest[0].cliCode, data.allocationRequest[0].Amount.ToString());
                                }

                            }
                        }


                    }
                }
                else
                {
                    setmessge(response.Content.ReadAsStringAsync().Result);
                }


            }
            catch (Exception er)
            {
                setmessge(er.Message);
                LogWriter.WriteLog(er.Message);
            }
            finally
            {
                // The null test covers a failure in the HttpClient constructor itself, the one
                // point where client can still be unset.
                if (client != null)
                    client.Dispose();
            }

        }


        /// <summary>
        /// ICCL upload. It posts data as JSON to api/ClientBifurcation/ClientBifurcationImport with
        /// memberid and token headers. A reply whose errCode equals "" counts as accepted; a null
        /// errCode does not match. On acceptance the row keyed by dlist[0].rowId gets uniqueRefId
        /// as ACKNO, and clients are pushed only for action "A" with a positive Amount.
        /// </summary>
        public void GetUpload_iccl(RequestFund_ICCL data)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Clear();
                    client.BaseAddress = new Uri(_BaseAddress);
                    client.DefaultRequestHeaders
                       .Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    client.DefaultRequestHeaders.Add("memberid", MemberId);

                    // The token header carries GetToken's result, which may come from a fresh ICCL
                    // login made here.
                    client.DefaultRequestHeaders.Add("token", GetToken());

                    var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
                    LogWriter.WriteLog(JsonConvert.SerializeObject(data));
                    // The path is relative to BaseAddress, resolved by the same Uri rules as the
                    // login paths.
                    var task = client.PostAsync("api/ClientBifurcation/ClientBifurcationImport", content);
                    task.Wait();

                    var response = task.Result;
                    setmessge(response.Content.ReadAsStringAsync().Result);
                    if (response.IsSuccessStatusCode)
                    {

                        var result = response.Content.ReadAsStringAsync();
                        setmessge(result.Result);
                        LogWriter.WriteLog("ICCL_RESPONSE_" + result.Result);


                        var reply = JsonConvert.DeserializeObject<uploadresponseiccl>(result.Result);

                        // A reply whose errCode is not "" is logged and reported above but leaves
                        // the row unchanged and pushes nothing.
                        if (reply.errCode == "")
                        {
                            getUpdate("ICCL", data.uniqueRefId, data.dlist[0].cliCode, data.dlist[0].rowId, data.dlist[0].amt);
                            // ICCL pushes only for action "A", unlike NSE ("U") and GLOBE or ORBIS
                            // ("U" or "A").
                            if (symp != null && data.dlist[0].action == "A" && data.dlist[0].Amount > 0)
                            {
                                foreach (var sim in symp)
                                {
                                    if (ConfigurationManager.AppSettings["ACCOUNTID"] == "N")
                                    {
                                        sim.SendPacket(data.dlist[0].cliCode, data.dlist[0].Amount);
                                    }
                                    else if (ConfigurationManager.AppSettings["ACCOUNTID"] == "13151" && data.dlist[0].amt > 0)
                                    {
                                        sim.SendPacket(data.dlist[0].cliCode, data.dlist[0].Amount);
                                    }
                                }
                            }
                            if (odl != null && data.dlist[0].action == "A" && data.dlist[0].Amount > 0)
                            {
                                foreach (var sim in odl)
                                {
                                    string product = string.Empty;
                                    if (ConfigurationManager.AppSettings["PRODUCT"] == "N")
                                    {
                                        if (data.dlist[0].segment == "CM")
                                        {
                                            product = "1";
                                        }
                                        else if (data.dlist[0].segment == "FO")
                                        {
                                            product = "3";
                                        }
                                        else if (data.dlist[0].segment == "CD")
                                        {
                                            product = "10";
                                        }
                                        else
                                        {
                                            product = "1";
                                        }
                                    }
                                    else
                                    {
                                        product = ConfigurationManager.AppSettings["PRODUCT"].ToString();
                                    }

                                    sim.sendodin(data.dlist[0].cliCode, data.dlist[0].Amount.ToString(), product);
                                }
                            }

                            if (srl != null && data.dlist[0].action == "A" && data.dlist[0].Amount > 0)
                            {
                                foreach (var sim in srl)
                                {

                                    sim.Sendsaraldeposit(data.dlist[0].cliCode, data.dlist[0].Amount.ToString(), "");
                                }
                            }

                            if (dion != null && data.dlist[0].action == "A" && data.dlist[0].Amount > 0)
                            {
                                foreach (var sim in dion)
                                {
                                    sim.SendPacket(data.dlist[0].cliCode, data.dlist[0].Amount.ToString());
                                }
                            }
                        }


                    }
                    else
                    {
                        setmessge(response.Content.ReadAsStringAsync().Result);
                    }

                }


            }
            catch (Exception er)
            {
                setmessge(er.Message);
                LogWriter.WriteLog(er.Message);
            }


        }

        /// <summary>
        /// Does GetUpload's post-acceptance work without contacting NSE: it records msgId on the
        /// row and pushes to clients only when SUCESSATNMAS is "N". With any other setting it only
        /// updates the row and queues nothing, so doresponse never sees this allocation.
        /// </summary>
        public void getupdatectclnseonly(RequestFund data)
        {
            // The row and ACKNO are updated before any push, in the same order as the upload path.
            getUpdate("NSE", data.data.msgId, data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].rowId, data.data.allocationRequest[0].amt);
            if (ConfigurationManager.AppSettings["SUCESSATNMAS"] == "N")
            {

                if (symp != null && data.data.allocationRequest[0].action == "U" && data.data.allocationRequest[0].Amount > 0)
                {
                    foreach (var sim in symp)
                    {
                        if (ConfigurationManager.AppSettings["ACCOUNTID"] == "N")
                        {
                            sim.SendPacket(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount);
                        }
                        else if (ConfigurationManager.AppSettings["ACCOUNTID"] == "13151" && data.data.allocationRequest[0].amt > 0)
                        {
                            sim.SendPacket(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount);
                        }
                    }
                }
                if (odl != null && data.data.allocationRequest[0].action == "U" && data.data.allocationRequest[0].Amount > 0)
                {
                    foreach (var sim in odl)
                    {
                        string product = string.Empty;
                        if (ConfigurationManager.AppSettings["PRODUCT"] == "N")
                        {
                            if (data.data.allocationRequest[0].segment == "CM")
                            {
                                product = "1";
                            }
                            else if (data.data.allocationRequest[0].segment == "FO")
                            {
                                product = "3";
                            }
                            else if (data.data.allocationRequest[0].segment == "CD")
                            {
                                product = "10";
                            }
                            else
                            {
                                product = "1";
                            }
                        }
                        else
                        {
                            product = ConfigurationManager.AppSettings["PRODUCT"].ToString();
                        }
                        sim.sendodin(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount.ToString(), product);
                    }
                }

                if (srl != null && data.data.allocationRequest[0].action == "U" && data.data.allocationRequest[0].Amount > 0)
                {
                    foreach (var sim in srl)
                    {

                        sim.Sendsaraldeposit(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount.ToString(), "");
                    }
                }

                if (dion != null && data.data.allocationRequest[0].action == "U" && data.data.allocationRequest[0].Amount > 0)
                {
                    foreach (var sim in dion)
                    {
                        sim.SendPacket(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// GLOBE counterpart: it records msgId on the row and always pushes, for action "U" or "A"
        /// with a positive Amount, as GetUpload_globe does after a "100100" reply.
        /// </summary>
        public void getupdatectclglobeonly(RequestFund_Globe data)
        {
            getUpdate("GLOBE", data.data.msgId, data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].rowId, data.data.allocationRequest[0].amt);
            if (symp != null)
            {
                if (data.data.allocationRequest[0].action == "U" || data.data.allocationRequest[0].action == "A")
                {
                    if (data.data.allocationRequest[0].Amount > 0)
                    {
                        foreach (var sim in symp)
                        {

                            if (ConfigurationManager.AppSettings["ACCOUNTID"] == "N")
                            {

                                sim.SendPacket(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount);
                            }
                            else if (ConfigurationManager.AppSettings["ACCOUNTID"] == "13151" && data.data.allocationRequest[0].amt > 0)
                            {

                                sim.SendPacket(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount);
                            }
                        }
                    }
                }
            }
            if (odl != null)
            {
                if (data.data.allocationRequest[0].action == "U" || data.data.allocationRequest[0].action == "A")
                {

                    if (data.data.allocationRequest[0].Amount > 0)
                    {
                        foreach (var sim in odl)
                        {
                            string product = string.Empty;
                            if (ConfigurationManager.AppSettings["PRODUCT"] == "N")
                            {
                                if (data.data.allocationRequest[0].segment == "CM")
                                {
                                    product = "1";
                                }
                                else if (data.data.allocationRequest[0].segment == "FO")
                                {
                                    product = "3";
                                }
                                else if (data.data.allocationRequest[0].segment == "CD")
                                {
                                    product = "10";
                                }
                                else
                                {
                                    product = "1";
                                }
                            }
                            else
                            {
                                product = ConfigurationManager.AppSettings["PRODUCT"].ToString();
                            }
                            sim.sendodin(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount.ToString(), product);
                        }
                    }
                }
            }
            if (srl != null)
            {
                if (data.data.allocationRequest[0].action == "U" || data.data.allocationRequest[0].action == "A")
                {
                    if (data.data.allocationRequest[0].Amount > 0)
                    {
                        foreach (var sim in srl)
                        {

                            sim.Sendsaraldeposit(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount.ToString(), "");
                        }
                    }
                }
            }

            if (dion != null)
            {
                if (data.data.allocationRequest[0].action == "U" || data.data.allocationRequest[0].action == "A")
                {
                    if (data.data.allocationRequest[0].Amount > 0)
                    {
                        foreach (var sim in dion)
                        {
                            sim.SendPacket(data.data.allocationRequest[0].cliCode, data.data.allocationRequest[0].Amount.ToString());
                        }

                    }
                }
            }

        }

        /// <summary>
        /// ICCL counterpart: it records uniqueRefId against dlist[0].rowId and pushes only for
        /// action "A" with a positive Amount.
        /// </summary>
        public void getupdatectclicclonly(RequestFund_ICCL data)
        {
            getUpdate("ICCL", data.uniqueRefId, data.dlist[0].cliCode, data.dlist[0].rowId, data.dlist[0].amt);
            if (symp != null && data.dlist[0].action == "A" && data.dlist[0].Amount > 0)
            {
                foreach (var sim in symp)
                {
                    if (ConfigurationManager.AppSettings["ACCOUNTID"] == "N")
                    {
                        sim.SendPacket(data.dlist[0].cliCode, data.dlist[0].Amount);
                    }
                    else if (ConfigurationManager.AppSettings["ACCOUNTID"] == "13151" && data.dlist[0].amt > 0)
                    {
                        sim.SendPacket(data.dlist[0].cliCode, data.dlist[0].Amount);
                    }
                }
            }
            if (odl != null && data.dlist[0].action == "A" && data.dlist[0].Amount > 0)
            {
                foreach (var sim in odl)
                {
                    string product = string.Empty;
                    if (ConfigurationManager.AppSettings["PRODUCT"] == "N")
                    {
                        if (data.dlist[0].segment == "CM")
                        {
                            product = "1";
                        }
                        else if (data.dlist[0].segment == "FO")
                        {
                            product = "3";
                        }
                        else if (data.dlist[0].segment == "CD")
                        {
                            product = "10";
                        }
                        else
                        {
                            product = "1";
                        }
                    }
                    else
                    {
                        product = ConfigurationManager.AppSettings["PRODUCT"].ToString();
                    }
                    sim.sendodin(data.dlist[0].cliCode, data.dlist[0].Amount.ToString(), product);
                }
            }

            if (srl != null && data.dlist[0].action == "A" && data.dlist[0].Amount > 0)
            {
                foreach (var sim in srl)
                {

                    sim.Sendsaraldeposit(data.dlist[0].cliCode, data.dlist[0].Amount.ToString(), "");
                }
            }

            if (dion != null && data.dlist[0].action == "A" && data.dlist[0].Amount > 0)
            {
                foreach (var sim in dion)
                {
                    sim.SendPacket(data.dlist[0].cliCode, data.dlist[0].Amount.ToString());
                }
            }
        }

        public bool GetValidateData(string Data)
        {
            return false;
        }

        /// <summary>
        /// Escapes a value for use inside a single-quoted SQL literal by doubling each quote, so
        /// a'b becomes a''b and the quote cannot end the literal early. null passes through as null
        /// and concatenates as empty text.
        /// </summary>
        private static string sqlvalue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Marks the ccfundupload row whose rowid matches as 'Under Process' and stores ACK as
        /// ACKNO, which getUpdateres later matches on. The four branches build the same statement
        /// apart from spacing.
        /// </summary>
        public void getUpdate(string Apitype, string ACK, string client, string rowid, double amt)
        {
            string comd = string.Empty;
            if (Apitype == "NSE")
            {
                // Both ACK and rowid go through sqlvalue before they are joined into the statement
                // text.
                comd = "update ccfundupload set EXPSTATUS= 'Under Process',ACKNO='" + sqlvalue(ACK) + "' WHERE" + "   rowid='" + sqlvalue(rowid) + "'";
            }
            else if (Apitype == "GLOBE")
            {
                comd = "update ccfundupload set EXPSTATUS= 'Under Process' ,ACKNO='" + sqlvalue(ACK) + "' WHERE" + "  rowid='" + sqlvalue(rowid) + "'";
            }
            else if (Apitype == "ICCL")
            {
                comd = "update ccfundupload set EXPSTATUS= 'Under Process',ACKNO='" + sqlvalue(ACK) + "' WHERE" + " rowid='" + sqlvalue(rowid) + "'";
            }
            else if (Apitype == "ORBIS")
            {
                comd = "update ccfundupload set EXPSTATUS= 'Under Process',ACKNO='" + sqlvalue(ACK) + "' WHERE" + " rowid='" + sqlvalue(rowid) + "'";
            }
            Dal.Excutecomd(comd);
        }

        /// <summary>
        /// Sets EXPSTATUS to 'Process successfully' on every row whose ackno equals ACK. Because
        /// GetUpload stores msgId as ACKNO, all rows uploaded under one msgId change together.
        /// </summary>
        public void getUpdateres(string Apitype, string ACK)
        {
            string comd = string.Empty;
            if (Apitype == "NSE")
            {
                comd = "update ccfundupload set EXPSTATUS= 'Process successfully' WHERE   ackno='" + sqlvalue(ACK) + "'";
            }
            else if (Apitype == "GLOBE")
            {
                comd = "update ccfundupload set EXPSTATUS= 'Process successfully' WHERE   ackno='" + sqlvalue(ACK) + "'";
            }
            else if (Apitype == "ICCL")
            {
                comd = "update ccfundupload set EXPSTATUS= 'Process successfully' WHERE   ackno='" + sqlvalue(ACK) + "'";
            }
            else if (Apitype == "ORBIS")
            {
                comd = "update ccfundupload set EXPSTATUS= 'Process successfully' WHERE   ackno='" + sqlvalue(ACK) + "'";
            }
            Dal.Excutecomd(comd);
        }

        /// <summary>
        /// st is the comma-joined record that GetUpload builds. It is turned into a Responsemgid,
        /// whose MsgId, client, Amount and product doresponse reads later.
        /// </summary>
        public void Do_response(string st)
        {


            lock (gmsgidLock)
            {
                var dic = variables.gmsgid;


                // The dictionary is created lazily under the lock, so two threads queuing at once
                // cannot each create one and lose an entry.
                if (dic == null)
                {
                    dic = new Dictionary<string, Responsemgid>();
                    variables.gmsgid = dic;
                }


                // Instances with any other apitype queue nothing, and the call returns without
                // effect.
                if (_apitype == "NSE")
                {
                    Responsemgid ms = new Responsemgid(st);
                    // Each MsgId is queued once: doresponse pushes its record to every configured
                    // system. A later call for the same MsgId only brings Odin's product, which
                    // GetUpload queues after Symphony's "1".
                    if (!dic.ContainsKey(ms.MsgId)) dic.Add(ms.MsgId, ms);
                    else if (ms.product != "") dic[ms.MsgId].product = ms.product;
                }
            }

        }

        public void doresponse()
        {
            // The work runs on a thread-pool task, and the method returns before any inquiry
            // finishes. A call made while an earlier run is still going leaves the queue to that
            // run, so no allocation is pushed twice; what is queued later waits for the next call.
            System.Threading.Tasks.Task.Run(() =>
            {
                // TryEnter does not wait. The return comes before the try, so the Exit in finally
                // runs only when this run holds the lock.
                if (!System.Threading.Monitor.TryEnter(responseLock)) return;
                try
                {
                    if (variables.gmsgid != null)
                    {
                        if (variables.gmsgid.Count > 0)
                        {
                            setmessge("Remaing response : " + variables.gmsgid.Count.ToString());
                            List<Responsemgid> pending;
                            // The values are copied under gmsgidLock so that the network inquiries
                            // below run without holding it, and Do_response is never blocked by a
                            // slow inquiry.
                            lock (gmsgidLock) pending = (variables.gmsgid.Values).ToList();
                            foreach (var msg in pending)
                            {
                                // Entries are inquired one after another. An empty reply leaves
                                // the entry queued for the next call.
                                var resd = GetRespose_nse(msg);
                                if (resd != string.Empty)
                                {
                                    // The parsed reply is stored on the queued object itself, so
                                    // the copy in pending and the dictionary entry share it.
                                    msg.Res = JsonConvert.DeserializeObject<ResponseData>(resd);
                                    // Only code "01010000" moves on; any other code leaves the
                                    // entry queued and its row unchanged.
                                    if (msg.Res.messages.code == "01010000")
                                    {
                                        // The row is marked 'Process successfully' before the
                                        // first inquiryResponse's error code is checked, so it
                                        // changes whatever that code turns out to be.
                                        getUpdateres("NSE", msg.MsgId);
                                        setmessge("1");
                                        // Error code "01050100" in the first inquiryResponse
                                        // triggers pushes to each configured system with the
                                        // queued client, Amount and product. Symphony gets Amount
                                        // here without the ACCOUNTID test used in GetUpload.
                                        if (msg.Res.data.inquiryResponse[0].errCd == "01050100")
                                        {
                                            if (symp != null)
                                            {
                                                setmessge("symp");
                                                foreach (var sim in symp)
                                                {

                                                    sim.SendPacket(msg.client, msg.Amount);
                                                }
                                                // Remove is repeated after each system.
                                                // Dictionary.Remove returns false for a key that is
                                                // already gone, so the repeats do nothing. If all
                                                // four arrays are null, the entry stays queued and
                                                // is inquired again on the next call.
                                                lock (gmsgidLock) variables.gmsgid.Remove(msg.MsgId);
                                            }
                                            if (odl != null)
                                            {
                                                setmessge("odin");

                                                foreach (var sim in odl)
                                                {

                                                    // Odin receives the product queued by GetUpload,
                                                    // worked out from PRODUCT and the segment at upload
                                                    // time.
                                                    sim.sendodin(msg.client, msg.Amount.ToString(), msg.product);
                                                }
                                                lock (gmsgidLock) variables.gmsgid.Remove(msg.MsgId);
                                            }



                                            if (srl != null)
                                            {
                                                setmessge("saral");

                                                foreach (var sim in srl)
                                                {

                                                    // Saral gets the queued product here. That product
                                                    // is empty unless an Odin record for the same msgId
                                                    // supplied one.
                                                    sim.Sendsaraldeposit(msg.client, msg.Amount.ToString(), msg.product);
                                                }
                                                lock (gmsgidLock) variables.gmsgid.Remove(msg.MsgId);
                                            }

                                            if (dion != null)
                                            {
                                                setmessge("dion");

                                                foreach (var sim in dion)
                                                {

                                                    sim.SendPacket(msg.client, msg.Amount.ToString());
                                                }
                                                lock (gmsgidLock) variables.gmsgid.Remove(msg.MsgId);
                                            }
                                        }
                                        else if (msg.Res.data.inquiryResponse[0].errCd == "01050103" || msg.Res.data.inquiryResponse[0].errCd == "01050104")
                                        {
                                            // Codes "01050103" and "01050104" drop the entry
                                            // without pushing. Any other code keeps it queued,
                                            // even though its row was already marked above.
                                            lock (gmsgidLock) variables.gmsgid.Remove(msg.MsgId);
                                        }

                                    }

                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception ends the whole run, so the entries after the failing one wait
                    // for the next call; the message goes out through clMessage.
                    setmessge(ex.Message);
                }
                finally
                {
                    System.Threading.Monitor.Exit(responseLock);
                }
            });
        }



    }
}
