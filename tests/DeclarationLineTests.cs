// Declarations, part 2: the declaration lines CALLAZA_FDPOLU (full Slovak), CALLAZA_FDPOLZ (simplified
// Slovak) and CALLAZA_FDPOLCZ (Czech), opened from their declaration (CALLAZA_FDHLU / FDHLZ / FDHLCZ:
// button 5 for a new line, a double click on a line of its grid or matrix) through the host. The
// reporting unit, the user settings, the declaration, the code lists (valid from their start date on
// the declaration's date), the exchange rates and the lines a test starts from are seeded with INSERTs;
// the declaration is opened from the declaration list (TestSession.OpenDeclaration).
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;
using static CALLAZA.INTRASTAT.Tests.Db;

namespace CALLAZA.INTRASTAT.Tests
{
    public class DeclarationLineTests
    {
        /// <summary>Reporting unit 1 (filing declarations of the type), the user settings of manager,
        /// declaration 1 (type 1 full, 2 simplified, Y Czech; flow; period; no lines, function code N)
        /// and the code lists: countries DE, CN; commodity codes 84713000 (valid) and 85171300 (valid
        /// until 2013); nature of transaction 1/1; delivery terms EXW; transport 3; region 01; trade
        /// type ST; statistical sign AB of 84713000.</summary>
        private static void Seed(TestSession s, string type, string flow, string month, int year, string currency)
        {
            Run(s, "INSERT INTO \"@CALLAZA_IOSJ\" (Code, Name, U_CALLAZA_OSJ, U_CALLAZA_NAZ, U_CALLAZA_DIC, U_CALLAZA_ODOS, U_CALLAZA_PRIJ, U_CALLAZA_ZAST, U_CALLAZA_DAS)"
                + " VALUES ('00000001', '00000001', 1, 'Unit', '2020123401', @p0, @p0, 'N', DATE '2010-01-01')", type);
            Run(s, "INSERT INTO \"@CALLAZA_IOKO\" (Code, Name, U_CALLAZA_OKO, U_CALLAZA_MENO, U_CALLAZA_PRIE, U_CALLAZA_DAS) VALUES ('00000001', '00000001', 1, 'Jana', 'Nová', DATE '2010-01-01')");
            Run(s, "INSERT INTO \"@CALLAZA_IONAS\" (Code, Name, U_CALLAZA_ONAS, U_CALLAZA_USER, U_CALLAZA_OSJ, U_CALLAZA_OKO) VALUES ('00000001', '00000001', 1, 'manager', 1, 1)");
            Run(s, "INSERT INTO \"@CALLAZA_IOHLA\" (Code, Name, U_CALLAZA_OHLA, U_CALLAZA_CISH, U_CALLAZA_TOK, U_CALLAZA_MES, U_CALLAZA_ROK, U_CALLAZA_ZJED, U_CALLAZA_FC, U_CALLAZA_STAV,"
                + " U_CALLAZA_OSJ, U_CALLAZA_OKO, U_CALLAZA_USER, U_CALLAZA_BLK, U_CALLAZA_BULK, U_CALLAZA_LC, U_CALLAZA_POCP)"
                + " VALUES ('00000001', '00000001', 1, 1, @p0, @p1, @p2, @p3, 'N', 'R', 1, 1, 'manager', 'N', 'N', @p4, 0)", flow, month, year, type, currency);
            Run(s, "INSERT INTO \"@CALLAZA_IOST\" (Code, Name, U_CALLAZA_KOD, U_CALLAZA_NAZ, U_CALLAZA_DAS) VALUES ('00000001', '00000001', 'DE', 'Germany', DATE '2010-01-01'), ('00000002', '00000002', 'CN', 'China', DATE '2010-01-01')");
            Run(s, "INSERT INTO \"@CALLAZA_IOCS\" (Code, Name, U_CALLAZA_NMC, U_CALLAZA_NAZ, U_CALLAZA_DAS, U_CALLAZA_DAE)"
                + " VALUES ('00000001', '00000001', '84713000', 'Laptops', DATE '2010-01-01', NULL), ('00000002', '00000002', '85171300', 'Phones', DATE '2010-01-01', DATE '2013-12-31')");
            Run(s, "INSERT INTO \"@CALLAZA_IODO\" (Code, Name, U_CALLAZA_KODA, U_CALLAZA_KODB, U_CALLAZA_NAZ, U_CALLAZA_DAS) VALUES ('00000001', '00000001', '1', '1', 'Purchase', DATE '2010-01-01')");
            Run(s, "INSERT INTO \"@CALLAZA_IODP\" (Code, Name, U_CALLAZA_KOD, U_CALLAZA_NAZ, U_CALLAZA_DAS) VALUES ('00000001', '00000001', 'EXW', 'Ex works', DATE '2010-01-01')");
            Run(s, "INSERT INTO \"@CALLAZA_IODD\" (Code, Name, U_CALLAZA_KOD, U_CALLAZA_NAZ, U_CALLAZA_DAS) VALUES ('00000001', '00000001', '3', 'Road', DATE '2010-01-01')");
            Run(s, "INSERT INTO \"@CALLAZA_IORG\" (Code, Name, U_CALLAZA_KOD, U_CALLAZA_NAZ, U_CALLAZA_DAS) VALUES ('00000001', '00000001', '01', 'Bratislava', DATE '2010-01-01')");
            Run(s, "INSERT INTO \"@CALLAZA_IOTD\" (Code, Name, U_CALLAZA_KOD, U_CALLAZA_NAZ, U_CALLAZA_DAS) VALUES ('00000001', '00000001', 'ST', 'Standard', DATE '2010-01-01')");
            Run(s, "INSERT INTO \"@CALLAZA_IOSZ\" (Code, Name, U_CALLAZA_KN, U_CALLAZA_SZ, U_CALLAZA_NAZ, U_CALLAZA_DAS) VALUES ('00000001', '00000001', '84713000', 'AB', 'Sign', DATE '2010-01-01')");
        }

