using System;
using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;

namespace CALLAZA.INTRASTAT
{
#region CLASS: UI_FDHLZ

/// <summary>
/// Bus.Class: UI_FDHLZ
/// </summary>
//------------------------------------------------------------------------------
public class CALLAZA_FDHLZ : CALLAZA_Form
{

#region CONSTANT
    // Form Name
    private string             callaza_i_sFormName = "CALLAZA_FDHLZ";
    /// <summary>
    /// Scratch holder for the localized or stored-procedure error text shown in the next message
    /// box. Many methods overwrite it, and its value matters only until that box is shown.
    /// </summary>
    private string             callaza_i_sErrMsg = string.Empty;
    /// <summary> User Table Name </summary>
    private string             callaza_i_sUserTableName = "CALLAZA_IOHLA";
#endregion

#region MEMBER
    // AddOn class
    private CALLAZA_AddOn          callaza_i_clsAddOn;
    /// <summary>
    /// True from CALLAZA_m_GetOperType until the CALLAZA_FDGET dialog sets it back through
    /// CALLAZA_p_ActivatedGET. While it is true the activate handler neither runs an operation nor
    /// resets _htParamGET.
    /// </summary>
    private bool               callaza_i_bActivatedGET = false;
    /// <summary>
    /// Set by the dialog through the write-only setter when a choice is confirmed. The activate
    /// handler consumes it and clears it before running the operation.
    /// </summary>
    private bool               callaza_i_bSelectedGET = false;
    /// <summary>
    /// Set by the dialog on cancel. It is only cleared on activation and triggers nothing else.
    /// </summary>
    private bool               callaza_i_bCanceledGET = false;
    /// <summary>
    /// After form load this table holds exactly the keys "code" (operation letter I, K, R or C) and
    /// "value" (the variant the dialog chose). The switch in the activate handler calls ToString on
    /// both, so the keys must stay present.
    /// </summary>
    private System.Collections.Hashtable _htParamGET = new System.Collections.Hashtable();
    /// <summary>
    /// Parameter bag for the CALLAZA_FZPOB picker, exposed through CALLAZA_p_FParamsFZPOB.
    /// m_GetFZPOB creates its "DATA" and "SELECT" keys on first use, and until then the table is
    /// empty.
    /// </summary>
    private System.Collections.Hashtable _htFParamsFZPOB = new System.Collections.Hashtable();
    /// <summary>
    /// Raised by the picker through CALLAZA_p_ActiveFZPOB. It is read and cleared on the next
    /// activation, so a selection is applied only once.
    /// </summary>
    private bool               _bActiveFZPOB = false;
    /// <summary>
    /// Selected codes are held as keys. m_GetFZPOB stores this same instance under "DATA", and
    /// CALLAZA_m_SetValueFZPOB derives _sPob from it.
    /// </summary>
    private System.Collections.Hashtable _htPob = new System.Collections.Hashtable();
    /// <summary>
    /// Filter value built from the selected codes and exposed through CALLAZA_p_Pob. Empty means no
    /// selection is active.
    /// </summary>
    private string             _sPob = "";
    /// <summary>
    /// Starts as "0" and is overwritten with the CALLAZA_EOSPR value just before CALLAZA_FDSPR is
    /// opened. It is exposed read-only through CALLAZA_p_IdOSPR.
    /// </summary>
    private string             callaza_i_sIdOSPR = "0";

    /// <summary>
    /// SQVe pre zaznam pri novom hluseni.
    /// </summary>
    private string             callaza_i_sSelectNewHlasenie = "";
    /// <summary>
    /// SQVe pre zaznam pri editacií hlaseni.
    /// </summary>
    private string             callaza_i_sSelectHlasenie = "";
    /// <summary>
    /// SQVe pre zlozku poloziek hlásenia.
    /// </summary>
    private string             callaza_i_sSelectPolozky = "";
    /// <summary>
    /// SQVe pre popon.
    /// </summary>
    private string             callaza_i_sSelectOBPL = "";
#endregion
    

#region CONSTRUCTOR
    /// <summary>
    /// Initialize class instance: UI_FDHLZ
    /// </summary>
    /// <param name="callaza_a_clsAddOn">Instance of AddOn class</param>
    /// <param name="callaza_a_sFormName">Form Identify</param>
    //------------------------------------------------------------------------------
    public CALLAZA_FDHLZ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
    {
        // Must be stored first, because CALLAZA_p_Bussiness reads the business object through
        // CALLAZA_p_AddOn, which returns this field. Without it the query loads below would fail
        // on a null reference.
        callaza_i_clsAddOn = callaza_a_clsAddOn;

        // Queries are read once per form instance from XML by index: 1 for a new report, 2 for an
        // existing header and 5 for the picker list, all taken from this form's own SQL source
        // file. Their placeholders are replaced later, each time a query is run.
        callaza_i_sSelectNewHlasenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
        callaza_i_sSelectHlasenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
        // The item query is index 9 of the shared file, whose path is the SQL directory plus
        // "CALLAZA_Bussiness" plus the source extension, not this form's own file. It carries two
        // placeholders, callaza_parameter1 and callaza_parameter2.
        callaza_i_sSelectPolozky = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_Bussiness" + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 9);        
        callaza_i_sSelectOBPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
        
        return;
    }
#endregion

#region PROPERTIES
    /// <summary>
    /// Reference to AddOn class.
    /// </summary>
    //------------------------------------------------------------------------------
    public CALLAZA_AddOn CALLAZA_p_AddOn
    {
        // Returns the add-on instance stored by the constructor. CALLAZA_p_Bussiness depends on
        // it.
        get {return callaza_i_clsAddOn;}
    }

