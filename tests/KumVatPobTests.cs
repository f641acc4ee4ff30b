// Declarations, part 4: the accumulated source-document lines of a declaration line (CALLAZA_FZKUM, button 12
// of the line form), the check of the partners' VAT numbers of a declaration (CALLAZA_FDHLU button
// CALLAZA_BKIP, answered by the VAT-check stand-in from the register tests/Data/kumvatpob/vat-register.txt)
// and the branch filter of a declaration (CALLAZA_FZPOB, from the simplified declaration CALLAZA_FDHLZ;
// kept by a saved full declaration CALLAZA_FDHLU on an update), through the host. Reporting unit, user
// settings, declarations, their lines, exchange rates and the company's branches are seeded with INSERTs;
// an existing declaration opens from the declaration list.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xunit;
using static CALLAZA.INTRASTAT.Tests.Db;

namespace CALLAZA.INTRASTAT.Tests
{
    public class KumVatPobTests
    {
        private static string Values(TestSession s, string sql)
        {
            var recordset = (SAPbobsCOM.Recordset)s.Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            recordset.DoQuery(sql);
            var rows = new System.Collections.Generic.List<string>();
            for (recordset.MoveFirst(); !recordset.EoF; recordset.MoveNext())
                rows.Add(Convert.ToString(recordset.Fields.Item(0).Value, CultureInfo.InvariantCulture));
            return string.Join(" / ", rows);
        }

        private static string DataFile(string name, [CallerFilePath] string source = "")
        {
            return Path.Combine(Path.GetDirectoryName(source), "Data", "kumvatpob", name);
        }

        /// <summary>Reporting unit 1 (its declarations of type <paramref name="type"/>), the user settings of
        /// manager and, unless <paramref name="flow"/> is null, declaration 1 (original, in progress) of that
        /// type, flow and period.</summary>
        private static void Seed(TestSession s, string type, string flow = null, string month = "03", int year = 2024)
        {
            Run(s, "INSERT INTO \"@CALLAZA_IOSJ\" (Code, Name, U_CALLAZA_OSJ, U_CALLAZA_NAZ, U_CALLAZA_DIC, U_CALLAZA_ODOS, U_CALLAZA_PRIJ, U_CALLAZA_ZAST, U_CALLAZA_DAS)"
                + " VALUES ('00000001', '00000001', 1, 'Unit', '2020123401', @p0, @p0, 'N', DATE '2010-01-01')", type);
            Run(s, "INSERT INTO \"@CALLAZA_IOKO\" (Code, Name, U_CALLAZA_OKO, U_CALLAZA_MENO, U_CALLAZA_PRIE, U_CALLAZA_DAS) VALUES ('00000001', '00000001', 1, 'Jana', 'Nová', DATE '2010-01-01')");
            Run(s, "INSERT INTO \"@CALLAZA_IONAS\" (Code, Name, U_CALLAZA_ONAS, U_CALLAZA_USER, U_CALLAZA_OSJ, U_CALLAZA_OKO) VALUES ('00000001', '00000001', 1, 'manager', 1, 1)");
            if (flow == null) return;
            Run(s, "INSERT INTO \"@CALLAZA_IOHLA\" (Code, Name, U_CALLAZA_OHLA, U_CALLAZA_CISH, U_CALLAZA_TOK, U_CALLAZA_MES, U_CALLAZA_ROK, U_CALLAZA_ZJED, U_CALLAZA_FC, U_CALLAZA_STAV,"
                + " U_CALLAZA_OSJ, U_CALLAZA_OKO, U_CALLAZA_USER, U_CALLAZA_BLK, U_CALLAZA_BULK, U_CALLAZA_LC)"
                + " VALUES ('00000001', '00000001', 1, 1, @p0, @p1, @p2, @p3, 'O', 'R', 1, 1, 'manager', 'N', 'N', 'EUR')", flow, month, year, type);
        }

