/*
 * Starts the add-on through a TestSession on a company database and checks what it does when it
 * starts, which menus it registers and the layout of one form. The first test starts twice with
 * the same settings. The first start must create and install the tables, and the second start must
 * find them already there. The second test drives the client through text commands such as menus,
 * menu, show and language, and matches the text they return.
 */
using Xunit;
using static CALLAZA.INTRASTAT.Tests.Db;

namespace CALLAZA.INTRASTAT.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartCreatesTheTablesAndLoadsTheSegmentAgainActiveAndTheSecondStartIsActiveAtOnce()
        {
            // Both starts share these settings, so the second start runs against the database the
            // first one prepared.
            var settings = TestSession.Settings();
            using (var first = TestSession.Start(settings))
            {
                Assert.Contains("user tables", first.StartOutput);
                Assert.Contains("installed", first.StartOutput);
                Assert.True(first.Segment.CALLAZA_p_AddOnActive);
                // The table is created but holds no rows yet.
                Assert.Equal("0", Value(first.Company, "SELECT COUNT(*) FROM \"@CALLAZA_IOHLA\""));
                Assert.Equal("Y", Value(first.Company, "SELECT U_AKT FROM \"@CALLAZA_SEGM88\" WHERE Code = 'IS'"));
                // the licence check refuses: demo mode
                Assert.True(CALLAZA_DEMO.CALLAZA_p_UseDemo);
            }
            // The tables already exist now, so the output must not mention them, yet the segment
            // must still come up active.
            using (var second = TestSession.Start(settings))
            {
                Assert.DoesNotContain("user tables", second.StartOutput);
                Assert.DoesNotContain("installed", second.StartOutput);
                Assert.True(second.Segment.CALLAZA_p_AddOnActive);
            }
        }

        [Fact]
        public void MenuHoldsEveryEntryOpensTheReportingUnitFormAndFollowsTheLanguage()
        {
            using (var session = TestSession.Start())
            {
                string menus = session.Execute("menus");
                foreach (string uid in new[] { "Odoslanie", "Prijatie", "OprHlasenie", "Hlasenia", "GenerXML", "Spravy", "PolVypisCZ",
                    "VzoryPol", "CS", "MerneJednotky", "DodPodm", "DruhDopravy", "DruhObchodu", "Staty", "Region", "VynHmot", "TypDekl",
                    "StatZnak", "ColKurz", "NastaveniaS", "NastaveniaUser", "SJ", "KO", "ImportCL", "ModifyCS" })
                {
                    // The trailing space matches the whole uid, so one entry cannot pass as the
                    // start of a longer one.
                    Assert.Contains("CALLAZA_IS_" + uid + " ", menus);
                }

                // The opened form is reported by its uid (type plus "_1") and then its type.
                Assert.Contains("Form opened: CALLAZA_FDSJ_1 CALLAZA_FDSJ", session.Execute("menu CALLAZA_IS_SJ"));
                string form = session.Execute("show CALLAZA_FDSJ");
                Assert.Contains("CALLAZA_EOSJ@ [edit]", form);
                Assert.Contains("CALLAZA_CODOS [combo_box]", form);

                // After switching to SK the same menu shows its Slovak title.
                session.Execute("language SK");
                Assert.Contains("CALLAZA_IS_SJ - Spravodajské jednotky", session.Execute("menus"));
            }
        }
    }
}
