using System;
using System.Collections;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using INTRASTAT;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Item template form.
    /// </summary>
    public class CALLAZA_FDVZP : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region Member variables

        /// <summary>
        /// AddOn object.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;

        private bool callaza_i_bResize;
        private CALLAZA_FDPOLU callaza_i_clsFDPOLU;
        private CALLAZA_FDPOLCZ callaza_i_clsFDPOLCZ;
        private CALLAZA_FDPOLZ callaza_i_clsFDPOLZ;

        #endregion Member variables

        #region Member constant

        private string callaza_i_sFormName = "CALLAZA_FDVZP";
        private string callaza_i_sErrMsg = String.Empty;
        private string callaza_i_sUserTableName = "CALLAZA_IHLA3";
        private System.Collections.Hashtable callaza_i_htResize = new System.Collections.Hashtable();
        private string callaza_i_sPriznak = "";
        private string callaza_i_sKodCiselnika = "";
        private string callaza_i_sSumDec = "";

        private string callaza_i_sSelectVPU = "";
        private string callaza_i_sSelectVV_KPOV = "";

        #endregion Member constant

        #region Constructor

        /// <summary>
        /// Form CALLAZA_FDVZP constructor.
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Application object.</param>
        /// <param name="callaza_a_sFormName">Name of form.</param>
        /// <param name="callaza_a_ParentObject">Parent form object.</param>
        public CALLAZA_FDVZP(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
        : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            this.callaza_i_sSelectVPU = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            this.callaza_i_sSelectVV_KPOV = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            this.CALLAZA_m_SettingParentForms();
        }

        #endregion Constructor

        #region Private method

        /// <summary>
        /// Setting parent forms.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (this.CALLAZA_p_ParentObject != null)
            {
                switch (this.CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU":
                        this.callaza_i_clsFDPOLU = (CALLAZA_FDPOLU)this.CALLAZA_p_ParentObject;
                        break;

                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ":
                        this.callaza_i_clsFDPOLCZ = (CALLAZA_FDPOLCZ)this.CALLAZA_p_ParentObject;
                        break;

                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLZ":
                        this.callaza_i_clsFDPOLZ = (CALLAZA_FDPOLZ)this.CALLAZA_p_ParentObject;
                        break;
                }
            }
        }

        #endregion Private method

        #region Properties

        /// <summary>
        /// AddOn object.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Shared methods AddOn.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Code showing which codelist to display.
        /// </summary>
        public string CALLAZA_p_KodCiselnika
        {
            get { return this.callaza_i_sKodCiselnika; }
        }

        #endregion Properties

        #region Event method

        /// <summary>
        /// SAP B1 event MenuEvent where the value BeforeAction is FALSE.
        /// </summary>
        /// <param name="pVal">Information about the menu event.</param>
        /// <param name="BubbleEvent">SAP Business One presentation framework to pass the event to the next handler - attribut is in this placed.</param>
        protected override void CALLAZA_m_RecordAdd_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            this.CALLAZA_m_RecordAdd();

            base.CALLAZA_m_RecordAdd_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Load the form.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Publishes this form's UID globally so pickers and code list forms opened from here
            // can find it; FORM_ACTIVATE refreshes it and FORM_CLOSE clears it.
            CALLAZA_GlobalVars.callaza_glo_FDVZP = this.CALLAZA_p_SboForm.UniqueID;

            this.CALLAZA_p_Items["CALLAZA_BCS"].CALLAZA_p_SboItem.Visible = false;

            // Clears the shared picker parameters so a picker can't reuse state left by another
            // form. They are cleared again on close.
            CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["Form"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = "";
            // Row -1 means the picker target is a plain edit field, not a matrix row.
            CALLAZA_p_AddOn.p_PickerParamPOL["Row"] = -1;

            // The company's totals precision, read as a string. It is parsed to an int and passed
            // as the decimal count to every currency test and conversion on this form.
            CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref this.callaza_i_sSumDec);

            this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CTYP"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CTYP", false);
            this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CTOK"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CTOK", false);

            // The flag is set before this form is created when it is opened to save an open line
            // as a template. CALLAZA_m_UlozitAkoVzor clears it, so the next opening loads
            // normally.
            if (CALLAZA_GlobalVars.callaza_FDVZP_UlozitAkoVzor == false)
            {
                //nacitaj formular do edit modu
                this.CALLAZA_m_LoadForm();
            }
            else
            {
                //uloz polozku ako vzor - nacitaj udaje vyplnene na inych aktivnych fromularoch
                this.CALLAZA_m_UlozitAkoVzor();
            }
            // Runs after loading, which may have left another pane active (CALLAZA_m_NastavCTOK
            // forces pane 2). This puts the pane back to match the global direction; any other
            // value leaves the pane as loading set it.
            if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A")
            {
                this.CALLAZA_p_SboForm.PaneLevel = 1;
            }
            else if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D")
            {
                this.CALLAZA_p_SboForm.PaneLevel = 2;
            }

            // The base handler runs last, so it sees the form already filled and on its final
            // pane.
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// This method is invoked for a SAP Business One event where the value BeforeAction is False.
        /// </summary>
        /// <param name="pVal">The object holding information about the event.</param>
        /// <param name="BubbleEvent">SAP Business One presentation framework to pass the event to the next handler - attribut is in this placed.</param>
        /// <remarks>FORM_RESIZE event.</remarks>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The first resize only records the layout margins and changes nothing. Later
                // resizes re-apply them, so stretching items keep a fixed distance from the client
                // edges. For example, with ClientWidth 600 and a CALLAZA_TPOP width of 450 the
                // stored margin is 150; at ClientWidth 800 the width becomes 650.
                if (this.callaza_i_bResize == true)
                {
                    //--- CALLAZA_RVZP
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RVZP").Top = (int)this.callaza_i_htResize["CALLAZA_RVZP_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RVZP").Left = (int)this.callaza_i_htResize["CALLAZA_RVZP_L"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RVZP").Height = this.CALLAZA_p_SboForm.ClientHeight - (int)this.callaza_i_htResize["CALLAZA_RVZP_H"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RVZP").Width = this.CALLAZA_p_SboForm.ClientWidth - (int)this.callaza_i_htResize["CALLAZA_RVZP_W"];

                    //--- CALLAZA_TPOP
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TPOP").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Top;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TPOP").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Width;
                    // CALLAZA_TPOP and CALLAZA_TDSC share the margin captured from CALLAZA_TPOP,
                    // so both keep the same right edge.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TPOP").Width = this.CALLAZA_p_SboForm.ClientWidth - (int)this.callaza_i_htResize["CALLAZA_TPOP_W"];

                    //--- CALLAZA_TDSC
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSC").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSC").Top;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSC").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSC").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSC").Width;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSC").Width = this.CALLAZA_p_SboForm.ClientWidth - (int)this.callaza_i_htResize["CALLAZA_TPOP_W"];

                    //--- CALLAZA_EKOD
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EKOD").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LKOD").Top;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EKOD").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LKOD").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LKOD").Width;
                    // The code field stretches up to the left edge of the hidden CALLAZA_BCS
                    // button, which serves only as a layout anchor.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EKOD").Width = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BCS").Left - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EKOD").Left;

                    //--- CALLAZA_LSUMF
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUMF").Top = (int)this.callaza_i_htResize["CALLAZA_LSUMF_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUMF").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUMS").Left;
                    //--- CALLAZA_ESUMF
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUMF").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUMF").Top;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUMF").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUMF").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUMF").Width;
                    //--- CALLAZA_CCURR
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CCURR").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUMF").Top;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CCURR").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUMF").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUMF").Width;
                    //--- CALLAZA_BHSUMF
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BHSUMF").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUMF").Top;
                    // Leaves a 5-pixel gap between the currency combo and its help button.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BHSUMF").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CCURR").Left + 5 + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CCURR").Width;
                }
                else
                {
                    //--- CALLAZA_RVZP
                    this.callaza_i_htResize.Add("CALLAZA_RVZP_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RVZP").Top);
                    this.callaza_i_htResize.Add("CALLAZA_RVZP_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RVZP").Left);
                    this.callaza_i_htResize.Add("CALLAZA_RVZP_H", this.CALLAZA_p_SboForm.ClientHeight - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RVZP").Height);
                    this.callaza_i_htResize.Add("CALLAZA_RVZP_W", this.CALLAZA_p_SboForm.ClientWidth - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RVZP").Width);

                    //--- CALLAZA_TPOP
                    this.callaza_i_htResize.Add("CALLAZA_TPOP_W", this.CALLAZA_p_SboForm.ClientWidth - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TPOP").Width);

                    //--- CALLAZA_LSUMF
                    this.callaza_i_htResize.Add("CALLAZA_LSUMF_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUMF").Top);

                    this.callaza_i_bResize = true;
                }
            }
            catch
            {
            }
            // Layout errors are swallowed so a missing item can't block the resize; the base
            // handler still runs.
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// This method is invoked for a SAP Business One ItemEvent where the value BeforeAction is True.
        /// </summary>
        /// <param name="pVal">The object holding information about the event.</param>
        /// <param name="BubbleEvent">SAP Business One presentation framework to pass the event to the next handler - attribut is in this placed.</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "1":
                    #region  1
                    #region AddMode 1
                    if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE) //add
                    {
                        // The record is written only if the currency totals pass the test, using
                        // the company's totals precision.
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_TestCurrency(this, this.CALLAZA_p_SboForm, this.CALLAZA_m_ParseInt(this.callaza_i_sSumDec)))
                        {
                            this.CALLAZA_m_Save();
                        }
                        else
                        {
                            //dovod prepina z OK na nasavenie UPDATE MODE
                            this.callaza_i_sPriznak = "I";
                        }
                    }
                    #endregion AddMode 1
                    #region UPDATE MODE 1
                    else if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE) //update
                    {
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_TestCurrency(this, this.CALLAZA_p_SboForm, this.CALLAZA_m_ParseInt(this.callaza_i_sSumDec)))
                        {
                            this.CALLAZA_m_Update();
                        }
                        else
                        {
                            //dovod prepina z OK na nasavenie UPDATE MODE
                            this.callaza_i_sPriznak = "U";
                        }
                    }
                    #endregion UPDATE MODE 1
                    break;
                    #endregion 1

                case "6":
                    this.CALLAZA_m_VymazVzor();
                    break;

                case "7":
                    // Records that the new instance is opened from this form and not from the
                    // menu. For any source other than "Menu", CALLAZA_m_LoadForm fills the type
                    // and direction combos.
                    CALLAZA_GlobalVars.callaza_FDVZP_Zdroj = "CALLAZA_FDVZP";
                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVZP", this, true);
                    break;

                case "CALLAZA_BC1":
                    // The code list form reads this code through CALLAZA_p_KodCiselnika to choose
                    // which list to show, so it must be set before the form is created.
                    this.callaza_i_sKodCiselnika = "IOMJ";
                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true);
                    // Tells the code list form which form and item receive the chosen value.
                    CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = CALLAZA_GlobalVars.callaza_glo_FDVZP;
                    CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_EMJ"; //budem prenasat nizasie
                    break;

                case "CALLAZA_BC2":
                        this.callaza_i_sKodCiselnika = "IODO";
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true);
                        // This code list returns two values, into CALLAZA_EDOA and CALLAZA_EDOB.
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_EDOA"; //budem prenasat nizasie
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem1 = "CALLAZA_EDOB"; //budem prenasat nizasie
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
                    // Help text comes from the CZ line form or the other line form, depending on
                    // the add-on's CALLAZA_p_CLCReq setting, because the button IDs match the
                    // items on those forms.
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

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// This method is invoked for a SAP Business One ItemEvent where the value BeforeAction is False.
        /// </summary>
        /// <param name="pVal">The object holding information about the event.</param>
        /// <param name="BubbleEvent">SAP Business One presentation framework to pass the event to the next handler - attribut is in this placed.</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            #region Nastavenie nasledujuceho stavu formulara

            // Runs after the press has been processed, so the mode set here overrides the mode
            // change SAP Business One made. Each marker is cleared so it applies to one press
            // only.
            if (this.callaza_i_sPriznak == "U")
            {
                //alebo z add mode sa prepne na update mode
                this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;
                //alebo resetujeme priznak
                this.callaza_i_sPriznak = "";
            }
            else if (this.callaza_i_sPriznak == "I")
            {
                //alebo update mode sa prepne na add mode
                this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_ADD_MODE;
                //alebo resetujeme priznak
                this.callaza_i_sPriznak = "";
            }
            #endregion Nastavenie nasledujuceho stavu formulara

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// SAP B1 event FORM_ACTIVATE where the value BeforeAction is FLASE.
        /// </summary>
        /// <param name="pVal">Information about the application event.</param>
        /// <param name="BubbleEvent">SAP Business One presentation framework to pass the event to the next handler - attribut is in this placed.</param>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FDVZP = this.CALLAZA_p_SboForm.UniqueID;
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// SAP B1 event FORM_CLOSE where the value BeforeAction is False.
        /// </summary>
        /// <param name="pVal">Information about the application event.</param>
        /// <param name="BubbleEvent">SAP Business One presentation framework to pass the event to the next handler - attribut is in this placed.</param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FDVZP = "";

            // A record that was only established and never completed by an update is deleted on
            // close, so it doesn't remain in the user table.
            if (this.CALLAZA_p_FormDataProcess.CALLAZA_p_RecordOnlyEstablished)
            {
                this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(this.callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);
            }

            // Resets the shared picker state so the next form starts with none of this form's
            // values.
            CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "";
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

        /// <summary>
        /// SAP B1 event VALIDATE where the value BeforeAction is FALSE.
        /// </summary>
        /// <param name="pVal">Information about the application event.</param>
        /// <param name="BubbleEvent">SAP Business One presentation framework to pass the event to the next handler - attribut is in this placed.</param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Marks the item as changed; only changed items are passed to the record update on
            // save or update.
            this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// SAP B1 event COMBO_SELECT where the value BeforeAction is FALSE.
        /// </summary>
        /// <param name="pVal">Information about the menu event.</param>
        /// <param name="BubbleEvent">SAP Business One presentation framework to pass the event to the next handler - attribut is in this placed.</param>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// SAP B1 event LOST_FOCUS where the value BeforeAction is FALSE.
        /// </summary>
        /// <param name="pVal">Information about the application event.</param>
        /// <param name="BubbleEvent">SAP Business One presentation framework to pass the event to the next handler - attribut is in this placed.</param>
        protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // When the foreign-currency total loses focus, the conversion runs with the company's
            // totals precision.
            if (pVal.ItemUID == "CALLAZA_ESUMF")
            {
                this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertCurrency(this, this.CALLAZA_p_SboForm, this.CALLAZA_m_ParseInt(this.callaza_i_sSumDec));
            }

            base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// SAP B1 event PICKER_CLICKED where the value BeforeAction is TRUE.
        /// </summary>
        /// <param name="pVal">Information about the application event.</param>
        /// <param name="BubbleEvent">SAP Business One presentation framework to pass the event to the next handler - attribut is in this placed.</param>
        protected override void CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID == "CALLAZA_EKOD")
                {
                    // Tells the picker to search item codes and where to write its results: code,
                    // unit and description go to these edit fields. Mtx is empty and Row is -1
                    // because the target is not a matrix.
                    CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "IS_KOD_POL";
                    CALLAZA_p_AddOn.p_PickerParamPOL["Form"] = this.CALLAZA_p_SboForm.UniqueID;
                    CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, pVal.ItemUID).ToString();
                    CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"] = "";
                    CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"] = "CALLAZA_EKOD";
                    CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"] = "CALLAZA_EMJ";
                    CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "CALLAZA_TDSC";
                    // The current description is passed along with the code so the picker can show
                    // both.
                    CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_TDSC").ToString();
                    CALLAZA_p_AddOn.p_PickerParamPOL["Row"] = -1;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            base.CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion Event method

        #region Master data method

        #region CALLAZA_m_LoadForm
        /// <summary>
        /// Prefills the form when loading.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // Loads an existing template for editing, without a toolbar.
            string sSelect = "";
            try
            {
                //nastavi pocet paneov
                this.CALLAZA_m_NastavPaneLevel();

                // All toolbar actions are turned off here, so records are saved only through this
                // form's own buttons.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                //nastavenie combo value
                if (CALLAZA_GlobalVars.callaza_FDVZP_Zdroj != "Menu")
                {
                    this.CALLAZA_m_NastavCTYP();
                    this.CALLAZA_m_NastavCTOK();
                }

                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EUSER", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);

                // The combo is filled before the data load below, so the loaded value can be
                // matched against its valid values.
                this.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CKPOV"].CALLAZA_p_SboComboBox,this.callaza_i_sSelectVV_KPOV, false);

                //nacita udaje v do non-edit classproperties//select a naplnenie controlov
                sSelect = callaza_i_sSelectVPU.Replace("callaza_parameter", CALLAZA_GlobalVars.callaza_FDVZP_EHLA3);

                this.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(sSelect);
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
           }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region CALLAZA_m_NastavPaneLevel
        /// <summary>
        /// Nastavi pane level formulara.
        /// </summary>        
        private void CALLAZA_m_NastavPaneLevel()
        {
            try
            {
                // "D" selects pane 2; any other direction value, including an empty one, selects
                // pane 1.
                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D")
                {
                    this.CALLAZA_p_SboForm.PaneLevel = 2;
                }
                else
                {
                    this.CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region CALLAZA_m_NastavCTYP
        /// <summary>
        /// Nastavi combobox CTYP podla zdroja otvorenia formulara.
        /// </summary>        
        private void CALLAZA_m_NastavCTYP()
        {
            try
            {
                // The type code depends on which parent line form opened this form: "1", "Y" or
                // "2". With none of them as parent the combo stays unchanged.
                if ((this.callaza_i_clsFDPOLU != null))
                {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CTYP", "1");

                }
                else if ((this.callaza_i_clsFDPOLCZ != null))
                {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CTYP", "Y");

                }
                else if (this.callaza_i_clsFDPOLZ != null)
                {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CTYP", "2");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region CALLAZA_m_NastavCTOK
        /// <summary>
        /// Nastavi combobox CTOK podla zdroja otvorenia formulara.
        /// </summary>        
        private void CALLAZA_m_NastavCTOK()
        {
            try
            {
                //nastavujeme pane2, lebo pane1 nema combo CTOK
                this.CALLAZA_p_SboForm.PaneLevel = 2;

                // Only "A" gives direction "A"; every other value, including an empty one, gives
                // "D".
                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CTOK", "A");
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CTOK", "D");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region CALLAZA_m_UlozitAkoVzor
        /// <summary>
        /// Na zakladu existujucej polozky ulozi vzor.
        /// </summary>
        private void CALLAZA_m_UlozitAkoVzor()
        {
            // Fills a new template from the open line form whose UID is in the global
            // callaza_glo_FDPOL. That form must be open, or Forms.Item throws.
            SAPbouiCOM.Form oFormPOL = null;
            try
            {
                // The form is frozen while the items and panes are switched, to avoid flicker. An
                // exception skips the unfreeze below.
                this.CALLAZA_p_SboForm.Freeze(true);

                //nastavenie combo value
                this.CALLAZA_m_NastavCTYP();
                this.CALLAZA_m_NastavCTOK();

                // After the combos are set on pane 2, the form moves to pane 4 through the shared
                // helper.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(this.CALLAZA_p_SboForm, 4);

                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EUSER", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);

                //nastavim radu na zaklade moze polozky
                oFormPOL = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDPOL);

                //prenesu zakladne udaje z formulara CALLAZA_FDPOL - preddefinovane pole
                ArrayList al = new ArrayList();
                al.Add("CALLAZA_CCURR");
                al.Add("CALLAZA_CCLST");
                al.Add("CALLAZA_EDATF");
                al.Add("CALLAZA_ESUMF");
                al.Add("CALLAZA_EKOD");
                al.Add("CALLAZA_ESUMS");

                // These header fields are copied only when the source has a value, so an empty
                // source field doesn't overwrite a default on this form.
                foreach (string s in al)
                {
                    if (s == "CALLAZA_CKPOV")
                    {
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(oFormPOL, s).ToString() != "")

                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, s, this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(oFormPOL, s).ToString());
                    }
                    else if (s == "CALLAZA_ESUMS")
                    {
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(oFormPOL, s).ToString() != "")

                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, s, this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(oFormPOL, s).ToString());
                    }
                    else
                    {
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(oFormPOL, s).ToString() != "")

                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, s, this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(oFormPOL, s).ToString());
                    }
                }

                //ak existuje otvoreny FDPOLU alebo FDPOLCZ tak prevezmem udaje z nich
                if ((this.callaza_i_clsFDPOLU != null) || (this.callaza_i_clsFDPOLCZ != null))
                {
                    ArrayList alCZ = new ArrayList();
                    alCZ.Add("CALLAZA_CREG");
                    alCZ.Add("CALLAZA_CKPOV");
                    alCZ.Add("CALLAZA_CDP");
                    alCZ.Add("CALLAZA_CDOPR");
                    alCZ.Add("CALLAZA_EHMOT");
                    alCZ.Add("CALLAZA_EMNOZ");
                    alCZ.Add("CALLAZA_EMJ");
                    alCZ.Add("CALLAZA_EDOA");
                    alCZ.Add("CALLAZA_EDOB");
                    alCZ.Add("CALLAZA_TDSC");

                    foreach (string s in alCZ)
                    {
                        // The statistical procedure value is copied even when empty, so this
                        // template never keeps a default procedure the source line doesn't have.
                        if (s == "CALLAZA_CKPOV")
                        {
                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, s, this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(oFormPOL, s).ToString());
                        }
                        else
                        {
                            if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(oFormPOL, s).ToString() != "")

                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, s, this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(oFormPOL, s).ToString());
                        }
                        
                    }
                }

                // The flag is cleared before add mode is set, so a later load of this form type
                // opens a saved template in edit mode.
                CALLAZA_GlobalVars.callaza_FDVZP_UlozitAkoVzor = false;
                this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_ADD_MODE;

                this.CALLAZA_p_SboForm.Freeze(false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region CALLAZA_m_RecordAdd
        /// <summary>
        /// Record add to user table.
        /// </summary>
        private void CALLAZA_m_RecordAdd()
        {
            try
            {
                // The creating user is stamped with the DI company's user name when a record is
                // added, but the form load stamps the global user name.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EUSER", this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region CALLAZA_m_Save
        /// <summary>
        /// Save a record to the user table.
        /// </summary>
        private void CALLAZA_m_Save()
        {
            try
            {
                string sCode = "";
                // Saving takes two steps. The first creates the row and returns its new code; the
                // second writes the changed fields under that code.
                CALLAZA_RecordResult clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(this.callaza_i_sUserTableName, ref sCode, null, null);
                if (clsRecordResult.CALLAZA_p_IsError == false)
                {
                    // The code must be numeric; Int32.Parse throws otherwise, before any field is
                    // written.
                    int iPrimKey = Int32.Parse(sCode);
                    this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = sCode;

                    // nutno vycistit AdditiveValues, protoze prvni zapis by tam zustal a jeho zapsani se spatne
                    this.CALLAZA_p_AdditiveValues.Clear();

                    clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(
                        this.callaza_i_sUserTableName
                      , this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value
                      , this.CALLAZA_p_Items.CALLAZA_p_ItemsChanged
                      , this.CALLAZA_p_AdditiveValues);

                    if (clsRecordResult.CALLAZA_p_IsError == true)
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                    else
                    {
                        // After a successful save, the template list is refreshed and this form is
                        // closed, so the user can't save the same entry twice.
                        this.CALLAZA_m_RefreshMatrixFZVZP();

                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_Save_01");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                        this.CALLAZA_p_SboForm.Close();
                    }
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region CALLAZA_m_Update
        /// <summary>
        /// Method to perform an update in table CALLAZA_IHLA3.
        /// </summary>
        private void CALLAZA_m_Update()
        {
            string sCode = "";
            try
            {
                this.CALLAZA_p_AdditiveValues.Clear();
                // The key is read from the form's hidden code item, so the update targets the
                // loaded template and not a new one.
                sCode = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EHLA3@").ToString();

                this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = sCode;
                CALLAZA_RecordResult clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(
                    this.callaza_i_sUserTableName
                  , this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value
                  , this.CALLAZA_p_Items.CALLAZA_p_ItemsChanged
                  , this.CALLAZA_p_AdditiveValues);

                if (clsRecordResult.CALLAZA_p_IsError == true)
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
                else
                {
                    this.CALLAZA_m_RefreshMatrixFZVZP();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region CALLAZA_m_VymazVzor
        /// <summary>
        /// Vymaze polozku vzor z CALLAZA_IHLA3(CALLAZA_FVZP).
        /// </summary>
        private void CALLAZA_m_VymazVzor()
        {
            string sCode = "";
            try
            {
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_VymazVzor_01");

                // MessageBox returns 1 for the first button, which is the yes text, so the delete
                // runs only after confirmation.
                if (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                {
                    CALLAZA.Base.Record.CALLAZA_Record clsRecord = new CALLAZA.Base.Record.CALLAZA_Record(this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany, "CALLAZA_IHLA3");
                    sCode = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EHLA3@").ToString();
                    // The code is padded to 8 characters, because the stored record key is matched
                    // in that width.
                    sCode = this.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(sCode, 8);
                    clsRecord.CALLAZA_p_Code = sCode;
                    CALLAZA_RecordResult clsResult = clsRecord.CALLAZA_m_Remove();
                    if (clsResult.CALLAZA_p_IsError == true)
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsResult.CALLAZA_p_ErrorCode + clsResult.CALLAZA_p_ErrorMsg, 1, "", "", "");
                    }
                    // The list refresh, the message and the close follow the delete call whether
                    // or not it reported an error.
                    this.CALLAZA_m_RefreshMatrixFZVZP();

                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_VymazVzor_02");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    this.CALLAZA_p_SboForm.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #endregion Master data method

        #region AliquotControl method

        #region CALLAZA_m_RefreshMatrixFZVZP

        /// <summary>
        /// CALLAZA_FZVZP - Method that changes the value in a form CALLAZA_FZVZP if it is open.
        /// </summary>
        private void CALLAZA_m_RefreshMatrixFZVZP()
        {
            SAPbouiCOM.Form oForm;
            try
            {
                // An empty global UID means the template list form is not open, so nothing is
                // refreshed.
                if (CALLAZA_GlobalVars.callaza_glo_FZVZP != "")
                {
                    oForm = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FZVZP);

                    // The matrix is cleared first, so rows of deleted templates don't remain, and
                    // is then refilled with the list form's own stored select.
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(oForm, "CALLAZA_MVZP");
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(oForm, "CALLAZA_MVZP", CALLAZA_GlobalVars.callaza_glo_sSelectFZVZP);
                    this.CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(oForm, "CALLAZA_MVZP");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #endregion AliquotControl method
    }
}
