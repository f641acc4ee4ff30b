// Stand-in for the base framework's segment class (CALLAZA.Base.AddOn.CALLAZA_AddOn), the base of a
// segment's CALLAZA_AddOn. The main add-on (CALLAZA_MainAddOn) constructs the segment with the
// 20-argument constructor; the directory arguments become the p_...DirectoryPath properties
// (absolute, relative ones taken under the start-up path, with a trailing separator).
//
// Forms: CALLAZA_m_CreateForm(name, parent[, modal]) gets the form object from the segment's
// CALLAZA_m_LoaderCallazaForms, reads the form file <forms directory><name>.srf (the form file
// format is the UI stand-in's, see SAPbouiCOM/FormLoader.cs; a root without a type gets type =
// name), passes its text through CALLAZA_m_AssignSboFormEvent, loads it into the client with the
// unique id <name>_<n> (n counts the segment's forms), wraps its items, runs the form's
// CALLAZA_m_FormLoadEvent and raises et_FORM_ACTIVATE (after) for it; the call returns when all
// this is done, modal or not. A name without form file (CALLAZA_SAPFORM) makes a hook form: it
// gets the item and form data events of every client form that is no form of a CALLAZA segment.
// Events (after CALLAZA_m_RegistryEvents): item and form data events of the segment's forms go to
// the form (CALLAZA_Form.CALLAZA_m_<EVENT>_BeforeAction<TRUE|FALSE>), menu events to the menu
// object and the record menus (1281/1282/1288-1291) to the active segment form, the application's
// language change to CALLAZA_m_LanguageChangedSegment.
// Company structure: CALLAZA_m_TestCompany reads the DataSet of Resources/CALLAZA_Company.xml
// (format at the method) and creates the missing user tables and fields (and the rows it lists)
// through the DI stand-in.
// Licence: CALLAZA_m_VerifyLicences always refuses, so the segment runs in demo mode.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using CALLAZA.Base.Form;
using CALLAZA.Base.MainAddOn;
using CALLAZA.Base.Menu;
using SAPbouiCOM;

namespace CALLAZA.Base.AddOn
{
    public class CALLAZA_AddOn
    {
        private const string callaza_c_PrefixNamespace = "CALLAZA_";
        private const string callaza_c_MenuName = "CALLAZA_Menu";

        private readonly CALLAZA_MainAddOn callaza_i_clsMainAddOn;
        private readonly string callaza_i_sMainCode, callaza_i_sAddOnName, callaza_i_sAddOnPrefix, callaza_i_sConnectMode;
        private readonly string callaza_i_sStartUpPath, callaza_i_sFormsDir, callaza_i_sMenuDir, callaza_i_sCodeListDir, callaza_i_sHelpDir;
        private readonly string callaza_i_sMessagesDir, callaza_i_sReportsDir, callaza_i_sRptDir, callaza_i_sSchemaDir, callaza_i_sSqlSourceDir;
        private readonly string callaza_i_sImagesDir, callaza_i_sTemplatesDir, callaza_i_sPrefixNamespace2, callaza_i_sAddOnCode;
        private readonly int callaza_i_iTablePrefix;

        // forms of the segment in the client: unique id -> form; ids whose load has finished
        private readonly Dictionary<string, CALLAZA_Form> callaza_i_dictForms = new Dictionary<string, CALLAZA_Form>(StringComparer.Ordinal);
        private readonly HashSet<string> callaza_i_hsReady = new HashSet<string>(StringComparer.Ordinal);
        private readonly HashSet<string> callaza_i_hsClosed = new HashSet<string>(StringComparer.Ordinal);
        private readonly Dictionary<string, string> callaza_i_dictFormFiles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private CALLAZA_Form callaza_i_clsHookForm = null;
        private int callaza_i_iFormCounter = 0;

        private SAPbouiCOM.ItemEventHandler callaza_i_hItem;
        private SAPbouiCOM.MenuEventHandler callaza_i_hMenu;
        private SAPbouiCOM.FormDataEventHandler callaza_i_hFormData;
        private SAPbouiCOM.AppEventHandler callaza_i_hApp;

