// Stand-in for the ERP client's UI API: the matrix (rows of cells under typed columns bound to
// data sources), its columns, cells, row selection and cell settings. Rows are 1-based.
//
// Data flow with the bound data sources (TableName "" = user data source, else DB data source):
//   AddRow(n, pos)       new rows take the bound sources' current values (DB: at Offset);
//   GetLineData(row)     row's bound cells -> sources (user: the value; DB: record row-1);
//   SetLineData(row)     sources -> row's bound cells;
//   LoadFromDataSource() DB-bound columns: rows = records of the DB source;
//   FlushToDataSource()  DB-bound columns: records = rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SAPbouiCOM
{
    public class Matrix
    {
        private readonly Item item;
        internal readonly List<Column> columns = new List<Column>();
        internal readonly List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
        private readonly SortedSet<int> selected = new SortedSet<int>();

        internal Matrix(Item item)
        {
            this.item = item;
            Columns = new Columns(this);
            CommonSetting = new CommonSetting();
        }

        internal Form Form => item.Form;
        public Item Item => item;
        public Columns Columns { get; }
        public CommonSetting CommonSetting { get; }
        public int RowCount => rows.Count;
        public BoMatrixSelect SelectionMode { get; set; } = BoMatrixSelect.ms_Auto;

        private Dictionary<string, string> NewRow()
        {
            var r = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (var c in columns)
                r[c.UniqueID] = c.Bind.DataBound ? c.Bind.Get() : "";
            return r;
        }

        /// <summary>A row out of range: the client's error, whose message carries its code [66000-31].</summary>
        private void CheckRow(int Row)
        {
            if (Row < 1 || Row > rows.Count)
                throw new ArgumentOutOfRangeException(nameof(Row), "Matrix " + item.UniqueID + " - Row " + Row + " is out of range (" + rows.Count + " rows). [66000-31]");
        }

        /// <summary>Adds rows filled from the bound sources: at the end (Position -1) or after
        /// row Position (0: at the top).</summary>
        public void AddRow(int RowCount = 1, int Position = -1)
        {
            int at = Position < 0 || Position > rows.Count ? rows.Count : Position;
            for (int i = 0; i < RowCount; i++)
                rows.Insert(at + i, NewRow());
            ShiftSelection(at + 1, RowCount);
        }

        private void ShiftSelection(int fromRow, int by)
        {
            var moved = selected.Where(r => r >= fromRow).ToList();
            foreach (var r in moved) selected.Remove(r);
            foreach (var r in moved) if (r + by >= 1) selected.Add(r + by);
        }

        /// <summary>Removes every row (the data sources are left as they are).</summary>
        public void Clear()
        {
            rows.Clear();
            selected.Clear();
            CommonSetting.ClearCells();
        }

        public void GetLineData(int Row)
        {
            CheckRow(Row);
            var r = rows[Row - 1];
            foreach (var c in columns)
                if (c.Bind.DataBound) c.Bind.Set(r[c.UniqueID], c.Bind.TableName == "" ? -1 : Row - 1);
        }

        public void SetLineData(int Row)
        {
            CheckRow(Row);
            var r = rows[Row - 1];
            foreach (var c in columns)
                if (c.Bind.DataBound) r[c.UniqueID] = c.Bind.Get(c.Bind.TableName == "" ? -1 : Row - 1);
        }

        public void LoadFromDataSource()
        {
            var dbCols = columns.Where(c => c.Bind.DataBound && c.Bind.TableName != "").ToList();
            if (dbCols.Count == 0) return;
            int size = dbCols.Max(c => c.Bind.DBSource.Size);
            rows.Clear();
            selected.Clear();
            for (int i = 0; i < size; i++)
            {
                var r = NewRow();
                foreach (var c in dbCols)
                    r[c.UniqueID] = c.Bind.Get(i);
                rows.Add(r);
            }
        }

        public void FlushToDataSource()
        {
            var dbCols = columns.Where(c => c.Bind.DataBound && c.Bind.TableName != "").ToList();
            foreach (var src in dbCols.Select(c => c.Bind.DBSource).Distinct())
            {
                while (src.Size > rows.Count) src.RemoveRecord(src.Size - 1);
                while (src.Size < rows.Count) src.InsertRecord(src.Size);
            }
            for (int i = 0; i < rows.Count; i++)
                foreach (var c in dbCols)
                    c.Bind.Set(rows[i][c.UniqueID], i);
        }

        // ---- selection ----------------------------------------------------------------------

        public void SelectRow(int Row, bool Select, bool MultiSelect)
        {
            CheckRow(Row);
            if (Select)
            {
                if (!MultiSelect || SelectionMode == BoMatrixSelect.ms_Single) selected.Clear();
                selected.Add(Row);
            }
            else selected.Remove(Row);
        }

        /// <summary>The first selected row after StartingRow (0: from the top), or -1.</summary>
        public int GetNextSelectedRow(int StartingRow = 0, BoOrderType OrderType = BoOrderType.ot_RowOrder)
        {
            // OrderType is ignored in this stub, so rows always come in row order. With
            // ot_SelectionOrder, the UI API returns them in the order they were selected.
            foreach (var r in selected) if (r > StartingRow) return r;
            return -1;
        }

        public void ClearSelections() => selected.Clear();

        /// <summary>
        /// Does nothing in this stub, while the UI API fits the column widths to their contents;
        /// each Width stays as set.
        /// </summary>
        public void AutoResizeColumns() { }

        internal string GetCell(string col, int row)
        {
            CheckRow(row);
            string v;
            return rows[row - 1].TryGetValue(col, out v) ? v : "";
        }

        internal void SetCell(string col, int row, string value)
        {
            CheckRow(row);
            rows[row - 1][col] = value ?? "";
        }

        internal void AddColumnCells(Column c)
        {
            foreach (var r in rows) if (!r.ContainsKey(c.UniqueID)) r[c.UniqueID] = "";
        }

        internal void Describe(StringBuilder sb, string indent)
        {
            var vis = columns.Where(c => c.Visible).ToList();
            sb.Append(indent).Append("row");
            foreach (var c in vis)
            {
                sb.Append(" | ").Append(c.UniqueID);
                if (c.Title != "" && c.Title != c.UniqueID) sb.Append(" \"").Append(c.Title).Append('"');
                if (!c.Editable) sb.Append(" (ro)");
            }
            sb.AppendLine();
            for (int i = 1; i <= rows.Count; i++)
            {
                sb.Append(indent).Append(i.ToString(CultureInfo.InvariantCulture)).Append(selected.Contains(i) ? "*" : "");
                foreach (var c in vis) sb.Append(" | ").Append(c.CellText(i));
                sb.AppendLine();
            }
            if (rows.Count == 0) sb.Append(indent).AppendLine("(no rows)");
        }
    }

    public class Columns : IEnumerable
    {
        private readonly Matrix matrix;
        internal Columns(Matrix matrix) { this.matrix = matrix; }

        public int Count => matrix.columns.Count;

        /// <summary>A column by uid (string) or position (int).</summary>
        public Column Item(object Index)
        {
            if (Index is int i)
            {
                if (i < 0 || i >= matrix.columns.Count) throw new ArgumentOutOfRangeException(nameof(Index), "Column index " + i + " is out of range.");
                return matrix.columns[i];
            }
            string uid = Convert.ToString(Index, CultureInfo.InvariantCulture);
            var c = matrix.columns.Find(x => x.UniqueID == uid);
            if (c == null) throw new ArgumentException("Matrix " + matrix.Item.UniqueID + " - Column not found: " + uid);
            return c;
        }

        public bool Exists(string uid) => matrix.columns.Exists(x => x.UniqueID == uid);

        public Column Add(string UniqueID, BoFormItemTypes ColumnType)
        {
            if (Exists(UniqueID)) throw new ArgumentException("Columns - Already exists: " + UniqueID);
            var c = new Column(matrix, UniqueID, ColumnType);
            matrix.columns.Add(c);
            matrix.AddColumnCells(c);
            return c;
        }

        public IEnumerator GetEnumerator() => matrix.columns.ToArray().GetEnumerator();
    }

    /// <summary>Title of a matrix column.</summary>
    public class ColumnTitle
    {
        private readonly Column column;
        internal ColumnTitle(Column column) { this.column = column; }
        public string Caption { get { return column.Title; } set { column.Title = value ?? ""; } }
        public bool Sortable { get; set; }
    }

    public class Column
    {
        private readonly Matrix matrix;

        internal Column(Matrix matrix, string uid, BoFormItemTypes type)
        {
            this.matrix = matrix;
            UniqueID = uid;
            Type = type;
            Bind = new DataBind(matrix.Form, () => { if (Type == BoFormItemTypes.it_COMBO_BOX) Bind.CopyFieldValues(ValidValues); });
            TitleObject = new ColumnTitle(this);
            Cells = new Cells(this);
            ExtendedObject = type == BoFormItemTypes.it_LINKED_BUTTON ? new LinkedButton(matrix.Item) : null;
        }

        internal Matrix Matrix => matrix;
        internal DataBind Bind { get; }

        public string UniqueID { get; }
        public BoFormItemTypes Type { get; set; }
        public string Title { get; set; } = "";
        public string Description { get; set; } = "";
        public ColumnTitle TitleObject { get; }
        public bool Editable { get; set; } = true;
        public bool Visible { get; set; } = true;
        public int Width { get; set; } = 60;
        public bool DisplayDesc { get; set; }
        public bool RightJustified { get; set; }
        public bool AffectsFormMode { get; set; } = true;
        public string ValOn { get; set; } = "Y";
        public string ValOff { get; set; } = "N";
        public DataBind DataBind => Bind;
        public ValidValues ValidValues { get; } = new ValidValues();
        public Cells Cells { get; }
        /// <summary>The linked button of a link column (else null).</summary>
        public object ExtendedObject { get; }

        internal bool IsDate => Bind.DataBound && Bind.IsDate;

        internal string CellText(int row)
        {
            string v = matrix.GetCell(UniqueID, row);
            switch (Type)
            {
                case BoFormItemTypes.it_CHECK_BOX:
                    return v == ValOn ? "[x]" : "[ ]";
                case BoFormItemTypes.it_COMBO_BOX:
                    if (DisplayDesc)
                    {
                        var vv = ValidValues.FindValue(v);
                        if (vv != null) return vv.Description;
                    }
                    return v;
                default:
                    return IsDate ? DateText.ToDisplay(v, matrix.Form.Application.DateFormat) : v;
            }
        }
    }

    public class Cells : IEnumerable
    {
        private readonly Column column;
        internal Cells(Column column) { this.column = column; }

        /// <summary>The cell of a row (1-based).</summary>
        public Cell Item(object Index)
        {
            int row = Convert.ToInt32(Index, CultureInfo.InvariantCulture);
            if (row < 1 || row > column.Matrix.RowCount)
                throw new ArgumentOutOfRangeException(nameof(Index), "Matrix " + column.Matrix.Item.UniqueID + " - Row " + row + " is out of range (" + column.Matrix.RowCount + " rows).");
            return new Cell(column, row);
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 1; i <= column.Matrix.RowCount; i++) yield return new Cell(column, i);
        }
    }

    public class Cell
    {
        private readonly Column column;
        internal Cell(Column column, int row) { this.column = column; Row = row; }

        internal int Row { get; }

        /// <summary>The cell's control: EditText, ComboBox or CheckBox (by the column's type).</summary>
        public object Specific
        {
            get
            {
                var slot = new CellSlot(column, Row);
                var item = column.Matrix.Item;
                switch (column.Type)
                {
                    case BoFormItemTypes.it_COMBO_BOX:
                        return new ComboBox(item, slot, column.Bind, column.ValidValues);
                    case BoFormItemTypes.it_CHECK_BOX:
                        return new CheckBox(item, slot, column.Bind) { ValOn = column.ValOn, ValOff = column.ValOff };
                    default:
                        return new EditText(item, slot, column.Bind);
                }
            }
        }

        /// <summary>Clicks the cell from code (et_CLICK, or et_DOUBLE_CLICK, or
        /// et_MATRIX_LINK_PRESSED for ct_Linked); a regular click selects the row.</summary>
        public void Click(BoCellClickType ClickType = BoCellClickType.ct_Regular)
        {
            column.Matrix.Form.Application.ClickCell(column.Matrix, column.UniqueID, Row, ClickType, false);
        }
    }

    internal sealed class CellSlot : ValueSlot
    {
        private readonly Column column;
        private readonly int row;
        public CellSlot(Column column, int row) { this.column = column; this.row = row; }
        public override string Get() => column.Matrix.GetCell(column.UniqueID, row);
        public override void Set(string value) => column.Matrix.SetCell(column.UniqueID, row, value);
        public override bool IsDate => column.IsDate;
    }

    /// <summary>Cell settings of a matrix or grid (font colours by row and column, 1-based).</summary>
    public class CommonSetting
    {
        private readonly Dictionary<long, int> fontColors = new Dictionary<long, int>();

        private static long Key(int row, int col) => ((long)row << 32) | (uint)col;

        public void SetCellFontColor(int Row, int Col, int Color) { fontColors[Key(Row, Col)] = Color; }

        /// <summary>The cell's font colour (-1 when none was set).</summary>
        public int GetCellFontColor(int Row, int Col)
        {
            int c;
            return fontColors.TryGetValue(Key(Row, Col), out c) ? c : -1;
        }

        internal void ClearCells()
        {
            fontColors.Clear();
        }
    }
}
