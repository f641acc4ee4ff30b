// Stand-in for the base framework's business class (CALLAZA.Base.Bussiness.CALLAZA_Bussiness), the
// base of a segment's business class: data access through the DI stand-in (select files, first
// values, tables, data supplies, commands), the company admin values, the add-on settings table,
// the version tables, modules and report menus. Item, matrix and conversion helpers are in the
// other CALLAZA_Bussiness.*.cs files of this folder.
//
// Select files: <selects><select id="n">SQL</select>...</selects>; the id is a key (any integer,
// not a position); CALLAZA_m_GetSelectFromXml returns "" for a missing file or id.
// Version table (CheckVersionTable88): user table "@" + AddOn.CALLAZA_p_TableSEGMXX with columns
// Code (segment code, key), Name, U_AD, U_SP, U_OB, U_TDB, U_CL, U_CLC, U_AKT (all text); created
// when missing. CheckVersionTable2007 reads the same columns without U_TDB from "@<table>" and never
// creates it. CALLAZA_m_WriteVersionTable88 writes a segment's row.
// Settings table (GetNastavenia, GetNastaveniaDF): user table "@" + CALLAZA_p_SettingsTable, by
// default prefix namespace + first letter of the add-on code + "NAS" ("CALLAZA_INAS"); its first
// row (by Code).
// Company admin values (GetAdminInfo, EnableBranches): table "OADM", one row, one column per code,
// quoted in the code's case ("TotalsAccuracy" = decimals of totals, "EnableBranches" = 'Y'/'N').
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using CALLAZA.Base.DataProvider;
using CALLAZA.Base.DataSupply;

namespace CALLAZA.Base.Bussiness
{
    public partial class CALLAZA_Bussiness
    {
        private static readonly Regex callaza_i_rxName = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");
        private static readonly object callaza_i_oSelectLock = new object();
        private static readonly Dictionary<string, KeyValuePair<DateTime, Dictionary<int, string>>> callaza_i_dictSelectFiles =
            new Dictionary<string, KeyValuePair<DateTime, Dictionary<int, string>>>(StringComparer.Ordinal);

        /// <summary>The add-on (segment) this business object belongs to.</summary>
        protected CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsBaseAddOn;
        private readonly CALLAZA_GlobalCrypting callaza_i_clsGlobalCrypting = new CALLAZA_GlobalCrypting();
        private string callaza_i_sSettingsTable = null;

        #region Constructor

        /// <summary>
        /// Registers itself as the add-on's business object.
        /// </summary>
        public CALLAZA_Bussiness(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn)
        {
            callaza_i_clsBaseAddOn = callaza_a_clsAddOn;
            if (callaza_a_clsAddOn != null)
            {
                callaza_a_clsAddOn.CALLAZA_p_Bussiness = this;
            }
        }

        #endregion

        #region Properties

        /// <summary>The add-on (segment) as the base type.</summary>
        public CALLAZA.Base.AddOn.CALLAZA_AddOn CALLAZA_p_BaseAddOn
        {
            get { return callaza_i_clsBaseAddOn; }
        }

        public SAPbobsCOM.Company CALLAZA_p_SboCompany
        {
            get { return callaza_i_clsBaseAddOn == null ? null : callaza_i_clsBaseAddOn.CALLAZA_p_SboCompany; }
        }

        public SAPbouiCOM.Application CALLAZA_p_SboApplication
        {
            get { return callaza_i_clsBaseAddOn == null ? null : callaza_i_clsBaseAddOn.CALLAZA_p_SboApplication; }
        }

        public CALLAZA_GlobalCrypting CALLAZA_p_GlobalCrypting
        {
            get { return callaza_i_clsGlobalCrypting; }
        }

        /// <summary>
        /// Name (without "@") of the add-on settings table read by GetNastavenia and
        /// GetNastaveniaDF.
        /// </summary>
        public string CALLAZA_p_SettingsTable
        {
            get
            {
                if (!string.IsNullOrEmpty(callaza_i_sSettingsTable)) return callaza_i_sSettingsTable;
                string callaza_l_sPrefix = "CALLAZA_";
                string callaza_l_sCode = "";
                if (callaza_i_clsBaseAddOn != null)
                {
                    if (!string.IsNullOrEmpty(callaza_i_clsBaseAddOn.CALLAZA_p_PrefixNamespace)) callaza_l_sPrefix = callaza_i_clsBaseAddOn.CALLAZA_p_PrefixNamespace;
                    callaza_l_sCode = callaza_i_clsBaseAddOn.CALLAZA_p_AddOnCode ?? "";
                }
                return callaza_l_sPrefix + (callaza_l_sCode.Length > 0 ? callaza_l_sCode.Substring(0, 1) : "") + "NAS";
            }
            set { callaza_i_sSettingsTable = value; }
        }