        public CALLAZA_AddOn(string callaza_a_sMainCode, CALLAZA_MainAddOn callaza_a_clsMainAddOn,
                             string callaza_a_sAddOnName, string callaza_a_sAddOnPrefix, string callaza_a_sConnectMode,
                             string callaza_a_sApplicationStartUpPath, string callaza_a_sFormsDirectory, string callaza_a_sMenuDirectory,
                             string callaza_a_sCodeListDirectory, string callaza_a_sHelpDirectory, string callaza_a_sMessagesDirectory,
                             string callaza_a_sReportsDirectory, string callaza_a_sRptDirectory, string callaza_a_sSchemaDirectory,
                             string callaza_a_sSqlSourceDirectory, string callaza_a_sImagesDirectory, string callaza_a_sTemplatesDirectory,
                             string callaza_a_sPrefixNamespace2, string callaza_a_sAddOnCode, int callaza_a_iTablePrefix)
        {
            callaza_i_clsMainAddOn = callaza_a_clsMainAddOn;
            callaza_i_sMainCode = callaza_a_sMainCode ?? "";
            callaza_i_sAddOnName = callaza_a_sAddOnName ?? "";
            callaza_i_sAddOnPrefix = callaza_a_sAddOnPrefix ?? "";
            callaza_i_sConnectMode = callaza_a_sConnectMode ?? "";
            callaza_i_sStartUpPath = CALLAZA_m_DirectoryPath(string.IsNullOrEmpty(callaza_a_sApplicationStartUpPath) ? AppDomain.CurrentDomain.BaseDirectory : callaza_a_sApplicationStartUpPath, null);
            callaza_i_sFormsDir = CALLAZA_m_DirectoryPath(callaza_a_sFormsDirectory, callaza_i_sStartUpPath);
            callaza_i_sMenuDir = CALLAZA_m_DirectoryPath(callaza_a_sMenuDirectory, callaza_i_sStartUpPath);
            callaza_i_sCodeListDir = CALLAZA_m_DirectoryPath(callaza_a_sCodeListDirectory, callaza_i_sStartUpPath);
            callaza_i_sHelpDir = CALLAZA_m_DirectoryPath(callaza_a_sHelpDirectory, callaza_i_sStartUpPath);
            callaza_i_sMessagesDir = CALLAZA_m_DirectoryPath(callaza_a_sMessagesDirectory, callaza_i_sStartUpPath);
            callaza_i_sReportsDir = CALLAZA_m_DirectoryPath(callaza_a_sReportsDirectory, callaza_i_sStartUpPath);
            callaza_i_sRptDir = CALLAZA_m_DirectoryPath(callaza_a_sRptDirectory, callaza_i_sStartUpPath);
            callaza_i_sSchemaDir = CALLAZA_m_DirectoryPath(callaza_a_sSchemaDirectory, callaza_i_sStartUpPath);
            callaza_i_sSqlSourceDir = CALLAZA_m_DirectoryPath(callaza_a_sSqlSourceDirectory, callaza_i_sStartUpPath);
            callaza_i_sImagesDir = CALLAZA_m_DirectoryPath(callaza_a_sImagesDirectory, callaza_i_sStartUpPath);
            callaza_i_sTemplatesDir = CALLAZA_m_DirectoryPath(callaza_a_sTemplatesDirectory, callaza_i_sStartUpPath);
            callaza_i_sPrefixNamespace2 = callaza_a_sPrefixNamespace2 ?? "";
            callaza_i_sAddOnCode = callaza_a_sAddOnCode ?? "";
            callaza_i_iTablePrefix = callaza_a_iTablePrefix;

            CALLAZA_p_ApplicationMode = callaza_a_clsMainAddOn == null ? "" : callaza_a_clsMainAddOn.CALLAZA_p_ApplicationMode;
            CALLAZA_p_CLCReq = callaza_a_clsMainAddOn == null ? "" : callaza_a_clsMainAddOn.CALLAZA_p_CLCReq;
            CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_RegisterMessages(callaza_i_sAddOnCode, callaza_c_PrefixNamespace, callaza_i_sMessagesDir);
            if (callaza_a_clsMainAddOn != null)
            {
                callaza_a_clsMainAddOn.CALLAZA_m_RegisterSegment(this);
            }
        }

        /// <summary>A directory as an absolute path with a trailing separator (relative: under the base).
        /// The trailing separator is the client's own, '\': the segment joins folder + file name and reads a
        /// file's name after the last backslash (CALLAZA_ReportPDF); MONO_IOMAP=all (start.sh, tests/run.sh)
        /// maps it for the file system.</summary>
        private static string CALLAZA_m_DirectoryPath(string callaza_a_sDirectory, string callaza_a_sBase)
        {
            string callaza_l_s = (callaza_a_sDirectory ?? "").Replace('\\', Path.DirectorySeparatorChar);
            if (callaza_l_s == "")
            {
                callaza_l_s = callaza_a_sBase ?? "";
            }
            else if (!Path.IsPathRooted(callaza_l_s) && callaza_a_sBase != null)
            {
                callaza_l_s = Path.Combine(callaza_a_sBase, callaza_l_s);
            }
            callaza_l_s = Path.GetFullPath(callaza_l_s == "" ? "." : callaza_l_s).Replace('\\', Path.DirectorySeparatorChar);
            return callaza_l_s.TrimEnd(Path.DirectorySeparatorChar) + "\\";
        }

        #region Identity, main add-on, client

        public CALLAZA_MainAddOn CALLAZA_p_MainAddOn
        {
            get { return callaza_i_clsMainAddOn; }
        }

        public string CALLAZA_p_AddOnName
        {
            get { return callaza_i_sAddOnName; }
        }

        public string CALLAZA_p_AddOnPrefix
        {
            get { return callaza_i_sAddOnPrefix; }
        }

        public string CALLAZA_p_AddOnCode
        {
            get { return callaza_i_sAddOnCode; }
        }