        /// <summary>Line n of declaration 1: 84713000 to the member state, the partner's VAT number, the amount
        /// (EUR) and net mass, accumulated (Y) or not.</summary>
        private static void Line(TestSession s, int n, string state, string vat, decimal amount, decimal mass, string accumulated = "N")
        {
            Run(s, "INSERT INTO \"@CALLAZA_IHLA1\" (Code, Name, U_CALLAZA_HLA1, U_CALLAZA_OHLA, U_CALLAZA_CISR, U_CALLAZA_KOD, U_CALLAZA_CLST, U_CALLAZA_KPOV, U_CALLAZA_DOA, U_CALLAZA_DOB,"
                + " U_CALLAZA_DP, U_CALLAZA_DOPR, U_CALLAZA_IDOP, U_CALLAZA_HMOT, U_CALLAZA_SUMF, U_CALLAZA_CURR, U_CALLAZA_DATF, U_CALLAZA_SUMS, U_CALLAZA_KUM)"
                + " VALUES (@p0, @p0, @p1, 1, @p1, '84713000', @p2, 'CN', '1', '1', 'EXW', '3', @p3, @p4, @p5, 'EUR', DATE '2024-03-10', @p5, @p6)",
                n.ToString("D8"), n, state, vat, mass, amount, accumulated);
        }

        /// <summary>Opens declaration 1 as the user does: the declaration list, a double click on its row.</summary>
        private static void Open(TestSession s)
        {
            s.Execute("menu CALLAZA_IS_Hlasenia");
            s.Execute("press CALLAZA_FVHLA 3");
            Assert.Contains("Form opened: CALLAZA_FDH", s.Execute("dblclick CALLAZA_FZHLA CALLAZA_MHLA Col1 1"));
        }

