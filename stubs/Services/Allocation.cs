// Stand-in for the clearing corporations' collateral allocation APIs that the Fund Allocation
// screen (frmAllocation through FundAllocation) logs in to and sends allocations to:
// NSE Clearing under /nse/coll/ (coll-token, coll-allocation/allocation, the status inquiry at
// coll-allocation/allocation-statusInquiry), GLOBE under /globe/ (GetToken, Allocation), ICCL under
// /iccl/ (api/Authorization/Authorize, api/ClientBifurcation/ClientBifurcationImport) and ORBIS
// under /orbis/ (CIMAllocation/generateTokenID, CIMAllocation/generateAllocationRequest).
// Accounts are the "allocation" section of accounts.json, one per API. Every accepted allocation
// is journalled with its id, record count and total; NSE allocations are kept by msgId for the
// status inquiry. Refusals answer in the shape the client reads and store nothing.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Services
{
    /// <summary>
    /// Logins are checked against the fixed accounts in accounts.json rather than against each
    /// clearing corporation's registered members, and an accepted allocation is only journalled
    /// through Program.Record and held here; nothing is sent on or settled.
    /// </summary>
    public static class Allocation
    {
        // NSE allocations by msgId: the member that sent them, for the status inquiry.
        static readonly ConcurrentDictionary<string, string> nseMsgs = new ConcurrentDictionary<string, string>();
        // Ids already taken per API (GLOBE msgId, ICCL uniqueRefId, ORBIS reqid) and NSE nonces seen.
        static readonly ConcurrentDictionary<string, bool> taken = new ConcurrentDictionary<string, bool>();

        public static void Register()
        {
            Program.Route("/nse/coll/", Nse);
            Program.Route("/globe/", Globe);
            Program.Route("/iccl/", Iccl);
            Program.Route("/orbis/", Orbis);
        }

        static JObject Account(string api) => (JObject)Program.Account("allocation")[api];

        static string Op(Request req) => req.Path.Trim('/').ToLowerInvariant();

        // NSE: Basic userId:secretKey, a fresh nonce (Base64 of ddMMyyyyHHmmssfff:number) on every call.
        static Reply Nse(Request req)
        {
            string op = Op(req);
            if (!NonceOk(req.Header("nonce")))
                return op == "coll-token" ? Reply.Json(new JObject { ["error"] = "invalid_request", ["error_description"] = "nonce missing, malformed or already used" }, 401)
                    : NseError("01010401", "nonce missing, malformed or already used", 401);
            if (op == "coll-token")
            {
                JObject acc = Account("nse");
                string expected = Convert.ToBase64String(Encoding.UTF8.GetBytes((string)acc["userId"] + ":" + (string)acc["secretKey"]));
                if (req.Header("Authorization") != "Basic " + expected)
                    return Reply.Json(new JObject { ["error"] = "invalid_client", ["error_description"] = "wrong user id or secret key" }, 401);
                if (!req.Text.Split('&').Contains("grant_type=client_credentials"))
                    return Reply.Json(new JObject { ["error"] = "unsupported_grant_type", ["error_description"] = "grant_type must be client_credentials" }, 400);
                string token = Program.IssueToken("nse-coll", (string)acc["memberId"]);
                return Reply.Json(new JObject { ["access_token"] = token, ["token_type"] = "Bearer", ["expires_in"] = 4844 });
            }
            string auth = req.Header("Authorization") ?? string.Empty;
            string member = Program.TokenSubject("nse-coll", auth.StartsWith("Bearer ") ? auth.Substring(7).Trim() : null);
            if (member == null) return NseError("01010401", "invalid or expired token", 401);
            JObject body = JObject.Parse(req.Text);
            string msgId = (string)body["data"]?["msgId"];
            if (op == "coll-allocation/allocation")
            {
                var recs = body["data"]?["allocationRequest"] as JArray;
                string why = string.IsNullOrEmpty((string)body["version"]) ? "version missing"
                    : string.IsNullOrEmpty(msgId) ? "msgId missing"
                    : string.IsNullOrEmpty((string)body["data"]["requestType"]) ? "requestType missing"
                    : recs == null || recs.Count == 0 ? "no allocationRequest records"
                    : recs.Any(r => string.IsNullOrEmpty((string)r["cliCode"]) || string.IsNullOrEmpty((string)r["segment"]) || r["amt"] == null) ? "a record lacks cliCode, segment or amt"
                    : null;
                if (why != null) return NseError("01020400", why, 400);
                if (!nseMsgs.TryAdd(msgId, member)) return NseError("01020409", "msgId " + msgId + " already used", 400);
                double total = recs.Sum(r => (double)r["amt"]);
                Program.Record("nse-coll", "allocation msgId=" + msgId + " member=" + member + " records=" + recs.Count + " amt=" + total.ToString(CultureInfo.InvariantCulture) + " clients=" + Clients(recs));
                return Reply.Json(new JObject
                {
                    ["status"] = "SUCCESS",
                    ["messages"] = new JObject { ["code"] = "01020000", ["message"] = recs.Count + " allocation record(s) accepted" },
                    ["data"] = new JObject { ["msgId"] = msgId, ["totalRecords"] = recs.Count, ["totalAmt"] = total }
                });
            }
            if (op == "coll-allocation/allocation-statusinquiry")
            {
                // 01050100: the allocation was received and processed; 01050104: no allocation
                // of this member under that msgId.
                string owner;
                bool found = msgId != null && nseMsgs.TryGetValue(msgId, out owner) && owner == member;
                return Reply.Json(new JObject
                {
                    ["status"] = "SUCCESS",
                    ["messages"] = new JObject { ["code"] = "01010000" },
                    ["data"] = new JObject
                    {
                        ["inquiryResponse"] = new JArray(new JObject
                        {
                            ["msgId"] = msgId,
                            ["errCd"] = found ? "01050100" : "01050104",
                            ["errMsg"] = found ? "Processed successfully" : "msgId not found"
                        })
                    }
                });
            }
            return Reply.Text("no such service", 404);
        }

        static string Clients(JArray recs) => string.Join(",", recs.Select(r => (string)r["cliCode"]));

        static Reply NseError(string code, string message, int status) =>
            Reply.Json(new JObject { ["status"] = "FAILED", ["messages"] = new JObject { ["code"] = code, ["message"] = message } }, status);

        static bool NonceOk(string nonce)
        {
            try
            {
                string text = Encoding.UTF8.GetString(Convert.FromBase64String(nonce ?? string.Empty));
                return Regex.IsMatch(text, @"^\d{17}:\d{1,6}$") && taken.TryAdd("nonce|" + nonce, true);
            }
            catch (FormatException)
            {
                return false;
            }
        }

        // GLOBE: login by the Base64 password alone; the allocation carries the AccessToken in
        // its body with the clearing type and the record count.
        static Reply Globe(Request req)
        {
            string op = Op(req);
            JObject body = JObject.Parse(req.Text);
            JObject acc = Account("globe");
            if (op == "gettoken")
            {
                string pass;
                try { pass = Encoding.UTF8.GetString(Convert.FromBase64String((string)body["Authorization"] ?? "")); }
                catch (FormatException) { pass = null; }
                if (pass != (string)acc["password"])
                    return Reply.Json(new JObject { ["Status"] = "Failed", ["Message"] = "Invalid credentials" }, 401);
                return Reply.Json(new JObject
                {
                    ["Status"] = "Success",
                    ["AccessToken"] = Program.IssueToken("globe", (string)acc["memberId"]),
                    ["Expires"] = DateTime.Today.AddDays(1).ToString("yyyy-MM-ddTHH:mm:ss"),
                    ["Message"] = "Token generated"
                });
            }
            if (op != "allocation") return Reply.Text("no such service", 404);
            string member = Program.TokenSubject("globe", (string)body["AccessToken"]);
            if (member == null) return GlobeError("100401", "Invalid or expired AccessToken", 401);
            var recs = body["data"]?["allocationRequest"] as JArray;
            string msgId = (string)body["data"]?["msgId"];
            string clr = (string)body["clrtype"];
            string why = !new[] { "NCL", "MCXCCL", "NCCL" }.Contains(clr) ? "unknown clrtype '" + clr + "'"
                : string.IsNullOrEmpty((string)body["companytype"]) ? "companytype missing"
                : string.IsNullOrEmpty(msgId) ? "msgId missing"
                : recs == null || recs.Count == 0 ? "no allocationRequest records"
                : (string)body["dataTotalCount"] != recs.Count.ToString() ? "dataTotalCount " + body["dataTotalCount"] + " but " + recs.Count + " records"
                : recs.Any(r => string.IsNullOrEmpty((string)r["cliCode"]) || r["amt"] == null) ? "a record lacks cliCode or amt"
                : recs.Any(r => !new[] { "U", "D", "A", "T" }.Contains((string)r["action"])) ? "a record has no valid action"
                : null;
            if (why != null) return GlobeError("100400", why, 400);
            if (!taken.TryAdd("globe|" + msgId, true)) return GlobeError("100409", "msgId " + msgId + " already used", 400);
            double total = recs.Sum(r => (double)r["amt"]);
            Program.Record("globe", "allocation clrtype=" + clr + " msgId=" + msgId + " member=" + member + " records=" + recs.Count + " amt=" + total.ToString(CultureInfo.InvariantCulture) + " clients=" + Clients(recs));
            return Reply.Json(new JObject
            {
                ["status"] = "SUCCESS",
                ["messagesCode"] = "100100",
                ["messages"] = recs.Count + " record(s) accepted for " + clr,
                ["data"] = new JObject { ["response"] = msgId }
            });
        }

        static Reply GlobeError(string code, string message, int status) =>
            Reply.Json(new JObject { ["status"] = "FAILED", ["messagesCode"] = code, ["messages"] = message }, status);

        // ICCL: login by UserID, Password and SecretKey headers; the import carries memberid and
        // token headers and a body whose data holds the records joined by '^', each the 17 fields
        // recordNo, curDate, segment, cmCode, tmCode, cpCode, cliCode, accType, amt, filler1-5,
        // trfToSeg, action, intRefNo (DataRec.rec).
        static Reply Iccl(Request req)
        {
            string op = Op(req);
            JObject acc = Account("iccl");
            if (op == "api/authorization/authorize")
            {
                if (req.Header("UserID") != (string)acc["userId"] || req.Header("Password") != (string)acc["password"] || req.Header("SecretKey") != (string)acc["secretKey"])
                    return Reply.Json(new JObject { ["Token"] = null, ["errCode"] = "401", ["errMsg"] = "Invalid UserID, Password or SecretKey" }, 401);
                return Reply.Json(new JObject { ["Token"] = Program.IssueToken("iccl", (string)acc["memberId"]) });
            }
            if (op != "api/clientbifurcation/clientbifurcationimport") return Reply.Text("no such service", 404);
            JObject body = JObject.Parse(req.Text);
            string refId = (string)body["uniqueRefId"];
            string member = Program.TokenSubject("iccl", req.Header("token"));
            if (member == null || member != req.Header("memberid"))
                return IcclError(body, "E401", "Invalid token for member " + req.Header("memberid"), 401);
            string data = (string)body["data"] ?? string.Empty;
            string[][] recs = data.Length == 0 ? new string[0][] : data.Split('^').Select(r => r.Split(',')).ToArray();
            double amt;
            string why = string.IsNullOrEmpty(refId) ? "uniqueRefId missing"
                : recs.Length == 0 ? "no records in data"
                : recs.Any(r => r.Length != 17) ? "each record needs 17 fields"
                : recs.Any(r => !double.TryParse(r[8], NumberStyles.Float, CultureInfo.InvariantCulture, out amt)) ? "amt is not a number"
                : recs.Select((r, i) => r[0] != (i + 1).ToString()).Any(b => b) ? "recordNo out of sequence"
                : (int?)body["totalRecordsCnt"] != recs.Length ? "totalRecordsCnt " + body["totalRecordsCnt"] + " but " + recs.Length + " records"
                : null;
            double total = why == null ? recs.Sum(r => double.Parse(r[8], CultureInfo.InvariantCulture)) : 0;
            if (why == null && Math.Abs(((double?)body["totalAmnt"] ?? double.NaN) - total) > 0.005)
                why = "totalAmnt " + body["totalAmnt"] + " but records add up to " + total.ToString(CultureInfo.InvariantCulture);
            if (why != null) return IcclError(body, "E400", why, 400);
            if (!taken.TryAdd("iccl|" + refId, true)) return IcclError(body, "E409", "uniqueRefId " + refId + " already used", 400);
            Program.Record("iccl", "import uniqueRefId=" + refId + " member=" + member + " records=" + recs.Length + " amt=" + total.ToString(CultureInfo.InvariantCulture) + " clients=" + string.Join(",", recs.Select(r => r[6])));
            return Reply.Json(new JObject
            {
                ["uniqueRefId"] = refId,
                ["totalRecordsCnt"] = recs.Length,
                ["totalAmnt"] = total,
                ["reqStatus"] = "ACCEPTED",
                ["errCode"] = "",
                ["errMsg"] = "",
                ["data"] = string.Join("^", recs.Select(r => r[0] + "," + r[16] + ",ACCEPTED"))
            });
        }

        static Reply IcclError(JObject body, string code, string message, int status) =>
            Reply.Json(new JObject { ["uniqueRefId"] = body["uniqueRefId"], ["reqStatus"] = "REJECTED", ["errCode"] = code, ["errMsg"] = message }, status);

        // ORBIS: login by userID and password in JSON; the allocation carries the raw token in
        // Authorization and the member code in its body.
        static Reply Orbis(Request req)
        {
            string op = Op(req);
            JObject body = JObject.Parse(req.Text);
            JObject acc = Account("orbis");
            if (op == "cimallocation/generatetokenid")
            {
                if ((string)body["userID"] != (string)acc["userId"] || (string)body["password"] != (string)acc["password"])
                    return Reply.Json(new JObject { ["status"] = "failed", ["message"] = "Invalid userID or password" }, 401);
                return Reply.Json(new JObject
                {
                    ["status"] = "success",
                    ["message"] = "Token generated",
                    ["expires"] = DateTime.Today.AddDays(1).ToString("yyyy-MM-ddTHH:mm:ss"),
                    ["token"] = Program.IssueToken("orbis", (string)acc["memberCode"])
                });
            }
            if (op != "cimallocation/generateallocationrequest") return Reply.Text("no such service", 404);
            string member = Program.TokenSubject("orbis", req.Header("Authorization"));
            if (member == null) return OrbisError("401", "Invalid or expired token", 401);
            var recs = body["allocationRequest"] as JArray;
            string reqid = (string)body["reqid"];
            string why = (string)body["memberCode"] != member ? "memberCode " + body["memberCode"] + " does not match the token"
                : string.IsNullOrEmpty(reqid) ? "reqid missing"
                : recs == null || recs.Count == 0 ? "no allocationRequest records"
                : recs.Any(r => string.IsNullOrEmpty((string)r["cliCode"]) || string.IsNullOrEmpty((string)r["segment"]) || r["amount"] == null) ? "a record lacks cliCode, segment or amount"
                : null;
            if (why != null) return OrbisError("01", why, 400);
            if (!taken.TryAdd("orbis|" + reqid, true)) return OrbisError("09", "reqid " + reqid + " already used", 400);
            double total = recs.Sum(r => (double)r["amount"]);
            Program.Record("orbis", "allocation reqid=" + reqid + " member=" + member + " records=" + recs.Count + " amount=" + total.ToString(CultureInfo.InvariantCulture) + " clients=" + Clients(recs));
            return Reply.Json(new JObject
            {
                ["status"] = "success",
                ["messages"] = new JObject { ["code"] = "00", ["message"] = recs.Count + " record(s) accepted" },
                ["data"] = new JObject { ["reqid"] = reqid, ["totalRecords"] = recs.Count, ["totalAmount"] = total }
            });
        }

        static Reply OrbisError(string code, string message, int status) =>
            Reply.Json(new JObject { ["status"] = "failed", ["messages"] = new JObject { ["code"] = code, ["message"] = message } }, status);
    }
}
