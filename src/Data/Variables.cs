/*
 * Holds the static connection settings that Dal copies on every connection; only Userid has a
 * default.
 */
namespace Reports.Data
{
    public class Variables
    {
        public static string Database;
        public static string Password;
        public static string Userid = "SYSADM";
        public static string dbip;
        public static string port;

    }
}
