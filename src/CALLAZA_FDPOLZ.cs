/*
 * Loads an existing declaration line or prepares a new one in an SAP Business One form, then
 * validates it and saves, deletes or refreshes it together with its parent declaration. The
 * constructor decides which parent opened the form and loads every SQL template. The form load
 * event then loads the values, builds the code-list validity condition, locks items and sets the
 * mode, in that order. Pressing OK runs CALLAZA_m_Test and then CALLAZA_m_InsertPOL or
 * CALLAZA_m_UpdatePOL; if validation fails, a flag lets the after-action handler restore the form
 * mode. Keys and form UIDs pass between forms through CALLAZA_GlobalVars, so the order in which
 * those globals are set and cleared matters.
 */
#pragma warning disable 0219
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Constants;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.MenuItem;
using CALLAZA.Base.Record;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.Xml;
using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Editor for a single declaration line, stored in CALLAZA_IHLA1. It is opened either from the
    /// declaration form (CALLAZA_FDHLZ) or from CALLAZA_FDOH. After every insert, update or delete
    /// it writes the item count and function code back to the parent declaration in CALLAZA_IOHLA.
    /// </summary>
    public class CALLAZA_FDPOLZ
        : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Target table for every insert and update of the line; the delete paths use stored
        /// procedures instead of this name.
        /// </summary>
        private string callaza_i_sUserTableName = "CALLAZA_IHLA1";
        /// <summary>
        /// Typed add-on reference that the hiding CALLAZA_p_AddOn property returns, giving access
        /// to INTRASTAT-specific members such as CALLAZA_p_CLCReq.
        /// </summary>
        private CALLAZA.INTRASTAT.CALLAZA_AddOn        callaza_i_clsAddOn;
        /// <summary>
        /// Reused buffer for the last localized message text looked up by form name and key before
        /// it is shown in a message box.
        /// </summary>
        private string              callaza_i_sErrMsg                           = string.Empty;
        /// <summary>
        /// Form name used as the lookup key for localized messages in
        /// CALLAZA_Lang.CALLAZA_m_GetErrMsgForm.
        /// </summary>
        private string              callaza_i_sFormName                         = "CALLAZA_FDPOLZ";
        private string              callaza_i_sAno                              = string.Empty;
        private string              callaza_i_sNie                              = string.Empty;
        /// <summary>
        /// False until the first resize event has recorded the layout margins; after that, resizes
        /// only apply them.
        /// </summary>
        private bool                callaza_i_bResize           = false;
        /// <summary>
        /// Margins captured on the first resize, keyed by item UID plus a suffix: _T for top, _H
        /// for bottom gap, _L for right gap.
        /// </summary>
        private System.Collections.Hashtable callaza_i_htResize = new System.Collections.Hashtable();

        /// <summary>
        /// Parent declaration table that receives the line count, function code and update
        /// timestamp after each change.
        /// </summary>
        private string callaza_i_sUserTableNameParent = "CALLAZA_IOHLA";
        /// <summary>
        /// Key of the parent declaration, read from the parent form during load; it fills the
        /// count, row-number and matrix queries and the declaration delete procedure.
        /// </summary>
        private string callaza_FDPOL_sIDHLA = "";

        /// <summary>
        /// Set only when the form was opened from CALLAZA_FDHLZ; CALLAZA_m_RefreshFDHL_Form writes
        /// through this object's data process.
        /// </summary>
        private CALLAZA_FDHLZ callaza_i_clsFDHLZ;
        /// <summary>
        /// Set only when the form was opened from CALLAZA_FDOH; at most one of the two parent
        /// fields is non-null.
        /// </summary>
        private CALLAZA_FDOH callaza_i_clsFDOH;

        /// <summary>
        /// Pending mode marker: "U" or "I" is set by the before-press handler when validation or
        /// insert fails, and it is consumed and cleared by the after-press handler.
        /// </summary>
        private string callaza_i_sPriznak = "";
        /// <summary>
        /// UID of the parent form; later checks search it for "CALLAZA_FDHLZ" or "CALLAZA_FDOH" to
        /// tell which kind of parent is active, so it stays empty if no known parent was passed.
        /// </summary>
        private string callaza_i_sParentFormUID = "";

        /// <summary>
        /// Validity condition for the code lists, built from the invoice date. Code checks in
        /// CALLAZA_m_Test use it, so it must follow every change of that date.
        /// </summary>
        private string callaza_i_sPlatnostCiselnika = "";

        /// <summary>
        /// Line key captured just before the cumulation form opens and exposed through
        /// CALLAZA_p_IdPOLZ; it stays empty until button "12" is pressed.
        /// </summary>
        private string callaza_i_sIdPOLZ = "";
        /// <summary>
        /// TotalsAccuracy admin setting kept as text and parsed to an int each time a currency
        /// conversion or currency test needs the decimal count.
        /// </summary>
        private string callaza_i_sSumDec = "";
        /// <summary>
        /// Makes the first validated change of CALLAZA_EDATF skip the currency conversion; every
        /// later change converts again.
        /// </summary>
        private bool callaza_i_bInitDATF = false;

        /// <summary>
        /// SQL templates filled once in the constructor; each one is used only after its
        /// placeholder has been replaced with a key or value.
        /// </summary>
        private string callaza_i_sSelectPOL = "";
        private string callaza_i_sSelectMtx = "";
        private string callaza_i_sSelectSkrDokl = "";
        private string callaza_i_sSelectDocNum = "";
        private string callaza_i_sSelectTok = "";
        private string callaza_i_sSelectPocetRiadkov = "";
        private string callaza_i_sSelectInfoPol = "";
        private string callaza_i_sSelectPocetPoloziek = "";

        /// <summary>
        /// Stores the typed add-on, recognises the parent form object by its runtime type and
        /// caches the SQL templates before the form is loaded.
        /// </summary>
        public CALLAZA_FDPOLZ(CALLAZA.INTRASTAT.CALLAZA_AddOn callaza_a_clsAddOn
            , string callaza_a_sFormName
            , object callaza_a_ParentObject
            ) : base(callaza_a_clsAddOn
                   , callaza_a_sFormName
                   , callaza_a_ParentObject
                   )
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The parent is matched by full type name; any other type, or a null parent, leaves
            // both parent fields null, so the load event finds no parent UID or parent key.
            if (this.CALLAZA_p_ParentObject != null)
            {
                switch (this.CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLZ":
                        this.callaza_i_clsFDHLZ = (CALLAZA_FDHLZ)this.CALLAZA_p_ParentObject;
                        break;

                    case "CALLAZA.INTRASTAT.CALLAZA_FDOH":
                        this.callaza_i_clsFDOH = (CALLAZA_FDOH)this.CALLAZA_p_ParentObject;
                        break;
                }
            }

            // The queries are loaded once, by index, from the form's SQL source file. Their
            // "callaza_parameter" placeholders are filled by plain text replacement when each
            // query is used.
            this.callaza_i_sSelectPOL = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            // The matrix query comes from the shared CALLAZA_Bussiness source file (index 9), not
            // from this form's file; it has two placeholders, callaza_parameter1 and
            // callaza_parameter2, filled in CALLAZA_m_RefreshFDHL.
            this.callaza_i_sSelectMtx = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_Bussiness" + this.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 9);

            // Index 6 returns TabDokl, SkrDokl and DocEntry for a line key; index 7 takes (Table)
            // and (DocEntry) placeholders and returns a number that is appended to SkrDokl.
            this.callaza_i_sSelectSkrDokl = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);

            this.callaza_i_sSelectDocNum = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 7);
            // Index 8 reads U_CALLAZA_TOK and U_CALLAZA_OHLA of a parent; index 9 counts existing
            // lines of a parent for the next row number.
            this.callaza_i_sSelectTok = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 8);
            this.callaza_i_sSelectPocetRiadkov = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 9);

            // Index 10 feeds CALLAZA_m_PrenesUdaje; index 11 counts a parent's lines before
            // deletion.
            this.callaza_i_sSelectInfoPol = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 10);
            this.callaza_i_sSelectPocetPoloziek = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 11);
        }

        /// <summary>
        /// Hides the base property so callers get the INTRASTAT add-on type rather than the base
        /// type.
        /// </summary>
        public new CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Returns the add-on's business object, so the constructor's template loading already goes
        /// through the typed add-on.
        /// </summary>
        public new CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        public string CALLAZA_p_IdPOLZ
        {
            get
            {
                return this.callaza_i_sIdPOLZ;
            }
        }

        /// <summary>
        /// Runs the load sequence in a fixed order: register the UID, read the parent key, fill
        /// values, build the validity condition, lock items, then set the mode. Any exception skips
        /// the remaining steps, but the base load still runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            try
            {
                // Publishes this form's UID; the focus handler only tracks focus while this is
                // non-empty, and the close handler clears it.
                CALLAZA_GlobalVars.callaza_glo_FDPOLZ = this.CALLAZA_p_SboForm.UniqueID;
                // The precision is read once here and reused by every conversion and currency test
                // on this form.
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref this.callaza_i_sSumDec);

                // The parent key sits in a different item on each parent: CALLAZA_EOHLA@ on
                // CALLAZA_FDHLZ and CALLAZA_EIDPH on CALLAZA_FDOH.
                if (callaza_i_clsFDHLZ != null)
                {
                    this.callaza_i_sParentFormUID = this.callaza_i_clsFDHLZ.CALLAZA_p_FormUID;
                    this.callaza_FDPOL_sIDHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_sParentFormUID, "CALLAZA_EOHLA@").ToString();
                }
                else if (callaza_i_clsFDOH != null)
                {
                    this.callaza_i_sParentFormUID = this.callaza_i_clsFDOH.CALLAZA_p_FormUID;
                    this.callaza_FDPOL_sIDHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_sParentFormUID, "CALLAZA_EIDPH").ToString();
                }

                bool bNew = false;

                // A non-empty global line key means an existing line was chosen;
                // CALLAZA_m_LoadFormExist clears it afterwards, so the next opening without a new
                // key starts a new line.
                if (CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka != "")
                {
                    this.CALLAZA_m_LoadFormExist();
                }
                else
                {
                    bNew = true;
                    this.CALLAZA_m_LoadFormNew();
                }

                // CALLAZA_EDATF holds the loaded date or, for a new line, today's date set by
                // CALLAZA_m_LoadFormNew; an empty date builds the condition from "00000000"
                // instead.
                string callaza_sDATF = this.CALLAZA_p_Items["CALLAZA_EDATF"].CALLAZA_p_ValueConverted;
                if (callaza_sDATF != "")
                {
                    this.callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(callaza_sDATF);
                }
                else
                {
                    this.callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");
                }

                // Item locking has to run after the values are loaded, because it reads
                // CALLAZA_EDEL and CALLAZA_HKUM from this form.
                this.CALLAZA_m_DisableItems();

                // A new line starts in add mode, so OK later inserts; a loaded line starts in OK
                // mode and switches to update mode once the user edits it.
                if (bNew)
                {
                    this.CALLAZA_m_ModeAdd();
                }
                else
                {
                    this.CALLAZA_m_ModeOk();
                }
            }
            catch
            {
            }
            finally
            {
            }
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Keeps CALLAZA_RPOLZ stretched and CALLAZA_LL pinned to the bottom-right corner. For
        /// example, with ClientHeight 400, RPOLZ top 50 and height 300, the stored bottom gap is
        /// 50; at ClientHeight 500 the height becomes 500 - 50 - 50 = 400.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref
            ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (this.callaza_i_bResize)
                {
                    // The width always leaves 10 pixels; the top stays at its first recorded
                    // value, so only the height and width grow.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLZ").Top = (int)callaza_i_htResize["CALLAZA_RPOLZ_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLZ").Width = this.CALLAZA_p_SboForm.ClientWidth - 10;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLZ").Height = this.CALLAZA_p_SboForm.ClientHeight - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLZ").Top - (int)callaza_i_htResize["CALLAZA_RPOLZ_H"];
                    // CALLAZA_LL keeps its distance from the bottom and right edges. If its top
                    // was 370 at height 400, the stored 30 puts it at 470 when the height is 500.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Top = this.CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_LL_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Left = this.CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_LL_L"];
                }
                else
                {
                    // Hashtable.Add throws on a key that already exists, so this branch must run
                    // only once; the flag set below ensures that.
                    callaza_i_htResize.Add("CALLAZA_RPOLZ_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLZ").Top);
                    callaza_i_htResize.Add("CALLAZA_RPOLZ_H", this.CALLAZA_p_SboForm.ClientHeight - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLZ").Top - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLZ").Height);

                    callaza_i_htResize.Add("CALLAZA_LL_T", this.CALLAZA_p_SboForm.ClientHeight - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Top);
                    callaza_i_htResize.Add("CALLAZA_LL_L", this.CALLAZA_p_SboForm.ClientWidth - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Left);

                    this.callaza_i_bResize = true;
                }
            }
            catch
            {
            }
            finally
            {
            }
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// On each activation the form is redrawn and its UID is published again, because the
        /// global holds only one CALLAZA_FDPOLZ UID at a time.
        /// </summary>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref
            ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                this.CALLAZA_p_SboForm.Refresh();
                CALLAZA_GlobalVars.callaza_glo_FDPOLZ = this.CALLAZA_p_SboForm.UniqueID;
            }
            catch
            {
            }
            finally
            {
            }
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Records the focused item in the base class, but only while this form is registered in
        /// the global.
        /// </summary>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref
            ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_GlobalVars.callaza_glo_FDPOLZ != "")
                {
                    base.CALLAZA_p_FocusedItem = this.CALLAZA_p_Items[pVal.ItemUID];
                }
            }
            catch
            {
            }
            finally
            {
            }
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Leaving the amount or the currency field recalculates the converted amount, rounded to
        /// the TotalsAccuracy decimals.
        /// </summary>
        protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref
            ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID == "CALLAZA_ESUMF" || pVal.ItemUID == "CALLAZA_CCURR")
                {
                    this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertCurrency(this, this.CALLAZA_p_SboForm, this.CALLAZA_m_ParseInt(callaza_i_sSumDec));
                }
            }
            catch
            {
            }
            finally
            {
            }
            base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Sets the changed flag only when SAP reports a real change, so reselecting the same combo
        /// value leaves the flag untouched.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref
            ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged)
                {
                    this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }
            }
            catch
            {
            }
            finally
            {
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Marks the validated item as changed; a date change also rebuilds the validity condition
        /// that CALLAZA_m_Test passes to CALLAZA_m_TestPOLZ3.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref
            ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged)
                {
                    this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                    if (pVal.ItemUID == "CALLAZA_EDATF")
                    {
                        string callaza_sDATF = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted;
                        if (callaza_sDATF != "")
                        {
                            this.callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(callaza_sDATF);
                        }
                        else
                        {
                            this.callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");
                        }

                        // The first validation of the date only arms the flag; from the second
                        // change on, the amount is converted again for the new date.
                        if (this.callaza_i_bInitDATF)
                        {
                            this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertCurrency(this, this.CALLAZA_p_SboForm, this.CALLAZA_m_ParseInt(callaza_i_sSumDec));
                        }   
                        this.callaza_i_bInitDATF = true;
                    }
                }
            }
            catch
            {
            }
            finally
            {
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Handles button presses before SAP acts on them. Save paths validate first, and on
        /// failure set callaza_i_sPriznak so the after-action handler can restore the mode.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref
            ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "1":
                        // In update mode only the changed items are written; failed validation
                        // leaves "U" so the form returns to update mode after SAP's own handling.
                        if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE) // Upravit položky hlášení
                        {
                            if (this.CALLAZA_m_Test())
                            {
                                this.CALLAZA_m_UpdatePOL();
                            }
                            else
                            {
                                this.callaza_i_sPriznak = "U";
                            }
                        }
                        else if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_ADD_MODE) // Pridať nové položky hlášení
                        {
                            // In add mode the demo check comes after validation and before the
                            // insert; if it refuses, the form goes to OK mode and shows the
                            // returned message.
                            if (this.CALLAZA_m_Test())
                            {
                                string callaza_sMessageDemo;
                                if (CALLAZA.INTRASTAT.CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_sMessageDemo))
                                {
                                    this.CALLAZA_m_InsertPOL();
                                    // The form closes right after a successful insert (the form is
                                    // then in OK mode). A failed insert shows its error from
                                    // InsertPOL and the form stays open in add mode.
                                    if (this.CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_OK_MODE)
                                    {
                                        this.CALLAZA_p_SboForm.Close();
                                    }
                                    else
                                    {
                                        this.callaza_i_sPriznak = "I";
                                    }
                                }
                                else
                                {
                                    this.CALLAZA_m_ModeOk();
                                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_sMessageDemo, 1, "", "", "");
                                }
                            }
                            else
                            {
                                this.callaza_i_sPriznak = "I";
                            }
                        }
                        break;

                    // Button 5 saves nothing; it only runs the tests and, when all pass, shows a
                    // localized message.
                    case "5":   // Aktualizovať
                        if (this.CALLAZA_m_Test())
                        {
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                        }
                        break;

                    // Deletion asks for confirmation and, for the last line, a second confirmation
                    // before the declaration is removed too.
                    case "6":   // Vymazať riadky
                        this.CALLAZA_m_DeletePOL();
                        break;

                    case "7":   // Výber zo vzorov
                        // The template picker finds this form through callaza_glo_FDPOL.
                        CALLAZA_GlobalVars.callaza_glo_FDPOL = this.CALLAZA_p_SboForm.UniqueID;
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZVZP", this, true);
                        break;

                    case "8":   // Uložiť ako vzor
                        // The template form is opened in save mode, with this form recorded as the
                        // source and as the form to read values from.
                        CALLAZA_GlobalVars.callaza_FDVZP_Zdroj = "CALLAZA_FDPOL";
                        CALLAZA_GlobalVars.callaza_glo_FDPOL = this.CALLAZA_p_SboForm.UniqueID;
                        CALLAZA_GlobalVars.callaza_FDVZP_UlozitAkoVzor = true;
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVZP", this, true);
                        break;

                    case "CALLAZA_BCS":
                        // The code from CALLAZA_EKOD is handed over through globals and cleared as
                        // soon as CreateForm returns, so the opened form must read them while it
                        // is being created.
                        CALLAZA_GlobalVars.callaza_FDCS_EKod = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EKOD").ToString();
                        CALLAZA_GlobalVars.callaza_FDCS_EPopis = "";
                        CALLAZA_GlobalVars.callaza_glo_FDPOL = this.CALLAZA_p_SboForm.UniqueID;
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDCS", this, true); // Číselník štátov
                        CALLAZA_GlobalVars.callaza_FDCS_EKod = "";
                        CALLAZA_GlobalVars.callaza_FDCS_EPopis = "";
                        break;

                    case "CALLAZA_NOHLA":
                        string val_NOHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA").ToString();
                        // callaza_glo_FDHLZ is emptied while the declaration form opens and then
                        // restored, so this form's later parent writes still go to the form that
                        // was registered before.
                        string sGloFDHLZ_old = CALLAZA_GlobalVars.callaza_glo_FDHLZ;
                        CALLAZA_GlobalVars.callaza_glo_FDHLZ = "";
                        this.CALLAZA_p_Bussiness.CALLAZA_m_OpenFDHL(val_NOHLA, this);
                        CALLAZA_GlobalVars.callaza_glo_FDHLZ = sGloFDHLZ_old;
                        break;

                    case "CALLAZA_NINVN":
                        // The document number in CALLAZA_EINVN, built by CALLAZA_m_LoadFormExist,
                        // is passed on to open the matching marketing document.
                        string val_NINVN = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EINVN").ToString();
                        this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_OpenAndSetMarketingDocuments(this.CALLAZA_p_SboForm, pVal.ItemUID, val_NINVN);
                        break;

                    #region Štandardné požiadavky

                    // Opens the cumulation form; the button is only visible and enabled when
                    // CALLAZA_m_DisableItems found CALLAZA_HKUM set to "TRUE".
                    case "12":  // Obrazovka Kumulácie
                        this.CALLAZA_m_ActiveFormFZKUM();
                        break;

                    #endregion

                }

                #region Štandardné požiadavky
                
                // Any item whose UID contains "CALLAZA_BH" is a help button. The help set depends
                // on the required country, with a separate one for "CZ".
                if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
                {
                    if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp("CALLAZA_FDPOLCZ", pVal.ItemUID);
                    }
                    else
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp("CALLAZA_FDPOLU", pVal.ItemUID);
                    }
                }

                #endregion
            }
            catch
            {
            }
            finally
            {
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Runs after SAP has handled the press; a pending marker puts the form back into update or
        /// add mode once and is then cleared.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref
            ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (this.callaza_i_sPriznak == "U")
                {
                    this.CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
                    this.callaza_i_sPriznak = "";
                }
                else if (this.callaza_i_sPriznak == "I")
                {
                    this.CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_ADD_MODE;
                    this.callaza_i_sPriznak = "";
                }
            }
            catch
            {
            }
            finally
            {
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Clears both form globals, then refreshes the parent without forcing, which only happens
        /// when this form is in OK mode and the parent is in update mode.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref
            ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                CALLAZA_GlobalVars.callaza_glo_FDPOLZ = "";
                CALLAZA_GlobalVars.callaza_glo_FDPOL = "";
                this.CALLAZA_m_RefreshFDHL(false);
            }
            catch
            {
            }
            finally
            {
            }
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Loads the line named by the global line key, builds the source document number, fills
        /// the form from query 1, and sets the title, pane and declaration number from the parent.
        /// </summary>
        private void CALLAZA_m_LoadFormExist()
        {
            string callaza_sText = "";      // pomocna premenna
            string callaza_sSkrDokl = "";
            string callaza_sTabDokl = "";
            string callaza_sRunNum = "";
            string callaza_sDE = "";
            string callaza_sSelect = "";

            try
            {
                string callaza_sDetailRiadka = CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka;

                // Query 6 looks up the line's source document; with no row, the table, prefix and
                // DocEntry stay empty and query 7 is skipped.
                callaza_sSelect = this.callaza_i_sSelectSkrDokl.Replace("callaza_parameter", callaza_sDetailRiadka);
                CALLAZA_DataSupply callaza_dsResult = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_sSelect);

                if (callaza_dsResult.CALLAZA_p_Rows.Count > 0)
                {
                    callaza_sTabDokl = callaza_dsResult.CALLAZA_p_Rows[0].CALLAZA_p_Columns["TabDokl"].CALLAZA_p_Value;
                    callaza_sSkrDokl = callaza_dsResult.CALLAZA_p_Rows[0].CALLAZA_p_Columns["SkrDokl"].CALLAZA_p_Value;
                    callaza_sDE = callaza_dsResult.CALLAZA_p_Rows[0].CALLAZA_p_Columns["DocEntry"].CALLAZA_p_Value;
                }

                if (callaza_sTabDokl.Length != 0)
                {
                    callaza_sSelect = this.callaza_i_sSelectDocNum.Replace("callaza_parameter(Table)", callaza_sTabDokl);
                    callaza_sSelect = callaza_sSelect.Replace("callaza_parameter(DocEntry)", callaza_sDE);

                    callaza_sRunNum = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_sSelect);
                }

                // The prefix and number are joined, e.g. "FA" + "125" gives "FA125". With no
                // source row both are empty, so "" is written to CALLAZA_EINVN and CALLAZA_EDE;
                // only a result of exactly "0" is left unwritten.
                callaza_sSkrDokl = callaza_sSkrDokl + callaza_sRunNum;
                if ((callaza_sSkrDokl != "0") && (callaza_sSkrDokl != null))
                {
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EINVN", callaza_sSkrDokl);
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EDE", callaza_sDE);
                }

                callaza_sSelect = this.callaza_i_sSelectPOL.Replace("callaza_parameter", callaza_sDetailRiadka);

                // Query 1 fills the form's data supply, and moving to the first row puts the
                // stored line into the form items, which the steps below read.
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_sSelect);
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                //Generovanie nadpisu hlasenia
                if (this.callaza_i_sParentFormUID.IndexOf("CALLAZA_FDHLZ") != -1)
                {
                    // Parent CALLAZA_CTOK "D" selects pane 2 and message _01 for the title suffix;
                    // any other value selects pane 1 and message _02. The suffix is appended after
                    // " - ".
                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLZ,"CALLAZA_CTOK").ToString() == "D")
                    {
                        callaza_sText = this.CALLAZA_p_SboForm.Title;
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LoadFormExist_01");
                        this.CALLAZA_p_SboForm.Title = callaza_sText.Trim() + " - " + this.callaza_i_sErrMsg;
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                    }
                    else
                    {
                        callaza_sText = this.CALLAZA_p_SboForm.Title;
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LoadFormExist_02");
                        this.CALLAZA_p_SboForm.Title = callaza_sText.Trim() + " - " + this.callaza_i_sErrMsg;
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                    }
                    // The declaration number shown in CALLAZA_EHLA comes from the parent form's
                    // CALLAZA_ECISH.
                    string callaza_sCisHla = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLZ, "CALLAZA_ECISH").ToString();
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EHLA", callaza_sCisHla);
                }
                else if (this.callaza_i_sParentFormUID.IndexOf("CALLAZA_FDOH") != -1)
                {
                    // With a CALLAZA_FDOH parent the key comes from the loaded line itself, and
                    // query 8 supplies the flow and the number; Rows[0] needs at least one row,
                    // otherwise the exception ends the load.
                    string val_sIDHLA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA").ToString();
                    System.Data.DataTable callaza_dtMTX = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectTok.Replace("callaza_parameter", val_sIDHLA));

                    string callaza_sToK = callaza_dtMTX.Rows[0]["U_CALLAZA_TOK"].ToString();
                    // Here the test is on "A": "A" selects pane 1 and any other value selects pane
                    // 2, which is the opposite check from the CALLAZA_FDHLZ branch.
                    if (callaza_sToK == "A")
                    {
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                    }
                    else
                    {
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                    }

                    string callaza_sCisHla = callaza_dtMTX.Rows[0]["U_CALLAZA_OHLA"].ToString();

                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EHLA", callaza_sCisHla);
                }

                // The line key is consumed so a later opening without a new key is treated as a
                // new line.
                CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka = "";
            }
            catch (Exception ex)
            {
                // Rethrown to the form load event, whose empty catch stops the load at this point.
                throw ex;
            }
        }

        /// <summary>
        /// Prefills a new line: pane from the global flow, today's date, local currency, the next
        /// row number, the declaration number and key, the document currency, and optionally one
        /// value copied from the selected parent row.
        /// </summary>
        private void CALLAZA_m_LoadFormNew()
        {
            try
            {
                #region Nastavenie Tok

                // The global flow "D" selects pane 2; any other value, including empty, selects
                // pane 1.
                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D")
                {
                    this.CALLAZA_p_SboForm.PaneLevel = 2;
                }
                else
                {
                    this.CALLAZA_p_SboForm.PaneLevel = 1;
                }
                
                #endregion

                #region Init

                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EDATF", this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP());
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CCURR", this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                // Query 9 counts the parent's existing lines and the new line takes the next
                // number; with 4 existing lines CALLAZA_ECISR becomes 5.
                int callaza_iPocetRiadkov = this.CALLAZA_m_ParseInt(this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(this.callaza_i_sSelectPocetRiadkov.Replace("callaza_parameter", this.callaza_FDPOL_sIDHLA)));
                callaza_iPocetRiadkov = callaza_iPocetRiadkov + 1;

                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ECISR", callaza_iPocetRiadkov.ToString());
                // The declaration number comes from a global, while the parent key comes from the
                // parent form read during load.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EHLA", CALLAZA_GlobalVars.callaza_FDHLO_sCISHLA);
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOHLA", this.callaza_FDPOL_sIDHLA);
                string callaza_sMena = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDocLocalCurrency(callaza_FDPOL_sIDHLA);
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ECURS", callaza_sMena);

                // Values are copied only when a row is selected in the parent's CALLAZA_MHLZ
                // matrix.
                if (this.CALLAZA_p_Bussiness.CALLAZA_m_JeVybratyRiadokMatice(CALLAZA_GlobalVars.callaza_glo_FDHLZ, "CALLAZA_MHLZ"))
                {
                    this.CALLAZA_m_PrenesUdaje();
                }

                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Query 10, keyed by the global callaza_FDHLZ_sEHLA1, returns a row whose first column
        /// becomes CALLAZA_CCLST; an empty result throws and ends CALLAZA_m_LoadFormNew.
        /// </summary>
        private void CALLAZA_m_PrenesUdaje()
        {
            try
            {
                System.Data.DataTable dt = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectInfoPol.Replace("callaza_parameter", CALLAZA_GlobalVars.callaza_FDHLZ_sEHLA1));

                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CCLST", dt.Rows[0].ItemArray.GetValue(0).ToString());

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Opens CALLAZA_FZKUM modally through CreateForm with this form as its parent.
        /// </summary>
        private void CALLAZA_m_ActiveFormFZKUM()
        {
            try
            {
                // The cumulation form finds its source form and line key through this global and
                // through CALLAZA_p_IdPOLZ.
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = this.CALLAZA_p_SboForm.UniqueID;
                // CALLAZA_EHLA1@ holds the stored line key; it is captured before CreateForm so
                // the new form can read it during creation.
                this.callaza_i_sIdPOLZ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString();

                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZKUM", this, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Locks the form according to the parent's state. Everything is disabled first, then only
        /// the listed items are re-enabled. Navigation items ("CALLAZA_N...") and help buttons are
        /// always re-enabled, along with Close.
        /// </summary>
        private void CALLAZA_m_DisableItems()
        {
            try
            {
                // The list holds the items that stay enabled; Close ("2") is always on it.
                ArrayList callaza_alItemsOpravyLock = new ArrayList();
                callaza_alItemsOpravyLock.Add("2"); // Zavrieť

                foreach (Item callaza_item in this.CALLAZA_p_SboForm.Items)
                {
                    if (callaza_item.UniqueID.IndexOf("CALLAZA_N") > -1)
                    {
                        callaza_alItemsOpravyLock.Add(callaza_item.UniqueID);
                    }
                }

                // Prizvukovanie tlačidiel "Najčastejšie si pomôžete tým, že použijete..."
                foreach (Item callaza_item in this.CALLAZA_p_SboForm.Items)
                {
                    if (callaza_item.UniqueID.IndexOf("CALLAZA_BH") != -1)
                    {
                        callaza_alItemsOpravyLock.Add(callaza_item.UniqueID);
                    }
                }

                {
                    // With a CALLAZA_FDHLZ parent, a CALLAZA_CSTAV of "O" makes the line
                    // read-only: OK is not re-enabled, and only the base list plus optional button
                    // 12 remain usable.
                    if (this.callaza_i_sParentFormUID.IndexOf("CALLAZA_FDHLZ") != -1)
                    {
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_sParentFormUID, "CALLAZA_CSTAV").ToString() == "O")
                        {
                            this.CALLAZA_m_SwitchItemsEnable(this.CALLAZA_p_Bussiness.CALLAZA_m_AllItems(this.CALLAZA_p_Items), false);

                            // Zviditeľnenie Výber kumulácií
                            if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_HKUM").ToString().ToUpper() == "TRUE")
                            {
                                this.CALLAZA_p_Items["12"].CALLAZA_p_SboItem.Visible = true;
                                callaza_alItemsOpravyLock.Add("12");
                            }

                            this.CALLAZA_m_SwitchItemsEnable(callaza_alItemsOpravyLock, true);
                        }
                        else
                        {
                            // Otherwise OK is enabled, and the parent's function code picks the
                            // extra items. A code other than M, D, O or N adds nothing more.
                            callaza_alItemsOpravyLock.Add("1"); // OK

                            string callaza_sFunkcnyKod = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLZ, "CALLAZA_CFC").ToString();

                            switch (callaza_sFunkcnyKod)
                            {
                                // For "M" or "D" deletion stays allowed; the editable fields and
                                // template buttons are added only when the line's CALLAZA_EDEL is
                                // not "Y".
                                case "M":
                                case "D":
                                    {
                                        callaza_alItemsOpravyLock.Add("6"); // Vymazať položky

                                        string val_sDEL = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EDEL").ToString();

                                        if (val_sDEL != "Y")
                                        {
                                            callaza_alItemsOpravyLock.Add("5"); // Aktualizovat
                                            callaza_alItemsOpravyLock.Add("7"); // Vyber zo vzoru
                                            callaza_alItemsOpravyLock.Add("8"); // Uložiť akovzor
                                            callaza_alItemsOpravyLock.Add("CALLAZA_BCS"); // Vyber štátu
                                            callaza_alItemsOpravyLock.Add("CALLAZA_EKOD");  // Kod statu
                                            callaza_alItemsOpravyLock.Add("CALLAZA_CCLST"); // KLAZAR
                                            callaza_alItemsOpravyLock.Add("CALLAZA_CREG");  // REGER
                                            callaza_alItemsOpravyLock.Add("CALLAZA_CKPOV"); // KPOV
                                            callaza_alItemsOpravyLock.Add("CALLAZA_BC1");    // Dodací / Destinačný kód
                                            callaza_alItemsOpravyLock.Add("CALLAZA_BC2");    // Pôvodu / Dodacie podmienky
                                            callaza_alItemsOpravyLock.Add("CALLAZA_CDP");   // D
                                            callaza_alItemsOpravyLock.Add("CALLAZA_CDOPR"); // PREPRAVA
                                            callaza_alItemsOpravyLock.Add("CALLAZA_TDSC");  // POPIS
                                            callaza_alItemsOpravyLock.Add("CALLAZA_ESUMF"); // FAKTURACNA SUMA
                                            callaza_alItemsOpravyLock.Add("CALLAZA_CCURR");  // MENA
                                            callaza_alItemsOpravyLock.Add("CALLAZA_EDATF");  // DATUM FAKTURACNEJ SUMY
                                            callaza_alItemsOpravyLock.Add("CALLAZA_EHMOT");  // NETTO HMOTNOST
                                            callaza_alItemsOpravyLock.Add("CALLAZA_EMNOZ");  // DOPLNKOVA JEDNOTKA
                                        }

                                        break;
                                    }

                                // For "O" or "N" the state and code fields stay editable; deletion
                                // and template selection need CALLAZA_m_TestKumulaciePoloziek on
                                // the parent to return 0 or less.
                                case "O":
                                case "N":
                                    {
                                        callaza_alItemsOpravyLock.Add("5"); // Aktualizovat
                                        callaza_alItemsOpravyLock.Add("8"); // Uložiť akovzor
                                        callaza_alItemsOpravyLock.Add("CALLAZA_BCS"); // Vyber štátu
                                        callaza_alItemsOpravyLock.Add("CALLAZA_EKOD");  // Kod statu
                                        callaza_alItemsOpravyLock.Add("CALLAZA_CCLST"); // KLAZAR

                                        int callaza_iPOCP = this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(this.CALLAZA_p_SboApplication.Forms.Item(this.callaza_i_sParentFormUID));

                                        if (callaza_iPOCP <= 0)
                                        {
                                            callaza_alItemsOpravyLock.Add("6"); // Vymazať položky
                                            callaza_alItemsOpravyLock.Add("7"); // Vyber zo vzoru
                                        }

                                        // When CALLAZA_HKUM is "TRUE", amount, currency and date
                                        // stay locked and the cumulation button is shown;
                                        // otherwise those three fields are editable.
                                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_HKUM").ToString().ToUpper() == "TRUE")
                                        {
                                            this.CALLAZA_p_Items["12"].CALLAZA_p_SboItem.Visible = true;
                                            callaza_alItemsOpravyLock.Add("12");
                                        }
                                        else
                                        {
                                            callaza_alItemsOpravyLock.Add("CALLAZA_ESUMF");
                                            callaza_alItemsOpravyLock.Add("CALLAZA_CCURR");
                                            callaza_alItemsOpravyLock.Add("CALLAZA_EDATF");
                                        }
                                        
                                        break;
                                    }
                            }

                            // Disable-then-enable order matters: enabling first would be undone by
                            // the blanket disable.
                            this.CALLAZA_m_SwitchItemsEnable(this.CALLAZA_p_Bussiness.CALLAZA_m_AllItems(this.CALLAZA_p_Items), false);
                            this.CALLAZA_m_SwitchItemsEnable(callaza_alItemsOpravyLock, true);
                        }
                    }
                    else if (this.callaza_i_sParentFormUID.IndexOf("CALLAZA_FDOH") != -1)
                    {
                        // With a CALLAZA_FDOH parent only Close, navigation and help items stay
                        // enabled; with no recognised parent nothing is switched.
                        this.CALLAZA_m_SwitchItemsEnable(this.CALLAZA_p_Bussiness.CALLAZA_m_AllItems(this.CALLAZA_p_Items), false);
                        this.CALLAZA_m_SwitchItemsEnable(callaza_alItemsOpravyLock, true);
                    }

                    // All six toolbar icons are switched off whichever branch ran.
                    this.CALLAZA_m_SwitchToolBarIcons(false,
                                                  false,
                                                  false,
                                                  false,
                                                  false,
                                                  false);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region Uloženie dát

        /// <summary>
        /// Inserts the line in two steps: create the record to get its key, then write every form
        /// item into it. On success the form goes to OK mode, which the OK handler checks before it
        /// closes the form.
        /// </summary>
        private void CALLAZA_m_InsertPOL()
        {
            try
            {
                string callaza_sFieldPrimaryKey = "";
                CALLAZA_RecordResult callaza_rr = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(this.callaza_i_sUserTableName, ref callaza_sFieldPrimaryKey, null, null);

                if (callaza_rr.CALLAZA_p_IsError)
                {
                    // Failure to create the record leaves the form in add mode, so the caller sets
                    // "I" and the user can retry.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_rr.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
                else
                {
                    // The new key goes into the primary key item before the update, because
                    // CALLAZA_m_RecordUpdate targets that key.
                    this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = callaza_sFieldPrimaryKey;

                    this.CALLAZA_p_AdditiveValues.Clear();
                    // All items are written, not only the changed ones, because the record was
                    // created empty.
                    callaza_rr = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, this.CALLAZA_p_Items, this.CALLAZA_p_AdditiveValues);

                    if (callaza_rr.CALLAZA_p_IsError)
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_rr.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                    else
                    {
                        // The parent refresh is forced so the declaration's count and function
                        // code are recalculated right after the insert.
                        this.CALLAZA_m_ModeOk();
                        this.CALLAZA_m_RefreshFDHL(true);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes only the changed items to the record keyed by CALLAZA_EHLA1@, then forces a
        /// parent refresh on success.
        /// </summary>
        private void CALLAZA_m_UpdatePOL()
        {
            try
            {
                this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString();

                this.CALLAZA_p_AdditiveValues.Clear();
                CALLAZA_RecordResult callaza_rr = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, this.CALLAZA_p_Items.CALLAZA_p_ItemsChanged, this.CALLAZA_p_AdditiveValues);

                // The data supply is reloaded before the result is checked, so the form shows the
                // stored values even after a failed write.
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();

                if (callaza_rr.CALLAZA_p_IsError)
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_rr.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
                else
                {
                    this.CALLAZA_m_ModeOk();
                    this.CALLAZA_m_RefreshFDHL(true);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Query 11 counts the parent's lines. With 0 nothing happens and no message appears; with
        /// 1, a second confirmation deletes the declaration too; with more than 1 only this line is
        /// deleted.
        /// </summary>
        private void CALLAZA_m_DeletePOL()
        {
            try
            {
                int callaza_iPocetPoloziek = this.CALLAZA_m_ParseInt(this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(this.callaza_i_sSelectPocetPoloziek.Replace("callaza_parameter", this.callaza_FDPOL_sIDHLA)));

                if (callaza_iPocetPoloziek != 0)
                {
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_DeletePOL_01");
                    int callaza_iChooser = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");

                    // SAP's MessageBox returns the 1-based index of the button pressed, so 1 means
                    // the first (Yes) button.
                    if (callaza_iChooser == 1)
                    {
                        if (callaza_iPocetPoloziek == 1)
                        {
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_DeletePOL_02");
                            callaza_iChooser = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");

                            if (callaza_iChooser == 1)
                            {
                                this.CALLAZA_m_VymazPolozkuAjHlasenie();
                            }
                        }
                        else if (callaza_iPocetPoloziek > 1)
                        {
                            this.CALLAZA_m_VymazLenPolozku(callaza_iPocetPoloziek);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes the line and then its declaration with stored procedures chosen by the parent's
        /// function code; if the line deletion fails, the declaration is not touched.
        /// </summary>
        private void CALLAZA_m_VymazPolozkuAjHlasenie()
        {
            try
            {
                string callaza_sFc = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLZ, "CALLAZA_CFC").ToString();
                string callaza_sFcU = "";
                string callaza_sSpVH = "";
                string callaza_sSpVP = "";
                
                // "M" or "D" selects the Opr procedure pair and fallback code "D"; any other code
                // selects the plain pair and "N". The names are built as "sp_" + namespace prefix
                // + add-on code + suffix.
                switch (callaza_sFc)
                {
                    case "M":
                    case "D":
                        callaza_sSpVH = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprHlasenia";
                        callaza_sSpVP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprPolozky";
                        callaza_sFcU = "D";
                        break;

                    default:
                        callaza_sSpVH = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieHlasenia";
                        callaza_sSpVP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazaniePolozky";
                        callaza_sFcU = "N";
                        break;
                }

                CALLAZA_StoredProc callaza_spVH = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                ArrayList callaza_alParameters = new ArrayList();

                // Vymazanie operaciu polozky
                callaza_alParameters.Add(this.CALLAZA_m_ParseInt(this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString()));
                callaza_alParameters.Add("N");
                CALLAZA_ResultSP callaza_rSP = callaza_spVH.CALLAZA_m_RunSP(
                                                            callaza_sSpVP
                                                          , callaza_alParameters
                                                          );

                if (callaza_rSP.CALLAZA_p_IsError)
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_rSP.CALLAZA_p_ErrorMsg, 1, "", "", "");
                }
                else
                {
                    callaza_rSP = null;

                    // Vymazanie operaciu hlasenie
                    callaza_alParameters.Clear();
                    // The declaration procedure takes only the parent key, parsed to an int.
                    callaza_alParameters.Add(this.CALLAZA_m_ParseInt(this.callaza_FDPOL_sIDHLA));
                    callaza_rSP = callaza_spVH.CALLAZA_m_RunSP(
                                                            callaza_sSpVH
                                                          , callaza_alParameters
                                                          );
                    if (callaza_rSP.CALLAZA_p_IsError)
                    {
                        // When the declaration deletion fails, the parent form shows 0 lines and
                        // the fallback code; this form closes between the two messages, and the
                        // second one appends the procedure's error text.
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLZ, "CALLAZA_EPOCP", "0");
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLZ, "CALLAZA_CFC", callaza_sFcU);

                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_VymazPolozkuAjHlasenie_01");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                        this.CALLAZA_p_SboForm.Close();

                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_VymazPolozkuAjHlasenie_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg + "\r\n" + callaza_rSP.CALLAZA_p_ErrorMsg, 1, "", "", "");
                    }
                    else
                    {
                        // On success both this form and the parent declaration form are closed.
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_VymazPolozkuAjHlasenie_03");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                        this.CALLAZA_p_SboForm.Close();
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDHLZ).Close();
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes only this line and lowers the parent's displayed count by one. The passed count
        /// comes from query 11, so 3 becomes 2 on CALLAZA_EPOCP.
        /// </summary>
        private void CALLAZA_m_VymazLenPolozku(int callaza_a_iPOCP)
        {
            try
            {
                string callaza_sFc = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLZ, "CALLAZA_CFC").ToString();
                string callaza_sFD = "";
                string callaza_sSpVP = "";
                string callaza_sParUPoz = "";

                // "M" or "D" selects the Opr procedure with "N" as its second argument and
                // fallback code "D"; any other code selects the plain procedure with "Y" and
                // fallback "N".
                switch (callaza_sFc)
                {
                    case "M":
                    case "D":
                        callaza_sSpVP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprPolozky";
                        callaza_sParUPoz = "N";
                        callaza_sFD = "D";
                        break;

                    default:
                        callaza_sSpVP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazaniePolozky";
                        callaza_sParUPoz = "Y";
                        callaza_sFD = "N";
                        break;
                }

                CALLAZA_StoredProc callaza_spVH = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                ArrayList callaza_alParameters = new ArrayList();

                // Vymazanie operaciu polozky
                callaza_alParameters.Add(this.CALLAZA_m_ParseInt(this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString()));
                callaza_alParameters.Add(callaza_sParUPoz);
                CALLAZA_ResultSP callaza_rSP = callaza_spVH.CALLAZA_m_RunSP(
                                                            callaza_sSpVP
                                                          , callaza_alParameters
                                                          );

                if (callaza_rSP.CALLAZA_p_IsError)
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_rSP.CALLAZA_p_ErrorMsg, 1, "", "", "");
                }
                else
                {
                    callaza_a_iPOCP--;
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLZ, "CALLAZA_EPOCP", callaza_a_iPOCP.ToString());

                    // When the count reaches 0, the parent's function code is reset to the
                    // fallback chosen above.
                    if (callaza_a_iPOCP == 0)
                    {
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLZ, "CALLAZA_CFC", callaza_sFD);
                    }

                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_VymazLenPolozku_01");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    // The form closes only after a successful deletion; on error it stays open
                    // with the message shown.
                    this.CALLAZA_p_SboForm.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        /// <summary>
        /// Reloads the parent's matrix and writes the recalculated line count and function code to
        /// the parent record. It only runs while a parent is registered and its OK button is
        /// enabled.
        /// </summary>
        private void CALLAZA_m_RefreshFDHL(bool callaza_a_bForce)
        {
            try
            {
                if (CALLAZA_GlobalVars.callaza_glo_FDHLZ != "")
                {
                    SAPbouiCOM.Form callaza_sboForm = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDHLZ);

                    if (callaza_sboForm.Items.Item("1").Enabled)
                    {
                        // && binds tighter than ||, so this reads: forced, or (this form in OK
                        // mode and the parent in update mode).
                        if (callaza_a_bForce
                            || this.CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_OK_MODE
                            && (callaza_sboForm.Mode == SAPbouiCOM.BoFormMode.fm_UPDATE_MODE))
                        {
                            // parameter1 is replaced first; the two placeholder names differ in
                            // their last character, so each Replace hits only its own placeholder.
                            string callaza_sSelectMtx = this.callaza_i_sSelectMtx.Replace("callaza_parameter1", this.callaza_FDPOL_sIDHLA);
                            callaza_sSelectMtx = callaza_sSelectMtx.Replace("callaza_parameter2", this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(callaza_sboForm, "CALLAZA_MHLZ");
                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(callaza_sboForm, "CALLAZA_MHLZ", callaza_sSelectMtx);

                            // Výber Matice
                            this.CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(callaza_sboForm, "CALLAZA_MHLZ");

                            SAPbouiCOM.Matrix callaza_maMatrix = (SAPbouiCOM.Matrix)callaza_sboForm.Items.Item("CALLAZA_MHLZ").Specific;
                            callaza_maMatrix.AutoResizeColumns();

                            // The count and function code are read from the database, not from the
                            // form. With 2 lines and code "N" the stored code becomes "O"; other
                            // codes are kept.
                            int callaza_iPOCP = this.CALLAZA_p_Bussiness.CALLAZA_m_GetPocetPoloziek(this.callaza_FDPOL_sIDHLA);
                            string callaza_sFC = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFunkcnyKod(this.callaza_FDPOL_sIDHLA);

                            if (callaza_iPOCP > 0 && callaza_sFC == "N")
                            {
                                callaza_sFC = "O";
                            }

                            this.CALLAZA_m_RefreshFDHL_Form(callaza_sboForm, callaza_iPOCP.ToString(), callaza_sFC);
                            // The cumulation test runs again on the refreshed parent form after
                            // the write.
                            this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(callaza_sboForm);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Pomocná procedúra pre metódu CALLAZA_m_RefreshFDHL()
        /// </summary>
        /// <param name="callaza_a_sboForm"></param>
        /// <param name="callaza_a_sPOCP"></param>
        /// <param name="callaza_a_sFC"></param>
        private void CALLAZA_m_RefreshFDHL_Form(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sPOCP, string callaza_a_sFC)
        {
            try
            {
                // Writes through the CALLAZA_FDHLZ object's own data process, keyed by the parent
                // key. Only the additive values are written (items are null): count, function
                // code, date with "-" separators, time and seconds.
                this.callaza_i_clsFDHLZ.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = this.callaza_FDPOL_sIDHLA;
                this.callaza_i_clsFDHLZ.CALLAZA_p_AdditiveValues.Clear();
                this.callaza_i_clsFDHLZ.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_POCP", callaza_i_sUserTableNameParent, "U_CALLAZA_POCP", callaza_a_sPOCP);
                this.callaza_i_clsFDHLZ.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_FC", callaza_i_sUserTableNameParent, "U_CALLAZA_FC", callaza_a_sFC);
                this.callaza_i_clsFDHLZ.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_DAU", callaza_i_sUserTableNameParent, "U_CALLAZA_DAU", this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL("-"));
                this.callaza_i_clsFDHLZ.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_TIU", callaza_i_sUserTableNameParent, "U_CALLAZA_TIU", this.CALLAZA_p_Bussiness.CALLAZA_m_GetTime(true));
                this.callaza_i_clsFDHLZ.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_SCU", callaza_i_sUserTableNameParent, "U_CALLAZA_SCU", this.CALLAZA_p_Bussiness.CALLAZA_m_GetSeconds());

                CALLAZA_RecordResult callaza_rr = this.callaza_i_clsFDHLZ.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableNameParent, this.callaza_i_clsFDHLZ.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, null, this.callaza_i_clsFDHLZ.CALLAZA_p_AdditiveValues);
                
                // A failed write leaves the parent in update mode so it can be saved again;
                // success reloads the parent's data and sets it to OK mode.
                if (callaza_rr.CALLAZA_p_IsError)
                {
                    callaza_a_sboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_rr.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
                else
                {
                    this.callaza_i_clsFDHLZ.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                    this.callaza_i_clsFDHLZ.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
                    callaza_a_sboForm.Mode = SAPbouiCOM.BoFormMode.fm_OK_MODE;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region Validačné metódy

        /// <summary>
        /// The four checks short-circuit in order, so later checks are skipped after the first
        /// failure; the third uses the current validity condition and the fourth the TotalsAccuracy
        /// precision.
        /// </summary>
        private bool CALLAZA_m_Test()
        {
            bool callaza_bReturn = false;

            try
            {
                if (this.CALLAZA_p_Bussiness.CALLAZA_m_TestPOLZ1(this.CALLAZA_p_SboForm)
                    && this.CALLAZA_p_Bussiness.CALLAZA_m_TestPOLZ2(this.CALLAZA_p_SboForm)
                    && this.CALLAZA_p_Bussiness.CALLAZA_m_TestPOLZ3(this.CALLAZA_p_SboForm, this.callaza_i_sPlatnostCiselnika)
                    && this.CALLAZA_p_Bussiness.CALLAZA_m_TestCurrency(this, this.CALLAZA_p_SboForm, this.CALLAZA_m_ParseInt(callaza_i_sSumDec)))
                {
                    callaza_bReturn = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return callaza_bReturn;
        }

        #endregion

        #region Publikované metódy

        /// <summary>
        /// Used by forms opened from this one: reloads this line from the database, pushes the
        /// values into the items, redraws the form, and forces a parent refresh.
        /// </summary>
        public void CALLAZA_m_RefreshFromChildForm()
        {
            this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();

            this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshCurrentItemsValues();

            this.CALLAZA_p_SboForm.Update();
            this.CALLAZA_m_RefreshFDHL(true);
        }

        #endregion
    }
}
