// Code lists: the small code lists (CALLAZA_FZCIS from the code-list menus), the customs exchange
// rates (CALLAZA_FZCIS "OCK" with its detail CALLAZA_FDCIS) and the commodity codes (the client's own
// form of the user table @CALLAZA_IOCS, and the customs tariff browser CALLAZA_FDCS), through the host
// on a company database.
using System.Globalization;
using Xunit;
using static CALLAZA.INTRASTAT.Tests.Db;

namespace CALLAZA.INTRASTAT.Tests
{
    /// <summary>
    /// Each test starts its own session, writes its test rows straight into the user tables with
    /// SQL, then drives the forms with text commands (menu, press, set, select, click, dblclick,
    /// show, close, answer). It checks both the text those commands return and the rows left in the
    /// database.
    /// </summary>
    public class CodeListTests
    {
        private static SAPbobsCOM.Recordset Query(SAPbobsCOM.Company company, string sql, params object[] values)
        {
            var recordset = (SAPbobsCOM.Recordset)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            recordset.DoQuery(sql, values);
            return recordset;
        }

        /// <summary>A code-list row (test data) valid from today + fromDays to today + toDays (null: open).</summary>
        private static void AddCode(SAPbobsCOM.Company company, string table, int number, string columns, object[] codes, string name, int fromDays, int? toDays)
        {
            // Each extra code column gets a placeholder numbered from @p4, because @p0 to @p3 hold
            // the code, the name and the two day offsets. Two codes give ", @p4, @p5".
            string values = "";
            for (int i = 0; i < codes.Length; i++) values += ", @p" + (i + 4).ToString(CultureInfo.InvariantCulture);
            var parameters = new object[4 + codes.Length];
            // The number padded to eight digits (1 gives 00000001) goes into both Code and Name,
            // because the INSERT uses @p0 twice.
            parameters[0] = number.ToString("D8", CultureInfo.InvariantCulture);
            parameters[1] = name;
            parameters[2] = fromDays;
            // A null toDays stays null, so CURRENT_DATE plus a null integer leaves the end date
            // empty and the row open-ended.
            parameters[3] = toDays;
            // A code may itself be null: the future row of the nature-of-transaction list has no
            // second code.
            codes.CopyTo(parameters, 4);
            // columns is spliced into the SQL as it stands, so it must name exactly one column per
            // code, in the same order as codes.
            Query(company, "INSERT INTO \"@" + table + "\" (Code, Name, U_CALLAZA_NAZ, U_CALLAZA_DAS, U_CALLAZA_DAE, " + columns + ")"
                + " VALUES (@p0, @p0, @p1, CURRENT_DATE + CAST(@p2 AS INTEGER), CURRENT_DATE + CAST(@p3 AS INTEGER)" + values + ")", parameters);
        }

        /// <summary>A customs exchange rate (test data): ID number, currency, rate, valid from / to (yyyy-MM-dd).</summary>
        private static void AddRate(SAPbobsCOM.Company company, int number, string currency, decimal rate, string from, string to)
        {
            // The rate row always has units 1. The ID column U_CALLAZA_OCK gets the plain number,
            // while Code and Name get it padded. from and to go in as yyyy-MM-dd text.
            Query(company, "INSERT INTO \"@CALLAZA_IOCK\" (Code, Name, U_CALLAZA_OCK, U_CALLAZA_KOD1, U_CALLAZA_KOE1, U_CALLAZA_KUR1, U_CALLAZA_DAS1, U_CALLAZA_DAE1)"
                + " VALUES (@p0, @p0, @p1, @p2, 1, @p3, @p4, @p5)", number.ToString("D8", CultureInfo.InvariantCulture), number, currency, rate, from, to);
        }