        // Job: the source-document lines accumulated into a declaration line are shown, edited (an amount
        // in a foreign currency is converted at the client's rate of its date) and saved, and the line
        // takes their recomputed totals; a currency without a rate brings up the rates and saves nothing.
        [Fact]
        public void AccumulatedLinesAreEditedAndTheLineTakesTheirRecomputedTotals()
        {
            using (var s = TestSession.Start())
            {
                Seed(s, "1", "D");
                Line(s, 1, "DE", "DE123456789", 340, 10, "Y");
                Run(s, "INSERT INTO \"@CALLAZA_IHLA2\" (Code, Name, U_CALLAZA_HLA2, U_CALLAZA_HLA1, U_CALLAZA_OHLA, U_CALLAZA_OBJ, U_CALLAZA_TABD, U_CALLAZA_IDD, U_CALLAZA_IDP, U_CALLAZA_CISD,"
                    + " U_CALLAZA_SUMF, U_CALLAZA_CURR, U_CALLAZA_DATF, U_CALLAZA_SUMS, U_CALLAZA_HMOT, U_CALLAZA_MNOZ)"
                    + " VALUES ('00000001', '00000001', 1, 1, 1, '13', 'OINV', 7, 0, 1007, 300, 'EUR', DATE '2024-03-10', 300, 4, 0),"
                    + " ('00000002', '00000002', 2, 1, 1, '13', 'OINV', 8, 1, 1008, 1000, 'CZK', DATE '2024-03-12', 40, 6, 0)");
                Run(s, "INSERT INTO \"ORTT\" (\"RateDate\", \"Currency\", \"Rate\") VALUES (DATE '2024-03-12', 'CZK', 0.04)");
                Open(s);
                s.Execute("dblclick CALLAZA_FDHLU CALLAZA_GHLU Line 0");
                Assert.Contains("Form opened: CALLAZA_FZKUM", s.Execute("press CALLAZA_FDPOLU 12"));
                string form = s.Execute("show CALLAZA_FZKUM");
                Assert.Contains("Col7 \"Amount (EUR)\"", form);
                Assert.Contains("1 | 1 | OINV | 0 | 300 | EUR | 10.03.24 | 300 | 4 | 0 | 1007", form);
                Assert.Contains("2 | 2 | OINV | 1 | 1000 | CZK | 12.03.24 | 40 | 6 | 0 | 1008", form);

                s.Execute("cell CALLAZA_FZKUM CALLAZA_MKUM Col4 2 2000");
                s.Execute("cell CALLAZA_FZKUM CALLAZA_MKUM Col8 1 5");
                Assert.Contains("2 | 2 | OINV | 1 | 2000 | CZK | 12.03.24 | 80.00 | 6 |", s.Execute("show CALLAZA_FZKUM"));

                // the client has no USD rate on the date: the rates come up, nothing is saved
                Assert.Contains("\"Exchange Rates\"", s.Execute("cell CALLAZA_FZKUM CALLAZA_MKUM Col5 1 USD"));
                Assert.Contains("\"Exchange Rates\"", s.Execute("press CALLAZA_FZKUM 1"));
                const string Accumulated = "SELECT U_CALLAZA_HLA2 || ':' || CAST(U_CALLAZA_SUMF AS NUMERIC(19,2)) || U_CALLAZA_CURR || '=' || CAST(U_CALLAZA_SUMS AS NUMERIC(19,2))"
                    + " || ',' || CAST(U_CALLAZA_HMOT AS NUMERIC(19,2)) FROM \"@CALLAZA_IHLA2\" ORDER BY U_CALLAZA_HLA2";
                const string Totals = "SELECT CAST(U_CALLAZA_SUMS AS NUMERIC(19,2)) || '|' || CAST(U_CALLAZA_SUMF AS NUMERIC(19,2)) || '|' || CAST(U_CALLAZA_HMOT AS NUMERIC(19,2)) FROM \"@CALLAZA_IHLA1\"";
                Assert.Equal("1:300.00EUR=300.00,4.00 / 2:1000.00CZK=40.00,6.00", Values(s, Accumulated));

                s.Execute("cell CALLAZA_FZKUM CALLAZA_MKUM Col5 1 EUR");
                s.Execute("press CALLAZA_FZKUM 1");
                Assert.Equal("1:300.00EUR=300.00,5.00 / 2:2000.00CZK=80.00,6.00", Values(s, Accumulated));
                Assert.Equal("380.00|380.00|11.00", Values(s, Totals));

                Assert.Contains("Form closed: CALLAZA_FZKUM", s.Execute("close CALLAZA_FZKUM"));
                form = s.Execute("show CALLAZA_FDPOLU");
                Assert.Contains("CALLAZA_ESUMS [edit] = \"380\"", form);
                Assert.Contains("CALLAZA_EHMOT [edit] = \"11\"", form);
                Assert.Contains("CALLAZA_ESUMH [edit] = \"380\"", s.Execute("show CALLAZA_FDHLU"));
            }
        }

