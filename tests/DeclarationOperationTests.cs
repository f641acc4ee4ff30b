// Declarations, operations: the import of document lines (CALLAZA_FZDOK, button 11 of the declaration), the
// accumulation (6), undoing it (13), the check (CALLAZA_BTST, its results in CALLAZA_FDKON) and the deletion
// (7), in the processing modes of the declaration's combo box CALLAZA_CSH (S standard, P bulk, H "X") or of
// the option dialog CALLAZA_FDGET (simplified declaration), through the host. Each operation ends in the
// call of its stored procedure, which is not in the company database (the procedures are not part of this
// work): the outcome is the code's own error message, with the declaration's lock flag back to its state.
// The reporting unit, the user settings and the declarations are seeded with INSERTs; a declaration is
// opened from the declaration list (TestSession.OpenDeclaration).
using System.Globalization;
using Xunit;
using static CALLAZA.INTRASTAT.Tests.Db;

namespace CALLAZA.INTRASTAT.Tests
{
    public class DeclarationOperationTests
    {
        /// <summary>Reporting unit 1 (full declarations), the user settings of manager.</summary>
        private static void Seed(TestSession s)
        {
            Run(s, "INSERT INTO \"@CALLAZA_IOSJ\" (Code, Name, U_CALLAZA_OSJ, U_CALLAZA_NAZ, U_CALLAZA_DIC, U_CALLAZA_ODOS, U_CALLAZA_PRIJ, U_CALLAZA_ZAST, U_CALLAZA_DAS)"
                + " VALUES ('00000001', '00000001', 1, 'Unit', '2020123401', '1', '1', 'N', DATE '2010-01-01')");
            Run(s, "INSERT INTO \"@CALLAZA_IOKO\" (Code, Name, U_CALLAZA_OKO, U_CALLAZA_MENO, U_CALLAZA_PRIE, U_CALLAZA_DAS) VALUES ('00000001', '00000001', 1, 'Jana', 'Nová', DATE '2010-01-01')");
            Run(s, "INSERT INTO \"@CALLAZA_IONAS\" (Code, Name, U_CALLAZA_ONAS, U_CALLAZA_USER, U_CALLAZA_OSJ, U_CALLAZA_OKO) VALUES ('00000001', '00000001', 1, 'manager', 1, 1)");
        }

        /// <summary>A declaration of unit 1 in progress (type 1 full or 2 simplified; flow; period), not blocked.</summary>
        private static void Declaration(TestSession s, int id, string type, string flow, string month, int year)
        {
            Run(s, "INSERT INTO \"@CALLAZA_IOHLA\" (Code, Name, U_CALLAZA_OHLA, U_CALLAZA_CISH, U_CALLAZA_TOK, U_CALLAZA_MES, U_CALLAZA_ROK, U_CALLAZA_ZJED, U_CALLAZA_FC, U_CALLAZA_STAV,"
                + " U_CALLAZA_OSJ, U_CALLAZA_OKO, U_CALLAZA_USER, U_CALLAZA_BLK, U_CALLAZA_BULK, U_CALLAZA_LC)"
                + " VALUES (@p0, @p0, @p1, 1, @p2, @p3, @p4, @p5, 'O', 'R', 1, 1, 'manager', 'N', 'N', 'EUR')", id.ToString("D8"), id, flow, month, year, type);
        }

        /// <summary>Items first .. last of a declaration (accumulated Y/N).</summary>
        private static void Items(TestSession s, int declaration, int first, int last, string accumulated = "N")
        {
            Run(s, "INSERT INTO \"@CALLAZA_IHLA1\" (Code, Name, U_CALLAZA_HLA1, U_CALLAZA_OHLA, U_CALLAZA_CISR, U_CALLAZA_KOD, U_CALLAZA_CLST, U_CALLAZA_HMOT, U_CALLAZA_SUMF,"
                + " U_CALLAZA_CURR, U_CALLAZA_SUMS, U_CALLAZA_KUM) SELECT LPAD(CAST(n AS VARCHAR(8)), 8, '0'), LPAD(CAST(n AS VARCHAR(8)), 8, '0'), n, @p0, n, '84713000', 'DE', 10, 500,"
                + " 'EUR', 500, @p3 FROM generate_series(@p1, @p2) AS n", declaration, first, last, accumulated);
        }

