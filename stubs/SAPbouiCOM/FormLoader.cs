// Stand-in for the ERP client's UI API: builds a form from its form file (Forms.AddFromXml).
//
// Form file format (plain XML; attribute names lower case; every attribute optional unless said):
//
// <form uid="" type="FORMTYPE" title="" left="" top="" width="" height="" pane="1"
//       mode="ok|add|update|find|view" udfform="">
//   <datasources>
//     <userdatasource uid="UD_X" type="text|longtext|date|int|shortnumber|sum|price|quantity|rate|measure|percent"
//                     size="254" value=""/>                         (uid required; type default text)
//     <dbdatasource tablename="@CALLAZA_IOHLA"/>                    (rows come from code;
//       <field name="U_X" type="date"/> ...                           fields may be declared,
//         <validvalue value="" description=""/> ...                   with their valid values (also
//         <validvalues>SELECT ...</validvalues>                       queried, as below), which
//       </field>                                                      combos bound to them show)
//     <datatable uid="DT_0"/>                                       (columns from ExecuteQuery, or declared:)
//       <column uid="C" type="text|int|float|date" size="254"/>
//   </datasources>
//   <items>
//     <item uid="ID" type="edit|extedit|combo|check|option|button|static|folder|link|matrix|grid|picture|rectangle"
//           caption="" left="" top="" width="" height=""
//           pane="N"                 an item other than a folder: shown on pane N only (= frompane/topane N);
//                                    a folder: the pane it switches the form to when pressed
//           frompane="" topane=""    panes the item shows on (0/0 = every pane)
//           enabled="1|0" visible="1|0" affectsformmode="1|0" displaydesc="1|0" rightjustified="1|0"
//           description="" linkto="ITEM" linkedobject="13" (object type of a link)
//           databind="TABLE.ALIAS"   bound to field ALIAS of the DB data source TABLE, or
//           databind="UD_X"          (no dot) bound to the user data source UD_X
//           valon="Y" valoff="N"     check box / option button values
//           group="ITEM"             folder / option button grouped with ITEM
//           selected="1"             folder selected at load (its pane is set)
//           value=""                 initial value of an unbound edit/combo
//           datatable="DT_0">        grid: the data table it shows
//       <validvalue value="" description=""/> ...                  (combo boxes)
//       <validvalues>SELECT value, description ...</validvalues>   (combo boxes and matrix columns: the
//                                    rows of a select, run through Application.QueryRunner when the form
//                                    is built, as the client fills a combo from the field's linked table;
//                                    column 0 = value, column 1 = description; a repeated value is skipped)
//       <column uid="" type="edit|combo|check|link|extedit" title="" width="" editable="1|0"
//               visible="1|0" databind="TABLE.ALIAS|UD_X" displaydesc="1|0" rightjustified="1|0"
//               affectsformmode="1|0" valon="" valoff="" linkedobject="" description="">
//         <validvalue value="" description=""/> ...                (matrix columns)
//       </column>
//     </item>
//   </items>
// </form>
//
// The loader makes the data sources first, then the items in file order, binds them, and sets the
// form's pane and mode. Unknown elements/attributes are ignored.
using System;
using System.Globalization;
using System.Xml;

namespace SAPbouiCOM
{
    internal static class FormLoader
    {
        public static Form Build(Application app, string xml, string uniqueId)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            var root = doc.DocumentElement;
            if (root == null || root.Name != "form")
                throw new ArgumentException("Form file: the root element must be <form>.");

            var form = new Form(app);
            form.UniqueID = !string.IsNullOrEmpty(uniqueId) ? uniqueId : Attr(root, "uid");
            form.TypeEx = Attr(root, "type");
            form.Title = Attr(root, "title");
            form.Left = Int(root, "left", 0);
            form.Top = Int(root, "top", 0);
            form.Width = Int(root, "width", form.Width);
            form.Height = Int(root, "height", form.Height);
            form.ClientWidth = Int(root, "clientwidth", Math.Max(0, form.Width - 10));
            form.ClientHeight = Int(root, "clientheight", Math.Max(0, form.Height - 30));
            form.UDFFormUID = Attr(root, "udfform");
            form.PaneLevel = Int(root, "pane", 1);

