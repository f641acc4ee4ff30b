/*
 * Edits one detail line kept in user table CALLAZA_IHLA1 under a header record in CALLAZA_IOHLA,
 * in an SAP Business One form opened from a CALLAZA_FDHLU or CALLAZA_FDOH parent. The constructor
 * loads the SQL templates. The load event takes the header key, year and month from the parent,
 * fills an existing line or prepares a new one, builds the validity condition and decides which
 * items are enabled. The OK button runs CALLAZA_m_Test and then inserts or updates, and delete
 * runs stored procedures. Successful changes push the line count and state back to the header
 * through CALLAZA_m_RefreshFDHL, while static globals and the add-on's picker parameters carry
 * state between this form and its parent and child forms.
 */
using System;
using System.Data;
using System.Collections;
using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.DataSupply;

using CALLAZA.INTRASTAT;


namespace CALLAZA.INTRASTAT
{
public partial class CALLAZA_FDPOLU : CALLAZA.Base.Form.CALLAZA_Form
{
//--	Constructor
//*************************************************************************************
public CALLAZA_FDPOLU(CALLAZA.INTRASTAT.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
{
    // Table that the insert, update and record-establish calls write the line to; the primary key
    // of a row in it is the hidden CALLAZA_EHLA1@ field.
    callaza_i_sUserTableName = "CALLAZA_IHLA1";
    callaza_i_sFormName = "CALLAZA_FDPOLU";
    
    callaza_i_sErrMsg = "";
    // Filled on the first resize event with offsets measured from the designed layout and reused
    // on every later resize.
    callaza_i_htResize = new Hashtable();
    
    // Header table whose count, state, date and time columns CALLAZA_m_RefreshFDHL_Form writes
    // after each change to a line.
    callaza_i_sUserTableNameParent = "CALLAZA_IOHLA";
    // Key of the header record the line belongs to, read from the parent form on load. It is used
    // in the count queries, the stored procedure calls and the header refresh.
    callaza_FDPOL_sIDHLA = "";
    // One-shot flag handed from the pressed-before handler to the pressed-after handler: "U" or
    // "I" asks for update or add mode to be restored, and it is cleared once used.
    callaza_i_sPriznak = "";
    callaza_i_sParentFormUID = "";
    callaza_i_sPlatnostCiselnika = "";
    callaza_i_sIdPOLU = "";
    callaza_i_sKodCiselnika = "";
    // Year and month of the header, taken from the parent on load. Later code passes _sRok to
    // Int32.Parse, so it must hold digits whenever the year check runs.
    _sRok = "";
    _sMes = "";
    // Placeholders only: on load from a CALLAZA_FDHLU parent they are replaced by that parent's
    // own list objects, which are later passed by ref to m_RefreshGrid.
    _alPlatneICDPH = new ArrayList();
    _alNEPlatneICDPH = new ArrayList();
    _alNEOvereneICDPH = new ArrayList();
    callaza_i_sSumDec = "";
    
    // Query templates; each holds a "callaza_parameter" placeholder that is replaced with a parsed
    // number just before the query runs.
    callaza_i_sSelectPOL = "";
    callaza_i_sSelectMtx = "";
    callaza_i_sSelectInfoPreOH = "";
    callaza_i_sSelectVV_KPOV = "";
    callaza_i_sSelectSkrDokl = "";
    callaza_i_sSelectDocNum = "";
    callaza_i_sSelectTok = "";
    callaza_i_sSelectPocetRiadkov = "";
    callaza_i_sSelectInfoPol = "";
    callaza_i_sSelectPocetPoloziek = "";
    
    
    callaza_i_clsAddOn = callaza_a_clsAddOn;

    // Only the two parent types matched below are recognized. With any other parent both
    // references stay null, and the load event then sets no parent UID, header key, year or month.
    if (CALLAZA_p_ParentObject != null)
    {
        // The match is on the exact full type name, so a type derived from either parent would not
        // be matched.
        switch (CALLAZA_p_ParentObject.GetType().FullName)
        {
            case "CALLAZA.INTRASTAT.CALLAZA_FDHLU":
                callaza_i_clsFDHLU = (CALLAZA_FDHLU)CALLAZA_p_ParentObject;
                break;
            case "CALLAZA.INTRASTAT.CALLAZA_FDOH":
                callaza_i_clsFDOH = (CALLAZA_FDOH)CALLAZA_p_ParentObject;
                break;
        }
    }


    // Templates are chosen by their index in the form's own SQL source file. The matrix template
    // comes from index 9 of the shared source file built on the next line.
    callaza_i_sSelectPOL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);

    // The path is the add-on's SQL directory plus the fixed name "CALLAZA_Bussiness" plus the
    // add-on's SQL file extension.
    callaza_i_sSelectMtx = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + 
                                                              "CALLAZA_Bussiness" + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 9);

    callaza_i_sSelectInfoPreOH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);

    callaza_i_sSelectVV_KPOV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);

    callaza_i_sSelectSkrDokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);

    callaza_i_sSelectDocNum = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);

    callaza_i_sSelectTok = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);

    callaza_i_sSelectPocetRiadkov = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);

    callaza_i_sSelectInfoPol = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 10);

    callaza_i_sSelectPocetPoloziek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);
}
//-------------------------------------------------------------------------------------
#region "              Run time methods       |    10052013  "
//----------------------------------------------------------------------------------------------------------------------

#endregion

#region "              Compile time methods   |    10052013  "
//----------------------------------------------------------------------------------------------------------------------

public CALLAZA_AddOn                CALLAZA_p_AddOn             { get { return callaza_i_clsAddOn; } }
/// <summary>
/// Business helper shared through the add-on; nearly every read, write and query in this form goes
/// through it.
/// </summary>
public CALLAZA_Bussiness            CALLAZA_p_Bussiness         { get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }

public String CALLAZA_p_IdPOLU { get { return callaza_i_sIdPOLU; } }

/// <summary>
/// Code-list code set in the pressed handler just before CALLAZA_FZCIS is created with this form as
/// its parent object.
/// </summary>
public String CALLAZA_p_KodCiselnika {get { return callaza_i_sKodCiselnika; }}

