/*
 * Sets up the INTRASTAT segment of the add-on framework. The constructor reads embedded XML
 * resources and compares the versions they declare with the versions stored in the company
 * database. It then loads module, report and report-menu tables. Only when every check passes and
 * the segment is active does it fill the picker tables, load the menu, open the main form and
 * register event handlers. Every resource is read through CALLAZA_m_GetResourceDataset, which
 * decrypts through the business object when security is on. The overrides supply the menu and form
 * factories, handling for a change of language, and the currency placeholder in form definitions.
 */
using System;
using System.IO;
using System.Data;
using System.Reflection;
using System.Collections;

using CALLAZA.Base;
using CALLAZA.Base.MainAddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Menu;
using CALLAZA.Base.AddOn;

namespace CALLAZA.INTRASTAT
{
	public partial class CALLAZA_AddOn : global::CALLAZA.Base.AddOn.CALLAZA_AddOn
	{
		/// <summary>
		/// The order of calls in this body matters. Security must be on before encrypted resources
		/// are read. The business object must exist before CALLAZA_m_GetDBInfo uses it.
		/// CALLAZA_m_GetDBInfo must run before CALLAZA_m_GeneralCompanyInfo and the block at the
		/// end, because both test the AllOK and Active flags it computes.
		/// </summary>
		public CALLAZA_AddOn(string callaza_a_sMainCode, CALLAZA_MainAddOn callaza_a_clsMainAddOn, string callaza_a_sAddOnName, string callaza_a_sAddOnPrefix, string callaza_a_sConnectMode,
                         string callaza_a_sApplicationStartUpPath, string callaza_a_sFormsDirectory, string callaza_a_sMenuDirectory, string callaza_a_sCodeListDirectory,
                         string callaza_a_sHelpDirectory, string callaza_a_sMessagesDirectory, string callaza_a_sReportsDirectory, string callaza_a_sRptDirectory,
                         string callaza_a_sSchemaDirectory, string callaza_a_sSqlSourceDirectory, string callaza_a_sImagesDirectory, string callaza_a_sTemplatesDirectory,
                         string callaza_a_sPrefixNamespace2, string callaza_a_sAddOnCode, int callaza_a_iTablePrefix): base(callaza_a_sMainCode, callaza_a_clsMainAddOn, 
                         callaza_a_sAddOnName, callaza_a_sAddOnPrefix, callaza_a_sConnectMode, callaza_a_sApplicationStartUpPath, callaza_a_sFormsDirectory, 
                         callaza_a_sMenuDirectory, callaza_a_sCodeListDirectory, callaza_a_sHelpDirectory, callaza_a_sMessagesDirectory, callaza_a_sReportsDirectory, 
                         callaza_a_sRptDirectory, callaza_a_sSchemaDirectory, callaza_a_sSqlSourceDirectory, callaza_a_sImagesDirectory, callaza_a_sTemplatesDirectory,
                         callaza_a_sPrefixNamespace2, callaza_a_sAddOnCode, callaza_a_iTablePrefix)
		{
			// The trailing dot is needed because resource names are appended directly. For
			// example, "CALLAZA.INTRASTAT." + "Resources.CALLAZA_Addon.xml" gives the manifest
			// resource name looked up in the executing assembly.
			callaza_i_sProjectNamespace = "CALLAZA.INTRASTAT.";
			callaza_i_sFormName = "CALLAZA_AddOn";
			callaza_i_sErrMsg = string.Empty;
			// The SP, OB, Modul, Rpt and RptSAPMenu resources are read with the encrypted flag
			// set. The Company and Addon resources are read as plain XML.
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
			callaza_i_sHomeCountry	 = "";
			callaza_i_sFormTypeUDT_IOCS = "";
			// The picker tables are created empty here, so their getters never return null. They
			// are only filled inside the condition further down.
			_htPickerParamPOL = new Hashtable();
			_htPickerParamDOC = new Hashtable();
			_htPickerParamMAT = new Hashtable();

			this.CALLAZA_p_ProjectNamespace = callaza_i_sProjectNamespace;
			// Loads the add-on, company, SP and OB version strings from the Addon resource.
			// CALLAZA_m_GetDBInfo later compares them with the database.
			this.CALLAZA_m_GetAddOnInfo();					// here is first call, that is substitution for main addon constructor
			// Passing true always sets CALLAZA_p_Sec. From here on, resources read with the
			// encrypted flag are decrypted.
			this.CALLAZA_m_SetSecurity(true);

			this.CALLAZA_m_HandleUserForms(true);
			// The business object is created here, before CALLAZA_m_GetDBInfo, which calls its
			// version-table checks.
			callaza_i_clsBussiness = new CALLAZA_Bussiness(this);
			this.CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();

			this.CALLAZA_m_GetDBInfo();						// here is second call, that is substitution for add-on constructor

			// Must be set before CALLAZA_m_UseDemoSetting, which decides demo mode from it.
			this.CALLAZA_p_VerifyLicence   = true;			//=> licence kontrola bude vykonávaná (== zvyèajný reim)
			// Demo mode is settled before CALLAZA_m_GeneralCompanyInfo runs.
			this.CALLAZA_m_UseDemoSetting();
			// Runs after CALLAZA_m_GetDBInfo because it tests CALLAZA_p_AddOnAllOK before changing
			// the report menu.
			this.CALLAZA_m_GeneralCompanyInfo();			// here is third call only for INTRASTAT

			this.CALLAZA_p_RegisteredAppEvent	   = true;	//=> potrebné pre universálny sposob opätovného vytvorenia menu pri zmene jazyka
			this.CALLAZA_p_RegisteredMenuEvent     = true;
			this.CALLAZA_p_RegisteredItemEvent     = true;
			this.CALLAZA_p_RegisteredFormDataEvent = true;
			// CALLAZA_m_RegistryEvents below receives five of these flags; the toolbar flag is
			// only stored.
			this.CALLAZA_p_RegisteredRightClickEvent = false;
			this.CALLAZA_p_RegisteredToolBarEventForSAPFORM = false;

			// CALLAZA_p_AddOnActive is already the product of "was active" and "all OK" from
			// CALLAZA_m_GetDBInfo. The main add-on must also report all OK.
			if (callaza_a_clsMainAddOn.CALLAZA_p_AddOnAllOK && this.CALLAZA_p_AddOnActive)
			{
				// The POL and DOC tables each get nine keys, and MAT gets three. "Row" starts as
				// the integer -1, while the other keys start as empty strings. Hashtable.Add
				// throws on a duplicate key, so this block can fill each table only once.
				_htPickerParamPOL.Add("Init", "");
				_htPickerParamPOL.Add("Form", "");
				_htPickerParamPOL.Add("Value", "");
				_htPickerParamPOL.Add("Mtx", "");
				_htPickerParamPOL.Add("ColKOD", "");
				_htPickerParamPOL.Add("ColMJ", "");
				_htPickerParamPOL.Add("ColPOPIS", "");
				_htPickerParamPOL.Add("ValuePOPIS", "");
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
				_htPickerParamMAT.Add("Init", "");
				_htPickerParamMAT.Add("Form", "");
				_htPickerParamMAT.Add("Value", "");

				this.CALLAZA_m_RefreshMenu();				// najprv je potrebné naèíta menu, ktoré bolo nahraté v ini ete v main addone
				// "CALLAZA_SAPFORM" is one of the names handled by CALLAZA_m_LoaderCallazaForms
				// below.
				this.CALLAZA_m_CreateForm("CALLAZA_SAPFORM", this);	// tu sa spustí open/refresh form addonu

				// Handlers are registered only inside this condition, after the menu and main form
				// are set up. A failing or inactive segment therefore registers none.
				this.CALLAZA_m_RegistryEvents(this.CALLAZA_p_RegisteredAppEvent, this.CALLAZA_p_RegisteredMenuEvent, this.CALLAZA_p_RegisteredItemEvent,
										  this.CALLAZA_p_RegisteredFormDataEvent, this.CALLAZA_p_RegisteredRightClickEvent);
			}
		}

