/*
 * Shows a selectable list in matrix CALLAZA_MKO and copies the double-clicked row's values into
 * the form whose UniqueID is stored in callaza_glo_sZdrojovyFormular, then closes itself. The
 * constructor reads the list query, and loading fills its placeholder with CALLAZA_p_PlatnostSJaKO
 * before filling the matrix. A successful press of item "3" sets callaza_FDKO_bPridat and opens
 * CALLAZA_FDKO with this form as parent. The form's UniqueID stays in callaza_glo_FZKO from load
 * or activation until close.
 */
using System;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FZKO : CALLAZA_Form
    {
        public CALLAZA_FZKO(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)  //konstruktor
        {
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sSelectList = "";
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            callaza_i_sSelectList = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
        }

        #region Property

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

        #endregion

        #region Method

        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_GlobalVars.callaza_glo_FZKO = CALLAZA_p_SboForm.UniqueID;
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FZKO = CALLAZA_p_SboForm.UniqueID;
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FZKO = "";
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Focus is tracked only while the global holds an ID, which is from load or activation
            // until close; the item is looked up by pVal.ItemUID.
            if (CALLAZA_GlobalVars.callaza_glo_FZKO != "")
            {
                CALLAZA_p_FocusedItem = CALLAZA_p_Items[pVal.ItemUID];
            }

            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The add flag is set only when the press on item "3" succeeded, and it is set before
            // CALLAZA_FDKO is created.
            if (pVal.ItemUID == "3" && pVal.Action_Success == true)
            {
                CALLAZA_GlobalVars.callaza_FDKO_bPridat = true;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKO", this, true);
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Rows above 0 are data rows. The row's values are copied before Close, because the
            // copy reads this form's matrix and data sources.
            if (pVal.Row > 0)
            {
                CALLAZA_m_DetailRiadkaFZKO(ref pVal);
                CALLAZA_p_SboForm.Close();
            }

            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region Operations

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // The two edit fields and item "5" are disabled, so the matrix is the only way to
                // pick a value.
                CALLAZA_m_SwitchItemEnable("CALLAZA_EMENO", false);
                CALLAZA_m_SwitchItemEnable("CALLAZA_EPRIE", false);

                CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "5");

                // Every "callaza_parameter" in the list query is replaced with the same validity
                // value.
                string p_sSelect = callaza_i_sSelectList.Replace("callaza_parameter", CALLAZA_p_Bussiness.CALLAZA_p_PlatnostSJaKO);

                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(CALLAZA_p_SboForm, "CALLAZA_MKO");
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_MKO", p_sSelect);
                CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(CALLAZA_p_SboForm, "CALLAZA_MKO");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// GetLineData copies the row's cells into the bound user data sources, so S_CALLAZA_OKO
        /// and S_Col2 hold that row's values; they are then written into the form recorded as the
        /// global source form.
        /// </summary>
        private void CALLAZA_m_DetailRiadkaFZKO(ref ItemEvent pVal)
        {
            UserDataSource userdatasource = null;
            int p_iRowIndex = 0;

            try
            {
                // GetLineData takes the matrix row number given by the event, so the clicked row
                // is the one copied.
                p_iRowIndex = pVal.Row;


                ((Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_MKO").Specific).GetLineData(p_iRowIndex);

                userdatasource = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_OKO");
                // Both target items must exist on the form named by the global. S_CALLAZA_OKO goes
                // to CALLAZA_EOKO and S_Col2 to CALLAZA_EKO.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_EOKO", userdatasource.ValueEx);

                userdatasource = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col2");
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_EKO", userdatasource.ValueEx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