        #endregion

        #region Messages

        /// <summary>
        /// Reads the standard message texts of the business object. The base has none of its own
        /// (its few texts are read where they are used); a segment overrides this.
        /// </summary>
        public virtual void CALLAZA_m_ReadStandardMessages()
        {
        }

        #endregion

        #region Select files

        /// <summary>
        /// The SQL with the id from a select file (&lt;selects&gt;&lt;select id="n"&gt;SQL&lt;/select&gt;&lt;/selects&gt;),
        /// trimmed; "" when the file or the id does not exist. Files are read once and again when
        /// they change.
        /// </summary>
        public string CALLAZA_m_GetSelectFromXml(string callaza_a_sFilePath, int callaza_a_iSelectId)
        {
            string callaza_l_sPath = CALLAZA_m_ResolvePath(callaza_a_sFilePath);
            if (callaza_l_sPath == null)
            {
                return "";
            }
            Dictionary<int, string> callaza_l_dict = CALLAZA_m_LoadSelectFile(callaza_l_sPath);
            string callaza_l_sSql;
            return callaza_l_dict.TryGetValue(callaza_a_iSelectId, out callaza_l_sSql) ? callaza_l_sSql : "";
        }

        private static string CALLAZA_m_ResolvePath(string callaza_a_sPath)
        {
            if (string.IsNullOrEmpty(callaza_a_sPath)) return null;
            if (File.Exists(callaza_a_sPath)) return callaza_a_sPath;
            string callaza_l_s = callaza_a_sPath.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
            return File.Exists(callaza_l_s) ? callaza_l_s : null;
        }

        private static Dictionary<int, string> CALLAZA_m_LoadSelectFile(string callaza_a_sPath)
        {
            DateTime callaza_l_dtWrite = File.GetLastWriteTimeUtc(callaza_a_sPath);
            string callaza_l_sKey = Path.GetFullPath(callaza_a_sPath);
            lock (callaza_i_oSelectLock)
            {
                KeyValuePair<DateTime, Dictionary<int, string>> callaza_l_entry;
                if (callaza_i_dictSelectFiles.TryGetValue(callaza_l_sKey, out callaza_l_entry) && callaza_l_entry.Key == callaza_l_dtWrite)
                {
                    return callaza_l_entry.Value;
                }
                Dictionary<int, string> callaza_l_dict = new Dictionary<int, string>();
                XmlDocument callaza_l_doc = new XmlDocument();
                callaza_l_doc.Load(callaza_a_sPath);
                XmlNodeList callaza_l_nodes = callaza_l_doc.SelectNodes("/selects/select");
                foreach (XmlNode callaza_l_node in callaza_l_nodes)
                {
                    XmlAttribute callaza_l_attr = callaza_l_node.Attributes == null ? null : callaza_l_node.Attributes["id"];
                    int callaza_l_iId;
                    if (callaza_l_attr != null && int.TryParse(callaza_l_attr.Value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out callaza_l_iId))
                    {
                        callaza_l_dict[callaza_l_iId] = callaza_l_node.InnerText.Trim();
                    }
                }
                callaza_i_dictSelectFiles[callaza_l_sKey] = new KeyValuePair<DateTime, Dictionary<int, string>>(callaza_l_dtWrite, callaza_l_dict);
                return callaza_l_dict;
            }
        }

        #endregion

        #region Queries

        /// <summary>
        /// First value of the first row of the query as text; "" when there is no row.
        /// </summary>
        public string CALLAZA_m_GetFirstValueFromRecord(string callaza_a_sSql)
        {
            return CALLAZA_DbCommand.CALLAZA_m_QueryValue(CALLAZA_p_SboCompany, callaza_a_sSql);
        }

