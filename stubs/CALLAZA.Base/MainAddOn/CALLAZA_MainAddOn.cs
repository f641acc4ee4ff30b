// Stand-in for the maker's main add-on (CALLAZA.Base.MainAddOn.CALLAZA_MainAddOn): holds the client
// (UI stand-in Application), the company (DI stand-in Company) and the company-wide settings the
// segments read, and starts the segments.
//
// Start (what the host calls):
//   var main = new CALLAZA_MainAddOn(app, company, "SK", "EUR", "SK");   // home country, local currency, language
//   main.CALLAZA_p_PathDialog = (kind, title, start, ext) => ...;        // optional: answers file/folder dialogs
//   CALLAZA_AddOn seg = main.CALLAZA_m_LoadSegment(rootDirectory);       // CALLAZA.INTRASTAT, code IS
// CALLAZA_m_LoadSegment constructs <namespace>.CALLAZA_AddOn by reflection with the 20 arguments
// (directory arguments: one folder under the root each: Forms, Menu, CodeList, Help, Messages,
// Reports, Rpt, Schema, SqlSource, Images, Templates). When the segment comes up inactive with
// its company test passed but its version row missing or older than the segment, the main add-on
// writes the row (ad, sp, ob, tdb, cl, clc from the segment, akt 'Y') into the version table
// "@CALLAZA_SEGM88" (CALLAZA_Bussiness.CALLAZA_m_WriteVersionTable88) and constructs the segment
// again, which is then active (menus, event hooks). A row with akt 'N' of the same version (a
// segment switched off) is left alone. A row without the code-list version that the segment now
// requires (written before it required one) counts as older.
// Language: CALLAZA_m_ChangeLanguage(lng) sets the client's language and raises its language
// event, which the active segments answer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using SAPbouiCOM;

namespace CALLAZA.Base.MainAddOn
{
    public class CALLAZA_MainAddOn
    {
        private readonly SAPbouiCOM.Application callaza_i_sboApplication;
        private readonly SAPbobsCOM.Company callaza_i_sboCompany;
        private readonly List<CALLAZA.Base.AddOn.CALLAZA_AddOn> callaza_i_lstSegments = new List<CALLAZA.Base.AddOn.CALLAZA_AddOn>();
        private StreamWriter callaza_i_swLogDEBUGDF = null;
        private string callaza_i_sImagesDirectoryPath = "";
        private string callaza_i_sReportsDirectoryPath = "";

        /// <param name="callaza_a_sHomeCountry">SK or CZ: the company's country, also the code-list country (CLCReq).</param>
        /// <param name="callaza_a_sLocalCurrency">The company's local currency (EUR, CZK).</param>
        /// <param name="callaza_a_sLanguage">Message language: SK, CZ or EN.</param>
        public CALLAZA_MainAddOn(SAPbouiCOM.Application callaza_a_sboApplication, SAPbobsCOM.Company callaza_a_sboCompany,
                                 string callaza_a_sHomeCountry, string callaza_a_sLocalCurrency, string callaza_a_sLanguage)
        {
            callaza_i_sboApplication = callaza_a_sboApplication;
            callaza_i_sboCompany = callaza_a_sboCompany;
            CALLAZA_p_HomeCountry = (callaza_a_sHomeCountry ?? "").Trim().ToUpperInvariant();
            CALLAZA_p_LocalCurrency = (callaza_a_sLocalCurrency ?? "").Trim().ToUpperInvariant();
            CALLAZA_m_SetLanguage(callaza_a_sLanguage);
        }

        #region Client and company

        public SAPbouiCOM.Application CALLAZA_p_SboApplication
        {
            get { return callaza_i_sboApplication; }
        }

        public SAPbobsCOM.Company CALLAZA_p_SboCompany
        {
            get { return callaza_i_sboCompany; }
        }

        #endregion

        #region Settings read by the segments

