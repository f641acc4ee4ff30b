// Stands in for the ERP client plus the main add-on (the start): the client's own forms and its own
// work on them. The forms are defined by the form files of stubs/Host/ErpForms (the UI stand-in's
// format, see stubs/SAPbouiCOM/FormLoader.cs), with only the items and columns the add-on uses, and
// are bound to the ERP tables of the company database (stubs/SAPbobsCOM/erp.sql):
//   Document.srf   the marketing documents (133, 139 ... 182, 60091, 60092; header, lines, partner)
//   150.srf        item master data        134.srf  business partner master data
//   1473000075.srf another form of the items, with their Intrastat user fields (worked as 150)
//   866.srf        exchange rates          Picker.srf  the value picker of a field
//   UserTable.srf  the form of a user table       425.srf  Copy From (documents to copy lines from)
// The side form of a form's user fields (type: the negative form type) is made from the form's
// data source 0: one item per user field (U_...), a combo box where the field has valid values; it
// shows the same record as its form.
// The client's work (Application.ClientWork, between the before and the after event of the user's
// action):
//   document   4 (partner) typed: the partner is loaded into data source OCRD and its name shown;
//              38/1 (item) typed (or 38/4 bar code): description, quantity 1, unit, inventory units
//              per unit, status O, a new empty last row; 1 in add mode: the header and the lines
//              (rows with an item) are written to the header and lines tables, then the form shows a
//              new document; 10000329 chosen: the document is copied to a new document of that type;
//              2 closes; menus 1290 first, 1289 previous, 1288 next, 1291 last record (on the active
//              document) load a saved document of the form's tables (header, lines, its partner into
//              OCRD; next and previous go round, from add mode to the first / last one), the form in
//              OK mode, then et_FORM_DATA_LOAD; a changed value puts it in update mode, where 1
//              writes the header and the lines (rows with an item) back; 1 in OK mode closes
//   150, 134   1 in find mode finds the record of the code in 5, in add mode adds it, in update mode
//              updates it, in OK mode closes; a change on the side form puts the form in update mode;
//              menu 1282 (Add) turns the active one to add mode
//   866        12/13 changed: the month is shown; 1 saves the rates typed in (update) or closes (OK)
//   picker     the picker of a field with a formatted search ("CSHS" -> "OUQR") opens the list of its
//              query; 3 typed selects the first row beginning with it; 1 or a double click closes it
//              and enters the row's first value into the field as the user does; 2 closes
//   user table opened by the table's menu ("OUTB" "MenuUID", menu 3333 opens 866); 1 saves (update)
//              or closes (OK)
//   425        lists the open documents of the partner of the document it is opened on; 49 copies
//              the chosen document's lines to it and closes
// What the client does is written as "Client: ..." lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;
using SAPbouiCOM;

namespace CALLAZA.Host
{
    internal sealed class CALLAZA_ErpClient
    {
        /// <summary>Document form type -> header table, lines table, sales "P" / purchase "N", object type.</summary>
        private static readonly Dictionary<string, string[]> callaza_i_dictDocuments = new Dictionary<string, string[]>
        {
            { "133", new[] { "OINV", "INV1", "P", "13" } },
            { "139", new[] { "ORDR", "RDR1", "P", "17" } },
            { "140", new[] { "ODLN", "DLN1", "P", "15" } },
            { "141", new[] { "OPCH", "PCH1", "N", "18" } },
            { "142", new[] { "OPOR", "POR1", "N", "22" } },
            { "143", new[] { "OPDN", "PDN1", "N", "20" } },
            { "149", new[] { "OQUT", "QUT1", "P", "23" } },
            { "179", new[] { "ORIN", "RIN1", "P", "14" } },
            { "180", new[] { "ORDN", "RDN1", "P", "16" } },
            { "181", new[] { "ORPC", "RPC1", "N", "19" } },
            { "182", new[] { "ORPD", "RPD1", "N", "21" } },
            { "60091", new[] { "OINV", "INV1", "P", "13" } },
            { "60092", new[] { "OPCH", "PCH1", "N", "18" } },
        };

        /// <summary>Master data form type -> table, key field, key item, object type.</summary>
        private static readonly Dictionary<string, string[]> callaza_i_dictMasters = new Dictionary<string, string[]>
        {
            { "150", new[] { "OITM", "ItemCode", "5", "4" } },
            { "1473000075", new[] { "OITM", "ItemCode", "5", "4" } },
            { "134", new[] { "OCRD", "CardCode", "5", "2" } },
        };

        /// <summary>An open form of the client's and what the client knows of it.</summary>
        private sealed class CALLAZA_OpenForm
        {
            public string Kind = "";           // document, master, udf, rates, picker, usertable, copyfrom
            public SAPbouiCOM.Form Form;
            public SAPbouiCOM.Form Udf;        // its side form of user fields
            public SAPbouiCOM.Form Main;       // of a side form: its form
            public string Table = "";          // data source 0 (header, master, user table)
            public string Lines = "";
            public string KeyField = "";
            public string KeyItem = "";
            public string SalesPurchase = "";
            public string ObjectType = "";
            public string CallerUID = "";      // picker, Copy From: the form it works for
            public string CallerItem = "";
            public string CallerCol = "";
            public int CallerRow = -1;
        }

        private readonly SAPbouiCOM.Application callaza_i_app;
        private readonly SAPbobsCOM.Company callaza_i_company;
        private readonly TextWriter callaza_i_writer;
        private readonly string callaza_i_sLocalCurrency;
        private readonly string callaza_i_sFormsDir;
        private readonly Dictionary<string, CALLAZA_OpenForm> callaza_i_dictOpen = new Dictionary<string, CALLAZA_OpenForm>(StringComparer.Ordinal);

        public CALLAZA_ErpClient(SAPbouiCOM.Application callaza_a_app, SAPbobsCOM.Company callaza_a_company, TextWriter callaza_a_writer, string callaza_a_sLocalCurrency)
        {
            callaza_i_app = callaza_a_app;
            callaza_i_company = callaza_a_company;
            callaza_i_writer = callaza_a_writer;
            callaza_i_sLocalCurrency = callaza_a_sLocalCurrency ?? "";
            callaza_i_sFormsDir = Path.Combine(Path.GetDirectoryName(typeof(CALLAZA_ErpClient).Assembly.Location), "ErpForms");
            callaza_i_app.ItemEvent += CALLAZA_m_OnItemEvent;
        }

        #region Opening

        /// <summary>The user opens one of the client's forms by its type (the host's open command).</summary>
        public bool CALLAZA_m_Open(string callaza_a_sType)
        {
            string callaza_l_sType = callaza_a_sType ?? "";
            if (callaza_i_dictDocuments.ContainsKey(callaza_l_sType))
            {
                CALLAZA_m_OpenDocument(callaza_l_sType);
                return true;
            }
            if (callaza_i_dictMasters.ContainsKey(callaza_l_sType))
            {
                CALLAZA_m_OpenMaster(callaza_l_sType);
                return true;
            }
            switch (callaza_l_sType)
            {
                case "866":
                    CALLAZA_m_OpenRates();
                    return true;
                case "425":
                    return CALLAZA_m_OpenCopyFrom();
            }
            // a form the host knows no items of: empty, with its load and data-load events
            SAPbouiCOM.Form callaza_l_form = callaza_i_app.Forms.AddEmpty(callaza_l_sType, null, CALLAZA_ErpForms.CALLAZA_m_Title(callaza_l_sType));
            if (!callaza_l_form.IsOpen) return true;
            return callaza_i_app.RaiseFormData(callaza_l_form, BoEventTypes.et_FORM_DATA_LOAD, "", CALLAZA_ErpForms.CALLAZA_m_ObjectType(callaza_l_sType));
        }

        /// <summary>The client's work for one of its menus; false when it is none of those handled here.</summary>
        public bool CALLAZA_m_Menu(string callaza_a_sMenuUID)
        {
            switch (callaza_a_sMenuUID ?? "")
            {
                case "3333":
                    CALLAZA_m_OpenRates();
                    return true;
                case "1288":
                case "1289":
                case "1290":
                case "1291":
                    if (CALLAZA_m_Browse(callaza_a_sMenuUID)) return true;
                    break;
                case "1282":
                    if (callaza_i_app.Forms.Count == 0) return false;
                    CALLAZA_OpenForm callaza_l_st;
                    if (!callaza_i_dictOpen.TryGetValue(callaza_i_app.Forms.ActiveForm.UniqueID, out callaza_l_st)) return false;
                    if (callaza_l_st.Kind == "udf") callaza_l_st = callaza_i_dictOpen[callaza_l_st.Main.UniqueID];
                    if (callaza_l_st.Kind != "master") return false;
                    CALLAZA_m_NewRecord(callaza_l_st);
                    return true;
            }
            string callaza_l_sTable = "";
            string callaza_l_sFormType = "";
            if (CALLAZA_m_TableExists("OUTB"))
            {
                System.Data.DataTable callaza_l_dt = CALLAZA_m_Query("SELECT \"TableName\", \"FormType\" FROM \"OUTB\" WHERE \"MenuUID\" = @p0", callaza_a_sMenuUID);
                if (callaza_l_dt.Rows.Count > 0)
                {
                    callaza_l_sTable = Convert.ToString(callaza_l_dt.Rows[0][0], CultureInfo.InvariantCulture);
                    callaza_l_sFormType = Convert.ToString(callaza_l_dt.Rows[0][1], CultureInfo.InvariantCulture);
                }
            }
            if (callaza_l_sTable == "") return false;
            CALLAZA_m_OpenUserTable(callaza_l_sTable, callaza_l_sFormType);
            return true;
        }

        private string CALLAZA_m_FormFile(string callaza_a_sFile)
        {
            string callaza_l_sPath = Path.Combine(callaza_i_sFormsDir, callaza_a_sFile);
            if (!File.Exists(callaza_l_sPath)) throw new InvalidOperationException("The client's form file " + callaza_l_sPath + " is missing.");
            return File.ReadAllText(callaza_l_sPath);
        }

        private static string CALLAZA_m_Xml(string callaza_a_s)
        {
            return SecurityElement.Escape(callaza_a_s ?? "");
        }

