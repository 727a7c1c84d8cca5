// Stand-in for NSE's extranet file API (frmFtp through NseExtranetApi and apiFtp): a login
// checking the "extranet" account of accounts.json and answering a random token, and folder
// listings of the demo tree in stubs/extranet (common/SEGMENT/... and member/MEMBERCODE/SEGMENT/...).
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Services
{
    public static class Extranet
    {
        static string root;

        public static void Register()
        {
            root = FindTree();
            Program.Route("/nse/extranet/login", Login);
            Program.Route("/nse/extranet/", List);
        }

        // The demo tree: the first "extranet" folder found from the program's folder upwards.
        static string FindTree()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string tree = Path.Combine(dir.FullName, "extranet");
                if (Directory.Exists(tree)) return tree;
            }
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "extranet");
        }

        static Reply Error(string message, int status) => Reply.Json(new JObject { ["status"] = "error", ["message"] = message }, status);

        // {"memberCode","loginId","password"} -> {"status":"success","token"}.
        static Reply Login(Request req)
        {
            var body = JObject.Parse(req.Text);
            var account = Program.Account("extranet");
            if ((string)body["memberCode"] != (string)account["memberCode"] || (string)body["loginId"] != (string)account["loginId"]
                || (string)body["password"] != (string)account["password"])
            {
                return Error("Invalid member code, login id or password", 401);
            }
            string token = Program.IssueToken("extranet", (string)body["memberCode"]);
            Program.Record("extranet", "login " + body["memberCode"] + "/" + body["loginId"]);
            return Reply.Json(new JObject { ["status"] = "success", ["token"] = token });
        }

        // TYPE/list?segment=CM&folderPath=/FOLDER (as frmFtp.Geturl builds it), Bearer token.
        static Reply List(Request req)
        {
            string auth = req.Header("Authorization") ?? string.Empty;
            string member = Program.TokenSubject("extranet", auth.StartsWith("Bearer ") ? auth.Substring(7).Trim() : null);
            if (member == null) return Error("Invalid or expired token", 401);
            string[] parts = req.Path.ToLowerInvariant().Split('/');
            string type = parts[0];
            if (parts.Length != 2 || parts[1] != "list" || (type != "common" && type != "member")) return Error("No such service " + req.Path, 404);
            string raw = req.Http.RawUrl;
            var query = (raw.Contains("?") ? raw.Substring(raw.IndexOf('?') + 1) : string.Empty).Split('&')
                .Select(p => Uri.UnescapeDataString(p).Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
                .ToDictionary(p => p[0], p => p[1]);
            string segment, folder;
            if (!query.TryGetValue("segment", out segment) || segment == string.Empty) return Error("segment missing", 400);
            if (!query.TryGetValue("folderPath", out folder) || folder.Contains("..")) return Error("folderPath missing or invalid", 400);
            // Listings come from folders on the local disk under the demo tree found by FindTree,
            // not from the exchange's file store, so only files placed in that tree are ever
            // listed.
            string dir = Path.Combine(type == "common" ? Path.Combine(root, "common") : Path.Combine(root, "member", member),
                segment, folder.Trim('/'));
            if (!Directory.Exists(dir)) return Error("No such folder " + folder, 404);
            var data = new JArray();
            foreach (var d in Directory.GetDirectories(dir).OrderBy(x => x)) data.Add(new JObject { ["name"] = Path.GetFileName(d), ["type"] = "Folder" });
            foreach (var f in Directory.GetFiles(dir).OrderBy(x => x)) data.Add(new JObject { ["name"] = Path.GetFileName(f), ["type"] = "File", ["size"] = new FileInfo(f).Length });
            return Reply.Json(new JObject { ["status"] = "success", ["segment"] = segment, ["folderPath"] = folder, ["data"] = data });
        }
    }
}
