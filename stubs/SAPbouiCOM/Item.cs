// Stand-in for the ERP client's UI API: a form item (Item) and its position, state and Specific
// object (EditText, ComboBox, CheckBox, ... see Controls.cs, Matrix.cs, Grid.cs).
using System;
using System.Globalization;
using System.Text;

namespace SAPbouiCOM
{
    public class Item
    {
        private readonly Form form;
        private object specific;
        private string ownValue = "";

        internal Item(Form form, string uid, BoFormItemTypes type)
        {
            this.form = form;
            UniqueID = uid;
            Type = type;
            Bind = new DataBind(form, () => { if (Specific is ComboBox) Bind.CopyFieldValues(ItemValidValues); });
            Width = 80;
            Height = 14;
        }

        internal Form Form => form;
        internal DataBind Bind { get; }
        internal ValidValues ItemValidValues { get; } = new ValidValues();

        public string UniqueID { get; }
        public BoFormItemTypes Type { get; }
        public int Top { get; set; }
        public int Left { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        /// <summary>First pane the item shows on (0 with ToPane 0: all panes).</summary>
        public int FromPane { get; set; }
        public int ToPane { get; set; }
        public bool AffectsFormMode { get; set; } = true;
        public bool DisplayDesc { get; set; }
        public string Description { get; set; } = "";
        public string LinkTo { get; set; } = "";
        public bool RightJustified { get; set; }

        /// <summary>The pane a folder switches the form to when pressed (form file attribute "pane").</summary>
        public int FolderPane { get; set; }

        /// <summary>Whether the user can see the item (its own flag and the form's pane).</summary>
        public bool IsShown
        {
            get
            {
                if (!Visible) return false;
                if (FromPane == 0 && ToPane == 0) return true;
                int p = form.PaneLevel;
                return p >= FromPane && p <= (ToPane < FromPane ? FromPane : ToPane);
            }
        }

        /// <summary>The item's own control: EditText, ComboBox, CheckBox, Button, StaticText,
        /// Folder, LinkedButton, OptionBtn, Matrix, Grid, PictureBox, or the Item for a rectangle.</summary>
        public object Specific
        {
            get
            {
                if (specific == null) specific = CreateSpecific();
                return specific;
            }
        }

        private object CreateSpecific()
        {
            var slot = new ItemSlot(this);
            switch (Type)
            {
                case BoFormItemTypes.it_EDIT:
                case BoFormItemTypes.it_EXTEDIT:
                    return new EditText(this, slot, Bind);
                case BoFormItemTypes.it_COMBO_BOX:
                case BoFormItemTypes.it_PANE_COMBO_BOX:
                case BoFormItemTypes.it_BUTTON_COMBO:
                    return new ComboBox(this, slot, Bind, ItemValidValues);
                case BoFormItemTypes.it_CHECK_BOX:
                    return new CheckBox(this, slot, Bind);
                case BoFormItemTypes.it_OPTION_BUTTON:
                    return new OptionBtn(this, slot, Bind);
                case BoFormItemTypes.it_BUTTON:
                    return new Button(this);
                case BoFormItemTypes.it_STATIC:
                    return new StaticText(this);
                case BoFormItemTypes.it_FOLDER:
                    return new Folder(this, slot, Bind);
                case BoFormItemTypes.it_LINKED_BUTTON:
                    return new LinkedButton(this);
                case BoFormItemTypes.it_MATRIX:
                    return new Matrix(this);
                case BoFormItemTypes.it_GRID:
                    return new Grid(this);
                case BoFormItemTypes.it_PICTURE:
                    return new PictureBox(this);
                default:
                    return this;
            }
        }

        // ---- value of a single-value item (edit, combo, check, option, folder) --------------

        /// <summary>The raw stored value: from the bound data source, else the item's own.</summary>
        internal string GetRaw()
        {
            if (Bind.DataBound) return Bind.Get();
            return ownValue;
        }

        internal void SetRaw(string value)
        {
            if (Bind.DataBound) Bind.Set(value ?? "");
            else ownValue = value ?? "";
        }

        internal bool IsDate => Bind.DataBound && Bind.IsDate;

        /// <summary>Plumbing: the value as text (what Describe shows).</summary>
        public string DisplayValue()
        {
            var s = Specific;
            switch (s)
            {
                case EditText e: return e.String;
                case ComboBox c:
                    var sel = c.Selected;
                    if (sel == null) return c.Value;
                    return DisplayDesc ? sel.Description : sel.Value;
                case CheckBox ch: return ch.Checked ? "[x]" : "[ ]";
                case OptionBtn o: return o.Selected ? "(o)" : "( )";
                case Folder fo: return fo.Selected ? "<selected>" : "";
                case StaticText st: return st.Caption;
                case Button b: return b.Caption;
                case LinkedButton lb: return lb.LinkedObjectType;
                default: return "";
            }
        }

        /// <summary>Clicks the item from code: ct_Regular clicks it (a button, check box,
        /// option button or folder is also pressed), ct_Double double-clicks it (both give it the
        /// focus, see Form.MoveFocus) and ct_Linked follows a linked button.</summary>
        public void Click(BoCellClickType ClickType = BoCellClickType.ct_Regular)
        {
            switch (ClickType)
            {
                case BoCellClickType.ct_Double:
                    form.Application.RaisePair(form, BoEventTypes.et_DOUBLE_CLICK, UniqueID, "", -1, false, () => { form.MoveFocus(this); return true; });
                    break;
                case BoCellClickType.ct_Linked:
                    Press(false);
                    break;
                default:
                    if (!form.Application.RaisePair(form, BoEventTypes.et_CLICK, UniqueID, "", -1, false, () => { form.MoveFocus(this); return true; })) return;
                    if (IsPressable) Press(false);
                    break;
            }
        }

        /// <summary>Whether a click or an entry gives the item the focus: an enabled, shown
        /// edit, combo box, check box, option button, button, folder, matrix or grid.</summary>
        internal bool TakesFocus =>
            Enabled && IsShown && Type != BoFormItemTypes.it_STATIC && Type != BoFormItemTypes.it_RECTANGLE
            && Type != BoFormItemTypes.it_PICTURE && Type != BoFormItemTypes.it_LINKED_BUTTON;

        internal bool IsPressable =>
            Type == BoFormItemTypes.it_BUTTON || Type == BoFormItemTypes.it_CHECK_BOX || Type == BoFormItemTypes.it_OPTION_BUTTON
            || Type == BoFormItemTypes.it_FOLDER || Type == BoFormItemTypes.it_LINKED_BUTTON || Type == BoFormItemTypes.it_BUTTON_COMBO;

        /// <summary>Presses the item: et_ITEM_PRESSED before; then the client's own work
        /// (Application.ClientWork, e.g. its forms' button "1"; then a
        /// check box toggles, an option button is chosen, a folder is selected and switches the
        /// pane, a linked button opens its object through Application.LinkedObjectOpener);
        /// then et_ITEM_PRESSED after.</summary>
        internal bool Press(bool byUser)
        {
            var app = form.Application;
            bool changed = Type == BoFormItemTypes.it_CHECK_BOX || Type == BoFormItemTypes.it_OPTION_BUTTON;
            // a check box has its new state already when the press event comes (the code reads it
            // before the action); a cancelled press puts it back
            var box = Specific as CheckBox;
            if (box != null)
            {
                box.Checked = !box.Checked;
                form.MarkChanged(this);
            }
            bool pressed = app.RaisePair(form, BoEventTypes.et_ITEM_PRESSED, UniqueID, "", -1, changed, () =>
            {
                if (!app.DoClientWork(ClientWorkKind.Press, form, UniqueID, "", -1)) return false;
                switch (Specific)
                {
                    case OptionBtn o:
                        o.Selected = true;
                        form.MarkChanged(this);
                        break;
                    case Folder f:
                        f.SelectSilently();
                        break;
                    case LinkedButton lb:
                        lb.Follow();
                        break;
                    case Button _ when UniqueID == "1" && form.Mode == BoFormMode.fm_UPDATE_MODE:
                        // the client's update: the form is back in OK mode
                        form.Mode = BoFormMode.fm_OK_MODE;
                        break;
                    case Button _ when UniqueID == "2":
                        // the client's Cancel button closes the form
                        form.Close();
                        break;
                }
                return true;
            });
            if (box != null && !pressed)
            {
                box.Checked = !box.Checked;
            }
            return pressed;
        }

        internal void Describe(StringBuilder sb)
        {
            string t = Type.ToString().Substring(3).ToLowerInvariant();
            sb.Append("  ").Append(UniqueID).Append(" [").Append(t).Append(']');
            switch (Specific)
            {
                case Matrix m:
                    AppendState(sb);
                    sb.AppendLine();
                    m.Describe(sb, "    ");
                    return;
                case Grid g:
                    AppendState(sb);
                    sb.AppendLine();
                    g.Describe(sb, "    ");
                    return;
            }
            string v = DisplayValue();
            if (Type == BoFormItemTypes.it_STATIC || Type == BoFormItemTypes.it_BUTTON || Type == BoFormItemTypes.it_FOLDER)
            {
                string cap = Specific is StaticText st ? st.Caption : Specific is Button b ? b.Caption : Specific is Folder f ? f.Caption : "";
                sb.Append(" \"").Append(cap).Append('"');
                if (Specific is Folder fo && fo.Selected) sb.Append(" selected");
            }
            else if (Specific is CheckBox ch)
            {
                sb.Append(' ').Append(v).Append(" \"").Append(ch.Caption).Append('"');
            }
            else if (Specific is OptionBtn ob)
            {
                sb.Append(' ').Append(v).Append(" \"").Append(ob.Caption).Append('"');
            }
            else if (Type != BoFormItemTypes.it_RECTANGLE && Type != BoFormItemTypes.it_PICTURE)
            {
                sb.Append(" = \"").Append(v).Append('"');
                if (Specific is ComboBox c && c.ValidValues.Count > 0)
                {
                    sb.Append(" {");
                    for (int i = 0; i < c.ValidValues.Count; i++)
                    {
                        if (i > 0) sb.Append(", ");
                        var vv = c.ValidValues.Item(i);
                        sb.Append(vv.Value);
                        if (vv.Description != "" && vv.Description != vv.Value) sb.Append('=').Append(vv.Description);
                    }
                    sb.Append('}');
                }
            }
            AppendState(sb);
            sb.AppendLine();
        }

        private void AppendState(StringBuilder sb)
        {
            if (!Enabled) sb.Append(" disabled");
            if (!Visible) sb.Append(" hidden");
            else if (!IsShown) sb.Append(" (other pane)");
            if (FromPane != 0 || ToPane != 0)
                sb.Append(" pane=").Append(FromPane.ToString(CultureInfo.InvariantCulture))
                  .Append(ToPane != FromPane ? "-" + ToPane.ToString(CultureInfo.InvariantCulture) : "");
        }

        public override string ToString() => UniqueID;
    }

    /// <summary>Where a control's value lives: an item, or a matrix cell.</summary>
    internal abstract class ValueSlot
    {
        public abstract string Get();
        public abstract void Set(string value);
        public abstract bool IsDate { get; }
    }

    internal sealed class ItemSlot : ValueSlot
    {
        private readonly Item item;
        public ItemSlot(Item item) { this.item = item; }
        public override string Get() => item.GetRaw();
        public override void Set(string value) => item.SetRaw(value);
        public override bool IsDate => item.IsDate;
    }
}