        /// <summary>A node of the customs tariff (test data): code and position, its parent's, unit, description.</summary>
        private static void AddTariff(SAPbobsCOM.Company company, int number, string code, string position, string parent, string parentPosition, string unit, string description, int? toDays = null)
        {
            // Every node is valid from 2020-01-01. A null toDays leaves the end open and -1 ends
            // it yesterday. Top-level nodes pass null for the parent code and the parent position.
            Query(company, "INSERT INTO \"@CALLAZA_IOCS\" (Code, Name, U_CALLAZA_OCS, U_CALLAZA_NMC, U_CALLAZA_PL, U_CALLAZA_PNMC, U_CALLAZA_PPL, U_CALLAZA_MJ, U_CALLAZA_NAZ,"
                + " U_CALLAZA_DAS, U_CALLAZA_DAE) VALUES (@p0, @p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, DATE '2020-01-01', CURRENT_DATE + CAST(@p8 AS INTEGER))",
                number.ToString("D8", CultureInfo.InvariantCulture), number, code, position, parent, parentPosition, unit, description, toDays);
        }

        /// <summary>Opens the line template of the test data (the list of templates, then a double click).</summary>
        private static void OpenTemplate(TestSession s)
        {
            // Template 1 belongs to user manager and carries commodity code 73181500, country DE
            // and currency EUR. Opening the template list and double-clicking its row 1 in
            // CALLAZA_MVZP must open the detail form CALLAZA_FDVZP.
            Query(s.Company, "INSERT INTO \"@CALLAZA_IHLA3\" (Code, Name, U_CALLAZA_HLA3, U_CALLAZA_POP, U_CALLAZA_TYP, U_CALLAZA_TOK, U_CALLAZA_USER,"
                + " U_CALLAZA_KOD, U_CALLAZA_CLST, U_CALLAZA_SUMF, U_CALLAZA_CURR, U_CALLAZA_DATF, U_CALLAZA_SUMS)"
                + " VALUES ('00000001', '00000001', 1, 'Screws', '1', 'D', 'manager', '73181500', 'DE', 100, 'EUR', DATE '2024-03-15', 100)");
            s.Execute("menu CALLAZA_IS_VzoryPol");
            Assert.Contains("Form opened: CALLAZA_FDVZP", s.Execute("dblclick CALLAZA_FZVZP CALLAZA_MVZP Col1 1"));
        }

        /// <summary>A new line of a simplified declaration (test data: reporting unit, contact person,
        /// user settings and declaration 1 of March 2014), opened by the declaration's button 5.</summary>
        private static void OpenSimplifiedLine(TestSession s)
        {
            // The reporting unit and the contact person both start on 2010-01-01, so they are
            // valid for the declaration's period, March 2014.
            Query(s.Company, "INSERT INTO \"@CALLAZA_IOSJ\" (Code, Name, U_CALLAZA_OSJ, U_CALLAZA_NAZ, U_CALLAZA_DIC, U_CALLAZA_ODOS, U_CALLAZA_PRIJ, U_CALLAZA_ZAST, U_CALLAZA_DAS)"
                + " VALUES ('00000001', '00000001', 1, 'Unit', '2020123401', '2', '2', 'N', DATE '2010-01-01')");
            Query(s.Company, "INSERT INTO \"@CALLAZA_IOKO\" (Code, Name, U_CALLAZA_OKO, U_CALLAZA_MENO, U_CALLAZA_PRIE, U_CALLAZA_DAS) VALUES ('00000001', '00000001', 1, 'Jana', 'Nová', DATE '2010-01-01')");
            // The user settings tie user manager to reporting unit 1 and contact person 1, the
            // same ones the declaration row below refers to through U_CALLAZA_OSJ and
            // U_CALLAZA_OKO.
            Query(s.Company, "INSERT INTO \"@CALLAZA_IONAS\" (Code, Name, U_CALLAZA_ONAS, U_CALLAZA_USER, U_CALLAZA_OSJ, U_CALLAZA_OKO) VALUES ('00000001', '00000001', 1, 'manager', 1, 1)");
            Query(s.Company, "INSERT INTO \"@CALLAZA_IOHLA\" (Code, Name, U_CALLAZA_OHLA, U_CALLAZA_CISH, U_CALLAZA_TOK, U_CALLAZA_MES, U_CALLAZA_ROK, U_CALLAZA_ZJED, U_CALLAZA_FC, U_CALLAZA_STAV,"
                + " U_CALLAZA_OSJ, U_CALLAZA_OKO, U_CALLAZA_USER, U_CALLAZA_BLK, U_CALLAZA_BULK, U_CALLAZA_LC, U_CALLAZA_POCP)"
                + " VALUES ('00000001', '00000001', 1, 1, 'D', '03', 2014, '2', 'N', 'R', 1, 1, 'manager', 'N', 'N', 'EUR', 0)");
            // the declaration list opens a declaration so
            s.OpenDeclaration(1);
            // The assertion stops the test here if button 5 does not open the line form
            // CALLAZA_FDPOLZ, before any later step uses that form.
            Assert.Contains("Form opened: CALLAZA_FDPOLZ", s.Execute("press CALLAZA_FDHLZ 5"));
        }

