// Declarations, part 3: the search CALLAZA_FVHLA and the list CALLAZA_FZHLA (menu CALLAZA_IS_Hlasenia), and
// the corrective declarations (menu CALLAZA_IS_OprHlasenie: the same search preset to sent declarations,
// the list on its pane of corrective declarations, the editor CALLAZA_FDOH), through the host on a company
// database seeded with reporting units, declarations and their lines.
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;
using static CALLAZA.INTRASTAT.Tests.Db;

namespace CALLAZA.INTRASTAT.Tests
{
    public class SearchTests
    {
        private static SAPbobsCOM.Recordset Query(TestSession s, string sql, params object[] values)
        {
            var recordset = (SAPbobsCOM.Recordset)s.Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            recordset.DoQuery(sql, values);
            return recordset;
        }

        private static void Unit(TestSession s, int id, string name, string forms)
        {
            Query(s, "INSERT INTO \"@CALLAZA_IOSJ\" (Code, Name, U_CALLAZA_OSJ, U_CALLAZA_NAZ, U_CALLAZA_DIC, U_CALLAZA_COJ, U_CALLAZA_PRIJ, U_CALLAZA_ODOS, U_CALLAZA_ZAST)"
                + " VALUES (@p0, @p0, @p1, @p2, '2020' || @p1, '000', @p3, @p3, 'N')", id.ToString("D8"), id, name, forms);
        }

        /// <summary>A declaration: ID, number, flow, month, year, kind (1 full, 2 simplified), function code,
        /// state (R in progress, O sent), reporting unit, the declaration it corrects (0: none).</summary>
        private static void Declaration(TestSession s, int id, int number, string flow, string month, int year, string kind, string fc, string state, int unit, int corrects = 0)
        {
            Query(s, "INSERT INTO \"@CALLAZA_IOHLA\" (Code, Name, U_CALLAZA_OHLA, U_CALLAZA_CISH, U_CALLAZA_TOK, U_CALLAZA_MES, U_CALLAZA_ROK, U_CALLAZA_ZJED,"
                + " U_CALLAZA_FC, U_CALLAZA_STAV, U_CALLAZA_OSJ, U_CALLAZA_OPR, U_CALLAZA_LC) VALUES (@p0, @p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, 'EUR')",
                id.ToString("D8"), id, number, flow, month, year, kind, fc, state, unit, corrects == 0 ? (object)null : corrects);
        }

        /// <summary>A line of a declaration: ID, declaration, line number, commodity code, amount (EUR);
        /// for a corrective declaration the line it corrects and whether it cancels it.</summary>
        private static void Line(TestSession s, int id, int declaration, int number, string code, decimal amount, int corrects = 0, string cancels = "N")
        {
            Query(s, "INSERT INTO \"@CALLAZA_IHLA1\" (Code, Name, U_CALLAZA_HLA1, U_CALLAZA_OHLA, U_CALLAZA_CISR, U_CALLAZA_KOD, U_CALLAZA_DSC, U_CALLAZA_CLST,"
                + " U_CALLAZA_SUMF, U_CALLAZA_CURR, U_CALLAZA_SUMS, U_CALLAZA_DATF, U_CALLAZA_OPR, U_CALLAZA_DEL)"
                + " VALUES (@p0, @p0, @p1, @p2, @p3, @p4, 'Goods', 'DE', @p5, 'EUR', @p5, DATE '2024-05-10', @p6, @p7)",
                id.ToString("D8"), id, declaration, number, code, amount, corrects == 0 ? (object)null : corrects, cancels);
        }

        /// <summary>Two SK units; declarations 1 (sent, two lines), 2 (in progress, no lines), 3 (sent, one
        /// line), 4 (simplified, sent), 5 (nil, sent), 6 (a sent declaration cancelling 3), 7 (a correction
        /// of 1 in progress).</summary>
        private static void Seed(TestSession s)
        {
            Unit(s, 1, "Alpha Ltd", "1");
            Unit(s, 2, "Beta Ltd", "1");
            Declaration(s, 1, 1, "D", "05", 2024, "1", "O", "O", 1);
            Declaration(s, 2, 1, "A", "05", 2024, "1", "O", "R", 1);
            Declaration(s, 3, 2, "D", "06", 2024, "1", "O", "O", 1);
            Declaration(s, 4, 1, "A", "06", 2024, "2", "O", "O", 2);
            Declaration(s, 5, 1, "D", "01", 2025, "1", "N", "O", 2);
            Declaration(s, 6, 3, "D", "06", 2024, "1", "D", "O", 1, 3);
            Declaration(s, 7, 2, "D", "05", 2024, "1", "M", "R", 1, 1);
            Line(s, 1, 1, 1, "84713000", 4500);
            Line(s, 2, 1, 2, "94033011", 1200);
            Line(s, 3, 3, 1, "84713000", 1800);
            Line(s, 4, 4, 1, "94033011", 600);
            Line(s, 5, 6, 1, "84713000", 1800, 3, "Y");
            Line(s, 6, 7, 1, "94033011", 1100, 2);
        }

