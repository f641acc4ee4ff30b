/*
 * Fills the CALLAZA_MHLA matrix from query entry 1 plus the shared conditions held in
 * CALLAZA_GlobalVars. While the form is open and active, callaza_glo_FZHLA holds this form's
 * UniqueID, and closing the form clears it. Double-clicking a data row opens that report's detail
 * through CALLAZA_m_OpenFDHL. Button "5" acts on the row stored by the last press in the matrix.
 * If that row's Col6 count is "0", a Yes answer runs a stored procedure that creates a new report
 * and then opens the new report. If instead the row's Col9 is "Y", it opens CALLAZA_FDOH modally
 * and fills that form's header and one matrix.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using SAPbouiCOM;
using CALLAZA.Base.Collections;

namespace CALLAZA.INTRASTAT
{
    using Matrixes = CALLAZA.Base.Collections.CALLAZA_Collection;
    using CALLAZA.Base;
    using CALLAZA.Base.Form;
    using CALLAZA.Base.AddOn;

    /// <summary>
    /// Screen listing filed reports. Double-click opens a report's detail; button "5" starts a
    /// corrective or cancelling report for the row last pressed in the CALLAZA_MHLA matrix.
    /// </summary>
    public class CALLAZA_FZHLA : CALLAZA_Form
    {
        CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Form name used as the key when localized messages are looked up through
        /// CALLAZA_m_GetErrMsgForm.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FZHLA";
        /// <summary>
        /// Shared buffer for message text; every branch overwrites it before showing it.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// Query template (entry 1). CALLAZA_m_LoadForm appends the shared conditions and a fixed
        /// ORDER BY to it.
        /// </summary>
        private string callaza_i_sSelectList = "";
        /// <summary>
        /// Query template (entry 2) that returns the item count of a report; its
        /// "callaza_parameter" placeholder is replaced by the report number.
        /// </summary>
        private string callaza_i_sSelectPocetPoloziek = "";

        /// <summary>
        /// Row last pressed in CALLAZA_MHLA; 0 means no row has been picked yet, and button "5"
        /// then shows message _03 instead of acting.
        /// </summary>
        private int callaza_i_iRow;

        /// <summary>
        /// Pane chosen for CALLAZA_FDOH when button "5" opens it: 1 by default, 2 for a correction
        /// row, 3 for a CZ company. It stays 0 until the first such press.
        /// </summary>
        private int callaza_i_iPaneOH;

        public CALLAZA_FZHLA(CALLAZA_AddOn callaza_a_clsAddOn
                         , string callaza_a_sFormName
                         , object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Both templates are read once, here in the constructor, and reused on every later
            // use.
            callaza_i_sSelectList = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);

            callaza_i_sSelectPocetPoloziek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
        }

        #region getters
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Exposes the pane picked during the last button "5" press that reached CALLAZA_FDOH; 0
        /// before any such press.
        /// </summary>
        public int CALLAZA_p_PaneOH
        {
            get
            {
                return callaza_i_iPaneOH;
            }
        }

        #endregion getters

        #region načítanie sa formuláru
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Recorded before CALLAZA_m_LoadForm runs, so the global ID is already set during
            // loading.
            CALLAZA_GlobalVars.callaza_glo_FZHLA = CALLAZA_p_SboForm.UniqueID;
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        #endregion načítanie sa formuláru

        #region FORM_ACTIVATE - BeforeAction = false
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Refreshed on every activation, so the global names the most recently activated
            // instance of this form.
            CALLAZA_GlobalVars.callaza_glo_FZHLA = CALLAZA_p_SboForm.UniqueID;

            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region FORM_CLOSE - BeforeAction = false
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Emptied so the global no longer names a form that has been closed.
            CALLAZA_GlobalVars.callaza_glo_FZHLA = "";

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region DOUBLE_CLICK - BeforeAction = true
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only positive row numbers (data rows) open a detail. The whole branch is skipped
            // while callaza_glo_bOpravneHlasenie is set.
            if ((!CALLAZA_GlobalVars.callaza_glo_bOpravneHlasenie) && (pVal.ItemUID == "CALLAZA_MHLA") && (pVal.Row > 0))
            {
                // Col1 holds the report ID that is passed to the detail form.
                string callaza_l_sIDPovHlas = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, pVal.ItemUID, "Col1", pVal.Row);
                CALLAZA_p_Bussiness.CALLAZA_m_OpenFDHL(callaza_l_sIDPovHlas, this);
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region ITEM_PRESSED - BeforeAction = false
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Every press inside the matrix overwrites the stored row, even when pVal.Row is 0.
            // After such a press, button "5" falls through to message _03.
            if (pVal.ItemUID == "CALLAZA_MHLA")
            {
                callaza_i_iRow = pVal.Row;
            }

            if (pVal.ItemUID == "5")
            { 
                if (callaza_i_iRow != 0)
                {
                    // Set before any check on the row. It stays true even when message _02 rejects
                    // the row or the user answers No. While it is true, double-clicks in the list
                    // do nothing and reloading this form switches to pane 5.
                    CALLAZA_GlobalVars.callaza_glo_bOpravneHlasenie = true;

                    string callaza_l_sIDPovHlas  = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MHLA", "Col1", callaza_i_iRow);
                    string callaza_l_sOprava     = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MHLA", "Col7", callaza_i_iRow);
                    string callaza_l_sPocetPol   = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MHLA", "Col6", callaza_i_iRow);
                    string callaza_l_sSKPlatnost = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MHLA", "Col9", callaza_i_iRow);

                    // Col6 is compared as text, so only the exact string "0" takes this branch.
                    // For example, a count of "3" goes on to the Col9 check below.
                    if (callaza_l_sPocetPol == "0")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        // Returning 1 means the first button, Yes, was chosen. Any other answer
                        // leaves the report untouched.
                        if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                        {// Áno
                            // "D" is passed as the type, the second stored-procedure parameter,
                            // for a report whose item count is "0".
                            CALLAZA_m_OpravneHlasenie(callaza_l_sIDPovHlas, "D");
                        }
                    }
                    else
                    {
                        // Col9 must be exactly "Y". Any other value, including an empty cell,
                        // shows message _02 and stops here.
                        if (callaza_l_sSKPlatnost != "Y" )
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        else
                        {
                            string callaza_l_sSelectKolky = "";
                            string callaza_l_sIDMatrix;

                            // Chooses which query template from CALLAZA_FDOH.xml, which matrix on
                            // that form and which pane to use: a correction row, a CZ company or
                            // the default.
                            if (callaza_l_sOprava != "Y")
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                                {
                                    callaza_i_iPaneOH = 3;
                                    callaza_l_sSelectKolky = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_FDOH.xml", 8);
                                    callaza_l_sIDMatrix = "CALLAZA_MPHCZ";
                                }
                                else
                                {
                                    callaza_i_iPaneOH = 1;
                                    callaza_l_sSelectKolky = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_FDOH.xml", 2);
                                    callaza_l_sIDMatrix = "CALLAZA_MPHU";
                                }
                            }
                            else
                            {
                                callaza_i_iPaneOH = 2;
                                callaza_l_sSelectKolky = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_FDOH.xml", 3);
                                callaza_l_sIDMatrix = "CALLAZA_MPHZ";
                            }

                            // Opened modally; CALLAZA_m_CreateForm must run first because the next
                            // steps address the new form through callaza_glo_FDOH.
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDOH", this, true); // modalne
                            // The original report ID is written into CALLAZA_EIDPH on the form
                            // just created, found through callaza_glo_FDOH.
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDOH, "CALLAZA_EIDPH", callaza_l_sIDPovHlas);

                            string callaza_l_sSelect = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_FDOH.xml", 1);
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_04");
                            // Message _04 must hold at least four parts separated by semicolons;
                            // they become %par1% to %par4% of query 1. With fewer parts, the
                            // indexing below throws IndexOutOfRangeException.
                            string[] callaza_l_sErrMsgs = callaza_i_sErrMsg.Split(';');

                            callaza_l_sSelect = callaza_l_sSelect.Replace("%par1%", callaza_l_sErrMsgs[0]);
                            callaza_l_sSelect = callaza_l_sSelect.Replace("%par2%", callaza_l_sErrMsgs[1]);
                            callaza_l_sSelect = callaza_l_sSelect.Replace("%par3%", callaza_l_sErrMsgs[2]);
                            callaza_l_sSelect = callaza_l_sSelect.Replace("%par4%", callaza_l_sErrMsgs[3]);

                            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
                            // The placeholder text includes the literal "(S_CALLAZA_OHLA)", so the
                            // template must contain exactly this string for the ID to be inserted.
                            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(S_CALLAZA_OHLA)", callaza_l_sIDPovHlas);

                            // The value returned by the query is written into the CALLAZA_TPH item
                            // of CALLAZA_FDOH.
                            string callaza_l_sTP = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect);
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDOH, "CALLAZA_TPH", callaza_l_sTP);

                            // Gets the SAPbouiCOM form object by the global ID, so its matrix can
                            // be loaded below.
                            SAPbouiCOM.Form PovodneHlaseniaKolkyForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDOH);

                            // callaza_l_sSelect is reused for the template chosen by the branch
                            // above. The report ID replaces that template's own "(S_EIDPH@)"
                            // placeholder.
                            callaza_l_sSelect = callaza_l_sSelectKolky.Replace("callaza_parameter(S_EIDPH@)", callaza_l_sIDPovHlas);

                            // Uses the same clear, fill, auto-selection order as this form's own
                            // list in CALLAZA_m_LoadForm.
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(PovodneHlaseniaKolkyForm, callaza_l_sIDMatrix);
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(PovodneHlaseniaKolkyForm, callaza_l_sIDMatrix, callaza_l_sSelect);
                            CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(PovodneHlaseniaKolkyForm, callaza_l_sIDMatrix);
                        }
                    } // pocet poloziek > 0
                }
                else
                { // iRow = 0
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Funkcie

        /// <summary>
        /// Builds the list query in the global callaza_glo_sSelect and loads CALLAZA_MHLA from it.
        /// It then clears the conditions, hides Col7 for CZ companies and handles the one-shot
        /// auto-open.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                if (CALLAZA_GlobalVars.callaza_glo_bOpravneHlasenie)
                {
                    // Pane 5 is shown when the form loads while callaza_glo_bOpravneHlasenie is
                    // set.
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm, 5);
                }

                // callaza_glo_sConditions is inserted between the template and "ORDER BY
                // T0.U_CALLAZA_ROK,T0.U_CALLAZA_MES,S_NAZ". It must therefore be empty or a
                // fragment that fits at that point in the SQL.
                CALLAZA_GlobalVars.callaza_glo_sSelect = callaza_i_sSelectList + CALLAZA_GlobalVars.callaza_glo_sConditions + " ORDER BY T0.U_CALLAZA_ROK,T0.U_CALLAZA_MES,S_NAZ";

                // The message language fills callaza_parameter1 and CALLAZA_p_CLCReq fills
                // callaza_parameter2.
                CALLAZA_GlobalVars.callaza_glo_sSelect = CALLAZA_GlobalVars.callaza_glo_sSelect.Replace("callaza_parameter1", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
                CALLAZA_GlobalVars.callaza_glo_sSelect = CALLAZA_GlobalVars.callaza_glo_sSelect.Replace("callaza_parameter2", CALLAZA_p_AddOn.CALLAZA_p_CLCReq);

                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(CALLAZA_p_SboForm, "CALLAZA_MHLA");
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_MHLA", CALLAZA_GlobalVars.callaza_glo_sSelect);
                CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(CALLAZA_p_SboForm, "CALLAZA_MHLA");
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                {
                    // For CZ companies Col7 is hidden by giving it zero width, not removed. Button
                    // "5" still reads it as callaza_l_sOprava.
                    CALLAZA_p_Matrixes["CALLAZA_MHLA"].CALLAZA_p_ColumnsMtx["Col7"].CALLAZA_p_SboColumn.Width = 0;
                }
                CALLAZA_p_Matrixes["CALLAZA_MHLA"].CALLAZA_p_SboMatrix.AutoResizeColumns();

                // Conditions are cleared after use, so they do not pile onto the next search of
                // another list (the sent messages).
                CALLAZA_GlobalVars.callaza_glo_sConditions = "";

                // The auto-open flag is cleared before the row count is checked. An empty list
                // opens nothing but still consumes the flag.
                if (CALLAZA_GlobalVars.callaza_FZHLA_AutoOpen)
                {
                    CALLAZA_GlobalVars.callaza_FZHLA_AutoOpen = false;
                    if (CALLAZA_p_Matrixes["CALLAZA_MHLA"].CALLAZA_p_SboMatrix.RowCount > 0)
                    {
                        // Row 1 is the first data row, so the first report in the sort order is
                        // opened.
                        string callaza_l_sIDPovHlas = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MHLA", "Col1", 1);
                        CALLAZA_p_Bussiness.CALLAZA_m_OpenFDHL(callaza_l_sIDPovHlas, this);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }//#CALLAZA_m_LoadForm

        /// <summary>
        /// Runs the stored procedure named "sp_" + CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOnCode
        /// + "_OpravneHlasenie". For example, prefix "P" and code "C" give sp_PC_OpravneHlasenie.
        /// On error it shows the error code followed directly by the message. Otherwise it passes
        /// IDoprHla from the first result row to CALLAZA_m_MsgOpravneHlasenie.
        /// </summary>
        private void CALLAZA_m_OpravneHlasenie(string callaza_a_sIDpovHlas, string callaza_a_sTyp)
        {
            try
            {
                CALLAZA.Base.StoredProcs.CALLAZA_StoredProc callaza_l_clsStoredProc = new CALLAZA.Base.StoredProcs.CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                // The order of the Add calls sets the positional order: report ID, type, current
                // user, local currency.
                System.Collections.ArrayList callaza_l_arrArrInputParams = new System.Collections.ArrayList();

                callaza_l_arrArrInputParams.Add(callaza_a_sIDpovHlas);
                callaza_l_arrArrInputParams.Add(callaza_a_sTyp);
                callaza_l_arrArrInputParams.Add(CALLAZA_GlobalVars.callaza_glo_sPouzivatel);
                callaza_l_arrArrInputParams.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP sp = callaza_l_clsStoredProc.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode
                                                                                     + "_OpravneHlasenie", callaza_l_arrArrInputParams);
                if (sp.CALLAZA_p_IsError)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sp.CALLAZA_p_ErrorCode + sp.CALLAZA_p_ErrorMsg, 1, "", "", "");
                }
                else
                {
                    // On success the result table must have at least one row with an IDoprHla
                    // column; an empty table makes Rows[0] throw.
                    CALLAZA_m_MsgOpravneHlasenie((sp.CALLAZA_p_ResultTable.Rows[0]["IDoprHla"]).ToString());
                }
            }
            catch (Exception)
            {
                throw;
            }
        }//#CALLAZA_m_OpravneHlasenie

        /// <summary>
        /// Counts the items of the given report with query entry 2 and shows message _01 with that
        /// count. It then opens the report's detail through CALLAZA_m_OpenFDHL.
        /// </summary>
        private void CALLAZA_m_MsgOpravneHlasenie(string callaza_a_sCisloHlasenia)
        {
            try
            {
                // Replace swaps every occurrence of "callaza_parameter". For report 57, every
                // placeholder becomes 57.
                string callaza_l_sSelect = callaza_i_sSelectPocetPoloziek.Replace("callaza_parameter", callaza_a_sCisloHlasenia);
                string callaza_l_sPocetPol = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect);
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MsgOpravneHlasenie_01");
                // Only %par1% is filled; any other placeholder in message _01 is shown as it is.
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_sPocetPol);
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                CALLAZA_p_Bussiness.CALLAZA_m_OpenFDHL(callaza_a_sCisloHlasenia, this);
            }
            catch (Exception)
            {
                throw;
            }
        }//#CALLAZA_m_MsgOpravneHlasenie

        #endregion Funkcie

    }
}
