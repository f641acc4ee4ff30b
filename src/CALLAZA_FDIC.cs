/*
 * Lets the user choose a code list XML file and imports it into the SAP Business One company
 * database on background threads, reporting progress on the form. Pressing CALLAZA_BC opens a file
 * dialog on its own STA thread and writes the chosen path into CALLAZA_EC. The first press of item
 * "3" checks the file, fills the shared callaza_i_htWork table and opens a log. It then starts a
 * worker that deletes the existing code list rows, inserts the new ones and, when UDF definitions
 * exist, processes them. Progress events from those helpers drive the CALLAZA_EPB progress bar.
 * callaza_i_bThread is true while any worker runs, and the form refuses to close until it is false
 * again.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Resources;
using System.Text;
using SAPbouiCOM;
using SAPbobsCOM;
using CrystalDecisions.CrystalReports.Engine;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.CodeListSql;
using CALLAZA.Base.UdfProcessor; 
using CALLAZA.Base.AddOn; 


namespace CALLAZA.INTRASTAT
{
	/// <summary>
	/// Form class for the code list import; it is driven by the SAP UI events routed through the
	/// base CALLAZA_Form overrides below.
	/// </summary>
	public class CALLAZA_FDIC : CALLAZA.Base.Form.CALLAZA_Form
	{
        /// <summary>
        /// Key used to look up this form's localized messages, so it must match the form entries in
        /// the language resources.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FDIC";
        private CALLAZA_AddOn callaza_i_clsAddOn = null;
        /// <summary>
        /// Last localized message text; it is reused as scratch by both the UI thread and the
        /// worker threads.
        /// </summary>
        private string callaza_i_sErrMsg = String.Empty;
        /// <summary>
        /// Distances from the form edges, captured on the first resize event and replayed on later
        /// ones.
        /// </summary>
        private Hashtable callaza_i_htResize = new Hashtable();
        /// <summary>
        /// False until the resize offsets have been recorded; decides whether a resize records
        /// offsets or applies them.
        /// </summary>
        private bool callaza_i_bResize = false;
        /// <summary>
        /// True until an import is started; decides whether pressing item "3" imports or closes the
        /// form.
        /// </summary>
        private bool callaza_i_bFirstTime = true;
        private CALLAZA.Base.CodeListSql.CALLAZA_CodeListSQL callaza_i_clsCodeListSQL = null;
        private CALLAZA.Base.UdfProcessor.CALLAZA_UdfProcessor callaza_i_clsUdfProcessor = null;
        private CALLAZA.Base.ProgressBar.CALLAZA_ProgressBar callaza_i_clsProgressBar = null;
        /// <summary>
        /// Parameter bag shared with the worker thread and the code list and UDF helpers; it is
        /// rebuilt by CALLAZA_m_InitializeResourcesS before every import.
        /// </summary>
        private Hashtable callaza_i_htWork = new Hashtable();
        /// <summary>
        /// Stays 0 in this class and is handed to both helpers as their process message width.
        /// </summary>
        private int callaza_i_iProcessMessageWidth = 0;
        /// <summary>
        /// Full path of the current log file; an empty value means no log is open, and then
        /// CALLAZA_m_CreateLog starts a new file.
        /// </summary>
        private string callaza_i_sLogFile = "";
        /// <summary>
        /// Prefix put before every progress message; it stays empty in this class.
        /// </summary>
        private string callaza_i_sMessageIdent = "";
        /// <summary>
        /// Cached status edit text (CALLAZA_EPS), set by CALLAZA_m_InitItems and written by
        /// CALLAZA_m_ProgressMessage.
        /// </summary>
        private EditText callaza_FDIC_sboEPS = null;
        /// <summary>
        /// Localized result texts passed unchanged to the code list and UDF helpers;
        /// callaza_i_sStorno starts with a line break.
        /// </summary>
        private string callaza_i_sGenOK = "";
        private string callaza_i_sGenChyba = "";
        private string callaza_i_sStorno = "";
        /// <summary>
        /// Log writer shared by reference with the helpers, so they write into the same open file.
        /// </summary>
        private StreamWriter callaza_i_swLog = null;
        /// <summary>
        /// Set while a file dialog or import thread runs; the close handler reads it to block
        /// closing.
        /// </summary>
        private bool callaza_i_bThread = false;
        
        /// <summary>
        /// Keeps the add-on reference and loads the three localized helper texts once, so each
        /// import reuses them.
        /// </summary>
        public CALLAZA_FDIC(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject): base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject )
		{
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            callaza_i_sGenOK = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_FDIC_02");
            callaza_i_sGenChyba = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode , callaza_i_sFormName , "CALLAZA_FDIC_04");
            callaza_i_sStorno = "\r\n" + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode , callaza_i_sFormName , "CALLAZA_FDIC_05");
		}

        /// <summary>
        /// Hides the base property so callers get the typed CALLAZA_AddOn instead of the base type.
        /// </summary>
        public new CALLAZA_AddOn  CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn ;
            }
        }

        /// <summary>
        /// Shortcut to the add-on's business helper, used for item values, dates and the VCLS
        /// lookup.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness ;
            }
        }

        #region BeforeAction

        /// <summary>
        /// On the first resize it records each item's distance from the form edges; on later
        /// resizes it places the items again from those distances. Example: if ClientWidth is 500
        /// and CALLAZA_BC.Left is 420 at the first event, CALLAZA_BC_L is 80, so at width 700 the
        /// button moves to 620. Errors are swallowed so the base handler always runs.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (callaza_i_bResize)
                {
                    // CALLAZA_LC keeps its original top-left position, and the other items are
                    // placed relative to it or to the form edges.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Top = (int)callaza_i_htResize["CALLAZA_LC_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Left = (int)callaza_i_htResize["CALLAZA_LC_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BC").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Top;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BC").Left = CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_BC_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EC").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Top;
                    // CALLAZA_EC stretches to fill the gap between the right edge of the label and
                    // the left edge of the browse button.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EC").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EC").Width = CALLAZA_p_SboForm.Items.Item("CALLAZA_BC").Left - CALLAZA_p_SboForm.Items.Item("CALLAZA_EC").Left;
                    // The status field and the progress bar stay anchored to the bottom edge by
                    // their recorded distance from ClientHeight.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_EPS_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Left;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Width = CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_EPS_W"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_EPB_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Left;
                    // The progress bar takes its width margin from the status field's recorded
                    // value, so both bars keep the same width.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Width = CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_EPS_W"];
                }
                else
                {
                    // Hashtable.Add is used here, so this branch must run only once;
                    // callaza_i_bResize is set after the adds to ensure that.
                    callaza_i_htResize.Add("CALLAZA_LC_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Top);
                    callaza_i_htResize.Add("CALLAZA_LC_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Left);
                    callaza_i_htResize.Add("CALLAZA_BC_L", CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_SboForm.Items.Item("CALLAZA_BC").Left);
                    callaza_i_htResize.Add("CALLAZA_EPS_W", CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Width);
                    callaza_i_htResize.Add("CALLAZA_EPS_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Top);
                    callaza_i_htResize.Add("CALLAZA_EPB_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Top);
                    callaza_i_bResize = true;
                }
            }
            catch
            {
                // do not important
            }
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }        
        
        /// <summary>
        /// Sends button presses to their actions; exceptions are swallowed so the base handler is
        /// still called.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    // The browse button opens the file dialog on a separate thread.
                    case "CALLAZA_BC":
                        CALLAZA_m_SetFile();
                        break;
                    // On the first press, item "3" starts the import; CALLAZA_m_InitItems then
                    // clears callaza_i_bFirstTime, so any later press closes the form.
                    case "3":
                        if (callaza_i_bFirstTime)
                        {
                            CALLAZA_m_ImportCodeList();
                        }
                        else
                        {
                            CALLAZA_p_SboForm.Close();
                        }
                        break;
                    default:
                        // do not important
                        break;
                }
            }
            catch
            {
                // do not important
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }        

        /// <summary>
        /// Setting BubbleEvent to false cancels the close in the SAP UI API, so the form cannot
        /// close while a worker thread still uses its items.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = (!callaza_i_bThread);

            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        #endregion

        /// <summary>
        /// Sets up the form's own items before the base load logic runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();     
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Turns off all toolbar icons, binds the progress bar helper to CALLAZA_EPB and puts the
        /// form in OK mode.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);        

                callaza_i_clsProgressBar = new CALLAZA_ProgressBar(CALLAZA_p_SboForm, "CALLAZA_EPB");                               
                CALLAZA_m_ModeOk();
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        #region Files
        /// <summary>
        /// Starts a separate thread for the file dialog; the apartment state must be set to STA
        /// before Start, because .NET does not allow changing it afterwards.
        /// </summary>
        private void CALLAZA_m_SetFile()
        {
            try
            {
                System.Threading.Thread pThread = null;

                pThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadSetFile));
                pThread.SetApartmentState(System.Threading.ApartmentState.STA);
                pThread.Start();        
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }

        /// <summary>
        /// Runs on the dialog thread. It raises callaza_i_bThread so the form cannot close, asks
        /// for an XML file starting in the code list directory, and puts the chosen path into
        /// CALLAZA_EC. Failures are shown in a message box, and the finally block always clears the
        /// flag.
        /// </summary>
        private void CALLAZA_m_ThreadSetFile()
        {
            try
            {
                callaza_i_bThread = true;

                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SetFile_01");
                string callaza_l_sFilePath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_CodeListDirectoryPath, callaza_i_sErrMsg, "XML");
                
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EC", callaza_l_sFilePath);
                // Sends the End key so the edit field shows the end of a long path.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SendKeys("{END}");
            }
            catch (Exception exc)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + exc.Message , 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel , "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }
        #endregion

        #region ImportCodeList
        /// <summary>
        /// Order matters: the parameters are validated and built first, then the items are reset,
        /// then the log is opened. A new log file is created only when no path is held. The worker
        /// starts only if the log opened, and callaza_i_bThread is raised before Start so the form
        /// cannot close in between. Whether the file passed validation reaches the worker only
        /// through the START and ENABLED entries.
        /// </summary>
        private void CALLAZA_m_ImportCodeList()
        {
            try
            {
                CALLAZA_m_InitializeResourcesS();
                CALLAZA_m_InitItems();

                if ( CALLAZA_m_CreateLog((callaza_i_sLogFile == "")))
                {
                    System.Threading.Thread pThread = null;
                    pThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadImportCodeList));
                    callaza_i_bThread = true;
                    pThread.Start();
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Checks the chosen file and collects the counts and paths the import needs into
        /// callaza_i_htWork. The file must exist and hold CodeList and SubCodeList tables, with CLC
        /// and Version in the first CodeList row. These must equal the required CLC and the
        /// company's required version. If the company test is OK but no version is required, no
        /// file is read and callaza_l_bStart stays true. Each failure shows its own message and
        /// clears callaza_l_bStart.
        /// </summary>
        private void CALLAZA_m_InitializeResourcesS()
        {
            DataSet callaza_l_dsTemp = null;
            string callaza_l_sCLVersion = "";
            string callaza_l_sXMLFile = "";
            int callaza_l_iCLCnt = 0;
            int callaza_l_iUdfCnt = 0;
            bool callaza_l_bStart = true;
            string callaza_l_sXSDFile = "";

            Hashtable callaza_l_htVersion = new Hashtable();

            callaza_l_sXMLFile = "";
            string callaza_l_sCLUdfXMLFile = "";
            string callaza_l_sCLUdfXSDFile = "";

            if (callaza_i_clsAddOn.CALLAZA_p_CompanyCLTestOK)
            {
                if (callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionReq != "")
                {
                    callaza_l_sXMLFile = base.CALLAZA_p_Items["CALLAZA_EC"].CALLAZA_p_ValueConverted;
                    if (System.IO.File.Exists(callaza_l_sXMLFile))
                    {
                        callaza_l_dsTemp = new DataSet();
                        callaza_l_dsTemp.ReadXml(callaza_l_sXMLFile);
                        
                        // Assumes failure until both the CLC and the version match; a file missing
                        // the expected tables, columns or rows stays failed without a message of
                        // its own.
                        callaza_l_bStart = false;
                        if (callaza_l_dsTemp.Tables.Contains("CodeList") && callaza_l_dsTemp.Tables.Contains("SubCodeList"))
                        {
                            if (callaza_l_dsTemp.Tables["CodeList"].Columns.Contains("CLC") && callaza_l_dsTemp.Tables["CodeList"].Columns.Contains("Version"))
                            {
                                if (callaza_l_dsTemp.Tables["CodeList"].Rows.Count > 0)
                                {
                                    string callaza_l_sCLC = callaza_l_dsTemp.Tables["CodeList"].Rows[0]["CLC"].ToString();
                                    callaza_l_sCLVersion = callaza_l_dsTemp.Tables["CodeList"].Rows[0]["Version"].ToString();

                                    if (callaza_l_sCLC == callaza_i_clsAddOn.CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq)
                                    {
                                        if (callaza_l_sCLVersion == callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionReq)
                                        {
                                            callaza_l_bStart = true;

                                            // Schema path is the schema directory + "CodeList_" +
                                            // required CLC + schema extension.
                                            callaza_l_sXSDFile = callaza_i_clsAddOn.CALLAZA_p_SchemaDirectoryPath + "CodeList_" + callaza_i_clsAddOn.CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + callaza_i_clsAddOn.CALLAZA_p_SchemaExtension; 
                                            callaza_l_dsTemp.Dispose();
                                            callaza_l_dsTemp = null;
                                                
                                            // The file is read again with the XSD loaded first, so
                                            // the tables and column types come from the schema
                                            // instead of being inferred from the data.
                                            callaza_l_dsTemp = new DataSet();
                                            callaza_l_dsTemp.ReadXmlSchema(callaza_l_sXSDFile);
                                            callaza_l_dsTemp.ReadXml(callaza_l_sXMLFile);

                                            foreach (System.Data.DataTable callaza_l_dTable in callaza_l_dsTemp.Tables)
                                            {
                                                if (callaza_l_dTable.TableName == "SubCodeList")
                                                {
                                                    foreach (DataRow callaza_l_drSubCodeList in callaza_l_dTable.Rows)
                                                    {
                                                        string callaza_l_sSboTable = callaza_l_drSubCodeList["SboTable"].ToString();

                                                        // Substring match on SboTable: the second prefix is
                                                        // tested only when it is not empty.
                                                        if (callaza_l_sSboTable.IndexOf(callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace) != -1 ||
                                                            (callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace2 != "" && callaza_l_sSboTable.IndexOf(callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace2) != -1))
                                                        {
                                                            // Each matching sub code list adds its Records count
                                                            // plus one. For example, matching lists with Records
                                                            // 10 and 5 give 10+1+5+1 = 17, which the worker uses
                                                            // as the progress maximum.
                                                            callaza_l_iCLCnt = callaza_l_iCLCnt + CALLAZA_m_ParseInt(callaza_l_drSubCodeList["Records"].ToString()) + 1;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            callaza_l_bStart = false;
                                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResourcesS_03");
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + callaza_l_sXMLFile, 1, "", "", "");
                                        }
                                    }
                                    else
                                    {
                                        callaza_l_bStart = false;
                                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResourcesS_02");
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + callaza_l_sXMLFile, 1, "", "", "");
                                    }
                                }
                            }
                        }
                                                
                        callaza_l_dsTemp.Dispose();
                        callaza_l_dsTemp = null;
                    }
                    else
                    {
                        callaza_l_bStart = false;
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResourcesS_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + callaza_l_sXMLFile, 1, "", "", "");
                    }
                    
                    // The UDF definition file name is built from the required CLC; only the XML
                    // file's existence is checked before both files are read.
                    callaza_l_sCLUdfXMLFile = callaza_i_clsAddOn.CALLAZA_p_CodeListUdfDirectoryPath + "ComboUdf_" + callaza_i_clsAddOn.CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + callaza_i_clsAddOn.CALLAZA_p_CodeListExtension;
                    callaza_l_sCLUdfXSDFile = callaza_i_clsAddOn.CALLAZA_p_SchemaDirectoryPath + "ComboUdf_" + callaza_i_clsAddOn.CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + callaza_i_clsAddOn.CALLAZA_p_SchemaExtension;

                    if (System.IO.File.Exists(callaza_l_sCLUdfXMLFile))
                    {
                        callaza_l_dsTemp = new DataSet();

                        callaza_l_dsTemp.ReadXmlSchema(callaza_l_sCLUdfXSDFile);
                        callaza_l_dsTemp.ReadXml(callaza_l_sCLUdfXMLFile);
                        
                        if (callaza_l_dsTemp.Tables.Contains("UDF"))
                        {
                            // The UDF row count later decides whether CALLAZA_m_FillCodeList runs
                            // the UDF phase at all (only when greater than 0).
                            callaza_l_iUdfCnt += callaza_l_dsTemp.Tables["UDF"].Rows.Count; 
                        }
                        
                        callaza_l_dsTemp.Dispose();
                        callaza_l_dsTemp = null;
                    }
                }
            }
            else
            {
                callaza_l_bStart = false;
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResourcesS_04");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionEx, 1, "", "", "");
            }

            ArrayList Versions = new ArrayList();

            Versions.Add(callaza_i_clsAddOn.CALLAZA_p_AddOnVersion);
            Versions.Add(callaza_i_clsAddOn.CALLAZA_p_CompanyFileVersion);
            Versions.Add(callaza_i_clsAddOn.CALLAZA_p_CompanySPFileVersion);
            Versions.Add(callaza_i_clsAddOn.CALLAZA_p_CompanyOBFileVersion);
            Versions.Add(callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionReq);
            Versions.Add(callaza_i_clsAddOn.CALLAZA_p_AddOnVersion);
            Versions.Add(callaza_i_clsAddOn.CALLAZA_p_CompanyFileVersion);
            Versions.Add(callaza_i_clsAddOn.CALLAZA_p_CompanySPFileVersion);
            Versions.Add(callaza_i_clsAddOn.CALLAZA_p_CompanyOBFileVersion);
            Versions.Add(callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionReq);

            // Hashtable.Add throws on a duplicate key, so the table is cleared first; without this
            // a second import would fail.
            callaza_i_htWork.Clear();
            callaza_i_htWork.Add("INDEX", "1");
            callaza_i_htWork.Add("MAIN", false);
            callaza_i_htWork.Add("PK", "");
            callaza_i_htWork.Add("ACOD", callaza_i_clsAddOn.CALLAZA_p_AddOnCode );
            callaza_i_htWork.Add("ANAM", callaza_i_clsAddOn.CALLAZA_p_AddOnName );

            // Version entries are filled from the add-on; AVEREX starts empty.
            callaza_i_htWork.Add("AVER" , callaza_i_clsAddOn.CALLAZA_p_AddOnVersion );
            callaza_i_htWork.Add("AVEREX" , "" );

            callaza_i_htWork.Add("TABLE", callaza_i_clsAddOn.CALLAZA_p_TableSEGMXX );
            callaza_i_htWork.Add("BEFORESQL", "" );
            
            // Entries for the company, SP and OB sets start null or 0, while their test results
            // come from the add-on.
            callaza_i_htWork.Add("COMPANY_DS", null );
            callaza_i_htWork.Add("COMPANY_CNT", 0 );
            callaza_i_htWork.Add("COMPANY_OK", callaza_i_clsAddOn.CALLAZA_p_CompanyTestOK );
            callaza_i_htWork.Add("COMPANY_FV", "" );
            
            callaza_i_htWork.Add("SP_DS", null );
            callaza_i_htWork.Add("SP_CNT", 0 );
            callaza_i_htWork.Add("SP_OK", callaza_i_clsAddOn.CALLAZA_p_CompanySPTestOK );
            callaza_i_htWork.Add("SP_FV", "" );
            
            callaza_i_htWork.Add("OB_DS", null );
            callaza_i_htWork.Add("OB_CNT", 0 );
            callaza_i_htWork.Add("OB_OK", callaza_i_clsAddOn.CALLAZA_p_CompanyOBTestOK );
            callaza_i_htWork.Add("OB_FV", "" );
            
            // Code list entries: XML and XSD paths, the record total from above, the test result
            // and the required version. CL_VCLSDT is filled by the worker before deleting, and
            // CL_VCLSAL starts null.
            callaza_i_htWork.Add("CL_XML", callaza_l_sXMLFile );
            callaza_i_htWork.Add("CL_XSD", callaza_l_sXSDFile );
            callaza_i_htWork.Add("CL_CNT", callaza_l_iCLCnt );
            callaza_i_htWork.Add("CL_OK", callaza_i_clsAddOn.CALLAZA_p_CompanyCLTestOK );
            callaza_i_htWork.Add("CL_FV", callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionReq );
            callaza_i_htWork.Add("CL_VCLSDT", null );
            callaza_i_htWork.Add("CL_VCLSAL", null);

            // UDF file paths and row count; a count of 0 makes CALLAZA_m_FillCodeList skip the UDF
            // phase.
            callaza_i_htWork.Add("CL_UDFXML", callaza_l_sCLUdfXMLFile );
            callaza_i_htWork.Add("CL_UDFXSD", callaza_l_sCLUdfXSDFile );
            callaza_i_htWork.Add("CL_UDFCNT", callaza_l_iUdfCnt );
            
            callaza_i_htWork.Add("ACTION", "" );
            callaza_i_htWork.Add("AKT" , "" );
            callaza_i_htWork.Add("OK" , false );
            callaza_i_htWork.Add("VERSIONS", Versions );
            callaza_i_htWork.Add("VER2007", null );
            callaza_i_htWork.Add("CLASS", callaza_i_clsAddOn);
            // Validation result, stored as both START and ENABLED for the helpers to read.
            callaza_i_htWork.Add("START", callaza_l_bStart);
            callaza_i_htWork.Add("ENABLED", callaza_l_bStart);
            callaza_i_htWork.Add("MODULES", null);
            
            // Any failed check ends with one summary message, with %par1% replaced by the add-on
            // name.
            if (!callaza_l_bStart)
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResourcesS_05");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName);
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
        }

        /// <summary>
        /// Resets the status text and progress bar for a new run and caches the status edit text
        /// that CALLAZA_m_ProgressMessage needs. It clears callaza_i_bFirstTime and captions item
        /// "3" "OK", so the next press closes the form instead of importing again.
        /// </summary>
        private void CALLAZA_m_InitItems()
        {
            try
            {
                callaza_FDIC_sboEPS = (EditText)CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific; 
                callaza_FDIC_sboEPS.String = "";
                
                callaza_i_clsProgressBar.CALLAZA_m_Restore();
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EPB", "");
                callaza_i_bFirstTime = false;

                CALLAZA_p_Items["3"].CALLAZA_p_SboButton.Caption = "OK";
                CALLAZA_m_ModeOk();        
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Worker thread body. It turns off metadata auto refresh for the whole run and loads the
        /// VCLS table into CL_VCLSDT. It then deletes the old code list and fills the new one only
        /// if the delete succeeded. Both phases share one increment counter by reference, so the
        /// progress bar continues instead of restarting. Exceptions become a message box and count
        /// as failure.
        /// </summary>
        private void CALLAZA_m_ThreadImportCodeList()
        {
            bool callaza_l_bCorrect = false;

            // Restored to true in the finally block, so refresh comes back on even if the import
            // throws.
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MetadataAutoRefresh = false;
            try
            {
                int callaza_l_iIncrement = 0;
                // Progress maximum comes from the record total computed during validation.
                int callaza_l_iMaxCounter = CALLAZA_m_ParseInt(callaza_i_htWork["CL_CNT"].ToString());

                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportCodeList_01");
                CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);

                System.Data.DataTable callaza_l_dtVCLS = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetVCLS(callaza_i_clsAddOn.CALLAZA_p_AddOnCode);
                callaza_i_htWork["CL_VCLSDT"] = callaza_l_dtVCLS;

                callaza_l_bCorrect = CALLAZA_m_DeleteCodeList(callaza_i_clsAddOn,  callaza_i_htWork, callaza_l_iMaxCounter, ref callaza_l_iIncrement);

                if (callaza_l_bCorrect)
                {
                    callaza_l_bCorrect = callaza_l_bCorrect && CALLAZA_m_FillCodeList(callaza_i_clsAddOn,  callaza_i_htWork, callaza_l_iMaxCounter, ref callaza_l_iIncrement);
                }
            }
            catch (Exception exc)
            {
                callaza_l_bCorrect = false;
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
            }
            finally
            {
                // close the log file
                if (callaza_l_bCorrect)
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportCodeList_02");
                    CALLAZA.Base.UpgradeLog.CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, "\r\n" + callaza_i_sErrMsg);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportCodeList_03");
                    CALLAZA.Base.UpgradeLog.CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, "\r\n" + callaza_i_sErrMsg);
                    callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n" + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportCodeList_04");
                    callaza_i_sErrMsg = callaza_i_sErrMsg + callaza_i_sLogFile;

                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                CALLAZA_m_CloseLog();
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MetadataAutoRefresh = true;
                // Clearing the flag last lets the form close only after the log is closed and
                // refresh is restored.
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Creates a new code list helper that writes into the shared log and sets it up with the
        /// localized texts. It subscribes to its delete progress and deletes the existing rows. The
        /// table name prefix is "U_" + second prefix (or the first prefix when the second is empty)
        /// + "CALLAZA". For example, an empty second prefix and first prefix "ABC" give
        /// "U_ABCCALLAZA". The finally block always unsubscribes and drops the helper.
        /// </summary>
        private bool CALLAZA_m_DeleteCodeList(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
        {
            bool callaza_l_bBack = false;            
            this.callaza_i_clsCodeListSQL = null;
            
            try
            {                
                this.callaza_i_clsCodeListSQL = new CALLAZA_CodeListSQL( callaza_a_clsAddSegm, CALLAZA_p_SboCompany, ref callaza_i_swLog);
                this.callaza_i_clsCodeListSQL.CALLAZA_p_Storno = false;
                this.callaza_i_clsCodeListSQL.CALLAZA_p_ProcessMessageWidth = this.callaza_i_iProcessMessageWidth;
                this.callaza_i_clsCodeListSQL.CALLAZA_p_GenOK = this.callaza_i_sGenOK;
                this.callaza_i_clsCodeListSQL.CALLAZA_p_GenChyba = this.callaza_i_sGenChyba;
                this.callaza_i_clsCodeListSQL.CALLAZA_p_GenStorno = this.callaza_i_sStorno;
                this.callaza_i_clsCodeListSQL.callaza_Deleting += new callaza_DeletingEventHandler(CALLAZA_m_OnDeletingCL);
                callaza_l_bBack = this.callaza_i_clsCodeListSQL.CALLAZA_m_DeleteCodeListFromSQL(callaza_a_htTemp, "U_" + ((callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace2 != "")? callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace2 : callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace) + "CALLAZA" , "CALLAZA", callaza_a_iMaxCounter, ref callaza_a_iIncrementCount);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (( this.callaza_i_clsCodeListSQL) != null)
                {
                    // Removing a new delegate with the same target and method detaches the handler
                    // attached above, because delegates compare by target and method.
                    this.callaza_i_clsCodeListSQL.callaza_Deleting -= new callaza_DeletingEventHandler(CALLAZA_m_OnDeletingCL);
                    this.callaza_i_clsCodeListSQL = null;
                }
                System.GC.Collect();
            }

            return callaza_l_bBack;
        }

        /// <summary>
        /// Inserts the new code list through a new helper. Only if that succeeds and the UDF file
        /// had rows does it run the UDF processor, whose result then becomes the return value. Both
        /// helpers share the log writer and the running progress counter. The finally block
        /// unsubscribes both handlers, whichever phases ran.
        /// </summary>
        private bool CALLAZA_m_FillCodeList(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
        {
            bool callaza_l_bBack = true;            
            this.callaza_i_clsCodeListSQL = null;
            this.callaza_i_clsUdfProcessor = null;

            try
            {
                this.callaza_i_clsCodeListSQL = new CALLAZA.Base.CodeListSql.CALLAZA_CodeListSQL(callaza_a_clsAddSegm, CALLAZA_p_SboCompany, ref callaza_i_swLog);
                this.callaza_i_clsCodeListSQL.CALLAZA_p_Storno = false;
                this.callaza_i_clsCodeListSQL.CALLAZA_p_ProcessMessageWidth = this.callaza_i_iProcessMessageWidth;
                this.callaza_i_clsCodeListSQL.CALLAZA_p_GenOK = this.callaza_i_sGenOK;
                this.callaza_i_clsCodeListSQL.CALLAZA_p_GenChyba = this.callaza_i_sGenChyba;
                this.callaza_i_clsCodeListSQL.CALLAZA_p_GenStorno = this.callaza_i_sStorno;
                this.callaza_i_clsCodeListSQL.callaza_Inserting += new CALLAZA.Base.CodeListSql.callaza_InsertingEventHandler(CALLAZA_m_OnInsertingCL);
                callaza_l_bBack = this.callaza_i_clsCodeListSQL.CALLAZA_m_InsertCodeListToSQL(callaza_a_htTemp, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount);
                
                // CL_UDFCNT was stored as a boxed int, so the direct cast works.
                if (callaza_l_bBack && (int)callaza_a_htTemp["CL_UDFCNT"] > 0)
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FillCodeList_01");
                    CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);

                    this.callaza_i_clsUdfProcessor = new CALLAZA.Base.UdfProcessor.CALLAZA_UdfProcessor(callaza_a_clsAddSegm.CALLAZA_p_Bussiness, ref callaza_i_swLog);
                    this.callaza_i_clsUdfProcessor.CALLAZA_p_Storno = false;
                    this.callaza_i_clsUdfProcessor.CALLAZA_p_ProcessMessageWidth = this.callaza_i_iProcessMessageWidth;
                    this.callaza_i_clsUdfProcessor.CALLAZA_p_GenOK = this.callaza_i_sGenOK;
                    this.callaza_i_clsUdfProcessor.CALLAZA_p_GenChyba = this.callaza_i_sGenChyba;
                    this.callaza_i_clsUdfProcessor.CALLAZA_p_GenStorno = this.callaza_i_sStorno;

                    this.callaza_i_clsUdfProcessor.callaza_Inserting += new CALLAZA.Base.UdfProcessor.callaza_InsertingEventHandler(CALLAZA_m_OnInsertingUDF);
                    callaza_l_bBack = this.callaza_i_clsUdfProcessor.CALLAZA_m_StartUdfProcessing(callaza_a_htTemp, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if ((this.callaza_i_clsUdfProcessor) != null)
                {
                    this.callaza_i_clsUdfProcessor.callaza_Inserting -= new CALLAZA.Base.UdfProcessor.callaza_InsertingEventHandler(CALLAZA_m_OnInsertingUDF);
                    this.callaza_i_clsUdfProcessor = null;
                }

                if (( this.callaza_i_clsCodeListSQL) != null)
                {
                    this.callaza_i_clsCodeListSQL.callaza_Inserting -= new CALLAZA.Base.CodeListSql.callaza_InsertingEventHandler(CALLAZA_m_OnInsertingCL);
                    this.callaza_i_clsCodeListSQL = null;
                }

                System.GC.Collect();
            }

            return callaza_l_bBack;
        }

        /// <summary>
        /// Runs on the worker thread whenever the helper reports delete progress, copying its
        /// maximum and current values into the progress bar and redrawing it.
        /// </summary>
        private void CALLAZA_m_OnDeletingCL(object sender, CALLAZA_DeletingEventArgs callaza_EventArgs)
        {
            try
            {
                this.callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_DeletingProgressMaxValue;
                this.callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_DeletingProgressCurrentValue ;
                this.callaza_i_clsProgressBar.CALLAZA_m_Refresh();
                string temp1 = callaza_EventArgs.CALLAZA_p_DeletingCurrentObject;
                string temp2 = callaza_EventArgs.CALLAZA_p_DeletingCurrentMessage;
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                callaza_EventArgs = null;
                sender = null;
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Insert progress handler for the code list helper; it updates the same progress bar as
        /// the delete phase.
        /// </summary>
        private void CALLAZA_m_OnInsertingCL(object sender, CALLAZA.Base.CodeListSql.CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            try
            {
                this.callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                this.callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
                this.callaza_i_clsProgressBar.CALLAZA_m_Refresh();
                string temp1 = callaza_EventArgs.CALLAZA_p_InsertingCurrentObject;
                string temp2 = callaza_EventArgs.CALLAZA_p_InsertingCurrentMessage;
                int temp3 = callaza_EventArgs.CALLAZA_p_InsertingTableRowsCount;
                int temp4 = callaza_EventArgs.CALLAZA_p_InsertingTableCurrentRow;
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                callaza_EventArgs = null;
                sender = null;
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Progress handler for the UDF processor; it keeps the same bar moving during the UDF
        /// phase.
        /// </summary>
        private void CALLAZA_m_OnInsertingUDF(object sender, CALLAZA.Base.UdfProcessor.CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            try
            {
                this.callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                this.callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
                this.callaza_i_clsProgressBar.CALLAZA_m_Refresh();
                string temp1 = callaza_EventArgs.CALLAZA_p_InsertingCurrentObject;
                string temp2 = callaza_EventArgs.CALLAZA_p_InsertingCurrentMessage;
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                callaza_EventArgs = null;
                sender = null;
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Writes the text into the status field; callaza_FDIC_sboEPS must already be set by
        /// CALLAZA_m_InitItems.
        /// </summary>
        private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
        {
            callaza_FDIC_sboEPS.String = callaza_a_sMessage;
        }
        #endregion

        #region Common
        /// <summary>
        /// Reads the company's last error and formats it as "ErrorCode: n; Description: text".
        /// </summary>
        private string CALLAZA_m_CompanyGetLastErrorMessage()
        {
            string callaza_l_sResult = "";

            Int32 l_iErrCode;
            string l_sErrDescription;

            CALLAZA_p_SboCompany.GetLastError(out l_iErrCode, out l_sErrDescription);

            callaza_l_sResult = "ErrorCode: " + l_iErrCode.ToString() + "; Description: " + l_sErrDescription;

            return callaza_l_sResult;
        }

        /// <summary>
        /// Integer overload: converts the number to text and pads it the same way.
        /// </summary>
        private string CALLAZA_m_DoplnNaPocetZnakov(int callaza_a_iInputValue, int callaza_a_iPocetZnakov)
        {
            return CALLAZA_m_DoplnNaPocetZnakov(callaza_a_iInputValue.ToString(), callaza_a_iPocetZnakov);
        }

        /// <summary>
        /// Adds leading zeros until the trimmed length reaches the requested width. Example: "42"
        /// with width 5 gives "00042". The zeros go in front of the untrimmed input, so " 42 " with
        /// width 5 gives "000 42 ". Input already as long as the width or longer is returned
        /// unchanged, and null input throws.
        /// </summary>
        private string CALLAZA_m_DoplnNaPocetZnakov(string callaza_a_sInputString, int callaza_a_iPocetZnakov)
        {
            string callaza_l_sResult = "";

            try
            {
                int callaza_l_iVstupRetazcaPocetZnakov = callaza_a_sInputString.Trim().Length;
                int callaza_l_iRozdielDlzok = callaza_a_iPocetZnakov - callaza_l_iVstupRetazcaPocetZnakov;
                string callaza_l_sNuly = "";

                if (callaza_l_iRozdielDlzok > 0)
                {
                    for (int i = 1; i <= callaza_l_iRozdielDlzok; i++)
                    {
                        callaza_l_sNuly = callaza_l_sNuly + "0";
                    }

                    callaza_l_sResult = callaza_l_sNuly + callaza_a_sInputString;
                }
                else
                {
                    callaza_l_sResult = callaza_a_sInputString;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return callaza_l_sResult;
        }
        #endregion

        #region Log
        /// <summary>
        /// With true it builds a new log path in the reports directory ("FDIC_" + add-on code + "_"
        /// + date + "_" + time + ".log"), overwrites any file there and writes a connection header.
        /// With false it reopens the held path for appending. The flush puts the header on disk at
        /// once. On failure it shows a message, clears the path and writer and returns false, so no
        /// import thread starts.
        /// </summary>
        private bool CALLAZA_m_CreateLog(bool callaza_a_bCreate)
        {
            bool callaza_l_bResult = false;

            try
            {
                if (callaza_a_bCreate)
                {

                    callaza_i_sLogFile = callaza_i_clsAddOn.CALLAZA_p_MainAddOn.CALLAZA_p_ReportsDirectoryPath;
                    callaza_i_sLogFile = callaza_i_sLogFile + "FDIC_" + callaza_i_clsAddOn.CALLAZA_p_AddOnCode;
                    callaza_i_sLogFile = callaza_i_sLogFile + "_" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                    callaza_i_sLogFile = callaza_i_sLogFile + "_" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentTimeForSQL();
                    callaza_i_sLogFile = callaza_i_sLogFile + ".log";

                    callaza_i_swLog = new StreamWriter(callaza_i_sLogFile, false, System.Text.Encoding.UTF8);

                    callaza_i_swLog.WriteLine("This Log File        = " + callaza_i_sLogFile);
                    callaza_i_swLog.WriteLine("Add-on Name          = " + callaza_i_clsAddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName);
                    callaza_i_swLog.WriteLine("Localization         = " + callaza_i_clsAddOn.CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq);
                    callaza_i_swLog.WriteLine("Company Name         = " + this.CALLAZA_p_SboCompany.CompanyName);
                    callaza_i_swLog.WriteLine("Server Type          = " + this.CALLAZA_p_SboCompany.DbServerType.ToString());
                    callaza_i_swLog.WriteLine("Server Name          = " + this.CALLAZA_p_SboCompany.Server);
                    callaza_i_swLog.WriteLine("User DB              = " + this.CALLAZA_p_SboCompany.DbUserName);
                    callaza_i_swLog.WriteLine("UseTrusted           = " + this.CALLAZA_p_SboCompany.UseTrusted.ToString());
                    callaza_i_swLog.WriteLine("Database             = " + this.CALLAZA_p_SboCompany.CompanyDB);
                    callaza_i_swLog.WriteLine("Company Version      = " + this.CALLAZA_p_SboCompany.Version.ToString());
                    callaza_i_swLog.WriteLine("User SAP             = " + this.CALLAZA_p_SboCompany.UserName);
                   
                }
                else
                {
                    callaza_i_swLog = new StreamWriter(callaza_i_sLogFile, true, System.Text.Encoding.UTF8);
                }

                callaza_i_swLog.Flush();

                callaza_l_bResult = true;
            }
            catch (Exception exc)
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateLog_01");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_i_sLogFile + "\r\n" + exc.Message, 1, "", "", "");
                callaza_i_sLogFile = "";
                callaza_i_swLog = null;
            }
            return callaza_l_bResult;
         }

         /// <summary>
         /// Flushes and releases the writer and clears the path, so the next import creates a new
         /// log file. If closing fails, the error is shown and the writer reference is dropped
         /// anyway.
         /// </summary>
         private void CALLAZA_m_CloseLog()
         {
             try
             {
                 if ( callaza_i_swLog != null)
                 {
                    callaza_i_swLog.Flush();
                    callaza_i_swLog.Close();
                    callaza_i_swLog.Dispose();
                    callaza_i_swLog = null;
                    callaza_i_sLogFile = "";
                 }
             }
             catch (Exception exc) 
             {
                 callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sFormName, "CALLAZA_m_CloseLog_01");
                 CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + exc.Message, 1, "", "", "");
                 callaza_i_swLog = null;
             }
         }
        #endregion
    }
}