            var ds = root["datasources"];
            if (ds != null)
            {
                foreach (XmlNode n in ds.ChildNodes)
                {
                    if (!(n is XmlElement e)) continue;
                    switch (e.Name)
                    {
                        case "userdatasource":
                            var u = form.DataSources.UserDataSources.Add(Required(e, "uid"), DataType(Attr(e, "type")), Int(e, "size", 254));
                            if (e.HasAttribute("value")) u.ValueEx = Attr(e, "value");
                            break;
                        case "dbdatasource":
                            var d = form.DataSources.DBDataSources.Add(Required(e, "tablename"));
                            foreach (XmlNode f in e.ChildNodes)
                                if (f is XmlElement fe && fe.Name == "field")
                                {
                                    // In the client, a DB data source takes its fields and their
                                    // valid values from the table's definition in the database.
                                    // Here a field exists only if it is declared in the file, and
                                    // it is a date field only when its type attribute is exactly
                                    // "date".
                                    d.DefineField(Required(fe, "name"), Attr(fe, "type") == "date");
                                    var fv = new ValidValues();
                                    foreach (XmlNode v in fe.ChildNodes)
                                        if (v is XmlElement ve && ve.Name == "validvalue")
                                            fv.Add(Attr(ve, "value"), ve.HasAttribute("description") ? Attr(ve, "description") : Attr(ve, "value"));
                                    AddQueriedValues(app, fv, fe);
                                    foreach (ValidValue v in fv) d.DefineFieldValue(fe.GetAttribute("name"), v.Value, v.Description);
                                }
                            break;
                        case "datatable":
                            var t = form.DataSources.DataTables.Add(Required(e, "uid"));
                            foreach (XmlNode c in e.ChildNodes)
                                if (c is XmlElement ce && ce.Name == "column")
                                    t.Columns.Add(Required(ce, "uid"), FieldType(Attr(ce, "type")), Int(ce, "size", 254));
                            break;
                    }
                }
            }

            var items = root["items"];
            if (items != null)
            {
                foreach (XmlNode n in items.ChildNodes)
                    if (n is XmlElement e && e.Name == "item")
                        AddItem(form, e);
                // groups and initial selections after every item exists
                foreach (XmlNode n in items.ChildNodes)
                {
                    if (!(n is XmlElement e) || e.Name != "item") continue;
                    var item = form.Items.Item(Required(e, "uid"));
                    string group = Attr(e, "group");
                    if (group != "")
                    {
                        if (item.Specific is Folder f) f.GroupWith(group);
                        else if (item.Specific is OptionBtn o) o.GroupWith(group);
                    }
                }
                foreach (XmlNode n in items.ChildNodes)
                {
                    if (!(n is XmlElement e) || e.Name != "item" || !Bool(e, "selected", false)) continue;
                    var item = form.Items.Item(Required(e, "uid"));
                    if (item.Specific is Folder f) f.SelectSilently();
                }
            }

            if (root.HasAttribute("pane")) form.PaneLevel = Int(root, "pane", 1);
            form.Mode = Mode(Attr(root, "mode"));
            return form;
        }