        private SAPbouiCOM.Form CALLAZA_m_Build(string callaza_a_sXml, CALLAZA_OpenForm callaza_a_st, Action<SAPbouiCOM.Form> callaza_a_prepare)
        {
            SAPbouiCOM.Form callaza_l_form = callaza_i_app.Forms.AddFromXml(callaza_a_sXml, null, f =>
            {
                callaza_a_st.Form = f;
                callaza_a_prepare?.Invoke(f);
            });
            if (callaza_l_form.IsOpen) callaza_i_dictOpen[callaza_l_form.UniqueID] = callaza_a_st;
            return callaza_l_form;
        }

        /// <summary>
        /// The side form of the user fields of a form's data source 0: one item per field "U_...",
        /// a combo box with the field's valid values where it has some; it shares the form's record.
        /// It is opened before its form, so that the form knows it from its load on.
        /// </summary>
        private void CALLAZA_m_OpenUdf(CALLAZA_OpenForm callaza_a_st, string callaza_a_sFormXml)
        {
            var callaza_l_doc = new System.Xml.XmlDocument();
            callaza_l_doc.LoadXml(callaza_a_sFormXml);
            System.Xml.XmlElement callaza_l_ds = null;
            foreach (System.Xml.XmlNode n in callaza_l_doc.DocumentElement["datasources"].ChildNodes)
            {
                if (n is System.Xml.XmlElement e && e.Name == "dbdatasource") { callaza_l_ds = e; break; }
            }
            var callaza_l_sb = new StringBuilder();
            callaza_l_sb.Append("<form type=\"-").Append(CALLAZA_m_Xml(callaza_a_st.Form.TypeEx)).Append("\" title=\"User-Defined Fields\" mode=\"ok\"><datasources>");
            callaza_l_sb.Append(callaza_l_ds.OuterXml).Append("</datasources><items>");
            string callaza_l_sTable = callaza_l_ds.GetAttribute("tablename");
            foreach (System.Xml.XmlNode n in callaza_l_ds.ChildNodes)
            {
                if (!(n is System.Xml.XmlElement f) || f.Name != "field") continue;
                string callaza_l_sName = f.GetAttribute("name");
                if (!callaza_l_sName.StartsWith("U_", StringComparison.Ordinal)) continue;
                bool callaza_l_bCombo = f.GetElementsByTagName("validvalue").Count > 0 || f.GetElementsByTagName("validvalues").Count > 0;
                callaza_l_sb.Append("<item uid=\"").Append(CALLAZA_m_Xml(callaza_l_sName)).Append("\" type=\"").Append(callaza_l_bCombo ? "combo" : "edit")
                    .Append("\" displaydesc=\"").Append(callaza_l_bCombo ? "1" : "0").Append("\" databind=\"").Append(CALLAZA_m_Xml(callaza_l_sTable + "." + callaza_l_sName)).Append("\"/>");
            }
            callaza_l_sb.Append("</items></form>");

            var callaza_l_st = new CALLAZA_OpenForm { Kind = "udf", Main = callaza_a_st.Form, Table = callaza_l_sTable };
            DBDataSource callaza_l_shared = callaza_a_st.Form.DataSources.DBDataSources.Item(0);
            SAPbouiCOM.Form callaza_l_udf = CALLAZA_m_Build(callaza_l_sb.ToString(), callaza_l_st, f => f.DataSources.DBDataSources.AddShared(callaza_l_shared));
            if (!callaza_l_udf.IsOpen) return;
            callaza_a_st.Udf = callaza_l_udf;
            callaza_a_st.Form.UDFFormUID = callaza_l_udf.UniqueID;
        }

        private void CALLAZA_m_OpenDocument(string callaza_a_sType)
        {
            string[] callaza_l_a = callaza_i_dictDocuments[callaza_a_sType];
            var callaza_l_st = new CALLAZA_OpenForm
            {
                Kind = "document", Table = callaza_l_a[0], Lines = callaza_l_a[1], SalesPurchase = callaza_l_a[2], ObjectType = callaza_l_a[3], KeyField = "DocEntry",
            };
            string callaza_l_sXml = CALLAZA_m_FormFile("Document.srf")
                .Replace("$TYPE$", CALLAZA_m_Xml(callaza_a_sType)).Replace("$TITLE$", CALLAZA_m_Xml(CALLAZA_ErpForms.CALLAZA_m_Title(callaza_a_sType)))
                .Replace("$HEADER$", callaza_l_a[0]).Replace("$LINES$", callaza_l_a[1]);
            CALLAZA_m_Build(callaza_l_sXml, callaza_l_st, f =>
            {
                CALLAZA_m_NewDocument(callaza_l_st);
                CALLAZA_m_OpenUdf(callaza_l_st, callaza_l_sXml);
            });
        }

        private void CALLAZA_m_OpenMaster(string callaza_a_sType)
        {
            string[] callaza_l_a = callaza_i_dictMasters[callaza_a_sType];
            var callaza_l_st = new CALLAZA_OpenForm { Kind = "master", Table = callaza_l_a[0], KeyField = callaza_l_a[1], KeyItem = callaza_l_a[2], ObjectType = callaza_l_a[3] };
            string callaza_l_sXml = CALLAZA_m_FormFile(callaza_a_sType + ".srf");
            CALLAZA_m_Build(callaza_l_sXml, callaza_l_st, f =>
            {
                DBDataSource callaza_l_ds = f.DataSources.DBDataSources.Item(0);
                callaza_l_ds.Clear();
                callaza_l_ds.InsertRecord(0);
                CALLAZA_m_SetMode(callaza_l_st, BoFormMode.fm_FIND_MODE);
                CALLAZA_m_OpenUdf(callaza_l_st, callaza_l_sXml);
            });
        }

        private void CALLAZA_m_OpenRates()
        {
            var callaza_l_st = new CALLAZA_OpenForm { Kind = "rates", Table = "ORTT" };
            var callaza_l_sb = new StringBuilder();
            foreach (System.Data.DataRow r in CALLAZA_m_Query("SELECT \"CurrCode\" FROM \"OCRN\" WHERE \"CurrCode\" <> @p0 ORDER BY 1", callaza_i_sLocalCurrency).Rows)
            {
                string callaza_l_sCur = CALLAZA_m_Xml(Convert.ToString(r[0], CultureInfo.InvariantCulture));
                callaza_l_sb.Append("      <column uid=\"").Append(callaza_l_sCur).Append("\" title=\"").Append(callaza_l_sCur).Append("\"/>\n");
            }
            string callaza_l_sXml = CALLAZA_m_FormFile("866.srf").Replace("$COLUMNS$", callaza_l_sb.ToString());
            SAPbouiCOM.Form callaza_l_form = CALLAZA_m_Build(callaza_l_sXml, callaza_l_st, f =>
            {
                ((EditText)f.Items.Item("12").Specific).Value = DateTime.Today.Year.ToString(CultureInfo.InvariantCulture);
                ((ComboBox)f.Items.Item("13").Specific).Select(DateTime.Today.Month.ToString(CultureInfo.InvariantCulture), BoSearchKey.psk_ByValue);
                Matrix callaza_l_m = (Matrix)f.Items.Item("4").Specific;
                callaza_l_m.SelectionMode = BoMatrixSelect.ms_Single;
                callaza_l_m.AddRow(31);
                CALLAZA_m_ShowRates(callaza_l_st);
            });
            // the add-on may have preset the year and the month on the form's load
            if (callaza_l_form.IsOpen) CALLAZA_m_ShowRates(callaza_l_st);
        }

        /// <summary>Opens the form of the user table (name without "@") as its menu does.</summary>
        public void CALLAZA_m_OpenUserTable(string callaza_a_sTable, string callaza_a_sFormType)
        {
            string callaza_l_sTable = "@" + callaza_a_sTable.TrimStart('@');
            string callaza_l_sDescr = "";
            if (CALLAZA_m_TableExists("OUTB"))
            {
                System.Data.DataTable callaza_l_dt = CALLAZA_m_Query("SELECT \"Descr\" FROM \"OUTB\" WHERE \"TableName\" = @p0", callaza_l_sTable.Substring(1));
                if (callaza_l_dt.Rows.Count > 0) callaza_l_sDescr = Convert.ToString(callaza_l_dt.Rows[0][0], CultureInfo.InvariantCulture);
            }
            var callaza_l_sb = new StringBuilder();
            // the user fields, in their order, titled with their descriptions (the columns' comments)
            System.Data.DataTable callaza_l_dtFields = CALLAZA_m_Query(
                "SELECT f.\"AliasID\", COALESCE(col_description(to_regclass(quote_ident(f.\"TableID\")), c.ordinal_position), '') FROM \"CUFD\" f"
                + " JOIN information_schema.columns c ON c.table_schema = current_schema() AND c.table_name = f.\"TableID\""
                + " AND lower(c.column_name) = lower('U_' || f.\"AliasID\") WHERE f.\"TableID\" = @p0 ORDER BY c.ordinal_position", callaza_l_sTable);
            foreach (System.Data.DataRow r in callaza_l_dtFields.Rows)
            {
                string callaza_l_sField = CALLAZA_m_Xml("U_" + Convert.ToString(r[0], CultureInfo.InvariantCulture));
                string callaza_l_sTitle = CALLAZA_m_Xml(Convert.ToString(r[1], CultureInfo.InvariantCulture));
                callaza_l_sb.Append("      <column uid=\"").Append(callaza_l_sField).Append("\" title=\"").Append(callaza_l_sTitle == "" ? callaza_l_sField : callaza_l_sTitle)
                    .Append("\" databind=\"").Append(CALLAZA_m_Xml(callaza_l_sTable)).Append('.').Append(callaza_l_sField).Append("\"/>\n");
            }
            string callaza_l_sXml = CALLAZA_m_FormFile("UserTable.srf")
                .Replace("$TYPE$", CALLAZA_m_Xml(string.IsNullOrEmpty(callaza_a_sFormType) ? callaza_l_sTable : callaza_a_sFormType))
                .Replace("$TITLE$", CALLAZA_m_Xml(callaza_l_sTable.Substring(1) + (callaza_l_sDescr == "" ? "" : " - " + callaza_l_sDescr)))
                .Replace("$TABLE$", CALLAZA_m_Xml(callaza_l_sTable)).Replace("$COLUMNS$", callaza_l_sb.ToString());
            var callaza_l_st = new CALLAZA_OpenForm { Kind = "usertable", Table = callaza_l_sTable, KeyField = "Code" };
            CALLAZA_m_Build(callaza_l_sXml, callaza_l_st, f => CALLAZA_m_LoadUserTable(callaza_l_st));
        }

