// Stand-in for the trading-limit systems FundAllocation pushes accepted allocations to:
// Symphony (JSON login, limit request with the raw token, and the confirmation webhook),
// ODIN (the SOAP 1.1 UserCreation service: Login and UpdatePGLimits with the field-999
// checksum), Saral (Basic authentication, ApiStatus/ and Deposits/) and Dion (a form post).
// Accounts come from the "limits" section of accounts.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace Services
{
    public static class Limits
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Tempuri = "http://tempuri.org/";

        public static void Register()
        {
            Program.Route("/symphony/", Symphony);
            Program.Route("/odin/", Odin);
            Program.Route("/saral/", Saral);
            Program.Route("/dion/", Dion);
        }

        static JObject Account(string system) => (JObject)Program.Account("limits")[system];

        static bool IsAmount(string text, out double amount) =>
            double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out amount);

        // ---- Symphony: login → token, limit request with the raw token, confirmation webhook ----
        static Reply Symphony(Request req)
        {
            var acc = Account("symphony");
            string path = req.Path.TrimEnd('/').ToLowerInvariant();
            if (path == "login")
            {
                var body = JObject.Parse(req.Text);
                string user = (string)body["userID"];
                if (user != (string)acc["userID"] || (string)body["password"] != (string)acc["password"])
                    return SymphonyError("e-user-0005", "Invalid user ID or password");
                return Reply.Json(new { type = "success", code = "s-user-0001", description = "Login successful", result = new { UserID = user, Token = Program.IssueToken("symphony", user) } });
            }
            if (path == "request")
            {
                string user = Program.TokenSubject("symphony", req.Header("Authorization"));
                if (user == null) return SymphonyError("e-session-0002", "Invalid or expired token");
                var body = JObject.Parse(req.Text);
                string client = (string)body["ClientId"];
                var payin = body["PayInAmout"];
                if (string.IsNullOrEmpty(client) || payin == null || payin.Type != JTokenType.Float && payin.Type != JTokenType.Integer)
                    return SymphonyError("e-request-0001", "ClientId and PayInAmout are required");
                double amount = (double)payin;
                Program.Record("symphony", "limit client=" + client + " payin=" + amount.ToString(CultureInfo.InvariantCulture) + " increment=" + (bool?)body["IsIncrementValue"] + " by=" + user);
                return Reply.Json(new { type = "success", code = "s-rms-0001", description = "Pay-in of " + amount.ToString(CultureInfo.InvariantCulture) + " updated for " + client, result = new { } });
            }
            if (path == "webhook")
            {
                // The program sends {"data": "client~amount~Success"} with no credentials.
                string data = (string)JObject.Parse(req.Text)["data"];
                string[] f = (data ?? "").Split('~');
                double amount;
                if (req.Header("x-platform-type") == null || f.Length != 3 || f[0] == "" || !IsAmount(f[1], out amount) || f[2] != "Success")
                    return Reply.Json(new { success = false, message = "data must be client~amount~Success" }, 400);
                Program.Record("symphony", "confirm " + data);
                return Reply.Json(new { success = true, message = "Confirmation received for " + f[0] + " amount " + f[1] });
            }
            return Reply.Text("no such Symphony service", 404);
        }

        static Reply SymphonyError(string code, string description) =>
            Reply.Json(new { type = "error", code, description, result = new { } });

        // ---- ODIN: SOAP 1.1 UserCreation (Login, UpdatePGLimits) ----
        static Reply Odin(Request req)
        {
            var op = XDocument.Parse(req.Text).Root.Element(Soap + "Body").Elements().First();
            string name = op.Name.LocalName;
            string message = op.Elements().Select(e => e.Value).FirstOrDefault() ?? "";
            string result;
            if (name == "Login") result = OdinLogin(Fields(message));
            else if (name == "UpdatePGLimits") result = OdinLimit(message);
            else return Reply.Text(new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body",
                new XElement(Soap + "Fault", new XElement("faultcode", "s:Client"), new XElement("faultstring", "Operation " + name + " is not served"))))).ToString(SaveOptions.DisableFormatting), 500, "text/xml; charset=utf-8");
            var reply = new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body",
                new XElement(Tempuri + (name + "Response"), new XElement(Tempuri + (name + "Result"), result)))));
            return Reply.Text(reply.ToString(SaveOptions.DisableFormatting), 200, "text/xml; charset=utf-8");
        }

        static Dictionary<string, string> Fields(string message)
        {
            var fields = new Dictionary<string, string>();
            foreach (var part in message.Split('|'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0) fields[part.Substring(0, eq)] = part.Substring(eq + 1);
            }
            return fields;
        }

        static string Field(Dictionary<string, string> f, string tag) => f.TryGetValue(tag, out var v) ? v : "";

        // The fifth field of the reply is 4=session: a new session on success, empty on refusal.
        static string OdinLogin(Dictionary<string, string> f)
        {
            var acc = Account("odin");
            string user = Field(f, "67");
            if (Field(f, "64") != "101" || user != (string)acc["user"] || Field(f, "68") != (string)acc["password"])
                return "63=FT1.0|64=101|65=1|67=" + user + "|4=|66=Invalid user id or password";
            return "63=FT1.0|64=101|65=0|67=" + user + "|4=" + Program.IssueToken("odin", user) + "|391=" + Field(f, "391") + "|66=Login successful";
        }

        // Field 999 is the sum of the ASCII codes of everything before "|999=", modulo 256, as three digits.
        static string OdinLimit(string message)
        {
            int at = message.LastIndexOf("|999=", StringComparison.Ordinal);
            var f = Fields(message);
            string head = "63=FT1.0|64=303|201=" + Field(f, "201") + "|252=" + Field(f, "252");
            if (at < 0) return head + "|65=1|66=Checksum field 999 missing";
            int sum = Encoding.ASCII.GetBytes(message.Substring(0, at)).Sum(b => (int)b) % 256;
            if (Field(f, "999") != sum.ToString("d3")) return head + "|65=1|66=Checksum mismatch";
            string user = Program.TokenSubject("odin", Field(f, "4"));
            if (Field(f, "64") != "303" || user == null || user != Field(f, "67")) return head + "|65=1|66=Invalid session";
            double amount;
            if (Field(f, "201") == "" || !IsAmount(Field(f, "251"), out amount) || Field(f, "253") == "")
                return head + "|65=1|66=Client, amount and product are required";
            Program.Record("odin", "limit client=" + Field(f, "201") + " amount=" + Field(f, "251") + " product=" + Field(f, "253") + " by=" + user);
            return head + "|251=" + Field(f, "251") + "|253=" + Field(f, "253") + "|65=0|66=Limit of " + Field(f, "251") + " updated";
        }

        // ---- Saral: Basic authentication, ApiStatus/ and Deposits/ ----
        static Reply Saral(Request req)
        {
            var acc = Account("saral");
            string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes((string)acc["user"] + ":" + (string)acc["password"]));
            if (req.Header("Authorization") != expected) return Reply.Text("Unauthorized", 401);
            string path = req.Path.TrimEnd('/').ToLowerInvariant();
            if (path == "apistatus") return Reply.Text("OK");
            if (path != "deposits") return Reply.Text("no such Saral service", 404);

            var lines = req.Text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length < 2 || lines[0] != "ClientId|OPSCode|Deposit|Collateral|Flag")
                return Reply.Text("Header ClientId|OPSCode|Deposit|Collateral|Flag and at least one row are required", 400);
            var rows = new List<string[]>();
            foreach (var line in lines.Skip(1))
            {
                var c = line.Split('|');
                double amount, collateral;
                if (c.Length != 5 || c[0] == "" || !IsAmount(c[2], out amount) || !IsAmount(c[3], out collateral))
                    return Reply.Text("Bad row: " + line, 400);
                rows.Add(c);
            }
            double total = 0;
            foreach (var c in rows)
            {
                Program.Record("saral", "deposit client=" + c[0] + " ops=" + c[1] + " amount=" + c[2] + " collateral=" + c[3] + " flag=" + c[4]);
                total += double.Parse(c[2], CultureInfo.InvariantCulture);
            }
            return Reply.Text(rows.Count + " deposit(s) accepted, total " + total.ToString(CultureInfo.InvariantCulture));
        }

        // ---- Dion: form post of Source, SegmentAccount, ClientCode, Amount, ReferenceNumber ----
        static Reply Dion(Request req)
        {
            var form = new Dictionary<string, string>();
            foreach (var pair in req.Text.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) form[Uri.UnescapeDataString(pair.Substring(0, eq).Replace('+', ' '))] = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
            }
            string Get(string k) => form.TryGetValue(k, out var v) ? v : "";
            var sources = Account("dion")["sources"].Select(t => (string)t);
            double amount;
            if (!sources.Contains(Get("Source")) || Get("SegmentAccount") == "" || Get("ClientCode") == "" || !IsAmount(Get("Amount"), out amount) || Get("ReferenceNumber") == "")
                return Reply.Json(new { status = "error", message = "Source (known), SegmentAccount, ClientCode, Amount and ReferenceNumber are required" }, 400);
            Program.Record("dion", "payin client=" + Get("ClientCode") + " amount=" + Get("Amount") + " segment=" + Get("SegmentAccount") + " ref=" + Get("ReferenceNumber") + " source=" + Get("Source"));
            return Reply.Json(new { status = "success", ClientCode = Get("ClientCode"), Amount = amount, SegmentAccount = Get("SegmentAccount"), ReferenceNumber = Get("ReferenceNumber") });
        }
    }
}
