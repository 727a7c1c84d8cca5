using System.Collections.Generic;

namespace Reports.InsData
{
    /// <summary>One batch of MCX weekly holding statements, keyed by batch number (hold.hsMcx).</summary>
    public class Memberdata_batchmcx
    {
        public Memberdata_batchmcx()
        {
            HN = new Dictionary<int, Memberdatamcx>();
        }

        public int batch { get; set; }
        public Dictionary<int, Memberdatamcx> HN { get; set; }
    }

    /// <summary>An MCX weekly holding statement of one member for one week day.</summary>
    public class Memberdatamcx
    {
        public Memberdatamcx()
        {
            holdingData = new List<Holdingdatamcx>();
        }

        public string memberPan { get; set; }
        public string lastWeekDay { get; set; }
        public string weekDay { get; set; }
        public List<Holdingdatamcx> holdingData { get; set; }
    }

    /// <summary>An MCX holding row; the quantities are sent as the file's text.</summary>
    public class Holdingdatamcx
    {
        public string recId { get; set; }
        public string dmat { get; set; }
        public string accountType { get; set; }
        public string ucc { get; set; }
        public string clientName { get; set; }
        public string pan { get; set; }
        public string isin { get; set; }
        public string securityType { get; set; }
        public string nameOfSecOrCommodity { get; set; }
        public string unitType { get; set; }
        public string totalPldgQty { get; set; }
        public string freeBalQty { get; set; }
        public string totalQty { get; set; }
        public string action { get; set; }
    }
}