        private void CALLAZA_m_LoadUserTable(CALLAZA_OpenForm callaza_a_st)
        {
            DBDataSource callaza_l_ds = callaza_a_st.Form.DataSources.DBDataSources.Item(0);
            callaza_l_ds.LoadRows(CALLAZA_m_Query("SELECT * FROM \"" + callaza_a_st.Table.Replace("\"", "\"\"") + "\" ORDER BY \"code\""));
            Matrix callaza_l_m = (Matrix)callaza_a_st.Form.Items.Item("3").Specific;
            callaza_l_m.LoadFromDataSource();
            for (int i = 1; i <= callaza_l_m.RowCount; i++) CALLAZA_m_SetCell(callaza_l_m, "2", i, i.ToString(CultureInfo.InvariantCulture));
            CALLAZA_m_SetMode(callaza_a_st, BoFormMode.fm_OK_MODE);
        }

        #endregion

        #region Events and the client's work

        private void CALLAZA_m_OnItemEvent(string FormUID, ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            if (pVal.EventType != BoEventTypes.et_FORM_UNLOAD || pVal.BeforeAction) return;
            CALLAZA_OpenForm callaza_l_st;
            if (!callaza_i_dictOpen.TryGetValue(FormUID ?? "", out callaza_l_st)) return;
            callaza_i_dictOpen.Remove(FormUID);
            if (callaza_l_st.Kind == "udf")
            {
                if (callaza_l_st.Main != null && callaza_l_st.Main.UDFFormUID == FormUID) callaza_l_st.Main.UDFFormUID = "";
                CALLAZA_OpenForm callaza_l_main;
                if (callaza_l_st.Main != null && callaza_i_dictOpen.TryGetValue(callaza_l_st.Main.UniqueID, out callaza_l_main)) callaza_l_main.Udf = null;
            }
            else if (callaza_l_st.Udf != null && callaza_l_st.Udf.IsOpen)
            {
                callaza_l_st.Udf.Close();
            }
        }

        /// <summary>Application.ClientWork: the client's own work for a user's action (see the file comment).</summary>
        public bool CALLAZA_m_Work(ClientWorkKind callaza_a_kind, SAPbouiCOM.Form callaza_a_form, string callaza_a_sItem, string callaza_a_sCol, int callaza_a_iRow)
        {
            if (callaza_a_kind == ClientWorkKind.Picker) return CALLAZA_m_OpenPicker(callaza_a_form, callaza_a_sItem, callaza_a_sCol, callaza_a_iRow);
            CALLAZA_OpenForm callaza_l_st;
            if (!callaza_i_dictOpen.TryGetValue(callaza_a_form.UniqueID, out callaza_l_st)) return true;
            switch (callaza_l_st.Kind)
            {
                case "document":
                    return CALLAZA_m_DocumentWork(callaza_l_st, callaza_a_kind, callaza_a_sItem, callaza_a_sCol, callaza_a_iRow);
                case "master":
                    if (callaza_a_kind == ClientWorkKind.Press) return CALLAZA_m_MasterPress(callaza_l_st, callaza_a_sItem);
                    if (callaza_a_kind == ClientWorkKind.Value) CALLAZA_m_Changed(callaza_l_st);
                    return true;
                case "udf":
                    CALLAZA_OpenForm callaza_l_main;
                    if (callaza_a_kind == ClientWorkKind.Value && callaza_l_st.Main != null && callaza_i_dictOpen.TryGetValue(callaza_l_st.Main.UniqueID, out callaza_l_main))
                    {
                        CALLAZA_m_Changed(callaza_l_main);
                    }
                    return true;
                case "rates":
                    return CALLAZA_m_RatesWork(callaza_l_st, callaza_a_kind, callaza_a_sItem);
                case "picker":
                    return CALLAZA_m_PickerWork(callaza_l_st, callaza_a_kind, callaza_a_sItem, callaza_a_iRow);
                case "usertable":
                    if (callaza_a_kind == ClientWorkKind.Press && callaza_a_sItem == "1") return CALLAZA_m_UserTablePress(callaza_l_st);
                    if (callaza_a_kind == ClientWorkKind.Press && callaza_a_sItem == "2") callaza_l_st.Form.Close();
                    return true;
                case "copyfrom":
                    return CALLAZA_m_CopyFromWork(callaza_l_st, callaza_a_kind, callaza_a_sItem, callaza_a_iRow);
            }
            return true;
        }

        /// <summary>A value of the record changed: a form in OK mode goes to update mode.</summary>
        private void CALLAZA_m_Changed(CALLAZA_OpenForm callaza_a_st)
        {
            if (callaza_a_st.Form.Mode == BoFormMode.fm_OK_MODE) CALLAZA_m_SetMode(callaza_a_st, BoFormMode.fm_UPDATE_MODE);
        }

        /// <summary>Sets the form's mode and the caption of its button 1 as the client shows it.</summary>
        private static void CALLAZA_m_SetMode(CALLAZA_OpenForm callaza_a_st, BoFormMode callaza_a_mode)
        {
            callaza_a_st.Form.Mode = callaza_a_mode;
            if (!callaza_a_st.Form.Items.Exists("1") || !(callaza_a_st.Form.Items.Item("1").Specific is Button callaza_l_b)) return;
            switch (callaza_a_mode)
            {
                case BoFormMode.fm_ADD_MODE: callaza_l_b.Caption = "Add"; break;
                case BoFormMode.fm_FIND_MODE: callaza_l_b.Caption = "Find"; break;
                case BoFormMode.fm_UPDATE_MODE: callaza_l_b.Caption = "Update"; break;
                default: callaza_l_b.Caption = "OK"; break;
            }
        }

        #endregion

        #region Documents

        private void CALLAZA_m_NewDocument(CALLAZA_OpenForm callaza_a_st)
        {
            SAPbouiCOM.Form callaza_l_f = callaza_a_st.Form;
            DBDataSource callaza_l_header = callaza_l_f.DataSources.DBDataSources.Item(callaza_a_st.Table);
            callaza_l_header.Clear();
            callaza_l_header.InsertRecord(0);
            string callaza_l_sToday = DateTime.Today.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            foreach (string callaza_l_sField in new[] { "DocDate", "DocDueDate", "TaxDate", "VatDate" }) callaza_l_header.SetValue(callaza_l_sField, 0, callaza_l_sToday);
            callaza_l_f.DataSources.DBDataSources.Item(callaza_a_st.Lines).Clear();
            callaza_l_f.DataSources.DBDataSources.Item("OCRD").Clear();
            Matrix callaza_l_m = (Matrix)callaza_l_f.Items.Item("38").Specific;
            callaza_l_m.Clear();
            callaza_l_m.AddRow(1);
            CALLAZA_m_SetMode(callaza_a_st, BoFormMode.fm_ADD_MODE);
        }

        private bool CALLAZA_m_DocumentWork(CALLAZA_OpenForm callaza_a_st, ClientWorkKind callaza_a_kind, string callaza_a_sItem, string callaza_a_sCol, int callaza_a_iRow)
        {
            SAPbouiCOM.Form callaza_l_f = callaza_a_st.Form;
            switch (callaza_a_kind)
            {
                case ClientWorkKind.Value:
                    if (callaza_a_sItem == "4")
                    {
                        string callaza_l_sCard = ((EditText)callaza_l_f.Items.Item("4").Specific).Value.Trim();
                        CALLAZA_m_LoadPartner(callaza_a_st, callaza_l_sCard);
                    }
                    else if (callaza_a_sItem == "38" && (callaza_a_sCol == "1" || callaza_a_sCol == "4"))
                    {
                        CALLAZA_m_LoadItem(callaza_a_st, callaza_a_sCol, callaza_a_iRow);
                    }
                    else if (callaza_a_sItem == "10000329")
                    {
                        CALLAZA_m_CopyTo(callaza_a_st);
                    }
                    // a change of a loaded document: button 1 says so
                    if (callaza_l_f.IsOpen && callaza_l_f.Mode == BoFormMode.fm_UPDATE_MODE) CALLAZA_m_SetMode(callaza_a_st, BoFormMode.fm_UPDATE_MODE);
                    return true;
                case ClientWorkKind.Press:
                    if (callaza_a_sItem == "1" && callaza_l_f.Mode == BoFormMode.fm_ADD_MODE) return CALLAZA_m_AddDocument(callaza_a_st);
                    if (callaza_a_sItem == "1" && callaza_l_f.Mode == BoFormMode.fm_UPDATE_MODE) return CALLAZA_m_UpdateDocument(callaza_a_st);
                    if (callaza_a_sItem == "1" && callaza_l_f.Mode == BoFormMode.fm_OK_MODE) callaza_l_f.Close();
                    if (callaza_a_sItem == "2") callaza_l_f.Close();
                    return true;
            }
            return true;
        }

        /// <summary>Loads the partner into data source OCRD and shows its name (nothing for an unknown code).</summary>
        private void CALLAZA_m_LoadPartner(CALLAZA_OpenForm callaza_a_st, string callaza_a_sCardCode)
        {
            SAPbouiCOM.Form callaza_l_f = callaza_a_st.Form;
            System.Data.DataTable callaza_l_dt = CALLAZA_m_Query("SELECT * FROM \"OCRD\" WHERE \"CardCode\" = @p0", callaza_a_sCardCode);
            callaza_l_f.DataSources.DBDataSources.Item("OCRD").LoadRows(callaza_l_dt);
            DBDataSource callaza_l_header = callaza_l_f.DataSources.DBDataSources.Item(callaza_a_st.Table);
            if (callaza_l_dt.Rows.Count == 0)
            {
                if (callaza_a_sCardCode != "") callaza_i_writer.WriteLine("Client: no business partner \"" + callaza_a_sCardCode + "\".");
                callaza_l_header.SetValue("CardName", 0, "");
                return;
            }
            // Only CardName is taken from the partner into the header. The real client also fills
            // the currency, the payment terms, the contact person and the addresses from the
            // partner. Here those header fields keep whatever they held.
            callaza_l_header.SetValue("CardName", 0, Convert.ToString(callaza_l_dt.Rows[0]["CardName"], CultureInfo.InvariantCulture));
        }

