/*
 * Searches a list of messages ordered by U_CALLAZA_DATE and opens the detail of the one that is
 * double-clicked. The filter lives in the global callaza_glo_sConditions. Pressing item "5" builds
 * it from the number and the two date fields, then reloads, appending it to query 1 from the
 * form's SQL file. Loading consumes the filter and resets it, so any conditions already present
 * when the form opens apply only to the first list. A double-click on a row stores its Col1 value
 * as the chosen message and opens CALLAZA_FDSPR with this form as parent.
 */
using System;
using System.Windows.Forms;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FZSPR : CALLAZA_Form
    {
        #region Constructor

        public CALLAZA_FZSPR(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) 
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName = "CALLAZA_FZSPR";
            callaza_i_sErrMsg = String.Empty;
            // "0" means no message has been chosen yet; the detail form reads the chosen id
            // through CALLAZA_p_IdOSPR.
            callaza_i_sCisloSpravy = "0";
            callaza_i_clsAddOn = callaza_a_clsAddOn;
        }

        #endregion Constructor

        #region Properties

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        public string CALLAZA_p_IdOSPR
        {
            get { return callaza_i_sCisloSpravy; }
        }

        #endregion Properties

        #region Methods - Load Form

        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        #endregion

        #region Methods - Region Events

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(
            ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Search is handled after the press has been processed. The form stays frozen and the
            // loading indicator stays up only while the filter is built and the list reloads.
            if (pVal.ItemUID == "5")
            {
                try
                {
                    // The loading text comes from CALLAZA_Lang under this form's name and the key
                    // for this handler.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                    base.CALLAZA_m_LoadingBegin(callaza_i_sErrMsg);
                    base.CALLAZA_p_SboForm.Freeze(true);

                    CALLAZA_m_SetConditions();
                }
                finally
                {
                    // Unfreezing and ending the loading state sit in finally, so a failed search
                    // does not leave the form frozen or the indicator showing.
                    base.CALLAZA_p_SboForm.Freeze(false);
                    base.CALLAZA_m_LoadingEnd();
                }
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "CALLAZA_MSPR" && pVal.Row > 0)
            {
                // The value is read as text from Col1 of the clicked row. It is stored before the
                // detail form is created so that form can read it while it loads.
                callaza_i_sCisloSpravy = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(base.CALLAZA_p_SboForm, pVal.ItemUID, "Col1", pVal.Row);
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSPR", this, true);
            }
            
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region Methods - Load Form

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                
                // The conditions string is appended directly and each clause starts with " AND ".
                // Query 1 must therefore end where further AND conditions can follow. With no
                // filter, the query is just followed by the ORDER BY.
                CALLAZA_GlobalVars.callaza_glo_sSelect = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                    base.CALLAZA_p_SqlSourceFileName, 1) + CALLAZA_GlobalVars.callaza_glo_sConditions + " ORDER BY U_CALLAZA_DATE";
                
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(base.CALLAZA_p_SboForm, "CALLAZA_MSPR");
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(base.CALLAZA_p_SboForm, "CALLAZA_MSPR", CALLAZA_GlobalVars.callaza_glo_sSelect);
                CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(base.CALLAZA_p_SboForm, "CALLAZA_MSPR");
                // Resetting here means the next load shows the unfiltered list unless new
                // conditions are built first.
                CALLAZA_GlobalVars.callaza_glo_sConditions = "";
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Adds one clause for each non-empty field: an exact match on U_CALLAZA_CISS, and
        /// inclusive lower and upper bounds on U_CALLAZA_DATE. Empty fields add nothing, so with
        /// all three empty the full list is shown.
        /// </summary>
        private void CALLAZA_m_SetConditions()
        {
            string sEditValue = "";
            string sEditValue1 = "";
            string sEditValue2 = "";

            try
            {
                sEditValue = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_ECISS").ToString();
                if (sEditValue != "")
                    CALLAZA_GlobalVars.callaza_glo_sConditions = CALLAZA_GlobalVars.callaza_glo_sConditions + " AND U_CALLAZA_CISS='" + sEditValue.Replace("'", "''") + "'";

                sEditValue1 = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EDAOD")).ToString();
                // The date is compared as text against TO_VARCHAR(U_CALLAZA_DATE,'YYYYMMDD'). The
                // bound filters correctly only if the converter returns that same eight-digit
                // form, because only then does text order match date order.
                sEditValue1 = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(sEditValue1, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                if (sEditValue1 != "")
                    CALLAZA_GlobalVars.callaza_glo_sConditions = CALLAZA_GlobalVars.callaza_glo_sConditions + " AND TO_VARCHAR(U_CALLAZA_DATE,'YYYYMMDD')>='" + sEditValue1.Replace("'", "''") + "'";

                sEditValue2 = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EDADO")).ToString();
                sEditValue2 = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(sEditValue2, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                if (sEditValue2 != "")
                    CALLAZA_GlobalVars.callaza_glo_sConditions = CALLAZA_GlobalVars.callaza_glo_sConditions + " AND TO_VARCHAR(U_CALLAZA_DATE,'YYYYMMDD')<='" + sEditValue2.Replace("'", "''") + "'";

                // The reload uses the conditions collected above, and CALLAZA_m_LoadForm clears
                // them after it uses them.
                CALLAZA_m_LoadForm();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Cleared also when the search fails, so the next search starts from an empty
                // filter.
                CALLAZA_GlobalVars.callaza_glo_sConditions = "";
            }
        } 

        #endregion
    }
}
