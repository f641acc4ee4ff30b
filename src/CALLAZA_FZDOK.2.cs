/*
 * Shows, as a subform of a declaration form of type CALLAZA_FDHLU or CALLAZA_FDHLCZ, a matrix of
 * documents (CALLAZA_MDOK) and a matrix of their lines (CALLAZA_MPOL), and imports the selected
 * lines into the parent's declaration. The constructor keeps the parent reference, takes the
 * branch and the three ICDPH lists from it, and loads the SQL templates. The load event then reads
 * the declaration ID, flow, month and year from the parent and fills the document type combo.
 * Picking a type loads documents from the DokladyPolozky procedure with flag D, and selecting
 * documents loads lines with flag P, filtered in memory to those documents. Importing checks
 * exchange rates where required, calls ImportPolozkyDokladu once per selected line, then closes
 * the subform and refreshes the parent's grid and header totals, and closing the form unblocks the
 * declaration.
 */
namespace CALLAZA.INTRASTAT
{
    using System;
    using System.Collections;
    using System.Data;
    using SAPbouiCOM;
    using CALLAZA.Base.Form;
    using CALLAZA.Base.StoredProcs;
    using CALLAZA.Base;
    using CALLAZA.Base.AddOn;
    using DataTable = System.Data.DataTable;

    /// <summary>
    /// Subformular zoznamu dokladov.
    /// </summary>
    public partial class CALLAZA_FZDOK : CALLAZA_Form
    {
        //************************************************************************************************
        //
        //  FORM FIELDS
        //
        //************************************************************************************************
        #region Form_Fields


        #endregion

        //************************************************************************************************
        //
        //  CONSTRUCTOR
        //
        //************************************************************************************************
        #region Constructor