/// <summary>
/// Reset at the start of each insert and set only after both the establish and the update steps
/// succeed. The OK handler reads it to choose between closing the form and restoring add mode.
/// </summary>
private Boolean callaza_i_bInsertOk = false;
//-------------------------------------------------------------------------------------
protected override void CALLAZA_m_FormLoadEvent()
{
    // Only the table fetched for a CALLAZA_FDOH parent is held here; the finally block releases it
    // whether or not loading failed.
    DataTable callaza_lv_dtData = null;
    try
    {
        // While this global holds the form UID, the focus handler tracks focused items; the close
        // handler empties it again.
        CALLAZA_GlobalVars.callaza_glo_FDPOLU = CALLAZA_p_SboForm.UniqueID;

        // Hides the CALLAZA_BCS button on load. CALLAZA_m_DisableItems may still add it to the
        // enabled list but never makes it visible again.
        CALLAZA_p_Items.get_Item("CALLAZA_BCS").CALLAZA_p_SboItem.Visible = false;
        
        
        // Resets the picker parameters shared through the add-on, so no target form, fields or row
        // left by an earlier picker session apply to this form.
        CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["Form"] = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"] = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"] = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"] = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["Row"] = -1;

        
        // Reads the TotalsAccuracy setting by ref. The string is later parsed to an integer and
        // passed as the decimal count to the currency conversion and the currency test.
        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_i_sSumDec);


        // From a CALLAZA_FDHLU parent the header key, year and month come straight from its items,
        // and the three lists are taken from the parent object itself.
        if (callaza_i_clsFDHLU != null)
        {
            callaza_i_sParentFormUID            = callaza_i_clsFDHLU.CALLAZA_p_FormUID;
            callaza_FDPOL_sIDHLA                = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_EOHLA@").ToString();
            _sRok                           = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_CROK").ToString();
            _sMes                           = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_CMES").ToString();
            _alPlatneICDPH                  = callaza_i_clsFDHLU.p_PlatneICDPH;
            _alNEPlatneICDPH                = callaza_i_clsFDHLU.p_NEPlatneICDPH;
            _alNEOvereneICDPH               = callaza_i_clsFDHLU.p_NEOvereneICDPH;
        }
        else if(callaza_i_clsFDOH != null)
        {
            // From a CALLAZA_FDOH parent the key comes from its CALLAZA_EIDPH item, and year and
            // month come from a query; if that query returns no row, both stay empty.
            callaza_i_sParentFormUID            = callaza_i_clsFDOH.CALLAZA_p_FormUID;
            callaza_FDPOL_sIDHLA                = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_EIDPH").ToString();

            // The ID goes through CALLAZA_m_ParseInt, so only a number is substituted into the
            // query.
            var callaza_lv_sqlQuery1 = callaza_i_sSelectInfoPreOH.Replace("callaza_parameter1", CALLAZA_m_ParseInt(callaza_FDPOL_sIDHLA).ToString());
            callaza_lv_dtData = (DataTable)CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lv_sqlQuery1);
            if (callaza_lv_dtData.Rows.Count > 0)
            {
                _sRok = callaza_lv_dtData.Rows[0]["U_CALLAZA_ROK"].ToString();
                _sMes   = callaza_lv_dtData.Rows[0]["U_CALLAZA_MES"].ToString();
            }
        }
        
        

        
        //--	Nacitanie parametrov formulara
        Boolean     callaza_lv_bNewLine     = false;
        // Filled below from the date field, which the load steps have just set, so the validity
        // condition follows the date the line actually shows.
        String      callaza_lv_sPlatnost    = "";

        // A non-empty detail key means an existing line was chosen in the parent;
        // CALLAZA_m_LoadFormExist clears it again, so the next opening defaults to a new line.
        if (CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka != "")
        {
            CALLAZA_m_LoadFormExist();
        }
        else
        {
            callaza_lv_bNewLine = true;
            CALLAZA_m_LoadFormNew();
        }
        
        // A date is given to the condition builder as the converted field value. With no date, a
        // fixed all-zero date string is passed in its place.
        callaza_lv_sPlatnost = CALLAZA_p_Items.get_Item("CALLAZA_EDATF").CALLAZA_p_ValueConverted;
        if (callaza_lv_sPlatnost != "")
        {
            callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(callaza_lv_sPlatnost);
        }
        else
        {
            callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");
        }

        // Enabling is decided before the mode switch so that it works on values the load steps
        // have already filled.
        CALLAZA_m_DisableItems();


        // New lines open in add mode and loaded lines in OK mode, which the OK handler later tells
        // apart by form mode.
        if (callaza_lv_bNewLine)
        {
            CALLAZA_m_ModeAdd();
        }
        else
        {
            CALLAZA_m_ModeOk();
        }
    }
    catch (Exception e){ CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message); }
    finally { CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_lv_dtData); }

    
    // The base load runs after the try block, even when loading failed and a message box was
    // shown.
    base.CALLAZA_m_FormLoadEvent();
}
//-------------------------------------------------------------------------------------
protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
{
    // Resize works in two phases. The first call stores offsets, and later calls rebuild the
    // layout from them: with client height 400, CALLAZA_RPOLU at top 50 and height 300, the stored
    // bottom margin is 50, so at height 500 its height becomes 500 − 50 − 50 = 400. Every
    // exception is ignored.
    try
    {
        // CALLAZA_LL keeps its stored distance from the bottom edge and its stored left position.
        // CALLAZA_RPOLU keeps its top, fills the width less 10, and keeps its bottom margin.
        if (callaza_i_bResize)
        {
            CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Top       = (int)callaza_i_htResize["CALLAZA_RPOLU_T"];
            CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Width     = CALLAZA_p_SboForm.ClientWidth - 10;
            CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Height    = CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Top - (int)callaza_i_htResize["CALLAZA_RPOLU_H"];
        
            CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Top          = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_LL_T"];
            CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Left         = (int)callaza_i_htResize["CALLAZA_LL_L"];
        }
        else
        {
            // Hashtable.Add throws on a duplicate key, so this branch must run only once.
            // callaza_i_bResize guarantees that.
            callaza_i_htResize.Add("CALLAZA_RPOLU_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Top);
            // The bottom margin is the client height minus the grid's top and height, measured in
            // the designed layout.
            callaza_i_htResize.Add("CALLAZA_RPOLU_H", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Top - CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Height);
        
            // Stored as distance from the bottom, so the label moves with the lower edge when the
            // form grows.
            callaza_i_htResize.Add("CALLAZA_LL_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Top);
            callaza_i_htResize.Add("CALLAZA_LL_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Left);

            callaza_i_bResize = true;
        }
    }
    catch (Exception e){ }
    

    base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
}
//-------------------------------------------------------------------------------------
protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
{
    try
    {
        // Each time the form is activated it redraws, registers its UID again and clears the
        // picker parameters, which another form may have filled while this one was in the
        // background.
        CALLAZA_p_SboForm.Refresh();
        
        CALLAZA_GlobalVars.callaza_glo_FDPOLU = CALLAZA_p_SboForm.UniqueID;

        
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
    catch (Exception e){ }


    base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
}
//-------------------------------------------------------------------------------------
protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
{
    try
    {
        // Focus is tracked only while this form's UID is registered, which the load and activate
        // handlers do and the close handler undoes.
        if (CALLAZA_GlobalVars.callaza_glo_FDPOLU != "")
        {
            CALLAZA_p_FocusedItem = CALLAZA_p_Items.get_Item(pVal.ItemUID);
        }
    }
    catch (Exception e){ }


    base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
}
//-------------------------------------------------------------------------------------
protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
{
    try
    {
        // Leaving the amount or the currency field recomputes the converted amount with the
        // TotalsAccuracy decimal count.
        if (pVal.ItemUID == "CALLAZA_ESUMF" || pVal.ItemUID == "CALLAZA_CCURR")
        {
            CALLAZA_p_Bussiness.CALLAZA_m_ConvertCurrency(this, CALLAZA_p_SboForm, CALLAZA_m_ParseInt(callaza_i_sSumDec));
        }
    }
    catch (Exception e){ }


    base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
}
//-------------------------------------------------------------------------------------
protected override void CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
{
    try
    {
        // Fills the shared picker parameters for the code field: the init tag, this form's UID,
        // the current code and description, and the three header items that receive code, unit and
        // description. An empty matrix name with row −1 marks header targets. Exceptions are
        // rethrown, so the base handler is then skipped.
        if (pVal.ItemUID == "CALLAZA_EKOD")
        {
            CALLAZA_p_AddOn.p_PickerParamPOL["Init"]        = "IS_KOD_POL";
            CALLAZA_p_AddOn.p_PickerParamPOL["Form"]        = CALLAZA_p_SboForm.UniqueID;
            CALLAZA_p_AddOn.p_PickerParamPOL["Value"]       = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, pVal.ItemUID).ToString();
            CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"]         = "";
            CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"]      = "CALLAZA_EKOD";
            CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"]       = "CALLAZA_EMJ";
            CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"]    = "CALLAZA_TDSC";
            CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"]  = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_TDSC").ToString();
            CALLAZA_p_AddOn.p_PickerParamPOL["Row"]         = -1;
        }
    }
    catch (Exception e) { throw e; }


    base.CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref pVal, out BubbleEvent);
}
//-------------------------------------------------------------------------------------
protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
{
    // Empty catch: a failure to mark the item is ignored and the base handler still runs.
    try
    {
        // Marks the item changed so that CALLAZA_m_UpdatePOL writes it. Update sends only changed
        // items.
        if (pVal.ItemChanged) { CALLAZA_p_Items.get_Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true; }
    }
    catch (Exception e){ }


    base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
}
//-------------------------------------------------------------------------------------
protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
{
    try
    {
        // Any item whose value changed is marked so that an update writes it. A change of the date
        // also rebuilds the validity condition that CALLAZA_m_Test passes to the code-list checks.
        if (pVal.ItemChanged)
        {
            CALLAZA_p_Items.get_Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;

            // The condition is built the same way as on load, with the all-zero date string when
            // the field is empty.
            if (pVal.ItemUID == "CALLAZA_EDATF")
            {
                String callaza_lv_sPlatnost = CALLAZA_p_Items.get_Item(pVal.ItemUID).CALLAZA_p_ValueConverted;
                if (callaza_lv_sPlatnost != "")
                {
                    callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(callaza_lv_sPlatnost);
                }
                else
                {
                    callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");
                }
                
                
                // The first validate of CALLAZA_EDATF after the form opens only sets the flag.
                // Currency is converted on later date changes only.
                if (callaza_i_bInitDATF)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_ConvertCurrency(this, CALLAZA_p_SboForm, CALLAZA_m_ParseInt(callaza_i_sSumDec));
                }
                callaza_i_bInitDATF = true;
            }
        }
    }
    catch (Exception e){ }


    base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
}
//-------------------------------------------------------------------------------------
protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
{
    // Set only by the code-list buttons, which freeze the form, so the finally block unfreezes
    // only a frozen form.
    Boolean callaza_lv_bOpenedForm = false;
    try
    {
        switch (pVal.ItemUID)
        {
            //--Ok
            case "1":
                // Mode 2 updates the line after a successful check. A failed check sets "U", so
                // the pressed-after handler returns the form to update mode.
                if (pVal.FormMode == 2)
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
                else if(pVal.FormMode == 3)
                {
                    // Mode 3 inserts. "I" is set when the checks fail or the insert does not
                    // complete, so the pressed-after handler returns the form to add mode.
                    if (CALLAZA_m_Test())
                    {
                        String callaza_lv_sKeyDemoDb = "";


                        // The demo check gives a message through its out parameter; when the check
                        // fails, the form is set to OK mode and that message is shown with no
                        // insert.
                        if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_lv_sKeyDemoDb))
                        {
                            CALLAZA_m_InsertPOL();
                            // The form closes right after a successful insert, so the refresh
                            // done by the insert runs first.
                            if (callaza_i_bInsertOk)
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
                            // Nothing is inserted on this path; only the mode changes and the demo
                            // message is shown.
                            CALLAZA_m_ModeOk();
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lv_sKeyDemoDb);
                        }
                    }
                    else
                    {
                        callaza_i_sPriznak = "I";
                    }
                }
                break;
                
            //--Test
            case "5":
                // The Test button only reports success; this handler shows nothing when the checks
                // fail.
                if (CALLAZA_m_Test())
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
                break;
                
            //--Delete
            case "6":
                // Deleting asks for confirmation and may close this form and the parent; see
                // CALLAZA_m_DeletePOL.
                CALLAZA_m_DeletePOL();
                break;
                
            //--Copy from
            case "7":
                // The form UID is stored in the global before the copy-from form is created with
                // this form as its parent object.
                CALLAZA_GlobalVars.callaza_glo_FDPOL = CALLAZA_p_SboForm.UniqueID;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZVZP", this);
                break;

            //--Save as
            case "8":
                // Source marker, form UID and save-as flag are all set before the template form is
                // created.
                CALLAZA_GlobalVars.callaza_FDVZP_Zdroj = "CALLAZA_FDPOL";
                CALLAZA_GlobalVars.callaza_glo_FDPOL = CALLAZA_p_SboForm.UniqueID;
                CALLAZA_GlobalVars.callaza_FDVZP_UlozitAkoVzor = true;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVZP", this);
                break;
                
            //--Ciselniky
            //--MJ
            case "CALLAZA_BC1":
                // The form stays frozen while the code-list form is created, then the globals name
                // this form and CALLAZA_EMJ as the source of the lookup.
                CALLAZA_p_SboForm.Freeze(true);
                callaza_lv_bOpenedForm = true;
                callaza_i_sKodCiselnika = "IOMJ";
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this);
                
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular    = pVal.FormUID;
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem        = "CALLAZA_EMJ";
                break;
                
            //--DO
            case "CALLAZA_BC2":
                // Same flow as the unit lookup, but the globals name two target items,
                // CALLAZA_EDOA and CALLAZA_EDOB.
                CALLAZA_p_SboForm.Freeze(true);
                callaza_lv_bOpenedForm = true;
                callaza_i_sKodCiselnika = "IODO";
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this);
                
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular    = pVal.FormUID;
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem        = "CALLAZA_EDOA";
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem1       = "CALLAZA_EDOB";
                break;

            //--KUM
            case "12":
                // Stores this line's key and opens the accumulation form; see
                // CALLAZA_m_ActiveFormFZKUM.
                CALLAZA_m_ActiveFormFZKUM();
                break;

            //--NOHLA = OPEN Information HLAsenie
            case "CALLAZA_NOHLA":
                // Opens the header named in CALLAZA_EOHLA. The parent UID global is saved and
                // cleared so that CALLAZA_m_OpenFDHL runs with it empty.
                String callaza_lv_sFDHLU        = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA").ToString();
                String callaza_lv_sFDHLU_Parent = CALLAZA_GlobalVars.callaza_glo_FDHLU;

                if (CALLAZA_GlobalVars.callaza_glo_FDHLU != "")
                {
                    CALLAZA_GlobalVars.callaza_glo_FDHLU = "";
                }
                
                CALLAZA_p_Bussiness.CALLAZA_m_OpenFDHL(callaza_lv_sFDHLU, this);

                // Restoring the saved UID keeps the later refresh and delete steps working on the
                // original parent form, not on the one just opened.
                CALLAZA_GlobalVars.callaza_glo_FDHLU = callaza_lv_sFDHLU_Parent;
                break;

            //--NINVN = OPEN Marketing doucment
            case "CALLAZA_NINVN":
                // Opens the document whose number CALLAZA_EINVN shows; the pressed item UID is
                // passed along with the form.
                String callaza_lv_sInvNum = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EINVN").ToString();
                    
                CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_OpenAndSetMarketingDocuments(CALLAZA_p_SboForm, pVal.ItemUID, callaza_lv_sInvNum);
                break;
                
            default:
                break;
        }

        //--Help
        if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
        {
            // Any pressed item whose UID contains "CALLAZA_BH" asks for help by form name and item
            // UID, after the switch above has run.
            CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp("CALLAZA_FDPOLU", pVal.ItemUID);
        }
    }
    catch (Exception e){ }
    finally
    {
        // Every exception in the pressed handler is swallowed, but this still lifts the freeze set
        // by the code-list buttons.
        if (callaza_lv_bOpenedForm)
        {
            CALLAZA_p_SboForm.Freeze(false);
        }
    }

    
    base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
}
//-------------------------------------------------------------------------------------
protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
{
    try
    {
        // The flag set before the action is consumed once here, so later presses start with it
        // empty.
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
    catch (Exception e){ }
    

    base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
}
//-------------------------------------------------------------------------------------
protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
{
    try
    {
        // Clearing the global stops the focus handler from tracking items after close.
        // CALLAZA_m_RefreshFDHL(false) then refreshes the parent only in the OK/update
        // combination.
        CALLAZA_GlobalVars.callaza_glo_FDPOLU = "";
        // Also clears the form UID that the copy-from and save-as buttons stored for their child
        // forms.
        CALLAZA_GlobalVars.callaza_glo_FDPOL    = "";
        
        CALLAZA_m_RefreshFDHL(false);
    }
    catch (Exception e) { }
    
    base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
}
#endregion

#region "              Compile time methods   |    10052013  "
//----------------------------------------------------------------------------------------------------------------------
private void CALLAZA_m_LoadFormExist()
{
    try
    {
        // Key of the chosen line, set by the parent before this form opens; it is passed through
        // CALLAZA_m_ParseInt before it goes into any query.
        String      callaza_lv_sFDHLU               = CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka;

        // The first query returns the table name, prefix and entry number of the document linked
        // to the line.
        var callaza_lv_sqlQuery0 = callaza_i_sSelectSkrDokl.Replace("callaza_parameter", CALLAZA_m_ParseInt(callaza_lv_sFDHLU).ToString());
        CALLAZA_DataSupply  callaza_lv_multipleItemSupply   = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_lv_sqlQuery0);
        String      callaza_lv_sTabDokl             = "";
        String      callaza_lv_sSkrDokl             = "";
        String      callaza_lv_sDocEntry            = "";
        String      callaza_lv_sDocNum              = "";
        // With no row, all three values stay empty and the document-number query below is skipped.
        if (callaza_lv_multipleItemSupply.CALLAZA_p_Rows.Count > 0)
        {
            callaza_lv_sTabDokl     = callaza_lv_multipleItemSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["TabDokl"].CALLAZA_p_Value;
            callaza_lv_sSkrDokl     = callaza_lv_multipleItemSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["SkrDokl"].CALLAZA_p_Value;
            callaza_lv_sDocEntry    = callaza_lv_multipleItemSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["DocEntry"].CALLAZA_p_Value;
        }
        
        //--INVN
        if (callaza_lv_sTabDokl.Length > 0)
        {
            // The table name replaces its placeholder as returned by the first query, and only the
            // entry number passes through CALLAZA_m_ParseInt.
            var callaza_lv_sqlQuery1 = callaza_i_sSelectDocNum.Replace("callaza_parameter(Table)", callaza_lv_sTabDokl);
            var callaza_lv_sqlQuery2 = callaza_lv_sqlQuery1.Replace("callaza_parameter(DocEntry)", CALLAZA_m_ParseInt(callaza_lv_sDocEntry).ToString());
            callaza_lv_sqlQuery0 = callaza_lv_sqlQuery2;
            callaza_lv_sDocNum   = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_lv_sqlQuery0);
        }
        // Prefix and number are joined: prefix "A" and number "15" give "A15". With no linked
        // document both parts are empty, so the check below passes and both items are set to empty
        // strings.
        callaza_lv_sSkrDokl = callaza_lv_sSkrDokl + callaza_lv_sDocNum;
            
        // Only a joined value of exactly "0" leaves CALLAZA_EINVN and CALLAZA_EDE untouched.
        if (callaza_lv_sSkrDokl != "0" && callaza_lv_sSkrDokl != null)
        {
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EINVN",  callaza_lv_sSkrDokl);
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDE",    callaza_lv_sDocEntry);
        }

        //--MULTIPLE ITEM**    POL    
        var callaza_lv_sqlQueryPOL = callaza_i_sSelectPOL.Replace("callaza_parameter", CALLAZA_m_ParseInt(callaza_lv_sFDHLU).ToString());
        // Loads the line row into the form's data supply and moves to it, filling the bound items.
        CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_lv_sqlQueryPOL);
        CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

        String      callaza_lv_sFormMode    = "";
        // Label of the CALLAZA_CKPOV field; an asterisk is appended to its caption where the value
        // is marked as needed.
        StaticText  callaza_lv_stStatic     = (StaticText)CALLAZA_p_SboForm.Items.Item("CALLAZA_LKPOV").Specific;
        // The branch is chosen by whether the parent form UID contains the parent's name.
        if (callaza_i_sParentFormUID.IndexOf("CALLAZA_FDHLU") != -1)
        {
            //--Predchadzajuca ICDPH
            if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_CTOK").ToString() == "D")
            {
                // When the parent's CALLAZA_CTOK is "D", the title gets suffix text 01 and the
                // form opens on pane 2. Labels are starred only for years after 2021.
                callaza_lv_sFormMode = CALLAZA_p_SboForm.Title;
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadFormExist_01");
                CALLAZA_p_SboForm.Title = callaza_lv_sFormMode.Trim()   + " - " + callaza_i_sErrMsg;

                //--Povinny udaj za rok >= 2022
                if (Int32.Parse(_sRok) > 2021)
                {
                    // Both labels are starred here; Int32.Parse throws on a year that is not a
                    // number, and the error reaches the load handler's catch.
                    callaza_lv_stStatic.Caption         = callaza_lv_stStatic.Caption + "*";
                    callaza_lv_stStatic = (StaticText)CALLAZA_p_SboForm.Items.Item("CALLAZA_LIDOP").Specific;
                    callaza_lv_stStatic.Caption         = callaza_lv_stStatic.Caption + "*";
                }
                
                // The pane level decides which group of items is shown.
                CALLAZA_p_SboForm.PaneLevel                         = 2;
            }
            else
            {
                // For any other CALLAZA_CTOK value, suffix text 02 is used, only the CALLAZA_CKPOV
                // label is starred for every year, and the form opens on pane 1.
                callaza_lv_sFormMode = CALLAZA_p_SboForm.Title;
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadFormExist_02");
                CALLAZA_p_SboForm.Title = callaza_lv_sFormMode.Trim()   + " - " + callaza_i_sErrMsg;
                callaza_lv_stStatic.Caption = callaza_lv_stStatic.Caption + "*";

                CALLAZA_p_SboForm.PaneLevel                         = 1;
            }

            // The displayed header number is copied from the parent's CALLAZA_ECISH.
            String callaza_lv_sEHla     = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_ECISH").ToString();
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA",   callaza_lv_sEHla);
        }
        else if (callaza_i_sParentFormUID.IndexOf("CALLAZA_FDOH") != -1) 
        {
            // For a CALLAZA_FDOH parent, the header key comes from this form's CALLAZA_EOHLA,
            // which the data supply has just filled.
            String callaza_lv_sIDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA").ToString();

            var callaza_lv_sqlQuery3 = callaza_i_sSelectTok.Replace("callaza_parameter", CALLAZA_m_ParseInt(callaza_lv_sIDPH).ToString());
            DataTable callaza_lv_dtData= CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lv_sqlQuery3);
            // Row 0 is read without a count check, so the query must return a row; an empty result
            // throws and loading ends in the load handler's catch.
            if (callaza_lv_dtData.Rows[0]["U_CALLAZA_TOK"].ToString() == "A")
            {
                callaza_lv_stStatic.Caption = callaza_lv_stStatic.Caption + "*";
                CALLAZA_p_SboForm.PaneLevel = 1;
            }
            else
            {
                //--Povinny udaj za rok >= 2022
                if (Int32.Parse(_sRok) > 2021)
                {
                    callaza_lv_stStatic.Caption = callaza_lv_stStatic.Caption + "*";
                    callaza_lv_stStatic = (StaticText)CALLAZA_p_SboForm.Items.Item("CALLAZA_LIDOP").Specific;
                    callaza_lv_stStatic.Caption = callaza_lv_stStatic.Caption + "*";
                }
                CALLAZA_p_SboForm.PaneLevel = 2;
            }
            
            // The displayed header number comes from the same row as CALLAZA_CTOK.
            String callaza_lv_sEHla = callaza_lv_dtData.Rows[0]["U_CALLAZA_OHLA"].ToString();
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA", callaza_lv_sEHla);

        }
        
        // Clearing the key makes the next opening of this form start a new line unless the parent
        // sets it again.
        CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka = "";
        
        //--CALLAZA_IHLA1 CALLAZA_CKPOV
        CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.get_Item("CALLAZA_CKPOV").CALLAZA_p_SboComboBox, callaza_i_sSelectVV_KPOV);
    }
    catch (Exception e) { throw e; }
}
//------------------------------
private void CALLAZA_m_LoadFormNew()
{
    // Prepares a blank line. The labels and pane follow the global CALLAZA_CTOK value by the same
    // rules as for an existing line.
    try
    {
        //--REQ
        StaticText callaza_lv_stStatic = (StaticText)CALLAZA_p_SboForm.Items.Item("CALLAZA_LKPOV").Specific;
        //--Povinny udaj
        if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D")
        {
            //--Povinny udaj za rok >= 2022
            if (Int32.Parse(_sRok) > 2021)
            {
                // Starred only for years after 2021; an empty or non-numeric year makes
                // Int32.Parse throw.
                callaza_lv_stStatic.Caption = callaza_lv_stStatic.Caption + "*";
                callaza_lv_stStatic = (StaticText)CALLAZA_p_SboForm.Items.Item("CALLAZA_LIDOP").Specific;
                callaza_lv_stStatic.Caption = callaza_lv_stStatic.Caption + "*";

            }
            CALLAZA_p_SboForm.PaneLevel = 2;
        }
        else
        {
            callaza_lv_stStatic.Caption = callaza_lv_stStatic.Caption + "*";

            // Any value other than "D" shows pane 1 with only CALLAZA_CKPOV starred.
            CALLAZA_p_SboForm.PaneLevel = 1;
        }

        //--Current date
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDATF", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP());
        
        //--Toto je vysledna mena v pohl.
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CCURR", CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);


        //--IDPH related to FDHLU

        var callaza_lv_sqlQuery0    = callaza_i_sSelectPocetRiadkov.Replace("callaza_parameter", CALLAZA_m_ParseInt(callaza_FDPOL_sIDHLA).ToString());
        // The new line number is the count of lines under the header plus one: with 3 stored lines
        // the field shows 4.
        int iPocet              = CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_lv_sqlQuery0));
        iPocet++;


        // The number is only shown in CALLAZA_ECISR and is saved with the line when it is
        // inserted.
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECISR", iPocet.ToString());
        

        // The header number shown on a new line comes from a global, not from the parent form.
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA", CALLAZA_GlobalVars.callaza_FDHLO_sCISHLA);

        

        //--ID Dodaca
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOHLA", callaza_FDPOL_sIDHLA);


        // The header's local currency is looked up by the header key and shown in CALLAZA_ECURS.
        String callaza_lv_sCURS = CALLAZA_p_Bussiness.CALLAZA_m_GetDocLocalCurrency(callaza_FDPOL_sIDHLA);
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECURS", callaza_lv_sCURS);

        //--CALLAZA_IHLA1 CALLAZA_CKPOV
        CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.get_Item("CALLAZA_CKPOV").CALLAZA_p_SboComboBox, callaza_i_sSelectVV_KPOV);

        // When a line is selected in the parent's CALLAZA_GHLU grid, its values are copied over as
        // defaults.
        if (CALLAZA_p_Bussiness.m_IsSelectedGridLine(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_GHLU") == true)
        {
            CALLAZA_m_PrenesUdaje();
        }

    }
    catch (Exception e) { throw e; }
}
//------------------------------
private void CALLAZA_m_PrenesUdaje()
{
    try
    {
        // The source line key comes from a global, not from the selected grid row itself.
        var callaza_lv_sqlQuery = callaza_i_sSelectInfoPol.Replace("callaza_parameter", CALLAZA_m_ParseInt(CALLAZA_GlobalVars.callaza_FDHLU_sEHLA1).ToString());

        // Row 0 must exist; an empty result throws, and the exception is rethrown to the load
        // handler.
        DataTable callaza_lv_dtData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lv_sqlQuery);
        // Column order of the info query: 0 class, 1 region (also used for CALLAZA_CTD), 2 KPOV, 3
        // DP, 4 transport, 5 and 6 DO, 7 IDOP.
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CCLST", callaza_lv_dtData.Rows[0].ItemArray.GetValue(0).ToString());
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CREG", callaza_lv_dtData.Rows[0].ItemArray.GetValue(1).ToString());
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CKPOV", callaza_lv_dtData.Rows[0].ItemArray.GetValue(2).ToString());
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CDP", callaza_lv_dtData.Rows[0].ItemArray.GetValue(3).ToString());
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CDOPR", callaza_lv_dtData.Rows[0].ItemArray.GetValue(4).ToString());
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDOA", callaza_lv_dtData.Rows[0].ItemArray.GetValue(5).ToString());
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDOB", callaza_lv_dtData.Rows[0].ItemArray.GetValue(6).ToString());
        
        // CALLAZA_CTD gets the same column as CALLAZA_CREG, column 1.
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CTD", callaza_lv_dtData.Rows[0].ItemArray.GetValue(1).ToString());
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EIDOP", callaza_lv_dtData.Rows[0].ItemArray.GetValue(7).ToString());
    }
    catch (Exception e) { throw e; }
}
//------------------------------
private void CALLAZA_m_ActiveFormFZKUM()
{
    try
    {
        // The source form global is set before the accumulation form is created.
        CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = CALLAZA_p_SboForm.UniqueID;

        // The key of the current line is stored for the accumulation form, which reads it through
        // CALLAZA_p_IdPOLU.
        callaza_i_sIdPOLU = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString();
        // This form is passed as the parent object, so the new form can reach CALLAZA_p_IdPOLU
        // through it.
        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZKUM", this);
    }
    catch (Exception e) { throw e; }
}
//------------------------------
private void CALLAZA_m_DisableItems()
{
    try
    {
        // Button "2" is always enabled. The rest of the list depends on the parent and its state:
        // everything is first disabled, then only the listed UIDs are enabled again.
        ArrayList   callaza_lv_alEnable = new ArrayList();
        callaza_lv_alEnable.Add("2");

        // Link buttons, whose UIDs contain "CALLAZA_N", stay enabled in every state, as does close
        // button "2".
        foreach (SAPbouiCOM.Item callaza_lv_item in CALLAZA_p_SboForm.Items)
        {
            //--Link buttons
            if (callaza_lv_item.UniqueID.IndexOf("CALLAZA_N") > -1)
            {
                callaza_lv_alEnable.Add(callaza_lv_item.UniqueID);

            }
        }

        // Help buttons are collected in a second pass over the items, just as the link buttons
        // were in the first.
        foreach (SAPbouiCOM.Item callaza_lv_item in CALLAZA_p_SboForm.Items)
        {
            //--Help
            if (callaza_lv_item.UniqueID.IndexOf("CALLAZA_BH") != -1)
            {
                callaza_lv_alEnable.Add(callaza_lv_item.UniqueID);
            }
        }



        //--FDHLO
        if (callaza_i_sParentFormUID.IndexOf("CALLAZA_FDHLU") != -1)
        {
            // State "O" of the parent makes the line read-only apart from close, link, help and,
            // when allowed, the accumulation button.
            String callaza_lv_sCSTAV    = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_CSTAV").ToString();

            // Disabling everything first and enabling the list afterwards is the order that works;
            // reversed, the first call would disable the listed items again.
            if (callaza_lv_sCSTAV == "O")
            {
                //--Disable all Items
                CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(CALLAZA_p_Items), false);


                //--KUM Enable
                if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HKUM").ToString().ToUpper() == "TRUE")
                {
                    // The accumulation button "12" is shown and enabled only when hidden item
                    // CALLAZA_HKUM reads "TRUE", in any letter case.
                    CALLAZA_p_Items.get_Item("12").CALLAZA_p_SboItem.Visible = true;
                    callaza_lv_alEnable.Add("12");
                }

                //--Enable required Items
                CALLAZA_m_SwitchItemsEnable(callaza_lv_alEnable, true);

                
            }
            else
            {
                // In every other parent state the OK button is enabled, and the parent's
                // CALLAZA_CFC code decides the rest.
                callaza_lv_alEnable.Add("1");
                switch (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_CFC").ToString())
                {
                    //--Main/Detail
                    case "M":
                    // For "M" and "D", delete is always enabled. A line whose CALLAZA_EDEL is "Y"
                    // gets nothing more, so only close, OK, delete, links and help stay active.
                    case "D":
                        callaza_lv_alEnable.Add("6");
                        //--Deleted yes
                        if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDEL").ToString() == "Y")
                        {
                            break;
                        }
                        else
                        {
                            //--Copy from
                            callaza_lv_alEnable.Add("5");
                            // Copy-from and save-as plus every editable field, including the
                            // amount, currency and date fields.
                            callaza_lv_alEnable.Add("7");
                            callaza_lv_alEnable.Add("8");
                            //--All other Items
                            callaza_lv_alEnable.Add("CALLAZA_BCS");
                            callaza_lv_alEnable.Add("CALLAZA_EKOD");
                            callaza_lv_alEnable.Add("CALLAZA_CCLST");
                            callaza_lv_alEnable.Add("CALLAZA_CTD");
                            callaza_lv_alEnable.Add("CALLAZA_CREG");
                            callaza_lv_alEnable.Add("CALLAZA_CKPOV");
                            callaza_lv_alEnable.Add("CALLAZA_EIDOP");
                            callaza_lv_alEnable.Add("CALLAZA_BC1");
                            callaza_lv_alEnable.Add("CALLAZA_BC2");
                            callaza_lv_alEnable.Add("CALLAZA_CDP");
                            callaza_lv_alEnable.Add("CALLAZA_CDOPR");
                            callaza_lv_alEnable.Add("CALLAZA_TDSC");
                            callaza_lv_alEnable.Add("CALLAZA_ESUMF");
                            callaza_lv_alEnable.Add("CALLAZA_CCURR");
                            callaza_lv_alEnable.Add("CALLAZA_EDATF");
                            callaza_lv_alEnable.Add("CALLAZA_EHMOT");
                            callaza_lv_alEnable.Add("CALLAZA_EMNOZ");

                            break;
                        }

                    //--Opravenie/Nove
                    case "O":
                    case "N":
                        //--Copy from/Save as
                        callaza_lv_alEnable.Add("5");
                        // For "O" and "N", Test and save-as are enabled along with the
                        // classification fields; copy-from depends on the accumulation test below.
                        callaza_lv_alEnable.Add("8");

                        //--All other Items
                        callaza_lv_alEnable.Add("CALLAZA_BCS");
                        callaza_lv_alEnable.Add("CALLAZA_EKOD");
                        callaza_lv_alEnable.Add("CALLAZA_CCLST");
                        callaza_lv_alEnable.Add("CALLAZA_CTD");
                        callaza_lv_alEnable.Add("CALLAZA_CREG");
                        callaza_lv_alEnable.Add("CALLAZA_CKPOV");
                        callaza_lv_alEnable.Add("CALLAZA_EIDOP");
                        callaza_lv_alEnable.Add("CALLAZA_BC1");
                        callaza_lv_alEnable.Add("CALLAZA_BC2");
                        callaza_lv_alEnable.Add("CALLAZA_CDP");
                        callaza_lv_alEnable.Add("CALLAZA_CDOPR");

                        // A positive result from the parent's accumulation test sets _bKUM, which
                        // makes the delete methods call the accumulated-line procedure; copy-from
                        // stays disabled in that case.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(CALLAZA_p_SboApplication.Forms.Item(callaza_i_sParentFormUID)) > 0)
                        {
                            _bKUM = true;
                            callaza_lv_alEnable.Add("6");
                        }
                        else
                        {
                            //--Delete
                            callaza_lv_alEnable.Add("6");
                            // With no accumulated items, both delete and copy-from are enabled.
                            callaza_lv_alEnable.Add("7");
                        }

                        //--KUM Enable
                        if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HKUM").ToString().ToUpper() == "TRUE")
                        {
                            // With accumulation on, the description, amount, currency, date,
                            // weight and quantity fields stay disabled and the accumulation button
                            // is shown in their place.
                            CALLAZA_p_Items.get_Item("12").CALLAZA_p_SboItem.Visible = true;
                            callaza_lv_alEnable.Add("12");
                        }
                        else
                        {
                            // Without accumulation these six value fields are edited directly.
                            callaza_lv_alEnable.Add("CALLAZA_TDSC");
                            callaza_lv_alEnable.Add("CALLAZA_ESUMF");
                            callaza_lv_alEnable.Add("CALLAZA_CCURR");
                            callaza_lv_alEnable.Add("CALLAZA_EDATF");
                            callaza_lv_alEnable.Add("CALLAZA_EHMOT");
                            callaza_lv_alEnable.Add("CALLAZA_EMNOZ");
                        }
                        
                        break;

                    // Any other code adds nothing, so only close, OK, links and help end up
                    // enabled.
                    default:
                        break;
                }


                //--Disable all Items
                CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(CALLAZA_p_Items), false);


                //--Enable required Items
                CALLAZA_m_SwitchItemsEnable(callaza_lv_alEnable, true);
                
            }
        }


        //--FDOH
        else if (callaza_i_sParentFormUID.IndexOf("CALLAZA_FDOH") != -1) 
        {
            //--od informacii v sprievodkam
            //--Disable all Items
            CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(CALLAZA_p_Items), false);


            //--Enable required Items
            CALLAZA_m_SwitchItemsEnable(callaza_lv_alEnable, true);
        }

        // Every toolbar icon is switched off, whatever the parent; with an unrecognized parent no
        // item enabling is changed at all.
        CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
    }
    catch (Exception e) { throw e; }
}

