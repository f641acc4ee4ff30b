// Settings (form CALLAZA_FDNAS): the company settings (menu CALLAZA_IS_NastaveniaS, pane 1, the first row
// of "@CALLAZA_INAS") and the user settings (menu CALLAZA_IS_NastaveniaUser, pane 2, the user's row of
// "@CALLAZA_IONAS") with the pick lists CALLAZA_FZSJ/CALLAZA_FZKO and the folder dialogs; and the help
// window CALLAZA_FDHLP of a help button of a line template, through the host as a user works them.
using System;
using System.Globalization;
using System.IO;
using Xunit;
using static CALLAZA.INTRASTAT.Tests.Db;

namespace CALLAZA.INTRASTAT.Tests
{
    public class FdnasTests
    {
        /// <summary>
        /// Creates a recordset from the session's company, runs the SQL with the given values and
        /// returns the recordset so a caller can read it; the tests here use it only to run
        /// INSERTs.
        /// </summary>
        private static SAPbobsCOM.Recordset Query(TestSession s, string sql, params object[] values)
        {
            var recordset = (SAPbobsCOM.Recordset)s.Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            recordset.DoQuery(sql, values);
            return recordset;
        }

        /// <summary>
        /// A unique folder path in the temp folder; the directory is not created, it is only handed
        /// to the host's dialog.
        /// </summary>
        private static string NewFolder() => Path.Combine(Path.GetTempPath(), "intrastat-" + Guid.NewGuid().ToString("N"));

        /// <summary>A reporting unit (1), a representative (2) and a contact person (1), valid since 2020.</summary>
        private static void UnitsAndContact(TestSession s)
        {
            // Unit 1 is a reporting unit with ZAST 'N' and unit 2 is a representative with ZAST
            // 'Y'; a contact with number 1 is added to "@CALLAZA_IOKO", all starting in 2020.
            Query(s, "INSERT INTO \"@CALLAZA_IOSJ\" (Code, Name, U_CALLAZA_OSJ, U_CALLAZA_NAZ, U_CALLAZA_DIC, U_CALLAZA_COJ, U_CALLAZA_DAS, U_CALLAZA_PRIJ, U_CALLAZA_ODOS, U_CALLAZA_ZAST)"
                + " VALUES ('00000001', '00000001', 1, 'Example Ltd', '2020123456', '000', DATE '2020-01-01', '1', '1', 'N'),"
                + " ('00000002', '00000002', 2, 'Agent s.r.o.', '2020999999', '000', DATE '2020-01-01', 'N', 'N', 'Y')");
            Query(s, "INSERT INTO \"@CALLAZA_IOKO\" (Code, Name, U_CALLAZA_OKO, U_CALLAZA_MENO, U_CALLAZA_PRIE, U_CALLAZA_DAS) VALUES ('00000001', '00000001', 1, 'Jana', 'Novakova', DATE '2020-01-01')");
        }

