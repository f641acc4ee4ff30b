/*
 * Checks declaration lines on SAP Business One forms and recomputes a converted sum from the
 * form's currency and date. The two Test methods read item values from the form and look codes up
 * through SQL templates, replacing callaza_parameter placeholders with quote-doubled values. Each
 * failed rule shows a message box and clears the result, and some rules let the user continue by
 * answering Yes. The currency methods find a rate for the form currency, either by date or, when
 * CALLAZA_m_ManageColnyKurz accepts the year and month, from a year-and-month rate table. They
 * then multiply or divide CALLAZA_ESUMF by that rate according to CALLAZA_p_DirectRate, round the
 * result and write it to CALLAZA_ESUMS. Every message text passes through the shared field
 * callaza_i_sErrMsg, so after a call it holds the last text set.
 */
using System;
using System.Windows.Forms;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.VatService;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Business-rule layer for the add-on's forms. Every check and conversion here relies on
    /// members inherited from the base CALLAZA_Bussiness class, such as the SQL templates, the item
    /// accessors and the number and date converters.
    /// </summary>
    public class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        #region Business rules

        #region Test form POL - CZ

        /// <summary>
        /// Test business rules for form POL v2 - Czech.
        /// </summary>
        /// <param name="callaza_a_sboForm">SBO form.</param>
        /// <param name="callaza_a_sPlatnostCiselnika">Validity of the codelist in format dd.mm.yyyy (bind via param).</param>
        /// <returns>If valid then method returns 'true', else 'false'.</returns>
        public bool CALLAZA_m_TestPOLCZ2(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sPlatnostCiselnika, string callaza_a_sTD, string a_sRok, string a_sMes)
        {
            // Starts valid, and any failed rule clears it. The date and SUMF checks always run,
            // but each later block runs only while the result is still true, so apart from those
            // two, at most one later rule reports a failure.
            bool l_bResult = true;

            try
            {
                // Switches the add-on culture before any field is read, so the conversions and
                // parses below all run under that setting.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // Date must belong to the declared MONTH and YEAR
                string l_sDATF = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString();
                // An empty date skips the period check instead of failing it.
                if (l_sDATF != "")
                {
                    // The converted date is split by position: characters 0-3 are compared with
                    // a_sRok and characters 4-5 with a_sMes. A value such as 20240315 therefore
                    // needs 2024 and 03.
                    l_sDATF = CALLAZA_m_ConvertDateSapToSql(l_sDATF, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                    // The comparison is exact string equality, so a month passed as 3 does not
                    // match 03 and the line fails.
                    if ((l_sDATF.Substring(0, 4) != a_sRok) || (l_sDATF.Substring(4, 2) != a_sMes))
                    {
                        l_bResult = false;
                        // The message key names a TestPOLU2 rule, so the text comes from that
                        // entry of the business-message list.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_07");
                        // A MessageBox with one button offers only OK, so the user cannot override
                        // this rule.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);  // OK
                    }
                }

                // SUMF > 0
                if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMF").ToString())) == 0)
                {
                    // A zero sum fails, and this check runs whatever the date check returned. Only
                    // equality with 0 is tested, so a negative sum passes.
                    l_bResult = false;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ2_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);  // OK
                }

                // MJ is obligatory if SZ vyplneno
                string l_sMJ = "";
                // l_sSZ is read from the CALLAZA_EMJ item, and l_sMJ holds the built query, not a
                // unit value.
                string l_sSZ = "";
                if (l_bResult == true)
                {
                    l_sSZ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMJ").ToString();
                    // The two-argument CALLAZA_m_EmptyItem treats ZZZ as empty, and also '-'
                    // outside CZ mode. Such a value takes the else branch, which requires a zero
                    // quantity.
                    if (CALLAZA_m_EmptyItem(l_sSZ, "MJ") == false)
                    {
                        // validni existence kodu
                        l_sMJ = callaza_i_sSelectExistsIOMJ.Replace("callaza_parameter(U_CALLAZA_KOD)", l_sSZ.Replace("'", "''"));
                        // Single quotes in the code are doubled before substitution so the value
                        // stays inside the SQL string literal. The validity date is inserted as
                        // passed.
                        l_sMJ = l_sMJ.Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                        // Only a first value of "0" counts as the code not existing in the
                        // codelist. Any other value passes, including an empty one.
                        if (CALLAZA_m_GetFirstValueFromRecord(l_sMJ) == "0")
                        {
                            l_bResult = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ2_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);  // OK
                        }
                        // pokud SZ vyplneno, pak NOZ musí být vyplněno
                        else if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMNOZ").ToString())) == 0)
                        {
                            // Reached only when the unit code exists: a filled unit also needs a
                            // non-zero CALLAZA_EMNOZ quantity.
                            l_bResult = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ2_03");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);  // OK
                        }
                    }
                    else
                    {
                        // pokud SZ neni vyplneno, pak NOZ musí být prázdné
                        if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMNOZ").ToString())) != 0)
                        {
                            // An empty unit with a non-zero quantity fails, so the unit and the
                            // quantity must be given together or both left out.
                            l_bResult = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ2_06");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);  // OK
                        }
                    }
                }

                // DO1 and DO2 must be empty if TD = MZ, otherwise valid
                if (l_bResult == true)
                {
                    // Both DO codes are read once and used by whichever branch applies.
                    string l_sDODA = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOA").ToString();
                    string l_sDODB = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOB").ToString();
                    // For TD MZ both codes must be empty, meaning blank or '-' under the
                    // one-argument check. A failure here clears the result without showing a
                    // message box.
                    if (callaza_a_sTD == "MZ")
                    {
                        if (!(CALLAZA_m_EmptyItem(l_sDODA) && CALLAZA_m_EmptyItem(l_sDODB)))
                        {
                            l_bResult = false;
                        }
                    }
                    else
                    {
                        // validni existence kodu
                        if (CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectExistsIODO.Replace("callaza_parameter(U_CALLAZA_KODA)", l_sDODA.Replace("'", "''")).Replace("callaza_parameter(U_CALLAZA_KODB)", l_sDODB.Replace("'", "''")).Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika)) == "0")
                        {
                            // Outside MZ, one query takes both codes and the validity date. A
                            // blank code is still substituted as an empty string, so whether
                            // blanks pass is decided by the query template.
                            l_bResult = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ2_04");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);  // OK
                        }
                    }
                }

                // DPHZAS has to be empty if TD = MZ
                if (l_bResult == true)
                {
                    // The value of the CALLAZA_CKPOV item is what the DPHZAS rule checks.
                    string l_sDPHZ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CKPOV").ToString();
                    if (callaza_a_sTD == "MZ")
                    {
                        // As with the DO codes, an MZ line with this value filled fails without a
                        // message.
                        if (!CALLAZA_m_EmptyItem(l_sDPHZ))
                        {
                            l_bResult = false;
                        }
                    }
                    else
                    {
                        // validni existence kodu
                        if (CALLAZA_m_GetFirstValueFromRecord(_sSelectExistsIOST.Replace("callaza_parameter(U_CALLAZA_KOD)", l_sDPHZ.Replace("'", "''")).Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika)) == "0")
                        {
                            // A "0" from the codelist lookup for the entered value fails with
                            // message _10.
                            l_bResult = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ2_10");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);  // OK
                        }
                    }
                }

                // HMOT has to be empty if TD = MZ
                if (l_bResult == true)
                {
                    // HMOT is parsed once and the rule depends on TD: MZ needs it to be zero, and
                    // any other TD needs it to be non-zero.
                    decimal l_dHMOT = CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EHMOT").ToString()));
                    if (callaza_a_sTD == "MZ")
                    {
                        if (l_dHMOT != 0)
                        {
                            l_bResult = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ2_08");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);  // OK
                        }
                    }
                    else
                    {
                        if (l_dHMOT == 0)
                        {
                            l_bResult = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ2_05");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);  // OK
                        }
                    }
                }

                // VIES validation overeni PDP
                if (l_bResult == true)
                {
                    // The VAT check runs only when the global token equals "D"; for any other
                    // value no VAT check is made.
                    if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D")
                    {
                        string l_sVAT = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EIDOP").ToString();
                        // An empty VAT id passes this rule; only a filled id is checked.
                        if (!CALLAZA_m_EmptyItem(l_sVAT))
                        {
                            // Outcome codes: 0 means not checked, 1 accepted, 2 the service
                            // returned an error text, and 3 rejected without a text or too short.
                            int l_iResult = 0;
                            // An id of two characters or fewer cannot hold a country prefix plus a
                            // number, so it is rejected as code 3.
                            if (l_sVAT.Length > 2)
                            {
                                // When m_IsEmptyICDPH returns true for the CZ and value pair, the
                                // id is accepted without calling the service.
                                if (m_IsEmptyICDPH("CZ", l_sVAT))
                                {
                                    l_iResult = 1;
                                }
                                else
                                {
                                    // A new service object is created for each check.
                                    CALLAZA_VatService l_clsVatService = new CALLAZA_VatService();
                                    // For CZ12345678 the service receives country CZ and number
                                    // 12345678.
                                    string l_sCountryCode = l_sVAT.Substring(0, 2);
                                    string l_sVATCode = l_sVAT.Substring(2);
                                    // The out argument overwrites callaza_i_sErrMsg. After a
                                    // negative answer, whether that text is empty decides between
                                    // code 2 and code 3.
                                    if (l_clsVatService.m_CheckVatService(l_sCountryCode, l_sVATCode, out callaza_i_sErrMsg))
                                    {
                                        l_iResult = 1;
                                    }
                                    else
                                    {
                                        if (callaza_i_sErrMsg != "")
                                        {
                                            // A non-empty text marks a service-side problem, which
                                            // the user may choose to accept below.
                                            l_iResult = 2;
                                        }
                                        else
                                        {
                                            // A negative answer with no text counts as an invalid
                                            // id.
                                            l_iResult = 3;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                l_iResult = 3;
                            }
                            // Codes 2 and 3 both fail. The _09 message holds alternatives
                            // separated by ';', and index l_iResult - 2 picks one: code 2 takes
                            // part 0 and code 3 takes part 1.
                            if (l_iResult > 1)
                            {
                                l_bResult = false;
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ2_09");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Split(';')[l_iResult - 2];
                                if (l_iResult == 2)
                                {
                                    // With a service error the user may continue, because Yes is
                                    // button 1 and sets the result back to true. Code 3 gets an
                                    // OK-only box and stays false.
                                    l_bResult = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1;
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);  // OK
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception l_eEx)
            {
                // Exceptions pass on to the caller; they are not turned into a false result.
                throw l_eEx;
            }

            return l_bResult;
        }

        #endregion
        #region Test form POL2 - CZ

        /// <summary>
        /// Test business rules for form POL v2 - Czech.
        /// </summary>
        /// <param name="callaza_a_sboForm">SBO form.</param>
        /// <param name="callaza_a_sPlatnostCiselnika">Validity of the codelist in format dd.mm.yyyy (bind via param).</param>
        /// <returns>If valid then method returns 'true', else 'false'.</returns>
        public bool CALLAZA_m_TestPOLCZ3(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sPlatnostCiselnika, string callaza_a_sTD, string a_sRok)
        {
            // Starts valid. Each block after the commodity-code check runs only while the result
            // is true, and several rules hand the decision to the user through Yes/No, where Yes
            // keeps the line valid.
            bool l_bResult = true;

            try
            {
                // CommodityCode
                string l_sSelect = "";
                string l_sValueMJ = "";
                // The commodity code CALLAZA_EKOD is read once and feeds the existence, unit and
                // CSZ queries.
                string l_sKOD = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD").ToString();
                // CLCReq "CZ" selects the CZ pair of query templates, and any other value selects
                // the SK pair. Both pairs receive the same quote-doubled code and validity date.
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                {
                    l_sSelect = callaza_i_sSelectExistsIOCS_CZ.Replace("callaza_parameter(U_CALLAZA_NMC)", l_sKOD.Replace("'", "''"));
                    l_sSelect = l_sSelect.Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                    l_sValueMJ = callaza_i_sSelectExistsIOCS_MJ_CZ.Replace("callaza_parameter(U_CALLAZA_NMC)", l_sKOD.Replace("'", "''"));
                    l_sValueMJ = l_sValueMJ.Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                }
                else
                {
                    l_sSelect = callaza_i_sSelectExistsIOCS_SK.Replace("callaza_parameter(U_CALLAZA_NMC)", l_sKOD.Replace("'", "''"));
                    l_sSelect = l_sSelect.Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                    l_sValueMJ = callaza_i_sSelectExistsIOCS_MJ_SK.Replace("callaza_parameter(U_CALLAZA_NMC)", l_sKOD.Replace("'", "''"));
                    l_sValueMJ = l_sValueMJ.Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                }

                // TD = MZ => firemni_kod = '9950 0000'
                if (callaza_a_sTD == "MZ")
                {
                    // For TD MZ only the exact string 99500000 is accepted, and no codelist lookup
                    // is made.
                    if (l_sKOD != "99500000")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_06");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);  // OK
                        // A wrong MZ code fails outright after an OK-only box.
                        l_bResult = false;
                    }
                }
                else
                {
                    // validity of the code and validity of the codelist
                    if (CALLAZA_m_GetFirstValueFromRecord(l_sSelect) == "0")
                    {
                        // or 9960 ovver firemni kod
                        if (l_sKOD.Length != 8 || !(l_sKOD.Substring(0, 4) == "9960"))
                        {
                            // Reached when the code is missing from the codelist and is not an
                            // 8-character code starting with 9960; such 9960 codes pass without a
                            // question. The length test comes first, so Substring never runs on a
                            // code of another length.
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_01");
                            // Yes (button 1) accepts the unknown code, and No fails the line.
                            if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
                            {
                                l_bResult = true;
                            }
                            else
                            {
                                l_bResult = false;
                            }
                        }
                    }
                }

                // ValidatityOfTheCodeOfTheCode Count of UNIT MEASURE in CODE
                if (l_bResult == true)
                {
                    // The expected unit is the first value of the unit query, compared with
                    // CALLAZA_EMJ as exact strings, so any difference in case or spacing counts as
                    // a mismatch. For MZ the query was built with 99500000, because any other MZ
                    // code already failed.
                    string l_sMJ = CALLAZA_m_GetFirstValueFromRecord(l_sValueMJ);
                    string l_sMJUser = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMJ").ToString();
                    if (l_sMJ != l_sMJUser)
                    {
                        // A unit mismatch is a hard failure for MZ; on any other TD the user can
                        // accept it.
                        if (callaza_a_sTD == "MZ")
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_07");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);  // OK
                            // The OK-only box leaves MZ no way to continue.
                            l_bResult = false;
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_02");
                            if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
                            {
                                l_bResult = true;
                            }
                            else
                            {
                                l_bResult = false;
                            }
                        }
                    }
                }

                // ValidatityOfTheCodeOfTheCode CommodityCode CSZ
                if (l_bResult == true && l_sKOD != "")
                {
                    // Skipped entirely when the commodity code is empty. l_bLoop records that the
                    // first query already raised a warning, so the second query is not run even
                    // after the user accepts that warning.
                    bool l_bLoop = false;
                    // The CALLAZA_ESZ value and the code are both quote-doubled into the first
                    // template.
                    string l_sSZ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESZ").ToString();
                    string l_sCSZSelect = callaza_i_sSelectIOSZ1.Replace("callaza_parameter(U_CALLAZA_KN)", l_sKOD.Replace("'", "''"));
                    l_sCSZSelect = l_sCSZSelect.Replace("callaza_parameter(SZ)", l_sSZ.Replace("'", "''"));
                    if (CALLAZA_m_GetFirstValueFromRecord(l_sCSZSelect) == "0")
                    {
                        // Marking the loop here stops the second lookup whatever the user answers.
                        l_bLoop = true;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_04");
                        if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
                        {
                            l_bResult = true;
                        }
                        else
                        {
                            l_bResult = false;
                        }
                    }
                    // The second query runs only after the first passed and also receives the
                    // codelist validity under PLATNOST, so at most one of messages _04 and _05
                    // appears.
                    if (l_bResult == true && !l_bLoop)
                    {
                        l_sCSZSelect = callaza_i_sSelectIOSZ2.Replace("callaza_parameter(U_CALLAZA_KN)", l_sKOD.Replace("'", "''"));
                        l_sCSZSelect = l_sCSZSelect.Replace("callaza_parameter(SZ)", l_sSZ.Replace("'", "''"));
                        l_sCSZSelect = l_sCSZSelect.Replace("callaza_parameter(PLATNOST)", callaza_a_sPlatnostCiselnika.Replace("'", "''"));
                        if (CALLAZA_m_GetFirstValueFromRecord(l_sCSZSelect) == "0")
                        {
                            // A "0" here raises the _05 question, and No fails the line.
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_05");
                            if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
                            {
                                l_bResult = true;
                            }
                            else
                            {
                                l_bResult = false;
                            }
                        }
                    }
                }

                // Remarks
                if (l_bResult == true)
                {
                    // Remarks come from CALLAZA_TDSC and are compared without trimming.
                    string l_sRemarks = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_TDSC").ToString();
                    if (callaza_a_sTD == "MZ")
                    {
                        if (l_sRemarks != "")
                        {
                            // On MZ, even spaces alone count as filled remarks and fail the line.
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_08");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);  // OK
                            l_bResult = false;
                        }
                    }
                    else
                    {
                        // Remarks longer than CALLAZA_p_DPP need user confirmation on non-MZ
                        // lines; for MZ, remarks must be empty.
                        if (l_sRemarks.Length > CALLAZA_p_DPP)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_03");
                            // For example, with CALLAZA_p_DPP equal to 40, a 41-character remark
                            // asks the user, and answering No fails the line.
                            l_bResult = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1;
                        }
                    }
                }

                // VIES validation. Povinné upozorění při prázdném AVTO poli viz manuál kap. 5.1.11
                if (l_bResult == true)
                {
                    // Runs only for global token "D" and years after 2021. a_sRok must parse as an
                    // integer, otherwise int.Parse throws and the catch passes the exception on.
                    if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && int.Parse(a_sRok) > 2021)
                    {
                        // l_bVAT is true when CALLAZA_EIDOP is blank or '-'.
                        bool l_bVAT = CALLAZA_m_EmptyItem(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EIDOP").ToString());
                        if (l_bVAT && callaza_a_sTD != "MZ")
                        {
                            // Non-MZ lines without a VAT id need the user's confirmation.
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_09");
                            l_bResult = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1;
                            if (l_bResult)
                            {
                                // Validation changes the form here: after a Yes the field holds
                                // QV123, so the next run of this check finds it filled and passes.
                                CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EIDOP", "QV123");
                            }
                        }
                        else if (!l_bVAT && callaza_a_sTD == "MZ")
                        {
                            // MZ lines must have no VAT id; a filled one is a hard failure.
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_10");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);  // OK
                            l_bResult = false;
                        }
                    }
                }
            }
            catch (Exception l_eEx)
            {
                // Exceptions pass on to the caller, as in the other checks.
                throw l_eEx;
            }

            return l_bResult;
        }

        #endregion
        #region Currency

        /// <summary>
        /// Convert currency.
        /// </summary>
        /// <param name="callaza_a_clsForm">Form.</param>
        /// <param name="callaza_a_sboForm">SAP form.</param>
        /// <param name="callaza_a_iSumDec">Sum decimals.</param>
        public void CALLAZA_m_ConvertCurrency(CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm, int callaza_a_iSumDec)
        {
            try
            {
                // Freezing suspends redrawing while items change, and the freeze is released only
                // after the optional recalculation.
                callaza_a_sboForm.Freeze(true);

                // An empty rate means none was found, and the sum field is left unchanged.
                // CALLAZA_m_CalculateSum then looks the rate up again through CALLAZA_m_GetSumS.
                if (CALLAZA_m_GetCurrencyRate(callaza_a_clsForm, callaza_a_sboForm) != "")
                {
                    CALLAZA_m_CalculateSum(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec);
                }

                // Update and Refresh after unfreezing make the new CALLAZA_ESUMS value visible.
                callaza_a_sboForm.Freeze(false);
                callaza_a_sboForm.Update();
                callaza_a_sboForm.Refresh();
            }
            catch (Exception l_eEx)
            {
                throw l_eEx;
            }
        }

        /// <summary>
        /// Convert currency - CZ.
        /// </summary>
        /// <param name="callaza_a_clsForm">Form.</param>
        /// <param name="callaza_a_sboForm">SAP form.</param>
        /// <param name="callaza_a_iSumDec">Sum decimals.</param>
        /// <param name="callaza_a_sRok">Rok.</param>
        /// <param name="callaza_a_sMes">Mesic.</param>
        public void CALLAZA_m_ConvertCurrencyCZ(CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm, int callaza_a_iSumDec, string callaza_a_sRok, string callaza_a_sMes)
        {
            try
            {
                // Freezes once for both branches; the general branch below freezes and unfreezes
                // again inside its own call.
                callaza_a_sboForm.Freeze(true);

                // When CALLAZA_m_ManageColnyKurz returns false for the year and month, the
                // date-based path does the whole conversion.
                if (!CALLAZA_m_ManageColnyKurz(callaza_a_sRok.ToString(), callaza_a_sMes.ToString()))
                {
                    CALLAZA_m_ConvertCurrency(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec);
                }
                else if (CALLAZA_m_GetCurrencyRateCZ(callaza_a_clsForm, callaza_a_sboForm, callaza_a_sRok, callaza_a_sMes) != "")
                {
                    // Otherwise the year-and-month rate is used, and the sum is recomputed only
                    // when that lookup returned a rate.
                    CALLAZA_m_CalculateSumCZ(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec, callaza_a_sRok, callaza_a_sMes);
                }

                callaza_a_sboForm.Freeze(false);
                callaza_a_sboForm.Update();
                callaza_a_sboForm.Refresh();
            }
            catch (Exception l_eEx)
            {
                throw l_eEx;
            }
        }

        /// <summary>
        /// Test currency.
        /// </summary>
        /// <param name="callaza_a_clsForm">Form.</param>
        /// <param name="callaza_a_sboForm">SAP form.</param>
        /// <param name="callaza_a_iSumDec">Sum decimals.</param>
        /// <returns></returns>
        public bool CALLAZA_m_TestCurrency(CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm, int callaza_a_iSumDec)
        {
            // Stays true unless no rate can be found.
            bool l_bResult = true;

            try
            {
                // An empty result means no rate was found, and the test fails.
                string l_sSumS = CALLAZA_m_GetSumS(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec);
                if (l_sSumS != "")
                {
                    string l_sSumSForm = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMS").ToString();
                    // Both values are SAP-format strings compared as text. A mismatch is corrected
                    // by rewriting CALLAZA_ESUMS and the result stays true, so only a missing rate
                    // returns false.
                    if (l_sSumS != l_sSumSForm)
                    {
                        CALLAZA_m_CalculateSum(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec);
                    }
                }
                else
                {
                    l_bResult = false;
                }
            }
            catch (Exception l_eEx)
            {
                throw l_eEx;
            }

            return l_bResult;
        }

        /// <summary>
        /// Test currency - CZ.
        /// </summary>
        /// <param name="callaza_a_clsForm">Form.</param>
        /// <param name="callaza_a_sboForm">SAP form.</param>
        /// <param name="callaza_a_iSumDec">Sum decimals.</param>
        /// <param name="callaza_a_sRok">Rok.</param>
        /// <param name="callaza_a_sMes">Mesic.</param>
        /// <returns></returns>
        public bool CALLAZA_m_TestCurrencyCZ(CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm, int callaza_a_iSumDec, string callaza_a_sRok, string callaza_a_sMes)
        {
            // Same contract as CALLAZA_m_TestCurrency: false only when no rate can be found.
            bool l_bResult = true;

            try
            {
                // Same branch as in CALLAZA_m_ConvertCurrencyCZ: without the year-and-month rate,
                // the date-based test decides.
                if (!CALLAZA_m_ManageColnyKurz(callaza_a_sRok.ToString(), callaza_a_sMes.ToString()))
                {
                    l_bResult = CALLAZA_m_TestCurrency(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec);
                }
                else
                {
                    string l_sSumS = CALLAZA_m_GetSumSCZ(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec, callaza_a_sRok, callaza_a_sMes);
                    if (l_sSumS != "")
                    {
                        string l_sSumSForm = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMS").ToString();
                        // As in the general test, a differing sum is overwritten with the CZ
                        // result rather than reported.
                        if (l_sSumS != l_sSumSForm)
                        {
                            CALLAZA_m_CalculateSumCZ(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec, callaza_a_sRok, callaza_a_sMes);
                        }
                    }
                    else
                    {
                        l_bResult = false;
                    }
                }
            }
            catch (Exception l_eEx)
            {
                throw l_eEx;
            }

            return l_bResult;
        }

        /// <summary>
        /// Get currency rate.
        /// </summary>
        /// <param name="callaza_a_clsForm">Form.</param>
        /// <param name="callaza_a_sboForm">SAP form.</param>
        /// <returns></returns>
        private string CALLAZA_m_GetCurrencyRate(CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm)
        {
            // Stays empty when no rate can be determined, which callers treat as "no conversion".
            string l_sCurrencyRate = "";

            try
            {
                string l_sCurr = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CCURR").ToString();
                // The local currency always gets rate "1" without any query.
                if (l_sCurr != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    // datf
                    string l_sDateF = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString();
                    // The document date is converted to the SQL form before substitution, and the
                    // lookup uses that date and the currency code.
                    l_sDateF = CALLAZA_m_ConvertDateSapToSql(l_sDateF, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                    // CurrencyRate from DB
                    string aS_Select = callaza_i_sSelectCurrencyRate.Replace("callaza_parameter1", l_sCurr.Replace("'", "''"));
                    aS_Select = aS_Select.Replace("callaza_parameter2", l_sDateF.Replace("'", "''"));
                    l_sCurrencyRate = CALLAZA_m_GetFirstValueFromRecord(aS_Select);
                    // With no stored rate, the form is recorded as its own caller and
                    // CALLAZA_m_KurzovyListok is called with the currency and date. This call
                    // still returns an empty rate.
                    if (l_sCurrencyRate == "")
                    {
                        callaza_a_clsForm.CALLAZA_p_CallerForm = callaza_a_clsForm;
                        CALLAZA_m_KurzovyListok(l_sCurr, l_sDateF);
                    }
                }
                else
                {
                    // The local currency rate of 1 leaves the sum unchanged in both direct and
                    // indirect mode.
                    l_sCurrencyRate = "1";
                }
            }
            catch (Exception l_eEx)
            {
                throw l_eEx;
            }

            return l_sCurrencyRate;
        }
 
        /// <summary>
        /// Get currency rate - CZ.
        /// </summary>
        /// <param name="callaza_a_clsForm">Form.</param>
        /// <param name="callaza_a_sboForm">SAP form.</param>
        /// <param name="callaza_a_sRok">Rok.</param>
        /// <param name="callaza_a_sMes">Mesic.</param>
        /// <returns></returns>
        private string CALLAZA_m_GetCurrencyRateCZ(CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sRok, string callaza_a_sMes)
        {
            // Empty means no rate, as in the date-based lookup.
            string l_sCurrencyRate = "";

            try
            {
                // Delegates to the date-based lookup when CALLAZA_m_ManageColnyKurz rejects the
                // year and month.
                if (!CALLAZA_m_ManageColnyKurz(callaza_a_sRok.ToString(), callaza_a_sMes.ToString()))
                {
                    l_sCurrencyRate = CALLAZA_m_GetCurrencyRate(callaza_a_clsForm, callaza_a_sboForm);
                }
                else
                {
                    // The currency is read from the CALLAZA_CCURR item, as in the date-based
                    // lookup.
                    string l_sCurr = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CCURR").ToString();
                    if (l_sCurr != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                    {
                        // datf
                        string l_sDateF = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString();
                        l_sDateF = CALLAZA_m_ConvertDateSapToSql(l_sDateF, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                        // CurrencyRate from DB
                        string l_sSelect = callaza_i_sSelectCurrencyRateCZ.Replace("callaza_parameter1", l_sCurr.Replace("'", "''"));
                        l_sSelect = l_sSelect.Replace("callaza_parameter2", l_sDateF.Replace("'", "''"));
                        // Year and month are inserted as given, without quote doubling, after the
                        // currency and date.
                        l_sSelect = l_sSelect.Replace("callaza_parameter3", callaza_a_sRok);
                        l_sSelect = l_sSelect.Replace("callaza_parameter4", callaza_a_sMes);
                        System.Data.DataTable l_tRateTable = CALLAZA_m_GetDataTable(l_sSelect);
                        // Only the first returned row is used.
                        if (l_tRateTable.Rows.Count > 0)
                        {
                            // In direct mode the stored rate is divided by U_CALLAZA_KOEF, so KURZ
                            // 600 with KOEF 100 gives 6. Otherwise KURZ is returned unchanged.
                            if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                            {
                                decimal l_dRate = CALLAZA_m_ParseDecimal(l_tRateTable.Rows[0]["U_CALLAZA_KURZ"].ToString());
                                decimal l_dKoef = CALLAZA_m_ParseDecimal(l_tRateTable.Rows[0]["U_CALLAZA_KOEF"].ToString());
                                // The quotient is turned into a string and later parsed again by
                                // CALLAZA_m_ParseDecimal in the sum calculation.
                                l_sCurrencyRate = (l_dRate / l_dKoef).ToString();
                            }
                            else
                            {
                                l_sCurrencyRate = l_tRateTable.Rows[0]["U_CALLAZA_KURZ"].ToString();
                            }
                        }

                        // No row, or an empty KURZ in indirect mode, leaves the rate empty and
                        // calls CALLAZA_m_KurzovyListokCZ. Callers then skip the sum.
                        if (l_sCurrencyRate == "")
                        {
                            CALLAZA_m_KurzovyListokCZ();
                        }
                    }
                    else
                    {
                        // The local currency skips the table and uses rate 1.
                        l_sCurrencyRate = "1";
                    }
                }
            }
            catch (Exception l_eEx)
            {
                throw l_eEx;
            }

            return l_sCurrencyRate;
        }

        /// <summary>
        /// Calculate sum.
        /// </summary>
        /// <param name="callaza_a_clsForm">Form.</param>
        /// <param name="callaza_a_sboForm">SAP form.</param>
        /// <param name="callaza_a_iSumDec">Sum decimals.</param>
        private void CALLAZA_m_CalculateSum(CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm, int callaza_a_iSumDec)
        {
            try
            {
                // Writes whatever CALLAZA_m_GetSumS returns, which is an empty string when no rate
                // is found; the callers in this class call it only after a rate was found.
                CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_ESUMS", CALLAZA_m_GetSumS(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec));
            }
            catch (Exception l_eEx)
            {
                throw l_eEx;
            }
        }
        
        /// <summary>
        /// Calculate sum - CZ.
        /// </summary>
        /// <param name="callaza_a_clsForm">Form.</param>
        /// <param name="callaza_a_sboForm">SAP form.</param>
        /// <param name="callaza_a_iSumDec">Sum decimals.</param>
        /// <param name="callaza_a_sRok">Rok.</param>
        /// <param name="callaza_a_sMes">Mesic.</param>
        private void CALLAZA_m_CalculateSumCZ(CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm, int callaza_a_iSumDec, string callaza_a_sRok, string callaza_a_sMes)
        {
            try
            {
                // Same as CALLAZA_m_CalculateSum, with the year-and-month rate.
                CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_ESUMS", CALLAZA_m_GetSumSCZ(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec, callaza_a_sRok, callaza_a_sMes));
            }
            catch (Exception l_eEx)
            {
                throw l_eEx;
            }
        }

        /// <summary>
        /// Get SUMSz.
        /// </summary>
        /// <param name="callaza_a_clsForm">Form.</param>
        /// <param name="callaza_a_sboForm">SAP form.</param>
        /// <param name="callaza_a_iSumDec">Sum decimals.</param>
        /// <returns></returns>
        private string CALLAZA_m_GetSumS(CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm, int callaza_a_iSumDec)
        {
            // Stays empty when no rate is found, which the callers read as a failed conversion.
            string l_sSSum = "";

            try
            {
                // The rate is looked up again here, so the form's currency and date are read
                // afresh on every call.
                string l_sCurrencyRate = CALLAZA_m_GetCurrencyRate(callaza_a_clsForm, callaza_a_sboForm);
                if (l_sCurrencyRate != "")
                {
                    // ssum
                    string l_sSum = CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMF").ToString());
                    decimal l_dSSum;
                    // CALLAZA_p_DirectRate decides the direction: 100 at rate 25.5 gives 2550 in
                    // direct mode, and 100 at rate 0.04 gives 2500 otherwise.
                    if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                    {
                        l_dSSum = CALLAZA_m_ParseDecimal(l_sSum) * CALLAZA_m_ParseDecimal(l_sCurrencyRate);
                    }
                    else
                    {
                        l_dSSum = CALLAZA_m_ParseDecimal(l_sSum) / CALLAZA_m_ParseDecimal(l_sCurrencyRate);
                    }
                    // Rounding happens before conversion back to the SAP number format, so the
                    // string compared in the currency test already has callaza_a_iSumDec decimals.
                    l_dSSum = CALLAZA_m_ZaokruhliMatematicky(l_dSSum, callaza_a_iSumDec);
                    // The rounded value is converted back to the SAP number format, so it can be
                    // compared directly with the CALLAZA_ESUMS text.
                    l_sSSum = CALLAZA_m_ConvertNumberSqlToSap(l_dSSum.ToString());
                }
            }
            catch (Exception l_eEx)
            {
                throw l_eEx;
            }

            return l_sSSum;
        }

        /// <summary>
        /// Get SUMSz - CZ.
        /// </summary>
        /// <param name="callaza_a_clsForm">Form.</param>
        /// <param name="callaza_a_sboForm">SAP form.</param>
        /// <param name="callaza_a_iSumDec">Sum decimals.</param>
        /// <param name="callaza_a_sRok">Rok.</param>
        /// <param name="callaza_a_sMes">Mesic.</param>
        /// <returns></returns>
        private string CALLAZA_m_GetSumSCZ(CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm, int callaza_a_iSumDec, string callaza_a_sRok, string callaza_a_sMes)
        {
            // Empty when the year-and-month lookup yields no rate.
            string l_sSSum = "";

            try
            {
                // Same arithmetic as CALLAZA_m_GetSumS, but the rate comes from the year-and-month
                // lookup, which in direct mode is already divided by its coefficient.
                string l_sCurrencyRate = CALLAZA_m_GetCurrencyRateCZ(callaza_a_clsForm, callaza_a_sboForm, callaza_a_sRok, callaza_a_sMes);
                if (l_sCurrencyRate != "")
                {
                    // ssum
                    string l_sSum = CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMF").ToString());
                    decimal l_dSSum;
                    if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                    {
                        l_dSSum = CALLAZA_m_ParseDecimal(l_sSum) * CALLAZA_m_ParseDecimal(l_sCurrencyRate);
                    }
                    else
                    {
                        l_dSSum = CALLAZA_m_ParseDecimal(l_sSum) / CALLAZA_m_ParseDecimal(l_sCurrencyRate);
                    }
                    // Rounded to callaza_a_iSumDec places before formatting, as in the date-based
                    // sum.
                    l_dSSum = CALLAZA_m_ZaokruhliMatematicky(l_dSSum, callaza_a_iSumDec);
                    l_sSSum = CALLAZA_m_ConvertNumberSqlToSap(l_dSSum.ToString());
                }
            }
            catch (Exception l_eEx)
            {
                throw l_eEx;
            }

            return l_sSSum;
        }

        #endregion
        #region General functions

        /// <summary>
        /// Get table description from DB.
        /// </summary>
        /// <param name="callaza_a_sTableName">Table name.</param>
        /// <returns></returns>
        public string CALLAZA_m_GetTableDescr(string callaza_a_sTableName)
        {
            // Falls back to the table name itself whenever no description can be obtained.
            string l_sResult = "";

            try
            {
                // The table name is inserted without quote doubling.
                string l_sSelectTableDescr = callaza_i_sSelectTableDescr.Replace("callaza_parameter", callaza_a_sTableName);
                l_sResult = CALLAZA_m_GetFirstValueFromRecord(l_sSelectTableDescr);
                // An empty description falls back to the table name.
                if (l_sResult == "")
                {
                    l_sResult = callaza_a_sTableName;
                }
                else
                {
                    // Every '_' in the namespace prefix becomes the add-on prefix plus '_'. With
                    // namespace NS_ and add-on prefix AB, the text NSAB_ is removed from the
                    // description.
                    l_sResult = l_sResult.Replace(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace.Replace("_", CALLAZA_p_AddOn.CALLAZA_p_AddOnPrefix + "_"), "");
                }
            }
            catch
            {
                // Any failure, including one in the query, returns the table name instead of
                // throwing.
                l_sResult = callaza_a_sTableName;
            }

            return l_sResult;
        }

        /// <summary>
        /// Test empty item.
        /// </summary>
        /// <param name="callaza_a_sValue">Value.</param>
        /// <returns></returns>
        public bool CALLAZA_m_EmptyItem(string callaza_a_sValue)
        {
            // Blank, whitespace-only and '-' values count as empty; a null value throws in Trim.
            return (callaza_a_sValue.Trim() == "" || callaza_a_sValue.Trim() == "-");
        }

        /// <summary>
        /// Test empty item.
        /// </summary>
        /// <param name="callaza_a_sValue">Value.</param>
        /// <param name="callaza_a_sMode">Mode.</param>
        /// <returns></returns>
        public bool CALLAZA_m_EmptyItem(string callaza_a_sValue, string callaza_a_sMode)
        {
            // Under CLCReq "CZ" only blank and ZZZ count as empty, so '-' is a real value there.
            // Under any other setting '-' is empty too.
            if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
            {
                return (callaza_a_sValue.Trim() == "" || callaza_a_sValue.Trim() == "ZZZ");
            }
            else
            {
                return (callaza_a_sValue.Trim() == "" || callaza_a_sValue.Trim() == "-" || callaza_a_sValue.Trim() == "ZZZ");
            }
        }

        /// <summary>
        /// Get form type of the table from database.
        /// </summary>
        /// <param name="callaza_a_sTable">Table name.</param>
        /// <param name="callaza_a_sFormType">Form type.</param>
        /// <param name="callaza_a_sMenuUID">Menu UID.</param>
        public void CALLAZA_m_GetFormUDTInfo(string callaza_a_sTable, out string callaza_a_sFormType, out string callaza_a_sMenuUID)
        {
            // Both outputs are set before the query, so they are empty strings when no row
            // matches.
            callaza_a_sFormType = "";
            callaza_a_sMenuUID = "";

            try
            {
                string l_sSelect = callaza_i_sSelectUDTInfo.Replace("callaza_parameter1", callaza_a_sTable);
                System.Data.DataTable l_tData = CALLAZA_m_GetDataTable(l_sSelect);
                if (l_tData.Rows.Count > 0)
                {
                    // Only the first row's FormType and MenuUID are used.
                    callaza_a_sFormType = l_tData.Rows[0]["FormType"].ToString();
                    callaza_a_sMenuUID = l_tData.Rows[0]["MenuUID"].ToString();
                }
            }
            catch (Exception l_eEx)
            {
                throw l_eEx;
            }
        }
               
        /// <summary>
        /// Builds the query from the form, item and column IDs and returns its first value. The IDs
        /// are inserted without quote doubling, and errors pass on to the caller.
        /// </summary>
        public string CALLAZA_m_GetFormFSInfo(string callaza_a_sFormID, string callaza_a_sItemID, string callaza_a_sColID)
        {
            string r_sResult = "";

            try
            {
                string l_sSelect = callaza_i_sSelectFSInfo.Replace("callaza_parameter1", callaza_a_sFormID);
                l_sSelect = l_sSelect.Replace("callaza_parameter2", callaza_a_sItemID);
                l_sSelect = l_sSelect.Replace("callaza_parameter3", callaza_a_sColID);
                // Returns the query's first value as a string, which is empty when nothing is
                // found, going by the fallbacks elsewhere in this class.
                r_sResult = CALLAZA_m_GetFirstValueFromRecord(l_sSelect);
            }
            catch (Exception l_eEx)
            {
                throw l_eEx;
            }

            return r_sResult;
        }


        #endregion

        #endregion
    }
}
