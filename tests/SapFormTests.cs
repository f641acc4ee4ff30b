// The add-on's hook on the ERP client's own forms (CALLAZA_SAPFORM): documents, item master data,
// the value picker, the exchange rates and the form of the commodity-code table, through the host
// (its ERP forms of stubs/Host/ErpForms) on a company database with test data: code lists,
// partners, items and company settings.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;
using static CALLAZA.INTRASTAT.Tests.Db;

namespace CALLAZA.INTRASTAT.Tests
{
    public class SapFormTests
    {
        private static SAPbobsCOM.Recordset Query(SAPbobsCOM.Company company, string sql, params object[] values)
        {
            var recordset = (SAPbobsCOM.Recordset)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            recordset.DoQuery(sql, values);
            return recordset;
        }

        /// <summary>Test data: code lists (commodity code 85171100 valid until 2020, 44123100 exempt from
        /// the net mass), partners C001 (Germany) and C002 (home country), items A001 (sold by 2.5 kg,
        /// bought by 500 g, 2 supplementary units each), A002 (an expired code), A003 (no unit),
        /// A004 (an exempt code), A005 (no Intrastat item).</summary>
        private static void AddTestData(SAPbobsCOM.Company company)
        {
            // The code lists from which the header and line combos take their values.
            Query(company, "INSERT INTO \"@CALLAZA_IOST\" (Code, Name, U_CALLAZA_KOD, U_CALLAZA_NAZ) VALUES ('DE', 'DE', 'DE', 'Germany'), ('SK', 'SK', 'SK', 'Slovakia'), ('AT', 'AT', 'AT', 'Austria')");
            Query(company, "INSERT INTO \"@CALLAZA_IODO\" (Code, Name, U_CALLAZA_KODA, U_CALLAZA_KODB, U_CALLAZA_NAZ) VALUES ('11', '11', '1', '1', 'Outright purchase')");
            Query(company, "INSERT INTO \"@CALLAZA_IODP\" (Code, Name, U_CALLAZA_KOD, U_CALLAZA_NAZ) VALUES ('EXW', 'EXW', 'EXW', 'Ex works'), ('DAP', 'DAP', 'DAP', 'Delivered at place')");
            Query(company, "INSERT INTO \"@CALLAZA_IODD\" (Code, Name, U_CALLAZA_KOD, U_CALLAZA_NAZ) VALUES ('3', '3', '3', 'Road')");
            Query(company, "INSERT INTO \"@CALLAZA_IOMJ\" (Code, Name, U_CALLAZA_KOD, U_CALLAZA_NAZ) VALUES ('p/st', 'p/st', 'p/st', 'Pieces'), ('m3', 'm3', 'm3', 'Cubic metres')");
            Query(company, "INSERT INTO \"@CALLAZA_IORG\" (Code, Name, U_CALLAZA_KOD, U_CALLAZA_NAZ) VALUES ('01', '01', '01', 'Bratislava')");
            // The commodity codes: 01012100 has no end, 85171100 ends with 2020 and so is not
            // valid on a document dated today, and 44123100 is measured in m3.
            Query(company, "INSERT INTO \"@CALLAZA_IOCS\" (Code, Name, U_CALLAZA_NMC, U_CALLAZA_MJ, U_CALLAZA_NAZ, U_CALLAZA_DAS, U_CALLAZA_DAE) VALUES"
                + " ('1', '1', '01012100', 'p/st', 'Pure-bred horses', DATE '2000-01-01', NULL),"
                + " ('2', '2', '85171100', 'p/st', 'Cordless telephones', DATE '2000-01-01', DATE '2020-12-31'),"
                + " ('3', '3', '44123100', 'm3', 'Plywood', DATE '2000-01-01', NULL)");
            // IOVH lists 44123100, the code exempt from net mass, so A004's lines get a net mass
            // of 0.
            Query(company, "INSERT INTO \"@CALLAZA_IOVH\" (Code, Name, U_CALLAZA_NMC, U_CALLAZA_NAZ) VALUES ('1', '1', '44123100', 'Plywood')");
            // C001 has no transport mode, so its documents take transport 3 from the company
            // settings. C002's country SK is the home country.
            Query(company, "INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", U_CALLAZA_CLST, U_CALLAZA_DO, U_CALLAZA_DP, U_CALLAZA_DOPR)"
                + " VALUES ('C001', 'Mueller GmbH', 'DE', '11', 'EXW', ''), ('C002', 'Domestic s.r.o.', 'SK', '', '', '')");
            // A001 has no origin (KPOV) of its own, so its lines take the partner's country. A005
            // carries a code and a unit, but its ISIM N keeps it out of Intrastat.
            Query(company, "INSERT INTO \"OITM\" (\"ItemCode\", \"ItemName\", \"SWeight1\", \"SWght1Unit\", \"BWeight1\", \"BWght1Unit\","
                + " U_CALLAZA_ISIM, U_CALLAZA_KOD, U_CALLAZA_MJ, U_CALLAZA_KPOV, U_CALLAZA_REG, U_CALLAZA_HDMJ) VALUES"
                + " ('A001', 'Horse', 2.5, 3, 500, 2, 'Y', '01012100', 'p/st', '', '01', 2),"
                + " ('A002', 'Phone', 0.2, 3, 0.2, 3, 'Y', '85171100', 'p/st', 'AT', '01', 1),"
                + " ('A003', 'Foal', 1, 3, 1, 3, 'Y', '', '', '', '', 0),"
                + " ('A004', 'Plywood sheet', 8, 3, 8, 3, 'Y', '44123100', 'm3', 'AT', '01', 1),"
                + " ('A005', 'Service kit', 1, 3, 1, 3, 'N', '01012100', 'p/st', 'AT', '01', 1)");
        }

