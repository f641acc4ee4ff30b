// Printing, through the host as a user prints: a Slovak declaration (button 10 of CALLAZA_FDHLU /
// CALLAZA_FDHLZ) becomes a PDF of its data in the reports folder (CALLAZA_TlacHlasenia, CALLAZA_ReportPDF;
// no PDF reader exists here, so the print ends in the code's own message about it); a Czech declaration
// (button 10 of CALLAZA_FDHLCZ) and the item listing (menu CALLAZA_IS_PolVypisCZ, form CALLAZA_FTLAC) open
// the report viewer (CALLAZA_ReportView), which the host reads ("Report viewer ...") and closes. The
// units, contact person, user settings, declarations and their lines are seeded with INSERTs; an existing
// declaration is opened from the declaration list (TestSession.OpenDeclaration).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using static CALLAZA.INTRASTAT.Tests.Db;

namespace CALLAZA.INTRASTAT.Tests
{
    public class PrintTests
    {
        private const string NoReader = "The report was saved as a PDF file, but no program to open it was found";

        /// <summary>A unit (files declarations of form "files" both ways, or a representative) with its address.</summary>
        private static void Unit(TestSession s, int id, string name, string files, bool representative = false)
        {
            Run(s, "INSERT INTO \"@CALLAZA_IOSJ\" (Code, Name, U_CALLAZA_OSJ, U_CALLAZA_NAZ, U_CALLAZA_DIC, U_CALLAZA_COJ, U_CALLAZA_UL, U_CALLAZA_PSC, U_CALLAZA_OBEC,"
                + " U_CALLAZA_ODOS, U_CALLAZA_PRIJ, U_CALLAZA_ZAST, U_CALLAZA_DAS) VALUES ('" + id.ToString("D8") + "', '" + id.ToString("D8") + "', " + id + ", '" + name + "', 'SK20201234" + id
                + "', '7', 'Main Street " + id + "', '81101', 'Bratislava', '" + files + "', '" + files + "', '" + (representative ? "Y" : "N") + "', '2020-01-01')");
        }

        /// <summary>Contact person 1 and the user settings of manager: unit 1, no representative, contact 1.</summary>
        private static void Settings(TestSession s)
        {
            Run(s, "INSERT INTO \"@CALLAZA_IOKO\" (Code, Name, U_CALLAZA_OKO, U_CALLAZA_MENO, U_CALLAZA_PRIE, U_CALLAZA_TEL, U_CALLAZA_MAIL, U_CALLAZA_DAS)"
                + " VALUES ('00000001', '00000001', 1, 'Jana', 'Mala', '+421 2 5555', 'jana@example.sk', '2020-01-01')");
            Run(s, "INSERT INTO \"@CALLAZA_IONAS\" (Code, Name, U_CALLAZA_ONAS, U_CALLAZA_USER, U_CALLAZA_OSJ, U_CALLAZA_OKO) VALUES ('00000001', '00000001', 1, 'manager', 1, 1)");
        }

        /// <summary>A declaration of unit 1 (type 1, 2 or Y), its representative (0: none, as the declaration
        /// form stores it) and its stored line count.</summary>
        private static void Declaration(TestSession s, int id, string type, string flow, string month, int representative, int lines, string currency = "EUR")
        {
            Run(s, "INSERT INTO \"@CALLAZA_IOHLA\" (Code, Name, U_CALLAZA_OHLA, U_CALLAZA_CISH, U_CALLAZA_TOK, U_CALLAZA_MES, U_CALLAZA_ROK, U_CALLAZA_ZJED, U_CALLAZA_FC, U_CALLAZA_STAV,"
                + " U_CALLAZA_OSJ, U_CALLAZA_OZ, U_CALLAZA_OKO, U_CALLAZA_OPR, U_CALLAZA_POCP, U_CALLAZA_USER, U_CALLAZA_BLK, U_CALLAZA_BULK, U_CALLAZA_LC) VALUES ('" + id.ToString("D8") + "', '"
                + id.ToString("D8") + "', " + id + ", " + (40 + id) + ", '" + flow + "', '" + month + "', 2024, '" + type + "', 'O', 'R', 1, " + representative + ", 1, 0, " + lines
                + ", 'manager', 'N', 'N', '" + currency + "')");
        }

