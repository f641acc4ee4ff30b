// Declarations, part 1: the declaration headers CALLAZA_FDHLU (full Slovak), CALLAZA_FDHLZ (simplified
// Slovak), CALLAZA_FDHLCZ (Czech) and the option dialog CALLAZA_FDGET, through the host as a user works
// them (menus CALLAZA_IS_Odoslanie / CALLAZA_IS_Prijatie). The user settings, reporting units, contact
// persons and the declarations to open are seeded with INSERTs; an existing declaration is opened as the
// declaration list (TestSession.OpenDeclaration).
using System;
using Xunit;
using static CALLAZA.INTRASTAT.Tests.Db;

namespace CALLAZA.INTRASTAT.Tests
{
    public class DeclarationTests
    {
        private static string Date(DateTime date) => date.ToString("yyyy-MM-dd");

        /// <summary>A reporting unit: its declaration for dispatches and for arrivals (N, 1, 2, Y) and its end of validity.</summary>
        private static void Unit(TestSession s, int id, string dispatches, string arrivals, DateTime? validTo = null)
        {
            Run(s, "INSERT INTO \"@CALLAZA_IOSJ\" (Code, Name, U_CALLAZA_OSJ, U_CALLAZA_NAZ, U_CALLAZA_DIC, U_CALLAZA_ODOS, U_CALLAZA_PRIJ, U_CALLAZA_ZAST, U_CALLAZA_DAS, U_CALLAZA_DAE)"
                + " VALUES ('" + id.ToString("D8") + "', '" + id.ToString("D8") + "', " + id + ", 'Unit " + id + "', '20201234" + id.ToString("D2") + "', '" + dispatches + "', '" + arrivals
                + "', 'N', '2020-01-01', " + (validTo.HasValue ? "'" + Date(validTo.Value) + "'" : "NULL") + ")");
        }

        /// <summary>The user settings of the user manager: reporting unit and contact person 1 (its end of validity).</summary>
        private static void Settings(TestSession s, int unit, DateTime? contactValidTo = null)
        {
            Run(s, "INSERT INTO \"@CALLAZA_IOKO\" (Code, Name, U_CALLAZA_OKO, U_CALLAZA_MENO, U_CALLAZA_PRIE, U_CALLAZA_DAS, U_CALLAZA_DAE) VALUES ('00000001', '00000001', 1, 'Jana', 'Nová', '2020-01-01', "
                + (contactValidTo.HasValue ? "'" + Date(contactValidTo.Value) + "'" : "NULL") + ")");
            Run(s, "INSERT INTO \"@CALLAZA_IONAS\" (Code, Name, U_CALLAZA_ONAS, U_CALLAZA_USER, U_CALLAZA_OSJ, U_CALLAZA_OKO) VALUES ('00000001', '00000001', 1, 'manager', " + unit + ", 1)");
        }

        /// <summary>A declaration header of unit 1 (type 1, 2 or Y; function code; state R or O; blocked Y/N).</summary>
        private static void Declaration(TestSession s, int id, string type, string flow, string month, int year, int number, string fc, string state, string blocked = "N")
        {
            Run(s, "INSERT INTO \"@CALLAZA_IOHLA\" (Code, Name, U_CALLAZA_OHLA, U_CALLAZA_CISH, U_CALLAZA_TOK, U_CALLAZA_MES, U_CALLAZA_ROK, U_CALLAZA_ZJED, U_CALLAZA_FC,"
                + " U_CALLAZA_STAV, U_CALLAZA_OSJ, U_CALLAZA_OKO, U_CALLAZA_USER, U_CALLAZA_BLK, U_CALLAZA_BULK, U_CALLAZA_LC) VALUES ('" + id.ToString("D8") + "', '" + id.ToString("D8") + "', "
                + id + ", " + number + ", '" + flow + "', '" + month + "', " + year + ", '" + type + "', '" + fc + "', '" + state + "', 1, 1, 'manager', '" + blocked + "', 'N', 'EUR')");
        }

