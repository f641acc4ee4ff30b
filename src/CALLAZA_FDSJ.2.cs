/*
 * Edits rows of the user table CALLAZA_IOSJ through one SAP Business One form: browse, add, update
 * and delete. The constructor loads SQL templates from the XML source, and CALLAZA_m_LoadForm
 * fills the form's data supply with the list query. Each query step swaps a placeholder for a form
 * value. Pressing item "1" in update mode validates and updates before the action, and the outcome
 * is kept in callaza_i_bUpdateOK for the after-action handler, which inserts in add mode. Item "5"
 * in OK mode runs the confirmed delete. CALLAZA_GlobalVars carries state from the calling forms,
 * and the country code (CZ or SK) picks the combo values, the visible fields and the duplicate
 * query.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using CALLAZA.Base.Bussiness;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FDSJ : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Stores the form and table names and starts every query string empty, then reads the
        /// query templates. The parent test reads CALLAZA_p_ParentObject, the value the base
        /// constructor received, so it must come after the base call.
        /// </summary>
        public CALLAZA_FDSJ(CALLAZA.INTRASTAT.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName = "CALLAZA_FDSJ";
            callaza_i_sErrMsg = String.Empty;

            // This table name is used when a row is established, updated and, on close, deleted.
            // CALLAZA_m_DeleteSJ passes the same name as a literal.
            callaza_i_sUserTableName = "CALLAZA_IOSJ";

            // Holds two layout values captured on the first resize event. Hashtable.Add throws on
            // a repeated key, but callaza_i_bResize stops a second capture.
            callaza_i_htResize = new Hashtable();
            // Starts true so that an after-press of "1" with no failed update before it does not
            // switch the form back to update mode.
            callaza_i_bUpdateOK = true;
            
            callaza_i_sSelectSJList = "";
            callaza_i_sSelectDuplSK = "";
            callaza_i_sSelectDuplCZ = "";
            callaza_i_sSelectZast = "";
            callaza_i_sSelectPocetHlas = "";
            callaza_i_sSelectPlatnyZast = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The parent is kept only when it is a CALLAZA_FDNAS. CALLAZA_m_RecordAdd uses this to
            // lock HZAST.
            if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.INTRASTAT.CALLAZA_FDNAS")
                callaza_i_clsFDNAS = (CALLAZA.INTRASTAT.CALLAZA_FDNAS)CALLAZA_p_ParentObject;

            // Templates are fetched by index from the SQL source file. The list query (1) feeds
            // the data supply. The duplicate queries (3 for SK, 4 for CZ) take callaza_parameter1
            // to callaza_parameter3. The representative (5) and vote count (6) queries take
            // callaza_parameter. The valid-units query (7) takes callaza_parameter(U_CALLAZA_ZAST)
            // and callaza_parameter(PlatnostSJaKO).
            callaza_i_sSelectSJList = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName,1);
            callaza_i_sSelectDuplSK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName,3);
            callaza_i_sSelectDuplCZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName,4);
            callaza_i_sSelectZast = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName,5);
            callaza_i_sSelectPocetHlas = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName,6);
            callaza_i_sSelectPlatnyZast = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName,7);
        }

        /// <summary>
        /// Returns the CALLAZA_AddOn object of current CALLAZA_Form object.
        /// </summary>
        public new CALLAZA.INTRASTAT.CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }

        /// <summary>
        /// Returns the CALLAZA_Bussiness object of current CALLAZA_Form object.
        /// </summary>
        public new CALLAZA.INTRASTAT.CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }

        /// <summary>
        /// Method is called when the first record is selected from the menu.
        /// </summary>				
        protected override void CALLAZA_m_RecordFirst_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            // Moves only when the data supply has rows. The form stays frozen while the values
            // change and is then redrawn. CALLAZA_m_EnableDisableItems runs after the move because
            // pane and enable state depend on the new row. The toolbar icons are set even when the
            // list is empty.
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
        /// Method is called when the previous record is selected from the menu.
        /// </summary>						
        protected override void CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            if (CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
            {
                CALLAZA_p_SboForm.Freeze(true);
                // Going back from index 0 wraps to the last row and shows MessageEOF in the status
                // bar. For example, with 3 rows at index 0 the form moves to index 2.
                if (CALLAZA_p_FormDataSupply.CALLAZA_p_CurrentRecord == 0)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_Message = CALLAZA_p_Bussiness.CALLAZA_p_MessageEOF;
                    CALLAZA_p_AddOn.CALLAZA_m_SetStatusBarMessage(BoMessageTime.bmt_Short, false);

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
        /// Method is called when the next record is selected from the menu.
        /// </summary>						
        protected override void CALLAZA_m_RecordNext_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            if (CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
            {
                CALLAZA_p_SboForm.Freeze(true);
                // Going forward from index RecordCount − 1 wraps to the first row and shows
                // MessageBOF. For example, with 3 rows at index 2 the form moves to index 0.
                if (CALLAZA_p_FormDataSupply.CALLAZA_p_CurrentRecord == CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount - 1)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_Message = CALLAZA_p_Bussiness.CALLAZA_p_MessageBOF;
                    CALLAZA_p_AddOn.CALLAZA_m_SetStatusBarMessage(BoMessageTime.bmt_Short, false);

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
        /// Method is called when the last record is selected from the menu.
        /// </summary>						
        protected override void CALLAZA_m_RecordLast_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            // Jumps to the last row and recomputes pane and enable state, as the other navigation
            // handlers do.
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
        /// Method is called after a new record is requested from the menu.
        /// </summary>
        protected override void CALLAZA_m_RecordAdd_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            // Runs after the menu's add action, so the form is cleared and given its defaults once
            // the form is in add mode.
            CALLAZA_m_RecordAdd();
            base.CALLAZA_m_RecordAdd_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Method is called when the form is loaded.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The data supply, combo values and starting record are prepared before the base load
            // handling runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Method is called after the form is resized.
        /// </summary>		
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The first resize event only records the original left of CALLAZA_LDAS and the
                // vertical gap between CALLAZA_LDAE and CALLAZA_LDAS. Later events put
                // CALLAZA_LDAS level with CALLAZA_HZAST at the stored left, with each edit field
                // to the right of its label and CALLAZA_LDAE the stored gap below. For example, a
                // gap of 15 and CALLAZA_HZAST at top 200 place CALLAZA_LDAS at 200 and
                // CALLAZA_LDAE at 215. Any exception is swallowed, so the base handler still runs.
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
                    callaza_i_htResize.Add("CALLAZA_LDAS_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Left);
                    callaza_i_htResize.Add("CALLAZA_LDAE_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAE").Top - CALLAZA_p_SboForm.Items.Item("CALLAZA_LDAS").Top);
                    callaza_i_bResize = true;
                }
            }
            catch { }

            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Method is called after the form is closed.
        /// </summary>				
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // When the data process reports that a row was only established, it removes that row
            // from CALLAZA_IOSJ by the primary key value. CALLAZA_m_InsertSJ establishes a row
            // first and fills it in a second step, so a failed second step can leave such a row.
            if (CALLAZA_p_FormDataProcess.CALLAZA_p_RecordOnlyEstablished)
                CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
            
        /// <summary>
        /// Method is called after an item gets the focus.
        /// </summary>			
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Items with CALLAZA_M in the UID, such as matrices, are not tracked as focused or
            // changed.
            if (CALLAZA_p_Items.Count > 0)
                if (pVal.ItemUID.IndexOf("CALLAZA_M") == -1)
                    CALLAZA_p_FocusedItem = (CALLAZA.Base.Form.CALLAZA_Item)CALLAZA_p_Items[pVal.ItemUID];
            // The focused item is recorded before the base handling, so the base sees the new
            // focus.
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Method is called after an item is validated.
        /// </summary>		
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Sets the changed flag on any validated item outside the CALLAZA_M family. Those
            // flags decide which items go into CALLAZA_p_ItemsChanged for the next update.
            if (pVal.ItemUID.IndexOf("CALLAZA_M", 0) < 0)
                CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Method is called after a combo box value is selected.
        /// </summary>		
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Unlike validation, this applies no CALLAZA_M filter, so every combo selection marks
            // its item changed; here that means CALLAZA_CPRIJ and CALLAZA_CODOS.
            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Method is called before an item is pressed.
        /// </summary>		
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs before the button's own action. In update mode "1" validates and writes through
            // CALLAZA_m_UpdateSJ, and the result waits in callaza_i_bUpdateOK for the after-press
            // handler. In any other mode the flag is reset to true. "5" starts the delete only in
            // OK mode. BubbleEvent is assigned by the base call.
            switch (pVal.ItemUID)
            {
                case "1":
                        if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                        {
                            callaza_i_bUpdateOK = CALLAZA_m_UpdateSJ();
                        }
                        else
                            callaza_i_bUpdateOK = true;
                    break;

                case "5":
                        if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
                            CALLAZA_m_DeleteSJ();
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Method is called after an item is pressed.
        /// </summary>		
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "1":
                    // In add mode the insert runs after the button action. In other modes the form
                    // returns to update mode through CALLAZA_m_ModeUpdate only when the
                    // before-press update failed.
                    if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                    {
                        CALLAZA_m_InsertSJ();
                    }
                    else
                    {
                        if (!callaza_i_bUpdateOK)
                        {
                            CALLAZA_m_ModeUpdate();
                        }
                    }
                break;

                case "CALLAZA_HZAST":
                // The check box switches panes: checked with a successful action shows pane 0, and
                // any other case shows pane 1. The value is read as a bool, so
                // CALLAZA_m_GetItemValue must return one for this item.
                if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm,"CALLAZA_HZAST") == true && pVal.Action_Success == true)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm,0);
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm,1);
                }

                CALLAZA_p_SboForm.Update();

                break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Checks the form before a write and reports the first failing group in a message box. The
        /// groups are required fields, then the date range, then duplicates, then the SK vote
        /// check. Returns false when a check fails. callaza_a_bInsert is true for a new record. In
        /// that case any matching row counts as a duplicate. Otherwise only a matching row with a
        /// different key does.
        /// </summary>
        private bool CALLAZA_m_TestSJ(bool callaza_a_bInsert)
        {
            // Starts as passing. Each later step either keeps it or sets it to false, and steps
            // after a failure are skipped.
            bool bTest = true;
            string sMsg = "";

            string sENAZ;
            string sEDIC;
            string sEDAS;
            string sECOJ;
            
            try
            {
                sENAZ = CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_ValueConverted;
                sEDIC = CALLAZA_p_Items["CALLAZA_EDIC"].CALLAZA_p_ValueConverted;
                sEDAS = CALLAZA_p_Items["CALLAZA_EDAS"].CALLAZA_p_ValueConverted;
                sECOJ = CALLAZA_p_Items["CALLAZA_ECOJ"].CALLAZA_p_ValueConverted;

                // Missing required fields are collected as their label captions, one per line,
                // under one localized header. For example, an empty name and start date give the
                // header, then a line with the CALLAZA_LNAZ caption and a line with the
                // CALLAZA_LDAS caption.
                if (sENAZ == "")
                {
                    sMsg = "\r\n" + CALLAZA_p_Items["CALLAZA_LNAZ"].CALLAZA_p_SboStaticText.Caption;
                }				
                if (sEDIC == "")
                {
                    sMsg += "\r\n" + CALLAZA_p_Items["CALLAZA_LDIC"].CALLAZA_p_SboStaticText.Caption;
                }
                if (sEDAS == "")
                {
                    sMsg += "\r\n" + CALLAZA_p_Items["CALLAZA_LDAS"].CALLAZA_p_SboStaticText.Caption;
                }
                // The ECOJ field is required only for SK companies and only when the HZAST check
                // box is off. For CZ it is hidden in CALLAZA_m_LoadForm, so it is never required
                // there.
                if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm,"CALLAZA_HZAST").ToString().ToUpper() == "FALSE" && CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "SK" && sECOJ == "")
                {
                    sMsg += "\r\n" + CALLAZA_p_Items["CALLAZA_LCOJ"].CALLAZA_p_SboStaticText.Caption;
                }

                if (sMsg != "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_TestSJ_01");

                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + sMsg, 1);
                    bTest = false;
                }
                else
                {
                    // The date checks run only when an end date is given. Both dates and today's
                    // date from CALLAZA_m_GetCurrentDateForSQL are parsed as integers, so their
                    // text forms must be numeric and keep date order. A non-numeric value throws.
                    // The end must not come before the start, and the start must be strictly
                    // before today. For example, start 5 and end 3 fail.
                    string sEDAE = CALLAZA_p_Items["CALLAZA_EDAE"].CALLAZA_p_ValueConverted;

                    if(sEDAE != "")
                    {                        
                        string sDatumDnes = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                        bTest = Int32.Parse(sEDAE) >= Int32.Parse(sEDAS);
                        if(bTest != false)
                            bTest = Int32.Parse(sEDAS) < Int32.Parse(sDatumDnes);

                        if(bTest == false)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_TestSJ_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
                        }
                    }

                    if (bTest)
                    {
                        // The duplicate query is chosen by country. Name, DIC and COJ fill
                        // placeholders 1, 2 and 3, with single quotes doubled so each value stays
                        // inside its SQL string literal.
                        string sSelect = "";
                        if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                            sSelect = callaza_i_sSelectDuplCZ.Replace("callaza_parameter1",sENAZ.Replace("'","''"));
                        else
                            sSelect = callaza_i_sSelectDuplSK.Replace("callaza_parameter1",sENAZ.Replace("'","''"));
                        
                        sSelect = sSelect.Replace("callaza_parameter2",sEDIC.Replace("'","''"));
                        sSelect = sSelect.Replace("callaza_parameter3",sECOJ.Replace("'","''"));

                        System.Data.DataTable dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable (sSelect);

                        if(dt.Rows.Count > 0)
                        {
                            // For an insert any returned row is a duplicate, with key 05 for CZ
                            // and 03 for SK. For an update, column 0 of each row is compared with
                            // the record's own key CALLAZA_EOSJ@, and the first different key
                            // fails with 06 or 04. A row that matches only itself passes.
                            if (callaza_a_bInsert)
                            {
                                bTest = false;
                                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                                    callaza_i_sErrMsg = "CALLAZA_m_TestSJ_05";
                                else
                                    callaza_i_sErrMsg = "CALLAZA_m_TestSJ_03";
                            }
                            else
                            {
                                string sEOSJ = CALLAZA_p_Items["CALLAZA_EOSJ@"].CALLAZA_p_ValueConverted;

                                foreach(object dr in dt.Rows)
                                {
                                    if (((System.Data.DataRow)dr)[0].ToString() != sEOSJ)
                                    {                                        
                                        bTest = false;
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

                            if(!bTest)
                            {
                                // callaza_i_sErrMsg holds the message key up to here and is then
                                // swapped for the localized text, whose %par1% marker becomes a
                                // line break.
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,callaza_i_sErrMsg);
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%","\r\n");

                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,1);
                            }
                        }
                    }

                    if(bTest && CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "SK")
                    {
                        // Only for SK and only after the earlier checks pass: when either combo
                        // holds "2", CALLAZA_m_ManageZjedHlas decides the outcome through its out
                        // parameter, which overwrites bTest.
                        if(CALLAZA_p_Items["CALLAZA_CPRIJ"].CALLAZA_p_ValueConverted == "2" || CALLAZA_p_Items["CALLAZA_CODOS"].CALLAZA_p_ValueConverted == "2")
                        {
                             CALLAZA_p_Bussiness.CALLAZA_m_ManageZjedHlas(true,true,false,out bTest);                            
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
        
            return bTest;
        }

        /// <summary>
        /// Method loads combo boxes on the form.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // The data supply is filled from the list query, and every record is refreshed
                // when visited.
                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectSJList);                
                CALLAZA_p_FormDataSupply.CALLAZA_p_AlwaysRefreshRecord = true;

                // For CZ the COJ label and field are hidden and the combo text comes from key
                // CALLAZA_m_LoadForm_02; otherwise it comes from CALLAZA_m_LoadForm_01.
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")	
                {
                    CALLAZA_p_Items["CALLAZA_LCOJ"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_ECOJ"].CALLAZA_p_SboItem.Visible = false;

                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_LoadForm_02");
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_LoadForm_01");
                }

                // The localized text is a ';'-separated list of value and description pairs. For
                // example, four parts give two entries, parts 0 and 1 and parts 2 and 3. The text
                // must have an even number of parts, or reading i + 1 goes past the end and
                // throws. Both combos get the same list.
                string[] sAVvalues = callaza_i_sErrMsg.Split(new char[] {';'});

                SAPbouiCOM.ValidValues oValidValues = CALLAZA_p_Items["CALLAZA_CPRIJ"].CALLAZA_p_SboComboBox.ValidValues;
                for (int i = 0; i < sAVvalues.Length; i += 2)
                    oValidValues.Add(sAVvalues[i],sAVvalues[i + 1]);

                oValidValues = CALLAZA_p_Items["CALLAZA_CODOS"].CALLAZA_p_SboComboBox.ValidValues;
                for (int i = 0; i < sAVvalues.Length; i += 2)
                    oValidValues.Add(sAVvalues[i],sAVvalues[i + 1]);

                // A caller that sets callaza_FDSJ_bPridat opens the form ready for a new record.
                // The flag is cleared at once so the next opening browses. Otherwise
                // CALLAZA_m_GenerateDS moves to the record named in callaza_FDSJ_sOSJ.
                if (CALLAZA_GlobalVars.callaza_FDSJ_bPridat == true)
                {
                    CALLAZA_m_ModeAdd();
                    CALLAZA_m_RecordAdd();
                    CALLAZA_GlobalVars.callaza_FDSJ_bPridat = false;

                    CALLAZA_m_SwitchToolBarIcons(false, false, true, true, true, true);
                }
                else
                {
                    CALLAZA_p_SboForm.Freeze(true);
                    CALLAZA_m_GenerateDS();
                    CALLAZA_m_EnableDisableItems();
                
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_p_SboForm.Freeze(false);

                    CALLAZA_m_SwitchToolBarIcons(false, true, true, true, true, true);
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Method enables and disables items.
        /// </summary>
        private void CALLAZA_m_EnableDisableItems()
        {
            string sResult = "";

            try
            {
                // Pane 0 is chosen only when the representative query for the current key returns
                // exactly "Y". Any other value, including an empty result, chooses pane 1.
                string sEOSJ = CALLAZA_p_Items["CALLAZA_EOSJ@"].CALLAZA_p_ValueConverted;

                string sSelect = callaza_i_sSelectZast.Replace("callaza_parameter",CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm,"CALLAZA_EOSJ@").ToString().Replace("'","''"));

                if (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect) == "Y")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm,0);
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm,1);
                }

                ArrayList arlEnabled = new ArrayList();
                // A row with an end date is locked: every item is disabled and only item "2" is
                // enabled again. Without an end date every item is enabled except the name fields
                // that form the identity, namely DIC, COJ, start date and the representative check
                // box.
                if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm,"CALLAZA_EDAE").ToString() != "")
                {
                    arlEnabled.Add("2");
                    CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(CALLAZA_p_Items),false);
                    CALLAZA_m_SwitchItemsEnable(arlEnabled,true);                       
                }
                else
                {
                    CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(CALLAZA_p_Items),true);

                    arlEnabled.Add("CALLAZA_EDIC");
                    arlEnabled.Add("CALLAZA_ECOJ");
                    arlEnabled.Add("CALLAZA_EDAS");
                    arlEnabled.Add("CALLAZA_HZAST");

                    CALLAZA_m_SwitchItemsEnable(arlEnabled,false);
                }                    

                // The vote count query runs only when the form has a key, and an empty key counts
                // as "0". Any result other than "0" disables item "5", which starts the delete in
                // CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE, so a record that still has counted rows
                // cannot be deleted from here.
                if (sEOSJ != "")
                {
                    sSelect = callaza_i_sSelectPocetHlas.Replace("callaza_parameter",CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm,"CALLAZA_EOSJ@").ToString().Replace("'","''"));
                    sResult = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                }
                else
                {
                    sResult = "0";
                }
                if (sResult != "0")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm,"5");
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_EnableItem(CALLAZA_p_SboForm,"5",false);
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Method fills in the DS.
        /// </summary>		
        private void CALLAZA_m_GenerateDS()
        {
            string sResult = "";

            try
            {
                // When no caller set callaza_FDSJ_sOSJ, the key shown on the form is stored in it.
                // The global is not cleared here, so it still holds this key after the method
                // returns.
                if (CALLAZA_GlobalVars.callaza_FDSJ_sOSJ == "")
                {
                    CALLAZA_GlobalVars.callaza_FDSJ_sOSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm,"CALLAZA_EOSJ@").ToString();
                }

                sResult = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectZast.Replace("callaza_parameter", CALLAZA_GlobalVars.callaza_FDSJ_sOSJ.Replace("'","''")));

                // Here both "Y" and "TRUE" select pane 0, while CALLAZA_m_EnableDisableItems
                // accepts only "Y".
                if (sResult == "Y" || sResult.ToUpper() == "TRUE")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm,0);
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm,1);
                }

                // Finds the index of the row whose CALLAZA_EOSJ@ equals the stored key and loads
                // that row into the items.
                int iRecord = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupplyRecordNumber(CALLAZA_p_FormDataSupply,"CALLAZA_EOSJ@",CALLAZA_GlobalVars.callaza_FDSJ_sOSJ);
                CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(iRecord);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Method clears form and prepares it for new record.
        /// </summary>
        private void CALLAZA_m_RecordAdd()
        {
            try
            {
                CALLAZA_p_SboForm.Freeze(true);
                // Every item is cleared before the defaults are set, so no value from the
                // previously shown row can be written into the new record.
                CALLAZA_p_Bussiness.CALLAZA_m_ResetItems(CALLAZA_p_Items);
                // Clearing the changed flags keeps the defaults set below out of the set of
                // changed items, which decides what CALLAZA_m_RecordUpdate writes.
                CALLAZA_p_Items.CALLAZA_m_ResetItemsChangedProperty();

                // Enables every item first, undoing the locking CALLAZA_m_EnableDisableItems may
                // have applied to the previous row.
                CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(CALLAZA_p_Items),true);
                // callaza_FDSJ_sZastupca "Y" starts a representative record on pane 0 with the
                // check box set. Any other value gives pane 1, an unchecked box and COJ "000",
                // which also satisfies the SK check for a required COJ.
                if (CALLAZA_GlobalVars.callaza_FDSJ_sZastupca == "Y")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm,0);
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm,"CALLAZA_HZAST",true);
                }  
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm,1);
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm,"CALLAZA_HZAST",false);
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm,"CALLAZA_ECOJ","000");
                }

                // The start date defaults to today, and both combos default to "N".
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm,"CALLAZA_EDAS",CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP());
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm,"CALLAZA_CPRIJ","N");
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm,"CALLAZA_CODOS","N");

                // Item "5" is disabled because the form holds no saved row to delete yet.
                CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm,"5");
                // When the form is opened from CALLAZA_FDNAS, the representative check box is
                // fixed to the default above.
                if (CALLAZA_p_ParentObject != null && callaza_i_clsFDNAS != null)
                    CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm,"CALLAZA_HZAST");

                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();

                CALLAZA_m_SwitchToolBarIcons(false, false, true, true, true, true);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_InsertSJ()
        {
            try
            {
                // Writes only after validation in insert mode. Additive values are cleared so that
                // none left over from an earlier write reach this one.
                if (CALLAZA_m_TestSJ(true))
                {
                    CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                    ((System.Collections.CollectionBase)CALLAZA_p_AdditiveValues).Clear();

                    String sNewCode = "";
                    // The insert has two steps. CALLAZA_m_RecordEstablish creates the row and
                    // returns its code, and the code becomes the primary key for the update below.
                    // Int32.Parse throws on a non-numeric code, and the catch block reports it.
                    CALLAZA.Base.Record.CALLAZA_RecordResult callaza_a_clsRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, out sNewCode, null, null);

                    if (callaza_a_clsRecordResult.CALLAZA_p_IsError == false)
                    {
                        int iNewCode = Int32.Parse(sNewCode);
                        CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = sNewCode;

                        string strValue;

                        // The check box value is turned into the Y/N flag stored in
                        // U_CALLAZA_ZAST. It is written as an extra value because it is not an
                        // edited item.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm,"CALLAZA_HZAST").ToString().ToUpper() == "TRUE")
                        {
                            strValue = "Y";
                        }
                        else
                        {
                            strValue = "N";
                        }

                        CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_HZAST", callaza_i_sUserTableName, "U_CALLAZA_ZAST", strValue);


                        // The second step writes the changed items and the ZAST flag into the
                        // established row. An error shows its description and leaves the form as
                        // it is.
                        callaza_a_clsRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, CALLAZA_p_Items.CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
                        if (callaza_a_clsRecordResult.CALLAZA_p_IsError == false)
                        {
                            // When the global names a calling list form, this form closes and that
                            // form's CALLAZA_MSJ matrix is filled again with valid units.
                            if (CALLAZA_GlobalVars.callaza_glo_FZSJ != "")
                            {
                                CALLAZA_m_ModeOk();
                                CALLAZA_p_SboForm.Close();

                                // The valid-units query is filled with the representative flag
                                // from the globals and the validity value from CALLAZA_Bussiness
                                // before the calling form's matrix is cleared, reloaded and set to
                                // automatic selection.
                                string strSelect = callaza_i_sSelectPlatnyZast.Replace("callaza_parameter(U_CALLAZA_ZAST)",CALLAZA_GlobalVars.callaza_FDSJ_sZastupca);
                                strSelect = strSelect.Replace("callaza_parameter(PlatnostSJaKO)",CALLAZA_p_Bussiness.CALLAZA_p_PlatnostSJaKO);

                                SAPbouiCOM.Form frmFZSJ = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FZSJ);
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(frmFZSJ,"CALLAZA_MSJ");
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(frmFZSJ,"CALLAZA_MSJ",strSelect);				                
                                CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(frmFZSJ,"CALLAZA_MSJ");
                            }
                            else
                            {
                                // Without a calling list form, the list is reloaded and the form
                                // moves to its last row, then recomputes pane and enable state and
                                // returns to OK mode.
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
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_clsRecordResult.CALLAZA_p_ErrorDescription, 1);
                        }
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_clsRecordResult.CALLAZA_p_ErrorDescription, 1);
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception is shown in the status bar and then passed on to the caller.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SetStatusBarMessage(ex.Message,BoMessageTime.bmt_Long,true);
                throw ex;
            }
        }

        private bool CALLAZA_m_UpdateSJ()
        {
            // Stays false unless the update succeeds. The item-press handler stores this result,
            // and a false result returns the form to update mode.
            bool bUpdateSJ = false;
            string sHZAST = "";
            string sNewCode = "";
            try
            {
                if (CALLAZA_m_TestSJ(false))
                {
                    CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                    ((System.Collections.CollectionBase)CALLAZA_p_AdditiveValues).Clear();
                    
                    // The check box value is turned into the Y/N flag stored in U_CALLAZA_ZAST,
                    // the same way the insert does it.
                    sHZAST = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm,"CALLAZA_HZAST").ToString();
                    if (sHZAST.ToUpper() == "TRUE")
                    {
                        sHZAST = "Y";
                    }
                    else
                    {
                        sHZAST = "N";
                    }
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_HZAST", callaza_i_sUserTableName, "U_CALLAZA_ZAST", sHZAST);


                    // The key is read from CALLAZA_EOSJ@ and set on the primary key item, so the
                    // update targets the shown record.
                    sNewCode = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm,"CALLAZA_EOSJ@").ToString();

                    CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = sNewCode;

                    
                    CALLAZA_RecordResult callaza_a_clsRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, CALLAZA_p_Items.CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
                    if (callaza_a_clsRecordResult.CALLAZA_p_IsError == false)
                    {
                        // On success the list is reloaded and the current record's values are
                        // reread, so the form shows what was stored.
                        CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();

                        CALLAZA_p_SboForm.Freeze(true);                        
                        CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshCurrentItemsValues();

                        CALLAZA_p_SboForm.Update();
                        CALLAZA_p_SboForm.Freeze(false);

                        // When a source form is set, the saved name is copied to it. It goes into
                        // CALLAZA_EZ for a representative and into CALLAZA_ESJ otherwise.
                        if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular != "")
                        {
                            // sHZAST already holds "Y" or "N" at this point, so "Y" sends the name
                            // to CALLAZA_EZ on the source form.
                            if (sHZAST.ToUpper() == "TRUE" || sHZAST =="Y")
                            {
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular,"CALLAZA_EZ",CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm,"CALLAZA_ENAZ").ToString());
                            }
                            else
                            {
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular,"CALLAZA_ESJ",CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm,"CALLAZA_ENAZ").ToString());
                            }
                        }
                        bUpdateSJ = true;                        
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_clsRecordResult.CALLAZA_p_ErrorDescription, 1);
                    }
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
            return bUpdateSJ;
        }

        private void CALLAZA_m_DeleteSJ()
        {
            try
            {
                // The delete runs only when the user picks the first button (MessageYes), which
                // the message box reports as 1.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_DeleteSJ_01");

                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                {	
                    CALLAZA_Record callaza_Record = new CALLAZA_Record(CALLAZA_p_AddOn.CALLAZA_p_SboCompany,"CALLAZA_IOSJ");

                    // The key from CALLAZA_EOSJ@ is passed through CALLAZA_m_DoplnNaPocetZnakov
                    // with length 8 before it is used as the record code to remove.
                    callaza_Record.CALLAZA_p_Code = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm,"CALLAZA_EOSJ@").ToString(),8);

                    CALLAZA_RecordResult callaza_a_clsRecordResult = callaza_Record.CALLAZA_m_Remove();
                    if(callaza_a_clsRecordResult.CALLAZA_p_IsError)
                    {
                        // Failure shows the error code and message joined without a separator, and
                        // the form is left unchanged.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_clsRecordResult.CALLAZA_p_ErrorCode + callaza_a_clsRecordResult.CALLAZA_p_ErrorMsg, 1);
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName,"CALLAZA_m_DeleteSJ_02");
                            
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);                    
                    
                        // After a successful delete the list is reloaded. An empty list clears the
                        // items, and otherwise the current record's values are reread. Pane and
                        // enable state are then recomputed for whatever is shown.
                        CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                        
                        CALLAZA_p_SboForm.Freeze(true);

                        if (CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount == 0)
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
            catch(Exception ex)
            {
                throw ex;
            }
        }
    }
}
