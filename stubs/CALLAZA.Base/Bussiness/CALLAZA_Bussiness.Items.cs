// Stand-in for the base framework's business class (CALLAZA.Base.Bussiness.CALLAZA_Bussiness): the
// helpers over the UI stand-in's forms, items and matrices. Item values are the stored values
// (EditText.Value: dates "yyyyMMdd"), a combo box gives its selected value, a check box or option
// button a bool. Matrix rows are 1-based. A matrix record (GetMatrixRecord(s)) is a DataTable whose
// columns are the matrix columns (ColumnName = column UID, Caption = the column's bound user data
// source, "#" for unbound and row-number columns) with the cells' values as text.
using System;
using System.Collections;
using System.Data;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;
using DataRow = System.Data.DataRow;
using System.Globalization;
using CALLAZA.Base.DataProvider;
using SAPbouiCOM;

namespace CALLAZA.Base.Bussiness
{
    public partial class CALLAZA_Bussiness
    {
        #region Items

        private SAPbouiCOM.Form CALLAZA_m_Form(string callaza_a_sFormUID)
        {
            return CALLAZA_p_SboApplication.Forms.Item(callaza_a_sFormUID);
        }

        private static bool CALLAZA_m_IsTrue(string callaza_a_sValue)
        {
            string callaza_l_s = (callaza_a_sValue ?? "").Trim().ToUpperInvariant();
            return callaza_l_s == "Y" || callaza_l_s == "TRUE" || callaza_l_s == "1" || callaza_l_s == "ANO" || callaza_l_s == "YES";
        }

        /// <summary>
        /// Value of an item: the text of an edit box (dates "yyyyMMdd"), the selected value of a
        /// combo box, true/false for a check box, option button or folder, the caption of a static
        /// text or button.
        /// </summary>
        public object CALLAZA_m_GetItemValue(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID)
        {
            object callaza_l_spec = callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
            switch (callaza_l_spec)
            {
                case EditText e:
                    return e.Value;
                case ComboBox c:
                    return c.Selected != null ? c.Selected.Value : c.Value;
                case CheckBox ch:
                    return ch.Checked;
                case OptionBtn o:
                    return o.Selected;
                case Folder f:
                    return f.Selected;
                case StaticText st:
                    return st.Caption;
                case Button b:
                    return b.Caption;
                case LinkedButton lb:
                    return lb.LinkedObjectType;
                default:
                    return "";
            }
        }

        public object CALLAZA_m_GetItemValue(string callaza_a_sFormUID, string callaza_a_sItemUID)
        {
            return CALLAZA_m_GetItemValue(CALLAZA_m_Form(callaza_a_sFormUID), callaza_a_sItemUID);
        }

        /// <summary>
        /// Sets the value of an item: the text of an edit box, the selected value of a combo box
        /// ("" clears nothing when "" is no valid value), checked/selected from "Y"/"true"/"1" for a
        /// check box or option button, the caption of a static text or button.
        /// </summary>
        public void CALLAZA_m_SetItemValue(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, string callaza_a_sValue)
        {
            string callaza_l_sValue = callaza_a_sValue ?? "";
            object callaza_l_spec = callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
            switch (callaza_l_spec)
            {
                case EditText e:
                    e.Value = callaza_l_sValue;
                    break;
                case ComboBox c:
                    if (CALLAZA_m_HasValidValue(c.ValidValues, callaza_l_sValue))
                    {
                        c.Select(callaza_l_sValue, BoSearchKey.psk_ByValue);
                    }
                    else if (callaza_l_sValue != "")
                    {
                        throw new ArgumentException("CALLAZA_Bussiness: '" + callaza_l_sValue + "' is not a value of combo box " + callaza_a_sItemUID);
                    }
                    break;
                case CheckBox ch:
                    ch.Checked = callaza_l_sValue == ch.ValOn || CALLAZA_m_IsTrue(callaza_l_sValue);
                    break;
                case OptionBtn o:
                    o.Selected = callaza_l_sValue == o.ValOn || CALLAZA_m_IsTrue(callaza_l_sValue);
                    break;
                case StaticText st:
                    st.Caption = callaza_l_sValue;
                    break;
                case Button b:
                    b.Caption = callaza_l_sValue;
                    break;
                case LinkedButton lb:
                    lb.LinkedObjectType = callaza_l_sValue;
                    break;
                default:
                    throw new ArgumentException("CALLAZA_Bussiness: item " + callaza_a_sItemUID + " takes no value");
            }
        }

