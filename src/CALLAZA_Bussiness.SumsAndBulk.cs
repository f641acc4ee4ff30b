/*
 * Computes a converted sum on a SAPbouiCOM form, starts bulk jobs on background threads, and
 * offers lookup and date-text helpers. CALLAZA_m_TestCurrency and its CZ variant get a rate and
 * apply it to the CALLAZA_ESUMF value. The rate is "1" for the local currency and otherwise comes
 * from a SQL lookup by currency and date. The amount is multiplied or divided according to
 * CALLAZA_p_DirectRate, rounded, and written to CALLAZA_ESUMS only when the text differs. SQL text
 * is built by replacing placeholders in query templates with values passed through
 * CALLAZA_m_SqlValue. Each bulk method checks an sp_ name with CALLAZA_m_VerifySP, fills instance
 * ArrayLists, marks and closes the form and starts a thread; a declined confirmation calls
 * CALLAZA_m_BlokujHlasenie instead.
 */
using System;
using System.Data;
using System.Collections;
using System.Threading;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal of a template,
        /// e.g. it's becomes it''s. Null stays null, and string.Replace with a null replacement
        /// removes the placeholder, so a null argument leaves nothing in its place.
        /// </summary>
        private static string CALLAZA_m_SqlValue(string callaza_a_sValue)
        {
            return callaza_a_sValue == null ? null : callaza_a_sValue.Replace("'", "''");
        }

        #region --- DataConnect Manage Methods ---
        /// <summary>
        /// Returns false only when CALLAZA_m_GetSumS yields empty text, which happens when no rate
        /// was found. Otherwise it returns true whether or not CALLAZA_ESUMS was rewritten.
        /// </summary>
        public bool CALLAZA_m_TestCurrency(CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm, int callaza_a_iSumDec)
        {
            // Starts true so that an unchanged sum and a rewritten sum both report success.
            bool callaza_l_bResult = true;

            try
            {
                // An empty result here means the rate lookup found nothing; in that case
                // CALLAZA_m_GetCurrencyRate has already called CALLAZA_m_KurzovyListok before
                // returning.
                string callaza_l_sSumsNew = CALLAZA_m_GetSumS(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec);
                if(callaza_l_sSumsNew != "")
                {
                    // The stored sum is read as text and compared with the new text as is, not as
                    // numbers, so any difference in formatting also counts as a change and
                    // triggers a rewrite.
                    string callaza_l_sSumsOld = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMS").ToString();
                    if(callaza_l_sSumsNew != callaza_l_sSumsOld)
                    {
                        // CALLAZA_m_CalculateSum computes the sum again from scratch, including
                        // the rate lookup, rather than reusing the value just compared.
                        CALLAZA_m_CalculateSum(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec);
                    }
                }
                else
                {
                    // Without a rate the form keeps its old CALLAZA_ESUMS value, and the caller
                    // learns that the sum could not be computed.
                    callaza_l_bResult = false;
                }
            }
            catch(Exception ecf_oException)
            {
                throw ecf_oException;
            }

            return callaza_l_bResult;
        }

        /// <summary>
        /// Like CALLAZA_m_TestCurrency, except that when the monthly switch applies for the year
        /// and month, the CZ rate query is used instead.
        /// </summary>
        public bool CALLAZA_m_TestCurrencyCZ(CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm, int callaza_a_iSumDec, string callaza_a_sRok, string callaza_a_sMes)
        {
            bool callaza_l_bResult = true;

            try
            {
                // When CALLAZA_m_ManageColnyKurz returns false for this year and month, the whole
                // check falls back to the non-CZ path, including its rate lookup.
                if(!CALLAZA_m_ManageColnyKurz(callaza_a_sRok.ToString(), callaza_a_sMes.ToString()))
                {
                    callaza_l_bResult = CALLAZA_m_TestCurrency(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec);
                }
                else
                {
                    // callaza_a_sRok and callaza_a_sMes are passed down to
                    // CALLAZA_m_GetCurrencyRateCZ, which checks CALLAZA_m_ManageColnyKurz again
                    // with the same values and so takes the same branch as this method.
                    string callaza_l_sSumsNewCZ = CALLAZA_m_GetSumSCZ(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec, callaza_a_sRok, callaza_a_sMes);
                    if(callaza_l_sSumsNewCZ != "")
                    {
                        string callaza_l_sSumsOldCZ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMS").ToString();
                        if(callaza_l_sSumsNewCZ != callaza_l_sSumsOldCZ)
                        {
                            // The sum is computed again inside CALLAZA_m_CalculateSumCZ rather
                            // than reusing the value just compared.
                            CALLAZA_m_CalculateSumCZ(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec, callaza_a_sRok, callaza_a_sMes);
                        }
                    }
                    else
                    {
                        callaza_l_bResult = false;
                    }
                }
            }
            catch(Exception ecf_oException)
            {
                throw ecf_oException;
            }

            return callaza_l_bResult;
        }

        /// <summary>
        /// Returns the rate as text. It is "1" when CALLAZA_CCURR equals the local currency;
        /// otherwise it is the first value of the rate query for that currency and the
        /// CALLAZA_EDATF date, or "" when the query gives nothing. Example: with the local currency
        /// selected, the rate is "1", so CALLAZA_m_GetSumS gives the same amount whether it
        /// multiplies or divides.
        /// </summary>
        private string CALLAZA_m_GetCurrencyRate(CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm)
        {
            string callaza_l_sRate = "";

            try
            {
                // The comparison is an exact, case-sensitive string match against
                // CALLAZA_p_LocalCurrency.
                string callaza_l_sCurr = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CCURR").ToString();

                if(callaza_l_sCurr != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    string callaza_l_sDate = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString();
                    // The form date is turned into SQL form before it goes into the query
                    // template; the same converted date is also passed to CALLAZA_m_KurzovyListok
                    // below.
                    callaza_l_sDate = CALLAZA_m_ConvertDateSapToSql(callaza_l_sDate, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                    // Both values are quote-escaped; parameter1 receives the currency and
                    // parameter2 the converted date.
                    string callaza_l_sSQL = callaza_i_sSelectCurrencyRate.Replace("callaza_parameter1", CALLAZA_m_SqlValue(callaza_l_sCurr));
                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2", CALLAZA_m_SqlValue(callaza_l_sDate));

                    callaza_l_sRate = CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQL);
                    // An empty rate means nothing was found for this currency and date. The caller
                    // form is stored, and CALLAZA_m_KurzovyListok is then called with the currency
                    // and the converted date. The rate stays empty, so CALLAZA_m_GetSumS returns
                    // "" and the test methods report false.
                    if(callaza_l_sRate == "")
                    {
                        callaza_a_clsForm.CALLAZA_p_CallerForm = callaza_a_clsForm;
                        CALLAZA_m_KurzovyListok(callaza_l_sCurr, callaza_l_sDate);
                    }
                }
                else
                    callaza_l_sRate = "1";
            }
            catch(Exception ecf_oException)
            {
                throw ecf_oException;
            }

            return callaza_l_sRate;
        }
        
        /// <summary>
        /// Same result contract as CALLAZA_m_GetCurrencyRate ("1" for the local currency, "" when
        /// nothing is found). When CALLAZA_m_ManageColnyKurz is true, the rate comes from the CZ
        /// query with four placeholders. In direct mode that rate is divided by its coefficient
        /// before it is returned.
        /// </summary>
        private string CALLAZA_m_GetCurrencyRateCZ(CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sRok, string callaza_a_sMes)
        {
            string callaza_l_sRate = "";

            try
            {
                // The same year and month switch as in CALLAZA_m_TestCurrencyCZ, so both methods
                // always pick the same rate source.
                if(!CALLAZA_m_ManageColnyKurz(callaza_a_sRok.ToString(), callaza_a_sMes.ToString()))
                {
                    // Fallback branch: the plain rate lookup, including its own
                    // CALLAZA_m_KurzovyListok call when nothing is found.
                    callaza_l_sRate = CALLAZA_m_GetCurrencyRate(callaza_a_clsForm, callaza_a_sboForm);
                }
                else
                {
                    string callaza_l_sCurr = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CCURR").ToString();

                    if(callaza_l_sCurr != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                    {   // nie je naša mena
                        string callaza_l_sDate = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString();
                        callaza_l_sDate = CALLAZA_m_ConvertDateSapToSql(callaza_l_sDate, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                        // The CZ template takes the currency, the converted CALLAZA_EDATF date,
                        // and callaza_a_sRok and callaza_a_sMes as given, each quote-escaped.
                        string callaza_l_sSQL = callaza_i_sSelectCurrencyRateCZ.Replace("callaza_parameter1", CALLAZA_m_SqlValue(callaza_l_sCurr));
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2", CALLAZA_m_SqlValue(callaza_l_sDate));
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter3", CALLAZA_m_SqlValue(callaza_a_sRok));
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter4", CALLAZA_m_SqlValue(callaza_a_sMes));

                        // Only the first returned row is read; any further rows are ignored.
                        DataTable callaza_l_oTable = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                        if(callaza_l_oTable.Rows.Count > 0)
                        {
                            if(CALLAZA_p_AddOn.CALLAZA_p_DirectRate == true)
                            {
                                // In direct mode the rate is scaled down by the coefficient. For
                                // example, U_CALLAZA_KURZ 400 and U_CALLAZA_KOEF 100 give "4", so
                                // an amount of 50 later becomes 200. A zero coefficient raises
                                // DivideByZeroException, which is rethrown to the caller.
                                decimal callaza_l_dRate = CALLAZA_m_ParseDecimal(callaza_l_oTable.Rows[0]["U_CALLAZA_KURZ"].ToString());
                                decimal callaza_l_dKoef = CALLAZA_m_ParseDecimal(callaza_l_oTable.Rows[0]["U_CALLAZA_KOEF"].ToString());
                                callaza_l_sRate = (callaza_l_dRate / callaza_l_dKoef).ToString();
                            }
                            else
                            {
                                // In indirect mode the coefficient is not applied: U_CALLAZA_KURZ
                                // is returned as read, and CALLAZA_m_GetSumSCZ divides the amount
                                // by it.
                                callaza_l_sRate = callaza_l_oTable.Rows[0]["U_CALLAZA_KURZ"].ToString();
                            }
                        }

                        // This is reached with an empty rate when the query returned no rows.
                        // CALLAZA_m_KurzovyListokCZ is called without arguments, and the empty
                        // rate is returned.
                        if(callaza_l_sRate == "")
                        {
                            CALLAZA_m_KurzovyListokCZ();
                        }

                    }
                    else
                        callaza_l_sRate = "1";
                }
            }
            catch(Exception ecf_oException)
            {
                throw ecf_oException;
            }

            return callaza_l_sRate;
        }

        /// <summary>
        /// Writes whatever CALLAZA_m_GetSumS returns, so if the rate lookup finds nothing at this
        /// point, CALLAZA_ESUMS is set to empty text.
        /// </summary>
        private void CALLAZA_m_CalculateSum(CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm, int callaza_a_iSumDec)
        {
            try
            {
                CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_ESUMS", CALLAZA_m_GetSumS(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec));
            }
            catch(Exception ecf_oException)
            {
                throw ecf_oException;
            }
        }

        /// <summary>
        /// Same as CALLAZA_m_CalculateSum, but uses the CZ sum, so the rate source matches
        /// CALLAZA_m_TestCurrencyCZ for the same callaza_a_sRok and callaza_a_sMes.
        /// </summary>
        private void CALLAZA_m_CalculateSumCZ(CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm, int callaza_a_iSumDec, string callaza_a_sRok, string callaza_a_sMes)
        {
            try
            {
                CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_ESUMS", CALLAZA_m_GetSumSCZ(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec, callaza_a_sRok, callaza_a_sMes));
            }
            catch(Exception ecf_oException)
            {
                throw ecf_oException;
            }
        }

        /// <summary>
        /// Returns the converted and rounded CALLAZA_ESUMF amount in SAP number format, or "" when
        /// the rate is empty. Example: amount 100 with rate "25.5" gives 2550 in direct mode. In
        /// indirect mode it gives 100 / 25.5 = 3.9215..., which CALLAZA_m_ZaokruhliMatematicky then
        /// brings to callaza_a_iSumDec decimals, e.g. 3.92 for two.
        /// </summary>
        private string CALLAZA_m_GetSumS(CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm, int callaza_a_iSumDec)
        {
            // Stays empty unless a rate is found, which is the signal the test methods turn into
            // false.
            string callaza_l_sSumsNew = "";

            try
            {
                string callaza_l_sRate = CALLAZA_m_GetCurrencyRate(callaza_a_clsForm, callaza_a_sboForm);

                if(callaza_l_sRate != "")
                {
                    // The form value is converted from SAP number format to SQL format before
                    // parsing. After rounding, the result is formatted with the invariant culture
                    // (SQL number format) and converted back to SAP format.
                    string callaza_l_sSumf = CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMF").ToString());

                    decimal callaza_l_dSumsNew;
                    if(CALLAZA_p_AddOn.CALLAZA_p_DirectRate == true)
                    {
                        callaza_l_dSumsNew = CALLAZA_m_ParseDecimal(callaza_l_sSumf) * CALLAZA_m_ParseDecimal(callaza_l_sRate);
                    }
                    else
                    {
                        // A rate of "0" in indirect mode raises DivideByZeroException from decimal
                        // division, and it is rethrown to the caller.
                        callaza_l_dSumsNew = CALLAZA_m_ParseDecimal(callaza_l_sSumf) / CALLAZA_m_ParseDecimal(callaza_l_sRate);
                    }
                    // Rounding happens only after the conversion, to callaza_a_iSumDec decimals,
                    // so the rate is never rounded on its own.
                    callaza_l_dSumsNew = CALLAZA_m_ZaokruhliMatematicky(callaza_l_dSumsNew, callaza_a_iSumDec);
                    callaza_l_sSumsNew = CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dSumsNew.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            catch(Exception ecf_oException)
            {
                throw ecf_oException;
            }

            return callaza_l_sSumsNew;
        }

        /// <summary>
        /// Returns "" when CALLAZA_m_GetCurrencyRateCZ finds no rate, whether in its CZ branch or
        /// in its fallback to the plain lookup.
        /// </summary>
        private string CALLAZA_m_GetSumSCZ(CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm, int callaza_a_iSumDec, string callaza_a_sRok, string callaza_a_sMes)
        {
            string callaza_l_sSumsNew = "";

            try
            {
                string callaza_l_sRate = CALLAZA_m_GetCurrencyRateCZ(callaza_a_clsForm, callaza_a_sboForm, callaza_a_sRok, callaza_a_sMes);

                if(callaza_l_sRate != "")
                {
                    string callaza_l_sSumf = CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMF").ToString());

                    decimal callaza_l_dSumsNew;
                    // The same direct or indirect rule as in CALLAZA_m_GetSumS, but here the rate
                    // comes from the monthly path when that path applies.
                    if(CALLAZA_p_AddOn.CALLAZA_p_DirectRate == true)
                    {
                        callaza_l_dSumsNew = CALLAZA_m_ParseDecimal(callaza_l_sSumf) * CALLAZA_m_ParseDecimal(callaza_l_sRate);
                    }
                    else
                    {
                        callaza_l_dSumsNew = CALLAZA_m_ParseDecimal(callaza_l_sSumf) / CALLAZA_m_ParseDecimal(callaza_l_sRate);
                    }
                    callaza_l_dSumsNew = CALLAZA_m_ZaokruhliMatematicky(callaza_l_dSumsNew, callaza_a_iSumDec);
                    callaza_l_sSumsNew = CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dSumsNew.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            catch(Exception ecf_oException)
            {
                throw ecf_oException;
            }

            return callaza_l_sSumsNew;
        }
        #endregion

        #region --- Read Methods ---
        /// <summary>
        /// Looks up a description for a table name and strips the add-on prefix from it. An empty
        /// result or any failure falls back to the name itself.
        /// </summary>
        public string CALLAZA_m_GetTableDescr(string callaza_a_sTableName)
        {
            string callaza_l_sDescription = "";
            try
            {
                string callaza_l_sSQL = callaza_i_sSelectTableDescr.Replace("callaza_parameter", CALLAZA_m_SqlValue(callaza_a_sTableName));
                callaza_l_sDescription = CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQL);

                // An empty lookup result means no description was found, so the table name stands
                // in for it.
                if(callaza_l_sDescription == "")
                {
                    callaza_l_sDescription = callaza_a_sTableName;
                }
                else
                {
                    // The prefix removed is CALLAZA_p_PrefixNamespace with each '_' replaced by
                    // CALLAZA_p_AddOnPrefix plus '_'. For a namespace "NS_" and add-on prefix "IN"
                    // that is "NSIN_", so "NSIN_Items" becomes "Items". Every occurrence is
                    // removed, not only a leading one.
                    callaza_l_sDescription = callaza_l_sDescription.Replace(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace.Replace("_", CALLAZA_p_AddOn.CALLAZA_p_AddOnPrefix + "_"), "");
                }
            }
            catch
            {
                // A bare catch: any error, including a failed query, yields the table name instead
                // of an exception.
                callaza_l_sDescription = callaza_a_sTableName;
            }

            return callaza_l_sDescription;
        }

        /// <summary>
        /// Treats blank, whitespace-only and "-" values as empty after trimming. The value must not
        /// be null, since Trim is called on it.
        /// </summary>
        public bool CALLAZA_m_EmptyItem(string callaza_a_sValue)
        {
            return (callaza_a_sValue.Trim() == "" || callaza_a_sValue.Trim() == "-");
        }

        /// <summary>
        /// "ZZZ" and blank values always count as empty. "-" counts as empty only when
        /// CALLAZA_p_CLCReq is not "CZ": " - " is empty under other settings but filled under "CZ".
        /// </summary>
        public bool CALLAZA_m_EmptyItem(string callaza_a_sValue, string callaza_a_sMode)
        {
            if(CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                return (callaza_a_sValue.Trim() == "" || callaza_a_sValue.Trim() == "ZZZ");
            else
                return (callaza_a_sValue.Trim() == "" || callaza_a_sValue.Trim() == "-" || callaza_a_sValue.Trim() == "ZZZ" );
        }

        /// <summary>
        /// Both out values are set to "" first, so callers get empty text when the query finds no
        /// row. Otherwise they come from the FormType and MenuUID columns of the first row.
        /// </summary>
        public void CALLAZA_m_GetFormUDTInfo(string callaza_a_sTable, out string callaza_a_sFormType, out string callaza_a_sMenuUID)
        {
            callaza_a_sFormType = "";
            callaza_a_sMenuUID = "";

            try
            {
                string callaza_l_sSQL = callaza_i_sSelectUDTInfo.Replace("callaza_parameter1", CALLAZA_m_SqlValue(callaza_a_sTable));

                DataTable callaza_l_oTableUDTInfo = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                if(callaza_l_oTableUDTInfo.Rows.Count > 0)
                {
                    callaza_a_sFormType = callaza_l_oTableUDTInfo.Rows[0]["FormType"].ToString();
                    callaza_a_sMenuUID = callaza_l_oTableUDTInfo.Rows[0]["MenuUID"].ToString();
                }
            }
            catch(Exception ecf_oException)
            {
                throw ecf_oException;
            }
        }

        /// <summary>
        /// Returns the first value of the query built from the form, item and column IDs,
        /// substituted in that order. Unlike CALLAZA_m_GetTableDescr there is no fallback when
        /// nothing is found.
        /// </summary>
        public string CALLAZA_m_GetFormFSInfo(string callaza_a_sFormID, string callaza_a_sItemID, string callaza_a_sColID)
        {
            string callaza_l_sFormType = "";
            try
            {
                string callaza_l_sSQL = callaza_i_sSelectFSInfo.Replace("callaza_parameter1", CALLAZA_m_SqlValue(callaza_a_sFormID));
                callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2", CALLAZA_m_SqlValue(callaza_a_sItemID));
                callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter3", CALLAZA_m_SqlValue(callaza_a_sColID));
                callaza_l_sFormType = CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQL);
            }
            catch(Exception ecf_oException)
            {
                throw ecf_oException;
            }

            return callaza_l_sFormType;
        }

        /// <summary>
        /// Builds the date text without validation: year 2024 and month 3 give "2024.03.01" with
        /// separators and "20240301" without. The month is padded to two digits, the year is not,
        /// so a year below 1000 yields a shorter string.
        /// </summary>
        public string CALLAZA_m_GetFirstDayOfMonthForSQL(int callaza_a_iYear, int callaza_a_iMonth, bool callaza_a_bOutputDateSeparator)
        {
            string callaza_l_sResult = "";

            try
            {
                if(callaza_a_bOutputDateSeparator == true)
                {
                    callaza_l_sResult = callaza_a_iYear.ToString() + "." + callaza_a_iMonth.ToString().PadLeft(2, '0') + ".01";
                }
                else
                {
                    callaza_l_sResult = callaza_a_iYear.ToString() + callaza_a_iMonth.ToString().PadLeft(2, '0') + "01";
                }
            }
            catch(Exception ecf_oException)
            {
                throw ecf_oException;
            }

            return callaza_l_sResult;
        }
        /// <summary>
        /// Reuses the compact form and cuts it at fixed positions (year 0–3, month 4–5, day 6–7),
        /// so it needs a four-digit year and a two-digit month. For example, 2024, 3 and "-" give
        /// "2024-03-01". A shorter compact string makes Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string CALLAZA_m_GetFirstDayOfMonthForSQL(int callaza_a_iYear, int callaza_a_iMonth, string callaza_a_sOutputDateSeparator)
        {
            string callaza_l_sResult = "";

            try
            {
                string callaza_l_sRes = CALLAZA_m_GetFirstDayOfMonthForSQL(callaza_a_iYear, callaza_a_iMonth, false);
                string callaza_l_sYear = callaza_l_sRes.Substring(0, 4);
                string callaza_l_sMonth = callaza_l_sRes.Substring(4, 2);
                string callaza_l_sDay = callaza_l_sRes.Substring(6, 2);

                callaza_l_sResult = callaza_l_sYear + callaza_a_sOutputDateSeparator + callaza_l_sMonth + callaza_a_sOutputDateSeparator + callaza_l_sDay;
            }
            catch(Exception ecf_oException)
            {
                throw ecf_oException;
            }

            return callaza_l_sResult;
        }

        /// <summary>
        /// Finds the last day by stepping to the first day of the next month and subtracting one
        /// day, so month lengths and leap years come out right. For example, 2024 and 2 give
        /// 2024-03-01 minus one day: "20240229", or "2024.02.29" with separators.
        /// </summary>
        public string CALLAZA_m_GetLastDayOfMonthForSQL(int callaza_a_iYear, int callaza_a_iMonth, bool callaza_a_bOutputDateSeparator)
        {
            string callaza_l_sResult = "";

            try
            {
                // December has no next month in the same year, so it rolls over: 2023 and 12 parse
                // 20240101 and return 2023-12-31. The adjusted values are local copies, and the
                // caller's arguments are unchanged.
                if(callaza_a_iMonth == 12)
                {
                    callaza_a_iYear++;
                    callaza_a_iMonth = 1;
                }
                else
                {
                    callaza_a_iMonth++;
                }
                // A month above 12 (13 becomes 14) makes ParseExact throw FormatException, which
                // is rethrown. A month of 0 becomes 1 and yields the last day of the previous
                // year.
                DateTime callaza_l_oDate = DateTime.ParseExact((callaza_a_iYear.ToString() + callaza_a_iMonth.ToString().PadLeft(2, '0') + "01"), "yyyyMMdd", null);
                callaza_l_oDate = callaza_l_oDate.AddDays(-1);

                if(callaza_a_bOutputDateSeparator == true)
                {
                    callaza_l_sResult = callaza_l_oDate.ToString("yyyy.MM.dd");
                }
                else
                {
                    callaza_l_sResult = callaza_l_oDate.ToString("yyyyMMdd");
                }
            }
            catch(Exception ecf_oException)
            {
                throw ecf_oException;
            }

            return callaza_l_sResult;
        }
        /// <summary>
        /// Same fixed-position split as the first-day overload, applied to the compact last day:
        /// 2024, 2 and "/" give "2024/02/29".
        /// </summary>
        public string CALLAZA_m_GetLastDayOfMonthForSQL(int callaza_a_iYear, int callaza_a_iMonth, string callaza_a_sOutputDateSeparator)
        {
            string callaza_l_sResult = "";

            try
            {
                string callaza_l_sRes = CALLAZA_m_GetLastDayOfMonthForSQL(callaza_a_iYear, callaza_a_iMonth, false);
                string callaza_l_sYear = callaza_l_sRes.Substring(0, 4);
                string callaza_l_sMonth = callaza_l_sRes.Substring(4, 2);
                string callaza_l_sDay = callaza_l_sRes.Substring(6, 2);

                callaza_l_sResult = callaza_l_sYear + callaza_a_sOutputDateSeparator + callaza_l_sMonth + callaza_a_sOutputDateSeparator + callaza_l_sDay;
            }
            catch(Exception ecf_oException)
            {
                throw ecf_oException;
            }

            return callaza_l_sResult;
        }
		#endregion
		#region --- BulkImport,BulkKumul,BulkTest,... ---
        /// <summary>
        /// After confirmation, checks two sp_ names, prepares two parameter lists, marks and closes
        /// the form, and runs CALLAZA_m_ExecuteSP_DokladyPolozkyBulk on a new thread. The method
        /// returns without waiting for that thread.
        /// </summary>
        public void CALLAZA_m_BulkImport(string callaza_a_sOHLA, string callaza_a_sTok, string callaza_a_sMes, string callaza_a_sRok, SAPbouiCOM.Form callaza_a_sboForm)
        {
            try
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_01");
                if(CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
                {
                    // The second name is checked only when the first one passes. If either check
                    // fails, nothing more happens here and the form stays open.
                    bool callaza_l_bStart = CALLAZA_m_VerifySP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DokladyPolozky");
                    if(callaza_l_bStart == true)
                    {
                        callaza_l_bStart = CALLAZA_m_VerifySP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_ImportPolozkyDokladuBulk");
                    }

                    if(callaza_l_bStart == true)
                    {
                        // A per-user value comes from a query keyed by the SBO company user name;
                        // when the query returns nothing it defaults to "N".
                        string callaza_l_sSQLONAS = callaza_i_sSelectONAS.Replace("callaza_parameter", CALLAZA_m_SqlValue(CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName));
                        string callaza_l_sONAS = CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQLONAS);
                        if(callaza_l_sONAS == "")
                        {
                            callaza_l_sONAS = "N";
                        }

                        string callaza_l_sFZPO = "";
                        Hashtable callaza_l_htParams = new Hashtable();

                        string callaza_l_sHPozn = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_HPob").ToString();
                        string callaza_l_sEPozn = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EPob").ToString();

                        // The checkbox value is compared with "true" case-insensitively. When it
                        // is not set, callaza_l_sFZPO stays empty text.
                        if(callaza_l_sHPozn.ToLower() == "true")
                        {
                            callaza_l_sFZPO = m_SetValueFZPOB(callaza_l_sEPozn, ref callaza_l_htParams);

                        }

                        // The list is cleared and refilled in a fixed order: "X", "XX",
                        // callaza_a_sTok, callaza_a_sMes, callaza_a_sRok, the user value, the
                        // local currency, the FZPO text and callaza_a_sOHLA. These are instance
                        // fields filled before the thread starts, and Start passes no argument.
                        callaza_i_alBulkImportPar1.Clear();
                        callaza_i_alBulkImportPar1.Add("X");
                        callaza_i_alBulkImportPar1.Add("XX");
                        callaza_i_alBulkImportPar1.Add(callaza_a_sTok);
                        callaza_i_alBulkImportPar1.Add(callaza_a_sMes);
                        callaza_i_alBulkImportPar1.Add(callaza_a_sRok);
                        callaza_i_alBulkImportPar1.Add(callaza_l_sONAS);
                        callaza_i_alBulkImportPar1.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                        callaza_i_alBulkImportPar1.Add(callaza_l_sFZPO);
                        callaza_i_alBulkImportPar1.Add(callaza_a_sOHLA);

                        // Second list, in order: callaza_a_sOHLA, the user value, the local
                        // currency, and "Y" or "N" for CALLAZA_p_DirectRate.
                        callaza_i_alBulkImportPar2.Clear();
                        callaza_i_alBulkImportPar2.Add(callaza_a_sOHLA);
                        callaza_i_alBulkImportPar2.Add(callaza_l_sONAS);
                        callaza_i_alBulkImportPar2.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                        callaza_i_alBulkImportPar2.Add(CALLAZA_p_AddOn.CALLAZA_p_DirectRate == true ? "Y" : "N");

                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_02");
                        // The notice is shown before the form is closed and before the thread is
                        // started.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                        // CALLAZA_EBULK is set to "Y" before Close, while the form still exists.
                        CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EBULK", "Y");
                        callaza_a_sboForm.Close();
                        // This clears only the local parameter; callers keep their own reference
                        // to the closed form.
                        callaza_a_sboForm = null;

                        // The thread starts after the form is gone. An exception on that thread is
                        // outside this try block and does not reach this method's caller.
                        Thread callaza_l_oThreadSPExecute = new Thread(CALLAZA_m_ExecuteSP_DokladyPolozkyBulk);
                        callaza_l_oThreadSPExecute.Start();
                    }
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_03");
                    // When the user declines, a message is shown and CALLAZA_m_BlokujHlasenie is
                    // called with false.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                    CALLAZA_m_BlokujHlasenie(callaza_a_sboForm, callaza_a_sOHLA, false);
                }
            }
            catch(Exception ecf_oException)
            {
                throw ecf_oException;
            }
        }

		/// <summary>
		/// After confirmation, the report forms of types CALLAZA_FZHLA and CALLAZA_FVHLA are
		/// closed, and accumulation runs on its own thread.
		/// </summary>
		public void CALLAZA_m_BulkKumul(string callaza_a_sOHLA, SAPbouiCOM.Form callaza_a_sboForm)
        {
            try
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkKumul_01");
                if(CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
                {
                    bool callaza_l_bStart = CALLAZA_m_VerifySP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KumulaciaPoloziekHlasenia");
                    if(callaza_l_bStart == true)
                    {
                        // Accumulation takes two values, callaza_a_sOHLA and then the local
                        // currency.
                        callaza_i_alBulkKumulPar.Clear();
                        callaza_i_alBulkKumulPar.Add(callaza_a_sOHLA);
                        callaza_i_alBulkKumulPar.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_02");
                        // This is the same notice text as in CALLAZA_m_BulkImport.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                        CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EBULK", "Y");
                        callaza_a_sboForm.Close();
                        callaza_a_sboForm = null;

                        //zatvorime formu hlaseni/vstupnych ak su pripadne otvorene:
                        try
                        {
                            // Closes at most one form of type CALLAZA_FZHLA. The break leaves the
                            // loop right after Close, so enumeration does not go on over the
                            // changed Forms collection.
                            foreach(SAPbouiCOM.Form callaza_l_oSBOForm in CALLAZA_p_SboApplication.Forms)
                            {
                                if((callaza_l_oSBOForm.TypeEx == "CALLAZA_FZHLA"))
                                {
                                    callaza_l_oSBOForm.Close();
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }

                        // Each close loop has its own try with an empty catch, so a failure
                        // closing one form type neither skips the other nor stops the thread start
                        // below.
                        try
                        {
                            foreach(SAPbouiCOM.Form callaza_l_oSBOForm in CALLAZA_p_SboApplication.Forms)
                            {
                                if((callaza_l_oSBOForm.TypeEx == "CALLAZA_FVHLA"))
                                {
                                    callaza_l_oSBOForm.Close();
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }

                        // As with the import, the method returns right after Start and does not
                        // wait for the accumulation to finish.
                        Thread callaza_l_oThreadSPExecute = new Thread(CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk);
                        callaza_l_oThreadSPExecute.Start();
                    }
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_03");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                    CALLAZA_m_BlokujHlasenie(callaza_a_sboForm, callaza_a_sOHLA, false);
                }
            }
            catch(Exception ecf_oException)
            {
                throw ecf_oException;
            }
        }

        /// <summary>
        /// Mirrors CALLAZA_m_BulkKumul for de-accumulation, with the report as its only parameter.
        /// </summary>
        public void CALLAZA_m_BulkRozKumul(string callaza_a_sOHLA, SAPbouiCOM.Form callaza_a_sboForm)
        {
            try
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkRozKumul_01");
                if(CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
                {
                    // Only one sp_ name is checked here.
                    bool callaza_l_bStart = CALLAZA_m_VerifySP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_OdKumulaciaPoloziekHlasenia");
                    if(callaza_l_bStart == true)
                    {
                        // The list carries callaza_a_sOHLA alone, with no currency, unlike the
                        // accumulation list.
                        callaza_i_alBulkRozKumulPar.Clear();
                        callaza_i_alBulkRozKumulPar.Add(callaza_a_sOHLA);

                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                        CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EBULK", "Y");
                        callaza_a_sboForm.Close();
                        callaza_a_sboForm = null;

                        //zatvorime formy hlaseni/vstupnych ak su pripadne otvorene:
                        try
                        {
                            // Same close pattern as in CALLAZA_m_BulkKumul: at most one
                            // CALLAZA_FZHLA form, then, in a separate try, at most one
                            // CALLAZA_FVHLA form.
                            foreach(SAPbouiCOM.Form callaza_l_oSBOForm in CALLAZA_p_SboApplication.Forms)
                            {
                                if((callaza_l_oSBOForm.TypeEx == "CALLAZA_FZHLA"))
                                {
                                    callaza_l_oSBOForm.Close();
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }

                        try
                        {
                            foreach(SAPbouiCOM.Form callaza_l_oSBOForm in CALLAZA_p_SboApplication.Forms)
                            {
                                if((callaza_l_oSBOForm.TypeEx == "CALLAZA_FVHLA"))
                                {
                                    callaza_l_oSBOForm.Close();
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }

                        Thread callaza_l_oThreadSPExecute = new Thread(CALLAZA_m_ExecuteSP_OdKumulaciaPoloziekHlaseniaBulk);
                        callaza_l_oThreadSPExecute.Start();
                    }
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_03");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                    CALLAZA_m_BlokujHlasenie(callaza_a_sboForm, callaza_a_sOHLA, false);
                }
            }
            catch(Exception ecf_oException)
            {
                throw ecf_oException;
            }
        }

        /// <summary>
        /// The check can run silently when callaza_a_bMsg is false. A declined confirmation takes
        /// the same path as in the other bulk methods.
        /// </summary>
        public void CALLAZA_m_BulkTest(string callaza_a_sOHLA, string callaza_a_sIDPol, string callaza_a_sPriznak, bool callaza_a_bMsg, SAPbouiCOM.Form callaza_a_sboForm)
        {
            try
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkTest_01");
                // When callaza_a_bMsg is false, no confirmation is asked and the notice below is
                // not shown, so the check starts directly.
                if(!callaza_a_bMsg || CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
                {
                    // The check runs only if this sp_ name passes; otherwise nothing more happens
                    // and the form stays open.
                    bool callaza_l_bStart = CALLAZA_m_VerifySP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KontrolaPoloziek");
                    if(callaza_l_bStart == true)
                    {
                        // First list, in order: callaza_a_sOHLA, callaza_a_sIDPol,
                        // callaza_a_sPriznak, then the callaza_i_iDPP text.
                        callaza_i_alBulkTestPar1.Clear();
                        callaza_i_alBulkTestPar1.Add(callaza_a_sOHLA);
                        callaza_i_alBulkTestPar1.Add(callaza_a_sIDPol);
                        callaza_i_alBulkTestPar1.Add(callaza_a_sPriznak);
                        // callaza_i_iDPP is passed as text in the fourth position.
                        callaza_i_alBulkTestPar1.Add(callaza_i_iDPP.ToString());

                        callaza_i_alBulkTestPar2.Clear();
                        // The flag is stored boxed as a bool, unlike the text values of the first
                        // list.
                        callaza_i_alBulkTestPar2.Add(callaza_a_bMsg);

                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_02");
                        // The start notice appears only in the interactive mode, so a silent run
                        // shows no dialogs at all from this method.
                        if(callaza_a_bMsg)
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }

                        CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EBULK", "Y");
						callaza_a_sboForm.Close();
						callaza_a_sboForm = null;

                        //zatvorime formu hlaseni/vstupnych ak su pripadne otvorene:
                        try
                        {
                            // Same close pattern as in CALLAZA_m_BulkKumul; these forms are closed
                            // in silent runs too.
                            foreach(SAPbouiCOM.Form callaza_l_oSBOForm in CALLAZA_p_SboApplication.Forms)
                            {
                                if((callaza_l_oSBOForm.TypeEx == "CALLAZA_FZHLA"))
                                {
                                    callaza_l_oSBOForm.Close();
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }

                        try
                        {
                            foreach(SAPbouiCOM.Form callaza_l_oSBOForm in CALLAZA_p_SboApplication.Forms)
                            {
                                if((callaza_l_oSBOForm.TypeEx == "CALLAZA_FVHLA"))
                                {
                                    callaza_l_oSBOForm.Close();
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }

                        Thread callaza_l_oThreadSPExecute = new Thread(CALLAZA_m_ExecuteSP_KontrolaPoloziekBulk);
						callaza_l_oThreadSPExecute.Start();
                    }
                }
                else
                {
                    // This branch is reachable only when callaza_a_bMsg is true and the user
                    // declines, because a false flag short-circuits the condition above.
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_03");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                    CALLAZA_m_BlokujHlasenie(callaza_a_sboForm, callaza_a_sOHLA, false);
                }
            }
            catch(Exception ecf_oException)
            {
                throw ecf_oException;
            }
        }
		#endregion
	}
}
