// Stand-in for the ERP client's UI API: the menu tree (Application.Menus, MenuItem.SubMenus).
// Activating a menu raises MenuEvent (see Application.ActivateMenuItem / UserActivateMenu).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SAPbouiCOM
{
    /// <summary>A list of menu items (the top level, or a popup's sub-menus).</summary>
    public class Menus : IEnumerable
    {
        private readonly Application app;
        private readonly MenuItem owner;
        internal readonly List<MenuItem> list = new List<MenuItem>();

        internal Menus(Application app, MenuItem owner) { this.app = app; this.owner = owner; }

        public int Count => list.Count;

        /// <summary>A menu by uid (string; searched in the whole tree below) or position (int).</summary>
        public MenuItem Item(object Index)
        {
            if (Index is int i)
            {
                if (i < 0 || i >= list.Count) throw new ArgumentOutOfRangeException(nameof(Index), "Menu index " + i + " is out of range.");
                return list[i];
            }
            string uid = Convert.ToString(Index, CultureInfo.InvariantCulture);
            var m = FindDeep(uid);
            if (m == null) throw new ArgumentException("Menu - Not found: " + uid);
            return m;
        }

        /// <summary>Whether a menu with this uid exists in this list or below it.</summary>
        public bool Exists(string MenuUID) => FindDeep(MenuUID) != null;

        internal MenuItem FindDeep(string uid)
        {
            foreach (var m in list)
            {
                if (m.UID == uid) return m;
                var sub = m.SubMenusOrNull?.FindDeep(uid);
                if (sub != null) return sub;
            }
            return null;
        }

        /// <summary>Adds a menu at a position (0-based; beyond the end or negative appends).</summary>
        public MenuItem Add(string UniqueID, string String, BoMenuType Type, int Position)
        {
            if (app.Menus.FindDeep(UniqueID) != null) throw new ArgumentException("Menu - Already exists: " + UniqueID);
            var m = new MenuItem(app, UniqueID, String, Type);
            if (Position < 0 || Position > list.Count) list.Add(m);
            else list.Insert(Position, m);
            return m;
        }

        public void Remove(MenuItem oMenuItem)
        {
            if (!list.Remove(oMenuItem)) throw new ArgumentException("Menu - Not a sub-menu here: " + oMenuItem?.UID);
        }

        /// <summary>Removes a menu by uid from this list or below it.</summary>
        public void RemoveEx(string MenuUID)
        {
            if (!RemoveDeep(MenuUID)) throw new ArgumentException("Menu - Not found: " + MenuUID);
        }

        private bool RemoveDeep(string uid)
        {
            int i = list.FindIndex(m => m.UID == uid);
            if (i >= 0) { list.RemoveAt(i); return true; }
            foreach (var m in list)
                if (m.SubMenusOrNull != null && m.SubMenusOrNull.RemoveDeep(uid)) return true;
            return false;
        }

        internal void Describe(StringBuilder sb, string indent)
        {
            foreach (var m in list)
            {
                sb.Append(indent).Append(m.UID).Append(' ').Append(m.Type == BoMenuType.mt_POPUP ? "+ " : "- ").Append(m.String);
                if (!m.Enabled) sb.Append(" (disabled)");
                sb.AppendLine();
                m.SubMenusOrNull?.Describe(sb, indent + "  ");
            }
        }

        /// <summary>Plumbing: the menu tree as text (uid, + popup / - entry, caption).</summary>
        public string Describe()
        {
            var sb = new StringBuilder();
            Describe(sb, "");
            return sb.ToString();
        }

        public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
    }

    public class MenuItem
    {
        private readonly Application app;
        private Menus subMenus;

        internal MenuItem(Application app, string uid, string caption, BoMenuType type)
        {
            this.app = app;
            UID = uid;
            String = caption ?? "";
            Type = type;
        }

        public string UID { get; }
        public string String { get; set; }
        public BoMenuType Type { get; }
        public bool Enabled { get; set; } = true;
        public string Image { get; set; } = "";

        /// <summary>The sub-menus (empty for a plain entry).</summary>
        public Menus SubMenus => subMenus ?? (subMenus = new Menus(app, this));

        internal Menus SubMenusOrNull => subMenus;

        public override string ToString() => UID + " " + String;
    }
}