        /// <summary>Line n of declaration 1: 84713000 from DE, origin CN, 500 EUR on 10.03.2024, 10 kg.</summary>
        private static void Line(TestSession s, int n)
        {
            Run(s, "INSERT INTO \"@CALLAZA_IHLA1\" (Code, Name, U_CALLAZA_HLA1, U_CALLAZA_OHLA, U_CALLAZA_CISR, U_CALLAZA_KOD, U_CALLAZA_CLST, U_CALLAZA_KPOV, U_CALLAZA_DOA, U_CALLAZA_DOB,"
                + " U_CALLAZA_DP, U_CALLAZA_DOPR, U_CALLAZA_HMOT, U_CALLAZA_SUMF, U_CALLAZA_CURR, U_CALLAZA_DATF, U_CALLAZA_SUMS, U_CALLAZA_KUM)"
                + " VALUES (@p0, @p0, @p1, 1, @p1, '84713000', 'DE', 'CN', '1', '1', 'EXW', '3', 10, 500, 'EUR', DATE '2024-03-10', 500, 'N')", n.ToString("D8"), n);
            Run(s, "UPDATE \"@CALLAZA_IOHLA\" SET U_CALLAZA_FC = 'O', U_CALLAZA_POCP = (SELECT COUNT(*) FROM \"@CALLAZA_IHLA1\")");
        }

        private static void Open(TestSession s)
        {
            s.OpenDeclaration(1);
        }