/// <summary>
/// Inserts in two calls: the first creates the record and returns its new primary key, the second
/// writes every form item into it. Either error shows its message and returns with the success flag
/// still false.
/// </summary>
private void CALLAZA_m_InsertPOL()
{
    try
    {
        callaza_i_bInsertOk = false;
        String              callaza_lv_sPrimaryKeyValue      = "";
        // The new key comes back through the out parameter and is copied into the primary key item
        // for the write step.
        CALLAZA_RecordResult    callaza_lv_recRecordResult       = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, out callaza_lv_sPrimaryKeyValue);
        if (callaza_lv_recRecordResult.CALLAZA_p_IsError)
        {
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lv_recRecordResult.CALLAZA_p_ErrorDescription);
            return;
        }

        CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = callaza_lv_sPrimaryKeyValue;

        // Extra values are cleared so nothing left from an earlier call is written with this row.
        CALLAZA_p_AdditiveValues.Clear();
        // Passes the full item collection, not only changed items, because the record was just
        // created.
        callaza_lv_recRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, CALLAZA_p_Items, CALLAZA_p_AdditiveValues);
        if (callaza_lv_recRecordResult.CALLAZA_p_IsError)
        {
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lv_recRecordResult.CALLAZA_p_ErrorDescription);
            return;
        }

        //--Prepocita udaje na formulari
        CALLAZA_m_ModeOk();
        // The flag is set after the mode switch, and the parent refresh is then forced.
        callaza_i_bInsertOk = true;
        

        //--Refresh FDHLU
        CALLAZA_m_RefreshFDHL(true);
    }
    catch (Exception e) { throw e; }
}


