// Stand-in for the base framework's code-list loader (CALLAZA.Base.CodeListSql): replaces the rows
// of the add-on's code-list tables with those of a code-list file, through the DI stand-in.
//
// Code-list file (XML, read with its XSD when one is given): table "CodeList" (CLC, Version), table
// "SubCodeList" with one row per code-list table (SboTable = the user table's name without "@",
// e.g. CALLAZA_IOMJ; Records = its row count), and for every SubCodeList row a table of the same
// name (SboTable) whose columns are columns of the user table (Code, Name, U_...). Rows without a
// Code get the next numbers padded to 8 characters; Name defaults to Code. Only the SubCodeList
// tables whose name contains the add-on's prefix namespace (or its second prefix) are loaded.
// Delete: every such table loses the rows whose marker column (e.g. U_CALLAZA_CALLAZA) holds the
// marker value (e.g. CALLAZA), i.e. the rows an earlier code list brought; a table without the
// marker column loses all rows. After a complete load the segment's version row gets the code-list
// version (U_CL = the work table's CL_FV).
// Work table keys read: START, CL_XML, CL_XSD, CL_FV, TABLE (version table), ACOD (add-on code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using CALLAZA.Base.DataProvider;
using CALLAZA.Base.Record;

namespace CALLAZA.Base.CodeListSql
{
    public delegate void callaza_InsertingEventHandler(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs);
    public delegate void callaza_DeletingEventHandler(object sender, CALLAZA_DeletingEventArgs callaza_EventArgs);

    /// <summary>Progress of the loading of rows.</summary>
    public class CALLAZA_InsertingEventArgs : EventArgs
    {
        public CALLAZA_InsertingEventArgs(int callaza_a_iMax, int callaza_a_iCurrent, string callaza_a_sObject, string callaza_a_sMessage, int callaza_a_iRows, int callaza_a_iRow)
        {
            CALLAZA_p_InsertingProgressMaxValue = callaza_a_iMax;
            CALLAZA_p_InsertingProgressCurrentValue = callaza_a_iCurrent;
            CALLAZA_p_InsertingCurrentObject = callaza_a_sObject ?? "";
            CALLAZA_p_InsertingCurrentMessage = callaza_a_sMessage ?? "";
            CALLAZA_p_InsertingTableRowsCount = callaza_a_iRows;
            CALLAZA_p_InsertingTableCurrentRow = callaza_a_iRow;
        }

        public int CALLAZA_p_InsertingProgressMaxValue { get; private set; }
        public int CALLAZA_p_InsertingProgressCurrentValue { get; private set; }
        public string CALLAZA_p_InsertingCurrentObject { get; private set; }
        public string CALLAZA_p_InsertingCurrentMessage { get; private set; }
        public int CALLAZA_p_InsertingTableRowsCount { get; private set; }
        public int CALLAZA_p_InsertingTableCurrentRow { get; private set; }
    }

    /// <summary>Progress of the deleting of old rows.</summary>
    public class CALLAZA_DeletingEventArgs : EventArgs
    {
        public CALLAZA_DeletingEventArgs(int callaza_a_iMax, int callaza_a_iCurrent, string callaza_a_sObject, string callaza_a_sMessage)
        {
            CALLAZA_p_DeletingProgressMaxValue = callaza_a_iMax;
            CALLAZA_p_DeletingProgressCurrentValue = callaza_a_iCurrent;
            CALLAZA_p_DeletingCurrentObject = callaza_a_sObject ?? "";
            CALLAZA_p_DeletingCurrentMessage = callaza_a_sMessage ?? "";
        }

        public int CALLAZA_p_DeletingProgressMaxValue { get; private set; }
        public int CALLAZA_p_DeletingProgressCurrentValue { get; private set; }
        public string CALLAZA_p_DeletingCurrentObject { get; private set; }
        public string CALLAZA_p_DeletingCurrentMessage { get; private set; }
    }

    public class CALLAZA_CodeListSQL
    {
        private const int callaza_c_iBatch = 100;

        private readonly CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsAddOn;
        private readonly SAPbobsCOM.Company callaza_i_sboCompany;
        private readonly StreamWriter callaza_i_swLog;

        public event callaza_InsertingEventHandler callaza_Inserting;
        public event callaza_DeletingEventHandler callaza_Deleting;

