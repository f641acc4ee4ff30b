// Stand-in for the VAT-number check service the base framework calls (CALLAZA.Base.VatService): a
// local register instead of the remote service. The register is a UTF-8 text file, one registered
// VAT number a line:
//     country;vatnumber;name;address
// e.g. "SK;2020123456;Example s.r.o.;Main 1, Bratislava". Empty lines and lines starting with '#'
// are skipped. Country and number are compared without case, spaces, dots and dashes; a number
// written with its country prefix ("SK2020123456") matches too. The file is named by
// CALLAZA_VatService.CALLAZA_p_RegisterPath (the host sets it), else by the environment variable
// CALLAZA_VAT_REGISTER.
// m_CheckVatService answers true for a registered number; false with an empty message for a number
// that is not registered; false with a message when the register cannot be read (the check could
// not be made).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CALLAZA.Base.VatService
{
    /// <summary>
    /// One entry of the register.
    /// </summary>
    public class CALLAZA_VatEntry
    {
        public string CALLAZA_p_Country { get; set; }
        public string CALLAZA_p_VatNumber { get; set; }
        public string CALLAZA_p_Name { get; set; }
        public string CALLAZA_p_Address { get; set; }
    }

    public class CALLAZA_VatService
    {
        private static readonly object callaza_i_oLock = new object();
        private static string callaza_i_sRegisterPath = null;
        private static string callaza_i_sLoadedPath = null;
        private static DateTime callaza_i_dtLoadedWrite = DateTime.MinValue;
        private static Dictionary<string, CALLAZA_VatEntry> callaza_i_dictRegister = null;

        private CALLAZA_VatEntry callaza_i_clsLastEntry = null;

        public CALLAZA_VatService()
        {
        }

        /// <summary>
        /// Path of the register file (set by the host); when empty, the environment variable
        /// CALLAZA_VAT_REGISTER is used.
        /// </summary>
        public static string CALLAZA_p_RegisterPath
        {
            get
            {
                if (!string.IsNullOrEmpty(callaza_i_sRegisterPath)) return callaza_i_sRegisterPath;
                return Environment.GetEnvironmentVariable("CALLAZA_VAT_REGISTER") ?? "";
            }
            set { callaza_i_sRegisterPath = value; }
        }

        /// <summary>
        /// Checks a VAT number (country code, number without the country code). True when it is
        /// registered; false with "" when it is not; false with a message when the register cannot
        /// be read.
        /// </summary>
        public bool m_CheckVatService(string callaza_a_sCountryCode, string callaza_a_sVatNumber, out string callaza_a_sErrMsg)
        {
            callaza_a_sErrMsg = "";
            callaza_i_clsLastEntry = null;
            Dictionary<string, CALLAZA_VatEntry> callaza_l_dict;
            try
            {
                callaza_l_dict = CALLAZA_m_Register();
            }
            catch (Exception ex)
            {
                callaza_a_sErrMsg = ex.Message;
                return false;
            }

            string callaza_l_sCountry = CALLAZA_m_Normalize(callaza_a_sCountryCode);
            string callaza_l_sNumber = CALLAZA_m_Normalize(callaza_a_sVatNumber);
            if (callaza_l_sCountry == "" || callaza_l_sNumber == "")
            {
                return false;
            }
            if (callaza_l_sNumber.StartsWith(callaza_l_sCountry) && callaza_l_sNumber.Length > callaza_l_sCountry.Length
                && !callaza_l_dict.ContainsKey(callaza_l_sCountry + ";" + callaza_l_sNumber))
            {
                callaza_l_sNumber = callaza_l_sNumber.Substring(callaza_l_sCountry.Length);
            }
            CALLAZA_VatEntry callaza_l_entry;
            if (callaza_l_dict.TryGetValue(callaza_l_sCountry + ";" + callaza_l_sNumber, out callaza_l_entry))
            {
                callaza_i_clsLastEntry = callaza_l_entry;
                return true;
            }
            return false;
        }

        private static string CALLAZA_m_Normalize(string callaza_a_s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char ch in (callaza_a_s ?? ""))
            {
                if (char.IsWhiteSpace(ch) || ch == '.' || ch == '-' || ch == '/') continue;
                sb.Append(char.ToUpperInvariant(ch));
            }
            return sb.ToString();
        }

        /// <summary>
        /// The register read from its file (again when the file changed).
        /// </summary>
        private static Dictionary<string, CALLAZA_VatEntry> CALLAZA_m_Register()
        {
            string callaza_l_sPath = CALLAZA_p_RegisterPath;
            if (string.IsNullOrEmpty(callaza_l_sPath))
            {
                throw new InvalidOperationException("VAT register: no register file is set");
            }
            if (!File.Exists(callaza_l_sPath))
            {
                throw new FileNotFoundException("VAT register: file not found: " + callaza_l_sPath);
            }
            lock (callaza_i_oLock)
            {
                DateTime callaza_l_dtWrite = File.GetLastWriteTimeUtc(callaza_l_sPath);
                if (callaza_i_dictRegister != null && callaza_i_sLoadedPath == callaza_l_sPath && callaza_i_dtLoadedWrite == callaza_l_dtWrite)
                {
                    return callaza_i_dictRegister;
                }
                Dictionary<string, CALLAZA_VatEntry> callaza_l_dict = new Dictionary<string, CALLAZA_VatEntry>(StringComparer.Ordinal);
                foreach (string callaza_l_sLine in File.ReadAllLines(callaza_l_sPath, Encoding.UTF8))
                {
                    string callaza_l_s = callaza_l_sLine.Trim();
                    if (callaza_l_s == "" || callaza_l_s.StartsWith("#")) continue;
                    string[] callaza_l_a = callaza_l_s.Split(';');
                    if (callaza_l_a.Length < 2) continue;
                    CALLAZA_VatEntry callaza_l_entry = new CALLAZA_VatEntry();
                    callaza_l_entry.CALLAZA_p_Country = CALLAZA_m_Normalize(callaza_l_a[0]);
                    callaza_l_entry.CALLAZA_p_VatNumber = CALLAZA_m_Normalize(callaza_l_a[1]);
                    callaza_l_entry.CALLAZA_p_Name = callaza_l_a.Length > 2 ? callaza_l_a[2].Trim() : "";
                    callaza_l_entry.CALLAZA_p_Address = callaza_l_a.Length > 3 ? string.Join(";", callaza_l_a, 3, callaza_l_a.Length - 3).Trim() : "";
                    if (callaza_l_entry.CALLAZA_p_Country == "" || callaza_l_entry.CALLAZA_p_VatNumber == "") continue;
                    string callaza_l_sNumber = callaza_l_entry.CALLAZA_p_VatNumber;
                    if (callaza_l_sNumber.StartsWith(callaza_l_entry.CALLAZA_p_Country) && callaza_l_sNumber.Length > callaza_l_entry.CALLAZA_p_Country.Length
                        && !char.IsLetter(callaza_l_sNumber[callaza_l_entry.CALLAZA_p_Country.Length]))
                    {
                        // written with the country prefix
                        callaza_l_sNumber = callaza_l_sNumber.Substring(callaza_l_entry.CALLAZA_p_Country.Length);
                        callaza_l_entry.CALLAZA_p_VatNumber = callaza_l_sNumber;
                    }
                    callaza_l_dict[callaza_l_entry.CALLAZA_p_Country + ";" + callaza_l_sNumber] = callaza_l_entry;
                }
                callaza_i_dictRegister = callaza_l_dict;
                callaza_i_sLoadedPath = callaza_l_sPath;
                callaza_i_dtLoadedWrite = callaza_l_dtWrite;
                return callaza_l_dict;
            }
        }
    }
}
