/*
 * Lists records in matrix CALLAZA_MSPR using query 1 from the form's SQL file, extended by a
 * filter string and sorted by U_CALLAZA_DATE. The filter lives in the global
 * callaza_glo_sConditions. Pressing button "5" builds it from the code field and the from/to date
 * fields, reloads the matrix, and clears it again, so each search starts from an empty filter.
 * Double-clicking a row stores its Col1 value, which CALLAZA_p_IdOSPR exposes, and opens
 * CALLAZA_FDSPR with this form as its parent.
 */
using System;
using CALLAZA.Base;
using CALLAZA.Base.Sbo;
using CALLAZA.Base.Application;
using CALLAZA.Base.DataProvider;
using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
    public class CALLAZA_FZSPR : CALLAZA.Base.Form.CALLAZA_Form
    {
        private CALLAZA_AddOn callaza_i_clsAddOn;
        private string callaza_i_sFormName = "CALLAZA_FZSPR";
        
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Holds "0" until a row is double-clicked, then keeps the last value taken.
        /// </summary>
        private string callaza_i_sCisloSpravy = "0";

        public CALLAZA_FZSPR(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
        : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
        }

        #region Properties
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        public string CALLAZA_p_IdOSPR
        {
            get { return this.callaza_i_sCisloSpravy; }
        }
        #endregion

        #region Event Handler
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            //=======================================================
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Runs on every press of "5", with no check on whether the action succeeded. The form is
        /// frozen while the matrix is refilled, and the finally block unfreezes it and ends the
        /// loading indicator even if the search throws.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "5")
            {
                try
                {
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                    this.CALLAZA_m_LoadingBegin(this.callaza_i_sErrMsg);
                    this.CALLAZA_p_SboForm.Freeze(true);
                    this.CALLAZA_m_SetConditions();
                }
                finally
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_m_LoadingEnd();
                }
            }
            //=======================================================
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "CALLAZA_MSPR" && pVal.Row > 0)
            {
                // Stored before CreateForm, so the value is already set when the new form is
                // created with this form as its parent.
                this.callaza_i_sCisloSpravy = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, pVal.ItemUID, "Col1", pVal.Row);
                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSPR", this, true);
            }
            //=======================================================
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Methods
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                //Nastavenie Toolbar
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // The conditions begin with " AND", so query 1 must end in a WHERE clause that
                // they can extend. For example, a code of 123 gives "... AND U_CALLAZA_CISS='123'
                // ORDER BY U_CALLAZA_DATE". The text is also kept in the global
                // callaza_glo_sSelect.
                CALLAZA_GlobalVars.callaza_glo_sSelect = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1) + CALLAZA_GlobalVars.callaza_glo_sConditions + " ORDER BY U_CALLAZA_DATE";

                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(this.CALLAZA_p_SboForm, "CALLAZA_MSPR");
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(this.CALLAZA_p_SboForm, "CALLAZA_MSPR", CALLAZA_GlobalVars.callaza_glo_sSelect);
                this.CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(this.CALLAZA_p_SboForm, "CALLAZA_MSPR");

                // Cleared after use, so a later load without a new search lists everything.
                CALLAZA_GlobalVars.callaza_glo_sConditions = "";
            }
            catch (Exception Exc)
            {
                throw Exc;
            }
        }

        /// <summary>
        /// Appends one condition for each non-empty field to the global string, then reloads the
        /// matrix. With all three fields empty, the string stays empty and the full list is shown.
        /// </summary>
        private void CALLAZA_m_SetConditions()
        {
            string sCiss = "";
            string sDOd = "";
            string sDDo = "";

            try
            {
                sCiss = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ECISS").ToString();
                if (sCiss != "")
                {
                    // Single quotes are doubled so that a quote in the code cannot end the SQL
                    // string literal.
                    CALLAZA_GlobalVars.callaza_glo_sConditions = CALLAZA_GlobalVars.callaza_glo_sConditions + " AND U_CALLAZA_CISS='" + sCiss.Replace("'", "''") + "'";
                }
                sDOd = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EDAOD").ToString();
                // Dates are compared as yyyyMMdd text, so the converted value must be in that
                // form; for example, 20230115 sorts correctly as text.
                sDOd = this.callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(sDOd, false, this.callaza_i_clsAddOn.CALLAZA_p_SboCompany);
                if (sDOd != "")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions = CALLAZA_GlobalVars.callaza_glo_sConditions + " AND TO_VARCHAR(U_CALLAZA_DATE,'YYYYMMDD')>='" + sDOd + "'";
                }
                sDDo = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EDADO").ToString();
                sDDo = this.callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(sDDo, false, this.callaza_i_clsAddOn.CALLAZA_p_SboCompany);
                if (sDDo != "")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions = CALLAZA_GlobalVars.callaza_glo_sConditions + " AND TO_VARCHAR(U_CALLAZA_DATE,'YYYYMMDD')<='" + sDDo + "'";
                }

                // The load consumes the conditions and clears them; the finally block clears them
                // again.
                this.CALLAZA_m_LoadForm();
            }
            catch (Exception Exc)
            {
                throw Exc;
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