        /// <summary>The declaration IDs (column Col1) of the list, by row.</summary>
        private static List<string> Listed(TestSession s)
        {
            var ids = new List<string>();
            foreach (Match m in Regex.Matches(s.Execute("show CALLAZA_FZHLA"), @"(?m)^ +\d+\*? \| \d+ \| (\d+) \|"))
                ids.Add(m.Groups[1].Value);
            return ids;
        }

        /// <summary>The list's row (1-based) of a declaration.</summary>
        private static string Row(TestSession s, string id)
        {
            return (Listed(s).IndexOf(id) + 1).ToString(CultureInfo.InvariantCulture);
        }

        private static string Search(TestSession s)
        {
            s.Execute("close CALLAZA_FZHLA");
            s.Execute("press CALLAZA_FVHLA 3");
            return string.Join(",", Listed(s));
        }

        [Fact]
        public void TheFiltersNarrowTheListAndADoubleClickOpensTheDeclarationInItsForm()
        {
            using (var s = TestSession.Start())
            {
                Seed(s);
                Assert.Contains("Form opened: CALLAZA_FVHLA_1 CALLAZA_FVHLA", s.Execute("menu CALLAZA_IS_Hlasenia"));
                Assert.Contains("CALLAZA_COSJ [combo_box] = \"\" {, 1=Alpha Ltd, 2=Beta Ltd}", s.Execute("show CALLAZA_FVHLA"));
                Assert.Contains("Form opened: CALLAZA_FZHLA_2 CALLAZA_FZHLA", s.Execute("press CALLAZA_FVHLA 3"));
                var all = Listed(s);
                all.Sort();
                Assert.Equal("1,2,3,4,5,6,7", string.Join(",", all));

                s.Execute("select CALLAZA_FVHLA CALLAZA_CMES 05");
                s.Execute("select CALLAZA_FVHLA CALLAZA_CROK 2024");
                s.Execute("press CALLAZA_FVHLA CALLAZA_OODO");
                Assert.Equal("7", string.Join(",", SearchSorted(s, "press CALLAZA_FVHLA CALLAZA_HOPR")));
                s.Execute("press CALLAZA_FVHLA CALLAZA_HOPR");
                Assert.Equal("1,7", string.Join(",", SearchSorted(s, "set CALLAZA_FVHLA CALLAZA_ECISH ")));
                Assert.Equal("1", string.Join(",", SearchSorted(s, "press CALLAZA_FVHLA CALLAZA_ODOS")));
                s.Execute("set CALLAZA_FVHLA CALLAZA_ECISH 2");
                Assert.Equal("", Search(s));
                // a number typed wrong finds nothing
                s.Execute("set CALLAZA_FVHLA CALLAZA_ECISH 1x");
                Assert.Equal("", Search(s));

                s.Execute("set CALLAZA_FVHLA CALLAZA_ECISH ");
                s.Execute("select CALLAZA_FVHLA CALLAZA_CMES ");
                s.Execute("select CALLAZA_FVHLA CALLAZA_COSJ 2");
                s.Execute("press CALLAZA_FVHLA CALLAZA_OPRI");
                Assert.Equal("4", Search(s));
                string list = s.Execute("show CALLAZA_FZHLA");
                Assert.Contains("| 4 | 1 | 06/2024 | Beta Ltd | Arrivals | 1 | Y | Sent | Y | O |", list);

                // a double click on the title row opens nothing; on a row, the declaration in its form
                Assert.Equal("", s.Execute("dblclick CALLAZA_FZHLA CALLAZA_MHLA Col1 0"));
                Assert.Contains("Form opened: CALLAZA_FDHLZ_", s.Execute("dblclick CALLAZA_FZHLA CALLAZA_MHLA Col1 1"));
                Assert.Contains("CALLAZA_EOHLA@ [edit] = \"4\"", s.Execute("show CALLAZA_FDHLZ"));
                s.Execute("close CALLAZA_FDHLZ");

                s.Execute("select CALLAZA_FVHLA CALLAZA_COSJ 1");
                s.Execute("press CALLAZA_FVHLA CALLAZA_OODO");
                s.Execute("select CALLAZA_FVHLA CALLAZA_CMES 06");
                Assert.Equal("3,6", string.Join(",", SearchSorted(s, "press CALLAZA_FVHLA CALLAZA_ODOS")));
                Assert.Contains("Form opened: CALLAZA_FDHLU_", s.Execute("dblclick CALLAZA_FZHLA CALLAZA_MHLA Col1 " + Row(s, "3")));
                Assert.Contains("CALLAZA_EOHLA@ [edit] = \"3\"", s.Execute("show CALLAZA_FDHLU"));
            }
        }

