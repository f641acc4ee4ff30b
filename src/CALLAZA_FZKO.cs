/*
 * Loads commodity codes into CALLAZA_MKO, filtered by CALLAZA_p_PlatnostSJaKO. While the form is
 * open and active, callaza_glo_FZKO holds this form's UniqueID. Double-clicking a data row copies
 * that row's S_CALLAZA_OKO and S_Col2 values into CALLAZA_EOKO and CALLAZA_EKO of the form named
 * by callaza_glo_sZdrojovyFormular, then closes this form. A successful press of button "3" sets
 * callaza_FDKO_bPridat and opens CALLAZA_FDKO modally.
 */
using System;
using System.Xml.Serialization;
using SAPbouiCOM;
using CALLAZA.Base.Collections;

namespace CALLAZA.INTRASTAT
{
    using Matrixes = CALLAZA.Base.Collections.CALLAZA_Collection;
    using CALLAZA.Base.Form;
    using CALLAZA.Base.AddOn;

    /// <summary>
    /// Commodity-code pick list. A double-clicked row is written back into the form named in
    /// callaza_glo_sZdrojovyFormular, and this form then closes.
    /// </summary>
    public class CALLAZA_FZKO : CALLAZA_Form
    {
        CALLAZA_AddOn callaza_i_clsAddOn;
        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// Query template (entry 1). Its "callaza_parameter" placeholder receives the validity
        /// value on each load.
        /// </summary>
        private string callaza_i_sSelectList = "";

        public CALLAZA_FZKO(CALLAZA_AddOn callaza_a_clsAddOn
                         , string callaza_a_sFormName
                         , object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sSelectList = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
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
        #endregion getters

        #region načítanie sa formuláru
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Recorded before CALLAZA_m_LoadForm, so the global is already set while the form
            // loads.
            CALLAZA_GlobalVars.callaza_glo_FZKO = CALLAZA_p_SboForm.UniqueID;
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        #endregion načítanie sa formuláru

        #region FORM_ACTIVATE - BeforeAction = false
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FZKO = CALLAZA_p_SboForm.UniqueID;

            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region FORM_CLOSE - BeforeAction = false
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Emptied on close. After that, GOT_FOCUS no longer updates CALLAZA_p_FocusedItem.
            CALLAZA_GlobalVars.callaza_glo_FZKO = "";

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region GOT_FOCUS - BeforeAction = false
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Focus is tracked only while callaza_glo_FZKO is non-empty.
            if (CALLAZA_GlobalVars.callaza_glo_FZKO != "")
            {
                CALLAZA_p_FocusedItem = CALLAZA_p_Items[pVal.ItemUID];
            }

            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region ITEM_PRESSED - BeforeAction = false
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Action_Success limits this to presses that completed. The flag is set before
            // CALLAZA_m_CreateForm, so it is already true when CALLAZA_FDKO is created.
            if ((pVal.ItemUID == "3") && (pVal.Action_Success == true))
            {
                CALLAZA_GlobalVars.callaza_FDKO_bPridat = true;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKO", this, true);
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region DOUBLE_CLICK - BeforeAction = false
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only data rows count. The form closes only after both values have been copied; if
            // copying throws, Close is never reached and the form stays open.
            if (pVal.Row > 0)
            {
                CALLAZA_m_DetailRiadkaFZKO(ref pVal);
                CALLAZA_p_SboForm.Close();
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Funkcie

        private void CALLAZA_m_LoadForm()
        {
            try
            {  
                // All six toolbar icons are switched off, and the two edits and item "5" are
                // disabled on every load.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                CALLAZA_m_SwitchItemEnable("CALLAZA_EMENO", false);
                CALLAZA_m_SwitchItemEnable("CALLAZA_EPRIE", false);
                CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "5");

                // The list query is filtered by the validity value taken from
                // CALLAZA_p_PlatnostSJaKO.
                string callaza_l_sSelect = callaza_i_sSelectList.Replace("callaza_parameter",CALLAZA_p_Bussiness.CALLAZA_p_PlatnostSJaKO);

                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(CALLAZA_p_SboForm, "CALLAZA_MKO");
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_MKO", callaza_l_sSelect);
                CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(CALLAZA_p_SboForm, "CALLAZA_MKO");

            }
            catch (Exception)
            {
                throw;
            }
        }//#CALLAZA_m_LoadForm

        private void CALLAZA_m_DetailRiadkaFZKO(ref ItemEvent pVal)
        {
            UserDataSource callaza_l_UserDataSource = null;
            int callaza_l_iIndex = 0;

            try
            {
                // pVal.Row is used directly as the matrix line index. GetLineData copies that line
                // into the form's bound user data sources, so S_CALLAZA_OKO and S_Col2 then hold
                // the clicked row.
                callaza_l_iIndex = pVal.Row;
                ((SAPbouiCOM.Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_MKO").Specific).GetLineData(callaza_l_iIndex);

                callaza_l_UserDataSource = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_OKO");
                // The target form must contain the items CALLAZA_EOKO and CALLAZA_EKO.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_EOKO", callaza_l_UserDataSource.ValueEx);

                // The same variable is reused, now for the S_Col2 source that fills CALLAZA_EKO.
                callaza_l_UserDataSource = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col2");
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_EKO", callaza_l_UserDataSource.ValueEx);
              
            }
            catch (Exception)
            {
                throw;
            }
        }//#CALLAZA_m_DetailRiadkaFZKO

        #endregion Funkcie

    }
}
