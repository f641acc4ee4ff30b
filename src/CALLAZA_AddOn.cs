/*
 * Configures the INTRASTAT segment of a larger add-on built on the shared CALLAZA base add-on
 * class. The constructor runs a fixed startup sequence. It reads the segment's embedded XML
 * resources and compares their versions with those stored in the company database, which settles
 * whether the segment is fully upgraded and active. It then loads module, report and report-menu
 * tables, chooses demo mode from the licence check, and, only when everything is in order, fills
 * the picker parameter tables, opens the main form and registers events. Afterwards the base class
 * calls the overridden loaders to build the menu and forms by name and to patch form definitions
 * with the local currency.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.IO;
using CALLAZA.Base.Menu;
using CALLAZA.Base.Form;
using CALLAZA.Base.RptForm;
using CALLAZA.Base.MainAddOn;
using CALLAZA.Base.AddOn;
using CALLAZA.Base;
namespace CALLAZA.INTRASTAT
{
  public class CALLAZA_AddOn : CALLAZA.Base.AddOn.CALLAZA_AddOn
  {
    /// <summary>
    /// Set by CALLAZA_m_GetDBInfo when CALLAZA_m_CheckVersionTable88 finds the newer version table;
    /// that table is tried before the older one.
    /// </summary>
    private bool callaza_i_bExist88MainAddOn = false;
    /// <summary>
    /// Set only when the newer table was not found and the older prefix-plus-VER table was, so this
    /// flag and the one above are never both true.
    /// </summary>
    private bool callaza_i_bExist2007 = false;
    /// <summary>
    /// When true, CALLAZA_m_GetDBInfo also marks the company test as failed whenever the overall
    /// test fails even though the company data itself passed.
    /// </summary>
    private bool callaza_i_bCompanyForceGen = false; // this restriction already exists in base, but it is used also here

    /// <summary>
    /// False until CALLAZA_m_GeneralCompanyInfo copies it, and the flag below, from the main
    /// add-on.
    /// </summary>
    private bool callaza_i_bDirectRate = false;
    private bool callaza_i_bFunctionality88 = false;

    /// <summary>
    /// Created in the constructor; every database call and encrypted resource read in this class
    /// goes through it.
    /// </summary>
    private CALLAZA_Bussiness callaza_i_clsBussiness = null;

    /// <summary>
    /// Prefix for manifest resource names and the namespace handed to the base, so resource names
    /// such as CALLAZA.INTRASTAT.Resources.CALLAZA_SP.xml resolve against the assembly.
    /// </summary>
    private string callaza_i_sProjectNamespace = "CALLAZA.INTRASTAT.";
    /// <summary>
    /// Passed as the form context when looking up the SKK warning text in the language resources.
    /// </summary>
    private string callaza_i_sFormName = "CALLAZA_AddOn";
    private string callaza_i_sErrMsg = string.Empty;

    /// <summary>
    /// Embedded resource names, each appended to the project namespace; the SP, OB, module, report
    /// and report-menu ones are read as encrypted, the company and addon ones as plain XML.
    /// </summary>
    private string callaza_i_sResourceCompany = "Resources.CALLAZA_Company.xml";
    private string callaza_i_sResourceSP = "Resources.CALLAZA_SP.xml";
    private string callaza_i_sResourceOB = "Resources.CALLAZA_OB.xml";
    private string callaza_i_sResourceAddOn = "Resources.CALLAZA_Addon.xml";
    private string callaza_i_sResourceModul = "Resources.CALLAZA_Modul.xml";
    private string callaza_i_sResourceRpt = "Resources.CALLAZA_Rpt.xml";
    private string callaza_i_sResourceRptSAPMenu = "Resources.CALLAZA_RptSAPMenu.xml";

    private string callaza_i_sCurrentFormName = string.Empty;

    /// <summary>
    /// Name of the version table CALLAZA_m_GetDBInfo ends up using: CALLAZA_p_TableSEGMXX for the
    /// newer layout, or the namespace prefix plus VER for the older one.
    /// </summary>
    private string callaza_i_sAddOnVersionTable = string.Empty;
    /// <summary>
    /// Empty until CALLAZA_m_GeneralCompanyInfo copies the values from the main add-on.
    /// </summary>
    private string callaza_i_sLocalCurrency = "";
    private string callaza_i_sHomeCountry = "";
    private string callaza_i_sFormTypeUDT_IOCS = "";

    /// <summary>
    /// Parameter tables shared with picker forms through the p_PickerParam properties; they receive
    /// their keys only when the segment starts active, otherwise they stay empty.
    /// </summary>
    private Hashtable _htPickerParamPOL = new Hashtable();
    private Hashtable _htPickerParamDOC = new Hashtable();
    private Hashtable _htPickerParamMAT = new Hashtable();

    public CALLAZA_AddOn(string callaza_a_sMainCode, CALLAZA_MainAddOn callaza_a_clsMainAddOn,
                     string callaza_a_sAddOnName, string callaza_a_sAddOnPrefix, string callaza_a_sConnectMode,
                     string callaza_a_sApplicationStartUpPath, string callaza_a_sFormsDirectory, string callaza_a_sMenuDirectory,
                     string callaza_a_sCodeListDirectory, string callaza_a_sHelpDirectory, string callaza_a_sMessagesDirectory,
                     string callaza_a_sReportsDirectory, string callaza_a_sRptDirectory, string callaza_a_sSchemaDirectory,
                     string callaza_a_sSqlSourceDirectory, string callaza_a_sImagesDirectory, string callaza_a_sTemplatesDirectory,
                     string callaza_a_sPrefixNamespace2, string callaza_a_sAddOnCode, int callaza_a_iTablePrefix)
      : base(callaza_a_sMainCode, callaza_a_clsMainAddOn , callaza_a_sAddOnName, callaza_a_sAddOnPrefix , callaza_a_sConnectMode, callaza_a_sApplicationStartUpPath,
             callaza_a_sFormsDirectory, callaza_a_sMenuDirectory, callaza_a_sCodeListDirectory, callaza_a_sHelpDirectory,
             callaza_a_sMessagesDirectory, callaza_a_sReportsDirectory, callaza_a_sRptDirectory, callaza_a_sSchemaDirectory,
             callaza_a_sSqlSourceDirectory, callaza_a_sImagesDirectory, callaza_a_sTemplatesDirectory,
             callaza_a_sPrefixNamespace2, callaza_a_sAddOnCode, callaza_a_iTablePrefix)
    {
      // Set first, because every later resource read and form load builds names from this
      // namespace.
      CALLAZA_p_ProjectNamespace = callaza_i_sProjectNamespace;

      // resource - addon parameters
      CALLAZA_m_GetAddOnInfo();
      // The security flag must be set before the crypted resources are read, because decryption
      // depends on CALLAZA_p_Sec.
      CALLAZA_m_SetSecurity(true);
      
      // forcegen and update resources for main; for 1st segment for all the segments using in one source 
      CALLAZA_m_HandleUserForms(true);

      // The business object must exist before CALLAZA_m_GetDBInfo, the crypted resource reads and
      // CALLAZA_m_GeneralCompanyInfo, since all of them call through it.
      callaza_i_clsBussiness = new CALLAZA_Bussiness(this);
      CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages(); // reading message file

      CALLAZA_m_GetDBInfo();

      // Licence verification is requested before CALLAZA_m_UseDemoSetting, which chooses demo mode
      // only when this flag is set and the licence check fails.
      CALLAZA_p_VerifyLicence = true;
      CALLAZA_m_UseDemoSetting();

      // This runs after CALLAZA_m_GetDBInfo because it reads CALLAZA_p_CLCReq and
      // CALLAZA_p_AddOnAllOK.
      CALLAZA_m_GeneralCompanyInfo();

      // switch on all events
      CALLAZA_p_RegisteredAppEvent = true;
      CALLAZA_p_RegisteredMenuEvent = true;
      CALLAZA_p_RegisteredItemEvent = true;
      CALLAZA_p_RegisteredFormDataEvent = true;
      // Right-click and toolbar events stay off; these flags are exactly what
      // CALLAZA_m_RegistryEvents receives below.
      CALLAZA_p_RegisteredRightClickEvent = false;
      CALLAZA_p_RegisteredToolBarEventForSAPFORM = false; // CALLAZA main form does not need it

      // Needs both the main add-on's overall status and this segment's CALLAZA_p_AddOnActive,
      // which CALLAZA_m_GetDBInfo sets only when the segment was active before and all version
      // tests passed; if either is false, no menu, form or event is set up and the picker tables
      // stay empty.
      if (callaza_a_clsMainAddOn.CALLAZA_p_AddOnAllOK && CALLAZA_p_AddOnActive)
      {
        // picker parameters
        _htPickerParamPOL.Add("Init", "");
        _htPickerParamPOL.Add("Form", "");
        _htPickerParamPOL.Add("Value", "");
        _htPickerParamPOL.Add("Mtx", "");
        _htPickerParamPOL.Add("ColKOD", "");
        _htPickerParamPOL.Add("ColMJ", "");
        _htPickerParamPOL.Add("ColPOPIS", "");
        _htPickerParamPOL.Add("ValuePOPIS", "");
        // Row starts at -1 while every other key starts as an empty string; the DOC table below
        // gets the same nine keys.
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

        // The MAT table holds only the Init, Form and Value keys.
        _htPickerParamMAT.Add("Init", "");
        _htPickerParamMAT.Add("Form", "");
        _htPickerParamMAT.Add("Value", "");

        // The menu is refreshed before the main form is created and before events are registered
        // for its subforms.
        CALLAZA_m_RefreshMenu();
        CALLAZA_m_CreateForm("CALLAZA_SAPFORM", this);

        // register events for all subforms of the main CALLAZA_SAPFORM
        CALLAZA_m_RegistryEvents(CALLAZA_p_RegisteredAppEvent, CALLAZA_p_RegisteredMenuEvent, CALLAZA_p_RegisteredItemEvent, CALLAZA_p_RegisteredFormDataEvent, CALLAZA_p_RegisteredRightClickEvent);
      }
    }


    /// <summary>
    /// Null until the constructor creates the business object.
    /// </summary>
    public CALLAZA_Bussiness CALLAZA_p_Bussiness
    {
      get { return (callaza_i_clsBussiness); }
    }

    /// <summary>
    /// Holds the form name last recorded by CALLAZA_m_SetFormFocus, or whatever a caller assigned.
    /// </summary>
    public string CALLAZA_p_CurrentFormName
    {
      get { return (callaza_i_sCurrentFormName); }
      set { callaza_i_sCurrentFormName = value; }
    }

    /// <summary>
    /// Empty string until CALLAZA_m_GeneralCompanyInfo runs; CALLAZA_m_AssignSboFormEvent
    /// substitutes this value into form definitions.
    /// </summary>
    public string CALLAZA_p_LocalCurrency
    {
      get { return (callaza_i_sLocalCurrency); }
    }

    public string CALLAZA_p_HomeCountry
    {
      get { return (callaza_i_sHomeCountry); }
    }

    public bool CALLAZA_p_DirectRate
    {
      get { return (callaza_i_bDirectRate); }
    }
    
    public bool CALLAZA_p_Functionality88
    {
      get { return (callaza_i_bFunctionality88); }
    }

    public string CALLAZA_p_FormTypeUDT_IOCS
    {
      get { return (callaza_i_sFormTypeUDT_IOCS); }
      set { callaza_i_sFormTypeUDT_IOCS = value; }
    }
    
    /// <summary>
    /// Returns the live table rather than a copy, so picker forms and this class read and write the
    /// same entries.
    /// </summary>
    public Hashtable p_PickerParamPOL
    {
      get { return (_htPickerParamPOL); }
    } 

    public Hashtable p_PickerParamDOC
    {
      get { return (_htPickerParamDOC); }
    }

    public Hashtable p_PickerParamMAT
    {
      get { return (_htPickerParamMAT); }
    }

    // method CALLAZA_m_LoaderCallazaMenu and event CALLAZA_m_LanguageChanged are REQUIRED
    protected override CALLAZA_Menu CALLAZA_m_LoaderCallazaMenu(string callaza_a_sMenuName)
    {
      // load menu form
      CALLAZA_p_Menu = new CALLAZA_SAPMENU(this, callaza_a_sMenuName);
      // The new menu is also stored on CALLAZA_p_Menu, which is where
      // CALLAZA_m_LanguageChangedSegment finds it to reload it.
      return (CALLAZA_p_Menu);
    }

    /// <summary>
    /// Handles a UI language change: applies it through the base, reloads the menu only if one was
    /// created, rereads the message file, and rebuilds the report-menu entries only when the
    /// segment passed all its checks.
    /// </summary>
    public override void CALLAZA_m_LanguageChangedSegment()
    {
      CALLAZA_m_LanguageChanged();

      if (CALLAZA_p_Menu != null)
      {
        CALLAZA_p_Menu.CALLAZA_m_LoadCallazaMenu();
      }

      CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages(); // reading message file

      if (CALLAZA_p_AddOnAllOK)
      {
        CALLAZA_p_Bussiness.CALLAZA_m_ChangeRptSAPMenu(); // must be here because the language can change in a running add-on
      }
    }
    
    /// <summary>
    /// Copies the application mode from the main add-on and, in DEBUGDF mode, shares its log writer
    /// and writes a start line. CALLAZA_p_Sec is switched on when the argument is true or the mode
    /// is RELEASE and is never switched off here; since the constructor passes true, it is always
    /// on.
    /// </summary>
    private void CALLAZA_m_SetSecurity(bool callaza_a_bSecurity)
    {
      CALLAZA_p_ApplicationMode = CALLAZA_p_MainAddOn.CALLAZA_p_ApplicationMode;

      if (CALLAZA_p_ApplicationMode == "DEBUGDF")
      {
        CALLAZA_p_LogDEBUGDF = CALLAZA_p_MainAddOn.CALLAZA_p_LogDEBUGDF;
        // The log line holds the timestamp, add-on code, "Start segment" padded to 16 characters
        // and a run of 20 '=' characters, separated by tabs.
        CALLAZA_p_LogDEBUGDF.WriteLine(DateTime.Now.ToString(("yyyy.MM.dd HH:mm:ss"), DateTimeFormatInfo.InvariantInfo) + "\t" + (CALLAZA_p_AddOnCode) + "\t"
                         + ("Start segment").PadRight(16) + "\t" + ("").PadRight(20, '='));
        CALLAZA_p_LogDEBUGDF.Flush(); // for cases there is crashed
      }

      if (callaza_a_bSecurity || CALLAZA_p_ApplicationMode == "RELEASE")
      {
        CALLAZA_p_Sec = true;
      }
    }

    /// <summary>
    /// Loads an embedded XML resource into a new DataSet, looking it up as the project namespace
    /// plus the given name. Returns null when no such resource exists, and callers check for that;
    /// exceptions from reading or decryption reach the caller.
    /// </summary>
    private DataSet CALLAZA_m_GetResourceDataset(string callaza_a_sResourceName, bool callaza_a_bCrypted)
    {
      string l_sResourceName = string.Empty;
      DataSet l_dsResample = null;
      Stream l_clsStream = null;

      try
      {
        Assembly l_clsAssembly = Assembly.GetExecutingAssembly();
        l_sResourceName = callaza_i_sProjectNamespace + callaza_a_sResourceName;
        l_clsStream = l_clsAssembly.GetManifestResourceStream(l_sResourceName);

        if (l_clsStream != null)
        {
          // Decryption happens only when the caller marks the resource as encrypted and
          // CALLAZA_p_Sec is on; otherwise the stream is parsed directly as XML.
          if (callaza_a_bCrypted && CALLAZA_p_Sec)
          {
            // The decrypted content comes back as a string, so it is parsed through a StringReader
            // and the stream can be closed at once.
            string l_sFilename = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", l_clsStream);
            l_clsStream.Close();
            StringReader l_clsReader = new StringReader(l_sFilename);
            l_dsResample = new DataSet();
            // XmlReadMode.Auto uses an inline schema if present and otherwise infers tables and
            // columns, so the table and column names callers use come from the XML element names.
            l_dsResample.ReadXml(l_clsReader, XmlReadMode.Auto);
            l_clsReader.Close();
          }
          else
          {
            l_dsResample = new DataSet();
            l_dsResample.ReadXml(l_clsStream, XmlReadMode.Auto);
            l_clsStream.Close();
          }
        }
      }
      catch (Exception l_clsException)
      {
        throw l_clsException;
      }
      finally
      {
      }

      return l_dsResample;
    }

    // this method need to be called before CALLAZA_m_AddOption()
    private void CALLAZA_m_GetAddOnInfo()
    {
      // read in 'CALLAZA_p_AddOnOwner', 'CALLAZA_p_AddOnOldPath', 'CALLAZA_p_AddOnOldName', 'CALLAZA_p_AddOnVersion',
      //         'CALLAZA_p_CompanyFileVersion', callaza_p_CompanySPFileVersion
      try
      {
        // read all of 'Addon' tags in addon
        DataSet l_dsResample = CALLAZA_m_GetResourceDataset(callaza_i_sResourceAddOn, false); // not crypted

        // Copies fields from the first row of the plain addon resource's Addon table into base
        // properties. A missing resource leaves them unchanged, while a missing table, an empty
        // table or a missing column raises an exception; this must run before anything that
        // compares file versions.
        if (l_dsResample != null)
        {
          CALLAZA_p_AddOnDataset = l_dsResample;
          // Only the first row is used; Rows[0] throws when the table has no rows.
          DataRow l_drTableAddon = l_dsResample.Tables["Addon"].Rows[0];

          CALLAZA_p_AddOnOwner = l_drTableAddon["owner"].ToString();
          CALLAZA_p_AddOnOldPath = l_drTableAddon["oldpath"].ToString();
          CALLAZA_p_AddOnOldName = l_drTableAddon["oldname"].ToString();
          CALLAZA_p_AddOnVersion = l_drTableAddon["addonversion"].ToString();
          CALLAZA_p_CompanyFileVersion = l_drTableAddon["cmpversion"].ToString();
          CALLAZA_p_CompanySPFileVersion = l_drTableAddon["spversion"].ToString();
          CALLAZA_p_CompanyOBFileVersion = l_drTableAddon["obversion"].ToString();
          // Not read from the resource but fixed, which decides the TDB test in
          // CALLAZA_m_GetDBInfo.
          CALLAZA_p_CompanyTDBFileVersion = "S";
          l_dsResample.Dispose();
        }
      }
      catch (Exception l_clsException)
      {
        throw l_clsException;
      }
    }

    /// <summary>
    /// Compares the versions stored in the database for this add-on with those in the embedded
    /// resources and derives every status flag. All flags are reset first, so a repeated call
    /// starts clean. CALLAZA_p_AddOnAllOK needs an unchanged add-on version and passing company,
    /// SP, OB, CL, CLC and TDB tests, and CALLAZA_p_AddOnActive also needs the stored active flag.
    /// The result is folded into the main add-on's shared upgrade flags.
    /// </summary>
    private void CALLAZA_m_GetDBInfo()
    {
      // read in: 'CALLAZA_p_AddonVersionChanged', 'CALLAZA_p_CompanyTestOK', 'CALLAZA_p_CompanySPTestOK', 'CALLAZA_p_CompanyOBTestOK', 'CALLAZA_p_AddOnWasActive', 'CALLAZA_p_AddOnAllOK', 'CALLAZA_p_AddOnActive'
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
      // The required CLC comes from the main add-on, not from the database; the CLC test below and
      // the report filters compare against it.
      CALLAZA_p_CLCReq = CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq;
      CALLAZA_p_CompanyTDBTestOK = false;
      CALLAZA_p_AddOnWasAllOK = false;
      CALLAZA_p_AddOnWasActive = false;
      CALLAZA_p_AddOnAllOK = false;
      CALLAZA_p_AddOnActive = false;

      try
      {
        string l_sAddOnVersionEx = ""; string l_sCompanySPVersionEx = ""; string l_sCompanyOBVersionEx = "";
        string l_sCompanyTDBVersionEx = ""; string l_sAkt = "";
        DataSet l_dsResample = null;
        Hashtable l_htDBInfo = new Hashtable();

        // The newer version table is tried first, and its name is replaced by the older one only
        // if this check fails.
        callaza_i_sAddOnVersionTable = CALLAZA_p_TableSEGMXX;

        // if table exists 8.8.74 and greeter: load version
        callaza_i_bExist88MainAddOn = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable88(callaza_i_sAddOnVersionTable, CALLAZA_p_AddOnCode, false, ref l_htDBInfo, true);

        if (callaza_i_bExist88MainAddOn)
        {
          callaza_i_bExist2007 = false;

          // new modularity 88
          l_sAddOnVersionEx = l_htDBInfo["ad"].ToString();
          l_sCompanySPVersionEx = l_htDBInfo["sp"].ToString();
          l_sCompanyOBVersionEx = l_htDBInfo["ob"].ToString();
          l_sCompanyTDBVersionEx = l_htDBInfo["tdb"].ToString();
          CALLAZA_p_CompanyCLVersionEx = l_htDBInfo["cl"].ToString();
          CALLAZA_p_CLCEx = l_htDBInfo["clc"].ToString();
          l_sAkt = l_htDBInfo["akt"].ToString();
          // Only the exact value Y counts as previously active; any other value, including an
          // empty one, leaves the segment inactive.
          CALLAZA_p_AddOnWasActive = (l_sAkt == "Y");
        }
        else
        {
          // old modularity 2007
          callaza_i_sAddOnVersionTable = CALLAZA_p_PrefixNamespace + "VER";
          // The older table carries no tdb entry, so the stored TDB version stays empty on this
          // path.
          callaza_i_bExist2007 = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable2007(callaza_i_sAddOnVersionTable, CALLAZA_p_AddOnCode, ref l_htDBInfo);

          // If neither table is found, every stored version stays empty and
          // CALLAZA_p_AddOnWasActive stays false.
          if (callaza_i_bExist2007)
          {
            // old modularity
            l_sAddOnVersionEx = l_htDBInfo["ad"].ToString();
            l_sCompanySPVersionEx = l_htDBInfo["sp"].ToString();
            l_sCompanyOBVersionEx = l_htDBInfo["ob"].ToString();
            CALLAZA_p_CompanyCLVersionEx = l_htDBInfo["cl"].ToString();
            CALLAZA_p_CLCEx = l_htDBInfo["clc"].ToString();
            l_sAkt = l_htDBInfo["akt"].ToString();
            CALLAZA_p_AddOnWasActive = (l_sAkt == "Y");
          }
        }

        // check version changing
        CALLAZA_p_AddonVersionChanged = l_sAddOnVersionEx != CALLAZA_p_AddOnVersion;

        // read info in 'company' and test it
        l_dsResample = CALLAZA_m_GetResourceDataset(callaza_i_sResourceCompany, false);

        // The version-change flag just above is set whenever the stored add-on version differs
        // from the resource's, including an empty stored version when no table was found, and that
        // alone makes CALLAZA_p_AddOnAllOK false.
        if (l_dsResample != null)
        {
          // The company test runs only when the version changed; an unchanged version counts as
          // already tested.
          CALLAZA_p_CompanyDataset = l_dsResample;

          if (!CALLAZA_p_AddonVersionChanged)
          {
            CALLAZA_p_CompanyTestOK = true;
          }
          else
          {
            CALLAZA_p_CompanyTestOK = CALLAZA_m_TestCompany(l_dsResample);
          }
        }

        // compare and test tables in 'sp'; info read in 'callaza_p_CompanySPFileVersion'
        CALLAZA_p_CompanySPTestOK = (CALLAZA_p_CompanySPFileVersion == "" || l_sCompanySPVersionEx == CALLAZA_p_CompanySPFileVersion);
        // The SP test just above passes when the resource gives an empty file version, and
        // otherwise needs an exact string match with the stored version; the OB test follows the
        // same rule.
        l_dsResample = CALLAZA_m_GetResourceDataset(callaza_i_sResourceSP, true); // crypted
        // The SP and OB datasets are kept on base properties and are not disposed here.
        if (l_dsResample != null) CALLAZA_p_SPDataset = l_dsResample;

        // compare and test tables in 'ob'
        CALLAZA_p_CompanyOBTestOK = (CALLAZA_p_CompanyOBFileVersion == "" || l_sCompanyOBVersionEx == CALLAZA_p_CompanyOBFileVersion);
        l_dsResample = CALLAZA_m_GetResourceDataset(callaza_i_sResourceOB, true); // crypted
        if (l_dsResample != null) CALLAZA_p_OBDataset = l_dsResample;

        // compare CLRevision
        l_dsResample = CALLAZA_m_GetResourceDataset(callaza_i_sResourceAddOn, false); // not crypted
        // The addon resource is read again for its optional clversion table: the first row whose
        // clspec equals the main add-on's CLC requirement gives the required CL version, and if
        // none matches, the requirement stays empty.
        if (l_dsResample != null && l_dsResample.Tables.Contains("clversion"))
        {
          foreach (DataRow l_drEachRow in l_dsResample.Tables["clversion"].Rows)
          {
            if (l_drEachRow["clspec"].ToString() == CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq)
            {
              CALLAZA_p_CompanyCLVersionReq = l_drEachRow["version"].ToString();
              break;
            }
          }
        }

        // Examples: an empty requirement passes; a requirement equal to the stored version passes;
        // a requirement with an empty or different stored version fails.
        CALLAZA_p_CompanyCLTestOK = (CALLAZA_p_CompanyCLVersionReq == "" || CALLAZA_p_CompanyCLVersionEx == CALLAZA_p_CompanyCLVersionReq);

        // check CLC
        CALLAZA_p_CLCTestOK = (CALLAZA_p_CLCEx == "" || CALLAZA_p_CLCEx == CALLAZA_p_CLCReq);

        // releasing
        if (l_dsResample != null) l_dsResample.Dispose();

        // test all
        CALLAZA_p_AddOnAllOK = (CALLAZA_p_CompanyTestOK && CALLAZA_p_CompanySPTestOK && CALLAZA_p_CompanyOBTestOK && CALLAZA_p_CompanyCLTestOK && CALLAZA_p_CLCTestOK
                            && !CALLAZA_p_AddonVersionChanged);

        // The file version is always set to "S" in CALLAZA_m_GetAddOnInfo, so this check always
        // passes; "H" would also require the stored value to be "H".
        CALLAZA_p_CompanyTDBTestOK = (CALLAZA_p_CompanyTDBFileVersion == "" || CALLAZA_p_CompanyTDBFileVersion == "S"
                                  || (CALLAZA_p_CompanyTDBFileVersion == "H" && l_sCompanyTDBVersionEx == "H"));

        // test all
        CALLAZA_p_AddOnAllOK = CALLAZA_p_AddOnAllOK && CALLAZA_p_CompanyTDBTestOK;

        // Takes effect only when callaza_i_bCompanyForceGen is true; a failed overall test then
        // also marks the company test as failed.
        if (!CALLAZA_p_AddOnAllOK && CALLAZA_p_CompanyTestOK && callaza_i_bCompanyForceGen)
        {
          CALLAZA_p_CompanyTestOK = false;
        }

        // Example: a stored active flag Y combined with an SP version mismatch gives AllOK false
        // and therefore Active false.
        CALLAZA_p_AddOnWasAllOK = CALLAZA_p_AddOnAllOK;
        // set up if the addon would be active
        CALLAZA_p_AddOnActive = CALLAZA_p_AddOnWasActive && CALLAZA_p_AddOnAllOK;

        // update common variables as well
        CALLAZA_p_MainAddOn.CALLAZA_p_AllSegmentsUpgraded &= CALLAZA_p_AddOnAllOK;
        // Combined with &= and |=, so one failing segment keeps AllSegmentsUpgraded false, and one
        // segment that was active but now fails sets UpgradeNotCompleted, whatever the other
        // segments report.
        CALLAZA_p_MainAddOn.CALLAZA_p_UpgradeNotCompleted |= (CALLAZA_p_AddOnWasActive && !CALLAZA_p_AddOnAllOK);
      }
      catch (Exception l_clsException)
      {
        throw l_clsException;
      }
    }

    //----------------------------------------------------------------------------
    // Function      : CALLAZA_m_GeneralCompanyInfo
    // Description   : Checking company if be able to run...
    //----------------------------------------------------------------------------    
    private void CALLAZA_m_GeneralCompanyInfo()
    {
      // Builds lookup tables from encrypted resources: modules and submodules for the current
      // message language, then reports and report-menu entries for the required CLC, each value
      // packed into one delimited string. It then copies the currency, country and rate settings
      // from the main add-on, rebuilds the report menu when all checks passed, and runs the
      // segment-specific startup. Hashtable.Add throws on a duplicate key, so duplicate codes in a
      // resource abort startup.
      Hashtable l_htModul = new Hashtable();
      Hashtable l_htSubModul = new Hashtable();

      DataSet l_ds = CALLAZA_m_GetResourceDataset(callaza_i_sResourceModul, true);
      if (l_ds != null)
      {
        if (l_ds.Tables.Contains("modul"))
        {
          // Rows are filtered to the current message language and ordered by id; each module maps
          // its code to free;demo;description.
          foreach (DataRow l_drModul in l_ds.Tables["modul"].Select("lng='" + CALLAZA_Lang.CALLAZA_p_MessagesLng + "'", "id"))
          {
            // build hashtable for modularity
            l_htModul.Add(l_drModul["code"].ToString() , l_drModul["free"].ToString() + ";" + l_drModul["demo"].ToString() + ";" + l_drModul["description"].ToString());
            
            // zaradenie submodulov
            if (l_ds.Tables.Contains("submodul"))
            {
              // Submodules are matched on the module code and the same language, and each gets the
              // key code;subcode.
              DataRow[] l_drSubmodul = l_ds.Tables["submodul"].Select("code='" + l_drModul["code"].ToString() + "' AND lng='" + CALLAZA_Lang.CALLAZA_p_MessagesLng + "'", "id");
              if (l_drSubmodul.Length > 0)
              {
                foreach (DataRow l_drRow in l_drSubmodul)
                {
                  l_htSubModul.Add(l_drRow["code"].ToString() + ";" + l_drRow["subcode"].ToString() , l_drRow["free"].ToString() + ";" + l_drRow["demo"].ToString() + ";" + l_drRow["description"].ToString());
                }
              }
              else
              {
                // A module without submodules still gets one entry with an empty description: code
                // A, free Y and demo N give the key A; and the value Y;N;.
                l_htSubModul.Add(l_drModul["code"] + ";" + "" , l_drModul["free"] + ";" + l_drModul["demo"] + ";" + "");
              }
            }
            else
            {
              // Same fallback when the resource has no submodul table at all.
              l_htSubModul.Add(l_drModul["code"] + ";" + "" , l_drModul["free"].ToString() + ";" + l_drModul["demo"].ToString() + ";" + "");
            }
          }
        }
        l_ds.Dispose();
      }
      // Both properties are assigned even when the resource is missing, leaving them as empty
      // tables.
      CALLAZA_p_Moduls = l_htModul;
      CALLAZA_p_SubModuls = l_htSubModul;

      Hashtable l_htRpts = new Hashtable();

      l_ds = CALLAZA_m_GetResourceDataset(callaza_i_sResourceRpt, true); // crypted
      if (l_ds != null)
      {
        if (l_ds.Tables.Contains("rpt"))
        {
          // Only reports for the required CLC are kept; each value is
          // typecode;descriptionSK;descriptionCZ;descriptionEN;version, so readers split on
          // semicolons and take the fields by position.
          foreach (DataRow l_drRow in (l_ds.Tables["rpt"]).Select("clc='" + CALLAZA_p_CLCReq + "'"))
          {
            l_htRpts.Add(l_drRow["code"].ToString() , l_drRow["typecode"].ToString() + ";" + l_drRow["descriptionSK"].ToString() 
                         + ";" + l_drRow["descriptionCZ"].ToString() + ";" + l_drRow["descriptionEN"].ToString() + ";" + l_drRow["version"].ToString());
          }
        }
        l_ds.Dispose();
      }

      CALLAZA_p_Rpts = l_htRpts;
      // Switched on whether or not the report-menu resource is found.
      CALLAZA_p_RptSAPMenu = true;
      Hashtable l_htSAPRptMenu = new Hashtable();

      l_ds = CALLAZA_m_GetResourceDataset(callaza_i_sResourceRptSAPMenu, true); // crypted
      if (l_ds != null)
      {
        if (l_ds.Tables.Contains("rptmenu"))
        {
          foreach (DataRow l_drRow in (l_ds.Tables["rptmenu"]).Select("clc='" + CALLAZA_p_CLCReq + "'"))
          {
            // Menu entries use | as the separator, giving seven fields keyed by menuitem: rpt,
            // father, the three descriptions, version and pos.
            l_htSAPRptMenu.Add(l_drRow["menuitem"].ToString() , l_drRow["rpt"].ToString() + "|" + l_drRow["father"].ToString() + "|"
              + l_drRow["descriptionSK"].ToString() + "|" + l_drRow["descriptionCZ"].ToString() + "|" + l_drRow["descriptionEN"].ToString()
              + "|" + l_drRow["version"].ToString() + "|" +  l_drRow["pos"].ToString());
          }
        }
        l_ds.Dispose();
      }
      CALLAZA_p_RptSAPMenus = l_htSAPRptMenu;

      // These settings are copied only here, after the version checks; until then the currency and
      // country are empty strings.
      callaza_i_bDirectRate = CALLAZA_p_MainAddOn.CALLAZA_p_DirectRate;
      callaza_i_sLocalCurrency = CALLAZA_p_MainAddOn.CALLAZA_p_LocalCurrency;
      callaza_i_sHomeCountry = CALLAZA_p_MainAddOn.CALLAZA_p_HomeCountry;
      callaza_i_bFunctionality88 = CALLAZA_p_MainAddOn.CALLAZA_p_Functionality88;

      if (CALLAZA_p_AddOnAllOK)
      {
        CALLAZA_p_Bussiness.CALLAZA_m_ChangeRptSAPMenu(); // must be here because the language can change in a running add-on
      }

      // Runs last because its SKK warning depends on the home country and local currency copied
      // just above.
      CALLAZA_m_AddOnSpecific();
    }
    //--------------------------

    public override void CALLAZA_m_UseDemoSetting()
    {
      // Demo mode is chosen only when verification is requested and CALLAZA_m_VerifyLicences
      // returns false; with verification off, && stops before the licence check is made.
      if (CALLAZA_p_VerifyLicence && !CALLAZA_m_VerifyLicences())
      {
        CALLAZA_DEMO.CALLAZA_p_UseDemo = true;
      }
      else
      {
        CALLAZA_DEMO.CALLAZA_p_UseDemo = false;
      }
    }

    public override void CALLAZA_m_UseDemoSettingT()
    {
      // Skips the licence check and turns demo mode on whenever verification is requested.
      CALLAZA_DEMO.CALLAZA_p_UseDemo = CALLAZA_p_VerifyLicence;
    }

    public override void CALLAZA_m_UseDemoSettingF()
    {
      CALLAZA_DEMO.CALLAZA_p_UseDemo = false;
    }

    // Function called to set form focus
    public void CALLAZA_m_SetFormFocus(string callaza_a_sFormName, CALLAZA_Item callaza_a_clsItem)
    {
      // The form name is recorded before the click, so it stays set even if the click throws, as
      // it does for a null item.
      CALLAZA_p_CurrentFormName = callaza_a_sFormName;

      try
      {
        CALLAZA_Item l_clsItem = callaza_a_clsItem;
        l_clsItem.CALLAZA_p_SboItem.Click();
      }
      catch (Exception l_clsException)
      {
        throw l_clsException;
      }
    }
    
    //-------------------------------------------------------------------------------
    // Function: CALLAZA_m_LoaderCallazaForms
    /// <summary>
    /// Creates the form with the given name
    /// </summary>
    //-------------------------------------------------------------------------------  
    protected override CALLAZA_Form CALLAZA_m_LoaderCallazaForms(string callaza_a_sFormName, Object callaza_a_ParentObject)
    {
      // load SAP form
      try
      {
        // The name is upper-cased before matching, so the lookup is case-insensitive; an unknown
        // name leaves CALLAZA_p_Form unchanged and returns the previous form.
        switch (callaza_a_sFormName.ToUpper())
        {
          // Each case passes the name as received, not its upper-cased form, to the form's
          // constructor together with this add-on and the parent object.
          case "CALLAZA_SAPFORM":
            CALLAZA_p_Form = new CALLAZA_SAPFORM(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDHLP":
            CALLAZA_p_Form = new CALLAZA_FDHLP(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDHLU":
            CALLAZA_p_Form = new CALLAZA_FDHLU(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDHLCZ":
            CALLAZA_p_Form = new CALLAZA_FDHLCZ(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDPOLU":
            CALLAZA_p_Form = new CALLAZA_FDPOLU(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDPOLCZ":
            CALLAZA_p_Form = new CALLAZA_FDPOLCZ(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDHLZ":
            CALLAZA_p_Form = new CALLAZA_FDHLZ(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDPOLZ":
            CALLAZA_p_Form = new CALLAZA_FDPOLZ(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FZSJ":
            CALLAZA_p_Form = new CALLAZA_FZSJ(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FZKO":
            CALLAZA_p_Form = new CALLAZA_FZKO(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDSJ":
            CALLAZA_p_Form = new CALLAZA_FDSJ(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDKO":
            CALLAZA_p_Form = new CALLAZA_FDKO(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDCS":
            CALLAZA_p_Form = new CALLAZA_FDCS(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDVZP":
            CALLAZA_p_Form = new CALLAZA_FDVZP(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FZVZP":
            CALLAZA_p_Form = new CALLAZA_FZVZP(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FVHLA":
            CALLAZA_p_Form = new CALLAZA_FVHLA(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FZHLA":
            CALLAZA_p_Form = new CALLAZA_FZHLA(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FZSPR":
            CALLAZA_p_Form = new CALLAZA_FZSPR(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDSPR":
            CALLAZA_p_Form = new CALLAZA_FDSPR(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FZGS":
            CALLAZA_p_Form = new CALLAZA_FZGS(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FZKUM":
            CALLAZA_p_Form = new CALLAZA_FZKUM(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDOH":
            CALLAZA_p_Form = new CALLAZA_FDOH(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FZDOK":
            CALLAZA_p_Form = new CALLAZA_FZDOK(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDKON":
            CALLAZA_p_Form = new CALLAZA_FDKON(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FTLAC":
            CALLAZA_p_Form = new CALLAZA_FTLAC(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FZCIS":
            CALLAZA_p_Form = new CALLAZA_FZCIS(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDCIS":
            CALLAZA_p_Form = new CALLAZA_FDCIS(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDNAS":
            CALLAZA_p_Form = new CALLAZA_FDNAS(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDIC":
            CALLAZA_p_Form = new CALLAZA_FDIC(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDACS":
            CALLAZA_p_Form = new CALLAZA_FDACS(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FDGET":
            CALLAZA_p_Form = new CALLAZA_FDGET(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
          case "CALLAZA_FZPOB":
            CALLAZA_p_Form = new CALLAZA_FZPOB(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
        }
      }
      catch (Exception l_clsException)
      {
        throw l_clsException;
      }
      // Returns the CALLAZA_p_Form property, which the matched case has just replaced.
      return (CALLAZA_p_Form);
    }

    // method CALLAZA_m_AssignSboFormEvent repair resource if necessary; OPTIONAL
    protected override string CALLAZA_m_AssignSboFormEvent(string callaza_a_sFormSRF)
    {
      // Every occurrence of the placeholder €€€ in the form definition becomes the local currency
      // code, such as EUR; before CALLAZA_m_GeneralCompanyInfo has run, the currency is empty and
      // the placeholder is simply removed.
      return (callaza_a_sFormSRF.Replace("€€€", callaza_i_sLocalCurrency));
    }

    //-------------------------------------------------------------------------------  
    // Function: CALLAZA_m_DeleteAddOnRecordsSKK
    /// <summary>
    /// Warns about addon records sent in SKK for period 2008/12
    /// </summary>
    //-------------------------------------------------------------------------------  
    private void CALLAZA_m_DeleteAddOnRecordsSKK()
    {
      // The warning applies only when the home country is SK and the local currency is EUR.
      if (callaza_i_sHomeCountry == "SK" && callaza_i_sLocalCurrency == "EUR")
      {
        // The current date returned by the business object is parsed to an integer and compared
        // numerically with the fixed threshold, and all version tests must have passed.
        if (CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false)) > 20081231 && CALLAZA_p_AddOnAllOK) // Tu je aj podmienka ak up-grade neprebehol uspesne a je addon aktivny (preto CALLAZA_p_AddOnAllOK)!
        {
          // Currency, year and month are gathered in a list and then passed as strings, so the
          // year and month arrive as their digit text.
          ArrayList l_alParam = new ArrayList();
          l_alParam.Add("SKK");

          l_alParam.Add(2008);
          l_alParam.Add(12);

          // A positive record count shows one message box; its text comes from the language
          // resources keyed by this form name and method, with %par1% replaced by the add-on name.
          if (CALLAZA_p_Bussiness.CALLAZA_m_AddonRecordsSKKCount(l_alParam[0].ToString(), l_alParam[1].ToString(), l_alParam[2].ToString()) > 0)
          {
            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteAddOnRecordsSKK_01");
            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOnName);
            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
          }
        }
      }
    }
    //-------------------------------------

    // method CALLAZA_m_AddOnSpecific needed for notification change to V SKK
    private void CALLAZA_m_AddOnSpecific()
    {
      // Global variable
      CALLAZA_GlobalVars.callaza_glo_sPouzivatel = ((SAPbobsCOM.ICompany)CALLAZA_p_SboCompany).UserName;
      
      // Warn about records sent in old format 2008/12 in V SKK
      CALLAZA_m_DeleteAddOnRecordsSKK();
    }

    
  } // class CALLAZA_AddOn

}