        private const string Lines = "SELECT COUNT(*) FROM \"@CALLAZA_IHLA1\"";
        private const string Header = "SELECT U_CALLAZA_POCP || '|' || U_CALLAZA_FC FROM \"@CALLAZA_IOHLA\"";
        private const string Saved = "SELECT U_CALLAZA_OHLA || '|' || U_CALLAZA_CISR || '|' || U_CALLAZA_KOD || '|' || U_CALLAZA_CLST || '|' || IFNULL(U_CALLAZA_KPOV, '') || '|'"
            + " || IFNULL(U_CALLAZA_DOA, '') || IFNULL(U_CALLAZA_DOB, '') || '|' || IFNULL(U_CALLAZA_DP, '') || '|' || IFNULL(U_CALLAZA_DOPR, '') || '|' || IFNULL(U_CALLAZA_SZ, '') || '|'"
            + " || CAST(U_CALLAZA_SUMF AS NUMERIC(19,2)) || ' ' || U_CALLAZA_CURR || '|' || CAST(U_CALLAZA_SUMS AS NUMERIC(19,2)) || '|' || TO_CHAR(U_CALLAZA_DATF, 'YYYYMMDD') || '|'"
            + " || CAST(IFNULL(U_CALLAZA_HMOT, 0) AS NUMERIC(19,2)) || '|' || U_CALLAZA_KUM FROM \"@CALLAZA_IHLA1\"";

        // Job: a new line of a full declaration, checked, converted to the local currency at the
        // client's rate of the invoice date and counted in the declaration; the commodity code must
        // be valid on the invoice date.
        [Fact]
        public void ANewLineIsCheckedConvertedAtTheRateOfItsDateAndCountedInTheDeclaration()
        {
            using (var s = TestSession.Start())
            {
                Seed(s, "1", "A", "03", 2024, "EUR");
                Run(s, "INSERT INTO \"ORTT\" (\"RateDate\", \"Currency\", \"Rate\") VALUES (DATE '2024-03-15', 'CZK', 0.04)");
                Open(s);
                Assert.Contains("Form opened: CALLAZA_FDPOLU", s.Execute("press CALLAZA_FDHLU 5"));
                s.Execute("set CALLAZA_FDPOLU CALLAZA_EKOD 85171300");
                s.Execute("select CALLAZA_FDPOLU CALLAZA_CCLST DE");
                s.Execute("select CALLAZA_FDPOLU CALLAZA_CKPOV CN");
                s.Execute("select CALLAZA_FDPOLU CALLAZA_CDP EXW");
                s.Execute("select CALLAZA_FDPOLU CALLAZA_CDOPR 3");
                // the nature of transaction comes from its code list
                s.Execute("press CALLAZA_FDPOLU CALLAZA_BC2");
                Assert.Contains("Form closed: CALLAZA_FZCIS", s.Execute("dblclick CALLAZA_FZCIS CALLAZA_MCIS Col1 1"));
                s.Execute("set CALLAZA_FDPOLU CALLAZA_EDATF 15.03.2024");
                s.Execute("select CALLAZA_FDPOLU CALLAZA_CCURR CZK");
                s.Execute("set CALLAZA_FDPOLU CALLAZA_ESUMF 2500");
                s.Execute("set CALLAZA_FDPOLU CALLAZA_EHMOT 12.5");
                string form = s.Execute("show CALLAZA_FDPOLU");
                Assert.Contains("CALLAZA_ESUMS [edit] = \"100\"", form);
                Assert.Contains("CALLAZA_EDOA [edit] = \"1\"", form);
                Assert.Contains("CALLAZA_ECISR [edit] = \"1\"", form);

                Assert.Contains("MessageBox: The commodity code is not in the customs tariff valid on the invoice date.", s.Execute("press CALLAZA_FDPOLU 1"));
                Assert.Contains("mode=ADD", s.Execute("show CALLAZA_FDPOLU"));
                Assert.Equal("0", Value(s, Lines));

                s.Execute("set CALLAZA_FDPOLU CALLAZA_EKOD 84713000");
                Assert.Contains("Form closed: CALLAZA_FDPOLU", s.Execute("press CALLAZA_FDPOLU 1"));
                Assert.Equal("1|1|84713000|DE|CN|11|EXW|3||2500.00 CZK|100.00|20240315|12.50|N", Value(s, Saved));
                Assert.Equal("1|O", Value(s, Header));
                form = s.Execute("show CALLAZA_FDHLU");
                Assert.Contains("CALLAZA_EPOCP [edit] = \"1\"", form);
                Assert.Contains("CALLAZA_ESUMH [edit] = \"100\"", form);
                Assert.Contains("CALLAZA_CFC [combo_box] = \"O - original\"", form);
                Assert.Contains("| 84713000 |", form);
            }
        }