        /// <summary>An item of a declaration.</summary>
        private static void Item(TestSession s, int id, int declaration, int line, string code, decimal mass, decimal amount)
        {
            Run(s, "INSERT INTO \"@CALLAZA_IHLA1\" (Code, Name, U_CALLAZA_HLA1, U_CALLAZA_OHLA, U_CALLAZA_CISR, U_CALLAZA_KOD, U_CALLAZA_DSC, U_CALLAZA_CLST, U_CALLAZA_HMOT,"
                + " U_CALLAZA_SUMF, U_CALLAZA_CURR, U_CALLAZA_SUMS, U_CALLAZA_KUM) VALUES ('" + id.ToString("D8") + "', '" + id.ToString("D8") + "', " + id + ", " + declaration + ", " + line
                + ", '" + code + "', 'Goods " + id + "', 'DE', " + mass.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", "
                + amount.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", 'EUR', " + amount.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", 'N')");
        }

        /// <summary>Opens an existing declaration as the declaration list does.</summary>
        private static void Open(TestSession s, int id)
        {
            s.OpenDeclaration(id);
        }

        /// <summary>The period a new declaration opens with: the previous month ("MM|yyyy").</summary>
        private static string DefaultPeriod() => DateTime.Today.AddMonths(-1).ToString("MM|yyyy");

        private const string Header = "SELECT U_CALLAZA_CISH || '|' || U_CALLAZA_TOK || '|' || U_CALLAZA_MES || '|' || U_CALLAZA_ROK || '|' || U_CALLAZA_ZJED || '|' || U_CALLAZA_FC"
            + " || '|' || U_CALLAZA_STAV || '|' || U_CALLAZA_OSJ || '|' || U_CALLAZA_OKO || '|' || U_CALLAZA_BLK || '|' || U_CALLAZA_USER || '|' || U_CALLAZA_LC FROM \"@CALLAZA_IOHLA\"";

        // Job 1: a new declaration from the menu, in the form of the unit's setting, with the previous month
        // and its number worked out on opening, saved as a nil declaration and as a regular one.
        [Fact]
        public void NewDispatchDeclarationOpensTheFullFormAndSavesItsHeaderWithItsNumber()
        {
            using (var s = TestSession.Start())
            {
                Unit(s, 1, "1", "2");
                Settings(s, 1);
                Assert.Contains("Form opened: CALLAZA_FDHLU_1 CALLAZA_FDHLU", s.Execute("menu CALLAZA_IS_Odoslanie"));
                string form = s.Execute("show CALLAZA_FDHLU");
                Assert.Contains("mode=ADD", form);
                Assert.Contains("CALLAZA_CTOK [combo_box] = \"Dispatch\"", form);
                Assert.Contains("CALLAZA_CZJED [combo_box] = \"Full\"", form);
                Assert.Contains("CALLAZA_EOSJ [edit] = \"1\"", form);
                Assert.Contains("CALLAZA_EOKO [edit] = \"1\"", form);
                Assert.Contains("CALLAZA_EUSER [edit] = \"manager\"", form);
                Assert.Contains("CALLAZA_ECISH [edit] = \"1\"", form);
                // the unit is picked from its list, which writes its code and name back
                s.Execute("press CALLAZA_FDHLU CALLAZA_BSJ");
                s.Execute("dblclick CALLAZA_FZSJ CALLAZA_MSJ C_NAZ 1");
                Assert.Contains("CALLAZA_ESJ [edit] = \"Unit 1\"", s.Execute("show CALLAZA_FDHLU"));

                // a regular declaration is saved when its items are first opened
                s.Execute("press CALLAZA_FDHLU 5");
                Assert.Equal("1|D|" + DefaultPeriod() + "|1|O|R|1|1|N|manager|EUR", Value(s, Header + " WHERE Code = '00000001'"));
                s.Execute("close CALLAZA_FDPOLU");
                s.Execute("close CALLAZA_FDHLU");

                // the next declaration of the period gets the next number
                s.Execute("menu CALLAZA_IS_Odoslanie");
                Assert.Contains("CALLAZA_ECISH [edit] = \"2\"", s.Execute("show CALLAZA_FDHLU"));
                s.Execute("select CALLAZA_FDHLU CALLAZA_CFC N");
                Assert.DoesNotContain("MessageBox", s.Execute("press CALLAZA_FDHLU 1"));
                Assert.Equal("2|D|" + DefaultPeriod() + "|1|N|R|1|1|N|manager|EUR", Value(s, Header + " WHERE Code = '00000002'"));
                form = s.Execute("show CALLAZA_FDHLU");
                Assert.Contains("mode=OK", form);
                Assert.Contains("CALLAZA_EOHLA@ [edit] = \"2\"", form);
                Assert.Contains("CALLAZA_ECISH [edit] = \"2\"", form);
            }
        }

