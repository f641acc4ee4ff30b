// Stand-in for the ERP client's DI API user-table and user-field creation (what the
// company-structure test and upgrade of the base framework call), over PostgreSQL.
//
// Names follow the rules of the company database:
//   - a user table is "@NAME", created exactly so (quoted); AddUserTable("CALLAZA_IOHLA") and
//     AddUserTable("@CALLAZA_IOHLA") both create "@CALLAZA_IOHLA", with the columns code
//     (varchar(50), primary key) and name (varchar(100)), unquoted, so lower case;
//   - a user field is the column U_FIELD, unquoted (u_field in the catalogue); the field may be
//     given with or without its "U_";
//   - a table given to the field methods is taken as it is when it exists ("OCRD", "@X"), else
//     as the user table "@" + name.
// Field types (AddUserField type, any case):
//   "A" / "Alpha" / "db_Alpha"      varchar(size), size 0 -> 254
//   "M" / "Memo" / "db_Memo"        text
//   "N" / "Numeric" / "db_Numeric"  integer (bigint when size > 9)
//   "D" / "Date" / "db_Date"        date
//   "B" / "F" / "Float" / "db_Float" (amounts, prices, rates, quantities, percentages)  numeric(19,6)
// The table's description becomes the table's comment, the field's description the column's
// comment. When the company has the user-field table "CUFD", AddUserField also records the field
// there ("TableID" = table name, "AliasID" = field without U_), which is what the add-on reads
// to test a field; that table's other columns must then be nullable or have defaults.
// Likewise, when the company has the user-table table "OUTB", AddUserTable records the table there
// ("TableName" = name without @, "Descr", and the type and menu of the client's form of the table:
// "FormType" = "UDT_" + TableName, "MenuUID" = "UDTM_" + TableName).
// Each method works in one transaction; a failure is thrown as a COMException.
using System;
using Npgsql;

namespace SAPbobsCOM
{
    public partial class Company
    {
        /// <summary>True when the user table "@name" (name with or without its @) exists.</summary>
        public bool UserTableExists(string name)
        {
            string table = UserTableName(name);
            return Run(() => TableExists(table, null));
        }

        /// <summary>Creates the user table "@name" with its code and name columns.</summary>
        public void AddUserTable(string name, string description)
        {
            string table = UserTableName(name);
            RunInTransaction(tx =>
            {
                if (TableExists(table, tx))
                {
                    throw new InvalidOperationException("The user table \"" + table + "\" exists already.");
                }
                ExecFormatted(tx, "SELECT format('CREATE TABLE %I (code varchar(50) NOT NULL PRIMARY KEY, name varchar(100))', @t)",
                    new NpgsqlParameter("t", table));
                if (!string.IsNullOrEmpty(description))
                {
                    ExecFormatted(tx, "SELECT format('COMMENT ON TABLE %I IS %L', @t, @d)",
                        new NpgsqlParameter("t", table), new NpgsqlParameter("d", description));
                }
                if (TableExists("OUTB", tx))
                {
                    string plain = table.Substring(1);
                    using (var cmd = new NpgsqlCommand(
                        "INSERT INTO \"OUTB\" (\"TableName\", \"Descr\", \"FormType\", \"MenuUID\") VALUES (@n, @d, @f, @m) ON CONFLICT DO NOTHING", callaza_i_conn, tx))
                    {
                        cmd.Parameters.AddWithValue("n", plain);
                        cmd.Parameters.AddWithValue("d", description ?? "");
                        cmd.Parameters.AddWithValue("f", "UDT_" + plain);
                        cmd.Parameters.AddWithValue("m", "UDTM_" + plain);
                        cmd.ExecuteNonQuery();
                    }
                }
            });
        }

        /// <summary>True when the table has the user field U_field.</summary>
        public bool UserFieldExists(string table, string field)
        {
            string column = UserFieldColumn(field);
            return Run(() => ColumnExists(ResolveTable(table, null), column, null));
        }

        /// <summary>Adds the user field U_field of the given type and size to the table.</summary>
        public void AddUserField(string table, string field, string type, int size, string description = null)
        {
            string column = UserFieldColumn(field);
            string sqlType = UserFieldSqlType(type, size);
            RunInTransaction(tx =>
            {
                string t = ResolveTable(table, tx);
                if (ColumnExists(t, column, tx))
                {
                    throw new InvalidOperationException("The field " + column + " of \"" + t + "\" exists already.");
                }
                ExecFormatted(tx, "SELECT format('ALTER TABLE %I ADD COLUMN %I " + sqlType + "', @t, @c)",
                    new NpgsqlParameter("t", t), new NpgsqlParameter("c", column));
                if (!string.IsNullOrEmpty(description))
                {
                    ExecFormatted(tx, "SELECT format('COMMENT ON COLUMN %I.%I IS %L', @t, @c, @d)",
                        new NpgsqlParameter("t", t), new NpgsqlParameter("c", column), new NpgsqlParameter("d", description));
                }
                if (TableExists("CUFD", tx))
                {
                    using (var cmd = new NpgsqlCommand(
                        "INSERT INTO \"CUFD\" (\"TableID\", \"AliasID\") SELECT @t, @a " +
                        "WHERE NOT EXISTS (SELECT 1 FROM \"CUFD\" WHERE \"TableID\" = @t AND \"AliasID\" = @a)", callaza_i_conn, tx))
                    {
                        cmd.Parameters.AddWithValue("t", t);
                        cmd.Parameters.AddWithValue("a", UserFieldAlias(field));
                        cmd.ExecuteNonQuery();
                    }
                }
            });
        }