        [Fact]
        public void CompanySettingsAreSavedShownAgainAndReloadedIntoTheAddOn()
        {
            using (var s = TestSession.Start())
            {
                // Rows for three code lists are seeded so that the combo boxes CALLAZA_CDO,
                // CALLAZA_CDP and CALLAZA_CDOPR have values to choose.
                Query(s, "INSERT INTO \"@CALLAZA_IODO\" (Code, Name, U_CALLAZA_KODA, U_CALLAZA_KODB, U_CALLAZA_NAZ, U_CALLAZA_DAS) VALUES ('1', '1', '1', '1', 'Outright purchase or sale', DATE '2020-01-01')");
                Query(s, "INSERT INTO \"@CALLAZA_IODP\" (Code, Name, U_CALLAZA_KOD, U_CALLAZA_NAZ, U_CALLAZA_DAS) VALUES ('1', '1', 'DAP', 'Delivered at place', DATE '2020-01-01')");
                Query(s, "INSERT INTO \"@CALLAZA_IODD\" (Code, Name, U_CALLAZA_KOD, U_CALLAZA_NAZ, U_CALLAZA_DAS) VALUES ('1', '1', '3', 'Road', DATE '2020-01-01')");
                string folder = NewFolder();
                s.Host.Settings.DialogPath = folder;

                Assert.Contains("Form opened: CALLAZA_FDNAS_1 CALLAZA_FDNAS \"Company settings\"", s.Execute("menu CALLAZA_IS_NastaveniaS"));
                s.Execute("set CALLAZA_FDNAS CALLAZA_EDPP 70");
                s.Execute("select CALLAZA_FDNAS CALLAZA_CTYPD T");
                s.Execute("select CALLAZA_FDNAS CALLAZA_CDO 11");
                s.Execute("select CALLAZA_FDNAS CALLAZA_CDP DAP");
                s.Execute("select CALLAZA_FDNAS CALLAZA_CDOPR 3");
                s.Execute("select CALLAZA_FDNAS CALLAZA_CSH H");
                // CALLAZA_HAZV is checked while the mode is H; in the saved row this becomes AZV =
                // 'Y'.
                s.Execute("press CALLAZA_FDNAS CALLAZA_HAZV");
                s.Execute("set CALLAZA_FDNAS CALLAZA_ELRH 999");
                Assert.Contains("Dialog result: " + folder, s.Execute("press CALLAZA_FDNAS CALLAZA_BOUT"));
                // An empty reply from OK means the save showed no message.
                Assert.Equal("", s.Execute("press CALLAZA_FDNAS 1"));

                // All nine columns are joined with '|' into one string, so a single comparison
                // checks them in their order, for example folder|70|T|11|DAP|3|H|Y|999.
                Assert.Equal(folder + "|70|T|11|DAP|3|H|Y|999", Value(s, "SELECT U_CALLAZA_OUT || '|' || U_CALLAZA_DPP || '|' || U_CALLAZA_TYPD || '|' || U_CALLAZA_DO || '|' || U_CALLAZA_DP"
                    + " || '|' || U_CALLAZA_DOPR || '|' || U_CALLAZA_SH || '|' || U_CALLAZA_AZV || '|' || U_CALLAZA_LRH FROM \"@CALLAZA_INAS\""));
                // the add-on works with the new settings
                Assert.Equal("T", s.Segment.CALLAZA_p_Bussiness.CALLAZA_p_TYPD);
                Assert.Equal("11", s.Segment.CALLAZA_p_Bussiness.p_DO);
                Assert.Equal(999, s.Segment.CALLAZA_p_Bussiness.p_LRH);

                s.Execute("close CALLAZA_FDNAS");
                s.Execute("menu CALLAZA_IS_NastaveniaS");
                string form = s.Execute("show CALLAZA_FDNAS");
                // When the form is opened again it starts in OK mode on pane 1 with the saved
                // values.
                Assert.Contains("mode=OK pane=1", form);
                Assert.Contains("CALLAZA_EDPP [edit] = \"70\"", form);
                Assert.Contains("CALLAZA_CDO [combo_box] = \"11\"", form);
                Assert.Contains("CALLAZA_HAZV [check_box] [x]", form);
                Assert.Contains("CALLAZA_EOUT [edit] = \"" + folder + "\"", form);
            }
        }

        /// <summary>
        /// The folder picked with Browse goes into CALLAZA_EOUT, and OK on its own saves it.
        /// </summary>
        [Fact]
        public void AReportsFolderPickedWithBrowseIsSavedByOkAlone()
        {
            using (var s = TestSession.Start())
            {
                string folder = NewFolder();
                s.Host.Settings.DialogPath = folder;

                s.Execute("menu CALLAZA_IS_NastaveniaS");
                Assert.Contains("Dialog result: " + folder, s.Execute("press CALLAZA_FDNAS CALLAZA_BOUT"));
                s.Execute("press CALLAZA_FDNAS 1");
                Assert.Equal(folder, Value(s, "SELECT U_CALLAZA_OUT FROM \"@CALLAZA_INAS\""));
                // a cancelled dialog leaves the folder as it is
                s.Host.Settings.DialogPath = "";
                s.Execute("press CALLAZA_FDNAS CALLAZA_BOUT");
                Assert.Contains("CALLAZA_EOUT [edit] = \"" + folder + "\"", s.Execute("show CALLAZA_FDNAS"));
            }
        }

