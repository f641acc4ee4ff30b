// Stand-in for the ERP client's DI API recordset (SAPbobsCOM.Recordset, Fields, Field,
// BoFieldTypes) over PostgreSQL. DoQuery runs the given SQL as it is, with one change only:
// a name in brackets, [@CALLAZA_IODO], becomes the quoted name "@CALLAZA_IODO". The HANA
// functions the SQL uses are defined in schema.sql. All rows are read at once; the cursor then
// moves over them. A database error is thrown as a COMException carrying the database's message.
//
// Field values (Value) by column type:
//   smallint, integer -> int; bigint -> long                     (Type db_Numeric)
//   numeric, real, double precision, money -> double             (Type db_Float)
//   date, timestamp, timestamptz -> DateTime                     (Type db_Date)
//   text -> string (db_Memo); varchar, char and the rest -> string or the reader's value (db_Alpha)
// A NULL reads as "" for text, 0 for numbers, and DBNull.Value for dates and other types, so
// Value.ToString() never fails and a NULL date reads as "".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using Npgsql;

namespace SAPbobsCOM
{
    /// <summary>Kinds of field values.</summary>
    public enum BoFieldTypes
    {
        db_Alpha = 0,
        db_Memo = 1,
        db_Numeric = 2,
        db_Date = 3,
        db_Float = 4,
    }

    /// <summary>The result of a query, with a cursor over its rows.</summary>
    public class Recordset
    {
        private readonly Company callaza_i_company;
        private readonly List<object[]> callaza_i_rows = new List<object[]>();
        private Fields callaza_i_fields;
        private int callaza_i_iPos;

        internal Recordset(Company company)
        {
            callaza_i_company = company;
            callaza_i_fields = new Fields(this, new string[0], new BoFieldTypes[0]);
        }

        /// <summary>
        /// Runs the statement(s). When the text holds several statements, the last one that
        /// returns columns gives the rows. The cursor stands on the first row.
        /// </summary>
        public void DoQuery(string QueryStr)
        {
            DoQuery(QueryStr, new object[0]);
        }

        /// <summary>
        /// Runs the statement with the values of its parameters @p0, @p1 ... (null: NULL). Text
        /// goes as an untyped value, so the database takes it as it would a quoted literal.
        /// </summary>
        public void DoQuery(string QueryStr, params object[] Parameters)
        {
            callaza_i_rows.Clear();
            callaza_i_fields = new Fields(this, new string[0], new BoFieldTypes[0]);
            callaza_i_iPos = 0;

            string sql = SqlText.QuoteBracketNames(QueryStr ?? "");
            lock (callaza_i_company.SyncRoot)
            {
                callaza_i_company.ClearError();
                NpgsqlConnection conn = callaza_i_company.OpenConnection();
                try
                {
                    using (var cmd = new NpgsqlCommand(sql, conn))
                    {
                        for (int i = 0; Parameters != null && i < Parameters.Length; i++)
                        {
                            object value = Parameters[i] ?? DBNull.Value;
                            var parameter = new NpgsqlParameter("p" + i, value);
                            if (value is string || value is DBNull)
                            {
                                parameter.NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Unknown;
                            }
                            cmd.Parameters.Add(parameter);
                        }
                        using (NpgsqlDataReader reader = cmd.ExecuteReader())
                        {
                            do
                            {
                                if (reader.FieldCount == 0)
                                {
                                    continue;
                                }
                                int n = reader.FieldCount;
                                var names = new string[n];
                                var types = new BoFieldTypes[n];
                                for (int i = 0; i < n; i++)
                                {
                                    names[i] = reader.GetName(i);
                                    types[i] = FieldTypeOf(reader.GetDataTypeName(i));
                                }
                                callaza_i_rows.Clear();
                                while (reader.Read())
                                {
                                    var row = new object[n];
                                    for (int i = 0; i < n; i++)
                                    {
                                        row[i] = ReadValue(reader, i, types[i]);
                                    }
                                    callaza_i_rows.Add(row);
                                }
                                callaza_i_fields = new Fields(this, names, types);
                            }
                            while (reader.NextResult());
                        }
                    }
                }
                catch (Exception ex)
                {
                    callaza_i_rows.Clear();
                    callaza_i_fields = new Fields(this, new string[0], new BoFieldTypes[0]);
                    throw callaza_i_company.Fail(Company.MessageOf(ex));
                }
            }
        }