        /// <summary>
        /// Rows of the query. Numbers keep their type, dates are "yyyyMMdd" text, other values
        /// text, NULL is DBNull.
        /// </summary>
        public DataTable CALLAZA_m_GetDataTable(string callaza_a_sSql)
        {
            return CALLAZA_DbCommand.CALLAZA_m_Query(CALLAZA_p_SboCompany, callaza_a_sSql);
        }

        /// <summary>
        /// Releases a table got from GetDataTable; null is allowed.
        /// </summary>
        public void CALLAZA_m_ReleaseDataTable(DataTable callaza_a_dtTable)
        {
            if (callaza_a_dtTable != null)
            {
                callaza_a_dtTable.Dispose();
            }
        }

        /// <summary>
        /// The rows of the query as a data supply.
        /// </summary>
        public CALLAZA_DataSupply CALLAZA_m_GetDataSupply(string callaza_a_sSql)
        {
            return new CALLAZA_DataSupply(CALLAZA_p_SboCompany, callaza_a_sSql);
        }

        /// <summary>
        /// Runs a statement; false when it fails.
        /// </summary>
        public bool CALLAZA_m_ExecSQLCommand(string callaza_a_sSql)
        {
            string callaza_l_sErr = "";
            return CALLAZA_m_ExecSQLCommand(callaza_a_sSql, ref callaza_l_sErr);
        }

        /// <summary>
        /// Runs a statement; false with the database's message when it fails.
        /// </summary>
        public bool CALLAZA_m_ExecSQLCommand(string callaza_a_sSql, ref string callaza_a_sErrMsg)
        {
            try
            {
                CALLAZA_DbCommand.CALLAZA_m_Execute(CALLAZA_p_SboCompany, callaza_a_sSql);
                return true;
            }
            catch (Exception ex)
            {
                callaza_a_sErrMsg = ex.Message;
                return false;
            }
        }

        #endregion

        #region Company admin

        /// <summary>
        /// A company admin value by its code (the column of that name in "OADM"), as text. False
        /// with "" when the code is not a column or there is no row.
        /// </summary>
        public virtual bool CALLAZA_m_GetAdminInfo(string callaza_a_sCode, ref string callaza_a_sValue)
        {
            try
            {
                if (callaza_a_sCode == null || !callaza_i_rxName.IsMatch(callaza_a_sCode))
                {
                    callaza_a_sValue = "";
                    return false;
                }
                Dictionary<string, string> callaza_l_dictColumns = CALLAZA_DbCommand.CALLAZA_m_GetColumns(CALLAZA_p_SboCompany, "OADM");
                if (!callaza_l_dictColumns.ContainsKey(callaza_a_sCode))
                {
                    callaza_a_sValue = "";
                    return false;
                }
                DataTable callaza_l_dt = CALLAZA_DbCommand.CALLAZA_m_Query(CALLAZA_p_SboCompany,
                    "SELECT " + CALLAZA_DbCommand.CALLAZA_m_QuoteName(CALLAZA_m_ExactColumn(callaza_l_dictColumns, callaza_a_sCode)) + " FROM \"OADM\"");
                bool callaza_l_bFound = callaza_l_dt.Rows.Count > 0;
                callaza_a_sValue = callaza_l_bFound ? CALLAZA_DbCommand.CALLAZA_m_ValueToString(callaza_l_dt.Rows[0][0]) : "";
                callaza_l_dt.Dispose();
                return callaza_l_bFound;
            }
            catch
            {
                callaza_a_sValue = "";
                return false;
            }
        }

        private static string CALLAZA_m_ExactColumn(Dictionary<string, string> callaza_a_dictColumns, string callaza_a_sName)
        {
            foreach (string callaza_l_s in callaza_a_dictColumns.Keys)
            {
                if (string.Equals(callaza_l_s, callaza_a_sName, StringComparison.OrdinalIgnoreCase)) return callaza_l_s;
            }
            return callaza_a_sName;
        }

        /// <summary>
        /// True when the company works with branches (admin value "EnableBranches" = 'Y').
        /// </summary>
        public bool CALLAZA_m_EnableBranches()
        {
            string callaza_l_sValue = "";
            CALLAZA_m_GetAdminInfo("EnableBranches", ref callaza_l_sValue);
            return callaza_l_sValue.Trim().ToUpperInvariant() == "Y";
        }

