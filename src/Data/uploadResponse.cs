/*
 * Shapes an upload reply. The constructor creates data, so data.response can be read without a
 * null check unless the JSON sets data to null.
 */
namespace Reports.Data
{
    public class uploadResponse
    {
        public uploadResponse()
        {
            data = new rdata();
        }

        public string status { get; set; }

        public string messagesCode { get; set; }

        public string messages { get; set; }

        public rdata data { get; set; }
    }

    public class rdata
    {
        public string response { get; set; }
    }

}