        // Job: a line of the declaration's grid opens, its change is saved and the totals follow.
        [Fact]
        public void ALineOpensFromTheDeclarationAndItsChangeIsSavedWithTheTotals()
        {
            using (var s = TestSession.Start())
            {
                Seed(s, "1", "A", "03", 2024, "EUR");
                Line(s, 1);
                Open(s);
                Assert.Contains("CALLAZA_FDPOLU \"Declaration line - Arrival\"", s.Execute("dblclick CALLAZA_FDHLU CALLAZA_GHLU Line 0"));
                string form = s.Execute("show CALLAZA_FDPOLU");
                Assert.Contains("mode=OK", form);
                Assert.Contains("CALLAZA_EHLA1@ [edit] = \"1\"", form);
                Assert.Contains("CALLAZA_EHMOT [edit] = \"10\"", form);

                s.Execute("set CALLAZA_FDPOLU CALLAZA_ESUMF 800");
                form = s.Execute("show CALLAZA_FDPOLU");
                Assert.Contains("mode=UPDATE", form);
                Assert.Contains("CALLAZA_ESUMS [edit] = \"800\"", form);
                s.Execute("press CALLAZA_FDPOLU 1");
                Assert.Contains("mode=OK", s.Execute("show CALLAZA_FDPOLU"));
                Assert.Equal("1|1|84713000|DE|CN|11|EXW|3||800.00 EUR|800.00|20240310|10.00|N", Value(s, Saved));
                Assert.Contains("CALLAZA_ESUMH [edit] = \"800\"", s.Execute("show CALLAZA_FDHLU"));
            }
        }

        // Job: deleting a line asks first; the deletion is the stored procedure's, which this company
        // lacks: the procedure's error is shown and the line stays.
        [Fact]
        public void DeletingALineAsksAndEndsInTheMissingProcedureLeavingTheLine()
        {
            using (var s = TestSession.Start())
            {
                Seed(s, "1", "A", "03", 2024, "EUR");
                Line(s, 1);
                Line(s, 2);
                Open(s);
                s.Execute("dblclick CALLAZA_FDHLU CALLAZA_GHLU Line 1");
                s.Execute("answer 1");
                string output = s.Execute("press CALLAZA_FDPOLU 6");
                Assert.Contains("MessageBox: Do you want to delete the line? [1:Yes] [2:No] -> 1", output);
                Assert.Contains("MessageBox: Stored procedure sp_CALLAZA_IS_VymazaniePolozky does not exist.", output);
                Assert.Equal("2", Value(s, Lines));
                Assert.Contains("CALLAZA_FDPOLU", s.Execute("forms"));
            }
        }

