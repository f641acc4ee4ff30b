/*
 * Loads a grid's column layout from an XML settings file and runs the grid's query with column ids
 * swapped for display aliases. It applies per-column display settings to a SAP Business One UI
 * grid and copies the result into a typed System.Data.DataTable. m_GridSettingBefore must run
 * before the query, because it rewrites the select text and returns the column rows that
 * m_GridSettingAfter applies once the grid has a bound DataTable. Both m_RefreshGrid overloads
 * drive that sequence on a frozen form with the grid item hidden, then write the row index into
 * the first column of both tables. Settings errors go to a message box; refresh errors are
 * rethrown after the form is unfrozen.
 */
using System;
using System.Collections;
using System.Data;
using SAPbouiCOM;
using CALLAZA.Base;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Classe: CALLAZA_Bussiness
    /// 
    /// Descripción:
    /// Implementa la funcionalidad operativa general de la aplicación
    /// </summary>
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        #region Métodos

        /// <summary>
        /// Returns the column-id-to-alias map for view callaza_a_iIndex of grid callaza_a_sGrid,
        /// rewrites callaza_a_sSelect in place and hands back the column rows through
        /// callaza_a_drcGridParam. An empty Hashtable means no usable mapping was found, and
        /// callers then skip the query.
        /// </summary>
        public Hashtable m_GridSettingBefore(string callaza_a_sXmlFilePath, Form callaza_a_sboForm, string callaza_a_sGrid, int callaza_a_iIndex, ref string callaza_a_sSelect, ref DataRow[] callaza_a_drcGridParam)
        {
            // This map is returned even when an error has been reported, so callers must check
            // Count rather than rely on an exception.
            Hashtable callaza_lcl_htGridMapping = new Hashtable();
            DataSet callaza_lcl_dsGridSetting = new DataSet();
            try
            {
                // A ReadXml failure (missing or malformed file) lands in the outer catch, which
                // reports the file path instead of the grid id.
                callaza_lcl_dsGridSetting.ReadXml(callaza_a_sXmlFilePath);

                try
                {
                    bool callaza_lcl_blnSuccess = false;

                    // The filter is built by concatenating the grid uid into the expression and
                    // matches it exactly. Only the first matching item_grid row is used. If the
                    // table is absent, the resulting exception goes to the inner catch.
                    DataRow[] callaza_lcl_rwcGrid = callaza_lcl_dsGridSetting.Tables["item_grid"].Select("uid='" + callaza_a_sGrid + "'"); //Cargar grilla del XML de configuración
                    if (callaza_lcl_rwcGrid.Length > 0)
                    {
                        // Views are the child rows reached through the item_grid_mapping_grid
                        // relation defined in the XML schema.
                        DataRow[] callaza_lcl_rwcGridMapping = callaza_lcl_rwcGrid[0].GetChildRows("item_grid_mapping_grid"); //Cargar vistas de la grilla del XML de configuración
                        if (callaza_lcl_rwcGridMapping.Length > 0)
                        {
                            foreach (DataRow callaza_lcl_rwcGridMappingItem in callaza_lcl_rwcGridMapping)
                            {
                                // The view uid is compared as text, so index 2 matches uid "2" but
                                // not "02". The loop stops at the first match.
                                if (callaza_lcl_rwcGridMappingItem["uid"].ToString() == callaza_a_iIndex.ToString()) //Buscar el mapeo de la grilla de acuerdo al optionbutton seleccionado
                                {
                                    DataRow[] callaza_lcl_rwcGridMappingGridColumn = callaza_lcl_rwcGridMappingItem.GetChildRows("mapping_grid_gridcolumn");
                                    string callaza_lcl_sColumnId;
                                    string callaza_lcl_sColumnAlias;
                                    foreach (DataRow callaza_lcl_rwcGridMappingGridColumnItem in callaza_lcl_rwcGridMappingGridColumn)
                                    {
                                        callaza_lcl_sColumnId = callaza_lcl_rwcGridMappingGridColumnItem["uid"].ToString().Trim();
                                        callaza_lcl_sColumnAlias = callaza_lcl_rwcGridMappingGridColumnItem["alias"].ToString().Trim();
                                        // Aliases are cut to 20 characters, and the cut value is
                                        // written back to the row. m_GridSettingAfter looks up
                                        // grid columns by this same alias, so both places must
                                        // agree. For example, a 24-character alias keeps only its
                                        // first 20 characters.
                                        if (callaza_lcl_sColumnAlias.Length > 20)
                                        {
                                            callaza_lcl_sColumnAlias = callaza_lcl_sColumnAlias.Substring(0, 20);
                                            callaza_lcl_rwcGridMappingGridColumnItem["alias"] = callaza_lcl_sColumnAlias;
                                        }

                                        // This is a plain substring replacement in configuration
                                        // order, so every occurrence of the uid text anywhere in
                                        // the select is changed, including inside longer
                                        // identifiers.
                                        callaza_a_sSelect = callaza_a_sSelect.Replace(callaza_lcl_sColumnId, callaza_lcl_sColumnAlias); //Construir selección
                                        // Hashtable.Add throws on a duplicate uid. The inner catch
                                        // then reports the error, and the map returned keeps the
                                        // entries added before it.
                                        callaza_lcl_htGridMapping.Add(callaza_lcl_sColumnId, callaza_lcl_sColumnAlias); //Construir hashtable de mapeo de columnas
                                    }
                                    // This is set only on success, so on failure the caller's
                                    // array keeps whatever it held before the call.
                                    callaza_a_drcGridParam = callaza_lcl_rwcGridMappingGridColumn;
                                    callaza_lcl_blnSuccess = true;
                                    break;
                                }
                            }
                        }
                    }

                    // This covers three cases: no grid row, no views, or no view matching the
                    // index.
                    if (!callaza_lcl_blnSuccess)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_02");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                catch
                {
                    // Any exception while walking the mapping is reported with the same message as
                    // a missing mapping.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_02");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch
            {
                // The message text comes from the language resources, and %par1% is replaced with
                // the XML path.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sXmlFilePath);
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            finally
            {
                // The dataset is disposed on every path. The DataRow array handed out still points
                // into it.
                if (callaza_lcl_dsGridSetting != null) callaza_lcl_dsGridSetting.Dispose();
            }

            // The result may be empty, or partly filled after a duplicate-key error.
            return callaza_lcl_htGridMapping;
        }

        /// <summary>
        /// Applies the per-column XML settings to a grid whose DataTable is already bound. Columns
        /// are addressed by alias, because the rewritten select returns aliases as column names.
        /// Any failure shows a message box and skips the remaining columns.
        /// </summary>
        public void m_GridSettingAfter(Form callaza_a_sboForm, string callaza_a_sGrid, DataRow[] callaza_a_drcGridParam)
        {
            try
            {
                // An unknown item id or an item that is not a Grid throws here and is caught
                // below.
                Grid callaza_lcl_grdGrid = (Grid)callaza_a_sboForm.Items.Item(callaza_a_sGrid).Specific;

                // A null array also throws on Length and ends up in the catch.
                if (callaza_a_drcGridParam.Length > 0)
                {
                    //Aplicar parámetros a columnas
                    string callaza_lcl_sColumnUid;
                    string callaza_lcl_sColumnAlias;
                    string callaza_lcl_sColumnType;
                    string callaza_lcl_sColumnWidth;
                    string callaza_lcl_sColumnEditable;
                    string callaza_lcl_sColumnVisible;
                    string callaza_lcl_sColumnSortable;
                    string callaza_lcl_sColumnRightJustified;
                    string callaza_lcl_sColumnAffectsFormMode;
                    string callaza_lcl_sColumnForeColor;

                    foreach (DataRow callaza_lcl_rwcGridParamItem in callaza_a_drcGridParam)
                    {
                        callaza_lcl_sColumnUid = callaza_lcl_rwcGridParamItem["uid"].ToString();
                        callaza_lcl_sColumnAlias = callaza_lcl_rwcGridParamItem["alias"].ToString();
                        callaza_lcl_sColumnType = callaza_lcl_rwcGridParamItem["columntype"].ToString();
                        callaza_lcl_sColumnWidth = callaza_lcl_rwcGridParamItem["width"].ToString();
                        callaza_lcl_sColumnEditable = callaza_lcl_rwcGridParamItem["editable"].ToString();
                        callaza_lcl_sColumnVisible = callaza_lcl_rwcGridParamItem["visible"].ToString();
                        callaza_lcl_sColumnSortable = callaza_lcl_rwcGridParamItem["sortable"].ToString();
                        callaza_lcl_sColumnRightJustified = callaza_lcl_rwcGridParamItem["rightjustified"].ToString();
                        callaza_lcl_sColumnAffectsFormMode = callaza_lcl_rwcGridParamItem["affectsformmode"].ToString();
                        callaza_lcl_sColumnForeColor = callaza_lcl_rwcGridParamItem["forecolor"].ToString();

                        // Any type value other than the three listed, including an empty one,
                        // makes the column an edit text.
                        switch (callaza_lcl_sColumnType)
                        {
                            case "gct_CheckBox":
                                callaza_lcl_grdGrid.Columns.Item(callaza_lcl_sColumnAlias).Type = BoGridColumnType.gct_CheckBox;
                                break;
                            case "gct_ComboBox":
                                callaza_lcl_grdGrid.Columns.Item(callaza_lcl_sColumnAlias).Type = BoGridColumnType.gct_ComboBox;
                                break;
                            case "gct_Picture":
                                callaza_lcl_grdGrid.Columns.Item(callaza_lcl_sColumnAlias).Type = BoGridColumnType.gct_Picture;
                                break;
                            default:
                                callaza_lcl_grdGrid.Columns.Item(callaza_lcl_sColumnAlias).Type = BoGridColumnType.gct_EditText;
                                break;
                        }

                        // An empty width leaves the grid's own width. Otherwise the text is parsed
                        // with CALLAZA_m_ParseInt.
                        if (callaza_lcl_sColumnWidth != "")
                        {
                            callaza_lcl_grdGrid.Columns.Item(callaza_lcl_sColumnAlias).Width = CALLAZA_m_ParseInt(callaza_lcl_sColumnWidth);
                        }

                        // Only the exact text "1" turns a flag on. "true", "Y" or an empty value
                        // all give false.
                        callaza_lcl_grdGrid.Columns.Item(callaza_lcl_sColumnAlias).Editable = callaza_lcl_sColumnEditable == "1" ? true : false;
                        callaza_lcl_grdGrid.Columns.Item(callaza_lcl_sColumnAlias).Visible = callaza_lcl_sColumnVisible == "1" ? true : false;
                        // This check comes after the Visible assignment so that it overrides the
                        // XML value. When the global value is "A", the S_CALLAZA_IDOP column is
                        // always hidden.
                        if (callaza_lcl_sColumnUid == "S_CALLAZA_IDOP" && CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A")
                        {
                            callaza_lcl_grdGrid.Columns.Item(callaza_lcl_sColumnAlias).Visible = false;
                        }
                        callaza_lcl_grdGrid.Columns.Item(callaza_lcl_sColumnAlias).TitleObject.Sortable = callaza_lcl_sColumnSortable == "1" ? true : false;
                        callaza_lcl_grdGrid.Columns.Item(callaza_lcl_sColumnAlias).RightJustified = callaza_lcl_sColumnRightJustified == "1" ? true : false;
                        callaza_lcl_grdGrid.Columns.Item(callaza_lcl_sColumnAlias).AffectsFormMode = callaza_lcl_sColumnAffectsFormMode == "1" ? true : false;

                        // An empty colour keeps the default. Otherwise the parsed integer is
                        // assigned as the fore colour.
                        if (callaza_lcl_sColumnForeColor != "")
                        {
                            callaza_lcl_grdGrid.Columns.Item(callaza_lcl_sColumnAlias).ForeColor = CALLAZA_m_ParseInt(callaza_lcl_sColumnForeColor);
                        }
                    }
                }
            }
            catch
            {
                // An alias missing from the grid's columns, or a settings column missing from the
                // XML table, ends here.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingAfter_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
        }

        /// <summary>
        /// Rebuilds the grid from callaza_i_sSelectPolozky for the given value and view index. It
        /// refills the caller's SAP DataTable, replaces a_dtDataTable with a freshly typed copy,
        /// and returns the mapping and column settings through the ref parameters.
        /// </summary>
        public void m_RefreshGrid(Form a_sboForm, string a_sOHLA, string a_sGrid, int a_iIndex, ref SAPbouiCOM.DataTable a_sboDataTable, ref System.Data.DataTable a_dtDataTable, ref Hashtable a_htGridMapping, ref DataRow[] a_drcGridParam)
        {
            // Freeze is called before the try so that the finally block always balances it,
            // including when the refresh throws.
            a_sboForm.Freeze(true);

            try
            {
                SAPbouiCOM.Item a_sboItem = a_sboForm.Items.Item(a_sGrid);
                Grid a_sboGrid = (Grid)a_sboItem.Specific;
                // The item stays hidden while the query and settings run, and it is shown again
                // only on success.
                a_sboItem.Visible = false;

                // Single quotes in a_sOHLA are doubled before insertion, so a value like O'HLA
                // becomes O''HLA inside an SQL string literal.
                string a_sSelect = callaza_i_sSelectPolozky.Replace("callaza_parameter1", a_sOHLA.Replace("'", "''"));
                a_sSelect = a_sSelect.Replace("callaza_parameter2", CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                // The culture is set before the select is rewritten and before the parse helpers
                // convert query values.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // The settings file path is the forms directory, the form's TypeEx and the
                // data-source extension joined with no separator.
                a_htGridMapping = m_GridSettingBefore(CALLAZA_p_AddOn.CALLAZA_p_FormsDirectoryPath + a_sboForm.TypeEx + CALLAZA_p_AddOn.CALLAZA_p_FormDataSourceExtension, a_sboForm, a_sGrid, a_iIndex, ref a_sSelect, ref a_drcGridParam);
                // With an empty mapping, the query is skipped and the grid keeps its previous
                // data, but it is still resized and shown.
                if (a_htGridMapping.Count > 0)
                {
                    // The query must use the rewritten select, whose aliases match the column
                    // names that m_GridSettingAfter looks up.
                    a_sboDataTable.ExecuteQuery(a_sSelect);
                    a_sboGrid.DataTable = a_sboDataTable;
                    // Column settings can only be applied after binding, because the grid's
                    // columns come from the bound DataTable.
                    m_GridSettingAfter(a_sboForm, a_sGrid, a_drcGridParam);
                    // A new table replaces the caller's reference. Its schema mirrors the query
                    // result's columns and their order.
                    a_dtDataTable = new System.Data.DataTable();
                    SAPbouiCOM.DataColumn callaza_lcl_clColumn;
                    for (int i_Column = 0; i_Column < a_sboDataTable.Columns.Count; i_Column++)
                    {
                        callaza_lcl_clColumn = a_sboDataTable.Columns.Item(i_Column);
                        // Integer maps to Int32, Float to Decimal and Date to DateTime. Every
                        // other field type is stored as string.
                        switch (callaza_lcl_clColumn.Type)
                        {
                            case SAPbouiCOM.BoFieldsType.ft_Integer:
                                a_dtDataTable.Columns.Add(callaza_lcl_clColumn.Name, typeof(Int32));
                                break;
                            case SAPbouiCOM.BoFieldsType.ft_Float:
                                a_dtDataTable.Columns.Add(callaza_lcl_clColumn.Name, typeof(Decimal));
                                break;
                            case SAPbouiCOM.BoFieldsType.ft_Date:
                                a_dtDataTable.Columns.Add(callaza_lcl_clColumn.Name, typeof(DateTime));
                                break;
                            default:
                                a_dtDataTable.Columns.Add(callaza_lcl_clColumn.Name, typeof(string));
                                break;
                        }
                    }
                    System.Data.DataRow callaza_lcl_rwNewRow;
                    // Values are read as text and converted with the parse helpers according to
                    // each target column's CLR type.
                    for (int i_Row = 0; i_Row < a_sboDataTable.Rows.Count; i_Row++)
                    {
                        callaza_lcl_rwNewRow = a_dtDataTable.NewRow();
                        foreach (System.Data.DataColumn callaza_lcl_dcCurrentColumn in a_dtDataTable.Columns)
                        {
                            switch (callaza_lcl_dcCurrentColumn.DataType.FullName)
                            {
                                case "System.Int32":
                                    callaza_lcl_rwNewRow[callaza_lcl_dcCurrentColumn.ColumnName] = CALLAZA_m_ParseInt(a_sboDataTable.GetValue(callaza_lcl_dcCurrentColumn.ColumnName, i_Row).ToString());
                                    break;
                                case "System.Decimal":
                                    callaza_lcl_rwNewRow[callaza_lcl_dcCurrentColumn.ColumnName] = CALLAZA_m_ParseDecimal(a_sboDataTable.GetValue(callaza_lcl_dcCurrentColumn.ColumnName, i_Row).ToString());
                                    break;
                                case "System.DateTime":
                                    callaza_lcl_rwNewRow[callaza_lcl_dcCurrentColumn.ColumnName] = CALLAZA_m_ParseDateTime(a_sboDataTable.GetValue(callaza_lcl_dcCurrentColumn.ColumnName, i_Row).ToString());
                                    break;
                                default:
                                    callaza_lcl_rwNewRow[callaza_lcl_dcCurrentColumn.ColumnName] = a_sboDataTable.GetValue(callaza_lcl_dcCurrentColumn.ColumnName, i_Row).ToString();
                                    break;
                            }
                        }
                        a_dtDataTable.Rows.Add(callaza_lcl_rwNewRow);
                    }
                    // Column 0 in both tables is overwritten with the row position. For three
                    // rows, both tables get 0, 1 and 2, so a grid row index can be used directly
                    // as a DataTable row index.
                    for (int i_Row = 0; i_Row < a_sboDataTable.Rows.Count; i_Row++)
                    {
                        a_sboDataTable.SetValue(0, i_Row, i_Row);
                        a_dtDataTable.Rows[i_Row][0] = i_Row;
                    }
                }
                // This also runs when the mapping is empty.
                a_sboGrid.AutoResizeColumns();
                a_sboItem.Visible = true;
            }
            catch (Exception ex)
            {
                // The exception is rethrown after the finally block unfreezes the form. The item
                // is left hidden.
                throw ex;
            }
            finally
            {
                // Unfreezing always happens, so a failed refresh does not leave the form frozen.
                a_sboForm.Freeze(false);
            }
        }
        #endregion
        /// <summary>
        /// Refreshes the grid through the form's DataTable that has the same uid as the grid. It
        /// refills the caller's existing System.Data.DataTable without changing its columns, then
        /// classifies the S_CALLAZA_IDOP values into the three lists.
        /// </summary>
        public void m_RefreshGrid(Form a_sboForm, string a_sOHLA, string a_sGrid, int a_iIndex, System.Data.DataTable a_dtDataTable, DataRow[] a_drcGridParam, ref ArrayList a_alPlatneICDPH, ref ArrayList a_alNEPlatneICDPH, ref ArrayList a_alNEOvereneICDPH)
        {
            a_sboForm.Freeze(true);
            try
            {
                Item grdGrid = a_sboForm.Items.Item(a_sGrid);
                Grid gridGrid = ((Grid)grdGrid.Specific);
                // The form data source must have the same unique id as the grid item, otherwise
                // Item throws and the exception is rethrown.
                SAPbouiCOM.DataTable dtaData = a_sboForm.DataSources.DataTables.Item(a_sGrid);
                grdGrid.Visible = false;

                // Here a_sOHLA is inserted without doubling its single quotes.
                string _SQLString = callaza_i_sSelectPolozky.Replace("callaza_parameter1", a_sOHLA);
                _SQLString = _SQLString.Replace("callaza_parameter2", CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // a_drcGridParam is a value parameter, so the column rows that come back by ref
                // update only this local copy, never the caller's array.
                System.Collections.Hashtable _cltGridMapping = m_GridSettingBefore(string.Concat(CALLAZA_p_AddOn.CALLAZA_p_FormsDirectoryPath, a_sboForm.TypeEx, CALLAZA_p_AddOn.CALLAZA_p_FormDataSourceExtension),
                                                                                   a_sboForm,
                                                                                   a_sGrid,
                                                                                   a_iIndex,
                                                                                   ref _SQLString,
                                                                                   ref a_drcGridParam);

                if (_cltGridMapping.Count > 0)
                {
                    // Querying into dtaData fills the form's DataTable that the grid is then bound
                    // to.
                    dtaData.ExecuteQuery(_SQLString);
                    gridGrid.DataTable = dtaData;
                    m_GridSettingAfter(a_sboForm, a_sGrid, a_drcGridParam);

                    // Clear removes rows but keeps the columns. Every column of a_dtDataTable must
                    // exist under the same name in the query result, or GetValue throws.
                    a_dtDataTable.Clear();

                    for (int _RowIter = 0; _RowIter < dtaData.Rows.Count; _RowIter++)
                    {
                        DataRow dtrTableRow = a_dtDataTable.NewRow();

                        // Rows are copied by the target table's column names, so columns that
                        // exist only in the query result are ignored.
                        foreach (System.Data.DataColumn dtrDataColumn in a_dtDataTable.Columns)
                        {
                            switch (dtrDataColumn.DataType.FullName)
                            {
                                case "System.Int32":
                                    dtrTableRow[dtrDataColumn.ColumnName] = CALLAZA_m_ParseInt(dtaData.GetValue(dtrDataColumn.ColumnName, _RowIter).ToString());
                                    break;
                                case "System.Decimal":
                                    dtrTableRow[dtrDataColumn.ColumnName] = CALLAZA_m_ParseDecimal(dtaData.GetValue(dtrDataColumn.ColumnName, _RowIter).ToString());
                                    break;
                                case "System.DateTime":
                                    dtrTableRow[dtrDataColumn.ColumnName] = CALLAZA_m_ParseDateTime(dtaData.GetValue(dtrDataColumn.ColumnName, _RowIter).ToString());
                                    break;
                                default:
                                    dtrTableRow[dtrDataColumn.ColumnName] = dtaData.GetValue(dtrDataColumn.ColumnName, _RowIter).ToString();
                                    break;
                            }
                        }

                        a_dtDataTable.Rows.Add(dtrTableRow);
                    }

                    // As in the other overload, column 0 of both tables is overwritten with the
                    // row position so the two stay aligned.
                    for (int _RowIter = 0; _RowIter < dtaData.Rows.Count; _RowIter++)
                    {
                        dtaData.SetValue(0, _RowIter, _RowIter);
                        a_dtDataTable.Rows[_RowIter][0] = _RowIter;
                    }
                }

                gridGrid.AutoResizeColumns();
                grdGrid.Visible = true;

                // The VAT check runs only after the grid is filled and numbered, and it runs even
                // when the mapping is empty. It reads the S_CALLAZA_IDOP column with the mapping
                // from this refresh.
                m_RefreshICDPH(a_sboForm, gridGrid.Item.UniqueID, ref _cltGridMapping, "S_CALLAZA_IDOP", ref a_alPlatneICDPH, ref a_alNEPlatneICDPH, ref a_alNEOvereneICDPH);

            }
            catch(Exception ex)
            {
                // The error is passed on to the caller after the form is unfrozen. The grid item
                // may remain hidden.
                throw ex;
            }
            finally
            { a_sboForm.Freeze(false); }
        }
    }
}
