/*
 * Holds four settable string properties, with no logic or checks on them.
 */
namespace Reports.Reports
{
    public class changecode
    {
        public string codechange { get; set; }
        public string ddate { get; set; }

        public string rowid { get; set; }
        public string code{ get; set; }
    }
}