        // Job: a template of the user fills a new line, which is saved as it is.
        [Fact]
        public void ATemplatePickedFromTheListFillsTheNewLine()
        {
            using (var s = TestSession.Start())
            {
                Seed(s, "1", "A", "03", 2024, "EUR");
                Run(s, "INSERT INTO \"@CALLAZA_IHLA3\" (Code, Name, U_CALLAZA_HLA3, U_CALLAZA_POP, U_CALLAZA_TYP, U_CALLAZA_TOK, U_CALLAZA_USER, U_CALLAZA_KOD, U_CALLAZA_CLST, U_CALLAZA_KPOV,"
                    + " U_CALLAZA_DOA, U_CALLAZA_DOB, U_CALLAZA_DP, U_CALLAZA_DOPR, U_CALLAZA_HMOT, U_CALLAZA_SUMF, U_CALLAZA_CURR, U_CALLAZA_DATF, U_CALLAZA_SUMS)"
                    + " VALUES ('00000001', '00000001', 1, 'Laptops from Germany', '1', 'A', 'manager', '84713000', 'DE', 'CN', '1', '1', 'EXW', '3', 3, 900, 'EUR', DATE '2024-03-20', 900),"
                    + " ('00000002', '00000002', 2, 'Phones from Germany', '1', 'A', 'manager', '85171300', 'DE', 'CN', '1', '1', 'EXW', '3', 1, 100, 'EUR', DATE '2024-03-20', 100)");
                Open(s);
                s.Execute("press CALLAZA_FDHLU 5");
                Assert.Contains("Form opened: CALLAZA_FZVZP", s.Execute("press CALLAZA_FDPOLU 7"));
                Assert.Contains("| Laptops from Germany | 84713000 | 1 | A | DE | 900 | EUR |", s.Execute("show CALLAZA_FZVZP"));
                // a row clicked before a new search is no choice in the new list
                s.Execute("click CALLAZA_FZVZP CALLAZA_MVZP Col1 2");
                s.Execute("set CALLAZA_FZVZP CALLAZA_EPOP Laptops");
                s.Execute("press CALLAZA_FZVZP 5");
                Assert.Equal("", s.Execute("press CALLAZA_FZVZP 6"));
                s.Execute("click CALLAZA_FZVZP CALLAZA_MVZP Col1 1");
                Assert.Contains("Form closed: CALLAZA_FZVZP", s.Execute("press CALLAZA_FZVZP 6"));
                string form = s.Execute("show CALLAZA_FDPOLU");
                Assert.Contains("CALLAZA_EKOD [edit] = \"84713000\"", form);
                Assert.Contains("CALLAZA_EDATF [edit] = \"20.03.24\"", form);

                Assert.Contains("Form closed: CALLAZA_FDPOLU", s.Execute("press CALLAZA_FDPOLU 1"));
                Assert.Equal("1|1|84713000|DE|CN|11|EXW|3||900.00 EUR|900.00|20240320|3.00|N", Value(s, Saved));
            }
        }

        // The demo version holds at most 20 lines: the 21st is refused.
        [Fact]
        public void TheDemoVersionRefusesTheTwentyFirstLine()
        {
            using (var s = TestSession.Start())
            {
                Seed(s, "1", "A", "03", 2024, "EUR");
                for (int n = 1; n <= 20; n++) Line(s, n);
                Run(s, "UPDATE \"@CALLAZA_IHLA1\" SET U_CALLAZA_REG = '01', U_CALLAZA_TD = 'ST' WHERE Code = '00000001'");
                Open(s);
                s.Execute("click CALLAZA_FDHLU CALLAZA_GHLU Line 0");
                s.Execute("press CALLAZA_FDHLU 5");
                // the new line takes over the codes of the line chosen in the declaration
                string form = s.Execute("show CALLAZA_FDPOLU");
                Assert.Contains("CALLAZA_CREG [combo_box] = \"01\"", form);
                Assert.Contains("CALLAZA_CTD [combo_box] = \"ST\"", form);
                Assert.Contains("CALLAZA_EDOA [edit] = \"1\" disabled", form);
                s.Execute("set CALLAZA_FDPOLU CALLAZA_EKOD 84713000");
                s.Execute("set CALLAZA_FDPOLU CALLAZA_EDATF 16.03.2024");
                s.Execute("set CALLAZA_FDPOLU CALLAZA_ESUMF 100");
                s.Execute("set CALLAZA_FDPOLU CALLAZA_EHMOT 1");
                Assert.Contains("MessageBox: Demo version: the declarations may hold at most 20 lines in all. The line was not added.", s.Execute("press CALLAZA_FDPOLU 1"));
                Assert.Equal("20", Value(s, Lines));
                Assert.Contains("mode=OK", s.Execute("show CALLAZA_FDPOLU"));
            }
        }

