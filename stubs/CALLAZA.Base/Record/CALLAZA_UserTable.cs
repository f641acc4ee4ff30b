// Stand-in for the base framework's record API (CALLAZA.Base.Record): reading and writing rows of the
// add-on's user tables ("@CALLAZA_..." with the key column Code, the column Name and U_ columns)
// through the DI stand-in. Column names are written unquoted (the database folds them to lower
// case); table names are quoted as "@NAME".
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using CALLAZA.Base.DataProvider;

namespace CALLAZA.Base.Record
{
    /// <summary>
    /// Row operations on one user table.
    /// </summary>
    public static class CALLAZA_UserTable
    {
        /// <summary>Length of the zero-padded numeric keys in the Code column.</summary>
        public const int CALLAZA_c_CodeLength = 8;

        private static readonly object callaza_i_oLock = new object();
        private static readonly Dictionary<string, Dictionary<string, string>> callaza_i_dictColumns =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The Code of a key: a numeric key is padded with zeros to 8 characters ("12" gives
        /// "00000012"); other keys are kept.
        /// </summary>
        public static string CALLAZA_m_Code(string callaza_a_sKey)
        {
            string callaza_l_s = (callaza_a_sKey ?? "").Trim();
            if (callaza_l_s.Length > 0 && callaza_l_s.Length < CALLAZA_c_CodeLength && CALLAZA_m_IsDigits(callaza_l_s))
            {
                return callaza_l_s.PadLeft(CALLAZA_c_CodeLength, '0');
            }
            return callaza_l_s;
        }

        private static bool CALLAZA_m_IsDigits(string callaza_a_s)
        {
            foreach (char ch in callaza_a_s)
            {
                if (ch < '0' || ch > '9') return false;
            }
            return callaza_a_s.Length > 0;
        }

        /// <summary>
        /// Columns of the user table (lower-case name to database type), read once per table.
        /// </summary>
        public static Dictionary<string, string> CALLAZA_m_Columns(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sTable)
        {
            string callaza_l_sTable = CALLAZA_DbCommand.CALLAZA_m_UserTableName(callaza_a_sTable);
            string callaza_l_sKey = (callaza_a_sboCompany == null ? "" : callaza_a_sboCompany.GetHashCode().ToString(CultureInfo.InvariantCulture)) + "|" + callaza_l_sTable;
            lock (callaza_i_oLock)
            {
                Dictionary<string, string> callaza_l_dict;
                if (callaza_i_dictColumns.TryGetValue(callaza_l_sKey, out callaza_l_dict))
                {
                    return callaza_l_dict;
                }
                callaza_l_dict = CALLAZA_DbCommand.CALLAZA_m_GetColumns(callaza_a_sboCompany, callaza_l_sTable);
                if (callaza_l_dict.Count > 0)
                {
                    callaza_i_dictColumns[callaza_l_sKey] = callaza_l_dict;
                }
                return callaza_l_dict;
            }
        }

        /// <summary>
        /// Columns of the user table; read again when one of the given names is not among the
        /// cached columns (a field added since they were read).
        /// </summary>
        public static Dictionary<string, string> CALLAZA_m_Columns(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sTable, IEnumerable<string> callaza_a_names)
        {
            Dictionary<string, string> callaza_l_dict = CALLAZA_m_Columns(callaza_a_sboCompany, callaza_a_sTable);
            foreach (string callaza_l_sName in callaza_a_names)
            {
                if (!string.IsNullOrEmpty(callaza_l_sName) && !callaza_l_dict.ContainsKey(callaza_l_sName))
                {
                    CALLAZA_m_ResetColumns();
                    return CALLAZA_m_Columns(callaza_a_sboCompany, callaza_a_sTable);
                }
            }
            return callaza_l_dict;
        }

        /// <summary>
        /// Forgets the cached columns (after the company structure changed).
        /// </summary>
        public static void CALLAZA_m_ResetColumns()
        {
            lock (callaza_i_oLock)
            {
                callaza_i_dictColumns.Clear();
            }
        }

        /// <summary>
        /// True when a row with this key exists.
        /// </summary>
        public static bool CALLAZA_m_Exists(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sTable, string callaza_a_sKey)
        {
            string callaza_l_sValue = CALLAZA_DbCommand.CALLAZA_m_QueryValue(callaza_a_sboCompany,
                "SELECT COUNT(*) FROM " + CALLAZA_DbCommand.CALLAZA_m_QuoteName(CALLAZA_DbCommand.CALLAZA_m_UserTableName(callaza_a_sTable)) + " WHERE Code = @p0",
                CALLAZA_m_Code(callaza_a_sKey));
            return callaza_l_sValue != "" && callaza_l_sValue != "0";
        }

        /// <summary>
        /// Next free numeric key: one more than the highest numeric Code (1 for an empty table).
        /// </summary>
        public static long CALLAZA_m_NextKey(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sTable)
        {
            DataTable callaza_l_dt = CALLAZA_DbCommand.CALLAZA_m_Query(callaza_a_sboCompany,
                "SELECT Code FROM " + CALLAZA_DbCommand.CALLAZA_m_QuoteName(CALLAZA_DbCommand.CALLAZA_m_UserTableName(callaza_a_sTable)));
            long callaza_l_lMax = 0;
            foreach (DataRow callaza_l_dr in callaza_l_dt.Rows)
            {
                long v;
                if (long.TryParse(callaza_l_dr[0].ToString().Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out v) && v > callaza_l_lMax)
                {
                    callaza_l_lMax = v;
                }
            }
            callaza_l_dt.Dispose();
            return callaza_l_lMax + 1;
        }

        /// <summary>
        /// Inserts a row with the Code, Name = Code and the given field values (texts, converted
        /// to the column types).
        /// </summary>
        public static void CALLAZA_m_Insert(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sTable, string callaza_a_sKey, IDictionary<string, string> callaza_a_dictValues)
        {
            string callaza_l_sCode = CALLAZA_m_Code(callaza_a_sKey);
            Dictionary<string, string> callaza_l_dictColumns = CALLAZA_m_Columns(callaza_a_sboCompany, callaza_a_sTable);
            List<string> callaza_l_lstNames = new List<string>();
            List<object> callaza_l_lstValues = new List<object>();

            callaza_l_lstNames.Add("Code");
            callaza_l_lstValues.Add(callaza_l_sCode);
            if (callaza_l_dictColumns.Count == 0 || callaza_l_dictColumns.ContainsKey("name"))
            {
                callaza_l_lstNames.Add("Name");
                callaza_l_lstValues.Add(callaza_l_sCode);
            }
            if (callaza_a_dictValues != null)
            {
                foreach (KeyValuePair<string, string> callaza_l_kv in callaza_a_dictValues)
                {
                    if (string.Equals(callaza_l_kv.Key, "Code", StringComparison.OrdinalIgnoreCase) || string.Equals(callaza_l_kv.Key, "Name", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    string callaza_l_sType;
                    callaza_l_dictColumns.TryGetValue(callaza_l_kv.Key, out callaza_l_sType);
                    callaza_l_lstNames.Add(CALLAZA_DbCommand.CALLAZA_m_ColumnName(callaza_l_kv.Key));
                    callaza_l_lstValues.Add(CALLAZA_DbCommand.CALLAZA_m_ValueForColumn(callaza_l_sType, callaza_l_kv.Value));
                }
            }

            StringBuilder callaza_l_sb = new StringBuilder();
            callaza_l_sb.Append("INSERT INTO ").Append(CALLAZA_DbCommand.CALLAZA_m_QuoteName(CALLAZA_DbCommand.CALLAZA_m_UserTableName(callaza_a_sTable))).Append(" (");
            callaza_l_sb.Append(string.Join(", ", callaza_l_lstNames.ToArray())).Append(") VALUES (");
            for (int i = 0; i < callaza_l_lstValues.Count; i++)
            {
                if (i > 0) callaza_l_sb.Append(", ");
                callaza_l_sb.Append("@p").Append(i.ToString(CultureInfo.InvariantCulture));
            }
            callaza_l_sb.Append(")");
            CALLAZA_DbCommand.CALLAZA_m_Execute(callaza_a_sboCompany, callaza_l_sb.ToString(), callaza_l_lstValues.ToArray());
        }

        /// <summary>
        /// Sets the given field values of the row with this key. Nothing to set is no error.
        /// </summary>
        public static void CALLAZA_m_Update(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sTable, string callaza_a_sKey, IDictionary<string, string> callaza_a_dictValues)
        {
            if (callaza_a_dictValues == null || callaza_a_dictValues.Count == 0)
            {
                return;
            }
            Dictionary<string, string> callaza_l_dictColumns = CALLAZA_m_Columns(callaza_a_sboCompany, callaza_a_sTable);
            List<object> callaza_l_lstValues = new List<object>();
            StringBuilder callaza_l_sb = new StringBuilder();
            callaza_l_sb.Append("UPDATE ").Append(CALLAZA_DbCommand.CALLAZA_m_QuoteName(CALLAZA_DbCommand.CALLAZA_m_UserTableName(callaza_a_sTable))).Append(" SET ");
            bool callaza_l_bFirst = true;
            foreach (KeyValuePair<string, string> callaza_l_kv in callaza_a_dictValues)
            {
                if (string.Equals(callaza_l_kv.Key, "Code", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string callaza_l_sType;
                callaza_l_dictColumns.TryGetValue(callaza_l_kv.Key, out callaza_l_sType);
                if (!callaza_l_bFirst) callaza_l_sb.Append(", ");
                callaza_l_bFirst = false;
                callaza_l_sb.Append(CALLAZA_DbCommand.CALLAZA_m_ColumnName(callaza_l_kv.Key)).Append(" = @p").Append(callaza_l_lstValues.Count.ToString(CultureInfo.InvariantCulture));
                callaza_l_lstValues.Add(CALLAZA_DbCommand.CALLAZA_m_ValueForColumn(callaza_l_sType, callaza_l_kv.Value));
            }
            if (callaza_l_bFirst)
            {
                return;
            }
            callaza_l_sb.Append(" WHERE Code = @p").Append(callaza_l_lstValues.Count.ToString(CultureInfo.InvariantCulture));
            callaza_l_lstValues.Add(CALLAZA_m_Code(callaza_a_sKey));
            CALLAZA_DbCommand.CALLAZA_m_Execute(callaza_a_sboCompany, callaza_l_sb.ToString(), callaza_l_lstValues.ToArray());
        }

        /// <summary>
        /// Deletes the row with this key.
        /// </summary>
        public static void CALLAZA_m_Delete(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sTable, string callaza_a_sKey)
        {
            CALLAZA_DbCommand.CALLAZA_m_Execute(callaza_a_sboCompany,
                "DELETE FROM " + CALLAZA_DbCommand.CALLAZA_m_QuoteName(CALLAZA_DbCommand.CALLAZA_m_UserTableName(callaza_a_sTable)) + " WHERE Code = @p0",
                CALLAZA_m_Code(callaza_a_sKey));
        }

        /// <summary>
        /// Keeps only the values whose field is a column of the table (case-insensitive);
        /// returns the names that are not.
        /// </summary>
        public static List<string> CALLAZA_m_KeepExisting(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sTable, IDictionary<string, string> callaza_a_dictValues)
        {
            List<string> callaza_l_lstMissing = new List<string>();
            Dictionary<string, string> callaza_l_dictColumns = CALLAZA_m_Columns(callaza_a_sboCompany, callaza_a_sTable, callaza_a_dictValues.Keys);
            foreach (string callaza_l_sName in new List<string>(callaza_a_dictValues.Keys))
            {
                if (!callaza_l_dictColumns.ContainsKey(callaza_l_sName))
                {
                    callaza_l_lstMissing.Add(callaza_l_sName);
                    callaza_a_dictValues.Remove(callaza_l_sName);
                }
            }
            return callaza_l_lstMissing;
        }
    }
}
