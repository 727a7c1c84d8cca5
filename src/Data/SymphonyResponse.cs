/*
 * JSON shapes for the Symphony API: a UserID and Token pair, the limit request body, and the reply
 * whose type SendPacket checks.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Reports.Data
{
    public class Result
    {
        public string UserID { get; set; }

        public string Token { get; set; }
    }

    /// <summary>
    /// SendPacket serializes this whole object, so every property appears in the body. Amounts it
    /// does not set go out as 0, and the keys keep their spelling as written, such as PayInAmout.
    /// </summary>
    public class SymphonyRequest
    {
        public string LoginId { get; set; }

        public string ClientId { get; set; }

        public double NotionalCash { get; set; }

        public double PayInAmout { get; set; }

        public double PayOutAmout { get; set; }

        public double DirectCollatral { get; set; }

        public double AdhocAll { get; set; }

        public double AdhocCashNRML { get; set; }

        public double AdhocCashMIS { get; set; }

        public double AdhocFONRML { get; set; }

        public double AdhocFOMIS { get; set; }

        public double AdhocCURNRML { get; set; }

        public double AdhocCURMIS { get; set; }

        public double AdhocCOMNRML { get; set; }

        public double AdhocCOMMIS { get; set; }

        public double AdhocCashCNC { get; set; }

        public bool IsIncrementValue { get; set; }

        public int RMSSegment { get; set; }

        public int RMSExchange { get; set; }

        public int RMSProduct { get; set; }
    }


    public class SymphonyResponse
    {
        public string type { get; set; }

        public string code { get; set; }

        public string description { get; set; }

        /// <summary>
        /// Result1 has no members, so anything the reply puts in result is dropped during
        /// deserialization.
        /// </summary>
        public Result1 result { get; set; }
    }

    public class Result1
    {
    }
}