        public CALLAZA_CodeListSQL(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn, SAPbobsCOM.Company callaza_a_sboCompany, ref StreamWriter callaza_a_swLog)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sboCompany = callaza_a_sboCompany;
            callaza_i_swLog = callaza_a_swLog;
            CALLAZA_p_ProcessMessageWidth = 60;
            CALLAZA_p_GenOK = "OK";
            CALLAZA_p_GenChyba = "ERROR";
            CALLAZA_p_GenStorno = "CANCELLED";
        }

        /// <summary>Set (from another thread) to stop the work after the current step.</summary>
        public bool CALLAZA_p_Storno { get; set; }
        /// <summary>Width the step texts of the log are padded to before the result word.</summary>
        public int CALLAZA_p_ProcessMessageWidth { get; set; }
        public string CALLAZA_p_GenOK { get; set; }
        public string CALLAZA_p_GenChyba { get; set; }
        public string CALLAZA_p_GenStorno { get; set; }

        #region Delete

        /// <summary>
        /// Deletes the rows that earlier code lists brought into the code-list tables of the file.
        /// </summary>
        public bool CALLAZA_m_DeleteCodeListFromSQL(Hashtable callaza_a_htWork, string callaza_a_sMarkerField, string callaza_a_sMarkerValue, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
        {
            DataSet callaza_l_ds = null;
            try
            {
                if (!CALLAZA_m_Start(callaza_a_htWork)) return false;
                callaza_l_ds = CALLAZA_m_ReadCodeList(callaza_a_htWork);
                foreach (string callaza_l_sTable in CALLAZA_m_Tables(callaza_l_ds))
                {
                    if (CALLAZA_p_Storno)
                    {
                        CALLAZA_m_Log(callaza_l_sTable, CALLAZA_p_GenStorno);
                        return false;
                    }
                    string callaza_l_sUserTable = CALLAZA_DbCommand.CALLAZA_m_UserTableName(callaza_l_sTable);
                    string callaza_l_sStep = "DELETE " + callaza_l_sUserTable;
                    CALLAZA_m_OnDeleting(new CALLAZA_DeletingEventArgs(callaza_a_iMaxCounter, callaza_a_iIncrementCount, callaza_l_sTable, callaza_l_sStep));
                    try
                    {
                        Dictionary<string, string> callaza_l_dictColumns = CALLAZA_UserTable.CALLAZA_m_Columns(callaza_i_sboCompany, callaza_l_sUserTable);
                        if (callaza_l_dictColumns.Count == 0)
                        {
                            throw new InvalidOperationException("table " + callaza_l_sUserTable + " does not exist");
                        }
                        if (!string.IsNullOrEmpty(callaza_a_sMarkerField) && callaza_l_dictColumns.ContainsKey(callaza_a_sMarkerField))
                        {
                            CALLAZA_DbCommand.CALLAZA_m_Execute(callaza_i_sboCompany,
                                "DELETE FROM " + CALLAZA_DbCommand.CALLAZA_m_QuoteName(callaza_l_sUserTable) + " WHERE " + CALLAZA_DbCommand.CALLAZA_m_ColumnName(callaza_a_sMarkerField) + " = @p0",
                                callaza_a_sMarkerValue ?? "");
                        }
                        else
                        {
                            CALLAZA_DbCommand.CALLAZA_m_Execute(callaza_i_sboCompany, "DELETE FROM " + CALLAZA_DbCommand.CALLAZA_m_QuoteName(callaza_l_sUserTable));
                        }
                        CALLAZA_m_Log(callaza_l_sStep, CALLAZA_p_GenOK);
                    }
                    catch (Exception ex)
                    {
                        CALLAZA_m_Log(callaza_l_sStep, CALLAZA_p_GenChyba);
                        CALLAZA_m_LogText(ex.Message);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                CALLAZA_m_LogText(ex.Message);
                return false;
            }
            finally
            {
                if (callaza_l_ds != null) callaza_l_ds.Dispose();
            }
        }

        #endregion

        #region Insert

        /// <summary>
        /// Loads the rows of the code-list tables of the file and records the code-list version
        /// in the segment's version row.
        /// </summary>
        public bool CALLAZA_m_InsertCodeListToSQL(Hashtable callaza_a_htWork, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
        {
            DataSet callaza_l_ds = null;
            try
            {
                if (!CALLAZA_m_Start(callaza_a_htWork)) return false;
                callaza_l_ds = CALLAZA_m_ReadCodeList(callaza_a_htWork);
                foreach (string callaza_l_sTable in CALLAZA_m_Tables(callaza_l_ds))
                {
                    if (CALLAZA_p_Storno)
                    {
                        CALLAZA_m_Log(callaza_l_sTable, CALLAZA_p_GenStorno);
                        return false;
                    }
                    if (!CALLAZA_m_InsertTable(callaza_l_ds, callaza_l_sTable, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount))
                    {
                        return false;
                    }
                }

                string callaza_l_sVersion = callaza_a_htWork["CL_FV"] == null ? "" : callaza_a_htWork["CL_FV"].ToString();
                string callaza_l_sVersionTable = callaza_a_htWork["TABLE"] == null ? "" : callaza_a_htWork["TABLE"].ToString();
                string callaza_l_sCode = callaza_a_htWork["ACOD"] == null ? (callaza_i_clsAddOn == null ? "" : callaza_i_clsAddOn.CALLAZA_p_AddOnCode) : callaza_a_htWork["ACOD"].ToString();
                if (callaza_l_sVersion != "" && callaza_l_sVersionTable != "" && callaza_i_clsAddOn != null && callaza_i_clsAddOn.CALLAZA_p_Bussiness != null)
                {
                    Hashtable callaza_l_ht = new Hashtable();
                    callaza_l_ht["cl"] = callaza_l_sVersion;
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_WriteVersionTable88(callaza_l_sVersionTable, callaza_l_sCode, callaza_l_ht);
                    CALLAZA_m_Log("VERSION " + callaza_l_sCode + " CL=" + callaza_l_sVersion, CALLAZA_p_GenOK);
                }
                return true;
            }
            catch (Exception ex)
            {
                CALLAZA_m_LogText(ex.Message);
                return false;
            }
            finally
            {
                if (callaza_l_ds != null) callaza_l_ds.Dispose();
            }
        }

        private bool CALLAZA_m_InsertTable(DataSet callaza_a_ds, string callaza_a_sTable, int callaza_a_iMax, ref int callaza_a_iInc)
        {
            string callaza_l_sUserTable = CALLAZA_DbCommand.CALLAZA_m_UserTableName(callaza_a_sTable);
            string callaza_l_sStep = "INSERT " + callaza_l_sUserTable;
            DataTable callaza_l_dtData = CALLAZA_m_DataTable(callaza_a_ds, callaza_a_sTable);
            int callaza_l_iRows = callaza_l_dtData == null ? 0 : callaza_l_dtData.Rows.Count;
            callaza_a_iInc++;
            CALLAZA_m_OnInserting(new CALLAZA_InsertingEventArgs(callaza_a_iMax, callaza_a_iInc, callaza_a_sTable, callaza_l_sStep, callaza_l_iRows, 0));
            try
            {
                Dictionary<string, string> callaza_l_dictColumns = CALLAZA_UserTable.CALLAZA_m_Columns(callaza_i_sboCompany, callaza_l_sUserTable);
                if (callaza_l_dictColumns.Count == 0)
                {
                    throw new InvalidOperationException("table " + callaza_l_sUserTable + " does not exist");
                }
                if (callaza_l_dtData == null)
                {
                    CALLAZA_m_Log(callaza_l_sStep + " (0)", CALLAZA_p_GenOK);
                    return true;
                }

                // columns of the file that are columns of the table
                List<string> callaza_l_lstColumns = new List<string>();
                foreach (DataColumn callaza_l_dc in callaza_l_dtData.Columns)
                {
                    if (callaza_l_dictColumns.ContainsKey(callaza_l_dc.ColumnName) && !callaza_l_lstColumns.Exists(x => string.Equals(x, callaza_l_dc.ColumnName, StringComparison.OrdinalIgnoreCase)))
                    {
                        callaza_l_lstColumns.Add(callaza_l_dc.ColumnName);
                    }
                }
                bool callaza_l_bHasCode = callaza_l_lstColumns.Exists(x => string.Equals(x, "Code", StringComparison.OrdinalIgnoreCase));
                bool callaza_l_bHasName = callaza_l_lstColumns.Exists(x => string.Equals(x, "Name", StringComparison.OrdinalIgnoreCase));
                long callaza_l_lNext = callaza_l_bHasCode ? 0 : CALLAZA_UserTable.CALLAZA_m_NextKey(callaza_i_sboCompany, callaza_l_sUserTable);

                List<string> callaza_l_lstNames = new List<string>();
                if (!callaza_l_bHasCode) callaza_l_lstNames.Add("Code");
                if (!callaza_l_bHasName && callaza_l_dictColumns.ContainsKey("name")) callaza_l_lstNames.Add("Name");
                foreach (string c in callaza_l_lstColumns) callaza_l_lstNames.Add(CALLAZA_DbCommand.CALLAZA_m_ColumnName(c));

                StringBuilder callaza_l_sb = new StringBuilder();
                List<object> callaza_l_lstValues = new List<object>();
                int callaza_l_iInBatch = 0;
                for (int r = 0; r < callaza_l_dtData.Rows.Count; r++)
                {
                    if (CALLAZA_p_Storno)
                    {
                        CALLAZA_m_Log(callaza_l_sStep, CALLAZA_p_GenStorno);
                        return false;
                    }
                    DataRow callaza_l_dr = callaza_l_dtData.Rows[r];
                    string callaza_l_sCode = callaza_l_bHasCode ? CALLAZA_DbCommand.CALLAZA_m_ValueToString(callaza_l_dr["Code"]) : CALLAZA_UserTable.CALLAZA_m_Code((callaza_l_lNext++).ToString(CultureInfo.InvariantCulture));
                    List<object> callaza_l_lstRow = new List<object>();
                    if (!callaza_l_bHasCode) callaza_l_lstRow.Add(callaza_l_sCode);
                    if (!callaza_l_bHasName && callaza_l_dictColumns.ContainsKey("name")) callaza_l_lstRow.Add(callaza_l_sCode);
                    foreach (string c in callaza_l_lstColumns)
                    {
                        string callaza_l_sType;
                        callaza_l_dictColumns.TryGetValue(c, out callaza_l_sType);
                        object v = callaza_l_dr[c];
                        string callaza_l_sValue = v is DateTime ? ((DateTime)v).ToString("yyyyMMdd", CultureInfo.InvariantCulture) : CALLAZA_DbCommand.CALLAZA_m_ValueToString(v);
                        callaza_l_lstRow.Add(CALLAZA_DbCommand.CALLAZA_m_ValueForColumn(callaza_l_sType, callaza_l_sValue));
                    }

                    callaza_l_sb.Append(callaza_l_iInBatch == 0 ? "" : ", ").Append("(");
                    for (int i = 0; i < callaza_l_lstRow.Count; i++)
                    {
                        if (i > 0) callaza_l_sb.Append(", ");
                        callaza_l_sb.Append("@p").Append(callaza_l_lstValues.Count.ToString(CultureInfo.InvariantCulture));
                        callaza_l_lstValues.Add(callaza_l_lstRow[i]);
                    }
                    callaza_l_sb.Append(")");
                    callaza_l_iInBatch++;
                    callaza_a_iInc++;

                    if (callaza_l_iInBatch >= callaza_c_iBatch || r == callaza_l_dtData.Rows.Count - 1)
                    {
                        CALLAZA_DbCommand.CALLAZA_m_Execute(callaza_i_sboCompany,
                            "INSERT INTO " + CALLAZA_DbCommand.CALLAZA_m_QuoteName(callaza_l_sUserTable) + " (" + string.Join(", ", callaza_l_lstNames.ToArray()) + ") VALUES " + callaza_l_sb.ToString(),
                            callaza_l_lstValues.ToArray());
                        callaza_l_sb.Length = 0;
                        callaza_l_lstValues.Clear();
                        callaza_l_iInBatch = 0;
                        CALLAZA_m_OnInserting(new CALLAZA_InsertingEventArgs(callaza_a_iMax, callaza_a_iInc, callaza_a_sTable, callaza_l_sStep, callaza_l_iRows, r + 1));
                    }
                }
                CALLAZA_m_Log(callaza_l_sStep + " (" + callaza_l_iRows.ToString(CultureInfo.InvariantCulture) + ")", CALLAZA_p_GenOK);
                return true;
            }
            catch (Exception ex)
            {
                CALLAZA_m_Log(callaza_l_sStep, CALLAZA_p_GenChyba);
                CALLAZA_m_LogText(ex.Message);
                return false;
            }
        }

        #endregion

        #region File

        private bool CALLAZA_m_Start(Hashtable callaza_a_htWork)
        {
            if (callaza_a_htWork == null)
            {
                CALLAZA_m_LogText("no work table");
                return false;
            }
            if (callaza_a_htWork.ContainsKey("START") && callaza_a_htWork["START"] is bool && !(bool)callaza_a_htWork["START"])
            {
                CALLAZA_m_Log("START", CALLAZA_p_GenChyba);
                return false;
            }
            return true;
        }

        private DataSet CALLAZA_m_ReadCodeList(Hashtable callaza_a_htWork)
        {
            string callaza_l_sXml = callaza_a_htWork["CL_XML"] == null ? "" : callaza_a_htWork["CL_XML"].ToString();
            string callaza_l_sXsd = callaza_a_htWork["CL_XSD"] == null ? "" : callaza_a_htWork["CL_XSD"].ToString();
            if (callaza_l_sXml == "" || !File.Exists(callaza_l_sXml))
            {
                throw new FileNotFoundException("code list file not found: " + callaza_l_sXml);
            }
            DataSet callaza_l_ds = new DataSet();
            callaza_l_ds.Locale = CultureInfo.InvariantCulture;
            if (callaza_l_sXsd != "" && File.Exists(callaza_l_sXsd))
            {
                callaza_l_ds.ReadXmlSchema(callaza_l_sXsd);
            }
            callaza_l_ds.ReadXml(callaza_l_sXml);
            return callaza_l_ds;
        }

        /// <summary>Names of the code-list tables of the file that belong to the add-on.</summary>
        private List<string> CALLAZA_m_Tables(DataSet callaza_a_ds)
        {
            List<string> callaza_l_lst = new List<string>();
            if (!callaza_a_ds.Tables.Contains("SubCodeList"))
            {
                return callaza_l_lst;
            }
            string callaza_l_sPrefix = callaza_i_clsAddOn == null ? "" : (callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace ?? "");
            string callaza_l_sPrefix2 = callaza_i_clsAddOn == null ? "" : (callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace2 ?? "");
            foreach (DataRow callaza_l_dr in callaza_a_ds.Tables["SubCodeList"].Rows)
            {
                string callaza_l_sTable = callaza_l_dr["SboTable"].ToString().Trim().TrimStart('@');
                if (callaza_l_sTable == "") continue;
                if ((callaza_l_sPrefix != "" && callaza_l_sTable.IndexOf(callaza_l_sPrefix, StringComparison.Ordinal) != -1)
                    || (callaza_l_sPrefix2 != "" && callaza_l_sTable.IndexOf(callaza_l_sPrefix2, StringComparison.Ordinal) != -1))
                {
                    if (!callaza_l_lst.Contains(callaza_l_sTable)) callaza_l_lst.Add(callaza_l_sTable);
                }
            }
            return callaza_l_lst;
        }

        private static DataTable CALLAZA_m_DataTable(DataSet callaza_a_ds, string callaza_a_sTable)
        {
            if (callaza_a_ds.Tables.Contains(callaza_a_sTable)) return callaza_a_ds.Tables[callaza_a_sTable];
            if (callaza_a_ds.Tables.Contains("@" + callaza_a_sTable)) return callaza_a_ds.Tables["@" + callaza_a_sTable];
            return null;
        }

        #endregion

        #region Events and log

        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_a_e)
        {
            callaza_Inserting?.Invoke(this, callaza_a_e);
        }

        private void CALLAZA_m_OnDeleting(CALLAZA_DeletingEventArgs callaza_a_e)
        {
            callaza_Deleting?.Invoke(this, callaza_a_e);
        }

        private void CALLAZA_m_Log(string callaza_a_sStep, string callaza_a_sResult)
        {
            int callaza_l_iWidth = Math.Max(0, CALLAZA_p_ProcessMessageWidth);
            CALLAZA_m_LogText((callaza_a_sStep ?? "").PadRight(callaza_l_iWidth, '.') + " " + callaza_a_sResult);
        }

        private void CALLAZA_m_LogText(string callaza_a_sText)
        {
            CALLAZA.Base.UpgradeLog.CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_a_sText);
        }

        #endregion
    }
}
