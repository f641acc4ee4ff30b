// Line templates: the list CALLAZA_FZVZP from the menu CALLAZA_IS_VzoryPol and the template
// CALLAZA_FDVZP it opens, through the host on a company database.
using System.Globalization;
using Xunit;
using static CALLAZA.INTRASTAT.Tests.Db;

namespace CALLAZA.INTRASTAT.Tests
{
    /// <summary>
    /// The tests add templates straight into the company database, then drive the list and detail
    /// forms and check the stored values.
    /// </summary>
    public class VzoryTests
    {
        private static SAPbobsCOM.Recordset Query(SAPbobsCOM.Company company, string sql, params object[] values)
        {
            var recordset = (SAPbobsCOM.Recordset)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            recordset.DoQuery(sql, values);
            return recordset;
        }

        /// <summary>A template (test data): commodity code 73181500, member state DE, invoice date
        /// 15.03.2024, statistical value = the amount.</summary>
        private static void AddTemplate(SAPbobsCOM.Company company, int number, string description, string type, string user, decimal amount, string currency)
        {
            // Number 1 becomes Code and Name "00000001", so the list and Amounts find it by that
            // code. The amount (@p5) fills both the invoice sum and the statistical value, and the
            // flow is always 'D'.
            Query(company, "INSERT INTO \"@CALLAZA_IHLA3\" (Code, Name, U_CALLAZA_HLA3, U_CALLAZA_POP, U_CALLAZA_TYP, U_CALLAZA_TOK, U_CALLAZA_USER,"
                + " U_CALLAZA_KOD, U_CALLAZA_CLST, U_CALLAZA_SUMF, U_CALLAZA_CURR, U_CALLAZA_DATF, U_CALLAZA_SUMS)"
                + " VALUES (@p0, @p0, @p1, @p2, @p3, 'D', @p4, '73181500', 'DE', @p5, @p6, DATE '2024-03-15', @p5)",
                number.ToString("D8", CultureInfo.InvariantCulture), number, description, type, user, amount, currency);
        }

        private static string Amounts(SAPbobsCOM.Company company, string code)
        {
            // Gives "SUMF|SUMS|yyyyMMdd" with the amounts cut to integers, for example
            // "2500|2500|20240315" for a template just added for 2500.
            return Value(company, "SELECT CAST(U_CALLAZA_SUMF AS INTEGER) || '|' || CAST(U_CALLAZA_SUMS AS INTEGER) || '|' || TO_CHAR(U_CALLAZA_DATF, 'YYYYMMDD')"
                + " FROM \"@CALLAZA_IHLA3\" WHERE Code = '" + code + "'");
        }

        [Fact]
        public void TemplatesAreFilteredOpenedSavedWithTheValueAtTheRateAndDeleted()
        {
            using (var s = TestSession.Start())
            {
                // Templates 1 and 2 belong to manager and template 3 to peter, so the list must
                // leave out peter's template.
                AddTemplate(s.Company, 1, "Screws to Germany", "1", "manager", 2500m, "CZK");
                AddTemplate(s.Company, 2, "Bolts to Germany", "1", "manager", 1000m, "EUR");
                AddTemplate(s.Company, 3, "Screws of another user", "1", "peter", 10m, "EUR");
                // The only CZK rate is 0.04, and only for 15.03.2024, the invoice date of the
                // templates.
                Query(s.Company, "INSERT INTO \"ORTT\" (\"RateDate\", \"Currency\", \"Rate\") VALUES (DATE '2024-03-15', 'CZK', 0.04)");

                Assert.Contains("Form opened: CALLAZA_FZVZP", s.Execute("menu CALLAZA_IS_VzoryPol"));
                string list = s.Execute("show CALLAZA_FZVZP");
                Assert.Contains("| Bolts to Germany |", list);
                Assert.DoesNotContain("another user", list);

                // The description filter keeps "Screws" and button 5 reloads the list. Template 3
                // also matches, but it is peter's, so only template 1 stays.
                s.Execute("set CALLAZA_FZVZP CALLAZA_EPOP Screws");
                s.Execute("press CALLAZA_FZVZP 5");
                list = s.Execute("show CALLAZA_FZVZP");
                // Row 1 holds template 1.
                Assert.Contains("1 | 1 | Screws to Germany |", list);
                Assert.DoesNotContain("Bolts", list);

                // Double-clicking row 1 opens the detail form of that template.
                Assert.Contains("Form opened: CALLAZA_FDVZP", s.Execute("dblclick CALLAZA_FZVZP CALLAZA_MVZP Col1 1"));
                Assert.Contains("CALLAZA_TPOP [extedit] = \"Screws to Germany\"", s.Execute("show CALLAZA_FDVZP"));
                s.Execute("set CALLAZA_FDVZP CALLAZA_ESUMF 5000");
                s.Execute("press CALLAZA_FDVZP 1");
                // 5000 CZK at the rate 0.04 gives 5000 × 0.04 = 200 as the statistical value, and
                // the invoice date does not change.
                Assert.Equal("5000|200|20240315", Amounts(s.Company, "00000001"));
                Assert.Contains("| Screws to Germany | 73181500 | 1 | D | DE | 5000 | CZK |", s.Execute("show CALLAZA_FZVZP"));

                // Queues Yes as the answer to the next question, so pressing 6 deletes the
                // template.
                s.Execute("answer 1");
                Assert.Contains("MessageBox: The template was deleted.", s.Execute("press CALLAZA_FDVZP 6"));
                Assert.Equal("0", Value(s.Company, "SELECT COUNT(*) FROM \"@CALLAZA_IHLA3\" WHERE Code = '00000001'"));
                Assert.DoesNotContain("Screws to Germany", s.Execute("show CALLAZA_FZVZP"));
            }
        }

