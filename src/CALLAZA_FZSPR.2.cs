/*
 * A search over sent messages. Pressing item "5" builds SQL conditions from the number and date
 * fields into the global callaza_glo_sConditions and reloads the matrix CALLAZA_MSPR.
 * CALLAZA_m_LoadForm appends that global to the first XML statement, sorts by U_CALLAZA_DATE and
 * empties the global again, so the conditions are used only by the next load. A double-click on a
 * row stores its Col1 value and opens CALLAZA_FDSPR with this form as parent.
 */
using System;
using System.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using SAPbobsCOM;
using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FZSPR : CALLAZA_Form
    {
        /// <summary>
        /// Sent-message search. The number of the message picked by double-click is kept in
        /// callaza_i_sCisloSpravy and read by the detail form through CALLAZA_p_IdOSPR; it is "0"
        /// until a message is picked.
        /// </summary>
        public CALLAZA_FZSPR(
            CALLAZA_AddOn callaza_a_clsAddOn,
            string callaza_a_sFormName,
            Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName = "CALLAZA_FZSPR";
            callaza_i_sErrMsg = String.Empty;
            callaza_i_sCisloSpravy = "0";
            // **********************************************
            callaza_i_clsAddOn = callaza_a_clsAddOn;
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
        public string CALLAZA_p_IdOSPR
        {
            get { return callaza_i_sCisloSpravy; }
        }
        #endregion Properties

        /// <summary>
        /// On the first load, the query uses whatever callaza_glo_sConditions holds at that moment.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Freeze and the loading indicator are undone in finally even if the search throws.
            // The exception then still propagates, so the base handler below is skipped.
            if (pVal.ItemUID == "5")
            {
                try
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                    CALLAZA_m_LoadingBegin(callaza_i_sErrMsg);
                    CALLAZA_p_SboForm.Freeze(true);
                    CALLAZA_m_SetConditions();
                }
                finally
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_m_LoadingEnd();
                }
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "CALLAZA_MSPR" && pVal.Row > 0)
            {
                // The number must be stored before the detail form is created, because that form
                // reads it through CALLAZA_p_IdOSPR.
                callaza_i_sCisloSpravy = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, pVal.ItemUID, "Col1", pVal.Row);
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSPR", this, true);
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

// **********************************************************************
// pomocne procedury a funkcie 
// **********************************************************************
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // **************************************
                CALLAZA_GlobalVars.callaza_glo_sSelect = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1) + CALLAZA_GlobalVars.callaza_glo_sConditions + " ORDER BY U_CALLAZA_DATE";
                // **************************************                
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(CALLAZA_p_SboForm, "CALLAZA_MSPR");
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_MSPR", CALLAZA_GlobalVars.callaza_glo_sSelect);
                CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(CALLAZA_p_SboForm, "CALLAZA_MSPR");
                // Emptied after a successful fill. If the fill throws, the finally block in
                // CALLAZA_m_SetConditions empties it instead.
                CALLAZA_GlobalVars.callaza_glo_sConditions = "";
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Conditions are appended with +=, so they build on whatever the global already holds. An
        /// empty field adds no condition, and all three empty reload the full list.
        /// </summary>
        private void CALLAZA_m_SetConditions()
        {           
            string callaza_l_sCiss = "";
            string callaza_l_sDaod = "";
            string callaza_l_sDado = "";
            try
            {
                callaza_l_sCiss = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECISS").ToString();
                if (callaza_l_sCiss != "")
                {
                    // Single quotes in the number are doubled before it goes into the literal.
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND U_CALLAZA_CISS='" + callaza_l_sCiss.Replace("'", "''") + "'";
                }
                callaza_l_sDaod = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDAOD").ToString();
                // A field whose conversion returns an empty string sets no lower bound.
                callaza_l_sDaod = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_l_sDaod, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                if (callaza_l_sDaod != "")
                {
                    // The column is rendered as YYYYMMDD text and compared with the converted
                    // field value. Both this bound and the upper one are inclusive.
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND TO_VARCHAR(U_CALLAZA_DATE,'YYYYMMDD')>='" + callaza_l_sDaod + "'";
                }
                callaza_l_sDado = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDADO").ToString();
                callaza_l_sDado = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_l_sDado, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                if (callaza_l_sDado != "")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND TO_VARCHAR(U_CALLAZA_DATE,'YYYYMMDD')<='" + callaza_l_sDado + "'";
                }
                // The reload reads the conditions built above and then empties the global.
                CALLAZA_m_LoadForm();
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                // Cleared also when the search fails, so the next search starts from an empty
                // filter.
                CALLAZA_GlobalVars.callaza_glo_sConditions = "";
            }
        }
    }
}
