// Stands in for the ERP client plus the main add-on (the start). It connects the DI stand-in to the
// company database (creating the database and the ERP's own tables of stubs/SAPbobsCOM/erp.sql when
// they are missing), creates the client (UI stand-in Application, its queries running on the DI
// stand-in) and the main add-on replacement, which loads the INTRASTAT segment from the folders
// beside the host's assembly. Then each typed command does what a user's action does in the client,
// and everything the client shows is written to the output as it comes.
//
//   var host = new CALLAZA_Host(Console.Out);            // or null: the text is only returned/kept
//   string shown = host.Start(settings);                  // what the client showed while starting
//   string text = host.Execute("menu CALLAZA_IS_Hlasenia");
//   host.Run(Console.In, Console.Out);                    // the console loop, until quit or end of input
//   host.Stop();
//
// Commands (FORM: a form's unique id, or its type for the newest form of that type; VALUE: the
// rest of the line, spaces included; ROW: matrix rows from 1, grid rows from 0):
//   menus                          the menu tree (uid, "+" popup / "-" entry, caption)
//   menu UID                       the user chooses a menu
//   forms                          the open forms, oldest first: uid type "title"
//   open FORMTYPE                  the client opens one of its own forms: a document 133 ..., 150,
//                                  1473000075, 134, 866, 425 (form files in ErpForms, see
//                                  CALLAZA_ErpClient.cs)
//   show FORM                      the form's items and values
//   set FORM ITEM VALUE            types a value into an item (edit, combo, check box)
//   cell FORM MATRIX COL ROW VALUE types a value into a matrix/grid cell
//   select FORM COMBO VALUE        selects a combo value (by value or description)
//   press FORM ITEM                presses a button, check box, folder, linked button; on an edit
//                                  item: its value picker (the list of its formatted search)
//   press FORM MATRIX COL ROW      presses the link arrow of a matrix cell (the value picker of an
//                                  edit cell)
//   click FORM MATRIX COL ROW      clicks a cell (selects its row)
//   dblclick FORM MATRIX COL ROW   double-clicks a cell
//   close FORM                     closes a form
//   answer N                       the next message box is answered with button N
//   language LNG                   the client's language (SK, CZ, EN)
//   quit                           ends the session
// Output lines: the UI stand-in's "Status (Type): text" and "MessageBox: text [1:Ok] -> n"; the
// host's "Form opened: uid type \"title\"", "Form closed: uid type", "Client: ..." (the client's
// own work), "Cancelled by the add-on." and "error: ..." (an invalid command; the loop goes on);
// "Report viewer \"NAME\":" and the viewer's lines (a report window of the add-on, read and closed).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using CALLAZA.Base.MainAddOn;
using Npgsql;
using SAPbouiCOM;

namespace CALLAZA.Host
{
    public class CALLAZA_Host
    {
        /// <summary>Name of the embedded ERP tables script (stubs/SAPbobsCOM/erp.sql).</summary>
        public const string CALLAZA_c_ErpScript = "CALLAZA.Host.erp.sql";

        private static readonly Regex callaza_i_rxMarker = new Regex("COMMENT ON TABLE \"OADM\" IS '([^']*)'", RegexOptions.CultureInvariant);

        private readonly CALLAZA_HostWriter callaza_i_writer;
        /// <summary>The client's own forms and its work on them (CALLAZA_ErpClient.cs).</summary>
        private CALLAZA_ErpClient callaza_i_clsErp;

        /// <param name="callaza_a_twOutput">Where the client's screen goes as it comes (null: only kept and returned).</param>
        public CALLAZA_Host(TextWriter callaza_a_twOutput = null)
        {
            callaza_i_writer = new CALLAZA_HostWriter(callaza_a_twOutput);
        }

        public CALLAZA_HostSettings Settings { get; private set; }
        public SAPbobsCOM.Company Company { get; private set; }
        public SAPbouiCOM.Application Application { get; private set; }
        public CALLAZA_MainAddOn MainAddOn { get; private set; }
        /// <summary>The INTRASTAT segment (null when it failed to load).</summary>
        public CALLAZA.INTRASTAT.CALLAZA_AddOn Segment { get; private set; }
        /// <summary>The company's local currency (admin row).</summary>
        public string LocalCurrency { get; private set; } = "";
        /// <summary>The exception behind the last "error: ..." line (for tests and diagnosis).</summary>
        public Exception LastError { get; private set; }
        /// <summary>Set by the quit command.</summary>
        public bool Quit { get; private set; }
        /// <summary>Everything the client showed so far.</summary>
        public string Transcript
        {
            get { return callaza_i_writer.CALLAZA_p_Transcript; }
        }

