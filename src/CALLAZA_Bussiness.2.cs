/*
 * Helpers for the INTRASTAT add-on's business class that sit between SAP Business One forms and
 * the company database. The matrix fillers clear a matrix and pair each data-bound column with the
 * user data source of the same alias. They then copy values row by row from a DataRow array, a
 * DataTable or a DI API recordset, and write a running row number into any column titled "#".
 * Query helpers take SQL templates held in class fields, replace their callaza_parameter
 * placeholders with quote-escaped values, and read back the first value or a whole table. Other
 * members show localized message boxes, set pane levels and item states, round numbers, and
 * activate currency-rate menus through a shared flag and parameter list.
 */
using System;
using System.Data;
using System.Collections;
using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Business logic for INTRASTAT addon.
    /// </summary>
     
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        /// <summary>
        /// Escape a value that is pasted into a SQL literal.
        /// </summary>
        /// <param name="callaza_a_sValue">Value</param>
        /// <returns>Escaped value</returns>
        private static string CALLAZA_m_EscapeSqlValue(string callaza_a_sValue)
        {
            // Doubles every single quote so the value can sit inside a quoted SQL literal, e.g.
            // it's becomes it''s. A null argument comes back as null, and string.Replace treats a
            // null replacement as empty, so a null argument removes its placeholder from the
            // template.
            return callaza_a_sValue == null ? null : callaza_a_sValue.Replace("'", "''");
        }

        /// <summary>
        /// Disable a given column of a given matrix of form.
        /// </summary>
        /// <param name="callaza_a_sboForm">Form</param> 
        /// <param name="callaza_a_sMatrix">UID of the matrix</param>
        /// <param name="callaza_a_sColumn">UID of the column</param>
        /// <exception cref="System.Exception"></exception>
        public void CALLAZA_m_DisableMatrixColumn(Form callaza_a_sboForm, string callaza_a_sMatrix, string callaza_a_sColumn)
        {
            // The cast throws InvalidCastException if the item is not a matrix. That error, and
            // any SDK error for an unknown item or column UID, reaches the caller through the
            // rethrow below.
            try
            {
                // The add-on's culture setup runs first, as in most UI helpers of this class.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                ((Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific).Columns.Item(callaza_a_sColumn).Editable = false;
            }
            catch (System.Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Add values to combo box from given data table
        /// </summary>
        /// <param name="callaza_a_sboForm">Form</param> 
        /// <param name="callaza_loc_sMatrix">UID of the matrix</param>
        /// <param name="callaza_a_sColumn">UID of the column</param>
        /// <param name="callaza_a_dtValidValues">Data Table of valid values</param>
        /// <exception cref="System.Exception"></exception>
        public void CALLAZA_m_FillComboBoxInMatrix(Form callaza_a_sboForm, string callaza_loc_sMatrix, string callaza_a_sColumn, DataTable callaza_a_dtValidValues)
        {
            try
            {
                // Resolves the column once. Its ValidValues collection is then emptied and
                // refilled, so the combo ends up holding exactly the table's entries.
                SAPbouiCOM.Column sboColumn = ((Matrix)callaza_a_sboForm.Items.Item(callaza_loc_sMatrix).Specific).Columns.Item(callaza_a_sColumn);
                ValidValues comboBoxValidValues = sboColumn.ValidValues;
                //odstranenie starych hodnot
                if (comboBoxValidValues.Count > 0)
                {
                    // Removes by index from the last entry down to 0, so each removal leaves the
                    // indexes still to be visited unchanged. Counting upward would skip entries as
                    // the list shifts.
                    for (int loc_i_iCnt = (comboBoxValidValues.Count - 1); loc_i_iCnt >= 0; loc_i_iCnt--)
                    {
                        comboBoxValidValues.Remove(loc_i_iCnt, BoSearchKey.psk_Index);
                    }
                }
                //pridanie novych hodnot
                foreach (DataRow dataRow1 in callaza_a_dtValidValues.Rows)
                {
                    // Column 0 of each row becomes the value and column 1 the description, so the
                    // table needs at least two columns. Convert.ToString turns DBNull into an
                    // empty string. Rows are added in table order, and an empty table leaves the
                    // combo with no entries.
                    sboColumn.ValidValues.Add(Convert.ToString(dataRow1[0]), Convert.ToString(dataRow1[1]));
                }
            }
            catch (System.Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Fill matrix from DataRowCollection
        /// </summary>
        /// <param name="callaza_a_sboForm">Form</param> 
        /// <param name="callaza_a_sItemUID">UID of the Item</param>
        /// <param name="callaza_a_drcDataRowCollection">DataRowCollection</param>
        /// <exception cref="System.Exception"></exception>
        public void CALLAZA_m_FillMatrixFromDataRowCollection(Form callaza_a_sboForm, string callaza_a_sItemUID, DataRow[] callaza_a_drcDataRowCollection)
        {
            Matrix sboMatrix = null;
            Columns sboColumns = null;
            UserDataSources loc_sboUserDataSources = null;
            UserDataSource loc_sboUserDataSource = null;
            // Three parallel lists: each data-bound column's Column object, its bind alias and the
            // user data source with that alias all share the same index.
            ArrayList loc_alColumnsOrder = new ArrayList();
            ArrayList loc_alDataSourceOrder = new ArrayList();
            ArrayList loc_alColumnsAlias = new ArrayList();
            string loc_sAlias = "";
            // Initialization
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // Find out User Data Sources
                loc_sboUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;

                // Find out matrix
                sboMatrix = (Matrix)callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;

                // Find out columns
                sboColumns = sboMatrix.Columns;

                // Clear the matrix
                sboMatrix.Clear();

                // Find out relations between columns and User Data Sources
                foreach (Column loc_sboCurrentColumn in sboColumns)
                {
                    // Only data-bound columns take part; unbound columns get no value from the
                    // rows.
                    if (loc_sboCurrentColumn.DataBind.DataBound)
                    {
                        loc_alColumnsOrder.Add(loc_sboCurrentColumn);
                        loc_sAlias = loc_sboCurrentColumn.DataBind.Alias;
                        loc_alColumnsAlias.Add(loc_sAlias);
                        // The alias must name a user data source on this form. Otherwise Item
                        // throws and the fill stops, with the matrix already cleared and no row
                        // added.
                        loc_sboUserDataSource = loc_sboUserDataSources.Item(loc_sAlias);
                        loc_alDataSourceOrder.Add(loc_sboUserDataSource);
                    }
                }

                // Row numbers for "#" columns start at 1 and advance once per "#" column written.
                // With one such column, the rows get 1, 2, 3 and so on.
                int loc_iCounter = 1;

                // Fill matrix
                foreach (DataRow drcDataRow in callaza_a_drcDataRowCollection)
                {
                    // Insert data
                    foreach (Column loc_sboColumn in loc_alColumnsOrder)
                    {
                        // IndexOf recovers the column's position in the parallel lists, which
                        // selects the matching data source and alias.
                        int loc_iCurrentColumn = loc_alColumnsOrder.IndexOf(loc_sboColumn);
                        loc_sboUserDataSource = (UserDataSource)loc_alDataSourceOrder[loc_iCurrentColumn];
                        if (loc_sboColumn.Title != "#")
                        {
                            // The DataRow must have a column named exactly like the alias, or the
                            // indexer throws ArgumentException.
                            if (drcDataRow[loc_alColumnsAlias[loc_iCurrentColumn].ToString()].ToString() != "")
                            {
                                loc_sboUserDataSource.ValueEx = drcDataRow[loc_alColumnsAlias[loc_iCurrentColumn].ToString()].ToString();
                            }
                            else
                            {
                                // DBNull.Value.ToString() is an empty string, so an empty cell
                                // leaves the data source empty either way.
                                loc_sboUserDataSource.ValueEx = System.DBNull.Value.ToString();
                            }
                        }
                        else
                        {
                            loc_sboUserDataSource.ValueEx = loc_iCounter.ToString();
                            loc_iCounter = loc_iCounter + 1;
                        }
                    }

                    // Appends one row at the end (position -1) from the data sources' current
                    // values. This is why every bound source is set before the call.
                    sboMatrix.AddRow(1, -1);
                }

                // Unselect cell in matrix
                sboMatrix.SelectionMode = BoMatrixSelect.ms_None;

                return;
            }
            catch (System.Exception err)
            {
                throw err;
            }
            finally
            {
                // disposing
                sboColumns = null;
                sboMatrix = null;
                loc_sboUserDataSource = null;
                loc_sboUserDataSources = null;
                loc_alColumnsOrder = null;
                loc_alDataSourceOrder = null;
                loc_alColumnsAlias = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// Fill matrix from DataTable
        /// </summary>
        /// <param name="callaza_a_sboForm">Form</param> 
        /// <param name="callaza_a_sItemUID">UID of the Item</param>
        /// <param name="callaza_a_dtData">Data Table</param>
        /// <exception cref="System.Exception"></exception>
        public void CALLAZA_m_FillMatrixFromDataTable(Form callaza_a_sboForm, string callaza_a_sItemUID, DataTable callaza_a_dtData)
        {
            DataTable loc_dtPomTable = null;
            Matrix loc_sboMatrix = null;
            Columns loc_sboColumns = null;
            UserDataSources loc_sboUserDataSources = null;
            UserDataSource loc_sboUserDataSource = null;
            ArrayList loc_alColumnsOrder = new ArrayList();
            ArrayList loc_alDataSourceOrder = new ArrayList();
            ArrayList loc_alColumnsAlias = new ArrayList();
            // Initialization
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // zist userdata sources
                loc_sboUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;

                // zist matica
                loc_sboMatrix = (Matrix)callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;

                // zist stlpce
                loc_sboColumns = loc_sboMatrix.Columns;

                // vycistenie metrice
                loc_sboMatrix.Clear();

                // pridanie riadkov do matice
                if (callaza_a_dtData != null && callaza_a_dtData.Rows.Count > 0)
                {
                    // Creates all rows up front, one per table row. The loop below can then load
                    // and overwrite each row by its 1-based number instead of appending.
                    loc_sboMatrix.AddRow(callaza_a_dtData.Rows.Count);
                }

                //ziskanie udajov z datatable
                loc_dtPomTable = callaza_a_dtData;

                //zistenie vztahu medzi stlpcami a userdatasourceami
                string loc_sAlias = "";
                // Same column-to-source pairing as in the DataRow overload; each alias must be a
                // user data source of the form.
                foreach (Column loc_sboColumn in loc_sboColumns)
                {
                    if (loc_sboColumn.DataBind.DataBound)
                    {
                        loc_alColumnsOrder.Add(loc_sboColumn);
                        loc_sAlias = loc_sboColumn.DataBind.Alias;
                        loc_alColumnsAlias.Add(loc_sAlias);
                        loc_sboUserDataSource = loc_sboUserDataSources.Item(loc_sAlias);
                        loc_alDataSourceOrder.Add(loc_sboUserDataSource);
                    }
                }

                //naplnenie matrice
                int loc_iCounter = 0;
                // loc_iCounter is incremented before use, so it runs 1..N and serves as both the
                // matrix row number and the "#" value. In the DataRow overload, by contrast, the
                // number advances per "#" column.
                foreach (DataRow loc_drcDataRow in loc_dtPomTable.Rows)
                {
                    loc_iCounter = loc_iCounter + 1;

                    // vlozenie dat
                    loc_sboMatrix.GetLineData(loc_iCounter);
                    // GetLineData has just loaded row loc_iCounter into the data sources. Each
                    // bound source is overwritten here, and SetLineData then writes them back into
                    // that same row.
                    foreach (Column loc_sboColumn in loc_alColumnsOrder)
                    {
                        int loc_iCurrentColumn = loc_alColumnsOrder.IndexOf(loc_sboColumn);
                        loc_sboUserDataSource = (UserDataSource)loc_alDataSourceOrder[loc_iCurrentColumn];
                        if (loc_sboColumn.Title != "#")
                        {
                            // The table must have a column named like each alias. Empty cells and
                            // DBNull both end up as an empty string, because
                            // DBNull.Value.ToString() is empty.
                            if (loc_drcDataRow[Convert.ToString(loc_alColumnsAlias[loc_iCurrentColumn])].ToString() != "")
                            {
                                loc_sboUserDataSource.ValueEx = loc_drcDataRow[Convert.ToString(loc_alColumnsAlias[loc_iCurrentColumn])].ToString();
                            }
                            else
                            {
                                loc_sboUserDataSource.ValueEx = System.DBNull.Value.ToString();
                            }
                        }
                        else
                        {
                            loc_sboUserDataSource.ValueEx = loc_iCounter.ToString();
                        }
                    }

                    loc_sboMatrix.SetLineData(loc_iCounter);
                }

                // odznacenie sa v tabulke
                loc_sboMatrix.SelectionMode = BoMatrixSelect.ms_None;

                return;
            }
            catch (System.Exception err)
            {
                throw err;
            }
            finally
            {
                // disposing
                base.CALLAZA_m_ReleaseDataTable(loc_dtPomTable);
                if (loc_sboColumns != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_sboColumns);
                    loc_sboColumns = null;
                }
                if (loc_sboMatrix != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_sboMatrix);
                    loc_sboMatrix = null;
                }
                if (loc_sboUserDataSource != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_sboUserDataSource);
                    loc_sboUserDataSource = null;
                }
                if (loc_sboUserDataSources != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_sboUserDataSources);
                    loc_sboUserDataSources = null;
                }
                loc_alColumnsOrder = null;
                loc_alDataSourceOrder = null;
                loc_alColumnsAlias = null;
                // Forces a collection once the references are gone.
                GC.Collect();
            }
        }

        /// <summary>
        /// Perform query and put results in grid, which is from item on form
        /// </summary>
        /// <param name="callaza_a_sFormUID">Form UID</param>
        /// <param name="callaza_a_sItemUID">Full item name</param>
        /// <param name="callaza_a_dtData">Data table - result of select</param>
        /// <exception cref="System.Exception"></exception>
        public void CALLAZA_m_FillMatrixFromDataTable(string callaza_a_sFormUID, string callaza_a_sItemUID, DataTable callaza_a_dtData)
        {
            // Resolves the form by UID through the application and delegates to the Form overload.
            // An unknown UID makes Forms.Item throw before the matrix is touched.
            Form loc_sboForm = null;
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // atual. form
                loc_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(callaza_a_sFormUID);

                // naplnenie matrice
                CALLAZA_m_FillMatrixFromDataTable(loc_sboForm, callaza_a_sItemUID, callaza_a_dtData);
                return;
            }
            catch (System.Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Fill matrix from SQL select
        /// </summary>
        /// <param name="a_sboForm">Form</param>
        /// <param name="a_sItemUID">Matrix UID</param>
        /// <param name="a_sSQLCommand">SQL command</param>
        /// <exception cref="System.Exception"></exception>
        public void CALLAZA_m_FillMatrixFromSelect(Form a_sboForm, string a_sItemUID, string a_sSQLCommand)
        {
            // deklaracie premennych
            SAPbobsCOM.Recordset loc_sboRecordset = null;
            SAPbobsCOM.Fields loc_sboFields = null;
            Matrix loc_sboMatrix = null;
            UserDataSources loc_sboUserDataSources = null;
            UserDataSource loc_sboUserDataSource = null;
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // A fresh DI API recordset runs the command text exactly as passed, so any values
                // inside it must already be escaped by the caller.
                loc_sboRecordset = (SAPbobsCOM.Recordset)CALLAZA_p_AddOn.CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);

                // vykonanie query
                loc_sboRecordset.DoQuery(a_sSQLCommand);

                // Fields is taken once; the loop reads values through this same object while
                // MoveNext advances the recordset.
                loc_sboFields = loc_sboRecordset.Fields;

                // najdenie matrice
                loc_sboMatrix = (Matrix)a_sboForm.Items.Item(a_sItemUID).Specific;

                // vycistenie matice
                loc_sboMatrix.Clear();

                if (loc_sboRecordset != null)
                {
                    // With no records the matrix stays cleared and no column mapping is done.
                    if (loc_sboRecordset.RecordCount > 0)
                    {
                        string loc_sAlias = "";

                        loc_sboUserDataSources = a_sboForm.DataSources.UserDataSources;

                        // zist poradie stlpcov a userdata sources
                        ArrayList loc_alColumnsOrder = new ArrayList();
                        ArrayList loc_alDataSourceOrder = new ArrayList();
                        ArrayList loc_alColumnsAlias = new ArrayList();
                        // Same pairing of bound columns with same-alias user data sources as the
                        // other fillers; these lists exist only inside this block.
                        foreach (Column loc_sboColumn in loc_sboMatrix.Columns)
                        {
                            if (loc_sboColumn.DataBind.DataBound)
                            {
                                loc_alColumnsOrder.Add(loc_sboColumn);
                                loc_sAlias = loc_sboColumn.DataBind.Alias;
                                loc_alColumnsAlias.Add(loc_sAlias);
                                loc_sboUserDataSource = loc_sboUserDataSources.Item(loc_sAlias);
                                loc_alDataSourceOrder.Add(loc_sboUserDataSource);
                            }
                        }

                        // naplnenie matice
                        int loc_iRecordCount = loc_sboRecordset.RecordCount;
                        // All rows are created first, and MoveFirst puts the cursor on the first
                        // record. Record i always goes into matrix row i+1.
                        loc_sboMatrix.AddRow(loc_iRecordCount);
                        loc_sboRecordset.MoveFirst();

                        for (int i = 0; i < loc_iRecordCount; i++)
                        {
                            loc_sboMatrix.GetLineData(i + 1);
                            foreach (Column loc_sboColumn in loc_alColumnsOrder)
                            {
                                int loc_iCurrentColumn = loc_alColumnsOrder.IndexOf(loc_sboColumn);
                                loc_sboUserDataSource = (UserDataSource)loc_alDataSourceOrder[loc_iCurrentColumn];
                                if (loc_sboColumn.Title != "#")
                                {
                                    // Each bound alias must also be a column name in the query
                                    // result, since the field is looked up by that name.
                                    // Convert.ToString gives an empty string for null or DBNull,
                                    // which then takes the empty branch.
                                    string loc_sValue = Convert.ToString(loc_sboFields.Item(loc_alColumnsAlias[loc_iCurrentColumn].ToString()).Value);
                                    if (loc_sValue != "")
                                    {
                                        loc_sboUserDataSource.ValueEx = loc_sValue; ;
                                    }
                                    else
                                    {
                                        loc_sboUserDataSource.ValueEx = System.DBNull.Value.ToString();
                                    }
                                }
                                else
                                {
                                    // The "#" column shows the 1-based matrix row number.
                                    loc_sboUserDataSource.ValueEx = (i + 1).ToString();
                                }
                            }

                            loc_sboMatrix.SetLineData(i + 1);
                            // MoveNext comes after SetLineData so the next pass reads the
                            // following record.
                            loc_sboRecordset.MoveNext();
                        }
                    }
                }

                // odznacenie sa v tabulke
                loc_sboMatrix.SelectionMode = BoMatrixSelect.ms_None;
                return;
            }
            catch (System.Exception err)
            {
                throw err;
            }
            finally
            {
                // disposing
                if (loc_sboMatrix != null)
                {
                    // COM wrappers are released matrix first and recordset last, each only if it
                    // was obtained.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_sboMatrix);
                    loc_sboMatrix = null;
                }
                if (loc_sboUserDataSource != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_sboUserDataSource);
                    loc_sboUserDataSource = null;
                }
                if (loc_sboUserDataSources != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_sboUserDataSources);
                    loc_sboUserDataSources = null;
                }
                if (loc_sboFields != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_sboFields);
                    loc_sboFields = null;
                }
                if (loc_sboRecordset != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_sboRecordset);
                    loc_sboRecordset = null;
                }
                GC.Collect();
            }
        }

        /// <summary>
        /// Currency rate
        /// </summary>
        /// <param name="callaza_a_sCurrencyDateYYYYMMDD">Rate date YMD</param>
        /// <param name="callaza_a_sCurrencyCode">Currency code</param>
        /// <returns>Currency rate</returns>
        /// <exception cref="System.Exception"></exception>
        public string CALLAZA_m_GetCurrencyRate(string callaza_a_sCurrencyDateYYYYMMDD, string callaza_a_sCurrencyCode)
        {
            string loc_sReturn = "";
            try
            {
                // The local currency needs no lookup and always rates "1". The comparison is
                // exact, so a code that differs only in case counts as a different currency.
                if (callaza_a_sCurrencyCode != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    // Placeholder 1 takes the currency code and placeholder 2 the date string,
                    // both quote-escaped; the template itself is a class field.
                    string loc_sSelect = callaza_i_sSelectCurrencyRate.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(callaza_a_sCurrencyCode));
                    loc_sSelect = loc_sSelect.Replace("callaza_parameter2", CALLAZA_m_EscapeSqlValue(callaza_a_sCurrencyDateYYYYMMDD));
                    loc_sReturn = CALLAZA_m_GetFirstValueFromRecord(loc_sSelect);
                    // No rate found maps to "0". A foreign code with no row for that date
                    // therefore returns "0", while the local currency returns "1".
                    if (loc_sReturn == "") loc_sReturn = "0";
                }
                else
                {
                    loc_sReturn = "1";
                }
            }
            catch (System.Exception err)
            {
                throw err;
            }
            return loc_sReturn;
        }

        /// <summary>
        /// Currency rate CZ
        /// </summary>
        /// <param name="callaza_a_sCurrencyDateYYYYMMDD">Rate date YMD</param>
        /// <param name="callaza_a_sCurrencyCode">Currency code</param>
        /// <param name="callaza_a_sRok">Year</param>
        /// <param name="callaza_a_sMes">Month</param>
        /// <returns>Currency rate</returns>
        /// <exception cref="System.Exception"></exception>
        public string CALLAZA_m_GetCurrencyRateCZ(string callaza_a_sCurrencyDateYYYYMMDD, string callaza_a_sCurrencyCode, string callaza_a_sRok, string callaza_a_sMes)
        {
            string loc_sReturn = "";
            try
            {
                if (callaza_a_sCurrencyCode != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    // Four placeholders are filled in order: currency code, date string, then the
                    // year and month strings, each escaped.
                    string loc_sSelect = callaza_i_sSelectCurrencyRateCZ.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(callaza_a_sCurrencyCode));
                    loc_sSelect = loc_sSelect.Replace("callaza_parameter2", CALLAZA_m_EscapeSqlValue(callaza_a_sCurrencyDateYYYYMMDD));
                    loc_sSelect = loc_sSelect.Replace("callaza_parameter3", CALLAZA_m_EscapeSqlValue(callaza_a_sRok));
                    loc_sSelect = loc_sSelect.Replace("callaza_parameter4", CALLAZA_m_EscapeSqlValue(callaza_a_sMes));
                    // The whole rate row is fetched because direct mode reads two of its columns.
                    DataTable loc_dtRate = CALLAZA_m_GetDataTable(loc_sSelect);
                    // With no row the result stays an empty string, unlike
                    // CALLAZA_m_GetCurrencyRate, which returns "0" in that case.
                    if (loc_dtRate.Rows.Count > 0)
                    {
                        // In direct mode the rate is KURZ divided by KOEF as decimals, e.g. 100
                        // and 4 give "25"; otherwise KURZ is returned as stored. A KOEF of 0
                        // raises DivideByZeroException, which reaches the caller.
                        if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                        {
                            decimal loc_dDeleno = CALLAZA_m_ParseDecimal(loc_dtRate.Rows[0]["U_CALLAZA_KURZ"].ToString());
                            decimal loc_dDelitel = CALLAZA_m_ParseDecimal(loc_dtRate.Rows[0]["U_CALLAZA_KOEF"].ToString());
                            // The quotient is formatted with the current thread culture.
                            loc_sReturn = (loc_dDeleno / loc_dDelitel).ToString();
                        }
                        else
                        {
                            loc_sReturn = loc_dtRate.Rows[0]["U_CALLAZA_KURZ"].ToString();
                        }
                    }
                }
                else
                {
                    loc_sReturn = "1";
                }
            }
            catch (System.Exception err)
            {
                throw err;
            }
            return loc_sReturn;
        }

        /// <summary>
        /// Currency rate for SK
        /// </summary>
        /// <param name="callaza_a_sCurrency">Currency code</param>
        /// <param name="callaza_a_sDateYYYMMDD">Rate date YMD</param>        
        /// <exception cref="System.Exception"></exception>
        public void CALLAZA_m_KurzovyListok(string callaza_a_sCurrency, string callaza_a_sDateYYYMMDD)
        {
            try
            {
                // The shared parameter list is emptied first so that it ends up holding exactly
                // the four entries added below.
                callaza_i_alRatesParams.Clear();

                // The date must be in YYYYMMDD form: characters 0-3, 4-5 and 6-7 give year, month
                // and day. A string shorter than eight characters makes Substring throw after the
                // list was already cleared.
                string callaza_loc_sYear = callaza_a_sDateYYYMMDD.Substring(0, 4);
                string callaza_loc_sMonth = callaza_a_sDateYYYMMDD.Substring(4, 2);
                string callaza_loc_sDay = callaza_a_sDateYYYMMDD.Substring(6, 2);

                //parametre pre kurzovy listok
                callaza_i_alRatesParams.Add(callaza_loc_sYear);
                callaza_i_alRatesParams.Add(callaza_loc_sMonth);
                callaza_i_alRatesParams.Add(callaza_loc_sDay);
                // The list order is year, month, day, currency.
                callaza_i_alRatesParams.Add(callaza_a_sCurrency);

                // The flag is raised before the menu is activated, so anything that reads it while
                // the activation is handled already sees it set. While it stays set,
                // CALLAZA_m_KurzovyListokCZ does nothing.
                callaza_i_bPressedRates = true;
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("3333");

                return;
            }
            catch (System.Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Currency rate for CZ
        /// </summary>
        /// <exception cref="System.Exception"></exception>
        public void CALLAZA_m_KurzovyListokCZ()
        {
            try
            {
                // Activates the menu only while the flag is down, then raises it. This method
                // never lowers the flag, so repeated calls, and calls after
                // CALLAZA_m_KurzovyListok, activate nothing.
                if (!callaza_i_bPressedRates)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("CALLAZA_IS_ColKurz");
                    // Here the flag is set after activation, the reverse of the order in
                    // CALLAZA_m_KurzovyListok.
                    callaza_i_bPressedRates = true;
                }
                return;
            }
            catch (System.Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// SAP message box.
        /// </summary>
        /// <param name="callaza_a_iMessageNumber">Message number</param>
        /// <param name="callaza_a_iDefaultBtn">Default button</param>
        /// <param name="callaza_a_sBtn1">Button 1</param>
        /// <param name="callaza_a_sBtn2">Button 2</param>
        /// <param name="callaza_a_sBtn3">Button 3</param>
        /// <returns>Clicked answer</returns>
        /// <exception cref="System.Exception"></exception>
        public int CALLAZA_m_SetMessageBox(int callaza_a_iMessageNumber, int callaza_a_iDefaultBtn, string callaza_a_sBtn1, string callaza_a_sBtn2, string callaza_a_sBtn3)
        {
            string callaza_loc_aMessage;
            string loc_sSelectKey;
            int callaza_loc_iAnswer = 0;
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // Maps the client language to a message column: Czech to CZ, Slovak to SK, and any
                // other language to EN.
                switch (base.CALLAZA_p_SboApplication.Language)
                {
                    case BoLanguages.ln_Czech:
                        loc_sSelectKey = "CZ";
                        break;
                    case BoLanguages.ln_Slovak:
                        loc_sSelectKey = "SK";
                        break;
                    default:
                        loc_sSelectKey = "EN";
                        break;
                }

                // An unknown message number gives an empty array; then no box is shown and 0 is
                // returned.
                DataRow[] callaza_loc_drMessageTable = CALLAZA_m_GetMessage(callaza_a_iMessageNumber);
                if (callaza_loc_drMessageTable.Length != 0)
                {
                    try
                    {
                        // Only the first matching row is used.
                        callaza_loc_aMessage = Convert.ToString(callaza_loc_drMessageTable[0][loc_sSelectKey]);
                        // An empty text in the chosen language is thrown on purpose to reach the
                        // fallback below, which shows the SK text instead.
                        if (callaza_loc_aMessage == "") throw new Exception();

                        callaza_loc_iAnswer = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_loc_aMessage, callaza_a_iDefaultBtn, callaza_a_sBtn1, callaza_a_sBtn2, callaza_a_sBtn3);
                    }
                    catch
                    {
                        // Any failure in the block above ends here and shows the SK column
                        // instead. This covers a missing language column, an empty text, or an
                        // error from the first MessageBox call. An empty SK text is shown as it
                        // is.
                        callaza_loc_aMessage = Convert.ToString(callaza_loc_drMessageTable[0]["SK"]);
                        callaza_loc_iAnswer = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_loc_aMessage, callaza_a_iDefaultBtn, callaza_a_sBtn1, callaza_a_sBtn2, callaza_a_sBtn3);
                    }
                }
            }
            catch (Exception err)
            {
                throw err;
            }

            // The answer is the button number returned by the SDK MessageBox, or 0 when no message
            // was found.
            return callaza_loc_iAnswer;
        }

        /// <summary>
        /// Set given pane to given form
        /// </summary>
        /// <param name="callaza_a_sboForm">Form</param>
        /// <param name="callaza_a_iPaneLevel">Pane level</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public void CALLAZA_m_SetPaneLevel(Form callaza_a_sboForm, int callaza_a_iPaneLevel)
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // Setting PaneLevel switches which pane's items the form shows.
                callaza_a_sboForm.PaneLevel = callaza_a_iPaneLevel;
            }
            catch (System.Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Set pane to form
        /// </summary>
        /// <param name="callaza_a_sForm">Form name</param>
        /// <param name="callaza_a_iPaneLevel">Pane level</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public void CALLAZA_m_SetPaneLevel(string callaza_a_sForm, int callaza_a_iPaneLevel)
        {
            Form loc_sboForm = null;
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // Looks the form up by UID and delegates to the Form overload, so both overloads
                // set the pane the same way.
                loc_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(callaza_a_sForm);
                CALLAZA_m_SetPaneLevel(loc_sboForm, callaza_a_iPaneLevel);

            }
            catch (System.Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Rounds a number to a whole number by truncating (returns the integer portion of the specified number).
        /// </summary>
        /// <param name="callaza_a_dCislo">Number to round</param>
        /// <returns>The result after rounding</returns>
        /// <exception cref="System.Exception"></exception>
        public decimal CALLAZA_m_ZaokruhliNaCeleDole(decimal callaza_a_dCislo)
        {
            decimal callaza_loc_dZaokruhli = callaza_a_dCislo;
            try
            {
                // Truncates toward zero: it takes the floor of the absolute value, then restores
                // the sign. E.g. 2.7 gives 2 and -2.7 gives -2, not -3. The value goes decimal to
                // string to double and back, so it is exact only within double precision.
                double callaza_loc_dHodnota = Math.Floor(Math.Abs(CALLAZA_m_ParseDouble(callaza_a_dCislo.ToString())));
                if (callaza_a_dCislo < 0)
                    callaza_loc_dHodnota = -callaza_loc_dHodnota;
                callaza_loc_dZaokruhli = CALLAZA_m_ParseDecimal(callaza_loc_dHodnota.ToString());
            }
            catch (Exception err)
            {
                throw err;
            }

            return callaza_loc_dZaokruhli;
        }

        /// <summary>
        /// Rounds a number to a whole number away from zero.
        /// </summary>
        /// <param name="callaza_a_dCislo">Number to round</param>
        /// <returns>The result after rounding</returns>
        /// <exception cref="System.Exception"></exception>
        public decimal CALLAZA_m_ZaokruhliNaCeleHore(decimal callaza_a_dCislo)
        {
            decimal callaza_loc_dZaokruhli = callaza_a_dCislo;
            try
            {
                // Rounds away from zero: it takes the ceiling of the absolute value, then restores
                // the sign. E.g. 2.1 gives 3, -2.1 gives -3, and a whole 2.0 stays 2. The same
                // string and double round trip applies.
                double callaza_loc_dHodnota = Math.Ceiling(Math.Abs(CALLAZA_m_ParseDouble(callaza_a_dCislo.ToString())));
                if (callaza_a_dCislo < 0)
                    callaza_loc_dHodnota = -callaza_loc_dHodnota;
                callaza_loc_dZaokruhli = CALLAZA_m_ParseDecimal(callaza_loc_dHodnota.ToString());
            }
            catch (Exception err)
            {
                throw err;
            }

            return callaza_loc_dZaokruhli;
        }

        /// <summary>
        /// Enable / Disable specific item on the form.
        /// </summary>
        /// <param name="callaza_a_sForm">Form name</param>
        /// <param name="callaza_a_sItemName">Item name.</param>
        /// <param name="callaza_a_bClicked">Enable = TRUE, Disable = FALSE</param>
        /// <exception cref="System.Exception"></exception>
        public void CALLAZA_m_EnableItem(string callaza_a_sForm, string callaza_a_sItemName, bool callaza_a_bClicked)
        {
            Form loc_sboForm = null;
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // actual form
                loc_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(callaza_a_sForm);
                // Resolves the form by UID and passes the enable flag to the base class's
                // Form-based overload, which does the actual enabling.
                base.CALLAZA_m_EnableItem(loc_sboForm, callaza_a_sItemName, callaza_a_bClicked);
            }
            catch (System.Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Convert item UID to database name.
        /// </summary>
        /// <param name="callaza_a_sItemUID">Item name</param>
        /// <returns>Database name</returns>
        /// <exception cref="System.Exception"></exception>
        public string CALLAZA_m_ConvertItemUID_ToFieldName(string callaza_a_sItemUID)
        {
            // U_CALLAZA_ + text after last "_" without its first character
            int loc_iPos = callaza_a_sItemUID.LastIndexOf("_");

            // return of DB name
            return ("U_CALLAZA_" + callaza_a_sItemUID.Substring(loc_iPos + 2)).Replace("@", "");
        }

        /// <summary>
        /// Get item UIDs as ArrayList
        /// </summary>
        /// <param name="callaza_a_clsItems">Items</param>
        /// <returns>ArrayList of item UID</returns>
        /// <exception cref="System.Exception"></exception>
        public ArrayList CALLAZA_m_AllItems(CALLAZA.Base.Form.CALLAZA_Items callaza_a_clsItems)
        {
            // Collects each item's UID in the collection's enumeration order. Duplicates are kept,
            // and an empty collection gives an empty list.
            ArrayList loc_alItems = new ArrayList();
            try
            {
                foreach (CALLAZA.Base.Form.CALLAZA_Item loc_clsItem in callaza_a_clsItems)
                {
                    // add CALLAZA_p_ItemUID to array list
                    loc_alItems.Add(loc_clsItem.CALLAZA_p_ItemUID);
                }
            }
            catch (System.Exception err)
            {
                throw err;
            }

            return loc_alItems;
        }

        /// <summary>
        /// Set empty value
        /// </summary>
        /// <param name="callaza_a_clsItems">Items</param>
        /// <exception cref="System.Exception"></exception>
        public void CALLAZA_m_ResetItems(CALLAZA.Base.Form.CALLAZA_Items callaza_a_clsItems)
        {
            // Sets every item's value to an empty string. There is no catch here, so a failure on
            // one item leaves the earlier items already reset.
            foreach (CALLAZA.Base.Form.CALLAZA_Item loc_clsItem in callaza_a_clsItems)
            {
                loc_clsItem.CALLAZA_p_Value = "";
            }
        }

        /// <summary>
        /// Load common defined messages
        /// </summary>
        /// <exception cref="System.Exception"></exception>
        public override void CALLAZA_m_ReadStandardMessages()
        {
            // mesage of begin of the file
            callaza_i_sMessageBOF = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_01");

            // mesage of ent of the file
            callaza_i_sMessageEOF = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_02");

            // Yes
            callaza_i_sMessageYes = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_03");

            // No
            callaza_i_sMessageNo = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_04");

            // OK
            callaza_i_sMessageOK = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_05");

            // Cancel
            callaza_i_sMessageCancel = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_06");

            // Pokracovat
            callaza_i_sMessageContinue = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_07");

        }

        /// <summary>
        /// Get admin info for specific field.
        /// </summary>
        /// <param name="callaza_a_sCode">Field code</param>
        /// <param name="callaza_a_sValue">Field value</param>
        /// <returns>TRUE if error was not raised</returns>
        /// <exception cref="System.Exception"></exception>
        public override bool CALLAZA_m_GetAdminInfo(string callaza_a_sCode, ref string callaza_a_sValue)
        {
            // True unless the base lookup fails; the fallback below always ends in false.
            bool callaza_loc_bOk = true;
            // The base implementation is tried first; when it succeeds, its value is returned
            // unchanged.
            if (!base.CALLAZA_m_GetAdminInfo(callaza_a_sCode, ref callaza_a_sValue))
            {
                try
                {
                    // On this path the company service and its admin info are fetched, but the
                    // outcome is an empty value and false. Only an SDK failure changes that, by
                    // clearing the value and rethrowing.
                    SAPbobsCOM.CompanyService loc_sboCompanyService = CALLAZA_p_SboCompany.GetCompanyService();
                    SAPbobsCOM.AdminInfo loc_sboAdminInfo = loc_sboCompanyService.GetAdminInfo();
                    callaza_a_sValue = "";
                    callaza_loc_bOk = false;    // raise error
                }
                catch (System.Exception err)
                {
                    // The value is cleared before the rethrow. Because it is passed by ref, the
                    // caller's variable is already empty when the exception arrives.
                    callaza_a_sValue = "";
                    callaza_loc_bOk = false;
                    throw err;
                }
            }
            return callaza_loc_bOk;
        }     

        /// <summary>
        /// Find specific row in DataSupply columns for .
        /// </summary>
        /// <param name="callaza_a_clsFormDataSupply">Form Data Supply</param>
        /// <param name="callaza_a_sColumnName">Name of the column</param>
        /// <param name="callaza_a_sColumnValue">Value of the column</param>
        /// <returns>Number of findex value in the row or -1 not found</returns>
        /// <exception cref="System.Exception"></exception>
        public int CALLAZA_m_GetDataSupplyRecordNumber(CALLAZA.Base.Form.CALLAZA_FormDataSupply callaza_a_clsFormDataSupply, string callaza_a_sColumnName, string callaza_a_sColumnValue)
        {
            // Linear scan in row order: the first row whose named column equals the value wins, so
            // later duplicates are never reported. The comparison is ordinal and case-sensitive;
            // -1 means no match or no rows.
            int loc_iPosition = -1;    // index of row in which column has wanted value
            for (int i = 0; i < callaza_a_clsFormDataSupply.CALLAZA_p_DataSupply.CALLAZA_p_Rows.Count; i++)
            {
                if (callaza_a_clsFormDataSupply.CALLAZA_p_DataSupply.CALLAZA_p_Rows[i].CALLAZA_p_Columns[callaza_a_sColumnName].CALLAZA_p_Value == callaza_a_sColumnValue)
                {
                    loc_iPosition = i;
                    break;
                }
            }
            return loc_iPosition;
        }

        /// <summary>
        /// Condition for valid ciselnik according to given period.
        /// </summary>
        /// <param name="callaza_a_sDate">Date YMD to check against</param>
        /// <returns>Condition string</returns>
        /// <exception cref="System.Exception"></exception>
        public string CALLAZA_m_PodmienkaPlatnostiCiselnika(string callaza_a_sDate)
        {
            string callaza_loc_sReturn = "";
            try
            {
                // The single placeholder takes the escaped date. The first value of the result is
                // handed back to the caller as the condition text, with no further checks.
                string loc_sSelect = callaza_i_sSelectPlatnost.Replace("callaza_parameter", CALLAZA_m_EscapeSqlValue(callaza_a_sDate));
                callaza_loc_sReturn = CALLAZA_m_GetFirstValueFromRecord(loc_sSelect);
            }
            catch (System.Exception err)
            {
                throw err;
            }
            return callaza_loc_sReturn;
        }

        /// <summary>
        /// Control validity of reference number from @CALLAZA_CISELNIK table according to actual date.
        /// </summary>
        /// <param name="callaza_a_sSelectPlatnostHodnoty">Select string</param>
        /// <param name="callaza_a_sTable">Table</param>
        /// <param name="callaza_a_sField">Field</param>
        /// <param name="callaza_a_sValue">Value of field</param>
        /// <param name="callaza_a_sDate">Date of validity</param>
        /// <param name="callaza_a_bMsg">Message - TRUE-show / FALSE-do not show</param>
        /// <returns>TRUE if control is ok</returns>
        /// <exception cref="System.Exception"></exception>
        public bool CALLAZA_m_JePlatnyCiselnik(string callaza_a_sSelectPlatnostHodnoty, string callaza_a_sTable, string callaza_a_sField, string callaza_a_sValue, string callaza_a_sDate, bool callaza_a_bMsg)
        {
            bool callaza_loc_bOk = false;
            try
            {
                //validna hodnota v ciselniku
                string loc_sSelect = callaza_a_sSelectPlatnostHodnoty.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(callaza_a_sTable));
                // The caller supplies the template. Placeholders 1 to 4 take table, field, value
                // and date in that order, each quote-escaped.
                loc_sSelect = loc_sSelect.Replace("callaza_parameter2", CALLAZA_m_EscapeSqlValue(callaza_a_sField));
                loc_sSelect = loc_sSelect.Replace("callaza_parameter3", CALLAZA_m_EscapeSqlValue(callaza_a_sValue));
                loc_sSelect = loc_sSelect.Replace("callaza_parameter4", CALLAZA_m_EscapeSqlValue(callaza_a_sDate));

                //kontrola validity
                if (CALLAZA_m_GetFirstValueFromRecord(loc_sSelect) == "1")
                {
                    // Only an exact "1" counts as valid; "0", an empty result or any other text
                    // leaves the check false.
                    callaza_loc_bOk = true;
                }
            }
            catch (System.Exception err)
            {
                throw err;
            }
            // The message is shown only after the query ran without error; a failing query
            // rethrows above and shows nothing. Both operands are plain bools, so & gives the same
            // result as &&.
            if (!callaza_loc_bOk & callaza_a_bMsg)
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_JePlatnyCiselnik_01");
                // The message text has a %par1% slot that receives the table name.
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sTable);
                // Shown with the first button as the default and empty captions for the other
                // buttons.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            return callaza_loc_bOk;
        }

        /// <summary>
        /// Open form FDHL according to EOHLA
        /// </summary>
        /// <param name="callaza_a_sEOHLA">Number of report</param>
        /// <param name="callaza_a_clsParent">Parent form</param>
        /// <exception cref="System.Exception"></exception>
        public void CALLAZA_m_OpenFDHL(string callaza_a_sEOHLA, CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsParent)
        {
            try
            {
                //zistenie typu hlasenia
                string loc_sSelect = callaza_i_sSelectTypHlasenia.Replace("callaza_parameter", CALLAZA_m_EscapeSqlValue(callaza_a_sEOHLA));
                // An empty type skips everything: no status message, no globals changed and no
                // form opened.
                string loc_sTypHlasenia = CALLAZA_m_GetFirstValueFromRecord(loc_sSelect);
                if (loc_sTypHlasenia != "")
                {
                    //nacitavanie prilohy X
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_LoadX_01");
                    // A status bar warning is posted before the form is created.
                    CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    // The report number, its type and the source flag go into global variables
                    // first, so they are already set when the form is created.
                    CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia = callaza_a_sEOHLA;
                    CALLAZA_GlobalVars.callaza_glo_TypHlasenia = loc_sTypHlasenia;
                    CALLAZA_GlobalVars.callaza_FZHLA_sZdroj = true;
                    // Type "1" opens CALLAZA_FDHLU; any other non-empty type opens CALLAZA_FDHLCZ.
                    if (loc_sTypHlasenia == "1")
                    {
                        //hlasenie o odoslanych tovaroch
                        //nacitavanie prilohy X - priznakom CALLAZA_FZHLA_sZdroj
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDHLU", callaza_a_clsParent, true);
                    }
                    else
                    {
                        //hlasenie o prijatych tovaroch
                        //nacitavanie prilohy X - priznakom CALLAZA_FZHLA_sZdroj
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDHLCZ", callaza_a_clsParent, true);
                    }
                }
            }
            catch (System.Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Set number of the report and increase number
        /// </summary>
        /// <param name="callaza_a_sboForm">Form</param>
        /// <exception cref="System.Exception"></exception>
        public void CALLAZA_m_SetCisloHlasenia(Form callaza_a_sboForm)
        {
            try
            {
                //zjednodusenie za rok 2013 pre PKL
                bool callaza_loc_bOk = true;
                // CALLAZA_m_ManageZjedHlas runs first only for forms of type CALLAZA_FDHLZ whose
                // CALLAZA_CROK item reaches the threshold in the condition. The && means the item
                // is read and parsed only for that form type.
                if (callaza_a_sboForm.TypeEx == "CALLAZA_FDHLZ" && CALLAZA_m_ParseInt(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString()) >= 2013)  //za rok 2013 pre PKL
                {
                    CALLAZA_m_ManageZjedHlas(false, true, true, out callaza_loc_bOk);
                }

                //nastavenie cisla dokladu - posledne cislo dokladu + 1
                string loc_sSelect = callaza_i_sSelectCISH.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOSJ").ToString()));
                // Placeholders are filled in order: 1 the CALLAZA_EOSJ item, 2
                // callaza_glo_sGlobalTok, 3 the CALLAZA_CMES item and 4 the CALLAZA_CROK item,
                // each escaped.
                loc_sSelect = loc_sSelect.Replace("callaza_parameter2", CALLAZA_m_EscapeSqlValue(CALLAZA_GlobalVars.callaza_glo_sGlobalTok));
                loc_sSelect = loc_sSelect.Replace("callaza_parameter3", CALLAZA_m_EscapeSqlValue(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CMES").ToString()));
                loc_sSelect = loc_sSelect.Replace("callaza_parameter4", CALLAZA_m_EscapeSqlValue(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString()));
                string loc_sCISH = CALLAZA_m_GetFirstValueFromRecord(loc_sSelect);
                // The next number is the last one plus one, e.g. "41" becomes "42"; an empty
                // result starts the numbering at "1".
                loc_sCISH = loc_sCISH == "" ? "1" : (CALLAZA_m_ParseInt(loc_sCISH) + 1).ToString();
                // The number is written to the CALLAZA_ECISH item, and the form is then refreshed
                // so the new value is displayed.
                CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_ECISH", loc_sCISH);

                //refresh formu
                callaza_a_sboForm.Refresh();
            }
            catch (System.Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Number of FDHL items
        /// </summary>
        /// <param name="callaza_a_sEOHLA">EOHLA</param>
        /// <returns>Number of items</returns>
        /// <exception cref="System.Exception"></exception>
        public int CALLAZA_m_GetPocetPoloziek(string callaza_a_sEOHLA)
        {
            int callaza_loc_iReturn = 0;
            try
            {
                // Counts through a template with one escaped placeholder; the first value is
                // parsed as an integer by CALLAZA_m_ParseInt.
                string loc_sSelect = callaza_i_sSelectPOCP_Count.Replace("callaza_parameter", CALLAZA_m_EscapeSqlValue(callaza_a_sEOHLA));
                callaza_loc_iReturn = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(loc_sSelect));
            }
            catch (System.Exception err)
            {
                throw err;
            }
            return callaza_loc_iReturn;
        }

        /// <summary>
        /// Number of cumulative FDHL items
        /// </summary>
        /// <param name="callaza_a_sEOHLA">EOHLA</param>
        /// <returns>Number of items</returns>
        /// <exception cref="System.Exception"></exception>
        public int CALLAZA_m_GetPocetKumPoloziek(string callaza_a_sEOHLA)
        {
            int callaza_loc_iReturn = 0;
            try
            {
                // Same pattern as CALLAZA_m_GetPocetPoloziek, but with the cumulative count
                // template.
                string loc_sSelect = callaza_i_sSelectPocetKum.Replace("callaza_parameter", CALLAZA_m_EscapeSqlValue(callaza_a_sEOHLA));
                callaza_loc_iReturn = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(loc_sSelect));
            }
            catch (System.Exception err)
            {
                throw err;
            }
            return callaza_loc_iReturn;
        }

        /// <summary>
        /// Function code
        /// </summary>
        /// <param name="callaza_a_sEOHLA">EOHLA</param>
        /// <returns>Code</returns>
        /// <exception cref="System.Exception"></exception>
        public string CALLAZA_m_GetFunkcnyKod(string callaza_a_sEOHLA)
        {
            string callaza_loc_sReturn = "";
            try
            {
                // The code is returned as the raw first value of the query, without parsing.
                string loc_sSelect = callaza_i_sSelectFunkcnyKod.Replace("callaza_parameter", CALLAZA_m_EscapeSqlValue(callaza_a_sEOHLA));
                callaza_loc_sReturn = CALLAZA_m_GetFirstValueFromRecord(loc_sSelect);
            }
            catch (System.Exception err)
            {
                throw err;
            }
            return callaza_loc_sReturn;
        }

    }
}
