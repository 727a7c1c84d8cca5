using System.Globalization;
using Newtonsoft.Json;

namespace Reports.Data
{
    /// <summary>
    /// The NSE collateral login reply; only the access token is read.
    /// </summary>
    public class Login
    {
        public string access_token { get; set; }
    }

    /// <summary>
    /// One allocation of an NSE or GLOBE request. Amount and rowId stay out of the JSON, as in
    /// Allocationrequest: they carry the pushed amount and the CCFUNDUPLOAD row.
    /// </summary>
    public class AllocationRequest
    {
        public string curDate { get; set; }
        public string segment { get; set; }
        public string cmCode { get; set; }
        public string tmCode { get; set; }
        public string cpCode { get; set; }
        public string cliCode { get; set; }
        public string accType { get; set; }
        public double amt { get; set; }
        public string filler1 { get; set; }
        public string filler2 { get; set; }
        public string filler3 { get; set; }
        public string filler4 { get; set; }
        public string filler5 { get; set; }
        public string filler6 { get; set; }
        public string action { get; set; }

        [JsonIgnore]
        public double Amount { get; set; }

        [JsonIgnore]
        public string rowId { get; set; }
    }

    /// <summary>
    /// One ICCL client bifurcation record. It goes out only through rec, inside the request's
    /// '^'-joined data string.
    /// </summary>
    public class DataRec
    {
        public string recordNo { get; set; }
        public string curDate { get; set; }
        public string segment { get; set; }
        public string cmCode { get; set; }
        public string tmCode { get; set; }
        public string cpCode { get; set; }
        public string cliCode { get; set; }
        public string accType { get; set; }
        public double amt { get; set; }
        public string filler1 { get; set; }
        public string filler2 { get; set; }
        public string filler3 { get; set; }
        public string filler4 { get; set; }
        public string filler5 { get; set; }
        public string trfToSeg { get; set; }
        public string action { get; set; }
        public string intRefNo { get; set; }

        public double Amount { get; set; }

        public string rowId { get; set; }

        /// <summary>
        /// The record as the request carries it, fields joined by ',' in this order: recordNo,
        /// curDate, segment, cmCode, tmCode, cpCode, cliCode, accType, amt, filler1 to filler5,
        /// trfToSeg, action, intRefNo; amt in invariant culture, e.g.
        /// "1,13-12-2026,CM,M1,T1,C1,CL01,C,1500.5,,,,,,FO,A,CL01-1".
        /// </summary>
        public string rec
        {
            get
            {
                return string.Join(",", recordNo, curDate, segment, cmCode, tmCode, cpCode, cliCode, accType,
                    amt.ToString(CultureInfo.InvariantCulture), filler1, filler2, filler3, filler4, filler5, trfToSeg, action, intRefNo);
            }
        }
    }

    public class InquiryResponse
    {
        public string errCd { get; set; }
    }

    public class UploadResponseorbis
    {
        public Messages messages { get; set; }
    }

    /// <summary>
    /// The data element of an ORBIS reply; nothing reads its content.
    /// </summary>
    public class ResData
    {
    }

    public class Symphony_loginResponse
    {
        public string type { get; set; }

        public Result result { get; set; }
    }
}