        public string CALLAZA_p_PrefixNamespace
        {
            get { return callaza_c_PrefixNamespace; }
        }

        public string CALLAZA_p_PrefixNamespace2
        {
            get { return callaza_i_sPrefixNamespace2; }
        }

        /// <summary>2: tables are prefixed with the add-on code, otherwise with the add-on prefix.</summary>
        public int CALLAZA_p_TablePrefix
        {
            get { return callaza_i_iTablePrefix; }
        }

        /// <summary>Namespace of the segment's classes with a trailing dot ("CALLAZA.INTRASTAT.").</summary>
        public string CALLAZA_p_ProjectNamespace { get; set; } = "";

        /// <summary>Name (without "@") of the version table of the segments: CALLAZA_SEGM88.</summary>
        public string CALLAZA_p_TableSEGMXX
        {
            get { return callaza_c_PrefixNamespace + "SEGM88"; }
        }

        public SAPbouiCOM.Application CALLAZA_p_SboApplication
        {
            get { return callaza_i_clsMainAddOn == null ? null : callaza_i_clsMainAddOn.CALLAZA_p_SboApplication; }
        }

        public SAPbobsCOM.Company CALLAZA_p_SboCompany
        {
            get { return callaza_i_clsMainAddOn == null ? null : callaza_i_clsMainAddOn.CALLAZA_p_SboCompany; }
        }

        /// <summary>The segment's business object (its base constructor registers it here).</summary>
        public CALLAZA.Base.Bussiness.CALLAZA_Bussiness CALLAZA_p_Bussiness { get; set; }

        public string CALLAZA_p_MessagesLng
        {
            get { return CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng; }
        }

        #endregion

        #region Directories and files

        public string CALLAZA_p_AddOnStartUpPath
        {
            get { return callaza_i_sStartUpPath; }
        }

        public string CALLAZA_p_FormsDirectoryPath
        {
            get { return callaza_i_sFormsDir; }
        }

        /// <summary>Extension of a form's grid settings file (forms directory + form type + extension).</summary>
        public string CALLAZA_p_FormDataSourceExtension
        {
            get { return ".xml"; }
        }

        public string CALLAZA_p_MenuDirectoryPath
        {
            get { return callaza_i_sMenuDir; }
        }

        public string CALLAZA_p_CodeListDirectoryPath
        {
            get { return callaza_i_sCodeListDir; }
        }

        /// <summary>Directory of the code lists of user-field values (the code list directory).</summary>
        public string CALLAZA_p_CodeListUdfDirectoryPath
        {
            get { return callaza_i_sCodeListDir; }
        }

        public string CALLAZA_p_CodeListExtension
        {
            get { return ".xml"; }
        }

        /// <summary>Output directory (PDFs, exports, logs).</summary>
        public string CALLAZA_p_ReportsDirectoryPath
        {
            get { return callaza_i_sReportsDir; }
        }

        public string CALLAZA_p_RptDirectoryPath
        {
            get { return callaza_i_sRptDir; }
        }

        public string CALLAZA_p_RptExtension
        {
            get { return ".rpt"; }
        }

        public string CALLAZA_p_SchemaDirectoryPath
        {
            get { return callaza_i_sSchemaDir; }
        }

        public string CALLAZA_p_SchemaExtension
        {
            get { return ".xsd"; }
        }

        public string CALLAZA_p_SqlSourceDirectoryPath
        {
            get { return callaza_i_sSqlSourceDir; }
        }

        public string CALLAZA_p_SqlSourceExtension
        {
            get { return ".xml"; }
        }

        public string CALLAZA_p_ImagesDirectoryPath
        {
            get { return callaza_i_sImagesDir; }
        }

        #endregion

        #region Versions, tests and state (set by the segment)

        public string CALLAZA_p_AddOnOwner { get; set; } = "";
        public string CALLAZA_p_AddOnOldPath { get; set; } = "";
        public string CALLAZA_p_AddOnOldName { get; set; } = "";
        public string CALLAZA_p_AddOnVersion { get; set; } = "";
        public string CALLAZA_p_CompanyFileVersion { get; set; } = "";
        public string CALLAZA_p_CompanySPFileVersion { get; set; } = "";
        public string CALLAZA_p_CompanyOBFileVersion { get; set; } = "";
        public string CALLAZA_p_CompanyTDBFileVersion { get; set; } = "";
        public string CALLAZA_p_ApplicationMode { get; set; } = "";
        public string CALLAZA_p_CompanyCLVersionEx { get; set; } = "";
        public string CALLAZA_p_CompanyCLVersionReq { get; set; } = "";
        public string CALLAZA_p_CLCEx { get; set; } = "";
        public string CALLAZA_p_CLCReq { get; set; } = "";