        // Job: the partners' VAT numbers of a declaration are checked in the VAT register; each shows in
        // the declaration's grid as registered (black) or not (red), and the numbers that are not
        // registered are listed in a file.
        [Fact]
        public void PartnersVatNumbersAreCheckedInTheRegisterAndTheUnregisteredOnesAreMarkedAndListed()
        {
            var settings = TestSession.Settings();
            settings.VatRegister = DataFile("vat-register.txt");
            using (var s = TestSession.Start(settings))
            {
                Seed(s, "1", "D");
                Line(s, 1, "DE", "DE123456789", 100, 1);
                Line(s, 2, "AT", "ATU12345678", 200, 2);
                Line(s, 3, "AT", "ATU99999999", 300, 3);
                Open(s);
                s.Execute("answer 1");
                s.Execute("answer 1");
                // the check runs in a thread of the add-on
                s.ExecuteAndWaitFor("press CALLAZA_FDHLU CALLAZA_BKIP", "Write the list into the file");
                string output = s.Output.ToString().Replace("\r\n", "\n");
                Assert.Contains("MessageBox: Verify the partners' VAT numbers of \"INTRASTAT declaration - full\" in the VAT register?\nThe check runs in the background. [1:Yes] [2:No] -> 1", output);
                Match message = Regex.Match(output, "MessageBox: The check of the partners' VAT numbers found:\n- VAT numbers that are not registered \\(red in \"INTRASTAT declaration - full\"\\)\n"
                    + "Write the list into the file (.*CALLAZA_Bussiness_ICDPH_\\d{3}\\.txt)\\? \\[1:Yes\\] \\[2:No\\] -> 1");
                Assert.True(message.Success, output);
                Assert.Equal("VAT numbers that are not registered:\nATU99999999\n", File.ReadAllText(message.Groups[1].Value).Replace("\r\n", "\n"));

                string form = s.Execute("show CALLAZA_FDHLU");
                Assert.Contains("| DE123456789 {#000000} |", form);
                Assert.Contains("| ATU12345678 {#000000} |", form);
                Assert.Contains("| ATU99999999 {#FF0000} |", form);
                Assert.Contains("CALLAZA_BKIP [button] \"Verify VAT IDs\"\n", form.Replace("\r\n", "\n"));
            }
        }

        // The check of a new declaration that is not saved yet fails in its thread: the error is shown and
        // the program goes on.
        [Fact]
        public void TheVatCheckOfAnUnsavedDeclarationShowsItsErrorAndTheProgramGoesOn()
        {
            using (var s = TestSession.Start())
            {
                Seed(s, "1");
                Assert.Contains("Form opened: CALLAZA_FDHLU", s.Execute("menu CALLAZA_IS_Odoslanie"));
                s.Execute("answer 1");
                s.ExecuteAndWaitFor("press CALLAZA_FDHLU CALLAZA_BKIP", "m_ThreadOverenieICDPH::");
                Assert.Contains("MessageBox: CALLAZA_Bussiness.m_ThreadOverenieICDPH:: ", s.Output.ToString());
                Assert.Contains("CALLAZA_BKIP [button] \"Verify VAT IDs\"\n", s.Execute("show CALLAZA_FDHLU").Replace("\r\n", "\n"));
            }
        }

        // Job: the branches ticked in the branch filter go back to the declaration, which keeps them; the
        // filter lists the enabled branches of the user, and confirming it with none ticked sets no filter.
        [Fact]
        public void TheTickedBranchesOfTheUserGoBackToTheDeclarationAndAreSavedWithIt()
        {
            using (var s = TestSession.Start())
            {
                Seed(s, "2");
                Run(s, "UPDATE \"OADM\" SET \"EnableBranches\" = 'Y'");
                Run(s, "INSERT INTO \"OBPL\" (\"BPLId\", \"BPLName\", \"City\", \"Disabled\") VALUES (1, 'Bratislava', 'Bratislava', 'N'), (2, 'Košice', 'Košice', 'N'),"
                    + " (3, 'Žilina', 'Žilina', 'N'), (4, 'Nitra', 'Nitra', 'Y')");
                Run(s, "INSERT INTO \"USR6\" (\"UserCode\", \"BPLId\") VALUES ('manager', 1), ('manager', 3), ('manager', 4), ('other', 2)");
                s.Execute("menu CALLAZA_IS_Prijatie");
                Assert.Contains("Form opened: CALLAZA_FZPOB", s.Execute("press CALLAZA_FDHLZ CALLAZA_BPob"));
                string list = s.Execute("show CALLAZA_FZPOB");
                Assert.Contains("1 | 1 | Bratislava |  |  |  | Bratislava | [ ]", list);
                Assert.Contains("2 | 3 | Žilina |  |  |  | Žilina | [ ]", list);
                Assert.DoesNotContain("Košice", list);
                Assert.DoesNotContain("Nitra", list);

                // none ticked: no filter
                Assert.Contains("Form closed: CALLAZA_FZPOB", s.Execute("press CALLAZA_FZPOB CALLAZA_B1"));
                string form = s.Execute("show CALLAZA_FDHLZ");
                Assert.Contains("CALLAZA_HPob [check_box] [ ]", form);
                Assert.Contains("CALLAZA_EPob [edit] = \"\"", form);

                s.Execute("press CALLAZA_FDHLZ CALLAZA_BPob");
                s.Execute("cell CALLAZA_FZPOB CALLAZA_M Col7 1 Y");
                s.Execute("cell CALLAZA_FZPOB CALLAZA_M Col7 2 Y");
                s.Execute("press CALLAZA_FZPOB CALLAZA_B1");
                form = s.Execute("show CALLAZA_FDHLZ");
                Assert.Contains("CALLAZA_HPob [check_box] [x]", form);
                Assert.Contains("CALLAZA_EPob [edit] = \"1|3\"", form);

                // the declaration is saved when its lines are first opened
                Assert.Contains("Form opened: CALLAZA_FDPOLZ", s.Execute("press CALLAZA_FDHLZ 5"));
                Assert.Equal("1|3", Values(s, "SELECT U_CALLAZA_POB FROM \"@CALLAZA_IOHLA\""));
            }
        }

