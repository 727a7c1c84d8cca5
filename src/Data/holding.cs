/*
 * Holds the station settings for the holding class, the login request and reply shapes, and the
 * record types for holding uploads. The constructor reads one WEEKLYPARA row for a station code
 * into the login and upload addresses and a LoginRequest. It also stores the station, key and
 * version on the shared hold members, which LoginRequest.password and each versionNo read on every
 * access. Building another holding for a different station therefore changes the encryption and
 * version seen by objects that already exist. A small extension class joins string arrays and
 * finds the start of a week.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.ConstrainedExecution;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Oracle.ManagedDataAccess.Client;


namespace Reports.Data
{
    public partial class holding
    {
       /// <summary>
       /// Handlers receive readable status and error text; every raise first checks that a handler
       /// is attached.
       /// </summary>
       public delegate void ClassMessage(string message);

        public event ClassMessage clMessage;
        /// <summary>
        /// Set true only by GetLogin, on a reply with a non-empty token and code "601".
        /// </summary>
        public bool IsLogin;
        public LoginResponce nLogin;
        public string Exchange;
        /// <summary>
        /// These addresses are filled from the login, holdingupload, cashupload and eodbankbal
        /// columns of the station's row.
        /// </summary>
        string _loginurl;
        string _holdingurl;
        string _cashncashurl;
        string _eodbankurl;
        /// <summary>
        /// Holds the plain password; encryption happens only when the property is read.
        /// </summary>
        LoginRequest _rlogin;

        /// <summary>
        /// Reads the station's WEEKLYPARA row (its ids, password, key, addresses and version) and
        /// makes it the current station for the password encryption. The second argument is not
        /// used.
        /// </summary>
        public holding(string exchange, string param)
        {
            Exchange = exchange;
            // Set before the query so the password getter picks this station's algorithm.
            hold.Exchg = exchange;
            OracleConnection conn = Dal.GetConnection();
            try
            {
                OracleCommand comm = new OracleCommand("select member_id, login_id, password, login, holdingupload, cashupload, eodbankbal, encryptkey, version from weeklypara where stn_code = :stn", conn);
                // Binds :stn by name rather than by position.
                comm.BindByName = true;
                comm.Parameters.Add("stn", exchange);
                OracleDataReader dr = comm.ExecuteReader();
                // Only the first row is read; with no matching row the addresses and _rlogin stay
                // null.
                if (dr.Read())
                {
                    _loginurl = Convert.ToString(dr["login"]);
                    _holdingurl = Convert.ToString(dr["holdingupload"]);
                    _cashncashurl = Convert.ToString(dr["cashupload"]);
                    _eodbankurl = Convert.ToString(dr["eodbankbal"]);
                    _rlogin = new LoginRequest();
                    _rlogin.memberCode = Convert.ToString(dr["member_id"]);
                    _rlogin.loginId = Convert.ToString(dr["login_id"]);
                    _rlogin.password = Convert.ToString(dr["password"]);
                    // The key used by every later encryption of the password.
                    hold.key = Convert.ToString(dr["encryptkey"]);
                    hold.Version = Convert.ToString(dr["version"]);
                }
            }
            finally
            {
                // Closed in finally so the connection is released even when the query throws.
                if (conn != null)
                    conn.Close();
            }
        }
    }


    /// <summary>
    /// Serialized as the body of each login request; password serializes as its encrypted form.
    /// </summary>
    public class LoginRequest
    {
        public string memberCode { get; set; }
        public string loginId { get; set; }
        private string _password;
        public string password
        {
            get
            {
                // Picks the algorithm from the shared station code, e.g. "B" calls
                // AES256Encrypt(text, key) while the last branch calls Encrypt(key, text) with the
                // arguments reversed.
                if (hold.Exchg == "B")
                {
                    return hold.AesOperation.AES256Encrypt(this._password, hold.key);
                }
                else if (hold.Exchg == "M")
                {
                    return hold.AesOperation
                        .Encrypt_AES256(this._password, hold.key);

                }
                else
                {
                    return hold.AesOperation.Encrypt(hold.key, this._password);
                }
            }
            // Stores plain text, so each later read encrypts it again.
            set { this._password = value; }
        }
    }

    /// <summary>
    /// Filled by GetLogin from the parsed reply only on success.
    /// </summary>
    public class LoginResponce
    {
        public string memberCode { get; set; }
        public string loginId { get; set; }
        public string token { get; set; }
        public string status { get; set; }
        public string code { get; set; }
    }

    public class LogoutRequest
    {
        public string memberCode { get; set; }
        public string loginId { get; set; }
    }


    /// <summary>
    /// Records are keyed by int in HN, and only HN is serialized; LHN is a fresh list copy of the
    /// values, kept out of the JSON by JsonIgnore.
    /// </summary>
    public class Memberdata_batch
    {

        public Memberdata_batch()
        {
            HN = new Dictionary<int, Memberdata>();
        }

        public int batch { get; set; }

        public Dictionary<int, Memberdata> HN { get; set; }

        [JsonIgnore]
        public List<Memberdata> LHN
        {
            get
            {
                return HN.Values.ToList();
            }
        }
    }

    public class Memberdata
    {
        public Memberdata()
        {
            holdingData = new List<Holdingdata>();
        }

        public string memberPan { get; set; }
        public string lastWeekDay { get; set; }
        public string weekDay { get; set; }
        /// <summary>
        /// Read-only, so it is written to JSON but never read back; culture-dependent parsing of
        /// hold.Version, where null gives 0 and non-numeric text throws FormatException.
        /// </summary>
        public double versionNo
        {
            get
            {
                return Convert.ToDouble(hold.Version);
            }
        }
        public List<Holdingdata> holdingData { get; set; }

    }
    public class Holdingdata
    {

        public string recId { get; set; }
        public string dmat { get; set; }
        public string accountType { get; set; }
        public string ucc { get; set; }
        public string clientName { get; set; }
        public string pan { get; set; }
        public string isin { get; set; }
        public string securityType { get; set; }
        public string nameOfCommodity { get; set; }
        public string unitType { get; set; }
        decimal _totalPldgQty;
        public decimal totalPldgQty 
        {
            get
            {

                // Rounds to three places with the default to-even rule, e.g. 1.2345 gives 1.234
                // and 1.2355 gives 1.236; the stored value keeps full precision.
                return Math.Round(this._totalPldgQty, 3);
            }

            set
            {
                this._totalPldgQty = value;
            }
        }
        decimal _freeBalQty;
        public decimal freeBalQty 
        {
            get
            {

                return Math.Round(this._freeBalQty, 3);
            }

            set
            {
                this._freeBalQty = value;
            }
        }

        decimal _totalQty = 0;
        public decimal totalQty 
        {
            get
            {

                return Math.Round(this._totalQty, 3);
            }

            set
            {
                this._totalQty = value;
            }
        }
        public string action { get; set; }
       
    }


    /// <summary>
    /// Same batching shape as Memberdata_batch, for records that carry only recId, ucc and cpan.
    /// </summary>
    public class Holdingdata_nill_batch
    {

        public Holdingdata_nill_batch()
        {
            HN = new Dictionary<int, Holdingdata_nill>();
        }

        public int batch { get; set; }
        public Dictionary<int, Holdingdata_nill> HN { get; set; }

        [JsonIgnore]
        public List<Holdingdata_nill> LHN
        {
            get
            {
                return HN.Values.ToList();
            }
        }
    }

    public class Holdingdata_nill
    {
        public Holdingdata_nill()
        {
            holdingData = new List<Holdingdatanill>();
        }

        public string memberPan { get; set; }
        public string lastWeekDay { get; set; }
        public string weekDay { get; set; }
        public double versionNo
        {
            get
            {
                return Convert.ToDouble(hold.Version);
            }
        }
        public List<Holdingdatanill> holdingData { get; set; }


    }
    public class Holdingdatanill
    {
        
        public string recId { get; set; }
       
        public string ucc { get; set; }
        public string cpan { get; set; }
    }


    public class ErrorStatus
    {
        public string errorno { get; set; }
        public string ErrMessage { get; set; }

    }

    /// <summary>
    /// Matches the hdrCode and hrdStatus fields GetLogin reads from an error reply.
    /// </summary>
    public class ConnctError
    {
        public string hdrCode { get; set; }
        public string hrdStatus { get; set; }
    }


    public class Statusupdate
    {
        public string STATUS_CODE { get; set; }
        public string ACKID { get; set; }
        public string HDRCODE { get; set; }
        public string HDRSTATUS { get; set; }
        public string STATUS { get; set; }
        public string rect { get; set; }
        public string EXCH { get; set; }
        public string recid { get; set; }
        public string holddate { get; set; }
    }
    
    public static class week
{
    /// <summary>
    /// Steps back one day at a time until the current culture's first weekday, keeping the time,
    /// e.g. with Monday first a Thursday goes back three days; a date already on that day is
    /// returned unchanged.
    /// </summary>
    public static DateTime FirstDateInWeek(this DateTime dt)
    {
        while (dt.DayOfWeek != System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek)
            dt = dt.AddDays(-1);

        return dt;
    }
    /// <summary>
    /// Joins with '~', but a separator is added only once the text is non-empty, so {"", "a"} gives
    /// "a" while {"a", "", "b"} gives "a~~b"; a null array throws.
    /// </summary>
    public static string StrArToString(this string[] array)
    {
        StringBuilder builder = new StringBuilder();
        foreach (string s in array)
        {
            if (builder.ToString() == string.Empty)
                builder.Append(s);
            else
            {
                builder.Append('~');
                builder.Append(s);
            }
        }
        return builder.ToString();
    }
}

}
