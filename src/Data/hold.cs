using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Reports.InsData;

namespace Reports.Data
{
    /// <summary>
    /// What the Upload Data screen shares between holding, LoginRequest and the loaders: the
    /// logged-in station, its key and API version, and the holding statements read from the last
    /// file (weekly, daily, MCX weekly).
    /// </summary>
    public static class hold
    {
        public static string Version;
        public static string Exchg;
        public static string key;
        public static Dictionary<string, Memberdata_batch> hsWeekly;
        public static Dictionary<string, Memberdata_batch_daily> hsDaily;
        public static Dictionary<string, Memberdata_batchmcx> hsMcx;

        /// <summary>
        /// The login password's encryption, one rule for all three exchanges: AES-256 in CBC mode
        /// with PKCS7 padding, key = SHA-256 of the UTF-8 bytes of the station's key text
        /// (WEEKLYPARA.encryptkey), IV = 16 zero bytes, output = Base64 of the ciphertext. Only the
        /// argument order differs: AES256Encrypt(text, key) for BSE, Encrypt_AES256(text, key) for
        /// MCX and Encrypt(key, text) for NSE.
        /// </summary>
        public static class AesOperation
        {
            public static string AES256Encrypt(string text, string key)
            {
                return Encrypt(key, text);
            }

            public static string Encrypt_AES256(string text, string key)
            {
                return Encrypt(key, text);
            }

            public static string Encrypt(string key, string text)
            {
                using (var aes = Aes.Create())
                using (var sha = SHA256.Create())
                {
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;
                    aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
                    aes.IV = new byte[16];
                    using (var enc = aes.CreateEncryptor())
                    {
                        var bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
                        return Convert.ToBase64String(enc.TransformFinalBlock(bytes, 0, bytes.Length));
                    }
                }
            }
        }
    }
}
