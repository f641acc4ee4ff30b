/*
 * Filter form that turns field values into an SQL condition fragment and then opens the form
 * CALLAZA_FZHLA. On load it records its own UniqueID in a global variable and fills the month
 * combo. It fills the unit combo with the CZ or SK query depending on CALLAZA_p_CLCReq, and
 * switches the toolbar icons off. The first resize event records the layout of CALLAZA_RTOK, and
 * later resizes place CALLAZA_RTOK and CALLAZA_RSTAV side by side at half width each. Pressing "3"
 * writes the conditions into CALLAZA_GlobalVars.callaza_glo_sConditions before creating
 * CALLAZA_FZHLA with this form as its parent.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base.Form;
using CALLAZA.Base;

namespace CALLAZA.INTRASTAT
{
    public class CALLAZA_FVHLA : CALLAZA_Form
    {
        // Z SAP
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// False until the first resize has stored the baseline layout. After that every resize
        /// event recalculates the sizes.
        /// </summary>
        private bool      callaza_i_bResize;

        // Premenne
        private string callaza_i_sFormName = "CALLAZA_FVHLA";
        /// <summary>
        /// Holds three ints: the top and left of CALLAZA_RTOK and its bottom margin, the gap
        /// between its bottom edge and the client area's bottom edge.
        /// </summary>
        private Hashtable callaza_i_htResize = new System.Collections.Hashtable();

        // Premenne pre formular
        private string callaza_i_sSelectVV_OSJ_SK = "";
        private string callaza_i_sSelectVV_OSJ_CZ = "";

        public CALLAZA_FVHLA(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Must be assigned first, because CALLAZA_p_Bussiness in the next two lines reads
            // through CALLAZA_p_AddOn.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Query 1 lists units for the SK setup and query 2 for CZ; the choice happens at load
            // from CALLAZA_p_CLCReq.
            callaza_i_sSelectVV_OSJ_SK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectVV_OSJ_CZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
        }

        #region GET & SET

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
                return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        #endregion

        #region ************************************************ EVENTS * EVENTS * EVENTS ************************************************

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The global tracks this form's UniqueID. It is refreshed on activate and cleared to
            // "" on close.
            CALLAZA_GlobalVars.callaza_glo_FVHLA = this.CALLAZA_p_SboForm.UniqueID;
            // Naplnim select pre osetrenie
            base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CMES", false);
            // Any value other than exactly "CZ" falls back to the SK query.
            if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
            {
                base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_COSJ"].CALLAZA_p_SboComboBox, callaza_i_sSelectVV_OSJ_CZ, false);
            }
            else
            {
                base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_COSJ"].CALLAZA_p_SboComboBox, callaza_i_sSelectVV_OSJ_SK, false);
            }
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        
        /// <summary>
        /// Layout example: with a ClientWidth of 600, each pane is (600-10-10)/2 = 290 wide, and
        /// RSTAV starts 10 to the right of RTOK's right edge. Height is the ClientHeight minus the
        /// stored top minus the stored bottom margin. Errors are swallowed, so the base handler
        /// always runs.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (callaza_i_bResize)
                {
                    // Zmenim rozmery sub formu
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Top    = (int)callaza_i_htResize["CALLAZA_RTOK_T"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Left   = (int)callaza_i_htResize["CALLAZA_RTOK_L"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Width  = ((base.CALLAZA_p_SboForm.ClientWidth - 10 - 10) / 2);
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Height = (base.CALLAZA_p_SboForm.ClientHeight - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Top - (int)callaza_i_htResize["CALLAZA_RTOK_H"]);
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RSTAV").Top    = (int)callaza_i_htResize["CALLAZA_RTOK_T"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RSTAV").Left   = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Left + base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Width + 10;
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RSTAV").Width  = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Width;
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RSTAV").Height = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Height;
                }
                else
                {
                    // Ulozim rozmery sub formu
                    callaza_i_htResize.Add("CALLAZA_RTOK_T", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Top);
                    callaza_i_htResize.Add("CALLAZA_RTOK_L", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Left);
                    // Bottom margin, for example ClientHeight 400, top 50 and height 300 give 50.
                    // This keeps the same gap below the panes after resizing.
                    callaza_i_htResize.Add("CALLAZA_RTOK_H", (base.CALLAZA_p_SboForm.ClientHeight - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Top - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Height));
                    callaza_i_bResize = true;
                }
            }
            catch { }

            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FVHLA = this.CALLAZA_p_SboForm.UniqueID;
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FVHLA = "";
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Handled before the action, so the conditions are built and CALLAZA_FZHLA is created
        /// before the base handling of the press.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // ZOBRAZIT
            if (pVal.ItemUID == "3")
            {
                CALLAZA_m_SetConditions();
                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZHLA", this, true);
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region ME METHODS
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Zapnutie tlacidiel z toolbaru
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
            }
            catch (Exception callaza_l_excError)
            {
                throw callaza_l_excError;
            }
        }

        /// <summary>
        /// Resets the global condition string, then adds one " AND T0.&lt;field&gt;..." clause for
        /// each field that is filled or option that is set. Text values are quoted with single
        /// quotes doubled, so "A'1" becomes ='A''1'. The US culture is switched on first.
        /// Exceptions are rethrown to the caller.
        /// </summary>
        private void CALLAZA_m_SetConditions()
        {
            string callaza_l_sCISH   ="";
            string callaza_l_sMES    ="";
            string callaza_l_sROK    ="";
            string callaza_l_sOSJ    ="";

            try
            {
                this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                CALLAZA_GlobalVars.callaza_glo_sConditions = "";

                // CISLO HLASU
                callaza_l_sCISH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ECISH").ToString();
                if (callaza_l_sCISH != "")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND T0.U_CALLAZA_CISH='" + callaza_l_sCISH.Replace("'", "''") + "'";
                }
                
                // MESIAC
                callaza_l_sMES = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CMES").ToString();
                if (callaza_l_sMES != "")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND T0.U_CALLAZA_MES='" + callaza_l_sMES.Replace("'", "''") + "'";
                }
                
                // ROK
                callaza_l_sROK = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CROK").ToString();
                if (callaza_l_sROK != "")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND T0.U_CALLAZA_ROK='" + callaza_l_sROK.Replace("'", "''") + "'";
                }
                
                // OZNACENIE SJ
                callaza_l_sOSJ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_COSJ").ToString();
                if (callaza_l_sOSJ != "")
                {
                    // The unit value goes in without quotes or doubling, so the combo value is
                    // used as a literal as it stands.
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND T0.U_CALLAZA_OSJ=" + callaza_l_sOSJ;
                }
                
                // HROMADNE
                if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_HOPR").ToString().ToLower() != "false") // Ked je false tak hromadne
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND T0.U_CALLAZA_FC IN ('M','D')";
                }
                
                // FAKTURA / DOBROPIS
                if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OPRI").ToString().ToLower() == "true")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND T0.U_CALLAZA_TOK='A'";
                }
                else if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OODO").ToString().ToLower() == "true")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND T0.U_CALLAZA_TOK='D'";
                }
                else if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OVT").ToString().ToLower() == "true")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += "";
                }
                
                // ROZOSLANY / ODOSLANY
                if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OROZ").ToString().ToLower() == "true")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND T0.U_CALLAZA_STAV='R'";
                }
                else if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ODOS").ToString().ToLower() == "true")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND T0.U_CALLAZA_STAV='O'";
                }
                else if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OVS").ToString().ToLower() == "true")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += "";
                }
            }
            catch (Exception callaza_l_excError)
            {
                throw callaza_l_excError;
            }
        }
        #endregion
    }
}
