// Stand-in for the outside servers the program talks to (exchanges' inspection and collateral
// APIs, trading-limit systems, NSE's extranet). It listens on 127.0.0.1 only, checks the
// accounts in accounts.json, issues random tokens, and journals every accepted submission.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Services
{
    /// <summary>A request as a handler sees it: the path after the service's prefix and the body.</summary>
    public class Request
    {
        public HttpListenerRequest Http;
        public string Path;
        public byte[] Body;

        public string Text => Encoding.UTF8.GetString(Body);
        public string Header(string name) => Http.Headers[name];
    }

    /// <summary>What a handler answers.</summary>
    public class Reply
    {
        public int Status = 200;
        public string ContentType = "application/json";
        public byte[] Body = new byte[0];
        public string ContentEncoding;

        public static Reply Json(object value, int status = 200) =>
            new Reply { Status = status, Body = Encoding.UTF8.GetBytes(value is string s ? s : JsonConvert.SerializeObject(value)) };

        public static Reply Text(string text, int status = 200, string type = "text/plain") =>
            new Reply { Status = status, ContentType = type, Body = Encoding.UTF8.GetBytes(text) };
    }

    public static class Program
    {
        static readonly List<KeyValuePair<string, Func<Request, Reply>>> routes = new List<KeyValuePair<string, Func<Request, Reply>>>();
        static readonly object journalLock = new object();
        static readonly ConcurrentDictionary<string, string> tokens = new ConcurrentDictionary<string, string>();
        static JObject accounts;
        static string journal;

        /// <summary>Registers a handler for every path that starts with prefix (e.g. "/nse/insp/").</summary>
        public static void Route(string prefix, Func<Request, Reply> handler) =>
            routes.Add(new KeyValuePair<string, Func<Request, Reply>>(prefix, handler));

        /// <summary>The settings of one service from accounts.json.</summary>
        public static JObject Account(string service) => (JObject)accounts[service];

        /// <summary>A new random token for subject, valid until the stand-in stops.</summary>
        public static string IssueToken(string service, string subject)
        {
            var bytes = new byte[24];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(bytes);
            string token = Convert.ToBase64String(bytes).Replace("+", "A").Replace("/", "B").TrimEnd('=');
            tokens[service + "|" + token] = subject;
            return token;
        }

        /// <summary>The subject a token was issued to, or null for a token this stand-in never issued.</summary>
        public static string TokenSubject(string service, string token)
        {
            string subject;
            return token != null && tokens.TryGetValue(service + "|" + token, out subject) ? subject : null;
        }

        /// <summary>Records an accepted submission on standard output and in the journal file.</summary>
        public static void Record(string service, string line)
        {
            string text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + service + " " + line;
            lock (journalLock)
            {
                Console.WriteLine(text);
                File.AppendAllText(journal, text + Environment.NewLine);
            }
        }

        public static byte[] Gzip(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            using (var ms = new MemoryStream())
            {
                using (var gz = new GZipStream(ms, CompressionMode.Compress)) gz.Write(bytes, 0, bytes.Length);
                return ms.ToArray();
            }
        }

        public static string Gunzip(byte[] bytes)
        {
            using (var gz = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
            using (var reader = new StreamReader(gz, Encoding.UTF8)) return reader.ReadToEnd();
        }

        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string accountsFile = Environment.GetEnvironmentVariable("SERVICES_ACCOUNTS") ?? Path.Combine(dir, "accounts.json");
            accounts = JObject.Parse(File.ReadAllText(accountsFile));
            journal = Environment.GetEnvironmentVariable("SERVICES_JOURNAL") ?? "journal.txt";

            Inspection.Register();
            Allocation.Register();
            Limits.Register();
            Extranet.Register();

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Services listening on http://127.0.0.1:" + port + "/");
            while (true)
            {
                var ctx = listener.GetContext();
                System.Threading.ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            Reply reply;
            try
            {
                byte[] body;
                using (var ms = new MemoryStream()) { ctx.Request.InputStream.CopyTo(ms); body = ms.ToArray(); }
                string path = ctx.Request.Url.AbsolutePath;
                reply = Reply.Text("no such service", 404);
                foreach (var route in routes)
                {
                    if (path.StartsWith(route.Key, StringComparison.OrdinalIgnoreCase))
                    {
                        reply = route.Value(new Request { Http = ctx.Request, Path = path.Substring(route.Key.Length), Body = body });
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                reply = Reply.Text("bad request: " + ex.Message, 400);
            }
            try
            {
                ctx.Response.StatusCode = reply.Status;
                ctx.Response.ContentType = reply.ContentType;
                if (reply.ContentEncoding != null) ctx.Response.AddHeader("Content-Encoding", reply.ContentEncoding);
                ctx.Response.ContentLength64 = reply.Body.Length;
                ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                ctx.Response.Close();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
            }
        }
    }
}
