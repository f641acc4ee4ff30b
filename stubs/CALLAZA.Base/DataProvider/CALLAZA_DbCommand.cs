// Stand-in for the base framework's data provider (CALLAZA.Base.DataProvider): runs the base's own
// SQL through the DI stand-in (SAPbobsCOM.Recordset) and turns recordsets into System.Data tables.
// New SQL written by the base takes its values as parameters (@p0, @p1 ...), which the DI stand-in's
// Recordset.DoQuery(text, values) hands to the database as parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace CALLAZA.Base.DataProvider
{
    /// <summary>
    /// Value that is put into a statement as an SQL NULL of any type.
    /// </summary>
    public sealed class CALLAZA_DbNull
    {
        public static readonly CALLAZA_DbNull CALLAZA_p_Value = new CALLAZA_DbNull();
        private CALLAZA_DbNull() { }
    }

    /// <summary>
    /// Helpers that run SQL through the DI stand-in.
    /// </summary>
    public static class CALLAZA_DbCommand
    {
        private static readonly Regex callaza_i_rxIdentifier = new Regex("^@?[A-Za-z_][A-Za-z0-9_]*$");

        #region Parameters

        /// <summary>
        /// Checks that a name can stand in a statement (letters, digits, underscore, a leading
        /// '@' for user tables) and returns it in double quotes.
        /// </summary>
        public static string CALLAZA_m_QuoteName(string callaza_a_sName)
        {
            if (callaza_a_sName == null || !callaza_i_rxIdentifier.IsMatch(callaza_a_sName))
            {
                throw new ArgumentException("CALLAZA_DbCommand: invalid name '" + callaza_a_sName + "'");
            }
            return "\"" + callaza_a_sName + "\"";
        }

        /// <summary>
        /// Checks a column name and returns it unquoted (the add-on's columns are created
        /// unquoted, so the database folds them to lower case).
        /// </summary>
        public static string CALLAZA_m_ColumnName(string callaza_a_sName)
        {
            if (callaza_a_sName == null || !callaza_i_rxIdentifier.IsMatch(callaza_a_sName) || callaza_a_sName.StartsWith("@"))
            {
                throw new ArgumentException("CALLAZA_DbCommand: invalid column name '" + callaza_a_sName + "'");
            }
            return callaza_a_sName;
        }

        /// <summary>
        /// Name of a user table as the add-on's SQL writes it: "@CALLAZA_IOKO" for CALLAZA_IOKO.
        /// </summary>
        public static string CALLAZA_m_UserTableName(string callaza_a_sTable)
        {
            string callaza_l_s = (callaza_a_sTable ?? "").Trim();
            if (callaza_l_s.StartsWith("[") && callaza_l_s.EndsWith("]")) callaza_l_s = callaza_l_s.Substring(1, callaza_l_s.Length - 2);
            if (callaza_l_s.StartsWith("\"") && callaza_l_s.EndsWith("\"")) callaza_l_s = callaza_l_s.Substring(1, callaza_l_s.Length - 2);
            if (!callaza_l_s.StartsWith("@")) callaza_l_s = "@" + callaza_l_s;
            return callaza_l_s;
        }

        #endregion

        #region Execution

        /// <summary>
        /// Runs a statement (with parameters) and returns the open recordset.
        /// </summary>
        public static SAPbobsCOM.Recordset CALLAZA_m_Execute(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sSql, params object[] callaza_a_aValues)
        {
            if (callaza_a_sboCompany == null)
            {
                throw new InvalidOperationException("CALLAZA_DbCommand: no DI company");
            }
            SAPbobsCOM.Recordset callaza_l_rs = (SAPbobsCOM.Recordset)callaza_a_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            object[] callaza_l_aValues = callaza_a_aValues ?? new object[0];
            for (int i = 0; i < callaza_l_aValues.Length; i++)
            {
                if (callaza_l_aValues[i] is CALLAZA_DbNull) callaza_l_aValues[i] = null;
                else if (callaza_l_aValues[i] is bool b) callaza_l_aValues[i] = b ? "Y" : "N";
            }
            callaza_l_rs.DoQuery(callaza_a_sSql, callaza_l_aValues);
            return callaza_l_rs;
        }

        /// <summary>
        /// Runs a query (with parameters) and returns its rows as a DataTable.
        /// </summary>
        public static DataTable CALLAZA_m_Query(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sSql, params object[] callaza_a_aValues)
        {
            SAPbobsCOM.Recordset callaza_l_rs = CALLAZA_m_Execute(callaza_a_sboCompany, callaza_a_sSql, callaza_a_aValues);
            return CALLAZA_m_RecordsetToDataTable(callaza_l_rs);
        }

        /// <summary>
        /// First value of the first row as text, "" when there is no row.
        /// </summary>
        public static string CALLAZA_m_QueryValue(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sSql, params object[] callaza_a_aValues)
        {
            SAPbobsCOM.Recordset callaza_l_rs = CALLAZA_m_Execute(callaza_a_sboCompany, callaza_a_sSql, callaza_a_aValues);
            if (callaza_l_rs.RecordCount <= 0)
            {
                return "";
            }
            callaza_l_rs.MoveFirst();
            foreach (SAPbobsCOM.Field callaza_l_f in callaza_l_rs.Fields)
            {
                return CALLAZA_m_ValueToString(callaza_l_f.Value);
            }
            return "";
        }

        /// <summary>
        /// Copies a recordset into a DataTable. Integer and decimal values keep their type; dates
        /// become text "yyyyMMdd" (the SQL form the add-on passes dates in); everything else is
        /// text. NULL stays DBNull.
        /// </summary>
        public static DataTable CALLAZA_m_RecordsetToDataTable(SAPbobsCOM.Recordset callaza_a_rs)
        {
            DataTable callaza_l_dt = new DataTable("CALLAZA_Data");
            callaza_l_dt.Locale = CultureInfo.InvariantCulture;

            List<string> callaza_l_lstNames = new List<string>();
            foreach (SAPbobsCOM.Field callaza_l_f in callaza_a_rs.Fields)
            {
                callaza_l_lstNames.Add(callaza_l_f.Name);
            }

            List<object[]> callaza_l_lstRows = new List<object[]>();
            int callaza_l_iCount = callaza_a_rs.RecordCount;
            if (callaza_l_iCount > 0)
            {
                callaza_a_rs.MoveFirst();
                for (int r = 0; r < callaza_l_iCount; r++)
                {
                    object[] callaza_l_aRow = new object[callaza_l_lstNames.Count];
                    int c = 0;
                    foreach (SAPbobsCOM.Field callaza_l_f in callaza_a_rs.Fields)
                    {
                        if (c < callaza_l_aRow.Length) callaza_l_aRow[c] = callaza_l_f.Value;
                        c++;
                    }
                    callaza_l_lstRows.Add(callaza_l_aRow);
                    callaza_a_rs.MoveNext();
                }
            }

            // column types from the values
            for (int c = 0; c < callaza_l_lstNames.Count; c++)
            {
                Type callaza_l_type = null;
                bool callaza_l_bMixed = false;
                foreach (object[] callaza_l_aRow in callaza_l_lstRows)
                {
                    object v = callaza_l_aRow[c];
                    if (v == null || v is DBNull) continue;
                    Type t = CALLAZA_m_ColumnType(v);
                    if (callaza_l_type == null) callaza_l_type = t;
                    else if (callaza_l_type != t)
                    {
                        if ((callaza_l_type == typeof(int) || callaza_l_type == typeof(long) || callaza_l_type == typeof(decimal))
                            && (t == typeof(int) || t == typeof(long) || t == typeof(decimal)))
                        {
                            callaza_l_type = (callaza_l_type == typeof(decimal) || t == typeof(decimal)) ? typeof(decimal) : typeof(long);
                        }
                        else
                        {
                            callaza_l_bMixed = true;
                        }
                    }
                }
                if (callaza_l_type == null || callaza_l_bMixed) callaza_l_type = typeof(string);

                string callaza_l_sName = callaza_l_lstNames[c];
                string callaza_l_sUnique = callaza_l_sName;
                int callaza_l_iSuffix = 1;
                while (callaza_l_dt.Columns.Contains(callaza_l_sUnique))
                {
                    callaza_l_sUnique = callaza_l_sName + callaza_l_iSuffix.ToString(CultureInfo.InvariantCulture);
                    callaza_l_iSuffix++;
                }
                callaza_l_dt.Columns.Add(callaza_l_sUnique, callaza_l_type);
            }

            foreach (object[] callaza_l_aRow in callaza_l_lstRows)
            {
                DataRow callaza_l_dr = callaza_l_dt.NewRow();
                for (int c = 0; c < callaza_l_aRow.Length; c++)
                {
                    object v = callaza_l_aRow[c];
                    if (v == null || v is DBNull)
                    {
                        callaza_l_dr[c] = DBNull.Value;
                    }
                    else if (callaza_l_dt.Columns[c].DataType == typeof(string))
                    {
                        callaza_l_dr[c] = CALLAZA_m_ValueToString(v);
                    }
                    else
                    {
                        callaza_l_dr[c] = Convert.ChangeType(v, callaza_l_dt.Columns[c].DataType, CultureInfo.InvariantCulture);
                    }
                }
                callaza_l_dt.Rows.Add(callaza_l_dr);
            }
            callaza_l_dt.AcceptChanges();
            return callaza_l_dt;
        }

        private static Type CALLAZA_m_ColumnType(object callaza_a_oValue)
        {
            switch (callaza_a_oValue)
            {
                case short _:
                case byte _:
                case int _:
                    return typeof(int);
                case long _:
                    return typeof(long);
                case decimal _:
                case double _:
                case float _:
                    return typeof(decimal);
                default:
                    return typeof(string);
            }
        }

        /// <summary>
        /// Text of a database value: "" for NULL, "yyyyMMdd" for a date, invariant numbers.
        /// </summary>
        public static string CALLAZA_m_ValueToString(object callaza_a_oValue)
        {
            if (callaza_a_oValue == null || callaza_a_oValue is DBNull)
            {
                return "";
            }
            switch (callaza_a_oValue)
            {
                case string s:
                    return s;
                case DateTime d:
                    return d.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                case decimal m:
                    return m.ToString(CultureInfo.InvariantCulture);
                case double db:
                    return ((decimal)db).ToString(CultureInfo.InvariantCulture);
                case float f:
                    return ((decimal)f).ToString(CultureInfo.InvariantCulture);
                case bool b:
                    return b ? "Y" : "N";
                default:
                    return Convert.ToString(callaza_a_oValue, CultureInfo.InvariantCulture);
            }
        }

        #endregion

        #region Catalogue

        /// <summary>
        /// True when the table exists in the company's schema.
        /// </summary>
        public static bool CALLAZA_m_TableExists(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sTable)
        {
            string callaza_l_s = CALLAZA_m_QueryValue(callaza_a_sboCompany,
                "SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = CURRENT_SCHEMA AND table_name = @p0",
                callaza_a_sTable);
            return callaza_l_s != "" && callaza_l_s != "0";
        }

        /// <summary>
        /// Columns of a table: lower-case name to the database type name ("integer", "numeric",
        /// "date", "character varying" ...). Empty when the table does not exist.
        /// </summary>
        public static Dictionary<string, string> CALLAZA_m_GetColumns(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sTable)
        {
            Dictionary<string, string> callaza_l_dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            DataTable callaza_l_dt = CALLAZA_m_Query(callaza_a_sboCompany,
                "SELECT column_name, data_type FROM information_schema.columns WHERE table_schema = CURRENT_SCHEMA AND table_name = @p0",
                callaza_a_sTable);
            foreach (DataRow callaza_l_dr in callaza_l_dt.Rows)
            {
                callaza_l_dict[callaza_l_dr[0].ToString()] = callaza_l_dr[1].ToString().ToLowerInvariant();
            }
            callaza_l_dt.Dispose();
            return callaza_l_dict;
        }

        /// <summary>
        /// Converts the text of a value (as the forms hold it) to the value to store in a column of
        /// the given database type: numbers parsed, dates parsed, "" into NULL for non-text types.
        /// </summary>
        public static object CALLAZA_m_ValueForColumn(string callaza_a_sDbType, string callaza_a_sValue)
        {
            string callaza_l_sType = (callaza_a_sDbType ?? "").ToLowerInvariant();
            string callaza_l_sValue = callaza_a_sValue ?? "";
            bool callaza_l_bText = callaza_l_sType == "" || callaza_l_sType.Contains("char") || callaza_l_sType == "text";
            if (callaza_l_bText)
            {
                return callaza_l_sValue;
            }
            if (callaza_l_sValue.Trim() == "")
            {
                return CALLAZA_DbNull.CALLAZA_p_Value;
            }
            if (callaza_l_sType == "integer" || callaza_l_sType == "smallint" || callaza_l_sType == "bigint")
            {
                decimal callaza_l_d = CALLAZA_DbConvert.CALLAZA_m_ParseDecimal(callaza_l_sValue);
                return (long)decimal.Round(callaza_l_d, 0, MidpointRounding.AwayFromZero);
            }
            if (callaza_l_sType == "numeric" || callaza_l_sType.Contains("double") || callaza_l_sType == "real" || callaza_l_sType == "money")
            {
                return CALLAZA_DbConvert.CALLAZA_m_ParseDecimal(callaza_l_sValue);
            }
            if (callaza_l_sType == "date" || callaza_l_sType.StartsWith("timestamp"))
            {
                DateTime callaza_l_dt;
                if (CALLAZA_DbConvert.CALLAZA_m_TryParseDate(callaza_l_sValue, out callaza_l_dt))
                {
                    return callaza_l_dt;
                }
                throw new FormatException("CALLAZA_DbCommand: '" + callaza_l_sValue + "' is not a date");
            }
            if (callaza_l_sType == "boolean")
            {
                string v = callaza_l_sValue.Trim().ToUpperInvariant();
                return v == "Y" || v == "TRUE" || v == "1";
            }
            return callaza_l_sValue;
        }

        #endregion
    }

    /// <summary>
    /// Conversions of texts to numbers and dates that the base uses everywhere.
    /// </summary>
    public static class CALLAZA_DbConvert
    {
        private static readonly string[] callaza_i_aDateFormats = new string[]
        {
            "yyyyMMdd", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss", "yyyy.MM.dd", "yyyy/MM/dd",
            "dd.MM.yyyy", "d.M.yyyy", "dd.MM.yy", "d.M.yy", "dd/MM/yyyy", "d/M/yyyy", "dd/MM/yy",
            "dd-MM-yyyy", "dd-MM-yy", "ddMMyyyy", "ddMMyy",
            "dd.MM.yyyy HH:mm:ss", "d.M.yyyy H:mm:ss"
        };

        /// <summary>
        /// Parses a date written as yyyyMMdd, yyyy-MM-dd, dd.MM.yy, dd.MM.yyyy (and a few other
        /// day-first forms); finally any form the invariant culture reads.
        /// </summary>
        public static bool CALLAZA_m_TryParseDate(string callaza_a_sDate, out DateTime callaza_a_dtResult)
        {
            callaza_a_dtResult = DateTime.MinValue;
            string callaza_l_s = (callaza_a_sDate ?? "").Trim();
            if (callaza_l_s == "")
            {
                return false;
            }
            if (DateTime.TryParseExact(callaza_l_s, callaza_i_aDateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out callaza_a_dtResult))
            {
                return true;
            }
            return DateTime.TryParse(callaza_l_s, CultureInfo.InvariantCulture, DateTimeStyles.None, out callaza_a_dtResult);
        }

        /// <summary>
        /// Parses a number written with '.' or ',' as the decimal separator, with or without
        /// thousands separators (space, '.', ',' or apostrophe) and a currency code or sign. An
        /// empty text is 0.
        /// </summary>
        public static decimal CALLAZA_m_ParseDecimal(string callaza_a_sValue)
        {
            decimal callaza_l_d;
            if (!CALLAZA_m_TryParseDecimal(callaza_a_sValue, out callaza_l_d))
            {
                throw new FormatException("'" + callaza_a_sValue + "' is not a number");
            }
            return callaza_l_d;
        }

        public static bool CALLAZA_m_TryParseDecimal(string callaza_a_sValue, out decimal callaza_a_dResult)
        {
            callaza_a_dResult = 0m;
            string callaza_l_s = CALLAZA_m_NormalizeNumber(callaza_a_sValue);
            if (callaza_l_s == "")
            {
                return (callaza_a_sValue ?? "").Trim() == "" || (callaza_a_sValue ?? "").Trim() == "-";
            }
            return decimal.TryParse(callaza_l_s, NumberStyles.Float, CultureInfo.InvariantCulture, out callaza_a_dResult);
        }

        /// <summary>
        /// Number text in invariant form ("-1234.56"), "" when the text holds no digit.
        /// </summary>
        public static string CALLAZA_m_NormalizeNumber(string callaza_a_sValue)
        {
            string callaza_l_s = (callaza_a_sValue ?? "").Trim();
            if (callaza_l_s == "")
            {
                return "";
            }
            // exponent form stays as it is
            if (Regex.IsMatch(callaza_l_s, "^[-+]?[0-9]*\\.?[0-9]+[eE][-+]?[0-9]+$"))
            {
                return callaza_l_s;
            }
            StringBuilder callaza_l_sb = new StringBuilder();
            bool callaza_l_bNegative = false;
            foreach (char ch in callaza_l_s)
            {
                if (char.IsDigit(ch) || ch == '.' || ch == ',')
                {
                    callaza_l_sb.Append(ch);
                }
                else if (ch == '-' && callaza_l_sb.Length == 0)
                {
                    callaza_l_bNegative = true;
                }
                // spaces, non-breaking spaces, apostrophes, currency codes and signs are dropped
            }
            string callaza_l_sDigits = callaza_l_sb.ToString();
            if (callaza_l_sDigits.IndexOfAny("0123456789".ToCharArray()) < 0)
            {
                return "";
            }
            int callaza_l_iDot = callaza_l_sDigits.LastIndexOf('.');
            int callaza_l_iComma = callaza_l_sDigits.LastIndexOf(',');
            char callaza_l_cDecimal = '\0';
            if (callaza_l_iDot >= 0 && callaza_l_iComma >= 0)
            {
                callaza_l_cDecimal = callaza_l_iDot > callaza_l_iComma ? '.' : ',';
            }
            else if (callaza_l_iDot >= 0 || callaza_l_iComma >= 0)
            {
                char callaza_l_cSep = callaza_l_iDot >= 0 ? '.' : ',';
                int callaza_l_iCount = callaza_l_sDigits.Split(callaza_l_cSep).Length - 1;
                // a single separator is the decimal separator; several are thousands separators
                callaza_l_cDecimal = callaza_l_iCount == 1 ? callaza_l_cSep : '\0';
            }
            StringBuilder callaza_l_sbOut = new StringBuilder();
            if (callaza_l_bNegative) callaza_l_sbOut.Append('-');
            int callaza_l_iDecimalPos = callaza_l_cDecimal == '\0' ? -1 : callaza_l_sDigits.LastIndexOf(callaza_l_cDecimal);
            for (int i = 0; i < callaza_l_sDigits.Length; i++)
            {
                char ch = callaza_l_sDigits[i];
                if (char.IsDigit(ch)) callaza_l_sbOut.Append(ch);
                else if (i == callaza_l_iDecimalPos) callaza_l_sbOut.Append('.');
            }
            return callaza_l_sbOut.ToString();
        }
    }
}