        // The line check: the missing data are listed together, the invoice date must lie in the
        // declaration's month, a foreign currency needs the client's rate on the invoice date (the
        // client's rates come up); a complete line passes.
        [Fact]
        public void TheCheckListsMissingDataWantsTheDeclarationsMonthAndARateOnTheInvoiceDate()
        {
            using (var s = TestSession.Start())
            {
                Seed(s, "1", "A", "03", 2024, "EUR");
                Run(s, "INSERT INTO \"ORTT\" (\"RateDate\", \"Currency\", \"Rate\") VALUES (DATE '2024-03-01', 'CZK', 0.04)");
                Open(s);
                s.Execute("press CALLAZA_FDHLU 5");
                string output = s.Execute("press CALLAZA_FDPOLU 5");
                Assert.Contains("These data of the line are missing:\n- commodity code\n- member state\n- nature of transaction\n- delivery terms\n- mode of transport\n- country of origin", output.Replace("\r\n", "\n"));

                s.Execute("set CALLAZA_FDPOLU CALLAZA_EKOD 84713000");
                s.Execute("select CALLAZA_FDPOLU CALLAZA_CCLST DE");
                s.Execute("select CALLAZA_FDPOLU CALLAZA_CKPOV CN");
                s.Execute("select CALLAZA_FDPOLU CALLAZA_CDP EXW");
                s.Execute("select CALLAZA_FDPOLU CALLAZA_CDOPR 3");
                s.Execute("press CALLAZA_FDPOLU CALLAZA_BC2");
                s.Execute("dblclick CALLAZA_FZCIS CALLAZA_MCIS Col1 1");
                s.Execute("set CALLAZA_FDPOLU CALLAZA_EHMOT 2");
                s.Execute("set CALLAZA_FDPOLU CALLAZA_EDATF 15.04.2024");
                s.Execute("set CALLAZA_FDPOLU CALLAZA_ESUMF 2500");
                Assert.Contains("MessageBox: The invoice date is not in the month of the declaration.", s.Execute("press CALLAZA_FDPOLU 5"));

                s.Execute("set CALLAZA_FDPOLU CALLAZA_EDATF 15.03.2024");
                s.Execute("select CALLAZA_FDPOLU CALLAZA_CCURR CZK");
                output = s.Execute("press CALLAZA_FDPOLU 1");
                Assert.Contains("Exchange Rates", output);
                Assert.DoesNotContain("Form closed: CALLAZA_FDPOLU", output);
                Assert.Equal("0", Value(s, Lines));

                s.Execute("select CALLAZA_FDPOLU CALLAZA_CCURR EUR");
                Assert.Contains("MessageBox: The line is correct.", s.Execute("press CALLAZA_FDPOLU 5"));
            }
        }

        // In a new company no currency has a rate: a line changed to CZK (the company's currencies are
        // offered) opens the client's rates, which list them, on the line's day; the first CZK rate
        // typed there converts the line.
        [Fact]
        public void TheFirstRateOfACurrencyIsTypedIntoTheRatesTheLineOpensAndConvertsIt()
        {
            using (var s = TestSession.Start())
            {
                Seed(s, "1", "A", "03", 2024, "EUR");
                Line(s, 1);
                Open(s);
                s.Execute("dblclick CALLAZA_FDHLU CALLAZA_GHLU Line 0");
                s.Execute("select CALLAZA_FDPOLU CALLAZA_CCURR CZK");
                Assert.Contains("866 \"Exchange Rates\"", s.Execute("set CALLAZA_FDPOLU CALLAZA_ESUMF 2500"));
                Assert.Contains("10* | 10 |", s.Execute("show 866"));
                s.Execute("cell 866 4 CZK 10 0.04");
                Assert.Contains("Client: exchange rates updated.", s.Execute("press 866 1"));
                s.Execute("press 866 1");
                s.Execute("press CALLAZA_FDPOLU 1");
                Assert.Equal("1|1|84713000|DE|CN|11|EXW|3||2500.00 CZK|100.00|20240310|10.00|N", Value(s, Saved));
            }
        }

