// Reporting units and representatives (menu CALLAZA_IS_SJ, form CALLAZA_FDSJ, pick list CALLAZA_FZSJ)
// and contact persons (menu CALLAZA_IS_KO, form CALLAZA_FDKO, pick list CALLAZA_FZKO), through the
// host as a user works them.
using System;
using Xunit;
using static CALLAZA.INTRASTAT.Tests.Db;

namespace CALLAZA.INTRASTAT.Tests
{
    public class FdsjFdkoTests
    {
        /// <summary>A date as the user types it (the client's date format dd.MM.yy).</summary>
        private static string Typed(DateTime date) => date.ToString("dd.MM.yy");

        /// <summary>Adds a reporting unit (Y: a representative) on the open CALLAZA_FDSJ in add mode. The
        /// kind is set first: a new record takes the kind last chosen in a pick list.</summary>
        private static string AddUnit(TestSession s, string name, string dic, string representative = "N")
        {
            // The kind goes in before any other field. A representative (Y) gets its own pane,
            // which has no organisation unit code, so the code 000 is typed only for a unit (N).
            s.Execute("set CALLAZA_FDSJ CALLAZA_HZAST " + representative);
            if (representative == "N") s.Execute("set CALLAZA_FDSJ CALLAZA_ECOJ 000");
            s.Execute("set CALLAZA_FDSJ CALLAZA_ENAZ " + name);
            s.Execute("set CALLAZA_FDSJ CALLAZA_EDIC " + dic);
            // Item 1 of the form saves the record. The host's reply is returned as it is, and it
            // is empty when the save went through without a message; the tests compare it with "".
            return s.Execute("press CALLAZA_FDSJ 1");
        }

        /// <summary>
        /// Fills the two name fields on the open contact form and presses item 1. Like AddUnit, it
        /// returns the host's reply, which is empty when the contact was saved without a message.
        /// </summary>
        private static string AddContact(TestSession s, string firstName, string surname)
        {
            s.Execute("set CALLAZA_FDKO CALLAZA_EMENO " + firstName);
            s.Execute("set CALLAZA_FDKO CALLAZA_EPRIE " + surname);
            return s.Execute("press CALLAZA_FDKO 1");
        }

        [Fact]
        public void ReportingUnitsAreAddedBrowsedAndUpdated()
        {
            using (var s = TestSession.Start())
            {
                // The menu entry opens the form in add mode, which is why the first AddUnit below
                // saves at once.
                Assert.Contains("Form opened: CALLAZA_FDSJ_1 CALLAZA_FDSJ", s.Execute("menu CALLAZA_IS_SJ"));
                // The selection made here comes back as the value 1 of U_CALLAZA_PRIJ in the
                // stored row checked below.
                s.Execute("select CALLAZA_FDSJ CALLAZA_CPRIJ 1");
                Assert.Equal("", AddUnit(s, "Example Ltd", "2020123456"));
                // The stored row reads: number 1, name, DIČ, code 000, PRIJ 1, ODOS 1, ZAST N and
                // today as the start date. ODOS and the start date were never typed, so they come
                // from the form's own defaults. The key '00000001' is the number 1 padded to eight
                // digits.
                Assert.Equal("1|Example Ltd|2020123456|000|1|N|N|" + DateTime.Today.ToString("yyyyMMdd"),
                    Value(s, "SELECT U_CALLAZA_OSJ || '|' || U_CALLAZA_NAZ || '|' || U_CALLAZA_DIC || '|' || U_CALLAZA_COJ || '|' || U_CALLAZA_PRIJ"
                        + " || '|' || U_CALLAZA_ODOS || '|' || U_CALLAZA_ZAST || '|' || TO_CHAR(U_CALLAZA_DAS, 'YYYYMMDD') FROM \"@CALLAZA_IOSJ\" WHERE Code = '00000001'"));

                // the toolbar's Add, then a representative: its own pane (no organisation unit code)
                s.Execute("menu 1282");
                // The representative is saved as record 2, and the form moves to OK mode on it
                // instead of opening a new empty record.
                Assert.Equal("", AddUnit(s, "Agent s.r.o.", "2020999999", "Y"));
                Assert.Contains("mode=OK pane=0", s.Execute("show CALLAZA_FDSJ"));
                Assert.Equal("Y", Value(s, "SELECT U_CALLAZA_ZAST FROM \"@CALLAZA_IOSJ\" WHERE Code = '00000002'"));

                // browse: first, then next past the last one wraps round to the first
                s.Execute("menu 1290");
                // Browsing starts on unit 1.
                Assert.Contains("CALLAZA_ENAZ [edit] = \"Example Ltd\"", s.Execute("show CALLAZA_FDSJ"));
                s.Execute("menu 1288");
                // From unit 1, the first 1288 reaches the representative and the second one goes
                // past the end. The host reports this, and the form is back on unit 1, as the next
                // checks show.
                Assert.Contains("The last record was passed", s.Execute("menu 1288"));
                string form = s.Execute("show CALLAZA_FDSJ");
                Assert.Contains("CALLAZA_ENAZ [edit] = \"Example Ltd\"", form);
                // On a saved record in OK mode the DIČ field is disabled, so the identification
                // code can't be changed in place.
                Assert.Contains("CALLAZA_EDIC [edit] = \"2020123456\" disabled", form);

                s.Execute("set CALLAZA_FDSJ CALLAZA_EOBEC Bratislava");
                // Changing any field of a saved record turns the form to UPDATE mode. Item 1 then
                // writes only that change and returns the form to OK.
                Assert.Contains("mode=UPDATE", s.Execute("show CALLAZA_FDSJ"));
                s.Execute("press CALLAZA_FDSJ 1");
                Assert.Equal("Bratislava", Value(s, "SELECT U_CALLAZA_OBEC FROM \"@CALLAZA_IOSJ\" WHERE Code = '00000001'"));
                Assert.Contains("mode=OK", s.Execute("show CALLAZA_FDSJ"));
            }
        }

