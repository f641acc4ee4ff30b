/*
 * Drives an SAP Business One form that edits one record of the user table CALLAZA_IHLA3. On load
 * it either copies field values from the form whose id is in callaza_glo_FDPOL, when
 * callaza_FDVZP_UlozitAkoVzor is set, or binds the record chosen by an XML query filled with the
 * callaza_FDVZP_EHLA3 key. Pressing item 1 first runs a currency test with the TotalsAccuracy
 * decimal count. If the test passes, the record is established and then updated, or only updated,
 * and either way only the items flagged by validate and combo events are written. If it fails,
 * callaza_i_sPriznak is set so the after-press handler restores the form mode. Save, update and
 * delete refresh the matrix on the form whose id is in callaza_glo_FZVZP. Shared state is the
 * form-id globals and the p_PickerParamPOL picker parameters, which are set on load, on activation
 * and on picker clicks, and cleared on close.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Record;


namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FDVZP : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Runs after the base form constructor has received the same add-on, form name and parent,
        /// then fills this instance's fields. The order inside matters, because the XML query loads
        /// below reach the add-on through CALLAZA_p_Bussiness.
        /// </summary>
        public CALLAZA_FDVZP(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName = "CALLAZA_FDVZP";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sUserTableName = "CALLAZA_IHLA3";
            // Holds the layout offsets captured on the first resize event; later resize events
            // read them back by key.
            callaza_i_htResize = new Hashtable();
            callaza_i_sPriznak = "";
            callaza_i_sKodCiselnika = "";
            // Filled at form load from the TotalsAccuracy setting, then parsed as the decimal
            // count for the currency test and for conversion.
            callaza_i_sSumDec = "";
            callaza_i_sSelectVPU = "";
            callaza_i_sSelectVV_KPOV = "";

            // Must be assigned before the two XML reads, since CALLAZA_p_Bussiness goes through
            // CALLAZA_p_AddOn, which returns this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Query 1 is the record select whose callaza_parameter placeholder CALLAZA_m_LoadForm
            // replaces. Query 3 supplies the valid values of the CALLAZA_CKPOV combo.
            callaza_i_sSelectVPU = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectVV_KPOV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);

            // Sets callaza_i_clsFDPOLU or callaza_i_clsFDPOLCZ, which CALLAZA_m_NastavCTYP and
            // CALLAZA_m_UlozitAkoVzor test later.
            CALLAZA_m_SettingParentForms();
        }

        #region Setting parent forms

        /// <summary>
        /// Keeps a typed reference to the parent when it is one of the two FDPOL forms. Any other
        /// parent leaves both fields unassigned, and so does a null parent; one such parent is
        /// another CALLAZA_FDVZP opened through item 7.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (this.CALLAZA_p_ParentObject != null)
            {
                // The match is on the exact full type name, so a subclass of either form would not
                // match any case.
                switch (this.CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU":
                        callaza_i_clsFDPOLU = (CALLAZA.INTRASTAT.CALLAZA_FDPOLU)this.CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ":
                        callaza_i_clsFDPOLCZ = (CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ)this.CALLAZA_p_ParentObject;
                        break;
                }
            }
        }

        #endregion

        #region Properties of the form

        public CALLAZA.INTRASTAT.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Every business-helper call in this form goes through here, so callaza_i_clsAddOn must
        /// already be set.
        /// </summary>
        public CALLAZA.INTRASTAT.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Read by the code-list picker form that CALLAZA_BC1 or CALLAZA_BC2 creates. It holds IOMJ
        /// or IODO after those presses and is empty before either.
        /// </summary>
        public string CALLAZA_p_KodCiselnika
        {
            get { return callaza_i_sKodCiselnika; }
        }

        #endregion

        #region Overridden virtual events

        protected override void CALLAZA_m_RecordAdd_BeforeActionFALSE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            // The user field is filled before the base add-record handling runs. It takes the
            // company user name here, not callaza_glo_sPouzivatel, which the load path uses.
            this.CALLAZA_m_RecordAdd();
            base.CALLAZA_m_RecordAdd_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Published so other code can find this form. CALLAZA_BC1 uses it as the picker's
            // source form, and the activate and close handlers keep it current.
            CALLAZA_GlobalVars.callaza_glo_FDVZP = this.CALLAZA_p_SboForm.UniqueID;
            // The button stays in the layout while hidden, because the resize handler uses its
            // Left as the right edge of CALLAZA_EKOD.
            this.CALLAZA_p_Items["CALLAZA_BCS"].CALLAZA_p_SboItem.Visible = false;

            // vycistenie p_PickerParamPOL
            CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "";
            // Resets the shared picker parameters so that values left by an earlier picker are not
            // read as a request from this form. Row -1 is the same reset value that the close
            // handler writes.
            CALLAZA_p_AddOn.p_PickerParamPOL["Form"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["Row"] = -1;

            // The value stays a string and is parsed with CALLAZA_m_ParseInt every time it is
            // passed to the currency test or to conversion.
            this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_i_sSumDec);

            // Both combos get their valid values before either load path below writes CALLAZA_CTYP
            // and CALLAZA_CTOK.
            this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CTYP"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CTYP", false);
            this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CTOK"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CTOK", false);

            // CALLAZA_m_UlozitAkoVzor clears this flag, so the next form opened binds a stored
            // record through CALLAZA_m_LoadForm instead of copying.
            if (CALLAZA_GlobalVars.callaza_FDVZP_UlozitAkoVzor)
            {
                this.CALLAZA_m_UlozitAkoVzor();
            }
            else
            {
                this.CALLAZA_m_LoadForm();
            }

            // The pane is chosen again after loading, because CALLAZA_m_NastavCTOK forces pane 2
            // while it sets the flow combo. Any other flow value keeps whatever pane the load
            // left.
            if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A")
            {
                this.CALLAZA_p_SboForm.PaneLevel = 1;
            }
            else if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D")
            {
                this.CALLAZA_p_SboForm.PaneLevel = 2;
            }

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Set the size of the form
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Any exception in the layout code is swallowed, so the base resize handler below
            // always runs.
            try
            {
                // The first resize only records offsets, and every later resize applies them. For
                // example, with ClientHeight 400 and a CALLAZA_RVZP height of 300, the first call
                // stores 100; at ClientHeight 500 a later call sets the height to 400.
                if (this.callaza_i_bResize)
                {
                    // CALLAZA_RVZP keeps its first top-left position and grows or shrinks with the
                    // client area by the stored margins.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RVZP").Top = (int)this.callaza_i_htResize["CALLAZA_RVZP_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RVZP").Left = (int)this.callaza_i_htResize["CALLAZA_RVZP_L"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RVZP").Height = this.CALLAZA_p_SboForm.ClientHeight - (int)this.callaza_i_htResize["CALLAZA_RVZP_H"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RVZP").Width = this.CALLAZA_p_SboForm.ClientWidth - (int)this.callaza_i_htResize["CALLAZA_RVZP_W"];

                    // CALLAZA_TPOP is placed just right of its label CALLAZA_LPOP and keeps the
                    // right margin measured for it at the first resize.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TPOP").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Top;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TPOP").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Width;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TPOP").Width = this.CALLAZA_p_SboForm.ClientWidth - (int)this.callaza_i_htResize["CALLAZA_TPOP_W"];

                    // CALLAZA_TDSC reuses the CALLAZA_TPOP_W margin, so both text fields end the
                    // same distance from the right edge.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSC").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSC").Top;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSC").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSC").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSC").Width;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSC").Width = this.CALLAZA_p_SboForm.ClientWidth - (int)this.callaza_i_htResize["CALLAZA_TPOP_W"];

                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EKOD").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LKOD").Top;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EKOD").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LKOD").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LKOD").Width;
                    // The code field stretches up to the hidden CALLAZA_BCS button, which serves
                    // only as a right-hand anchor.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EKOD").Width = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BCS").Left - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EKOD").Left;

                    // The sum row keeps its first top, and its label lines up with CALLAZA_LSUMS.
                    // The field, the currency combo and the help button then follow left to right,
                    // with the button 5 pixels past the combo.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUMF").Top = (int)this.callaza_i_htResize["CALLAZA_LSUMF_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUMF").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUMS").Left;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUMF").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUMF").Top;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUMF").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUMF").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUMF").Width;

                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CCURR").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUMF").Top;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CCURR").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUMF").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUMF").Width;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BHSUMF").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUMF").Top;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BHSUMF").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CCURR").Left + 5 + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CCURR").Width;
                }
                else
                {
                    // Height and width are stored as margins from the client size, not as absolute
                    // sizes, so later sizes follow the form.
                    this.callaza_i_htResize.Add("CALLAZA_RVZP_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RVZP").Top);
                    this.callaza_i_htResize.Add("CALLAZA_RVZP_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RVZP").Left);
                    this.callaza_i_htResize.Add("CALLAZA_RVZP_H", this.CALLAZA_p_SboForm.ClientHeight - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RVZP").Height);
                    this.callaza_i_htResize.Add("CALLAZA_RVZP_W", this.CALLAZA_p_SboForm.ClientWidth - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RVZP").Width);

                    this.callaza_i_htResize.Add("CALLAZA_TPOP_W", this.CALLAZA_p_SboForm.ClientWidth - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TPOP").Width);
                    this.callaza_i_htResize.Add("CALLAZA_LSUMF_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUMF").Top);

                    // Set only after all six keys have been added.
                    this.callaza_i_bResize = true;
                }
            }
            catch
            {
            }

            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // What item 1 does depends on the form mode at the time of the press. Other modes
                // fall through to the base handler without any action here.
                case "1":
                    if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_TestCurrency(this, this.CALLAZA_p_SboForm, this.CALLAZA_m_ParseInt(this.callaza_i_sSumDec)))
                        {
                            this.CALLAZA_m_Save();
                        }
                        else
                        {
                            this.callaza_i_sPriznak = "I";
                        }

                    }
                    else if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                    {
                        // The same test in update mode; a failure records U for the after-press
                        // handler.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_TestCurrency(this, this.CALLAZA_p_SboForm, this.CALLAZA_m_ParseInt(this.callaza_i_sSumDec)))
                        {
                            this.CALLAZA_m_Update();
                        }
                        else
                        {
                            this.callaza_i_sPriznak = "U";
                        }
                    }
                    break;
                case "6":
                    // Deletion asks for confirmation first and closes the form itself once
                    // confirmed.
                    this.CALLAZA_m_VymazVzor();
                    break;
                case "7":
                    // Because the source marker is not Menu, the new instance runs
                    // CALLAZA_m_NastavCTYP and CALLAZA_m_NastavCTOK in CALLAZA_m_LoadForm when the
                    // copy flag is unset. Its parent is this form, so neither FDPOL field is set
                    // and only the flow combo gets a value.
                    CALLAZA_GlobalVars.callaza_FDVZP_Zdroj = "CALLAZA_FDVZP";
                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVZP", this, true);
                    break;
                case "CALLAZA_BC1":
                    // The code list id is set before the picker form is created, because that form
                    // reads it through CALLAZA_p_KodCiselnika.
                    this.callaza_i_sKodCiselnika = "IOMJ";
                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true);
                    // The source form and item are stored in globals after the picker is created.
                    // CALLAZA_BC1 uses the published callaza_glo_FDVZP id, while CALLAZA_BC2 uses
                    // the event's form id.
                    CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = CALLAZA_GlobalVars.callaza_glo_FDVZP;
                    CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_EMJ";
                    break;

                case "CALLAZA_BC2":
                    this.callaza_i_sKodCiselnika = "IODO";
                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true);
                    CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;
                    // The IODO picker gets two target items, CALLAZA_EDOA and CALLAZA_EDOB,
                    // through the two source-item globals.
                    CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_EDOA";
                    CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem1 = "CALLAZA_EDOB";
                    break;

                case "CALLAZA_BHKOD":
                case "CALLAZA_BHDSC":
                case "CALLAZA_BHSUMF":
                case "CALLAZA_BHHMOT":
                case "CALLAZA_BHMNOZ":
                case "CALLAZA_BHMJ":
                case "CALLAZA_BHDO":
                case "CALLAZA_BHDP":
                case "CALLAZA_BHDOPR":
                case "CALLAZA_BHDATF":
                case "CALLAZA_BHCLS2":
                case "CALLAZA_BHREG2":
                case "CALLAZA_BHCLST1":
                case "CALLAZA_BHREG1":
                case "CALLAZA_BHKPOV":
                    // The help text is looked up under CALLAZA_FDPOLCZ when CALLAZA_p_CLCReq is
                    // CZ, and under CALLAZA_FDPOLU for any other value. The pressed button id is
                    // the key in both cases.
                    if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp("CALLAZA_FDPOLCZ", pVal.ItemUID);
                    }
                    else
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp("CALLAZA_FDPOLU", pVal.ItemUID);
                    }
                    break;
            }

            // The base handling runs for every item, after the switch.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (this.callaza_i_sPriznak == "U")
            {
                this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;
                this.callaza_i_sPriznak = "";
            }
            else if (this.callaza_i_sPriznak == "I")
            {
                this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_ADD_MODE;
                this.callaza_i_sPriznak = "";
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Publishing the id again on activation keeps callaza_glo_FDVZP pointing at the most
            // recently activated instance when several are open.
            CALLAZA_GlobalVars.callaza_glo_FDVZP = this.CALLAZA_p_SboForm.UniqueID;
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Cleared first, so the global no longer names this closing form.
            CALLAZA_GlobalVars.callaza_glo_FDVZP = "";
            // When the data process still reports the record as only established, the record is
            // deleted from CALLAZA_IHLA3 by the primary key value on close.
            if (this.CALLAZA_p_FormDataProcess.CALLAZA_p_RecordOnlyEstablished)
            {
                this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(this.callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);
            }
            // vycistenie p_PickerParamPOL
            CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "";
            // This is the same reset as on load, so the next picker request starts from empty
            // parameters.
            CALLAZA_p_AddOn.p_PickerParamPOL["Form"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["Row"] = -1;
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Only items flagged as changed are in CALLAZA_p_ItemsChanged, which is what the save
            // and update steps write.
            this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Combo choices are flagged in the same way as validated fields, so changes to the
            // type, the flow or CALLAZA_CKPOV are written on save or update.
            this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        
        protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Leaving CALLAZA_ESUMF triggers currency conversion with the TotalsAccuracy decimal
            // count. All other items go only to the base handler.
            if (pVal.ItemUID == "CALLAZA_ESUMF")
            {
                this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertCurrency(this, this.CALLAZA_p_SboForm, this.CALLAZA_m_ParseInt(this.callaza_i_sSumDec));
            }

            base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #region Picker

        protected override void CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Only the CALLAZA_EKOD picker is prepared. The parameters name this form, the
                // current code and description, and the target items CALLAZA_EKOD, CALLAZA_EMJ and
                // CALLAZA_TDSC, with Mtx empty and Row -1.
                if (pVal.ItemUID == "CALLAZA_EKOD")
                {
                    CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "IS_KOD_POL";
                    CALLAZA_p_AddOn.p_PickerParamPOL["Form"] = this.CALLAZA_p_SboForm.UniqueID;
                    CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, pVal.ItemUID).ToString();
                    CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"] = "";
                    CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"] = "CALLAZA_EKOD";
                    CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"] = "CALLAZA_EMJ";
                    CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "CALLAZA_TDSC";
                    CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_TDSC").ToString();
                    CALLAZA_p_AddOn.p_PickerParamPOL["Row"] = -1;
                }
            }
            catch (Exception callaza_ex)
            {
                // The exception goes to the caller, and the base picker handler below is then
                // skipped.
                throw callaza_ex;
            }
            base.CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion
        #endregion

        #region Form methods

        /// <summary>
        /// Load the form in the MODE FORM ADD from Menu
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // Steps run in this order: set the pane from the global flow, disable the toolbar
            // icons, set default combos unless the form was opened from the menu, fill the user
            // field, and then bind the record selected by the callaza_FDVZP_EHLA3 key.
            try
            {
                this.CALLAZA_m_NastavPaneLevel();

                // Vypnutie ikon na lište
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // When the form was opened from the menu, the type and flow combos are left to the
                // bound record. From any other source they get defaults, and CALLAZA_m_NastavCTOK
                // also switches to pane 2.
                if (CALLAZA_GlobalVars.callaza_FDVZP_Zdroj != "Menu")
                {
                    this.CALLAZA_m_NastavCTYP();
                    this.CALLAZA_m_NastavCTOK();
                }

                // The user field takes callaza_glo_sPouzivatel here, while the add-record menu
                // path writes the company user name.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EUSER", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);

                // Vyvolanie platnych hodnot pre CKPOV
                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKPOV"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectVV_KPOV, false);

                string callaza_lcl_sSelectVPU = "";

                // Vypocitanie selectu
                callaza_lcl_sSelectVPU = callaza_i_sSelectVPU;
                // A null key becomes empty, and each single quote is doubled for the SQL literal;
                // for example, the key 12'3 is inserted as 12''3. Every occurrence of
                // callaza_parameter is replaced.
                callaza_lcl_sSelectVPU = callaza_lcl_sSelectVPU.Replace("callaza_parameter", (CALLAZA_GlobalVars.callaza_FDVZP_EHLA3 ?? "").Replace("'", "''"));

                // Bindovanie SELECTU "SELECT VZPURCHASE"
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_lcl_sSelectVPU);
                // The form shows the first row that the select returns.
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
            }
            catch (Exception callaza_ex)
            {
                throw callaza_ex;
            }
        }

        /// <summary>
        /// Nastavenie paneLvl.
        /// </summary>
        private void CALLAZA_m_NastavPaneLevel()
        {
            try
            {
                // Any flow other than D, empty included, gives pane 1.
                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D")
                {
                    this.CALLAZA_p_SboForm.PaneLevel = 2;
                }
                else
                {
                    this.CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }
            catch (Exception callaza_ex)
            {
                throw callaza_ex;
            }
        }

        /// <summary>
        /// Nastavenie ciselnika typu
        /// </summary>
        private void CALLAZA_m_NastavCTYP()
        {
            try
            {
                // An FDPOLU parent gives type 1 and an FDPOLCZ parent gives Y. With neither parent
                // the type combo is left unchanged.
                if (this.callaza_i_clsFDPOLU != null)
                {
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CTYP", "1");
                }
                else if (this.callaza_i_clsFDPOLCZ != null)
                {
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CTYP", "Y");
                }
            }
            catch (Exception callaza_ex)
            {
                throw callaza_ex;
            }
        }

        /// <summary>
        /// Nastavenie ciselnika toku
        /// </summary>
        private void CALLAZA_m_NastavCTOK()
        {
            try
            {
                // Pane 2 is forced whichever flow is chosen. CALLAZA_m_FormLoadEvent sets the pane
                // again afterwards for A or D.
                this.CALLAZA_p_SboForm.PaneLevel = 2;

                // Only A writes A; any other global flow, empty included, writes D.
                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A")
                {
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CTOK", "A");
                }
                else
                {
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CTOK", "D");
                }
            }
            catch (Exception callaza_ex)
            {
                throw callaza_ex;
            }
        }

        /// <summary>
        /// Vlozenie udajov do formu FDVZP na zaklade udajov z formu FDPOL.
        /// </summary>
        private void CALLAZA_m_UlozitAkoVzor()
        {
            SAPbouiCOM.Form callaza_lcl_clsFormPOL = null;

            try
            {
                // The form is frozen while many items are written and is unfrozen at the end of
                // the try block.
                this.CALLAZA_p_SboForm.Freeze(true);

                // Ciselnik typu
                this.CALLAZA_m_NastavCTYP();

                // Ciselnik toku
                this.CALLAZA_m_NastavCTOK();

                // Whatever this call does to the pane, CALLAZA_m_FormLoadEvent sets PaneLevel to 1
                // or 2 afterwards when the global flow is A or D.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(this.CALLAZA_p_SboForm, 4);
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EUSER", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);

                // The source is the open application form whose unique id is stored in
                // callaza_glo_FDPOL.
                callaza_lcl_clsFormPOL = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDPOL);

                // These items are copied whatever the parent is. Each is written only when its
                // value on the source form is not empty, so an empty source value leaves this
                // form's value unchanged.
                ArrayList callaza_lcl_arPOL = new ArrayList();
                callaza_lcl_arPOL.Add("CALLAZA_CCURR");
                callaza_lcl_arPOL.Add("CALLAZA_CCLST");
                callaza_lcl_arPOL.Add("CALLAZA_EDATF");

                callaza_lcl_arPOL.Add("CALLAZA_ESUMF");
                callaza_lcl_arPOL.Add("CALLAZA_EKOD");
                callaza_lcl_arPOL.Add("CALLAZA_ESUMS");

                foreach (string item in callaza_lcl_arPOL)
                {
                    if (item == "CALLAZA_CKPOV")
                    {
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_lcl_clsFormPOL, item).ToString() != "")
                        {
                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, item, this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_lcl_clsFormPOL, item).ToString());
                        }
                    }
                    else if (item == "CALLAZA_ESUMS")
                    {
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_lcl_clsFormPOL, item).ToString() != "")
                        {
                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, item, this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_lcl_clsFormPOL, item).ToString());
                        }
                    }
                    else
                    {
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_lcl_clsFormPOL, item).ToString() != "")
                        {
                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, item, this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_lcl_clsFormPOL, item).ToString());
                        }
                    }
                }

                // The second group needs an FDPOL parent; with any other parent only the first
                // group is copied.
                if (this.callaza_i_clsFDPOLU != null || this.callaza_i_clsFDPOLCZ != null)
                {
                    ArrayList callaza_lcl_arPOLU = new ArrayList();
                    callaza_lcl_arPOLU.Add("CALLAZA_CREG");
                    callaza_lcl_arPOLU.Add("CALLAZA_CKPOV");
                    callaza_lcl_arPOLU.Add("CALLAZA_CDP");
                    callaza_lcl_arPOLU.Add("CALLAZA_CDOPR");
                    callaza_lcl_arPOLU.Add("CALLAZA_EHMOT");
                    callaza_lcl_arPOLU.Add("CALLAZA_EMNOZ");
                    callaza_lcl_arPOLU.Add("CALLAZA_EMJ");
                    callaza_lcl_arPOLU.Add("CALLAZA_EDOA");
                    callaza_lcl_arPOLU.Add("CALLAZA_EDOB");
                    callaza_lcl_arPOLU.Add("CALLAZA_TDSC");

                    foreach (string item in callaza_lcl_arPOLU)
                    {
                        // CALLAZA_CKPOV is copied even when it is empty, so an empty source clears
                        // it. Every other item in this group is copied only when its value is not
                        // empty.
                        if (item == "CALLAZA_CKPOV")
                        {
                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, item, this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_lcl_clsFormPOL, item).ToString());
                        }
                        else
                        {
                            if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_lcl_clsFormPOL, item).ToString() != "")
                            {
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, item, this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_lcl_clsFormPOL, item).ToString());
                            }
                        }
                    }
                }

                // Cleared so that later openings take the CALLAZA_m_LoadForm path.
                CALLAZA_GlobalVars.callaza_FDVZP_UlozitAkoVzor = false;
                // The filled form starts in add mode, so a press of item 1 runs CALLAZA_m_Save.
                this.CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_ADD_MODE;
                this.CALLAZA_p_SboForm.Freeze(false);
            }
            catch (Exception callaza_ex)
            {
                throw callaza_ex;
            }
        }

        private void CALLAZA_m_RecordAdd()
        {
            try
            {
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EUSER", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
            }
            catch (Exception callaza_ex)
            {
                throw callaza_ex;
            }
        }

        /// <summary>
        /// Save the record - MODE ADD OR DUPLICATE
        /// </summary>
        private void CALLAZA_m_Save()
        {
            string callaza_lcl_sCode = "";
            try
            {
                // Establishing creates the record and returns its code. On success that code
                // becomes the primary key, and the changed items are written by a separate update.
                CALLAZA_RecordResult callaza_lcl_ResultRecord = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(this.callaza_i_sUserTableName, out callaza_lcl_sCode);

                if (!callaza_lcl_ResultRecord.CALLAZA_p_IsError)
                {
                    // The code must parse as an int; otherwise a FormatException is thrown before
                    // the primary key is set.
                    int callaza_lcl_iEHLA3 = int.Parse(callaza_lcl_sCode);
                    this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_lcl_sCode;

                    // The additive values are emptied, so this update carries only the changed
                    // items.
                    this.CALLAZA_p_AdditiveValues.Clear();

                    callaza_lcl_ResultRecord = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, this.CALLAZA_p_Items.CALLAZA_p_ItemsChanged, this.CALLAZA_p_AdditiveValues);
                    // When the update fails, its message is shown and the form stays open.
                    if (callaza_lcl_ResultRecord.CALLAZA_p_IsError)
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lcl_ResultRecord.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                    else
                    {
                        // On success the list form's matrix is refreshed, a confirmation is shown,
                        // and this form closes.
                        this.CALLAZA_m_RefreshMatrixFZVZP();

                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_Save_01");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                        this.CALLAZA_p_SboForm.Close();
                    }
                }
                else
                {
                    // When establishing fails, its message is shown and nothing is written.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lcl_ResultRecord.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception callaza_ex)
            {
                throw callaza_ex;
            }
        }

        /// <summary>
        /// Update the record - MODE UPDATE
        /// </summary>
        private void CALLAZA_m_Update()
        {
            string callaza_lcl_sCode = "";
            try
            {
                this.CALLAZA_p_AdditiveValues.Clear();

                // The record key is taken from the bound CALLAZA_EHLA3@ item, not from the primary
                // key item, which is then set to match it.
                callaza_lcl_sCode = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EHLA3@").ToString();
                this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_lcl_sCode;

                CALLAZA_RecordResult callaza_lcl_ResultRecord = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, this.CALLAZA_p_Items.CALLAZA_p_ItemsChanged, this.CALLAZA_p_AdditiveValues);

                // Unlike CALLAZA_m_Save, the form stays open after a successful update, and no
                // confirmation is shown.
                if (callaza_lcl_ResultRecord.CALLAZA_p_IsError)
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lcl_ResultRecord.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
                else
                {
                    this.CALLAZA_m_RefreshMatrixFZVZP();
                }
            }
            catch (Exception callaza_ex)
            {
                throw callaza_ex;
            }
        }

        /// <summary>
        /// Delete the record from table
        /// </summary>
        private void CALLAZA_m_VymazVzor()
        {
            string callaza_lcl_sKod;

            try
            {
                // The message text is taken from the language resources by add-on code, form name
                // and key. Button 1 of the two-button box is the Yes answer that starts the
                // deletion.
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_VymazVzor_01");
                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                {
                    CALLAZA_RecordResult callaza_res;
                    CALLAZA_Record callaza_lcl_URG = new CALLAZA_Record(this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany, "CALLAZA_IHLA3");
                    // The key read from CALLAZA_EHLA3@ goes through CALLAZA_m_DoplnNaPocetZnakov
                    // with length 8 before it becomes the record Code; CALLAZA_m_Update uses the
                    // key exactly as read.
                    callaza_lcl_sKod = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EHLA3@").ToString();
                    callaza_lcl_sKod = this.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_lcl_sKod, 8);
                    callaza_lcl_URG.CALLAZA_p_Code = callaza_lcl_sKod;
                    callaza_res = callaza_lcl_URG.CALLAZA_m_Remove();
                    // A removal error is shown with its code and message. The refresh, the
                    // completion message and the close still follow.
                    if (callaza_res.CALLAZA_p_IsError)
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_res.CALLAZA_p_ErrorCode + callaza_res.CALLAZA_p_ErrorMsg, 1, "", "", "");
                    }

                    this.CALLAZA_m_RefreshMatrixFZVZP();
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_VymazVzor_02");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    this.CALLAZA_p_SboForm.Close();
                }
            }
            catch (Exception callaza_ex)
            {
                throw callaza_ex;
            }
        }

        /// <summary>
        /// Refresh the matrix in the form FZVZP
        /// </summary>
        private void CALLAZA_m_RefreshMatrixFZVZP()
        {
            try
            {
                // An empty id means no list form is recorded, and nothing is refreshed.
                if (CALLAZA_GlobalVars.callaza_glo_FZVZP != "")
                {
                    // The list form is looked up among the open forms by its unique id.
                    SAPbouiCOM.Form callaza_lcl_clsForm_FZVZP = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FZVZP);

                    // The matrix is cleared, reloaded from callaza_glo_sSelectFZVZP, and then set
                    // to automatic selection mode.
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(callaza_lcl_clsForm_FZVZP, "CALLAZA_MVZP");
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(callaza_lcl_clsForm_FZVZP, "CALLAZA_MVZP", CALLAZA_GlobalVars.callaza_glo_sSelectFZVZP);
                    this.CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(callaza_lcl_clsForm_FZVZP, "CALLAZA_MVZP");
                }
            }
            catch (Exception callaza_ex)
            {
                throw callaza_ex;
            }
        }

        #endregion
    }
}
