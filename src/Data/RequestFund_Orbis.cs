/*
 * Request and response shapes for the Orbis API: login credentials and the token reply, a fund
 * allocation request holding a list of Allocationrequest entries, and an upload response. None of
 * them does anything beyond holding values for JSON.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace Reports.Data
{
    public class orbisloginResponse
    {
        public string status { get; set; }
        public string message { get; set; }
        public string expires { get; set; }
        public string token { get; set; }
    }

    public class orbislogin
    {
        /// <summary>
        /// Stores both arguments as given; the property names userID and password become the JSON
        /// keys.
        /// </summary>
        public orbislogin(string user,string Password)
        {
            userID = user;
            password = Password;
        }

        public string userID { get; set; }

        public string password { get; set; }
    }

    public class RequestFund_orbis
    {
        public RequestFund_orbis()
        {
            // The list starts empty, so entries can be added without a null check.
            this.allocationRequest = new List<Allocationrequest>();
        }

        public string memberCode { get; set; }

        public string reqid { get; set; }

        public string requestType { get; set; }

        public List<Allocationrequest> allocationRequest { get; set; }

    }

    public class Allocationrequest
    {
        public string segment { get; set; }
        public string CMCode { get; set; }
        public string TMCode { get; set; }
        public string CPCode { get; set; }
        public string cliCode { get; set; }
        public string accountType { get; set; }
        public double amount { get; set; }
        public string action { get; set; }

        /// <summary>
        /// Amount and rowId are marked JsonIgnore, so only the lowercase amount and the fields
        /// above reach the JSON; these two stay local.
        /// </summary>
        [JsonIgnore]
        public double Amount { get; set; }

        [JsonIgnore]
        public string rowId { get; set; }
    }

    public class ResponseOrbis
    {
        public ResData data { get; set; }
        public string status { get; set; }
        public string messagesCode { get; set; }
        public string messages { get; set; }
    }


}