		#region GETTERS and SETTERS

		/// <summary>
		/// Returns the business object created in the constructor. It is null for calls made before
		/// that line runs.
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{ get{ return callaza_i_clsBussiness; } }

		public string CALLAZA_p_CurrentFormName
		{ set{ callaza_i_sCurrentFormName = value; } get{ return callaza_i_sCurrentFormName; } }

		/// <summary>
		/// Stays "" until CALLAZA_m_GeneralCompanyInfo copies the value from the main add-on. The
		/// same holds for the home country, direct rate and Functionality88 values below.
		/// </summary>
		public string CALLAZA_p_LocalCurrency
		{ get{ return callaza_i_sLocalCurrency; } }

		public string CALLAZA_p_HomeCountry
		{ get{ return callaza_i_sHomeCountry; } }

		public bool CALLAZA_p_DirectRate
		{ get{ return callaza_i_bDirectRate; } }

		public bool CALLAZA_p_Functionality88
		{ get{ return callaza_i_bFunctionality88; } }

		public string CALLAZA_p_FormTypeUDT_IOCS
		{ set{ callaza_i_sFormTypeUDT_IOCS = value; }
		  get{ return callaza_i_sFormTypeUDT_IOCS; } }

		/// <summary>
		/// Returns the live table, so callers read and write the shared picker parameters directly.
		/// </summary>
		public Hashtable p_PickerParamPOL
		{ get{ return _htPickerParamPOL; } }

