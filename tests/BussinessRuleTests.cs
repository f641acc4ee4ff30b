/*
 * Checks the whole-number rounding of CALLAZA_p_Bussiness in a test session.
 * CALLAZA_m_ZaokruhliNaCeleHore takes 2.1 to 3 and -2.1 to -3, and CALLAZA_m_ZaokruhliNaCeleDole
 * takes 2.7 to 2 and -2.7 to -2, so both round the absolute value and negative amounts mirror
 * positive ones.
 */
using Xunit;

namespace CALLAZA.INTRASTAT.Tests
{
    public class BussinessRuleTests
    {
        [Fact]
        public void WholeNumberRoundingForTransportValuesWorksOnTheAbsoluteValue()
        {
            using (var session = TestSession.Start())
            {
                var bussiness = session.Segment.CALLAZA_p_Bussiness;
                Assert.Equal(3m, bussiness.CALLAZA_m_ZaokruhliNaCeleHore(2.1m));
                Assert.Equal(-3m, bussiness.CALLAZA_m_ZaokruhliNaCeleHore(-2.1m));
                Assert.Equal(-2m, bussiness.CALLAZA_m_ZaokruhliNaCeleDole(-2.7m));
                Assert.Equal(2m, bussiness.CALLAZA_m_ZaokruhliNaCeleDole(2.7m));
            }
        }
    }
}
