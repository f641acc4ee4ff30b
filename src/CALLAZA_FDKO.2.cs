/*
 * Maintains rows of the user table CALLAZA_IOKO through a SAP Business One form. At construction,
 * four SQL texts are read by index from the form's XML source; on load, the record list is filled
 * and the opening record or add mode is chosen from CALLAZA_GlobalVars. Menu navigation moves
 * through the list and wraps at both ends. Button "1" saves a new row in add mode (3) or the
 * edited row in update mode (2), and button "5" deletes in OK mode (1); each path runs through
 * CALLAZA_m_TestKO or a confirmation first. CALLAZA_m_EnableDisableItems runs after every record
 * change and sets which items are editable and whether delete is allowed.
 */
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using System;
using System.Collections;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FDKO : CALLAZA_Form
    {
        /// <summary>
        /// Form for maintaining contact persons stored in the user table CALLAZA_IOKO: browsing,
        /// adding, editing and deleting with required-field, date-range and duplicate checks.
        /// </summary>
        public CALLAZA_FDKO(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The form name is the lookup key that CALLAZA_Lang.CALLAZA_m_GetErrMsgForm uses for
            // the localized error texts shown by this form.
            callaza_i_sFormName = "CALLAZA_FDKO";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sUserTableName = "CALLAZA_IOKO";
            // Holds the layout offsets recorded on the first resize event and stays empty until
            // then.
            callaza_i_htResize = new Hashtable();
            callaza_i_sSelectKOList = "";
            callaza_i_sSelectDupl = "";
            callaza_i_sSelectExistsIOKO = "";
            callaza_i_sSelectIOKO = "";
            // Must be set before the lookups below, because CALLAZA_p_Bussiness reaches the
            // business object through CALLAZA_p_AddOn, which returns this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Each query is picked from the XML source by its index. Index 1 is the record list
            // used on load, 3 is the duplicate query in CALLAZA_m_TestKO, 4 is the query that
            // decides whether button "5" is enabled, and 5 refills the CALLAZA_MKO matrix of the
            // opening form after an insert.
            callaza_i_sSelectKOList = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectDupl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectExistsIOKO = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectIOKO = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 5);
        }

        /// <summary>
        /// Returns the add-on passed to the constructor; the SAP application, company and message
        /// calls below all go through it.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Shortcut to the add-on's business helper, which this form uses to run queries and to
        /// read and write item values on SAP forms.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Moves to the first record only when the list has at least one record; with zero records
        /// only the toolbar is switched and the base handler runs. The form is frozen while values
        /// change, and CALLAZA_m_EnableDisableItems runs before the unfreeze so the new record's
        /// editable state appears together with its values.
        /// </summary>
        protected override void CALLAZA_m_RecordFirst_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            if (CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
            {
                CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
                CALLAZA_m_EnableDisableItems();
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();
                CALLAZA_m_ModeOk();
            }
            CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);
            base.CALLAZA_m_RecordFirst_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Previous wraps around: on index 0 a short status-bar message is shown and the list jumps
        /// to the last record. For example, with 5 records a press at index 0 lands on index 4, and
        /// a press at index 3 lands on index 2.
        /// </summary>
        protected override void CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            if (CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
            {
                CALLAZA_p_SboForm.Freeze(true);
                if (CALLAZA_p_FormDataSupply.CALLAZA_p_CurrentRecord == 0)
                {
                    // The text is placed on the add-on first because CALLAZA_m_SetStatusBarMessage
                    // takes no text argument and shows whatever was set, so these two calls must
                    // stay in this order.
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
        /// Next wraps the other way: at index RecordCount - 1 it shows a short message and jumps to
        /// the first record. For example, with 5 records index 4 goes to 0, and index 2 goes to 3.
        /// </summary>
        protected override void CALLAZA_m_RecordNext_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            if (CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
            {
                CALLAZA_p_SboForm.Freeze(true);
                if (CALLAZA_p_FormDataSupply.CALLAZA_p_CurrentRecord == CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount - 1)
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
        /// Follows the same pattern as the first-record handler and only acts when the list is not
        /// empty.
        /// </summary>
        protected override void CALLAZA_m_RecordLast_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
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
        /// Runs after SAP has handled the Add menu action, then clears and prepares the items for a
        /// new entry through CALLAZA_m_RecordAdd.
        /// </summary>
        protected override void CALLAZA_m_RecordAdd_BeforeActionFALSE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_m_RecordAdd();
            base.CALLAZA_m_RecordAdd_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's unique ID is stored globally so other forms can find it.
            // CALLAZA_GOT_FOCUS checks this value to know the form is open.
            CALLAZA_GlobalVars.callaza_glo_FDKO = base.CALLAZA_p_SboForm.UniqueID;
            // The list is loaded before the base load handler runs, so the data supply is ready
            // when the base code continues.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The first resize event only records the layout. Later resizes use those offsets
                // to keep the date labels and fields at a fixed distance above CALLAZA_LL.
                if (callaza_i_bResize)
                {
                    // The start-date label keeps its recorded vertical gap to CALLAZA_LL and its
                    // original left position. Each edit field sits directly to the right of its
                    // label.
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Top - (int)callaza_i_htResize["CALLAZA_LDAS_T"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Left = (int)callaza_i_htResize["CALLAZA_LDAS_L"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_EDAS").Top = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top;
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_EDAS").Left = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Left + base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Width;
                    // The end-date label keeps its recorded offset below the start-date label and
                    // shares its left edge. For example, with a stored CALLAZA_LDAE_T of 15 and
                    // CALLAZA_LDAS at top 360, CALLAZA_LDAE goes to 375.
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Top = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top + (int)callaza_i_htResize["CALLAZA_LDAE_T"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Left = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Left;
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_EDAE").Top = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Top;
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_EDAE").Left = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Left + base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Width;
                }
                else
                {
                    // Hashtable.Add throws if a key already exists. It only runs once because
                    // callaza_i_bResize is set straight after, and the empty catch swallows any
                    // failure.
                    callaza_i_htResize.Add("CALLAZA_LDAS_L", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Left);
                    // The gap is stored as the CALLAZA_LL top minus the label top. For example,
                    // with CALLAZA_LL at 300 and CALLAZA_LDAS at 260 the stored value is 40, and a
                    // later CALLAZA_LL top of 400 puts the label at 360.
                    callaza_i_htResize.Add("CALLAZA_LDAS_T", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Top - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top);
                    callaza_i_htResize.Add("CALLAZA_LDAE_T", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Top - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top);
                    callaza_i_bResize = true;
                }
            }
            catch
            {
            }
            // The base resize handler runs whether or not the layout step above failed.
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// The global ID is refreshed on every activation as well as on load, so it holds the
        /// unique ID of the instance of this form that was activated last.
        /// </summary>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FDKO = base.CALLAZA_p_SboForm.UniqueID;
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Cleared before anything else, so the focus tracking in the GOT_FOCUS handler stops
            // once the form is closing.
            CALLAZA_GlobalVars.callaza_glo_FDKO = "";
            // A record that has been established but not completed (see CALLAZA_m_SaveKO) is
            // deleted on close, so no half-saved row is left in the table.
            if (base.CALLAZA_p_FormDataProcess.CALLAZA_p_RecordOnlyEstablished)
            {
                // The key passed here is the one CALLAZA_m_SaveKO placed in
                // CALLAZA_p_PrimaryKeyItem right after establishing the row.
                base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);
            }
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // When this holds, the item that just got focus is stored in CALLAZA_p_FocusedItem; an
            // empty string leaves the stored item unchanged.
            if (CALLAZA_GlobalVars.callaza_glo_FDKO != "")
            {
                base.CALLAZA_p_FocusedItem = base.CALLAZA_p_Items[pVal.ItemUID];
            }
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // The item is flagged as changed so that CALLAZA_m_RecordUpdate includes it in
            // CALLAZA_p_ItemsChanged.
            base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Combo selections are flagged the same way as validated fields, so a changed
            // selection is also written by the next update.
            base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Insert runs after the event (mode 3). Update and delete run before the event (mode 2
            // and mode 1), as handled in CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE.
            if (pVal.ItemUID == "1" && pVal.FormMode == 3)
            {
                CALLAZA_m_SaveKO();
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Button "1" saves edits only in update mode (2). Button "5" deletes only in OK mode (1),
        /// so it has no effect while a record is being added or edited.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "1":
                    {
                        if (pVal.FormMode == 2)
                        {
                            CALLAZA_m_UpdateKO();
                        }
                        break;
                    }
                case "5":
                    {
                        if (pVal.FormMode == 1)
                        {
                            CALLAZA_m_DeleteKO();
                        }
                        break;
                    }
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Checks the form before a save and returns false after showing a message box for the
        /// first failing stage. The stages run in order, each only if the ones before passed:
        /// required items, then the date range, then the duplicate query on the CALLAZA_EPRIE and
        /// CALLAZA_EMENO values. With callaza_a_bInsert true, any duplicate row fails; on update, a
        /// row fails only if its key differs from CALLAZA_EOKO@.
        /// </summary>
        private bool CALLAZA_m_TestKO(bool callaza_a_bInsert)
        {
            bool result = true;
            string text = "";
            try
            {
                string text2 = base.CALLAZA_p_Items["CALLAZA_EPRIE"].CALLAZA_p_ValueConverted;
                string text3 = base.CALLAZA_p_Items["CALLAZA_EMENO"].CALLAZA_p_ValueConverted;
                string text4 = base.CALLAZA_p_Items["CALLAZA_EDAS"].CALLAZA_p_ValueConverted;
                // Each empty required item appends a line break and its label caption, so one
                // message lists every missing field. For example, empty CALLAZA_EMENO and
                // CALLAZA_EDAS give a line with the CALLAZA_LMENO caption followed by a line with
                // the CALLAZA_LDAS caption.
                if (text3 == "")
                {
                    text = "\r\n" + base.CALLAZA_p_Items["CALLAZA_LMENO"].CALLAZA_p_SboStaticText.Caption;
                }
                if (text2 == "")
                {
                    text = text + "\r\n" + base.CALLAZA_p_Items["CALLAZA_LPRIE"].CALLAZA_p_SboStaticText.Caption;
                }
                if (text4 == "")
                {
                    text = text + "\r\n" + base.CALLAZA_p_Items["CALLAZA_LDAS"].CALLAZA_p_SboStaticText.Caption;
                }
                if (text != "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestKO_01");
                    // The localized heading is shown first, followed by the collected captions,
                    // each on its own line.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + text, 1, "", "", "");
                    result = false;
                }
                else
                {
                    // The range check applies only when CALLAZA_EDAE has a value; an empty end
                    // value passes straight to the duplicate check.
                    string text5 = base.CALLAZA_p_Items["CALLAZA_EDAE"].CALLAZA_p_ValueConverted;
                    if (text5 != "")
                    {
                        string text6 = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                        // Both values are parsed as integers. The end value must be at least the
                        // start value, so equal values pass; a non-numeric value makes int.Parse
                        // throw, and the exception reaches the caller.
                        result = int.Parse(text5) >= int.Parse(text4);
                        if (result)
                        {
                            // Reached only when the range is valid. The start value must be
                            // strictly below the value from CALLAZA_m_GetCurrentDateForSQL(false),
                            // so a start equal to it fails.
                            result = int.Parse(text4) < int.Parse(text6);
                        }
                        if (!result)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestKO_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                    if (result)
                    {
                        string sqlOrProcedure = "";
                        // Both parameters are inserted into the SQL as text, with every single
                        // quote doubled so that a value containing an apostrophe stays inside its
                        // string literal.
                        sqlOrProcedure = callaza_i_sSelectDupl.Replace("callaza_parameter1", text2.Replace("'", "''"));
                        sqlOrProcedure = sqlOrProcedure.Replace("callaza_parameter2", text3.Replace("'", "''"));
                        System.Data.DataTable dataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sqlOrProcedure);
                        // An empty result means there is no duplicate, and the result stays true.
                        if (dataTable.Rows.Count > 0)
                        {
                            if (callaza_a_bInsert)
                            {
                                result = false;
                                // The message key is held in callaza_i_sErrMsg for now and
                                // replaced by its localized text below.
                                callaza_i_sErrMsg = "CALLAZA_m_TestKO_03";
                            }
                            else
                            {
                                // On update, a match is allowed only when it is the record being
                                // edited, and the comparison is done as strings. For example, when
                                // editing key 7, result rows 7 and 12 fail on row 12, while a
                                // result holding only row 7 passes.
                                string text7 = base.CALLAZA_p_Items["CALLAZA_EOKO@"].CALLAZA_p_ValueConverted;
                                foreach (System.Data.DataRow dataRow in dataTable.Rows)
                                {
                                    if (dataRow[0].ToString() != text7)
                                    {
                                        result = false;
                                        callaza_i_sErrMsg = "CALLAZA_m_TestKO_04";
                                        break;
                                    }
                                }
                            }
                            if (!result)
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_i_sErrMsg);
                                // The localized text marks its line breaks with the placeholder
                                // %par1%, which is turned into CRLF before display.
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Fills the data supply with the list query, then chooses the opening state from globals
        /// set before the form was opened: callaza_FDKO_bPridat opens an empty new record, and
        /// otherwise the record keyed by CALLAZA_FDKO_sOKO is shown.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectKOList);
                base.CALLAZA_p_FormDataSupply.CALLAZA_p_AlwaysRefreshRecord = true;
                if (CALLAZA_GlobalVars.callaza_FDKO_bPridat)
                {
                    base.CALLAZA_m_ModeAdd();
                    CALLAZA_m_RecordAdd();
                    // Reset right after use, so only this opening starts in add mode.
                    CALLAZA_GlobalVars.callaza_FDKO_bPridat = false;
                    CALLAZA_m_SwitchToolBarIcons(false, false, true, true, true, true);
                }
                else
                {
                    CALLAZA_p_SboForm.Freeze(true);
                    // Otherwise the form opens positioned on the record whose key matches
                    // CALLAZA_FDKO_sOKO.
                    CALLAZA_m_GenerateDS();
                    CALLAZA_m_EnableDisableItems();
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets editability from the current record. When CALLAZA_EDAE has a value, every item
        /// except "2" is disabled. Otherwise all items are enabled except CALLAZA_EMENO,
        /// CALLAZA_EPRIE and CALLAZA_EDAS. Then button "5" is enabled only if the first value of
        /// the usage query for the CALLAZA_EOKO@ key is "0"; an empty key counts as "0".
        /// </summary>
        private void CALLAZA_m_EnableDisableItems()
        {
            string text = "";
            try
            {
                ArrayList arrayList = new ArrayList();
                if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EDAE").ToString() != "")
                {
                    arrayList.Add("2");
                    CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(base.CALLAZA_p_Items), false);
                    CALLAZA_m_SwitchItemsEnable(arrayList, true);
                }
                else
                {
                    CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(base.CALLAZA_p_Items), true);
                    arrayList.Add("CALLAZA_EMENO");
                    arrayList.Add("CALLAZA_EPRIE");
                    arrayList.Add("CALLAZA_EDAS");
                    CALLAZA_m_SwitchItemsEnable(arrayList, false);
                }
                string text2 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOKO@").ToString();
                if (text2 != "")
                {
                    // The placeholder callaza_parameter(U_CALLAZA_OKO) is replaced by the key,
                    // with quotes doubled.
                    string sqlOrProcedure = callaza_i_sSelectExistsIOKO.Replace("callaza_parameter(U_CALLAZA_OKO)", text2.Replace("'", "''"));
                    text = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sqlOrProcedure);
                }
                else
                {
                    text = "0";
                }
                if (text != "0")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(base.CALLAZA_p_SboForm, "5");
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_EnableItem(base.CALLAZA_p_SboForm, "5", false);
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Finds the list position of the record whose CALLAZA_EOKO@ equals CALLAZA_FDKO_sOKO and
        /// loads that record's values into the items.
        /// </summary>
        private void CALLAZA_m_GenerateDS()
        {
            try
            {
                int record_Number = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupplyRecordNumber(base.CALLAZA_p_FormDataSupply, "CALLAZA_EOKO@", CALLAZA_GlobalVars.CALLAZA_FDKO_sOKO);
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(record_Number);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Clears all values and changed flags so nothing from the previous record counts as a
        /// change, and enables every item. It also disables button "5", because the new entry has
        /// no stored row yet.
        /// </summary>
        private void CALLAZA_m_RecordAdd()
        {
            try
            {
                CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_p_Bussiness.CALLAZA_m_ResetItems(base.CALLAZA_p_Items);
                base.CALLAZA_p_Items.CALLAZA_m_ResetItemsChangedProperty();
                CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(base.CALLAZA_p_Items), true);
                // The start item is prefilled with the current date, so the required start check
                // in CALLAZA_m_TestKO passes unless the user clears it.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EDAS", CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP());
                CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(base.CALLAZA_p_SboForm, "5");
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();
                CALLAZA_m_SwitchToolBarIcons(false, false, true, true, true, true);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs only when CALLAZA_m_TestKO passes in insert mode; an error from either record step
        /// is shown in a message box, and the form is left open.
        /// </summary>
        private void CALLAZA_m_SaveKO()
        {
            try
            {
                if (CALLAZA_m_TestKO(callaza_a_bInsert: true))
                {
                    // Switches the add-on to US culture before writing, as CALLAZA_m_UpdateKO and
                    // CALLAZA_m_DeleteKO also do.
                    CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                    // Cleared so that additive values from an earlier save are not sent again with
                    // this record.
                    base.CALLAZA_p_AdditiveValues.Clear();
                    string sInternalKey = "";
                    // The save has two steps. First an empty row is established to obtain its key,
                    // then the changed items are written into that row. If the update fails, the
                    // established row remains, and CALLAZA_m_FORM_CLOSE removes it.
                    CALLAZA_RecordResult callaZa_RecordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, out sInternalKey, null, null);
                    if (!callaZa_RecordResult.CALLAZA_p_IsError)
                    {
                        int.Parse(sInternalKey);
                        // The new key becomes the primary key item's value; the update below
                        // targets it, and it is also the key deleted on close if the row stays
                        // only established.
                        base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = sInternalKey;
                        callaZa_RecordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, base.CALLAZA_p_Items.CALLAZA_p_ItemsChanged, base.CALLAZA_p_AdditiveValues);
                        if (!callaZa_RecordResult.CALLAZA_p_IsError)
                        {
                            // When the form was opened from the form tracked in callaza_glo_FZKO,
                            // this form closes and the CALLAZA_MKO matrix on that form is
                            // reloaded. Otherwise the list refreshes and moves to the last record.
                            if (CALLAZA_GlobalVars.callaza_glo_FZKO != "")
                            {
                                CALLAZA_m_ModeOk();
                                base.CALLAZA_p_SboForm.Close();
                                // The placeholder callaza_parameter(PlatnostSJaKO) is replaced by
                                // the business object's CALLAZA_p_PlatnostSJaKO text before the
                                // query refills the matrix.
                                string callaza_a_sSql = callaza_i_sSelectIOKO.Replace("callaza_parameter(PlatnostSJaKO)", CALLAZA_p_Bussiness.CALLAZA_p_PlatnostSJaKO);
                                SAPbouiCOM.Form callaza_a_objSBOForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FZKO);
                                // The matrix is cleared, refilled from the query and then set to
                                // automatic selection mode, in that order.
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(callaza_a_objSBOForm, "CALLAZA_MKO");
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(callaza_a_objSBOForm, "CALLAZA_MKO", callaza_a_sSql);
                                CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(callaza_a_objSBOForm, "CALLAZA_MKO");
                            }
                            else
                            {
                                // The list is re-read so it includes the new row, and the form
                                // then shows the last record with its editable state and OK mode.
                                base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                                CALLAZA_p_SboForm.Freeze(true);
                                base.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveLast();
                                CALLAZA_m_EnableDisableItems();
                                CALLAZA_p_SboForm.Freeze(false);
                                CALLAZA_p_SboForm.Update();
                                CALLAZA_m_ModeOk();
                                CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);
                            }
                        }
                        else
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaZa_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        }
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaZa_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes the edits to the row keyed by CALLAZA_EOKO@ after CALLAZA_m_TestKO passes in
        /// update mode; only items in CALLAZA_p_ItemsChanged are sent. On success the list is
        /// re-read and the current position is shown again.
        /// </summary>
        private void CALLAZA_m_UpdateKO()
        {
            string text = "";
            try
            {
                if (CALLAZA_m_TestKO(callaza_a_bInsert: false))
                {
                    CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                    base.CALLAZA_p_AdditiveValues.Clear();
                    text = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOKO@").ToString();
                    base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = text;
                    CALLAZA_RecordResult callaZa_RecordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, base.CALLAZA_p_Items.CALLAZA_p_ItemsChanged, base.CALLAZA_p_AdditiveValues);
                    if (!callaZa_RecordResult.CALLAZA_p_IsError)
                    {
                        base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                        base.CALLAZA_p_SboForm.Freeze(true);
                        base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshCurrentItemsValues();
                        base.CALLAZA_p_SboForm.Update();
                        base.CALLAZA_p_SboForm.Freeze(false);
                        // After an update, the source form's CALLAZA_EKO field is set to the first
                        // name and surname joined by a space, so it shows the edited name.
                        if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular != "")
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, "CALLAZA_EKO", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EMENO")?.ToString() + " " + CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EPRIE")?.ToString());
                        }
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaZa_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Asks with Yes and No buttons, and deletes only when the first button (return value 1) is
        /// chosen. On a remove error, the error code and message are shown and the method returns
        /// without refreshing.
        /// </summary>
        private void CALLAZA_m_DeleteKO()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteKO_01");
                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                {
                    CALLAZA_Record callaza_Record = new CALLAZA_Record(CALLAZA_p_AddOn.CALLAZA_p_SboCompany, callaza_i_sUserTableName);
                    // The CALLAZA_EOKO@ key is passed through CALLAZA_m_DoplnNaPocetZnakov with
                    // length 8 and then used as the record Code to remove.
                    callaza_Record.CALLAZA_p_Code = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOKO@").ToString(), 8);
                    CALLAZA_RecordResult callaZa_RecordResult = callaza_Record.CALLAZA_m_Remove();
                    if (callaZa_RecordResult.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaZa_RecordResult.CALLAZA_p_ErrorCode + callaZa_RecordResult.CALLAZA_p_ErrorMsg, 1, "", "", "");
                        return;
                    }
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteKO_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                    CALLAZA_p_SboForm.Freeze(true);
                    // With zero records left the items are cleared; otherwise the values at the
                    // current position are shown again, then editability and mode are updated.
                    if (base.CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount == 0)
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_ResetItems(base.CALLAZA_p_Items);
                    }
                    else
                    {
                        base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshCurrentItemsValues();
                    }
                    CALLAZA_m_EnableDisableItems();
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_m_ModeOk();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
    }
}
