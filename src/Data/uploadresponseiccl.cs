/*
 * Shapes the ICCL upload reply, with the same field names as RequestFund_ICCL plus reqStatus,
 * errCode and errMsg.
 */
namespace Reports.Data
{
    public class uploadresponseiccl
    {
        public string uniqueRefId { get; set; }

        public int totalRecordsCnt { get; set; }

        public double totalAmnt { get; set; }

        public string reqStatus { get; set; }

        public string errCode { get; set; }

        public string errMsg { get; set; }

        public string data { get; set; }
    }
}