		public Hashtable p_PickerParamDOC
		{ get{ return _htPickerParamDOC; } }

		public Hashtable p_PickerParamMAT
		{ get{ return _htPickerParamMAT; } }

		#endregion

		#region PROCEDURES and FUNCTIONS

		/// <summary>
		/// Every call builds a new CALLAZA_SAPMENU and stores it in CALLAZA_p_Menu before returning
		/// it.
		/// </summary>
		protected override CALLAZA_Menu CALLAZA_m_LoaderCallazaMenu(string callaza_a_sMenuName)
		{
			this.CALLAZA_p_Menu = new CALLAZA_SAPMENU(this, callaza_a_sMenuName);
			return this.CALLAZA_p_Menu;
		}

		/// <summary>
		/// Reloads the menu only if one has been created, and rereads the standard messages. Report
		/// menu entries are rebuilt only when all checks passed, which is the same guard used in
		/// CALLAZA_m_GeneralCompanyInfo.
		/// </summary>
		public override void CALLAZA_m_LanguageChangedSegment()
		{
			this.CALLAZA_m_LanguageChanged();
			if (this.CALLAZA_p_Menu != null) this.CALLAZA_p_Menu.CALLAZA_m_LoadCallazaMenu();

			this.CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();
			if (this.CALLAZA_p_AddOnAllOK)	this.CALLAZA_p_Bussiness.CALLAZA_m_ChangeRptSAPMenu();
		}

		/// <summary>
		/// Copies the application mode from the main add-on. In "DEBUGDF" mode it appends a start
		/// line to the log shared with the main add-on. That line holds an invariant "yyyy.MM.dd
		/// HH:mm:ss" time, a tab, the add-on code, "Start segment" padded to 16 characters, and 20
		/// '=' signs.
		/// </summary>
		private void CALLAZA_m_SetSecurity(bool callaza_a_bSecurity)
		{
			this.CALLAZA_p_ApplicationMode = this.CALLAZA_p_MainAddOn.CALLAZA_p_ApplicationMode;
			if (this.CALLAZA_p_ApplicationMode == "DEBUGDF")
			{
				this.CALLAZA_p_LogDEBUGDF = this.CALLAZA_p_MainAddOn.CALLAZA_p_LogDEBUGDF;
				this.CALLAZA_p_LogDEBUGDF.WriteLine(DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo) + "\t" +
					this.CALLAZA_p_AddOnCode + "\t" + "Start segment".PadRight(16) + "\t" + "".PadRight(20, '='));
				this.CALLAZA_p_LogDEBUGDF.Flush();
			}

			// CALLAZA_p_Sec is only ever set to true here. When the argument is false and the mode
			// is not "RELEASE", the existing value is kept.
			if (callaza_a_bSecurity || this.CALLAZA_p_ApplicationMode == "RELEASE") this.CALLAZA_p_Sec = true;
		}

		/// <summary>
		/// Looks up "&lt;namespace&gt;Resources.&lt;name&gt;" in the executing assembly and returns
		/// null when no such resource exists. Decryption happens only when the caller asks for it
		/// and CALLAZA_p_Sec is true. Otherwise the stream is parsed as plain XML, even for a
		/// resource passed as encrypted.
		/// </summary>
		private DataSet CALLAZA_m_GetResourceDataset(string callaza_a_sResourceName, bool callaza_a_bCrypted)
		{ string v_sResource = string.Empty;
		  DataSet v_dsData	 = null;
		  Stream v_clsStream = null;

			try
			{
				Assembly v_clsAssembly = Assembly.GetExecutingAssembly();
				v_sResource = callaza_i_sProjectNamespace + callaza_a_sResourceName;
				v_clsStream = v_clsAssembly.GetManifestResourceStream(v_sResource);
				if (v_clsStream != null)
				{
					if (callaza_a_bCrypted && this.CALLAZA_p_Sec)
					{
						// The decrypted text is parsed as XML through a StringReader, because the
						// decrypt call returns a string rather than a stream.
						string v_sVysledok = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", v_clsStream);
						v_clsStream.Close();

						StringReader v_clsStringReader = new StringReader(v_sVysledok);
						v_dsData = new DataSet();
						v_dsData.ReadXml(v_clsStringReader, XmlReadMode.Auto);
						v_clsStringReader.Close();
					}
					else
					{
						v_dsData = new DataSet();
						v_dsData.ReadXml(v_clsStream, XmlReadMode.Auto);
						v_clsStream.Close();
					}
				}
			}
			catch (Exception clsException) { throw clsException; }
			finally {}

			return v_dsData;
		}

