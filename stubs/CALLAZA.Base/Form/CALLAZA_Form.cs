// Stand-in for the base framework's form class (CALLAZA.Base.Form.CALLAZA_Form), the base of every
// add-on form. The add-on opens a form with CALLAZA_AddOn.CALLAZA_m_CreateForm(name, parent[, modal]):
// the form file <forms directory><name>.srf is loaded into the UI stand-in, the form's items are
// wrapped (CALLAZA_p_Items, CALLAZA_p_Matrixes, the "@" item as CALLAZA_p_PrimaryKeyItem), then
// CALLAZA_m_FormLoadEvent runs. A form without a form file (CALLAZA_SAPFORM) is a hook: it gets
// the events of the client's own forms and has no CALLAZA_p_SboForm.
//
// Events: the add-on dispatches each client event of the form to the virtual handler named
// CALLAZA_m_<EVENT>_BeforeAction<TRUE|FALSE> (TRUE before the client's action, where setting
// BubbleEvent false cancels it; FALSE after it). The base handlers set BubbleEvent = true.
// Record menus of the client go to the active add-on form: 1282 add (after: the form goes to add mode,
// then RecordAdd_BeforeActionFALSE),
// 1290 first, 1289 previous, 1288 next, 1291 last (before: Record..._BeforeActionTRUE), while the
// matching CALLAZA_m_SwitchToolBarIcons flag is on.
using System;
using System.Collections;
using System.Globalization;
using CALLAZA.Base.Record;
using SAPbouiCOM;

namespace CALLAZA.Base.Form
{
    public class CALLAZA_Form
    {
        // Client menu ids of the record toolbar, in the order of CALLAZA_m_SwitchToolBarIcons.
        internal static readonly string[] callaza_i_aToolBarMenus = new string[] { "1281", "1282", "1290", "1289", "1288", "1291" };

        private readonly CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsAddOn;
        private readonly string callaza_i_sFormName;
        private readonly object callaza_i_oParentObject;
        private object callaza_i_oModalParent;
        private SAPbouiCOM.Form callaza_i_sboForm;
        private CALLAZA_Items callaza_i_clsItems;
        private CALLAZA_Matrixes callaza_i_clsMatrixes;
        private CALLAZA_Item callaza_i_clsPrimaryKeyItem;
        private CALLAZA_Item callaza_i_clsFocusedItem;
        private readonly CALLAZA_AdditiveValues callaza_i_clsAdditiveValues = new CALLAZA_AdditiveValues();
        private readonly CALLAZA_FormDataSupply callaza_i_clsFormDataSupply;
        private readonly CALLAZA_FormDataProcess callaza_i_clsFormDataProcess;
        private readonly bool[] callaza_i_aToolBarIcons = new bool[6];
        private string callaza_i_sLoadingMessage = null;

        public CALLAZA_Form(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_oParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sFormName = callaza_a_sFormName ?? "";
            callaza_i_oParentObject = callaza_a_oParentObject;
            callaza_i_clsItems = new CALLAZA_Items();
            callaza_i_clsMatrixes = new CALLAZA_Matrixes(null);
            callaza_i_clsPrimaryKeyItem = new CALLAZA_Item("");
            callaza_i_clsFormDataSupply = new CALLAZA_FormDataSupply(this);
            callaza_i_clsFormDataProcess = new CALLAZA_FormDataProcess(this);
        }

        #region Properties

        public CALLAZA.Base.AddOn.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA.Base.Bussiness.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn == null ? null : callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        public SAPbouiCOM.Application CALLAZA_p_SboApplication
        {
            get { return callaza_i_clsAddOn == null ? null : callaza_i_clsAddOn.CALLAZA_p_SboApplication; }
        }

        public SAPbobsCOM.Company CALLAZA_p_SboCompany
        {
            get { return callaza_i_clsAddOn == null ? null : callaza_i_clsAddOn.CALLAZA_p_SboCompany; }
        }