        [Fact]
        public void ASecondNilDeclarationOfTheSamePeriodIsNotSaved()
        {
            using (var s = TestSession.Start())
            {
                Unit(s, 1, "1", "1");
                Settings(s, 1);
                Declaration(s, 1, "1", "D", "03", 2024, 1, "N", "R");
                s.Execute("menu CALLAZA_IS_Odoslanie");
                s.Execute("select CALLAZA_FDHLU CALLAZA_CMES 03");
                s.Execute("select CALLAZA_FDHLU CALLAZA_CROK 2024");
                s.Execute("select CALLAZA_FDHLU CALLAZA_CFC N");
                Assert.Contains("A nil declaration exists for this reporting unit, flow and period and has not been cancelled", s.Execute("press CALLAZA_FDHLU 1"));
                Assert.Equal("1", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IOHLA\""));
                Assert.Contains("mode=ADD", s.Execute("show CALLAZA_FDHLU"));
            }
        }

        // The menu's checks: user settings, the unit's setting for the flow, the validity of the unit
        // and of the contact person; the Czech company's setting "Y" opens the Czech form.
        [Fact]
        public void TheMenuChecksTheSettingsAndTheirValidityAndOpensTheFormOfTheUnitsSetting()
        {
            using (var s = TestSession.Start())
            {
                Assert.Contains("User manager has no Intrastat user settings", s.Execute("menu CALLAZA_IS_Odoslanie"));
                Unit(s, 1, "N", "2");
                Settings(s, 1, DateTime.Today.AddDays(-1));
                Assert.Contains("files no declaration for this flow", s.Execute("menu CALLAZA_IS_Odoslanie"));
                // the contact person is checked only when the unit has no end of validity
                Assert.Contains("validity of the contact person of your user settings has ended", s.Execute("menu CALLAZA_IS_Prijatie"));
                Run(s, "UPDATE \"@CALLAZA_IOKO\" SET U_CALLAZA_DAE = NULL");
                Assert.Contains("Form opened: CALLAZA_FDHLZ_1 CALLAZA_FDHLZ", s.Execute("menu CALLAZA_IS_Prijatie"));
                string form = s.Execute("show CALLAZA_FDHLZ");
                Assert.Contains("CALLAZA_CTOK [combo_box] = \"Arrival\"", form);
                Assert.Contains("CALLAZA_CZJED [combo_box] = \"Simplified\"", form);
                s.Execute("close CALLAZA_FDHLZ");
                Run(s, "UPDATE \"@CALLAZA_IOSJ\" SET U_CALLAZA_DAE = '" + Date(DateTime.Today.AddDays(-1)) + "'");
                string output = s.Execute("menu CALLAZA_IS_Prijatie");
                Assert.Contains("validity of the reporting unit of your user settings has ended", output);
                Assert.DoesNotContain("Form opened", output);
            }
            using (var s = TestSession.Start("CZ"))
            {
                Unit(s, 1, "N", "Y");
                Settings(s, 1);
                Assert.Contains("Form opened: CALLAZA_FDHLCZ_1 CALLAZA_FDHLCZ", s.Execute("menu CALLAZA_IS_Prijatie"));
                s.Execute("select CALLAZA_FDHLCZ CALLAZA_CFC N");
                s.Execute("press CALLAZA_FDHLCZ 1");
                Assert.Equal("1|A|" + DefaultPeriod() + "|Y|N|R|1|1|N|manager|CZK", Value(s, Header));
            }
        }

        // The period, the flow and the unit give the declaration its number (the next one of the unit,
        // flow and period).
        [Fact]
        public void ThePeriodAndTheUnitGiveTheDeclarationTheNextNumberOfTheirDeclarations()
        {
            using (var s = TestSession.Start())
            {
                Unit(s, 1, "1", "1");
                Unit(s, 2, "1", "1");
                Settings(s, 1);
                Declaration(s, 1, "1", "D", "03", 2024, 1, "O", "O");
                Declaration(s, 2, "1", "D", "03", 2024, 2, "M", "R");
                Declaration(s, 3, "1", "A", "04", 2024, 1, "O", "R");
                s.Execute("menu CALLAZA_IS_Odoslanie");
                s.Execute("select CALLAZA_FDHLU CALLAZA_CROK 2024");
                s.Execute("select CALLAZA_FDHLU CALLAZA_CMES 03");
                Assert.Contains("CALLAZA_ECISH [edit] = \"3\"", s.Execute("show CALLAZA_FDHLU"));
                s.Execute("select CALLAZA_FDHLU CALLAZA_CMES 04");
                Assert.Contains("CALLAZA_ECISH [edit] = \"1\"", s.Execute("show CALLAZA_FDHLU"));
                s.Execute("select CALLAZA_FDHLU CALLAZA_CMES 03");
                s.Execute("set CALLAZA_FDHLU CALLAZA_EOSJ 2");
                Assert.Contains("CALLAZA_ECISH [edit] = \"1\"", s.Execute("show CALLAZA_FDHLU"));
            }
        }