        /// <summary>A line of a declaration: commodity code, mass, amount, unit and quantity, partner VAT ID.</summary>
        private static void Line(TestSession s, int id, int declaration, int line, string code, decimal mass, decimal amount, string unit, decimal quantity)
        {
            string n(decimal d) => d.ToString(CultureInfo.InvariantCulture);
            Run(s, "INSERT INTO \"@CALLAZA_IHLA1\" (Code, Name, U_CALLAZA_HLA1, U_CALLAZA_OHLA, U_CALLAZA_CISR, U_CALLAZA_KOD, U_CALLAZA_DSC, U_CALLAZA_CLST, U_CALLAZA_KPOV, U_CALLAZA_REG,"
                + " U_CALLAZA_DOA, U_CALLAZA_DOB, U_CALLAZA_DP, U_CALLAZA_DOPR, U_CALLAZA_IDOP, U_CALLAZA_HMOT, U_CALLAZA_SUMF, U_CALLAZA_CURR, U_CALLAZA_SUMS, U_CALLAZA_MJ, U_CALLAZA_MNOZ, U_CALLAZA_KUM)"
                + " VALUES ('" + id.ToString("D8") + "', '" + id.ToString("D8") + "', " + id + ", " + declaration + ", " + line + ", '" + code + "', 'Goods " + id + "', 'DE', 'CN', '-', '1', '1', 'DAP', '3',"
                + " 'DE81234567" + id + "', " + n(mass) + ", " + n(amount) + ", 'EUR', " + n(amount) + ", '" + unit + "', " + n(quantity) + ", 'N')");
        }

        private static void Open(TestSession s, int id)
        {
            s.OpenDeclaration(id);
        }

        private static string[] Pdfs(TestSession s, string report)
        {
            return new DirectoryInfo(s.Segment.CALLAZA_p_ReportsDirectoryPath).GetFiles(report + "*.pdf").Select(f => f.FullName).ToArray();
        }

        /// <summary>Presses a button that prints; returns what the client showed and the text lines of the one
        /// PDF of the report that the print wrote (none: null).</summary>
        private static string Print(TestSession s, string command, string report, out List<string> pdf)
        {
            string[] before = Pdfs(s, report);
            string output = s.Execute(command);
            string[] written = Pdfs(s, report).Except(before).ToArray();
            Assert.True(written.Length <= 1, "more than one PDF was written");
            pdf = written.Length == 0 ? null : PdfLines(written[0]);
            return output;
        }

        /// <summary>The text lines of a PDF that the report engine wrote (its text strings, in order; the
        /// characters beyond ASCII read as '?').</summary>
        private static List<string> PdfLines(string path)
        {
            string content = Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(path));
            var lines = new List<string>();
            foreach (Match m in Regex.Matches(content, @"\(((?:\\.|[^\\)])*)\) Tj"))
            {
                lines.Add(Regex.Replace(m.Groups[1].Value, @"\\([0-7]{3}|.)", e => e.Groups[1].Value.Length == 3 ? "?" : e.Groups[1].Value));
            }
            return lines;
        }

