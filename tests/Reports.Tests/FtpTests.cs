/*
 * Checks the extranet file list of frmFtp against local services. PickCM writes the extranet
 * settings, shows the form, sets the type and checks the CM radio button. It returns only the text
 * appended to the day's log file while the form was open, and the tests look in that text for the
 * listing or the login error.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Reports.Data;
using Reports.Reports;
using Xunit;

namespace Reports.Tests
{
    /// <summary>The extranet file list (frmFtp) against the extranet stand-in.</summary>
    public class FtpTests
    {
        // Opens frmFtp as the start does, with the settings pointing at the stand-in, picks the
        // type and then the CM segment, and returns what the program logged meanwhile.
        static string PickCM(string type, string password)
        {
            Services.Start();
            Dal.AddAppSettings("NSEEXAPI", "M9001,EXUSER," + password + "," + Services.Url + "nse/extranet/login");
            // $TYPE$ is replaced with the chosen type, as the asserted
            // "common/list?segment=CM&folderPath=/" shows.
            Dal.AddAppSettings("CURL", Services.Url + "nse/extranet/$TYPE$/list?");
            Dal.AddAppSettings("DURL", Services.Url + "nse/extranet/$TYPE$/download?");
            string log = Path.Combine(Path.GetDirectoryName(typeof(frmFtp).Assembly.Location), "Log_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
            // The log's length before the run is recorded, so that only the text written during
            // this run is returned.
            long before = File.Exists(log) ? new FileInfo(log).Length : 0;
            using (var form = new frmFtp())
            {
                form.Show();
                Control(form, "cmbtype").Text = type;
                ((RadioButton)Control(form, "rbCM")).Checked = true;
            }
            byte[] bytes = File.Exists(log) ? File.ReadAllBytes(log) : new byte[0];
            return Encoding.UTF8.GetString(bytes, (int)before, bytes.Length - (int)before);
        }

        static Control Control(Form form, string name) =>
            (Control)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        [Fact]
        public void CmListsTheRootFolderOfTheChosenType()
        {
            string common = PickCM("common", "Extr@123");
            Assert.Contains("common/list?segment=CM&folderPath=/", common);
            Assert.Contains("\"Bhavcopy_09012026.csv\"", common);
            Assert.Contains("\"Reports\"", common);
            // The common listing must not contain member files, and the member listing must not
            // contain common ones.
            Assert.DoesNotContain("Obligation_M9001", common);

            string member = PickCM("member", "Extr@123");
            Assert.Contains("\"Obligation_M9001_09012026.csv\"", member);
            Assert.Contains("\"Trades\"", member);
            Assert.DoesNotContain("Bhavcopy", member);
        }

        [Fact]
        public void WrongPasswordGivesNoListing()
        {
            string log = PickCM("common", "wrong");
            Assert.Contains("Extranet login M9001 Error", log);
            Assert.Contains("Invalid or expired token", log);
            Assert.DoesNotContain("Bhavcopy", log);
        }
    }
}