        /// <summary>The fields (columns) of the current row.</summary>
        public Fields Fields
        {
            get { return callaza_i_fields; }
        }

        /// <summary>Number of rows of the last query.</summary>
        public int RecordCount
        {
            get { return callaza_i_rows.Count; }
        }

        /// <summary>True when the cursor is past the last row (or there is no row).</summary>
        public bool EoF
        {
            get { return callaza_i_iPos >= callaza_i_rows.Count; }
        }

        public void MoveFirst()
        {
            callaza_i_iPos = 0;
        }

        public void MoveNext()
        {
            if (callaza_i_iPos < callaza_i_rows.Count)
            {
                callaza_i_iPos++;
            }
        }

        /// <summary>Value of column i in the current row; the NULL value of its type off the rows.</summary>
        internal object CurrentValue(int i, BoFieldTypes type)
        {
            if (callaza_i_iPos < 0 || callaza_i_iPos >= callaza_i_rows.Count)
            {
                return NullValue(type, false);
            }
            return callaza_i_rows[callaza_i_iPos][i];
        }

        internal Company Company
        {
            get { return callaza_i_company; }
        }

        private static BoFieldTypes FieldTypeOf(string dataTypeName)
        {
            string t = (dataTypeName ?? "").ToLowerInvariant();
            int paren = t.IndexOf('(');
            if (paren >= 0)
            {
                t = t.Substring(0, paren).Trim();
            }
            switch (t)
            {
                case "smallint":
                case "integer":
                case "bigint":
                    return BoFieldTypes.db_Numeric;
                case "numeric":
                case "real":
                case "double precision":
                case "money":
                    return BoFieldTypes.db_Float;
                case "date":
                case "timestamp without time zone":
                case "timestamp with time zone":
                    return BoFieldTypes.db_Date;
                case "text":
                    return BoFieldTypes.db_Memo;
                default:
                    return BoFieldTypes.db_Alpha;
            }
        }

        private static object ReadValue(NpgsqlDataReader reader, int i, BoFieldTypes type)
        {
            if (reader.IsDBNull(i))
            {
                return NullValue(type, reader.GetDataTypeName(i) == "bigint");
            }
            switch (type)
            {
                case BoFieldTypes.db_Numeric:
                    object v = reader.GetValue(i);
                    return v is long l ? (object)l : Convert.ToInt32(v, CultureInfo.InvariantCulture);
                case BoFieldTypes.db_Float:
                    try
                    {
                        return Convert.ToDouble(reader.GetValue(i), CultureInfo.InvariantCulture);
                    }
                    catch (Exception e) when (e is OverflowException || e is InvalidCastException)
                    {
                        // a numeric beyond decimal's range
                        return reader.GetFieldValue<double>(i);
                    }
                case BoFieldTypes.db_Date:
                    DateTime d = reader.GetFieldValue<DateTime>(i);
                    return d.Kind == DateTimeKind.Utc ? d.ToLocalTime() : d;
                case BoFieldTypes.db_Memo:
                    return reader.GetString(i);
                default:
                    return reader.GetValue(i);
            }
        }

        private static object NullValue(BoFieldTypes type, bool isLong)
        {
            switch (type)
            {
                case BoFieldTypes.db_Numeric:
                    return isLong ? (object)0L : 0;
                case BoFieldTypes.db_Float:
                    return 0.0;
                case BoFieldTypes.db_Alpha:
                case BoFieldTypes.db_Memo:
                    return "";
                default:
                    return DBNull.Value;
            }
        }
    }

    /// <summary>The columns of a recordset; Item takes an index or a name (any case).</summary>
    public class Fields : IEnumerable<Field>
    {
        private readonly Field[] callaza_i_fields;
        private readonly Dictionary<string, int> callaza_i_byName = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private readonly Recordset callaza_i_rs;

        internal Fields(Recordset rs, string[] names, BoFieldTypes[] types)
        {
            callaza_i_rs = rs;
            callaza_i_fields = new Field[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                callaza_i_fields[i] = new Field(rs, i, names[i], types[i]);
                if (!callaza_i_byName.ContainsKey(names[i]))
                {
                    callaza_i_byName.Add(names[i], i);
                }
            }
        }

        public int Count
        {
            get { return callaza_i_fields.Length; }
        }

