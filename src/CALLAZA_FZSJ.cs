/*
 * Fills matrix CALLAZA_MSJ from one of two queries, chosen by the global flag
 * callaza_FDSJ_sZastupca ("N" or "Y") and by the name of the source form. On a double-click, it
 * copies the chosen row's code and name into fields of that source form. The three query texts are
 * read once in the constructor, and placeholders are filled in at load time. While the form is
 * open, its UniqueID is held in callaza_glo_FZSJ. For unit rows picked for an FDHLU, FDHLZ or
 * FDHLCZ form, the code is first checked against query 1, whose ODOS/PRIJ columns are compared
 * with callaza_glo_sGlobalTok. Button "3" sets callaza_FDSJ_bPridat and opens CALLAZA_FDSJ with
 * this form as its parent.
 */
using System;
using System.Collections;
using CALLAZA.Base;
using CALLAZA.Base.Sbo;
using CALLAZA.Base.Application;
using CALLAZA.Base.DataProvider;
using System.Data;
using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Lookup of reporting units (OSJ) or representatives (OZ); a double-clicked row is copied into
    /// the form named by callaza_glo_sZdrojovyFormular.
    /// </summary>
    public class CALLAZA_FZSJ : CALLAZA.Base.Form.CALLAZA_Form
    {
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Used as the form key when looking up localized error texts.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FZSJ";
        
        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// Raw query texts with placeholder tokens; they are only replaced in local copies, so each
        /// load starts from the unmodified text.
        /// </summary>
        private string callaza_i_sSelectTypHlasenia = "";
        private string callaza_i_sSelectInfo = "";
        private string callaza_i_sSelectInfoNASzast = "";

        public CALLAZA_FZSJ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
        : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Query 1 checks form permissions, query 2 lists entries, query 3 lists
            // representatives for forms whose name starts with CALLAZA_FDNAS.
            this.callaza_i_sSelectTypHlasenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            this.callaza_i_sSelectInfo = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
            this.callaza_i_sSelectInfoNASzast = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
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
        #endregion

        #region Event Handler
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Set on load and on every activation and cleared on close, so it holds the UniqueID
            // of the lookup form that was active most recently.
            CALLAZA_GlobalVars.callaza_glo_FZSJ = this.CALLAZA_p_SboForm.UniqueID;
            this.CALLAZA_m_LoadForm();
            //=======================================================
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Rows start at 1, so a double-click on Row 0 or below does nothing here. The form closes
        /// even when the permission check refuses the row. If the copy throws, the exception
        /// propagates and Close is skipped.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.Row > 0)
            {
                this.CALLAZA_m_DetailRiadkaFZSJ(ref pVal);
                this.CALLAZA_p_SboForm.Close();
            }
            //=======================================================
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FZSJ = this.CALLAZA_p_SboForm.UniqueID;
            //=======================================================
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FZSJ = "";
            //=======================================================
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Remembers the focused item, except for items whose UID contains "CALLAZA_M". That
            // test also excludes the matrix CALLAZA_MSJ.
            if (this.CALLAZA_p_Items.Count > 0 && pVal.ItemUID.IndexOf("CALLAZA_M") == -1)
            {
                this.CALLAZA_p_FocusedItem = this.CALLAZA_p_Items[pVal.ItemUID];
            }
            //=======================================================
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs only after the press on button "3" has succeeded; the flag is set before
            // CreateForm so it is already in place when CALLAZA_FDSJ is created.
            if (pVal.ItemUID == "3" && pVal.Action_Success)
            {
                CALLAZA_GlobalVars.callaza_FDSJ_bPridat = true; 
                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSJ", this, true);
            }
            //=======================================================
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Methods
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                //Nastavenie Toolbar
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Fixes the option to match the flag and disables the other one. A value other
                // than "N" or "Y" leaves both options enabled and neither set.
                if (CALLAZA_GlobalVars.callaza_FDSJ_sZastupca == "N")
                {
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OSJ", true);
                    this.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(this.CALLAZA_p_SboForm, "CALLAZA_OZ");
                }
                if (CALLAZA_GlobalVars.callaza_FDSJ_sZastupca == "Y")
                {
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OZ", true);
                    this.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(this.CALLAZA_p_SboForm, "CALLAZA_OSJ");
                }

                ArrayList colItemID = new ArrayList();
                colItemID.Add("5");         //    Ok
                colItemID.Add("CALLAZA_ENAZ");  //    Názov riadiaceho systému
                colItemID.Add("CALLAZA_EDIC");  //    Identifikačný kód riadiaceho systému
                colItemID.Add("CALLAZA_OV");    //    Viac systémov
                this.CALLAZA_m_SwitchItemsEnable(colItemID, false);
                
                string Select;
                // Representatives picked from a CALLAZA_FDNAS form use their own query; all other
                // cases share the general one.
                if (CALLAZA_GlobalVars.callaza_FDSJ_sZastupca == "Y" && CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDNAS"))
                {
                    Select = this.callaza_i_sSelectInfoNASzast;
                }
                else
                {
                    Select = this.callaza_i_sSelectInfo;
                }
                // Placeholders are replaced with the raw text. For example, a flag of "Y" turns
                // "callaza_parameter(U_CALLAZA_ZAST)" into "Y", so any quoting must already be in
                // the query.
                Select = Select.Replace("callaza_parameter(U_CALLAZA_ZAST)", CALLAZA_GlobalVars.callaza_FDSJ_sZastupca);
                Select = Select.Replace("callaza_parameter(PlatnostSJaKO)", this.CALLAZA_p_Bussiness.CALLAZA_p_PlatnostSJaKO);

                // Cleared first so rows from an earlier load do not remain when the new result set
                // is shorter.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(this.CALLAZA_p_SboForm, "CALLAZA_MSJ");
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(this.CALLAZA_p_SboForm, "CALLAZA_MSJ", Select);
                this.CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(this.CALLAZA_p_SboForm, "CALLAZA_MSJ");
            }
            catch (Exception Exc)
            {
                throw Exc;
            }
        }

        /// <summary>
        /// GetLineData loads the clicked row's values into the form's bound user data sources,
        /// which the rest of the method reads. S_CALLAZA_ZAST from that row picks the branch: "N"
        /// goes down the unit path, and any other value goes down the representative path.
        /// </summary>
        private void CALLAZA_m_DetailRiadkaFZSJ(ref ItemEvent pVal)
        {
            UserDataSource callazaUserDataSource_UDS = null;
            int callaza_i_iCurRowIndex = 0;
            try
            {
                callaza_i_iCurRowIndex = pVal.Row;

                SAPbouiCOM.Matrix callaza_sboMat_MSJ = (SAPbouiCOM.Matrix)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MSJ").Specific;
                callaza_sboMat_MSJ.GetLineData(callaza_i_iCurRowIndex);
                callazaUserDataSource_UDS = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_ZAST");

                if (callazaUserDataSource_UDS.ValueEx == "N")
                {
                    callazaUserDataSource_UDS = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_OSJ");
                    string sOSJ = callazaUserDataSource_UDS.ValueEx;
                    bool bZapis = true;

                    if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDHLU") || CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDHLZ") || CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDHLCZ"))
                    {
                        //kontrola ci sa povoleny formular SJ existuje v typoch hlaseni
                        try
                        {
                            // Every occurrence of "callaza_parameter" is replaced by the row's
                            // code with single quotes doubled. For example, O'K becomes O''K. A
                            // null code becomes empty text.
                            string selectTypHlasenia = this.callaza_i_sSelectTypHlasenia.Replace("callaza_parameter", (sOSJ ?? "").Replace("'", "''"));

                            System.Data.DataTable dtbl = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(selectTypHlasenia);
                            // If no row comes back, there is nothing to check and the values are
                            // written.
                            if (dtbl.Rows.Count > 0)
                            {
                                string sMsgCode = "";
                                string sOdos = dtbl.Rows[0]["U_CALLAZA_ODOS"].ToString();
                                string sPrij = dtbl.Rows[0]["U_CALLAZA_PRIJ"].ToString();
                                // The "N" test for the chosen direction applies to all three forms
                                // first and gives message 03. Otherwise each form needs its own
                                // value: FDHLU needs "1", FDHLZ needs "2" and FDHLCZ needs "Y".
                                // For example, direction "D" on an FDHLZ form with ODOS "1" passes
                                // the first test but fails "2", giving message 02. A direction
                                // other than "D" or "A" passes every test.
                                if ((CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && sOdos == "N")
                                    || (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A" && sPrij == "N"))
                                {
                                    sMsgCode = "CALLAZA_m_DetailRiadkaFZSJ_03"; //Formulár nie je povolený vo voľbe hlásené/prijaté.
                                }
                                else if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDHLU"))
                                {
                                    if ((CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && sOdos != "1")
                                        || (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A" && sPrij != "1"))
                                    {
                                        sMsgCode = "CALLAZA_m_DetailRiadkaFZSJ_01"; //Zadaný formulár nie je povolené zadať do registra Hlásenie z územia UK a MF.
                                    }
                                }
                                else if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDHLZ"))
                                {
                                    if ((CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && sOdos != "2")
                                        || (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A" && sPrij != "2"))
                                    {
                                        sMsgCode = "CALLAZA_m_DetailRiadkaFZSJ_02"; //Zadaný formulár nie je povolené zadať do registra Hlásenie zo ZÚ.
                                    }
                                }
                                else if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular.StartsWith("CALLAZA_FDHLCZ"))
                                {
                                    if ((CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && sOdos != "Y")
                                        || (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A" && sPrij != "Y"))
                                    {
                                        sMsgCode = "CALLAZA_m_DetailRiadkaFZSJ_03"; //Formulár nie je povolený vo voľbe hlásené/prijaté.
                                    }
                                }
                                // Only one message is ever chosen, and a chosen message blocks the
                                // write.
                                if (sMsgCode != "")
                                {
                                    bZapis = false;
                                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, sMsgCode);
                                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                                }
                            }
                        }
                        catch { }
                    }
                    // If the permission query throws, the empty catch above leaves bZapis true, so
                    // the values are still written. The source form is addressed by its name
                    // string.
                    if (bZapis) 
                    {
                        //OSJ
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_EOSJ", sOSJ);

                        //SJ
                        callazaUserDataSource_UDS = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_NAZ");
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_ESJ", callazaUserDataSource_UDS.ValueEx);
                    }
                }
                else
                {
                    //OZ
                    callazaUserDataSource_UDS = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_OSJ");
                    // Representative path: it reads the same S_CALLAZA_OSJ and S_CALLAZA_NAZ
                    // sources as the unit path, writes them to CALLAZA_EOZ and CALLAZA_EZ instead,
                    // and runs no permission check.
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_EOZ", callazaUserDataSource_UDS.ValueEx);
                    //Z
                    callazaUserDataSource_UDS = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_NAZ");
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_EZ", callazaUserDataSource_UDS.ValueEx);
                }
            }
            catch (Exception Exc)
            {
                throw Exc;
            }
        }
        #endregion
    }
}
