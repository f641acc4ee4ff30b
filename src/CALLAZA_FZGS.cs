/*
 * Lists the declarations for the month, year and unit chosen in three combo boxes, checks them,
 * and, when item "5" is pressed, exports them into a per-user directory. The output is a
 * semicolon-separated CSV file when the add-on country code is "CZ"; for any other code it is one
 * XML message per group, built in a DataSet read from an XSD. The press handler runs a chain of
 * gates (TestCount, KontrolaHlaseni, m_TestLimitRiadkov, m_VerifyDir), and their side effects fill
 * the declaration count, the message groups in _alSpravy and the target directory. Generation then
 * runs in a fixed order: the declaration lookup, ZistiINFO, the structure, header and item
 * builders, DataManipulation, the file writer and UpdateZaznamOSprave. These steps pass data
 * through shared fields, not parameters, so each step depends on the ones before it having filled
 * those fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Every event override below does its own work first and then calls the matching CALLAZA_Form
    /// handler last. That base call is what assigns the out BubbleEvent, so none of the overrides
    /// sets it themselves.
    /// </summary>
    public class CALLAZA_FZGS : CALLAZA_Form
    {
        #region Class: CALLAZA_FZGS
        #region Variables
        /// <summary>
        /// Used as the form key for valid-value loading in CALLAZA_m_FormLoadEvent and for every
        /// CALLAZA_Lang message lookup in this class, so the message codes must exist under this
        /// name.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FZGS";
        private CALLAZA_AddOn callaza_i_clsAddOn;
        private string callaza_i_sErrMsg = String.Empty;
        /// <summary>
        /// Table that gets one new record per exported message, created and filled in
        /// CALLAZA_m_DataManipulation. CALLAZA_m_UpdateZaznamOSprave names the same table with its
        /// own literal and does not use this field.
        /// </summary>
        private string callaza_i_sUserTableName = "CALLAZA_IOSPR";
        /// <summary>
        /// Table whose records are updated once per exported declaration with the message key and a
        /// status of "O".
        /// </summary>
        private string callaza_i_sUserTableNameFK = "CALLAZA_IOHLA";
        /// <summary>
        /// Holds the label positions captured on the first resize event, under three keys: the
        /// month label's top and left, and the year label's left.
        /// </summary>
        private Hashtable callaza_i_htResize = new Hashtable();
        /// <summary>
        /// False until the first resize has stored positions in callaza_i_htResize. After that,
        /// every resize restores the stored positions instead of adding them again.
        /// </summary>
        private bool callaza_i_bResize;
        /// <summary>
        /// Chooses the XSD and the header and item layout. It starts as "2" but is replaced in
        /// CALLAZA_m_LoadForm by the first value of query 14. "2" and "1" get the INSTAT root
        /// element; "0" gets empty item rows for declarations that have no items.
        /// </summary>
        private string _sSchema = "2";
        /// <summary>
        /// Running 1-based count of Item rows in the message being built. It is reset per XML
        /// group, and once per CSV run. CN8, NatureOfTransaction and DeliveryTerms rows are linked
        /// to Item rows by this value minus one.
        /// </summary>
        private int callaza_FZGS_iPorCisPol;
        /// <summary>
        /// Key of the message record that CALLAZA_m_RecordEstablish returns. It is written to
        /// U_CALLAZA_OSPR on each exported declaration and is exposed through CALLAZA_p_IdOSPR.
        /// </summary>
        private int callaza_FZGS_iMaxIDSprav;
        /// <summary>
        /// True while CALLAZA_m_LoadForm sets the combo values in code. During that time the
        /// combo-select handler skips its matrix refresh, and the load refreshes once itself at the
        /// end.
        /// </summary>
        private bool callaza_FZGS_bLoadFromMenu = true;
        /// <summary>
        /// Declaration count kept as text. CALLAZA_m_TestCount sets it, and
        /// CALLAZA_m_ZistiIDHlaseni may narrow it to one group's size. It bounds the declaration
        /// loops and is written as numberOfDeclarations and U_CALLAZA_POCH.
        /// </summary>
        private string callaza_FZGS_sPocetHlaseni = "";
        private string callaza_FZGS_sIDSJ = "";
        private string callaza_FZGS_sMaxIDSprav = "";
        /// <summary>
        /// Holds the highest message number as read by CALLAZA_m_ZistiINFO.
        /// CALLAZA_m_DataManipulation replaces it with max + 1 padded to 5 characters, and that
        /// padded value ends the export file name.
        /// </summary>
        private string callaza_FZGS_sMaxCisloSprav = "";
        private string callaza_FZGS_sVerziaAddon = "";
        /// <summary>
        /// Message name built in CALLAZA_m_ZistiINFO: "AA" followed by max number + 1 brought to 5
        /// characters. It is used as envelopeId and stored in U_CALLAZA_NAZS.
        /// </summary>
        private string callaza_FZGS_sNazovSpravy = "";
        /// <summary>
        /// Sum of the pocet1 and pocet2 columns from query 9 for the current declaration, written
        /// as totalNumberDetailedLines.
        /// </summary>
        private string callaza_FZGS_sPocetPoloziekPredKumulaciou = "";
        /// <summary>
        /// File name of the last export, without its directory.
        /// </summary>
        private string callaza_FZGS_sFileName = "";
        /// <summary>
        /// Full path of the last export. CALLAZA_m_UpdateZaznamOSprave stores it in U_CALLAZA_SUB.
        /// </summary>
        private string callaza_FZGS_sExportFileName = "";
        /// <summary>
        /// The year and month are the combo texts read in CALLAZA_m_RefreshMatrix. They feed SQL
        /// parameters, file and folder names and, after int.Parse, the year-dependent output rules,
        /// so the year combo must hold a number.
        /// </summary>
        private string callaza_i_sRok = "";
        private string callaza_i_sMes = "";
        /// <summary>
        /// Export root directory. m_VerifyDir clears it and sets it again only once the directory
        /// exists or has been created.
        /// </summary>
        private string _sDir = "";
        /// <summary>
        /// The message being built: XSD-defined tables for XML, or a single "Item" table with one
        /// "line" column for CSV. It is recreated for each XML group and for each CSV run.
        /// </summary>
        private DataSet callaza_FZGS_dsDataOut;
        /// <summary>
        /// One row per declaration to export, holding party, contact and declaration fields. The
        /// declaration loops index into it by position.
        /// </summary>
        private System.Data.DataTable callaza_FZGS_dtIOHLAInfo;
        /// <summary>
        /// Item rows of the declaration currently being processed. Each call to the item loops
        /// replaces it.
        /// </summary>
        private System.Data.DataTable callaza_FZGS_dtIOHLA1;
        /// <summary>
        /// Message groups for the XML path. Each entry is a "|"-joined list of "NNNNNNN:key"
        /// tokens: a 7-digit zero-padded item count and a declaration key from the matrix's Col1.
        /// </summary>
        private ArrayList _alSpravy = new ArrayList();
        /// <summary>
        /// The fields from here down hold SQL templates loaded once in the constructor. Each call
        /// site copies a template and replaces its callaza_parameter placeholders with values,
        /// leaving the stored template unchanged.
        /// </summary>
        private string callaza_i_sSelectList = "";
        private string callaza_i_sSelectIONAS_SJ = "";
        private string callaza_i_sSelectIONAS_Dir = "";
        private string callaza_i_sSelectTestCount = "";
        private string callaza_i_sSelectZistiINFO = "";
        private string callaza_i_sSelectPocPolKum = "";
        private string callaza_i_sSelectPocPol = "";
        private string callaza_i_sSelectPol = "";
        private string callaza_i_sSelectPrijOdosSJ = "";
        private string _sSelectInfoHlav = "";
        private string _sSelectNAS = "";
        private string callaza_i_sSelectSJID = "";
        private string callaza_i_sSelectHLA1 = "";
        private string callaza_i_sSelectVV_OSJ_SK = "";
        private string callaza_i_sSelectVV_OSJ_CZ = "";
        #endregion
        #region Constructors
        /// <summary>
        /// Loads the SQL templates by index from the form's SQL source file. The indices used are
        /// 1–4, 6, 9–14, 21 and 25–27, and each template keeps its placeholders until use.
        /// </summary>
        public CALLAZA_FZGS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Each template is looked up by its index in CALLAZA_p_SqlSourceFileName. If an index
            // is moved in that file, the field here must be changed to match.
            callaza_i_sSelectList = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectIONAS_SJ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectIONAS_Dir = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectTestCount = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectZistiINFO = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectPocPolKum = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 9);
            callaza_i_sSelectPocPol = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 10);
            callaza_i_sSelectPol = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 11);
            callaza_i_sSelectPrijOdosSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 12);
            _sSelectInfoHlav = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 13);
            _sSelectNAS = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 14);
            callaza_i_sSelectSJID = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 21);
            callaza_i_sSelectHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 25);
            callaza_i_sSelectVV_OSJ_SK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 26);
            callaza_i_sSelectVV_OSJ_CZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 27);
        }
        #endregion
        #region Properties
        /// <summary>
        /// The add-on instance passed to the constructor. Forms opened from here receive this form
        /// as their parent.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }
        /// <summary>
        /// Goes through the add-on on every access. It is already used in the constructor, so the
        /// add-on must be fully set up before the form is created.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return (this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness);
            }
        }
        /// <summary>
        /// Exposes the message record key as text. It reads "0" until CALLAZA_m_DataManipulation
        /// has stored a record.
        /// </summary>
        public string CALLAZA_p_IdOSPR
        {
            get
            {
                return callaza_FZGS_iMaxIDSprav.ToString();
            }
        }
        #endregion
        #region Methods
        #region CALLAZA EVENTS
        /// <summary>
        /// Fills the month and unit combos, then sets defaults and the matrix through
        /// CALLAZA_m_LoadForm before the base load runs. The global form id is set first so other
        /// code can find this form while it loads.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_GlobalVars.callaza_glo_FZGS = CALLAZA_p_SboForm.UniqueID;
            // The month values are looked up by this form's name and item id, not by a SQL
            // template.
            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CMES", false);
            // The unit combo uses query 27 for country code "CZ" and query 26 for every other
            // code.
            if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
            {
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CSJ"].CALLAZA_p_SboComboBox, callaza_i_sSelectVV_OSJ_CZ, false);
            }else{
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CSJ"].CALLAZA_p_SboComboBox, callaza_i_sSelectVV_OSJ_SK, false);
            }
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// The first resize only records where the month and year labels sit. Every later resize
        /// moves both labels back to those positions and puts each combo just right of its label,
        /// with all four on the month label's top line.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The flag makes Hashtable.Add run only once. A second Add with the same key would
                // throw, and the empty catch below would then skip every later layout step.
                if (callaza_i_bResize)
                {
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LMES").Top = (int)callaza_i_htResize["CALLAZA_LMES_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LMES").Left = (int)callaza_i_htResize["CALLAZA_LMES_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CMES").Top = (int)callaza_i_htResize["CALLAZA_LMES_T"];
                    // The combo's left edge is computed from its label's current left plus width,
                    // so a label width change moves the combo with it.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CMES").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LMES").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LMES").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LROK").Top = (int)callaza_i_htResize["CALLAZA_LMES_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LROK").Left = (int)callaza_i_htResize["CALLAZA_LROK_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CROK").Top = (int)callaza_i_htResize["CALLAZA_LMES_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_CROK").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LROK").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LROK").Width;
                }
                else
                {
                    callaza_i_htResize.Add("CALLAZA_LMES_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LMES").Top);
                    callaza_i_htResize.Add("CALLAZA_LMES_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LMES").Left);
                    callaza_i_htResize.Add("CALLAZA_LROK_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LROK").Left);
                    callaza_i_bResize = true;
                }
            }
            catch { }
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Activating this form makes it the one the global points at again, so the got-focus
        /// handler tracks focus here.
        /// </summary>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FZGS = CALLAZA_p_SboForm.UniqueID;
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Clearing the global on close stops CALLAZA_m_GOT_FOCUS_BeforeActionFALSE from recording
        /// focused items for this form.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FZGS = "";
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Any change of month, year or unit reloads the matrix, except during CALLAZA_m_LoadForm,
        /// which sets these combos in code and refreshes once itself.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_CMES":
                case "CALLAZA_CROK":
                case "CALLAZA_CSJ":
                    if (!callaza_FZGS_bLoadFromMenu)
                    {
                        CALLAZA_m_RefreshMatrix();
                    }
                    break;
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Item "5" starts the export. The gates are joined with &amp;&amp;, so each later gate
        /// runs only if every earlier gate passed. This matters because the later gates show
        /// message boxes, open or close forms, and fill _alSpravy.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "5")
            {
                // Groups from an earlier press are dropped here, because m_TestLimitRiadkov only
                // ever adds to the list.
                _alSpravy.Clear();
                // CALLAZA_m_TestCount must run first because it stores the count that the "0" test
                // reads. If any gate fails, nothing is written and the form stays open.
                if (CALLAZA_m_TestCount() && (callaza_FZGS_sPocetHlaseni != "0" && CALLAZA_m_KontrolaHlaseni() && m_TestLimitRiadkov()))
                {
                    try
                    {
                        if (m_VerifyDir())
                        {
                            // CZ takes the single-file CSV path. Every other code takes the
                            // grouped XML path, which writes only when m_TestLimitRiadkov has
                            // filled _alSpravy.
                            if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                            {
                                CALLAZA_m_GenerateCSV();
                            }else{
                                CALLAZA_m_GenerateXML();
                            }
                        }
                    }
                    catch { }
                }
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Row 0 is excluded, so only data rows react. The Col1 value of the clicked row is handed
        /// to CALLAZA_m_OpenFDHL together with this form.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "CALLAZA_MHLA" && pVal.Row > 0)
            {
                string strResult = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, pVal.ItemUID, "Col1", pVal.Row);
                CALLAZA_p_Bussiness.CALLAZA_m_OpenFDHL(strResult, this);
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Focus is recorded as CALLAZA_p_FocusedItem only while the global form id is set, that
        /// is, between load or activate and close.
        /// </summary>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (CALLAZA_GlobalVars.callaza_glo_FZGS != "")
            {
                base.CALLAZA_p_FocusedItem = base.CALLAZA_p_Items[pVal.ItemUID];
            }
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion
        #region CALLAZA METHODS
        /// <summary>
        /// Prepares a value for splicing into a SQL template: null becomes an empty string, and
        /// each single quote is doubled. For example, a'b becomes a''b.
        /// </summary>
        private static string m_SqlValue(string a_sValue)
        {
            return a_sValue == null ? "" : a_sValue.Replace("'", "''");
        }
        /// <summary>
        /// Sets the default period and unit, reads the schema code and fills the matrix, with the
        /// form frozen meanwhile. callaza_FZGS_bLoadFromMenu is turned off only after the combos
        /// are set, so combo events raised during setup do not reload the matrix.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            string sTemp = "";
            try
            {
                // All six toolbar icons are turned off, because this form has no record
                // navigation.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                this.CALLAZA_p_SboForm.Freeze(true);
                // The month comes from the business helper as text. It decides the year below and
                // also becomes the month combo's value.
                callaza_i_sMes = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_VratAktaulnyMesiacMinus1();
                // When the month is "12", the default year is the current year minus one, so the
                // month and year defaults point to the same period.
                if (callaza_i_sMes == "12")
                {
                    callaza_i_sRok = (CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_VratAktualnyRok() - 1).ToString();
                }else{
                    callaza_i_sRok = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_VratAktualnyRok().ToString();
                }
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CMES", (Object)callaza_i_sMes);
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CROK", (Object)callaza_i_sRok);
                // Query 2 is run with the user name, and its first value becomes the default unit.
                sTemp = callaza_i_sSelectIONAS_SJ.Replace("callaza_parameter1", m_SqlValue(CALLAZA_GlobalVars.callaza_glo_sPouzivatel));
                sTemp = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sTemp);
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CSJ", (Object)sTemp);
                sTemp = _sSelectNAS;
                // Query 14 decides _sSchema for every export from this form instance. Without it,
                // the field keeps its initial "2".
                _sSchema = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sTemp);
                // The refresh reads the month, year and unit back from the combos just set. That
                // way callaza_i_sMes and callaza_i_sRok hold the combo texts, not the helper's
                // values.
                CALLAZA_m_RefreshMatrix();
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboForm.Update();
                callaza_FZGS_bLoadFromMenu = false;
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }
        /// <summary>
        /// Rebuilds the declaration matrix from query 1, using the language and the month, year and
        /// unit chosen on the form. It also refreshes callaza_i_sMes and callaza_i_sRok, which the
        /// export steps read later.
        /// </summary>
        private void CALLAZA_m_RefreshMatrix()
        {
            string sTemp = "";
            try
            {
                callaza_i_sMes = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CMES").ToString();
                callaza_i_sRok = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CROK").ToString();
                // The placeholders are callaza_parameter1 for the message language, 2 for the
                // month, 3 for the year and 4 for the unit.
                sTemp = callaza_i_sSelectList.Replace("callaza_parameter1", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
                sTemp = sTemp.Replace("callaza_parameter2", m_SqlValue(callaza_i_sMes));
                sTemp = sTemp.Replace("callaza_parameter3", m_SqlValue(callaza_i_sRok));
                sTemp = sTemp.Replace("callaza_parameter4", m_SqlValue(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CSJ").ToString()));
                // The matrix is cleared before filling so rows from the previous period do not
                // remain. Selection mode and column widths are then reset for the new data.
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(this.CALLAZA_p_SboForm, "CALLAZA_MHLA");
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(this.CALLAZA_p_SboForm, "CALLAZA_MHLA", sTemp);
                CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(this.CALLAZA_p_SboForm, "CALLAZA_MHLA");
                this.CALLAZA_p_Matrixes["CALLAZA_MHLA"].CALLAZA_p_SboMatrix.AutoResizeColumns();
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }
        /// <summary>
        /// Writes one XML file per entry in _alSpravy. Each group gets its own message number,
        /// record, file and confirmation, and the form closes after the last group. If _alSpravy is
        /// empty, only item "5" is disabled and the form stays open.
        /// </summary>
        private void CALLAZA_m_GenerateXML()
        {
            try
            {
                // Item "5" is disabled before any work, so a second press cannot start another
                // export while this one runs.
                CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(this.CALLAZA_p_SboForm, "5");
                if (_alSpravy.Count > 0)
                {
                    string[] arrayS;
                    ArrayList callaza_i_alOHLA = new ArrayList();
                    for (int r = 0; r < _alSpravy.Count; r++)
                    {
                        // Item numbering starts again at zero for each group, because each group
                        // is a separate DataSet and a separate file.
                        callaza_FZGS_iPorCisPol = 0;
                        callaza_i_alOHLA.Clear();
                        // Each group entry holds tokens such as "0000012:K". Substring(8) drops
                        // the 7 digits and the colon, leaving the declaration key "K" that
                        // CALLAZA_m_ZistiIDHlaseni matches against.
                        arrayS = _alSpravy[r].ToString().Split(new char[] {'|'});
                        for (int i = 0; i < arrayS.Length; i++)
                        {
                            callaza_i_alOHLA.Add(arrayS[i].Substring(8));
                        }
                        // This narrows callaza_FZGS_dtIOHLAInfo and callaza_FZGS_sPocetHlaseni to
                        // the declarations of this group. Every step below reads those fields, so
                        // this call must come first.
                        CALLAZA_m_ZistiIDHlaseni(ref callaza_i_alOHLA);
                        // ZisisINFO
                        CALLAZA_m_ZistiINFO();
                        // The DataSet is rebuilt from the XSD for each group, and the header and
                        // declarations are then appended to it. CALLAZA_m_DataManipulation stores
                        // the message record before the file is written.
                        CALLAZA_m_VytvorStrukturuXML();
                        CALLAZA_m_NaplnHlavickuSpravy();
                        CALLAZA_m_OpakujPreKazdeHlasenie();
                        CALLAZA_m_DataManipulation();
                        // The record's file path is set and the user is told only when the file is
                        // written. A failure inside throws, which ends the loop.
                        if (CALLAZA_m_VytvorXMLSubor())
                        {
                            CALLAZA_m_UpdateZaznamOSprave();
                            base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_GenerateXML_01");
                            // With several groups, the confirmation ends with " #" and the 1-based
                            // group number, for example " #2". A single group gets a full stop
                            // instead.
                            if (_alSpravy.Count > 1)
                            {
                                callaza_i_sErrMsg = callaza_i_sErrMsg + " #" + (r + 1).ToString();
                            }else{
                                callaza_i_sErrMsg = callaza_i_sErrMsg + ".";
                            }
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                            // The message list form is opened once per written group while this
                            // form is still open.
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSPR", this);
                        }
                    }
                    // This runs only after every group has been processed, so the form stays open
                    // through all the message boxes.
                    this.CALLAZA_p_SboForm.Close();
                }
            }
            catch (Exception exc)
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText(exc.Message, BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Error);
                throw (exc);
            }
        }
        /// <summary>
        /// Runs query 4 for the chosen unit, month and year and stores its first value in
        /// callaza_FZGS_sPocetHlaseni. It returns false and shows a message only when that value is
        /// exactly "0".
        /// </summary>
        private bool CALLAZA_m_TestCount()
        {
            bool bResult = true;
            try
            {
                // These placeholders use the parenthesized form callaza_parameter(U_CALLAZA_…).
                // Query 4 must use the same spelling as the other parenthesized templates.
                string sTemp = callaza_i_sSelectTestCount.Replace("callaza_parameter(U_CALLAZA_OSJ)", m_SqlValue(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CSJ").ToString()));
                sTemp = sTemp.Replace("callaza_parameter(U_CALLAZA_MES)", m_SqlValue(callaza_i_sMes));
                sTemp = sTemp.Replace("callaza_parameter(U_CALLAZA_ROK)", m_SqlValue(callaza_i_sRok));
                callaza_FZGS_sPocetHlaseni = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sTemp);
                // The comparison is on text, so any value other than "0", even one that is not a
                // number, counts as a pass here.
                if (callaza_FZGS_sPocetHlaseni == "0")
                {
                    bResult = false;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestCount_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch (Exception exc)
            {
                throw (exc);
            }
            return bResult;
        }
        /// <summary>
        /// Checks every matrix row with m_TestX, tallies the outcome, and asks the user to confirm;
        /// the answers decide the result. On success, units whose U_CALLAZA_PRIJ or U_CALLAZA_ODOS
        /// is "2" also go through CALLAZA_m_ManageZjedHlas from year 2013 on, and that call sets
        /// the final result.
        /// </summary>
        private bool CALLAZA_m_KontrolaHlaseni()
        {
            bool bResult = true;
            System.Data.DataTable dtTemp = null;
            try
            {
                string callaza_i_sTemp;
                bool bTemp;
                int callaza_i_iChecked = 0;
                int callaza_i_iUnChecked = 0;
                ArrayList callaza_i_alOHLA = new ArrayList();
                // The first matrix on the form is taken to be the declaration list. Its rows are
                // 1-based, and Col1 holds the key that is passed to m_TestX.
                for (int r = 1; r <= this.CALLAZA_p_Matrixes[0].CALLAZA_m_RowsCount(); r++)
                {
                    callaza_i_sTemp = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, this.CALLAZA_p_Matrixes[0].CALLAZA_p_MatrixUID, "Col1", r);
                    // A row fails the check when m_TestX returns false. In that case a check form
                    // may be open, its key is kept in callaza_glo_FDKON, and it is numbered with
                    // the matrix row.
                    bTemp = CALLAZA_p_Bussiness.m_TestX(callaza_i_sTemp, "0", "H", false);
                    // The flag is ANDed, not returned early, so every row is tested. Each failing
                    // row can then open its own check form, and those forms are counted below.
                    bResult &= bTemp;

                    // When callaza_glo_FDKON is empty, the failure still counts against the
                    // result, but there is no form to number, count or close later.
                    if (!bTemp && CALLAZA_GlobalVars.callaza_glo_FDKON != "")
                    {
                        callaza_i_alOHLA.Add(CALLAZA_GlobalVars.callaza_glo_FDKON);
                        Form frmDKON = CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDKON);
                        // For example, a failure on row 3 gets " #3" added to the check form's
                        // title, so several open check forms can be told apart.
                        frmDKON.Title += " #" + r.ToString();
                        Matrix matMKON = (Matrix)(frmDKON.Items.Item("CALLAZA_MKON").Specific);
                        // Counts the Col2 cells of each check form that read "CH" and those that
                        // do not, summed over all failing rows. Only whether the "CH" count is
                        // above zero is used afterwards.
                        for (int i = 1; i <= matMKON.RowCount; i++)
                        {
                            if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(matMKON, "Col2", i) == "CH")
                            {
                                callaza_i_iChecked++;
                            }
                            else
                            {
                                callaza_i_iUnChecked++;
                            }
                        }
                    }
                }

                // When every row passes, a single Yes/No question decides the result; button 1,
                // Yes, means continue.
                if (bResult)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_KontrolaHlaseni_01");
                    bResult = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1);
                }
                else
                {
                    // On failures, message 02 is shown if any check form row read "CH", and
                    // message 03 otherwise. The result stays false unless the user answers Yes to
                    // that message and then also Yes to message 01.
                    if (callaza_i_iChecked > 0)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_KontrolaHlaseni_02");
                        if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_KontrolaHlaseni_01");
                            bResult = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1);
                        }
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_KontrolaHlaseni_03");
                        if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_KontrolaHlaseni_01");
                            bResult = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1);
                        }
                    }

                    // The check forms are closed only if the user chose to go on. A form the user
                    // already closed makes Item() throw, and that is ignored so the other forms
                    // still close.
                    if (bResult)
                    {
                        for (int i = 0; i < callaza_i_alOHLA.Count; i++)
                        {
                            try
                            {
                                CALLAZA_p_SboApplication.Forms.Item(callaza_i_alOHLA[i].ToString()).Close();
                            }
                            catch { }
                        }
                    }
                }

                // Runs only when the earlier confirmations succeeded. Query 12 reads the unit's
                // U_CALLAZA_PRIJ and U_CALLAZA_ODOS, and only the first returned row is used.
                if (bResult)
                {
                    string sOSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CSJ").ToString();
                    dtTemp = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPrijOdosSJ.Replace("callaza_parameter(U_CALLAZA_OSJ)", m_SqlValue(sOSJ)));
                    if (dtTemp != null && dtTemp.Rows.Count > 0)
                    {
                        // A value of "2" in either column, together with year 2013 or later, hands
                        // the final decision to CALLAZA_m_ManageZjedHlas through its out
                        // parameter. In every other case the result stays true.
                        if (dtTemp.Rows[0]["U_CALLAZA_PRIJ"].ToString() == "2" || dtTemp.Rows[0]["U_CALLAZA_ODOS"].ToString() == "2")
                        {
                            // The year is read from the combo box here, not from callaza_i_sRok.
                            if (base.CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CROK").ToString()) >= 2013)
                            {
                                CALLAZA_p_Bussiness.CALLAZA_m_ManageZjedHlas(false, true, true, out bResult);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw (exc);
            }
            finally
            {
                // Uvolnenie pamate
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtTemp);
            }
            return bResult;
        }
        /// <summary>
        /// CALLAZA_m_ZistiIDHlaseni
        /// </summary>
        private void CALLAZA_m_ZistiIDHlaseni(ref ArrayList a_alOHLA)
        {
            try
            {
                string sTemp = "";
                sTemp = callaza_i_sSelectSJID.Replace("callaza_parameter(U_CALLAZA_MES)", m_SqlValue(callaza_i_sMes));
                sTemp = sTemp.Replace("callaza_parameter(U_CALLAZA_ROK)", m_SqlValue(callaza_i_sRok));
                sTemp = sTemp.Replace("callaza_parameter(U_CALLAZA_OSJ)", m_SqlValue(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CSJ").ToString()));
                // Query 21 turns the chosen unit into an id. If that id is empty, only a message
                // is shown, and callaza_FZGS_dtIOHLAInfo and the count keep the values they had
                // before.
                callaza_FZGS_sIDSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sTemp);
                if (callaza_FZGS_sIDSJ != "")
                {
                    // The unit id goes into query 13 as it is, without m_SqlValue, because it came
                    // from the database query above.
                    this.callaza_FZGS_dtIOHLAInfo = new System.Data.DataTable();
                    sTemp = _sSelectInfoHlav.Replace("callaza_parameter(U_CALLAZA_MES)", m_SqlValue(callaza_i_sMes));
                    sTemp = sTemp.Replace("callaza_parameter(U_CALLAZA_ROK)", m_SqlValue(callaza_i_sRok));
                    sTemp = sTemp.Replace("callaza_parameter(U_CALLAZA_OSJ)", callaza_FZGS_sIDSJ);
                    callaza_FZGS_dtIOHLAInfo = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sTemp);
                    Hashtable htOHLA = new Hashtable();
                    if (callaza_FZGS_dtIOHLAInfo != null && callaza_FZGS_dtIOHLAInfo.Rows.Count > 0)
                    {
                        for (int r = 0; r < callaza_FZGS_dtIOHLAInfo.Rows.Count; r++)
                        {
                            // Rows are indexed by U_CALLAZA_OHLA. Two rows with the same key would
                            // make Hashtable.Add throw, and the export would stop.
                            htOHLA.Add(callaza_FZGS_dtIOHLAInfo.Rows[r]["U_CALLAZA_OHLA"].ToString(), callaza_FZGS_dtIOHLAInfo.Rows[r]);
                        }
                        // Rows whose key is not in the group are removed. For example, info rows
                        // A, B and C with group keys A and C leave A and C, and the count becomes
                        // "2".
                        foreach (DictionaryEntry htItem in htOHLA)
                        {
                            if (!a_alOHLA.Contains(htItem.Key))
                            {
                                callaza_FZGS_dtIOHLAInfo.Rows.Remove((DataRow)htItem.Value);
                            }
                        }
                        // The count is overwritten only when the query returned rows. Otherwise
                        // the value from CALLAZA_m_TestCount stays in place.
                        callaza_FZGS_sPocetHlaseni = callaza_FZGS_dtIOHLAInfo.Rows.Count.ToString();
                    }
                }else{
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ZistiIDHlaseni_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }
        /// <summary>
        /// CALLAZA_m_ZistiINFO
        /// </summary>
        private void CALLAZA_m_ZistiINFO()
        {
            System.Data.DataTable dtTemp = null;
            try
            {
                // US culture is set before numbers are parsed and formatted, so decimal and group
                // separators do not depend on the user's locale.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                string sTemp = this.callaza_i_sSelectZistiINFO.Replace("callaza_parameter(U_CALLAZA_OSJ)", this.callaza_FZGS_sIDSJ);
                dtTemp = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sTemp);
                if (dtTemp != null && dtTemp.Rows.Count > 0)
                {
                    // Only the first row is used. If the query returns no rows, the fields keep
                    // their previous values, which are empty strings on the first run.
                    callaza_FZGS_sMaxIDSprav = dtTemp.Rows[0]["maxIDspr"].ToString();
                    callaza_FZGS_sMaxCisloSprav = dtTemp.Rows[0]["maxCISS"].ToString();
                    callaza_FZGS_sVerziaAddon = dtTemp.Rows[0]["ver"].ToString();
                }
                // For example, a highest message number of "41" gives 42, which becomes "AA"
                // followed by 42 brought to 5 characters by CALLAZA_m_DoplnNaPocetZnakov.
                int iINT = base.CALLAZA_m_ParseInt(callaza_FZGS_sMaxCisloSprav) + 1;
                callaza_FZGS_sNazovSpravy = "AA" + CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(iINT.ToString(), 5);
            }
            catch (Exception exc)
            {
                throw (exc);
            }
            finally
            {
                // Uvolnenie pamate
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtTemp);
            }
        }
        /// <summary>
        /// Starts a fresh DataSet whose tables and relations come from the XSD chosen by _sSchema.
        /// Every later step fills tables by name, so those names must exist in the chosen schema.
        /// </summary>
        private void CALLAZA_m_VytvorStrukturuXML()
        {
            try
            {
                this.callaza_FZGS_dsDataOut = new DataSet();
                // "2" loads instat62_new.xsd and "1" loads instat62.xsd. Any other value, "0"
                // included, loads intrastatSprava.xsd from the same schema directory.
                switch (_sSchema)
                {
                    case "2":
                        this.callaza_FZGS_dsDataOut.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "instat62_new.xsd");
                        break;
                    case "1":
                        this.callaza_FZGS_dsDataOut.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "instat62.xsd");
                        break;
                    default:
                        this.callaza_FZGS_dsDataOut.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "intrastatSprava.xsd");
                        break;
                }
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }
        /// <summary>
        /// Adds one Envelope row, a sender Party with its address, and a date-time row. Every
        /// Declaration added later is attached to Envelope row 0.
        /// </summary>
        private void CALLAZA_m_NaplnHlavickuSpravy()
        {
            try
            {
                DataRow drTemp;
                switch (_sSchema)
                {
                    case "2":
                        #region Envelope
                        drTemp = this.callaza_FZGS_dsDataOut.Tables["Envelope"].NewRow();
                        // envelopeId is the name from CALLAZA_m_ZistiINFO. numberOfDeclarations is
                        // the group's count after CALLAZA_m_ZistiIDHlaseni has narrowed it.
                        drTemp["envelopeId"] = callaza_FZGS_sNazovSpravy;
                        drTemp["softwareUsed"] = "SW=SAP BO Add-on QUAMEZO/INTRASTAT; v" + callaza_FZGS_sVerziaAddon;
                        drTemp["numberOfDeclarations"] = callaza_FZGS_sPocetHlaseni;
                        this.callaza_FZGS_dsDataOut.Tables["Envelope"].Rows.Add(drTemp);
                        #endregion
                        #region PartyEnv
                        drTemp = this.callaza_FZGS_dsDataOut.Tables["PartyEnv"].NewRow();
                        // The sender comes from the first declaration row alone, so
                        // callaza_FZGS_dtIOHLAInfo must hold at least one row. An empty table
                        // makes Rows[0] throw.
                        drTemp["partyId"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyID"].ToString();
                        // In schema "2", organizationUnit is set only for party type "PSI". For
                        // other types the column stays null and so does not appear in the
                        // DataSet's XML.
                        if (callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyType"].ToString() == "PSI")
                        {
                            drTemp["organizationUnit"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["OrganizationUnit"].ToString();
                        }
                        drTemp["partyName"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyName"].ToString();
                        drTemp["partyType"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyType"].ToString();
                        drTemp["partyRole"] = "sender";
                        callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows.Add(drTemp);
                        // SetParentRow uses the relation the XSD defines between the two tables.
                        // That relation is what nests the address inside the party, and the party
                        // inside the envelope, in GetXml.
                        callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows[0].SetParentRow(callaza_FZGS_dsDataOut.Tables["Envelope"].Rows[0]);

                        drTemp = this.callaza_FZGS_dsDataOut.Tables["AddressPartyEnv"].NewRow();
                        drTemp["streetName"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["StreetName"].ToString();
                        drTemp["postalCode"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["PostalCode"].ToString();
                        drTemp["cityName"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["CityName"].ToString();
                        callaza_FZGS_dsDataOut.Tables["AddressPartyEnv"].Rows.Add(drTemp);
                        callaza_FZGS_dsDataOut.Tables["AddressPartyEnv"].Rows[0].SetParentRow(callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows[0]);
                        #endregion
                        #region DateTime
                        drTemp = this.callaza_FZGS_dsDataOut.Tables["DateTime"].NewRow();
                        // The date and time are the local clock at build time, formatted as
                        // year-month-day and 24-hour time.
                        drTemp["date"] = DateTime.Now.ToString("yyyy-MM-dd");
                        drTemp["time"] = DateTime.Now.ToString("HH:mm:ss");
                        callaza_FZGS_dsDataOut.Tables["DateTime"].Rows.Add(drTemp);
                        callaza_FZGS_dsDataOut.Tables["DateTime"].Rows[0].SetParentRow(callaza_FZGS_dsDataOut.Tables["Envelope"].Rows[0]);
                        #endregion
                        break;
                    default:
                        #region Envelope
                        // The default layout matches schema "2" except for the softwareUsed text,
                        // and it always sets organizationUnit, whatever the party type.
                        drTemp = this.callaza_FZGS_dsDataOut.Tables["Envelope"].NewRow();
                        drTemp["envelopeId"] = callaza_FZGS_sNazovSpravy;
                        drTemp["softwareUsed"] = "SW=SAP BO AddOn Intrastat, ver. " + callaza_FZGS_sVerziaAddon;
                        drTemp["numberOfDeclarations"] = callaza_FZGS_sPocetHlaseni;
                        this.callaza_FZGS_dsDataOut.Tables["Envelope"].Rows.Add(drTemp);
                        #endregion
                        #region Party
                        drTemp = this.callaza_FZGS_dsDataOut.Tables["PartyEnv"].NewRow();
                        drTemp["partyId"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyID"].ToString();
                        drTemp["organizationUnit"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["OrganizationUnit"].ToString();
                        drTemp["partyName"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyName"].ToString();
                        drTemp["partyType"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyType"].ToString();
                        drTemp["partyRole"] = "sender";
                        callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows.Add(drTemp);
                        callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows[0].SetParentRow(callaza_FZGS_dsDataOut.Tables["Envelope"].Rows[0]);

                        drTemp = this.callaza_FZGS_dsDataOut.Tables["AddressPartyEnv"].NewRow();
                        drTemp["streetName"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["StreetName"].ToString();
                        drTemp["postalCode"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["PostalCode"].ToString();
                        drTemp["cityName"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["CityName"].ToString();
                        callaza_FZGS_dsDataOut.Tables["AddressPartyEnv"].Rows.Add(drTemp);
                        callaza_FZGS_dsDataOut.Tables["AddressPartyEnv"].Rows[0].SetParentRow(callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows[0]);
                        #endregion
                        #region DateTime
                        drTemp = this.callaza_FZGS_dsDataOut.Tables["DateTime"].NewRow();
                        drTemp["date"] = DateTime.Now.ToString("yyyy-MM-dd");
                        drTemp["time"] = DateTime.Now.ToString("HH:mm:ss");
                        callaza_FZGS_dsDataOut.Tables["DateTime"].Rows.Add(drTemp);
                        callaza_FZGS_dsDataOut.Tables["DateTime"].Rows[0].SetParentRow(callaza_FZGS_dsDataOut.Tables["Envelope"].Rows[0]);
                        #endregion
                        break;
                }
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }
        /// <summary>
        /// Adds a declaration header for each row up to the count. Declarations without items get
        /// an empty item, which only schema "0" fills; the others get one filled item per line. The
        /// status bar shows the 1-based declaration number.
        /// </summary>
        private void CALLAZA_m_OpakujPreKazdeHlasenie()
        {
            try
            {
                string sTemp = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OpakujPreKazdeHlasenie_01");
                // The bound comes from callaza_FZGS_sPocetHlaseni, not from the table. In the XML
                // path the two agree only when CALLAZA_m_ZistiIDHlaseni has narrowed both.
                for (int i = 0; i < base.CALLAZA_m_ParseInt(callaza_FZGS_sPocetHlaseni); i++)
                {
                    base.CALLAZA_p_SboApplication.StatusBar.SetText(sTemp + (i + 1).ToString(), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    CALLAZA_m_NaplnHlavickuHlasenia(i);
                    if (this.CALLAZA_m_NajdiPolozkyHlasenia(i) == 0)
                    {	// Ak aj pre tento kod hlasenia nenajdem polozky naplnim len a len prazdnu polozku hlasenia
                        // The counter is raised only for schema "0", because only that schema adds
                        // an empty Item row. That keeps the counter equal to the number of Item
                        // rows.
                        if (_sSchema == "0")
                        {
                            callaza_FZGS_iPorCisPol++;
                        }
                        CALLAZA_m_NaplnPrazdnuPolozkuHlasenia();
                    }else{	// V opacnom pripade OPAKUJ PRE KAZDU POLOZKU HLASENIA
                        CALLAZA_m_OpakujPreKazduPolozkuHlasenia(i);
                    }
                }
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }
        /// <summary>
        /// Appends one Declaration, with its PSI party, party address, contact person, contact
        /// address and Function row. Each child is linked to the last row of its parent table, so
        /// these rows must be added in this order.
        /// </summary>
        private void CALLAZA_m_NaplnHlavickuHlasenia(int callaza_a_iRow)
        {
            System.Data.DataTable dtTemp = null;
            try
            {
                string sTemp = "";
                DataRow drTemp;
                int iTemp;
                int iTemp2;
                // The function code read once here decides which optional fields the schema "2"
                // layout fills.
                string sFC = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FC"].ToString();
                switch (_sSchema)
                {
                    case "2":
                        #region Declaration
                        drTemp = this.callaza_FZGS_dsDataOut.Tables["Declaration"].NewRow();
                        // referencePeriod is the stored year, a hyphen, and the stored month,
                        // joined as they are with no padding added here.
                        drTemp["declarationId"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_CISH"];
                        drTemp["referencePeriod"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_ROK"] + "-" + this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MES"];
                        drTemp["PSIId"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PartyID"];
                        drTemp["organizationUnit"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["OrganizationUnit"];
                        drTemp["declarationTypeCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_ZJED"];
                        drTemp["flowCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_TOK"];
                        drTemp["currencyCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_LC"];
                        // In schema "2", the line counts are written only for function codes "M"
                        // and "O". The default layout writes them for every declaration.
                        if (sFC == "M" || sFC == "O")
                        {
                            drTemp["totalNumberLines"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_POCP"];
                            iTemp = 0;
                            iTemp2 = 0;
                            sTemp = callaza_i_sSelectPocPolKum.Replace("callaza_parameter(U_CALLAZA_OHLA)", this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OHLA"].ToString());
                            dtTemp = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sTemp);
                            if (dtTemp != null && dtTemp.Rows.Count > 0)
                            {
                                iTemp = base.CALLAZA_m_ParseInt(dtTemp.Rows[0]["pocet1"].ToString());
                                iTemp2 = base.CALLAZA_m_ParseInt(dtTemp.Rows[0]["pocet2"].ToString());
                            }
                            // The two counts from query 9 are added. For example, pocet1 5 and
                            // pocet2 3 give "8"; if the query returns no row, the total is "0".
                            iTemp += iTemp2;
                            callaza_FZGS_sPocetPoloziekPredKumulaciou = iTemp.ToString();
                            drTemp["totalNumberDetailedLines"] = callaza_FZGS_sPocetPoloziekPredKumulaciou;
                        }
                        callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Add(drTemp);
                        // The new declaration is the last row of its table. It is attached to the
                        // single Envelope row.
                        callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Envelope"].Rows[0]);
                        #endregion
                        #region PartyDecl
                        drTemp = this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].NewRow();
                        drTemp["partyId"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PartyID"];
                        drTemp["organizationUnit"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["OrganizationUnit"];
                        drTemp["partyName"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PartyName"];
                        // Declaration parties are always written with type and role "PSI".
                        // CALLAZA_m_VytvorXMLSubor relies on this when it copies the attributes of
                        // row 0 to every declaration party.
                        drTemp["partyType"] = "PSI";
                        drTemp["partyRole"] = "PSI";
                        callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Add(drTemp);
                        callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1]);

                        drTemp = this.callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].NewRow();
                        drTemp["streetName"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["StreetName"];
                        drTemp["postalCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PostalCode"];
                        drTemp["cityName"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["CityName"];
                        callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].Rows.Add(drTemp);
                        callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].Rows[callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Count - 1]);
                        #endregion
                        #region ContactPerson
                        drTemp = this.callaza_FZGS_dsDataOut.Tables["ContactPerson"].NewRow();
                        // Joins the contact's U_CALLAZA_MENO and U_CALLAZA_PRIE with a single
                        // space.
                        drTemp["contactPersonName"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MENO"] + " " + this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_PRIE"];
                        callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows.Add(drTemp);
                        callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows[callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Count - 1]);

                        drTemp = this.callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].NewRow();
                        // The contact address goes into one street field as street, comma and
                        // space, postcode, space, town.
                        drTemp["streetName"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_UL"] + ", " + this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_PSC"] + " " + this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OBEC"];
                        // The landline is used when it is not empty; otherwise the mobile number
                        // fills phoneNumber.
                        if (this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_TEL"].ToString() != "")
                        {
                            drTemp["phoneNumber"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_TEL"];
                        }
                        else
                        {
                            drTemp["phoneNumber"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MOB"];
                        }
                        drTemp["faxNumber"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FAX"];
                        drTemp["e-mail"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MAIL"];
                        callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].Rows.Add(drTemp);
                        callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].Rows[callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows[callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows.Count - 1]);
                        #endregion
                        #region Function
                        drTemp = this.callaza_FZGS_dsDataOut.Tables["Function"].NewRow();
                        drTemp["functionCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FC"];
                        // previousDeclarationId is set only for "M" and "D". In schema "2" it
                        // stays null otherwise, while the default layout writes an empty string.
                        if (sFC == "M" || sFC == "D")
                        {
                            drTemp["previousDeclarationId"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OPR"];
                        }
                        callaza_FZGS_dsDataOut.Tables["Function"].Rows.Add(drTemp);
                        callaza_FZGS_dsDataOut.Tables["Function"].Rows[callaza_FZGS_dsDataOut.Tables["Function"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1]);
                        #endregion
                        break;
                    default:
                        #region Declaration
                        // The default schema uses suffixed column names (partyId1, streetName2,
                        // PSIorganizationUnit and the like). CALLAZA_m_VytvorXMLSubor renames them
                        // to the plain element names when it writes the file.
                        drTemp = this.callaza_FZGS_dsDataOut.Tables["Declaration"].NewRow();
                        drTemp["declarationId"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_CISH"];
                        drTemp["referencePeriod"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_ROK"] + "-" + this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MES"];
                        drTemp["PSIId"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PartyID"];
                        drTemp["PSIorganizationUnit"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["OrganizationUnit"];
                        drTemp["declarationTypeCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_ZJED"];
                        drTemp["flowCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_TOK"];
                        drTemp["currencyCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_LC"];
                        drTemp["totalNumberLines"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_POCP"];
                        iTemp = 0;
                        iTemp2 = 0;
                        sTemp = callaza_i_sSelectPocPolKum.Replace("callaza_parameter(U_CALLAZA_OHLA)", this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OHLA"].ToString());
                        dtTemp = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sTemp);
                        if (dtTemp != null && dtTemp.Rows.Count > 0)
                        {
                            iTemp = base.CALLAZA_m_ParseInt(dtTemp.Rows[0]["pocet1"].ToString());
                            iTemp2 = base.CALLAZA_m_ParseInt(dtTemp.Rows[0]["pocet2"].ToString());
                        }
                        iTemp += iTemp2;
                        callaza_FZGS_sPocetPoloziekPredKumulaciou = iTemp.ToString();
                        drTemp["totalNumberDetailedLines"] = callaza_FZGS_sPocetPoloziekPredKumulaciou;
                        callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Add(drTemp);
                        callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Envelope"].Rows[0]);
                        #endregion
                        #region PartyDecl
                        drTemp = this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].NewRow();
                        drTemp["partyId1"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PartyID"];
                        drTemp["organizationUnit1"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["OrganizationUnit"];
                        drTemp["partyName1"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PartyName"];
                        drTemp["partyType"] = "PSI";
                        drTemp["partyRole"] = "PSI";
                        callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Add(drTemp);
                        callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1]);

                        drTemp = this.callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].NewRow();
                        drTemp["streetName1"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["StreetName"];
                        drTemp["postalCode1"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PostalCode"];
                        drTemp["cityName1"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["CityName"];
                        callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].Rows.Add(drTemp);
                        callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].Rows[callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Count - 1]);
                        #endregion
                        #region ContactPerson
                        drTemp = this.callaza_FZGS_dsDataOut.Tables["ContactPerson"].NewRow();
                        drTemp["contactPersonName"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MENO"] + " " + this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_PRIE"];
                        callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows.Add(drTemp);
                        callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows[callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Count - 1]);

                        drTemp = this.callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].NewRow();
                        drTemp["streetName2"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_UL"] + ", " + this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_PSC"] + " " + this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OBEC"];
                        if (this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_TEL"].ToString() != "")
                        {
                            drTemp["phoneNumber"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_TEL"];
                        }
                        else
                        {
                            drTemp["phoneNumber"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MOB"];
                        }
                        drTemp["faxNumber"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FAX"];
                        drTemp["e-mail"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MAIL"];
                        callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].Rows.Add(drTemp);
                        callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].Rows[callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows[callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows.Count - 1]);
                        #endregion
                        #region Function
                        drTemp = this.callaza_FZGS_dsDataOut.Tables["Function"].NewRow();
                        drTemp["functionCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FC"];
                        if (this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FC"].ToString() == "D" || this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FC"].ToString() == "M")
                        {
                            drTemp["previousDeclarationId"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OPR"];
                        }else{
                            drTemp["previousDeclarationId"] = "";
                        }
                        callaza_FZGS_dsDataOut.Tables["Function"].Rows.Add(drTemp);
                        callaza_FZGS_dsDataOut.Tables["Function"].Rows[callaza_FZGS_dsDataOut.Tables["Function"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1]);
                        #endregion
                        break;
                }
            }
            catch (Exception exc)
            {
                throw (exc);
            }
            finally
            {
                // Uvolnenie pamate
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtTemp);
            }
        }
        /// <summary>
        /// Returns the item count for one declaration, from query 10 keyed by U_CALLAZA_OHLA. The
        /// callers treat 0 as "write an empty item".
        /// </summary>
        private int CALLAZA_m_NajdiPolozkyHlasenia(int callaza_a_iRow)
        {
            int iResult = 0;
            try
            {
                string sTemp = callaza_i_sSelectPocPol.Replace("callaza_parameter(U_CALLAZA_OHLA)", this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OHLA"].ToString());
                iResult = CALLAZA_p_Bussiness.CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sTemp));
            }
            catch (Exception exc)
            {
                throw (exc);
            }
            return iResult;
        }
        /// <summary>
        /// For schema "0", adds one Item with every field empty, plus empty CN8,
        /// NatureOfTransaction and DeliveryTerms children. Other schemas add nothing. The caller
        /// must raise callaza_FZGS_iPorCisPol first, because the child links use that value minus
        /// one.
        /// </summary>
        private void CALLAZA_m_NaplnPrazdnuPolozkuHlasenia()
        {
            try
            {
                DataRow drTemp;
                switch (_sSchema)
                {
                    case "0":
                        #region Item
                        drTemp = this.callaza_FZGS_dsDataOut.Tables["Item"].NewRow();
                        drTemp["itemNumber"] = "";
                        drTemp["goodsDescription"] = "";
                        drTemp["MSConsDestCode"] = "";
                        drTemp["invoicedAmount"] = "";
                        drTemp["regionCode"] = "";
                        drTemp["netMass"] = "";
                        drTemp["countryOfOriginCode"] = "";
                        drTemp["modeOfTransportCode"] = "";
                        drTemp["quantityInSU"] = "";
                        this.callaza_FZGS_dsDataOut.Tables["Item"].Rows.Add(drTemp);
                        this.callaza_FZGS_dsDataOut.Tables["Item"].Rows[this.callaza_FZGS_dsDataOut.Tables["Item"].Rows.Count - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1]);
                        #endregion
                        #region CN8
                        drTemp = this.callaza_FZGS_dsDataOut.Tables["CN8"].NewRow();
                        drTemp["CN8Code"] = "";
                        drTemp["SUCode"] = "";
                        this.callaza_FZGS_dsDataOut.Tables["CN8"].Rows.Add(drTemp);
                        // Index callaza_FZGS_iPorCisPol - 1 points at the Item row just added, as
                        // long as every Item row so far came with exactly one CN8 row.
                        this.callaza_FZGS_dsDataOut.Tables["CN8"].Rows[this.callaza_FZGS_iPorCisPol - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Item"].Rows[this.callaza_FZGS_iPorCisPol - 1]);
                        #endregion
                        #region NatureOfTransaction
                        drTemp = this.callaza_FZGS_dsDataOut.Tables["NatureOfTransaction"].NewRow();
                        drTemp["natureOfTransactionACode"] = "";
                        drTemp["natureOfTransactionBCode"] = "";
                        this.callaza_FZGS_dsDataOut.Tables["NatureOfTransaction"].Rows.Add(drTemp);
                        this.callaza_FZGS_dsDataOut.Tables["NatureOfTransaction"].Rows[this.callaza_FZGS_iPorCisPol - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Item"].Rows[this.callaza_FZGS_iPorCisPol - 1]);
                        #endregion
                        #region DeliveryTerms
                        drTemp = this.callaza_FZGS_dsDataOut.Tables["DeliveryTerms"].NewRow();
                        drTemp["TODCode"] = "";
                        this.callaza_FZGS_dsDataOut.Tables["DeliveryTerms"].Rows.Add(drTemp);
                        this.callaza_FZGS_dsDataOut.Tables["DeliveryTerms"].Rows[this.callaza_FZGS_iPorCisPol - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Item"].Rows[this.callaza_FZGS_iPorCisPol - 1]);
                        #endregion
                        break;
                    default:
                        break;
                }
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }
        /// <summary>
        /// Loads the declaration's item lines from query 11 and adds one Item for each, raising the
        /// message-wide item counter before each one.
        /// </summary>
        private void CALLAZA_m_OpakujPreKazduPolozkuHlasenia(int callaza_a_iRow)
        {
            try
            {
                string sTemp = callaza_i_sSelectPol.Replace("callaza_parameter(U_CALLAZA_OHLA)", this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OHLA"].ToString());
                this.callaza_FZGS_dtIOHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sTemp);
                // The loop follows the rows query 11 returns, not the count from query 10 that
                // chose this branch.
                int iTemp = this.callaza_FZGS_dtIOHLA1.Rows.Count;
                for (int r = 0; r < iTemp; r++)
                {
                    callaza_FZGS_iPorCisPol++;
                    this.CALLAZA_m_NaplnPolozkuHlasenia(r, callaza_a_iRow);
                }
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }
        /// <summary>
        /// Turns one item line into an Item row and its CN8, NatureOfTransaction and DeliveryTerms
        /// children. Amounts and masses are rounded with a floor of 1, and then the delete and "ZV"
        /// rules override selected fields.
        /// </summary>
        private void CALLAZA_m_NaplnPolozkuHlasenia(int callaza_a_iRow, int callaza_a_iRowIOHLA)
        {
            try
            {
                bool bDel = false;
                // Delete handling applies only in schema "2", for a declaration with function "M"
                // and a line whose U_CALLAZA_DEL is "Y".
                if (_sSchema == "2" && this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_FC"].ToString() == "M" && this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DEL"].ToString() == "Y")
                {
                    bDel = true;
                }
                // Lines of type "ZV" keep their number, amount, destination and CN8 code, but lose
                // most other detail below.
                bool bZV = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_TD"].ToString() == "ZV";
                DataRow drTemp;
                #region Item
                drTemp = this.callaza_FZGS_dsDataOut.Tables["Item"].NewRow();
                drTemp["itemNumber"] = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_CISR"];
                drTemp["goodsDescription"] = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DSC"];
                drTemp["MSConsDestCode"] = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_CLST"];
                #region U_CALLAZA_SUMS
                // Predtym FORMAT 0000000.000 a chcu nech to bude bez des. miest
                // Zaokruhlujem na menej - napr. 12,20 -> 12 - !!! ak je to mena EUR tak vsetko zaokruhlujem na viac
                decimal dTemp;
                // EUR amounts go through CALLAZA_m_ZaokruhliNaCeleHore, and every other currency
                // through CALLAZA_m_ZaokruhliNaCeleDole.
                if (this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_LC"].ToString() == "EUR")
                {
                    dTemp = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliNaCeleHore(base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_SUMS"].ToString()));
                }else{
                    dTemp = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliNaCeleDole(base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_SUMS"].ToString()));
                }
                // Any rounded amount below 1, including zero or a negative, is written as 1.
                if (dTemp < 1)
                {
                    dTemp = 1;
                }
                drTemp["invoicedAmount"] = dTemp;
                #endregion
                // A region of "" or "-" is written as an empty string; every other value is
                // copied.
                if (this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_REG"].ToString() == "" || this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_REG"].ToString() == "-")
                {
                    drTemp["regionCode"] = "";
                }else{
                    drTemp["regionCode"] = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_REG"];
                }
                #region U_CALLAZA_HMOT
                // A mass below 1 is written as 1; otherwise it is rounded to 0 decimals. For
                // example, 0.4 becomes 1.
                if (base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_HMOT"].ToString()) < 1)
                {
                    drTemp["netMass"] = 1;
                }
                else
                {
                    drTemp["netMass"] = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_HMOT"].ToString()), 0);
                }
                #endregion
                // Country of origin is written for flow "A" always, and for flow "D" only when the
                // form's year is after 2021. int.Parse throws if the year text is not a number.
                if (this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_TOK"].ToString() == "A" || (this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_TOK"].ToString() == "D" && int.Parse(callaza_i_sRok) > 2021))
                {
                    drTemp["countryOfOriginCode"] = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_KPOV"];
                }else{
                    drTemp["countryOfOriginCode"] = "";
                }
                // For flow "D" in schema "2" after 2020, partnerId is the line's U_CALLAZA_IDOP,
                // or a fixed literal when that is empty.
                if (this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_TOK"].ToString() == "D" && _sSchema == "2" && int.Parse(callaza_i_sRok) > 2020)
                {
                    if (this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_IDOP"].ToString() != "")
                    {
                        drTemp["partnerId"] = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_IDOP"];
                    }else{
                        drTemp["partnerId"] = "QV999999999999";
                    }
                }
                drTemp["modeOfTransportCode"] = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DOPR"];
                #region U_CALLAZA_MNOZ
                // Quantity is written only for a real unit (not "", "-" or "ZZZ") and a line that
                // is not deleted. Otherwise the column stays null and GetXml leaves out the
                // element.
                if (this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != ""
                    && this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "-" 
                    && this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "ZZZ"
                    && !bDel)
                {
                    decimal dTemp2 = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliNaCeleHore(base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MNOZ"].ToString()));
                    if (dTemp2 < 1)
                    {
                        dTemp2 = 1;
                    }
                    drTemp["quantityInSU"] = dTemp2;
                }
                #endregion
                // Deleted lines get zero amount and mass after the floors above, so the minimum of
                // 1 no longer applies to them.
                if (bDel)
                {
                    drTemp["invoicedAmount"] = 0;
                    drTemp["netMass"] = 0;
                    drTemp["partnerId"] = "";
                }
                // The "ZV" rule runs last, so its values win over both the floors and the delete
                // rule.
                if (bZV)
                {
                    drTemp["goodsDescription"] = "";
                    drTemp["regionCode"] = "";
                    drTemp["netMass"] = 0;
                    drTemp["countryOfOriginCode"] = "";
                    drTemp["modeOfTransportCode"] = "";
                    drTemp["quantityInSU"] = 0;
                }
                callaza_FZGS_dsDataOut.Tables["Item"].Rows.Add(drTemp);
                callaza_FZGS_dsDataOut.Tables["Item"].Rows[callaza_FZGS_dsDataOut.Tables["Item"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1]);
                #endregion
                #region CN8
                drTemp = this.callaza_FZGS_dsDataOut.Tables["CN8"].NewRow();
                // The goods code is cut to its first 8 characters. For example, "1234567890"
                // becomes "12345678"; shorter codes stay as they are.
                string sS = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_KOD"].ToString();
                int iX = sS.Length;
                if(iX > 8)
                {
                    sS = sS.Remove(8,iX - 8);
                }
                drTemp["CN8Code"] = sS;
                // SUCode follows the same real-unit test as quantity, except that a "ZV" line
                // writes an empty code even with a valid unit.
                if (this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != ""
                    && this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "-"
                    && this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "ZZZ")
                {
                    drTemp["SUCode"] = bZV ? "" : this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"];
                }else{
                    drTemp["SUCode"] = "";
                }
                callaza_FZGS_dsDataOut.Tables["CN8"].Rows.Add(drTemp);
                // CN8, NatureOfTransaction and DeliveryTerms rows are linked to Item by index
                // callaza_FZGS_iPorCisPol - 1. This works only while these tables grow by exactly
                // one row per item, in step with Item.
                callaza_FZGS_dsDataOut.Tables["CN8"].Rows[callaza_FZGS_iPorCisPol - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Item"].Rows[callaza_FZGS_iPorCisPol - 1]);
                #endregion
                #region NatureOfTransaction
                drTemp = this.callaza_FZGS_dsDataOut.Tables["NatureOfTransaction"].NewRow();
                // The two transaction codes and the delivery terms below are emptied for "ZV"
                // lines and copied otherwise.
                drTemp["natureOfTransactionACode"] = bZV ? "" : this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DOA"];
                drTemp["natureOfTransactionBCode"] = bZV ? "" : this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DOB"];
                callaza_FZGS_dsDataOut.Tables["NatureOfTransaction"].Rows.Add(drTemp);
                callaza_FZGS_dsDataOut.Tables["NatureOfTransaction"].Rows[callaza_FZGS_iPorCisPol - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Item"].Rows[callaza_FZGS_iPorCisPol - 1]);
                #endregion
                #region DeliveryTerms
                drTemp = this.callaza_FZGS_dsDataOut.Tables["DeliveryTerms"].NewRow();
                drTemp["TODCode"] = bZV ? "" : this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DP"];
                callaza_FZGS_dsDataOut.Tables["DeliveryTerms"].Rows.Add(drTemp);
                callaza_FZGS_dsDataOut.Tables["DeliveryTerms"].Rows[callaza_FZGS_iPorCisPol - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Item"].Rows[callaza_FZGS_iPorCisPol - 1]);
                #endregion
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }
        /// <summary>
        /// Creates the message record, fills it with number, name, date, time, version, declaration
        /// count and user, and then marks each exported declaration. Errors are only shown in
        /// message boxes; the caller writes the file either way.
        /// </summary>
        private void CALLAZA_m_DataManipulation()
        {
            try
            {
                // 1. Aktualizacia max. ciselnika IOSPR
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // The counter is incremented again here, from the same max value
                // CALLAZA_m_ZistiINFO read. Message name, stored number and file-name suffix
                // therefore all use max + 1.
                int callaza_i_iMaxCisloSpravy = base.CALLAZA_m_ParseInt(callaza_FZGS_sMaxCisloSprav) + 1;
                callaza_FZGS_sMaxCisloSprav = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_i_iMaxCisloSpravy.ToString(), 5);
                // 2. Zaznam do IOSPR
                string callaza_i_sTemp = "";
                // RecordEstablish returns the new record key in callaza_i_sTemp. That key becomes
                // U_CALLAZA_OSPR on every declaration marked below.
                CALLAZA_RecordResult callaza_i_rrResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, ref callaza_i_sTemp,
                    base.CALLAZA_p_Items, base.CALLAZA_p_AdditiveValues);
                // The record update and the declaration updates run only if the record was
                // created. If the update fails, the declarations stay unmarked.
                if (!callaza_i_rrResult.CALLAZA_p_IsError)
                {
                    // The key returned by CALLAZA_m_RecordEstablish becomes the U_CALLAZA_OSPR
                    // value for every declaration in this message.
                    callaza_FZGS_iMaxIDSprav = base.CALLAZA_m_ParseInt(callaza_i_sTemp);
                    base.CALLAZA_p_AdditiveValues.Clear();
                    // AdditiveValues was cleared above, so the update sets only these seven
                    // fields. U_CALLAZA_CISS gets the unpadded number, while the file name uses
                    // the padded one.
                    base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CISS", callaza_i_sUserTableName, "U_CALLAZA_CISS", callaza_i_iMaxCisloSpravy.ToString());
                    base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_NAZS", callaza_i_sUserTableName, "U_CALLAZA_NAZS", callaza_FZGS_sNazovSpravy);
                    base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_DATE", callaza_i_sUserTableName, "U_CALLAZA_DATE", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL("-"));
                    base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_TIME", callaza_i_sUserTableName, "U_CALLAZA_TIME", CALLAZA_p_Bussiness.CALLAZA_m_GetTime(true));
                    base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_VER", callaza_i_sUserTableName, "U_CALLAZA_VER", "SAP BO AddOn Intrastat, ver." + callaza_FZGS_sVerziaAddon);
                    base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_POCH", callaza_i_sUserTableName, "U_CALLAZA_POCH", callaza_FZGS_sPocetHlaseni);
                    base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_USER", callaza_i_sUserTableName, "U_CALLAZA_USER", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);
                    callaza_i_rrResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, callaza_i_sTemp,
                        base.CALLAZA_p_Items.CALLAZA_p_ItemsChanged, base.CALLAZA_p_AdditiveValues);
                    if (!callaza_i_rrResult.CALLAZA_p_IsError)
                    {
                        // 3. Aktualizacia statusu hlasenia
                        for (int i = 0; i < base.CALLAZA_m_ParseInt(callaza_FZGS_sPocetHlaseni); i++)
                        {
                            // Each declaration row gets a fresh value set with the message key and
                            // status "O". A failed row shows its error, and the loop goes on with
                            // the next one.
                            base.CALLAZA_p_AdditiveValues.Clear();
                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_OSPR", callaza_i_sUserTableNameFK, "U_CALLAZA_OSPR", this.callaza_FZGS_iMaxIDSprav.ToString());
                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_STAV", callaza_i_sUserTableNameFK, "U_CALLAZA_STAV", "O");
                            // The declaration's U_CALLAZA_OHLA is the record code that gets
                            // updated, so callaza_FZGS_dtIOHLAInfo must still hold the rows of
                            // this message.
                            callaza_i_sTemp = callaza_FZGS_dtIOHLAInfo.Rows[i]["U_CALLAZA_OHLA"].ToString();
                            callaza_i_rrResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameFK, callaza_i_sTemp,
                                base.CALLAZA_p_Items.CALLAZA_p_ItemsChanged, base.CALLAZA_p_AdditiveValues);
                            if (callaza_i_rrResult.CALLAZA_p_IsError)
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_rrResult.CALLAZA_p_ErrorDescription, 1,"","","");
                            }
                        }
                    }else{
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_rrResult.CALLAZA_p_ErrorDescription, 1,"","","");
                    }
                }else{
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_rrResult.CALLAZA_p_ErrorDescription, 1,"","","");
                }
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }
        /// <summary>
        /// Streams the DataSet's XML into the export file, keeping elements and text only. It drops
        /// the DataSet root, renames the suffixed columns, adds an INSTAT root and rebuilds the
        /// party attributes. It returns true unless it throws.
        /// </summary>
        private bool CALLAZA_m_VytvorXMLSubor()
        {
            bool bResult = true;
            try
            {
                // The file name is year-month-day_HHmmss_number.xml, built from the form's year
                // and month, the current day and time, and the padded message number.
                this.callaza_FZGS_sFileName = callaza_i_sRok + "-" + callaza_i_sMes + "-" + DateTime.Now.ToString("dd_HHmmss") + "_" + callaza_FZGS_sMaxCisloSprav + ".xml";
                string sTemp = callaza_i_sRok + "-" + callaza_i_sMes;
                // Each period gets its own year-month subfolder under the export root, created
                // when it does not exist yet.
                if (!System.IO.Directory.Exists(_sDir + "\\" + sTemp))
                {
                    System.IO.Directory.CreateDirectory(_sDir + "\\" + sTemp);
                }
                this.callaza_FZGS_sExportFileName = _sDir + "\\" + sTemp + "\\" + callaza_FZGS_sFileName;
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(new NameTable());
                XmlParserContext context = new XmlParserContext(null, nsmgr, null, XmlSpace.None);
                // GetXml returns the DataSet as text, which is parsed here as an element fragment.
                // That lets the loop below rewrite it node by node.
                XmlTextReader xtrDataIn = new XmlTextReader(callaza_FZGS_dsDataOut.GetXml(), XmlNodeType.Element, context);
                // The file is written in the ISO-8859-2 encoding, and WriteStartDocument puts that
                // encoding into the XML declaration.
                XmlTextWriter xtwDataOut = new XmlTextWriter(this.callaza_FZGS_sExportFileName, Encoding.GetEncoding("ISO-8859-2"));
                xtwDataOut.Namespaces = true;
                xtwDataOut.WriteStartDocument();
                xtwDataOut.WriteRaw("\r\n");
                while (xtrDataIn.Read())
                {
                    switch (xtrDataIn.NodeType)
                    {
                        case XmlNodeType.Element:
                            // The DataSet's wrapper elements ("Untitled-schema", "NewDataSet" and
                            // "tabForm", the last two matched in any case) are left out, together
                            // with their end tags.
                            if (xtrDataIn.Name != "Untitled-schema" && xtrDataIn.Name.ToLower() != "newdataset" && xtrDataIn.Name.ToLower() != "tabform")
                            {
                                switch (xtrDataIn.Name)
                                {
                                    // For any schema other than "0", INSTAT is opened just before
                                    // Envelope, with the noNamespaceSchemaLocation attribute set
                                    // to instat62.xsd. Its end tag is not written in this loop, so
                                    // it stays open until the writer is closed.
                                    case "Envelope":
                                        if (_sSchema != "0")
                                        {
                                            xtwDataOut.WriteStartElement("INSTAT");
                                            xtwDataOut.WriteAttributeString("xsi", "noNamespaceSchemaLocation", "http://www.w3.org/2001/XMLSchema-instance", "instat62.xsd");
                                        }
                                        xtwDataOut.WriteStartElement(xtrDataIn.Name);
                                        break;
                                    case "INSTAT":
                                        xtwDataOut.WriteStartElement(xtrDataIn.Name);
                                        xtwDataOut.WriteAttributeString("xsi", "noNamespaceSchemaLocation", "http://www.w3.org/2001/XMLSchema-instance", "instat62.xsd");
                                        break;
                                    // The reader's attributes are never copied, so party elements
                                    // get partyType and partyRole written here from row 0 of their
                                    // table.
                                    case "Party":
                                        xtwDataOut.WriteStartElement("Party");
                                        xtwDataOut.WriteAttributeString("partyType", this.callaza_FZGS_dsDataOut.Tables["Party"].Rows[0]["partyType"].ToString());
                                        xtwDataOut.WriteAttributeString("partyRole", this.callaza_FZGS_dsDataOut.Tables["Party"].Rows[0]["partyRole"].ToString());
                                        break;
                                    // The sender party is renamed to "Party". Its attributes come
                                    // from the single PartyEnv row.
                                    case "PartyEnv":
                                        xtwDataOut.WriteStartElement("Party");
                                        xtwDataOut.WriteAttributeString("partyType", this.callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows[0]["partyType"].ToString());
                                        xtwDataOut.WriteAttributeString("partyRole", this.callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows[0]["partyRole"].ToString());
                                        break;
                                    case "AddressPartyEnv":
                                        xtwDataOut.WriteStartElement("Address");
                                        break;
                                    // Every declaration party takes its attributes from PartyDecl
                                    // row 0. Both header layouts set these to "PSI", so all rows
                                    // carry the same values.
                                    case "PartyDecl":
                                        xtwDataOut.WriteStartElement("Party");
                                        xtwDataOut.WriteAttributeString("partyType", this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[0]["partyType"].ToString());
                                        xtwDataOut.WriteAttributeString("partyRole", this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[0]["partyRole"].ToString());
                                        break;
                                    case "AddressPartyDecl":
                                        xtwDataOut.WriteStartElement("Address");
                                        break;
                                    case "AddressContactPerson":
                                        xtwDataOut.WriteStartElement("Address");
                                        break;
                                    // The cases down to streetName2 map the suffixed column names
                                    // of the default schema back to the plain element names the
                                    // output uses.
                                    case "partyId1":
                                        xtwDataOut.WriteStartElement("partyId");
                                        break;
                                    case "organizationUnit1":
                                        xtwDataOut.WriteStartElement("organizationUnit");
                                        break;
                                    case "PSIorganizationUnit":
                                        xtwDataOut.WriteStartElement("organizationUnit");
                                        break;
                                    case "partyName1":
                                        xtwDataOut.WriteStartElement("partyName");
                                        break;
                                    case "streetName1":
                                        xtwDataOut.WriteStartElement("streetName");
                                        break;
                                    case "postalCode1":
                                        xtwDataOut.WriteStartElement("postalCode");
                                        break;
                                    case "cityName1":
                                        xtwDataOut.WriteStartElement("cityName");
                                        break;
                                    case "streetName2":
                                        xtwDataOut.WriteStartElement("streetName");
                                        break;
                                    default:
                                        xtwDataOut.WriteStartElement(xtrDataIn.Name);
                                        break;
                                }
                                // A self-closing source element produces no EndElement node, so
                                // its end tag and line break are written right away.
                                if (xtrDataIn.IsEmptyElement)
                                {
                                    xtwDataOut.WriteEndElement();
                                    xtwDataOut.WriteRaw("\r\n");
                                }
                            }
                            break;
                        // Text is written with WriteString, which escapes markup characters again
                        // after the reader decoded them.
                        case XmlNodeType.Text:
                            xtwDataOut.WriteString(xtrDataIn.Value);
                            break;
                        // Every kept end tag is followed by CRLF, so each closing element ends a
                        // line in the file.
                        case XmlNodeType.EndElement:
                            if (xtrDataIn.Name != "Untitled-schema" && xtrDataIn.Name.ToLower() != "newdataset" && xtrDataIn.Name.ToLower() != "tabform")
                            {
                                xtwDataOut.WriteEndElement();
                                xtwDataOut.WriteRaw("\r\n");
                            }
                            break;
                    }
                }
                xtwDataOut.Flush();
                xtrDataIn.Close();
                xtwDataOut.Close();
            }
            catch (Exception exc)
            {
                bResult = false;
                throw (exc);
            }
            return bResult;
        }
        /// <summary>
        /// Stores the export path in the message record that CALLAZA_m_DataManipulation created. A
        /// failed update shows its error code and text, and the export still counts as done.
        /// </summary>
        private void CALLAZA_m_UpdateZaznamOSprave()
        {
            try
            {
                // This record code is max id + 1, padded to 8 characters. It assumes the record
                // created in CALLAZA_m_DataManipulation received exactly that code. It is not the
                // key returned by RecordEstablish.
                decimal dTemp = base.CALLAZA_m_ParseDecimal(callaza_FZGS_sMaxIDSprav) + 1;
                CALLAZA_Record callaza_i_Record = new CALLAZA_Record(CALLAZA_p_AddOn.CALLAZA_p_SboCompany, "CALLAZA_IOSPR");
                callaza_i_Record.CALLAZA_p_Code = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(dTemp.ToString(), 8);
                // U_CALLAZA_SUB gets the full path, folder included, so the message list can find
                // the file.
                callaza_i_Record.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_SUB", this.callaza_FZGS_sExportFileName);
                CALLAZA_RecordResult callaza_i_rrResult = callaza_i_Record.CALLAZA_m_Update();
                if (callaza_i_rrResult.CALLAZA_p_IsError)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_rrResult.CALLAZA_p_ErrorCode + callaza_i_rrResult.CALLAZA_p_ErrorMsg, 1,"","","");
                }
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }
        #region CSV
        /// <summary>
        /// Builds one CSV file for all declarations of the chosen period and unit, with no grouping
        /// and no declaration filter. It then stores the message record and file path, closes the
        /// form and opens the message list.
        /// </summary>
        private void CALLAZA_m_GenerateCSV()
        {
            try
            {
                string callaza_i_sTemp = "";
                CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(this.CALLAZA_p_SboForm, "5");
                // The item counter is reset once here, because the whole CSV run is a single
                // message.
                callaza_FZGS_iPorCisPol = 0;
                // If the unit id lookup fails, only its message is shown. Item "5" stays disabled
                // and the form stays open.
                if (this.CALLAZA_m_ZistiIDHlaseniCSV())
                {
                    CALLAZA_m_ZistiINFO();
                    CALLAZA_m_VytvorStrukturuCSV();
                    string sTemp = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OpakujPreKazdeHlasenie_01");
                    int iTemp = 0;
                    // The loop count comes from callaza_FZGS_sPocetHlaseni as set by
                    // CALLAZA_m_TestCount. The DataTable is not filtered here, so its row count is
                    // expected to match.
                    for (int i = 0; i < base.CALLAZA_m_ParseInt(callaza_FZGS_sPocetHlaseni); i++)
                    {
                        base.CALLAZA_p_SboApplication.StatusBar.SetText(sTemp + (i + 1).ToString(), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                        // The count from query 10 both chooses between the empty line and the item
                        // lines, and bounds the item loop below.
                        iTemp = CALLAZA_m_NajdiPolozkyHlasenia(i);
                        if (iTemp == 0)
                        {	// Ak aj pre tento kod hlasenia nenajdem polozky naplnim len a len prazdnu polozku hlasenia
                            CALLAZA_m_NaplnPrazdnuPolozkuHlaseniaCSV(i);
                        }else{	// V opacnom pripade OPAKUJ PRE KAZDU POLOZKU HLASENIA
                            // The CSV path reads item lines with query 25, not query 11. The loop
                            // runs to the count from query 10, so query 25 must return at least
                            // that many rows.
                            callaza_i_sTemp = callaza_i_sSelectHLA1.Replace("callaza_parameter(U_CALLAZA_OHLA)", this.callaza_FZGS_dtIOHLAInfo.Rows[i]["U_CALLAZA_OHLA"].ToString());
                            this.callaza_FZGS_dtIOHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sTemp);
                            for (int r = 0; r < iTemp; r++)
                            {
                                callaza_FZGS_iPorCisPol++;
                                this.CALLAZA_m_NaplnPolozkuHlaseniaCSV(r, i);
                            }
                        }
                    }
                    // The record is stored before the file is written, as in the XML path, so the
                    // padded message number is ready for the file name.
                    CALLAZA_m_DataManipulation();
                    if (CALLAZA_m_VytvorCSVSubor())
                    {
                        CALLAZA_m_UpdateZaznamOSprave();
                        base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_GenerateCSV_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        // Unlike the XML path, this form closes before the message list form is
                        // created.
                        this.CALLAZA_p_SboForm.Close();
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSPR", this);
                    }
                }
            }
            catch (Exception exc)
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText(exc.Message, BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Error);
                throw (exc);
            }
        }
        /// <summary>
        /// Works like CALLAZA_m_ZistiIDHlaseni but keeps every declaration row and reports success
        /// instead of changing the count. It returns false, after a message, when the unit id is
        /// empty.
        /// </summary>
        private bool CALLAZA_m_ZistiIDHlaseniCSV()
        {
            bool bResult = false;
            try
            {
                string sTemp = "";
                sTemp = callaza_i_sSelectSJID.Replace("callaza_parameter(U_CALLAZA_MES)", m_SqlValue(this.callaza_i_sMes));
                sTemp = sTemp.Replace("callaza_parameter(U_CALLAZA_ROK)", m_SqlValue(callaza_i_sRok));
                sTemp = sTemp.Replace("callaza_parameter(U_CALLAZA_OSJ)", m_SqlValue(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CSJ").ToString()));
                callaza_FZGS_sIDSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sTemp);
                // An empty unit id leaves callaza_FZGS_dtIOHLAInfo unchanged, and the caller then
                // skips the whole export.
                if (callaza_FZGS_sIDSJ != "")
                {
                    this.callaza_FZGS_dtIOHLAInfo = new System.Data.DataTable();
                    sTemp = _sSelectInfoHlav.Replace("callaza_parameter(U_CALLAZA_MES)", m_SqlValue(this.callaza_i_sMes));
                    sTemp = sTemp.Replace("callaza_parameter(U_CALLAZA_ROK)", m_SqlValue(callaza_i_sRok));
                    sTemp = sTemp.Replace("callaza_parameter(U_CALLAZA_OSJ)", callaza_FZGS_sIDSJ);
                    this.callaza_FZGS_dtIOHLAInfo = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sTemp);
                    bResult = true;
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ZistiIDHlaseniCSV_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch (Exception exc)
            {
                throw (exc);
            }
            return bResult;
        }
        /// <summary>
        /// A CSV message is one table, "Item", with a single text column "line". Each row is one
        /// finished line of the file.
        /// </summary>
        private void CALLAZA_m_VytvorStrukturuCSV()
        {
            try
            {
                this.callaza_FZGS_dsDataOut = new DataSet();
                System.Data.DataTable dtXML = new System.Data.DataTable("Item");
                dtXML.Columns.Add("line", typeof(string));
                this.callaza_FZGS_dsDataOut.Tables.Add(dtXML);
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }
        /// <summary>
        /// Writes the single line for a declaration that has no items: period, year and party, a
        /// flow code, empty goods fields, "NN" as the nature code and a fixed text, ending with
        /// "*".
        /// </summary>
        private void CALLAZA_m_NaplnPrazdnuPolozkuHlaseniaCSV(int callaza_a_iRowIOHLA)
        {
            try
            {
                // This method takes the year from the declaration row, while the item lines use
                // the form's year. int.Parse throws on a year that is not a number.
                int iRok = int.Parse(callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_ROK"].ToString());
                string sOddelovac = ";"; //v obchode je ; ale nekedy zacinajo pouzivat aj |
                string sx;

                string sTOK = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_TOK"].ToString();
                // Up to 2021, flow "A" is written as "1" and any other flow as "2". Later years
                // keep the stored flow code.
                if (iRok <= 2021)
                {
                    if (sTOK == "A")
                    {
                        sTOK = "1";
                    }
                    else
                    {
                        sTOK = "2";
                    }
                }

                string sRetazec = "";

                sx = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_MES"].ToString(); //period
                sRetazec += sx + sOddelovac;
                sx = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_ROK"].ToString(); //year
                sRetazec += sx + sOddelovac;
                // A party id longer than 10 characters loses its first two characters. For
                // example, "AB1234567890" becomes "1234567890", while an id of 10 characters or
                // fewer is kept.
                sx = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["PartyID"].ToString(); //ICO bez SK/CZ
                if (sx.Length > 10)
                {
                    sx = sx.Substring(2); //prve dva znaky su SK/CZ
                }
                sRetazec += sx + sOddelovac;
                sx = sTOK;  //TOKCode
                sRetazec += sx + sOddelovac;
                // The field after the flow exists only after 2021, and the field before the fixed
                // text only up to 2021. Both variants therefore have the same number of fields.
                if (iRok > 2021)
                {
                    sx = "";  //LCC
                    sRetazec += sx + sOddelovac;
                }
                sx = "";  //MSCode
                sRetazec += sx + sOddelovac;
                sx = "";  //intrPriv
                sRetazec += sx + sOddelovac;
                sx = ""; //POCode
                sRetazec += sx + sOddelovac;
                sx = ""; //regionCode
                sRetazec += sx + sOddelovac;
                sx = ""; //transMode
                sRetazec += sx + sOddelovac;
                sx = ""; //TerCode
                sRetazec += sx + sOddelovac;
                sx = "NN"; //NOTCode
                sRetazec += sx + sOddelovac;
                sx = ""; //CN8
                sRetazec += sx + sOddelovac;
                sx = "";  //weightrate
                sRetazec += sx + sOddelovac;
                sx = ""; //supUnitCode
                sRetazec += sx + sOddelovac;
                sx = "";  //netMass
                sRetazec += sx + sOddelovac;
                sx = ""; //supUnitqTy
                sRetazec += sx + sOddelovac;
                sx = ""; //invoicedAmount
                sRetazec += sx + sOddelovac;
                if (iRok <= 2021)
                {
                    sx = "";  //SP
                    sRetazec += sx + sOddelovac;
                }
                // The fixed text ends the data fields, and "*" after it marks the end of the line.
                sx = "NEGATIVNÍ";
                sRetazec += sx + sOddelovac;
                sx = "*";  //koniec
                sRetazec = sRetazec + sx;


                DataRow drRow;
                drRow = callaza_FZGS_dsDataOut.Tables["Item"].NewRow();
                drRow["line"] = sRetazec;
                callaza_FZGS_dsDataOut.Tables["Item"].Rows.Add(drRow);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Writes one CSV line for an item, in the layout used after 2021 or in the older one. The
        /// year on the form decides the layout, and the finished line becomes a row of the "Item"
        /// table.
        /// </summary>
        private void CALLAZA_m_NaplnPolozkuHlaseniaCSV(int callaza_a_iRow, int callaza_a_iRowIOHLA)
        {
            try
            {
                string sS = ";";
                string s;
                decimal d;
                string callaza_i_sTOK = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_TOK"].ToString();
                string callaza_i_sFC = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_FC"].ToString();
                // In this path the flag is set for type "MZ". It blanks the origin, delivery,
                // transport, terms, mass and quantity fields.
                bool bZV = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_TD"].ToString() == "MZ";
                string callaza_i_sRow = "";
                // The layout is chosen by the form's year, which int.Parse reads, so a year that
                // is not a number throws here.
                if (int.Parse(this.callaza_i_sRok) > 2021)
                {
                    // Mesiac
                    s = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_MES"].ToString();
                    callaza_i_sRow += s + sS;
                    // Rok
                    s = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_ROK"].ToString();
                    callaza_i_sRow += s + sS;
                    // PSI
                    s = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["PartyID"].ToString();
                    if(s.Length > 10)
                    {
                        s = s.Substring(2);
                    }
                    callaza_i_sRow += s + sS;
                    // Smer toku SK
                    s = callaza_i_sTOK;
                    callaza_i_sRow += s + sS;
                    // Ciselnik Identifikacnych cisel
                    if (callaza_i_sTOK == "D")
                    {
                        // The partner id field holds U_CALLAZA_IDOP only for flow "D". For other
                        // flows it is empty, with no fixed fallback as in the XML path.
                        s = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_IDOP"].ToString();
                    }else{
                        s = "";
                    }
                    callaza_i_sRow += s + sS;
                    // Zemepis. uznanie
                    s = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_CLST"].ToString();
                    callaza_i_sRow += s + sS;
                    // Kraj povodu - prazdne
                    s = "";
                    callaza_i_sRow += s + sS;
                    // Kraj povodu – podrobný kód krajiny (EU2)
                    s = bZV ? "" : this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_KPOV"].ToString();
                    callaza_i_sRow += s + sS;
                    // DO – Druh dodania
                    s = bZV ? "" : this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DO"].ToString();
                    callaza_i_sRow += s + sS;
                    // DOPR - Druh dopravy
                    s = bZV ? "" : this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DOPR"].ToString();
                    callaza_i_sRow += s + sS;
                    // TOD - Dodacie podmienky
                    s = bZV ? "" : this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DP"].ToString();
                    callaza_i_sRow += s + sS;
                    // RC - Právny režim opyt. Tovaru
                    s = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_TD"].ToString();
                    // An empty transaction type is written as "ST".
                    s = s == "" ? "ST" : s;
                    callaza_i_sRow += s + sS;
                    // ECN - KOD Poslednych 8 cifer kodu tovaru
                    s = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_KOD"].ToString();
                    // The full goods code is written here. Unlike the XML CN8 field, it is not cut
                    // to 8 characters.
                    callaza_i_sRow += s + sS;
                    // FJ - Dodatocná merná jednotka
                    s = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_SZ"].ToString();
                    callaza_i_sRow += s + sS;
                    // DRU - DRU
                    s = "";
                    callaza_i_sRow += s + sS;
                    // ZH - Hmotnost v kg 000000.003
                    d = base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_HMOT"].ToString());
                    // Mass is floored at 0.001, rounded to 3 decimals below 1 and to whole numbers
                    // from 1 up. For example, 0.0004 becomes 0.001.
                    if (d < 0.001M)
                    {
                        d = 0.001M;
                    }else{
                        if (d < 1)
                        {
                            d = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(d, 3);
                        }else{
                            d = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(d, 0);
                        }
                    }
                    // The mass is formatted with 3 decimals by CALLAZA_m_TransformNumberToString,
                    // or left empty for "MZ" lines.
                    s = bZV ? "" : CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(d, 3);
                    callaza_i_sRow += s + sS;
                    // ZM - Dodatocná merná jednotka 000000.003
                    d = base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MNOZ"].ToString());
                    // The same floor and rounding apply to quantity only when the unit is real.
                    // Otherwise the parsed quantity is written without rounding.
                    if (this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != ""
                        && this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "-"
                        && this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "ZZZ")
                    {
                        if (d < 0.001M)
                        {
                            d = 0.001M;
                        }else{
                            if (d < 1)
                            {
                                d = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(d, 3);
                            }else{
                                d = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(d, 0);
                            }
                        }
                    }
                    s = bZV ? "" : CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(d, 3);
                    callaza_i_sRow += s + sS;
                    // Obchodni hodnota v sloupci V 00000000
                    d = base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_SUMS"].ToString());
                    // Compares the value rounded after adding 0.49 with the value rounded as it
                    // is, and keeps the larger. The result is never below the plain rounding and
                    // moves up for most fractional amounts.
                    if (CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(d + 0.49M, 0) > CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(d, 0))
                    {
                        d = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(d + 0.49M, 0);
                    }else{
                        d = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(d, 0);
                    }
                    s = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(d, 0);
                    callaza_i_sRow += s + sS;
                    // OP
                    if (callaza_i_sFC == "M")
                    {
                        // Function "M" marks the line with the word "OPRAVA"; any other function
                        // leaves the field empty.
                        s = "OPRAVA";
                    }else{
                        s = "";
                    }
                    callaza_i_sRow += s + sS;
                    // END
                    s = "*";
                    callaza_i_sRow += s;
                }else{
                    #region Staré
                    // The layout for 2021 and earlier maps flow "A" to "1" and any other flow to
                    // "2". It has no partner id field and adds an extra empty field before the
                    // correction marker.
                    if (callaza_i_sTOK == "A")
                    {
                        callaza_i_sTOK = "1";
                    }else{
                        callaza_i_sTOK = "2";
                    }
                    // Mesiac
                    s = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_MES"].ToString();
                    callaza_i_sRow += s + sS;
                    // Rok
                    s = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_ROK"].ToString();
                    callaza_i_sRow += s + sS;
                    // PSI
                    s = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["PartyID"].ToString();
                    if(s.Length > 10)
                    {
                        s = s.Substring(2);
                    }
                    callaza_i_sRow += s + sS;
                    // Smer toku SK
                    s = callaza_i_sTOK;
                    callaza_i_sRow += s + sS;
                    // Zemepis. uznanie
                    s = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_CLST"].ToString();
                    callaza_i_sRow += s + sS;
                    // Kraj povodu - prazdne
                    s = "";
                    callaza_i_sRow += s + sS;
                    // Kraj povodu – podrobný kód krajiny (EU2)
                    s = bZV ? "" : callaza_i_sTOK == "1" ? this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_KPOV"].ToString() : "";
                    callaza_i_sRow += s + sS;
                    // DO – Druh dodania
                    s = bZV ? "" : this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DO"].ToString();
                    callaza_i_sRow += s + sS;
                    // DOPR - Druh dopravy
                    s = bZV ? "" : this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DOPR"].ToString();
                    callaza_i_sRow += s + sS;
                    // TOD - Dodacie podmienky
                    s = bZV ? "" : this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DP"].ToString();
                    callaza_i_sRow += s + sS;
                    // RC - Právny režim opyt. Tovaru
                    s = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_TD"].ToString();
                    s = s == "" ? "ST" : s;
                    callaza_i_sRow += s + sS;
                    // ECN - KOD Poslednych 8 cifer kodu tovaru
                    s = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_KOD"].ToString();
                    callaza_i_sRow += s + sS;
                    // FJ - Dodatocná merná jednotka
                    s = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_SZ"].ToString();
                    callaza_i_sRow += s + sS;
                    // DRU - DRU
                    s = "";
                    callaza_i_sRow += s + sS;
                    // ZH - Hmotnost v kg 000000.003
                    d = base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_HMOT"].ToString());
                    if (d < 0.001M)
                    {
                        d = 0.001M;
                    }else{
                        if (d < 1)
                        {
                            d = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(d, 3);
                        }else{
                            d = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(d, 0);
                        }
                    }
                    s = bZV ? "" : CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(d, 3);
                    callaza_i_sRow += s + sS;
                    // ZM - Dodatocná merná jednotka 000000.003
                    d = base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MNOZ"].ToString());
                    // The older layout writes the quantity as parsed, with 3 decimals, with no
                    // unit test and no floor.
                    s = bZV ? "" : CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(d, 3);
                    callaza_i_sRow += s + sS;
                    // Obchodni hodnota v sloupci V 00000000
                    d = base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_SUMS"].ToString());
                    if (CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(d + 0.49M, 0) > CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(d, 0))
                    {
                        d = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(d + 0.49M, 0);
                    }else{
                        d = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(d, 0);
                    }
                    s = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(d, 0);
                    callaza_i_sRow += s + sS;
                    // OP
                    s = "";
                    // This empty field keeps the old layout's count of fields before the
                    // correction marker.
                    callaza_i_sRow += s + sS;
                    // OP
                    if (callaza_i_sFC == "M")
                    {
                        s = "OPRAVA";
                    }else{
                        s = "";
                    }
                    callaza_i_sRow += s + sS;
                    // END
                    s = "*";
                    callaza_i_sRow += s;
                    #endregion
                }
                #region Pridanie riadku do DataSetu
                DataRow drTemp;
                drTemp = this.callaza_FZGS_dsDataOut.Tables["Item"].NewRow();
                drTemp["line"] = callaza_i_sRow;
                this.callaza_FZGS_dsDataOut.Tables["Item"].Rows.Add(drTemp);
                #endregion
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }
        /// <summary>
        /// Writes each "line" value as one CRLF-terminated line, in the system default encoding, to
        /// a year-month subfolder. The file name is built as for XML, with a .csv extension.
        /// </summary>
        private bool CALLAZA_m_VytvorCSVSubor()
        {
            bool bResult = true;
            try
            {
                this.callaza_FZGS_sFileName = callaza_i_sRok + "-" + callaza_i_sMes + "-" + DateTime.Now.ToString("dd_HHmmss") + "_" + callaza_FZGS_sMaxCisloSprav + ".csv";
                string sTemp = callaza_i_sRok + "-" + callaza_i_sMes;
                if (!System.IO.Directory.Exists(_sDir + "\\" + sTemp))
                {
                    System.IO.Directory.CreateDirectory(_sDir + "\\" + sTemp);
                }
                this.callaza_FZGS_sExportFileName = _sDir + "\\" + sTemp + "\\" + callaza_FZGS_sFileName;
                // The second argument, false, overwrites any file of the same name instead of
                // appending to it. The timestamp in the name makes a clash unlikely.
                StreamWriter sw = new StreamWriter(this.callaza_FZGS_sExportFileName, false, Encoding.Default);
                foreach (DataRow dr in callaza_FZGS_dsDataOut.Tables["Item"].Rows)
                {
                    sw.WriteLine(dr["line"].ToString());
                }
                sw.Flush();
                sw.Close();
            }
            catch (Exception exc)
            {
                bResult = false;
                throw (exc);
            }
            return bResult;
        }
        /// <summary>
        /// Finds the user's export directory with query 3 and creates it if needed. It returns true
        /// only when the directory exists afterwards; every failure path shows a message instead of
        /// throwing.
        /// </summary>
        private bool m_VerifyDir()
        {
            bool bResult = false;
            try
            {
                // The root is cleared first, so a failed check never leaves the previous user's or
                // previous run's directory in place.
                this._sDir = "";
                string sTemp = callaza_i_sSelectIONAS_Dir.Replace("callaza_parameter1", m_SqlValue(CALLAZA_GlobalVars.callaza_glo_sPouzivatel));
                string sDir = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sTemp);
                // An empty result means no directory is set up for this user, and the export stops
                // with message m_VerifyDir_01.
                if (sDir == "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_VerifyDir_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }else{
                    try
                    {
                        // A failure to create the directory is caught separately, so the message
                        // can show the path that was tried.
                        if (!System.IO.Directory.Exists(sDir))
                        {
                            System.IO.Directory.CreateDirectory(sDir);
                        }
                        this._sDir = sDir;
                        bResult = true;
                    }
                    catch
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_VerifyDir_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + sDir);
                    }
                }
            }
            catch (Exception exc)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message);
            }
            return bResult;
        }
        #endregion

        /// <summary>
        /// Checks each declaration's line count (Col4) against CALLAZA_p_Bussiness.p_LRH and fills
        /// _alSpravy with the groups to export. It returns false on the first declaration over the
        /// limit.
        /// </summary>
        private bool m_TestLimitRiadkov()
        {
            bool bResult = true;
            try
            {
                // The row limit and grouping apply only for SK. For any other country code the
                // method returns true and leaves _alSpravy empty. CALLAZA_m_GenerateXML then
                // writes nothing, so the XML path relies on this country code.
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "SK")
                {
                    ArrayList alTemp = new ArrayList();
                    Int64 i64Total = 0;
                    Int64 i64Temp;
                    string sDKON = "";
                    string sItemCode = "";
                    #region Test na jednotlive kody hlaseni
                    for (int r = 1; r <= this.CALLAZA_p_Matrixes[0].CALLAZA_m_RowsCount(); r++)
                    {
                        // Col4 holds the line count, Col2 and Col3 label the message, and Col1 is
                        // the key passed on in the group tokens.
                        i64Temp = base.CALLAZA_m_ParseInt64(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, this.CALLAZA_p_Matrixes[0].CALLAZA_p_MatrixUID, "Col4", r));
                        // A single declaration over the limit stops the check and reports that
                        // row. No groups are built in that case.
                        if (i64Temp > CALLAZA_p_Bussiness.p_LRH)
                        {
                            bResult = false;
                            sDKON = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, this.CALLAZA_p_Matrixes[0].CALLAZA_p_MatrixUID, "Col2", r);
                            sItemCode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, this.CALLAZA_p_Matrixes[0].CALLAZA_p_MatrixUID, "Col3", r);
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_TestLimitRiadkov_01");
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", sDKON + " / " + sItemCode);
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                            break;
                        }
                        // Tokens are padded to 7 digits, for example 12 becomes "0000012:K". Equal
                        // width makes the string sort numeric, and it lets Substring(0, 7) and
                        // Substring(8) split the token; counts must stay within 7 digits for this.
                        alTemp.Add(i64Temp.ToString().PadLeft(7, '0') + ":" + CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, this.CALLAZA_p_Matrixes[0].CALLAZA_p_MatrixUID, "Col1", r));
                        i64Total += i64Temp;
                    }
                    #endregion
                    #region Rozdelenie na skupiny
                    // When the total exceeds the limit, declarations are packed into groups
                    // largest first. For example, with a limit of 100 and counts 70, 50, 40 and
                    // 20, the groups are 70 with 20 and 50 with 40.
                    if (bResult && i64Total > CALLAZA_p_Bussiness.p_LRH)
                    {
                        // Sort followed by Reverse gives descending counts, so each group starts
                        // with the largest declaration not yet used.
                        alTemp.Sort();
                        alTemp.Reverse();
                        Hashtable htSpojeneOHLA = new Hashtable();
                        Hashtable htTemp2 = new Hashtable();
                        string sTemp;
                        for (int r = 0; r < alTemp.Count; r++)
                        {
                            // Each pass starts a new group and scans all tokens. A token is taken
                            // when it is unused and still fits; passes that find nothing add no
                            // group.
                            i64Total = 0;
                            htTemp2.Clear();
                            for (int f = 0; f < alTemp.Count; f++)
                            {
                                i64Temp = base.CALLAZA_m_ParseInt64(alTemp[f].ToString().Substring(0, 7));
                                sTemp = alTemp[f].ToString().Substring(8);
                                // htSpojeneOHLA remembers the keys used across all passes, so no
                                // declaration lands in two groups.
                                if (!htSpojeneOHLA.ContainsKey(sTemp) && (i64Total + i64Temp) <= CALLAZA_p_Bussiness.p_LRH)
                                {
                                    htSpojeneOHLA.Add(sTemp, "");
                                    i64Total += i64Temp;
                                    if (htTemp2.Count == 0)
                                    {
                                        htTemp2.Add(r, alTemp[f].ToString());
                                    }else{
                                        // Group members are joined with "|" in the same
                                        // "count:key" form that CALLAZA_m_GenerateXML splits apart
                                        // and cuts at index 8.
                                        htTemp2[r] = htTemp2[r].ToString() + "|" + alTemp[f].ToString();
                                    }
                                }
                            }
                            // Empty passes are skipped, so _alSpravy holds only groups with at
                            // least one declaration.
                            if (htTemp2.Count > 0)
                            {
                                this._alSpravy.Add(htTemp2[r]);
                            }
                        }
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_TestLimitRiadkov_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }else{
                        // Within the limit, every matrix row goes into one group in matrix order.
                        // For example, two rows give "0000012:A|0000030:B" once the trailing "|"
                        // is cut.
                        this._alSpravy.Add("");
                        for (int r = 1; r <= this.CALLAZA_p_Matrixes[0].CALLAZA_m_RowsCount(); r++)
                        {
                            i64Temp = base.CALLAZA_m_ParseInt64(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, this.CALLAZA_p_Matrixes[0].CALLAZA_p_MatrixUID, "Col4", r));
                            this._alSpravy[0] += i64Temp.ToString().PadLeft(7, '0') + ":" + CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, this.CALLAZA_p_Matrixes[0].CALLAZA_p_MatrixUID, "Col1", r) + "|";
                        }
                        // With an empty matrix the entry stays an empty string, and the
                        // trailing-separator cut does not apply.
                        if (this._alSpravy[0].ToString().EndsWith("|"))
                        {
                            this._alSpravy[0] = this._alSpravy[0].ToString().Substring(0, this._alSpravy[0].ToString().Length - 1);
                        }
                    }
                    #endregion
                }
            }
            catch (Exception exc)
            {
                // An exception is shown to the user, and the method then returns whatever the flag
                // held at that point.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message);
            }
            return bResult;
        }
        #endregion
        #endregion
        #endregion Class: CALLAZA_FZGS
    }
}
