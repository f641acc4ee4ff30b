// Stand-in for the ERP client's UI API: what a user's action does in the client, for the host's
// text commands. Each method raises the events the client raises, before (BeforeAction = true;
// a subscriber's BubbleEvent = false cancels the action) and after, and does the client's own work
// between them. FORM is a form's unique id or type (the newest form of that type).
// Invalid targets (no such form/item/column/row, a disabled or hidden item, a read-only column)
// throw ArgumentException / InvalidOperationException with a message for the host to print; the
// methods return false when an add-on cancelled the action.
using System;
using System.Globalization;

namespace SAPbouiCOM
{
    /// <summary>Plumbing: the kinds of the client's own work that a user's action asks for
    /// (Application.ClientWork): Value — a value typed into an item or cell or chosen in a combo
    /// changed (the client fills in what follows from it); Press — an item was pressed (button "1"
    /// adds or updates the form's record); Picker — the value picker of an item or cell was
    /// pressed (the client opens it); DoubleClick — a matrix cell was double-clicked (a list of
    /// the client's chooses the row).</summary>
    public enum ClientWorkKind
    {
        Value,
        Press,
        Picker,
        DoubleClick,
    }

    public partial class Application
    {
        /// <summary>Opens a linked object (object type, key) for a linked button or a link
        /// column; when not set, the link is written to Output.</summary>
        public Action<string, string> LinkedObjectOpener { get; set; }

        internal void FollowLink(string objectType, string key)
        {
            if (LinkedObjectOpener != null) LinkedObjectOpener(objectType ?? "", key ?? "");
            else Write("Link: object " + objectType + " key " + key);
        }

        /// <summary>Plumbing: the client's own work for a user's action on a form, run between the
        /// before and the after event (see ClientWorkKind); arguments: kind, form, item, column
        /// ("" for an item), row (-1 for an item). False: the work failed (the after event gets
        /// Action_Success false). Null: the client does nothing more than the stand-in does.</summary>
        public Func<ClientWorkKind, Form, string, string, int, bool> ClientWork { get; set; }

        internal bool DoClientWork(ClientWorkKind kind, Form f, string itemUid, string colUid, int row)
        {
            return ClientWork == null || ClientWork(kind, f, itemUid ?? "", colUid ?? "", row);
        }

        /// <summary>Presses the value picker of an edit item or of a matrix cell (row 1-based):
        /// et_PICKER_CLICKED before/after, the client opens the picker between them.</summary>
        public bool UserPicker(string form, string itemUid, string colUid = "", int row = -1)
        {
            var f = ResolveForm(form);
            f.Select();
            var item = UserEditableItem(f, itemUid);
            if (item.Specific is Matrix m)
            {
                var col = MatrixColumn(m, colUid);
                if (!col.Editable) throw new InvalidOperationException("Column " + colUid + " is not editable.");
                if (row < 1 || row > m.RowCount) throw new ArgumentException("Matrix " + itemUid + " has no row " + row + " (" + m.RowCount + " rows).");
            }
            else if (!(item.Specific is EditText)) throw new InvalidOperationException("Item " + itemUid + " has no value picker.");
            f.MoveFocus(item, colUid, row);
            return RaisePair(f, BoEventTypes.et_PICKER_CLICKED, itemUid, colUid ?? "", row, false,
                () => DoClientWork(ClientWorkKind.Picker, f, itemUid, colUid, row));
        }

        /// <summary>The open form with this unique id, else the newest of this type.</summary>
        public Form ResolveForm(string form)
        {
            var f = Forms.Find(form);
            if (f == null) throw new ArgumentException("No open form " + form + ".");
            return f;
        }

        private Item UserItem(Form f, string itemUid)
        {
            if (!f.Items.Exists(itemUid)) throw new ArgumentException("Form " + f.UniqueID + " has no item " + itemUid + ".");
            var item = f.Items.Item(itemUid);
            if (!item.IsShown) throw new InvalidOperationException("Item " + itemUid + " is not shown (hidden or on another pane).");
            return item;
        }