    //------------------------------------------------------------------------------   
    public CALLAZA_Bussiness CALLAZA_p_Bussiness
    {
        // Resolved through the add-on on every access, so the business object is never cached in
        // this form.
        get {return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;}
    }
    //------------------------------------------------------------------------------
    public string CALLAZA_p_IdOSPR
    {
        // Read-only view of callaza_i_sIdOSPR. It holds the value captured when the CALLAZA_NOSPR
        // button was last pressed.
        get {return this.callaza_i_sIdOSPR;}
    }
    //------------------------------------------------------------------------------
    public System.Collections.Hashtable CALLAZA_p_ParamGET
    {
        // Replacing the whole table is allowed, but the activate handler expects the new table to
        // carry both "code" and "value".
        set { _htParamGET = value; }
        get { return _htParamGET;}
    }
    //------------------------------------------------------------------------------
    public bool CALLAZA_p_ActivatedGET
    {
        // The dialog sets this back to false when it finishes, which lets the activate handler
        // consume the result.
        set {callaza_i_bActivatedGET = value;}
        get {return callaza_i_bActivatedGET;}
    }
    //------------------------------------------------------------------------------
    public bool CALLAZA_p_SelectedGET
    {
        // Write-only. Only the activate handler reads the backing field, and it clears it after
        // dispatching.
        set {callaza_i_bSelectedGET = value;}
    }
    //------------------------------------------------------------------------------
    public bool CALLAZA_p_CanceledGET
    {
        // Write-only. A cancel only gets cleared on the next activation and runs nothing.
        set {callaza_i_bCanceledGET = value;}
    }
    //------------------------------------------------------------------------------
    public System.Collections.Hashtable CALLAZA_p_FParamsFZPOB
    {
        // Getter only. The table itself is mutable, so the picker can read "SELECT" and "DATA"
        // from it.
        get {return _htFParamsFZPOB;}
    }
    //------------------------------------------------------------------------------
    public bool CALLAZA_p_ActiveFZPOB
    {
        // Write-only flag. Setting it to true makes the next activation apply the picker's
        // selection.
        set {_bActiveFZPOB = value;}
    }
    //------------------------------------------------------------------------------
    public string CALLAZA_p_Pob
    {
        // Empty until a selection is applied on activation or restored from CALLAZA_EPob when an
        // existing report is loaded.
        get { return _sPob; }
    }
#endregion

#region EVENT_HANDLER
    //------------------------------------------------------------------------------
    protected override void CALLAZA_m_FormLoadEvent()
    {
        try
        {
            // Publishes this form's UID for other forms. The close handler blanks it again.
            CALLAZA_GlobalVars.callaza_glo_FDHLZ = this.CALLAZA_p_SboForm.UniqueID;

            // Each combo's valid values are loaded from the database, keyed by this form's name
            // and the item UID.
            base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CTOK"].CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CTOK", false);
            base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CMES", false);
            base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CZJED"].CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CZJED", false);
            base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CFC"].CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CFC", false);
            base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CSTAV"].CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CSTAV", false);
            // Starts as "N". The close handler runs the full correctness test only while the value
            // is still "N".
            base.CALLAZA_p_Items["CALLAZA_EBULK"].CALLAZA_p_ValueConverted = "N";
            // When the add-on's CALLAZA_p_Functionality88 flag is on, the matrix column Col10
            // becomes sortable by clicking its title.
            if (CALLAZA_p_AddOn.CALLAZA_p_Functionality88)
            {
                base.CALLAZA_p_Matrixes["CALLAZA_MHLZ"].CALLAZA_p_SboMatrix.Columns.Item("Col10").TitleObject.Sortable = true;
            }
            // Both controls are shown or hidden together. CALLAZA_m_LoadFormExist restores a saved
            // selection only when CALLAZA_HPob is visible.
            if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
            {
                base.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = true;
                base.CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = true;
            }
            else
            {
                base.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = false;
                base.CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = false;
            }
            // Recreates both keys with empty strings. Switching on code "" matches no case, so no
            // operation can run before a button press.
            this._htParamGET.Clear();
            this._htParamGET.Add("code", "");
            this._htParamGET.Add("value", "");
            // The list form sets this global before opening this form. True means an existing
            // report is opened, identified by callaza_glo_sCisloHlasenia. False means a blank new
            // one.
            if(CALLAZA_GlobalVars.callaza_FZHLA_sZdroj == true)
            {
                this.CALLAZA_m_LoadFormExist();
            }
            else
            {
                this.CALLAZA_m_LoadFormNew();
            }
        }
        catch
        {
            // Void.
        }

        // The base handler runs even when the code above threw, because every exception is
        // swallowed.
        base.CALLAZA_m_FormLoadEvent();
    }

    /// <summary>
    /// Runs each time the window regains focus. Activation is when both the picker and the
    /// CALLAZA_FDGET dialog hand their results back to this form.
    /// </summary>
    protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
    {
        try
        {
            // Re-published on every activation, so with several of these windows open the global
            // names the one activated last.
            CALLAZA_GlobalVars.callaza_glo_FDHLZ = this.CALLAZA_p_SboForm.UniqueID;

            // ToolBar icons switch
            base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

            // The branch picker (CALLAZA_FZPOB) sets this flag before it closes, so this block
            // runs only on the first activation after a selection and then clears the flag. Until
            // then the checkbox, the text field and _sPob are reset, so cancelling the picker or
            // choosing nothing leaves branch filtering off.
            if (this._bActiveFZPOB == true)
            {
                // The flag is cleared before the rest of the block runs, so an exception below
                // still cannot apply the same selection twice.
                this._bActiveFZPOB = false;
                base.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "N";
                base.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";
                this._sPob = "";

                // m_GetFZPOB stored _htPob under "DATA", so this normally reads the same table the
                // picker filled.
                System.Collections.Hashtable _htDATA = (System.Collections.Hashtable)this._htFParamsFZPOB["DATA"];
                // An empty selection leaves the checkbox at "N" and the text empty, which is the
                // same result as a cancel.
                if(_htDATA.Count > 0)
                {
                    // Keys are sorted so the stored text does not depend on hashtable order. For
                    // example, keys "B2" and "A1" become "A1|B2".
                    System.Collections.ArrayList aKeys = new System.Collections.ArrayList(_htDATA.Keys);
                    aKeys.Sort();
                    int j = 0;
                    string sPob = "";

                    // Each code is followed by a separator. Two keys give "A1|B2|" before the
                    // trim.
                    foreach(string sKey in aKeys)
                    {
                        j++;
                        sPob += sKey + "|";
                    }

                    if(sPob != "")
                    {
                        // Drops the one trailing "|", so "A1|B2|" becomes "A1|B2". The insert path
                        // saves this text to U_CALLAZA_POB.
                        sPob = sPob.Substring(0, sPob.Length - 1);
                    }

                    base.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = sPob;
                    base.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "Y";
                    // _sPob is rebuilt from the hashtable, not from the joined text. The text
                    // overload is used when an existing report is reopened.
                    this._sPob = CALLAZA_p_Bussiness.m_SetValueFZPOB(this._htPob);
                }
            }

            // This is the second half of the round trip started in CALLAZA_m_GetOperType. That
            // method sets ActivatedGET to true and opens CALLAZA_FDGET. The dialog writes "value"
            // into ParamGET and sets SelectedGET or CanceledGET through the public setters. The
            // operation runs only once ActivatedGET is false again, so activations while the
            // dialog is still open do nothing.
            if (this.callaza_i_bSelectedGET == true && this.callaza_i_bActivatedGET == false)
            {
                this.callaza_i_bSelectedGET = false;
                
                // The codes come from CALLAZA_m_GetOperType. "I" runs import, "K" cumulation, "R"
                // de-cumulation and "C" testing, and any other code does nothing.
                switch(this._htParamGET["code"].ToString())
                {
                    case "I":
                        this.CALLAZA_m_ExecImport(this._htParamGET["value"].ToString());
                        break;
                    case "K":
                        this.CALLAZA_m_ExecKumul(this._htParamGET["value"].ToString());
                        break;
                    case "R":
                        this.CALLAZA_m_ExecRozKumul(this._htParamGET["value"].ToString());
                        break;
                    case "C":
                        // A test started by the user passes true so that messages are shown. The
                        // automatic tests from the save paths pass false.
                        this.CALLAZA_m_ExecTest(this._htParamGET["value"].ToString(), true);
                        break;
                }
            }
            else if (this.callaza_i_bCanceledGET == true && this.callaza_i_bActivatedGET == false)
            {
               // A cancelled dialog only resets this flag. The entries are blanked just below.
               this.callaza_i_bCanceledGET = false;
            }

            // Both entries are reset after every activation once the dialog is closed, whether or
            // not anything ran, so a later activation cannot repeat an operation. The keys stay
            // present because the switch above calls ToString on them.
            if (this.callaza_i_bActivatedGET == false)
            {
                // Blanking both entries stops a later activation from running the operation again.
                this._htParamGET["code"] = "";
                this._htParamGET["value"] = "";
            }
        }
        catch
        {
            // Void.
        }

        // The base activate handling runs after this form's own work, even when an exception was
        // swallowed.
        base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);

        return;
    }

    protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
    {
        try
        {
            // Skips the lookup while the item collection has not been built yet, for example
            // during early form events.
            if(base.CALLAZA_p_Items.Count > 0)
            {
                // Item UIDs containing "CALLAZA_M" (the matrix) never become the focused item.
                if (pVal.ItemUID.IndexOf("CALLAZA_M") == -1)
                {
                    // The item under focus is remembered in the base class. A UID that is not in
                    // the collection throws, and the empty catch ignores it.
                    CALLAZA_p_FocusedItem = CALLAZA_p_Items[pVal.ItemUID];
                }
            }
        }
        catch
        {
            // Void.
        }
        // The base handler always runs after the focus tracking, whatever happened above.
        base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        return;
    }

    //------------------------------------------------------------------------------
    protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
    {
        try
        {
            // Only events that actually changed a value are handled. Unchanged selections fall
            // straight through to the base handler.
            if (pVal.ItemChanged == true)
            {
                // Matrix columns are skipped. Only form-level items get the changed flag.
                if(pVal.ItemUID.IndexOf("CALLAZA_M") == -1)
                {
                    // Marks the item as edited in its wrapper in the base item collection.
                    base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }
                switch(pVal.ItemUID)
                {
                    case "CALLAZA_CMES":
                    case "CALLAZA_CROK":
                        // Changing month or year re-runs CALLAZA_m_SetCisloHlasenia on the whole
                        // form, so it is derived again from the new period.
                        CALLAZA_p_Bussiness.CALLAZA_m_SetCisloHlasenia(base.CALLAZA_p_SboForm);
                        break;
                }
            }
        }
        catch
        {
            // Void.
        }

        base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        return;
    }

    //------------------------------------------------------------------------------
    protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
    {
        try
        {
            if (pVal.ItemChanged == true)
            {
                // As in the combo handler, matrix items are excluded from the changed flag.
                if(pVal.ItemUID.IndexOf("CALLAZA_M") == -1)
                {
                    base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }
                switch(pVal.ItemUID)
                {
                    case "CALLAZA_EOSJ":
                        // Leaving CALLAZA_EOSJ with a changed value triggers the same
                        // recalculation that month and year changes trigger.
                        CALLAZA_p_Bussiness.CALLAZA_m_SetCisloHlasenia(base.CALLAZA_p_SboForm);
                        break;
                }
            }
        }
        catch
        {
            // Void.
        }

        base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        return;
    }

    //------------------------------------------------------------------------------
    protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
    {
        try
        {
            // Row 0 is the matrix title row, so only data rows are recorded. The Col1 value of the
            // clicked row is stored for other forms to read.
            if(pVal.ItemUID == "CALLAZA_MHLZ" && pVal.Row > 0)
            {
                //Idetnifikace dat rádku matice.
                CALLAZA_GlobalVars.callaza_FDHLZ_sEHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(base.CALLAZA_p_SboForm, pVal.ItemUID, "Col1", pVal.Row);
            }    
        }
        catch
        {
            // Void.
        }

        // The base click handling runs whether or not a data row was hit.
        base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        return;
    }

    protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
    {
        try
        {
            // A blocked report does not open row details. The Col1 value is recorded only when the
            // detail form is about to be opened.
            if (pVal.ItemUID == "CALLAZA_MHLZ" && pVal.Row > 0
                && !CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(base.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
            {
                //Idetnifikace dat rádku matice.
                CALLAZA_GlobalVars.callaza_FDHLZ_sEHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(base.CALLAZA_p_SboForm, pVal.ItemUID, "Col1", pVal.Row);
                //Zobrazenie detailu riadku FDHLZ.
                this.CALLAZA_m_DetailRiadkaFDHLZ(ref pVal);
            }
        }
        catch
        {
            // Void.
        }

        base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        return;
    }

    //------------------------------------------------------------------------------
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
    {
        try
        {
            // Every press on this form records its UID as the source form before the button is
            // dispatched. The close handler blanks this global again.
            CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;
            // "1" and "2" are the standard OK/Add and Cancel button UIDs in SAP Business One
            // forms. The other numeric UIDs are this form's own buttons.
            switch(pVal.ItemUID)
            {
                case "1":
                    // A blocked report ignores save. The base handler still runs afterwards.
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(base.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                    {
                        // OK mode is handled by the branch below.
                        if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_ADD_MODE || pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
                        {
                            // In add mode, FC "N" takes the insert path with the empty-report
                            // test, and the form switches to update mode only if that test
                            // returns false. Every other FC, and a saved report in update mode,
                            // updates the existing header, but only after the earlier-reports
                            // test passes.
                            if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_ADD_MODE && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CFC").ToString() == "N")
                            {
                                //Napni testovanie minulo hlasenie len pri ukladan je novy zaznam.
                                if (!CALLAZA_p_Bussiness.CALLAZA_m_TestNulovehoHlasenia(base.CALLAZA_p_SboForm))
                                {
                                    // A new header is stored unlocked (false).
                                    // CALLAZA_m_InsertHlasenie ends in OK mode on success, and the
                                    // next line then switches the form to update mode.
                                    this.CALLAZA_m_InsertHlasenie(false);
                                    base.CALLAZA_m_ModeUpdate();
                                }
                            }
                            else
                            {
                                //Na updatu nevyuzivat test minuleho hlasenia
                                if (CALLAZA_p_Bussiness.CALLAZA_m_TestPredoslychHlaseni(base.CALLAZA_p_SboForm))
                                {
                                    // Runs only after CALLAZA_m_TestPredoslychHlaseni passes. A
                                    // failed test leaves the header unsaved and shows nothing from
                                    // this method.
                                    this.CALLAZA_m_UpdateHlasenie();
                                }
                            }
                        }
                        else if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_OK_MODE && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CFC").ToString() == "O" && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CSTAV").ToString() == "R")
                        {
                            // A saved report with FC "O" in state "R" is tested again silently on
                            // OK. The "0" variant picks the single or bulk test by item count.
                            this.CALLAZA_m_ExecTest("0", false);
                        }
                    }
                    break;
                case "5":
                {
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(base.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                    {
                        // The report identifier and its state are stored in globals before the
                        // item form is opened.
                        CALLAZA_GlobalVars.callaza_FDHLO_sCISHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_ECISH").ToString();
                        CALLAZA_GlobalVars.callaza_FDHLZ_sStavHlasenia = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CSTAV").ToString();
                        // CALLAZA_EOHLA@ holds the header key. An empty value means the header has
                        // not been saved yet.
                        string sEOHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                        // If the header is missing or has zero items, the earlier-reports test
                        // must pass first. For example, a saved header with 0 items is tested and
                        // then opened, while one with 15 items opens at once.
                        if (sEOHLA == "" || CALLAZA_p_Bussiness.CALLAZA_m_GetPocetPoloziek(sEOHLA) == 0)
                        {
                            if (CALLAZA_p_Bussiness.CALLAZA_m_TestPredoslychHlaseni(base.CALLAZA_p_SboForm))
                            {
                                if (sEOHLA == "")
                                {
                                    // The header is created (unlocked) only when there is no key.
                                    // A saved header with zero items is not inserted again.
                                    this.CALLAZA_m_InsertHlasenie(false);
                                }
                                // The item form opens only after the test passes. A failed test
                                // opens nothing.
                                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLZ", this, true);
                            }
                        }
                        else
                        {
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLZ", this, true);
                        }
                    }
                    break;
                }
                case "6":
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(base.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                    {
                        // "6" requests cumulation. It only opens the variant dialog, and the work
                        // runs on a later activation.
                        this.CALLAZA_m_GetOperType("K");
                    }
                    break;
                case "13":
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(base.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                    {
                        // "13" requests de-cumulation through the same dialog round trip.
                        this.CALLAZA_m_GetOperType("R");
                    }
                    break;
                case "7":
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(base.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                    {
                        // Delete does its own checks of pane, state and confirmation inside
                        // CALLAZA_m_DeleteHlasenie.
                        this.CALLAZA_m_DeleteHlasenie();
                    }
                    break;
                case "10":
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(base.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                    {
                        // Printing receives the form and the business object. It is skipped for a
                        // blocked report.
                        CALLAZA_p_Bussiness.CALLAZA_m_TlacHlasenia(base.CALLAZA_p_SboForm, this.CALLAZA_p_Bussiness);
                    }
                    break;
                case "11":
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(base.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                    {
                        // "11" requests an import. The chosen variant runs on a later activation.
                        this.CALLAZA_m_GetOperType("I");
                    }
                    break;
                case "CALLAZA_BSJ":
                    // Both buttons open the same CALLAZA_FZSJ form. This flag, "N" here and "Y"
                    // below, is what distinguishes the two lookups.
                    CALLAZA_GlobalVars.callaza_FDSJ_sZastupca = "N";
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZSJ", this, true);
                    break;
                case "CALLAZA_BZAS":
                    {
                        CALLAZA_GlobalVars.callaza_FDSJ_sZastupca = "Y";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZSJ", this, true);
                        break;
                    }
                case "CALLAZA_BKO":
                    {
                        // Opens the CALLAZA_FZKO lookup with this form as its parent. No global is
                        // set first.
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZKO", this, true);
                        break;
                    }
                case "CALLAZA_NOSJ":
                    {
                        // The current code is stored in a global so that the detail form opens on
                        // it. The CALLAZA_NOZ case below reuses the same global and form with
                        // CALLAZA_EOZ.
                        CALLAZA_GlobalVars.callaza_FDSJ_sOSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOSJ").ToString();
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSJ", this, true);
                        break;
                    }
                case "CALLAZA_NOZ":
                    {
                        CALLAZA_GlobalVars.callaza_FDSJ_sOSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOZ").ToString();
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSJ", this, true);
                        break;
                    }
                case "CALLAZA_NOKO":
                    {
                        // The CALLAZA_EOKO value is passed to the CALLAZA_FDKO detail form through
                        // its own global.
                        CALLAZA_GlobalVars.CALLAZA_FDKO_sOKO = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOKO").ToString();
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKO", this, true);
                        break;
                    }
                case "CALLAZA_NOSPR":
                    {
                        // Stored in the instance field rather than a global. CALLAZA_FDSPR can
                        // read it through CALLAZA_p_IdOSPR.
                        this.callaza_i_sIdOSPR = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOSPR").ToString();
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSPR", this, true);
                        break;
                    }
                case "CALLAZA_BTST":
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(base.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
                    {
                        // "C" requests a test. From here messages are shown, because the activate
                        // handler passes true.
                        this.CALLAZA_m_GetOperType("C");
                    }
                    break;
                case "CALLAZA_BBLK":
                    // Clears the lock flag on the stored report (false means unlock) and then
                    // hides the button. The button is shown only by CALLAZA_m_LoadFormExist, for a
                    // report that was locked when opened.
                    CALLAZA_p_Bussiness.CALLAZA_m_BlokujHlasenie(base.CALLAZA_p_SboForm, CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString(), false);
                    // The button is disabled and hidden right after the unlock so it cannot be
                    // pressed twice for the same report.
                    base.CALLAZA_p_Items["CALLAZA_BBLK"].CALLAZA_p_SboItem.Enabled    = false;
                    base.CALLAZA_p_Items["CALLAZA_BBLK"].CALLAZA_p_SboItem.Visible    = false;
                    break;
                case "CALLAZA_BPob":
                    // Opens the picker without changing the checkbox. Any result is applied on the
                    // next activation.
                    this.m_GetFZPOB();
                    break;
                case "CALLAZA_HPob":
                    // Unticking clears the branch filter and its stored codes at once. Ticking
                    // opens the picker, and the result is applied on the next activation.
                    if(base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked == true)
                    {
                        // Ticking only opens the picker. The activate handler resets the checkbox
                        // to "N" unless codes come back.
                        this.m_GetFZPOB();
                    }
                    else
                    {
                        this._sPob = "";
                        this._htPob.Clear();
                        base.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";
                        // Marks the field changed so the next update can include the cleared
                        // value.
                        base.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueChanged = true;
                    }
                    break;
            }
        }
        catch (System.Exception ex)
        {
            // A failed save, delete or other button job is shown to the user.
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
        }

        // The base press handling runs even after a failure message, since the catch does not
        // rethrow.
        base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        return;
    }

    //------------------------------------------------------------------------------
    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
    {
        try
        {
            //Testovanie vsetkych poloziek hlasenia 
            if (base.CALLAZA_p_Items["CALLAZA_EBULK"].CALLAZA_p_ValueConverted == "N")
            {
                // Checks the items of the report as the window closes. Any exception here is
                // swallowed, so closing continues.
                CALLAZA_p_Bussiness.CALLAZA_m_TestSpravnostiNH(base.CALLAZA_p_SboForm);
            }

            // These globals are blanked on close so other forms no longer see this window as the
            // active source or take its type.
            CALLAZA_GlobalVars.callaza_glo_FDHLZ = "";
            CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = "";
            CALLAZA_GlobalVars.callaza_glo_sGlobalTok = "";
        }
        catch
        {
            // Void.
        }

        // The base close handling runs after the globals are cleared.
        base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        return;
    }
#endregion

#region PRIVATE_PROCEDURE
    /// <summary>
    /// Edit formu hlásenia.
    /// </summary>
    //------------------------------------------------------------------------------
    private void CALLAZA_m_LoadFormExist()
    {
        try
        {
            // Opening always starts on pane 1, whatever pane was shown before.
            base.CALLAZA_p_SboForm.PaneLevel = 1;

            // Pre hlavicku aj pre maticu.
            string sSelect = this.callaza_i_sSelectPolozky.Replace("callaza_parameter1", CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia);
            // "callaza_parameter1" and "callaza_parameter2" are replaced as whole tokens here. The
            // header query at 599 uses the bare "callaza_parameter".
            sSelect = sSelect.Replace("callaza_parameter2", this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
            // The matrix is cleared before it is filled, so rows from an earlier load do not
            // remain.
            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(base.CALLAZA_p_SboForm, "CALLAZA_MHLZ");
            // Rows come from the item query with the report identifier and the local currency
            // substituted.
            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(base.CALLAZA_p_SboForm, "CALLAZA_MHLZ", sSelect);
            // The selection mode is set after the rows are loaded, and then the columns are
            // resized to the data.
            CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(base.CALLAZA_p_SboForm, "CALLAZA_MHLZ");
            base.CALLAZA_p_Matrixes["CALLAZA_MHLZ"].CALLAZA_p_SboMatrix.AutoResizeColumns();

            // The header query takes the same identifier as the item query, under the single
            // placeholder "callaza_parameter".
            sSelect = this.callaza_i_sSelectHlasenie.Replace("callaza_parameter", CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia);

            // Loads the header record and moves to it. AlwaysRefreshRecord is switched on before
            // the move, and the item values read below come from this record.
            base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(sSelect);
            base.CALLAZA_p_FormDataSupply.CALLAZA_p_AlwaysRefreshRecord = true;
            base.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

            // These globals are read by other forms of the add-on and by CALLAZA_m_DisableItems
            // below, so they must be set before that call.
            CALLAZA_GlobalVars.callaza_FDHLZ_sStavHlasenia = base.CALLAZA_p_Items["CALLAZA_CSTAV"].CALLAZA_p_ValueConverted;
            // The state is copied into both globals from the freshly loaded combo values.
            CALLAZA_GlobalVars.callaza_glo_sStavHlasenia = CALLAZA_GlobalVars.callaza_FDHLZ_sStavHlasenia;
            CALLAZA_GlobalVars.callaza_glo_sFC = base.CALLAZA_p_Items["CALLAZA_CFC"].CALLAZA_p_ValueConverted;
            CALLAZA_GlobalVars.callaza_glo_sGlobalTok = base.CALLAZA_p_Items["CALLAZA_CTOK"].CALLAZA_p_ValueConverted;
            // Enables and disables items for the state and FC loaded above. It depends on the
            // globals just set.
            this.CALLAZA_m_DisableItems(CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia, CALLAZA_GlobalVars.callaza_glo_sStavHlasenia, CALLAZA_GlobalVars.callaza_glo_sFC);
            // Testing is offered for an existing report only when FC is "O" or "M" and the state
            // is "R". A new report always gets the button, in CALLAZA_m_LoadFormNew.
            base.CALLAZA_p_Items["CALLAZA_BTST"].CALLAZA_p_SboItem.Enabled = (CALLAZA_GlobalVars.callaza_glo_sFC=="O" || CALLAZA_GlobalVars.callaza_glo_sFC=="M") && CALLAZA_GlobalVars.callaza_FDHLZ_sStavHlasenia=="R";
            // OK mode is set once everything is loaded, so the filled values show as a saved
            // record.
            base.CALLAZA_m_ModeOk();
            // A blocked report shows the unlock button. It is the only place where CALLAZA_BBLK
            // becomes visible.
            if (CALLAZA_p_Bussiness.CALLAZA_m_BlokovaneHlasenie(base.CALLAZA_p_Items["CALLAZA_EBLK"].CALLAZA_p_ValueConverted))
            {
                base.CALLAZA_p_Items["CALLAZA_BBLK"].CALLAZA_p_SboItem.Visible = true;
                base.CALLAZA_p_Items["CALLAZA_BBLK"].CALLAZA_p_SboItem.Enabled = true;
            }

            // A stored selection is restored only when branches are enabled, which is what made
            // CALLAZA_HPob visible at load, and only when the saved text is not empty.
            if(base.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible == true && base.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted != "")
            {
                base.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "Y";
                // This overload parses the saved text, for example "A1|B2", and refills _htPob by
                // reference, so a later picker call starts with these codes.
                this._sPob = CALLAZA_p_Bussiness.m_SetValueFZPOB(base.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted, ref this._htPob);
                base.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_SboItem.Visible = true;
            }
        }
        catch (System.Exception ex)
        {
            // Rethrown to CALLAZA_m_FormLoadEvent, whose empty catch hides it.
            throw ex;
        }

        return;
    }

    /// <summary>
    /// Nový formu hlásenia.
    /// </summary>
    //------------------------------------------------------------------------------
    private void CALLAZA_m_LoadFormNew()
    {
        try
        {
            // A new report also opens on pane 1.
            base.CALLAZA_p_SboForm.PaneLevel = 1;

            // The new-report query is keyed by the current user from the global.
            string sSelect = this.callaza_i_sSelectNewHlasenie.Replace("callaza_parameter", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);
            base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(sSelect);
            base.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

            // In the first month of the year, CALLAZA_m_VratAktaulnyMesiacMinus1 returns "12", so
            // the year is reduced by one to point at the previous year. For every other month the
            // year stays the current one.
            int rocnik = CALLAZA_p_Bussiness.CALLAZA_m_VratAktualnyRok();
            string sMesiac = CALLAZA_p_Bussiness.CALLAZA_m_VratAktaulnyMesiacMinus1();
            
            if (sMesiac == "12")
            {
                rocnik--;
            }
            
            // Defaults come from globals: the type from callaza_glo_sGlobalTok and the kind from
            // callaza_glo_TypHlasenia. Month and year come from the calculation above.
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CTOK", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CMES", sMesiac);
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CROK", rocnik.ToString());
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CZJED", CALLAZA_GlobalVars.callaza_glo_TypHlasenia);
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EUSER", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);
            // Cumulation, print and de-cumulation stay disabled until there is a saved header to
            // work on.
            CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(base.CALLAZA_p_SboForm, "6");
            CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(base.CALLAZA_p_SboForm, "10");
            CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(base.CALLAZA_p_SboForm, "13");
            // Unlike an existing report, a new report always gets the test button.
            base.CALLAZA_p_Items["CALLAZA_BTST"].CALLAZA_p_SboItem.Enabled = true;

            // Add mode makes button "1" take the insert path in the press handler.
            base.CALLAZA_m_ModeAdd();
        }
        catch (System.Exception ex)
        {
            throw ex;
        }

        return;
    }

    /// <summary>
    /// Zobrazenie detailu riadku FDHLZ.
    /// </summary>
    //------------------------------------------------------------------------------
    private void CALLAZA_m_DetailRiadkaFDHLZ(ref ItemEvent pVal)
    {
        try
        {
            // GetLineData copies the clicked row's values into the matrix's bound data sources, so
            // S_CALLAZA_HLA1 reflects that row.
            SAPbouiCOM.Matrix oMatrixFDHLZ = (SAPbouiCOM.Matrix)base.CALLAZA_p_SboForm.Items.Item(pVal.ItemUID).Specific;
            oMatrixFDHLZ.GetLineData(pVal.Row);

            //Hodnota pre detail riadka
            CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka = base.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_HLA1").ValueEx;
            /* Detail riadka pre Dokumenty  
               FDHLZ -> CALLAZA_FDPOLZ
             */

            string sGloFDPOLZ_old = CALLAZA_GlobalVars.callaza_glo_FDPOLZ;
            // The global is blanked before the item form is created and restored right after. This
            // makes CALLAZA_m_CreateForm treat the detail window as new instead of reusing the one
            // tracked in the global.
            if (CALLAZA_GlobalVars.callaza_glo_FDPOLZ != "")
            {
                CALLAZA_GlobalVars.callaza_glo_FDPOLZ = "";
            }

            // The form is created with the global blanked. The old UID is restored right after,
            // even though a new window was opened.
            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLZ", this, true);
            CALLAZA_GlobalVars.callaza_glo_FDPOLZ = sGloFDPOLZ_old;
        }
        catch (System.Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Po stlaceny FC povypinaj, alebo zapinaj itemy na obrazovke.
    /// </summary>
    //------------------------------------------------------------------------------
    private void CALLAZA_m_DisableItems(string callaza_a_sEOHLA, string callaza_a_sStavHlasenia,string callaza_a_sFC)
    {
        try
        {
            // Collects the UIDs that are enabled again after every item has been disabled.
            System.Collections.ArrayList aDisableItems = new System.Collections.ArrayList();
            // Every item whose UID contains "CALLAZA_N" (the detail buttons) stays enabled
            // whatever the state of the report.
            foreach (CALLAZA_Item oItem in base.CALLAZA_p_Items)
            {
                // Matches every item whose UID contains "CALLAZA_N", such as CALLAZA_NOSJ or
                // CALLAZA_NOKO.
                if (oItem.CALLAZA_p_ItemUID.IndexOf("CALLAZA_N") > -1)
                {
                    aDisableItems.Add(oItem.CALLAZA_p_ItemUID);
                }
            }
            
            // Cancel ("2") and print ("10") stay usable in every state.
            aDisableItems.Add("2");
            aDisableItems.Add("10");

            //Testovanie na stav odovzdanie.
            if (callaza_a_sStavHlasenia != "O")
            {
                if (callaza_a_sFC == "M" || callaza_a_sFC == "D")
                {
                    aDisableItems.Add("1");
                    aDisableItems.Add("7");
                }
                else if (callaza_a_sFC == "O" || callaza_a_sFC == "N")
                {
                    aDisableItems.Add("1");
                    aDisableItems.Add("7");
                }
            }

            //Zakazanie titkov pre hlasenie, je ready na odovzdanie
            base.CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(CALLAZA_p_Items), false);

            //Povolit poloziek pre hlasenie, su FC + stav hlasenie
            base.CALLAZA_m_SwitchItemsEnable(aDisableItems, true);

            //Test na to ze hlasenie je kumulovane.
            CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(base.CALLAZA_p_SboForm);
        }
        catch (System.Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Kumulacia poloziek Hlasenia.
    /// </summary>
    //------------------------------------------------------------------------------
    private void CALLAZA_m_KumulaciaPoloziek()
    {
        try
        {
            // The cumulation works on the saved header key shown in CALLAZA_EOHLA@.
            string callaza_sEOHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

            //nastavenie procedury
            CALLAZA.Base.StoredProcs.CALLAZA_StoredProc callaza_clStoredProc = new CALLAZA.Base.StoredProcs.CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

            //naplnenie hodnot do collectionu
            System.Collections.ArrayList callaza_clPrams = new System.Collections.ArrayList();
            // Parameter order is header key, then local currency. The de-cumulation call below
            // passes only the key.
            callaza_clPrams.Add(callaza_sEOHLA);
            callaza_clPrams.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);    

            //naplnenie parametrov do SP
            CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_clResSp= callaza_clStoredProc.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KumulaciaPoloziekHlasenia", callaza_clPrams);

            //vypis chyby do hlasky
            if (callaza_clResSp.CALLAZA_p_IsError == true)
            {
                // The stored-procedure error is turned into display text and shown. The form is
                // not refreshed in that case.
                callaza_i_sErrMsg = CALLAZA_p_Bussiness.m_GetSPErrorMsg(callaza_clResSp.CALLAZA_p_ErrorCode, callaza_clResSp.CALLAZA_p_ErrorMsg, false);
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            else
            {
                //zamrazenie riadnkov
                base.CALLAZA_p_SboForm.Freeze(true);

                //refresh riadkov pre maticu aj pocet poloziek pre hlavfu aby sa neodrovalo hlavicka
                CALLAZA_p_Bussiness.CALLAZA_m_RefreshMatrix(base.CALLAZA_p_SboForm, callaza_sEOHLA, "CALLAZA_MHLZ");
                // The header's item count is refreshed together with the matrix, so the two agree.
                CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(base.CALLAZA_p_SboForm, callaza_sEOHLA);

                //updatol formular
                base.CALLAZA_p_SboForm.Freeze(false);
                // Update redraws the form after the freeze ends. OK mode is then set, so the
                // refresh does not leave the form looking edited.
                base.CALLAZA_p_SboForm.Update();

                //nastavil mode na OK
                base.CALLAZA_m_ModeOk();
            }
        }
        catch (System.Exception ex)
        {
            // Unfreezes and redraws before rethrowing, so a failure does not leave the window
            // frozen.
            base.CALLAZA_p_SboForm.Freeze(false);
            base.CALLAZA_p_SboForm.Update();
            throw ex;
        }
    }

    /// <summary>
    /// Rozkumulacia poloziek Hlasenia.
    /// </summary>
    //------------------------------------------------------------------------------
    private void CALLAZA_m_RozKumulaciaPoloziek()
    {
        try
        {
            // De-cumulation reads the same header key as cumulation.
            string callaza_sEOHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

            //nastavenie procedury
            CALLAZA.Base.StoredProcs.CALLAZA_StoredProc callaza_clStoredProc = new CALLAZA.Base.StoredProcs.CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

            //naplnenie hodnot do collectionu
            System.Collections.ArrayList callaza_clPrams = new System.Collections.ArrayList();
            // Only the header key is passed to this procedure.
            callaza_clPrams.Add(callaza_sEOHLA);
            
            //naplnenie parametrov do SP
            CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_clResSp = callaza_clStoredProc.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_OdKumulaciaPoloziekHlasenia", callaza_clPrams);

            //vypis chyby do hlasky
            if (callaza_clResSp.CALLAZA_p_IsError == true)
            {
                // On error the message is shown and the matrix is left as it was.
                callaza_i_sErrMsg = CALLAZA_p_Bussiness.m_GetSPErrorMsg(callaza_clResSp.CALLAZA_p_ErrorCode, callaza_clResSp.CALLAZA_p_ErrorMsg, false);
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            else
            {
                //zamrazenie riadnkov
                base.CALLAZA_p_SboForm.Freeze(true);

                //refresh riadkov pre maticu aj pocet poloziek pre hlavfu aby sa neodrovalo hlavicka
                CALLAZA_p_Bussiness.CALLAZA_m_RefreshMatrix(base.CALLAZA_p_SboForm, callaza_sEOHLA, "CALLAZA_MHLZ");
                // The matrix and item count are refreshed after de-cumulation as well, inside the
                // same freeze.
                CALLAZA_p_Bussiness.CALLAZA_m_RefreshPocetPoloziek(base.CALLAZA_p_SboForm, callaza_sEOHLA);

                //updatol formular
                base.CALLAZA_p_SboForm.Freeze(false);
                base.CALLAZA_p_SboForm.Update();

                //nastavil mode na OK
                base.CALLAZA_m_ModeOk();
            }
        }
        catch (System.Exception ex)
        {
            // As in cumulation, the form is unfrozen before the exception propagates.
            base.CALLAZA_p_SboForm.Freeze(false);
            base.CALLAZA_p_SboForm.Update();
            throw ex;
        }
    }

    /// <summary>
    /// Detail formular pre pomer medzi komodity a dopravou.
    /// </summary>
    //------------------------------------------------------------------------------
    private void CALLAZA_m_Import()
    {
        try
        {
            // Opens CALLAZA_FZDOK with this form as parent. The import variant "1" from
            // CALLAZA_m_ExecImport arrives here.
            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDOK", this, true);
        }
        catch (System.Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Ulozenie hlasenia.
    /// </summary>
    //------------------------------------------------------------------------------
    private void CALLAZA_m_InsertHlasenie(bool callaza_a_bBlokuj)
    {
        try
        {
            // Empty on entry. CALLAZA_m_RecordEstablish writes the new key into it by reference.
            string sEOHLA = "";
            CALLAZA.Base.Record.CALLAZA_RecordResult oRes;
            
            //Vloz hlavicku hlasenia, specit.hlasenia.
            oRes = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, ref sEOHLA, null, null);

            // RecordEstablish.
            if (!oRes.CALLAZA_p_IsError)
            {
                //Primárny kluč.
                base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = sEOHLA;

                // Clears the extra values left over from an earlier save, so only the four below
                // are sent.
                base.CALLAZA_p_AdditiveValues.Clear();
                                
                //Prezinkovanie S-DU - user table hlasenia.
                base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_LC", callaza_i_sUserTableName, "U_CALLAZA_LC", this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                // Besides the form items, the update writes the local currency, a seconds stamp,
                // the lock flag ("Y" when the argument is true, else "N") and the current
                // CALLAZA_EPob text.
                base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_SCU", callaza_i_sUserTableName, "U_CALLAZA_SCU", CALLAZA_p_Bussiness.CALLAZA_m_GetSeconds());
                base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_BLK", callaza_i_sUserTableName, "U_CALLAZA_BLK", callaza_a_bBlokuj == true ? "Y" : "N");
                base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_EPob", callaza_i_sUserTableName, "U_CALLAZA_POB", base.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted);
                
                // RecordUpdate.
                oRes = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, base.CALLAZA_p_Items, base.CALLAZA_p_AdditiveValues);
                // Only a successful update reloads the form. Either failure shows the record API's
                // error description and leaves the form in its current mode.
                if (!oRes.CALLAZA_p_IsError)
                {
                    // The header is reloaded by the new key and print is switched off. The caller
                    // can still change the mode afterwards.
                    string callaza_sSelect = this.callaza_i_sSelectHlasenie.Replace("callaza_parameter", sEOHLA);
                    ((CALLAZA.Base.Bussiness.CALLAZA_Bussiness)CALLAZA_p_Bussiness).CALLAZA_m_EnableItem(base.CALLAZA_p_SboForm, "10",false);
                    
                    // Freezing hides the intermediate redraws while the record is loaded and
                    // selected. OK mode is set at the end.
                    base.CALLAZA_p_SboForm.Freeze(true);
                    base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_sSelect);
                    base.CALLAZA_p_FormDataSupply.CALLAZA_p_AlwaysRefreshRecord = true;
                    base.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
                    base.CALLAZA_p_SboForm.Freeze(false);
                    base.CALLAZA_p_SboForm.Update();
                    base.CALLAZA_m_ModeOk();
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(oRes.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            else
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(oRes.CALLAZA_p_ErrorDescription, 1, "", "", "");
            }
        }
        catch (System.Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Ulozenie hlasenia.
    /// </summary>
    //------------------------------------------------------------------------------
    private void CALLAZA_m_UpdateHlasenie()
    {
        try
        {
            // An update uses the key already shown on the form.
            string sEOHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
            
            // Primarny kluc.
            base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = sEOHLA;

            // Only the update date, time and seconds are added as extra fields. The lock flag and
            // currency are left as they are.
            base.CALLAZA_p_AdditiveValues.Clear();
                
            // Prezinkovanie S-DU - update
            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_DAU", callaza_i_sUserTableName, "U_CALLAZA_DAU", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL("-"));
            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_TIU", callaza_i_sUserTableName, "U_CALLAZA_TIU", CALLAZA_p_Bussiness.CALLAZA_m_GetTime(true));
            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_SCU", callaza_i_sUserTableName, "U_CALLAZA_SCU", CALLAZA_p_Bussiness.CALLAZA_m_GetSeconds());

            // RecordUpdate.
            CALLAZA.Base.Record.CALLAZA_RecordResult oRes = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, base.CALLAZA_p_Items.CALLAZA_p_ItemsChanged, base.CALLAZA_p_AdditiveValues);

            // The data is refreshed and reselected whether or not the update succeeded, so the
            // form shows what is stored.
            base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
            base.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

            // A successful update is followed by a silent automatic test. A failure only shows the
            // error.
            if (!oRes.CALLAZA_p_IsError)
            {
                CALLAZA_m_ExecTest("0", false);
            }
            else
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(oRes.CALLAZA_p_ErrorDescription, 1, "", "", "");
            }
        }
        catch (System.Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Vymazanie celeho hlasenia.
    /// </summary>
    //------------------------------------------------------------------------------
    private void CALLAZA_m_DeleteHlasenie()
    {
        try
        {
            //Ity nesmu byt povolene, kedze toto nie je editacia hlasenia (ic. sa necheju editovat).
            bool callaza_bCurrentPane = true;
            // While button "13" is enabled the delete is refused with message
            // "CALLAZA_m_DeleteHlasenie_01", and nothing is removed.
            if (base.CALLAZA_p_Items["13"].CALLAZA_p_SboItem.Enabled == true)
            {
                callaza_bCurrentPane = false;
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteHlasenie_01");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }

            //Pri vymazani hlasenia zmazat hlasenie a polozky.
            if (callaza_bCurrentPane)
            {
                // Only a report in state "R" can be deleted. Other states return without any
                // message.
                if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CSTAV").ToString() == "R")
                {
                    string callaza_sEOHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                    // An empty key shows message "CALLAZA_m_DeleteHlasenie_02" instead of asking
                    // for confirmation.
                    if (callaza_sEOHLA != "")
                    {
                        // The delete goes ahead only when the first button (1) of the confirmation
                        // is chosen.
                        int iRet = CALLAZA_p_Bussiness.CALLAZA_m_SetMessageBox(9, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                        if (iRet == 1)
                        {
                            string callaza_sFC = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CFC").ToString();
                            string callaza_sSP = "";

                            // FC "M" and "D" use the _VymazanieOprHlasenia procedure, and every
                            // other FC value uses _VymazanieHlasenia.
                            switch (callaza_sFC)
                            {
                                case "M":
                                case "D":
                                    callaza_sSP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprHlasenia";
                                    break;
                                default:
                                    callaza_sSP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieHlasenia";
                                    break;
                            }
                            
                            //nastavenie procedury
                            CALLAZA.Base.StoredProcs.CALLAZA_StoredProc callaza_clStoredProc = new CALLAZA.Base.StoredProcs.CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                            //naplnenie hodnot do collectionu
                            System.Collections.ArrayList callaza_clPrams = new System.Collections.ArrayList();
                            // The single parameter is the header key.
                            callaza_clPrams.Add(callaza_sEOHLA);

                            //naplnenie parametrov do SP
                            CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_clResSp = callaza_clStoredProc.CALLAZA_m_RunSP(callaza_sSP, callaza_clPrams);

                            //vypis chyby do hlasky
                            if (callaza_clResSp.CALLAZA_p_IsError == true)
                            {
                                // On failure the raw procedure message is shown and the form stays
                                // open.
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_clResSp.CALLAZA_p_ErrorMsg, 1, "", "", "");
                            }
                            else
                            {
                                // After a successful delete: message 10 is shown, the list form is
                                // refreshed, the key is blanked and the window is closed, in that
                                // order.
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMessageBox(10, 1, "", "", "");
                                CALLAZA_p_Bussiness.CALLAZA_m_RefreshFZHLA();
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOHLA@", "");
                                base.CALLAZA_p_SboForm.Close();
                            }
                        }
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteHlasenie_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Testovanie hlasenia.
    /// </summary>
    //------------------------------------------------------------------------------
    private void CALLAZA_m_Test(bool a_bMsg)
    {
        try
        {
            // The test needs a saved header. An empty key does nothing and shows nothing.
            string callaza_sEOHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();

            if (callaza_sEOHLA != "")
            {
                //spusti test na neplatne polozky v celom hlaseni s a msg
                CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecuteSP_KontrolaPoloziek(callaza_sEOHLA, "0", "H", a_bMsg);                
            }
        }
        catch (System.Exception ex)
        {
            throw ex;
        }

        return;
    }
    /// <summary>
    /// Obsluzenie funkcii FDHOP.
    /// </summary>
    //------------------------------------------------------------------------------
    private void CALLAZA_m_GetOperType(string a_sCode)
    {
        try
        {
            // ActivatedGET stays true while CALLAZA_FDGET is open, which stops the activate
            // handler from running anything. The previous Selected/Canceled results are cleared so
            // a stale answer cannot trigger this request.
            this.callaza_i_bActivatedGET = true;
            this.callaza_i_bSelectedGET = false;
            this.callaza_i_bCanceledGET = false;
            this._htParamGET["code"] = a_sCode;
            this._htParamGET["value"] = "";

            // The dialog writes the chosen variant into "value". The operation runs on a later
            // activation of this form.
            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDGET", this, true);
            return;
        }
        catch (System.Exception ex)
        {
            throw ex;
        }
    }

    //------------------------------------------------------------------------------
    private void CALLAZA_m_ExecImport(string callaza_a_sParamGET)
    {
        // An empty variant means nothing was chosen, so message "CALLAZA_m_ExecImport_01" is
        // shown.
        if (string.IsNullOrEmpty(callaza_a_sParamGET) == true)
        {
            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecImport_01");
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
        }
        else
        {
            try
            {
                // The import needs CALLAZA_m_TestPredoslychHlaseni to pass. On failure nothing
                // further is shown here.
                if (CALLAZA_p_Bussiness.CALLAZA_m_TestPredoslychHlaseni(base.CALLAZA_p_SboForm))
                {
                    // An already blocked report is refused with message "CALLAZA_m_ExecImport_02".
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie())
                    {
                        //Uloz nove hlasenie, alebo zablokuj existujuce
                        string callaza_sEOHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                        // A new header is inserted already locked (true). An existing header is
                        // locked through CALLAZA_m_BlokujHlasenie. Either way the report is locked
                        // before the import runs, and CALLAZA_BBLK later unlocks it.
                        if (callaza_sEOHLA == "")
                        {
                            this.CALLAZA_m_InsertHlasenie(true);
                        }
                        else
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_BlokujHlasenie(base.CALLAZA_p_SboForm, callaza_sEOHLA, true);
                        }

                        // Variant "1" opens the document form. Variant "2" runs the bulk import
                        // with the key read again after insertion, plus the type, month and year.
                        switch (callaza_a_sParamGET)
                        {
                            case "1":
                                this.CALLAZA_m_Import();
                                break;
                            case "2":
                                CALLAZA_p_Bussiness.CALLAZA_m_BulkImport(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString(), CALLAZA_GlobalVars.callaza_glo_sGlobalTok, base.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_ValueConverted, base.CALLAZA_p_Items["CALLAZA_CROK"].CALLAZA_p_ValueConverted, base.CALLAZA_p_SboForm);
                                break;
                        }
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Import errors are shown here rather than rethrown, so the activate handler
                // continues.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message,1,"","","");
            }
        }
    }

    //------------------------------------------------------------------------------
    private void CALLAZA_m_ExecKumul(string callaza_a_sParamGET)
    {
        // An empty variant shows message "CALLAZA_m_ExecKumul_01".
        if (string.IsNullOrEmpty(callaza_a_sParamGET) == true)
        {
            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecKumul_01");
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
        }
        else
        {
            try
            {
                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie())
                {
                    // Cumulation needs a confirmation, and only button 1 continues. De-cumulation
                    // below runs without asking.
                    int callaza_iRet = CALLAZA_p_Bussiness.CALLAZA_m_SetMessageBox(2, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                    if (callaza_iRet == 1)
                    {
                        // Variant "1" runs the single stored procedure, and "2" hands the key and
                        // form to CALLAZA_m_BulkKumul. Any other value does nothing.
                        switch (callaza_a_sParamGET)
                        {
                            case "1":
                                this.CALLAZA_m_KumulaciaPoloziek();
                                break;
                            case "2":
                                CALLAZA_p_Bussiness.CALLAZA_m_BulkKumul(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString(), base.CALLAZA_p_SboForm);
                                break;
                        }
                    }
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (System.Exception ex)
            {
                // Errors, including those rethrown by CALLAZA_m_KumulaciaPoloziek, end as a
                // message box.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }
    }

    //------------------------------------------------------------------------------
    private void CALLAZA_m_ExecRozKumul(string callaza_a_sParamGET)
    {
        // An empty variant shows message "CALLAZA_m_ExecRozKumul_01".
        if (string.IsNullOrEmpty(callaza_a_sParamGET) == true)
        {
            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecRozKumul_01");
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
        }
        else
        {
            try
            {
                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie())
                {
                    // Variant "1" runs the procedure directly, and "2" uses
                    // CALLAZA_m_BulkRozKumul. Other values are ignored.
                    switch (callaza_a_sParamGET)
                    {
                        case "1":
                            this.CALLAZA_m_RozKumulaciaPoloziek();
                            break;
                        case "2":
                            CALLAZA_p_Bussiness.CALLAZA_m_BulkRozKumul(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString(), base.CALLAZA_p_SboForm);
                            break;
                    }
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (System.Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }
    }

    //------------------------------------------------------------------------------
    private void CALLAZA_m_ExecTest(string callaza_a_sParamGET, bool a_bMsg)
    {
        // An empty variant shows message "CALLAZA_m_ExecTest_01". The save paths pass "0", so they
        // never hit this branch.
        if (string.IsNullOrEmpty(callaza_a_sParamGET) == true)
        {
            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecTest_01");
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
        }
        else
        {
            try
            {
                // A blocked report is not tested. The user sees message "CALLAZA_m_ExecImport_02"
                // even when the test was started silently.
                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovaneHlasenie())
                {
                    if (callaza_a_sParamGET == "0")
                    {
                        string _sEPOCP = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EPOCP").ToString();
                        // Test "0" means choose automatically by item count. An empty count or a
                        // count below CALLAZA_p_LPP runs the single test ("1"); otherwise the bulk
                        // test ("2") runs. With LPP 500, a count of 120 gives "1" and 800 gives
                        // "2". A non-numeric count makes int.Parse throw, which the catch below
                        // shows as a message.
                        if(_sEPOCP == "" || int.Parse(_sEPOCP) < CALLAZA_p_Bussiness.CALLAZA_p_LPP)
                        {
                            callaza_a_sParamGET = "1";
                        }
                        else
                        {
                            callaza_a_sParamGET = "2";
                        }
                    }                    

                    // After the "0" resolution only "1" or "2" remain, unless the dialog returned
                    // another value, which matches no case.
                    switch (callaza_a_sParamGET)
                    {
                        case "1":
                            this.CALLAZA_m_Test(a_bMsg);
                            break;
                        case "2":
                            // The bulk test gets the same "0" and "H" arguments as the single
                            // test, plus the form.
                            CALLAZA_p_Bussiness.CALLAZA_m_BulkTest(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString(), "0", "H", a_bMsg, base.CALLAZA_p_SboForm);
                            break;
                    }
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecImport_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (System.Exception ex)
            {
                // A parse failure of CALLAZA_EPOCP or any test error ends as a message box here.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }
    }

    private void m_GetFZPOB()
    {
        try
        {
            // Both keys are created on the first call only. Later calls overwrite their values.
            if (this._htFParamsFZPOB.Count == 0)
            {
                this._htFParamsFZPOB.Add("DATA", "");
                this._htFParamsFZPOB.Add("SELECT", "");
            }

            // Stores the _htPob instance itself, so the current selection is what the picker
            // starts from.
            this._htFParamsFZPOB["DATA"] = this._htPob;
            // The list query is filtered by the company user name put in place of
            // "callaza_parameter".
            this._htFParamsFZPOB["SELECT"] = this.callaza_i_sSelectOBPL.Replace("callaza_parameter", this.CALLAZA_p_SboCompany.UserName);
            // The flag stays false until the picker confirms and sets it through
            // CALLAZA_p_ActiveFZPOB.
            this._bActiveFZPOB = false;
            // The caller and the parameters are set before the picker is created. The result is
            // applied by the activate handler.
            base.CALLAZA_p_CallerForm = this;
            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB", this);
        }
        catch (System.Exception ex)
        {
            // Errors opening the picker are shown and not rethrown.
            this.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
        }
    }
#endregion
}
#endregion
}
