/*
 * Runs a SAP Business One form that edits one header record of the user table CALLAZA_IOHLA
 * together with a grid of its lines. On load it either opens a saved record, whose number comes
 * from CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia, or prepares a new one with default period
 * values. Item presses lead to insert, update, delete, import, accumulation, split, test and ICDPH
 * verification operations, and most of them are refused while CALLAZA_EBLK marks the record as
 * blocked. Database work goes through the CALLAZA_Bussiness object and stored procedures, and
 * after each change m_RefreshGrid reloads the grid and refills the shared grid fields by
 * reference. Other forms exchange data with this one through CALLAZA_GlobalVars and through public
 * properties such as the branch search parameters and the three ICDPH lists.
 */
using System;
using System.Collections;
using SAPbouiCOM;
using System.Data;
using System.Data.SqlClient;
using CALLAZA.Base.StoredProcs;
using CrystalDecisions.Windows.Forms;
using System.Windows.Forms;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// The base class calls the overridden template and event methods. This class keeps the grid
    /// objects, the branch selection and the ICDPH lists for its own SAP form in instance fields,
    /// while values shared across forms are kept in CALLAZA_GlobalVars.
    /// </summary>
    public class CALLAZA_FDHLU : CALLAZA.Base.Form.CALLAZA_Form
    {
        //********************************************************
        //  CLASS ATTRIBUTES
        //********************************************************

        private string callaza_i_sFormName = "CALLAZA_FDHLU";

        /// <summary>
        /// Set from the constructor argument before anything else. CALLAZA_p_AddOn returns it, and
        /// CALLAZA_p_Bussiness is reached through it.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Stays false until the first resize event has stored the baseline sizes in _htResize.
        /// After that, every resize event reads those baselines and never adds them again.
        /// </summary>
        private bool _bResize = false;

        /// <summary>
        /// Holds the last message text, built from a language resource or a stored procedure error.
        /// Several methods overwrite it just before they show a message box.
        /// </summary>
        private string callaza_i_sErrMsg = String.Empty;

        /// <summary>
        /// Holds exactly two keys, FORM_CW and CALLAZA_EPB_W. They are added once, because a second
        /// Hashtable.Add with the same key would throw. The _bResize flag prevents that second Add.
        /// </summary>
        private Hashtable _htResize = new Hashtable();

        /// <summary>
        /// User table name passed to the record create and update calls, and also used as the table
        /// part of every additive value written with the header.
        /// </summary>
        private string callaza_i_sUserTableName = "CALLAZA_IOHLA";

        private bool callaza_i_bActivatedGET;

        /// <summary>
        /// Starts as "0", so CALLAZA_p_IdOSPR returns "0" until CALLAZA_NOSPR is pressed. The press
        /// stores the current CALLAZA_EOSPR value here before CALLAZA_FDSPR opens.
        /// </summary>
        private string callaza_i_sIdOSPR = "0";

        private bool callaza_i_bSelectedGET;

        private bool callaza_i_bCanceledGET;

        /// <summary>
        /// Form load clears this table and refills it with the keys code and value, both empty. The
        /// public setter replaces the whole table object.
        /// </summary>
        private Hashtable _htParamGET = new Hashtable();

        /// <summary>
        /// Item ID of the grid. The form data table created for the grid uses the same name, and
        /// every m_RefreshGrid call receives it.
        /// </summary>
        private string _sGrid = "CALLAZA_GHLU";

        /// <summary>
        /// Typed grid object taken from the form item during load. Click handlers use it to turn
        /// visual rows into data table rows, and it is used for sorting.
        /// </summary>
        private SAPbouiCOM.Grid _sboGrid;

        /// <summary>
        /// SAP data table bound to the grid. m_RefreshGrid receives it by reference, so it may be
        /// replaced after each refresh.
        /// </summary>
        private SAPbouiCOM.DataTable _sboDataTable;

        /// <summary>
        /// .NET copy of the grid rows filled by m_RefreshGrid. Its row count serves as the line
        /// count after accumulation.
        /// </summary>
        private System.Data.DataTable _dtDataTable;

        /// <summary>
        /// Filled by m_RefreshGrid. It maps field aliases such as S_CALLAZA_HLA1 to the grid column
        /// IDs used by the click, double-click and sort handlers. It is null until the first
        /// refresh.
        /// </summary>
        private Hashtable _htGridMapping;

        /// <summary>
        /// Row parameters returned by m_RefreshGrid and exposed read-only through p_GridParam.
        /// </summary>
        private DataRow[] _drcGridParam;

        /// <summary>
        /// Parameters for the branch search form under the keys DATA and SELECT. The keys are
        /// created on the first call of m_GetFZPOB, and the table is exposed through
        /// CALLAZA_p_FParamsFZPOB.
        /// </summary>
        private Hashtable _htFParamsFZPOB = new Hashtable();

        /// <summary>
        /// The branch search form sets this through CALLAZA_p_ActiveFZPOB. FORM_ACTIVATE acts on it
        /// once and resets it to false, so the selection is applied only once.
        /// </summary>
        private bool _bActiveFZPOB;

        /// <summary>
        /// Selected branch codes, held as keys. The same object is placed under DATA for the search
        /// form. It is refilled from the saved CALLAZA_EPob string when an existing record loads,
        /// and cleared when the branch box is unticked.
        /// </summary>
        private Hashtable _htPob = new Hashtable();

        /// <summary>
        /// Branch value built by m_SetValueFZPOB from the selection and exposed through
        /// CALLAZA_p_Pob. It is set back to empty whenever the selection is cleared.
        /// </summary>
        private string _sPob = "";

        /// <summary>
        /// Set from outside through p_ThreadOverenieICDPH. While it is true, neither CALLAZA_BKIP
        /// nor the step after a test starts another m_OverenieICDPH run. FORM_CLOSE resets it to
        /// false.
        /// </summary>
        private bool _bThreadOverenieICDPH;

        /// <summary>
        /// The three ICDPH lists are passed by reference to m_RefreshICDPH and m_OverenieICDPH,
        /// which can fill or replace them. Public properties let other code read and replace each
        /// list.
        /// </summary>
        private ArrayList _alPlatneICDPH = new ArrayList();

        private ArrayList _alNEPlatneICDPH = new ArrayList();

        private ArrayList _alNEOvereneICDPH = new ArrayList();

        /// <summary>
        /// Becomes true when the user sorts the grid by any column other than the default one.
        /// Before an ICDPH verification the grid is then re-sorted descending by the default
        /// column.
        /// </summary>
        private bool _bGridSort;
        /// <summary>
        /// Alias looked up in _htGridMapping to find the grid column used as the default sort
        /// column.
        /// </summary>
        private string _sColUidDefault = "S_CALLAZA_CISR";
        //********************************************************
        //  GLOBAL SELECT
        //********************************************************

        private string callaza_i_sSelectNewHlasenie = "";
        /// <summary>
        /// These query templates are read in the constructor. Each contains the token
        /// callaza_parameter, which is replaced by a record number or a user name just before use.
        /// </summary>
        private string callaza_i_sSelectHlasenie = "";
        private string callaza_i_sSelectPolozky = "";
        private string callaza_i_sSelectOBPL = "";

        //********************************************************
        //  CONSTRUCTOR
        //********************************************************
        /// <summary>
        /// Trieda inicializuje objekt databazoveho formulara.
        /// </summary>
        public CALLAZA_FDHLU(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Stored first because the calls below go through CALLAZA_p_Bussiness, which reads
            // CALLAZA_p_AddOn, which returns this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Queries 1, 2 and 5 are read by index from this form's SQL source file. They are used
            // for a new record, for the saved record and for the branch list of the search form.
            callaza_i_sSelectNewHlasenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectHlasenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            // This query comes from a different file whose path is built from the add-on's SQL
            // directory, the name CALLAZA_Bussiness and the configured extension, taken at index
            // 9.
            callaza_i_sSelectPolozky = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_Bussiness" + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 9);
            callaza_i_sSelectOBPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);

        }

        //********************************************************
        //  PROTECTED PROPERTY
        //********************************************************

        /// <summary>
        /// Vlastnost vracia instanciu AddOn.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn as CALLAZA_AddOn;
            }
        }

        /// <summary>
        /// Vlastnost vracia instanciu objektu Bussiness.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness as CALLAZA_Bussiness;
            }
        }

        //********************************************************
        //  PUBLIC PROPERTY
        //********************************************************

        /// <summary>
        /// Vlastnost vracia ID odberatela spravcu pre ktoreho je generovane hlasenie.
        /// </summary>
        public string CALLAZA_p_IdOSPR
        {
            get
            {
                return callaza_i_sIdOSPR;
            }
        }

        /// <summary>
        /// Vlastnost vraca hashtable parametrov.
        /// </summary>
        public Hashtable CALLAZA_p_ParamGET
        {
            get
            {
                return _htParamGET;
            }
            set
            {
                _htParamGET = value;
            }

        }


        /// <summary>
        /// Vlastnost gettuje true/false podla toho ci sa ma akceptovat okno
        /// </summary>
        public bool CALLAZA_p_ActivatedGET
        {
            get
            {
                return callaza_i_bActivatedGET;
            }
            set
            {
                callaza_i_bActivatedGET = value;
            }

        }

        /// <summary>
        /// Vlastnost gettuje true/false podla toho ci sa ma akceptovat okno
        /// </summary>
        public bool CALLAZA_p_SelectedGET
        {
            set
            {
                callaza_i_bSelectedGET = value;

            }
        }

        /// <summary>
        /// Vlastnost gettuje true/false podla toho ci sa ma zrusit okno 
        /// </summary>
        public bool CALLAZA_p_CanceledGET
        {
            set
            {
                callaza_i_bCanceledGET = value;
            }
        }

        public Hashtable CALLAZA_p_FParamsFZPOB
        {
            get { return _htFParamsFZPOB; }
        }

        public bool CALLAZA_p_ActiveFZPOB
        {
            set { _bActiveFZPOB = value; }
        }

        public string CALLAZA_p_Pob
        {
            get { return _sPob; }

        }

        public System.Data.DataTable p_DataTable
        {
            get { return this._dtDataTable; }
        }

        public DataRow[] p_GridParam
        {
            get { return this._drcGridParam; }
        }

        public bool p_ThreadOverenieICDPH
        {
            set { _bThreadOverenieICDPH = value; }
        }

        public ArrayList p_PlatneICDPH
        {
            get { return _alPlatneICDPH; }
            set { _alPlatneICDPH = value; }
        }

        public ArrayList p_NEPlatneICDPH
        {
            get { return _alNEPlatneICDPH; }
            set { _alNEPlatneICDPH = value; }
        }

        public ArrayList p_NEOvereneICDPH
        {
            get { return _alNEOvereneICDPH; }
            set { _alNEOvereneICDPH = value; }
        }

        //********************************************************
        //  TEMPLATE METHOD DECLARATION
        //********************************************************
        /// <summary>
        /// Vlastny priebeh udalosti load formulara - musi byt implementovany v konk. formulari aby sa vykonal
        /// </summary> 
        protected override void CALLAZA_m_FormLoadEvent()
        {
            bool l_bIsError = false;
            try
            {
                // Registers this form's UniqueID in a global so other forms can reach it.
                // FORM_ACTIVATE registers it again and FORM_CLOSE clears it.
                CALLAZA_GlobalVars.callaza_glo_FDHLU = this.CALLAZA_p_SboForm.UniqueID;

                // The grid item must exist on the form under _sGrid. A form data table with the
                // same name is added here and later passed by reference to m_RefreshGrid.
                _sboGrid = ((SAPbouiCOM.Grid)(this.CALLAZA_p_SboForm.Items.Item(_sGrid).Specific));
                _sboDataTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Add(_sGrid);

                #region NASTAVENI COMBO

                // Valid values of each combo are read from the database by this form's name and
                // the item ID. CALLAZA_CSH is filled later, in the load path, after the record is
                // known.
                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CTOK"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CTOK", false);

                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CMES", false);

                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CZJED"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CZJED", false);

                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CFC"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CFC", false);

                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CSTAV"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CSTAV", false);

                // CALLAZA_EBULK starts as "N". When the form closes, this value decides whether
                // the correctness test runs.
                this.CALLAZA_p_Items["CALLAZA_EBULK"].CALLAZA_p_ValueConverted = "N";
                #endregion

                // The branch checkbox and its button appear only when branches are enabled.
                // CALLAZA_m_LoadFormExist later checks this visibility before restoring a saved
                // branch filter.
                if (this.CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
                {
                    this.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = true;
                    this.CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    this.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = false;
                }
                // The two keys are re-created on every load, so entries left from earlier use of
                // the table are dropped.
                this.CALLAZA_p_ParamGET.Clear();
                this.CALLAZA_p_ParamGET.Add("code", "");
                this.CALLAZA_p_ParamGET.Add("value", "");

                // The global flag picks the path: open an existing declaration (numbered by
                // callaza_glo_sCisloHlasenia) or start a new one.
                if (CALLAZA_GlobalVars.callaza_FZHLA_sZdroj == true)
                {
                    this.CALLAZA_m_LoadFormExist();
                }
                else
                {
                    this.CALLAZA_m_LoadFormNew();
                }


            }
            catch (Exception ex)
            {
                l_bIsError = true;
                // The message is prefixed with the form name and method name so the caller sees
                // where loading failed. The flag set above keeps the base load from running after
                // the failure.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_FormLoadEvent :: " + ex.Message);
            }
            finally
            {
                if (!l_bIsError)
                {
                    // Base loading runs only when the try block finished without an exception.
                    base.CALLAZA_m_FormLoadEvent();
                }
            }
        }

        /// <summary>
        /// Vlastny priebeh udalosti FORM_RESIZE viz SDK - doplna sa na ziadost
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {

                // The first resize event only records the baseline client width and the
                // CALLAZA_EPB width. Later events keep the width gap between the form and that
                // item fixed. Example: a baseline form width of 800 with the item at 500, resized
                // to 950, gives the item 500 + 150 = 650.
                if (_bResize == true)
                {

                    int l_iNewWidth = (int)_htResize["CALLAZA_EPB_W"] + (this.CALLAZA_p_SboForm.ClientWidth - (int)_htResize["FORM_CW"]);

                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Width = l_iNewWidth;

                }
                else
                {
                    _htResize.Add("FORM_CW", this.CALLAZA_p_SboForm.ClientWidth);
                    _htResize.Add("CALLAZA_EPB_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Width);

                    _bResize = true;
                }
            }
            catch { }
            // Odovzdaj udalost
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {

                // Each activation registers this form again, so the global always names the
                // instance that was activated last.
                CALLAZA_GlobalVars.callaza_glo_FDHLU = this.CALLAZA_p_SboForm.UniqueID;

                // All six toolbar switches are turned off while this form is active.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                
                // len v pripade navratu zo vyhladavacieho okna, povodne sa zvoleny POB nastavi
                if (_bActiveFZPOB)
                {
                    _bActiveFZPOB = false;
                    // The previous branch state is cleared before the returned selection is read.
                    // An empty selection therefore leaves the checkbox at "N", CALLAZA_EPob empty
                    // and _sPob empty.
                    this.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "N";
                    this.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";
                    _sPob = "";

                    // DATA holds the hashtable that was handed to the search form. Its keys are
                    // the chosen branch codes.
                    Hashtable l_htData = (Hashtable)_htFParamsFZPOB["DATA"];
                    if (l_htData.Count > 0)
                    {
                        // Keys are sorted so the stored string does not depend on hashtable order.
                        // For example, keys B2 and A1 give "A1|B2" after the trailing separator is
                        // cut.
                        ArrayList l_alkeys = new ArrayList(l_htData.Keys);
                        l_alkeys.Sort();

                        int i = 0;
                        string kod = "";
                        foreach (String key in l_alkeys)
                        {
                            i++;                            
                            kod = kod + key + "|";                            
                        }

                        if (kod != "")
                        {
                            // Removes the separator that the loop appends after the last key.
                            kod = kod.Substring(0, kod.Length - 1);
                        }

                        this.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = kod;

                        this.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "Y";

                        // _sPob is rebuilt from _htPob through m_SetValueFZPOB, not from the
                        // joined string just written to CALLAZA_EPob.
                        _sPob = CALLAZA_p_Bussiness.m_SetValueFZPOB(_htPob);                      
                    }
                }
            }
            catch {}
            // Called after the try block, so the event is passed on even when the branch handling
            // throws and the exception is ignored.
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Grid items (IDs containing "CALLAZA_G") are not tracked as the focused item. The
                // Count check skips events that arrive before the items are built.
                if (this.CALLAZA_p_Items.Count > 0 && pVal.ItemUID.IndexOf("CALLAZA_G") == -1)
                {
                    this.CALLAZA_p_FocusedItem = this.CALLAZA_p_Items[pVal.ItemUID];
                }
            }
            catch { }
            // The base handler runs whether or not the item lookup succeeded.
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Compares the sorted column with the column mapped from the default alias. If
                // _htGridMapping is still null, the lookup throws, the exception is ignored and
                // _bGridSort keeps its previous value.
                if (pVal.ColUID == _htGridMapping[_sColUidDefault].ToString())
                {
                    _bGridSort = false;
                }
                else _bGridSort = true;
            }
            catch { }
            base.CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Only real value changes mark the item as changed. Grid combos are left out
                // because they are not entries in CALLAZA_p_Items.
                if (pVal.ItemChanged)
                {
                    if (pVal.ItemUID.IndexOf("CALLAZA_G") == -1)
                    {
                        this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                    }

                    switch (pVal.ItemUID)
                    {
                        case "CALLAZA_CMES":
                        case "CALLAZA_CROK":
                            {
                                // Month and year are inputs of the declaration number, so a change
                                // in either combo recalculates the number on the form.
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetCisloHlasenia(this.CALLAZA_p_SboForm);
                                break;
                            }
                        default:
                            break;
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
                    if (pVal.ItemUID.IndexOf("CALLAZA_G") == -1)
                    {
                        this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                    }

                    switch (pVal.ItemUID)
                    {
                        // A change in CALLAZA_EOSJ also recalculates the declaration number.
                        case "CALLAZA_EOSJ":
                            {
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetCisloHlasenia(this.CALLAZA_p_SboForm);
                                break;
                            }
                        default:
                            break;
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

                // A Row of -1 comes from the column header rather than a data row, so it is
                // ignored.
                if (pVal.ItemUID == "CALLAZA_GHLU" && pVal.Row > -1)
                {

                    // The visual row is first turned into the data table row, because sorting
                    // changes the display order. That row's S_CALLAZA_HLA1 value is then stored in
                    // a global for other forms.
                    CALLAZA_GlobalVars.callaza_FDHLU_sEHLA1 = this._sboDataTable.GetValue(this._htGridMapping["S_CALLAZA_HLA1"], this._sboGrid.GetDataTableRowIndex(pVal.Row)).ToString();

                }
            }
            catch { }

            // Odovzdaj udalost
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {

                if (pVal.ItemUID == "CALLAZA_GHLU" && pVal.Row > -1)
                {

                    // A blocked declaration does not open line details. Every action checked
                    // against CALLAZA_EBLK below follows the same rule.
                    if (!this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                    {

                        // Same row lookup as a single click. The value is also passed to
                        // CALLAZA_m_DetailRiadkaFDHLU, which opens the line form for it.
                        string l_sEHLA1 = this._sboDataTable.GetValue(this._htGridMapping["S_CALLAZA_HLA1"], this._sboGrid.GetDataTableRowIndex(pVal.Row)).ToString();

                        CALLAZA_GlobalVars.callaza_FDHLU_sEHLA1 = l_sEHLA1;

                        this.CALLAZA_m_DetailRiadkaFDHLU(l_sEHLA1);
                    }
                }
            }
            catch { }

            // Odovzdaj udalost
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Vlastny priebeh udalosti ITEM_PRESSED viz.SDK - doplna sa na ziadost
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Recorded before any branch, so forms opened below can tell which form opened
                // them.
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;

                switch (pVal.ItemUID)
                {

                    // Button 5 opens CALLAZA_FDPOLU. A saved header with at least one line opens
                    // it at once. Otherwise the previous-declarations test must pass, an unblocked
                    // header is inserted if none exists yet, and only then does the form open.
                    case "5":
                        {

                            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                            {
                                // Header number and status are handed to the line form through
                                // globals before it is created.
                                CALLAZA_GlobalVars.callaza_FDHLO_sCISHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ECISH").ToString();

                                CALLAZA_GlobalVars.callaza_FDHLU_sStavHlasenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CSTAV").ToString();

                                string l_sEOHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

                                // The line count is queried only for a non-empty header code,
                                // because && stops at the first false operand.
                                if (l_sEOHLA != "" && this.CALLAZA_p_Bussiness.CALLAZA_m_GetPocetPoloziek(l_sEOHLA) != 0)
                                {
                                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLU", this, true);
                                }
                                else
                                {
                                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_TestPredoslychHlaseni(this.CALLAZA_p_SboForm))
                                    {
                                        if (l_sEOHLA == "")
                                        {
                                            this.CALLAZA_m_InsertHlasenie(false);
                                        }

                                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLU", this, true);
                                    }
                                }

                            }

                            break;
                        }

                    case "6":
                        {
                            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                            {
                                this.CALLAZA_m_GetOperType("K");
                            }
                            break;
                        }

                    case "13":
                        {
                            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                            {
                                this.CALLAZA_m_GetOperType("R");
                            }
                            break;
                        }

                    case "7":
                        {
                            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                            {
                                // Past the block check, deletion has its own conditions on item
                                // 13, status and header code.
                                this.CALLAZA_m_DeleteHlasenie();
                            }
                            break;
                        }

                    case "10":
                        {

                            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                            {
                                // Printing receives the form and the business object, and is also
                                // refused for a blocked record.
                                this.CALLAZA_p_Bussiness.CALLAZA_m_TlacHlasenia(this.CALLAZA_p_SboForm, this.CALLAZA_p_Bussiness);
                            }
                            break;
                        }
                    case "11":
                        {

                            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                            {
                                this.CALLAZA_m_GetOperType("I");
                            }

                            break;
                        }

                    case "CALLAZA_BSJ":
                        {
                            // "N" and "Y" tell the shared CALLAZA_FZSJ form which of the two roles
                            // it is filling.
                            CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_FDSJ_sZastupca = "N";

                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZSJ", this, true);

                            break;
                        }
                    case "CALLAZA_BZAS":
                        {
                            CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_FDSJ_sZastupca = "Y";

                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZSJ", this, true);

                            break;
                        }

                    case "CALLAZA_BKO":
                        {
                            // Opens CALLAZA_FZKO with this form as caller; no value is handed
                            // over.
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZKO", this, true);

                            break;
                        }

                    case "CALLAZA_NOSJ":
                        {

                            // CALLAZA_NOSJ and CALLAZA_NOZ both open CALLAZA_FDSJ. Each passes the
                            // value of its own edit field through the same global,
                            // callaza_FDSJ_sOSJ.
                            CALLAZA_GlobalVars.callaza_FDSJ_sOSJ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOSJ").ToString();

                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSJ", this, true);

                            break;
                        }

                    case "CALLAZA_NOZ":
                        {

                            CALLAZA_GlobalVars.callaza_FDSJ_sOSJ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOZ").ToString();

                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSJ", this, true);

                            break;
                        }

                    case "CALLAZA_NOKO":
                        {

                            // The value of CALLAZA_EOKO is handed to CALLAZA_FDKO through a global
                            // before the form is created.
                            CALLAZA_GlobalVars.CALLAZA_FDKO_sOKO = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOKO").ToString();

                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKO", this, true);

                            break;
                        }

                    case "CALLAZA_NOSPR":
                        {
                            // Kept in a field and read by the opened form through
                            // CALLAZA_p_IdOSPR.
                            callaza_i_sIdOSPR = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOSPR").ToString();

                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSPR", this, true);

                            break;
                        }

                    case "CALLAZA_BTST":
                        {
                            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                            {
                                this.CALLAZA_m_GetOperType("C");
                            }
                            break;
                        }
                    case "CALLAZA_BBLK":
                        {
                            // Blocking is not gated by the CALLAZA_EBLK check. The button is
                            // hidden afterwards so it cannot be pressed twice.
                            this.CALLAZA_p_Bussiness.CALLAZA_m_BlokujHlasenie(this.CALLAZA_p_SboForm, this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString(), false);

                            this.CALLAZA_p_Items["CALLAZA_BBLK"].CALLAZA_p_SboItem.Enabled = false;

                            this.CALLAZA_p_Items["CALLAZA_BBLK"].CALLAZA_p_SboItem.Visible = false;

                            break;
                        }

                    case "CALLAZA_BODB":
                        {
                            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                            {
                                // After a successful release, the status and item enabling are
                                // recalculated in the same way as in CALLAZA_m_LoadFormExist.
                                if (this.CALLAZA_p_Bussiness.m_UvolniHlasenie(this.CALLAZA_p_SboForm, this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString()))
                                {

                                    CALLAZA_GlobalVars.callaza_FDHLU_sStavHlasenia = this.CALLAZA_p_Items["CALLAZA_CSTAV"].CALLAZA_p_ValueConverted;

                                    CALLAZA_GlobalVars.callaza_glo_sStavHlasenia = CALLAZA_GlobalVars.callaza_FDHLU_sStavHlasenia;

                                    CALLAZA_m_DisableItems(CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia, CALLAZA_GlobalVars.callaza_glo_sStavHlasenia, CALLAZA_GlobalVars.callaza_glo_sFC);

                                    this.CALLAZA_p_Items["CALLAZA_BTST"].CALLAZA_p_SboItem.Enabled = ((CALLAZA_GlobalVars.callaza_glo_sFC == "O" || CALLAZA_GlobalVars.callaza_glo_sFC == "M") && CALLAZA_GlobalVars.callaza_FDHLU_sStavHlasenia == "R");

                                    if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok != "A")
                                    {
                                        this.CALLAZA_p_Items["CALLAZA_BKIP"].CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_Items["CALLAZA_BTST"].CALLAZA_p_SboItem.Enabled;

                                        this.CALLAZA_p_Items["CALLAZA_HKIP"].CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_Items["CALLAZA_BTST"].CALLAZA_p_SboItem.Enabled;
                                        this.CALLAZA_p_Items["CALLAZA_HKIP"].CALLAZA_p_ValueConverted = "N";

                                    }

                                    if (this.CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
                                    {
                                        // If the form ended in update mode, a regular click on
                                        // item "1" is simulated so that the pending changes go
                                        // through the save branch of this handler.
                                        this.CALLAZA_p_SboForm.Items.Item("1").Click(SAPbouiCOM.BoCellClickType.ct_Regular);

                                    }
                                }
                            }

                            break;
                        }
                    case "CALLAZA_BKIP":
                        {
                            // Does nothing while an ICDPH verification is marked as running.
                            if (!_bThreadOverenieICDPH)
                            {

                                if (_bGridSort)
                                {
                                    // If the user sorted by another column, the grid is brought
                                    // back to descending order on the default column before
                                    // verification.
                                    this._sboGrid.Columns.Item(this._htGridMapping[_sColUidDefault].ToString()).TitleObject.Sort(BoGridSortType.gst_Descending);
                                }
                                // The last argument is true for this button and false when
                                // verification follows a test in CALLAZA_m_ExecTest.
                                this.CALLAZA_p_Bussiness.m_OverenieICDPH(this, this.CALLAZA_p_SboForm, this._sGrid, this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString(), ref _htGridMapping, "S_CALLAZA_IDOP", ref _alPlatneICDPH, ref _alNEPlatneICDPH, ref _alNEOvereneICDPH, true);
                            }
                            break;
                        }
                    case "1":
                        {
                            // UPDATE FZHLU


                            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                            {

                                // In add mode, type "N" inserts a new header once the
                                // zero-declaration test passes. Other types, and a saved header in
                                // update mode, are updated only after the previous-declarations test.
                                if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE || pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                                {
                                    if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE && this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CFC").ToString() == "N")
                                    {
                                        // The header is inserted unblocked only when
                                        // CALLAZA_m_TestNulovehoHlasenia returns false. The form
                                        // then switches to update mode.
                                        if (!this.CALLAZA_p_Bussiness.CALLAZA_m_TestNulovehoHlasenia(this.CALLAZA_p_SboForm))
                                        {
                                            this.CALLAZA_m_InsertHlasenie(false);
                                            this.CALLAZA_m_ModeUpdate();
                                        }

                                    }
                                    else
                                    {
                                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_TestPredoslychHlaseni(this.CALLAZA_p_SboForm))
                                        {
                                            // The update sends only the changed items and then
                                            // runs the silent test.
                                            this.CALLAZA_m_UpdateHlasenie();
                                        }
                                    }

                                }
                                else if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
                                {
                                    // In OK mode, "1" reruns the check silently, in the processing
                                    // mode of CALLAZA_CSH, only for type "O" with status "R".
                                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CFC").ToString() == "O" && this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CSTAV").ToString() == "R")
                                    {
                                        this.CALLAZA_m_ExecTest(this.CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_ValueConverted, false);

                                    }
                                }

                            }

                            break;
                        }

                    case "CALLAZA_BPob":
                        {
                            // Opens the branch search directly, whatever the checkbox state.
                            this.m_GetFZPOB();
                            break;
                        }

                    case "CALLAZA_HPob":
                        {
                            // Unticking the branch box clears the selection and its stored
                            // codes (EPob), so the filter no longer applies, now or after a save.
                            if ((this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox as SAPbouiCOM.CheckBox).Checked)
                            {
                                // Ticking the box opens the branch search. Its result is applied
                                // later in FORM_ACTIVATE, once the search form has set
                                // CALLAZA_p_ActiveFZPOB.
                                this.m_GetFZPOB();
                            }
                            else
                            {
                                _sPob = "";
                                _htPob.Clear();
                                this.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";
                                // Marked as changed so that the empty value is written on the next
                                // update, which sends only changed items.
                                this.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueChanged = true;
                            }

                            break;
                        }


                }
            }
            catch (Exception ex)
            {
                // Any exception from the cases is shown in a message box, and the event is still
                // passed to the base handler.
                this.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }

            // Odovzdaj udalost
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Vlastny priebeh udalosti FORM_CLOSE - musi byt implementovany v konk. formulari aby sa vykonal
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The correctness test runs only when CALLAZA_EBULK is "N". The flags and globals
                // are reset so that the next opening of this form starts clean.
                if (this.CALLAZA_p_Items["CALLAZA_EBULK"].CALLAZA_p_ValueConverted == "N")
                {
                    this.CALLAZA_p_Bussiness.CALLAZA_m_TestSpravnostiNH(this.CALLAZA_p_SboForm);
                }

                _bThreadOverenieICDPH = false;

                CALLAZA_GlobalVars.callaza_glo_FDHLU = "";
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = "";
                CALLAZA_GlobalVars.callaza_glo_sGlobalTok = "";
            }
            catch { }
            // Odovzdaj udalost
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);

        }

        //********************************************************
        // PRIVATE METHOD DECLARATION
        //********************************************************
        /// <summary>
        /// Metoda vykona nacitanie a nastavenie formulara v pripade, ze sa bude editovat
        /// </summary>
        private void CALLAZA_m_LoadFormExist()
        {
            bool l_bIsError = false;

            try
            {

                // Pane 1 is selected before the record loads.
                this.CALLAZA_p_SboForm.PaneLevel = 1;

                // Freezing stops redraws during the many item changes below. l_bIsError is set
                // right after, so the finally block unfreezes whenever the freeze was reached,
                // also when an exception is thrown.
                this.CALLAZA_p_SboForm.Freeze(true);

                l_bIsError = true;

                // The declaration number is inserted into the query text in place of
                // "callaza_parameter".
                string l_sSelectHlasenia = callaza_i_sSelectHlasenie.Replace("callaza_parameter", CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia);

                // Loads the header record for the substituted number into the form's data supply.
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(l_sSelectHlasenia);

                this.CALLAZA_p_FormDataSupply.CALLAZA_p_AlwaysRefreshRecord = true;

                // Moving to the first record fills the bound items, which the following lines
                // read.
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                // Status, type and CALLAZA_CTOK are copied into globals. CALLAZA_m_DisableItems,
                // the line form and the BODB handler read them from there.
                CALLAZA_GlobalVars.callaza_FDHLU_sStavHlasenia = this.CALLAZA_p_Items["CALLAZA_CSTAV"].CALLAZA_p_ValueConverted;
                CALLAZA_GlobalVars.callaza_glo_sStavHlasenia = CALLAZA_GlobalVars.callaza_FDHLU_sStavHlasenia;
                CALLAZA_GlobalVars.callaza_glo_sFC = this.CALLAZA_p_Items["CALLAZA_CFC"].CALLAZA_p_ValueConverted;
                CALLAZA_GlobalVars.callaza_glo_sGlobalTok = this.CALLAZA_p_Items["CALLAZA_CTOK"].CALLAZA_p_ValueConverted;

                // Fills the grid for the loaded number. This also sets _htGridMapping, which the
                // click and sort handlers need.
                this.CALLAZA_p_Bussiness.m_RefreshGrid(this.CALLAZA_p_SboForm, CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia, _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);

                this.CALLAZA_m_DisableItems(CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia, CALLAZA_GlobalVars.callaza_glo_sStavHlasenia, CALLAZA_GlobalVars.callaza_glo_sFC);

                // BTST is enabled only for type "O" or "M" with status "R". For example, type "D"
                // with status "R", or type "O" with status "O", leaves it disabled.
                this.CALLAZA_p_Items["CALLAZA_BTST"].CALLAZA_p_SboItem.Enabled = ((CALLAZA_GlobalVars.callaza_glo_sFC == "O" || CALLAZA_GlobalVars.callaza_glo_sFC == "M") && CALLAZA_GlobalVars.callaza_FDHLU_sStavHlasenia == "R");

                // When CALLAZA_CTOK is "A", the ICDPH button and checkbox are hidden. Otherwise
                // both follow BTST's enabled state, and the checkbox starts at "N".
                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A")
                {
                    this.CALLAZA_p_Items["CALLAZA_BKIP"].CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items["CALLAZA_HKIP"].CALLAZA_p_SboItem.Visible = false;

                }
                else
                {
                    this.CALLAZA_p_Items["CALLAZA_BKIP"].CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_Items["CALLAZA_BTST"].CALLAZA_p_SboItem.Enabled;
                    this.CALLAZA_p_Items["CALLAZA_HKIP"].CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_Items["CALLAZA_BTST"].CALLAZA_p_SboItem.Enabled;
                    this.CALLAZA_p_Items["CALLAZA_HKIP"].CALLAZA_p_ValueConverted = "N";
                }

                // CALLAZA_CSH gets its valid values here for a saved record. CALLAZA_m_LoadFormNew
                // does the same for a new one.
                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CSH", false);

                this.CALLAZA_m_ModeOk();

                // A blocked record shows and enables CALLAZA_BBLK. Pressing it calls
                // CALLAZA_m_BlokujHlasenie with false and then hides the button again.
                if (this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                {
                    this.CALLAZA_p_Items["CALLAZA_BBLK"].CALLAZA_p_SboItem.Visible = true;
                    this.CALLAZA_p_Items["CALLAZA_BBLK"].CALLAZA_p_SboItem.Enabled = true;
                }

                // Status "O" shows and enables CALLAZA_BODB, whose handler calls m_UvolniHlasenie.
                if(CALLAZA_GlobalVars.callaza_FDHLU_sStavHlasenia == "O")
                {
                    this.CALLAZA_p_Items["CALLAZA_BODB"].CALLAZA_p_SboItem.Visible = true;
                    this.CALLAZA_p_Items["CALLAZA_BODB"].CALLAZA_p_SboItem.Enabled = true;
                }

                // Saved branch codes in CALLAZA_EPob tick the checkbox and rebuild _htPob and
                // _sPob from that stored string through the ref overload of m_SetValueFZPOB.
                if(this.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible == true &&
                    this.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "Y";
                    _sPob = CALLAZA_p_Bussiness.m_SetValueFZPOB(this.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted, ref _htPob);
                    this.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_SboItem.Visible = true;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (l_bIsError)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboForm.Update();
                }

                // The status bar is cleared in every case, even when loading failed.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Metoda vykona nacitanie a nastavenie formulara v pripadne, ze sa bude vytvarat novy zaznam
        /// </summary>
        private void CALLAZA_m_LoadFormNew()
        {
            try
            {

                this.CALLAZA_p_SboForm.PaneLevel = 1;

                // The current user name replaces callaza_parameter. Single quotes are doubled, so
                // a name such as a'b becomes a''b in the query text, and a null name becomes
                // empty.
                string l_sSelectNewHlasenie = callaza_i_sSelectNewHlasenie.Replace("callaza_parameter", (CALLAZA_GlobalVars.callaza_glo_sPouzivatel ?? "").Replace("'", "''"));

                this.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(l_sSelectNewHlasenie);

                this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                // When the returned month is "12", the year is lowered by one. For example, a
                // current year N with month "12" gives year N-1 as the default.
                int l_iRok = this.CALLAZA_p_Bussiness.CALLAZA_m_VratAktualnyRok();

                string l_sMesiac = this.CALLAZA_p_Bussiness.CALLAZA_m_VratAktaulnyMesiacMinus1();

                if (l_sMesiac == "12")
                    l_iRok--;

                // Defaults come from globals: CALLAZA_CTOK from callaza_glo_sGlobalTok,
                // CALLAZA_CZJED from callaza_glo_TypHlasenia, and CALLAZA_EUSER from the current
                // user.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CTOK", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);

                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CMES", l_sMesiac);

                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CROK", l_iRok.ToString());

                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CZJED", CALLAZA_GlobalVars.callaza_glo_TypHlasenia);

                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EUSER", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);

                // Items 6, 10 and 13 start disabled because no header exists yet. Item 10 is
                // disabled again after an insert.
                this.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(this.CALLAZA_p_SboForm, "6");

                this.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(this.CALLAZA_p_SboForm, "10");

                this.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(this.CALLAZA_p_SboForm, "13");

                // A new record enables BTST without the type and status check that a saved record
                // goes through.
                this.CALLAZA_p_Items["CALLAZA_BTST"].CALLAZA_p_SboItem.Enabled = true;

                // TYP HLASENIA
                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A")
                {
                    this.CALLAZA_p_Items["CALLAZA_BKIP"].CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items["CALLAZA_HKIP"].CALLAZA_p_SboItem.Visible = false;

                }
                else
                {
                    // The ICDPH checkbox starts unticked. Unlike the saved-record path, the
                    // enabled state of BKIP and HKIP is not changed here.
                    this.CALLAZA_p_Items["CALLAZA_HKIP"].CALLAZA_p_ValueConverted = "N";
                }

                // "0" is passed as the number because no header code exists yet.
                this.CALLAZA_p_Bussiness.m_RefreshGrid(this.CALLAZA_p_SboForm, "0", _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);

                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CSH", false);

                // The form stays in add mode, so button 1 takes the insert path in the
                // ITEM_PRESSED handler.
                this.CALLAZA_m_ModeAdd();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Metoda otvori zakladne udaje 
        /// </summary>
        private void CALLAZA_m_DetailRiadkaFDHLU(string a_sValue)
        {
            try
            {

                // data predavana cez globalnu premennu

                CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka = a_sValue;

                // ak je aktivny formular pre hlasenie pouzi ho

                string l_sFDPOLU = CALLAZA_GlobalVars.callaza_glo_FDPOLU;

                // The global is cleared only while CALLAZA_m_CreateForm runs. The earlier value is
                // put back afterwards, but only if that call returns normally.
                if (CALLAZA_GlobalVars.callaza_glo_FDPOLU != "")
                {
                    CALLAZA_GlobalVars.callaza_glo_FDPOLU = "";
                }

                // otvori formular CALLAZA_FDPOLU cez objekt CALLAZA_AddOn

                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLU", this, true);

                // vrati nazaj globalnu premennu, ak nebola prazdna

                CALLAZA_GlobalVars.callaza_glo_FDPOLU = l_sFDPOLU;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Odblokuje a zablokuje itemy na dialogovom okne podla vstupnych parametrov
        /// </summary>
        private void CALLAZA_m_DisableItems(string callaza_a_sEOHLA, string callaza_a_sStavHlasenia, string callaza_a_sFC)
        {

            try
            {

                // Collects the IDs to enable. Every item not in this list ends up disabled.
                ArrayList l_alItemsSwitch = new ArrayList();

                // zaciatok

                foreach (CALLAZA.Base.Form.CALLAZA_Item l_clsItem in this.CALLAZA_p_Items)
                {
                    // Items whose ID contains "CALLAZA_N", plus "2" and "10", stay enabled in
                    // every state.
                    if (l_clsItem.CALLAZA_p_ItemUID.IndexOf("CALLAZA_N") > -1)
                    {
                        l_alItemsSwitch.Add(l_clsItem.CALLAZA_p_ItemUID);
                    }
                }

                l_alItemsSwitch.Add("2");

                l_alItemsSwitch.Add("10");

                // Save ("1"), delete ("7") and CALLAZA_CSH become available only while the status
                // is not "O". For types "M", "D", "O" and "N" this is the same set.
                if (callaza_a_sStavHlasenia != "O")
                {

                    if (callaza_a_sFC == "M" || callaza_a_sFC == "D")
                    {
                        l_alItemsSwitch.Add("1");

                        l_alItemsSwitch.Add("7");
                    }
                    else if (callaza_a_sFC == "O" || callaza_a_sFC == "N")
                    {
                        l_alItemsSwitch.Add("1");

                        l_alItemsSwitch.Add("7");

                    }

                    // CALLAZA_CSH is enabled for any type while the status is not "O". Buttons 1
                    // and 7 are added only for types M, D, O and N, so any other type gets
                    // CALLAZA_CSH alone.
                    l_alItemsSwitch.Add("CALLAZA_CSH");

                }

                // All items are disabled first and then the collected list is enabled. Reversing
                // the two calls would leave every item disabled.
                this.CALLAZA_m_SwitchItemsEnable(this.CALLAZA_p_Bussiness.CALLAZA_m_AllItems(this.CALLAZA_p_Items), false);
                this.CALLAZA_m_SwitchItemsEnable(l_alItemsSwitch, true);

                // The accumulation test runs after both enable passes.
                this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(this.CALLAZA_p_SboForm);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Kumulacia poloziek
        /// </summary>
        /// <returns></returns>
        private void CALLAZA_m_KumulaciaPoloziek(ref int a_iKumRows)
        {
            // Zero is the result when the procedure fails with any other error, or when an
            // exception occurs before a count is set.
            a_iKumRows = 0;
            try
            {
                string l_sEOHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

                CALLAZA_StoredProc l_clsSP = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                ArrayList l_alParams = new ArrayList();

                l_alParams.Add(l_sEOHLA);
                l_alParams.Add(this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                // The procedure name joins "sp_", the prefix namespace, the add-on code and a
                // fixed suffix; for example, prefix P and code C give
                // sp_PC_KumulaciaPoloziekHlasenia. It receives the header code and the local
                // currency.
                CALLAZA_ResultSP l_clsResultSP = l_clsSP.CALLAZA_m_RunSP("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KumulaciaPoloziekHlasenia", l_alParams);

                if (l_clsResultSP.CALLAZA_p_IsError)
                {
                    if (l_clsResultSP.CALLAZA_p_ErrorMsg == "sp_CALLAZA_IS_KumulaciaPoloziekHlasenia_03")
                    {
                        // For this one error text, the count is the current grid row count, so the
                        // line limit check in CALLAZA_m_ExecKumul still runs. The error message is
                        // shown in either case.
                        a_iKumRows = this._dtDataTable.Rows.Count;
                    }
                    this.callaza_i_sErrMsg = this.CALLAZA_p_Bussiness.m_GetSPErrorMsg(l_clsResultSP.CALLAZA_p_ErrorCode, l_clsResultSP.CALLAZA_p_ErrorMsg, false);
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    this.CALLAZA_p_SboForm.Freeze(true);
                    
                    this.CALLAZA_p_Bussiness.m_RefreshGrid(this.CALLAZA_p_SboForm, l_sEOHLA, _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);

                   
                    // After success the grid is reloaded, and its row count becomes the result
                    // that CALLAZA_m_ExecKumul compares with p_LRH.
                    a_iKumRows = this._dtDataTable.Rows.Count;

                    this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(this.CALLAZA_p_SboForm);

                    this.CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(this.CALLAZA_p_SboForm, l_sEOHLA);

                    this.CALLAZA_p_SboForm.Freeze(false);

                    this.CALLAZA_p_SboForm.Update();

                    this.CALLAZA_m_ModeOk();
                }

            }
            catch (Exception ex)
            {
                // The form is unfrozen before the exception is rethrown, so it is not left frozen.
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboForm.Update();
                throw ex;
            }

        }

        /// <summary>
        /// Rozkumulacia poloziek
        /// </summary>
        /// <returns></returns>
        private void CALLAZA_m_RozKumulaciaPoloziek()
        {
            try
            {
                string l_sEOHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

                CALLAZA_StoredProc l_clsSP = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                ArrayList l_alParams = new ArrayList();

                l_alParams.Add(l_sEOHLA);

                // The split procedure receives only the header code, unlike accumulation, which
                // also receives the local currency.
                CALLAZA_ResultSP l_clsResultSP = l_clsSP.CALLAZA_m_RunSP("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_OdKumulaciaPoloziekHlasenia", l_alParams);

                if (l_clsResultSP.CALLAZA_p_IsError)
                {
                    this.callaza_i_sErrMsg = this.CALLAZA_p_Bussiness.m_GetSPErrorMsg(l_clsResultSP.CALLAZA_p_ErrorCode, l_clsResultSP.CALLAZA_p_ErrorMsg, false);
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    this.CALLAZA_p_SboForm.Freeze(true);

                    this.CALLAZA_p_Bussiness.m_RefreshGrid(this.CALLAZA_p_SboForm, l_sEOHLA, _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);

                    // Same refresh sequence as after accumulation, but no line count is returned.
                    this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(this.CALLAZA_p_SboForm);

                    this.CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(this.CALLAZA_p_SboForm, l_sEOHLA);

                    this.CALLAZA_p_SboForm.Freeze(false);

                    this.CALLAZA_p_SboForm.Update();

                    this.CALLAZA_m_ModeOk();
                }

            }
            catch (Exception ex)
            {
                // Unfreezes before rethrowing, as in accumulation.
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboForm.Update();
                throw ex;
            }
        }

        /// <summary>
        /// Import dat
        /// </summary>
        /// <returns></returns>
        private void CALLAZA_m_Import()
        {
            try
            {
                // Opens CALLAZA_FZDOK with this form as caller for mode "S".
                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDOK", this, true);
            }
            catch (Exception ex)
            {
                throw(ex);
            }
        }

        /// <summary>
        /// Creates a new header record. A new code is reserved first, then all items and four extra
        /// fields are written, and then the form reloads that record and switches to OK mode. The
        /// parameter sets U_CALLAZA_BLK to "Y" or "N". Failures are shown in a message box and not
        /// thrown.
        /// </summary>
        private void CALLAZA_m_InsertHlasenie(bool callaza_a_bBlokuj)
        {
            try
            {
                string l_sNewRecordCode = "";

                // The new record code comes back through the ref argument. Nothing further runs if
                // reserving the code fails.
                CALLAZA.Base.Record.CALLAZA_RecordResult l_clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, ref l_sNewRecordCode);

                if (!l_clsRecordResult.CALLAZA_p_IsError)
                {
                    // The primary key item gets the new code before the update, so the update
                    // targets the new record.
                    this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = l_sNewRecordCode;

                    this.CALLAZA_p_AdditiveValues.Clear();

                    // Additive values are fields written without a bound item: local currency,
                    // seconds, the block flag and the saved branch codes from CALLAZA_EPob.
                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_LC", callaza_i_sUserTableName, "U_CALLAZA_LC", this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_SCU", callaza_i_sUserTableName, "U_CALLAZA_SCU", this.CALLAZA_p_Bussiness.CALLAZA_m_GetSeconds());

                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_BLK", callaza_i_sUserTableName, "U_CALLAZA_BLK", callaza_a_bBlokuj == true ? "Y" : "N");

                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_EPob", callaza_i_sUserTableName, "U_CALLAZA_POB", this.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted);

                    // All items are sent, not only the changed ones, because the record was just
                    // created.
                    l_clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName,
                                                                                                                        this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted,
                                                                                                                        this.CALLAZA_p_Items,
                                                                                                                        this.CALLAZA_p_AdditiveValues);

                    if (!l_clsRecordResult.CALLAZA_p_IsError)
                    {
                        // The new code replaces callaza_parameter, so the data supply reloads
                        // exactly this record.
                        string l_sSelectHlasenia = callaza_i_sSelectHlasenie.Replace("callaza_parameter", l_sNewRecordCode);

                        // Item 10 is disabled after the insert, as it is for a new record.
                        this.CALLAZA_p_Bussiness.CALLAZA_m_EnableItem(this.CALLAZA_p_SboForm, "10", false);

                        this.CALLAZA_p_SboForm.Freeze(true);

                        this.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(l_sSelectHlasenia);

                        this.CALLAZA_p_FormDataSupply.CALLAZA_p_AlwaysRefreshRecord = true;

                        this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                        this.CALLAZA_p_SboForm.Freeze(false);

                        this.CALLAZA_p_SboForm.Update();

                        this.CALLAZA_m_ModeOk();
                    }
                    else
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(l_clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(l_clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Writes only the changed items, plus the update date, time and seconds, to the header
        /// held in CALLAZA_EOHLA@, and then reloads the record. The reload runs even when the
        /// update failed. The silent test runs only after success.
        /// </summary>
        private void CALLAZA_m_UpdateHlasenie()
        {
            try
            {
                string l_sEOHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

                this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = l_sEOHLA;

                this.CALLAZA_p_AdditiveValues.Clear();

                // The date is formatted with "-" as separator by CALLAZA_m_GetCurrentDateForSQL.
                this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_DAU", callaza_i_sUserTableName, "U_CALLAZA_DAU", this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL("-"));

                this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_TIU", callaza_i_sUserTableName, "U_CALLAZA_TIU", this.CALLAZA_p_Bussiness.CALLAZA_m_GetTime(true));

                this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_SCU", callaza_i_sUserTableName, "U_CALLAZA_SCU", this.CALLAZA_p_Bussiness.CALLAZA_m_GetSeconds());                
                
                CALLAZA.Base.Record.CALLAZA_RecordResult l_clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName,
                                                                                                                                                        this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted,
                                                                                                                                                        this.CALLAZA_p_Items.CALLAZA_p_ItemsChanged,
                                                                                                                                                        this.CALLAZA_p_AdditiveValues);


                // The reload happens before the result is checked, so the form shows the stored
                // values in both outcomes.
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();

                this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                // A successful update reruns the check silently, in the processing mode of
                // CALLAZA_CSH, with no messages.
                if (!l_clsRecordResult.CALLAZA_p_IsError)
                {
                    this.CALLAZA_m_ExecTest(this.CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_ValueConverted, false);
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(l_clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Vymazanie hlasenia
        /// </summary>
        /// <returns></returns>
        private void CALLAZA_m_DeleteHlasenie()
        {
            try
            {
                // nacitaj hodnotu zalozky
                bool l_bMoznostZmazat = true;

                // When item 13 is enabled, deletion is refused with message _01 and nothing else
                // runs.
                if (this.CALLAZA_p_Items["13"].CALLAZA_p_SboItem.Enabled == true)
                {
                    l_bMoznostZmazat = false;
                    this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_DeleteHlasenie_01");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }

                // Only status "R" continues. Any other status returns without a message.
                if (l_bMoznostZmazat && this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CSTAV").ToString() == "R")
                {
                    string l_sEOHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

                    if (l_sEOHLA != "")
                    {

                        // Message 9 asks for confirmation. Only answer 1 deletes.
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_SetMessageBox(9, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                        {
                            string l_sFC = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CFC").ToString();

                            string l_sSPCommand = "";

                            // Types M and D use _VymazanieOprHlasenia, and every other type uses
                            // _VymazanieHlaseniaX. Both receive only the header code.
                            if (l_sFC == "M" || l_sFC == "D")
                            {
                                l_sSPCommand = "sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprHlasenia";
                            }
                            else
                            {
                                l_sSPCommand = "sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieHlaseniaX";
                            }

                            CALLAZA_StoredProc l_clsSP = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                            ArrayList l_alParams = new ArrayList();

                            l_alParams.Add(l_sEOHLA);

                            CALLAZA_ResultSP l_clsResultSP = l_clsSP.CALLAZA_m_RunSP(l_sSPCommand, l_alParams);

                            if (l_clsResultSP.CALLAZA_p_IsError)
                            {
                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(l_clsResultSP.CALLAZA_p_ErrorMsg, 1, "", "", "");
                            }
                            else
                            {
                                // After success, message 10 is shown, CALLAZA_m_RefreshFZHLA is
                                // called, the header field is emptied and the form is closed.
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMessageBox(10, 1, "", "", "");
                                this.CALLAZA_p_Bussiness.CALLAZA_m_RefreshFZHLA();
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@", "");
                                this.CALLAZA_p_SboForm.Close();
                            }
                        }
                    }
                    else
                    {
                        // Status "R" with no header code shows message _02 instead.
                        this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_DeleteHlasenie_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    }
                }



            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Runs CALLAZA_m_ExecuteSP_KontrolaPoloziek for the current header with the arguments "0"
        /// and "H", passing a_bMsg through. Without a header code it returns false without calling
        /// it.
        /// </summary>
        private bool CALLAZA_m_Test(bool a_bMsg)
        {
            bool l_bRes = false;

            try
            {
                string l_sEOHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

                if (l_sEOHLA != "")
                {
                    l_bRes = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecuteSP_KontrolaPoloziek(l_sEOHLA, "0", "H", a_bMsg);

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return l_bRes;

        }

        /// <summary>
        /// Routes the operation codes I, K, R and C to the Exec methods with the mode from
        /// CALLAZA_CSH. Any other code does nothing.
        /// </summary>
        private void CALLAZA_m_GetOperType(string a_sCode)
        {
            try
            {
                // refresh ico
                if (a_sCode == "K" || a_sCode == "R")
                {
                    // For K and R, m_RefreshICDPH is called first with the grid, the mapping and
                    // the three lists.
                    this.CALLAZA_p_Bussiness.m_RefreshICDPH(this.CALLAZA_p_SboForm, _sGrid, ref _htGridMapping, "S_CALLAZA_IDOP", ref _alPlatneICDPH, ref _alNEPlatneICDPH, ref _alNEOvereneICDPH);
                }

                switch (a_sCode)
                {
                    case "I":
                        {
                            CALLAZA_m_ExecImport(this.CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_ValueConverted);
                            break;
                        }

                    case "K":
                        {
                            CALLAZA_m_ExecKumul(this.CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_ValueConverted);
                            break;
                        }

                    case "R":
                        {
                            CALLAZA_m_ExecRozKumul(this.CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_ValueConverted);
                            break;
                        }

                    case "C":
                        {
                            CALLAZA_m_ExecTest(this.CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_ValueConverted, true);
                            break;
                        }
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Vykona sa import podla parametra
        /// </summary>
        /// <param name="callaza_a_sParamGET">Kod pre vykonanie akcie</param>
        private void CALLAZA_m_ExecImport(string callaza_a_sParamGET)
        {

            // An empty mode code means no source was chosen in CALLAZA_CSH. The user sees a
            // message and nothing runs. The other Exec methods start the same way.
            if (String.IsNullOrEmpty(callaza_a_sParamGET))
            {
                this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_01");
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                return;
            }

            try
            {

                // If the previous-declarations test fails, nothing else happens in this method.
                bool l_bPredosleHlasenia = this.CALLAZA_p_Bussiness.CALLAZA_m_TestPredoslychHlaseni(this.CALLAZA_p_SboForm);

                if (l_bPredosleHlasenia)
                {
                    // A blocked record leads to message _02 in the else branch.
                    if (!this.CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie())
                    {
                        // obmedzenie dovozu
                        bool l_bImport = true;
                        // The confirmation applies only when p_AZV is true and p_LZV is above
                        // zero, and only for modes S and P. Mode H imports without asking. %par1%
                        // becomes a line break in the message.
                        if(this.CALLAZA_p_Bussiness.p_AZV == true &&
                           this.CALLAZA_p_Bussiness.p_LZV > 0)
                        {
                            if (callaza_a_sParamGET == "S" || callaza_a_sParamGET == "P")
                            {
                                this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_04");
                                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                                // Answer 1 continues. Any other answer stops before a header is
                                // created or blocked.
                                l_bImport = (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1 ? true : false);

                            }
                        }
                        if (l_bImport == false)
                            return;

                        // koniec
                        string l_sEOHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

                        // insert hlavicky 
                        if (l_sEOHLA == "")
                        {
                            // A missing header is created already blocked, and its code is read
                            // back from the form because the insert stores it there. An existing
                            // header is blocked through CALLAZA_m_BlokujHlasenie with true.
                            this.CALLAZA_m_InsertHlasenie(true);
                            l_sEOHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                        }
                        else
                        {
                            this.CALLAZA_p_Bussiness.CALLAZA_m_BlokujHlasenie(this.CALLAZA_p_SboForm, l_sEOHLA, true);
                        }

                        switch (callaza_a_sParamGET)
                        {
                            case "S":
                                {

                                    // Mode S opens the import form. Modes P and H import directly
                                    // through the business object, using the header code,
                                    // CALLAZA_CTOK, month and year.
                                    this.CALLAZA_m_Import();

                                    break;
                                }

                            case "P":
                                {

                                    this.CALLAZA_p_Bussiness.CALLAZA_m_BulkImport(l_sEOHLA, CALLAZA_GlobalVars.callaza_glo_sGlobalTok, this.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_ValueConverted, this.CALLAZA_p_Items["CALLAZA_CROK"].CALLAZA_p_ValueConverted, this.CALLAZA_p_SboForm);

                                    break;
                                }

                            case "H":
                                {
                                    this.CALLAZA_p_SboForm.Freeze(true);

                                    // The form is unfrozen whether or not the import succeeds.
                                    try
                                    {
                                        this.CALLAZA_p_Bussiness.m_ImportX(l_sEOHLA, CALLAZA_GlobalVars.callaza_glo_sGlobalTok, this.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_ValueConverted, this.CALLAZA_p_Items["CALLAZA_CROK"].CALLAZA_p_ValueConverted, this.CALLAZA_p_SboForm);

                                        // After m_ImportX the grid and the accumulation test are
                                        // refreshed inside the frozen section.
                                        this.CALLAZA_p_Bussiness.m_RefreshGrid(this.CALLAZA_p_SboForm, l_sEOHLA, _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);

                                        this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(this.CALLAZA_p_SboForm);
                                    }
                                    finally
                                    {
                                        this.CALLAZA_p_SboForm.Freeze(false);

                                        this.CALLAZA_p_SboForm.Update();
                                    }

                                    CALLAZA_m_ModeOk();

                                    // The status bar is cleared once the import finishes; any
                                    // other mode code runs nothing after the header step.
                                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                                    break;
                                }
                        }
                    }
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }


        }


        private void CALLAZA_m_ExecKumul(string callaza_a_sParamGET)
        {
            if (String.IsNullOrEmpty(callaza_a_sParamGET))
            {
                this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecKumul_01");
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                return;
            }

            try
            {

                bool l_bChangeToX = false;
                int l_iGridResult = 0;

                if (!this.CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie())
                {
                    // Message 2 asks for confirmation. Any answer but 1 ends the method without
                    // changes.
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_SetMessageBox(2, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                    {

                        string l_sEOHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

                        switch (callaza_a_sParamGET)
                        {
                            case "S":
                                {

                                    // Mode S sets l_iGridResult through the ref parameter of
                                    // CALLAZA_m_KumulaciaPoloziek.
                                    CALLAZA_m_KumulaciaPoloziek(ref l_iGridResult);

                                    break;
                                }
                            case "P":
                                {
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_BulkKumul(l_sEOHLA, this.CALLAZA_p_SboForm);

                                    break;
                                }

                            case "H":
                                {

                                    // m_KumulaciaX returns false when it does not succeed. If it
                                    // also sets l_bChangeToX, the current grid row count, without
                                    // a refresh, still reaches the line limit check.
                                    if (this.CALLAZA_p_Bussiness.m_KumulaciaX(l_sEOHLA, ref l_bChangeToX))
                                    {
                                        this.CALLAZA_p_SboForm.Freeze(true);

                                        this.CALLAZA_p_Bussiness.m_RefreshGrid(this.CALLAZA_p_SboForm, l_sEOHLA, _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);

                                        l_iGridResult = this._dtDataTable.Rows.Count;

                                        this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(this.CALLAZA_p_SboForm);

                                        this.CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(this.CALLAZA_p_SboForm, l_sEOHLA);

                                        this.CALLAZA_p_SboForm.Freeze(false);

                                        this.CALLAZA_p_SboForm.Update();

                                        this.CALLAZA_m_ModeOk();

                                        this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                                    }
                                    else if(l_bChangeToX)
                                    {
                                        l_iGridResult = this._dtDataTable.Rows.Count;
                                    }

                                    break;
                                }
                        }


                        // test poctu poloziek v hlaseni
                        if (callaza_a_sParamGET != "P" && l_iGridResult > this.CALLAZA_p_Bussiness.p_LRH)
                        {
                            // The line limit check is skipped for mode P. When the count exceeds
                            // p_LRH, the user sees the limit and the next number, which is the
                            // last number plus one: a limit of 100, 130 lines and a last number of
                            // 3 give a message with 100 and 4.
                            int l_iCISH = this.CALLAZA_p_Bussiness.m_GetLastCISH(l_sEOHLA);

                            this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecKumul_02");
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par2%", this.CALLAZA_p_Bussiness.p_LRH.ToString());
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par3%", (l_iCISH + 1).ToString());

                            if (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                            {
                                // On yes, m_RedukujHlasenie is called. Only if it reports success
                                // are the grid, the line count and the sums refreshed.
                                if (this.CALLAZA_p_Bussiness.m_RedukujHlasenie(l_sEOHLA))
                                {
                                    this.CALLAZA_p_SboForm.Freeze(true);

                                    this.CALLAZA_p_Bussiness.m_RefreshGrid(this.CALLAZA_p_SboForm, l_sEOHLA, _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);

                                    this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(this.CALLAZA_p_SboForm);

                                    this.CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(this.CALLAZA_p_SboForm, l_sEOHLA);

                                    this.CALLAZA_p_Bussiness.m_RefreshSUMH(this.CALLAZA_p_SboForm, l_sEOHLA);

                                    this.CALLAZA_p_SboForm.Freeze(false);

                                    this.CALLAZA_p_SboForm.Update();

                                    this.CALLAZA_m_ModeOk();

                                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The blocked message uses the key CALLAZA_m_ExecImport_02, shared with the
                    // split and test operations.
                    this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }

            }
            catch (Exception ex)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        private void CALLAZA_m_ExecRozKumul(string callaza_a_sParamGET)
        {
            if (String.IsNullOrEmpty(callaza_a_sParamGET))
            {
                this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecRozKumul_01");
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                return;
            }

            try
            {
                if (!this.CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie())
                {
                    string l_sEOHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

                    // Unlike accumulation, no confirmation is asked and no line limit check
                    // follows.
                    switch (callaza_a_sParamGET)
                    {
                        case "S":
                            {

                                CALLAZA_m_RozKumulaciaPoloziek();

                                break;
                            }
                        case "P":
                            {
                                this.CALLAZA_p_Bussiness.CALLAZA_m_BulkRozKumul(l_sEOHLA, this.CALLAZA_p_SboForm);

                                break;
                            }

                        case "H":
                            {

                                // Mode H refreshes the form only when CALLAZA_m_RozKumulaciaX
                                // returns true.
                                if(this.CALLAZA_p_Bussiness.CALLAZA_m_RozKumulaciaX(l_sEOHLA))
                                {
                                    this.CALLAZA_p_SboForm.Freeze(true);

                                    this.CALLAZA_p_Bussiness.m_RefreshGrid(this.CALLAZA_p_SboForm, l_sEOHLA, _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);

                                    this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(this.CALLAZA_p_SboForm);

                                    this.CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(this.CALLAZA_p_SboForm, l_sEOHLA);

                                    this.CALLAZA_p_SboForm.Freeze(false);

                                    this.CALLAZA_p_SboForm.Update();

                                    this.CALLAZA_m_ModeOk();

                                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                                }

                                break;
                            }
                    }

                }
                else
                {
                    this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }

            }
            catch (Exception ex)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        private void CALLAZA_m_ExecTest(string callaza_a_sParamGET, bool a_bMsg)
        {
            if (String.IsNullOrEmpty(callaza_a_sParamGET))
            {
                this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecTest_01");
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                return;
            }

            // pomocna premenna ak hlasenie skonci uspechom
            bool l_bRes = false;

            // pomocna premenna umoznujuca zmenu ico na zelene po uspesnej kontrole
            bool l_bEnableIco = false;

            try
            {
                // moznost otestovat len v pripade ak bol nacitany zaznam nie pri zadavani noveho
                if (!this.CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie())
                {
                    if (this.CALLAZA_p_Items["CALLAZA_BKIP"].CALLAZA_p_SboItem.Enabled &&
                        this.CALLAZA_p_Items["CALLAZA_HKIP"].CALLAZA_p_ValueConverted == "Y")
                    {
                        // When ICDPH checking is both enabled and ticked, BKIP is disabled for the
                        // duration of the test, and l_bEnableIco records that a verification
                        // should follow a successful test.
                        this.CALLAZA_p_Items["CALLAZA_BKIP"].CALLAZA_p_SboItem.Enabled = false;

                        l_bEnableIco = true;

                    }


                    string l_sEOHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

                    switch (callaza_a_sParamGET)
                    {
                        case "S":
                            {
                                // Messages are shown only when a_bMsg is true and no verification
                                // follows. For example, a_bMsg true with HKIP "Y" and BKIP enabled
                                // runs the test silently.
                                l_bRes = this.CALLAZA_m_Test((a_bMsg == true) ? !l_bEnableIco : false);

                                break;
                            }

                        case "P":
                            {
                                // Mode P leaves l_bRes false, so no verification follows a bulk
                                // test.
                                this.CALLAZA_p_Bussiness.CALLAZA_m_BulkTest(l_sEOHLA, "0", "H", a_bMsg, this.CALLAZA_p_SboForm);

                                break;
                            }

                        case "H":
                            {
                                l_bRes = this.CALLAZA_p_Bussiness.m_TestX(l_sEOHLA, "0", "H", (a_bMsg==true) ? !l_bEnableIco :false) ;

                                break;
                            }
                    }

                }
                else
                {
                    this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }

                // Verification runs only after a successful test that requested it, and only while
                // no other run is marked active.
                if ((l_bRes && l_bEnableIco && !_bThreadOverenieICDPH))
                {
                    if (_bGridSort)
                    {
                        this._sboGrid.Columns.Item(this._htGridMapping[_sColUidDefault].ToString()).TitleObject.Sort(BoGridSortType.gst_Descending);
                    }

                    this.CALLAZA_p_Bussiness.m_OverenieICDPH(this, this.CALLAZA_p_SboForm, this._sGrid, this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString(), ref _htGridMapping, "S_CALLAZA_IDOP", ref _alPlatneICDPH, ref _alNEPlatneICDPH, ref _alNEOvereneICDPH, false);
                }
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                if (l_bEnableIco)
                {
                    // BKIP is enabled again even when the test threw.
                    this.CALLAZA_p_Items["CALLAZA_BKIP"].CALLAZA_p_SboItem.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Prepares the parameters and opens CALLAZA_FZPOB. The chosen branches come back later
        /// through FORM_ACTIVATE, once the search form sets CALLAZA_p_ActiveFZPOB.
        /// </summary>
        private void m_GetFZPOB()
        {

            try
            {
                // Keys are created on the first call only. Later calls just overwrite their
                // values.
                if (this._htFParamsFZPOB.Count == 0)
                {
                    _htFParamsFZPOB.Add("DATA", "");
                    _htFParamsFZPOB.Add("SELECT", "");
                }

                // The current _htPob object itself is placed under DATA, so the search form starts
                // from the present selection.
                _htFParamsFZPOB["DATA"] = _htPob;

                // The company user name replaces the token, with single quotes doubled and null
                // turned into empty, as for the new-record query.
                _htFParamsFZPOB["SELECT"] = callaza_i_sSelectOBPL.Replace("callaza_parameter", (this.CALLAZA_p_SboCompany.UserName ?? "").Replace("'", "''"));
                // The flag stays false until the search form sets it through
                // CALLAZA_p_ActiveFZPOB. FORM_ACTIVATE then reads the selection.
                this._bActiveFZPOB = false;
                // This form is set as caller before the search form is created.
                this.CALLAZA_p_CallerForm = this;
                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB",this);
            }
            catch (Exception ex)
            {
                // Errors while opening the search are shown in a message box and not rethrown.
                this.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

    }
}