        /// <summary>
        /// Sets the value of an item of the form with this unique id (a pick list or a detail form
        /// writing into the form that opened it). As in the client, a value set so into an edit box
        /// changes the form: when the value differs, a form in OK mode goes to update mode (an item
        /// that affects the form mode) and et_VALIDATE is raised for the item (before and after,
        /// ItemChanged), which marks it changed for the form's next record update.
        /// </summary>
        public void CALLAZA_m_SetItemValue(string callaza_a_sFormUID, string callaza_a_sItemUID, string callaza_a_sValue)
        {
            SAPbouiCOM.Form callaza_l_sboForm = CALLAZA_m_Form(callaza_a_sFormUID);
            SAPbouiCOM.Item callaza_l_sboItem = callaza_l_sboForm.Items.Item(callaza_a_sItemUID);
            EditText callaza_l_sboEdit = callaza_l_sboItem.Specific as EditText;
            string callaza_l_sOld = callaza_l_sboEdit == null ? null : callaza_l_sboEdit.Value;
            // an edit box's et_VALIDATE is raised below, after the form's mode has changed
            bool callaza_l_bSilent = callaza_l_sboForm.SilentValues;
            callaza_l_sboForm.SilentValues = callaza_l_bSilent || callaza_l_sboEdit != null;
            try
            {
                CALLAZA_m_SetItemValue(callaza_l_sboForm, callaza_a_sItemUID, callaza_a_sValue);
            }
            finally
            {
                callaza_l_sboForm.SilentValues = callaza_l_bSilent;
            }
            if (callaza_l_sboEdit == null || callaza_l_sboEdit.Value == callaza_l_sOld || !callaza_l_sboForm.IsOpen)
            {
                return;
            }
            if (callaza_l_sboItem.AffectsFormMode && callaza_l_sboForm.Mode == BoFormMode.fm_OK_MODE)
            {
                callaza_l_sboForm.Mode = BoFormMode.fm_UPDATE_MODE;
            }
            foreach (bool callaza_l_bBefore in new bool[] { true, false })
            {
                CALLAZA_p_SboApplication.RaiseItemEvent(new ItemEvent
                {
                    FormUID = callaza_l_sboForm.UniqueID,
                    FormTypeEx = callaza_l_sboForm.TypeEx,
                    FormType = callaza_l_sboForm.Type,
                    FormTypeCount = callaza_l_sboForm.TypeCount,
                    ItemUID = callaza_a_sItemUID,
                    EventType = BoEventTypes.et_VALIDATE,
                    BeforeAction = callaza_l_bBefore,
                    ItemChanged = true,
                    FormMode = (int)callaza_l_sboForm.Mode,
                });
            }
        }

        /// <summary>
        /// Checks/unchecks a check box or option button; other items get "Y" or "N".
        /// </summary>
        public void CALLAZA_m_SetItemValue(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, bool callaza_a_bValue)
        {
            object callaza_l_spec = callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
            switch (callaza_l_spec)
            {
                case CheckBox ch:
                    ch.Checked = callaza_a_bValue;
                    break;
                case OptionBtn o:
                    o.Selected = callaza_a_bValue;
                    break;
                default:
                    CALLAZA_m_SetItemValue(callaza_a_sboForm, callaza_a_sItemUID, callaza_a_bValue ? "Y" : "N");
                    break;
            }
        }

        public void CALLAZA_m_SetItemValue(string callaza_a_sFormUID, string callaza_a_sItemUID, bool callaza_a_bValue)
        {
            CALLAZA_m_SetItemValue(CALLAZA_m_Form(callaza_a_sFormUID), callaza_a_sItemUID, callaza_a_bValue);
        }