        private static void Open(TestSession s, int id)
        {
            s.OpenDeclaration(id);
        }

        private static string Blocked(TestSession s, int id)
        {
            return Value(s, "SELECT U_CALLAZA_BLK FROM \"@CALLAZA_IOHLA\" WHERE U_CALLAZA_OHLA = @p0", id);
        }

        private const string Missing = "does not exist in the company database: the job cannot run.";

        // Job: the import of document lines. Mode S blocks the declaration and opens the list of documents,
        // whose types are those of the declaration's flow; the documents and their lines come from a
        // procedure; the demo limit guards the import; closing the list unblocks the declaration. Modes P
        // and H (and the bulk mode of the simplified declaration's option dialog) check for their procedure
        // and unblock the declaration.
        [Fact]
        public void TheImportListsTheDocumentTypesOfTheFlowEndsInTheProcedureErrorAndUnblocksTheDeclaration()
        {
            using (var s = TestSession.Start())
            {
                Seed(s);
                Declaration(s, 1, "1", "D", "03", 2024);
                Items(s, 1, 1, 1);
                Declaration(s, 2, "1", "A", "03", 2024);
                Declaration(s, 3, "2", "A", "03", 2014);

                Open(s, 1);
                s.Execute("select CALLAZA_FDHLU CALLAZA_CSH S");
                string output = s.Execute("press CALLAZA_FDHLU 11");
                Assert.Contains("Form opened: CALLAZA_FZDOK", output);
                Assert.Contains("MessageBox: CALLAZA_ERRORStored procedure sp_CALLAZA_IS_DokladyPolozky does not exist.", output);
                Assert.Equal("Y", Blocked(s, 1));
                Assert.Contains("CALLAZA_CTYP [combo_box] = \"XX - all documents\" {, XX=XX - all documents, FA=FA - A/R invoices, DO=DO - deliveries,"
                    + " VP=VP - goods returns, DN=DN - A/P credit memos}", s.Execute("show CALLAZA_FZDOK"));
                Assert.Contains("MessageBox: CALLAZA_ERRORStored procedure sp_CALLAZA_IS_DokladyPolozky does not exist.", s.Execute("select CALLAZA_FZDOK CALLAZA_CTYP FA"));
                // no line listed, none chosen: nothing to import
                Assert.DoesNotContain("MessageBox", s.Execute("press CALLAZA_FZDOK 3"));
                s.Execute("close CALLAZA_FZDOK");
                Assert.Equal("N", Blocked(s, 1));
                Assert.Contains("CALLAZA_EBLK [edit] = \"N\"", s.Execute("show CALLAZA_FDHLU"));

                s.Execute("select CALLAZA_FDHLU CALLAZA_CSH H");
                Assert.Contains("The stored procedure sp_CALLAZA_IS_ImportPoloziekX " + Missing, s.Execute("press CALLAZA_FDHLU 11"));
                Assert.Equal("N", Blocked(s, 1));
                s.Execute("close CALLAZA_FDHLU");

                // an arrival lists the types of arrivals; with the demo limit of lines reached nothing is imported
                Items(s, 1, 2, 20);
                Open(s, 2);
                s.Execute("select CALLAZA_FDHLU CALLAZA_CSH S");
                s.Execute("press CALLAZA_FDHLU 11");
                Assert.Contains("{, XX=XX - all documents, DF=DF - A/P invoices, PR=PR - goods receipt POs, VD=VD - returns, OD=OD - A/R credit memos}", s.Execute("show CALLAZA_FZDOK"));
                Assert.Contains("MessageBox: Demo version: the declarations may hold at most 20 lines in all.", s.Execute("press CALLAZA_FZDOK 3"));
                s.Execute("close CALLAZA_FZDOK");
                Assert.Equal("N", Blocked(s, 2));
                s.Execute("close CALLAZA_FDHLU");

                // the simplified declaration asks for the mode in its option dialog
                Open(s, 3);
                s.Execute("press CALLAZA_FDHLZ 11");
                s.Execute("press CALLAZA_FDGET CALLAZA_OTI2");
                Assert.Contains("The stored procedure sp_CALLAZA_IS_DokladyPolozky " + Missing, s.Execute("press CALLAZA_FDGET CALLAZA_BDO"));
                // the bulk import leaves the declaration blocked when its procedure is missing
                Assert.Equal("Y", Blocked(s, 3));
                Assert.Equal("20", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IHLA1\""));
            }
        }

