// Stand-in for the ERP client's UI API: the simple controls an item's Specific can be (EditText,
// ComboBox, CheckBox, OptionBtn, Button, StaticText, Folder, LinkedButton, PictureBox), their data
// binding (DataBind) and the combo box's valid values (ValidValues, ValidValue).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace SAPbouiCOM
{
    /// <summary>Binding of an item or matrix column to a data source: TableName "" binds to the
    /// form's user data source named by Alias; otherwise to the field Alias of the form's
    /// DBDataSource TableName, at that source's Offset (items) or at the row (matrix cells).</summary>
    public class DataBind
    {
        private readonly Form form;
        private readonly Action onChange;

        internal DataBind(Form form, Action onChange) { this.form = form; this.onChange = onChange; }

        public bool DataBound { get; private set; }
        public string TableName { get; private set; } = "";
        public string Alias { get; private set; } = "";

        public void SetBound(bool Bound, string TableName = "", string Alias = "")
        {
            if (Bound)
            {
                TableName = TableName ?? "";
                Alias = Alias ?? "";
                if (TableName == "")
                {
                    if (!form.DataSources.UserDataSources.Exists(Alias))
                        throw new ArgumentException("DataBind - User data source not found: " + Alias);
                }
                else if (!form.DataSources.DBDataSources.Exists(TableName))
                {
                    throw new ArgumentException("DataBind - Data source not found: " + TableName);
                }
                this.TableName = TableName;
                this.Alias = Alias;
            }
            else
            {
                this.TableName = "";
                this.Alias = "";
            }
            DataBound = Bound;
            onChange?.Invoke();
        }

        /// <summary>A combo bound to a DB field with valid values takes them when it has none of its own.</summary>
        internal void CopyFieldValues(ValidValues values)
        {
            if (!DataBound || TableName == "" || values.Count > 0) return;
            foreach (var kv in DBSource.FieldValues(Alias)) values.Add(kv.Key, kv.Value);
        }

        internal UserDataSource UserSource =>
            DataBound && TableName == "" ? form.DataSources.UserDataSources.Item(Alias) : null;

        internal DBDataSource DBSource =>
            DataBound && TableName != "" ? form.DataSources.DBDataSources.Item(TableName) : null;

        internal bool IsDate
        {
            get
            {
                if (!DataBound) return false;
                if (TableName == "") return UserSource.DataType == BoDataType.dt_DATE;
                return DBSource.IsDateField(Alias);
            }
        }

        /// <summary>Value of the bound source (for DB sources at <paramref name="row"/>, 0-based,
        /// or at the source's Offset when row is negative).</summary>
        internal string Get(int row = -1)
        {
            if (TableName == "") return UserSource.ValueEx;
            var db = DBSource;
            int r = row >= 0 ? row : db.Offset;
            if (r >= db.Size) return "";
            return db.GetValue(Alias, r);
        }

        internal void Set(string value, int row = -1)
        {
            if (TableName == "") { UserSource.ValueEx = value; return; }
            var db = DBSource;
            int r = row >= 0 ? row : db.Offset;
            while (db.Size <= r) db.InsertRecord(db.Size);
            db.SetValue(Alias, r, value);
        }
    }

    internal static class DateText
    {
        private static readonly string[] Formats =
            { "yyyyMMdd", "dd.MM.yy", "dd.MM.yyyy", "d.M.yyyy", "d.M.yy", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "dd/MM/yyyy", "dd/MM/yy", "M/d/yyyy", "M/d/yyyy h:mm:ss tt" };

        /// <summary>A date text in any known form to yyyyMMdd; other text is returned unchanged.</summary>
        public static string ToCanonical(string text, string displayFormat)
        {
            if (string.IsNullOrWhiteSpace(text)) return "";
            text = text.Trim();
            DateTime d;
            if (!string.IsNullOrEmpty(displayFormat) &&
                DateTime.TryParseExact(text, displayFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return d.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            if (DateTime.TryParseExact(text, Formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return d.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            return text;
        }

        public static string ToDisplay(string canonical, string displayFormat)
        {
            if (string.IsNullOrEmpty(canonical)) return "";
            DateTime d;
            if (DateTime.TryParseExact(canonical, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return d.ToString(string.IsNullOrEmpty(displayFormat) ? "dd.MM.yy" : displayFormat, CultureInfo.InvariantCulture);
            return canonical;
        }
    }

    /// <summary>An edit box (also an extended edit box, and a matrix edit cell).</summary>
    public class EditText
    {
        private readonly Item item;
        private readonly ValueSlot slot;

        internal EditText(Item item, ValueSlot slot, DataBind bind) { this.item = item; this.slot = slot; DataBind = bind; }

        public DataBind DataBind { get; }

        /// <summary>The stored value (dates as yyyyMMdd). As in the client, a value set from code
        /// that changes an item's edit box (not a matrix cell's) on an open form puts a form in OK
        /// mode into update mode (when the item affects the form mode) and raises et_VALIDATE
        /// before and after (ItemChanged), unless the form's SilentValues is set.</summary>
        public string Value
        {
            get { return slot.Get(); }
            set
            {
                var f = item.Form;
                string old = slot.Get();
                SetQuietly(value);
                if (slot is ItemSlot && f.IsOpen && !f.SilentValues && slot.Get() != old)
                {
                    f.MarkChanged(item);
                    f.Application.RaisePair(f, BoEventTypes.et_VALIDATE, item.UniqueID, "", -1, true, null);
                }
            }
        }

        /// <summary>Sets the value without events (a user's typing raises its own).</summary>
        internal void SetQuietly(string value)
        {
            slot.Set(slot.IsDate ? DateText.ToCanonical(value, item.Form.Application.DateFormat) : value ?? "");
        }

        /// <summary>The value as shown (dates in Application.DateFormat).</summary>
        public string String
        {
            get { string v = slot.Get(); return slot.IsDate ? DateText.ToDisplay(v, item.Form.Application.DateFormat) : v; }
            set { Value = value; }
        }

    }

    /// <summary>A valid value of a combo box: value and description.</summary>
    public class ValidValue
    {
        internal ValidValue(string value, string description) { Value = value; Description = description; }
        public string Value { get; }
        public string Description { get; }
        public override string ToString() => Value;
    }

    /// <summary>The valid values of a combo box or matrix column.</summary>
    public class ValidValues : IEnumerable
    {
        private readonly List<ValidValue> list = new List<ValidValue>();

        public int Count => list.Count;

        public ValidValue Add(string Value, string Description)
        {
            Value = Value ?? "";
            if (list.Exists(v => v.Value == Value))
                throw new ArgumentException("ValidValues - Value already exists: " + Value);
            var vv = new ValidValue(Value, Description ?? "");
            list.Add(vv);
            return vv;
        }

        /// <summary>A valid value by position (int) or by value (string).</summary>
        public ValidValue Item(object Index)
        {
            if (Index is int i)
            {
                if (i < 0 || i >= list.Count) throw new ArgumentOutOfRangeException(nameof(Index), "Valid value index " + i + " is out of range.");
                return list[i];
            }
            string s = Convert.ToString(Index, CultureInfo.InvariantCulture);
            var v = list.Find(x => x.Value == s);
            if (v == null) throw new ArgumentException("ValidValues - Value not found: " + s);
            return v;
        }

        public void Remove(object Index, BoSearchKey SearchKey = BoSearchKey.psk_ByValue)
        {
            var v = Find(Index, SearchKey);
            if (v == null) throw new ArgumentException("ValidValues - Value not found: " + Index);
            list.Remove(v);
        }

        internal ValidValue Find(object Index, BoSearchKey SearchKey)
        {
            switch (SearchKey)
            {
                case BoSearchKey.psk_Index:
                    int i = Convert.ToInt32(Index, CultureInfo.InvariantCulture);
                    return i >= 0 && i < list.Count ? list[i] : null;
                case BoSearchKey.psk_ByDescription:
                    string d = Convert.ToString(Index, CultureInfo.InvariantCulture);
                    return list.Find(x => x.Description == d);
                default:
                    string s = Convert.ToString(Index, CultureInfo.InvariantCulture);
                    return list.Find(x => x.Value == s);
            }
        }

        internal ValidValue FindValue(string value) => list.Find(x => x.Value == value);

        public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
    }

    /// <summary>A combo box (also a matrix combo cell). Its value lives in its slot; Selected is
    /// the valid value equal to it.</summary>
    public class ComboBox
    {
        private readonly Item item;
        private readonly ValueSlot slot;

        internal ComboBox(Item item, ValueSlot slot, DataBind bind, ValidValues values)
        {
            this.item = item; this.slot = slot; DataBind = bind; ValidValues = values;
        }

        public DataBind DataBind { get; }
        public ValidValues ValidValues { get; }
        public Item Item => item;

        /// <summary>The selected valid value, or null when none is selected.</summary>
        public ValidValue Selected => ValidValues.FindValue(slot.Get());

        /// <summary>The stored value.</summary>
        public string Value => slot.Get();

        /// <summary>Selects a valid value (by value, description or index). As in the client, a
        /// selection from code that changes the value of an item's combo box (not a matrix
        /// cell's) on an open form raises et_COMBO_SELECT before and after it (ItemChanged) and
        /// puts a form in OK mode into update mode (when the item affects the form mode), unless
        /// the form's SilentValues is set.</summary>
        public void Select(object Index, BoSearchKey SearchKey = BoSearchKey.psk_ByValue)
        {
            var v = ValidValues.Find(Index, SearchKey);
            if (v == null) throw new ArgumentException("ComboBox - Value not found: " + Index + " (item " + item.UniqueID + ")");
            var f = item.Form;
            if (slot is ItemSlot && f.IsOpen && !f.SilentValues && slot.Get() != v.Value)
            {
                f.Application.RaisePair(f, BoEventTypes.et_COMBO_SELECT, item.UniqueID, "", -1, true, () => { slot.Set(v.Value); f.MarkChanged(item); return true; });
                return;
            }
            slot.Set(v.Value);
        }

    }

    /// <summary>A check box (also a matrix check cell): checked when its value equals ValOn.</summary>
    public class CheckBox
    {
        private readonly Item item;
        private readonly ValueSlot slot;

        internal CheckBox(Item item, ValueSlot slot, DataBind bind) { this.item = item; this.slot = slot; DataBind = bind; }

        public DataBind DataBind { get; }
        public string Caption { get; set; } = "";
        public string ValOn { get; set; } = "Y";
        public string ValOff { get; set; } = "N";

        public bool Checked
        {
            get { return slot.Get() == ValOn; }
            set { slot.Set(value ? ValOn : ValOff); }
        }
    }

    /// <summary>An option button: selected when its value equals ValOn. Buttons that share a
    /// data source, or are grouped with GroupWith, exclude each other.</summary>
    public class OptionBtn
    {
        private readonly Item item;
        private readonly ValueSlot slot;
        private string group;

        internal OptionBtn(Item item, ValueSlot slot, DataBind bind) { this.item = item; this.slot = slot; DataBind = bind; group = item.UniqueID; }

        public DataBind DataBind { get; }
        public string Caption { get; set; } = "";
        public string ValOn { get; set; } = "Y";
        public string ValOff { get; set; } = "N";

        public bool Selected
        {
            get { return slot.Get() == ValOn; }
            set
            {
                if (value)
                {
                    foreach (Item other in item.Form.Items)
                    {
                        if (other == item || !(other.Specific is OptionBtn ob) || ob.group != group) continue;
                        if (!(ob.DataBind.DataBound && DataBind.DataBound && ob.DataBind.TableName == DataBind.TableName && ob.DataBind.Alias == DataBind.Alias))
                            ob.slot.Set(ob.ValOff);
                    }
                    slot.Set(ValOn);
                }
                else if (slot.Get() == ValOn)
                {
                    slot.Set(ValOff);
                }
            }
        }

        public void GroupWith(string ItemUID)
        {
            var other = item.Form.Items.Item(ItemUID).Specific as OptionBtn;
            if (other == null) throw new ArgumentException("OptionBtn - Not an option button: " + ItemUID);
            string old = group;
            foreach (Item it in item.Form.Items)
                if (it.Specific is OptionBtn ob && ob.group == old) ob.group = other.group;
        }
    }

    public class Button
    {
        private readonly Item item;
        internal Button(Item item) { this.item = item; }
        public string Caption { get; set; } = "";
        public int Type { get; set; }
    }

    public class StaticText
    {
        private readonly Item item;
        internal StaticText(Item item) { this.item = item; }
        public string Caption { get; set; } = "";
    }

    /// <summary>A folder (tab). Selecting it deselects the folders of its group and sets the
    /// form's PaneLevel to the item's FolderPane (when that is not 0).</summary>
    public class Folder
    {
        private readonly Item item;
        private readonly ValueSlot slot;
        private bool selected;
        private string group;

        internal Folder(Item item, ValueSlot slot, DataBind bind) { this.item = item; this.slot = slot; DataBind = bind; group = item.UniqueID; }

        public DataBind DataBind { get; }
        public string Caption { get; set; } = "";
        public string ValOn { get; set; } = "";
        public string ValOff { get; set; } = "";
        public bool Selected => selected;

        internal void SelectSilently()
        {
            foreach (Item other in item.Form.Items)
                if (other.Specific is Folder f && f != this && f.group == group) f.selected = false;
            selected = true;
            if (DataBind.DataBound && ValOn != "") slot.Set(ValOn);
            if (item.FolderPane != 0) item.Form.PaneLevel = item.FolderPane;
        }

        public void GroupWith(string ItemUID)
        {
            var other = item.Form.Items.Item(ItemUID).Specific as Folder;
            if (other == null) throw new ArgumentException("Folder - Not a folder: " + ItemUID);
            string old = group;
            foreach (Item it in item.Form.Items)
                if (it.Specific is Folder f && f.group == old) f.group = other.group;
        }
    }

    /// <summary>A linked button (orange arrow): follows the object whose key is the value of the
    /// item it is linked to (Item.LinkTo).</summary>
    public class LinkedButton
    {
        private readonly Item item;
        internal LinkedButton(Item item) { this.item = item; }
        public BoLinkedObject LinkedObject
        {
            get { int n; return int.TryParse(LinkedObjectType, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? (BoLinkedObject)n : BoLinkedObject.lf_None; }
            set { LinkedObjectType = value == BoLinkedObject.lf_None ? "" : ((int)value).ToString(CultureInfo.InvariantCulture); }
        }
        public string LinkedObjectType { get; set; } = "";

        internal void Follow()
        {
            string key = "";
            if (item.LinkTo != "" && item.Form.Items.Exists(item.LinkTo))
                key = item.Form.Items.Item(item.LinkTo).GetRaw();
            item.Form.Application.FollowLink(LinkedObjectType, key);
        }
    }

    public class PictureBox
    {
        private readonly Item item;
        internal PictureBox(Item item) { this.item = item; }
        public string Picture { get; set; } = "";
    }
}