        /// <summary>Runs a command on the search, then searches; the IDs found, sorted.</summary>
        private static List<string> SearchSorted(TestSession s, string command)
        {
            s.Execute(command);
            var ids = new List<string>(Search(s).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
            ids.Sort();
            return ids;
        }

        [Fact]
        public void ACorrectionStartsFromASentDeclarationInTheEditorOfItsFormatAndEndsAtTheMissingProcedure()
        {
            using (var s = TestSession.Start())
            {
                Seed(s);
                s.Execute("menu CALLAZA_IS_OprHlasenie");
                string search = s.Execute("show CALLAZA_FVHLA");
                Assert.Contains("CALLAZA_OROZ [option_button] ( ) \"In progress\" disabled", search);
                Assert.Matches("CALLAZA_ODOS \\[option_button\\] \\(o\\) \"Sent\"\r?\n", search);
                Assert.Contains("CALLAZA_OVS [option_button] ( ) \"All\" disabled", search);
                Assert.Contains("CALLAZA_HOPR [check_box] [ ] \"Corrective declarations only\" disabled", search);

                s.Execute("press CALLAZA_FVHLA 3");
                Assert.Contains("mode=OK pane=5", s.Execute("show CALLAZA_FZHLA"));
                var sent = Listed(s);
                sent.Sort();
                Assert.Equal("1,3,4,5,6", string.Join(",", sent));

                // the button before a declaration is chosen
                Assert.Contains("MessageBox: Choose the declaration to correct in the list first.", s.Execute("press CALLAZA_FZHLA 5"));
                // a declaration that cancels another one is no more to correct
                s.Execute("click CALLAZA_FZHLA CALLAZA_MHLA Col1 " + Row(s, "6"));
                Assert.Contains("MessageBox: This declaration cannot be corrected", s.Execute("press CALLAZA_FZHLA 5"));

                s.Execute("click CALLAZA_FZHLA CALLAZA_MHLA Col1 " + Row(s, "1"));
                Assert.Contains("Form opened: CALLAZA_FDOH_", s.Execute("press CALLAZA_FZHLA 5"));
                string editor = s.Execute("show CALLAZA_FDOH");
                Assert.Contains("mode=OK pane=1", editor);
                Assert.Contains("CALLAZA_EIDPH [edit] = \"1\"", editor);
                Assert.Contains("CALLAZA_TPH [extedit] = \"Declaration 1, period 05/2024, reporting unit Alpha Ltd, flow dispatches\"", editor);
                Assert.Contains("    1 | 1 | 1 | 1 | 84713000 | Goods | 4500 | EUR | 4500 | 10.05.24 | DE |", editor);
                Assert.Contains("    2 | 2 | 2 | 2 | 94033011 | Goods | 1200 | EUR | 1200 | 10.05.24 | DE |", editor);

                // line 2 is corrected in declaration 7 already, which is not sent yet
                s.Execute("click CALLAZA_FDOH CALLAZA_MPHU Col1 2");
                Assert.Contains("MessageBox: The line is being corrected in the corrective declaration 2 (ID 7), which has not been sent yet",
                    s.Execute("press CALLAZA_FDOH 5"));
                s.Execute("click CALLAZA_FDOH CALLAZA_MPHU Col1 1");
                string correct = s.Execute("press CALLAZA_FDOH 5");
                Assert.Contains("MessageBox: Stored procedure sp_CALLAZA_IS_OpravneHlasenie does not exist.", correct);
                Assert.Equal("7", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IOHLA\""));

                // a simplified declaration is corrected on the editor's second pane
                s.Execute("click CALLAZA_FZHLA CALLAZA_MHLA Col1 " + Row(s, "4"));
                s.Execute("press CALLAZA_FZHLA 5");
                editor = s.Execute("show CALLAZA_FDOH");
                Assert.Contains("mode=OK pane=2", editor);
                Assert.Contains("    1 | 1 | 4 | 1 | 94033011 | 600 | EUR | 600 | 10.05.24 | DE", editor);
            }
        }
    }
}
