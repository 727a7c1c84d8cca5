/*
 * Holds an ICCL login token and a fund request whose data object and allocation list are created
 * up front.
 */
using System.Collections.Generic;

namespace Reports.Data
{
    public class Loginiccl
    {
        public string Token { get; set; }
    }

    public class RequestFund
    {
        public RequestFund()
        {
            this.data = new AData();
        }

        public string version { get; set; }

        public AData data { get; set; }
    }

    public class AData
    {
        public AData()
        {
            // Created here so callers, including RequestFund_Globe.dataTotalCount, can use the
            // list without a null check.
            this.allocationRequest = new List<AllocationRequest>();
        }

        public string msgId { get; set; }

        public string requestType { get; set; }

        public List<AllocationRequest> allocationRequest { get; set; }
    }
}
