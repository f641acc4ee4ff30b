// Stand-in for the ERP client's DI API company object (SAPbobsCOM.Company / ICompany) over
// PostgreSQL through Npgsql. The host sets the connection properties and calls Connect(); the
// add-on then reads the user and company names, asks for recordsets and the company service.
//
// Connecting (done by the host before the add-on starts):
//   var c = new SAPbobsCOM.Company();
//   c.Server = "127.0.0.1";          // host name; "host:port" is accepted too
//   c.Port = 55432;                   // PostgreSQL port (default 5432; overrides a port in Server)
//   c.CompanyDB = "sbodemo";          // database name
//   c.DbUserName = "postgres";        // database login
//   c.DbPassword = "";                // its password ("" for trust authentication)
//   c.UserName = "manager";           // the ERP user the add-on sees
//   c.CompanyName = "Demo s.r.o.";    // optional; CompanyDB when not set
//   if (c.Connect() != 0) { c.GetLastError(out int code, out string msg); ... }
// Connect() opens one connection that every recordset of this company uses (calls are
// serialised), and creates the dialect functions of schema.sql when they are missing.
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Npgsql;

namespace SAPbobsCOM
{
    /// <summary>Kind of database server behind the company.</summary>
    public enum BoDataServerTypes
    {
        dst_PostgreSQL = 1,
    }

    /// <summary>Business objects that GetBusinessObject creates.</summary>
    public enum BoObjectTypes
    {
        BoRecordset = 300,
    }

    /// <summary>The company's interface (the add-on casts the company to it).</summary>
    public interface ICompany
    {
        string Server { get; set; }
        int Port { get; set; }
        string CompanyDB { get; set; }
        string DbUserName { get; set; }
        string DbPassword { get; set; }
        string UserName { get; set; }
        string CompanyName { get; set; }
        BoDataServerTypes DbServerType { get; set; }
        bool UseTrusted { get; set; }
        int Version { get; }
        bool Connected { get; }
        int Connect();
        void Disconnect();
        object GetBusinessObject(BoObjectTypes Object);
        CompanyService GetCompanyService();
        void GetLastError(out int errCode, out string errMsg);
        int GetLastErrorCode();
        string GetLastErrorDescription();
        bool UserTableExists(string name);
        void AddUserTable(string name, string description);
        bool UserFieldExists(string table, string field);
        void AddUserField(string table, string field, string type, int size, string description = null);
    }

    /// <summary>
    /// The company: connection settings, the open connection, the last error, and the factory of
    /// recordsets and the company service. User-table and user-field creation is in
    /// Company.UserObjects.cs.
    /// </summary>
    public partial class Company : ICompany
    {
        /// <summary>Error code of every failure (GetLastError, COMException.ErrorCode).</summary>
        public const int ErrorCode = -1;

        private const string SchemaMarker = "DI stand-in schema 1";

        private readonly object callaza_i_oLock = new object();
        private NpgsqlConnection callaza_i_conn;
        private int callaza_i_iLastErrorCode;
        private string callaza_i_sLastErrorMsg = "";
        private string callaza_i_sCompanyName;
        private int callaza_i_iVersion;

        public Company()
        {
            Server = "localhost";
            Port = 0;
            DbServerType = BoDataServerTypes.dst_PostgreSQL;
        }

        #region Settings

        /// <summary>Database host ("host" or "host:port").</summary>
        public string Server { get; set; }

        /// <summary>Database port; 0 takes the port in Server, else 5432.</summary>
        public int Port { get; set; }

        /// <summary>Database (company) name.</summary>
        public string CompanyDB { get; set; }

        /// <summary>Database login.</summary>
        public string DbUserName { get; set; }

        /// <summary>Password of the database login.</summary>
        public string DbPassword { get; set; }

        /// <summary>The ERP user's code.</summary>
        public string UserName { get; set; }

        /// <summary>The company's name; CompanyDB when not set.</summary>
        public string CompanyName
        {
            get { return string.IsNullOrEmpty(callaza_i_sCompanyName) ? CompanyDB : callaza_i_sCompanyName; }
            set { callaza_i_sCompanyName = value; }
        }

        public BoDataServerTypes DbServerType { get; set; }

        /// <summary>Whether the login is the operating-system user (no password sent).</summary>
        public bool UseTrusted { get; set; }

        /// <summary>The database server's version number (e.g. 150005), 0 before Connect.</summary>
        public int Version { get { return callaza_i_iVersion; } }

        public bool Connected
        {
            get { return callaza_i_conn != null && callaza_i_conn.State == ConnectionState.Open; }
        }

        #endregion

        #region Connection