        // Job 3: a full Slovak dispatch declaration prints to a PDF of its header and its lines.
        [Fact]
        public void PrintingAFullDispatchDeclarationWritesAPdfOfItsHeaderAndLines()
        {
            using (var s = TestSession.Start())
            {
                Unit(s, 1, "Example Ltd", "1");
                Settings(s);
                Declaration(s, 1, "1", "D", "03", 0, 2);
                Line(s, 1, 1, 1, "847130001", 12.5m, 1000.2m, "p/st", 2.1m);
                Line(s, 2, 1, 2, "85171300", 3m, 250m, "-", 0m);
                Open(s, 1);

                string output = Print(s, "press CALLAZA_FDHLU 10", "UplneHlasOOdoslani", out List<string> pdf);
                Assert.Contains("MessageBox: " + NoReader, output);
                Assert.NotNull(pdf);
                Assert.Equal("UplneHlasOOdoslani", pdf[0]);
                foreach (string line in new[]
                {
                    "stav: R", "referencePeriod: 2024-03", "declarationId: 41", "totalNumberLines: 2",
                    "partyId1: SK202012341", "partyName1: Example Ltd", "streetName1: Main Street 1", "cityName1: Bratislava",
                    "contactPersonName: Jana Mala", "phoneNumber: +421 2 5555", "e-mail: jana@example.sk", "previousDeclarationId:",
                    // the lines: the commodity code cut to eight digits, mass and amount rounded, the quantity
                    // rounded up, only where a unit is set, the partner of a dispatch
                    "itemNumber: 1", "goodsDescription: Goods 1", "CN8Code: 84713000", "netMass: 13", "invoicedAmount: 1001",
                    "quantityInSU: 3", "partnerId: DE812345671", "TODCode: DAP", "natureOfTransactionACode: 1",
                    "itemNumber: 2", "goodsDescription: Goods 2", "CN8Code: 85171300", "netMass: 3", "invoicedAmount: 250", "quantityInSU:",
                    // no representative: an empty party
                    "partyName:",
                })
                {
                    Assert.Contains(line, pdf);
                }
            }
        }

        // The flow and the type choose the report (arrival, simplified: ZjednodHlasOPrijati); a representative
        // is printed as the declaring party; an arrival prints no partner; a mass below 1 prints as 1.
        [Fact]
        public void TheFlowAndTypeChooseTheReportAndTheRepresentativeIsPrintedAsTheDeclaringParty()
        {
            using (var s = TestSession.Start())
            {
                Unit(s, 1, "Example Ltd", "2");
                Unit(s, 2, "Agent Ltd", "N", true);
                Settings(s);
                Declaration(s, 1, "2", "A", "05", 2, 1);
                Line(s, 1, 1, 1, "84713000", 0.4m, 0.2m, "", 0m);
                Open(s, 1);

                Assert.Contains(NoReader, Print(s, "press CALLAZA_FDHLZ 10", "ZjednodHlasOPrijati", out List<string> pdf));
                Assert.NotNull(pdf);
                Assert.Equal("ZjednodHlasOPrijati", pdf[0]);
                foreach (string line in new[] { "partyId: SK202012342", "partyName: Agent Ltd", "organizationUnit:", "streetName: Main Street 2",
                    "partyName1: Example Ltd", "referencePeriod: 2024-05", "partnerId:", "netMass: 1", "invoicedAmount: 1" })
                {
                    Assert.Contains(line, pdf);
                }
            }
        }

        // A declaration whose representative is no longer among the units is not printed: the code's message.
        [Fact]
        public void ADeclarationWhoseRepresentativeIsGoneIsNotPrinted()
        {
            using (var s = TestSession.Start())
            {
                Unit(s, 1, "Example Ltd", "1");
                Settings(s);
                Declaration(s, 1, "1", "D", "03", 9, 0);
                Open(s, 1);
                string output = Print(s, "press CALLAZA_FDHLU 10", "UplneHlasOOdoslani", out List<string> pdf);
                Assert.Contains("MessageBox: The representative of the declaration was not found. The declaration cannot be printed.", output);
                Assert.Null(pdf);
            }
        }

        /// <summary>A Czech reporting unit, the user settings and the report user of the company settings.</summary>
        private static void CzechCompany(TestSession s, bool reportUser = true)
        {
            Unit(s, 1, "Firma a.s.", "Y");
            Unit(s, 2, "Other a.s.", "1");
            Settings(s);
            if (reportUser) Run(s, "UPDATE \"@CALLAZA_INAS\" SET U_CALLAZA_RPTN = 'reports', U_CALLAZA_RPTP = 'secret'");
        }

