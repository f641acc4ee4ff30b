/*
 * Offers a pick list of reporting units or representatives and copies the chosen row's code and
 * name into the form that requested it. The caller drives it through globals:
 * callaza_FDSJ_sZastupca ("N" for units, "Y" for representatives) picks the option and the query,
 * callaza_glo_sZdrojovyFormular names the target form, and callaza_glo_sGlobalTok gives the flow
 * ("D" or "A"). For unit rows sent to CALLAZA_FDHLU, CALLAZA_FDHLZ or CALLAZA_FDHLCZ targets, the
 * unit's allowed declaration types are looked up and may block the copy. The form's UniqueID sits
 * in callaza_glo_FZSJ from load until close. Item "3" opens CALLAZA_FDSJ in add mode.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FZSJ : CALLAZA_Form
    {
        #region Constructor

        public CALLAZA_FZSJ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) 
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The name is set explicitly because it is the key used to look up this form's error
            // texts in CALLAZA_Lang.
            callaza_i_sFormName = "CALLAZA_FZSJ";
            callaza_i_sErrMsg = String.Empty;
            callaza_i_sSelectTypHlasenia = "";
            callaza_i_sSelectInfo = "";
            callaza_i_sSelectInfoNASzast = "";
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Queries 1 to 3 from the form's SQL file are the declaration-type check, the general
            // list and the list for a representative opened from a CALLAZA_FDNAS form.
            callaza_i_sSelectTypHlasenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                base.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectInfo = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                base.CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectInfoNASzast = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                base.CALLAZA_p_SqlSourceFileName, 3);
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

        #endregion Properties

        #region Methods - Load Form

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The UniqueID is published before the list loads. FORM_ACTIVATE refreshes it and
            // FORM_CLOSE resets it to an empty string, so it names this instance only while the
            // form is open.
            CALLAZA_GlobalVars.callaza_glo_FZSJ = base.CALLAZA_p_SboForm.UniqueID;
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        } 

        #endregion

        #region Methods - Region Events

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Clicks with Row 0 or less, such as a click on the column titles, copy nothing and
            // keep the form open. Any data row is handed over and the form closes.
            if (pVal.Row > 0)
            {
                CALLAZA_m_DetailRiadkaFZSJ(ref pVal);
                base.CALLAZA_p_SboForm.Close();
            }

            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FZSJ = base.CALLAZA_p_SboForm.UniqueID;
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FZSJ = "";
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Matrix items, meaning any UID containing "CALLAZA_M" such as CALLAZA_MSJ, are not
            // recorded as the focused item. Lookup is skipped while the item collection is empty.
            if (base.CALLAZA_p_Items.Count > 0 && pVal.ItemUID.IndexOf("CALLAZA_M") == -1)
                base.CALLAZA_p_FocusedItem = ((CALLAZA_Item)base.CALLAZA_p_Items[pVal.ItemUID]);

            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Item "3" opens CALLAZA_FDSJ in add mode, and only when the press actually succeeded.
            if (pVal.ItemUID == "3" && pVal.Action_Success)
            {
                // The flag is set before the form is created, so CALLAZA_FDSJ can read add mode
                // while it loads.
                CALLAZA_GlobalVars.callaza_FDSJ_bPridat = true;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSJ", this, true);
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region Methods - Load Form

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // "N" and "Y" each preselect one option and disable the other, so the user cannot
                // switch list types. Any other value leaves both options untouched.
                if (CALLAZA_GlobalVars.callaza_FDSJ_sZastupca == "N")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_OSJ", true);
                    CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(base.CALLAZA_p_SboForm, "CALLAZA_OZ");
                }
                if (CALLAZA_GlobalVars.callaza_FDSJ_sZastupca == "Y")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_OZ", true);
                    CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(base.CALLAZA_p_SboForm, "CALLAZA_OSJ");
                }

                ArrayList list = new ArrayList();
                // Items "5", CALLAZA_ENAZ, CALLAZA_EDIC and CALLAZA_OV are always disabled here,
                // whichever list type is shown.
                list.Add("5"); list.Add("CALLAZA_ENAZ"); list.Add("CALLAZA_EDIC"); list.Add("CALLAZA_OV");
                base.CALLAZA_m_SwitchItemsEnable(list, false);

                string select = "";
                // The representative variant of the query is used only when the source form's name
                // starts with CALLAZA_FDNAS.
                if (CALLAZA_GlobalVars.callaza_FDSJ_sZastupca == "Y" && CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDNAS"))
                    select = callaza_i_sSelectInfoNASzast;
                else
                    select = callaza_i_sSelectInfo;

                // The placeholders are replaced with the raw global values. For example,
                // "callaza_parameter(U_CALLAZA_ZAST)" becomes Y for the representative list.
                select = select.Replace("callaza_parameter(U_CALLAZA_ZAST)", CALLAZA_GlobalVars.callaza_FDSJ_sZastupca);
                select = select.Replace("callaza_parameter(PlatnostSJaKO)", CALLAZA_p_Bussiness.CALLAZA_p_PlatnostSJaKO);

                // The matrix is cleared before it is refilled, so rows from an earlier load do not
                // remain alongside the new ones.
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(base.CALLAZA_p_SboForm, "CALLAZA_MSJ");
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(base.CALLAZA_p_SboForm, "CALLAZA_MSJ", select);
                CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(base.CALLAZA_p_SboForm, "CALLAZA_MSJ");
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Copies the double-clicked row into the source form. For a reporting unit, opened from
        /// CALLAZA_FDHLU, CALLAZA_FDHLZ or CALLAZA_FDHLCZ, the unit's allowed types for dispatch
        /// (U_CALLAZA_ODOS) and arrival (U_CALLAZA_PRIJ) must match the current flow first.
        /// </summary>
        private void CALLAZA_m_DetailRiadkaFZSJ(ref ItemEvent pVal)
        {
            // sBus is reused to read several user data sources in turn. Each value is taken
            // through ValueEx right after the source is fetched.
            UserDataSource sBus = null;
            int iRiad = 0;

            try
            {
                iRiad = pVal.Row;
                ((SAPbouiCOM.Matrix)base.CALLAZA_p_SboForm.Items.Item("CALLAZA_MSJ").Specific).GetLineData(iRiad);
                sBus = base.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_ZAST");

                // The row's own representative flag decides the branch. It does not depend on the
                // global callaza_FDSJ_sZastupca.
                if (sBus.ValueEx == "N")
                {
                    sBus = base.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_OSJ");
                    string sValueOSJ = sBus.ValueEx;

                    bool blMozno = true;
                    // Only targets whose name starts with one of these three prefixes are checked.
                    // For every other target, blMozno stays true and the unit is copied without a
                    // lookup.
                    if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDHLU") ||
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDHLZ") ||
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDHLCZ"))
                    {
                        try
                        {
                            // Every "callaza_parameter" occurrence in the type query becomes the
                            // selected unit's code.
                            string selectTypHlasenia = callaza_i_sSelectTypHlasenia.Replace("callaza_parameter", sValueOSJ);
                            DataTable dtTypHlasenia = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(selectTypHlasenia);
                            // If the lookup returns no row, or the query throws and the empty
                            // catch below swallows it, blMozno stays true and the unit is copied.
                            if (dtTypHlasenia.Rows.Count > 0)
                            {
                                string sErrMsg = "";
                                string sOdos = dtTypHlasenia.Rows[0]["U_CALLAZA_ODOS"].ToString();
                                string sPrij = dtTypHlasenia.Rows[0]["U_CALLAZA_PRIJ"].ToString();

                                // Because && binds tighter than ||, this reads as (flow D and
                                // dispatch N) or (flow A and arrival N). A unit marked "N" for the
                                // current flow is refused for all three targets with message _03.
                                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && sOdos == "N" || CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A" && sPrij == "N")
                                    sErrMsg = "CALLAZA_m_DetailRiadkaFZSJ_03";

                                else if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDHLU"))
                                {
                                    // A CALLAZA_FDHLU target needs type "1" for the current flow.
                                    // Example: flow "D" with U_CALLAZA_ODOS "2" gives message _01.
                                    // A flow other than "D" or "A" matches no condition and
                                    // passes.
                                    if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && sOdos != "1" || CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A" && sPrij != "1")
                                        sErrMsg = "CALLAZA_m_DetailRiadkaFZSJ_01";
                                }

                                else if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDHLZ"))
                                {
                                    // A CALLAZA_FDHLZ target needs type "2". Example: flow "A"
                                    // with U_CALLAZA_PRIJ "1" gives message _02, while "2" passes.
                                    if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && sOdos != "2" || CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A" && sPrij != "2")
                                        sErrMsg = "CALLAZA_m_DetailRiadkaFZSJ_02";
                                }

                                else if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDHLCZ"))
                                {
                                    // A CALLAZA_FDHLCZ target needs "Y" for the current flow. A
                                    // failure reuses message key _03, the same one used for the
                                    // "N" case.
                                    if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && sOdos != "Y" || CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A" && sPrij != "Y")
                                        sErrMsg = "CALLAZA_m_DetailRiadkaFZSJ_03";
                                }


                                if (sErrMsg != "")
                                {
                                    blMozno = false;
                                    // The message text is resolved by add-on code, form name and
                                    // key. That is why callaza_i_sFormName has to match the name
                                    // the texts are stored under.
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, sErrMsg);
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                        }
                        catch { }
                    }

                    if (blMozno)
                    {
                        // The unit's code goes to CALLAZA_EOSJ and its name to CALLAZA_ESJ on the
                        // target form. A refused row writes nothing.
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_EOSJ", sValueOSJ);
                        sBus = base.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_NAZ");
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_ESJ", sBus.ValueEx);
                    }
                }
                else
                {
                    // Representative rows skip the type check and fill CALLAZA_EOZ with the code
                    // and CALLAZA_EZ with the name.
                    sBus = base.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_OSJ");
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_EOZ", sBus.ValueEx);
                    sBus = base.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_NAZ");
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_EZ", sBus.ValueEx);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        } 

        #endregion
    }
}