        /// <summary>Code of the main add-on (first argument of a segment's constructor).</summary>
        public string CALLAZA_p_MainCode { get; set; } = "CALLAZA";

        /// <summary>Display name of the main add-on (%par1% of several messages).</summary>
        public string CALLAZA_p_AddOnName { get; set; } = "CALLAZA";

        /// <summary>RELEASE (default), or DEBUGDF: segments write start lines to CALLAZA_p_LogDEBUGDF.</summary>
        public string CALLAZA_p_ApplicationMode { get; set; } = "RELEASE";

        public string CALLAZA_p_HomeCountry { get; set; }

        /// <summary>Country of the code lists the company needs: the home country.</summary>
        public string CALLAZA_p_CLCReq
        {
            get { return CALLAZA_p_HomeCountry; }
        }

        public string CALLAZA_p_LocalCurrency { get; set; }

        /// <summary>Exchange rates are quoted directly (units of local currency per foreign unit).</summary>
        public bool CALLAZA_p_DirectRate { get; set; } = true;

        /// <summary>The client release has the functions of release 8.8 and later.</summary>
        public bool CALLAZA_p_Functionality88 { get; set; } = true;

        /// <summary>The main add-on's own checks passed (required for a segment to become active).</summary>
        public bool CALLAZA_p_AddOnAllOK { get; set; } = true;

        /// <summary>All segments passed their checks (the segments clear it).</summary>
        public bool CALLAZA_p_AllSegmentsUpgraded { get; set; } = true;

        /// <summary>A segment that was active did not pass its checks (the segments set it).</summary>
        public bool CALLAZA_p_UpgradeNotCompleted { get; set; } = false;

        /// <summary>Folder of the menu images (with a trailing separator); by default the Images folder of the last segment root.</summary>
        public string CALLAZA_p_ImagesDirectoryPath
        {
            get { return callaza_i_sImagesDirectoryPath; }
            set
            {
                string callaza_l_s = value ?? "";
                if (callaza_l_s != "" && !callaza_l_s.EndsWith(Path.DirectorySeparatorChar.ToString())) callaza_l_s += Path.DirectorySeparatorChar;
                callaza_i_sImagesDirectoryPath = callaza_l_s;
            }
        }

        /// <summary>Output folder of the main add-on (logs of code-list imports ...), with a trailing
        /// separator; by default the reports folder of the first segment loaded.</summary>
        public string CALLAZA_p_ReportsDirectoryPath
        {
            get { return callaza_i_sReportsDirectoryPath; }
            set
            {
                string callaza_l_s = value ?? "";
                if (callaza_l_s != "" && !callaza_l_s.EndsWith(Path.DirectorySeparatorChar.ToString())) callaza_l_s += Path.DirectorySeparatorChar;
                callaza_i_sReportsDirectoryPath = callaza_l_s;
            }
        }

        /// <summary>Folder of the DEBUGDF log (default: the current directory).</summary>
        public string CALLAZA_p_LogDirectoryPath { get; set; } = "";

        /// <summary>Log of the DEBUGDF mode (CALLAZA_DEBUGDF.log, appended); null in other modes.</summary>
        public StreamWriter CALLAZA_p_LogDEBUGDF
        {
            get
            {
                if (callaza_i_swLogDEBUGDF == null && CALLAZA_p_ApplicationMode == "DEBUGDF")
                {
                    string callaza_l_sDir = string.IsNullOrEmpty(CALLAZA_p_LogDirectoryPath) ? Directory.GetCurrentDirectory() : CALLAZA_p_LogDirectoryPath;
                    Directory.CreateDirectory(callaza_l_sDir);
                    callaza_i_swLogDEBUGDF = new StreamWriter(Path.Combine(callaza_l_sDir, "CALLAZA_DEBUGDF.log"), true);
                }
                return callaza_i_swLogDEBUGDF;
            }
        }

