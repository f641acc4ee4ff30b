/*
 * Converts an Intrastat document sum from a foreign currency into the local currency on an open
 * SAP Business One form. It also reads report metadata, builds month-boundary date strings and
 * starts bulk stored-procedure jobs on background threads. The currency path runs from
 * CALLAZA_m_ConvertCurrencyCZ or one of the test methods through a rate lookup,
 * CALLAZA_m_GetCurrencyRate or its CZ variant, to CALLAZA_m_GetSumS or CALLAZA_m_GetSumSCZ; these
 * read CALLAZA_ESUMF, and their result is written to CALLAZA_ESUMS, with an empty rate string
 * stopping the conversion. CALLAZA_m_ManageColnyKurz, given the year and month, chooses between
 * the two rate paths. The four bulk methods share one sequence: confirm with the user, check that
 * the stored procedure exists, fill instance ArrayList fields, set CALLAZA_EBULK, close the form
 * and start a parameterless thread whose method must take its inputs from fields.
 */
using System;
using System.Data;
using System.Collections;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base.Form;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        #region Public method
        /// <summary>
        /// Metóda CALLAZA_m_ConvertCurrencyCZ - prepočet cien položiek dokladu a súm na doklade z cudzej meny
        /// </summary>
        /// <param name="callaza_a_clsForm">Trieda formulára</param>
        /// <param name="callaza_a_sboForm">Otvorený dialóg</param>
        /// <param name="callaza_a_iSumDec">Zaokrúhlovanie súm</param>
        /// <param name="callaza_a_sRok">Rok</param>
        /// <param name="callaza_a_sMes">Mesiac</param>
        public void CALLAZA_m_ConvertCurrencyCZ(CALLAZA_Form callaza_a_clsForm, Form callaza_a_sboForm, int callaza_a_iSumDec, string callaza_a_sRok, string callaza_a_sMes)
        {
            try
            {
                // Freezing stops the form from redrawing while several items change; once it is
                // released, Update and Refresh show the final values.
                callaza_a_sboForm.Freeze(true);
                // When CALLAZA_m_ManageColnyKurz returns false for this year and month, the work
                // goes to CALLAZA_m_ConvertCurrency and none of the CZ-specific queries run.
                if (!CALLAZA_m_ManageColnyKurz(callaza_a_sRok.ToString(), callaza_a_sMes.ToString()))
                {
                    CALLAZA_m_ConvertCurrency(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec);
                }
                else
                {
                    // This call only decides whether a rate exists, because
                    // CALLAZA_m_CalculateSumCZ reads the rate again through CALLAZA_m_GetSumSCZ.
                    // An empty result means no rate was found and CALLAZA_m_KurzovyListokCZ has
                    // already been called, so CALLAZA_ESUMS is left as it was.
                    if (CALLAZA_m_GetCurrencyRateCZ(callaza_a_clsForm, callaza_a_sboForm, callaza_a_sRok, callaza_a_sMes) != "")
                    {
                        CALLAZA_m_CalculateSumCZ(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec, callaza_a_sRok, callaza_a_sMes);
                    }
                }
                // Reached on both branches, including when no rate was found, so the form is
                // unfrozen and redrawn in those cases too.
                callaza_a_sboForm.Freeze(false);
                callaza_a_sboForm.Update();
                callaza_a_sboForm.Refresh();
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Metóda CALLAZA_m_TestCurrency - test ci sa doklad nepreratal
        /// </summary>
        /// <param name="callaza_a_clsForm">Trieda formulára</param>
        /// <param name="callaza_a_sboForm">Otvorený dialóg</param>
        /// <param name="callaza_a_iSumDec">Zaokrúhlovanie súm</param>
        /// <returns>Hodnota true or false</returns>
        public bool CALLAZA_m_TestCurrency(CALLAZA_Form callaza_a_clsForm, Form callaza_a_sboForm, int callaza_a_iSumDec)
        {
            // Starts as true. The method reports false only when no rate could be found; it
            // reports true both when CALLAZA_ESUMS already matched and when it had to be
            // rewritten.
            bool result = true;
            try
            {
                // Recomputes the local sum from CALLAZA_ESUMF with the current rate; an empty
                // string means no rate was available.
                string vSumS = CALLAZA_m_GetSumS(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec);
                if (vSumS != "")
                {
                    string vUloha = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMS").ToString();
                    // Both sides are strings in the form's number format, so two values that
                    // differ only in formatting also count as a mismatch and are rewritten.
                    if (vSumS != vUloha)
                    {
                        // CALLAZA_m_CalculateSum does not reuse vSumS: it computes the sum again,
                        // which runs the rate query a second time.
                        CALLAZA_m_CalculateSum(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec);
                    }
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return result;
        }

        /// <summary>
        /// Metóda CALLAZA_m_TestCurrencyCZ - test ci sa doklad nepreratal
        /// </summary>
        /// <param name="callaza_a_clsForm">Trieda formulára</param>
        /// <param name="callaza_a_sboForm">Otvorený dialóg</param>
        /// <param name="callaza_a_iSumDec">Zaokrúhlovanie súm</param>
        /// <param name="callaza_a_sRok">Rok</param>
        /// <param name="callaza_a_sMes">Mesiac</param>
        /// <returns>Hodnota true or false</returns>
        public bool CALLAZA_m_TestCurrencyCZ(CALLAZA_Form callaza_a_clsForm, Form callaza_a_sboForm, int callaza_a_iSumDec, string callaza_a_sRok, string callaza_a_sMes)
        {
            // Same meaning as in CALLAZA_m_TestCurrency: the result is false only when no rate is
            // found.
            bool result = true;
            try
            {
                // Uses the same branch test as CALLAZA_m_ConvertCurrencyCZ, so checking a document
                // and converting it always choose the same kind of rate.
                if (!CALLAZA_m_ManageColnyKurz(callaza_a_sRok.ToString(), callaza_a_sMes.ToString()))
                {
                    // On this branch the result is exactly that of CALLAZA_m_TestCurrency,
                    // including that method's own rewrite of CALLAZA_ESUMS.
                    result = CALLAZA_m_TestCurrency(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec);
                }
                else
                {
                    // Inside, CALLAZA_m_GetCurrencyRateCZ tests CALLAZA_m_ManageColnyKurz once
                    // more before it runs the CZ rate query.
                    string vSumS = CALLAZA_m_GetSumSCZ(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec, callaza_a_sRok, callaza_a_sMes);
                    if (vSumS != "")
                    {
                        string vUloha = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMS").ToString();
                        if (vSumS != vUloha)
                        {
                            // On a mismatch the sum is recomputed, which runs the rate query
                            // again, and the new value is written to CALLAZA_ESUMS.
                            CALLAZA_m_CalculateSumCZ(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec, callaza_a_sRok, callaza_a_sMes);
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return result;
        }

        /// <summary>
        /// Metóda CALLAZA_m_GetCurrencyRate - nacita kurz meny
        /// </summary>
        /// <param name="callaza_a_clsForm">Trieda formulára</param>
        /// <param name="callaza_a_sboForm">Otvorený dialóg</param>
        /// <returns>Kurz meny</returns>
        private string CALLAZA_m_GetCurrencyRate(CALLAZA_Form callaza_a_clsForm, Form callaza_a_sboForm)
        {
            // Returns the rate as text: "1" for the local currency, the queried value otherwise,
            // or "" when the query finds nothing. Every caller in this file treats "" as "no
            // rate".
            string result = "";
            try
            {
                string vCCURR = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CCURR").ToString();
                // A document in the local currency needs no lookup. Returning "1" leaves the sum
                // unchanged whether CALLAZA_m_GetSumS multiplies or divides: 100 × 1 = 100 / 1 =
                // 100.
                if (vCCURR != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    // The form's date is converted to the SQL date text before it is put into the
                    // query as callaza_parameter2.
                    string vEDATF = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString();
                    vEDATF = CALLAZA_m_ConvertDateSapToSql(vEDATF, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    // Values are spliced into the query text with apostrophes doubled. The
                    // placeholder callaza_parameter1 must be replaced before callaza_parameter2,
                    // and no placeholder name may contain another.
                    string vSelect = callaza_i_sSelectCurrencyRate.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(vCCURR));
                    vSelect = vSelect.Replace("callaza_parameter2", CALLAZA_m_EscapeSqlValue(vEDATF));
                    result = CALLAZA_m_GetFirstValueFromRecord(vSelect);
                    if (result == "")
                    {
                        // Before CALLAZA_m_KurzovyListok is called with the currency and the SQL
                        // date, CALLAZA_p_CallerForm is set to the form object itself. The method
                        // still returns "", so the caller skips the conversion.
                        callaza_a_clsForm.CALLAZA_p_CallerForm = callaza_a_clsForm;
                        CALLAZA_m_KurzovyListok(vCCURR, vEDATF);
                    }
                }
                else
                {
                    result = "1";
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return result;
        }

        /// <summary>
        /// Metóda CALLAZA_m_GetCurrencyRateCZ - nacita kurz meny pre CZ Intrastat
        /// </summary>
        /// <param name="callaza_a_clsForm">Trieda formulára</param>
        /// <param name="callaza_a_sboForm">Otvorený dialóg</param>
        /// <param name="callaza_a_sRok">Rok</param>
        /// <param name="callaza_a_sMes">Mesiac</param>
        /// <returns>Kurz meny</returns>
        private string CALLAZA_m_GetCurrencyRateCZ(CALLAZA_Form callaza_a_clsForm, Form callaza_a_sboForm, string callaza_a_sRok, string callaza_a_sMes)
        {
            // Returns "1" for the local currency, the rate text, or "" when none is found. When
            // CALLAZA_m_ManageColnyKurz is false, the whole lookup is left to
            // CALLAZA_m_GetCurrencyRate.
            string result = "";
            try
            {
                if (!CALLAZA_m_ManageColnyKurz(callaza_a_sRok.ToString(), callaza_a_sMes.ToString()))
                {
                    result = CALLAZA_m_GetCurrencyRate(callaza_a_clsForm, callaza_a_sboForm);
                }
                else
                {
                    string vCCURR = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CCURR").ToString();
                    if (vCCURR != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                    {
                        string vEDATF = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString();
                        vEDATF = CALLAZA_m_ConvertDateSapToSql(vEDATF, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                        // The placeholder rule from CALLAZA_m_GetCurrencyRate applies here:
                        // lower-numbered names are replaced first. Parameters 3 and 4 carry the
                        // year and month strings exactly as passed in.
                        string vSelect = callaza_i_sSelectCurrencyRateCZ.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(vCCURR));
                        vSelect = vSelect.Replace("callaza_parameter2", CALLAZA_m_EscapeSqlValue(vEDATF));
                        vSelect = vSelect.Replace("callaza_parameter3", CALLAZA_m_EscapeSqlValue(callaza_a_sRok));
                        vSelect = vSelect.Replace("callaza_parameter4", CALLAZA_m_EscapeSqlValue(callaza_a_sMes));
                        System.Data.DataTable vData = CALLAZA_m_GetDataTable(vSelect);
                        // Only the first row is read. If there is no row, result stays "" and
                        // CALLAZA_m_KurzovyListokCZ is called below.
                        if (vData.Rows.Count > 0)
                        {
                            // With CALLAZA_p_DirectRate the rate is divided by its coefficient:
                            // U_CALLAZA_KURZ 25.4 with U_CALLAZA_KOEF 1 gives 25.4, and 2.5 with
                            // 100 gives 0.025. A KOEF of 0 makes the decimal division throw
                            // DivideByZeroException, which is passed on to the caller.
                            if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                            {
                                decimal vWU_CALLAZA_KURZ = CALLAZA_m_ParseDecimal(vData.Rows[0]["U_CALLAZA_KURZ"].ToString());
                                decimal vWU_CALLAZA_KOEF = CALLAZA_m_ParseDecimal(vData.Rows[0]["U_CALLAZA_KOEF"].ToString());
                                // decimal.ToString() without a format provider uses the current
                                // culture; CALLAZA_m_GetSumSCZ later reads this text back through
                                // CALLAZA_m_ParseDecimal.
                                result = (vWU_CALLAZA_KURZ / vWU_CALLAZA_KOEF).ToString();
                            }
                            else
                            {
                                // Without CALLAZA_p_DirectRate the stored U_CALLAZA_KURZ text is
                                // returned unchanged and U_CALLAZA_KOEF is not applied. An empty
                                // column value leaves result as "" and leads to
                                // CALLAZA_m_KurzovyListokCZ.
                                result = vData.Rows[0]["U_CALLAZA_KURZ"].ToString();
                            }
                        }
                        if (result == "")
                        {
                            // Unlike CALLAZA_m_KurzovyListok, this call gets no currency or date,
                            // and CALLAZA_p_CallerForm is not set first.
                            CALLAZA_m_KurzovyListokCZ();
                        }
                    }
                    else
                    {
                        // Same local-currency shortcut as CALLAZA_m_GetCurrencyRate, so no query
                        // runs for the local currency.
                        result = "1";
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return result;
        }

        /// <summary>
        /// Metóda CALLAZA_m_CalculateSum - spočítanie sumy
        /// </summary>
        /// <param name="callaza_a_clsForm">Trieda formulára</param>
        /// <param name="callaza_a_sboForm">Otvorený dialóg</param>
        /// <param name="callaza_a_iSumDec">Zaokrúhlovanie súm</param>
        private void CALLAZA_m_CalculateSum(CALLAZA_Form callaza_a_clsForm, Form callaza_a_sboForm, int callaza_a_iSumDec)
        {
            try
            {
                // The sum is recomputed here, so the rate query runs again. If no rate is found,
                // the empty string is written to CALLAZA_ESUMS.
                CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_ESUMS", CALLAZA_m_GetSumS(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec));
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Metóda CALLAZA_m_CalculateSumCZ - spočítanie sumy pre CZ Intrastat
        /// </summary>
        /// <param name="callaza_a_clsForm">Trieda formulára</param>
        /// <param name="callaza_a_sboForm">Otvorený dialóg</param>
        /// <param name="callaza_a_iSumDec">Zaokrúhlovanie súm</param>
        /// <param name="callaza_a_sRok">Rok</param>
        /// <param name="callaza_a_sMes">Mesiac</param>
        private void CALLAZA_m_CalculateSumCZ(CALLAZA_Form callaza_a_clsForm, Form callaza_a_sboForm, int callaza_a_iSumDec, string callaza_a_sRok, string callaza_a_sMes)
        {
            try
            {
                // Same as CALLAZA_m_CalculateSum but through the CZ rate path; here too an empty
                // sum is written as the empty string.
                CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_ESUMS", CALLAZA_m_GetSumSCZ(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec, callaza_a_sRok, callaza_a_sMes));
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Metóda CALLAZA_m_GetSum - nacitanie sumy v lokálnej mene
        /// </summary>
        /// <param name="callaza_a_clsForm">Trieda formulára</param>
        /// <param name="callaza_a_sboForm">Otvorený dialóg</param>
        /// <param name="callaza_a_iSumDec">Zaokrúhlovanie súm</param>
        /// <returns>Suma v lokálnej mene</returns>
        private string CALLAZA_m_GetSumS(CALLAZA_Form callaza_a_clsForm, Form callaza_a_sboForm, int callaza_a_iSumDec)
        {
            // Stays "" when no rate is available, which both test methods read as failure.
            string result = "";
            try
            {
                string sKurz = CALLAZA_m_GetCurrencyRate(callaza_a_clsForm, callaza_a_sboForm);
                if (sKurz != "")
                {
                    // CALLAZA_ESUMF is read in the form's number format and converted to the SQL
                    // format before it is parsed.
                    string sSumF = CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMF").ToString());

                    decimal dSumS;
                    // With CALLAZA_p_DirectRate the rate multiplies: 100 at 25.4 gives 2540.
                    // Otherwise it divides: 100 at 0.04 gives 2500. A rate parsed as 0 makes the
                    // divide branch throw DivideByZeroException.
                    if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                    {
                        dSumS = CALLAZA_m_ParseDecimal(sSumF) * CALLAZA_m_ParseDecimal(sKurz);
                    }
                    else
                    {
                        dSumS = CALLAZA_m_ParseDecimal(sSumF) / CALLAZA_m_ParseDecimal(sKurz);
                    }
                    // Rounding is applied after the conversion, so only the final local sum is
                    // rounded to callaza_a_iSumDec places. For example, 2540.456 rounded to 2
                    // places gives 2540.46.
                    dSumS = CALLAZA_m_ZaokruhliMatematicky(dSumS, callaza_a_iSumDec);
                    // dSumS is formatted with the invariant culture, and the result is then
                    // converted back to the form's number format for display.
                    result = CALLAZA_m_ConvertNumberSqlToSap(dSumS.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return result;
        }

        /// <summary>
        /// Metóda CALLAZA_m_GetSumSCZ - nacitanie sumy v lokálnej mene pre CZ Intrastat
        /// </summary>
        /// <param name="callaza_a_clsForm">Trieda formulára</param>
        /// <param name="callaza_a_sboForm">Otvorený dialóg</param>
        /// <param name="callaza_a_iSumDec">Zaokrúhlovanie súm</param>
        /// <param name="callaza_a_sRok">Rok</param>
        /// <param name="callaza_a_sMes">Mesiac</param>
        /// <returns>Suma v lokálnej mene</returns>
        private string CALLAZA_m_GetSumSCZ(CALLAZA_Form callaza_a_clsForm, Form callaza_a_sboForm, int callaza_a_iSumDec, string callaza_a_sRok, string callaza_a_sMes)
        {
            string result = "";
            try
            {
                // An empty rate leaves result as "", so a missing rate is reported the same way as
                // in CALLAZA_m_GetSumS.
                string sKurz = CALLAZA_m_GetCurrencyRateCZ(callaza_a_clsForm, callaza_a_sboForm, callaza_a_sRok, callaza_a_sMes);
                // Same conversion as CALLAZA_m_GetSumS, but the rate comes from the
                // customs-or-daily choice made for the reporting year and month.
                if (sKurz != "")
                {
                    string sSumF = CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMF").ToString());

                    decimal dSumS;
                    if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                    {
                        dSumS = CALLAZA_m_ParseDecimal(sSumF) * CALLAZA_m_ParseDecimal(sKurz);
                    }
                    else
                    {
                        dSumS = CALLAZA_m_ParseDecimal(sSumF) / CALLAZA_m_ParseDecimal(sKurz);
                    }
                    // Same rounding and number-format round trip as CALLAZA_m_GetSumS, so results
                    // from both paths can be compared as strings with CALLAZA_ESUMS.
                    dSumS = CALLAZA_m_ZaokruhliMatematicky(dSumS, callaza_a_iSumDec);
                    result = CALLAZA_m_ConvertNumberSqlToSap(dSumS.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return result;
        }

        /// <summary>
        /// Metóda CALLAZA_m_GetTableDescr - získanie popisu tabuľky
        /// </summary>
        /// <param name="callaza_a_sTableName">Názov tabuľky</param>
        /// <returns>Popis tabuľky</returns>
        public string CALLAZA_m_GetTableDescr(string callaza_a_sTableName)
        {
            // Falls back to the table name itself when the query returns nothing or when anything
            // in the try block throws, because the catch accepts every exception. The method
            // therefore never passes an exception on.
            string result = "";
            try
            {
                // Every occurrence of the bare text callaza_parameter in the query is replaced,
                // including any longer name that starts with it.
                string sSelect = callaza_i_sSelectTableDescr.Replace("callaza_parameter", CALLAZA_m_EscapeSqlValue(callaza_a_sTableName));
                result = CALLAZA_m_GetFirstValueFromRecord(sSelect);
                if (result == "")
                {
                    result = callaza_a_sTableName;
                }
                else
                {
                    // The text to remove is PrefixNamespace with AddOnPrefix inserted before each
                    // of its underscores. Every occurrence of that text is stripped from the
                    // description.
                    result = result.Replace(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace.Replace("_", CALLAZA_p_AddOn.CALLAZA_p_AddOnPrefix + "_"), "");
                }
            }
            catch
            {
                result = callaza_a_sTableName;
            }
            return result;
        }

        /// <summary>
        /// Metóda CALLAZA_m_EmptyItem - zisti či je buniek prázdna
        /// </summary>
        /// <param name="callaza_a_sValue">Hodnota položky</param>
        /// <returns>Hodnota true or false</returns>
        public bool CALLAZA_m_EmptyItem(string callaza_a_sValue)
        {
            // A value that is blank or a single "-" after trimming counts as empty. A null value
            // throws NullReferenceException from Trim.
            return callaza_a_sValue.Trim() == "" || callaza_a_sValue.Trim() == "-";
        }

        /// <summary>
        /// Metóda CALLAZA_m_EmptyItem - zisti či je buniek prázdna
        /// </summary>
        /// <param name="callaza_a_sValue">Hodnota položky</param>
        /// <param name="callaza_a_sMode">Výstupný režim</param>
        /// <returns>Hodnota true or false</returns>
        public bool CALLAZA_m_EmptyItem(string callaza_a_sValue, string callaza_a_sMode)
        {
            // When CALLAZA_p_CLCReq is exactly "CZ", "-" is a real value and only blank or "ZZZ"
            // count as empty; for any other setting "-" is empty too. The comparison is
            // case-sensitive, so "zzz" counts as a value.
            if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
            {
                return callaza_a_sValue.Trim() == "" || callaza_a_sValue.Trim() == "ZZZ";
            }
            else
            {
                return callaza_a_sValue.Trim() == "" || callaza_a_sValue.Trim() == "-" || callaza_a_sValue.Trim() == "ZZZ";
            }
        }

        /// <summary>
        /// Metóda CALLAZA_m_GetFormUDTInfo - vráti informácie o forme UDT
        /// </summary>
        /// <param name="callaza_a_sTable">Názov tabuľky</param>
        /// <param name="callaza_a_sFormType">Výstup - udaj Type formulara v Systemove formulare</param>
        /// <param name="callaza_a_sMenuUID">Výstup - udaj MenuUID v Systemove formulare</param>
        public void CALLAZA_m_GetFormUDTInfo(string callaza_a_sTable, out string callaza_a_sFormType, out string callaza_a_sMenuUID)
        {
            // Both outputs are set to "" first, so when no row is found they come back empty.
            callaza_a_sFormType = "";
            callaza_a_sMenuUID = "";
            try
            {
                string sSelect = callaza_i_sSelectUDTInfo.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(callaza_a_sTable));
                System.Data.DataTable dtInfo = CALLAZA_m_GetDataTable(sSelect);
                if (dtInfo.Rows.Count > 0)
                {
                    // Only the first row is read, and the column names FormType and MenuUID must
                    // match those returned by the query.
                    callaza_a_sFormType = dtInfo.Rows[0]["FormType"].ToString();
                    callaza_a_sMenuUID = dtInfo.Rows[0]["MenuUID"].ToString();
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Metóda CALLAZA_m_GetFormFSInfo - vráti informácie o forme systémových formulárov
        /// </summary>
        /// <param name="callaza_a_sFormID">Identifikátor formulára</param>
        /// <param name="callaza_a_sItemID">Identifikátor položky formulára</param>
        /// <param name="callaza_a_sColID">Identifikátor stĺpca formulára</param>
        /// <returns>Identifikátor formulára zo systémových formulárov ktorý bude nahrádzať vstupný formulár</returns>
        public string CALLAZA_m_GetFormFSInfo(string callaza_a_sFormID, string callaza_a_sItemID, string callaza_a_sColID)
        {
            string result = "";
            try
            {
                // Three placeholders, replaced in ascending order. The value from
                // CALLAZA_m_GetFirstValueFromRecord is returned as is, with no fallback such as
                // the one in CALLAZA_m_GetTableDescr.
                string sSelect = callaza_i_sSelectFSInfo.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(callaza_a_sFormID));
                sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_m_EscapeSqlValue(callaza_a_sItemID));
                sSelect = sSelect.Replace("callaza_parameter3", CALLAZA_m_EscapeSqlValue(callaza_a_sColID));
                result = CALLAZA_m_GetFirstValueFromRecord(sSelect);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return result;
        }

        /// <summary>
        /// Metóda CALLAZA_m_GetFirstDayOfMonthForSQL - vráti prvý deň daného mesiaca pre SQL
        /// </summary>
        /// <param name="callaza_a_iYear">Rok</param>
        /// <param name="callaza_a_iMonth">Mesiac</param>
        /// <param name="callaza_a_bOutputDateSeparator">Výstupný formát dátumu</param>
        /// <returns>Dátum v požadovanom formáte</returns>
        public string CALLAZA_m_GetFirstDayOfMonthForSQL(int callaza_a_iYear, int callaza_a_iMonth, bool callaza_a_bOutputDateSeparator)
        {
            string result = "";
            try
            {
                // Year and month are not range-checked. 2024 and 3 give "2024.03.01" with
                // separators and "20240301" without; month 13 would give "20241301".
                if (callaza_a_bOutputDateSeparator)
                {
                    result = callaza_a_iYear.ToString() + "." + callaza_a_iMonth.ToString().PadLeft(2, '0') + ".01";
                }
                else
                {
                    result = callaza_a_iYear.ToString() + callaza_a_iMonth.ToString().PadLeft(2, '0') + "01";
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return result;
        }

        /// <summary>
        /// Metóda CALLAZA_m_GetFirstDayOfMonthForSQL - vráti prvý deň daného mesiaca pre SQL
        /// </summary>
        /// <param name="callaza_a_iYear">Rok</param>
        /// <param name="callaza_a_iMonth">Mesiac</param>
        /// <param name="callaza_a_sOutputDateSeparator">Oddelovač dátumu pre výstupný formát dátumu</param>
        /// <returns>Dátum v požadovanom formáte</returns>
        public string CALLAZA_m_GetFirstDayOfMonthForSQL(int callaza_a_iYear, int callaza_a_iMonth, string callaza_a_sOutputDateSeparator)
        {
            string result = "";
            try
            {
                // Builds the compact yyyyMMdd form and cuts it at fixed positions, so the year
                // must have exactly four digits. For example, 2024, 3 and "-" give "2024-03-01".
                string vRes = CALLAZA_m_GetFirstDayOfMonthForSQL(callaza_a_iYear, callaza_a_iMonth, false);
                string vYear = vRes.Substring(0, 4);
                string vMonth = vRes.Substring(4, 2);
                string vDay = vRes.Substring(6, 2);
                result = vYear + callaza_a_sOutputDateSeparator + vMonth + callaza_a_sOutputDateSeparator + vDay;
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return result;
        }

        /// <summary>
        /// Metóda CALLAZA_m_GetLastDayOfMonthForSQL - vráti posledný deň daného mesiaca pre SQL
        /// </summary>
        /// <param name="callaza_a_iYear">Rok</param>
        /// <param name="callaza_a_iMonth">Mesiac</param>
        /// <param name="callaza_a_bOutputDateSeparator">Výstupný formát dátumu</param>
        /// <returns>Dátum v požadovanom formáte</returns>
        public string CALLAZA_m_GetLastDayOfMonthForSQL(int callaza_a_iYear, int callaza_a_iMonth, bool callaza_a_bOutputDateSeparator)
        {
            string result = "";
            try
            {
                // The last day is found as the day before the first of the next month, which
                // covers leap years: February 2024 becomes 2024-03-01 minus one day, that is
                // 2024-02-29. December rolls over to January of the next year, so 2024 and 12 give
                // 20241231.
                if (callaza_a_iMonth == 12)
                {
                    callaza_a_iYear++;
                    callaza_a_iMonth = 1;
                }
                else
                {
                    callaza_a_iMonth++;
                }
                // A month above 12 makes ParseExact fail with a FormatException: month 13 becomes
                // 14, which is not a valid month.
                DateTime vDatum = DateTime.ParseExact(callaza_a_iYear.ToString() + callaza_a_iMonth.ToString().PadLeft(2, '0') + "01", "yyyyMMdd", null);
                vDatum = vDatum.AddDays(-1);
                if (callaza_a_bOutputDateSeparator)
                {
                    // A dot has no special meaning in a custom DateTime format, so the output has
                    // dots whatever the culture's date separator is, the same as in the dotted
                    // first-day form.
                    result = vDatum.ToString("yyyy.MM.dd");
                }
                else
                {
                    result = vDatum.ToString("yyyyMMdd");
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return result;
        }

        /// <summary>
        /// Metóda CALLAZA_m_GetLastDayOfMonthForSQL - vráti posledný deň daného mesiaca pre SQL
        /// </summary>
        /// <param name="callaza_a_iYear">Rok</param>
        /// <param name="callaza_a_iMonth">Mesiac</param>
        /// <param name="callaza_a_sOutputDateSeparator">Oddelovač dátumu pre výstupný formát dátumu</param>
        /// <returns>Dátum v požadovanom formáte</returns>
        public string CALLAZA_m_GetLastDayOfMonthForSQL(int callaza_a_iYear, int callaza_a_iMonth, string callaza_a_sOutputDateSeparator)
        {
            string result = "";
            try
            {
                // Cuts the compact result at fixed positions, like the first-day overload; 2024, 2
                // and "-" give "2024-02-29".
                string vRes = CALLAZA_m_GetLastDayOfMonthForSQL(callaza_a_iYear, callaza_a_iMonth, false);
                string vYear = vRes.Substring(0, 4);
                string vMonth = vRes.Substring(4, 2);
                string vDay = vRes.Substring(6, 2);
                result = vYear + callaza_a_sOutputDateSeparator + vMonth + callaza_a_sOutputDateSeparator + vDay;
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return result;
        }

        /// <summary>
        /// Asks for confirmation, checks that both import stored procedures exist, collects the
        /// report parameters into two lists, sets CALLAZA_EBULK and closes the form, then runs
        /// CALLAZA_m_ExecuteSP_DokladyPolozkyBulk on a new thread. If the user answers No, a
        /// message is shown and CALLAZA_m_BlokujHlasenie is called with false instead.
        /// </summary>
        public void CALLAZA_m_BulkImport(string callaza_a_sOHLA, string callaza_a_sTok, string callaza_a_sMes, string callaza_a_sRok, Form callaza_a_sboForm)
        {
            try
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_01");
                // MessageBox returns the 1-based index of the button pressed, so 1 means the first
                // button, CALLAZA_p_MessageYes.
                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
                {
                    // The second procedure is checked only if the first one exists. If either is
                    // missing, this method shows no message and leaves the form open.
                    bool result = CALLAZA_m_VerifySP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DokladyPolozky");
                    if (result)
                    {
                        result = CALLAZA_m_VerifySP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_ImportPolozkyDokladu");
                    }
                    if (result)
                    {
                        // The ONAS value is looked up for the logged-on company user name; an
                        // empty result falls back to "N".
                        string vSelect = callaza_i_sSelectONAS.Replace("callaza_parameter", CALLAZA_m_EscapeSqlValue(CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName));
                        string vONAS = CALLAZA_m_GetFirstValueFromRecord(vSelect);
                        if (vONAS == "")
                        {
                            vONAS = "N";
                        }

                        string vEFZPOB = "";
                        Hashtable htLZPOB = new Hashtable();
                        string vHPob = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_HPob").ToString();
                        string vEPob = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EPob").ToString();
                        // The checkbox value is compared as lower-case text. When it is not
                        // checked, vEFZPOB stays "" and is still added to the list.
                        if (vHPob.ToLower() == "true") // Fiskálni zástupca v tuzemsku
                        {
                            vEFZPOB = m_SetValueFZPOB(vEPob, ref htLZPOB);
                        }

                        // The list is cleared first because the field lives on between calls;
                        // without this, a second import would add to the previous values. Entries
                        // are known only by their position, nine in the order below.
                        callaza_i_alBulkImportPar1.Clear();
                        callaza_i_alBulkImportPar1.Add("X");
                        callaza_i_alBulkImportPar1.Add("XX");
                        // tok toku
                        callaza_i_alBulkImportPar1.Add(callaza_a_sTok);
                        // mesiac (obdobie) NR
                        callaza_i_alBulkImportPar1.Add(callaza_a_sMes);
                        // rok NR
                        callaza_i_alBulkImportPar1.Add(callaza_a_sRok);
                        // ONAS
                        callaza_i_alBulkImportPar1.Add(vONAS);
                        // MENA
                        callaza_i_alBulkImportPar1.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                        // Fiskálni zástupca v tuzemsku
                        callaza_i_alBulkImportPar1.Add(vEFZPOB);
                        // id hlavičky
                        callaza_i_alBulkImportPar1.Add(callaza_a_sOHLA);

                        // The order is header id, ONAS, currency, rate flag. The rate flag tells
                        // the procedure whether to multiply or divide, the same rule
                        // CALLAZA_m_GetSumS uses.
                        callaza_i_alBulkImportPar2.Clear();
                        // id hlavičky
                        callaza_i_alBulkImportPar2.Add(callaza_a_sOHLA);
                        // ONAS
                        callaza_i_alBulkImportPar2.Add(vONAS);
                        // MENA
                        callaza_i_alBulkImportPar2.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                        // PRIZNAK KURZU
                        callaza_i_alBulkImportPar2.Add((CALLAZA_p_AddOn.CALLAZA_p_DirectRate) ? "Y" : "N");

                        // The notice is modal, so the form closes and the thread starts only after
                        // the user dismisses it.
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                        // CALLAZA_EBULK is written before Close, because the item belongs to the
                        // form that is about to be closed.
                        CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EBULK", "Y");
                        callaza_a_sboForm.Close();
                        // Only the local parameter is cleared; the caller's reference is not
                        // affected.
                        callaza_a_sboForm = null;
                        // ThreadStart takes no arguments, so the thread method has to take its
                        // inputs from fields such as the two lists filled above, and those lists
                        // must be complete before Start. The thread is not joined, so this method
                        // returns while the work is still running.
                        System.Threading.Thread callaza_ProcessThread2 = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ExecuteSP_DokladyPolozkyBulk));
                        callaza_ProcessThread2.Start();
                    }
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_03");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    CALLAZA_m_BlokujHlasenie(callaza_a_sboForm, callaza_a_sOHLA, false);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Same confirm, verify, close and start-thread sequence as CALLAZA_m_BulkImport, for the
        /// procedure ending in _KumulaciaPoloziekHlasenia; its list holds only the header id and
        /// the local currency.
        /// </summary>
        public void CALLAZA_m_BulkKumul(string callaza_a_sOHLA, Form callaza_a_sboForm)
        {
            try
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkKumul_01");
                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
                {
                    bool result = CALLAZA_m_VerifySP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KumulaciaPoloziekHlasenia");
                    if (result)
                    {
                        callaza_i_alBulkKumulPar.Clear();
                        // id hlavičky
                        callaza_i_alBulkKumulPar.Add(callaza_a_sOHLA);
                        // MENA
                        callaza_i_alBulkKumulPar.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                        // The notice is read with the key CALLAZA_m_BulkImport_02, the same key
                        // the other bulk methods use.
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                        CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EBULK", "Y");
                        callaza_a_sboForm.Close();
                        callaza_a_sboForm = null;
                        // After this method's own form is closed, the first open form of type
                        // CALLAZA_FZHLA is closed too. The break leaves the loop at once, so the
                        // Forms collection is not enumerated any further after it has changed; any
                        // error is swallowed so that it cannot stop the thread from starting.
                        try
                        {
                            // zatvorenie otvoreného formulára pre editáciu nadriadeného konečného hlásenia
                            foreach (Form tmpForm in base.CALLAZA_p_SboApplication.Forms)
                            {
                                if (tmpForm.TypeEx == "CALLAZA_FZHLA")
                                {
                                    tmpForm.Close();
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                        // Same for the first open form of type CALLAZA_FVHLA; at most one form of
                        // each type is closed, each in its own try block, so a failure in the
                        // first does not skip the second.
                        try
                        {
                            // zatvorenie otvoreného formulára pre editáciu zodpovednej osoby
                            foreach (Form tmpForm in base.CALLAZA_p_SboApplication.Forms)
                            {
                                if (tmpForm.TypeEx == "CALLAZA_FVHLA")
                                {
                                    tmpForm.Close();
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                        // The thread method cannot receive arguments, so callaza_i_alBulkKumulPar
                        // must already be filled at this point.
                        System.Threading.Thread callaza_ProcessThread2 = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk));
                        callaza_ProcessThread2.Start();
                    }
                }
                else
                {
                    // Declining uses the message with key CALLAZA_m_BulkImport_03 and calls
                    // CALLAZA_m_BlokujHlasenie with false, as all four bulk methods do.
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_03");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    CALLAZA_m_BlokujHlasenie(callaza_a_sboForm, callaza_a_sOHLA, false);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Same sequence for the procedure ending in _OdKumulaciaPoloziekHlasenia; its list holds
        /// only the header id.
        /// </summary>
        public void CALLAZA_m_BulkRozKumul(string callaza_a_sOHLA, Form callaza_a_sboForm)
        {
            try
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkRozKumul_01");
                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
                {
                    bool result = CALLAZA_m_VerifySP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_OdKumulaciaPoloziekHlasenia");
                    if (result)
                    {
                        callaza_i_alBulkRozKumulPar.Clear();
                        // id hlavičky
                        callaza_i_alBulkRozKumulPar.Add(callaza_a_sOHLA);

                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                        CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EBULK", "Y");
                        callaza_a_sboForm.Close();
                        callaza_a_sboForm = null;
                        // Closes the first CALLAZA_FZHLA form and then the first CALLAZA_FVHLA
                        // form, each in its own try block, with errors swallowed.
                        try
                        {
                            // zatvorenie otvoreného formulára pre editáciu nadriadeného konečného hlásenia
                            foreach (Form tmpForm in base.CALLAZA_p_SboApplication.Forms)
                            {
                                if (tmpForm.TypeEx == "CALLAZA_FZHLA")
                                {
                                    tmpForm.Close();
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            // zatvorenie otvoreného formulára pre editáciu zodpovednej osoby
                            foreach (Form tmpForm in base.CALLAZA_p_SboApplication.Forms)
                            {
                                if (tmpForm.TypeEx == "CALLAZA_FVHLA")
                                {
                                    tmpForm.Close();
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                        // callaza_i_alBulkRozKumulPar must be filled before this thread starts,
                        // because the thread method takes no arguments.
                        System.Threading.Thread callaza_ProcessThread2 = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ExecuteSP_OdKumulaciaPoloziekHlaseniaBulk));
                        callaza_ProcessThread2.Start();
                    }
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_03");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    CALLAZA_m_BlokujHlasenie(callaza_a_sboForm, callaza_a_sOHLA, false);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Same sequence for the procedure ending in _KontrolaPoloziek. It passes the header id, an
        /// item id, a flag and callaza_i_iDPP, and callaza_a_bMsg decides whether the user is asked
        /// and told.
        /// </summary>
        public void CALLAZA_m_BulkTest(string callaza_a_sOHLA, string callaza_a_sIDPol, string callaza_a_sPriznak, bool callaza_a_bMsg, Form callaza_a_sboForm)
        {
            try
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkTest_01");
                // With callaza_a_bMsg false the check runs without asking and without the notice.
                // That flag is stored for the thread too, so it can stay silent.
                if (!callaza_a_bMsg || CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
                {
                    bool result = CALLAZA_m_VerifySP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KontrolaPoloziek");
                    if (result)
                    {
                        // Four entries, in this order; callaza_i_iDPP is read from the field at
                        // this moment and stored as text.
                        callaza_i_alBulkTestPar1.Clear();
                        // id hlavičky
                        callaza_i_alBulkTestPar1.Add(callaza_a_sOHLA);
                        // id položky
                        callaza_i_alBulkTestPar1.Add(callaza_a_sIDPol);
                        // priznak
                        callaza_i_alBulkTestPar1.Add(callaza_a_sPriznak);
                        // generovací parameter pre dátumové polia
                        callaza_i_alBulkTestPar1.Add(callaza_i_iDPP.ToString());

                        callaza_i_alBulkTestPar2.Clear();
                        // The ArrayList stores the bool itself, boxed, not its text.
                        callaza_i_alBulkTestPar2.Add(callaza_a_bMsg);

                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_02");
                        if (callaza_a_bMsg)
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }

                        // The form is marked and closed even when no messages were shown.
                        CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EBULK", "Y");
                        callaza_a_sboForm.Close();
                        callaza_a_sboForm = null;
                        try
                        {
                            // zatvorenie otvoreného formulára pre editáciu nadriadeného konečného hlásenia
                            foreach (Form tmpForm in base.CALLAZA_p_SboApplication.Forms)
                            {
                                if (tmpForm.TypeEx == "CALLAZA_FZHLA")
                                {
                                    tmpForm.Close();
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            // zatvorenie otvoreného formulára pre editáciu zodpovednej osoby
                            foreach (Form tmpForm in base.CALLAZA_p_SboApplication.Forms)
                            {
                                if (tmpForm.TypeEx == "CALLAZA_FVHLA")
                                {
                                    tmpForm.Close();
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                        // Both test lists must be filled before Start, because the thread method
                        // takes no arguments.
                        System.Threading.Thread callaza_ProcessThread2 = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ExecuteSP_KontrolaPoloziekBulk));
                        callaza_ProcessThread2.Start();
                    }
                }
                else
                {
                    // Reached only when callaza_a_bMsg is true and the user declines; with
                    // callaza_a_bMsg false this branch cannot run.
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_03");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    CALLAZA_m_BlokujHlasenie(callaza_a_sboForm, callaza_a_sOHLA, false);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        #endregion

        /// <summary>
        /// Metóda CALLAZA_m_EscapeSqlValue - zdvojí apostrofy v hodnote vkladanej do SQL reťazca
        /// </summary>
        /// <param name="callaza_a_sValue">Hodnota</param>
        /// <returns>Upravená hodnota</returns>
        private static string CALLAZA_m_EscapeSqlValue(string callaza_a_sValue)
        {
            // Doubles each apostrophe, the escape for a quote inside a single-quoted SQL string:
            // a'b becomes a''b. A null value returns null, and string.Replace with a null
            // replacement removes the placeholder from the query text.
            return callaza_a_sValue == null ? null : callaza_a_sValue.Replace("'", "''");
        }
    }
}