        // A change of the invoice date converts the amount again at the rate of the new date (the
        // date a new line opens with counts as set, so the user's first change converts).
        [Fact]
        public void ChangingTheInvoiceDateConvertsTheAmountAtTheRateOfTheNewDate()
        {
            using (var s = TestSession.Start())
            {
                Seed(s, "1", "A", "03", 2024, "EUR");
                Run(s, "INSERT INTO \"ORTT\" (\"RateDate\", \"Currency\", \"Rate\") VALUES (@p0, 'CZK', 0.04), (DATE '2024-03-20', 'CZK', 0.05)", System.DateTime.Today);
                Open(s);
                s.Execute("press CALLAZA_FDHLU 5");
                s.Execute("select CALLAZA_FDPOLU CALLAZA_CCURR CZK");
                s.Execute("set CALLAZA_FDPOLU CALLAZA_ESUMF 2500");
                Assert.Contains("CALLAZA_ESUMS [edit] = \"100\"", s.Execute("show CALLAZA_FDPOLU"));
                s.Execute("set CALLAZA_FDPOLU CALLAZA_EDATF 20.03.2024");
                Assert.Contains("CALLAZA_ESUMS [edit] = \"125\"", s.Execute("show CALLAZA_FDPOLU"));
            }
        }

        // Job (simplified declaration): a line is its commodity code, member state and value; an
        // unknown commodity code is only a warning the user may accept.
        [Fact]
        public void ASimplifiedLineWarnsOfAnUnknownCodeAndIsSavedWhenTheUserKeepsIt()
        {
            using (var s = TestSession.Start())
            {
                Seed(s, "2", "D", "03", 2014, "EUR");
                Run(s, "INSERT INTO \"ORTT\" (\"RateDate\", \"Currency\", \"Rate\") VALUES (DATE '2014-03-14', 'CZK', 0.036)");
                Open(s);
                Assert.Contains("Form opened: CALLAZA_FDPOLZ", s.Execute("press CALLAZA_FDHLZ 5"));
                Assert.Contains("pane=2", s.Execute("show CALLAZA_FDPOLZ"));
                s.Execute("set CALLAZA_FDPOLZ CALLAZA_EKOD 85171300");
                s.Execute("select CALLAZA_FDPOLZ CALLAZA_CCLST DE");
                s.Execute("set CALLAZA_FDPOLZ CALLAZA_EDATF 14.03.2014");
                s.Execute("select CALLAZA_FDPOLZ CALLAZA_CCURR CZK");
                s.Execute("set CALLAZA_FDPOLZ CALLAZA_ESUMF 5000");
                Assert.Contains("CALLAZA_ESUMS [edit] = \"180\"", s.Execute("show CALLAZA_FDPOLZ"));

                s.Execute("answer 2");
                Assert.Contains("The commodity code is not in the customs tariff valid on the invoice date. Do you want to keep it? [1:Yes] [2:No] -> 2", s.Execute("press CALLAZA_FDPOLZ 1"));
                Assert.Equal("0", Value(s, Lines));
                s.Execute("answer 1");
                Assert.Contains("Form closed: CALLAZA_FDPOLZ", s.Execute("press CALLAZA_FDPOLZ 1"));
                Assert.Equal("1|1|85171300|DE||||||5000.00 CZK|180.00|20140314|0.00|N", Value(s, Saved));
                Assert.Equal("1|O", Value(s, Header));
                string form = s.Execute("show CALLAZA_FDHLZ");
                Assert.Contains("1 | 1 | 85171300 |  | DE |", form);
                Assert.Contains("CALLAZA_EPOCP [edit] = \"1\"", form);
                Assert.Contains("CALLAZA_ESUMH [edit] = \"180\"", form);
                Assert.Contains("\"Declaration line (simplified) - Dispatch\"", s.Execute("dblclick CALLAZA_FDHLZ CALLAZA_MHLZ Col2 1"));
            }
        }