        /// <summary>
        /// Reference of the current user usable in names: the DI user name with every character
        /// other than a letter, digit or '_' replaced by '_'.
        /// </summary>
        public string CALLAZA_m_GetUserRef()
        {
            string callaza_l_sUser = CALLAZA_p_SboCompany == null ? "" : (CALLAZA_p_SboCompany.UserName ?? "");
            StringBuilder callaza_l_sb = new StringBuilder();
            foreach (char ch in callaza_l_sUser)
            {
                callaza_l_sb.Append((ch < 128 && (char.IsLetterOrDigit(ch) || ch == '_')) ? ch : '_');
            }
            return callaza_l_sb.Length == 0 ? "USER" : callaza_l_sb.ToString();
        }

        #endregion

        #region Settings

        /// <summary>
        /// The add-on settings: the rows of the settings table, first row first.
        /// </summary>
        public DataTable CALLAZA_m_GetNastavenia()
        {
            return CALLAZA_DbCommand.CALLAZA_m_Query(CALLAZA_p_SboCompany,
                "SELECT * FROM " + CALLAZA_DbCommand.CALLAZA_m_QuoteName(CALLAZA_DbCommand.CALLAZA_m_UserTableName(CALLAZA_p_SettingsTable)) + " ORDER BY Code");
        }

        /// <summary>
        /// One field of the first row of the settings table as text; "" when the table, the
        /// field or the row does not exist.
        /// </summary>
        public string CALLAZA_m_GetNastaveniaDF(string callaza_a_sField)
        {
            try
            {
                if (callaza_a_sField == null || !callaza_i_rxName.IsMatch(callaza_a_sField))
                {
                    return "";
                }
                string callaza_l_sTable = CALLAZA_DbCommand.CALLAZA_m_UserTableName(CALLAZA_p_SettingsTable);
                Dictionary<string, string> callaza_l_dictColumns = CALLAZA_DbCommand.CALLAZA_m_GetColumns(CALLAZA_p_SboCompany, callaza_l_sTable);
                if (!callaza_l_dictColumns.ContainsKey(callaza_a_sField))
                {
                    return "";
                }
                return CALLAZA_DbCommand.CALLAZA_m_QueryValue(CALLAZA_p_SboCompany,
                    "SELECT " + CALLAZA_DbCommand.CALLAZA_m_ColumnName(callaza_a_sField) + " FROM " + CALLAZA_DbCommand.CALLAZA_m_QuoteName(callaza_l_sTable) + " ORDER BY Code");
            }
            catch
            {
                return "";
            }
        }

        #endregion

        #region Version tables

        private static readonly string[] callaza_i_aVersionKeys = new string[] { "ad", "sp", "ob", "tdb", "cl", "clc", "akt" };

        private static void CALLAZA_m_InitVersionInfo(ref Hashtable callaza_a_htInfo)
        {
            if (callaza_a_htInfo == null) callaza_a_htInfo = new Hashtable();
            foreach (string callaza_l_sKey in callaza_i_aVersionKeys)
            {
                if (!callaza_a_htInfo.ContainsKey(callaza_l_sKey)) callaza_a_htInfo[callaza_l_sKey] = "";
            }
        }

        /// <summary>
        /// Creates the version table "@" + table when it does not exist.
        /// </summary>
        public void CALLAZA_m_CreateVersionTable88(string callaza_a_sTable)
        {
            string callaza_l_sTable = CALLAZA_DbCommand.CALLAZA_m_UserTableName(callaza_a_sTable);
            if (CALLAZA_DbCommand.CALLAZA_m_TableExists(CALLAZA_p_SboCompany, callaza_l_sTable))
            {
                return;
            }
            CALLAZA_DbCommand.CALLAZA_m_Execute(CALLAZA_p_SboCompany,
                "CREATE TABLE " + CALLAZA_DbCommand.CALLAZA_m_QuoteName(callaza_l_sTable) + " ("
                + "Code VARCHAR(50) NOT NULL PRIMARY KEY, Name VARCHAR(100), "
                + "U_AD VARCHAR(30), U_SP VARCHAR(30), U_OB VARCHAR(30), U_TDB VARCHAR(10), "
                + "U_CL VARCHAR(30), U_CLC VARCHAR(10), U_AKT VARCHAR(1))");
        }

