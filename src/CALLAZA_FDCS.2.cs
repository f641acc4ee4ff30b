/*
 * Implements a SAP Business One form that browses a hierarchical goods code list in matrix
 * CALLAZA_MCS and passes a chosen code back to the form that opened it. The constructor loads
 * numbered SQL templates from an XML file and swaps in the 11–17 set when the add-on's CLCReq is
 * "CZ". The parent object's type decides which typed parent reference is set and which date feeds
 * the code-list validity condition. On load, the code and description held in CALLAZA_GlobalVars
 * pick one of selects 1–4, and each fill substitutes placeholders, runs a count query per row and
 * writes a marker ("=", "+" or "") into the first bound column. A single click shows the
 * description chain for the clicked row in CALLAZA_TPOL. A double click on an "=" row writes the
 * code back and closes the form, while a "+" row drills down with select 5 and pushes the query
 * onto a history that button "5" replays backwards.
 */
using System;
using System.Collections;
using System.Data;
using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// One instance serves one opening of the form; the history list, the validity condition and
    /// the marker flag are per instance, but the search code and description are read from and
    /// written to static CALLAZA_GlobalVars fields.
    /// </summary>
    public class CALLAZA_FDCS : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region "Definícia form objektov"
        /// <summary>
        /// Of the five typed parent references below, at most one is set by
        /// CALLAZA_m_SettingParentObjects; the others stay null, and later code picks the caller by
        /// testing them against null.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        private CALLAZA_SAPMENU callaza_i_clsSAPMENU;
        private CALLAZA_FDPOLU callaza_i_clsFDPOLU;
        private CALLAZA_FDPOLCZ callaza_i_clsFDPOLCZ;
        private CALLAZA_FDVZP callaza_i_clsFDVZP;
        private CALLAZA_SAPFORM callaza_i_clsSAPFORM;
        /// <summary>
        /// SQL validity condition built once in CALLAZA_m_LoadForm from the caller's date; it is
        /// pasted unescaped in place of callaza_parameter3.
        /// </summary>
        private string callaza_i_sPlatnostCiselnika;
        /// <summary>
        /// Active templates 1–6 and the count template; after the constructor they hold either the
        /// base set or, for "CZ", the copies of 11–16 and 17.
        /// </summary>
        private string callaza_i_sSelectCS1;
        private string callaza_i_sSelectCS2;
        private string callaza_i_sSelectCS3;
        private string callaza_i_sSelectCS4;
        private string callaza_i_sSelectCS5;
        private string callaza_i_sSelectCS6;
        private string callaza_i_sSelectPocet;
        /// <summary>
        /// Second template set read from XML ids 11–17; only used as the source copied into the
        /// active fields above.
        /// </summary>
        private string callaza_i_sSelectCS11;
        private string callaza_i_sSelectCS12;
        private string callaza_i_sSelectCS13;
        private string callaza_i_sSelectCS14;
        private string callaza_i_sSelectCS15;
        private string callaza_i_sSelectCS16;
        private string callaza_i_sSelectPocetCZ;
        #endregion
        #region "Definícia LOCAL object variables"
        /// <summary>
        /// Decides the marker for rows that have children: true gives "+", which lets a double
        /// click drill down, false gives "". It is set before fills with select 4, select 5 or a
        /// back step, and reset at the end of each successful fill.
        /// </summary>
        private bool callaza_loc_bPouzitySelect45;
        /// <summary>
        /// History of already-substituted SQL strings, so a back step replays the exact earlier
        /// query without reading the globals again; created in CALLAZA_m_FormLoadEvent.
        /// </summary>
        private ArrayList callaza_loc_alZoznamSelectov;

        #endregion
        #region "Konštruktor formulára CALLAZA_FDCS"
        public CALLAZA_FDCS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) :
            base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            #region "Inicializácie premenných"
            callaza_i_sFormName = "CALLAZA_FDCS";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sPlatnostCiselnika = "";
            callaza_i_sSelectCS1 = "";
            callaza_i_sSelectCS2 = "";
            callaza_i_sSelectCS3 = "";
            callaza_i_sSelectCS4 = "";
            callaza_i_sSelectCS5 = "";
            callaza_i_sSelectCS6 = "";
            callaza_i_sSelectPocet = "";
            callaza_i_sSelectCS11 = "";
            callaza_i_sSelectCS12 = "";
            callaza_i_sSelectCS13 = "";
            callaza_i_sSelectCS14 = "";
            callaza_i_sSelectCS15 = "";
            callaza_i_sSelectCS16 = "";
            callaza_i_sSelectPocetCZ = "";
            #endregion
            #region "Inicializácia nastavení pri úvodnom otvorení formulára CALLAZA_FDCS"
            // Must be assigned before the template reads below, because CALLAZA_p_Bussiness goes
            // through CALLAZA_p_AddOn, which returns this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            #region "Nastavenie parent objektu na formulári ak existuje"
            // Runs before CALLAZA_m_LoadForm, which dereferences the typed parent fields without
            // checking them.
            CALLAZA_m_SettingParentObjects();
            #endregion
            #region "Načítanie selectov zo súboru - SK & CZ verzia"
            // XML id 7 is the count query used per row; ids 8–10 are not read.
            callaza_i_sSelectCS1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectCS2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectCS3 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectCS4 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectCS5 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectCS6 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectPocet = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
            callaza_i_sSelectCS11 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);
            callaza_i_sSelectCS12 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 12);
            callaza_i_sSelectCS13 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 13);
            callaza_i_sSelectCS14 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 14);
            callaza_i_sSelectCS15 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 15);
            callaza_i_sSelectCS16 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 16);
            callaza_i_sSelectPocetCZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 17);

            // Overwriting the active fields here means the rest of the form never checks the
            // country again; for example CALLAZA_m_Select(1) on a "CZ" add-on runs the template
            // read from id 11.
            if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
            {
                callaza_i_sSelectCS1 = callaza_i_sSelectCS11;
                callaza_i_sSelectCS2 = callaza_i_sSelectCS12;
                callaza_i_sSelectCS3 = callaza_i_sSelectCS13;
                callaza_i_sSelectCS4 = callaza_i_sSelectCS14;
                callaza_i_sSelectCS5 = callaza_i_sSelectCS15;
                callaza_i_sSelectCS6 = callaza_i_sSelectCS16;
                callaza_i_sSelectPocet = callaza_i_sSelectPocetCZ;
            }
            #endregion
            #endregion
        }
        #endregion
        #region "Nastavenia na formulári"
        /// <summary>
        /// Metóda nastaví Parent objekty podľa typu formulára
        /// </summary>
        private void CALLAZA_m_SettingParentObjects()
        {
            // Without a parent all typed references stay null; CALLAZA_m_LoadForm will then fail
            // when it reads the parent type.
            if (CALLAZA_p_ParentObject == null)
            {
                return;
            }
            var FullName = CALLAZA_p_ParentObject.GetType().FullName;
            // Matched on the exact full type name, so a subclass of one of these types sets none
            // of the references.
            switch (FullName)
            {
                case "CALLAZA.INTRASTAT.CALLAZA_SAPMENU":
                    {
                        callaza_i_clsSAPMENU = (CALLAZA_SAPMENU)CALLAZA_p_ParentObject;
                        break;
                    }
                case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU":
                    {
                        callaza_i_clsFDPOLU = (CALLAZA_FDPOLU)CALLAZA_p_ParentObject;
                        break;
                    }
                case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ":
                    {
                        callaza_i_clsFDPOLCZ = (CALLAZA_FDPOLCZ)CALLAZA_p_ParentObject;
                        break;
                    }

                case "CALLAZA.INTRASTAT.CALLAZA_FDVZP":
                    {
                        callaza_i_clsFDVZP = (CALLAZA_FDVZP)CALLAZA_p_ParentObject;
                        break;
                    }
                case "CALLAZA.INTRASTAT.CALLAZA_SAPFORM":
                    {
                        callaza_i_clsSAPFORM = (CALLAZA_SAPFORM)CALLAZA_p_ParentObject;
                        break;
                    }
            }

        }
        /// <summary>
        /// Verejný access method pre AddON - Instancia CALLAZA_AddOn 
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            // Backing field assigned in the constructor; null until then.
            get { return callaza_i_clsAddOn; }
        }
        /// <summary>
        /// Verejný access method pre Bussiness - Instancia CALLAZA_Bussiness 
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Shortcut that every query and form helper in this class goes through.
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }
        #endregion
        #region "Akcie"
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The history list must exist before CALLAZA_m_LoadForm, because the top-level select
            // is pushed onto it there.
            CALLAZA_m_VytvorALZoznamSelectov();
            // Picks and runs the first select, then the base handler runs with the matrix already
            // filled.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// Metóda sa volá pred spustením akcie On Close (IT_FORM_CLOSE).
        /// Změna informace, že formulář CALLAZA_FDCS byl uzavřen.
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            //Parent SAPFORM
            if (callaza_i_clsSAPFORM != null)
            {
                // Cleared here so the SAP form parent no longer treats this code list as open;
                // CALLAZA_m_PrenosUdajovDoFDPOL clears the same flag when it closes the form
                // itself.
                callaza_i_clsSAPFORM.CALLAZA_p_CS_Activated = false;
            }
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Akcia sa prevoláva pred spustením GUI Click udalostí (BeforeAction = TRUE).
        /// Metóda ošetrí nasledujúci click v maticí
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            //SAP Forms.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_MCS":
                    // Row 0 is excluded, so clicks on the column titles do not load line data.
                    if (pVal.Row > 0)
                    {
                        try
                        {
                            // Freeze is released in finally, so an exception from the detail
                            // lookup still leaves the form unfrozen.
                            this.CALLAZA_p_SboForm.Freeze(true);
                            CALLAZA_m_DetailRiadkaFDCS(ref pVal);
                        }
                        finally
                        {
                            this.CALLAZA_p_SboForm.Freeze(false);
                        }
                    }
                    break;
                // Item "5" is the back button shown by CALLAZA_m_PridajSelectDoZoznamuSelectov
                // once the history holds more than one query.
                case "5":
                    try
                    {
                        this.CALLAZA_m_LoadingBegin(CALLAZA_p_LoadingMessage);
                        this.CALLAZA_p_SboForm.Freeze(true);
                        // The loading indicator and freeze are ended in finally, even if refilling
                        // the matrix throws.
                        CALLAZA_m_NaplnMaticuPredchadzajucimSelectom();

                    }
                    finally
                    {
                        this.CALLAZA_p_SboForm.Freeze(false);
                        this.CALLAZA_m_LoadingEnd();

                    }
                    break;
            }
            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Akcia sa prevoláva pred spustením GUI Double Click udalostí (BeforeAction = TRUE).
        /// Metóda ošetrí nasledujúci double click v maticí
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            //SAP Forms.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_MCS":
                    // Only data rows start the transfer; row 0 is the title row.
                    if (pVal.Row > 0)
                    {
                        // The freeze and loading indicator started here are released inside
                        // CALLAZA_m_PrenosUdajovDoFDPOL on every path.
                        this.CALLAZA_m_LoadingBegin(CALLAZA_p_LoadingMessage);
                        this.CALLAZA_p_SboForm.Freeze(true);
                        CALLAZA_m_PrenosUdajovDoFDPOL(ref pVal);
                    }
                    break;
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion
        #region "Pomocné metódy"

        /// <summary>
        /// Inicializácia a obslahované udalostí pri úvodnom otvorení formulára CALLAZA_FDCS.
        /// Tato metóda v závislosti od zadaného zdroja volá funkciu pre naplnenie maticie (CALLAZA_m_NaplnMaticuZoSelectu)
        /// - zdroj z menu CALLAZA_SAPMENU
        /// - zdroj z formulára CALLAZA_FDPOLU
        /// - zdroj z formulára CALLAZA_FDPOLCZ
        /// - zdroj z formulára CALLAZA_FDVZP
        /// - zdroj z SAP Formuláru
        /// </summary>

        private void CALLAZA_m_LoadForm()
        {
            // Marks that Freeze(true) was reached, so finally does not unfreeze or update the form
            // when the parent lookup failed first.
            bool ufOpened = false;

            try
            {
                // All six toolbar switches are passed false.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Unlike CALLAZA_m_SettingParentObjects there is no null check here, so opening
                // without a parent object throws.
                var name = CALLAZA_p_ParentObject.GetType().FullName;

                string strDatZm = "";
                // A parent type not listed below leaves strDatZm as "", which is passed on to the
                // validity condition unchanged.
                switch (name)
                {
                    case "CALLAZA.INTRASTAT.CALLAZA_SAPMENU":
                        {
                            // Callers without a document date pass "00000000" to
                            // CALLAZA_m_PodmienkaPlatnostiCiselnika; FDPOL callers pass their
                            // document date field converted to SQL form, and a SAP form passes
                            // CS_Params["DAT"].
                            strDatZm = "00000000";
                            break;
                        }
                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU":
                        {
                            // The date is read from the parent's CALLAZA_EDATF field and converted
                            // to SQL form before it is used.
                            strDatZm = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDPOLU.CALLAZA_p_SboForm, "CALLAZA_EDATF").ToString(),false, CALLAZA_p_SboCompany);
                            break;
                        }
                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ":
                        {
                            strDatZm = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDPOLCZ.CALLAZA_p_SboForm, "CALLAZA_EDATF").ToString(), false, CALLAZA_p_SboCompany);
                            break;
                        }
                    case "CALLAZA.INTRASTAT.CALLAZA_FDVZP":
                        {
                            strDatZm = "00000000";
                            break;
                        }
                    case "CALLAZA.INTRASTAT.CALLAZA_SAPFORM":
                        {
                            // The SAP form parent supplies the date already prepared in its
                            // CS_Params under "DAT".
                            strDatZm = callaza_i_clsSAPFORM.CALLAZA_p_CS_Params["DAT"].ToString();
                            break;
                        }
                }

                // The validity condition is stored once and substituted unquoted for
                // callaza_parameter3 in every select, including the count and parent queries.
                callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(strDatZm);

                #region "Otvorenie FDCS z FDPOLÚ"
                // Everything after this point runs under freeze, so the matrix fill and field
                // writes repaint once in finally.
                this.CALLAZA_p_SboForm.Freeze(true);
                ufOpened = true;
                callaza_loc_bPouzitySelect45 = false;
                // Shows the search code in CALLAZA_EKOD; the code is always written, whatever the
                // caller.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EKOD", CALLAZA_GlobalVars.callaza_FDCS_EKod);
                // The description is copied only when the caller id mentions CALLAZA_FDPOLU or
                // CALLAZA_FDPOLCZ.
                if (CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDPOLU") != -1 || CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDPOLCZ") != -1)
                {
                    // Cut to at most 100 characters; a 120-character description keeps its first
                    // 100.
                    string epop = CALLAZA_GlobalVars.callaza_FDCS_EPopis.Length > 100 ? CALLAZA_GlobalVars.callaza_FDCS_EPopis.Substring(0, 100):CALLAZA_GlobalVars.callaza_FDCS_EPopis;
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EPOP", epop);
                }
                // Four cases: no code and no description runs select 4, description only runs 2,
                // code only runs 1, both run 3.
                if (CALLAZA_GlobalVars.callaza_FDCS_EKod == "")
                {
                    if (CALLAZA_GlobalVars.callaza_FDCS_EPopis == "")
                    {
                        callaza_loc_bPouzitySelect45 = true;
                        // Only select 4 is recorded in the history here, so drilling down from 1–3
                        // starts an empty history and the back button appears only after the
                        // second drill-down.
                        CALLAZA_m_PridajSelectDoZoznamuSelectov(CALLAZA_m_Select(4));
                    }
                    else
                    {
                        // The returned SQL string is discarded, so selects 1–3 can never be
                        // replayed by the back button.
                        CALLAZA_m_Select(2);
                    }
                }
                else
                {
                    if (CALLAZA_GlobalVars.callaza_FDCS_EPopis == "")
                    {
                        CALLAZA_m_Select(1);
                    }
                    else
                    {
                        CALLAZA_m_Select(3);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Update follows the unfreeze so the rows added while frozen become visible.
                if (ufOpened)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboForm.Update();
                }
            }
        }
        /// <summary>
        /// Pomocná metóda - zdvojí apostrofy v hodnote vkladanej do SQL textu
        /// </summary>
        /// <param name="callaza_a_sValue">Hodnota parametra</param>
        /// <returns>ošetrená hodnota</returns>
        private static string CALLAZA_m_SqlText(string callaza_a_sValue)
        {
            // Doubles each apostrophe so a value such as a'b becomes a''b and stays inside its SQL
            // string literal; a null value stays null, and String.Replace with a null replacement
            // removes the placeholder.
            return callaza_a_sValue == null ? null : callaza_a_sValue.Replace("'", "''");
        }
        /// <summary>
        /// Pomocná metóda - vráti 'string select' podľa identifikátora a naplní ním maticu
        /// </summary>
        /// <param name="callaza_a_iSelectUID">Identifikátor selektu</param>
        /// <returns>string select</returns>
        private string CALLAZA_m_Select(int callaza_a_iSelectUID)
        {
            string sel = "";
            // The parameters come from the globals at call time, so a drill-down must update them
            // before calling this method, as CALLAZA_m_PrenosUdajovDoFDPOL does.
            string callaza_loc_sParameter1 = CALLAZA_GlobalVars.callaza_FDCS_EKod;
            string callaza_loc_sParameter2 = CALLAZA_GlobalVars.callaza_FDCS_EPopis;

            try
            {
                switch (callaza_a_iSelectUID)
                {
                    case 1:
                        sel = callaza_i_sSelectCS1;
                        break;
                    case 2:
                        sel = callaza_i_sSelectCS2;
                        break;
                    case 3:
                        sel = callaza_i_sSelectCS3;
                        break;
                    case 4:
                        sel = callaza_i_sSelectCS4;
                        break;

                    case 5:
                        sel = callaza_i_sSelectCS5;
                        break;

                    case 6:
                        sel = callaza_i_sSelectCS6;
                        break;

                    // Only ids 1–6 are valid; any other id throws with the localized message
                    // CALLAZA_m_Select_01.
                    default:
                        this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_Select_01");
                        throw new Exception(this.callaza_i_sErrMsg);
                }
                

                // Only the first two placeholders are escaped; the third is the prepared validity
                // condition and goes in as SQL text.
                sel = sel.Replace("callaza_parameter1", CALLAZA_m_SqlText(callaza_loc_sParameter1));
                sel = sel.Replace("callaza_parameter2", CALLAZA_m_SqlText(callaza_loc_sParameter2));
                sel = sel.Replace("callaza_parameter3", callaza_i_sPlatnostCiselnika);

                // The matrix is filled before the string is returned, so callers get both the
                // filled matrix and the SQL for the history.
                CALLAZA_m_NaplnMaticuZoSelectu(this.CALLAZA_p_SboForm, "CALLAZA_MCS", sel);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // The substituted SQL returned here is what the history stores.
            return sel;
        }
        /// <summary>
        /// Napĺňa maticu podľa zadaného SQL selectu
        /// </summary>
        /// <param name="callaza_a_sboForm">SAP formulár Intrastat</param>
        /// <param name="callaza_a_sItemName">Matica v SAP formulári, ktorú chcem naplniť</param>
        /// <param name="callaza_a_sSelect">SQL selekt použitý k naplneniu matice</param>
        public void CALLAZA_m_NaplnMaticuZoSelectu(Form callaza_a_sboForm, string callaza_a_sItemName, string callaza_a_sSelect)
        {
            Matrix matrix = null;
            Columns matrixColumns = null;
            UserDataSources userDataSources = null;
            UserDataSource userDataSource = null;
            ArrayList columns = new ArrayList();
            ArrayList userDataSourcesAL = new ArrayList();
            ArrayList aliasesAL = new ArrayList();
            string dbSourceAlias = "";
            string parameter1 = "";
            string parameter2 = "";
            string pocetRiadkov = "";

            try
            {
                userDataSources = callaza_a_sboForm.DataSources.UserDataSources;
                // The item must be a matrix; the cast throws for any other item type.
                matrix = ((Matrix)(callaza_a_sboForm.Items.Item(callaza_a_sItemName).Specific));
                matrixColumns = matrix.Columns;
                // Clearing first means each fill replaces the rows rather than appending to them.
                matrix.Clear();

                System.Data.DataTable dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelect);

                // Only data-bound columns take part, and their order defines the indexes used
                // below: index 0 holds the marker, 1 the code and 2 the second key, and their
                // aliases name both the user data source and the result column.
                foreach (Column column in matrixColumns)
                {
                    if (column.DataBind.DataBound == true)
                    {
                        columns.Add(column);

                        dbSourceAlias = column.DataBind.Alias;
                        aliasesAL.Add(dbSourceAlias);

                        userDataSource = userDataSources.Item(dbSourceAlias);
                        userDataSourcesAL.Add(userDataSource);
                    }
                }

                // Each result row is written into the bound user data sources and then added to
                // the matrix with AddRow.
                foreach (DataRow dr in dt.Rows)
                {
                    foreach (Column column in columns)
                    {
                        int index = columns.IndexOf(column);

                        // Reads the key pair of the current row, used to count that row's
                        // children; the loop stops once index 2 is read.
                        if (index == 1)
                        {
                            parameter1 = dr[aliasesAL[1].ToString()].ToString();
                        }
                        else if (index == 2)
                        {
                            parameter2 = dr[aliasesAL[2].ToString()].ToString();
                            break;
                        }
                    }
                    // Fills every bound user data source for this row before AddRow copies them
                    // into a new matrix line.
                    foreach (Column column in columns)
                    {
                        int index = columns.IndexOf(column);

                        userDataSource = ((UserDataSource)(userDataSourcesAL[index]));

                        // The marker column is not read from the result; it is derived from the
                        // child count of the row.
                        if (index == 0)
                        {
                            pocetRiadkov = callaza_i_sSelectPocet.Replace("callaza_parameter1", CALLAZA_m_SqlText(parameter1));
                            pocetRiadkov = pocetRiadkov.Replace("callaza_parameter2", CALLAZA_m_SqlText(parameter2));
                            pocetRiadkov = pocetRiadkov.Replace("callaza_parameter3", callaza_i_sPlatnostCiselnika);
                           
                            // One count query runs per result row, using the row's own code and
                            // second key rather than the search values in the globals.
                            string pocet = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(pocetRiadkov);
                            // A count of "0" means a leaf, and "=" lets a double click pass the
                            // code back. For example, a row with three children gets "+" after
                            // select 4 or 5 and "" after selects 1–3.
                            if (pocet == "0")
                            {
                                userDataSource.ValueEx = "=";
                            }
                            else
                            {
                                if (callaza_loc_bPouzitySelect45)
                                {
                                    userDataSource.ValueEx = "+";
                                }
                                else
                                {
                                    userDataSource.ValueEx = "";
                                }
                            }
                        }
                        else
                        {
                            // Columns other than the marker are copied from the result column that
                            // has the same name as their alias.
                            userDataSource.ValueEx = dr[aliasesAL[index].ToString()].ToString();
                        }
                    }
                    // Adds one row after the last line, taking its values from the user data
                    // sources just set.
                    matrix.AddRow(1, -1);
                }
                matrix.SelectionMode = BoMatrixSelect.ms_Auto;
                // The reset means the next fill shows "" for parent rows unless its caller sets
                // the flag again.
                callaza_loc_bPouzitySelect45 = false;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Pomocná metóda volaná pre doplnenie udajov do vstupného textového pola 'CALLAZA_TPOL' 
        /// </summary>
        /// <param name="callaza_a_parameter1">Parameter1 - kód tovaru</param>
        /// <param name="callaza_a_parameter2">Parameter2 - popis detailu položky</param>
        private void CALLAZA_m_DetailPolozky(string callaza_a_parameter1, string callaza_a_parameter2)
        {
            string selRodic = "";
            string prepojeniePolozky = "";

            try
            {
                // Select 6 looks up the row for a code and key pair and returns its partial
                // description plus the parent's code (RodicKod) and key (RodicPL).
                selRodic = callaza_i_sSelectCS6;
                selRodic = selRodic.Replace("callaza_parameter1", CALLAZA_m_SqlText(callaza_a_parameter1));
                selRodic = selRodic.Replace("callaza_parameter2", CALLAZA_m_SqlText(callaza_a_parameter2));
                selRodic = selRodic.Replace("callaza_parameter3", callaza_i_sPlatnostCiselnika);

                System.Data.DataTable dt;

                // Climbs from the clicked row toward the root, one query per level, prepending
                // each partial description.
                do
                {
                    dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(selRodic);

                    // An empty result ends the climb, keeping whatever was collected; if the first
                    // lookup is empty, CALLAZA_TPOL is set to "".
                    if (dt.Rows.Count <= 0)
                    {
                        break;
                    }
                    callaza_a_parameter1 = dt.Rows[0]["RodicKod"].ToString();
                    callaza_a_parameter2 = dt.Rows[0]["RodicPL"].ToString();
                    // Prepending puts the topmost level first. For example, a leaf text L under a
                    // parent P gives "L\r\n" after the first pass and "P\r\nL\r\n" after the
                    // second.
                    prepojeniePolozky = dt.Rows[0]["PopisCiastkovy"]?.ToString() + "\r\n" + prepojeniePolozky;

                    selRodic = callaza_i_sSelectCS6;
                    selRodic = selRodic.Replace("callaza_parameter1", CALLAZA_m_SqlText(callaza_a_parameter1));
                    selRodic = selRodic.Replace("callaza_parameter2", CALLAZA_m_SqlText(callaza_a_parameter2));
                    selRodic = selRodic.Replace("callaza_parameter3", callaza_i_sPlatnostCiselnika);
                }
                while (dt.Rows[0]["RodicKod"].ToString() != "" && dt.Rows[0]["RodicPL"].ToString() != "");

                // The whole chain replaces the previous content of CALLAZA_TPOL.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_TPOL", prepojeniePolozky);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Pomocná metóda volaná pre doplnenie udajov do vstupného textového pola 'CALLAZA_TPOL' 
        /// </summary>
        /// <param name="callaza_a_parameter1">Parameter1 - kód tovaru</param>
        /// <param name="callaza_a_parameter2">Parameter2 - popis detailu položky</param>
        private void CALLAZA_m_DalsiDetailPolozky(string callaza_a_parameter1, string callaza_a_parameter2)
        {
            string sql = "";
            string popis = "";

            try
            {
                // Same select 6 lookup as CALLAZA_m_DetailPolozky, but for one level only, without
                // climbing to the parents.
                sql = callaza_i_sSelectCS6;
                sql = sql.Replace("callaza_parameter1", CALLAZA_m_SqlText(callaza_a_parameter1));
                sql = sql.Replace("callaza_parameter2", CALLAZA_m_SqlText(callaza_a_parameter2));
                sql = sql.Replace("callaza_parameter3", callaza_i_sPlatnostCiselnika);

                System.Data.DataTable dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sql);
                // Reads the first row without checking the count, so an empty result throws here
                // and the exception goes to the caller.
                popis = popis + dt.Rows[0]["PopisCiastkovy"]?.ToString() + "\r\n";

                // popis starts empty, so CALLAZA_TPOL ends up holding only this one line plus
                // CRLF.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_TPOL", popis);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Detail zo selektu kliknutého riadka v maticí
        /// </summary>
        /// <param name="pVal"></param>
        private void CALLAZA_m_DetailRiadkaFDCS(ref ItemEvent pVal)
        {
            int callaza_loc_matrixRow = 0;
            string parameter1 = "";
            string parameter2 = "";

            try
            {
                // GetLineData copies the clicked row into the bound user data sources, which is
                // why S_Col1 and S_Col2 can be read afterwards.
                callaza_loc_matrixRow = pVal.Row;
                ((Matrix)(this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MCS").Specific)).GetLineData(callaza_loc_matrixRow);
                parameter1 = ((UserDataSource)this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col1")).ValueEx;
                parameter2 = ((UserDataSource)this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col2")).ValueEx;

                // The code and key of the clicked row start the climb that fills CALLAZA_TPOL.
                CALLAZA_m_DetailPolozky(parameter1, parameter2);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Detail zo selektu kliknutého riadka v maticí
        /// plus spojovník medzi popisom 'CALLAZA_TPOL'
        /// </summary>
        /// <param name="pVal"></param>
        private void CALLAZA_m_DalsiPopisDetailuPolozky(ref ItemEvent pVal)
        {
            int callaza_loc_matrixRow = 0;
            string parameter1 = "";
            string parameter2 = "";

            try
            {
                // Runs after a drill-down, when the matrix already holds the new child list and
                // the row index refers to that list.
                callaza_loc_matrixRow = pVal.Row;
                ((Matrix)(this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MCS").Specific)).GetLineData(callaza_loc_matrixRow);
                parameter1 = ((UserDataSource)this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col1")).ValueEx;
                parameter2 = ((UserDataSource)this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col2")).ValueEx;

                CALLAZA_m_DalsiDetailPolozky(parameter1, parameter2);
            }
            catch (Exception ex)
            {
                // An exception whose message contains "[66000-31]" is ignored and the drill-down
                // keeps its new list; any other exception is rethrown.
                if (ex.Message.IndexOf("[66000-31]") < 0)
                {
                    throw ex;
                }
                else
                {
                    //nepokracujem - nema dalsi riadok
                }

            }
        }
        /// <summary>
        /// Detail zo selektu kliknutého riadka v maticí
        /// + preposlanie do pôvodného FDPOLu odkial ste sem boli posunuti
        /// </summary>
        /// <param name="pVal"></param>
        private void CALLAZA_m_PrenosUdajovDoFDPOL(ref ItemEvent pVal)
        {
            UserDataSource callaza_loc_sKategoriaKodu = null;
            int callaza_loc_matrixRow = 0;
            bool testFreeze = false;
            try
            {
                // Loads the double-clicked row into the bound user data sources; the marker is
                // read from the source named "#".
                callaza_loc_matrixRow = pVal.Row;
                ((Matrix)(this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MCS").Specific)).GetLineData(callaza_loc_matrixRow);
                callaza_loc_sKategoriaKodu = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("#");

                // "=" rows are leaves and are passed back; "+" rows drill down; rows with "" fall
                // through both branches and only end the freeze and loading in finally.
                if (callaza_loc_sKategoriaKodu.ValueEx == "=")
                {
                    // Without a modal parent nothing is passed back; the early return still runs
                    // finally, which unfreezes and ends loading again.
                    if (this.CALLAZA_p_ModalParent == null)
                    {
                        this.CALLAZA_p_SboForm.Freeze(false);
                        this.CALLAZA_m_LoadingEnd();
                        return;
                    }

                    // A SAP form caller gets the code written into column U_CALLAZA_KOD of its own
                    // matrix, at the row it stored under "ROW" in CS_Params.
                    if (callaza_i_clsSAPFORM != null)
                    {
                        Matrix mtxCallFrom = (Matrix)callaza_i_clsSAPFORM.CALLAZA_p_CS_Params["MTX"];
                        CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(mtxCallFrom, "U_CALLAZA_KOD", (int)callaza_i_clsSAPFORM.CALLAZA_p_CS_Params["ROW"], ((UserDataSource)this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col1")).ValueEx);
                        // The unit from S_Col5 is written only when the calling matrix lets that
                        // column be edited.
                        if (mtxCallFrom.Columns.Item("U_CALLAZA_MJ").Editable == true)
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(mtxCallFrom, "U_CALLAZA_MJ", (int)callaza_i_clsSAPFORM.CALLAZA_p_CS_Params["ROW"], ((UserDataSource)this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col5")).ValueEx);
                        }
                        callaza_i_clsSAPFORM.CALLAZA_p_CS_Activated = false;
                    }
                    else
                    {
                        // beží nejaký FDPOL
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDPOL, "CALLAZA_EKOD", ((UserDataSource)this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col1")).ValueEx);

                        // Apart from CALLAZA_EKOD, the unit and the description text shown in
                        // CALLAZA_TPOL are sent only to callers whose id names FDPOLU, FDPOLCZ or
                        // FDVZP.
                        if (CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDPOLU") != -1 || CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDPOLCZ") != -1 || CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDVZP") != -1)
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDPOL, "CALLAZA_EMJ", ((UserDataSource)this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col5")).ValueEx);
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDPOL, "CALLAZA_TDSC", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_TPOL"));
                        }
                    }
                    // Loading is ended before Close because the form is gone afterwards.
                    this.CALLAZA_m_LoadingEnd();
                    this.CALLAZA_p_SboForm.Close();
                    // Tells finally not to unfreeze the form that has just been closed.
                    testFreeze = true;
                }
                else if (callaza_loc_sKategoriaKodu.ValueEx == "+")
                {
                    // The chosen row becomes the new parent code and description in the global
                    // values that CALLAZA_m_Select substitutes for callaza_parameter1 and
                    // callaza_parameter2.
                    CALLAZA_GlobalVars.callaza_FDCS_EKod = ((UserDataSource)this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col1")).ValueEx;
                    CALLAZA_GlobalVars.callaza_FDCS_EPopis = ((UserDataSource)this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col2")).ValueEx;
                    // Set so the child list marks its own parent rows "+" and can be drilled into
                    // further.
                    callaza_loc_bPouzitySelect45 = true;
                    // The select 5 query is stored in the history before the description of the
                    // chosen row is shown.
                    CALLAZA_m_PridajSelectDoZoznamuSelectov(CALLAZA_m_Select(5));
                    // Uses pVal.Row against the new list, so the description shown comes from the
                    // row at the same position in the child list.
                    CALLAZA_m_DalsiPopisDetailuPolozky(ref pVal);
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The freeze from the double-click handler is released here on every path except
                // the one that closed the form.
                if (testFreeze == false)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                }
                // Runs on every path, including after Close and after the early return, which
                // already called it.
                this.CALLAZA_m_LoadingEnd();
            }
        }
        private void CALLAZA_m_PridajSelectDoZoznamuSelectov(string callaza_a_sSelect)
        {
            try
            {
                // Appends at the end; the last entry is the query currently shown in the matrix.
                callaza_loc_alZoznamSelectov.Add(callaza_a_sSelect);

                // With one entry there is nothing to go back to, so button "5" is shown only from
                // the second entry on.
                if (callaza_loc_alZoznamSelectov.Count > 1)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_VisibleItem(this.CALLAZA_p_SboForm, "5");
                    this.CALLAZA_p_SboForm.Update();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        private void CALLAZA_m_OdstranSelectZoZoznamuSelectov(int callaza_a_iIndexOfAL)
        {
            try
            {
                // Removes by position; CALLAZA_m_NaplnMaticuPredchadzajucimSelectom passes the
                // last index, so the history works as a stack.
                callaza_loc_alZoznamSelectov.RemoveAt(callaza_a_iIndexOfAL);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        private void CALLAZA_m_VytvorALZoznamSelectov()
        {
            try
            {
                // A new list each time the form loads, so no history survives from an earlier
                // opening.
                callaza_loc_alZoznamSelectov = new ArrayList();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        private void CALLAZA_m_NaplnMaticuPredchadzajucimSelectom()
        {
            int callaza_loc_iPocetSelectov = 0;
            string callaza_loc_sPrecedingSelect = "";

            try
            {
                // The entry before the last is the previous view. For example, with [A, B, C] the
                // matrix is refilled with B and C is removed, leaving [A, B].
                callaza_loc_iPocetSelectov = callaza_loc_alZoznamSelectov.Count;
                // With a single entry the same query is shown again, and the removal below leaves
                // the history empty.
                if (callaza_loc_iPocetSelectov == 1)
                {
                    callaza_loc_sPrecedingSelect = callaza_loc_alZoznamSelectov[0].ToString();
                }
                else if (callaza_loc_iPocetSelectov > 1)
                {
                    // The last entry is the view now on screen, so index Count-2 is the one to
                    // return to.
                    callaza_loc_sPrecedingSelect = callaza_loc_alZoznamSelectov[callaza_loc_iPocetSelectov - 2].ToString();
                }
                // Set so the earlier list shows "+" on its parent rows again and they can be
                // drilled into.
                callaza_loc_bPouzitySelect45 = true;
                CALLAZA_m_NaplnMaticuZoSelectu(this.CALLAZA_p_SboForm, "CALLAZA_MCS", callaza_loc_sPrecedingSelect);
                // The removal happens after the refill, so a failing refill leaves the history
                // unchanged.
                CALLAZA_m_OdstranSelectZoZoznamuSelectov(callaza_loc_iPocetSelectov - 1);

                // Hides the back button once only the first query is left, since going back
                // further would just show that same list again.
                if (callaza_loc_alZoznamSelectov.Count == 1)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_UnVisibleItem(this.CALLAZA_p_SboForm, "5");
                    this.CALLAZA_p_SboForm.Update();
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        #endregion

    }
}
