/*
 * Shows the entries of one code table in an SAP Business One add-on form, choosing the table by
 * the code that the opening form supplies. The constructor reads that code from the parent form,
 * plus extra WHERE and UNION fragments when the parent is FDPOLCZ. It then loads an SQL template
 * from the XML source by an index chosen per code. When callaza_i_bEdit is false, the template
 * gets a validity condition and fills CALLAZA_MCIS, and a double-click writes the chosen row back
 * into the calling form. The code "OCK" sets edit mode, where CALLAZA_MOCK is refreshed from the
 * same query and clicks, double-clicks and buttons "5" and "6" track the selected row ID to open
 * CALLAZA_FDCIS or delete the record. The selected ID and the ADD/MODIFY flags stay on this
 * instance and are exposed through public properties to the forms it opens.
 */
using System;
using System.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.Form;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FZCIS : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region "Konstruktor | Destruktor"
        /// <summary>
        /// Every string field is reset before the parent lookup, so a parent type that no case
        /// matches leaves the code empty and no template is chosen. Order matters:
        /// callaza_i_clsAddOn must be set before CALLAZA_m_SettingFormSelects, because
        /// CALLAZA_p_Bussiness reaches the business object through it.
        /// CALLAZA_m_SettingParentObjects must also fill the code and fragments before the select
        /// is built from them.
        /// </summary>
        public CALLAZA_FZCIS(CALLAZA.INTRASTAT.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName = "CALLAZA_FZCIS";
            callaza_i_sErrMsg = string.Empty;

            // Stays empty until CALLAZA_m_LoadForm builds it in edit mode from this namespace
            // prefix, the add-on prefix and the table code; CALLAZA_m_DELETECiselnik deletes from
            // this table.
            callaza_i_sUserTableName = "";
            callaza_i_sNameSpace = "CALLAZA_";

            //nastavenie pre select
            callaza_i_sKodCiselnika = "";
            // Filled only by an FDPOLCZ parent; it is concatenated directly after the validity
            // condition, with no separator added by this code.
            callaza_i_sWhereCiselnika = "";
            // Replaces the "callaza_param(empty)" token; for any other parent it stays empty, so
            // the token is simply removed.
            callaza_i_sUnionCiselnika = "";

            //pre modifikacie
            callaza_i_sMtxUID = "";
            // ID and code of the row last clicked in column Col0 of CALLAZA_MOCK; delete needs
            // both to be non-empty, modify needs only the ID.
            callaza_i_sIDCiselnik = "";
            callaza_i_sKODCiselnik = "";

            // Validity condition text built from the check date; it is only filled in read-only
            // mode.
            callaza_i_sPlatnostCiselnika = "";
            callaza_i_sSelectMatrix = "";
            
            //Init class members - objects
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            //set parent obnject and set matrix caption and actions by parent object
            CALLAZA_m_SettingParentObjects();

            //select pre matrix
            CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// Identifies the opening form by its runtime type name and keeps a typed reference to it
        /// for the later date lookup. The table code comes from that parent's
        /// CALLAZA_p_KodCiselnika. A null parent leaves every field as the constructor set it.
        /// </summary>
        private void CALLAZA_m_SettingParentObjects()
        {
            if (this.CALLAZA_p_ParentObject != null)
            {
                // Matching is on the exact full type name, so a class derived from one of these
                // forms would match no case.
                switch (this.CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.INTRASTAT.CALLAZA_SAPMENU":
                        //set parent object 
                        this.callaza_i_clsSAPMENU = (CALLAZA.INTRASTAT.CALLAZA_SAPMENU)this.CALLAZA_p_ParentObject;
                        callaza_i_sKodCiselnika = callaza_i_clsSAPMENU.CALLAZA_p_KodCiselnika;
                        break;

                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU":
                        //set parent object 
                        this.callaza_i_clsFDPOLU = (CALLAZA.INTRASTAT.CALLAZA_FDPOLU)this.CALLAZA_p_ParentObject;
                        callaza_i_sKodCiselnika = callaza_i_clsFDPOLU.CALLAZA_p_KodCiselnika;
                        break;

                    case "CALLAZA.INTRASTAT.CALLAZA_FDVZP":
                        //set parent object 
                        this.callaza_i_clsFDVZP = (CALLAZA.INTRASTAT.CALLAZA_FDVZP)this.CALLAZA_p_ParentObject;
                        callaza_i_sKodCiselnika = callaza_i_clsFDVZP.CALLAZA_p_KodCiselnika;
                        break;

                    // FDPOLCZ is the only parent that also supplies the WHERE and UNION fragments
                    // used in the token replacement.
                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ":
                        //set parent object 
                        this.callaza_i_clsFDPOLCZ = (CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ)this.CALLAZA_p_ParentObject;
                        callaza_i_sKodCiselnika = callaza_i_clsFDPOLCZ.CALLAZA_p_KodCiselnika;
                        callaza_i_sWhereCiselnika = callaza_i_clsFDPOLCZ.CALLAZA_p_WhereCiselnika;
                        callaza_i_sUnionCiselnika = callaza_i_clsFDPOLCZ.CALLAZA_p_UnionCiselnika;
                        break;
                }
            }
        }

        /// <summary>
        /// Picks the SQL template by an index into the XML source, keyed on the table code; an
        /// unmatched code leaves callaza_i_sSelectMatrix empty. In read-only mode the tokens in the
        /// template are then replaced with the validity condition and the parent's fragments.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            //zostavenie selectu
            switch (callaza_i_sKodCiselnika)
            {
                case "IOMJ":
                    // CZ jednotka ma iny select ako SR
                    if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                    {
                        // Under the "CZ" setting IOMJ uses a different template index than under
                        // any other value.
                        callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);
                    }
                    else
                    {
                        callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
                    }
                    break;
                case "IODP":
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
                    break;
                case "IODD":
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
                    break;
                case "IODO":
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
                    break;
                case "IORG":
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
                    break;
                case "IOVH":
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
                    break;
                case "IOTD":
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
                    break;
                case "IOSZ":
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
                    break;
                case "OCK":
                    // OCK is the only code that sets edit mode here, and it must happen before the
                    // check below. Because that check is then skipped, the OCK template gets no
                    // validity condition and no token replacement.
                    callaza_i_bEdit = true;
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 21);
                    break;
                case "IOST":
                    callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);
                    break;
            }

            if (!callaza_i_bEdit)
            {
                //kontrola platnosti ciselnika
                string callaza_l_sDatumKontroly = "";
                // Which date the code tables must be valid on depends on the opening form. The
                // menu and FDVZP pass the fixed placeholder "00000000". FDPOLU and FDPOLCZ pass
                // the date from their own CALLAZA_EDATF field, converted from the SAP format to
                // the SQL format.
                switch (this.CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.INTRASTAT.CALLAZA_SAPMENU":
                        //zistit aktualny datum
                        callaza_l_sDatumKontroly = "00000000";
                        break;

                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU":
                        //zistit datum z formulara FDPOLU
                        callaza_l_sDatumKontroly = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDPOLU.CALLAZA_p_SboForm, "CALLAZA_EDATF").ToString(), false, CALLAZA_p_SboCompany);
                        break;

                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ":
                        //zistit datum z formulara FDPOLCZ
                        callaza_l_sDatumKontroly = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDPOLCZ.CALLAZA_p_SboForm, "CALLAZA_EDATF").ToString(), false, CALLAZA_p_SboCompany);
                        break;

                    case "CALLAZA.INTRASTAT.CALLAZA_FDVZP":
                        callaza_l_sDatumKontroly = "00000000";
                        break;
                }

                //zostavenie informacie o platnosti ciselnika
                callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(callaza_l_sDatumKontroly);

                //select pre nacitavanie ciselnika
                callaza_i_sSelectMatrix = callaza_i_sSelectMatrix.Replace("callaza_parameter", callaza_i_sPlatnostCiselnika + callaza_i_sWhereCiselnika);
                // String.Replace changes every occurrence and leaves the text unchanged when a
                // token is absent. Example: with condition C and FDPOLCZ fragment W, each
                // "callaza_parameter" becomes C immediately followed by W. "callaza_param(empty)"
                // becomes the UNION text, or vanishes when that is empty.
                callaza_i_sSelectMatrix = callaza_i_sSelectMatrix.Replace("callaza_param(empty)", callaza_i_sUnionCiselnika);
            }
        }
        #endregion

        #region "Gettery | Settery"
        //------------------------------------------------------------------
        // METODA: 		CALLAZA_p_AddOn.get
        // POPIS: 		Poskytuje casovo limitovany pristup k danej premennej 
        //              v tomto pripade callaza_i_clsAddOn
        //------------------------------------------------------------------
        public CALLAZA.INTRASTAT.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            // Backed by the field set in the constructor; every CALLAZA_p_Bussiness access depends
            // on it being set.
            get { return callaza_i_clsAddOn; }
        }

        //------------------------------------------------------------------
        // METODA: 		CALLAZA_p_Bussiness.get
        // POPIS: 		Pristup k vnorenej triede CALLAZA_Bussiness, ktora sa nachadza
        //              v triede CALLAZA_Addon.
        //------------------------------------------------------------------
        public CALLAZA.INTRASTAT.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Not cached: each access goes through the add-on object, so all forms of the same
            // add-on share this business object.
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        //------------------------------------------------------------------
        // METODA: 		CALLAZA_p_KodCiselnika.get
        // POPIS: 		Poskytuje casovo limitovany pristup k danej premennej 
        //              v tomto pripade nastaveny KOD ciselnika
        //------------------------------------------------------------------
        public string CALLAZA_p_KodCiselnika
        {
            // Read-only from outside; the code is fixed once in the constructor from the parent
            // form.
            get { return callaza_i_sKodCiselnika; }
        }

        //------------------------------------------------------------------
        // METODA: 		CALLAZA_p_IDCiselnik.set - CALLAZA_p_IDCiselnik.get
        // POPIS: 		nastavenie ID ciselnika, ktory v tomot pripade predstavuje 
        //              odkaz na zaznam v tabulke v databaze 
        //------------------------------------------------------------------
        public string CALLAZA_p_IDCiselnik
        {
            // Written by the click handlers and cleared after each delete attempt; setting it from
            // outside changes which row modify and delete act on.
            set { callaza_i_sIDCiselnik = value; }
            get { return callaza_i_sIDCiselnik; }
        }

        //------------------------------------------------------------------
        // METODA: 		CALLAZA_p_PressedADD.set - CALLAZA_p_PressedADD.get
        // POPIS: 		nastavenie aktivity zaznamu, mame povolene pridavat
        //------------------------------------------------------------------
        public bool CALLAZA_p_PressedADD
        {
            // The add button and CALLAZA_m_MODIFYCiselnik set this flag and
            // CALLAZA_p_PressedMODIFY as an opposite pair before CALLAZA_FDCIS is created with
            // this form as its parent.
            set { callaza_i_bPressed_ADD = value; }
            get { return callaza_i_bPressed_ADD; }
        }

        //------------------------------------------------------------------
        // METODA: 		CALLAZA_p_PressedMODIFY.set - CALLAZA_p_PressedMODIFY.get
        // POPIS: 		nastavenie aktivity zaznamu, mame povolene upravovat
        //------------------------------------------------------------------
        public bool CALLAZA_p_PressedMODIFY
        {
            set { callaza_i_bPressed_MODIFY = value; }
            get { return callaza_i_bPressed_MODIFY; }
        }
        #endregion

        #region "Udalosti SBO"
        //*****************************************************************
        //  STANDARDNE TYPY UDALOSTI NA FORME
        //*****************************************************************
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Matrix data is loaded before the base load handler runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }


        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {                
                CALLAZA.Base.Form.CALLAZA_Matrix callaza_l_clsMatrix;

                // Only clicks on Col0 of a data row (Row above 0) of CALLAZA_MOCK record the
                // selection. The ID is taken from Col1 and the code from Col2, so a later delete
                // has both values.
                if (pVal.ItemUID == "CALLAZA_MOCK" && pVal.Row > 0 && pVal.ColUID == "Col0")
                {
                    callaza_l_clsMatrix = CALLAZA_p_Matrixes[pVal.ItemUID];
                    callaza_i_sIDCiselnik = callaza_l_clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row);
                    callaza_i_sKODCiselnik = callaza_l_clsMatrix.CALLAZA_m_GetCellValue("Col2", pVal.Row);
                }
            }
            catch
            {
            }

            // Any exception while reading the cells is swallowed by the empty catch above, so this
            // base call still runs and assigns BubbleEvent.
            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// In read-only mode a double-click returns the row to the calling form only when
        /// CALLAZA_p_ModalParent is set. IODO and IOSZ split the value themselves; the other codes
        /// hand data source S_Col1 to CALLAZA_m_SetDetailFromMatrixRow. In edit mode a double-click
        /// on Col0 of CALLAZA_MOCK opens that row for modification.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.Row > 0)
            {
                if (!callaza_i_bEdit)
                {
                    if (CALLAZA_p_ModalParent != null)
                    {
                        switch (callaza_i_sKodCiselnika)
                        {
                            case "IODO":
                            case "IOSZ":
                                CALLAZA_m_DetailRiadkaFZCIS(ref pVal);
                                break;

                            default:
                                CALLAZA_p_Bussiness.CALLAZA_m_SetDetailFromMatrixRow(CALLAZA_p_SboForm, pVal.ItemUID, "S_Col1", pVal.Row);
                                break;
                        }
                    }
                }
                else
                {
                    if (pVal.ItemUID == "CALLAZA_MOCK" && pVal.ColUID == "Col0")
                    {
                        //FDCIS
                        CALLAZA.Base.Form.CALLAZA_Matrix callaza_l_clsMatrix = CALLAZA_p_Matrixes[pVal.ItemUID];
                        // Clears the highlight first; the ID from Col1 of the double-clicked row
                        // overwrites any earlier single-click selection, but the stored code is
                        // left as it was.
                        callaza_l_clsMatrix.CALLAZA_p_SboMatrix.ClearSelections();

                        callaza_i_sIDCiselnik = callaza_l_clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row);
                        CALLAZA_m_MODIFYCiselnik();

                    }
                }
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// Buttons are matched by item UID: "6" marks an add and opens CALLAZA_FDCIS with this form
        /// as parent, and "5" deletes the selected row. Exceptions are swallowed so the base
        /// handler is still reached.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "6":
                        //pridanie riadku - novy zaznam v tabulke v databaze                       
                        //FDCIS
                        callaza_i_bPressed_ADD = true;
                        callaza_i_bPressed_MODIFY = false;
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDCIS", this);
                        break;

                    case "5":
                        CALLAZA_m_DELETECiselnik();
                        break;
                }
            }
            catch
            {
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            //formular FZCIS otvoreny v mode kurzovy listok
            if (callaza_i_sKodCiselnika == "OCK")
            {
                // In OCK mode closing the form resets CALLAZA_p_PressedRates on the business
                // object shared through the add-on.
                CALLAZA_p_Bussiness.CALLAZA_p_PressedRates = false;                
            }
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion         

        #region "Lokalne metody"
        //------------------------------------------------------------------------------
        // METODA: 		CALLAZA_m_LoadForm
        // POPIS: 		Loadne datapre form FZCIS (zoznam ciselnikov)
        //------------------------------------------------------------------------------
        private void CALLAZA_m_LoadForm()
        {
            // Sets the header text CALLAZA_ENAZ to a localized text chosen by table code, then
            // fills the matrix that matches the mode. Any exception is rethrown after the finally
            // block unfreezes the form and releases the data table.
            System.Data.DataTable callaza_l_dtDataTable = null;
            bool callaza_l_bFreeze = false;

            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                //naplnenie hlavicky numericneho ciselnika
                switch (callaza_i_sKodCiselnika)
                {
                    case "IOMJ":
                        CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                        break;

                    case "IODP":
                        CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_02");
                        break;

                    case "IODD":
                        CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_03");
                        break;

                    case "IODO":
                        CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_04");
                        break;

                    case "IORG":
                        CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_05");
                        break;

                    case "IOVH":
                        CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_06");
                        break;

                    case "IOTD":
                        CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_07");
                        break;

                    case "IOSZ":
                        CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_08");
                        break;

                    case "OCK":
                        CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_09");                        
                        // Only OCK switches the form to pane 1, which shows the items placed on
                        // that pane.
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;

                    case "IOST":
                        CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_10");
                        break;
                }
                
                // The read-only tables fill CALLAZA_MCIS directly. Editable mode targets the
                // matrix named "CALLAZA_M" + code, for example CALLAZA_MOCK for "OCK".
                if (!callaza_i_bEdit)
                {
                    //zamrazenie formulara
                    CALLAZA_p_SboForm.Freeze(true);
                    // The flag records that Freeze(true) ran, so the finally block unfreezes only
                    // a form it actually froze.
                    callaza_l_bFreeze = true;

                    // vyckeanie matrix a naplnenie contextu do matrixu
                    CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(CALLAZA_p_SboForm, "CALLAZA_MCIS");

                    // Runs the select built in the constructor, which in this mode already carries
                    // the validity condition and fragments.
                    callaza_l_dtDataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectMatrix);
                    CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm, "CALLAZA_MCIS", callaza_l_dtDataTable);

                    //nastavenie selection vlastnosti matrixu
                    CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(CALLAZA_p_SboForm, "CALLAZA_MCIS");

                    // Columns are resized after filling so they fit the loaded values.
                    CALLAZA_p_Matrixes["CALLAZA_MCIS"].CALLAZA_p_SboMatrix.AutoResizeColumns();
                }
                else
                {
                    //naplnit matrix oranierovane udaje
                    callaza_i_sUserTableName = callaza_i_sNameSpace + CALLAZA_p_AddOn.CALLAZA_p_AddOnPrefix + callaza_i_sKodCiselnika;

                    callaza_i_sMtxUID = "CALLAZA_M" + callaza_i_sKodCiselnika;

                    // The form's settings matrix is pointed at this matrix only when form settings
                    // are enabled; otherwise the assignment is skipped.
                    if (CALLAZA_p_SboForm.Settings.Enabled)
                    {
                        CALLAZA_p_SboForm.Settings.MatrixUID = callaza_i_sMtxUID;
                    }
                    // CALLAZA_m_Refresh looks the matrix up by callaza_i_sMtxUID, so that value
                    // must be set above before this call.
                    CALLAZA_m_Refresh();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (callaza_l_bFreeze)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                }
                // Called whether or not a table was loaded, so in edit mode, or when the query
                // fails, it receives null.
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_dtDataTable);
            }
        }

        //------------------------------------------------------------------------------
        // METODA: 		CALLAZA_m_DetailRiadkaFZCIS
        // POPIS: 		spracovanie detajlu FZCIS (zoznam ciselnikov)
        // PARAMETRE: 	SAPbouiCOM.ItemEvent - pVal
        // FORMULAR: 	CALLAZA_FZCIS
        //------------------------------------------------------------------------------
        private void CALLAZA_m_DetailRiadkaFZCIS(ref SAPbouiCOM.ItemEvent pVal)
        {
            // Copies the clicked row into the matrix's bound data sources with GetLineData, then
            // reads data source S_Col1 and writes parts of it into items of the form named in the
            // global source variables. This form closes afterwards. When those globals are empty,
            // nothing is written and the form stays open.
            int callaza_l_iRow = 0;
            string callaza_l_sKraj = "";
            string callaza_l_sDistrikt = "";

            try
            {
                // The add-on switches to US culture before the value is read, and this method does
                // not switch it back.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                callaza_l_iRow = pVal.Row;

                ((SAPbouiCOM.Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_MCIS").Specific).GetLineData(callaza_l_iRow);
                string callaza_l_sVal = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col1").ValueEx;

                if (callaza_i_sKodCiselnika == "IOSZ")
                {
                    //FDVZP                   
                    if (CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular != "" && CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem != "")
                    {                       
                        // For IOSZ only the two characters starting at position 9 are written, and
                        // only when the value is exactly 11 characters long; any other length
                        // writes an empty string. Example: "ABCDEFGHIJK" gives "JK".
                        if(callaza_l_sVal.Length == 11)
                        {
                            callaza_l_sDistrikt = callaza_l_sVal.Substring(9, 2);
                        }
                        else
                        {
                            callaza_l_sDistrikt = "";
                        }

                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem, callaza_l_sDistrikt);
                        // Closing here ends the selection once the value has been handed back.
                        CALLAZA_p_SboForm.Close();
                    }
                }
                else
                {
                    //ostatne okrem FDVZP
                    if (CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular != "" && CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem != "" && CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem1 != "")
                    {
                        // Other codes split the value: the first character goes to the first
                        // target item. The second target gets the second character only when the
                        // value is exactly two characters long, otherwise an empty string.
                        // Example: "15" gives "1" and "5", and "7" gives "7" and "".
                        callaza_l_sKraj = callaza_l_sVal.Substring(0, 1);
                        if (callaza_l_sVal.Length == 2)
                        {
                            callaza_l_sDistrikt = callaza_l_sVal.Substring(1, 1);
                        }

                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem, callaza_l_sKraj);
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem1, callaza_l_sDistrikt);
                        CALLAZA_p_SboForm.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //------------------------------------------------------------------------------
        // METODA: 		CALLAZA_m_MODIFYCiselnik
        // POPIS: 		modifikacia ciselnika
        //------------------------------------------------------------------------------
        private void CALLAZA_m_MODIFYCiselnik()
        {
            // Marks the action as a modify, then places the selected ID in the primary key item
            // before CALLAZA_FDCIS is created with this form as parent. The key is blanked first,
            // so with no selected ID no old key remains; a localized message is shown instead and
            // no form opens.
            callaza_i_bPressed_MODIFY = true;
            callaza_i_bPressed_ADD = false;

            CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = "";
            if (callaza_i_sIDCiselnik != "")
            {
                CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_i_sIDCiselnik;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDCIS", this);
            }
            else
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MODIFYCiselnik_01"); ;
                ((SAPbouiCOM.IApplication)CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
        }
        
        //------------------------------------------------------------------------------
        // METODA: 		CALLAZA_m_DELETECiselnik
        // POPIS: 		vymazanie hodnoty ciselnika
        //------------------------------------------------------------------------------
        private void CALLAZA_m_DELETECiselnik()
        {
            // Needs both the ID and the code of a row clicked in CALLAZA_MOCK. It asks for
            // confirmation with localized Yes/No captions and deletes from
            // callaza_i_sUserTableName by primary key only when the first button returns 1. A
            // failed delete shows the error text of the record result.
            CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = "";
            if (callaza_i_sIDCiselnik != "" && callaza_i_sKODCiselnik != "")
            {
                try
                {
                    CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_i_sIDCiselnik;
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DELETECiselnik_02");

                    //upozornenie pre uzivatela o vymazani
                    if (((SAPbouiCOM.IApplication)CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                    {
                        //ta Vymaz
                        CALLAZA.Base.Record.CALLAZA_RecordResult callaza_l_RecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);
                        if (callaza_l_RecordResult.CALLAZA_p_IsError)
                        {
                            ((SAPbouiCOM.IApplication)CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox(callaza_l_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DELETECiselnik_03");
                ((SAPbouiCOM.IApplication)CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }

            // Unless an exception was thrown, the matrix is refreshed and the selection cleared in
            // every case, including a declined prompt and the missing-selection message. The next
            // delete therefore needs a fresh click.
            CALLAZA_m_Refresh();

            //vyprazdnenie premennych pre DELETE
            callaza_i_sIDCiselnik = "";
            callaza_i_sKODCiselnik = "";
        }

        //------------------------------------------------------------------------------
        // METODA: 		CALLAZA_m_Refresh
        // POPIS: 		refreshne matrix
        //------------------------------------------------------------------------------
        public void CALLAZA_m_Refresh()
        {
            // Clears the edit-mode matrix, runs callaza_i_sSelectMatrix again and refills the
            // matrix from the result, with the form frozen during the update. Exceptions are
            // rethrown after the finally block has cleaned up.
            System.Data.DataTable callaza_l_dtDataTable = null;

            bool callaza_l_bFreeze = false;

            try
            {
                // The matrix is looked up by callaza_i_sMtxUID, which CALLAZA_m_LoadForm sets only
                // in edit mode. It is also public, so the detail form can call it after a save.
                CALLAZA.Base.Form.CALLAZA_Matrix callaza_l_clsMatrix = CALLAZA_p_Matrixes[callaza_i_sMtxUID];
                // Freezing happens after the matrix lookup and is flagged, so a failed lookup
                // leaves the form unfrozen and the finally block does not unfreeze it.
                CALLAZA_p_SboForm.Freeze(true);
                callaza_l_bFreeze = true;

                //vycistit matrix
                callaza_l_clsMatrix.CALLAZA_m_Clear();

                //naplnit matrix
                callaza_l_dtDataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectMatrix);
                CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm, callaza_i_sMtxUID, callaza_l_dtDataTable);

                //matrix - nastavenie auto size ci stlpcov
                callaza_l_clsMatrix.CALLAZA_p_SboMatrix.AutoResizeColumns();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (callaza_l_bFreeze)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                }

                // Released in every path; it is still null when the failure happened before the
                // query returned.
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_dtDataTable);
            }
        }
        #endregion
    }
}