        // Job (Czech declaration): the codes come from their code lists, a foreign amount of a period
        // before 08/2016 is converted at the customs rate of the period ("@CALLAZA_IOCK").
        [Fact]
        public void ACzechLineTakesItsCodesFromTheCodeListsAndTheCustomsRateOfItsPeriod()
        {
            using (var s = TestSession.Start("CZ"))
            {
                Seed(s, "Y", "A", "05", 2015, "CZK");
                Run(s, "INSERT INTO \"@CALLAZA_IOCK\" (Code, Name, U_CALLAZA_OCK, U_CALLAZA_KOD1, U_CALLAZA_KOE1, U_CALLAZA_KUR1, U_CALLAZA_DAS1, U_CALLAZA_DAE1)"
                    + " VALUES ('00000001', '00000001', 1, 'EUR', 1, 27.5, DATE '2015-05-01', DATE '2015-05-31')");
                Open(s);
                Assert.Contains("Form opened: CALLAZA_FDPOLCZ", s.Execute("press CALLAZA_FDHLCZ 5"));
                s.Execute("set CALLAZA_FDPOLCZ CALLAZA_EKOD 84713000");
                s.Execute("select CALLAZA_FDPOLCZ CALLAZA_CCLST DE");
                s.Execute("select CALLAZA_FDPOLCZ CALLAZA_CKPOV CN");
                foreach (string button in new[] { "CALLAZA_BDO", "CALLAZA_BDP", "CALLAZA_BDOPR" })
                {
                    s.Execute("press CALLAZA_FDPOLCZ " + button);
                    // row 1 is the code list's "-"
                    s.Execute("dblclick CALLAZA_FZCIS CALLAZA_MCIS Col1 2");
                }
                s.Execute("press CALLAZA_FDPOLCZ CALLAZA_BSZ");
                s.Execute("dblclick CALLAZA_FZCIS CALLAZA_MCIS Col1 1");
                s.Execute("set CALLAZA_FDPOLCZ CALLAZA_EDATF 20.05.2015");
                s.Execute("select CALLAZA_FDPOLCZ CALLAZA_CCURR EUR");
                s.Execute("set CALLAZA_FDPOLCZ CALLAZA_ESUMF 100");
                s.Execute("set CALLAZA_FDPOLCZ CALLAZA_EHMOT 4");
                string form = s.Execute("show CALLAZA_FDPOLCZ");
                Assert.Contains("CALLAZA_EDP [edit] = \"EXW\" disabled", form);
                Assert.Contains("CALLAZA_ESUMS [edit] = \"2750\"", form);

                Assert.Contains("Form closed: CALLAZA_FDPOLCZ", s.Execute("press CALLAZA_FDPOLCZ 1"));
                Assert.Equal("1|1|84713000|DE|CN|11|EXW|3|AB|100.00 EUR|2750.00|20150520|4.00|N", Value(s, Saved));
                form = s.Execute("show CALLAZA_FDHLCZ");
                Assert.Contains("CALLAZA_EPOCP [edit] = \"1\"", form);
                Assert.Contains("CALLAZA_ESUMH [edit] = \"2750\"", form);
            }
        }

        // Each help button of the three line forms (a new dispatch line) opens the help of its field.
        [Fact]
        public void EachHelpButtonOfTheLineFormsOpensItsHelp()
        {
            foreach (string[] kind in new[] { new[] { "SK", "1", "2024", "EUR", "FDHLU", "FDPOLU" }, new[] { "SK", "2", "2014", "EUR", "FDHLZ", "FDPOLZ" }, new[] { "CZ", "Y", "2024", "CZK", "FDHLCZ", "FDPOLCZ" } })
            {
                using (var s = TestSession.Start(kind[0]))
                {
                    Seed(s, kind[1], "D", "03", int.Parse(kind[2], CultureInfo.InvariantCulture), kind[3]);
                    Open(s);
                    s.Execute("press CALLAZA_" + kind[4] + " 5");
                    MatchCollection buttons = Regex.Matches(s.Execute("show CALLAZA_" + kind[5]), @"(?m)^  (CALLAZA_BH\w+) \[button\] ""\?""( pane=2)?\r?$");
                    Assert.True(buttons.Count >= 11, kind[5] + ": " + buttons.Count + " help buttons");
                    foreach (Match button in buttons)
                    {
                        Assert.Contains("Form opened: CALLAZA_FDHLP", s.Execute("press CALLAZA_" + kind[5] + " " + button.Groups[1].Value));
                        Assert.Contains("Form closed: CALLAZA_FDHLP", s.Execute("press CALLAZA_FDHLP 3"));
                    }
                }
            }
        }
    }
}