        /// <summary>A company with the test data and the company settings (date type P or the one
        /// given, nature of transaction 11, delivery terms DAP, transport 3, origin from the partner's
        /// country), which the segment reads when it starts: the second start is the session.</summary>
        private static TestSession StartWithSettings(string dateType = "P")
        {
            // Both starts get the same settings, so the second, returned session finds the data
            // and settings that the first one wrote. The first session is disposed before the
            // second starts.
            var settings = TestSession.Settings();
            using (var first = TestSession.Start(settings))
            {
                AddTestData(first.Company);
                // @p0 takes the date type, so an empty string leaves the company with no date
                // type. KPCS Y makes the origin come from the partner's country.
                Query(first.Company, "UPDATE \"@CALLAZA_INAS\" SET U_CALLAZA_TYPD = @p0, U_CALLAZA_DO = '11', U_CALLAZA_DP = 'DAP', U_CALLAZA_DOPR = '3', U_CALLAZA_KPCS = 'Y'", dateType);
            }
            return TestSession.Start(settings);
        }

        /// <summary>Runs a test on a session with company settings (StartWithSettings); the segment
        /// keeps the settings in statics, so they are emptied again for the tests that follow.</summary>
        private static void WithSettings(string dateType, Action<TestSession> test)
        {
            using (var s = StartWithSettings(dateType))
            {
                // The settings are emptied even when an assertion inside the test fails.
                try
                {
                    test(s);
                }
                finally
                {
                    // The settings row is emptied first, and then GetAddOnSettings reads it again.
                    // This way the statics hold empty settings for whatever test runs next.
                    Query(s.Company, "UPDATE \"@CALLAZA_INAS\" SET U_CALLAZA_TYPD = '', U_CALLAZA_DO = '', U_CALLAZA_DP = '', U_CALLAZA_DOPR = '', U_CALLAZA_KPCS = ''");
                    s.Segment.CALLAZA_p_Bussiness.CALLAZA_m_GetAddOnSettings();
                }
            }
        }

        /// <summary>The formatted search "commodity codes" (code, unit, description) on a field.</summary>
        private static void AddCodePicker(SAPbobsCOM.Company company, string formType, string item, string column)
        {
            // ON CONFLICT DO NOTHING lets a second call in the same test keep the single query
            // row. Two pickers then share query key 1.
            Query(company, "INSERT INTO \"OUQR\" (\"IntrnalKey\", \"QName\", \"QString\") VALUES (1, 'Commodity codes',"
                + " 'SELECT U_CALLAZA_NMC AS \"Code\", U_CALLAZA_MJ AS \"Unit\", U_CALLAZA_NAZ AS \"Description\" FROM \"@CALLAZA_IOCS\" ORDER BY 1')"
                + " ON CONFLICT DO NOTHING");
            // CSHS binds query 1 to a form type, item and column. The tests pass -1 as the column
            // for a plain field and a matrix column ID for a document line.
            Query(company, "INSERT INTO \"CSHS\" (\"FormID\", \"ItemID\", \"ColID\", \"QueryId\") VALUES (@p0, @p1, @p2, 1)", formType, item, column);
        }

        private static string Today
        {
            // Dates shown this way, day.month.two-digit year, are compared with the form's date
            // field. InvariantCulture keeps the dots regardless of the machine's culture.
            get { return DateTime.Today.ToString("dd.MM.yy", CultureInfo.InvariantCulture); }
        }