        [Fact]
        public void ReportingUnitWithoutARequiredFieldOrWithTheDatesTheWrongWayRoundIsNotSaved()
        {
            using (var s = TestSession.Start())
            {
                s.Execute("menu CALLAZA_IS_SJ");
                // Kind N with the organisation unit code cleared and with name and DIČ never
                // typed: the message lists all three required fields, one per line, in this order.
                s.Execute("set CALLAZA_FDSJ CALLAZA_HZAST N");
                s.Execute("set CALLAZA_FDSJ CALLAZA_ECOJ ");
                Assert.Contains("MessageBox: Fill in the required fields:\r\nName\r\nIdentification code (DIČ)\r\nOrganisation unit code",
                    s.Execute("press CALLAZA_FDSJ 1"));

                s.Execute("set CALLAZA_FDSJ CALLAZA_ECOJ 001");
                // The start is ten days ago and the end twenty days ago, so the end lies ten days
                // before the start. AddUnit fills every required field, so only the date check
                // refuses this save.
                s.Execute("set CALLAZA_FDSJ CALLAZA_EDAS " + Typed(DateTime.Today.AddDays(-10)));
                s.Execute("set CALLAZA_FDSJ CALLAZA_EDAE " + Typed(DateTime.Today.AddDays(-20)));
                Assert.Contains("MessageBox: The end date must not be earlier than the start date",
                    AddUnit(s, "Example Ltd", "2020123456"));

                // Neither failed attempt wrote a row, and the form keeps its input in add mode.
                Assert.Equal("0", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IOSJ\""));
                Assert.Contains("mode=ADD", s.Execute("show CALLAZA_FDSJ"));
            }
        }

        [Fact]
        public void DuplicateReportingUnitsAndTheAbolishedSimplifiedDeclarationAreRefused()
        {
            using (var s = TestSession.Start())
            {
                s.Execute("menu CALLAZA_IS_SJ");
                // Unit 1 is saved with DIČ 2020123456 and the default code 000.
                AddUnit(s, "Example Ltd", "2020123456");
                s.Execute("menu 1282");
                // The name differs, but the same DIČ together with the same default code 000 is
                // enough for a duplicate.
                Assert.Contains("A reporting unit with the same name, or with the same identification code (DIČ) and organisation unit code, already exists.",
                    AddUnit(s, "Other Ltd", "2020123456"));

                // the simplified declaration (SK "2") ended with 2014
                s.Execute("select CALLAZA_FDSJ CALLAZA_CODOS 2");
                // The unit is refused only for its ODOS choice: its name and DIČ are both new. The
                // count that follows stays at 1.
                Assert.Contains("The simplified declaration can no longer be filed", AddUnit(s, "Other Ltd", "2020777777"));
                Assert.Equal("1", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IOSJ\""));

                // With ODOS set back to 1 and the rest of the refused input still on the form, the
                // same press saves it as record 2.
                s.Execute("select CALLAZA_FDSJ CALLAZA_CODOS 1");
                Assert.Equal("", s.Execute("press CALLAZA_FDSJ 1"));
                Assert.Equal("2", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IOSJ\""));

