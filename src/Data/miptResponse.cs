/*
 * Shapes a JSON response with a status, a message code, and an array of InquiryResponse entries
 * under data.inquiryResponse.
 */
namespace Reports.Data
{
    public class ResponseData
    {
        public string status { get; set; }

        public Messages messages { get; set; }

        public resData data { get; set; }

        public ResponseData()
        {


        }
    }

    public class Messages
    {
        public string code { get; set; }
    }

    public class resData
    {
        public InquiryResponse[] inquiryResponse { get; set; }
    }



}