        #region Start

        /// <summary>
        /// Connects the company (creating its database and ERP tables when missing), creates the
        /// client and the main add-on and loads the segment. Returns what the client showed. A
        /// failure to reach the database is thrown; a failure of the segment's load is shown as an
        /// error line and leaves Segment null.
        /// </summary>
        public string Start(CALLAZA_HostSettings callaza_a_settings)
        {
            if (Company != null) throw new InvalidOperationException("The host has started already.");
            Settings = callaza_a_settings ?? throw new ArgumentNullException(nameof(callaza_a_settings));
            callaza_i_writer.CALLAZA_m_BeginCapture();
            try
            {
                CALLAZA_m_ConnectCompany();
                CALLAZA_m_EnsureErpTables();
                CALLAZA_m_ReadAdmin();
                CALLAZA_m_EnsureUser();

                Application = new SAPbouiCOM.Application
                {
                    Output = callaza_i_writer,
                    Company = Company.CompanyName,
                    QueryRunner = CALLAZA_m_Query,
                    MenuAction = CALLAZA_m_ClientMenu,
                };
                callaza_i_clsErp = new CALLAZA_ErpClient(Application, Company, callaza_i_writer, LocalCurrency);
                Application.ClientWork = callaza_i_clsErp.CALLAZA_m_Work;

                MainAddOn = new CALLAZA_MainAddOn(Application, Company, Settings.Country, LocalCurrency, Settings.Language);
                MainAddOn.CALLAZA_p_PathDialog = CALLAZA_m_PathDialog;
                CrystalDecisions.Windows.Forms.CrystalReportViewer.Displayed += CALLAZA_m_ReportDisplayed;
                string callaza_l_sRoot = string.IsNullOrEmpty(Settings.RootDirectory)
                    ? Path.GetDirectoryName(typeof(CALLAZA_Host).Assembly.Location)
                    : Settings.RootDirectory;
                // The VAT-number check stand-in answers from the register file of the settings.
                CALLAZA.Base.VatService.CALLAZA_VatService.CALLAZA_p_RegisterPath = Path.GetFullPath(string.IsNullOrEmpty(Settings.VatRegister)
                    ? Path.Combine(Path.GetDirectoryName(typeof(CALLAZA_Host).Assembly.Location), "vat-register.txt") : Settings.VatRegister);
                try
                {
                    Segment = (CALLAZA.INTRASTAT.CALLAZA_AddOn)MainAddOn.CALLAZA_m_LoadSegment(callaza_l_sRoot);
                }
                catch (Exception ex)
                {
                    LastError = ex;
                    CALLAZA_m_Error("the segment did not load: " + CALLAZA_m_Message(ex));
                }
                callaza_i_writer.WriteLine("Host: company \"" + Company.CompanyName + "\" (database " + Settings.DbName + " on " + Settings.DbHost + ":"
                    + Settings.DbPort.ToString(CultureInfo.InvariantCulture) + "), user " + Company.UserName + ", country " + Settings.Country
                    + ", currency " + LocalCurrency + ", language " + Settings.Language + "; segment "
                    + (Segment == null ? "not loaded" : (Segment.CALLAZA_p_AddOnActive ? "active" : "inactive")) + ".");
            }
            catch
            {
                callaza_i_writer.Flush();
                callaza_i_writer.CALLAZA_m_EndCapture();
                throw;
            }
            callaza_i_writer.Flush();
            return callaza_i_writer.CALLAZA_m_EndCapture();
        }

        /// <summary>Ends the add-on's subscriptions and closes the company.</summary>
        public void Stop()
        {
            try
            {
                MainAddOn?.CALLAZA_m_Close();
            }
            finally
            {
                CrystalDecisions.Windows.Forms.CrystalReportViewer.Displayed -= CALLAZA_m_ReportDisplayed;
                MainAddOn = null;
                Company?.Disconnect();
                callaza_i_writer.Flush();
            }
        }

        private void CALLAZA_m_ConnectCompany()
        {
            if (string.IsNullOrEmpty(Settings.DbName)) throw new InvalidOperationException("No company database (db.name) is set.");
            Company = new SAPbobsCOM.Company
            {
                Server = Settings.DbHost,
                Port = Settings.DbPort,
                CompanyDB = Settings.DbName,
                DbUserName = Settings.DbUser,
                DbPassword = Settings.DbPassword ?? "",
                UserName = Settings.User,
            };
            if (Company.Connect() == 0) return;
            string callaza_l_sError = Company.GetLastErrorDescription();
            // 3D000: the database does not exist.
            if (!callaza_l_sError.StartsWith("3D000", StringComparison.Ordinal))
            {
                throw new InvalidOperationException("Cannot connect to the company database " + Settings.DbName + " on " + Settings.DbHost + ":"
                    + Settings.DbPort.ToString(CultureInfo.InvariantCulture) + ": " + callaza_l_sError);
            }
            CALLAZA_m_CreateDatabase();
            if (Company.Connect() != 0)
            {
                throw new InvalidOperationException("Cannot connect to the new company database " + Settings.DbName + ": " + Company.GetLastErrorDescription());
            }
        }

