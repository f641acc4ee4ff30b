// Stand-in for the base framework's loader of user-field valid values (CALLAZA.Base.UdfProcessor),
// the second step of the code-list import.
//
// ComboUdf file (XML, read with its XSD when one is given): table "UDF", one row per valid value:
// TableID (table of the field, e.g. OCRD or @CALLAZA_IOHLA), AliasID (field without "U_"),
// FldValue (value), Descr (description). The values are stored in the company's valid-values
// table "UFD1" (columns "TableID", "AliasID", "FldValue", "Descr", quoted as written): for each
// field of the file its old values are deleted and the file's values inserted. A company without
// that table gets nothing stored and the log says so.
// Work table keys read: START, CL_UDFXML, CL_UDFXSD.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using CALLAZA.Base.DataProvider;

namespace CALLAZA.Base.UdfProcessor
{
    public delegate void callaza_InsertingEventHandler(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs);

    /// <summary>Progress of the loading of valid values.</summary>
    public class CALLAZA_InsertingEventArgs : EventArgs
    {
        public CALLAZA_InsertingEventArgs(int callaza_a_iMax, int callaza_a_iCurrent, string callaza_a_sObject, string callaza_a_sMessage)
        {
            CALLAZA_p_InsertingProgressMaxValue = callaza_a_iMax;
            CALLAZA_p_InsertingProgressCurrentValue = callaza_a_iCurrent;
            CALLAZA_p_InsertingCurrentObject = callaza_a_sObject ?? "";
            CALLAZA_p_InsertingCurrentMessage = callaza_a_sMessage ?? "";
        }

        public int CALLAZA_p_InsertingProgressMaxValue { get; private set; }
        public int CALLAZA_p_InsertingProgressCurrentValue { get; private set; }
        public string CALLAZA_p_InsertingCurrentObject { get; private set; }
        public string CALLAZA_p_InsertingCurrentMessage { get; private set; }
    }

    public class CALLAZA_UdfProcessor
    {
        /// <summary>The company's table of user-field valid values.</summary>
        public const string CALLAZA_c_ValidValuesTable = "UFD1";

        private readonly CALLAZA.Base.Bussiness.CALLAZA_Bussiness callaza_i_clsBussiness;
        private readonly StreamWriter callaza_i_swLog;

        public event callaza_InsertingEventHandler callaza_Inserting;

        public CALLAZA_UdfProcessor(CALLAZA.Base.Bussiness.CALLAZA_Bussiness callaza_a_clsBussiness, ref StreamWriter callaza_a_swLog)
        {
            callaza_i_clsBussiness = callaza_a_clsBussiness;
            callaza_i_swLog = callaza_a_swLog;
            CALLAZA_p_ProcessMessageWidth = 60;
            CALLAZA_p_GenOK = "OK";
            CALLAZA_p_GenChyba = "ERROR";
            CALLAZA_p_GenStorno = "CANCELLED";
        }

        public bool CALLAZA_p_Storno { get; set; }
        public int CALLAZA_p_ProcessMessageWidth { get; set; }
        public string CALLAZA_p_GenOK { get; set; }
        public string CALLAZA_p_GenChyba { get; set; }
        public string CALLAZA_p_GenStorno { get; set; }

