/*
 * Builds endpoint addresses from a selector string and the Exchange value, turns values read from
 * parsed replies into text, and maps result codes to descriptions. The address choice depends on
 * Exchange, and for some selectors on hold.Version.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json;
using OfficeOpenXml;

namespace Reports.Data
{
    public partial class holding
    {
        /// <summary>
        /// Selectors "1" to "3" append hold.Version only when Exchange is "N", while "4" and "5"
        /// append "Daily" only when Exchange is "M". Matching is exact and case-sensitive, so any
        /// other selector, null included, falls through to an empty string. For example, "2" with
        /// Exchange "N" returns _cashncashurl followed by hold.Version.
        /// </summary>
        public string Geturl(string url)
        {
            if (url == "1")
            {
                if (Exchange == "N")
                {
                    return _holdingurl + hold.Version;
                }
                else
                {
                    return _holdingurl;
                }
            }
            else if (url == "2")
            {
                if (Exchange == "N")
                {
                    return _cashncashurl + hold.Version;
                }
                else
                {
                    return _cashncashurl;
                }
            }
            else if (url == "3")
            {
                if (Exchange == "N")
                {
                    return _eodbankurl + hold.Version;
                }
                else
                {
                    return _eodbankurl;
                }
            }
            else if (url == "4")
            {
                if (Exchange == "M")
                {
                    return _holdingurl + "Daily";
                }
                else
                {
                    return _holdingurl;
                }
            }
            else if (url == "5")
            {
                if (Exchange == "M")
                {
                    return _eodbankurl + "Daily";
                }
                else
                {
                    return _eodbankurl;
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// The text of a value read from a parsed reply; a missing value gives an empty string.
        /// </summary>
        public string GetString(object value)
        {
            // The null check must come first, because calling ToString on null would throw.
            if (value == null)
                return string.Empty;
            return value.ToString();
        }

        /// <summary>
        /// Describes an inspection API result code.
        /// </summary>
        public string GetErrorDiscription(string code)
        {
            // Only "601" has a description. A null code also reaches the default branch and yields
            // "Unknown code " with nothing after it.
            switch (code)
            {
                case "601":
                    return "Success";
                default:
                    return "Unknown code " + code;
            }
        }
    }
}