        /// <summary>Creates the company database from the server's "postgres" database.</summary>
        private void CALLAZA_m_CreateDatabase()
        {
            var callaza_l_csb = new NpgsqlConnectionStringBuilder
            {
                Host = string.IsNullOrEmpty(Settings.DbHost) ? "localhost" : Settings.DbHost,
                Port = Settings.DbPort,
                Database = "postgres",
                Username = string.IsNullOrEmpty(Settings.DbUser) ? null : Settings.DbUser,
                Pooling = false,
            };
            if (!string.IsNullOrEmpty(Settings.DbPassword)) callaza_l_csb.Password = Settings.DbPassword;
            using (var callaza_l_conn = new NpgsqlConnection(callaza_l_csb.ConnectionString))
            {
                callaza_l_conn.Open();
                string callaza_l_sStatement;
                using (var callaza_l_cmd = new NpgsqlCommand("SELECT format('CREATE DATABASE %I', @n)", callaza_l_conn))
                {
                    callaza_l_cmd.Parameters.AddWithValue("n", Settings.DbName);
                    callaza_l_sStatement = (string)callaza_l_cmd.ExecuteScalar();
                }
                try
                {
                    using (var callaza_l_cmd = new NpgsqlCommand(callaza_l_sStatement, callaza_l_conn))
                    {
                        callaza_l_cmd.ExecuteNonQuery();
                    }
                    callaza_i_writer.WriteLine("Host: company database " + Settings.DbName + " created.");
                }
                catch (PostgresException ex) when (ex.SqlState == "42P04")
                {
                    // created meanwhile by another start
                }
            }
        }

        /// <summary>Runs erp.sql when table "OADM" is missing or carries another marker.</summary>
        private void CALLAZA_m_EnsureErpTables()
        {
            string callaza_l_sScript = CALLAZA_m_ErpScript();
            Match callaza_l_m = callaza_i_rxMarker.Match(callaza_l_sScript);
            string callaza_l_sMarker = callaza_l_m.Success ? callaza_l_m.Groups[1].Value : "";
            var callaza_l_rs = CALLAZA_m_Recordset();
            callaza_l_rs.DoQuery("SELECT COALESCE(obj_description(to_regclass('\"OADM\"'), 'pg_class'), '')");
            if (callaza_l_m.Success && Convert.ToString(callaza_l_rs.Fields.Item(0).Value, CultureInfo.InvariantCulture) == callaza_l_sMarker)
            {
                return;
            }
            string callaza_l_sCompany = string.IsNullOrEmpty(Settings.CompanyName) ? Settings.DbName : Settings.CompanyName;
            callaza_l_rs.DoQuery("SELECT set_config('erp.company_name', @p0, false), set_config('erp.main_currency', @p1, false)",
                callaza_l_sCompany, Settings.CALLAZA_p_HomeCurrency);
            callaza_l_rs.DoQuery(callaza_l_sScript);
            callaza_i_writer.WriteLine("Host: ERP tables of the company database checked (" + callaza_l_sMarker + ").");
        }

        private static string CALLAZA_m_ErpScript()
        {
            using (Stream callaza_l_s = typeof(CALLAZA_Host).Assembly.GetManifestResourceStream(CALLAZA_c_ErpScript))
            {
                if (callaza_l_s == null) throw new InvalidOperationException(CALLAZA_c_ErpScript + " is not embedded in the host.");
                using (var callaza_l_r = new StreamReader(callaza_l_s, Encoding.UTF8))
                {
                    return callaza_l_r.ReadToEnd();
                }
            }
        }

        /// <summary>The company name and local currency from the admin row.</summary>
        private void CALLAZA_m_ReadAdmin()
        {
            var callaza_l_rs = CALLAZA_m_Recordset();
            callaza_l_rs.DoQuery("SELECT \"CompnyName\", \"MainCurncy\" FROM \"OADM\" LIMIT 1");
            if (callaza_l_rs.RecordCount == 0) throw new InvalidOperationException("The company database has no admin row (OADM).");
            string callaza_l_sName = Convert.ToString(callaza_l_rs.Fields.Item("CompnyName").Value, CultureInfo.InvariantCulture).Trim();
            if (callaza_l_sName != "") Company.CompanyName = callaza_l_sName;
            LocalCurrency = Convert.ToString(callaza_l_rs.Fields.Item("MainCurncy").Value, CultureInfo.InvariantCulture).Trim().ToUpperInvariant();
            if (LocalCurrency == "") LocalCurrency = Settings.CALLAZA_p_HomeCurrency;
        }

