/*
 * Drives the allocation flow from end to end. Each test rebuilds the database with TestDb.Create
 * and writes the app settings that route limit pushes to the local services. It then sends one
 * allocation through FundAllocation and reads the services' shared journal for lines naming its
 * own client. Tests rely on fresh client codes rather than a cleared journal, so lines left by
 * earlier tests never match. The static constructor runs before any test, so the WCF client
 * endpoint is rewritten before anything reads it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using Reports.Data;
using Xunit;

namespace Reports.Tests
{
    /// <summary>
    /// Trading-limit pushes (job 16): an NSE allocation accepted by the stand-in reaches
    /// Symphony, ODIN, Saral and Dion as the SYMPHONY, ODIN, SARAL and DION settings configure them.
    /// </summary>
    public class LimitTests
    {
        /// <summary>
        /// Point writes every key in this array. A sink left out of a test's list is therefore set
        /// to "N" rather than keeping an earlier test's value.
        /// </summary>
        internal static readonly string[] Sinks = { "SYMPHONY", "ODIN", "SARAL", "DION" };

        static LimitTests()
        {
            // The ODIN client takes its address from the endpoint basicHttpBinding_UserCreation of
            // the config: point it at the stand-in (read again once Configure saves the settings through Dal).
            Services.Start();
            // OpenExeConfiguration gives an editable copy of the executable's config, and only the
            // Save below writes the change back.
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Through dynamic, the endpoint section is reached and its Endpoints are walked by
            // name, without naming its configuration types.
            dynamic client = config.GetSection("system.serviceModel/client");
            foreach (dynamic endpoint in client.Endpoints)
                if (endpoint.Name == "basicHttpBinding_UserCreation") endpoint.Address = new Uri(Services.Url + "odin/UserCreation.svc");
            // Modified mode writes back only the values that changed.
            config.Save(ConfigurationSaveMode.Modified);
        }

        /// <summary>
        /// The default password lets most tests log in, and WrongOdinPasswordSendsNoLimit passes
        /// another one. Callers that keep the default pass the sinks by name, as in sinks: Sinks.
        /// </summary>
        static void Configure(string odinPassword = "Odin@2024", params string[] sinks)
        {
            TestDb.Create();
            Point(odinPassword, sinks);
            Dal.AddAppSettings("SUCESSATNMAS", "N");
        }

        /// <summary>The settings that point each system given at the stand-in; the others are off.</summary>
        internal static void Point(string odinPassword, params string[] sinks)
        {
            // These are the setting formats the program reads for each sink: comma-separated for
            // the first, tilde-separated for the next two, a single URL for the last. Only the
            // URLs and the password vary per run.
            var values = new Dictionary<string, string>
            {
                ["SYMPHONY"] = "SYMADMIN,Sym@2024," + Services.Url + "symphony/login," + Services.Url + "symphony/request",
                ["ODIN"] = "ODINADMIN~" + odinPassword + "~127.0.0.1~127.0.0.1",
                ["SARAL"] = "saralbo~Saral@2024~" + Services.Url + "saral/~~~~~~~~~~",
                ["DION"] = Services.Url + "dion/payin",
            };
            // For example, Point(p, "ODIN") writes the ODIN value and leaves the other three keys
            // at "N".
            foreach (string sink in Sinks) Dal.AddAppSettings(sink, sinks.Contains(sink) ? values[sink] : "N");
            // These four keys are rewritten on every call, so a test that changes one (as the
            // hold-back test does with ACCOUNTID) does not carry it into the next test.
            Dal.AddAppSettings("DBCONFIRM", "Y");
            Dal.AddAppSettings("CONFIRMURL", Services.Url + "symphony/webhook");
            Dal.AddAppSettings("ACCOUNTID", "N");
            Dal.AddAppSettings("PRODUCT", "N");
        }

        /// <summary>Logs in to the NSE stand-in as the screen does and sends one allocation; returns the messages.</summary>
        static List<string> Send(string client, string segment, double amt, double amount)
        {
            var messages = new List<string>();
            var fund = new FundAllocation("90011", "NSECOLL01", "nse-coll-secret-6B3D20F8", Services.Url + "nse/coll/", "N", "1.0", "NSE", "1");
            // Every message FundAllocation raises is collected, so a failed login or assertion
            // prints the whole exchange.
            fund.clMessage += messages.Add;
            fund.GetLogin();
            Assert.True(fund.IsLogin, string.Join("\n", messages));
            var data = new RequestFund { version = "1.0" };
            data.data.requestType = "U";
            // The message id is the member code followed by 15 hex characters of a new GUID,
            // unique per call.
            data.data.msgId = "90011" + Guid.NewGuid().ToString("N").Substring(0, 15);
            // amt and Amount are set separately. The hold-back test passes amt 0 with Amount 1000
            // to tell them apart.
            data.data.allocationRequest.Add(new AllocationRequest { curDate = DateTime.Now.ToString("dd-MMM-yyyy"), segment = segment, cmCode = "90011", tmCode = "90011", cpCode = "CP01", cliCode = client, accType = "C", amt = amt, action = "U", Amount = amount, rowId = "AAAA1" });
            fund.GetUpload(data);
            return messages;
        }

        /// <summary>Logs in to the ORBIS stand-in as the screen does and sends one allocation as loadrecords_orbis builds it.</summary>
        static void SendOrbis(string client, double amount, double Amount)
        {
            // This variant has its own login call and request types. Its request id is built the
            // same way as in Send.
            var fund = new FundAllocation("90001", "ORBISAPI01", "", Services.Url + "orbis/", "N", "1.0", "ORBIS", "1", "Orbis#Alloc2026");
            fund.GetLoginORBIS();
            Assert.True(fund.IsLogin);
            var data = new RequestFund_orbis { requestType = "U", reqid = "90001" + Guid.NewGuid().ToString("N").Substring(0, 15), memberCode = "90001" };
            data.allocationRequest.Add(new Allocationrequest { segment = "CM", TMCode = "90001", CPCode = "CP01", cliCode = client, accountType = "C", amount = amount, action = "U", Amount = Amount, rowId = "AAAA1" });
            fund.GetUpload_orbis(data);
        }

        /// <summary>
        /// Keeps only this client's lines: its limit lines contain "client=CODE " and its confirm
        /// line contains " confirm CODE~". The trailing space and tilde stop one code from matching
        /// a longer one. The first 20 characters of each line are dropped and TrimEnd removes any
        /// carriage return, so assertions compare from the sink name on.
        /// </summary>
        static string[] Journal(string client) =>
            Services.JournalText().Split('\n').Where(l => l.Contains("client=" + client + " ") || l.Contains(" confirm " + client + "~")).Select(l => l.Substring(20).TrimEnd()).ToArray();

        /// <summary>
        /// Returns "L" followed by 7 upper-case hex digits, for example L3F9A0C1, new on each call.
        /// </summary>
        static string Client() => "L" + Guid.NewGuid().ToString("N").Substring(0, 7).ToUpper();

        [Fact]
        public void AcceptedAllocationReachesSymphonyOdinSaralAndDion()
        {
            Configure(sinks: Sinks);
            string client = Client();
            var messages = Send(client, "CM", 2500, 2500);
            string[] lines = Journal(client);
            // Expects one limit line per sink plus one confirm line. If the count differs, the
            // collected messages are shown.
            Assert.True(lines.Length == 5, string.Join("\n", messages));
            Assert.StartsWith("symphony limit client=" + client + " payin=2500 ", lines[0]);
            Assert.Equal("symphony confirm " + client + "~2500~Success", lines[1]);
            Assert.StartsWith("odin limit client=" + client + " amount=2500 product=1 ", lines[2]);
            Assert.Equal("saral deposit client=" + client + " ops=159 amount=2500 collateral=0 flag=1", lines[3]);
            Assert.StartsWith("dion payin client=" + client + " amount=2500 segment=Equity ", lines[4]);
        }

        [Fact]
        public void OrbisPushesItsAmountToEverySystemAndNothingWhenItIsZero()
        {
            Configure(sinks: Sinks);
            string none = Client(), all = Client();
            // Both clients have the same amt, and only Amount decides. With 0 nothing is pushed;
            // with 800, that amount reaches all four sinks in place of 600.
            SendOrbis(none, 600, 0);
            SendOrbis(all, 600, 800);
            Assert.Empty(Journal(none));
            string[] lines = Journal(all);
            Assert.Equal(5, lines.Length);
            Assert.StartsWith("symphony limit client=" + all + " payin=800 ", lines[0]);
            // lines[1] is the confirm line and is not checked here.
            Assert.StartsWith("odin limit client=" + all + " amount=800 ", lines[2]);
            Assert.StartsWith("saral deposit client=" + all + " ops=159 amount=800 ", lines[3]);
            Assert.StartsWith("dion payin client=" + all + " amount=800 ", lines[4]);
        }

        [Fact]
        public void OdinProductFollowsTheSegmentWhenProductIsN()
        {
            Configure(sinks: "ODIN");
            string fo = Client(), cd = Client();
            Send(fo, "FO", 700, 700);
            Send(cd, "CD", 300, 300);
            // Only the ODIN key is on, so each client has exactly one journal line, which Single
            // requires.
            Assert.Contains(" product=3 ", Journal(fo).Single());
            Assert.Contains(" product=10 ", Journal(cd).Single());
        }

        [Fact]
        public void Accountid13151HoldsBackAnAllocationWhoseAmtIsNotPositive()
        {
            Configure(sinks: "SYMPHONY");
            // Set after Configure, because Point writes ACCOUNTID as "N".
            Dal.AddAppSettings("ACCOUNTID", "13151");
            string held = Client(), sent = Client();
            // amt 0 with a positive Amount is held back, while amt 1000 goes through.
            Send(held, "CM", 0, 1000);
            Send(sent, "CM", 1000, 1000);
            Assert.Empty(Journal(held));
            Assert.StartsWith("symphony limit client=" + sent + " payin=1000 ", Journal(sent)[0]);
        }

        [Fact]
        public void WrongOdinPasswordSendsNoLimit()
        {
            // Passes the password positionally, with only ODIN turned on.
            Configure("wrong", "ODIN");
            string client = Client();
            var messages = Send(client, "CM", 900, 900);
            // The refusal comes back as a message. The next two checks confirm nothing further was
            // sent for this client.
            Assert.Contains(messages, m => m.Contains("66=Invalid user id or password"));
            Assert.DoesNotContain(messages, m => m.Contains("|64=303|"));
            Assert.Empty(Journal(client));
        }
    }
}