        /// <summary>
        /// Answers the file and folder dialogs of the segments: (kind "file"/"folder", title, start
        /// folder, file extension) -> chosen path, "" for cancel. Without it every dialog is cancelled.
        /// </summary>
        public Func<string, string, string, string, string> CALLAZA_p_PathDialog { get; set; }

        #endregion

        #region Segments

        /// <summary>Called by a segment's base constructor: the newest segment of a code replaces the older.</summary>
        internal void CALLAZA_m_RegisterSegment(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsSegment)
        {
            callaza_i_lstSegments.RemoveAll(s => string.Equals(s.CALLAZA_p_AddOnCode, callaza_a_clsSegment.CALLAZA_p_AddOnCode, StringComparison.OrdinalIgnoreCase));
            callaza_i_lstSegments.Add(callaza_a_clsSegment);
        }

        /// <summary>The INTRASTAT segment (CALLAZA.INTRASTAT, code IS) with its folders under the root.</summary>
        public CALLAZA.Base.AddOn.CALLAZA_AddOn CALLAZA_m_LoadSegment(string callaza_a_sRootDirectory)
        {
            return CALLAZA_m_LoadSegment(null, "CALLAZA.INTRASTAT", "IS", "INTRASTAT", "I", 1, callaza_a_sRootDirectory, null);
        }