        /// <summary>The form in the client (null for a hook form such as CALLAZA_SAPFORM).</summary>
        public SAPbouiCOM.Form CALLAZA_p_SboForm
        {
            get { return callaza_i_sboForm; }
        }

        /// <summary>The form's unique id in the client ("" for a hook form).</summary>
        public string CALLAZA_p_FormUID
        {
            get { return callaza_i_sboForm == null ? "" : callaza_i_sboForm.UniqueID; }
        }

        /// <summary>The name the form was created with (CALLAZA_FDHLU ...).</summary>
        public string CALLAZA_p_FormName
        {
            get { return callaza_i_sFormName; }
        }

        /// <summary>The object that opened the form (a form, the menu, the add-on).</summary>
        public object CALLAZA_p_ParentObject
        {
            get { return callaza_i_oParentObject; }
        }

        /// <summary>The parent object when the form was opened modally, else null.</summary>
        public object CALLAZA_p_ModalParent
        {
            get { return callaza_i_oModalParent; }
        }

        /// <summary>
        /// The add-on form that opened a client form or a picker and waits for its result; one per
        /// add-on, shared by all its forms.
        /// </summary>
        public CALLAZA_Form CALLAZA_p_CallerForm
        {
            get { return callaza_i_clsAddOn == null ? null : callaza_i_clsAddOn.CALLAZA_p_CallerForm; }
            set { if (callaza_i_clsAddOn != null) callaza_i_clsAddOn.CALLAZA_p_CallerForm = value; }
        }

        /// <summary>The form's select file: SqlSourceDirectoryPath + form name + SqlSourceExtension.</summary>
        public string CALLAZA_p_SqlSourceFileName
        {
            get
            {
                return callaza_i_clsAddOn == null ? callaza_i_sFormName
                    : callaza_i_clsAddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + callaza_i_clsAddOn.CALLAZA_p_SqlSourceExtension;
            }
        }

        public CALLAZA_Items CALLAZA_p_Items
        {
            get { return callaza_i_clsItems; }
        }

        public CALLAZA_Items CALLAZA_p_ItemsChanged
        {
            get { return callaza_i_clsItems.CALLAZA_p_ItemsChanged; }
        }

        public CALLAZA_Matrixes CALLAZA_p_Matrixes
        {
            get { return callaza_i_clsMatrixes; }
        }

        /// <summary>The item whose uid ends with "@" (the record key); without one, a value holder.</summary>
        public CALLAZA_Item CALLAZA_p_PrimaryKeyItem
        {
            get { return callaza_i_clsPrimaryKeyItem; }
        }

        public CALLAZA_Item CALLAZA_p_FocusedItem
        {
            get { return callaza_i_clsFocusedItem; }
            set { callaza_i_clsFocusedItem = value; }
        }

        public CALLAZA_AdditiveValues CALLAZA_p_AdditiveValues
        {
            get { return callaza_i_clsAdditiveValues; }
        }

        public CALLAZA_FormDataSupply CALLAZA_p_FormDataSupply
        {
            get { return callaza_i_clsFormDataSupply; }
        }

        public CALLAZA_FormDataProcess CALLAZA_p_FormDataProcess
        {
            get { return callaza_i_clsFormDataProcess; }
        }

        /// <summary>Status-bar text shown by CALLAZA_m_LoadingBegin (base message CALLAZA_Form/LoadingMessage).</summary>
        public string CALLAZA_p_LoadingMessage
        {
            get
            {
                return callaza_i_sLoadingMessage ?? CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_Form", "CALLAZA_p_LoadingMessage");
            }
            set { callaza_i_sLoadingMessage = value; }
        }

        #endregion

        #region Set-up by the add-on

