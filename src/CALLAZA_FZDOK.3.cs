/*
 * Lets the user pick documents and their items, each group shown in its own matrix, and import the
 * chosen items into the report open on a parent CALLAZA_FDHLU or CALLAZA_FDHLCZ form. The
 * constructor captures the parent and loads the SQL texts. CALLAZA_m_LoadForm then reads the
 * report id, Tok, Mesiac and Rok from the parent form, and every later stored-procedure call
 * depends on those fields. Choosing a combo value fills the document matrix with the "D" run of
 * the DokladyPolozky procedure. Selecting documents fills the item matrix with the "P" run,
 * filtered in memory. Pressing "3" imports each selected item, then closes this form and pushes
 * refreshed totals and grid data back to the parent.
 */
using System;
using System.Collections;
using System.Data;
using SAPbouiCOM;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;


namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FZDOK : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// The screen expects its parent to be a CALLAZA_FDHLU or a CALLAZA_FDHLCZ report form. The
        /// type is matched by full name, so renaming or moving either class silently skips the
        /// parent link and leaves both references null.
        /// </summary>
        public CALLAZA_FZDOK(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : 
                base (callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject) 
        {
            // The string fields start empty rather than null. CALLAZA_m_LoadForm overwrites the
            // report id, Tok, Mesiac and Rok before any query or stored procedure uses them.
            callaza_i_sFormName = "CALLAZA_FZDOK";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_htResize = new Hashtable();

            callaza_i_sIDHla = "";
            callaza_i_sTok = "";
            callaza_i_sMesiac = "";
            callaza_i_sRok = "";
            _sPob = "";
            // The three ArrayLists start empty. They are replaced by whatever the matched parent's
            // properties return, and are later passed by ref to m_RefreshGrid, which may replace
            // them again.
            _alPlatneICDPH = new ArrayList();
            _alNEPlatneICDPH = new ArrayList();
            _alNEOvereneICDPH = new ArrayList();

            callaza_i_sSelectNAS = "";
            callaza_i_sSelectPolozky = "";
            callaza_i_sSelectHlav = "";
            callaza_i_sSelectPocetIOCK = "";
            callaza_i_sSelectVV_ISDO = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;

            //  ParentObject
            if (this.CALLAZA_p_ParentObject != null )
            {
                // Any other parent type matches no case, so callaza_i_clsFDHLU and
                // callaza_i_clsFDHLCZ both stay null. The rest of the class treats a null
                // callaza_i_clsFDHLU as meaning the parent is a CALLAZA_FDHLCZ.
                switch (this.CALLAZA_p_ParentObject.GetType().FullName)
                {
                    //  For IntraSTAT Clasic Links
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLU":
                        // The two cases do the same work against their own parent type: keep the
                        // typed reference, then take its Pob value and its three ICDPH lists.
                        callaza_i_clsFDHLU = (CALLAZA_FDHLU)CALLAZA_p_ParentObject;
                        _sPob = callaza_i_clsFDHLU.CALLAZA_p_Pob;
                        _alPlatneICDPH = callaza_i_clsFDHLU.p_PlatneICDPH;
                        _alNEPlatneICDPH = callaza_i_clsFDHLU.p_NEPlatneICDPH;
                        _alNEOvereneICDPH = callaza_i_clsFDHLU.p_NEOvereneICDPH;
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLCZ":
                        callaza_i_clsFDHLCZ = (CALLAZA_FDHLCZ)CALLAZA_p_ParentObject;
                        _sPob = callaza_i_clsFDHLCZ.CALLAZA_p_Pob;
                        _alPlatneICDPH = callaza_i_clsFDHLCZ.p_PlatneICDPH;
                        _alNEPlatneICDPH = callaza_i_clsFDHLCZ.p_NEPlatneICDPH;
                        _alNEOvereneICDPH = callaza_i_clsFDHLCZ.p_NEOvereneICDPH;
                        break;
                }
            }

            // The queries are loaded once, by index, from the SQL source files. Each one holds
            // "callaza_parameter…" placeholders that are filled by string replacement just before
            // it is run.
            callaza_i_sSelectNAS = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            // Query 9 comes from a different file, the CALLAZA_Bussiness SQL file built from the
            // add-on's SQL directory, that name and the SQL extension. Indices 1, 3, 4 and 91 come
            // from this form's own SQL source file.
            callaza_i_sSelectPolozky = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath +
                                                                        @"CALLAZA_Bussiness" + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 9);
            callaza_i_sSelectHlav = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectPocetIOCK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectVV_ISDO = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 91);
        }

        #region Public procedures

        /// <summary>
        /// Returns the add-on passed to the constructor. CALLAZA_p_Bussiness is reached through it
        /// on every call rather than being cached.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }


        /// <summary>
        /// The form's fields and combo box are filled before the base class finishes its own load
        /// handling.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// On the first call this records where the item controls start, plus the gap between the
        /// client width and the document matrix width. On later calls it restores those positions
        /// and widens the document matrix so the gap stays the same. Any error is swallowed, so the
        /// base handler always runs.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (callaza_i_bResize)
                {
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LDOK").Top = (int)callaza_i_htResize["CALLAZA_LDOK_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LDOK").Left = (int)callaza_i_htResize["CALLAZA_LDOK_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Top = (int)callaza_i_htResize["CALLAZA_MDOK_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Left = (int)callaza_i_htResize["CALLAZA_MDOK_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Height = (int)callaza_i_htResize["CALLAZA_MDOK_H"];
                    // Worked example: with ClientWidth 800 and a matrix width of 700 the stored
                    // gap is 100, so at ClientWidth 1000 the matrix becomes 900 wide.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Width = CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_MDOK_W"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_MPOL").Top = (int)callaza_i_htResize["CALLAZA_MPOL_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_MPOL").Left = (int)callaza_i_htResize["CALLAZA_MPOL_L"];
                }
                else
                {
                    // Hashtable.Add throws on a duplicate key. Setting callaza_i_bResize
                    // afterwards is what keeps this branch from running a second time.
                    callaza_i_htResize.Add("CALLAZA_LDOK_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LDOK").Top);
                    callaza_i_htResize.Add("CALLAZA_LDOK_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LDOK").Left);
                    callaza_i_htResize.Add("CALLAZA_MDOK_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Top);
                    callaza_i_htResize.Add("CALLAZA_MDOK_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Left);
                    callaza_i_htResize.Add("CALLAZA_MDOK_H", CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Height);
                    callaza_i_htResize.Add("CALLAZA_MDOK_W", CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Width);
                    callaza_i_htResize.Add("CALLAZA_MPOL_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_MPOL").Top);
                    callaza_i_htResize.Add("CALLAZA_MPOL_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_MPOL").Left);
                    callaza_i_bResize = true;
                }
                // Both matrices refit their columns after every resize, whichever branch ran.
                CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_p_SboMatrix.AutoResizeColumns();
                CALLAZA_p_Matrixes["CALLAZA_MPOL"].CALLAZA_p_SboMatrix.AutoResizeColumns();
            }
            catch { }

            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// A click on the header row of either matrix makes that matrix the form's active matrix in
        /// Settings.MatrixUID. Clicks on data rows leave the setting unchanged.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_MDOK":
                    case "CALLAZA_MPOL":
                        //  clicked out of rows (row 0 means RowHeader, out means all other zones, what we need)
                        if (pVal.Row == 0)
                        {
                            CALLAZA_p_SboForm.Settings.MatrixUID = pVal.ItemUID;
                        }
                        break;
                }
            }
            catch { }

            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Dispatches button and matrix presses. "5" selects every document and reloads the items,
        /// "6" selects every item but reloads nothing, and a press in the document matrix reloads
        /// the items for the current selection. Exceptions are swallowed so the base handler always
        /// runs.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    //  Select all rows in matrix documents
                    case "5":
                        // Selecting all documents changes which items belong in the item matrix,
                        // so the migration has to run right after it.
                        CALLAZA_p_Bussiness.CALLAZA_m_SelectMatrixRowsAll(CALLAZA_p_SboForm, "CALLAZA_MDOK");
                        CALLAZA_m_MigrateData();
                        break;
                    //  Select all rows in matrix items
                    case "6":
                        CALLAZA_p_Bussiness.CALLAZA_m_SelectMatrixRowsAll(CALLAZA_p_SboForm, "CALLAZA_MPOL");
                        break;
                    //  migrate data if row in matrix documents pressed
                    case "CALLAZA_MDOK":
                        CALLAZA_m_MigrateData();
                        break;
                    //  Record items
                    case "3":
                        // When CALLAZA_m_CheckDemo returns false, the message it wrote to
                        // callaza_i_sErrMsg is shown, the form is set back to OK mode, and nothing
                        // is imported.
                        if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_i_sErrMsg))
                        {
                            CALLAZA_m_ImportPoloziekDokladov();
                        }
                        else
                        {
                            CALLAZA_m_ModeOk();
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                        break;
                }
            }
            catch { }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// A new document type reloads the document matrix with the procedure's "D" run for that
        /// type and the stored Tok, Mesiac and Rok. The item matrix is cleared because its rows
        /// came from the previous type's documents.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            DataTable dtDokladyPolozky = null;
            bool bFormFrozen = false;
            
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_CTYP":
                        CALLAZA_p_SboForm.Freeze(true);
                        bFormFrozen = true;
                        dtDokladyPolozky = CALLAZA_m_ExecuteSP_DokladyPolozky("D", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CTYP").ToString(),
                                    callaza_i_sTok, callaza_i_sMesiac, callaza_i_sRok);
                        CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm, "CALLAZA_MDOK", dtDokladyPolozky);
                        CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(CALLAZA_p_SboForm, "CALLAZA_MPOL");
                        break;
                }
            }
            catch { }
            finally
            {
                // The flag makes sure Freeze(false) runs only when this handler froze the form,
                // even if the procedure or the fill throws.
                if (bFormFrozen)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                }
                // This runs on every path, including when an exception left dtDokladyPolozky null
                // or the item UID was not the combo.
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtDokladyPolozky);
            }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Takes the form of whichever parent was captured and calls CALLAZA_m_BlokujHlasenie for
        /// the stored report id with false. Any error is swallowed so the close still reaches the
        /// base handler.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                SAPbouiCOM.Form sboForm = null;

                if (callaza_i_clsFDHLU != null)
                {
                    sboForm = callaza_i_clsFDHLU.CALLAZA_p_SboForm;
                }
                else
                {
                    sboForm = callaza_i_clsFDHLCZ.CALLAZA_p_SboForm;
                }
                //  Odblokovanie hlásenia
                CALLAZA_p_Bussiness.CALLAZA_m_BlokujHlasenie(sboForm, callaza_i_sIDHla, false);

            }
            catch { }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Private procedures

        //********************************************************************
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar flags are passed as false for this screen.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                //  Nacitanie hlasok
                CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();

                //  Nacitanie parametrov
                if (this.callaza_i_clsFDHLU != null)
                {
                    // The report id, Tok, Mesiac and Rok are read from the parent form's items
                    // once, at load. They are not re-read if the parent changes while this form is
                    // open.
                    callaza_i_sIDHla = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                    callaza_i_sTok = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_CTOK").ToString();
                    callaza_i_sMesiac = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_CMES").ToString();
                    callaza_i_sRok = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_CROK").ToString();
                }
                else
                {
                    callaza_i_sIDHla = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                    callaza_i_sTok = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_CTOK").ToString();
                    callaza_i_sMesiac = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_CMES").ToString();
                    callaza_i_sRok = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_CROK").ToString();
                }

                // The valid-values query has a single placeholder, filled with Tok, so the
                // document types offered depend on the parent's Tok.
                string sSelectVV_ISDO = callaza_i_sSelectVV_ISDO.Replace("callaza_parameter", callaza_i_sTok);
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CTYP"].CALLAZA_p_SboComboBox, sSelectVV_ISDO, true);
                // Preselects the combo entry whose value is "XX".
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CTYP", "XX");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Turns the selected document rows into a DataTable.Select filter on S_IDD2 (Col1) and
        /// S_TABD2 (Col8). It then fills the item matrix with only the matching rows from the "P"
        /// run of the procedure. With no selected row the item matrix is left as it is.
        /// </summary>
        private void CALLAZA_m_MigrateData()
        {
            try
            {
                ArrayList alSelectedRows = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixSelectedRows(CALLAZA_p_SboForm, "CALLAZA_MDOK");

                int iCount = alSelectedRows.Count;

                if (iCount > 0)
                {
                    string sEOHLA = "";
                    string sS_TABD2 = "";
                    string sFilter = "";
                    string sFilterPart = "";

                    int iIndex = 0;
                    // Worked example: rows (10, T1) and (11, T2) give "S_IDD2='10' AND
                    // S_TABD2='T1' OR S_IDD2='11' AND S_TABD2='T2'". AND binds before OR in
                    // DataTable expressions, so each pair stays together.
                    foreach (int iRowIndex in alSelectedRows)
                    {
                        iIndex++;
                        sEOHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MDOK", "Col1", iRowIndex);
                        sS_TABD2 = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MDOK", "Col8", iRowIndex);

                        sFilterPart = "S_IDD2='" + sEOHLA + "' AND S_TABD2='" + sS_TABD2 +"'";
                        // Only the last selected row is added without a trailing " OR ", so the
                        // filter never ends with a dangling operator.
                        if (iCount != iIndex)
                        {
                            sFilter = sFilter + sFilterPart + " OR ";
                        }
                        else
                        {
                            sFilter += sFilterPart;
                        }
                    }

                    // The procedure returns every item for the chosen type and the stored Tok,
                    // Mesiac and Rok. The narrowing to the selected documents happens in memory
                    // through Select.
                    DataRow[] rows = CALLAZA_m_ExecuteSP_DokladyPolozky("P", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CTYP").ToString(),
                                    callaza_i_sTok, callaza_i_sMesiac, callaza_i_sRok).Select(sFilter);

                    CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataRowCollection(CALLAZA_p_SboForm, "CALLAZA_MPOL", rows);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        //********************************************************************
        private void CALLAZA_m_ImportPoloziekDokladov()
        {
            try
            {
                ArrayList alSelectedRows = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixSelectedRows(CALLAZA_p_SboForm, "CALLAZA_MPOL");
                int iCount = alSelectedRows.Count;

                if (iCount > 0)
                {
                    string sQuery;
                    bool bKurzyOK = true;
                    string sSaveDateOINM;
                    string sCALLAZA_IDDOKL;
                    string sCALLAZA_IDPOL;
                    string sCALLAZA_TABDOKL;
                    string sCALLAZA_TABPOL;
                    string sErrMsg;
                    string sLine;
                    int iPocetChyb = 0;

                    // The exchange-rate check runs only under a CALLAZA_FDHLCZ parent, and only
                    // when CALLAZA_m_ManageColnyKurz allows it for the report's year and month.
                    if (callaza_i_clsFDHLCZ != null)
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_ManageColnyKurz(callaza_i_sRok, callaza_i_sMesiac))
                        {
                            string sCALLAZA_CMENA, sCALLAZA_SK;

                            foreach (int iRowIndex in alSelectedRows)
                            {
                                // Items in the local currency are skipped. Only foreign-currency
                                // items need a rate-list entry, looked up by currency (Col11) and
                                // the Col8 value.
                                sCALLAZA_CMENA = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col11", iRowIndex);
                                if (sCALLAZA_CMENA != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                {
                                    sCALLAZA_SK = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col8", iRowIndex);
                                    //  Zistenie, ci je pre kazdu polozku v kurze vyplnena Cisna kurzova lista
                                    sQuery = callaza_i_sSelectPocetIOCK.Replace("callaza_parameter1", sCALLAZA_CMENA);
                                    // The same Col8 value fills both the fourth and the fifth
                                    // placeholder of the count query.
                                    sQuery = sQuery.Replace("callaza_parameter4", sCALLAZA_SK);
                                    sQuery = sQuery.Replace("callaza_parameter5", sCALLAZA_SK);

                                    // The check stops at the first item whose count is "0", and a
                                    // single message then aborts the whole import before any item
                                    // is written.
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sQuery) == "0")
                                    {
                                        bKurzyOK = false;
                                        //Cisny kurz nie je vyplneny

                                        break;
                                    }
                                }
                            }
                            if (!bKurzyOK)
                            {
                                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportPoloziekDokladov_05");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                                return;
                            }
                        }
                    }
                    //  Nastav nazov pouzivatela v databaze
                    sQuery = callaza_i_sSelectNAS.Replace("callaza_parameter", (CALLAZA_GlobalVars.callaza_glo_sPouzivatel ?? "").Replace("'", "''"));
                    // The user name has its single quotes doubled before it goes into the query
                    // text. If the query returns an empty first value, "N" is used, the same
                    // fallback CALLAZA_m_ExecuteSP_DokladyPolozky applies, and the result is
                    // passed to every import call.
                    sSaveDateOINM = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sQuery);
                    if (sSaveDateOINM == "")
                    {
                        sSaveDateOINM = "N";
                    }

                    sCALLAZA_IDDOKL = "";
                    sCALLAZA_IDPOL = "";
                    sCALLAZA_TABDOKL = "";
                    sCALLAZA_TABPOL = "";
                    sLine = "";

                    string sPriceOINM = "";

                    // Each selected row supplies the document id (Col1), item id (Col2), document
                    // table (Col13), item table (Col12) and price (Col15). These are sent together
                    // with the report id and the value from the NAS query.
                    foreach (int iRowIndex in alSelectedRows)
                    {
                        sCALLAZA_IDDOKL = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col1", iRowIndex);
                        sCALLAZA_IDPOL = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col2", iRowIndex);
                        sCALLAZA_TABDOKL = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col13", iRowIndex);
                        sCALLAZA_TABPOL = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col12", iRowIndex);

                        //  Cena OINM
                        sPriceOINM = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col15", iRowIndex);            

                        // A failed row does not stop the loop. It shows its own message naming the
                        // Col3 value and the Col14 line, followed by the text the procedure
                        // returned.
                        if (!CALLAZA_m_ExecuteSP_ImportPolozkyDokladu(sCALLAZA_IDDOKL, sCALLAZA_IDPOL, sCALLAZA_TABDOKL, sCALLAZA_TABPOL, callaza_i_sIDHla, 
                                                        sSaveDateOINM, sPriceOINM, out sErrMsg))
                        {   
                            iPocetChyb++;

                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportPoloziekDokladov_02");
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col3", iRowIndex));
                            sLine = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col14", iRowIndex);
                            // The line is shown plus one, so a stored 0 appears to the user as line 1.
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", (base.CALLAZA_m_ParseInt(sLine) + 1).ToString());
                            callaza_i_sErrMsg += "\r\n" + sErrMsg;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);

                            // The stop prompt appears only when the count reaches exactly five. If
                            // the user answers with the second button, later failures never match
                            // five again, so the loop runs to the end with no further prompt.
                            if (iPocetChyb == 5)
                            {
                                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportPoloziekDokladov_04");
                                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                                {
                                    // Only the lines tried so far are counted below.
                                    iCount = alSelectedRows.IndexOf(iRowIndex) + 1;
                                    // After stopping early, iCount holds the number of rows tried,
                                    // which the success test below compares against the failure
                                    // count.
                                    break;
                                }
                            }
                        }
                    }

                    // The success branch runs when nothing failed, or when more than one item was
                    // tried and not all of them failed. With 3 items and 1 failure it runs. It is
                    // skipped when all 3 fail, when a single item fails, or after stopping at the
                    // fifth failure when those five were all the rows tried.
                    if (((iPocetChyb != 0) && 
                        (iCount != 1) && (iCount != iPocetChyb)) ||
                        (iPocetChyb == 0))
                    {
                        //  Toto sa tyka aj vyhodneho hlasenia
                        //  Message: Presun dokladu prebehol v poriadku.
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportPoloziekDokladov_01");
                        // This form is closed before the parent grid is refreshed and the parent's
                        // fields are updated.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);

                        //  Odblokovanie hlásenia
                        CALLAZA_p_SboForm.Close();
                        //  Refresh Matrix of polozky

                        CALLAZA_m_RefreshMatrix(callaza_i_sIDHla);

                        //  Aktualizuj otvorenú formu s polozkami, ak existuje
                        string sPOCP = "";
                        // POCP, SUMH and FC come from the first row of the report-header query,
                        // filled with the report id. SUMH is converted from SQL number format to
                        // the SAP format before it is written.
                        string sSUMH = "";
                        string sFC = "";
                        sQuery = callaza_i_sSelectHlav.Replace("callaza_parameter", callaza_i_sIDHla);
                        
                        DataTable dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sQuery);
                        // When the header query returns no rows, the parent form is left as it is
                        // and message _03 is shown instead.
                        if (dt.Rows.Count > 0)
                        {
                            sPOCP = dt.Rows[0]["pocp"].ToString();
                            sSUMH = CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dt.Rows[0]["sumh"].ToString());
                            sFC = dt.Rows[0]["fc"].ToString();

                            // The parent's POCP, SUMH and FC fields get the new values. If the
                            // HPob item is visible, HPob and BPob are disabled and EPob is shown
                            // only when it holds a value. The parent is then set to OK mode.
                            if (callaza_i_clsFDHLU != null)
                            {
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_EPOCP", sPOCP);
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_ESUMH", sSUMH);
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_CFC", sFC);
                                if (callaza_i_clsFDHLU.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPob").Visible)
                                {
                                    callaza_i_clsFDHLU.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPob").Enabled = false;
                                    callaza_i_clsFDHLU.CALLAZA_p_SboForm.Items.Item("CALLAZA_BPob").Enabled = false;
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_EPob").ToString() != "")
                                    {
                                        callaza_i_clsFDHLU.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPob").Visible = true;
                                    }
                                }
                                callaza_i_clsFDHLU.CALLAZA_p_SboForm.Mode = BoFormMode.fm_OK_MODE;
                            }
                            else
                            {
                                // Same update as the CALLAZA_FDHLU branch, applied to the
                                // CALLAZA_FDHLCZ parent form.
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_EPOCP", sPOCP);
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_ESUMH", sSUMH);
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_CFC", sFC);
                                if (callaza_i_clsFDHLCZ.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPob").Visible)
                                {
                                    callaza_i_clsFDHLCZ.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPob").Enabled = false;
                                    callaza_i_clsFDHLCZ.CALLAZA_p_SboForm.Items.Item("CALLAZA_BPob").Enabled = false;
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_EPob").ToString() != "")
                                    {
                                        callaza_i_clsFDHLCZ.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPob").Visible = true;
                                    }
                                }

                                callaza_i_clsFDHLCZ.CALLAZA_p_SboForm.Mode = BoFormMode.fm_OK_MODE;
                            }
                        }
                        else
                        {
                            //  Message: Hlásenie sa prepočítalo !
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportPoloziekDokladov_03");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Redraws the parent's grid, CALLAZA_GHLU or CALLAZA_GHLCZ, through m_RefreshGrid with the
        /// parent's data table and grid parameters, then runs CALLAZA_m_TestKumulaciePoloziek on
        /// the parent form.
        /// </summary>
        private void CALLAZA_m_RefreshMatrix(string callaza_a_sEOHLA)
        {
            try
            {
                string sQuery = callaza_i_sSelectPolozky.Replace("callaza_parameter1", callaza_a_sEOHLA).Replace("callaza_parameter2", CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                if (callaza_i_clsFDHLU != null)
                {
                    // The three ICDPH lists are passed by ref, so m_RefreshGrid may replace the
                    // lists this form holds.
                    CALLAZA_p_Bussiness.m_RefreshGrid(callaza_i_clsFDHLU.CALLAZA_p_SboForm, callaza_a_sEOHLA, "CALLAZA_GHLU", 1, callaza_i_clsFDHLU.p_DataTable, callaza_i_clsFDHLU.p_GridParam,
                        ref _alPlatneICDPH, ref _alNEPlatneICDPH, ref _alNEOvereneICDPH);
                    CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(callaza_i_clsFDHLU.CALLAZA_p_SboForm);
                }
                else
                {
                    CALLAZA_p_Bussiness.m_RefreshGrid(callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, callaza_a_sEOHLA, "CALLAZA_GHLCZ", 1, callaza_i_clsFDHLCZ.p_DataTable, callaza_i_clsFDHLCZ.p_GridParam,
                        ref _alPlatneICDPH, ref _alNEPlatneICDPH, ref _alNEOvereneICDPH);
                    CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(callaza_i_clsFDHLCZ.CALLAZA_p_SboForm);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs the DokladyPolozky procedure with nine positional arguments: flag, document type,
        /// Tok, Mesiac, Rok, NAS value, local currency, Pob and "0". It returns the result table.
        /// On a reported error it shows the code and message and returns null.
        /// </summary>
        private DataTable CALLAZA_m_ExecuteSP_DokladyPolozky(string callaza_a_sPriznak, string callaza_a_sSkrDokl, string callaza_a_sTok, string callaza_a_sMesiac, string callaza_a_sRok)
        {
            DataTable dtResult = null;
            try
            {
                 string sNAS = callaza_i_sSelectNAS.Replace("callaza_parameter", (CALLAZA_GlobalVars.callaza_glo_sPouzivatel ?? "").Replace("'", "''"));
                 string sNAS_VARIANT = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sNAS);
                 // An empty first value from the NAS query becomes "N", matching the value
                 // CALLAZA_m_ImportPoloziekDokladov passes to the import procedure.
                 if (sNAS_VARIANT == "")
                 {
                     sNAS_VARIANT = "N";
                 }

                // A new stored-procedure wrapper is created on every call, bound to the add-on and
                // its company connection.
                CALLAZA.Base.StoredProcs.CALLAZA_StoredProc clsSP = new CALLAZA.Base.StoredProcs.CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                ArrayList alParameters = new ArrayList();
                alParameters.Add(callaza_a_sPriznak);
                alParameters.Add(callaza_a_sSkrDokl);
                alParameters.Add(callaza_a_sTok);
                alParameters.Add(callaza_a_sMesiac);
                alParameters.Add(callaza_a_sRok);
                alParameters.Add(sNAS_VARIANT);
                //  LocalCurrency
                alParameters.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                alParameters.Add(_sPob);
                alParameters.Add("0");

                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP clsResultSP;
                // The procedure name is built as "sp_" plus the add-on's namespace prefix and
                // code, followed by "_DokladyPolozky".
                clsResultSP = clsSP.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DokladyPolozky", alParameters);

                // On error, dtResult stays null. The combo handler passes it on to the matrix
                // fill, and CALLAZA_m_MigrateData calls Select on it.
                if (clsResultSP.CALLAZA_p_IsError)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsResultSP.CALLAZA_p_ErrorCode + clsResultSP.CALLAZA_p_ErrorMsg);
                }
                else
                {
                    dtResult = clsResultSP.CALLAZA_p_ResultTable;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dtResult;
        }

        /// <summary>
        /// Returns false when the procedure reports an error, with the message in
        /// callaza_a_sErrMsg. Exceptions are rethrown to the caller.
        /// </summary>
        private bool CALLAZA_m_ExecuteSP_ImportPolozkyDokladu(string callaza_a_sIDDokl, string callaza_a_sIDPol, string callaza_a_sTabDokl, string callaza_a_sTabPol, 
                                                          string callaza_a_sIDHla, string callaza_a_sCNAZ, string callaza_a_sPriceOINM, out string callaza_a_sErrMsg)
        {
            // bOK starts true and the message starts empty, so a successful run returns true with
            // an empty message.
            bool bOK = true;
            callaza_a_sErrMsg = "";
            try
            {
                CALLAZA.Base.StoredProcs.CALLAZA_StoredProc clsSP = new CALLAZA.Base.StoredProcs.CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                ArrayList alParameters = new ArrayList();
                alParameters.Add(callaza_a_sIDDokl);
                alParameters.Add(callaza_a_sIDPol);
                alParameters.Add(callaza_a_sTabDokl);
                alParameters.Add(callaza_a_sTabPol);
                alParameters.Add(callaza_a_sIDHla);
                alParameters.Add(callaza_a_sCNAZ);
                alParameters.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                // The direct-rate setting is passed as "Y" or "N", next to the local currency and
                // before the price.
                alParameters.Add(CALLAZA_p_AddOn.CALLAZA_p_DirectRate ? "Y" : "N");
                alParameters.Add(callaza_a_sPriceOINM);

                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP clsResultSP;

                clsResultSP = clsSP.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_ImportPolozkyDokladu", alParameters);

                if (clsResultSP.CALLAZA_p_IsError)
                {
                    bOK = false;
                    // Error code "-1" gets its text built by m_GetSPErrorMsg with false. Any other
                    // code uses the result's error description as it stands.
                    if (clsResultSP.CALLAZA_p_ErrorCode == "-1")
                    {
                        callaza_a_sErrMsg = CALLAZA_p_Bussiness.m_GetSPErrorMsg(clsResultSP.CALLAZA_p_ErrorCode, clsResultSP.CALLAZA_p_ErrorMsg, false);
                    }
                    else
                    {
                        callaza_a_sErrMsg = clsResultSP.CALLAZA_p_ErrorDescription;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bOK;
        }

        #endregion
    }
}
