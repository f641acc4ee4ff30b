/*
 * Drives a form with two matrices: the upper one lists rows of the record whose ID is in the
 * header field CALLAZA_EIDPH, and the lower one lists items of the record whose ID is in
 * CALLAZA_EIDOH. The pane level, taken from a CALLAZA_FZHLA parent, picks which pair of matrices
 * (U, Z or CZ) the handlers work on. Buttons 5 and 6 run stored procedures that create the EIDOH
 * header on first use and add an item for the selected upper row; the lower matrix, the
 * CALLAZA_TOH text and the combo lists are then reloaded. Combo and validate events in the lower
 * matrix record the row as changed and recompute its local-currency amount from a rate looked up
 * by currency and date. Saving writes only those recorded rows to the CALLAZA_IHLA1 user table,
 * then runs checks whose failure sets a flag that the after-event reads to put the form back into
 * update mode.
 */
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.Record;

namespace CALLAZA.INTRASTAT
{
    public class CALLAZA_FDOH : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Add-on instance passed to the constructor; every business call, stored procedure,
        /// message box and the shared picker parameter table are reached through it.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        //********************************************************************************
        //ukazovatel na triedu CALLAZA_FZHLA
        private CALLAZA_FZHLA callaza_i_clsFZHLA;
        //********************************************************************************
        string callaza_i_sFormName = "CALLAZA_FDOH";
        /// <summary>
        /// Shared message buffer; each lookup through CALLAZA_Lang overwrites it before it is
        /// shown, so it never carries text from one handler to the next.
        /// </summary>
        string callaza_i_sErrMsg = String.Empty;
        /// <summary>
        /// False until the first resize event has recorded the layout into callaza_i_htResize; from
        /// then on every resize restores positions from those recorded values.
        /// </summary>
        bool callaza_i_bResize;
        string callaza_i_sAno = String.Empty;
        string callaza_i_sNie = String.Empty;
        /// <summary>
        /// One-based row last clicked in the upper matrix, with 0 meaning no selection. Buttons 5
        /// and 6 need it above zero and reset it to 0 after use, so each add needs a new click.
        /// </summary>
        int callaza_i_iRow;
        /// <summary>
        /// One-based row of the lower matrix used by button 9 and by the CZ combo filter. It is set
        /// by a click, overwritten with the row count after each reload of the lower matrix, and
        /// set to 0 after a deletion.
        /// </summary>
        int callaza_i_iRowOH;
        /// <summary>
        /// UIDs of the upper and lower matrix for the current pane, set in the form load switch;
        /// every item lookup by these names depends on that switch having matched pane 1, 2 or 3.
        /// </summary>
        string callaza_i_sMatrix;
        string callaza_i_sMatrixOH;
        /// <summary>
        /// Layout recorded on the first resize, under keys ending in _T, _L, _H and _W. The _W
        /// entry holds the gap between client width and matrix width, not the width itself.
        /// </summary>
        Hashtable callaza_i_htResize = new System.Collections.Hashtable();
        /// <summary>
        /// Lower-matrix row numbers touched by combo or validate events, created at form load.
        /// Duplicates are kept out by a Contains check, and the save and test methods read only
        /// these rows.
        /// </summary>
        ArrayList callaza_FDOH_alRowsChanged;
        /// <summary>
        /// Pane level copied from the parent form; it stays 0 when the parent is not a
        /// CALLAZA_FZHLA, and form load assigns it to PaneLevel.
        /// </summary>
        int callaza_i_iPane;

        /// <summary>
        /// Current validity condition text produced by CALLAZA_m_PodmienkaPlatnostiCiselnika and
        /// substituted into every combo select from CALLAZA_CISELNIKY.xml.
        /// </summary>
        string callaza_i_sPlatnostCiselnika = "";
        /// <summary>
        /// Condition that was in force the last time the combo lists were refilled. Validate
        /// compares against it to skip needless refills; setting it to "" makes the next code
        /// change refill the lists.
        /// </summary>
        string callaza_i_sPlatnostCiselnikaOld = "";
        /// <summary>
        /// Set to "U" by the before-action save handler when checks fail or throw, and consumed by
        /// the after-action handler, which switches the form back into update mode and clears it.
        /// </summary>
        string callaza_i_sPriznak = "";
        /// <summary>
        /// Decimal places for totals, read from admin info TotalsAccuracy at form load and parsed
        /// each time an amount is rounded.
        /// </summary>
        string callaza_i_sSumDec = "";
        string callaza_i_sSelectPlatnost = "";
        /// <summary>
        /// Select templates read once in the constructor from the form's SQL source file; the
        /// placeholders inside them are replaced on each use, and the stored templates are never
        /// modified.
        /// </summary>
        string callaza_i_sSelectOprHlas = "";
        string callaza_i_sSelectCurrencyRate = "";
        string callaza_i_sSelectCurrencyRateCZ = "";
        string callaza_i_sSelectPocetRiadkov = "";
        string callaza_i_sSelectPocetPoloziek = "";
        string callaza_i_sSelectObdobie = "";
        /// <summary>
        /// Chooses the alternate rate path for the CZ matrix. It is set only when CALLAZA_EIDPH is
        /// validated in pane 3 and the period query returns a row; otherwise it keeps its previous
        /// value, initially false.
        /// </summary>
        bool _bColnyKurz = false;