        [Fact]
        public void EachCodeListShowsItsRowsValidTodayAndAPickerHandsTheChosenCodeToItsCaller()
        {
            // menu, table, title, code columns, codes of the valid, the ended and the future row, the code shown
            var lists = new[]
            {
                new object[] { "MerneJednotky", "CALLAZA_IOMJ", "Supplementary units of measure", "U_CALLAZA_KOD", new object[] { "KG" }, new object[] { "OLD" }, new object[] { "NEW" }, "KG" },
                new object[] { "DodPodm", "CALLAZA_IODP", "Delivery terms", "U_CALLAZA_KOD", new object[] { "EXW" }, new object[] { "FOB" }, new object[] { "CIF" }, "EXW" },
                new object[] { "DruhDopravy", "CALLAZA_IODD", "Modes of transport", "U_CALLAZA_KOD", new object[] { "3" }, new object[] { "7" }, new object[] { "9" }, "3" },
                new object[] { "DruhObchodu", "CALLAZA_IODO", "Nature of transaction", "U_CALLAZA_KODA, U_CALLAZA_KODB", new object[] { "3", "1" }, new object[] { "9", "9" }, new object[] { "8", null }, "31" },
                new object[] { "Staty", "CALLAZA_IOST", "Countries", "U_CALLAZA_KOD", new object[] { "DE" }, new object[] { "YU" }, new object[] { "XK" }, "DE" },
                new object[] { "Region", "CALLAZA_IORG", "Regions", "U_CALLAZA_KOD", new object[] { "02" }, new object[] { "98" }, new object[] { "99" }, "02" },
                new object[] { "VynHmot", "CALLAZA_IOVH", "Commodity codes declared without net mass", "U_CALLAZA_NMC", new object[] { "01012100" }, new object[] { "01012900" }, new object[] { "01019000" }, "01012100" },
                new object[] { "TypDekl", "CALLAZA_IOTD", "Declaration types", "U_CALLAZA_KOD", new object[] { "1" }, new object[] { "8" }, new object[] { "9" }, "1" },
                new object[] { "StatZnak", "CALLAZA_IOSZ", "Statistical signs", "U_CALLAZA_KN, U_CALLAZA_SZ", new object[] { "84713000", "01" }, new object[] { "84713000", "02" }, new object[] { "84713000", "03" }, "84713000 01" },
            };
            using (var s = TestSession.Start())
            {
                // The lists share one session and one form type, so each pass adds its own three
                // rows to its own table. Codes 00000001 to 00000003 repeat safely because each
                // list has a different table.
                foreach (object[] list in lists)
                {
                    string table = (string)list[1], columns = (string)list[3];
                    // The valid row started 30 days ago and has no end. The ended row ran from
                    // about 3000 days ago to yesterday. The future row starts tomorrow. Only the
                    // first may be shown.
                    AddCode(s.Company, table, 1, columns, (object[])list[4], "valid row", -30, null);
                    AddCode(s.Company, table, 2, columns, (object[])list[5], "ended row", -3000, -1);
                    AddCode(s.Company, table, 3, columns, (object[])list[6], "future row", 1, null);

                    // The menu uid is CALLAZA_IS_ plus the list's menu name; for example, Staty
                    // gives CALLAZA_IS_Staty.
                    Assert.Contains("Form opened: CALLAZA_FZCIS", s.Execute("menu CALLAZA_IS_" + list[0]));
                    string form = s.Execute("show CALLAZA_FZCIS");
                    // The title field of the shared list form names the list that was opened.
                    Assert.Contains("CALLAZA_ENAZ [edit] = \"" + list[2] + "\"", form);
                    // A list with two code columns shows them joined. Nature of transaction 3 and
                    // 1 shows as 31, and statistical signs show as 84713000 01.
                    Assert.Contains("| " + list[7] + " | valid row |", form);
                    Assert.DoesNotContain("ended row", form);
                    Assert.DoesNotContain("future row", form);
                    // opened from the menu it is a list to look at: a double click hands nothing back
                    Assert.DoesNotContain("Form closed", s.Execute("dblclick CALLAZA_FZCIS CALLAZA_MCIS Col1 1"));
                    // Closed before the next pass, whose menu opens the same form type
                    // CALLAZA_FZCIS again.
                    s.Execute("close CALLAZA_FZCIS");
                }

                // the picker of a line template's nature of transaction: code 31 goes back as 3 and 1
                OpenTemplate(s);
                // Button CALLAZA_BC2 of the template opens the same code-list form, this time as a
                // picker for the nature of transaction.
                Assert.Contains("Form opened: CALLAZA_FZCIS", s.Execute("press CALLAZA_FDVZP CALLAZA_BC2"));
                Assert.Contains("| 31 | valid row |", s.Execute("show CALLAZA_FZCIS"));
                // In picker mode, the double click on row 1 closes the list, unlike the menu case
                // above, where it handed nothing back.
                Assert.Contains("Form closed: CALLAZA_FZCIS", s.Execute("dblclick CALLAZA_FZCIS CALLAZA_MCIS Col1 1"));
                string template = s.Execute("show CALLAZA_FDVZP");
                // The shown code 31 is split back into its two parts, 3 into CALLAZA_EDOA and 1
                // into CALLAZA_EDOB.
                Assert.Contains("CALLAZA_EDOA [edit] = \"3\"", template);
                Assert.Contains("CALLAZA_EDOB [edit] = \"1\"", template);
            }
        }

