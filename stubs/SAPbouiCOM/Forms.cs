// Stand-in for the ERP client's UI API: the open forms (Forms), a form (Form) with its items and
// data sources. A form is built from a form file (see FormLoader.cs); forms are text, not windows:
// Form.Describe() gives the dump that the host prints.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SAPbouiCOM
{
    /// <summary>The client's open forms.</summary>
    public class Forms : IEnumerable
    {
        private readonly Application app;
        private readonly List<Form> list = new List<Form>();
        private int counter;

        internal Forms(Application app) { this.app = app; }

        public int Count => list.Count;

        /// <summary>The form that has the focus (the last one opened or activated).</summary>
        public Form ActiveForm
        {
            get
            {
                if (list.Count == 0) throw new InvalidOperationException("No form is open.");
                return list[list.Count - 1];
            }
        }

        /// <summary>A form by its unique id (string) or by its position (int).</summary>
        public Form Item(object Index)
        {
            if (Index is int i)
            {
                if (i < 0 || i >= list.Count) throw new ArgumentOutOfRangeException(nameof(Index), "Form index " + i + " is out of range.");
                return list[i];
            }
            string uid = Convert.ToString(Index, CultureInfo.InvariantCulture);
            var f = list.Find(x => x.UniqueID == uid);
            if (f == null) throw new ArgumentException("Form - Invalid Form: " + uid);
            return f;
        }

        /// <summary>Plumbing: a form by unique id, or else the newest form of that type; null if none.</summary>
        public Form Find(string uidOrType)
        {
            var f = list.Find(x => x.UniqueID == uidOrType);
            if (f != null) return f;
            return list.FindLast(x => x.TypeEx == uidOrType);
        }

        /// <summary>Plumbing: whether a form with this unique id is open.</summary>
        public bool Exists(string uniqueId) => list.Exists(x => x.UniqueID == uniqueId);

        /// <summary>Plumbing: builds a form from its form file text (FormLoader.cs describes the
        /// format), adds it and raises et_FORM_LOAD (before and after). The unique id is the
        /// given one, else the file's uid attribute, else a new one.</summary>
        public Form AddFromXml(string xml, string uniqueId = null)
        {
            return AddFromXml(xml, uniqueId, null);
        }

        /// <summary>Plumbing: as AddFromXml, with the client's own set-up of the built form (its
        /// data, rows) run before the form is added and its load event raised.</summary>
        public Form AddFromXml(string xml, string uniqueId, Action<Form> prepare)
        {
            var form = FormLoader.Build(app, xml, uniqueId);
            prepare?.Invoke(form);
            AddForm(form);
            return form;
        }

        /// <summary>An empty form of the given type (for the host's ERP forms and for code).</summary>
        public Form AddEmpty(string type, string uniqueId = null, string title = "")
        {
            var form = new Form(app) { TypeEx = type ?? "", Title = title ?? "" };
            form.UniqueID = uniqueId;
            AddForm(form);
            return form;
        }

        internal string NewUniqueId(string type)
        {
            string uid;
            do { uid = "F_" + (++counter).ToString(CultureInfo.InvariantCulture); } while (Exists(uid));
            return uid;
        }

        private void AddForm(Form form)
        {
            if (string.IsNullOrEmpty(form.UniqueID)) form.UniqueID = NewUniqueId(form.TypeEx);
            if (Exists(form.UniqueID)) throw new ArgumentException("Form - Already exists: " + form.UniqueID);
            int count = 0;
            foreach (var f in list) if (f.TypeEx == form.TypeEx) count = Math.Max(count, f.TypeCount);
            form.TypeCount = count + 1;
            form.IsOpen = true;
            list.Add(form);
            app.RaisePair(form, BoEventTypes.et_FORM_LOAD, "", "", -1, false, null);
            if (form.IsOpen)
                form.RaiseAfter(BoEventTypes.et_FORM_ACTIVATE, "", "", -1);
        }

        internal void Remove(Form form) { list.Remove(form); }

        internal void BringToFront(Form form)
        {
            if (list.Remove(form)) list.Add(form);
        }

        public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
    }

    /// <summary>Settings of a form (its form-settings matrix).</summary>
    public class FormSettings
    {
        public bool Enabled { get; set; } = true;
        public string MatrixUID { get; set; } = "";
    }

    /// <summary>A form: items, data sources, mode, pane.</summary>
    public class Form
    {
        private readonly Application app;
        private BoFormMode mode = BoFormMode.fm_OK_MODE;
        private int freezeCount;
        private bool closing;

        internal Form(Application app)
        {
            this.app = app;
            Items = new Items(this);
            DataSources = new DataSources(this);
            Settings = new FormSettings();
        }

        public Application Application => app;
        public string UniqueID { get; internal set; } = "";
        /// <summary>The form's type (a number for the client's own forms, a name for add-on forms).</summary>
        public string TypeEx { get; internal set; } = "";
        public int Type
        {
            get { int t; return int.TryParse(TypeEx, NumberStyles.Integer, CultureInfo.InvariantCulture, out t) ? t : 0; }
        }
        public int TypeCount { get; internal set; } = 1;
        /// <summary>Unique id of the form's user-defined-fields side form (empty: none).</summary>
        public string UDFFormUID { get; set; } = "";
        public string Title { get; set; } = "";
        public int Top { get; set; }
        public int Left { get; set; }
        public int Width { get; set; } = 600;
        public int Height { get; set; } = 400;
        public int ClientWidth { get; set; } = 590;
        public int ClientHeight { get; set; } = 370;
        public bool Visible { get; set; } = true;
        public bool Modal { get; set; }
        public FormSettings Settings { get; }
        public Items Items { get; }
        public DataSources DataSources { get; }
        public bool IsOpen { get; internal set; }
        /// <summary>Plumbing: while set, values written from code (ComboBox.Select, EditText.Value)
        /// raise no item events; the base writes a stored record into the items so.</summary>
        public bool SilentValues { get; set; }
        /// <summary>Whether the form is frozen (screen updates suspended).</summary>
        public bool Frozen => freezeCount > 0;

        public int PaneLevel { get; set; }

        public BoFormMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        /// <summary>Whether this is the active form.</summary>
        public bool Selected
        {
            get { return app.Forms.Count > 0 && app.Forms.ActiveForm == this; }
        }

        /// <summary>Makes this the active form (raises et_FORM_ACTIVATE after).</summary>
        public void Select()
        {
            if (!IsOpen) return;
            bool was = Selected;
            app.Forms.BringToFront(this);
            if (!was) RaiseAfter(BoEventTypes.et_FORM_ACTIVATE, "", "", -1);
        }

        public void Freeze(bool newVal)
        {
            if (newVal) freezeCount++;
            else if (freezeCount > 0) freezeCount--;
        }

        public void Update() { }
        public void Refresh() { }

        /// <summary>Closes the form: raises et_FORM_CLOSE (before, which may cancel; after),
        /// removes it from Forms and raises et_FORM_UNLOAD; the form then on top gets et_FORM_ACTIVATE.</summary>
        public void Close()
        {
            CloseForm();
        }

        internal bool CloseForm()
        {
            if (!IsOpen || closing) return false;
            closing = true;
            try
            {
                var before = NewEvent(BoEventTypes.et_FORM_CLOSE, "", "", -1, true, false);
                if (!app.RaiseItemEvent(before)) return false;
                if (!IsOpen) return true;
                RaiseAfter(BoEventTypes.et_FORM_CLOSE, "", "", -1);
                app.RaiseItemEvent(NewEvent(BoEventTypes.et_FORM_UNLOAD, "", "", -1, true, false));
                IsOpen = false;
                app.Forms.Remove(this);
                RaiseAfter(BoEventTypes.et_FORM_UNLOAD, "", "", -1);
                // the form underneath (e.g. the parent of a modal form) gets the focus
                if (app.Forms.Count > 0) app.Forms.ActiveForm.RaiseAfter(BoEventTypes.et_FORM_ACTIVATE, "", "", -1);
                return true;
            }
            finally
            {
                closing = false;
            }
        }

        /// <summary>A user's change of a value: a form in OK mode goes to UPDATE mode when the
        /// changed item affects the form mode.</summary>
        internal void MarkChanged(bool affectsFormMode)
        {
            if (affectsFormMode && mode == BoFormMode.fm_OK_MODE) mode = BoFormMode.fm_UPDATE_MODE;
        }

        internal void MarkChanged(Item item) => MarkChanged(item.AffectsFormMode);

        // the item (and matrix or grid cell) that has the focus on this form; null: none
        private string focusItem;
        private string focusCol = "";
        private int focusRow = -1;

        /// <summary>The client's focus: a click or an entry gives it to an item or a cell (an item
        /// that takes no focus, e.g. a static text, or a disabled or hidden item, leaves it where
        /// it is); the item or cell that had it gets et_LOST_FOCUS (after).</summary>
        internal void MoveFocus(Item item, string colUid = "", int row = -1)
        {
            if (!item.TakesFocus) return;
            colUid = colUid ?? "";
            if (focusItem == item.UniqueID && focusCol == colUid && focusRow == row) return;
            string oldItem = focusItem, oldCol = focusCol;
            int oldRow = focusRow;
            focusItem = item.UniqueID;
            focusCol = colUid;
            focusRow = row;
            if (oldItem != null && IsOpen) RaiseAfter(BoEventTypes.et_LOST_FOCUS, oldItem, oldCol, oldRow);
        }

        /// <summary>The user leaves the item or cell after an entry (its et_LOST_FOCUS is raised
        /// by the entry): no item has the focus.</summary>
        internal void LeaveFocus(string itemUid, string colUid = "", int row = -1)
        {
            if (focusItem == itemUid && focusCol == (colUid ?? "") && focusRow == row) focusItem = null;
        }

        internal ItemEvent NewEvent(BoEventTypes type, string itemUid, string colUid, int row, bool before, bool itemChanged)
        {
            return new ItemEvent
            {
                FormUID = UniqueID,
                FormTypeEx = TypeEx,
                FormType = Type,
                FormTypeCount = TypeCount,
                ItemUID = itemUid ?? "",
                ColUID = colUid ?? "",
                Row = row,
                EventType = type,
                BeforeAction = before,
                ItemChanged = itemChanged,
                FormMode = (int)mode,
                Action_Success = true,
            };
        }

        internal void RaiseAfter(BoEventTypes type, string itemUid, string colUid, int row)
        {
            app.RaiseItemEvent(NewEvent(type, itemUid, colUid, row, false, false));
        }

        /// <summary>Text dump of the form for the host: uid, type, title, mode, pane, data sources
        /// and items with their values, state and matrix/grid rows.</summary>
        public string Describe()
        {
            var sb = new StringBuilder();
            sb.Append("Form ").Append(UniqueID).Append(" type=").Append(TypeEx).Append(" title=\"").Append(Title)
              .Append("\" mode=").Append(mode.ToString().Replace("fm_", "").Replace("_MODE", "")).Append(" pane=").Append(PaneLevel)
              .AppendLine();
            foreach (Item item in Items)
                item.Describe(sb);
            return sb.ToString();
        }

        public override string ToString() => UniqueID + " (" + TypeEx + ")";
    }

    /// <summary>The items of a form, by uid or position.</summary>
    public class Items : IEnumerable
    {
        private readonly Form form;
        private readonly List<Item> list = new List<Item>();

        internal Items(Form form) { this.form = form; }

        public Item Item(object Index)
        {
            if (Index is int i)
            {
                if (i < 0 || i >= list.Count) throw new ArgumentOutOfRangeException(nameof(Index), "Item index " + i + " is out of range.");
                return list[i];
            }
            string uid = Convert.ToString(Index, CultureInfo.InvariantCulture);
            var it = list.Find(x => x.UniqueID == uid);
            if (it == null) throw new ArgumentException("Item - The item does not exist: " + uid + " (form " + form.UniqueID + ")");
            return it;
        }

        /// <summary>Plumbing: whether an item with this uid exists.</summary>
        public bool Exists(string uid) => list.Exists(x => x.UniqueID == uid);

        public Item Add(string UniqueID, BoFormItemTypes Type)
        {
            if (Exists(UniqueID)) throw new ArgumentException("Item - Already exists: " + UniqueID);
            var it = new Item(form, UniqueID, Type);
            list.Add(it);
            return it;
        }

        public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
    }
}