        //********************************************************************************
        //konstruktor
        public CALLAZA_FDOH(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) :
        base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Kept here as well as in the base class because the two properties below read the
            // add-on from this field.
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            //*** pokial sa form otvaral z inej instancie addonu (z inej instancie tejto triedy), tak zachytim object
            //    toho formu ktory ho vytvoril a ulozim si ho do premennej
            if (CALLAZA_p_ParentObject != null)
            {
                // The parent is matched by its full type name string, so only an exact
                // CALLAZA_FZHLA parent supplies the pane; any other parent leaves callaza_i_iPane
                // at 0.
                string callaza_l_sObjectName = CALLAZA_p_ParentObject.GetType().FullName;

                if (callaza_l_sObjectName == "CALLAZA.INTRASTAT." + "CALLAZA_FZHLA")
                {
                    this.callaza_i_clsFZHLA = (CALLAZA_FZHLA)CALLAZA_p_ParentObject;
                    // The pane is only stored here; it takes effect when form load assigns it to
                    // PaneLevel.
                    this.callaza_i_iPane = callaza_i_clsFZHLA.CALLAZA_p_PaneOH;
                }
            }
            // Selects 0, 4 and 10 to 14 are cached now. Selects 5, 6, 7 and 9 are read from the
            // same file each time they are needed.
            this.callaza_i_sSelectPlatnost = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 0);
            this.callaza_i_sSelectOprHlas = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            this.callaza_i_sSelectCurrencyRate = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 10);
            this.callaza_i_sSelectCurrencyRateCZ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 11);
            this.callaza_i_sSelectPocetRiadkov = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 12);
            this.callaza_i_sSelectPocetPoloziek = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 13);
            this.callaza_i_sSelectObdobie = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 14);
        }
        //********************************************************************************
        //properties

        //********************************************************************************
        //AddOn
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        //********************************************************************************
        //Bussiness logic addonu (trieda)
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Resolved through the add-on on every access, so this form always uses the add-on's
            // current business object.
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }
        //********************************************************************************
        //metody

        //********************************************************************************
        //FormLoad
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Every setup step sits in one try with an empty catch, so base form load always runs;
            // a step that throws leaves the later steps of this block undone.
            try
            {
                //pre zobrazenie panelu podla predaneho parametra
                this.CALLAZA_p_SboForm.PaneLevel = callaza_i_iPane;

                //pre uchovanie Unique ID formulara v globalnej premennej
                CALLAZA_GlobalVars.callaza_glo_FDOH = this.CALLAZA_p_SboForm.UniqueID;

                //pre zablokovane ikony v ToolBare
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                //pole pre ulozenie cisel riadkov matice
                callaza_FDOH_alRowsChanged = new ArrayList();

                // Starts with the condition built from the fixed default code, the same default
                // the validate handler uses when the code cell is empty.
                this.callaza_i_sPlatnostCiselnika = this.CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");

                // Resets the shared picker parameters to empty strings and Row -1, so nothing from
                // an earlier picker click points at this form; activation repeats the reset and
                // the picker click handler fills them.
                CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Form"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Row"] = -1;

                // Fills callaza_i_sSumDec by reference; the value stays a string and is parsed at
                // each rounding.
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_i_sSumDec);

                // Pane 1, 2 and 3 map to the U, Z and CZ pairs. Any other pane leaves both matrix
                // IDs null, and the item lookups in later handlers that use them then fail inside
                // their empty catches.
                switch (this.CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                        this.callaza_i_sMatrix = "CALLAZA_MPHU";
                        this.callaza_i_sMatrixOH = "CALLAZA_MOHU";
                        break;
                    case 2:
                        this.callaza_i_sMatrix = "CALLAZA_MPHZ";
                        this.callaza_i_sMatrixOH = "CALLAZA_MOHZ";
                        break;
                    case 3:
                        this.callaza_i_sMatrix = "CALLAZA_MPHCZ";
                        this.callaza_i_sMatrixOH = "CALLAZA_MOHCZ";
                        break;
                }
                // Points the form settings at the upper matrix of the chosen pane.
                this.CALLAZA_p_SboForm.Settings.MatrixUID = this.callaza_i_sMatrix;
            }
            catch { }

            base.CALLAZA_m_FormLoadEvent();
        }
        //********************************************************************************
        //FORM_RESIZE - before FALSE
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The first resize only records the layout; each later resize moves the label and
                // both matrices back to the recorded spots and widens the upper matrix with the
                // form.
                if (callaza_i_bResize)
                {
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPH").Top = (int)callaza_i_htResize["CALLAZA_LPH_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPH").Left = (int)callaza_i_htResize["CALLAZA_LPH_L"];

                    this.CALLAZA_p_SboForm.Items.Item(this.callaza_i_sMatrix).Top = (int)callaza_i_htResize["CALLAZA_MPH_T"];
                    this.CALLAZA_p_SboForm.Items.Item(this.callaza_i_sMatrix).Left = (int)callaza_i_htResize["CALLAZA_MPH_L"];
                    this.CALLAZA_p_SboForm.Items.Item(this.callaza_i_sMatrix).Height = (int)callaza_i_htResize["CALLAZA_MPH_H"];
                    // Width keeps the recorded right margin: if client width was 800 and the
                    // matrix 760, the stored gap is 40, so at client width 1000 the matrix gets
                    // 960.
                    this.CALLAZA_p_SboForm.Items.Item(this.callaza_i_sMatrix).Width = this.CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_MPH_W"];

                    this.CALLAZA_p_SboForm.Items.Item(this.callaza_i_sMatrixOH).Top = (int)callaza_i_htResize["CALLAZA_MOH_T"];
                    this.CALLAZA_p_SboForm.Items.Item(this.callaza_i_sMatrixOH).Left = (int)callaza_i_htResize["CALLAZA_MOH_L"];

                    // Columns are re-fitted after the matrices have been moved and resized.
                    this.CALLAZA_p_Matrixes[this.callaza_i_sMatrix].CALLAZA_p_SboMatrix.AutoResizeColumns();
                    this.CALLAZA_p_Matrixes[this.callaza_i_sMatrixOH].CALLAZA_p_SboMatrix.AutoResizeColumns();
                }
                else
                {
                    // Hashtable.Add throws on an existing key, so these adds run only while
                    // callaza_i_bResize is still false.
                    callaza_i_htResize.Add("CALLAZA_LPH_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPH").Top);
                    callaza_i_htResize.Add("CALLAZA_LPH_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPH").Left);

                    callaza_i_htResize.Add("CALLAZA_MPH_T", this.CALLAZA_p_SboForm.Items.Item(this.callaza_i_sMatrix).Top);
                    callaza_i_htResize.Add("CALLAZA_MPH_L", this.CALLAZA_p_SboForm.Items.Item(this.callaza_i_sMatrix).Left);
                    callaza_i_htResize.Add("CALLAZA_MPH_H", this.CALLAZA_p_SboForm.Items.Item(this.callaza_i_sMatrix).Height);
                    callaza_i_htResize.Add("CALLAZA_MPH_W", this.CALLAZA_p_SboForm.ClientWidth - this.CALLAZA_p_SboForm.Items.Item(this.callaza_i_sMatrix).Width);

                    callaza_i_htResize.Add("CALLAZA_MOH_T", this.CALLAZA_p_SboForm.Items.Item(this.callaza_i_sMatrixOH).Top);
                    callaza_i_htResize.Add("CALLAZA_MOH_L", this.CALLAZA_p_SboForm.Items.Item(this.callaza_i_sMatrixOH).Left);

                    // Set only after all eight keys are stored, so the restore branch never reads
                    // a key that was not added.
                    callaza_i_bResize = true;
                }
            }
            catch { }

            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        //********************************************************************************
        //FORM_ACTIVATE - before FALSE
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Each activation registers this form's UID again, so the global names the FDOH
                // form activated most recently.
                CALLAZA_GlobalVars.callaza_glo_FDOH = this.CALLAZA_p_SboForm.UniqueID;

                // Same reset as in form load, so picker parameters set from another form do not
                // carry over when this one gets focus.
                CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Form"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Row"] = -1;
            }
            catch { }
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        //********************************************************************************
        //PICKERCLICKED
        protected override void CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Only a data row (row above 0) of the lower matrix in column Col3 fills the
                // parameters; any other picker click leaves them as they were reset.
                if ((pVal.ItemUID) == this.callaza_i_sMatrixOH && pVal.ColUID == "Col3" && pVal.Row > 0)
                {
                    CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "IS_KOD_POL";
                    CALLAZA_p_AddOn.p_PickerParamPOL["Form"] = this.CALLAZA_p_SboForm.UniqueID;
                    // Stores the current code and description cells and the row, together with the
                    // column mapping Col3 code, Col14 unit, Col4 description, so a chosen value
                    // can be written back into this exact row.
                    CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, pVal.ItemUID, pVal.ColUID, pVal.Row).ToString();
                    CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"] = pVal.ItemUID;

                    CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"] = "Col3";
                    CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"] = "Col14";
                    CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "Col4";
                    CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, pVal.ItemUID, "Col4", pVal.Row).ToString();
                    CALLAZA_p_AddOn.p_PickerParamPOL["Row"] = pVal.Row;
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }

            base.CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        //********************************************************************************
        //COMBO_SELECT - before FALSE
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                string callaza_l_sItemUID = pVal.ItemUID;

                // Only the three lower matrices are handled; the changed row is recorded before
                // any conversion, so it is saved later even if the conversion fails.
                if (callaza_l_sItemUID == "CALLAZA_MOHU" || callaza_l_sItemUID == "CALLAZA_MOHZ" || callaza_l_sItemUID == "CALLAZA_MOHCZ")
                {
                    if (!callaza_FDOH_alRowsChanged.Contains(pVal.Row))
                    {
                        callaza_FDOH_alRowsChanged.Add(pVal.Row);
                    }

                    // The currency combo is Col6 in the U and CZ matrices and Col5 in the Z
                    // matrix, and a change there recomputes the local amount only in update mode.
                    if (pVal.ItemUID == "CALLAZA_MOHU")
                    {
                        if (pVal.ColUID == "Col6" && pVal.FormMode == ((int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE))
                        {
                            this.CALLAZA_m_ConvertCurrency(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(this.CALLAZA_p_SboForm, pVal.ItemUID, pVal.Row), pVal.Row);
                        }
                    }
                    else if (pVal.ItemUID == "CALLAZA_MOHCZ")
                    {
                        if (pVal.ColUID == "Col6" && pVal.FormMode == ((int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE))
                        {
                            // The CZ matrix uses the alternate rate path only while _bColnyKurz is
                            // set; otherwise it uses the same conversion as the U matrix.
                            if (!_bColnyKurz)
                                this.CALLAZA_m_ConvertCurrency(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(this.CALLAZA_p_SboForm, pVal.ItemUID, pVal.Row), pVal.Row);
                            else
                                this.CALLAZA_m_ConvertCurrencyCZ(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(this.CALLAZA_p_SboForm, pVal.ItemUID, pVal.Row), pVal.Row);
                        }
                    }
                    else
                    {
                        if (pVal.ColUID == "Col5" && pVal.FormMode == ((int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE))
                        {
                            this.CALLAZA_m_ConvertCurrency(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(this.CALLAZA_p_SboForm, pVal.ItemUID, pVal.Row), pVal.Row);
                        }
                    }
                }
            }
            catch { }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        //********************************************************************************
        //VALIDATE - before FALSE
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Records whether this handler froze the form for a combo refill, so the finally block
            // unfreezes only in that case; the conversion methods freeze and unfreeze on their
            // own.
            bool callaza_l_bFreeze = false;

            try
            {
                string callaza_l_sItemUID = pVal.ItemUID;

                switch (callaza_l_sItemUID)
                {
                    case "CALLAZA_MOHU":
                    case "CALLAZA_MOHZ":
                    case "CALLAZA_MOHCZ":
                        // Records the validated row so the save and the test pick it up.
                        if (!callaza_FDOH_alRowsChanged.Contains(pVal.Row))
                        {
                            callaza_FDOH_alRowsChanged.Add(pVal.Row);
                        }

                        // In the U and CZ matrices the amount is Col5 and the code is Col8; in the
                        // Z matrix they are Col4 and Col7 (the else branch below).
                        if (pVal.ItemUID == "CALLAZA_MOHU" || pVal.ItemUID == "CALLAZA_MOHCZ")
                        {
                            if ((pVal.ColUID == "Col5" || pVal.ColUID == "Col8") && pVal.FormMode == ((int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE))
                            {
                                // A one-row table of the current cell values of this row; every
                                // conversion and the code lookup read its Rows[0].
                                DataTable callaza_l_dtRow = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(this.CALLAZA_p_SboForm, pVal.ItemUID, pVal.Row);
                                if (pVal.ItemUID == "CALLAZA_MOHU")
                                    this.CALLAZA_m_ConvertCurrency(callaza_l_dtRow, pVal.Row);
                                else
                                {
                                    if (!_bColnyKurz)
                                        this.CALLAZA_m_ConvertCurrency(callaza_l_dtRow, pVal.Row);
                                    else
                                        this.CALLAZA_m_ConvertCurrencyCZ(callaza_l_dtRow, pVal.Row);
                                }

                                // Only a real change to the code cell recomputes the validity
                                // condition; an empty cell falls back to the fixed default code,
                                // as at form load.
                                if (pVal.ColUID == "Col8" && pVal.ItemChanged) //kod KS
                                {
                                    string callaza_l_sValue = callaza_l_dtRow.Rows[0][pVal.ColUID].ToString();
                                    if (callaza_l_sValue != "")
                                    {
                                        callaza_i_sPlatnostCiselnika = this.CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(callaza_l_sValue);
                                    }
                                    else
                                    {
                                        callaza_i_sPlatnostCiselnika = this.CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");
                                    }

                                    // Combos are refilled only when the condition differs from the
                                    // last one used: if a code gives condition C and Old is "",
                                    // the lists are refilled and Old becomes C, so a later code
                                    // giving C again skips the refill.
                                    if (callaza_i_sPlatnostCiselnika != callaza_i_sPlatnostCiselnikaOld)
                                    {
                                        callaza_i_sPlatnostCiselnikaOld = callaza_i_sPlatnostCiselnika;

                                        this.CALLAZA_p_SboForm.Freeze(true);
                                        callaza_l_bFreeze = true;
                                        CALLAZA_m_FillCBRefresh(pVal.Row);
                                    }
                                }
                            }
                        }
                        else if (pVal.ColUID == "Col4" || pVal.ColUID == "Col7")
                        {
                            // Z matrix path: same steps as above, always with the standard rate
                            // path, since the alternate path is only for CZ.
                            if (pVal.FormMode == ((int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE))
                            {
                                DataTable callaza_l_dtRow = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(this.CALLAZA_p_SboForm, pVal.ItemUID, pVal.Row);

                                this.CALLAZA_m_ConvertCurrency(callaza_l_dtRow, pVal.Row);

                                if (pVal.ColUID == "Col7" && pVal.ItemChanged) //kod KS
                                {
                                    string callaza_l_sValue = callaza_l_dtRow.Rows[0][pVal.ColUID].ToString();
                                    if (callaza_l_sValue != "")
                                    {
                                        callaza_i_sPlatnostCiselnika = this.CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(callaza_l_sValue);
                                    }
                                    else
                                    {
                                        callaza_i_sPlatnostCiselnika = this.CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");
                                    }

                                    if (callaza_i_sPlatnostCiselnika != callaza_i_sPlatnostCiselnikaOld)
                                    {
                                        callaza_i_sPlatnostCiselnikaOld = callaza_i_sPlatnostCiselnika;

                                        this.CALLAZA_p_SboForm.Freeze(true);
                                        callaza_l_bFreeze = true;
                                        CALLAZA_m_FillCBRefresh(pVal.Row);
                                    }
                                }
                            }
                        }
                        break;

                    // Validating the CALLAZA_EIDPH header field in pane 3 reads the year and month
                    // of that record and decides through CALLAZA_m_ManageColnyKurz which rate path
                    // the CZ rows use.
                    case "CALLAZA_EIDPH":
                        if (this.CALLAZA_p_SboForm.PaneLevel == 3)
                        {
                            DataTable callaza_l_dtFormaIntra = null;
                            try
                            {
                                // The ID is quoted with CALLAZA_m_SqlLiteral before it replaces
                                // the OHLA placeholder in select 14.
                                string callaza_l_sSelect = this.callaza_i_sSelectObdobie.Replace("callaza_parameter(OHLA)", CALLAZA_m_SqlLiteral(CALLAZA_m_GetIDPovodnehoHlasenia()));
                                callaza_l_dtFormaIntra = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);

                                // With no result row the flag keeps its previous value.
                                if (callaza_l_dtFormaIntra != null && callaza_l_dtFormaIntra.Rows.Count > 0)
                                {
                                    string callaza_l_sRok = callaza_l_dtFormaIntra.Rows[0]["U_CALLAZA_ROK"].ToString();
                                    string callaza_l_sMes = callaza_l_dtFormaIntra.Rows[0]["U_CALLAZA_MES"].ToString();
                                    
                                    // Year and month are passed as the strings returned in
                                    // U_CALLAZA_ROK and U_CALLAZA_MES.
                                    this._bColnyKurz = this.CALLAZA_p_Bussiness.CALLAZA_m_ManageColnyKurz(callaza_l_sRok, callaza_l_sMes);
                                }
                            }
                            finally
                            {
                                this.CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_dtFormaIntra);
                            }
                        }
                        break;
                }
            }
            catch { }
            finally
            {
                // Undoes only the freeze taken for the combo refill above, and also when the
                // refill threw.
                if (callaza_l_bFreeze)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboForm.Update();
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        //********************************************************************************
        //CLICK - before FALSE
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_MPHU":
                    case "CALLAZA_MPHZ":
                    case "CALLAZA_MPHCZ":
                        // Rows above 0 are data rows; clicks on the title row do not change the
                        // selection.
                        if (pVal.Row > 0)
                        {
                            callaza_i_iRow = pVal.Row;
                        }
                        break;

                    case "CALLAZA_MOHU":
                    case "CALLAZA_MOHZ":
                    case "CALLAZA_MOHCZ":
                        // Lower-matrix clicks set the row used by button 9, and in the CZ matrix a
                        // click on Col20 refills that combo filtered by the Col3 code of the
                        // clicked row.
                        if (pVal.Row > 0)
                        {
                            callaza_i_iRowOH = pVal.Row;
                            if (pVal.ItemUID == "CALLAZA_MOHCZ")
                            {
                                if (pVal.ColUID == "Col20")
                                    CALLAZA_m_FillCBItem(10, callaza_i_sMatrixOH, "Col20", this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, callaza_i_sMatrixOH, "Col3", callaza_i_iRowOH));
                            }
                        }
                        break;
                }
            }
            catch { }

            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);

        }
        //********************************************************************************
        //DOUBLE_CLICK - before TRUE
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_MPHU":
                        if (pVal.Row > 0)
                        {
                            // The Col1 value of the double-clicked row is passed to the detail
                            // form through a global variable, which must be set before the form is
                            // created.
                            CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, pVal.ItemUID, "Col1", pVal.Row);
                            // Each pane opens its own detail form (FDPOLU, FDPOLZ or FDPOLCZ),
                            // with this form as its parent object.
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLU", this);
                        }
                        break;
                    case "CALLAZA_MPHZ":
                        if (pVal.Row > 0)
                        {
                            CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, pVal.ItemUID, "Col1", pVal.Row);
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLZ", this);
                        }
                        break;
                    case "CALLAZA_MPHCZ":
                        if (pVal.Row > 0)
                        {
                            CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, pVal.ItemUID, "Col1", pVal.Row);
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLCZ", this);
                        }
                        break;
                }
            }
            catch { }

            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        //********************************************************************************
        //ITEM_PRESSED - before TRUE
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            bool callaza_l_bFreeze = false;
            try
            {
                switch (pVal.ItemUID)
                {
                    // Save in update mode first writes the changed rows, then checks. A failed
                    // header check, or a passed header check followed by a failed row test, sets
                    // "U" so the after-event keeps the form in update mode.
                    case "1": //ulozenie
                        if (pVal.FormMode == ((int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE))
                        {
                            // Rows are written before the checks run, so the stored procedure
                            // checks see the saved values.
                            CALLAZA_m_UpdateFDOH();

                            if (CALLAZA_m_Kontrola())
                            {
                                if (!CALLAZA_m_Test())
                                {
                                    callaza_i_sPriznak = "U";
                                }
                            }
                            else
                            {
                                callaza_i_sPriznak = "U";
                            }
                        }
                        break;
                    // Button 5 adds an item of type M for the selected upper row; without a
                    // selection message _01 is shown, and CALLAZA_m_TestPriznaku may block the add
                    // with its own message.
                    case "5": //vypocet
                        if (callaza_i_iRow > 0)
                        {
                            if (!CALLAZA_m_TestPriznaku("M"))
                            {
                                break;
                            }

                            try
                            {
                                string callaza_l_sEIDOH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIDOH").ToString();

                                // An empty CALLAZA_EIDOH means no header exists yet, so one is
                                // created first; later presses only add items to the existing
                                // header.
                                if (callaza_l_sEIDOH == "")
                                {
                                    // The header is created with flag M whether the button adds
                                    // (M) or removes (D) a row; only button 8 creates it with D.
                                    callaza_l_sEIDOH = CALLAZA_m_OpravneHlasenie(CALLAZA_m_GetIDPovodnehoHlasenia(), "M");

                                    this.CALLAZA_p_SboForm.Freeze(true);
                                    callaza_l_bFreeze = true;

                                    // The new ID must be in the field before the item is added and
                                    // the views reload, since both refresh methods read the ID
                                    // from that field.
                                    CALLAZA_m_SetDOH(callaza_l_sEIDOH);
                                    CALLAZA_m_OpravneHlaseniePolozka(callaza_l_sEIDOH, "M", false);
                                    CALLAZA_m_RefreshTOH();

                                    CALLAZA_m_RefreshMOH();
                                    // Clearing the old condition lets the next code validation
                                    // refill the combos, because the lists were just reloaded with
                                    // the current condition.
                                    callaza_i_sPlatnostCiselnikaOld = "";
                                    CALLAZA_m_FillCB();

                                    // Button 8 only acts while no header exists, so it is disabled
                                    // once one has been created.
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(this.CALLAZA_p_SboForm, "8");
                                }
                                else
                                {
                                    CALLAZA_m_OpravneHlaseniePolozka(callaza_l_sEIDOH, "M", true);
                                }
                                // Reset so the next add needs a fresh selection in the upper
                                // matrix.
                                callaza_i_iRow = 0;
                            }
                            catch { }
                            finally
                            {
                                if (callaza_l_bFreeze)
                                {
                                    this.CALLAZA_p_SboForm.Freeze(false);
                                    this.CALLAZA_p_SboForm.Update();
                                }
                            }
                        }
                        else
                        {
                            // Shown when no upper row is selected.
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                         callaza_i_sFormName,
                                                                        "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
                        }
                        break;
                    // Button 6 adds an item of type D for the selected upper row; the flow matches
                    // button 5, with its own prior check for mode D and message _02.
                    case "6": //zrusit riadok
                        if (callaza_i_iRow > 0)
                        {
                            if (!CALLAZA_m_TestPriznaku("D"))
                            {
                                break;
                            }

                            try
                            {
                                string callaza_l_sEIDOH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIDOH").ToString();

                                if (callaza_l_sEIDOH == "")
                                {
                                    callaza_l_sEIDOH = CALLAZA_m_OpravneHlasenie(CALLAZA_m_GetIDPovodnehoHlasenia(), "M");

                                    this.CALLAZA_p_SboForm.Freeze(true);
                                    callaza_l_bFreeze = true;

                                    CALLAZA_m_SetDOH(callaza_l_sEIDOH);
                                    // The item type passed is D even though the header above was
                                    // created with M.
                                    CALLAZA_m_OpravneHlaseniePolozka(callaza_l_sEIDOH, "D", false);
                                    CALLAZA_m_RefreshTOH();

                                    CALLAZA_m_RefreshMOH();
                                    callaza_i_sPlatnostCiselnikaOld = "";
                                    CALLAZA_m_FillCB();

                                    this.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(this.CALLAZA_p_SboForm, "8");
                                }
                                else
                                {
                                    CALLAZA_m_OpravneHlaseniePolozka(callaza_l_sEIDOH, "D", true);
                                }
                                callaza_i_iRow = 0;
                            }
                            catch { }
                            finally
                            {
                                if (callaza_l_bFreeze)
                                {
                                    this.CALLAZA_p_SboForm.Freeze(false);
                                    this.CALLAZA_p_SboForm.Update();
                                }
                            }
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                         callaza_i_sFormName,
                                                                        "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
                        }
                        break;
                    // Button 8 acts only while no header exists: it creates one with flag D,
                    // closes this form, then reports the item count and opens the created record.
                    case "8": //zrusit celu formu
                        try
                        {
                            string callaza_l_sEIDOH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIDOH").ToString();

                            if (callaza_l_sEIDOH == "")
                            {
                                callaza_l_sEIDOH = CALLAZA_m_OpravneHlasenie(CALLAZA_m_GetIDPovodnehoHlasenia(), "D");
                                // The form is closed before the message, so the message and the
                                // opened record come after this form is gone.
                                this.CALLAZA_p_SboForm.Close();
                                CALLAZA_m_MsgOpravneHlasenie(callaza_l_sEIDOH);
                            }
                        }
                        catch { }
                        break;
                    case "9": //zrusit polozku
                        // Needs a lower row, either clicked or set by the last reload; otherwise
                        // message _03 is shown.
                        if (callaza_i_iRowOH > 0)
                        {
                            try
                            {
                                string callaza_l_sIDPolozkyOH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, this.callaza_i_sMatrixOH, "Col1", callaza_i_iRowOH);

                                // A row with an empty Col1 has no stored item, so nothing is
                                // deleted.
                                if (callaza_l_sIDPolozkyOH != "")
                                {
                                    // The deletion rebuilds the changed-row list with every
                                    // remaining row and clears the row field, so no index is then
                                    // taken out of that rebuilt list.
                                    CALLAZA_m_VymazaniePolozkyOpravnehoHlasenia(callaza_l_sIDPolozkyOH);
                                    if (callaza_FDOH_alRowsChanged.Contains(callaza_i_iRowOH))
                                    {
                                        callaza_FDOH_alRowsChanged.Remove(callaza_i_iRowOH);
                                    }
                                    callaza_i_iRowOH = 0;
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                         callaza_i_sFormName,
                                                                        "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_03");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
                        }
                        break;
                    case "7": //hlavicka
                        // In OK mode the header check runs only for its own effects; its result is
                        // ignored.
                        if (this.CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_OK_MODE)
                        {
                            CALLAZA_m_Kontrola();
                        }
                        break;
                }
            }
            catch (Exception callaza_l_exc)
            {
                // An error while saving or checking keeps the form in update mode, as a failed
                // check does; the error is shown.
                if (pVal.ItemUID == "1" && pVal.FormMode == ((int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE))
                {
                    callaza_i_sPriznak = "U";
                }
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_exc.Message, 1);
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        //********************************************************************************
        //ITEM_PRESSED - before FALSE
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Applies the flag left by the before-action save handler after the default save
                // has run, then clears it so later presses are not affected.
                if (callaza_i_sPriznak == "U")
                {
                    this.CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
                    callaza_i_sPriznak = "";
                }
            }
            catch { }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        //********************************************************************************
        //FORM_CLOSE - before FALSE
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Clears the global UID and, if the EIDOH record has no items left, deletes it
                // after telling the user.
                CALLAZA_GlobalVars.callaza_glo_FDOH = "";
                CALLAZA_m_KontrolaPrazdnejMatice();
            }
            catch { }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        //********************************************************************************
        //vrati ID povodneho hlasenia
        private string CALLAZA_m_GetIDPovodnehoHlasenia()
        {
            // The ID of the upper record, read from the header field; callers quote it when it
            // goes into a select, but the header stored procedure receives it as is.
            return this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIDPH").ToString();
        }
        //********************************************************************************
        //vrati cislo polozky z povodneho hlasenia
        private string CALLAZA_m_GetCisloPolozkyPovodnehoHlasenia()
        {
            string callaza_l_sCisloPolozkyPovodnehoHlasenia = "";
            try
            {
                // Returns "" when no upper row is selected; otherwise the Col2 value of the
                // selected row.
                if (callaza_i_iRow != 0)
                {
                    callaza_l_sCisloPolozkyPovodnehoHlasenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, this.callaza_i_sMatrix, "Col2", callaza_i_iRow);
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
            return callaza_l_sCisloPolozkyPovodnehoHlasenia;
        }
        //********************************************************************************
        //ulozi hlavicku opravneho hlasenia
        private string CALLAZA_m_OpravneHlasenie(string callaza_a_sEIDPH, string callaza_a_sFC)
        {
            // Returns "" when the stored procedure reports an error (after showing it); callers
            // then carry on with that empty ID.
            string callaza_l_sEIDOH = "";
            CALLAZA_ResultSP callaza_l_rsResultSP = null;
            try
            {
                //**********************************************
                //start stored procedure
                CALLAZA_StoredProc callaza_l_clsStoredProc = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                ArrayList callaza_l_alParameterList = new ArrayList();
                // Parameters go in this order: upper record ID, flag (M or D), the global user
                // value and the local currency.
                callaza_l_alParameterList.Add(callaza_a_sEIDPH);
                callaza_l_alParameterList.Add(callaza_a_sFC);
                callaza_l_alParameterList.Add(CALLAZA_GlobalVars.callaza_glo_sPouzivatel);
                callaza_l_alParameterList.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                // The procedure name is built as "sp_" + namespace prefix + add-on code + suffix;
                // the other stored procedure calls in this form use the same scheme.
                callaza_l_rsResultSP = callaza_l_clsStoredProc.CALLAZA_m_RunSP("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_OpravneHlasenie", callaza_l_alParameterList);
                if (callaza_l_rsResultSP.CALLAZA_p_IsError)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rsResultSP.CALLAZA_p_ErrorMsg, 1);
                }
                else
                {
                    // The new ID is read from column IDoprHla of the first result row.
                    callaza_l_sEIDOH = callaza_l_rsResultSP.CALLAZA_p_ResultTable.Rows[0]["IDoprHla"].ToString();
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
            finally
            {
                // Drops the result reference and forces a collection after every call, error or
                // not.
                callaza_l_rsResultSP = null;
                System.GC.Collect();
            }
            return callaza_l_sEIDOH;
        }
        //********************************************************************************
        //vymaze polozku opravneho hlasenia
        private void CALLAZA_m_VymazaniePolozkyOpravnehoHlasenia(string callaza_a_sIDPolozkyOH)
        {
            CALLAZA_ResultSP callaza_l_rsResultSP = null;
            try
            {
                //**********************************************
                //start stored procedure
                CALLAZA_StoredProc callaza_l_clsStoredProc = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                ArrayList callaza_l_alParameterList = new ArrayList();
                // The item ID is parsed to an integer before it is passed, followed by the fixed
                // flag N.
                callaza_l_alParameterList.Add(CALLAZA_m_ParseInt(callaza_a_sIDPolozkyOH));
                callaza_l_alParameterList.Add("N");

                callaza_l_rsResultSP = callaza_l_clsStoredProc.CALLAZA_m_RunSP("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprPolozky", callaza_l_alParameterList);
                if (callaza_l_rsResultSP.CALLAZA_p_IsError)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rsResultSP.CALLAZA_p_ErrorMsg, 1);
                }
                else
                {
                    CALLAZA_m_RefreshTOH();
                    CALLAZA_m_RefreshMOH();
                    // After the reload every remaining row is marked as changed: if three rows
                    // remain the list becomes 1, 2, 3, so the next save rewrites all of them.
                    callaza_FDOH_alRowsChanged.Clear();
                    int callaza_l_iRows = ((SAPbouiCOM.Matrix)this.CALLAZA_p_SboForm.Items.Item(this.callaza_i_sMatrixOH).Specific).RowCount;
                    for (int i = 1; i <= callaza_l_iRows; i++)
                    {
                        callaza_FDOH_alRowsChanged.Add(i);
                    }
                    // Overrides the row count that the reload just stored, so button 9 needs a new
                    // click.
                    callaza_i_iRowOH = 0;
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
            finally
            {
                callaza_l_rsResultSP = null;
                System.GC.Collect();
            }
        }
        //********************************************************************************
        //ulozi polozku opravneho hlasenia
        private void CALLAZA_m_OpravneHlaseniePolozka(string callaza_a_sEIDOH, string callaza_a_sTypPol, bool callaza_a_bRefresh)
        {
            CALLAZA_ResultSP callaza_l_rsResultSP = null;
            try
            {
                //**********************************************
                //start stored procedure
                CALLAZA_StoredProc callaza_l_clsStoredProc = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                ArrayList callaza_l_alParameterList = new ArrayList();
                callaza_l_alParameterList.Add(callaza_a_sEIDOH);
                // The second parameter is the Col1 value of the selected upper row, so callers
                // must have checked that callaza_i_iRow is above 0.
                callaza_l_alParameterList.Add(this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, this.callaza_i_sMatrix, "Col1", callaza_i_iRow));
                callaza_l_alParameterList.Add(callaza_a_sTypPol);

                callaza_l_rsResultSP = callaza_l_clsStoredProc.CALLAZA_m_RunSP("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_OpravneHlaseniePolozka", callaza_l_alParameterList);
                if (callaza_l_rsResultSP.CALLAZA_p_IsError)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rsResultSP.CALLAZA_p_ErrorMsg, 1);
                }
                else if (callaza_a_bRefresh)
                {
                    // With refresh false the caller reloads the views itself after setting the
                    // header field; with true the views are reloaded here.
                    CALLAZA_m_RefreshTOH();
                    CALLAZA_m_RefreshMOH();
                    this.CALLAZA_p_SboForm.Update();
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
            finally
            {
                callaza_l_rsResultSP = null;
                System.GC.Collect();
            }
        }
        //********************************************************************************
        //refresh TOH
        private void CALLAZA_m_RefreshTOH()
        {
            string callaza_l_sSelect = "";
            string callaza_l_sAllText = "";
            string callaza_l_sEIDOH = "";
            try
            {
                // Builds the text shown in CALLAZA_TOH for the current header by filling the
                // cached select 4 and taking its first value.
                callaza_l_sEIDOH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIDOH").ToString();

                //kvoli defaultnemu oznaceniu priznaku ako U sa v selecte muselo nahradit %3% na aktulany parameter 
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_RefreshTOH_01");
                // The message resource holds three labels separated by ';', which fill %par1% to
                // %par3%; with fewer than three parts the indexing below throws.
                string[] callaza_l_sLabels = callaza_i_sErrMsg.Split(new char[] { ';' });

                callaza_l_sSelect = this.callaza_i_sSelectOprHlas;
                callaza_l_sSelect = callaza_l_sSelect.Replace("%par1%", callaza_l_sLabels[0]);
                callaza_l_sSelect = callaza_l_sSelect.Replace("%par2%", callaza_l_sLabels[1]);
                callaza_l_sSelect = callaza_l_sSelect.Replace("%par3%", callaza_l_sLabels[2]);
                // The messages language and the EIDOH value are put in as they are, without
                // quoting.
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(S_EIDOH@)", callaza_l_sEIDOH);

                callaza_l_sAllText = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect);
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_TOH", callaza_l_sAllText);
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
        }
        //********************************************************************************
        //nastavenie EIDOH
        private void CALLAZA_m_SetDOH(string callaza_a_sEIDOH)
        {
            try
            {
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIDOH", callaza_a_sEIDOH);
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
        }
        //********************************************************************************
        //refresh MOH
        private void CALLAZA_m_RefreshMOH()
        {
            string callaza_l_sSelect = "";
            string callaza_l_sEIDOH = "";
            try
            {
                // Each pane uses its own select (5, 6 or 9). The matrix is cleared and refilled
                // from it, and its columns are re-fitted.
                switch (this.CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                        callaza_l_sSelect = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
                        break;
                    case 2:
                        callaza_l_sSelect = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
                        break;
                    case 3:
                        callaza_l_sSelect = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 9);
                        break;
                }

                callaza_l_sEIDOH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIDOH").ToString();
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(S_EIDOH@)", callaza_l_sEIDOH);
                // Cleared before the fill, so the matrix holds only rows of the current header.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(this.CALLAZA_p_SboForm, this.callaza_i_sMatrixOH);
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(this.CALLAZA_p_SboForm, this.callaza_i_sMatrixOH, callaza_l_sSelect);
                this.CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(this.CALLAZA_p_SboForm, this.callaza_i_sMatrixOH);
                this.CALLAZA_p_Matrixes[this.callaza_i_sMatrixOH].CALLAZA_p_SboMatrix.AutoResizeColumns();
                // The last row becomes the default target of button 9: after a reload with 4 rows
                // it is 4, and with none it is 0.
                callaza_i_iRowOH = this.CALLAZA_p_Matrixes[this.callaza_i_sMatrixOH].CALLAZA_p_SboMatrix.RowCount;
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
        }
        //********************************************************************************
        //metoda pre naplnenie CB
        private void CALLAZA_m_FillCB()
        {
            try
            {
                // Panes 1 and 3 fill selects 1 to 3 into Col6, Col9 and Col11; pane 2 fills
                // selects 1 and 2 into Col5 and Col8. The condition-dependent lists are then
                // refilled for the current lower row.
                if (this.CALLAZA_p_SboForm.PaneLevel == 1)
                {
                    CALLAZA_m_FillCBItem(1, this.callaza_i_sMatrixOH, "Col6");
                    CALLAZA_m_FillCBItem(2, this.callaza_i_sMatrixOH, "Col9");
                    CALLAZA_m_FillCBItem(3, this.callaza_i_sMatrixOH, "Col11");
                }
                else if (this.CALLAZA_p_SboForm.PaneLevel == 3)
                {
                    CALLAZA_m_FillCBItem(1, this.callaza_i_sMatrixOH, "Col6");
                    CALLAZA_m_FillCBItem(2, this.callaza_i_sMatrixOH, "Col9");
                    CALLAZA_m_FillCBItem(3, this.callaza_i_sMatrixOH, "Col11");
                }
                else
                {
                    CALLAZA_m_FillCBItem(1, this.callaza_i_sMatrixOH, "Col5");
                    CALLAZA_m_FillCBItem(2, this.callaza_i_sMatrixOH, "Col8");
                }
                // Uses the row set by the latest reload, which is the last row of the matrix.
                CALLAZA_m_FillCBRefresh(callaza_i_iRowOH);
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
        }
        //********************************************************************************
        //metoda pre naplnenie CB pri zmene
        private void CALLAZA_m_FillCBRefresh(int callaza_a_iRow)
        {
            try
            {

                // Fills the lists that depend on the validity condition: pane 1 fills selects 4 to
                // 8, pane 3 also fills 9 and 10, and pane 2 has none.
                if (this.CALLAZA_p_SboForm.PaneLevel == 1)
                {
                    CALLAZA_m_FillCBItem(4, this.callaza_i_sMatrixOH, "Col10");
                    CALLAZA_m_FillCBItem(5, this.callaza_i_sMatrixOH, "Col14");
                    CALLAZA_m_FillCBItem(6, this.callaza_i_sMatrixOH, "Col15");
                    CALLAZA_m_FillCBItem(7, this.callaza_i_sMatrixOH, "Col16");
                    CALLAZA_m_FillCBItem(8, this.callaza_i_sMatrixOH, "Col17");

                }
                else if (this.CALLAZA_p_SboForm.PaneLevel == 3)
                {
                    CALLAZA_m_FillCBItem(4, this.callaza_i_sMatrixOH, "Col10");
                    CALLAZA_m_FillCBItem(5, this.callaza_i_sMatrixOH, "Col14");
                    CALLAZA_m_FillCBItem(6, this.callaza_i_sMatrixOH, "Col15");
                    CALLAZA_m_FillCBItem(7, this.callaza_i_sMatrixOH, "Col16");
                    CALLAZA_m_FillCBItem(8, this.callaza_i_sMatrixOH, "Col17");
                    CALLAZA_m_FillCBItem(9, this.callaza_i_sMatrixOH, "Col19");

                    // List 10 is also filtered by the Col3 code of the given row, so it differs
                    // per row and is refilled on each Col20 click.
                    CALLAZA_m_FillCBItem(10, this.callaza_i_sMatrixOH, "Col20", this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, callaza_i_sMatrixOH, "Col3", callaza_a_iRow));
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
        }
        //********************************************************************************
        //metoda pre naplnenie CB
        private void CALLAZA_m_FillCBItem(int callaza_a_iCisloSelectu, string callaza_a_sMatrixToFill, string callaza_a_sColumnToFill)
        {
            string callaza_l_sSelect = "";
            DataTable callaza_l_dtData = null;
            try
            {
                // Selects are numbered entries in CALLAZA_CISELNIKY.xml under the add-on's SQL
                // directory, read on each call.
                callaza_l_sSelect = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_CISELNIKY.xml", callaza_a_iCisloSelectu);
                // Every occurrence of "callaza_parameter" is replaced with the current validity
                // condition.
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter", this.callaza_i_sPlatnostCiselnika);
                // The result table fills the combo of the given matrix column.
                callaza_l_dtData = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);
                CALLAZA_p_Bussiness.CALLAZA_m_FillComboBoxInMatrix(this.CALLAZA_p_SboForm, callaza_a_sMatrixToFill, callaza_a_sColumnToFill, callaza_l_dtData);
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
        }
        //********************************************************************************
        //metoda pre naplnenie CB
        private void CALLAZA_m_FillCBItem(int callaza_a_iCisloSelectu, string callaza_a_sMatrixToFill, string callaza_a_sColumnToFill, string callaza_a_sCond2)
        {
            string callaza_l_sSelect = "";
            DataTable callaza_l_dtData = null;
            try
            {
                callaza_l_sSelect = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_CISELNIKY.xml", callaza_a_iCisloSelectu);
                // "callaza_parameter1" is replaced before "callaza_parameter2" would be matched
                // separately. The reverse order would not matter here, because "1" and "2" differ.
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", this.callaza_i_sPlatnostCiselnika);
                // The extra filter value is quoted, while the validity condition is inserted as it
                // is.
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlLiteral(callaza_a_sCond2));
                callaza_l_dtData = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);
                CALLAZA_p_Bussiness.CALLAZA_m_FillComboBoxInMatrix(this.CALLAZA_p_SboForm, callaza_a_sMatrixToFill, callaza_a_sColumnToFill, callaza_l_dtData);
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
        }
        //********************************************************************************
        //Convert Currency
        private void CALLAZA_m_ConvertCurrency(DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
        {
            try
            {
                // The rate is looked up here only to decide whether to compute; when a rate
                // exists, CALLAZA_m_CalculateSum looks it up again through CALLAZA_m_GetSumS.
                this.CALLAZA_p_SboForm.Freeze(true);
                // An empty rate leaves the local amount cell unchanged.
                if (CALLAZA_m_GetCurrencyRate(callaza_a_dtChangedRow.Rows[0]) != "")
                {
                    CALLAZA_m_CalculateSum(callaza_a_dtChangedRow, callaza_a_iRow);
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
            finally
            {
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboForm.Update();
            }
        }
        //********************************************************************************
        //Convert Currency
        private void CALLAZA_m_ConvertCurrencyCZ(DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
        {
            try
            {
                this.CALLAZA_p_SboForm.Freeze(true);
                if (CALLAZA_m_GetCurrencyRateCZ(callaza_a_dtChangedRow.Rows[0]) != "")
                {
                    CALLAZA_m_CalculateSumCZ(callaza_a_dtChangedRow, callaza_a_iRow);
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
            finally
            {
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboForm.Update();
            }
        }
        //********************************************************************************
        //Get CurrencyRate
        private string CALLAZA_m_GetCurrencyRate(DataRow callaza_a_drChangedRow)
        {
            string callaza_l_sKurz = "";
            try
            {
                string callaza_l_sCurrName = "";
                string callaza_l_sDatFYYYYMMDD = "";
                // The currency and date columns are found by caption (S_CURR, S_DATF) because
                // their column IDs differ per matrix.
                foreach (DataColumn callaza_l_column in callaza_a_drChangedRow.Table.Columns)
                {
                    if (callaza_l_column.Caption == "S_CURR")
                    {
                        callaza_l_sCurrName = callaza_l_column.ColumnName;
                    }
                    if (callaza_l_column.Caption == "S_DATF")
                    {
                       callaza_l_sDatFYYYYMMDD = callaza_l_column.ColumnName;
                    }
                }

                callaza_l_sCurrName = callaza_a_drChangedRow[callaza_l_sCurrName].ToString();
                // A row in the local currency gets rate "1" without a query.
                if (callaza_l_sCurrName != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_l_sDatFYYYYMMDD = callaza_a_drChangedRow[callaza_l_sDatFYYYYMMDD].ToString();

                    string callaza_l_sSelect = this.callaza_i_sSelectCurrencyRate;
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_l_sCurrName));
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlLiteral(callaza_l_sDatFYYYYMMDD));

                    callaza_l_sKurz = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect);
                    // No stored rate for that currency and date: the rate list is opened with this
                    // form as the caller, and "" is returned, so no amount is computed.
                    if (callaza_l_sKurz == "")
                    {
                        //nastavenie povinnej formy, z ktorej sa otvorilo aktualne okno
                        this.CALLAZA_p_CallerForm = this;

                        this.CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListok(callaza_l_sCurrName, callaza_l_sDatFYYYYMMDD);
                    }
                }
                else
                {
                    // "1" keeps the amount unchanged in both direct and indirect mode.
                    callaza_l_sKurz = "1";
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
            return callaza_l_sKurz;
        }
        //********************************************************************************
        //Get CurrencyRate
        private string CALLAZA_m_GetCurrencyRateCZ(DataRow callaza_a_drChangedRow)
        {
            string callaza_l_sKurz = "";
            try
            {
                string callaza_l_sCurrName = "";
                string callaza_l_sDatFYYYYMMDD = "";
                foreach (DataColumn callaza_l_column in callaza_a_drChangedRow.Table.Columns)
                {
                    if (callaza_l_column.Caption == "S_CURR")
                    {
                        callaza_l_sCurrName = callaza_l_column.ColumnName;
                    }
                    if (callaza_l_column.Caption == "S_DATF")
                    {
                        callaza_l_sDatFYYYYMMDD = callaza_l_column.ColumnName;
                    }
                }

                callaza_l_sCurrName = callaza_a_drChangedRow[callaza_l_sCurrName].ToString();
                if (callaza_l_sCurrName != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_l_sDatFYYYYMMDD = callaza_a_drChangedRow[callaza_l_sDatFYYYYMMDD].ToString();

                    string callaza_l_sSelect = this.callaza_i_sSelectCurrencyRateCZ;

                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_l_sCurrName));
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlLiteral(callaza_l_sDatFYYYYMMDD));
                    // The date string is split by position: its first four characters and the next
                    // two fill the third and fourth placeholders.
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlLiteral(callaza_l_sDatFYYYYMMDD.Substring(0,4)));
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter4", CALLAZA_m_SqlLiteral(callaza_l_sDatFYYYYMMDD.Substring(4, 2)));

                    DataTable callaza_l_dtKurz = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);

                    if (callaza_l_dtKurz.Rows.Count > 0)
                    {
                        // In direct mode the rate is KURZ divided by KOEF, so KURZ 2550 with KOEF
                        // 100 gives 25.5; otherwise KURZ is used as stored.
                        if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                        {
                            decimal callaza_l_dKurz = CALLAZA_m_ParseDecimal(callaza_l_dtKurz.Rows[0]["U_CALLAZA_KURZ"].ToString());
                            decimal callaza_l_dKoef = CALLAZA_m_ParseDecimal(callaza_l_dtKurz.Rows[0]["U_CALLAZA_KOEF"].ToString());
                            callaza_l_sKurz = (callaza_l_dKurz/callaza_l_dKoef).ToString();
                        }
                        else
                            callaza_l_sKurz = callaza_l_dtKurz.Rows[0]["U_CALLAZA_KURZ"].ToString(); 
                    }

                    // With no rate row the CZ rate list is opened and "" is returned.
                    if (callaza_l_sKurz == "")
                    {
                        this.CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListokCZ();
                    }
                }
                else
                {
                    callaza_l_sKurz = "1";
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
            return callaza_l_sKurz;
        }
        //********************************************************************************
        //prepocet sumy v lokalnej mene
        private void CALLAZA_m_CalculateSum(DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
        {
            try
            {
                // Panes 1 and 3 write the local amount to Col7, pane 2 to Col6.
                switch (this.CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                    case  3:
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(this.CALLAZA_p_SboForm, this.callaza_i_sMatrixOH, "Col7", callaza_a_iRow, CALLAZA_m_GetSumS(callaza_a_dtChangedRow.Rows[0]));
                        break;
                    case 2:
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(this.CALLAZA_p_SboForm, this.callaza_i_sMatrixOH, "Col6", callaza_a_iRow, CALLAZA_m_GetSumS(callaza_a_dtChangedRow.Rows[0]));
                        break;
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
        }
        //********************************************************************************
        //prepocet sumy v lokalnej mene
        private void CALLAZA_m_CalculateSumCZ(DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
        {
            string callaza_l_sMatrixOH = "";
            try
            {
                // Always writes to the CZ matrix, since only the CZ handlers call this.
                callaza_l_sMatrixOH = "CALLAZA_MOHCZ";
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(this.CALLAZA_p_SboForm, callaza_l_sMatrixOH, "Col7", callaza_a_iRow, CALLAZA_m_GetSumSCZ(callaza_a_dtChangedRow.Rows[0]));
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
        }
        //********************************************************************************
        //count SUMS
        private string CALLAZA_m_GetSumS(DataRow callaza_a_drChangedRow)
        {
            string callaza_l_sSumS = "";
            try
            {
                // Called first, so the parsing and ToString below run under the culture this
                // method sets.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                string callaza_l_sKurz = CALLAZA_m_GetCurrencyRate(callaza_a_drChangedRow);

                if (callaza_l_sKurz != "")
                {
                    string callaza_l_sSumF = "";
                    // The foreign amount is Col5 in panes 1 and 3 and Col4 in pane 2.
                    switch (this.CALLAZA_p_SboForm.PaneLevel)
                    {
                        case 1:
                        case 3:
                            callaza_l_sSumF = callaza_a_drChangedRow["Col5"].ToString();
                            break;
                        case 2:
                            callaza_l_sSumF = callaza_a_drChangedRow["Col4"].ToString();
                            break;
                    }

                    decimal callaza_l_dSumS;
                    // Direct rates multiply and indirect rates divide: amount 100 at rate 25.5
                    // gives 2550 direct, or 3.9215… indirect, which rounds to 3.92 with two
                    // decimals.
                    if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                    {
                        callaza_l_dSumS = CALLAZA_m_ParseDecimal(callaza_l_sSumF) * CALLAZA_m_ParseDecimal(callaza_l_sKurz);
                    }
                    else
                    {
                        callaza_l_dSumS = CALLAZA_m_ParseDecimal(callaza_l_sSumF) / CALLAZA_m_ParseDecimal(callaza_l_sKurz);
                    }

                    // Rounds to the TotalsAccuracy decimals read at form load.
                    callaza_l_dSumS = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(callaza_l_dSumS, CALLAZA_m_ParseInt(this.callaza_i_sSumDec));
                    callaza_l_sSumS = callaza_l_dSumS.ToString();
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
            return callaza_l_sSumS;
        }
        //********************************************************************************
        //count SUMS
        private string CALLAZA_m_GetSumSCZ(DataRow callaza_a_drChangedRow)
        {
            string callaza_l_sSumS = "";
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                string callaza_l_sKurz = CALLAZA_m_GetCurrencyRateCZ(callaza_a_drChangedRow);

                if (callaza_l_sKurz != "")
                {
                    // Same computation as CALLAZA_m_GetSumS, with the amount always in Col5 and
                    // the rate from the CZ lookup.
                    string callaza_l_sSumF = callaza_a_drChangedRow["Col5"].ToString();

                    decimal callaza_l_dSumS;
                    if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                    {
                        callaza_l_dSumS = CALLAZA_m_ParseDecimal(callaza_l_sSumF) * CALLAZA_m_ParseDecimal(callaza_l_sKurz);
                    }
                    else
                    {
                        callaza_l_dSumS = CALLAZA_m_ParseDecimal(callaza_l_sSumF) / CALLAZA_m_ParseDecimal(callaza_l_sKurz);
                    }

                    callaza_l_dSumS = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(callaza_l_dSumS, CALLAZA_m_ParseInt(this.callaza_i_sSumDec));
                    callaza_l_sSumS = callaza_l_dSumS.ToString();
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
            return callaza_l_sSumS;
        }
        //********************************************************************************
        //update FDOH
        private void CALLAZA_m_UpdateFDOH()
        {
            string callaza_l_sColDel = "";

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // Reads only the rows in the changed-row list, so rows never touched by combo or
                // validate are not written.
                DataTable callaza_l_dtMatrix = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecords(this.CALLAZA_p_SboForm, this.callaza_i_sMatrixOH, this.callaza_FDOH_alRowsChanged);

                //ziskanie nazvu matrix stlpca pre pole S_DEL
                foreach (DataColumn callaza_l_column in callaza_l_dtMatrix.Columns)
                {
                    // The delete-mark column is found by caption S_DEL; rows marked Y are skipped
                    // entirely.
                    if (callaza_l_column.Caption == "S_DEL")
                    {
                        callaza_l_sColDel = callaza_l_column.ColumnName;
                        break;
                    }
                }

                // One record object for table CALLAZA_IHLA1 is reused; every kept row sets its
                // Code and fields and is then added or updated.
                CALLAZA_Record callaza_l_rec = new CALLAZA_Record(CALLAZA_p_AddOn.CALLAZA_p_SboCompany, "CALLAZA_IHLA1");
                foreach (DataRow callaza_l_row in callaza_l_dtMatrix.Rows)
                {
                    // Only rows whose delete mark is not "Y" are written.
                    if (callaza_l_row[callaza_l_sColDel].ToString() != "Y")
                    {
                        // The key is the Col1 value brought to 8 characters by
                        // CALLAZA_m_DoplnNaPocetZnakov.
                        callaza_l_rec.CALLAZA_p_Code = this.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_row["Col1"].ToString(), 8);
                        foreach (DataColumn callaza_l_col in callaza_l_row.Table.Columns)
                        {
                            // The date is converted from SQL form to SAP form and back to SQL form
                            // before storing.
                            if (callaza_l_col.Caption == "S_DATF")
                            {
                                string callaza_l_sFieldName = CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(callaza_l_col.Caption);

                                string callaza_l_sConvertedDate = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_row[callaza_l_col].ToString());
                                callaza_l_sConvertedDate = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_l_sConvertedDate, true, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                                callaza_l_rec.CALLAZA_m_SetUserFieldAndValue(callaza_l_sFieldName, callaza_l_sConvertedDate);
                            }

                            else if (callaza_l_col.Caption == "S_DO")
                            {
                                if (this.CALLAZA_p_SboForm.PaneLevel == 1 || this.CALLAZA_p_SboForm.PaneLevel == 3)
                                {
                                    string callaza_l_sDo = callaza_l_row[callaza_l_col].ToString();
                                    string callaza_l_sDOB;
                                    string callaza_l_sDOA;

                                    // In panes 1 and 3 the S_DO value is split into two fields by
                                    // character: "31" gives "3" and "1", "4" gives "4" and "0",
                                    // and "" gives two empty values. Characters beyond the second
                                    // are dropped.
                                    switch (callaza_l_sDo.Length)
                                    {
                                        case 0:
                                            callaza_l_sDOA = "";
                                            callaza_l_sDOB = "";
                                            break;
                                        case 1:
                                            callaza_l_sDOA = callaza_l_sDo.Substring(0, 1);
                                            callaza_l_sDOB = "0";
                                            break;
                                        default:
                                            callaza_l_sDOA = callaza_l_sDo.Substring(0, 1);
                                            callaza_l_sDOB = callaza_l_sDo.Substring(1, 1);
                                            break;
                                    }

                                    callaza_l_rec.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_DOA", callaza_l_sDOA);
                                    callaza_l_rec.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_DOB", callaza_l_sDOB);
                                }
                            }

                            else if (callaza_l_col.Caption.IndexOf("#") == -1)
                            {
                                // Any other caption without '#' maps to a user field through
                                // CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName; captions with '#'
                                // are not stored.
                                string callaza_l_sFieldName = CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(callaza_l_col.Caption);
                                callaza_l_rec.CALLAZA_m_SetUserFieldAndValue(callaza_l_sFieldName, callaza_l_row[callaza_l_col].ToString());
                            }
                        }
                        //add/update record
                        CALLAZA_RecordResult callaza_l_rr = callaza_l_rec.CALLAZA_m_Update();
                        // A failed row shows its error and the loop goes on with the next row.
                        if (callaza_l_rr.CALLAZA_p_IsError)
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rr.CALLAZA_p_ErrorMsg, 1);
                        }
                    }
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
        }
        //********************************************************************************
        //kontrola
        private bool CALLAZA_m_Kontrola()
        {
            bool callaza_l_bReturn = false;
            try
            {
                string callaza_l_sEIDOH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIDOH").ToString();

                // With no header yet the check returns false, so a save before any item exists
                // sets the update flag.
                if (callaza_l_sEIDOH != "")
                {
                    // Returns whatever m_TestX gives for the header ID with the arguments "0", "H"
                    // and true.
                    callaza_l_bReturn = this.CALLAZA_p_Bussiness.m_TestX(callaza_l_sEIDOH, "0", "H", true);
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
            return callaza_l_bReturn;
        }
        //********************************************************************************
        //kontrola prazdnej matice
        private void CALLAZA_m_KontrolaPrazdnejMatice()
        {
            try
            {
                string callaza_l_sEIDOH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIDOH").ToString();

                if (callaza_l_sEIDOH != "")
                {
                    // Select 12 counts the rows of the header; the ID is put in without quoting.
                    string callaza_l_sSelect = callaza_i_sSelectPocetRiadkov.Replace("callaza_parameter", callaza_l_sEIDOH);

                    // A count that parses to 0 means the header has no items, so it is reported
                    // and deleted.
                    if (CALLAZA_m_ParseInt(this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect)) == 0)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                     callaza_i_sFormName,
                                                                    "CALLAZA_m_KontrolaPrazdnejMatice_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);

                        // Deletes the header through the _VymazanieOprHlasenia stored procedure.
                        CALLAZA_m_VymazanieHlasenia(callaza_l_sEIDOH);
                    }
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
        }
        //********************************************************************************
        //Vymazanie hlasenia
        private void CALLAZA_m_VymazanieHlasenia(string callaza_a_sEIDOH)
        {
            try
            {
                //**********************************************
                //start stored procedure
                CALLAZA_StoredProc callaza_l_clsStoredProc = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                ArrayList callaza_l_alParameterList = new ArrayList();
                // The header ID is the only parameter; an error is shown but not thrown.
                callaza_l_alParameterList.Add(callaza_a_sEIDOH);

                CALLAZA_ResultSP callaza_l_rsResultSP = callaza_l_clsStoredProc.CALLAZA_m_RunSP("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprHlasenia", callaza_l_alParameterList);
                if (callaza_l_rsResultSP.CALLAZA_p_IsError)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rsResultSP.CALLAZA_p_ErrorMsg, 1);
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
        }
        //********************************************************************************
        //MSGBOX - Opravne hlasenie na ...
        private void CALLAZA_m_MsgOpravneHlasenie(string callaza_a_sEIDOH)
        {
            try
            {
                // Select 13 gives the item count that fills %par1% of the message.
                string callaza_l_sSelect = callaza_i_sSelectPocetPoloziek.Replace("callaza_parameter", callaza_a_sEIDOH);
                string callaza_l_sPocetPoloziek = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect);

                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,"CALLAZA_m_MsgOpravneHlasenie_01");
                // The count is put in as the text returned by the query.
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_sPocetPoloziek);
                
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);

                // Opens the created record with this form as its caller after the message is
                // closed.
                CALLAZA_p_Bussiness.CALLAZA_m_OpenFDHL(callaza_a_sEIDOH, this);
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
        }
        //********************************************************************************
        //pole pre konvertovanie MatrixColumn Name na UDFName: U_CALLAZA_XXXX
        private string CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(string callaza_a_sItemUID)
        {
            // Takes the caption part after the last underscore and removes "@". For example
            // "S_EIDOH@" becomes "U_CALLAZA_EIDOH".
            int callaza_l_iPosUnderScore = callaza_a_sItemUID.LastIndexOf("_");
            string callaza_l_sConvertedColumnName = "U_CALLAZA_" + callaza_a_sItemUID.Substring(callaza_l_iPosUnderScore + 1);
            callaza_l_sConvertedColumnName = callaza_l_sConvertedColumnName.Replace("@", "");
            return callaza_l_sConvertedColumnName;
        }
        //********************************************************************************
        //zdvojenie apostrofov pre hodnotu vkladanu do SQL retazca
        private static string CALLAZA_m_SqlLiteral(string callaza_a_sValue)
        {
            // Doubles single quotes for values put between quotes in select templates, so a'b
            // becomes a''b; null becomes "".
            return callaza_a_sValue == null ? "" : callaza_a_sValue.Replace("'", "''");
        }
        //********************************************************************************
        //Test Priznaku
        private bool CALLAZA_m_TestPriznaku(string a_sMode)
        {
            bool callaza_l_bRet = true;
            DataTable callaza_l_dt = null;
            
            try
            {
                // Select 7 returns rows for the upper record and the item number of the selected
                // upper row; each row's OPER and U_CALLAZA_STAV decide whether the requested mode
                // is blocked.
                string callaza_l_sSelect = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 7);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(S_EIDPH@)", CALLAZA_m_SqlLiteral(CALLAZA_m_GetIDPovodnehoHlasenia()));
                // The item number comes from the selected upper row, or "" when none is selected.
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(S_CPPH)", CALLAZA_m_SqlLiteral(CALLAZA_m_GetCisloPolozkyPovodnehoHlasenia()));

                ArrayList callaza_l_al = new ArrayList();
                callaza_l_dt = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);

                if (callaza_l_dt != null && callaza_l_dt.Rows.Count > 0)
                {
                    foreach (DataRow callaza_l_row in callaza_l_dt.Rows)
                    {
                        // The key is mode + OPER + STAV: mode M with OPER D and STAV O gives "MDO"
                        // and message _01; DDO gives _02; MMR and DMR give _03; MDR and DDR give
                        // _04. Any other key adds nothing.
                        switch (a_sMode + callaza_l_row["OPER"].ToString() + callaza_l_row["U_CALLAZA_STAV"].ToString())
                        {
                            case "MDO":
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                     callaza_i_sFormName,
                                                                    "CALLAZA_m_TestPriznaku_01");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_row["U_CALLAZA_CISH"].ToString());
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_l_row["U_CALLAZA_OPR"].ToString());
                                callaza_l_al.Add(callaza_i_sErrMsg);
                                break;

                            case "DDO":
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                     callaza_i_sFormName,
                                                                    "CALLAZA_m_TestPriznaku_02");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_row["U_CALLAZA_CISH"].ToString());
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_l_row["U_CALLAZA_OPR"].ToString());
                                callaza_l_al.Add(callaza_i_sErrMsg);
                                break;

                            // Messages _03 and _04 apply to both modes, unlike _01 and _02.
                            case "MMR":
                            case "DMR":
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                     callaza_i_sFormName,
                                                                    "CALLAZA_m_TestPriznaku_03");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_row["U_CALLAZA_CISH"].ToString());
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_l_row["U_CALLAZA_OPR"].ToString());
                                callaza_l_al.Add(callaza_i_sErrMsg);
                                break;

                            case "MDR":
                            case "DDR":
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                     callaza_i_sFormName,
                                                                    "CALLAZA_m_TestPriznaku_04");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_row["U_CALLAZA_CISH"].ToString());
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_l_row["U_CALLAZA_OPR"].ToString());
                                callaza_l_al.Add(callaza_i_sErrMsg);
                                break;
                            
                            default:
                                break;
                        }
                    }
                }

                // Any collected message blocks the action, and all messages are shown together in
                // one box.
                if (callaza_l_al.Count > 0)
                {
                    callaza_l_bRet = false;
                    String callaza_l_sMessages = "";
                    foreach (string callaza_l_sMessage in callaza_l_al)
                    {
                        // Each message gets a %% separator, the trailing one is cut off, then
                        // every %% becomes a line break: A and B give "A%%B%%", then "A%%B", then
                        // A and B on separate lines.
                        callaza_l_sMessages = callaza_l_sMessages + callaza_l_sMessage + "%%";
                    }

                    if (callaza_l_sMessages != "")
                    {
                        callaza_l_sMessages = callaza_l_sMessages.Substring(0, callaza_l_sMessages.Length - 2);
                    }

                    callaza_i_sErrMsg = callaza_l_sMessages.Replace("%%", "\r\n");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
            finally
            {
                this.CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_dt);
            }
            return callaza_l_bRet;
        }
        //********************************************************************************
        //Test Row
        private bool CALLAZA_m_TestRow(DataRow callaza_a_drRow, int callaza_a_iRow)
        {
            bool callaza_l_bRet = true;
            
            string callaza_l_sSumF = "";
            string callaza_l_sSumS = "";
            string callaza_l_sDatFYYYYMMDD = "";
            string callaza_l_sCurrName = "";
            string callaza_l_sKurz = "";
            decimal callaza_l_dSumS = 0;

            try
            {
                // Columns are found by caption (S_SUMF, S_SUMS, S_DATF, S_CURR), as in the rate
                // lookup, so this works for all three matrices.
                foreach (DataColumn callaza_l_column in callaza_a_drRow.Table.Columns)
                {
                    if (callaza_l_column.Caption == "S_SUMF")
                    {
                        callaza_l_sSumF = callaza_l_column.ColumnName;
                    }
                    if (callaza_l_column.Caption == "S_SUMS")
                    {
                        callaza_l_sSumS = callaza_l_column.ColumnName;
                    }
                    if (callaza_l_column.Caption == "S_DATF")
                    {
                        callaza_l_sDatFYYYYMMDD = callaza_l_column.ColumnName;
                    }
                    if (callaza_l_column.Caption == "S_CURR")
                    {
                        callaza_l_sCurrName = callaza_l_column.ColumnName;
                    }
                }

                callaza_l_sSumF = callaza_a_drRow[callaza_l_sSumF].ToString();
                callaza_l_sSumS = callaza_a_drRow[callaza_l_sSumS].ToString();
                callaza_l_sDatFYYYYMMDD = callaza_a_drRow[callaza_l_sDatFYYYYMMDD].ToString();
                callaza_l_sCurrName = callaza_a_drRow[callaza_l_sCurrName].ToString();

                // The rate comes from the business object, not from the cached selects; pane 3
                // with the flag set passes the date plus its year and month parts to the CZ
                // variant.
                if (this.CALLAZA_p_SboForm.PaneLevel == 3)
                {
                    if (!_bColnyKurz)
                        callaza_l_sKurz = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrencyRate(callaza_l_sDatFYYYYMMDD, callaza_l_sCurrName);
                    else
                        callaza_l_sKurz = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrencyRateCZ(callaza_l_sDatFYYYYMMDD, callaza_l_sCurrName, callaza_l_sDatFYYYYMMDD.Substring(0, 4), callaza_l_sDatFYYYYMMDD.Substring(4, 2));
                }
                else
                    callaza_l_sKurz = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrencyRate(callaza_l_sDatFYYYYMMDD, callaza_l_sCurrName);
                
                // Rate "0" means none was found: the matching rate list opens with this form as
                // caller, and the row fails.
                if(callaza_l_sKurz == "0")
                {
                    //nastavenie povinnej formy, z ktorej sa otvorilo aktualne okno
                    this.CALLAZA_p_CallerForm = this;

                    if (this.CALLAZA_p_SboForm.PaneLevel == 3)
                    {
                        if (!_bColnyKurz)
                            this.CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListok(callaza_l_sCurrName, callaza_l_sDatFYYYYMMDD);
                        else
                            this.CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListokCZ();
                    }
                    else
                        this.CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListok(callaza_l_sCurrName, callaza_l_sDatFYYYYMMDD);
                    
                    callaza_l_bRet = false;
                }
                else
                {
                    // The amount is recomputed as in CALLAZA_m_GetSumS and rounded the same way
                    // before it is compared.
                    if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                    {
                        callaza_l_dSumS = CALLAZA_m_ParseDecimal(callaza_l_sSumF) * CALLAZA_m_ParseDecimal(callaza_l_sKurz);
                    }
                    else
                    {
                        callaza_l_dSumS = CALLAZA_m_ParseDecimal(callaza_l_sSumF) / CALLAZA_m_ParseDecimal(callaza_l_sKurz);
                    }

                    callaza_l_dSumS = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(callaza_l_dSumS, CALLAZA_m_ParseInt(this.callaza_i_sSumDec));

                    // A row fails here only when the recomputed amount is 0 and the stored amount
                    // is not: amount 0, rate 25 and stored 10 fail, while a non-zero result that
                    // differs from the stored amount passes.
                    if (callaza_l_dSumS != CALLAZA_m_ParseDecimal(callaza_l_sSumS))
                    {
                        if (callaza_l_dSumS == 0)
                        {
                            callaza_l_bRet = false;
                        }
                    }
                    else if (callaza_l_dSumS == 0 && CALLAZA_m_ParseDecimal(callaza_l_sSumS) != 0)
                    {
                        callaza_l_bRet = false;
                    }
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
            return callaza_l_bRet;
        }
        //********************************************************************************
        //Test
        private bool CALLAZA_m_Test()
        {
            // Starts true, so with no changed rows the test passes.
            bool callaza_l_bRecalc = true;
            try
            {
                DataTable callaza_l_dtMatrix = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecords(this.CALLAZA_p_SboForm, this.callaza_i_sMatrixOH, this.callaza_FDOH_alRowsChanged);

                int callaza_l_iRow = 0;
                // Rows are tested in order, and the first failing row ends the loop, so at most
                // one rate list is opened per save.
                foreach (DataRow callaza_l_row in callaza_l_dtMatrix.Rows)
                {
                    callaza_l_bRecalc = CALLAZA_m_TestRow(callaza_l_row, callaza_l_iRow);
                    callaza_l_iRow++;
                    if (!callaza_l_bRecalc)
                    {
                        break;
                    }
                }
            }
            catch (Exception callaza_l_exc) { throw callaza_l_exc; }
            return callaza_l_bRecalc;
        }
    }
}
