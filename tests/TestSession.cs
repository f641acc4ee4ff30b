// Test helper: starts the program as the host starts it (stubs/Host: the ERP client plus the main
// add-on) on a fresh company database of the test PostgreSQL (tests/run.sh exports its address in
// INTRASTAT_DB_HOST/PORT/USER), with the INTRASTAT segment loaded from the folders beside the host's
// assembly (the test output). Execute runs a host command and returns what the client showed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using CALLAZA.Base.MainAddOn;
using CALLAZA.Host;

// The segment keeps its state in statics (global variables, message language): one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CALLAZA.INTRASTAT.Tests
{
    public sealed class TestSession : IDisposable
    {
        public CALLAZA_Host Host { get; private set; }
        public SAPbouiCOM.Application Application => Host.Application;
        public SAPbobsCOM.Company Company => Host.Company;
        public CALLAZA_MainAddOn MainAddOn => Host.MainAddOn;
        public CALLAZA_AddOn Segment => Host.Segment;
        /// <summary>Everything the client showed, start included.</summary>
        public StringWriter Output { get; } = new StringWriter();
        /// <summary>What the client showed while starting.</summary>
        public string StartOutput { get; private set; }

        /// <summary>The settings of a session: the test server from the environment, a new database.</summary>
        public static CALLAZA_HostSettings Settings(string homeCountry = "SK", string language = "EN")
        {
            var settings = new CALLAZA_HostSettings();
            settings.CALLAZA_m_ApplyEnvironment();
            settings.DbName = "intrastat_" + Guid.NewGuid().ToString("N");
            settings.Country = homeCountry;
            settings.Language = language;
            settings.User = "manager";
            // The segment's folders lie beside the host's assembly (copied into the test output); the
            // runner's base directory is its own folder under -noappdomain.
            settings.RootDirectory = Path.GetDirectoryName(typeof(CALLAZA_Host).Assembly.Location);
            return settings;
        }

        /// <summary>A second DI connection to a database of the test server (to look at what a job wrote).</summary>
        public static SAPbobsCOM.Company Connect(string database)
        {
            var settings = Settings();
            var company = new SAPbobsCOM.Company
            {
                Server = settings.DbHost,
                Port = settings.DbPort,
                DbUserName = settings.DbUser,
                DbPassword = settings.DbPassword,
                CompanyDB = database,
                UserName = settings.User,
            };
            if (company.Connect() != 0) throw new InvalidOperationException(company.GetLastErrorDescription());
            return company;
        }

        public static TestSession Start(string homeCountry = "SK", string language = "EN")
        {
            return Start(Settings(homeCountry, language));
        }

        /// <summary>Starts on the database the settings name (a second start on the same company).</summary>
        public static TestSession Start(CALLAZA_HostSettings settings)
        {
            // Each start of the program is a new process: the segment's statics begin from their
            // initial values again.
            foreach (var type in typeof(CALLAZA_AddOn).Assembly.GetTypes())
            {
                if (type.TypeInitializer != null && !type.ContainsGenericParameters) type.TypeInitializer.Invoke(null, null);
            }
            var session = new TestSession();
            session.Host = new CALLAZA_Host(session.Output);
            try
            {
                session.StartOutput = session.Host.Start(settings);
                if (session.Host.Segment == null) throw new InvalidOperationException("The segment did not load:\n" + session.StartOutput, session.Host.LastError);
            }
            catch
            {
                session.Dispose();
                throw;
            }
            return session;
        }

        /// <summary>Opens a declaration as a user does: the declaration search (menu CALLAZA_IS_Hlasenia), its
        /// list of all declarations, a double click on the declaration's row.</summary>
        public string OpenDeclaration(int id)
        {
            Execute("menu CALLAZA_IS_Hlasenia");
            Execute("press CALLAZA_FVHLA 3");
            var ids = new List<string>();
            foreach (Match m in Regex.Matches(Execute("show CALLAZA_FZHLA"), @"(?m)^ +\d+\*? \| \d+ \| (\d+) \|")) ids.Add(m.Groups[1].Value);
            int row = ids.IndexOf(id.ToString(CultureInfo.InvariantCulture)) + 1;
            if (row == 0) throw new InvalidOperationException("Declaration " + id + " is not in the list of declarations.");
            return Execute("dblclick CALLAZA_FZHLA CALLAZA_MHLA Col1 " + row.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>Runs a host command (menus, menu UID, forms, open, show, set ...); returns what the client showed.</summary>
        public string Execute(string commandLine) => Host.Execute(commandLine);

        /// <summary>Runs a command whose work goes on in a thread of the add-on and waits until the client
        /// shows the text; returns what the client showed from the command on.</summary>
        public string ExecuteAndWaitFor(string command, string text)
        {
            int start = Host.Transcript.Length;
            Execute(command);
            var watch = Stopwatch.StartNew();
            while (true)
            {
                string shown = Host.Transcript.Substring(start);
                if (shown.Contains(text)) return shown;
                if (watch.Elapsed > TimeSpan.FromSeconds(60)) throw new TimeoutException("\"" + text + "\" not shown after " + command + ":\n" + shown);
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            Host?.Stop();
        }
    }
}
