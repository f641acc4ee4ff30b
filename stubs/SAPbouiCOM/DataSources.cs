// Stand-in for the ERP client's UI API: a form's data sources — user data sources (one value
// each), DB data sources (rows of a table's fields) and data tables (query results) — that items
// and matrix columns bind to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace SAPbouiCOM
{
    /// <summary>
    /// Holds a form's three kinds of data source in memory: user data sources with one text value
    /// each, DB data sources whose rows map field names to text without regard to case, and data
    /// tables with typed columns and rows of objects. Each collection finds members by position or
    /// by name and throws on an unknown one; only DB data sources ignore case in table names.
    /// Values are put into a fixed form as they are written: dates become yyyyMMdd through DateText
    /// with the application's date format, short text is cut to its length, and data table cells
    /// become int, decimal, DateTime or invariant text according to the column type. LoadRows and
    /// Load replace all contents from a System.Data table, and Load then raises Changed so that
    /// grids read the table again. The enumerators walk a copy of each list, so adding a member
    /// during a loop does not disturb the loop.
    /// </summary>
    public class DataSources
    {
        internal DataSources(Form form)
        {
            UserDataSources = new UserDataSources(form);
            DBDataSources = new DBDataSources(form);
            DataTables = new DataTables(form);
        }

        public UserDataSources UserDataSources { get; }
        public DBDataSources DBDataSources { get; }
        public DataTables DataTables { get; }
    }

    // ---- user data sources ------------------------------------------------------------------

    public class UserDataSources : IEnumerable
    {
        private readonly Form form;
        private readonly List<UserDataSource> list = new List<UserDataSource>();

        internal UserDataSources(Form form) { this.form = form; }

        public UserDataSource Add(string UID, BoDataType DataType, int Length = 254)
        {
            if (Exists(UID)) throw new ArgumentException("UserDataSources - Already exists: " + UID);
            var u = new UserDataSource(form, UID, DataType, Length);
            list.Add(u);
            return u;
        }

        public UserDataSource Item(object Index)
        {
            if (Index is int i)
            {
                if (i < 0 || i >= list.Count) throw new ArgumentOutOfRangeException(nameof(Index), "User data source index " + i + " is out of range.");
                return list[i];
            }
            string uid = Convert.ToString(Index, CultureInfo.InvariantCulture);
            var u = list.Find(x => x.UID == uid);
            if (u == null) throw new ArgumentException("UserDataSources - Not found: " + uid + " (form " + form.UniqueID + ")");
            return u;
        }

        /// <summary>Plumbing: whether a user data source with this uid exists.</summary>
        public bool Exists(string uid) => list.Exists(x => x.UID == uid);

        public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
    }

    /// <summary>One value. Dates are kept as yyyyMMdd; numbers as given.</summary>
    public class UserDataSource
    {
        private readonly Form form;
        private string value = "";

        internal UserDataSource(Form form, string uid, BoDataType type, int length)
        {
            this.form = form; UID = uid; DataType = type; Length = length;
        }

        public string UID { get; }
        public BoDataType DataType { get; }
        public int Length { get; }

        public string Value
        {
            get { return value; }
            set { ValueEx = value; }
        }

        public string ValueEx
        {
            get { return value; }
            set
            {
                string v = value ?? "";
                if (DataType == BoDataType.dt_DATE) v = DateText.ToCanonical(v, form.Application.DateFormat);
                else if ((DataType == BoDataType.dt_SHORT_TEXT) && Length > 0 && v.Length > Length) v = v.Substring(0, Length);
                this.value = v;
            }
        }
    }

    // ---- DB data sources --------------------------------------------------------------------

    public class DBDataSources : IEnumerable
    {
        private readonly Form form;
        private readonly List<DBDataSource> list = new List<DBDataSource>();

        internal DBDataSources(Form form) { this.form = form; }

        public DBDataSource Add(string TableName)
        {
            if (Exists(TableName)) return Item(TableName);
            var d = new DBDataSource(form, TableName);
            list.Add(d);
            return d;
        }

        /// <summary>A DB data source by position (int) or table name (string).</summary>
        public DBDataSource Item(object Index)
        {
            if (Index is int i)
            {
                if (i < 0 || i >= list.Count) throw new ArgumentOutOfRangeException(nameof(Index), "DB data source index " + i + " is out of range.");
                return list[i];
            }
            string t = Convert.ToString(Index, CultureInfo.InvariantCulture);
            var d = list.Find(x => string.Equals(x.TableName, t, StringComparison.OrdinalIgnoreCase));
            if (d == null) throw new ArgumentException("DBDataSources - Not found: " + t + " (form " + form.UniqueID + ")");
            return d;
        }

        public bool Exists(string tableName) => list.Exists(x => string.Equals(x.TableName, tableName, StringComparison.OrdinalIgnoreCase));

        /// <summary>Plumbing: adds another form's DB data source itself (the client's side form of
        /// user-defined fields shows the same record as its main form).</summary>
        public DBDataSource AddShared(DBDataSource source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            list.RemoveAll(x => string.Equals(x.TableName, source.TableName, StringComparison.OrdinalIgnoreCase));
            list.Add(source);
            return source;
        }

        public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
    }

    /// <summary>Rows of a table's fields. Values are text: dates as yyyyMMdd, numbers in the
    /// invariant culture. Field names are matched without regard to case.</summary>
    public class DBDataSource
    {
        private readonly Form form;
        private readonly List<string> fields = new List<string>();
        private readonly HashSet<string> dateFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();

        internal DBDataSource(Form form, string table) { this.form = form; TableName = table; }

        public string TableName { get; }
        public int Size => rows.Count;
        /// <summary>The current record (0-based) that bound items show.</summary>
        public int Offset { get; set; }

        /// <summary>Plumbing: the known field names.</summary>
        public IList<string> FieldNames => fields.AsReadOnly();

        /// <summary>Plumbing: declares a field (dates are kept and shown as dates).</summary>
        public void DefineField(string name, bool isDate = false)
        {
            if (!fields.Exists(f => string.Equals(f, name, StringComparison.OrdinalIgnoreCase))) fields.Add(name);
            if (isDate) dateFields.Add(name);
        }

        internal bool IsDateField(string name) => dateFields.Contains(name);

        private readonly Dictionary<string, List<KeyValuePair<string, string>>> fieldValues = new Dictionary<string, List<KeyValuePair<string, string>>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Plumbing: a valid value of a field (value, description); a combo box or combo
        /// column bound to the field takes the field's valid values, as the client shows a field
        /// that has valid values.</summary>
        public void DefineFieldValue(string name, string value, string description)
        {
            DefineField(name);
            List<KeyValuePair<string, string>> list;
            if (!fieldValues.TryGetValue(name, out list)) fieldValues[name] = list = new List<KeyValuePair<string, string>>();
            if (!list.Exists(kv => kv.Key == (value ?? ""))) list.Add(new KeyValuePair<string, string>(value ?? "", description ?? ""));
        }

        internal IList<KeyValuePair<string, string>> FieldValues(string name)
        {
            List<KeyValuePair<string, string>> list;
            return fieldValues.TryGetValue(name ?? "", out list) ? list : new List<KeyValuePair<string, string>>();
        }

        private string FieldName(object index)
        {
            if (index is int i)
            {
                if (i < 0 || i >= fields.Count) throw new ArgumentOutOfRangeException(nameof(index), "Field index " + i + " is out of range (" + TableName + ").");
                return fields[i];
            }
            return Convert.ToString(index, CultureInfo.InvariantCulture);
        }

        private Dictionary<string, string> Row(int record)
        {
            if (record < 0 || record >= rows.Count)
                throw new ArgumentOutOfRangeException(nameof(record), "Record " + record + " is out of range (" + TableName + ", size " + rows.Count + ").");
            return rows[record];
        }

        public string GetValue(object Index, int RecordNumber)
        {
            string v;
            return Row(RecordNumber).TryGetValue(FieldName(Index), out v) ? v : "";
        }

        public void SetValue(object Index, int RecordNumber, string Value)
        {
            string name = FieldName(Index);
            DefineField(name);
            string v = Value ?? "";
            if (dateFields.Contains(name)) v = DateText.ToCanonical(v, form.Application.DateFormat);
            Row(RecordNumber)[name] = v;
        }

        public void InsertRecord(int Record)
        {
            if (Record < 0 || Record > rows.Count) Record = rows.Count;
            rows.Insert(Record, NewRow());
        }

        public void RemoveRecord(int Record)
        {
            Row(Record);
            rows.RemoveAt(Record);
            if (Offset >= rows.Count) Offset = Math.Max(0, rows.Count - 1);
        }

        public void Clear()
        {
            rows.Clear();
            Offset = 0;
        }

        /// <summary>Plumbing: replaces the rows with those of a table (fields from its columns).</summary>
        public void LoadRows(System.Data.DataTable table)
        {
            rows.Clear();
            Offset = 0;
            if (table == null) return;
            foreach (System.Data.DataColumn c in table.Columns)
                DefineField(c.ColumnName, c.DataType == typeof(DateTime));
            foreach (System.Data.DataRow r in table.Rows)
            {
                var row = NewRow();
                foreach (System.Data.DataColumn c in table.Columns)
                    row[c.ColumnName] = ToText(r[c]);
                rows.Add(row);
            }
        }

        private Dictionary<string, string> NewRow()
        {
            var row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var f in fields) row[f] = "";
            return row;
        }

        internal static string ToText(object v)
        {
            if (v == null || v is DBNull) return "";
            if (v is DateTime d) return d.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            if (v is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
            return v.ToString();
        }
    }

    // ---- data tables ------------------------------------------------------------------------

    public class DataTables : IEnumerable
    {
        private readonly Form form;
        private readonly List<DataTable> list = new List<DataTable>();

        internal DataTables(Form form) { this.form = form; }

        public DataTable Add(string UID)
        {
            if (Exists(UID)) throw new ArgumentException("DataTables - Already exists: " + UID);
            var t = new DataTable(form, UID);
            list.Add(t);
            return t;
        }

        public DataTable Item(object Index)
        {
            if (Index is int i)
            {
                if (i < 0 || i >= list.Count) throw new ArgumentOutOfRangeException(nameof(Index), "Data table index " + i + " is out of range.");
                return list[i];
            }
            string uid = Convert.ToString(Index, CultureInfo.InvariantCulture);
            var t = list.Find(x => x.UniqueID == uid);
            if (t == null) throw new ArgumentException("DataTables - Not found: " + uid + " (form " + form.UniqueID + ")");
            return t;
        }

        public bool Exists(string uid) => list.Exists(x => x.UniqueID == uid);

        public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
    }

    /// <summary>A table of typed columns and rows on a form, filled by ExecuteQuery (through
    /// Application.QueryRunner) or by code; grids show it.</summary>
    public class DataTable
    {
        private readonly Form form;
        internal readonly List<DataColumn> columns = new List<DataColumn>();
        internal readonly List<object[]> rows = new List<object[]>();

        internal DataTable(Form form, string uid)
        {
            this.form = form;
            UniqueID = uid;
            Columns = new DataColumns(this);
            Rows = new DataRows(this);
        }

        public string UniqueID { get; }
        public DataColumns Columns { get; }
        public DataRows Rows { get; }

        /// <summary>Raised when the table's content is replaced (grids re-read it).</summary>
        internal event Action Changed;

        /// <summary>
        /// In this stub the query text goes to Application.RunQuery and its result is loaded
        /// through Load, unlike the client's DataTable, which runs the query on the company
        /// database.
        /// </summary>
        public void ExecuteQuery(string Query)
        {
            var dt = form.Application.RunQuery(Query);
            Load(dt);
        }

        /// <summary>Plumbing: replaces columns and rows by those of a System.Data table.</summary>
        public void Load(System.Data.DataTable table)
        {
            columns.Clear();
            rows.Clear();
            if (table != null)
            {
                foreach (System.Data.DataColumn c in table.Columns)
                    columns.Add(new DataColumn(this, c.ColumnName, TypeOf(c.DataType), c.MaxLength > 0 ? c.MaxLength : 254));
                foreach (System.Data.DataRow r in table.Rows)
                {
                    var row = new object[columns.Count];
                    for (int i = 0; i < columns.Count; i++) row[i] = Normalize(columns[i], r[i]);
                    rows.Add(row);
                }
            }
            Changed?.Invoke();
        }

        private static BoFieldsType TypeOf(Type t)
        {
            if (t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte)) return BoFieldsType.ft_Integer;
            if (t == typeof(decimal) || t == typeof(double) || t == typeof(float)) return BoFieldsType.ft_Float;
            if (t == typeof(DateTime)) return BoFieldsType.ft_Date;
            return BoFieldsType.ft_AlphaNumeric;
        }

        internal static object Normalize(DataColumn c, object v)
        {
            if (v == null || v is DBNull) v = null;
            try
            {
                switch (c.Type)
                {
                    case BoFieldsType.ft_Integer:
                        return v == null || (v is string s0 && s0.Trim() == "") ? 0 : Convert.ToInt32(v, CultureInfo.InvariantCulture);
                    case BoFieldsType.ft_Float:
                    case BoFieldsType.ft_Sum:
                    case BoFieldsType.ft_Price:
                    case BoFieldsType.ft_Quantity:
                    case BoFieldsType.ft_Rate:
                    case BoFieldsType.ft_Percent:
                    case BoFieldsType.ft_Measure:
                        return v == null || (v is string s1 && s1.Trim() == "") ? 0m : Convert.ToDecimal(v, CultureInfo.InvariantCulture);
                    case BoFieldsType.ft_Date:
                        if (v == null) return DateTime.MinValue;
                        if (v is DateTime) return v;
                        DateTime d;
                        if (DateTime.TryParseExact(DateText.ToCanonical(v.ToString(), "dd.MM.yy"), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
                        return Convert.ToDateTime(v, CultureInfo.InvariantCulture);
                    default:
                        return v == null ? "" : (v is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : v.ToString());
                }
            }
            catch (FormatException)
            {
                throw new ArgumentException("DataTable - Value \"" + v + "\" does not fit column " + c.Name + " (" + c.Type + ")");
            }
        }

        internal int ColumnIndex(object Column)
        {
            if (Column is int i)
            {
                if (i < 0 || i >= columns.Count) throw new ArgumentOutOfRangeException(nameof(Column), "Column index " + i + " is out of range (" + UniqueID + ").");
                return i;
            }
            string name = Convert.ToString(Column, CultureInfo.InvariantCulture);
            int k = columns.FindIndex(c => c.Name == name);
            if (k < 0) k = columns.FindIndex(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
            if (k < 0) throw new ArgumentException("DataTable - Column not found: " + name + " (" + UniqueID + ")");
            return k;
        }

        private object[] Row(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= rows.Count) throw new ArgumentOutOfRangeException(nameof(rowIndex), "Row " + rowIndex + " is out of range (" + UniqueID + ", " + rows.Count + " rows).");
            return rows[rowIndex];
        }

        /// <summary>A value by column (name or index) and row (0-based).</summary>
        public object GetValue(object Column, int rowIndex)
        {
            int c = ColumnIndex(Column);
            return Row(rowIndex)[c];
        }

        public void SetValue(object Column, int rowIndex, object Value)
        {
            int c = ColumnIndex(Column);
            Row(rowIndex)[c] = Normalize(columns[c], Value);
        }
    }

    public class DataColumns : IEnumerable
    {
        private readonly DataTable table;
        internal DataColumns(DataTable table) { this.table = table; }

        public int Count => table.columns.Count;

        public DataColumn Item(object Index) => table.columns[table.ColumnIndex(Index)];

        public DataColumn Add(string UID, BoFieldsType ColFieldType, int MaxLength = 254)
        {
            if (table.columns.Exists(c => c.Name == UID)) throw new ArgumentException("DataColumns - Already exists: " + UID);
            var col = new DataColumn(table, UID, ColFieldType, MaxLength);
            table.columns.Add(col);
            for (int i = 0; i < table.rows.Count; i++)
            {
                var old = table.rows[i];
                var row = new object[old.Length + 1];
                Array.Copy(old, row, old.Length);
                row[old.Length] = DataTable.Normalize(col, null);
                table.rows[i] = row;
            }
            return col;
        }

        public IEnumerator GetEnumerator() => table.columns.ToArray().GetEnumerator();
    }

    public class DataColumn
    {
        private readonly DataTable table;
        internal DataColumn(DataTable table, string name, BoFieldsType type, int maxLength)
        {
            this.table = table; Name = name; Type = type; MaxLength = maxLength;
        }

        public string Name { get; }
        public BoFieldsType Type { get; }
        public int MaxLength { get; }
    }

    public class DataRows
    {
        private readonly DataTable table;
        internal DataRows(DataTable table) { this.table = table; }

        public int Count => table.rows.Count;
    }
}