        [Fact]
        public void AnIntrastatPartnerFillsTheHeaderAndItemsFillTheirLinesWithNetMassAndSupplementaryUnits()
        {
            WithSettings("P", s =>
            {
                // F_2 is the host's ID for this form instance, and 133 is its type.
                Assert.Contains("Form opened: F_2 133 \"A/R Invoice\"", s.Execute("open 133"));
                // Item 4 is the partner. Choosing C001 before the line exists lets the new line
                // take DE as its origin.
                s.Execute("set 133 4 C001");
                s.Execute("cell 133 38 1 1 A001");
                // Column 11 of row 1 is the quantity, here set to 3.
                s.Execute("cell 133 38 11 1 3");

                string form = s.Execute("show 133");
                // partner: country, nature of transaction and delivery terms; company: date type, transport
                Assert.Contains("CALLAZA_CTYPD [combo_box] = \"P\"", form);
                Assert.Contains("CALLAZA_CCLST [combo_box] = \"DE\"", form);
                Assert.Contains("CALLAZA_CDO [combo_box] = \"11\"", form);
                Assert.Contains("CALLAZA_CDP [combo_box] = \"EXW\"", form);
                Assert.Contains("CALLAZA_CDOPR [combo_box] = \"3\"", form);
                // Date type P fills the Intrastat date with today.
                Assert.Contains("CALLAZA_EDATF [edit] = \"" + Today + "\"", form);
                // 3 x 2.5 kg; 3 x 2 supplementary units; the origin is the partner's country
                Assert.Contains("1 | A001 |  | Horse |  | 3 |  | 1 | O | Intrastat | 01012100 | p/st | DE | 01 |  | 7.5 | 6", form);
                // The side form -133 holds the document's user fields. Its transport mode 3 comes
                // from the company settings, because C001 has none.
                Assert.Contains("U_CALLAZA_DOPR [combo_box] = \"3\"", s.Execute("show -133"));
            });
        }

        [Fact]
        public void HomeCountryPartnersGetDashesAndPurchasesExemptCodesAndOtherItemsFollowTheirRules()
        {
            WithSettings("P", s =>
            {
                // a partner of the home country: every header field "-", the lines stay as they are
                s.Execute("open 133");
                s.Execute("cell 133 38 1 1 A001");
                // Here the line is entered first and the partner is chosen afterwards.
                s.Execute("set 133 4 C002");
                string form = s.Execute("show 133");
                Assert.Contains("CALLAZA_CCLST [combo_box] = \"-\"", form);
                Assert.Contains("CALLAZA_CTYPD [combo_box] = \"-\"", form);
                // The Intrastat date is emptied along with the combos.
                Assert.Contains("CALLAZA_EDATF [edit] = \"\"", form);
                Assert.Contains("1 | A001 |  | Horse |  | 1 |  | 1 | O |  |  |  |  |  |  |  | ", form);

                // a purchase: the purchase weight (500 g); an exempt code: no net mass; no Intrastat item: nothing
                s.Execute("open 141");
                // Form 141 is the purchase document.
                s.Execute("set 141 4 C001");
                s.Execute("cell 141 38 1 1 A001");
                // The quantity of row 1 is set to 2.
                s.Execute("cell 141 38 11 1 2");
                s.Execute("cell 141 38 1 2 A004");
                s.Execute("cell 141 38 1 3 A005");
                form = s.Execute("show 141");
                // 2 × 500 g is 1000 g, shown as 1.0 kg, and 2 × 2 gives 4 supplementary units.
                Assert.Contains("1 | A001 |  | Horse |  | 2 |  | 1 | O | Intrastat | 01012100 | p/st | DE | 01 |  | 1.0 | 4", form);
                // The exempt code gives a net mass of 0, while the supplementary units still count
                // 1 × 1. The origin AT is the item's own KPOV, not the partner's country.
                Assert.Contains("2 | A004 |  | Plywood sheet |  | 1 |  | 1 | O | Intrastat | 44123100 | m3 | AT | 01 |  | 0 | 1", form);
                // A005's empty Intrastat columns show that its code and unit on the item were not
                // copied.
                Assert.Contains("3 | A005 |  | Service kit |  | 1 |  | 1 | O |  |  |  |  |  |  |  | ", form);
            });
        }

        [Fact]
        public void SavingRefusesCodesThatAreNotValidOnTheDocumentDateAndWritesAValidDocument()
        {
            WithSettings("P", s =>
            {
                s.Execute("open 133");
                s.Execute("set 133 4 C001");
                s.Execute("cell 133 38 1 1 A001");
                // A002's code ended with 2020, so it is not valid on today's document date.
                s.Execute("cell 133 38 1 2 A002");

                string refused = s.Execute("press 133 1");
                // The refusal names the offending row after "R2=", and no invoice row reaches
                // OINV.
                Assert.Contains("The document was not saved:\nR2=", refused);
                Assert.Contains("Cancelled by the add-on.", refused);
                Assert.Equal("0", Value(s.Company, "SELECT COUNT(*) FROM \"OINV\""));

                // Typing a valid code into row 2's code column is enough for the next save to
                // pass.
                s.Execute("cell 133 38 U_CALLAZA_KOD 2 01012100");
                Assert.Contains("Client: A/R Invoice 1 added.", s.Execute("press 133 1"));
                // The header as stored: partner, date type P, the partner's country, nature of
                // transaction, delivery terms, transport 3 from the settings, and today as the
                // Intrastat date.
                Assert.Equal("C001|P|DE|11|EXW|3|" + DateTime.Today.ToString("yyyyMMdd", CultureInfo.InvariantCulture), Value(s.Company,
                    "SELECT \"CardCode\" || '|' || U_CALLAZA_TYPD || '|' || U_CALLAZA_CLST || '|' || U_CALLAZA_DO || '|' || U_CALLAZA_DP || '|' || U_CALLAZA_DOPR"
                    + " || '|' || TO_CHAR(U_CALLAZA_DATF, 'YYYYMMDD') FROM \"OINV\""));
                Assert.Equal("A001 I 01012100 2.5;A002 I 01012100 0.2", Value(s.Company,
                    "SELECT string_agg(\"ItemCode\" || ' ' || U_CALLAZA_INTR || ' ' || U_CALLAZA_KOD || ' ' || TRIM(TRAILING '.' FROM TRIM(TRAILING '0' FROM U_CALLAZA_HMOT::text)),"
                    + " ';' ORDER BY \"LineNum\") FROM \"INV1\""));
                // the form shows a new document
                Assert.Contains("mode=ADD", s.Execute("show 133"));
            });
        }