        [Fact]
        public void ACustomsRateIsAddedChangedAndDeletedInTheRateList()
        {
            using (var s = TestSession.Start())
            {
                Assert.Contains("Form opened: CALLAZA_FZCIS", s.Execute("menu CALLAZA_IS_ColKurz"));
                Assert.Contains("CALLAZA_ENAZ [edit] = \"Customs exchange rates\"", s.Execute("show CALLAZA_FZCIS"));

                // Button 6 of the rate list opens an empty rate detail CALLAZA_FDCIS. Button 1 of
                // the detail saves it and, on success, closes it.
                Assert.Contains("Form opened: CALLAZA_FDCIS", s.Execute("press CALLAZA_FZCIS 6"));
                s.Execute("select CALLAZA_FDCIS CALLAZA_CKOD1 USD");
                s.Execute("set CALLAZA_FDCIS CALLAZA_EKUR1 1.085");
                // Dates are typed as dd.MM.yy; they are stored as dates and listed as dd.MM.yyyy.
                s.Execute("set CALLAZA_FDCIS CALLAZA_EDAS1 01.01.24");
                s.Execute("set CALLAZA_FDCIS CALLAZA_EDAE1 31.01.24");
                Assert.Contains("Form closed: CALLAZA_FDCIS", s.Execute("press CALLAZA_FDCIS 1"));
                // The saved row is read back as one string joined with |. It gives ID 1, the rate
                // with six decimals (1.085000) and the dates as yyyyMMdd.
                Assert.Equal("1|USD|1.085000|20240101|20240131", Value(s.Company, "SELECT U_CALLAZA_OCK || '|' || U_CALLAZA_KOD1 || '|' || U_CALLAZA_KUR1"
                    + " || '|' || TO_CHAR(U_CALLAZA_DAS1, 'YYYYMMDD') || '|' || TO_CHAR(U_CALLAZA_DAE1, 'YYYYMMDD') FROM \"@CALLAZA_IOCK\" WHERE Code = '00000001'"));
                // The list shows the rate without trailing zeros and the units as 1.
                Assert.Contains("| 1 | USD | 1 | 1.085 | 01.01.2024 | 31.01.2024", s.Execute("show CALLAZA_FZCIS"));

                // a double click on the row number opens the rate to change it
                Assert.Contains("Form opened: CALLAZA_FDCIS", s.Execute("dblclick CALLAZA_FZCIS CALLAZA_MOCK Col0 1"));
                string detail = s.Execute("show CALLAZA_FDCIS");
                // An existing rate opens in update mode with its values loaded, so button 1
                // changes the row instead of adding one.
                Assert.Contains("mode=UPDATE", detail);
                Assert.Contains("CALLAZA_EKUR1 [edit] = \"1.085\"", detail);
                s.Execute("set CALLAZA_FDCIS CALLAZA_EKUR1 1.09");
                Assert.Contains("Form closed: CALLAZA_FDCIS", s.Execute("press CALLAZA_FDCIS 1"));
                // The change went to the same row, Code 00000001, rather than to a new one.
                Assert.Equal("1.090000", Value(s.Company, "SELECT CAST(U_CALLAZA_KUR1 AS VARCHAR(20)) FROM \"@CALLAZA_IOCK\" WHERE Code = '00000001'"));
                Assert.Contains("| 1 | USD | 1 | 1.09 | 01.01.2024 | 31.01.2024", s.Execute("show CALLAZA_FZCIS"));

                // a click on the row number chooses the rate; delete asks first
                s.Execute("click CALLAZA_FZCIS CALLAZA_MOCK Col0 1");
                // The answer is given before the press that raises the confirmation box; answer 1
                // accepts the delete.
                s.Execute("answer 1");
                Assert.Contains("MessageBox: Do you want to delete the chosen exchange rate?", s.Execute("press CALLAZA_FZCIS 5"));
                // After the accepted confirmation the table is empty, and the list no longer shows
                // the currency.
                Assert.Equal("0", Value(s.Company, "SELECT COUNT(*) FROM \"@CALLAZA_IOCK\""));
                Assert.DoesNotContain("USD", s.Execute("show CALLAZA_FZCIS"));
            }
        }

