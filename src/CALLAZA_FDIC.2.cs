/*
 * Drives a form that imports code lists from an XML file the user picks into the company database,
 * showing progress and the result. The browse button picks the file on a separate STA thread. The
 * first press of button "3" checks the file against the required localization and version, fills
 * the shared work table callaza_i_htWork with paths, counts and versions, opens a log and starts
 * an import thread; later presses close the form. The import thread deletes existing code-list
 * data and, only if that succeeds, inserts code lists and then UDF rows, feeding the progress bar
 * through events. While either worker thread runs, callaza_i_bThread is set and the form cannot
 * close.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Threading;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.CodeListSql;
using CALLAZA.Base.UpgradeLog;
using CALLAZA.Base.UdfProcessor;
using System.Collections;

#pragma warning disable IDE1006, IDE0079

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FDIC : CALLAZA.Base.Form.CALLAZA_Form
    {

        /// <summary>
        /// Status text field, bound in CALLAZA_m_InitItems. CALLAZA_m_ProgressMessage writes to it
        /// and would fail if called before that binding.
        /// </summary>
        EditText callaza_FDIC_sboEPS;

        /// <summary>
        /// Sets up the per-form state and loads, from the add-on's message table, the three texts
        /// that are later handed to the code-list and UDF processors: OK, error and storno.
        /// </summary>
        public CALLAZA_FDIC(CALLAZA.INTRASTAT.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {

            callaza_i_sFormName = "CALLAZA_FDIC";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_htResize = new Hashtable();
            callaza_i_htWork = new Hashtable();
            // True until the first press of button "3". That press runs the import, and
            // CALLAZA_m_InitItems then clears the flag, so the same button closes the form
            // afterwards.
            callaza_i_bFirstTime = true;
            callaza_i_sLogFile = "";
            callaza_i_sMessageIdent = "";

            callaza_i_sGenOK = "";
            callaza_i_sGenChyba = "";
            callaza_i_sStorno = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // These three texts are copied into each CALLAZA_CodeListSQL and CALLAZA_UdfProcessor
            // created during the import.
            callaza_i_sGenOK = callaza_i_clsAddOn.CALLAZA_p_AddOnCode.CALLAZA_m_GetErrMsgForm(callaza_i_sFormName, "CALLAZA_FDIC_02");
            callaza_i_sGenChyba = callaza_i_clsAddOn.CALLAZA_p_AddOnCode.CALLAZA_m_GetErrMsgForm(callaza_i_sFormName, "CALLAZA_FDIC_04");
            // The storno text starts with a line break, so it appends to whatever message precedes
            // it.
            callaza_i_sStorno = "\r\n" + callaza_i_clsAddOn.CALLAZA_p_AddOnCode.CALLAZA_m_GetErrMsgForm(callaza_i_sFormName, "CALLAZA_FDIC_05");

        }

        /// <summary>
        /// Hides the base property with the INTRASTAT add-on type. The cast throws if the form was
        /// built with an add-on of another type.
        /// </summary>
        public new CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return (CALLAZA_AddOn)callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Same pattern for the business object: it casts the add-on's business instance to the
        /// INTRASTAT-specific class.
        /// </summary>
        public new CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return (CALLAZA_Bussiness)callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Keeps the layout anchored on resize. The first event only records offsets from the right
        /// and bottom edges; every later event places items from those offsets. Errors are
        /// swallowed, and the base handler runs in finally either way.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // callaza_i_bResize is set only after every offset is recorded, so the replay
                // branch never reads a missing key.
                if (callaza_i_bResize)
                {
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Top = (int)callaza_i_htResize["CALLAZA_LC_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Left = (int)callaza_i_htResize["CALLAZA_LC_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BC").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Top;
                    // Keeps the browse button a fixed distance from the right edge. Example: with
                    // ClientWidth 600 and the button Left at 520, 80 is stored; at width 800 the
                    // button moves to Left 720.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BC").Left = CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_BC_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EC").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Top;
                    // The file path field starts at the label's right edge and stretches up to the
                    // browse button, so it takes up all the width the resize gains.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EC").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EC").Width = CALLAZA_p_SboForm.Items.Item("CALLAZA_BC").Left - CALLAZA_p_SboForm.Items.Item("CALLAZA_EC").Left;
                    // The status field and progress bar keep their recorded distance from the
                    // bottom edge, and their width shrinks or grows with the form.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_EPS_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Left;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Width = CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_EPS_W"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_EPB_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Left;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Width = CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_EPS_W"];
                }
                else
                {
                    // First resize: store each item's distance from the left and top, or from the
                    // right and bottom, as the case may be. Hashtable.Add throws on a key that is
                    // already present, and the catch below swallows it.
                    callaza_i_htResize.Add("CALLAZA_LC_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Top);
                    callaza_i_htResize.Add("CALLAZA_LC_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LC").Left);
                    // Stores the button's distance from the right edge (ClientWidth minus Left),
                    // not its absolute Left value.
                    callaza_i_htResize.Add("CALLAZA_BC_L", CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_SboForm.Items.Item("CALLAZA_BC").Left);
                    callaza_i_htResize.Add("CALLAZA_EPS_W", CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Width);
                    callaza_i_htResize.Add("CALLAZA_EPS_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Top);
                    callaza_i_htResize.Add("CALLAZA_EPB_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Top);
                    // From here on, resizes take the replay branch above.
                    callaza_i_bResize = true;
                }
            }
            catch
            {
            }
            finally
            {
                // Runs in finally, so the base form always sees the event, even when the layout
                // code fails.
                base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Dispatches button presses after the client has handled them. Exceptions from the import
        /// setup are swallowed here, so a failed validation or an unreadable file leaves the form
        /// open without an error box from this method.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_BC":
                        CALLAZA_m_SetFile();
                        break;
                    // Button "3" does two jobs: it starts the import on the first press and closes
                    // the form on later presses.
                    case "3":
                        // If CALLAZA_m_InitializeResourcesS throws before CALLAZA_m_InitItems
                        // runs, callaza_i_bFirstTime stays true, and the next press tries the
                        // import again.
                        if (callaza_i_bFirstTime)
                        {
                            CALLAZA_m_ImportCodeList();
                        }
                        else
                        {
                            // Reached only after CALLAZA_m_InitItems has relabelled the button
                            // "OK". Closing still goes through
                            // CALLAZA_m_FORM_CLOSE_BeforeActionTRUE, which refuses while the
                            // import thread runs.
                            CALLAZA_p_SboForm.Close();
                        }
                        break;
                    default:
                        break;
                }
            }
            catch
            {
            }
            finally
            {
                // Calls the base handler whatever the switch did, including after a swallowed
                // exception.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Vetoes the close in the before-action phase. When BubbleEvent comes back false, the base
        /// handler is skipped and the client cancels the close.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {

            // Closing is blocked while the file-dialog thread or the import thread runs. Both
            // set the flag.
            BubbleEvent = !callaza_i_bThread;
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }  

        }

        /// <summary>
        /// Form-specific setup runs before the base load logic.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {

            // Throws on failure, so a problem in the setup stops the base load step from running.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();

        }

        /// <summary>
        /// Turns off all six toolbar icons this form controls, binds the progress bar to item
        /// CALLAZA_EPB and puts the form in OK mode.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {

                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The progress bar object is used by all three event handlers below, so it has to
                // exist before any import starts.
                callaza_i_clsProgressBar = new CALLAZA_ProgressBar(CALLAZA_p_SboForm, "CALLAZA_EPB");
                CALLAZA_m_ModeOk();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Opens the file chooser without blocking the UI event handler. The worker runs
        /// CALLAZA_m_ThreadSetFile.
        /// </summary>
        private void CALLAZA_m_SetFile()
        {

            try
            {
                Thread tSetFile = new Thread(new ThreadStart(CALLAZA_m_ThreadSetFile));
                // The worker must be single-threaded apartment, the apartment model that Windows
                // file dialogs require. A default thread would be multithreaded apartment.
                tSetFile.SetApartmentState(ApartmentState.STA);
                tSetFile.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs on the STA worker. It shows the open dialog filtered to XML, starting in the
        /// add-on's code-list directory, and writes the chosen path into field CALLAZA_EC, where
        /// CALLAZA_m_InitializeResourcesS reads it later.
        /// </summary>
        private void CALLAZA_m_ThreadSetFile()
        {

            try
            {
                // Set on the worker, so the form may still be closed in the short moment between
                // Start and this line.
                callaza_i_bThread = true;

                callaza_i_sErrMsg = callaza_i_clsAddOn.CALLAZA_p_AddOnCode.CALLAZA_m_GetErrMsgForm(callaza_i_sFormName, "CALLAZA_m_SetFile_01");
                // The dialog's title text comes from the message table; its result becomes the
                // content of the path field.
                string callaza_l_sFilterString = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_CodeListDirectoryPath, callaza_i_sErrMsg, "XML");
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EC", callaza_l_sFilterString);
                // Sends an End keystroke to the client right after the path is written into the
                // field.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SendKeys("{END}");

            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Cleared in finally, so a failed dialog never leaves the form unable to close.
                callaza_i_bThread = false;
            }

        }

        /// <summary>
        /// Runs the first-press sequence in order: validate and fill the work table, reset the
        /// status items and button, open the log, and only then start the import thread.
        /// </summary>
        private void CALLAZA_m_ImportCodeList()
        {
            try
            {

                // Throws on an unreadable XML or schema file. The exception propagates to the
                // item-pressed handler before CALLAZA_m_InitItems runs.
                CALLAZA_m_InitializeResourcesS();
                // Must run before the thread starts, because it binds callaza_FDIC_sboEPS, which
                // CALLAZA_m_ProgressMessage writes to.
                CALLAZA_m_InitItems();

                // An empty log name means no log is open yet, so a new file is created; otherwise
                // the existing file is reopened for appending. If the log can't be opened, no
                // thread starts and callaza_i_bThread stays false.
                if (CALLAZA_m_CreateLog(callaza_i_sLogFile == ""))
                {
                    Thread tImportCodeList = new Thread(new ThreadStart(CALLAZA_m_ThreadImportCodeList));
                    // The flag is raised before Start, so no close can slip in before the thread
                    // begins. The thread itself clears it in its finally block.
                    callaza_i_bThread = true;
                    tImportCodeList.Start();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Checks the chosen XML file and fills callaza_i_htWork for the import. The readiness
        /// result reaches the import only through the "START" and "ENABLED" entries; the thread is
        /// started in either case. If the required code-list version is empty, no file is read,
        /// readiness stays true and the path entries stay empty.
        /// </summary>
        private void CALLAZA_m_InitializeResourcesS()
        {

            DataSet callaza_l_dsXXXX = null;
            string callaza_l_sVersionXML = "";
            int callaza_l_iCountRecordsInXML = 0;
            int callaza_l_iCountRecordsInUdfXML = 0;
            bool callaza_l_bReady = true;

            string callaza_l_sInputFile = "";
            string callaza_l_sSchemaFile = "";
            string callaza_l_sInputUdfFile = "";
            string callaza_l_sSchemaUdfFile = "";

            // Without a passing code-list test, the file is not opened at all. Readiness is false,
            // and the message shows the version stored under CALLAZA_p_CompanyCLVersionEx.
            if (callaza_i_clsAddOn.CALLAZA_p_CompanyCLTestOK)
            {
                if (callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionReq != "")
                {
                    // Definície sa nachádzajú v Field-e
                    callaza_l_sInputFile = CALLAZA_p_Items.Item("CALLAZA_EC").CALLAZA_p_ValueConverted;

                    // A missing or empty path takes the else branch, which clears readiness and
                    // shows message _01 with the path.
                    if (System.IO.File.Exists(callaza_l_sInputFile))
                    {
                        callaza_l_dsXXXX = new DataSet();
                        // This first read uses no schema. It serves only to inspect table names,
                        // columns and the first row before the typed reload below.
                        callaza_l_dsXXXX.ReadXml(callaza_l_sInputFile);

                        // If the file lacks either table, the needed columns or any CodeList row,
                        // the ready flag is cleared. The CLC or Version taken from the first
                        // CodeList row can also stop the import here.
                        callaza_l_bReady = false;
                        if (callaza_l_dsXXXX.Tables.Contains("CodeList") && callaza_l_dsXXXX.Tables.Contains("SubCodeList"))
                        {

                            if (callaza_l_dsXXXX.Tables["CodeList"].Columns.Contains("CLC") && callaza_l_dsXXXX.Tables["CodeList"].Columns.Contains("Version"))
                            {
                                if (callaza_l_dsXXXX.Tables["CodeList"].Rows.Count > 0)
                                {

                                    callaza_l_bReady = true;
                                    string callaza_l_sLocalization = callaza_l_dsXXXX.Tables["CodeList"].Rows[0]["CLC"].ToString();
                                    callaza_l_sVersionXML = callaza_l_dsXXXX.Tables["CodeList"].Rows[0]["Version"].ToString();

                                    // Only the first CodeList row is checked. Its CLC must match
                                    // the main add-on's required localization (else message _02),
                                    // and its Version must match the company's required version
                                    // (else message _03).
                                    if (callaza_l_sLocalization == CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq)
                                    {
                                        if (callaza_l_sVersionXML == callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionReq)
                                        {
                                            callaza_l_sSchemaFile = CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CodeList_" + CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension;

                                            // Reloads the same file into a fresh DataSet with the
                                            // localization's schema applied first, so columns get
                                            // the types the schema defines.
                                            callaza_l_dsXXXX.Dispose();
                                            callaza_l_dsXXXX = null;
                                            callaza_l_dsXXXX = new DataSet();
                                            callaza_l_dsXXXX.ReadXmlSchema(callaza_l_sSchemaFile);
                                            callaza_l_dsXXXX.ReadXml(callaza_l_sInputFile);

                                            foreach (System.Data.DataTable callaza_l_dtCodeListTable in callaza_l_dsXXXX.Tables)
                                            {
                                                if (callaza_l_dtCodeListTable.TableName == "SubCodeList")
                                                {

                                                    foreach (DataRow callaza_l_drCodeListRow in callaza_l_dtCodeListTable.Rows)
                                                    {

                                                        string callaza_l_sNamespaceKey1 = callaza_l_drCodeListRow["SboTable"].ToString();

                                                        // A SubCodeList row counts only if its SboTable
                                                        // contains the first namespace prefix, or the second
                                                        // prefix when that prefix is not empty. An empty
                                                        // second prefix is never searched for, since
                                                        // IndexOf("") would always return 0.
                                                        if (callaza_l_sNamespaceKey1.IndexOf(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace) != -1 || (CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace2 != "" ? callaza_l_sNamespaceKey1.IndexOf(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace2) != -1 : false))
                                                        {
                                                            // Each counted row adds its Records value plus one.
                                                            // Example: matching rows with Records 10 and 5 give
                                                            // CL_CNT = 11 + 6 = 17. This total is the maximum
                                                            // handed to the delete, insert and UDF phases.
                                                            callaza_l_iCountRecordsInXML += CALLAZA_m_ParseInt(callaza_l_drCodeListRow["Records"].ToString()) + 1;
                                                        }

                                                    }

                                                }

                                            }

                                        }
                                        else
                                        {
                                            callaza_l_bReady = false;
                                            callaza_i_sErrMsg = callaza_i_clsAddOn.CALLAZA_p_AddOnCode.CALLAZA_m_GetErrMsgForm(callaza_i_sFormName, "CALLAZA_m_InitializeResourcesS_03");
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + callaza_l_sInputFile, 1, "", "", "");

                                        }
                                    }
                                    else
                                    {
                                        callaza_l_bReady = false;
                                        callaza_i_sErrMsg = callaza_i_clsAddOn.CALLAZA_p_AddOnCode.CALLAZA_m_GetErrMsgForm(callaza_i_sFormName, "CALLAZA_m_InitializeResourcesS_02");
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + callaza_l_sInputFile, 1, "", "", "");
                                    }

                                }

                            }

                        }
                        callaza_l_dsXXXX.Dispose();
                        callaza_l_dsXXXX = null;
                    }
                    else
                    {
                        callaza_l_bReady = false;
                        callaza_i_sErrMsg = callaza_i_clsAddOn.CALLAZA_p_AddOnCode.CALLAZA_m_GetErrMsgForm(callaza_i_sFormName, "CALLAZA_m_InitializeResourcesS_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + callaza_l_sInputFile, 1, "", "", "");

                    }

                    // The UDF file name is built from the code-list UDF directory, "ComboUdf_",
                    // the required localization and the code-list extension. It is built whether
                    // or not the main file passed its checks.
                    callaza_l_sInputUdfFile = CALLAZA_p_AddOn.CALLAZA_p_CodeListUdfDirectoryPath + "ComboUdf_" + CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + CALLAZA_p_AddOn.CALLAZA_p_CodeListExtension;
                    callaza_l_sSchemaUdfFile = CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "ComboUdf_" + CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension;

                    // A missing UDF file is not an error. CL_UDFCNT then stays 0, and
                    // CALLAZA_m_FillCodeList skips UDF processing.
                    if (System.IO.File.Exists(callaza_l_sInputUdfFile))
                    {
                        callaza_l_dsXXXX = new DataSet();

                        callaza_l_dsXXXX.ReadXmlSchema(callaza_l_sSchemaUdfFile);
                        callaza_l_dsXXXX.ReadXml(callaza_l_sInputUdfFile);

                        // Only rows of table UDF are counted; other tables in the file don't
                        // affect CL_UDFCNT.
                        if (callaza_l_dsXXXX.Tables.Contains("UDF"))
                        {
                            callaza_l_iCountRecordsInUdfXML += callaza_l_dsXXXX.Tables["UDF"].Rows.Count;
                        }
                        callaza_l_dsXXXX.Dispose();
                        callaza_l_dsXXXX = null;
                    }

                }
            }
            else
            {
                // This branch runs when the add-on's code-list test flag is false.
                callaza_l_bReady = false;
                callaza_i_sErrMsg = callaza_i_clsAddOn.CALLAZA_p_AddOnCode.CALLAZA_m_GetErrMsgForm(callaza_i_sFormName, "CALLAZA_m_InitializeResourcesS_04");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionEx, 1, "", "", "");

            }

            // Ten entries: the add-on version and the four company version values, in the same
            // order twice. The list is stored under "VERSIONS".
            ArrayList callaza_l_aVersions = new ArrayList();
            callaza_l_aVersions.Add(callaza_i_clsAddOn.CALLAZA_p_AddOnVersion);
            callaza_l_aVersions.Add(callaza_i_clsAddOn.CALLAZA_p_CompanyFileVersion);
            callaza_l_aVersions.Add(callaza_i_clsAddOn.CALLAZA_p_CompanySPFileVersion);
            callaza_l_aVersions.Add(callaza_i_clsAddOn.CALLAZA_p_CompanyOBFileVersion);
            callaza_l_aVersions.Add(callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionReq);
            callaza_l_aVersions.Add(callaza_i_clsAddOn.CALLAZA_p_AddOnVersion);
            callaza_l_aVersions.Add(callaza_i_clsAddOn.CALLAZA_p_CompanyFileVersion);
            callaza_l_aVersions.Add(callaza_i_clsAddOn.CALLAZA_p_CompanySPFileVersion);
            callaza_l_aVersions.Add(callaza_i_clsAddOn.CALLAZA_p_CompanyOBFileVersion);
            callaza_l_aVersions.Add(callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionReq);

            // The table is emptied before refilling, because Hashtable.Add throws on keys left
            // over from an earlier call.
            callaza_i_htWork.Clear();
            callaza_i_htWork.Add("INDEX", "1");                                     //Pocitadlo subor1,subor2...suborn
            callaza_i_htWork.Add("MAIN", false);                                    //bola uz vybrata hlavna definicia
            callaza_i_htWork.Add("PK", "");                                         //cast PK v rámci hlavnej definicie

            callaza_i_htWork.Add("ACOD", callaza_i_clsAddOn.CALLAZA_p_AddOnCode);           //Add-on kód
            callaza_i_htWork.Add("ANAM", callaza_i_clsAddOn.CALLAZA_p_AddOnName);           //Add-on názov
            callaza_i_htWork.Add("AVER", callaza_i_clsAddOn.CALLAZA_p_AddOnVersion);        //Add-on verzia
            callaza_i_htWork.Add("AVEREX", "");                                      //Add-on verzia Ex
            callaza_i_htWork.Add("TABLE", callaza_i_clsAddOn.CALLAZA_p_TableSEGMXX);        //Add-on @SEGMXX tabulka
            callaza_i_htWork.Add("BEFORESQL", "");                                  //Sql before start

            callaza_i_htWork.Add("COMPANY_DS", null);                               //FileCompany Dataset
            callaza_i_htWork.Add("COMPANY_CNT", 0);                                 //FileCompany
            callaza_i_htWork.Add("COMPANY_OK", callaza_i_clsAddOn.CALLAZA_p_CompanyTestOK);                          //Test obsahu FileCompany
            callaza_i_htWork.Add("COMPANY_FV", "");                                 //FileCompany verzie

            callaza_i_htWork.Add("SP_DS", null);                                    //FileCompany Dataset
            callaza_i_htWork.Add("SP_CNT", 0);                                      //FileCompanySP
            callaza_i_htWork.Add("SP_OK", callaza_i_clsAddOn.CALLAZA_p_CompanySPTestOK);                             //Test obsahu FileCompanySP
            callaza_i_htWork.Add("SP_FV", "");                                      //FileCompanySP verzie

            callaza_i_htWork.Add("OB_DS", null);                                    //FileCompany Dataset
            callaza_i_htWork.Add("OB_CNT", 0);                                      //FileCompanyOB
            callaza_i_htWork.Add("OB_OK", callaza_i_clsAddOn.CALLAZA_p_CompanyOBTestOK);                             //Test obsahu FileCompanyOB
            callaza_i_htWork.Add("OB_FV", "");                                      //FileCompanyOB verzie

            // CL_XML and CL_XSD hold the paths used during validation; they stay empty when the
            // file was rejected before the schema step.
            callaza_i_htWork.Add("CL_XML", callaza_l_sInputFile);                       //XML s číselníkmi
            callaza_i_htWork.Add("CL_XSD", callaza_l_sSchemaFile);                      //Schéma pre XML s číselníkmi
            // Stored as a boxed int. The import thread reads it back through ToString and
            // CALLAZA_m_ParseInt, while CALLAZA_m_FillCodeList unboxes CL_UDFCNT directly with
            // (int).
            callaza_i_htWork.Add("CL_CNT", callaza_l_iCountRecordsInXML);               //Počet záznamov v XML s číselníkmi
            callaza_i_htWork.Add("CL_OK", callaza_i_clsAddOn.CALLAZA_p_CompanyCLTestOK);                             //Test obsahu XML s číselníkmi
            callaza_i_htWork.Add("CL_FV", callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionReq);                         //XML s číselníkmi verzie
            callaza_i_htWork.Add("CL_VCLSDT", null);                                //Repozitár platných verzií číselníkov
            callaza_i_htWork.Add("CL_VCLSAL", null);

            callaza_i_htWork.Add("CL_UDFXML", callaza_l_sInputUdfFile);                 //XML s UDF k číselníkom
            callaza_i_htWork.Add("CL_UDFXSD", callaza_l_sSchemaUdfFile);                //Schéma pre XML s UDF k číselníkom
            // Count of UDF rows; a value above 0 is what turns on the UDF phase after the
            // code-list insert.
            callaza_i_htWork.Add("CL_UDFCNT", callaza_l_iCountRecordsInUdfXML);         //Počet záznamov v XML s UDF k číselníkom

            callaza_i_htWork.Add("ACTION", "");                                     //Akcia segm => segp => segz
            callaza_i_htWork.Add("AKT", "");                                        //Aktuálna akcia
            callaza_i_htWork.Add("OK", false);                                      //Definícia správna, alebo nie
            callaza_i_htWork.Add("VERSIONS", callaza_l_aVersions);                      //Verzie
            callaza_i_htWork.Add("VER2007", null);                                  //Definícia verzia2007

            callaza_i_htWork.Add("CLASS", callaza_i_clsAddOn);                          //Class
            // Readiness is stored twice, under "START" and "ENABLED"; nothing else in this method
            // changes it after this point.
            callaza_i_htWork.Add("START", callaza_l_bReady);                            //Startovať definíciu
            callaza_i_htWork.Add("ENABLED", callaza_l_bReady);                          //Povoliť zaškrtávanie definície
            callaza_i_htWork.Add("MODULES", null);                                  //Zozn. inštalovaných modulov

            // A single summary message naming the add-on follows whatever specific message an
            // earlier branch already showed.
            if (!callaza_l_bReady)
            {
                callaza_i_sErrMsg = callaza_i_clsAddOn.CALLAZA_p_AddOnCode.CALLAZA_m_GetErrMsgForm(callaza_i_sFormName, "CALLAZA_m_InitializeResourcesS_05");
                // The placeholder %par1% in the message text is replaced by the add-on name.
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName);
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

            }

        }

        /// <summary>
        /// Resets the status items for a new run and switches the form into its after-import state.
        /// Button "3" reads "OK", and the next press closes the form.
        /// </summary>
        private void CALLAZA_m_InitItems()
        {

            try
            {

                // Binds the status field here, so it must run before
                // CALLAZA_m_ThreadImportCodeList posts its first progress message.
                callaza_FDIC_sboEPS = (EditText)CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
                callaza_FDIC_sboEPS.String = "";
                callaza_i_clsProgressBar.CALLAZA_m_Restore();
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EPB", "");

                // From now on button "3" closes the form instead of importing.
                callaza_i_bFirstTime = false;
                CALLAZA_p_Items.Item("3").CALLAZA_p_SboButton.Caption = "OK";
                CALLAZA_m_ModeOk();

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Import worker. It reads the definitions table, deletes and then inserts code lists, logs
        /// and shows the outcome, and finally closes the log and clears the thread flag. Any
        /// exception counts as failure and its message is shown.
        /// </summary>
        private void CALLAZA_m_ThreadImportCodeList()
        {

            bool callaza_l_bOK = false;
            // Metadata auto-refresh stays off for the whole import. It is turned back on in
            // finally, even after an exception.
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MetadataAutoRefresh = false;
            try
            {

                int callaza_a_iIncrementCount = 0;
                // CL_CNT is the progress maximum, shared by every phase. callaza_a_iIncrementCount
                // is passed by reference, so the insert phase continues counting from where the
                // delete phase stopped.
                int callaza_l_iCL_CNT = CALLAZA_m_ParseInt(callaza_i_htWork["CL_CNT"].ToString());

                callaza_i_sErrMsg = callaza_i_clsAddOn.CALLAZA_p_AddOnCode.CALLAZA_m_GetErrMsgForm(callaza_i_sFormName, "CALLAZA_m_ImportCodeList_01");
                CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);
                // The add-on's VCLS definitions are stored in the work table under CL_VCLSDT,
                // where the processors can read them through callaza_i_htWork.
                System.Data.DataTable callaza_l_dtDefinitions = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetVCLS(callaza_i_clsAddOn.CALLAZA_p_AddOnCode);
                callaza_i_htWork["CL_VCLSDT"] = callaza_l_dtDefinitions;

                // The delete phase runs first; a false result skips the insert phase and leads to
                // the failure message.
                callaza_l_bOK = CALLAZA_m_DeleteCodeList(callaza_i_clsAddOn, callaza_i_htWork, callaza_l_iCL_CNT, ref callaza_a_iIncrementCount);
                if (callaza_l_bOK)
                {
                    callaza_l_bOK = callaza_l_bOK && CALLAZA_m_FillCodeList(callaza_i_clsAddOn, callaza_i_htWork, callaza_l_iCL_CNT, ref callaza_a_iIncrementCount);
                }

            }
            catch (Exception ex)
            {
                callaza_l_bOK = false;
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {

                // Success and failure are both written to the log before the message box, so the
                // log records the outcome even if the box is never dismissed.
                if (callaza_l_bOK)
                {
                    callaza_i_sErrMsg = callaza_i_clsAddOn.CALLAZA_p_AddOnCode.CALLAZA_m_GetErrMsgForm(callaza_i_sFormName, "CALLAZA_m_ImportCodeList_02");
                    CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, "\r\n" + callaza_i_sErrMsg);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                }
                else
                {
                    callaza_i_sErrMsg = callaza_i_clsAddOn.CALLAZA_p_AddOnCode.CALLAZA_m_GetErrMsgForm(callaza_i_sFormName, "CALLAZA_m_ImportCodeList_03");
                    CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, "\r\n" + callaza_i_sErrMsg);
                    callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n" + callaza_i_clsAddOn.CALLAZA_p_AddOnCode.CALLAZA_m_GetErrMsgForm(callaza_i_sFormName, "CALLAZA_m_ImportCodeList_04");
                    // The failure message ends with the log file path. This must happen before
                    // CALLAZA_m_CloseLog, which resets callaza_i_sLogFile to "".
                    callaza_i_sErrMsg += callaza_i_sLogFile;

                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                }

                // The log is closed before the flag is cleared, so the form can't be closed while
                // the log file is still open.
                CALLAZA_m_CloseLog();
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MetadataAutoRefresh = true;
                // Cleared last; only now will the close handler let the form close.
                callaza_i_bThread = false;
            }

        }

        /// <summary>
        /// Deletes existing code-list data through a new CALLAZA_CodeListSQL that writes to the
        /// shared log. Progress arrives through the deleting event, and exceptions are rethrown to
        /// the import thread.
        /// </summary>
        private bool CALLAZA_m_DeleteCodeList(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
        {

            bool callaza_l_bOK = false;
            callaza_i_clsCodeListSQL = null;

            try
            {

                // The processor receives the log writer by reference, so it writes to the same
                // file opened by CALLAZA_m_CreateLog.
                callaza_i_clsCodeListSQL = new CALLAZA_CodeListSQL(callaza_a_clsAddSegm, CALLAZA_p_SboCompany, ref callaza_i_swLog);
                callaza_i_clsCodeListSQL.CALLAZA_p_Storno = false;
                callaza_i_clsCodeListSQL.CALLAZA_p_ProcessMessageWidth = callaza_i_iProcessMessageWidth;
                callaza_i_clsCodeListSQL.CALLAZA_p_GenOK = callaza_i_sGenOK;
                callaza_i_clsCodeListSQL.CALLAZA_p_GenChyba = callaza_i_sGenChyba;
                callaza_i_clsCodeListSQL.CALLAZA_p_GenStorno = callaza_i_sStorno;
                // Subscribing routes each deletion step to the progress bar through
                // CALLAZA_m_OnDeletingCL.
                callaza_i_clsCodeListSQL.callaza_Deleting += new callaza_DeletingEventHandler(CALLAZA_m_OnDeletingCL);

                // The field name is "U_", then the second prefix if it is set, otherwise the
                // first, then "CALLAZA".
                callaza_l_bOK = callaza_i_clsCodeListSQL.CALLAZA_m_DeleteCodeListFromSQL(callaza_a_htTemp,
                    "U_" + (callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace2 != "" ? callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace2 : callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace) + "CALLAZA",
                    "CALLAZA", callaza_a_iMaxCounter, ref callaza_a_iIncrementCount);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Unsubscribes even after an exception. A new delegate for the same target and
                // method compares equal, so -= removes the handler added above.
                if (callaza_i_clsCodeListSQL != null)
                {
                    callaza_i_clsCodeListSQL.callaza_Deleting -= new callaza_DeletingEventHandler(CALLAZA_m_OnDeletingCL);
                    callaza_i_clsCodeListSQL = null;
                }
                GC.Collect();
            }

            return callaza_l_bOK;

        }

        /// <summary>
        /// Inserts the code lists and, only if that succeeds and the UDF count is above 0, runs the
        /// UDF processor, with the same counter and maximum as the delete phase. Both processors
        /// are released in finally.
        /// </summary>
        private bool CALLAZA_m_FillCodeList(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
        {

            bool callaza_l_bOK = true;
            callaza_i_clsCodeListSQL = null;
            callaza_i_clsUdfProcessor = null;

            try
            {

                // A fresh processor with the same settings as in the delete phase; the field was
                // reset to null at the start of this method.
                callaza_i_clsCodeListSQL = new CALLAZA_CodeListSQL(callaza_a_clsAddSegm, CALLAZA_p_SboCompany, ref callaza_i_swLog);
                callaza_i_clsCodeListSQL.CALLAZA_p_Storno = false;
                callaza_i_clsCodeListSQL.CALLAZA_p_ProcessMessageWidth = callaza_i_iProcessMessageWidth;
                callaza_i_clsCodeListSQL.CALLAZA_p_GenOK = callaza_i_sGenOK;
                callaza_i_clsCodeListSQL.CALLAZA_p_GenChyba = callaza_i_sGenChyba;
                callaza_i_clsCodeListSQL.CALLAZA_p_GenStorno = callaza_i_sStorno;
                callaza_i_clsCodeListSQL.callaza_Inserting += new CALLAZA.Base.CodeListSql.callaza_InsertingEventHandler(CALLAZA_m_OnInsertingCL);

                // The insert reads its inputs from the work table filled by
                // CALLAZA_m_InitializeResourcesS.
                callaza_l_bOK = callaza_i_clsCodeListSQL.CALLAZA_m_InsertCodeListToSQL(callaza_a_htTemp, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount);

                if (callaza_l_bOK)
                {
                    // The (int) unboxing works because CL_UDFCNT was stored as an int.
                    if ((int)callaza_a_htTemp["CL_UDFCNT"] > 0)
                    {

                        callaza_i_sErrMsg = callaza_i_clsAddOn.CALLAZA_p_AddOnCode.CALLAZA_m_GetErrMsgForm(callaza_i_sFormName, "CALLAZA_m_FillCodeList_01");
                        CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);

                        // The UDF processor is built from the add-on's business object and writes
                        // to the same shared log.
                        callaza_i_clsUdfProcessor = new CALLAZA_UdfProcessor(callaza_a_clsAddSegm.CALLAZA_p_Bussiness, ref callaza_i_swLog);
                        callaza_i_clsUdfProcessor.CALLAZA_p_Storno = false;
                        callaza_i_clsUdfProcessor.CALLAZA_p_ProcessMessageWidth = callaza_i_iProcessMessageWidth;
                        callaza_i_clsUdfProcessor.CALLAZA_p_GenOK = callaza_i_sGenOK;
                        callaza_i_clsUdfProcessor.CALLAZA_p_GenChyba = callaza_i_sGenChyba;
                        callaza_i_clsUdfProcessor.CALLAZA_p_GenStorno = callaza_i_sStorno;
                        callaza_i_clsUdfProcessor.callaza_Inserting += new CALLAZA.Base.UdfProcessor.callaza_InsertingEventHandler(CALLAZA_m_OnInsertingUDF);

                        // Its result replaces the insert result, so the UDF phase alone decides
                        // the outcome once it runs.
                        callaza_l_bOK = callaza_i_clsUdfProcessor.CALLAZA_m_StartUdfProcessing(callaza_a_htTemp, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount);

                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Each processor is unsubscribed and released separately. The UDF one may still be
                // null if the insert failed or there were no UDF rows.
                if (callaza_i_clsUdfProcessor != null)
                {
                    callaza_i_clsUdfProcessor.callaza_Inserting -= new CALLAZA.Base.UdfProcessor.callaza_InsertingEventHandler(CALLAZA_m_OnInsertingUDF);
                    callaza_i_clsUdfProcessor = null;
                }
                if (callaza_i_clsCodeListSQL != null)
                {
                    callaza_i_clsCodeListSQL.callaza_Inserting -= new CALLAZA.Base.CodeListSql.callaza_InsertingEventHandler(CALLAZA_m_OnInsertingCL);
                    callaza_i_clsCodeListSQL = null;
                }
                GC.Collect();
            }

            return callaza_l_bOK;

        }

        /// <summary>
        /// Runs for each deletion step reported by the SQL processor, on the import thread. It
        /// copies the event's maximum and current values into the progress bar and redraws it.
        /// </summary>
        private void CALLAZA_m_OnDeletingCL(object sender, CALLAZA_DeletingEventArgs callaza_EventArgs)
        {

            try
            {

                // The maximum is taken from each event, so the bar follows whatever scale the
                // processor reports rather than CL_CNT directly.
                callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_DeletingProgressMaxValue;
                callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_DeletingProgressCurrentValue;
                callaza_i_clsProgressBar.CALLAZA_m_Refresh();
                string callaza_l_sDeletingCurrentObject = callaza_EventArgs.CALLAZA_p_DeletingCurrentObject;
                string callaza_l_sDeletingCurrentMessage = callaza_EventArgs.CALLAZA_p_DeletingCurrentMessage;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                callaza_EventArgs = null;
                sender = null;

                GC.Collect();
            }

        }

        /// <summary>
        /// Progress handler for the code-list insert phase. It sets the bar's maximum and current
        /// value from the event and refreshes it; the remaining event values are only read into
        /// locals.
        /// </summary>
        private void CALLAZA_m_OnInsertingCL(object sender, CALLAZA.Base.CodeListSql.CALLAZA_InsertingEventArgs callaza_EventArgs)
        {

            try
            {

                callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
                callaza_i_clsProgressBar.CALLAZA_m_Refresh();
                string callaza_l_sInsertingCurrentObject = callaza_EventArgs.CALLAZA_p_InsertingCurrentObject;
                string callaza_l_sInsertingCurrentMessage = callaza_EventArgs.CALLAZA_p_InsertingCurrentMessage;

                int callaza_l_iInsertingTableRowsCount = callaza_EventArgs.CALLAZA_p_InsertingTableRowsCount;
                int callaza_l_iInsertingTableCurrentRow = callaza_EventArgs.CALLAZA_p_InsertingTableCurrentRow;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                callaza_EventArgs = null;
                sender = null;

                GC.Collect();
            }

        }

        /// <summary>
        /// Progress handler for the UDF phase. It works the same way as the code-list insert
        /// handler but takes the UDF processor's own event-args type.
        /// </summary>
        private void CALLAZA_m_OnInsertingUDF(object sender, CALLAZA.Base.UdfProcessor.CALLAZA_InsertingEventArgs callaza_EventArgs)
        {

            try
            {

                callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
                callaza_i_clsProgressBar.CALLAZA_m_Refresh();
                string callaza_l_sInsertingCurrentObject = callaza_EventArgs.CALLAZA_p_InsertingCurrentObject;
                string callaza_l_sInsertingCurrentMessage = callaza_EventArgs.CALLAZA_p_InsertingCurrentMessage;

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                callaza_EventArgs = null;
                sender = null;

                GC.Collect();
            }

        }

        /// <summary>
        /// Replaces the status field's text with the given message. It needs callaza_FDIC_sboEPS to
        /// be bound by CALLAZA_m_InitItems first.
        /// </summary>
        private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
        {

            callaza_FDIC_sboEPS.String = callaza_a_sMessage;

        }

        /// <summary>
        /// Formats the company's last error code and text. Example: code -10 with text "X" gives
        /// "ErrorCode: -10; Description: X".
        /// </summary>
        private string CALLAZA_m_CompanyGetLastErrorMessage()
        {

            int callaza_l_iErrorCode;
            string callaza_l_sErrorMessage;

            CALLAZA_p_SboCompany.GetLastError(out callaza_l_iErrorCode, out callaza_l_sErrorMessage);
            string callaza_l_sivErrors = "ErrorCode: " + callaza_l_iErrorCode.ToString() + "; Description: " + callaza_l_sErrorMessage;

            return callaza_l_sivErrors;

        }

        /// <summary>
        /// Integer overload; it converts the number to text and pads it with the string overload.
        /// </summary>
        private string CALLAZA_m_DoplnNaPocetZnakov(int callaza_a_iInputValue, int callaza_a_iPocetZnakov)
        {
            return CALLAZA_m_DoplnNaPocetZnakov(callaza_a_iInputValue.ToString(), callaza_a_iPocetZnakov);
        }

        /// <summary>
        /// Left-pads with zeros to the requested width. Example: ("42", 5) gives a difference of 3
        /// and returns "00042". Input already that long or longer comes back unchanged, and null
        /// input throws.
        /// </summary>
        private string CALLAZA_m_DoplnNaPocetZnakov(string callaza_a_sInputString, int callaza_a_iPocetZnakov)
        {

            string callaza_out = "";

            try
            {

                // The length is measured on the trimmed text, but the zeros are put in front of
                // the untrimmed input.
                int callaza_l_iInputValueLen = callaza_a_sInputString.Trim().Length;
                int callaza_l_iRozdiel = callaza_a_iPocetZnakov - callaza_l_iInputValueLen;
                string callaza_l_sNuly = "";

                if (callaza_l_iRozdiel > 0)
                {
                    for (int i = 1; i <= callaza_l_iRozdiel; i++)
                    {
                        callaza_l_sNuly += "0";
                    }
                    callaza_out = callaza_l_sNuly + callaza_a_sInputString;
                }
                else
                {
                    callaza_out = callaza_a_sInputString;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return callaza_out;

        }

        /// <summary>
        /// Opens the shared log writer. With true it builds a new name from the reports directory,
        /// "FDIC_", the add-on code, the current date and time, writes a header and overwrites any
        /// existing file. With false it reopens callaza_i_sLogFile for appending. Returns false
        /// after showing an error.
        /// </summary>
        private bool CALLAZA_m_CreateLog(bool callaza_a_bCreate)
        {

            bool callaza_l_bOK = false;

            try
            {

                // The caller passes true exactly when no log name is set, so a name cleared by
                // CALLAZA_m_CloseLog leads to a new file on the next run.
                if (callaza_a_bCreate)
                {

                    callaza_i_sLogFile = callaza_i_clsAddOn.CALLAZA_p_MainAddOn.CALLAZA_p_ReportsDirectoryPath;
                    callaza_i_sLogFile += "FDIC_" + callaza_i_clsAddOn.CALLAZA_p_AddOnCode;
                    callaza_i_sLogFile += "_" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                    callaza_i_sLogFile += "_" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentTimeForSQL();
                    callaza_i_sLogFile += ".log";

                    // false for append means an existing file of the same name is truncated; the
                    // text is written as UTF-8.
                    callaza_i_swLog = new StreamWriter(callaza_i_sLogFile, false, Encoding.UTF8);

                    callaza_i_swLog.WriteLine("This Log File        = " + callaza_i_sLogFile);
                    callaza_i_swLog.WriteLine("Add-on Name          = " + callaza_i_clsAddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName);
                    callaza_i_swLog.WriteLine("Localization         = " + callaza_i_clsAddOn.CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq);
                    callaza_i_swLog.WriteLine("Company Name         = " + CALLAZA_p_SboCompany.CompanyName);
                    callaza_i_swLog.WriteLine("Server Type          = " + CALLAZA_p_SboCompany.DbServerType.ToString());
                    callaza_i_swLog.WriteLine("Server Name          = " + CALLAZA_p_SboCompany.Server);
                    callaza_i_swLog.WriteLine("User DB              = " + CALLAZA_p_SboCompany.DbUserName);
                    callaza_i_swLog.WriteLine("UseTrusted           = " + CALLAZA_p_SboCompany.UseTrusted.ToString());
                    callaza_i_swLog.WriteLine("Database             = " + CALLAZA_p_SboCompany.CompanyDB);
                    callaza_i_swLog.WriteLine("Company Version      = " + CALLAZA_p_SboCompany.Version.ToString());
                    callaza_i_swLog.WriteLine("User SAP             = " + CALLAZA_p_SboCompany.UserName);

                }
                else
                {

                    // This branch writes to whatever file callaza_i_sLogFile still names.
                    callaza_i_swLog = new StreamWriter(callaza_i_sLogFile, true, Encoding.UTF8);

                }

                // The flush pushes the header to disk right away, before the long import starts.
                callaza_i_swLog.Flush();

                callaza_l_bOK = true;

            }
            catch (Exception ex)
            {
                callaza_i_sErrMsg = callaza_i_clsAddOn.CALLAZA_p_AddOnCode.CALLAZA_m_GetErrMsgForm(callaza_i_sFormName, "CALLAZA_m_CreateLog_01");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_i_sLogFile + "\r\n" + ex.Message, 1, "", "", "");
                // Clearing the name and writer means the next call creates a fresh file instead of
                // appending to one that failed to open.
                callaza_i_sLogFile = "";
                callaza_i_swLog = null;
            }

            return callaza_l_bOK;

        }

        /// <summary>
        /// Flushes, closes and releases the shared log writer and clears the file name, so the next
        /// CALLAZA_m_CreateLog call starts a new file. With no open writer it does nothing.
        /// </summary>
        private void CALLAZA_m_CloseLog()
        {

            try
            {

                if (callaza_i_swLog != null)
                {
                    callaza_i_swLog.Flush();
                    callaza_i_swLog.Close();
                    callaza_i_swLog.Dispose();
                    callaza_i_swLog = null;
                    callaza_i_sLogFile = "";
                }

            }
            catch (Exception ex)
            {
                // On failure the writer reference is dropped but the name is kept. The error text
                // here comes from CALLAZA_Lang, not from the add-on's message table.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sFormName, "CALLAZA_m_CloseLog_01");
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + ex.Message, 1, "", "", "");
                callaza_i_swLog = null;
            }

        }

    }

}
