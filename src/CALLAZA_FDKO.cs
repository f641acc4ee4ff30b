/*
 * Drives an SAP Business One form that keeps rows of the user table CALLAZA_IOKO. It browses them
 * through a data supply filled by SQL query 1, adds, updates and deletes them, and keeps the date
 * labels aligned when the form is resized. Platform events arrive through overrides of the
 * CALLAZA_Form base class; each override does its own work and then calls the base handler, which
 * is what assigns BubbleEvent. Saving and updating both run CALLAZA_m_TestKO first, while moving
 * between records, opening on an existing record and deleting end in CALLAZA_m_EnableDisableItems,
 * which decides which items may be edited. Static fields on CALLAZA_GlobalVars link this form to
 * others: this form's UniqueID, the code to open on, a one-shot add flag, and the IDs of the forms
 * to refresh after a save or an update.
 */
using System;
using SAPbouiCOM;
using System.Collections;
using System.Data;

using CALLAZA.Base.Record;
using CALLAZA.Base.Form;
using CALLAZA.Base;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Zdrojove kody k formulari "Ostatni kody"
    /// </summary>
    public class CALLAZA_FDKO : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Trida AddOn
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Nazev formulare
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FDKO";

        /// <summary>
        /// Nazev uzivatelske tabulky
        /// </summary>
        private string callaza_i_sUserTableName = "CALLAZA_IOKO";

        /// <summary>
        /// Chybove hlaseni
        /// </summary>
        private string callaza_i_sErrMsg = String.Empty;

        /// <summary>
        /// Provedena zmena rozmeru formulare
        /// </summary>
        private bool callaza_i_bResize = false;

        /// <summary>
        /// Pozice a rozmery prvku
        /// </summary>
        private Hashtable callaza_i_htResize = new Hashtable();

        /// <summary>
        /// SQL dotaz na vyber dat do seznamu ostatnich kodu
        /// </summary>
        private string callaza_i_sSelectKOList = "";

        /// <summary>
        /// SQL dotaz na otestovani existence duplicitniho zaznamu
        /// </summary>
        private string callaza_i_sSelectDupl = "";

        /// <summary>
        /// SQL dotaz na vyber zaznamu propojenych s datovou sadou IOKO
        /// </summary>
        private string callaza_i_sSelectExistsIOKO = "";

        /// <summary>
        /// SQL dotaz na vyber dat do matice klasifikaci
        /// </summary>
        private string callaza_i_sSelectIOKO = "";


        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="callaza_a_clsAddOn">trida AddOn</param>
        /// <param name="callaza_a_sFormName">nazev formulare</param>
        /// <param name="callaza_a_ParentObject">odkaz na rodicovsky objekt</param>
        public CALLAZA_FDKO(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // reference CALLAZA_AddOn
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // nacteni dotazu
            this.callaza_i_sSelectKOList = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            // Queries are read by index from the add-on's SQL source file. Index 3 is the
            // duplicate check in CALLAZA_m_TestKO, 4 is the linked-row check in
            // CALLAZA_m_EnableDisableItems, and 5 refills the calling form's matrix after a save;
            // index 2 is not read here. All of these go through CALLAZA_p_Bussiness, which needs
            // callaza_i_clsAddOn, so the add-on must be assigned before them.
            this.callaza_i_sSelectDupl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            this.callaza_i_sSelectExistsIOKO = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            this.callaza_i_sSelectIOKO = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
        }


#region VLASTNOSTI

        /// <summary>
        /// Returns the add-on stored by the constructor; CALLAZA_p_Bussiness below reaches the
        /// business helper through it.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Resolved again on each access through the stored add-on; before the constructor
            // assigns callaza_i_clsAddOn, this getter would throw a NullReferenceException.
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

