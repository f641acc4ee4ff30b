/*
 * Lets the user pick source documents and their lines for a declaration open in a parent form,
 * then imports the chosen lines into it through stored procedures. The constructor binds the
 * parent and loads the query texts. Loading the form copies the declaration ID, CALLAZA_CTOK,
 * month and year from the parent, and every later handler uses those copies. Picking a type in
 * CALLAZA_CTYP fills the document matrix CALLAZA_MDOK, selecting documents fills the line matrix
 * CALLAZA_MPOL, and button 3 imports the selected lines one by one. After an import that counts as
 * successful, the dialog closes and the parent's lines and header totals are refreshed.
 */
using System;
using System.Collections;
using System.Data;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Hash;
using CALLAZA.Base.Matrix;
using CALLAZA.Base.Form;
using CALLAZA.Base.UserData;
using SAPbobsCOM;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Import dialog opened from a declaration form (CALLAZA_FDHLU, CALLAZA_FDHLCZ or
    /// CALLAZA_FDHLZ). It lists source documents in CALLAZA_MDOK and their lines in CALLAZA_MPOL,
    /// and imports the chosen lines into that declaration.
    /// </summary>
    public class CALLAZA_FZDOK : CALLAZA_Form
    {
        //--- Data fields
        private CALLAZA_AddOn callaza_i_clsAddOn = null;
        /// <summary>
        /// Set on the first resize event, once the starting layout has been stored in
        /// callaza_i_htResize. Later resize events restore from the table instead of adding to it,
        /// so Hashtable.Add never meets a key it already holds.
        /// </summary>
        private bool callaza_i_bResize = false;
        private string callaza_i_sFormName = "CALLAZA_FZDOK";
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Holds the item positions recorded on the first resize, keyed by item ID plus _T, _L, _H
        /// or _W. The _W entry holds the gap between the client width and the document matrix
        /// width, not a width.
        /// </summary>
        private System.Collections.Hashtable callaza_i_htResize = new System.Collections.Hashtable();
        /// <summary>
        /// Declaration ID read from the parent's CALLAZA_EOHLA@ item at load. It is the target of
        /// every imported line, the key for the header-totals query and the value passed when the
        /// dialog closes.
        /// </summary>
        private string callaza_i_sIDHla = "";
        /// <summary>
        /// This field and the next two are copied at load from the parent's CALLAZA_CTOK,
        /// CALLAZA_CMES and CALLAZA_CROK items and passed unchanged to the documents procedure. The
        /// month and year also feed the rate test before import.
        /// </summary>
        private string callaza_i_sTok = "";
        private string callaza_i_sMesiac = "";
        private string callaza_i_sRok = "";
        /// <summary>
        /// Taken from the parent's CALLAZA_p_Pob in the constructor and sent as the eighth
        /// parameter of the documents procedure. It stays empty when the parent matches none of the
        /// three declaration types.
        /// </summary>
        private string _sPob = "";
        /// <summary>
        /// At most one of these three is set, because the constructor's switch assigns only the one
        /// that matches the parent type.
        /// </summary>
        private CALLAZA_FDHLU callaza_i_clsFDHLU = null;
        private CALLAZA_FDHLCZ callaza_i_clsFDHLCZ = null;
        private CALLAZA_FDHLZ callaza_i_clsFDHLZ = null;
        //Zoznam validných DIC-ov
        private System.Collections.ArrayList _alPlatneICDPH = new System.Collections.ArrayList();
        //Zoznam neplatných DIC-ov
        private System.Collections.ArrayList _alNEPlatneICDPH = new System.Collections.ArrayList();
        //Zoznam DIC-ov na overenie
        private System.Collections.ArrayList _alNEOvereneICDPH = new System.Collections.ArrayList();

        /// <summary>
        /// Query 1. Its callaza_parameter is replaced by the current user, and its first value is
        /// the setting sent to both stored procedures.
        /// </summary>
        private string callaza_i_sSelectNAS = "";
        private string callaza_i_sSelectPolozky = "";
        /// <summary>
        /// Query 3, run with the declaration ID after a successful import. Its first row supplies
        /// the pocp, sumh and fc columns that are written back to the parent header.
        /// </summary>
        private string callaza_i_sSelectHlav = "";
        /// <summary>
        /// Query 4, the rate check for foreign-currency lines. callaza_parameter1 takes the
        /// currency, callaza_parameter4 and callaza_parameter5 both take the line's Col8 value, and
        /// a first value of 0 stops the import.
        /// </summary>
        private string callaza_i_sSelectPocetIOCK = "";
        /// <summary>
        /// Query 91, the source of the CALLAZA_CTYP combo values, with callaza_parameter replaced
        /// by the CALLAZA_CTOK value.
        /// </summary>
        private string callaza_i_sSelectVV_ISDO = "";

        /// <summary>
        /// The parent decides which declaration form is filled later. Every method that touches a
        /// parent checks CALLAZA_FDHLU first, then CALLAZA_FDHLZ, and otherwise uses CALLAZA_FDHLCZ.
        /// </summary>
        public CALLAZA_FZDOK(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Stored first because the query lookups below go through the CALLAZA_p_Bussiness and
            // CALLAZA_p_AddOn properties declared in this class, and both read this field.
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            if (this.CALLAZA_p_ParentObject != null)
            {
                // The match is on the full type name, so a parent of any other type leaves the
                // parent fields null and keeps the empty lists created above.
                switch (this.CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLU":
                        this.callaza_i_clsFDHLU = (CALLAZA_FDHLU)this.CALLAZA_p_ParentObject;
                        this._sPob = this.callaza_i_clsFDHLU.CALLAZA_p_Pob;
                        this._alPlatneICDPH = this.callaza_i_clsFDHLU.p_PlatneICDPH;
                        this._alNEPlatneICDPH = this.callaza_i_clsFDHLU.p_NEPlatneICDPH;
                        this._alNEOvereneICDPH = this.callaza_i_clsFDHLU.p_NEOvereneICDPH;
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLCZ":
                        this.callaza_i_clsFDHLCZ = (CALLAZA_FDHLCZ)this.CALLAZA_p_ParentObject;
                        this._sPob = this.callaza_i_clsFDHLCZ.CALLAZA_p_Pob;
                        this._alPlatneICDPH = this.callaza_i_clsFDHLCZ.p_PlatneICDPH;
                        this._alNEPlatneICDPH = this.callaza_i_clsFDHLCZ.p_NEPlatneICDPH;
                        this._alNEOvereneICDPH = this.callaza_i_clsFDHLCZ.p_NEOvereneICDPH;
                        break;
                    // This branch takes only the parent's CALLAZA_p_Pob. The three ID lists stay
                    // the empty ones from the field initializers, and the refresh path for this
                    // parent does not pass them on.
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLZ":
                        this.callaza_i_clsFDHLZ = (CALLAZA_FDHLZ)this.CALLAZA_p_ParentObject;
                        this._sPob = this.callaza_i_clsFDHLZ.CALLAZA_p_Pob;
                        break;
                    default:
                        break;
                }
            }

            // Each number picks a query from the SQL source file. Query 9 comes from the shared
            // CALLAZA_Bussiness file, the rest from this form's own file.
            this.callaza_i_sSelectNAS = ((CALLAZA_Bussiness)this.CALLAZA_p_Bussiness).CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            this.callaza_i_sSelectPolozky = ((CALLAZA_Bussiness)this.CALLAZA_p_Bussiness).CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_Bussiness" + this.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 9);
            this.callaza_i_sSelectHlav = ((CALLAZA_Bussiness)this.CALLAZA_p_Bussiness).CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            this.callaza_i_sSelectPocetIOCK = ((CALLAZA_Bussiness)this.CALLAZA_p_Bussiness).CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            this.callaza_i_sSelectVV_ISDO = ((CALLAZA_Bussiness)this.CALLAZA_p_Bussiness).CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 91);
        }

        /// <summary>
        /// Hides the base member with the add-on given to the constructor, so calls in this class,
        /// the constructor included, use that instance.
        /// </summary>
        new public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Hides the base member and reaches the business object through the add-on above, so it
        /// works as soon as the constructor has stored callaza_i_clsAddOn.
        /// </summary>
        new public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        //	Load a form
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Reads the parent's declaration values and fills the type combo. CALLAZA_m_LoadForm
            // rethrows its exceptions and there is no try here, so a failure leaves this handler
            // before the base load runs.
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Keeps the label and the line matrix at their first recorded positions and lets the
        /// document matrix follow the form width. Example: a client width of 600 with the document
        /// matrix 560 wide stores 40, so a later client width of 800 gives the matrix a width of
        /// 760, while its top, left and height stay as recorded.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (this.callaza_i_bResize)
                {
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDOK").Top = (int)this.callaza_i_htResize["CALLAZA_LDOK_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDOK").Left = (int)this.callaza_i_htResize["CALLAZA_LDOK_L"];

                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Top = (int)this.callaza_i_htResize["CALLAZA_MDOK_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Left = (int)this.callaza_i_htResize["CALLAZA_MDOK_L"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Height = (int)this.callaza_i_htResize["CALLAZA_MDOK_H"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Width = this.CALLAZA_p_SboForm.ClientWidth - (int)this.callaza_i_htResize["CALLAZA_MDOK_W"];

                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MPOL").Top = (int)this.callaza_i_htResize["CALLAZA_MPOL_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MPOL").Left = (int)this.callaza_i_htResize["CALLAZA_MPOL_L"];
                }
                else
                {
                    // The first resize only records the current layout; nothing is moved on this
                    // pass.
                    this.callaza_i_htResize.Add("CALLAZA_LDOK_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDOK").Top);
                    this.callaza_i_htResize.Add("CALLAZA_LDOK_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDOK").Left);

                    this.callaza_i_htResize.Add("CALLAZA_MDOK_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Top);
                    this.callaza_i_htResize.Add("CALLAZA_MDOK_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Left);
                    this.callaza_i_htResize.Add("CALLAZA_MDOK_H", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Height);
                    // Stored as the gap between form and matrix width, so the matrix later keeps
                    // the same right-hand margin whatever the form width.
                    this.callaza_i_htResize.Add("CALLAZA_MDOK_W", this.CALLAZA_p_SboForm.ClientWidth - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MDOK").Width);

                    this.callaza_i_htResize.Add("CALLAZA_MPOL_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MPOL").Top);
                    this.callaza_i_htResize.Add("CALLAZA_MPOL_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MPOL").Left);

                    this.callaza_i_bResize = true;
                }

                // Column widths are refit on every resize, on the recording pass as well as later
                // ones.
                this.CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_p_SboMatrix.AutoResizeColumns();
                this.CALLAZA_p_Matrixes["CALLAZA_MPOL"].CALLAZA_p_SboMatrix.AutoResizeColumns();
            }
            catch
            {
            }

            // Placed outside the try, so the base handler runs and assigns BubbleEvent even when
            // an item lookup above throws and the empty catch swallows it.
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        //	Click on a form
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_MDOK":
                        // Row 0 is the column title row. A click there makes that matrix the one
                        // the form settings apply to, while clicks on data rows leave the setting
                        // unchanged.
                        if (pVal.Row == 0)
                            this.CALLAZA_p_SboForm.Settings.MatrixUID = pVal.ItemUID;
                        break;

                    case "CALLAZA_MPOL":
                        if (pVal.Row == 0)
                            this.CALLAZA_p_SboForm.Settings.MatrixUID = pVal.ItemUID;
                        break;
                }
            }
            catch
            {
            }

            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        //	Called after the button or image elements are clicked
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    // Button 5 selects every document row and loads their lines at once, so the
                    // line matrix then holds the lines of all listed documents.
                    case "5":
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SelectMatrixRowsAll(this.CALLAZA_p_SboForm, "CALLAZA_MDOK");
                        this.CALLAZA_m_MigrateData();
                        break;

                    // Button 6 only selects every line row; the import still waits for button 3.
                    case "6":
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SelectMatrixRowsAll(this.CALLAZA_p_SboForm, "CALLAZA_MPOL");
                        break;

                    // A press inside the document matrix reloads the lines for whatever document
                    // rows are selected after the press.
                    case "CALLAZA_MDOK":
                        this.CALLAZA_m_MigrateData();
                        break;

                    // Button 3 imports only when CALLAZA_DEMO.CALLAZA_m_CheckDemo returns true.
                    // Otherwise the form is put back in OK mode and the message the check wrote to
                    // callaza_i_sErrMsg is shown.
                    case "3":
                        if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out this.callaza_i_sErrMsg))
                            this.CALLAZA_m_ImportPoloziekDokladov();
                        else
                        {
                            this.CALLAZA_m_ModeOk();
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                        }

                        break;
                }
            }
            catch
            {
            }

            // As in the other handlers, the base call follows the try so BubbleEvent is always
            // assigned.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        //	Called after a value in a combo changes
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Declared outside the try so the finally block can hand it to
            // CALLAZA_m_ReleaseDataTable whether or not the procedure call succeeded.
            System.Data.DataTable dtTemp = null;
            // Records whether this call froze the form, so the finally block unfreezes only what
            // it froze. Events from other items leave the form untouched.
            bool bFrozen = false;

            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_CTYP":
                        this.CALLAZA_p_SboForm.Freeze(true);
                        bFrozen = true;

                        // Flag D with the chosen type and the parent's period values returns the
                        // document list. A procedure error shows a message and yields null.
                        dtTemp = this.CALLAZA_m_ExecuteSP_DokladyPolozky("D", this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CTYP").ToString(), this.callaza_i_sTok, this.callaza_i_sMesiac, this.callaza_i_sRok);
                        this.CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(this.CALLAZA_p_SboForm, "CALLAZA_MDOK", dtTemp);
                        // The line matrix is cleared because its rows belonged to documents of the
                        // previously chosen type.
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(this.CALLAZA_p_SboForm, "CALLAZA_MPOL");
                        break;
                }
            }
            catch
            {
            }
            finally
            {
                if (bFrozen)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboForm.Update();
                }

                this.CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtTemp);
            }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        //	Called after the form is closed
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                SAPbouiCOM.Form clsForm = null;

                // The parent is chosen by the same U, Z, CZ test order used elsewhere, and
                // CALLAZA_m_BlokujHlasenie is called on its form with the declaration ID and
                // false.
                if (this.callaza_i_clsFDHLU != null)
                    clsForm = this.callaza_i_clsFDHLU.CALLAZA_p_SboForm;
                else if (this.callaza_i_clsFDHLZ != null)
                    clsForm = this.callaza_i_clsFDHLZ.CALLAZA_p_SboForm;
                else
                    clsForm = this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm;

                this.CALLAZA_p_Bussiness.CALLAZA_m_BlokujHlasenie(clsForm, this.callaza_i_sIDHla, false);
            }
            catch
            {
            }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off for this dialog.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                this.CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();

                // The four values come from items with the same IDs on each declaration form; only
                // the form they are read from differs.
                if (this.callaza_i_clsFDHLU != null)
                {
                    this.callaza_i_sIDHla = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                    this.callaza_i_sTok = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_CTOK").ToString();
                    this.callaza_i_sMesiac = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_CMES").ToString();
                    this.callaza_i_sRok = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_CROK").ToString();
                }
                else if (this.callaza_i_clsFDHLZ != null)
                {
                    this.callaza_i_sIDHla = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLZ.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                    this.callaza_i_sTok = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLZ.CALLAZA_p_SboForm, "CALLAZA_CTOK").ToString();
                    this.callaza_i_sMesiac = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLZ.CALLAZA_p_SboForm, "CALLAZA_CMES").ToString();
                    this.callaza_i_sRok = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLZ.CALLAZA_p_SboForm, "CALLAZA_CROK").ToString();
                }
                //INTRACZ
                else
                {
                    this.callaza_i_sIDHla = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_EOHLA@").ToString();
                    this.callaza_i_sTok = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_CTOK").ToString();
                    this.callaza_i_sMesiac = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_CMES").ToString();
                    this.callaza_i_sRok = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_CROK").ToString();
                }

                // The CALLAZA_CTOK value is escaped before it goes into query 91, so an apostrophe
                // in it cannot end the SQL string literal.
                string sSelect = this.callaza_i_sSelectVV_ISDO.Replace("callaza_parameter", CALLAZA_m_EscapeSql(this.callaza_i_sTok));
                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CTYP"].CALLAZA_p_SboComboBox, sSelect, true);                
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CTYP", "XX");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //Zdvojenie apostrofov v hodnote vkladanej do textu dotazu
        private static string CALLAZA_m_EscapeSql(string callaza_a_sValue)
        {
            // Null becomes an empty string. Otherwise each apostrophe is doubled, so a'b becomes
            // a''b and stays inside one quoted SQL or DataTable filter literal.
            if (callaza_a_sValue == null)
                return "";

            return callaza_a_sValue.Replace("'", "''");
        }

        //Migracia dat z hlavnej matrixu do detailu
        private void CALLAZA_m_MigrateData()
        {
            try
            {
                // Builds one DataTable filter from the selected document rows and keeps only the
                // matching lines from a fresh run of the procedure with flag P. With two rows
                // selected, say IDs 12 and 15 in tables T1 and T2, the filter is S_IDD2='12' AND
                // S_TABD2='T1' OR S_IDD2='15' AND S_TABD2='T2'. AND binds tighter than OR, so each
                // pair stays together.
                ArrayList alResult = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixSelectedRows(this.CALLAZA_p_SboForm, "CALLAZA_MDOK");
                int iTemp = alResult.Count;

                // With no document selected, the line matrix is left as it was.
                if (iTemp > 0)
                {
                    string sIDD2 = "", sTABD2 = "", sCondition = "", sAllConditions = "";
                    DataRow[] foundRows;
                    int iTemp1 = 0;

                    foreach (int iItem in alResult)
                    {
                        iTemp1++;
                        sIDD2 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MDOK", "Col1", iItem);
                        sTABD2 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MDOK", "Col8", iItem);
                        sCondition = "S_IDD2='" + CALLAZA_m_EscapeSql(sIDD2) + "' AND S_TABD2='" + CALLAZA_m_EscapeSql(sTABD2) + "'";

                        // iTemp1 counts the rows already handled, so every condition except the
                        // last is followed by OR.
                        if (iTemp != iTemp1)
                            sAllConditions = sAllConditions + sCondition + " OR ";
                        else
                            sAllConditions = sAllConditions + sCondition;
                    }
                    // The whole line set for the current type and period is fetched on each call
                    // and then filtered in memory by DataTable.Select.
                    foundRows = this.CALLAZA_m_ExecuteSP_DokladyPolozky("P", this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CTYP").ToString(), this.callaza_i_sTok, this.callaza_i_sMesiac, this.callaza_i_sRok).Select(sAllConditions);

                    this.CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataRowCollection(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", foundRows);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //Importovanie vybranych poloziek dokladov do detailov vydaja
        private void CALLAZA_m_ImportPoloziekDokladov()
        {
            try
            {
                // Imports the selected lines in matrix order, in three stages. First comes an
                // optional rate check that can stop everything before any import. Then there is
                // one procedure call per line, with errors shown as they occur. Finally, if the
                // outcome counts as success, the dialog closes and the parent is refreshed.
                ArrayList alResult = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixSelectedRows(this.CALLAZA_p_SboForm, "CALLAZA_MPOL");
                int iTemp = alResult.Count;

                if (iTemp > 0)
                {
                    string sSelect;
                    bool bKontrola = true;

                    //Test existencie kurzu pre vybrane doklady a datum menniceho kurzu pre IC SK
                    if (this.callaza_i_clsFDHLCZ != null && this.CALLAZA_p_Bussiness.CALLAZA_m_ManageColnyKurz(this.callaza_i_sRok, this.callaza_i_sMesiac))
                    {
                        // The check runs only for a CZ parent, and only when
                        // CALLAZA_m_ManageColnyKurz returns true for the period. Lines in the
                        // local currency are skipped, and the first foreign line whose query
                        // returns 0 ends the loop.
                        string sCurText, sPocIOCK;
                        foreach (int iItem in alResult)
                        {
                            sCurText = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col11", iItem);
                            if (sCurText != this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                            {
                                sPocIOCK = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col8", iItem);
                                sSelect = this.callaza_i_sSelectPocetIOCK.Replace("callaza_parameter1", CALLAZA_m_EscapeSql(sCurText));
                                sSelect = sSelect.Replace("callaza_parameter4", CALLAZA_m_EscapeSql(sPocIOCK));
                                sSelect = sSelect.Replace("callaza_parameter5", CALLAZA_m_EscapeSql(sPocIOCK));

                                // The first value is compared as text, so only an exact 0 blocks.
                                // Any other result, empty included, lets the line pass.
                                if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect) == "0")
                                {
                                    bKontrola = false;
                                    break;
                                }
                            }
                        }

                        // A failed check shows message _05 and returns before any line is
                        // imported.
                        if (!bKontrola)
                        {
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ImportPoloziekDokladov_05");
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                            return;
                        }
                    }

                    // The same user setting that the documents procedure uses is read again here
                    // and forwarded to every import call.
                    sSelect = this.callaza_i_sSelectNAS.Replace("callaza_parameter", CALLAZA_m_EscapeSql(CALLAZA_GlobalVars.callaza_glo_sPouzivatel));
                    string sSaveDateOINM = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);

                    //Ak nie je definovane ulozenie zdrojoveho datumu v ObjektInformationManager, tak defaulne "Nie"
                    if (sSaveDateOINM == "")
                        sSaveDateOINM = "N";

                    string sIDDokl = "", sIDPol = "", sTabDokl = "", sTabPol = "", sPriceOINM = "", sLine = "";
                    string sErrMsg;
                    // Counts failed lines; the count drives both the stop question and the success
                    // test after the loop.
                    int iPocetError = 0;

                    foreach (int iItem in alResult)
                    {
                        // Col1, Col2, Col13, Col12 and Col15 supply the document and line keys,
                        // their two tables and the price value, in the order the procedure takes
                        // them.
                        sIDDokl = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col1", iItem);
                        sIDPol = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col2", iItem);
                        sTabDokl = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col13", iItem);
                        sTabPol = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col12", iItem);
                        sPriceOINM = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col15", iItem);

                        // A failed line is reported at once with message _02. %par1% becomes the
                        // Col3 value and %par2% becomes Col14 plus one, so a stored 0 is shown as
                        // 1. The procedure's own error text follows on a new line.
                        if (!this.CALLAZA_m_ExecuteSP_ImportPolozkyDokladu(sIDDokl, sIDPol, sTabDokl, sTabPol, this.callaza_i_sIDHla, sSaveDateOINM, sPriceOINM, out sErrMsg))
                        {
                            iPocetError++;
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ImportPoloziekDokladov_02");
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col3", iItem));
                            sLine = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MPOL", "Col14", iItem);
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par2%", (this.CALLAZA_m_ParseInt(sLine) + 1).ToString());
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + "\r\n" + sErrMsg;
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");

                            //Dotaz ci chce ist dalej!
                            if (iPocetError == 5)
                            {
                                // The question is asked only at the fifth failure. Answering with
                                // the first button, labelled with CALLAZA_p_MessageYes, stops the
                                // loop; failures after the fifth are reported without asking
                                // again.
                                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ImportPoloziekDokladov_04");
                                if (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                                {
                                    // Stopping here leaves only the lines tried so far to be
                                    // counted below.
                                    iTemp = alResult.IndexOf(iItem) + 1;
                                    break;
                                }
                            }
                        }
                    }

                    // Success is reported when nothing failed, or when more than one line was
                    // tried and not all of them failed. For example, 3 selected with 1 failed
                    // counts as success, while 1 of 1 or 3 of 3 failed does not. If the loop
                    // stopped after the first 5 of 10 lines failed, it does not count as success.
                    if ((iPocetError != 0 && (iTemp != 1 && iTemp != iPocetError)) || iPocetError == 0)
                    {
                        //	Správne prešiel import údajov
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ImportPoloziekDokladov_01");
                        // The dialog's SAP form is closed first; the remaining steps only touch
                        // the parent form and the fields of this object.
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");

                        this.CALLAZA_p_SboForm.Close();

                        // Refreshes the parent's line grid or matrix for the declaration before
                        // its header totals are read.
                        this.CALLAZA_m_RefreshMatrix(this.callaza_i_sIDHla);

                        string sPOCP = "", sSUMH = "", sFC = "";
                        sSelect = this.callaza_i_sSelectHlav.Replace("callaza_parameter", CALLAZA_m_EscapeSql(this.callaza_i_sIDHla));

                        // An empty result from query 3 leaves the parent header as it was, with
                        // only the refresh above applied.
                        System.Data.DataTable dtTemp = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);

                        if (dtTemp.Rows.Count > 0)
                        {
                            sPOCP = dtTemp.Rows[0]["pocp"].ToString();
                            // The sum is converted from its SQL number text to the SAP display
                            // format before it is written; the count and fc are written as
                            // returned.
                            sSUMH = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dtTemp.Rows[0]["sumh"].ToString());
                            sFC = dtTemp.Rows[0]["fc"].ToString();

                            if (this.callaza_i_clsFDHLU != null)
                            {
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_EPOCP", sPOCP);
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_ESUMH", sSUMH);
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_CFC", sFC);

                                // When CALLAZA_HPob is visible, the import locks it together with
                                // CALLAZA_BPob, and CALLAZA_EPob is shown only if it holds a
                                // value.
                                if (this.callaza_i_clsFDHLU.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPob").Visible)
                                {
                                    this.callaza_i_clsFDHLU.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPob").Enabled = false;
                                    this.callaza_i_clsFDHLU.CALLAZA_p_SboForm.Items.Item("CALLAZA_BPob").Enabled = false;
                                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm, "CALLAZA_EPob").ToString() != "")
                                        this.callaza_i_clsFDHLU.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPob").Visible = true;
                                }

                                //nastavenie modu pre aktualizaciu poli celkovo a cena
                                this.callaza_i_clsFDHLU.CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
                            }
                            else if (this.callaza_i_clsFDHLZ != null)
                            {
                                // Same header update as for the CALLAZA_FDHLU parent, applied here
                                // to the CALLAZA_FDHLZ form.
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_clsFDHLZ.CALLAZA_p_SboForm, "CALLAZA_EPOCP", sPOCP);
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_clsFDHLZ.CALLAZA_p_SboForm, "CALLAZA_ESUMH", sSUMH);
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_clsFDHLZ.CALLAZA_p_SboForm, "CALLAZA_CFC", sFC);

                                if (this.callaza_i_clsFDHLZ.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPob").Visible)
                                {
                                    this.callaza_i_clsFDHLZ.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPob").Enabled = false;
                                    this.callaza_i_clsFDHLZ.CALLAZA_p_SboForm.Items.Item("CALLAZA_BPob").Enabled = false;
                                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLZ.CALLAZA_p_SboForm, "CALLAZA_EPob").ToString() != "")
                                        this.callaza_i_clsFDHLZ.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPob").Visible = true;
                                }

                                //nastavenie modu pre aktualizaciu poli celkovo a cena
                                this.callaza_i_clsFDHLZ.CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
                            }
                            else
                            {
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_EPOCP", sPOCP);
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_ESUMH", sSUMH);
                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_CFC", sFC);

                                if (this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPob").Visible)
                                {
                                    this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPob").Enabled = false;
                                    this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm.Items.Item("CALLAZA_BPob").Enabled = false;
                                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, "CALLAZA_EPob").ToString() != "")
                                        this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPob").Visible = true;
                                }

                                //nastavenie modu pre aktualizaciu poli celkovo a cena
                                this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
                            }
                        }
                        else
                        {
                            // Message _03 is shown when the outcome does not count as success; the
                            // dialog stays open with its current selection.
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ImportPoloziekDokladov_03");
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //Refresh hlavnej matrix-u a prepocitavanie hlavicky celkovych info po migracii poloziek
        private void CALLAZA_m_RefreshMatrix(string callaza_a_sEOHLA)
        {
            try
            {
                if (this.callaza_i_clsFDHLU != null)
                {
                    // The parent's data table, grid parameters and the three ID lists are passed.
                    // The lists go by ref, so the refresh may replace these fields, and
                    // CALLAZA_m_TestKumulaciePoloziek then runs on the refreshed form.
                    this.CALLAZA_p_Bussiness.m_RefreshGrid(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm, callaza_a_sEOHLA, "CALLAZA_GHLU", 1, this.callaza_i_clsFDHLU.p_DataTable, this.callaza_i_clsFDHLU.p_GridParam, ref this._alPlatneICDPH, ref this._alNEPlatneICDPH, ref this._alNEOvereneICDPH);
                    this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(this.callaza_i_clsFDHLU.CALLAZA_p_SboForm);
                }
                // The simplified declaration shows its lines in a matrix; the refresh tests the
                // accumulation itself.
                else if (this.callaza_i_clsFDHLZ != null)
                    this.CALLAZA_p_Bussiness.CALLAZA_m_RefreshMatrix(this.callaza_i_clsFDHLZ.CALLAZA_p_SboForm, callaza_a_sEOHLA, "CALLAZA_MHLZ");
                else
                {
                    this.CALLAZA_p_Bussiness.m_RefreshGrid(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm, callaza_a_sEOHLA, "CALLAZA_GHLCZ", 1, this.callaza_i_clsFDHLCZ.p_DataTable, this.callaza_i_clsFDHLCZ.p_GridParam, ref this._alPlatneICDPH, ref this._alNEPlatneICDPH, ref this._alNEOvereneICDPH);
                    this.CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(this.callaza_i_clsFDHLCZ.CALLAZA_p_SboForm);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //Spustanie CALLAZA_p_AddOn_sp_DokladyPolozky
        private System.Data.DataTable CALLAZA_m_ExecuteSP_DokladyPolozky(string callaza_a_sPriznak, string callaza_a_sSkrDokl, string callaza_a_sTok, string callaza_a_sMesiac, string callaza_a_sRok)
        {
            // Stays null when the procedure reports an error, and callers receive that null as the
            // result.
            System.Data.DataTable dtTemp = null;

            try
            {
                //pokial sa empty select vrati N
                string sSelect = this.callaza_i_sSelectNAS.Replace("callaza_parameter", CALLAZA_m_EscapeSql(CALLAZA_GlobalVars.callaza_glo_sPouzivatel));
                string sSaveDateOINM = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);

                //Ak nie je definovane ulozenia zdrojoveho datumu v ObjektInformationManagere, tak defaulne "N"
                if (sSaveDateOINM == "")
                    sSaveDateOINM = "N";

                // Runs the procedure named sp_ followed by the add-on's namespace prefix, its code
                // and _DokladyPolozky. It passes nine positional parameters: the flag, the type,
                // the three period values, the user setting, the local currency, _sPob and a fixed
                // 0.
                CALLAZA_StoredProc clsSP = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                ArrayList alParameters = new ArrayList();
                alParameters.Add(callaza_a_sPriznak);
                alParameters.Add(callaza_a_sSkrDokl);
                alParameters.Add(callaza_a_sTok);
                alParameters.Add(callaza_a_sMesiac);
                alParameters.Add(callaza_a_sRok);
                alParameters.Add(sSaveDateOINM);
                alParameters.Add(this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                alParameters.Add(this._sPob);
                alParameters.Add("0");

                //	Run stored procedures
                CALLAZA_ResultSP clsRes = clsSP.CALLAZA_m_RunSP("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DokladyPolozky", alParameters);

                // An error is shown as the code immediately followed by the message, with no
                // separator, and the method returns null instead of throwing.
                if (clsRes.CALLAZA_p_IsError)
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRes.CALLAZA_p_ErrorCode + clsRes.CALLAZA_p_ErrorMsg, 1, "", "", "");
                else
                    dtTemp = clsRes.CALLAZA_p_ResultTable;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dtTemp;
        }

        //Spustanie sp_..._ImportPolozkyDokladu
        private bool CALLAZA_m_ExecuteSP_ImportPolozkyDokladu(string callaza_a_sIDDokl, string callaza_a_sIDPol, string callaza_a_sTabDokl, string callaza_a_sTabPol, string callaza_a_sIDHla, string callaza_a_sCNAZ, string callaza_a_sPriceOINM, out string callaza_a_sErrMsg)
        {
            bool bReturn = true;
            callaza_a_sErrMsg = "";

            try
            {
                // Imports one line through the _ImportPolozkyDokladu procedure with thirteen
                // positional parameters. The caller's user setting arrives as callaza_a_sCNAZ, and
                // the last four are fixed as two pairs of empty text and 0.
                CALLAZA_StoredProc clsSP = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                ArrayList alParameters = new ArrayList();
                alParameters.Add(callaza_a_sIDDokl);
                alParameters.Add(callaza_a_sIDPol);
                alParameters.Add(callaza_a_sTabDokl);
                alParameters.Add(callaza_a_sTabPol);
                alParameters.Add(callaza_a_sIDHla);
                alParameters.Add(callaza_a_sCNAZ);
                alParameters.Add(this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                // The add-on's direct-rate switch is sent as Y or N.
                alParameters.Add(this.CALLAZA_p_AddOn.CALLAZA_p_DirectRate ? "Y" : "N");
                alParameters.Add(callaza_a_sPriceOINM);
                alParameters.Add("");
                alParameters.Add("0");
                alParameters.Add("");
                alParameters.Add("0");

                //	Run stored procedures
                CALLAZA_ResultSP clsRes = clsSP.CALLAZA_m_RunSP("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_ImportPolozkyDokladu", alParameters);

                // A procedure error returns false with a message. Code -1 goes through
                // m_GetSPErrorMsg, and any other code uses the result's own description.
                if (clsRes.CALLAZA_p_IsError)
                {
                    bReturn = false;
                    if (clsRes.CALLAZA_p_ErrorCode == "-1")
                        callaza_a_sErrMsg = this.CALLAZA_p_Bussiness.m_GetSPErrorMsg(clsRes.CALLAZA_p_ErrorCode, clsRes.CALLAZA_p_ErrorMsg, false);
                    else
                        callaza_a_sErrMsg = clsRes.CALLAZA_p_ErrorDescription;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bReturn;
        }
    }
}