        [Fact]
        public void ARateNeedsEveryValueAPositiveRateAStartOfItsOwnAndDeleteNeedsAChosenRate()
        {
            using (var s = TestSession.Start())
            {
                // Two USD rates, January and February, give the start-date checks below an
                // existing rate to clash with.
                AddRate(s.Company, 1, "USD", 1.08m, "2024-01-01", "2024-01-31");
                AddRate(s.Company, 2, "USD", 1.09m, "2024-02-01", "2024-02-29");
                s.Execute("menu CALLAZA_IS_ColKurz");

                // Delete with no chosen row shows the check message and removes nothing; both rows
                // stay.
                Assert.Contains("MessageBox: The check failed. Choose a record first", s.Execute("press CALLAZA_FZCIS 5"));
                Assert.Equal("2", Value(s.Company, "SELECT COUNT(*) FROM \"@CALLAZA_IOCK\""));

                // a new rate: the units are 1 already, the other values are missing
                s.Execute("press CALLAZA_FZCIS 6");
                // All the missing values are reported together in one press of button 1, and the
                // form stays open.
                string shown = s.Execute("press CALLAZA_FDCIS 1");
                Assert.Contains("MessageBox: Choose the currency.", shown);
                Assert.Contains("Enter the rate.", shown);
                Assert.Contains("Enter the date the rate is valid from.", shown);
                Assert.Contains("Enter the date the rate is valid to.", shown);
                Assert.DoesNotContain("Enter the units", shown);
                // a rate of 0 is not saved (without a message): the form stays open
                s.Execute("select CALLAZA_FDCIS CALLAZA_CKOD1 GBP");
                s.Execute("set CALLAZA_FDCIS CALLAZA_EKUR1 0");
                s.Execute("set CALLAZA_FDCIS CALLAZA_EDAS1 01.01.24");
                s.Execute("set CALLAZA_FDCIS CALLAZA_EDAE1 31.01.24");
                // A rate of 0 is refused silently, so the only sign is that the form stays open
                // and no GBP row exists.
                Assert.DoesNotContain("Form closed", s.Execute("press CALLAZA_FDCIS 1"));
                Assert.Equal("0", Value(s.Company, "SELECT COUNT(*) FROM \"@CALLAZA_IOCK\" WHERE U_CALLAZA_KOD1 = 'GBP'"));
                s.Execute("close CALLAZA_FDCIS");

                // a new rate that starts on the day another rate of its currency starts is refused
                s.Execute("press CALLAZA_FZCIS 6");
                s.Execute("select CALLAZA_FDCIS CALLAZA_CKOD1 USD");
                s.Execute("set CALLAZA_FDCIS CALLAZA_EKUR1 1.07");
                s.Execute("set CALLAZA_FDCIS CALLAZA_EDAS1 01.01.24");
                s.Execute("set CALLAZA_FDCIS CALLAZA_EDAE1 15.01.24");
                // The new rate starts on 01.01.24, the start of USD rate 1, although it ends
                // earlier on 15.01.24; only the start is compared.
                shown = s.Execute("press CALLAZA_FDCIS 1");
                Assert.Contains("MessageBox: This record exists already: it was not added.", shown);
                Assert.DoesNotContain("Form closed", shown);
                // Still two USD rows: the refused rate was not added.
                Assert.Equal("2", Value(s.Company, "SELECT COUNT(*) FROM \"@CALLAZA_IOCK\" WHERE U_CALLAZA_KOD1 = 'USD'"));
                s.Execute("close CALLAZA_FDCIS");

                // the February rate (row 1: the newest first) moved to the start of the January one
                Assert.Contains("| 2 | USD | 1 | 1.09 | 01.02.2024 |", s.Execute("show CALLAZA_FZCIS"));
                // Row 1 of the list is rate 2, the newest; the double click opens it in update
                // mode.
                s.Execute("dblclick CALLAZA_FZCIS CALLAZA_MOCK Col0 1");
                s.Execute("set CALLAZA_FDCIS CALLAZA_EDAS1 01.01.24");
                shown = s.Execute("press CALLAZA_FDCIS 1");
                // A change is refused by a message of its own, which differs from the one an
                // addition gets.
                Assert.Contains("MessageBox: Another exchange rate of this currency is valid from the same day: the rate was not changed.", shown);
                Assert.DoesNotContain("Form closed", shown);
                // The database keeps rate 2's original start, 2024-02-01.
                Assert.Equal("20240201", Value(s.Company, "SELECT TO_CHAR(U_CALLAZA_DAS1, 'YYYYMMDD') FROM \"@CALLAZA_IOCK\" WHERE Code = '00000002'"));
            }
        }