#endregion VLASTNOSTI
#region UDALOSTI


        #region UDALOSTI NAVIGACNI LISTY

        /// <summary>
        /// Udalost pro navigacni list - akce "Prvni zaznam" - nastane pred akci
        /// </summary>
        protected override void CALLAZA_m_RecordFirst_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            // With an empty data supply nothing is moved or refreshed, but the toolbar icons are
            // still switched and the base handler still runs.
            if (this.CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
            {
                // Freeze stops the form from redrawing while the record and the item states
                // change; Freeze(false) followed by Update repaints it once with the final state.
                this.CALLAZA_p_SboForm.Freeze(true);

                this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
                // Re-evaluated after every move, because what may be edited and the state of item
                // "5" depend on the end date and the linked rows of the record now shown.
                this.CALLAZA_m_EnableDisableItems();

                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboForm.Update();

                // prepnuti formulare do rezimu OK - pro ulozeni zmen na formulari
                this.CALLAZA_m_ModeOk();
            }

            // Same icon pattern as after every other move; CALLAZA_m_RecordAdd and the add path of
            // CALLAZA_m_LoadForm pass false as the second argument instead.
            this.CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);

            // This override never sets the out parameter BubbleEvent; only the base handler
            // assigns it, so this call cannot be dropped.
            base.CALLAZA_m_RecordFirst_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalost pro navigacni list - akce "Predchozi zaznam" - nastane pred akci
        /// </summary>
        protected override void CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            if (this.CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
            {
                this.CALLAZA_p_SboForm.Freeze(true);

                // Records are indexed from zero, and Previous wraps around at the start. Example:
                // with 4 records at index 0, the status bar briefly shows CALLAZA_p_MessageEOF and
                // the form moves to index 3.
                if (this.CALLAZA_p_FormDataSupply.CALLAZA_p_CurrentRecord == 0)
                {
                    // The status-bar text is passed through the add-on's CALLAZA_p_Message
                    // property, so it must be assigned before CALLAZA_m_SetStatusBarMessage is
                    // called.
                    this.CALLAZA_p_AddOn.CALLAZA_p_Message = this.CALLAZA_p_Bussiness.CALLAZA_p_MessageEOF;
                    this.CALLAZA_p_AddOn.CALLAZA_m_SetStatusBarMessage(BoMessageTime.bmt_Short, false);
                    this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveLast();
                }
                else
                {
                    // Any index above zero simply steps back by one record.
                    this.CALLAZA_p_FormDataSupply.CALLAZA_m_MovePrevious();
                }
                this.CALLAZA_m_EnableDisableItems();

                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboForm.Update();

                // prepnuti formulare do rezimu OK - pro ulozeni zmen na formulari
                this.CALLAZA_m_ModeOk();
            }

            this.CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);

            base.CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalost pro navigacni list - akce "Dalsi zaznam" - nastane pred akci
        /// </summary>
        protected override void CALLAZA_m_RecordNext_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            if (this.CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
            {
                this.CALLAZA_p_SboForm.Freeze(true);

                // Next wraps at the last index, RecordCount - 1, shows CALLAZA_p_MessageBOF and
                // returns to the first record. Example: with 4 records, index 3 goes to 0 and
                // index 1 goes to 2.
                if (this.CALLAZA_p_FormDataSupply.CALLAZA_p_CurrentRecord == this.CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount - 1)
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_Message = this.CALLAZA_p_Bussiness.CALLAZA_p_MessageBOF;
                    this.CALLAZA_p_AddOn.CALLAZA_m_SetStatusBarMessage(BoMessageTime.bmt_Short, false);
                    this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
                }
                else
                {
                    // Below the last index, the form steps forward by one record.
                    this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveNext();
                }
                this.CALLAZA_m_EnableDisableItems();

                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboForm.Update();

                // prepnuti formulare do rezimu OK - pro ulozeni zmen na formulari
                this.CALLAZA_m_ModeOk();
            }

            this.CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);

            base.CALLAZA_m_RecordNext_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalost pro navigacni list - akce "Posledni zaznam" - nastane pred akci
        /// </summary>
        protected override void CALLAZA_m_RecordLast_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            if (this.CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
            {
                this.CALLAZA_p_SboForm.Freeze(true);

                // Jumps straight to the last record without a status message, unlike the wrap in
                // Next.
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveLast();
                this.CALLAZA_m_EnableDisableItems();

                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboForm.Update();

                // prepnuti formulare do rezimu OK - pro ulozeni zmen na formulari
                this.CALLAZA_m_ModeOk();
            }

            this.CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);

            base.CALLAZA_m_RecordLast_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalost pro navigacni list - akce "Pridat" - nastane po akci
        /// </summary>
        protected override void CALLAZA_m_RecordAdd_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            // Runs once the platform has handled the add menu action; CALLAZA_m_RecordAdd then
            // clears the items, enables them for a new row and prefills the start date.
            this.CALLAZA_m_RecordAdd();

            base.CALLAZA_m_RecordAdd_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion UDALOSTI NAVIGACNI LISTY


        /// <summary>
        /// Zaznamena fakt pri otevreni formulare
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Published before CALLAZA_m_LoadForm, so CALLAZA_m_GOT_FOCUS_BeforeActionFALSE sees
            // the form as open; FORM_ACTIVATE publishes it again and FORM_CLOSE clears it.
            CALLAZA_GlobalVars.callaza_glo_FDKO = this.CALLAZA_p_SboForm.UniqueID;

            // Loads the data and chooses between add mode and showing an existing record, using
            // the globals set by the opener.
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }


        /// <summary>
        /// Udalost pro prepinani velikosti okna - nastane po akci
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (this.callaza_i_bResize)
                {
                    // Runs only after the first resize has recorded the offsets. The start-date
                    // label keeps its recorded distance above CALLAZA_LL and its recorded left
                    // edge.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Top - (int)this.callaza_i_htResize["CALLAZA_LDAS_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Left = (int)this.callaza_i_htResize["CALLAZA_LDAS_L"];

                    // The start-date edit sits on its label's row, directly to its right: its left
                    // edge is the label's left edge plus the label's width.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EDAS").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EDAS").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Width;

                    // The end-date label keeps the recorded gap below the start label and shares
                    // its left edge. Example: if CALLAZA_LL's top is 300 and the recorded offsets
                    // are 40 and 20, CALLAZA_LDAS moves to 260 and CALLAZA_LDAE to 280.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top + (int)this.callaza_i_htResize["CALLAZA_LDAE_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Left;

                    // The end-date edit is placed beside its label in the same way as the
                    // start-date edit.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EDAE").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Top;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EDAE").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Width;
                }
                else
                {
                    // The first resize only records the layout: the start label's left edge, its
                    // distance above CALLAZA_LL, and the gap between the two date labels.
                    // Hashtable.Add throws on a duplicate key, and the catch below would then
                    // swallow that error. So the flag must be set in this same pass.
                    this.callaza_i_htResize.Add("CALLAZA_LDAS_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Left);
                    // Stored as a distance rather than a position, so later resizes keep the start
                    // label the same height above CALLAZA_LL wherever that item moves.
                    this.callaza_i_htResize.Add("CALLAZA_LDAS_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Top - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top);
                    this.callaza_i_htResize.Add("CALLAZA_LDAE_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Top - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top);

                    this.callaza_i_bResize = true;
                }
            }
            catch
            {}

            // Any exception above, such as a missing item, ends the repositioning where it
            // happened, because the empty catch drops it; the base handler runs either way.
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// Udalost pro aktivovani vlozeneho formulare - nastane po akci
        /// </summary>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Published again on activation, so the global names this form's UniqueID whenever it
            // comes to the front.
            CALLAZA_GlobalVars.callaza_glo_FDKO = this.CALLAZA_p_SboForm.UniqueID;

            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// Udalost pri zavreni formulare - nastane po akci
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Cleared first, which stops CALLAZA_m_GOT_FOCUS_BeforeActionFALSE from recording
            // focused items after this point.
            CALLAZA_GlobalVars.callaza_glo_FDKO = "";

            // When the data-process object reports the record as only established, the row keyed
            // by the primary-key item is removed from the user table on close. CALLAZA_m_SaveKO
            // sets that key right after establishing a row and before writing its fields.
            if (this.CALLAZA_p_FormDataProcess.CALLAZA_p_RecordOnlyEstablished)
            {
                this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(this.callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);
            }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// Udalost pro ziskani fokusu na polozky - nastane po akci
        /// </summary>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Focus is tracked only while the global holds a form ID, that is, between load or
            // activation and close.
            if (CALLAZA_GlobalVars.callaza_glo_FDKO != "")
            {
                this.CALLAZA_p_FocusedItem = this.CALLAZA_p_Items[pVal.ItemUID];
            }

            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// Udalost pro validaci dat na polozkach - nastane po akci
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Marks the validated item as changed. CALLAZA_m_SaveKO and CALLAZA_m_UpdateKO pass
            // CALLAZA_p_ItemsChanged to the record update, and CALLAZA_m_RecordAdd resets these
            // marks.
            this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// Udalost pri zmene hodnot v comboboxech - nastane po akci
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Combo boxes are marked the same way, because a selection change raises COMBO_SELECT.
            this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// Udalost pri stisku polozky na formulari - nastane po akci
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string sItemUID = pVal.ItemUID;

            switch (sItemUID)
            {
                case "1":
                    // Item "1" in Add mode saves the new row after the platform has processed the
                    // press; the Update-mode case of the same item runs in the before-action
                    // handler below.
                    if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                    {
                        this.CALLAZA_m_SaveKO();
                    }
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// Udalost pri stisku polozky na formulari - nastane pred akci
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string sItemUID = pVal.ItemUID;

            switch (sItemUID)
            {
                case "1":
                    // Item "1" in Update mode writes the changes before the platform processes the
                    // press.
                    if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                    {
                        this.CALLAZA_m_UpdateKO();
                    }
                    break;
                case "5":
                    // Item "5" triggers the delete only in OK mode, which is the mode the
                    // navigation and save paths switch the form to.
                    if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
                    {
                        this.CALLAZA_m_DeleteKO();
                    }
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

#endregion UDALOSTI
#region METODY

        /// <summary>
        /// Test na spravnost zadanych dat pri zakladani ostatniho kodu
        /// </summary>
        /// <param name="callaza_a_bInsert">True, kdyz se jedna o vlozeni kodu noveho, False, kdyz se jedna o aktualizaci kodu stavajiciho - test se pro to ma provest rozdilne</param>
        /// <returns>TRUE, data jsou spravna, FALSE, data jsou nespravna - je provedena odpovidajici dialogova hlaska</returns>
        private bool CALLAZA_m_TestKO(bool callaza_a_bInsert)
        {
            // Starts true and is lowered by the first check that fails; every failure shows its
            // own message box before the method returns false.
            bool blTest = true;
            string sMissItem = "";

            try
            {
                // nacteni udaju
		        string sPRIE = this.CALLAZA_p_Items["CALLAZA_EPRIE"].CALLAZA_p_ValueConverted;
		        // Each value is read through CALLAZA_p_ValueConverted, and these converted strings
		        // are what the empty, date and duplicate checks compare.
		        string sMENO = this.CALLAZA_p_Items["CALLAZA_EMENO"].CALLAZA_p_ValueConverted;
		        string sDAS = this.CALLAZA_p_Items["CALLAZA_EDAS"].CALLAZA_p_ValueConverted;

                // test na prazdnou hodnotu
		        if (sMENO == "")
		        {
		           // Missing captions are collected in the order CALLAZA_LMENO, CALLAZA_LPRIE,
		           // CALLAZA_LDAS, each on its own line. Example: with the first and third edits
		           // empty, the list is a line break, the CALLAZA_LMENO caption, a line break and
		           // the CALLAZA_LDAS caption.
		           sMissItem = "\r\n" + this.CALLAZA_p_Items["CALLAZA_LMENO"].CALLAZA_p_SboStaticText.Caption;
		        }

		        if (sPRIE == "")
		        {
		           sMissItem = sMissItem + "\r\n" + this.CALLAZA_p_Items["CALLAZA_LPRIE"].CALLAZA_p_SboStaticText.Caption;
		        }

		        if (sDAS == "")
		        {
		           sMissItem = sMissItem + "\r\n" + this.CALLAZA_p_Items["CALLAZA_LDAS"].CALLAZA_p_SboStaticText.Caption;
		        }

                // chyba - chybi vyplnit hodnotu na jedne ci vice polozkach
		        if (sMissItem != "")
		        {
                    // The message text is looked up by add-on code, form name and key, and the
                    // list of missing captions is appended below it.
                    this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestKO_01");
		            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg + sMissItem);
			        blTest = false;
		        }
                else
                {
                    // test na datum
                    string sDAE = this.CALLAZA_p_Items["CALLAZA_EDAE"].CALLAZA_p_ValueConverted;
                    // The date checks run only when an end date is entered; the start date is
                    // filled by then, because an empty one was already reported above.
                    if (sDAE != "")
                    {
                        string sActDate = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                        // Both dates are compared as integers, so the converted values must be all
                        // digits, or Int32.Parse throws and the catch rethrows. The end may equal
                        // the start, and the start must be strictly below today's value. Example:
                        // start 10, end 10, today 11 passes; start 11, today 11 fails.
                        blTest = Int32.Parse(sDAE) >= Int32.Parse(sDAS);
                        if (blTest == true)
                        {
                            blTest = Int32.Parse(sDAS) < Int32.Parse(sActDate);
                        }
                        if (blTest == false)
                        {
                            this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestKO_02");
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                        }
                    }

                    // The duplicate query runs only after the blank and date checks have passed.
                    if (blTest == true)
                    {
                        // test na existenci duplicitniho zaznamu
                        string cmd = "";

                        // sestaveni SQL prikazu
                        cmd = this.callaza_i_sSelectDupl.Replace("callaza_parameter1", (sPRIE ?? "").Replace("'", "''"));
                        // Single quotes in both values are doubled before substitution, so a value
                        // containing an apostrophe stays one SQL string literal; a null value
                        // becomes an empty string.
                        cmd = cmd.Replace("callaza_parameter2", (sMENO ?? "").Replace("'", "''"));

                        // kontrola udaju v databazi
                        System.Data.DataTable dtRes = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(cmd);

		                // An empty result means no stored row has this pair of values.
		                if (dtRes.Rows.Count > 0)
		                {
			                // For a new row, any match is a duplicate.
			                if (callaza_a_bInsert == true)							     // vlozeni zaznamu
                            {
                                blTest = false;
                                this.callaza_i_sErrMsg = "CALLAZA_m_TestKO_03";
                            }
			                else												     // aktualizace zaznamu
                            {
				                // On update the current row itself is expected in the result, so
				                // only a row whose first column differs from the current
				                // CALLAZA_EOKO@ value counts. Example: editing code 5, rows {5}
				                // pass and rows {5, 7} fail at 7.
				                string sOKO = this.CALLAZA_p_Items["CALLAZA_EOKO@"].CALLAZA_p_ValueConverted;
				                foreach (DataRow r in dtRes.Rows)
				                {
					                if (r[0].ToString() != sOKO)
                                    {
                                        blTest = false;
						                this.callaza_i_sErrMsg = "CALLAZA_m_TestKO_04";
     						            break;
                                    }
				                }
                            }

                            // callaza_i_sErrMsg holds the message key chosen above; it is turned
                            // into text here, and every %par1% marker becomes a line break.
                            if (blTest == false)
			                {
                                this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, this.callaza_i_sErrMsg);
                                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
			                }
		                }
                    }
                }
            }
            catch (Exception exc)
            {
                // Rethrown to the caller; CALLAZA_m_SaveKO and CALLAZA_m_UpdateKO rethrow it
                // again.
                throw exc;
            }
            return blTest;
        }


        /// <summary>
        /// Naplneni formulare
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // The data supply is filled with query 1 before either branch, so the
                // existing-record branch can search it.
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectKOList);
                this.CALLAZA_p_FormDataSupply.CALLAZA_p_AlwaysRefreshRecord = true;
                // The add flag is a one-shot request from the opener. It is cleared once the form
                // is in add mode, so a later open without the flag shows an existing record.
                if (CALLAZA_GlobalVars.callaza_FDKO_bPridat)
                {
                    this.CALLAZA_m_ModeAdd();
                    this.CALLAZA_m_RecordAdd();
                    CALLAZA_GlobalVars.callaza_FDKO_bPridat = false;

                    this.CALLAZA_m_SwitchToolBarIcons(false, false, true, true, true, true);
                }
                else
                {
                    // The form is frozen while the record is chosen and the item states are set;
                    // here Update runs before unfreezing.
                    this.CALLAZA_p_SboForm.Freeze(true);

                    // Otherwise the form opens on the record whose code is in the global
                    // CALLAZA_FDKO_sOKO.
                    this.CALLAZA_m_GenerateDS();
                    this.CALLAZA_m_EnableDisableItems();

                    this.CALLAZA_p_SboForm.Update();
                    this.CALLAZA_p_SboForm.Freeze(false);

                    this.CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }


        /// <summary>
        /// Povoleni a zakazani polozek podle platnosti zaznamu
        /// </summary>
        private void CALLAZA_m_EnableDisableItems()
        {
            string cmd = "";
            string result = "";

            try
            {
                ArrayList callaza_1_alIDs = new ArrayList();

                // A record with an end date is read-only except item "2": every item is disabled
                // and then only that one is enabled again.
                if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EDAE").ToString() !=  "")        // ostraneny zaznam - povolit polozku s datem ostraneni
		        {
                    callaza_1_alIDs.Add("2");

                    this.CALLAZA_m_SwitchItemsEnable(this.CALLAZA_p_Bussiness.CALLAZA_m_AllItems(this.CALLAZA_p_Items), false);
                    this.CALLAZA_m_SwitchItemsEnable(callaza_1_alIDs, true);
		        }
                else
                {
                    // A record without an end date has everything enabled except the two fields
                    // used by the duplicate check and the start date. These three are editable
                    // only after CALLAZA_m_RecordAdd enables all items.
                    this.CALLAZA_m_SwitchItemsEnable(this.CALLAZA_p_Bussiness.CALLAZA_m_AllItems(this.CALLAZA_p_Items), true);

                    callaza_1_alIDs.Add("CALLAZA_EMENO");
                    callaza_1_alIDs.Add("CALLAZA_EPRIE");
                    callaza_1_alIDs.Add("CALLAZA_EDAS");

                    this.CALLAZA_m_SwitchItemsEnable(callaza_1_alIDs, false);
                }

                // test delete pres UAE
                string OKO = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOKO@").ToString();

                // With no code shown there is nothing to look up, and the result is taken as "0".
                if (OKO != "")
                {
                    // nacteni SQL pro provedeni kontroly existence zaznamu propojenych s danym ostatnim kodem
                    cmd = this.callaza_i_sSelectExistsIOKO.Replace("callaza_parameter(U_CALLAZA_OKO)", OKO.Replace("'", "''"));
                    
                    // kontrola existence zaznamu
                    result = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(cmd);
                }
                else
                {
                    result = "0";
                }

                // UAE
                if (result != "0")
                {
                    // Any first value other than "0" disables item "5". This last step sets item
                    // "5" whatever the branches above did. Example: query 4 returning 3 disables
                    // it, and 0 enables it.
                    this.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(this.CALLAZA_p_SboForm, "5"); // Delete
                }
                else
                {
                    // POVOLIT
                    this.CALLAZA_p_Bussiness.CALLAZA_m_EnableItem(this.CALLAZA_p_SboForm, "5", false);           // Delete
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }


        /// <summary>
        /// Nastaveni zaznamu datove sady podle vybraneho kodu
        /// </summary>
        private void CALLAZA_m_GenerateDS()
        {
            // Finds the data-supply record whose CALLAZA_EOKO@ equals
            // CALLAZA_GlobalVars.CALLAZA_FDKO_sOKO and loads it into the items, so the opener must
            // set that global whenever the add flag is not set.
            try
            {
                // vypocet poctu zaznamu pro generovani datove sady
                int count = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupplyRecordNumber(this.CALLAZA_p_FormDataSupply, "CALLAZA_EOKO@", CALLAZA_GlobalVars.CALLAZA_FDKO_sOKO);

                // nastavení pridaneho pozadovaneho radku a obnovení hodnot polozek
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(count);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }


        /// <summary>
        /// Pridani zaznamu
        /// </summary>
        private void CALLAZA_m_RecordAdd()
        {
            try
            {
                this.CALLAZA_p_SboForm.Freeze(true);

                // Values are cleared and the changed marks reset, so marks set for the previously
                // shown record do not carry over to the new one.
                this.CALLAZA_p_Bussiness.CALLAZA_m_ResetItems(this.CALLAZA_p_Items);
                this.CALLAZA_p_Items.CALLAZA_m_ResetItemsChangedProperty();

                // Every item is enabled, including the three that CALLAZA_m_EnableDisableItems
                // locks for existing records.
                this.CALLAZA_m_SwitchItemsEnable(this.CALLAZA_p_Bussiness.CALLAZA_m_AllItems(this.CALLAZA_p_Items), true);

                // The start date is prefilled with today in the platform's format.
                // CALLAZA_m_TestKO compares it with today in the SQL format, and requires it to be
                // earlier only when an end date is also entered.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EDAS", this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP());

                // Item "5" stays disabled until a stored record is shown and
                // CALLAZA_m_EnableDisableItems decides again.
                this.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(this.CALLAZA_p_SboForm, "5");

                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboForm.Update();

                // The second icon argument is false while a new row is being entered, where every
                // navigation path passes true.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, true, true, true, true);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }


        /// <summary>
        /// Ulozeni noveho radku
        /// </summary>
        private void CALLAZA_m_SaveKO()
        {
            try
            {
                // test spravnosti zadanych dat
                if (this.CALLAZA_m_TestKO(true) == true)
                {
                    // nastaveni kultury US
                    this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                    // Additive values are cleared so that none left from an earlier save are
                    // written with this row.
                    this.CALLAZA_p_AdditiveValues.Clear();

                    // ulozeni zaznamu do tabulky
                    string sPrimaryKeyItemValue = "";
                    // Establishing the row returns its new key through the ref string. That key
                    // becomes the primary-key value for the update that writes the changed items.
                    CALLAZA_RecordResult callaza_RecordPRIR = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(this.callaza_i_sUserTableName, ref sPrimaryKeyItemValue, null, null);

                    if (callaza_RecordPRIR.CALLAZA_p_IsError == false)
                    {
                        int id = Int32.Parse(sPrimaryKeyItemValue);
                        // Set on the primary-key item before the update;
                        // CALLAZA_m_FORM_CLOSE_BeforeActionFALSE deletes by this value if the
                        // record is still reported as only established.
                        this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = sPrimaryKeyItemValue;

                        callaza_RecordPRIR = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(
                                    this.callaza_i_sUserTableName,
                                    this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value,
                                    this.CALLAZA_p_Items.CALLAZA_p_ItemsChanged,
                                    this.CALLAZA_p_AdditiveValues);

                        if (callaza_RecordPRIR.CALLAZA_p_IsError == false)                  // PRIR se podarilo ulozit
                        {
                            // When the list form whose UniqueID is in callaza_glo_FZKO is open,
                            // this form closes and that form's CALLAZA_MKO matrix is refilled;
                            // otherwise this form stays open on the refreshed set.
                            if (CALLAZA_GlobalVars.callaza_glo_FZKO != "")
                            {
                                this.CALLAZA_m_ModeOk();
                                this.CALLAZA_p_SboForm.Close();

                                // nacti SQl prikaz, uprav query z predpokladane platnosti
                                string qs = this.callaza_i_sSelectIOKO.Replace("callaza_parameter(PlatnostSJaKO)", this.CALLAZA_p_Bussiness.CALLAZA_p_PlatnostSJaKO);

                                // Vyber udaje do matice
                                Form fZKO = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FZKO);

                                // The matrix is emptied first, then filled from query 5 with
                                // CALLAZA_p_PlatnostSJaKO substituted, then set to automatic
                                // selection.
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(fZKO, "CALLAZA_MKO");
	                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(fZKO, "CALLAZA_MKO", qs);
	                            this.CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(fZKO, "CALLAZA_MKO");
                            }
                            else
                            {
                                // aktualizace datove sady vsech zaznamu
                                this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();

                                this.CALLAZA_p_SboForm.Freeze(true);

                                // Moves to the last record of the refreshed set and evaluates the
                                // item states for that record.
                                this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveLast();
                                this.CALLAZA_m_EnableDisableItems();

                                this.CALLAZA_p_SboForm.Freeze(false);
                                this.CALLAZA_p_SboForm.Update();

                                // prepnuti formulare do rezimu OK - pro ulozeni zmen na formulari
                                this.CALLAZA_m_ModeOk();

                                this.CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);
                            }
                        }
                        else
                        {
                            // The row was established but the field update failed; the error
                            // description is shown as returned.
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_RecordPRIR.CALLAZA_p_ErrorDescription);
                        }
                    }
                    else
                    {
                        // Establishing failed, so no key was produced and nothing else is written.
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_RecordPRIR.CALLAZA_p_ErrorDescription);
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }


        /// <summary>
        /// Aktualizace zaznamu
        /// </summary>
        private void CALLAZA_m_UpdateKO()
        {
            string sOKO = "";

            try
            {
                // test spravnosti zadanych dat
                if (this.CALLAZA_m_TestKO(false) == true)
                {
                    // nastaveni kultury US
                    this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                    this.CALLAZA_p_AdditiveValues.Clear();

                    // The code in CALLAZA_EOKO@ is the primary key for the update, the same value
                    // the duplicate check compared rows against.
                    sOKO = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOKO@")).ToString();

                    this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = sOKO;

                    // aktualizace zaznamu v tabulce
                    CALLAZA_RecordResult callaza_RecordOKO = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(
                                this.callaza_i_sUserTableName,
                                this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value,
                                this.CALLAZA_p_Items.CALLAZA_p_ItemsChanged,
                                this.CALLAZA_p_AdditiveValues);

                    if (callaza_RecordOKO.CALLAZA_p_IsError == false)
                    {
                        // aktualizace datove sady vsech zaznamu
                        this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();

                        this.CALLAZA_p_SboForm.Freeze(true);

                        // After the data supply is reloaded, the current position's values are
                        // written back into the items, so the form shows the row as stored.
                        this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshCurrentItemsValues();

                        this.CALLAZA_p_SboForm.Update();
                        this.CALLAZA_p_SboForm.Freeze(false);

                        // akutalizace predchoziho formulare
                        if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular != "")
                        {
                            // The source form's CALLAZA_EKO item receives the CALLAZA_EMENO and
                            // CALLAZA_EPRIE values joined by one space. Example: A and B give "A
                            // B".
                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_EKO", this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EMENO") + " " + this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EPRIE"));
                        }
                    }
                    else
                    {
                        // A failed update leaves the form and the source form unchanged and shows
                        // the error description.
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_RecordOKO.CALLAZA_p_ErrorDescription);
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }


        /// <summary>
        /// Smaze KO zaznam
        /// </summary>
        private void CALLAZA_m_DeleteKO()
        {
            try
            {
                // nastaveni kultury US
                this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // mate jist ze chcete smazat zaznam?
                this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_DeleteKO_01");
                // The message box offers the Yes and No captions as buttons 1 and 2, with button 1
                // as default, and returns the number of the button pressed.
                int iRetCode = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo);
                // Only button 1 continues. A record object for the user table is then built with
                // its code taken from CALLAZA_EOKO@, passed through CALLAZA_m_DoplnNaPocetZnakov
                // with length 8, and removed.
                if (iRetCode == 1)              // ano, chci
                {
                    // smazani zaznamu
                    CALLAZA_RecordResult rr = new CALLAZA_Record(this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany, this.callaza_i_sUserTableName)
                    { CALLAZA_p_Code = this.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOKO@").ToString(), 8) }.CALLAZA_m_Remove();

                    // A failed removal shows the error code and the error message run together
                    // with nothing between them, and the form is left as it was.
                    if (rr.CALLAZA_p_IsError == true)
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rr.CALLAZA_p_ErrorCode + rr.CALLAZA_p_ErrorMsg);
                    }
                    else
                    {
                        // zaznam byl smazan
                        this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_DeleteKO_02");
                        // The success message is shown before the data supply is reloaded.
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);

                        // aktualizace datove sady vsech zaznamu
                        this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();

                        this.CALLAZA_p_SboForm.Freeze(true);

                        // If the last remaining row was deleted there is no record to show, so the
                        // items are cleared; otherwise the values at the current position are
                        // reloaded.
                        if (this.CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount == 0)
                        {
                            this.CALLAZA_p_Bussiness.CALLAZA_m_ResetItems(this.CALLAZA_p_Items);
                        }
                        else
                        {
                            this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshCurrentItemsValues();
                        }
                        // Runs in both cases; with cleared items the code is empty, so the
                        // linked-row check takes "0" and item "5" is enabled.
                        this.CALLAZA_m_EnableDisableItems();

                        this.CALLAZA_p_SboForm.Update();
                        this.CALLAZA_p_SboForm.Freeze(false);

                        // prepnuti formulare do rezimu OK - pro ulozeni zmen na formulari
                        this.CALLAZA_m_ModeOk();
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }


#endregion METODY
    }
}
