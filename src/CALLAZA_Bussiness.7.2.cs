/*
 * Extends the base business class with the INTRASTAT report operations: importing, checking,
 * cumulating, uncumulating and releasing a report, plus form and grid helpers. Most operations
 * build a positional ArrayList of text parameters for a stored procedure named "sp_" + namespace
 * prefix + add-on code + a suffix. They show progress on the status bar through localized message
 * keys and show stored procedure errors in a message box. The instance field callaza_i_sErrMsg is
 * reused as the shared buffer for every message text. Grid setup is a pair: m_GridSettingBefore
 * rewrites a select and returns column rows from an XML file, and m_GridSettingAfter applies those
 * rows once the grid holds data.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.Report;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Xml;
using CALLAZA.Base.SystemForms;
using CALLAZA.Base.StoredProcs;
using CALLAZA.INTRASTAT;

using SAPbobsCOM;
using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Adds INTRASTAT-specific operations on top of the base business class; every method reports
    /// to the user through the SAP Business One UI application and its status bar.
    /// </summary>
    public class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        #region Methods

        /// <summary>
        /// Skontroluje hlavičku a naimportuje položky
        /// </summary>
        /// <param name="a_sOHLA">Validačný klúč formulára</param>
        /// <param name="a_sTok">Hlásenie s tokom: A, M, Q</param>
        /// <param name="a_sMes">Hlásený mesiac (1-12)</param>
        /// <param name="a_sRok">Hlásený rok (2016,...)</param>
        public void m_ImportX(string a_sOHLA, string a_sTok, string a_sMes, string a_sRok, SAPbouiCOM.Form a_sboForm)
        {
            // Declared outside the try so the finally block can release it on every path,
            // including when it is still null.
            System.Data.DataTable lv_tblX = null;

            try
            {
                // The whole import runs only when CALLAZA_m_VerifySP reports the import procedure;
                // otherwise nothing is imported and only the finally block runs.
                if (CALLAZA_m_VerifySP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_ImportPoloziekX") == true)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_ImportX_01");
                    base.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                    // Reads a flag for the current company user with the user name escaped into
                    // the select; an empty result falls back to "N" before it is passed on.
                    string lv_sSelectAH = callaza_i_sSelectONAS.Replace("callaza_parameter", m_EscapeSqlValue(CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName));
                    string lv_sPriznak = base.CALLAZA_m_GetFirstValueFromRecord(lv_sSelectAH);
                    if (lv_sPriznak == "")
                    {
                        lv_sPriznak = "N";
                    }

                    // vypocet mnozstva dodatocneho povolovacieho postupu do dizov, ak sa uplatnuje
                    string lv_sFZPOB = "";
                    Hashtable lv_tblFDASPoloz = new Hashtable();
                    string lv_sHPob = this.CALLAZA_m_GetItemValue(a_sboForm, "CALLAZA_HPob").ToString();
                    string lv_sEPob = this.CALLAZA_m_GetItemValue(a_sboForm, "CALLAZA_EPob").ToString();
                    // The checkbox value is compared case-insensitively with "true"; when
                    // unchecked, lv_sFZPOB stays an empty string and is passed to the procedure as
                    // such.
                    if (lv_sHPob.ToLower() == "true")
                    {
                        // m_SetValueFZPOB receives the EPob text and fills lv_tblFDASPoloz through
                        // ref; its return value becomes the eighth procedure parameter.
                        lv_sFZPOB = m_SetValueFZPOB(lv_sEPob, ref lv_tblFDASPoloz);
                    }
                    
                    // Parameters are positional, so this order must match the procedure: two fixed
                    // literals, flow, month, year, flag, local currency, the FZPOB value and the
                    // report key.
                    ArrayList pars = new ArrayList();
                    pars.Add("X");
                    pars.Add("XX");
                    pars.Add(a_sTok);
                    pars.Add(a_sMes);
                    pars.Add(a_sRok);
                    pars.Add(lv_sPriznak);
                    pars.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                    pars.Add(lv_sFZPOB);
                    pars.Add(a_sOHLA);

                    CALLAZA_ResultSP DDR_SP_Ret = this.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_ImportPoloziekX", pars);

                    // On error the code and message are joined with no separator; when there is no
                    // error and no result table, nothing further happens.
                    if (DDR_SP_Ret.CALLAZA_p_IsError == true)
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(DDR_SP_Ret.CALLAZA_p_ErrorCode + DDR_SP_Ret.CALLAZA_p_ErrorMsg);
                    }
                    else if (DDR_SP_Ret.CALLAZA_p_ResultTable != null)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_ImportX_03");
                        callaza_i_sErrMsg = callaza_i_sErrMsg + " " + CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_LoadX_01");
                        base.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                        // udaje z HLAV
                        lv_sSelectAH = callaza_i_sSelectHlav.Replace("callaza_parameter", m_EscapeSqlValue(a_sOHLA));
                        // The header is read again after the import so the counts, sum and
                        // currency on the form reflect the imported items.
                        lv_tblX = base.CALLAZA_m_GetDataTable(lv_sSelectAH);
                        if (lv_tblX != null && lv_tblX.Rows.Count > 0)
                        {
                            // udaje z HLAV
                            base.CALLAZA_m_SetItemValue(a_sboForm, "CALLAZA_EPOCP", lv_tblX.Rows[0]["pocp"].ToString());
                            // The sum is converted from SQL number format to the SAP display
                            // format before it is placed in the item.
                            base.CALLAZA_m_SetItemValue(a_sboForm, "CALLAZA_ESUMH", base.CALLAZA_m_ConvertNumberSqlToSap(lv_tblX.Rows[0]["sumh"].ToString()));
                            base.CALLAZA_m_SetItemValue(a_sboForm, "CALLAZA_CFC", lv_tblX.Rows[0]["fc"].ToString());

                            // Once items are imported, the HPob checkbox and BPob button are
                            // disabled so the setting used for this import cannot change; EPob is
                            // shown only when it holds a value.
                            if (a_sboForm.Items.Item("CALLAZA_HPob").Visible)
                            {
                                a_sboForm.Items.Item("CALLAZA_HPob").Enabled = false;
                                a_sboForm.Items.Item("CALLAZA_BPob").Enabled = false;
                                if (this.CALLAZA_m_GetItemValue(a_sboForm, "CALLAZA_EPob").ToString() != "")
                                {
                                    a_sboForm.Items.Item("CALLAZA_EPob").Visible = true;
                                }
                            }

                            // OK mode marks the values written above as loaded rather than as
                            // unsaved user edits.
                            a_sboForm.Mode = BoFormMode.fm_OK_MODE;
                        }
                        else
                        {
                            // Reached when the header select returns no row for the report key
                            // after an import without error.
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_ImportX_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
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
                // Runs on every path, including a missing procedure or a rethrown exception, so
                // the report given by a_sOHLA is always unblocked with false and the header table
                // released.
                this.CALLAZA_m_BlokujHlasenie(a_sboForm, a_sOHLA, false);
                base.CALLAZA_m_ReleaseDataTable(lv_tblX);
            }
        }

        /// <summary>
        /// Checks the report items with the _KontrolaPoloziekX procedure; returns true only when
        /// the procedure reports no error and returns zero rows, each returned row being one
        /// problem shown in a separate form.
        /// </summary>
        public bool m_TestX(string a_sOHLA, string a_sIDPol, string a_sPriznak, bool a_bMsg)
        {
            bool lv_bX = false;

            try
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_TestX_01");
                base.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                // Sets US culture before the call so number-to-text conversions during it use US
                // formatting.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                CALLAZA_StoredProc lv_oSPH = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                CALLAZA_ResultSP lv_DDR_SP_Ret;
                ArrayList lv_alParams = new ArrayList();
                lv_alParams.Add(a_sOHLA);
                lv_alParams.Add(a_sIDPol);
                lv_alParams.Add(a_sPriznak);
                // Fourth parameter is the instance field callaza_i_iDPP as text, not a caller
                // argument.
                lv_alParams.Add(this.callaza_i_iDPP.ToString());
                lv_DDR_SP_Ret = lv_oSPH.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KontrolaPoloziekX", lv_alParams);

                if (lv_DDR_SP_Ret.CALLAZA_p_IsError == true)
                {
                    callaza_i_sErrMsg = m_GetSPErrorMsg(lv_DDR_SP_Ret.CALLAZA_p_ErrorCode, lv_DDR_SP_Ret.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
                else if (lv_DDR_SP_Ret.CALLAZA_p_ResultTable.Rows.Count > 0)
                {
                    foreach (DataRow row in lv_DDR_SP_Ret.CALLAZA_p_ResultTable.Rows)
                    {
                        // The procedure returns a message key in S_POPCH; it is replaced in place
                        // by the localized text from the "CALLAZA_SP" section before the rows are
                        // shown.
                        row["S_POPCH"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", row["S_POPCH"].ToString());
                    }

                    // Zobrazenie formulára pre vypis chýb
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKON", this);
                    // The form is created first, and the fill targets the form held in
                    // CALLAZA_GlobalVars.callaza_glo_FDKON, matrix CALLAZA_MKON.
                    CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_GlobalVars.callaza_glo_FDKON, "CALLAZA_MKON", lv_DDR_SP_Ret.CALLAZA_p_ResultTable);
                }
                else
                {
                    lv_bX = true;
                    // a_bMsg only controls the success message box; the return value is the same
                    // either way.
                    if (a_bMsg)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_TestX_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Clears the status bar on every path, including when an exception is rethrown.
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
            return lv_bX;
        }
        /// <summary>
        /// Cumulates the report rows through _KumulaciaHlaseniaX with the report key and local
        /// currency; returns true on success, while a_bKumRows tells the caller whether rows should
        /// be shown.
        /// </summary>
        public bool m_KumulaciaX(string a_sOHLA, ref bool a_bKumRows)
        {
            bool lv_bX = false;
            // Reset first so a value passed in by the caller never survives into the result.
            a_bKumRows = false;
            try
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_KumulaciaX_01");
                base.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                CALLAZA_StoredProc lv_oSPH = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                ArrayList lv_alParams = new ArrayList();
                lv_alParams.Add(a_sOHLA);
                lv_alParams.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                CALLAZA_ResultSP lv_DDR_SP_Ret = lv_oSPH.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KumulaciaHlaseniaX", lv_alParams);

                if (lv_DDR_SP_Ret.CALLAZA_p_IsError == true)
                {
                    // The match is on the exact message text returned by the procedure; in this
                    // one error case a_bKumRows becomes true while the method still returns false.
                    if (lv_DDR_SP_Ret.CALLAZA_p_ErrorMsg == "sp_CALLAZA_IS_KumulaciaPoloziekHlasenia_03") //V hlaseni nie su polozky, aj tak ukazeme
                    {
                        a_bKumRows = true;
                    }
                    // The progress text is cleared before the error box so it does not stay on the
                    // status bar during the message.
                    base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                    callaza_i_sErrMsg = m_GetSPErrorMsg(lv_DDR_SP_Ret.CALLAZA_p_ErrorCode, lv_DDR_SP_Ret.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
                else
                {
                    // On success both flags are true and the status bar shows the load message for
                    // the following reload.
                    lv_bX = true;
                    a_bKumRows = true;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_LoadX_01");
                    base.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lv_bX;
        }
        /// <summary>
        /// Reverses cumulation through _OdkumulaciaHlaseniaX with only the report key; returns true
        /// when the procedure reports no error, false after showing its error.
        /// </summary>
        public bool CALLAZA_m_RozKumulaciaX(string a_sOHLA)
        {
            bool lv_bX = false;
            try
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_RozKumulaciaX_01");
                base.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                CALLAZA_StoredProc lv_oSPH = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                ArrayList lv_alParams = new ArrayList();
                lv_alParams.Add(a_sOHLA);
                CALLAZA_ResultSP lv_DDR_SP_Ret = lv_oSPH.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_OdkumulaciaHlaseniaX", lv_alParams);

                if (lv_DDR_SP_Ret.CALLAZA_p_IsError == true)
                {
                    base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                    callaza_i_sErrMsg = m_GetSPErrorMsg(lv_DDR_SP_Ret.CALLAZA_p_ErrorCode, lv_DDR_SP_Ret.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
                else
                {
                    lv_bX = true;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_LoadX_01");
                    base.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lv_bX;
        }

        /// <summary>
        /// Releases a report after the user confirms: runs the _sSelectUvolni command for the key
        /// and, on success, marks the form state "R" and hides the BODB button; returns true only
        /// when the command succeeded.
        /// </summary>
        public bool m_UvolniHlasenie(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sKey)
        {
            bool lv_bX = false;
            try
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_UvolniHlasenie_01");
                // The second argument makes the second caption (No) the default button; a return
                // of 1 means the first caption (Yes) was clicked.
                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo) == 1)
                {
                    // The placeholder here includes "(OHLA)", unlike the other selects that use
                    // plain "callaza_parameter".
                    string lv_sSelect = _sSelectUvolni.Replace("callaza_parameter(OHLA)", m_EscapeSqlValue(callaza_a_sKey));
                    if (base.CALLAZA_m_ExecSQLCommand(lv_sSelect, ref callaza_i_sErrMsg))
                    {
                        lv_bX = true;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_UvolniHlasenie_02");
                        // With a null form only the database command runs; no form items are
                        // touched.
                        if (callaza_a_sboForm != null)
                        {
                            base.CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_CSTAV", "R");
                            callaza_a_sboForm.Items.Item("CALLAZA_BODB").Enabled = false;
                            callaza_a_sboForm.Items.Item("CALLAZA_BODB").Visible = false;
                        }
                    }
                    // Shows the success text, or on failure the error text filled by
                    // CALLAZA_m_ExecSQLCommand; nothing runs when the user answers No.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lv_bX;
        }

        /// <summary>
        /// Returns the value of the _sSelectLastCISH select for the report key as an int;
        /// exceptions are rethrown to the caller.
        /// </summary>
        public int m_GetLastCISH(string a_sOHLA)
        {
            int lv_iX = 0;
            try
            {
                // The first value of the select is parsed as int; the result for an empty or
                // missing value depends on CALLAZA_m_ParseInt.
                lv_iX = base.CALLAZA_m_ParseInt(base.CALLAZA_m_GetFirstValueFromRecord(_sSelectLastCISH.Replace("callaza_parameter", m_EscapeSqlValue(a_sOHLA))));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lv_iX;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null is returned as null.
        /// </summary>
        private static string m_EscapeSqlValue(string a_sValue)
        {
            return a_sValue == null ? null : a_sValue.Replace("'", "''");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads Messages\Messages.xml under the add-on startup path and returns the rows of its
        /// "message" table whose uid equals the number; the file is read again on each call.
        /// </summary>
        private DataRow[] CALLAZA_m_GetMessage(int callaza_a_iMessageNumber)
        {
            DataRow[] lv_drcTables = null;

            string lv_sFileName = "";

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // Plain concatenation, so the startup path must already end with a separator.
                lv_sFileName = CALLAZA_p_AddOn.CALLAZA_p_AddOnStartUpPath + "Messages\\Messages.xml";
                DataSet lv_ds = new DataSet();
                // When the file is missing, a message box is shown and null is returned instead of
                // an empty array.
                if (!System.IO.File.Exists(lv_sFileName))
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetMessage_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
                else
                {
                    lv_ds.ReadXml(lv_sFileName);
                    // If the XML has no "message" table, Tables returns null and the Select call
                    // throws, which is rethrown.
                    lv_drcTables = lv_ds.Tables["message"].Select("uid='" + callaza_a_iMessageNumber.ToString() + "'");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lv_drcTables;
        }		

		#endregion

		#region Methody na spravu objektov formulara

		/// <summary>
		/// Sets the Enabled state of one form item; when that item holds the focus it is first
		/// moved out of the way so focus can leave it.
		/// </summary>
		private void CALLAZA_m_SwitchItemEnable(string callaza_a_sItemUID, bool callaza_a_bEnabled, CALLAZA_Form callaza_a_clsFDHL)
        {
            try
            {
                CALLAZA_Item lv_oItem = callaza_a_clsFDHL.CALLAZA_p_Items.get_Item(callaza_a_sItemUID);
                // The focused item is moved to pane 25 and TAB is sent so focus moves elsewhere
                // before Enabled changes; its original panes are then restored.
                if (lv_oItem.Equals(callaza_a_clsFDHL.CALLAZA_p_FocusedItem))
                {
                    int lv_iFromPane = lv_oItem.CALLAZA_p_SboItem.FromPane;
                    int lv_iToPane = lv_oItem.CALLAZA_p_SboItem.ToPane;

                    lv_oItem.CALLAZA_p_SboItem.FromPane = 25;
                    lv_oItem.CALLAZA_p_SboItem.ToPane = 25;
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SendKeys("{TAB}");

                    lv_oItem.CALLAZA_p_SboItem.Enabled = callaza_a_bEnabled;

                    lv_oItem.CALLAZA_p_SboItem.FromPane = lv_iFromPane;
                    lv_oItem.CALLAZA_p_SboItem.ToPane = lv_iToPane;
                }
                else
                {
                    lv_oItem.CALLAZA_p_SboItem.Enabled = callaza_a_bEnabled;
                }
            }
            catch (Exception ex)
            {
                // On failure with no focused item recorded, this item is recorded as focused and
                // the call is retried once; the retry takes the focused path, and a second failure
                // rethrows rather than looping because FocusedItem is no longer null.
                if (callaza_a_clsFDHL.CALLAZA_p_FocusedItem == null)
                {
                    try
                    {
                        callaza_a_clsFDHL.CALLAZA_p_FocusedItem = callaza_a_clsFDHL.CALLAZA_p_Items.get_Item(callaza_a_sItemUID);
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
        /// Finds the grid settings in the XML file by grid uid and mapping index, rewrites
        /// callaza_a_sSelect so column uids become aliases, returns the column rows through
        /// callaza_a_drcGridParam and returns a uid-to-alias table.
        /// </summary>
        public Hashtable m_GridSettingBefore(string callaza_a_sXmlFilePath, SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sGrid, int callaza_a_iIndex, ref string callaza_a_sSelect, ref DataRow[] callaza_a_drcGridParam)
        {
            Hashtable lv_tblX = new Hashtable();

            DataSet lv_ds = new DataSet();
            try
            {
                lv_ds.ReadXml(callaza_a_sXmlFilePath);
                // Try nastaveni pro matici
                try
                {
                    bool lv_bX = false;
                    // Grid uid is matched as text inside a DataTable filter expression; the
                    // mapping is then reached through the item_grid_mapping_grid relation built by
                    // ReadXml.
                    DataRow[] lv_drcItems = lv_ds.Tables["item_grid"].Select("uid='" + callaza_a_sGrid + "'");
                    if (lv_drcItems.Length > 0)
                    {
                        DataRow[] lv_drcGrids = lv_drcItems[0].GetChildRows("item_grid_mapping_grid");
                        if (lv_drcGrids.Length > 0)
                        {
                            foreach (DataRow dataRow3 in lv_drcGrids)
                            {
                                // The mapping row whose uid equals the index as text is used; only
                                // the first match is taken because of the break.
                                if (dataRow3["uid"].ToString() == callaza_a_iIndex.ToString())
                                {
                                    DataRow[] lv_drcGridcolumn = dataRow3.GetChildRows("mapping_grid_gridcolumn");
                                    string lv_sCol, lv_sAlias;
                                    foreach (DataRow lv_dr in lv_drcGridcolumn)
                                    {
                                        lv_sCol = lv_dr["uid"].ToString().Trim();
                                        lv_sAlias = lv_dr["alias"].ToString().Trim();

                                        // Aliases are cut to 20 characters, e.g. a 22-character
                                        // "ABCDEFGHIJKLMNOPQRSTUV" becomes "ABCDEFGHIJKLMNOPQRST";
                                        // the row is updated too so m_GridSettingAfter looks up
                                        // the same shortened alias.
                                        if (lv_sAlias.Length > 20)
                                        {
                                            lv_sAlias = lv_sAlias.Substring(0, 20);
                                            lv_dr["alias"] = lv_sAlias;
                                        }
                                        // Plain text replacement in XML row order: every
                                        // occurrence of the uid text in the select changes,
                                        // including inside longer names.
                                        callaza_a_sSelect = callaza_a_sSelect.Replace(lv_sCol, lv_sAlias);
                                        // Hashtable.Add throws on a duplicate uid; the inner catch
                                        // then shows the grid message, and the table returned
                                        // holds the columns added so far.
                                        lv_tblX.Add(lv_sCol, lv_sAlias);
                                    }
                                    callaza_a_drcGridParam = lv_drcGridcolumn;

                                    lv_bX = true;
                                    break;
                                }
                            }
                        }
                    }
                    // Reached when the grid uid or the mapping index was not found; the select and
                    // the ref rows are then left unchanged.
                    if (!lv_bX)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_02");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }
                }
                catch
                {
                    // Any failure while reading the mapping, such as a missing table or column in
                    // the XML, ends here with the same grid message as a missing mapping.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_02");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch
            {
                //Chyba otvorení súboru s paramtrami matice
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_01");
                // Reached when ReadXml fails; the message names the file path instead of the grid.
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sXmlFilePath);
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
            }
            finally
            {
                if (lv_ds != null)
                {
                    lv_ds.Dispose();
                }
            }
            return lv_tblX;
        }
        /// <summary>
        /// Applies the column rows from m_GridSettingBefore to the grid; columns are looked up by
        /// alias, so the grid must already hold data from the rewritten select.
        /// </summary>
        public void m_GridSettingAfter(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sGrid, DataRow[] callaza_a_drcGridParam)
        {
            try
            {
                SAPbouiCOM.Grid lv_oGrid = (SAPbouiCOM.Grid)(callaza_a_sboForm.Items.Item(callaza_a_sGrid).Specific);
                // A null array throws here and is handled by the catch below like any other
                // failure.
                if (callaza_a_drcGridParam.Length > 0)
                {
                    string lv_sCol, lv_sAlias, lv_sColumnType, lv_sWidth, lv_sEdit, lv_sVisible, lv_sSort, lv_sRightAlign, lv_sAffectsMode, lv_sForeColor;
                    foreach (DataRow lv_drColumn in callaza_a_drcGridParam)
                    {
                        lv_sCol = lv_drColumn["uid"].ToString();
                        lv_sAlias = lv_drColumn["alias"].ToString();
                        lv_sColumnType = lv_drColumn["columntype"].ToString();
                        lv_sWidth = lv_drColumn["width"].ToString();
                        lv_sEdit = lv_drColumn["editable"].ToString();
                        lv_sVisible = lv_drColumn["visible"].ToString();
                        lv_sSort = lv_drColumn["sortable"].ToString();
                        lv_sRightAlign = lv_drColumn["rightjustified"].ToString();
                        lv_sAffectsMode = lv_drColumn["affectsformmode"].ToString();
                        lv_sForeColor = lv_drColumn["forecolor"].ToString();

                        // Unknown or empty column types fall back to an edit text column.
                        switch (lv_sColumnType)
                        {
                            case "gct_CheckBox":
                                lv_oGrid.Columns.Item(lv_sAlias).Type = SAPbouiCOM.BoGridColumnType.gct_CheckBox;
                                break;
                            case "gct_ComboBox":
                                lv_oGrid.Columns.Item(lv_sAlias).Type = SAPbouiCOM.BoGridColumnType.gct_ComboBox;
                                break;
                            case "gct_Picture":
                                lv_oGrid.Columns.Item(lv_sAlias).Type = SAPbouiCOM.BoGridColumnType.gct_Picture;
                                break;
                            default:
                                lv_oGrid.Columns.Item(lv_sAlias).Type = SAPbouiCOM.BoGridColumnType.gct_EditText;
                                break;
                        }
                        // Width and fore color are set only when the XML gives a value; the other
                        // flags are always set, true only for "1" and false for anything else.
                        if (lv_sWidth != "")
                        {
                            lv_oGrid.Columns.Item(lv_sAlias).Width = this.CALLAZA_m_ParseInt(lv_sWidth);
                        }
                        lv_oGrid.Columns.Item(lv_sAlias).Editable = (lv_sEdit == "1") ? true : false;
                        lv_oGrid.Columns.Item(lv_sAlias).Visible = (lv_sVisible == "1") ? true : false;
                        // The visibility flag from the XML is overridden after it is set: column
                        // S_CALLAZA_IDOP is hidden whenever the global flow is "A".
                        if (lv_sCol == "S_CALLAZA_IDOP" && CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A")
                        {
                            lv_oGrid.Columns.Item(lv_sAlias).Visible = false;
                        }
                        lv_oGrid.Columns.Item(lv_sAlias).TitleObject.Sortable = (lv_sSort == "1") ? true : false;
                        lv_oGrid.Columns.Item(lv_sAlias).RightJustified = (lv_sRightAlign == "1") ? true : false;
                        lv_oGrid.Columns.Item(lv_sAlias).AffectsFormMode = (lv_sAffectsMode == "1") ? true : false;
                        if (lv_sForeColor != "")
                        {
                            lv_oGrid.Columns.Item(lv_sAlias).ForeColor = this.CALLAZA_m_ParseInt(lv_sForeColor);
                        }
                    }
                }
            }
            catch
            {
                // Any failure, such as an alias with no grid column, stops the loop and shows one
                // message; columns handled before it keep their settings.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingAfter_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
            }
        }

		#endregion
    }
}