        /// <summary>The user who logs on is a user of the company (table "OUSR").</summary>
        private void CALLAZA_m_EnsureUser()
        {
            if (string.IsNullOrEmpty(Company.UserName)) return;
            CALLAZA_m_Recordset().DoQuery("INSERT INTO \"OUSR\" (\"USER_CODE\", \"U_NAME\") VALUES (@p0, @p0) ON CONFLICT DO NOTHING", Company.UserName);
        }

        private SAPbobsCOM.Recordset CALLAZA_m_Recordset()
        {
            return (SAPbobsCOM.Recordset)Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
        }

        #endregion

        #region The client's own work

        /// <summary>Application.QueryRunner: runs a select on the company and gives its rows as a table.</summary>
        public System.Data.DataTable CALLAZA_m_Query(string callaza_a_sSql)
        {
            var callaza_l_rs = CALLAZA_m_Recordset();
            callaza_l_rs.DoQuery(callaza_a_sSql);
            int callaza_l_iCount = callaza_l_rs.Fields.Count;
            var callaza_l_rows = new List<object[]>();
            for (callaza_l_rs.MoveFirst(); !callaza_l_rs.EoF; callaza_l_rs.MoveNext())
            {
                var callaza_l_a = new object[callaza_l_iCount];
                for (int i = 0; i < callaza_l_iCount; i++) callaza_l_a[i] = callaza_l_rs.Fields.Item(i).Value;
                callaza_l_rows.Add(callaza_l_a);
            }

            var callaza_l_dt = new System.Data.DataTable { Locale = CultureInfo.InvariantCulture };
            for (int i = 0; i < callaza_l_iCount; i++)
            {
                SAPbobsCOM.Field callaza_l_f = callaza_l_rs.Fields.Item(i);
                Type callaza_l_type;
                switch (callaza_l_f.Type)
                {
                    case SAPbobsCOM.BoFieldTypes.db_Numeric:
                        callaza_l_type = callaza_l_rows.Exists(r => r[i] is long) ? typeof(long) : typeof(int);
                        break;
                    case SAPbobsCOM.BoFieldTypes.db_Float:
                        callaza_l_type = typeof(double);
                        break;
                    case SAPbobsCOM.BoFieldTypes.db_Date:
                        callaza_l_type = typeof(DateTime);
                        break;
                    default:
                        callaza_l_type = typeof(string);
                        break;
                }
                string callaza_l_sName = callaza_l_f.Name;
                for (int n = 1; callaza_l_dt.Columns.Contains(callaza_l_sName); n++) callaza_l_sName = callaza_l_f.Name + n.ToString(CultureInfo.InvariantCulture);
                callaza_l_dt.Columns.Add(callaza_l_sName, callaza_l_type);
            }
            foreach (object[] callaza_l_a in callaza_l_rows)
            {
                DataRow callaza_l_dr = callaza_l_dt.NewRow();
                for (int i = 0; i < callaza_l_iCount; i++)
                {
                    object v = callaza_l_a[i];
                    if (v == null || v is DBNull) callaza_l_dr[i] = DBNull.Value;
                    else if (callaza_l_dt.Columns[i].DataType == typeof(string)) callaza_l_dr[i] = Convert.ToString(v, CultureInfo.InvariantCulture);
                    else callaza_l_dr[i] = Convert.ChangeType(v, callaza_l_dt.Columns[i].DataType, CultureInfo.InvariantCulture);
                }
                callaza_l_dt.Rows.Add(callaza_l_dr);
            }
            callaza_l_dt.AcceptChanges();
            return callaza_l_dt;
        }

        /// <summary>Application.MenuAction: the client's own work for one of its menus (not the add-on's).</summary>
        private void CALLAZA_m_ClientMenu(string callaza_a_sMenuUID)
        {
            if (Application.Menus.Exists(callaza_a_sMenuUID)) return;
            if (callaza_i_clsErp.CALLAZA_m_Menu(callaza_a_sMenuUID)) return;
            string callaza_l_sName = CALLAZA_ErpForms.CALLAZA_m_MenuName(callaza_a_sMenuUID);
            callaza_i_writer.WriteLine("Client: menu " + callaza_a_sMenuUID + (callaza_l_sName == "" ? "" : " (" + callaza_l_sName + ")") + " opened.");
        }