        public bool CALLAZA_p_Sec { get; set; }
        public bool CALLAZA_p_VerifyLicence { get; set; }
        public bool CALLAZA_p_AddonVersionChanged { get; set; }
        public bool CALLAZA_p_CompanyTestOK { get; set; }
        public bool CALLAZA_p_CompanySPTestOK { get; set; }
        public bool CALLAZA_p_CompanyOBTestOK { get; set; }
        public bool CALLAZA_p_CompanyCLTestOK { get; set; }
        public bool CALLAZA_p_CLCTestOK { get; set; }
        public bool CALLAZA_p_CompanyTDBTestOK { get; set; }
        public bool CALLAZA_p_AddOnWasAllOK { get; set; }
        public bool CALLAZA_p_AddOnWasActive { get; set; }
        public bool CALLAZA_p_AddOnAllOK { get; set; }
        public bool CALLAZA_p_AddOnActive { get; set; }
        public bool CALLAZA_p_RptSAPMenu { get; set; }

        public bool CALLAZA_p_RegisteredAppEvent { get; set; }
        public bool CALLAZA_p_RegisteredMenuEvent { get; set; }
        public bool CALLAZA_p_RegisteredItemEvent { get; set; }
        public bool CALLAZA_p_RegisteredFormDataEvent { get; set; }
        public bool CALLAZA_p_RegisteredRightClickEvent { get; set; }
        public bool CALLAZA_p_RegisteredToolBarEventForSAPFORM { get; set; }

        public DataSet CALLAZA_p_AddOnDataset { get; set; }
        public DataSet CALLAZA_p_CompanyDataset { get; set; }
        public DataSet CALLAZA_p_SPDataset { get; set; }
        public DataSet CALLAZA_p_OBDataset { get; set; }

        public Hashtable CALLAZA_p_Moduls { get; set; } = new Hashtable();
        public Hashtable CALLAZA_p_SubModuls { get; set; } = new Hashtable();
        public Hashtable CALLAZA_p_Rpts { get; set; } = new Hashtable();
        public Hashtable CALLAZA_p_RptSAPMenus { get; set; } = new Hashtable();

        /// <summary>Log of the DEBUGDF application mode (the main add-on's).</summary>
        public StreamWriter CALLAZA_p_LogDEBUGDF { get; set; }

        #endregion

        #region Menu, forms, messages

        public CALLAZA_Menu CALLAZA_p_Menu { get; set; }

        /// <summary>The form the loader made last.</summary>
        public CALLAZA_Form CALLAZA_p_Form { get; set; }

        /// <summary>The form that took the focus of the segment (set by the forms).</summary>
        public CALLAZA_Form CALLAZA_p_CurrentForm { get; set; }

        /// <summary>The segment form waiting for a client form or picker it opened (shared by the forms).</summary>
        public CALLAZA_Form CALLAZA_p_CallerForm { get; set; }

        /// <summary>When set, CALLAZA_m_RefreshMenu also loads the extended menu entries.</summary>
        public bool CALLAZA_p_MenuUserExtended { get; set; }

        /// <summary>Text shown by CALLAZA_m_SetStatusBarMessage.</summary>
        public string CALLAZA_p_Message { get; set; } = "";

        #endregion

        #region Overridable by the segment

        /// <summary>Creates the segment's menu object (the segment overrides it).</summary>
        protected virtual CALLAZA_Menu CALLAZA_m_LoaderCallazaMenu(string callaza_a_sMenuName)
        {
            return new CALLAZA_Menu(this, callaza_a_sMenuName);
        }

        /// <summary>Creates the form object for a form name (the segment overrides it).</summary>
        protected virtual CALLAZA_Form CALLAZA_m_LoaderCallazaForms(string callaza_a_sFormName, object callaza_a_oParentObject)
        {
            return CALLAZA_p_Form;
        }

        /// <summary>Adjusts a form file's text before it is loaded (the segment overrides it).</summary>
        protected virtual string CALLAZA_m_AssignSboFormEvent(string callaza_a_sFormSRF)
        {
            return callaza_a_sFormSRF;
        }

        /// <summary>Runs after the client's language changed: the segment reloads its texts.</summary>
        public virtual void CALLAZA_m_LanguageChangedSegment()
        {
            CALLAZA_m_LanguageChanged();
        }

        public virtual void CALLAZA_m_UseDemoSetting()
        {
        }

        public virtual void CALLAZA_m_UseDemoSettingT()
        {
        }

        public virtual void CALLAZA_m_UseDemoSettingF()
        {
        }

        #endregion

        #region Licence, company structure

        /// <summary>
        /// The licence check. No licence is ever granted here: it always refuses, so the segment
        /// runs in demo mode.
        /// </summary>
        public bool CALLAZA_m_VerifyLicences()
        {
            return false;
        }