        /// <summary>
        /// Sets an item from any value: a bool as above, a date as "yyyyMMdd", a number in
        /// invariant form, anything else as its text.
        /// </summary>
        public void CALLAZA_m_SetItemValue(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, object callaza_a_oValue)
        {
            if (callaza_a_oValue is bool)
            {
                CALLAZA_m_SetItemValue(callaza_a_sboForm, callaza_a_sItemUID, (bool)callaza_a_oValue);
                return;
            }
            CALLAZA_m_SetItemValue(callaza_a_sboForm, callaza_a_sItemUID, CALLAZA_DbCommand.CALLAZA_m_ValueToString(callaza_a_oValue));
        }

        public void CALLAZA_m_SetItemValue(string callaza_a_sFormUID, string callaza_a_sItemUID, object callaza_a_oValue)
        {
            if (callaza_a_oValue is bool)
            {
                CALLAZA_m_SetItemValue(callaza_a_sFormUID, callaza_a_sItemUID, (bool)callaza_a_oValue);
                return;
            }
            CALLAZA_m_SetItemValue(callaza_a_sFormUID, callaza_a_sItemUID, CALLAZA_DbCommand.CALLAZA_m_ValueToString(callaza_a_oValue));
        }

        public void CALLAZA_m_DisableItem(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID)
        {
            callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Enabled = false;
        }

        /// <summary>
        /// Enables the item; with callaza_a_bClicked it is also clicked (callers pass false to
        /// enable only).
        /// </summary>
        public void CALLAZA_m_EnableItem(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, bool callaza_a_bClicked)
        {
            SAPbouiCOM.Item callaza_l_sboItem = callaza_a_sboForm.Items.Item(callaza_a_sItemUID);
            callaza_l_sboItem.Enabled = true;
            if (callaza_a_bClicked)
            {
                callaza_l_sboItem.Click();
            }
        }

        public void CALLAZA_m_VisibleItem(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID)
        {
            callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Visible = true;
        }

        public void CALLAZA_m_UnVisibleItem(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID)
        {
            callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Visible = false;
        }

