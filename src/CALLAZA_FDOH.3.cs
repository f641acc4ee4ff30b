/*
 * Drives a SAP Business One form through the SAPbouiCOM event overrides, with one pair of matrices
 * per pane level 1, 2 or 3: an MPH matrix whose selected row feeds stored procedures, and an MOH
 * matrix of lines belonging to the record whose ID sits in CALLAZA_EIDOH. The constructor caches
 * SQL templates, the load event picks the matrix pair from the pane, and every later handler works
 * on those two names. Edits to MOH cells mark rows as changed, recompute a converted sum and, when
 * a validity condition changes, refill combo lists. Buttons create the record and its lines
 * through stored procedures, delete lines, and write changed rows to CALLAZA_IHLA1. State is
 * shared through instance fields (selected rows, the changed-row list, the rate-source flag, a
 * pending mode marker), the add-on's picker parameter table and a global form ID.
 */
using System;
using System.Collections;
using System.Data;
using CrystalDecisions.CrystalReports.Engine;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Dialog;
using CALLAZA.Base.Matrix;
using CALLAZA.Base.Record;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.Form;
using CALLAZA.INTRASTAT;
using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FDOH : CALLAZA_Form
    {
        /// <summary>
        /// Runs the base constructor first, then resets the working strings and reads seven SQL
        /// templates by position from CALLAZA_p_SqlSourceFileName. The handlers fill placeholders
        /// in these templates with String.Replace, which returns new strings, so the cached
        /// templates stay unchanged for the whole life of the form.
        /// </summary>
        public CALLAZA_FDOH(CALLAZA_AddOn callaza_a_clsAddOn, String callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The form name is the key that CALLAZA_Lang.CALLAZA_m_GetErrMsgForm uses, together
            // with the add-on code and a message ID, to look up every message text this form
            // shows.
            callaza_i_sFormName = "CALLAZA_FDOH";

            // callaza_i_sErrMsg is reused for every message text this form builds, and
            // CALLAZA_m_RefreshTOH also uses it to hold the text it splits on ';'.
            callaza_i_sErrMsg = String.Empty;
            callaza_i_sAno = String.Empty;
            callaza_i_sNie = String.Empty;
            // Holds the item positions captured on the first resize event. Hashtable.Add throws on
            // a key that already exists, so the capture branch of the resize handler can complete
            // only once.
            callaza_i_htResize = new Hashtable();


            // The current and the last applied validity condition both start empty. The load event
            // sets the current one; only the validate handler and buttons 5 and 6 change the
            // remembered previous one.
            this.callaza_i_sPlatnostCiselnika = "";
            this.callaza_i_sPlatnostCiselnikaOld = "";
            this.callaza_i_sPriznak = "";
            this.callaza_i_sSumDec = "";
            this.callaza_i_sSelectPlatnost = "";
            this.callaza_i_sSelectOprHlas = "";
            this.callaza_i_sSelectCurrencyRate = "";
            this.callaza_i_sSelectCurrencyRateCZ = "";
            this.callaza_i_sSelectPocetRiadkov = "";
            this.callaza_i_sSelectPocetPoloziek = "";
            this.callaza_i_sSelectObdobie = "";


            // CALLAZA_p_AddOn casts this field back to CALLAZA_AddOn on every read.
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The parent is matched by its full type name. Only a CALLAZA_FZHLA parent supplies
            // the pane, which picks the return type shown. With any other parent, or none, the
            // pane keeps its field default.
            if ((CALLAZA_p_ParentObject != null) && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.INTRASTAT.CALLAZA_FZHLA")
            {
                this.callaza_i_clsFZHLA = (CALLAZA_FZHLA)this.CALLAZA_p_ParentObject;
                callaza_i_iPane = callaza_i_clsFZHLA.CALLAZA_p_PaneOH;
            }

            // Each template is read once here; the handlers that use them replace their
            // placeholders per call.
            this.callaza_i_sSelectPlatnost = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 0);
            this.callaza_i_sSelectOprHlas = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            this.callaza_i_sSelectCurrencyRate = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 10);
            this.callaza_i_sSelectCurrencyRateCZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 11);
            this.callaza_i_sSelectPocetRiadkov = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 12);
            this.callaza_i_sSelectPocetPoloziek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 13);
            this.callaza_i_sSelectObdobie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 14);
        }

        /// <summary>
        /// Every read casts the stored add-on to CALLAZA_AddOn; the cast throws
        /// InvalidCastException if the constructor received an add-on of another type.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return (CALLAZA_AddOn)callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Shortcut to the add-on's business helper, which runs the SQL, reads and writes matrix
        /// cells and form items, and fills combo lists for this form.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Prepares the form before the base load handler runs: the pane chosen in the constructor
        /// becomes the form's pane, the form's UniqueID is published, toolbar buttons are switched
        /// off, the changed-row list is created and the matrix names are chosen. Any exception here
        /// is swallowed, so base.CALLAZA_m_FormLoadEvent always runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            try
            {
                // Must come before the switch below, which reads PaneLevel back. With a pane other
                // than 1, 2 or 3 no case matches and both matrix name fields keep their earlier
                // values.
                this.CALLAZA_p_SboForm.PaneLevel = callaza_i_iPane;
                // Records this form's UniqueID in a global; the activate handler writes it again
                // and the close handler resets it to empty.
                CALLAZA_GlobalVars.callaza_glo_FDOH = this.CALLAZA_p_SboForm.UniqueID;

                //Switch Navigation Toolbar Buttons
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // List of MOH row numbers that were edited; saving and the row test read only
                // these rows. The values are boxed ints, and ArrayList.Contains compares them by
                // value, so the handlers' Contains checks keep each row number once.
                callaza_FDOH_alRowsChanged = new ArrayList();
                // The literal "00000000" is the same fallback the validate handler uses when the
                // edited Col8 or Col7 cell is empty.
                callaza_i_sPlatnostCiselnika = this.CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");

                ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["Init"] = "";
                ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["Form"] = "";
                ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["Value"] = "";
                ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["Mtx"] = "";
                ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["ColKOD"] = "";
                ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["ColMJ"] = "";
                ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["ColPOPIS"] = "";
                ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["ValuePOPIS"] = "";
                ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["Row"] = -1;

                // The TotalsAccuracy admin setting is kept as text and parsed with
                // CALLAZA_m_ParseInt each time a sum is passed to CALLAZA_m_ZaokruhliMatematicky.
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_i_sSumDec);

                // Pane 1 uses the U matrices, pane 2 the Z matrices and pane 3 the CZ matrices.
                // callaza_i_sMatrix is the MPH matrix used for row selection and detail forms;
                // callaza_i_sMatrixOH is the MOH matrix that is edited and saved.
                switch (this.CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                        callaza_i_sMatrix = "CALLAZA_MPHU";
                        callaza_i_sMatrixOH = "CALLAZA_MOHU";
                        break;
                    case 2:
                        callaza_i_sMatrix = "CALLAZA_MPHZ";
                        callaza_i_sMatrixOH = "CALLAZA_MOHZ";
                        break;
                    case 3:
                        callaza_i_sMatrix = "CALLAZA_MPHCZ";
                        callaza_i_sMatrixOH = "CALLAZA_MOHCZ";
                        break;
                }

                // The form settings are tied to the MPH matrix of the current pane, not to the MOH
                // one.
                this.CALLAZA_p_SboForm.Settings.MatrixUID = callaza_i_sMatrix;
            }
            catch { }

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// On the first resize event stores the positions of CALLAZA_LPH and both matrices, keeping
        /// the MPH width as its margin to the client width; on every later event it puts the items
        /// back and sets the MPH width from that margin. Example: client width 800 and matrix width
        /// 760 at capture store 40; after a resize to 1000 the matrix becomes 960 wide. Only the
        /// MPH matrix changes size; the label and the MOH matrix just keep their top and left.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (callaza_i_bResize == true)
                {
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPH").Top = (int)callaza_i_htResize["CALLAZA_LPH_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPH").Left = (int)callaza_i_htResize["CALLAZA_LPH_L"];
                    this.CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix).Top = (int)callaza_i_htResize["CALLAZA_MPH_T"];
                    this.CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix).Left = (int)callaza_i_htResize["CALLAZA_MPH_L"];
                    this.CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix).Height = (int)callaza_i_htResize["CALLAZA_MPH_H"];
                    this.CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix).Width = this.CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_MPH_W"];
                    this.CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrixOH).Top = (int)callaza_i_htResize["CALLAZA_MOH_T"];
                    this.CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrixOH).Left = (int)callaza_i_htResize["CALLAZA_MOH_L"];
                    // Column widths of both matrices are recalculated after the item sizes change.
                    this.CALLAZA_p_Matrixes[callaza_i_sMatrix].CALLAZA_p_SboMatrix.AutoResizeColumns();
                    this.CALLAZA_p_Matrixes[callaza_i_sMatrixOH].CALLAZA_p_SboMatrix.AutoResizeColumns();
                }
                else
                {
                    // Capture branch, taken while callaza_i_bResize is false. For the MOH matrix
                    // only top and left are stored.
                    callaza_i_htResize.Add("CALLAZA_LPH_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPH").Top);
                    callaza_i_htResize.Add("CALLAZA_LPH_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPH").Left);

                    callaza_i_htResize.Add("CALLAZA_MPH_T", this.CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix).Top);
                    callaza_i_htResize.Add("CALLAZA_MPH_L", this.CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix).Left);
                    callaza_i_htResize.Add("CALLAZA_MPH_H", this.CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix).Height);
                    callaza_i_htResize.Add("CALLAZA_MPH_W", this.CALLAZA_p_SboForm.ClientWidth - this.CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix).Width);

                    callaza_i_htResize.Add("CALLAZA_MOH_T", this.CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrixOH).Top);
                    callaza_i_htResize.Add("CALLAZA_MOH_L", this.CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrixOH).Left);

                    // Set last, so the restore branch is used only after all seven keys have been
                    // added.
                    callaza_i_bResize = true;
                }
            }
            catch { }

            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Each activation publishes this form's UniqueID again and clears the shared picker
        /// parameters, so values set by a Col3 picker click before the form lost focus are gone
        /// when it comes back.
        /// </summary>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                CALLAZA_GlobalVars.callaza_glo_FDOH = this.CALLAZA_p_SboForm.UniqueID;

                ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["Init"] = "";
                ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["Form"] = "";
                ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["Value"] = "";
                ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["Mtx"] = "";
                ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["ColKOD"] = "";
                ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["ColMJ"] = "";
                ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["ColPOPIS"] = "";
                ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["ValuePOPIS"] = "";
                ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["Row"] = -1;
            }
            catch { }

            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Before a picker in MOH column Col3 opens, fills the add-on's shared picker parameters:
        /// init code IS_KOD_POL, this form's UniqueID, the current Col3 and Col4 values, the matrix
        /// ID, the column IDs Col3, Col14 and Col4, and the row number. Header clicks (row 0) and
        /// other items or columns leave the table untouched. Unlike most handlers here, an
        /// exception is rethrown, so the base handler is then not reached.
        /// </summary>
        protected override void CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID == callaza_i_sMatrixOH && pVal.ColUID == "Col3" && pVal.Row > 0)
                {
                    ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["Init"] = "IS_KOD_POL";
                    ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["Form"] = this.CALLAZA_p_SboForm.UniqueID;
                    ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["Value"] = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, pVal.ItemUID, pVal.ColUID, pVal.Row).ToString();
                    ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["Mtx"] = pVal.ItemUID;
                    ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["ColKOD"] = "Col3";
                    ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["ColMJ"] = "Col14";
                    ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["ColPOPIS"] = "Col4";
                    ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["ValuePOPIS"] = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, pVal.ItemUID, "Col4", pVal.Row).ToString();
                    ((CALLAZA_AddOn)this.CALLAZA_p_AddOn).p_PickerParamPOL["Row"] = pVal.Row;
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            base.CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// After a combo value changes in any MOH matrix the row is marked as changed, even outside
        /// update mode. In update mode a change in Col6 (U and CZ matrices) or Col5 (Z matrix)
        /// recomputes the converted sum of that row.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_MOHU":
                    case "CALLAZA_MOHZ":
                    case "CALLAZA_MOHCZ":
                        if (!callaza_FDOH_alRowsChanged.Contains(pVal.Row))
                        {
                            callaza_FDOH_alRowsChanged.Add(pVal.Row);
                        }

                        if (pVal.ItemUID == "CALLAZA_MOHU")
                        {
                            if ((pVal.ColUID == "Col6") && (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE))
                            {
                                // CALLAZA_m_GetMatrixRecord returns the row as a DataTable; the
                                // conversion reads only its first row, and the matrix row number
                                // picks the cell that receives the result.
                                this.CALLAZA_m_ConvertCurrency(this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(this.CALLAZA_p_SboForm, pVal.ItemUID, pVal.Row), pVal.Row);
                            }
                        }
                        else if (pVal.ItemUID == "CALLAZA_MOHCZ")
                        {
                            if ((pVal.ColUID == "Col6") && (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE))
                            {
                                // _bColnyKurz is set when CALLAZA_EIDPH is validated on pane 3. It
                                // decides whether pane 3 uses the CZ rate source or the general
                                // one.
                                if (!_bColnyKurz)
                                {
                                    this.CALLAZA_m_ConvertCurrency(this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(this.CALLAZA_p_SboForm, pVal.ItemUID, pVal.Row), pVal.Row);
                                }
                                else
                                {
                                    this.CALLAZA_m_ConvertCurrencyCZ(this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(this.CALLAZA_p_SboForm, pVal.ItemUID, pVal.Row), pVal.Row);
                                }
                            }
                        }
                        else
                        {
                            if ((pVal.ColUID == "Col5") && (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE))
                            {
                                this.CALLAZA_m_ConvertCurrency(this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(this.CALLAZA_p_SboForm, pVal.ItemUID, pVal.Row), pVal.Row);
                            }
                        }
                        break;
                }
            }
            catch { }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// After an MOH cell is validated the row is marked as changed. In update mode the
        /// converted sum is recomputed on every validation of Col5 or Col8 (U, CZ) or Col4 or Col7
        /// (Z), changed or not. Only a real change of Col8 or Col7 builds a new validity condition,
        /// and only a condition that differs from the last applied one refills the row-dependent
        /// combo lists inside a freeze. Validating CALLAZA_EIDPH on pane 3 sets _bColnyKurz from
        /// the period read for that ID.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            String callaza_l_sCandC;
            String callaza_l_sCurrency;
            // Tracks whether this handler froze the form, so the finally block unfreezes it only
            // in that case; the currency conversion freezes and unfreezes the form on its own.
            Boolean bFormFreeze = false;

            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_MOHU":
                    case "CALLAZA_MOHZ":
                    case "CALLAZA_MOHCZ":
                        if (!callaza_FDOH_alRowsChanged.Contains(pVal.Row))
                        {
                            callaza_FDOH_alRowsChanged.Add(pVal.Row);
                        }

                        if (pVal.ItemUID == "CALLAZA_MOHU" || pVal.ItemUID == "CALLAZA_MOHCZ")
                        {

                            if ((pVal.ColUID == "Col5" || pVal.ColUID == "Col8") && pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                            {
                                // Read once, before the conversion writes its result cell, and
                                // shared by the conversion and the Col8 check below.
                                DataTable callaza_l_dtChangedRow = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(this.CALLAZA_p_SboForm, pVal.ItemUID, pVal.Row);

                                if (pVal.ItemUID == "CALLAZA_MOHU")
                                {
                                    this.CALLAZA_m_ConvertCurrency(callaza_l_dtChangedRow, pVal.Row);
                                }
                                else
                                {
                                    if (!_bColnyKurz)
                                    {
                                        this.CALLAZA_m_ConvertCurrency(callaza_l_dtChangedRow, pVal.Row);
                                    }
                                    else
                                    {
                                        this.CALLAZA_m_ConvertCurrencyCZ(callaza_l_dtChangedRow, pVal.Row);
                                    }
                                }

                                // ItemChanged limits the condition check to real edits of Col8;
                                // the conversion above also runs when the value was left as it
                                // was.
                                if (pVal.ColUID == "Col8" && pVal.ItemChanged == true)
                                {
                                    callaza_l_sCandC = callaza_l_dtChangedRow.Rows[0][pVal.ColUID].ToString();
                                    if (callaza_l_sCandC != "")
                                    {
                                        callaza_i_sPlatnostCiselnika = this.CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(callaza_l_sCandC);
                                    }
                                    else
                                    {
                                        callaza_i_sPlatnostCiselnika = this.CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");
                                    }

                                    // Only a changed condition refills the lists.
                                    // callaza_i_sPlatnostCiselnikaOld starts empty, so the first
                                    // non-empty condition always causes a refill; buttons 5 and 6
                                    // reset it to empty after reloading the matrix.
                                    if (callaza_i_sPlatnostCiselnika != callaza_i_sPlatnostCiselnikaOld)
                                    {
                                        callaza_i_sPlatnostCiselnikaOld = callaza_i_sPlatnostCiselnika;

                                        this.CALLAZA_p_SboForm.Freeze(true);
                                        bFormFreeze = true;

                                        // Refills the combo columns handled by
                                        // CALLAZA_m_FillCBRefresh; on pane 3 the Col20 list is
                                        // filtered by the Col3 value of the validated row.
                                        this.CALLAZA_m_FillCBRefresh(pVal.Row);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (pVal.ColUID == "Col4" || pVal.ColUID == "Col7")
                            {
                                if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                                {
                                    DataTable callaza_l_dtChangedRow = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(this.CALLAZA_p_SboForm, pVal.ItemUID, pVal.Row);
                                    // On the Z matrix the result is written to Col6 by
                                    // CALLAZA_m_CalculateSum, the Z matrix's result column.
                                    this.CALLAZA_m_ConvertCurrency(callaza_l_dtChangedRow, pVal.Row);

                                    if (pVal.ColUID == "Col7" && pVal.ItemChanged == true)
                                    {
                                        callaza_l_sCurrency = callaza_l_dtChangedRow.Rows[0][pVal.ColUID].ToString();
                                        if (callaza_l_sCurrency != "")
                                        {
                                            callaza_i_sPlatnostCiselnika = this.CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(callaza_l_sCurrency);
                                        }
                                        else
                                        {
                                            callaza_i_sPlatnostCiselnika = this.CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");
                                        }

                                        if (callaza_i_sPlatnostCiselnika != callaza_i_sPlatnostCiselnikaOld)
                                        {
                                            callaza_i_sPlatnostCiselnikaOld = callaza_i_sPlatnostCiselnika;

                                            this.CALLAZA_p_SboForm.Freeze(true);
                                            bFormFreeze = true;

                                            // Same refill as in the U and CZ branch, using the
                                            // validated row.
                                            this.CALLAZA_m_FillCBRefresh(pVal.Row);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // CALLAZA_EIDPH is the field read by CALLAZA_m_GetIDPovodnehoHlasenia. On pane
                    // 3 its value goes into the period query, and the U_CALLAZA_ROK and
                    // U_CALLAZA_MES values of the first result row decide _bColnyKurz; other panes
                    // ignore this field here.
                    case "CALLAZA_EIDPH":
                        if (this.CALLAZA_p_SboForm.PaneLevel == 3)
                        {
                            DataTable callaza_l_dtColnyKurz = null;
                            try
                            {
                                // Single quotes in the ID are doubled before it is placed in the
                                // SQL text, so a quote in the value cannot end the string literal.
                                String callaza_l_sSEL = callaza_i_sSelectObdobie.Replace("callaza_parameter(OHLA)", this.CALLAZA_m_GetIDPovodnehoHlasenia().Replace("'", "''"));
                                callaza_l_dtColnyKurz = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSEL);
                                // A null or empty result leaves _bColnyKurz as it was, so pane 3
                                // keeps the rate source chosen by the last successful lookup.
                                if(callaza_l_dtColnyKurz != null && callaza_l_dtColnyKurz.Rows.Count > 0)
                                {
                                    _bColnyKurz = CALLAZA_p_Bussiness.CALLAZA_m_ManageColnyKurz(callaza_l_dtColnyKurz.Rows[0]["U_CALLAZA_ROK"].ToString(),
                                        callaza_l_dtColnyKurz.Rows[0]["U_CALLAZA_MES"].ToString());
                                }
                            }
                            finally
                            {
                                // Runs even when the query or the flag call throws; if
                                // GetDataTable itself threw, the variable is still null and null
                                // is passed here.
                                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_dtColnyKurz);
                            }
                        }
                        break;
                }
            }
            catch { }
            finally
            {
                // Runs even after the catch swallowed an exception, so a freeze set before
                // CALLAZA_m_FillCBRefresh failed is always undone and the form redrawn.
                if (bFormFreeze == true)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboForm.Update();
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Remembers the last clicked data row of each matrix: callaza_i_iRow for the MPH matrix,
        /// used by buttons 5 and 6 and the line stored procedure, and callaza_i_iRowOH for the MOH
        /// matrix, used by button 9 and the combo refills. Header clicks (row 0 or less) keep the
        /// stored row.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_MPHU":
                    case "CALLAZA_MPHZ":
                    case "CALLAZA_MPHCZ":
                        if (pVal.Row > 0)
                        {
                            callaza_i_iRow = pVal.Row;
                        }
                        break;
                    case "CALLAZA_MOHU":
                    case "CALLAZA_MOHZ":
                    case "CALLAZA_MOHCZ":
                        if (pVal.Row > 0)
                        {
                            callaza_i_iRowOH = pVal.Row;

                            // On the CZ matrix a click on Col20 reloads its combo list filtered by
                            // the Col3 value of the clicked row, so the list shown matches that
                            // row's Col3.
                            if (pVal.ItemUID == "CALLAZA_MOHCZ" && pVal.ColUID == "Col20")
                            {
                                this.CALLAZA_m_FillCBItem(10, callaza_i_sMatrixOH, "Col20", this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, callaza_i_sMatrixOH, "Col3", callaza_i_iRowOH));
                            }
                        }
                        break;
                }
            }
            catch { }

            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// A double click on an MPH data row stores its Col1 value in
        /// CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka and then opens the detail form of the
        /// pane's matrix (CALLAZA_FDPOLU, CALLAZA_FDPOLZ or CALLAZA_FDPOLCZ) with this form as
        /// parent; the global is written before CALLAZA_m_CreateForm is called. Header double
        /// clicks do nothing.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_MPHU":
                        if (pVal.Row > 0)
                        {
                            CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, pVal.ItemUID, "Col1", pVal.Row);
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

        /// <summary>
        /// Handles the form's buttons before SAP acts on them: 1 saves and checks in update mode, 5
        /// and 6 add a line from the selected MPH row, 8 creates a record and closes the form, 9
        /// deletes the selected MOH line, 7 runs the check in OK mode. BubbleEvent comes only from
        /// the base call, so this handler cannot stop SAP's own action; a failed save instead sets
        /// callaza_i_sPriznak to "U", which the after-action handler turns back into update mode.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            Boolean bFormFreeze = false;
            try
            {
                switch (pVal.ItemUID)
                {
                    case "1":
                        // The changed rows are written first and checked afterwards, so they are
                        // already stored when the checks run. If CALLAZA_m_Kontrola returns false,
                        // or it returns true and CALLAZA_m_Test finds a failing row, the marker
                        // "U" is set.
                        if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                        {
                            this.CALLAZA_m_UpdateFDOH();
                            if (this.CALLAZA_m_Kontrola() == true)
                            {
                                if (this.CALLAZA_m_Test() == false)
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
                    case "5":
                        // callaza_i_iRow is 0 until an MPH data row is clicked and is reset after
                        // each add that throws nothing, so every add needs a new row selection.
                        if (callaza_i_iRow != 0)
                        {
                            // CALLAZA_m_TestPriznaku("M") shows its messages and returns false
                            // when the query finds a row whose OPER and U_CALLAZA_STAV form one of
                            // its listed codes; nothing is created then.
                            if (this.CALLAZA_m_TestPriznaku("M") == true)
                            {
                                try
                                {
                                    String callaza_l_sEIDOH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIDOH").ToString();
                                    if (callaza_l_sEIDOH == "")
                                    {
                                        // No record yet: the stored procedure creates one for the
                                        // ID in CALLAZA_EIDPH and returns its ID; on an error
                                        // result it shows the message and returns an empty string.
                                        callaza_l_sEIDOH = this.CALLAZA_m_OpravneHlasenie(this.CALLAZA_m_GetIDPovodnehoHlasenia(), "M");

                                        // The freeze starts after the stored procedure, so the
                                        // form is frozen only while fields, matrix and combo lists
                                        // are rebuilt.
                                        this.CALLAZA_p_SboForm.Freeze(true);
                                        bFormFreeze = true;

                                        // Order matters: the new ID must be in CALLAZA_EIDOH
                                        // before CALLAZA_m_RefreshTOH and CALLAZA_m_RefreshMOH
                                        // run, because both read it back from the form to build
                                        // their queries.
                                        this.CALLAZA_m_SetDOH(callaza_l_sEIDOH);
                                        this.CALLAZA_m_OpravneHlaseniePolozka(callaza_l_sEIDOH, "M", false);
                                        this.CALLAZA_m_RefreshTOH();
                                        this.CALLAZA_m_RefreshMOH();

                                        // Clearing the remembered condition makes the next
                                        // validation with a non-empty condition refill the
                                        // row-dependent lists.
                                        this.callaza_i_sPlatnostCiselnikaOld = "";
                                        // Loads every combo list of the reloaded MOH matrix. The
                                        // row-dependent Col20 list on pane 3 is filtered by the
                                        // Col3 value of callaza_i_iRowOH, which
                                        // CALLAZA_m_RefreshMOH has just set to the row count, that
                                        // is, the last row.
                                        this.CALLAZA_m_FillCB();

                                        // Button 8 is disabled once a record exists; its own
                                        // branch acts only while CALLAZA_EIDOH is empty.
                                        this.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(this.CALLAZA_p_SboForm, "8");
                                    }
                                    else
                                    {
                                        // The record already exists: only the line is added, and
                                        // with the refresh flag true the line method reloads the
                                        // CALLAZA_TOH field and the MOH matrix itself. The combo
                                        // lists are not refilled on this path.
                                        this.CALLAZA_m_OpravneHlaseniePolozka(callaza_l_sEIDOH, "M", true);
                                    }

                                    callaza_i_iRow = 0;
                                }
                                catch { }
                                finally
                                {
                                    if (bFormFreeze == true)
                                    {
                                        this.CALLAZA_p_SboForm.Freeze(false);
                                        this.CALLAZA_p_SboForm.Update();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // No MPH row selected: the text stored under this method's name with
                            // suffix _01 is shown instead.
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        break;
                    case "6":
                        if (callaza_i_iRow != 0)
                        {
                            if (this.CALLAZA_m_TestPriznaku("D") == true)
                            {
                                try
                                {
                                    String callaza_l_sEIDOH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIDOH").ToString();
                                    if (callaza_l_sEIDOH == "")
                                    {
                                        // The record is created with type "M" here as well; only
                                        // the line procedure below receives "D".
                                        callaza_l_sEIDOH = this.CALLAZA_m_OpravneHlasenie(this.CALLAZA_m_GetIDPovodnehoHlasenia(), "M");

                                        this.CALLAZA_p_SboForm.Freeze(true);
                                        bFormFreeze = true;

                                        this.CALLAZA_m_SetDOH(callaza_l_sEIDOH);
                                        this.CALLAZA_m_OpravneHlaseniePolozka(callaza_l_sEIDOH, "D", false);
                                        this.CALLAZA_m_RefreshTOH();
                                        this.CALLAZA_m_RefreshMOH();

                                        this.callaza_i_sPlatnostCiselnikaOld = "";
                                        this.CALLAZA_m_FillCB();

                                        this.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(this.CALLAZA_p_SboForm, "8");
                                    }
                                    else
                                    {
                                        this.CALLAZA_m_OpravneHlaseniePolozka(callaza_l_sEIDOH, "D", true);
                                    }

                                    callaza_i_iRow = 0;
                                }
                                catch { }
                                finally
                                {
                                    if (bFormFreeze == true)
                                    {
                                        this.CALLAZA_p_SboForm.Freeze(false);
                                        this.CALLAZA_p_SboForm.Update();
                                    }
                                }
                            }
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_02");
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        break;
                    // Creates a record of type "D" through CALLAZA_m_OpravneHlasenie when
                    // CALLAZA_EIDOH is empty, closes this form, then reports the new record's line
                    // count and opens it through CALLAZA_m_MsgOpravneHlasenie. CALLAZA_EIDOH is
                    // never set on this path, so the close handler finds no ID and makes no
                    // empty-record check. With a non-empty CALLAZA_EIDOH the button does nothing.
                    case "8":
                        try
                        {
                            String callaza_l_sEIDOH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIDOH").ToString();

                            if (callaza_l_sEIDOH == "")
                            {
                                callaza_l_sEIDOH = this.CALLAZA_m_OpravneHlasenie(this.CALLAZA_m_GetIDPovodnehoHlasenia(), "D");

                                this.CALLAZA_p_SboForm.Close();
                                this.CALLAZA_m_MsgOpravneHlasenie(callaza_l_sEIDOH);
                            }
                        }
                        catch { }
                        break;
                    case "9":
                        // callaza_i_iRowOH is 0 until an MOH row is clicked, and
                        // CALLAZA_m_RefreshMOH sets it to the row count after every reload, so
                        // after buttons 5 or 6 the last MOH row counts as selected. An empty Col1
                        // in that row deletes nothing.
                        if (callaza_i_iRowOH != 0)
                        {
                            try
                            {
                                String callaza_l_sIDPolozkyOH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, callaza_i_sMatrixOH, "Col1", callaza_i_iRowOH);

                                if (callaza_l_sIDPolozkyOH != "")
                                {
                                    this.CALLAZA_m_VymazaniePolozkyOpravnehoHlasenia(callaza_l_sIDPolozkyOH);

                                    // A successful delete has already re-marked every remaining
                                    // row as changed and cleared the row field, so this removal
                                    // takes nothing out of that list.
                                    if (callaza_FDOH_alRowsChanged.Contains(callaza_i_iRowOH))
                                    {
                                        callaza_FDOH_alRowsChanged.Remove(callaza_i_iRowOH);
                                    }

                                    // Cleared so the next delete needs a new row click; this also
                                    // happens when the stored procedure reported an error, but not
                                    // when the delete call throws.
                                    callaza_i_iRowOH = 0;
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_03");
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        break;
                    // Runs the same check as the save path, but the result is not used.
                    case "7":
                        if (this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_OK_MODE)
                        {
                            this.CALLAZA_m_Kontrola();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Only exceptions from the save path of button 1 reach the user: the message is
                // shown and the marker keeps the form in update mode. Exceptions from other
                // buttons are dropped, and the base handler runs in both cases.
                if (pVal.ItemUID == "1" && pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                {
                    callaza_i_sPriznak = "U";
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
                }
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Runs after SAP has handled the button. A pending "U" puts the form back into update mode
        /// and is cleared at once, so it affects a single press only.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (callaza_i_sPriznak == "U")
                {
                    this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;
                    callaza_i_sPriznak = "";
                }
            }
            catch { }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// On close the global form ID is reset, and if a record ID is shown but the database holds
        /// no lines for it, the user is told and the whole record is deleted. An exception here is
        /// swallowed and the base close handler still runs.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                CALLAZA_GlobalVars.callaza_glo_FDOH = "";
                this.CALLAZA_m_KontrolaPrazdnejMatice();
            }
            catch { }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// This is the original return's ID, read from the form field CALLAZA_EIDPH.
        /// </summary>
        private String CALLAZA_m_GetIDPovodnehoHlasenia()
        {
            return this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIDPH").ToString();
        }

        /// <summary>
        /// Returns Col2 of the selected MPH row, or an empty string when callaza_i_iRow is 0;
        /// CALLAZA_m_TestPriznaku places it in its query as the line number.
        /// </summary>
        private String CALLAZA_m_GetCisloPolozkyPovodnehoHlasenia()
        {
            String sCPPH = "";

            try
            {
                if (callaza_i_iRow != 0)
                {
                    sCPPH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, callaza_i_sMatrix, "Col2", callaza_i_iRow);
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return sCPPH;
        }

        /// <summary>
        /// Runs the stored procedure named "sp_" + prefix + add-on code + "_OpravneHlasenie" with
        /// the source ID, the type code, the current user and the local currency, in that order,
        /// and returns IDoprHla of the first result row. An error result is shown in a message box
        /// and gives an empty string. A result without rows makes Rows[0] throw, and that exception
        /// goes to the caller.
        /// </summary>
        private String CALLAZA_m_OpravneHlasenie(String callaza_a_sEIDPH, String callaza_a_sFC)
        {
            String sEIDOH = "";
            CALLAZA_ResultSP callaza_l_clsResult = null;

            try
            {
                // A new stored procedure helper is built for each call from the add-on and its
                // company object.
                CALLAZA_StoredProc callaza_l_clsStoredProc = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                ArrayList callaza_l_alParams = new ArrayList();
                callaza_l_alParams.Add(callaza_a_sEIDPH);
                callaza_l_alParams.Add(callaza_a_sFC);
                callaza_l_alParams.Add(CALLAZA_GlobalVars.callaza_glo_sPouzivatel);
                callaza_l_alParams.Add(this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                callaza_l_clsResult = callaza_l_clsStoredProc.CALLAZA_m_RunSP(String.Concat("sp_",
                    this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace, this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "_OpravneHlasenie"), callaza_l_alParams);

                // The early return still passes through the finally block below.
                if (callaza_l_clsResult.CALLAZA_p_IsError)
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResult.CALLAZA_p_ErrorMsg, 1, "", "", "");
                    return "";
                }
                else
                {
                    sEIDOH = callaza_l_clsResult.CALLAZA_p_ResultTable.Rows[0]["IDoprHla"].ToString();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                callaza_l_clsResult = null;
                // The result reference is dropped and a full garbage collection forced after every
                // call, whether it succeeded or not.
                GC.Collect();
            }

            return sEIDOH;
        }

        /// <summary>
        /// Deletes one MOH line through _VymazanieOprPolozky, passing the Col1 text parsed as an
        /// integer and the fixed flag "N". On success the CALLAZA_TOH field and the MOH matrix are
        /// reloaded, the changed-row list is rebuilt to hold every row now shown, and the selection
        /// is cleared. Row numbers change after a delete, so the old list is not kept: with rows 1
        /// to 5 and row 3 deleted, the list becomes 1, 2, 3, 4.
        /// </summary>
        private void CALLAZA_m_VymazaniePolozkyOpravnehoHlasenia(String callaza_a_sIDPolozkyOH)
        {
            CALLAZA_ResultSP callaza_l_clsResult = null;

            try
            {
                CALLAZA_StoredProc callaza_l_clsStoredProc = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                ArrayList callaza_l_alParams = new ArrayList();
                callaza_l_alParams.Add(this.CALLAZA_m_ParseInt(callaza_a_sIDPolozkyOH));
                callaza_l_alParams.Add("N");
                callaza_l_clsResult = callaza_l_clsStoredProc.CALLAZA_m_RunSP(String.Concat("sp_",
                    this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace, this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "_VymazanieOprPolozky"), callaza_l_alParams);

                if (callaza_l_clsResult.CALLAZA_p_IsError)
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResult.CALLAZA_p_ErrorMsg, 1, "", "", "");
                }
                else
                {
                    this.CALLAZA_m_RefreshTOH();
                    this.CALLAZA_m_RefreshMOH();

                    callaza_FDOH_alRowsChanged.Clear();
                    // RowCount is read after the reload, so the list matches the rows now in the
                    // matrix; saving will then write all of them.
                    for (int i = 1; i <= this.CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrixOH).Specific.RowCount; i++)
                    {
                        callaza_FDOH_alRowsChanged.Add(i);
                    }
                    callaza_i_iRowOH = 0;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                callaza_l_clsResult = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// Adds a line to record callaza_a_sEIDOH through _OpravneHlaseniePolozka, passing the
        /// record ID, Col1 of the selected MPH row and the type code. The CALLAZA_TOH field and MOH
        /// matrix are reloaded only when callaza_a_bRefresh is true; callers that have just created
        /// the record pass false and do that reload, plus the combo lists, themselves.
        /// </summary>
        private void CALLAZA_m_OpravneHlaseniePolozka(String callaza_a_sEIDOH, String callaza_a_sTypPol, Boolean callaza_a_bRefresh)
        {
            CALLAZA_ResultSP callaza_l_clsResult = null;

            try
            {
                CALLAZA_StoredProc callaza_l_clsStoredProc = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                ArrayList callaza_l_alParams = new ArrayList();
                callaza_l_alParams.Add(callaza_a_sEIDOH);
                // callaza_i_iRow must still hold the selected MPH row here; the button handlers
                // reset it only after this call returns.
                callaza_l_alParams.Add(this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, callaza_i_sMatrix, "Col1", callaza_i_iRow));
                callaza_l_alParams.Add(callaza_a_sTypPol);
                callaza_l_clsResult = callaza_l_clsStoredProc.CALLAZA_m_RunSP(String.Concat("sp_",
                    this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace, this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "_OpravneHlaseniePolozka"), callaza_l_alParams);

                if (callaza_l_clsResult.CALLAZA_p_IsError)
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResult.CALLAZA_p_ErrorMsg, 1, "", "", "");
                }
                else
                {
                    if (callaza_a_bRefresh == true)
                    {
                        this.CALLAZA_m_RefreshTOH();
                        this.CALLAZA_m_RefreshMOH();

                        this.CALLAZA_p_SboForm.Update();
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                callaza_l_clsResult = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// Fills the CALLAZA_TOH field. The message text CALLAZA_m_RefreshTOH_01 is split on ';'
        /// and its first three parts replace %par1% to %par3% in the cached template; the messages
        /// language replaces callaza_parameter1 and the current CALLAZA_EIDOH, quotes doubled,
        /// replaces its own placeholder. The first value of the result is written to the field.
        /// </summary>
        private void CALLAZA_m_RefreshTOH()
        {
            String callaza_l_sSEL = "";
            String callaza_l_sDocNum = "";
            String callaza_l_sEIDOH = "";
            try
            {
                callaza_l_sEIDOH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIDOH").ToString();

                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_RefreshTOH_01");
                // The message text must contain at least two ';' separators, or reading
                // callaza_l_sData[2] throws IndexOutOfRangeException, which is passed on to the
                // caller.
                String[] callaza_l_sData = callaza_i_sErrMsg.Split(';');
                callaza_l_sSEL = callaza_i_sSelectOprHlas.Replace("%par1%", callaza_l_sData[0]);
                callaza_l_sSEL = callaza_l_sSEL.Replace("%par2%", callaza_l_sData[1]);
                callaza_l_sSEL = callaza_l_sSEL.Replace("%par3%", callaza_l_sData[2]);
                callaza_l_sSEL = callaza_l_sSEL.Replace("callaza_parameter1", this.CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
                callaza_l_sSEL = callaza_l_sSEL.Replace("callaza_parameter(S_EIDOH@)", callaza_l_sEIDOH.Replace("'", "''"));

                callaza_l_sDocNum = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSEL);
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_TOH", callaza_l_sDocNum);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Writes the record ID into CALLAZA_EIDOH, which the refresh methods, CALLAZA_m_Kontrola,
        /// the buttons and the close handler all read back from the form.
        /// </summary>
        private void CALLAZA_m_SetDOH(String callaza_a_sEIDOH)
        {
            try
            {
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIDOH", callaza_a_sEIDOH);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Reloads the MOH matrix for the current record from the pane's template, read anew on
        /// each call from position 5, 6 or 9 of the form's SQL source for panes 1, 2 and 3.
        /// Afterwards selection mode and column widths are reapplied and callaza_i_iRowOH is set to
        /// the new row count. With a pane outside 1 to 3 the template stays empty.
        /// </summary>
        private void CALLAZA_m_RefreshMOH()
        {
            String callaza_l_sSEL = "";
            String callaza_l_sEIDOH = "";

            try
            {
                switch (this.CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                        callaza_l_sSEL = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
                        break;
                    case 2:
                        callaza_l_sSEL = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
                        break;
                    case 3:
                        callaza_l_sSEL = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 9);
                        break;
                }
                callaza_l_sEIDOH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIDOH").ToString();

                callaza_l_sSEL = callaza_l_sSEL.Replace("callaza_parameter(S_EIDOH@)", callaza_l_sEIDOH.Replace("'", "''"));

                // The matrix is cleared first so no rows of the previous content remain when the
                // new rows are loaded.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(this.CALLAZA_p_SboForm, callaza_i_sMatrixOH);
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(this.CALLAZA_p_SboForm, callaza_i_sMatrixOH, callaza_l_sSEL);
                this.CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(this.CALLAZA_p_SboForm, callaza_i_sMatrixOH);
                this.CALLAZA_p_Matrixes[callaza_i_sMatrixOH].CALLAZA_p_SboMatrix.AutoResizeColumns();

                // Leaves the last row selected for button 9 and for CALLAZA_m_FillCB; with an
                // empty result this is 0, which button 9 treats as no selection.
                callaza_i_iRowOH = this.CALLAZA_p_Matrixes[callaza_i_sMatrixOH].CALLAZA_p_SboMatrix.RowCount;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Fills the combo columns that the validate handler never refills, using queries 1 to 3 of
        /// CALLAZA_CISELNIKY.xml: Col6, Col9 and Col11 on panes 1 and 3, Col5 and Col8 on any other
        /// pane. It then fills the remaining lists through CALLAZA_m_FillCBRefresh for
        /// callaza_i_iRowOH. Panes 1 and 3 run identical calls here.
        /// </summary>
        private void CALLAZA_m_FillCB()
        {
            try
            {
                if (this.CALLAZA_p_SboForm.PaneLevel == 1)
                {
                    this.CALLAZA_m_FillCBItem(1, callaza_i_sMatrixOH, "Col6");
                    this.CALLAZA_m_FillCBItem(2, callaza_i_sMatrixOH, "Col9");
                    this.CALLAZA_m_FillCBItem(3, callaza_i_sMatrixOH, "Col11");
                }
                else if (this.CALLAZA_p_SboForm.PaneLevel == 3)
                {
                    this.CALLAZA_m_FillCBItem(1, callaza_i_sMatrixOH, "Col6");
                    this.CALLAZA_m_FillCBItem(2, callaza_i_sMatrixOH, "Col9");
                    this.CALLAZA_m_FillCBItem(3, callaza_i_sMatrixOH, "Col11");
                }
                else
                {
                    this.CALLAZA_m_FillCBItem(1, callaza_i_sMatrixOH, "Col5");
                    this.CALLAZA_m_FillCBItem(2, callaza_i_sMatrixOH, "Col8");
                }
            
                this.CALLAZA_m_FillCBRefresh(callaza_i_iRowOH);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Fills the combo columns that are refilled whenever the validity condition changes:
        /// queries 4 to 8 on pane 1, and queries 4 to 10 on pane 3, where query 10 also takes the
        /// Col3 value of the given row so that the Col20 list fits that row. Pane 2 has no branch
        /// here, so nothing is filled for it.
        /// </summary>
        private void CALLAZA_m_FillCBRefresh(int callaza_a_iRow)
        {
            try
            {
                if (this.CALLAZA_p_SboForm.PaneLevel == 1)
                {
                    this.CALLAZA_m_FillCBItem(4, callaza_i_sMatrixOH, "Col10");
                    this.CALLAZA_m_FillCBItem(5, callaza_i_sMatrixOH, "Col14");
                    this.CALLAZA_m_FillCBItem(6, callaza_i_sMatrixOH, "Col15");

                    this.CALLAZA_m_FillCBItem(7, callaza_i_sMatrixOH, "Col16");
                    this.CALLAZA_m_FillCBItem(8, callaza_i_sMatrixOH, "Col17");
                }
                else if (this.CALLAZA_p_SboForm.PaneLevel == 3)
                {
                    this.CALLAZA_m_FillCBItem(4, callaza_i_sMatrixOH, "Col10");
                    this.CALLAZA_m_FillCBItem(5, callaza_i_sMatrixOH, "Col14");
                    this.CALLAZA_m_FillCBItem(6, callaza_i_sMatrixOH, "Col15");
                    this.CALLAZA_m_FillCBItem(7, callaza_i_sMatrixOH, "Col16");
                    this.CALLAZA_m_FillCBItem(8, callaza_i_sMatrixOH, "Col17");
                    this.CALLAZA_m_FillCBItem(9, callaza_i_sMatrixOH, "Col19");

                    this.CALLAZA_m_FillCBItem(10, callaza_i_sMatrixOH, "Col20", this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, callaza_i_sMatrixOH, "Col3", callaza_a_iRow));
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// The number selects a query in CALLAZA_CISELNIKY.xml. The validity condition is put in
        /// place of the placeholder, and the result fills every combo in that column.
        /// </summary>
        private void CALLAZA_m_FillCBItem(Int32 callaza_a_iCisloSelectu, String callaza_a_sMatrixToFill, String callaza_a_sColumnToFill)
        {
            String callaza_l_sSEL = "";
            DataTable callaza_l_dtCodes = null;

            try
            {
                callaza_l_sSEL = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(String.Concat(this.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath,
                    "CALLAZA_CISELNIKY.xml"), callaza_a_iCisloSelectu);
                // Replace changes every occurrence of "callaza_parameter", including the start of
                // longer names such as callaza_parameter1, so templates used through this overload
                // are expected to hold only the bare placeholder.
                callaza_l_sSEL = callaza_l_sSEL.Replace("callaza_parameter", this.callaza_i_sPlatnostCiselnika);

                callaza_l_dtCodes = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSEL);
                this.CALLAZA_p_Bussiness.CALLAZA_m_FillComboBoxInMatrix(this.CALLAZA_p_SboForm, callaza_a_sMatrixToFill, callaza_a_sColumnToFill, callaza_l_dtCodes);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Works like the three-argument overload, but the template has two placeholders:
        /// callaza_parameter1 for the validity condition and callaza_parameter2 for an extra value,
        /// such as the Col3 value of a row.
        /// </summary>
        private void CALLAZA_m_FillCBItem(Int32 callaza_a_iCisloSelectu, String callaza_a_sMatrixToFill, String callaza_a_sColumnToFill, String callaza_a_sCond2)
        {
            String callaza_l_sSEL = "";
            DataTable callaza_l_dtCodes = null;

            try
            {
                callaza_l_sSEL = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(String.Concat(this.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath,
                    "CALLAZA_CISELNIKY.xml"), callaza_a_iCisloSelectu);
                // callaza_parameter1 is replaced before callaza_parameter2, and the row value has
                // its quotes doubled.
                callaza_l_sSEL = callaza_l_sSEL.Replace("callaza_parameter1", this.callaza_i_sPlatnostCiselnika);
                // A null value becomes an empty string, so the placeholder is simply removed
                // instead of Replace throwing.
                callaza_l_sSEL = callaza_l_sSEL.Replace("callaza_parameter2", (callaza_a_sCond2 ?? "").Replace("'", "''"));

                callaza_l_dtCodes = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSEL);
                this.CALLAZA_p_Bussiness.CALLAZA_m_FillComboBoxInMatrix(this.CALLAZA_p_SboForm, callaza_a_sMatrixToFill, callaza_a_sColumnToFill, callaza_l_dtCodes);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Recomputes the converted sum of one MOH row inside a form freeze. If a rate is found for
        /// the row's currency and date, CALLAZA_m_CalculateSum writes the new value; with no rate
        /// nothing is written and the row keeps its old sum. The finally block unfreezes and
        /// redraws the form even when the lookup throws.
        /// </summary>
        private void CALLAZA_m_ConvertCurrency(DataTable callaza_a_dtChangedRow, Int32 callaza_a_iRow)
        {
            try
            {
                this.CALLAZA_p_SboForm.Freeze(true);

                // The rate is looked up here only to decide whether to continue; CALLAZA_m_GetSumS
                // looks it up again. An empty result means CALLAZA_m_GetCurrencyRate has already
                // called CALLAZA_m_KurzovyListok.
                if (this.CALLAZA_m_GetCurrencyRate(callaza_a_dtChangedRow.Rows[0]) != "")
                {
                    this.CALLAZA_m_CalculateSum(callaza_a_dtChangedRow, callaza_a_iRow);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// Pane 3 variant used while _bColnyKurz is set: the same freeze and check, but the rate
        /// comes from the CZ template and CALLAZA_m_CalculateSumCZ writes the result.
        /// </summary>
        private void CALLAZA_m_ConvertCurrencyCZ(DataTable callaza_a_dtChangedRow, Int32 callaza_a_iRow)
        {
            try
            {
                this.CALLAZA_p_SboForm.Freeze(true);

              
                if (this.CALLAZA_m_GetCurrencyRateCZ(callaza_a_dtChangedRow.Rows[0]) != "")
                {
                    this.CALLAZA_m_CalculateSumCZ(callaza_a_dtChangedRow, callaza_a_iRow);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// Finds the columns captioned S_CURR and S_DATF, then returns "1" when the row's currency
        /// equals the add-on's local currency, or otherwise the first value of the rate query for
        /// that currency and date. An empty query result is returned as empty, after this form is
        /// set as caller form and CALLAZA_m_KurzovyListok is called with the currency and date. The
        /// row must have both captions; otherwise the lookup by an empty column name throws.
        /// </summary>
        private String CALLAZA_m_GetCurrencyRate(System.Data.DataRow callaza_a_drChangedRow)
        {
            String callaza_l_sCurrencyRate = "";
            try
            {
                String callaza_l_sCurrencyColumn = "";
                String callaza_l_sDateColumn = "";

                foreach(DataColumn callaza_l_dcColumn in callaza_a_drChangedRow.Table.Columns)
                {
                    if(callaza_l_dcColumn.Caption == "S_CURR")
                    {
                        callaza_l_sCurrencyColumn = callaza_l_dcColumn.ColumnName;
                    }

                    if (callaza_l_dcColumn.Caption == "S_DATF")
                    {
                        callaza_l_sDateColumn = callaza_l_dcColumn.ColumnName;
                    }
                }

                // The same variable first holds the column name and from here on the cell value;
                // the date variable is reused the same way.
                callaza_l_sCurrencyColumn = callaza_a_drChangedRow[callaza_l_sCurrencyColumn].ToString();
                if (callaza_l_sCurrencyColumn != this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_l_sDateColumn = callaza_a_drChangedRow[callaza_l_sDateColumn].ToString();
                    String callaza_l_sSEL = this.callaza_i_sSelectCurrencyRate.Replace("callaza_parameter1", callaza_l_sCurrencyColumn.Replace("'", "''"));
                    callaza_l_sSEL = callaza_l_sSEL.Replace("callaza_parameter2", callaza_l_sDateColumn.Replace("'", "''"));
                    callaza_l_sCurrencyRate = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSEL);
                    if (callaza_l_sCurrencyRate == "")
                    {
                        this.CALLAZA_p_CallerForm = this;
                        this.CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListok(callaza_l_sCurrencyColumn, callaza_l_sDateColumn);
                    }
                }
                else
                {
                    callaza_l_sCurrencyRate = "1";
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return callaza_l_sCurrencyRate;
        }


        /// <summary>
        /// CZ counterpart of CALLAZA_m_GetCurrencyRate. Besides currency and date it fills
        /// callaza_parameter3 and callaza_parameter4 with characters 1 to 4 and 5 to 6 of the date
        /// text, so that text needs at least six characters or Substring throws; a text starting
        /// "1234567" gives "1234" and "56". Only the first result row is used.
        /// </summary>
        private String CALLAZA_m_GetCurrencyRateCZ(System.Data.DataRow callaza_a_drChangedRow)
        {
            String callaza_l_sCurrencyRate = "";
            try
            {
                String callaza_l_sCurrencyColumn = "";
                String callaza_l_sDateColumn = "";

                foreach (DataColumn callaza_l_dcColumn in callaza_a_drChangedRow.Table.Columns)
                {
                    if (callaza_l_dcColumn.Caption == "S_CURR")
                    {
                        callaza_l_sCurrencyColumn = callaza_l_dcColumn.ColumnName;
                    }

                    if (callaza_l_dcColumn.Caption == "S_DATF")
                    {
                        callaza_l_sDateColumn = callaza_l_dcColumn.ColumnName;
                    }
                }

                callaza_l_sCurrencyColumn = callaza_a_drChangedRow[callaza_l_sCurrencyColumn].ToString();
                if (callaza_l_sCurrencyColumn != this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_l_sDateColumn = callaza_a_drChangedRow[callaza_l_sDateColumn].ToString();
                    String callaza_l_sSEL = this.callaza_i_sSelectCurrencyRateCZ.Replace("callaza_parameter1", callaza_l_sCurrencyColumn.Replace("'", "''"));
                    callaza_l_sSEL = callaza_l_sSEL.Replace("callaza_parameter2", callaza_l_sDateColumn.Replace("'", "''"));
                    callaza_l_sSEL = callaza_l_sSEL.Replace("callaza_parameter3", callaza_l_sDateColumn.Substring(0, 4).Replace("'", "''"));
                    callaza_l_sSEL = callaza_l_sSEL.Replace("callaza_parameter4", callaza_l_sDateColumn.Substring(4, 2).Replace("'", "''"));


                    DataTable callaza_l_dtCurrency = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSEL);
                    if (callaza_l_dtCurrency.Rows.Count > 0)
                    {
                        // With direct rates the stored rate is divided by its coefficient, e.g.
                        // KURZ 2550 and KOEF 100 give 25.5; without direct rates KURZ is returned
                        // as stored. A KOEF of 0 makes the decimal division throw
                        // DivideByZeroException, which is passed on.
                        if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate == true)
                        {
                            Decimal callaza_l_dKurz = this.CALLAZA_m_ParseDecimal(callaza_l_dtCurrency.Rows[0]["U_CALLAZA_KURZ"].ToString());
                            Decimal callaza_l_dKoefic = this.CALLAZA_m_ParseDecimal(callaza_l_dtCurrency.Rows[0]["U_CALLAZA_KOEF"].ToString());
                            callaza_l_sCurrencyRate = (callaza_l_dKurz / callaza_l_dKoefic).ToString();
                        }
                        else
                        {   
                            callaza_l_sCurrencyRate = callaza_l_dtCurrency.Rows[0]["U_CALLAZA_KURZ"].ToString();
                        }
                        
                    }

                    // Empty only when no row came back or KURZ itself was empty;
                    // CALLAZA_m_KurzovyListokCZ is then called and an empty rate returned.
                    if (callaza_l_sCurrencyRate == "")
                    {
                        this.CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListokCZ();
                    }
                }
                else
                {
                    callaza_l_sCurrencyRate = "1";
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return callaza_l_sCurrencyRate;
        }


        /// <summary>
        /// Writes the value from CALLAZA_m_GetSumS into the result column of the MOH row: Col7 on
        /// panes 1 and 3, Col6 on pane 2. On any other pane nothing is written.
        /// </summary>
        private void CALLAZA_m_CalculateSum(DataTable callaza_a_dtChangedRow, Int32 callaza_a_iRow)
        {
            try
            {
                switch (this.CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                    case 3:
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(this.CALLAZA_p_SboForm, callaza_i_sMatrixOH, "Col7", callaza_a_iRow,
                            this.CALLAZA_m_GetSumS(callaza_a_dtChangedRow.Rows[0]));
                        break;
                    case 2:
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(this.CALLAZA_p_SboForm, callaza_i_sMatrixOH, "Col6", callaza_a_iRow,
                            this.CALLAZA_m_GetSumS(callaza_a_dtChangedRow.Rows[0]));
                        break;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Always writes Col7 of CALLAZA_MOHCZ, named directly instead of through
        /// callaza_i_sMatrixOH; it is reached only from the CZ matrix branches of the combo and
        /// validate handlers.
        /// </summary>
        private void CALLAZA_m_CalculateSumCZ(DataTable callaza_a_dtChangedRow, Int32 callaza_a_iRow)
        {
            String callaza_l_sName = "";
            try
            {
                callaza_l_sName = "CALLAZA_MOHCZ";
           
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(this.CALLAZA_p_SboForm, callaza_l_sName, "Col7", callaza_a_iRow,
                    this.CALLAZA_m_GetSumSCZ(callaza_a_dtChangedRow.Rows[0]));
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        /// <summary>
        /// Computes the converted sum from the amount column, Col5 on panes 1 and 3 and Col4 on
        /// pane 2. With direct rates the amount is multiplied by the rate, otherwise divided by it,
        /// and the result goes through CALLAZA_m_ZaokruhliMatematicky with the TotalsAccuracy
        /// value. Example: amount 100 at rate 25.5 gives 2550 with direct rates and 3.92156...
        /// before rounding without them; a local-currency row has rate 1 and keeps 100. An empty
        /// rate gives an empty result.
        /// </summary>
        private String CALLAZA_m_GetSumS(System.Data.DataRow callaza_a_drChangedRow)
        {
            String callaza_l_sSumS = "";
            try
            {
                // Called before any parsing or formatting in this method, so the decimal strings
                // are read and written under the culture that CALLAZA_m_SetCultureInfoUS sets.
                this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                String callaza_l_sCurrencyRate = this.CALLAZA_m_GetCurrencyRate(callaza_a_drChangedRow);
                if (callaza_l_sCurrencyRate != "")
                {
                    String callaza_l_sSumF = "";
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

                    Decimal callaza_l_dResult;

                    if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate == true)      //Ak je aktívne priame kurzovanie
                    {
                        callaza_l_dResult = this.CALLAZA_m_ParseDecimal(callaza_l_sSumF) * this.CALLAZA_m_ParseDecimal(callaza_l_sCurrencyRate);
                    }
                    else
                    {
                        // A rate that parses to 0 makes the decimal division throw
                        // DivideByZeroException, which is passed on to the caller.
                        callaza_l_dResult = this.CALLAZA_m_ParseDecimal(callaza_l_sSumF) / this.CALLAZA_m_ParseDecimal(callaza_l_sCurrencyRate);
                    }

                    callaza_l_dResult = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(callaza_l_dResult, this.CALLAZA_m_ParseInt(callaza_i_sSumDec));

                    callaza_l_sSumS = callaza_l_dResult.ToString();
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return callaza_l_sSumS;
        }

        /// <summary>
        /// CZ counterpart of CALLAZA_m_GetSumS. It always reads Col5 and takes the rate from
        /// CALLAZA_m_GetCurrencyRateCZ, which already divided by the coefficient in direct mode, so
        /// no coefficient appears in this calculation.
        /// </summary>
        private String CALLAZA_m_GetSumSCZ(System.Data.DataRow callaza_a_drChangedRow)
        {
            String callaza_l_sSumS = "";
            try
            {
                this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                String callaza_l_sCurrencyRate = this.CALLAZA_m_GetCurrencyRateCZ(callaza_a_drChangedRow);
                if (callaza_l_sCurrencyRate != "")
                {
                    String callaza_l_sSumF = "";
                    callaza_l_sSumF = callaza_a_drChangedRow["Col5"].ToString();
                    
                    Decimal callaza_l_dResult;

                    if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate == true)      //Ak je aktívne priame kurzovanie
                    {
                        callaza_l_dResult = this.CALLAZA_m_ParseDecimal(callaza_l_sSumF) * this.CALLAZA_m_ParseDecimal(callaza_l_sCurrencyRate);
                    }
                    else
                    {
                        callaza_l_dResult = this.CALLAZA_m_ParseDecimal(callaza_l_sSumF) / this.CALLAZA_m_ParseDecimal(callaza_l_sCurrencyRate);
                    }

                    callaza_l_dResult = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(callaza_l_dResult, this.CALLAZA_m_ParseInt(callaza_i_sSumDec));

                    callaza_l_sSumS = callaza_l_dResult.ToString();
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return callaza_l_sSumS;
        }

        /// <summary>
        /// Writes each changed MOH row whose S_DEL column is not "Y" to CALLAZA_IHLA1 through one
        /// CALLAZA_Record reused for every row: the code is set from Col1, each column is copied
        /// into a user field named from its caption, and CALLAZA_m_Update stores it. An error
        /// result is shown for that row and the loop goes on with the next one.
        /// </summary>
        private void CALLAZA_m_UpdateFDOH()
        {
            try
            {
                this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                String callaza_l_sDeletedColumn = "";

                // Only rows listed in callaza_FDOH_alRowsChanged are read, so rows left untouched
                // since the form loaded, or since the last line delete rebuilt the list, are not
                // written.
                DataTable callaza_l_dtRows = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecords(this.CALLAZA_p_SboForm, callaza_i_sMatrixOH, callaza_FDOH_alRowsChanged);

                foreach (DataColumn callaza_l_dcColumn in callaza_l_dtRows.Columns)
                {
                    // The deleted-flag column is found by caption; without an S_DEL column its
                    // name stays empty and the lookup for the first row throws.
                    if (callaza_l_dcColumn.Caption == "S_DEL")
                    {
                        callaza_l_sDeletedColumn = callaza_l_dcColumn.ColumnName;
                        break;
                    }
                }

                CALLAZA_Record callaza_l_clsRec = new CALLAZA_Record(this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany, "CALLAZA_IHLA1");
                foreach (DataRow callaza_l_drRow in callaza_l_dtRows.Rows)
                {
                    if (callaza_l_drRow[callaza_l_sDeletedColumn].ToString() != "Y")
                    {
                        // Col1 padded to 8 characters is used as the record code of the
                        // CALLAZA_IHLA1 line.
                        callaza_l_clsRec.CALLAZA_p_Code = this.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_drRow["Col1"].ToString(), 8);

                        foreach (DataColumn callaza_l_dcColumn in callaza_l_drRow.Table.Columns)
                        {
                            // The S_DATF value is converted from SQL to SAP format and back before
                            // it is stored, under the field name derived from the caption.
                            if (callaza_l_dcColumn.Caption == "S_DATF")
                            {
                                String callaza_l_sField = this.CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(callaza_l_dcColumn.Caption);
                                String callaza_l_sDate = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_drRow[callaza_l_dcColumn].ToString());
                                callaza_l_sDate = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_l_sDate, true, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                                callaza_l_clsRec.CALLAZA_m_SetUserFieldAndValue(callaza_l_sField, callaza_l_sDate);
                            }
                            else if (callaza_l_dcColumn.Caption == "S_DO")
                            {
                                // On panes 1 and 3 the S_DO text is split into two fields: the
                                // first character goes to U_CALLAZA_DOA and the second to
                                // U_CALLAZA_DOB. Examples: "" stores two empty values, "3" stores
                                // "3" and "0", "31" or any longer text stores "3" and "1". On pane
                                // 2 this column is not written.
                                if (this.CALLAZA_p_SboForm.PaneLevel == 1 || this.CALLAZA_p_SboForm.PaneLevel == 3)
                                {
                                    String callaza_l_sDeliveryArrival = callaza_l_drRow[callaza_l_dcColumn].ToString();
                                    String callaza_l_sDeliveryDigits;
                                    String callaza_l_sArrivalDigits;
                                    switch (callaza_l_sDeliveryArrival.Length)
                                    {
                                        case 0:
                                            callaza_l_sDeliveryDigits = "";
                                            callaza_l_sArrivalDigits = "";
                                            break;
                                        case 1:
                                            callaza_l_sDeliveryDigits = callaza_l_sDeliveryArrival.Substring(0, 1);
                                            callaza_l_sArrivalDigits = "0";
                                            break;
                                        default:
                                            callaza_l_sDeliveryDigits = callaza_l_sDeliveryArrival.Substring(0, 1);
                                            callaza_l_sArrivalDigits = callaza_l_sDeliveryArrival.Substring(1, 1);
                                            break;
                                    }
                                    callaza_l_clsRec.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_DOA", callaza_l_sDeliveryDigits);
                                    callaza_l_clsRec.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_DOB", callaza_l_sArrivalDigits);
                                }
                            }
                            else
                            {
                                // All other columns are stored under the field name derived from
                                // their caption, except captions containing '#', which are never
                                // written.
                                if (callaza_l_dcColumn.Caption.IndexOf("#") == -1)
                                {
                                    String callaza_l_sField = this.CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(callaza_l_dcColumn.Caption);
                                    callaza_l_clsRec.CALLAZA_m_SetUserFieldAndValue(callaza_l_sField, callaza_l_drRow[callaza_l_dcColumn].ToString());
                                }
                            }
                        }

                        // Each row is stored right after its fields are set; the same record
                        // object then receives the next row's code and values.
                        CALLAZA_RecordResult callaza_l_clsResult = callaza_l_clsRec.CALLAZA_m_Update();
                        if (callaza_l_clsResult.CALLAZA_p_IsError == true)
                        {
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResult.CALLAZA_p_ErrorMsg, 1, "", "", "");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns false without a check when CALLAZA_EIDOH is empty; otherwise returns what
        /// m_TestX gives for that ID with the arguments "0", "H" and true.
        /// </summary>
        private Boolean CALLAZA_m_Kontrola()
        {
            Boolean bUpdate = false;
            try
            {
                String callaza_l_sEIDOH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIDOH").ToString();
                if (callaza_l_sEIDOH != "")
                {
                    bUpdate = this.CALLAZA_p_Bussiness.m_TestX(callaza_l_sEIDOH, "0", "H", true);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return bUpdate;
        }

        /// <summary>
        /// Counts the stored lines of the current record with the cached line-count template. When
        /// the count parses to 0, message _01 is shown and the whole record is deleted through
        /// CALLAZA_m_VymazanieHlasenia. An empty CALLAZA_EIDOH skips the check.
        /// </summary>
        private void CALLAZA_m_KontrolaPrazdnejMatice()
        {
            try
            {
                String callaza_l_sEIDOH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIDOH").ToString();
                Int32 callaza_l_iPocetRiadkov;

                if (callaza_l_sEIDOH != "")
                {
                    callaza_l_iPocetRiadkov = this.CALLAZA_m_ParseInt(this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(this.callaza_i_sSelectPocetRiadkov.Replace("callaza_parameter", callaza_l_sEIDOH.Replace("'", "''"))));
                    if (callaza_l_iPocetRiadkov == 0)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_KontrolaPrazdnejMatice_01");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        this.CALLAZA_m_VymazanieHlasenia(callaza_l_sEIDOH);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Runs _VymazanieOprHlasenia with the record ID as its only parameter; an error result is
        /// shown in a message box and is not raised.
        /// </summary>
        private void CALLAZA_m_VymazanieHlasenia(String callaza_a_sEIDOH)
        {
            try
            {
                CALLAZA_StoredProc callaza_l_clsStoredProc = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                ArrayList callaza_l_alParams = new ArrayList();
                callaza_l_alParams.Add(callaza_a_sEIDOH);
                CALLAZA_ResultSP callaza_l_clsResult = callaza_l_clsStoredProc.CALLAZA_m_RunSP(String.Concat("sp_",
                    this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace, this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "_VymazanieOprHlasenia"), callaza_l_alParams);

                if (callaza_l_clsResult.CALLAZA_p_IsError)
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResult.CALLAZA_p_ErrorMsg, 1, "", "", "");
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Puts the line count of the new record, the first value of the cached count template,
        /// into %par1% of message _01, shows it, and then passes the ID and this form to
        /// CALLAZA_m_OpenFDHL. A null ID is treated as an empty string in the query.
        /// </summary>
        private void CALLAZA_m_MsgOpravneHlasenie(String callaza_a_sEIDOH)
        {
            try
            {
                String callaza_l_iPocetPoloziek = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(this.callaza_i_sSelectPocetPoloziek.Replace("callaza_parameter", (callaza_a_sEIDOH ?? "").Replace("'", "''")));
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MsgOpravneHlasenie_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_iPocetPoloziek);
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                this.CALLAZA_p_Bussiness.CALLAZA_m_OpenFDHL(callaza_a_sEIDOH, this);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private String CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(String callaza_a_sItemUID)
        {
            // The field name is the caption text after the last '_', with '@' removed. Examples:
            // "S_DATF" gives "U_CALLAZA_DATF", and "S_EIDOH@" gives "U_CALLAZA_EIDOH".
            Int32 callaza_l_iPos = callaza_a_sItemUID.LastIndexOf("_");
            // Without any '_' LastIndexOf returns -1 and the whole caption is kept, so "X" gives
            // "U_CALLAZA_X".
            return ("U_CALLAZA_" + callaza_a_sItemUID.Substring(callaza_l_iPos + 1)).Replace("@", "");
        }

        /// <summary>
        /// Queries, for the CALLAZA_EIDPH record and the selected MPH row's Col2, rows with OPER
        /// and U_CALLAZA_STAV, and joins the requested mode with these two values; mode "M" with
        /// OPER "D" and STAV "O" gives "MDO". The codes MDO, DDO, MMR, DMR, MDR and DDR each add a
        /// message with U_CALLAZA_CISH and U_CALLAZA_OPR filled in; other codes add nothing. Any
        /// message makes the result false, and all messages are shown in one box.
        /// </summary>
        private Boolean CALLAZA_m_TestPriznaku(String a_sMode)
        {
            Boolean bRes = true;
            DataTable callaza_l_dtPriznak = null;

            try
            {
                String callaza_l_sSEL = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 7);
                callaza_l_sSEL = callaza_l_sSEL.Replace("callaza_parameter(S_EIDPH@)", this.CALLAZA_m_GetIDPovodnehoHlasenia().Replace("'", "''"));
                callaza_l_sSEL = callaza_l_sSEL.Replace("callaza_parameter(S_CPPH)", (this.CALLAZA_m_GetCisloPolozkyPovodnehoHlasenia() ?? "").Replace("'", "''"));
                ArrayList callaza_l_alMsgs = new ArrayList();

                callaza_l_dtPriznak = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSEL);
                if (callaza_l_dtPriznak != null && callaza_l_dtPriznak.Rows.Count > 0)
                {
                    foreach (DataRow drRow in callaza_l_dtPriznak.Rows)
                    {
                        String callaza_lsMode = a_sMode + drRow["OPER"].ToString() + drRow["U_CALLAZA_STAV"].ToString();
                        switch (callaza_lsMode)
                        {
                            case "MDO":
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPriznaku_01");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", drRow["U_CALLAZA_CISH"].ToString());
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", drRow["U_CALLAZA_OPR"].ToString());
                                callaza_l_alMsgs.Add(callaza_i_sErrMsg);
                                break;
                            case "DDO":
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPriznaku_02");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", drRow["U_CALLAZA_CISH"].ToString());
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", drRow["U_CALLAZA_OPR"].ToString());
                                callaza_l_alMsgs.Add(callaza_i_sErrMsg);
                                break;
                            case "MMR":
                            case "DMR":
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPriznaku_03");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", drRow["U_CALLAZA_CISH"].ToString());
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", drRow["U_CALLAZA_OPR"].ToString());
                                callaza_l_alMsgs.Add(callaza_i_sErrMsg);
                                break;
                            case "MDR":
                            case "DDR":
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPriznaku_04");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", drRow["U_CALLAZA_CISH"].ToString());
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", drRow["U_CALLAZA_OPR"].ToString());
                                callaza_l_alMsgs.Add(callaza_i_sErrMsg);
                                break;
                        }
                    }
                }

                if (callaza_l_alMsgs.Count > 0)
                {
                    bRes = false;

                    String callaza_l_sAllMessages = "";
                    foreach (String callaza_l_sMessage in callaza_l_alMsgs)
                    {
                        // Messages are joined with "%%", the last separator is cut off and the
                        // rest become line breaks: messages A and B give "A%%B%%", then "A%%B",
                        // then A and B on separate lines.
                        callaza_l_sAllMessages = String.Concat(callaza_l_sAllMessages, callaza_l_sMessage, "%%");
                    }

                    //odstranit posledny oddelovac %%

                    if (callaza_l_sAllMessages != "")
                    {
                        callaza_l_sAllMessages = callaza_l_sAllMessages.Substring(0, callaza_l_sAllMessages.Length - 2);
                    }

                    callaza_i_sErrMsg = callaza_l_sAllMessages.Replace("%%", "\r\n");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_dtPriznak);
            }

            return bRes;
        }

        /// <summary>
        /// Checks one changed MOH row against a freshly looked-up rate. Columns are found by the
        /// captions S_SUMF, S_SUMS, S_DATF and S_CURR. The rate comes from the business layer's
        /// general lookup, or on pane 3 with _bColnyKurz set from its CZ lookup, which also needs
        /// at least six characters of date text. The callaza_a_iRow argument is not used here.
        /// </summary>
        private Boolean CALLAZA_m_TestRow(System.Data.DataRow callaza_a_drRow, Int32 callaza_a_iRow)
        {
            Boolean bRes = true;
            String callaza_l_sSumF = "";
            String callaza_l_sSumS = "";
            String callaza_l_sDate = "";
            String callaza_l_sCurrency = "";
            String callaza_l_sCurrencyRate = "";

            Decimal callaza_l_dTempSum = 0;
            try
            {
                foreach (DataColumn item in callaza_a_drRow.Table.Columns)
                {
                    if (item.Caption == "S_SUMF")
                    {
                        callaza_l_sSumF = item.ColumnName;
                    }
                    if (item.Caption == "S_SUMS")
                    {
                        callaza_l_sSumS = item.ColumnName;
                    }
                    if (item.Caption == "S_DATF")
                    {
                        callaza_l_sDate = item.ColumnName;
                    }
                    if (item.Caption == "S_CURR")
                    {
                        callaza_l_sCurrency = item.ColumnName;
                    }
                }
                callaza_l_sSumF = callaza_a_drRow[callaza_l_sSumF].ToString();
                callaza_l_sSumS = callaza_a_drRow[callaza_l_sSumS].ToString();
                callaza_l_sDate = callaza_a_drRow[callaza_l_sDate].ToString();
                callaza_l_sCurrency = callaza_a_drRow[callaza_l_sCurrency].ToString();

                if(this.CALLAZA_p_SboForm.PaneLevel == 3)
                {
                    if(_bColnyKurz == false)
                    {
                        callaza_l_sCurrencyRate = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrencyRate(callaza_l_sDate, callaza_l_sCurrency);
                    }
                    else
                    {
                        callaza_l_sCurrencyRate = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrencyRateCZ(callaza_l_sDate,
                        callaza_l_sCurrency, callaza_l_sDate.Substring(0, 4), callaza_l_sDate.Substring(4, 2));
                    }
                }
                else
                {
                    callaza_l_sCurrencyRate = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrencyRate(callaza_l_sDate, callaza_l_sCurrency);
                }
                // A rate of "0" fails the row at once, after setting this form as caller form and
                // calling the rate method that matches the pane and _bColnyKurz.
                if (callaza_l_sCurrencyRate == "0")
                {
                    this.CALLAZA_p_CallerForm = this;
                    if (this.CALLAZA_p_SboForm.PaneLevel == 3)
                    {
                        if (_bColnyKurz == false)
                        {
                            this.CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListok(callaza_l_sCurrency, callaza_l_sDate);
                        }
                        else
                        {
                            this.CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListokCZ();
                        }
                    }
                    else
                    {
                        this.CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListok(callaza_l_sCurrency, callaza_l_sDate);
                    }
                    bRes = false;
                }
                else
                {
                    // Otherwise the sum is recomputed and rounded as in CALLAZA_m_GetSumS, using
                    // S_SUMF as the amount.
                    if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate == true)
                    {
                        callaza_l_dTempSum = this.CALLAZA_m_ParseDecimal(callaza_l_sSumF) * this.CALLAZA_m_ParseDecimal(callaza_l_sCurrencyRate);
                    }
                    else
                    {
                        callaza_l_dTempSum = this.CALLAZA_m_ParseDecimal(callaza_l_sSumF) / this.CALLAZA_m_ParseDecimal(callaza_l_sCurrencyRate);
                    }
                    callaza_l_dTempSum = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(callaza_l_dTempSum, this.CALLAZA_m_ParseInt(callaza_i_sSumDec));

                    // The row fails only when the recomputed sum is 0 but the stored S_SUMS is
                    // not: stored 10 and recomputed 0 fails, stored 10 and recomputed 12 passes,
                    // and both 0 passes.
                    if (callaza_l_dTempSum != this.CALLAZA_m_ParseDecimal(callaza_l_sSumS))
                    {
                        if (callaza_l_dTempSum == 0)
                        {
                            bRes = false;
                        }
                    }
                    else
                    {
                        if (callaza_l_dTempSum == 0 && this.CALLAZA_m_ParseDecimal(callaza_l_sSumS) != 0)
                        {
                            bRes = false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return bRes;
        }

        /// <summary>
        /// Runs CALLAZA_m_TestRow over the changed MOH rows in list order and stops at the first
        /// failing row, returning false; with no changed rows it returns true. Because of the early
        /// stop, a save triggers at most one rate method call from these checks.
        /// </summary>
        private Boolean CALLAZA_m_Test()
        {
            Boolean bRes = true;
            try
            {
                DataTable callaza_l_dtRows = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecords(this.CALLAZA_p_SboForm, callaza_i_sMatrixOH, callaza_FDOH_alRowsChanged);

                Int32 callaza_l_i = 0;
                foreach (DataRow callaza_l_drCurrentRow in callaza_l_dtRows.Rows)
                {
                    // The second argument is a running index over the fetched rows, not the matrix
                    // row number.
                    bRes = this.CALLAZA_m_TestRow(callaza_l_drCurrentRow, callaza_l_i);
                    callaza_l_i++;
                    if (bRes == false)
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return bRes;
        }
    }
}