		/// <summary>
		/// Reads the first row of the "Addon" table. When the resource is missing, the add-on
		/// properties keep their earlier values.
		/// </summary>
		private void CALLAZA_m_GetAddOnInfo()
		{
			try
			{
				DataSet v_dsAddOn = this.CALLAZA_m_GetResourceDataset(callaza_i_sResourceAddOn, false);
				if (v_dsAddOn != null)
				{
					this.CALLAZA_p_AddOnDataset = v_dsAddOn;		// DataSet so vsetkými informáciami o gen., sp. a ob.obvode add-onu
					DataRow v_rAddOn = v_dsAddOn.Tables["Addon"].Rows[0];
					this.CALLAZA_p_AddOnOwner = v_rAddOn["owner"].ToString();
					this.CALLAZA_p_AddOnOldPath = v_rAddOn["oldpath"].ToString();
					this.CALLAZA_p_AddOnOldName = v_rAddOn["oldname"].ToString();

					this.CALLAZA_p_AddOnVersion				= v_rAddOn["addonversion"].ToString();
					this.CALLAZA_p_CompanyFileVersion		= v_rAddOn["cmpversion"].ToString();
					this.CALLAZA_p_CompanySPFileVersion		= v_rAddOn["spversion"].ToString();
					this.CALLAZA_p_CompanyOBFileVersion		= v_rAddOn["obversion"].ToString();
					this.CALLAZA_p_CompanyTDBFileVersion	= "H";

					v_dsAddOn.Dispose();
				}
			}
			catch (Exception clsException) { throw clsException; }
		}