        /// <summary>A report viewer window of the add-on shows its report: the user reads it ("Report viewer
        /// "NAME":" and the viewer's text, indented) and closes the window, so that the print returns.</summary>
        private void CALLAZA_m_ReportDisplayed(object callaza_a_oSender, EventArgs callaza_a_e)
        {
            var callaza_l_viewer = callaza_a_oSender as CrystalDecisions.Windows.Forms.CrystalReportViewer;
            if (callaza_l_viewer == null) return;
            System.Windows.Forms.Form callaza_l_window = callaza_l_viewer.FindForm();
            var callaza_l_sb = new StringBuilder("Report viewer \"" + (callaza_l_window == null ? callaza_l_viewer.Name : callaza_l_window.Text) + "\":" + callaza_i_writer.NewLine);
            foreach (string callaza_l_sLine in callaza_l_viewer.ReportText.Replace("\r\n", "\n").TrimEnd('\n').Split('\n'))
                callaza_l_sb.Append("  ").Append(callaza_l_sLine).Append(callaza_i_writer.NewLine);
            callaza_i_writer.Write(callaza_l_sb.ToString());
            callaza_l_window?.Close();
        }

        /// <summary>The main add-on's file and folder dialogs: the user's answer is the path of the setting
        /// dialog.path (INTRASTAT_DIALOG_PATH; a relative path is taken from the current folder); without
        /// it the dialog is cancelled.</summary>
        private string CALLAZA_m_PathDialog(string callaza_a_sKind, string callaza_a_sTitle, string callaza_a_sStart, string callaza_a_sExtension)
        {
            if (string.IsNullOrEmpty(Settings.DialogPath))
            {
                callaza_i_writer.WriteLine("Client: " + callaza_a_sKind + " dialog \"" + callaza_a_sTitle + "\" cancelled.");
                return "";
            }
            string callaza_l_sPath = Path.GetFullPath(Settings.DialogPath);
            callaza_i_writer.WriteLine("Client: " + callaza_a_sKind + " dialog \"" + callaza_a_sTitle + "\" answered with " + callaza_l_sPath + ".");
            return callaza_l_sPath;
        }

        #endregion

        #region Commands

        /// <summary>The console loop: one command a line until quit or the end of the input; then Stop.</summary>
        /// <param name="callaza_a_bPrompt">Write "> " before each command (a terminal).</param>
        /// <param name="callaza_a_bEcho">Write each command as "> command" (input from a file or pipe).</param>
        public void Run(TextReader callaza_a_trInput, TextWriter callaza_a_twOutput, bool callaza_a_bPrompt = false, bool callaza_a_bEcho = false)
        {
            if (callaza_a_twOutput != null) callaza_i_writer.CALLAZA_p_Sink = callaza_a_twOutput;
            try
            {
                while (!Quit)
                {
                    if (callaza_a_bPrompt)
                    {
                        callaza_i_writer.CALLAZA_p_Sink?.Write("> ");
                        callaza_i_writer.Flush();
                    }
                    string callaza_l_sLine = callaza_a_trInput.ReadLine();
                    if (callaza_l_sLine == null) break;
                    if (callaza_a_bEcho && callaza_l_sLine.Trim() != "") callaza_i_writer.WriteLine("> " + callaza_l_sLine);
                    Execute(callaza_l_sLine);
                }
            }
            finally
            {
                Stop();
            }
        }

        /// <summary>Runs one command; returns what the client showed for it (the same text goes to the output).</summary>
        public string Execute(string callaza_a_sCommandLine)
        {
            callaza_i_writer.CALLAZA_m_BeginCapture();
            try
            {
                CALLAZA_m_Execute((callaza_a_sCommandLine ?? "").TrimEnd('\r', '\n'));
            }
            catch (Exception ex)
            {
                LastError = ex;
                CALLAZA_m_Error(CALLAZA_m_Message(ex));
            }
            callaza_i_writer.Flush();
            return callaza_i_writer.CALLAZA_m_EndCapture();
        }