/// <summary>
/// Updates only the items marked as changed by the validate and combo handlers, keyed by the loaded
/// line's primary key.
/// </summary>
private void CALLAZA_m_UpdatePOL()
{
    try
    {
        // The primary key is taken from the hidden CALLAZA_EHLA1@ field of the loaded line.
        String callaza_lv_sEHla1 = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString();
        CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = callaza_lv_sEHla1;
            
        // Clears extra values so only the changed items are written.
        CALLAZA_p_AdditiveValues.Clear();
        // If no item changed, the update still runs with an empty set of items.
        CALLAZA_RecordResult callaza_lv_recRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, CALLAZA_p_Items.CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
        
        //--* Refreshes the current object. Not to be confused with CALLAZA_FormRecordSupply.CALLAZA_m_GetDataSupply (Tato metoda obnovi len data)
        CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();

        // The data supply was reloaded before this check, so stored values are shown again even
        // when the update failed.
        if (callaza_lv_recRecordResult.CALLAZA_p_IsError)
        {
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lv_recRecordResult.CALLAZA_p_ErrorDescription);
            return;
        }
        // On success the form goes to OK mode and the parent refresh is forced.
        CALLAZA_m_ModeOk();
        
        //--Refresh FDHLU
        CALLAZA_m_RefreshFDHL(true);
    }
    catch (Exception e) { throw e; }
}