        /// <summary>
        /// Reads the version row of the segment (Code = add-on code) from "@" + table into the
        /// keys ad, sp, ob, tdb, cl, clc, akt. Creates the table when it is missing and
        /// callaza_a_bCreateTable is set, and an empty row (akt 'N') when the row is missing and
        /// callaza_a_bCreateRow is set. True when the row exists.
        /// </summary>
        public bool CALLAZA_m_CheckVersionTable88(string callaza_a_sTable, string callaza_a_sAddOnCode, bool callaza_a_bCreateRow, ref Hashtable callaza_a_htInfo, bool callaza_a_bCreateTable)
        {
            CALLAZA_m_InitVersionInfo(ref callaza_a_htInfo);
            string callaza_l_sTable = CALLAZA_DbCommand.CALLAZA_m_UserTableName(callaza_a_sTable);
            if (!CALLAZA_DbCommand.CALLAZA_m_TableExists(CALLAZA_p_SboCompany, callaza_l_sTable))
            {
                if (!callaza_a_bCreateTable)
                {
                    return false;
                }
                CALLAZA_m_CreateVersionTable88(callaza_a_sTable);
            }
            if (CALLAZA_m_ReadVersionRow(callaza_l_sTable, callaza_a_sAddOnCode, true, callaza_a_htInfo))
            {
                return true;
            }
            if (!callaza_a_bCreateRow)
            {
                return false;
            }
            Hashtable callaza_l_ht = new Hashtable();
            callaza_l_ht["akt"] = "N";
            CALLAZA_m_WriteVersionTable88(callaza_a_sTable, callaza_a_sAddOnCode, callaza_l_ht);
            return CALLAZA_m_ReadVersionRow(callaza_l_sTable, callaza_a_sAddOnCode, true, callaza_a_htInfo);
        }

        /// <summary>
        /// Reads the version row of the segment from the older version table "@" + table (keys ad,
        /// sp, ob, cl, clc, akt). True when the table and the row exist.
        /// </summary>
        public bool CALLAZA_m_CheckVersionTable2007(string callaza_a_sTable, string callaza_a_sAddOnCode, ref Hashtable callaza_a_htInfo)
        {
            CALLAZA_m_InitVersionInfo(ref callaza_a_htInfo);
            string callaza_l_sTable = CALLAZA_DbCommand.CALLAZA_m_UserTableName(callaza_a_sTable);
            if (!CALLAZA_DbCommand.CALLAZA_m_TableExists(CALLAZA_p_SboCompany, callaza_l_sTable))
            {
                return false;
            }
            return CALLAZA_m_ReadVersionRow(callaza_l_sTable, callaza_a_sAddOnCode, false, callaza_a_htInfo);
        }

        private bool CALLAZA_m_ReadVersionRow(string callaza_a_sTable, string callaza_a_sAddOnCode, bool callaza_a_bWithTdb, Hashtable callaza_a_htInfo)
        {
            Dictionary<string, string> callaza_l_dictColumns = CALLAZA_DbCommand.CALLAZA_m_GetColumns(CALLAZA_p_SboCompany, callaza_a_sTable);
            StringBuilder callaza_l_sb = new StringBuilder("SELECT ");
            List<string> callaza_l_lstKeys = new List<string>();
            foreach (string callaza_l_sKey in callaza_i_aVersionKeys)
            {
                if (callaza_l_sKey == "tdb" && !callaza_a_bWithTdb) continue;
                if (!callaza_l_dictColumns.ContainsKey("u_" + callaza_l_sKey)) continue;
                if (callaza_l_lstKeys.Count > 0) callaza_l_sb.Append(", ");
                callaza_l_sb.Append("U_").Append(callaza_l_sKey.ToUpperInvariant());
                callaza_l_lstKeys.Add(callaza_l_sKey);
            }
            if (callaza_l_lstKeys.Count == 0)
            {
                return false;
            }
            callaza_l_sb.Append(" FROM ").Append(CALLAZA_DbCommand.CALLAZA_m_QuoteName(callaza_a_sTable)).Append(" WHERE Code = @p0");
            DataTable callaza_l_dt = CALLAZA_DbCommand.CALLAZA_m_Query(CALLAZA_p_SboCompany, callaza_l_sb.ToString(), callaza_a_sAddOnCode ?? "");
            try
            {
                if (callaza_l_dt.Rows.Count == 0)
                {
                    return false;
                }
                for (int i = 0; i < callaza_l_lstKeys.Count; i++)
                {
                    callaza_a_htInfo[callaza_l_lstKeys[i]] = CALLAZA_DbCommand.CALLAZA_m_ValueToString(callaza_l_dt.Rows[0][i]).Trim();
                }
                return true;
            }
            finally
            {
                callaza_l_dt.Dispose();
            }
        }