        [Fact]
        public void TheImportRestrictionNeedsModeHAndACzechCompanyHasNoSlovakSettings()
        {
            // For a CZ company the setting IDOZ and the edit CALLAZA_ELRH are hidden, and ELRH
            // shows "0".
            using (var s = TestSession.Start("CZ"))
            {
                s.Execute("menu CALLAZA_IS_NastaveniaS");
                string form = s.Execute("show CALLAZA_FDNAS");
                Assert.Contains("CALLAZA_HIDOZ [check_box] [ ] \"Setting IDOZ\" hidden", form);
                Assert.Contains("CALLAZA_ELRH [edit] = \"0\" hidden", form);

                // The import restriction CALLAZA_HAZV can be checked only while the mode
                // CALLAZA_CSH is H.
                s.Execute("select CALLAZA_FDNAS CALLAZA_CSH H");
                s.Execute("press CALLAZA_FDNAS CALLAZA_HAZV");
                Assert.Contains("CALLAZA_HAZV [check_box] [x]", s.Execute("show CALLAZA_FDNAS"));
                // VEDL is kept only with ANP
                s.Execute("press CALLAZA_FDNAS CALLAZA_HVEDL");
                Assert.Contains("CALLAZA_HVEDL [check_box] [ ]", s.Execute("show CALLAZA_FDNAS"));
                // another mode takes the restriction off and locks it
                s.Execute("select CALLAZA_FDNAS CALLAZA_CSH S");
                Assert.Contains("CALLAZA_HAZV [check_box] [ ] \"Restrict the import (mode H only)\" disabled", s.Execute("show CALLAZA_FDNAS"));
                s.Execute("press CALLAZA_FDNAS 1");
                Assert.Equal("S|N", Value(s, "SELECT U_CALLAZA_SH || '|' || U_CALLAZA_AZV FROM \"@CALLAZA_INAS\""));
            }
        }

