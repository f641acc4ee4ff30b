/*
 * Tests the code-list import form CALLAZA_FDIC and the commodity-code change form CALLAZA_FDACS by
 * sending text commands to a TestSession and checking both the text the session returns and the
 * database rows. Each test starts its own session in a using block. Tables are seeded with SQL
 * before a form is opened through its menu command. ExecuteAndWaitFor is used wherever a result
 * appears only after work finishes, such as a message box or a dialog. Temporary code-list files
 * are written to the temp folder and deleted in finally blocks, so a failed assertion still
 * removes them.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using static CALLAZA.INTRASTAT.Tests.Db;

namespace CALLAZA.INTRASTAT.Tests
{
    /// <summary>The import of code lists (CALLAZA_FDIC) and the change of invalid commodity codes (CALLAZA_FDACS).</summary>
    public class FdicFdacsTests
    {
        /// <summary>
        /// The two message-box texts that end an import: a test waits on one of them before it
        /// checks the tables or the next message.
        /// </summary>
        private const string Imported = "MessageBox: The code lists were imported.";
        private const string Failed = "MessageBox: The import of the code lists failed.";

        /// <summary>
        /// The sample Slovak code-list file in the segment's code-list directory; the negative test
        /// copies and edits it.
        /// </summary>
        private static string SampleCodeList(TestSession s) => Path.Combine(s.Segment.CALLAZA_p_CodeListDirectoryPath, "CodeList_SK.xml");

        /// <summary>
        /// Imports through the file dialog, then checks the row counts of four tables, sample
        /// values, the version stored under 'IS' and the newest log file.
        /// </summary>
        [Fact]
        public void ImportsTheCodeListFileChosenInTheDialogIntoTheCodeListTablesAndWritesItsLog()
        {
            var settings = TestSession.Settings();
            // Presetting DialogPath makes the host's file dialog return this file as if the user
            // had picked it.
            settings.DialogPath = Path.Combine(settings.RootDirectory, "CodeList", "CodeList_SK.xml");
            using (var s = TestSession.Start(settings))
            {
                s.Execute("menu CALLAZA_IS_ImportCL");
                // Pressing the browse button opens the dialog; the wait ends on the key text the
                // host records after the dialog.
                string dialog = s.ExecuteAndWaitFor("press CALLAZA_FDIC CALLAZA_BC", "Keys: {END}");
                // The dialog opens in the segment's code-list directory, and the chosen path is
                // copied into the CALLAZA_EC edit.
                Assert.Contains("Dialog (file): Choose the code-list file [" + s.Segment.CALLAZA_p_CodeListDirectoryPath, dialog);
                Assert.Contains("CALLAZA_EC [edit] = \"" + settings.DialogPath + "\"", s.Execute("show CALLAZA_FDIC"));

                s.ExecuteAndWaitFor("press CALLAZA_FDIC 3", Imported);

                // These counts are what the sample file holds: for example, 15 commodity codes,
                // which the log also reports as "INSERT @CALLAZA_IOCS (15) OK".
                Assert.Equal("5", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IOMJ\""));
                Assert.Equal("6", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IODO\""));
                Assert.Equal("8", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IORG\""));
                Assert.Equal("15", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IOCS\""));
                // 85171200 carries an end date, which is what later makes it an invalid code in
                // the FDACS tests.
                Assert.Equal("2021-12-31", Value(s, "SELECT TO_CHAR(U_CALLAZA_DAE, 'YYYY-MM-DD') FROM \"@CALLAZA_IOCS\" WHERE U_CALLAZA_NMC = '85171200'"));
                Assert.Equal("Smartfóny", Value(s, "SELECT U_CALLAZA_NAZ FROM \"@CALLAZA_IOCS\" WHERE U_CALLAZA_NMC = '85171300'"));
                // The code-list version from the file is stored in the 'IS' row of
                // "@CALLAZA_SEGM88".
                Assert.Equal("1.0.0", Value(s, "SELECT U_CL FROM \"@CALLAZA_SEGM88\" WHERE Code = 'IS'"));

                // Several FDIC_IS logs can exist in the reports directory, so the newest one by
                // write time is taken as this run's log.
                string log = new DirectoryInfo(s.MainAddOn.CALLAZA_p_ReportsDirectoryPath).GetFiles("FDIC_IS_*.log")
                    .OrderByDescending(f => f.LastWriteTimeUtc).First().FullName;
                string text = File.ReadAllText(log);
                Assert.Contains("Localization         = SK", text);
                Assert.Contains("Database             = " + settings.DbName, text);
                Assert.Contains("INSERT @CALLAZA_IOCS (15) OK", text);
                Assert.Contains("The code lists were imported.", text);

                // the button is OK now: it closes the form
                Assert.Contains("Form closed: CALLAZA_FDIC_1", s.Execute("press CALLAZA_FDIC 3"));
            }
        }

        /// <summary>
        /// Checks the refusal paths: no file, a file for another country and a file with only a
        /// header; also checks that importing twice replaces earlier rows instead of adding to
        /// them.
        /// </summary>
        [Fact]
        public void RefusesAMissingFileAndAFileOfAnotherCountryAndAnImportAgainReplacesTheRowsOfTheFormer()
        {
            using (var s = TestSession.Start())
            {
                // A random name in the temp folder gives a path that cannot exist.
                string missing = Path.Combine(Path.GetTempPath(), "no_code_list_" + Guid.NewGuid().ToString("N") + ".xml");
                s.Execute("menu CALLAZA_IS_ImportCL");
                s.Execute("set CALLAZA_FDIC CALLAZA_EC " + missing);
                // A missing file produces two messages before the failure message: the path that
                // was not found, then the general refusal.
                string shown = s.ExecuteAndWaitFor("press CALLAZA_FDIC 3", Failed);
                Assert.Contains("MessageBox: The code-list file does not exist:\r\n" + missing, shown);
                Assert.Contains("MessageBox: INTRASTAT: the code lists cannot be imported from this file.", shown);
                // Every attempt ends with a second press of button 3 before the menu opens the
                // form again.
                s.Execute("press CALLAZA_FDIC 3");

                string czech = Path.Combine(Path.GetTempPath(), "code_list_cz_" + Guid.NewGuid().ToString("N") + ".xml");
                // The sample file is copied with its country code CLC changed from SK to CZ, so
                // the file differs from the sample only in its localization.
                File.WriteAllText(czech, File.ReadAllText(SampleCodeList(s)).Replace("<CLC>SK</CLC>", "<CLC>CZ</CLC>"));
                try
                {
                    s.Execute("menu CALLAZA_IS_ImportCL");
                    s.Execute("set CALLAZA_FDIC CALLAZA_EC " + czech);
                    shown = s.ExecuteAndWaitFor("press CALLAZA_FDIC 3", Failed);
                    Assert.Contains("MessageBox: The code-list file is meant for another country (localization) than the company's:\r\n" + czech, shown);
                    // After the refused file, the commodity-code table of this new session is
                    // still empty, so nothing from that file was written.
                    Assert.Equal("0", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IOCS\""));
                    s.Execute("press CALLAZA_FDIC 3");
                }
                finally
                {
                    File.Delete(czech);
                }

                // a row that no code list brought stays; the rows of the former import are replaced
                Run(s, "INSERT INTO \"@CALLAZA_IOMJ\" (Code, Name, U_CALLAZA_KOD, U_CALLAZA_NAZ) VALUES ('00000100', 'own', 'own', 'Own unit')");
                // Two imports of the same file: if the second one added rows, the count would be
                // 11 (5 + 5 + 1) rather than 6.
                for (int i = 1; i <= 2; i++)
                {
                    s.Execute("menu CALLAZA_IS_ImportCL");
                    s.Execute("set CALLAZA_FDIC CALLAZA_EC " + SampleCodeList(s));
                    s.ExecuteAndWaitFor("press CALLAZA_FDIC 3", Imported);
                    s.Execute("press CALLAZA_FDIC 3");
                }
                // 6 = the 5 unit rows from the file plus the row inserted by hand just before.
                Assert.Equal("6", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IOMJ\""));
                Assert.Equal("1", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IOMJ\" WHERE U_CALLAZA_KOD = 'own'"));

                // a file without the list of its code lists is refused and the imported rows stay
                string headerOnly = Path.Combine(Path.GetTempPath(), "code_list_header_" + Guid.NewGuid().ToString("N") + ".xml");
                // The file has the header that names the country and version but no code lists, so
                // the import fails.
                File.WriteAllText(headerOnly, "<CodeListFile><CodeList><CLC>SK</CLC><Version>1.0.0</Version></CodeList></CodeListFile>");
                try
                {
                    s.Execute("menu CALLAZA_IS_ImportCL");
                    s.Execute("set CALLAZA_FDIC CALLAZA_EC " + headerOnly);
                    shown = s.ExecuteAndWaitFor("press CALLAZA_FDIC 3", Failed);
                    Assert.Contains("MessageBox: INTRASTAT: the code lists cannot be imported from this file.", shown);
                    // The 15 commodity codes from the earlier import are still there after the
                    // failed import.
                    Assert.Equal("15", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IOCS\""));
                    s.Execute("press CALLAZA_FDIC 3");
                }
                finally
                {
                    File.Delete(headerOnly);
                }
            }
        }

        /// <summary>Commodity codes: 85171200 ended in 2021, 85171300 and 84713000 are valid.</summary>
        private static void SeedCommodityCodes(TestSession s)
        {
            // The rows are inserted straight into "@CALLAZA_IOCS"; only 85171200 has an end date,
            // and 99999999, used by an item below, has no row.
            Run(s, "INSERT INTO \"@CALLAZA_IOCS\" (Code, Name, U_CALLAZA_NMC, U_CALLAZA_MJ, U_CALLAZA_NAZ, U_CALLAZA_DAS, U_CALLAZA_DAE) VALUES "
                + "('00000001', '85171200', '85171200', 'ks', 'Mobile phones', '2007-01-01', '2021-12-31'), "
                + "('00000002', '85171300', '85171300', 'ks', 'Smartphones', '2022-01-01', NULL), "
                + "('00000003', '84713000', '84713000', 'ks', 'Portable computers', '2022-01-01', NULL)");
        }

        /// <summary>
        /// Counts invalid codes in items, document lines and declaration lines, lists the items
        /// that use one code, and tries a replacement that leaves the item unchanged.
        /// </summary>
        [Fact]
        public void CountsTheUsesOfInvalidCodesListsTheItemsOfOneAndEndsTheReplaceInTheMissingProcedure()
        {
            using (var s = TestSession.Start())
            {
                SeedCommodityCodes(s);
                // PHONE1 and PHONE2 use the ended code and GADGET uses a code with no row, so
                // three items are invalid; NOTEBOOK uses a valid code.
                Run(s, "INSERT INTO \"OITM\" (\"ItemCode\", \"ItemName\", U_CALLAZA_KOD) VALUES ('PHONE1', 'Phone one', '85171200'), "
                    + "('PHONE2', 'Phone two', '85171200'), ('GADGET', 'Gadget', '99999999'), ('NOTEBOOK', 'Notebook', '84713000')");
                Run(s, "INSERT INTO \"INV1\" (\"DocEntry\", \"LineNum\", U_CALLAZA_KOD) VALUES (1, 0, '85171200'), (1, 1, '84713000')");
                // an open declaration and a sent one, each with a line of the old code
                Run(s, "INSERT INTO \"@CALLAZA_IOHLA\" (Code, Name, U_CALLAZA_OHLA, U_CALLAZA_STAV) VALUES ('00000001', '00000001', 1, 'R'), ('00000002', '00000002', 2, 'O')");
                Run(s, "INSERT INTO \"@CALLAZA_IHLA1\" (Code, Name, U_CALLAZA_HLA1, U_CALLAZA_OHLA, U_CALLAZA_KOD) VALUES ('00000001', '00000001', 1, 1, '85171200'), ('00000002', '00000002', 2, 2, '85171200')");

                Assert.Contains("Form opened: CALLAZA_FDACS_1", s.Execute("menu CALLAZA_IS_ModifyCS"));
                string form = s.Execute("show CALLAZA_FDACS");
                // ESK 3 counts the three invalid items, EDOC 1 counts the invoice line with
                // 85171200 only, and ENH 1 counts one of the two declaration lines.
                Assert.Contains("CALLAZA_ESK [edit] = \"3\"", form);
                Assert.Contains("CALLAZA_EDOC [edit] = \"1\"", form);
                Assert.Contains("CALLAZA_ENH [edit] = \"1\"", form);
                // the other uses wait until no item holds an invalid code
                Assert.Contains("error: Item CALLAZA_NDOC is disabled.", s.Execute("press CALLAZA_FDACS CALLAZA_NDOC"));

                // Pane 2 lists one row per invalid code with its number of items: 85171200 with 2
                // and 99999999 with 1, which has no name because the code is not in the table.
                s.Execute("press CALLAZA_FDACS CALLAZA_NSK");
                form = s.Execute("show CALLAZA_FDACS");
                Assert.Contains("pane=2", form);
                Assert.Contains("1 | 1 | 85171200 | 2 |  |  | Mobile phones", form);
                Assert.Contains("2 | 2 | 99999999 | 1 |  |  | ", form);

                // The link in Col1 of row 1 switches to pane 3 with the items that use that row's
                // code.
                s.Execute("press CALLAZA_FDACS CALLAZA_MSK Col1 1");
                form = s.Execute("show CALLAZA_FDACS");
                Assert.Contains("CALLAZA_L3 [static] \"Items with the commodity code 85171200\" pane=3", form);
                Assert.Contains("1 | 1 | PHONE1 | Phone one", form);
                Assert.Contains("2 | 2 | PHONE2 | Phone two", form);
                Assert.DoesNotContain("NOTEBOOK", form);

                // Back in pane 2, entering the new code 85171300 in Col3 fills the unit 'ks' from
                // its row in "@CALLAZA_IOCS".
                s.Execute("press CALLAZA_FDACS CALLAZA_B2");
                s.Execute("cell CALLAZA_FDACS CALLAZA_MSK Col3 1 85171300");
                Assert.Contains("1 | 1 | 85171200 | 2 | 85171300 | ks | Mobile phones", s.Execute("show CALLAZA_FDACS"));
                string shown = s.Execute("press CALLAZA_FDACS CALLAZA_BMOD");
                // The replacement reports a procedure error together with the old code, and PHONE1
                // still has 85171200 afterwards.
                Assert.Contains("MessageBox: CALLAZA_ERRORStored procedure sp_CALLAZA_IS_ReplaceValuesCS does not exist.\r\n85171200", shown);
                Assert.Equal("85171200", Value(s, "SELECT U_CALLAZA_KOD FROM \"OITM\" WHERE \"ItemCode\" = 'PHONE1'"));
            }
        }

        /// <summary>
        /// With no invalid item, document codes are listed instead; a row without a new code is not
        /// replaced, and closing the form drops the work table.
        /// </summary>
        [Fact]
        public void WithNoInvalidItemTheOtherUsesOpenRowsWithoutANewCodeAreSkippedAndClosingDropsTheWorkTable()
        {
            using (var s = TestSession.Start())
            {
                SeedCommodityCodes(s);
                Run(s, "INSERT INTO \"OITM\" (\"ItemCode\", \"ItemName\", U_CALLAZA_KOD) VALUES ('NOTEBOOK', 'Notebook', '84713000')");
                // Two delivery lines use the ended code, so EDOC counts 2 while the work table
                // gets a single DOC row for the one code.
                Run(s, "INSERT INTO \"DLN1\" (\"DocEntry\", \"LineNum\", U_CALLAZA_KOD) VALUES (7, 0, '85171200'), (7, 1, '85171200')");

                s.Execute("menu CALLAZA_IS_ModifyCS");
                string form = s.Execute("show CALLAZA_FDACS");
                Assert.Contains("CALLAZA_ESK [edit] = \"0\"", form);
                Assert.Contains("CALLAZA_EDOC [edit] = \"2\"", form);
                // Opening the form has already filled the work table callaza_manager, which gets
                // one row per invalid code and kind of use.
                Assert.Equal("1", Value(s, "SELECT COUNT(*) FROM callaza_manager WHERE S_TYP = 'DOC'"));

                s.Execute("press CALLAZA_FDACS CALLAZA_NDOC");
                // The single row shows 85171200 with a count of 2, one for each delivery line.
                Assert.Contains("1 | 1 | 85171200 | 2 |", s.Execute("show CALLAZA_FDACS"));
                // only the items have a list of users: the link of a document code changes the caption only
                s.Execute("press CALLAZA_FDACS CALLAZA_MSK Col1 1");
                form = s.Execute("show CALLAZA_FDACS");
                Assert.Contains("pane=2", form);
                Assert.Contains("CALLAZA_L3 [static] \"Document lines with the commodity code 85171200\"", form);
                // no new code chosen: nothing is replaced and nothing is said
                Assert.DoesNotContain("MessageBox", s.Execute("press CALLAZA_FDACS CALLAZA_BMOD"));

                // B1 goes back to pane 1; closing the form then removes the work table, and
                // TO_REGCLASS returns null for a missing table, which COALESCE turns into ''.
                s.Execute("press CALLAZA_FDACS CALLAZA_B1");
                Assert.Contains("pane=1", s.Execute("show CALLAZA_FDACS"));
                Assert.Contains("Form closed: CALLAZA_FDACS_1", s.Execute("close CALLAZA_FDACS"));
                Assert.Equal("", Value(s, "SELECT COALESCE(TO_REGCLASS('callaza_manager')::text, '')"));
            }
        }
    }
}
