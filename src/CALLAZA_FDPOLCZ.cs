/*
 * Edits one item of a declaration in table CALLAZA_IHLA1: it loads an existing row or prepares a
 * new one, decides which fields are enabled, saves through the base form's data process and
 * deletes through stored procedures. SDK event overrides drive all of it. Item presses lead to
 * insert, update, delete, code-list pickers and the accumulation form. Load and close read and
 * refresh the parent declaration form. A one-shot global detail-row key picks between loading an
 * existing item and creating a new one. The add-on's shared picker parameters are reset whenever
 * the form loads or activates.
 */
using System;
using System.Collections;
using System.Data;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using CALLAZA.Base.Customize;
using CALLAZA.Base.DocumentsAddOn;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Query;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Form for one line item of a Czech declaration. It can be opened from the declaration form or
    /// from the CALLAZA_FDOH form, and the parent type decides where the year, month and enabling
    /// rules come from.
    /// </summary>
    public class  CALLAZA_FDPOLCZ : CALLAZA_Form
    {
        /// <summary>
        /// Add-on passed to the constructor; CALLAZA_p_AddOn and CALLAZA_p_Bussiness both go
        /// through it.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Table written by CALLAZA_m_InsertPOL and CALLAZA_m_UpdatePOL. The parent table further
        /// down is written only by CALLAZA_m_RefreshFDHL_Form.
        /// </summary>
        private string callaza_i_sUserTableName = "CALLAZA_IHLA1";
        private string callaza_i_sFormName = "CALLAZA_FDPOLCZ";
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Offsets captured on the first resize event under the keys CALLAZA_RPOLU_T,
        /// CALLAZA_RPOLU_H, CALLAZA_LL_T and CALLAZA_LL_L. callaza_i_bResize records that they
        /// exist, so the Add calls, which throw on a duplicate key, run only once.
        /// </summary>
        private Hashtable callaza_i_htResize = new Hashtable();
        private bool callaza_i_bResize;
        /// <summary>
        /// False until the first changed value of CALLAZA_EDATF has been validated. The currency
        /// conversion is skipped for that first change and runs on every later one.
        /// </summary>
        private bool callaza_i_bInitDATF;

        /// <summary>
        /// Parent declaration table, written with the item count, function code and time stamps
        /// after a save.
        /// </summary>
        private string callaza_i_sUserTableNameParent = "CALLAZA_IOHLA";
        /// <summary>
        /// Parent declaration id. It is read at load from CALLAZA_EOHLA@ of a CALLAZA_FDHLCZ parent
        /// or from CALLAZA_EIDPH of a CALLAZA_FDOH parent. It is then used as the placeholder value
        /// in queries, as a stored-procedure parameter and as the parent's primary key.
        /// </summary>
        private string callaza_FDPOL_sIDHLA = "";

        /// <summary>
        /// Set in CALLAZA_m_DisableItems when the parent's accumulation test returns more than
        /// zero. On delete it selects the _VymazanieKumPolozky procedure instead of
        /// _VymazaniePolozky. Nothing in this class resets it once set.
        /// </summary>
        private bool _bKUM;
        private CALLAZA_FDHLCZ callaza_i_clsFDHLCZ;
        private CALLAZA_FDOH callaza_i_clsFDOH;

        /// <summary>
        /// "U" or "I" after validation blocked a save in update or add mode. The BeforeAction-false
        /// press handler puts that mode back and clears the flag.
        /// </summary>
        private string callaza_i_sPriznak = "";
        /// <summary>
        /// UID of the parent form. Methods test it with IndexOf for "CALLAZA_FDHLCZ" or
        /// "CALLAZA_FDOH" to pick parent-specific behaviour. It stays empty, so neither branch
        /// runs, when no known parent was given.
        /// </summary>
        private string callaza_i_sParentFormUID = "";
        /// <summary>
        /// Validity condition built from CALLAZA_EDATF by CALLAZA_m_PodmienkaPlatnostiCiselnika. It
        /// is rebuilt at load and on each validated change of that field, and passed to two of the
        /// checks in CALLAZA_m_Test.
        /// </summary>
        private string callaza_i_sPlatnostCiselnika = "";

        /// <summary>
        /// Item key handed to the accumulation form through CALLAZA_p_IdPOLCZ. It is set only just
        /// before that form is created.
        /// </summary>
        private string callaza_i_sIdPOLCZ = "";

        /// <summary>
        /// Code-list parameters read through the public properties. The press handler sets them
        /// before it creates CALLAZA_FZCIS with this form as parent. The where and union parts are
        /// cleared at the start of every press, so one button's filter never carries into the next.
        /// </summary>
        private string callaza_i_sKodCiselnika = "";
        private string callaza_i_sWhereCiselnika = "";
        private string callaza_i_sUnionCiselnika = "";

        /// <summary>
        /// Values used by the currency conversion, the checks and the year rule for label marks.
        /// They stay empty when a CALLAZA_FDOH parent's query returns no row.
        /// </summary>
        private string callaza_i_sRok = "";
        private string callaza_i_sMes = "";
        /// <summary>
        /// With a CALLAZA_FDHLCZ parent these are replaced at load by the parent's own list
        /// objects, because only references are assigned. They are passed by ref to m_RefreshGrid.
        /// </summary>
        private ArrayList _alPlatneICDPH = new ArrayList();
        private ArrayList _alNEPlatneICDPH = new ArrayList();
        private ArrayList _alNEOvereneICDPH = new ArrayList();

	/// <summary>
	/// Decimal-places setting read from TotalsAccuracy at load. It is parsed with
	/// CALLAZA_m_ParseInt for each currency conversion and check.
	/// </summary>
	private string callaza_i_sSumDec = "";

	/// <summary>
	/// SQL templates loaded once in the constructor. Before each query their placeholder text is
	/// replaced by plain string Replace.
	/// </summary>
	string callaza_i_sSelectPOL = "";
        string callaza_i_sSelectMtx = "";
        string callaza_i_sSelectVV_SZ = "";
        string callaza_i_sSelectInfoPreOH = "";
        string callaza_i_sSelectVV_KPOV = "";
        string callaza_i_sSelectSkrDokl = "";
        string callaza_i_sSelectDocNum = "";
        string callaza_i_sSelectTok = "";
        string callaza_i_sSelectPocetRiadkov = "";
        string callaza_i_sSelectInfoPol = "";
        string callaza_i_sSelectPocetPoloziek = "";

        /// <summary>
        /// Stores the add-on, recognises the parent by the runtime type's full name and loads the
        /// SQL templates. No form items are touched here; they are read only from
        /// CALLAZA_m_FormLoadEvent on.
        /// </summary>
        public CALLAZA_FDPOLCZ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            if (CALLAZA_p_ParentObject!= null)
            {
                // The match is on the exact type name. A parent of any other type, including a
                // subclass, leaves both parent fields null, and load then takes neither parent
                // branch.
                if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.INTRASTAT.CALLAZA_FDHLCZ")
                {
                    callaza_i_clsFDHLCZ = (CALLAZA_FDHLCZ)CALLAZA_p_ParentObject;
                }
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.INTRASTAT.CALLAZA_FDOH")
                {
                    callaza_i_clsFDOH = (CALLAZA_FDOH)CALLAZA_p_ParentObject;
                }
            }

            // Each template is picked by its index in this form's SQL source file. Only
            // callaza_i_sSelectMtx comes from index 9 of the shared CALLAZA_Bussiness source file,
            // built from the add-on's directory path and extension.
            callaza_i_sSelectPOL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
	    	callaza_i_sSelectMtx = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_Bussiness" + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 9);
            callaza_i_sSelectVV_SZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
	    	callaza_i_sSelectInfoPreOH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
	    	callaza_i_sSelectVV_KPOV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
	    	callaza_i_sSelectSkrDokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
	    	callaza_i_sSelectDocNum = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
	    	callaza_i_sSelectTok = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
	    	callaza_i_sSelectPocetRiadkov = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);
	    	callaza_i_sSelectInfoPol = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 10);
	    	callaza_i_sSelectPocetPoloziek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);
        }

        #region Properties

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Empty until the accumulation button "12" has been pressed.
        /// </summary>
        public string CALLAZA_p_IdPOLCZ
        {
            get { return callaza_i_sIdPOLCZ; }
        }

        /// <summary>
        /// These hold the values from the last code-list button pressed. The where and union parts
        /// are reset on every press, but the code keeps its last value.
        /// </summary>
        public string CALLAZA_p_KodCiselnika
        {
            get { return callaza_i_sKodCiselnika; }
        }

        public string CALLAZA_p_WhereCiselnika
        {
            get { return callaza_i_sWhereCiselnika; }
        }

        public string CALLAZA_p_UnionCiselnika
        {
            get { return callaza_i_sUnionCiselnika; }
        }

        #endregion


        #region Pevné - Základní události okna

        /// <summary>
        /// Load order matters. The parent values must be read before CALLAZA_m_LoadFormExist or
        /// CALLAZA_m_LoadFormNew use callaza_i_sRok. The item data must be loaded before
        /// CALLAZA_EDATF is read for the validity condition. CALLAZA_m_DisableItems must run before
        /// the final mode switch. Any exception shows a message and skips the remaining steps, but
        /// the base load still runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            try
            {
                // Publishes this form's UID globally. The focus handler acts only while it is
                // non-empty, and the close handler clears it.
                CALLAZA_GlobalVars.callaza_glo_FDPOLCZ = CALLAZA_p_SboForm.UniqueID;

                // CALLAZA_BCS is hidden at load, whatever CALLAZA_m_DisableItems later adds to its
                // enable list.
                CALLAZA_p_Items["CALLAZA_BCS"].CALLAZA_p_SboItem.Visible = false;

                // Clears every picker parameter and sets Row to -1, so values left by a picker
                // opened from another form are not taken for this one. The activate handler
                // repeats this, and the picker handler fills the parameters for CALLAZA_EKOD.
                CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Form"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Row"] = -1;

                // Fills callaza_i_sSumDec by reference; it stays empty if nothing is returned.
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_i_sSumDec);


                // With a CALLAZA_FDHLCZ parent, the id, callaza_i_sRok and callaza_i_sMes come
                // straight from the parent's items. With a CALLAZA_FDOH parent only the id is read
                // from the form, and the other two come from the template at index 4.
                if (callaza_i_clsFDHLCZ != null)
                {
                    callaza_i_sParentFormUID = callaza_i_clsFDHLCZ.CALLAZA_p_FormUID;
                    callaza_FDPOL_sIDHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_EOHLA@").ToString();
                    callaza_i_sRok = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_CROK").ToString();
                    callaza_i_sMes = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_CMES").ToString();
                    // These assignments share the parent's lists rather than copying them, so grid
                    // refreshes through the ref arguments change lists the parent also holds.
                    _alPlatneICDPH = callaza_i_clsFDHLCZ.p_PlatneICDPH;
                    _alNEPlatneICDPH = callaza_i_clsFDHLCZ.p_NEPlatneICDPH;
                    _alNEOvereneICDPH = callaza_i_clsFDHLCZ.p_NEOvereneICDPH;
                }
                else if (callaza_i_clsFDOH != null)
                {
                    callaza_i_sParentFormUID = callaza_i_clsFDOH.CALLAZA_p_FormUID;
                    callaza_FDPOL_sIDHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_EIDPH").ToString();

                    // callaza_parameter1 is replaced with the declaration id read from the parent
                    // form.
                    string callaza_l_sSelect = callaza_i_sSelectInfoPreOH.Replace("callaza_parameter1", callaza_FDPOL_sIDHLA);
 
                    DataTable callaza_l_dtbInfoOH = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);

                    // With no row, callaza_i_sRok and callaza_i_sMes stay empty.
                    if (callaza_l_dtbInfoOH.Rows.Count > 0)
                    {
                        callaza_i_sRok = callaza_l_dtbInfoOH.Rows[0]["U_CALLAZA_ROK"].ToString();
                        callaza_i_sMes = callaza_l_dtbInfoOH.Rows[0]["U_CALLAZA_MES"].ToString();
                    }
                }

                // Fills the valid values of the CALLAZA_CKPOV combo from the template at index 5.
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CKPOV"].CALLAZA_p_SboComboBox, callaza_i_sSelectVV_KPOV, false);

                // Records which load path ran, so the matching form mode is set after the items
                // have been enabled or disabled.
                bool callaza_l_bModeAddnexit = false;

                // A non-empty detail-row key opens an existing item. An empty key creates a new
                // one. The key is cleared at the end of CALLAZA_m_LoadFormExist, so it applies to
                // one opening only.
                if (CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka != "")
                {
                    CALLAZA_m_LoadFormExist();
                }
                else
                {
                    callaza_l_bModeAddnexit = true;
                    CALLAZA_m_LoadFormNew();
                }

                // Read after the load, so it sees an existing item's stored date or the current
                // date set for a new one.
                string callaza_l_sDATF=CALLAZA_p_Items["CALLAZA_EDATF"].CALLAZA_p_ValueConverted;

                if (callaza_l_sDATF != "")
                {
                    callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(callaza_l_sDATF);
                }
                else
                {
                    // An empty date is replaced by "00000000", so a condition is still built.
                    callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");
                }

                CALLAZA_m_DisableItems();

                // New items end in add mode and existing ones in OK mode. The mode is set last,
                // after CALLAZA_m_DisableItems.
                if (callaza_l_bModeAddnexit)
                {
                    CALLAZA_m_ModeAdd();
                }
                else
                {
                    CALLAZA_m_ModeOk();
                }
            }
            catch (Exception callaza_l_excException)
            {
                // The message is prefixed with the form name and method name, and the form stays
                // open.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_FormLoadEvent :: " + callaza_l_excException.Message, 1, "", "", "");
            }
            // Runs even after a caught error, so the base load always completes.
            base.CALLAZA_m_FormLoadEvent();
        }

        #endregion

        #region Základní události okna - Before action  == true

        #endregion

        #region Základní události okna - Before action  == false

        /// <summary>
        /// The first resize only records layout: CALLAZA_RPOLU's top, the gap from its bottom to
        /// the client bottom, CALLAZA_LL's distance from the client bottom and CALLAZA_LL's left.
        /// Later resizes reapply these values. Example: client height 400 with CALLAZA_RPOLU at top
        /// 50 and height 300 stores a gap of 50. After growing to 500, the height becomes 500 - 50
        /// - 50 = 400.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (callaza_i_bResize)
                {
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Top   = (int)callaza_i_htResize["CALLAZA_RPOLU_T"];
                    // The width always follows the client width minus 10, whatever it was at
                    // first.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Width = CALLAZA_p_SboForm.ClientWidth - 10;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Height = CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Top - (int)callaza_i_htResize["CALLAZA_RPOLU_H"];

                    // CALLAZA_LL keeps its distance from the bottom edge and its original left.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_LL_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Left = (int)callaza_i_htResize["CALLAZA_LL_L"];
                }
                else
                {
                    callaza_i_htResize.Add("CALLAZA_RPOLU_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Top);
                    callaza_i_htResize.Add("CALLAZA_RPOLU_H", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Top - CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Height);

                    callaza_i_htResize.Add("CALLAZA_LL_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Top);
                    callaza_i_htResize.Add("CALLAZA_LL_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Left);

                    callaza_i_bResize = true;
                }
            }
            catch
            { }

            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Each activation republishes this form's UID and clears the shared picker parameters.
        /// Values another form's picker left while this one was inactive are then not reused here.
        /// </summary>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                CALLAZA_p_SboForm.Refresh();
                CALLAZA_GlobalVars.callaza_glo_FDPOLCZ = CALLAZA_p_SboForm.UniqueID;
                CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Form"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Row"] = -1;
            }
            catch
            { }

            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Records the focused item only while this form's UID is published. An item UID missing
        /// from CALLAZA_p_Items ends in the empty catch.
        /// </summary>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_GlobalVars.callaza_glo_FDPOLCZ != "")
                {
                    CALLAZA_p_FocusedItem = CALLAZA_p_Items[pVal.ItemUID];
                }
            }
            catch
            { }

            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Leaving CALLAZA_ESUMF or CALLAZA_CCURR reruns the currency conversion with the decimals
        /// setting, callaza_i_sRok and callaza_i_sMes. It runs even when the value did not change.
        /// </summary>
        protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID == "CALLAZA_ESUMF" || pVal.ItemUID == "CALLAZA_CCURR")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_ConvertCurrencyCZ(this, CALLAZA_p_SboForm, CALLAZA_m_ParseInt(callaza_i_sSumDec), callaza_i_sRok, callaza_i_sMes);
                }
            }
            catch
            { }

            base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Only CALLAZA_EKOD fills the shared picker parameters: init code IS_KOD_POL, this form's
        /// UID, the current code and description, and the items that receive code, unit and
        /// description. Mtx stays empty and Row stays -1, as in the reset state.
        /// </summary>
        protected override void CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_EKOD":
                        CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "IS_KOD_POL";
                        CALLAZA_p_AddOn.p_PickerParamPOL["Form"] = CALLAZA_p_SboForm.UniqueID;
                        CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, pVal.ItemUID).ToString();
                        CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"] = "";
                        CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"] = "CALLAZA_EKOD";
                        CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"] = "CALLAZA_EMJ";
                        CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "CALLAZA_TDSC";
                        CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_TDSC").ToString();
                        CALLAZA_p_AddOn.p_PickerParamPOL["Row"] = -1;
                    break;
                }
            }
            catch (Exception callaza_l_excException)
            {
                throw callaza_l_excException;
            }
            base.CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Marks the combo as changed so CALLAZA_m_UpdatePOL writes it, because update mode saves
        /// only changed items.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged)
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }
            }
            catch
            { }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Marks a changed item for saving. A changed CALLAZA_EDATF also rebuilds the validity
        /// condition and may reconvert the currency.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged)
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

                    if (pVal.ItemUID == "CALLAZA_EDATF")
                    {
                        string callaza_l_sDATF = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted;
                        if (callaza_l_sDATF != "")
                        {
                            callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(callaza_l_sDATF);
                        }
                        else
                        {
                            callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");
                        }

                        // Example: on the first validated change of CALLAZA_EDATF the flag is
                        // false, so only the condition is rebuilt and the flag is set. Each later
                        // change also runs the conversion. Nothing in this class resets the flag.
                        if (callaza_i_bInitDATF)
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_ConvertCurrencyCZ(this, CALLAZA_p_SboForm, CALLAZA_m_ParseInt(callaza_i_sSumDec), callaza_i_sRok, callaza_i_sMes);
                        }
                        callaza_i_bInitDATF = true;
                    }
                }
            }
            catch
            { }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Handles buttons before the SDK acts on them. For "1", a failed CALLAZA_m_Test sets
        /// callaza_i_sPriznak, so the matching mode is put back after the press. Code-list buttons
        /// freeze the form, set the code-list parameters and open CALLAZA_FZCIS with this form as
        /// parent. They record the source form and target items globally. Exceptions are swallowed,
        /// and the freeze is released in finally.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            bool callaza_l_bFreez = false;

            try
            {
                callaza_i_sWhereCiselnika = "";
                callaza_i_sUnionCiselnika = "";

                switch (pVal.ItemUID)
                {
                    // "1" saves. In update mode it checks and writes the changed items. In add
                    // mode it checks, asks CALLAZA_DEMO, then inserts.
                    case "1":
                        if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
                        {
                            if (CALLAZA_m_Test())
                            {
                                CALLAZA_m_UpdatePOL();
                            }
                            else
                            {
                                callaza_i_sPriznak = "U";
                            }
                        }
                        else if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_ADD_MODE)
                        {
                            if (CALLAZA_m_Test())
                            {
                                string callaza_l_sMssErr = "";
                                if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sMssErr))
                                {
                                    CALLAZA_m_InsertPOL();
                                    // After a successful insert (the form is then in OK mode) the
                                    // form closes. Closing also refreshes the parent through the
                                    // close handler. After a reported error it stays open in add
                                    // mode with the entered data.
                                    if (CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_OK_MODE)
                                    {
                                        CALLAZA_p_SboForm.Close();
                                    }
                                    else
                                    {
                                        callaza_i_sPriznak = "I";
                                    }
                                }
                                else
                                {
                                    // When CALLAZA_m_CheckDemo refuses, the form is put in OK mode
                                    // and the returned message shown, and nothing is inserted.
                                    CALLAZA_m_ModeOk();
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sMssErr, 1, "", "", "");
                                }
                            }
                            else
                            {
                                callaza_i_sPriznak = "I";
                            }
                        }
                        break;
                    // "5" shows a message only when CALLAZA_m_Test passes. When it fails, nothing
                    // more is done here.
                    case "5":
                        if (CALLAZA_m_Test())
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        break;
                    // "6" starts the delete with its confirmations.
                    case "6":
                        CALLAZA_m_DeletePOL();
                        break;
                    // CALLAZA_BMJ opens the list for code "IOMJ" with no filter and no extra row.
                    // The chosen value goes to CALLAZA_EMJ.
                    case "CALLAZA_BMJ":
                        CALLAZA_p_SboForm.Freeze(true);
                        callaza_l_bFreez = true;
                        callaza_i_sKodCiselnika = "IOMJ";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true);
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_EMJ";
                        break;
                    case "CALLAZA_BDO":
                        CALLAZA_p_SboForm.Freeze(true);
                        callaza_l_bFreez = true;
                        callaza_i_sKodCiselnika = "IODO";
                        // The union appends a row with the values '-','-','',''; UNION drops it if
                        // an identical row is already in the list. Only CALLAZA_BDO, CALLAZA_BREG,
                        // CALLAZA_BDP and CALLAZA_BDOPR add it.
                        callaza_i_sUnionCiselnika = " UNION SELECT '-','-','','' ";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true);
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_EDOA";
                        // CALLAZA_BDO is the only button with a second target item, so its result
                        // goes to CALLAZA_EDOA and CALLAZA_EDOB.
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem1 = "CALLAZA_EDOB";
                        break;
                    case "CALLAZA_BREG":
                        CALLAZA_p_SboForm.Freeze(true);
                        callaza_l_bFreez = true;
                        callaza_i_sKodCiselnika = "IORG";
                        callaza_i_sUnionCiselnika = " UNION SELECT '-','-','','' ";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true);
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_EREG";
                        break;
                    case "CALLAZA_BDP":
                        CALLAZA_p_SboForm.Freeze(true);
                        callaza_l_bFreez = true;
                        callaza_i_sKodCiselnika = "IODP";
                        callaza_i_sUnionCiselnika = " UNION SELECT '-','-','','' ";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true);
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_EDP";
                        break;
                    case "CALLAZA_BDOPR":
                        CALLAZA_p_SboForm.Freeze(true);
                        callaza_l_bFreez = true;
                        callaza_i_sKodCiselnika = "IODD";
                        callaza_i_sUnionCiselnika = " UNION SELECT '-','-','','' ";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true);
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_EDOPR";
                        break;
                    case "CALLAZA_BTD":
                        CALLAZA_p_SboForm.Freeze(true);
                        callaza_l_bFreez = true;
                        callaza_i_sKodCiselnika = "IOTD";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true);
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_ETD";
                        break;
                    case "CALLAZA_BSZ":
                        CALLAZA_p_SboForm.Freeze(true);
                        callaza_l_bFreez = true;
                        callaza_i_sKodCiselnika = "IOSZ";
                        // Filters the list on U_CALLAZA_KN equal to the code in CALLAZA_EKOD, with
                        // single quotes doubled for the SQL literal. For example, code O'1 gives
                        // N'O''1', and an empty code filters on N''.
                        callaza_i_sWhereCiselnika = " AND U_CALLAZA_KN=N'" + CALLAZA_p_Items["CALLAZA_EKOD"].CALLAZA_p_ValueConverted.Replace("'", "''") + "'";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true);
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;
                        CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_ESZ";
                        break;
                    // "12" opens the accumulation form for the current item.
                    case "12":
                        CALLAZA_m_ActiveFormFZKUM();
                        break;
                    case "CALLAZA_NOHLA":
                        // Opens the parent declaration of this item from its CALLAZA_EOHLA id.
                        string callaza_l_sOHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA").ToString();
                        string callaza_l_sFDHLCZ = CALLAZA_GlobalVars.callaza_glo_FDHLCZ;

                        // The global parent form UID is cleared while CALLAZA_m_OpenFDHL runs and
                        // restored right after. Any code that reads it during the open sees an
                        // empty value, and this form's link to its parent is kept afterwards.
                        if (CALLAZA_GlobalVars.callaza_glo_FDHLCZ != "")
                        {
                            CALLAZA_GlobalVars.callaza_glo_FDHLCZ = "";
                        }

                        CALLAZA_p_Bussiness.CALLAZA_m_OpenFDHL(callaza_l_sOHLA, this);

                        CALLAZA_GlobalVars.callaza_glo_FDHLCZ = callaza_l_sFDHLCZ;
                        break;
                    case "CALLAZA_NINVN":
                        // CALLAZA_EINVN holds the document reference filled by
                        // CALLAZA_m_LoadFormExist, and the marketing document is opened from it.
                        string callaza_l_sINVN = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EINVN").ToString();
                        CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_OpenAndSetMarketingDocuments(CALLAZA_p_SboForm, pVal.ItemUID, callaza_l_sINVN);
                        break;
                }

                // Every button whose UID contains "CALLAZA_BH" opens help for that item, in
                // addition to any case above.
                if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp("CALLAZA_FDPOLCZ", pVal.ItemUID);
                }
            }
            catch
            { }
            finally
            {
                // Unfreezes only when a code-list case froze the form. This also happens when an
                // exception was swallowed after the freeze.
                if (callaza_l_bFreez)
                    CALLAZA_p_SboForm.Freeze(false);
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// After the press completes, applies the mode saved in callaza_i_sPriznak. A save blocked
        /// by validation thus leaves the form in update or add mode with its data.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (callaza_i_sPriznak == "U")
                {
                    CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
                    callaza_i_sPriznak = "";
                }
                else if (callaza_i_sPriznak == "I")
                {
                    CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_ADD_MODE;
                    callaza_i_sPriznak = "";
                }
            }
            catch
            { }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref  pVal, out BubbleEvent);
        }

        /// <summary>
        /// Leaves the form's global registration and parent refresh to the steps below; errors here
        /// are swallowed so the close still reaches the base handler.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Both global form ids are cleared before the parent refresh. The refresh is not
                // forced, so the parent grid is rebuilt only under the mode condition in
                // CALLAZA_m_RefreshFDHL.
                CALLAZA_GlobalVars.callaza_glo_FDPOLCZ="";
                CALLAZA_GlobalVars.callaza_glo_FDPOL = "";
                CALLAZA_m_RefreshFDHL(false);
            }
            catch
            { }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region Vlastní Metody

        /// <summary>
        /// Loads an existing item from the one-shot key. It first finds the item's source document
        /// (table, prefix, DocEntry) and its number and shows them. Next it loads the record into
        /// the form's data supply. Last it sets labels, pane and declaration number from the parent
        /// type and the parent's type code. The key is cleared only at the end, so an exception
        /// leaves it set.
        /// </summary>
        private void CALLAZA_m_LoadFormExist()
        {
            string callaza_l_sTitle = "";
            string callaza_l_sSkrDokl = "";
            string callaza_l_sDocNum = "";
            string callaza_l_sTabDokl = "";
            string callaza_l_sDocEntry = "";
            string callaza_l_sSelect = "";
            
            try
            {
                string callaza_l_sDetailRiadka = CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka;

                // The key is put into each template by plain text replacement.
                callaza_l_sSelect = callaza_i_sSelectSkrDokl.Replace("callaza_parameter", callaza_l_sDetailRiadka);

                CALLAZA_DataSupply callaza_l_dsTSD = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_l_sSelect);

                // With no row, table, prefix and DocEntry stay empty and the document-number query
                // is skipped.
                if (callaza_l_dsTSD.CALLAZA_p_Rows.Count > 0)
                {
                    callaza_l_sTabDokl = callaza_l_dsTSD.CALLAZA_p_Rows[0].CALLAZA_p_Columns["TabDokl"].CALLAZA_p_Value;
                    callaza_l_sSkrDokl = callaza_l_dsTSD.CALLAZA_p_Rows[0].CALLAZA_p_Columns["SkrDokl"].CALLAZA_p_Value;
                    callaza_l_sDocEntry = callaza_l_dsTSD.CALLAZA_p_Rows[0].CALLAZA_p_Columns["DocEntry"].CALLAZA_p_Value;
                }

                if (callaza_l_sTabDokl.Length != 0)
                {
                    callaza_l_sSelect = callaza_i_sSelectDocNum.Replace("callaza_parameter(Table)", callaza_l_sTabDokl);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(DocEntry)", callaza_l_sDocEntry);
                    callaza_l_sDocNum = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect);
                }

                // The shown reference is prefix plus number; for example, prefix "FA" and number
                // 1234 give "FA1234". With both empty the result is "", which is neither "0" nor
                // null, so CALLAZA_EINVN and CALLAZA_EDE are set to empty.
                callaza_l_sSkrDokl = callaza_l_sSkrDokl + callaza_l_sDocNum;

                if (callaza_l_sSkrDokl != "0" && callaza_l_sSkrDokl != null)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EINVN", callaza_l_sSkrDokl);
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDE", callaza_l_sDocEntry);
                }

                callaza_l_sSelect = callaza_i_sSelectPOL.Replace("callaza_parameter", callaza_l_sDetailRiadka);
                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_l_sSelect);
                // MoveFirst puts the data supply on its first row, so the form items show that
                // record.
                CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                SAPbouiCOM.StaticText callaza_l_stXKPOV = (SAPbouiCOM.StaticText)CALLAZA_p_SboForm.Items.Item("CALLAZA_LKPOV").Specific;

                // With a CALLAZA_FDHLCZ parent the type comes from the global parent form's
                // CALLAZA_CTOK. "D" adds the _01 title suffix and uses pane 2; any other value
                // adds the _02 suffix, marks CALLAZA_LKPOV with an asterisk and uses pane 1.
                if (callaza_i_sParentFormUID.IndexOf("CALLAZA_FDHLCZ") != -1)
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_CTOK").ToString() == "D")
                    {
                        callaza_l_sTitle = CALLAZA_p_SboForm.Title;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadFormExist_01");
                        CALLAZA_p_SboForm.Title = callaza_l_sTitle.Trim() + " - " + callaza_i_sErrMsg;

                        // int.Parse throws if callaza_i_sRok is not numeric. Example: "2022" marks
                        // both CALLAZA_LKPOV and CALLAZA_LIDOP with an asterisk, "2021" marks
                        // neither.
                        if (int.Parse(callaza_i_sRok) > 2021)
                        {
                            callaza_l_stXKPOV.Caption = callaza_l_stXKPOV.Caption + "*";

                            callaza_l_stXKPOV = (SAPbouiCOM.StaticText)CALLAZA_p_SboForm.Items.Item("CALLAZA_LIDOP").Specific; ;
                            callaza_l_stXKPOV.Caption = callaza_l_stXKPOV.Caption + "*";
                        }

                        CALLAZA_p_SboForm.PaneLevel = 2;
                    }
                    else
                    {
                        callaza_l_sTitle = CALLAZA_p_SboForm.Title;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadFormExist_02");
                        CALLAZA_p_SboForm.Title = callaza_l_sTitle.Trim() + " - " + callaza_i_sErrMsg;
                        callaza_l_stXKPOV.Caption = callaza_l_stXKPOV.Caption + "*";

                        CALLAZA_p_SboForm.PaneLevel = 1;
                    }
                    // The declaration number shown in CALLAZA_EHLA comes from the global parent
                    // form's CALLAZA_ECISH.
                    string callaza_l_sCISHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_ECISH").ToString();
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA", callaza_l_sCISHLA);
                }
                else if (callaza_i_sParentFormUID.IndexOf("CALLAZA_FDOH") != -1)
                {
                    // With a CALLAZA_FDOH parent, type and declaration number come from the
                    // template at index 8, queried with this item's CALLAZA_EOHLA. Type "A" uses
                    // pane 1 with the CALLAZA_LKPOV mark. Any other type uses pane 2 and the same
                    // year rule as above. Rows[0] requires the query to return a row.
                    string callaza_l_sOHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA").ToString();

                    callaza_l_sSelect = callaza_i_sSelectTok.Replace("callaza_parameter", callaza_l_sOHLA);

                    DataTable callaza_l_dtbTok = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);

                    if (callaza_l_dtbTok.Rows[0]["U_CALLAZA_TOK"].ToString() == "A")
                    {
                        callaza_l_stXKPOV.Caption = callaza_l_stXKPOV.Caption + "*";
                        CALLAZA_p_SboForm.PaneLevel = 1;
                    }
                    else
                    {
                        if (int.Parse(callaza_i_sRok) > 2021)
                        {
                            callaza_l_stXKPOV.Caption = callaza_l_stXKPOV.Caption + "*";

                            callaza_l_stXKPOV = (SAPbouiCOM.StaticText)CALLAZA_p_SboForm.Items.Item("CALLAZA_LIDOP").Specific; ;
                            callaza_l_stXKPOV.Caption = callaza_l_stXKPOV.Caption + "*";
                        }

                        CALLAZA_p_SboForm.PaneLevel = 2;
                    }
                    string callaza_l_sCISHLA = callaza_l_dtbTok.Rows[0]["U_CALLAZA_OHLA"].ToString();
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA", callaza_l_sCISHLA);
                }


                CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka = "";
            }
            catch (Exception callaza_l_excException)
            {
                throw callaza_l_excException;
            }
        }

        /// <summary>
        /// Prepares a new item. It sets labels and pane from the global type code, then the current
        /// date, local currency, next row number, declaration number and id, and the declaration's
        /// currency in CALLAZA_ECURS. When a line is selected in the parent's grid, it also copies
        /// fields from that line.
        /// </summary>
        private void CALLAZA_m_LoadFormNew()
        {
            try
            {
                SAPbouiCOM.StaticText callaza_l_stXKPOV = (SAPbouiCOM.StaticText)CALLAZA_p_SboForm.Items.Item("CALLAZA_LKPOV").Specific;

                // Uses the global callaza_glo_sGlobalTok rather than the parent form. "D" gives
                // pane 2 with the year rule; anything else gives pane 1 with only the
                // CALLAZA_LKPOV mark.
                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D")
                {
                    if (int.Parse(callaza_i_sRok) > 2021)
                    {
                        callaza_l_stXKPOV.Caption = callaza_l_stXKPOV.Caption + "*";

                        callaza_l_stXKPOV = (SAPbouiCOM.StaticText)CALLAZA_p_SboForm.Items.Item("CALLAZA_LIDOP").Specific; ;
                        callaza_l_stXKPOV.Caption = callaza_l_stXKPOV.Caption + "*";
                    }
                    CALLAZA_p_SboForm.PaneLevel = 2;
                }
                else
                {
                    callaza_l_stXKPOV.Caption = callaza_l_stXKPOV.Caption + "*";

                    CALLAZA_p_SboForm.PaneLevel = 1;
                }

                // Setting the date here makes CALLAZA_EDATF non-empty when the load event builds
                // the validity condition.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDATF", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP());

                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CCURR", CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                string callaza_l_sSelect = callaza_i_sSelectPocetRiadkov.Replace("callaza_parameter", callaza_FDPOL_sIDHLA);

                int callaza_l_iPocetRiadkov = CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect));

                // The new item's row number is the current item count plus one. For example, 4
                // existing items gives row number 5. An empty or non-numeric count becomes
                // whatever CALLAZA_m_ParseInt returns, plus one.
                callaza_l_iPocetRiadkov++;

                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECISR", callaza_l_iPocetRiadkov.ToString());

                // CALLAZA_EHLA comes from the global callaza_FDHLO_sCISHLA, not from the parent
                // form.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA", CALLAZA_GlobalVars.callaza_FDHLO_sCISHLA);
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA", callaza_FDPOL_sIDHLA);


                // CALLAZA_ECURS gets the currency returned for the parent declaration, while
                // CALLAZA_CCURR above gets the add-on's local currency.
                string callaza_l_sLocalCurrency = CALLAZA_p_Bussiness.CALLAZA_m_GetDocLocalCurrency(callaza_FDPOL_sIDHLA);
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECURS", callaza_l_sLocalCurrency);


                // Copies values only when the global parent form's CALLAZA_GHLCZ grid has a
                // selected line. The line's key is taken from the global callaza_FDHLCZ_sEHLA1.
                if (CALLAZA_p_Bussiness.m_IsSelectedGridLine(CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_GHLCZ"))
                {
                    CALLAZA_m_PrenesUdaje();
                }
            }
            catch (Exception callaza_l_excException)
            {
                throw callaza_l_excException;
            }
        }

        /// <summary>
        /// Copies five values by column position from the first row of the template at index 10.
        /// Columns 0, 2, 5, 6 and 7 go to CALLAZA_CCLST, CALLAZA_CKPOV, CALLAZA_EDOA, CALLAZA_EDOB
        /// and CALLAZA_EIDOP; columns 1, 3 and 4 are not read here. Reordering the query's columns
        /// changes which field receives which value.
        /// </summary>
        private void CALLAZA_m_PrenesUdaje()
        {
            try
            {
                string callaza_l_sSelect = callaza_i_sSelectInfoPol.Replace("callaza_parameter", CALLAZA_GlobalVars.callaza_FDHLCZ_sEHLA1);

                DataTable callaza_l_dtbHlc = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);

                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CCLST", callaza_l_dtbHlc.Rows[0].ItemArray.GetValue(0).ToString());
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CKPOV", callaza_l_dtbHlc.Rows[0].ItemArray.GetValue(2).ToString());
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDOA", callaza_l_dtbHlc.Rows[0].ItemArray.GetValue(5).ToString());
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDOB", callaza_l_dtbHlc.Rows[0].ItemArray.GetValue(6).ToString());
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EIDOP", callaza_l_dtbHlc.Rows[0].ItemArray.GetValue(7).ToString());
            }
            catch (Exception callaza_l_excException)
            {
                throw callaza_l_excException;
            }
        }

        /// <summary>
        /// Records this form as the source form and opens CALLAZA_FZKUM with this form as parent.
        /// </summary>
        private void CALLAZA_m_ActiveFormFZKUM()
        {
            try
            {
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = CALLAZA_p_SboForm.UniqueID;
                // The item key is stored where the accumulation form can read it through
                // CALLAZA_p_IdPOLCZ.
                callaza_i_sIdPOLCZ = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString();

                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZKUM", this, true);
            }
            catch (Exception callaza_l_excException)
            {
                throw callaza_l_excException;
            }
        }

        /// <summary>
        /// Builds a list of items to keep enabled, disables all items, then enables the list. The
        /// order matters, because the second call overrides the first. Which items join the list
        /// depends on the parent type, the parent's CALLAZA_CSTAV and CALLAZA_CFC, and this item's
        /// CALLAZA_HKUM and CALLAZA_EDEL. Toolbar icons are switched off in every case.
        /// </summary>
        private void CALLAZA_m_DisableItems()
        {
            try
            {
                ArrayList callaza_l_alUids = new ArrayList();
                // Item "2", every item whose UID contains "CALLAZA_N", and every help button
                // ("CALLAZA_BH") stay enabled in every state.
                callaza_l_alUids.Add("2");

                // Two passes over the form's items add every UID containing "CALLAZA_N" and then
                // every UID containing "CALLAZA_BH".
                foreach (SAPbouiCOM.Item callaza_l_itmItem in CALLAZA_p_SboForm.Items)
                {
                    if (callaza_l_itmItem.UniqueID.IndexOf("CALLAZA_N") > -1)
                    {
                        callaza_l_alUids.Add(callaza_l_itmItem.UniqueID);
                    }
                }

                foreach (SAPbouiCOM.Item callaza_l_itmItem in CALLAZA_p_SboForm.Items)
                {
                    if (callaza_l_itmItem.UniqueID.IndexOf("CALLAZA_BH") != -1)
                    {
                        callaza_l_alUids.Add(callaza_l_itmItem.UniqueID);
                    }
                }

                if (callaza_i_sParentFormUID.IndexOf("CALLAZA_FDHLCZ") != -1)
                {
                    string callaza_l_sCSTAV = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_CSTAV").ToString();

                    // With status "O" everything outside the base list is disabled, including "1",
                    // so nothing can be saved. "12" becomes visible and enabled only when
                    // CALLAZA_HKUM reads "TRUE" in any letter case.
                    if (callaza_l_sCSTAV == "O")
                    {
                        CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(CALLAZA_p_Items), false);

                        if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HKUM").ToString().ToUpper() == "TRUE")
                        {
                            CALLAZA_p_Items["12"].CALLAZA_p_SboItem.Visible = true;
                            callaza_l_alUids.Add("12");
                        }

                        CALLAZA_m_SwitchItemsEnable(callaza_l_alUids, true);
                    }
                    else
                    {
                        // Any other status keeps "1" enabled. What else stays enabled depends on
                        // the global parent form's CALLAZA_CFC; codes other than "M", "D", "O" and
                        // "N" add nothing beyond "1".
                        callaza_l_alUids.Add("1");

                        string callaza_l_sCFstav = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_CFC").ToString();

                        switch (callaza_l_sCFstav)
                        {
                            case "M":
                            case "D":
                                callaza_l_alUids.Add("6");

                                // When CALLAZA_EDEL is "Y" the break leaves only "6" added besides
                                // "1", so the item can be deleted but not edited.
                                if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDEL").ToString() == "Y")
                                {
                                    break;
                                }

                                // Otherwise "M" and "D" enable the full set: buttons, code-list
                                // buttons, code fields and value fields.
                                callaza_l_alUids.Add("5");
                                callaza_l_alUids.Add("CALLAZA_BCS");
                                callaza_l_alUids.Add("CALLAZA_EKOD");
                                callaza_l_alUids.Add("CALLAZA_CCLST");
                                callaza_l_alUids.Add("CALLAZA_CKPOV");
                                callaza_l_alUids.Add("CALLAZA_EIDOP");
                                callaza_l_alUids.Add("CALLAZA_BMJ");
                                callaza_l_alUids.Add("CALLAZA_BDO");
                                callaza_l_alUids.Add("CALLAZA_BREG");
                                callaza_l_alUids.Add("CALLAZA_BDP");
                                callaza_l_alUids.Add("CALLAZA_BDOPR");
                                callaza_l_alUids.Add("CALLAZA_BTD");
                                callaza_l_alUids.Add("CALLAZA_BSZ");
                                callaza_l_alUids.Add("CALLAZA_TDSC");
                                callaza_l_alUids.Add("CALLAZA_ESUMF");
                                callaza_l_alUids.Add("CALLAZA_CCURR");
                                callaza_l_alUids.Add("CALLAZA_EDATF");
                                callaza_l_alUids.Add("CALLAZA_EHMOT");
                                callaza_l_alUids.Add("CALLAZA_EMNOZ");
                                break;

                            // With "O" and "N", codes and code-list buttons are always enabled.
                            // When CALLAZA_HKUM is "TRUE", "12" is shown and the fields
                            // CALLAZA_TDSC through CALLAZA_EMNOZ stay disabled; otherwise those
                            // fields are enabled.
                            case "O":
                            case "N":
                                callaza_l_alUids.Add("5");
                                callaza_l_alUids.Add("CALLAZA_BCS");
                                callaza_l_alUids.Add("CALLAZA_EKOD");
                                callaza_l_alUids.Add("CALLAZA_CCLST");
                                callaza_l_alUids.Add("CALLAZA_CKPOV");
                                callaza_l_alUids.Add("CALLAZA_EIDOP");
                                callaza_l_alUids.Add("CALLAZA_BMJ");
                                callaza_l_alUids.Add("CALLAZA_BDO");
                                callaza_l_alUids.Add("CALLAZA_BREG");
                                callaza_l_alUids.Add("CALLAZA_BDP");
                                callaza_l_alUids.Add("CALLAZA_BDOPR");
                                callaza_l_alUids.Add("CALLAZA_BTD");
                                callaza_l_alUids.Add("CALLAZA_BSZ");

                                // Sets _bKUM, which later chooses the delete procedure. The test
                                // runs on the parent form found by its UID.
                                if (CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(CALLAZA_p_SboApplication.Forms.Item(callaza_i_sParentFormUID)) > 0)
                                {
                                    _bKUM = true;
                                }

                                callaza_l_alUids.Add("6");

                                if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HKUM").ToString().ToUpper() == "TRUE")
                                {
                                    CALLAZA_p_Items["12"].CALLAZA_p_SboItem.Visible = true;
                                    callaza_l_alUids.Add("12");
                                }
                                else
                                {
                                    callaza_l_alUids.Add("CALLAZA_TDSC");
                                    callaza_l_alUids.Add("CALLAZA_ESUMF");
                                    callaza_l_alUids.Add("CALLAZA_CCURR");
                                    callaza_l_alUids.Add("CALLAZA_EDATF");
                                    callaza_l_alUids.Add("CALLAZA_EHMOT");
                                    callaza_l_alUids.Add("CALLAZA_EMNOZ");
                                }
                                break;
                        }

                        CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(CALLAZA_p_Items), false);
                        CALLAZA_m_SwitchItemsEnable(callaza_l_alUids, true);
                    }
                }
                else if (callaza_i_sParentFormUID.IndexOf("CALLAZA_FDOH") != -1)
                {
                    // A CALLAZA_FDOH parent leaves only the base list enabled: "2", the CALLAZA_N
                    // items and the help buttons.
                    CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(CALLAZA_p_Items), false);
                    CALLAZA_m_SwitchItemsEnable(callaza_l_alUids, true);
                }

                // All six toolbar switches are passed as false, whatever the parent or status.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
            }
            catch (Exception callaza_l_excException)
            {
                throw callaza_l_excException;
            }
        }


        /// <summary>
        /// Inserts in two steps. CALLAZA_m_RecordEstablish creates the row and returns its id by
        /// ref, and the id goes into the primary-key item. CALLAZA_m_RecordUpdate then writes all
        /// items, not only the changed ones, to that row. On success the form goes to OK mode and
        /// the parent is refreshed with force, and the press handler then closes the form. On
        /// either error only the message is shown and the mode stays add.
        /// </summary>
        private void CALLAZA_m_InsertPOL()
        {
            try
            {
                string callaza_l_sIdPolz = "";
                CALLAZA_RecordResult callaza_l_resRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, ref callaza_l_sIdPolz, null, null);
                if (callaza_l_resRes.CALLAZA_p_IsError)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_resRes.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
                else
                {
                    CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = callaza_l_sIdPolz;
                    // The additive values are cleared before each update, and none are added for
                    // this table.
                    CALLAZA_p_AdditiveValues.Clear();
                    callaza_l_resRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, CALLAZA_p_Items, CALLAZA_p_AdditiveValues);
                    if (callaza_l_resRes.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_resRes.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                    else
                    {
                        CALLAZA_m_ModeOk();
                        CALLAZA_m_RefreshFDHL(true);
                    }
                }
            }
            catch (Exception callaza_l_excException)
            {
                throw callaza_l_excException;
            }
        }

        /// <summary>
        /// The key comes from CALLAZA_EHLA1@. Only the items flagged as changed are written, and
        /// success refreshes the parent with force.
        /// </summary>
        private void CALLAZA_m_UpdatePOL()
        {
            try
            {
                CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString();

                CALLAZA_p_AdditiveValues.Clear();

                // Only the items marked as changed are written. CALLAZA_p_ValueChanged is set from
                // the validate and combo-select events.
                CALLAZA_RecordResult callaza_l_resRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, CALLAZA_p_Items.CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);

                // The data supply is reloaded before the result is checked, so form values come
                // back from the table even when the update reported an error.
                CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();

                if (callaza_l_resRes.CALLAZA_p_IsError)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_resRes.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
                else
                {
                    CALLAZA_m_ModeOk();
                    CALLAZA_m_RefreshFDHL(true);
                }
            }
            catch (Exception callaza_l_excException)
            {
                throw callaza_l_excException;
            }
        }

        /// <summary>
        /// Counts the declaration's items, and with zero nothing happens. After one confirmation, a
        /// count of 1 asks a second time and then deletes both the item and the declaration; larger
        /// counts delete only the item. Example: 1 leads to the second question, 3 calls
        /// CALLAZA_m_VymazLenPolozku(3).
        /// </summary>
        private void CALLAZA_m_DeletePOL()
        {
            try
            {
                string callaza_l_sSelect = callaza_i_sSelectPocetPoloziek.Replace("callaza_parameter", callaza_FDPOL_sIDHLA);

                int callaza_l_iPOCP = CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect));

                if (callaza_l_iPOCP != 0)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeletePOL_01");

                    if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                    {
                        if (callaza_l_iPOCP == 1)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeletePOL_02");

                            if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                            {
                                CALLAZA_m_VymazPolozkuAjHlasenie();
                            }
                        }
                        //ak je viac pol. tak len sp výmazu pol.
                        else if (callaza_l_iPOCP > 1)
                        {
                            CALLAZA_m_VymazLenPolozku(callaza_l_iPOCP);
                        }
                    }
                }
            }
            catch (Exception callaza_l_excException)
            {
                throw callaza_l_excException;
            }
        }

        /// <summary>
        /// Runs two stored procedures. First the item procedure runs with the item id and "N"; only
        /// if it succeeds does the declaration procedure run with the declaration id. Names are
        /// built as "sp_" + namespace prefix + add-on code + suffix, and the suffix comes from the
        /// parent's CALLAZA_CFC and _bKUM.
        /// </summary>
        private void CALLAZA_m_VymazPolozkuAjHlasenie()
        {
            try
            {
                string callaza_l_sCFstav = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_CFC").ToString();

                string callaza_l_sCFs = "";
                string callaza_l_sSPOprVym = "";
                string callaza_l_sSPVym = "";

                // "M" and "D" choose the Opr procedures and the code "D". Other codes choose the
                // plain declaration procedure, the Kum or plain item procedure by _bKUM, and the
                // code "N".
                if (callaza_l_sCFstav == "M" || callaza_l_sCFstav == "D")
                {
                    callaza_l_sSPOprVym = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprHlasenia";
                    callaza_l_sSPVym = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprPolozky";
                    callaza_l_sCFs = "D";
                }
                else
                {
                    callaza_l_sSPOprVym = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieHlasenia";

                    if (_bKUM)
                    {
                        callaza_l_sSPVym = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieKumPolozky";
                    }
                    else
                    {
                        callaza_l_sSPVym = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazaniePolozky";
                    }

                    callaza_l_sCFs = "N";
                }

                CALLAZA.Base.StoredProcs.CALLAZA_StoredProc callaza_l_dllStoredProcVym = new CALLAZA.Base.StoredProcs.CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                ArrayList callaza_l_dllArrayParamVym = new ArrayList();

                // The second parameter is fixed to "N" when the whole declaration is being
                // deleted. When only the item is deleted it depends on the function code, as set
                // in CALLAZA_m_VymazLenPolozku.
                callaza_l_dllArrayParamVym.Add(CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString()));
                callaza_l_dllArrayParamVym.Add("N");

                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP resultSPMSG = callaza_l_dllStoredProcVym.CALLAZA_m_RunSP(callaza_l_sSPVym, callaza_l_dllArrayParamVym);

                // On an item-procedure error, the message is built from the procedure's error code
                // and text. The declaration procedure is not run, and the form stays open.
                if (resultSPMSG.CALLAZA_p_IsError)
                {
                    callaza_i_sErrMsg = CALLAZA_p_Bussiness.m_GetSPErrorMsg(resultSPMSG.CALLAZA_p_ErrorCode, resultSPMSG.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    resultSPMSG = null;

                    callaza_l_dllArrayParamVym.Clear();
                    // The declaration id string is parsed to an int for the procedure parameter.
                    callaza_l_dllArrayParamVym.Add(CALLAZA_m_ParseInt(callaza_FDPOL_sIDHLA));

                    resultSPMSG = callaza_l_dllStoredProcVym.CALLAZA_m_RunSP(callaza_l_sSPOprVym, callaza_l_dllArrayParamVym);

                    // When the declaration procedure reports an error, the global parent form gets
                    // CALLAZA_EPOCP "0" and CALLAZA_CFC set to the code chosen above. After a
                    // message this form closes, then a second message shows the procedure's error
                    // text.
                    if (resultSPMSG.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_EPOCP", "0");
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_CFC", callaza_l_sCFs);

                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VymazPolozkuAjHlasenie_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                        CALLAZA_p_SboForm.Close();

                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VymazPolozkuAjHlasenie_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + resultSPMSG.CALLAZA_p_ErrorMsg, 1, "", "", "");
                    }
                    else
                    {
                        // On success the message is shown, then this form and the global parent
                        // form are closed, in that order.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VymazPolozkuAjHlasenie_03");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                        CALLAZA_p_SboForm.Close();
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDHLCZ).Close();
                    }
                }
            }
            catch (Exception callaza_l_excException)
            {
                throw callaza_l_excException;
            }
        }        

        /// <summary>
        /// Deletes only this item through one procedure, passing the item id and "N" for codes "M"
        /// and "D" or "Y" otherwise. On success the passed count drops by one and is written to the
        /// parent's CALLAZA_EPOCP, and CALLAZA_CFC is written only when the count reaches 0.
        /// Example: 3 items writes "2" and leaves CALLAZA_CFC as it is. The form closes after the
        /// message, and on error it stays open.
        /// </summary>
        private void CALLAZA_m_VymazLenPolozku(int callaza_a_iPOCP)
        {
            try
            {
                string callaza_l_sCFstav = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_CFC").ToString();

                string callaza_l_sCFs = "";
                string callaza_l_sSPVym = "";
                string callaza_l_sChkEl = "";

                if (callaza_l_sCFstav == "M" || callaza_l_sCFstav == "D")
                {
                    callaza_l_sSPVym = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprPolozky";
                    callaza_l_sChkEl = "N";
                    callaza_l_sCFs="D";
                }
                else
                {
                    if (_bKUM)
                    {
                        callaza_l_sSPVym = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieKumPolozky";
                    }
                    else
                    {
                        callaza_l_sSPVym = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazaniePolozky";
                    }

                    callaza_l_sChkEl = "Y";
                    callaza_l_sCFs="N";
                }

                CALLAZA.Base.StoredProcs.CALLAZA_StoredProc callaza_l_dllStoredProcVym = new CALLAZA.Base.StoredProcs.CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                ArrayList callaza_l_dllArrayParamVym = new ArrayList();

                callaza_l_dllArrayParamVym.Add(CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString()));
                callaza_l_dllArrayParamVym.Add(callaza_l_sChkEl);

                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP resultSPMSG = callaza_l_dllStoredProcVym.CALLAZA_m_RunSP(callaza_l_sSPVym, callaza_l_dllArrayParamVym);

                if (resultSPMSG.CALLAZA_p_IsError)
                {
                    callaza_i_sErrMsg = CALLAZA_p_Bussiness.m_GetSPErrorMsg(resultSPMSG.CALLAZA_p_ErrorCode, resultSPMSG.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    callaza_a_iPOCP--;

                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_EPOCP", callaza_a_iPOCP.ToString());

                    if (callaza_a_iPOCP == 0)
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_CFC", callaza_l_sCFs);
                    }

                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VymazLenPolozku_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                    CALLAZA_p_SboForm.Close();
                }
            }
            catch (Exception callaza_l_excException)
            {
                throw callaza_l_excException;
            }
        }

        /// <summary>
        /// Rebuilds the parent declaration's grid and writes the item count and function code back.
        /// This needs a non-empty global parent form UID and an enabled "1" button on that form. It
        /// also needs force, or this form in OK mode while the parent is in update mode. Save paths
        /// pass force; the close handler does not.
        /// </summary>
        private void CALLAZA_m_RefreshFDHL(bool callaza_a_bForce)
        {
            try
            {
                if (CALLAZA_GlobalVars.callaza_glo_FDHLCZ != "")
                {
                    SAPbouiCOM.Form callaza_l_objFormFDHL = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDHLCZ);

                    if (callaza_l_objFormFDHL.Items.Item("1").Enabled)
                    {
                        if (callaza_a_bForce ||
                            (CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_OK_MODE && callaza_l_objFormFDHL.Mode == SAPbouiCOM.BoFormMode.fm_UPDATE_MODE))
                        {
                            CALLAZA_p_Bussiness.m_RefreshGrid(callaza_l_objFormFDHL,
                                                          callaza_FDPOL_sIDHLA,
                                                          "CALLAZA_GHLCZ",
                                                          1,
                                                          callaza_i_clsFDHLCZ.p_DataTable,
                                                          callaza_i_clsFDHLCZ.p_GridParam,
                                                          ref _alPlatneICDPH,
                                                          ref _alNEPlatneICDPH,
                                                          ref _alNEOvereneICDPH);

                            // Count and code are read again from the database after the grid
                            // refresh.
                            int callaza_l_iPOCP = CALLAZA_p_Bussiness.CALLAZA_m_GetPocetPoloziek(callaza_FDPOL_sIDHLA);
                            string callaza_l_sFC = CALLAZA_p_Bussiness.CALLAZA_m_GetFunkcnyKod(callaza_FDPOL_sIDHLA);

                            // "N" with items becomes "O". For example, 2 items with "N" writes
                            // "O", 0 items with "N" keeps "N", and any other code is written
                            // unchanged.
                            if (callaza_l_iPOCP > 0 && callaza_l_sFC == "N")
                            {
                                callaza_l_sFC = "O";
                            }

                            CALLAZA_m_RefreshFDHL_Form(callaza_l_objFormFDHL, callaza_l_iPOCP.ToString(), callaza_l_sFC);

                            // The accumulation test runs again on the parent form; its return
                            // value is ignored here.
                            CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(callaza_l_objFormFDHL);
                        }
                    }
                }
            }
            catch (Exception callaza_l_excException)
            {
                throw callaza_l_excException;
            }
        }

        /// <summary>
        /// Writes the given count and code, plus date, time and seconds stamps, to the parent's
        /// table CALLAZA_IOHLA through the parent form's own data process. Items are passed as
        /// null, so only these additive values are written, under the parent primary key set first
        /// to callaza_FDPOL_sIDHLA.
        /// </summary>
        private void CALLAZA_m_RefreshFDHL_Form(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sPOCP, string callaza_a_sFC)
        {
            try
            {
                callaza_i_clsFDHLCZ.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = callaza_FDPOL_sIDHLA;

                callaza_i_clsFDHLCZ.CALLAZA_p_AdditiveValues.Clear();
                callaza_i_clsFDHLCZ.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_POCP", callaza_i_sUserTableNameParent, "U_CALLAZA_POCP", callaza_a_sPOCP);
                callaza_i_clsFDHLCZ.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_FC", callaza_i_sUserTableNameParent, "U_CALLAZA_FC", callaza_a_sFC);

                callaza_i_clsFDHLCZ.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_DAU", callaza_i_sUserTableNameParent, "U_CALLAZA_DAU", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL("-"));
                callaza_i_clsFDHLCZ.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_TIU", callaza_i_sUserTableNameParent, "U_CALLAZA_TIU", CALLAZA_p_Bussiness.CALLAZA_m_GetTime(true));
                callaza_i_clsFDHLCZ.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_SCU", callaza_i_sUserTableNameParent, "U_CALLAZA_SCU", CALLAZA_p_Bussiness.CALLAZA_m_GetSeconds());

                CALLAZA_RecordResult callaza_l_resRes = callaza_i_clsFDHLCZ.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameParent, callaza_i_clsFDHLCZ.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, null, callaza_i_clsFDHLCZ.CALLAZA_p_AdditiveValues);

                if (callaza_l_resRes.CALLAZA_p_IsError)
                {
                    // On error the parent is put into update mode and the message shown. Its data
                    // supply is not reloaded.
                    callaza_a_sboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_resRes.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
                else
                {
                    callaza_i_clsFDHLCZ.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                    callaza_i_clsFDHLCZ.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                    // After a successful update the parent is reloaded and returned to OK mode.
                    // The refresh condition in CALLAZA_m_RefreshFDHL relies on this.
                    callaza_a_sboForm.Mode = SAPbouiCOM.BoFormMode.fm_OK_MODE;
                }
            }
            catch (Exception callaza_l_excException)
            {
                throw callaza_l_excException;
            }
        }

        /// <summary>
        /// Returns true only when all four checks pass. &amp;&amp; stops at the first failure; for
        /// example, if CALLAZA_m_TestPOLCZ2 fails, TestPOLCZ3 and TestCurrencyCZ are not called.
        /// CALLAZA_ETD is read once and passed to the first three.
        /// </summary>
        private bool CALLAZA_m_Test()
        {
            bool callaza_l_bExit = false;

            try
            {
		        string callaza_l_sTD =  CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm,"CALLAZA_ETD").ToString();	
		
                if(CALLAZA_p_Bussiness.CALLAZA_m_TestPOLCZ1(CALLAZA_p_SboForm,callaza_l_sTD,callaza_i_sRok)
                   && CALLAZA_p_Bussiness.CALLAZA_m_TestPOLCZ2(CALLAZA_p_SboForm,callaza_i_sPlatnostCiselnika,callaza_l_sTD,callaza_i_sRok,callaza_i_sMes) 
		           && CALLAZA_p_Bussiness.CALLAZA_m_TestPOLCZ3(CALLAZA_p_SboForm,callaza_i_sPlatnostCiselnika,callaza_l_sTD,callaza_i_sRok)
				   && CALLAZA_p_Bussiness.CALLAZA_m_TestCurrencyCZ(this,CALLAZA_p_SboForm,CALLAZA_m_ParseInt(callaza_i_sSumDec),callaza_i_sRok, callaza_i_sMes)
                    )
                {
                    callaza_l_bExit = true;
                }
            }
            catch (Exception callaza_l_excException)
            {
                throw callaza_l_excException;
            }

            return callaza_l_bExit;
        }

        #region Funkcie z detailu ciselnikov

        /// <summary>
        /// Public entry for a child form. It reloads the data supply, pushes the values to the
        /// items, redraws, then refreshes the parent grid with force.
        /// </summary>
        public void CALLAZA_m_RefreshFromChildForm()
        {
            CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
            CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshCurrentItemsValues();
            CALLAZA_p_SboForm.Update();

            CALLAZA_m_RefreshFDHL(true);
        }

        #endregion


        #endregion
    }
}
