using System;
using System.Collections;
using System.Data;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.StoredProcs;
using SAPbobsCOM;
using SAPbouiCOM;


namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Business class
    /// </summary>
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        private event callaza_InsertingEventHandler callaza_Inserting;

        #region Constructors

        /// <summary>
        /// CALLAZA_Bussiness class' constructor.
        /// </summary>
        public CALLAZA_Bussiness(CALLAZA_AddOn callaza_a_clsAddOn)
            : base(callaza_a_clsAddOn)
        {
            callaza_i_sFormName = "CALLAZA_Bussiness";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sMessageBOF = "";
            callaza_i_sMessageEOF = "";
            callaza_i_sMessageYes = "";
            callaza_i_sMessageNo = "";
            callaza_i_sMessageOK = "";
            callaza_i_sMessageCancel = "";
            callaza_i_sMessageContinue = "";
            callaza_i_alRatesParams = new ArrayList();
            callaza_i_alBulkImportPar1 = new ArrayList();
            callaza_i_alBulkImportPar2 = new ArrayList();
            callaza_i_alBulkKumulPar = new ArrayList();
            callaza_i_alBulkRozKumulPar = new ArrayList();
            callaza_i_alBulkTestPar1 = new ArrayList();
            callaza_i_alBulkTestPar2 = new ArrayList();
            _htOverenieICDPHparam = new Hashtable();
            // Validity condition in HANA SQL syntax. A record is valid when its start date is on
            // or before today and its end date is on or after today or empty. Dates are compared
            // as YYYYMMDD strings, so the text order matches the date order.
            callaza_i_sPlatnostSJaKO = "(TO_VARCHAR(U_CALLAZA_DAS,'YYYYMMDD') <= TO_VARCHAR(CURRENT_DATE,'YYYYMMDD')) AND ((TO_VARCHAR(U_CALLAZA_DAE,'YYYYMMDD') >= TO_VARCHAR(CURRENT_DATE,'YYYYMMDD')) OR (U_CALLAZA_DAE IS NULL))";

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

            // Set before the queries below are loaded, because they read paths through
            // CALLAZA_p_AddOn, which returns this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Every query comes from the same file, SQL directory + "CALLAZA_Bussiness" +
            // extension, chosen by index. The indexes are not consecutive: 131 comes after 13, and
            // 102 and 103 come after 37.
            callaza_i_sSelectPlatnost = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 1);
            callaza_i_sSelectONAS = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 2);
            callaza_i_sSelectLocalCurrency = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 3);
            callaza_i_sSelectTableDescr = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 4);
            callaza_i_sSelectCISH = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 5);

            callaza_i_sSelectFC = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 6);
            callaza_i_sSelectPOCP = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 7);
            callaza_i_sSelectPOCP_Count = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 8);
            callaza_i_sSelectPolozky = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 9);
            callaza_i_sSelectNuloveHlas = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 10);
            callaza_i_sSelectPredosleHlas = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 11);
            callaza_i_sSelectPocetKum = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 12);
            callaza_i_sSelectCurrencyRate = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 13);
            callaza_i_sSelectCurrencyRateCZ = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 131);
            callaza_i_sSelectTypHlasenia = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 14);
            callaza_i_sSelectFunkcnyKod = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 15);
            callaza_i_sSelectCountFC = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 16);

            // Query 17 takes two placeholders. callaza_parameter9 becomes "--", which comments out
            // the rest of that SQL line, and callaza_parameter10 is removed.
            callaza_i_sSelectUDTInfo = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 17);
            callaza_i_sSelectUDTInfo = callaza_i_sSelectUDTInfo.Replace("callaza_parameter9", "--");
            callaza_i_sSelectUDTInfo = callaza_i_sSelectUDTInfo.Replace("callaza_parameter10", "");

            callaza_i_sSelectFSInfo = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 18);
            callaza_i_sSelectUpdateBLK = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 19);
            callaza_i_sSelectBLK = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 20);
            callaza_i_sSelectIOSZ1 = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 21);
            callaza_i_sSelectIOSZ2 = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 22);
            callaza_i_sSelectSJZjed = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 23);
            callaza_i_sSelectMsgDisp = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 24);
            callaza_i_sSelectMsgDispUpdate = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 25);

            callaza_i_sSelectExistsIOMJ = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 26);
            callaza_i_sSelectExistsIODO = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 27);
            callaza_i_sSelectExistsIOVH = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 28);
            callaza_i_sSelectExistsIOCS_SK = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 29);
            callaza_i_sSelectExistsIOCS_CZ = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 30);
            callaza_i_sSelectExistsIOCS_MJ_SK = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 31);
            callaza_i_sSelectExistsIOCS_MJ_CZ = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 32);

            callaza_i_sSelectHlav = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 33);

            _sSelectUvolni = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 34);
            _sSelectExistsIOST = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 35);
            _sSelectLastCISH = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 36);
            _sSelectSUMH = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 37);

            callaza_i_sSelectAddonRecordsSKK = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 102);
            callaza_i_sSelectAddonRecordsEUR = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 103);

            // Runs last, after every query string has been loaded.
            CALLAZA_m_GetAddOnSettings();
        }

        #endregion Constructors



        #region Properties

        /// <summary>
        /// Read only property, return the current CALLAZA_AddOn instance.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Read only property, return the locale column value : MessageBOF.
        /// </summary>
        public string CALLAZA_p_MessageBOF
        {
            get { return callaza_i_sMessageBOF; }
        }

        /// <summary>
        /// Read only property, return the locale column value : MessageEOF.
        /// </summary>
        public string CALLAZA_p_MessageEOF
        {
            get { return callaza_i_sMessageEOF; }
        }

        /// <summary>
        /// Read only property, return the locale column value : MessageYes.
        /// </summary>
        public string CALLAZA_p_MessageYes
        {
            get { return callaza_i_sMessageYes; }
        }

        /// <summary>
        /// Read only property, return the locale column value : MessageNo.
        /// </summary>
        public string CALLAZA_p_MessageNo
        {
            get { return callaza_i_sMessageNo; }
        }

        /// <summary>
        /// Read only property, return the locale column value : MessageOK.
        /// </summary>
        public string CALLAZA_p_MessageOK
        {
            get { return callaza_i_sMessageOK; }
        }

        /// <summary>
        /// Read only property, return the locale column value : MessageCancel.
        /// </summary>
        public string CALLAZA_p_MessageCancel
        {
            get { return callaza_i_sMessageCancel; }
        }

        /// <summary>
        /// Read only property, return the locale column value : MessageContinue.
        /// </summary>
        public string CALLAZA_p_MessageContinue
        {
            get { return callaza_i_sMessageContinue; }
        }

        /// <summary>
        /// Read only property, return the condition for date of validity.
        /// </summary>
        public string CALLAZA_p_PlatnostSJaKO
        {
            get { return callaza_i_sPlatnostSJaKO; }
        }

        /// <summary>
        /// Write property, set the value of the flag CALLAZA_p_PressedRates.
        /// Read property, return the value of the flag CALLAZA_p_PressedRates, true = repeat KH, false = not repeat KH.
        /// </summary>
        public bool CALLAZA_p_PressedRates
        {
            // When true, the rates step is repeated.
            set { callaza_i_bPressedRates = value; }
            get { return callaza_i_bPressedRates; }
        }

        /// <summary>
        /// Read only property, return list of parameters for SP dm version 0027.
        /// </summary>
        public ArrayList CALLAZA_p_RatesParams
        {
            // Parameter list for the rates stored procedure. It starts empty in the constructor
            // and is filled by other code.
            get { return callaza_i_alRatesParams; }
        }

        /// <summary>
        /// Zjednodusena verzia version_2.54.02-
        /// </summary>
        public int CALLAZA_p_DPP
        {
            get { return callaza_i_iDPP; }
            set { callaza_i_iDPP = value; }
        }

        /// <summary>
        /// Rok, pre ktory sa prace Intrastat
        /// </summary>
        public String CALLAZA_p_TYPD
        {
            get { return callaza_i_sTYPD; }
            set { callaza_i_sTYPD = value; }
        }

        /// <summary>
        /// Mesiac, pre ktory sa prace Intrastat
        /// </summary>
        public String CALLAZA_p_ANP
        {
            get { return callaza_i_sANP; }
            set { callaza_i_sANP = value; }
        }

        /// <summary>
        /// Zjednodusena verzia version_2.54.02+ =L_P
        /// </summary>
        public int CALLAZA_p_LPP
        {
            get { return callaza_i_iLPP; }
            set { callaza_i_iLPP = value; }
        }

        /// <summary>
        /// Kod vyhlasovatela
        /// </summary>
        public String CALLAZA_p_KPCS
        {
            get { return callaza_i_sKPCS; }
            set { callaza_i_sKPCS = value; }
        }

        /// <summary>
        /// Export suborov
        /// Default = empty
        /// </summary>
        public string p_DO
        {
            get { return _sDO; }
            set { _sDO = value; }
        }

        /// <summary>
        /// Date picker/filter, ktory sa pre export pouziva
        /// Default = empty
        /// </summary>
        public string p_DP
        {
            get { return _sDP; }
            set { _sDP = value; }
        }

        /// <summary>
        /// Export poloziek Intrastatu - periodika
        /// Default = empty
        /// </summary>
        public string p_DOPR
        {
            get { return _sDOPR; }
            set { _sDOPR = value; }
        }

        /// <summary>
        /// Flag If repaired item we export
        /// </summary>
        public bool p_DRFH
        {
            set { _bDRFH = value; }
            get { return _bDRFH; }
        }

        /// <summary>
        /// Flag, ci sa poloziky exportuju aj do ORFH
        /// </summary>
        public bool p_ORFH
        {
            set { _bORFH = value; }
            get { return _bORFH; }
        }

        /// <summary>
        /// Flag for ExistVendorPayment
        /// </summary>
        public bool p_AZV
        {
            get { return _bAZV; }
            set { _bAZV = value; }
        }

        /// <summary>
        /// Length for fld S_VZV.
        /// </summary>
        public int p_LZV
        {
            get { return _iLZV; }
            set { _iLZV = value; }
        }

        /// <summary>
        /// Length for fld S_RPFS.
        /// </summary>
        public int p_LRH
        {
            get { return _iLRH; }
            set { _iLRH = value; }
        }

        #endregion Properties



        #region Business Procedures

        /// <summary>
        /// Get source code from help XML file then write in datatable and create frorm for it
        /// </summary>
        /// <param name="callaza_a_sFormName">Name of the form</param>
        /// <param name="callaza_a_sItemName">Name of the item</param>
        public void CALLAZA_m_GetHelp(string callaza_a_sFormName, string callaza_a_sItemName)
        {
            string callaza_l_sXmlFilePath = "";
            string callaza_l_sDescription = "";

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                callaza_l_sXmlFilePath = CALLAZA_p_AddOn.CALLAZA_p_AddOnStartUpPath + "Help\\" + callaza_a_sFormName + "_HLP.xml" ;

                DataSet callaza_l_dtsHelp = new DataSet();
                try
                {
                    // A missing or unreadable help file is reported to the user, and execution
                    // then carries on into the lookup below.
                    callaza_l_dtsHelp.ReadXml(callaza_l_sXmlFilePath);
                }
                catch
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetHelp_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }

                // The item UID goes into the Select filter unescaped, so a UID holding a single
                // quote breaks the filter expression. When the help file failed to load, the
                // dataset has no "item" table and this line throws after the message above.
                DataRow[] callaza_dftRow = callaza_l_dtsHelp.Tables["item"].Select("uid='" + callaza_a_sItemName + "'");

                // When several help rows share a UID, only the first one is shown.
                if (callaza_dftRow.Length > 0)
                {
                    callaza_l_sDescription = callaza_dftRow[0]["description"].ToString();
                    string callaza_l_sHelp = callaza_dftRow[0]["help"].ToString();
                    // The help form reads its texts from these globals, so they must be set before
                    // CALLAZA_FDHLP is created.
                    CALLAZA_GlobalVars.callaza_glo_FDHLPDescription = callaza_l_sDescription;
                    CALLAZA_GlobalVars.callaza_glo_FDHLPHelp = callaza_l_sHelp;
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDHLP", this);
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetHelp_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception callaza_l_errException)
            {
                throw callaza_l_errException;
            }
        }

        /// <summary>
        /// Set params from select to form
        /// </summary>
        /// <param name="callaza_a_sboForm">Form contained selecting matrix</param>
        /// <param name="callaza_a_sMatrix">Matrix with selected row</param>
        /// <param name="callaza_a_sColumn">A column to be loaded into</param>
        /// <param name="callaza_a_iRow">Selected row</param>
        public void CALLAZA_m_SetDetailFromMatrixRow(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, string callaza_a_sColumn, int callaza_a_iRow)
        {
            string callaza_l_sValue = "";

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                ((SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific).GetLineData(callaza_a_iRow);
                // GetLineData copies the chosen matrix row into the form's user data sources, so
                // the value is read from the data source, not from the matrix cell.
                callaza_l_sValue = callaza_a_sboForm.DataSources.UserDataSources.Item(callaza_a_sColumn).ValueEx;

                // The value is written back only when both the source form and the source item are
                // known, otherwise it is dropped.
                if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular != "" && CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem != "")
                {
                    CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem, callaza_l_sValue);
                }

                // The source globals are cleared even when nothing was written, so a later
                // selection form cannot write into a stale target.
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = "";
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "";
                callaza_a_sboForm.Close();
            }
            catch (Exception callaza_l_errException)
            {
                throw callaza_l_errException;
            }
        }

        /// <summary>
        /// Test kumulovanych poloziek
        /// </summary>
        /// <param name="callaza_a_sboForm"></param>
        /// <returns></returns>
        public int CALLAZA_m_TestKumulaciePoloziek(SAPbouiCOM.Form callaza_a_sboForm)
        {
            int callaza_l_iReturnValue = 0;

            try
            {
                string callaza_l_sIDHla = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOHLA@").ToString();
                string callaza_l_sCFC = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CFC").ToString();
                string callaza_l_sCSTAV = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CSTAV").ToString();

                // The cumulated line count is returned to the caller whatever the form state, even
                // when no buttons are switched.
                callaza_l_iReturnValue = this.CALLAZA_m_GetPocetKumPoloziek(callaza_l_sIDHla);

                // Buttons are switched only for CFC "O" or "N" with state "R". In any other
                // combination, items "5", "6", "11" and "13" keep their current enabled state.
                if (callaza_l_sCFC == "O" || callaza_l_sCFC == "N")
                {
                    if (callaza_l_sCSTAV == "R")
                    {
                        // When lines are cumulated, items "5", "6" and "11" are locked and only
                        // "13" stays usable. Without cumulation it is the other way round.
                        if (callaza_l_iReturnValue != 0)
                        {
                            CALLAZA_m_DisableItem(callaza_a_sboForm, "5");
                            CALLAZA_m_DisableItem(callaza_a_sboForm, "6");
                            CALLAZA_m_DisableItem(callaza_a_sboForm, "11");
                            CALLAZA_m_EnableItem(callaza_a_sboForm, "13", false);
                        }
                        else
                        {
                            CALLAZA_m_EnableItem(callaza_a_sboForm, "5", false);
                            CALLAZA_m_EnableItem(callaza_a_sboForm, "6", false);
                            CALLAZA_m_EnableItem(callaza_a_sboForm, "11", false);
                            CALLAZA_m_DisableItem(callaza_a_sboForm, "13");
                        }

                        // This runs after the cumulation branch, so a declaration with no lines
                        // always ends with "6" and "13" disabled, whatever the branch before
                        // enabled.
                        if (this.CALLAZA_m_GetPocetPoloziek(callaza_l_sIDHla) == 0)
                        {
                            CALLAZA_m_DisableItem(callaza_a_sboForm, "6");
                            CALLAZA_m_DisableItem(callaza_a_sboForm, "13");
                        }
                    }
                }
            }
            catch (Exception callaza_l_errException)
            {
                throw callaza_l_errException;
            }

            return callaza_l_iReturnValue;
        }

        /// <summary>
        /// Execute SP_KontrolaPoloziek
        /// </summary>
        /// <param name="callaza_a_sIDHla">via dm_base\dm_kau\version0003</param>
        /// <param name="callaza_a_sIDPol">via dm_base\dm_kau\version0003</param>
        /// <param name="callaza_a_sPriznak">via dm_base\dm_kau\version0003</param>
        /// <param name="callaza_a_bMsg">Flag show message</param>
        /// <returns>true=no records to check, false=records found or error</returns>
        public bool CALLAZA_m_ExecuteSP_KontrolaPoloziek(string callaza_a_sIDHla, string callaza_a_sIDPol, string callaza_a_sPriznak, bool callaza_a_bMsg)
        {
            bool callaza_l_bReturnValue = false;

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                CALLAZA_StoredProc callaza_l_clsStoredProc = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                CALLAZA_ResultSP callaza_l_clsResultSP;
                ArrayList callaza_l_alParams = new ArrayList();

                callaza_l_alParams.Add(callaza_a_sIDHla); //'IDH
                callaza_l_alParams.Add(callaza_a_sIDPol); //'IDP
                callaza_l_alParams.Add(callaza_a_sPriznak); //'Priznak
                // The parameter order IDH, IDP, Priznak, DPP must match the stored procedure
                // signature. DPP is the current value of CALLAZA_p_DPP.
                callaza_l_alParams.Add(callaza_i_iDPP.ToString());

                // The procedure name is built as "sp_" + namespace prefix + add-on code +
                // "_KontrolaPoloziek".
                callaza_l_clsResultSP = callaza_l_clsStoredProc.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KontrolaPoloziek", callaza_l_alParams);


                // A procedure error is shown to the user and the method returns false, the same
                // value as when problem rows were found.
                if (callaza_l_clsResultSP.CALLAZA_p_IsError)
                {
                    callaza_i_sErrMsg = m_GetSPErrorMsg(callaza_l_clsResultSP.CALLAZA_p_ErrorCode, callaza_l_clsResultSP.CALLAZA_p_ErrorMsg, false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    // Each returned row is a problem found. Its S_POPCH code is swapped for the
                    // localized text in place before the table fills the CALLAZA_MKON matrix on
                    // the new form.
                    if (callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        foreach (DataRow callaza_dr in callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows)
                        {
                            callaza_dr["S_POPCH"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_dr["S_POPCH"].ToString());
                        }

                        // The form has to be created first, because that sets
                        // CALLAZA_GlobalVars.callaza_glo_FDKON, which is used as the target in the
                        // next call.
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKON", this);
                        CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_GlobalVars.callaza_glo_FDKON, "CALLAZA_MKON", callaza_l_clsResultSP.CALLAZA_p_ResultTable);
                    }
                    else
                    {
                        callaza_l_bReturnValue = true;

                        // The "no problems" message appears only when asked for. The return value
                        // is true either way.
                        if (callaza_a_bMsg)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KontrolaPoloziek_01");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                }
            }
            catch (Exception callaza_l_errException)
            {
                throw callaza_l_errException;
            }

            return callaza_l_bReturnValue;
        }

        /// <summary>
        /// Refresh form FZHLA
        /// </summary>
        public void CALLAZA_m_RefreshFZHLA()
        {
            try
            {
                // An empty form UID means the declaration list form is not open, and nothing is
                // refreshed.
                if (CALLAZA_GlobalVars.callaza_glo_FZHLA != "")
                {
                    // The stored conditions are appended to the base query; the declaration list
                    // clears them once it has used them, so the list is rebuilt without the filter the
                    // user last applied (only conditions stored since then still apply).
                    CALLAZA_GlobalVars.callaza_glo_sSelect = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_FZHLA" + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 1) + CALLAZA_GlobalVars.callaza_glo_sConditions;
                    // The callaza_parameter1 placeholder is replaced by the message language of
                    // the add-on.
                    CALLAZA_GlobalVars.callaza_glo_sSelect = CALLAZA_GlobalVars.callaza_glo_sSelect.Replace("callaza_parameter1", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);

                    SAPbouiCOM.Form callaza_l_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FZHLA);
                    // The matrix is cleared before it is refilled, so rows from the previous query
                    // do not remain.
                    CALLAZA_m_SetMatrixClear(callaza_l_sboForm, "CALLAZA_MHLA");
                    CALLAZA_m_SetMatrixFromDataSupply(callaza_l_sboForm, "CALLAZA_MHLA", CALLAZA_GlobalVars.callaza_glo_sSelect);
                    CALLAZA_m_MatrixSelectionModeAuto(callaza_l_sboForm, "CALLAZA_MHLA");
                }
            }
            catch (Exception callaza_l_errException)
            {
                throw callaza_l_errException;
            }
        }

        /// <summary>
        /// This sets and opens marketing documents linked objects
        /// </summary>
        /// <param name="callaza_a_sboForm"> Current form </param>
        /// <param name="callaza_a_sItemUID"> Linked button UID</param>
        /// <param name="callaza_a_sDocShortName">Text on Matrix on form </param>
        public void CALLAZA_m_OpenAndSetMarketingDocuments(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, string callaza_a_sDocShortName)
        {
            try
            {
                if ((callaza_a_sDocShortName.Length > 2))
                {
                    // Keeps only the first two characters as the document type code, e.g.
                    // "FA12345" gives "FA". The length check above guarantees at least three
                    // characters, so a bare two-letter code never reaches the switch.
                    string callaza_l_sDocType = callaza_a_sDocShortName.Remove(2, (callaza_a_sDocShortName.Length - 2));
                    // The result of Remove is discarded, so callaza_a_sDocShortName is left as
                    // passed in; string methods return a new string and never change the original.
                    callaza_a_sDocShortName.Remove(0, 2);

                    // A type code not listed here falls through with no case matched, so nothing
                    // is opened and no message is shown.
                    switch (callaza_l_sDocType)
                    {
                        case "FA": //invoice
                            CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, BoLinkedObject.lf_Invoice);
                            break;
                        case "DO": //Delivery notes
                            CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, BoLinkedObject.lf_DeliveryNotes);
                            break;
                        case "VP": //Goods returns
                            CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, BoLinkedObject.lf_GoodsReturns);
                            break;
                        case "DN": // Purchase Invoice Credit Memo
                            CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, BoLinkedObject.lf_PurchaseInvoiceCreditMemo);
                            break;
                        case "OD": //Invoice Credit Memo
                            CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, BoLinkedObject.lf_InvoiceCreditMemo);
                            break;
                        case "VD": //Delivery Notes Returns
                            CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, BoLinkedObject.lf_DeliveryNotesReturns);
                            break;
                        case "DF": //Purchase Invoice
                            CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, BoLinkedObject.lf_PurchaseInvoice);
                            break;
                        case "PR": //Goods Receipt PO
                            CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, BoLinkedObject.lf_GoodsReceiptPO);
                            break;
                    }
                }
            }
            catch (Exception callaza_l_errException)
            {
                throw callaza_l_errException;
            }
        }

        /// <summary>
        /// This sets and opens marketing documents linked objects
        /// </summary>
        /// <param name="a_sboForm"> Current form </param>
        /// <param name="a_sMtxUID">Matrix UID</param>
        /// <param name="a_ColUid">Matrix column UID</param>
        /// <param name="a_iRow">Matrix row</param>
        /// <param name="a_sDocShortName">Text on Matrix on form </param>
        /// <param name="a_sLB_Item">Linked Button Item</param>
        /// <param name="a_sET_Item">EditText item</param>
        public void CALLAZA_m_OpenAndSetMarketingDocuments(SAPbouiCOM.Form a_sboForm, string a_sMtxUID, string a_ColUid, Int32 a_iRow, string a_sDocShortName, string a_sLB_Item, string a_sET_Item)
        {
            try
            {
                if ((a_sDocShortName.Length > 2))
                {
                    // Same two-character type prefix as the overload above; texts of two
                    // characters or fewer are skipped entirely by the length check.
                    string callaza_l_sDocType = a_sDocShortName.Remove(2, (a_sDocShortName.Length - 2));

                    // Stays empty when the type code is not listed below, and the empty value is
                    // what stops the link and the click further down.
                    string callaza_l_sLBItem = "";
                    BoLinkedObject callaza_l_bDocType = BoLinkedObject.lf_None;

                    switch (callaza_l_sDocType)
                    {
                        case "FA": //invoice
                            callaza_l_sLBItem = "13";
                            callaza_l_bDocType = BoLinkedObject.lf_Invoice;
                            break;
                        case "DO": //Delivery notes
                            callaza_l_sLBItem = "15";
                            callaza_l_bDocType = BoLinkedObject.lf_DeliveryNotes;
                            break;
                        case "VP": //Goods returns
                            callaza_l_sLBItem = "21";
                            callaza_l_bDocType = BoLinkedObject.lf_GoodsReturns;
                            break;
                        case "DN": // Purchase Invoice Credit Memo
                            callaza_l_sLBItem = "19";
                            callaza_l_bDocType = BoLinkedObject.lf_PurchaseInvoiceCreditMemo;
                            break;
                        case "OD": //Invoice Credit Memo
                            callaza_l_sLBItem = "14";
                            callaza_l_bDocType = BoLinkedObject.lf_InvoiceCreditMemo;
                            break;
                        case "VD": //Delivery Notes Returns
                            callaza_l_sLBItem = "16";
                            callaza_l_bDocType = BoLinkedObject.lf_DeliveryNotesReturns;
                            break;
                        case "DF": //Purchase Invoice
                            callaza_l_sLBItem = "18";
                            callaza_l_bDocType = BoLinkedObject.lf_PurchaseInvoice;
                            break;
                        case "PR": //Goods Receipt PO
                            callaza_l_sLBItem = "20";
                            callaza_l_bDocType = BoLinkedObject.lf_GoodsReceiptPO;
                            break;
                    }

                    // The edit text is filled before the link is set and the button clicked, so
                    // the linked object opens with the key read from the matrix cell of the chosen
                    // row.
                    if (callaza_l_sLBItem != "")
                    {
                        CALLAZA_m_SetItemValue(a_sboForm, a_sET_Item, CALLAZA_m_GetMatrixCellValue(a_sboForm, a_sMtxUID, a_ColUid, a_iRow));
                        CALLAZA_m_LinkToBObject(a_sboForm, a_sLB_Item, callaza_l_bDocType, callaza_l_sLBItem);
                        // Clicking the linked button in linked mode makes the client open the
                        // target document, as if the user had pressed the arrow.
                        a_sboForm.Items.Item(a_sLB_Item).Click(BoCellClickType.ct_Linked);
                    }
                }
            }

            catch (Exception callaza_l_errException)
            {
                throw callaza_l_errException;
            }
        }

        #endregion Business Procedures
    }
}