        [Fact]
        public void AMissingDateTypeBlocksTheSaveUntilOneIsChosenOnTheSideForm()
        {
            // the company settings give no date type
            WithSettings("", s =>
            {
                s.Execute("open 133");
                // Item 46 takes the value 01.03.24, which date type T copies into the Intrastat
                // date below.
                s.Execute("set 133 46 01.03.24");
                s.Execute("set 133 4 C001");
                s.Execute("cell 133 38 1 1 A001");

                // With no date type, the save is refused and nothing is written.
                Assert.Contains("The Intrastat date type of the document is not chosen.", s.Execute("press 133 1"));
                Assert.Equal("0", Value(s.Company, "SELECT COUNT(*) FROM \"OINV\""));

                // date type T: the document date
                s.Execute("select -133 U_CALLAZA_TYPD T");
                // Choosing T on the side form fills the Intrastat date at once with the document
                // date.
                Assert.Contains("U_CALLAZA_DATF [edit] = \"01.03.24\"", s.Execute("show -133"));
                Assert.Contains("added.", s.Execute("press 133 1"));
                Assert.Equal("T|20240301", Value(s.Company, "SELECT U_CALLAZA_TYPD || '|' || TO_CHAR(U_CALLAZA_DATF, 'YYYYMMDD') FROM \"OINV\""));
            });
        }

        [Fact]
        public void ALoadedSalesOrderKeepsItsLinesHandledAndALoadedInvoiceDoesNotAndBothAreUpdated()
        {
            WithSettings("P", s =>
            {
                s.Execute("open 139");
                s.Execute("set 139 4 C001");
                s.Execute("cell 139 38 1 1 A001");
                // After the add, the order form shows a new document, which is why it is closed.
                Assert.Contains("Client: Sales Order 1 added.", s.Execute("press 139 1"));
                s.Execute("close 139");
                s.Execute("open 133");
                s.Execute("set 133 4 C001");
                s.Execute("cell 133 38 1 1 A001");
                Assert.Contains("Client: A/R Invoice 1 added.", s.Execute("press 133 1"));

                // the saved invoice: after its load its lines are no longer handled (3 pieces keep 2.5 kg)
                Assert.Contains("Client: A/R Invoice 1 loaded.", s.Execute("menu 1290"));
                Assert.Contains("mode=OK", s.Execute("show 133"));
                s.Execute("cell 133 38 11 1 3");
                string form = s.Execute("show 133");
                Assert.Contains("mode=UPDATE", form);
                // The quantity is now 3, but the net mass and units stay 2.5 and 2, the figures
                // for one piece. The loaded invoice's lines are not recalculated.
                Assert.Contains("1 | A001 |  | Horse |  | 3 |  | 1 | O | Intrastat | 01012100 | p/st | DE | 01 |  | 2.5 | 2", form);
                Assert.Contains("Client: A/R Invoice 1 updated.", s.Execute("press 133 1"));
                // The stored invoice line holds the new quantity 3 with the old net mass 2.5.
                Assert.Equal("A001 3 2.5", Value(s.Company, "SELECT \"ItemCode\" || ' ' || CAST(\"Quantity\" AS INTEGER) || ' '"
                    + " || TRIM(TRAILING '.' FROM TRIM(TRAILING '0' FROM U_CALLAZA_HMOT::text)) FROM \"INV1\""));

                // the saved sales order (next from a new one: the first): its lines are handled (7.5 kg, 6 units)
                s.Execute("open 139");
                Assert.Contains("Client: Sales Order 1 loaded.", s.Execute("menu 1288"));
                s.Execute("cell 139 38 11 1 3");
                // The same quantity change on the loaded order is recalculated, as on a new
                // document.
                Assert.Contains("1 | A001 |  | Horse |  | 3 |  | 1 | O | Intrastat | 01012100 | p/st | DE | 01 |  | 7.5 | 6", s.Execute("show 139"));
                Assert.Contains("Client: Sales Order 1 updated.", s.Execute("press 139 1"));
                Assert.Equal("A001 3 7.5", Value(s.Company, "SELECT \"ItemCode\" || ' ' || CAST(\"Quantity\" AS INTEGER) || ' '"
                    + " || TRIM(TRAILING '.' FROM TRIM(TRAILING '0' FROM U_CALLAZA_HMOT::text)) FROM \"RDR1\""));

                // an item typed into its empty row gets its own fields, and the row added after it is empty
                s.Execute("cell 139 38 1 2 A004");
                string typed = s.Execute("show 139");
                Assert.Contains("2 | A004 |  | Plywood sheet |", typed);
                // No copy of row 1's item appears in the row added after it.
                Assert.DoesNotContain("3 | A001", typed);
                Assert.Contains("Client: Sales Order 1 updated.", s.Execute("press 139 1"));
                // Both lines are saved, each with its own item's code.
                Assert.Equal("A001 01012100,A004 44123100", Value(s.Company, "SELECT string_agg(\"ItemCode\" || ' ' || U_CALLAZA_KOD, ','"
                    + " ORDER BY \"LineNum\") FROM \"RDR1\""));
                // Row 3 also takes an item, so the row added after row 2 is a working empty row.
                s.Execute("cell 139 38 1 3 A002");
                Assert.Contains("3 | A002 |  | Phone |", s.Execute("show 139"));
            });
        }