        /// <summary>
        /// Writes the version row of a segment (Code = add-on code) into "@" + table, creating the
        /// table when needed. Keys of callaza_a_htValues: ad, sp, ob, tdb, cl, clc, akt; keys not
        /// given keep their stored value ("" for a new row).
        /// </summary>
        public bool CALLAZA_m_WriteVersionTable88(string callaza_a_sTable, string callaza_a_sAddOnCode, Hashtable callaza_a_htValues)
        {
            CALLAZA_m_CreateVersionTable88(callaza_a_sTable);
            string callaza_l_sTable = CALLAZA_DbCommand.CALLAZA_m_UserTableName(callaza_a_sTable);
            Dictionary<string, string> callaza_l_dictValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string callaza_l_sKey in callaza_i_aVersionKeys)
            {
                if (callaza_a_htValues != null && callaza_a_htValues.ContainsKey(callaza_l_sKey) && callaza_a_htValues[callaza_l_sKey] != null)
                {
                    callaza_l_dictValues["U_" + callaza_l_sKey.ToUpperInvariant()] = callaza_a_htValues[callaza_l_sKey].ToString();
                }
            }
            if (CALLAZA.Base.Record.CALLAZA_UserTable.CALLAZA_m_Exists(CALLAZA_p_SboCompany, callaza_l_sTable, callaza_a_sAddOnCode))
            {
                CALLAZA.Base.Record.CALLAZA_UserTable.CALLAZA_m_Update(CALLAZA_p_SboCompany, callaza_l_sTable, callaza_a_sAddOnCode, callaza_l_dictValues);
            }
            else
            {
                foreach (string callaza_l_sKey in callaza_i_aVersionKeys)
                {
                    string callaza_l_sField = "U_" + callaza_l_sKey.ToUpperInvariant();
                    if (!callaza_l_dictValues.ContainsKey(callaza_l_sField)) callaza_l_dictValues[callaza_l_sField] = "";
                }
                CALLAZA.Base.Record.CALLAZA_UserTable.CALLAZA_m_Insert(CALLAZA_p_SboCompany, callaza_l_sTable, callaza_a_sAddOnCode, callaza_l_dictValues);
            }
            return true;
        }

        /// <summary>
        /// Versions of the code lists of a segment: its row of the version table (columns Code,
        /// U_AD, U_SP, U_OB, U_TDB, U_CL, U_CLC, U_AKT); no row when none is stored.
        /// </summary>
        public DataTable CALLAZA_m_GetVCLS(string callaza_a_sAddOnCode)
        {
            string callaza_l_sTable = CALLAZA_DbCommand.CALLAZA_m_UserTableName(callaza_i_clsBaseAddOn == null ? "" : callaza_i_clsBaseAddOn.CALLAZA_p_TableSEGMXX);
            if (callaza_l_sTable == "@" || !CALLAZA_DbCommand.CALLAZA_m_TableExists(CALLAZA_p_SboCompany, callaza_l_sTable))
            {
                DataTable callaza_l_dtEmpty = new DataTable("VCLS");
                foreach (string c in new string[] { "Code", "U_AD", "U_SP", "U_OB", "U_TDB", "U_CL", "U_CLC", "U_AKT" }) callaza_l_dtEmpty.Columns.Add(c, typeof(string));
                return callaza_l_dtEmpty;
            }
            return CALLAZA_DbCommand.CALLAZA_m_Query(CALLAZA_p_SboCompany,
                "SELECT * FROM " + CALLAZA_DbCommand.CALLAZA_m_QuoteName(callaza_l_sTable) + " WHERE Code = @p0", callaza_a_sAddOnCode ?? "");
        }

        #endregion

        #region Modules and report menus