        /// <summary>
        /// Inicializacia objektu CALLAZA_FZDOK.
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Trieda doplnku.</param>
        /// <param name="callaza_a_sFormName">Nazov formy.</param>
        /// <param name="callaza_a_ParentObject">Objekt, z ktoreho je spustana forma.</param>
        public CALLAZA_FZDOK(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The base constructor has already run, so these assignments override whatever it set.
            // Every string state field starts empty, and the three lists start empty, so a parent
            // of an unknown type still leaves usable values.
            this.callaza_i_sFormName = "CALLAZA_FZDOK";
            this.callaza_i_sErrMsg = String.Empty;
            // Holds the starting positions and the width margin recorded by the first resize
            // event. Later resize events read them back by key.
            this.callaza_i_htResize = new System.Collections.Hashtable();
            // The declaration ID, flow, month and year stay empty until CALLAZA_m_LoadForm copies
            // them from the parent form. CALLAZA_m_ExecuteSP_DokladyPolozky and the import read
            // them only after that.
            this.callaza_i_sIDHla = "";
            this.callaza_i_sTok = "";
            this.callaza_i_sMesiac = "";
            this.callaza_i_sRok = "";
            // Branch value, passed as the eighth argument of the DokladyPolozky procedure. It
            // stays empty unless the parent is one of the two recognised declaration forms.
            this._sPob = "";
            this._alPlatneICDPH = new ArrayList();
            this._alNEPlatneICDPH = new ArrayList();
            this._alNEOvereneICDPH = new ArrayList();
            this.callaza_i_sSelectNAS = "";
            this.callaza_i_sSelectPolozky = "";
            this.callaza_i_sSelectHlav = "";
            this.callaza_i_sSelectPocetIOCK = "";
            this.callaza_i_sSelectVV_ISDO = "";

            //inicializacia formy
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            #region base.CALLAZA_p_ParentObject
            // With no parent object, both parent references stay null. The branch and the lists
            // then keep the empty values set above.
            if (base.CALLAZA_p_ParentObject != null)
            {
                // The parent is matched by its full type name, not by a type test. A parent of any
                // other type sets neither reference, and every later branch that chooses between
                // the two parents falls through to the CALLAZA_FDHLCZ reference.
                switch (base.CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLU":
                        this.callaza_i_clsFDHLU = (CALLAZA_FDHLU)base.CALLAZA_p_ParentObject;
                        this._sPob = this.callaza_i_clsFDHLU.CALLAZA_p_Pob;
                        // These three lists are the ones later handed by ref to m_RefreshGrid in
                        // CALLAZA_m_RefreshMatrix. That call can update them for this form.
                        this._alPlatneICDPH = this.callaza_i_clsFDHLU.p_PlatneICDPH;
                        this._alNEPlatneICDPH = this.callaza_i_clsFDHLU.p_NEPlatneICDPH;
                        this._alNEOvereneICDPH = this.callaza_i_clsFDHLU.p_NEOvereneICDPH;
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLCZ":
                        // Same steps as the CALLAZA_FDHLU case. Exactly one of the two parent
                        // references is set, and most methods below branch on whether
                        // callaza_i_clsFDHLU is null.
                        this.callaza_i_clsFDHLCZ = (CALLAZA_FDHLCZ)base.CALLAZA_p_ParentObject;
                        this._sPob = this.callaza_i_clsFDHLCZ.CALLAZA_p_Pob;
                        this._alPlatneICDPH = this.callaza_i_clsFDHLCZ.p_PlatneICDPH;
                        this._alNEPlatneICDPH = this.callaza_i_clsFDHLCZ.p_NEPlatneICDPH;
                        this._alNEOvereneICDPH = this.callaza_i_clsFDHLCZ.p_NEOvereneICDPH;
                        break;
                    default:
                        break;
                }
            }
            #endregion

            #region Prepare SQLs
            // Templates are picked by numeric index from XML files. Index 9 comes from the shared
            // CALLAZA_Bussiness file, the rest from this form's own file. Each template holds
            // callaza_parameter placeholders that are filled by string replacement just before
            // use.
            this.callaza_i_sSelectNAS = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
            // The path is built as directory plus "CALLAZA_Bussiness" plus extension.
            // CALLAZA_m_RefreshMatrix fills this template with the declaration ID and the local
            // currency.
            this.callaza_i_sSelectPolozky = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_Bussiness" + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 9);
            this.callaza_i_sSelectHlav = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
            // This template is filled with a currency and a value from column Col8 of
            // CALLAZA_MPOL. A result of "0" blocks the import in CALLAZA_m_ImportPoloziekDokladov.
            this.callaza_i_sSelectPocetIOCK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 4);
            // Filled with the flow in CALLAZA_m_LoadForm to produce the valid values of the
            // CALLAZA_CTYP combo.
            this.callaza_i_sSelectVV_ISDO = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 91);
            #endregion
        }
        #endregion

        //************************************************************************************************
        //
        //  PROPERTIES
        //
        //************************************************************************************************
        #region Properties

        /// <summary>
        /// Add-on class.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                // Returns the add-on passed to the constructor, so it is null only if the
                // constructor received null.
                return this.callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Instancia tohto addonu pre pracu s databazou.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // Reads through the add-on on each access, so it follows whatever business object
                // the add-on holds at that moment.
                return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }
        #endregion

        //************************************************************************************************
        //
        //  OVERRIDDEN FORM EVENTS
        //
        //************************************************************************************************
        #region Overridden_Form_Events

        /// <summary>
        /// Obsluha udalosti na nacitanie formularu.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            //migrate default variables
            this.CALLAZA_m_LoadForm();

            //call base form load event
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Podla velkosti formu nastavi rozmery stlpcov v maticiach.
        /// </summary>
        /// <param name="pVal">Parameter udalosti.</param>
        /// <param name="BubbleEvent">Ci se spusti obsluzny kod dalej od eventu.</param>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            // Everything up to the matrix column resizing sits in one try block with an empty
            // catch. If an item is missing, the layout stays partly applied and the base handler
            // still runs.
            try
            {
                // The first resize only records each control's starting position, plus the width
                // margin of CALLAZA_MDOK. Later resizes put those positions back and stretch
                // CALLAZA_MDOK so its margin stays the same. Example: with client width 800 and
                // width 700, the margin is 100, so at client width 1000 the width becomes 900.
                if (this.callaza_i_bResize)
                {
                    // These positions are restored because the base handler may have moved the
                    // items. Only CALLAZA_MDOK gets a height and a width.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDOK").Top = (Int32)this.callaza_i_htResize["CALLAZA_LDOK_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDOK").Left = (Int32)this.callaza_i_htResize["CALLAZA_LDOK_L"];

                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Top = (Int32)this.callaza_i_htResize["CALLAZA_MDOK_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Left = (Int32)this.callaza_i_htResize["CALLAZA_MDOK_L"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Height = (Int32)this.callaza_i_htResize["CALLAZA_MDOK_H"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Width = this.CALLAZA_p_SboForm.ClientWidth
                            - (Int32)this.callaza_i_htResize["CALLAZA_MDOK_W"];

                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MPOL").Top = (Int32)this.callaza_i_htResize["CALLAZA_MPOL_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MPOL").Left = (Int32)this.callaza_i_htResize["CALLAZA_MPOL_L"];
                }
                else
                {
                    // Hashtable.Add is used, so each key may be stored only once. That is why this
                    // branch runs only while callaza_i_bResize is false.
                    this.callaza_i_htResize.Add("CALLAZA_LDOK_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDOK").Top);
                    this.callaza_i_htResize.Add("CALLAZA_LDOK_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDOK").Left);

                    this.callaza_i_htResize.Add("CALLAZA_MDOK_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Top);
                    this.callaza_i_htResize.Add("CALLAZA_MDOK_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Left);
                    this.callaza_i_htResize.Add("CALLAZA_MDOK_H", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Height);
                    this.callaza_i_htResize.Add("CALLAZA_MDOK_W", this.CALLAZA_p_SboForm.ClientWidth - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Width);

                    this.callaza_i_htResize.Add("CALLAZA_MPOL_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MPOL").Top);
                    this.callaza_i_htResize.Add("CALLAZA_MPOL_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MPOL").Left);

                    // Set only after all eight values have been stored, so the restore branch
                    // never reads a missing key after a successful first pass.
                    this.callaza_i_bResize = true;
                }

                // Runs on every resize, including the first one, so the columns always fit the
                // current matrix widths.
                this.CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_p_SboMatrix.AutoResizeColumns();
                this.CALLAZA_p_Matrixes["CALLAZA_MPOL"].CALLAZA_p_SboMatrix.AutoResizeColumns();
            }
            catch
            {
                // do nothing
            }

            // Kept outside the try block because BubbleEvent is an out parameter assigned only by
            // this base call. The compiler needs it assigned on every path, including after a
            // swallowed exception.
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Pri uspesnom nastaveni focusu v matici, doplni hodnotu MatrixUID v settings pre prekreslovanie once po kontajnery.
        /// </summary>
        /// <param name="pVal">Parameter udalosti.</param>
        /// <param name="BubbleEvent">Ci se spusti obsluzny kod dalej od eventu.</param>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_MDOK":
                    case "CALLAZA_MPOL":
                        // Only a click on row 0, the title row, changes Settings.MatrixUID. Clicks
                        // on data rows leave the setting as it was.
                        if (pVal.Row == 0)
                        {
                            // Whichever of the two matrices had its title clicked last becomes the
                            // matrix the form settings apply to.
                            this.CALLAZA_p_SboForm.Settings.MatrixUID = pVal.ItemUID;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                // do nothing
            }
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        ///Treba reagovat aj na ffEvent.pVal.MatrixUID kvoli 2-klik na riadok, co je Matrix ktory direktne posiela PressedEvent.
        /// </summary>
        /// <param name="pVal">Parameter udalosti.</param>
        /// <param name="BubbleEvent">Ci se spusti obsluzny kod dalej od eventu.</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    // Vsetko nastavit
                    case "5":
                        // Selects every document row and then reloads the lines for all of them,
                        // so CALLAZA_MPOL matches the new selection.
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SelectMatrixRowsAll(this.CALLAZA_p_SboForm, "CALLAZA_MDOK");
                        this.CALLAZA_m_MigrateData();
                        break;
                    case "6":
                        // Selects every line row only. No data is reloaded, so this selection is
                        // what item "3" then imports.
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SelectMatrixRowsAll(this.CALLAZA_p_SboForm, "CALLAZA_MPOL");
                        break;
                    case "CALLAZA_MDOK":
                        // A press on the document matrix changes its selection, so the lines are
                        // rebuilt for the rows now selected.
                        this.CALLAZA_m_MigrateData();
                        break;
                    case "3":
                        #region Check Demo
                        // testovanie obmedzeni v demoverzii
                        if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out callaza_i_sErrMsg))
                        {
                            //everything is all right, proceed with your code here
                            this.CALLAZA_m_ImportPoloziekDokladov();
                        }
                        else
                        {
                            //in case Demo Control detected problems, it will pass error message in third parameter, display the message
                            this.CALLAZA_m_ModeOk();
                            // CALLAZA_m_CheckDemo returns its reason through the out argument into
                            // callaza_i_sErrMsg. The form is set to OK mode before the reason is
                            // shown, and no line is imported.
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                        #endregion
                        break;
                }
            }
            catch
            {
                // do nothing
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Obsluha udalosti na comboboxy.
        /// </summary>
        /// <param name="pVal">Parameter udalosti.</param>
        /// <param name="BubbleEvent">Ci se spusti obsluzny kod dalej od eventu.</param>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            // Declared outside the try block so the finally block can hand it to
            // CALLAZA_m_ReleaseDataTable on every path.
            DataTable dt_result = null;
            Boolean bFreeze = false;

            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_CTYP":
                        // Freezing stops the form from redrawing while both matrices are refilled.
                        // bFreeze records that it happened, so the finally block unfreezes only a
                        // form this handler froze.
                        this.CALLAZA_p_SboForm.Freeze(true);
                        bFreeze = true;
                        // Flag "D" asks the procedure for documents of the chosen type, within the
                        // flow, month and year read from the parent.
                        dt_result = this.CALLAZA_m_ExecuteSP_DokladyPolozky("D", this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CTYP").ToString(),
                            this.callaza_i_sTok, this.callaza_i_sMesiac, this.callaza_i_sRok);
                        this.CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(this.CALLAZA_p_SboForm, "CALLAZA_MDOK", dt_result);
                        // The line matrix is cleared because its rows belonged to documents of the
                        // previous type.
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(this.CALLAZA_p_SboForm, "CALLAZA_MPOL");
                        break;
                    default:
                        break;
                }
            }
            catch {
                // do nothing
            }
            finally
            {
                if (bFreeze) {
                    // Update follows the unfreeze so the refilled matrices are redrawn even if an
                    // exception was swallowed midway.
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboForm.Update();
                }
                this.CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dt_result);
            }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Odblokovanie nadradeneho hlasenia pri zavreti formy.
        /// </summary>
        /// <param name="pVal">Parameter udalosti.</param>
        /// <param name="BubbleEvent">Ci se spusti obsluzny kod dalej od eventu.</param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            try
            {
                SAPbouiCOM.Form callaza_l_SboForm = null;

                // When callaza_i_clsFDHLU is null, the parent is taken to be CALLAZA_FDHLCZ. A
                // parent of any other type leaves both null, and the exception is swallowed before
                // the lock is released.
                if (this.callaza_i_clsFDHLU != null)
                {
                    callaza_l_SboForm = this.callaza_i_clsFDHLU.CALLAZA_p_SboForm;
                }
                else
                {
                    callaza_l_SboForm = this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm;
                }

                // Passing false for the declaration ID read at load time unblocks the declaration
                // on the parent form. If the parent form cannot be resolved, the exception is
                // swallowed and the declaration stays blocked.
                this.CALLAZA_p_Bussiness.CALLAZA_m_BlokujHlasenie(callaza_l_SboForm, this.callaza_i_sIDHla, false);
            }
            catch
            {
                // do nothing
            }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        //************************************************************************************************
        //
        //  OTHER FORM METHODS
        //
        //************************************************************************************************
        #region Other_Form_Methods
        /// <summary>
        /// Nacitanie formulara.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // standardne MessageBox
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The standard messages are read here, before any handler can show a message box.
                this.CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();

                // Both branches expect one parent reference to have been set by the constructor.
                // The four values come from the same item IDs on either parent form.
                if (this.callaza_i_clsFDHLU != null)
                {
                    // CALLAZA_EOHLA@ holds the declaration ID used for blocking, importing,
                    // refreshing the grid and the header query.
                    this.callaza_i_sIDHla = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                    this.callaza_i_sTok = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_CTOK").ToString();
                    this.callaza_i_sMesiac = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_CMES").ToString();
                    this.callaza_i_sRok = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_CROK").ToString();
                }
                else
                {
                    this.callaza_i_sIDHla = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                    this.callaza_i_sTok = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_CTOK").ToString();
                    this.callaza_i_sMesiac = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_CMES").ToString();
                    this.callaza_i_sRok = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_CROK").ToString();
                }

                //set combo
                String callaza_l_sSelectNoReplace = callaza_i_sSelectVV_ISDO.Replace("callaza_parameter", callaza_i_sTok.Replace("'", "''"));
                // The combo's valid values come from that query. The third argument is passed as
                // true.
                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CTYP"].CALLAZA_p_SboComboBox, callaza_l_sSelectNoReplace, true);
                // The combo starts at the value "XX". That value is the document type sent to the
                // procedure until the user picks another one.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CTYP", "XX");
            }
            catch (System.Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Migracia dat z dokladov do poloziek dokladov.
        /// </summary>
        private void CALLAZA_m_MigrateData()
        {
            try
            {
                // Holds the row numbers of the selected document rows. With no selection, riadky
                // is 0 and CALLAZA_MPOL is left untouched.
                ArrayList r = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixSelectedRows(this.CALLAZA_p_SboForm, "CALLAZA_MDOK");
                Int32 riadky = r.Count;

                if (riadky > 0)
                {
                    #region Variables

                    String callaza_l_sIDDokl = "";
                    String callaza_l_sTabDokl = "";
                    String callaza_l_sWhere = "";
                    String callaza_l_sWhereHeader = "";

                    // Counts the rows already handled, so the last condition is appended without a
                    // trailing " OR ".
                    Int32 riadok = 0;
                    DataRow[] callaza_l_DataRow;
                    #endregion

                    #region DokladyPolozky
                    foreach (Int32 i in r)
                    {
                        riadok++;
                        // The document ID (Col1) and its table (Col8) together identify the
                        // document, so both appear in the filter.
                        callaza_l_sIDDokl = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MDOK", "Col1", i);
                        callaza_l_sTabDokl = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MDOK", "Col8", i);

                        //vytvara sa podmienka WHERE
                        callaza_l_sWhereHeader = "S_IDD2='" + callaza_l_sIDDokl + "' AND S_TABD2='" + callaza_l_sTabDokl + "'";
                        if (riadky != riadok)
                        {
                            callaza_l_sWhere += callaza_l_sWhereHeader + " OR ";
                        }
                        else
                        {
                            callaza_l_sWhere += callaza_l_sWhereHeader;
                        }
                    }
                    // Flag "P" returns every line for the chosen type, flow, month and year.
                    // Select then keeps only the lines of the selected documents, so a single
                    // procedure call serves any number of selected documents.
                    callaza_l_DataRow = this.CALLAZA_m_ExecuteSP_DokladyPolozky("P", this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CTYP").ToString(),
                           this.callaza_i_sTok, this.callaza_i_sMesiac, this.callaza_i_sRok).Select(callaza_l_sWhere);
                    this.CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataRowCollection(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", callaza_l_DataRow);
                    #endregion
                }
            }
            catch (System.Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Import poloziek dokladov do aktualneho hlasenia.
        /// </summary>
        private void CALLAZA_m_ImportPoloziekDokladov()
        {
            try
            {
                // Only the selected line rows are imported. With none selected, the whole method
                // does nothing and the form stays open.
                ArrayList arrayPolozkyDokladov = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixSelectedRows(this.CALLAZA_p_SboForm, "CALLAZA_MPOL");
                Int32 riadky = arrayPolozkyDokladov.Count;
                if (riadky > 0)
                {
                    #region Variables

                    String callaza_l_sSql = "";
                    // Starts as true, so the rate check can only block the import when it actually
                    // runs and finds a missing rate.
                    Boolean callaza_l_bExchangeRateToEURIsSet = true;
                    String callaza_l_sNAZ = "";

                    String callaza_l_sIDDokl = "";
                    String callaza_l_sIDPol = "";
                    String callaza_l_sTabDokl = "";
                    String callaza_l_sTabPol = "";
                    String callaza_l_sInvoice = "";
                    String callaza_l_sPriceOINM = "";
                    Int32 callaza_l_iExceptCount = 0;
                    String callaza_l_sLine = "";

                    #endregion

                    #region ExchangeRateToEUR
                    // The customs rate check runs only for a parent of type CALLAZA_FDHLCZ, and
                    // only when CALLAZA_m_ManageColnyKurz returns true for the declaration's year
                    // and month. Lines in the local currency are never checked.
                    if (this.callaza_i_clsFDHLCZ != null)
                    {
                        // The year and month are read from the parent declaration in
                        // CALLAZA_m_LoadForm.
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_ManageColnyKurz(this.callaza_i_sRok, this.callaza_i_sMesiac))
                        {
                            //get conversion rates
                            String callaza_l_sCurrency;
                            foreach (Int32 riadok in arrayPolozkyDokladov)
                            {
                                callaza_l_sCurrency = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col11", riadok);
                                // Col11 is compared as a string with the add-on's local currency
                                // code. A line whose code matches is skipped by the check.
                                if (callaza_l_sCurrency != this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                {
                                    //rate for foreign currency is required and got from SQL
                                    //Rate only for foreign currencies
                                    String callaza_l_sKodeName = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col8", riadok);
                                    // The Col8 value is substituted for both callaza_parameter4
                                    // and callaza_parameter5, and quotes are doubled in every
                                    // substituted value.
                                    callaza_l_sSql = this.callaza_i_sSelectPocetIOCK.Replace("callaza_parameter1", callaza_l_sCurrency.Replace("'", "''"));
                                    callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter4", callaza_l_sKodeName.Replace("'", "''"));
                                    callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter5", callaza_l_sKodeName.Replace("'", "''"));
                                    // A first value of "0" means the query found no matching row
                                    // for that currency. The first such line stops the loop.
                                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSql) == "0")
                                    {
                                        callaza_l_bExchangeRateToEURIsSet = false;
                                        break;
                                    }
                                }
                            }
                            if (!callaza_l_bExchangeRateToEURIsSet)
                            {
                                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ImportPoloziekDokladov_05");
                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                                // Returns before the per-user setting is read and before any line
                                // is sent, so nothing is imported when any checked line lacks a
                                // rate.
                                return;
                            }
                        }
                    }
                    #endregion

                    #region CheckboxPriOpakovaniPrenosu
                    //zistenie nastavenia checkboxu Pri opakovani prenosu
                    callaza_l_sSql = this.callaza_i_sSelectNAS.Replace("callaza_parameter", CALLAZA_GlobalVars.callaza_glo_sPouzivatel.Replace("'", "''"));
                    callaza_l_sNAZ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSql);
                    if (callaza_l_sNAZ == "")
                    {
                        callaza_l_sNAZ = "N";
                    }
                    #endregion

                    #region PrenosPoloziekDokladov
                    // Each line is imported by its own procedure call. A failed line does not stop
                    // the loop, so earlier and later lines can still be imported.
                    foreach (Int32 riadok in arrayPolozkyDokladov)
                    {
                        #region LoopBody
                        //nahratie suvisiacich stlpcov riadka
                        callaza_l_sIDDokl = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col1",riadok);
                        callaza_l_sIDPol = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col2", riadok);
                        // Document table comes from Col13 and line table from Col12. Col15 carries
                        // the line price passed as the last procedure argument.
                        callaza_l_sTabDokl = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col13", riadok);
                        callaza_l_sTabPol = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col12", riadok);
                        callaza_l_sPriceOINM = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col15", riadok);

                        // When the call fails, callaza_l_sInvoice carries the procedure's error
                        // text, which is added to the message under the document and line.
                        if (!this.CALLAZA_m_ExecuteSP_ImportPolozkyDokladu(callaza_l_sIDDokl, callaza_l_sIDPol, callaza_l_sTabDokl, callaza_l_sTabPol, this.callaza_i_sIDHla, callaza_l_sNAZ, callaza_l_sPriceOINM, out callaza_l_sInvoice))
                        {
                            callaza_l_iExceptCount++;
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ImportPoloziekDokladov_02");
                            // %par1% is filled from Col3 and %par2% from Col14 plus one. A Col14
                            // value of 0 is shown as 1, and CALLAZA_m_ParseInt decides what a
                            // non-numeric value becomes.
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col3", riadok));
                            callaza_l_sLine = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col14", riadok);
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par2%", (this.CALLAZA_m_ParseInt(callaza_l_sLine) + 1).ToString());
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + "\r\n" + callaza_l_sInvoice;
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);

                            // The equality test means the stop question appears once, at the fifth
                            // failure. Failures after that only show their own messages.
                            if (callaza_l_iExceptCount == 5)
                            {
                                #region Check cycle
                                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ImportPoloziekDokladov_04");
                                // The second argument makes the second button the default. A
                                // return of 1 means the first button, CALLAZA_p_MessageYes, was
                                // pressed.
                                if (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                                {
                                    // Stopping here leaves only the lines tried so far to be
                                    // counted below.
                                    riadky = arrayPolozkyDokladov.IndexOf(riadok) + 1;
                                    break;
                                }
                                #endregion
                            }
                        }
                        #endregion

                    }
                    #endregion

                    #region Finall piece
                    // The subform closes and the parent is refreshed when no line failed, or when
                    // more than one line was tried and not all of them failed. With 3 lines and 1
                    // failure: 3≠1 and 3≠1, so it closes. With 3 of 3 failed, riadky equals the
                    // failure count, so the form stays open. A single tried line that failed also
                    // keeps it open.
                    if ((callaza_l_iExceptCount != 0 && riadky != 1 && riadky != callaza_l_iExceptCount) || callaza_l_iExceptCount == 0)
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ImportPoloziekDokladov_01");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);

                        //close subform form
                        this.CALLAZA_p_SboForm.Close();

                        //poloziky dokladov naspat do Matrix of hlasenia
                        this.CALLAZA_m_RefreshMatrix(this.callaza_i_sIDHla);

                        //get header for box
                        String callaza_l_sPOCP = "";
                        String callaza_l_sSUMH = "";
                        String callaza_l_sFC = "";
                        // Reads the declaration header again after the import, so the parent shows
                        // the totals of the lines that now exist.
                        callaza_l_sSql= this.callaza_i_sSelectHlav.Replace("callaza_parameter", this.callaza_i_sIDHla.Replace("'", "''"));
                        DataTable callaza_l_dt_result = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSql);
                        if (callaza_l_dt_result.Rows.Count > 0)
                        {
                            callaza_l_sPOCP = callaza_l_dt_result.Rows[0]["pocp"].ToString();
                            // sumh is converted from the SQL number format to the SAP number
                            // format before it is written to the parent. pocp and fc are written
                            // as read.
                            callaza_l_sSUMH = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dt_result.Rows[0]["sumh"].ToString());
                            callaza_l_sFC = callaza_l_dt_result.Rows[0]["fc"].ToString();

                            // Both branches write the same three fields and apply the same branch
                            // lock. They differ only in which parent form they address.
                            if (this.callaza_i_clsFDHLU != null)
                            {
                                #region CALLAZA_FDHLU
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_EPOCP", callaza_l_sPOCP);
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_ESUMH", callaza_l_sSUMH);
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_CFC", callaza_l_sFC);

                                // Pobocka nemoze byt zmenena
                                if (this.callaza_i_clsFDHLU.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPob").Visible)
                                {
                                    // Once lines exist, the branch chooser and its button are
                                    // disabled. The branch value field is shown only when it holds
                                    // a value.
                                    this.callaza_i_clsFDHLU.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPob").Enabled = false;
                                    this.callaza_i_clsFDHLU.CALLAZA_p_SboForm.Items.Item("CALLAZA_BPob").Enabled = false;
                                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_EPob").ToString() != "")
                                    {
                                        this.callaza_i_clsFDHLU.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPob").Visible = true;
                                    }
                                }
                                // Set to OK mode because the import already stored the lines
                                // through the procedure, so the parent holds nothing left to save.
                                this.callaza_i_clsFDHLU.CALLAZA_p_SboForm.Mode = BoFormMode.fm_OK_MODE;
                                #endregion
                            }
                            else
                            {
                                #region CALLAZA_FDHLCZ
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_EPOCP", callaza_l_sPOCP);
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_ESUMH", callaza_l_sSUMH);
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_CFC", callaza_l_sFC);

                                // Pobocka nemoze byt zmenena
                                if (this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPob").Visible)
                                {
                                    this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPob").Enabled = false;
                                    this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm.Items.Item("CALLAZA_BPob").Enabled = false;
                                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_EPob").ToString() != "")
                                    {
                                        this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPob").Visible = true;
                                    }
                                }
                                this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm.Mode = BoFormMode.fm_OK_MODE;
                                #endregion
                            }
                        }
                        else
                        {
                            // Reached after the subform has closed and the parent grid was
                            // refreshed, when the header query returns no row. The header fields
                            // keep their old values.
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ImportPoloziekDokladov_03");
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                        }
                    }
                    #endregion
                }
            }
            catch (System.Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Refresh matice poloziek hlasenia (v doklade), kedze boli importovane nove polozky v subformulari.
        /// </summary>
        /// <param name="callaza_a_sEOHLA">Interne cislo hlasenia.</param>
        private void CALLAZA_m_RefreshMatrix(String callaza_a_sEOHLA)
        {
            try
            {
                // callaza_parameter1 becomes the declaration ID and callaza_parameter2 the local
                // currency. Unlike the other templates, no quote doubling is applied here.
                String callaza_l_sSelectAdaptPar = this.callaza_i_sSelectPolozky.Replace("callaza_parameter1", callaza_a_sEOHLA).Replace("callaza_parameter2", this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                

                if (this.callaza_i_clsFDHLU != null)
                {
                    #region CALLAZA_FDHLU
                    // The grid of the CALLAZA_FDHLU parent is CALLAZA_GHLU, refreshed with that
                    // parent's own data table and grid parameters. The three ICDPH lists go by ref
                    // and can be updated.
                    this.CALLAZA_p_Bussiness.m_RefreshGrid(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm, callaza_a_sEOHLA, "CALLAZA_GHLU",
                        1, this.callaza_i_clsFDHLU.p_DataTable, this.callaza_i_clsFDHLU.p_GridParam, ref _alPlatneICDPH, ref _alNEPlatneICDPH, ref _alNEOvereneICDPH);
                    // The accumulation test runs after the refresh, so it sees the newly imported
                    // lines.
                    this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm);
                    #endregion
                }
                else
                {
                    #region CALLAZA_FDHLCZ
                    // Same refresh for the CALLAZA_FDHLCZ parent, whose grid is CALLAZA_GHLCZ.
                    this.CALLAZA_p_Bussiness.m_RefreshGrid(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, callaza_a_sEOHLA, "CALLAZA_GHLCZ",
                        1, this.callaza_i_clsFDHLCZ.p_DataTable, this.callaza_i_clsFDHLCZ.p_GridParam, ref _alPlatneICDPH, ref _alNEPlatneICDPH, ref _alNEOvereneICDPH);
                    this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm);
                    #endregion
                }
            }
            catch (System.Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// SP DokladyPolozky.
        /// </summary>
        /// <param name="callaza_a_sPriznak">Priznak ci sa vraciaju doklady alebo polozky.</param>
        /// <param name="callaza_a_sSkrDokl">Skratka typu dokladu.</param>
        /// <param name="callaza_a_sTok">Tok hlasenia.</param>
        /// <param name="callaza_a_sMesiac">Mesiac, v ktorom sa bude vytvarat doklad.</param>
        /// <param name="callaza_a_sRok">Rok, v ktorom sa bude vytvarat doklad.</param>
        /// <returns></returns>
        private DataTable CALLAZA_m_ExecuteSP_DokladyPolozky(String callaza_a_sPriznak, String callaza_a_sSkrDokl, String callaza_a_sTok, String callaza_a_sMesiac, String callaza_a_sRok)
        {
            DataTable result = null;

            try
            {
                // Same per-user lookup as in the import: the user name is quote-doubled, and an
                // empty result becomes "N".
                String callaza_l_sSql = this.callaza_i_sSelectNAS.Replace("callaza_parameter", CALLAZA_GlobalVars.callaza_glo_sPouzivatel.Replace("'", "''"));
                String callaza_l_sNAZ = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSql);
                if (callaza_l_sNAZ == "")
                {
                    callaza_l_sNAZ = "N";
                }

                //compose SP
                CALLAZA_StoredProc callaza_l_StoredProc = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                ArrayList callaza_l_DataToPass = new ArrayList();

                //poradie parametrov je DOLEZITE a riadi sa parametrami SP
                callaza_l_DataToPass.Add(callaza_a_sPriznak);
                callaza_l_DataToPass.Add(callaza_a_sSkrDokl);
                callaza_l_DataToPass.Add(callaza_a_sTok);
                callaza_l_DataToPass.Add(callaza_a_sMesiac);
                callaza_l_DataToPass.Add(callaza_a_sRok);
                callaza_l_DataToPass.Add(callaza_l_sNAZ);
                // After the six leading arguments come the local currency code, the branch taken
                // from the parent in the constructor, and the fixed "0".
                callaza_l_DataToPass.Add(this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                callaza_l_DataToPass.Add(this._sPob);
                callaza_l_DataToPass.Add("0"); //vsetky doklady

                // The procedure name is built as "sp_", the namespace prefix, the add-on code and
                // "_DokladyPolozky", so it follows the add-on's settings.
                CALLAZA_ResultSP callaza_l_ResultSP = callaza_l_StoredProc.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DokladyPolozky", callaza_l_DataToPass);
                if (callaza_l_ResultSP.CALLAZA_p_IsError)
                {
                    // On a procedure error, the error code and message are shown concatenated
                    // without a separator, and the method returns null. Callers then receive null
                    // in place of a table.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_ResultSP.CALLAZA_p_ErrorCode + callaza_l_ResultSP.CALLAZA_p_ErrorMsg);
                }
                else
                {
                    result = callaza_l_ResultSP.CALLAZA_p_ResultTable;
                }
            }
            catch (System.Exception err)
            {
                throw err;
            }

            return result;
        }

        /// <summary>
        /// SP ImportPolozkyDokladu.
        /// </summary>
        /// <param name="callaza_a_sIDDokl">Interne cislo dokladu.</param>
        /// <param name="callaza_a_sIDPol">Interne cislo polozky dokladu.</param>
        /// <param name="callaza_a_sTabDokl">Objekt typu dokladu.</param>
        /// <param name="callaza_a_sTabPol">Objekt typu polozky dokladu.</param>
        /// <param name="callaza_a_sIDHla">Interne cislo hlasenia.</param>
        /// <param name="callaza_a_sCNAZ">Konvertovat EUR naspat na mestnu menu?</param>
        /// <param name="callaza_a_sPriceOINM">Cena polozky dokladu v inej mene.</param>
        /// <param name="callaza_a_sErrMsg">Priradene chybove hlasenie.</param>
        /// <returns></returns>
        private Boolean CALLAZA_m_ExecuteSP_ImportPolozkyDokladu(String callaza_a_sIDDokl, String callaza_a_sIDPol, String callaza_a_sTabDokl,
            String callaza_a_sTabPol, String callaza_a_sIDHla, String callaza_a_sCNAZ, String callaza_a_sPriceOINM, out String callaza_a_sErrMsg)
        {
            // Starts as true and turns false only when the procedure reports an error. The out
            // message is cleared first because an out parameter must be assigned on every path.
            Boolean result = true;
            callaza_a_sErrMsg = "";

            try
            {
                //compose SP
                CALLAZA_StoredProc callaza_l_StoredProc = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                ArrayList callaza_l_DataToPass = new ArrayList();

                //poradie parametrov je DOLEZITE a riadi sa parametrami SP
                callaza_l_DataToPass.Add(callaza_a_sIDDokl);
                callaza_l_DataToPass.Add(callaza_a_sIDPol);
                callaza_l_DataToPass.Add(callaza_a_sTabDokl);
                callaza_l_DataToPass.Add(callaza_a_sTabPol);
                callaza_l_DataToPass.Add(callaza_a_sIDHla);
                callaza_l_DataToPass.Add(callaza_a_sCNAZ);
                callaza_l_DataToPass.Add(this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                // The add-on's DirectRate setting is passed as "Y" or "N".
                callaza_l_DataToPass.Add(this.CALLAZA_p_AddOn.CALLAZA_p_DirectRate ? "Y" : "N");
                callaza_l_DataToPass.Add(callaza_a_sPriceOINM);

                CALLAZA_ResultSP callaza_l_ResultSP = callaza_l_StoredProc.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_ImportPolozkyDokladu", callaza_l_DataToPass);
                if (callaza_l_ResultSP.CALLAZA_p_IsError)
                {
                    result = false;
                    // An error code of "-1" is turned into a message by m_GetSPErrorMsg. Any other
                    // code uses the procedure's own error description.
                    if (callaza_l_ResultSP.CALLAZA_p_ErrorCode == "-1")
                    {
                        callaza_a_sErrMsg = this.CALLAZA_p_Bussiness.m_GetSPErrorMsg(callaza_l_ResultSP.CALLAZA_p_ErrorCode, callaza_l_ResultSP.CALLAZA_p_ErrorMsg, false);
                    }
                    else
                    {
                        callaza_a_sErrMsg = callaza_l_ResultSP.CALLAZA_p_ErrorDescription;
                    }
                }
            }
            catch (System.Exception err)
            {
                throw err;
            }
            // The boolean only tells the caller whether to count a failure. The text for the
            // message box travels in callaza_a_sErrMsg.
            return result;
        }
        #endregion
    }
}
