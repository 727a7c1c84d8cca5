/*
 * Request body for an NSE inquiry: a version, plus a data object holding the message id and a
 * fixed JSON format.
 */
namespace Reports.Data
{
    public class inquiry_nse
    {
        private string _ver;
        private inq_nse_data _data;

        public inquiry_nse(string ver,string msg)
        {
            _ver = ver;
            // A new object starts with data already created and msgId set from the constructor
            // argument.
            _data = new inq_nse_data();
            _data.msgId = msg;
        }

        public string version
        {
            get
            {
                return _ver;
            }
            set
            {
                _ver = value;
            }
        }

        public inq_nse_data data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }

    }

    public class inq_nse_data
    {
        private string _msg;
        public string msgId
        {
            get
            {
                return _msg;
            }
            set
            {
                _msg = value;
            }
        }

        /// <summary>
        /// Read-only and always JSON. Newtonsoft writes it when serializing and skips it when
        /// reading.
        /// </summary>
        public string  dataFormat
        {
            get
            {
                return "JSON";
            }
        }
    }
}
