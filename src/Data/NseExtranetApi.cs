using System;
using System.Net.Http;
using System.Text;
using Reports.Logs;
using Newtonsoft.Json.Linq;

namespace Reports.Data
{
    /// <summary>
    /// NSE extranet file API: the login that gives the token for listings and downloads, and the
    /// listing (cUrl) and download (dUrl) addresses frmFtp fills from the CURL and DURL settings.
    /// </summary>
    public class NseExtranetApi
    {
        public string cUrl;
        public string dUrl;
        private string MemberCode = string.Empty;
        private string LoginId = string.Empty;
        private string Password = string.Empty;
        private string LoginUrl = string.Empty;

        /// <summary>
        /// setting is the NSEEXAPI value, four fields separated by commas:
        /// membercode,loginid,password,loginurl
        /// e.g. "M9001,EXUSER,Extr@123,http://127.0.0.1:8765/nse/extranet/login".
        /// </summary>
        public NseExtranetApi(string setting)
        {
            string[] fields = (setting ?? string.Empty).Split(',');
            if (fields.Length >= 4)
            {
                MemberCode = fields[0].Trim();
                LoginId = fields[1].Trim();
                Password = fields[2].Trim();
                LoginUrl = fields[3].Trim();
            }
        }

        /// <summary>
        /// Logs in with the member code, login id and password (JSON posted to the login address)
        /// and returns the token, or an empty string when the login is refused or fails; the
        /// reply or error is logged.
        /// </summary>
        public string GetToken()
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var body = new JObject { ["memberCode"] = MemberCode, ["loginId"] = LoginId, ["password"] = Password };
                    var response = client.PostAsync(LoginUrl, new StringContent(body.ToString(), Encoding.UTF8, "application/json")).Result;
                    string result = response.Content.ReadAsStringAsync().Result;
                    if (response.IsSuccessStatusCode)
                    {
                        string token = (string)JObject.Parse(result)["token"];
                        if (!string.IsNullOrEmpty(token))
                        {
                            LogWriter.WriteLog("Extranet login " + MemberCode + " Sucessfully");
                            return token;
                        }
                    }
                    LogWriter.WriteLog("Extranet login " + MemberCode + " Error " + response.StatusCode + " " + result);
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog(ex);
            }
            return string.Empty;
        }
    }
}