		/// <summary>
		/// Every flag is reset first, so an exception partway through leaves the later checks
		/// false. Stored versions come from the version table named by CALLAZA_p_TableSEGMXX. If
		/// that table has no entry, they come from the table named by the prefix plus "VER".
		/// </summary>
		private void CALLAZA_m_GetDBInfo()
		{
			callaza_i_bExist88MainAddOn		  = false;
			callaza_i_bExist2007			  = false;
			this.CALLAZA_p_AddonVersionChanged = false;
			this.CALLAZA_p_CompanyTestOK	  = false;
			this.CALLAZA_p_CompanySPTestOK	  = false;
			this.CALLAZA_p_CompanyOBTestOK	  = false;
			this.CALLAZA_p_CompanyCLTestOK	  = false;
			this.CALLAZA_p_CompanyCLVersionEx = "";
			this.CALLAZA_p_CompanyCLVersionReq= "";
			this.CALLAZA_p_CLCTestOK		  = false;
			this.CALLAZA_p_CLCEx              = "";
			this.CALLAZA_p_CLCReq			  = this.CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq;
			this.CALLAZA_p_CompanyTDBTestOK	  = false;
			this.CALLAZA_p_AddOnWasAllOK	  = false;
			this.CALLAZA_p_AddOnWasActive	  = false;
			this.CALLAZA_p_AddOnAllOK		  = false;
			this.CALLAZA_p_AddOnActive		  = false;

			try
			{ string v_sAddOnVersion   = "";
			  string v_sSPVersion      = "";
			  string v_sOBVersion      = "";
			  string v_sTDBVersion     = "";
			  DataSet v_dsResource     = null;
			  Hashtable v_htVersion = new Hashtable();

				callaza_i_sAddOnVersionTable = this.CALLAZA_p_TableSEGMXX;
				callaza_i_bExist88MainAddOn = this.CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable88(callaza_i_sAddOnVersionTable, this.CALLAZA_p_AddOnCode, false, ref v_htVersion, true);
				if (callaza_i_bExist88MainAddOn)
				{
					// Only this branch reads "tdb", so v_sTDBVersion is filled only from the first
					// table.
					v_sAddOnVersion = v_htVersion["ad"].ToString();
					v_sSPVersion    = v_htVersion["sp"].ToString();
					v_sOBVersion    = v_htVersion["ob"].ToString();
					v_sTDBVersion   = v_htVersion["tdb"].ToString();
					this.CALLAZA_p_CompanyCLVersionEx = v_htVersion["cl"].ToString();
					this.CALLAZA_p_CLCEx                = v_htVersion["clc"].ToString();
					this.CALLAZA_p_AddOnWasActive     = (v_htVersion["akt"].ToString() == "Y");
				}
				else
				{
					callaza_i_sAddOnVersionTable = this.CALLAZA_p_PrefixNamespace + "VER";
					callaza_i_bExist2007 = this.CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable2007(callaza_i_sAddOnVersionTable, this.CALLAZA_p_AddOnCode, ref v_htVersion);
					if (callaza_i_bExist2007)
					{
						v_sAddOnVersion = v_htVersion["ad"].ToString();
						v_sSPVersion    = v_htVersion["sp"].ToString();
						v_sOBVersion    = v_htVersion["ob"].ToString();
						this.CALLAZA_p_CompanyCLVersionEx = v_htVersion["cl"].ToString();
						this.CALLAZA_p_CLCEx                = v_htVersion["clc"].ToString();
						this.CALLAZA_p_AddOnWasActive     = (v_htVersion["akt"].ToString() == "Y");
					}
				}
				// When neither table has an entry, the stored version stays "". It then counts as
				// changed unless the resource version is also "". For example, stored "2.1"
				// against resource "2.2" gives true.
				this.CALLAZA_p_AddonVersionChanged = (v_sAddOnVersion != this.CALLAZA_p_AddOnVersion);

				v_dsResource = this.CALLAZA_m_GetResourceDataset(callaza_i_sResourceCompany, false);
				if (v_dsResource != null)
				{
					this.CALLAZA_p_CompanyDataset = v_dsResource;
					
					// An unchanged version passes the company test without calling
					// CALLAZA_m_TestCompany. The test runs only after a version change.
					if (!this.CALLAZA_p_AddonVersionChanged) this.CALLAZA_p_CompanyTestOK = true;
					else this.CALLAZA_p_CompanyTestOK = this.CALLAZA_m_TestCompany(v_dsResource);
				}

				// Passes when the resource declares no SP version or the stored one matches. For
				// example, file "5" against stored "5" gives true, and against stored "4" gives
				// false. The OB test below follows the same rule.
				this.CALLAZA_p_CompanySPTestOK = (this.CALLAZA_p_CompanySPFileVersion == "" || v_sSPVersion == this.CALLAZA_p_CompanySPFileVersion);

				// The SP and OB datasets are kept whatever their tests returned.
				v_dsResource = this.CALLAZA_m_GetResourceDataset(callaza_i_sResourceSP, true);
				if (v_dsResource != null)	this.CALLAZA_p_SPDataset = v_dsResource;

				this.CALLAZA_p_CompanyOBTestOK = (this.CALLAZA_p_CompanyOBFileVersion == "" || v_sOBVersion == this.CALLAZA_p_CompanyOBFileVersion);

				v_dsResource = this.CALLAZA_m_GetResourceDataset(callaza_i_sResourceOB, true);
				if (v_dsResource != null)	this.CALLAZA_p_OBDataset = v_dsResource;

				// The Addon resource is read a second time to find the CL version required for the
				// main add-on's CLC value. The first matching row wins. When no row matches, the
				// required version stays "", and the CL test then passes.
				v_dsResource = this.CALLAZA_m_GetResourceDataset(callaza_i_sResourceAddOn, false);
				if (v_dsResource != null && v_dsResource.Tables.Contains("clversion"))
				{
					foreach (DataRow v_rClVersion in v_dsResource.Tables["clversion"].Rows)
					{
						if (v_rClVersion["clspec"].ToString() == this.CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq)
						{
							this.CALLAZA_p_CompanyCLVersionReq = v_rClVersion["version"].ToString();
							break;
						}
					}
				}

				this.CALLAZA_p_CompanyCLTestOK = (this.CALLAZA_p_CompanyCLVersionReq == "" || this.CALLAZA_p_CompanyCLVersionEx == this.CALLAZA_p_CompanyCLVersionReq);
				// When no CLC value is stored, this test passes.
				this.CALLAZA_p_CLCTestOK = (this.CALLAZA_p_CLCEx == "" || this.CALLAZA_p_CLCEx == this.CALLAZA_p_CLCReq);

				if (v_dsResource != null) v_dsResource.Dispose();

				// A changed version makes this false even when CALLAZA_m_TestCompany returned true
				// above.
				this.CALLAZA_p_AddOnAllOK = (this.CALLAZA_p_CompanyTestOK && this.CALLAZA_p_CompanySPTestOK && this.CALLAZA_p_CompanyOBTestOK && this.CALLAZA_p_CompanyCLTestOK &&
										 this.CALLAZA_p_CLCTestOK && !this.CALLAZA_p_AddonVersionChanged);
				// The TDB part is set to "H" in CALLAZA_m_GetAddOnInfo, so it passes only when the
				// database also reports "H". The 2007 version table gives no tdb value, which
				// leaves v_sTDBVersion empty and fails this test.
				this.CALLAZA_p_CompanyTDBTestOK = (this.CALLAZA_p_CompanyTDBFileVersion == "" || this.CALLAZA_p_CompanyTDBFileVersion == "S" ||
											   this.CALLAZA_p_CompanyTDBFileVersion == "H" && v_sTDBVersion == "H");
				this.CALLAZA_p_AddOnAllOK = this.CALLAZA_p_AddOnAllOK && this.CALLAZA_p_CompanyTDBTestOK;
				// When the segment is not all OK but the company test passed, and
				// callaza_i_bCompanyForceGen is set, the company test is cleared.
				if (!this.CALLAZA_p_AddOnAllOK && this.CALLAZA_p_CompanyTestOK && callaza_i_bCompanyForceGen) this.CALLAZA_p_CompanyTestOK = false;
				this.CALLAZA_p_AddOnWasAllOK = this.CALLAZA_p_AddOnAllOK;
				// The segment is active only if it was marked active ("akt" equal to "Y") and
				// every check passed.
				this.CALLAZA_p_AddOnActive = this.CALLAZA_p_AddOnWasActive && this.CALLAZA_p_AddOnAllOK;

				// These results are combined into the main add-on across segments. One failing
				// segment clears AllSegmentsUpgraded. An active segment that fails sets
				// UpgradeNotCompleted.
				this.CALLAZA_p_MainAddOn.CALLAZA_p_AllSegmentsUpgraded &= this.CALLAZA_p_AddOnAllOK;
				this.CALLAZA_p_MainAddOn.CALLAZA_p_UpgradeNotCompleted |= (this.CALLAZA_p_AddOnWasActive && !this.CALLAZA_p_AddOnAllOK);
			}
			catch (Exception clsException) { throw clsException; }
		}