/// <summary>
/// Counts the header's lines and asks for confirmation. A single line deletes the line and the
/// header, after a second confirmation; more lines delete only this one. A count of 0 does nothing.
/// </summary>
private void CALLAZA_m_DeletePOL()
{
    try
    {
        var         callaza_lv_sqlQuery0    = callaza_i_sSelectPocetPoloziek.Replace("callaza_parameter", CALLAZA_m_ParseInt(callaza_FDPOL_sIDHLA).ToString());
        // The count query runs with the header key as a parsed number.
        int         callaza_lv_iPocP        = CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_lv_sqlQuery0));
        
        if (callaza_lv_iPocP != 0)
        {
            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeletePOL_01");
            // MessageBox with two buttons returns 1 for the first, the Yes text, so any other
            // answer cancels the delete.
            if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
            {
                // The last line takes the header with it, hence the second question.
                if (callaza_lv_iPocP == 1)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeletePOL_02");
                    if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                    {
                        CALLAZA_m_VymazPolozkuAjHlasenie();

                        //--Refresh FDHLU
                        CALLAZA_m_RefreshFDHL(true);
                    }
                }
                else if (callaza_lv_iPocP > 1)
                {
                    // The current count is passed on, so the callee can write the count minus one
                    // to the parent.
                    CALLAZA_m_VymazLenPolozku(callaza_lv_iPocP);
                    
                    //--Refresh FDHLU
                    CALLAZA_m_RefreshFDHL(true);
                }
            }
        }
    }
    catch (Exception e) { throw e; }
}