        /// <summary>
        /// Constructs a segment and upgrades it when needed (see the file comment).
        /// </summary>
        /// <param name="callaza_a_sAssemblyPath">The segment's assembly; null: the loaded assembly with the type, else the assembly named as the namespace.</param>
        /// <param name="callaza_a_sProjectNamespace">Namespace of the segment's CALLAZA_AddOn class.</param>
        /// <param name="callaza_a_sAddOnCode">Segment code (key of the version row and of the messages files).</param>
        /// <param name="callaza_a_sAddOnName">Display name of the segment.</param>
        /// <param name="callaza_a_sAddOnPrefix">Table prefix letter(s) of the segment ("I": @CALLAZA_IOHLA).</param>
        /// <param name="callaza_a_iTablePrefix">2: the add-on code prefixes the tables, else the add-on prefix.</param>
        /// <param name="callaza_a_sRootDirectory">Folder holding the segment's data folders.</param>
        /// <param name="callaza_a_sReportsDirectory">Output folder; null: Reports under the root.</param>
        public CALLAZA.Base.AddOn.CALLAZA_AddOn CALLAZA_m_LoadSegment(string callaza_a_sAssemblyPath, string callaza_a_sProjectNamespace, string callaza_a_sAddOnCode,
            string callaza_a_sAddOnName, string callaza_a_sAddOnPrefix, int callaza_a_iTablePrefix, string callaza_a_sRootDirectory, string callaza_a_sReportsDirectory)
        {
            string callaza_l_sRoot = Path.GetFullPath(string.IsNullOrEmpty(callaza_a_sRootDirectory) ? AppDomain.CurrentDomain.BaseDirectory : callaza_a_sRootDirectory);
            if (string.IsNullOrEmpty(CALLAZA_p_ImagesDirectoryPath))
            {
                CALLAZA_p_ImagesDirectoryPath = Path.Combine(callaza_l_sRoot, "Images");
            }
            string callaza_l_sReports = string.IsNullOrEmpty(callaza_a_sReportsDirectory) ? Path.Combine(callaza_l_sRoot, "Reports") : Path.GetFullPath(callaza_a_sReportsDirectory);
            Directory.CreateDirectory(callaza_l_sReports);
            if (string.IsNullOrEmpty(CALLAZA_p_ReportsDirectoryPath))
            {
                CALLAZA_p_ReportsDirectoryPath = callaza_l_sReports;
            }

            Type callaza_l_type = CALLAZA_m_SegmentType(callaza_a_sAssemblyPath, callaza_a_sProjectNamespace.TrimEnd('.') + ".CALLAZA_AddOn");
            object[] callaza_l_aArgs = new object[]
            {
                CALLAZA_p_MainCode, this, callaza_a_sAddOnName, callaza_a_sAddOnPrefix, "UIDI",
                callaza_l_sRoot,
                Path.Combine(callaza_l_sRoot, "Forms"), Path.Combine(callaza_l_sRoot, "Menu"), Path.Combine(callaza_l_sRoot, "CodeList"),
                Path.Combine(callaza_l_sRoot, "Help"), Path.Combine(callaza_l_sRoot, "Messages"), callaza_l_sReports,
                Path.Combine(callaza_l_sRoot, "Rpt"), Path.Combine(callaza_l_sRoot, "Schema"), Path.Combine(callaza_l_sRoot, "SqlSource"),
                Path.Combine(callaza_l_sRoot, "Images"), Path.Combine(callaza_l_sRoot, "Templates"),
                "", callaza_a_sAddOnCode, callaza_a_iTablePrefix
            };

            bool callaza_l_bAllSegmentsUpgraded = CALLAZA_p_AllSegmentsUpgraded;
            bool callaza_l_bUpgradeNotCompleted = CALLAZA_p_UpgradeNotCompleted;
            CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_l_clsSegment = CALLAZA_m_Construct(callaza_l_type, callaza_l_aArgs);

            if (!callaza_l_clsSegment.CALLAZA_p_AddOnActive && callaza_l_clsSegment.CALLAZA_p_CompanyTestOK && CALLAZA_m_NeedsVersionRow(callaza_l_clsSegment))
            {
                Hashtable callaza_l_ht = new Hashtable();
                callaza_l_ht["ad"] = callaza_l_clsSegment.CALLAZA_p_AddOnVersion;
                callaza_l_ht["sp"] = callaza_l_clsSegment.CALLAZA_p_CompanySPFileVersion;
                callaza_l_ht["ob"] = callaza_l_clsSegment.CALLAZA_p_CompanyOBFileVersion;
                callaza_l_ht["tdb"] = callaza_l_clsSegment.CALLAZA_p_CompanyTDBFileVersion;
                callaza_l_ht["cl"] = callaza_l_clsSegment.CALLAZA_p_CompanyCLVersionReq;
                callaza_l_ht["clc"] = callaza_l_clsSegment.CALLAZA_p_CLCReq;
                callaza_l_ht["akt"] = "Y";
                callaza_l_clsSegment.CALLAZA_p_Bussiness.CALLAZA_m_WriteVersionTable88(callaza_l_clsSegment.CALLAZA_p_TableSEGMXX, callaza_l_clsSegment.CALLAZA_p_AddOnCode, callaza_l_ht);
                if (callaza_i_sboApplication != null)
                {
                    callaza_i_sboApplication.StatusBar.SetText(CALLAZA_p_AddOnName + "." + callaza_l_clsSegment.CALLAZA_p_AddOnName + ": version "
                        + callaza_l_clsSegment.CALLAZA_p_AddOnVersion + " installed.", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Success);
                }

                callaza_l_clsSegment.CALLAZA_m_UnRegistryEvents();
                CALLAZA_p_AllSegmentsUpgraded = callaza_l_bAllSegmentsUpgraded;
                CALLAZA_p_UpgradeNotCompleted = callaza_l_bUpgradeNotCompleted;
                callaza_l_clsSegment = CALLAZA_m_Construct(callaza_l_type, callaza_l_aArgs);
            }

            if (!callaza_l_clsSegment.CALLAZA_p_AddOnActive && callaza_i_sboApplication != null)
            {
                callaza_i_sboApplication.StatusBar.SetText(CALLAZA_p_AddOnName + "." + callaza_l_clsSegment.CALLAZA_p_AddOnName + ": segment not active ("
                    + "main " + CALLAZA_m_OK(CALLAZA_p_AddOnAllOK)
                    + ", company " + CALLAZA_m_OK(callaza_l_clsSegment.CALLAZA_p_CompanyTestOK)
                    + ", version " + CALLAZA_m_OK(!callaza_l_clsSegment.CALLAZA_p_AddonVersionChanged)
                    + ", sp " + CALLAZA_m_OK(callaza_l_clsSegment.CALLAZA_p_CompanySPTestOK)
                    + ", ob " + CALLAZA_m_OK(callaza_l_clsSegment.CALLAZA_p_CompanyOBTestOK)
                    + ", cl " + CALLAZA_m_OK(callaza_l_clsSegment.CALLAZA_p_CompanyCLTestOK)
                    + ", clc " + CALLAZA_m_OK(callaza_l_clsSegment.CALLAZA_p_CLCTestOK)
                    + ", tdb " + CALLAZA_m_OK(callaza_l_clsSegment.CALLAZA_p_CompanyTDBTestOK)
                    + ", active flag " + CALLAZA_m_OK(callaza_l_clsSegment.CALLAZA_p_AddOnWasActive) + ")",
                    BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);
            }
            return callaza_l_clsSegment;
        }