        private static void AddItem(Form form, XmlElement e)
        {
            var type = ItemType(Attr(e, "type"));
            var item = form.Items.Add(Required(e, "uid"), type);
            item.Left = Int(e, "left", 0);
            item.Top = Int(e, "top", 0);
            item.Width = Int(e, "width", item.Width);
            item.Height = Int(e, "height", item.Height);
            item.Enabled = Bool(e, "enabled", true);
            item.Visible = Bool(e, "visible", true);
            item.AffectsFormMode = Bool(e, "affectsformmode", true);
            item.DisplayDesc = Bool(e, "displaydesc", false);
            item.RightJustified = Bool(e, "rightjustified", false);
            item.Description = Attr(e, "description");
            item.LinkTo = Attr(e, "linkto");
            if (type == BoFormItemTypes.it_FOLDER)
            {
                item.FolderPane = Int(e, "pane", 0);
            }
            else if (e.HasAttribute("pane"))
            {
                item.FromPane = item.ToPane = Int(e, "pane", 0);
            }
            if (e.HasAttribute("frompane")) item.FromPane = Int(e, "frompane", 0);
            if (e.HasAttribute("topane")) item.ToPane = Int(e, "topane", item.FromPane);

            string caption = Attr(e, "caption");
            string bind = Attr(e, "databind");
            switch (item.Specific)
            {
                case EditText ed:
                    if (bind != "") Bind(ed.DataBind, bind);
                    else if (e.HasAttribute("value")) ed.Value = Attr(e, "value");
                    break;
                case ComboBox cb:
                    foreach (XmlNode v in e.ChildNodes)
                        if (v is XmlElement ve && ve.Name == "validvalue")
                            cb.ValidValues.Add(Attr(ve, "value"), ve.HasAttribute("description") ? Attr(ve, "description") : Attr(ve, "value"));
                    AddQueriedValues(form.Application, cb.ValidValues, e);
                    if (bind != "") Bind(cb.DataBind, bind);
                    else if (e.HasAttribute("value")) item.SetRaw(Attr(e, "value"));
                    break;
                case CheckBox ch:
                    ch.Caption = caption;
                    if (e.HasAttribute("valon")) ch.ValOn = Attr(e, "valon");
                    if (e.HasAttribute("valoff")) ch.ValOff = Attr(e, "valoff");
                    if (bind != "") Bind(ch.DataBind, bind);
                    else item.SetRaw(e.HasAttribute("value") ? Attr(e, "value") : ch.ValOff);
                    break;
                case OptionBtn ob:
                    ob.Caption = caption;
                    if (e.HasAttribute("valon")) ob.ValOn = Attr(e, "valon");
                    if (e.HasAttribute("valoff")) ob.ValOff = Attr(e, "valoff");
                    if (bind != "") Bind(ob.DataBind, bind);
                    else item.SetRaw(e.HasAttribute("value") ? Attr(e, "value") : ob.ValOff);
                    break;
                case Button b:
                    b.Caption = caption;
                    break;
                case StaticText st:
                    st.Caption = caption;
                    break;
                case Folder fo:
                    fo.Caption = caption;
                    if (e.HasAttribute("valon")) fo.ValOn = Attr(e, "valon");
                    if (bind != "") Bind(fo.DataBind, bind);
                    break;
                case LinkedButton lb:
                    lb.LinkedObjectType = Attr(e, "linkedobject");
                    break;
                case PictureBox pb:
                    pb.Picture = Attr(e, "picture");
                    break;
                case Matrix m:
                    foreach (XmlNode cn in e.ChildNodes)
                        if (cn is XmlElement ce && ce.Name == "column")
                            AddColumn(m, ce);
                    break;
                case Grid g:
                    string dt = Attr(e, "datatable");
                    if (dt != "") g.DataTable = form.DataSources.DataTables.Item(dt);
                    break;
            }
        }

        private static void AddColumn(Matrix m, XmlElement e)
        {
            var c = m.Columns.Add(Required(e, "uid"), ItemType(e.HasAttribute("type") ? Attr(e, "type") : "edit"));
            c.Title = Attr(e, "title");
            c.Width = Int(e, "width", c.Width);
            c.Editable = Bool(e, "editable", true);
            c.Visible = Bool(e, "visible", true);
            c.DisplayDesc = Bool(e, "displaydesc", false);
            c.RightJustified = Bool(e, "rightjustified", false);
            c.AffectsFormMode = Bool(e, "affectsformmode", true);
            c.Description = Attr(e, "description");
            if (e.HasAttribute("valon")) c.ValOn = Attr(e, "valon");
            if (e.HasAttribute("valoff")) c.ValOff = Attr(e, "valoff");
            if (c.ExtendedObject is LinkedButton lb) lb.LinkedObjectType = Attr(e, "linkedobject");
            foreach (XmlNode v in e.ChildNodes)
                if (v is XmlElement ve && ve.Name == "validvalue")
                    c.ValidValues.Add(Attr(ve, "value"), ve.HasAttribute("description") ? Attr(ve, "description") : Attr(ve, "value"));
            AddQueriedValues(m.Form.Application, c.ValidValues, e);
            string bind = Attr(e, "databind");
            if (bind != "") Bind(c.DataBind, bind);
        }

        /// <summary>Adds the rows of each &lt;validvalues&gt; select of the element as valid values.</summary>
        private static void AddQueriedValues(Application app, ValidValues values, XmlElement e)
        {
            foreach (XmlNode n in e.ChildNodes)
            {
                if (!(n is XmlElement ve) || ve.Name != "validvalues") continue;
                using (var t = app.RunQuery(ve.InnerText))
                {
                    foreach (System.Data.DataRow r in t.Rows)
                    {
                        string v = Convert.ToString(r[0], CultureInfo.InvariantCulture);
                        if (values.Find(v, BoSearchKey.psk_ByValue) != null) continue;
                        values.Add(v, t.Columns.Count > 1 ? Convert.ToString(r[1], CultureInfo.InvariantCulture) : v);
                    }
                }
            }
        }