        // An existing declaration opens in the form of its type, with its items, their count and total.
        [Fact]
        public void AnExistingDeclarationOpensInTheFormOfItsTypeWithItsItemsTheirCountAndTotal()
        {
            using (var s = TestSession.Start())
            {
                Unit(s, 1, "1", "2");
                Settings(s, 1);
                Declaration(s, 1, "1", "D", "03", 2024, 1, "O", "R");
                Item(s, 1, 1, 1, "84713000", 12.5m, 1000m);
                Item(s, 2, 1, 2, "85171300", 3m, 250.5m);
                Declaration(s, 2, "2", "A", "03", 2014, 1, "O", "R");
                Item(s, 3, 2, 1, "84713000", 7m, 300m);

                Open(s, 1);
                string form = s.Execute("show CALLAZA_FDHLU");
                Assert.Contains("mode=OK", form);
                Assert.Contains("CALLAZA_EPOCP [edit] = \"2\"", form);
                Assert.Contains("CALLAZA_ESUMH [edit] = \"1250.5\"", form);
                Assert.Contains("84713000", form);
                Assert.Contains("85171300", form);
                // the period can no longer be changed, the items can
                Assert.Contains("CALLAZA_CMES [combo_box] = \"03 - March\"", form);
                Assert.Contains("Item CALLAZA_CMES is disabled", s.Execute("select CALLAZA_FDHLU CALLAZA_CMES 04"));
                Assert.DoesNotContain("5 [button] \"Items\" disabled", form);

                Open(s, 2);
                form = s.Execute("show CALLAZA_FDHLZ");
                Assert.Contains("CALLAZA_EOHLA@ [edit] = \"2\"", form);
                Assert.Contains("CALLAZA_EPOCP [edit] = \"1\"", form);
                Assert.Contains("CALLAZA_ESUMH [edit] = \"300\"", form);
                Assert.Contains("84713000", form);
            }
        }

        // The option dialog of the simplified declaration: the operation's pane with option 1, the
        // chosen option goes back to the declaration, which runs the operation; closing it cancels.
        [Fact]
        public void TheOptionDialogHandsTheChosenModeBackToTheSimplifiedDeclaration()
        {
            using (var s = TestSession.Start())
            {
                Unit(s, 1, "1", "2");
                Settings(s, 1);
                Declaration(s, 1, "2", "A", "03", 2014, 1, "O", "R");
                Item(s, 1, 1, 1, "84713000", 7m, 300m);
                Open(s, 1);

                Assert.Contains("Form opened: CALLAZA_FDGET", s.Execute("press CALLAZA_FDHLZ 6"));
                string dialog = s.Execute("show CALLAZA_FDGET");
                Assert.Contains("pane=2", dialog);
                Assert.Contains("CALLAZA_OTK1 [option_button] (o)", dialog);
                string output = s.Execute("close CALLAZA_FDGET");
                Assert.Contains("Form closed: CALLAZA_FDGET", output);
                Assert.DoesNotContain("MessageBox", output);

                s.Execute("press CALLAZA_FDHLZ 6");
                // a click on the declaration while the dialog is open keeps the pending operation
                s.Execute("click CALLAZA_FDHLZ CALLAZA_MHLZ Col2 1");
                s.Execute("press CALLAZA_FDGET CALLAZA_OTK3");
                s.Execute("answer 2");
                output = s.Execute("press CALLAZA_FDGET CALLAZA_BDO");
                Assert.Contains("Form closed: CALLAZA_FDGET", output);
                Assert.Contains("MessageBox: Do you want to accumulate the items of the declaration?", output);
                Assert.Equal("N", Value(s, "SELECT U_CALLAZA_BLK FROM \"@CALLAZA_IOHLA\""));
            }
        }