        private static string CALLAZA_m_OK(bool callaza_a_b)
        {
            return callaza_a_b ? "ok" : "FAILED";
        }

        private static Type CALLAZA_m_SegmentType(string callaza_a_sAssemblyPath, string callaza_a_sTypeName)
        {
            Type callaza_l_type = null;
            if (!string.IsNullOrEmpty(callaza_a_sAssemblyPath))
            {
                callaza_l_type = Assembly.LoadFrom(callaza_a_sAssemblyPath).GetType(callaza_a_sTypeName, true);
            }
            else
            {
                foreach (Assembly callaza_l_asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    callaza_l_type = callaza_l_asm.GetType(callaza_a_sTypeName, false);
                    if (callaza_l_type != null) break;
                }
                if (callaza_l_type == null)
                {
                    string callaza_l_sAssembly = callaza_a_sTypeName.Substring(0, callaza_a_sTypeName.LastIndexOf('.'));
                    callaza_l_type = Assembly.Load(callaza_l_sAssembly).GetType(callaza_a_sTypeName, true);
                }
            }
            if (!typeof(CALLAZA.Base.AddOn.CALLAZA_AddOn).IsAssignableFrom(callaza_l_type))
            {
                throw new InvalidOperationException(callaza_a_sTypeName + " is no segment (CALLAZA.Base.AddOn.CALLAZA_AddOn).");
            }
            return callaza_l_type;
        }

