/*
 * Data shapes for the Globe API: a login whose Authorization value is the Base64 form of the
 * stored text, its response, and a fund request that wraps the shared AData list. The request
 * reads COMPANYTYPE, and CLRTYPE by default, from application settings each time they are read.
 */
using System;
using System.Configuration;
using System.Text;

namespace Reports.Data
{
    public class GlobeLogin
    {
        private string _Authorization;

        public GlobeLogin(string password)
        {
            _Authorization = password;
        }

        public string Authorization
        {
            get
            {
                // Encoding happens on every read, so after setting Authorization to abc the getter
                // returns YWJj, not abc.
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(_Authorization));
            }

            set
            {
                _Authorization = value;
            }
        }
    }

    public class Globeloingresponse
    {
        public string Status { get; set; }
        public string AccessToken { get; set; }
        public string Expires { get; set; }
        public string Message { get; set; }
    }

    public class RequestFund_Globe
    {
        private string _clrtype;
        public RequestFund_Globe()
        {
            this.data = new AData();
        }
        public string AccessToken { get; set; }

        public string companytype
        {
            get
            {
                return System.Configuration.ConfigurationManager.AppSettings["COMPANYTYPE"];
            }
        }

        public string clrtype
        {
            get
            {


                // A null or empty stored value falls back to the CLRTYPE setting; any other value
                // set here takes precedence.
                if (_clrtype == null || _clrtype == string.Empty)
                {
                    return System.Configuration.ConfigurationManager.AppSettings["CLRTYPE"];
                }
                else
                {
                    return _clrtype;
                }
            }
            set
            {
                _clrtype = value;
            }
        }


        public string dataFormat
        {
            get
            {
                return "JSON";
            }
        }


        public string dataTotalCount
        {
            get
            {
                // Counts allocationRequest at read time and returns it as a string, so three
                // entries give "3". A null data or list throws here, including during
                // serialization.
                return data.allocationRequest.Count.ToString();
            }
        }



        public AData data { get; set; }

    }
}
