/*
 * Reloads a SAP Business One form grid from a SQL template and mirrors the result into a typed
 * System.Data.DataTable. The template gets two placeholders replaced, then m_GridSettingBefore
 * receives the SQL and the grid parameter rows by reference and returns the column mapping. The
 * query runs and the grid is rebound only when that mapping is non-empty. After the rebind,
 * m_GridSettingAfter receives the same parameter rows. The form stays frozen for the whole refresh
 * and is unfrozen in the finally block even when an error is rethrown.
 */
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.Helpers;
using CALLAZA.Base.Interfaces;
using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Extends the base business class with a grid refresh for this add-on's forms.
    /// </summary>
    public class CALLAZA_Bussiness : Base.Bussiness.CALLAZA_Bussiness
    {

        #region Grid Refresh

        /// <summary>
        /// Fills a_sboDataTable, binds it to the grid named a_sGrid and rebuilds a_dtDataTable as a
        /// copy of it. The column mapping and grid parameters are returned through the ref
        /// arguments.
        /// </summary>
        public void m_RefreshGrid(Form a_sboForm, string a_sOHLA, string a_sGrid, int a_iIndex, ref SAPbouiCOM.DataTable a_sboDataTable, ref System.Data.DataTable a_dtDataTable, ref Hashtable a_htGridMapping, ref DataRow[] a_drcGridParam)
        {
            // Freezing stops the form from redrawing while the grid is rebuilt; the finally block
            // always releases it.
            a_sboForm.Freeze(true);
            try
            {
                Item grdGrid = a_sboForm.Items.Item(a_sGrid);
                Grid gridGrid = ((Grid)grdGrid.Specific);
                // The grid is hidden during the rebuild and shown again only if no exception
                // occurs.
                grdGrid.Visible = false;

                // The placeholders are plain text replacements, so every occurrence of each name
                // in the template is substituted.
                string _SQLString = callaza_i_sSelectPolozky.Replace("callaza_parameter1", a_sOHLA);
                _SQLString = _SQLString.Replace("callaza_parameter2", CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // The layout file path is the forms directory, then the form's TypeEx, then the
                // data source extension, joined with no separator.
                System.Collections.Hashtable _cltGridMapping = m_GridSettingBefore(string.Concat(CALLAZA_p_AddOn.CALLAZA_p_FormsDirectoryPath, a_sboForm.TypeEx, CALLAZA_p_AddOn.CALLAZA_p_FormDataSourceExtension),
                                                                                   a_sboForm,
                                                                                   a_sGrid,
                                                                                   a_iIndex,
                                                                                   ref _SQLString,
                                                                                   ref a_drcGridParam);

                // The mapping is handed back to the caller even when it is empty.
                a_htGridMapping = _cltGridMapping;

                // With an empty mapping no query runs, the grid keeps its old data and
                // a_dtDataTable is left as the caller passed it.
                if (_cltGridMapping.Count > 0)
                {
                    a_sboDataTable.ExecuteQuery(_SQLString);
                    gridGrid.DataTable = a_sboDataTable;
                    m_GridSettingAfter(a_sboForm, a_sGrid, a_drcGridParam);

                    a_dtDataTable = new System.Data.DataTable();

                    // Integer columns become int, float columns become decimal, date columns
                    // become DateTime, and every other type becomes string.
                    for (int _ColIter = 0; _ColIter < a_sboDataTable.Columns.Count; _ColIter++)
                    {
                        SAPbouiCOM.DataColumn _sboCloumn = a_sboDataTable.Columns.Item(_ColIter);

                        switch (_sboCloumn.Type)
                        {
                            case BoFieldsType.ft_Integer:
                                a_dtDataTable.Columns.Add(_sboCloumn.Name, typeof(int));
                                break;
                            case BoFieldsType.ft_Float:
                                a_dtDataTable.Columns.Add(_sboCloumn.Name, typeof(decimal));
                                break;
                            case BoFieldsType.ft_Date:
                                a_dtDataTable.Columns.Add(_sboCloumn.Name, typeof(DateTime));
                                break;
                            default:
                                a_dtDataTable.Columns.Add(_sboCloumn.Name, typeof(string));
                                break;
                        }
                    }

                    for (int _RowIter = 0; _RowIter < a_sboDataTable.Rows.Count; _RowIter++)
                    {
                        DataRow dtrTableRow = a_dtDataTable.NewRow();

                        foreach (System.Data.DataColumn dtrDataColumn in a_dtDataTable.Columns)
                        {
                            // Each cell is read as text and parsed by the base helper that matches
                            // the column type chosen above.
                            switch (dtrDataColumn.DataType.FullName)
                            {
                                case "System.Int32":
                                    dtrTableRow[dtrDataColumn.ColumnName] = CALLAZA_m_ParseInt(a_sboDataTable.GetValue(dtrDataColumn.ColumnName, _RowIter).ToString());
                                    break;
                                case "System.Decimal":
                                    dtrTableRow[dtrDataColumn.ColumnName] = CALLAZA_m_ParseDecimal(a_sboDataTable.GetValue(dtrDataColumn.ColumnName, _RowIter).ToString());
                                    break;
                                case "System.DateTime":
                                    dtrTableRow[dtrDataColumn.ColumnName] = CALLAZA_m_ParseDateTime(a_sboDataTable.GetValue(dtrDataColumn.ColumnName, _RowIter).ToString());
                                    break;
                                default:
                                    dtrTableRow[dtrDataColumn.ColumnName] = a_sboDataTable.GetValue(dtrDataColumn.ColumnName, _RowIter).ToString();
                                    break;
                            }
                        }

                        a_dtDataTable.Rows.Add(dtrTableRow);
                    }

                    // The first column is overwritten with the zero-based row position in both
                    // tables, so a three-row result gets 0, 1 and 2, keeping both tables aligned
                    // by row.
                    for (int _RowIter = 0; _RowIter < a_sboDataTable.Rows.Count; _RowIter++)
                    {
                        a_sboDataTable.SetValue(0, _RowIter, _RowIter);
                        a_dtDataTable.Rows[_RowIter][0] = _RowIter;
                    }

                }

                // Column resizing runs even when the query was skipped.
                gridGrid.AutoResizeColumns();
                grdGrid.Visible = true;
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally 
            { a_sboForm.Freeze(false); }
        }


        #endregion
            
    }
}