        private static void ChooseListing(TestSession s, string from, string to)
        {
            s.Execute("select CALLAZA_FTLAC CALLAZA_CSJ1 1");
            s.Execute("select CALLAZA_FTLAC CALLAZA_CSTAV1 R");
            s.Execute("select CALLAZA_FTLAC CALLAZA_CTOK1 A");
            s.Execute("select CALLAZA_FTLAC CALLAZA_CMOD1 " + from);
            s.Execute("select CALLAZA_FTLAC CALLAZA_CMDO1 " + to);
            s.Execute("select CALLAZA_FTLAC CALLAZA_CROK1 2024");
        }

        // Job 4: a Czech declaration and the item listing open their reports in the viewer, which shows the
        // report, the company database with the report user and the parameters it was given.
        [Fact]
        public void ACzechDeclarationAndTheItemListingShowTheirReportsWithTheirParametersInTheViewer()
        {
            using (var s = TestSession.Start("CZ"))
            {
                CzechCompany(s);
                Declaration(s, 7, "Y", "A", "05", 0, 0, "CZK");
                Open(s, 7);
                string output = s.Execute("press CALLAZA_FDHLCZ 10");
                Assert.Contains("Report viewer \"HlaseniCZ\":", output);
                Assert.Contains("Report: HlaseniCZ", output);
                Assert.Contains("Database: server " + s.Company.Server + ", database " + s.Company.CompanyDB + ", user reports", output);
                Assert.Contains("DocKey@ = 7", output);
                Assert.DoesNotContain("MessageBox", output);

                Assert.Matches("Form opened: CALLAZA_FTLAC_\\d+ CALLAZA_FTLAC \"Item listing of the declarations \\(CZ\\) - print\"", s.Execute("menu CALLAZA_IS_PolVypisCZ"));
                // the reporting units that file Czech declarations; the years of the Czech declarations
                string form = s.Execute("show CALLAZA_FTLAC");
                Assert.Contains("CALLAZA_CSJ1 [combo_box] = \"\" {1=Firma a.s.}", form);
                Assert.Contains("CALLAZA_CROK1 [combo_box] = \"\" {2024}", form);
                ChooseListing(s, "03", "05");
                output = s.Execute("press CALLAZA_FTLAC 3");
                Assert.Contains("Report viewer \"PolVypisCZ\":", output);
                foreach (string parameter in new[] { "SJ@ = 1", "STAV@ = R", "SMER@ = A", "OD@ = 03", "DO@ = 05", "ROK@ = 2024" })
                {
                    Assert.Contains(parameter, output);
                }
                Assert.Contains(" CALLAZA_FTLAC \"", s.Execute("forms"));
            }
        }

        // The listing wants every value and a period whose end is not before its start; a report needs the
        // report user of the company settings (or integrated security).
        [Fact]
        public void TheListingWantsEveryValueAndAnOrderedPeriodAndReportsWantTheReportUser()
        {
            using (var s = TestSession.Start("CZ"))
            {
                CzechCompany(s, false);
                Declaration(s, 7, "Y", "A", "05", 0, 0, "CZK");
                s.Execute("menu CALLAZA_IS_PolVypisCZ");
                string output = s.Execute("press CALLAZA_FTLAC 3");
                Assert.Contains("MessageBox: Reporting unit:", output);
                Assert.Contains("Year:", output);
                ChooseListing(s, "05", "03");
                output = s.Execute("press CALLAZA_FTLAC 3");
                Assert.Contains("MessageBox: The period ends before it starts; check Month to:", output);
                Assert.DoesNotContain("Report viewer", output);

                string noUser = "MessageBox: No database user for reports is set in the company settings";
                s.Execute("select CALLAZA_FTLAC CALLAZA_CMDO1 05");
                output = s.Execute("press CALLAZA_FTLAC 3");
                Assert.Contains(noUser, output);
                Assert.DoesNotContain("Report viewer", output);
                Run(s, "UPDATE \"@CALLAZA_INAS\" SET U_CALLAZA_RPTIS = 'Y'");
                output = s.Execute("press CALLAZA_FTLAC 3");
                Assert.Contains("Database: server " + s.Company.Server + ", database " + s.Company.CompanyDB + ", integrated security", output);
                Assert.DoesNotContain(noUser, output);
            }
        }
    }
}