        // Two orders open: a line changed in the saved one, which came to the front in OK mode, is
        // handled in that order, not in the other one.
        [Fact]
        public void ALineChangedInASavedOrderBroughtToTheFrontIsHandledInThatOrder()
        {
            WithSettings("P", s =>
            {
                // The regex takes the host's instance ID. Both orders share form type 139, so only
                // this ID addresses each one separately.
                string first = Regex.Match(s.Execute("open 139"), "Form opened: (\\S+) 139 ").Groups[1].Value;
                s.Execute("set 139 4 C001");
                s.Execute("cell 139 38 1 1 A001");
                // After this add, the first form holds a new empty order.
                Assert.Contains("Client: Sales Order 1 added.", s.Execute("press 139 1"));
                string second = Regex.Match(s.Execute("open 139"), "Form opened: (\\S+) 139 ").Groups[1].Value;
                // The second form, starting from new, loads order 1 with 1288.
                Assert.Contains("Client: Sales Order 1 loaded.", s.Execute("menu 1288"));
                // A004 is typed into the first form, the new order, so that form was the last one
                // worked on.
                s.Execute("cell " + first + " 38 1 1 A004");

                // The quantity 3 on the saved order in the second form gives 7.5 and 6 on that
                // order's own line.
                s.Execute("cell " + second + " 38 11 1 3");
                Assert.Contains("1 | A001 |  | Horse |  | 3 |  | 1 | O | Intrastat | 01012100 | p/st | DE | 01 |  | 7.5 | 6", s.Execute("show " + second));
            });
        }

        [Fact]
        public void TheItemMasterTakesTheUnitOfTheCodeAndWarnsOfInvalidCodesWhenSaved()
        {
            using (var s = TestSession.Start())
            {
                // The item master needs no company settings, so a plain session with the test data
                // is enough.
                AddTestData(s.Company);
                s.Execute("open 150");
                // Item 5 takes A003 and item 1 brings the item up. Every save after this one is an
                // update.
                s.Execute("set 150 5 A003");
                s.Execute("press 150 1");

                // The code typed on the side form fills its unit m3 from the code list.
                s.Execute("set -150 U_CALLAZA_KOD 44123100");
                Assert.Contains("U_CALLAZA_MJ [combo_box] = \"m3\"", s.Execute("show -150"));
                Assert.Contains("Client: Item Master Data A003 updated.", s.Execute("press 150 1"));
                Assert.Equal("44123100|m3", Value(s.Company, "SELECT U_CALLAZA_KOD || '|' || U_CALLAZA_MJ FROM \"OITM\" WHERE \"ItemCode\" = 'A003'"));

                // an expired code: a warning, the item is saved all the same
                s.Execute("set -150 U_CALLAZA_KOD 85171100");
                string saved = s.Execute("press 150 1");
                Assert.Contains("MessageBox: The item holds Intrastat codes that are not valid today (code list):", saved);
                // The warning does not stop the save, and the stored code is the expired one.
                Assert.Contains("updated.", saved);
                Assert.Equal("85171100", Value(s.Company, "SELECT U_CALLAZA_KOD FROM \"OITM\" WHERE \"ItemCode\" = 'A003'"));
            }
        }

