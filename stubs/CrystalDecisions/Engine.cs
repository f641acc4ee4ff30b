// Stand-in for the report engine (namespace CrystalDecisions.CrystalReports.Engine): a report document
// loaded from a template file, its database tables and logon, parameter fields, definition (sections,
// report objects, subreports), print options and export. The templates are blank placeholder files, so
// a report's content is its name, the data set it is given and the parameters its caller sets. Export
// to a PDF disk file writes that content to a real PDF; printing fails because no printer exists here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>An error raised by the report engine (load, export, print).</summary>
    public class ReportEngineException : Exception
    {
        public ReportEngineException(string message) : base(message)
        {
        }

        public ReportEngineException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>
    /// A report. Load(path) opens the template file (it must exist and be readable) and records its
    /// path; the report's name is the file name without extension. Until a data set is given, the report
    /// has one table, "Command", which stands for the report's own query on the database: logon info
    /// applied to it is recorded (the query itself is not run here). SetDataSource(DataSet) makes the
    /// data set's tables the report's tables. Close unloads it; Dispose closes it.
    /// </summary>
    public class ReportDocument : IDisposable
    {
        /// <summary>Name of the table that stands for a report's own database query.</summary>
        public const string CommandTableName = "Command";

        private readonly Tables tables = new Tables();
        private readonly ParameterFields parameterFields = new ParameterFields();
        private readonly ReportDefinition reportDefinition = new ReportDefinition();
        private DataSet dataSet;

        public ReportDocument()
        {
            Database = new Database(this);
        }

        /// <summary>The path given to Load, as given.</summary>
        public string FilePath { get; private set; } = "";

        /// <summary>The report's name: the template's file name without extension, or the subreport's name.</summary>
        public string Name { get; private set; } = "";

        public bool IsLoaded { get; private set; }

        public bool IsSubreport { get; private set; }

        public Database Database { get; }

        public PrintOptions PrintOptions { get; } = new PrintOptions();

        public ExportOptions ExportOptions { get; } = new ExportOptions();

        public ParameterFields ParameterFields
        {
            get
            {
                EnsureLoaded();
                return parameterFields;
            }
        }

        public ReportDefinition ReportDefinition
        {
            get
            {
                EnsureLoaded();
                return reportDefinition;
            }
        }

        /// <summary>The connection last applied to one of the report's tables, or null.</summary>
        public ConnectionInfo AppliedConnectionInfo { get; internal set; }

        public void Load(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                throw new ReportEngineException("Load report failed: no report file was given.");
            }
            if (!File.Exists(filename))
            {
                throw new ReportEngineException("Load report failed: the report file '" + filename + "' does not exist.");
            }
            try
            {
                using (File.OpenRead(filename))
                {
                }
            }
            catch (Exception ex)
            {
                throw new ReportEngineException("Load report failed: the report file '" + filename + "' cannot be read: " + ex.Message, ex);
            }
            FilePath = filename;
            Name = BaseName(filename);
            IsLoaded = true;
            IsSubreport = false;
            dataSet = null;
            AppliedConnectionInfo = null;
            parameterFields.Clear();
            tables.Clear();
            tables.Add(new Table(this, CommandTableName, null));
        }

        public void Close()
        {
            IsLoaded = false;
            dataSet = null;
            tables.Clear();
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>Gives the report its data: the data set's tables become the report's tables.</summary>
        public void SetDataSource(DataSet dataSet)
        {
            EnsureLoaded();
            if (dataSet == null)
            {
                throw new ArgumentNullException(nameof(dataSet));
            }
            this.dataSet = dataSet;
            tables.Clear();
            foreach (DataTable dataTable in dataSet.Tables)
            {
                tables.Add(new Table(this, dataTable.TableName, dataTable));
            }
        }

        /// <summary>Sends the report to the printer named in PrintOptions. No printer exists here, so this always fails.</summary>
        public void PrintToPrinter(int nCopies, bool collated, int startPageN, int endPageN)
        {
            EnsureLoaded();
            if (nCopies < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(nCopies), "At least one copy must be printed.");
            }
            if (startPageN < 0 || endPageN < 0 || (endPageN > 0 && startPageN > endPageN))
            {
                throw new ArgumentOutOfRangeException(nameof(startPageN), "The page range is not valid.");
            }
            string printer = PrintOptions.PrinterName;
            if (string.IsNullOrEmpty(printer))
            {
                throw new ReportEngineException("Print failed: no default printer is installed.");
            }
            throw new ReportEngineException("Print failed: the printer '" + printer + "' was not found.");
        }

        /// <summary>Writes the report as ExportOptions say. Supported: PortableDocFormat to a DiskFile.</summary>
        public void Export()
        {
            EnsureLoaded();
            if (ExportOptions.ExportDestinationType != ExportDestinationType.DiskFile)
            {
                throw new ReportEngineException("Export failed: the export destination '" + ExportOptions.ExportDestinationType + "' is not supported.");
            }
            if (ExportOptions.ExportFormatType != ExportFormatType.PortableDocFormat)
            {
                throw new ReportEngineException("Export failed: the export format '" + ExportOptions.ExportFormatType + "' is not supported.");
            }
            DiskFileDestinationOptions disk = ExportOptions.DestinationOptions as DiskFileDestinationOptions;
            if (disk == null || string.IsNullOrEmpty(disk.DiskFileName))
            {
                throw new ReportEngineException("Export failed: no file name was given for the export.");
            }
            string folder = Path.GetDirectoryName(Path.GetFullPath(disk.DiskFileName));
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                throw new ReportEngineException("Export failed: the folder '" + folder + "' does not exist.");
            }
            try
            {
                BuildPdf().Save(disk.DiskFileName);
            }
            catch (Exception ex)
            {
                throw new ReportEngineException("Export failed: " + ex.Message, ex);
            }
        }

        /// <summary>The report laid out as text: name, database, parameters, then each table and its rows.</summary>
        internal PdfTextDocument BuildPdf()
        {
            PrintOptions.PaperPoints(out double width, out double height);
            PageMargins m = PrintOptions.PageMargins;
            PdfTextDocument pdf = new PdfTextDocument(width, height, m.leftMargin / 20.0, m.topMargin / 20.0, m.rightMargin / 20.0, m.bottomMargin / 20.0);
            pdf.Title = Name;
            pdf.AddLine(Name, PdfLineStyle.Title, 0);
            pdf.AddLine("Report file: " + FilePath, PdfLineStyle.Body, 0);
            if (AppliedConnectionInfo != null)
            {
                pdf.AddLine("Database: " + AppliedConnectionInfo, PdfLineStyle.Body, 0);
            }
            if (parameterFields.Count > 0)
            {
                pdf.AddLine("", PdfLineStyle.Body, 0);
                pdf.AddLine("Parameters", PdfLineStyle.Heading, 0);
                foreach (ParameterField field in parameterFields)
                {
                    pdf.AddLine(field.Name + ": " + field.CurrentValues, PdfLineStyle.Body, 1);
                }
            }
            foreach (Table table in tables)
            {
                pdf.AddLine("", PdfLineStyle.Body, 0);
                DataTable data = table.DataTable;
                if (data == null)
                {
                    pdf.AddLine("Table " + table.Name + ": the report's own database query (not run by this report engine)", PdfLineStyle.Heading, 0);
                    continue;
                }
                pdf.AddLine("Table " + table.Name + " (" + data.Rows.Count + (data.Rows.Count == 1 ? " row)" : " rows)"), PdfLineStyle.Heading, 0);
                int number = 0;
                foreach (DataRow row in data.Rows)
                {
                    if (row.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }
                    number++;
                    pdf.AddLine("Row " + number, PdfLineStyle.Bold, 1);
                    foreach (DataColumn column in data.Columns)
                    {
                        // the keys a data set makes for its nested relations are no report fields
                        if (column.ColumnMapping == MappingType.Hidden)
                        {
                            continue;
                        }
                        pdf.AddLine(column.ColumnName + ": " + ParameterValueText(row[column]), PdfLineStyle.Body, 2);
                    }
                }
            }
            return pdf;
        }

        internal static string ParameterValueText(object value)
        {
            ParameterDiscreteValue v = new ParameterDiscreteValue { Value = value };
            return v.Text;
        }

        internal ReportDocument OpenSubreport(string subreportName)
        {
            EnsureLoaded();
            ReportDocument sub = new ReportDocument
            {
                FilePath = FilePath,
                Name = subreportName,
                IsLoaded = true,
                IsSubreport = true
            };
            sub.tables.Add(new Table(sub, CommandTableName, null));
            return sub;
        }

        internal Tables TableList
        {
            get
            {
                EnsureLoaded();
                return tables;
            }
        }

        private void EnsureLoaded()
        {
            if (!IsLoaded)
            {
                throw new ReportEngineException("The report is not loaded: call Load with a report file first.");
            }
        }

        /// <summary>File name without folder (either separator) and extension.</summary>
        private static string BaseName(string path)
        {
            int slash = Math.Max(path.LastIndexOf('/'), path.LastIndexOf('\\'));
            string name = path.Substring(slash + 1);
            int dot = name.LastIndexOf('.');
            return dot > 0 ? name.Substring(0, dot) : name;
        }
    }

    /// <summary>The report's data connection: its tables.</summary>
    public class Database
    {
        private readonly ReportDocument report;

        internal Database(ReportDocument report)
        {
            this.report = report;
        }

        public Tables Tables => report.TableList;
    }

    public class Tables : ICollection
    {
        private readonly List<Table> items = new List<Table>();

        public int Count => items.Count;

        public Table this[int index] => items[index];

        public Table this[string name]
        {
            get
            {
                foreach (Table table in items)
                {
                    if (string.Equals(table.Name, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return table;
                    }
                }
                throw new ArgumentException("The report has no table '" + name + "'.", nameof(name));
            }
        }

        public bool IsSynchronized => false;

        public object SyncRoot => this;

        public void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);

        public IEnumerator GetEnumerator() => items.GetEnumerator();

        internal void Add(Table table) => items.Add(table);

        internal void Clear() => items.Clear();
    }

    /// <summary>A report table: its name, its logon and the data it shows.</summary>
    public class Table
    {
        private readonly ReportDocument report;
        private TableLogOnInfo logOnInfo;

        internal Table(ReportDocument report, string name, DataTable data)
        {
            this.report = report;
            Name = name;
            DataTable = data;
            logOnInfo = new TableLogOnInfo { TableName = name };
        }

        public string Name { get; }

        /// <summary>The table's current logon. Change it and pass it to ApplyLogOnInfo to make it count.</summary>
        public TableLogOnInfo LogOnInfo => logOnInfo;

        /// <summary>The rows this table shows, or null for the report's own query.</summary>
        public DataTable DataTable { get; private set; }

        /// <summary>Records the logon (a copy of it) for this table and for its report.</summary>
        public void ApplyLogOnInfo(TableLogOnInfo logonInfo)
        {
            if (logonInfo == null)
            {
                throw new ArgumentNullException(nameof(logonInfo));
            }
            TableLogOnInfo copy = logonInfo.Clone();
            copy.TableName = Name;
            logOnInfo = copy;
            report.AppliedConnectionInfo = copy.ConnectionInfo;
        }

        public void SetDataSource(DataTable dataTable)
        {
            DataTable = dataTable ?? throw new ArgumentNullException(nameof(dataTable));
        }
    }

    /// <summary>The layout of a report: its sections. A blank template has none.</summary>
    public class ReportDefinition
    {
        public Sections Sections { get; } = new Sections();
    }

    public class Sections : IEnumerable
    {
        private readonly List<Section> items = new List<Section>();

        public Section this[int index] => items[index];

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class Section
    {
        internal Section(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public ReportObjects ReportObjects { get; } = new ReportObjects();
    }

    public class ReportObjects : IEnumerable
    {
        private readonly List<ReportObject> items = new List<ReportObject>();

        public ReportObject this[int index] => items[index];

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class ReportObject
    {
        internal ReportObject(string name, ReportObjectKind kind)
        {
            Name = name;
            Kind = kind;
        }

        public string Name { get; }

        public ReportObjectKind Kind { get; }
    }

    /// <summary>A subreport placed in a section; OpenSubreport gives its report document.</summary>
    public class SubreportObject : ReportObject
    {
        private readonly ReportDocument owner;

        internal SubreportObject(ReportDocument owner, string name, string subreportName) : base(name, ReportObjectKind.SubreportObject)
        {
            this.owner = owner;
            SubreportName = subreportName;
        }

        public string SubreportName { get; }

        public ReportDocument OpenSubreport(string subreportName)
        {
            if (!string.Equals(subreportName, SubreportName, StringComparison.OrdinalIgnoreCase))
            {
                throw new ReportEngineException("The report has no subreport '" + subreportName + "'.");
            }
            return owner.OpenSubreport(subreportName);
        }
    }

    /// <summary>Paper, margins (twips) and printer of a report.</summary>
    public class PrintOptions
    {
        private PageMargins margins = new PageMargins(720, 720, 720, 720);

        public PaperSize PaperSize { get; set; } = PaperSize.DefaultPaperSize;

        public string PrinterName { get; set; } = "";

        /// <summary>A copy of the current margins; change it and pass it to ApplyPageMargins.</summary>
        public PageMargins PageMargins => margins;

        public void ApplyPageMargins(PageMargins margins)
        {
            PaperPoints(out double width, out double height);
            if (margins.leftMargin < 0 || margins.topMargin < 0 || margins.rightMargin < 0 || margins.bottomMargin < 0)
            {
                throw new ReportEngineException("The page margins cannot be negative.");
            }
            // The printable area must keep at least an inch each way.
            if ((margins.leftMargin + margins.rightMargin) / 20.0 > width - 72 || (margins.topMargin + margins.bottomMargin) / 20.0 > height - 72)
            {
                throw new ReportEngineException("The page margins do not fit on the paper.");
            }
            this.margins = margins;
        }

        /// <summary>Paper size in points (1/72 inch); the default paper is A4.</summary>
        internal void PaperPoints(out double width, out double height)
        {
            switch (PaperSize)
            {
                case PaperSize.PaperA5:
                    width = 419.53;
                    height = 595.28;
                    break;
                case PaperSize.PaperLetter:
                    width = 612;
                    height = 792;
                    break;
                case PaperSize.PaperLegal:
                    width = 612;
                    height = 1008;
                    break;
                default:
                    width = 595.28;
                    height = 841.89;
                    break;
            }
        }
    }
}
