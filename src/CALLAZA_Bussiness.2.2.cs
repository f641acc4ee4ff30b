/*
 * Helpers for SAP Business One UI forms in the INTRASTAT add-on. They fill matrices and matrix
 * combo columns, open linked sales and purchase documents from a matrix cell, look up exchange
 * rates, show localized message boxes and round decimals to whole numbers. The three matrix
 * fillers follow one pattern: clear the matrix, pair each data-bound column with its alias and the
 * form's UserDataSource of that alias, then load each source row into those data sources and
 * commit it as a matrix line. A column titled "#" gets the running line number instead of data.
 * Rate lookups fill placeholders in SQL templates with quote-escaped values, and the two
 * rate-sheet methods share the fields callaza_i_alRatesParams and callaza_i_bPressedRates before
 * activating a menu item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using SAPbouiCOM;
using CALLAZA.Base;
using System.Runtime.InteropServices;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Extends the base business class with INTRASTAT helpers. Several members call the base
    /// implementation or override it, such as CALLAZA_m_EnableItem, CALLAZA_m_ReadStandardMessages
    /// and CALLAZA_m_GetAdminInfo.
    /// </summary>
    public class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        /// <summary>
        /// Opens the document that a matrix cell refers to. The document kind comes from the first
        /// two characters of a_sDocShortName. The cell value is copied into the edit item
        /// a_sET_Item, the link item a_sLB_Item is pointed at the matching business object, and
        /// then that link is clicked.
        /// </summary>
        public void CALLAZA_m_OpenAndSetMarketingDocuments(SAPbouiCOM.Form a_sboForm,
                                                        string a_sMtxUID,
                                                        string a_ColUid,
                                                        int a_iRow,
                                                        string a_sDocShortName,
                                                        string a_sLB_Item,
                                                        string a_sET_Item)
        {
            string loc_sDocShortName;
            string loc_sDocType = "";

            SAPbouiCOM.BoLinkedObject loc_oLinkObj = SAPbouiCOM.BoLinkedObject.lf_None;

            try
            {
                // Only names longer than two characters are mapped. A name of exactly "FA" is
                // ignored, while "FA123" is cut to "FA".
                if (a_sDocShortName.Length > 2)
                {
                    // Remove(2, Length - 2) keeps the first two characters. For example "DO0042"
                    // becomes "DO", which selects type "15" with lf_DeliveryNotes.
                    loc_sDocShortName = a_sDocShortName.Remove(2, a_sDocShortName.Length - 2);
                    // Each known prefix sets a pair: the object type code string and the
                    // BoLinkedObject enum value given to the link item. An unknown prefix leaves
                    // loc_sDocType empty, so nothing is opened.
                    switch (loc_sDocShortName)
                    {
                        case "FA":
                            loc_sDocType = "13";
                            loc_oLinkObj = SAPbouiCOM.BoLinkedObject.lf_Invoice;
                            break;
                        case "DO":
                            loc_sDocType = "15";
                            loc_oLinkObj = SAPbouiCOM.BoLinkedObject.lf_DeliveryNotes;
                            break;
                        case "VP":
                            loc_sDocType = "21";
                            loc_oLinkObj = SAPbouiCOM.BoLinkedObject.lf_GoodsReturns;
                            break;
                        case "DN":
                            loc_sDocType = "19";
                            loc_oLinkObj = SAPbouiCOM.BoLinkedObject.lf_PurchaseInvoiceCreditMemo;
                            break;
                        case "OD":
                            loc_sDocType = "14";
                            loc_oLinkObj = SAPbouiCOM.BoLinkedObject.lf_InvoiceCreditMemo;
                            break;
                        case "VD":
                            loc_sDocType = "16";
                            loc_oLinkObj = SAPbouiCOM.BoLinkedObject.lf_DeliveryNotesReturns;
                            break;
                        case "DF":
                            loc_sDocType = "18";
                            loc_oLinkObj = SAPbouiCOM.BoLinkedObject.lf_PurchaseInvoice;
                            break;
                        case "PR":
                            loc_sDocType = "20";
                            loc_oLinkObj = SAPbouiCOM.BoLinkedObject.lf_GoodsReceiptPO;
                            break;
                    }

                    // This guard skips unmapped prefixes, so the link item is never configured
                    // with lf_None.
                    if (loc_sDocType != "")
                    {
                        // The edit item must hold the document key before the link is clicked,
                        // because the linked click opens whatever the edit item currently holds.
                        CALLAZA_m_SetItemValue(a_sboForm, a_sET_Item, CALLAZA_m_GetMatrixCellValue(a_sboForm, a_sMtxUID, a_ColUid, a_iRow));
                        CALLAZA_m_LinkToBObject(a_sboForm, a_sLB_Item, loc_oLinkObj, loc_sDocType);
                        // Clicking with ct_Linked acts as if the user pressed the link arrow,
                        // which opens the target document form.
                        a_sboForm.Items.Item(a_sLB_Item).Click(SAPbouiCOM.BoCellClickType.ct_Linked);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void CALLAZA_m_DisableMatrixColumn(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, string callaza_a_sColumn)
        {
            try
            {
                // The culture is switched to US before touching the matrix, as in the other UI
                // helpers.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                ((Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific).Columns.Item(callaza_a_sColumn).Editable = false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Replaces the dropdown choices of one matrix column with the rows of a DataTable. Column
        /// 0 of each row is the stored value and column 1 is its description. An empty table leaves
        /// the column with no choices.
        /// </summary>
        public void CALLAZA_m_FillComboBoxInMatrix(SAPbouiCOM.Form callaza_a_sboForm, string callaza_loc_sMatrix, string callaza_a_sColumn, DataTable callaza_a_dtValidValues)
        {
            try
            {
                Column loc_oColumn = ((Matrix)callaza_a_sboForm.Items.Item(callaza_loc_sMatrix).Specific).Columns.Item(callaza_a_sColumn);
                ValidValues loc_cblValidValues = loc_oColumn.ValidValues;

                if (loc_cblValidValues.Count > 0)
                {
                    // Removal goes from the last index down to 0. Each removal by index shifts
                    // later entries down, so walking forward would skip every other entry.
                    for (int loc_ItemID = loc_cblValidValues.Count - 1; loc_ItemID >= 0; loc_ItemID += -1)
                    {
                        loc_cblValidValues.Remove(loc_ItemID, BoSearchKey.psk_Index);
                    }
                }

                // Rows are added in table order, so the dropdown lists them in the same order as
                // the DataTable.
                foreach (DataRow loc_drwItem in callaza_a_dtValidValues.Rows)
                {
                    loc_oColumn.ValidValues.Add(loc_drwItem[0].ToString(), loc_drwItem[1].ToString());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fills a matrix from an array of DataRows. The matrix is first cleared, and then one row
        /// is appended per DataRow. Each bound column's alias must be a column name in the DataRow
        /// and the name of a UserDataSource on the form, or the indexers throw.
        /// </summary>
        public void CALLAZA_m_FillMatrixFromDataRowCollection(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, DataRow[] callaza_a_drcDataRowCollection)
        {
            SAPbouiCOM.Matrix loc_oMatrix = null;
            SAPbouiCOM.Columns loc_oColumns = null;
            SAPbouiCOM.UserDataSources loc_oUserDataSources = null;
            SAPbouiCOM.UserDataSource loc_oUserDataSource = null;
            ArrayList loc_alColumns = new ArrayList();
            ArrayList loc_alUserDataSources = new ArrayList();
            ArrayList loc_alAlias = new ArrayList();
            string loc_sAlias = "";
            int loc_iRowNumber;
            int loc_iColNumber;

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                loc_oUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;

                loc_oMatrix = (Matrix)callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
                loc_oColumns = loc_oMatrix.Columns;
                // Clear runs before any rows are added, so earlier content never mixes with the
                // new rows.
                loc_oMatrix.Clear();

                // This collects three parallel lists, so that entries at the same index belong
                // together: the bound column, its alias and the UserDataSource behind it. Unbound
                // columns are skipped and never written.
                foreach (Column loc_oCulumn in loc_oColumns)
                {
                    if (loc_oCulumn.DataBind.DataBound)
                    {
                        loc_alColumns.Add(loc_oCulumn);
                        loc_sAlias = loc_oCulumn.DataBind.Alias;
                        loc_alAlias.Add(loc_sAlias);
                        loc_oUserDataSource = loc_oUserDataSources.Item(loc_sAlias);
                        loc_alUserDataSources.Add(loc_oUserDataSource);
                    }
                }

                // The line number starts at 1. It only advances when a "#" column is written, so a
                // matrix with no "#" column never uses it.
                loc_iRowNumber = 1;
                foreach (DataRow loc_drwDataRow in callaza_a_drcDataRowCollection)
                {
                    foreach (Column loc_oColumn in loc_alColumns)
                    {
                        // IndexOf finds the column's position in the parallel lists, so the
                        // matching alias and data source can be read from the same index.
                        loc_iColNumber = loc_alColumns.IndexOf(loc_oColumn);
                        loc_oUserDataSource = (UserDataSource)loc_alUserDataSources[loc_iColNumber];
                        if (loc_oColumn.Title != "#")
                        {
                            // The value is looked up by alias in the DataRow. For example, a
                            // column bound to alias "ItemCode" reads the row's "ItemCode" column.
                            if (loc_drwDataRow[loc_alAlias[loc_iColNumber].ToString()].ToString() != "")
                            {
                                loc_oUserDataSource.ValueEx = loc_drwDataRow[loc_alAlias[loc_iColNumber].ToString()].ToString();
                            }
                            else
                            {
                                loc_oUserDataSource.ValueEx = System.DBNull.Value.ToString();
                            }
                        }
                        else
                        {
                            // The "#" column shows the running line number. For three DataRows it
                            // shows 1, 2 and 3.
                            loc_oUserDataSource.ValueEx = loc_iRowNumber.ToString();
                            loc_iRowNumber = loc_iRowNumber + 1;
                        }
                    }
                    // AddRow(1) appends one line holding the values just placed in the bound
                    // UserDataSources. That is why all columns of a row are set before the call.
                    loc_oMatrix.AddRow(1);
                }
                // ms_Auto selection mode is restored after filling, both for an empty array and
                // for a filled one.
                loc_oMatrix.SelectionMode = BoMatrixSelect.ms_Auto;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // release COM objects
                loc_oColumns = null;
                loc_oMatrix = null;
                loc_oUserDataSource = null;
                loc_oUserDataSources = null;

                // clear collections
                loc_alColumns = null;
                loc_alUserDataSources = null;
                loc_alAlias = null;

                // run garbage collector
                GC.Collect();
            }
        }

        /// <summary>
        /// Naplní Matrix
        /// </summary>
        /// <param name="callaza_a_sboForm">reference na formulár </param>
        /// <param name="callaza_a_sItemUID">identifikátor ItemUID Matrixu</param>
        /// <param name="callaza_a_dtData">dátová tabuľka s obsahom pre Matrix</param>
        /// <remarks>Vyžiada si vytvorené/napojené UserDataSources</remarks>
        public void CALLAZA_m_FillMatrixFromDataTable(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, DataTable callaza_a_dtData)
        {
            // loc_dtData refers to the caller's table, not a copy. The release in finally
            // therefore acts on the caller's object.
            DataTable loc_dtData = null;
            SAPbouiCOM.Matrix loc_oMatrix = null;
            SAPbouiCOM.Columns loc_oColumns = null;
            SAPbouiCOM.UserDataSources loc_oUserDataSources = null;
            SAPbouiCOM.UserDataSource loc_oUserDataSource = null;
            ArrayList loc_alColumns = new ArrayList();
            ArrayList loc_alUserDataSources = new ArrayList();
            ArrayList loc_alAlias = new ArrayList();

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                loc_oUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;

                loc_oMatrix = (Matrix)callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
                loc_oColumns = loc_oMatrix.Columns;
                // The matrix is cleared before rows are added, so this method always rebuilds the
                // matrix from scratch.
                loc_oMatrix.Clear();

                // All lines are created at once, up front. Each line is then filled in place by
                // number, using GetLineData and SetLineData.
                if (callaza_a_dtData != null && callaza_a_dtData.Rows.Count > 0)
                {
                    loc_oMatrix.AddRow(callaza_a_dtData.Rows.Count);
                }

                // The table must not be null. Only the AddRow call above checks for null, while
                // the row loop below reads loc_dtData.Rows directly.
                loc_dtData = callaza_a_dtData;

                string loc_sAlias = "";

                // As in the other fillers, this builds parallel lists of bound columns, aliases
                // and UserDataSources that share one index.
                foreach (Column loc_oCulumn in loc_oColumns)
                {
                    if (loc_oCulumn.DataBind.DataBound)
                    {
                        loc_alColumns.Add(loc_oCulumn);
                        loc_sAlias = loc_oCulumn.DataBind.Alias;
                        loc_alAlias.Add(loc_sAlias);
                        loc_oUserDataSource = loc_oUserDataSources.Item(loc_sAlias);
                        loc_alUserDataSources.Add(loc_oUserDataSource);
                    }
                }

                int loc_iRowNumber = 0;
                foreach (DataRow loc_drwDataRow in loc_dtData.Rows)
                {
                    loc_iRowNumber++;
                    // GetLineData loads line n into the bound UserDataSources. The loop then
                    // overwrites them with the DataRow's values.
                    loc_oMatrix.GetLineData(loc_iRowNumber);
                    foreach (Column loc_oColumn in loc_alColumns)
                    {
                        int loc_iColNumber = loc_alColumns.IndexOf(loc_oColumn);
                        loc_oUserDataSource = (UserDataSource)loc_alUserDataSources[loc_iColNumber];
                        if (loc_oColumn.Title != "#")
                        {
                            if (loc_drwDataRow[loc_alAlias[loc_iColNumber].ToString()].ToString() != "")
                            {
                                loc_oUserDataSource.ValueEx = loc_drwDataRow[loc_alAlias[loc_iColNumber].ToString()].ToString();
                            }
                            else
                            {
                                loc_oUserDataSource.ValueEx = System.DBNull.Value.ToString();
                            }
                        }
                        else
                        {
                            // Here the "#" column gets the same number as the matrix line, because
                            // it reuses loc_iRowNumber.
                            loc_oUserDataSource.ValueEx = loc_iRowNumber.ToString();
                        }
                    }
                    // SetLineData writes the data source values back to line n. Without this call
                    // the line would keep its empty content.
                    loc_oMatrix.SetLineData(loc_iRowNumber);
                }
                loc_oMatrix.SelectionMode = BoMatrixSelect.ms_Auto;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The release runs in finally, so it also runs when filling fails. It is passed
                // the caller's own table.
                CALLAZA_m_ReleaseDataTable(loc_dtData);

                // release COM objects
                if (loc_oColumns != null)
                {
                    Marshal.ReleaseComObject(loc_oColumns);
                    loc_oColumns = null;
                }
                if (loc_oMatrix != null)
                {
                    Marshal.ReleaseComObject(loc_oMatrix);
                    loc_oMatrix = null;
                }
                // Only the last UserDataSource held in this variable is released here. The ones
                // still in loc_alUserDataSources are only dropped when the list is nulled.
                if(loc_oUserDataSource != null)
                {
                    Marshal.ReleaseComObject(loc_oUserDataSource);
                    loc_oUserDataSource = null;
                }
                if (loc_oUserDataSources != null)
                {
                    Marshal.ReleaseComObject(loc_oUserDataSources);
                    loc_oUserDataSources = null;
                }

                // clear collections
                loc_alColumns = null;
                loc_alUserDataSources = null;
                loc_alAlias = null;

                // run garbage collector
                GC.Collect();
            }
        }

        /// <summary>
        /// Naplní Matrix
        /// </summary>
        /// <param name="callaza_a_sFormUID">identifikátor formulára</param>
        /// <param name="callaza_a_sItemUID">identifikátor ItemUID Matrixu</param>
        /// <param name="callaza_a_dtData">dátová tabuľka s obsahom pre Matrix</param>
        /// <remarks>Vyžiada si vytvorené/napojené UserDataSources</remarks>
        public void CALLAZA_m_FillMatrixFromDataTable(String callaza_a_sFormUID, String callaza_a_sItemUID, DataTable callaza_a_dtData)
        {
            // This overload finds the open form by its UID and then calls the Form-based overload.
            // An unknown UID throws from Forms.Item before any filling starts.
            SAPbouiCOM.Form loc_oForm = null;

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                loc_oForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(callaza_a_sFormUID);
                this.CALLAZA_m_FillMatrixFromDataTable(loc_oForm, callaza_a_sItemUID, callaza_a_dtData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Naplní Matrix z tabuľky na základe zadanej SQL
        /// </summary>
        /// <param name="a_sboForm">reference na formulár</param>
        /// <param name="a_sItemUID">identifikátor ItemUID Matrixu</param>
        /// <param name="a_sSQLCommand">SQL príkaz</param>
        /// <remarks>Vyžiada si vytvorené/napojené UserDataSources</remarks>
        public void CALLAZA_m_FillMatrixFromSelect(SAPbouiCOM.Form a_sboForm, string a_sItemUID, string a_sSQLCommand)
        {
            // These are COM objects from the DI and UI APIs. All of them are released in finally,
            // in reverse order of use: matrix and data sources first, then Fields and the
            // recordset.
            SAPbobsCOM.Recordset loc_rs = null;
            SAPbobsCOM.Fields loc_oFields = null;
            SAPbouiCOM.Matrix loc_oMatrix = null;
            SAPbouiCOM.UserDataSources loc_oUserDataSources = null;
            SAPbouiCOM.UserDataSource loc_oUserDataSource = null;

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                loc_rs = (SAPbobsCOM.Recordset)CALLAZA_p_AddOn.CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                // The query's column names must match the aliases of the matrix's bound columns,
                // because each field is read by alias below.
                loc_rs.DoQuery(a_sSQLCommand);
                loc_oFields = loc_rs.Fields;

                loc_oMatrix = (SAPbouiCOM.Matrix)a_sboForm.Items.Item(a_sItemUID).Specific;
                loc_oMatrix.Clear();

                // When the query returns no records, the data-source setup is skipped and the
                // matrix stays cleared.
                if (loc_rs != null &&
                    loc_rs.RecordCount > 0)
                {
                    string loc_sAlias = "";
                    loc_oUserDataSources = a_sboForm.DataSources.UserDataSources;
                    ArrayList loc_alColumns = new ArrayList();
                    ArrayList loc_alAlias = new ArrayList();
                    ArrayList loc_alUserDataSources = new ArrayList();
                    int loc_iColNum;
                    int loc_iRecords;
                    string loc_sData;

                    foreach (SAPbouiCOM.Column loc_oColumn in loc_oMatrix.Columns)
                    {
                        if (loc_oColumn.DataBind.DataBound)
                        {
                            loc_alColumns.Add(loc_oColumn);
                            loc_sAlias = loc_oColumn.DataBind.Alias;
                            loc_alAlias.Add(loc_sAlias);
                            loc_oUserDataSource = loc_oUserDataSources.Item(loc_sAlias);
                            loc_alUserDataSources.Add(loc_oUserDataSource);
                        }
                    }

                    loc_iRecords = loc_rs.RecordCount;
                    // All lines are added up front from RecordCount. MoveFirst then puts the
                    // cursor on the first record, so that record i matches matrix line i + 1.
                    loc_oMatrix.AddRow(loc_iRecords);
                    loc_rs.MoveFirst();

                    for (int i = 0; i < loc_iRecords; i++)
                    {

                        loc_oMatrix.GetLineData(i + 1);
                        foreach (SAPbouiCOM.Column loc_oColumn in loc_alColumns)
                        {
                            loc_iColNum = loc_alColumns.IndexOf(loc_oColumn);
                            loc_oUserDataSource = (SAPbouiCOM.UserDataSource)loc_alUserDataSources[loc_iColNum];
                            if (loc_oColumn.Title != "#")
                            {
                                // Each field is read by the column's alias from the current
                                // record. Fields is taken once and then follows the cursor as
                                // MoveNext advances.
                                loc_sData = loc_oFields.Item(loc_alAlias[loc_iColNum].ToString()).Value.ToString();
                                if (loc_sData != "")
                                {
                                    loc_oUserDataSource.ValueEx = loc_sData;
                                }
                                else
                                {
                                    loc_oUserDataSource.ValueEx = System.DBNull.Value.ToString();
                                }
                            }
                            else
                            {
                                // With a zero-based loop, the "#" column shows i + 1, the same
                                // number as the matrix line. For example, record 0 shows 1.
                                loc_oUserDataSource.ValueEx = (i + 1).ToString();
                            }
                        }
                        loc_oMatrix.SetLineData(i + 1);
                        // MoveNext comes after SetLineData, so each line is written from the
                        // record the cursor is on before it advances.
                        loc_rs.MoveNext();
                    }
                }
                loc_oMatrix.SelectionMode = BoMatrixSelect.ms_Auto;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // release COM objects
                if (loc_oMatrix != null)
                {
                    Marshal.ReleaseComObject(loc_oMatrix);
                    loc_oMatrix = null;
                }
                if (loc_oUserDataSource != null)
                {
                    Marshal.ReleaseComObject(loc_oUserDataSource);
                    loc_oUserDataSource = null;
                }
                if (loc_oUserDataSources != null)
                {
                    Marshal.ReleaseComObject(loc_oUserDataSources);
                    loc_oUserDataSources = null;
                }
                if (loc_oFields != null)
                {
                    Marshal.ReleaseComObject(loc_oFields);
                    loc_oFields = null;
                }
                if (loc_rs != null)
                {
                    Marshal.ReleaseComObject(loc_rs);
                    loc_rs = null;
                }

                // run garbage collector
                GC.Collect();
            }
        }

        /// <summary>
        /// Vráti kurz pre mernu jednotku k dátumu
        /// </summary>
        /// <param name="a_sCurrencyDateYYYYMMDD">dátum pre kurz</param>
        /// <param name="a_sCurrencyCode">mena</param>
        /// <returns>kurz pre mernu jednotku k dátumu</returns>
        public string CALLAZA_m_GetCurrencyRate(string callaza_a_sCurrencyDateYYYYMMDD, string callaza_a_sCurrencyCode)
        {
            string loc_sCurrencyRate = "";

            try
            {
                if (callaza_a_sCurrencyCode != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    string loc_sSQL = callaza_i_sSelectCurrencyRate;
                    // The placeholders are filled by plain text replacement after the values are
                    // quote-escaped. The template must therefore contain the literal tokens
                    // callaza_parameter1 and callaza_parameter2.
                    loc_sSQL = loc_sSQL.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(callaza_a_sCurrencyCode));
                    loc_sSQL = loc_sSQL.Replace("callaza_parameter2", CALLAZA_m_EscapeSqlValue(callaza_a_sCurrencyDateYYYYMMDD));

                    loc_sCurrencyRate = CALLAZA_m_GetFirstValueFromRecord(loc_sSQL);
                    // If the query finds no rate, the result is "0", never empty. Callers can tell
                    // a missing rate apart by this zero.
                    if (loc_sCurrencyRate == "")
                    {
                        loc_sCurrencyRate = "0";
                    }
                }
                else
                {
                    loc_sCurrencyRate = "1";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return loc_sCurrencyRate;
        }

        /// <summary>
        /// Vráti kurz pre danú menu k dátumu
        /// </summary>
        /// <param name="a_sCurrencyDateYYYYMMDD">dátum pre kurz</param>
        /// <param name="a_sCurrencyCode">mena</param>
        /// <param name="a_sRok">r-rok</param>
        /// <param name="a_sMes">m-mesiac</param>
        /// <returns>kurz pre mernu jednotku k dátumu</returns>
        public string CALLAZA_m_GetCurrencyRateCZ(string callaza_a_sCurrencyDateYYYYMMDD, string callaza_a_sCurrencyCode, string callaza_a_sRok, string callaza_a_sMes)
        {
            string loc_sCurrencyRate = "";

            try
            {
                if (callaza_a_sCurrencyCode != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    string loc_sSQL = callaza_i_sSelectCurrencyRateCZ;
                    loc_sSQL = loc_sSQL.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(callaza_a_sCurrencyCode));
                    loc_sSQL = loc_sSQL.Replace("callaza_parameter2", CALLAZA_m_EscapeSqlValue(callaza_a_sCurrencyDateYYYYMMDD));
                    loc_sSQL = loc_sSQL.Replace("callaza_parameter3", CALLAZA_m_EscapeSqlValue(callaza_a_sRok));
                    loc_sSQL = loc_sSQL.Replace("callaza_parameter4", CALLAZA_m_EscapeSqlValue(callaza_a_sMes));

                    DataTable loc_dtRate = CALLAZA_m_GetDataTable(loc_sSQL);
                    // If no row is found, the empty initial string is returned. This differs from
                    // the other rate method, which returns "0".
                    if (loc_dtRate.Rows.Count > 0)
                    {
                        // With CALLAZA_p_DirectRate set, the stored rate is divided by its
                        // coefficient. For example KURZ 25.5 with KOEF 1 gives 25.5, and KURZ 2.5
                        // with KOEF 100 gives 0.025. A KOEF of 0 makes the decimal division throw
                        // DivideByZeroException.
                        if(CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                        {
                            decimal loc_dKurs = 0;
                            decimal loc_dKoef = 0;

                            loc_dKurs = CALLAZA_m_ParseDecimal(loc_dtRate.Rows[0]["U_CALLAZA_KURZ"].ToString());
                            loc_dKoef = CALLAZA_m_ParseDecimal(loc_dtRate.Rows[0]["U_CALLAZA_KOEF"].ToString());
                            loc_sCurrencyRate = (loc_dKurs / loc_dKoef).ToString();
                        }
                        else
                        {
                            // Without DirectRate, the stored KURZ text is returned unchanged and
                            // the coefficient is ignored.
                            loc_sCurrencyRate = loc_dtRate.Rows[0]["U_CALLAZA_KURZ"].ToString();
                        }
                    }
                }
                else
                {
                    loc_sCurrencyRate = "1";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return loc_sCurrencyRate;
        }

        /// <summary>
        /// Doubles each apostrophe so a value can sit inside a single-quoted SQL literal. For
        /// example O'Hara becomes O''Hara. A null value stays null.
        /// </summary>
        private static string CALLAZA_m_EscapeSqlValue(string callaza_a_sValue)
        {
            return callaza_a_sValue == null ? null : callaza_a_sValue.Replace("'", "''");
        }

        /// <summary>
        /// Splits a YYYYMMDD date into year, month and day and stores them with the currency in
        /// callaza_i_alRatesParams, in that order. It then sets the shared flag and activates menu
        /// "3333". A date shorter than eight characters makes Substring throw before anything is
        /// stored.
        /// </summary>
        public void CALLAZA_m_KurzovyListok(string callaza_a_sCurrency, string callaza_a_sDateYYYMMDD)
        {
            try
            {
                // The list is cleared first, so it always holds exactly these four entries in
                // order. For "20240315" and "EUR" it holds "2024", "03", "15", "EUR".
                callaza_i_alRatesParams.Clear();
                callaza_i_alRatesParams.Add(callaza_a_sDateYYYMMDD.Substring(0,4));
                callaza_i_alRatesParams.Add(callaza_a_sDateYYYMMDD.Substring(4, 2));
                callaza_i_alRatesParams.Add(callaza_a_sDateYYYMMDD.Substring(6, 2));
                callaza_i_alRatesParams.Add(callaza_a_sCurrency);

                // The flag is set before the menu is activated. It is the same field that
                // CALLAZA_m_KurzovyListokCZ checks.
                callaza_i_bPressedRates   = true;
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("3333");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Activates menu "CALLAZA_IS_ColKurz" only while callaza_i_bPressedRates is false, then
        /// sets the flag. Once the flag is true, by this method or by CALLAZA_m_KurzovyListok,
        /// further calls do nothing.
        /// </summary>
        public void CALLAZA_m_KurzovyListokCZ()
        {
            try
            {
                if (!callaza_i_bPressedRates)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("CALLAZA_IS_ColKurz");
                    callaza_i_bPressedRates = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Shows a message box with the text of message number callaza_a_iMessageNumber in the
        /// application's language. It returns the button index reported by MessageBox, or 0 when no
        /// message row exists for that number.
        /// </summary>
        public int CALLAZA_m_SetMessageBox(int callaza_a_iMessageNumber, int callaza_a_iDefaultBtn, string callaza_a_sBtn1, string callaza_a_sBtn2, string callaza_a_sBtn3)
        {
            string loc_sMes = "";
            string loc_sSuffix = "";
            int loc_iSBOResult = 0;

            try
            {
                //Set decimal separator
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // The UI language picks a message column: "CZ" for Czech, "SK" for Slovak and "EN"
                // for every other language.
                switch (CALLAZA_p_SboApplication.Language)
                {
                    case BoLanguages.ln_Czech_Cz:
                        {
                            loc_sSuffix = "CZ";
                        }
                        break;
                    case BoLanguages.ln_Slovak_Sk:
                        {
                            loc_sSuffix = "SK";
                        }
                        break;
                    default:
                        {
                            loc_sSuffix = "EN";
                            break;
                        }
                }

                DataRow[] drwMessage = this.CALLAZA_m_GetMessage(callaza_a_iMessageNumber);

                // If no row exists for the message number, no box is shown and 0 is returned.
                if (drwMessage.Length > 0)
                {
                    try
                    {
                        loc_sMes = drwMessage[0][loc_sSuffix].ToString();
                        if (loc_sMes == "")
                        {
                            // An empty text is turned into an exception on purpose, so that it
                            // takes the same fallback path as a missing language column.
                            throw new Exception();
                        }
                        loc_iSBOResult = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(loc_sMes, callaza_a_iDefaultBtn, callaza_a_sBtn1, callaza_a_sBtn2, callaza_a_sBtn3);
                    }
                    catch
                    {
                        // The fallback always uses the "SK" column. For example, an English UI
                        // whose "EN" text is empty shows the Slovak text.
                        loc_sMes = drwMessage[0]["SK"].ToString();
                        loc_iSBOResult = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(loc_sMes, callaza_a_iDefaultBtn, callaza_a_sBtn1, callaza_a_sBtn2, callaza_a_sBtn3);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return loc_iSBOResult;
        }

        /// <summary>
        /// Nastaví aktuálnu záložku formulára.
        /// </summary>
        /// <param name="callaza_a_sboForm">Referencia na formulár.</param>
        /// <param name="callaza_a_iPaneLevel">Identifikátor záložky.</param>
        public void CALLAZA_m_SetPaneLevel(SAPbouiCOM.Form callaza_a_sboForm, int callaza_a_iPaneLevel)
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                callaza_a_sboForm.PaneLevel = callaza_a_iPaneLevel;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Nastaví aktuálnu záložku formulára.
        /// </summary>
        /// <param name="callaza_a_sForm">Identifikátor otvoreného formulára.</param>
        /// <param name="callaza_a_iPaneLevel">Identifikátor záložky.</param>
        public void CALLAZA_m_SetPaneLevel(string callaza_a_sForm, int callaza_a_iPaneLevel)
        {
            SAPbouiCOM.Form loc_objForm = null;

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                loc_objForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(callaza_a_sForm);
                this.CALLAZA_m_SetPaneLevel(loc_objForm, callaza_a_iPaneLevel);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Rounds toward zero, using the floor of the absolute value and then restoring the sign.
        /// For example 2.7 gives 2 and -2.7 gives -2. The value passes through double on the way,
        /// via the parse helpers.
        /// </summary>
        public decimal CALLAZA_m_ZaokruhliNaCeleDole(decimal callaza_a_dCislo)
        {
            decimal loc_dResult = callaza_a_dCislo;

            try
            {
                double loc_dAbsValue = Math.Floor(Math.Abs(this.CALLAZA_m_ParseDouble(callaza_a_dCislo.ToString())));
                // The sign is restored after flooring the absolute value. For negative input this
                // gives truncation, not Math.Floor's -3 for -2.7.
                if (callaza_a_dCislo < 0) loc_dAbsValue = -loc_dAbsValue;
                loc_dResult = this.CALLAZA_m_ParseDecimal(loc_dAbsValue.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return loc_dResult;
        }

        /// <summary>
        /// Rounds away from zero, using the ceiling of the absolute value and then restoring the
        /// sign. For example 2.3 gives 3 and -2.3 gives -3.
        /// </summary>
        public decimal CALLAZA_m_ZaokruhliNaCeleHore(decimal callaza_a_dCislo)
        {
            decimal loc_dResult = callaza_a_dCislo;

            try
            {
                double loc_dAbsValue = Math.Ceiling(Math.Abs(this.CALLAZA_m_ParseDouble(callaza_a_dCislo.ToString())));
                if (callaza_a_dCislo < 0) loc_dAbsValue = -loc_dAbsValue;
                loc_dResult = this.CALLAZA_m_ParseDecimal(loc_dAbsValue.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return loc_dResult;
        }

        /// <summary>
        /// Zablokovať/Odblokovať položku formulára
        /// </summary>
        /// <param name="callaza_a_sForm">identifikátor formulára</param>
        /// <param name="callaza_a_sItemName">identifikátor položky</param>
        /// <param name="callaza_a_bClicked">true-zablokovať, false-odblokovať</param>
        public void CALLAZA_m_EnableItem(string callaza_a_sForm, string callaza_a_sItemName, bool callaza_a_bClicked)
        {
            SAPbouiCOM.Form loc_objMyForm = null;

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                loc_objMyForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(callaza_a_sForm);
                base.CALLAZA_m_EnableItem(loc_objMyForm, callaza_a_sItemName, callaza_a_bClicked);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Konvertuje januid položky formulára na názov užívateľského poľa pre daný formulár.
        /// </summary>
        /// <param name="callaza_a_sItemUID">ItemUID položky formulára</param>
        /// <returns>Názov užívateľského poľa pre položku formulára</returns>
        public string CALLAZA_m_ConvertItemUID_ToFieldName(string callaza_a_sItemUID)
        {
            int loc_iIndex = callaza_a_sItemUID.LastIndexOf("_");
            // The text after the last underscore loses its first character, then gets the
            // "U_CALLAZA_" prefix, and every "@" is removed. For example "ET_XKURZ" gives
            // "U_CALLAZA_KURZ". An ItemUID with no underscore drops only its first character, and
            // one ending in "_" makes Substring throw.
            return ("U_CALLAZA_" + callaza_a_sItemUID.Substring(loc_iIndex + 2)).Replace("@","");
        }

        /// <summary>
        /// Returns the ItemUIDs of the given items in enumeration order. An empty collection gives
        /// an empty list.
        /// </summary>
        public ArrayList CALLAZA_m_AllItems(CALLAZA.Base.Form.CALLAZA_Items callaza_a_clsItems)
        {
            ArrayList loc_alResult = new ArrayList();

            try
            {
                foreach (CALLAZA.Base.Form.CALLAZA_Item loc_clsItem in callaza_a_clsItems)
                {
                    loc_alResult.Add(loc_clsItem.CALLAZA_p_ItemUID);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return loc_alResult;
        }

        /// <summary>
        /// Sets the value of every item in the collection to an empty string. The items themselves
        /// are kept.
        /// </summary>
        public void CALLAZA_m_ResetItems(CALLAZA.Base.Form.CALLAZA_Items callaza_a_clsItems)
        {
            foreach (CALLAZA.Base.Form.CALLAZA_Item loc_clsItem in callaza_a_clsItems)
            {
                loc_clsItem.CALLAZA_p_Value = "";
            }
        }

        /// <summary>
        /// Loads seven standard captions from the language resources. Each is keyed by the add-on
        /// code, the form name and a message key from _01 to _07.
        /// </summary>
        public override void CALLAZA_m_ReadStandardMessages()
        {
            callaza_i_sMessageBOF = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_01");
            callaza_i_sMessageEOF = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_02");
            callaza_i_sMessageYes = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_03");
            callaza_i_sMessageNo = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_04");
            callaza_i_sMessageOK = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_05");
            callaza_i_sMessageCancel = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_06");
            callaza_i_sMessageContinue = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_07");
        }

        /// <summary>
        /// Získaj hodnotu z CALLAZA_CONTROL
        /// </summary>
        /// <param name="callaza_a_sCode">Hľadaná hodnota vo WhsCode</param>
        /// <returns>false - chyba, true - bezchybný priebeh</returns>
        public override bool CALLAZA_m_GetAdminInfo(string callaza_a_sCode, ref string callaza_a_sValue)
        {
            bool loc_bResult = true;

            if (!base.CALLAZA_m_GetAdminInfo(callaza_a_sCode, ref callaza_a_sValue))
            {
                try
                {
                    SAPbobsCOM.AdminInfo loc_oBOAdminInfo;
                    loc_oBOAdminInfo = CALLAZA_p_SboCompany.GetCompanyService().GetAdminInfo();
                    callaza_a_sValue = "";
                    loc_bResult = false;
                }
                catch (Exception ex)
                {
                    // When the AdminInfo call throws, the value is cleared and the result set
                    // before rethrowing. The ref argument is therefore empty even on the exception
                    // path.
                    callaza_a_sValue = "";
                    loc_bResult = false;
                    throw ex;
                }
            }

            return loc_bResult;
        }
    }
}