        [Fact]
        public void TheCommodityCodesOpenInTheClientsFormOfTheirTableAndTheTariffHandsAFinalCodeToTheLine()
        {
            using (var s = TestSession.Start())
            {
                // The nodes form a tree through the parent code and parent position. 84 (position
                // 1) holds 8471 (position 2), which holds the final codes 84713000 and 84714100
                // (position 3). 84714100 ended yesterday.
                AddTariff(s.Company, 1, "84", "1", null, null, null, "Machinery");
                AddTariff(s.Company, 2, "8471", "2", "84", "1", null, "Automatic data-processing machines");
                AddTariff(s.Company, 3, "84713000", "3", "8471", "2", "p/st", "Portable, weighing not more than 10 kg");
                AddTariff(s.Company, 4, "84714100", "3", "8471", "2", null, "No longer in the tariff", -1);
                // Node 73 has no children, so the browser shows it as a final code (=) at the top
                // level.
                AddTariff(s.Company, 5, "73", "1", null, null, null, "Articles of iron or steel");

                // the menu opens the client's form of the table (the client's form type and menu of the
                // table come from its table of user tables); SapFormTests follow what the add-on does to it
                Assert.Contains(" UDT_CALLAZA_IOCS \"IOCS - Intrastat commodity codes\"", s.Execute("menu CALLAZA_IS_CS"));
                // The client's form lists the table's rows, including their unit and description.
                Assert.Contains("| 84713000 | p/st | Portable, weighing not more than 10 kg |", s.Execute("show UDT_CALLAZA_IOCS"));
                s.Execute("close UDT_CALLAZA_IOCS");

                // the tariff from a line of a simplified declaration (its button by the commodity
                // code, still empty): the top of the tree, "+" nodes to open, "=" final codes
                OpenSimplifiedLine(s);
                // Opened from a line whose commodity code is still empty, the tariff starts at the
                // top of the tree.
                Assert.Contains("Form opened: CALLAZA_FDCS", s.Execute("press CALLAZA_FDPOLZ CALLAZA_BCS"));
                string tariff = s.Execute("show CALLAZA_FDCS");
                Assert.Contains("1 | + | 84 | Machinery |", tariff);
                Assert.Contains("2 | = | 73 | Articles of iron or steel |", tariff);

                // A double click on a + row replaces the list with that node's children, so row 1
                // is then 8471.
                s.Execute("dblclick CALLAZA_FDCS CALLAZA_MCS C1 1");
                Assert.Contains("1 | + | 8471 | Automatic data-processing machines |", s.Execute("show CALLAZA_FDCS"));
                s.Execute("dblclick CALLAZA_FDCS CALLAZA_MCS C1 1");
                tariff = s.Execute("show CALLAZA_FDCS");
                Assert.Contains("1 | = | 84713000 | Portable, weighing not more than 10 kg | p/st", tariff);
                // 84714100 ended yesterday, so it is not offered below 8471 and 84713000 is the
                // only child.
                Assert.DoesNotContain("No longer", tariff);
                // Back shows the list before
                Assert.DoesNotContain("5 [button] \"Back\" hidden", tariff);
                // Button 5 is Back. It returns one level, to the children of 84.
                s.Execute("press CALLAZA_FDCS 5");
                Assert.Contains("1 | + | 8471 | Automatic data-processing machines |", s.Execute("show CALLAZA_FDCS"));
                // Goes down again to the final code, ready for the click and double click below.
                s.Execute("dblclick CALLAZA_FDCS CALLAZA_MCS C1 1");

                // a click shows the code's description from the top of the tree down; a double click
                // on the final code hands the code to the line
                s.Execute("click CALLAZA_FDCS CALLAZA_MCS C1 1");
                Assert.Contains("Machinery", s.Execute("show CALLAZA_FDCS"));
                Assert.Contains("Form closed: CALLAZA_FDCS", s.Execute("dblclick CALLAZA_FDCS CALLAZA_MCS C1 1"));
                // The chosen final code lands in the line's commodity field CALLAZA_EKOD.
                Assert.Contains("CALLAZA_EKOD [edit] = \"84713000\"", s.Execute("show CALLAZA_FDPOLZ"));
            }
        }