        // Form 1473000075 is hooked as the item master: its side form shows the codes of the code
        // lists, takes the unit of the code typed in and opens the commodity-code picker on the code.
        [Fact]
        public void Form1473000075TakesTheUnitOfTheCodeAndOpensThePickerOnIt()
        {
            using (var s = TestSession.Start())
            {
                AddTestData(s.Company);
                // The picker is attached to the side form's code field, with column -1 as for a
                // plain field.
                AddCodePicker(s.Company, "-1473000075", "U_CALLAZA_KOD", "-1");
                s.Execute("open 1473000075");
                s.Execute("set 1473000075 5 A003");
                s.Execute("press 1473000075 1");

                s.Execute("set -1473000075 U_CALLAZA_KOD 44123100");
                Assert.Contains("U_CALLAZA_MJ [combo_box] = \"m3\"", s.Execute("show -1473000075"));
                // Pressing the code field opens picker 9999.
                Assert.Contains("9999 \"Commodity codes\"", s.Execute("press -1473000075 U_CALLAZA_KOD"));
                // The picker's item 3 starts out holding the field's code.
                Assert.Contains("3 [edit] = \"44123100\"", s.Execute("show 9999"));
                // Item 2 closes the picker without a choice, so the code and unit already set
                // stay.
                s.Execute("press 9999 2");
                Assert.Contains("Client: Item Data A003 updated.", s.Execute("press 1473000075 1"));
                Assert.Equal("44123100|m3", Value(s.Company, "SELECT U_CALLAZA_KOD || '|' || U_CALLAZA_MJ FROM \"OITM\" WHERE \"ItemCode\" = 'A003'"));
            }
        }

        [Fact]
        public void LinesBroughtInByCopyFromGetTheirIntrastatFieldsBeforeTheSave()
        {
            WithSettings("P", s =>
            {
                // an open sales order of the partner, its line without Intrastat fields
                Query(s.Company, "INSERT INTO \"ORDR\" (\"DocEntry\", \"DocNum\", \"CardCode\", \"CardName\", \"DocDate\") VALUES (1, 1, 'C001', 'Mueller GmbH', CURRENT_DATE)");
                Query(s.Company, "INSERT INTO \"RDR1\" (\"DocEntry\", \"LineNum\", \"ItemCode\", \"Dscription\", \"Quantity\") VALUES (1, 0, 'A001', 'Horse', 3)");

                s.Execute("open 133");
                s.Execute("set 133 4 C001");
                // Form 425 lists the partner's open documents.
                s.Execute("open 425");
                // Row 1 of the list is chosen.
                s.Execute("click 425 7 1 1");
                // Item 49 copies the chosen order's lines into the invoice.
                Assert.Contains("Client: lines of Sales Order 1 copied.", s.Execute("press 425 49"));
                Assert.Contains("Client: A/R Invoice 1 added.", s.Execute("press 133 1"));
                // The copied line was filled before the save: I, code, unit, origin DE from the
                // partner, 3 × 2.5 = 7.5 kg and 3 × 2 = 6 units.
                Assert.Equal("A001 I 01012100 p/st DE 7.5 6", Value(s.Company,
                    "SELECT \"ItemCode\" || ' ' || U_CALLAZA_INTR || ' ' || U_CALLAZA_KOD || ' ' || U_CALLAZA_MJ || ' ' || U_CALLAZA_KPOV"
                    + " || ' ' || TRIM(TRAILING '.' FROM TRIM(TRAILING '0' FROM U_CALLAZA_HMOT::text)) || ' ' || TRIM(TRAILING '.' FROM TRIM(TRAILING '0' FROM U_CALLAZA_MNOZ::text)) FROM \"INV1\""));
            });
        }

        [Fact]
        public void ACodePickedOnTheItemMasterStaysAfterOkAndFillsItsUnit()
        {
            using (var s = TestSession.Start())
            {
                AddTestData(s.Company);
                // The picker is attached to the code field of the item master's side form.
                AddCodePicker(s.Company, "-150", "U_CALLAZA_KOD", "-1");
                s.Execute("open 150");
                s.Execute("set 150 5 A003");
                s.Execute("press 150 1");

                // The query orders by code, so row 2 of the picker holds 44123100.
                s.Execute("press -150 U_CALLAZA_KOD");
                Assert.Contains("2 | 44123100 | m3 | Plywood", s.Execute("show 9999"));
                // Row 2 is clicked, and item 1 takes the choice.
                s.Execute("click 9999 4 COL1 2");
                s.Execute("press 9999 1");
                Assert.Contains("Client: Item Master Data A003 updated.", s.Execute("press 150 1"));
                // The picked code survived item 1 of the picker and the save of the item, together
                // with its unit.
                Assert.Equal("44123100|m3", Value(s.Company, "SELECT U_CALLAZA_KOD || '|' || U_CALLAZA_MJ FROM \"OITM\" WHERE \"ItemCode\" = 'A003'"));
            }
        }

