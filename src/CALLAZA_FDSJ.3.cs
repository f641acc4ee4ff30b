/*
 * Maintains rows of the user table CALLAZA_IOSJ through an SAP Business One form. Each row carries
 * the CALLAZA_HZAST checkbox flag, which is stored as "Y" or "N" in U_CALLAZA_ZAST. The
 * constructor loads SQL text for the record list, the duplicate checks and the lookups once; each
 * use then replaces placeholder tokens with form values. Menu and item events feed the private
 * routines: item "1" validates through CALLAZA_m_TestSJ and then inserts or updates, item "5"
 * deletes after a confirmation, and record navigation wraps around the list. After each move or
 * save, CALLAZA_m_EnableDisableItems works out the pane, the editable fields and whether deletion
 * is allowed again. Static values in CALLAZA_GlobalVars carry the starting record, an add request
 * and linked form ids between this form and the forms that open it.
 */
using System;
using System.Collections;
using System.Data;

using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using CALLAZA.Base.Supply;
using CALLAZA.INTRASTAT;


namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Formulár zástupca.
    /// </summary>
    public partial class CALLAZA_FDSJ : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region konštruktory

        /// <summary>
        /// Konštruktor.
        /// </summary>
        /// <param name="callaza_a_clsAddOn"></param>
        /// <param name="callaza_a_sFormName"></param>
        /// <param name="callaza_a_ParentObject"></param>
        public CALLAZA_FDSJ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The form name becomes the key for localized messages. The table name is the table
            // that inserts, updates, close-time cleanup and deletion all act on.
            callaza_i_sFormName = "CALLAZA_FDSJ";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sUserTableName = "CALLAZA_IOSJ";
            // The first resize event fills this table with the saved label position and gap, and
            // later resize events read them back. Hashtable.Add throws on a duplicate key, so
            // these keys may be added only once.
            callaza_i_htResize = new Hashtable();
            // Starts true so that the after-action handler of item "1" switches back to update
            // mode only when a save made in update mode has actually failed.
            callaza_i_bUpdateOK = true;

            callaza_i_sSelectSJList = "";
            callaza_i_sSelectDuplSK = "";
            callaza_i_sSelectDuplCZ = "";
            callaza_i_sSelectZast = "";
            callaza_i_sSelectPocetHlas = "";
            callaza_i_sSelectPlatnyZast = "";

            // Must be set before the SQL lookups below. CALLAZA_p_Bussiness reaches its instance
            // through CALLAZA_p_AddOn, which returns this field, so moving those lookups ahead of
            // this assignment would read an unset add-on.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The parent is kept in callaza_i_clsFDNAS only when its runtime type name is exactly
            // CALLAZA.INTRASTAT.CALLAZA_FDNAS. For any other parent, or none, the field is not set
            // here, and CALLAZA_m_RecordAdd then leaves CALLAZA_HZAST editable.
            if (CALLAZA_p_ParentObject != null && ((System.Object)CALLAZA_p_ParentObject).GetType().FullName == "CALLAZA.INTRASTAT.CALLAZA_FDNAS")
            {
                callaza_i_clsFDNAS = (CALLAZA_FDNAS)(System.Object)CALLAZA_p_ParentObject;
            }

            // All SQL text is read once from the XML source. Placeholders such as
            // "callaza_parameter" are replaced on each use.
            callaza_i_sSelectSJList = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, (int)CALLAZA_m_SelectFromXml.callaza_sel_SJList);
            callaza_i_sSelectDuplSK = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, (int)CALLAZA_m_SelectFromXml.callaza_sel_DuplSK);
            callaza_i_sSelectDuplCZ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, (int)CALLAZA_m_SelectFromXml.callaza_sel_DuplCZ);
            callaza_i_sSelectZast = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, (int)CALLAZA_m_SelectFromXml.callaza_sel_Zast);
            callaza_i_sSelectPocetHlas = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, (int)CALLAZA_m_SelectFromXml.callaza_sel_PocetHlas);
            callaza_i_sSelectPlatnyZast = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, (int)CALLAZA_m_SelectFromXml.callaza_sel_PlatnyZast);
        }
        #endregion

        #region vlastnosti

        /// <summary>
        /// Vlastná inštancia triedy balíka doplnku AddOnu.
        /// </summary>
        public new CALLAZA_AddOn CALLAZA_p_AddOn
        {
            // Hides the base property, so this form works with the add-on instance that was passed
            // to its constructor.
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Inštancia špecifickej obchodnej logiky aplikácie.
        /// </summary>
        public new CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Resolved through CALLAZA_p_AddOn on every access, so it gives whatever business
            // object that add-on holds at the time of the call.
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        #endregion

        #region metódy

        #region udalosti formulara

        #region udalosti tlacidiel navigacie

        /// <summary>
        /// Udalosť nastane keď sa stlačí tlačidlo Choď na prvý.
        /// </summary>
        /// <param name="pVal">Objekt MenuEvent.</param>
        /// <param name="BubbleEvent">Hodnota vracajúca sa z tejto metódy.</param>
        protected override void CALLAZA_m_RecordFirst_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            // With an empty list the data is left alone, but the toolbar icons are still switched
            // and the base handler still runs last to set BubbleEvent.
            if (this.CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
            {
                // Freezing holds off redraw while the record moves and
                // CALLAZA_m_EnableDisableItems resets panes and enabled items. Update after
                // unfreezing repaints once, and CALLAZA_m_ModeOk then puts the form in OK mode for
                // the newly shown record.
                this.CALLAZA_p_SboForm.Freeze(true);
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
                CALLAZA_m_EnableDisableItems();
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboForm.Update();
                
                this.CALLAZA_m_ModeOk();
            }
            this.CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);
            base.CALLAZA_m_RecordFirst_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalosť nastane keď sa stlačí tlačidlo Choď na predchádzajúci.
        /// </summary>
        /// <param name="pVal">Objekt MenuEvent.</param>
        /// <param name="BubbleEvent">Hodnota vracajúca sa z tejto metódy.</param>
        protected override void CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            if (this.CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
            {
                this.CALLAZA_p_SboForm.Freeze(true);
                // Going back from the first record (index 0) shows a short status bar message and
                // wraps to the last record; with 4 records, index 0 becomes index 3.
                if (this.CALLAZA_p_FormDataSupply.CALLAZA_p_CurrentRecord == 0)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_Message = CALLAZA_p_Bussiness.CALLAZA_p_MessageEOF;
                    // The text goes into CALLAZA_p_Message first because
                    // CALLAZA_m_SetStatusBarMessage takes no text argument of its own.
                    CALLAZA_p_AddOn.CALLAZA_m_SetStatusBarMessage(BoMessageTime.bmt_Short, false);
                    this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveLast();
                }
                else
                {
                    this.CALLAZA_p_FormDataSupply.CALLAZA_m_MovePrevious();
                }
                CALLAZA_m_EnableDisableItems();
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboForm.Update();
                
                this.CALLAZA_m_ModeOk();
            }
            this.CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);
            base.CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalosť nastane keď sa stlačí tlačidlo Choď na nasledujúci.
        /// </summary>
        /// <param name="pVal">Objekt MenuEvent.</param>
        /// <param name="BubbleEvent">Hodnota vracajúca sa z tejto metódy.</param>
        protected override void CALLAZA_m_RecordNext_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            if (this.CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
            {
                this.CALLAZA_p_SboForm.Freeze(true);
                // Going forward from the last record wraps to the first. With 4 records, index 3
                // equals RecordCount - 1, so after the status bar message the list restarts at
                // index 0.
                if (this.CALLAZA_p_FormDataSupply.CALLAZA_p_CurrentRecord == (this.CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount - 1))
                {
                    CALLAZA_p_AddOn.CALLAZA_p_Message = CALLAZA_p_Bussiness.CALLAZA_p_MessageBOF;
                    CALLAZA_p_AddOn.CALLAZA_m_SetStatusBarMessage(BoMessageTime.bmt_Short, false);
                    this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
                }
                else
                {
                    this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveNext();
                }
                CALLAZA_m_EnableDisableItems();
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboForm.Update();

                this.CALLAZA_m_ModeOk();
            }
            this.CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);
            base.CALLAZA_m_RecordNext_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalosť nastane keď sa stlačí tlačidlo Choď na posledný.
        /// </summary>
        /// <param name="pVal">Objekt MenuEvent.</param>
        /// <param name="BubbleEvent">Hodnota vracajúca sa z tejto metódy.</param>
        protected override void CALLAZA_m_RecordLast_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            if (this.CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
            {
                this.CALLAZA_p_SboForm.Freeze(true);
                // Same sequence as the first-record handler, but it moves to the last record.
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveLast();
                CALLAZA_m_EnableDisableItems();
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboForm.Update();

                this.CALLAZA_m_ModeOk();
            }
            this.CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);
            base.CALLAZA_m_RecordLast_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region udalosti tlačidel editovania

        /// <summary>
        /// Udalosť nastane keď sa v menu stlačí tlačidlo Pridať.
        /// </summary>
        /// <param name="pVal">Objekt CALLAZA_MenuEvent.</param>
        /// <param name="BubbleEvent">Hodnota vracajúca sa z tejto metódy.</param>
        protected override void CALLAZA_m_RecordAdd_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            // Runs in the after-action phase of the Add menu. CALLAZA_m_RecordAdd clears the items
            // and fills the defaults for a new row before the base handling runs.
            CALLAZA_m_RecordAdd();
            base.CALLAZA_m_RecordAdd_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region udalosti formulára

        /// <summary>
        /// Udalosť nastane keď sa udeje event CALLAZA_m_FormLoad.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // CALLAZA_m_LoadForm fills the record list, the combo values and the first shown
            // record. An exception from it propagates before the base handler is reached.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Udalosť nastane keď sa udeje event CALLAZA_m_FORM_RESIZE.
        /// </summary>
        /// <param name="pVal">Objekt CALLAZA_ItemEvent.</param>
        /// <param name="BubbleEvent">Hodnota vracajúca sa z tejto metódy.</param>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The first resize only records the design-time layout; every later resize
                // rebuilds the date block from that saved data.
                if (callaza_i_bResize)
                {
                    // The start-date label is aligned with the top of CALLAZA_HZAST at its saved
                    // left position, and its edit box is placed directly to its right.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_HZAST").Top;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Left = (int)callaza_i_htResize["CALLAZA_LDAS_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EDAS").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EDAS").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Width;

                    // The end-date pair keeps the vertical gap saved on the first resize. For
                    // example, a saved gap of 15 with CALLAZA_LDAS at top 100 places CALLAZA_LDAE
                    // and CALLAZA_EDAE at top 115.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top + (int)callaza_i_htResize["CALLAZA_LDAE_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Left;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EDAE").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Top;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EDAE").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Width;
                }
                else
                {
                    // Captures the original left of CALLAZA_LDAS and how far CALLAZA_LDAE sits
                    // below it. Setting the flag afterwards keeps these keys from being added
                    // again.
                    callaza_i_htResize.Add("CALLAZA_LDAS_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Left);
                    callaza_i_htResize.Add("CALLAZA_LDAE_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Top - CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top);
                    callaza_i_bResize = true;
                }
            }
            catch
            { }

            // Any exception in the layout code above, such as a missing item, is swallowed, so the
            // base handler is reached in every case.
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalosť nastane keď sa udeje event CALLAZA_m_FORM_CLOSE.
        /// </summary>
        /// <param name="pVal">Objekt CALLAZA_ItemEvent.</param>
        /// <param name="BubbleEvent">Hodnota vracajúca sa z tejto metódy.</param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // When the data process still reports the record as only established, the row keyed by
            // the current primary key item is removed from CALLAZA_IOSJ before the base close
            // handling runs.
            if (this.CALLAZA_p_FormDataProcess.CALLAZA_p_RecordOnlyEstablished)
            {
                this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);
            }
            
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region udalosti itemov

        /// <summary>
        /// Udalosť nastane keď sa udeje event CALLAZA_m_GOT_FOCUS.
        /// </summary>
        /// <param name="pVal">Objekt CALLAZA_ItemEvent.</param>
        /// <param name="BubbleEvent">Hodnota vracajúca sa z tejto metódy.</param>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Items whose id contains "CALLAZA_M" are not tracked for focus.
            if (this.CALLAZA_p_Items.Count > 0 && pVal.ItemUID.IndexOf("CALLAZA_M") == -1)
            {
                // The lookup needs the item id to be present in CALLAZA_p_Items; the Count check
                // only skips the lookup while the collection is still empty.
                this.CALLAZA_p_FocusedItem = this.CALLAZA_p_Items[pVal.ItemUID];
            }

            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalosť nastane keď sa udeje event CALLAZA_m_VALIDATE.
        /// </summary>
        /// <param name="pVal">Objekt CALLAZA_ItemEvent.</param>
        /// <param name="BubbleEvent">Hodnota vracajúca sa z tejto metódy.</param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Items whose id contains "CALLAZA_M" are not marked as changed; every other validated
            // item is included in the next update.
            if (pVal.ItemUID.IndexOf("CALLAZA_M", 0) < 0)
            {
                this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalosť nastane keď sa udeje event CALLAZA_m_COMBO_SELECT.
        /// </summary>
        /// <param name="pVal">Objekt CALLAZA_ItemEvent.</param>
        /// <param name="BubbleEvent">Hodnota vracajúca sa z tejto metódy.</param>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Unlike validation, a combo selection marks the item as changed without the
            // "CALLAZA_M" filter. Changes to CALLAZA_CPRIJ and CALLAZA_CODOS therefore reach
            // CALLAZA_p_ItemsChanged for the next record update.
            this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalosť nastane keď sa udeje event CALLAZA_m_ITEM_PRESSED.
        /// </summary>
        /// <param name="pVal">Objekt CALLAZA_ItemEvent.</param>
        /// <param name="BubbleEvent">Hodnota vracajúca sa z tejto metódy.</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // In update mode, item "1" saves before the platform processes the press, and the
                // result stays in callaza_i_bUpdateOK for the after-action handler. In every other
                // mode the flag is reset to true.
                case "1":
                    callaza_i_bUpdateOK = true;

                    if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
                    {
                        callaza_i_bUpdateOK = CALLAZA_m_UpdateSJ();                      
                    }
                    break;
                // Item "5" deletes the shown row only in OK mode. CALLAZA_m_DeleteSJ asks for
                // confirmation itself.
                case "5":
                    if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_OK_MODE)
                    {
                        CALLAZA_m_DeleteSJ();
                    }
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalosť nastane keď sa udeje event CALLAZA_m_ITEM_PRESSED.
        /// </summary>
        /// <param name="pVal">Objekt CALLAZA_ItemEvent.</param>
        /// <param name="BubbleEvent">Hodnota vracajúca sa z tejto metódy.</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "1":
                    // The insert runs in the after-action phase of item "1" in add mode. In any
                    // other mode, a failed update from the before-action phase returns the form to
                    // update mode so the user can correct the data and save again.
                    if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_ADD_MODE)
                    {
                        CALLAZA_m_InsertSJ();                         
                    }
                    else if (!callaza_i_bUpdateOK) this.CALLAZA_m_ModeUpdate();
                    
                    break;
                case "CALLAZA_HZAST":
                    // The item value is cast to bool, so it must come back as a boxed bool. Pane 0
                    // is shown only when the box is checked and the press succeeded; otherwise
                    // pane 1, which matches the "Y" rule used when a record is loaded.
                    if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_HZAST") && pVal.Action_Success)
                    {                        
                        CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(this.CALLAZA_p_SboForm, 0);
                    }
                    else
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(this.CALLAZA_p_SboForm, 1);
                    }
                    this.CALLAZA_p_SboForm.Update();
                    break;
               
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region ostatne funkcie

        /// <summary>
        /// Zdvojí apostrofy v hodnote vkladanej do textu SQL dotazu.
        /// </summary>
        /// <param name="callaza_a_sValue">Vstupná hodnota.</param>
        /// <returns>Upravená hodnota.</returns>
        private static string CALLAZA_m_EscapeSqlValue(string callaza_a_sValue)
        {
            // Doubling each apostrophe lets a value sit inside a quoted SQL literal; for example,
            // a'b becomes a''b. A null value is returned as null.
            return callaza_a_sValue == null ? callaza_a_sValue : callaza_a_sValue.Replace("'", "''");
        }

        /// <summary>
        /// Testovanie dát na formuláry.
        /// </summary>
        /// <param name="callaza_a_bInsert">Indikuje použitie bloku kódu Sub (pre vkladanie záznamu) alebo Function (pre aktualizáciu) metódy.</param>
        /// <returns>Vracia hodnotu true alebo false v závislosti od úspešnosti funkcie.</returns>
        private bool CALLAZA_m_TestSJ(bool callaza_a_bInsert)
        {            
            // Stays true unless a check below fails, and each later stage runs only while it is
            // still true.
            bool callaza_l_bIsOK = true;
            string callaza_l_sEmptyMessage = "";
            
            try
            {
                // These four values feed both the required-field check and the duplicate query, as
                // placeholders 1 to 3 there.
                string callaza_l_sIccn = this.CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_ValueConverted; 
                string callaza_l_sIdc =  this.CALLAZA_p_Items["CALLAZA_EDIC"].CALLAZA_p_ValueConverted;
                string callaza_l_sDas =  this.CALLAZA_p_Items["CALLAZA_EDAS"].CALLAZA_p_ValueConverted;
                string callaza_l_sIco =  this.CALLAZA_p_Items["CALLAZA_ECOJ"].CALLAZA_p_ValueConverted;

                // Missing fields are gathered instead of reported one by one. Each empty value
                // adds a line break and the caption of its label, so with the name and start date
                // both empty the message ends with two caption lines.
                if (callaza_l_sIccn == "")
                {
                    callaza_l_sEmptyMessage = "\r\n" + CALLAZA_p_Items["CALLAZA_LNAZ"].CALLAZA_p_SboStaticText.Caption;
                }
                if (callaza_l_sIdc == "")
                {
                    callaza_l_sEmptyMessage += "\r\n" + CALLAZA_p_Items["CALLAZA_LDIC"].CALLAZA_p_SboStaticText.Caption;
                }
                if (callaza_l_sDas == "")
                {
                    callaza_l_sEmptyMessage += "\r\n" + CALLAZA_p_Items["CALLAZA_LDAS"].CALLAZA_p_SboStaticText.Caption;
                }
                
                // CALLAZA_ECOJ is required only when CALLAZA_HZAST is unchecked and
                // CALLAZA_p_CLCReq is "SK". For "CZ", CALLAZA_m_LoadForm hides the field and it is
                // never demanded.
                if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_HZAST").ToString().ToUpper() == "FALSE" && CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "SK" && callaza_l_sIco == "")
                {
                    callaza_l_sEmptyMessage += "\r\n" + CALLAZA_p_Items["CALLAZA_LCOJ"].CALLAZA_p_SboStaticText.Caption;
                }

                // The user sees one message box with the localized prefix followed by the gathered
                // captions. The method then returns false, so neither the insert nor the update
                // goes on.
                if (callaza_l_sEmptyMessage != "")
                {
                    //Prosím, dopĺňte údaje:
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestSJ_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_l_sEmptyMessage, 1, "", "", "");

                    callaza_l_bIsOK = false;
                }
                else
                {
                    // The date checks run only when an end date is entered. Both dates are parsed
                    // with Int32.Parse, so a non-numeric value throws to the caller.
                    string callaza_l_sDae = this.CALLAZA_p_Items["CALLAZA_EDAE"].CALLAZA_p_ValueConverted;

                    if (callaza_l_sDae != "")
                    {
                        string callaza_l_CurrentDate = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                        // The end date may equal the start date but not precede it, and the start
                        // must come before the current value from CALLAZA_m_GetCurrentDateForSQL.
                        // For example, start 20 with end 15 fails the first test, while start 20,
                        // end 25 and current 30 passes both.
                        callaza_l_bIsOK = (Int32.Parse(callaza_l_sDae) >= Int32.Parse(callaza_l_sDas));
                        if (callaza_l_bIsOK) callaza_l_bIsOK = (Int32.Parse(callaza_l_sDas) < Int32.Parse(callaza_l_CurrentDate));
                        if (!callaza_l_bIsOK)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestSJ_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                    if (callaza_l_bIsOK)
                    {
                        string callaza_l_sSelectDupl = "";

                        // Any CALLAZA_p_CLCReq other than "CZ" uses the SK query. Placeholder 1
                        // takes the escaped CALLAZA_ENAZ value, 2 the CALLAZA_EDIC value and 3 the
                        // CALLAZA_ECOJ value.
                        if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                        {
                            callaza_l_sSelectDupl = callaza_i_sSelectDuplCZ.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(callaza_l_sIccn));
                        }
                        else callaza_l_sSelectDupl = callaza_i_sSelectDuplSK.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(callaza_l_sIccn));
                        callaza_l_sSelectDupl = callaza_l_sSelectDupl.Replace("callaza_parameter2", CALLAZA_m_EscapeSqlValue(callaza_l_sIdc));
                        callaza_l_sSelectDupl = callaza_l_sSelectDupl.Replace("callaza_parameter3", CALLAZA_m_EscapeSqlValue(callaza_l_sIco));

                        DataTable callaza_l_dtDuplTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectDupl);

                        // When inserting, any returned row is a duplicate. When updating, the
                        // first column of each row is compared with the current CALLAZA_EOSJ@
                        // value, so only rows of other records count, and the loop stops at the
                        // first such row.
                        if (callaza_l_dtDuplTable.Rows.Count > 0)
                        {
                            if (callaza_a_bInsert)
                            {
                                callaza_l_bIsOK = false;
                                // For now callaza_i_sErrMsg holds only a message key, turned into
                                // text further down. CZ uses keys 05 and 06 and other settings 03
                                // and 04, for insert and update respectively.
                                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                                {
                                    callaza_i_sErrMsg = "CALLAZA_m_TestSJ_05";
                                }
                                else
                                {
                                    callaza_i_sErrMsg = "CALLAZA_m_TestSJ_03";
                                }
                            }
                            else
                            {
                                string callaza_l_UpdateID = this.CALLAZA_p_Items["CALLAZA_EOSJ@"].CALLAZA_p_ValueConverted;
                                foreach (DataRow r in callaza_l_dtDuplTable.Rows)
                                {
                                    if (r[0].ToString() != callaza_l_UpdateID)
                                    {
                                        callaza_l_bIsOK = false;
                                        if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                                        {
                                            callaza_i_sErrMsg = "CALLAZA_m_TestSJ_06";
                                            break;
                                        }
                                        else 
                                        {
                                            callaza_i_sErrMsg = "CALLAZA_m_TestSJ_04";                                            
                                            break;
                                        }
                                    }
                                }                                
                            }

                            if (!callaza_l_bIsOK)
                            {                                
                                // The key chosen above is swapped for its localized text, and
                                // every %par1% in that text becomes a line break before it is
                                // shown.
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_i_sErrMsg);
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                    }

                    // For SK only, a CALLAZA_CPRIJ or CALLAZA_CODOS value of "2" hands the final
                    // decision to CALLAZA_m_ManageZjedHlas, whose out argument overwrites
                    // callaza_l_bIsOK.
                    if (callaza_l_bIsOK && CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "SK" )
                    {                        
                        if (this.CALLAZA_p_Items["CALLAZA_CPRIJ"].CALLAZA_p_ValueConverted == "2" || this.CALLAZA_p_Items["CALLAZA_CODOS"].CALLAZA_p_ValueConverted == "2")
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_ManageZjedHlas(true, true, false, out callaza_l_bIsOK);
                        }
                        
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            // False stops the calling insert or update before anything is written to the table.
            return callaza_l_bIsOK;
        }

        /// <summary>
        /// Metóda načítava primárne dáta na formulár.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // načítanie DataTable DataSupply záznamov
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectSJList);
                this.CALLAZA_p_FormDataSupply.CALLAZA_p_AlwaysRefreshRecord = true;

                // For CZ, the CALLAZA_ECOJ field and its label are hidden, and the two combos get
                // a different localized code list.
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                {
                    this.CALLAZA_p_Items["CALLAZA_LCOJ"].CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items["CALLAZA_ECOJ"].CALLAZA_p_SboItem.Visible = false;

                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_02");
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                }
                
                // The localized text is a semicolon-separated list of value and description pairs;
                // for example, A;X;B;Y adds A with description X and B with description Y. An odd
                // number of parts makes index i + 1 fall outside the array, which throws.
                string[] callaza_l_arCodeArray = callaza_i_sErrMsg.Split(';');

                // Both combos receive the same list, and each Add appends to whatever valid values
                // the combo already holds.
                ValidValues callaza_l_ValidValues = this.CALLAZA_p_Items["CALLAZA_CPRIJ"].CALLAZA_p_SboComboBox.ValidValues;
                for (int i = 0; i < callaza_l_arCodeArray.Length; i = i + 2)
                {                    
                    callaza_l_ValidValues.Add(callaza_l_arCodeArray[i], callaza_l_arCodeArray[i + 1]);
                }
                callaza_l_ValidValues = this.CALLAZA_p_Items["CALLAZA_CODOS"].CALLAZA_p_SboComboBox.ValidValues;
                for (int i = 0; i < callaza_l_arCodeArray.Length; i = i + 2)
                {
                    callaza_l_ValidValues.Add(callaza_l_arCodeArray[i], callaza_l_arCodeArray[i + 1]);
                }

                //požiadavka z formulára Zasielateľa správy (button pridaj)
                if (CALLAZA_GlobalVars.callaza_FDSJ_bPridat)
                {
                    // When another form has requested a new row, this form opens straight in add
                    // mode with defaults. The flag is cleared so that the next open browses
                    // records again.
                    this.CALLAZA_m_ModeAdd();                    
                    this.CALLAZA_m_RecordAdd();
                    CALLAZA_GlobalVars.callaza_FDSJ_bPridat = false;

                    this.CALLAZA_m_SwitchToolBarIcons(false, false, true, true, true, true);
                }
                else
                {
                    // Otherwise the form opens on the record chosen by CALLAZA_m_GenerateDS, then
                    // works out the pane and enabled items for it.
                    this.CALLAZA_p_SboForm.Freeze(true);
                    this.CALLAZA_m_GenerateDS();
                    CALLAZA_m_EnableDisableItems();
                    this.CALLAZA_p_SboForm.Update();
                    this.CALLAZA_p_SboForm.Freeze(false);

                    this.CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Nastaví dostupnosť položiek formulára podľa aktuálneho záznamu.
        /// </summary>
        private void CALLAZA_m_EnableDisableItems()
        {
            string callaza_l_sPocetHlasovani = "";
            try
            {
                // An empty id means no record is shown, as after the last row was deleted. The
                // count query is then skipped and deletion is treated as allowed.
                string callaza_l_ID = this.CALLAZA_p_Items["CALLAZA_EOSJ@"].CALLAZA_p_ValueConverted;

                string callaza_l_SelectZast = callaza_i_sSelectZast;
                // Every "callaza_parameter" in the query text is replaced by the current
                // CALLAZA_EOSJ@ value. A first value of exactly "Y" selects pane 0, and any other
                // result selects pane 1.
                callaza_l_SelectZast = callaza_l_SelectZast.Replace("callaza_parameter", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOSJ@").ToString()); 

                if (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_SelectZast) == "Y")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm, 0);
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm, 1);
                }
                
                ArrayList callaza_l_itemsUIDs = new ArrayList();

                // A record with an end date becomes read-only: every item is disabled, then only
                // item "2" is enabled again.
                if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDAE").ToString() != "")
                {
                    callaza_l_itemsUIDs.Add("2");
                    this.CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(this.CALLAZA_p_Items), false);
                    this.CALLAZA_m_SwitchItemsEnable(callaza_l_itemsUIDs, true);
                }
                else
                {
                    // A record without an end date is editable except for CALLAZA_EDIC,
                    // CALLAZA_ECOJ, CALLAZA_EDAS and CALLAZA_HZAST. CALLAZA_m_RecordAdd enables
                    // all items for a new row instead.
                    this.CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(this.CALLAZA_p_Items), true);

                    callaza_l_itemsUIDs.Add("CALLAZA_EDIC");
                    callaza_l_itemsUIDs.Add("CALLAZA_ECOJ");
                    
                    callaza_l_itemsUIDs.Add("CALLAZA_EDAS");
                    callaza_l_itemsUIDs.Add("CALLAZA_HZAST");
                    this.CALLAZA_m_SwitchItemsEnable(callaza_l_itemsUIDs, false);                    
                }
                
                if (callaza_l_ID != "")
                {
                    callaza_l_SelectZast = callaza_i_sSelectPocetHlas;
                    callaza_l_sPocetHlasovani = callaza_l_SelectZast.Replace("callaza_parameter", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOSJ@").ToString());
                    // The count query uses the same placeholder and id, and its first value is
                    // compared below as text.
                    callaza_l_sPocetHlasovani = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sPocetHlasovani); 
                }
                else callaza_l_sPocetHlasovani = "0";               

                // Item "5" stays enabled only when the count query returns exactly "0". Any other
                // text, including an empty result, disables deletion of the shown record.
                if (callaza_l_sPocetHlasovani != "0")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "5");
                }
                else
                {
                    ((CALLAZA.Base.Bussiness.CALLAZA_Bussiness)CALLAZA_p_Bussiness).CALLAZA_m_EnableItem(CALLAZA_p_SboForm, "5", false);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Naplni data do formulára, ktoré sa vkldajú z globálnej premennej.
        /// </summary>
        private void CALLAZA_m_GenerateDS()
        {
            string callaza_l_zastupca = "";
            try
            {
                // The shared record id is taken from the form only when no other form has set it;
                // this method never clears it.
                if (CALLAZA_GlobalVars.callaza_FDSJ_sOSJ == "")
                {
                    CALLAZA_GlobalVars.callaza_FDSJ_sOSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOSJ@").ToString();
                }

                
                callaza_l_zastupca = callaza_i_sSelectZast.Replace("callaza_parameter", CALLAZA_GlobalVars.callaza_FDSJ_sOSJ);
                callaza_l_zastupca = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_zastupca); 

                // Here both "Y" and a case-insensitive "TRUE" select pane 0.
                if (callaza_l_zastupca == "Y" || callaza_l_zastupca.ToUpper() == "TRUE")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm, 0);
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm, 1);
                }

                // The record whose CALLAZA_EOSJ@ equals the shared id is located in the loaded
                // list, and its values are copied onto the form.
                int callaza_l_iDataSupplyRecordNumber = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupplyRecordNumber(this.CALLAZA_p_FormDataSupply, "CALLAZA_EOSJ@", CALLAZA_GlobalVars.callaza_FDSJ_sOSJ);
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(callaza_l_iDataSupplyRecordNumber);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Vykoná sa pridanie zástupcu.
        /// </summary>
        private void CALLAZA_m_RecordAdd() //ok
        {
            try
            {
                //Tato metoda sa po nakliknuti na tlacidlo add = poziadavka z formulara zatupcu. 
                this.CALLAZA_p_SboForm.Freeze(true);

                // Clearing the values and changed flags keeps nothing from the previously shown
                // record in the new one, and enabling every item also unlocks the fields
                // CALLAZA_m_EnableDisableItems keeps fixed.
                CALLAZA_p_Bussiness.CALLAZA_m_ResetItems(this.CALLAZA_p_Items); //ok
                this.CALLAZA_p_Items.CALLAZA_m_ResetItemsChangedProperty(); //ok
                this.CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(this.CALLAZA_p_Items), true); //ok

                bool env = (CALLAZA_GlobalVars.callaza_FDSJ_sZastupca == "Y"); // ak je zastupcaem
                // CALLAZA_FDSJ_sZastupca decides the starting pane and checkbox state. When it is
                // not "Y", CALLAZA_ECOJ is prefilled with "000".
                if (env == true)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm, 0);
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_HZAST", true);
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm, 1);
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_HZAST", false);
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECOJ", "000");
                }

                // A new row starts with the current date as its start date and "N" in both combos.
                // Item "5" stays disabled because the row is not saved yet.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDAS", CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP());
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CPRIJ", "N");
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CODOS", "N");

                CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "5");

                // When the form was opened from CALLAZA_FDNAS, the checkbox is locked, so the
                // state set from CALLAZA_FDSJ_sZastupca cannot be changed.
                if ((CALLAZA_p_ParentObject != null) && (callaza_i_clsFDNAS != null)) //ok
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "CALLAZA_HZAST");
                }

                this.CALLAZA_p_SboForm.Freeze(false);

                this.CALLAZA_p_SboForm.Update();

                this.CALLAZA_m_SwitchToolBarIcons(false, false, true, true, true, true); ///ostrane navigacne sipky aj pridat sa disablenu
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Vložia sa údaje do tabuľky CALLAZA_IOSJ.
        /// </summary>
        private void CALLAZA_m_InsertSJ()
        {

            try
            {
                // Validation runs in insert mode, so any duplicate row found blocks the insert.
                if (CALLAZA_m_TestSJ(true))
                {
                    // Nastavenie kultúr

                    this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                    // Vloženie záznamu Header-u

                    this.CALLAZA_p_AdditiveValues.Clear();

                    string callaza_l_sBusinessPartnerID = "";
                    // Inserting takes two steps. CALLAZA_m_RecordEstablish creates the row and
                    // returns its key through the out argument, then CALLAZA_m_RecordUpdate writes
                    // the changed items and the additive checkbox value to that key.
                    CALLAZA_RecordResult callaza_l_clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, out callaza_l_sBusinessPartnerID);

                    if (callaza_l_clsRecordResult.CALLAZA_p_IsError == false)
                    {
                        int callaza_i = Int32.Parse(callaza_l_sBusinessPartnerID);
                        // Storing the key in the primary key item ties the form to the new row;
                        // the close handler uses the same key.
                        this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_l_sBusinessPartnerID;

                        string callaza_l_zastupca;
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_HZAST").ToString().ToUpper() == "TRUE")
                        {
                            callaza_l_zastupca = "Y";
                        }
                        else callaza_l_zastupca = "N";
                        // The checkbox value is stored as "Y" or "N" in U_CALLAZA_ZAST because it
                        // is not part of the changed-items set.
                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_HZAST", callaza_i_sUserTableName, "U_CALLAZA_ZAST", callaza_l_zastupca);

                        // Only items in CALLAZA_p_ItemsChanged are written, together with the
                        // additive U_CALLAZA_ZAST value.
                        callaza_l_clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, this.CALLAZA_p_Items.CALLAZA_p_ItemsChanged, this.CALLAZA_p_AdditiveValues);

                        if (callaza_l_clsRecordResult.CALLAZA_p_IsError == false)
                        {
                            // When callaza_glo_FZSJ names a form, this form is put in OK mode and
                            // closed. The CALLAZA_MSJ matrix on the named form is then cleared and
                            // refilled from callaza_i_sSelectPlatnyZast; Forms.Item throws if that
                            // form is not open.
                            if (CALLAZA_GlobalVars.callaza_glo_FZSJ != "") //potrebne pre 2fky aby sa mi po pridani zrusil zast ktorý by inak automaticky bol nastaveny
                            {
                                this.CALLAZA_m_ModeOk();
                                this.CALLAZA_p_SboForm.Close();

                                string callaza_l_sql;
                                // The first token takes the shared CALLAZA_FDSJ_sZastupca flag and
                                // the second takes CALLAZA_p_PlatnostSJaKO.
                                callaza_l_sql = callaza_i_sSelectPlatnyZast.Replace("callaza_parameter(U_CALLAZA_ZAST)", CALLAZA_GlobalVars.callaza_FDSJ_sZastupca);
                                callaza_l_sql = callaza_l_sql.Replace("callaza_parameter(PlatnostSJaKO)", CALLAZA_p_Bussiness.CALLAZA_p_PlatnostSJaKO);

                                SAPbouiCOM.Form callaza_l_zSJForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FZSJ);
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(callaza_l_zSJForm, "CALLAZA_MSJ");
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(callaza_l_zSJForm, "CALLAZA_MSJ", callaza_l_sql);
                                CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(callaza_l_zSJForm, "CALLAZA_MSJ");                                
                            }
                            else
                            {
                                // Without a linked form, the list is reloaded and its last record
                                // is shown. Enabled items, mode and toolbar are then set as for
                                // browsing.
                                this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                                this.CALLAZA_p_SboForm.Freeze(true);
                                this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveLast();
                                CALLAZA_m_EnableDisableItems();
                                this.CALLAZA_p_SboForm.Freeze(false);
                                this.CALLAZA_p_SboForm.Update();

                                this.CALLAZA_m_ModeOk();
                                this.CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);
                            }
                        }
                        else
                        {
                            // Errors from either step are shown with the description carried by
                            // CALLAZA_RecordResult.
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        }
                    }
                    else
                    {
                         this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions go to the status bar and are also rethrown to the event handler.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SetStatusBarMessage(ex.Message, BoMessageTime.bmt_Long, true);
                throw ex;
            }
        }

        /// <summary>
        /// Aktualizujú sa údaje v tabuľke CALLAZA_IOSJ.
        /// </summary>
        /// <returns>Vracia hodnotu true alebo false v závislosti od úspešnosti funkcie.</returns>
        private bool CALLAZA_m_UpdateSJ()
        {
            // Stays false unless the record update succeeds. A failed validation or write
            // therefore makes the after-action handler of item "1" return to update mode.
            bool callaza_l_bOK = false;
            string callaza_l_atZast = "";
            string callaza_l_IdOSJ = "";
            try
            {
                if (CALLAZA_m_TestSJ(false))
                {
                    // Nastavenie kultúr
                    this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                    // Update-ovanie Header-u (CALLAZA_IOSJ)

                    this.CALLAZA_p_AdditiveValues.Clear();

                    callaza_l_atZast = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_HZAST").ToString();
                    // The checkbox value is stored as "Y" or "N" in U_CALLAZA_ZAST.
                    if (callaza_l_atZast.ToUpper() == "TRUE") callaza_l_atZast = "Y"; else callaza_l_atZast = "N";
                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_HZAST", callaza_i_sUserTableName, "U_CALLAZA_ZAST", callaza_l_atZast);

                    // The key for the update comes from the CALLAZA_EOSJ@ field of the shown
                    // record.
                    callaza_l_IdOSJ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOSJ@").ToString();
                    this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_l_IdOSJ;

                    CALLAZA_RecordResult callaza_l_clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, this.CALLAZA_p_Items.CALLAZA_p_ItemsChanged, this.CALLAZA_p_AdditiveValues);

                    if (callaza_l_clsRecordResult.CALLAZA_p_IsError == false)
                    {
                        // After a successful write, the list is reloaded and the current record's
                        // values are redrawn from it.
                        this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                        this.CALLAZA_p_SboForm.Freeze(true);
                        this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshCurrentItemsValues();
                        this.CALLAZA_p_SboForm.Update();
                        this.CALLAZA_p_SboForm.Freeze(false);

                        // When callaza_glo_sZdrojovyFormular names a source form, the CALLAZA_ENAZ
                        // text is copied there: into CALLAZA_EZ when the checkbox is set,
                        // otherwise into CALLAZA_ESJ. By this point callaza_l_atZast holds "Y" or
                        // "N".
                        if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular != "") //refresh fnas obrazovky (linked)
                        {
                            if (callaza_l_atZast.ToUpper() == "TRUE" || callaza_l_atZast == "Y") 
                            {
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_EZ", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ENAZ").ToString());
                            }
                            else CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_ESJ", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ENAZ").ToString());
                        }

                        callaza_l_bOK = true;
                    }
                    else
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return callaza_l_bOK;
        }

        /// <summary>
        /// Zmažú sa údaje v tabuľke CALLAZA_IOSJ.
        /// </summary>
        private void CALLAZA_m_DeleteSJ()
        {
            try
            {
                // Nastavenie kultúr
                this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                //Zmazať vybrané hláseni
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteSJ_01");
                // MessageBox returns the 1-based index of the pressed button, so 1 means the
                // CALLAZA_p_MessageYes button. Any other answer leaves the record untouched.
                if (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                {
                    // The removal goes through a CALLAZA_Record on CALLAZA_IOSJ rather than
                    // through CALLAZA_p_FormDataProcess.
                    CALLAZA_Record callaza_l_clsRecord = new CALLAZA_Record(this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany, callaza_i_sUserTableName);

                    string callaza_l_ID = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOSJ@").ToString();
                    // The id is passed through CALLAZA_m_DoplnNaPocetZnakov with length 8 before
                    // it becomes the record code for removal.
                    callaza_l_ID = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_ID, 8);

                    callaza_l_clsRecord.CALLAZA_p_Code = callaza_l_ID;

                    CALLAZA_RecordResult callaza_l_result = callaza_l_clsRecord.CALLAZA_m_Remove();

                    // On failure, the error code and message are shown together and the form is
                    // not refreshed.
                    if (callaza_l_result.CALLAZA_p_IsError == true)
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_result.CALLAZA_p_ErrorCode + callaza_l_result.CALLAZA_p_ErrorMsg, 1, "", "", "");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteSJ_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                        // The list is reloaded after deletion. If it becomes empty, all items are
                        // cleared; otherwise the values at the current position are redrawn, and
                        // CALLAZA_m_EnableDisableItems then covers the empty-id case.
                        this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();

                        this.CALLAZA_p_SboForm.Freeze(true);
                        if (this.CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount == 0)
                        {
                            this.CALLAZA_p_Bussiness.CALLAZA_m_ResetItems(this.CALLAZA_p_Items);
                        }
                        else
                        {
                            this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshCurrentItemsValues();
                        }
                        CALLAZA_m_EnableDisableItems();
                        this.CALLAZA_p_SboForm.Update();
                        this.CALLAZA_p_SboForm.Freeze(false);

                        this.CALLAZA_m_ModeOk();
                    }
                }
            }

            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