        private void CALLAZA_m_Execute(string callaza_a_sLine)
        {
            string callaza_l_sRest = callaza_a_sLine.TrimStart();
            if (callaza_l_sRest == "" || callaza_l_sRest.StartsWith("#", StringComparison.Ordinal)) return;
            string callaza_l_sCommand = CALLAZA_m_Next(ref callaza_l_sRest, "command").ToLowerInvariant();
            if (callaza_l_sCommand == "quit")
            {
                Quit = true;
                return;
            }
            if (Application == null) throw new InvalidOperationException("the host has not started.");

            switch (callaza_l_sCommand)
            {
                case "menus":
                    CALLAZA_m_NoMore(callaza_l_sRest);
                    string callaza_l_sMenus = Application.Menus.Describe();
                    callaza_i_writer.Write(callaza_l_sMenus == "" ? "(no menus)" + callaza_i_writer.NewLine : callaza_l_sMenus);
                    return;
                case "forms":
                    CALLAZA_m_NoMore(callaza_l_sRest);
                    if (Application.Forms.Count == 0) callaza_i_writer.WriteLine("(no forms)");
                    foreach (Form callaza_l_f in Application.Forms)
                        callaza_i_writer.WriteLine(callaza_l_f.UniqueID + " " + callaza_l_f.TypeEx + " \"" + callaza_l_f.Title + "\"");
                    return;
                case "show":
                {
                    string callaza_l_sForm = CALLAZA_m_Next(ref callaza_l_sRest, "FORM");
                    CALLAZA_m_NoMore(callaza_l_sRest);
                    callaza_i_writer.Write(Application.ResolveForm(callaza_l_sForm).Describe());
                    return;
                }
                case "answer":
                {
                    int callaza_l_iButton = CALLAZA_m_Int(CALLAZA_m_Next(ref callaza_l_sRest, "N"), "N");
                    CALLAZA_m_NoMore(callaza_l_sRest);
                    if (callaza_l_iButton < 1) throw new ArgumentException("the button number N starts at 1.");
                    Application.QueueAnswer(callaza_l_iButton);
                    callaza_i_writer.WriteLine("Next message box: button " + callaza_l_iButton.ToString(CultureInfo.InvariantCulture) + ".");
                    return;
                }
                case "language":
                {
                    string callaza_l_sLng = CALLAZA_m_Next(ref callaza_l_sRest, "LNG").ToUpperInvariant();
                    CALLAZA_m_NoMore(callaza_l_sRest);
                    if (callaza_l_sLng != "SK" && callaza_l_sLng != "CZ" && callaza_l_sLng != "EN") throw new ArgumentException("the language is SK, CZ or EN.");
                    CALLAZA_m_Action(() =>
                    {
                        MainAddOn.CALLAZA_m_ChangeLanguage(callaza_l_sLng);
                        Settings.Language = callaza_l_sLng;
                        callaza_i_writer.WriteLine("Language: " + callaza_l_sLng + ".");
                        return true;
                    });
                    return;
                }
            }

            // The user's actions: the forms they open or close are shown after them.
            switch (callaza_l_sCommand)
            {
                case "menu":
                {
                    string callaza_l_sMenu = CALLAZA_m_Next(ref callaza_l_sRest, "UID");
                    CALLAZA_m_NoMore(callaza_l_sRest);
                    CALLAZA_m_Action(() => Application.UserActivateMenu(callaza_l_sMenu));
                    return;
                }
                case "open":
                {
                    string callaza_l_sType = CALLAZA_m_Next(ref callaza_l_sRest, "FORMTYPE");
                    CALLAZA_m_NoMore(callaza_l_sRest);
                    CALLAZA_m_Action(() => CALLAZA_m_OpenErpForm(callaza_l_sType));
                    return;
                }
                case "set":
                {
                    string callaza_l_sForm = CALLAZA_m_Next(ref callaza_l_sRest, "FORM");
                    string callaza_l_sItem = CALLAZA_m_Next(ref callaza_l_sRest, "ITEM");
                    CALLAZA_m_Action(() => Application.UserSetValue(callaza_l_sForm, callaza_l_sItem, callaza_l_sRest));
                    return;
                }
                case "cell":
                {
                    string callaza_l_sForm = CALLAZA_m_Next(ref callaza_l_sRest, "FORM");
                    string callaza_l_sMatrix = CALLAZA_m_Next(ref callaza_l_sRest, "MATRIX");
                    string callaza_l_sCol = CALLAZA_m_Next(ref callaza_l_sRest, "COL");
                    int callaza_l_iRow = CALLAZA_m_Int(CALLAZA_m_Next(ref callaza_l_sRest, "ROW"), "ROW");
                    CALLAZA_m_Action(() => Application.UserSetCell(callaza_l_sForm, callaza_l_sMatrix, callaza_l_sCol, callaza_l_iRow, callaza_l_sRest));
                    return;
                }
                case "select":
                {
                    string callaza_l_sForm = CALLAZA_m_Next(ref callaza_l_sRest, "FORM");
                    string callaza_l_sCombo = CALLAZA_m_Next(ref callaza_l_sRest, "COMBO");
                    CALLAZA_m_Action(() => Application.UserSelect(callaza_l_sForm, callaza_l_sCombo, callaza_l_sRest));
                    return;
                }
                case "press":
                {
                    string callaza_l_sForm = CALLAZA_m_Next(ref callaza_l_sRest, "FORM");
                    string callaza_l_sItem = CALLAZA_m_Next(ref callaza_l_sRest, "ITEM");
                    if (callaza_l_sRest.Trim() != "")
                    {
                        // press FORM MATRIX COL ROW: the link arrow of a matrix cell
                        string callaza_l_sCol = CALLAZA_m_Next(ref callaza_l_sRest, "COL");
                        int callaza_l_iRow = CALLAZA_m_Int(CALLAZA_m_Next(ref callaza_l_sRest, "ROW"), "ROW");
                        CALLAZA_m_NoMore(callaza_l_sRest);
                        // (or the value picker of an edit cell)
                        CALLAZA_m_Action(() => CALLAZA_m_IsLinkColumn(callaza_l_sForm, callaza_l_sItem, callaza_l_sCol)
                            ? Application.UserLinkCell(callaza_l_sForm, callaza_l_sItem, callaza_l_sCol, callaza_l_iRow)
                            : Application.UserPicker(callaza_l_sForm, callaza_l_sItem, callaza_l_sCol, callaza_l_iRow));
                        return;
                    }
                    // an edit item: its value picker
                    CALLAZA_m_Action(() => CALLAZA_m_IsEdit(callaza_l_sForm, callaza_l_sItem)
                        ? Application.UserPicker(callaza_l_sForm, callaza_l_sItem)
                        : Application.UserPress(callaza_l_sForm, callaza_l_sItem));
                    return;
                }
                case "click":
                case "dblclick":
                {
                    string callaza_l_sForm = CALLAZA_m_Next(ref callaza_l_sRest, "FORM");
                    string callaza_l_sMatrix = CALLAZA_m_Next(ref callaza_l_sRest, "MATRIX");
                    string callaza_l_sCol = CALLAZA_m_Next(ref callaza_l_sRest, "COL");
                    int callaza_l_iRow = CALLAZA_m_Int(CALLAZA_m_Next(ref callaza_l_sRest, "ROW"), "ROW");
                    CALLAZA_m_NoMore(callaza_l_sRest);
                    bool callaza_l_bDouble = callaza_l_sCommand == "dblclick";
                    CALLAZA_m_Action(() => callaza_l_bDouble
                        ? Application.UserDoubleClick(callaza_l_sForm, callaza_l_sMatrix, callaza_l_sCol, callaza_l_iRow)
                        : Application.UserClick(callaza_l_sForm, callaza_l_sMatrix, callaza_l_sCol, callaza_l_iRow));
                    return;
                }
                case "close":
                {
                    string callaza_l_sForm = CALLAZA_m_Next(ref callaza_l_sRest, "FORM");
                    CALLAZA_m_NoMore(callaza_l_sRest);
                    Application.ResolveForm(callaza_l_sForm);
                    CALLAZA_m_Action(() => Application.UserCloseForm(callaza_l_sForm));
                    return;
                }
                default:
                    throw new ArgumentException("unknown command \"" + callaza_l_sCommand
                        + "\" (menus, menu, forms, open, show, set, cell, select, press, click, dblclick, close, answer, language, quit).");
            }
        }