        private Item UserEditableItem(Form f, string itemUid)
        {
            var item = UserItem(f, itemUid);
            if (!item.Enabled) throw new InvalidOperationException("Item " + itemUid + " is disabled.");
            return item;
        }

        /// <summary>Presses an item (button, check box, option button, folder, linked button):
        /// the user's click on it (et_CLICK before, the focus moves to it, et_CLICK after; nothing
        /// more when an add-on cancels it or closes the form), then et_ITEM_PRESSED before/after;
        /// a check box toggles, a folder is selected and sets the pane, a linked button opens its
        /// object.</summary>
        public bool UserPress(string form, string itemUid)
        {
            var f = ResolveForm(form);
            f.Select();
            var item = UserEditableItem(f, itemUid);
            if (!RaisePair(f, BoEventTypes.et_CLICK, itemUid, "", -1, false, () => { f.MoveFocus(item); return true; })) return false;
            if (!f.IsOpen) return true;
            return item.Press(true);
        }

        /// <summary>Types a value into an edit box: the focus moves to it, et_VALIDATE
        /// before/after, and the user leaves it (et_LOST_FOCUS after); for a combo box selects it
        /// (UserSelect); for a check box sets it ("Y"/"1"/"true" = checked) by pressing it when
        /// it differs.</summary>
        public bool UserSetValue(string form, string itemUid, string value)
        {
            var f = ResolveForm(form);
            f.Select();
            var item = UserEditableItem(f, itemUid);
            switch (item.Specific)
            {
                case ComboBox _:
                    return UserSelect(form, itemUid, value);
                case CheckBox ch:
                    bool want = IsTrue(value, ch.ValOn);
                    f.MoveFocus(item);
                    return want == ch.Checked || item.Press(true);
                case OptionBtn ob:
                    f.MoveFocus(item);
                    return ob.Selected || item.Press(true);
                case EditText ed:
                    f.MoveFocus(item);
                    string old = ed.Value;
                    ed.SetQuietly(value ?? "");
                    bool changed = ed.Value != old;
                    if (changed) f.MarkChanged(item.AffectsFormMode);
                    bool ok = RaisePair(f, BoEventTypes.et_VALIDATE, itemUid, "", -1, changed,
                        () => !changed || DoClientWork(ClientWorkKind.Value, f, itemUid, "", -1));
                    if (f.IsOpen) Leave(f, itemUid, "", -1, changed);
                    return ok;
                default:
                    throw new InvalidOperationException("Item " + itemUid + " takes no typed value.");
            }
        }

        /// <summary>Selects a combo box value (by value, else by description): the focus moves
        /// to it; et_COMBO_SELECT before; the selection; et_COMBO_SELECT after.</summary>
        public bool UserSelect(string form, string itemUid, string value)
        {
            var f = ResolveForm(form);
            f.Select();
            var item = UserEditableItem(f, itemUid);
            var cb = item.Specific as ComboBox;
            if (cb == null) throw new InvalidOperationException("Item " + itemUid + " is not a combo box.");
            var vv = FindChoice(cb.ValidValues, value, itemUid);
            f.MoveFocus(item);
            bool changed = cb.Value != vv.Value;
            return RaisePair(f, BoEventTypes.et_COMBO_SELECT, itemUid, "", -1, changed, () =>
            {
                item.SetRaw(vv.Value);
                if (changed) f.MarkChanged(item.AffectsFormMode);
                return !changed || DoClientWork(ClientWorkKind.Value, f, itemUid, "", -1);
            });
        }

