using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Reports.Logs;

namespace Reports.Data
{
    /// <summary>Requests to NSE's extranet file API with the token from NseExtranetApi.GetToken.</summary>
    public class apiFtp
    {
        /// <summary>
        /// Asks url (a listing address built by frmFtp.Geturl) for the folder's listing with the
        /// token as a Bearer header, logs the reply and returns it; a refused request is logged
        /// and gives null.
        /// </summary>
        public string Getlist(string url, string token)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                    var response = client.GetAsync(url).Result;
                    string result = response.Content.ReadAsStringAsync().Result;
                    if (response.IsSuccessStatusCode)
                    {
                        LogWriter.WriteLog("Extranet list " + url + "\r\n" + result);
                        return result;
                    }
                    LogWriter.WriteLog("Extranet list " + url + " Error " + response.StatusCode + " " + result);
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog(ex);
            }
            return null;
        }
    }
}