/// <summary>
/// Deletes the line and then its header with stored procedures. On success it closes this form and
/// the parent; if the header step fails it resets the parent's count and code instead.
/// </summary>
private void CALLAZA_m_VymazPolozkuAjHlasenie()
{
    try
    {
        // The parent's CALLAZA_CFC picks the procedures: "M" or "D" use the corrected-record
        // procedures with fallback code "D", any other value uses the plain ones with "N".
        String callaza_lv_sCFC  = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_CFC").ToString();
        String callaza_lv_sSPH  = "";
        String callaza_lv_sSPP  = "";
        String callaza_lv_sCFC2 = "";
        if (callaza_lv_sCFC == "M" || callaza_lv_sCFC == "D")
        {
            // Each procedure name is "sp_" plus the add-on's namespace prefix, the add-on code and
            // a fixed suffix.
            callaza_lv_sSPH = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprHlasenia";
            callaza_lv_sSPP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprPolozky";
            callaza_lv_sCFC2 = "D";
        }
        else
        {
            callaza_lv_sSPH = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieHlasenia";
            // _bKUM is set only in CALLAZA_m_DisableItems, when the parent reports accumulated
            // items. In that case the cumulated-line procedure is used.
            if (_bKUM)
            {
                callaza_lv_sSPP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieKumPolozky";
            }
            else
            {
                callaza_lv_sSPP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazaniePolozky";
            }
            callaza_lv_sCFC2 = "N";
        }
        
        //--Delete the specified item

        CALLAZA_StoredProc  callaza_lv_SPClass      = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
        // The line procedure gets two parameters, the line key as an integer and "N".
        ArrayList       callaza_lv_alParameters = new ArrayList();
        //--Parameter1
        callaza_lv_alParameters.Add(CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString()));
        //--Parameter2
        callaza_lv_alParameters.Add("N");
        
        // When the line procedure fails, its error is shown and the header is left untouched.
        CALLAZA_ResultSP callaza_lv_recResult = callaza_lv_SPClass.CALLAZA_m_RunSP(callaza_lv_sSPP, callaza_lv_alParameters);
        if (callaza_lv_recResult.CALLAZA_p_IsError)
        {
            callaza_i_sErrMsg = CALLAZA_p_Bussiness.m_GetSPErrorMsg(callaza_lv_recResult.CALLAZA_p_ErrorCode, callaza_lv_recResult.CALLAZA_p_ErrorMsg, false);
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
            return;
        }
        
        //--Delete the whole main item

        callaza_lv_recResult = null;
        // The same parameter list is reused for the header procedure, now with only the header
        // key.
        callaza_lv_alParameters.Clear();
        callaza_lv_alParameters.Add(CALLAZA_m_ParseInt(callaza_FDPOL_sIDHLA));
        callaza_lv_recResult = callaza_lv_SPClass.CALLAZA_m_RunSP(callaza_lv_sSPH, callaza_lv_alParameters);

        if (callaza_lv_recResult.CALLAZA_p_IsError)
        {
            // When the header delete fails, the parent still shows a count of 0 and the fallback
            // code, this form closes, and the procedure's error is shown.
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_EPOCP", "0");
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_CFC", callaza_lv_sCFC2);

            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VymazPolozkuAjHlasenie_01");
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);

            CALLAZA_p_SboForm.Close();
            
            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VymazPolozkuAjHlasenie_02");
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + callaza_lv_recResult.CALLAZA_p_ErrorMsg);
            return;
        }
        else
        {
            // On success the message is shown first, then this form and the parent form are
            // closed.
            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VymazPolozkuAjHlasenie_03");
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
            CALLAZA_p_SboForm.Close();
            
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDHLU).Close();
        }
    }
    catch (Exception e) { throw e; }
}


