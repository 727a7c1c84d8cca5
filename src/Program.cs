using System;
using System.Configuration;
using System.Windows.Forms;
using Reports.Data;
using Reports.Reports;

namespace Reports
{
    /// <summary>
    /// The start: Reports.exe SCREEN "DATABASE^PASSWORD", SCREEN one of UPLOAD (also when no
    /// screen is given), ALLOCATION, GST, FTP or CLIENTHELP.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string screen = args.Length > 0 && !args[0].Contains("^") ? args[0].ToUpper() : "UPLOAD";
            string param = args.Length > 0 && args[args.Length - 1].Contains("^") ? args[args.Length - 1] : string.Empty;
            switch (screen)
            {
                case "ALLOCATION":
                    Application.Run(new frmAllocation(param));
                    break;
                case "GST":
                    Application.Run(new frmGstExport(param));
                    break;
                case "FTP":
                    Application.Run(new frmFtp());
                    break;
                case "CLIENTHELP":
                    // The look-up is a dialog of other screens: the start gives it the database the
                    // way they do and prints the chosen client's code.
                    string[] parts = param.Split('^');
                    Variables.Database = parts[0];
                    Variables.Password = parts[1];
                    Variables.dbip = ConfigurationManager.AppSettings["DBIP"];
                    Variables.port = ConfigurationManager.AppSettings["PORT"];
                    Application.Run(new frmClienthelp());
                    Console.WriteLine(Dal.Clientcode);
                    break;
                default:
                    Application.Run(new frmUploadFiles(param));
                    break;
            }
        }
    }
}
