/*
 * Runs the stored procedures behind one Intrastat report and reports the outcome to the user
 * through the status bar and message boxes. Each procedure name is built as "sp_" plus the add-on
 * prefix, the add-on code and a fixed suffix. Procedure errors come back as codes joined with "|"
 * and "||", and m_GetSPErrorMsg turns them into dictionary text. Values are passed through
 * m_EscapeSqlValue before they go into query templates that hold placeholders. Every method uses
 * callaza_i_sErrMsg as a shared scratch field for the text it shows. m_GridSettingBefore and
 * m_GridSettingAfter form a pair: the rows the first returns are the input the second applies to a
 * grid.
 */
using System;
using System.Collections;
using System.Data;
using Base = CALLAZA.Base;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.INTRASTAT
{
    #region CALLAZA_Bussiness
    public partial class CALLAZA_Bussiness : Base.Bussiness.CALLAZA_Bussiness
    {
        #region Functions
        /// <summary>
        /// Decodes a procedure error message into display text. The message is split on "||" into
        /// separate messages, and each message is split on "|" into parts. A part that starts with
        /// "sp_CALLAZA_" is looked up in the "CALLAZA_SP" dictionary. A part that starts with "%"
        /// fills a placeholder. Any other part is copied as it stands. Example:
        /// "sp_CALLAZA_A|%1abc||Done" gives the dictionary text for sp_CALLAZA_A with "%par1%"
        /// replaced by "abc", followed by "Done". If any step throws, the error code and the raw
        /// message are returned instead.
        /// </summary>
        public string m_GetSPErrorMsg(string a_sResultSP_ErrorCode, string a_sResultSP_ErrorMsg, bool a_bPrefix)
        {
            string sOut = "";
            // The prefix is built before the try block so that the fallback in the catch can use
            // it as well.
            string sPrefix = CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName + "." + CALLAZA_p_AddOn.CALLAZA_p_AddOnName + ": ";
            try
            {
                if (a_bPrefix == false)
                {
                    sPrefix = "";
                }

                string[] sSeparatorRadky = { "||" };
                string sMessage = "";
                // RemoveEmptyEntries drops empty messages, such as the one after a trailing "||".
                // The split on "||" runs before the split on "|", so a single "|" always separates
                // parts inside one message.
                string[] sSplitedMsg = a_sResultSP_ErrorMsg.Split(sSeparatorRadky, StringSplitOptions.RemoveEmptyEntries);
                for (int iMsg = 0; iMsg < sSplitedMsg.Length; iMsg++)
                {
                    char[] sSeparatorPts = { '|' };
                    // Empty parts are kept here. They fall into the last branch and add nothing to
                    // the text.
                    string[] sSplitedPts = sSplitedMsg[iMsg].Split(sSeparatorPts);
                    string sPart = "";

                    for (int iPt = 0; iPt < sSplitedPts.Length; iPt++)
                    {
                        string sPtTmp = "";
                        string sMessageText = "";
                        string sParam = "";
                        string sParamValue = "";
                        sMessageText = sSplitedPts[iPt];
                        // sPtTmp is reset for every part, so a parameter part adds no text of its
                        // own to sPart.
                        if (sMessageText.StartsWith("sp_CALLAZA_")) //kod slovnikovej hlasky do slovnika
                        {
                            sPtTmp = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", sMessageText);
                        }
                        else if (sMessageText.StartsWith("%")) //parameter
                        {
                            // Only the one character after "%" is used as the placeholder number,
                            // so "%12x" replaces "%par1%" with "2x". A part that is only "%" has
                            // no character at index 1, throws, and leads to the fallback text.
                            sParam = "%par" + sMessageText[1].ToString() + "%";
                            sParamValue = sMessageText.Substring(2);
                            // Only the text already gathered for the current message is searched.
                            // A parameter therefore has to come after the dictionary part whose
                            // placeholder it fills, and placeholders in earlier messages are not
                            // reached.
                            sPart = sPart.Replace(sParam, sParamValue);
                        }
                        else //nic - priame zobrazenie textu
                        {
                            sPtTmp = sMessageText;
                        }
                        sPart += sPtTmp;
                    }
                    // The decoded messages are joined with no separator between them.
                    sMessage += sPart;
                }
                sOut = sPrefix + sMessage;
            }
            catch
            {
                // If the error message is null, Split throws, so this fallback also covers that
                // case.
                sOut = sPrefix + a_sResultSP_ErrorCode + " " + a_sResultSP_ErrorMsg;
            }
            return sOut;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal. A null value
        /// is returned as null. string.Replace with a null replacement removes the placeholder, so
        /// the literal then becomes ''.
        /// </summary>
        private string m_EscapeSqlValue(string a_sValue)
        {
            return a_sValue == null ? null : a_sValue.Replace("'", "''");
        }

        /// <summary>
        /// Counts the CUFD rows that match the given table and alias. The method returns true only
        /// when the first value is exactly "1".
        /// </summary>
        public bool m_ExistsUserColumn(string a_sTable, string a_sColumn)
        {
            bool bExs = false;
            try
            {
                // The two placeholders are replaced one after the other. A table value that itself
                // contains the text "callaza_parameter(column)" would also be changed by the
                // second Replace.
                string sSql = "SELECT COUNT(*) FROM \"CUFD\" WHERE \"TableID\"='callaza_parameter(table)' AND \"AliasID\"='callaza_parameter(column)'";
                sSql = sSql.Replace("callaza_parameter(table)", m_EscapeSqlValue(a_sTable));
                sSql = sSql.Replace("callaza_parameter(column)", m_EscapeSqlValue(a_sColumn));
                bExs = CALLAZA_m_GetFirstValueFromRecord(sSql) == "1";
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bExs;
        }


        /// <summary>
        /// Imports report lines through the ImportPoloziekX procedure, then reloads the header
        /// values into the form. When the procedure does not exist, nothing is run. In every case
        /// the finally block runs CALLAZA_m_BlokujHlasenie with false for this key and releases the
        /// header table.
        /// </summary>
        public void m_ImportX(string a_sOHLA, string a_sTok, string a_sMes, string a_sRok, SAPbouiCOM.Form a_sboForm)
        {
            DataTable dtbData = null;
            try
            {
                // The whole import is skipped when CALLAZA_m_VerifySP does not find the procedure.
                // No message is shown in that case.
                if (CALLAZA_m_VerifySP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_ImportPoloziekX") == true)
                {
                    callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_ImportX_01");
                    CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    // The company user name is escaped and put into the callaza_i_sSelectONAS
                    // template. An empty result defaults to "N" in the next step.
                    string sSql = callaza_i_sSelectONAS.Replace("callaza_parameter", m_EscapeSqlValue(CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName));
                    string sONAS = CALLAZA_m_GetFirstValueFromRecord(sSql);
                    if (sONAS == "")
                    {
                        sONAS = "N";
                    }
                    string sFZPOB = "";
                    Hashtable htFZPOB = new Hashtable();
                    // Reads the checkbox CALLAZA_HPob and its text field CALLAZA_EPob. The text is
                    // turned into the sFZPOB parameter only when the checkbox value is "true",
                    // compared without regard to case. Otherwise an empty string is sent.
                    string sDaFZPOB = CALLAZA_m_GetItemValue(a_sboForm, "CALLAZA_HPob").ToString();
                    string sTextFZPOB = CALLAZA_m_GetItemValue(a_sboForm, "CALLAZA_EPob").ToString();
                    if (sDaFZPOB.ToLower() == "true")
                    {
                        sFZPOB = m_SetValueFZPOB(sTextFZPOB, ref htFZPOB);
                    }

                    // The procedure takes its parameters by position. This order of nine values,
                    // starting with the two fixed values "X" and "XX", must match the procedure's
                    // parameter list.
                    ArrayList alParams = new ArrayList();
                    alParams.Add("X");
                    alParams.Add("XX");
                    alParams.Add(a_sTok);
                    alParams.Add(a_sMes);
                    alParams.Add(a_sRok);
                    alParams.Add(sONAS);
                    alParams.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                    alParams.Add(sFZPOB);
                    alParams.Add(a_sOHLA);
                    CALLAZA_ResultSP sp = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_ImportPoloziekX", alParams);
                    if (sp.CALLAZA_p_IsError == true)
                    {
                        // Shows the raw error code and message joined with no separator, not the
                        // text decoded by m_GetSPErrorMsg. The return still passes through the
                        // finally block.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sp.CALLAZA_p_ErrorCode + sp.CALLAZA_p_ErrorMsg, 1, "", "", "");
                        return;
                    }
                    else
                    {
                        // When the procedure succeeds but returns no result table, the form is
                        // left as it is and no message is shown.
                        if (sp.CALLAZA_p_ResultTable != null)
                        {
                            callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_ImportX_03");
                            callaza_i_sErrMsg = callaza_i_sErrMsg + " " + Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_LoadX_01");
                            CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                            // Reloads the header for this key through callaza_i_sSelectHlav. Only
                            // the first row is read.
                            sSql = callaza_i_sSelectHlav.Replace("callaza_parameter", m_EscapeSqlValue(a_sOHLA));
                            dtbData = CALLAZA_m_GetDataTable(sSql);
                            if (dtbData != null && dtbData.Rows.Count > 0)
                            {
                                CALLAZA_m_SetItemValue(a_sboForm, "CALLAZA_EPOCP", dtbData.Rows[0]["pocp"].ToString());
                                // The sum is converted from SQL number format to SAP number format
                                // before it is written to the field.
                                CALLAZA_m_SetItemValue(a_sboForm, "CALLAZA_ESUMH", CALLAZA_m_ConvertNumberSqlToSap(dtbData.Rows[0]["sumh"].ToString()));
                                CALLAZA_m_SetItemValue(a_sboForm, "CALLAZA_CFC", dtbData.Rows[0]["fc"].ToString());
                                // Once data has been imported, the checkbox and its button are
                                // locked. The text field is shown only when it holds a value.
                                if (a_sboForm.Items.Item("CALLAZA_HPob").Visible == true)
                                {
                                    a_sboForm.Items.Item("CALLAZA_HPob").Enabled = false;
                                    a_sboForm.Items.Item("CALLAZA_BPob").Enabled = false;
                                    if (CALLAZA_m_GetItemValue(a_sboForm, "CALLAZA_EPob").ToString() != "")
                                    {
                                        a_sboForm.Items.Item("CALLAZA_EPob").Visible = true;
                                    }
                                }
                                // The mode is set after the field writes above, so the form ends
                                // in OK mode whatever those writes did to it.
                                a_sboForm.Mode = SAPbouiCOM.BoFormMode.fm_OK_MODE;
                            }
                            else
                            {
                                // The procedure succeeded but no header row was found for this
                                // key.
                                callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_ImportX_02");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on success, on the early return after a procedure error and on exceptions.
                // The DataTable can still be null here when no header query ran.
                CALLAZA_m_BlokujHlasenie(a_sboForm, a_sOHLA, false);
                CALLAZA_m_ReleaseDataTable(dtbData);
            }
        }

        /// <summary>
        /// Runs the KontrolaPoloziekX check procedure. The method returns true only when the check
        /// finds no rows. It returns false both when the procedure fails and when it reports
        /// problems, so the return value alone does not tell these two cases apart. The finally
        /// block always clears the status bar.
        /// </summary>
        public bool m_TestX(string a_sOHLA, string a_sIDPol, string a_sPriznak, bool a_bMsg)
        {
            bool bRes = false;
            try
            {
                callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_TestX_01");
                CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                // The culture is switched to US before the procedure runs, and this method does
                // not restore it.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                CALLAZA_StoredProc clsSP = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                CALLAZA_ResultSP sp;

                ArrayList alParams = new ArrayList();
                alParams.Add(a_sOHLA);
                alParams.Add(a_sIDPol);
                alParams.Add(a_sPriznak);
                // The fourth parameter is the field callaza_i_iDPP, sent as its string form.
                alParams.Add(callaza_i_iDPP.ToString());
                sp = clsSP.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KontrolaPoloziekX", alParams);
                if (sp.CALLAZA_p_IsError == true)
                {
                    callaza_i_sErrMsg = m_GetSPErrorMsg(sp.CALLAZA_p_ErrorCode, sp.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    // Each returned row is one problem found by the check. On success the code
                    // expects a result table to be present.
                    if (sp.CALLAZA_p_ResultTable.Rows.Count > 0) //Existuju chyby podla kontrol
                    {
                        foreach (DataRow dr in sp.CALLAZA_p_ResultTable.Rows)
                        {
                            // Each row's S_POPCH code is replaced in place by its dictionary text
                            // before the rows are displayed.
                            dr["S_POPCH"] = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", dr["S_POPCH"].ToString());
                        }
                        // The matrix is filled through CALLAZA_GlobalVars.callaza_glo_FDKON, so
                        // the form is created first and filled after that.
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKON", this);
                        CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_GlobalVars.callaza_glo_FDKON, "CALLAZA_MKON", sp.CALLAZA_p_ResultTable);
                    }
                    else
                    {
                        // The confirmation message is optional and shown only when a_bMsg is true.
                        // The true result does not depend on it.
                        bRes = true;
                        if (a_bMsg == true)
                        {
                            callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_TestX_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
            return bRes;
        }
        /// <summary>
        /// Runs the KumulaciaHlaseniaX procedure for the report key and the local currency. The
        /// method returns true only when the procedure succeeds. On failure it clears the status
        /// bar and shows the decoded error message.
        /// </summary>
        public bool m_KumulaciaX(string a_sOHLA, ref bool a_bKumRows)
        {
            bool bRes = false;
            // a_bKumRows starts as false. It becomes true on success, or when the procedure fails
            // with exactly code sp_CALLAZA_IS_KumulaciaPoloziekHlasenia_03.
            a_bKumRows = false;
            try
            {
                callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_KumulaciaX_01");
                CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                CALLAZA_StoredProc clsSP = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                ArrayList alParams = new ArrayList();
                alParams.Add(a_sOHLA);
                alParams.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                CALLAZA_ResultSP sp = clsSP.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KumulaciaHlaseniaX", alParams);
                if (sp.CALLAZA_p_IsError == true)
                {
                    // This compares the whole raw error message. A message that carries extra
                    // parts or parameters besides this code does not match.
                    if (sp.CALLAZA_p_ErrorMsg == "sp_CALLAZA_IS_KumulaciaPoloziekHlasenia_03")
                    {
                        a_bKumRows = true;
                    }

                    // The progress text is cleared before the message box opens, so it does not
                    // stay on screen behind the error.
                    CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                    callaza_i_sErrMsg = m_GetSPErrorMsg(sp.CALLAZA_p_ErrorCode, sp.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    // A success status text follows, using the same dictionary entry m_LoadX_01
                    // that the import uses.
                    bRes = true;
                    a_bKumRows = true;
                    callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_LoadX_01");
                    CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bRes;
        }
        /// <summary>
        /// Runs the OdkumulaciaHlaseniaX procedure with only the report key. It returns true on
        /// success. On failure it clears the status bar and shows the decoded error message,
        /// following the same pattern as m_KumulaciaX.
        /// </summary>
        public bool CALLAZA_m_RozKumulaciaX(string a_sOHLA)
        {
            bool bRet = false;
            try
            {
                callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_RozKumulaciaX_01");
                CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                CALLAZA_StoredProc clsSP = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                ArrayList alParams = new ArrayList();
                alParams.Add(a_sOHLA);
                CALLAZA_ResultSP sp = clsSP.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_OdkumulaciaHlaseniaX", alParams);
                if (sp.CALLAZA_p_IsError == true)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                    callaza_i_sErrMsg = m_GetSPErrorMsg(sp.CALLAZA_p_ErrorCode, sp.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    bRet = true;
                    callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_LoadX_01");
                    CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bRet;
        }

        //Vytvorenie stringu pre uvolnenie hlasenia
        public bool m_UvolniHlasenie(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sKey)
        {
            // Nothing runs unless the user presses the first button, CALLAZA_p_MessageYes, in the
            // confirmation box.
            bool bRes = false;
            try
            {
                callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_UvolniHlasenie_01");
                if ((CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1))
                {
                    // The key is escaped and put into the _sSelectUvolni template, which is run as
                    // a command rather than a query.
                    string callaza_l_sSelect = _sSelectUvolni.Replace("callaza_parameter(OHLA)", m_EscapeSqlValue(callaza_a_sKey));
                    // callaza_i_sErrMsg is passed by ref. On failure, the box below shows whatever
                    // CALLAZA_m_ExecSQLCommand left in it.
                    if (CALLAZA_m_ExecSQLCommand(callaza_l_sSelect, ref callaza_i_sErrMsg))
                    {
                        bRes = true;
                        callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_UvolniHlasenie_02");
                        // The form is optional. With null, only the database command runs and the
                        // message is shown.
                        if (callaza_a_sboForm != null)
                        {
                            CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_CSTAV", "R");
                            // The CALLAZA_BODB button is both disabled and hidden once the state
                            // field is set to "R".
                            callaza_a_sboForm.Items.Item("CALLAZA_BODB").Enabled = false;
                            callaza_a_sboForm.Items.Item("CALLAZA_BODB").Visible = false;
                        }
                    }
                    // Shown for both success and failure, but only after the user has confirmed.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bRes;
        }
        /// <summary>
        /// Puts the escaped key into _sSelectLastCISH and parses the first value of the first
        /// record as an int.
        /// </summary>
        public int m_GetLastCISH(string a_sOHLA)
        {
            int iRet = 0;
            try
            {
                // The whole result depends on CALLAZA_m_ParseInt, including when the query returns
                // no row.
                iRet = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(_sSelectLastCISH.Replace("callaza_parameter", m_EscapeSqlValue(a_sOHLA))));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iRet;
        }
        //Nacitaj hlasky
        private DataRow[] CALLAZA_m_GetMessage(int callaza_a_iMessageNumber)
        {
            // Reads Messages.xml again on every call. It returns the rows of the "message" table
            // whose uid matches the number compared as text. It returns null, after showing a
            // message, when the file is missing. A match that finds nothing gives an empty array,
            // not null.
            DataRow[] drResult = null;
            string sMsgXmlFilePath = "";
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                //Cita z path kde je DLL aj Configy a SP
                sMsgXmlFilePath = CALLAZA_p_AddOn.CALLAZA_p_AddOnStartUpPath + "Messages\\Messages.xml";
                DataSet dtsMsg = new DataSet();
                if (System.IO.File.Exists(sMsgXmlFilePath) == false)
                {
                    callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetMessage_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    dtsMsg.ReadXml(sMsgXmlFilePath);
                    // If the XML holds no "message" table, Tables["message"] is null and the
                    // exception is rethrown.
                    drResult = dtsMsg.Tables["message"].Select("uid='" + callaza_a_iMessageNumber + "'");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return drResult;
        }
        /// <summary>
        /// Sets Enabled on one item of the wrapped form. When that item holds focus, a longer path
        /// runs: its panes are saved, it is moved to pane 25, a TAB key is sent, Enabled is set,
        /// and the original FromPane and ToPane are restored.
        /// </summary>
        private void CALLAZA_m_SwitchItemEnable(string callaza_a_sItemUID, bool callaza_a_bEnabled, Base.Form.CALLAZA_Form callaza_a_clsFDHL)
        {
            try
            {
                Base.Form.CALLAZA_Item callaza_l_clsItem = callaza_a_clsFDHL.CALLAZA_p_Items[callaza_a_sItemUID];
                if (callaza_l_clsItem.Equals(callaza_a_clsFDHL.CALLAZA_p_FocusedItem))
                {
                    int callaza_l_iFrom = callaza_l_clsItem.CALLAZA_p_SboItem.FromPane;
                    int callaza_l_iTo = callaza_l_clsItem.CALLAZA_p_SboItem.ToPane;
                    // The saved pane values are restored only when every step between here and the
                    // restore succeeds. A failure in between leaves the item on pane 25.
                    callaza_l_clsItem.CALLAZA_p_SboItem.FromPane = 25;
                    callaza_l_clsItem.CALLAZA_p_SboItem.ToPane = 25;
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SendKeys("{TAB}");
                    callaza_l_clsItem.CALLAZA_p_SboItem.Enabled = callaza_a_bEnabled;
                    callaza_l_clsItem.CALLAZA_p_SboItem.FromPane = callaza_l_iFrom;
                    callaza_l_clsItem.CALLAZA_p_SboItem.ToPane = callaza_l_iTo;
                }
                else
                {
                    callaza_l_clsItem.CALLAZA_p_SboItem.Enabled = callaza_a_bEnabled;
                }
            }
            catch (Exception ex)
            {
                // Retries once when no item is recorded as focused. The item itself is recorded as
                // focused and the method calls itself, so the retry takes the pane path. On that
                // retry FocusedItem is no longer null, so a second failure is rethrown and the
                // recursion cannot repeat.
                if (callaza_a_clsFDHL.CALLAZA_p_FocusedItem == null)
                {
                    try
                    {
                        callaza_a_clsFDHL.CALLAZA_p_FocusedItem = callaza_a_clsFDHL.CALLAZA_p_Items[callaza_a_sItemUID];
                        CALLAZA_m_SwitchItemEnable(callaza_a_sItemUID, callaza_a_bEnabled, callaza_a_clsFDHL);
                    }
                    catch (Exception ex2)
                    {
                        throw ex2;
                    }
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// The grid is chosen by uid and the mapping by callaza_a_iIndex compared as text. The
        /// result maps each column uid to its alias, which may be shortened.
        /// </summary>
        public Hashtable m_GridSettingBefore(string callaza_a_sXmlFilePath, SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sGrid, int callaza_a_iIndex, ref string callaza_a_sSelect, ref DataRow[] callaza_a_drcGridParam)
        {
            // The returned table starts empty. It stays empty, or only partly filled, when any
            // step below fails.
            Hashtable callaza_l_htTemp = new Hashtable();
            DataSet callaza_l_dtsGridSettings = new DataSet();
            try
            {
                // The outer catch covers only a file that cannot be read, and it shows message _01
                // with the path. Errors in the XML structure are handled by the inner catch and
                // show message _02 with the grid uid.
                callaza_l_dtsGridSettings.ReadXml(callaza_a_sXmlFilePath);
                try
                {
                    bool callaza_l_blFound = false;
                    // Only the first item_grid row with this uid is used.
                    DataRow[] callaza_l_drcGridSettingsRoot = callaza_l_dtsGridSettings.Tables["item_grid"].Select("uid='" + callaza_a_sGrid + "'");
                    DataRow[] callaza_l_drcGridMappingGridRoot = null;
                    if (callaza_l_drcGridSettingsRoot.Length != 0)
                    {
                        DataRow[] callaza_l_drcGridMappingGrid = callaza_l_drcGridSettingsRoot[0].GetChildRows("item_grid_mapping_grid");
                        string callaza_l_sIndex = callaza_a_iIndex.ToString();
                        if (callaza_l_drcGridMappingGrid.Length != 0)
                        {
                            foreach (DataRow callaza_l_drMappingGrid in callaza_l_drcGridMappingGrid)
                            {
                                // The first mapping whose uid text equals the index is used, and
                                // the break skips any later mapping with the same uid.
                                if (callaza_l_drMappingGrid["uid"].ToString() == callaza_l_sIndex)
                                {
                                    callaza_l_drcGridMappingGridRoot = callaza_l_drMappingGrid.GetChildRows("mapping_grid_gridcolumn");
                                    string callaza_l_sColumnName;
                                    string callaza_l_sColumnLocalized;
                                    foreach (DataRow callaza_l_drGrid in callaza_l_drcGridMappingGridRoot)
                                    {
                                        callaza_l_sColumnName = callaza_l_drGrid["uid"].ToString().Trim();
                                        callaza_l_sColumnLocalized = callaza_l_drGrid["alias"].ToString().Trim();
                                        // Aliases are cut to 20 characters. Example: "Number of
                                        // pieces for item", which has 25 characters, becomes
                                        // "Number of pieces for". The shortened alias is written
                                        // back into the row, so m_GridSettingAfter later looks up
                                        // the same shortened name.
                                        if (callaza_l_sColumnLocalized.Length > 20)
                                        {
                                            callaza_l_sColumnLocalized = callaza_l_sColumnLocalized.Substring(0, 20);
                                            callaza_l_drGrid["alias"] = callaza_l_sColumnLocalized;
                                        }
                                        // Each column uid works as a placeholder in the select
                                        // text, and every occurrence is replaced by a Unicode
                                        // literal of the alias. This is a plain text replace, so a
                                        // uid that appears inside another uid or inside other
                                        // select text is replaced there too. Because the
                                        // replacements run in order, the row order matters.
                                        callaza_a_sSelect = callaza_a_sSelect.Replace(callaza_l_sColumnName, "N'" + m_EscapeSqlValue(callaza_l_sColumnLocalized) + "'");
                                        // Hashtable.Add throws on a repeated uid. The inner catch
                                        // then shows message _02, the select text stays partly
                                        // rewritten, and the rows are not returned through
                                        // callaza_a_drcGridParam.
                                        callaza_l_htTemp.Add(callaza_l_sColumnName, callaza_l_sColumnLocalized);
                                    }
                                    // The ref parameter is set only after every column has been
                                    // processed, and it is the input m_GridSettingAfter expects.
                                    callaza_a_drcGridParam = callaza_l_drcGridMappingGridRoot;
                                    callaza_l_blFound = true;
                                    break;
                                }
                            }
                        }
                    }
                    // The "not found" message covers both a missing grid uid and a missing mapping
                    // index.
                    if (callaza_l_blFound == false)
                    {
                        callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_02");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                catch
                {
                    callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_02");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch
            {
                callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sXmlFilePath);
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            finally
            {
                // The rows returned through callaza_a_drcGridParam come from this DataSet and are
                // handed out before it is disposed here.
                if (callaza_l_dtsGridSettings != null)
                {
                    callaza_l_dtsGridSettings.Dispose();
                }

            }
            return callaza_l_htTemp;
        }
        /// <summary>
        /// Applies the column rows from m_GridSettingBefore to a grid on the form. Columns are
        /// looked up by their alias, which is the title the rewritten select gives each column. Any
        /// failure stops the loop, so later columns stay as they are, and message _01 is shown with
        /// the grid uid.
        /// </summary>
        public void m_GridSettingAfter(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sGrid, DataRow[] callaza_a_drcGridParam)
        {

            try
            {
                // The item found by this uid is cast to a grid, so it must be a Grid item.
                SAPbouiCOM.Grid callaza_l_clsGrid = (SAPbouiCOM.Grid)callaza_a_sboForm.Items.Item(callaza_a_sGrid).Specific;
                // A null callaza_a_drcGridParam throws here and ends in the message in the catch
                // below.
                if (callaza_a_drcGridParam.Length != 0)
                {
                    foreach (DataRow callaza_l_drGridColumn in callaza_a_drcGridParam)
                    {
                        string callaza_l_sColumnName = callaza_l_drGridColumn["uid"].ToString();
                        string callaza_l_sColumnLocalized = callaza_l_drGridColumn["alias"].ToString();
                        string callaza_l_sColumnType = callaza_l_drGridColumn["columntype"].ToString();
                        string callaza_l_sColumnWidth = callaza_l_drGridColumn["width"].ToString();
                        string callaza_l_sColumnEditable = callaza_l_drGridColumn["editable"].ToString();
                        string callaza_l_sColumnVisible = callaza_l_drGridColumn["visible"].ToString();
                        string callaza_l_sColumnSortable = callaza_l_drGridColumn["sortable"].ToString();
                        string callaza_l_sColumnRightJustified = callaza_l_drGridColumn["rightjustified"].ToString();
                        string callaza_l_sColumnFormMode = callaza_l_drGridColumn["affectsformmode"].ToString();
                        string callaza_l_sColumnForeColor = callaza_l_drGridColumn["forecolor"].ToString();

                        // Only the three listed type names are recognized. Any other value,
                        // including an empty one, makes the column an edit text.
                        switch (callaza_l_sColumnType)
                        {
                            case "gct_CheckBox":
                                {
                                    callaza_l_clsGrid.Columns.Item(callaza_l_sColumnLocalized).Type = SAPbouiCOM.BoGridColumnType.gct_CheckBox;
                                    break;
                                }
                            case "gct_ComboBox":
                                {
                                    callaza_l_clsGrid.Columns.Item(callaza_l_sColumnLocalized).Type = SAPbouiCOM.BoGridColumnType.gct_ComboBox;
                                    break;
                                }
                            case "gct_Picture":
                                {
                                    callaza_l_clsGrid.Columns.Item(callaza_l_sColumnLocalized).Type = SAPbouiCOM.BoGridColumnType.gct_Picture;
                                    break;
                                }
                            default:
                                {
                                    callaza_l_clsGrid.Columns.Item(callaza_l_sColumnLocalized).Type = SAPbouiCOM.BoGridColumnType.gct_EditText;
                                    break;
                                }
                        }
                        // Width and fore colour are applied only when they are not empty. All the
                        // flags are true only for the exact text "1", so an empty or any other
                        // value sets them to false.
                        if (callaza_l_sColumnWidth != "")
                        {
                            callaza_l_clsGrid.Columns.Item(callaza_l_sColumnLocalized).Width = CALLAZA_m_ParseInt(callaza_l_sColumnWidth);
                        }
                        callaza_l_clsGrid.Columns.Item(callaza_l_sColumnLocalized).Editable = (callaza_l_sColumnEditable == "1");
                        callaza_l_clsGrid.Columns.Item(callaza_l_sColumnLocalized).Visible = (callaza_l_sColumnVisible == "1");

                        // Runs after the visible flag has been applied, so when
                        // callaza_glo_sGlobalTok is "A" this column is hidden whatever its XML
                        // setting says.
                        if (callaza_l_sColumnName == "S_CALLAZA_IDOP" && CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A")
                        {
                            callaza_l_clsGrid.Columns.Item(callaza_l_sColumnLocalized).Visible = false;
                        }
                        callaza_l_clsGrid.Columns.Item(callaza_l_sColumnLocalized).TitleObject.Sortable = (callaza_l_sColumnSortable == "1");
                        callaza_l_clsGrid.Columns.Item(callaza_l_sColumnLocalized).RightJustified = (callaza_l_sColumnRightJustified == "1");
                        callaza_l_clsGrid.Columns.Item(callaza_l_sColumnLocalized).AffectsFormMode = (callaza_l_sColumnFormMode == "1");
                        if (callaza_l_sColumnForeColor != "")
                        {
                            callaza_l_clsGrid.Columns.Item(callaza_l_sColumnLocalized).ForeColor = CALLAZA_m_ParseInt(callaza_l_sColumnForeColor);
                        }
                    }
                }
            }
            catch
            {
                // One message covers every failure in this method, such as an unknown grid item, a
                // missing column alias or a missing XML field.
                callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingAfter_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
        }
        #endregion
    }
    #endregion
}