        /// <summary>
        /// Creates the user tables and user fields that the company structure lists and are missing;
        /// true when all of them exist afterwards.
        /// Format (Resources/CALLAZA_Company.xml, read into the DataSet):
        ///   &lt;company&gt;
        ///     &lt;table name="CALLAZA_IOHLA" description="Declarations"/&gt;                (user table, name without "@")
        ///     &lt;field table="@CALLAZA_IOHLA" name="CALLAZA_OHLA" description="Number"
        ///            type="alpha|memo|numeric|date|float" size="20"/&gt;              (user field, name without "U_";
        ///                                                                              table: "@"+user table or a client table, e.g. OCRD)
        ///     &lt;row table="CALLAZA_INAS" Code="00000001" U_CALLAZA_LPP="0"/&gt;       (a row the segment needs, inserted
        ///                                                                              when its table has no row)
        ///   &lt;/company&gt;
        /// Type: alpha = text of size characters (default 50), memo = long text, numeric = integer,
        /// date = date, float = decimal number. Tables are created before fields.
        /// </summary>
        public bool CALLAZA_m_TestCompany(DataSet callaza_a_dsCompany)
        {
            return CALLAZA_CompanyStructure.CALLAZA_m_Create(CALLAZA_p_SboCompany, callaza_a_dsCompany, CALLAZA_p_SboApplication);
        }

        #endregion

        #region Menu

        /// <summary>
        /// (Re)builds the segment's menu: the segment's menu object from CALLAZA_m_LoaderCallazaMenu
        /// becomes CALLAZA_p_Menu, then its info groups and menus are loaded (and the extended menu
        /// when CALLAZA_p_MenuUserExtended is set). An earlier menu object unloads its menus first.
        /// </summary>
        public void CALLAZA_m_RefreshMenu()
        {
            CALLAZA_Menu callaza_l_clsOld = CALLAZA_p_Menu;
            if (callaza_l_clsOld != null)
            {
                callaza_l_clsOld.CALLAZA_m_UnLoadCallazaMenu();
            }
            CALLAZA_Menu callaza_l_clsMenu = CALLAZA_m_LoaderCallazaMenu(callaza_c_MenuName);
            CALLAZA_p_Menu = callaza_l_clsMenu;
            if (callaza_l_clsMenu == null)
            {
                return;
            }
            callaza_l_clsMenu.CALLAZA_m_SetMenuInfoGroups();
            callaza_l_clsMenu.CALLAZA_m_LoadCallazaMenu();
            if (CALLAZA_p_MenuUserExtended)
            {
                callaza_l_clsMenu.CALLAZA_m_LoadCallazaExtendedMenu();
            }
        }

        #endregion

        #region Forms

        public CALLAZA_Form CALLAZA_m_CreateForm(string callaza_a_sFormName, object callaza_a_oParentObject)
        {
            return CALLAZA_m_CreateForm(callaza_a_sFormName, callaza_a_oParentObject, false);
        }