        // Job 3: a blocked declaration is unblocked, a sent one released for changes.
        [Fact]
        public void UnblockingAndReleasingChangeTheStateOfTheDeclaration()
        {
            using (var s = TestSession.Start())
            {
                Unit(s, 1, "1", "1");
                Settings(s, 1);
                Declaration(s, 1, "1", "D", "03", 2024, 1, "O", "R", "Y");
                Declaration(s, 2, "1", "D", "04", 2024, 1, "O", "O");

                Open(s, 1);
                Assert.Matches("CALLAZA_BBLK \\[button\\] \"Unblock\"\r?\n", s.Execute("show CALLAZA_FDHLU"));
                s.Execute("press CALLAZA_FDHLU CALLAZA_BBLK");
                Assert.Equal("N", Value(s, "SELECT U_CALLAZA_BLK FROM \"@CALLAZA_IOHLA\" WHERE Code = '00000001'"));
                string form = s.Execute("show CALLAZA_FDHLU");
                Assert.Contains("CALLAZA_EBLK [edit] = \"N\"", form);
                Assert.Contains("CALLAZA_BBLK [button] \"Unblock\" disabled hidden", form);
                s.Execute("close CALLAZA_FDHLU");

                Open(s, 2);
                form = s.Execute("show CALLAZA_FDHLU");
                Assert.Contains("1 [button] \"OK\" disabled", form);
                Assert.Matches("CALLAZA_BODB \\[button\\] \"Release\"\r?\n", form);
                s.Execute("answer 1");
                string output = s.Execute("press CALLAZA_FDHLU CALLAZA_BODB");
                Assert.Contains("The declaration was sent. Do you want to release it for changes?", output);
                Assert.Contains("The declaration is released for changes.", output);
                Assert.Equal("R", Value(s, "SELECT U_CALLAZA_STAV FROM \"@CALLAZA_IOHLA\" WHERE Code = '00000002'"));
                form = s.Execute("show CALLAZA_FDHLU");
                Assert.Contains("CALLAZA_CSTAV [combo_box] = \"In progress\"", form);
                Assert.Contains("CALLAZA_BODB [button] \"Release\" disabled hidden", form);
                Assert.DoesNotContain("1 [button] \"OK\" disabled", form);
                Assert.DoesNotContain("CALLAZA_BTST [button] \"Check\" disabled", form);
            }
        }

        // A saved nil declaration changed and saved again is updated, not inserted a second time;
        // a saved original is checked on "1" in the processing mode of its combo box.
        [Theory]
        [InlineData("SK", "1", "CALLAZA_FDHLU")]
        [InlineData("CZ", "Y", "CALLAZA_FDHLCZ")]
        public void SavingASavedDeclarationUpdatesItAndRunsTheCheckInItsProcessingMode(string country, string type, string form)
        {
            using (var s = TestSession.Start(country))
            {
                Unit(s, 1, type, type);
                Settings(s, 1);
                Declaration(s, 1, type, "D", "03", 2024, 1, "N", "R");
                Declaration(s, 2, type, "D", "04", 2024, 1, "O", "R");
                Run(s, "UPDATE \"@CALLAZA_IOHLA\" SET U_CALLAZA_SH = 'H' WHERE Code = '00000002'");
                Open(s, 1);
                s.Execute("select " + form + " CALLAZA_CSH P");
                s.Execute("press " + form + " 1");
                Assert.Equal("1|P", Value(s, "SELECT COUNT(*) || '|' || MAX(U_CALLAZA_SH) FROM \"@CALLAZA_IOHLA\" WHERE U_CALLAZA_MES = '03'"));
                s.Execute("close " + form);
                Open(s, 2);
                Assert.Contains("sp_CALLAZA_IS_KontrolaPoloziekX does not exist", s.Execute("press " + form + " 1"));
            }
        }

        [Fact]
        public void ABlockedDeclarationRefusesItsItemsUntilItIsUnblocked()
        {
            using (var s = TestSession.Start())
            {
                Unit(s, 1, "1", "1");
                Settings(s, 1);
                Declaration(s, 1, "1", "D", "03", 2024, 1, "O", "R", "Y");
                Open(s, 1);
                string output = s.Execute("press CALLAZA_FDHLU 5");
                Assert.Contains("The declaration is blocked", output);
                Assert.DoesNotContain("Form opened", output);
                Assert.Equal("Y", Value(s, "SELECT U_CALLAZA_BLK FROM \"@CALLAZA_IOHLA\""));
            }
        }
    }
}