		/// <summary>
		/// Builds the module, submodule, report and report-menu tables from encrypted resources.
		/// Modules are filtered by the messages language and reports by the CLC requirement. The
		/// currency and country values are copied only afterwards.
		/// </summary>
		private void CALLAZA_m_GeneralCompanyInfo()
		{
			Hashtable v_htModuls = new Hashtable();
			Hashtable v_htSubModuls = new Hashtable();
			DataSet v_dsData = this.CALLAZA_m_GetResourceDataset(callaza_i_sResourceModul, true);
			if (v_dsData != null)
			{
				if (v_dsData.Tables.Contains("modul"))
				{
					// Rows are taken in "id" order. Module values are "free;demo;description". A
					// repeated module code makes Hashtable.Add throw.
					foreach (DataRow v_rModul in v_dsData.Tables["modul"].Select("lng='" + CALLAZA_Lang.CALLAZA_p_MessagesLng + "'", "id"))
					{
						v_htModuls.Add(v_rModul["code"].ToString(), v_rModul["free"].ToString() + ";" + v_rModul["demo"].ToString() + ";" + v_rModul["description"].ToString());

						if (v_dsData.Tables.Contains("submodul"))
						{
							// Submodules use the key "code;subcode" with the same three-part
							// value. A module with no submodule rows gets the key "code;" and the
							// value "free;demo;", with no description.
							DataRow[] v_rSubModul = v_dsData.Tables["submodul"].Select("code='" + v_rModul["code"].ToString() + "' AND lng='" + CALLAZA_Lang.CALLAZA_p_MessagesLng + "'", "id");
							if (v_rSubModul.Length != 0)
							{
								foreach (DataRow v_rSub in v_rSubModul)
									v_htSubModuls.Add(v_rSub["code"].ToString() + ";" + v_rSub["subcode"].ToString(), v_rSub["free"].ToString() + ";" + v_rSub["demo"].ToString() + ";" + v_rSub["description"].ToString());
							}
							else v_htSubModuls.Add(v_rModul["code"].ToString() + ";", v_rModul["free"].ToString() + ";" + v_rModul["demo"].ToString() + ";");
						}
						else v_htSubModuls.Add(v_rModul["code"].ToString() + ";", v_rModul["free"].ToString() + ";" + v_rModul["demo"].ToString() + ";");
					}
				}

				v_dsData.Dispose();
			}
			// These are assigned even when the resource is missing, so callers get empty tables
			// rather than null.
			this.CALLAZA_p_Moduls    = v_htModuls;
			this.CALLAZA_p_SubModuls = v_htSubModuls;

			Hashtable v_htRpts = new Hashtable();
			v_dsData = this.CALLAZA_m_GetResourceDataset(callaza_i_sResourceRpt, true);
			if (v_dsData != null)
			{
				if (v_dsData.Tables.Contains("rpt"))
				{
					foreach (DataRow v_rRpt in v_dsData.Tables["rpt"].Select("clc='" + this.CALLAZA_p_CLCReq + "'"))
					{
						// Report values are
						// "typecode;descriptionSK;descriptionCZ;descriptionEN;version", keyed by
						// report code.
						v_htRpts.Add(v_rRpt["code"].ToString(), v_rRpt["typecode"].ToString() + ";" + v_rRpt["descriptionSK"].ToString() + ";" + v_rRpt["descriptionCZ"].ToString() +
							";" + v_rRpt["descriptionEN"].ToString() + ";" + v_rRpt["version"].ToString());
					}
				}

				v_dsData.Dispose();
			}
			this.CALLAZA_p_Rpts = v_htRpts;
			// Set to true whether or not any report-menu rows are found.
			this.CALLAZA_p_RptSAPMenu = true;

			Hashtable v_htRptSAPMenus = new Hashtable();
			DataSet v_dsData2007 = this.CALLAZA_m_GetResourceDataset(callaza_i_sResourceRptSAPMenu, true);
			if (v_dsData2007 != null)
			{
				if (v_dsData2007.Tables.Contains("rptmenu"))
				{
					foreach (DataRow v_rRptM in v_dsData2007.Tables["rptmenu"].Select("clc='" + this.CALLAZA_p_CLCReq + "'"))
					{
						// Menu entries are keyed by menu item and hold seven '|'-separated fields,
						// ending with version and pos.
						v_htRptSAPMenus.Add(v_rRptM["menuitem"].ToString(), v_rRptM["rpt"].ToString() + "|" + v_rRptM["father"].ToString() + "|" + v_rRptM["descriptionSK"].ToString() + "|" + v_rRptM["descriptionCZ"].ToString() +
							"|" + v_rRptM["descriptionEN"].ToString() + "|" + v_rRptM["version"].ToString() + "|" + v_rRptM["pos"].ToString());
					}
				}

				v_dsData2007.Dispose();
			}
			this.CALLAZA_p_RptSAPMenus = v_htRptSAPMenus;

			// Currency and country come from the main add-on; they must be set before
			// CALLAZA_m_AddOnSpecific, which tests them.
			callaza_i_bDirectRate	= this.CALLAZA_p_MainAddOn.CALLAZA_p_DirectRate;
			callaza_i_sLocalCurrency = this.CALLAZA_p_MainAddOn.CALLAZA_p_LocalCurrency;
			callaza_i_sHomeCountry	 = this.CALLAZA_p_MainAddOn.CALLAZA_p_HomeCountry;
			callaza_i_bFunctionality88 = this.CALLAZA_p_MainAddOn.CALLAZA_p_Functionality88;
			// The report menu is changed only when all checks passed.
			if (this.CALLAZA_p_AddOnAllOK)	this.CALLAZA_p_Bussiness.CALLAZA_m_ChangeRptSAPMenu();
			this.CALLAZA_m_AddOnSpecific();		// akcia pre INTRASTAT
		}