                // an update may not take another unit's name either
                s.Execute("set CALLAZA_FDSJ CALLAZA_ENAZ Example Ltd");
                // The form now holds record 2 in OK mode. Taking unit 1's name is refused on
                // update as well, and the stored name is unchanged.
                Assert.Contains("Another reporting unit has the same name", s.Execute("press CALLAZA_FDSJ 1"));
                Assert.Equal("Other Ltd", Value(s, "SELECT U_CALLAZA_NAZ FROM \"@CALLAZA_IOSJ\" WHERE Code = '00000002'"));
            }
        }

        [Fact]
        public void ReportingUnitUsedByADeclarationCannotBeDeletedAnUnusedOneCan()
        {
            using (var s = TestSession.Start())
            {
                s.Execute("menu CALLAZA_IS_SJ");
                AddUnit(s, "Example Ltd", "2020123456");
                s.Execute("menu 1282");
                AddUnit(s, "Other Ltd", "2020777777");
                // A declaration header that points to reporting unit 1 through U_CALLAZA_OSJ is
                // what makes unit 1 used. It is written straight into the table, not through a
                // form.
                Run(s, "INSERT INTO \"@CALLAZA_IOHLA\" (Code, Name, U_CALLAZA_OHLA, U_CALLAZA_OSJ) VALUES ('00000001', '00000001', 1, 1)");

                s.Execute("menu 1290");
                // On the used unit 1, item 5 (Delete) is disabled, and the host rejects a press on
                // it.
                Assert.Contains("5 [button] \"Delete\" disabled", s.Execute("show CALLAZA_FDSJ"));
                Assert.Contains("error: Item 5 is disabled.", s.Execute("press CALLAZA_FDSJ 5"));

                s.Execute("menu 1288");
                // "answer" sets the reply to the next question box. 2 (No) leaves both rows, and
                // then 1 (Yes) deletes the unused unit 2.
                s.Execute("answer 2");
                Assert.Contains("Do you want to delete the record from the database? [1:Yes] [2:No] -> 2", s.Execute("press CALLAZA_FDSJ 5"));
                Assert.Equal("2", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IOSJ\""));
                s.Execute("answer 1");
                Assert.Contains("The record was deleted from the database.", s.Execute("press CALLAZA_FDSJ 5"));
                // Only key 00000001 remains, and the form moves on to that unit.
                Assert.Equal("00000001", Value(s, "SELECT string_agg(Code, ',') FROM \"@CALLAZA_IOSJ\""));
                Assert.Contains("CALLAZA_ENAZ [edit] = \"Example Ltd\"", s.Execute("show CALLAZA_FDSJ"));
            }
        }

        [Fact]
        public void PickListsOpenedFromTheUserSettingsReturnTheChosenRowAndAddNewOnes()
        {
            using (var s = TestSession.Start())
            {
                s.Execute("menu CALLAZA_IS_SJ");
                AddUnit(s, "Example Ltd", "2020123456");
                s.Execute("menu 1282");
                AddUnit(s, "Agent s.r.o.", "2020999999", "Y");
                // Both forms are closed before the user settings open, so each pick list below is
                // started from the settings form.
                s.Execute("close CALLAZA_FDSJ");
                s.Execute("menu CALLAZA_IS_KO");
                AddContact(s, "Jana", "Nováková");
                s.Execute("close CALLAZA_FDKO");
                s.Execute("menu CALLAZA_IS_NastaveniaUser");

                // reporting units only; a new one from the list comes into it
                s.Execute("press CALLAZA_FDNAS CALLAZA_BSJ");
                // BSJ opens the list for reporting units. Its option for representatives is
                // disabled, so the representative does not appear.
                string list = s.Execute("show CALLAZA_FZSJ");
                Assert.Contains("CALLAZA_OZ [option_button] ( ) \"Representatives\" disabled", list);
                Assert.DoesNotContain("Agent", list);
                // Item 3 of the list opens an empty unit form. Saving there closes that form and
                // returns to the list, now holding the new unit.
                Assert.Contains("Form opened: CALLAZA_FDSJ", s.Execute("press CALLAZA_FZSJ 3"));
                Assert.Contains("Form closed: CALLAZA_FDSJ", AddUnit(s, "Branch Ltd", "2020555555"));
                list = s.Execute("show CALLAZA_FZSJ");
                // The new unit, number 3, stands on row 1, and unit 1 stands on row 2.
                Assert.Contains("1 | 1 | 3 | Branch Ltd | 2020555555 | 000 |", list);
                Assert.Contains("2 | 2 | 1 | Example Ltd | 2020123456 | 000 |", list);
                // A double click on row 2 closes the list and puts unit 1 into the settings, as
                // ESJ and EOSJ show further down.
                Assert.Contains("Form closed: CALLAZA_FZSJ", s.Execute("dblclick CALLAZA_FZSJ CALLAZA_MSJ C_NAZ 2"));

                // representatives, after an empty row that takes the representative off the settings
                s.Execute("press CALLAZA_FDNAS CALLAZA_BZ");
                list = s.Execute("show CALLAZA_FZSJ");
                // In the list for representatives, row 1 is the empty row, so the representative,
                // number 2, sits on row 2.
                Assert.Contains("1 | 1 |  |  |  |  |  | ", list);
                Assert.Contains("2 | 2 | 2 | Agent s.r.o. |", list);
                s.Execute("dblclick CALLAZA_FZSJ CALLAZA_MSJ C_NAZ 2");

                // contact persons: Cancel leaves the settings as they are; a new one from the list comes into it
                s.Execute("press CALLAZA_FDNAS CALLAZA_BKO");
                // Item 2 closes the contact list without a choice.
                Assert.Contains("Form closed: CALLAZA_FZKO", s.Execute("press CALLAZA_FZKO 2"));
                Assert.Contains("CALLAZA_EKO [edit] = \"\"", s.Execute("show CALLAZA_FDNAS"));
                s.Execute("press CALLAZA_FDNAS CALLAZA_BKO");
                s.Execute("press CALLAZA_FZKO 3");
                Assert.Contains("Form closed: CALLAZA_FDKO", AddContact(s, "Peter", "Adam"));
                // The contact added from the list gets number 2, after the one added earlier in
                // this test.
                Assert.Contains("1 | 1 | 2 | Peter Adam |", s.Execute("show CALLAZA_FZKO"));
                Assert.Contains("Form closed: CALLAZA_FZKO", s.Execute("dblclick CALLAZA_FZKO CALLAZA_MKO C_NAME 1"));

                // Each choice filled both a name field and its number field on the settings form.
                string settings = s.Execute("show CALLAZA_FDNAS");
                Assert.Contains("CALLAZA_ESJ [edit] = \"Example Ltd\"", settings);
                Assert.Contains("CALLAZA_EOSJ [edit] = \"1\"", settings);
                Assert.Contains("CALLAZA_EZ [edit] = \"Agent s.r.o.\"", settings);
                Assert.Contains("CALLAZA_EOZ [edit] = \"2\"", settings);
                Assert.Contains("CALLAZA_EKO [edit] = \"Peter Adam\"", settings);
                Assert.Contains("CALLAZA_EOKO [edit] = \"2\"", settings);

                // the unit's detail from the settings: a new name goes back into them
                s.Execute("press CALLAZA_FDNAS CALLAZA_NOSJ");
                // NOSJ opens the detail of the unit that the settings name, which is unit 1.
                Assert.Contains("CALLAZA_ENAZ [edit] = \"Example Ltd\"", s.Execute("show CALLAZA_FDSJ"));
                s.Execute("set CALLAZA_FDSJ CALLAZA_ENAZ Example Trading Ltd");
                s.Execute("press CALLAZA_FDSJ 1");
                s.Execute("close CALLAZA_FDSJ");
                // The rename saved in the detail is back in ESJ once the detail form is closed.
                Assert.Contains("CALLAZA_ESJ [edit] = \"Example Trading Ltd\"", s.Execute("show CALLAZA_FDNAS"));
                s.Execute("close CALLAZA_FDNAS");
            }
        }

        [Fact]
        public void ContactPersonsAreAddedAndUpdated()
        {
            using (var s = TestSession.Start())
            {
                // The form is opened in add mode, ready for AddContact.
                Assert.Contains("Form opened: CALLAZA_FDKO_1 CALLAZA_FDKO", s.Execute("menu CALLAZA_IS_KO"));
                // The phone is typed before the names, so AddContact saves it with the rest of the
                // record.
                s.Execute("set CALLAZA_FDKO CALLAZA_ETEL +421 2 1234 5678");
                Assert.Equal("", AddContact(s, "Jana", "Nováková"));
                // The stored row reads: number 1, both names, the phone and today as the start
                // date. The start date was never typed, so it is the form's default.
                Assert.Equal("1|Jana|Nováková|+421 2 1234 5678|" + DateTime.Today.ToString("yyyyMMdd"),
                    Value(s, "SELECT U_CALLAZA_OKO || '|' || U_CALLAZA_MENO || '|' || U_CALLAZA_PRIE || '|' || U_CALLAZA_TEL"
                        + " || '|' || TO_CHAR(U_CALLAZA_DAS, 'YYYYMMDD') FROM \"@CALLAZA_IOKO\" WHERE Code = '00000001'"));
                // After the save the form stays on the contact in OK mode, with the surname
                // disabled.
                string form = s.Execute("show CALLAZA_FDKO");
                Assert.Contains("mode=OK", form);
                Assert.Contains("CALLAZA_EPRIE [edit] = \"Nováková\" disabled", form);

                // The edit switches the saved contact to update mode, so item 1 writes the e-mail
                // to record 1.
                s.Execute("set CALLAZA_FDKO CALLAZA_EMAIL jana@example.sk");
                s.Execute("press CALLAZA_FDKO 1");
                Assert.Equal("jana@example.sk", Value(s, "SELECT U_CALLAZA_MAIL FROM \"@CALLAZA_IOKO\" WHERE Code = '00000001'"));
            }
        }

        [Fact]
        public void ContactPersonWithoutANameOrWithTheDatesTheWrongWayRoundIsNotSaved()
        {
            using (var s = TestSession.Start())
            {
                s.Execute("menu CALLAZA_IS_KO");
                // With nothing typed, both name fields are reported.
                Assert.Contains("MessageBox: Fill in the required fields:\r\nFirst name\r\nSurname", s.Execute("press CALLAZA_FDKO 1"));

                // An end date of yesterday is one day before the default start of today. The save
                // is refused even with both names filled.
                s.Execute("set CALLAZA_FDKO CALLAZA_EDAE " + Typed(DateTime.Today.AddDays(-1)));
                Assert.Contains("MessageBox: The end date must not be earlier than the start date", AddContact(s, "Jana", "Nováková"));
                // No contact row was written by either attempt.
                Assert.Equal("0", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IOKO\""));
            }
        }

        [Fact]
        public void ContactPersonNameIsUniqueAndOnlyAnUnusedContactCanBeDeleted()
        {
            using (var s = TestSession.Start())
            {
                s.Execute("menu CALLAZA_IS_KO");
                AddContact(s, "Jana", "Nováková");
                s.Execute("menu 1282");
                // The same first name with the same surname is refused. The same first name with
                // another surname, below, is a different contact and is saved.
                Assert.Contains("A contact person with the same first name and surname already exists.", AddContact(s, "Jana", "Nováková"));
                Assert.Equal("", AddContact(s, "Jana", "Kováčová"));
                Assert.Equal("2", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IOKO\""));

                // the user settings name the first one
                Run(s, "INSERT INTO \"@CALLAZA_IONAS\" (Code, Name, U_CALLAZA_ONAS, U_CALLAZA_USER, U_CALLAZA_OKO) VALUES ('00000001', '00000001', 1, 'manager', 1)");
                s.Execute("menu 1290");
                // Browsing starts on contact 1, and its delete button is disabled.
                Assert.Contains("5 [button] \"Delete\" disabled", s.Execute("show CALLAZA_FDKO"));
                // After menu 1291 the form is on the contact that the settings don't name.
                // Deleting it leaves only 00000001, as the last check shows.
                s.Execute("menu 1291");
                s.Execute("answer 1");
                Assert.Contains("The record was deleted from the database.", s.Execute("press CALLAZA_FDKO 5"));
                Assert.Equal("00000001", Value(s, "SELECT string_agg(Code, ',') FROM \"@CALLAZA_IOKO\""));
            }
        }
    }
}