        private static bool CALLAZA_m_HasValidValue(ValidValues callaza_a_vv, string callaza_a_sValue)
        {
            for (int i = 0; i < callaza_a_vv.Count; i++)
            {
                if (callaza_a_vv.Item(i).Value == callaza_a_sValue) return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a value (with its description) to a combo box unless it is there already.
        /// </summary>
        public void CALLAZA_m_PridajHodnotuCB(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, string callaza_a_sValue, string callaza_a_sDescription)
        {
            ComboBox callaza_l_cb = (ComboBox)callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
            if (!CALLAZA_m_HasValidValue(callaza_l_cb.ValidValues, callaza_a_sValue ?? ""))
            {
                callaza_l_cb.ValidValues.Add(callaza_a_sValue ?? "", callaza_a_sDescription ?? "");
            }
        }

        /// <summary>
        /// Points a linked button at a kind of business object.
        /// </summary>
        public void CALLAZA_m_LinkToBObject(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, BoLinkedObject callaza_a_LinkedObject)
        {
            LinkedButton callaza_l_lb = (LinkedButton)callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
            callaza_l_lb.LinkedObject = callaza_a_LinkedObject;
        }

        /// <summary>
        /// Points a linked button at a kind of business object given also by its object type
        /// code ("13" ...), which is used when it is given.
        /// </summary>
        public void CALLAZA_m_LinkToBObject(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, BoLinkedObject callaza_a_LinkedObject, string callaza_a_sObjectType)
        {
            LinkedButton callaza_l_lb = (LinkedButton)callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
            callaza_l_lb.LinkedObject = callaza_a_LinkedObject;
            if (!string.IsNullOrEmpty(callaza_a_sObjectType))
            {
                callaza_l_lb.LinkedObjectType = callaza_a_sObjectType;
            }
        }

        #endregion

        #region Matrix

        private static SAPbouiCOM.Matrix CALLAZA_m_Matrix(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID)
        {
            return (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrixUID).Specific;
        }

        /// <summary>
        /// Text of a cell: an edit cell's value (dates "yyyyMMdd"), a combo cell's value, "Y"/"N"
        /// for a check cell.
        /// </summary>
        private static string CALLAZA_m_CellText(object callaza_a_oSpecific)
        {
            switch (callaza_a_oSpecific)
            {
                case EditText e:
                    return e.Value;
                case ComboBox c:
                    return c.Selected != null ? c.Selected.Value : c.Value;
                case CheckBox ch:
                    return ch.Checked ? "Y" : "N";
                case OptionBtn o:
                    return o.Selected ? "Y" : "N";
                case StaticText st:
                    return st.Caption;
                case LinkedButton lb:
                    return lb.LinkedObjectType;
                default:
                    return callaza_a_oSpecific == null ? "" : callaza_a_oSpecific.ToString();
            }
        }

        private static void CALLAZA_m_SetCellText(object callaza_a_oSpecific, string callaza_a_sValue, bool callaza_a_bAsTyped)
        {
            string callaza_l_sValue = callaza_a_sValue ?? "";
            switch (callaza_a_oSpecific)
            {
                case EditText e:
                    if (callaza_a_bAsTyped) e.String = callaza_l_sValue; else e.Value = callaza_l_sValue;
                    break;
                case ComboBox c:
                    if (CALLAZA_m_HasValidValue(c.ValidValues, callaza_l_sValue))
                    {
                        c.Select(callaza_l_sValue, BoSearchKey.psk_ByValue);
                    }
                    else if (callaza_l_sValue != "")
                    {
                        throw new ArgumentException("CALLAZA_Bussiness: '" + callaza_l_sValue + "' is not a value of the combo cell");
                    }
                    break;
                case CheckBox ch:
                    ch.Checked = callaza_l_sValue == ch.ValOn || CALLAZA_m_IsTrue(callaza_l_sValue);
                    break;
                case OptionBtn o:
                    o.Selected = callaza_l_sValue == o.ValOn || CALLAZA_m_IsTrue(callaza_l_sValue);
                    break;
                default:
                    throw new ArgumentException("CALLAZA_Bussiness: the cell takes no value");
            }
        }

        public string CALLAZA_m_GetMatrixCellValue(SAPbouiCOM.Matrix callaza_a_sboMatrix, string callaza_a_sColumnUID, int callaza_a_iRow)
        {
            return CALLAZA_m_CellText(callaza_a_sboMatrix.Columns.Item(callaza_a_sColumnUID).Cells.Item(callaza_a_iRow).Specific);
        }

        public string CALLAZA_m_GetMatrixCellValue(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID, string callaza_a_sColumnUID, int callaza_a_iRow)
        {
            return CALLAZA_m_GetMatrixCellValue(CALLAZA_m_Matrix(callaza_a_sboForm, callaza_a_sMatrixUID), callaza_a_sColumnUID, callaza_a_iRow);
        }

        /// <summary>
        /// Sets a cell as the user types it (an edit cell through its String).
        /// </summary>
        public void CALLAZA_m_SetMatrixCellValue(SAPbouiCOM.Matrix callaza_a_sboMatrix, string callaza_a_sColumnUID, int callaza_a_iRow, string callaza_a_sValue)
        {
            CALLAZA_m_SetCellText(callaza_a_sboMatrix.Columns.Item(callaza_a_sColumnUID).Cells.Item(callaza_a_iRow).Specific, callaza_a_sValue, true);
        }

        public void CALLAZA_m_SetMatrixCellValue(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID, string callaza_a_sColumnUID, int callaza_a_iRow, string callaza_a_sValue)
        {
            CALLAZA_m_SetMatrixCellValue(CALLAZA_m_Matrix(callaza_a_sboForm, callaza_a_sMatrixUID), callaza_a_sColumnUID, callaza_a_iRow, callaza_a_sValue);
        }

        /// <summary>
        /// Sets the stored value of a cell (an edit cell through its Value).
        /// </summary>
        public void CALLAZA_m_SetMatrixCellValueWV(SAPbouiCOM.Matrix callaza_a_sboMatrix, string callaza_a_sColumnUID, int callaza_a_iRow, string callaza_a_sValue)
        {
            CALLAZA_m_SetCellText(callaza_a_sboMatrix.Columns.Item(callaza_a_sColumnUID).Cells.Item(callaza_a_iRow).Specific, callaza_a_sValue, false);
        }

        public void CALLAZA_m_SetMatrixCellValueWV(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID, string callaza_a_sColumnUID, int callaza_a_iRow, string callaza_a_sValue)
        {
            CALLAZA_m_SetMatrixCellValueWV(CALLAZA_m_Matrix(callaza_a_sboForm, callaza_a_sMatrixUID), callaza_a_sColumnUID, callaza_a_iRow, callaza_a_sValue);
        }

        public void CALLAZA_m_SetMatrixClear(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID)
        {
            CALLAZA_m_Matrix(callaza_a_sboForm, callaza_a_sMatrixUID).Clear();
        }

        public void CALLAZA_m_MatrixSelectionModeAuto(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID)
        {
            CALLAZA_m_Matrix(callaza_a_sboForm, callaza_a_sMatrixUID).SelectionMode = BoMatrixSelect.ms_Auto;
        }

        /// <summary>
        /// Fills the matrix with the rows of the query: every column bound to a user data source
        /// gets the query column named like that data source ("" when the query has none); a
        /// column titled "#" gets the row number.
        /// </summary>
        public void CALLAZA_m_SetMatrixFromDataSupply(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID, string callaza_a_sSql)
        {
            DataTable callaza_l_dt = CALLAZA_m_GetDataTable(callaza_a_sSql);
            try
            {
                SAPbouiCOM.Matrix callaza_l_mtx = CALLAZA_m_Matrix(callaza_a_sboForm, callaza_a_sMatrixUID);
                UserDataSources callaza_l_uds = callaza_a_sboForm.DataSources.UserDataSources;
                ArrayList callaza_l_alColumns = new ArrayList();
                foreach (Column callaza_l_col in callaza_l_mtx.Columns)
                {
                    if (callaza_l_col.DataBind.DataBound && callaza_l_col.DataBind.TableName == "")
                    {
                        callaza_l_alColumns.Add(callaza_l_col);
                    }
                }

                callaza_l_mtx.Clear();
                if (callaza_l_dt.Rows.Count > 0)
                {
                    callaza_l_mtx.AddRow(callaza_l_dt.Rows.Count, -1);
                }
                for (int r = 0; r < callaza_l_dt.Rows.Count; r++)
                {
                    callaza_l_mtx.GetLineData(r + 1);
                    foreach (Column callaza_l_col in callaza_l_alColumns)
                    {
                        string callaza_l_sAlias = callaza_l_col.DataBind.Alias;
                        UserDataSource callaza_l_ds = callaza_l_uds.Item(callaza_l_sAlias);
                        if (callaza_l_col.Title == "#")
                        {
                            callaza_l_ds.ValueEx = (r + 1).ToString(CultureInfo.InvariantCulture);
                        }
                        else if (callaza_l_dt.Columns.Contains(callaza_l_sAlias))
                        {
                            callaza_l_ds.ValueEx = CALLAZA_DbCommand.CALLAZA_m_ValueToString(callaza_l_dt.Rows[r][callaza_l_sAlias]);
                        }
                        else
                        {
                            callaza_l_ds.ValueEx = "";
                        }
                    }
                    callaza_l_mtx.SetLineData(r + 1);
                }
            }
            finally
            {
                callaza_l_dt.Dispose();
            }
        }

        /// <summary>
        /// Table of the given rows of a matrix (all rows for null), in the order given.
        /// </summary>
        public DataTable CALLAZA_m_GetMatrixRecords(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID, ArrayList callaza_a_alRows)
        {
            SAPbouiCOM.Matrix callaza_l_mtx = CALLAZA_m_Matrix(callaza_a_sboForm, callaza_a_sMatrixUID);
            DataTable callaza_l_dt = new DataTable(callaza_a_sMatrixUID);
            callaza_l_dt.Locale = CultureInfo.InvariantCulture;
            ArrayList callaza_l_alColumns = new ArrayList();
            foreach (Column callaza_l_col in callaza_l_mtx.Columns)
            {
                DataColumn callaza_l_dc = callaza_l_dt.Columns.Add(callaza_l_col.UniqueID, typeof(string));
                callaza_l_dc.Caption = (callaza_l_col.Title == "#" || !callaza_l_col.DataBind.DataBound)
                    ? "#"
                    : callaza_l_col.DataBind.Alias;
                callaza_l_alColumns.Add(callaza_l_col);
            }

            ArrayList callaza_l_alRows = new ArrayList();
            if (callaza_a_alRows == null)
            {
                for (int r = 1; r <= callaza_l_mtx.RowCount; r++) callaza_l_alRows.Add(r);
            }
            else
            {
                callaza_l_alRows.AddRange(callaza_a_alRows);
            }

            foreach (object callaza_l_oRow in callaza_l_alRows)
            {
                int callaza_l_iRow = Convert.ToInt32(callaza_l_oRow, CultureInfo.InvariantCulture);
                if (callaza_l_iRow < 1 || callaza_l_iRow > callaza_l_mtx.RowCount) continue;
                DataRow callaza_l_dr = callaza_l_dt.NewRow();
                for (int c = 0; c < callaza_l_alColumns.Count; c++)
                {
                    Column callaza_l_col = (Column)callaza_l_alColumns[c];
                    callaza_l_dr[c] = CALLAZA_m_CellText(callaza_l_col.Cells.Item(callaza_l_iRow).Specific);
                }
                callaza_l_dt.Rows.Add(callaza_l_dr);
            }
            callaza_l_dt.AcceptChanges();
            return callaza_l_dt;
        }

        /// <summary>
        /// Table with the one row of a matrix.
        /// </summary>
        public DataTable CALLAZA_m_GetMatrixRecord(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID, int callaza_a_iRow)
        {
            ArrayList callaza_l_al = new ArrayList();
            callaza_l_al.Add(callaza_a_iRow);
            return CALLAZA_m_GetMatrixRecords(callaza_a_sboForm, callaza_a_sMatrixUID, callaza_l_al);
        }

        /// <summary>
        /// Numbers (int, 1-based, ascending) of the selected rows.
        /// </summary>
        public ArrayList CALLAZA_m_GetMatrixSelectedRows(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID)
        {
            SAPbouiCOM.Matrix callaza_l_mtx = CALLAZA_m_Matrix(callaza_a_sboForm, callaza_a_sMatrixUID);
            ArrayList callaza_l_al = new ArrayList();
            int callaza_l_iRow = callaza_l_mtx.GetNextSelectedRow(0, BoOrderType.ot_RowOrder);
            while (callaza_l_iRow > 0 && !callaza_l_al.Contains(callaza_l_iRow))
            {
                callaza_l_al.Add(callaza_l_iRow);
                callaza_l_iRow = callaza_l_mtx.GetNextSelectedRow(callaza_l_iRow, BoOrderType.ot_RowOrder);
            }
            return callaza_l_al;
        }

        /// <summary>
        /// Selects every row of the matrix.
        /// </summary>
        public void CALLAZA_m_SelectMatrixRowsAll(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID)
        {
            SAPbouiCOM.Matrix callaza_l_mtx = CALLAZA_m_Matrix(callaza_a_sboForm, callaza_a_sMatrixUID);
            for (int r = 1; r <= callaza_l_mtx.RowCount; r++)
            {
                callaza_l_mtx.SelectRow(r, true, true);
            }
        }

        /// <summary>
        /// True when a row of the matrix on the form (by its unique id) is selected.
        /// </summary>
        public bool CALLAZA_m_JeVybratyRiadokMatice(string callaza_a_sFormUID, string callaza_a_sMatrixUID)
        {
            SAPbouiCOM.Matrix callaza_l_mtx = CALLAZA_m_Matrix(CALLAZA_m_Form(callaza_a_sFormUID), callaza_a_sMatrixUID);
            return callaza_l_mtx.GetNextSelectedRow(0, BoOrderType.ot_RowOrder) > 0;
        }

        #endregion
    }
}
