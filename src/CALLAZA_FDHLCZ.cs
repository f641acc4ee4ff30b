/*
 * Shows and edits one declaration record and its item rows in a grid. On load, a global flag
 * chooses between reading an existing declaration by its number and building a blank one whose
 * year, month and user come from the business layer. Button presses on the form lead to saving,
 * deleting, printing, importing, accumulating, splitting, testing and VAT ID verification. The
 * business layer refreshes the grid and the item counts after each change. Other forms share data
 * with this one through CALLAZA_GlobalVars and through the public properties here: the branch
 * picker, the detail form and the confirmation form. Child forms open through CALLAZA_m_CreateForm
 * with this instance as parent.
 */
#region "using"

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;
using SAPbobsCOM;
using System;
using System.Collections;
using System.Data;
using System.Threading;

#endregion

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Dialog for one monthly intra-EU trade statistics declaration. Most button actions are
    /// refused while CALLAZA_EBLK marks the declaration as blocked. Shared state with other forms
    /// passes through CALLAZA_GlobalVars.
    /// </summary>
    public class CALLAZA_FDHLCZ : CALLAZA_Form
    {
        #region "Atributy"

            #region "callaza_i_ atributy"

        /// <summary>
        /// Add-on instance passed to the constructor. The properties CALLAZA_p_AddOn and
        /// CALLAZA_p_Bussiness reach the business layer, the company and the application through
        /// it.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Form name used as the key when combo valid values and localized error messages are
        /// looked up for this form.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FDHLCZ";
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// False until the first resize event has stored the baseline sizes in _htResize. Later
        /// resizes then adjust widths from that baseline.
        /// </summary>
        private bool _bResize;
        /// <summary>
        /// Holds the baseline client width under "FORM_CW" and the baseline width of CALLAZA_EPB
        /// under "CALLAZA_EPB_W". Both are written once, on the first resize.
        /// </summary>
        private Hashtable _htResize = new Hashtable();
        /// <summary>
        /// User table that CALLAZA_m_InsertHlasenie and CALLAZA_m_UpdateHlasenie write the header
        /// record to, and that the additive values are bound to.
        /// </summary>
        private string callaza_i_sUserTableName = "CALLAZA_IOHLA";
        /// <summary>
        /// Set and read from outside through CALLAZA_p_ActivatedGET. CALLAZA_p_SelectedGET and
        /// CALLAZA_p_CanceledGET are write-only from outside.
        /// </summary>
        private bool callaza_i_bActivatedGET;
        private bool callaza_i_bSelectedGET;
        private bool callaza_i_bCanceledGET;
        /// <summary>
        /// Header ID for the CALLAZA_FDSPR form. It starts as "0" and is copied from CALLAZA_EOSPR
        /// just before that form opens. Other code reads it through CALLAZA_p_IdOSPR.
        /// </summary>
        private string callaza_i_sIdOSPR = "0";
        /// <summary>
        /// Report name, location and parameters for the print thread. The "10" handler writes all
        /// three before it starts the thread, and CALLAZA_m_ThreadTlac reads them on that thread.
        /// </summary>
        private string callaza_i_sRptName = "";
        private string callaza_i_sRptLocation = "";
        private Hashtable callaza_i_htRptParams = new Hashtable();

            #endregion

            #region "Objekty a udalosti"

        /// <summary>
        /// Parameter table exposed as CALLAZA_p_ParamGET. FormLoadEvent resets it to the keys
        /// "code" and "value".
        /// </summary>
        private Hashtable _htParamGET = new Hashtable();
        /// <summary>
        /// UID of the grid item, also used as the name of the form data table bound to it.
        /// </summary>
        private string _sGrid = "CALLAZA_GHLCZ";
        private Grid _sboGrid;
        /// <summary>
        /// Form data table that m_RefreshGrid fills by ref. Click handlers read cell values from
        /// it.
        /// </summary>
        private SAPbouiCOM.DataTable _sboDataTable;
        /// <summary>
        /// ADO.NET copy of the grid data. m_RefreshGrid fills it by ref, and other code reads it
        /// through p_DataTable.
        /// </summary>
        private System.Data.DataTable _dtDataTable;
        /// <summary>
        /// Maps logical column keys such as "S_CALLAZA_HLA1" or "S_CALLAZA_IDOP" to grid column
        /// UIDs. m_RefreshGrid rebuilds it. Code that indexes it before the first refresh would get
        /// null.
        /// </summary>
        private Hashtable _htGridMapping;
        /// <summary>
        /// Grid parameter rows returned by m_RefreshGrid and exposed through p_GridParam.
        /// </summary>
        private DataRow[] _drcGridParam;
        /// <summary>
        /// Set to true from outside through CALLAZA_p_ActiveFZPOB when the branch picker has a
        /// result. The next activation of this form consumes the result and clears the flag.
        /// </summary>
        private bool _bActiveFZPOB;
        /// <summary>
        /// Exchange table for the branch picker. "DATA" holds the selected branch table and
        /// "SELECT" holds the branch query, both filled by m_GetFZPOB.
        /// </summary>
        private Hashtable _htFParamsFZPOB = new Hashtable();
        /// <summary>
        /// Selected branch codes, keyed by code. The picker sees this same instance under "DATA".
        /// The codes are rebuilt from CALLAZA_EPob when an existing declaration loads.
        /// </summary>
        private Hashtable _htPob = new Hashtable();
        /// <summary>
        /// Branch filter value built by m_SetValueFZPOB from the selected codes. It is emptied
        /// whenever the branch checkbox is cleared or the picker returns.
        /// </summary>
        private string _sPob = "";
        /// <summary>
        /// True while a VAT ID verification runs. Code outside this class sets it through
        /// p_ThreadOverenieICDPH. While it is true, the manual and automatic verification starts
        /// here are skipped.
        /// </summary>
        private bool _bThreadOverenieICDPH;
        /// <summary>
        /// Result lists for VAT ID verification. m_OverenieICDPH and m_RefreshICDPH receive all
        /// three lists by ref, so they can replace the list objects themselves.
        /// </summary>
        private ArrayList _alPlatneICDPH = new ArrayList();
        private ArrayList _alNEPlatneICDPH = new ArrayList();
        private ArrayList _alNEOvereneICDPH = new ArrayList();
        /// <summary>
        /// True when the user last sorted the grid by a column other than the default one. Before
        /// verification, the grid is sorted back to the default column in ascending order.
        /// </summary>
        private bool _bGridSort;
        /// <summary>
        /// Logical key of the default sort column, turned into a grid column UID through
        /// _htGridMapping.
        /// </summary>
        private string _sColUidDefault = "S_CALLAZA_CISR";

            #endregion

            #region "selecty"

        /// <summary>
        /// SQL templates read once in the constructor. Each holds a placeholder, such as
        /// "callaza_parameter", that is replaced with a value just before the query runs.
        /// </summary>
        private string callaza_i_sSelectNewHlasenie = "";
        private string callaza_i_sSelectHlasenie = "";
        private string callaza_i_sSelectPolozky = "";
        private string callaza_i_sSelectColKurz = "";
        private string callaza_i_sSelectOBPL = "";
        private string _sSelectORTT = "";

            #endregion

        #endregion

        #region "Konstruktor a destruktor"

        /// <summary>
        /// Loads every SQL template up front, so the event handlers only substitute parameters and
        /// never read the SQL source again.
        /// </summary>
        public CALLAZA_FDHLCZ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Stored before the templates are read, because CALLAZA_p_Bussiness and
            // CALLAZA_p_AddOn below go through this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The numbers choose entries in this form's SQL source file. Entries 1, 2, 4, 5 and 6
            // come from that file.
            this.callaza_i_sSelectNewHlasenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            this.callaza_i_sSelectHlasenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
            // Read from the shared business SQL file. Its path is built from the add-on's source
            // directory, "CALLAZA_Bussiness" and the configured extension.
            this.callaza_i_sSelectPolozky = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_Bussiness" + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 9);
            this.callaza_i_sSelectColKurz = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            this.callaza_i_sSelectOBPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
            this._sSelectORTT = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
        }

        #endregion

        #region "Metody a funkcie"

            #region "c_Public metody a funkcie"

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Convenience access to the add-on's business layer. It depends on callaza_i_clsAddOn, so
        /// it works only after the constructor has set that field.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Header ID recorded when the CALLAZA_NOSPR button is pressed. It is "0" until then.
        /// </summary>
        public string CALLAZA_p_IdOSPR
        {
            get { return callaza_i_sIdOSPR; }
        }

        public Hashtable CALLAZA_p_ParamGET
        {
            get { return _htParamGET; }
            set { _htParamGET = value; }
        }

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
        /// Exposes the same table that m_GetFZPOB fills, so the picker can read "SELECT" and work
        /// on "DATA".
        /// </summary>
        public Hashtable CALLAZA_p_FParamsFZPOB
        {
            get { return _htFParamsFZPOB; }
        }

        /// <summary>
        /// Write-only hook for the branch picker. FORM_ACTIVATE reads the flag it sets.
        /// </summary>
        public bool CALLAZA_p_ActiveFZPOB
        {
            set { _bActiveFZPOB = value; }
        }

        /// <summary>
        /// Branch filter currently applied. It is empty when no branch is selected.
        /// </summary>
        public string CALLAZA_p_Pob
        {
            get { return _sPob; }
        }

        public System.Data.DataTable p_DataTable
        {
            get { return _dtDataTable; }
        }

        public DataRow[] p_GridParam
        {
            get { return _drcGridParam; }
        }

        /// <summary>
        /// Write-only: code outside this class marks when a verification thread starts and ends.
        /// FORM_CLOSE resets it to false.
        /// </summary>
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

            #endregion

            #region "b_Privte metody a funkcie"

        /// <summary>
        /// Registers the form in the globals, binds the grid to a new form data table, fills the
        /// combos and shows or hides the branch controls. It then loads an existing or a new
        /// declaration. Any failure is rethrown with the form name as prefix, and in that case the
        /// base load event is skipped.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            Boolean callaza_l_bErr = false;
            try
            {
                // Other forms find this dialog through this global. FORM_CLOSE sets it back to "".
                CALLAZA_GlobalVars.callaza_glo_FDHLCZ = this.CALLAZA_p_SboForm.UniqueID;

                // The data table must exist before any m_RefreshGrid call, because every refresh
                // receives _sboDataTable by ref. Adding a second table with the same name on the
                // same form would throw.
                this._sboGrid = (Grid)this.CALLAZA_p_SboForm.Items.Item(this._sGrid).Specific;
                this._sboDataTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Add(this._sGrid);

                // Each combo's valid values come from the database, keyed by this form name and
                // the item UID.
                base.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CTOK"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CTOK");
                base.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CMES");
                base.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CZJED"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CZJED");
                base.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CFC"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CFC");
                base.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CSTAV"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CSTAV");

                // CALLAZA_EBULK starts as "N". When it is still "N" at close, FORM_CLOSE runs
                // CALLAZA_m_TestSpravnostiNH.
                this.CALLAZA_p_Items["CALLAZA_EBULK"].CALLAZA_p_ValueConverted = "N";

                //výber prevádzky
                if (this.CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
                {
                    // The branch checkbox and its button appear only when the business layer
                    // reports that branches are enabled. CALLAZA_m_LoadFormExist restores a stored
                    // branch filter only while the checkbox is visible.
                    this.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = true;
                    this.CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    this.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = false;
                }

                // The keys "code" and "value" exist from the start, so readers of
                // CALLAZA_p_ParamGET can index them without checking.
                this._htParamGET.Clear();
                this._htParamGET.Add("code", "");
                this._htParamGET.Add("value", "");
                // The global set by the caller decides the mode. When it is true, the declaration
                // named by callaza_glo_sCisloHlasenia loads. When it is false, a blank declaration
                // for the previous month loads in add mode.
                if (CALLAZA_GlobalVars.callaza_FZHLA_sZdroj)
                {
                    this.CALLAZA_m_LoadFormExist();
                }
                else
                {
                    this.CALLAZA_m_LoadFormNew();
                }
            }
            catch (Exception callaza_l_err)
            {
                // The flag keeps the finally block from running the base load on a form that
                // failed to initialize.
                callaza_l_bErr = true;
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_FormLoadEvent :: " + callaza_l_err.Message);
            }
            finally
            {
                if (callaza_l_bErr == false)
                    base.CALLAZA_m_FormLoadEvent();
            }
        }

        /// <summary>
        /// The first resize stores the baseline, and every later resize widens or narrows
        /// CALLAZA_EPB by the change in client width. Errors are swallowed, so the base handler
        /// always runs and sets BubbleEvent.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (this._bResize)
                {
                    // The first resize only records the baseline. Later resizes widen CALLAZA_EPB
                    // by however much the client width changed. For example, a baseline of 300 at
                    // client width 800 becomes 400 at width 900.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Width = (int)this._htResize["CALLAZA_EPB_W"] + (this.CALLAZA_p_SboForm.ClientWidth - (int)this._htResize["FORM_CW"]);
                }
                else
                {
                    // Hashtable.Add throws on a duplicate key. _bResize makes sure this branch
                    // runs only once, so the two keys are added exactly once.
                    this._htResize.Add("FORM_CW", this.CALLAZA_p_SboForm.ClientWidth);
                    this._htResize.Add("CALLAZA_EPB_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Width);
                    this._bResize = true;
                }
            }
            catch
            {
            }
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Marks this form as current in the globals, turns all six toolbar icons off and, if the
        /// branch picker has just returned, applies its selection. Errors are swallowed before the
        /// base handler runs.
        /// </summary>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Re-registered on every activation, so the global names the instance activated
                // last even when several instances exist.
                CALLAZA_GlobalVars.callaza_glo_FDHLCZ = this.CALLAZA_p_SboForm.UniqueID;
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                if (this._bActiveFZPOB == true)
                {
                    // The flag is cleared first, so the result is applied once even if the form is
                    // activated again.
                    this._bActiveFZPOB = false;
                    this.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "N";
                    this.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";
                    this._sPob = "";
                    // "DATA" is the _htPob instance that m_GetFZPOB stored, so this reads the
                    // codes the picker left in it. When it is empty, CALLAZA_HPob stays "N" and
                    // CALLAZA_EPob stays empty.
                    Hashtable callaza_l_htTmp = (Hashtable)this._htFParamsFZPOB["DATA"];
                    if (callaza_l_htTmp.Count > 0)
                    {
                        // The codes are sorted and joined with "|" for display and storage. For
                        // example, picked keys "B2" and "A1" give "A1|B2". The trailing "|" is cut
                        // off below.
                        ArrayList callaza_l_alTmp = new ArrayList(callaza_l_htTmp.Keys);
                        callaza_l_alTmp.Sort();
                        Int32 callaza_l_iCount = 0;
                        String callaza_l_sPobs = "";
                        foreach (String callaza_l_sPob in callaza_l_alTmp)
                        {
                            callaza_l_iCount++;
                            callaza_l_sPobs = callaza_l_sPobs + callaza_l_sPob + "|";
                        }
                        if (callaza_l_sPobs != "")
                            callaza_l_sPobs = callaza_l_sPobs.Substring(0, callaza_l_sPobs.Length - 1);
                        this.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = callaza_l_sPobs;
                        this.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "Y";

                        // The filter value is rebuilt from the table, not from the joined text
                        // shown in CALLAZA_EPob.
                        this._sPob = this.CALLAZA_p_Bussiness.m_SetValueFZPOB(this._htPob);
                    }
                }
            }
            catch
            {
            }
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Records the focused item so the base class can use CALLAZA_p_FocusedItem. It only does
        /// so once CALLAZA_p_Items has entries.
        /// </summary>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (this.CALLAZA_p_Items.Count > 0)
                {
                    // Grid items (UIDs containing "CALLAZA_G") are not tracked as the focused
                    // item, because they are not entries in CALLAZA_p_Items.
                    if (pVal.ItemUID.IndexOf("CALLAZA_G") == -1)
                    {
                        // An item UID that is not in CALLAZA_p_Items would throw here. The empty
                        // catch ignores that, and the last focused item is kept.
                        this.CALLAZA_p_FocusedItem = this.CALLAZA_p_Items[pVal.ItemUID];
                    }
                }
            }
            catch
            {
            }
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Remembers whether the grid is now sorted by a column other than the default one. The VAT
        /// ID verification start points check this flag and sort the grid back to the default
        /// column first.
        /// </summary>
        protected override void CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // _htGridMapping is null before the first grid refresh. The ToString call would
                // then throw, and the catch leaves _bGridSort unchanged.
                if (pVal.ColUID == this._htGridMapping[this._sColUidDefault].ToString())
                    this._bGridSort = false;
                else
                    this._bGridSort = true;
            }
            catch
            {
            }
            base.CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Marks changed combos so that CALLAZA_m_UpdateHlasenie saves them through
        /// CALLAZA_p_ItemsChanged. A change to month or year recomputes the declaration number on
        /// the form.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged == true)
                {
                    // Grid combos are not in CALLAZA_p_Items, so only ordinary items are marked as
                    // changed.
                    if (pVal.ItemUID.IndexOf("CALLAZA_G") == -1)
                    {
                        // Only changed items are written on update. An item that is not marked
                        // here would not be saved.
                        this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                    }
                    switch (pVal.ItemUID)
                    {
                        case "CALLAZA_CMES":
                        case "CALLAZA_CROK":
                            CALLAZA_p_Bussiness.CALLAZA_m_SetCisloHlasenia(this.CALLAZA_p_SboForm);
                            break;
                    }
                }
            }
            catch
            {
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Same change tracking as the combo handler, for edit fields. A change to CALLAZA_EOSJ
        /// also recomputes the declaration number.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged == true)
                {
                    if (pVal.ItemUID.IndexOf("CALLAZA_G") == -1)
                    {
                        this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                    }
                    switch (pVal.ItemUID)
                    {
                        case "CALLAZA_EOSJ":
                            CALLAZA_p_Bussiness.CALLAZA_m_SetCisloHlasenia(this.CALLAZA_p_SboForm);
                            break;
                    }
                }
            }
            catch
            {
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// A click on a grid row stores that row's "S_CALLAZA_HLA1" value globally. Row -1 is the
        /// column header and is ignored.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID == "CALLAZA_GHLCZ" && pVal.Row > -1)
                {
                    // GetDataTableRowIndex maps the visual row to the data table row, so the value
                    // stays right after the user sorts the grid.
                    CALLAZA_GlobalVars.callaza_FDHLCZ_sEHLA1 = this._sboDataTable.GetValue(this._htGridMapping["S_CALLAZA_HLA1"], this._sboGrid.GetDataTableRowIndex(pVal.Row)).ToString();
                }
            }
            catch
            {
            }
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// A double-click on a row of a declaration that is not blocked stores that row's key
        /// globally and opens the item detail form for it.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID == "CALLAZA_GHLCZ" && pVal.Row > -1 &&
                    this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted) == false)
                {
                    String callaza_l_sCis = this._sboDataTable.GetValue(this._htGridMapping["S_CALLAZA_HLA1"], this._sboGrid.GetDataTableRowIndex(pVal.Row)).ToString();
                    CALLAZA_GlobalVars.callaza_FDHLCZ_sEHLA1 = callaza_l_sCis;
                    CALLAZA_m_DetailRiadkaFDHLCZ(callaza_l_sCis);
                }
            }
            catch
            {
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Handles every button before the platform processes it. Most branches first check that
        /// CALLAZA_EBLK does not mark the declaration as blocked. Exceptions become a message box,
        /// and the base handler runs last to set BubbleEvent.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Records which form started the action, so forms opened from here can tell where
                // they came from. FORM_CLOSE clears it.
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;

                switch (pVal.ItemUID)
                {
                    #region "Riadiace prvky"

                    case "5":
                        // Potvrdit udaje
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted) == false)
                        {
                            // The "||" short-circuits. CALLAZA_m_ExistColneKurzy runs, and may ask
                            // the user, only when CALLAZA_m_ManageColnyKurz returns true. The rest
                            // of the branch runs only if the first call returns false or the rate
                            // check approves.
                            if (this.CALLAZA_p_Bussiness.CALLAZA_m_ManageColnyKurz(
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CROK").ToString(),
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CMES").ToString()) == false || this.CALLAZA_m_ExistColneKurzy() == true)
                            {
                                // Declaration number and state are published before the item form
                                // opens. This suggests that form reads them from the globals.
                                CALLAZA_GlobalVars.callaza_FDHLO_sCISHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ECISH").ToString();
                                CALLAZA_GlobalVars.callaza_FDHLCZ_sStavHlasenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CSTAV").ToString();

                                String callaza_l_sEOHLA1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                                // With no saved record, or a saved record with zero items,
                                // previous declarations must pass the test first. A failed test
                                // ends the case through break, so no form opens. A missing header
                                // is inserted unblocked first.
                                if (callaza_l_sEOHLA1 == "" || this.CALLAZA_p_Bussiness.CALLAZA_m_GetPocetPoloziek(callaza_l_sEOHLA1) == 0)
                                {
                                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_TestPredoslychHlaseni(this.CALLAZA_p_SboForm) == false)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        if (callaza_l_sEOHLA1 == "")
                                            this.CALLAZA_m_InsertHlasenie(false);
                                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLCZ", this, true);
                                    }
                                }
                                else
                                {
                                    // A declaration that already has items opens the item form
                                    // directly, without the previous-declaration test.
                                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLCZ", this, true);
                                }
                            }
                        }
                        break;
                    case "6":
                        // Kumulovat
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted) == false)
                        {
                            // Accumulate and split both go through CALLAZA_m_GetOperType, which
                            // also refreshes the VAT ID lists before the operation.
                            this.CALLAZA_m_GetOperType("K");
                        }
                        break;
                    case "13":
                        // Rozkumulovat
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted) == false)
                        {
                            this.CALLAZA_m_GetOperType("R");
                        }
                        break;
                    case "7":
                        // vymazat
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted) == false)
                        {
                            this.CALLAZA_m_DeleteHlasenie();
                        }
                        break;
                    case "10":
                        // Vytlacit
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted) == false)
                        {
                            // Printing needs OK mode, that is, a saved declaration with no unsaved
                            // edits. In any other mode the user gets a localized message instead.
                            if (this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_OK_MODE)
                            {
                                try
                                {
                                    // The report fields are written before Start, and the thread
                                    // reads them later. A second print started before the first
                                    // thread reads them would replace them.
                                    this.callaza_i_sRptName = "HlaseniCZ";
                                    this.callaza_i_sRptLocation = "";
                                    this.callaza_i_htRptParams = new Hashtable();
                                    this.callaza_i_htRptParams.Add("DocKey@", this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString());
                                    // The report runs on its own STA thread so that this handler
                                    // returns at once. The catch here covers only creating and
                                    // starting the thread. The thread method reports its own
                                    // errors.
                                    Thread callaza_l_thThread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                                    callaza_l_thThread.SetApartmentState(ApartmentState.STA);
                                    callaza_l_thThread.Start();
                                }
                                catch (Exception callaza_l_err)
                                {
                                    this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + callaza_l_err.Message, 1, "", "", "");
                                }
                            }
                            else
                            {
                                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        break;
                    case "11":
                        // Import
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted) == false)
                        {
                            // Import uses the same exchange-rate guard as "5" before it dispatches
                            // to CALLAZA_m_ExecImport.
                            if (this.CALLAZA_p_Bussiness.CALLAZA_m_ManageColnyKurz(
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CROK").ToString(),
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CMES").ToString()) == false || this.CALLAZA_m_ExistColneKurzy() == true)
                            {
                                this.CALLAZA_m_GetOperType("I");
                            }
                        }
                        break;
                    case "CALLAZA_BSJ":
                        // organizacny subjekt dorucenia
                        CALLAZA_GlobalVars.callaza_FDSJ_sZastupca = "N";
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZSJ", this, true);
                        break;
                    case "CALLAZA_BZAS":
                        // zastupca
                        CALLAZA_GlobalVars.callaza_FDSJ_sZastupca = "Y";
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZSJ", this, true);
                        break;
                    case "CALLAZA_BKO":
                        // kontaktna osoba
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZKO", this, true);
                        break;
                    case "CALLAZA_NOSJ":
                        // CALLAZA_NOSJ and CALLAZA_NOZ open the same detail form and differ only
                        // in which field's ID is put into callaza_FDSJ_sOSJ first.
                        CALLAZA_GlobalVars.callaza_FDSJ_sOSJ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOSJ").ToString();
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSJ", this, true);
                        break;
                    case "CALLAZA_NOZ":
                        CALLAZA_GlobalVars.callaza_FDSJ_sOSJ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOZ").ToString();
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSJ", this, true);
                        break;
                    case "CALLAZA_NOKO":
                        CALLAZA_GlobalVars.CALLAZA_FDKO_sOKO = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOKO").ToString();
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKO", this, true);
                        break;
                    case "CALLAZA_NOSPR":
                        // Stored in the instance field, not in a global. It is read back through
                        // CALLAZA_p_IdOSPR.
                        this.callaza_i_sIdOSPR = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOSPR").ToString();
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSPR", this, true);
                        break;
                    case "CALLAZA_BTST":
                        // testuj
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted) == false)
                        {
                            // Runs the test in the processing mode chosen in CALLAZA_CSH. Messages
                            // are enabled, unless the run goes on to VAT ID verification.
                            this.CALLAZA_m_GetOperType("C");
                        }
                        break;
                    case "CALLAZA_BBLK":
                        // zablokuj hlasenie
                        this.CALLAZA_p_Bussiness.CALLAZA_m_BlokujHlasenie(this.CALLAZA_p_SboForm, this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString(), false);
                        this.CALLAZA_p_Items["CALLAZA_BBLK"].CALLAZA_p_SboItem.Enabled = false;
                        this.CALLAZA_p_Items["CALLAZA_BBLK"].CALLAZA_p_SboItem.Visible = false;
                        break;
                    case "CALLAZA_BODB":
                        // odblokuj hlasenie
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted) == false)
                        {
                            // Only a release that succeeds refreshes the globals and re-applies
                            // the enablement rules. These are the same rules
                            // CALLAZA_m_LoadFormExist uses, now with the state re-read from
                            // CALLAZA_CSTAV.
                            if (this.CALLAZA_p_Bussiness.m_UvolniHlasenie(this.CALLAZA_p_SboForm, this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString()) == true)
                            {
                                CALLAZA_GlobalVars.callaza_FDHLCZ_sStavHlasenia = this.CALLAZA_p_Items["CALLAZA_CSTAV"].CALLAZA_p_ValueConverted;
                                CALLAZA_GlobalVars.callaza_glo_sStavHlasenia = CALLAZA_GlobalVars.callaza_FDHLCZ_sStavHlasenia;

                                CALLAZA_m_DisableItems(
                                    CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia,
                                    CALLAZA_GlobalVars.callaza_glo_sStavHlasenia,
                                    CALLAZA_GlobalVars.callaza_glo_sFC);

                                this.CALLAZA_p_Items["CALLAZA_BTST"].CALLAZA_p_SboItem.Enabled = ((CALLAZA_GlobalVars.callaza_glo_sFC == "O" ||
                                    CALLAZA_GlobalVars.callaza_glo_sFC == "M") && (CALLAZA_GlobalVars.callaza_FDHLCZ_sStavHlasenia == "R"));

                                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok != "A")
                                {
                                    this.CALLAZA_p_Items["CALLAZA_BKIP"].CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_Items["CALLAZA_BTST"].CALLAZA_p_SboItem.Enabled;
                                    this.CALLAZA_p_Items["CALLAZA_HKIP"].CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_Items["CALLAZA_BTST"].CALLAZA_p_SboItem.Enabled;
                                    this.CALLAZA_p_Items["CALLAZA_HKIP"].CALLAZA_p_ValueConverted = "N";
                                }
                                // A release that left the form in update mode is saved at once, by
                                // clicking button "1" in code.
                                if (this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
                                {
                                    this.CALLAZA_p_SboForm.Items.Item("1").Click();
                                }
                            }
                        }
                        break;
                    case "CALLAZA_BKIP":
                        //overenie ic pre dph
                        if (this._bThreadOverenieICDPH == false)
                        {
                            // Verification works on the grid in its default column order, so a
                            // user sort is undone first.
                            if (_bGridSort)
                                this._sboGrid.Columns.Item(this._htGridMapping[this._sColUidDefault].ToString()).TitleObject.Sort(BoGridSortType.gst_Ascending);
                            this.CALLAZA_p_Bussiness.m_OverenieICDPH(this, this.CALLAZA_p_SboForm, this._sGrid, this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString(), ref this._htGridMapping, "S_CALLAZA_IDOP", ref this._alPlatneICDPH, ref this._alNEPlatneICDPH, ref this._alNEOvereneICDPH, true);
                        }
                        break;

                    #endregion

                    #region "Testovanie, import a kumulovanie"

                    case "1":
                        // Testovanie, Import, Kontrola integrity a Kumulovanie
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted) == false)
                        {
                            // In add mode, a type "N" (nil) declaration is inserted only when the
                            // nil-declaration test returns false, and the form then switches to
                            // update mode. Other types, and a saved declaration in update mode, are
                            // updated only after previous declarations pass the test.
                            if (pVal.FormMode == (Int32)BoFormMode.fm_ADD_MODE || pVal.FormMode == (Int32)BoFormMode.fm_UPDATE_MODE)
                            {
                                if (pVal.FormMode == (Int32)BoFormMode.fm_ADD_MODE && this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CFC").ToString() == "N")
                                {
                                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_TestNulovehoHlasenia(this.CALLAZA_p_SboForm) == false)
                                    {
                                        this.CALLAZA_m_InsertHlasenie(false);
                                        this.CALLAZA_m_ModeUpdate();
                                    }
                                }
                                else
                                {
                                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_TestPredoslychHlaseni(this.CALLAZA_p_SboForm) == false)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        this.CALLAZA_m_UpdateHlasenie();
                                    }
                                }
                            }
                            else
                            {
                                if (pVal.FormMode == (Int32)BoFormMode.fm_OK_MODE)
                                {
                                    // In OK mode, pressing "1" only reruns the test, silently, in
                                    // the processing mode of CALLAZA_CSH. This happens for a type
                                    // "O" declaration in state "R".
                                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CFC").ToString() == "O" &&
                                        this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CSTAV").ToString() == "R")
                                    {
                                        this.CALLAZA_m_ExecTest(this.CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_ValueConverted, false);
                                    }
                                }
                            }
                        }
                        break;
                    case "CALLAZA_BPob":
                        this.m_GetFZPOB();
                        break;
                    case "CALLAZA_HPob":
                        // Ticking the checkbox opens the branch picker; unticking it clears the
                        // filter and its stored codes.
                        if (((CheckBox)this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox).Checked == true)
                        {
                            this.m_GetFZPOB();
                        }
                        else
                        {
                            this._sPob = "";
                            this._htPob.Clear();
                            this.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";
                            this.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueChanged = true;
                        }
                        break;

                    #endregion
                }
            }
            catch (Exception callaza_l_err)
            {
                this.CALLAZA_p_SboApplication.MessageBox(callaza_l_err.Message, 1, "", "", "");
            }
            // BubbleEvent comes only from the base handler. A "break" inside a case cancels
            // nothing on the platform side.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Runs the final test check when CALLAZA_EBULK is still "N", resets the thread flag and
        /// clears the globals this form set, so later forms do not see a stale form UID, source
        /// form or trade type.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (this.CALLAZA_p_Items["CALLAZA_EBULK"].CALLAZA_p_ValueConverted == "N")
                {
                    this.CALLAZA_p_Bussiness.CALLAZA_m_TestSpravnostiNH(this.CALLAZA_p_SboForm);
                }
                this._bThreadOverenieICDPH = false;

                CALLAZA_GlobalVars.callaza_glo_FDHLCZ = "";
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = "";
                CALLAZA_GlobalVars.callaza_glo_sGlobalTok = "";
            }
            catch
            {
            }
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

            #endregion

            #region "d_Privte bussiness metody a funckcie"

        /// <summary>
        /// Doubles single quotes so a value can go inside a quoted SQL literal. For example, "a'b"
        /// becomes "a''b". A null input returns null, and string.Replace with a null new value
        /// removes the placeholder.
        /// </summary>
        private static String CALLAZA_m_EscapeSql(String callaza_a_sValue)
        {
            return callaza_a_sValue == null ? null : callaza_a_sValue.Replace("'", "''");
        }

        /// <summary>
        /// Loads the header by declaration number, copies its key values to globals, fills the grid
        /// and applies the enablement rules for the state, the type and the blocked flag. The form
        /// stays frozen during all of this and is unfrozen in finally.
        /// </summary>
        private void CALLAZA_m_LoadFormExist()
        {
            // Set only after Freeze(true) succeeds, so finally unfreezes only a form that was
            // actually frozen.
            Boolean l_bLock = false;
            try
            {
                this.CALLAZA_p_SboForm.PaneLevel = 1;
                this.CALLAZA_p_SboForm.Freeze(true);
                l_bLock = true;
                String callaza_l_sSelect = this.callaza_i_sSelectHlasenie.Replace("callaza_parameter", CALLAZA_m_EscapeSql(CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia));
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_l_sSelect);
                // The data supply is re-read on each access from now on, so the header reflects
                // changes made by stored procedures and other forms.
                this.CALLAZA_p_FormDataSupply.CALLAZA_p_AlwaysRefreshRecord = true;
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                // State, type of declaration and type of trade are copied to globals.
                // CALLAZA_m_DisableItems and the enablement rules below read them from there.
                CALLAZA_GlobalVars.callaza_FDHLCZ_sStavHlasenia = this.CALLAZA_p_Items["CALLAZA_CSTAV"].CALLAZA_p_ValueConverted;
                CALLAZA_GlobalVars.callaza_glo_sStavHlasenia = CALLAZA_GlobalVars.callaza_FDHLCZ_sStavHlasenia;
                CALLAZA_GlobalVars.callaza_glo_sFC = this.CALLAZA_p_Items["CALLAZA_CFC"].CALLAZA_p_ValueConverted;

                CALLAZA_GlobalVars.callaza_glo_sGlobalTok = this.CALLAZA_p_Items["CALLAZA_CTOK"].CALLAZA_p_ValueConverted;

                // The final 1 is passed unchanged by every m_RefreshGrid call in this class. The
                // four ref arguments receive the new data table, the DataTable copy, the column
                // mapping and the grid parameters.
                CALLAZA_p_Bussiness.m_RefreshGrid(
                    this.CALLAZA_p_SboForm,
                    CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia,
                    this._sGrid,
                    1,
                    ref this._sboDataTable,
                    ref this._dtDataTable,
                    ref this._htGridMapping,
                    ref this._drcGridParam);

                // Runs after the globals are set, because it receives the global state and type.
                CALLAZA_m_DisableItems(
                    CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia,
                    CALLAZA_GlobalVars.callaza_glo_sStavHlasenia,
                    CALLAZA_GlobalVars.callaza_glo_sFC);


                // Test is available only for type "O" or "M" in state "R". For example, type "M"
                // in state "O" leaves CALLAZA_BTST disabled.
                this.CALLAZA_p_Items["CALLAZA_BTST"].CALLAZA_p_SboItem.Enabled = ((CALLAZA_GlobalVars.callaza_glo_sFC == "O" ||
                    CALLAZA_GlobalVars.callaza_glo_sFC == "M") && (CALLAZA_GlobalVars.callaza_FDHLCZ_sStavHlasenia == "R"));


                // For trade type "A" the VAT ID button and checkbox are hidden. Otherwise they
                // follow CALLAZA_BTST, and the checkbox starts unticked.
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
                base.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CSH");
                // OK mode is set before the block and release buttons are shown, so those
                // visibility changes come last.
                this.CALLAZA_m_ModeOk();

                if (this.CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(this.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                {
                    this.CALLAZA_p_Items["CALLAZA_BBLK"].CALLAZA_p_SboItem.Visible = true;
                    this.CALLAZA_p_Items["CALLAZA_BBLK"].CALLAZA_p_SboItem.Enabled = true;
                }

                // State "O" shows the release button. The "CALLAZA_BODB" handler then re-applies
                // the enablement rules after a release.
                if (CALLAZA_GlobalVars.callaza_FDHLCZ_sStavHlasenia == "O")
                {
                    this.CALLAZA_p_Items["CALLAZA_BODB"].CALLAZA_p_SboItem.Visible = true;
                    this.CALLAZA_p_Items["CALLAZA_BODB"].CALLAZA_p_SboItem.Enabled = true;
                }
                //prevadzka
                if (this.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible == true)
                {
                    if (this.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted != "")
                    {
                        this.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "Y";
                        // Rebuilds _htPob from the stored "|"-joined codes in CALLAZA_EPob, so a
                        // later picker run starts from the saved selection.
                        this._sPob = this.CALLAZA_p_Bussiness.m_SetValueFZPOB(this.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted, ref this._htPob);
                        this.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_SboItem.Visible = true;
                    }
                }
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
            finally
            {
                if (l_bLock)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboForm.Update();
                }
                // Clears any status bar text left by the load. It runs on success and on failure.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Error);
            }
        }

        /// <summary>
        /// Prepares a blank declaration for the previous month in add mode. The grid is empty, the
        /// actions that need saved items are disabled and the trade type and unit come from the
        /// globals.
        /// </summary>
        private void CALLAZA_m_LoadFormNew()
        {
            try
            {
                this.CALLAZA_p_SboForm.PaneLevel = 1;
                // The new-record query is keyed by the current user name, escaped for SQL.
                String callaza_l_sSelect = this.callaza_i_sSelectNewHlasenie.Replace("callaza_parameter", CALLAZA_m_EscapeSql(CALLAZA_GlobalVars.callaza_glo_sPouzivatel));
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_l_sSelect);
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
                
                Int32 callaza_i_iCurrYear = this.CALLAZA_p_Bussiness.CALLAZA_m_VratAktualnyRok();
                String callaza_l_sCurrMonth = this.CALLAZA_p_Bussiness.CALLAZA_m_VratAktaulnyMesiacMinus1();
                // The business layer returns the previous month. When that month is "12", the
                // declaration belongs to the previous year. For example, a run in January gives
                // month "12" of last year.
                if (callaza_l_sCurrMonth == "12")
                    callaza_i_iCurrYear--;

                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CTOK", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CMES", callaza_l_sCurrMonth);
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CROK", callaza_i_iCurrYear.ToString());
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CZJED", CALLAZA_GlobalVars.callaza_glo_TypHlasenia);


                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EUSER", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);

                // Accumulate, print and split stay disabled until a record exists.
                this.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(this.CALLAZA_p_SboForm,"6");
                this.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(this.CALLAZA_p_SboForm,"10");
                this.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(this.CALLAZA_p_SboForm,"13");

                // The test button is enabled for a new declaration regardless of its type.
                this.CALLAZA_p_Items["CALLAZA_BTST"].CALLAZA_p_SboItem.Enabled = true;

                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A")
                {
                    this.CALLAZA_p_Items["CALLAZA_BKIP"].CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items["CALLAZA_HKIP"].CALLAZA_p_SboItem.Visible = false;
                }
                else
                {
                    this.CALLAZA_p_Items["CALLAZA_HKIP"].CALLAZA_p_ValueConverted = "N";
                }
                this.CALLAZA_p_Bussiness.m_RefreshGrid(
                    this.CALLAZA_p_SboForm,
                    "0",
                    this._sGrid,
                    1,
                    ref this._sboDataTable,
                    ref this._dtDataTable,
                    ref this._htGridMapping,
                    ref this._drcGridParam);

                base.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CSH");
                this.CALLAZA_m_ModeAdd();
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
        }

        /// <summary>
        /// Opens the item detail form for one grid row. The row key goes into a global, and the
        /// global that tracks an open CALLAZA_FDPOLCZ is cleared while the form is created.
        /// </summary>
        private void CALLAZA_m_DetailRiadkaFDHLCZ(String a_sValue)
        {
            try
            {
                CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka = a_sValue;
                // The previous value is saved and restored after CreateForm, so the global ends up
                // as it was once the detail form exists.
                String l_sFDPOLOpen = CALLAZA_GlobalVars.callaza_glo_FDPOLCZ;
                if (CALLAZA_GlobalVars.callaza_glo_FDPOLCZ != "")
                {
                    CALLAZA_GlobalVars.callaza_glo_FDPOLCZ = "";
                }
                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLCZ", this, true);
                CALLAZA_GlobalVars.callaza_glo_FDPOLCZ = l_sFDPOLOpen;
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
        }

        /// <summary>
        /// Disables every item and then enables an exception list, which depends on the declaration
        /// state and type. The first parameter is not read.
        /// </summary>
        private void CALLAZA_m_DisableItems(String callaza_a_sEOHLA, String callaza_a_sStavHlasenia, String callaza_a_sFC)
        {
            try
            {
                ArrayList lcl_l_alExceptionList = new ArrayList();

                // Every item whose UID contains "CALLAZA_N" goes on the list before any state
                // check, so these navigation items are enabled in every state.
                foreach (CALLAZA_Item lcl_l_itCALLAZA_Item in this.CALLAZA_p_Items)
                {
                    // Every item whose UID contains "CALLAZA_N" stays enabled. These items open
                    // detail forms and must work even on a locked declaration.
                    if (lcl_l_itCALLAZA_Item.CALLAZA_p_ItemUID.IndexOf("CALLAZA_N") > -1)
                    {
                        lcl_l_alExceptionList.Add(lcl_l_itCALLAZA_Item.CALLAZA_p_ItemUID);
                    }
                }
                // Items "2" and "10" stay enabled in every state.
                lcl_l_alExceptionList.Add("2");
                lcl_l_alExceptionList.Add("10");

                // In state "O", only the "CALLAZA_N" navigation items, "2" and "10" stay enabled.
                // In other states "1", "7" and CALLAZA_CSH are added. The "M"/"D" and "O"/"N"
                // branches add the same items.
                if (callaza_a_sStavHlasenia != "O")
                {
                    if (callaza_a_sFC == "M" || callaza_a_sFC == "D")
                    {
                        lcl_l_alExceptionList.Add("1"); //Test, import a Kumulovanie
                        lcl_l_alExceptionList.Add("7"); //vymazat
                    }
                    else if (callaza_a_sFC == "O" || callaza_a_sFC == "N")
                    {
                        lcl_l_alExceptionList.Add("1"); //Test, import a Kumulovanie
                        lcl_l_alExceptionList.Add("7"); //vymazat
                    }
                    lcl_l_alExceptionList.Add("CALLAZA_CSH");
                }
                // The order matters. The blanket disable comes first, then the exceptions are
                // enabled again. Swapped, the exceptions would end up disabled too.
                base.CALLAZA_m_SwitchItemsEnable(this.CALLAZA_p_Bussiness.CALLAZA_m_AllItems(this.CALLAZA_p_Items), false);
                base.CALLAZA_m_SwitchItemsEnable(lcl_l_alExceptionList, true);
                // Runs after the enable switch, so whatever it sets on the form is not undone by
                // the blanket disable.
                this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(this.CALLAZA_p_SboForm);
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
        }

        /// <summary>
        /// Accumulates the declaration's items with a stored procedure, passing the key and the
        /// local currency. On success it refreshes the grid, the accumulation state and the item
        /// count while the form is frozen, and then returns to OK mode.
        /// </summary>
        private void CALLAZA_m_KumulaciaPoloziek()
        {
            try
            {
                String l_sEOHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                CALLAZA_StoredProc l_clsSP = new CALLAZA_StoredProc(CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                ArrayList callaza_l_alParams = new ArrayList();
                callaza_l_alParams.Add(l_sEOHLA);
                callaza_l_alParams.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                // The procedure name is built as "sp_" + namespace prefix + add-on code +
                // "_KumulaciaPoloziekHlasenia".
                CALLAZA_ResultSP callaza_l_rsTemp = l_clsSP.CALLAZA_m_RunSP("sp_" +
                    CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode +
                    "_KumulaciaPoloziekHlasenia", callaza_l_alParams);
                // A failed procedure shows its translated error and leaves the grid and the form
                // mode untouched.
                if (callaza_l_rsTemp.CALLAZA_p_IsError)
                {
                    this.callaza_i_sErrMsg = this.CALLAZA_p_Bussiness.m_GetSPErrorMsg(callaza_l_rsTemp.CALLAZA_p_ErrorCode, callaza_l_rsTemp.CALLAZA_p_ErrorMsg, false);
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    this.CALLAZA_p_SboForm.Freeze(true);

                    this.CALLAZA_p_Bussiness.m_RefreshGrid(
                        this.CALLAZA_p_SboForm,
                        l_sEOHLA,
                        this._sGrid,
                        1,
                        ref this._sboDataTable,
                        ref this._dtDataTable,
                        ref this._htGridMapping,
                        ref this._drcGridParam);

                    this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(this.CALLAZA_p_SboForm);
                    this.CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(this.CALLAZA_p_SboForm, l_sEOHLA);
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboForm.Update();
                    this.CALLAZA_m_ModeOk();
                }
            }
            catch (Exception callaza_l_err)
            {
                // Freeze(false) and Update also run when the exception came before Freeze(true).
                // The exception is then rethrown to the caller.
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboForm.Update();
                throw callaza_l_err;
            }
        }

        /// <summary>
        /// Mirror of CALLAZA_m_KumulaciaPoloziek for splitting. The procedure name ends in
        /// "_OdKumulaciaPoloziekHlasenia", and its only parameter is the declaration key.
        /// </summary>
        private void CALLAZA_m_RozKumulaciaPoloziek()
        {
            try
            {
                String l_sEOHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                CALLAZA_StoredProc l_clsSP = new CALLAZA_StoredProc(CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                ArrayList callaza_l_alParams = new ArrayList();
                callaza_l_alParams.Add(l_sEOHLA);
                CALLAZA_ResultSP callaza_l_rsTemp = l_clsSP.CALLAZA_m_RunSP("sp_" +
                    CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode +
                    "_OdKumulaciaPoloziekHlasenia", callaza_l_alParams);
                if (callaza_l_rsTemp.CALLAZA_p_IsError)
                {
                    this.callaza_i_sErrMsg = this.CALLAZA_p_Bussiness.m_GetSPErrorMsg(callaza_l_rsTemp.CALLAZA_p_ErrorCode, callaza_l_rsTemp.CALLAZA_p_ErrorMsg, false);
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    this.CALLAZA_p_SboForm.Freeze(true);

                    this.CALLAZA_p_Bussiness.m_RefreshGrid(
                        this.CALLAZA_p_SboForm,
                        l_sEOHLA,
                        this._sGrid,
                        1,
                        ref this._sboDataTable,
                        ref this._dtDataTable,
                        ref this._htGridMapping,
                        ref this._drcGridParam);

                    this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(this.CALLAZA_p_SboForm);
                    this.CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(this.CALLAZA_p_SboForm, l_sEOHLA);

                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboForm.Update();
                    this.CALLAZA_m_ModeOk();
                }
            }
            catch (Exception callaza_l_err)
            {
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboForm.Update();
                throw callaza_l_err;
            }
        }

        /// <summary>
        /// Opens the CALLAZA_FZDOK form with this form as parent. CALLAZA_m_ExecImport calls it for
        /// the "S" variant.
        /// </summary>
        private void CALLAZA_m_Import()
        {
            try
            {
                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDOK", this, true);
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
        }

        /// <summary>
        /// Creates the header record, writes all form items plus the additive values, then reloads
        /// the form from the new record in OK mode. The argument stores the blocked flag as "Y" or
        /// "N".
        /// </summary>
        private void CALLAZA_m_InsertHlasenie(Boolean callaza_a_bBlokuj)
        {
            try
            {
                String l_sEOHLA1 = "";
                // CALLAZA_m_RecordEstablish returns the new key through l_sEOHLA1. Field values
                // are written only in the following update.
                CALLAZA_RecordResult l_lclResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(this.callaza_i_sUserTableName, ref l_sEOHLA1, null, null);
                if (l_lclResult.CALLAZA_p_IsError == false)
                {
                    // The new key is placed in the primary key item, so the update below and every
                    // later read of CALLAZA_EOHLA@ use it.
                    this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = l_sEOHLA1;
                    // Additive values are cleared first, so values from an earlier save on this
                    // form do not leak in.
                    this.CALLAZA_p_AdditiveValues.Clear();
                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_LC", this.callaza_i_sUserTableName, "U_CALLAZA_LC", this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_SCU", this.callaza_i_sUserTableName, "U_CALLAZA_SCU", CALLAZA_p_Bussiness.CALLAZA_m_GetSeconds());
                    // CALLAZA_m_ExecImport passes true, so a record created just before an import
                    // is blocked from the start. The other callers pass false.
                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_BLK", this.callaza_i_sUserTableName, "U_CALLAZA_BLK", (callaza_a_bBlokuj == true ? "Y" : "N"));
                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_EPob", this.callaza_i_sUserTableName, "U_CALLAZA_POB", this.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted);


                    // All items are written, not only the changed ones, because the record was
                    // just created empty.
                    l_lclResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(
                        callaza_i_sUserTableName,
                        this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted,
                        this.CALLAZA_p_Items,
                        this.CALLAZA_p_AdditiveValues);

                    if (l_lclResult.CALLAZA_p_IsError == false)
                    {
                        // The form is reloaded by the new key, so the header shows what was saved,
                        // including values set on the server side.
                        String l_sSelect = this.callaza_i_sSelectHlasenie.Replace("callaza_parameter", l_sEOHLA1);
                        ((CALLAZA.Base.Bussiness.CALLAZA_Bussiness)this.CALLAZA_p_Bussiness).CALLAZA_m_EnableItem(this.CALLAZA_p_SboForm, "10", false);

                        // Freeze and unfreeze come in pairs around the reload. ModeOk runs
                        // afterwards.
                        this.CALLAZA_p_SboForm.Freeze(true);
                        this.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(l_sSelect);
                        this.CALLAZA_p_FormDataSupply.CALLAZA_p_AlwaysRefreshRecord = true;
                        this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                        this.CALLAZA_p_SboForm.Freeze(false);
                        this.CALLAZA_p_SboForm.Update();                      
                        this.CALLAZA_m_ModeOk();
                    }
                    else
                    {
                        // An update failure leaves the created record in place and only shows the
                        // error.
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(l_lclResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(l_lclResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
        }

        /// <summary>
        /// Saves only the changed items, plus the update date, time and seconds, then reloads the
        /// form from the data source. On success it runs a silent test.
        /// </summary>
        private void CALLAZA_m_UpdateHlasenie()
        {
            try
            {
                String l_sEOHLA1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = l_sEOHLA1;
                this.CALLAZA_p_AdditiveValues.Clear();
                // The date is formatted for SQL with "-" as separator, and the time and seconds
                // come from the business layer at save time.
                this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_DAU", this.callaza_i_sUserTableName, "U_CALLAZA_DAU", this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL("-"));
                this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_TIU", this.callaza_i_sUserTableName, "U_CALLAZA_TIU", this.CALLAZA_p_Bussiness.CALLAZA_m_GetTime(true));
                this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_SCU", this.callaza_i_sUserTableName, "U_CALLAZA_SCU", this.CALLAZA_p_Bussiness.CALLAZA_m_GetSeconds());

                CALLAZA_RecordResult l_lclResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(
                    callaza_i_sUserTableName,
                    this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted,
                    this.CALLAZA_p_Items.CALLAZA_p_ItemsChanged,
                    this.CALLAZA_p_AdditiveValues);


                // zrusenie zmien na polozkach formulara, obnova z datasource-u
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                // The reload runs whether or not the save succeeded, so a failed save leaves the
                // form showing the stored values, not the user's edits.
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                if (l_lclResult.CALLAZA_p_IsError == false)
                {
                    // A successful save runs a silent test in the processing mode of
                    // CALLAZA_CSH, so the stored state reflects the new data.
                    this.CALLAZA_m_ExecTest(this.CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_ValueConverted, false);
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(l_lclResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
        }

        /// <summary>
        /// Deletes the whole declaration, header and rows, with a stored procedure. This happens
        /// only when split is disabled, the state is "R", a key exists and the user confirms. On
        /// success the form closes.
        /// </summary>
        private void CALLAZA_m_DeleteHlasenie()
        {
            try
            {
                bool callaza_l_bGO = true;
                // An enabled split button ("13") means the declaration still has accumulated
                // items, and deletion is refused with a message.
                if (this.CALLAZA_p_Items["13"].CALLAZA_p_SboItem.Enabled == true)
                {
                    callaza_l_bGO = false;
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_DeleteHlasenie_01");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }
                // In any state other than "R", nothing happens and no message is shown.
                if (callaza_l_bGO == true && this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CSTAV").ToString() == "R")
                {
                    String l_sEOHLA1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                    if (l_sEOHLA1 != "")
                    {
                        //potvrdenie vymazania hlavicky a riadkov
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_SetMessageBox(9, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                        {
                            String l_sFC = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CFC").ToString();
                            String l_sSP = "";
                            // Types "M" and "D" use the procedure ending in
                            // "_VymazanieOprHlasenia". Every other type uses the one ending in
                            // "_VymazanieHlaseniaX".
                            if (l_sFC == "M" || l_sFC == "D")
                            {
                                l_sSP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprHlasenia";
                            }
                            else
                            {
                                l_sSP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieHlaseniaX";
                            }

                            CALLAZA_StoredProc l_clsSP = new CALLAZA_StoredProc(CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                            ArrayList callaza_l_alParams = new ArrayList();
                            callaza_l_alParams.Add(l_sEOHLA1);
                            CALLAZA_ResultSP callaza_l_rsTemp = l_clsSP.CALLAZA_m_RunSP(l_sSP, callaza_l_alParams);
                            if (callaza_l_rsTemp.CALLAZA_p_IsError)
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rsTemp.CALLAZA_p_ErrorMsg, 1, "", "", "");
                            }
                            else
                            {
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMessageBox(10, 1, "", "", "");
                                // The list form is refreshed before this form closes, so the
                                // deleted declaration disappears from it.
                                this.CALLAZA_p_Bussiness.CALLAZA_m_RefreshFZHLA();
                                // The key is cleared before Close, so anything that reads the form
                                // while it closes sees no declaration key.
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@", "");
                                this.CALLAZA_p_SboForm.Close();
                            }
                        }
                    }
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_DeleteHlasenie_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
        }

        /// <summary>
        /// Runs the item check procedure with "0" and "H" for the current key and returns its
        /// result. With no key it returns false without a call.
        /// </summary>
        private Boolean CALLAZA_m_Test(Boolean a_bMsg)
        {
            Boolean callaza_l_bRetVal = false;
            try
            {
                String l_sEOHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                if (l_sEOHLA != "")
                {
                    callaza_l_bRetVal = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecuteSP_KontrolaPoloziek(l_sEOHLA, "0", "H", a_bMsg);
                }
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
            return callaza_l_bRetVal;
        }

        /// <summary>
        /// Checks whether exchange rates exist for the chosen month, using the query's first value
        /// between the first and last day of the month. A result of "0" asks the user whether to go
        /// on. Yes returns true and no returns false. Any other result returns true.
        /// </summary>
        private Boolean CALLAZA_m_ExistColneKurzy()
        {
            Boolean callaza_l_bRetVal = false;
            try
            {
                // A year or month that cannot be parsed becomes whatever CALLAZA_m_ParseInt
                // returns. The date helpers then build the range from that value.
                Int32 callaza_l_iRok = base.CALLAZA_m_ParseInt(this.CALLAZA_p_Items["CALLAZA_CROK"].CALLAZA_p_ValueConverted);
                Int32 callaza_l_iMesiac = base.CALLAZA_m_ParseInt(this.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_ValueConverted);
                String callaza_l_sSelect = callaza_i_sSelectColKurz.Replace("callaza_parameter1", this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstDayOfMonthForSQL(callaza_l_iRok, callaza_l_iMesiac, false));
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", this.CALLAZA_p_Bussiness.CALLAZA_m_GetLastDayOfMonthForSQL(callaza_l_iRok, callaza_l_iMesiac, false));
                if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect) == "0")
                {
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExistColneKurzy_01");
                    // MessageBox returns 1 for the first button, here "Yes", so only that answer
                    // continues.
                    callaza_l_bRetVal = (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1 ? true : false);
                }
                else
                    callaza_l_bRetVal = true;
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
            return callaza_l_bRetVal;
        }

        /// <summary>
        /// Runs on the print thread. It shows the report with the fields set just before the thread
        /// started.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                CALLAZA_ReportView l_clsReport = new CALLAZA_ReportView(this.CALLAZA_p_AddOn);
                l_clsReport.CALLAZA_m_ShowReport(this.callaza_i_sRptName, this.callaza_i_sRptLocation, this.callaza_i_htRptParams);
            }
            catch (Exception callaza_l_err)
            {
                // The inner try keeps a failing message box from ending the thread with an
                // unhandled exception.
                try
                {
                    this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + callaza_l_err.Message, 1, "", "", "");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Dispatches an operation by code. "K" and "R" first refresh the VAT ID lists from the
        /// grid. Then "I", "K", "R" and "C" run import, accumulate, split or test in the processing
        /// mode selected in CALLAZA_CSH.
        /// </summary>
        private void CALLAZA_m_GetOperType(String a_sCode)
        {
            try
            {
                // The refresh happens before the operation, so the three lists match the grid
                // before it changes.
                switch (a_sCode)
                {
                    case "K":
                        CALLAZA_p_Bussiness.m_RefreshICDPH(this.CALLAZA_p_SboForm, this._sGrid, ref this._htGridMapping, "S_CALLAZA_IDOP", ref this._alPlatneICDPH, ref this._alNEPlatneICDPH, ref this._alNEOvereneICDPH);
                        break;
                    case "R":
                        CALLAZA_p_Bussiness.m_RefreshICDPH(this.CALLAZA_p_SboForm, this._sGrid, ref this._htGridMapping, "S_CALLAZA_IDOP", ref this._alPlatneICDPH, ref this._alNEPlatneICDPH, ref this._alNEOvereneICDPH);
                        break;
                }
                switch (a_sCode)
                {
                    case "I":
                        //Import
                        CALLAZA_m_ExecImport(this.CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_ValueConverted);
                        break;
                    case "K":
                        //Kumulovanie
                        CALLAZA_m_ExecKumul(this.CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_ValueConverted);
                        break;
                    case "R":
                        //Rozkumulovanie
                        CALLAZA_m_ExecRozKumul(this.CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_ValueConverted);
                        break;
                    case "C":
                        //Testovanie
                        CALLAZA_m_ExecTest(this.CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_ValueConverted, true);
                        break;
                }
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
        }

        /// <summary>
        /// Imports items into the declaration in the chosen variant. The declaration must pass the
        /// previous-declaration test and must not be blocked. It is then created or marked blocked,
        /// and "S" opens the import form, "P" runs a bulk import and "H" imports directly and
        /// refreshes the grid.
        /// </summary>
        private void CALLAZA_m_ExecImport(String callaza_a_sParamGET)
        {
            // An empty CALLAZA_CSH value means no processing variant was chosen. The user is told
            // and nothing runs. ExecKumul, ExecRozKumul and ExecTest use the same guard.
            if (string.IsNullOrEmpty(callaza_a_sParamGET))
            {
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_01");
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                return;
            }

            Boolean callaza_l_bFreeze = false;
            try
            {
                // A failed previous-declaration test ends the method here without a message from
                // this method.
                if (this.CALLAZA_p_Bussiness.CALLAZA_m_TestPredoslychHlaseni(this.CALLAZA_p_SboForm))
                {
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie() == false)
                    {
                        Boolean callaza_l_bGo = true;

                        // When p_AZV is set and p_LZV is above zero, the "S" and "P" variants need
                        // a yes from the user. In the message text, "%par1%" becomes a line break.
                        if (this.CALLAZA_p_Bussiness.p_AZV == true && this.CALLAZA_p_Bussiness.p_LZV > 0)
                        {
                            if (callaza_a_sParamGET == "S" || callaza_a_sParamGET == "P")
                            {
                                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_04");
                                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                                callaza_l_bGo = (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1 ? true : false);
                            }
                        }

                        // For "H" under the same p_AZV and p_LZV condition, the ORTT query runs
                        // with the year and month text concatenated. Any non-empty result is a
                        // date, which is shown converted, and the import stops.
                        if (callaza_l_bGo == true && this.CALLAZA_p_Bussiness.p_AZV == true && this.CALLAZA_p_Bussiness.p_LZV > 0 && callaza_a_sParamGET == "H")
                        {
                            String callaza_l_sRotCmd = this._sSelectORTT.Replace("callaza_parameter(YYYYMM)", (this.CALLAZA_p_Items["CALLAZA_CROK"].CALLAZA_p_ValueConverted + this.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_ValueConverted));
                            String callaza_l_sRes = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sRotCmd);
                            if (!string.IsNullOrEmpty(callaza_l_sRes))
                            {
                                callaza_l_bGo = false;
                                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_03");
                                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_sRes));
                                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par2%", "\r\n");
                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }

                        if (callaza_l_bGo == true)
                        {
                            String callaza_l_sEOHLA1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                            // With no key, the record is inserted already blocked and the new key
                            // is read back from the form. An existing record is blocked
                            // explicitly. Either way the declaration is blocked before the variant
                            // runs.
                            if (callaza_l_sEOHLA1 == "")
                            {
                                this.CALLAZA_m_InsertHlasenie(true);
                                callaza_l_sEOHLA1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                            }
                            else
                            {
                                this.CALLAZA_p_Bussiness.CALLAZA_m_BlokujHlasenie(this.CALLAZA_p_SboForm, callaza_l_sEOHLA1, true);
                            }
                            switch (callaza_a_sParamGET)
                            {
                                case "S":
                                    this.CALLAZA_m_Import();
                                    break;
                                case "P":
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_BulkImport(
                                        callaza_l_sEOHLA1,
                                        CALLAZA_GlobalVars.callaza_glo_sGlobalTok,
                                        this.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_ValueConverted,
                                        this.CALLAZA_p_Items["CALLAZA_CROK"].CALLAZA_p_ValueConverted,
                                        this.CALLAZA_p_SboForm

                                        );
                                    break;
                                case "H":
                                    // The flag records that the form is frozen, so the catch
                                    // unfreezes only in that case.
                                    this.CALLAZA_p_SboForm.Freeze(true);
                                    callaza_l_bFreeze = true;
                                    this.CALLAZA_p_Bussiness.m_ImportX(
                                        callaza_l_sEOHLA1,
                                        CALLAZA_GlobalVars.callaza_glo_sGlobalTok,
                                        this.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_ValueConverted,
                                        this.CALLAZA_p_Items["CALLAZA_CROK"].CALLAZA_p_ValueConverted,
                                        this.CALLAZA_p_SboForm);

                                    this.CALLAZA_p_Bussiness.m_RefreshGrid(
                                            this.CALLAZA_p_SboForm,
                                            callaza_l_sEOHLA1,
                                            this._sGrid,
                                            1,
                                            ref this._sboDataTable,
                                            ref this._dtDataTable,
                                            ref this._htGridMapping,
                                            ref this._drcGridParam);
                                    // Runs after the grid refresh, so the accumulation state
                                    // reflects the newly imported rows.
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(this.CALLAZA_p_SboForm);
                                    this.CALLAZA_p_SboForm.Freeze(false);
                                    callaza_l_bFreeze = false;
                                    this.CALLAZA_p_SboForm.Update();
                                    this.CALLAZA_m_ModeOk();
                                    ((StatusBar)this.CALLAZA_p_SboApplication.StatusBar).SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Error);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception callaza_l_err)
            {
                // Errors are shown here and not rethrown, so the ITEM_PRESSED handler does not see
                // them.
                if (callaza_l_bFreeze)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboForm.Update();
                }
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_err.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Accumulates items in the chosen variant after a "not blocked" check and a yes or no
        /// confirmation. Variant "H" refreshes the grid only when the business call succeeds.
        /// Errors are shown, not rethrown.
        /// </summary>
        private void CALLAZA_m_ExecKumul(String callaza_a_sParamGET)
        {
            if (string.IsNullOrEmpty(callaza_a_sParamGET))
            {
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecKumul_01");
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                return;
            }
            try
            {
                Boolean callaza_l_bGO = false;
                if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie() == false)
                {
                    // MessageBox result 1 is the "Yes" button. Any other answer ends the method
                    // without a message.
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_SetMessageBox(2, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                    {
                        String callaza_l_sEOHLA1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                        switch (callaza_a_sParamGET)
                        {
                            case "S":
                                this.CALLAZA_m_KumulaciaPoloziek();
                                break;
                            case "P":
                                this.CALLAZA_p_Bussiness.CALLAZA_m_BulkKumul(callaza_l_sEOHLA1, this.CALLAZA_p_SboForm);
                                break;
                            case "H":
                                // callaza_l_bGO is passed by ref and then overwritten by the
                                // return value. The return value decides whether the grid is
                                // refreshed.
                                callaza_l_bGO = this.CALLAZA_p_Bussiness.m_KumulaciaX(
                                    callaza_l_sEOHLA1,
                                    ref callaza_l_bGO);

                                if (callaza_l_bGO)
                                {
                                    this.CALLAZA_p_SboForm.Freeze(true);
                                    this.CALLAZA_p_Bussiness.m_RefreshGrid(
                                        this.CALLAZA_p_SboForm,
                                        callaza_l_sEOHLA1,
                                        this._sGrid,
                                        1,
                                        ref this._sboDataTable,
                                        ref this._dtDataTable,
                                        ref this._htGridMapping,
                                        ref this._drcGridParam);

                                    this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(this.CALLAZA_p_SboForm);
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(this.CALLAZA_p_SboForm, callaza_l_sEOHLA1);
                                    this.CALLAZA_p_SboForm.Freeze(false);
                                    this.CALLAZA_p_SboForm.Update();
                                    this.CALLAZA_m_ModeOk();
                                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Error);
                                }
                                break;
                        }
                    }
                }
                else
                {
                    // The blocked-declaration message reuses the "CALLAZA_m_ExecImport_02" text
                    // key, as split and test do.
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception callaza_l_err)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_err.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Splits accumulated items in the chosen variant. It runs without asking for confirmation.
        /// Variant "H" refreshes the grid, the accumulation state and the item count only when
        /// CALLAZA_m_RozKumulaciaX returns true.
        /// </summary>
        private void CALLAZA_m_ExecRozKumul(String callaza_a_sParamGET)
        {
            if (string.IsNullOrEmpty(callaza_a_sParamGET))
            {
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecRozKumul_01");
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                return;
            }
            try
            {
                if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie() == false)
                {
                    String callaza_l_sEOHLA1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                    switch (callaza_a_sParamGET)
                    {
                        case "S":
                            this.CALLAZA_m_RozKumulaciaPoloziek();
                            break;
                        case "P":
                            this.CALLAZA_p_Bussiness.CALLAZA_m_BulkRozKumul(
                            callaza_l_sEOHLA1,
                            this.CALLAZA_p_SboForm);
                            break;
                        case "H":
                            if (this.CALLAZA_p_Bussiness.CALLAZA_m_RozKumulaciaX(callaza_l_sEOHLA1))
                            {
                                this.CALLAZA_p_SboForm.Freeze(true);
                                this.CALLAZA_p_Bussiness.m_RefreshGrid(
                                    this.CALLAZA_p_SboForm,
                                    callaza_l_sEOHLA1,
                                    this._sGrid,
                                    1,
                                    ref this._sboDataTable,
                                    ref this._dtDataTable,
                                    ref this._htGridMapping,
                                        ref this._drcGridParam);

                                this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(this.CALLAZA_p_SboForm);
                                this.CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(this.CALLAZA_p_SboForm, callaza_l_sEOHLA1);
                                this.CALLAZA_p_SboForm.Freeze(false);
                                this.CALLAZA_p_SboForm.Update();
                                this.CALLAZA_m_ModeOk();
                                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Error);
                            }
                            break;
                    }
                }
                else
                {
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }

            }
            catch (Exception callaza_l_err)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_err.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Tests the declaration in the chosen variant and, when the VAT ID checkbox is ticked and
        /// the test passes, starts VAT ID verification. a_bMsg controls whether the test itself may
        /// show messages.
        /// </summary>
        private void CALLAZA_m_ExecTest(String callaza_a_sParamGET, Boolean a_bMsg)
        {
            if (string.IsNullOrEmpty(callaza_a_sParamGET))
            {
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecTest_01");
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                return;
            }

            Boolean callaza_l_bResult = false;
            Boolean callaza_l_bEnIC = false;
            try
            {
                if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie() == false)
                {
                    // sekcia pre overovanie icdph ak sa to volalo samostatne
                    if (this.CALLAZA_p_Items["CALLAZA_BKIP"].CALLAZA_p_SboItem.Enabled == true)
                    {
                        if (this.CALLAZA_p_Items["CALLAZA_HKIP"].CALLAZA_p_ValueConverted == "Y")
                        {
                            callaza_l_bEnIC = true;
                            this.CALLAZA_p_Items["CALLAZA_BKIP"].CALLAZA_p_SboItem.Enabled = false;
                        }
                    }

                    String callaza_l_sEOHLA1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                    switch (callaza_a_sParamGET)
                    {
                        case "S":
                            Boolean callaza_l_bSA = false;
                            // Messages are shown only when the caller allows them and no
                            // verification follows. For example, a_bMsg true with the checkbox
                            // ticked tests silently. The "H" case applies the same rule inline.
                            if (a_bMsg == true)
                                callaza_l_bSA = (!callaza_l_bEnIC);

                            callaza_l_bResult = this.CALLAZA_m_Test(callaza_l_bSA);
                            break;
                        case "P":
                            this.CALLAZA_p_Bussiness.CALLAZA_m_BulkTest(
                                callaza_l_sEOHLA1,
                                "0",
                                "H",
                                a_bMsg,
                                this.CALLAZA_p_SboForm);
                            break;
                        case "H":
                            callaza_l_bResult = this.CALLAZA_p_Bussiness.m_TestX(
                                callaza_l_sEOHLA1,
                                "0",
                                "H",
                                (a_bMsg ? (!callaza_l_bEnIC) : false));

                            break;
                    }
                }
                else
                {
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }

                // Verification of VAT IDs runs only when three things hold: the test passed, the
                // VAT ID checkbox was ticked, and no verification thread is already running.
                // callaza_l_bResult stays false for the "P" variant, so a bulk test never starts
                // verification from here.
                if (callaza_l_bResult & callaza_l_bEnIC && this._bThreadOverenieICDPH == false)
                {
                    // The verification reads the grid in the default column order, so a user sort
                    // is undone first.
                    if(_bGridSort)
                        this._sboGrid.Columns.Item(this._htGridMapping[this._sColUidDefault].ToString()).TitleObject.Sort(BoGridSortType.gst_Ascending);

                    // Passes false as the last argument, which sets this automatic start apart
                    // from the manual one on CALLAZA_BKIP.
                    this.CALLAZA_p_Bussiness.m_OverenieICDPH(this, this.CALLAZA_p_SboForm, this._sGrid, this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString(), ref this._htGridMapping, "S_CALLAZA_IDOP", ref this._alPlatneICDPH, ref this._alNEPlatneICDPH, ref this._alNEOvereneICDPH, false);
                }
            }
            catch (Exception callaza_l_err)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_err.Message, 1, "", "", "");
            }
            finally
            {
                // Re-enables only a button this method disabled. When callaza_l_bEnIC stayed
                // false, the button is left as it was.
                if (callaza_l_bEnIC)
                {
                    this.CALLAZA_p_Items["CALLAZA_BKIP"].CALLAZA_p_SboItem.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Prepares the exchange table and opens the branch picker. The picker works on _htPob
        /// through "DATA" and signals back through CALLAZA_p_ActiveFZPOB. FORM_ACTIVATE then
        /// applies the result.
        /// </summary>
        private void m_GetFZPOB()
        {
            try
            {
                // Both keys are created once. Later calls only overwrite their values, so the
                // indexer assignments below do not need Add.
                if (this._htFParamsFZPOB.Count == 0)
                {
                    this._htFParamsFZPOB.Add("DATA", "");
                    this._htFParamsFZPOB.Add("SELECT", "");
                }

                // A reference to the live _htPob, not a copy, so changes the picker makes to the
                // table are visible here.
                this._htFParamsFZPOB["DATA"] = this._htPob;
                // The branch query is keyed by the company user name, escaped for SQL.
                this._htFParamsFZPOB["SELECT"] = this.callaza_i_sSelectOBPL.Replace("callaza_parameter", CALLAZA_m_EscapeSql(this.CALLAZA_p_SboCompany.UserName));
                // The flag is reset before the picker opens. The picker sets it through
                // CALLAZA_p_ActiveFZPOB, and the next FORM_ACTIVATE then reads the result.
                this._bActiveFZPOB = false;
                this.CALLAZA_p_CallerForm = this;
                // Unlike the other CreateForm calls in this class, this one passes no third
                // argument.
                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB", this);
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

            #endregion
        #endregion

    }
}
