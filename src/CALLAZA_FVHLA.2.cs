/*
 * Filters records through a search form and hands the result to form CALLAZA_FZHLA. The form's
 * UniqueID is published in CALLAZA_GlobalVars.callaza_glo_FVHLA on load and activation and cleared
 * to "" on close. Loading fills the month combo by form and item name, and fills the OSJ combo
 * with one of two queries chosen by the add-on's CALLAZA_p_CLCReq. Pressing item "3" first builds
 * an SQL condition string in CALLAZA_GlobalVars.callaza_glo_sConditions and then creates
 * CALLAZA_FZHLA with this form as parent. Resizing keeps CALLAZA_RTOK and CALLAZA_RSTAV side by
 * side, each taking half of the width.
 */
using System;
using System.Collections;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Data;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FVHLA : CALLAZA_Form
    {
        #region Konštruktor

        public CALLAZA_FVHLA(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName = "CALLAZA_FVHLA";
            callaza_i_htResize = new Hashtable();

            callaza_i_sSelectVV_OSJ_SK = "";
            callaza_i_sSelectVV_OSJ_CZ = "";

            // Assigned before the queries are read, because CALLAZA_p_Bussiness goes through
            // CALLAZA_p_AddOn, which returns this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sSelectVV_OSJ_SK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectVV_OSJ_CZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
        }

        #endregion

        #region Properties

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        #endregion

        #region Udalosti formulára

        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_GlobalVars.callaza_glo_FVHLA = base.CALLAZA_p_SboForm.UniqueID;

            base.CALLAZA_m_SetItemValidValuesDB(((CALLAZA_ItemEdittext)base.CALLAZA_p_Items.Item("CALLAZA_CMES")).CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CMES", false);
            // Only the exact value "CZ" selects query 2; any other value, including empty, selects
            // query 1.
            if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
            {
                base.CALLAZA_m_SetItemValidValuesDB(((CALLAZA_ItemEdittext)base.CALLAZA_p_Items.Item("CALLAZA_COSJ")).CALLAZA_p_SboComboBox, callaza_i_sSelectVV_OSJ_CZ, false);
            }
            else
            {
                base.CALLAZA_m_SetItemValidValuesDB(((CALLAZA_ItemEdittext)base.CALLAZA_p_Items.Item("CALLAZA_COSJ")).CALLAZA_p_SboComboBox, callaza_i_sSelectVV_OSJ_SK, false);
            }

            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// The first resize only records CALLAZA_RTOK's top, left and bottom margin; later resizes
        /// apply them. Example: ClientHeight 400, top 100 and height 250 store a margin of 50. Then
        /// ClientWidth 620 gives each item a width of (620-20)/2 = 300 and a height of 400-100-50 =
        /// 250, with CALLAZA_RSTAV placed 10 to the right of CALLAZA_RTOK.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (callaza_i_bResize)
                {
                    //CALLAZA_RTOK
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Top = (int)callaza_i_htResize["CALLAZA_RTOK_T"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Left = (int)callaza_i_htResize["CALLAZA_RTOK_L"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Width = ((base.CALLAZA_p_SboForm.ClientWidth - 10 - 10) / 2);
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Height = base.CALLAZA_p_SboForm.ClientHeight - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Top - ((int)callaza_i_htResize["CALLAZA_RTOK_H"]);

                    //CALLAZA_RSTAV
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RSTAV").Top = (int)callaza_i_htResize["CALLAZA_RTOK_T"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RSTAV").Left = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Left + base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Width + 10;
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RSTAV").Width = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Width;
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RSTAV").Height = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Height;
                }
                else
                {
                    callaza_i_htResize.Add("CALLAZA_RTOK_T", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Top);
                    callaza_i_htResize.Add("CALLAZA_RTOK_L", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Left);
                    callaza_i_htResize.Add("CALLAZA_RTOK_H", (base.CALLAZA_p_SboForm.ClientHeight - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Top - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RTOK").Height));
                    // Set only after all three keys are stored, so Hashtable.Add is not repeated
                    // and does not throw on a duplicate key.
                    callaza_i_bResize = true;
                }
            }
            catch
            { }
            // Exceptions from the item lookups above are swallowed, so the base handler still runs
            // on every resize.
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Re-registering on activation makes the global hold the most recently activated
            // instance's UniqueID.
            CALLAZA_GlobalVars.callaza_glo_FVHLA = base.CALLAZA_p_SboForm.UniqueID;
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Cleared on close so the global no longer names a closed form.
            CALLAZA_GlobalVars.callaza_glo_FVHLA = "";
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "3")
            {
                // Runs in the before-action phase, so the global condition string is complete
                // before CALLAZA_FZHLA is created.
                CALLAZA_m_SetConditions();
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZHLA", this, true);
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Pomocné metódy formulára
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                base.CALLAZA_m_SwitchToolBarIcons(false,
                              false,
                              false,
                              false,
                              false,
                              false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Rebuilds the global condition from scratch, and an empty field adds nothing. Each
        /// non-empty text value becomes " AND T0.&lt;column&gt;='&lt;value&gt;'" with single quotes
        /// doubled. Example: CALLAZA_ECISH "A'1" gives " AND T0.U_CALLAZA_CISH='A''1'".
        /// </summary>
        private void CALLAZA_m_SetConditions()
        {
            string sICH = "";
            string sMES = "";
            string sROK = "";
            string sOSJ = "";

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                CALLAZA_GlobalVars.callaza_glo_sConditions = "";

                sICH = ((object)(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECISH"))).ToString();
                if (sICH != "")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND T0.U_CALLAZA_CISH='" + sICH.Replace("'", "''") + "'";
                }

                sMES = ((object)(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CMES"))).ToString();
                if (sMES != "")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND T0.U_CALLAZA_MES='" + sMES.Replace("'", "''") + "'";
                }

                sROK = ((object)(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CROK"))).ToString();
                if (sROK != "")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND T0.U_CALLAZA_ROK='" + sROK.Replace("'", "''") + "'";
                }

                sOSJ = ((object)(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_COSJ"))).ToString();
                if (sOSJ != "")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND T0.U_CALLAZA_OSJ='" + sOSJ.Replace("'", "''") + "'";
                }


                // Any value other than "false" (case-insensitive) adds the FC filter, not just
                // "true".
                if (((object)(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HOPR"))).ToString().ToLower() != "false")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND T0.U_CALLAZA_FC IN ('M','D')";
                }
                // The first option found true wins. CALLAZA_OPRI gives TOK 'A' and CALLAZA_OODO
                // gives 'D'; CALLAZA_OVT, or none being true, adds no TOK filter.
                if (((object)(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_OPRI"))).ToString().ToLower() == "true")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND T0.U_CALLAZA_TOK='A'";
                }
                else if (((object)(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_OODO"))).ToString().ToLower() == "true")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND T0.U_CALLAZA_TOK='D'";
                }
                else if (((object)(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_OVT"))).ToString().ToLower() == "true")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += "";
                }

                // Same pattern for state: CALLAZA_OROZ gives STAV 'R' and CALLAZA_ODOS gives 'O';
                // CALLAZA_OVS, or none being true, leaves STAV unfiltered.
                if (((object)(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_OROZ"))).ToString().ToLower() == "true")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND T0.U_CALLAZA_STAV='R'";
                }
                else if (((object)(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ODOS"))).ToString().ToLower() == "true")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += " AND T0.U_CALLAZA_STAV='O'";
                }
                else if (((object)(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_OVS"))).ToString().ToLower() == "true")
                {
                    CALLAZA_GlobalVars.callaza_glo_sConditions += "";
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