        // Job: the import of document lines into a simplified declaration: option 1 of its option dialog
        // blocks the declaration and opens the list of documents with the types of its flow; closing the list
        // unblocks it.
        [Fact]
        public void TheSimplifiedDeclarationOpensTheImportListOfItsFlowAndClosingItUnblocksTheDeclaration()
        {
            using (var s = TestSession.Start())
            {
                Seed(s);
                Declaration(s, 3, "2", "A", "03", 2014);
                Open(s, 3);
                s.Execute("press CALLAZA_FDHLZ 11");
                s.Execute("press CALLAZA_FDGET CALLAZA_OTI1");
                string output = s.Execute("press CALLAZA_FDGET CALLAZA_BDO");
                Assert.Contains("Form opened: CALLAZA_FZDOK", output);
                Assert.DoesNotContain("Object reference", output);
                Assert.Equal("Y", Blocked(s, 3));
                Assert.Contains("{, XX=XX - all documents, DF=DF - A/P invoices, PR=PR - goods receipt POs, VD=VD - returns, OD=OD - A/R credit memos}", s.Execute("show CALLAZA_FZDOK"));
                s.Execute("close CALLAZA_FZDOK");
                Assert.Equal("N", Blocked(s, 3));
            }
        }

        // Jobs: accumulating the items, undoing it, checking them and deleting the declaration, in the three
        // modes; none of them blocks the declaration or changes its items. Without a mode the code asks for
        // one; an accumulated declaration is not deleted.
        [Fact]
        public void AccumulatingUndoingCheckingAndDeletingEndInTheProcedureErrorAndLeaveTheDeclaration()
        {
            using (var s = TestSession.Start())
            {
                Seed(s);
                Declaration(s, 1, "1", "D", "03", 2024);
                Items(s, 1, 1, 2);
                Open(s, 1);

                Assert.Contains("MessageBox: Choose how the accumulation is to run (processing mode).", s.Execute("press CALLAZA_FDHLU 6"));
                string[][] expected =
                {
                    new[] { "S", "Stored procedure sp_CALLAZA_IS_KumulaciaPoloziekHlasenia does not exist.", "Stored procedure sp_CALLAZA_IS_KontrolaPoloziek does not exist." },
                    new[] { "P", "The stored procedure sp_CALLAZA_IS_KumulaciaPoloziekHlasenia " + Missing, "The stored procedure sp_CALLAZA_IS_KontrolaPoloziek " + Missing },
                    new[] { "H", "Stored procedure sp_CALLAZA_IS_KumulaciaHlaseniaX does not exist.", "Stored procedure sp_CALLAZA_IS_KontrolaPoloziekX does not exist." },
                };
                foreach (string[] mode in expected)
                {
                    s.Execute("select CALLAZA_FDHLU CALLAZA_CSH " + mode[0]);
                    s.Execute("answer 1");
                    string output = s.Execute("press CALLAZA_FDHLU 6");
                    Assert.Contains("MessageBox: Do you want to accumulate the items of the declaration?", output);
                    Assert.Contains(mode[1], output);
                    Assert.Contains(mode[2], s.Execute("press CALLAZA_FDHLU CALLAZA_BTST"));
                    Assert.Equal("N", Blocked(s, 1));
                }
                s.Execute("answer 1");
                string deleted = s.Execute("press CALLAZA_FDHLU 7");
                Assert.Contains("MessageBox: Do you want to delete the declaration with all its items?", deleted);
                Assert.Contains("MessageBox: Stored procedure sp_CALLAZA_IS_VymazanieHlaseniaX does not exist.", deleted);
                Assert.DoesNotContain("Form closed", deleted);
                Assert.Equal("1|N|2", Value(s, "SELECT COUNT(*) || '|' || MAX(U_CALLAZA_BLK) || '|' || (SELECT COUNT(*) FROM \"@CALLAZA_IHLA1\" WHERE U_CALLAZA_KUM = 'N') FROM \"@CALLAZA_IOHLA\""));
                s.Execute("close CALLAZA_FDHLU");

                Run(s, "UPDATE \"@CALLAZA_IHLA1\" SET U_CALLAZA_KUM = 'Y'");
                Open(s, 1);
                Assert.Contains("MessageBox: The items of the declaration are accumulated: undo the accumulation before deleting the declaration.", s.Execute("press CALLAZA_FDHLU 7"));
                string[][] undo =
                {
                    new[] { "S", "Stored procedure sp_CALLAZA_IS_OdKumulaciaPoloziekHlasenia does not exist." },
                    new[] { "P", "The stored procedure sp_CALLAZA_IS_OdKumulaciaPoloziekHlasenia " + Missing },
                    new[] { "H", "Stored procedure sp_CALLAZA_IS_OdkumulaciaHlaseniaX does not exist." },
                };
                foreach (string[] mode in undo)
                {
                    s.Execute("select CALLAZA_FDHLU CALLAZA_CSH " + mode[0]);
                    Assert.Contains(mode[1], s.Execute("press CALLAZA_FDHLU 13"));
                }
                Assert.Equal("N|2", Value(s, "SELECT MAX(U_CALLAZA_BLK) || '|' || (SELECT COUNT(*) FROM \"@CALLAZA_IHLA1\" WHERE U_CALLAZA_KUM = 'Y') FROM \"@CALLAZA_IOHLA\""));
            }
        }

