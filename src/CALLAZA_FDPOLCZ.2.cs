/*
 * Edits one row of the user table CALLAZA_IHLA1 under a header record of CALLAZA_IOHLA, with the
 * header shown in a parent form of type CALLAZA_FDHLCZ or CALLAZA_FDOH. The constructor loads the
 * SQL texts from XML. The load event reads the header key, year and month from the parent, then
 * fills the form from an existing row (when the global detail key is set) or as a new row, and
 * enables items according to the parent's state. The item-press handler dispatches saves, deletes
 * and lookup forms, and every save first passes the four business tests in CALLAZA_m_Test. After
 * saving or deleting, the row count and code are written back to the header and the parent grid is
 * refreshed. State is shared with other forms through CALLAZA_GlobalVars, and a flag passes from
 * the before-action to the after-action item-press handler.
 */
using CALLAZA.Base;
using System;
using System.Collections;
using System.Data;
using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FDPOLCZ : CALLAZA.Base.Form.CALLAZA_Form
    {
        // Metoda Constructor - nazov triedy rovnaky aj s nazvom suboru .cs
        public CALLAZA_FDPOLCZ(CALLAZA.INTRASTAT.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            //properties
            callaza_i_sUserTableName = "CALLAZA_IHLA1";
            // This name is the key under which CALLAZA_Lang looks up this form's message texts in
            // the load, item-press and delete methods.
            callaza_i_sFormName = "CALLAZA_FDPOLCZ";
            callaza_i_sErrMsg = string.Empty;
            // Holds layout offsets captured on the first resize event and reused on every later
            // one. It starts empty, so the first resize only records values.
            callaza_i_htResize = new Hashtable();
            // Parent header table, used only when the row count and code are written back to the
            // header in CALLAZA_m_RefreshFDHL_Form.
            callaza_i_sUserTableNameParent = "CALLAZA_IOHLA";
            // Header record key, filled in the load event from the parent form. It is the
            // parameter for the row-count queries, the header stored procedure, the grid refresh
            // and the header write-back.
            callaza_FDPOL_sIDHLA = "";
            // Mode flag passed between the two item-press handlers: "U" or "I" is set when
            // validation fails before the action, and it is consumed and reset to empty after the
            // action.
            callaza_i_sPriznak = "";
            callaza_i_sParentFormUID = "";
            // Validity condition built from the CALLAZA_EDATF date. It is rebuilt whenever that
            // date validates and is passed to the second and third business tests.
            callaza_i_sPlatnostCiselnika = "";
            // The row key and the three code-list fragments below are read by child forms through
            // the public properties. The WHERE and UNION fragments are cleared on every item
            // press.
            callaza_i_sIdPOLCZ = "";
            callaza_i_sKodCiselnika = "";
            callaza_i_sWhereCiselnika = "";
            callaza_i_sUnionCiselnika = "";
            // Year and month of the header as strings. The load methods parse the year with
            // int.Parse, so an empty or non-numeric year throws there.
            callaza_i_sRok = "";
            callaza_i_sMes = "";
            // Placeholder lists. When the parent is CALLAZA_FDHLCZ, the load event replaces them
            // with the parent's lists, and they are passed by ref to the grid refresh.
            _alPlatneICDPH = new ArrayList();
            _alNEPlatneICDPH = new ArrayList();
            _alNEOvereneICDPH = new ArrayList();
            // Decimal places for totals as text, read from admin info "TotalsAccuracy" in the load
            // event and parsed with CALLAZA_m_ParseInt at every currency call.
            callaza_i_sSumDec = "";

            // Every select starts empty and is filled at the end of the constructor, after the
            // parent reference has been resolved.
            callaza_i_sSelectPOL = "";
            callaza_i_sSelectMtx = "";
            callaza_i_sSelectVV_SZ = "";
            callaza_i_sSelectInfoPreOH = "";
            callaza_i_sSelectVV_KPOV = "";
            callaza_i_sSelectSkrDokl = "";
            callaza_i_sSelectDocNum = "";
            callaza_i_sSelectTok = "";
            callaza_i_sSelectPocetRiadkov = "";
            callaza_i_sSelectInfoPol = "";
            callaza_i_sSelectPocetPoloziek = "";
            //references
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            //pointers
            if ((CALLAZA_p_ParentObject) != null)
            {
                // The parent is recognised by its exact runtime type name, and only the two types
                // below are handled. Any other parent sets neither typed reference here, so the
                // load event then reads no header key, year or month.
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLCZ":
                        callaza_i_clsFDHLCZ = (CALLAZA.INTRASTAT.CALLAZA_FDHLCZ)CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDOH":
                        callaza_i_clsFDOH = (CALLAZA.INTRASTAT.CALLAZA_FDOH)CALLAZA_p_ParentObject;
                        break;
                }
            }
            // SQL select pre formularove itemy
            callaza_i_sSelectPOL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            // SQL select pre DataTable
            callaza_i_sSelectMtx = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + @"CALLAZA_Bussiness" + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 9);
            // Each select is a numbered entry of this form's SQL source file. Its text holds
            // placeholders starting with callaza_parameter, which the methods below replace with a
            // key before running it.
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
        #region ----- Properties -----
        /// <summary>
        /// Hides the base property so callers get the add-on already typed as the INTRASTAT add-on
        /// given to the constructor.
        /// </summary>
        public new CALLAZA.INTRASTAT.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }
        /// <summary>
        /// Typed business object, always reached through the add-on rather than stored on this
        /// form.
        /// </summary>
        public new CALLAZA.INTRASTAT.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }
        /// <summary>
        /// Row key captured in CALLAZA_m_ActiveFormFZKUM just before CALLAZA_FZKUM is created, so
        /// that form can read it while it loads.
        /// </summary>
        public string CALLAZA_p_IdPOLCZ
        {
            get
            {
                return callaza_i_sIdPOLCZ;
            }
        }
        /// <summary>
        /// Code-list code set by each lookup button in the item-press handler just before
        /// CALLAZA_FZCIS is created.
        /// </summary>
        public string CALLAZA_p_KodCiselnika
        {
            get
            {
                return callaza_i_sKodCiselnika;
            }
        }
        /// <summary>
        /// Extra WHERE fragment for the lookup form. Only the CALLAZA_BSZ button sets it; every
        /// other press leaves it empty.
        /// </summary>
        public string CALLAZA_p_WhereCiselnika
        {
            get
            {
                return callaza_i_sWhereCiselnika;
            }
        }
        /// <summary>
        /// Extra UNION fragment for the lookup form, set by the CALLAZA_BDO, CALLAZA_BREG,
        /// CALLAZA_BDP and CALLAZA_BDOPR buttons.
        /// </summary>
        public string CALLAZA_p_UnionCiselnika
        {
            get
            {
                return callaza_i_sUnionCiselnika;
            }
        }
        #endregion
        #region === Metody ===
        /// <summary>
        /// Load sequence: register the form globally, reset the picker parameters, read the
        /// parent's header data, fill the combo, load an existing or new row, build the date
        /// condition, enable items, then set the mode. The order matters because enabling reads
        /// values that only exist after the row is loaded.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            try
            {
                // Registers this form's UID globally. The focus handler relies on it being
                // non-empty, and the close handler clears it.
                CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDPOLCZ = CALLAZA_p_SboForm.UniqueID;
                // The CALLAZA_BCS button starts hidden. CALLAZA_m_DisableItems may still add it to
                // the enabled list, but nothing here shows it again.
                CALLAZA_p_Items.Item("CALLAZA_BCS").CALLAZA_p_SboItem.Visible = false;
                // Resets the shared picker parameters to their idle values: empty strings and row
                // -1. The activate handler writes the same values.
                CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Form"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = "";
                CALLAZA_p_AddOn.p_PickerParamPOL["Row"] = -1;
                // Fills callaza_i_sSumDec through the ref argument.
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_i_sSumDec);
                // For a CALLAZA_FDHLCZ parent, the header key comes from item CALLAZA_EOHLA@, the
                // year and month from its combos, and the three lists from its properties.
                if (callaza_i_clsFDHLCZ != null)
                {
                    callaza_i_sParentFormUID = callaza_i_clsFDHLCZ.CALLAZA_p_FormUID;
                    callaza_FDPOL_sIDHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_EOHLA@").ToString();
                    callaza_i_sRok = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_CROK").ToString();
                    callaza_i_sMes = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_CMES").ToString();
                    _alPlatneICDPH = callaza_i_clsFDHLCZ.p_PlatneICDPH;
                    _alNEPlatneICDPH = callaza_i_clsFDHLCZ.p_NEPlatneICDPH;
                    _alNEOvereneICDPH = callaza_i_clsFDHLCZ.p_NEOvereneICDPH;
                }
                else if (callaza_i_clsFDOH != null)
                {
                    // For a CALLAZA_FDOH parent, the header key comes from CALLAZA_EIDPH, and the
                    // year and month come from a query. If the query returns no row, both stay
                    // empty.
                    callaza_i_sParentFormUID = callaza_i_clsFDOH.CALLAZA_p_FormUID;
                    callaza_FDPOL_sIDHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_EIDPH").ToString();
                    String callaza_t_sSelect = callaza_i_sSelectInfoPreOH.Replace("callaza_parameter1", callaza_FDPOL_sIDHLA);
                    DataTable callaza_t_TabInfo = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_t_sSelect);
                    if (callaza_t_TabInfo.Rows.Count > 0)
                    {
                        callaza_i_sRok = callaza_t_TabInfo.Rows[0]["U_CALLAZA_ROK"].ToString();
                        callaza_i_sMes = callaza_t_TabInfo.Rows[0]["U_CALLAZA_MES"].ToString();
                    }
                }
                // Fills the CALLAZA_CKPOV combo's valid values from the database before the row is
                // loaded, so a loaded value can match one of them.
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CKPOV").CALLAZA_p_SboComboBox, callaza_i_sSelectVV_KPOV, false);
                bool callaza_t_bAdd = false;
                // A non-empty global detail key means an existing row is opened.
                // CALLAZA_m_LoadFormExist clears that key at its end, so the next opening defaults
                // to a new row unless the key is set again.
                if (CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka != "")
                {
                    CALLAZA_m_LoadFormExist();
                }
                else
                {
                    callaza_t_bAdd = true;
                    CALLAZA_m_LoadFormNew();
                }
                // Read after loading, so it is the stored date for an existing row or today's date
                // for a new one. An empty date falls back to "00000000".
                String callaza_t_sDate = CALLAZA_p_Items.Item("CALLAZA_EDATF").CALLAZA_p_ValueConverted;
                if (callaza_t_sDate != "")
                {
                    callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(callaza_t_sDate);
                }
                else
                {
                    callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");
                }
                // Runs after loading because the enable rules read CALLAZA_HKUM and CALLAZA_EDEL
                // from the loaded row.
                CALLAZA_m_DisableItems();
                // New rows end in add mode and existing rows in OK mode. The mode is set after
                // enabling the items.
                if (callaza_t_bAdd)
                {
                    CALLAZA_m_ModeAdd();
                }
                else
                {
                    CALLAZA_m_ModeOk();
                }
            }
            catch (Exception callaza_e_Exc)
            {
                // Any load error, including a failed year parse, is shown in a message box. The
                // base load handler still runs afterwards.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_FormLoadEvent :: " + callaza_e_Exc.Message);
            }
            base.CALLAZA_m_FormLoadEvent();
        }
        #endregion
        #region ======================================= Dalsie metody najcastejsie pouzivanych udalosti =======================================
        /// <summary>
        /// Keeps the CALLAZA_RPOLU area and the CALLAZA_LL item anchored. Example: client height
        /// 400 with RPOLU at top 50 and height 300 stores RPOLU_H = 400-50-300 = 50, and LL at top
        /// 370 stores LL_T = 30. At client height 500, RPOLU gets height 500-50-50 = 400 and LL
        /// gets top 470.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (callaza_i_bResize)
                {
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Top = (Int32)callaza_i_htResize["CALLAZA_RPOLU_T"];
                    // Width always follows the client width minus 10. Only the height keeps the
                    // stored bottom margin.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Width = CALLAZA_p_SboForm.ClientWidth - 10;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Height = CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Top - (Int32)callaza_i_htResize["CALLAZA_RPOLU_H"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Top = CALLAZA_p_SboForm.ClientHeight - (Int32)callaza_i_htResize["CALLAZA_LL_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Left = (Int32)callaza_i_htResize["CALLAZA_LL_L"];
                }
                else
                {
                    // First resize: records RPOLU's top, the gap below RPOLU, LL's distance from
                    // the bottom and LL's left. The flag then switches later resizes to the branch
                    // above.
                    callaza_i_htResize.Add("CALLAZA_RPOLU_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Top);
                    callaza_i_htResize.Add("CALLAZA_RPOLU_H", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Top - CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Height);
                    callaza_i_htResize.Add("CALLAZA_LL_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Top);
                    callaza_i_htResize.Add("CALLAZA_LL_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Left);
                    callaza_i_bResize = true;
                }
            }
            catch { }
            // Errors in the layout code are swallowed, so the base resize handler always runs.
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// On every activation the form is refreshed, registered again as the current form, and the
        /// shared picker parameters are reset. Whatever another form wrote there while this one was
        /// inactive is therefore discarded.
        /// </summary>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                CALLAZA_p_SboForm.Refresh();
                CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDPOLCZ = CALLAZA_p_SboForm.UniqueID;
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
            catch { }
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Records the focused item only while this form is registered globally. The
                // registration is set on load and activate and cleared on close.
                if (CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDPOLCZ != "")
                {
                    base.CALLAZA_p_FocusedItem = CALLAZA_p_Items.Item(pVal.ItemUID);
                }
            }
            catch { }
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Leaving the sum or currency field recalculates the converted values for the
                // header's year and month, rounded to the admin decimal setting.
                if (pVal.ItemUID == "CALLAZA_ESUMF" || pVal.ItemUID == "CALLAZA_CCURR")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_ConvertCurrencyCZ(this, CALLAZA_p_SboForm, CALLAZA_m_ParseInt(callaza_i_sSumDec), callaza_i_sRok, callaza_i_sMes);
                }
            }
            catch { }
            base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Prepares the shared picker request for the goods code field: init code, source form UID,
        /// current code and description, and the target items for code, unit and description. Mtx
        /// is empty and Row is -1, as the target items are plain form items.
        /// </summary>
        protected override void CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID == "CALLAZA_EKOD")
                {
                    CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "IS_KOD_POL";
                    CALLAZA_p_AddOn.p_PickerParamPOL["Form"] = CALLAZA_p_SboForm.UniqueID;
                    CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, pVal.ItemUID).ToString();
                    CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"] = "";
                    CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"] = "CALLAZA_EKOD";
                    CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"] = "CALLAZA_EMJ";
                    CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "CALLAZA_TDSC";
                    CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_TDSC").ToString();
                    CALLAZA_p_AddOn.p_PickerParamPOL["Row"] = -1;
                }
            }
            catch (Exception callaza_e_Exc)
            {
                // An exception is rethrown here, so the base picker handler is skipped in that
                // case.
                throw callaza_e_Exc;
            }
            base.CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Marks a changed combo as changed. CALLAZA_m_UpdatePOL writes only items in
        /// CALLAZA_p_ItemsChanged, so without this mark a new combo value would not be saved.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged == true)
                {
                    CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
                }
            }
            catch { }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Marks a changed item for the update, as in the combo handler. A changed CALLAZA_EDATF
        /// also rebuilds the validity condition and may recalculate the currency values.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged == true)
                {
                    CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
                    if (pVal.ItemUID == "CALLAZA_EDATF")
                    {
                        String callaza_t_sDate = CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted;
                        if (callaza_t_sDate != "")
                        {
                            callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(callaza_t_sDate);
                        }
                        else
                        {
                            callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");
                        }
                        // Conversion runs only when callaza_i_bInitDATF is already true. The flag
                        // is set after the first date validation, so the first one only rebuilds
                        // the condition.
                        if (callaza_i_bInitDATF)
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_ConvertCurrencyCZ(this, CALLAZA_p_SboForm, CALLAZA_m_ParseInt(callaza_i_sSumDec), callaza_i_sRok, callaza_i_sMes);
                        }
                        callaza_i_bInitDATF = true;
                    }
                }
            }
            catch { }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Central dispatcher for item presses before the action: save ("1"), "5", delete ("6"),
        /// code-list lookups, "12", and the two navigation links. A help button is handled after
        /// the switch.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Remembers whether this call froze the form, so the finally block unfreezes only in
            // that case.
            bool callaza_t_bFreeze = false;
            try
            {
                // Both fragments are cleared on every press, so a WHERE or UNION set by one lookup
                // button never reaches a later CALLAZA_FZCIS opened by another button.
                callaza_i_sWhereCiselnika = "";
                callaza_i_sUnionCiselnika = "";
                switch (pVal.ItemUID)
                {
                    case "1":
                        if (pVal.FormMode == 2) //UPDATE
                        {
                            // When the tests fail in update mode, the flag "U" makes the
                            // after-action handler put the form back into update mode with the
                            // entered data.
                            if (CALLAZA_m_Test())
                            {
                                CALLAZA_m_UpdatePOL();
                            }
                            else
                            {
                                callaza_i_sPriznak = "U";
                            }
                        }
                        else if (pVal.FormMode == 3) //ADD
                        {
                            if (CALLAZA_m_Test())
                            {
                                String callaza_t_sMessage = "";
                                // Insert runs only when the demo check passes. Otherwise the form
                                // is put into OK mode and the returned message is shown.
                                if (CALLAZA.INTRASTAT.CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_t_sMessage))
                                {
                                    CALLAZA_m_InsertPOL();
                                    // After a successful insert (the form is then in OK mode) the
                                    // form closes. After a reported error it stays open in add
                                    // mode with the entered data.
                                    if (CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_OK_MODE)
                                    {
                                        CALLAZA_p_SboForm.Close();
                                    }
                                    else
                                    {
                                        // A reported insert error leaves the flag "I", so the
                                        // after-action handler restores add mode.
                                        callaza_i_sPriznak = "I";
                                    }
                                }
                                else
                                {
                                    CALLAZA_m_ModeOk();
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_t_sMessage);
                                }
                            }
                            else
                            {
                                callaza_i_sPriznak = "I";
                            }
                        }
                        break;
                    case "5"://Spet na hlavičku
                        // Runs the same four tests as a save, and only when they pass shows the
                        // message stored under key _01. Nothing is written here.
                        if (CALLAZA_m_Test())
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                        break;
                    case "6":
                        // Delete asks for confirmation and decides between deleting only the row
                        // and deleting the row together with the header; see CALLAZA_m_DeletePOL.
                        CALLAZA_m_DeletePOL();
                        break;
                    case "CALLAZA_BMJ":
                        // Each lookup button follows the same steps: freeze, set the code-list
                        // code, create CALLAZA_FZCIS with this form as parent, then store the
                        // source form and target item globally. The globals are written after
                        // CreateForm returns, so that form can use them only after its own load.
                        CALLAZA_p_SboForm.Freeze(true); callaza_t_bFreeze = true;
                        callaza_i_sKodCiselnika = "IOMJ";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true);
                        CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;
                        CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_EMJ";
                        break;
                    case "CALLAZA_BDO":
                        CALLAZA_p_SboForm.Freeze(true); callaza_t_bFreeze = true;
                        callaza_i_sKodCiselnika = "IODO";
                        // Appends one row of four literal columns ('-','-','','') from DUMMY to
                        // the lookup select. A UNION needs the same column count on both sides, so
                        // this stays valid only while that select returns four columns.
                        callaza_i_sUnionCiselnika = " UNION SELECT '-','-','','' ";
                        callaza_i_sUnionCiselnika += "FROM DUMMY ";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true);
                        CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;
                        CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_EDOA";
                        // This lookup fills two target items, so a second global target is set as
                        // well.
                        CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem1 = "CALLAZA_EDOB";
                        break;
                    case "CALLAZA_BREG":
                        CALLAZA_p_SboForm.Freeze(true); callaza_t_bFreeze = true;
                        callaza_i_sKodCiselnika = "IORG";
                        callaza_i_sUnionCiselnika = " UNION SELECT '-','-','','' ";
                        callaza_i_sUnionCiselnika += "FROM DUMMY ";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true);
                        CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;
                        CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_EREG";
                        break;
                    case "CALLAZA_BDP":
                        CALLAZA_p_SboForm.Freeze(true); callaza_t_bFreeze = true;
                        callaza_i_sKodCiselnika = "IODP";
                        callaza_i_sUnionCiselnika = " UNION SELECT '-','-','','' ";
                        callaza_i_sUnionCiselnika += "FROM DUMMY ";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true);
                        CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;
                        CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_EDP";
                        break;
                    case "CALLAZA_BDOPR":
                        CALLAZA_p_SboForm.Freeze(true); callaza_t_bFreeze = true;
                        callaza_i_sKodCiselnika = "IODD";
                        callaza_i_sUnionCiselnika = " UNION SELECT '-','-','','' ";
                        callaza_i_sUnionCiselnika += "FROM DUMMY ";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true);
                        CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;
                        CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_EDOPR";
                        break;
                    case "CALLAZA_BTD":
                        CALLAZA_p_SboForm.Freeze(true); callaza_t_bFreeze = true;
                        callaza_i_sKodCiselnika = "IOTD";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true);
                        CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;
                        CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_ETD";
                        break;
                    case "CALLAZA_BSZ":
                        CALLAZA_p_SboForm.Freeze(true); callaza_t_bFreeze = true;
                        callaza_i_sKodCiselnika = "IOSZ";
                        // Limits the lookup to rows whose U_CALLAZA_KN equals the current goods
                        // code. Quotes are doubled and null becomes empty; for example, code 12'3
                        // becomes " AND U_CALLAZA_KN=N'12''3'".
                        callaza_i_sWhereCiselnika = " AND U_CALLAZA_KN=N'" + (CALLAZA_p_Items.Item("CALLAZA_EKOD").CALLAZA_p_ValueConverted ?? "").Replace("'", "''") + "'";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true);
                        CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;
                        CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_ESZ";
                        break;
                    case "12"://Kum
                        // Opens the CALLAZA_FZKUM form for this row; see
                        // CALLAZA_m_ActiveFormFZKUM.
                        CALLAZA_m_ActiveFormFZKUM();
                        break;
                    case "CALLAZA_NOHLA":
                        // Opens the header whose key is in CALLAZA_EOHLA. The global
                        // CALLAZA_FDHLCZ UID is saved, blanked during CALLAZA_m_OpenFDHL and
                        // restored afterwards, so it still names the original parent after the
                        // call.
                        String callaza_t_sEOHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA").ToString();
                        String callaza_t_sFDHLCZ = CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDHLCZ;
                        if (CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDHLCZ != "")
                        {
                            CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDHLCZ = "";
                        }
                        CALLAZA_p_Bussiness.CALLAZA_m_OpenFDHL(callaza_t_sEOHLA, this);
                        CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDHLCZ = callaza_t_sFDHLCZ;
                        break;
                    case "CALLAZA_NINVN":
                        // Opens the marketing document whose number was shown in CALLAZA_EINVN by
                        // CALLAZA_m_LoadFormExist.
                        String callaza_t_sDocNum = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EINVN").ToString();
                        CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_OpenAndSetMarketingDocuments(CALLAZA_p_SboForm, pVal.ItemUID, callaza_t_sDocNum);
                        break;
                }
                // Any item whose UID contains "CALLAZA_BH" is a help button; it is handled after
                // the switch, so it works alongside any of the cases above.
                if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp("CALLAZA_FDPOLCZ", pVal.ItemUID);
                }
            }
            catch { }
            finally
            {
                // Unfreezes only if a lookup case froze the form, and does so even when an
                // exception was thrown.
                if (callaza_t_bFreeze)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Consumes the flag set before the action. It restores update or add mode after a
                // failed save and resets the flag to empty.
                if (callaza_i_sPriznak == "U")
                {
                    CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;
                    callaza_i_sPriznak = "";
                }
                else if (callaza_i_sPriznak == "I")
                {
                    CALLAZA_p_SboForm.Mode = BoFormMode.fm_ADD_MODE;
                    callaza_i_sPriznak = "";
                }
            }
            catch { }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Clears both global form registrations and refreshes the parent without forcing it. The
        /// parent is therefore refreshed only when this form is in OK mode and the parent is in
        /// update mode.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDPOLCZ = "";
                CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDPOL = "";
                CALLAZA_m_RefreshFDHL(false);
            }
            catch { }
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion
        #region === Vlastné metody ===
        /// <summary>
        /// Loads an existing row using the global detail key. It first builds the source document
        /// reference, then loads the row's data, then sets the title, labels, pane and CALLAZA_EHLA
        /// according to the parent type and header kind.
        /// </summary>
        private void CALLAZA_m_LoadFormExist()
        {
            String callaza_t_sTab = "";
            String callaza_t_sSkrDokl = "";
            String callaza_t_sDocEntry = "";
            String callaza_t_sDocNum = "";
            String callaza_t_sSql = "";
            try
            {
                String callaza_t_sDetailRiadka = CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka;
                callaza_t_sSql = callaza_i_sSelectSkrDokl.Replace("callaza_parameter", callaza_t_sDetailRiadka);
                // The first row gives the source table, the document prefix and the DocEntry. When
                // no row is found all three stay empty and the DocNum lookup is skipped.
                CALLAZA.Base.DataSupply.CALLAZA_DataSupply callaza_t_callazaDS = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_t_sSql);
                if (callaza_t_callazaDS.CALLAZA_p_Rows.Count > 0)
                {
                    callaza_t_sTab = callaza_t_callazaDS.CALLAZA_p_Rows[0].CALLAZA_p_Columns["TabDokl"].CALLAZA_p_Value;
                    callaza_t_sSkrDokl = callaza_t_callazaDS.CALLAZA_p_Rows[0].CALLAZA_p_Columns["SkrDokl"].CALLAZA_p_Value;
                    callaza_t_sDocEntry = callaza_t_callazaDS.CALLAZA_p_Rows[0].CALLAZA_p_Columns["DocEntry"].CALLAZA_p_Value;
                }
                if (callaza_t_sTab.Length != 0)
                {
                    // Both placeholders are replaced before the query runs: the table name first,
                    // then the DocEntry.
                    callaza_t_sSql = callaza_i_sSelectDocNum.Replace("callaza_parameter(Table)", callaza_t_sTab);
                    callaza_t_sSql = callaza_t_sSql.Replace("callaza_parameter(DocEntry)", callaza_t_sDocEntry);
                    callaza_t_sDocNum = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_t_sSql);
                }
                // The shown reference is prefix plus DocNum; for example "X" and "15" give "X15".
                // A result of exactly "0" is not written to the form.
                callaza_t_sSkrDokl = callaza_t_sSkrDokl + callaza_t_sDocNum;
                if (callaza_t_sSkrDokl != "0" && callaza_t_sSkrDokl != null)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EINVN", callaza_t_sSkrDokl);
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDE", callaza_t_sDocEntry);
                }
                // The same detail key selects the row for the form's data supply, which is
                // positioned on its first record.
                callaza_t_sSql = callaza_i_sSelectPOL.Replace("callaza_parameter", callaza_t_sDetailRiadka);
                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_t_sSql);
                CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
                StaticText callaza_t_oStatic = (StaticText)CALLAZA_p_SboForm.Items.Item("CALLAZA_LKPOV").Specific;
                if (callaza_i_sParentFormUID.IndexOf("CALLAZA_FDHLCZ") != -1)
                {
                    // Reads the header kind from the form named by the global CALLAZA_FDHLCZ UID,
                    // not from callaza_i_sParentFormUID.
                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_CTOK").ToString() == "D") //Doplňujúci
                    {
                        String callaza_t_sTitle = CALLAZA_p_SboForm.Title;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadFormExist_01");
                        CALLAZA_p_SboForm.Title = callaza_t_sTitle.Trim() + " - " + callaza_i_sErrMsg;

                        // Only for years above 2021, both the CALLAZA_LKPOV and CALLAZA_LIDOP
                        // labels get an asterisk. int.Parse throws on an empty year, and the load
                        // event shows that error.
                        if (int.Parse(callaza_i_sRok) > 2021)
                        {
                            callaza_t_oStatic.Caption = callaza_t_oStatic.Caption + "*";
                            callaza_t_oStatic = (StaticText)CALLAZA_p_SboForm.Items.Item("CALLAZA_LIDOP").Specific;
                            callaza_t_oStatic.Caption = callaza_t_oStatic.Caption + "*";
                        }
                        CALLAZA_p_SboForm.PaneLevel = 2;
                    }
                    else //Opravný
                    {
                        String callaza_t_sTitle = CALLAZA_p_SboForm.Title;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadFormExist_02");
                        CALLAZA_p_SboForm.Title = callaza_t_sTitle.Trim() + " - " + callaza_i_sErrMsg;
                        // In this branch only CALLAZA_LKPOV is marked, regardless of year, and
                        // pane 1 is shown.
                        callaza_t_oStatic.Caption = callaza_t_oStatic.Caption + "*";
                        CALLAZA_p_SboForm.PaneLevel = 1;
                    }
                    // The header number shown on the row comes from the parent's CALLAZA_ECISH
                    // item.
                    String callaza_t_sEHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_ECISH").ToString();
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA", callaza_t_sEHLA);
                }
                else if (callaza_i_sParentFormUID.IndexOf("CALLAZA_FDOH") != -1)
                {
                    String callaza_t_sEOHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA").ToString();
                    // Reads the header kind and number for the row's header. Rows[0] is used
                    // directly, so a header with no row throws and the load event shows the error.
                    DataTable callaza_t_dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectTok.Replace("callaza_parameter", callaza_t_sEOHLA));
                    if (callaza_t_dt.Rows[0]["U_CALLAZA_TOK"].ToString() == "A") //Autokorekcia
                    {
                        // For kind "A", only CALLAZA_LKPOV is marked and pane 1 is shown. Other
                        // kinds follow the same year rule as the CALLAZA_FDHLCZ branch.
                        callaza_t_oStatic.Caption = callaza_t_oStatic.Caption + "*";
                        CALLAZA_p_SboForm.PaneLevel = 1;
                    }
                    else
                    {
                        if (int.Parse(callaza_i_sRok) > 2021)
                        {
                            callaza_t_oStatic.Caption = callaza_t_oStatic.Caption + "*";
                            callaza_t_oStatic = (StaticText)CALLAZA_p_SboForm.Items.Item("CALLAZA_LIDOP").Specific;
                            callaza_t_oStatic.Caption = callaza_t_oStatic.Caption + "*";
                        }
                        CALLAZA_p_SboForm.PaneLevel = 2;
                    }
                    String callaza_t_sEHLA = callaza_t_dt.Rows[0]["U_CALLAZA_OHLA"].ToString();
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA", callaza_t_sEHLA);
                }
                // Cleared only when loading succeeds, so the next opening starts as a new row.
                CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka = "";
            }
            catch (Exception callaza_e_Exc)
            {
                throw callaza_e_Exc;
            }
        }
        /// <summary>
        /// Prepares a new row. Pane and labels follow the global header kind, date and currency get
        /// defaults, and the row number, header number, header key and document currency are
        /// filled. When a grid line is selected in the parent, values are then copied from it.
        /// </summary>
        private void CALLAZA_m_LoadFormNew()
        {
            try
            {
                StaticText callaza_t_oStatic = (StaticText)CALLAZA_p_SboForm.Items.Item("CALLAZA_LKPOV").Specific;
                if (CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D")
                {
                    if (int.Parse(callaza_i_sRok) > 2021)
                    {
                        callaza_t_oStatic.Caption = callaza_t_oStatic.Caption + "*";
                        callaza_t_oStatic = (StaticText)CALLAZA_p_SboForm.Items.Item("CALLAZA_LIDOP").Specific;
                        callaza_t_oStatic.Caption = callaza_t_oStatic.Caption + "*";
                    }
                    CALLAZA_p_SboForm.PaneLevel = 2;
                }
                else
                {
                    // Any kind other than "D" marks only CALLAZA_LKPOV and shows pane 1, as for
                    // corrective headers in CALLAZA_m_LoadFormExist.
                    callaza_t_oStatic.Caption = callaza_t_oStatic.Caption + "*";
                    CALLAZA_p_SboForm.PaneLevel = 1;
                }
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDATF", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP());
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CCURR", CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                // The next row number is the header's current row count plus one; with three rows,
                // CALLAZA_ECISR becomes "4". An empty result is parsed by CALLAZA_m_ParseInt.
                int callaza_t_iPC = CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectPocetRiadkov.Replace("callaza_parameter", callaza_FDPOL_sIDHLA)));
                callaza_t_iPC = callaza_t_iPC + 1;
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECISR", callaza_t_iPC.ToString());
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA", CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_FDHLO_sCISHLA);
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA", callaza_FDPOL_sIDHLA);
                String callaza_t_sCURS = CALLAZA_p_Bussiness.CALLAZA_m_GetDocLocalCurrency(callaza_FDPOL_sIDHLA);
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECURS", callaza_t_sCURS);
                // Copies values only when a line in the parent grid CALLAZA_GHLCZ is selected.
                // This runs last, so the copied values overwrite none of the defaults set above.
                if (CALLAZA_p_Bussiness.m_IsSelectedGridLine(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_GHLCZ"))
                {
                    CALLAZA_m_PrenesUdaje();
                }
            }
            catch (Exception callaza_e_Exc)
            {
                throw callaza_e_Exc;
            }
        }
        /// <summary>
        /// Copies values by column position from the first row returned for the global
        /// CALLAZA_FDHLCZ_sEHLA1 key: columns 0, 2, 5, 6 and 7 go to five items. A change in the
        /// select's column order changes which item gets which value. An empty result throws, and
        /// the load event shows the error.
        /// </summary>
        private void CALLAZA_m_PrenesUdaje()
        {
            try
            {
                DataTable callaza_t_TabInfo = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectInfoPol.Replace("callaza_parameter", CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_FDHLCZ_sEHLA1));
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CCLST", callaza_t_TabInfo.Rows[0].ItemArray.GetValue(0).ToString());
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CKPOV", callaza_t_TabInfo.Rows[0].ItemArray.GetValue(2).ToString());
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDOA", callaza_t_TabInfo.Rows[0].ItemArray.GetValue(5).ToString());
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDOB", callaza_t_TabInfo.Rows[0].ItemArray.GetValue(6).ToString());
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EIDOP", callaza_t_TabInfo.Rows[0].ItemArray.GetValue(7).ToString());
            }
            catch (Exception callaza_e_Exc)
            {
                throw callaza_e_Exc;
            }
        }
        /// <summary>
        /// Order matters here: the source form and the row key are stored before CALLAZA_FZKUM is
        /// created, so that form can read them through the global and CALLAZA_p_IdPOLCZ while it
        /// loads.
        /// </summary>
        private void CALLAZA_m_ActiveFormFZKUM()
        {
            try
            {
                CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = CALLAZA_p_SboForm.UniqueID;
                callaza_i_sIdPOLCZ = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString();
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZKUM", this, true);
            }
            catch (Exception callaza_e_Exc)
            {
                throw callaza_e_Exc;
            }
        }
        /// <summary>
        /// Builds the list of items to keep enabled, disables every item, then enables only the
        /// list. The list depends on the parent type, the parent's state and code, and the row's
        /// CALLAZA_HKUM and CALLAZA_EDEL values. It also sets _bKUM, which the delete methods use
        /// to choose a stored procedure.
        /// </summary>
        private void CALLAZA_m_DisableItems()
        {
            try
            {
                ArrayList callaza_t_alItems = new ArrayList();
                // The list starts with the items kept enabled in every case: Cancel, every
                // "CALLAZA_N" link and every help button. All other items are first disabled and
                // then only the list is enabled again.
                callaza_t_alItems.Add("2"); //Zrušiť
                // Adds every item whose UID contains "CALLAZA_N", for example the CALLAZA_NOHLA
                // and CALLAZA_NINVN links, so navigation stays possible in every state.
                foreach (Item callaza_t_oItem in CALLAZA_p_SboForm.Items)
                {
                    if (callaza_t_oItem.UniqueID.IndexOf("CALLAZA_N") > -1)
                    {
                        callaza_t_alItems.Add(callaza_t_oItem.UniqueID);
                    }
                }
                foreach (Item callaza_t_oItem in CALLAZA_p_SboForm.Items)
                {
                    if (callaza_t_oItem.UniqueID.IndexOf("CALLAZA_BH") != -1)
                    {
                        callaza_t_alItems.Add(callaza_t_oItem.UniqueID);
                    }
                }
                // Parent state is read from callaza_i_sParentFormUID, but the code in the else
                // branch below is read from the form named by the global CALLAZA_FDHLCZ UID.
                if (callaza_i_sParentFormUID.IndexOf("CALLAZA_FDHLCZ") != -1)
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_CSTAV").ToString() == "O") //OVERENE
                    {
                        CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(CALLAZA_p_Items), false);
                        // On a state "O" header only the base list stays enabled. Button "12" is
                        // shown and enabled as well when the row is accumulated.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HKUM").ToString().ToUpper() == "TRUE") //Riadok je kumulovaný
                        {
                            CALLAZA_p_Items.Item("12").CALLAZA_p_SboItem.Visible = true;
                            callaza_t_alItems.Add("12"); //Kumulácia
                        }
                        CALLAZA_m_SwitchItemsEnable(callaza_t_alItems, true);
                    }
                    else //NEOVERENE - 1) Nový
                    {
                        // On any other state, "1" is always enabled. Codes outside M, D, O and N
                        // add nothing more, so only "1" and the base list are enabled.
                        callaza_t_alItems.Add("1");
                        switch (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_CFC").ToString())
                        {
                            case "M"://2) Mierne porušená funkčnosť
                            case "D"://3) Požaduje sa doplnenie
                                callaza_t_alItems.Add("6");
                                // For codes M and D, "6" is enabled. When CALLAZA_EDEL is "Y", the
                                // break skips everything else, so only "1", "6" and the base list
                                // are enabled; otherwise all editable fields and lookups are
                                // added.
                                if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDEL").ToString() == "Y") //Viem pridavat
                                {
                                    break;
                                }
                                callaza_t_alItems.Add("5"); //Spet na hlavicku
                                callaza_t_alItems.Add("CALLAZA_BCS");   //button Číselník statistickych tovarov
                                callaza_t_alItems.Add("CALLAZA_EKOD");  //statisticky tovar - Kód
                                callaza_t_alItems.Add("CALLAZA_CCLST"); //Zahranicny obchod
                                callaza_t_alItems.Add("CALLAZA_CKPOV"); //Povaha obchodu
                                callaza_t_alItems.Add("CALLAZA_EIDOP"); //ID obchodu
                                callaza_t_alItems.Add("CALLAZA_BMJ");   //button Číselník merných jednotiek
                                callaza_t_alItems.Add("CALLAZA_BDO");   //button Číselník druhov dopravy
                                callaza_t_alItems.Add("CALLAZA_BREG");  //button Číselník kódov regiónov
                                callaza_t_alItems.Add("CALLAZA_BDP");   //button Číselník druhov prepravy
                                callaza_t_alItems.Add("CALLAZA_BDOPR"); //Dopravca
                                callaza_t_alItems.Add("CALLAZA_BTD");   //button Číselník typov dodacích podmienok
                                callaza_t_alItems.Add("CALLAZA_BSZ");   //button Číselník spôsobu zabezpečenia pohybu tovaru
                                callaza_t_alItems.Add("CALLAZA_TDSC");  //Tovar - Popis
                                callaza_t_alItems.Add("CALLAZA_ESUMF"); //Fakturacia - Suma
                                callaza_t_alItems.Add("CALLAZA_CCURR"); //Fakturacia - Mena
                                callaza_t_alItems.Add("CALLAZA_EDATF"); //Fakturacia - Datum splatnosti
                                callaza_t_alItems.Add("CALLAZA_EHMOT"); //Hodnota tovaru
                                callaza_t_alItems.Add("CALLAZA_EMNOZ"); //Mnozstvo tovaru
                                break;
                            case "O"://1) Funkčnosť nebola porušená
                            case "N"://4) Neoverené
                                callaza_t_alItems.Add("5"); //Spet na hlavicku
                                callaza_t_alItems.Add("CALLAZA_BCS");   //button Číselník statistickych tovarov
                                callaza_t_alItems.Add("CALLAZA_EKOD");  //statisticky tovar - Kód
                                callaza_t_alItems.Add("CALLAZA_CCLST"); //Zahranicny obchod
                                callaza_t_alItems.Add("CALLAZA_CKPOV"); //Povaha obchodu
                                callaza_t_alItems.Add("CALLAZA_EIDOP"); //ID obchodu
                                callaza_t_alItems.Add("CALLAZA_BMJ");   //button Číselník merných jednotiek
                                callaza_t_alItems.Add("CALLAZA_BDO");   //button Číselník druhov dopravy
                                callaza_t_alItems.Add("CALLAZA_BREG");  //button Číselník kódov regiónov
                                callaza_t_alItems.Add("CALLAZA_BDP");   //button Číselník druhov prepravy
                                callaza_t_alItems.Add("CALLAZA_BDOPR"); //Dopravca
                                callaza_t_alItems.Add("CALLAZA_BTD");   //button Číselník typov dodacích podmienok
                                callaza_t_alItems.Add("CALLAZA_BSZ");   //button Číselník spôsobu zabezpečenia pohybu tovaru
                                // For codes O and N, _bKUM is set when the parent reports
                                // accumulated rows. It is never reset to false here.
                                if (CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(CALLAZA_p_SboApplication.Forms.Item(callaza_i_sParentFormUID)) > 0)
                                {
                                    _bKUM = true;
                                }
                                callaza_t_alItems.Add("6");
                                // An accumulated row shows and enables "12" in place of the
                                // description, amount, currency, date, value and quantity fields,
                                // so those values cannot be edited on this form.
                                if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HKUM").ToString().ToUpper() == "TRUE") //Riadok je kumulovaný
                                {
                                    CALLAZA_p_Items.Item("12").CALLAZA_p_SboItem.Visible = true;
                                    callaza_t_alItems.Add("12"); //Kumulácia
                                }
                                else
                                {
                                    callaza_t_alItems.Add("CALLAZA_TDSC");  //Tovar - Popis
                                    callaza_t_alItems.Add("CALLAZA_ESUMF"); //Fakturacia - Suma
                                    callaza_t_alItems.Add("CALLAZA_CCURR"); //Fakturacia - Mena
                                    callaza_t_alItems.Add("CALLAZA_EDATF"); //Fakturacia - Datum splatnosti
                                    callaza_t_alItems.Add("CALLAZA_EHMOT"); //Hodnota tovaru
                                    callaza_t_alItems.Add("CALLAZA_EMNOZ"); //Mnozstvo tovaru
                                }
                                break;
                        }
                        // Disable first, then enable the list. In the reverse order the list would
                        // end up disabled.
                        CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(CALLAZA_p_Items), false);
                        CALLAZA_m_SwitchItemsEnable(callaza_t_alItems, true);
                    }
                }
                else if (callaza_i_sParentFormUID.IndexOf("CALLAZA_FDOH") != -1)
                {
                    // Under a CALLAZA_FDOH parent only the base list is enabled, so "1" stays
                    // disabled and the row cannot be saved or deleted from here.
                    CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(CALLAZA_p_Items), false);
                    CALLAZA_m_SwitchItemsEnable(callaza_t_alItems, true);
                }
                // All six toolbar icons are switched off in every case.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
            }
            catch (Exception callaza_e_Exc)
            {
                throw callaza_e_Exc;
            }
        }
        /// <summary>
        /// Insert takes two steps. CALLAZA_m_RecordEstablish creates the record and returns its
        /// key, which goes into the primary key item, and CALLAZA_m_RecordUpdate then writes all
        /// items under that key. Success ends in OK mode, which is what the item-press handler
        /// checks before closing the form.
        /// </summary>
        private void CALLAZA_m_InsertPOL()
        {
            try
            {
                String callaza_t_sKey = "";
                CALLAZA.Base.Record.CALLAZA_RecordResult callaza_t_oResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, out callaza_t_sKey);
                if (callaza_t_oResult.CALLAZA_p_IsError == true)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_t_oResult.CALLAZA_p_ErrorDescription);
                }
                else
                {
                    CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = callaza_t_sKey;
                    // No additive values are written for this table, so the list is cleared before
                    // the update to avoid sending entries left from an earlier call.
                    CALLAZA_p_AdditiveValues.Clear();
                    callaza_t_oResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, CALLAZA_p_Items, CALLAZA_p_AdditiveValues);
                    if (callaza_t_oResult.CALLAZA_p_IsError == true)
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_t_oResult.CALLAZA_p_ErrorDescription);
                    }
                    else
                    {
                        CALLAZA_m_ModeOk();
                        // Forced refresh, so the parent grid and header counters are updated
                        // whatever the parent's mode.
                        CALLAZA_m_RefreshFDHL(true);
                    }
                }
            }
            catch (Exception callaza_e_Exc)
            {
                throw callaza_e_Exc;
            }
        }
        /// <summary>
        /// Writes only the items marked as changed under the row key from CALLAZA_EHLA1@. The data
        /// supply is reloaded before the result is checked, so it is reloaded after a failed update
        /// too.
        /// </summary>
        private void CALLAZA_m_UpdatePOL()
        {
            try
            {
                CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString();
                CALLAZA_p_AdditiveValues.Clear();
                CALLAZA.Base.Record.CALLAZA_RecordResult callaza_t_oResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, CALLAZA_p_Items.CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
                CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                if (callaza_t_oResult.CALLAZA_p_IsError == true)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_t_oResult.CALLAZA_p_ErrorDescription);
                }
                else
                {
                    CALLAZA_m_ModeOk();
                    CALLAZA_m_RefreshFDHL(true);
                }
            }
            catch (Exception callaza_e_Exc)
            {
                throw callaza_e_Exc;
            }
        }
        /// <summary>
        /// Deletes the row after a yes/no question. The header's row count decides the path: zero
        /// does nothing, one asks a second question and deletes the row together with the header,
        /// and more than one deletes only the row.
        /// </summary>
        private void CALLAZA_m_DeletePOL()
        {
            try
            {
                Int32 callaza_t_dPOCP = CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectPocetPoloziek.Replace("callaza_parameter", callaza_FDPOL_sIDHLA)));
                if (callaza_t_dPOCP != 0)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeletePOL_01");
                    // Button 1 is the first button, labelled with CALLAZA_p_MessageYes, so only
                    // that answer continues.
                    if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                    {
                        if (callaza_t_dPOCP == 1)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeletePOL_02");
                            if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                            {
                                CALLAZA_m_VymazPolozkuAjHlasenie();
                            }
                        }
                        else if (callaza_t_dPOCP > 1)
                        {
                            CALLAZA_m_VymazLenPolozku(callaza_t_dPOCP);
                        }
                    }
                }
            }
            catch (Exception callaza_e_Exc)
            {
                throw callaza_e_Exc;
            }
        }
        /// <summary>
        /// Picks the row and header procedure names as "sp_" plus namespace prefix plus add-on code
        /// plus a suffix. Header code M or D selects the Opr variants and new code "D". Any other
        /// code selects the header procedure and, depending on _bKUM, the Kum or plain row
        /// procedure, with new code "N".
        /// </summary>
        private void CALLAZA_m_VymazPolozkuAjHlasenie()
        {
            try
            {
                String callaza_t_sFC = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_CFC").ToString();
                String callaza_t_sFCnew = "";
                String callaza_t_sHlavicka = "";
                String callaza_t_sDetail = "";
                if (callaza_t_sFC == "M" || callaza_t_sFC == "D")
                {
                    callaza_t_sHlavicka = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprHlasenia";
                    callaza_t_sDetail = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprPolozky";
                    callaza_t_sFCnew = "D";
                }
                else
                {
                    callaza_t_sHlavicka = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieHlasenia";
                    if (_bKUM)
                    {
                        callaza_t_sDetail = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieKumPolozky";
                    }
                    else
                    {
                        callaza_t_sDetail = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazaniePolozky";
                    }
                    callaza_t_sFCnew = "N";
                }
                CALLAZA.Base.StoredProcs.CALLAZA_StoredProc callaza_prc = new CALLAZA.Base.StoredProcs.CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                ArrayList callaza_alParam = new ArrayList();
                // The row procedure gets the row key as an int and "N"; the header procedure runs
                // only after the row procedure succeeds.
                callaza_alParam.Add(CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString()));
                callaza_alParam.Add("N");
                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_t_oResult = callaza_prc.CALLAZA_m_RunSP(callaza_t_sDetail, callaza_alParam);
                if (callaza_t_oResult.CALLAZA_p_IsError == true)
                {
                    callaza_i_sErrMsg = CALLAZA_p_Bussiness.m_GetSPErrorMsg(callaza_t_oResult.CALLAZA_p_ErrorCode, callaza_t_oResult.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
                else
                {
                    callaza_t_oResult = null;
                    callaza_alParam.Clear();
                    callaza_alParam.Add(CALLAZA_m_ParseInt(callaza_FDPOL_sIDHLA));
                    callaza_t_oResult = callaza_prc.CALLAZA_m_RunSP(callaza_t_sHlavicka, callaza_alParam);
                    if (callaza_t_oResult.CALLAZA_p_IsError == true)
                    {
                        // When the header procedure reports an error, the parent is set to row
                        // count 0 and the new code, this form closes, and both messages are shown,
                        // the second with the procedure's error text.
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_EPOCP", "0");
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_CFC", callaza_t_sFCnew);
                        callaza_i_sErrMsg = callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VymazPolozkuAjHlasenie_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        CALLAZA_p_SboForm.Close();
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VymazPolozkuAjHlasenie_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + callaza_t_oResult.CALLAZA_p_ErrorMsg);
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VymazPolozkuAjHlasenie_03");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        // On success both this form and the parent header form are closed.
                        CALLAZA_p_SboForm.Close();
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDHLCZ).Close();
                    }
                }
            }
            catch (Exception callaza_e_Exc)
            {
                throw callaza_e_Exc;
            }
        }
        /// <summary>
        /// Deletes only this row with the procedure chosen the same way as in
        /// CALLAZA_m_VymazPolozkuAjHlasenie. The second parameter is "N" for codes M and D and "Y"
        /// otherwise. On success the parent's row count is lowered by one, for example 3 becomes 2,
        /// and the code is replaced only when the count reaches 0.
        /// </summary>
        private void CALLAZA_m_VymazLenPolozku(Int32 callaza_a_iPOCP)
        {
            try
            {
                String callaza_t_sFC = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_CFC").ToString();
                String callaza_t_sFCnew = "";
                String callaza_t_sDetail = "";
                String callaza_t_sHlavickaFC = "";
                if (callaza_t_sFC == "M" || callaza_t_sFC == "D")
                {
                    callaza_t_sDetail = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprPolozky";
                    callaza_t_sHlavickaFC = "N";
                    callaza_t_sFCnew = "D";
                }
                else
                {
                    if (_bKUM)
                    {
                        callaza_t_sDetail = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieKumPolozky";
                    }
                    else
                    {
                        callaza_t_sDetail = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazaniePolozky";
                    }
                    callaza_t_sHlavickaFC = "Y";
                    callaza_t_sFCnew = "N";
                }
                CALLAZA.Base.StoredProcs.CALLAZA_StoredProc callaza_prc = new CALLAZA.Base.StoredProcs.CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                ArrayList callaza_alParam = new ArrayList();
                callaza_alParam.Add(CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString()));
                callaza_alParam.Add(callaza_t_sHlavickaFC);
                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_t_oResult = callaza_prc.CALLAZA_m_RunSP(callaza_t_sDetail, callaza_alParam);
                if (callaza_t_oResult.CALLAZA_p_IsError == true)
                {
                    callaza_i_sErrMsg = CALLAZA_p_Bussiness.m_GetSPErrorMsg(callaza_t_oResult.CALLAZA_p_ErrorCode, callaza_t_oResult.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
                else
                {
                    callaza_a_iPOCP = callaza_a_iPOCP - 1;
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_EPOCP", callaza_a_iPOCP.ToString());
                    if (callaza_a_iPOCP == 0)
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDHLCZ, "CALLAZA_CFC", callaza_t_sFCnew);
                    }
                    callaza_i_sErrMsg = callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VymazLenPolozku_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    // The form closes only after a successful delete. After a procedure error it
                    // stays open with the message shown.
                    CALLAZA_p_SboForm.Close();
                }
            }
            catch (Exception callaza_e_Exc)
            {
                throw callaza_e_Exc;
            }
        }
        /// <summary>
        /// Refreshes the parent only when the global CALLAZA_FDHLCZ UID is set and the parent's
        /// button "1" is enabled, and only when forced or when this form is in OK mode while the
        /// parent is in update mode. It reloads the grid, reads the row count and code, writes them
        /// back and rechecks accumulation.
        /// </summary>
        private void CALLAZA_m_RefreshFDHL(bool callaza_a_bForce)
        {
            try
            {
                if (INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDHLCZ != "")
                {
                    Form callaza_t_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDHLCZ);
                    if (callaza_t_sboForm.Items.Item("1").Enabled)
                    {
                        if (callaza_a_bForce || (CALLAZA_p_SboForm.Mode == BoFormMode.fm_OK_MODE && callaza_t_sboForm.Mode == BoFormMode.fm_UPDATE_MODE))
                        {
                            CALLAZA_p_Bussiness.m_RefreshGrid(callaza_t_sboForm, callaza_FDPOL_sIDHLA, "CALLAZA_GHLCZ", 1, callaza_i_clsFDHLCZ.p_DataTable, callaza_i_clsFDHLCZ.p_GridParam, ref _alPlatneICDPH, ref _alNEPlatneICDPH, ref _alNEOvereneICDPH);
                            Int32 callaza_t_iPOCP = CALLAZA_p_Bussiness.CALLAZA_m_GetPocetPoloziek(callaza_FDPOL_sIDHLA);
                            String callaza_t_sFC = CALLAZA_p_Bussiness.CALLAZA_m_GetFunkcnyKod(callaza_FDPOL_sIDHLA);
                            // A header that has rows but still code "N" is written back as "O".
                            // For example, count 2 with code "N" gives "O", while count 0 keeps
                            // "N".
                            if (callaza_t_iPOCP > 0 && callaza_t_sFC == "N")
                            {
                                callaza_t_sFC = "O";
                            }
                            CALLAZA_m_RefreshFDHL_Form(callaza_t_sboForm, callaza_t_iPOCP.ToString(), callaza_t_sFC);
                            CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(callaza_t_sboForm);
                        }
                    }
                }
            }
            catch (Exception callaza_e_Exc)
            {
                throw callaza_e_Exc;
            }
        }
        /// <summary>
        /// Writes the row count, code, date, time and seconds to the header through the parent
        /// form's additive values. Null is passed for items, so only those five values are written.
        /// Success reloads the parent's data and sets OK mode; an error leaves the parent in update
        /// mode.
        /// </summary>
        private void CALLAZA_m_RefreshFDHL_Form(Form callaza_a_sboForm, String callaza_a_sPOCP, String callaza_a_sFC)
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
                CALLAZA.Base.Record.CALLAZA_RecordResult callaza_t_oResult = callaza_i_clsFDHLCZ.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameParent, callaza_i_clsFDHLCZ.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, null, callaza_i_clsFDHLCZ.CALLAZA_p_AdditiveValues);
                if (callaza_t_oResult.CALLAZA_p_IsError == true)
                {
                    callaza_a_sboForm.Mode = BoFormMode.fm_UPDATE_MODE;
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_t_oResult.CALLAZA_p_ErrorDescription);
                }
                else
                {
                    callaza_i_clsFDHLCZ.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                    callaza_i_clsFDHLCZ.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
                    callaza_a_sboForm.Mode = BoFormMode.fm_OK_MODE;
                }
            }
            catch (Exception callaza_e_Exc)
            {
                throw callaza_e_Exc;
            }
        }
        /// <summary>
        /// Runs the four business tests in order and stops at the first failure, so later tests see
        /// only data that passed the earlier ones. The transport value from CALLAZA_ETD and the
        /// header's year are passed to the first three; the currency test also gets the decimals
        /// and month. It returns true only when all four pass.
        /// </summary>
        private bool CALLAZA_m_Test()
        {
            bool callaza_t_bOK = false;
            try
            {
                String callaza_t_sTOTD = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ETD").ToString();

                if (CALLAZA_p_Bussiness.CALLAZA_m_TestPOLCZ1(CALLAZA_p_SboForm, callaza_t_sTOTD, callaza_i_sRok))
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_TestPOLCZ2(CALLAZA_p_SboForm, callaza_i_sPlatnostCiselnika, callaza_t_sTOTD, callaza_i_sRok, callaza_i_sMes))
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_TestPOLCZ3(CALLAZA_p_SboForm, callaza_i_sPlatnostCiselnika, callaza_t_sTOTD, callaza_i_sRok))
                        {
                            if (CALLAZA_p_Bussiness.CALLAZA_m_TestCurrencyCZ(this, CALLAZA_p_SboForm, CALLAZA_m_ParseInt(callaza_i_sSumDec), callaza_i_sRok, callaza_i_sMes))
                            {
                                callaza_t_bOK = true;
                            }
                        }
                    }
                }
            }
            catch (Exception callaza_e_Exc)
            {
                throw callaza_e_Exc;
            }
            return callaza_t_bOK;
        }
        /// <summary>
        /// Public entry that reloads this form's data, refreshes its item values and UI, then
        /// forces the parent refresh so the header reflects whatever another form changed.
        /// </summary>
        public void CALLAZA_m_RefreshFromChildForm()
        {
            CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
            CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshCurrentItemsValues();
            CALLAZA_p_SboForm.Update();
            CALLAZA_m_RefreshFDHL(true);
        }
        #endregion
    }
}
