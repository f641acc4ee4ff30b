/*
 * Shows the rows of one list, selected by the code in callaza_i_sKodCiselnika, either for picking
 * a value into a parent form or, for "OCK", for editing a user table through a detail form. The
 * constructor reads the code from the parent object, plus where and union fragments for a
 * CALLAZA_FDPOLCZ parent. It then takes a numbered select from the SQL source file and fills its
 * placeholders. On load, CALLAZA_m_LoadForm fills the read-only matrix "CALLAZA_MCIS" once, or in
 * edit mode points the form at "CALLAZA_MOCK" and fills it through CALLAZA_m_Refresh. In pick mode
 * a double-click writes back to the form and item named in CALLAZA_GlobalVars; in edit mode a
 * click on Col0 records the row's ID and code for the modify and delete actions.
 */
using System;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
    public class CALLAZA_FZCIS : CALLAZA_Form
    {
        /// <summary>
        /// The add-on must be stored before the two setup calls, because CALLAZA_p_AddOn and
        /// CALLAZA_p_Bussiness read callaza_i_clsAddOn. The parent objects must be read before the
        /// selects, because the select is chosen by the code the parent supplies.
        /// </summary>
        public CALLAZA_FZCIS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            CALLAZA_m_SettingParentObjects();
            CALLAZA_m_SettingFormSelects();
        }

        #region CALLAZA_m_SettingParentObjects ... nastavenie zdrojovych objektov
        /// <summary>
        /// Chooses by the parent's full type name, so a parent of any other type, or no parent at
        /// all, leaves callaza_i_sKodCiselnika empty. With an empty code no case in
        /// CALLAZA_m_SettingFormSelects matches and callaza_i_sSelectMatrix stays "".
        /// </summary>
        private void CALLAZA_m_SettingParentObjects()
        {
            if ((CALLAZA_p_ParentObject != null))
            {
                //-----------------------------------------------------------------------------------------------
                string a_sParentObjectType = this.CALLAZA_p_ParentObject.GetType().FullName;
                //-----------------------------------------------------------------------------------------------
                switch (a_sParentObjectType)
                {
                    // Each branch keeps a typed reference to the parent, because
                    // CALLAZA_m_SettingFormSelects later reads the CALLAZA_FDPOLU or
                    // CALLAZA_FDPOLCZ form through it.
                    case "CALLAZA.INTRASTAT.CALLAZA_SAPMENU":
                        //-----------------------------------------------------------------------------------------------
                        callaza_i_clsSAPMENU = (CALLAZA_SAPMENU)this.CALLAZA_p_ParentObject;
                        callaza_i_sKodCiselnika = callaza_i_clsSAPMENU.CALLAZA_p_KodCiselnika;
                        //-----------------------------------------------------------------------------------------------
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU":
                        //-----------------------------------------------------------------------------------------------
                        callaza_i_clsFDPOLU = (CALLAZA_FDPOLU)this.CALLAZA_p_ParentObject;
                        callaza_i_sKodCiselnika = callaza_i_clsFDPOLU.CALLAZA_p_KodCiselnika;
                        //-----------------------------------------------------------------------------------------------
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDVZP":
                        //-----------------------------------------------------------------------------------------------
                        callaza_i_clsFDVZP = (CALLAZA_FDVZP)this.CALLAZA_p_ParentObject;
                        callaza_i_sKodCiselnika = callaza_i_clsFDVZP.CALLAZA_p_KodCiselnika;
                        //-----------------------------------------------------------------------------------------------
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ":
                        //-----------------------------------------------------------------------------------------------
                        callaza_i_clsFDPOLCZ = (CALLAZA_FDPOLCZ)this.CALLAZA_p_ParentObject;
                        // FDPOLCZ is the only parent that can narrow or extend the list. Its
                        // fragments are spliced into the query in CALLAZA_m_SettingFormSelects.
                        callaza_i_sKodCiselnika = callaza_i_clsFDPOLCZ.CALLAZA_p_KodCiselnika;
                        callaza_i_sWhereCiselnika = callaza_i_clsFDPOLCZ.CALLAZA_p_WhereCiselnika;
                        callaza_i_sUnionCiselnika = callaza_i_clsFDPOLCZ.CALLAZA_p_UnionCiselnika;
                        //-----------------------------------------------------------------------------------------------
                        break;
                }
                //-----------------------------------------------------------------------------------------------
            }
        }
        #endregion

        #region CALLAZA_m_SettingFormSelects ... nastavenie stringu pre SELECT matice
        /// <summary>
        /// Maps the code to a numbered select in the SQL source file. For every code except "OCK"
        /// it then replaces two placeholders in that text: "callaza_parameter" gets the validity
        /// condition followed by the where fragment, and "callaza_param(empty)" gets the union
        /// fragment. Both fragments are "" unless the parent is CALLAZA_FDPOLCZ, so for other
        /// parents the union placeholder is removed.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            switch (callaza_i_sKodCiselnika)
            {
                // "IOMJ" is the only code whose select depends on the add-on's CALLAZA_p_CLCReq:
                // "CZ" takes select 11, any other value takes select 1.
                case "IOMJ":
                    //--------------------------------------------------
                    if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                        callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 11);
                    else
                        callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
                    //--------------------------------------------------
                    break;
                case "IODP":
                    //--------------------------------------------------
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
                    //--------------------------------------------------
                    break;
                case "IODD":
                    //--------------------------------------------------
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
                    //--------------------------------------------------
                    break;
                case "IODO":
                    //--------------------------------------------------
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 4);
                    //--------------------------------------------------
                    break;
                case "IORG":
                    //--------------------------------------------------
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 5);
                    //--------------------------------------------------
                    break;
                case "IOVH":
                    //--------------------------------------------------
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 6);
                    //--------------------------------------------------
                    break;
                case "IOTD":
                    //--------------------------------------------------
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 7);
                    //--------------------------------------------------
                    break;
                case "IOSZ":
                    //--------------------------------------------------
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 8);
                    //--------------------------------------------------
                    break;
                // "OCK" is the only code that turns on edit mode. Setting callaza_i_bEdit here
                // skips the placeholder replacement below, and later makes CALLAZA_m_LoadForm and
                // the mouse handlers take their edit branches.
                case "OCK":
                    //--------------------------------------------------
                    callaza_i_bEdit = true;
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 21);
                    //--------------------------------------------------
                    break;
                case "IOST":
                    //--------------------------------------------------
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 9);
                    //--------------------------------------------------
                    break;
            }
            //-----------------------------------------------------------
            if (!callaza_i_bEdit)
            {
                // The date stays "" for a parent type not listed below, including a null parent,
                // and is passed in that form to CALLAZA_m_PodmienkaPlatnostiCiselnika.
                string l_sCurrentDate = "";
                //-----------------------------------------------------------
                switch (this.CALLAZA_p_ParentObject != null ? this.CALLAZA_p_ParentObject.GetType().FullName : "")
                {
                    // CALLAZA_SAPMENU and CALLAZA_FDVZP parents pass the fixed string "00000000"
                    // instead of a date read from a form.
                    case "CALLAZA.INTRASTAT.CALLAZA_SAPMENU":
                        //-----------------------------------------------------------
                        l_sCurrentDate = "00000000";
                        //-----------------------------------------------------------
                        break;
                    // Reads the item "CALLAZA_EDATF" from the parent's form and converts it from
                    // the SAP date format to the SQL format. The parent form must therefore still
                    // be open while this form is built.
                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU":
                        //-----------------------------------------------------------
                        l_sCurrentDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDPOLU.CALLAZA_p_SboForm, "CALLAZA_EDATF").ToString(), false, base.CALLAZA_p_SboCompany);
                        //-----------------------------------------------------------
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ":
                        //-----------------------------------------------------------
                        l_sCurrentDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDPOLCZ.CALLAZA_p_SboForm, "CALLAZA_EDATF").ToString(), false, base.CALLAZA_p_SboCompany);
                        //-----------------------------------------------------------
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDVZP":
                        //-----------------------------------------------------------
                        l_sCurrentDate = "00000000";
                        //-----------------------------------------------------------
                        break;
                }
                //-----------------------------------------------------------
                callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(l_sCurrentDate);
                // Example: for "IODP" opened from CALLAZA_FDPOLU, select 2 is loaded,
                // "callaza_parameter" becomes only the validity condition built from
                // CALLAZA_EDATF, and "callaza_param(empty)" is removed.
                callaza_i_sSelectMatrix = callaza_i_sSelectMatrix.Replace("callaza_parameter", callaza_i_sPlatnostCiselnika + callaza_i_sWhereCiselnika);
                callaza_i_sSelectMatrix = callaza_i_sSelectMatrix.Replace("callaza_param(empty)", callaza_i_sUnionCiselnika);
                //-----------------------------------------------------------
            }
        }
        #endregion

        #region premenne triedy

        /// <summary>
        /// Set once in the constructor. CALLAZA_p_AddOn and CALLAZA_p_Bussiness both go through it.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        
        /// <summary>
        /// Used as the form key when message and title texts are looked up through CALLAZA_Lang.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FZCIS";
        
        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// True only when the code is "OCK". It chooses between the pick-mode and edit-mode
        /// branches in loading and in the mouse handlers.
        /// </summary>
        private bool callaza_i_bEdit = false;
        
        /// <summary>
        /// Set in the add and modify paths, always opposite to callaza_i_bPressed_MODIFY, just
        /// before CALLAZA_FDCIS is created with this form as its parent. Both flags are exposed
        /// through public properties.
        /// </summary>
        private bool callaza_i_bPressed_ADD = false;

        private bool callaza_i_bPressed_MODIFY = false;

        /// <summary>
        /// Built in the edit branch of CALLAZA_m_LoadForm and used as the table name by
        /// CALLAZA_m_DELETECiselnik. It stays "" in pick mode.
        /// </summary>
        private string callaza_i_sUserTableName = "";
        
        private string callaza_i_sNameSpace = "CALLAZA_";

        private string callaza_i_sKodCiselnika = "";

        /// <summary>
        /// Filled only for a CALLAZA_FDPOLCZ parent. It is appended after the validity condition in
        /// place of "callaza_parameter".
        /// </summary>
        private string callaza_i_sWhereCiselnika = "";

        private string callaza_i_sUnionCiselnika = "";

        /// <summary>
        /// Set only in edit mode, as "CALLAZA_M" plus the code. CALLAZA_m_Refresh looks the matrix
        /// up by this UID.
        /// </summary>
        private string callaza_i_sMtxUID = "";

        /// <summary>
        /// Taken from Col1 of the clicked row. It becomes the primary key value for modify and
        /// delete and is cleared after every delete attempt.
        /// </summary>
        private string callaza_i_sIDCiselnik = "";

        /// <summary>
        /// Taken from Col2 by a single click only. Delete requires it together with the ID, so a
        /// double-click alone does not enable delete.
        /// </summary>
        private string callaza_i_sKODCiselnik = "";

        private string callaza_i_sPlatnostCiselnika = "";

        /// <summary>
        /// Holds the final query text after placeholder replacement. It is reused for every reload
        /// of the matrix.
        /// </summary>
        private string callaza_i_sSelectMatrix = "";

        private CALLAZA_SAPMENU callaza_i_clsSAPMENU;

        private CALLAZA_FDPOLU callaza_i_clsFDPOLU;

        private CALLAZA_FDVZP callaza_i_clsFDVZP;

        private CALLAZA_FDPOLCZ callaza_i_clsFDPOLCZ;

        #endregion

        #region properties

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get 
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Delegates to the add-on, so it is only usable once the constructor has stored
        /// callaza_i_clsAddOn.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        public string CALLAZA_p_KodCiselnika
        {
            get
            {
                return callaza_i_sKodCiselnika;
            }
        }

        public string CALLAZA_p_IDCiselnik
        {
            get
            {
                return callaza_i_sIDCiselnik;
            }
            set
            {
                callaza_i_sIDCiselnik = value;    
            }
        }

        public bool CALLAZA_p_PressedADD
        {
            get
            {
                return callaza_i_bPressed_ADD;
            }
            set
            {
                callaza_i_bPressed_ADD = value;
            }
        }

        public bool CALLAZA_p_PressedMODIFY
        {
            get
            {
                return callaza_i_bPressed_MODIFY;
            }
            set
            {
                callaza_i_bPressed_MODIFY = value;
            }
        }

        #endregion

        /// <summary>
        /// The matrix and title are filled before the base load handler runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Rows below 1 are skipped, so only data rows are read. Any exception from reading the
        /// cells is caught, which means the base handler is always reached.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                //-----------------------------------------------------------------
                string l_sItemUID = pVal.ItemUID;
                //-----------------------------------------------------------------
                if (l_sItemUID == "CALLAZA_MOCK" & pVal.Row > 0 & pVal.ColUID == "Col0")
                {
                    // Both values come from the same row, so a later delete uses an ID and code
                    // that belong together.
                    callaza_i_sIDCiselnik = this.CALLAZA_p_Matrixes[pVal.ItemUID].CALLAZA_m_GetCellValue("Col1", pVal.Row); //cislo ciselnika
                    callaza_i_sKODCiselnik = this.CALLAZA_p_Matrixes[pVal.ItemUID].CALLAZA_m_GetCellValue("Col2", pVal.Row); //kod ciselnika
                }
                //-----------------------------------------------------------------
            }
            catch { }
            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Pick mode acts only when the form has a modal parent to return a value to. Edit mode
        /// opens the detail form for the double-clicked row.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.Row > 0)
            {
                //-----------------------------------------------------------------
                string l_sItemUID;
                //-----------------------------------------------------------------
                if (!callaza_i_bEdit)
                {
                    //-----------------------------------------------------------------
                    if (this.CALLAZA_p_ModalParent != null)
                    {
                        //-----------------------------------------------------------------
                        l_sItemUID = callaza_i_sKodCiselnika;
                        //-----------------------------------------------------------------
                        switch (l_sItemUID)
                        {
                            // "IODO" and "IOSZ" need their value split into parts for separate
                            // target items, so they use CALLAZA_m_DetailRiadkaFZCIS. Every other
                            // code copies the row's S_Col1 value as a whole.
                            case "IODO":  //txt1  txt2
                            case "IOSZ":  //txt
                                CALLAZA_m_DetailRiadkaFZCIS(ref pVal);
                                break;
                            default:
                                CALLAZA_p_Bussiness.CALLAZA_m_SetDetailFromMatrixRow(base.CALLAZA_p_SboForm, pVal.ItemUID, "S_Col1", pVal.Row); //kod ciselnika
                                break;
                        }
                        //-----------------------------------------------------------------
                    }
                    //-----------------------------------------------------------------
                }
                else
                {
                    //-----------------------------------------------------------------
                    l_sItemUID = pVal.ItemUID;
                    //-----------------------------------------------------------------
                    if (l_sItemUID == "CALLAZA_MOCK" & pVal.ColUID == "Col0")
                    {
                        //-----------------------------------------------------------------
                        CALLAZA_Matrix l_clsMatrix = this.CALLAZA_p_Matrixes[pVal.ItemUID];
                        // Selections are cleared before the ID is read. Only the ID is refreshed
                        // here, so callaza_i_sKODCiselnik keeps the value from the last single
                        // click.
                        l_clsMatrix.CALLAZA_p_SboMatrix.ClearSelections();
                        //-----------------------------------------------------------------
                        callaza_i_sIDCiselnik = l_clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row); //cislo ciselnika
                        CALLAZA_m_MODIFYCiselnik();
                        //-----------------------------------------------------------------
                    }
                    //-----------------------------------------------------------------
                }
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Item "6" opens CALLAZA_FDCIS in add mode and item "5" deletes the selected record.
        /// Exceptions from either action are caught, so the base handler still runs.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                //------------------------------------------------
                switch (pVal.ItemUID)
                {
                    // The flags are set before CALLAZA_FDCIS is created, so they already hold the
                    // add state while that form is built with this form as parent.
                    case "6": //add
                        this.CALLAZA_p_PressedADD = true;
                        this.CALLAZA_p_PressedMODIFY = false;
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDCIS", this);
                        break;
                    case "5": //delete
                        CALLAZA_m_DELETECiselnik();
                        break;
                }
                //------------------------------------------------
            }
            catch
            {
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Only the "OCK" form changes CALLAZA_p_PressedRates. Closing any other list leaves that
        /// flag as it was.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (callaza_i_sKodCiselnika == "OCK")
            {
                CALLAZA_p_Bussiness.CALLAZA_p_PressedRates = false; //informacia pre formular ocky ze uzivatel zatvoril ciselnik kurzov
            }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #region procedures
        /// <summary>
        /// Turns off all six toolbar icons and sets the title from a language text keyed per code.
        /// It then loads either the read-only matrix or the edit-mode matrix.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            System.Data.DataTable l_odt_DataTable = null;
            // Tracks whether Freeze(true) actually ran, so the finally block unfreezes only a form
            // it froze. The edit branch does not freeze here, because CALLAZA_m_Refresh freezes on
            // its own.
            bool l_bFrozen = false;
            try
            {
                //-----------------------------------------------------------
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                //-----------------------------------------------------------
                switch (callaza_i_sKodCiselnika)
                {
                    // Each code has its own language key, "CALLAZA_m_LoadForm_01" to "_10". An
                    // unknown code leaves the title item unchanged.
                    case "IOMJ":
                        base.CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01"); //Ciselnik merne jednotky; CALLAZA_FZCIS;
                        break;
                    case "IODP":
                        base.CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_02"); //Ciselnik druhu povodu; CALLAZA_FZCIS;
                        break;
                    case "IODD":
                        base.CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_03"); //Ciselnik druhu dodavky; CALLAZA_FZCIS;
                        break;
                    case "IODO":
                        base.CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_04"); //Ciselnik dopravy; CALLAZA_FZCIS;
                        break;
                    case "IORG":
                        base.CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_05"); //Ciselnik kategorii uctovania; CALLAZA_FZCIS;
                        break;
                    case "IOVH":
                        base.CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_06"); //Ciselnik zeme povodu; CALLAZA_FZCIS;
                        break;
                    case "IOTD":
                        base.CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_07"); //Ciselnik druhu transakcie; CALLAZA_FZCIS;
                        break;
                    case "IOSZ":
                        base.CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_08"); //Ciselnik predmetu zmluvy; CALLAZA_FZCIS;
                        break;
                    case "OCK":
                        base.CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_09"); //Ciselnik euro kurzov; CALLAZA_FZCIS;
                        // Only the "OCK" list switches the form to pane 1.
                        base.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "IOST":
                        base.CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_10"); //Ciselnik kodu statov; CALLAZA_FZCIS;
                        break;
                }
                //-----------------------------------------------------------
                //defaultny load riadkovych ciselnikov
                if (!callaza_i_bEdit)
                {
                    //-----------------------------------------------------------
                    base.CALLAZA_p_SboForm.Freeze(true);
                    l_bFrozen = true;
                    //-----------------------------------------------------------
                    CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(base.CALLAZA_p_SboForm, "CALLAZA_MCIS");
                    //-----------------------------------------------------------
                    l_odt_DataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectMatrix);
                    //-----------------------------------------------------------
                    CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(base.CALLAZA_p_SboForm, "CALLAZA_MCIS", l_odt_DataTable);
                    //-----------------------------------------------------------
                    CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(base.CALLAZA_p_SboForm, "CALLAZA_MCIS");
                    // Columns are resized after the fill so their widths fit the loaded data.
                    base.CALLAZA_p_Matrixes["CALLAZA_MCIS"].CALLAZA_p_SboMatrix.AutoResizeColumns();
                    //-----------------------------------------------------------
                }
                //user table and matrix load
                else
                {
                    //-----------------------------------------------------------
                    callaza_i_sUserTableName = callaza_i_sNameSpace + CALLAZA_p_AddOn.CALLAZA_p_AddOnPrefix + callaza_i_sKodCiselnika;
                    // For "OCK" this gives "CALLAZA_MOCK", the matrix UID the click handlers test
                    // for.
                    callaza_i_sMtxUID = "CALLAZA_M" + callaza_i_sKodCiselnika;
                    //-----------------------------------------------------------
                    if (base.CALLAZA_p_SboForm.Settings.Enabled)
                        base.CALLAZA_p_SboForm.Settings.MatrixUID = callaza_i_sMtxUID;
                    //-----------------------------------------------------------
                    this.CALLAZA_m_Refresh();
                    //-----------------------------------------------------------
                }
                //-----------------------------------------------------------
            }
            catch (Exception e)
            { throw e; }
            finally
            {
                // Unfreezing and Update run even if loading failed, so a frozen form is not left
                // behind. The data table is then released whether or not it was filled.
                if (l_bFrozen)
                {
                    base.CALLAZA_p_SboForm.Freeze(false);
                    base.CALLAZA_p_SboForm.Update();
                }
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(l_odt_DataTable);
            }
        }

        /// <summary>
        /// Called on a double-click for "IODO" and "IOSZ". It reads the row's S_Col1 value, splits
        /// it, writes the parts to the items named in CALLAZA_GlobalVars, and closes this form. If
        /// those global names are empty, nothing is written and the form stays open.
        /// </summary>
        private void CALLAZA_m_DetailRiadkaFZCIS(ref ItemEvent pVal)
        {
            int l_iRow = 0;
            string l_sValue1 = "";
            string l_sValue2 = "";
            try
            {
                // Sets the add-on's culture to US before the value is read from the data source.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                //--------------------------------------------
                l_iRow = pVal.Row;
                //--------------------------------------------
                ((SAPbouiCOM.Matrix)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MCIS").Specific).GetLineData(l_iRow);
                //--------------------------------------------
                string l_Value = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col1").ValueEx;

                // For "IOSZ" only the last two characters of an 11-character value are returned.
                // Example: "12345678901" gives "01"; a value of any other length gives "".
                if (callaza_i_sKodCiselnika == "IOSZ")
                {
                    if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular != "" && CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem != "")
                    {
                        if (l_Value.Length == 11)
                        {
                            l_sValue2 = l_Value.Substring(9, 2);
                        }
                        else
                        {
                            l_sValue2 = "";
                        }

                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem, l_sValue2);
                        this.CALLAZA_p_SboForm.Close();
                    }
                }
                else
                {
                    // The other path needs three target names because it writes two items. The
                    // value must have at least one character, because Substring(0, 1) is taken
                    // unconditionally.
                    if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular != "" && CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem != "" && CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem1 != "")
                    {
                        l_sValue1 = l_Value.Substring(0, 1);

                        // Example: "3A" gives "3" and "A"; "3" gives "3" and "". Characters past
                        // the second are ignored.
                        if (l_Value.Length == 2)
                        {
                            l_sValue2 = l_Value.Substring(1, 1);
                        }

                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem, l_sValue1);
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem1, l_sValue2);
                        this.CALLAZA_p_SboForm.Close();
                    }
                }
                //--------------------------------------------
            }
            catch (Exception e)
            { throw e; }
        }

        /// <summary>
        /// Clears the primary key item first, so an empty selection cannot leave a previous key
        /// behind. With a selected ID it opens CALLAZA_FDCIS in modify state; otherwise it shows
        /// the language message.
        /// </summary>
        private void CALLAZA_m_MODIFYCiselnik()
        {

            callaza_i_bPressed_MODIFY = true;
            callaza_i_bPressed_ADD = false;

            base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = "";

            if (callaza_i_sIDCiselnik != "")
            {
                base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_i_sIDCiselnik;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDCIS", this);
            }
            else
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MODIFYCiselnik_01");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
        }
         
        /// <summary>
        /// Needs both the ID and the code, which a single click on Col0 sets together. After a
        /// confirmed delete, a declined prompt or a missing selection, it always reloads the matrix
        /// and clears both values, so the next delete needs a new click.
        /// </summary>
        private void CALLAZA_m_DELETECiselnik()
        {
            base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = "";

            if (callaza_i_sIDCiselnik != "" && callaza_i_sKODCiselnik != "")
            {
                try
                {
                    base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_i_sIDCiselnik;

                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DELETECiselnik_02"); //Ano/Nie
                    // With two buttons, a return value of 1 means the first button, the Yes text,
                    // was chosen. Any other answer skips the delete.
                    if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                    {
                        // Deletes from the user table built in CALLAZA_m_LoadForm, by primary key.
                        // A failure is reported from the record result rather than as an
                        // exception.
                        CALLAZA.Base.Record.CALLAZA_RecordResult l_res = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);
                        if (l_res.CALLAZA_p_IsError)
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(l_res.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        }
                    }
                }
                catch (Exception e)
                { throw e; }
            }
            else
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DELETECiselnik_03"); //Zlyhala kontrola.\r\nMusíte vybrať záznam!
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }

            this.CALLAZA_m_Refresh();

            callaza_i_sIDCiselnik = "";
            callaza_i_sKODCiselnik = "";
        }

        /// <summary>
        /// Reloads the editable matrix from the stored query. It uses the matrix UID set in
        /// CALLAZA_m_LoadForm, so it is only valid after the form has loaded in edit mode.
        /// </summary>
        public void CALLAZA_m_Refresh()
        {
            // Called by CALLAZA_m_LoadForm in edit mode and after every delete. It clears the
            // matrix, reruns the stored query and fills the matrix again.
            System.Data.DataTable l_odt_DataTable = null;
            bool l_bFrozen = false;
            try
            {
                //-----------------------------------------------------------
                CALLAZA_Matrix l_clsMatrix = base.CALLAZA_p_Matrixes[callaza_i_sMtxUID];
                //-----------------------------------------------------------
                base.CALLAZA_p_SboForm.Freeze(true);
                // Set right after Freeze(true). If the matrix lookup above fails, the finally
                // block does not unfreeze a form that was never frozen.
                l_bFrozen = true;
                //-----------------------------------------------------------
                l_clsMatrix.CALLAZA_m_Clear();
                //-----------------------------------------------------------
                l_odt_DataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectMatrix);
                // Fills by UID through the business object, while the clear and resize go through
                // the wrapper from CALLAZA_p_Matrixes; both refer to the same matrix.
                CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(base.CALLAZA_p_SboForm, callaza_i_sMtxUID, l_odt_DataTable);
                //-----------------------------------------------------------
                l_clsMatrix.CALLAZA_p_SboMatrix.AutoResizeColumns();
            }
            catch (Exception e)
            { throw e; }
            finally
            {
                if (l_bFrozen)
                {
                    base.CALLAZA_p_SboForm.Freeze(false);
                    base.CALLAZA_p_SboForm.Update();
                }
                // The data table is released in every case, including when the query or the fill
                // fails.
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(l_odt_DataTable);
            }
        }
        #endregion

    }
}