        /// <summary>
        /// True when the module (and the submodule, when one is given) is registered. Without a
        /// licence only the modules marked free ("Y" in the first place of the module's
        /// "free;demo;description" entry) are registered.
        /// </summary>
        public bool CALLAZA_m_IsRegisteredModul(string callaza_a_sModul, string callaza_a_sSubModul)
        {
            if (callaza_i_clsBaseAddOn == null || string.IsNullOrEmpty(callaza_a_sModul))
            {
                return false;
            }
            Hashtable callaza_l_htModuls = callaza_i_clsBaseAddOn.CALLAZA_p_Moduls;
            if (callaza_l_htModuls == null || !callaza_l_htModuls.ContainsKey(callaza_a_sModul))
            {
                return false;
            }
            if (!CALLAZA_m_IsFree(callaza_l_htModuls[callaza_a_sModul]))
            {
                return false;
            }
            if (string.IsNullOrEmpty(callaza_a_sSubModul))
            {
                return true;
            }
            Hashtable callaza_l_htSub = callaza_i_clsBaseAddOn.CALLAZA_p_SubModuls;
            string callaza_l_sKey = callaza_a_sModul + ";" + callaza_a_sSubModul;
            return callaza_l_htSub != null && callaza_l_htSub.ContainsKey(callaza_l_sKey) && CALLAZA_m_IsFree(callaza_l_htSub[callaza_l_sKey]);
        }

        private static bool CALLAZA_m_IsFree(object callaza_a_oEntry)
        {
            string callaza_l_s = callaza_a_oEntry == null ? "" : callaza_a_oEntry.ToString();
            string[] callaza_l_a = callaza_l_s.Split(';');
            return callaza_l_a.Length > 0 && callaza_l_a[0].Trim().ToUpperInvariant() == "Y";
        }

        /// <summary>
        /// Puts the add-on's report entries into the client's menus: each entry of the add-on's
        /// report-menu table ("rpt|father|SK|CZ|EN|version|pos" under the menu UID) becomes a menu
        /// item under its father menu, with the caption in the current language.
        /// </summary>
        public void CALLAZA_m_ChangeRptSAPMenu()
        {
            if (callaza_i_clsBaseAddOn == null || CALLAZA_p_SboApplication == null)
            {
                return;
            }
            Hashtable callaza_l_ht = callaza_i_clsBaseAddOn.CALLAZA_p_RptSAPMenus;
            if (callaza_l_ht == null || callaza_l_ht.Count == 0)
            {
                return;
            }
            SAPbouiCOM.Menus callaza_l_menus = CALLAZA_p_SboApplication.Menus;
            string callaza_l_sLng = (CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng ?? "").ToUpperInvariant();
            foreach (DictionaryEntry callaza_l_de in callaza_l_ht)
            {
                string callaza_l_sUID = callaza_l_de.Key.ToString();
                string[] callaza_l_a = (callaza_l_de.Value == null ? "" : callaza_l_de.Value.ToString()).Split('|');
                if (callaza_l_a.Length < 5) continue;
                string callaza_l_sFather = callaza_l_a[1];
                string callaza_l_sCaption = callaza_l_sLng == "SK" ? callaza_l_a[2] : (callaza_l_sLng == "CZ" ? callaza_l_a[3] : callaza_l_a[4]);
                if (callaza_l_sCaption == "") callaza_l_sCaption = callaza_l_a[4] != "" ? callaza_l_a[4] : callaza_l_a[2];
                int callaza_l_iPos = -1;
                if (callaza_l_a.Length > 6)
                {
                    int.TryParse(callaza_l_a[6], NumberStyles.Integer, CultureInfo.InvariantCulture, out callaza_l_iPos);
                }
                if (!callaza_l_menus.Exists(callaza_l_sFather)) continue;
                if (callaza_l_menus.Exists(callaza_l_sUID)) callaza_l_menus.RemoveEx(callaza_l_sUID);
                SAPbouiCOM.MenuItem callaza_l_father = callaza_l_menus.Item(callaza_l_sFather);
                int callaza_l_iCount = callaza_l_father.SubMenus.Count;
                if (callaza_l_iPos < 0 || callaza_l_iPos > callaza_l_iCount) callaza_l_iPos = callaza_l_iCount;
                callaza_l_father.SubMenus.Add(callaza_l_sUID, callaza_l_sCaption, SAPbouiCOM.BoMenuType.mt_STRING, callaza_l_iPos);
            }
        }

        #endregion
    }
}
