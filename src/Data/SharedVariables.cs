/*
 * Gathers static helpers and shared state: a Triple DES string cipher keyed from sSecKey, a line
 * counter, gzip compression, date codes from second counts since 1 January 1980, a character
 * checksum, and HTTP posting. SendRequest passes its input through GetEncrypt and, on any failure,
 * retries once through SendRequestip. The public static batch fields and gmsgid start null. The
 * other classes hold data: a parser for comma-separated records and four int-keyed batch
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace Reports.Data
{
    public class variables
    {

        /// <summary>
        /// Encrypt and Decrypt hash the UTF-8 bytes of this string with MD5 into a 16-byte key, so
        /// both sides need the same string.
        /// </summary>
        public static string sSecKey = "YOUR_SECRET_KEY";
        /// <summary>
        /// Encrypts UTF-8 text with Triple DES (ECB, PKCS7) and returns Base64. ECB uses no IV, so
        /// equal input always gives equal output. A 1-byte string pads to one 8-byte block, which
        /// encodes to 12 Base64 characters.
        /// </summary>
        public static string Encrypt(string toEncrypt)
        {



            //plaintext
            byte[] myData = Encoding.UTF8.GetBytes(toEncrypt);

            byte[] Key;
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            Key = md5.ComputeHash(Encoding.UTF8.GetBytes(sSecKey));

            md5.Clear();

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider
            {
                Key = Key,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7,
            };

            byte[] toEncryptBytes = tdes.CreateEncryptor().TransformFinalBlock(myData, 0, myData.Length);
            tdes.Clear();

            return Convert.ToBase64String(toEncryptBytes, 0, toEncryptBytes.Length);
        }
      

        /// <summary>
        /// Reverses Encrypt with the same derived key, and an empty string returns empty.
        /// Non-Base64 input throws FormatException, and ciphertext made with another key normally
        /// fails the padding check with CryptographicException.
        /// </summary>
        public static string Decrypt(string cipherString)
        {
            if (cipherString == "")
            {
                return "";
            }
            byte[] key;
            byte[] buff = Convert.FromBase64String(cipherString);

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            key = md5.ComputeHash(Encoding.UTF8.GetBytes(sSecKey));
            md5.Clear();

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider
            {
                Key = key,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7,
            };

            byte[] data = tdes.CreateDecryptor().TransformFinalBlock(buff, 0, buff.Length);
            tdes.Clear();

            return (Encoding.UTF8.GetString(data));


        }
        /// <summary>
        /// This and GetDecrypt return their input unchanged, so SendRequest posts and returns plain
        /// text.
        /// </summary>
        public static string GetEncrypt(string instr)
        {
            return instr;
        }
        public static string GetDecrypt(string instr)
        {
            return  instr;
        }
        /// <summary>
        /// Returns "count~field": the number of lines and the first comma field of the last line.
        /// Lines "a,1" and "b,2" give "2~b", and an empty file gives "0~0".
        /// </summary>
        public  static string CountrecordInFile(string f)
        {
            long c = 0;
            string d = "0";
            using (StreamReader sr = new StreamReader(f))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    d = line.Split(',')[0];
                    c++;
                }
            }


            return c.ToString() + "~" + d;
        }
        /// <summary>
        /// Posts to the first endpoint and returns the status-description text after the first
        /// "&amp;&amp;&amp;". Any exception, including a description without the separator,
        /// triggers one call to SendRequestip before the exception is logged.
        /// </summary>
        public static string SendRequest(string ReqString)
        {
            var SResult = string.Empty;
            try
            {
                var http = (HttpWebRequest)WebRequest.Create("http://reports-gateway.example:8089");
                http.Method = "POST";
                http.ContentType = "application/x-www-form-urlencoded";
                http.Accept = "Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
                var postParams = GetEncrypt(ReqString);
                using (var swJSONPayload = new StreamWriter(http.GetRequestStream(), Encoding.ASCII))
                {
                    swJSONPayload.Write(postParams);
                }

                using (var httpResponse = (HttpWebResponse)http.GetResponse())
                    SResult = httpResponse.StatusDescription.Split(new string[] { "&&&" }, StringSplitOptions.None)[1];




            }
            catch (Exception ex)
            {
                SResult = SendRequestip(ReqString);
                global::Reports.Logs.LogWriter.WriteLog(ex);
            }
            return GetDecrypt(SResult);
        }
        /// <summary>
        /// Sends the same request to the second endpoint with no further fallback. On failure it
        /// logs, shows a dialog and returns an empty string.
        /// </summary>
        public static string SendRequestip(string ReqString)
        {
            var SResult = string.Empty;
            try
            {
                var http = (HttpWebRequest)WebRequest.Create("http://203.0.113.10:8089");
                http.Method = "POST";
                http.ContentType = "application/x-www-form-urlencoded";
                http.Accept = "Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
                var postParams = GetEncrypt(ReqString);
                using (var swJSONPayload = new StreamWriter(http.GetRequestStream(), Encoding.ASCII))
                {
                    swJSONPayload.Write(postParams);
                }

                using (var httpResponse = (HttpWebResponse)http.GetResponse())
                    SResult = httpResponse.StatusDescription.Split(new string[] { "&&&" }, StringSplitOptions.None)[1];




            }
            catch (Exception ex)
            {

                global::Reports.Logs.LogWriter.WriteLog(ex);
                MessageBox.Show("Connectivity issue pls check your internet connection");
            }
            return SResult;
        }
        public static byte[] Zip(string inputStr)
        {
            var outputBytes = Encoding.UTF8.GetBytes(inputStr);
            byte[] gZipBuffer;

            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    // The GZipStream is disposed before ToArray so its final block and trailer are
                    // flushed into the buffer. ToArray still works after the memory stream is
                    // closed.
                    using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Compress))
                        gZipStream.Write(outputBytes, 0, outputBytes.Length);

                    gZipBuffer = memoryStream.ToArray();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return gZipBuffer;
        }

        /// <summary>
        /// Reads jiff as seconds after midnight on 1 January 1980, parsed as a double in the
        /// current culture. For example, "86400" gives 2 January 1980.
        /// </summary>
        public static string jiffy(string jiff, string format)
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            DateTime date = DateTime.ParseExact("01-01-1980", "dd-MM-yyyy", culture);
            date = date.AddSeconds(Convert.ToDouble(jiff));
            return date.ToString(format);


        }
        /// <summary>
        /// Decodes the date as in jiffy. With at least 7 days left in the month, the code is yy,
        /// one month character and dd: October to December use O, N and D so the month stays one
        /// character. So 15 March 2024 gives "24315" and 5 October 2024 gives "24O05". Otherwise
        /// the code is yy plus the upper-cased month abbreviation of the current culture, so 28
        /// March 2024 gives "24MAR" in English.
        /// </summary>
        public static string weekly(string jiff)
        {
            string done = string.Empty;
            CultureInfo culture = CultureInfo.InvariantCulture;
            DateTime date = DateTime.ParseExact("01-01-1980", "dd-MM-yyyy", culture);
            date = date.AddSeconds(Convert.ToDouble(jiff));
            if (DateTime.DaysInMonth(date.Year, date.Month) - date.Day >= 7)
            {
                if (date.Month == 10)
                {
                    done = date.ToString("yy") + "O" + date.ToString("dd");
                }
                else if (date.Month == 11)
                {
                    done = date.ToString("yy") + "N" + date.ToString("dd");
                }
                else if (date.Month == 12)
                {
                    done = date.ToString("yy") + "D" + date.ToString("dd");
                }
                else
                {
                    done = date.ToString("yyMdd");
                }


            }
            else
            {
                done = date.ToString("yyMMM").ToUpper();
            }

            return done;
        }
        /// <summary>
        /// Adds the char codes of the first bufLen characters and formats the sum modulo 256 as
        /// three digits: "AB" is 65+66=131, giving "131", and "\n" gives "010". A uint overflow
        /// wraps modulo 2^32, which is a multiple of 256, so the result is unaffected. A bufLen
        /// beyond the array throws, and the method returns "ERROR".
        /// </summary>
        public static string GenerateCheckSum(char[] buf, long bufLen)
        {
            try
            {
                long Index = 0;
                uint Sum = 0;

                while (Index < bufLen)
                    Sum += (uint)buf[Index++];
                Sum %= 256;
                return Sum.ToString("d3");
            }
            catch (Exception ex) { }
            return "ERROR";
        }
        public static Data_batch db = null;
        public static Data_batch_Globe dbGlobe = null;
        public static Data_batch_ICCL dbIccl = null;
        public static Data_batch_ORBIS dbOrbis = null;
        public static Dictionary<string, Responsemgid> gmsgid = null;
        /// <summary>
        /// Works like jiffy, but the value counts 1/65536 of a second. So "131072" gives 00:00:02
        /// on 1 January 1980, and "32768" adds half a second.
        /// </summary>
        public static string tradeTime(string jiff, string format)
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            DateTime date = DateTime.ParseExact("01-01-1980", "dd-MM-yyyy", culture);
            return date.AddSeconds(Convert.ToDouble(jiff) / 65536d).ToString(format);


        }

    }
    public class Responsemgid
    {

        private ResponseData _res;
        private string _MsgId;
        private string _client;
        private string _Segment;
        private double _Amount;
        private string _product;
        private string _Response;

        /// <summary>
        /// Splits on commas and trims each field. " M1, C9 ,EQ,250.5,P" yields MsgId "M1", client
        /// "C9" and Amount 250.5. Fewer than five fields throws IndexOutOfRangeException, and a
        /// non-numeric amount throws FormatException. Res and Response stay unset.
        /// </summary>
        public Responsemgid(string record)
        {
            string[] str = record.Split(',');
            _MsgId = str[0].Trim();
            _client = str[1].Trim();
            _Segment = str[2].Trim();
            _Amount = Convert.ToDouble(str[3].Trim());
            _product = str[4].Trim();
        }
        public Responsemgid()
        {
        }
        public ResponseData Res
        {
            get { return _res; }
            set { _res = value; }
        }
        public string client
        {
            get { return _client; }
            set { _client = value; }
        }
        public string Response
        {
            get { return _Response; }
            set { _Response = value; }
        }
        public double Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }
        public string Segment
        {
            get { return _Segment; }
            set { _Segment = value; }
        }
        public string MsgId
        {
            get { return _MsgId; }
            set { _MsgId = value; }
        }
        public string product
        {
            get { return _product; }
            set { _product = value; }
        }
    }
    /// <summary>
    /// HN starts empty, so entries can be added without a null check. LHN copies the values into a
    /// new list on each read and is left out of Newtonsoft JSON. The three classes below have the
    /// same shape.
    /// </summary>
    public class Data_batch
    {

        public Data_batch()
        {
            HN = new Dictionary<int, RequestFund>();
        }

        public Dictionary<int, RequestFund> HN { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public List<RequestFund> LHN => HN.Values.ToList();
    }

    public class Data_batch_Globe
    {

        public Data_batch_Globe()
        {
            HN = new Dictionary<int, RequestFund_Globe>();
        }

        public Dictionary<int, RequestFund_Globe> HN { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public List<RequestFund_Globe> LHN => HN.Values.ToList();
    }
    public class Data_batch_ICCL
    {

        public Data_batch_ICCL()
        {
            HN = new Dictionary<int, RequestFund_ICCL>();
        }

        public Dictionary<int, RequestFund_ICCL> HN { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public List<RequestFund_ICCL> LHN => HN.Values.ToList();
    }
    public class Data_batch_ORBIS
    {

        public Data_batch_ORBIS()
        {
            HN = new Dictionary<int, RequestFund_orbis>();
        }

        public Dictionary<int, RequestFund_orbis> HN { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public List<RequestFund_orbis> LHN => HN.Values.ToList();
    }
}