        private static CALLAZA.Base.AddOn.CALLAZA_AddOn CALLAZA_m_Construct(Type callaza_a_type, object[] callaza_a_aArgs)
        {
            try
            {
                return (CALLAZA.Base.AddOn.CALLAZA_AddOn)Activator.CreateInstance(callaza_a_type, callaza_a_aArgs);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>True when the segment's version row is missing or holds an older add-on version.</summary>
        private static bool CALLAZA_m_NeedsVersionRow(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsSegment)
        {
            CALLAZA.Base.Bussiness.CALLAZA_Bussiness callaza_l_clsBussiness = callaza_a_clsSegment.CALLAZA_p_Bussiness;
            if (callaza_l_clsBussiness == null)
            {
                return false;
            }
            Hashtable callaza_l_ht = new Hashtable();
            if (!callaza_l_clsBussiness.CALLAZA_m_CheckVersionTable88(callaza_a_clsSegment.CALLAZA_p_TableSEGMXX, callaza_a_clsSegment.CALLAZA_p_AddOnCode, false, ref callaza_l_ht, true))
            {
                return true;
            }
            string callaza_l_sStored = callaza_l_ht.ContainsKey("ad") && callaza_l_ht["ad"] != null ? callaza_l_ht["ad"].ToString() : "";
            if (CALLAZA_m_CompareVersions(callaza_l_sStored, callaza_a_clsSegment.CALLAZA_p_AddOnVersion) < 0)
            {
                return true;
            }
            // a row written before the segment required a code-list version is older too (unless switched off)
            string callaza_l_sCL = callaza_l_ht.ContainsKey("cl") && callaza_l_ht["cl"] != null ? callaza_l_ht["cl"].ToString() : "";
            string callaza_l_sAkt = callaza_l_ht.ContainsKey("akt") && callaza_l_ht["akt"] != null ? callaza_l_ht["akt"].ToString() : "";
            return callaza_l_sCL == "" && callaza_a_clsSegment.CALLAZA_p_CompanyCLVersionReq != "" && callaza_l_sAkt != "N";
        }

        /// <summary>Compares dotted versions number by number ("8.10" &gt; "8.9"); "" is the oldest.</summary>
        public static int CALLAZA_m_CompareVersions(string callaza_a_sA, string callaza_a_sB)
        {
            string[] callaza_l_a = (callaza_a_sA ?? "").Trim().Split('.');
            string[] callaza_l_b = (callaza_a_sB ?? "").Trim().Split('.');
            if ((callaza_a_sA ?? "").Trim() == "") return (callaza_a_sB ?? "").Trim() == "" ? 0 : -1;
            if ((callaza_a_sB ?? "").Trim() == "") return 1;
            for (int i = 0; i < Math.Max(callaza_l_a.Length, callaza_l_b.Length); i++)
            {
                string callaza_l_sA = i < callaza_l_a.Length ? callaza_l_a[i] : "0";
                string callaza_l_sB = i < callaza_l_b.Length ? callaza_l_b[i] : "0";
                long callaza_l_lA, callaza_l_lB;
                int callaza_l_iCmp;
                if (long.TryParse(callaza_l_sA, NumberStyles.Integer, CultureInfo.InvariantCulture, out callaza_l_lA)
                    && long.TryParse(callaza_l_sB, NumberStyles.Integer, CultureInfo.InvariantCulture, out callaza_l_lB))
                {
                    callaza_l_iCmp = callaza_l_lA.CompareTo(callaza_l_lB);
                }
                else
                {
                    callaza_l_iCmp = string.CompareOrdinal(callaza_l_sA, callaza_l_sB);
                }
                if (callaza_l_iCmp != 0) return callaza_l_iCmp;
            }
            return 0;
        }

        #endregion

        #region Language

        private void CALLAZA_m_SetLanguage(string callaza_a_sLanguage)
        {
            string callaza_l_s = string.IsNullOrEmpty(callaza_a_sLanguage) ? "EN" : callaza_a_sLanguage.Trim().ToUpperInvariant();
            CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng = callaza_l_s;
            if (callaza_i_sboApplication != null)
            {
                callaza_i_sboApplication.Language = callaza_l_s == "SK" ? BoLanguages.ln_Slovak_Sk : (callaza_l_s == "CZ" ? BoLanguages.ln_Czech_Cz : BoLanguages.ln_English);
            }
        }

        /// <summary>Switches the message language (SK, CZ, EN) and raises the client's language event.</summary>
        public void CALLAZA_m_ChangeLanguage(string callaza_a_sLanguage)
        {
            CALLAZA_m_SetLanguage(callaza_a_sLanguage);
            if (callaza_i_sboApplication != null)
            {
                callaza_i_sboApplication.RaiseAppEvent(BoAppEventTypes.aet_LanguageChanged);
            }
        }

        #endregion

        /// <summary>Ends the segments' event subscriptions and closes the log.</summary>
        public void CALLAZA_m_Close()
        {
            foreach (CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_l_clsSegment in callaza_i_lstSegments)
            {
                callaza_l_clsSegment.CALLAZA_m_UnRegistryEvents();
            }
            if (callaza_i_swLogDEBUGDF != null)
            {
                callaza_i_swLogDEBUGDF.Dispose();
                callaza_i_swLogDEBUGDF = null;
            }
        }
    }
}