        #region Helpers

        private void RunInTransaction(Action<NpgsqlTransaction> work)
        {
            Run(() =>
            {
                using (NpgsqlTransaction tx = OpenConnection().BeginTransaction())
                {
                    work(tx);
                    tx.Commit();
                }
                return true;
            });
        }

        /// <summary>Runs database work under the company's lock; a failure becomes a COMException.</summary>
        private T Run<T>(Func<T> work)
        {
            lock (callaza_i_oLock)
            {
                ClearError();
                try
                {
                    return work();
                }
                catch (Exception ex) when (!(ex is System.Runtime.InteropServices.COMException))
                {
                    throw Fail(MessageOf(ex));
                }
            }
        }

        /// <summary>Runs the statement that the given format query builds (names and values quoted by the server).</summary>
        private void ExecFormatted(NpgsqlTransaction tx, string formatQuery, params NpgsqlParameter[] parameters)
        {
            string statement;
            using (var cmd = new NpgsqlCommand(formatQuery, callaza_i_conn, tx))
            {
                cmd.Parameters.AddRange(parameters);
                statement = (string)cmd.ExecuteScalar();
            }
            using (var cmd = new NpgsqlCommand(statement, callaza_i_conn, tx))
            {
                cmd.ExecuteNonQuery();
            }
        }

        private bool TableExists(string table, NpgsqlTransaction tx)
        {
            using (var cmd = new NpgsqlCommand(
                "SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = current_schema() AND table_name = @t",
                OpenConnection(), tx))
            {
                cmd.Parameters.AddWithValue("t", table);
                return Convert.ToInt64(cmd.ExecuteScalar()) > 0;
            }
        }

        private bool ColumnExists(string table, string column, NpgsqlTransaction tx)
        {
            using (var cmd = new NpgsqlCommand(
                "SELECT COUNT(*) FROM information_schema.columns WHERE table_schema = current_schema() AND table_name = @t AND column_name = @c",
                OpenConnection(), tx))
            {
                cmd.Parameters.AddWithValue("t", table);
                cmd.Parameters.AddWithValue("c", column);
                return Convert.ToInt64(cmd.ExecuteScalar()) > 0;
            }
        }

        /// <summary>The table as given when it exists, else the user table "@" + name.</summary>
        private string ResolveTable(string table, NpgsqlTransaction tx)
        {
            string t = CheckName(table, "table");
            if (t.StartsWith("@", StringComparison.Ordinal) || TableExists(t, tx))
            {
                return t;
            }
            return "@" + t;
        }

        private string UserTableName(string name)
        {
            string t = CheckName(name, "user table");
            return t.StartsWith("@", StringComparison.Ordinal) ? t : "@" + t;
        }

        /// <summary>Column of a user field: "u_" + the field (without its U_) in lower case.</summary>
        private string UserFieldColumn(string field)
        {
            return ("u_" + UserFieldAlias(field)).ToLowerInvariant();
        }

        /// <summary>The field's name without its U_, as given.</summary>
        private string UserFieldAlias(string field)
        {
            string f = CheckName(field, "user field");
            if (f.StartsWith("@", StringComparison.Ordinal))
            {
                throw Fail("Invalid user field name '" + field + "'.");
            }
            if (f.StartsWith("U_", StringComparison.OrdinalIgnoreCase))
            {
                f = f.Substring(2);
            }
            if (f.Length == 0)
            {
                throw Fail("Invalid user field name '" + field + "'.");
            }
            return f;
        }

        private string UserFieldSqlType(string type, int size)
        {
            switch ((type ?? "").Trim().ToUpperInvariant())
            {
                case "A":
                case "ALPHA":
                case "DB_ALPHA":
                    return "varchar(" + (size > 0 ? size : 254) + ")";
                case "M":
                case "MEMO":
                case "DB_MEMO":
                    return "text";
                case "N":
                case "NUMERIC":
                case "DB_NUMERIC":
                    return size > 9 ? "bigint" : "integer";
                case "D":
                case "DATE":
                case "DB_DATE":
                    return "date";
                case "B":
                case "F":
                case "FLOAT":
                case "DB_FLOAT":
                    return "numeric(19,6)";
                default:
                    throw Fail("Unknown user field type '" + type + "'.");
            }
        }

        /// <summary>A plain name: letters, digits and _, with an optional leading @.</summary>
        private string CheckName(string name, string what)
        {
            string n = (name ?? "").Trim();
            bool ok = n.Length > 0;
            for (int i = 0; ok && i < n.Length; i++)
            {
                char c = n[i];
                ok = (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '_' || (i > 0 && c >= '0' && c <= '9') || (i == 0 && c == '@');
            }
            if (!ok || n == "@")
            {
                throw Fail("Invalid " + what + " name '" + name + "'.");
            }
            return n;
        }

        #endregion
    }
}
