// Stand-in for the base framework's stored-procedure runner (CALLAZA.Base.StoredProcs): checks that
// the procedure exists in the company schema, calls it through the DI stand-in and turns its first
// result row into a CALLAZA_ResultSP (column 0 = error code, "0" = OK; column 1 = message). A call
// to a procedure that does not exist ends as an error.
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Text;
using CALLAZA.Base.DataProvider;

namespace CALLAZA.Base.StoredProcs
{
    public class CALLAZA_StoredProc
    {
        private readonly CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsAddOn;
        private readonly SAPbobsCOM.Company callaza_i_sboCompany;

        public CALLAZA_StoredProc(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn, SAPbobsCOM.Company callaza_a_sboCompany)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sboCompany = callaza_a_sboCompany;
        }

        /// <summary>
        /// True when a procedure of this name exists in the current schema (through the
        /// SYS.OBJECTS catalogue view the add-on's own check uses).
        /// </summary>
        public bool CALLAZA_m_ExistsSP(string callaza_a_sNameSP)
        {
            string callaza_l_s = CALLAZA_DbCommand.CALLAZA_m_QueryValue(callaza_i_sboCompany,
                "SELECT COUNT(*) FROM SYS.OBJECTS WHERE SCHEMA_NAME = CURRENT_SCHEMA AND OBJECT_TYPE = 'PROCEDURE' AND OBJECT_NAME = @p0",
                callaza_a_sNameSP);
            return callaza_l_s != "" && callaza_l_s != "0";
        }

        /// <summary>
        /// Calls the procedure with the parameters (strings and numbers; others as text).
        /// </summary>
        public CALLAZA_ResultSP CALLAZA_m_RunSP(string callaza_a_sNameSP, ArrayList callaza_a_alParams)
        {
            CALLAZA_ResultSP callaza_l_res = new CALLAZA_ResultSP();
            try
            {
                if (!CALLAZA_m_ExistsSP(callaza_a_sNameSP))
                {
                    callaza_l_res.CALLAZA_p_IsError = true;
                    callaza_l_res.CALLAZA_p_ErrorCode = "CALLAZA_ERROR";
                    callaza_l_res.CALLAZA_p_ErrorMsg = CALLAZA_m_Message("CALLAZA_m_RunSP_01", "Stored procedure {0} does not exist.", callaza_a_sNameSP);
                    callaza_l_res.CALLAZA_p_ResultTable = new DataTable();
                    return callaza_l_res;
                }

                object[] callaza_l_aValues = new object[callaza_a_alParams == null ? 0 : callaza_a_alParams.Count];
                StringBuilder callaza_l_sb = new StringBuilder();
                callaza_l_sb.Append("CALL ").Append(CALLAZA_DbCommand.CALLAZA_m_QuoteName(callaza_a_sNameSP)).Append(" (");
                for (int i = 0; i < callaza_l_aValues.Length; i++)
                {
                    object callaza_l_o = callaza_a_alParams[i];
                    if (!(callaza_l_o == null || callaza_l_o is string || callaza_l_o is int || callaza_l_o is long || callaza_l_o is short || callaza_l_o is decimal || callaza_l_o is double || callaza_l_o is DateTime))
                    {
                        callaza_l_o = Convert.ToString(callaza_l_o, CultureInfo.InvariantCulture);
                    }
                    callaza_l_aValues[i] = callaza_l_o;
                    if (i > 0) callaza_l_sb.Append(", ");
                    callaza_l_sb.Append("@p").Append(i.ToString(CultureInfo.InvariantCulture));
                }
                callaza_l_sb.Append(")");

                if (callaza_i_clsAddOn != null) callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();
                DataTable callaza_l_dt = CALLAZA_DbCommand.CALLAZA_m_Query(callaza_i_sboCompany, callaza_l_sb.ToString(), callaza_l_aValues);

                callaza_l_res.CALLAZA_p_SboReturnCode = "0";
                if (callaza_l_dt.Rows.Count > 0 && callaza_l_dt.Columns.Count > 0)
                {
                    callaza_l_res.CALLAZA_p_ErrorCode = callaza_l_dt.Rows[0][0].ToString();
                    callaza_l_res.CALLAZA_p_IsError = callaza_l_res.CALLAZA_p_ErrorCode != "0";
                    if (callaza_l_res.CALLAZA_p_IsError && callaza_l_dt.Columns.Count > 1)
                    {
                        callaza_l_res.CALLAZA_p_ErrorMsg = callaza_l_dt.Rows[0][1].ToString();
                    }
                    callaza_l_res.CALLAZA_p_IsResultTableNullRows = false;
                }
                else
                {
                    // a procedure that returns no rows ran its statements without an error
                    callaza_l_res.CALLAZA_p_IsError = false;
                }
                callaza_l_res.CALLAZA_p_ResultTable = callaza_l_dt;
            }
            catch (Exception ex)
            {
                callaza_l_res.CALLAZA_p_IsError = true;
                callaza_l_res.CALLAZA_p_ErrorCode = "CALLAZA_ERROR";
                callaza_l_res.CALLAZA_p_ErrorMsg = CALLAZA_m_Message("CALLAZA_m_RunSP_02", "Stored procedure {0} failed:", callaza_a_sNameSP) + "\r\n" + ex.Message;
                callaza_l_res.CALLAZA_p_ResultTable = new DataTable();
            }
            return callaza_l_res;
        }

        private static string CALLAZA_m_Message(string callaza_a_sKey, string callaza_a_sDefault, string callaza_a_sName)
        {
            string callaza_l_s = "";
            try
            {
                callaza_l_s = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_StoredProc", callaza_a_sKey);
            }
            catch
            {
                callaza_l_s = "";
            }
            if (string.IsNullOrEmpty(callaza_l_s) || callaza_l_s == callaza_a_sKey)
            {
                callaza_l_s = callaza_a_sDefault;
            }
            return callaza_l_s.Replace("%par1%", callaza_a_sName).Replace("{0}", callaza_a_sName);
        }
    }
}