        /// <summary>Fills a line from the item typed into column 1 (or found by the bar code of column 4).</summary>
        private void CALLAZA_m_LoadItem(CALLAZA_OpenForm callaza_a_st, string callaza_a_sCol, int callaza_a_iRow)
        {
            Matrix callaza_l_m = (Matrix)callaza_a_st.Form.Items.Item("38").Specific;
            string callaza_l_sValue = CALLAZA_m_GetCell(callaza_l_m, callaza_a_sCol, callaza_a_iRow).Trim();
            if (callaza_l_sValue == "") return;
            System.Data.DataTable callaza_l_dt = CALLAZA_m_Query("SELECT * FROM \"OITM\" WHERE \"" + (callaza_a_sCol == "4" ? "CodeBars" : "ItemCode") + "\" = @p0", callaza_l_sValue);
            if (callaza_l_dt.Rows.Count == 0)
            {
                callaza_i_writer.WriteLine("Client: no item \"" + callaza_l_sValue + "\".");
                return;
            }
            System.Data.DataRow callaza_l_dr = callaza_l_dt.Rows[0];
            bool callaza_l_bSales = callaza_a_st.SalesPurchase == "P";
            // A line gets only the item code, description, bar code, quantity, unit, units per
            // unit and status. The real client also fills the price from the partner's price list,
            // the tax code and the warehouse, which stay empty here.
            CALLAZA_m_SetCell(callaza_l_m, "1", callaza_a_iRow, Convert.ToString(callaza_l_dr["ItemCode"], CultureInfo.InvariantCulture));
            CALLAZA_m_SetCell(callaza_l_m, "3", callaza_a_iRow, Convert.ToString(callaza_l_dr["ItemName"], CultureInfo.InvariantCulture));
            CALLAZA_m_SetCell(callaza_l_m, "4", callaza_a_iRow, Convert.ToString(callaza_l_dr["CodeBars"], CultureInfo.InvariantCulture));
            if (CALLAZA_m_Number(CALLAZA_m_GetCell(callaza_l_m, "11", callaza_a_iRow)) == 0) CALLAZA_m_SetCell(callaza_l_m, "11", callaza_a_iRow, "1");
            CALLAZA_m_SetCell(callaza_l_m, "12", callaza_a_iRow, Convert.ToString(callaza_l_dr[callaza_l_bSales ? "SalUnitMsr" : "BuyUnitMsr"], CultureInfo.InvariantCulture));
            decimal callaza_l_dPer = CALLAZA_m_Number(Convert.ToString(callaza_l_dr[callaza_l_bSales ? "NumInSale" : "NumInBuy"], CultureInfo.InvariantCulture));
            CALLAZA_m_SetCell(callaza_l_m, "213", callaza_a_iRow, CALLAZA_m_Text(callaza_l_dPer == 0 ? 1 : callaza_l_dPer));
            CALLAZA_m_SetCell(callaza_l_m, "40", callaza_a_iRow, "O");
            // the client keeps an empty row at the end for the next line: bound to no record of the
            // lines (a loaded document's current record is its first line)
            if (callaza_a_iRow != callaza_l_m.RowCount) return;
            DBDataSource callaza_l_lines = callaza_a_st.Form.DataSources.DBDataSources.Item(callaza_a_st.Lines);
            int callaza_l_iOffset = callaza_l_lines.Offset;
            callaza_l_lines.Offset = callaza_l_lines.Size;
            callaza_l_m.AddRow(1);
            callaza_l_lines.Offset = callaza_l_iOffset;
        }

        /// <summary>Button 1 in add mode: writes the header and the lines with an item; then a new document.</summary>
        private bool CALLAZA_m_AddDocument(CALLAZA_OpenForm callaza_a_st)
        {
            SAPbouiCOM.Form callaza_l_f = callaza_a_st.Form;
            DBDataSource callaza_l_header = callaza_l_f.DataSources.DBDataSources.Item(callaza_a_st.Table);
            DBDataSource callaza_l_lines = callaza_l_f.DataSources.DBDataSources.Item(callaza_a_st.Lines);
            Matrix callaza_l_m = (Matrix)callaza_l_f.Items.Item("38").Specific;
            if (callaza_l_header.GetValue("CardCode", 0).Trim() == "")
            {
                callaza_i_writer.WriteLine("Client: the document was not added: choose a business partner.");
                return false;
            }
            int callaza_l_iDocNum;
            try
            {
                callaza_l_m.FlushToDataSource();
                bool callaza_l_bLines = false;
                for (int i = 0; i < callaza_l_lines.Size; i++)
                {
                    if (callaza_l_lines.GetValue("ItemCode", i).Trim() != "") callaza_l_bLines = true;
                }
                if (!callaza_l_bLines)
                {
                    callaza_i_writer.WriteLine("Client: the document was not added: it has no lines.");
                    return false;
                }
                // DocEntry and DocNum are each the table's largest value plus one. The real client
                // takes DocEntry from the object's next internal key and DocNum from the
                // document's numbering series, so numbers here follow only the rows already in the
                // header table.
                int callaza_l_iEntry = CALLAZA_m_NextNumber(callaza_a_st.Table, "DocEntry");
                callaza_l_iDocNum = CALLAZA_m_NextNumber(callaza_a_st.Table, "DocNum");
                Dictionary<string, object> callaza_l_values = CALLAZA_m_Record(callaza_l_header, 0);
                callaza_l_values["DocEntry"] = callaza_l_iEntry;
                callaza_l_values["DocNum"] = callaza_l_iDocNum;
                callaza_l_values["DocStatus"] = "O";
                // Only the header row (with DocStatus O) and the rows with an item are written.
                // The real client also computes the totals and taxes, and for documents such as
                // invoices and deliveries it posts the journal entry and the stock movement. None
                // of this happens here.
                CALLAZA_m_Insert(callaza_a_st.Table, callaza_l_values);
                CALLAZA_m_InsertLines(callaza_a_st, callaza_l_iEntry);
            }
            catch (Exception ex)
            {
                callaza_i_writer.WriteLine("Client: the document was not added: " + ex.Message);
                return false;
            }
            finally
            {
                callaza_l_lines.Clear();
            }
            callaza_i_writer.WriteLine("Client: " + callaza_l_f.Title + " " + callaza_l_iDocNum.ToString(CultureInfo.InvariantCulture) + " added.");
            CALLAZA_m_NewDocument(callaza_a_st);
            return true;
        }

        /// <summary>Writes the lines of the document's lines source that have an item, numbered from 0.</summary>
        private void CALLAZA_m_InsertLines(CALLAZA_OpenForm callaza_a_st, object callaza_a_oEntry)
        {
            DBDataSource callaza_l_lines = callaza_a_st.Form.DataSources.DBDataSources.Item(callaza_a_st.Lines);
            int callaza_l_iLine = 0;
            for (int i = 0; i < callaza_l_lines.Size; i++)
            {
                if (callaza_l_lines.GetValue("ItemCode", i).Trim() == "") continue;
                Dictionary<string, object> callaza_l_values = CALLAZA_m_Record(callaza_l_lines, i);
                callaza_l_values["DocEntry"] = callaza_a_oEntry;
                callaza_l_values["LineNum"] = callaza_l_iLine++;
                CALLAZA_m_Insert(callaza_a_st.Lines, callaza_l_values);
            }
        }

        /// <summary>Combo 10000329 (Copy To): a new document of the chosen object type with this one's partner, header user fields and lines.</summary>
        private void CALLAZA_m_CopyTo(CALLAZA_OpenForm callaza_a_st)
        {
            string callaza_l_sObjType = ((ComboBox)callaza_a_st.Form.Items.Item("10000329").Specific).Value;
            string callaza_l_sTarget = "";
            foreach (KeyValuePair<string, string[]> kv in callaza_i_dictDocuments)
            {
                if (kv.Value[3] == callaza_l_sObjType && kv.Key.Length == 3) { callaza_l_sTarget = kv.Key; break; }
            }
            if (callaza_l_sTarget == "") return;
            DBDataSource callaza_l_srcHeader = callaza_a_st.Form.DataSources.DBDataSources.Item(callaza_a_st.Table);
            Matrix callaza_l_srcM = (Matrix)callaza_a_st.Form.Items.Item("38").Specific;
            CALLAZA_m_OpenDocument(callaza_l_sTarget);
            SAPbouiCOM.Form callaza_l_target = callaza_i_app.Forms.ActiveForm;
            CALLAZA_OpenForm callaza_l_st;
            if (!callaza_i_dictOpen.TryGetValue(callaza_l_target.UniqueID, out callaza_l_st) || callaza_l_st.Kind != "document") return;
            DBDataSource callaza_l_header = callaza_l_target.DataSources.DBDataSources.Item(callaza_l_st.Table);
            // Only CardCode and the header's user fields are carried over, and the lines are
            // copied cell by cell. The real client links each new line to its base document and
            // line, and closes the base document once all of it is copied. Here the source keeps
            // its status and nothing links the two documents.
            foreach (string callaza_l_sField in callaza_l_srcHeader.FieldNames)
            {
                if (callaza_l_sField == "CardCode" || callaza_l_sField.StartsWith("U_", StringComparison.OrdinalIgnoreCase))
                    callaza_l_header.SetValue(callaza_l_sField, 0, callaza_l_srcHeader.GetValue(callaza_l_sField, 0));
            }
            CALLAZA_m_LoadPartner(callaza_l_st, callaza_l_header.GetValue("CardCode", 0));
            CALLAZA_m_CopyLines(callaza_l_srcM, callaza_l_st);
            callaza_i_writer.WriteLine("Client: copied to " + callaza_l_target.Title + ".");
        }

        /// <summary>Appends the rows with an item of a lines matrix to a document's lines (the same columns).</summary>
        private void CALLAZA_m_CopyLines(Matrix callaza_a_src, CALLAZA_OpenForm callaza_a_st)
        {
            Matrix callaza_l_m = (Matrix)callaza_a_st.Form.Items.Item("38").Specific;
            for (int r = 1; r <= callaza_a_src.RowCount; r++)
            {
                if (CALLAZA_m_GetCell(callaza_a_src, "1", r).Trim() == "") continue;
                int callaza_l_iRow = callaza_l_m.RowCount;
                foreach (Column c in callaza_a_src.Columns)
                {
                    if (callaza_l_m.Columns.Exists(c.UniqueID)) CALLAZA_m_SetCell(callaza_l_m, c.UniqueID, callaza_l_iRow, CALLAZA_m_GetCell(callaza_a_src, c.UniqueID, r));
                }
                callaza_l_m.AddRow(1);
            }
        }