        [Fact]
        public void TheTariffFromASimplifiedLineOffersTheCodesValidOnTheLinesDate()
        {
            using (var s = TestSession.Start())
            {
                AddTariff(s.Company, 1, "84", "1", null, null, null, "Machinery");
                // The day offset makes node 85 end on 2021-12-31 whatever today's date is, so it
                // is ended today.
                AddTariff(s.Company, 2, "85", "1", null, null, null, "Ended at the end of 2021", (new System.DateTime(2021, 12, 31) - System.DateTime.Today).Days);
                OpenSimplifiedLine(s);
                // The line date 15.03.2021 falls within 85's validity. 85 is offered although it
                // has ended by today, so the tariff is filtered by the line's date, not by today.
                s.Execute("set CALLAZA_FDPOLZ CALLAZA_EDATF 15.03.2021");
                s.Execute("press CALLAZA_FDPOLZ CALLAZA_BCS");
                string tariff = s.Execute("show CALLAZA_FDCS");
                Assert.Contains("| 84 | Machinery |", tariff);
                Assert.Contains("| 85 | Ended at the end of 2021 |", tariff);
            }
        }

        [Fact]
        public void TheTariffDrillsDownFromAPlusRowBelowTheNumberOfItsChildren()
        {
            using (var s = TestSession.Start())
            {
                AddTariff(s.Company, 1, "84", "1", null, null, null, "Machinery");
                AddTariff(s.Company, 2, "8471", "2", "84", "1", null, "Automatic data-processing machines");
                AddTariff(s.Company, 3, "73", "1", null, null, null, "Articles of iron or steel");
                AddTariff(s.Company, 4, "7318", "2", "73", "1", null, "Screws, bolts, nuts");
                AddTariff(s.Company, 5, "73181500", "3", "7318", "2", "kg", "Other screws and bolts");

                OpenSimplifiedLine(s);
                s.Execute("press CALLAZA_FDPOLZ CALLAZA_BCS");
                // 73 comes second, after 84, so its row number 2 is greater than the count of its
                // own children.
                Assert.Contains("2 | + | 73 | Articles of iron or steel |", s.Execute("show CALLAZA_FDCS"));
                // row 2 opens a list of one row
                Assert.DoesNotContain("Error", s.Execute("dblclick CALLAZA_FDCS CALLAZA_MCS C1 2"));
                // The list of 73's children has a single row, 7318, which is itself a + node.
                Assert.Contains("1 | + | 7318 | Screws, bolts, nuts |", s.Execute("show CALLAZA_FDCS"));
                s.Execute("dblclick CALLAZA_FDCS CALLAZA_MCS C1 1");
                // The second level leads to the final code with its unit kg.
                Assert.Contains("1 | = | 73181500 | Other screws and bolts | kg", s.Execute("show CALLAZA_FDCS"));
            }
        }

        [Fact]
        public void TheCommodityMenuSaysSoWhenTheClientHasNoFormOfTheTable()
        {
            using (var s = TestSession.Start())
            {
                // Deleting the table's row from OUTB, the client's table of user tables, leaves
                // the client without a form for CALLAZA_IOCS.
                Query(s.Company, "DELETE FROM \"OUTB\" WHERE \"TableName\" = 'CALLAZA_IOCS'");
                string shown = s.Execute("menu CALLAZA_IS_CS");
                // The menu reports the missing form in a message box instead of opening anything.
                Assert.Contains("MessageBox: The form of the user table of commodity codes (CALLAZA_IOCS) was not found.", shown);
                Assert.DoesNotContain("Form opened", shown);
            }
        }
    }
}