        /// <summary>Types a value into a matrix cell (row 1-based) or a grid cell (row 0-based):
        /// the focus moves to the cell; edit cells raise et_VALIDATE before/after and the user
        /// leaves them (et_LOST_FOCUS after); combo cells et_COMBO_SELECT; check cells
        /// et_ITEM_PRESSED (toggling when the value differs).</summary>
        public bool UserSetCell(string form, string itemUid, string colUid, int row, string value)
        {
            var f = ResolveForm(form);
            f.Select();
            var item = UserEditableItem(f, itemUid);
            if (item.Specific is Grid g) return GridSetCell(f, item, g, colUid, row, value);
            var m = item.Specific as Matrix;
            if (m == null) throw new InvalidOperationException("Item " + itemUid + " is not a matrix or grid.");
            var col = MatrixColumn(m, colUid);
            if (!col.Editable) throw new InvalidOperationException("Column " + colUid + " is not editable.");
            if (row < 1 || row > m.RowCount) throw new ArgumentException("Matrix " + itemUid + " has no row " + row + " (" + m.RowCount + " rows).");
            var cell = col.Cells.Item(row).Specific;
            f.MoveFocus(item, colUid, row);
            switch (cell)
            {
                case ComboBox cb:
                    var vv = FindChoice(cb.ValidValues, value, itemUid + "/" + colUid);
                    bool cchanged = cb.Value != vv.Value;
                    return RaisePair(f, BoEventTypes.et_COMBO_SELECT, itemUid, colUid, row, cchanged, () =>
                    {
                        m.SetCell(colUid, row, vv.Value);
                        if (cchanged) f.MarkChanged(item.AffectsFormMode && col.AffectsFormMode);
                        return !cchanged || DoClientWork(ClientWorkKind.Value, f, itemUid, colUid, row);
                    });
                case CheckBox ch:
                    bool want = IsTrue(value, ch.ValOn);
                    if (want == ch.Checked) return true;
                    return RaisePair(f, BoEventTypes.et_ITEM_PRESSED, itemUid, colUid, row, true, () =>
                    {
                        ch.Checked = want;
                        f.MarkChanged(item.AffectsFormMode && col.AffectsFormMode);
                        return true;
                    });
                default:
                    var ed = (EditText)cell;
                    string old = ed.Value;
                    ed.String = value ?? "";
                    bool changed = ed.Value != old;
                    if (changed) f.MarkChanged(item.AffectsFormMode && col.AffectsFormMode);
                    bool ok = RaisePair(f, BoEventTypes.et_VALIDATE, itemUid, colUid, row, changed,
                        () => !changed || DoClientWork(ClientWorkKind.Value, f, itemUid, colUid, row));
                    if (f.IsOpen) Leave(f, itemUid, colUid, row, changed);
                    return ok;
            }
        }

        private bool GridSetCell(Form f, Item item, Grid g, string colUid, int row, string value)
        {
            var col = g.Columns.Item(colUid);
            if (!col.Editable) throw new InvalidOperationException("Column " + colUid + " is not editable.");
            int r = g.GetDataTableRowIndex(row);
            var t = g.DataTable;
            f.MoveFocus(item, colUid, row);
            if (col.Type == BoGridColumnType.gct_CheckBox)
            {
                string want = IsTrue(value, "Y") ? "Y" : "N";
                if (Convert.ToString(t.GetValue(colUid, r), CultureInfo.InvariantCulture) == want) return true;
                return RaisePair(f, BoEventTypes.et_ITEM_PRESSED, item.UniqueID, colUid, row, true, () =>
                {
                    t.SetValue(colUid, r, want);
                    f.MarkChanged(item.AffectsFormMode && col.AffectsFormMode);
                    return true;
                });
            }
            object old = t.GetValue(colUid, r);
            t.SetValue(colUid, r, value ?? "");
            bool changed = !Equals(old, t.GetValue(colUid, r));
            if (changed) f.MarkChanged(item.AffectsFormMode && col.AffectsFormMode);
            bool ok = RaisePair(f, BoEventTypes.et_VALIDATE, item.UniqueID, colUid, row, changed, null);
            if (f.IsOpen) Leave(f, item.UniqueID, colUid, row, changed);
            return ok;
        }