        /// <summary>The field at a 0-based index (int) or with a name (string, case-insensitive).</summary>
        public Field Item(object Index)
        {
            if (Index is string name)
            {
                if (callaza_i_byName.TryGetValue(name, out int i))
                {
                    return callaza_i_fields[i];
                }
                throw callaza_i_rs.Company.Fail("Field '" + name + "' is not in the recordset.");
            }
            if (Index is int || Index is short || Index is long)
            {
                int i = Convert.ToInt32(Index, CultureInfo.InvariantCulture);
                if (i >= 0 && i < callaza_i_fields.Length)
                {
                    return callaza_i_fields[i];
                }
                throw callaza_i_rs.Company.Fail("Field index " + i + " is out of range (" + callaza_i_fields.Length + " fields).");
            }
            throw callaza_i_rs.Company.Fail("Field index must be a number or a name.");
        }

        public IEnumerator<Field> GetEnumerator()
        {
            return ((IEnumerable<Field>)callaza_i_fields).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return callaza_i_fields.GetEnumerator();
        }
    }

    /// <summary>One column of a recordset; Value is its value in the recordset's current row.</summary>
    public class Field
    {
        private readonly Recordset callaza_i_rs;
        private readonly int callaza_i_iIndex;

        internal Field(Recordset rs, int index, string name, BoFieldTypes type)
        {
            callaza_i_rs = rs;
            callaza_i_iIndex = index;
            Name = name;
            Type = type;
        }

        /// <summary>The column's name as the database returns it (unquoted names in lower case).</summary>
        public string Name { get; private set; }

        public BoFieldTypes Type { get; private set; }

        public object Value
        {
            get { return callaza_i_rs.CurrentValue(callaza_i_iIndex, Type); }
        }
    }

    /// <summary>The one change DoQuery makes to the SQL text.</summary>
    internal static class SqlText
    {
        /// <summary>
        /// Turns [name] into "name" where name is a plain name (letters, digits, _, with a leading
        /// @ or #). Quoted literals, quoted names, dollar-quoted text and comments are left alone.
        /// </summary>
        internal static string QuoteBracketNames(string sql)
        {
            if (sql.IndexOf('[') < 0)
            {
                return sql;
            }
            var sb = new StringBuilder(sql.Length);
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (c == '\'' || c == '"')
                {
                    int j = i + 1;
                    while (j < sql.Length)
                    {
                        if (sql[j] == c)
                        {
                            if (j + 1 < sql.Length && sql[j + 1] == c) { j += 2; continue; }
                            break;
                        }
                        j++;
                    }
                    int end = Math.Min(j, sql.Length - 1);
                    sb.Append(sql, i, end - i + 1);
                    i = end + 1;
                    continue;
                }
                if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    int j = sql.IndexOf('\n', i);
                    int end = j < 0 ? sql.Length : j;
                    sb.Append(sql, i, end - i);
                    i = end;
                    continue;
                }
                if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
                {
                    int j = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    int end = j < 0 ? sql.Length : j + 2;
                    sb.Append(sql, i, end - i);
                    i = end;
                    continue;
                }
                if (c == '$')
                {
                    int j = i + 1;
                    while (j < sql.Length && (char.IsLetter(sql[j]) || sql[j] == '_' || (j > i + 1 && char.IsDigit(sql[j])))) j++;
                    if (j < sql.Length && sql[j] == '$' && (i == 0 || !(char.IsLetterOrDigit(sql[i - 1]) || sql[i - 1] == '_')))
                    {
                        string tag = sql.Substring(i, j - i + 1);
                        int close = sql.IndexOf(tag, j + 1, StringComparison.Ordinal);
                        int end = close < 0 ? sql.Length : close + tag.Length;
                        sb.Append(sql, i, end - i);
                        i = end;
                        continue;
                    }
                }
                if (c == '[')
                {
                    int close = sql.IndexOf(']', i + 1);
                    if (close > i + 1 && IsPlainName(sql.Substring(i + 1, close - i - 1)))
                    {
                        sb.Append('"').Append(sql, i + 1, close - i - 1).Append('"');
                        i = close + 1;
                        continue;
                    }
                }
                sb.Append(c);
                i++;
            }
            return sb.ToString();
        }

        private static bool IsPlainName(string s)
        {
            int k = 0;
            if (s[0] == '@' || s[0] == '#')
            {
                k = 1;
            }
            if (k >= s.Length || !(char.IsLetter(s[k]) || s[k] == '_'))
            {
                return false;
            }
            for (int j = k + 1; j < s.Length; j++)
            {
                if (!(char.IsLetterOrDigit(s[j]) || s[j] == '_'))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
