/*
 * Holds two string properties, rectype and vsql, with no logic.
 */
namespace Reports.Data
{
    public class sqlrecord
    {
        public string rectype { get; set; }

        public string vsql { get; set; }
    }
}