        [Fact]
        public void ThePickedCommodityCodeGoesBackWithItsUnitToTheDocumentLineAndWithItsTextToTheDeclarationLine()
        {
            using (var s = TestSession.Start())
            {
                AddTestData(s.Company);
                // One picker sits on the code column of the invoice lines, the other on the code
                // field of the declaration line form.
                AddCodePicker(s.Company, "133", "38", "U_CALLAZA_KOD");
                AddCodePicker(s.Company, "CALLAZA_FDPOLU", "CALLAZA_EKOD", "-1");
                // Unit 1 and a settings row naming it for the user manager give the declaration
                // form its reporting unit.
                Query(s.Company, "INSERT INTO \"@CALLAZA_IOSJ\" (Code, Name, U_CALLAZA_OSJ, U_CALLAZA_NAZ, U_CALLAZA_ODOS, U_CALLAZA_PRIJ) VALUES ('00000001', '00000001', 1, 'Our company', '1', '1')");
                Query(s.Company, "INSERT INTO \"@CALLAZA_IONAS\" (Code, Name, U_CALLAZA_ONAS, U_CALLAZA_USER, U_CALLAZA_OSJ) VALUES ('00000001', '00000001', 1, 'manager', 1)");

                // document line: the picker finds the line's code, the choice brings the code and its unit
                s.Execute("open 133");
                s.Execute("set 133 4 C001");
                s.Execute("cell 133 38 1 1 A004");
                // Pressing the code cell of row 1 opens the picker as F_3.
                Assert.Contains("Form opened: F_3 9999 \"Commodity codes\"", s.Execute("press 133 38 U_CALLAZA_KOD 1"));
                // The star marks the row holding the line's current code, 44123100.
                Assert.Contains("2* | 44123100 | m3 | Plywood", s.Execute("show 9999"));
                s.Execute("click 9999 4 COL1 1");
                Assert.Contains("Form closed: F_3 9999", s.Execute("press 9999 1"));
                // Choosing row 1 wrote 01012100 and its unit p/st into the line.
                Assert.Contains("1 | A004 |  | Plywood sheet |  | 1 |  | 1 | O | Intrastat | 01012100 | p/st |", s.Execute("show 133"));
                // cancelled: nothing changes
                s.Execute("press 133 38 U_CALLAZA_KOD 1");
                Assert.Contains("Form closed", s.Execute("press 9999 2"));
                // After the cancel the line still holds the code picked before.
                Assert.Contains("| 01012100 | p/st |", s.Execute("show 133"));

                // declaration line: code, unit and description by a double click
                s.Execute("menu CALLAZA_IS_Odoslanie");
                // Item 5 of the declaration form opens a line form.
                s.Execute("press CALLAZA_FDHLU 5");
                // Only the beginning 8517 is typed.
                s.Execute("set CALLAZA_FDPOLU CALLAZA_EKOD 8517");
                s.Execute("press CALLAZA_FDPOLU CALLAZA_EKOD");
                // The star falls on row 3, the code that starts with the typed 8517.
                Assert.Contains("3* | 85171100 | p/st | Cordless telephones", s.Execute("show 9999"));
                // A double click takes the row without pressing item 1.
                s.Execute("dblclick 9999 4 COL1 3");
                string line = s.Execute("show CALLAZA_FDPOLU");
                Assert.Contains("CALLAZA_EKOD [edit] = \"85171100\"", line);
                Assert.Contains("CALLAZA_EMJ [edit] = \"p/st\"", line);
                Assert.Contains("CALLAZA_TDSC [extedit] = \"Cordless telephones\"", line);
            }
        }

