// Stand-in for the ERP client's UI API: the grid, which shows a form DataTable; its columns are
// the table's columns. Grid rows are 0-based; sorting changes the visible order only
// (GetDataTableRowIndex maps a visible row to the table row).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SAPbouiCOM
{
    public class Grid
    {
        private readonly Item item;
        private DataTable table;
        internal readonly List<GridColumn> columns = new List<GridColumn>();
        internal readonly List<int> order = new List<int>();
        internal readonly SortedSet<int> selected = new SortedSet<int>();

        internal Grid(Item item)
        {
            this.item = item;
            Columns = new GridColumns(this);
            Rows = new GridRows(this);
            CommonSetting = new CommonSetting();
        }

        internal Form Form => item.Form;
        public Item Item => item;
        public GridColumns Columns { get; }
        public GridRows Rows { get; }
        public CommonSetting CommonSetting { get; }
        public BoMatrixSelect SelectionMode { get; set; } = BoMatrixSelect.ms_Auto;

        /// <summary>The table the grid shows; setting it rebuilds the columns and rows.</summary>
        public DataTable DataTable
        {
            get { return table; }
            set
            {
                if (table != null) table.Changed -= Rebuild;
                table = value;
                if (table != null) table.Changed += Rebuild;
                Rebuild();
            }
        }

        internal void Rebuild()
        {
            var old = columns.ToDictionary(c => c.UniqueID);
            columns.Clear();
            order.Clear();
            selected.Clear();
            CommonSetting.ClearCells();
            if (table == null) return;
            foreach (DataColumn dc in table.Columns)
            {
                GridColumn gc;
                if (!old.TryGetValue(dc.Name, out gc)) gc = new GridColumn(this, dc.Name);
                columns.Add(gc);
            }
            for (int i = 0; i < table.Rows.Count; i++) order.Add(i);
        }

        internal void SyncRows()
        {
            if (table == null) { order.Clear(); return; }
            int n = table.Rows.Count;
            order.RemoveAll(i => i >= n);
            for (int i = 0; i < n; i++) if (!order.Contains(i)) order.Add(i);
        }

        /// <summary>The table row (0-based) shown at the visible grid row (0-based).</summary>
        public int GetDataTableRowIndex(int RowIndex)
        {
            SyncRows();
            if (RowIndex < 0 || RowIndex >= order.Count)
                throw new ArgumentOutOfRangeException(nameof(RowIndex), "Grid " + item.UniqueID + " - Row " + RowIndex + " is out of range (" + order.Count + " rows).");
            return order[RowIndex];
        }

        /// <summary>
        /// Does nothing in this stub. The UI API's AutoResizeColumns fits the column widths to
        /// their contents; here each Width keeps the value it was set to.
        /// </summary>
        public void AutoResizeColumns() { }

        internal void SortBy(GridColumn c, BoGridSortType sort)
        {
            if (table == null) return;
            SyncRows();
            int k = table.ColumnIndex(c.UniqueID);
            Func<int, object> key = i => table.rows[i][k];
            var sorted = sort == BoGridSortType.gst_Ascending ? order.OrderBy(key, Comparer<object>.Default).ToList() : order.OrderByDescending(key, Comparer<object>.Default).ToList();
            order.Clear();
            order.AddRange(sorted);
            selected.Clear();
        }

        internal string CellText(GridColumn c, int visibleRow)
        {
            object v = table.GetValue(c.UniqueID, order[visibleRow]);
            if (v is DateTime d) return d == DateTime.MinValue ? "" : d.ToString(Form.Application.DateFormat, CultureInfo.InvariantCulture);
            if (c.Type == BoGridColumnType.gct_CheckBox) return Convert.ToString(v, CultureInfo.InvariantCulture) == "Y" ? "[x]" : "[ ]";
            return v is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        internal void Describe(StringBuilder sb, string indent)
        {
            if (table == null) { sb.Append(indent).AppendLine("(no data table)"); return; }
            SyncRows();
            var vis = columns.Where(c => c.Visible).ToList();
            sb.Append(indent).Append("row");
            foreach (var c in vis)
            {
                sb.Append(" | ").Append(c.UniqueID);
                if (c.TitleObject.Caption != "" && c.TitleObject.Caption != c.UniqueID) sb.Append(" \"").Append(c.TitleObject.Caption).Append('"');
            }
            sb.AppendLine();
            for (int i = 0; i < order.Count; i++)
            {
                sb.Append(indent).Append(i.ToString(CultureInfo.InvariantCulture)).Append(selected.Contains(i) ? "*" : "");
                foreach (var c in vis)
                {
                    sb.Append(" | ").Append(CellText(c, i));
                    // a font colour the add-on gave the cell (R | G << 8 | B << 16; rows and columns of the table from 1)
                    int color = CommonSetting.GetCellFontColor(order[i] + 1, columns.IndexOf(c) + 1);
                    if (color >= 0) sb.Append(" {#").Append((color & 0xFF).ToString("X2")).Append(((color >> 8) & 0xFF).ToString("X2")).Append(((color >> 16) & 0xFF).ToString("X2")).Append('}');
                }
                sb.AppendLine();
            }
            if (order.Count == 0) sb.Append(indent).AppendLine("(no rows)");
        }
    }

    public class GridColumns : IEnumerable
    {
        private readonly Grid grid;
        internal GridColumns(Grid grid) { this.grid = grid; }

        public GridColumn Item(object Index)
        {
            if (Index is int i)
            {
                if (i < 0 || i >= grid.columns.Count) throw new ArgumentOutOfRangeException(nameof(Index), "Grid column index " + i + " is out of range.");
                return grid.columns[i];
            }
            string uid = Convert.ToString(Index, CultureInfo.InvariantCulture);
            var c = grid.columns.Find(x => x.UniqueID == uid);
            if (c == null) throw new ArgumentException("Grid " + grid.Item.UniqueID + " - Column not found: " + uid);
            return c;
        }

        public IEnumerator GetEnumerator() => grid.columns.ToArray().GetEnumerator();
    }

    public class GridColumnTitle
    {
        private readonly GridColumn column;
        internal GridColumnTitle(GridColumn column) { this.column = column; }
        public string Caption { get; set; } = "";
        public bool Sortable { get; set; }
        public void Sort(BoGridSortType SortType) { column.Grid.SortBy(column, SortType); }
    }

    public class GridColumn
    {
        internal GridColumn(Grid grid, string uid)
        {
            Grid = grid;
            UniqueID = uid;
            TitleObject = new GridColumnTitle(this) { Caption = uid };
        }

        internal Grid Grid { get; }
        public string UniqueID { get; }
        public BoGridColumnType Type { get; set; } = BoGridColumnType.gct_EditText;
        public GridColumnTitle TitleObject { get; }
        public bool Editable { get; set; } = true;
        public bool Visible { get; set; } = true;
        public int Width { get; set; } = 60;
        public bool RightJustified { get; set; }
        public bool AffectsFormMode { get; set; } = true;
        public int ForeColor { get; set; } = -1;
        public string Description { get; set; } = "";
    }

    public class GridRows
    {
        private readonly Grid grid;
        internal GridRows(Grid grid) { this.grid = grid; SelectedRows = new SelectedRows(grid); }

        public int Count { get { grid.SyncRows(); return grid.order.Count; } }
        public SelectedRows SelectedRows { get; }
    }

    /// <summary>The selected rows of a grid (visible row indexes, 0-based).</summary>
    public class SelectedRows
    {
        private readonly Grid grid;
        internal SelectedRows(Grid grid) { this.grid = grid; }

        public int Count => grid.selected.Count;

    }
}
