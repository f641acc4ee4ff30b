// Stand-in for the base framework's business class (CALLAZA.Base.Bussiness.CALLAZA_Bussiness): date,
// time and number conversions between the client's ("SAP") form and the SQL form, parsing, padding
// and rounding. SQL dates are "yyyyMMdd" ("yyyy-MM-dd" when separated); the client's dates are
// "dd.MM.yyyy" (read also as dd.MM.yy, yyyyMMdd, yyyy-MM-dd ...). SQL numbers use '.' and no
// thousands separator; the client's numbers are read with '.' or ',' as the decimal separator.
using System;
using System.Globalization;
using CALLAZA.Base.DataProvider;

namespace CALLAZA.Base.Bussiness
{
    public partial class CALLAZA_Bussiness
    {
        /// <summary>The client's date format.</summary>
        public const string CALLAZA_c_SapDateFormat = "dd.MM.yyyy";

        #region Dates and times

        /// <summary>
        /// A date in the client's form (or any form CALLAZA_DbConvert reads) as "yyyyMMdd", or as
        /// "yyyy-MM-dd" when callaza_a_bSeparated is set; "" for an empty or unreadable text.
        /// </summary>
        public string CALLAZA_m_ConvertDateSapToSql(string callaza_a_sDate, bool callaza_a_bSeparated = false, SAPbobsCOM.Company callaza_a_sboCompany = null)
        {
            DateTime callaza_l_dt;
            if (!CALLAZA_DbConvert.CALLAZA_m_TryParseDate(callaza_a_sDate, out callaza_l_dt))
            {
                return "";
            }
            return callaza_l_dt.ToString(callaza_a_bSeparated ? "yyyy-MM-dd" : "yyyyMMdd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A date in SQL form ("yyyyMMdd", "yyyy-MM-dd", a date-time text) in the client's form
        /// "dd.MM.yyyy"; "" for an empty or unreadable text.
        /// </summary>
        public string CALLAZA_m_ConvertDateSqlToSap(string callaza_a_sDate)
        {
            DateTime callaza_l_dt;
            if (!CALLAZA_DbConvert.CALLAZA_m_TryParseDate(callaza_a_sDate, out callaza_l_dt))
            {
                return "";
            }
            return callaza_l_dt.ToString(CALLAZA_c_SapDateFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A date "yyyyMMdd" (or another readable form) as "yyyy-MM-dd"; "" when unreadable.
        /// </summary>
        public string CALLAZA_m_ConvertDateSqlToSqlSeparated(string callaza_a_sDate)
        {
            DateTime callaza_l_dt;
            if (!CALLAZA_DbConvert.CALLAZA_m_TryParseDate(callaza_a_sDate, out callaza_l_dt))
            {
                return "";
            }
            return callaza_l_dt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Today as "yyyyMMdd", or "yyyy-MM-dd" when callaza_a_bSeparated is set.
        /// </summary>
        public string CALLAZA_m_GetCurrentDateForSQL(bool callaza_a_bSeparated)
        {
            return DateTime.Today.ToString(callaza_a_bSeparated ? "yyyy-MM-dd" : "yyyyMMdd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Today in SQL order with the given separator between year, month and day ("-" gives
        /// "yyyy-MM-dd").
        /// </summary>
        public string CALLAZA_m_GetCurrentDateForSQL(string callaza_a_sSeparator)
        {
            string s = callaza_a_sSeparator ?? "";
            DateTime d = DateTime.Today;
            return d.ToString("yyyy", CultureInfo.InvariantCulture) + s + d.ToString("MM", CultureInfo.InvariantCulture) + s + d.ToString("dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Today in the client's form.
        /// </summary>
        public string CALLAZA_m_GetCurrentDateForSAP()
        {
            return DateTime.Today.ToString(CALLAZA_c_SapDateFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The time now as "HHmmss" (for file names and SQL).
        /// </summary>
        public string CALLAZA_m_GetCurrentTimeForSQL()
        {
            return DateTime.Now.ToString("HHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The time now: "HHmm" (the form a time field stores) when callaza_a_bForDB is set,
        /// otherwise "HH:mm".
        /// </summary>
        public string CALLAZA_m_GetTime(bool callaza_a_bForDB)
        {
            return DateTime.Now.ToString(callaza_a_bForDB ? "HHmm" : "HH:mm", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The seconds of the time now ("00".."59").
        /// </summary>
        public string CALLAZA_m_GetSeconds()
        {
            return DateTime.Now.ToString("ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The current year.
        /// </summary>
        public int CALLAZA_m_VratAktualnyRok()
        {
            return DateTime.Today.Year;
        }

        /// <summary>
        /// The previous month as "01".."12" (January gives "12").
        /// </summary>
        public string CALLAZA_m_VratAktaulnyMesiacMinus1()
        {
            return DateTime.Today.AddMonths(-1).Month.ToString("00", CultureInfo.InvariantCulture);
        }

        #endregion

        #region Numbers

        /// <summary>
        /// A number in the client's form ("1 234,56", "1,234.56", "12.5", "EUR 10") in SQL form
        /// ("1234.56"); "0" for an empty text. An unreadable text is returned trimmed.
        /// </summary>
        public string CALLAZA_m_ConvertNumberSapToSql(string callaza_a_sNumber)
        {
            string callaza_l_s = (callaza_a_sNumber ?? "").Trim();
            if (callaza_l_s == "")
            {
                return "0";
            }
            decimal callaza_l_d;
            if (CALLAZA_DbConvert.CALLAZA_m_TryParseDecimal(callaza_l_s, out callaza_l_d))
            {
                return callaza_l_d.ToString(CultureInfo.InvariantCulture);
            }
            return callaza_l_s;
        }

        /// <summary>
        /// A number in SQL form in the client's form ('.' as the decimal separator, no thousands
        /// separator, no trailing zeros after the point); "0" for an empty text.
        /// </summary>
        public string CALLAZA_m_ConvertNumberSqlToSap(string callaza_a_sNumber)
        {
            string callaza_l_s = (callaza_a_sNumber ?? "").Trim();
            if (callaza_l_s == "")
            {
                return "0";
            }
            decimal callaza_l_d;
            if (CALLAZA_DbConvert.CALLAZA_m_TryParseDecimal(callaza_l_s, out callaza_l_d))
            {
                string callaza_l_sOut = callaza_l_d.ToString(CultureInfo.InvariantCulture);
                if (callaza_l_sOut.Contains("."))
                {
                    callaza_l_sOut = callaza_l_sOut.TrimEnd('0').TrimEnd('.');
                }
                return callaza_l_sOut == "-0" ? "0" : callaza_l_sOut;
            }
            return callaza_l_s;
        }

        /// <summary>
        /// A number with the given count of decimals, '.' as the separator ("12.500" for 12.5, 3).
        /// </summary>
        public string CALLAZA_m_TransformNumberToString(decimal callaza_a_dNumber, int callaza_a_iDecimals)
        {
            int callaza_l_iDec = Math.Max(0, callaza_a_iDecimals);
            decimal callaza_l_d = decimal.Round(callaza_a_dNumber, Math.Min(callaza_l_iDec, 28), MidpointRounding.AwayFromZero);
            return callaza_l_d.ToString("F" + callaza_l_iDec.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Pads the text on the left with zeros to the given length ("12", 5 gives "00012"); a
        /// longer text is kept.
        /// </summary>
        public string CALLAZA_m_DoplnNaPocetZnakov(string callaza_a_sValue, int callaza_a_iLength)
        {
            return (callaza_a_sValue ?? "").Trim().PadLeft(Math.Max(0, callaza_a_iLength), '0');
        }

        public string CALLAZA_m_DoplnNaPocetZnakov(int callaza_a_iValue, int callaza_a_iLength)
        {
            return CALLAZA_m_DoplnNaPocetZnakov(callaza_a_iValue.ToString(CultureInfo.InvariantCulture), callaza_a_iLength);
        }

        /// <summary>
        /// Rounds to the given count of decimals, halves away from zero (2.5 gives 3, -2.5 gives
        /// -3).
        /// </summary>
        public decimal CALLAZA_m_ZaokruhliMatematicky(decimal callaza_a_dNumber, int callaza_a_iDecimals)
        {
            return decimal.Round(callaza_a_dNumber, Math.Max(0, Math.Min(callaza_a_iDecimals, 28)), MidpointRounding.AwayFromZero);
        }

        #endregion

        #region Parsing

        /// <summary>
        /// An integer from a text ("12", "12.0", "1 234"); a fraction is rounded half away from
        /// zero; 0 for an empty or unreadable text.
        /// </summary>
        public int CALLAZA_m_ParseInt(string callaza_a_sValue)
        {
            decimal callaza_l_d;
            if (!CALLAZA_DbConvert.CALLAZA_m_TryParseDecimal(callaza_a_sValue, out callaza_l_d) || callaza_l_d > int.MaxValue || callaza_l_d < int.MinValue)
            {
                return 0;
            }
            return (int)decimal.Round(callaza_l_d, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// A decimal from a text with '.' or ',' as the decimal separator; 0 for an empty or
        /// unreadable text.
        /// </summary>
        public decimal CALLAZA_m_ParseDecimal(string callaza_a_sValue)
        {
            decimal callaza_l_d;
            return CALLAZA_DbConvert.CALLAZA_m_TryParseDecimal(callaza_a_sValue, out callaza_l_d) ? callaza_l_d : 0m;
        }

        /// <summary>
        /// A double from a text (also in exponent form); 0 for an empty or unreadable text.
        /// </summary>
        public double CALLAZA_m_ParseDouble(string callaza_a_sValue)
        {
            string callaza_l_s = (callaza_a_sValue ?? "").Trim();
            double callaza_l_d;
            if (double.TryParse(callaza_l_s, NumberStyles.Float, CultureInfo.InvariantCulture, out callaza_l_d))
            {
                return callaza_l_d;
            }
            return (double)CALLAZA_m_ParseDecimal(callaza_l_s);
        }

        /// <summary>
        /// A date from a text in any form CALLAZA_DbConvert reads (yyyyMMdd, dd.MM.yy ...);
        /// DateTime.MinValue for an empty or unreadable text.
        /// </summary>
        public DateTime CALLAZA_m_ParseDateTime(string callaza_a_sValue)
        {
            DateTime callaza_l_dt;
            return CALLAZA_DbConvert.CALLAZA_m_TryParseDate(callaza_a_sValue, out callaza_l_dt) ? callaza_l_dt : DateTime.MinValue;
        }

        #endregion
    }
}