        // Job: unticking the branch filter drops the chosen branches, so the saved declaration has none.
        [Theory]
        [InlineData("1", "CALLAZA_FDHLU", "CALLAZA_FDPOLU")]
        [InlineData("2", "CALLAZA_FDHLZ", "CALLAZA_FDPOLZ")]
        public void UntickingTheBranchFilterSavesTheDeclarationWithoutBranches(string type, string form, string lines)
        {
            using (var s = TestSession.Start())
            {
                Seed(s, type);
                Run(s, "UPDATE \"OADM\" SET \"EnableBranches\" = 'Y'");
                Run(s, "INSERT INTO \"OBPL\" (\"BPLId\", \"BPLName\", \"City\", \"Disabled\") VALUES (1, 'Bratislava', 'Bratislava', 'N')");
                Run(s, "INSERT INTO \"USR6\" (\"UserCode\", \"BPLId\") VALUES ('manager', 1)");
                s.Execute("menu CALLAZA_IS_Prijatie");
                s.Execute("press " + form + " CALLAZA_BPob");
                s.Execute("cell CALLAZA_FZPOB CALLAZA_M Col7 1 Y");
                s.Execute("press CALLAZA_FZPOB CALLAZA_B1");
                Assert.Contains("CALLAZA_EPob [edit] = \"1\"", s.Execute("show " + form));
                s.Execute("press " + form + " CALLAZA_HPob");
                Assert.Contains("CALLAZA_HPob [check_box] [ ]", s.Execute("show " + form));
                Assert.Contains("Form opened: " + lines, s.Execute("press " + form + " 5"));
                Assert.Equal("", Values(s, "SELECT U_CALLAZA_POB FROM \"@CALLAZA_IOHLA\""));
            }
        }

        // Job: a saved declaration keeps its branch filter when it is reopened from the list and updated.
        [Fact]
        public void TheBranchFilterOfASavedDeclarationSurvivesAnUpdate()
        {
            using (var s = TestSession.Start())
            {
                Seed(s, "1", "D");
                Run(s, "UPDATE \"OADM\" SET \"EnableBranches\" = 'Y'");
                Run(s, "UPDATE \"@CALLAZA_IOHLA\" SET U_CALLAZA_POB = '1|3'");
                Open(s);
                Assert.Contains("CALLAZA_HPob [check_box] [x]", s.Execute("show CALLAZA_FDHLU"));
                s.Execute("select CALLAZA_FDHLU CALLAZA_CSH P");
                s.Execute("press CALLAZA_FDHLU 1");
                Assert.Equal("P|1|3", Values(s, "SELECT U_CALLAZA_SH || '|' || U_CALLAZA_POB FROM \"@CALLAZA_IOHLA\""));
            }
        }
    }
}