        private static void Bind(DataBind b, string spec)
        {
            int dot = spec.LastIndexOf('.');
            if (dot < 0) b.SetBound(true, "", spec);
            else b.SetBound(true, spec.Substring(0, dot), spec.Substring(dot + 1));
        }

        internal static BoFormItemTypes ItemType(string t)
        {
            switch ((t ?? "").ToLowerInvariant())
            {
                case "edit": return BoFormItemTypes.it_EDIT;
                case "extedit": return BoFormItemTypes.it_EXTEDIT;
                case "combo": return BoFormItemTypes.it_COMBO_BOX;
                case "check": return BoFormItemTypes.it_CHECK_BOX;
                case "option": return BoFormItemTypes.it_OPTION_BUTTON;
                case "button": return BoFormItemTypes.it_BUTTON;
                case "static": return BoFormItemTypes.it_STATIC;
                case "folder": return BoFormItemTypes.it_FOLDER;
                case "link": return BoFormItemTypes.it_LINKED_BUTTON;
                case "matrix": return BoFormItemTypes.it_MATRIX;
                case "grid": return BoFormItemTypes.it_GRID;
                case "picture": return BoFormItemTypes.it_PICTURE;
                case "rectangle": return BoFormItemTypes.it_RECTANGLE;
                default: throw new ArgumentException("Form file: unknown item type \"" + t + "\".");
            }
        }

        private static BoDataType DataType(string t)
        {
            switch ((t ?? "").ToLowerInvariant())
            {
                case "": case "text": return BoDataType.dt_SHORT_TEXT;
                case "longtext": return BoDataType.dt_LONG_TEXT;
                case "date": return BoDataType.dt_DATE;
                case "int": case "longnumber": return BoDataType.dt_LONG_NUMBER;
                case "shortnumber": return BoDataType.dt_SHORT_NUMBER;
                case "sum": return BoDataType.dt_SUM;
                case "price": return BoDataType.dt_PRICE;
                case "quantity": return BoDataType.dt_QUANTITY;
                case "rate": return BoDataType.dt_RATE;
                case "measure": return BoDataType.dt_MEASURE;
                case "percent": return BoDataType.dt_PERCENT;
                default: throw new ArgumentException("Form file: unknown user data source type \"" + t + "\".");
            }
        }

        private static BoFieldsType FieldType(string t)
        {
            switch ((t ?? "").ToLowerInvariant())
            {
                case "int": return BoFieldsType.ft_Integer;
                case "float": return BoFieldsType.ft_Float;
                case "date": return BoFieldsType.ft_Date;
                default: return BoFieldsType.ft_AlphaNumeric;
            }
        }

        private static BoFormMode Mode(string m)
        {
            switch ((m ?? "").ToLowerInvariant())
            {
                case "add": return BoFormMode.fm_ADD_MODE;
                case "update": return BoFormMode.fm_UPDATE_MODE;
                case "find": return BoFormMode.fm_FIND_MODE;
                case "view": return BoFormMode.fm_VIEW_MODE;
                default: return BoFormMode.fm_OK_MODE;
            }
        }

        private static string Attr(XmlElement e, string name) => e.HasAttribute(name) ? e.GetAttribute(name) : "";

        private static string Required(XmlElement e, string name)
        {
            string v = Attr(e, name);
            if (v == "") throw new ArgumentException("Form file: <" + e.Name + "> needs the attribute " + name + ".");
            return v;
        }

        private static int Int(XmlElement e, string name, int def)
        {
            int v;
            return e.HasAttribute(name) && int.TryParse(e.GetAttribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : def;
        }

        private static bool Bool(XmlElement e, string name, bool def)
        {
            if (!e.HasAttribute(name)) return def;
            switch (e.GetAttribute(name).Trim().ToLowerInvariant())
            {
                case "1": case "true": case "y": case "yes": return true;
                case "0": case "false": case "n": case "no": return false;
                default: return def;
            }
        }
    }
}
