/*
 * Runs a detail form for adding or editing one row of a user-defined list table. It is opened from
 * a CALLAZA_FZCIS parent, which supplies the list code, the selected row ID and whether Add or
 * Modify was pressed. The constructor links the parent and loads three SQL templates from the
 * form's SQL source file. The load event then marks fields mandatory and either fills them from
 * the selected row or sets add defaults. Pressing item "1" runs the add or modify path: it
 * validates the fields, checks for duplicates, writes the row, refreshes the parent, clears the
 * parent's flags and ID, and closes the form.
 */
using System;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Connector;
using CALLAZA.Base.Control;
using CALLAZA.Base.Dao;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.Log;
using CALLAZA.Base.Manager;
using CALLAZA.Base.Messenger;
using CALLAZA.Base.Record;
using CALLAZA.Base.User;

namespace CALLAZA.INTRASTAT
{
    //------------------------------------------------------------------------------

    public class CALLAZA_FDCIS : CALLAZA.Base.Form.CALLAZA_Form
    {
        //------------------------------------------------------------------------------

        private CALLAZA_AddOn                       callaza_i_clsAddOn;
        /// <summary>
        /// Parent list form, set only when the caller is a CALLAZA_FZCIS. Every save path reads its
        /// list code, selected ID and pressed flags through this field and writes the flags back.
        /// </summary>
        private CALLAZA_FZCIS                       callaza_i_clsFZCIS;

        /// <summary>
        /// Form name passed to CALLAZA_Lang, so error texts are looked up under this form's keys.
        /// </summary>
        private string                          callaza_i_sFormName = "CALLAZA_FDCIS";

        /// <summary>
        /// Holds the duplicate-row message fetched just before it is shown in a message box by the
        /// add or modify path.
        /// </summary>
        private string                          callaza_i_sErrMsg = String.Empty;

        /// <summary>
        /// Target table for both insert and update, built in CALLAZA_m_LoadForm; it stays empty
        /// until the form has loaded.
        /// </summary>
        private string                          callaza_i_sUserTableName = "";
        /// <summary>
        /// Prefix joined into both the user table name and the link column name used by the update.
        /// </summary>
        private string                          callaza_i_sNameSpace = "CALLAZA_";

        /// <summary>
        /// Item UID of the key field; the add and modify paths do nothing further when this field's
        /// value is an empty string.
        /// </summary>
        private string                          callaza_i_sKodUID = "";
        /// <summary>
        /// UIDs of the four further fields read by add and modify. They are set only for OCK, and
        /// an empty UID leaves the matching value as an empty string in the queries.
        /// </summary>
        private string                          callaza_i_sKodUID2 = "";
        private string                          callaza_i_sKodUID3 = "";
        private string                          callaza_i_sKodUID4 = "";
        private string                          callaza_i_sKodUID5 = "";

        /// <summary>
        /// SQL templates loaded for OCK only: a count of matching rows for add, the row to show for
        /// modify, and a lookup of an existing matching row for modify. They stay empty for other
        /// list codes.
        /// </summary>
        private string                          callaza_i_sSelectPocet = "";
        private string                          callaza_i_sSelectPolozky = "";
        private string                          callaza_i_sSelectExistPolozka = "";