        [Fact]
        public void ACurrencyWithoutARateOnTheInvoiceDateOpensTheRatesAndSavesNothingAndDeleteAsksFirst()
        {
            using (var s = TestSession.Start())
            {
                AddTemplate(s.Company, 1, "Screws to Germany", "1", "manager", 2500m, "CZK");
                Query(s.Company, "INSERT INTO \"ORTT\" (\"RateDate\", \"Currency\", \"Rate\") VALUES (DATE '2024-03-15', 'CZK', 0.04)");
                s.Execute("menu CALLAZA_IS_VzoryPol");
                s.Execute("dblclick CALLAZA_FZVZP CALLAZA_MVZP Col1 1");

                // No CZK rate exists for 16.03.2024, so the save must fail.
                s.Execute("set CALLAZA_FDVZP CALLAZA_EDATF 16.03.2024");
                // the client's exchange rates (menu 3333) come up for the missing rate
                Assert.Contains("Exchange Rates", s.Execute("press CALLAZA_FDVZP 1"));
                // The form stays in update mode and the row keeps its old values and date.
                Assert.Contains("mode=UPDATE", s.Execute("show CALLAZA_FDVZP"));
                Assert.Equal("2500|2500|20240315", Amounts(s.Company, "00000001"));

                // the question's default answer is No
                Assert.Contains("Do you want to delete this template? [1:Yes] [2:No] -> 2", s.Execute("press CALLAZA_FDVZP 6"));
                // The question was answered No, so the template and its form both remain.
                Assert.Equal("1", Value(s.Company, "SELECT COUNT(*) FROM \"@CALLAZA_IHLA3\""));
                Assert.Contains("CALLAZA_FDVZP", s.Execute("forms"));
            }
        }

        [Fact]
        public void OnACzechCompanyTheCzechTypeListsOnlyCzechTemplatesAndTheLocalCurrencyNeedsNoRate()
        {
            // Here CZK is the local currency.
            using (var s = TestSession.Start("CZ"))
            {
                AddTemplate(s.Company, 1, "Screws", "1", "manager", 100m, "EUR");
                AddTemplate(s.Company, 2, "Nuts", "2", "manager", 100m, "EUR");
                AddTemplate(s.Company, 3, "Washers", "Y", "manager", 2500m, "CZK");
                s.Execute("menu CALLAZA_IS_VzoryPol");

                // Chooses the Czech type, then 5 reloads the list, which shows only type "Y" and
                // hides types "1" and "2".
                s.Execute("press CALLAZA_FZVZP CALLAZA_OTYPY");
                s.Execute("press CALLAZA_FZVZP 5");
                string list = s.Execute("show CALLAZA_FZVZP");
                Assert.Contains("1 | 3 | Washers |", list);
                Assert.DoesNotContain("Screws", list);
                Assert.DoesNotContain("Nuts", list);

                s.Execute("dblclick CALLAZA_FZVZP CALLAZA_MVZP Col1 1");
                // The statistical value is labelled in the local currency.
                Assert.Contains("\"Statistical value (CZK)\"", s.Execute("show CALLAZA_FDVZP"));
                s.Execute("set CALLAZA_FDVZP CALLAZA_ESUMF 3000");
                s.Execute("press CALLAZA_FDVZP 1");
                // The local currency needs no rate, so the 3000 is stored unchanged as the
                // statistical value, for example 3000|3000, with no exchange-rate window.
                Assert.Equal("3000|3000|20240315", Amounts(s.Company, "00000003"));
            }
        }
    }
}