		/// <summary>
		/// Demo mode is off when licence checking is disabled or the licences verify. Because of
		/// short-circuit evaluation, CALLAZA_m_VerifyLicences is called only when checking is
		/// enabled.
		/// </summary>
		public override void CALLAZA_m_UseDemoSetting()
		{
			if (!this.CALLAZA_p_VerifyLicence || this.CALLAZA_m_VerifyLicences())	CALLAZA_DEMO.CALLAZA_p_UseDemo = false;
			else CALLAZA_DEMO.CALLAZA_p_UseDemo = true;
		}

		/// <summary>
		/// Sets demo mode straight from the verify flag, without checking any licence.
		/// </summary>
		public override void CALLAZA_m_UseDemoSettingT()
		{ CALLAZA_DEMO.CALLAZA_p_UseDemo = this.CALLAZA_p_VerifyLicence; }

		public override void CALLAZA_m_UseDemoSettingF()
		{ CALLAZA_DEMO.CALLAZA_p_UseDemo = false; }

		/// <summary>
		/// The form name is recorded before the click, so it stays set even if the click throws.
		/// The item then receives a regular click.
		/// </summary>
		public void CALLAZA_m_SetFormFocus(string callaza_a_sFormName, CALLAZA_Item callaza_a_clsItem)
		{
			this.CALLAZA_p_CurrentFormName = callaza_a_sFormName;

			try { callaza_a_clsItem.CALLAZA_p_SboItem.Click(SAPbouiCOM.BoCellClickType.ct_Regular); }
			catch (Exception clsException) { throw clsException; }
		}