/// <summary>
/// Deletes only this line and writes the reduced count into the parent. The parent's CALLAZA_CFC
/// chooses the procedure and the flag passed as its second parameter.
/// </summary>
private void CALLAZA_m_VymazLenPolozku(int callaza_a_iPOCP)
{
    try
    {
        String callaza_lv_sCFC  = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_CFC").ToString();
        String callaza_lv_sSPP  = "";
        String callaza_lv_sUDAP = "";
        String callaza_lv_sCFC2 = "";
        // "M" or "D" use the corrected-line procedure with flag "N"; other codes use the plain or
        // accumulated procedure, by _bKUM, with flag "Y".
        if (callaza_lv_sCFC == "M" || callaza_lv_sCFC == "D")
        {
            callaza_lv_sSPP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprPolozky";
            callaza_lv_sUDAP = "N";
            callaza_lv_sCFC2 = "D";
        }
        else
        {
            if (_bKUM)
            {
                callaza_lv_sSPP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieKumPolozky";
            }
            else
            {
                callaza_lv_sSPP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazaniePolozky";
            }
            callaza_lv_sUDAP = "Y";
            callaza_lv_sCFC2 = "N";
        }
        
        //--Delete the specified item

        CALLAZA_StoredProc  callaza_lv_SPClass      = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
        // Parameters: the line key from CALLAZA_EHLA1@ as an integer, then the flag chosen above.
        ArrayList       callaza_lv_alParameters = new ArrayList();
        //--Parameter1
        callaza_lv_alParameters.Add(CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString()));
        //--Parameter2
        callaza_lv_alParameters.Add(callaza_lv_sUDAP);
        
        // When the procedure fails, its error is shown and the parent count is left unchanged.
        CALLAZA_ResultSP callaza_lv_recResult = callaza_lv_SPClass.CALLAZA_m_RunSP(callaza_lv_sSPP, callaza_lv_alParameters);
        if (callaza_lv_recResult.CALLAZA_p_IsError)
        {
            callaza_i_sErrMsg = CALLAZA_p_Bussiness.m_GetSPErrorMsg(callaza_lv_recResult.CALLAZA_p_ErrorCode, callaza_lv_recResult.CALLAZA_p_ErrorMsg, false);
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
            return;
        }
        
        //--POCP
        callaza_a_iPOCP--;
        // The reduced count goes straight into the parent item: a passed count of 3 writes 2.
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_EPOCP", callaza_a_iPOCP.ToString());
        
        // When no line is left, the parent's code falls back to "D" or "N" as chosen above.
        if (callaza_a_iPOCP == 0)
        {
            //--DELETED - Zmena modality bola 22.03.2017 urobena na bum pred stlacenim tlacidla "O.K."
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_CFC", callaza_lv_sCFC2);
        }


        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VymazLenPolozku_01");
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);

        // Closing this form after the message runs the close handler, which clears the form
        // globals.
        CALLAZA_p_SboForm.Close();
    }
    catch (Exception e) { throw e; }
}