        /// <summary>Connects the wrapper to its form in the client and wraps its items.</summary>
        internal void CALLAZA_m_Attach(SAPbouiCOM.Form callaza_a_sboForm, bool callaza_a_bModal)
        {
            callaza_i_sboForm = callaza_a_sboForm;
            callaza_i_oModalParent = callaza_a_bModal ? callaza_i_oParentObject : null;
            if (callaza_a_sboForm == null)
            {
                return;
            }
            callaza_a_sboForm.Modal = callaza_a_bModal;
            callaza_i_clsItems = new CALLAZA_Items(callaza_a_sboForm);
            callaza_i_clsMatrixes = new CALLAZA_Matrixes(callaza_a_sboForm);
            foreach (CALLAZA_Item callaza_l_clsItem in callaza_i_clsItems)
            {
                if (callaza_l_clsItem.CALLAZA_p_ItemUID.EndsWith("@"))
                {
                    callaza_i_clsPrimaryKeyItem = callaza_l_clsItem;
                    break;
                }
            }
        }

        internal void CALLAZA_m_RunFormLoadEvent()
        {
            CALLAZA_m_FormLoadEvent();
        }

        /// <summary>Calls the handler of an item event of this form (see the file comment).</summary>
        internal void CALLAZA_m_DispatchItemEvent(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            bool callaza_l_bBefore = pVal.BeforeAction;

            // a value the user changed counts as changed for the next record update
            if (!callaza_l_bBefore && callaza_i_sboForm != null && pVal.ItemUID != ""
                && ((pVal.EventType == BoEventTypes.et_VALIDATE && pVal.ItemChanged) || pVal.EventType == BoEventTypes.et_COMBO_SELECT))
            {
                CALLAZA_Item callaza_l_clsItem = callaza_i_clsItems[pVal.ItemUID];
                if (callaza_l_clsItem != null && callaza_l_clsItem.CALLAZA_p_HasValue && pVal.ColUID == "")
                {
                    callaza_l_clsItem.CALLAZA_p_ValueChanged = true;
                }
            }
            if (!callaza_l_bBefore && pVal.EventType == BoEventTypes.et_FORM_ACTIVATE)
            {
                CALLAZA_m_ApplyToolBarIcons();
            }

            switch (pVal.EventType)
            {
                case BoEventTypes.et_FORM_LOAD:
                    if (!callaza_l_bBefore) CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_FORM_ACTIVATE:
                    if (!callaza_l_bBefore) CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_FORM_CLOSE:
                    if (callaza_l_bBefore) CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
                    else CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_FORM_RESIZE:
                    if (!callaza_l_bBefore) CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_ITEM_PRESSED:
                    if (callaza_l_bBefore) CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
                    else CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_COMBO_SELECT:
                    if (!callaza_l_bBefore) CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_VALIDATE:
                    if (!callaza_l_bBefore) CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_GOT_FOCUS:
                    if (!callaza_l_bBefore) CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_LOST_FOCUS:
                    if (!callaza_l_bBefore) CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_CLICK:
                    if (callaza_l_bBefore) CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
                    else CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_DOUBLE_CLICK:
                    if (callaza_l_bBefore) CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
                    else CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_PICKER_CLICKED:
                    if (callaza_l_bBefore) CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_MATRIX_LINK_PRESSED:
                    if (!callaza_l_bBefore) CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
                case BoEventTypes.et_GRID_SORT:
                    if (!callaza_l_bBefore) CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    break;
            }
            if (!callaza_l_bBefore)
            {
                BubbleEvent = true;
            }
        }

        /// <summary>Calls the handler of a form data event of this form.</summary>
        internal void CALLAZA_m_DispatchFormDataEvent(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
        {
            BubbleEvent = true;
            if (BusinessObjectInfo.EventType == BoEventTypes.et_FORM_DATA_LOAD && !BusinessObjectInfo.BeforeAction)
            {
                CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref BusinessObjectInfo, out BubbleEvent);
                BubbleEvent = true;
            }
        }