        /// <summary>Clicks an item, or a matrix/grid cell (et_CLICK before, the focus moves to it,
        /// et_CLICK after; a matrix cell click selects its row, then et_ITEM_PRESSED
        /// before/after).</summary>
        public bool UserClick(string form, string itemUid, string colUid = "", int row = -1)
        {
            var f = ResolveForm(form);
            f.Select();
            var item = UserItem(f, itemUid);
            if (item.Specific is Matrix m && row >= 0)
                return ClickCell(m, colUid, row, BoCellClickType.ct_Regular, true);
            if (item.Specific is Grid g && row >= -1 && colUid != "")
                return ClickGrid(f, g, colUid, row, BoEventTypes.et_CLICK);
            return RaisePair(f, BoEventTypes.et_CLICK, itemUid, colUid ?? "", row, false, () => { f.MoveFocus(item); return true; });
        }

        /// <summary>Double-clicks an item or a matrix/grid cell (et_DOUBLE_CLICK before, the focus
        /// moves to it, et_DOUBLE_CLICK after).</summary>
        public bool UserDoubleClick(string form, string itemUid, string colUid = "", int row = -1)
        {
            var f = ResolveForm(form);
            f.Select();
            var item = UserItem(f, itemUid);
            if (item.Specific is Matrix m && row >= 0)
                return ClickCell(m, colUid, row, BoCellClickType.ct_Double, true);
            if (item.Specific is Grid g && row >= -1 && colUid != "")
                return ClickGrid(f, g, colUid, row, BoEventTypes.et_DOUBLE_CLICK);
            return RaisePair(f, BoEventTypes.et_DOUBLE_CLICK, itemUid, colUid ?? "", row, false, () => { f.MoveFocus(item); return true; });
        }

        /// <summary>Presses the link arrow of a matrix link cell (et_MATRIX_LINK_PRESSED
        /// before/after, then the linked object is opened).</summary>
        public bool UserLinkCell(string form, string itemUid, string colUid, int row)
        {
            var f = ResolveForm(form);
            f.Select();
            var m = UserItem(f, itemUid).Specific as Matrix;
            if (m == null) throw new InvalidOperationException("Item " + itemUid + " is not a matrix.");
            return ClickCell(m, colUid, row, BoCellClickType.ct_Linked, true);
        }

        /// <summary>Chooses a menu (MenuEvent before/after).</summary>
        public bool UserActivateMenu(string menuUid)
        {
            var m = Menus.FindDeep(menuUid);
            if (m != null && !m.Enabled) throw new InvalidOperationException("Menu " + menuUid + " is disabled.");
            return RunMenu(menuUid, true);
        }

        /// <summary>Closes a form as its close box does (et_FORM_CLOSE before/after, removal,
        /// et_FORM_UNLOAD).</summary>
        public bool UserCloseForm(string form)
        {
            return ResolveForm(form).CloseForm();
        }

        /// <summary>Raises a form data event pair (before, cancellable; after) on a form, e.g.
        /// et_FORM_DATA_LOAD when the host shows a document on one of the client's own forms.</summary>
        public bool RaiseFormData(Form form, BoEventTypes type, string objectKey = "", string objectType = "")
        {
            var before = new BusinessObjectInfo { FormUID = form.UniqueID, FormTypeEx = form.TypeEx, EventType = type, BeforeAction = true, ObjectKey = objectKey ?? "", Type = objectType ?? "" };
            if (!RaiseFormDataEvent(before)) return false;
            var after = new BusinessObjectInfo { FormUID = form.UniqueID, FormTypeEx = form.TypeEx, EventType = type, BeforeAction = false, ObjectKey = objectKey ?? "", Type = objectType ?? "" };
            RaiseFormDataEvent(after);
            return true;
        }

