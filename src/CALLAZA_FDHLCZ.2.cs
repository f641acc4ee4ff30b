/*
 * Drives the SAP Business One form that edits one report header from the CALLAZA_IOHLA user table
 * together with its item grid. On load it shows either an existing report or a new blank one, and
 * it routes button presses to insert, update, delete, cumulate, decumulate, import, test, print,
 * lock, unlock and branch-picking actions. Most of the work goes to the add-on's business object
 * and to stored procedures named from the add-on prefix and code. SQL templates are read from XML
 * in the constructor, and their placeholders are replaced when each query runs. State is shared
 * with other forms through CALLAZA_GlobalVars and through public properties, such as the
 * branch-picker parameters and the three ICDPH verification lists. Each ItemEvent override does
 * its own work inside a try whose errors are dropped, then calls the base handler.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;

using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Collection;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FDHLCZ : CALLAZA_Form
    {
        #region Declaration parameters

        #region Pomocne objekty a premene
        /// <summary>
        /// Hashtable pre uchovanie prvkov ktore zabezpecia priamu nativnu zmenu velkosti stlpcov na Resize Event-e
        /// </summary>
        private Hashtable _htResize;
        #endregion

        #endregion

        #region Konstruktor
        /// <summary>
        /// Every reference field is given a fresh empty value before the SQL templates are loaded,
        /// so no handler meets a null Hashtable or ArrayList. The order matters:
        /// CALLAZA_p_Bussiness reads callaza_i_clsAddOn, so that field must be assigned before the
        /// template lookups that use it.
        /// </summary>
        public CALLAZA_FDHLCZ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(  callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName = "CALLAZA_FDHLCZ";
            callaza_i_sErrMsg = string.Empty;
            _htResize = new Hashtable();

            // Target table for CALLAZA_m_InsertHlasenie and CALLAZA_m_UpdateHlasenie, and the
            // table named in every additive value they add.
            callaza_i_sUserTableName = "CALLAZA_IOHLA";
            // Stays "0" until the CALLAZA_NOSPR button copies the CALLAZA_EOSPR field into it just
            // before the FDSPR form opens. The value is exposed through CALLAZA_p_IdOSPR.
            callaza_i_sIdOSPR = "0";
            callaza_i_sRptName = "";
            callaza_i_sRptLocation = "";
            callaza_i_htRptParams = new Hashtable();
            _htParamGET = new Hashtable();

            // One UID serves both as the grid item on the form and as the DataTable added for it
            // at load time.
            _sGrid = "CALLAZA_GHLCZ";

            _htFParamsFZPOB = new Hashtable();
            _htPob = new Hashtable();
            _sPob = "";

            _alPlatneICDPH = new ArrayList();
            _alNEPlatneICDPH = new ArrayList();
            _alNEOvereneICDPH = new ArrayList();
            // A logical column key, not a grid column UID. Callers pass it through _htGridMapping
            // to find the real column used for sorting.
            _sColUidDefault = "S_CALLAZA_CISR";

            callaza_i_sSelectNewHlasenie = "";
            callaza_i_sSelectHlasenie = "";
            callaza_i_sSelectPolozky = "";
            callaza_i_sSelectColKurz = "";
            callaza_i_sSelectOBPL = "";
            _sSelectORTT = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Templates are selected by index from this form's SQL source file. Index 1 is the
            // query for a new report and index 2 is the query for an existing one. Both have the
            // text "callaza_parameter" replaced before they run.
            callaza_i_sSelectNewHlasenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectHlasenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            // The items query alone comes from a shared CALLAZA_Bussiness source file. Its path is
            // built from the add-on's SQL directory and extension.
            callaza_i_sSelectPolozky = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_Bussiness" + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 9);
            callaza_i_sSelectColKurz = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectOBPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            // The index-6 template has the slot "callaza_parameter(YYYYMM)", which
            // CALLAZA_m_ExecImport fills before it runs the query for the H direction.
            _sSelectORTT = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Property pre potomkov
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Property pre potomkov
        /// Analogia ako v predchadzajucom pripade
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Resolved through the add-on on every read, so the form always uses whatever business
            // object the add-on holds at that moment.
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Read-only. It returns "0" until the CALLAZA_NOSPR button stores the CALLAZA_EOSPR value
        /// in it.
        /// </summary>
        public string CALLAZA_p_IdOSPR
        {
            get { return callaza_i_sIdOSPR; }
        }

        /// <summary>
        /// The form load clears this table and seeds it with the keys "code" and "value", each set
        /// to an empty string.
        /// </summary>
        public Hashtable CALLAZA_p_ParamGET
        {
            set { _htParamGET = value; }
            get { return _htParamGET; }
        }

        public bool CALLAZA_p_ActivatedGET
        {
            set { callaza_i_bActivatedGET = value; }
            get { return callaza_i_bActivatedGET; }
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
        /// Parameter table for the branch picker. m_GetFZPOB fills the "DATA" key with _htPob and
        /// the "SELECT" key with the branch query. The activate handler reads "DATA" back.
        /// </summary>
        public Hashtable CALLAZA_p_FParamsFZPOB
        {
            get { return _htFParamsFZPOB; }
        }

        /// <summary>
        /// Write-only switch. The next activate handler rebuilds the branch fields only while this
        /// is true, and it resets the switch to false at once.
        /// </summary>
        public bool CALLAZA_p_ActiveFZPOB
        {
            set { _bActiveFZPOB = value; }
        }

        /// <summary>
        /// The branch value built by m_SetValueFZPOB, or an empty string when no branches are
        /// selected.
        /// </summary>
        public string CALLAZA_p_Pob
        {
            get { return _sPob; }
        }

        /// <summary>
        /// Filled through the ref arguments of each m_RefreshGrid call, so it reflects the most
        /// recent grid refresh.
        /// </summary>
        public DataTable p_DataTable
        {
            get { return _dtDataTable; }
        }

        /// <summary>
        /// Also filled by m_RefreshGrid through a ref argument, in the same call that rebuilds
        /// _dtDataTable and _htGridMapping.
        /// </summary>
        public DataRow[] p_GridParam
        {
            get { return _drcGridParam; }
        }

        /// <summary>
        /// While this flag is true, neither the CALLAZA_BKIP handler nor CALLAZA_m_ExecTest starts
        /// another ICDPH verification. Closing the form resets it to false.
        /// </summary>
        public bool p_ThreadOverenieICDPH
        {
            set { _bThreadOverenieICDPH = value; }
        }

        /// <summary>
        /// The three lists are passed by ref to m_RefreshICDPH and m_OverenieICDPH. If those
        /// methods replace a list, the new instance is what these properties return.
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

        #endregion

        #region Metody - vrstva 2. |. CALLAZA_FDHLCZ


        /// <summary>
        /// Override defaultnej funkcionality z framworku
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Set only when loading fails. The finally block then skips the base load, so the
            // framework never finishes loading a half-built form.
            bool _bResult = false;
            try
            {
                // Records this form's UniqueID in a global so other forms can find the open report
                // form. The activate handler refreshes it, and closing the form clears it.
                CALLAZA_GlobalVars.callaza_glo_FDHLCZ = CALLAZA_p_SboForm.UniqueID;
                _sboGrid = (Grid)CALLAZA_p_SboForm.Items.Item(_sGrid).Specific;
                // Adds a DataTable under the same UID as the grid. Later m_RefreshGrid calls
                // receive it by ref.
                _sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Add(_sGrid);

                //1. Definuj valid values Comboboxov
                base.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.get_Item("CALLAZA_CTOK").CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CTOK", false);
                // The remaining combo boxes get their valid values in the same way, from a
                // database source keyed by form name and item UID.
                base.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.get_Item("CALLAZA_CMES").CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CMES", false);
                base.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.get_Item("CALLAZA_CZJED").CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CZJED", false);
                base.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.get_Item("CALLAZA_CFC").CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CFC", false);
                base.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.get_Item("CALLAZA_CSTAV").CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CSTAV", false);

                //3. nastav edit text pre import sharepointu
                CALLAZA_p_Items.get_Item("CALLAZA_EBULK").CALLAZA_p_ValueConverted = "N";

                //4. Visualizacia textu o pobociek
                if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
                {
                    // The branch checkbox and branch button are shown only when branches are
                    // enabled. The existing-report load later turns the checkbox on only when it
                    // is visible.
                    CALLAZA_p_Items.get_Item("CALLAZA_HPob").CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items.get_Item("CALLAZA_BPob").CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    CALLAZA_p_Items.get_Item("CALLAZA_HPob").CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items.get_Item("CALLAZA_BPob").CALLAZA_p_SboItem.Visible = false;
                }

                //5. Priprav GET parametre
                _htParamGET.Clear();
                // Both keys must exist before any code reads this table, since Hashtable.Add
                // throws if a key is added twice. The Clear call just above makes reloading safe.
                _htParamGET.Add("code", "");
                _htParamGET.Add("value", "");

                // A global flag set elsewhere chooses the path. When it is true, the report named
                // by callaza_glo_sCisloHlasenia is opened. Otherwise a blank report is prepared
                // for the current user.
                if (CALLAZA_GlobalVars.callaza_FZHLA_sZdroj) { CALLAZA_m_LoadFormExist(); }
                else { CALLAZA_m_LoadFormNew(); }
            }
            catch (Exception callaza_a_clsErr)
            {
                _bResult = true;
                // The original message is kept and the form and method name are put in front of
                // it.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_FormLoadEvent :: " + callaza_a_clsErr.Message);
            }
            finally { if (!_bResult) { base.CALLAZA_m_FormLoadEvent(); } }
        }

        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The first resize records the baseline. Every later resize moves CALLAZA_EPB's
                // width by the same amount as the client width. For example, a baseline client
                // width of 800 and a field width of 300 give 300 + (950 - 800) = 450 when the
                // client area grows to 950.
                if (_bResize)
                {
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Width = (int)_htResize["CALLAZA_EPB_W"] + (CALLAZA_p_SboForm.ClientWidth - (int)_htResize["FORM_CW"]);

                }
                else
                {
                    // These Add calls run only once, because the flag set just below sends every
                    // later resize to the other branch. A second Add with the same key would
                    // throw.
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
            try
            {
                // Re-registered on every activation, so the global always holds the UniqueID of
                // the report form that was activated last.
                CALLAZA_GlobalVars.callaza_glo_FDHLCZ = CALLAZA_p_SboForm.UniqueID;
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // Runs only after CALLAZA_p_ActiveFZPOB has been set to true. Resetting it at once
                // keeps later activations from rebuilding the branch fields again.
                if (_bActiveFZPOB)
                {
                    _bActiveFZPOB = false;
                    // The checkbox, the text field and _sPob are cleared first. If the picker
                    // returns no branches they stay empty.
                    CALLAZA_p_Items.get_Item("CALLAZA_HPob").CALLAZA_p_ValueConverted = "N";
                    CALLAZA_p_Items.get_Item("CALLAZA_EPob").CALLAZA_p_ValueConverted = "";
                    _sPob = "";

                    // The same Hashtable instance that m_GetFZPOB stored under "DATA", so its keys
                    // are the branches picked in the branch form.
                    Hashtable _htDataPob = (Hashtable)_htFParamsFZPOB["DATA"];

                    if (_htDataPob.Count > 0)
                    {
                        // The keys are sorted so the stored text does not depend on Hashtable
                        // order. For example, the keys "B2" and "A1" become "A1|B2|", and the trim
                        // below turns that into "A1|B2".
                        ArrayList _alZoznamPobociek = new ArrayList(_htDataPob.Keys);
                        _alZoznamPobociek.Sort();
                        int _iPocet = 0;
                        string _sPobocky = "";
                        foreach (string _sItem in _alZoznamPobociek)
                        {
                            _iPocet++;
                            _sPobocky += _sItem + "|";
                        }

                        // Removes only the trailing separator. The outer Count > 0 check means at
                        // least one key was appended.
                        if (_sPobocky != "")
                        {
                            _sPobocky = (string)_sPobocky.Substring(0, _sPobocky.Length - 1);
                        }

                        CALLAZA_p_Items.get_Item("CALLAZA_EPob").CALLAZA_p_ValueConverted = _sPobocky;
                        CALLAZA_p_Items.get_Item("CALLAZA_HPob").CALLAZA_p_ValueConverted = "Y";
                        // The checkbox is set to "Y" before the branch value is rebuilt from the
                        // picked branches.
                        _sPob = CALLAZA_p_Bussiness.m_SetValueFZPOB(_htPob);
                    }
                }


            }
            catch { }
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // With an empty item collection, get_Item has nothing to find, so no focused item
                // is recorded.
                if (CALLAZA_p_Items.Count > 0)
                {
                    // Grid items, whose UIDs contain "CALLAZA_G", are not recorded as the focused
                    // item.
                    if (pVal.ItemUID.IndexOf("CALLAZA_G") == -1)
                    {
                        CALLAZA_p_FocusedItem = CALLAZA_p_Items.get_Item(pVal.ItemUID);
                    }
                }
            }
            catch { }
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Ak je triedeny stlpec S_CALLAZA_CISR tak zrus sort
                if (pVal.ColUID == _htGridMapping[_sColUidDefault].ToString())
                {
                    //..zrus spravanie DEFAULT 
                    _bGridSort = false;
                }
                else
                {
                    //..ponechaj pacne spravanie
                    _bGridSort = true;
                }
            }
            catch { }
            // The decision made above is stored in _bGridSort. Before an ICDPH verification, the
            // grid is re-sorted on the default column only when that flag is true.
            base.CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // ItemChanged is false when the combo value did not actually change, so a plain
                // re-selection does not mark the field as modified.
                if (pVal.ItemChanged)
                {
                    //Ak nenastala situacia onLoad uloz pre zmeneny control priznak ValueChanged
                    if (pVal.ItemUID.IndexOf("CALLAZA_G") == -1)
                    {
                        // The ValueChanged flags feed CALLAZA_p_ItemsChanged, which is the item
                        // set CALLAZA_m_UpdateHlasenie writes back.
                        CALLAZA_p_Items.get_Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
                    }

                    //Pri zmene mesiaca alebo roka nastav cislo hlasenia
                    switch (pVal.ItemUID)
                    {
                        // Changing the month or the year recalculates the report number on the
                        // form, because the number depends on the period.
                        case "CALLAZA_CMES": CALLAZA_p_Bussiness.CALLAZA_m_SetCisloHlasenia(CALLAZA_p_SboForm); break;
                        case "CALLAZA_CROK": CALLAZA_p_Bussiness.CALLAZA_m_SetCisloHlasenia(CALLAZA_p_SboForm); break;
                    }
                }
            }
            catch { }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged)
                {
                    //Ak nenastala situacia onLoad uloz pre zmeneny control priznak ValueChanged
                    if (pVal.ItemUID.IndexOf("CALLAZA_G") == -1)
                    {
                        CALLAZA_p_Items.get_Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
                    }

                    switch (pVal.ItemUID)
                    {
                        // A changed CALLAZA_EOSJ value also recalculates the report number, just
                        // as a change of period does.
                        case "CALLAZA_EOSJ": CALLAZA_p_Bussiness.CALLAZA_m_SetCisloHlasenia(CALLAZA_p_SboForm); break;
                    }
                }
            }
            catch { }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                //Click na vybrany riadok v Gride
                if ((pVal.ItemUID == "CALLAZA_GHLCZ") && (pVal.Row > -1))
                {
                    // GetDataTableRowIndex turns the visible grid row into its DataTable row, so
                    // the stored key stays right after sorting. Row -1 is excluded by the check
                    // above.
                    CALLAZA_GlobalVars.callaza_FDHLCZ_sEHLA1 = _sboDataTable.GetValue(_htGridMapping["S_CALLAZA_HLA1"], _sboGrid.GetDataTableRowIndex(pVal.Row)).ToString();
                }
            }
            catch { }
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                //Double Click na vybrany riadok v Gride
                if ((pVal.ItemUID == "CALLAZA_GHLCZ") && (pVal.Row > -1))
                {
                    //bacha => ak je hlasenie zablokovane tak nesmies pouzivat DoubleClick na detail Riadka
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(CALLAZA_p_Items.get_Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                    {
                        // The row's HLA1 key is stored globally and also passed on, so the item
                        // form can open that row.
                        string _sHLA1 = _sboDataTable.GetValue(_htGridMapping["S_CALLAZA_HLA1"], _sboGrid.GetDataTableRowIndex(pVal.Row)).ToString();
                        CALLAZA_GlobalVars.callaza_FDHLCZ_sEHLA1 = _sHLA1;
                        CALLAZA_m_DetailRiadkaFDHLCZ(_sHLA1);
                    }
                }
            }
            catch { }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Records which form raised the press before any case runs, so forms opened below
                // can tell where they were called from.
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;

                switch (pVal.ItemUID)
                {
                    #region 1. MENU HLASENIA
                    case "5":
                        // The report must not be locked. In addition, the period must not need
                        // customs-rate handling, or CALLAZA_m_ExistColneKurzy must return true,
                        // which happens when rates exist or the user confirms going on without
                        // them.
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(CALLAZA_p_Items.get_Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted) && (!CALLAZA_p_Bussiness.CALLAZA_m_ManageColnyKurz(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CROK").ToString(), CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CMES").ToString()) || CALLAZA_m_ExistColneKurzy()))
                        {
                            CALLAZA_GlobalVars.callaza_FDHLO_sCISHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECISH").ToString();
                            CALLAZA_GlobalVars.callaza_FDHLCZ_sStavHlasenia = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CSTAV").ToString();
                            string _sHlaKey = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                            // Without a key, or with no items yet, the earlier reports are checked
                            // first. A report with items opens its item form directly.
                            if ((_sHlaKey == "") || (CALLAZA_p_Bussiness.CALLAZA_m_GetPocetPoloziek(_sHlaKey) == 0))
                            {
                                if (CALLAZA_p_Bussiness.CALLAZA_m_TestPredoslychHlaseni(CALLAZA_p_SboForm))
                                {
                                    // A missing header is inserted unlocked first, so the item
                                    // form opens against a saved key.
                                    if (_sHlaKey == "") { CALLAZA_m_InsertHlasenie(false); }
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLCZ", this, true);
                                }
                            }
                            else { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLCZ", this, true); }
                        }
                        break;
                    case "6":
                        //KUMULACIA 
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(CALLAZA_p_Items.get_Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                        {
                            CALLAZA_m_GetOperType("K");
                        }
                        break;
                    case "13":
                        //ROZKUMULACIA 
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(CALLAZA_p_Items.get_Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                        {
                            CALLAZA_m_GetOperType("R");
                        }
                        break;
                    case "7":
                        //VYMAZANIE
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(CALLAZA_p_Items.get_Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                        {
                            CALLAZA_m_DeleteHlasenie();
                        }
                        break;
                    case "10":
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(CALLAZA_p_Items.get_Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                        {
                            // Printing is allowed only in OK mode. In any other mode a localized
                            // message explains that the report cannot be printed.
                            if (CALLAZA_p_SboForm.Mode == BoFormMode.fm_OK_MODE)
                            {
                                try
                                {
                                    //definuj report
                                    callaza_i_sRptName = "HlaseniCZ";
                                    callaza_i_sRptLocation = "";
                                    callaza_i_htRptParams = new Hashtable();
                                    // The report gets the company database name and the current
                                    // header key as its two parameters.
                                    callaza_i_htRptParams.Add("Schema@", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                                    callaza_i_htRptParams.Add("DocKey@", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString());

                                    //vytvor v pozadi Thread 
                                    Thread _thrThreadTlac = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                                    // CALLAZA_m_ThreadTlac reads the report fields set above
                                    // rather than taking arguments, so the fields must be filled
                                    // before Start. The single-threaded apartment lets the
                                    // COM-based viewer run on its own thread while this handler
                                    // returns.
                                    _thrThreadTlac.SetApartmentState(ApartmentState.STA);
                                    _thrThreadTlac.Start();
                                }
                                catch (Exception callaza_a_clsErr)
                                {
                                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + callaza_a_clsErr.Message, 1, "", "", "");
                                }
                            }
                            //neda sa tlatit
                            else
                            {
                                // The message text comes from the language resources, keyed by
                                // add-on code, form name and message ID.
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        break;
                    #endregion

                    case "11":
                        //TEST
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(CALLAZA_p_Items.get_Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted) && (!CALLAZA_p_Bussiness.CALLAZA_m_ManageColnyKurz(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CROK").ToString(), CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CMES").ToString()) || CALLAZA_m_ExistColneKurzy()))
                        {
                            // Uses the same lock and customs-rate gate as case "5", then runs the
                            // import in the direction chosen in CALLAZA_CSH.
                            CALLAZA_m_GetOperType("I");
                        }
                        break;

                    #region 3. Detailove informacie o hlaseniach
                    #region OSJ
                    case "CALLAZA_BSJ":
                        // Both buttons open the same FZSJ form. The global "N" or "Y" flag set
                        // before opening tells that form which mode to use.
                        CALLAZA_GlobalVars.callaza_FDSJ_sZastupca = "N";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZSJ", this, true);
                        break;
                    #endregion

                    #region Zastupce
                    case "CALLAZA_BZAS":
                        CALLAZA_GlobalVars.callaza_FDSJ_sZastupca = "Y";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZSJ", this, true);
                        break;
                    #endregion

                    #region Kontaktna osoba
                    case "CALLAZA_BKO":
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZKO", this, true);
                        break;
                    #endregion

                    #region OSJ
                    case "CALLAZA_NOSJ":
                        // CALLAZA_NOSJ and CALLAZA_NOZ both open FDSJ through the same global.
                        // Only the source field differs: CALLAZA_EOSJ or CALLAZA_EOZ.
                        CALLAZA_GlobalVars.callaza_FDSJ_sOSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOSJ").ToString();
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSJ", this, true);
                        break;
                    #endregion

                    #region OZ
                    case "CALLAZA_NOZ":
                        CALLAZA_GlobalVars.callaza_FDSJ_sOSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOZ").ToString();
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSJ", this, true);
                        break;
                    #endregion

                    #region OKO
                    case "CALLAZA_NOKO":
                        CALLAZA_GlobalVars.CALLAZA_FDKO_sOKO = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOKO").ToString();
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKO", this, true);
                        break;
                    #endregion

                    #region OSPR
                    case "CALLAZA_NOSPR":
                        // Stored in an instance field rather than a global, so the FDSPR form can
                        // read it through CALLAZA_p_IdOSPR.
                        callaza_i_sIdOSPR = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOSPR").ToString();
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSPR", this, true);
                        break;
                    #endregion
                    #endregion

                    #region 4. BUTTON TEST
                    case "CALLAZA_BTST":
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(CALLAZA_p_Items.get_Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                        {
                            CALLAZA_m_GetOperType("C");
                        }
                        break;
                    #endregion

                    #region 5.BLOKOVANIE
                    case "CALLAZA_BBLK":
                        // After this call the lock button is both disabled and hidden, so it
                        // cannot be pressed a second time.
                        CALLAZA_p_Bussiness.CALLAZA_m_BlokujHlasenie(CALLAZA_p_SboForm, CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString(), false);
                        CALLAZA_p_Items.get_Item("CALLAZA_BBLK").CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items.get_Item("CALLAZA_BBLK").CALLAZA_p_SboItem.Visible = false;
                        break;
                    #endregion

                    #region 6.ODBLOKOVANIE
                    case "CALLAZA_BODB":
                        // The unlock runs only when the report is not locked and m_UvolniHlasenie
                        // succeeds. The refresh below runs only when both hold.
                        if ((!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(CALLAZA_p_Items.get_Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted)) && (CALLAZA_p_Bussiness.m_UvolniHlasenie(CALLAZA_p_SboForm, CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString())))
                        {
                            CALLAZA_GlobalVars.callaza_FDHLCZ_sStavHlasenia = CALLAZA_p_Items.get_Item("CALLAZA_CSTAV").CALLAZA_p_ValueConverted;
                            CALLAZA_GlobalVars.callaza_glo_sStavHlasenia = CALLAZA_GlobalVars.callaza_FDHLCZ_sStavHlasenia;
                            CALLAZA_m_DisableItems(CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia, CALLAZA_GlobalVars.callaza_glo_sStavHlasenia, CALLAZA_GlobalVars.callaza_glo_sFC);

                            // The test button is enabled only when FC is "O" or "M" and the state
                            // is "R". For example, FC "N" disables it whatever the state is.
                            CALLAZA_p_Items.get_Item("CALLAZA_BTST").CALLAZA_p_SboItem.Enabled = (CALLAZA_GlobalVars.callaza_glo_sFC == "O" || CALLAZA_GlobalVars.callaza_glo_sFC == "M") && (CALLAZA_GlobalVars.callaza_FDHLCZ_sStavHlasenia == "R");
                            if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok != "A")
                            {
                                CALLAZA_p_Items.get_Item("CALLAZA_BKIP").CALLAZA_p_SboItem.Enabled = CALLAZA_p_Items.get_Item("CALLAZA_BTST").CALLAZA_p_SboItem.Enabled;
                                CALLAZA_p_Items.get_Item("CALLAZA_HKIP").CALLAZA_p_SboItem.Enabled = CALLAZA_p_Items.get_Item("CALLAZA_BTST").CALLAZA_p_SboItem.Enabled;
                                CALLAZA_p_Items.get_Item("CALLAZA_HKIP").CALLAZA_p_ValueConverted = "N";
                            }
                            //refreshni stav formulara
                            if (CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
                            {
                                // A programmatic press of button "1" in update mode sends this
                                // form through its own save path once more.
                                CALLAZA_p_SboForm.Items.Item("1").Click(BoCellClickType.ct_Regular);
                            }
                        }
                        break;
                    #endregion

                    #region 7. BUTTON IMPORT A OVERENIE
                    case "CALLAZA_BKIP":
                        // The flag guards against starting a second verification while one is
                        // still running. The trailing true argument marks this as the direct
                        // button path, and the call from CALLAZA_m_ExecTest passes false.
                        if (!_bThreadOverenieICDPH)
                        {
                            if (_bGridSort)
                            {
                                // Unless the user last sorted by the default column, the grid is
                                // first sorted ascending on that column.
                                _sboGrid.Columns.Item(_htGridMapping[_sColUidDefault].ToString()).TitleObject.Sort(BoGridSortType.gst_Ascending);
                            }
                            CALLAZA_p_Bussiness.m_OverenieICDPH(this, CALLAZA_p_SboForm, _sGrid, CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString(),
                                                           ref _htGridMapping, "S_CALLAZA_IDOP", ref _alPlatneICDPH, ref _alNEPlatneICDPH, ref _alNEOvereneICDPH, true);
                        }
                        break;
                    #endregion

                    #region update mode
                    case "1":
                        // FormMode 3 is add mode, 2 is update mode and 1 is OK mode. Every branch
                        // requires the report to be unlocked.
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(CALLAZA_p_Items.get_Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                        {
                            // ADD_MODE 
                            if ((pVal.FormMode == 3) || (pVal.FormMode == 2))
                            {
                                //hlasenie nie je oprava
                                if ((pVal.FormMode == 3) && (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CFC").ToString() == "N"))
                                {
                                    //a) nulove hlasenie
                                    if (!CALLAZA_p_Bussiness.CALLAZA_m_TestNulovehoHlasenia(CALLAZA_p_SboForm))
                                    {
                                        //b) riadna zadavka
                                        CALLAZA_m_InsertHlasenie(false);
                                        // After a successful add, the form is switched to update
                                        // mode.
                                        CALLAZA_m_ModeUpdate();
                                    }
                                }
                                else
                                {
                                    // Reached in update mode, and in add mode when FC is not "N".
                                    // The save runs only if the check of earlier reports passes.
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_TestPredoslychHlaseni(CALLAZA_p_SboForm))
                                    {
                                        CALLAZA_m_UpdateHlasenie();
                                    }
                                }

                            }
                            // UPDATE MODE
                            else
                            {
                                // A save pressed in OK mode still runs a silent test, but only for
                                // FC "O" with state "R".
                                if ((pVal.FormMode == 1) && (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CFC").ToString() == "O") && (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CSTAV").ToString() == "R"))
                                {
                                    //Od verzie B1 v 1.2f bolo zmienene spravanie programu 
                                    //..teraz je vynutene spustenie na complete testovaci program po kazdom savetu hlasenia
                                    CALLAZA_m_ExecTest(CALLAZA_p_Items.get_Item("CALLAZA_CSH").CALLAZA_p_ValueConverted, false);
                                }
                            }
                        }
                        break;
                    #endregion

                    #region BUTTON POB
                    case "CALLAZA_BPob":
                        // Opens the branch picker. Its result is applied by the activate handler
                        // when this form gets focus again.
                        m_GetFZPOB();
                        break;
                    #endregion

                    #region HPOB
                    case "CALLAZA_HPob":
                        //ak checkbox je zakliknuty
                        if (CALLAZA_p_Items.get_Item(pVal.ItemUID).CALLAZA_p_SboCheckBox.Checked)
                        {
                            m_GetFZPOB();
                        }
                        else
                        {
                            // Unticking the checkbox drops the branch selection in memory. The
                            // CALLAZA_EPob field is not cleared here.
                            _sPob = "";
                            _htPob.Clear();
                        }
                        break;
                        #endregion
                }
            }
            catch { }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // CALLAZA_EBULK is set to "N" on load. The check on close is skipped only when
                // something has changed that field.
                if (CALLAZA_p_Items.get_Item("CALLAZA_EBULK").CALLAZA_p_ValueConverted == "N")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_TestSpravnostiNH(CALLAZA_p_SboForm);
                }
                // Resets the shared flags and globals, so the next report form starts with no
                // running verification and no stale form ID, source form or flow.
                _bThreadOverenieICDPH = false;
                CALLAZA_GlobalVars.callaza_glo_FDHLCZ = "";
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = "";
                CALLAZA_GlobalVars.callaza_glo_sGlobalTok = "";
            }
            catch { }
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        private void CALLAZA_m_LoadFormExist()
        {
            // Set to true only after Freeze(true). If the exception happens before that line, the
            // finally block does not unfreeze a form it never froze.
            bool _bResult = false;
            try
            {
                CALLAZA_p_SboForm.PaneLevel = 1;
                CALLAZA_p_SboForm.Freeze(true);
                _bResult = true;

                //Sprav rozhodujucu Query ktore nam definuje format zocrazenia
                string _sSelectExistHlasenie = callaza_i_sSelectHlasenie.Replace("callaza_parameter", CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia);
                // Loads the header record for the current report number. With AlwaysRefreshRecord
                // set, the data supply rereads the record rather than reusing a cached one.
                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(_sSelectExistHlasenie);
                CALLAZA_p_FormDataSupply.CALLAZA_p_AlwaysRefreshRecord = true;
                CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                //refreshni system variables ktore nam aktivny aktualny Stav Hlasenia
                CALLAZA_GlobalVars.callaza_FDHLCZ_sStavHlasenia = CALLAZA_p_Items.get_Item("CALLAZA_CSTAV").CALLAZA_p_ValueConverted;
                // The state, FC and flow are copied from the loaded fields into globals.
                // CALLAZA_m_DisableItems and the button rules below read those globals.
                CALLAZA_GlobalVars.callaza_glo_sStavHlasenia = CALLAZA_GlobalVars.callaza_FDHLCZ_sStavHlasenia;
                CALLAZA_GlobalVars.callaza_glo_sFC = CALLAZA_p_Items.get_Item("CALLAZA_CFC").CALLAZA_p_ValueConverted;
                //refreshni globalnu premmenu ktora definuje TOK
                CALLAZA_GlobalVars.callaza_glo_sGlobalTok = CALLAZA_p_Items.get_Item("CALLAZA_CTOK").CALLAZA_p_ValueConverted;

                //GRID
                CALLAZA_p_Bussiness.m_RefreshGrid(CALLAZA_p_SboForm, CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia, _sGrid, 1, ref _sboDataTable, ref _dtDataTable,
                                              ref _htGridMapping, ref _drcGridParam);

                //Disable polozku metody kedy Hlasenie je odoslane
                CALLAZA_m_DisableItems(CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia, CALLAZA_GlobalVars.callaza_glo_sStavHlasenia, CALLAZA_GlobalVars.callaza_glo_sFC);


                // This uses the same rule as the unlock path: the test button is enabled only for
                // FC "O" or "M" with state "R".
                CALLAZA_p_Items.get_Item("CALLAZA_BTST").CALLAZA_p_SboItem.Enabled = (CALLAZA_GlobalVars.callaza_glo_sFC == "O" || CALLAZA_GlobalVars.callaza_glo_sFC == "M") && (CALLAZA_GlobalVars.callaza_FDHLCZ_sStavHlasenia == "R");
                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A")
                {
                    // For flow "A" the ICDPH verification button and checkbox are hidden. For any
                    // other flow they follow the test button's enabled state, and the checkbox
                    // starts unticked.
                    CALLAZA_p_Items.get_Item("CALLAZA_BKIP").CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items.get_Item("CALLAZA_HKIP").CALLAZA_p_SboItem.Visible = false;
                }
                else
                {
                    CALLAZA_p_Items.get_Item("CALLAZA_BKIP").CALLAZA_p_SboItem.Enabled = CALLAZA_p_Items.get_Item("CALLAZA_BTST").CALLAZA_p_SboItem.Enabled;
                    CALLAZA_p_Items.get_Item("CALLAZA_HKIP").CALLAZA_p_SboItem.Enabled = CALLAZA_p_Items.get_Item("CALLAZA_BTST").CALLAZA_p_SboItem.Enabled;
                    CALLAZA_p_Items.get_Item("CALLAZA_HKIP").CALLAZA_p_ValueConverted = "N";
                }


                //Klasicky OK MODE
                //1. Nastav na combo SH default hodnotu
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.get_Item("CALLAZA_CSH").CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CSH", false);

                //2. prepni formu do mod ok
                CALLAZA_m_ModeOk();

                //3. BUTTON BLOK
                if (CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(CALLAZA_p_Items.get_Item("CALLAZA_EBLK").CALLAZA_p_ValueConverted))
                {
                    // The lock button is shown and enabled only while the report is locked.
                    CALLAZA_p_Items.get_Item("CALLAZA_BBLK").CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items.get_Item("CALLAZA_BBLK").CALLAZA_p_SboItem.Enabled = true;
                }
                //4. BUTON ODBLOK
                if (CALLAZA_GlobalVars.callaza_FDHLCZ_sStavHlasenia == "O")
                {
                    // State "O" is the one in which CALLAZA_m_DisableItems keeps buttons "1", "7"
                    // and CALLAZA_CSH disabled, and here it also shows the unlock button.
                    CALLAZA_p_Items.get_Item("CALLAZA_BODB").CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items.get_Item("CALLAZA_BODB").CALLAZA_p_SboItem.Enabled = true;
                }

                //5. Pobocky
                if (CALLAZA_p_Items.get_Item("CALLAZA_HPob").CALLAZA_p_SboItem.Visible && CALLAZA_p_Items.get_Item("CALLAZA_EPob").CALLAZA_p_ValueConverted != "")
                {
                    // The stored branch list is parsed back into _htPob, and the branch text is
                    // rebuilt, so the picker opens with the saved selection.
                    CALLAZA_p_Items.get_Item("CALLAZA_HPob").CALLAZA_p_ValueConverted = "Y";
                    _sPob = CALLAZA_p_Bussiness.m_SetValueFZPOB(CALLAZA_p_Items.get_Item("CALLAZA_EPob").CALLAZA_p_ValueConverted, ref _htPob);
                    CALLAZA_p_Items.get_Item("CALLAZA_EPob").CALLAZA_p_SboItem.Visible = true;
                }
            }
            catch (Exception callaza_a_clsErr) { throw callaza_a_clsErr; }
            finally
            {
                // Musi sa vykonat aj v pripade chyby
                // !!! NEMAZAT !!!
                if (_bResult)
                {
                    // Unfreezing and redrawing stay in the finally block so that an error after
                    // Freeze(true) does not leave the form frozen. The status bar is cleared in
                    // every case.
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                }

                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_LoadFormNew()
        {
            try
            {
                CALLAZA_p_SboForm.PaneLevel = 1;

                //Sprav rozhodujucu Query ktore nam definuje format zocrazenia
                string _sSelectNewHlasenie = callaza_i_sSelectNewHlasenie.Replace("callaza_parameter", (CALLAZA_GlobalVars.callaza_glo_sPouzivatel ?? "").Replace("'", "''"));
                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(_sSelectNewHlasenie);
                CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                // The default period is the previous month. When that month comes back as "12",
                // the year is lowered by one, so year N becomes N-1.
                int _iRok = CALLAZA_p_Bussiness.CALLAZA_m_VratAktualnyRok();
                string _sMesiac = CALLAZA_p_Bussiness.CALLAZA_m_VratAktaulnyMesiacMinus1();
                if (_sMesiac == "12") { _iRok--; }

                //refreshni tok formulara
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CTOK", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CMES", _sMesiac);
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CROK", _iRok.ToString());
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CZJED", CALLAZA_GlobalVars.callaza_glo_TypHlasenia);
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EUSER", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);

                //Disable menu

                CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "6");
                // Cumulation ("6"), printing ("10") and decumulation ("13") are disabled until the
                // new report has been saved.
                CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "10");
                CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "13");

                //BUTTON TEST
                CALLAZA_p_Items.get_Item("CALLAZA_BTST").CALLAZA_p_SboItem.Enabled = true;
                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A")
                {
                    CALLAZA_p_Items.get_Item("CALLAZA_BKIP").CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items.get_Item("CALLAZA_HKIP").CALLAZA_p_SboItem.Visible = false;
                }
                else
                {
                    // This flow allows ICDPH verification, so its checkbox starts unticked. The
                    // test button stays enabled for a new report.
                    CALLAZA_p_Items.get_Item("CALLAZA_HKIP").CALLAZA_p_ValueConverted = "N";
                }

                //GRID 
                CALLAZA_p_Bussiness.m_RefreshGrid(CALLAZA_p_SboForm, "0", _sGrid, 1, ref _sboDataTable, ref _dtDataTable,
                                              ref _htGridMapping, ref _drcGridParam);

                //1. Nastav na combo SH default hodnotu
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.get_Item("CALLAZA_CSH").CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CSH", false);

                //2. prepni formu do mod add
                CALLAZA_m_ModeAdd();
            }
            catch (Exception callaza_a_clsErr) { throw callaza_a_clsErr; }
        }

        /// <summary>
        /// Saves the current item-form ID, clears it while CreateForm runs, then puts the saved ID
        /// back. The new item form is created with no item-form ID registered, and the previous
        /// registration survives afterwards.
        /// </summary>
        private void CALLAZA_m_DetailRiadkaFDHLCZ(string a_sValue)
        {
            CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka = a_sValue;

            //pri kazdom otvoreni DetailRiadkaFDHLCZ vyprazdni ID otvoreneho formulara polozky
            string _sChildForm = CALLAZA_GlobalVars.callaza_glo_FDPOLCZ;
            if (CALLAZA_GlobalVars.callaza_glo_FDPOLCZ != "")
            {
                CALLAZA_GlobalVars.callaza_glo_FDPOLCZ = "";
            }

            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLCZ", this, true);

            //!NEMAZAT!
            //VRA NAZAD STARU HODNOTU
            CALLAZA_GlobalVars.callaza_glo_FDPOLCZ = _sChildForm;
        }

        /// <summary>
        /// Builds the list of items that stay enabled, disables every item, then enables that list.
        /// For state "R" with FC "O", the list is every item with "CALLAZA_N" in its UID plus "2",
        /// "10", "1", "7" and CALLAZA_CSH. For state "O", it is only the "CALLAZA_N" items plus "2"
        /// and "10".
        /// </summary>
        private void CALLAZA_m_DisableItems(string callaza_a_sEOHLA, string callaza_a_sStavHlasenia, string callaza_a_sFC)
        {
            try
            {
                ArrayList _alZoznamUnikovNedostupnychItemov = new ArrayList();

                foreach (CALLAZA_Item _clsItem in CALLAZA_p_Items)
                {
                    // Every item whose UID contains "CALLAZA_N" stays enabled, along with buttons
                    // "2" and "10".
                    if (_clsItem.CALLAZA_p_ItemUID.IndexOf("CALLAZA_N") > -1)
                    {
                        _alZoznamUnikovNedostupnychItemov.Add(_clsItem.CALLAZA_p_ItemUID);
                    }
                }

                // Buttons "2" and "10" stay enabled in every state, so the form can still be left
                // and printed.
                _alZoznamUnikovNedostupnychItemov.Add("2");
                _alZoznamUnikovNedostupnychItemov.Add("10");

                // Save ("1") and delete ("7") stay enabled only when the state is not "O" and FC
                // is "M", "D", "O" or "N". Any other FC leaves them disabled.
                if (callaza_a_sStavHlasenia != "O")
                {
                    if ((callaza_a_sFC == "M") || (callaza_a_sFC == "D"))
                    {
                        _alZoznamUnikovNedostupnychItemov.Add("1");
                        _alZoznamUnikovNedostupnychItemov.Add("7");
                    }
                    else if ((callaza_a_sFC == "O") || (callaza_a_sFC == "N"))
                    {
                        _alZoznamUnikovNedostupnychItemov.Add("1");
                        _alZoznamUnikovNedostupnychItemov.Add("7");
                    }

                    _alZoznamUnikovNedostupnychItemov.Add("CALLAZA_CSH");
                }

                //Disabluj vsetky items
                CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(CALLAZA_p_Items), false);
                //a natrvrdo disabluj pozadovane
                CALLAZA_m_SwitchItemsEnable(_alZoznamUnikovNedostupnychItemov, true);
                // This check runs after both enable switches, so anything it changes is not
                // overwritten by them.
                CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(CALLAZA_p_SboForm);
            }
            catch (Exception callaza_a_clsErr) { throw callaza_a_clsErr; }
        }


        /// <summary>
        /// Runs the cumulation procedure on the current header, passing the key and the local
        /// currency. On success it refreshes the grid, the cumulation check and the item count. It
        /// is the S-direction branch of CALLAZA_m_ExecKumul.
        /// </summary>
        private void CALLAZA_m_KumulaciaPoloziek()
        {
            try
            {
                string _sHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

                CALLAZA_StoredProc _clsStoredProc = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                ArrayList _alParam = new ArrayList();
                _alParam.Add(_sHLA1);
                _alParam.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                // The procedure name is built as "sp_" + namespace prefix + add-on code + a fixed
                // suffix. The two list entries are the procedure's parameters, in order.
                CALLAZA_ResultSP _clsResSP = _clsStoredProc.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KumulaciaPoloziekHlasenia",
                                                                    _alParam);
                // A procedure error is turned into a localized message and shown. The grid and the
                // form mode stay as they were.
                if (_clsResSP.CALLAZA_p_IsError)
                {
                    callaza_i_sErrMsg = CALLAZA_p_Bussiness.m_GetSPErrorMsg(_clsResSP.CALLAZA_p_ErrorCode,
                                                                    _clsResSP.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    // The grid refresh runs while the form is frozen, which avoids drawing partial
                    // updates. Afterwards the form is switched to OK mode.
                    CALLAZA_p_SboForm.Freeze(true);
                    CALLAZA_p_Bussiness.m_RefreshGrid(CALLAZA_p_SboForm, _sHLA1, _sGrid, 1, ref _sboDataTable, ref _dtDataTable,
                                                  ref _htGridMapping, ref _drcGridParam);

                    CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(CALLAZA_p_SboForm);
                    CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(CALLAZA_p_SboForm, _sHLA1);
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_m_ModeOk(); //defaultne von z add alebo update modu 
                }
            }
            catch (Exception callaza_a_clsErr)
            {
                // The form is unfrozen before the exception is rethrown, so a failure during the
                // refresh does not leave it frozen.
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();
                throw callaza_a_clsErr;
            }
        }

        /// <summary>
        /// Works like cumulation, but the decumulation procedure takes only the header key, with no
        /// currency. It is the S-direction branch of CALLAZA_m_ExecRozKumul.
        /// </summary>
        private void CALLAZA_m_RozKumulaciaPoloziek()
        {
            try
            {
                string _sHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

                CALLAZA_StoredProc _clsStoredProc = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                ArrayList _alParam = new ArrayList();
                _alParam.Add(_sHLA1);

                // Same naming scheme as cumulation, with the decumulation suffix.
                CALLAZA_ResultSP _clsResSP = _clsStoredProc.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_OdKumulaciaPoloziekHlasenia",
                                                                    _alParam);
                if (_clsResSP.CALLAZA_p_IsError)
                {
                    callaza_i_sErrMsg = CALLAZA_p_Bussiness.m_GetSPErrorMsg(_clsResSP.CALLAZA_p_ErrorCode,
                                                                    _clsResSP.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    CALLAZA_p_SboForm.Freeze(true);
                    CALLAZA_p_Bussiness.m_RefreshGrid(CALLAZA_p_SboForm, _sHLA1, _sGrid, 1, ref _sboDataTable, ref _dtDataTable,
                                                  ref _htGridMapping, ref _drcGridParam);

                    CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(CALLAZA_p_SboForm);
                    CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(CALLAZA_p_SboForm, _sHLA1);
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_m_ModeOk(); //defaultne von z add alebo update modu 
                }
            }
            catch (Exception callaza_a_clsErr)
            {
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();
                throw callaza_a_clsErr;
            }
        }

        /// <summary>
        /// The S-direction import only opens the FZDOK form with this form as its parent. The
        /// import itself happens there.
        /// </summary>
        private void CALLAZA_m_Import()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDOK", this, true);
            }
            catch (Exception callaza_a_clsErr) { throw callaza_a_clsErr; }
        }

        /// <summary>
        /// Creates a new header record and saves all form items into it, together with the local
        /// currency, seconds, lock flag and branch list. It then reloads the view from the new key.
        /// Case "5" and button "1" pass false, and the import path passes true to create the header
        /// already locked.
        /// </summary>
        private void CALLAZA_m_InsertHlasenie(bool callaza_a_bBlokuj)
        {
            try
            {
                //1. GET NEXT KEY ID
                string _sDocKey = "";
                CALLAZA_RecordResult _clsRes;
                // RecordEstablish supplies the new primary key through its out parameter. That key
                // is written to the primary-key field before anything else is saved.
                _clsRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, out _sDocKey, null, null);
                if (_clsRes.CALLAZA_p_IsError == false)
                {
                    //vloz do Formulov
                    CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = _sDocKey;
                    // The additive values are cleared first, because the collection is shared with
                    // CALLAZA_m_UpdateHlasenie, which fills different fields.
                    CALLAZA_p_AdditiveValues.Clear();
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_LC", callaza_i_sUserTableName, "U_CALLAZA_LC", CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_SCU", callaza_i_sUserTableName, "U_CALLAZA_SCU", CALLAZA_p_Bussiness.CALLAZA_m_GetSeconds());
                    // The lock flag is stored as "Y" when the argument is true and "N" when it is
                    // false.
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_BLK", callaza_i_sUserTableName, "U_CALLAZA_BLK", callaza_a_bBlokuj ? "Y" : "N");
                    // The branch list is saved from CALLAZA_EPob, so the branch selection is
                    // stored together with the header.
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_EPob", callaza_i_sUserTableName, "U_CALLAZA_POB", CALLAZA_p_Items.get_Item("CALLAZA_EPob").CALLAZA_p_ValueConverted);
                    // The whole item collection is written here, unlike an update, which writes
                    // only changed items.
                    _clsRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, CALLAZA_p_Items, CALLAZA_p_AdditiveValues);

                    if (_clsRes.CALLAZA_p_IsError == false)
                    {
                        //2. refreshni current View Formularu
                        string _sSelectExistHlasenie = callaza_i_sSelectHlasenie.Replace("callaza_parameter", _sDocKey);
                        ((global::CALLAZA.Base.Bussiness.CALLAZA_Bussiness)CALLAZA_p_Bussiness).CALLAZA_m_EnableItem(CALLAZA_p_SboForm, "10", false); //disable menu

                        // The form is reloaded from the header query with the new key, so it shows
                        // the saved record rather than the values typed in. Print ("10") stays
                        // disabled.
                        CALLAZA_p_SboForm.Freeze(true);
                        CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(_sSelectExistHlasenie);
                        CALLAZA_p_FormDataSupply.CALLAZA_p_AlwaysRefreshRecord = true;
                        CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
                        CALLAZA_p_SboForm.Freeze(false);
                        CALLAZA_p_SboForm.Update();

                        //3. prepni formu do mod ok
                        CALLAZA_m_ModeOk();
                    }
                    //error updating record in Table
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(_clsRes.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
                //error finding PrimaryKeyItem in Table
                else { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(_clsRes.CALLAZA_p_ErrorDescription, 1, "", "", ""); }
            }
            catch (Exception callaza_a_clsErr)
            {
                throw callaza_a_clsErr;
            }
        }

        /// <summary>
        /// Saves only the fields flagged as changed, together with the update date, time and
        /// seconds. The data supply is always reread afterwards, and a successful save is followed
        /// by a silent test.
        /// </summary>
        private void CALLAZA_m_UpdateHlasenie()
        {
            try
            {
                string _sDocKey = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

                CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = _sDocKey;
                CALLAZA_p_AdditiveValues.Clear();
                // The date is formatted for SQL with "-" as the separator, and the time comes from
                // CALLAZA_m_GetTime(true).
                CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_DAU", callaza_i_sUserTableName, "U_CALLAZA_DAU", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL("-"));
                CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_TIU", callaza_i_sUserTableName, "U_CALLAZA_TIU", CALLAZA_p_Bussiness.CALLAZA_m_GetTime(true));
                CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_SCU", callaza_i_sUserTableName, "U_CALLAZA_SCU", CALLAZA_p_Bussiness.CALLAZA_m_GetSeconds());

                // CALLAZA_p_ItemsChanged holds the items flagged through CALLAZA_p_ValueChanged in
                // the combo and validate handlers, so fields not edited are not written.
                CALLAZA_RecordResult _clsRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted,
                                          CALLAZA_p_Items.CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);

                //refreshni aktivny current View Formularu
                CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                // The view is reread even when the update fails, so the form shows what is
                // actually stored.
                CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                if (_clsRes.CALLAZA_p_IsError == false)
                {
                    // Runs the test without messages, in the direction set in CALLAZA_CSH.
                    CALLAZA_m_ExecTest(CALLAZA_p_Items.get_Item("CALLAZA_CSH").CALLAZA_p_ValueConverted, false);
                }
                //error updating record in Table
                else { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(_clsRes.CALLAZA_p_ErrorDescription, 1, "", "", ""); }
            }
            catch (Exception callaza_a_clsErr)
            {
                throw callaza_a_clsErr;
            }
        }

        /// <summary>
        /// Deletes the report only when decumulation ("13") is disabled, the state is "R", the
        /// header has a key and the user confirms. For any other state nothing happens and no
        /// message is shown.
        /// </summary>
        private void CALLAZA_m_DeleteHlasenie()
        {
            try
            {
                bool _bVymaz = true;
                // An enabled decumulation button is taken to mean that cumulated items are
                // present. Deletion is then refused with a message.
                if (CALLAZA_p_Items.get_Item("13").CALLAZA_p_SboItem.Enabled)
                {
                    _bVymaz = false;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteHlasenie_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                if (_bVymaz && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CSTAV").ToString() == "R")
                {
                    string _sHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                    if (_sHLA1 != "")
                    {
                        // Message 9 is asked with Yes/No buttons. A return value of 1 is Yes.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_SetMessageBox(9, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                        {
                            //ak hlasenie je oprava => volaj prislusnu SP
                            string _sTypCislaHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CFC").ToString();
                            string _sSPName;
                            //Volaj SPRAVU
                            if ((_sTypCislaHLA1 == "M") || (_sTypCislaHLA1 == "D"))
                            {
                                // FC "M" or "D" selects the delete procedure for correction
                                // reports. Every other FC uses the "_VymazanieHlaseniaX"
                                // procedure.
                                _sSPName = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprHlasenia";
                            }
                            else
                            {
                                _sSPName = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieHlaseniaX";
                            }
                            CALLAZA_StoredProc _clsStoredProc = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                            ArrayList _alParam = new ArrayList();
                            _alParam.Add(_sHLA1);
                            // The only parameter is the header key.
                            CALLAZA_ResultSP _clsResSP = _clsStoredProc.CALLAZA_m_RunSP(_sSPName, _alParam);
                            if (_clsResSP.CALLAZA_p_IsError)
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(_clsResSP.CALLAZA_p_ErrorMsg, 1, "", "", "");
                            }
                            else
                            {
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMessageBox(10, 1, "", "", "");

                                //Update mother Form 
                                CALLAZA_p_Bussiness.CALLAZA_m_RefreshFZHLA();

                                //NEZAHADZI POTOMKA VID KOD DALEJ !!!
                                //vyprazdni KEY identifikator ktory sa hlada v metode CALLAZA_m_FormCloseEvent
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@", "");
                                // Success message 10 is shown, the parent report list is
                                // refreshed, the key field is emptied, and then the form is
                                // closed.
                                CALLAZA_p_SboForm.Close();
                            }
                        }
                    }
                    //hlasenie nema kluc
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteHlasenie_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception callaza_a_clsErr) { throw callaza_a_clsErr; }
        }

        /// <summary>
        /// Returns false when the header has no key. Otherwise it returns the result of the item
        /// check procedure, called with "0" and "H". The argument decides whether that check shows
        /// messages.
        /// </summary>
        private bool CALLAZA_m_Test(bool a_bMsg)
        {
            bool _bRes = false;
            try
            {
                string _sHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                if (_sHLA1 != "")
                {
                    //Testuj sumarne polozky
                    _bRes = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecuteSP_KontrolaPoloziek(_sHLA1, "0", "H", a_bMsg);
                }

            }
            catch (Exception callaza_a_clsErr) { throw callaza_a_clsErr; }
            return _bRes;
        }

        /// <summary>
        /// Returns true when customs rates exist for the chosen month. When the query finds none,
        /// the user is asked, and the result is true only if the answer is Yes.
        /// </summary>
        private bool CALLAZA_m_ExistColneKurzy()
        {
            bool _bres = false;
            try
            {
                // CALLAZA_m_ParseInt converts the year and month combo values to integers before
                // they are used for the date bounds.
                int _iRok = base.CALLAZA_m_ParseInt(CALLAZA_p_Items.get_Item("CALLAZA_CROK").CALLAZA_p_ValueConverted);
                int _iMesiac = base.CALLAZA_m_ParseInt(CALLAZA_p_Items.get_Item("CALLAZA_CMES").CALLAZA_p_ValueConverted);

                // The month's first and last days replace two distinct placeholders. Neither name
                // is a prefix of the other, so the two replacements cannot collide.
                string _sSelectColnyKurz = callaza_i_sSelectColKurz.Replace("callaza_parameter1", CALLAZA_p_Bussiness.CALLAZA_m_GetFirstDayOfMonthForSQL(_iRok, _iMesiac, false));
                _sSelectColnyKurz = _sSelectColnyKurz.Replace("callaza_parameter2", CALLAZA_p_Bussiness.CALLAZA_m_GetLastDayOfMonthForSQL(_iRok, _iMesiac, false));
                // The method compares the query's first value with the string "0". Any other value
                // is treated as rates existing.
                if (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(_sSelectColnyKurz) == "0")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExistColneKurzy_01");
                    // MessageBox returns the number of the button pressed, so 1 means the Yes
                    // button.
                    _bres = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1;
                }
                else
                {
                    _bres = true;
                }

            }
            catch (Exception callaza_a_clsErr) { throw callaza_a_clsErr; }
            return _bres;
        }

        /// <summary>
        /// Runs on the background print thread started in case "10". It shows the report named by
        /// the fields that case filled.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                CALLAZA_ReportView clsCALLAZA_ReportView = new CALLAZA_ReportView(this.CALLAZA_p_AddOn);
                clsCALLAZA_ReportView.CALLAZA_m_ShowReport(callaza_i_sRptName, callaza_i_sRptLocation, callaza_i_htRptParams);
            }
            catch (Exception callaza_a_clsErr)
            {
                // The error message box has its own guard, so no exception leaves the thread. In
                // .NET an unhandled exception on any thread ends the process.
                try { CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + callaza_a_clsErr.Message, 1, "", "", ""); }
                catch { }
            }
        }

        private void CALLAZA_m_GetOperType(string a_sCode)
        {
            try
            {
                //ICDPH
                if ((a_sCode == "K") || (a_sCode == "R")) { CALLAZA_p_Bussiness.m_RefreshICDPH(CALLAZA_p_SboForm, _sGrid, ref _htGridMapping, "S_CALLAZA_IDOP", ref _alPlatneICDPH, ref _alNEPlatneICDPH, ref _alNEOvereneICDPH); }

                // Before the dispatch, K and R refresh the three ICDPH lists from the grid. Each
                // of the four codes then passes the CALLAZA_CSH value as the direction. Any other
                // code does nothing, and errors are rethrown to the caller.
                switch (a_sCode)
                {
                    case "I":
                        CALLAZA_m_ExecImport(CALLAZA_p_Items.get_Item("CALLAZA_CSH").CALLAZA_p_ValueConverted);
                        break;
                    case "K":
                        CALLAZA_m_ExecKumul(CALLAZA_p_Items.get_Item("CALLAZA_CSH").CALLAZA_p_ValueConverted);
                        break;
                    case "R":
                        CALLAZA_m_ExecRozKumul(CALLAZA_p_Items.get_Item("CALLAZA_CSH").CALLAZA_p_ValueConverted);
                        break;
                    case "C":
                        CALLAZA_m_ExecTest(CALLAZA_p_Items.get_Item("CALLAZA_CSH").CALLAZA_p_ValueConverted, true);
                        break;
                }
            }
            catch (Exception callaza_a_clsErr)
            {
                throw callaza_a_clsErr;
            }
        }

        /// <summary>
        /// Metoda pre Import - Metoda je volana v nadvezanej metode CALLAZA_m_GetOperType
        /// </summary>
        /// <param name="callaza_a_sParamGET">Smer importu. Mozne GET hodnoty su (S,P,H)</param>
        private void CALLAZA_m_ExecImport(string callaza_a_sParamGET)
        {
            // An empty direction stops the import before the try block. The user sees a localized
            // message and nothing changes.
            if (string.IsNullOrEmpty(callaza_a_sParamGET))
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecImport_01");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                return;
            }

            try
            {
                // If the check of earlier reports fails, the method ends without any message of
                // its own.
                if (CALLAZA_p_Bussiness.CALLAZA_m_TestPredoslychHlaseni(CALLAZA_p_SboForm))
                {
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie())
                    {
                        bool _bImport = true; //import je defaultne povoleny
                        // When p_AZV is set and p_LZV is above zero, the S and P directions first
                        // ask for confirmation. The message's %par1% placeholder becomes a line
                        // break.
                        if (CALLAZA_p_Bussiness.p_AZV && CALLAZA_p_Bussiness.p_LZV > 0)
                        {
                            //potvrdenie sa vyzaduje len pre importy S a P
                            if ((callaza_a_sParamGET == "S") || (callaza_a_sParamGET == "P"))
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecImport_04");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                                _bImport = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1;
                            }
                        }
                        // Under the same conditions, the H direction runs the index-6 query. A
                        // non-empty result blocks the import, and the returned SQL date is shown
                        // in SAP format.
                        if (_bImport && CALLAZA_p_Bussiness.p_AZV && CALLAZA_p_Bussiness.p_LZV > 0 && callaza_a_sParamGET == "H")
                        {
                            // The year and month strings are joined with no separator to fill the
                            // YYYYMM slot.
                            string _sSelect = _sSelectORTT.Replace("callaza_parameter(YYYYMM)", CALLAZA_p_Items.get_Item("CALLAZA_CROK").CALLAZA_p_ValueConverted + CALLAZA_p_Items.get_Item("CALLAZA_CMES").CALLAZA_p_ValueConverted);
                            string _sX = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(_sSelect);
                            if (!string.IsNullOrEmpty(_sX))
                            {
                                _bImport = false;
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecImport_03");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(_sX));
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }


                        if (_bImport)
                        {
                            string callaza_a_sDocKey = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                            // A report with no key is inserted already locked, and the new key is
                            // read back from the form. An existing report is locked through
                            // CALLAZA_m_BlokujHlasenie with true.
                            if (callaza_a_sDocKey == "")
                            { CALLAZA_m_InsertHlasenie(true); callaza_a_sDocKey = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString(); }
                            //ak uz existuje hlasenie zablokuj ho
                            else { CALLAZA_p_Bussiness.CALLAZA_m_BlokujHlasenie(CALLAZA_p_SboForm, callaza_a_sDocKey, true); }

                            // S opens the import form. P starts the bulk import. H imports
                            // directly and refreshes the grid, the cumulation check and the form
                            // mode itself.
                            switch (callaza_a_sParamGET)
                            {
                                case "S":
                                    CALLAZA_m_Import();
                                    break;
                                case "P":
                                    CALLAZA_p_Bussiness.CALLAZA_m_BulkImport(callaza_a_sDocKey, CALLAZA_GlobalVars.callaza_glo_sGlobalTok, CALLAZA_p_Items.get_Item("CALLAZA_CMES").CALLAZA_p_ValueConverted, CALLAZA_p_Items.get_Item("CALLAZA_CROK").CALLAZA_p_ValueConverted, CALLAZA_p_SboForm);
                                    break;
                                case "H":
                                    CALLAZA_p_SboForm.Freeze(true);
                                    CALLAZA_p_Bussiness.m_ImportX(callaza_a_sDocKey, CALLAZA_GlobalVars.callaza_glo_sGlobalTok, CALLAZA_p_Items.get_Item("CALLAZA_CMES").CALLAZA_p_ValueConverted, CALLAZA_p_Items.get_Item("CALLAZA_CROK").CALLAZA_p_ValueConverted, CALLAZA_p_SboForm);
                                    CALLAZA_p_Bussiness.m_RefreshGrid(CALLAZA_p_SboForm, callaza_a_sDocKey, _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);
                                    CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(CALLAZA_p_SboForm);
                                    CALLAZA_p_SboForm.Freeze(false);
                                    CALLAZA_p_SboForm.Update();
                                    CALLAZA_m_ModeOk(); //defaultne von z add alebo update modu 
                                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                                    break;
                            }
                        }
                    }
                    //error 
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception er)
            {
                // Errors are shown here and not rethrown, so CALLAZA_m_GetOperType receives no
                // exception from an import.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(er.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Metoda pre Kumulaciu - Metoda je volana v nadvezanej metode CALLAZA_m_GetOperType
        /// </summary>
        /// <param name="callaza_a_sParamGET">Smer kumulacie. Mozne GET hodnoty su (S,P,H)</param>
        private void CALLAZA_m_ExecKumul(string callaza_a_sParamGET)
        {
            // An empty direction is rejected with its own message before any work is done.
            if (string.IsNullOrEmpty(callaza_a_sParamGET))
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecKumul_01");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                return;
            }
            try
            {
                // _bRes only receives the by-ref output of m_KumulaciaX. The grid refresh depends
                // on that method's return value instead.
                bool _bRes = false;
                // Hlasenie nie je blokovane 
                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie())
                {
                    //Uzivatelske potvrdenie spustenia prikazu..
                    if (CALLAZA_p_Bussiness.CALLAZA_m_SetMessageBox(2, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                    {
                        string _sHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                        switch (callaza_a_sParamGET)
                        {
                            case "S":
                                // The S direction refreshes the grid inside
                                // CALLAZA_m_KumulaciaPoloziek. For P, the refresh is left to
                                // CALLAZA_m_BulkKumul.
                                CALLAZA_m_KumulaciaPoloziek();
                                break;
                            case "P":
                                CALLAZA_p_Bussiness.CALLAZA_m_BulkKumul(_sHLA1, CALLAZA_p_SboForm);
                                break;
                            case "H":
                                // The grid, cumulation check and item count are refreshed only
                                // when m_KumulaciaX returns true.
                                if (CALLAZA_p_Bussiness.m_KumulaciaX(_sHLA1, ref _bRes))
                                {
                                    CALLAZA_p_SboForm.Freeze(true);
                                    CALLAZA_p_Bussiness.m_RefreshGrid(CALLAZA_p_SboForm, _sHLA1, _sGrid, 1, ref _sboDataTable, ref _dtDataTable,
                                                                  ref _htGridMapping, ref _drcGridParam);

                                    CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(CALLAZA_p_SboForm);
                                    CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(CALLAZA_p_SboForm, _sHLA1);
                                    CALLAZA_p_SboForm.Freeze(false);
                                    CALLAZA_p_SboForm.Update();
                                    CALLAZA_m_ModeOk(); //defaultne von z add alebo update modu 
                                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                                }
                                break;
                        }
                    }
                }
                //error 
                else
                {
                    // A locked report shows the message stored under the import's ID in every Exec
                    // method.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception callaza_a_clsErr)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_clsErr.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Metoda pre RozKumulaciu - Metoda je volana v nadvezanej metode CALLAZA_m_GetOperType
        /// </summary>
        /// <param name="callaza_a_sParamGET">Smer kumulacie. Mozne GET hodnoty su (S,P,H)</param>
        private void CALLAZA_m_ExecRozKumul(string callaza_a_sParamGET)
        {
            if (string.IsNullOrEmpty(callaza_a_sParamGET))
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecRozKumul_01");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                return;
            }
            try
            {
                // Unlike cumulation, decumulation goes straight to the direction switch once the
                // report is known to be unlocked.
                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie())
                {
                    string _sHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                    switch (callaza_a_sParamGET)
                    {
                        case "S":
                            CALLAZA_m_RozKumulaciaPoloziek();
                            break;
                        case "P":
                            CALLAZA_p_Bussiness.CALLAZA_m_BulkRozKumul(_sHLA1, CALLAZA_p_SboForm);
                            break;
                        case "H":
                            // The H direction refreshes the form only when CALLAZA_m_RozKumulaciaX
                            // returns true.
                            if (CALLAZA_p_Bussiness.CALLAZA_m_RozKumulaciaX(_sHLA1))
                            {
                                CALLAZA_p_SboForm.Freeze(true);
                                CALLAZA_p_Bussiness.m_RefreshGrid(CALLAZA_p_SboForm, _sHLA1, _sGrid, 1, ref _sboDataTable, ref _dtDataTable,
                                                              ref _htGridMapping, ref _drcGridParam);

                                CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(CALLAZA_p_SboForm);
                                CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(CALLAZA_p_SboForm, _sHLA1);
                                CALLAZA_p_SboForm.Freeze(false);
                                CALLAZA_p_SboForm.Update();
                                CALLAZA_m_ModeOk(); //defaultne von z add alebo update modu 
                                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                            }
                            break;
                    }
                }
                //error 
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception callaza_a_clsErr)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_clsErr.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Runs the item test in the chosen direction. When the ICDPH button is enabled and its
        /// checkbox is ticked, a successful S or H test is followed by the ICDPH verification. The
        /// button is disabled while the test runs.
        /// </summary>
        private void CALLAZA_m_ExecTest(string callaza_a_sParamGET, bool a_bMsg)
        {
            if (string.IsNullOrEmpty(callaza_a_sParamGET))
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecTest_01");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                return;
            }
            bool _bTestSapOK = false;
            // Becomes true only when CALLAZA_BKIP is enabled and CALLAZA_HKIP is "Y". This value
            // decides both the message suppression and the follow-up verification.
            bool _bMsgIOSDPH = false; //test ICDPH len ak je zapnuty
            try
            {
                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie())
                {
                    if (CALLAZA_p_Items.get_Item("CALLAZA_BKIP").CALLAZA_p_SboItem.Enabled && CALLAZA_p_Items.get_Item("CALLAZA_HKIP").CALLAZA_p_ValueConverted == "Y")
                    {
                        _bMsgIOSDPH = true;
                        // Disabled for the duration of the test. The finally block re-enables it
                        // whenever this method disabled it, even after an error.
                        CALLAZA_p_Items.get_Item("CALLAZA_BKIP").CALLAZA_p_SboItem.Enabled = false; //vyploc tlacidlo test IOSDPH
                    }
                    else
                    {
                        _bMsgIOSDPH = false;
                    }

                    string _sDocKey = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                    switch (callaza_a_sParamGET)
                    {
                        case "S":
                            // Test messages are suppressed when verification follows, so a report
                            // with a,bMsg true and the checkbox ticked runs the test quietly.
                            _bTestSapOK = CALLAZA_m_Test(a_bMsg && !_bMsgIOSDPH);
                            break;
                        case "P":
                            // The P direction never sets _bTestSapOK, so no verification follows a
                            // bulk test.
                            CALLAZA_p_Bussiness.CALLAZA_m_BulkTest(_sDocKey, "0", "H", a_bMsg, CALLAZA_p_SboForm);
                            break;
                        case "H":
                            _bTestSapOK = CALLAZA_p_Bussiness.m_TestX(_sDocKey, "0", "H",
                                                              a_bMsg && !_bMsgIOSDPH);
                            break;
                    }
                }
                //error 
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                //celkovy test SAP je OK
                if (_bTestSapOK && _bMsgIOSDPH)
                {
                    // Verification starts only when none is running. The grid is first sorted on
                    // the default column, as in the CALLAZA_BKIP handler.
                    if (!_bThreadOverenieICDPH)
                    {
                        if (_bGridSort)
                        {
                            _sboGrid.Columns.Item(_htGridMapping[_sColUidDefault].ToString()).TitleObject.Sort(BoGridSortType.gst_Ascending);
                        }
                        CALLAZA_p_Bussiness.m_OverenieICDPH(this, CALLAZA_p_SboForm, _sGrid, CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString(),
                                                        ref _htGridMapping, "S_CALLAZA_IDOP", ref _alPlatneICDPH, ref _alNEPlatneICDPH, ref _alNEOvereneICDPH, false);
                    }
                }

            }
            catch (Exception callaza_a_clsErr)
            {
                // Errors are shown and not rethrown. The finally block still restores the ICDPH
                // button.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_clsErr.Message, 1, "", "", "");
            }
            finally
            {
                //znovau aktivuj tlacidlo test IOSDPH
                if (_bMsgIOSDPH) { CALLAZA_p_Items.get_Item("CALLAZA_BKIP").CALLAZA_p_SboItem.Enabled = true; }
            }
        }

        /// <summary>
        /// Prepares the branch picker's parameters and opens it with this form as the caller. The
        /// picked branches come back through the shared Hashtable and are applied on the next
        /// activation.
        /// </summary>
        private void m_GetFZPOB()
        {
            try
            {
                // Both keys are added only once. Later calls just overwrite them, because
                // Hashtable.Add would throw on a key that already exists.
                if (_htFParamsFZPOB.Count == 0)
                {
                    _htFParamsFZPOB.Add("DATA", "");
                    _htFParamsFZPOB.Add("SELECT", "");
                }
                // This stores the _htPob instance itself. Hashtable is a reference type, so
                // changes made to it by the picker appear in _htPob.
                _htFParamsFZPOB["DATA"] = _htPob;
                // Apostrophes in the company user name are doubled before the name goes into the
                // branch query, and a null name becomes an empty string.
                _htFParamsFZPOB["SELECT"] = callaza_i_sSelectOBPL.Replace("callaza_parameter", (CALLAZA_p_SboCompany.UserName ?? "").Replace("'", "''"));


                // Reset before the picker opens, so the activate handler ignores activations until
                // the flag is set to true again.
                _bActiveFZPOB = false;
                CALLAZA_p_CallerForm = this;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB", this);
            }
            catch (Exception _callaza_a_clsErr)
            {
                CALLAZA_p_SboApplication.MessageBox(_callaza_a_clsErr.Message, 1, "", "", "");
            }
        }

        #endregion
    }
}
