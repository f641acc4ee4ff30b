/*
 * Builds the business layer of the add-on's reporting forms on top of a shared base class. The
 * constructor reads a fixed set of SQL query texts by entry number from one SQL file named after
 * the form name, prepares parameter lists, and then loads add-on settings. The public properties
 * expose these messages, filters and report variables to the forms. The methods show XML help,
 * pass a matrix row value back to the form that opened a picker, enable or disable buttons from
 * item and cumulation counts, run the item-check stored procedure, refresh the report list, and
 * open linked documents. Several methods pass values between forms through CALLAZA_GlobalVars, so
 * those globals must be set before the call.
 */
#region using
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.StoredProcs;
using SAPbobsCOM;
using SAPbouiCOM;
#endregion

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Derives from the base business class of the same name and adds the report-specific queries,
    /// settings and form actions.
    /// </summary>
    public class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        #region Private parameters

        /// <summary>
        /// Add-on reference that CALLAZA_p_AddOn returns. The constructor sets it before the SQL
        /// reads, because every read builds its path through that property.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        private event callaza_InsertingEventHandler callaza_Inserting;

        #endregion

        #region Constructor

        /// <summary>
        /// Runs the base constructor first and then overwrites the form name, the messages and the
        /// query fields. Add-on settings load last, after all query texts are in place.
        /// </summary>
        public CALLAZA_Bussiness(CALLAZA_AddOn callaza_a_clsAddOn)
            : base(callaza_a_clsAddOn)
        {
            // Also serves as the form key for error text lookups through CALLAZA_Lang, so the help
            // and check messages below are resolved under this name.
            callaza_i_sFormName = "CALLAZA_Bussiness";
            // Cleared here. Each path that shows an error fills it just before the message box.
            callaza_i_sErrMsg = string.Empty;

            // The button and navigation texts start empty. Nothing in this class assigns them
            // again, so the matching properties return empty strings unless other code sets them.
            callaza_i_sMessageBOF = "";
            callaza_i_sMessageEOF = "";
            callaza_i_sMessageYes = "";
            callaza_i_sMessageNo = "";
            callaza_i_sMessageOK = "";
            callaza_i_sMessageCancel = "";
            callaza_i_sMessageContinue = "";

            // Fresh lists for rates lookup, bulk import, cumulation and test parameters.
            // CALLAZA_p_RatesParams hands out this same instance, so anything a caller adds stays
            // in the list.
            callaza_i_alRatesParams = new System.Collections.ArrayList();
            callaza_i_alBulkImportPar1 = new System.Collections.ArrayList();
            callaza_i_alBulkImportPar2 = new System.Collections.ArrayList();
            callaza_i_alBulkKumulPar = new System.Collections.ArrayList();
            callaza_i_alBulkRozKumulPar = new System.Collections.ArrayList();
            callaza_i_alBulkTestPar1 = new System.Collections.ArrayList();
            callaza_i_alBulkTestPar2 = new System.Collections.ArrayList();
            // Hashtable that holds parameters under keys. It starts empty for each new instance.
            _htOverenieICDPHparam = new Hashtable();

            // Validity filter for records that have a start date and an optional end date. A row
            // is valid today when U_CALLAZA_DAS is on or before today and U_CALLAZA_DAE is on or
            // after today or is null. The dates are compared as YYYYMMDD text, so the ordering
            // stays chronological, e.g. "20240105" < "20240210".
            callaza_i_sPlatnostSJaKO = "(TO_VARCHAR(U_CALLAZA_DAS,'YYYYMMDD') <= TO_VARCHAR(CURRENT_DATE,'YYYYMMDD')) AND ((TO_VARCHAR(U_CALLAZA_DAE,'YYYYMMDD') >= TO_VARCHAR(CURRENT_DATE,'YYYYMMDD')) OR (U_CALLAZA_DAE IS NULL))";

            // Each query field is first reset to empty and then filled from the SQL file below.
            // This way no text left over from the base constructor survives.
            callaza_i_sSelectPlatnost = "";
            callaza_i_sSelectONAS = "";
            callaza_i_sSelectLocalCurrency = "";
            callaza_i_sSelectTableDescr = "";
            callaza_i_sSelectCISH = "";
            callaza_i_sSelectFC = "";
            callaza_i_sSelectPOCP = "";
            callaza_i_sSelectPOCP_Count = "";
            callaza_i_sSelectPolozky = "";
            callaza_i_sSelectNuloveHlas = "";
            callaza_i_sSelectPredosleHlas = "";
            callaza_i_sSelectPocetKum = "";
            callaza_i_sSelectCurrencyRate = "";
            callaza_i_sSelectCurrencyRateCZ = "";
            callaza_i_sSelectTypHlasenia = "";
            callaza_i_sSelectFunkcnyKod = "";
            callaza_i_sSelectCountFC = "";
            callaza_i_sSelectUDTInfo = "";
            callaza_i_sSelectFSInfo = "";
            callaza_i_sSelectUpdateBLK = "";
            callaza_i_sSelectBLK = "";
            callaza_i_sSelectIOSZ1 = "";
            callaza_i_sSelectIOSZ2 = "";
            callaza_i_sSelectSJZjed = "";
            callaza_i_sSelectMsgDisp = "";
            callaza_i_sSelectMsgDispUpdate = "";
            callaza_i_sSelectExistsIOMJ = "";
            callaza_i_sSelectExistsIODO = "";
            callaza_i_sSelectExistsIOVH = "";
            callaza_i_sSelectExistsIOCS_SK = "";
            callaza_i_sSelectExistsIOCS_CZ = "";
            callaza_i_sSelectExistsIOCS_MJ_SK = "";
            callaza_i_sSelectExistsIOCS_MJ_CZ = "";
            callaza_i_sSelectHlav = "";
            _sSelectUvolni = "";
            _sSelectExistsIOST = "";
            _sSelectLastCISH = "";
            _sSelectSUMH = "";
            callaza_i_sSelectAddonRecordsSKK = "";
            callaza_i_sSelectAddonRecordsEUR = "";

            //===========================================================
            //nastavime privatne premenne pre triedu CALLAZA_AddOn
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Every query comes from the one SQL file named after callaza_i_sFormName. The name
            // must therefore be set before these reads, and changing it points all of them at a
            // different file.
            callaza_i_sSelectPlatnost = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 1);
            // Each call rebuilds the same path from the directory, the form name and the
            // extension, and only the entry number changes. Entry 2 goes to the ONAS query.
            callaza_i_sSelectONAS = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 2);
            callaza_i_sSelectLocalCurrency = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 3);
            callaza_i_sSelectTableDescr = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 4);
            callaza_i_sSelectCISH = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 5);
            callaza_i_sSelectFC = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 6);
            callaza_i_sSelectPOCP = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 7);
            callaza_i_sSelectPOCP_Count = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 8);
            callaza_i_sSelectPolozky = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 9);
            callaza_i_sSelectNuloveHlas = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 10);
            callaza_i_sSelectPredosleHlas = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 11);
            callaza_i_sSelectPocetKum = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 12);
            callaza_i_sSelectCurrencyRate = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 13);
            // Entry numbers need not be consecutive. This one reads entry 131, and the add-on
            // record queries further down read 102 and 103.
            callaza_i_sSelectCurrencyRateCZ = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 131);
            callaza_i_sSelectTypHlasenia = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 14);
            callaza_i_sSelectFunkcnyKod = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 15);
            callaza_i_sSelectCountFC = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 16);
            callaza_i_sSelectUDTInfo = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 17);
            // The query text carries placeholders. callaza_parameter9 becomes "--", which comments
            // out the rest of that SQL line, and callaza_parameter10 is dropped. The query read
            // from the file must keep both markers, or these replacements do nothing.
            callaza_i_sSelectUDTInfo = callaza_i_sSelectUDTInfo.Replace("callaza_parameter9", "--");
            callaza_i_sSelectUDTInfo = callaza_i_sSelectUDTInfo.Replace("callaza_parameter10", "");
            // From here the reads go on one entry at a time, 18 through 37, each into its own
            // field.
            callaza_i_sSelectFSInfo = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 18);
            callaza_i_sSelectUpdateBLK = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 19);
            callaza_i_sSelectBLK = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 20);
            callaza_i_sSelectIOSZ1 = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 21);
            callaza_i_sSelectIOSZ2 = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 22);
            callaza_i_sSelectSJZjed = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 23);
            callaza_i_sSelectMsgDisp = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 24);
            callaza_i_sSelectMsgDispUpdate = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 25);
            callaza_i_sSelectExistsIOMJ = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 26);
            callaza_i_sSelectExistsIODO = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 27);
            callaza_i_sSelectExistsIOVH = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 28);
            callaza_i_sSelectExistsIOCS_SK = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 29);
            callaza_i_sSelectExistsIOCS_CZ = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 30);
            callaza_i_sSelectExistsIOCS_MJ_SK = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 31);
            callaza_i_sSelectExistsIOCS_MJ_CZ = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 32);
            callaza_i_sSelectHlav = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 33);
            _sSelectUvolni = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 34);
            _sSelectExistsIOST = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 35);
            _sSelectLastCISH = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 36);
            _sSelectSUMH = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 37);
            // The two add-on record queries differ only by currency in their names. They come from
            // entries 102 and 103 of the same file.
            callaza_i_sSelectAddonRecordsSKK = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 102);
            callaza_i_sSelectAddonRecordsEUR = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 103);

            // Called only after every query field is filled, so settings loading can already use
            // the queries.
            this.CALLAZA_m_GetAddOnSettings();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Read-only access to the add-on that the constructor received. Every SBO application,
        /// company and path call in this class goes through it.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        /// <summary>
        /// The message properties below only return the strings set in the constructor and have no
        /// setters.
        /// </summary>
        public string CALLAZA_p_MessageBOF
        {
            get { return callaza_i_sMessageBOF; }
        }
        public string CALLAZA_p_MessageEOF
        {
            get { return callaza_i_sMessageEOF; }
        }
        public string CALLAZA_p_MessageYes
        {
            get { return callaza_i_sMessageYes; }
        }
        public string CALLAZA_p_MessageNo
        {
            get { return callaza_i_sMessageNo; }
        }
        public string CALLAZA_p_MessageOK
        {
            get { return callaza_i_sMessageOK; }
        }
        public string CALLAZA_p_MessageCancel
        {
            get { return callaza_i_sMessageCancel; }
        }
        public string CALLAZA_p_MessageContinue
        {
            get { return callaza_i_sMessageContinue; }
        }
        /// <summary>
        /// Returns the validity filter built in the constructor, to be appended to a WHERE clause
        /// of queries on tables with U_CALLAZA_DAS and U_CALLAZA_DAE columns.
        /// </summary>
        public string CALLAZA_p_PlatnostSJaKO
        {
            get { return callaza_i_sPlatnostSJaKO; }
        }
        /// <summary>
        /// Plain flag with no logic in either accessor.
        /// </summary>
        public bool CALLAZA_p_PressedRates
        {
            set { callaza_i_bPressedRates = value; }
            get { return callaza_i_bPressedRates; }
        }
        //zoznam parametrov pre vyhladavanie kurzovych listkov
        public ArrayList CALLAZA_p_RatesParams
        {
            // Returns the list reference itself, not a copy.
            get { return callaza_i_alRatesParams; }
        }
        //premenna DPP
        public int CALLAZA_p_DPP
        {
            // KontrolaPoloziek converts this value with ToString and passes it as the fourth
            // procedure argument, so it must be set before that call. An unset field passes "0".
            get { return callaza_i_iDPP; }
            set { callaza_i_iDPP = value; }
        }
        //premenna TYPD
        public string CALLAZA_p_TYPD
        {
            // The report variables from here down are plain get and set pairs with no checks. They
            // are stored here for other code to read back.
            get { return callaza_i_sTYPD; }
            set { callaza_i_sTYPD = value; }
        }
        //premenna ANP
        public string CALLAZA_p_ANP
        {
            get { return callaza_i_sANP; }
            set { callaza_i_sANP = value; }
        }
        //premenna LPP
        public int CALLAZA_p_LPP
        {
            get { return callaza_i_iLPP; }
            set { callaza_i_iLPP = value; }
        }
        //premenna KPCS
        public string CALLAZA_p_KPCS
        {
            get { return callaza_i_sKPCS; }
            set { callaza_i_sKPCS = value; }
        }
        //premenna DO
        public string p_DO
        {
            // Same pattern for the p_ properties, which use underscore-named fields instead of the
            // callaza_i_ ones.
            get { return _sDO; }
            set { _sDO = value; }
        }
        //premenna DP
        public string p_DP
        {
            get { return _sDP; }
            set { _sDP = value; }
        }
        //premenna DOPR
        public string p_DOPR
        {
            get { return _sDOPR; }
            set { _sDOPR = value; }
        }
        //premenna DRFH
        public bool p_DRFH
        {
            get { return _bDRFH; }
            set { _bDRFH = value; }
        }
        //premenna ORFH
        public bool p_ORFH
        {
            get { return _bORFH; }
            set { _bORFH = value; }
        }
        //premenna AZV
        public bool p_AZV
        {
            get { return _bAZV; }
            set { _bAZV = value; }
        }
        //premenna LZV
        public int p_LZV
        {
            get { return _iLZV; }
            set { _iLZV = value; }
        }
        //premenna LRH
        public int p_LRH
        {
            get { return _iLRH; }
            set { _iLRH = value; }
        }
        #endregion

        #region Help routines

        /// <summary>
        /// Looks up the help entry for one item of one form and opens the help form with its texts.
        /// A missing or unreadable help file or an unknown item ends with a message box instead of
        /// an exception.
        /// </summary>
        public void CALLAZA_m_GetHelp(string callaza_a_sFormName, string callaza_a_sItemName)
        {
            string callaza_l_sFormXML = "";
            string callaza_l_sHelpDescription = "";
            string callaza_loc_sHelp = "";

            try
            {
                // Switches to US culture before any parsing or formatting, which keeps help
                // loading independent of the user's locale.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                //vytvorenie cesty k suboru napovedy daneho formulara
                callaza_l_sFormXML = CALLAZA_p_AddOn.CALLAZA_p_AddOnStartUpPath + "Help\\" + callaza_a_sFormName + "_HLP.xml";

                //nacitanie suboru napovedy do datasetu
                DataSet callaza_loc_dsHelp = new DataSet();
                // A file that cannot be read is reported to the user and ends the method. The help
                // form is not opened.
                try
                {
                    callaza_loc_dsHelp.ReadXml(callaza_l_sFormXML);
                }
                catch
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetHelp_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    return;
                }

                //najdenice zaznamu v datasete
                DataRow[] callaza_loc_drRow = callaza_loc_dsHelp.Tables["item"].Select("uid='" + callaza_a_sItemName + "'");
                if (callaza_loc_drRow.Length > 0)
                {
                    // If several rows share the uid, only the first is used.
                    callaza_l_sHelpDescription = callaza_loc_drRow[0]["description"].ToString();
                    callaza_loc_sHelp = callaza_loc_drRow[0]["help"].ToString();

                    // The texts are stored in globals before the help form is created.
                    CALLAZA_GlobalVars.callaza_glo_FDHLPDescription = callaza_l_sHelpDescription;
                    CALLAZA_GlobalVars.callaza_glo_FDHLPHelp = callaza_loc_sHelp;

                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDHLP", this);
                }
                else
                {
                    // An item with no help entry gets a localized message.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetHelp_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion

        #region Matrix routines

        /// <summary>
        /// Runs when a row is chosen in a picker matrix. It reads the chosen value, writes it into
        /// the item of the form that opened the picker, and closes the picker.
        /// </summary>
        public void CALLAZA_m_SetDetailFromMatrixRow(Form callaza_a_sboForm, string callaza_a_sMatrix, string callaza_a_sColumn, int callaza_a_iRow)
        {
            string callaza_l_sValue = "";
            try
            {
                // Sets US culture first, as the other entry points here do.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                //v matici sa pozicionujeme na zaznam
                ((Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific).GetLineData(callaza_a_iRow);

                //zo zvolaneho zaznamu berieme informacie
                callaza_l_sValue = callaza_a_sboForm.DataSources.UserDataSources.Item(callaza_a_sColumn).ValueEx;

                //vratime data do formulara z ktoreho bol formular zavolany
                if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular != "" && CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem != "")
                {
                    CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem, (object)callaza_l_sValue);
                }

                // Both globals are cleared whether or not a value was sent back. A later picker
                // can therefore not write into a stale target. This does not happen if an
                // exception occurred earlier.
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = "";
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "";
                //formular zatvorime
                callaza_a_sboForm.Close();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion

        #region Select routines

        /// <summary>
        /// Returns the cumulation count for the report on the form. For document types O and N in
        /// state R, it also switches the MPK, MPP, ZPK and ZPP buttons by that count and by the
        /// item count.
        /// </summary>
        public int CALLAZA_m_TestKumulaciePoloziek(Form callaza_a_sboForm)
        {
            int callaza_l_iPocetKum = 0;

            try
            {
                // Reads the report ID, document type and report state from form items. These drive
                // both queries and the button logic below.
                string callaza_l_sIDHla = ((object)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOHLA@")).ToString();
                string callaza_l_sTypDokladu = ((object)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CFC")).ToString();
                string callaza_l_sStavHlasenia = ((object)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CSTAV")).ToString();

                //zistime ci pocet kumulacii alebo pocet poloziek
                callaza_l_iPocetKum = CALLAZA_m_GetPocetKumPoloziek(callaza_l_sIDHla);

                //ak je mozne sa kumulovat, bude pocet kumulacii zistovany automaticky, nie manualne
                if (callaza_l_sTypDokladu == "O" || callaza_l_sTypDokladu == "N") //objednavka, dobropis objednavky
                {
                    // Buttons change only in state R. In any other state they keep whatever
                    // enablement they had.
                    if (callaza_l_sStavHlasenia == "R")
                    {
                        // With, for example, three cumulations, items 5, 6 and 11 are disabled and
                        // 13 is enabled. With zero cumulations, 5, 6 and 11 are enabled and 13 is
                        // disabled.
                        if (callaza_l_iPocetKum != 0)
                        {
                            CALLAZA_m_DisableItem(callaza_a_sboForm, "5");          //btn MPK
                            CALLAZA_m_DisableItem(callaza_a_sboForm, "6");          //btn MPP
                            CALLAZA_m_DisableItem(callaza_a_sboForm, "11");         //btn ZPK
                            CALLAZA_m_EnableItem(callaza_a_sboForm, "13", false);   //btn ZPP
                        }
                        else
                        {
                            CALLAZA_m_EnableItem(callaza_a_sboForm, "5", false);    //btn MPK
                            CALLAZA_m_EnableItem(callaza_a_sboForm, "6", false);    //btn MPP
                            CALLAZA_m_EnableItem(callaza_a_sboForm, "11", false);   //btn ZPK
                            CALLAZA_m_DisableItem(callaza_a_sboForm, "13");         //btn ZPP
                        }
                        //ak nie su ziadne polozky v hlaseni, tak musia byt disablovane btn na manualne zadavanie a priprave do hlasenia
                        if (CALLAZA_m_GetPocetPoloziek(callaza_l_sIDHla) == 0)
                        {
                            CALLAZA_m_DisableItem(callaza_a_sboForm, "6");          //btn MPP
                            CALLAZA_m_DisableItem(callaza_a_sboForm, "13");         //btn ZPP
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return callaza_l_iPocetKum;
        }
        /// <summary>
        /// Runs the item-check procedure for one report, item and flag. It returns true only when
        /// the procedure succeeds and returns no rows. It returns false both when the procedure
        /// fails and when it returns rows, which are then shown in the problem form.
        /// </summary>
        public bool CALLAZA_m_ExecuteSP_KontrolaPoloziek(string callaza_a_sIDHla, string callaza_a_sIDPol, string callaza_a_sPriznak, bool callaza_a_bMsg)
        {
            bool callaza_l_bError = false;
            try
            {
                // US culture is set before building arguments, so the DPP number is turned into
                // text the same way on every locale.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                //kontrola poloziek v danom hlaseni
                CALLAZA_StoredProc callaza_loc_clsSP = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                CALLAZA_ResultSP callaza_loc_clsResultSP;

                // The procedure reads its arguments by position: report ID, item ID, flag, then
                // DPP as text.
                ArrayList callaza_loc_alParams = new ArrayList();
                callaza_loc_alParams.Add(callaza_a_sIDHla);
                callaza_loc_alParams.Add(callaza_a_sIDPol);
                callaza_loc_alParams.Add(callaza_a_sPriznak);
                callaza_loc_alParams.Add(callaza_i_iDPP.ToString());

                // The procedure name is built from the add-on prefix and code. For example, prefix
                // "X" and code "Y" give "sp_XY_KontrolaPoloziek".
                callaza_loc_clsResultSP = callaza_loc_clsSP.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KontrolaPoloziek", callaza_loc_alParams);

                // A failed call shows the translated error from m_GetSPErrorMsg and leaves the
                // result false.
                if (callaza_loc_clsResultSP.CALLAZA_p_IsError)
                {
                    callaza_i_sErrMsg = m_GetSPErrorMsg(callaza_loc_clsResultSP.CALLAZA_p_ErrorCode, callaza_loc_clsResultSP.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    if (callaza_loc_clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        //correct error msg if it is in language tag
                        foreach (DataRow dr in callaza_loc_clsResultSP.CALLAZA_p_ResultTable.Rows)
                        {
                            // Each problem text in column S_POPCH is treated as a language key and
                            // replaced in place with its translation under the "CALLAZA_SP" form
                            // key. The table is changed before it reaches the matrix.
                            dr["S_POPCH"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", dr["S_POPCH"].ToString());
                        }
                        // The problem form must exist before the matrix is filled, because
                        // FillMatrix targets the form ID stored in callaza_glo_FDKON.
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKON", this);
                        CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_GlobalVars.callaza_glo_FDKON, "CALLAZA_MKON", callaza_loc_clsResultSP.CALLAZA_p_ResultTable);
                    }
                    else
                    {
                        // An empty result sets the return value to true. A message appears only
                        // when callaza_a_bMsg is true, so callers can run the check silently.
                        callaza_l_bError = true;
                        if (callaza_a_bMsg)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KontrolaPoloziek_01");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return callaza_l_bError;
        }
        /// <summary>
        /// Reloads the report list matrix with the current filter. It does nothing unless the list
        /// form ID global is set.
        /// </summary>
        public void CALLAZA_m_RefreshFZHLA()
        {
            try
            {
                if (CALLAZA_GlobalVars.callaza_glo_FZHLA != "")
                {
                    // The stored filter conditions are appended to query 1 of the list SQL file,
                    // so the query text must end where a condition can follow. The language then
                    // replaces callaza_parameter1.
                    CALLAZA_GlobalVars.callaza_glo_sSelect = this.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_FZHLA" + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 1) + CALLAZA_GlobalVars.callaza_glo_sConditions;
                    CALLAZA_GlobalVars.callaza_glo_sSelect = CALLAZA_GlobalVars.callaza_glo_sSelect.Replace("callaza_parameter1", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);

                    // The form is fetched by the stored ID, so that form must still be open.
                    Form callaza_loc_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FZHLA);

                    // The matrix is cleared first and then filled from the new query, so rows of
                    // the old result do not stay. Selection mode is set again after filling.
                    this.CALLAZA_m_SetMatrixClear(callaza_loc_sboForm, "CALLAZA_MHLA");
                    this.CALLAZA_m_SetMatrixFromDataSupply(callaza_loc_sboForm, "CALLAZA_MHLA", CALLAZA_GlobalVars.callaza_glo_sSelect);
                    this.CALLAZA_m_MatrixSelectionModeAuto(callaza_loc_sboForm, "CALLAZA_MHLA");
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion

        /// <summary>
        /// Opens the business document behind a link item. The first two letters of the short
        /// document name choose the object type.
        /// </summary>
        public void CALLAZA_m_OpenAndSetMarketingDocuments(Form callaza_a_sboForm, string callaza_a_sItemUID, string callaza_a_sDocShortName)
        {
            try {
                // Names of two characters or fewer do nothing, because only longer names reach the
                // switch.
                if (callaza_a_sDocShortName.Length > 2)
                {
                    // Remove keeps only the first two characters. For example, "FA1024" with
                    // length 6 removes 4 characters from index 2 and leaves "FA".
                    string callaza_l_sTypDokladu = callaza_a_sDocShortName.Remove(2, callaza_a_sDocShortName.Length - 2);
                    switch (callaza_l_sTypDokladu)
                    {
                        // FA links to an invoice, DO to a delivery note, VP to a goods return, DN
                        // to a purchase credit memo, OD to a sales credit memo, VD to a delivery
                        // note return, DF to a purchase invoice, and PR to a goods receipt PO.
                        case "FA":
                            CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, BoLinkedObject.lf_Invoice);
                            break;

                        case "DO":
                            CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, BoLinkedObject.lf_DeliveryNotes);
                            break;

                        case "VP":
                            CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, BoLinkedObject.lf_GoodsReturns);
                            break;

                        case "DN":
                            CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, BoLinkedObject.lf_PurchaseInvoiceCreditMemo);
                            break;

                        case "OD":
                            CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, BoLinkedObject.lf_InvoiceCreditMemo);
                            break;

                        case "VD":
                            CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, BoLinkedObject.lf_DeliveryNotesReturns);
                            break;

                        case "DF":
                            CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, BoLinkedObject.lf_PurchaseInvoice);
                            break;

                        case "PR":
                            CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, BoLinkedObject.lf_GoodsReceiptPO);
                            // Any other prefix matches no case and leaves the link untouched.
                            break;
                    }
                }
            }
            catch(Exception e)
            {
                throw e;
            }
        }
    }
}
