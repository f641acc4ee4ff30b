// Stand-in for the ERP client's UI API: the enumerations the add-on and the base stand-in use.
// The numbers are this stand-in's own, except BoFormMode, whose values the add-on compares as ints
// (fm_OK_MODE = 1, fm_UPDATE_MODE = 2, fm_ADD_MODE = 3).
namespace SAPbouiCOM
{
    /// <summary>
    /// Only part of the client's event types is declared here, while the client's enumeration has
    /// more members (et_FORM_VISIBLE among them), so code that names any other member will not
    /// compile against this stub.
    /// </summary>
    public enum BoEventTypes
    {
        et_ALL_EVENTS = -1,
        et_ITEM_PRESSED = 1,
        et_KEY_DOWN = 2,
        et_GOT_FOCUS = 3,
        et_LOST_FOCUS = 4,
        et_COMBO_SELECT = 5,
        et_CLICK = 6,
        et_DOUBLE_CLICK = 7,
        et_MATRIX_LINK_PRESSED = 8,
        et_MATRIX_COLLAPSE_PRESSED = 9,
        et_VALIDATE = 10,
        et_MATRIX_LOAD = 11,
        et_DATASOURCE_LOAD = 12,
        et_FORM_LOAD = 16,
        et_FORM_UNLOAD = 17,
        et_FORM_ACTIVATE = 18,
        et_FORM_DEACTIVATE = 19,
        et_FORM_CLOSE = 20,
        et_FORM_RESIZE = 21,
        et_FORM_KEY_DOWN = 22,
        et_FORM_MENU_HILIGHT = 23,
        et_PRINT = 24,
        et_PRINT_DATA = 25,
        et_EDIT_REPORT = 26,
        et_CHOOSE_FROM_LIST = 27,
        et_RIGHT_CLICK = 28,
        et_MENU_CLICK = 32,
        et_FORM_DATA_ADD = 33,
        et_FORM_DATA_UPDATE = 34,
        et_FORM_DATA_DELETE = 35,
        et_FORM_DATA_LOAD = 36,
        et_PICKER_CLICKED = 37,
        et_GRID_SORT = 38,
        et_Drag = 39,
        et_FORM_DRAW = 40,
        et_UDO_FORM_BUILD = 41,
        et_UDO_FORM_OPEN = 42,
    }

    public enum BoFormMode
    {
        fm_FIND_MODE = 0,
        fm_OK_MODE = 1,
        fm_UPDATE_MODE = 2,
        fm_ADD_MODE = 3,
        fm_VIEW_MODE = 4,
        fm_PRINT_MODE = 5,
        fm_EDIT_MODE = 6,
    }

    public enum BoFormItemTypes
    {
        it_BUTTON = 4,
        it_STATIC = 8,
        it_EDIT = 16,
        it_FOLDER = 99,
        it_RECTANGLE = 100,
        it_COMBO_BOX = 113,
        it_LINKED_BUTTON = 116,
        it_PICTURE = 117,
        it_EXTEDIT = 118,
        it_CHECK_BOX = 121,
        it_OPTION_BUTTON = 122,
        it_MATRIX = 127,
        it_GRID = 128,
        it_PANE_COMBO_BOX = 104,
        it_ACTIVE_X = 102,
        it_BUTTON_COMBO = 129,
    }

    public enum BoCellClickType { ct_Regular = 0, ct_Double = 1, ct_Linked = 2 }

    public enum BoMessageTime { bmt_Short = 0, bmt_Medium = 1, bmt_Long = 2 }

    public enum BoStatusBarMessageType { smt_None = 0, smt_Warning = 1, smt_Error = 2, smt_Success = 3 }

    public enum BoMenuType { mt_STRING = 0, mt_POPUP = 1, mt_SEPERATOR = 2 }

    public enum BoSearchKey { psk_Index = 0, psk_ByValue = 1, psk_ByDescription = 2 }

    public enum BoOrderType { ot_RowOrder = 0, ot_SelectionOrder = 1 }

    public enum BoMatrixSelect { ms_None = 0, ms_Single = 1, ms_Auto = 2 }

    public enum BoFieldsType
    {
        ft_NotDefined = 0,
        ft_AlphaNumeric = 1,
        ft_Integer = 2,
        ft_Text = 3,
        ft_Date = 4,
        ft_Float = 5,
        ft_ShortNumber = 6,
        ft_Quantity = 7,
        ft_Price = 8,
        ft_Rate = 9,
        ft_Measure = 10,
        ft_Sum = 11,
        ft_Percent = 12,
    }

    public enum BoDataType
    {
        dt_SHORT_TEXT = 0,
        dt_LONG_TEXT = 1,
        dt_DATE = 2,
        dt_SHORT_NUMBER = 3,
        dt_LONG_NUMBER = 4,
        dt_SUM = 5,
        dt_PRICE = 6,
        dt_QUANTITY = 7,
        dt_RATE = 8,
        dt_MEASURE = 9,
        dt_PERCENT = 10,
    }

    public enum BoGridColumnType
    {
        gct_EditText = 0,
        gct_ComboBox = 1,
        gct_CheckBox = 2,
        gct_Picture = 3,
    }

    public enum BoGridSortType { gst_Ascending = 0, gst_Descending = 1 }

    public enum BoLanguages
    {
        ln_English = 3,
        ln_Czech_Cz = 26,
        ln_Slovak_Sk = 27,
        ln_German = 9,
        ln_Hungarian = 17,
        ln_Polish = 5,
    }

    /// <summary>
    /// Only a few of the client's linked object types are declared here; LinkedButton.LinkedObject
    /// still casts any number parsed from LinkedObjectType to this enum, so an undeclared number
    /// comes back as an unnamed value.
    /// </summary>
    public enum BoLinkedObject
    {
        lf_None = 0,
        lf_BusinessPartner = 2,
        lf_Items = 4,
        lf_Invoice = 13,
        lf_InvoiceCreditMemo = 14,
        lf_DeliveryNotes = 15,
        lf_DeliveryNotesReturns = 16,
        lf_PurchaseInvoice = 18,
        lf_PurchaseInvoiceCreditMemo = 19,
        lf_GoodsReceiptPO = 20,
        lf_GoodsReturns = 21,
        lf_UserDefinedObject = 999,
    }

    public enum BoAppEventTypes
    {
        aet_ShutDown = 1,
        aet_CompanyChanged = 2,
        aet_LanguageChanged = 3,
        aet_ServerTerminition = 4,
        aet_FontChanged = 5,
    }
}
