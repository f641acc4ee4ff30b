/*
 * Runs one SAP Business One form that edits a header record of user table CALLAZA_IOHLA together
 * with a grid of its item lines. On load it either reads an existing header by
 * CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia or prepares a new one for the current user,
 * depending on CALLAZA_GlobalVars.callaza_FZHLA_sZdroj. It then enables items by the status in
 * CALLAZA_CSTAV and the value of CALLAZA_CFC. Button presses are routed to insert, update and
 * delete of the header and to import, cumulation, uncumulation and testing of the lines, each of
 * which picks its path from the CALLAZA_CSH value "S", "P" or "H". Several line operations then
 * call m_RefreshGrid, which refills _sboDataTable, _dtDataTable, _htGridMapping and _drcGridParam
 * together. State reaches other forms through static CALLAZA_GlobalVars fields and through the
 * public properties, including the branch selection exchanged with CALLAZA_FZPOB and the three ID
 * check lists.
 */
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;
using CALLAZA.INTRASTAT.Form;
using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FDHLU : CALLAZA_Form
    {
        /// <summary>
        /// The base constructor runs first. This body then sets the form's fields listed below, so
        /// a new instance starts with empty collections, a "0" CALLAZA_NOSPR key and empty query
        /// templates, and the templates are loaded at the end.
        /// </summary>
        public CALLAZA_FDHLU(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName,
                         object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The form name is reused as the key when combo valid values are loaded from the
            // database and when error messages are looked up through CALLAZA_m_GetErrMsgForm.
            callaza_i_sFormName = "CALLAZA_FDHLU";
            callaza_i_sErrMsg = string.Empty;

            // Holds baseline sizes for the resize handler. It stays empty until the first
            // FORM_RESIZE event adds "FORM_CW" and "CALLAZA_EPB_W".
            _htResize = new Hashtable();
            // CALLAZA_m_InsertHlasenie and CALLAZA_m_UpdateHlasenie write to this table, and every
            // additive value they add names it.
            callaza_i_sUserTableName = "CALLAZA_IOHLA";
            // Stays "0" until CALLAZA_NOSPR is pressed, which copies CALLAZA_EOSPR into it before
            // CALLAZA_FDSPR is created. CALLAZA_p_IdOSPR exposes it.
            callaza_i_sIdOSPR = "0";
            // During form load this is cleared and seeded with empty "code" and "value" entries.
            // Other code can swap the whole table through CALLAZA_p_ParamGET.
            _htParamGET = new Hashtable();

            // The same UID names the grid item and the data table added to the form at load. It is
            // also passed to m_RefreshGrid and to the ID check calls.
            _sGrid = "CALLAZA_GHLU";
            // Stays empty until m_GetFZPOB first adds its "DATA" and "SELECT" entries. The
            // FORM_ACTIVATE handler reads "DATA" back as a Hashtable.
            _htFParamsFZPOB = new Hashtable();
            // Holds the branch selection, whose keys become the "|" joined CALLAZA_EPob text.
            // m_GetFZPOB shares this instance as the "DATA" entry, and unticking CALLAZA_HPob
            // clears it.
            _htPob = new Hashtable();
            _sPob = "";
            // These three lists are passed by reference to m_OverenieICDPH and m_RefreshICDPH,
            // which may replace them. The matching properties let other code read or replace them
            // too.
            _alPlatneICDPH = new ArrayList();
            _alNEPlatneICDPH = new ArrayList();
            _alNEOvereneICDPH = new ArrayList();

            // This is the grid mapping key of the column used as the default sort order. Sorting
            // the grid by that column clears _bGridSort.
            _sColUidDefault = "S_CALLAZA_CISR";

            // The four query templates start empty and are loaded at the end of the constructor.
            // Three of them are used in this form, with the placeholder "callaza_parameter"
            // replaced before the query runs.
            callaza_i_sSelectNewHlasenie = "";
            callaza_i_sSelectHlasenie = "";
            callaza_i_sSelectPolozky = "";
            callaza_i_sSelectOBPL = "";

            // Must be assigned before the template loads below, because CALLAZA_p_Bussiness
            // reaches the business object through CALLAZA_p_AddOn, which returns this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The header queries come from this form's SQL file by index. The line query at index
            // 9 comes from the shared CALLAZA_Bussiness file.
            callaza_i_sSelectNewHlasenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectHlasenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectPolozky = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_Bussiness" + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 9);
            // m_GetFZPOB fills the placeholder of the index 5 template with the company user name
            // and passes it to CALLAZA_FZPOB as its "SELECT" entry.
            callaza_i_sSelectOBPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
        }

        #region Property
        /// <summary>
        /// Returns the add-on passed to the constructor; CALLAZA_p_Bussiness depends on it.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Forwards to the add-on's business object on every read, so the form keeps no business
        /// object of its own.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// This is the read side of the CALLAZA_NOSPR hand-off. The button stores the CALLAZA_EOSPR
        /// value here just before CALLAZA_FDSPR is created.
        /// </summary>
        public string CALLAZA_p_IdOSPR
        {
            get { return callaza_i_sIdOSPR; }
        }

        /// <summary>
        /// The getter and setter work on the same table that the load event clears and seeds with
        /// "code" and "value". Setting the property replaces that table.
        /// </summary>
        public Hashtable CALLAZA_p_ParamGET
        {
            set { _htParamGET = value; }
            get { return _htParamGET; }
        }

        /// <summary>
        /// Of these three flags, only this one can be read here; the next two are write-only.
        /// </summary>
        public bool CALLAZA_p_ActivatedGET
        {
            get { return callaza_i_bActivatedGET; }
            set { callaza_i_bActivatedGET = value; }
        }

        public bool CALLAZA_p_SelectedGET
        {
            set { callaza_i_bSelectedGET = value; }
        }

        public bool CALLAZA_p_CanceledGET
        {
            set { callaza_i_bCanceledGET = value; }
        }

        /// <summary>
        /// Callers change the contents of this table, not the table itself. Its "DATA" entry is
        /// read back on activation when _bActiveFZPOB is set.
        /// </summary>
        public Hashtable CALLAZA_p_FParamsFZPOB
        {
            get { return _htFParamsFZPOB; }
        }

        /// <summary>
        /// Write-only switch. When it is set true, the next FORM_ACTIVATE event takes the branch
        /// selection from "DATA" and then sets the switch back to false.
        /// </summary>
        public bool CALLAZA_p_ActiveFZPOB
        {
            set { _bActiveFZPOB = value; }
        }

        /// <summary>
        /// m_SetValueFZPOB builds this value from the branch selection. It is empty when no branch
        /// is chosen or after CALLAZA_HPob is unticked.
        /// </summary>
        public string CALLAZA_p_Pob
        {
            get { return _sPob; }
        }

        /// <summary>
        /// Each m_RefreshGrid call in this form refills this value, and outside code can only read
        /// it.
        /// </summary>
        public DataTable p_DataTable
        {
            get { return _dtDataTable; }
        }

        public DataRow[] p_GridParam
        {
            get { return _drcGridParam; }
        }

        /// <summary>
        /// The ID check sets this flag. While it is true, CALLAZA_BKIP does nothing and
        /// CALLAZA_m_ExecTest skips its follow-up check. Closing the form sets it to false.
        /// </summary>
        public bool p_ThreadOverenieICDPH
        {
            set { _bThreadOverenieICDPH = value; }
        }

        /// <summary>
        /// The ID check methods fill these lists by reference. The setters let those methods, or
        /// other code, swap in new lists.
        /// </summary>
        public ArrayList p_PlatneICDPH
        {
            set { _alPlatneICDPH = value; }
            get { return _alPlatneICDPH; }
        }

        public ArrayList p_NEPlatneICDPH
        {
            set { _alNEPlatneICDPH = value; }
            get { return _alNEPlatneICDPH; }
        }

        public ArrayList p_NEOvereneICDPH
        {
            set { _alNEOvereneICDPH = value; }
            get { return _alNEOvereneICDPH; }
        }

        #endregion Property

        #region Override
        /// <summary>
        /// lb_bRelease stays false on success, so the finally block runs the base load. On any
        /// exception it is set true, the base load is skipped, and the exception is rethrown with
        /// the form name and method name prefixed to its message.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            bool lb_bRelease = false;

            try
            {
                // Publishes this form's UID through a global. FORM_ACTIVATE sets it again when the
                // user returns to the form, and FORM_CLOSE empties it.
                CALLAZA_GlobalVars.callaza_glo_FDHLU = CALLAZA_p_SboForm.UniqueID;
                // The layout must contain a grid item with UID _sGrid. The data table added next
                // gets the same name, and m_RefreshGrid fills it.
                _sboGrid = (Grid)CALLAZA_p_SboForm.Items.Item(_sGrid).Specific;
                _sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Add(_sGrid);

                // Valid values of these five combos come from the database under this form's name.
                // CALLAZA_CSH is filled later, in each load path.
                CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items.Item("CALLAZA_CTOK").CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CTOK", false);
                CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items.Item("CALLAZA_CMES").CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CMES", false);
                CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items.Item("CALLAZA_CZJED").CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CZJED", false);
                CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items.Item("CALLAZA_CFC").CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CFC", false);
                CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items.Item("CALLAZA_CSTAV").CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CSTAV", false);
                // CALLAZA_EBULK starts as "N", which makes the close handler run
                // CALLAZA_m_TestSpravnostiNH unless something sets another value.
                this.CALLAZA_p_Items.Item("CALLAZA_EBULK").CALLAZA_p_ValueConverted = "N";

                // The branch selection controls appear only when CALLAZA_m_EnableBranches returns
                // true. CALLAZA_m_LoadFormExist later tests whether CALLAZA_HPob is visible to
                // decide whether to restore a stored branch list.
                if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
                {
                    this.CALLAZA_p_Items.Item("CALLAZA_HPob").CALLAZA_p_SboItem.Visible = true;
                    this.CALLAZA_p_Items.Item("CALLAZA_BPob").CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    this.CALLAZA_p_Items.Item("CALLAZA_HPob").CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items.Item("CALLAZA_BPob").CALLAZA_p_SboItem.Visible = false;
                }

                //pre jednotlive FORMY
                _htParamGET.Clear();
                // Because the table is cleared first, these Add calls cannot throw on duplicate
                // keys when the table already held the entries.
                _htParamGET.Add("code", "");
                _htParamGET.Add("value", "");

                // When the global is true the stored header is read; when it is false a blank
                // header is prepared for a new record.
                if (CALLAZA_GlobalVars.callaza_FZHLA_sZdroj)
                {
                    CALLAZA_m_LoadFormExist();
                }
                else
                {
                    CALLAZA_m_LoadFormNew();
                }
            }
            catch (Exception ex)
            {
                lb_bRelease = true;
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_FormLoadEvent :: " + ex.Message);
            }
            finally
            {
                if (!lb_bRelease)
                {
                    base.CALLAZA_m_FormLoadEvent();
                }
            }
        }

        /// <summary>
        /// The first event records the client width and the CALLAZA_EPB width. Each later event
        /// widens or narrows CALLAZA_EPB by the amount the client width changed. Example: a
        /// baseline of 600 and 400 with a new client width of 680 gives CALLAZA_EPB a width of 480.
        /// Any error is swallowed, and the base handler still runs.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            //pravy okraj masky
            try
            {
                if (_bResize)
                {
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Width = (int)_htResize["CALLAZA_EPB_W"] + (CALLAZA_p_SboForm.ClientWidth - (int)_htResize["FORM_CW"]);
                }
                else
                {
                    // This branch runs once, because _bResize is set right after it, so
                    // Hashtable.Add never meets an existing key.
                    _htResize.Add("FORM_CW", CALLAZA_p_SboForm.ClientWidth);
                    _htResize.Add("CALLAZA_EPB_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Width);
                    _bResize = true;
                }
            }
            catch { }
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            //ak je form aktivovany
            try
            {
                // Points the global UID back at this form whenever it becomes active again.
                CALLAZA_GlobalVars.callaza_glo_FDHLU = CALLAZA_p_SboForm.UniqueID;
                // All six toolbar icons are switched off for this form.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                //aktivacia formy po naja danio FORM
                if (_bActiveFZPOB)
                {
                    //nastavenie aktivity
                    _bActiveFZPOB = false;

                    //vynulovanie poboiek
                    this.CALLAZA_p_Items.Item("CALLAZA_HPob").CALLAZA_p_ValueConverted = "N";
                    // The checkbox, the text field and _sPob are cleared first, so an empty
                    // selection leaves branches switched off.
                    this.CALLAZA_p_Items.Item("CALLAZA_EPob").CALLAZA_p_ValueConverted = "";
                    _sPob = "";

                    //ziskanie vybranych poboiek
                    Hashtable lht_Pob = (Hashtable)_htFParamsFZPOB["DATA"];
                    // Keys are sorted before joining so the stored text does not depend on
                    // Hashtable order. Example: keys "B2" and "A1" give "A1|B2"; the loop adds a
                    // trailing "|", which is cut below.
                    if (lht_Pob.Count > 0)
                    {
                        ArrayList lal_List = new ArrayList(lht_Pob.Keys);
                        lal_List.Sort();
                        int li_Poc = 0;
                        string sjg_Pob = "";
                        foreach (string ls_Pob in lal_List)
                        {
                            li_Poc += 1;
                            sjg_Pob += ls_Pob + "|";
                        }
                        if (sjg_Pob != "")
                        {
                            sjg_Pob = sjg_Pob.Substring(0, sjg_Pob.Length - 1);
                        }

                        this.CALLAZA_p_Items.Item("CALLAZA_EPob").CALLAZA_p_ValueConverted = sjg_Pob;
                        this.CALLAZA_p_Items.Item("CALLAZA_HPob").CALLAZA_p_ValueConverted = "Y";
                        // _sPob is built from _htPob, which is the same table as "DATA" unless the
                        // other form replaced that entry.
                        _sPob = CALLAZA_p_Bussiness.m_SetValueFZPOB(_htPob);
                    }
                }
            }
            catch { }
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Records the last focused item in CALLAZA_p_FocusedItem. Grid items, whose UIDs contain
        /// "CALLAZA_G", are skipped, and nothing happens while the item collection is empty.
        /// </summary>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            //akcia pri switle okien
            try
            {
                if (CALLAZA_p_Items.Count > 0)
                {
                    if (pVal.ItemUID.IndexOf("CALLAZA_G") == -1)
                    {
                        CALLAZA_p_FocusedItem = CALLAZA_p_Items.Item(pVal.ItemUID);
                    }
                }
            }
            catch { }
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// _bGridSort becomes true after a sort by any column other than the default one.
        /// CALLAZA_BKIP and CALLAZA_m_ExecTest read it and sort the default column ascending before
        /// the ID check runs, so the check sees rows in default order. Errors, such as a missing
        /// mapping entry, are swallowed.
        /// </summary>
        protected override void CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            //akcia pri sortovani gridu
            try
            {
                if (pVal.ColUID == _htGridMapping[_sColUidDefault].ToString())
                {
                    _bGridSort = false;
                }
                else
                {
                    _bGridSort = true;
                }
            }
            catch { }
            base.CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Sets the change flag on an edited form item (grid items are skipped) before the number
        /// is rebuilt. CALLAZA_m_UpdateHlasenie passes CALLAZA_p_Items.CALLAZA_p_ItemsChanged to
        /// the record update.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            //ak bola vykonana zmena na comboboxe
            try
            {
                if (pVal.ItemChanged)
                {
                    if (pVal.ItemUID.IndexOf("CALLAZA_G") == -1)
                    {
                        CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
                    }

                    switch (pVal.ItemUID)
                    {
                        // Changing the month, year or CALLAZA_EOSJ rebuilds the report number.
                        case "CALLAZA_CMES":
                        // In this handler only these two combos rebuild the number; CALLAZA_EOSJ
                        // does it from the validate handler below.
                        case "CALLAZA_CROK":
                            CALLAZA_p_Bussiness.CALLAZA_m_SetCisloHlasenia(CALLAZA_p_SboForm);
                            break;
                    }
                }
            }
            catch { }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Sets the same change flag as the combo handler, for edited fields. A changed
        /// CALLAZA_EOSJ also rebuilds the number through CALLAZA_m_SetCisloHlasenia.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            //ak bola vykonana zmena na poli
            try
            {
                if (pVal.ItemChanged)
                {
                    if (pVal.ItemUID.IndexOf("CALLAZA_G") == -1)
                    {
                        CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
                    }

                    //zmena v policku OSJ (Sprostredkovatel)
                    if (pVal.ItemUID == "CALLAZA_EOSJ")
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetCisloHlasenia(CALLAZA_p_SboForm);
                    }
                }
            }
            catch { }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Row -1 is the column header and is ignored. GetDataTableRowIndex turns the grid row into
        /// the data table row, so the key read from column S_CALLAZA_HLA1 stays correct after the
        /// grid is sorted.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            //akcia pri single clicku na riadok tabulky (set focuasnuti riadok)
            try
            {
                if ((pVal.ItemUID == "CALLAZA_GHLU") && (pVal.Row > -1))
                {
                    CALLAZA_GlobalVars.callaza_FDHLU_sEHLA1 = _sboDataTable.GetValue(_htGridMapping["S_CALLAZA_HLA1"], _sboGrid.GetDataTableRowIndex(pVal.Row)).ToString();
                }
            }
            catch { }
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Uses the same row key lookup as the single click. Nothing happens when CALLAZA_EBLK
        /// marks the record as blocked; otherwise the key is stored globally and the line detail
        /// form opens for it.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            //akcia pri double clicku na riadok tabulky (set focuasnuti a otvorenie riadkovej detaili)
            try
            {
                if ((pVal.ItemUID == "CALLAZA_GHLU") && (pVal.Row > -1))
                {
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items.Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                    {
                        string ls_EHLA1 = _sboDataTable.GetValue(_htGridMapping["S_CALLAZA_HLA1"], _sboGrid.GetDataTableRowIndex(pVal.Row)).ToString();
                        CALLAZA_GlobalVars.callaza_FDHLU_sEHLA1 = ls_EHLA1;
                        CALLAZA_m_DetailRiadkaFDHLU(ls_EHLA1);
                    }                    
                }
            }
            catch { }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Runs before the system handles the press, so the add and update work for button "1" is
        /// done here first. Most actions check CALLAZA_EBLK through CALLAZA_m_BlokovaneHlasenie and
        /// do nothing when the record is blocked. Any exception is swallowed, and the base handler
        /// is called afterwards in every case.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            //ak bolo stisknute tlacitko
            try
            {
                // The pressing form's UID is stored for every button, before the switch runs.
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;

                switch (pVal.ItemUID)
                {
                    #region Ovladaci panel

                    // The header number and status are published first, so they are set whichever
                    // branch below opens the line form.
                    case "5": //Pridat polozku (PLU)
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items.Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                        {
                            CALLAZA_GlobalVars.callaza_FDHLO_sCISHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECISH").ToString();
                            CALLAZA_GlobalVars.callaza_FDHLU_sStavHlasenia = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CSTAV").ToString();

                            string ls_EOHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                            // The line entry form opens at once when the header has lines. When
                            // there is no header key yet, or the header has zero lines,
                            // CALLAZA_m_TestPredoslychHlaseni must pass first, and a missing
                            // header is inserted unblocked before the form opens. Because of the
                            // ||, the line count is not queried for an empty key. Example: an
                            // empty CALLAZA_EOHLA@ and a passing test give insert, then open; a
                            // failing test opens nothing.
                            if (ls_EOHLA1 == "" || CALLAZA_p_Bussiness.CALLAZA_m_GetPocetPoloziek(ls_EOHLA1) == 0)
                            {
                                //test predoslych hlaseni, vlozenie noveho hlasenia
                                if (CALLAZA_p_Bussiness.CALLAZA_m_TestPredoslychHlaseni(CALLAZA_p_SboForm))
                                {
                                    if (ls_EOHLA1 == "")
                                    {
                                        CALLAZA_m_InsertHlasenie(false);
                                    }
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLU", this, true);
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLU", this, true);
                            }
                        }
                        break;

                    // Buttons "6", "13", "11" and CALLAZA_BTST are mapped to codes "K", "R", "I"
                    // and "C" for CALLAZA_m_GetOperType.
                    case "6": //Vyporiadanie (PLU)
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items.Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                        {
                            CALLAZA_m_GetOperType("K");
                        }
                        break;

                    case "13": //Rusit vyporiadani (PLU)
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items.Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                        {
                            CALLAZA_m_GetOperType("R");
                        }
                        break;

                    // Deletion goes through CALLAZA_m_DeleteHlasenie, which adds its own checks on
                    // button "13" and on the status.
                    case "7": //Vymazat hlasenie (PLU)
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items.Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                        {
                            CALLAZA_m_DeleteHlasenie();
                        }
                        break;

                    // Printing runs in the business object for this form and is skipped for a
                    // blocked record.
                    case "10": //Tlac
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items.Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_TlacHlasenia(CALLAZA_p_SboForm, CALLAZA_p_Bussiness);
                        }
                        break;
                    case "11": //Import (PLU)
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items.Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                        {
                            CALLAZA_m_GetOperType("I");
                        }
                        break;
                    #endregion Ovladaci panel

                    #region Zakladane udaje

                    // CALLAZA_BSJ and CALLAZA_BZAS open the same form. They differ only in the "N"
                    // or "Y" written to callaza_FDSJ_sZastupca before the form is created.
                    case "CALLAZA_BSJ": //Form pre sprostredkovatela
                        CALLAZA_GlobalVars.callaza_FDSJ_sZastupca = "N";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZSJ", this, true);
                        break;

                    case "CALLAZA_BZAS": //Form pre zastupcu
                        CALLAZA_GlobalVars.callaza_FDSJ_sZastupca = "Y";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZSJ", this, true);
                        break;

                    case "CALLAZA_BKO": //Form Kontaktna osoba
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZKO", this, true);
                        break;

                    #endregion Zakladane udaje

                    #region Kliknutie na tlac. Zobrazit

                    // Each view button writes its field value to a global before the form is
                    // created.
                    case "CALLAZA_NOSJ": //Form Sprostredkovatel
                        CALLAZA_GlobalVars.callaza_FDSJ_sOSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOSJ").ToString();
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSJ", this, true);
                        break;

                    case "CALLAZA_NOZ": //Form Zastupca
                        CALLAZA_GlobalVars.callaza_FDSJ_sOSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOZ").ToString();
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSJ", this, true);
                        break;

                    case "CALLAZA_NOKO": //Form Kontaktna osoba
                        CALLAZA_GlobalVars.CALLAZA_FDKO_sOKO = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOKO").ToString();
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKO", this, true);
                        break;

                    case "CALLAZA_NOSPR": //Form dodaci podmienky
                        // Unlike the other view buttons, this one stores the key in the instance
                        // field that CALLAZA_p_IdOSPR returns.
                        callaza_i_sIdOSPR = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOSPR").ToString();
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSPR", this, true);
                        break;

                    #endregion Kliknutie na tlac. Zobrazit

                    case "CALLAZA_BTST": //Form pre test.
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items.Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                        {
                            CALLAZA_m_GetOperType("C");
                        }
                        break;

                    // Clears the block on the record in CALLAZA_EOHLA@, then disables and hides
                    // the button. This action is not gated by the blocked check.
                    case "CALLAZA_BBLK": //Odblokovat
                        CALLAZA_p_Bussiness.CALLAZA_m_BlokujHlasenie(this.CALLAZA_p_SboForm, CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString(), false);
                        this.CALLAZA_p_Items.Item("CALLAZA_BBLK").CALLAZA_p_SboItem.Enabled = false;
                        this.CALLAZA_p_Items.Item("CALLAZA_BBLK").CALLAZA_p_SboItem.Visible = false;
                        break;

                    case "CALLAZA_BODB": //Uvolnit
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items.Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                        {
                            // When the release succeeds, the status is read back from
                            // CALLAZA_CSTAV and the item states are worked out again, the same way
                            // as in CALLAZA_m_LoadFormExist.
                            if (CALLAZA_p_Bussiness.m_UvolniHlasenie(this.CALLAZA_p_SboForm, CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString()))
                            {
                                CALLAZA_GlobalVars.callaza_FDHLU_sStavHlasenia = this.CALLAZA_p_Items.Item("CALLAZA_CSTAV").CALLAZA_p_ValueConverted;
                                CALLAZA_GlobalVars.callaza_glo_sStavHlasenia = CALLAZA_GlobalVars.callaza_FDHLU_sStavHlasenia;

                                //nastavenie policok
                                CALLAZA_m_DisableItems(CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia, CALLAZA_GlobalVars.callaza_glo_sStavHlasenia, CALLAZA_GlobalVars.callaza_glo_sFC);

                                //moznost vymazat hlaseni ak je ulozene
                                this.CALLAZA_p_Items.Item("CALLAZA_BTST").CALLAZA_p_SboItem.Enabled = ((CALLAZA_GlobalVars.callaza_glo_sFC == "O" || CALLAZA_GlobalVars.callaza_glo_sFC == "M")
                                                                                            && CALLAZA_GlobalVars.callaza_FDHLU_sStavHlasenia == "R");
                                // When callaza_glo_sGlobalTok is not "A", the ID check button and
                                // checkbox follow CALLAZA_BTST and the checkbox is reset to "N".
                                // Example: CALLAZA_CFC "O" with status "R" enables CALLAZA_BTST
                                // and both ID controls; status "O" disables them.
                                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok != "A")
                                {
                                    this.CALLAZA_p_Items.Item("CALLAZA_BKIP").CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_Items.Item("CALLAZA_BTST").CALLAZA_p_SboItem.Enabled;
                                    this.CALLAZA_p_Items.Item("CALLAZA_HKIP").CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_Items.Item("CALLAZA_BTST").CALLAZA_p_SboItem.Enabled;
                                    this.CALLAZA_p_Items.Item("CALLAZA_HKIP").CALLAZA_p_ValueConverted = "N";
                                }

                                // A form left in update mode is saved by clicking "1" from code.
                                if (CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
                                {
                                    CALLAZA_p_SboForm.Items.Item("1").Click(BoCellClickType.ct_Regular);
                                }
                            }
                        }
                        break;

                    // Does nothing while a check is already running. A grid sorted by another
                    // column is first sorted ascending by the default column. The final argument
                    // true here differs from the false used after a test.
                    case "CALLAZA_BKIP": //Over. id. op. v CIS PHS
                        if (!_bThreadOverenieICDPH)
                        {
                            if (_bGridSort)
                            {
                                _sboGrid.Columns.Item(_htGridMapping[_sColUidDefault].ToString()).TitleObject.Sort(BoGridSortType.gst_Ascending);
                            }
                            CALLAZA_p_Bussiness.m_OverenieICDPH(this, CALLAZA_p_SboForm, _sGrid, CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString(), ref _htGridMapping, "S_CALLAZA_IDOP", ref _alPlatneICDPH, ref _alNEPlatneICDPH, ref _alNEOvereneICDPH, true);
                        }
                        break;

                    // Button "1" does nothing when the record is blocked. In add mode with
                    // CALLAZA_CFC "N", the header is inserted unless
                    // CALLAZA_m_TestNulovehoHlasenia returns true, and the form then switches to
                    // update mode. Any other add mode value, and every update mode press, runs
                    // CALLAZA_m_UpdateHlasenie once CALLAZA_m_TestPredoslychHlaseni passes. In OK
                    // mode, CALLAZA_CFC "O" with status "R" runs the item test silently.
                    case "1":
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items.Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                        {
                            //pri pridani
                            if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE || pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                            {
                                if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CFC").ToString() == "N")
                                {
                                    if (!CALLAZA_p_Bussiness.CALLAZA_m_TestNulovehoHlasenia(CALLAZA_p_SboForm))
                                    {
                                        CALLAZA_m_InsertHlasenie(false);
                                        CALLAZA_m_ModeUpdate();
                                    }
                                }
                                else
                                {
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_TestPredoslychHlaseni(CALLAZA_p_SboForm))
                                    {
                                        CALLAZA_m_UpdateHlasenie();
                                    }
                                }
                            }
                            else
                            {
                                //test po ukladani hlaseni
                                if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE &&
                                    CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CFC").ToString() == "O" &&
                                    CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CSTAV").ToString() == "R")
                                {
                                    // Runs a silent test (false) with the processing type from
                                    // CALLAZA_CSH. An empty type still shows the missing type
                                    // message.
                                    CALLAZA_m_ExecTest(this.CALLAZA_p_Items.Item("CALLAZA_CSH").CALLAZA_p_ValueConverted, false);
                                }
                            }
                        }
                        break;
                    #region Vyplnenie FZPOB

                    // Both this button and ticking the checkbox open the branch picker through
                    // m_GetFZPOB.
                    case "CALLAZA_BPob": //Form pre Spracovanie polozky
                        m_GetFZPOB();
                        break;

                    case "CALLAZA_HPob":
                        //zvolenie poboiek pre hlaseni
                        if (CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_SboCheckBox.Checked)
                        {
                            m_GetFZPOB();
                        }
                        else
                        {
                            // Unticking clears the selection and _sPob. This branch does not touch
                            // the CALLAZA_EPob text.
                            _sPob = "";
                            _htPob.Clear();
                        }
                        break;

                    #endregion Vyplnenie FZPOB
                }
            }
            catch { }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            //test spravnosti hlaseni pri zatvoreni hlaseni
            try
            {
                // The report is checked on close only when CALLAZA_EBULK is "N". The VAT check
                // flag is cleared so a running check sees the form closing.
                if (this.CALLAZA_p_Items.Item("CALLAZA_EBULK").CALLAZA_p_ValueConverted == "N")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_TestSpravnostiNH(CALLAZA_p_SboForm);
                }
                _bThreadOverenieICDPH = false;

                // The three globals set while this form was open are emptied here; a later load
                // sets them again.
                CALLAZA_GlobalVars.callaza_glo_FDHLU = "";
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = "";
                CALLAZA_GlobalVars.callaza_glo_sGlobalTok = "";
            }
            catch { }
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion Override

        #region Private
        /// <summary>
        /// Freezes the form while the header, grid and item states are set. lb_Release records that
        /// the freeze happened, so the finally block unfreezes and redraws only then. The status
        /// bar is cleared on every exit, and exceptions are rethrown to the load event.
        /// </summary>
        private void CALLAZA_m_LoadFormExist()
        {
            bool lb_Release = false;
            try
            {
                CALLAZA_p_SboForm.PaneLevel = 1;
                CALLAZA_p_SboForm.Freeze(true);
                lb_Release = true;

                // The header is read by the number in callaza_glo_sCisloHlasenia.
                // AlwaysRefreshRecord is set after the supply is built and before the move to the
                // first record.
                string ls_Select = callaza_i_sSelectHlasenie.Replace("callaza_parameter", CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia);
                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(ls_Select);
                CALLAZA_p_FormDataSupply.CALLAZA_p_AlwaysRefreshRecord = true;
                CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                // These globals are read from the loaded items, so they must be set after
                // MoveFirst; the item rules below use them.
                CALLAZA_GlobalVars.callaza_FDHLU_sStavHlasenia = this.CALLAZA_p_Items.Item("CALLAZA_CSTAV").CALLAZA_p_ValueConverted;
                CALLAZA_GlobalVars.callaza_glo_sStavHlasenia = CALLAZA_GlobalVars.callaza_FDHLU_sStavHlasenia;
                CALLAZA_GlobalVars.callaza_glo_sFC = this.CALLAZA_p_Items.Item("CALLAZA_CFC").CALLAZA_p_ValueConverted;
                CALLAZA_GlobalVars.callaza_glo_sGlobalTok = this.CALLAZA_p_Items.Item("CALLAZA_CTOK").CALLAZA_p_ValueConverted;

                // The grid is filled by the header number, with the same mode argument 1 used
                // throughout this form.
                CALLAZA_p_Bussiness.m_RefreshGrid(CALLAZA_p_SboForm, CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia, _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);

                //nastavenie policok
                CALLAZA_m_DisableItems(CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia, CALLAZA_GlobalVars.callaza_glo_sStavHlasenia, CALLAZA_GlobalVars.callaza_glo_sFC);

                //moznost vymazat hlaseni ak je ulozene
                this.CALLAZA_p_Items.Item("CALLAZA_BTST").CALLAZA_p_SboItem.Enabled = ((CALLAZA_GlobalVars.callaza_glo_sFC == "O" || CALLAZA_GlobalVars.callaza_glo_sFC == "M")
                                                                            && CALLAZA_GlobalVars.callaza_FDHLU_sStavHlasenia == "R");

                //nastavenie kontroly IC DPH
                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A")
                {
                    // For a CALLAZA_CTOK value of "A", both ID check controls are hidden instead
                    // of disabled.
                    this.CALLAZA_p_Items.Item("CALLAZA_BKIP").CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items.Item("CALLAZA_HKIP").CALLAZA_p_SboItem.Visible = false;
                }
                else
                {
                    this.CALLAZA_p_Items.Item("CALLAZA_BKIP").CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_Items.Item("CALLAZA_BTST").CALLAZA_p_SboItem.Enabled;
                    this.CALLAZA_p_Items.Item("CALLAZA_HKIP").CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_Items.Item("CALLAZA_BTST").CALLAZA_p_SboItem.Enabled;
                    this.CALLAZA_p_Items.Item("CALLAZA_HKIP").CALLAZA_p_ValueConverted = "N";
                }

                // CALLAZA_CSH gets its valid values only after CALLAZA_m_DisableItems has run.
                // ModeOk follows, so the form opens in OK mode.
                CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items.Item("CALLAZA_CSH").CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CSH", false);
                base.CALLAZA_m_ModeOk();

                //Doplnenie blokovania hlasenia
                if (CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items.Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                {
                    // The unblock button is offered only for a blocked record, and CALLAZA_BODB
                    // only when the status is "O".
                    this.CALLAZA_p_Items.Item("CALLAZA_BBLK").CALLAZA_p_SboItem.Visible = true;
                    this.CALLAZA_p_Items.Item("CALLAZA_BBLK").CALLAZA_p_SboItem.Enabled = true;
                }

                if (CALLAZA_GlobalVars.callaza_FDHLU_sStavHlasenia == "O")
                {
                    this.CALLAZA_p_Items.Item("CALLAZA_BODB").CALLAZA_p_SboItem.Visible = true;
                    this.CALLAZA_p_Items.Item("CALLAZA_BODB").CALLAZA_p_SboItem.Enabled = true;
                }

                //Doplnenie poboiek
                if (this.CALLAZA_p_Items.Item("CALLAZA_HPob").CALLAZA_p_SboItem.Visible && this.CALLAZA_p_Items.Item("CALLAZA_EPob").CALLAZA_p_ValueConverted != "")
                {
                    // A stored branch text is restored only when branches are enabled
                    // (CALLAZA_HPob visible) and CALLAZA_EPob is not empty. The ref overload fills
                    // _htPob from the text and returns the value for _sPob.
                    this.CALLAZA_p_Items.Item("CALLAZA_HPob").CALLAZA_p_ValueConverted = "Y";
                    _sPob = CALLAZA_p_Bussiness.m_SetValueFZPOB(this.CALLAZA_p_Items.Item("CALLAZA_EPob").CALLAZA_p_ValueConverted, ref _htPob);
                    this.CALLAZA_p_Items.Item("CALLAZA_EPob").CALLAZA_p_SboItem.Visible = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (lb_Release)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                }
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Unlike the existing-record path, this path has no freeze and no finally block, and
        /// exceptions are rethrown.
        /// </summary>
        private void CALLAZA_m_LoadFormNew()
        {
            try
            {
                CALLAZA_p_SboForm.PaneLevel = 1;
                // The new header query is keyed by the current user.
                string ls_Select = callaza_i_sSelectNewHlasenie.Replace("callaza_parameter", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);
                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(ls_Select);
                CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                //generovani novych parametru
                int li_Rok = CALLAZA_p_Bussiness.CALLAZA_m_VratAktualnyRok();
                // The default period is the value from CALLAZA_m_VratAktaulnyMesiacMinus1. When it
                // returns "12", the year is lowered by one: year Y becomes Y - 1. Any other month
                // keeps Y.
                string ls_Mesiac = CALLAZA_p_Bussiness.CALLAZA_m_VratAktaulnyMesiacMinus1();
                if (ls_Mesiac == "12")
                {
                    li_Rok -= 1;
                }

                // The type, period, CALLAZA_CZJED and user fields are preset from globals and from
                // the computed period.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CTOK", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CMES", ls_Mesiac);
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CROK", li_Rok.ToString());
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CZJED", CALLAZA_GlobalVars.callaza_glo_TypHlasenia);
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EUSER", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);

                // Buttons "6", "10" and "13" stay disabled for a new header, while CALLAZA_BTST is
                // enabled at once.
                CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "6"); //Vyporiadanie
                CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "10"); //Tlac
                CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "13"); //Rusit vyporiadani

                this.CALLAZA_p_Items.Item("CALLAZA_BTST").CALLAZA_p_SboItem.Enabled = true; //moznost testu

                // The CALLAZA_CTOK "A" rule is the same as for an existing record. Otherwise the
                // ID controls keep their enabled state and only the checkbox is reset.
                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A")
                {
                    this.CALLAZA_p_Items.Item("CALLAZA_BKIP").CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items.Item("CALLAZA_HKIP").CALLAZA_p_SboItem.Visible = false;
                }
                else
                {
                    this.CALLAZA_p_Items.Item("CALLAZA_HKIP").CALLAZA_p_ValueConverted = "N";
                }

                // Key "0" is passed because no header key exists yet.
                CALLAZA_p_Bussiness.m_RefreshGrid(CALLAZA_p_SboForm, "0", _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);

                CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items.Item("CALLAZA_CSH").CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CSH", false);
                // Add mode makes button "1" take the insert path when CALLAZA_CFC is "N".
                base.CALLAZA_m_ModeAdd();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Stores the key in a global before the line form is created. The global UID of the line
        /// form is blanked only for the CreateForm call and then restored to its earlier value, so
        /// code run during creation sees it empty.
        /// </summary>
        private void CALLAZA_m_DetailRiadkaFDHLU(string a_sValue)
        {
            try
            {
                CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka = a_sValue;
                string ls_FDPOLU = CALLAZA_GlobalVars.callaza_glo_FDPOLU; //moze maz len jedna otvarena formu
                if (CALLAZA_GlobalVars.callaza_glo_FDPOLU != "")
                {
                    CALLAZA_GlobalVars.callaza_glo_FDPOLU = "";
                }
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLU", this, true);
                CALLAZA_GlobalVars.callaza_glo_FDPOLU = ls_FDPOLU;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Disables every form item, enables the list built here, then runs the cumulation check.
        /// The disable pass must run before the enable pass, or the enabled items would be switched
        /// off again.
        /// </summary>
        private void CALLAZA_m_DisableItems(string callaza_a_sEOHLA, string callaza_a_sStavHlasenia, string callaza_a_sFC)
        {
            try
            {
                ArrayList lal_Disable = new ArrayList();

                foreach (CALLAZA_Item ldfx_Item in this.CALLAZA_p_Items)
                {
                    // Every item whose UID contains "CALLAZA_N", such as the view buttons, is
                    // collected so it stays usable in any status.
                    if (ldfx_Item.CALLAZA_p_ItemUID.IndexOf("CALLAZA_N") > -1)
                    {
                        lal_Disable.Add(ldfx_Item.CALLAZA_p_ItemUID);
                    }
                }

                // Items listed here are switched on after all items are switched off. Every
                // "CALLAZA_N" button, "2" and "10" are always on.
                lal_Disable.Add("2"); //Pridat polozku pre udaje, ktore nepouziva
                lal_Disable.Add("10"); //Tlac formulara

                // In state "O" only the always-on items above are enabled. In any other state the
                // save and delete buttons and the CALLAZA_CSH combo are added.
                if (callaza_a_sStavHlasenia != "O")
                {
                    // Both branches add the same two items. When CALLAZA_CFC is none of "M", "D",
                    // "O" or "N", "1" and "7" stay disabled but CALLAZA_CSH is still enabled.
                    if (callaza_a_sFC == "M" || callaza_a_sFC == "D")
                    {
                        lal_Disable.Add("1"); //Vyplneni
                        lal_Disable.Add("7"); //Vymazat hlasenie

                    }
                    else if (callaza_a_sFC == "O" || callaza_a_sFC == "N")
                    {
                        lal_Disable.Add("1"); //Vyplneni
                        lal_Disable.Add("7"); //Vymazat hlasenie
                    }
                    lal_Disable.Add("CALLAZA_CSH"); //Ciselnik formulara    
                }

                // CALLAZA_m_AllItems supplies the full item list for the disable pass.
                CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(CALLAZA_p_Items), false);
                CALLAZA_m_SwitchItemsEnable(lal_Disable, true); //nastavenie viditelnosti policok
                CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(CALLAZA_p_SboForm);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// a_iKumRows stays 0 unless the procedure succeeds or fails with the one error tested
        /// below. The procedure takes the header key and the local currency. On success the grid,
        /// the cumulation check and the line count are refreshed under a freeze, and the form goes
        /// to OK mode. Any exception unfreezes the form before it is rethrown.
        /// </summary>
        private void CALLAZA_m_KumulaciaPoloziek(ref int a_iKumRows)
        {
            a_iKumRows = 0;
            try
            {
                string ls_OHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                var laCALLAZA_StoredProc = new Base.StoredProcs.CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                ArrayList alParams = new ArrayList();
                alParams.Add(ls_OHLA1);
                alParams.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                var laCALLAZA_ResultSP = laCALLAZA_StoredProc.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KumulaciaPoloziekHlasenia", alParams);
                if (laCALLAZA_ResultSP.CALLAZA_p_IsError)
                {
                    // For this one error the current grid row count is still returned, so
                    // CALLAZA_m_ExecKumul goes on to its row limit check. Example: 130 rows in
                    // _dtDataTable give a_iKumRows 130. The error text is shown in both cases.
                    if (laCALLAZA_ResultSP.CALLAZA_p_ErrorMsg == "sp_CALLAZA_IS_KumulaciaPoloziekHlasenia_03")
                    {
                        a_iKumRows = _dtDataTable.Rows.Count;
                    }
                    callaza_i_sErrMsg = CALLAZA_p_Bussiness.m_GetSPErrorMsg(laCALLAZA_ResultSP.CALLAZA_p_ErrorCode, laCALLAZA_ResultSP.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
                else
                {
                    CALLAZA_p_SboForm.Freeze(true);
                    CALLAZA_p_Bussiness.m_RefreshGrid(CALLAZA_p_SboForm, ls_OHLA1, _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);
                    // The count is taken after the refresh, so it is the row count after
                    // cumulation.
                    a_iKumRows = _dtDataTable.Rows.Count;
                    CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(CALLAZA_p_SboForm);
                    CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(CALLAZA_p_SboForm, ls_OHLA1);
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                    base.CALLAZA_m_ModeOk();
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();
                throw ex;
            }
        }

        /// <summary>
        /// Follows the same flow as CALLAZA_m_KumulaciaPoloziek, with only the header key as
        /// parameter and no row count.
        /// </summary>
        private void CALLAZA_m_RozKumulaciaPoloziek()
        {
            try
            {
                string ls_OHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                var laCALLAZA_StoredProc = new Base.StoredProcs.CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                System.Collections.ArrayList alParams = new System.Collections.ArrayList();
                alParams.Add(ls_OHLA1);
                Base.StoredProcs.CALLAZA_ResultSP laCALLAZA_ResultSP = laCALLAZA_StoredProc.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_OdKumulaciaPoloziekHlasenia", alParams);
                if (laCALLAZA_ResultSP.CALLAZA_p_IsError)
                {
                    callaza_i_sErrMsg = CALLAZA_p_Bussiness.m_GetSPErrorMsg(laCALLAZA_ResultSP.CALLAZA_p_ErrorCode, laCALLAZA_ResultSP.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
                else
                {
                    CALLAZA_p_SboForm.Freeze(true);
                    CALLAZA_p_Bussiness.m_RefreshGrid(CALLAZA_p_SboForm, ls_OHLA1, _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);
                    CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(CALLAZA_p_SboForm);
                    CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(CALLAZA_p_SboForm, ls_OHLA1);
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                    base.CALLAZA_m_ModeOk();
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();
                throw ex;
            }
        }

        /// <summary>
        /// Opens CALLAZA_FZDOK with this form as parent; the import itself is not run here.
        /// </summary>
        private void CALLAZA_m_Import()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDOK", this, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Creates the header in two steps: CALLAZA_m_RecordEstablish returns a new key, then
        /// CALLAZA_m_RecordUpdate writes all form items and the additive values under it. Either
        /// failure is shown in a message box instead of being thrown. A caller that needs the key
        /// therefore reads CALLAZA_EOHLA@ again, as CALLAZA_m_ExecImport does.
        /// </summary>
        private void CALLAZA_m_InsertHlasenie(bool callaza_a_bBlokuj)
        {
            try
            {
                string ls_PrimaryKeyValue;
                var laCALLAZA_RecordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(this.callaza_i_sUserTableName, out ls_PrimaryKeyValue);
                if (!laCALLAZA_RecordResult.CALLAZA_p_IsError)
                {
                    // The new key goes into the primary key item before the additive values are
                    // built, because the update below is keyed by that item.
                    base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = ls_PrimaryKeyValue;
                    base.CALLAZA_p_AdditiveValues.Clear();
                    base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_LC", this.callaza_i_sUserTableName, "U_CALLAZA_LC", CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                    base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_SCU", this.callaza_i_sUserTableName, "U_CALLAZA_SCU", CALLAZA_p_Bussiness.CALLAZA_m_GetSeconds());
                    // callaza_a_bBlokuj is stored as "Y" or "N"; CALLAZA_m_ExecImport passes true
                    // and the other callers pass false. The next line stores the CALLAZA_EPob text
                    // in U_CALLAZA_POB.
                    base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_BLK", this.callaza_i_sUserTableName, "U_CALLAZA_BLK", (callaza_a_bBlokuj ? "Y" : "N"));
                    base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_EPob", this.callaza_i_sUserTableName, "U_CALLAZA_POB", CALLAZA_p_Items.Item("CALLAZA_EPob").CALLAZA_p_ValueConverted);

                    // Unlike the update method, this call passes every item, not only the changed
                    // ones.
                    laCALLAZA_RecordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, this.CALLAZA_p_Items, this.CALLAZA_p_AdditiveValues);
                    if (!laCALLAZA_RecordResult.CALLAZA_p_IsError)
                    {
                        // Button "10" is disabled before the reload.
                        string ls_Select = this.callaza_i_sSelectHlasenie.Replace("callaza_parameter", ls_PrimaryKeyValue);
                        ((Base.Bussiness.CALLAZA_Bussiness)CALLAZA_p_Bussiness).CALLAZA_m_EnableItem(CALLAZA_p_SboForm, "10", false);
                        CALLAZA_p_SboForm.Freeze(true);
                        // The form is loaded again by the new key so later steps read the stored
                        // header, including CALLAZA_EOHLA@.
                        CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(ls_Select);
                        CALLAZA_p_FormDataSupply.CALLAZA_p_AlwaysRefreshRecord = true;
                        CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
                        CALLAZA_p_SboForm.Freeze(false);
                        CALLAZA_p_SboForm.Update();
                        base.CALLAZA_m_ModeOk();
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(laCALLAZA_RecordResult.CALLAZA_p_ErrorDescription);
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(laCALLAZA_RecordResult.CALLAZA_p_ErrorDescription);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Saves only the changed items under the key in CALLAZA_EOHLA@, adding the update date
        /// (with "-" as separator), the time and the seconds value. The form reloads even when the
        /// save fails, but only a successful save is followed by the item test.
        /// </summary>
        private void CALLAZA_m_UpdateHlasenie()
        {
            try
            {
                string ls_OHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = ls_OHLA1;
                base.CALLAZA_p_AdditiveValues.Clear();
                base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_DAU", this.callaza_i_sUserTableName, "U_CALLAZA_DAU", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL("-"));
                base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_TIU", this.callaza_i_sUserTableName, "U_CALLAZA_TIU", CALLAZA_p_Bussiness.CALLAZA_m_GetTime(true));
                base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_SCU", this.callaza_i_sUserTableName, "U_CALLAZA_SCU", CALLAZA_p_Bussiness.CALLAZA_m_GetSeconds());
                var laCALLAZA_RecordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, this.CALLAZA_p_Items.CALLAZA_p_ItemsChanged, this.CALLAZA_p_AdditiveValues);

                //spustenie testu
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                // The reload runs before the error check, so the form shows the stored data in
                // both outcomes.
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                if (!laCALLAZA_RecordResult.CALLAZA_p_IsError)
                {
                    // After a successful save the items are tested silently in the processing mode of CALLAZA_CSH.
                    CALLAZA_m_ExecTest(this.CALLAZA_p_Items.Item("CALLAZA_CSH").CALLAZA_p_ValueConverted, false);
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(laCALLAZA_RecordResult.CALLAZA_p_ErrorDescription);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //Mazanie CELEHO hlasenia
        private void CALLAZA_m_DeleteHlasenie()
        {
            // Deletion needs button "13" disabled and status "R". With "13" enabled, message _01
            // is shown; any other status ends silently; an empty key shows message _02. The user
            // must confirm with the first button of message 9.
            try
            {
                bool lb_Release = true;
                if (this.CALLAZA_p_Items.Item("13").CALLAZA_p_SboItem.Enabled)
                {
                    lb_Release = false;
                    callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_DeleteHlasenie_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
                if (lb_Release && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CSTAV").ToString() == "R")
                {
                    string ls_OHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                    if (ls_OHLA1 != "")
                    {
                        int li_Res = CALLAZA_p_Bussiness.CALLAZA_m_SetMessageBox(9, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                        if (li_Res == 1)
                        {
                            //zmazanie hlasenia a riadkov
                            string ls_PC10Q = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CFC").ToString();
                            string ls_Proc = "";
                            // CALLAZA_CFC "M" or "D" selects a separate delete procedure; every
                            // other value uses the X procedure.
                            if (ls_PC10Q == "M" || ls_PC10Q == "D")
                            {
                                ls_Proc = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprHlasenia";
                            }
                            else
                            {
                                ls_Proc = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieHlaseniaX";
                            }
                            var laCALLAZA_StoredProc = new Base.StoredProcs.CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                            ArrayList alParams = new ArrayList();
                            alParams.Add(ls_OHLA1);
                            var laCALLAZA_ResultSP = laCALLAZA_StoredProc.CALLAZA_m_RunSP(ls_Proc, alParams);
                            if (laCALLAZA_ResultSP.CALLAZA_p_IsError)
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(laCALLAZA_ResultSP.CALLAZA_p_ErrorMsg);
                            }
                            else
                            {
                                // After the success message, the list form is refreshed, the key
                                // field is emptied and the form is closed.
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMessageBox(10, 1, "", "", "");
                                CALLAZA_p_Bussiness.CALLAZA_m_RefreshFZHLA();
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@", "");
                                CALLAZA_p_SboForm.Close();
                            }
                        }
                    }
                    else
                    {
                        callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_DeleteHlasenie_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns false without running anything when there is no key. Otherwise it returns the
        /// result of the stored check, called with the fixed arguments "0" and "H".
        /// </summary>
        private bool CALLAZA_m_Test(bool a_bMsg)
        {
            bool lb_Return = false;
            try
            {
                string ls_OHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                if (ls_OHLA1 != "")
                {
                    //vykonanie testu
                    lb_Return = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecuteSP_KontrolaPoloziek(ls_OHLA1, "0", "H", a_bMsg);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lb_Return;
        }

        /// <summary>
        /// "K" and "R" first refresh the three ID lists from the grid. The processing type is read
        /// from CALLAZA_CSH on each call, and an unknown code does nothing.
        /// </summary>
        private void CALLAZA_m_GetOperType(string a_sCode)
        {
            try
            {
                if (a_sCode == "K" || a_sCode == "R")
                {
                    CALLAZA_p_Bussiness.m_RefreshICDPH(CALLAZA_p_SboForm, _sGrid, ref _htGridMapping, "S_CALLAZA_IDOP", ref _alPlatneICDPH, ref _alNEPlatneICDPH, ref _alNEOvereneICDPH);
                }

                switch (a_sCode)
                {
                    case "I":
                        CALLAZA_m_ExecImport(this.CALLAZA_p_Items.Item("CALLAZA_CSH").CALLAZA_p_ValueConverted);
                        break;
                    case "K":
                        CALLAZA_m_ExecKumul(this.CALLAZA_p_Items.Item("CALLAZA_CSH").CALLAZA_p_ValueConverted);
                        break;
                    case "R":
                        CALLAZA_m_ExecRozKumul(this.CALLAZA_p_Items.Item("CALLAZA_CSH").CALLAZA_p_ValueConverted);
                        break;
                    case "C":
                        CALLAZA_m_ExecTest(this.CALLAZA_p_Items.Item("CALLAZA_CSH").CALLAZA_p_ValueConverted, true);
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Runs a chain of checks first: a missing type returns early, a failing
        /// CALLAZA_m_TestPredoslychHlaseni ends silently, and a blocked record shows message _02.
        /// Exceptions are shown in a message box instead of being rethrown, unlike the load and
        /// record methods.
        /// </summary>
        private void CALLAZA_m_ExecImport(string callaza_a_sParamGET)
        {
            // An empty processing type from the CALLAZA_CSH combo stops the operation before
            // anything is locked or saved.
            if (String.IsNullOrEmpty(callaza_a_sParamGET))
            {
                callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_01");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                return;
            }
            try
            {
                if (CALLAZA_p_Bussiness.CALLAZA_m_TestPredoslychHlaseni(CALLAZA_p_SboForm))
                {
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie())
                    {
                        bool lb_Ok = true;
                        // For types "S" and "P", the user must confirm when p_AZV is true and
                        // p_LZV is above 0; "%par1%" becomes a line break. Type "H" skips the
                        // question.
                        if (CALLAZA_p_Bussiness.p_AZV && CALLAZA_p_Bussiness.p_LZV > 0)
                        {
                            if (callaza_a_sParamGET == "S" || callaza_a_sParamGET == "P")
                            {
                                callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_04");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                                lb_Ok = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1;
                            }
                        }

                        if (lb_Ok)
                        {
                            string ls_OHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                            // The record is blocked before any import starts. A new header is
                            // inserted already blocked and its key is read back; an existing
                            // header is blocked through CALLAZA_m_BlokujHlasenie.
                            if (ls_OHLA1 == "")
                            {
                                CALLAZA_m_InsertHlasenie(true);
                                ls_OHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                            }
                            else
                            {
                                CALLAZA_p_Bussiness.CALLAZA_m_BlokujHlasenie(CALLAZA_p_SboForm, ls_OHLA1, true);
                            }                           

                            // "S" opens the import form, "P" runs the bulk import, and "H" imports
                            // inline and refreshes the grid. Only "H" refreshes this form here,
                            // and its finally block releases the freeze even if the import throws.
                            switch (callaza_a_sParamGET)
                            {
                                case "S":
                                    CALLAZA_m_Import();
                                    break;
                                case "P":
                                    CALLAZA_p_Bussiness.CALLAZA_m_BulkImport(ls_OHLA1, CALLAZA_GlobalVars.callaza_glo_sGlobalTok, this.CALLAZA_p_Items.Item("CALLAZA_CMES").CALLAZA_p_ValueConverted, this.CALLAZA_p_Items.Item("CALLAZA_CROK").CALLAZA_p_ValueConverted, CALLAZA_p_SboForm);
                                    break;
                                case "H":
                                    {
                                        CALLAZA_p_SboForm.Freeze(true);
                                        try
                                        {
                                            CALLAZA_p_Bussiness.m_ImportX(ls_OHLA1, CALLAZA_GlobalVars.callaza_glo_sGlobalTok, this.CALLAZA_p_Items.Item("CALLAZA_CMES").CALLAZA_p_ValueConverted, this.CALLAZA_p_Items.Item("CALLAZA_CROK").CALLAZA_p_ValueConverted, CALLAZA_p_SboForm);
                                            CALLAZA_p_Bussiness.m_RefreshGrid(CALLAZA_p_SboForm, ls_OHLA1, _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);
                                            CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(CALLAZA_p_SboForm);
                                        }
                                        finally
                                        {
                                            CALLAZA_p_SboForm.Freeze(false);
                                            CALLAZA_p_SboForm.Update();
                                        }
                                        base.CALLAZA_m_ModeOk();
                                        CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                                    }
                                    break;
                            }                            
                        }
                    }
                    else
                    {
                        callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// After the blocked check, asks for confirmation with message 2, then cumulates by the
        /// CALLAZA_CSH type. For "S" and "H", the resulting row count is compared with p_LRH
        /// afterwards; "P" skips that check.
        /// </summary>
        private void CALLAZA_m_ExecKumul(string callaza_a_sParamGET)
        {
            if (String.IsNullOrEmpty(callaza_a_sParamGET))
            {
                callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecKumul_01");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                return;
            }
            try
            {
                bool lb_KumDHK = false;
                int li_KumRows = 0;
                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie())
                {
                    int li_Res = CALLAZA_p_Bussiness.CALLAZA_m_SetMessageBox(2, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                    if (li_Res == 1)
                    {
                        string ls_OHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

                        switch (callaza_a_sParamGET)
                        {
                            case "S":
                                CALLAZA_m_KumulaciaPoloziek(ref li_KumRows);
                                break;
                            case "P":
                                CALLAZA_p_Bussiness.CALLAZA_m_BulkKumul(ls_OHLA1, CALLAZA_p_SboForm);
                                break;
                            case "H":
                                {
                                    // On failure li_KumRows stays 0 unless m_KumulaciaX sets
                                    // lb_KumDHK. In that case the current grid rows are counted,
                                    // so the limit check still runs.
                                    if (CALLAZA_p_Bussiness.m_KumulaciaX(ls_OHLA1, ref lb_KumDHK))
                                    {
                                        CALLAZA_p_SboForm.Freeze(true);
                                        CALLAZA_p_Bussiness.m_RefreshGrid(CALLAZA_p_SboForm, ls_OHLA1, _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);
                                        li_KumRows = _dtDataTable.Rows.Count;
                                        CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(CALLAZA_p_SboForm);
                                        CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(CALLAZA_p_SboForm, ls_OHLA1);
                                        CALLAZA_p_SboForm.Freeze(false);
                                        CALLAZA_p_SboForm.Update();
                                        base.CALLAZA_m_ModeOk();
                                        CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                                    }
                                    else
                                    {
                                        if (lb_KumDHK)
                                        {
                                            li_KumRows = _dtDataTable.Rows.Count;
                                        }
                                    }
                                }
                                break;
                        }

                        if (callaza_a_sParamGET != "P")
                        {
                            //Kontrola max poctu riadkov hlasenia
                            if (li_KumRows > CALLAZA_p_Bussiness.p_LRH)
                            {
                                // Example: p_LRH of 100, 130 rows and m_GetLastCISH returning 3
                                // put "100" in %par2% and "4" in %par3%, while %par1% becomes a
                                // line break. If the user agrees and m_RedukujHlasenie succeeds,
                                // the grid, line count and sums are refreshed.
                                int li_GetCISH = CALLAZA_p_Bussiness.m_GetLastCISH(ls_OHLA1);
                                callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecKumul_02");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", CALLAZA_p_Bussiness.p_LRH.ToString());
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", (li_GetCISH + 1).ToString());
                                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                                {
                                    if (CALLAZA_p_Bussiness.m_RedukujHlasenie(ls_OHLA1))
                                    {
                                        CALLAZA_p_SboForm.Freeze(true);
                                        CALLAZA_p_Bussiness.m_RefreshGrid(CALLAZA_p_SboForm, ls_OHLA1, _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);
                                        CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(CALLAZA_p_SboForm);
                                        CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(CALLAZA_p_SboForm, ls_OHLA1);
                                        CALLAZA_p_Bussiness.m_RefreshSUMH(CALLAZA_p_SboForm, ls_OHLA1);
                                        CALLAZA_p_SboForm.Freeze(false);
                                        CALLAZA_p_SboForm.Update();
                                        base.CALLAZA_m_ModeOk();
                                        CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Uses the same type dispatch as cumulation, but with no confirmation and no row limit
        /// check. This form is refreshed here only for "H", after CALLAZA_m_RozKumulaciaX returns
        /// true.
        /// </summary>
        private void CALLAZA_m_ExecRozKumul(string callaza_a_sParamGET)
        {
            if (String.IsNullOrEmpty(callaza_a_sParamGET))
            {
                callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecRozKumul_01");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                return;
            }
            try
            {
                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie())
                {
                    string ls_OHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

                    switch (callaza_a_sParamGET)
                    {
                        case "S":
                            CALLAZA_m_RozKumulaciaPoloziek();
                            break;
                        case "P":
                            CALLAZA_p_Bussiness.CALLAZA_m_BulkRozKumul(ls_OHLA1, CALLAZA_p_SboForm);
                            break;
                        case "H":
                            if (CALLAZA_p_Bussiness.CALLAZA_m_RozKumulaciaX(ls_OHLA1))
                            {
                                CALLAZA_p_SboForm.Freeze(true);
                                CALLAZA_p_Bussiness.m_RefreshGrid(CALLAZA_p_SboForm, ls_OHLA1, _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);
                                CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(CALLAZA_p_SboForm);
                                CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(CALLAZA_p_SboForm, ls_OHLA1);
                                CALLAZA_p_SboForm.Freeze(false);
                                CALLAZA_p_SboForm.Update();
                                base.CALLAZA_m_ModeOk();
                                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                            }
                            break;
                    }
                }
                else
                {
                    callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Tests the lines and, when requested, runs the ID check after a passing test. The type
        /// check comes first, then the blocked check.
        /// </summary>
        private void CALLAZA_m_ExecTest(string callaza_a_sParamGET, bool a_bMsg)
        {
            if (String.IsNullOrEmpty(callaza_a_sParamGET))
            {
                callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecTest_01");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                return;
            }

            //spustenie testu kontroly poloziek
            bool lb_Test = false;
            bool lb_NastavitVisibility = false;

            try
            {
                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie())
                {
                    // The ID check is requested when CALLAZA_BKIP is enabled and CALLAZA_HKIP is
                    // "Y". CALLAZA_BKIP is then disabled during the run and enabled again in
                    // finally, even on error.
                    if (this.CALLAZA_p_Items.Item("CALLAZA_BKIP").CALLAZA_p_SboItem.Enabled && this.CALLAZA_p_Items.Item("CALLAZA_HKIP").CALLAZA_p_ValueConverted == "Y")
                    {
                        lb_NastavitVisibility = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_BKIP").CALLAZA_p_SboItem.Enabled = false;
                    }

                    string ls_OHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

                    switch (callaza_a_sParamGET)
                    {
                        case "S":
                            // For "S" and "H", messages show only when a_bMsg is true and no ID
                            // check follows. Example: a_bMsg true with the check requested tests
                            // silently; a_bMsg false passes false.
                            if (a_bMsg)
                            {
                                 lb_Test = CALLAZA_m_Test(!lb_NastavitVisibility);
                            }
                            else
                            {
                                lb_Test = CALLAZA_m_Test(false);
                            }
                            break;
                        case "P":
                            // "P" leaves lb_Test false, so no ID check follows a bulk test; it
                            // passes a_bMsg unchanged.
                            CALLAZA_p_Bussiness.CALLAZA_m_BulkTest(ls_OHLA1, "0", "H", a_bMsg, CALLAZA_p_SboForm);
                            break;
                        case "H":
                            lb_Test = CALLAZA_p_Bussiness.m_TestX(ls_OHLA1, "0", "H", a_bMsg ? !lb_NastavitVisibility : false);
                            break;

                    }
                }
                else
                {
                        callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }

                // The check runs only after a passing test, when it was requested and no check is
                // already running. Its last argument is false here and true from the CALLAZA_BKIP
                // button.
                if (lb_Test && lb_NastavitVisibility && !_bThreadOverenieICDPH)
                {
                    if (_bGridSort)
                    {
                        _sboGrid.Columns.Item(_htGridMapping[_sColUidDefault].ToString()).TitleObject.Sort(BoGridSortType.gst_Ascending);
                    }
                    CALLAZA_p_Bussiness.m_OverenieICDPH(this, CALLAZA_p_SboForm, _sGrid, CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString(), ref _htGridMapping, "S_CALLAZA_IDOP", ref _alPlatneICDPH, ref _alNEPlatneICDPH, ref _alNEOvereneICDPH, false);
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                if (lb_NastavitVisibility)
                {
                    this.CALLAZA_p_Items.Item("CALLAZA_BKIP").CALLAZA_p_SboItem.Enabled = true;
                }
            }

        }
        #region Plodvozove udaje
        /// <summary>
        /// Prepares the hand-off to CALLAZA_FZPOB and opens it, with "DATA" set to the same _htPob
        /// instance. _bActiveFZPOB is set false here; only the CALLAZA_p_ActiveFZPOB setter can
        /// make it true, and the next FORM_ACTIVATE then reads the selection back. Errors are shown
        /// in a message box, not thrown.
        /// </summary>
        private void m_GetFZPOB()
        {
            try
            {
                //nastavovanie hodnot pre FZPOB, ktorie sa vrati spat na aktivaciu
                if (_htFParamsFZPOB.Count == 0)
                {
                    // Both keys are added only on the first call; later calls overwrite their
                    // values.
                    _htFParamsFZPOB.Add("DATA", "");
                    _htFParamsFZPOB.Add("SELECT", "");
                }
                _htFParamsFZPOB["DATA"] = _htPob;
                // The branch query template is filled with the company user name.
                _htFParamsFZPOB["SELECT"] = callaza_i_sSelectOBPL.Replace("callaza_parameter", CALLAZA_p_SboCompany.UserName);

                //nastavenie flagu, pri otvoreni a zatvoreni formy pre party
                _bActiveFZPOB = false;

                //setovanie nadradenej tabluky, podla ktorej sa zostavi form a potom sa ulozi do xml
                base.CALLAZA_p_CallerForm = this;
                // The caller form is set before creation. This CreateForm call leaves out the
                // third argument used elsewhere in this form.
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB", this);
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
        }
        #endregion Plodvozove udaje
        #endregion Private
    }
}
