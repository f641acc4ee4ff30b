/*
 * Shows the lines of one declaration in a matrix, recomputes a line's local-currency amount when
 * its amount, currency or date is edited, and writes the changed lines and the recomputed header
 * totals back to user tables. The constructor loads five SQL templates from XML and binds the
 * parent form. Form load then reads the totals precision, takes the declaration id from the
 * parent, fills the matrix and sets which columns are editable. Validation events record edited
 * row numbers in a shared list. Pressing item 1 checks those rows, saves them, updates the totals
 * and reloads the matrix, and closing the form refreshes the parent.
 */
using System;
using System.Data;
using System.Collections;

using CALLAZA.Base.Form;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Form for reviewing and editing the lines of one declaration held in matrix CALLAZA_MKUM.
    /// Lines are saved to CALLAZA_IHLA2 and the header totals to CALLAZA_IHLA1. The form opens from
    /// a CALLAZA_FDPOLU, CALLAZA_FDPOLZ or CALLAZA_FDPOLCZ parent and refreshes that parent when it
    /// closes.
    /// </summary>
    public class CALLAZA_FZKUM : CALLAZA_Form
    {
        #region variables
        /// <summary>
        /// Add-on passed to the constructor. CALLAZA_p_Bussiness reads through it, so every query,
        /// matrix helper and rate lookup in this class depends on it being set before the first
        /// event.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;

        //USER TABLE NAME
        private string callaza_i_sUserTableName1 = "CALLAZA_IHLA1";
        /// <summary>
        /// Table that receives the per-line updates in CALLAZA_m_UpdateFZKUM. The header table
        /// above receives the recomputed totals.
        /// </summary>
        private string callaza_i_sUserTableName2 = "CALLAZA_IHLA2";

        //Parametre
        private string callaza_i_sIdPOL = "";

        //DECIMALS AMOUNT IN SUMS
        private string callaza_i_sSumDec = "";

        //dotazy z XML
        private string callaza_i_sSelectKUMX = "";
        /// <summary>
        /// Header query, loaded from XML entry 2. CALLAZA_m_RefreshFDPOL(true) replaces its plain
        /// "callaza_parameter" with the declaration id and loads the result into the form data
        /// supply.
        /// </summary>
        private string callaza_i_sSelectKUM = "";
        /// <summary>
        /// Rate query from XML entry 3. CALLAZA_m_GetCurrencyRate fills "callaza_parameter1" with
        /// the escaped currency code and "callaza_parameter2" with the escaped date, and uses the
        /// first value of the result.
        /// </summary>
        private string callaza_i_sSelectCurrencyRate = "";
        /// <summary>
        /// Rate query from XML entry 4. It takes four placeholders: currency, date, and the year
        /// and month cut from the date. Its result must have U_CALLAZA_KURZ and U_CALLAZA_KOEF
        /// columns.
        /// </summary>
        private string callaza_i_sSelectCurrencyRateCZ = "";
        /// <summary>
        /// Totals query from XML entry 5, filled with the value of item CALLAZA_EHLA1@ in
        /// CALLAZA_m_UpdateIHLA1.
        /// </summary>
        private string callaza_i_sSelectSumKum = "";

        //parent form FDPOLU
        private CALLAZA_FDPOLU callaza_i_clsFDPOLU;

        //parent form FDPOLCZ
        private CALLAZA_FDPOLCZ callaza_i_clsFDPOLCZ;

        //parent form FDPOLZ
        private CALLAZA_FDPOLZ callaza_i_clsFDPOLZ;

        /// <summary>
        /// Chooses the CZ rate path in validation and in CALLAZA_m_TestRow. It is set only in
        /// CALLAZA_m_RefreshFDPOL(true) when the report type is "Y", so for every other type it
        /// stays false.
        /// </summary>
        private bool _bColnyKurz = false;

        //zoznam zmenených riadkov v matici
        private ArrayList callaza_FZKUM_alRowsChanged;
        #endregion variables

        #region constructor
        /// <summary>
        /// The base constructor runs first and provides CALLAZA_p_SqlSourceFileName and
        /// CALLAZA_p_ParentObject, which the body below reads.
        /// </summary>
        public CALLAZA_FZKUM(CALLAZA_AddOn callaza_a_clsAddOn, String callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // These must be loaded before the form load event runs, because CALLAZA_m_LoadForm
            // uses them immediately.
            callaza_i_sSelectKUMX = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectKUM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectCurrencyRate = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectCurrencyRateCZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectSumKum = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);

            // The parent references must be set here, before form load, because CALLAZA_m_LoadForm
            // reads the declaration id from them.
            CALLAZA_m_SettingParentForms();
        }

        /// <summary>
        /// Matches the parent by its full type name, so renaming or moving a parent class
        /// leaves its reference null. The form then loads with an empty id and refreshes no
        /// parent on close. A parent of any other type is ignored in the same way.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // A null parent leaves all three references null.
            if (CALLAZA_p_ParentObject != null)
            {
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU":
                        callaza_i_clsFDPOLU = (CALLAZA_FDPOLU)CALLAZA_p_ParentObject;
                        break;

                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ":
                        callaza_i_clsFDPOLCZ = (CALLAZA_FDPOLCZ)CALLAZA_p_ParentObject;
                        break;

                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLZ":
                        callaza_i_clsFDPOLZ = (CALLAZA_FDPOLZ)CALLAZA_p_ParentObject;
                        break;
                }
            }
        }
        #endregion constructor

        #region properties
        /// <summary>
        /// Read-only access to the add-on. CALLAZA_p_Bussiness goes through it on every call, so a
        /// null add-on fails on the first business call.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn { get => callaza_i_clsAddOn; }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get => CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        #endregion properties

        #region articles_overrides

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Loads the totals precision before the matrix is filled. Every later amount
            // calculation rounds to this value through CALLAZA_m_ParseInt.
            CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_i_sSumDec);
            CALLAZA_m_LoadForm();

            // The base load runs after this form has filled its matrix and set its columns.
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Opens the source document of a line. Col11 holds the object type code and Col12 holds
        /// the value copied into the hidden edit item CALLAZA_EDEB.
        /// </summary>
        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Any failure while opening the linked document is ignored, and the event still goes
            // on to the base handler below.
            try
            {
                string callaza_l_sItemUID = pVal.ItemUID;
                if (callaza_l_sItemUID == "CALLAZA_MKUM")
                {
                    // Row 0 is the title row, so clicks on it open nothing.
                    if (pVal.Row > 0)
                    {
                        switch (pVal.ColUID)
                        {
                            case "Col10":
                                {
                                    string callaza_l_sObjectLInternal = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MKUM", "Col11", pVal.Row);
                                    string callaza_l_sObjectNDocValue = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MKUM", "Col12", pVal.Row);

                                    // The invoice link type is the default, so a type code not
                                    // listed below still opens as an invoice.
                                    SAPbouiCOM.BoLinkedObject callaza_l_sObjectL = SAPbouiCOM.BoLinkedObject.lf_Invoice;

                                    switch (callaza_l_sObjectLInternal)
                                    {
                                        case "13": callaza_l_sObjectL = SAPbouiCOM.BoLinkedObject.lf_Invoice; break;
                                        case "14": callaza_l_sObjectL = SAPbouiCOM.BoLinkedObject.lf_InvoiceCreditMemo; break;
                                        case "15": callaza_l_sObjectL = SAPbouiCOM.BoLinkedObject.lf_DeliveryNotes; break;
                                        case "16": callaza_l_sObjectL = SAPbouiCOM.BoLinkedObject.lf_DeliveryNotesReturns; break;
                                        case "21": callaza_l_sObjectL = SAPbouiCOM.BoLinkedObject.lf_GoodsReturns; break;
                                        case "18": callaza_l_sObjectL = SAPbouiCOM.BoLinkedObject.lf_PurchaseInvoice; break;
                                        case "19": callaza_l_sObjectL = SAPbouiCOM.BoLinkedObject.lf_PurchaseInvoiceCreditMemo; break;
                                        case "20": callaza_l_sObjectL = SAPbouiCOM.BoLinkedObject.lf_GoodsReceiptPO; break;
                                    }

                                    // The document value has to be in the hidden edit item before
                                    // the link button is set up and clicked, because the
                                    // double-click opens the object that item refers to.
                                    CALLAZA_p_Items["CALLAZA_EDEB"].CALLAZA_p_ValueConverted = callaza_l_sObjectNDocValue;

                                    CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", callaza_l_sObjectL, callaza_l_sObjectLInternal);
                                    // Simulating a double-click on the link button is what opens
                                    // the document window.
                                    CALLAZA_p_Items["CALLAZA_NDEB"].CALLAZA_p_SboItem.Click(SAPbouiCOM.BoCellClickType.ct_Double);

                                }
                                break;
                        }
                    }
                }
            }
            catch { }

            base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Every validated cell with a row number above 0 adds that row to the list once,
            // whatever its column. CALLAZA_m_Test and CALLAZA_m_UpdateFZKUM later read only the
            // rows in this list.
            if (pVal.Row > 0)
            {
                if (!(callaza_FZKUM_alRowsChanged.Contains(pVal.Row)))
                {
                    callaza_FZKUM_alRowsChanged.Add(pVal.Row);
                }

                // Only edits of amount, currency or date recompute Col7, and only in update mode.
                // In other modes the row is recorded but Col7 is left as it is.
                if (pVal.ColUID == "Col4" || pVal.ColUID == "Col5" || pVal.ColUID == "Col6")
                {
                    if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
                    {
                        // With report type "Y" the flag set at load picks the CZ rate table. Every
                        // other type uses the plain rate path.
                        if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y")
                        {
                            //Ak je kolonny kurz -> testovat u CZ ak nie, testovat u SK ako pri IZVOZ
                            if (!_bColnyKurz)
                            {
                                // The row is read back from the matrix so that the conversion sees
                                // the value that was just validated.
                                CALLAZA_m_ConvertCurrency(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(CALLAZA_p_SboForm, "CALLAZA_MKUM", pVal.Row), pVal.Row);
                            }
                            else
                            {
                                CALLAZA_m_ConvertCurrencyCZ(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(CALLAZA_p_SboForm, "CALLAZA_MKUM", pVal.Row), pVal.Row);
                            }
                        }
                        else
                        {
                            CALLAZA_m_ConvertCurrency(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(CALLAZA_p_SboForm, "CALLAZA_MKUM", pVal.Row), pVal.Row);
                        }
                    }
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Item "1" is the form's main button. In update mode the changed rows are checked
            // first, and lines, totals and matrix are written only when every checked row passes.
            if (pVal.ItemUID == "1")
            {
                if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
                {
                    if (CALLAZA_m_Test())
                    {
                        // Lines are written before the totals query runs, so the header totals are
                        // computed after the line updates.
                        CALLAZA_m_UpdateFZKUM();
                        CALLAZA_m_UpdateIHLA1();

                        // Passing false reloads only the matrix. The header, the column caption
                        // and the rate mode stay as they were loaded.
                        CALLAZA_m_RefreshFDPOL(false);
                    }
                    else
                    {
                        // A failed check puts the form back into update mode so the user can
                        // correct the row. The changed-row list is kept.
                        CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
                    }
                }
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Only the first non-null parent is refreshed. CALLAZA_m_SettingParentForms sets at
            // most one of them.
            if (callaza_i_clsFDPOLU != null)
            {
                callaza_i_clsFDPOLU.CALLAZA_m_RefreshFromChildForm();
            }
            else if (callaza_i_clsFDPOLCZ != null)
            {
                callaza_i_clsFDPOLCZ.CALLAZA_m_RefreshFromChildForm();
            }
            else if (callaza_i_clsFDPOLZ != null)
            {
                callaza_i_clsFDPOLZ.CALLAZA_m_RefreshFromChildForm();
            }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion articles_overrides

        #region functions
        /// <summary>
        /// Order matters here. The row list is reset and the declaration id is taken from the
        /// parent before CALLAZA_m_RefreshFDPOL(true) uses that id. The status item tested next is
        /// filled by that refresh.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are turned off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Each load starts with an empty change list. The list is not cleared after a
                // save, so rows saved once are written again on every later save until the form is
                // loaded anew.
                callaza_FZKUM_alRowsChanged = new ArrayList();

                if (callaza_i_clsFDPOLU != null)
                {
                    // With no recognised parent the id stays empty, and the queries in
                    // CALLAZA_m_RefreshFDPOL are run with an empty value.
                    callaza_i_sIdPOL = callaza_i_clsFDPOLU.CALLAZA_p_IdPOLU;
                }
                else if (callaza_i_clsFDPOLCZ != null)
                {
                    callaza_i_sIdPOL = callaza_i_clsFDPOLCZ.CALLAZA_p_IdPOLCZ;
                }
                else if (callaza_i_clsFDPOLZ != null)
                {
                    callaza_i_sIdPOL = callaza_i_clsFDPOLZ.CALLAZA_p_IdPOLZ;
                }

                CALLAZA_m_RefreshFDPOL(true);


                // Status "O" makes every column read-only. Because CALLAZA_m_UpdateFZKUM sends
                // only editable columns plus Col7, a save in that state would send nothing but
                // Col7.
                if (CALLAZA_p_Items["CALLAZA_ESTAV"].CALLAZA_p_ValueConverted == "O")
                {
                    foreach (SAPbouiCOM.Column callaza_l_oColumn in CALLAZA_p_Matrixes["CALLAZA_MKUM"].CALLAZA_p_SboMatrix.Columns)
                    {
                        callaza_l_oColumn.Editable = false;
                    }
                }
                else
                {
                    // In any other status only Col4, Col5, Col6, Col8 and Col9 are made editable.
                    // These are the user columns that CALLAZA_m_UpdateFZKUM writes back.
                    CALLAZA_p_Matrixes["CALLAZA_MKUM"].CALLAZA_p_SboMatrix.Columns.Item("Col4").Editable = true;
                    CALLAZA_p_Matrixes["CALLAZA_MKUM"].CALLAZA_p_SboMatrix.Columns.Item("Col5").Editable = true;
                    CALLAZA_p_Matrixes["CALLAZA_MKUM"].CALLAZA_p_SboMatrix.Columns.Item("Col6").Editable = true; // standardne nastavenie
                    CALLAZA_p_Matrixes["CALLAZA_MKUM"].CALLAZA_p_SboMatrix.Columns.Item("Col8").Editable = true;
                    CALLAZA_p_Matrixes["CALLAZA_MKUM"].CALLAZA_p_SboMatrix.Columns.Item("Col9").Editable = true;
                }

                // Report types "1" and "Y" show pane level 1. For every other type Col8 and Col9
                // are hidden.
                if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "1" || CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y") //IZVOZ
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm, 1); //Nastavenie obrazovky pre hlasenia!!!
                }
                else
                {
                    CALLAZA_p_Matrixes["CALLAZA_MKUM"].CALLAZA_p_SboMatrix.Columns.Item("Col8").Visible = false;
                    CALLAZA_p_Matrixes["CALLAZA_MKUM"].CALLAZA_p_SboMatrix.Columns.Item("Col9").Visible = false;
                }

                // Column widths are fitted after the visibility changes above.
                CALLAZA_p_Matrixes["CALLAZA_MKUM"].CALLAZA_p_SboMatrix.AutoResizeColumns();


            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Recomputes the header totals of the declaration in CALLAZA_EHLA1@ with the sum query and
        /// writes them to CALLAZA_IHLA1. It expects the query to return at least one row. Both
        /// U_CALLAZA_SUMS and U_CALLAZA_SUMF take the SUMS column of the result.
        /// </summary>
        private void CALLAZA_m_UpdateIHLA1()
        {
            string callaza_l_sItemValue = "";

            try
            {
                // The US culture is set before numbers are turned into strings, so the totals
                // written below use the same number format as the rest of the calculations.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // Item CALLAZA_EHLA1@ holds the header key. It is used both to fill the totals
                // query and as the primary key of the update.
                callaza_l_sItemValue = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString();

                string callaza_l_sSelectSumKum = callaza_i_sSelectSumKum.Replace("callaza_parameter", callaza_l_sItemValue);

                System.Data.DataTable callaza_l_dtSums = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectSumKum);

                // The additive-value list is shared with CALLAZA_m_UpdateFZKUM, which leaves it
                // holding the last line's fields. It is cleared here so that none of those fields
                // reach the header table.
                CALLAZA_p_AdditiveValues.Clear();

                // Reads row 0 of the result. An empty result throws here, and the catch rethrows
                // it to the caller.
                CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_SUMS", callaza_i_sUserTableName1, "U_CALLAZA_SUMS", callaza_l_dtSums.Rows[0]["U_CALLAZA_SUMS"].ToString());
                CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_SUMF", callaza_i_sUserTableName1, "U_CALLAZA_SUMF", callaza_l_dtSums.Rows[0]["U_CALLAZA_SUMS"].ToString());
                CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_HMOT", callaza_i_sUserTableName1, "U_CALLAZA_HMOT", callaza_l_dtSums.Rows[0]["U_CALLAZA_HMOT"].ToString());
                CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_MNOZ", callaza_i_sUserTableName1, "U_CALLAZA_MNOZ", callaza_l_dtSums.Rows[0]["U_CALLAZA_MNOZ"].ToString());

                // No form items are passed, so only the four additive values are written to the
                // header record.
                CALLAZA_Items callaza_l_oItems = null;
                CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_l_sItemValue;
                CALLAZA.Base.Record.CALLAZA_RecordResult callaza_l_oRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName1, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, callaza_l_oItems, CALLAZA_p_AdditiveValues);

                // The data supply is refreshed right after the update, so the form shows the new
                // totals even when an error message follows.
                CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();

                if (callaza_l_oRecordResult.CALLAZA_p_IsError)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_oRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Writes each changed row to CALLAZA_IHLA2, keyed by Col1. Only columns that are currently
        /// editable are sent, plus Col7, which is computed. Each row is updated on its own, so an
        /// error on one row is shown and the loop still goes on to the next row.
        /// </summary>
        private void CALLAZA_m_UpdateFZKUM()
        {
            string callaza_l_sItemValue = "";

            try
            {
                // The US culture is set so that numeric cells converted with ToString below use
                // the same format as the calculations.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // Only the rows recorded by the validate handler are read. An empty list sends no
                // updates.
                System.Data.DataTable callaza_l_dt = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecords(CALLAZA_p_SboForm, "CALLAZA_MKUM", callaza_FZKUM_alRowsChanged);
                foreach (System.Data.DataRow callaza_l_dr in callaza_l_dt.Rows)
                {
                    // Col1 holds the line's key in CALLAZA_IHLA2.
                    callaza_l_sItemValue = callaza_l_dr["Col1"].ToString(); //docentry/Id
                    // The list is cleared for each row so that one row's fields are not written
                    // into the next row.
                    CALLAZA_p_AdditiveValues.Clear();
                    foreach (System.Data.DataColumn callaza_l_dc in callaza_l_dr.Table.Columns)
                    {
                        // Each DataTable column is looked up by name among the matrix columns, so
                        // the column names must match the matrix column UIDs.
                        if (CALLAZA_p_Matrixes["CALLAZA_MKUM"].CALLAZA_p_SboMatrix.Columns.Item(callaza_l_dc.ColumnName).Editable || callaza_l_dc.ColumnName == "Col7")
                        {
                            // The date column is converted with
                            // CALLAZA_m_ConvertDateSqlToSqlSeparated before it is stored. Other
                            // columns are stored as their string value.
                            if (callaza_l_dc.ColumnName == "Col6")
                            {
                                // The target field is taken from the column caption, not the
                                // column UID. Renaming a caption therefore changes which field is
                                // written.
                                string callaza_l_sUDF = CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(callaza_l_dc.Caption);
                                string callaza_l_dtDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSqlSeparated(callaza_l_dr[callaza_l_dc].ToString());
                                CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_" + callaza_l_sUDF, callaza_i_sUserTableName2, callaza_l_sUDF, callaza_l_dtDate);
                            }
                            else if (callaza_l_dc.Caption != "#")
                            {
                                string callaza_l_sUDF = CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(callaza_l_dc.Caption);
                                CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_" + callaza_l_sUDF, callaza_i_sUserTableName2, callaza_l_sUDF, callaza_l_dr[callaza_l_dc].ToString());
                            }
                        }
                    }

                    // The items argument is null, so only the additive values for this row are
                    // written.
                    CALLAZA.Base.Record.CALLAZA_RecordResult callaza_l_oRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName2, callaza_l_sItemValue, null, CALLAZA_p_AdditiveValues);

                    if (callaza_l_oRecordResult.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_oRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        private void CALLAZA_m_ConvertCurrency(System.Data.DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
        {
            try
            {
                // Freezing stops the matrix redrawing while Col7 is set. The finally block
                // unfreezes and refreshes the form even when the conversion throws.
                CALLAZA_p_SboForm.Freeze(true);

                // This lookup only decides whether to compute. CALLAZA_m_GetSumS looks the rate up
                // again, so the rate query runs twice per edit.
                string callaza_l_dCurrencyRate = CALLAZA_m_GetCurrencyRate(callaza_a_dtChangedRow.Rows[0]);

                // An empty rate means none was found and a rate entry window was opened instead.
                // Col7 then keeps its old value.
                if (callaza_l_dCurrencyRate != "")
                {
                    CALLAZA_m_CalculateSum(callaza_a_dtChangedRow, callaza_a_iRow);
                }

            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();
                CALLAZA_p_SboForm.Refresh();
            }

        }

        private void CALLAZA_m_ConvertCurrencyCZ(System.Data.DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
        {
            try
            {
                CALLAZA_p_SboForm.Freeze(true);

                // This lookup decides whether to compute. CALLAZA_m_GetSumSCZ looks the rate up
                // again with the same query.
                string callaza_l_dCurrencyRate = CALLAZA_m_GetCurrencyRateCZ(callaza_a_dtChangedRow.Rows[0]);

                if (callaza_l_dCurrencyRate != "")
                {
                    CALLAZA_m_CalculateSumCZ(callaza_a_dtChangedRow, callaza_a_iRow);
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();
                CALLAZA_p_SboForm.Refresh();
            }

        }

        /// <summary>
        /// Returns "1" for the local currency without running a query. For any other currency it
        /// returns the first value of the rate query. If that is empty, it opens the rate entry
        /// window with this form as caller and returns "".
        /// </summary>
        private string CALLAZA_m_GetCurrencyRate(System.Data.DataRow callaza_a_drChangedRow)
        {
            string callaza_l_dCurrencyRate = "";

            try
            {
                string callaza_l_sCurrency = callaza_a_drChangedRow["Col5"].ToString(); //kod meny

                if (callaza_l_sCurrency != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    string callaza_l_sDate = callaza_a_drChangedRow["Col6"].ToString();

                    string callaza_l_sSelectCurrencyRate = callaza_i_sSelectCurrencyRate;
                    // Both values are escaped before they go into the SQL text. For example, a
                    // code O'X becomes O''X.
                    callaza_l_sSelectCurrencyRate = callaza_l_sSelectCurrencyRate.Replace("callaza_parameter1", CALLAZA_m_EscapeSql(callaza_l_sCurrency));
                    callaza_l_sSelectCurrencyRate = callaza_l_sSelectCurrencyRate.Replace("callaza_parameter2", CALLAZA_m_EscapeSql(callaza_l_sDate));

                    callaza_l_dCurrencyRate = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelectCurrencyRate);
                    if (callaza_l_dCurrencyRate == "")
                    {
                        // The caller form is set before the rate window opens, so that window can
                        // refer back to this form.
                        CALLAZA_p_CallerForm = this;
                        CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListok(callaza_l_sCurrency, callaza_l_sDate);
                    }
                }
                else
                {
                    callaza_l_dCurrencyRate = "1";
                }

            }
            catch (Exception ex)
            {
                throw (ex);
            }

            return callaza_l_dCurrencyRate;
        }

        /// <summary>
        /// A CZ variant of CALLAZA_m_GetCurrencyRate. The query gets the year and month as extra
        /// parameters, and the rate may be divided by a coefficient.
        /// </summary>
        private string CALLAZA_m_GetCurrencyRateCZ(System.Data.DataRow callaza_a_drChangedRow)
        {
            string callaza_l_dCurrencyRate = "";

            try
            {
                string callaza_l_sCurrency = callaza_a_drChangedRow["Col5"].ToString(); //kod meny

                if (callaza_l_sCurrency != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    string callaza_l_sDate = callaza_a_drChangedRow["Col6"].ToString();

                    string callaza_l_sSelectCurrencyRate = callaza_i_sSelectCurrencyRateCZ;
                    callaza_l_sSelectCurrencyRate = callaza_l_sSelectCurrencyRate.Replace("callaza_parameter1", CALLAZA_m_EscapeSql(callaza_l_sCurrency));
                    callaza_l_sSelectCurrencyRate = callaza_l_sSelectCurrencyRate.Replace("callaza_parameter2", CALLAZA_m_EscapeSql(callaza_l_sDate));
                    // The year is the first four characters of the date and the month the next
                    // two. A date string shorter than six characters makes Substring throw.
                    callaza_l_sSelectCurrencyRate = callaza_l_sSelectCurrencyRate.Replace("callaza_parameter3", CALLAZA_m_EscapeSql(callaza_l_sDate.Substring(0, 4)));
                    callaza_l_sSelectCurrencyRate = callaza_l_sSelectCurrencyRate.Replace("callaza_parameter4", CALLAZA_m_EscapeSql(callaza_l_sDate.Substring(4, 2)));

                    System.Data.DataTable callaza_l_dtKurz = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectCurrencyRate);

                    if (callaza_l_dtKurz.Rows.Count > 0)
                    {
                        // With a direct rate the result is KURZ divided by KOEF. For example, 25.5
                        // and 100 give 0.255. A zero KOEF throws DivideByZeroException, which is
                        // rethrown. Without a direct rate KURZ is used as it is and KOEF is
                        // ignored.
                        if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                        {
                            decimal callaza_l_dKurz = CALLAZA_m_ParseDecimal(callaza_l_dtKurz.Rows[0]["U_CALLAZA_KURZ"].ToString());
                            decimal callaza_l_dKoef = CALLAZA_m_ParseDecimal(callaza_l_dtKurz.Rows[0]["U_CALLAZA_KOEF"].ToString());
                            callaza_l_dCurrencyRate = (callaza_l_dKurz / callaza_l_dKoef).ToString();
                        }
                        else
                        {
                            callaza_l_dCurrencyRate = callaza_l_dtKurz.Rows[0]["U_CALLAZA_KURZ"].ToString();
                        }
                    }

                    // No result row leaves the rate empty. The CZ rate window then opens with no
                    // arguments, and "" is returned.
                    if (callaza_l_dCurrencyRate == "")
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListokCZ();
                    }
                }
                else
                {
                    callaza_l_dCurrencyRate = "1";
                }

            }
            catch (Exception ex)
            {
                throw (ex);
            }

            return callaza_l_dCurrencyRate;
        }

        private string CALLAZA_m_EscapeSql(string callaza_a_sValue)
        {
            // Doubles each single quote so that a value stays inside its quoted SQL literal.
            return callaza_a_sValue.Replace("'", "''");
        }

        private void CALLAZA_m_CalculateSum(System.Data.DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
        {
            try
            {
                // Col7 is set to the value from CALLAZA_m_GetSumS, which is "" if the second rate
                // lookup finds nothing.
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MKUM", "Col7", callaza_a_iRow, CALLAZA_m_GetSumS((callaza_a_dtChangedRow.Rows[0])));
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        private void CALLAZA_m_CalculateSumCZ(System.Data.DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
        {
            try
            {
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MKUM", "Col7", callaza_a_iRow, CALLAZA_m_GetSumSCZ((callaza_a_dtChangedRow.Rows[0])));
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Col4 is converted with the rate and rounded to the totals precision. For example, an
        /// amount of 100 at a rate of 25 gives 2500 with a direct rate and 4 otherwise, before
        /// rounding. A zero rate on the division path throws DivideByZeroException.
        /// </summary>
        private string CALLAZA_m_GetSumS(System.Data.DataRow callaza_a_drChangedRow)
        {
            string callaza_l_dSumS = "";

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                string callaza_l_dCurrencyRate = CALLAZA_m_GetCurrencyRate(callaza_a_drChangedRow);

                if (callaza_l_dCurrencyRate != "")
                {
                    string callaza_l_sAmountS = callaza_a_drChangedRow["Col4"].ToString();

                    decimal callaza_l_dAmount;

                    if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                    {
                        // With a direct rate the rate is local currency per foreign unit, so the
                        // amount is multiplied by it.
                        callaza_l_dAmount = CALLAZA_m_ParseDecimal(callaza_l_sAmountS) * CALLAZA_m_ParseDecimal(callaza_l_dCurrencyRate);
                    }
                    else
                    {
                        callaza_l_dAmount = CALLAZA_m_ParseDecimal(callaza_l_sAmountS) / CALLAZA_m_ParseDecimal(callaza_l_dCurrencyRate);
                    }

                    // An empty or non-numeric precision value is left to CALLAZA_m_ParseInt.
                    callaza_l_dAmount = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(callaza_l_dAmount, CALLAZA_m_ParseInt(callaza_i_sSumDec));

                    callaza_l_dSumS = callaza_l_dAmount.ToString();
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }

            return callaza_l_dSumS;
        }

        /// <summary>
        /// Same calculation as CALLAZA_m_GetSumS, but the rate comes from
        /// CALLAZA_m_GetCurrencyRateCZ, which may already be KURZ divided by KOEF.
        /// </summary>
        private string CALLAZA_m_GetSumSCZ(System.Data.DataRow callaza_a_drChangedRow)
        {
            string callaza_l_dSumS = "";

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                string callaza_l_dCurrencyRate = CALLAZA_m_GetCurrencyRateCZ(callaza_a_drChangedRow);

                if (callaza_l_dCurrencyRate != "")
                {
                    string callaza_l_sAmountS = callaza_a_drChangedRow["Col4"].ToString();
                    decimal callaza_l_dAmount;

                    if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                    {
                        callaza_l_dAmount = CALLAZA_m_ParseDecimal(callaza_l_sAmountS) * CALLAZA_m_ParseDecimal(callaza_l_dCurrencyRate);
                    }
                    else
                    {
                        callaza_l_dAmount = CALLAZA_m_ParseDecimal(callaza_l_sAmountS) / CALLAZA_m_ParseDecimal(callaza_l_dCurrencyRate);
                    }

                    callaza_l_dAmount = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(callaza_l_dAmount, CALLAZA_m_ParseInt(callaza_i_sSumDec));

                    callaza_l_dSumS = callaza_l_dAmount.ToString();
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }

            return callaza_l_dSumS;
        }

        /// <summary>
        /// Checks one row by recomputing its amount with the business layer's rate lookups rather
        /// than this form's own queries. A rate of "0" opens the matching rate entry window and
        /// fails the row. Otherwise the row fails only when the rounded sum is zero.
        /// </summary>
        private bool CALLAZA_m_TestRow(System.Data.DataRow callaza_a_drRow, int callaza_a_iRow)
        {
            bool callaza_l_bTest = true;
            string callaza_l_sAmount = "";
            string callaza_l_sSums = "";
            string callaza_l_sDate = "";
            string callaza_l_sCurrency = "";
            string callaza_l_sCurrencyRate = "";
            decimal callaza_l_dsum = 0;

            try
            {
                callaza_l_sAmount = callaza_a_drRow["Col4"].ToString();
                callaza_l_sSums = callaza_a_drRow["Col7"].ToString();
                callaza_l_sDate = callaza_a_drRow["Col6"].ToString();
                callaza_l_sCurrency = callaza_a_drRow["Col5"].ToString();

                if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y")
                {
                    if (!_bColnyKurz)
                    {
                        callaza_l_sCurrencyRate = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrencyRate(callaza_l_sDate, callaza_l_sCurrency);
                    }
                    else
                    {
                        // The CZ lookup receives the year and month cut from a yyyyMM-prefixed
                        // date, the same way as in CALLAZA_m_GetCurrencyRateCZ.
                        callaza_l_sCurrencyRate = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrencyRateCZ(callaza_l_sDate, callaza_l_sCurrency, callaza_l_sDate.Substring(0, 4), callaza_l_sDate.Substring(4, 2));
                    }
                }
                else
                {
                    callaza_l_sCurrencyRate = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrencyRate(callaza_l_sDate, callaza_l_sCurrency);
                }

                // Here a missing rate is reported as "0", while the form's own lookups report it
                // as "".
                if (callaza_l_sCurrencyRate == "0")
                {
                    CALLAZA_p_CallerForm = this;
                    if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y")
                    {
                        if (!_bColnyKurz)
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListok(callaza_l_sCurrency, callaza_l_sDate);
                        }
                        else
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListokCZ();
                        }
                    }
                    else
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListok(callaza_l_sCurrency, callaza_l_sDate);
                    }

                    callaza_l_bTest = false;
                }
                else
                {
                    // Same conversion as CALLAZA_m_GetSumS. For example, 100 at a rate of 25 gives
                    // 2500 with a direct rate and 4 otherwise.
                    if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                    {
                        callaza_l_dsum = CALLAZA_m_ParseDecimal(callaza_l_sAmount) * CALLAZA_m_ParseDecimal(callaza_l_sCurrencyRate);
                    }
                    else
                    {
                        callaza_l_dsum = CALLAZA_m_ParseDecimal(callaza_l_sAmount) / CALLAZA_m_ParseDecimal(callaza_l_sCurrencyRate);
                    }

                    callaza_l_dsum = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(callaza_l_dsum, CALLAZA_m_ParseInt(callaza_i_sSumDec));

                    // Both branches fail the row only when the rounded sum is zero, so a sum that
                    // differs from Col7 does not by itself fail the row.
                    if (callaza_l_dsum != CALLAZA_m_ParseDecimal(callaza_l_sSums))
                    {
                        if (callaza_l_dsum == 0)
                        {
                            callaza_l_bTest = false;
                        }
                    }
                    else
                    {
                        if (callaza_l_dsum == 0)
                        {
                            callaza_l_bTest = false;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw (ex);
            }

            return callaza_l_bTest;
        }

        /// <summary>
        /// Checks the changed rows in order and stops at the first row that fails, so at most one
        /// rate window opens per save. With no changed rows it returns true.
        /// </summary>
        private bool CALLAZA_m_Test()
        {
            bool callaza_l_bTest = true;
            int callaza_l_iRow = 0;

            try
            {
                System.Data.DataTable callaza_l_dt = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecords(CALLAZA_p_SboForm, "CALLAZA_MKUM", callaza_FZKUM_alRowsChanged);

                callaza_l_iRow = 0;
                foreach (System.Data.DataRow callaza_l_dr in callaza_l_dt.Rows)
                {
                    // The counter passed here is the row's position in the changed-row table, not
                    // its matrix row number.
                    callaza_l_bTest = CALLAZA_m_TestRow(callaza_l_dr, callaza_l_iRow);
                    callaza_l_iRow++;

                    if (!callaza_l_bTest)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }

            return callaza_l_bTest;
        }

        /// <summary>
        /// With the header flag set, this sets the Col7 caption, loads the header data and decides
        /// the rate mode. Both modes then clear and refill the matrix from the lines query for the
        /// current declaration id.
        /// </summary>
        private void CALLAZA_m_RefreshFDPOL(bool callaza_a_bHeader)
        {
            try
            {
                string callaza_l_sSelect = "";

                if (callaza_a_bHeader)
                {
                    string callaza_l_sLocalCurrency = CALLAZA_p_Bussiness.CALLAZA_m_GetDocLocalCurrency(callaza_i_sIdPOL);

                    SAPbouiCOM.Matrix callaza_l_oMatrix = (SAPbouiCOM.Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_MKUM").Specific;
                    string callaza_l_sColCaption = callaza_l_oMatrix.Columns.Item("Col7").TitleObject.Caption;

                    // The "#par#" marker in the caption is replaced by the document's local
                    // currency. After the first replacement the marker is gone, so later calls
                    // leave the caption unchanged.
                    callaza_l_sColCaption = callaza_l_sColCaption.Replace("#par#", callaza_l_sLocalCurrency);

                    callaza_l_oMatrix.Columns.Item("Col7").TitleObject.Caption = callaza_l_sColCaption;


                    callaza_l_sSelect = callaza_i_sSelectKUM.Replace("callaza_parameter", callaza_i_sIdPOL);
                    CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_l_sSelect);
                    // Moving to the first record fills the header items, including CALLAZA_ESTAV,
                    // which CALLAZA_m_LoadForm reads after this call.
                    CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                    // The rate mode depends on the year and month items that were just loaded from
                    // the data supply, so it has to come after CALLAZA_m_MoveFirst.
                    if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y")
                    {
                        _bColnyKurz = CALLAZA_p_Bussiness.CALLAZA_m_ManageColnyKurz(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EROK").ToString(), CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EMES").ToString());
                    }
                }


                // This query's placeholder includes the item name in parentheses, unlike the other
                // queries, which use a plain "callaza_parameter".
                callaza_l_sSelect = callaza_i_sSelectKUMX.Replace("callaza_parameter(CALLAZA_EHLA1@)", callaza_i_sIdPOL);

                // The matrix is cleared before it is refilled, so rows removed from the table do
                // not linger.
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(CALLAZA_p_SboForm, "CALLAZA_MKUM");

                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_MKUM", callaza_l_sSelect);

                CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(CALLAZA_p_SboForm, "CALLAZA_MKUM");
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Maps a column caption to its user field name by taking the text after the last "_" and
        /// removing any "@". For example, "x_SUMS" gives "U_CALLAZA_SUMS". A caption with no "_" is
        /// used whole.
        /// </summary>
        private string CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(string callaza_a_sItemUID)
        {
            // LastIndexOf returns -1 when there is no "_", so Substring starts at 0 and the whole
            // caption is kept. A caption ending in "_" gives just "U_CALLAZA_".
            int callaza_l_iIndex = callaza_a_sItemUID.LastIndexOf("_");
            return ("U_CALLAZA_" + callaza_a_sItemUID.Substring(callaza_l_iIndex + 1)).Replace("@", "");
        }
        #endregion functions
    }
}