        /// <summary>
        /// Picks a unit, a representative and a contact from the pick lists, saves the user's row,
        /// follows the links to their forms, copies the folder to another user's row and then
        /// removes the representative.
        /// </summary>
        [Fact]
        public void UserSettingsArePickedSavedShownWithTheirLinksAndTheFolderIsCopiedToTheOtherUsers()
        {
            using (var s = TestSession.Start())
            {
                UnitsAndContact(s);
                // A row for another user exists so that the copy has a target; it points to unit
                // 1, representative 2 and contact 1.
                Query(s, "INSERT INTO \"@CALLAZA_IONAS\" (Code, Name, U_CALLAZA_ONAS, U_CALLAZA_USER, U_CALLAZA_OSJ, U_CALLAZA_OZ, U_CALLAZA_OKO) VALUES ('00000001', '00000001', 1, 'peter', 1, 2, 1)");
                string folder = NewFolder();
                s.Host.Settings.DialogPath = folder;

                Assert.Contains("Form opened: CALLAZA_FDNAS_1 CALLAZA_FDNAS \"User settings\"", s.Execute("menu CALLAZA_IS_NastaveniaUser"));
                // The copy button is disabled until the session user has a saved row.
                Assert.Contains("CALLAZA_BDIRZ [button] \"Copy to all users\" disabled", s.Execute("show CALLAZA_FDNAS"));
                s.Execute("press CALLAZA_FDNAS CALLAZA_BSJ");
                // A double-click on a row of the pick list writes its entry into the field that
                // the button was pressed for: unit 1, then representative 2, then contact 1.
                s.Execute("dblclick CALLAZA_FZSJ CALLAZA_MSJ C_NAZ 1");
                s.Execute("press CALLAZA_FDNAS CALLAZA_BZ");
                s.Execute("dblclick CALLAZA_FZSJ CALLAZA_MSJ C_NAZ 2");
                s.Execute("press CALLAZA_FDNAS CALLAZA_BKO");
                s.Execute("dblclick CALLAZA_FZKO CALLAZA_MKO C_NAME 1");
                Assert.Contains("Dialog result: " + folder, s.Execute("press CALLAZA_FDNAS CALLAZA_BDIR"));
                Assert.Equal("", s.Execute("press CALLAZA_FDNAS 1"));
                // The row is keyed by the session user 'manager' and holds the numbers of the
                // chosen entries, not their names.
                Assert.Equal("manager|1|2|1|" + folder, Value(s, "SELECT U_CALLAZA_USER || '|' || U_CALLAZA_OSJ || '|' || U_CALLAZA_OZ || '|' || U_CALLAZA_OKO || '|' || U_CALLAZA_DIR"
                    + " FROM \"@CALLAZA_IONAS\" WHERE U_CALLAZA_USER = 'manager'"));

                s.Execute("close CALLAZA_FDNAS");
                s.Execute("menu CALLAZA_IS_NastaveniaUser");
                string form = s.Execute("show CALLAZA_FDNAS");
                // When the form is opened again, the stored numbers are shown as names looked up
                // in the unit and contact tables.
                Assert.Contains("CALLAZA_ESJ [edit] = \"Example Ltd\"", form);
                Assert.Contains("CALLAZA_EZ [edit] = \"Agent s.r.o.\"", form);
                Assert.Contains("CALLAZA_EKO [edit] = \"Jana Novakova\"", form);
                Assert.Contains("CALLAZA_BDIRZ [button] \"Copy to all users\" pane=2", form);
                // The CALLAZA_NOZ link opens the unit form CALLAZA_FDSJ on the representative, and
                // CALLAZA_NOKO opens the contact form CALLAZA_FDKO.
                Assert.Contains("Form opened: CALLAZA_FDSJ", s.Execute("press CALLAZA_FDNAS CALLAZA_NOZ"));
                Assert.Contains("CALLAZA_ENAZ [edit] = \"Agent s.r.o.\"", s.Execute("show CALLAZA_FDSJ"));
                s.Execute("close CALLAZA_FDSJ");
                Assert.Contains("Form opened: CALLAZA_FDKO", s.Execute("press CALLAZA_FDNAS CALLAZA_NOKO"));
                Assert.Contains("CALLAZA_EPRIE [edit] = \"Novakova\"", s.Execute("show CALLAZA_FDKO"));
                s.Execute("close CALLAZA_FDKO");

                // The copy writes the saved folder into the U_CALLAZA_DIR of the other users'
                // rows.
                Assert.Contains("MessageBox: The folder of the XML messages was copied to the settings of the other users.", s.Execute("press CALLAZA_FDNAS CALLAZA_BDIRZ"));
                Assert.Equal(folder, Value(s, "SELECT U_CALLAZA_DIR FROM \"@CALLAZA_IONAS\" WHERE U_CALLAZA_USER = 'peter'"));
                // the form still saves into the user's own row: the first (empty) row takes the representative off
                s.Execute("press CALLAZA_FDNAS CALLAZA_BZ");
                s.Execute("dblclick CALLAZA_FZSJ CALLAZA_MSJ C_NAZ 1");
                s.Execute("press CALLAZA_FDNAS 1");
                // The user's U_CALLAZA_OZ is now null, shown as '', and the table still has 2
                // rows, so OK updated the existing row instead of adding one.
                Assert.Equal("|2", Value(s, "SELECT IFNULL(CAST(U_CALLAZA_OZ AS VARCHAR), '') || '|' || (SELECT COUNT(*) FROM \"@CALLAZA_IONAS\") FROM \"@CALLAZA_IONAS\" WHERE U_CALLAZA_USER = 'manager'"));
                // The other user's row keeps representative 2.
                Assert.Equal("2", Value(s, "SELECT U_CALLAZA_OZ FROM \"@CALLAZA_IONAS\" WHERE U_CALLAZA_USER = 'peter'"));
            }
        }

        /// <summary>
        /// Without a unit and a contact, OK is refused and no row is written; the folder cannot be
        /// copied before the row is saved.
        /// </summary>
        [Fact]
        public void UserSettingsWithoutAUnitAndAContactAreNotSavedAndTheFolderIsCopiedOnlyOnceSaved()
        {
            using (var s = TestSession.Start())
            {
                string folder = NewFolder();
                s.Host.Settings.DialogPath = folder;
                s.Execute("menu CALLAZA_IS_NastaveniaUser");
                s.Execute("press CALLAZA_FDNAS CALLAZA_BDIR");
                // Even with a folder picked, the copy asks for a save first because the user has
                // no row yet.
                Assert.Contains("MessageBox: Save the settings first (OK)", s.Execute("press CALLAZA_FDNAS CALLAZA_BDIRZ"));
                // The message lists each required field that is empty on its own line, and the
                // form stays in UPDATE mode.
                Assert.Contains("MessageBox: Fill in the required fields:\r\nReporting unit\r\nContact person [1:Ok]", s.Execute("press CALLAZA_FDNAS 1"));
                Assert.Contains("mode=UPDATE", s.Execute("show CALLAZA_FDNAS"));
                Assert.Equal("0", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IONAS\""));
            }
        }