		/// <summary>
		/// Maps a form name to its form class. Each form gets this add-on, the name as passed (not
		/// upper-cased) and the parent object. The new form is also kept in CALLAZA_p_Form.
		/// </summary>
		protected override CALLAZA_Form CALLAZA_m_LoaderCallazaForms(string callaza_a_sFormName, object callaza_a_ParentObject)
		{
			try
			{
				// Form names are matched upper-cased. An unknown name leaves CALLAZA_p_Form as it
				// was, and that previous form is returned.
				switch (callaza_a_sFormName.ToUpper())
				{
					case "CALLAZA_SAPFORM": this.CALLAZA_p_Form = new CALLAZA_SAPFORM(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FDHLP":	this.CALLAZA_p_Form = new CALLAZA_FDHLP(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FDHLU":	this.CALLAZA_p_Form = new CALLAZA_FDHLU(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FDHLCZ":	this.CALLAZA_p_Form = new CALLAZA_FDHLCZ(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FDPOLU":	this.CALLAZA_p_Form = new CALLAZA_FDPOLU(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FDPOLCZ":	this.CALLAZA_p_Form = new CALLAZA_FDPOLCZ(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FZSJ":	this.CALLAZA_p_Form = new CALLAZA_FZSJ(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FZKO":	this.CALLAZA_p_Form = new CALLAZA_FZKO(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FDSJ":	this.CALLAZA_p_Form = new CALLAZA_FDSJ(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FDKO":	this.CALLAZA_p_Form = new CALLAZA_FDKO(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FDCS":	this.CALLAZA_p_Form = new CALLAZA_FDCS(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FDVZP":	this.CALLAZA_p_Form = new CALLAZA_FDVZP(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FZVZP":	this.CALLAZA_p_Form = new CALLAZA_FZVZP(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FVHLA":	this.CALLAZA_p_Form = new CALLAZA_FVHLA(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FZHLA":	this.CALLAZA_p_Form = new CALLAZA_FZHLA(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FZSPR":	this.CALLAZA_p_Form = new CALLAZA_FZSPR(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FDSPR":	this.CALLAZA_p_Form = new CALLAZA_FDSPR(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FZGS":	this.CALLAZA_p_Form = new CALLAZA_FZGS(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FZKUM":	this.CALLAZA_p_Form = new CALLAZA_FZKUM(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FDOH":	this.CALLAZA_p_Form = new CALLAZA_FDOH(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FZDOK":	this.CALLAZA_p_Form = new CALLAZA_FZDOK(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FDKON":	this.CALLAZA_p_Form = new CALLAZA_FDKON(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FTLAC":	this.CALLAZA_p_Form = new CALLAZA_FTLAC(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FZCIS":	this.CALLAZA_p_Form = new CALLAZA_FZCIS(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FDCIS":	this.CALLAZA_p_Form = new CALLAZA_FDCIS(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FDNAS":	this.CALLAZA_p_Form = new CALLAZA_FDNAS(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FDIC":	this.CALLAZA_p_Form = new CALLAZA_FDIC(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FDACS":	this.CALLAZA_p_Form = new CALLAZA_FDACS(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FDGET":	this.CALLAZA_p_Form = new CALLAZA_FDGET(this, callaza_a_sFormName, callaza_a_ParentObject); break;
					case "CALLAZA_FZPOB":	this.CALLAZA_p_Form = new CALLAZA_FZPOB(this, callaza_a_sFormName, callaza_a_ParentObject); break;
				}
			}
			catch (Exception clsException) { throw clsException; }

			return this.CALLAZA_p_Form;
		}

		protected override string CALLAZA_m_AssignSboFormEvent(string callaza_a_sFormSRF)
		{ return callaza_a_sFormSRF.Replace("€€€", callaza_i_sLocalCurrency); }

		/// <summary>
		/// Only counts SKK records for period 2008/12 and warns the user; nothing is deleted here.
		/// It acts only for home country "SK" with local currency "EUR", when the current date from
		/// the business object, parsed as an integer, is above 20081231, and when all checks
		/// passed.
		/// </summary>
		private void CALLAZA_m_DeleteAddOnRecordsSKK()
		{
			if (callaza_i_sHomeCountry == "SK" && callaza_i_sLocalCurrency == "EUR" && this.CALLAZA_m_ParseInt(this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false)) > 20081231 && this.CALLAZA_p_AddOnAllOK)
			{
				ArrayList v_alParametersForSP = new ArrayList();
				v_alParametersForSP.Add("SKK");
				v_alParametersForSP.Add(2008);
				v_alParametersForSP.Add(12);

				// The year and month are passed on as the strings "2008" and "12".
				if (this.CALLAZA_p_Bussiness.CALLAZA_m_AddonRecordsSKKCount(v_alParametersForSP[0].ToString(), v_alParametersForSP[1].ToString(), v_alParametersForSP[2].ToString()) > 0)
				{
					// The message text is looked up by key, and "%par1%" is replaced with the
					// add-on name before a one-button message box is shown.
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteAddOnRecordsSKK_01");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", this.CALLAZA_p_AddOnName);

					this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				}
			}
		}

		private void CALLAZA_m_AddOnSpecific()
		{
			// The company user name is stored in a global before the SKK check runs.
			CALLAZA_GlobalVars.callaza_glo_sPouzivatel = this.CALLAZA_p_SboCompany.UserName;

			this.CALLAZA_m_DeleteAddOnRecordsSKK();
		}

		#endregion
	}
}
