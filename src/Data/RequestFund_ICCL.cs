/*
 * Builds an ICCL fund request from a list of DataRec records. The record count, the amount total
 * and a single caret-joined data string are all derived from that list when read. Only these
 * derived values, ver and uniqueRefId are serialized.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace Reports.Data
{
    public class RequestFund_ICCL
    {
        List<DataRec> _dlist;

        public RequestFund_ICCL()
        {
            _dlist = new List<DataRec>();
        }

        public string ver { get; set; }

        public string uniqueRefId { get; set; }

        public int totalRecordsCnt
        {
            get
            {
                return _dlist.Count;
            }
        }

        public double totalAmnt
        {
            get
            {
                // Sums amt over dlist; an empty list gives 0.
                return dlist.Sum(x => x.amt);
            }
        }

        public string data
        {
            get
            {
                string alldata = string.Empty;

                // Joins each rec with '^', so A, B, C gives A^B^C and an empty list gives an empty
                // string. An empty first rec leaves no leading separator before the next one.
                foreach (DataRec rs in dlist)
                {
                    if (alldata == string.Empty)
                    {
                        alldata = rs.rec;
                    }
                    else
                    {
                        alldata = alldata + "^" + rs.rec;
                    }
                }

                return alldata;
            }
        }

        /// <summary>
        /// Kept out of the JSON so the records travel only inside data.
        /// </summary>
        [JsonIgnore]
        public List<DataRec> dlist
        {
            get
            {
                return _dlist;
            }
            set
            {
                _dlist = value;
            }
        }


    }
}
