/*
 * Form and data helpers for an SAP Business One add-on, kept as one part of a partial business
 * class. Three matrix fills (from a DataRow array, from a DataTable, or from an SQL query run
 * through a DI API Recordset) share one pattern. Each clears the matrix and collects every
 * data-bound column together with the UserDataSource named by that column's alias. It then writes
 * each source row into those data sources, where a column titled "#" receives the 1-based row
 * number, and pushes the line into the matrix. Currency-rate, code-list-validity and report-type
 * lookups fill SQL templates held in class fields, pass every value through the quote-escaping
 * helper, and read the first row or value of the result. The rate-list helpers and the report
 * opener talk to other code through shared state (the rate parameter list, the pressed flag, the
 * error-message field and static globals), which they set before a menu item is activated or a
 * form is created.
 */
using System;
using System.Collections;

using System.Data;
using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;

using DataTable = System.Data.DataTable;
using Form = SAPbouiCOM.Form;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {

        #region CALLAZA_m_DisableMatrixColumn

        /// <summary>
        /// Makes one matrix column read-only by resolving the matrix item by UID on the given form
        /// and the column by UID inside it. An unknown item or column UID makes the SAP lookup
        /// throw, and the exception is passed on to the caller.
        /// </summary>
        public void CALLAZA_m_DisableMatrixColumn
        (
            Form                    callaza_a_sboForm,
            string                  callaza_a_sMatrix,
            string                  callaza_a_sColumn
        )
        {
            try
            {
                // Calls the add-on's culture helper before touching the form, as most public
                // helpers in this class do first.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                ((Matrix)(callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific)).Columns.Item(callaza_a_sColumn).Editable = false;
            }
            catch (System.Exception ex)
            {
                throw (ex);
            }
        }

        #endregion

        #region CALLAZA_m_FillComboBoxInMatrix

        /// <summary>
        /// Replaces the drop-down values of one matrix column with the rows of a DataTable.
        /// Existing entries are removed first, so the column ends up holding only the table's rows,
        /// in table order.
        /// </summary>
        public void CALLAZA_m_FillComboBoxInMatrix
        (
            Form                    callaza_a_sboForm,
            string                  callaza_loc_sMatrix,
            string                  callaza_a_sColumn,
            DataTable               callaza_a_dtValidValues
        )
        {
            Column                  loc_clsColumn = null;
            SAPbouiCOM.ValidValues  loc_clsValidValus = null;

            try
            {
                loc_clsColumn = ((Matrix)(callaza_a_sboForm.Items.Item(callaza_loc_sMatrix).Specific)).Columns.Item(callaza_a_sColumn);
                loc_clsValidValus = loc_clsColumn.ValidValues;
                // Removal runs from the last index down to 0, so each Remove by index never shifts
                // an entry that has not been visited yet. With 3 entries, indexes 2, 1 and 0 are
                // removed in turn.
                if (loc_clsValidValus.Count > 0)
                {
                    for (int i = loc_clsValidValus.Count - 1; i >= 0; i--)
                    {
                        loc_clsValidValus.Remove(i, SAPbouiCOM.BoSearchKey.psk_Index);
                    }
                }

                // Column 0 of each row becomes the stored value and column 1 the shown
                // description, so the table needs at least two columns. An empty table leaves the
                // column with no valid values at all.
                foreach (DataRow row in callaza_a_dtValidValues.Rows)
                {
                    loc_clsColumn.ValidValues.Add(row[0].ToString(), row[1].ToString());
                }
            }
            catch (System.Exception ex)
            {
                throw (ex);
            }
        }

        #endregion

        #region CALLAZA_m_FillMatrixFromDataRowCollection

        /// <summary>
        /// Rebuilds a matrix from a DataRow array by appending one matrix line per row. It works
        /// through the form's UserDataSources: each bound column's alias must name both a
        /// UserDataSource on the form and a column in the DataRows.
        /// </summary>
        public void CALLAZA_m_FillMatrixFromDataRowCollection
        (
            Form                    callaza_a_sboForm,
            string                  callaza_a_sItemUID,
            DataRow[]               callaza_a_drcDataRowCollection
        )
        {
            Matrix                  loc_clsMatrix = null;
            Columns                 loc_clsColumns = null;
            UserDataSources         loc_clsUserDataSourceCollection = null;
            UserDataSource          loc_clsUserDataSource = null;

            ArrayList               loc_clsColumnCollection = new ArrayList();
            ArrayList               loc_sUserDataSourceBoundCollecttion = new ArrayList();
            ArrayList               loc_sColumnBoundCollection = new ArrayList();
            string                  loc_sColumnName = "";

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                //Get Datasource collections
                loc_clsUserDataSourceCollection = callaza_a_sboForm.DataSources.UserDataSources;

                //Get matrix and erase it
                loc_clsMatrix = ((Matrix)(callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific));
                loc_clsColumns = loc_clsMatrix.Columns;
                loc_clsMatrix.Clear();     //^This clears the Matrix Datasource but not the UserDataSource


                //Make a collection of all Columnbound datasources
                foreach (Column loc_clsCurrentColumn in loc_clsColumns)
                {
                    // Only data-bound columns take part. The column, its alias and its
                    // UserDataSource go into three parallel lists at the same index, so a position
                    // found in the column list also selects the matching alias and data source.
                    if (loc_clsCurrentColumn.DataBind.DataBound == true)
                    {
                        loc_clsColumnCollection.Add(loc_clsCurrentColumn);
                        loc_sColumnName = loc_clsCurrentColumn.DataBind.Alias;

                        loc_sColumnBoundCollection.Add(loc_sColumnName);
                        // Item(alias) fails if no UserDataSource with that UID exists, which
                        // aborts the whole fill before any row is written.
                        loc_clsUserDataSource = loc_clsUserDataSourceCollection.Item(loc_sColumnName);
                        loc_sUserDataSourceBoundCollecttion.Add(loc_clsUserDataSource);
                    }
                }

                // Running number for the "#" column. It starts at 1 and grows only when a "#"
                // column is met, so with two source rows that column shows 1 and 2.
                int dataRow = 1;
                foreach (System.Data.DataRow loc_clsCurrentDataRow in callaza_a_drcDataRowCollection)
                {
                    //Go through all columns
                    foreach (Column loc_clsCurrentColumn in loc_clsColumnCollection)
                    {
                        int loc_iColumnIndex = loc_clsColumnCollection.IndexOf(loc_clsCurrentColumn);
                        loc_clsUserDataSource = (UserDataSource)loc_sUserDataSourceBoundCollecttion[loc_iColumnIndex];

                        // A column titled "#" is treated as a row counter and ignores the DataRow.
                        // Every other bound column copies the DataRow field with the same name as
                        // the alias.
                        if (loc_clsCurrentColumn.Title != "#")
                        {
                            //If not NULL put value
                            if (loc_clsCurrentDataRow[loc_sColumnBoundCollection[loc_iColumnIndex].ToString()].ToString() != "")
                            {
                                loc_clsUserDataSource.ValueEx = loc_clsCurrentDataRow[loc_sColumnBoundCollection[loc_iColumnIndex].ToString()].ToString();
                            }
                            else
                            {
                                // DBNull.Value.ToString() is an empty string, so an empty field is
                                // written as "" and the cell stays blank.
                                loc_clsUserDataSource.ValueEx = System.DBNull.Value.ToString();
                            }
                        }
                        else
                        {
                            loc_clsUserDataSource.ValueEx = dataRow.ToString();
                            dataRow = dataRow + 1;
                        }
                    }
                    // AddRow(1, -1) appends one line taking the values currently held in the bound
                    // UserDataSources. That is why all columns are set before this call. An empty
                    // array leaves the matrix cleared.
                    loc_clsMatrix.AddRow(1, -1);
                }
                // Selection mode is set after the fill, also when no rows were added.
                loc_clsMatrix.SelectionMode = BoMatrixSelect.ms_Auto;
            }
            catch (System.Exception ex)
            {
                throw (ex);
            }
            finally
            {
                loc_clsColumns = null;
                loc_clsMatrix = null;
                loc_clsUserDataSource = null;
                loc_clsUserDataSourceCollection = null;
                loc_clsColumnCollection = null;
                loc_sUserDataSourceBoundCollecttion = null;
                loc_sColumnBoundCollection = null;

                // Drops the local references and forces a garbage collection so the COM wrappers
                // they held can be finalized.
                GC.Collect();
            }
        }

        #endregion

        #region CALLAZA_m_FillMatrixFromDataTable

        public void CALLAZA_m_FillMatrixFromDataTable
        (
            Form                    callaza_a_sboForm,
            string                  callaza_a_sItemUID,
            DataTable               callaza_a_dtData
        )
        {
            DataTable               loc_dtModifiedData = null;
            Matrix                  loc_clsMatrix = null;
            Columns                 loc_clsColumns = null;
            UserDataSources         loc_clsUserDataSourceCollection = null;
            UserDataSource          loc_clsUserDataSource = null;

            ArrayList               loc_clsColumnCollection = new ArrayList();
            ArrayList               loc_sUserDataSourceBoundCollecttion = new ArrayList();
            ArrayList               loc_sColumnBoundCollection = new ArrayList();
            string                  loc_sColumnName = "";
            int                     loc_iColumnIndex;

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                //Get Datasource collections
                loc_clsUserDataSourceCollection = callaza_a_sboForm.DataSources.UserDataSources;

                //Get matrix and erase it
                loc_clsMatrix = ((Matrix)(callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific));
                loc_clsColumns = loc_clsMatrix.Columns;
                loc_clsMatrix.Clear();     //^This clears the Matrix Datasource but not the UserDataSource
                if (callaza_a_dtData != null && callaza_a_dtData.Rows.Count > 0)
                {
                    loc_clsMatrix.AddRow(callaza_a_dtData.Rows.Count, -1);
                }

                //Copy "callaza_a_dtData", because if datatable fills form datatable, 
                //then form uses same datasource and perform new datasource (result is empty). 
                loc_dtModifiedData = callaza_a_dtData;

                //Make a collection of all Columnbound datasources
                foreach (Column loc_clsCurrentColumn in loc_clsColumns)
                {
                    if (loc_clsCurrentColumn.DataBind.DataBound == true)
                    {
                        loc_clsColumnCollection.Add(loc_clsCurrentColumn);
                        loc_sColumnName = loc_clsCurrentColumn.DataBind.Alias;

                        loc_sColumnBoundCollection.Add(loc_sColumnName);
                        loc_clsUserDataSource = loc_clsUserDataSourceCollection.Item(loc_sColumnName);
                        loc_sUserDataSourceBoundCollecttion.Add(loc_clsUserDataSource);
                    }
                }

                int row = 0;
                //Go through all records
                foreach (System.Data.DataRow loc_clsCurrentDataRow in loc_dtModifiedData.Rows)
                {
                    //Go through all columns
                    row = row + 1;
                    // GetLineData loads the line's current values into the bound UserDataSources,
                    // so any bound column not overwritten below keeps its value when the line is
                    // written back.
                    loc_clsMatrix.GetLineData(row);
                    foreach (Column loc_clsCurrentColumn in loc_clsColumnCollection)
                    {
                        loc_iColumnIndex = loc_clsColumnCollection.IndexOf(loc_clsCurrentColumn);
                        loc_clsUserDataSource = (UserDataSource)loc_sUserDataSourceBoundCollecttion[loc_iColumnIndex];

                        if (loc_clsCurrentColumn.Title != "#")
                        {
                            //If not NULL put value
                            if (loc_clsCurrentDataRow[loc_sColumnBoundCollection[loc_iColumnIndex].ToString()].ToString() != "")
                            {
                                loc_clsUserDataSource.ValueEx = loc_clsCurrentDataRow[loc_sColumnBoundCollection[loc_iColumnIndex].ToString()].ToString();
                            }
                            else
                            {
                                loc_clsUserDataSource.ValueEx = System.DBNull.Value.ToString();
                            }
                        }
                        else
                        {
                            // The "#" column gets the 1-based line number, the same number passed
                            // to SetLineData.
                            loc_clsUserDataSource.ValueEx = row.ToString();
                        }
                    }
                    // Writes the data-source values back into the same line. Without this call the
                    // assignments above would never reach the matrix.
                    loc_clsMatrix.SetLineData(row);
                }
                loc_clsMatrix.SelectionMode = BoMatrixSelect.ms_Auto;
            }
            catch (System.Exception ex)
            {
                throw (ex);
            }
            finally
            {
                // The DataTable is handed to the base release helper. This is the same object the
                // caller passed in, because the earlier assignment only copied the reference.
                base.CALLAZA_m_ReleaseDataTable(loc_dtModifiedData);

                if (loc_clsColumns != null)
                {
                    // Each COM wrapper is released explicitly and only when it really is a COM
                    // object, then nulled. The garbage collection at the end covers the wrappers
                    // created inside the loops.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(loc_clsColumns)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_clsColumns);
                    loc_clsColumns = null;
                }
                if (loc_clsMatrix != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(loc_clsMatrix)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_clsMatrix);
                    loc_clsMatrix = null;
                }
                if (loc_clsUserDataSource != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(loc_clsUserDataSource)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_clsUserDataSource);
                    loc_clsUserDataSource = null;
                }
                if (loc_clsUserDataSourceCollection != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(loc_clsUserDataSourceCollection)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_clsUserDataSourceCollection);
                    loc_clsUserDataSourceCollection = null;
                }
                loc_clsColumnCollection = null;
                loc_sUserDataSourceBoundCollecttion = null;
                loc_sColumnBoundCollection = null;

                GC.Collect();
            }
        }

        /// <summary>
        /// Overload that resolves the form by its UID through the SAP application and delegates to
        /// the form-based fill. An unknown form UID makes Forms.Item throw.
        /// </summary>
        public void CALLAZA_m_FillMatrixFromDataTable
        (
            string                  callaza_a_sFormUID,
            string                  callaza_a_sItemUID,
            DataTable               callaza_a_dtData
        )
        {
            Form                    loc_clsForm = null;

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                loc_clsForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(callaza_a_sFormUID);

                CALLAZA_m_FillMatrixFromDataTable(loc_clsForm, callaza_a_sItemUID, callaza_a_dtData);
            }
            catch (System.Exception ex)
            {
                throw (ex);
            }
        }

        #endregion

        #region CALLAZA_m_FillMatrixFromSelect

        /// <summary>
        /// Fills a matrix straight from an SQL query through a DI API Recordset. The query must
        /// return columns named exactly like the aliases of the bound matrix columns, because each
        /// value is read with Fields.Item(alias).
        /// </summary>
        public void CALLAZA_m_FillMatrixFromSelect
        (
            Form                    a_sboForm,
            string                  a_sItemUID,
            string                  a_sSQLCommand
        )
        {
            Recordset               loc_clsRecordSet = null;
            SAPbobsCOM.Fields       loc_clsFields = null;
            Matrix                  loc_clsMatrix = null;
            UserDataSources         loc_clsUserDataSourceCollection = null;
            UserDataSource          loc_clsUserDataSource = null;

            ArrayList               loc_clsColumnCollection;
            ArrayList               loc_sUserDataSourceBoundCollecttion;
            ArrayList               loc_sColumnBoundCollection;
            string                  loc_sColumnName = "";

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                //Prepare RecordSet
                loc_clsRecordSet = ((Recordset)(CALLAZA_p_AddOn.CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset)));
                // The command is run as given, with no escaping, so callers must build it
                // completely.
                loc_clsRecordSet.DoQuery(a_sSQLCommand);
                loc_clsFields = loc_clsRecordSet.Fields;

                //Prepare matrix
                loc_clsMatrix = ((Matrix)(a_sboForm.Items.Item(a_sItemUID).Specific));
                loc_clsMatrix.Clear();

                // With no records the matrix simply stays cleared. The bound-column lists are
                // built only when there is data.
                if (loc_clsRecordSet != null && loc_clsRecordSet.RecordCount > 0)
                {
                    //Get Datasource collections
                    loc_sColumnName = "";
                    loc_clsUserDataSourceCollection = a_sboForm.DataSources.UserDataSources;
                    loc_clsColumnCollection = new ArrayList();
                    loc_sColumnBoundCollection = new ArrayList();
                    loc_sUserDataSourceBoundCollecttion = new ArrayList();

                    //Make a collection of all Columnbound datasources
                    foreach (Column loc_clsCurrentColumn in loc_clsMatrix.Columns)
                    {
                        if (loc_clsCurrentColumn.DataBind.DataBound == true)
                        {
                            loc_clsColumnCollection.Add(loc_clsCurrentColumn);
                            loc_sColumnName = loc_clsCurrentColumn.DataBind.Alias;

                            loc_sColumnBoundCollection.Add(loc_sColumnName);
                            loc_clsUserDataSource = loc_clsUserDataSourceCollection.Item(loc_sColumnName);
                            loc_sUserDataSourceBoundCollecttion.Add(loc_clsUserDataSource);
                        }
                    }

                    //Go through all records add new rows, and fill data in them
                    int loc_iRecordCount = loc_clsRecordSet.RecordCount;
                    int loc_iColumnIndex;
                    // One AddRow call creates a line for every record. RecordCount sets how many
                    // GetLineData and SetLineData pairs follow.
                    loc_clsMatrix.AddRow(loc_iRecordCount, -1);
                    // The recordset is rewound so record N is read into matrix line N+1, with the
                    // cursor moved forward once per line.
                    loc_clsRecordSet.MoveFirst();
                    for (int loc_iCountDataRows = 0; loc_iCountDataRows < loc_iRecordCount; loc_iCountDataRows++)
                    {
                        loc_clsMatrix.GetLineData(loc_iCountDataRows + 1);
                        //Go thought all columns
                        foreach (Column loc_clsCurrentColumn in loc_clsColumnCollection)
                        {
                            loc_iColumnIndex = loc_clsColumnCollection.IndexOf(loc_clsCurrentColumn);
                            loc_clsUserDataSource = (UserDataSource)loc_sUserDataSourceBoundCollecttion[loc_iColumnIndex];

                            if (loc_clsCurrentColumn.Title != "#")
                            {
                                //If not NULL put value
                                string loc_sLocalText = loc_clsFields.Item(loc_sColumnBoundCollection[loc_iColumnIndex].ToString()).Value.ToString();
                                // An empty field value is written as DBNull.Value.ToString(),
                                // which is also an empty string, so empty and missing values both
                                // end up blank.
                                if (loc_sLocalText != "")
                                {
                                    loc_clsUserDataSource.ValueEx = loc_sLocalText;
                                }
                                else
                                {
                                    loc_clsUserDataSource.ValueEx = System.DBNull.Value.ToString();
                                }
                            }
                            else
                            {
                                loc_clsUserDataSource.ValueEx = (loc_iCountDataRows + 1).ToString();
                            }
                        }
                        loc_clsMatrix.SetLineData(loc_iCountDataRows + 1);
                        // The cursor moves only after the line is stored, keeping the record and
                        // matrix line in step for the whole loop.
                        loc_clsRecordSet.MoveNext();
                    }
                }
                loc_clsMatrix.SelectionMode = BoMatrixSelect.ms_Auto;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                #region Memory Release from COM objects
                // Releases the matrix, data sources, fields and recordset wrappers in turn, then
                // forces a collection. The per-column lists are plain ArrayLists and need no
                // release.
                if (loc_clsMatrix != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(loc_clsMatrix)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_clsMatrix);
                    loc_clsMatrix = null;
                }
                if (loc_clsUserDataSource != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(loc_clsUserDataSource)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_clsUserDataSource);
                    loc_clsUserDataSource = null;
                }
                if (loc_clsUserDataSourceCollection != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(loc_clsUserDataSourceCollection)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_clsUserDataSourceCollection);
                    loc_clsUserDataSourceCollection = null;
                }
                if (loc_clsFields != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(loc_clsFields)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_clsFields);
                    loc_clsFields = null;
                }
                if (loc_clsRecordSet != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(loc_clsRecordSet)) System.Runtime.InteropServices.Marshal.ReleaseComObject(loc_clsRecordSet);
                    loc_clsRecordSet = null;
                }

                GC.Collect();
                #endregion
            }
        }

        #endregion

        #region CALLAZA_m_EscapeSqlValue

        /// <summary>
        /// Doubles every single quote so a value fits inside a quoted SQL string literal: the value
        /// O'Neil becomes O''Neil. A null value stays null, and String.Replace with a null
        /// replacement removes the placeholder from the template.
        /// </summary>
        private static string CALLAZA_m_EscapeSqlValue(string callaza_a_sValue)
        {
            return callaza_a_sValue == null ? null : callaza_a_sValue.Replace("'", "''");
        }

        #endregion

        #region CALLAZA_m_GetCurrencyRate

        /// <summary>
        /// Returns the exchange rate of a currency for a day as a string. The local currency always
        /// yields "1". For any other currency the rate comes from the first value of the rate
        /// query, and "0" is returned when that query gives nothing.
        /// </summary>
        public string CALLAZA_m_GetCurrencyRate
        (
            string callaza_a_sCurrencyDateYYYYMMDD,
            string callaza_a_sCurrencyCode
        )
        {
            string          loc_clsReturn = "";

            try
            {
                //Ak je rozne od lokalnej mene, treba najst kurz daneho dna
                if (callaza_a_sCurrencyCode != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    // The placeholders are replaced in order 1, 2. "callaza_parameter1" is also a
                    // prefix of any "callaza_parameter1x" token, so renumbering the placeholders
                    // past 9 would clash.
                    string loc_sSQLCommand = callaza_i_sSelectCurrencyRate.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(callaza_a_sCurrencyCode));
                    loc_sSQLCommand = loc_sSQLCommand.Replace("callaza_parameter2", CALLAZA_m_EscapeSqlValue(callaza_a_sCurrencyDateYYYYMMDD));

                    loc_clsReturn = CALLAZA_m_GetFirstValueFromRecord(loc_sSQLCommand);
                    // An empty first value (no rate stored for that day) is turned into "0", so
                    // callers get a number string rather than "".
                    if (loc_clsReturn == "")
                    {
                        loc_clsReturn = "0";
                    }
                }
                else
                {
                    loc_clsReturn = "1";
                }
            }
            catch (System.Exception ex)
            {
                throw (ex);
            }

            return loc_clsReturn;
        }

        #endregion

        #region CALLAZA_m_GetCurrencyRateCZ

        /// <summary>
        /// Czech variant that reads the rate from a user table filtered by currency, date, year and
        /// month. The local currency yields "1". Other currencies yield a value from the first row
        /// found, or "" when no row matches.
        /// </summary>
        public string CALLAZA_m_GetCurrencyRateCZ
        (
            string callaza_a_sCurrencyDateYYYYMMDD,
            string callaza_a_sCurrencyCode,
            string callaza_a_sRok,
            string callaza_a_sMes
        )
        {
            string          loc_clsReturn = "";

            try
            {
                //Ak je rozne od lokalnej mene, treba najst kurz daneho dna
                if (callaza_a_sCurrencyCode != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    string loc_sSQLCommand = callaza_i_sSelectCurrencyRateCZ.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(callaza_a_sCurrencyCode));
                    loc_sSQLCommand = loc_sSQLCommand.Replace("callaza_parameter2", CALLAZA_m_EscapeSqlValue(callaza_a_sCurrencyDateYYYYMMDD));
                    loc_sSQLCommand = loc_sSQLCommand.Replace("callaza_parameter3", CALLAZA_m_EscapeSqlValue(callaza_a_sRok));
                    loc_sSQLCommand = loc_sSQLCommand.Replace("callaza_parameter4", CALLAZA_m_EscapeSqlValue(callaza_a_sMes));

                    //Load data from datatable
                    DataTable loc_dtKurz = base.CALLAZA_m_GetDataTable(loc_sSQLCommand);
                    // With no matching row nothing is assigned, so the empty initial string is
                    // returned, unlike the "0" of the plain rate lookup.
                    if (loc_dtKurz.Rows.Count > 0)
                    {
                        //Direct rate: 
                            //rokKurz * 1 currency = mena kurz : mena koef  (USD 27 * 1 = 27CZK  (USD 27 * 1 = 27 : 1))
                        //Non direct rate: 
                            //rokKurz * 1 local = 1 currency : mena kurz : mena koef   (CZK 1 * 1 = 0,036CZK  (CZK 1 * 1 = 1 : 27 : 1))
                            //takze sa musi vratit vynos 1 / ( rokKurz: koef)
                        if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                        {
                            // In direct-rate mode the stored rate is divided by its coefficient. A
                            // rate of 27 with coefficient 1 gives 27, and a rate of 2700 with
                            // coefficient 100 also gives 27. A coefficient of 0 makes the decimal
                            // division throw DivideByZeroException.
                            decimal loc_dMenaKurz = base.CALLAZA_m_ParseDecimal(loc_dtKurz.Rows[0]["U_CALLAZA_KURZ"].ToString());
                            decimal loc_dMenaKoef = base.CALLAZA_m_ParseDecimal(loc_dtKurz.Rows[0]["U_CALLAZA_KOEF"].ToString());

                            loc_clsReturn = (loc_dMenaKurz / loc_dMenaKoef).ToString();
                        }
                        else
                        {
                            // Outside direct-rate mode the stored rate text is returned as it is,
                            // without the coefficient.
                            loc_clsReturn = loc_dtKurz.Rows[0]["U_CALLAZA_KURZ"].ToString();   
                        }
                    }
                }
                else
                {
                    loc_clsReturn = "1";
                }
            }
            catch (System.Exception ex)
            {
                throw (ex);
            }

            return loc_clsReturn;
        }

        #endregion

        #region CALLAZA_m_KurzovyListok

        /// <summary>
        /// Prepares the parameters for the standard rate list and opens it through menu item
        /// "3333". The date must be at least eight characters in yyyyMMdd form, otherwise Substring
        /// throws before anything is stored.
        /// </summary>
        public void CALLAZA_m_KurzovyListok
        (
            string                  callaza_a_sCurrency,
            string                  callaza_a_sDateYYYMMDD
        )
        {
            try
            {
                callaza_i_alRatesParams.Clear();
                // The list is cleared first so it holds exactly four entries in this order: year
                // (chars 0-3), month (chars 4-5), day (chars 6-7) and currency.
                callaza_i_alRatesParams.Add(callaza_a_sDateYYYMMDD.Substring(0,4));
                callaza_i_alRatesParams.Add(callaza_a_sDateYYYMMDD.Substring(4, 2));
                callaza_i_alRatesParams.Add(callaza_a_sDateYYYMMDD.Substring(6, 2));
                callaza_i_alRatesParams.Add(callaza_a_sCurrency);
            
                // The pressed flag is set before the menu is activated, so it is already true
                // while the menu action runs.
                callaza_i_bPressedRates = true;
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("3333"); 
            }
            catch (System.Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Opens the add-on's own rate-list menu at most once while the pressed flag is false.
        /// Further calls do nothing until the flag is cleared again.
        /// </summary>
        public void CALLAZA_m_KurzovyListokCZ()
        {
            try
            {
                // The flag is set only after ActivateMenuItem returns. If activation throws, the
                // flag stays false and a later call tries again.
                if(!callaza_i_bPressedRates)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("CALLAZA_IS_ColKurz");
                    callaza_i_bPressedRates = true;
                }
            }
            catch (System.Exception ex)
            {
                throw (ex);
            }
        }
        #endregion

        #region "CALLAZA_m_SetMessageBox"

        /// <summary>
        /// Shows a stored message in the user's UI language and returns the MessageBox result.
        /// Czech maps to column "CZ", Slovak to "SK" and every other language to "EN" of the first
        /// message row.
        /// </summary>
        public int CALLAZA_m_SetMessageBox
        (
            int                     callaza_a_iMessageNumber,
            int                     callaza_a_iDefaultBtn,
            string                  callaza_a_sBtn1,
            string                  callaza_a_sBtn2,
            string                  callaza_a_sBtn3
        )
        {
            string                  loc_sMessageSelector = "";
            string                  loc_sLang = "";
            int                     loc_iResult = 0;

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                //sets correct message dependent on the language
                switch (base.CALLAZA_p_SboApplication.Language)
                {
                    case SAPbouiCOM.BoLanguages.ln_Czech_Cz:
                        {
                            loc_sLang = "CZ";
                            break;
                        }
                    case SAPbouiCOM.BoLanguages.ln_Slovak_Sk:
                        {
                            loc_sLang = "SK";
                            break;
                        }
                    default:
                        {
                            loc_sLang = "EN";
                            break;
                        }
                }

                // When no row exists for the message number, no box is shown and the method
                // returns 0.
                DataRow[] loc_drSystemMessages = CALLAZA_m_GetMessage(callaza_a_iMessageNumber);
                if (loc_drSystemMessages.Length != 0)
                {
                    try
                    {
                        loc_sMessageSelector = loc_drSystemMessages[0][loc_sLang].ToString();
                        // An empty text in the chosen language is thrown on purpose so the catch
                        // below falls back to the Slovak text. A missing language column lands in
                        // the same catch.
                        if (loc_sMessageSelector == "")
                        {
                            throw new Exception();
                        }
                        else
                        {
                            loc_iResult = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(loc_sMessageSelector, callaza_a_iDefaultBtn, callaza_a_sBtn1, callaza_a_sBtn2, callaza_a_sBtn3);
                        }
                    }
                    catch
                    {
                        // Fallback to the "SK" column. If this MessageBox call throws too, the
                        // outer catch passes the exception to the caller.
                        loc_sMessageSelector = loc_drSystemMessages[0]["SK"].ToString();
                        loc_iResult = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(loc_sMessageSelector, callaza_a_iDefaultBtn, callaza_a_sBtn1, callaza_a_sBtn2, callaza_a_sBtn3);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw (ex);
            }

            return loc_iResult;
        }

        #endregion

        #region CALLAZA_m_SetPaneLevel

        /// <summary>
        /// Switches the form to the given pane level, which decides which pane-bound items the form
        /// shows.
        /// </summary>
        public void CALLAZA_m_SetPaneLevel
        (
            Form                    callaza_a_sboForm,
            int                     callaza_a_iPaneLevel
        )
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                callaza_a_sboForm.PaneLevel  = callaza_a_iPaneLevel;
            }
            catch (System.Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Overload that resolves the form by UID and delegates to the form-based version. An
        /// unknown UID makes Forms.Item throw.
        /// </summary>
        public void CALLAZA_m_SetPaneLevel
        (
            string                  callaza_a_sForm,
            int                     callaza_a_iPaneLevel
        )
        {
            Form                    loc_clsForm = null;

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                loc_clsForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(callaza_a_sForm);
                CALLAZA_m_SetPaneLevel(loc_clsForm, callaza_a_iPaneLevel);
            }
            catch (System.Exception ex)
            {
                throw (ex);
            }
        }

        #endregion

        #region CALLAZA_m_ZaokruhliNaCeleDole

        /// <summary>
        /// Funkcia zaokruhli cislo dole.
        /// Vygeneruje celociselny datovy typ a zaokruhli dole. Funkcia pouzivana
        /// pri zaokruhlovani cisel na dopravu.
        /// </summary>
        /// <param name="callaza_a_dCislo">Zaokruhlovane cislo typu decimal</param>
        /// <returns>zaokruhlene cislo typu decimal</returns>
        public decimal CALLAZA_m_ZaokruhliNaCeleDole(decimal callaza_a_dCislo)
        {
            decimal loc_dReturn = callaza_a_dCislo;

            try
            {
                // Floors the absolute value and reapplies the sign, which truncates toward zero:
                // 2.7 gives 2 and -2.7 gives -2, not -3.
                double loc_iCislo = System.Math.Floor(System.Math.Abs(CALLAZA_m_ParseDouble(callaza_a_dCislo.ToString())));
                if (callaza_a_dCislo < 0)
                    loc_iCislo = (-loc_iCislo);

                loc_dReturn = CALLAZA_m_ParseDecimal(loc_iCislo.ToString());
            }
            catch (System.Exception ex)
            {
                throw (ex);
            }

            return loc_dReturn;
        }

        /// <summary>
        /// Funkcia zaokruhli cislo hore.
        /// Vygeneruje celociselny datovy typ a zaokruhli hore. Funkcia pouzivana
        /// pri zaokruhlovani cisel na dopravu.
        /// </summary>
        /// <param name="callaza_a_dCislo">Zaokruhlovane cislo typu decimal</param>
        /// <returns>zaokruhlene cislo typu decimal</returns>
        public decimal CALLAZA_m_ZaokruhliNaCeleHore(decimal callaza_a_dCislo)
        {
            decimal loc_dReturn = callaza_a_dCislo;

            try
            {
                // Ceils the absolute value and reapplies the sign, which rounds away from zero:
                // 2.1 gives 3 and -2.1 gives -3. Whole numbers stay unchanged.
                double loc_iCislo = System.Math.Ceiling(System.Math.Abs(CALLAZA_m_ParseDouble(callaza_a_dCislo.ToString())));
                if (callaza_a_dCislo < 0)
                    loc_iCislo = (-loc_iCislo);

                loc_dReturn = CALLAZA_m_ParseDecimal(loc_iCislo.ToString());
            }
            catch (System.Exception ex)
            {
                throw (ex);
            }

            return loc_dReturn;
        }

        #endregion

        #region CALLAZA_m_EnableItem

        /// <summary>
        /// Resolves the form by UID and passes it with the item name and flag to the base enable
        /// helper. How the flag is applied is decided there.
        /// </summary>
        public void CALLAZA_m_EnableItem
        (
            string                  callaza_a_sForm,
            string                  callaza_a_sItemName,
            bool                    callaza_a_bClicked
        )
        {
            Form                    loc_clsForm = null;

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                loc_clsForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(callaza_a_sForm);

                base.CALLAZA_m_EnableItem(loc_clsForm, callaza_a_sItemName, callaza_a_bClicked);
            }
            catch (System.Exception ex)
            {
                throw (ex);
            }
        }

        #endregion

        #region CALLAZA_m_ConvertItemUID_ToFieldName

        /// <summary>
        /// Konvertuje ItemUID na meno u_ checkboxu.
        /// V pripade ze sa bude zistovat hodnota ItemUID v DB, je potrebne prejst najskor cez UDO. To sposoby ze udaje sa uvadza sa meno u_ checboxu,
        /// ktory sa dostane ziskanim naposledy hodnoty pola oddeleneho "_" v ItemUID.
        /// </summary>
        /// <param name="callaza_a_sItemUID">ItemUID prvku, ktory sa konvertuje</param>
        /// <returns>Vrati meno u_ checkboxu v UDO</returns>
        public string CALLAZA_m_ConvertItemUID_ToFieldName(string callaza_a_sItemUID)
        {
            // The field name is built from the text after the last "_". For example "IS_cTYP" has
            // its last underscore at index 2, Substring(4) gives "TYP", and the result is
            // "U_CALLAZA_TYP".
            int     sIndex = 0;
	
	        //Token ktoreho treba hladat
	        sIndex = callaza_a_sItemUID.LastIndexOf("_");
		
	        // Substring starts two characters after the underscore, so one prefix character is
	        // skipped as well. Any "@" is stripped from the whole result. Without any "_",
	        // LastIndexOf gives -1 and only the first character is dropped.
	        return ("U_CALLAZA_" + callaza_a_sItemUID.Substring(sIndex + 2)).Replace("@","");
        }

        #endregion

        #region CALLAZA_m_AllItems

        /// <summary>
        /// Returns the ItemUID of each item in the collection's enumeration order as an untyped
        /// ArrayList. An empty collection gives an empty list.
        /// </summary>
        public ArrayList CALLAZA_m_AllItems(CALLAZA_Items callaza_a_clsItems)
        {
            ArrayList callaza_loc_cArrayList = new ArrayList();
            try
            {
                foreach (CALLAZA_Item callaza_loc_clsItem in callaza_a_clsItems)
                {
                    callaza_loc_cArrayList.Add(callaza_loc_clsItem.CALLAZA_p_ItemUID);
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }

            return callaza_loc_cArrayList;
        }

        #endregion

        #region CALLAZA_m_ResetItems

        /// <summary>
        /// Changes only the items' stored values. Nothing on any SAP form is touched.
        /// </summary>
        public void CALLAZA_m_ResetItems(CALLAZA_Items callaza_a_clsItems) //just sets the value to ""
        {
            foreach (CALLAZA_Item callaza_loc_clsItem in callaza_a_clsItems)
            {
                callaza_loc_clsItem.CALLAZA_p_Value = "";
            }

        }

        #endregion


        #region CALLAZA_m_ReadStandardMessages

        /// <summary>
        /// Loads the seven standard texts (BOF, EOF, Yes, No, OK, Cancel, Continue) for this add-on
        /// code and form name into the message fields, using keys _01 to _07 in that order.
        /// </summary>
        public override void CALLAZA_m_ReadStandardMessages()
        {
            callaza_i_sMessageBOF = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_01");
            callaza_i_sMessageEOF = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_02");
            callaza_i_sMessageYes = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_03");
            callaza_i_sMessageNo = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_04");
            callaza_i_sMessageOK = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_05");
            callaza_i_sMessageCancel = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_06");
            callaza_i_sMessageContinue = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_07");
        }

        #endregion

        #region CALLAZA_m_GetAdminInfo

        /// <summary>
        /// Returns true with the base class's value when the base lookup succeeds. Otherwise it
        /// obtains the DI company service and its admin info, then returns false with the value set
        /// to "".
        /// </summary>
        public override bool CALLAZA_m_GetAdminInfo(string callaza_a_sCode, ref string callaza_a_sValue)
        {
            bool loc_bReturn = true;

            if (!base.CALLAZA_m_GetAdminInfo(callaza_a_sCode, ref callaza_a_sValue))
            {
                try
                {

                    // Get the company service of the DI company
                    SAPbobsCOM.CompanyService codesCompanyService = base.CALLAZA_p_SboCompany.GetCompanyService();

                    // Get the admin info
                    SAPbobsCOM.AdminInfo adminInfo = codesCompanyService.GetAdminInfo();

                    // Nothing is read from the admin info here, so a failed base lookup always
                    // ends with an empty value and false.
                    callaza_a_sValue = "";
                    loc_bReturn = false;
                }
                catch (System.Exception ex)
                {
                    callaza_a_sValue = "";
                    loc_bReturn = false;
                    // On a failure the ref value is cleared before the exception is passed on, so
                    // callers never see a partial value.
                    throw (ex);
                }
            }

            return loc_bReturn;
        }

        #endregion

        #region CALLAZA_m_GetDataSupplyRecordNumber

        /// <summary>
        /// CALLAZA_m_GetDataSupplyRecordNumber - funkcia vrati poradove cislo zaznamu v datovom zdroji - datovom stole s nazvom columnName
        /// na zaklade hladanej hodnoty columnValue. 
        /// </summary>
        /// <param name="callaza_a_clsFormDataSupply">trieda struktury formulara</param>
        /// <param name="callaza_a_sColumnName">nazov stlpca v ktorom budeme najst hodnotu columnValue</param>
        /// <param name="callaza_a_sColumnValue">hladan hodnota v stlpci columnName</param>
        /// <returns>poradove cislo zaznamu na zaklade ktoreho sa vygeneruje formular</returns>
        public int CALLAZA_m_GetDataSupplyRecordNumber
        (
            CALLAZA_FormDataSupply callaza_a_clsFormDataSupply,
            string callaza_a_sColumnName,
            string callaza_a_sColumnValue
        )
        {
            // -1 means "not found". Otherwise the result is the 0-based index of the first row
            // whose named column matches.
            int callaza_loc_iRecordNumber = -1;

            for (int i = 0; i < callaza_a_clsFormDataSupply.CALLAZA_p_DataSupply.CALLAZA_p_Rows.Count; i++)
            {
                // Matching uses exact, case-sensitive string equality. A column name not present
                // in a row makes the indexer fail rather than skip that row.
                if (callaza_a_clsFormDataSupply.CALLAZA_p_DataSupply.CALLAZA_p_Rows[i].CALLAZA_p_Columns[callaza_a_sColumnName].CALLAZA_p_Value == callaza_a_sColumnValue)
                {
                    callaza_loc_iRecordNumber = i;
                    break;
                }
            }

            return callaza_loc_iRecordNumber;
        }
        #endregion

        /// <summary>
        /// Returns the validity condition text for a date, taken as the first value of the validity
        /// query.
        /// </summary>
        public string CALLAZA_m_PodmienkaPlatnostiCiselnika(string callaza_a_sDate)
        {
            string              loc_sPlatnost = "";
            try
            {
                // Replace swaps every occurrence of the single placeholder, so the template may
                // use the date several times.
                string loc_sSQLCommand = callaza_i_sSelectPlatnost.Replace("callaza_parameter", CALLAZA_m_EscapeSqlValue(callaza_a_sDate));
                loc_sPlatnost = base.CALLAZA_m_GetFirstValueFromRecord(loc_sSQLCommand);
           }
            catch (Exception ex)
            {
                throw (ex);
            }

            return loc_sPlatnost;
        }

        /// <summary>
        /// Checks through a caller-supplied query template whether a code-list value is valid on a
        /// date. The template receives the table, field, value and date in placeholders 1 to 4.
        /// </summary>
        public bool CALLAZA_m_JePlatnyCiselnik(string callaza_a_sSelectPlatnostHodnoty, string callaza_a_sTable, string callaza_a_sField, string callaza_a_sValue, string callaza_a_sDate, bool callaza_a_bMsg)
        {
            bool loc_bReturn = false;
            try
            {
                string loc_sSQLCommand = callaza_a_sSelectPlatnostHodnoty.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(callaza_a_sTable));
                loc_sSQLCommand = loc_sSQLCommand.Replace("callaza_parameter2", CALLAZA_m_EscapeSqlValue(callaza_a_sField));
                loc_sSQLCommand = loc_sSQLCommand.Replace("callaza_parameter3", CALLAZA_m_EscapeSqlValue(callaza_a_sValue));
                loc_sSQLCommand = loc_sSQLCommand.Replace("callaza_parameter4", CALLAZA_m_EscapeSqlValue(callaza_a_sDate));
                string loc_sPlatnost = base.CALLAZA_m_GetFirstValueFromRecord(loc_sSQLCommand);
                // Only a first value of exactly "1" counts as valid. An empty result or any other
                // text means invalid.
                if (loc_sPlatnost == "1")
                    loc_bReturn = true;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            // The message is shown after the try block and only when the check failed and the
            // caller asked for it. %par1% in the stored text is replaced by the table name.
            if (!loc_bReturn && callaza_a_bMsg)
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_JePlatnyCiselnik_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sTable);
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,1,"","","");
            }

            return loc_bReturn;
        }

        /// <summary>
        /// Looks up the report type for a report number and, if one exists, shows a status-bar
        /// warning, stores the number and type in global variables and opens the matching report
        /// form under the given parent form.
        /// </summary>
        public void CALLAZA_m_OpenFDHL(string callaza_a_sEOHLA, CALLAZA_Form callaza_a_clsParent)
        {
            try
            {
              string loc_sSQLCommand = callaza_i_sSelectTypHlasenia.Replace("callaza_parameter", CALLAZA_m_EscapeSqlValue(callaza_a_sEOHLA));
              string loc_sTyp = CALLAZA_m_GetFirstValueFromRecord(loc_sSQLCommand);
              // An empty type means no report was found, and the method returns without opening
              // anything.
              if(loc_sTyp !="")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_LoadX_01");
                    base.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    // The globals are assigned before CALLAZA_m_CreateForm is called, so they
                    // already hold this report's number, type and source flag while the new form
                    // is being built.
                    CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia = callaza_a_sEOHLA;
                    CALLAZA_GlobalVars.callaza_glo_TypHlasenia = loc_sTyp;
                    CALLAZA_GlobalVars.callaza_FZHLA_sZdroj = true;
                    // Type "1" opens the FDHLU form, "2" the FDHLZ form, and every other non-empty
                    // type opens the CZ form.
                    if(loc_sTyp=="1")
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDHLU", callaza_a_clsParent, true);
                    else if(loc_sTyp=="2")
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDHLZ", callaza_a_clsParent, true);
                    else
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDHLCZ", callaza_a_clsParent, true);
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }
    }
}