        /// <summary>Calls the handler of a record menu (see the file comment); false when the menu is no record menu of this form.</summary>
        internal bool CALLAZA_m_DispatchRecordMenu(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            int callaza_l_iIcon = Array.IndexOf(callaza_i_aToolBarMenus, pVal.MenuUID);
            if (callaza_l_iIcon < 0 || !callaza_i_aToolBarIcons[callaza_l_iIcon])
            {
                return false;
            }
            switch (pVal.MenuUID)
            {
                case "1282":
                    if (!pVal.BeforeAction)
                    {
                        // the client's own work for "Add": the form goes to add mode
                        if (callaza_i_sboForm != null && callaza_i_sboForm.Mode != BoFormMode.fm_ADD_MODE) CALLAZA_m_ModeAdd();
                        CALLAZA_m_RecordAdd_BeforeActionFALSE(ref pVal, out BubbleEvent);
                    }
                    break;
                case "1290":
                    if (pVal.BeforeAction) CALLAZA_m_RecordFirst_BeforeActionTRUE(ref pVal, out BubbleEvent);
                    break;
                case "1289":
                    if (pVal.BeforeAction) CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref pVal, out BubbleEvent);
                    break;
                case "1288":
                    if (pVal.BeforeAction) CALLAZA_m_RecordNext_BeforeActionTRUE(ref pVal, out BubbleEvent);
                    break;
                case "1291":
                    if (pVal.BeforeAction) CALLAZA_m_RecordLast_BeforeActionTRUE(ref pVal, out BubbleEvent);
                    break;
            }
            if (!pVal.BeforeAction)
            {
                BubbleEvent = true;
            }
            return true;
        }

        #endregion

        #region Overridable handlers

        /// <summary>Runs once after the form is loaded and its items are wrapped.</summary>
        protected virtual void CALLAZA_m_FormLoadEvent()
        {
        }

