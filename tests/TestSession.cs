// Test helper: a fresh company database on the test PostgreSQL (tests/run.sh exports its address),
// the UI and DI stand-ins, the main add-on replacement and the INTRASTAT segment loaded from the
// folders beside the test assembly, as the host starts them.
using System;
using System.IO;
using CALLAZA.Base.MainAddOn;

namespace CALLAZA.INTRASTAT.Tests
{
    public sealed class TestSession : IDisposable
    {
        public SAPbouiCOM.Application Application { get; private set; }
        public SAPbobsCOM.Company Company { get; private set; }
        public CALLAZA_MainAddOn MainAddOn { get; private set; }
        public CALLAZA_AddOn Segment { get; private set; }
        public StringWriter Output { get; } = new StringWriter();

        public static SAPbobsCOM.Company Connect(string database)
        {
            var company = new SAPbobsCOM.Company
            {
                Server = Environment.GetEnvironmentVariable("INTRASTAT_DB_HOST") ?? "127.0.0.1",
                Port = int.Parse(Environment.GetEnvironmentVariable("INTRASTAT_DB_PORT") ?? "5432"),
                DbUserName = Environment.GetEnvironmentVariable("INTRASTAT_DB_USER") ?? "postgres",
                DbPassword = "",
                CompanyDB = database,
                UserName = "manager",
            };
            if (company.Connect() != 0) throw new InvalidOperationException(company.GetLastErrorDescription());
            return company;
        }

        public static TestSession Start(string homeCountry = "SK")
        {
            string database = "intrastat_" + Guid.NewGuid().ToString("N");
            var admin = Connect("postgres");
            ((SAPbobsCOM.Recordset)admin.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset)).DoQuery("CREATE DATABASE " + database);
            admin.Disconnect();
            var session = new TestSession();
            session.Company = Connect(database);
            session.Application = new SAPbouiCOM.Application { Output = session.Output };
            session.MainAddOn = new CALLAZA_MainAddOn(session.Application, session.Company, homeCountry, homeCountry == "CZ" ? "CZK" : "EUR", "EN");
            session.Segment = (CALLAZA_AddOn)session.MainAddOn.CALLAZA_m_LoadSegment(AppDomain.CurrentDomain.BaseDirectory);
            return session;
        }

        public void Dispose()
        {
            MainAddOn?.CALLAZA_m_Close();
            Company?.Disconnect();
        }
    }
}