        /// <summary>Opens a form of the segment (see the file comment); returns after its load.</summary>
        public CALLAZA_Form CALLAZA_m_CreateForm(string callaza_a_sFormName, object callaza_a_oParentObject, bool callaza_a_bModal)
        {
            string callaza_l_sName = callaza_a_sFormName ?? "";
            CALLAZA_Form callaza_l_clsForm = CALLAZA_m_LoaderCallazaForms(callaza_l_sName, callaza_a_oParentObject);
            if (callaza_l_clsForm == null || !string.Equals(callaza_l_clsForm.CALLAZA_p_FormName, callaza_l_sName, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("CALLAZA_AddOn: the segment has no form " + callaza_l_sName);
            }

            string callaza_l_sFile = callaza_i_sFormsDir + callaza_l_sName + ".srf";
            if (!File.Exists(callaza_l_sFile))
            {
                // a hook on the client's forms
                callaza_l_clsForm.CALLAZA_m_Attach(null, false);
                callaza_i_clsHookForm = callaza_l_clsForm;
                callaza_l_clsForm.CALLAZA_m_RunFormLoadEvent();
                return callaza_l_clsForm;
            }

            string callaza_l_sXml = CALLAZA_m_AssignSboFormEvent(CALLAZA_m_ReadFormFile(callaza_l_sFile));
            callaza_l_sXml = CALLAZA_m_WithFormType(callaza_l_sXml, callaza_l_sName);
            string callaza_l_sUID;
            do
            {
                callaza_l_sUID = callaza_l_sName + "_" + (++callaza_i_iFormCounter).ToString(CultureInfo.InvariantCulture);
            }
            while (CALLAZA_p_SboApplication.Forms.Exists(callaza_l_sUID));

            // events raised while the form loads are not passed on (the form is not ready yet),
            // but for et_COMBO_SELECT / et_VALIDATE of values its own load sets from code
            callaza_i_dictForms[callaza_l_sUID] = callaza_l_clsForm;
            SAPbouiCOM.Form callaza_l_sboForm;
            try
            {
                callaza_l_sboForm = CALLAZA_p_SboApplication.Forms.AddFromXml(callaza_l_sXml, callaza_l_sUID);
            }
            catch
            {
                callaza_i_dictForms.Remove(callaza_l_sUID);
                throw;
            }

            try
            {
                callaza_l_clsForm.CALLAZA_m_Attach(callaza_l_sboForm, callaza_a_bModal);
                callaza_l_clsForm.CALLAZA_m_RunFormLoadEvent();
            }
            finally
            {
                callaza_i_hsReady.Add(callaza_l_sUID);
            }

            if (callaza_l_sboForm.IsOpen)
            {
                CALLAZA_p_SboApplication.RaiseItemEvent(new ItemEvent
                {
                    FormUID = callaza_l_sboForm.UniqueID,
                    FormTypeEx = callaza_l_sboForm.TypeEx,
                    FormType = callaza_l_sboForm.Type,
                    FormTypeCount = callaza_l_sboForm.TypeCount,
                    EventType = BoEventTypes.et_FORM_ACTIVATE,
                    BeforeAction = false,
                    FormMode = (int)callaza_l_sboForm.Mode,
                });
            }
            return callaza_l_clsForm;
        }

        private string CALLAZA_m_ReadFormFile(string callaza_a_sFile)
        {
            lock (callaza_i_dictFormFiles)
            {
                string callaza_l_sText;
                if (!callaza_i_dictFormFiles.TryGetValue(callaza_a_sFile, out callaza_l_sText))
                {
                    callaza_l_sText = File.ReadAllText(callaza_a_sFile);
                    callaza_i_dictFormFiles[callaza_a_sFile] = callaza_l_sText;
                }
                return callaza_l_sText;
            }
        }

        /// <summary>The form file with the form's type set to its name when the file gives none.</summary>
        private static string CALLAZA_m_WithFormType(string callaza_a_sXml, string callaza_a_sFormName)
        {
            XmlDocument callaza_l_doc = new XmlDocument();
            callaza_l_doc.LoadXml(callaza_a_sXml);
            XmlElement callaza_l_root = callaza_l_doc.DocumentElement;
            if (callaza_l_root == null || callaza_l_root.GetAttribute("type") != "")
            {
                return callaza_a_sXml;
            }
            callaza_l_root.SetAttribute("type", callaza_a_sFormName);
            return callaza_l_doc.OuterXml;
        }

        /// <summary>
        /// Takes the form files anew: the files read so far are forgotten, so changed or user
        /// versions of them are read at the next opening.
        /// </summary>
        public void CALLAZA_m_HandleUserForms(bool callaza_a_bForceGen)
        {
            lock (callaza_i_dictFormFiles)
            {
                callaza_i_dictFormFiles.Clear();
            }
        }

        /// <summary>
        /// Takes the report output settings anew: makes sure the reports (output) directory exists.
        /// </summary>
        public void CALLAZA_m_HandleUserReports()
        {
            if (!Directory.Exists(callaza_i_sReportsDir))
            {
                Directory.CreateDirectory(callaza_i_sReportsDir);
            }
        }

        #endregion

        #region Events

        /// <summary>Subscribes the segment to the client's events (see the file comment).</summary>
        public void CALLAZA_m_RegistryEvents(bool callaza_a_bApp, bool callaza_a_bMenu, bool callaza_a_bItem, bool callaza_a_bFormData, bool callaza_a_bRightClick)
        {
            SAPbouiCOM.Application callaza_l_app = CALLAZA_p_SboApplication;
            CALLAZA_m_UnRegistryEvents();
            if (callaza_a_bItem)
            {
                callaza_i_hItem = new SAPbouiCOM.ItemEventHandler(CALLAZA_m_OnItemEvent);
                callaza_l_app.ItemEvent += callaza_i_hItem;
            }
            if (callaza_a_bMenu)
            {
                callaza_i_hMenu = new SAPbouiCOM.MenuEventHandler(CALLAZA_m_OnMenuEvent);
                callaza_l_app.MenuEvent += callaza_i_hMenu;
            }
            if (callaza_a_bFormData)
            {
                callaza_i_hFormData = new SAPbouiCOM.FormDataEventHandler(CALLAZA_m_OnFormDataEvent);
                callaza_l_app.FormDataEvent += callaza_i_hFormData;
            }
            if (callaza_a_bApp)
            {
                callaza_i_hApp = new SAPbouiCOM.AppEventHandler(CALLAZA_m_OnAppEvent);
                callaza_l_app.AppEvent += callaza_i_hApp;
            }
        }

        /// <summary>Ends the segment's event subscriptions.</summary>
        public void CALLAZA_m_UnRegistryEvents()
        {
            SAPbouiCOM.Application callaza_l_app = CALLAZA_p_SboApplication;
            if (callaza_l_app == null)
            {
                return;
            }
            if (callaza_i_hItem != null) callaza_l_app.ItemEvent -= callaza_i_hItem;
            if (callaza_i_hMenu != null) callaza_l_app.MenuEvent -= callaza_i_hMenu;
            if (callaza_i_hFormData != null) callaza_l_app.FormDataEvent -= callaza_i_hFormData;
            if (callaza_i_hApp != null) callaza_l_app.AppEvent -= callaza_i_hApp;
            callaza_i_hItem = null;
            callaza_i_hMenu = null;
            callaza_i_hFormData = null;
            callaza_i_hApp = null;
        }

        /// <summary>True for a form of a CALLAZA segment (this one's or another's).</summary>
        private bool CALLAZA_m_IsSegmentForm(string callaza_a_sFormUID, string callaza_a_sFormTypeEx)
        {
            return callaza_i_dictForms.ContainsKey(callaza_a_sFormUID ?? "") || callaza_i_hsClosed.Contains(callaza_a_sFormUID ?? "")
                || (callaza_a_sFormTypeEx ?? "").StartsWith(callaza_c_PrefixNamespace, StringComparison.Ordinal);
        }

        private void CALLAZA_m_OnItemEvent(string FormUID, ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            CALLAZA_Form callaza_l_clsForm;
            if (callaza_i_dictForms.TryGetValue(FormUID ?? "", out callaza_l_clsForm))
            {
                // a value that the form's own load sets from code (its items wrapped) raises
                // et_COMBO_SELECT / et_VALIDATE, which reach the form as in the client
                if (!callaza_i_hsReady.Contains(FormUID) && !(callaza_l_clsForm.CALLAZA_p_SboForm != null
                    && (pVal.EventType == BoEventTypes.et_COMBO_SELECT || pVal.EventType == BoEventTypes.et_VALIDATE)))
                {
                    return;
                }
                bool callaza_l_bClosedAfter = !pVal.BeforeAction && pVal.EventType == BoEventTypes.et_FORM_CLOSE;
                try
                {
                    callaza_l_clsForm.CALLAZA_m_DispatchItemEvent(ref pVal, out BubbleEvent);
                }
                finally
                {
                    if (callaza_l_bClosedAfter)
                    {
                        callaza_i_dictForms.Remove(FormUID);
                        callaza_i_hsReady.Remove(FormUID);
                        callaza_i_hsClosed.Add(FormUID);
                        if (ReferenceEquals(CALLAZA_p_CurrentForm, callaza_l_clsForm)) CALLAZA_p_CurrentForm = null;
                    }
                }
                return;
            }
            if (callaza_i_hsClosed.Contains(FormUID ?? ""))
            {
                if (pVal.EventType == BoEventTypes.et_FORM_UNLOAD && !pVal.BeforeAction)
                {
                    callaza_i_hsClosed.Remove(FormUID);
                }
                return;
            }
            if (callaza_i_clsHookForm != null && !CALLAZA_m_IsSegmentForm(FormUID, pVal.FormTypeEx))
            {
                callaza_i_clsHookForm.CALLAZA_m_DispatchItemEvent(ref pVal, out BubbleEvent);
            }
        }

        private void CALLAZA_m_OnFormDataEvent(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
        {
            BubbleEvent = true;
            string callaza_l_sFormUID = BusinessObjectInfo.FormUID ?? "";
            CALLAZA_Form callaza_l_clsForm;
            if (callaza_i_dictForms.TryGetValue(callaza_l_sFormUID, out callaza_l_clsForm))
            {
                if (callaza_i_hsReady.Contains(callaza_l_sFormUID))
                {
                    callaza_l_clsForm.CALLAZA_m_DispatchFormDataEvent(ref BusinessObjectInfo, out BubbleEvent);
                }
                return;
            }
            if (callaza_i_clsHookForm != null && !CALLAZA_m_IsSegmentForm(callaza_l_sFormUID, BusinessObjectInfo.FormTypeEx))
            {
                callaza_i_clsHookForm.CALLAZA_m_DispatchFormDataEvent(ref BusinessObjectInfo, out BubbleEvent);
            }
        }

        private void CALLAZA_m_OnMenuEvent(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            // record menus of the client: the active form, when it is one of the segment's
            if (Array.IndexOf(CALLAZA_Form.callaza_i_aToolBarMenus, pVal.MenuUID) >= 0)
            {
                SAPbouiCOM.Application callaza_l_app = CALLAZA_p_SboApplication;
                if (callaza_l_app.Forms.Count > 0)
                {
                    string callaza_l_sActiveUID = callaza_l_app.Forms.ActiveForm.UniqueID;
                    CALLAZA_Form callaza_l_clsForm;
                    if (callaza_i_dictForms.TryGetValue(callaza_l_sActiveUID, out callaza_l_clsForm) && callaza_i_hsReady.Contains(callaza_l_sActiveUID))
                    {
                        bool callaza_l_bBubble;
                        if (callaza_l_clsForm.CALLAZA_m_DispatchRecordMenu(ref pVal, out callaza_l_bBubble) && !callaza_l_bBubble)
                        {
                            BubbleEvent = false;
                            return;
                        }
                    }
                }
            }

            if (CALLAZA_p_Menu != null)
            {
                bool callaza_l_bBubble;
                CALLAZA_p_Menu.CALLAZA_m_DispatchMenuEvent(ref pVal, out callaza_l_bBubble);
                if (!callaza_l_bBubble) BubbleEvent = false;
            }
        }

        private void CALLAZA_m_OnAppEvent(BoAppEventTypes EventType)
        {
            switch (EventType)
            {
                case BoAppEventTypes.aet_LanguageChanged:
                    CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng = CALLAZA_m_LanguageCode(CALLAZA_p_SboApplication.Language);
                    CALLAZA_m_LanguageChangedSegment();
                    break;
                case BoAppEventTypes.aet_ShutDown:
                case BoAppEventTypes.aet_CompanyChanged:
                case BoAppEventTypes.aet_ServerTerminition:
                    CALLAZA_m_UnRegistryEvents();
                    break;
            }
        }

        /// <summary>The message language (SK, CZ, EN) of a client language.</summary>
        public static string CALLAZA_m_LanguageCode(BoLanguages callaza_a_eLanguage)
        {
            switch (callaza_a_eLanguage)
            {
                case BoLanguages.ln_Slovak_Sk: return "SK";
                case BoLanguages.ln_Czech_Cz: return "CZ";
                default: return "EN";
            }
        }

        /// <summary>
        /// Takes the new message language: the segment's menus are removed so that the next
        /// LoadCallazaMenu builds them with the texts of the new language.
        /// </summary>
        public void CALLAZA_m_LanguageChanged()
        {
            if (CALLAZA_p_Menu != null)
            {
                CALLAZA_p_Menu.CALLAZA_m_UnLoadCallazaMenu();
            }
        }

        #endregion

        #region Helpers

        /// <summary>Shows CALLAZA_p_Message in the client's status bar.</summary>
        public void CALLAZA_m_SetStatusBarMessage(BoMessageTime callaza_a_eTime, bool callaza_a_bIsError)
        {
            CALLAZA_p_SboApplication.SetStatusBarMessage(CALLAZA_p_Message ?? "", callaza_a_eTime, callaza_a_bIsError);
        }

        /// <summary>Sets the current thread's culture to en-US (invariant-like number and date texts).</summary>
        public void CALLAZA_m_SetCultureInfoUS()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        }

        /// <summary>An integer from a text ('.' or ',' decimals are rounded); 0 for an empty or unreadable text.</summary>
        public int CALLAZA_m_ParseInt(string callaza_a_sValue)
        {
            decimal callaza_l_d;
            if (!CALLAZA.Base.DataProvider.CALLAZA_DbConvert.CALLAZA_m_TryParseDecimal(callaza_a_sValue, out callaza_l_d) || callaza_l_d > int.MaxValue || callaza_l_d < int.MinValue)
            {
                return 0;
            }
            return (int)decimal.Round(callaza_l_d, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// A folder the user chooses; "" when cancelled. The choice comes from the main add-on's
        /// CALLAZA_p_PathDialog (the host); the start folder is the special folder.
        /// </summary>
        public string CALLAZA_m_FolderBrowserDialog(Environment.SpecialFolder callaza_a_eRootFolder, string callaza_a_sDescription)
        {
            string callaza_l_sStart = "";
            try { callaza_l_sStart = Environment.GetFolderPath(callaza_a_eRootFolder); } catch { callaza_l_sStart = ""; }
            return CALLAZA_m_AskPath("folder", callaza_a_sDescription, callaza_l_sStart, "");
        }

        /// <summary>
        /// A file the user chooses in the directory (files with the extension); "" when cancelled.
        /// The choice comes from the main add-on's CALLAZA_p_PathDialog (the host).
        /// </summary>
        public string CALLAZA_m_OpenFileDialog(string callaza_a_sInitialDirectory, string callaza_a_sTitle, string callaza_a_sExtension)
        {
            return CALLAZA_m_AskPath("file", callaza_a_sTitle, callaza_a_sInitialDirectory, callaza_a_sExtension);
        }

        private string CALLAZA_m_AskPath(string callaza_a_sKind, string callaza_a_sTitle, string callaza_a_sStart, string callaza_a_sExtension)
        {
            SAPbouiCOM.Application callaza_l_app = CALLAZA_p_SboApplication;
            if (callaza_l_app != null && callaza_l_app.Output != null)
            {
                callaza_l_app.Output.WriteLine("Dialog (" + callaza_a_sKind + "): " + (callaza_a_sTitle ?? "") + " [" + (callaza_a_sStart ?? "")
                    + (string.IsNullOrEmpty(callaza_a_sExtension) ? "" : ", *." + callaza_a_sExtension.TrimStart('.')) + "]");
            }
            Func<string, string, string, string, string> callaza_l_f = callaza_i_clsMainAddOn == null ? null : callaza_i_clsMainAddOn.CALLAZA_p_PathDialog;
            string callaza_l_sPath = callaza_l_f == null ? "" : (callaza_l_f(callaza_a_sKind, callaza_a_sTitle ?? "", callaza_a_sStart ?? "", callaza_a_sExtension ?? "") ?? "");
            if (callaza_l_app != null && callaza_l_app.Output != null)
            {
                callaza_l_app.Output.WriteLine("Dialog result: " + (callaza_l_sPath == "" ? "(cancelled)" : callaza_l_sPath));
            }
            return callaza_l_sPath;
        }

        #endregion

        public override string ToString()
        {
            return callaza_i_sAddOnName + " (" + callaza_i_sAddOnCode + ")";
        }
    }
}