        //------------------------------------------------------------------------------
        public CALLAZA_FDCIS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Stored before the two setup calls, because CALLAZA_p_Bussiness, used by
            // CALLAZA_m_SettingFormSelects, reads the add-on from this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The parent must be resolved first: CALLAZA_m_SettingFormSelects reads the list code
            // from it and loads nothing when it is null.
            CALLAZA_m_SettingParentObjects();
            CALLAZA_m_SettingFormSelects();
        }
        //------------------------------------------------------------------------------
        private void CALLAZA_m_SettingParentObjects()
        {
            // The parent is matched by its full type name, so any other caller leaves
            // callaza_i_clsFZCIS null, the SQL strings stay empty and the load, add and modify
            // paths do nothing.
            if (CALLAZA_p_ParentObject != null)
            {
                string callaza__l_sParentObjectType = CALLAZA_p_ParentObject.GetType().FullName;

                if (callaza__l_sParentObjectType == "CALLAZA.INTRASTAT.CALLAZA_FZCIS")
                {
                    callaza_i_clsFZCIS = (CALLAZA_FZCIS)CALLAZA_p_ParentObject;
                }
            }
        }
        //------------------------------------------------------------------------------
        private void CALLAZA_m_SettingFormSelects()
        {
            if (callaza_i_clsFZCIS != null)
            {
                string callaza_l_sKodCiselnika = callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika;

                if (callaza_l_sKodCiselnika == "OCK")
                {
                    // Entry numbers 1, 2 and 3 pick the queries from the file named by
                    // CALLAZA_p_SqlSourceFileName, so they must match the order of queries in that
                    // file.
                    callaza_i_sSelectPocet = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
                    callaza_i_sSelectPolozky = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);

                    callaza_i_sSelectExistPolozka = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
                }
            }
        }
        //------------------------------------------------------------------------------
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        //------------------------------------------------------------------------------
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Goes through the add-on on each read, so it throws a NullReferenceException if the
            // add-on given to the constructor was null.
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }
        //------------------------------------------------------------------------------
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Form fields are configured and filled before the base load handling runs.
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }
        //------------------------------------------------------------------------------
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The item is flagged as changed because the insert path saves only
                // CALLAZA_p_ItemsChanged, so a changed combo that is not flagged would not be
                // written.
                if (pVal.ItemChanged)
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }
            }
            catch { }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        //------------------------------------------------------------------------------
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Items whose UID contains "CALLAZA_M" are not recorded as the focused item. The
                // check is skipped while the item collection is still empty.
                if (CALLAZA_p_Items.Count > 0 && pVal.ItemUID.IndexOf("CALLAZA_M") == -1)
                {
                    CALLAZA_p_FocusedItem = CALLAZA_p_Items[pVal.ItemUID];
                }
            }
            catch { }

            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        //------------------------------------------------------------------------------
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Any exception from the item lookup is swallowed, so the base handler below still
                // runs and sets BubbleEvent.
                if (pVal.ItemChanged)
                {
                    //Ustanovení, že došlo ke změně hodnoty
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }
            }
            catch { }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        //------------------------------------------------------------------------------
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Item "1" is the form's standard OK/Add/Update button. This handler runs before
                // the action, so the save happens here and the base call follows it.
                if (pVal.ItemUID == "1")
                {
                    if (callaza_i_clsFZCIS != null)
                    {
                        // The parent flag and the form mode must agree. For example, PressedADD
                        // with the form in update mode calls neither path.
                        if (callaza_i_clsFZCIS.CALLAZA_p_PressedADD && pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_ADD_MODE)
                        {
                            CALLAZA_m_ADDCiselnik();
                        }
                        else if (callaza_i_clsFZCIS.CALLAZA_p_PressedMODIFY && pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
                        {
                            CALLAZA_m_MODIFYCiselnik();
                        }
                    }
                }
            }
            catch { }

            // Exceptions from the add or modify path, including those rethrown there, are caught
            // by the empty catch above, so the base handler still runs.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        //------------------------------------------------------------------------------
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Cleared before the base close handling, so the closed form no longer holds its
            // caller.
            CALLAZA_p_CallerForm = null;

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        //------------------------------------------------------------------------------
        private static string CALLAZA_m_SqlValue(string callaza_a_sValue)
        {
            // Null is returned unchanged; any other value has each single quote doubled, e.g. a'b
            // becomes a''b, so it can sit inside a quoted literal in the SQL templates.
            if (callaza_a_sValue == null)
            {
                return callaza_a_sValue;
            }

            return callaza_a_sValue.Replace("'", "''");
        }
        //------------------------------------------------------------------------------
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar switches are turned off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                if (callaza_i_clsFZCIS != null)
                {
                    string callaza_l_sKodCiselnika = callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika;

                    if (callaza_l_sKodCiselnika == "OCK")
                    {
                        // Each OCK field gets its own error text, keyed _101 to _105. The key
                        // field's mandatory flag is set further down for every list code.
                        callaza_i_sKodUID = "CALLAZA_CKOD1";
                        CALLAZA_p_Items[callaza_i_sKodUID].CALLAZA_p_MandatoryErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_101");

                        callaza_i_sKodUID2 = "CALLAZA_EKOE1";
                        CALLAZA_p_Items[callaza_i_sKodUID2].CALLAZA_p_MandatoryErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_102");
                        CALLAZA_p_Items[callaza_i_sKodUID2].CALLAZA_p_Mandatory = true;

                        callaza_i_sKodUID3 = "CALLAZA_EKUR1";
                        CALLAZA_p_Items[callaza_i_sKodUID3].CALLAZA_p_MandatoryErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_103");
                        CALLAZA_p_Items[callaza_i_sKodUID3].CALLAZA_p_Mandatory = true;

                        callaza_i_sKodUID4 = "CALLAZA_EDAS1";
                        CALLAZA_p_Items[callaza_i_sKodUID4].CALLAZA_p_MandatoryErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_104");
                        CALLAZA_p_Items[callaza_i_sKodUID4].CALLAZA_p_Mandatory = true;

                        callaza_i_sKodUID5 = "CALLAZA_EDAE1";
                        CALLAZA_p_Items[callaza_i_sKodUID5].CALLAZA_p_MandatoryErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_105");
                        CALLAZA_p_Items[callaza_i_sKodUID5].CALLAZA_p_Mandatory = true;

                        // Shows pane 1 of the form.
                        CALLAZA_p_SboForm.PaneLevel = 1;
                    }

                    // The user table name is built as namespace + add-on prefix + list code. For
                    // example, prefix "AB" and code "OCK" give "CALLAZA_ABOCK". The same table
                    // name is used for both insert and update.
                    callaza_i_sUserTableName = callaza_i_sNameSpace + CALLAZA_p_AddOn.CALLAZA_p_AddOnPrefix + callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika;

                    // Set for every list code, after the OCK block has chosen the key field UID.
                    CALLAZA_p_Items[callaza_i_sKodUID].CALLAZA_p_Mandatory = true;

                    if (callaza_i_clsFZCIS.CALLAZA_p_PressedMODIFY)
                    {
                        // The placeholder "callaza_parameter1" in the item query is replaced by
                        // the quoted ID of the row the parent has selected, and the form fields
                        // are filled from that row.
                        string callaza_l_sSelect = callaza_i_sSelectPolozky.Replace("callaza_parameter1", CALLAZA_m_SqlValue(callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik));
                        // Runs the filled-in query and writes the returned column values into the
                        // matching form items.
                        CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_l_sSelect);

                        // Update mode is what CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE requires
                        // before it runs the modify path.
                        CALLAZA_m_ModeUpdate();
                    }
                    else if (callaza_i_clsFZCIS.CALLAZA_p_PressedADD)
                    {
                        if (callaza_l_sKodCiselnika == "OCK")
                        {
                            // The default element value "1" passes the later check that it parses
                            // to at least 1.
                            CALLAZA_p_Items[callaza_i_sKodUID2].CALLAZA_p_ValueConverted = "1";
                        }

                        // Add mode is what the item-pressed handler requires before it runs the
                        // add path.
                        CALLAZA_m_ModeAdd();
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors are rethrown to the load event that called this method.
                throw exc;
            }
        }
        //------------------------------------------------------------------------------
        private void CALLAZA_m_ADDCiselnik()
        {
            string callaza_l_sErrMsg = "";

            // Mandatory fields are tested first; on failure, the message this test fills is shown
            // and nothing is saved.
            if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(ref callaza_l_sErrMsg))
            {
                try
                {
                    // If the converted key value is empty, the method ends with no message and the
                    // form stays open.
                    string callaza_l_sKod = CALLAZA_p_Items[callaza_i_sKodUID].CALLAZA_p_ValueConverted;

                    string callaza_l_sKodElement = "";
                    string callaza_l_sKodUroven = "";
                    string callaza_l_sDatumAkceptovaneOd = "";
                    string callaza_l_sDatumAkceptovaneDo = "";

                    if (callaza_i_sKodUID2 != "")
                    {
                        callaza_l_sKodElement = CALLAZA_p_Items[callaza_i_sKodUID2].CALLAZA_p_ValueConverted;
                    }

                    if (callaza_i_sKodUID3 != "")
                    {
                        callaza_l_sKodUroven = CALLAZA_p_Items[callaza_i_sKodUID3].CALLAZA_p_ValueConverted;
                    }

                    if (callaza_i_sKodUID4 != "")
                    {
                        callaza_l_sDatumAkceptovaneOd = CALLAZA_p_Items[callaza_i_sKodUID4].CALLAZA_p_ValueConverted;
                    }

                    if (callaza_i_sKodUID5 != "")
                    {
                        callaza_l_sDatumAkceptovaneDo = CALLAZA_p_Items[callaza_i_sKodUID5].CALLAZA_p_ValueConverted;
                    }

                    if (callaza_l_sKod != "")
                    {
                        bool callaza_l_bTest = true;

                        // For OCK, the element must parse to an integer of at least 1 and the
                        // level to a decimal above 0. For example, element "0" or level "0"
                        // returns without saving or any message.
                        if (callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika == "OCK")
                        {
                            callaza_l_bTest &= (CALLAZA_m_ParseInt(callaza_l_sKodElement) >= 1);
                            callaza_l_bTest &= (CALLAZA_m_ParseDecimal(callaza_l_sKodUroven) > 0);

                            if (!callaza_l_bTest)
                            {
                                return;
                            }
                        }
                        else
                        {
                            callaza_l_bTest = false;
                        }

                        string callaza_l_sSelect;

                        // Each placeholder is replaced by its quoted field value in a fixed order.
                        // The query text in the SQL source file must use the same names,
                        // "callaza_parameter1" to "callaza_parameter5".
                        callaza_l_sSelect = callaza_i_sSelectPocet.Replace("callaza_parameter1", CALLAZA_m_SqlValue(callaza_l_sKod));
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlValue(callaza_l_sKodElement));
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlValue(callaza_l_sKodUroven));
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter4", CALLAZA_m_SqlValue(callaza_l_sDatumAkceptovaneOd));
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter5", CALLAZA_m_SqlValue(callaza_l_sDatumAkceptovaneDo));

                        // The template returns a count and its first value is parsed: "0" lets the
                        // insert go ahead, while "2" shows the _01 duplicate message instead.
                        string callaza_l_sPocet = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect);
                        int callaza_l_iPocetExistujicichRadku = CALLAZA_m_ParseInt(callaza_l_sPocet);

                        // Every list kind, OCK included, is saved only when no matching row exists.
                        callaza_l_bTest = (callaza_i_clsFZCIS != null) && (callaza_l_iPocetExistujicichRadku == 0);

                        if (callaza_l_bTest)
                        {
                            CALLAZA_RecordResult callaza_l_clsRecordResult;

                            //Vložení datových položek do vlastní tabulky
                            string callaza_l_sPrimaryKey = "";

                            // Only items flagged as changed are inserted; the new key comes back
                            // through callaza_l_sPrimaryKey.
                            callaza_l_clsRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableName, ref callaza_l_sPrimaryKey, CALLAZA_p_ItemsChanged, null);

                            // An insert error is shown in a message box rather than thrown.
                            if (callaza_l_clsRecordResult.CALLAZA_p_IsError)
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                            }
                            else
                            {
                                // The new key is stored in the form's primary key item.
                                CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = callaza_l_sPrimaryKey;

                                if (callaza_i_clsFZCIS != null)
                                {
                                    // The parent is refreshed and set to OK mode only when the
                                    // insert succeeded.
                                    callaza_i_clsFZCIS.CALLAZA_m_Refresh();
                                    callaza_i_clsFZCIS.CALLAZA_m_ModeOk();
                                }
                            }

                            if (callaza_i_clsFZCIS != null)
                            {
                                // The flags are reset and the form is closed even after an insert
                                // error, once the error box has been shown.
                                callaza_i_clsFZCIS.CALLAZA_p_PressedADD = false;
                                callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik = "";
                            }
                            
                            CALLAZA_p_SboForm.Close();
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ADDCiselnik_01");

                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Rethrown errors reach the item-pressed handler, whose empty catch ends them.
                    throw exc;
                }
            }
            else
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg, 1, "", "", "");
            }
        }
        //------------------------------------------------------------------------------
        private void CALLAZA_m_MODIFYCiselnik()
        {
            string callaza_l_sErrMsg = "";

            // The key item is filled from the parent's selected ID before validation, so both the
            // duplicate check and the update use that ID.
            CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik;

            if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(ref callaza_l_sErrMsg))
            {
                try
                {
                    bool callaza_l_bTest = true;

                    string callaza_l_sKod = CALLAZA_p_Items[callaza_i_sKodUID].CALLAZA_p_ValueConverted;

                    string callaza_l_sKodElement = "";
                    string callaza_l_sKodUroven = "";
                    string callaza_l_sDatumAkceptovaneOd = "";
                    string callaza_l_sDatumAkceptovaneDo = "";

                    if (callaza_i_sKodUID2 != "")
                    {
                        callaza_l_sKodElement = CALLAZA_p_Items[callaza_i_sKodUID2].CALLAZA_p_ValueConverted;
                    }

                    if (callaza_i_sKodUID3 != "")
                    {
                        callaza_l_sKodUroven = CALLAZA_p_Items[callaza_i_sKodUID3].CALLAZA_p_ValueConverted;
                    }

                    if (callaza_i_sKodUID4 != "")
                    {
                        callaza_l_sDatumAkceptovaneOd = CALLAZA_p_Items[callaza_i_sKodUID4].CALLAZA_p_ValueConverted;
                    }

                    if (callaza_i_sKodUID5 != "")
                    {
                        callaza_l_sDatumAkceptovaneDo = CALLAZA_p_Items[callaza_i_sKodUID5].CALLAZA_p_ValueConverted;
                    }

                    if (callaza_l_sKod != "")
                    {
                        // Same OCK checks as the add path: a failure returns without a message and
                        // leaves the form open. Other list codes skip these checks.
                        if (callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika == "OCK")
                        {
                            callaza_l_bTest &= (CALLAZA_m_ParseInt(callaza_l_sKodElement) >= 1);
                            callaza_l_bTest &= (CALLAZA_m_ParseDecimal(callaza_l_sKodUroven) > 0);

                            if (!callaza_l_bTest)
                            {
                                return;
                            }
                        }
  
                        string callaza_l_sSelect;
                        // Besides the five field values, this query gets the edited row's own key
                        // as "callaza_parameter0".
                        callaza_l_sSelect = callaza_i_sSelectExistPolozka.Replace("callaza_parameter0", CALLAZA_m_SqlValue(CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted));
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", CALLAZA_m_SqlValue(callaza_l_sKod));
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlValue(callaza_l_sKodElement));
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlValue(callaza_l_sKodUroven));
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter4", CALLAZA_m_SqlValue(callaza_l_sDatumAkceptovaneOd));
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter5", CALLAZA_m_SqlValue(callaza_l_sDatumAkceptovaneDo));

                        // Any row returned by the lookup already holds the entered values.
                        CALLAZA_DataSupply callaza_l_clsDataSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_l_sSelect);

                        if (callaza_l_clsDataSupply.CALLAZA_p_Rows.Count > 0)
                        {
                            // Only the first column of the first row is compared with the edited
                            // key. When editing key "5", a returned "5" is the row itself and
                            // passes, while "7" means another row holds these values and blocks
                            // the update.
                            if (callaza_l_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value != CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted)
                            {
                                callaza_l_bTest = false;

                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MODIFYCiselnik_01");

                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }

                        if (callaza_l_bTest)
                        {
                            // Cleared so that values from an earlier save are not sent with this
                            // update.
                            CALLAZA_p_AdditiveValues.Clear();

                            // The link column is named "U_" + namespace + list code, e.g.
                            // "U_CALLAZA_OCK" for code "OCK", and it gets the edited row's key.
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_" + callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika, callaza_i_sUserTableName, "U_" + callaza_i_sNameSpace + callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted);

                            // Unlike the insert, the update passes all items plus the link value,
                            // not only the changed items.
                            CALLAZA_RecordResult callaza_l_clsRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, CALLAZA_p_Items, CALLAZA_p_AdditiveValues);

                            if (callaza_l_clsRecordResult.CALLAZA_p_IsError)
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                            }
                            else
                            {
                                // The parent is refreshed only on success; the flags below are
                                // reset and the form is closed either way.
                                callaza_i_clsFZCIS.CALLAZA_m_Refresh();
                                callaza_i_clsFZCIS.CALLAZA_m_ModeOk();
                            }

                            callaza_i_clsFZCIS.CALLAZA_p_PressedMODIFY = false;
                            callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik = "";

                            CALLAZA_p_SboForm.Close();
                        }
                    }
                }
                catch (Exception exc)
                {
                    throw exc;
                }
            }
            else
            {
                // The form stays open, so the missing mandatory fields can be filled in and saved
                // again.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg, 1, "", "", "");
            }
        }
        //------------------------------------------------------------------------------
    }//CALLAZA_FDCIS
}