        /// <summary>
        /// Loads the valid values of the ComboUdf file; one progress step per value.
        /// </summary>
        public bool CALLAZA_m_StartUdfProcessing(Hashtable callaza_a_htWork, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
        {
            DataSet callaza_l_ds = null;
            try
            {
                if (callaza_a_htWork == null || (callaza_a_htWork["START"] is bool && !(bool)callaza_a_htWork["START"]))
                {
                    CALLAZA_m_Log("START", CALLAZA_p_GenChyba);
                    return false;
                }
                string callaza_l_sXml = callaza_a_htWork["CL_UDFXML"] == null ? "" : callaza_a_htWork["CL_UDFXML"].ToString();
                string callaza_l_sXsd = callaza_a_htWork["CL_UDFXSD"] == null ? "" : callaza_a_htWork["CL_UDFXSD"].ToString();
                if (callaza_l_sXml == "" || !File.Exists(callaza_l_sXml))
                {
                    CALLAZA_m_LogText("ComboUdf file not found: " + callaza_l_sXml);
                    return false;
                }
                callaza_l_ds = new DataSet();
                callaza_l_ds.Locale = CultureInfo.InvariantCulture;
                if (callaza_l_sXsd != "" && File.Exists(callaza_l_sXsd)) callaza_l_ds.ReadXmlSchema(callaza_l_sXsd);
                callaza_l_ds.ReadXml(callaza_l_sXml);
                if (!callaza_l_ds.Tables.Contains("UDF"))
                {
                    CALLAZA_m_Log("UDF (0)", CALLAZA_p_GenOK);
                    return true;
                }
                DataTable callaza_l_dt = callaza_l_ds.Tables["UDF"];
                SAPbobsCOM.Company callaza_l_sboCompany = callaza_i_clsBussiness.CALLAZA_p_SboCompany;
                bool callaza_l_bStore = CALLAZA_DbCommand.CALLAZA_m_TableExists(callaza_l_sboCompany, CALLAZA_c_ValidValuesTable);
                if (!callaza_l_bStore)
                {
                    CALLAZA_m_LogText("no table " + CALLAZA_c_ValidValuesTable + ": valid values not stored");
                }

                HashSet<string> callaza_l_hsCleared = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (DataRow callaza_l_dr in callaza_l_dt.Rows)
                {
                    if (CALLAZA_p_Storno)
                    {
                        CALLAZA_m_Log("UDF", CALLAZA_p_GenStorno);
                        return false;
                    }
                    string callaza_l_sTable = CALLAZA_m_Col(callaza_l_dr, "TableID");
                    string callaza_l_sAlias = CALLAZA_m_Col(callaza_l_dr, "AliasID");
                    if (callaza_l_sAlias.StartsWith("U_", StringComparison.OrdinalIgnoreCase)) callaza_l_sAlias = callaza_l_sAlias.Substring(2);
                    string callaza_l_sValue = CALLAZA_m_Col(callaza_l_dr, "FldValue");
                    string callaza_l_sDescr = CALLAZA_m_Col(callaza_l_dr, "Descr");
                    string callaza_l_sStep = "UDF " + callaza_l_sTable + ".U_" + callaza_l_sAlias + " = " + callaza_l_sValue;
                    callaza_a_iIncrementCount++;
                    callaza_Inserting?.Invoke(this, new CALLAZA_InsertingEventArgs(callaza_a_iMaxCounter, callaza_a_iIncrementCount, callaza_l_sTable + ".U_" + callaza_l_sAlias, callaza_l_sStep));
                    if (!callaza_l_bStore) continue;
                    try
                    {
                        string callaza_l_sField = callaza_l_sTable + "\n" + callaza_l_sAlias;
                        if (callaza_l_hsCleared.Add(callaza_l_sField))
                        {
                            CALLAZA_DbCommand.CALLAZA_m_Execute(callaza_l_sboCompany,
                                "DELETE FROM \"UFD1\" WHERE \"TableID\" = @p0 AND \"AliasID\" = @p1", callaza_l_sTable, callaza_l_sAlias);
                        }
                        CALLAZA_DbCommand.CALLAZA_m_Execute(callaza_l_sboCompany,
                            "INSERT INTO \"UFD1\" (\"TableID\", \"AliasID\", \"FldValue\", \"Descr\") VALUES (@p0, @p1, @p2, @p3)",
                            callaza_l_sTable, callaza_l_sAlias, callaza_l_sValue, callaza_l_sDescr);
                    }
                    catch (Exception ex)
                    {
                        CALLAZA_m_Log(callaza_l_sStep, CALLAZA_p_GenChyba);
                        CALLAZA_m_LogText(ex.Message);
                        return false;
                    }
                }
                CALLAZA_m_Log("UDF (" + callaza_l_dt.Rows.Count.ToString(CultureInfo.InvariantCulture) + ")", CALLAZA_p_GenOK);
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

        private static string CALLAZA_m_Col(DataRow callaza_a_dr, string callaza_a_sColumn)
        {
            foreach (DataColumn callaza_l_dc in callaza_a_dr.Table.Columns)
            {
                if (string.Equals(callaza_l_dc.ColumnName, callaza_a_sColumn, StringComparison.OrdinalIgnoreCase))
                {
                    return CALLAZA_DbCommand.CALLAZA_m_ValueToString(callaza_a_dr[callaza_l_dc]);
                }
            }
            return "";
        }

        private void CALLAZA_m_Log(string callaza_a_sStep, string callaza_a_sResult)
        {
            CALLAZA_m_LogText((callaza_a_sStep ?? "").PadRight(Math.Max(0, CALLAZA_p_ProcessMessageWidth), '.') + " " + callaza_a_sResult);
        }

        private void CALLAZA_m_LogText(string callaza_a_sText)
        {
            CALLAZA.Base.UpgradeLog.CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog,
                callaza_i_clsBussiness == null ? null : callaza_i_clsBussiness.CALLAZA_p_BaseAddOn, callaza_a_sText);
        }
    }
}