/// <summary>
/// Refreshes the parent header after a change to a line. It rebuilds the parent grid, recounts the
/// lines, works out the state code and writes both back to the header through
/// CALLAZA_m_RefreshFDHL_Form.
/// </summary>
private void CALLAZA_m_RefreshFDHL(Boolean callaza_a_bForce)
{
    try
    {
        //--* Test FDHLU
        Form callaza_lv_sboForm = null;
        
        // Does nothing when no parent UID is registered.
        if (CALLAZA_GlobalVars.callaza_glo_FDHLU != "")
        {
            // Only a parent whose OK button is enabled is refreshed. Without force, this form must
            // be in OK mode and the parent in update mode.
            callaza_lv_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDHLU);
            if (callaza_lv_sboForm.Items.Item("1").Enabled)
            {
                //--* Other close
                if (callaza_a_bForce || (CALLAZA_p_SboForm.Mode == BoFormMode.fm_OK_MODE && callaza_lv_sboForm.Mode == BoFormMode.fm_UPDATE_MODE))
                {
                    //processing of the child item
                    CALLAZA_p_Bussiness.m_RefreshGrid(callaza_lv_sboForm, callaza_FDPOL_sIDHLA, "CALLAZA_GHLU", 1, callaza_i_clsFDHLU.p_DataTable, callaza_i_clsFDHLU.p_GridParam, ref _alPlatneICDPH, ref _alNEPlatneICDPH, ref _alNEOvereneICDPH);

                    //--* Count of the items - POCP              
                    int callaza_lv_iPOCP = CALLAZA_p_Bussiness.CALLAZA_m_GetPocetPoloziek(callaza_FDPOL_sIDHLA);

                    //--* FC #153409
                    String callaza_lv_sFC = CALLAZA_p_Bussiness.CALLAZA_m_GetFunkcnyKod(callaza_FDPOL_sIDHLA);
                    // A header with lines but code "N" is written as "O": with 2 lines and "N",
                    // "O" is stored.
                    if (callaza_lv_iPOCP > 0 && callaza_lv_sFC == "N")
                    {
                        //--* Last status "Novy"
                        callaza_lv_sFC = "O";
                    }


                    // The count goes to the header as a string, together with the computed code.
                    CALLAZA_m_RefreshFDHL_Form(callaza_lv_sboForm, callaza_lv_iPOCP.ToString(), callaza_lv_sFC);

                    
                    // Runs the accumulation test on the parent again once the header is written;
                    // its result is not used here.
                    CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(callaza_lv_sboForm);
                }
            }
        }
    }
    catch (Exception e) { throw e; }
}



/// <summary>
/// Writes count, state code, date, time and seconds into the header row through the parent's own
/// form objects, then reloads the parent and sets it to OK mode.
/// </summary>
private void CALLAZA_m_RefreshFDHL_Form(Form callaza_a_sboForm, String callaza_a_sPOCP, String callaza_a_sFC)
{
    try
    {
        // The parent's primary key item is pointed at the header key before the write.
        callaza_i_clsFDHLU.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = callaza_FDPOL_sIDHLA;
        callaza_i_clsFDHLU.CALLAZA_p_AdditiveValues.Clear();
        // Each extra value names its key, the header table, the target column and the value.
        callaza_i_clsFDHLU.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_POCP", callaza_i_sUserTableNameParent, "U_CALLAZA_POCP", callaza_a_sPOCP);
        callaza_i_clsFDHLU.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_FC", callaza_i_sUserTableNameParent, "U_CALLAZA_FC", callaza_a_sFC);
        callaza_i_clsFDHLU.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_DAU", callaza_i_sUserTableNameParent, "U_CALLAZA_DAU", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL("-"));
        callaza_i_clsFDHLU.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_TIU", callaza_i_sUserTableNameParent, "U_CALLAZA_TIU", CALLAZA_p_Bussiness.CALLAZA_m_GetTime(true));
        callaza_i_clsFDHLU.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_SCU", callaza_i_sUserTableNameParent, "U_CALLAZA_SCU", CALLAZA_p_Bussiness.CALLAZA_m_GetSeconds());
        // No form items are passed, only the extra values added above.
        CALLAZA_RecordResult callaza_lv_recRecordResult = callaza_i_clsFDHLU.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameParent, callaza_i_clsFDHLU.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, null, callaza_i_clsFDHLU.CALLAZA_p_AdditiveValues);
        
        // On error the parent goes back to update mode so its changes are not shown as saved.
        if (callaza_lv_recRecordResult.CALLAZA_p_IsError)
        {
            callaza_a_sboForm.Mode = BoFormMode.fm_UPDATE_MODE;
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lv_recRecordResult.CALLAZA_p_ErrorDescription);
            return;
        }

        //--FDHL
        callaza_i_clsFDHLU.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
        // Reloading the parent's data and moving to the first row shows the new count and state on
        // the parent.
        callaza_i_clsFDHLU.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
        
        //--Zmena modality bola 22.03.2017 urobena na bum pred stlacenim tlacidla "O.K."
        callaza_a_sboForm.Mode = BoFormMode.fm_OK_MODE;
    }
    catch (Exception e) { throw e; }
}


/// <summary>
/// Runs the three line checks and the currency check in order; &amp;&amp; stops at the first
/// failure, so the later checks are skipped.
/// </summary>
private Boolean CALLAZA_m_Test()
{
    Boolean callaza_lv_bResult = false;
    try
    {
        // The value of CALLAZA_CTD is passed to all three line checks, together with the header
        // year; the second check also takes the month.
        String callaza_lv_lCTD = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CTD").ToString();
        
        if(CALLAZA_p_Bussiness.CALLAZA_m_TestPOLU1(CALLAZA_p_SboForm, callaza_lv_lCTD, _sRok) &&
           CALLAZA_p_Bussiness.CALLAZA_m_TestPOLU2(CALLAZA_p_SboForm, callaza_i_sPlatnostCiselnika, callaza_lv_lCTD, _sRok, _sMes) &&
           CALLAZA_p_Bussiness.CALLAZA_m_TestPOLU3(CALLAZA_p_SboForm, callaza_i_sPlatnostCiselnika, callaza_lv_lCTD, _sRok) &&
           CALLAZA_p_Bussiness.CALLAZA_m_TestCurrency(this, CALLAZA_p_SboForm, CALLAZA_m_ParseInt(callaza_i_sSumDec)))
        {
            callaza_lv_bResult = true;
        }
    }
    catch (Exception e) { throw e; }
    // Stays false unless every check passes; exceptions are rethrown rather than turned into
    // false.
    return callaza_lv_bResult;
}

/// <summary>
/// Public entry point for a child form after it has changed this line's data.
/// </summary>
public void CALLAZA_m_RefreshFromChildForm()
{
    // Reloads the data supply, copies its values into the items and updates the form before the
    // header refresh is forced.
    CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
    CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshCurrentItemsValues();
    CALLAZA_p_SboForm.Update();
    
    // Forced, so the parent is refreshed whatever the two forms' modes are, provided the parent's
    // OK button is enabled.
    CALLAZA_m_RefreshFDHL(true);
}
#endregion
//----------------------------------------------------------------------------------------------------------------------
}
}
