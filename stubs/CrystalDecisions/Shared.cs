// Stand-in for the report engine's shared types (namespace CrystalDecisions.Shared): connection and
// table logon info, report parameters and their values, page margins and paper size, and the export
// options. Written from how the add-on calls them; only those members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace CrystalDecisions.Shared
{
    /// <summary>One named logon property, e.g. "Connection String".</summary>
    public class NameValuePair
    {
        public NameValuePair(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; set; }
    }

    /// <summary>The logon properties of a connection; names are matched without regard to case.</summary>
    public class NameValuePairs : IEnumerable
    {
        private readonly List<NameValuePair> items = new List<NameValuePair>();

        public bool ContainsKey(string name) => Find(name) != null;

        /// <summary>The pair with this name; throws when the connection has no such property.</summary>
        public NameValuePair LookupNameValuePair(string name)
        {
            NameValuePair pair = Find(name);
            if (pair == null)
            {
                throw new ArgumentException("The logon property '" + name + "' does not exist.", nameof(name));
            }
            return pair;
        }

        public void Set(string name, object value)
        {
            NameValuePair pair = Find(name);
            if (pair == null)
            {
                items.Add(new NameValuePair(name, value));
            }
            else
            {
                pair.Value = value;
            }
        }

        public IEnumerator GetEnumerator() => items.GetEnumerator();

        internal NameValuePairs Clone()
        {
            NameValuePairs copy = new NameValuePairs();
            foreach (NameValuePair pair in items)
            {
                copy.items.Add(new NameValuePair(pair.Name, pair.Value));
            }
            return copy;
        }

        private NameValuePair Find(string name)
        {
            foreach (NameValuePair pair in items)
            {
                if (string.Equals(pair.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return pair;
                }
            }
            return null;
        }
    }

    /// <summary>Where and as whom a report table connects to its database.</summary>
    public class ConnectionInfo
    {
        public string ServerName { get; set; } = "";

        public string DatabaseName { get; set; } = "";

        public string UserID { get; set; } = "";

        public string Password { get; set; } = "";

        public bool IntegratedSecurity { get; set; }

        public bool AllowCustomConnection { get; set; }

        public NameValuePairs LogonProperties { get; set; } = new NameValuePairs();

        /// <summary>"server X, database Y, user Z" (or "integrated security"); the password is never shown.</summary>
        public override string ToString()
        {
            string who = IntegratedSecurity ? "integrated security" : (string.IsNullOrEmpty(UserID) ? "no user" : "user " + UserID);
            return "server " + (ServerName ?? "") + ", database " + (DatabaseName ?? "") + ", " + who;
        }

        internal ConnectionInfo Clone()
        {
            return new ConnectionInfo
            {
                ServerName = ServerName,
                DatabaseName = DatabaseName,
                UserID = UserID,
                Password = Password,
                IntegratedSecurity = IntegratedSecurity,
                AllowCustomConnection = AllowCustomConnection,
                LogonProperties = LogonProperties == null ? new NameValuePairs() : LogonProperties.Clone()
            };
        }
    }

    /// <summary>The logon of one report table.</summary>
    public class TableLogOnInfo
    {
        public string TableName { get; set; } = "";

        public ConnectionInfo ConnectionInfo { get; set; } = new ConnectionInfo();

        internal TableLogOnInfo Clone()
        {
            return new TableLogOnInfo { TableName = TableName, ConnectionInfo = ConnectionInfo == null ? new ConnectionInfo() : ConnectionInfo.Clone() };
        }
    }

    public class TableLogOnInfos : IEnumerable
    {
        private readonly List<TableLogOnInfo> items = new List<TableLogOnInfo>();

        public TableLogOnInfo this[int index] => items[index];

        public void Add(TableLogOnInfo info) => items.Add(info);

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>The kind of value a report parameter takes.</summary>
    public enum ParameterValueKind
    {
        StringParameter,
        NumberParameter,
        CurrencyParameter,
        BooleanParameter,
        DateParameter,
        DateTimeParameter,
        TimeParameter
    }

    public abstract class ParameterValue
    {
        /// <summary>The value as text (invariant culture; dates as yyyy-MM-dd).</summary>
        public abstract string Text { get; }

        internal static string Format(object value)
        {
            switch (value)
            {
                case null:
                    return "";
                case DBNull _:
                    return "";
                case DateTime d:
                    return d.TimeOfDay == TimeSpan.Zero ? d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                case IFormattable f:
                    return f.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }
    }

    /// <summary>A single value of a parameter.</summary>
    public class ParameterDiscreteValue : ParameterValue
    {
        public object Value { get; set; }

        public override string Text => Format(Value);
    }

    public class ParameterValues : IEnumerable
    {
        private readonly List<ParameterValue> items = new List<ParameterValue>();

        public ParameterValue this[int index] => items[index];

        public void Add(ParameterValue value) => items.Add(value);

        public IEnumerator GetEnumerator() => items.GetEnumerator();

        public override string ToString()
        {
            List<string> texts = new List<string>();
            foreach (ParameterValue value in items)
            {
                texts.Add(value.Text);
            }
            return string.Join(", ", texts);
        }
    }

    /// <summary>A report parameter: its name, value type and current values.</summary>
    public class ParameterField
    {
        public ParameterField(string name, ParameterValueKind valueType)
        {
            Name = name;
            ParameterValueType = valueType;
        }

        public string Name { get; set; } = "";

        public ParameterValueKind ParameterValueType { get; set; } = ParameterValueKind.StringParameter;

        public ParameterValues CurrentValues { get; set; } = new ParameterValues();
    }

    /// <summary>
    /// The parameter fields of a report. The report templates here are blank, so a report declares no
    /// parameters of its own: its fields are the ones its caller names. Reading a field by a name that
    /// is not there yet adds it (value type StringParameter, no current values), which is how the
    /// caller then sets its values. Names are matched without regard to case.
    /// </summary>
    public class ParameterFields : IEnumerable
    {
        private readonly List<ParameterField> items = new List<ParameterField>();

        public int Count => items.Count;

        public ParameterField this[int index] => items[index];

        public ParameterField this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentException("A parameter field needs a name.", nameof(name));
                }
                ParameterField field = Find(name);
                if (field == null)
                {
                    field = new ParameterField(name, ParameterValueKind.StringParameter);
                    items.Add(field);
                }
                return field;
            }
        }

        public IEnumerator GetEnumerator() => items.GetEnumerator();

        internal void Clear() => items.Clear();

        private ParameterField Find(string name)
        {
            foreach (ParameterField field in items)
            {
                if (string.Equals(field.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return field;
                }
            }
            return null;
        }
    }

    /// <summary>Page margins in twips (1/1440 inch), as the print options hold them.</summary>
    public struct PageMargins
    {
        public int leftMargin;
        public int topMargin;
        public int rightMargin;
        public int bottomMargin;

        public PageMargins(int leftMargin, int topMargin, int rightMargin, int bottomMargin)
        {
            this.leftMargin = leftMargin;
            this.topMargin = topMargin;
            this.rightMargin = rightMargin;
            this.bottomMargin = bottomMargin;
        }
    }

    public enum PaperSize
    {
        DefaultPaperSize,
        PaperA4,
        PaperA5,
        PaperLetter,
        PaperLegal
    }

    public enum ExportFormatType
    {
        NoFormat,
        PortableDocFormat
    }

    public enum ExportDestinationType
    {
        NoDestination,
        DiskFile
    }

    /// <summary>Export to a file: the full path of the file to write.</summary>
    public class DiskFileDestinationOptions
    {
        public string DiskFileName { get; set; } = "";
    }

    /// <summary>What Export() writes and where.</summary>
    public class ExportOptions
    {
        public ExportFormatType ExportFormatType { get; set; } = ExportFormatType.NoFormat;

        public ExportDestinationType ExportDestinationType { get; set; } = ExportDestinationType.NoDestination;

        public object DestinationOptions { get; set; }
    }

    public enum ReportObjectKind
    {
        FieldObject,
        TextObject,
        LineObject,
        BoxObject,
        PictureObject,
        SubreportObject
    }
}
