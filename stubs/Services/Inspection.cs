// Stand-in for the exchanges' inspection APIs that the Upload Data screen (frmUploadFiles through
// holding) logs in to and uploads to: NSE under /nse/insp/, BSE under /bse/insp/, MCX under
// /mcx/insp/. Accounts are the "inspection" section of accounts.json, one per station code (N, B,
// M): memberCode, loginId, password and key. The password arrives encrypted by the rule of
// hold.AesOperation: AES-256-CBC, PKCS7, key = SHA-256 of the UTF-8 key text, IV = 16 zero bytes,
// Base64. Uploads are counted (members and holding records, cash rows, bank balance rows) and the
// counts are the reply. Result codes: 601 success, 701 wrong member code, login id or password,
// 702 unknown token, 703 a file it cannot read.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Services
{
    public static class Inspection
    {
        public static void Register()
        {
            Program.Route("/nse/insp/", Nse);
            Program.Route("/bse/insp/", Bse);
            Program.Route("/mcx/insp/", Mcx);
        }

        static JObject Error(string code, string status) => new JObject { ["hdrCode"] = code, ["hrdStatus"] = status };

        static Reply Gzipped(JObject value, int status = 200) =>
            new Reply { Status = status, ContentType = "application/gzip", Body = Program.Gzip(value.ToString(Formatting.None)) };

        // NSE: login takes the gzip of the LoginRequest JSON and answers gzip JSON; the uploads
        // (tradingHoldingUpload/, tradingCashAndCashEquivalentUpload/, tradingEodBalanceUpload/,
        // each followed by the API version) take a multipart "File" part and a Bearer token.
        static Reply Nse(Request req)
        {
            if (req.Path.StartsWith("login", StringComparison.OrdinalIgnoreCase))
            {
                JObject reply = Login("N", JObject.Parse(Program.Gunzip(req.Body)), "code");
                return Gzipped(reply);
            }
            string auth = req.Header("Authorization") ?? string.Empty;
            string subject = Program.TokenSubject("insp-N", auth.StartsWith("Bearer ") ? auth.Substring(7).Trim() : null);
            if (subject == null) return Gzipped(Error("702", "Invalid or expired token"), 401);
            JObject counted = Upload("N", subject, req);
            if (counted["hdrCode"] != null) return Gzipped(counted, 400);
            counted["code"] = "601";
            counted["version"] = req.Path.Substring(req.Path.IndexOf('/') + 1);
            return Gzipped(counted);
        }

        // BSE: a plain JSON login answered with errorCode; uploads carry token, membercode,
        // loginid, lastweekdate and (weekly only) weekdate headers with a multipart "File" part.
        static Reply Bse(Request req)
        {
            if (req.Path.StartsWith("login", StringComparison.OrdinalIgnoreCase))
            {
                JObject reply = Login("B", JObject.Parse(req.Text), "errorCode");
                if (reply["hdrCode"] != null) reply["errorCode"] = reply["hdrCode"];
                return Reply.Json(reply);
            }
            string subject = Program.TokenSubject("insp-B", req.Header("token"));
            if (subject == null || subject != req.Header("membercode") + "/" + req.Header("loginid"))
                return Reply.Json(new JObject { ["errorCode"] = "702", ["status"] = "Invalid token for this member and login id" }, 401);
            DateTime last, week = DateTime.MinValue;
            if (!ParseDate(req.Header("lastweekdate"), out last) || (req.Header("weekdate") != null && !ParseDate(req.Header("weekdate"), out week)))
                return Reply.Json(new JObject { ["errorCode"] = "703", ["status"] = "lastweekdate/weekdate must be dd-MM-yyyy" }, 400);
            JObject counted = Upload("B", subject, req);
            if (counted["hdrCode"] != null)
                return Reply.Json(new JObject { ["errorCode"] = counted["hdrCode"], ["status"] = counted["hrdStatus"] }, 400);
            counted["errorCode"] = "601";
            counted["lastweekdate"] = req.Header("lastweekdate");
            if (req.Header("weekdate") != null) counted["weekdate"] = req.Header("weekdate");
            return Reply.Json(counted);
        }

        // MCX: the login body is "{...}" in quotes around CompressString (gzip, Base64) of the
        // login JSON written with single quotes; the reply is a JSON string holding the JSON, as
        // the client strips it. Uploads (holdingUpload, cashUpload, bankBalanceUpload and the Daily
        // forms) take a hand-built multipart with the raw token in Authorization. The client only
        // reads a 200 reply, so refusals are 200 with an error hdrCode.
        static Reply Mcx(Request req)
        {
            if (req.Path.StartsWith("login", StringComparison.OrdinalIgnoreCase))
            {
                string inner = req.Text.Trim();
                if (inner.StartsWith("\"") && inner.EndsWith("\"")) inner = inner.Substring(1, inner.Length - 2);
                if (inner.StartsWith("{") && inner.EndsWith("}")) inner = inner.Substring(1, inner.Length - 2);
                byte[] packed = Convert.FromBase64String(inner);
                int skip = packed.Length > 5 && packed[0] != 0x1f && packed[4] == 0x1f ? 4 : 0;
                string login = Program.Gunzip(packed.Skip(skip).ToArray()).Replace("'", "\"");
                JObject reply = Login("M", JObject.Parse(login), "code");
                return Reply.Json(JsonConvert.SerializeObject(reply.ToString(Formatting.None)));
            }
            string subject = Program.TokenSubject("insp-M", req.Header("Authorization"));
            if (subject == null) return Reply.Json(Error("702", "Invalid or expired token"));
            JObject counted = Upload("M", subject, req);
            if (counted["hdrCode"] != null) return Reply.Json(counted);
            counted["hdrCode"] = "601";
            counted["hrdStatus"] = "File accepted";
            return Reply.Json(counted);
        }

        static bool ParseDate(string text, out DateTime date) =>
            DateTime.TryParseExact(text, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date);

        // Checks memberCode, loginId and the decrypted password against the station's account;
        // success carries a new token and 601 under codeName, failure hdrCode and hrdStatus.
        static JObject Login(string station, JObject login, string codeName)
        {
            var account = (JObject)Program.Account("inspection")[station];
            string memberCode = (string)login["memberCode"], loginId = (string)login["loginId"], password = null;
            try { password = Decrypt((string)login["password"], (string)account["key"]); }
            catch (Exception) { }
            if (memberCode != (string)account["memberCode"] || loginId != (string)account["loginId"] || password != (string)account["password"])
                return Error("701", "Invalid member code, login id or password");
            string token = Program.IssueToken("insp-" + station, memberCode + "/" + loginId);
            Program.Record("insp-" + station, "login " + memberCode + "/" + loginId);
            return new JObject
            {
                ["memberCode"] = memberCode, ["loginId"] = loginId, ["token"] = token,
                ["status"] = "Login successful", [codeName] = "601"
            };
        }

        static string Decrypt(string base64, string key)
        {
            using (var aes = Aes.Create())
            using (var sha = SHA256.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                aes.IV = new byte[16];
                byte[] cipher = Convert.FromBase64String(base64);
                using (var dec = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        // Reads the file part, counts it by the kind the address names, and records it; a file it
        // cannot read gives hdrCode 703 and nothing is recorded.
        static JObject Upload(string station, string subject, Request req)
        {
            string path = req.Path.ToLowerInvariant();
            string kind = path.Contains("holding") ? "holding" : path.Contains("cash") ? "cash" : "bank";
            string fileName;
            JObject counted;
            try
            {
                byte[] data = FilePart(req, out fileName);
                string text = data.Length > 1 && data[0] == 0x1f && data[1] == 0x8b ? Program.Gunzip(data) : Encoding.UTF8.GetString(data);
                counted = kind == "holding" ? Holdings(text) : kind == "cash" ? CashRows(text) : BankRows(text);
            }
            catch (Exception ex)
            {
                return Error("703", "File not readable as " + kind + " data: " + ex.Message);
            }
            Program.Record("insp-" + station, "upload " + req.Path + " " + fileName + " by " + subject + " " + counted.ToString(Formatting.None));
            counted["memberCode"] = subject.Split('/')[0];
            counted["fileName"] = fileName;
            counted["upload"] = req.Path;
            return counted;
        }

        // Holding statements: objects carrying holdingData (one per member) and their rows.
        static JObject Holdings(string text)
        {
            var members = JToken.Parse(text).SelectTokens("$..holdingData").OfType<JArray>().ToList();
            if (members.Count == 0) throw new InvalidDataException("no holdingData");
            return new JObject { ["members"] = members.Count, ["records"] = members.Sum(m => m.Count) };
        }

        // Cash data: a header line and rows with as many comma-separated fields.
        static JObject CashRows(string text)
        {
            var lines = text.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Trim().Length > 0).ToList();
            int fields = lines.Count > 0 ? lines[0].Split(',').Length : 0;
            if (lines.Count < 2 || fields < 2 || lines.Any(l => l.Split(',').Length != fields))
                throw new InvalidDataException("expected a header and rows of " + fields + " fields");
            return new JObject { ["rows"] = lines.Count - 1 };
        }

        // Bank balances: the objects of the BankBalanceData array, counted by their braces since
        // the weekly layouts leave keys and values unquoted.
        static JObject BankRows(string text)
        {
            int i = text.IndexOf("BankBalanceData", StringComparison.Ordinal);
            if (i < 0 || (i = text.IndexOf('[', i)) < 0) throw new InvalidDataException("no BankBalanceData");
            int depth = 0, rows = 0;
            bool quoted = false;
            for (; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted) { if (c == '\\') i++; else if (c == '"') quoted = false; }
                else if (c == '"') quoted = true;
                else if (c == '[' || c == '{') { if (c == '{' && depth == 1) rows++; depth++; }
                else if (c == ']' || c == '}') { if (--depth == 0) break; }
            }
            if (depth != 0) throw new InvalidDataException("BankBalanceData not closed");
            return new JObject { ["rows"] = rows };
        }

        // The first part with a filename, from a multipart body: the boundary from Content-Type,
        // part headers up to a blank line, data up to the CRLF before the next boundary (MCX's
        // hand-built body ends with a boundary line and no closing "--").
        static byte[] FilePart(Request req, out string fileName)
        {
            var m = Regex.Match(req.Header("Content-Type") ?? string.Empty, "boundary=(?:\"([^\"]*)\"|([^;]*))", RegexOptions.IgnoreCase);
            if (!m.Success) throw new InvalidDataException("not multipart");
            byte[] body = req.Body, delim = Encoding.ASCII.GetBytes("--" + (m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value.Trim()));
            for (int pos = Find(body, delim, 0); pos >= 0;)
            {
                int start = pos + delim.Length, headEnd = Find(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headEnd < 0) break;
                string head = Encoding.UTF8.GetString(body, start, headEnd - start);
                int next = Find(body, delim, headEnd + 4), end = next < 0 ? body.Length : next;
                if (end - 2 >= headEnd + 4 && body[end - 2] == '\r' && body[end - 1] == '\n') end -= 2;
                var f = Regex.Match(head, "filename=\"?([^\";\r\n]+)", RegexOptions.IgnoreCase);
                if (f.Success)
                {
                    fileName = f.Groups[1].Value.Trim().Split('/', '\\').Last();
                    return body.Skip(headEnd + 4).Take(end - headEnd - 4).ToArray();
                }
                pos = next;
            }
            throw new InvalidDataException("no file part");
        }

        static int Find(byte[] data, byte[] what, int from)
        {
            for (int i = from; i <= data.Length - what.Length; i++)
            {
                int j = 0;
                while (j < what.Length && data[i + j] == what[j]) j++;
                if (j == what.Length) return i;
            }
            return -1;
        }
    }
}
