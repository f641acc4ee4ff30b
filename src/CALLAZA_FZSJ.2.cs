/*
 * A pick list of units or representatives that writes the chosen code and name back into the form
 * named by CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular. The constructor reads three SQL texts
 * from the form's XML source. Text 1 checks a unit's ODOS/PRIJ values. Text 2 fills the list, and
 * text 3 is an alternative list query. On load, the global callaza_FDSJ_sZastupca ("N" or "Y")
 * sets the option buttons and selects the list query, and its placeholders are filled in. A
 * double-click on a row copies that row to the source form, checking a unit first for some source
 * forms, and then closes the list. While the form is open, its UniqueID is kept in the global
 * callaza_glo_FZSJ.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using SAPbobsCOM;
using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FZSJ : CALLAZA_Form
    {
        public CALLAZA_FZSJ(
            CALLAZA_AddOn callaza_a_clsAddOn,
            string callaza_a_sFormName,
            Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // This name is also the key for the error texts looked up in
            // CALLAZA_m_DetailRiadkaFZSJ.
            callaza_i_sFormName = "CALLAZA_FZSJ";
            callaza_i_sErrMsg = String.Empty;
            // **********************************************
            callaza_i_sSelectTypHlasenia = "";
            callaza_i_sSelectInfo = "";
            callaza_i_sSelectInfoNASzast = "";
            // **********************************************
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // **********************************************
            callaza_i_sSelectTypHlasenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectInfo = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectInfoNASzast = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
        }

        #region Properties
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }
        #endregion Properties

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The global is set here and again on each activation, and it is emptied when the form
            // closes.
            CALLAZA_GlobalVars.callaza_glo_FZSJ = CALLAZA_p_SboForm.UniqueID;
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Rows are 1-based, so a double-click with a row of 0 or less copies nothing and keeps
            // the form open.
            if (pVal.Row > 0)
            {
                // If the copy throws, the exception is rethrown, so Close and the base handler
                // below are skipped.
                CALLAZA_m_DetailRiadkaFZSJ(ref pVal);
                // The form closes after the copy attempt even when a unit was rejected and nothing
                // was written.
                CALLAZA_p_SboForm.Close();
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FZSJ = CALLAZA_p_SboForm.UniqueID;
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FZSJ = "";
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Focus is tracked only for items whose UID does not contain "CALLAZA_M", so matrix
            // items never become CALLAZA_p_FocusedItem.
            if (CALLAZA_p_Items.Count > 0 && pVal.ItemUID.IndexOf("CALLAZA_M") == -1)
            {
                CALLAZA_p_FocusedItem = CALLAZA_p_Items[pVal.ItemUID];
            }
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only a successful press of item "3" sets callaza_FDSJ_bPridat and opens CALLAZA_FDSJ
            // with this form as parent. The flag is set before that form is created.
            if (pVal.ItemUID == "3" && pVal.Action_Success)
            {
                CALLAZA_GlobalVars.callaza_FDSJ_bPridat = true;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSJ", this, true);
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

// **********************************************************************
// pomocne procedury a funkcie 
// **********************************************************************
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                ArrayList callaza_l_alControl = new ArrayList();
                // **************************************
                if (CALLAZA_GlobalVars.callaza_FDSJ_sZastupca == "N")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_OSJ", true);
                    CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "CALLAZA_OZ");
                }
                if (CALLAZA_GlobalVars.callaza_FDSJ_sZastupca == "Y")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_OZ", true);
                    CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "CALLAZA_OSJ");
                }
                // *********************************************************************
                callaza_l_alControl.Add("5");
                callaza_l_alControl.Add("CALLAZA_ENAZ");
                callaza_l_alControl.Add("CALLAZA_EDIC");
                callaza_l_alControl.Add("CALLAZA_OV");
                CALLAZA_m_SwitchItemsEnable(callaza_l_alControl, false);
                // *********************************************************************
                string callaza_l_sSelect;
                // Ak je zastupca a formular je CALLAZA_FDNAS1 alebo CALLAZA_FDNAS2, tak selectujem aj
                // kontakty z prazdneho karty (pouziva sa pri tlaceni za zastupcu, bez zastupcu tam nie sú kontakty)

                if ((CALLAZA_GlobalVars.callaza_FDSJ_sZastupca == "Y") && (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDNAS")))
                {
                    callaza_l_sSelect = callaza_i_sSelectInfoNASzast;
                }
                else
                {
                    callaza_l_sSelect = callaza_i_sSelectInfo;
                }
                // Each placeholder text is replaced wherever it occurs. For example, with Zastupca
                // "Y", callaza_parameter(U_CALLAZA_ZAST) becomes Y.
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(U_CALLAZA_ZAST)", CALLAZA_GlobalVars.callaza_FDSJ_sZastupca);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(PlatnostSJaKO)", CALLAZA_p_Bussiness.CALLAZA_p_PlatnostSJaKO);
                // *********************************************************************
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(CALLAZA_p_SboForm, "CALLAZA_MSJ");
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_MSJ", callaza_l_sSelect);
                CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(CALLAZA_p_SboForm, "CALLAZA_MSJ");
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Copies the double-clicked row back into the source form: code and name go to
        /// CALLAZA_EOSJ/CALLAZA_ESJ for a unit, or to CALLAZA_EOZ/CALLAZA_EZ for a representative.
        /// </summary>
        private void CALLAZA_m_DetailRiadkaFZSJ(ref ItemEvent pVal)
        {
            UserDataSource callaza_oData;
            int callaza_l_iLine = 0;
            try
            {
                callaza_l_iLine = pVal.Row;
                // ----------------------
                ((Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_MSJ").Specific).GetLineData(callaza_l_iLine);
                callaza_oData = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_ZAST");
                // zastupca je = NIE, nastavujeme kod a nazov
                if (callaza_oData.ValueEx == "N")
                {
                    callaza_oData = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_OSJ");
                    string callaza_l_sOSJ = callaza_oData.ValueEx;
                    bool callaza_l_bNeboloChybne = true;
                    // kontrola U_CALLAZA_ODOS / U_CALLAZA_PRIJ - nemoze byt 'N', pre typ 1 musi byt '1', pre typ 2 '2', pre typ 3 'Y'
                    if ((CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDHLU")) || (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDHLZ")) || (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDHLCZ")))
                    {
                        // Any exception in this block is swallowed and leaves
                        // callaza_l_bNeboloChybne true, so a failed lookup still lets the unit be
                        // copied.
                        try
                        {
                            // The placeholder here is the bare text "callaza_parameter". The code
                            // is inserted with single quotes doubled, so O'B becomes O''B.
                            string callaza_l_sSelect = callaza_i_sSelectTypHlasenia.Replace("callaza_parameter", callaza_l_sOSJ.Replace("'", "''"));
                            System.Data.DataTable callaza_l_dtData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);
                            // If no row is found, no error is set and the unit is copied.
                            if (callaza_l_dtData.Rows.Count > 0)
                            {
                                string callaza_l_sChyba = "";
                                string callaza_l_sODOS = callaza_l_dtData.Rows[0]["U_CALLAZA_ODOS"].ToString();
                                string callaza_l_sPRIJ = callaza_l_dtData.Rows[0]["U_CALLAZA_PRIJ"].ToString();
                                // Direction "D" tests ODOS and "A" tests PRIJ. A value of "N" is
                                // rejected with error _03 for all three sources. For any other
                                // direction, neither column is tested here or below.
                                if (((CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D") && (callaza_l_sODOS == "N")) ||
                                    ((CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A") && (callaza_l_sPRIJ == "N"))
                                   )
                                {
                                    callaza_l_sChyba = "CALLAZA_m_DetailRiadkaFZSJ_03";
                                }
                                else
                                {
                                    // Each source needs its own value: FDHLU needs "1", FDHLZ
                                    // needs "2" and FDHLCZ needs "Y". Example: source FDHLZ,
                                    // direction "A" and PRIJ "1" give error _02.
                                    if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDHLU"))
                                    {
                                        if (((CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D") && (callaza_l_sODOS != "1")) ||
                                            ((CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A") && (callaza_l_sPRIJ != "1")))
                                        { callaza_l_sChyba = "CALLAZA_m_DetailRiadkaFZSJ_01"; }
                                    }
                                    else if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDHLZ"))
                                    {
                                        if (((CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D") && (callaza_l_sODOS != "2")) ||
                                            ((CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A") && (callaza_l_sPRIJ != "2")))
                                        { callaza_l_sChyba = "CALLAZA_m_DetailRiadkaFZSJ_02"; }
                                    }
                                    else if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDHLCZ"))
                                    {
                                        if (((CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D") && (callaza_l_sODOS != "Y")) ||
                                            ((CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A") && (callaza_l_sPRIJ != "Y")))
                                        { callaza_l_sChyba = "CALLAZA_m_DetailRiadkaFZSJ_03"; }
                                    }
                                }
                                if (callaza_l_sChyba != "")
                                {
                                    callaza_l_bNeboloChybne = false;
                                    // The message text is looked up by add-on code, form name and
                                    // error key.
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_l_sChyba);
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    if (callaza_l_bNeboloChybne)
                    {
                        // The target form is addressed by its name from the global, not by an
                        // object reference.
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_EOSJ", callaza_l_sOSJ);
                        callaza_oData = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_NAZ");
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_ESJ", callaza_oData.ValueEx);
                    }
                }
                else
                {
                    // For a representative, the same S_CALLAZA_OSJ and S_CALLAZA_NAZ values go to
                    // the representative fields, with no check.
                    callaza_oData = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_OSJ");
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_EOZ", callaza_oData.ValueEx);
                    callaza_oData = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_NAZ");
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_EZ", callaza_oData.ValueEx);
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }
    }
}
