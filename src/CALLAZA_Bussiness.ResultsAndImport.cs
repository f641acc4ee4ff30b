/*
 * Provides business-layer helpers for the add-on. Stored-procedure results are read into
 * DataTables, and each result is turned into a CALLAZA_ResultSP. The public operations (import,
 * check, accumulate, undo accumulation, release) each run a procedure whose name is "sp_" plus the
 * namespace prefix, the add-on code and a suffix. They report progress on the status bar and in
 * message boxes, using texts looked up through CALLAZA_Lang. The field callaza_i_sErrMsg is shared
 * scratch space for those texts, so each method overwrites it before showing it. m_GetSPErrorMsg
 * turns procedure error tokens into readable text for the check and accumulation methods, and
 * m_SetValueFZPOB builds the comma list that m_ImportX passes to its procedure.
 */
#region Using
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.DocumentWizard;
using CALLAZA.Base.Form;
using CALLAZA.Base.Form.DataTable;
using CALLAZA.Base.StoredProcs;

#endregion

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {

        #region Internal functions

        /// <summary>
        /// Copies every record of a recordset into a new DataTable, with one column per field,
        /// named after the field. The recordset must already hold its results; the method rewinds
        /// it and walks it to the end. Any failure is rethrown as a new Exception whose message
        /// starts with the method name.
        /// </summary>
        private DataTable CALLAZA_m_GetDataTableFromRecordSet(SAPbobsCOM.Recordset callaza_a_SboRecordSet)
        {
            DataTable odfx_lcl_Return = new DataTable();
            SAPbobsCOM.Fields odfx_lcl_Fields = null;

            try
            {
                // Runs before any value is turned into text, because the ToString calls below
                // format by the thread's current culture.
                callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();

                // The Fields collection is held in a variable declared outside the try, so the
                // finally block can release it whatever happens.
                odfx_lcl_Fields = callaza_a_SboRecordSet.Fields;

                #region Create data columns from record fields

                foreach (SAPbobsCOM.Field odfx_lcl_Field in odfx_lcl_Fields)
                {
                    // Columns.Add(name) creates string columns, so every value in the returned
                    // table is text, numbers included.
                    odfx_lcl_Return.Columns.Add(odfx_lcl_Field.Name);
                }

                #endregion

                #region Drive data rows from record

                // An empty recordset skips this block and returns a table that has columns but no
                // rows.
                if (callaza_a_SboRecordSet.RecordCount > 0)
                {
                    int callaza_lcl_iRecordCount = callaza_a_SboRecordSet.RecordCount;

                    // Rewinds to the first record, because the cursor may have been moved before
                    // this call.
                    callaza_a_SboRecordSet.MoveFirst();
                    for (int callaza_lcl_iRecord = 0; callaza_lcl_iRecord < callaza_lcl_iRecordCount; callaza_lcl_iRecord++)
                    {
                        #region Create DataRow and move data to it

                        DataRow odfx_lcl_DR = odfx_lcl_Return.NewRow();

                        // The Fields collection read once above is read again for each record,
                        // after MoveNext has moved the recordset to that record.
                        foreach (SAPbobsCOM.Field odfx_lcl_Field in odfx_lcl_Fields)
                        {

                            string odfx_lcl_Value;

                            // Float values go through decimal, so the text has no exponent form.
                            // For example, a double 0.00001 gives "0.00001" here, where
                            // double.ToString would give "1E-05".
                            if (odfx_lcl_Field.Type == SAPbobsCOM.BoFieldTypes.db_Float)
                            {
                                odfx_lcl_Value = Convert.ToDecimal(odfx_lcl_Field.Value).ToString();
                            }
                            else
                            {
                                odfx_lcl_Value = odfx_lcl_Field.Value.ToString();
                            }

                            odfx_lcl_DR[odfx_lcl_Field.Name] = odfx_lcl_Value;
                        }

                        odfx_lcl_Return.Rows.Add(odfx_lcl_DR);

                        #endregion

                        // Advances after the row is added. The loop is bounded by the cached
                        // RecordCount, not by EoF.
                        callaza_a_SboRecordSet.MoveNext();

                    }
                }

                #endregion

            }
            catch (Exception odfx_lcl_Ex)
            {
                throw new Exception("CALLAZA_Bussiness :: GetDataTableFromRecordSet :: " + odfx_lcl_Ex.Message);
            }
            finally
            {
                // Releases each Field and then the Fields collection, on success and on failure
                // alike. The returned table holds copied strings only, so releasing the COM
                // objects does not affect it.
                if (odfx_lcl_Fields != null)
                {
                    foreach (SAPbobsCOM.Field tmpField in odfx_lcl_Fields)
                    {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(tmpField)) System.Runtime.InteropServices.Marshal.ReleaseComObject(tmpField);
                    }
                    if (System.Runtime.InteropServices.Marshal.IsComObject(odfx_lcl_Fields)) System.Runtime.InteropServices.Marshal.ReleaseComObject(odfx_lcl_Fields);
                    odfx_lcl_Fields = null;
                }

            }

            return odfx_lcl_Return;
        }

        #region Form filling

        /// <summary>
        /// Packs a procedure run into a CALLAZA_ResultSP. The result table is attached in every
        /// case. The error fields are only interpreted when the return code is exactly "0"; for any
        /// other code, the other flags keep whatever the new instance holds.
        /// </summary>
        private CALLAZA_ResultSP CALLAZA_m_GenerateResultSP(string callaza_a_sSboReturnCode, DataTable callaza_a_dtResult)
        {
            CALLAZA_ResultSP odfx_lcl_Ret = new CALLAZA_ResultSP();	//  Pr?zdna instancia d?tovej triedy

            odfx_lcl_Ret.CALLAZA_p_SboReturnCode = callaza_a_sSboReturnCode;	//  N?vratov? k?d SAP Business One

            if (callaza_a_sSboReturnCode == "0")	//  SAP Business One korektne presko?il d?tov? rozhran?
            {
                // With rows present, the first row is read as a status row: column 0 holds the
                // code and column 1 holds the message. For example, a first row ("5", "text")
                // gives ErrorCode "5", IsError true and ErrorMsg "text".
                if (callaza_a_dtResult.Rows.Count != 0)//pri spusteni SP DML operacii nie je result set     
                {
                    //  Ide o in?t?lovec?? stored procedure
                    odfx_lcl_Ret.CALLAZA_p_ErrorCode = callaza_a_dtResult.Rows[0][0].ToString();	//  Chybov? k?d sp?tnej hl?sky
                    if (odfx_lcl_Ret.CALLAZA_p_ErrorCode == "0")	//  P??slu?n? stored procedure korektne prebehla a obsahuje d?ta
                    {
                        odfx_lcl_Ret.CALLAZA_p_IsError = false;
                    }
                    else //inak
                    {
                        odfx_lcl_Ret.CALLAZA_p_IsError = true;	//  Pr?slu?n? stored procedure sp?tn? chybov? hl?senie
                        odfx_lcl_Ret.CALLAZA_p_ErrorMsg = callaza_a_dtResult.Rows[0][1].ToString();	//  Chybov? hl?senie sp?tnej hl?sky
                    }

                    odfx_lcl_Ret.CALLAZA_p_IsResultTableNullRows = false;	//  Dataset v po??vadle obsahuje najmenej jeden z?znam
                }
                else //pri DML operacii bez Result setu
                {

                    // Here no rows came back, so ErrorCode, ErrorMsg and IsResultTableNullRows are
                    // left unset.
                    odfx_lcl_Ret.CALLAZA_p_IsError = false;        //Kontrola je Err=false
                }
            }

            odfx_lcl_Ret.CALLAZA_p_ResultTable = callaza_a_dtResult;	//  Dataset v p??pade stored procedure je jej v?stupn? hodnota

            return odfx_lcl_Ret;	//  Vracia kompletne napln?n? d?tov? rozhranie
        }
        #endregion

        /// <summary>
        /// Clears the caller's hashtable and refills it with the non-empty '|'-separated tokens of
        /// a_sTmp as keys. It then returns those keys joined by commas. For example, "A||B|" fills
        /// keys A and B. Because the table is passed by ref and refilled, the caller keeps the
        /// parsed keys as well as the text.
        /// </summary>
        public string m_SetValueFZPOB(string a_sTmp, ref Hashtable a_htTmp)
        {
            string odfx_lcl_sRet = "";
            // The clear happens before the emptiness check, so an empty string leaves an empty
            // table and returns "".
            a_htTmp.Clear();
            try
            {
                if (a_sTmp != "")
                {
                    string[] myarr = a_sTmp.Split('|');

                    for (int i = 0; i < myarr.Length; i++)
                    {
                        if (myarr[i] != "")
                        {
                            // A repeated key is stored once. For example, "A|A" gives the
                            // single key A.
                            a_htTmp[myarr[i]] = "";
                        }
                    }
                    odfx_lcl_sRet = m_SetValueFZPOB(a_htTmp);
                }
            }
            catch (Exception e)
            {
                // Errors are shown in a message box rather than thrown. The return value is then
                // "" and the table may be partly filled.
                CALLAZA_p_SboApplication.MessageBox(e.Message);
            }
            return odfx_lcl_sRet;
        }

        /// <summary>
        /// Joins the hashtable keys with commas. The order follows Hashtable enumeration, not the
        /// order the keys were added, so "A|B" may come back as "B,A". An empty table returns "".
        /// </summary>
        public string m_SetValueFZPOB(Hashtable a_htTmp)
        {
            string odfx_lcl_sRet = "";
            try
            {
                if (a_htTmp.Count > 0)
                {
                    String odfx_lcl_sntItem;
                    foreach (DictionaryEntry item in a_htTmp)
                    {
                        odfx_lcl_sntItem = item.Key.ToString();
                        odfx_lcl_sntItem = odfx_lcl_sntItem + ",";
                        odfx_lcl_sRet = odfx_lcl_sRet + odfx_lcl_sntItem;
                    }
                    // Odstranim poslednu ",".
                    if (odfx_lcl_sRet != "")
                    {
                        // For example, "A,B," becomes "A,B".
                        odfx_lcl_sRet = odfx_lcl_sRet.Substring(0, odfx_lcl_sRet.Length - 1);
                    }
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message);
            }
            return odfx_lcl_sRet;
        }

        /// <summary>
        /// Turns a stored-procedure message into readable text. Messages are separated by "||", and
        /// tokens within a message by '|'. A token starting with "sp_CALLAZA_" is looked up as a
        /// message code. A token starting with '%' fills a placeholder in the text built so far.
        /// Any other token is copied as it stands. If anything throws, the raw code and message are
        /// returned instead.
        /// </summary>
        public string m_GetSPErrorMsg(string a_sResultSP_ErrorCode, string a_sResultSP_ErrorMsg, bool a_bPrefix)
        {
            string odfx_lcl_sRet = "";
            // Built before the try, so the catch block can still prefix the raw code and message
            // with it.
            string odfx_lcl_tmpPrefix = CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName + "." + CALLAZA_p_AddOn.CALLAZA_p_AddOnName + ": ";

            try
            {
                if (!a_bPrefix) { odfx_lcl_tmpPrefix = ""; }

                string[] odfx_lcl_arrErrMsgParam;

                string odfx_lcl_tmpLang;
                string odfx_lcl_Num;
                string odfx_lcl_ParVal;
                string odfx_lcl_tmp;

                string[] stringSeparators = new string[] { "||" };
                string[] result;

                // RemoveEmptyEntries drops empty parts, so "a||||b" yields two messages, "a" and
                // "b".
                result = a_sResultSP_ErrorMsg.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);

                foreach (var itemR in result)
                {
                    // Reset for each message, so a '%' token fills placeholders only in the text
                    // of its own message.
                    odfx_lcl_tmp = "";

                    odfx_lcl_arrErrMsgParam = itemR.Split('|');

                    for (int i = 0; i < odfx_lcl_arrErrMsgParam.Length; i++)
                    {
                        odfx_lcl_tmpLang = "";
                        odfx_lcl_Num = odfx_lcl_arrErrMsgParam[i];

                        // Looks up the message text by the whole token as its code.
                        if (odfx_lcl_Num.StartsWith("sp_CALLAZA_"))
                        {
                            odfx_lcl_tmpLang = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", odfx_lcl_Num);
                        }
                        else if (odfx_lcl_Num.StartsWith("%"))
                        {
                            // Only the one character after '%' picks the placeholder, and the rest
                            // of the token is the value. For example, "%1abc" replaces every
                            // "%par1%" with "abc", and "%12x" replaces "%par1%" with "2x". The
                            // looked-up text therefore has to come before its '%' tokens. A bare
                            // "%" throws here, and the catch block then returns the raw code and
                            // message.
                            odfx_lcl_Num = "%par" + odfx_lcl_Num[1].ToString() + "%";
                            odfx_lcl_ParVal = odfx_lcl_arrErrMsgParam[i].Substring(2);
                            odfx_lcl_tmp = odfx_lcl_tmp.Replace(odfx_lcl_Num, odfx_lcl_ParVal);
                        }
                        else
                        {
                            odfx_lcl_tmpLang = odfx_lcl_Num;
                        }

                        // For a '%' token, tmpLang stays "", so nothing is appended; the token
                        // only edits the text built so far.
                        odfx_lcl_tmp = odfx_lcl_tmp + odfx_lcl_tmpLang;
                    }

                    // Messages are joined with no separator between them.
                    odfx_lcl_sRet = odfx_lcl_sRet + odfx_lcl_tmp ;
                }
                odfx_lcl_sRet = odfx_lcl_tmpPrefix + odfx_lcl_sRet;
            }
            catch (Exception e)
            {
                odfx_lcl_sRet = odfx_lcl_tmpPrefix + a_sResultSP_ErrorCode + " " + a_sResultSP_ErrorMsg;
            }
            return odfx_lcl_sRet;
        }

        /// <summary>
        /// Reports whether the CUFD table has exactly one row for the given table and alias. The
        /// result is true only when the first value is the text "1", so a count of 0, or of 2,
        /// gives false. Null arguments count as "", and single quotes are doubled before the values
        /// go into the SQL text.
        /// </summary>
        public bool m_ExistsUserColumn(string a_sTable, string a_sColumn)
        {
            bool odfx_lcl_Return = false;
            try
            {
                string odfx_lcl_Select = "SELECT COUNT(*) FROM \"CUFD\" WHERE \"TableID\"='callaza_parameter(table)' AND \"AliasID\"='callaza_parameter(column)'";
                odfx_lcl_Select = odfx_lcl_Select.Replace("callaza_parameter(table)", (a_sTable ?? "").Replace("'", "''"));
                odfx_lcl_Select = odfx_lcl_Select.Replace("callaza_parameter(column)", (a_sColumn ?? "").Replace("'", "''"));
                
                // The first value comes back as text, so the comparison is made against the string
                // "1".
                odfx_lcl_Return = CALLAZA_m_GetFirstValueFromRecord(odfx_lcl_Select) == "1";
            }
            catch (Exception e)
            {
                throw e;
            }
            return odfx_lcl_Return;
        }

        /// <summary>
        /// Imports items through the _ImportPoloziekX procedure, then refreshes the header fields
        /// on the form. Nothing runs unless CALLAZA_m_VerifySP accepts the procedure name. Whatever
        /// path is taken, including the early return and exceptions, the finally block calls
        /// CALLAZA_m_BlokujHlasenie with false and releases the header table.
        /// </summary>
        public void m_ImportX(string a_sOHLA, string a_sTok, string a_sMes, string a_sRok, SAPbouiCOM.Form a_sboForm)
        {
            DataTable odfx_lcl_dtHlav = null;

            try
            {
                if (CALLAZA_m_VerifySP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_ImportPoloziekX"))
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_ImportX_01");
                    CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                    // The current company user name, with its quotes doubled, fills the ONAS
                    // query. Its first value becomes a type that goes to the procedure.
                    string odfx_lcl_Select = callaza_i_sSelectONAS.Replace("callaza_parameter", (CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName ?? "").Replace("'", "''"));
                    string odfx_lcl_Typ = CALLAZA_m_GetFirstValueFromRecord(odfx_lcl_Select);
                    // An empty result falls back to "N".
                    if (odfx_lcl_Typ == "") { odfx_lcl_Typ = "N"; }

                    string odfx_lcl_sFZPOB = "";
                    Hashtable odfx_lcl_htFZPOB = new Hashtable();

                    string odfx_lcl_sHPob = CALLAZA_m_GetItemValue(a_sboForm, "CALLAZA_HPob").ToString();
                    string odfx_lcl_sEPob = CALLAZA_m_GetItemValue(a_sboForm, "CALLAZA_EPob").ToString();

                    // Lower-casing accepts "True" as well as "true". When the check is off, an
                    // empty list is passed.
                    if (odfx_lcl_sHPob.ToLower() == "true")
                    {
                        odfx_lcl_sFZPOB = m_SetValueFZPOB(odfx_lcl_sEPob, ref odfx_lcl_htFZPOB);
                    }
                    //Insert
                    ArrayList odfx_lcl_Parms = new ArrayList();
                    // Parameters are positional, so their order here must match the procedure's
                    // parameter order. The key a_sOHLA goes last.
                    odfx_lcl_Parms.Add("X");
                    odfx_lcl_Parms.Add("XX");
                    odfx_lcl_Parms.Add(a_sTok);
                    odfx_lcl_Parms.Add(a_sMes);
                    odfx_lcl_Parms.Add(a_sRok);
                    odfx_lcl_Parms.Add(odfx_lcl_Typ);
                    odfx_lcl_Parms.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                    odfx_lcl_Parms.Add(odfx_lcl_sFZPOB);

                    odfx_lcl_Parms.Add(a_sOHLA);
                    

                    CALLAZA_ResultSP odfx_lcl_SPResult = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_ImportPoloziekX", odfx_lcl_Parms);

                    if (odfx_lcl_SPResult.CALLAZA_p_IsError)
                    {
                        // The error is shown as the raw code joined to the message, without going
                        // through m_GetSPErrorMsg. The return still passes through the finally
                        // block.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(odfx_lcl_SPResult.CALLAZA_p_ErrorCode + odfx_lcl_SPResult.CALLAZA_p_ErrorMsg);
                        return;
                    }
                    else if (odfx_lcl_SPResult.CALLAZA_p_ResultTable != null)
                    {
                        // The status text is built from two language entries joined by a space.
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_ImportX_03");
                        callaza_i_sErrMsg = callaza_i_sErrMsg + ' ' + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_LoadX_01");
                        CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                        //Ziskavame aktualne hodnoty z Hlavicky
                        odfx_lcl_Select = callaza_i_sSelectHlav.Replace("callaza_parameter", (a_sOHLA ?? "").Replace("'", "''"));
                        // Assigned to the outer variable, so the finally block releases it.
                        odfx_lcl_dtHlav = CALLAZA_m_GetDataTable(odfx_lcl_Select);

                        if (odfx_lcl_dtHlav != null && odfx_lcl_dtHlav.Rows.Count > 0)
                        {
                            CALLAZA_m_SetItemValue(a_sboForm, "CALLAZA_EPOCP", odfx_lcl_dtHlav.Rows[0]["pocp"].ToString());
                            // The sum goes through CALLAZA_m_ConvertNumberSqlToSap before it
                            // reaches the form. The count and the fc value are written as plain
                            // text.
                            CALLAZA_m_SetItemValue(a_sboForm, "CALLAZA_ESUMH", CALLAZA_m_ConvertNumberSqlToSap(odfx_lcl_dtHlav.Rows[0]["sumh"].ToString()));
                            CALLAZA_m_SetItemValue(a_sboForm, "CALLAZA_CFC", odfx_lcl_dtHlav.Rows[0]["fc"].ToString());

                            // Locking applies only when the HPob item is visible. EPob is then
                            // shown only if it holds a value.
                            if (a_sboForm.Items.Item("CALLAZA_HPob").Visible)
                            {

                                a_sboForm.Items.Item("CALLAZA_HPob").Enabled = false;
                                a_sboForm.Items.Item("CALLAZA_BPob").Enabled = false;
                                if ((CALLAZA_m_GetItemValue(a_sboForm, "CALLAZA_EPob")).ToString() != "")
                                {
                                    a_sboForm.Items.Item("CALLAZA_EPob").Visible = true;
                                }
                            }

                            // Set after all item values are written.
                            a_sboForm.Mode = SAPbouiCOM.BoFormMode.fm_OK_MODE;
                        }
                        else
                        {
                            // No header row was found for the key, so a message is shown and the
                            // form values are left unchanged.
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_ImportX_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                CALLAZA_m_BlokujHlasenie(a_sboForm, a_sOHLA, false);
                CALLAZA_m_ReleaseDataTable(odfx_lcl_dtHlav);
            }
        }

        /// <summary>
        /// Runs the _KontrolaPoloziekX check and returns true only when it succeeds with no rows.
        /// Rows mean findings: their S_POPCH codes are translated, and they are shown in the
        /// CALLAZA_MKON matrix of a new CALLAZA_FDKON form. A procedure error is shown, without
        /// prefix, through m_GetSPErrorMsg. The status bar is cleared in every case.
        /// </summary>
        public bool m_TestX(string a_sOHLA, string a_sIDPol, string a_sPriznak, bool a_bMsg)
        {
            bool odfx_lcl_bRetVal = false;

            try
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_TestX_01");
                CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                // Sets the culture before the procedure parameters are turned into text and sent.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                CALLAZA_StoredProc odfx_lcl_StoredProc = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                CALLAZA_ResultSP odfx_lcl_SpResult;

                ArrayList odfx_lcl_Parms = new ArrayList();
                odfx_lcl_Parms.Add(a_sOHLA);
                odfx_lcl_Parms.Add(a_sIDPol);
                odfx_lcl_Parms.Add(a_sPriznak);
                // The fourth parameter is the value of callaza_i_iDPP, passed as text.
                odfx_lcl_Parms.Add(callaza_i_iDPP.ToString());
               
                odfx_lcl_SpResult = odfx_lcl_StoredProc.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KontrolaPoloziekX", odfx_lcl_Parms);

                // On an error, and when rows are found, the method returns false.
                if (odfx_lcl_SpResult.CALLAZA_p_IsError)
                {
                    callaza_i_sErrMsg = m_GetSPErrorMsg(odfx_lcl_SpResult.CALLAZA_p_ErrorCode, odfx_lcl_SpResult.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
                else if (odfx_lcl_SpResult.CALLAZA_p_ResultTable.Rows.Count > 0)
                {
                    foreach (DataRow odfx_lcl_Row in odfx_lcl_SpResult.CALLAZA_p_ResultTable.Rows)
                    {
                        // Each row's code is replaced in place by its language text before the
                        // table fills the matrix.
                        odfx_lcl_Row["S_POPCH"] =CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", odfx_lcl_Row["S_POPCH"].ToString()); 
                    }
                    // CALLAZA_m_CreateForm runs before the fill, which reaches its form through
                    // the global callaza_glo_FDKON rather than through a returned object.
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKON", this);

                    CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_GlobalVars.callaza_glo_FDKON, "CALLAZA_MKON", odfx_lcl_SpResult.CALLAZA_p_ResultTable);
                }
                else
                {
                    odfx_lcl_bRetVal = true;
                     // a_bMsg only controls the success message; errors and findings are always
                     // shown.
                     if (a_bMsg) 
					 {
						callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_TestX_02");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
					 }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
            return odfx_lcl_bRetVal;
        }

        /// <summary>
        /// Runs _KumulaciaHlaseniaX for the key in the local currency. The method returns true only
        /// on success, and then also sets a_bKumRows to true. On error it shows the translated
        /// message and returns false, but a_bKumRows is still true when the message is exactly the
        /// code sp_CALLAZA_IS_KumulaciaPoloziekHlasenia_03.
        /// </summary>
        public bool m_KumulaciaX(string a_sOHLA, ref bool a_bKumRows)
        {
            bool odfx_lcl_bRetVal = false;
            // Reset first, so every path that does not set it leaves false.
            a_bKumRows = false;
            
            try
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_KumulaciaX_01");
                CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_StoredProc odfx_lcl_StoredProc = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);	//  Kontajner stored procedure, j? vl?staný pripojovací objekt
                ArrayList odfx_lcl_Parms = new ArrayList();                                 //  Dynamick? pole, ur?en? na zadanie vstupn?ch parametrov
                odfx_lcl_Parms.Add(a_sOHLA);
                odfx_lcl_Parms.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                
                CALLAZA_ResultSP odfx_lcl_SpResult = odfx_lcl_StoredProc.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KumulaciaHlaseniaX", odfx_lcl_Parms);

                if (odfx_lcl_SpResult.CALLAZA_p_IsError)
                {
                    //Testuje sa na zaznam a potom sa vola kumulacia, preto neni treba testovat pocet riadkov tu
                    if (odfx_lcl_SpResult.CALLAZA_p_ErrorMsg == "sp_CALLAZA_IS_KumulaciaPoloziekHlasenia_03")
                    {
                        // The match is on the whole message, so a message that adds tokens after
                        // this code leaves the flag false.
                        a_bKumRows = true;
                        
                    }
                    
                    // Clears the progress text before the message box opens.
                    CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);

                    callaza_i_sErrMsg = this.m_GetSPErrorMsg(odfx_lcl_SpResult.CALLAZA_p_ErrorCode, odfx_lcl_SpResult.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
                else
                {
                    odfx_lcl_bRetVal = true;
                    a_bKumRows = true;
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_LoadX_01");
                    CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return odfx_lcl_bRetVal;
        }

        /// <summary>
        /// Undoes the accumulation through _OdkumulaciaHlaseniaX, with the key as the only
        /// parameter. It returns true on success and shows a status text. On error it clears the
        /// status bar, shows the translated message and returns false.
        /// </summary>
        public bool CALLAZA_m_RozKumulaciaX(string a_sOHLA)
        {
            bool odfx_lcl_bRetVal = false;

            try
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_RozKumulaciaX_01");
                CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_StoredProc odfx_lcl_StoredProc = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);	//  Kontajner stored procedure, j? vl?staný pripojovací objekt

                ArrayList odfx_lcl_Parms = new ArrayList();                                 //  Dynamick? pole, ur?en? na zadanie vstupn?ch parametrov
                odfx_lcl_Parms.Add(a_sOHLA);

                CALLAZA_ResultSP odfx_lcl_SpResult = odfx_lcl_StoredProc.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_OdkumulaciaHlaseniaX", odfx_lcl_Parms);

                if (odfx_lcl_SpResult.CALLAZA_p_IsError)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);

                    callaza_i_sErrMsg = this.m_GetSPErrorMsg(odfx_lcl_SpResult.CALLAZA_p_ErrorCode, odfx_lcl_SpResult.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
                else
                {
                    odfx_lcl_bRetVal = true;
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_LoadX_01");
                    CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return odfx_lcl_bRetVal;
        }

        /// <summary>
        /// After a Yes/No confirmation, runs the _sSelectUvolni statement for the key. On success
        /// it sets CSTAV to "R" and hides and disables BODB. Answering No returns false with no
        /// message. The form may be null, in which case only the SQL runs.
        /// </summary>
        public bool m_UvolniHlasenie(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sKey)
        {
            bool odfx_lcl_bRetVal = false;

            try
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_UvolniHlasenie_01");
                // MessageBox returns the 1-based number of the pressed button, so 1 means the
                // first button, CALLAZA_p_MessageYes.
                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo) == 1)
                {

                    string odfx_lcl_Select = this._sSelectUvolni.Replace("callaza_parameter(OHLA)", (callaza_a_sKey ?? "").Replace("'", "''"));

                    // On failure, ExecSQLCommand leaves its error text in callaza_i_sErrMsg, so
                    // the box below shows either that error or the success text.
                    if (CALLAZA_m_ExecSQLCommand(odfx_lcl_Select, ref callaza_i_sErrMsg))
                    {
                        odfx_lcl_bRetVal = true;
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_UvolniHlasenie_02");

                        // Null is allowed here, so this method can run without an open form.
                        if (callaza_a_sboForm != null)
                        {
                            CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_CSTAV", "R");
                            callaza_a_sboForm.Items.Item("CALLAZA_BODB").Enabled = false;
                            callaza_a_sboForm.Items.Item("CALLAZA_BODB").Visible = false;
                        }
                    }
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return odfx_lcl_bRetVal;
        }

        /// <summary>
        /// Reads a number for the key through _sSelectLastCISH. Exceptions are rethrown to the
        /// caller.
        /// </summary>
        public int m_GetLastCISH(string a_sOHLA)
        {
            int odfx_lcl_iCis = 0;
            try
            {
                // The key is quoted the same way as in the other queries here. The number comes
                // from the first value of the result, via CALLAZA_m_ParseInt.
                odfx_lcl_iCis = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(this._sSelectLastCISH.Replace("callaza_parameter", (a_sOHLA ?? "").Replace("'", "''"))));
            }
            catch (Exception e)
            {
                throw e;
            }

            return odfx_lcl_iCis;
        }

        #region Internal functions

        /// <summary>
        /// Reads Messages\Messages.xml from the add-on start-up path on every call and returns the
        /// rows of its "message" table whose uid matches the given number. If the file is missing,
        /// a message box is shown and the method returns null. No match gives an empty array.
        /// </summary>
        private DataRow[] CALLAZA_m_GetMessage(int callaza_a_iMessageNumber)
        {
            DataRow[] odfx_lcl_Return = null;
            string odfx_at_sXMLFileNamePath = "";

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // Joined without a separator, so the start-up path has to end with a backslash.
                odfx_at_sXMLFileNamePath = CALLAZA_p_AddOn.CALLAZA_p_AddOnStartUpPath + @"Messages\Messages.xml";

                DataSet odfx_lcl_Ds = new DataSet();

                if (!File.Exists(odfx_at_sXMLFileNamePath))
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetMessage_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
                else
                {
                    odfx_lcl_Ds.ReadXml(odfx_at_sXMLFileNamePath);
                    // ReadXml without a schema infers string columns, so uid is compared as text.
                    // For example, 7 builds uid='7', which matches "7" but not "07". A file with
                    // no "message" table makes Tables["message"] null, and the exception is
                    // rethrown.
                    odfx_lcl_Return = odfx_lcl_Ds.Tables["message"].Select("uid='" + callaza_a_iMessageNumber.ToString() + "'");
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return odfx_lcl_Return;

        }

        /// <summary>
        /// Sets an item's Enabled state. If the item is the form's focused item, the item first
        /// moves to pane 25, a TAB keystroke is sent, and then the original panes are restored
        /// around the change. Other items are switched directly.
        /// </summary>
        private void CALLAZA_m_SwitchItemEnable(string callaza_a_sItemUID, bool callaza_a_bEnabled, CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsFDHL)
        {
            try
            {
                //  Vytiahneme objekt s po??adovanou polo?kou z kolekcie rozhran?
                CALLAZA.Base.Form.CALLAZA_Item odfx_lcl_Item = callaza_a_clsFDHL.CALLAZA_p_Items[callaza_a_sItemUID];

                if (odfx_lcl_Item.Equals(callaza_a_clsFDHL.CALLAZA_p_FocusedItem))
                {
                    // The original panes are saved so the item returns to them after the switch.
                    int odfx_lcl_TabItemFrom = odfx_lcl_Item.CALLAZA_p_SboItem.FromPane;
                    int odfx_lcl_TabItemTo = odfx_lcl_Item.CALLAZA_p_SboItem.ToPane;

                    odfx_lcl_Item.CALLAZA_p_SboItem.FromPane = 25;
                    odfx_lcl_Item.CALLAZA_p_SboItem.ToPane = 25;

                    // The keystroke is sent while the item sits on pane 25, before Enabled
                    // changes.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SendKeys("{TAB}");

                    odfx_lcl_Item.CALLAZA_p_SboItem.Enabled = callaza_a_bEnabled;

                    odfx_lcl_Item.CALLAZA_p_SboItem.FromPane = odfx_lcl_TabItemFrom;
                    odfx_lcl_Item.CALLAZA_p_SboItem.ToPane = odfx_lcl_TabItemTo;

                }
                else
                {
                    odfx_lcl_Item.CALLAZA_p_SboItem.Enabled = callaza_a_bEnabled;
                }
            }
            catch (Exception e)
            {
                try
                {
                    // When no focused item is recorded, this item is recorded as focused and the
                    // method retries once. The retry takes the focus branch. If it fails again,
                    // the focused item is no longer null, so the exception is rethrown and the
                    // recursion stops.
                    if (callaza_a_clsFDHL.CALLAZA_p_FocusedItem == null)
                    {
                        callaza_a_clsFDHL.CALLAZA_p_FocusedItem = callaza_a_clsFDHL.CALLAZA_p_Items[callaza_a_sItemUID];
                        this.CALLAZA_m_SwitchItemEnable(callaza_a_sItemUID, callaza_a_bEnabled, callaza_a_clsFDHL);
                    }
                    else
                    {
                        throw e;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        #endregion

        #endregion
    }
}
