using System.Collections.Generic;
using Reports.Data;

namespace Reports.InsData
{
    /// <summary>One batch of daily holding statements, keyed by batch number (hold.hsDaily).</summary>
    public class Memberdata_batch_daily
    {
        public Memberdata_batch_daily()
        {
            HN = new Dictionary<int, Memberdatadaily>();
        }

        public int batch { get; set; }
        public Dictionary<int, Memberdatadaily> HN { get; set; }
    }

    /// <summary>A daily holding statement of one member for one date.</summary>
    public class Memberdatadaily
    {
        public Memberdatadaily()
        {
            holdingData = new List<Holdingdata>();
        }

        public string memberPan { get; set; }
        public string filePeriodDate { get; set; }
        public string date { get; set; }
        public List<Holdingdata> holdingData { get; set; }
    }
}