        protected virtual void CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent) { BubbleEvent = true; }

        protected virtual void CALLAZA_m_RecordAdd_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_RecordFirst_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_RecordNext_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }
        protected virtual void CALLAZA_m_RecordLast_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent) { BubbleEvent = true; }

        #endregion

        #region Form helpers

        /// <summary>
        /// Switches the record toolbar of the form: find, add, first, previous, next, last (client
        /// menus 1281, 1282, 1290, 1289, 1288, 1291). The menus follow while the form is active.
        /// </summary>
        public void CALLAZA_m_SwitchToolBarIcons(bool callaza_a_bFind, bool callaza_a_bAdd, bool callaza_a_bFirst, bool callaza_a_bPrevious, bool callaza_a_bNext, bool callaza_a_bLast)
        {
            callaza_i_aToolBarIcons[0] = callaza_a_bFind;
            callaza_i_aToolBarIcons[1] = callaza_a_bAdd;
            callaza_i_aToolBarIcons[2] = callaza_a_bFirst;
            callaza_i_aToolBarIcons[3] = callaza_a_bPrevious;
            callaza_i_aToolBarIcons[4] = callaza_a_bNext;
            callaza_i_aToolBarIcons[5] = callaza_a_bLast;
            CALLAZA_m_ApplyToolBarIcons();
        }

        private void CALLAZA_m_ApplyToolBarIcons()
        {
            SAPbouiCOM.Application callaza_l_app = CALLAZA_p_SboApplication;
            if (callaza_l_app == null || callaza_i_sboForm == null)
            {
                return;
            }
            for (int i = 0; i < callaza_i_aToolBarMenus.Length; i++)
            {
                if (callaza_l_app.Menus.Exists(callaza_i_aToolBarMenus[i]))
                {
                    callaza_l_app.Menus.Item(callaza_i_aToolBarMenus[i]).Enabled = callaza_i_aToolBarIcons[i];
                }
            }
        }

        /// <summary>Enables or disables the items with the uids in the list.</summary>
        public void CALLAZA_m_SwitchItemsEnable(ArrayList callaza_a_alItemUIDs, bool callaza_a_bEnabled)
        {
            if (callaza_a_alItemUIDs == null)
            {
                return;
            }
            foreach (object callaza_l_oUID in callaza_a_alItemUIDs)
            {
                CALLAZA_m_SwitchItemEnable(Convert.ToString(callaza_l_oUID, CultureInfo.InvariantCulture), callaza_a_bEnabled);
            }
        }

        /// <summary>Enables or disables one item (a missing item is skipped).</summary>
        public void CALLAZA_m_SwitchItemEnable(string callaza_a_sItemUID, bool callaza_a_bEnabled)
        {
            if (callaza_i_sboForm == null || !callaza_i_sboForm.Items.Exists(callaza_a_sItemUID ?? ""))
            {
                return;
            }
            callaza_i_sboForm.Items.Item(callaza_a_sItemUID).Enabled = callaza_a_bEnabled;
        }

        public void CALLAZA_m_ModeOk()
        {
            if (callaza_i_sboForm != null) callaza_i_sboForm.Mode = BoFormMode.fm_OK_MODE;
        }

        public void CALLAZA_m_ModeAdd()
        {
            if (callaza_i_sboForm != null) callaza_i_sboForm.Mode = BoFormMode.fm_ADD_MODE;
        }

        public void CALLAZA_m_ModeUpdate()
        {
            if (callaza_i_sboForm != null) callaza_i_sboForm.Mode = BoFormMode.fm_UPDATE_MODE;
        }

        /// <summary>Shows the text in the status bar while a long job runs.</summary>
        public void CALLAZA_m_LoadingBegin(string callaza_a_sMessage)
        {
            SAPbouiCOM.Application callaza_l_app = CALLAZA_p_SboApplication;
            if (callaza_l_app != null && !string.IsNullOrEmpty(callaza_a_sMessage))
            {
                callaza_l_app.StatusBar.SetText(callaza_a_sMessage, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
            }
        }

        /// <summary>Ends the loading state begun by CALLAZA_m_LoadingBegin.</summary>
        public void CALLAZA_m_LoadingEnd()
        {
            if (callaza_i_sboForm != null && callaza_i_sboForm.IsOpen && callaza_i_sboForm.Frozen)
            {
                callaza_i_sboForm.Freeze(false);
            }
        }

        #endregion

        #region Valid values

        /// <summary>Fills a combo box from a select: column 0 = value, column 1 = description
        /// (the value when there is no second column). With the flag an empty value comes first.</summary>
        public void CALLAZA_m_SetItemValidValuesDB(SAPbouiCOM.ComboBox callaza_a_sboComboBox, string callaza_a_sSelect, bool callaza_a_bEmptyFirst)
        {
            CALLAZA_m_FillValidValues(callaza_a_sboComboBox.ValidValues, CALLAZA_m_QueryValues(callaza_a_sSelect), callaza_a_bEmptyFirst);
        }

        /// <summary>Fills a combo box with the valid values that the messages file lists for the
        /// form and item (&lt;vv form="" item="" value=""&gt;description&lt;/vv&gt;).</summary>
        public void CALLAZA_m_SetItemValidValuesDB(SAPbouiCOM.ComboBox callaza_a_sboComboBox, string callaza_a_sFormName, string callaza_a_sItemUID)
        {
            CALLAZA_m_SetItemValidValuesDB(callaza_a_sboComboBox, callaza_a_sFormName, callaza_a_sItemUID, false);
        }

        public void CALLAZA_m_SetItemValidValuesDB(SAPbouiCOM.ComboBox callaza_a_sboComboBox, string callaza_a_sFormName, string callaza_a_sItemUID, bool callaza_a_bEmptyFirst)
        {
            string callaza_l_sAddOnCode = callaza_i_clsAddOn == null ? "" : callaza_i_clsAddOn.CALLAZA_p_AddOnCode;
            CALLAZA_m_FillValidValues(callaza_a_sboComboBox.ValidValues,
                CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetValidValues(callaza_l_sAddOnCode, callaza_a_sFormName, callaza_a_sItemUID), callaza_a_bEmptyFirst);
        }

        /// <summary>Fills the valid values of a matrix column from a select (as for a combo box).</summary>
        public void CALLAZA_m_SetColumnValidValuesDB(SAPbouiCOM.Matrix callaza_a_sboMatrix, string callaza_a_sColumnUID, string callaza_a_sSelect, bool callaza_a_bEmptyFirst)
        {
            CALLAZA_m_FillValidValues(callaza_a_sboMatrix.Columns.Item(callaza_a_sColumnUID).ValidValues, CALLAZA_m_QueryValues(callaza_a_sSelect), callaza_a_bEmptyFirst);
        }

        private ArrayList CALLAZA_m_QueryValues(string callaza_a_sSelect)
        {
            ArrayList callaza_l_al = new ArrayList();
            using (System.Data.DataTable callaza_l_dt = CALLAZA.Base.DataProvider.CALLAZA_DbCommand.CALLAZA_m_Query(CALLAZA_p_SboCompany, callaza_a_sSelect))
            {
                foreach (System.Data.DataRow callaza_l_dr in callaza_l_dt.Rows)
                {
                    string callaza_l_sValue = CALLAZA.Base.DataProvider.CALLAZA_DbCommand.CALLAZA_m_ValueToString(callaza_l_dr[0]);
                    string callaza_l_sDescr = callaza_l_dt.Columns.Count > 1 ? CALLAZA.Base.DataProvider.CALLAZA_DbCommand.CALLAZA_m_ValueToString(callaza_l_dr[1]) : callaza_l_sValue;
                    callaza_l_al.Add(new string[] { callaza_l_sValue, callaza_l_sDescr });
                }
            }
            return callaza_l_al;
        }

        /// <summary>Replaces the valid values (duplicates after the first are skipped).</summary>
        private static void CALLAZA_m_FillValidValues(ValidValues callaza_a_sboValidValues, IEnumerable callaza_a_values, bool callaza_a_bEmptyFirst)
        {
            while (callaza_a_sboValidValues.Count > 0)
            {
                callaza_a_sboValidValues.Remove(0, BoSearchKey.psk_Index);
            }
            if (callaza_a_bEmptyFirst)
            {
                callaza_a_sboValidValues.Add("", "");
            }
            foreach (string[] callaza_l_a in callaza_a_values)
            {
                bool callaza_l_bExists = false;
                foreach (ValidValue callaza_l_vv in callaza_a_sboValidValues)
                {
                    if (callaza_l_vv.Value == callaza_l_a[0]) { callaza_l_bExists = true; break; }
                }
                if (!callaza_l_bExists)
                {
                    callaza_a_sboValidValues.Add(callaza_l_a[0], callaza_l_a[1]);
                }
            }
        }

        #endregion

        #region Parsing

        /// <summary>An integer from a text ('.' or ',' decimals are rounded); 0 for an empty or unreadable text.</summary>
        public int CALLAZA_m_ParseInt(string callaza_a_sValue)
        {
            decimal callaza_l_d;
            if (!CALLAZA.Base.DataProvider.CALLAZA_DbConvert.CALLAZA_m_TryParseDecimal(callaza_a_sValue, out callaza_l_d) || callaza_l_d > int.MaxValue || callaza_l_d < int.MinValue)
            {
                return 0;
            }
            return (int)decimal.Round(callaza_l_d, 0, MidpointRounding.AwayFromZero);
        }

        public long CALLAZA_m_ParseInt64(string callaza_a_sValue)
        {
            decimal callaza_l_d;
            if (!CALLAZA.Base.DataProvider.CALLAZA_DbConvert.CALLAZA_m_TryParseDecimal(callaza_a_sValue, out callaza_l_d) || callaza_l_d > long.MaxValue || callaza_l_d < long.MinValue)
            {
                return 0;
            }
            return (long)decimal.Round(callaza_l_d, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>A decimal from a text with '.' or ',' as decimal separator; 0 for an empty or unreadable text.</summary>
        public decimal CALLAZA_m_ParseDecimal(string callaza_a_sValue)
        {
            decimal callaza_l_d;
            return CALLAZA.Base.DataProvider.CALLAZA_DbConvert.CALLAZA_m_TryParseDecimal(callaza_a_sValue, out callaza_l_d) ? callaza_l_d : 0m;
        }

        #endregion

        public override string ToString()
        {
            return callaza_i_sFormName + (callaza_i_sboForm == null ? "" : " (" + callaza_i_sboForm.UniqueID + ")");
        }
    }
}
