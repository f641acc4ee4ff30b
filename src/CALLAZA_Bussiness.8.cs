/*
 * Fills a form grid from a SQL template and copies its rows into a typed System.Data.DataTable. It
 * then checks the distinct VAT IDs of one record on a background STA thread and colours the grid's
 * ID cells by the result. The first m_RefreshGrid overload builds the System.Data.DataTable
 * columns from the query's column types; the second reuses those columns, reloads only the rows,
 * and then calls m_RefreshICDPH to reset colours left by an earlier check. m_OverenieICDPH passes
 * its arguments to m_ThreadOverenieICDPH through the shared _htOverenieICDPHparam table, and the
 * worker fills the caller's three ArrayLists in place, because the table holds references to them.
 * The _bThreadOverenieICDPH field marks a running check, and the worker stops early once it turns
 * false.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Diagnostics;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base;
using CALLAZA.Base.VatService;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.Form;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        /// <summary>
        /// Replaces callaza_parameter1 with a_sOHLA and callaza_parameter2 with the local currency,
        /// runs the select into a_sboDataTable, binds that to the grid and returns a new
        /// a_dtDataTable and the mapping through the ref parameters. a_dtDataTable is replaced only
        /// when m_GridSettingBefore returns a non-empty mapping; otherwise it and a_sboDataTable
        /// keep their previous contents.
        /// </summary>
        public void m_RefreshGrid(Form a_sboForm, String a_sOHLA, String a_sGrid, Int32 a_iIndex, ref SAPbouiCOM.DataTable a_sboDataTable, ref System.Data.DataTable a_dtDataTable, ref Hashtable a_htGridMapping, ref System.Data.DataRow[] a_drcGridParam)
        {
            // Freezing stops the form from repainting while rows load; the finally block unfreezes
            // it even when a step throws.
            a_sboForm.Freeze(true);
            try
            {
                Item sboItem;
                SAPbouiCOM.Grid sboGrid;
                String sSelect;

                sboItem = a_sboForm.Items.Item(a_sGrid);
                sboGrid = (SAPbouiCOM.Grid)sboItem.Specific;
                // The grid is shown again only after a successful run; if any step throws, it
                // stays hidden.
                sboItem.Visible = false;

                // a_sOHLA goes into the SQL text as raw text, so the caller must pass it in the
                // form the template expects at that spot.
                sSelect = callaza_i_sSelectPolozky.Replace("callaza_parameter1", a_sOHLA);
                sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                // The US culture is set before the select is handed to m_GridSettingBefore and
                // before any value is parsed below.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // The definition file path joins the forms directory, the form's TypeEx and the
                // data source extension. m_GridSettingBefore may rewrite sSelect and
                // a_drcGridParam through ref, and an empty mapping skips both the query and the
                // copy.
                a_htGridMapping = m_GridSettingBefore(CALLAZA_p_AddOn.CALLAZA_p_FormsDirectoryPath + a_sboForm.TypeEx + CALLAZA_p_AddOn.CALLAZA_p_FormDataSourceExtension, a_sboForm, a_sGrid, a_iIndex, ref sSelect, ref a_drcGridParam);

                if (a_htGridMapping.Count > 0)
                {
                    a_sboDataTable.ExecuteQuery(sSelect);
                    sboGrid.DataTable = a_sboDataTable;

                    m_GridSettingAfter(a_sboForm, a_sGrid, a_drcGridParam);
                    a_dtDataTable = new System.Data.DataTable();

                    SAPbouiCOM.DataColumn sboColumn;
                    // Column types follow the SBO field type: ft_Integer becomes Int32, ft_Float
                    // becomes Decimal, ft_Date becomes DateTime, and every other type becomes
                    // String. Names stay the same, so the copy loop can look values up by name.
                    for (int i = 0; i < a_sboDataTable.Columns.Count; i++)
                    {
                        sboColumn = a_sboDataTable.Columns.Item(i);
                        switch (sboColumn.Type)
                        {
                            case BoFieldsType.ft_Integer: a_dtDataTable.Columns.Add(sboColumn.Name, typeof(Int32)); break;
                            case BoFieldsType.ft_Float: a_dtDataTable.Columns.Add(sboColumn.Name, typeof(System.Decimal)); break;
                            case BoFieldsType.ft_Date: a_dtDataTable.Columns.Add(sboColumn.Name, typeof(System.DateTime)); break;
                            default: a_dtDataTable.Columns.Add(sboColumn.Name, typeof(System.String)); break;
                        }
                    }

                    System.Data.DataRow drRow;
                    for (int i = 0; i < a_sboDataTable.Rows.Count; i++)
                    {
                        drRow = a_dtDataTable.NewRow();
                        foreach (System.Data.DataColumn dc in a_dtDataTable.Columns)
                        {
                            // Each value is read as text first, and the switch on the .NET type
                            // name chosen above picks the matching parse helper.
                            switch (dc.DataType.FullName)
                            {
                                case "System.Int32": drRow[dc.ColumnName] = CALLAZA_m_ParseInt(a_sboDataTable.GetValue(dc.ColumnName, i).ToString()); break;
                                case "System.Decimal": drRow[dc.ColumnName] = CALLAZA_m_ParseDecimal(a_sboDataTable.GetValue(dc.ColumnName, i).ToString()); break;
                                case "System.DateTime": drRow[dc.ColumnName] = CALLAZA_m_ParseDateTime(a_sboDataTable.GetValue(dc.ColumnName, i).ToString()); break;
                                default: drRow[dc.ColumnName] = a_sboDataTable.GetValue(dc.ColumnName, i).ToString(); break;
                            }
                        }
                        a_dtDataTable.Rows.Add(drRow);
                    }

                    // Column 0 of both tables is overwritten with the row position. With three
                    // rows each table gets 0, 1, 2, so a grid row number points straight at the
                    // same row of a_dtDataTable. Whatever the query put in column 0 is lost.
                    for (Int32 iRow = 0; iRow < a_sboDataTable.Rows.Count; iRow++)
                    {
                        a_sboDataTable.SetValue(0, iRow, iRow);
                        a_dtDataTable.Rows[iRow][0] = iRow;
                    }


                }
                // Also runs when the mapping was empty, so the grid is shown with whatever it held
                // before.
                sboGrid.AutoResizeColumns();
                sboItem.Visible = true;
            }
            catch (Exception e) { throw e; }
            finally
            {
                a_sboForm.Freeze(false);
            }
        }

        /// <summary>
        /// Reloads rows into the form's data table of the same ID as the grid and into
        /// a_dtDataTable, whose columns must already exist, for example from the first overload.
        /// Afterwards m_RefreshICDPH resets colours and empties the three lists if an earlier check
        /// left invalid or unverified IDs.
        /// </summary>
        public void m_RefreshGrid(Form a_sboForm, string a_sOHLA, String a_sGrid, Int32 a_iIndex, System.Data.DataTable a_dtDataTable, System.Data.DataRow[] a_drcGridParam, ref ArrayList a_alPlatneICDPH, ref ArrayList a_alNEPlatneICDPH, ref ArrayList a_alNEOvereneICDPH)
        {
            a_sboForm.Freeze(true);

            try
            {
                Item sboItem;
                SAPbouiCOM.Grid sboGrid;
                SAPbouiCOM.DataTable sboDataTable;
                String sSelect;

                sboItem = a_sboForm.Items.Item(a_sGrid);
                sboGrid = (SAPbouiCOM.Grid)sboItem.Specific;
                // The form must define a data table whose ID equals the grid's UID.
                sboDataTable = a_sboForm.DataSources.DataTables.Item(a_sGrid);
                sboItem.Visible = false;

                sSelect = callaza_i_sSelectPolozky.Replace("callaza_parameter1", a_sOHLA);
                sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                Hashtable htGridMapping = m_GridSettingBefore(CALLAZA_p_AddOn.CALLAZA_p_FormsDirectoryPath + a_sboForm.TypeEx + CALLAZA_p_AddOn.CALLAZA_p_FormDataSourceExtension, a_sboForm, a_sGrid, a_iIndex, ref sSelect, ref a_drcGridParam);

                if (htGridMapping.Count > 0)
                {
                    sboDataTable.ExecuteQuery(sSelect);
                    sboGrid.DataTable = sboDataTable;

                    m_GridSettingAfter(a_sboForm, a_sGrid, a_drcGridParam);

                    // Clear removes rows only. Only the columns already in a_dtDataTable are
                    // filled, each looked up by name in the query result.
                    a_dtDataTable.Clear();

                    System.Data.DataRow drRow;
                    for (Int32 iRow = 0; iRow < sboDataTable.Rows.Count; iRow++)
                    {
                        drRow = a_dtDataTable.NewRow();
                        foreach (System.Data.DataColumn dc in a_dtDataTable.Columns)
                        {
                            switch (dc.DataType.FullName)
                            {
                                case "System.Int32": drRow[dc.ColumnName] = CALLAZA_m_ParseInt(sboDataTable.GetValue(dc.ColumnName, iRow).ToString()); break;
                                case "System.Decimal": drRow[dc.ColumnName] = CALLAZA_m_ParseDecimal(sboDataTable.GetValue(dc.ColumnName, iRow).ToString()); break;
                                case "System.DateTime": drRow[dc.ColumnName] = CALLAZA_m_ParseDateTime(sboDataTable.GetValue(dc.ColumnName, iRow).ToString()); break;
                                default: drRow[dc.ColumnName] = sboDataTable.GetValue(dc.ColumnName, iRow).ToString(); break;
                            }
                        }
                        a_dtDataTable.Rows.Add(drRow);
                    }

                    for (Int32 iRow = 0; iRow < sboDataTable.Rows.Count; iRow++)
                    {
                        // Same numbering as the first overload: row i gets value i in column 0 of
                        // both tables.
                        sboDataTable.SetValue(0, iRow, iRow);
                        a_dtDataTable.Rows[iRow][0] = iRow;
                    }
                }
                sboGrid.AutoResizeColumns();
                sboItem.Visible = true;

                // The grid's UniqueID is a_sGrid here, and "S_CALLAZA_IDOP" is the key of the VAT
                // ID column in the mapping just built.
                m_RefreshICDPH(a_sboForm, sboGrid.Item.UniqueID, ref htGridMapping, "S_CALLAZA_IDOP", ref a_alPlatneICDPH, ref a_alNEPlatneICDPH, ref a_alNEOvereneICDPH);
            }
            catch (Exception e) { throw e; }
            finally
            {
                a_sboForm.Freeze(false);
            }
        }

        /// <summary>
        /// Returns true when at least one row of the named grid is selected, and false when none
        /// is.
        /// </summary>
        public Boolean m_IsSelectedGridLine(String a_sForm, String a_sGrid)
        {

            Boolean bAnswer = true;
            try
            {
                System.Int32 iRowCount = ((SAPbouiCOM.Grid)CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(a_sForm).Items.Item(a_sGrid).Specific).Rows.SelectedRows.Count;
                if (iRowCount == 0)
                {
                    bAnswer = false;
                }
            }
            catch (Exception e) { throw e; }

            return bAnswer;
        }

        /// <summary>
        /// The check starts on a new thread and this method returns at once, so the caller's lists
        /// hold results only after the worker finishes. With a_bMsg false the check starts without
        /// asking the user.
        /// </summary>
        public void m_OverenieICDPH(CALLAZA_Form a_clsForm, Form a_sboForm, String a_sGridName, string a_sOHLA, ref Hashtable a_htGridMapping, string a_sColUid, ref ArrayList a_alPlatneICDPH, ref ArrayList a_alNEPlatneICDPH, ref ArrayList a_alNEOvereneICDPH, Boolean a_bMsg)
        {
            // The lists are emptied before the question, so they are empty even when the user
            // answers No.
            a_alPlatneICDPH.Clear(); a_alNEPlatneICDPH.Clear(); a_alNEOvereneICDPH.Clear();

            try
            {
                int iAnswer = 1;
                if (a_bMsg)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_03");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par5%", a_sboForm.Title);
                    // The message box returns 1 for the first button, Yes; iAnswer starts at 1 so
                    // that skipping the question counts as Yes.
                    iAnswer = base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo,"");
                }

                if (iAnswer == 1)
                {
                    // The worker reads all its inputs from this shared table, so the keys added
                    // here must match the ones read in m_ThreadOverenieICDPH.
                    _htOverenieICDPHparam.Clear();
                    _htOverenieICDPHparam.Add("clsFORM", a_clsForm);
                    _htOverenieICDPHparam.Add("sboFORM", a_sboForm);
                    _htOverenieICDPHparam.Add("sGRID", a_sGridName);
                    _htOverenieICDPHparam.Add("sCOLUMN", a_sColUid);
                    _htOverenieICDPHparam.Add("sOHLA", a_sOHLA);
                    _htOverenieICDPHparam.Add("htMAPPING", a_htGridMapping);
                    _htOverenieICDPHparam.Add("alPLATNE", a_alPlatneICDPH);
                    _htOverenieICDPHparam.Add("alNEPLATNE", a_alNEPlatneICDPH);
                    _htOverenieICDPHparam.Add("alNEOVERENE", a_alNEOvereneICDPH);

                    Thread thread = new Thread(new ThreadStart(m_ThreadOverenieICDPH));
                    // Apartment state has to be set before Start; it cannot be changed once the
                    // thread runs.
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                }
            }
            catch (Exception e) { throw e; }
        }

        /// <summary>
        /// Reads its inputs from _htOverenieICDPHparam, marks the form busy, and disables its
        /// buttons. It checks each distinct VAT ID with progress reporting, colours the grid cells
        /// and reports the outcome. In finally it restores the form when the run was not stopped.
        /// </summary>
        private void m_ThreadOverenieICDPH()
        {
            System.Data.DataTable dtDataTable = null;
            CALLAZA_Form clsForm = null; CALLAZA_FDHLU clsFDHLU = null; CALLAZA_FDHLCZ clsFDHLCZ = null;
            Form sboForm = null;
            ArrayList alDisabledItems = new ArrayList();

            try
            {
                clsForm = (CALLAZA_Form)_htOverenieICDPHparam["clsFORM"];
                // Any form not named CALLAZA_FDHLU is cast to CALLAZA_FDHLCZ, so only these two
                // form classes can start the check.
                if (clsForm.CALLAZA_p_FormName == "CALLAZA_FDHLU") { clsFDHLU = (CALLAZA_FDHLU)clsForm; clsFDHLU.p_ThreadOverenieICDPH = true; _bThreadOverenieICDPH = true; }
                else { clsFDHLCZ = (CALLAZA_FDHLCZ)clsForm; clsFDHLCZ.p_ThreadOverenieICDPH = true; _bThreadOverenieICDPH = true; }

                sboForm = (Form)_htOverenieICDPHparam["sboFORM"];
                string sGrid = _htOverenieICDPHparam["sGRID"].ToString();
                string sColum = _htOverenieICDPHparam["sCOLUMN"].ToString();
                string sOHLA = _htOverenieICDPHparam["sOHLA"].ToString();
                Hashtable htGridMapping = (Hashtable)_htOverenieICDPHparam["htMAPPING"];
                ArrayList alPlatnyICDPH = (ArrayList)_htOverenieICDPHparam["alPLATNE"];
                ArrayList alNEPlatnyICDPH = (ArrayList)_htOverenieICDPHparam["alNEPLATNE"];
                ArrayList alNEOvereneICDPH = (ArrayList)_htOverenieICDPHparam["alNEOVERENE"];

                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_04"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                // Only buttons that are enabled now are disabled and recorded, so finally
                // re-enables exactly those and leaves the others as they were.
                if (sboForm.Items.Item("CALLAZA_BKIP").Enabled) { alDisabledItems.Add("CALLAZA_BKIP"); sboForm.Items.Item("CALLAZA_BKIP").Enabled = false; }
                if (sboForm.Items.Item("CALLAZA_BTST").Enabled) { alDisabledItems.Add("CALLAZA_BTST"); sboForm.Items.Item("CALLAZA_BTST").Enabled = false; }
                if (sboForm.Items.Item("5").Enabled) { alDisabledItems.Add("5"); sboForm.Items.Item("5").Enabled = false; }
                if (sboForm.Items.Item("11").Enabled) { alDisabledItems.Add("11"); sboForm.Items.Item("11").Enabled = false; }
                if (sboForm.Items.Item("6").Enabled) { alDisabledItems.Add("6"); sboForm.Items.Item("6").Enabled = false; }
                if (sboForm.Items.Item("13").Enabled) { alDisabledItems.Add("13"); sboForm.Items.Item("13").Enabled = false; }
                if (sboForm.Items.Item("7").Enabled) { alDisabledItems.Add("7"); sboForm.Items.Item("7").Enabled = false; }


                // Returns the distinct, sorted, non-empty IDs of the lines whose U_CALLAZA_OHLA
                // equals sOHLA, so every value read below is a non-empty string.
                String sSQL = "SELECT DISTINCT U_CALLAZA_IDOP FROM \"@CALLAZA_IHLA1\" WHERE U_CALLAZA_OHLA=callaza_parameter(OHLA) AND ISNULL(U_CALLAZA_IDOP,'')!='' ORDER BY 1";
                sSQL = sSQL.Replace("callaza_parameter(OHLA)", sOHLA);

                dtDataTable = base.CALLAZA_m_GetDataTable(sSQL);
                // With no IDs, no progress bar is created and the lists stay empty, which leads to
                // message m_OverenieICDPH_06 below.
                if (dtDataTable != null && dtDataTable.Rows.Count > 0)
                {
                    _clsProgressBar = new CALLAZA_ProgressBar(sboForm, "CALLAZA_EPB");
                    m_InitItems(ref sboForm);
                    // lCounter counts handled IDs, so without a stop the progress pair runs from
                    // (n, 1) to (n, n).
                    long lContrScreen = dtDataTable.Rows.Count;
                    long lCounter = 0;

                    m_ProgressMessage(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_04"));
                    // The same handler is removed in finally, so each run adds and removes exactly
                    // one subscription.
                    this.callaza_Inserting += new callaza_InsertingEventHandler(m_OnOverenieICDPH);

                    CALLAZA_VatService clsVatService = new CALLAZA_VatService();
                    String sCntryCode, sVatNum;

                    ArrayList alAllICDPH = new ArrayList();
                    // The IDs are copied into a list first; the foreach below casts each one to
                    // String.
                    foreach (System.Data.DataRow dr in dtDataTable.Rows) { alAllICDPH.Add(dr["U_CALLAZA_IDOP"]); }

                    foreach (String sICDPH in alAllICDPH)
                    {
                        // _bThreadOverenieICDPH is the stop signal: once it is false, the loop
                        // breaks and the remaining IDs land in no list.
                        if (_bThreadOverenieICDPH)
                        {
                            // An ID of two characters or fewer has no number part, so it goes
                            // straight to the invalid list without a service call.
                            if (sICDPH.Length > 2)
                            {
                                // The first two characters are the country code and the rest is
                                // the number, so "SK1234567890" splits into "SK" and "1234567890".
                                sCntryCode = sICDPH.Substring(0, 2);
                                sVatNum = sICDPH.Substring(2);

                                // A non-empty ID from m_IsEmptyICDPH, or a positive answer from
                                // the VAT service, makes the ID valid. Otherwise the error text
                                // the service wrote back into callaza_i_sErrMsg decides the list.
                                // Text there means the service could not answer, so the ID goes to
                                // "unverified". No text means the service answered no, so the ID
                                // goes to "invalid".
                                if (m_IsEmptyICDPH(CALLAZA_p_AddOn.CALLAZA_p_CLCReq, sICDPH) || clsVatService.m_CheckVatService(sCntryCode, sVatNum, ref callaza_i_sErrMsg)) { alPlatnyICDPH.Add(sICDPH); }
                                else
                                {
                                    if (callaza_i_sErrMsg != "") { alNEOvereneICDPH.Add(sICDPH); }
                                    else { alNEPlatnyICDPH.Add(sICDPH); }
                                }
                            }
                            else { alNEPlatnyICDPH.Add(sICDPH); }

                            // The counter and progress event advance for every ID handled,
                            // whichever list it went to.
                            lCounter++;
                            CALLAZA_InsertingEventArgs callazaEventArgs = new CALLAZA_InsertingEventArgs(lContrScreen, lCounter);
                            m_OnInserting(callazaEventArgs);
                        }
                        else { break; }
                    }
                }
                // bPlatneICDPH is set when a cell turns red, bNEOvereneICDPH when one gets 886527,
                // and bPlatneOvereneICDPH when one turns black. The final message is chosen from
                // these three flags.
                Boolean bPlatneICDPH = false, bNEOvereneICDPH = false, bPlatneOvereneICDPH = false;

                String sFile;
                if (alPlatnyICDPH.Count + alNEPlatnyICDPH.Count + alNEOvereneICDPH.Count > 0)
                {
                    sboForm.Freeze(true);
                    SAPbouiCOM.Grid sboGrid = (SAPbouiCOM.Grid)sboForm.Items.Item(sGrid).Specific;
                    SAPbouiCOM.DataTable sboDataTable;
                    sboDataTable = sboForm.DataSources.DataTables.Item(sGrid);
                    String sValue;
                    Int32 iColumnIndex = 0;

                    // The mapping turns the column key into a data table column name. If no column
                    // matches, iColumnIndex stays 0 and the first column is coloured.
                    String sHodB53 = htGridMapping[sColum].ToString();
                    for (Int32 iCol = 0; iCol < sboDataTable.Columns.Count; iCol++) { if (sboDataTable.Columns.Item(iCol).Name == sHodB53) { iColumnIndex = iCol; break; } }

                    Int32 iNEOvereneCiaraColor = 886527;
                    // Colours are packed as R | G<<8 | B<<16, so red gives 255 and black gives 0.
                    Int32 iNEPlatnyColor = Color.Red.R | Color.Red.G << 8 | Color.Red.B << 16;
                    Int32 iRowColor = Color.Black.R | Color.Black.G << 8 | Color.Black.B << 16;

                    // Cell settings are addressed from 1, hence iRow + 1 and iColumnIndex + 1: the
                    // first row of the column at index 2 is set with (1, 3).
                    for (Int32 iRow = 0; iRow < sboDataTable.Rows.Count; iRow++)
                    {
                        sValue = sboDataTable.GetValue(iColumnIndex, iRow).ToString();
                        // Empty cells keep their colour.
                        if (sValue != "")
                        {
                            if (_bThreadOverenieICDPH)
                            {
                                // A value found in neither the valid nor the unverified list is
                                // coloured red.
                                if (alPlatnyICDPH.Contains(sValue))
                                {
                                    bPlatneOvereneICDPH = true; sboGrid.CommonSetting.SetCellFontColor(iRow + 1, iColumnIndex + 1, iRowColor);
                                }
                                else if (alNEOvereneICDPH.Contains(sValue))
                                {
                                    bNEOvereneICDPH = true; sboGrid.CommonSetting.SetCellFontColor(iRow + 1, iColumnIndex + 1, iNEOvereneCiaraColor);
                                }
                                else
                                {
                                    bPlatneICDPH = true; sboGrid.CommonSetting.SetCellFontColor(iRow + 1, iColumnIndex + 1, iNEPlatnyColor);
                                }
                            }
                            else { break; }
                        }
                    }
                }

                // m_SetPath completes the report path with the "txt" extension. The path is built
                // in every case but the file is written only if the user agrees below.
                sFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + callaza_i_sFormName + "_ICDPH_";
                sFile = m_SetPath(sFile, "txt");

                // The success message appears only when at least one cell turned black, none
                // turned red or 886527, and the run was not stopped.
                if (!bPlatneICDPH && bPlatneOvereneICDPH && _bThreadOverenieICDPH && !bNEOvereneICDPH)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_02");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par5%", sboForm.Title);
                    base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageOK, "", "");
                }
                else if ((bPlatneICDPH || bNEOvereneICDPH) && _bThreadOverenieICDPH)
                {
                    // In message 01, %par3% gets the invalid-ID text and %par4% the unverified-ID
                    // text, each empty when its case did not occur. %par1% becomes a line break
                    // and %par2% the report path.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_01");
                    if (bPlatneICDPH) { callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_07").Replace("%par5%", sboForm.Title)); }
                    else { callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", ""); }
                    if (bNEOvereneICDPH) { callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_08").Replace("%par5%", sboForm.Title)); }
                    else { callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", ""); }
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", sFile);

                    // On Yes, the invalid and unverified lists are written to the file and the
                    // file is opened in Notepad. A failure to start Notepad is ignored.
                    if (base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo,"") == 1)
                    {
                        m_ZapisDoSuboruICDPH(sFile, ref alNEPlatnyICDPH, ref alNEOvereneICDPH);

                        try { Process.Start("notepad.exe", "\"" + sFile + "\""); } catch { }
                    }
                }
                else if (_bThreadOverenieICDPH)
                {
                    // Reached when no cell got any colour, for example when the record has no VAT
                    // IDs.
                    base.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_06"), 1, CALLAZA_p_MessageOK, "", "");
                }
            }
            // This runs on its own thread, where a rethrown exception would end the whole process;
            // the error is shown in a message box instead.
            catch(Exception e) { try { base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".m_ThreadOverenieICDPH:: " + e.Message, 1, CALLAZA_p_MessageOK, "", ""); } catch { } }
            finally 
            {
                // The query result is released on every path: success, error or stop.
                base.CALLAZA_m_ReleaseDataTable(dtDataTable);

                // The form is restored only while the flag is still set, that is after a run that
                // was not stopped. Clearing the flag here marks the check as finished.
                if (_bThreadOverenieICDPH) 
                { 
                    sboForm.Items.Item("CALLAZA_EPS").Visible = false;
                    sboForm.Items.Item("CALLAZA_EPB").Visible = false;
                    sboForm.Freeze(false);
                    _bThreadOverenieICDPH = false;

                    // Re-enables only the buttons recorded before the check.
                    if (alDisabledItems.Count > 0)
                    {
                        if (alDisabledItems.Contains("CALLAZA_BKIP")) { sboForm.Items.Item("CALLAZA_BKIP").Enabled = true; }
                        if (alDisabledItems.Contains("CALLAZA_BTST")) { sboForm.Items.Item("CALLAZA_BTST").Enabled = true; }
                        if (alDisabledItems.Contains("5")) { sboForm.Items.Item("5").Enabled = true; }
                        if (alDisabledItems.Contains("11")) { sboForm.Items.Item("11").Enabled = true; }
                        if (alDisabledItems.Contains("6")) { sboForm.Items.Item("6").Enabled = true; }
                        if (alDisabledItems.Contains("13")) { sboForm.Items.Item("13").Enabled = true; }
                        if (alDisabledItems.Contains("7")) { sboForm.Items.Item("7").Enabled = true; }
                    }

                    // The same form-name test as at the start picks which form object gets its
                    // busy flag cleared.
                    if (clsForm.CALLAZA_p_FormName == "CALLAZA_FDHLU") { clsFDHLU.p_ThreadOverenieICDPH = false; }
                    else { clsFDHLCZ.p_ThreadOverenieICDPH = false; }
                }
                // The status bar and the event subscription are reset on every path. Removing a
                // new delegate works because removal matches target and method.
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
                this.callaza_Inserting -= new callaza_InsertingEventHandler(m_OnOverenieICDPH);
            }
        }

        /// <summary>
        /// Resets the font colour of red or 886527 cells in the VAT ID column to black and empties
        /// all three lists. Nothing happens when both the invalid and unverified lists are empty,
        /// even if the valid list has entries.
        /// </summary>
        public void m_RefreshICDPH(Form a_sboForm, String a_sGridName, ref Hashtable a_htGridMapping, String a_sColUid, ref ArrayList a_alPlatneICDPH, ref ArrayList a_alNEPlatneICDPH, ref ArrayList a_alNEOvereneICDPH)
        {
            a_sboForm.Freeze(true);
            try
            {
                if (a_alNEPlatneICDPH.Count + a_alNEOvereneICDPH.Count > 0)
                {
                    int iICDPHColIndex = 0;
                    SAPbouiCOM.Grid sboGrid = (SAPbouiCOM.Grid)a_sboForm.Items.Item(a_sGridName).Specific;
                    SAPbouiCOM.DataTable sboDataTable = a_sboForm.DataSources.DataTables.Item(a_sGridName);

                    // As in the worker, an unmatched column name leaves the index at 0.
                    String sHodB53 = a_htGridMapping[a_sColUid].ToString();
                    for (Int32 iCol = 0; iCol < sboDataTable.Columns.Count; iCol++) { if (sboDataTable.Columns.Item(iCol).Name == sHodB53) { iICDPHColIndex = iCol; break; } }

                    Int32 iBackColor = Color.Red.R | Color.Red.G << 8 | Color.Red.B << 16;
                    Int32 iFontColor = 886527;
                    Int32 iRowColor = Color.Black.R | Color.Black.G << 8 | Color.Black.B << 16;

                    for (Int32 iRow = 0; iRow < sboDataTable.Rows.Count; iRow++)
                    {
                        // Only cells whose font colour is still red or 886527 are reset to black;
                        // other cells keep theirs.
                        if (sboGrid.CommonSetting.GetCellFontColor(iRow + 1, iICDPHColIndex + 1) == iBackColor || sboGrid.CommonSetting.GetCellFontColor(iRow + 1, iICDPHColIndex + 1) == iFontColor)
                        {
                            sboGrid.CommonSetting.SetCellFontColor(iRow + 1, iICDPHColIndex + 1, iRowColor);
                        }
                    }
                    // The caller's lists are emptied, so a later call with the same lists does
                    // nothing until a new check fills them.
                    a_alPlatneICDPH.Clear();
                    a_alNEPlatneICDPH.Clear();
                    a_alNEOvereneICDPH.Clear();
                }
            }
            catch (Exception e) { throw e; }
            finally
            {
                a_sboForm.Freeze(false);
            }
        }
    }
}
