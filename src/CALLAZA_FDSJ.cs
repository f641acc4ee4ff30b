/*
 * Maintains records of the user table CALLAZA_IOSJ on one form, with browsing, adding, updating
 * and deleting, and checks each record before it is written. The constructor loads numbered query
 * templates from the form's SQL file, and later steps fill their callaza_parameter placeholders.
 * On load, the record list fills the data supply, and both combos get their options from a
 * localized list. The form then either opens a blank record or shows the record named in
 * CALLAZA_GlobalVars. Each navigation or save runs CALLAZA_m_EnableDisableItems, which sets the
 * pane level and locks fields from the current record's data. Saving through item "1" is split
 * across the before and after press handlers, which share the callaza_i_bUpdateOK flag.
 */
using System;
using SAPbouiCOM;
using SAPbobsCOM;
using System.Collections;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Record;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Formulár na spracovanie výkazu skladových jednotiek
    /// </summary>
    public class CALLAZA_FDSJ : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region Deklarácia premenných
        /// <summary>
        /// The add-on given to the constructor. CALLAZA_p_AddOn returns it and CALLAZA_p_Bussiness
        /// reads through it, so both need this field set first.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Form name used with the add-on code as the lookup key for every localized message read
        /// from CALLAZA_Lang.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FDSJ";
        /// <summary>
        /// Shared text buffer. It holds a localized message, but CALLAZA_m_LoadForm also uses it
        /// for the combo option list, and CALLAZA_m_TestSJ briefly stores a message key here before
        /// resolving it.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Table that inserts and updates are written to, and from which the close handler deletes.
        /// CALLAZA_m_DeleteSJ names the same table with its own literal.
        /// </summary>
        string callaza_i_sUserTableName = "CALLAZA_IOSJ";
        /// <summary>
        /// Holds the two layout numbers taken on the first resize: the left edge of CALLAZA_LDAS
        /// and the gap from CALLAZA_LDAS down to CALLAZA_LDAE.
        /// </summary>
        private System.Collections.Hashtable callaza_i_htResize = new System.Collections.Hashtable();
        /// <summary>
        /// False until the first resize has stored the layout numbers. After that, every resize
        /// repositions the date block.
        /// </summary>
        private bool callaza_i_bResize = false;

        /// <summary>
        /// Result of the update run in the before-press handler of item "1", read by the
        /// after-press handler. It starts true and is reset to true on each press, so only a failed
        /// update in this same press puts the form back into update mode.
        /// </summary>
        private bool callaza_i_bUpdateOK = true;
        /// <summary>
        /// Set only when the parent is a CALLAZA_FDNAS form. When set, CALLAZA_m_RecordAdd locks
        /// the representative checkbox.
        /// </summary>
        private CALLAZA_FDNAS callaza_i_clsFDNAS;

        /// <summary>
        /// Query 1 lists the records for the data supply. The templates below are query 3 (SK
        /// duplicates), 4 (CZ duplicates), 5 (representative flag of one record), 6 (a count that
        /// decides whether deleting is allowed) and 7 (list refreshed in another form after an
        /// insert).
        /// </summary>
        string callaza_i_sSelectSJList = "";
        string callaza_i_sSelectDuplSK = "";
        string callaza_i_sSelectDuplCZ = "";
        string callaza_i_sSelectZast = "";
        string callaza_i_sSelectPocetHlas = "";
        string callaza_i_sSelectPlatnyZast = "";
        #endregion

        #region Konštruktor
        /// <summary>
        /// Konštruktor triedy
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Postup spracovania zodpovedajúceho AddOnu</param>
        /// <param name="callaza_a_sFormName">Vyvolaný formulár</param>
        public CALLAZA_FDSJ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Assigned before the query loads below, because CALLAZA_p_Bussiness reads the add-on
            // through this field and would fail while it is still null.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The parent is matched by its full type name; only a CALLAZA_FDNAS parent is kept,
            // and that disables the representative checkbox on new records.
            if (CALLAZA_p_ParentObject != null)
            {
                // Only an exact match of the runtime type name counts, so an object of a type
                // derived from CALLAZA_FDNAS is not kept.
                string callaza_l_sToString = CALLAZA_p_ParentObject.GetType().FullName;
                if (callaza_l_sToString == "CALLAZA.INTRASTAT.CALLAZA_FDNAS")
                {
                    callaza_i_clsFDNAS = (CALLAZA.INTRASTAT.CALLAZA_FDNAS)CALLAZA_p_ParentObject;
                }
            }
            // The queries are loaded once by number from the form's SQL file and later filled in
            // by replacing their callaza_parameter placeholders.
            callaza_i_sSelectSJList = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectDuplSK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectDuplCZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectZast = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectPocetHlas = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectPlatnyZast = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
        }
        #endregion

        #region Properties

        /// <summary>
        /// The add-on that owns this form, as given to the constructor.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }

        }

        /// <summary>
        /// Helper object of the add-on. It does the item reads and writes, pane switching and
        /// queries used throughout this form.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        #endregion

        #region Voidy

        /// <summary>
        /// Moves to the first record only when the data supply has rows. With no rows, the toolbar
        /// icons are still set and the base handler still runs.
        /// </summary>
        protected override void CALLAZA_m_RecordFirst_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            if (CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
            {
                // The form stays frozen while the record changes and the items are re-enabled, and
                // is redrawn once afterwards with Update.
                CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
                // Must run after the move, because it reads the ID, end date and representative
                // flag of the record just loaded.
                CALLAZA_m_EnableDisableItems();
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();
                CALLAZA_m_ModeOk();
            }
            CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);
            base.CALLAZA_m_RecordFirst_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Wraps around at the start. With 5 records and the cursor on index 0, the
        /// CALLAZA_p_MessageEOF text is shown and the cursor moves to index 4; from index 3 it
        /// moves to index 2.
        /// </summary>
        protected override void CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            if (CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
            {
                CALLAZA_p_SboForm.Freeze(true);
                if (CALLAZA_p_FormDataSupply.CALLAZA_p_CurrentRecord == 0)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_Message = CALLAZA_p_Bussiness.CALLAZA_p_MessageEOF;
                    CALLAZA_p_AddOn.CALLAZA_m_SetStatusBarMessage(SAPbouiCOM.BoMessageTime.bmt_Short, false);
                    CALLAZA_p_FormDataSupply.CALLAZA_m_MoveLast();
                }
                else
                {
                    CALLAZA_p_FormDataSupply.CALLAZA_m_MovePrevious();
                }
                CALLAZA_m_EnableDisableItems();

                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();
                CALLAZA_m_ModeOk();
            }
            CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);
            base.CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Wraps around at the end. With 5 records and the cursor on index 4, which is RecordCount
        /// - 1, the CALLAZA_p_MessageBOF text is shown and the cursor moves to index 0; otherwise
        /// it moves to the next index.
        /// </summary>
        protected override void CALLAZA_m_RecordNext_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            if (CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
            {
                CALLAZA_p_SboForm.Freeze(true);
                if (CALLAZA_p_FormDataSupply.CALLAZA_p_CurrentRecord == (CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount - 1))
                {
                    CALLAZA_p_AddOn.CALLAZA_p_Message = CALLAZA_p_Bussiness.CALLAZA_p_MessageBOF;
                    CALLAZA_p_AddOn.CALLAZA_m_SetStatusBarMessage(SAPbouiCOM.BoMessageTime.bmt_Short, false);
                    CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
                }
                else
                {
                    CALLAZA_p_FormDataSupply.CALLAZA_m_MoveNext();
                }
                CALLAZA_m_EnableDisableItems();
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();
                CALLAZA_m_ModeOk();
            }
            CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);
            base.CALLAZA_m_RecordNext_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Jumps to the last record, with the same freeze, enable and OK-mode sequence as the other
        /// navigation handlers.
        /// </summary>
        protected override void CALLAZA_m_RecordLast_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            if (CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
            {
                CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_p_FormDataSupply.CALLAZA_m_MoveLast();
                CALLAZA_m_EnableDisableItems();
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();
                CALLAZA_m_ModeOk();
            }
            CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);
            base.CALLAZA_m_RecordLast_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Runs after the add menu action, so the blank record and its defaults are set after the
        /// form is already in add mode.
        /// </summary>
        protected override void CALLAZA_m_RecordAdd_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_m_RecordAdd();
            base.CALLAZA_m_RecordAdd_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form is filled and positioned before the base load handler runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The date labels and fields are rebuilt in one order: label, then field, then the
                // end label below it, then its field. Each field sits right of its label at left +
                // width. Example: with CALLAZA_LDAS stored at left 300, a label width of 80 and a
                // gap of 20, CALLAZA_EDAS goes to left 380 and CALLAZA_LDAE goes 20 below
                // CALLAZA_LDAS.
                if (callaza_i_bResize)
                {
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_HZAST").Top;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Left = (int)callaza_i_htResize["CALLAZA_LDAS_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EDAS").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EDAS").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top + (int)callaza_i_htResize["CALLAZA_LDAE_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Left;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EDAE").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Top;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EDAE").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Width;
                }
                else
                {
                    // The first resize only records the layout: the left edge of the start-date
                    // label and the vertical gap between the start and end date labels. Every
                    // later resize rebuilds the date block from these two numbers, anchored to the
                    // top of CALLAZA_HZAST.
                    callaza_i_htResize.Add("CALLAZA_LDAS_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Left);
                    callaza_i_htResize.Add("CALLAZA_LDAE_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Top - CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top);
                    callaza_i_bResize = true;
                }
            }
            catch
            {
            }
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Inserting first creates a row with CALLAZA_m_RecordEstablish and then fills it.
            // While the data process still reports the record as only established, closing the
            // form deletes the row that has the current primary key.
            if (CALLAZA_p_FormDataProcess.CALLAZA_p_RecordOnlyEstablished)
            {
                CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);
            }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // With no items registered there is nothing to look up, so the focused item stays as
            // it was.
            if (CALLAZA_p_Items.Count > 0)
            {
                // Items whose ID contains CALLAZA_M are skipped, so matrix clicks never become the
                // focused item and never mark a value as changed.
                if (pVal.ItemUID.IndexOf("CALLAZA_M") == -1)
                {
                    CALLAZA_p_FocusedItem = CALLAZA_p_Items[pVal.ItemUID];
                }
            }
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Uses the same CALLAZA_M exclusion as the focus handler, so matrix edits are never
            // added to the changed items written by an update.
            if (pVal.ItemUID.IndexOf("CALLAZA_M", 0) < 0)
            {
                // Marking the item changed makes it part of CALLAZA_p_ItemsChanged, which is the
                // set of values written by the next update.
                CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // No matrix exclusion here, so every combo that raises this event must be registered
            // in CALLAZA_p_Items or the lookup fails.
            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Form modes follow the SAP Business One numbering: 1 is OK, 2 is update, 3 is add. An
            // update runs before the press so its result is known when the press finishes.
            // Deleting with item "5" is offered only in OK mode.
            switch (pVal.ItemUID)
            {
                case "1":
                    // Cleared first, so a press in a mode other than update never carries over a
                    // failure from an earlier press.
                    callaza_i_bUpdateOK = true;
                    if (pVal.FormMode == 2)
                    {
                        callaza_i_bUpdateOK = CALLAZA_m_UpdateSJ();
                    }
                    break;
                case "5":
                    if (pVal.FormMode == 1)
                    {
                        CALLAZA_m_DeleteSJ();
                    }
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {

            switch (pVal.ItemUID)
            {
                case "1":
                    // In add mode the record is validated and inserted only after the press has
                    // finished. In update mode the update already ran before the press; when it
                    // failed, the form is put back into update mode so the user can correct the
                    // data and save again.
                    if (pVal.FormMode == 3)
                    {
                        CALLAZA_m_InsertSJ();
                    }
                    else if (!callaza_i_bUpdateOK)
                    {
                        CALLAZA_m_ModeUpdate();
                    }
                    break;
                case "CALLAZA_HZAST":
                    // The cast requires the checkbox value to be a bool. Pane 0 is chosen only
                    // when the box is checked and the press succeeded; every other case shows pane
                    // 1.
                    if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HZAST") && pVal.Action_Success)
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm, 0);
                    }
                    else
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm, 1);
                    }
                    CALLAZA_p_SboForm.Update();
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        bool CALLAZA_m_TestSJ(bool callaza_a_bInsert)
        {
            // Stays true unless a check fails. Each failed check shows its own message box and the
            // method returns false. Any exception is passed on to the caller.
            bool callaza_l_bTestOK = true;
            string callaza_l_sErrMsg = "";
            try
            {
                // povinné príznaky
                string callaza_l_sNazov = CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_ValueConverted;
                string callaza_l_sIdentifikacnyKod = CALLAZA_p_Items["CALLAZA_EDIC"].CALLAZA_p_ValueConverted;
                string callaza_l_sDatumSpracovania = CALLAZA_p_Items["CALLAZA_EDAS"].CALLAZA_p_ValueConverted;
                string callaza_l_sCiselnikOblasti = CALLAZA_p_Items["CALLAZA_ECOJ"].CALLAZA_p_ValueConverted;

                // The first missing field starts the list and later ones are appended, each on a
                // new line with its label caption. Example: with a missing name and a missing
                // start date, the header message is followed by those two captions.
                if (callaza_l_sNazov == "")
                {
                    callaza_l_sErrMsg = "\r\n" + CALLAZA_p_Items["CALLAZA_LNAZ"].CALLAZA_p_SboStaticText.Caption;
                }
                if (callaza_l_sIdentifikacnyKod == "")
                {
                    callaza_l_sErrMsg = callaza_l_sErrMsg + "\r\n" + CALLAZA_p_Items["CALLAZA_LDIC"].CALLAZA_p_SboStaticText.Caption;
                }
                if (callaza_l_sDatumSpracovania == "")
                {
                    callaza_l_sErrMsg = callaza_l_sErrMsg + "\r\n" + CALLAZA_p_Items["CALLAZA_LDAS"].CALLAZA_p_SboStaticText.Caption;
                }
                // The area code is required only when the representative box is unchecked and the
                // add-on's CLCReq is "SK". The checkbox value is compared as text, ignoring case.
                if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HZAST").ToString().ToUpper() == "FALSE" && CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "SK" && callaza_l_sCiselnikOblasti == "")
                {
                    callaza_l_sErrMsg = callaza_l_sErrMsg + "\r\n" + CALLAZA_p_Items["CALLAZA_LCOJ"].CALLAZA_p_SboStaticText.Caption;
                }

                if (callaza_l_sErrMsg != "")
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                            callaza_i_sFormName,
                                                                            "CALLAZA_m_TestSJ_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_l_sErrMsg, 1, "", "", "");
                    callaza_l_bTestOK = false;

                }
                else
                {
                    // Testuje, či dátum ukončenia je väčší rovný s dátumom začiatku a anzároveň menší ako dnešný dátum
                    string callaza_l_sDatumUkoncenia = CALLAZA_p_Items["CALLAZA_EDAE"].CALLAZA_p_ValueConverted;
                    // Runs only when an end date is entered, and int.Parse requires both dates and
                    // today's value to be digits. The end must be greater than or equal to the
                    // start, and the start must be strictly less than today's value. Both rules
                    // share the message CALLAZA_m_TestSJ_02.
                    if (callaza_l_sDatumUkoncenia != "")
                    {
                        string callaza_l_sDnesnyDatum = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                        callaza_l_bTestOK = int.Parse(callaza_l_sDatumUkoncenia) >= int.Parse(callaza_l_sDatumSpracovania);
                        if (callaza_l_bTestOK)
                        {
                            callaza_l_bTestOK = int.Parse(callaza_l_sDatumSpracovania) < int.Parse(callaza_l_sDnesnyDatum);
                        }
                        if (!callaza_l_bTestOK)
                        {
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                            callaza_i_sFormName,
                                                                            "CALLAZA_m_TestSJ_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }

                    if (callaza_l_bTestOK)
                    {
                        // Testuje, či už podané výkazy obsahujú rovnaký identifikátor.

                        string callaza_l_sSelectDupl;
                        // The duplicate query is chosen by CLCReq: query 4 for "CZ" and query 3
                        // otherwise. Name, ID code and area code fill parameters 1 to 3, with
                        // single quotes doubled, so A'B becomes A''B inside the SQL text.
                        if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                        {
                            callaza_l_sSelectDupl = callaza_i_sSelectDuplCZ.Replace("callaza_parameter1", callaza_l_sNazov.Replace("'", "''"));

                        }
                        else
                        {
                            callaza_l_sSelectDupl = callaza_i_sSelectDuplSK.Replace("callaza_parameter1", callaza_l_sNazov.Replace("'", "''"));
                        }
                        callaza_l_sSelectDupl = callaza_l_sSelectDupl.Replace("callaza_parameter2", callaza_l_sIdentifikacnyKod.Replace("'", "''"));
                        callaza_l_sSelectDupl = callaza_l_sSelectDupl.Replace("callaza_parameter3", callaza_l_sCiselnikOblasti.Replace("'", "''"));
                        System.Data.DataTable callaza_l_dtDuplicity = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectDupl);

                        if (callaza_l_dtDuplicity.Rows.Count > 0)
                        {
                            // For a new record, any returned row is a duplicate. For an edit, only
                            // rows whose first column differs from the current record's ID count.
                            // Example: editing record 12 passes when the rows hold only 12, but
                            // fails when they hold 12 and 15.
                            if (callaza_a_bInsert) // ak vkladám nový výkaz, tak tu dubicitu nepripustím
                            {
                                callaza_l_bTestOK = false;
                                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                                {
                                    // Only the message key is stored here. It is turned into text
                                    // below, after the country-specific choice has been made.
                                    callaza_i_sErrMsg = "CALLAZA_m_TestSJ_05";

                                }
                                else
                                {
                                    callaza_i_sErrMsg = "CALLAZA_m_TestSJ_03";
                                }
                            }
                            else
                            {
                                string callaza_l_sSelectedIdVykazu = CALLAZA_p_Items["CALLAZA_EOSJ@"].CALLAZA_p_ValueConverted;
                                foreach (System.Data.DataRow callaza_l_drRow in callaza_l_dtDuplicity.Rows)
                                {
                                    if (callaza_l_drRow[0].ToString() != callaza_l_sSelectedIdVykazu)
                                    {
                                        callaza_l_bTestOK = false;
                                        if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                                        {
                                            callaza_i_sErrMsg = "CALLAZA_m_TestSJ_06";
                                        }
                                        else
                                        {
                                            callaza_i_sErrMsg = "CALLAZA_m_TestSJ_04";
                                        }
                                        break;
                                    }
                                }
                            }

                            if (!callaza_l_bTestOK)
                            {
                                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                                    callaza_i_sFormName,
                                                                                    callaza_i_sErrMsg);
                                // Any %par1% marker in the localized text becomes a line break.
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                    }

                    // Reached only when every earlier check passed, and only for the "SK"
                    // requirement.
                    if (callaza_l_bTestOK && CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "SK")
                    {
                        // For SK, choosing option "2" on receipt or dispatch hands the final
                        // verdict to CALLAZA_m_ManageZjedHlas, which overwrites the result through
                        // its out parameter.
                        if (CALLAZA_p_Items["CALLAZA_CPRIJ"].CALLAZA_p_ValueConverted == "2" || CALLAZA_p_Items["CALLAZA_CODOS"].CALLAZA_p_ValueConverted == "2")
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_ManageZjedHlas(true, true, false, out callaza_l_bTestOK);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return callaza_l_bTestOK;
        }

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Query 1 fills the data supply. With AlwaysRefreshRecord set, the supply is told
                // to reload a record whenever it is shown.
                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectSJList);
                CALLAZA_p_FormDataSupply.CALLAZA_p_AlwaysRefreshRecord = true;

                // For "CZ", the area code and its label are hidden. This matches CALLAZA_m_TestSJ,
                // which requires the area code only for "SK".
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                {
                    CALLAZA_p_Items["CALLAZA_LCOJ"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_ECOJ"].CALLAZA_p_SboItem.Visible = false;
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                            callaza_i_sFormName,
                                                                            "CALLAZA_m_LoadForm_02");
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                            callaza_i_sFormName,
                                                                            "CALLAZA_m_LoadForm_01");
                }
                // The same message key also serves as the option list for both receipt and
                // dispatch combos; "CALLAZA_m_LoadForm_02" is used for CZ and
                // "CALLAZA_m_LoadForm_01" otherwise, so the offered options follow the requested
                // country.
                string[] callaza_l_asPrijemODosiel = callaza_i_sErrMsg.Split(';');
                SAPbouiCOM.ValidValues callaza_l_vval = CALLAZA_p_Items["CALLAZA_CPRIJ"].CALLAZA_p_SboComboBox.ValidValues;
                // The list alternates code and description, for example "A;First;B;Second" gives
                // the pairs A/First and B/Second. It therefore needs an even number of parts,
                // because index i + 1 is read for each i.
                for (int callaza_l_i = 0; callaza_l_i < callaza_l_asPrijemODosiel.Length; callaza_l_i += 2)
                {
                    callaza_l_vval.Add(callaza_l_asPrijemODosiel[callaza_l_i], callaza_l_asPrijemODosiel[callaza_l_i + 1]);
                }
                // Dispatch gets exactly the same pairs as receipt, so both combos share one set of
                // codes; the test in CALLAZA_m_TestSJ compares either of them against "2".
                callaza_l_vval = CALLAZA_p_Items["CALLAZA_CODOS"].CALLAZA_p_SboComboBox.ValidValues;
                for (int callaza_l_i = 0; callaza_l_i < callaza_l_asPrijemODosiel.Length; callaza_l_i += 2)
                {
                    callaza_l_vval.Add(callaza_l_asPrijemODosiel[callaza_l_i], callaza_l_asPrijemODosiel[callaza_l_i + 1]);
                }

                // The global flag requests a blank record. It is cleared here, so the next opening
                // shows an existing record again.
                if (CALLAZA_GlobalVars.callaza_FDSJ_bPridat)
                {
                    CALLAZA_m_ModeAdd();
                    CALLAZA_m_RecordAdd();
                    CALLAZA_GlobalVars.callaza_FDSJ_bPridat = false;
                    CALLAZA_m_SwitchToolBarIcons(false, false, true, true, true, true);
                }
                else
                {
                    // Shows the record named by callaza_FDSJ_sOSJ, or the current one when that
                    // global is empty, with locks applied before the single redraw.
                    CALLAZA_p_SboForm.Freeze(true);
                    CALLAZA_m_GenerateDS();

                    CALLAZA_m_EnableDisableItems();
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }



        }

        /// <summary>
        /// Sets up the form for the current record. The pane follows the representative flag from
        /// query 5, where only "Y" gives pane 0. Which items are editable depends on the end date.
        /// Delete button "5" depends on the count from query 6.
        /// </summary>
        private void CALLAZA_m_EnableDisableItems()
        {
            string callaza_l_sZastupca = "";
            try
            {
                string callaza_l_sNazov = CALLAZA_p_Items["CALLAZA_EOSJ@"].CALLAZA_p_ValueConverted;
                // The record ID replaces every callaza_parameter in query 5. The first value of
                // the first row decides the pane.
                string callaza_l_sSelectZastupca = callaza_i_sSelectZast.Replace("callaza_parameter", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOSJ@").ToString());
                if (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelectZastupca) == "Y")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm, 0);
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm, 1);
                }

                ArrayList callaza_l_alItems = new ArrayList();
                // A record with an end date is closed: every item is disabled except item "2". An
                // open record allows editing except ID code, area code, start date and the
                // representative box, which stay fixed once the record exists.
                if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDAE").ToString() != "")
                {
                    callaza_l_alItems.Add("2");
                    CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(CALLAZA_p_Items), false);
                    CALLAZA_m_SwitchItemsEnable(callaza_l_alItems, true);
                }
                else
                {
                    CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(CALLAZA_p_Items), true);

                    callaza_l_alItems.Add("CALLAZA_EDIC");
                    callaza_l_alItems.Add("CALLAZA_ECOJ");
                    callaza_l_alItems.Add("CALLAZA_EDAS");
                    callaza_l_alItems.Add("CALLAZA_HZAST");
                    CALLAZA_m_SwitchItemsEnable(callaza_l_alItems, false);
                }

                // With no ID the count query is skipped and treated as "0", which leaves delete
                // enabled.
                if (callaza_l_sNazov != "")
                {
                    callaza_l_sSelectZastupca = callaza_i_sSelectPocetHlas.Replace("callaza_parameter", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOSJ@").ToString());
                    callaza_l_sZastupca = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelectZastupca);
                }
                else
                {
                    callaza_l_sZastupca = "0";
                }
                // Any count other than "0" disables delete. Example: a result of "3" disables item
                // "5", and "0" enables it.
                if (callaza_l_sZastupca != "0")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "5");
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_EnableItem(CALLAZA_p_SboForm, "5", false);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_GenerateDS()
        {
            string callaza_l_sZastupca = "";
            try
            {
                // When no record ID was handed over in CALLAZA_GlobalVars, the ID shown on the
                // form is used and stored back into that global. It is not cleared here, so later
                // loads reuse it.
                if (CALLAZA_GlobalVars.callaza_FDSJ_sOSJ == "")
                {
                    CALLAZA_GlobalVars.callaza_FDSJ_sOSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOSJ@").ToString();
                }

                callaza_l_sZastupca = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectZast.Replace("callaza_parameter", CALLAZA_GlobalVars.callaza_FDSJ_sOSJ));
                // Unlike CALLAZA_m_EnableDisableItems, both "Y" and "TRUE" in any case select pane
                // 0 here.
                if (callaza_l_sZastupca == "Y" || callaza_l_sZastupca.ToUpper() == "TRUE")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm, 0);
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm, 1);
                }
                // Finds the position in the data supply whose CALLAZA_EOSJ@ value equals the ID,
                // and loads that record's values into the items.
                int callaza_l_iRecord = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupplyRecordNumber(CALLAZA_p_FormDataSupply, "CALLAZA_EOSJ@", CALLAZA_GlobalVars.callaza_FDSJ_sOSJ);
                CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(callaza_l_iRecord);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Prepares a blank record. Values and changed flags are reset first, so the next insert
        /// writes only what is set from here on.
        /// </summary>
        private void CALLAZA_m_RecordAdd()
        {
            try
            {
                CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_p_Bussiness.CALLAZA_m_ResetItems(CALLAZA_p_Items);
                CALLAZA_p_Items.CALLAZA_m_ResetItemsChangedProperty();

                CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(CALLAZA_p_Items), true);
                // The representative default comes from the global callaza_FDSJ_sZastupca. With
                // "Y" the box is checked on pane 0; otherwise it is unchecked on pane 1 and the
                // area code is set to "000".
                if (CALLAZA_GlobalVars.callaza_FDSJ_sZastupca == "Y")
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


                // Defaults: the start date is today in SAP format, both combos are set to "N", and
                // delete is disabled because the record is not saved yet.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDAS", CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP());
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CPRIJ", "N");
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CODOS", "N");
                CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "5");
                // When the form was opened from CALLAZA_FDNAS, the representative box keeps the
                // default set above and cannot be changed.
                if (CALLAZA_p_ParentObject != null && callaza_i_clsFDNAS != null)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "CALLAZA_HZAST");
                }
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();
                CALLAZA_m_SwitchToolBarIcons(false, false, true, true, true, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Vloží nový výkaz do DB
        /// </summary>
        private void CALLAZA_m_InsertSJ()
        {
            try
            {
                // Nothing is written unless CALLAZA_m_TestSJ passes in insert mode, so duplicates
                // are not accepted at all.
                if (CALLAZA_m_TestSJ(true))
                {
                    // Culture and extra values are reset before writing. AdditiveValues is cleared
                    // so only the representative value added below goes out with the changed
                    // items.
                    CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                    CALLAZA_p_AdditiveValues.Clear();
                    string callaza_l_sCode = "";
                    // Step one creates the row and returns its code through the ref string, which
                    // becomes the primary key. int.Parse throws on a non-numeric code; the catch
                    // below shows the text on the status bar and passes the exception on.
                    CALLAZA_RecordResult callaza_l_resInsert = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, ref callaza_l_sCode);
                    if (!callaza_l_resInsert.CALLAZA_p_IsError)
                    {
                        int callaza_l_iCode = int.Parse(callaza_l_sCode);
                        CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_l_sCode;
                        string callaza_l_sZastupca;
                        if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HZAST").ToString().ToUpper() == "TRUE")
                        {
                            callaza_l_sZastupca = "Y";
                        }
                        else
                        {
                            callaza_l_sZastupca = "N";
                        }
                        // The checkbox is stored as Y or N in U_CALLAZA_ZAST, next to the changed
                        // form items.
                        CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_HZAST", callaza_i_sUserTableName, "U_CALLAZA_ZAST", callaza_l_sZastupca);
                        // Step two writes the changed items and the representative value into the
                        // row created above. An error in either step is shown from its
                        // CALLAZA_p_ErrorDescription.
                        callaza_l_resInsert = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, CALLAZA_p_Items.CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
                        if (!callaza_l_resInsert.CALLAZA_p_IsError)
                        {
                            // When callaza_glo_FZSJ names another open form, this form closes and
                            // that form's matrix CALLAZA_MSJ is rebuilt from query 7. Otherwise
                            // this form reloads its list and shows the last record.
                            if (CALLAZA_GlobalVars.callaza_glo_FZSJ != "")
                            {
                                CALLAZA_m_ModeOk();
                                CALLAZA_p_SboForm.Close();

                                // The placeholders include their parenthesised names and are
                                // replaced as literal text, one for the global representative flag
                                // and one for CALLAZA_p_PlatnostSJaKO.
                                string callaza_l_sPlatnyZast = callaza_i_sSelectPlatnyZast.Replace("callaza_parameter(U_CALLAZA_ZAST)", CALLAZA_GlobalVars.callaza_FDSJ_sZastupca);
                                callaza_l_sPlatnyZast = callaza_l_sPlatnyZast.Replace("callaza_parameter(PlatnostSJaKO)", CALLAZA_p_Bussiness.CALLAZA_p_PlatnostSJaKO);

                                SAPbouiCOM.Form callaza_l_form = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FZSJ);
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(callaza_l_form, "CALLAZA_MSJ");
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(callaza_l_form, "CALLAZA_MSJ", callaza_l_sPlatnyZast);
                                CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(callaza_l_form, "CALLAZA_MSJ");
                            }
                            else
                            {
                                // The list is reloaded first so the new row is part of it, then
                                // the cursor moves to its last record.
                                CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                                CALLAZA_p_SboForm.Freeze(true);
                                CALLAZA_p_FormDataSupply.CALLAZA_m_MoveLast();
                                CALLAZA_m_EnableDisableItems();
                                CALLAZA_p_SboForm.Freeze(false);
                                CALLAZA_p_SboForm.Update();
                                CALLAZA_m_ModeOk();
                                CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);
                            }
                        }
                        else
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_resInsert.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        }
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_resInsert.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SetStatusBarMessage(ex.Message, BoMessageTime.bmt_Long, true);
                throw ex;
            }
        }

        private bool CALLAZA_m_UpdateSJ()
        {
            // Returns true only when validation and the database update both succeed. The
            // before-press handler stores the result, and a false value puts the form back into
            // update mode.
            bool callaza_l_bUpdateOK = false;
            string callaza_l_sZastupca;
            string callaza_l_sCode;
            try
            {
                if (CALLAZA_m_TestSJ(false))
                {
                    CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                    CALLAZA_p_AdditiveValues.Clear();
                    // The checkbox text is turned into "Y" when it reads TRUE in any case, and
                    // into "N" for anything else, before it is stored in U_CALLAZA_ZAST.
                    callaza_l_sZastupca = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HZAST").ToString();
                    if (callaza_l_sZastupca.ToUpper() == "TRUE")
                    {
                        callaza_l_sZastupca = "Y";
                    }
                    else
                    {
                        callaza_l_sZastupca = "N";
                    }
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_HZAST", callaza_i_sUserTableName, "U_CALLAZA_ZAST", callaza_l_sZastupca);
                    // The key comes from the ID shown on the form, so the row being updated is
                    // always the one currently displayed.
                    callaza_l_sCode = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOSJ@").ToString();
                    CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_l_sCode;
                    CALLAZA_RecordResult callaza_l_resUpdate = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, CALLAZA_p_Items.CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);


                    if (!callaza_l_resUpdate.CALLAZA_p_IsError)
                    {
                        // After a successful write, the list is reloaded and the current record's
                        // values are read again, so the form shows what was stored.
                        CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();

                        CALLAZA_p_SboForm.Freeze(true);
                        CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshCurrentItemsValues();
                        CALLAZA_p_SboForm.Update();
                        CALLAZA_p_SboForm.Freeze(false);
                        if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular != "")
                        {
                            // After saving, the unit name is written back to the source form: into
                            // CALLAZA_EZ for a representative, into CALLAZA_ESJ otherwise.
                            if (callaza_l_sZastupca.ToUpper() == "TRUE" || callaza_l_sZastupca == "Y")
                            {
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_EZ", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ENAZ").ToString());
                            }
                            else
                            {
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_ESJ", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ENAZ").ToString());
                            }
                        }
                        callaza_l_bUpdateOK = true;
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_resUpdate.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return callaza_l_bUpdateOK;
        }

        private void CALLAZA_m_DeleteSJ()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                        callaza_i_sFormName,
                                                                        "CALLAZA_m_DeleteSJ_01"); // Chcete odstrániť záznam z DB?
                // Deletes only when the user picks the first button, the CALLAZA_p_MessageYes
                // text. Any other answer leaves the record alone.
                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                {
                    CALLAZA_Record callaza_l_recCurrent = new CALLAZA_Record(CALLAZA_p_AddOn.CALLAZA_p_SboCompany, "CALLAZA_IOSJ");
                    // The record's Code is the form's ID passed through
                    // CALLAZA_m_DoplnNaPocetZnakov with 8. A failed removal shows the error code
                    // followed by its message.
                    callaza_l_recCurrent.CALLAZA_p_Code = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOSJ@").ToString(), 8);
                    CALLAZA_RecordResult callaza_l_resDelete = callaza_l_recCurrent.CALLAZA_m_Remove();
                    if (callaza_l_resDelete.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_resDelete.CALLAZA_p_ErrorCode + callaza_l_resDelete.CALLAZA_p_ErrorMsg, 1, "", "", "");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                                callaza_i_sFormName,
                                                                                "CALLAZA_m_DeleteSJ_02"); // Záznam bol z DB odstránený
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                        // The list is reloaded after the removal. With rows left, the current
                        // position is shown again. With none, the items are cleared;
                        // CALLAZA_m_EnableDisableItems then finds an empty ID and enables delete.
                        CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                        CALLAZA_p_SboForm.Freeze(true);
                        if (CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount == 0) //ak dát supply nemá riadky
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_ResetItems(CALLAZA_p_Items);
                        }
                        else
                        {
                            CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshCurrentItemsValues();
                        }
                        CALLAZA_m_EnableDisableItems();
                        CALLAZA_p_SboForm.Update();
                        CALLAZA_p_SboForm.Freeze(false);
                        CALLAZA_m_ModeOk();
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