        /// <summary>
        /// Opens the connection. Returns 0 on success, else the error code; the message is then
        /// in GetLastError / GetLastErrorDescription.
        /// </summary>
        public int Connect()
        {
            lock (callaza_i_oLock)
            {
                ClearError();
                try
                {
                    if (Connected)
                    {
                        return 0;
                    }
                    string host = (Server ?? "").Trim();
                    int port = 5432;
                    int colon = host.LastIndexOf(':');
                    if (colon > 0 && int.TryParse(host.Substring(colon + 1), out int p))
                    {
                        port = p;
                        host = host.Substring(0, colon);
                    }
                    if (Port > 0)
                    {
                        port = Port;
                    }
                    if (host == "")
                    {
                        host = "localhost";
                    }
                    if (string.IsNullOrEmpty(CompanyDB))
                    {
                        throw new InvalidOperationException("No company database (CompanyDB) is set.");
                    }

                    var csb = new NpgsqlConnectionStringBuilder
                    {
                        Host = host,
                        Port = port,
                        Database = CompanyDB,
                        Username = string.IsNullOrEmpty(DbUserName) ? null : DbUserName,
                        Pooling = false,
                    };
                    if (!UseTrusted && !string.IsNullOrEmpty(DbPassword))
                    {
                        csb.Password = DbPassword;
                    }

                    var conn = new NpgsqlConnection(csb.ConnectionString);
                    conn.Open();
                    callaza_i_conn = conn;
                    callaza_i_iVersion = conn.PostgreSqlVersion.Major * 10000 + Math.Max(conn.PostgreSqlVersion.Minor, 0);
                    EnsureSchema();
                    return 0;
                }
                catch (Exception ex)
                {
                    if (callaza_i_conn != null)
                    {
                        callaza_i_conn.Dispose();
                        callaza_i_conn = null;
                    }
                    SetError(MessageOf(ex));
                    return ErrorCode;
                }
            }
        }

        /// <summary>Closes the connection.</summary>
        public void Disconnect()
        {
            lock (callaza_i_oLock)
            {
                if (callaza_i_conn != null)
                {
                    callaza_i_conn.Dispose();
                    callaza_i_conn = null;
                }
            }
        }

        /// <summary>
        /// Runs schema.sql (embedded) when the marker on schema sys is not the current one. An
        /// advisory lock keeps two connecting processes from running it at once.
        /// </summary>
        private void EnsureSchema()
        {
            if (SchemaIsCurrent())
            {
                return;
            }
            string script;
            using (Stream s = typeof(Company).Assembly.GetManifestResourceStream("SAPbobsCOM.schema.sql"))
            {
                if (s == null)
                {
                    throw new InvalidOperationException("schema.sql is not embedded in SAPbobsCOM.dll.");
                }
                using (var r = new StreamReader(s))
                {
                    script = r.ReadToEnd();
                }
            }
            using (NpgsqlTransaction tx = callaza_i_conn.BeginTransaction())
            {
                using (var lk = new NpgsqlCommand("SELECT pg_advisory_xact_lock(7345001)", callaza_i_conn, tx))
                {
                    lk.ExecuteNonQuery();
                }
                if (!SchemaIsCurrent(tx))
                {
                    using (var cmd = new NpgsqlCommand(script, callaza_i_conn, tx))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
            }
        }

        private bool SchemaIsCurrent(NpgsqlTransaction tx = null)
        {
            using (var cmd = new NpgsqlCommand("SELECT obj_description(to_regnamespace('sys'), 'pg_namespace')", callaza_i_conn, tx))
            {
                object o = cmd.ExecuteScalar();
                return o is string m && m == SchemaMarker;
            }
        }

        /// <summary>The open connection, or a COMException when Connect has not succeeded.</summary>
        internal NpgsqlConnection OpenConnection()
        {
            if (!Connected)
            {
                throw Fail("The company is not connected.");
            }
            return callaza_i_conn;
        }

        /// <summary>All database work of this company runs under this lock.</summary>
        internal object SyncRoot
        {
            get { return callaza_i_oLock; }
        }

        #endregion

        #region Objects

        /// <summary>Creates a business object: BoRecordset gives a new Recordset.</summary>
        public object GetBusinessObject(BoObjectTypes Object)
        {
            switch (Object)
            {
                case BoObjectTypes.BoRecordset:
                    return new Recordset(this);
                default:
                    throw Fail("Business object " + Object + " is not supported.");
            }
        }

        /// <summary>The company service (admin info).</summary>
        public CompanyService GetCompanyService()
        {
            OpenConnection();
            return new CompanyService(this);
        }

        #endregion

        #region Errors

        /// <summary>Code and message of the last failure; 0 and "" after a success.</summary>
        public void GetLastError(out int errCode, out string errMsg)
        {
            errCode = callaza_i_iLastErrorCode;
            errMsg = callaza_i_sLastErrorMsg;
        }

        public int GetLastErrorCode()
        {
            return callaza_i_iLastErrorCode;
        }

        public string GetLastErrorDescription()
        {
            return callaza_i_sLastErrorMsg;
        }

        internal void ClearError()
        {
            callaza_i_iLastErrorCode = 0;
            callaza_i_sLastErrorMsg = "";
        }

        internal void SetError(string message)
        {
            callaza_i_iLastErrorCode = ErrorCode;
            callaza_i_sLastErrorMsg = message ?? "";
        }

        /// <summary>
        /// Text of a failure: a database error as "SQLSTATE: message" (with its detail), others
        /// as their message.
        /// </summary>
        internal static string MessageOf(Exception ex)
        {
            if (ex is PostgresException pe)
            {
                string m = pe.SqlState + ": " + pe.MessageText;
                if (!string.IsNullOrEmpty(pe.Detail))
                {
                    m += " (" + pe.Detail + ")";
                }
                return m;
            }
            return ex.Message;
        }

        /// <summary>Records the failure and returns the exception the DI API throws for it.</summary>
        internal COMException Fail(string message)
        {
            SetError(message);
            return new COMException(message, ErrorCode);
        }

        #endregion
    }
}