        internal bool ClickCell(Matrix m, string colUid, int row, BoCellClickType type, bool byUser)
        {
            var f = m.Form;
            if (!string.IsNullOrEmpty(colUid) && colUid != "0" && colUid != "#") MatrixColumn(m, colUid);
            if (row > m.RowCount) throw new ArgumentException("Matrix " + m.Item.UniqueID + " has no row " + row + " (" + m.RowCount + " rows).");
            switch (type)
            {
                case BoCellClickType.ct_Double:
                    return RaisePair(f, BoEventTypes.et_DOUBLE_CLICK, m.Item.UniqueID, colUid ?? "", row, false, () =>
                    {
                        if (row >= 1) f.MoveFocus(m.Item, colUid, row);
                        return DoClientWork(ClientWorkKind.DoubleClick, f, m.Item.UniqueID, colUid, row);
                    });
                case BoCellClickType.ct_Linked:
                    var col = MatrixColumn(m, colUid);
                    return RaisePair(f, BoEventTypes.et_MATRIX_LINK_PRESSED, m.Item.UniqueID, colUid, row, false, () =>
                    {
                        string objType = col.ExtendedObject is LinkedButton lb ? lb.LinkedObjectType : "";
                        FollowLink(objType, m.GetCell(colUid, row));
                        return true;
                    });
                default:
                    if (!RaisePair(f, BoEventTypes.et_CLICK, m.Item.UniqueID, colUid ?? "", row, false, () =>
                    {
                        if (row >= 1) f.MoveFocus(m.Item, colUid, row);
                        if (row >= 1 && m.SelectionMode != BoMatrixSelect.ms_None) m.SelectRow(row, true, false);
                        return true;
                    })) return false;
                    // as in the client, a click in a matrix also presses it (et_ITEM_PRESSED with the cell's row)
                    if (!f.IsOpen) return true;
                    return RaisePair(f, BoEventTypes.et_ITEM_PRESSED, m.Item.UniqueID, colUid ?? "", row, false, null);
            }
        }

        private bool ClickGrid(Form f, Grid g, string colUid, int row, BoEventTypes type)
        {
            g.Columns.Item(colUid);
            if (row >= g.Rows.Count) throw new ArgumentException("Grid " + g.Item.UniqueID + " has no row " + row + " (" + g.Rows.Count + " rows).");
            return RaisePair(f, type, g.Item.UniqueID, colUid, row, false, () =>
            {
                if (row >= 0) f.MoveFocus(g.Item, colUid, row);
                if (type == BoEventTypes.et_CLICK && row >= 0 && g.SelectionMode != BoMatrixSelect.ms_None)
                {
                    g.selected.Clear();
                    g.selected.Add(row);
                }
                return true;
            });
        }

        /// <summary>The user leaves the item or cell of an entry: et_LOST_FOCUS after, and no item
        /// has the focus.</summary>
        private void Leave(Form f, string itemUid, string colUid, int row, bool changed)
        {
            f.LeaveFocus(itemUid, colUid, row);
            RaiseItemEvent(f.NewEvent(BoEventTypes.et_LOST_FOCUS, itemUid, colUid, row, false, changed));
        }

        private static Column MatrixColumn(Matrix m, string colUid)
        {
            if (!m.Columns.Exists(colUid)) throw new ArgumentException("Matrix " + m.Item.UniqueID + " has no column " + colUid + ".");
            return m.Columns.Item(colUid);
        }

        private static ValidValue FindChoice(ValidValues values, string value, string where)
        {
            var vv = values.Find(value, BoSearchKey.psk_ByValue) ?? values.Find(value, BoSearchKey.psk_ByDescription);
            if (vv == null) throw new ArgumentException("No value \"" + value + "\" in " + where + ".");
            return vv;
        }

        private static bool IsTrue(string value, string valOn)
        {
            string v = (value ?? "").Trim();
            if (v == valOn) return true;
            switch (v.ToLowerInvariant())
            {
                case "y": case "1": case "true": case "yes": case "x": case "on": return true;
                default: return false;
            }
        }
    }
}