        /// <summary>The client opens one of its own forms (from its form file of ErpForms, see CALLAZA_ErpClient.cs).</summary>
        private bool CALLAZA_m_OpenErpForm(string callaza_a_sType)
        {
            return callaza_i_clsErp.CALLAZA_m_Open(callaza_a_sType);
        }

        private bool CALLAZA_m_IsLinkColumn(string callaza_a_sForm, string callaza_a_sItem, string callaza_a_sCol)
        {
            Form callaza_l_f = Application.ResolveForm(callaza_a_sForm);
            return callaza_l_f.Items.Exists(callaza_a_sItem) && callaza_l_f.Items.Item(callaza_a_sItem).Specific is Matrix callaza_l_m
                && callaza_l_m.Columns.Exists(callaza_a_sCol) && callaza_l_m.Columns.Item(callaza_a_sCol).Type == BoFormItemTypes.it_LINKED_BUTTON;
        }

        private bool CALLAZA_m_IsEdit(string callaza_a_sForm, string callaza_a_sItem)
        {
            Form callaza_l_f = Application.ResolveForm(callaza_a_sForm);
            return callaza_l_f.Items.Exists(callaza_a_sItem) && callaza_l_f.Items.Item(callaza_a_sItem).Specific is EditText;
        }

        /// <summary>Runs a user's action and shows the forms it opened and closed, and whether the add-on cancelled it.</summary>
        private void CALLAZA_m_Action(Func<bool> callaza_a_action)
        {
            var callaza_l_before = new List<Form>();
            foreach (Form callaza_l_f in Application.Forms) callaza_l_before.Add(callaza_l_f);
            int callaza_l_iThreads = CALLAZA_m_ThreadCount();
            bool callaza_l_bOK = callaza_a_action();
            CALLAZA_m_AwaitThreads(callaza_l_iThreads);
            var callaza_l_after = new List<Form>();
            foreach (Form callaza_l_f in Application.Forms) callaza_l_after.Add(callaza_l_f);
            foreach (Form callaza_l_f in callaza_l_before)
                if (!callaza_l_after.Contains(callaza_l_f))
                    callaza_i_writer.WriteLine("Form closed: " + callaza_l_f.UniqueID + " " + callaza_l_f.TypeEx);
            foreach (Form callaza_l_f in callaza_l_after)
                if (!callaza_l_before.Contains(callaza_l_f))
                    callaza_i_writer.WriteLine("Form opened: " + callaza_l_f.UniqueID + " " + callaza_l_f.TypeEx + " \"" + callaza_l_f.Title + "\"");
            if (!callaza_l_bOK) callaza_i_writer.WriteLine("Cancelled by the add-on.");
        }

