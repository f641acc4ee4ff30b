/*
 * Sets up one add-on segment inside a larger main add-on built on the SAP Business One UI API
 * (SAPbouiCOM). The constructor reads embedded XML resources, some of them encrypted, and compares
 * the versions they hold with those stored in the company database. The result of that comparison
 * decides whether the segment counts as all OK and active. It then loads module, report and
 * report-menu tables, fixes the demo mode and, only for an active segment, prepares picker
 * parameters, the menu, the base form and event registration. State is kept in base-class
 * properties and in flags shared with the main add-on, so the order of the setup calls matters.
 * Form names are later turned into form objects here, and form definitions get the local currency
 * inserted.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.IO;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.INTRASTAT;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.MainAddOn;
using CALLAZA.Base.Menu;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_AddOn : CALLAZA.Base.AddOn.CALLAZA_AddOn
    {
        /// <summary>
        /// Each argument is handed unchanged to the base constructor. The body then runs a fixed
        /// sequence in which later steps read what earlier steps set. For example,
        /// CALLAZA_m_GetDBInfo sets CALLAZA_p_CLCReq and CALLAZA_p_AddOnAllOK, and
        /// CALLAZA_m_GeneralCompanyInfo reads both when it filters report rows and decides whether
        /// to refresh the report menu.
        /// </summary>
        public CALLAZA_AddOn(string callaza_a_sMainCode,
                         CALLAZA_MainAddOn callaza_a_clsMainAddOn,
                         string callaza_a_sAddOnName,
                         string callaza_a_sAddOnPrefix,
                         string callaza_a_sConnectMode,
                         string callaza_a_sApplicationStartUpPath,
                         string callaza_a_sFormsDirectory,
                         string callaza_a_sMenuDirectory,
                         string callaza_a_sCodeListDirectory,
                         string callaza_a_sHelpDirectory,
                         string callaza_a_sMessagesDirectory,
                         string callaza_a_sReportsDirectory,
                         string callaza_a_sRptDirectory,
                         string callaza_a_sSchemaDirectory,
                         string callaza_a_sSqlSourceDirectory,
                         string callaza_a_sImagesDirectory,
                         string callaza_a_sTemplatesDirectory,
                         string callaza_a_sPrefixNamespace2,
                         string callaza_a_sAddOnCode,
                        int callaza_a_iTablePrefix):
            base(callaza_a_sMainCode,
                 callaza_a_clsMainAddOn,
                 callaza_a_sAddOnName,
                 callaza_a_sAddOnPrefix,
                 callaza_a_sConnectMode,
                 callaza_a_sApplicationStartUpPath,
                 callaza_a_sFormsDirectory,
                 callaza_a_sMenuDirectory,
                 callaza_a_sCodeListDirectory,
                 callaza_a_sHelpDirectory,
                 callaza_a_sMessagesDirectory,
                 callaza_a_sReportsDirectory,
                 callaza_a_sRptDirectory,
                 callaza_a_sSchemaDirectory,
                 callaza_a_sSqlSourceDirectory,
                 callaza_a_sImagesDirectory,
                 callaza_a_sTemplatesDirectory,
                 callaza_a_sPrefixNamespace2,
                 callaza_a_sAddOnCode,
                 callaza_a_iTablePrefix)
        {
            // The trailing dot matters: CALLAZA_m_GetResourceDataset joins this prefix directly to
            // names such as "Resources.CALLAZA_Addon.xml" to form the manifest resource name
            // "CALLAZA.INTRASTAT.Resources.CALLAZA_Addon.xml".
            callaza_i_sProjectNamespace = "CALLAZA.INTRASTAT.";
            callaza_i_sFormName = "CALLAZA_AddOn";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sResourceCompany = "Resources.CALLAZA_Company.xml";
            callaza_i_sResourceSP = "Resources.CALLAZA_SP_H.xml";
            callaza_i_sResourceOB = "Resources.CALLAZA_OB.xml";
            callaza_i_sResourceAddOn = "Resources.CALLAZA_Addon.xml";
            callaza_i_sResourceModul = "Resources.CALLAZA_Modul.xml";
            callaza_i_sResourceRpt = "Resources.CALLAZA_Rpt.xml";
            callaza_i_sResourceRptSAPMenu = "Resources.CALLAZA_RptSAPMenu.xml";
            callaza_i_sCurrentFormName = string.Empty;
            callaza_i_sAddOnVersionTable = string.Empty;
            callaza_i_sLocalCurrency = "";
            callaza_i_sHomeCountry = "";
            callaza_i_sFormTypeUDT_IOCS = "";
            // The three picker tables are created on every construction, so the properties below
            // never return null, but they stay empty unless the segment turns out active.
            _htPickerParamPOL = new Hashtable();
            _htPickerParamDOC = new Hashtable();
            _htPickerParamMAT = new Hashtable();

            // This must run before CALLAZA_m_GetAddOnInfo, because the base class and the resource
            // loader both rely on the project namespace.
            base.CALLAZA_p_ProjectNamespace = callaza_i_sProjectNamespace;
            // The add-on version read here is compared with the database version inside
            // CALLAZA_m_GetDBInfo, so it has to be loaded first.
            CALLAZA_m_GetAddOnInfo();
            // Passing true always sets CALLAZA_p_Sec. Because of that, later loads of resources
            // flagged as encrypted go through decryption.
            CALLAZA_m_SetSecurity(true);
            CALLAZA_m_HandleUserForms(true);
            // The business object has to exist before anything uses CALLAZA_p_Bussiness: reading
            // messages, checking version tables, decrypting resources and changing the report
            // menu.
            callaza_i_clsBussiness = new CALLAZA_Bussiness(this);
            CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();
            // All the version and compatibility flags are computed here, and
            // CALLAZA_p_AddOnActive, which the condition below reads, is set here too.
            CALLAZA_m_GetDBInfo();
            // The flag is set to true just before CALLAZA_m_UseDemoSetting runs, so the licence is
            // actually checked there and demo mode is not simply switched off.
            CALLAZA_p_VerifyLicence = true;
            CALLAZA_m_UseDemoSetting();
            // This also copies the local currency and home country from the main add-on.
            // CALLAZA_m_CreateForm below depends on that, because CALLAZA_m_AssignSboFormEvent
            // inserts the currency into form definitions.
            CALLAZA_m_GeneralCompanyInfo();
            CALLAZA_p_RegisteredAppEvent = true;
            CALLAZA_p_RegisteredMenuEvent = true;
            CALLAZA_p_RegisteredItemEvent = true;
            CALLAZA_p_RegisteredFormDataEvent = true;
            // Right-click events and toolbar events for the SAP form are turned off for this
            // segment. The other four event types stay registered.
            CALLAZA_p_RegisteredRightClickEvent = false;
            CALLAZA_p_RegisteredToolBarEventForSAPFORM = false;
            // The main add-on's overall flag and this segment's active flag must both be true.
            // CALLAZA_p_AddOnActive already requires this segment's own all-OK result, so an
            // inactive or outdated segment gets no menu, no form and no event registration.
            if (callaza_a_clsMainAddOn.CALLAZA_p_AddOnAllOK && CALLAZA_p_AddOnActive)
            {
                // The picker tables are pre-filled with the same fixed keys that callers later
                // overwrite through p_PickerParamPOL and p_PickerParamDOC. Hashtable.Add throws on
                // a duplicate key, so each key can be added only once here.
                _htPickerParamPOL.Add("Init", "");
                _htPickerParamPOL.Add("Form", "");
                _htPickerParamPOL.Add("Value", "");
                _htPickerParamPOL.Add("Mtx", "");
                _htPickerParamPOL.Add("ColKOD", "");
                _htPickerParamPOL.Add("ColMJ", "");
                _htPickerParamPOL.Add("ColPOPIS", "");
                _htPickerParamPOL.Add("ValuePOPIS", "");
                // Row starts at -1, an int, while every other entry is an empty string, so readers
                // must cast this entry differently.
                _htPickerParamPOL.Add("Row", -1);

                _htPickerParamDOC.Add("Init", "");
                _htPickerParamDOC.Add("Form", "");
                _htPickerParamDOC.Add("Value", "");
                _htPickerParamDOC.Add("Mtx", "");
                _htPickerParamDOC.Add("ColKOD", "");
                _htPickerParamDOC.Add("ColMJ", "");
                _htPickerParamDOC.Add("ColPOPIS", "");
                _htPickerParamDOC.Add("ValuePOPIS", "");
                _htPickerParamDOC.Add("Row", -1);

                // The MAT table holds only three of the keys the other two tables use: no matrix,
                // column or row entries.
                _htPickerParamMAT.Add("Init", "");
                _htPickerParamMAT.Add("Form", "");
                _htPickerParamMAT.Add("Value", "");

                // The menu is refreshed before the base form is created and before events are
                // registered. Menu-driven form loading therefore finds the segment's menu already
                // in place.
                CALLAZA_m_RefreshMenu();
                CALLAZA_m_CreateForm("CALLAZA_SAPFORM", this);
                // The flags set above are passed on unchanged, so right-click registration follows
                // the false value set earlier.
                CALLAZA_m_RegistryEvents(CALLAZA_p_RegisteredAppEvent, CALLAZA_p_RegisteredMenuEvent, CALLAZA_p_RegisteredItemEvent, CALLAZA_p_RegisteredFormDataEvent, CALLAZA_p_RegisteredRightClickEvent);
            }
        }
        /// <summary>
        /// The property returns the one business object built in the constructor. It is null if
        /// anything reads it before that point.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBussiness; }
        }
        /// <summary>
        /// The property holds the form name most recently passed to CALLAZA_m_SetFormFocus, or a
        /// value set directly by other code.
        /// </summary>
        public string CALLAZA_p_CurrentFormName
        {
            set { callaza_i_sCurrentFormName = value; }
            get { return callaza_i_sCurrentFormName; }
        }
        public string CALLAZA_p_LocalCurrency
        {
            get { return callaza_i_sLocalCurrency; }
        }
        public string CALLAZA_p_HomeCountry
        {
            get { return callaza_i_sHomeCountry; }
        }
        /// <summary>
        /// Both values are copied from the main add-on in CALLAZA_m_GeneralCompanyInfo and stay
        /// false until then.
        /// </summary>
        public bool CALLAZA_p_DirectRate
        {
            get { return callaza_i_bDirectRate; }
        }
        public bool CALLAZA_p_Functionality88
        {
            get { return callaza_i_bFunctionality88; }
        }
        /// <summary>
        /// The constructor starts this value as an empty string. It is only ever changed through
        /// this setter.
        /// </summary>
        public string CALLAZA_p_FormTypeUDT_IOCS
        {
            set { callaza_i_sFormTypeUDT_IOCS = value; }
            get { return callaza_i_sFormTypeUDT_IOCS; }
        }
        /// <summary>
        /// The getter returns the same Hashtable instance each time, so changes made by a caller
        /// are seen by every other reader of the POL picker parameters.
        /// </summary>
        public Hashtable p_PickerParamPOL
        {
            get { return _htPickerParamPOL; }
        }
        public Hashtable p_PickerParamDOC
        {
            get { return _htPickerParamDOC; }
        }
        public Hashtable p_PickerParamMAT
        {
            get { return _htPickerParamMAT; }
        }

        /// <summary>
        /// The new menu object is stored in CALLAZA_p_Menu, which CALLAZA_m_LanguageChangedSegment
        /// later reloads when the language changes.
        /// </summary>
        protected override CALLAZA_Menu CALLAZA_m_LoaderCallazaMenu(string callaza_a_sMenuName)
        {
            CALLAZA_p_Menu = new CALLAZA_SAPMENU(this, callaza_a_sMenuName);
            return CALLAZA_p_Menu;
        }
        /// <summary>
        /// After a language switch the menu and the standard messages are reloaded, so their texts
        /// follow the new language.
        /// </summary>
        public override void CALLAZA_m_LanguageChangedSegment()
        {
            CALLAZA_m_LanguageChanged();

            // The null check skips reloading when no menu has been loaded yet, for example for a
            // segment that never became active.
            if (CALLAZA_p_Menu != null)
            {
                CALLAZA_p_Menu.CALLAZA_m_LoadCallazaMenu();
            }

            CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();

            // Like the startup path, the report SAP menu is only adjusted for a segment whose
            // version checks all passed.
            if (CALLAZA_p_AddOnAllOK)
            {
                CALLAZA_p_Bussiness.CALLAZA_m_ChangeRptSAPMenu();
            }
        }

        /// <summary>
        /// The application mode is copied from the main add-on. The parameter can only switch
        /// CALLAZA_p_Sec on, never off: a false argument outside "RELEASE" mode leaves the current
        /// value as it is.
        /// </summary>
        private void CALLAZA_m_SetSecurity(bool callaza_a_bSecurity)
        {
            CALLAZA_p_ApplicationMode = CALLAZA_p_MainAddOn.CALLAZA_p_ApplicationMode;
            // In "DEBUGDF" mode the segment writes to the main add-on's log writer rather than
            // opening its own.
            if (CALLAZA_p_ApplicationMode == "DEBUGDF")
            {
                CALLAZA_p_LogDEBUGDF = CALLAZA_p_MainAddOn.CALLAZA_p_LogDEBUGDF;
                // The log line is tab-separated: an invariant timestamp such as "2024.01.31
                // 14:05:09", the add-on code, "Start segment" padded to 16 characters, and a row
                // of 20 '=' characters.
                CALLAZA_p_LogDEBUGDF.WriteLine(System.DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo) + "\t" +
                    CALLAZA_p_AddOnCode + "\t" + ("Start segment").PadRight(16) + "\t" + "".PadRight(20, '='));
                CALLAZA_p_LogDEBUGDF.Flush();
            }

            // With the constructor's argument of true, this branch is always taken during
            // construction.
            if (callaza_a_bSecurity || CALLAZA_p_ApplicationMode == "RELEASE")
            {
                CALLAZA_p_Sec = true;
            }
        }
        /// <summary>
        /// The method returns null when no resource with the prefixed name is embedded, and every
        /// caller checks for that. Exceptions from reading or decrypting are thrown again to the
        /// caller.
        /// </summary>
        private DataSet CALLAZA_m_GetResourceDataset(string callaza_a_sResourceName, bool callaza_a_bCrypted)
        {
            string callaza_l_sResourceNameE = string.Empty;
            DataSet callaza_l_dsData = null;
            Stream callaza_l_sStream = null;
            try
            {
                Assembly _thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                // For example, "Resources.CALLAZA_OB.xml" becomes
                // "CALLAZA.INTRASTAT.Resources.CALLAZA_OB.xml", the name GetManifestResourceStream
                // looks up in the running assembly.
                callaza_l_sResourceNameE = callaza_i_sProjectNamespace + callaza_a_sResourceName;
                callaza_l_sStream = _thisExe.GetManifestResourceStream(callaza_l_sResourceNameE);

                if (callaza_l_sStream != null)
                {
                    // Decryption happens only when the caller marks the resource as encrypted and
                    // CALLAZA_p_Sec is set. If either is false, the stream is read as plain XML.
                    if (callaza_a_bCrypted && CALLAZA_p_Sec)
                    {
                        // The whole stream is decrypted into a string with the fixed argument "A".
                        // That string is then read through a StringReader, because ReadXml cannot
                        // read the encrypted stream directly.
                        string callaza_l_sData = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", callaza_l_sStream);
                        callaza_l_sStream.Close();
                        StringReader strreader = new StringReader(callaza_l_sData);
                        callaza_l_dsData = new DataSet();
                        callaza_l_dsData.ReadXml(strreader, XmlReadMode.Auto);
                        strreader.Close();
                    }
                    else {
                        callaza_l_dsData = new DataSet();
                        callaza_l_dsData.ReadXml(callaza_l_sStream, XmlReadMode.Auto);
                        callaza_l_sStream.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { }
            // The DataSet is returned undisposed. The caller owns it and decides whether to keep
            // it in a property or dispose of it.
            return callaza_l_dsData;
        }
        /// <summary>
        /// The add-on's own metadata is read from the unencrypted Addon resource. When that
        /// resource is missing, the properties keep whatever values they already had.
        /// </summary>
        private void CALLAZA_m_GetAddOnInfo()
        {
            DataSet callaza_l_dsAddOn;
            DataRow callaza_l_drAddOnRow;
            try
            {
                callaza_l_dsAddOn = CALLAZA_m_GetResourceDataset(callaza_i_sResourceAddOn, false);
                if (callaza_l_dsAddOn != null)
                {
                    CALLAZA_p_AddOnDataset = callaza_l_dsAddOn;
                    // The "Addon" table must exist with at least one row. Only the first row is
                    // read, and an empty table raises an exception.
                    callaza_l_drAddOnRow = callaza_l_dsAddOn.Tables["Addon"].Rows[0];
                    CALLAZA_p_AddOnOwner = callaza_l_drAddOnRow["owner"].ToString();
                    CALLAZA_p_AddOnOldPath = callaza_l_drAddOnRow["oldpath"].ToString();
                    CALLAZA_p_AddOnOldName = callaza_l_drAddOnRow["oldname"].ToString();
                    CALLAZA_p_AddOnVersion = callaza_l_drAddOnRow["addonversion"].ToString();
                    CALLAZA_p_CompanyFileVersion = callaza_l_drAddOnRow["cmpversion"].ToString();
                    CALLAZA_p_CompanySPFileVersion = callaza_l_drAddOnRow["spversion"].ToString();
                    CALLAZA_p_CompanyOBFileVersion = callaza_l_drAddOnRow["obversion"].ToString();
                    // The TDB file version is always set to "H" here. CALLAZA_m_GetDBInfo
                    // therefore passes its TDB test only when the database reports "H".
                    CALLAZA_p_CompanyTDBFileVersion = "H";
                    // The dataset is disposed even though it was just stored in
                    // CALLAZA_p_AddOnDataset, so code using that property works with a disposed
                    // DataSet.
                    callaza_l_dsAddOn.Dispose();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// The method compares versions stored in the database with the versions in the embedded
        /// resources and turns the result into the segment's OK and active flags. It also updates
        /// the main add-on's overall upgrade flags.
        /// </summary>
        private void CALLAZA_m_GetDBInfo()
        {
            // Every flag is reset first, so a segment with no version record at all ends up
            // inactive and not OK instead of keeping earlier values.
            callaza_i_bExist88MainAddOn = false;
            callaza_i_bExist2007 = false;
            CALLAZA_p_AddonVersionChanged = false;
            CALLAZA_p_CompanyTestOK = false;
            CALLAZA_p_CompanySPTestOK = false;
            CALLAZA_p_CompanyOBTestOK = false;
            CALLAZA_p_CompanyCLTestOK = false;
            CALLAZA_p_CompanyCLVersionEx = "";
            CALLAZA_p_CompanyCLVersionReq = "";
            CALLAZA_p_CLCTestOK = false;
            CALLAZA_p_CLCEx = "";
            CALLAZA_p_CLCReq = CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq;
            CALLAZA_p_CompanyTDBTestOK = false;
            CALLAZA_p_AddOnWasAllOK = false;
            CALLAZA_p_AddOnWasActive = false;
            CALLAZA_p_AddOnAllOK = false;
            CALLAZA_p_AddOnActive = false;

            try
            {
                string callaza_l_sAddOnVersion = "";
                string callaza_l_sCompanySPFileVersion = "";
                string callaza_l_sCompanyOBFileVersion = "";
                string callaza_l_sCompanyTDBFileVersion = "";
                DataSet callaza_l_dsT = null;

                Hashtable callaza_l_ohtData = new Hashtable();

                // The version record is looked up in CALLAZA_p_TableSEGMXX first. The
                // prefix-plus-"VER" table below is only tried when that lookup finds nothing.
                callaza_i_sAddOnVersionTable = CALLAZA_p_TableSEGMXX;
                callaza_i_bExist88MainAddOn = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable88(callaza_i_sAddOnVersionTable, CALLAZA_p_AddOnCode, false, ref callaza_l_ohtData, true);
                if (callaza_i_bExist88MainAddOn)
                {
                    callaza_l_sAddOnVersion = callaza_l_ohtData["ad"].ToString();
                    callaza_l_sCompanySPFileVersion = callaza_l_ohtData["sp"].ToString();
                    callaza_l_sCompanyOBFileVersion = callaza_l_ohtData["ob"].ToString();
                    callaza_l_sCompanyTDBFileVersion = callaza_l_ohtData["tdb"].ToString();
                    CALLAZA_p_CompanyCLVersionEx = callaza_l_ohtData["cl"].ToString();
                    CALLAZA_p_CLCEx = callaza_l_ohtData["clc"].ToString();
                    // The segment counts as having been active only when the stored "akt" value is
                    // exactly "Y"; any other value means false.
                    CALLAZA_p_AddOnWasActive = callaza_l_ohtData["akt"].ToString() == "Y";
                }
                else {
                    // The fallback table name is CALLAZA_p_PrefixNamespace followed by "VER". This
                    // path reads no "tdb" value, so the local TDB version stays "" and the TDB
                    // test below fails.
                    callaza_i_sAddOnVersionTable = CALLAZA_p_PrefixNamespace + "VER";

                    callaza_i_bExist2007 = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable2007(callaza_i_sAddOnVersionTable, CALLAZA_p_AddOnCode, ref callaza_l_ohtData);
                    if (callaza_i_bExist2007)
                    {
                        callaza_l_sAddOnVersion = callaza_l_ohtData["ad"].ToString();
                        callaza_l_sCompanySPFileVersion = callaza_l_ohtData["sp"].ToString();
                        callaza_l_sCompanyOBFileVersion = callaza_l_ohtData["ob"].ToString();
                        CALLAZA_p_CompanyCLVersionEx = callaza_l_ohtData["cl"].ToString();
                        CALLAZA_p_CLCEx = callaza_l_ohtData["clc"].ToString();
                        CALLAZA_p_AddOnWasActive = callaza_l_ohtData["akt"].ToString() == "Y";
                    }
                }

                // When neither table has a record, the local version stays "". The version then
                // counts as changed unless the resource version is also "", and the segment cannot
                // be all OK.
                CALLAZA_p_AddonVersionChanged = callaza_l_sAddOnVersion != CALLAZA_p_AddOnVersion;

                callaza_l_dsT = CALLAZA_m_GetResourceDataset(callaza_i_sResourceCompany, false);
                if (callaza_l_dsT != null)
                {
                    CALLAZA_p_CompanyDataset = callaza_l_dsT;
                    // When the version is unchanged, the company structure is trusted without
                    // running CALLAZA_m_TestCompany. The full test runs only after a version
                    // change.
                    if (!CALLAZA_p_AddonVersionChanged)
                    {
                        CALLAZA_p_CompanyTestOK = true;
                    }
                    else {
                        CALLAZA_p_CompanyTestOK = CALLAZA_m_TestCompany(callaza_l_dsT);
                    }
                }

                // An empty resource version skips the SP check. Otherwise the database value must
                // match exactly: resource "5" with database "5" passes, database "4" fails.
                CALLAZA_p_CompanySPTestOK = (CALLAZA_p_CompanySPFileVersion == "") || callaza_l_sCompanySPFileVersion == CALLAZA_p_CompanySPFileVersion;
                callaza_l_dsT = CALLAZA_m_GetResourceDataset(callaza_i_sResourceSP, true);
                if (callaza_l_dsT != null)
                {
                    CALLAZA_p_SPDataset = callaza_l_dsT;
                }

                // The OB check follows the same rule as the SP check: an empty resource version
                // passes, otherwise the database value must match exactly.
                CALLAZA_p_CompanyOBTestOK = (CALLAZA_p_CompanyOBFileVersion == "") || callaza_l_sCompanyOBFileVersion == CALLAZA_p_CompanyOBFileVersion;
                callaza_l_dsT = CALLAZA_m_GetResourceDataset(callaza_i_sResourceOB, true);
                if (callaza_l_dsT != null)
                {
                    CALLAZA_p_OBDataset = callaza_l_dsT;
                }

                callaza_l_dsT = CALLAZA_m_GetResourceDataset(callaza_i_sResourceAddOn, false);

                // The clversion table is read from a second load of the Addon resource. It is
                // optional, and without it no required CL version is set.
                if (callaza_l_dsT != null && callaza_l_dsT.Tables.Contains("clversion"))
                {
                    foreach (DataRow callaza_l_dr in callaza_l_dsT.Tables["clversion"].Rows)
                    {
                        // The first row whose clspec equals the main add-on's CLC requirement
                        // supplies the required CL version, and later matching rows are ignored.
                        if (callaza_l_dr["clspec"].ToString() == CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq)
                        {
                            CALLAZA_p_CompanyCLVersionReq = callaza_l_dr["version"].ToString();
                            break;
                        }
                    }
                }
                // When no required version was found, the check passes. Otherwise the database CL
                // version must equal the required one.
                CALLAZA_p_CompanyCLTestOK = (CALLAZA_p_CompanyCLVersionReq == "" || CALLAZA_p_CompanyCLVersionEx == CALLAZA_p_CompanyCLVersionReq);
                // An empty CLC value in the database passes. Otherwise it must equal the
                // requirement taken from the main add-on.
                CALLAZA_p_CLCTestOK = (CALLAZA_p_CLCEx == "" || CALLAZA_p_CLCEx == CALLAZA_p_CLCReq);

                if (callaza_l_dsT != null)
                {
                    callaza_l_dsT.Dispose();
                }

                // All five checks must pass and the version must be unchanged. One failing check
                // makes the whole segment not OK.
                CALLAZA_p_AddOnAllOK = CALLAZA_p_CompanyTestOK && CALLAZA_p_CompanySPTestOK && CALLAZA_p_CompanyOBTestOK && CALLAZA_p_CompanyCLTestOK && CALLAZA_p_CLCTestOK && !CALLAZA_p_AddonVersionChanged;

                // && binds tighter than ||, so the test reads: empty, or "S", or ("H" and the
                // database also "H"). With the "H" set in CALLAZA_m_GetAddOnInfo, a database value
                // of "" fails, for example on the fallback table path.
                CALLAZA_p_CompanyTDBTestOK = (CALLAZA_p_CompanyTDBFileVersion == "") || CALLAZA_p_CompanyTDBFileVersion == "S" || CALLAZA_p_CompanyTDBFileVersion == "H" && callaza_l_sCompanyTDBFileVersion == "H";
                CALLAZA_p_AddOnAllOK = CALLAZA_p_AddOnAllOK && CALLAZA_p_CompanyTDBTestOK;
                // The company test is cleared when the segment failed overall while only the
                // company part passed, provided the force flag is set.
                if (!CALLAZA_p_AddOnAllOK && CALLAZA_p_CompanyTestOK && callaza_i_bCompanyForceGen)
                {
                    CALLAZA_p_CompanyTestOK = false;
                }

                // The remembered result equals the final all-OK value, taken after the TDB check
                // and before activity is derived.
                CALLAZA_p_AddOnWasAllOK = CALLAZA_p_AddOnAllOK;
                // The segment is active only when the database marked it active and every check
                // passed. The constructor reads this flag to decide on menu, form and events.
                CALLAZA_p_AddOnActive = CALLAZA_p_AddOnWasActive && CALLAZA_p_AddOnAllOK;

                // &= and |= collect results across all segments of the main add-on: a single
                // failing segment clears the all-upgraded flag. A segment that was active but now
                // fails sets the upgrade-not-completed flag.
                CALLAZA_p_MainAddOn.CALLAZA_p_AllSegmentsUpgraded &= CALLAZA_p_AddOnAllOK;
                CALLAZA_p_MainAddOn.CALLAZA_p_UpgradeNotCompleted |= CALLAZA_p_AddOnWasActive && !CALLAZA_p_AddOnAllOK;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The method builds lookup tables from the encrypted module, report and report-menu
        /// resources, copies company settings from the main add-on and runs the segment-specific
        /// checks. It relies on CALLAZA_p_CLCReq and CALLAZA_p_AddOnAllOK, which
        /// CALLAZA_m_GetDBInfo has already set.
        /// </summary>
        private void CALLAZA_m_GeneralCompanyInfo()
        {
            string callaza_l_sKey;
            string callaza_l_sText;
            DataSet callaza_l_dsModul;
            DataSet callaza_l_dsModulsT;

            Hashtable callaza_l_ohtModuls = new Hashtable();
            Hashtable callaza_l_ohtSubModuls = new Hashtable();

            callaza_l_dsModul = CALLAZA_m_GetResourceDataset(callaza_i_sResourceModul, true);
            if (callaza_l_dsModul != null)
            {
                if (callaza_l_dsModul.Tables.Contains("modul"))
                {
                    // Only rows in the current message language are used, sorted by id. The module
                    // code becomes the key, so two rows with the same code and language raise an
                    // exception from Hashtable.Add.
                    foreach (DataRow callaza_l_drModul in callaza_l_dsModul.Tables["modul"].Select("lng='" + CALLAZA_Lang.CALLAZA_p_MessagesLng + "'", "id"))
                    {
                        // Each module value has the form "free;demo;description". For example,
                        // code "M1" with free "Y", demo "N" and description "Main" gives
                        // "Y;N;Main".
                        callaza_l_ohtModuls.Add
                        (
                                callaza_l_drModul["code"].ToString(),
                                callaza_l_drModul["free"].ToString() + ";" +
                                callaza_l_drModul["demo"].ToString() + ";" +
                                callaza_l_drModul["description"].ToString()
                        );

                        if (callaza_l_dsModul.Tables.Contains("submodul"))
                        {
                            // Submodules are matched on the module code and the same language.
                            // Each one is keyed as "code;subcode", for example "M1;S2".
                            DataRow[] callaza_l_drsSubs = callaza_l_dsModul.Tables["submodul"].Select("code='" + callaza_l_drModul["code"].ToString() + "' AND lng='" + CALLAZA_Lang.CALLAZA_p_MessagesLng + "'", "id");
                            if (callaza_l_drsSubs.Length > 0)
                            {
                                foreach (DataRow callaza_l_drSub in callaza_l_drsSubs)
                                {
                                    callaza_l_ohtSubModuls.Add
                                        (
                                                callaza_l_drSub["code"].ToString() + ";" + callaza_l_drSub["subcode"].ToString(),
                                                callaza_l_drSub["free"].ToString() + ";" +
                                                callaza_l_drSub["demo"].ToString() + ";" +
                                                callaza_l_drSub["description"].ToString()
                                        );
                                }
                            }
                            else {
                                // A module without submodules still gets one entry keyed "code;"
                                // with the value "free;demo;" and no description. Lookups by
                                // module alone can then use the same table.
                                callaza_l_ohtSubModuls.Add
                                        (
                                                callaza_l_drModul["code"].ToString() + ";",
                                                callaza_l_drModul["free"].ToString() + ";" +
                                                callaza_l_drModul["demo"].ToString() + ";"
                                        );
                            }
                        }
                        else {
                            // This is the same fallback entry, used when the resource has no
                            // submodul table at all.
                            callaza_l_ohtSubModuls.Add
                                    (
                                            callaza_l_drModul["code"].ToString() + ";",
                                            callaza_l_drModul["free"].ToString() + ";" +
                                            callaza_l_drModul["demo"].ToString() + ";"
                                    );
                        }

                    }
                }
                callaza_l_dsModul.Dispose();
            }
            // The two maps are stored even when the resource is missing, so the properties then
            // hold empty tables rather than null.
            CALLAZA_p_Moduls = callaza_l_ohtModuls;
            CALLAZA_p_SubModuls = callaza_l_ohtSubModuls;

            Hashtable callaza_l_ohtRpts = new Hashtable();

            callaza_l_dsModulsT = CALLAZA_m_GetResourceDataset(callaza_i_sResourceRpt, true);
            if (callaza_l_dsModulsT != null)
            {
                if (callaza_l_dsModulsT.Tables.Contains("rpt"))
                {
                    // Only report rows whose clc equals the CLC requirement are kept. The report
                    // code is the key and must be unique among those rows.
                    foreach (DataRow callaza_l_dr in callaza_l_dsModulsT.Tables["rpt"].Select("clc='" + CALLAZA_p_CLCReq + "'"))
                    {
                        callaza_l_sKey = callaza_l_dr["code"].ToString();
                        // The value holds five semicolon-separated fields: type code, the SK, CZ
                        // and EN descriptions, and the version.
                        callaza_l_sText = callaza_l_dr["typecode"].ToString() + ";" +
                            callaza_l_dr["descriptionSK"].ToString() + ";" +
                            callaza_l_dr["descriptionCZ"].ToString() + ";" +
                            callaza_l_dr["descriptionEN"].ToString() + ";" +
                            callaza_l_dr["version"].ToString();

                        callaza_l_ohtRpts.Add(callaza_l_sKey, callaza_l_sText);
                    }
                }
                callaza_l_dsModulsT.Dispose();
            }
            CALLAZA_p_Rpts = callaza_l_ohtRpts;

            CALLAZA_p_RptSAPMenu = true;

            Hashtable callaza_l_ohtRptSAPMenu = new Hashtable();
            DataSet callaza_l_dsRptSAPMenu = CALLAZA_m_GetResourceDataset(callaza_i_sResourceRptSAPMenu, true);
            if (callaza_l_dsRptSAPMenu != null)
            {
                if (callaza_l_dsRptSAPMenu.Tables.Contains("rptmenu"))
                {
                    // The report-menu rows are filtered by the same CLC requirement and keyed by
                    // menu item.
                    foreach (DataRow callaza_l_dr in callaza_l_dsRptSAPMenu.Tables["rptmenu"].Select("clc='" + CALLAZA_p_CLCReq + "'"))
                    {
                        callaza_l_sKey = callaza_l_dr["menuitem"].ToString();
                        // These fields are joined with '|' rather than ';': report, parent, the
                        // three descriptions, version and position, seven fields in all.
                        callaza_l_sText = callaza_l_dr["rpt"].ToString() + "|" + callaza_l_dr["father"].ToString() + "|" + callaza_l_dr["descriptionSK"].ToString()
                            + "|" + callaza_l_dr["descriptionCZ"].ToString() + "|" + callaza_l_dr["descriptionEN"].ToString() + "|" + callaza_l_dr["version"].ToString()
                            + "|" + callaza_l_dr["pos"].ToString();
                        callaza_l_ohtRptSAPMenu.Add(callaza_l_sKey, callaza_l_sText);
                    }
                }
                callaza_l_dsRptSAPMenu.Dispose();
            }
            CALLAZA_p_RptSAPMenus = callaza_l_ohtRptSAPMenu;

            // These four values are copied here rather than in the constructor.
            // CALLAZA_m_AssignSboFormEvent and CALLAZA_m_DeleteAddOnRecordsSKK read them
            // afterwards.
            callaza_i_bDirectRate = CALLAZA_p_MainAddOn.CALLAZA_p_DirectRate;
            callaza_i_sLocalCurrency = CALLAZA_p_MainAddOn.CALLAZA_p_LocalCurrency;
            callaza_i_sHomeCountry = CALLAZA_p_MainAddOn.CALLAZA_p_HomeCountry;
            callaza_i_bFunctionality88 = CALLAZA_p_MainAddOn.CALLAZA_p_Functionality88;

            // Changing the report menu depends on the maps built above, so it comes after them and
            // runs only for a segment that is all OK.
            if (CALLAZA_p_AddOnAllOK)
            {
                CALLAZA_p_Bussiness.CALLAZA_m_ChangeRptSAPMenu();
            }

            // This runs last, because its currency, home-country and all-OK conditions all depend
            // on values set earlier in this method and in CALLAZA_m_GetDBInfo.
            CALLAZA_m_AddOnSpecific();
        }

        /// <summary>
        /// Demo mode is off when licence checking is disabled or the licence verifies. Because ||
        /// short-circuits, CALLAZA_m_VerifyLicences is not called when checking is disabled.
        /// </summary>
        public override void CALLAZA_m_UseDemoSetting()
        {
            if (!CALLAZA_p_VerifyLicence || CALLAZA_m_VerifyLicences())
            {
                CALLAZA.INTRASTAT.CALLAZA_DEMO.CALLAZA_p_UseDemo = false;
            }
            else {
                CALLAZA.INTRASTAT.CALLAZA_DEMO.CALLAZA_p_UseDemo = true;
            }
        }

        /// <summary>
        /// Demo mode follows the licence-check flag directly: true while checking is enabled, false
        /// otherwise.
        /// </summary>
        public override void CALLAZA_m_UseDemoSettingT()
        {
            CALLAZA.INTRASTAT.CALLAZA_DEMO.CALLAZA_p_UseDemo = CALLAZA_p_VerifyLicence;
        }

        /// <summary>
        /// This clears the demo flag unconditionally, without any licence check.
        /// </summary>
        public override void CALLAZA_m_UseDemoSettingF()
        {
            CALLAZA.INTRASTAT.CALLAZA_DEMO.CALLAZA_p_UseDemo = false;
        }

        /// <summary>
        /// The name is stored before the click, so CALLAZA_p_CurrentFormName changes even if
        /// clicking the item throws. The exception is then passed on to the caller.
        /// </summary>
        public void CALLAZA_m_SetFormFocus(string callaza_a_sFormName, CALLAZA_Item callaza_a_clsItem)
        {
            CALLAZA_p_CurrentFormName = callaza_a_sFormName;
            try
            {
                callaza_a_clsItem.CALLAZA_p_SboItem.Click(BoCellClickType.ct_Regular);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A form name is turned into a new form object that receives this add-on and the parent
        /// object. The result is also kept in CALLAZA_p_Form. A null name raises an exception from
        /// ToUpper.
        /// </summary>
        protected override CALLAZA_Form CALLAZA_m_LoaderCallazaForms(string callaza_a_sFormName, object callaza_a_ParentObject)
        {
            try
            {
                // The lookup ignores case. An unknown name leaves the previously loaded form in
                // CALLAZA_p_Form and returns it.
                switch (callaza_a_sFormName.ToUpper())
                {
                    case "CALLAZA_SAPFORM":
                        CALLAZA_p_Form = new CALLAZA_SAPFORM (this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FDHLP":
                        CALLAZA_p_Form = new CALLAZA_FDHLP (this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FDHLU":
                        CALLAZA_p_Form = new CALLAZA_FDHLU(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FDHLCZ":
                        CALLAZA_p_Form = new CALLAZA_FDHLCZ(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FDPOLU":
                        CALLAZA_p_Form = new CALLAZA_FDPOLU(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FDPOLCZ":
                        CALLAZA_p_Form = new CALLAZA_FDPOLCZ(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FZSJ":
                        CALLAZA_p_Form = new CALLAZA_FZSJ (this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FZKO":
                        CALLAZA_p_Form = new CALLAZA_FZKO (this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FDSJ":
                        CALLAZA_p_Form = new CALLAZA_FDSJ (this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FDKO":
                        CALLAZA_p_Form = new CALLAZA_FDKO (this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FDCS":
                        CALLAZA_p_Form = new CALLAZA_FDCS (this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FDVZP":
                        CALLAZA_p_Form = new CALLAZA_FDVZP (this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FZVZP":
                        CALLAZA_p_Form = new CALLAZA_FZVZP (this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FVHLA":
                        CALLAZA_p_Form = new CALLAZA_FVHLA(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FZHLA":
                        CALLAZA_p_Form = new CALLAZA_FZHLA(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FZSPR":
                        CALLAZA_p_Form = new CALLAZA_FZSPR(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FDSPR":
                        CALLAZA_p_Form = new CALLAZA_FDSPR(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FZGS":
                        CALLAZA_p_Form = new CALLAZA_FZGS(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FZKUM":
                        CALLAZA_p_Form = new CALLAZA_FZKUM(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FDOH":
                        CALLAZA_p_Form = new CALLAZA_FDOH(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FZDOK":
                        CALLAZA_p_Form = new CALLAZA_FZDOK(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FDKON":
                        CALLAZA_p_Form = new CALLAZA_FDKON(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FTLAC":
                        CALLAZA_p_Form = new CALLAZA_FTLAC (this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FZCIS":
                        CALLAZA_p_Form = new CALLAZA_FZCIS(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FDCIS":
                        CALLAZA_p_Form = new CALLAZA_FDCIS(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FDNAS":
                        CALLAZA_p_Form = new CALLAZA_FDNAS(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FDIC":
                        CALLAZA_p_Form = new CALLAZA_FDIC(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FDACS":
                        CALLAZA_p_Form = new CALLAZA_FDACS(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FDGET":
                        CALLAZA_p_Form = new CALLAZA_FDGET(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                    case "CALLAZA_FZPOB":
                        CALLAZA_p_Form = new CALLAZA_FZPOB(this, callaza_a_sFormName, callaza_a_ParentObject); break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return CALLAZA_p_Form;
        }

        /// <summary>
        /// Every "€€€" in the form definition text is replaced with the local currency, so "€€€"
        /// becomes "EUR" for a company whose currency is EUR. Before CALLAZA_m_GeneralCompanyInfo
        /// runs, the currency is "" and the markers are simply removed.
        /// </summary>
        protected override string CALLAZA_m_AssignSboFormEvent(string callaza_a_sFormSRF)
        {
            return callaza_a_sFormSRF.Replace("€€€", callaza_i_sLocalCurrency);
        }

        /// <summary>
        /// For a Slovak company using EUR, the method warns once the current date is after 2008 if
        /// add-on records in SKK still exist. It only shows a message box.
        /// </summary>
        private void CALLAZA_m_DeleteAddOnRecordsSKK()
        {
            // The current date is parsed as a whole number and compared with 20081231, so a value
            // such as 20090101 passes the check.
            if (callaza_i_sHomeCountry == "SK" &&
                callaza_i_sLocalCurrency == "EUR" &&
                CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false)) > 20081231 &&
                CALLAZA_p_AddOnAllOK)
            {

                ArrayList callaza_l_alVals = new ArrayList();
                // The currency, the year and the month are collected as mixed types and then
                // passed to the count query as strings: "SKK", "2008", "12".
                callaza_l_alVals.Add("SKK"); callaza_l_alVals.Add(2008); callaza_l_alVals.Add(12);
                // Any positive count triggers the warning. A count of zero shows nothing.
                if (CALLAZA_p_Bussiness.CALLAZA_m_AddonRecordsSKKCount(callaza_l_alVals[0].ToString(), callaza_l_alVals[1].ToString(), callaza_l_alVals[2].ToString()) > 0)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteAddOnRecordsSKK_01");
                    // The %par1% placeholder in the localized message is filled with this add-on's
                    // name.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOnName);
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
        }

        /// <summary>
        /// The current SAP company user name is stored in a global variable before the SKK check
        /// runs.
        /// </summary>
        private void CALLAZA_m_AddOnSpecific()
        {
            CALLAZA_GlobalVars.callaza_glo_sPouzivatel = CALLAZA_p_SboCompany.UserName;
            CALLAZA_m_DeleteAddOnRecordsSKK();
        }


    }

}