        /// <summary>
        /// Opens a line template and presses the help button of its commodity code; this opens
        /// CALLAZA_FDHLP with that field's help text, and button 3 closes it.
        /// </summary>
        [Fact]
        public void AHelpButtonOfALineTemplateShowsTheHelpOfItsFieldUntilClosed()
        {
            using (var s = TestSession.Start())
            {
                // One line template of type '1' for the session user; it is opened from the list
                // by double-clicking its first row.
                Query(s, "INSERT INTO \"@CALLAZA_IHLA3\" (Code, Name, U_CALLAZA_HLA3, U_CALLAZA_POP, U_CALLAZA_TYP, U_CALLAZA_TOK, U_CALLAZA_USER, U_CALLAZA_KOD, U_CALLAZA_CLST, U_CALLAZA_SUMF, U_CALLAZA_CURR, U_CALLAZA_DATF, U_CALLAZA_SUMS)"
                    + " VALUES ('00000001', '00000001', 1, 'Screws', '1', 'D', 'manager', '73181500', 'DE', 100, 'EUR', DATE '2024-03-15', 100)");
                s.Execute("menu CALLAZA_IS_VzoryPol");
                s.Execute("dblclick CALLAZA_FZVZP CALLAZA_MVZP Col1 1");

                // The help form opened from the template form gets the instance number 3.
                Assert.Contains("Form opened: CALLAZA_FDHLP_3 CALLAZA_FDHLP \"Help: Commodity code\"", s.Execute("press CALLAZA_FDVZP CALLAZA_BHKOD"));
                Assert.Contains("CALLAZA_THLP [extedit] = \"The eight-digit code of the goods in the Combined Nomenclature", s.Execute("show CALLAZA_FDHLP"));
                Assert.Contains("Form closed: CALLAZA_FDHLP_3", s.Execute("press CALLAZA_FDHLP 3"));
            }
        }

        /// <summary>
        /// On a CZ company the help for the invoice-value field refers to Czech crowns.
        /// </summary>
        [Fact]
        public void OnACzechCompanyTheHelpIsTheCzechLinesHelp()
        {
            using (var s = TestSession.Start("CZ"))
            {
                // The template has type 'Y' and Czech crowns, where the Slovak test uses '1' and
                // euros.
                Query(s, "INSERT INTO \"@CALLAZA_IHLA3\" (Code, Name, U_CALLAZA_HLA3, U_CALLAZA_POP, U_CALLAZA_TYP, U_CALLAZA_TOK, U_CALLAZA_USER, U_CALLAZA_KOD, U_CALLAZA_CLST, U_CALLAZA_SUMF, U_CALLAZA_CURR, U_CALLAZA_DATF, U_CALLAZA_SUMS)"
                    + " VALUES ('00000001', '00000001', 1, 'Washers', 'Y', 'D', 'manager', '73181500', 'DE', 2500, 'CZK', DATE '2024-03-15', 2500)");
                s.Execute("menu CALLAZA_IS_VzoryPol");
                // The option CALLAZA_OTYPY and button 5 are pressed on the list before the
                // template is opened with a double-click.
                s.Execute("press CALLAZA_FZVZP CALLAZA_OTYPY");
                s.Execute("press CALLAZA_FZVZP 5");
                s.Execute("dblclick CALLAZA_FZVZP CALLAZA_MVZP Col1 1");

                s.Execute("press CALLAZA_FDVZP CALLAZA_BHSUMF");
                Assert.Contains("The value in Czech crowns is worked out from it", s.Execute("show CALLAZA_FDHLP"));
            }
        }
    }
}