        /// <summary>The number of threads of the process (/proc/self/task); -1 where that is unknown.</summary>
        private static int CALLAZA_m_ThreadCount()
        {
            try
            {
                return Directory.GetDirectories("/proc/self/task").Length;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Waits (2 s at most) until the threads that a user's action started have ended: the add-on runs
        /// its file and folder dialogs (and prints, stored procedures) on threads of their own, and what
        /// they show and change belongs to the action.
        /// </summary>
        private static void CALLAZA_m_AwaitThreads(int callaza_a_iBefore)
        {
            if (callaza_a_iBefore < 0) return;
            var callaza_l_sw = System.Diagnostics.Stopwatch.StartNew();
            while (CALLAZA_m_ThreadCount() > callaza_a_iBefore && callaza_l_sw.ElapsedMilliseconds < 2000)
            {
                System.Threading.Thread.Sleep(5);
            }
        }

        /// <summary>The next word of the rest of the line (the rest loses it and the blanks after it).</summary>
        private static string CALLAZA_m_Next(ref string callaza_a_sRest, string callaza_a_sWhat)
        {
            string callaza_l_s = callaza_a_sRest.TrimStart();
            if (callaza_l_s == "") throw new ArgumentException(callaza_a_sWhat + " is missing.");
            int callaza_l_i = 0;
            while (callaza_l_i < callaza_l_s.Length && !char.IsWhiteSpace(callaza_l_s[callaza_l_i])) callaza_l_i++;
            callaza_a_sRest = callaza_l_s.Substring(callaza_l_i).TrimStart();
            return callaza_l_s.Substring(0, callaza_l_i);
        }

        private static void CALLAZA_m_NoMore(string callaza_a_sRest)
        {
            if (callaza_a_sRest.Trim() != "") throw new ArgumentException("unexpected \"" + callaza_a_sRest.Trim() + "\" at the end of the command.");
        }

        private static int CALLAZA_m_Int(string callaza_a_s, string callaza_a_sWhat)
        {
            int callaza_l_i;
            if (!int.TryParse(callaza_a_s, NumberStyles.Integer, CultureInfo.InvariantCulture, out callaza_l_i))
                throw new ArgumentException(callaza_a_sWhat + " must be a number, not \"" + callaza_a_s + "\".");
            return callaza_l_i;
        }

        private void CALLAZA_m_Error(string callaza_a_sMessage)
        {
            callaza_i_writer.WriteLine("error: " + callaza_a_sMessage);
        }

        /// <summary>The message of an exception on one line (the inner one of a reflection call).</summary>
        private static string CALLAZA_m_Message(Exception callaza_a_ex)
        {
            Exception callaza_l_ex = callaza_a_ex;
            while (callaza_l_ex is System.Reflection.TargetInvocationException && callaza_l_ex.InnerException != null) callaza_l_ex = callaza_l_ex.InnerException;
            string callaza_l_s = callaza_l_ex.Message ?? callaza_l_ex.GetType().Name;
            if (callaza_l_ex.InnerException != null && !(callaza_l_ex is ArgumentException)) callaza_l_s += " (" + callaza_l_ex.InnerException.Message + ")";
            return Regex.Replace(callaza_l_s, "\\s*[\\r\\n]+\\s*", " ").Trim();
        }

        #endregion
    }
}
