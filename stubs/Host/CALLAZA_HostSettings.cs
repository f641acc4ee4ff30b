// Stands in for the ERP client plus the main add-on (the start): the host's settings, read from
// the plain file host.settings beside the exe (key=value, '#' comments) and overridden by the
// environment:
//   db.host      INTRASTAT_DB_HOST      database host (default 127.0.0.1)
//   db.port      INTRASTAT_DB_PORT      database port (default 5432)
//   db.name      INTRASTAT_DB_NAME      company database (default intrastat)
//   db.user      INTRASTAT_DB_USER      database login (default postgres)
//   db.password  INTRASTAT_DB_PASSWORD  its password ("" for trust authentication)
//   country      INTRASTAT_COUNTRY      home country of the company: SK or CZ
//   language     INTRASTAT_LANGUAGE     client and message language: SK, CZ or EN
//   user         INTRASTAT_USER         the ERP user (the add-on's user settings are keyed by it)
//   company      INTRASTAT_COMPANY      company name written into a new database (default db.name)
//   dialog.path  INTRASTAT_DIALOG_PATH  the path the user gives in the add-on's file/folder dialogs
//                                       (unset: the dialogs are cancelled)
//   vat.register INTRASTAT_VAT_REGISTER the register file the VAT-number check stand-in answers from
//                                       (unset: vat-register.txt beside the host's assembly)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace CALLAZA.Host
{
    public class CALLAZA_HostSettings
    {
        /// <summary>The file keys and the environment variables that override them.</summary>
        public static readonly IReadOnlyDictionary<string, string> CALLAZA_c_Environment = new Dictionary<string, string>
        {
            { "db.host", "INTRASTAT_DB_HOST" },
            { "db.port", "INTRASTAT_DB_PORT" },
            { "db.name", "INTRASTAT_DB_NAME" },
            { "db.user", "INTRASTAT_DB_USER" },
            { "db.password", "INTRASTAT_DB_PASSWORD" },
            { "country", "INTRASTAT_COUNTRY" },
            { "language", "INTRASTAT_LANGUAGE" },
            { "user", "INTRASTAT_USER" },
            { "company", "INTRASTAT_COMPANY" },
            { "dialog.path", "INTRASTAT_DIALOG_PATH" },
            { "vat.register", "INTRASTAT_VAT_REGISTER" },
        };

        public string DbHost { get; set; } = "127.0.0.1";
        public int DbPort { get; set; } = 5432;
        public string DbName { get; set; } = "intrastat";
        public string DbUser { get; set; } = "postgres";
        public string DbPassword { get; set; } = "";
        /// <summary>SK or CZ.</summary>
        public string Country { get; set; } = "SK";
        /// <summary>SK, CZ or EN.</summary>
        public string Language { get; set; } = "EN";
        /// <summary>The ERP user's code.</summary>
        public string User { get; set; } = "manager";
        /// <summary>Name of the company in a new database; "" takes the database name.</summary>
        public string CompanyName { get; set; } = "";
        /// <summary>The path the user gives in a file or folder dialog of the add-on; "" cancels the dialogs.</summary>
        public string DialogPath { get; set; } = "";
        /// <summary>The register file of the VAT-number check; "" takes vat-register.txt beside the host's assembly.</summary>
        public string VatRegister { get; set; } = "";
        /// <summary>Folder holding the segment's assembly and data folders; "" takes the folder of the host's assembly.</summary>
        public string RootDirectory { get; set; } = "";

        /// <summary>The settings file (when it exists) with the environment's overrides.</summary>
        public static CALLAZA_HostSettings CALLAZA_m_Load(string callaza_a_sFile)
        {
            var callaza_l_settings = new CALLAZA_HostSettings();
            if (!string.IsNullOrEmpty(callaza_a_sFile) && File.Exists(callaza_a_sFile))
            {
                int callaza_l_iLine = 0;
                foreach (string callaza_l_sRaw in File.ReadAllLines(callaza_a_sFile, Encoding.UTF8))
                {
                    callaza_l_iLine++;
                    string callaza_l_s = callaza_l_sRaw.Trim();
                    if (callaza_l_s == "" || callaza_l_s.StartsWith("#", StringComparison.Ordinal)) continue;
                    int callaza_l_iEq = callaza_l_s.IndexOf('=');
                    if (callaza_l_iEq <= 0)
                        throw new FormatException(callaza_a_sFile + " line " + callaza_l_iLine + ": key=value expected.");
                    callaza_l_settings.CALLAZA_m_Set(callaza_l_s.Substring(0, callaza_l_iEq).Trim(), callaza_l_s.Substring(callaza_l_iEq + 1).Trim(),
                        callaza_a_sFile + " line " + callaza_l_iLine);
                }
            }
            callaza_l_settings.CALLAZA_m_ApplyEnvironment();
            return callaza_l_settings;
        }

        /// <summary>Takes the value of each INTRASTAT_... variable that is set.</summary>
        public void CALLAZA_m_ApplyEnvironment()
        {
            foreach (KeyValuePair<string, string> callaza_l_kv in CALLAZA_c_Environment)
            {
                string callaza_l_s = Environment.GetEnvironmentVariable(callaza_l_kv.Value);
                if (callaza_l_s != null) CALLAZA_m_Set(callaza_l_kv.Key, callaza_l_s.Trim(), callaza_l_kv.Value);
            }
        }

        /// <summary>Sets one value by its file key.</summary>
        public void CALLAZA_m_Set(string callaza_a_sKey, string callaza_a_sValue, string callaza_a_sWhere = "settings")
        {
            string callaza_l_s = callaza_a_sValue ?? "";
            switch ((callaza_a_sKey ?? "").Trim().ToLowerInvariant())
            {
                case "db.host": DbHost = callaza_l_s; break;
                case "db.port":
                    int callaza_l_iPort;
                    if (!int.TryParse(callaza_l_s, NumberStyles.Integer, CultureInfo.InvariantCulture, out callaza_l_iPort) || callaza_l_iPort <= 0 || callaza_l_iPort > 65535)
                        throw new FormatException(callaza_a_sWhere + ": db.port must be a port number, not \"" + callaza_l_s + "\".");
                    DbPort = callaza_l_iPort;
                    break;
                case "db.name": DbName = callaza_l_s; break;
                case "db.user": DbUser = callaza_l_s; break;
                case "db.password": DbPassword = callaza_l_s; break;
                case "country":
                    string callaza_l_sCountry = callaza_l_s.ToUpperInvariant();
                    if (callaza_l_sCountry != "SK" && callaza_l_sCountry != "CZ")
                        throw new FormatException(callaza_a_sWhere + ": country must be SK or CZ, not \"" + callaza_l_s + "\".");
                    Country = callaza_l_sCountry;
                    break;
                case "language": Language = callaza_l_s.ToUpperInvariant(); break;
                case "user": User = callaza_l_s; break;
                case "company": CompanyName = callaza_l_s; break;
                case "dialog.path": DialogPath = callaza_l_s; break;
                case "vat.register": VatRegister = callaza_l_s; break;
                default:
                    throw new FormatException(callaza_a_sWhere + ": unknown key \"" + callaza_a_sKey + "\".");
            }
        }

        /// <summary>The local currency of a new company of the home country.</summary>
        public string CALLAZA_p_HomeCurrency
        {
            get { return Country == "CZ" ? "CZK" : "EUR"; }
        }

        public override string ToString()
        {
            return "database " + DbName + " on " + DbHost + ":" + DbPort.ToString(CultureInfo.InvariantCulture) + " as " + DbUser
                + ", country " + Country + ", language " + Language + ", user " + User;
        }
    }
}