        // The results of a check: the faults the check found, opened as the check opens them
        // (CALLAZA_Bussiness.CALLAZA_m_ExecuteSP_KontrolaPoloziek: the form, then its rows from the check's
        // result); the document of a fault (its short name FA, DO ... and number) opens from its link by
        // its DocEntry.
        [Fact]
        public void TheCheckResultsListTheFaultsAndOpenTheirDocuments()
        {
            using (var s = TestSession.Start())
            {
                var faults = new System.Data.DataTable();
                foreach (string column in new[] { "S_CISR", "S_TYPCH", "S_POPCH", "S_KOD", "S_DOKL", "S_DOCE" }) faults.Columns.Add(column);
                faults.Rows.Add("1", "CH", "The commodity code is not in the customs tariff.", "84713099", "FA1001", "7");
                faults.Rows.Add("2", "UP", "The net mass is unusually high.", "85171300", "DO501", "3");
                faults.Rows.Add("3", "UP", "The partner's VAT ID is empty.", "85171300", "XY77", "9");
                s.Segment.CALLAZA_m_CreateForm("CALLAZA_FDKON", s.Segment.CALLAZA_p_Bussiness);
                s.Segment.CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_GlobalVars.callaza_glo_FDKON, "CALLAZA_MKON", faults);

                string form = s.Execute("show CALLAZA_FDKON");
                // the document's DocEntry (Col5_1) is a hidden column
                Assert.Contains("1 | 1 | 1 | CH | The commodity code is not in the customs tariff. | 84713099 | FA1001\n", form.Replace("\r", ""));
                Assert.Contains("2 | 2 | 2 | UP | The net mass is unusually high. | 85171300 | DO501\n", form.Replace("\r", ""));
                string output = s.Execute("press CALLAZA_FDKON CALLAZA_MKON Col5 1");
                Assert.Contains("Link: object 13 key 7", output);
                Assert.Contains("CALLAZA_EDEB [edit] = \"7\"", s.Execute("show CALLAZA_FDKON"));
                Assert.Contains("Link: object 15 key 3", s.Execute("press CALLAZA_FDKON CALLAZA_MKON Col5 2"));
                // a document of a kind the code does not know is not opened
                Assert.DoesNotContain("key 9", s.Execute("press CALLAZA_FDKON CALLAZA_MKON Col5 3"));
            }
        }
    }
}