        #endregion

        #region Browsing saved documents (menus 1288-1291)

        /// <summary>
        /// A record menu on the active document (or its side form): the first (1290), previous (1289),
        /// next (1288) or last (1291) saved document of the form's header table is loaded; next and
        /// previous go round, and from a new document (add mode) they go to the first and the last one.
        /// False when the active form is no document.
        /// </summary>
        private bool CALLAZA_m_Browse(string callaza_a_sMenuUID)
        {
            if (callaza_i_app.Forms.Count == 0) return false;
            CALLAZA_OpenForm callaza_l_st;
            if (!callaza_i_dictOpen.TryGetValue(callaza_i_app.Forms.ActiveForm.UniqueID, out callaza_l_st)) return false;
            if (callaza_l_st.Kind == "udf" && !callaza_i_dictOpen.TryGetValue(callaza_l_st.Main.UniqueID, out callaza_l_st)) return false;
            if (callaza_l_st.Kind != "document") return false;
            DBDataSource callaza_l_header = callaza_l_st.Form.DataSources.DBDataSources.Item(callaza_l_st.Table);
            int callaza_l_iCurrent = 0;
            bool callaza_l_bCurrent = callaza_l_st.Form.Mode != BoFormMode.fm_ADD_MODE && callaza_l_header.Size > 0
                && int.TryParse(callaza_l_header.GetValue("DocEntry", 0).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out callaza_l_iCurrent);
            // the document after (next) or before (previous) the shown one, else the first or the last one
            bool callaza_l_bNext = callaza_a_sMenuUID == "1288" || callaza_a_sMenuUID == "1290";
            string callaza_l_sSelect = "SELECT \"DocEntry\" FROM \"" + callaza_l_st.Table + "\"";
            string callaza_l_sOrder = " ORDER BY \"DocEntry\"" + (callaza_l_bNext ? "" : " DESC") + " LIMIT 1";
            System.Data.DataTable callaza_l_dt = null;
            if (callaza_l_bCurrent && (callaza_a_sMenuUID == "1288" || callaza_a_sMenuUID == "1289"))
                callaza_l_dt = CALLAZA_m_Query(callaza_l_sSelect + " WHERE \"DocEntry\" " + (callaza_l_bNext ? ">" : "<") + " @p0" + callaza_l_sOrder, callaza_l_iCurrent);
            if (callaza_l_dt == null || callaza_l_dt.Rows.Count == 0) callaza_l_dt = CALLAZA_m_Query(callaza_l_sSelect + callaza_l_sOrder);
            if (callaza_l_dt.Rows.Count == 0)
            {
                callaza_i_writer.WriteLine("Client: no matching record found.");
                return true;
            }
            CALLAZA_m_LoadDocument(callaza_l_st, Convert.ToInt32(callaza_l_dt.Rows[0][0], CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>
        /// Shows the saved document: its header, its lines (and an empty row for a new line) and its
        /// partner in OCRD; the form goes to OK mode and gets et_FORM_DATA_LOAD, as the client loads a
        /// document.
        /// </summary>
        private void CALLAZA_m_LoadDocument(CALLAZA_OpenForm callaza_a_st, int callaza_a_iEntry)
        {
            SAPbouiCOM.Form callaza_l_f = callaza_a_st.Form;
            DBDataSource callaza_l_header = callaza_l_f.DataSources.DBDataSources.Item(callaza_a_st.Table);
            DBDataSource callaza_l_lines = callaza_l_f.DataSources.DBDataSources.Item(callaza_a_st.Lines);
            callaza_l_header.LoadRows(CALLAZA_m_Query("SELECT * FROM \"" + callaza_a_st.Table + "\" WHERE \"DocEntry\" = @p0", callaza_a_iEntry));
            callaza_l_lines.LoadRows(CALLAZA_m_Query("SELECT * FROM \"" + callaza_a_st.Lines + "\" WHERE \"DocEntry\" = @p0 ORDER BY \"LineNum\"", callaza_a_iEntry));
            callaza_l_lines.InsertRecord(callaza_l_lines.Size);
            callaza_l_f.DataSources.DBDataSources.Item("OCRD").LoadRows(CALLAZA_m_Query("SELECT * FROM \"OCRD\" WHERE \"CardCode\" = @p0", callaza_l_header.GetValue("CardCode", 0)));
            ((Matrix)callaza_l_f.Items.Item("38").Specific).LoadFromDataSource();
            CALLAZA_m_SetMode(callaza_a_st, BoFormMode.fm_OK_MODE);
            callaza_i_writer.WriteLine("Client: " + callaza_l_f.Title + " " + callaza_l_header.GetValue("DocNum", 0) + " loaded.");
            callaza_i_app.RaiseFormData(callaza_l_f, BoEventTypes.et_FORM_DATA_LOAD, callaza_a_iEntry.ToString(CultureInfo.InvariantCulture), callaza_a_st.ObjectType);
        }

        /// <summary>Button 1 in update mode: writes the header back and replaces the lines by the rows with an item.</summary>
        private bool CALLAZA_m_UpdateDocument(CALLAZA_OpenForm callaza_a_st)
        {
            SAPbouiCOM.Form callaza_l_f = callaza_a_st.Form;
            DBDataSource callaza_l_header = callaza_l_f.DataSources.DBDataSources.Item(callaza_a_st.Table);
            string callaza_l_sEntry = callaza_l_header.GetValue("DocEntry", 0).Trim();
            try
            {
                ((Matrix)callaza_l_f.Items.Item("38").Specific).FlushToDataSource();
                // The header is written back and the lines are deleted and inserted again for
                // every document type. The real client does not let the item lines of an added
                // invoice be changed this way.
                CALLAZA_m_Update(callaza_a_st.Table, "DocEntry", callaza_l_sEntry, CALLAZA_m_Record(callaza_l_header, 0));
                CALLAZA_m_Execute("DELETE FROM \"" + callaza_a_st.Lines + "\" WHERE \"DocEntry\" = @p0", callaza_l_sEntry);
                CALLAZA_m_InsertLines(callaza_a_st, callaza_l_sEntry);
            }
            catch (Exception ex)
            {
                callaza_i_writer.WriteLine("Client: the document was not updated: " + ex.Message);
                return false;
            }
            callaza_i_writer.WriteLine("Client: " + callaza_l_f.Title + " " + callaza_l_header.GetValue("DocNum", 0) + " updated.");
            CALLAZA_m_SetMode(callaza_a_st, BoFormMode.fm_OK_MODE);
            return true;
        }

        #endregion

        #region Copy From (425)

        /// <summary>Copy From on the active document in add mode: its partner's open documents.</summary>
        private bool CALLAZA_m_OpenCopyFrom()
        {
            CALLAZA_OpenForm callaza_l_doc = null;
            if (callaza_i_app.Forms.Count > 0) callaza_i_dictOpen.TryGetValue(callaza_i_app.Forms.ActiveForm.UniqueID, out callaza_l_doc);
            if (callaza_l_doc != null && callaza_l_doc.Kind == "udf") callaza_i_dictOpen.TryGetValue(callaza_l_doc.Main.UniqueID, out callaza_l_doc);
            if (callaza_l_doc == null || callaza_l_doc.Kind != "document" || callaza_l_doc.Form.Mode != BoFormMode.fm_ADD_MODE)
            {
                callaza_i_writer.WriteLine("Client: Copy From works on a document in add mode.");
                return true;
            }
            string callaza_l_sCard = callaza_l_doc.Form.DataSources.DBDataSources.Item(callaza_l_doc.Table).GetValue("CardCode", 0).Trim();
            if (callaza_l_sCard == "")
            {
                callaza_i_writer.WriteLine("Client: Copy From needs the document's business partner.");
                return true;
            }
            var callaza_l_st = new CALLAZA_OpenForm { Kind = "copyfrom", CallerUID = callaza_l_doc.Form.UniqueID };
            CALLAZA_m_Build(CALLAZA_m_FormFile("425.srf"), callaza_l_st, f =>
            {
                Matrix callaza_l_m = (Matrix)f.Items.Item("7").Specific;
                callaza_l_m.SelectionMode = BoMatrixSelect.ms_Single;
                foreach (KeyValuePair<string, string[]> kv in callaza_i_dictDocuments)
                {
                    if (kv.Key.Length != 3 || kv.Value[2] != callaza_l_doc.SalesPurchase) continue;
                    foreach (System.Data.DataRow r in CALLAZA_m_Query("SELECT \"DocEntry\", \"DocNum\", \"DocDate\" FROM \"" + kv.Value[0]
                        + "\" WHERE \"CardCode\" = @p0 AND \"DocStatus\" = 'O' ORDER BY \"DocEntry\"", callaza_l_sCard).Rows)
                    {
                        callaza_l_m.AddRow(1);
                        int callaza_l_iRow = callaza_l_m.RowCount;
                        CALLAZA_m_SetCell(callaza_l_m, "1", callaza_l_iRow, CALLAZA_ErpForms.CALLAZA_m_Title(kv.Key));
                        CALLAZA_m_SetCell(callaza_l_m, "2", callaza_l_iRow, Convert.ToString(r["DocNum"], CultureInfo.InvariantCulture));
                        CALLAZA_m_SetCell(callaza_l_m, "3", callaza_l_iRow, r["DocDate"] is DateTime d ? d.ToString("dd.MM.yy", CultureInfo.InvariantCulture) : "");
                        CALLAZA_m_SetCell(callaza_l_m, "4", callaza_l_iRow, kv.Key + ":" + Convert.ToString(r["DocEntry"], CultureInfo.InvariantCulture));
                    }
                }
            });
            return true;
        }

        private bool CALLAZA_m_CopyFromWork(CALLAZA_OpenForm callaza_a_st, ClientWorkKind callaza_a_kind, string callaza_a_sItem, int callaza_a_iRow)
        {
            Matrix callaza_l_m = (Matrix)callaza_a_st.Form.Items.Item("7").Specific;
            int callaza_l_iRow = -1;
            if (callaza_a_kind == ClientWorkKind.Press && callaza_a_sItem == "49") callaza_l_iRow = callaza_l_m.GetNextSelectedRow(0, BoOrderType.ot_RowOrder);
            else if (callaza_a_kind == ClientWorkKind.DoubleClick && callaza_a_sItem == "7") callaza_l_iRow = callaza_a_iRow;
            else if (callaza_a_kind == ClientWorkKind.Press && callaza_a_sItem == "2")
            {
                callaza_a_st.Form.Close();
                return true;
            }
            else return true;
            if (callaza_l_iRow < 1)
            {
                callaza_i_writer.WriteLine("Client: choose a document.");
                return false;
            }
            CALLAZA_OpenForm callaza_l_doc;
            if (!callaza_i_dictOpen.TryGetValue(callaza_a_st.CallerUID, out callaza_l_doc)) return false;
            string[] callaza_l_asKey = CALLAZA_m_GetCell(callaza_l_m, "4", callaza_l_iRow).Split(':');
            string[] callaza_l_a = callaza_i_dictDocuments[callaza_l_asKey[0]];
            // the source document's lines, in the target's matrix columns
            Matrix callaza_l_target = (Matrix)callaza_l_doc.Form.Items.Item("38").Specific;
            // The source lines are copied field by field with no base reference, and the source
            // document keeps DocStatus O. The real client records the base document on each copied
            // line and closes the source once all its lines are copied.
            System.Data.DataTable callaza_l_dt = CALLAZA_m_Query("SELECT * FROM \"" + callaza_l_a[1] + "\" WHERE \"DocEntry\" = @p0 ORDER BY \"LineNum\"",
                int.Parse(callaza_l_asKey[1], CultureInfo.InvariantCulture));
            foreach (System.Data.DataRow r in callaza_l_dt.Rows)
            {
                int callaza_l_iTarget = callaza_l_target.RowCount;
                foreach (Column c in callaza_l_target.Columns)
                {
                    if (!c.DataBind.DataBound || !callaza_l_dt.Columns.Contains(c.DataBind.Alias)) continue;
                    CALLAZA_m_SetCell(callaza_l_target, c.UniqueID, callaza_l_iTarget, DBValue(r[c.DataBind.Alias]));
                }
                callaza_l_target.AddRow(1);
            }
            callaza_i_writer.WriteLine("Client: lines of " + CALLAZA_ErpForms.CALLAZA_m_Title(callaza_l_asKey[0]) + " " + CALLAZA_m_GetCell(callaza_l_m, "2", callaza_l_iRow) + " copied.");
            callaza_a_st.Form.Close();
            callaza_l_doc.Form.Select();
            return true;
        }

        #endregion

        #region Master data (150, 134)

        private void CALLAZA_m_NewRecord(CALLAZA_OpenForm callaza_a_st)
        {
            DBDataSource callaza_l_ds = callaza_a_st.Form.DataSources.DBDataSources.Item(0);
            callaza_l_ds.Clear();
            callaza_l_ds.InsertRecord(0);
            CALLAZA_m_SetMode(callaza_a_st, BoFormMode.fm_ADD_MODE);
        }

        private bool CALLAZA_m_MasterPress(CALLAZA_OpenForm callaza_a_st, string callaza_a_sItem)
        {
            SAPbouiCOM.Form callaza_l_f = callaza_a_st.Form;
            if (callaza_a_sItem == "2")
            {
                callaza_l_f.Close();
                return true;
            }
            if (callaza_a_sItem != "1") return true;
            DBDataSource callaza_l_ds = callaza_l_f.DataSources.DBDataSources.Item(0);
            string callaza_l_sKey = callaza_l_ds.Size > 0 ? callaza_l_ds.GetValue(callaza_a_st.KeyField, 0).Trim() : "";
            switch (callaza_l_f.Mode)
            {
                case BoFormMode.fm_FIND_MODE:
                {
                    // Find compares the code for exact equality only. In the real client's find
                    // mode the value can also hold wildcards, and several matches open a list to
                    // choose from.
                    System.Data.DataTable callaza_l_dt = CALLAZA_m_Query("SELECT * FROM \"" + callaza_a_st.Table + "\" WHERE \"" + callaza_a_st.KeyField + "\" = @p0", callaza_l_sKey);
                    if (callaza_l_dt.Rows.Count == 0)
                    {
                        callaza_i_writer.WriteLine("Client: no matching record found.");
                        return false;
                    }
                    callaza_l_ds.LoadRows(callaza_l_dt);
                    CALLAZA_m_SetMode(callaza_a_st, BoFormMode.fm_OK_MODE);
                    callaza_i_app.RaiseFormData(callaza_l_f, BoEventTypes.et_FORM_DATA_LOAD, callaza_l_sKey, callaza_a_st.ObjectType);
                    return true;
                }
                case BoFormMode.fm_ADD_MODE:
                case BoFormMode.fm_UPDATE_MODE:
                {
                    if (callaza_l_sKey == "")
                    {
                        callaza_i_writer.WriteLine("Client: the record was not saved: its code is empty.");
                        return false;
                    }
                    bool callaza_l_bAdd = callaza_l_f.Mode == BoFormMode.fm_ADD_MODE;
                    try
                    {
                        Dictionary<string, object> callaza_l_values = CALLAZA_m_Record(callaza_l_ds, 0);
                        if (callaza_l_bAdd) CALLAZA_m_Insert(callaza_a_st.Table, callaza_l_values);
                        else CALLAZA_m_Update(callaza_a_st.Table, callaza_a_st.KeyField, callaza_l_sKey, callaza_l_values);
                    }
                    catch (Exception ex)
                    {
                        callaza_i_writer.WriteLine("Client: the record was not saved: " + ex.Message);
                        return false;
                    }
                    callaza_i_writer.WriteLine("Client: " + callaza_l_f.Title + " " + callaza_l_sKey + (callaza_l_bAdd ? " added." : " updated."));
                    if (callaza_l_bAdd) CALLAZA_m_NewRecord(callaza_a_st);
                    else CALLAZA_m_SetMode(callaza_a_st, BoFormMode.fm_OK_MODE);
                    return true;
                }
                default:
                    callaza_l_f.Close();
                    return true;
            }
        }

        #endregion

        #region Exchange rates (866)

        private void CALLAZA_m_ShowRates(CALLAZA_OpenForm callaza_a_st)
        {
            SAPbouiCOM.Form callaza_l_f = callaza_a_st.Form;
            int callaza_l_iYear, callaza_l_iMonth;
            Matrix callaza_l_m = (Matrix)callaza_l_f.Items.Item("4").Specific;
            bool callaza_l_bDate = CALLAZA_m_YearMonth(callaza_a_st, out callaza_l_iYear, out callaza_l_iMonth);
            var callaza_l_dictRates = new Dictionary<string, string>(StringComparer.Ordinal);
            if (callaza_l_bDate)
            {
                foreach (System.Data.DataRow r in CALLAZA_m_Query("SELECT \"RateDate\", \"Currency\", \"Rate\" FROM \"ORTT\" WHERE \"RateDate\" >= @p0 AND \"RateDate\" < @p1",
                    new DateTime(callaza_l_iYear, callaza_l_iMonth, 1), new DateTime(callaza_l_iYear, callaza_l_iMonth, 1).AddMonths(1)).Rows)
                {
                    callaza_l_dictRates[((DateTime)r["RateDate"]).Day.ToString(CultureInfo.InvariantCulture) + "|" + Convert.ToString(r["Currency"], CultureInfo.InvariantCulture)]
                        = CALLAZA_m_Text(CALLAZA_m_Number(DBValue(r["Rate"])));
                }
            }
            int callaza_l_iDays = callaza_l_bDate ? DateTime.DaysInMonth(callaza_l_iYear, callaza_l_iMonth) : 0;
            for (int callaza_l_iDay = 1; callaza_l_iDay <= callaza_l_m.RowCount; callaza_l_iDay++)
            {
                CALLAZA_m_SetCell(callaza_l_m, "0", callaza_l_iDay, callaza_l_iDay <= callaza_l_iDays ? callaza_l_iDay.ToString(CultureInfo.InvariantCulture) : "");
                foreach (Column c in callaza_l_m.Columns)
                {
                    if (c.UniqueID == "0") continue;
                    string callaza_l_sRate;
                    callaza_l_dictRates.TryGetValue(callaza_l_iDay.ToString(CultureInfo.InvariantCulture) + "|" + c.Title, out callaza_l_sRate);
                    CALLAZA_m_SetCell(callaza_l_m, c.UniqueID, callaza_l_iDay, callaza_l_iDay <= callaza_l_iDays ? callaza_l_sRate ?? "" : "");
                }
            }
            CALLAZA_m_SetMode(callaza_a_st, BoFormMode.fm_OK_MODE);
        }

        private static bool CALLAZA_m_YearMonth(CALLAZA_OpenForm callaza_a_st, out int callaza_a_iYear, out int callaza_a_iMonth)
        {
            callaza_a_iMonth = 0;
            return int.TryParse(((EditText)callaza_a_st.Form.Items.Item("12").Specific).Value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out callaza_a_iYear)
                && int.TryParse(((ComboBox)callaza_a_st.Form.Items.Item("13").Specific).Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out callaza_a_iMonth)
                && callaza_a_iYear >= 1900 && callaza_a_iYear <= 9999 && callaza_a_iMonth >= 1 && callaza_a_iMonth <= 12;
        }

        private bool CALLAZA_m_RatesWork(CALLAZA_OpenForm callaza_a_st, ClientWorkKind callaza_a_kind, string callaza_a_sItem)
        {
            if (callaza_a_kind == ClientWorkKind.Value && (callaza_a_sItem == "12" || callaza_a_sItem == "13"))
            {
                CALLAZA_m_ShowRates(callaza_a_st);
                return true;
            }
            if (callaza_a_kind != ClientWorkKind.Press) return true;
            SAPbouiCOM.Form callaza_l_f = callaza_a_st.Form;
            if (callaza_a_sItem == "2" || (callaza_a_sItem == "1" && callaza_l_f.Mode != BoFormMode.fm_UPDATE_MODE))
            {
                callaza_l_f.Close();
                return true;
            }
            if (callaza_a_sItem != "1") return true;
            int callaza_l_iYear, callaza_l_iMonth;
            if (!CALLAZA_m_YearMonth(callaza_a_st, out callaza_l_iYear, out callaza_l_iMonth)) return false;
            Matrix callaza_l_m = (Matrix)callaza_l_f.Items.Item("4").Specific;
            int callaza_l_iDays = DateTime.DaysInMonth(callaza_l_iYear, callaza_l_iMonth);
            for (int callaza_l_iDay = 1; callaza_l_iDay <= Math.Min(callaza_l_iDays, callaza_l_m.RowCount); callaza_l_iDay++)
            {
                var callaza_l_date = new DateTime(callaza_l_iYear, callaza_l_iMonth, callaza_l_iDay);
                foreach (Column c in callaza_l_m.Columns)
                {
                    if (c.UniqueID == "0") continue;
                    string callaza_l_sRate = CALLAZA_m_GetCell(callaza_l_m, c.UniqueID, callaza_l_iDay).Trim();
                    if (callaza_l_sRate == "") CALLAZA_m_Execute("DELETE FROM \"ORTT\" WHERE \"RateDate\" = @p0 AND \"Currency\" = @p1", callaza_l_date, c.Title);
                    else CALLAZA_m_Execute("INSERT INTO \"ORTT\" (\"RateDate\", \"Currency\", \"Rate\") VALUES (@p0, @p1, @p2) ON CONFLICT (\"RateDate\", \"Currency\") DO UPDATE SET \"Rate\" = EXCLUDED.\"Rate\"",
                        callaza_l_date, c.Title, CALLAZA_m_Number(callaza_l_sRate));
                }
            }
            callaza_i_writer.WriteLine("Client: exchange rates updated.");
            CALLAZA_m_ShowRates(callaza_a_st);
            return true;
        }

        #endregion

        #region Value picker

        /// <summary>The picker of a field: the list of the field's formatted search, if it has one.</summary>
        private bool CALLAZA_m_OpenPicker(SAPbouiCOM.Form callaza_a_form, string callaza_a_sItem, string callaza_a_sCol, int callaza_a_iRow)
        {
            System.Data.DataTable callaza_l_dt = CALLAZA_m_Query("SELECT q.\"QString\", q.\"QName\" FROM \"CSHS\" s JOIN \"OUQR\" q ON q.\"IntrnalKey\" = s.\"QueryId\""
                + " WHERE s.\"FormID\" = @p0 AND s.\"ItemID\" = @p1 AND s.\"ColID\" = @p2", callaza_a_form.TypeEx, callaza_a_sItem, callaza_a_sCol == "" ? "-1" : callaza_a_sCol);
            if (callaza_l_dt.Rows.Count == 0)
            {
                callaza_i_writer.WriteLine("Client: no value picker on " + callaza_a_sItem + (callaza_a_sCol == "" ? "" : "/" + callaza_a_sCol) + ".");
                return true;
            }
            string callaza_l_sName = Convert.ToString(callaza_l_dt.Rows[0]["QName"], CultureInfo.InvariantCulture);
            // The formatted search's query text is run exactly as stored. The real client first
            // replaces the query's $[...] references with the current values of the form's fields,
            // and this stub does not.
            System.Data.DataTable callaza_l_rows = CALLAZA_m_Query(Convert.ToString(callaza_l_dt.Rows[0]["QString"], CultureInfo.InvariantCulture));
            var callaza_l_sb = new StringBuilder();
            for (int i = 0; i < callaza_l_rows.Columns.Count; i++)
            {
                callaza_l_sb.Append("      <column uid=\"COL").Append(i + 1).Append("\" title=\"").Append(CALLAZA_m_Xml(callaza_l_rows.Columns[i].ColumnName)).Append("\" editable=\"0\"/>\n");
            }
            string callaza_l_sXml = CALLAZA_m_FormFile("Picker.srf").Replace("$TITLE$", CALLAZA_m_Xml(callaza_l_sName == "" ? "List of Values" : callaza_l_sName))
                .Replace("$COLUMNS$", callaza_l_sb.ToString());
            var callaza_l_st = new CALLAZA_OpenForm
            {
                Kind = "picker", CallerUID = callaza_a_form.UniqueID, CallerItem = callaza_a_sItem, CallerCol = callaza_a_sCol, CallerRow = callaza_a_iRow,
            };
            SAPbouiCOM.Form callaza_l_form = CALLAZA_m_Build(callaza_l_sXml, callaza_l_st, f =>
            {
                Matrix callaza_l_m = (Matrix)f.Items.Item("4").Specific;
                callaza_l_m.SelectionMode = BoMatrixSelect.ms_Single;
                foreach (System.Data.DataRow r in callaza_l_rows.Rows)
                {
                    callaza_l_m.AddRow(1);
                    for (int i = 0; i < callaza_l_rows.Columns.Count; i++)
                        CALLAZA_m_SetCell(callaza_l_m, "COL" + (i + 1).ToString(CultureInfo.InvariantCulture), callaza_l_m.RowCount, DBValue(r[i]));
                }
            });
            // the add-on may have put a search text into 3 on the picker's load
            if (callaza_l_form.IsOpen) CALLAZA_m_PickerSearch(callaza_l_st);
            return true;
        }

        private static void CALLAZA_m_PickerSearch(CALLAZA_OpenForm callaza_a_st)
        {
            string callaza_l_sFind = ((EditText)callaza_a_st.Form.Items.Item("3").Specific).Value.Trim();
            Matrix callaza_l_m = (Matrix)callaza_a_st.Form.Items.Item("4").Specific;
            callaza_l_m.ClearSelections();
            if (callaza_l_sFind == "") return;
            for (int r = 1; r <= callaza_l_m.RowCount; r++)
            {
                if (CALLAZA_m_GetCell(callaza_l_m, "COL1", r).StartsWith(callaza_l_sFind, StringComparison.OrdinalIgnoreCase))
                {
                    callaza_l_m.SelectRow(r, true, false);
                    return;
                }
            }
        }

        private bool CALLAZA_m_PickerWork(CALLAZA_OpenForm callaza_a_st, ClientWorkKind callaza_a_kind, string callaza_a_sItem, int callaza_a_iRow)
        {
            Matrix callaza_l_m = (Matrix)callaza_a_st.Form.Items.Item("4").Specific;
            int callaza_l_iRow;
            switch (callaza_a_kind)
            {
                case ClientWorkKind.Value:
                    if (callaza_a_sItem == "3") CALLAZA_m_PickerSearch(callaza_a_st);
                    return true;
                case ClientWorkKind.DoubleClick:
                    if (callaza_a_sItem != "4" || callaza_a_iRow < 1) return true;
                    callaza_l_iRow = callaza_a_iRow;
                    break;
                case ClientWorkKind.Press:
                    if (callaza_a_sItem == "2")
                    {
                        callaza_a_st.Form.Close();
                        return true;
                    }
                    if (callaza_a_sItem != "1") return true;
                    callaza_l_iRow = callaza_l_m.GetNextSelectedRow(0, BoOrderType.ot_RowOrder);
                    break;
                default:
                    return true;
            }
            string callaza_l_sValue = callaza_l_iRow >= 1 ? CALLAZA_m_GetCell(callaza_l_m, "COL1", callaza_l_iRow) : null;
            callaza_a_st.Form.Close();
            if (callaza_l_sValue != null && callaza_i_app.Forms.Exists(callaza_a_st.CallerUID))
            {
                // the chosen value goes into the field the picker was opened on as the user's entry
                // there: the caller form goes to update mode, and the field or cell loses the focus
                SAPbouiCOM.Form callaza_l_caller = callaza_i_app.Forms.Item(callaza_a_st.CallerUID);
                if (callaza_l_caller.Items.Exists(callaza_a_st.CallerItem))
                {
                    object callaza_l_spec = callaza_l_caller.Items.Item(callaza_a_st.CallerItem).Specific;
                    if (callaza_l_spec is Matrix callaza_l_cm)
                    {
                        if (callaza_l_cm.Columns.Exists(callaza_a_st.CallerCol) && callaza_a_st.CallerRow >= 1 && callaza_a_st.CallerRow <= callaza_l_cm.RowCount)
                            callaza_i_app.UserSetCell(callaza_l_caller.UniqueID, callaza_a_st.CallerItem, callaza_a_st.CallerCol, callaza_a_st.CallerRow, callaza_l_sValue);
                    }
                    else if (callaza_l_spec is EditText)
                    {
                        callaza_i_app.UserSetValue(callaza_l_caller.UniqueID, callaza_a_st.CallerItem, callaza_l_sValue);
                    }
                }
            }
            return true;
        }

        #endregion

        #region User tables

        private bool CALLAZA_m_UserTablePress(CALLAZA_OpenForm callaza_a_st)
        {
            SAPbouiCOM.Form callaza_l_f = callaza_a_st.Form;
            if (callaza_l_f.Mode != BoFormMode.fm_UPDATE_MODE)
            {
                callaza_l_f.Close();
                return true;
            }
            Matrix callaza_l_m = (Matrix)callaza_l_f.Items.Item("3").Specific;
            DBDataSource callaza_l_ds = callaza_l_f.DataSources.DBDataSources.Item(0);
            try
            {
                callaza_l_m.FlushToDataSource();
                for (int i = 0; i < callaza_l_ds.Size; i++)
                {
                    string callaza_l_sCode = callaza_l_ds.GetValue("Code", i).Trim();
                    if (callaza_l_sCode == "") continue;
                    Dictionary<string, object> callaza_l_values = CALLAZA_m_Record(callaza_l_ds, i);
                    if (CALLAZA_m_Update(callaza_a_st.Table, "Code", callaza_l_sCode, callaza_l_values) == 0) CALLAZA_m_Insert(callaza_a_st.Table, callaza_l_values);
                }
            }
            catch (Exception ex)
            {
                callaza_i_writer.WriteLine("Client: the table was not updated: " + ex.Message);
                return false;
            }
            callaza_i_writer.WriteLine("Client: " + callaza_a_st.Table + " updated.");
            CALLAZA_m_LoadUserTable(callaza_a_st);
            return true;
        }

        #endregion

        #region Cells, numbers

        private static string CALLAZA_m_GetCell(Matrix callaza_a_m, string callaza_a_sCol, int callaza_a_iRow)
        {
            object callaza_l_spec = callaza_a_m.Columns.Item(callaza_a_sCol).Cells.Item(callaza_a_iRow).Specific;
            switch (callaza_l_spec)
            {
                case EditText e: return e.Value;
                case ComboBox c: return c.Value;
                case CheckBox ch: return ch.Checked ? ch.ValOn : ch.ValOff;
                default: return "";
            }
        }

        /// <summary>Sets a cell's stored value (a combo cell only to one of its values).</summary>
        private static void CALLAZA_m_SetCell(Matrix callaza_a_m, string callaza_a_sCol, int callaza_a_iRow, string callaza_a_sValue)
        {
            object callaza_l_spec = callaza_a_m.Columns.Item(callaza_a_sCol).Cells.Item(callaza_a_iRow).Specific;
            switch (callaza_l_spec)
            {
                case EditText e:
                    e.Value = callaza_a_sValue ?? "";
                    break;
                case ComboBox c:
                    foreach (ValidValue v in c.ValidValues)
                    {
                        if (v.Value == (callaza_a_sValue ?? "")) { c.Select(v.Value, BoSearchKey.psk_ByValue); break; }
                    }
                    break;
                case CheckBox ch:
                    ch.Checked = callaza_a_sValue == ch.ValOn;
                    break;
            }
        }

        private static decimal CALLAZA_m_Number(string callaza_a_s)
        {
            decimal callaza_l_d;
            return decimal.TryParse((callaza_a_s ?? "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out callaza_l_d) ? callaza_l_d : 0;
        }

        private static string CALLAZA_m_Text(decimal callaza_a_d)
        {
            return callaza_a_d.ToString("0.############", CultureInfo.InvariantCulture);
        }

        private static string DBValue(object callaza_a_o)
        {
            if (callaza_a_o == null || callaza_a_o is DBNull) return "";
            if (callaza_a_o is DateTime d) return d.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            if (callaza_a_o is double || callaza_a_o is decimal || callaza_a_o is float) return CALLAZA_m_Text(Convert.ToDecimal(callaza_a_o, CultureInfo.InvariantCulture));
            return Convert.ToString(callaza_a_o, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Database

        private SAPbobsCOM.Recordset CALLAZA_m_Recordset()
        {
            return (SAPbobsCOM.Recordset)callaza_i_company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
        }

        /// <summary>Rows of a select with its parameters @p0, @p1 ... (dates as DateTime, the rest as read).</summary>
        private System.Data.DataTable CALLAZA_m_Query(string callaza_a_sSql, params object[] callaza_a_aParams)
        {
            SAPbobsCOM.Recordset callaza_l_rs = CALLAZA_m_Recordset();
            callaza_l_rs.DoQuery(callaza_a_sSql, callaza_a_aParams);
            var callaza_l_dt = new System.Data.DataTable { Locale = CultureInfo.InvariantCulture };
            int callaza_l_iCount = callaza_l_rs.Fields.Count;
            for (int i = 0; i < callaza_l_iCount; i++)
            {
                SAPbobsCOM.Field callaza_l_f = callaza_l_rs.Fields.Item(i);
                string callaza_l_sName = callaza_l_f.Name;
                for (int n = 1; callaza_l_dt.Columns.Contains(callaza_l_sName); n++) callaza_l_sName = callaza_l_f.Name + n.ToString(CultureInfo.InvariantCulture);
                callaza_l_dt.Columns.Add(callaza_l_sName, callaza_l_f.Type == SAPbobsCOM.BoFieldTypes.db_Date ? typeof(DateTime) : typeof(object));
            }
            for (callaza_l_rs.MoveFirst(); !callaza_l_rs.EoF; callaza_l_rs.MoveNext())
            {
                System.Data.DataRow callaza_l_dr = callaza_l_dt.NewRow();
                for (int i = 0; i < callaza_l_iCount; i++)
                {
                    object v = callaza_l_rs.Fields.Item(i).Value;
                    callaza_l_dr[i] = v == null || (v is string && callaza_l_dt.Columns[i].DataType == typeof(DateTime)) ? DBNull.Value : v;
                }
                callaza_l_dt.Rows.Add(callaza_l_dr);
            }
            return callaza_l_dt;
        }

        private void CALLAZA_m_Execute(string callaza_a_sSql, params object[] callaza_a_aParams)
        {
            CALLAZA_m_Recordset().DoQuery(callaza_a_sSql, callaza_a_aParams);
        }

        private bool CALLAZA_m_TableExists(string callaza_a_sTable)
        {
            return CALLAZA_m_Query("SELECT 1 FROM information_schema.tables WHERE table_schema = current_schema() AND table_name = @p0", callaza_a_sTable).Rows.Count > 0;
        }

        private int CALLAZA_m_NextNumber(string callaza_a_sTable, string callaza_a_sColumn)
        {
            System.Data.DataTable callaza_l_dt = CALLAZA_m_Query("SELECT COALESCE(MAX(\"" + callaza_a_sColumn + "\"), 0) + 1 FROM \"" + callaza_a_sTable + "\"");
            return Convert.ToInt32(callaza_l_dt.Rows[0][0], CultureInfo.InvariantCulture);
        }

        /// <summary>A record of a data source: its fields and values (text).</summary>
        private static Dictionary<string, object> CALLAZA_m_Record(DBDataSource callaza_a_ds, int callaza_a_iRecord)
        {
            var callaza_l_values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (string callaza_l_sField in callaza_a_ds.FieldNames) callaza_l_values[callaza_l_sField] = callaza_a_ds.GetValue(callaza_l_sField, callaza_a_iRecord);
            return callaza_l_values;
        }

        /// <summary>The table's columns (name as it is, and whether it holds text), found without regard to case.</summary>
        private Dictionary<string, KeyValuePair<string, bool>> CALLAZA_m_Columns(string callaza_a_sTable)
        {
            var callaza_l_dict = new Dictionary<string, KeyValuePair<string, bool>>(StringComparer.OrdinalIgnoreCase);
            foreach (System.Data.DataRow r in CALLAZA_m_Query("SELECT column_name, data_type FROM information_schema.columns WHERE table_schema = current_schema() AND table_name = @p0",
                callaza_a_sTable).Rows)
            {
                string callaza_l_sType = Convert.ToString(r[1], CultureInfo.InvariantCulture);
                callaza_l_dict[Convert.ToString(r[0], CultureInfo.InvariantCulture)] = new KeyValuePair<string, bool>(Convert.ToString(r[0], CultureInfo.InvariantCulture),
                    callaza_l_sType.Contains("char") || callaza_l_sType == "text");
            }
            return callaza_l_dict;
        }

        /// <summary>The value for a column: text as it is, "" as NULL for other types.</summary>
        private static object CALLAZA_m_ColumnValue(object callaza_a_o, bool callaza_a_bText)
        {
            if (callaza_a_o is string s && !callaza_a_bText && s.Trim() == "") return null;
            return callaza_a_o;
        }

        private void CALLAZA_m_Insert(string callaza_a_sTable, Dictionary<string, object> callaza_a_values)
        {
            Dictionary<string, KeyValuePair<string, bool>> callaza_l_columns = CALLAZA_m_Columns(callaza_a_sTable);
            var callaza_l_names = new List<string>();
            var callaza_l_params = new List<object>();
            foreach (KeyValuePair<string, object> kv in callaza_a_values)
            {
                KeyValuePair<string, bool> callaza_l_col;
                if (!callaza_l_columns.TryGetValue(kv.Key, out callaza_l_col)) continue;
                callaza_l_names.Add("\"" + callaza_l_col.Key.Replace("\"", "\"\"") + "\"");
                callaza_l_params.Add(CALLAZA_m_ColumnValue(kv.Value, callaza_l_col.Value));
            }
            var callaza_l_sb = new StringBuilder("INSERT INTO \"" + callaza_a_sTable.Replace("\"", "\"\"") + "\" (" + string.Join(", ", callaza_l_names) + ") VALUES (");
            for (int i = 0; i < callaza_l_params.Count; i++) callaza_l_sb.Append(i == 0 ? "" : ", ").Append("@p").Append(i.ToString(CultureInfo.InvariantCulture));
            callaza_l_sb.Append(')');
            CALLAZA_m_Execute(callaza_l_sb.ToString(), callaza_l_params.ToArray());
        }

        /// <summary>Updates the row of the key; returns the number of rows updated.</summary>
        private int CALLAZA_m_Update(string callaza_a_sTable, string callaza_a_sKeyField, string callaza_a_sKey, Dictionary<string, object> callaza_a_values)
        {
            Dictionary<string, KeyValuePair<string, bool>> callaza_l_columns = CALLAZA_m_Columns(callaza_a_sTable);
            var callaza_l_sets = new List<string>();
            var callaza_l_params = new List<object> { callaza_a_sKey };
            foreach (KeyValuePair<string, object> kv in callaza_a_values)
            {
                KeyValuePair<string, bool> callaza_l_col;
                if (string.Equals(kv.Key, callaza_a_sKeyField, StringComparison.OrdinalIgnoreCase) || !callaza_l_columns.TryGetValue(kv.Key, out callaza_l_col)) continue;
                callaza_l_params.Add(CALLAZA_m_ColumnValue(kv.Value, callaza_l_col.Value));
                callaza_l_sets.Add("\"" + callaza_l_col.Key.Replace("\"", "\"\"") + "\" = @p" + (callaza_l_params.Count - 1).ToString(CultureInfo.InvariantCulture));
            }
            KeyValuePair<string, bool> callaza_l_key = callaza_l_columns[callaza_a_sKeyField];
            string callaza_l_sSql = "WITH u AS (UPDATE \"" + callaza_a_sTable.Replace("\"", "\"\"") + "\" SET " + string.Join(", ", callaza_l_sets)
                + " WHERE \"" + callaza_l_key.Key.Replace("\"", "\"\"") + "\" = @p0 RETURNING 1) SELECT COUNT(*) FROM u";
            if (callaza_l_sets.Count == 0) return 1;
            return Convert.ToInt32(CALLAZA_m_Query(callaza_l_sSql, callaza_l_params.ToArray()).Rows[0][0], CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