        [Fact]
        public void TheRatesOpenedForAMissingRateOfALineTemplateShowItsDayAndCurrencyAndTakeTheRate()
        {
            using (var s = TestSession.Start())
            {
                // The template's sum is 2500 CZK. Its SUMS of 100 is 2500 × 0.04, the rate of the
                // 15th that is inserted next.
                Query(s.Company, "INSERT INTO \"@CALLAZA_IHLA3\" (Code, Name, U_CALLAZA_HLA3, U_CALLAZA_POP, U_CALLAZA_TYP, U_CALLAZA_TOK, U_CALLAZA_USER,"
                    + " U_CALLAZA_KOD, U_CALLAZA_CLST, U_CALLAZA_SUMF, U_CALLAZA_CURR, U_CALLAZA_DATF, U_CALLAZA_SUMS)"
                    + " VALUES ('00000001', '00000001', 1, 'Screws', '1', 'D', 'manager', '73181500', 'DE', 2500, 'CZK', DATE '2024-03-15', 100)");
                Query(s.Company, "INSERT INTO \"ORTT\" (\"RateDate\", \"Currency\", \"Rate\") VALUES (DATE '2024-03-15', 'CZK', 0.04)");
                s.Execute("menu CALLAZA_IS_VzoryPol");
                // A double click on row 1 of the template list opens the template form.
                s.Execute("dblclick CALLAZA_FZVZP CALLAZA_MVZP Col1 1");
                // The new date is the 16th, a day without a CZK rate.
                s.Execute("set CALLAZA_FDVZP CALLAZA_EDATF 16.03.2024");

                // Saving with no rate for that day opens form 866 instead of saving.
                Assert.Contains("866 \"Exchange Rates\"", s.Execute("press CALLAZA_FDVZP 1"));
                string rates = s.Execute("show 866");
                // The rates form opens on the year and month of the template's date.
                Assert.Contains("12 [edit] = \"2024\"", rates);
                Assert.Contains("13 [combo_box] = \"March\"", rates);
                // Row 15 shows the rate inserted above, and the star marks row 16, the day the
                // template needs.
                Assert.Contains("15 | 15 |  | 0.04 |", rates);
                Assert.Contains("16* | 16 | ", rates);

                // The rate 0.05 goes into the CZK column of day 16.
                s.Execute("cell 866 4 CZK 16 0.05");
                Assert.Contains("Client: exchange rates updated.", s.Execute("press 866 1"));
                Assert.Equal("0.05", Value(s.Company, "SELECT TRIM(TRAILING '0' FROM \"Rate\"::text) FROM \"ORTT\" WHERE \"RateDate\" = DATE '2024-03-16'"));
                // The first item 1 saves the rates, and a second one closes the form.
                Assert.Contains("Form closed", s.Execute("press 866 1"));
                s.Execute("press CALLAZA_FDVZP 1");
                // The template is recalculated with the new rate: 2500 × 0.05 = 125.
                Assert.Equal("125", Value(s.Company, "SELECT CAST(U_CALLAZA_SUMS AS INTEGER) FROM \"@CALLAZA_IHLA3\""));
            }
        }

        [Fact]
        public void TheFormOfTheCommodityCodeTableIsAReadOnlyList()
        {
            using (var s = TestSession.Start())
            {
                AddTestData(s.Company);
                // The menu entry opens the form of the commodity-code table.
                Assert.Contains("UDT_CALLAZA_IOCS \"IOCS - Intrastat commodity codes\"", s.Execute("menu CALLAZA_IS_CS"));
                string form = s.Execute("show UDT_CALLAZA_IOCS");
                // The matrix is disabled, and its columns are the three fields of the table
                // without the Row ID and Parent columns.
                Assert.Contains("3 [matrix] disabled", form);
                Assert.Contains("row | U_CALLAZA_NMC \"Commodity code (CN)\" | U_CALLAZA_MJ \"Supplementary unit\" | U_CALLAZA_NAZ \"Description\" |", form);
                Assert.DoesNotContain("Row ID", form);
                Assert.DoesNotContain("Parent", form);
                Assert.Contains("2 | 85171100 | p/st | Cordless telephones |", form);
                // Editing a cell is refused by the host.
                Assert.Contains("error: Item 3 is disabled.", s.Execute("cell UDT_CALLAZA_IOCS 3 U_CALLAZA_NAZ 1 Horses"));
            }
        }

        // The reserve invoices switched off and on again in the company settings: the A/R reserve
        // invoice, hooked again after the A/P one, fills its lines.
        [Fact]
        public void AReserveInvoiceSwitchedOffAndOnAgainFillsItsLines()
        {
            using (var s = TestSession.Start())
            {
                AddTestData(s.Company);
                // There are three passes. The first presses both boxes, and the next two press
                // ORFH alone. ORFH is pressed three times in all and ends at Y, as checked after
                // the loop.
                foreach (string boxes in new[] { "CALLAZA_HORFH CALLAZA_HDRFH", "CALLAZA_HORFH", "CALLAZA_HORFH" })
                {
                    s.Execute("menu CALLAZA_IS_NastaveniaS");
                    foreach (string box in boxes.Split(' ')) s.Execute("press CALLAZA_FDNAS " + box);
                    s.Execute("press CALLAZA_FDNAS 1");
                    s.Execute("close CALLAZA_FDNAS");
                    // Opening and closing 60091 in each pass lets the hook run under that pass's
                    // settings.
                    s.Execute("open 60091");
                    s.Execute("close 60091");
                }
                Assert.Equal("Y", Value(s.Company, "SELECT U_CALLAZA_ORFH FROM \"@CALLAZA_INAS\""));

                s.Execute("open 60091");
                s.Execute("set 60091 4 C001");
                // Typing the item brings no message box.
                Assert.DoesNotContain("MessageBox", s.Execute("cell 60091 38 1 1 A001"));
                s.Execute("cell 60091 38 11 1 3");
                // After the off-and-on switching, the line still gets its Intrastat fields.
                Assert.Contains("| 3 |  | 1 | O | Intrastat | 01012100 | p/st |", s.Execute("show 60091"));
            }
        }
    }
}
