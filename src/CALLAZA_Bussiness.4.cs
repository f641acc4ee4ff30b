/*
 * Validates the fields of an open SAP Business One form for four variants of one movement type
 * (U3, CZ1, CZ2, CZ3), and converts the document currency before recalculating sums. Each test
 * reads form items through CALLAZA_m_GetItemValue. It builds lookup SQL by replacing
 * callaza_parameter(...) tokens in query templates, runs the SQL with
 * CALLAZA_m_GetFirstValueFromRecord, and treats a first value of "0" as "not found". Problems are
 * shown as localized CALLAZA_Lang texts through the SBO MessageBox, and the shared field
 * callaza_i_sErrMsg is overwritten by each one. Branches depend on the transport type argument,
 * CALLAZA_p_AddOn.CALLAZA_p_CLCReq and the global token CALLAZA_GlobalVars.callaza_glo_sGlobalTok.
 * Some questions let the user accept a value, and some answers write a value back into the form.
 */
using System;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.VatService;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Представляет бизнес логику, используемую в callaza-надстройке
    /// </summary>
    public partial class CALLAZA_Bussiness : Base.Bussiness.CALLAZA_Bussiness
    {
        #region constructors, destructors

        #endregion
        #region constants         
        #endregion
        #region inner classes
        #endregion
        #region events
        #endregion
        #region events handlers
        #endregion
        #region methods
        #region testing functions
        /// <summary>
        /// Тестирует данные типа перемещения ПОЛ (U3)
        /// </summary>
        /// <param name="callaza_a_sboForm">Ссылка на SAP-форму</param>        
        /// <returns>Результат тестирования</returns>
        public Boolean CALLAZA_m_TestPOLU3(SAPbouiCOM.Form callaza_a_sboForm, String callaza_a_sPlatnostCiselnika, String a_sTD, String a_sRok)
        {
            // Starts true and is only lowered by a failed check or a No answer. Each later group
            // runs only while it is still true, so the first hard failure ends the sequence and
            // the caller gets false.
            Boolean callaza_l_bOK = true;

            try
            {
                //Проверка "EKOD" = "99500000" или совпадения с существующими ("EKOD" and "ESZ")            
                String callaza_l_sEKOD = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD").ToString();
                String callaza_l_sSQL, callaza_l_sSQLMJ;
                // A CALLAZA_p_CLCReq of "CZ" selects the CZ pair of query templates, and any other
                // value selects the SK pair. Both pairs take the same two placeholders, so the
                // rest of the method does not depend on which pair was chosen.
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                {
                    // Only the EKOD value passes through CALLAZA_m_EscapeSql, and
                    // callaza_a_sPlatnostCiselnika is inserted as given. The first query serves
                    // the existence test, and the MJ query serves the EMJ comparison further down.
                    callaza_l_sSQL = callaza_i_sSelectExistsIOCS_CZ.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_EscapeSql(callaza_l_sEKOD)).Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                    callaza_l_sSQLMJ = callaza_i_sSelectExistsIOCS_MJ_CZ.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_EscapeSql(callaza_l_sEKOD)).Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                }
                else
                {
                    callaza_l_sSQL = callaza_i_sSelectExistsIOCS_SK.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_EscapeSql(callaza_l_sEKOD)).Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                    callaza_l_sSQLMJ = callaza_i_sSelectExistsIOCS_MJ_SK.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_EscapeSql(callaza_l_sEKOD)).Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                }

                //Пересылка ЗВ                                  
                if (a_sTD == "ZV")
                {
                    // For ZV the lookup query is not run for this test. EKOD must equal the
                    // literal 99500000 exactly, and any other value, empty included, is a hard
                    // error that the user cannot override.
                    if (callaza_l_sEKOD != "99500000")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_05");
                        // Used as a notice. Its return value is ignored, and the failure is
                        // recorded just after.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        callaza_l_bOK = false;
                    }
                }
                //остальные ТД
                else if (CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQL) == "0")
                {
                    // Reached only when the lookup returns "0". A code that was not found still
                    // passes when it has exactly eight characters and starts with 9960: 99601234
                    // passes, while 12345678 or an empty value fails. The length test comes first,
                    // so Substring(0, 4) never runs on a shorter string.
                    if ((callaza_l_sEKOD.Length != 8) || (callaza_l_sEKOD.Substring(0, 4) != "9960"))
                    {
                        // Here an unknown code outside the 9960 form is a hard stop, while
                        // CALLAZA_m_TestPOLCZ3 asks a Yes/No question for the same case.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_01");
                        callaza_l_bOK = false;
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }

                if (callaza_l_bOK)
                {
                    //Проверка "EMJ"                
                    String callaza_l_sCisMJ = CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQLMJ);
                    String callaza_l_sEMJ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMJ").ToString();
                    if (callaza_l_sCisMJ != callaza_l_sEMJ)
                    {
                        // A mismatch is fatal for ZV. For other types the user decides, and only
                        // the first button (CALLAZA_p_MessageYes, returned as 1) keeps the result
                        // true.
                        if (a_sTD == "ZV")
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_06");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            callaza_l_bOK = false;
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_02");
                            if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1) { callaza_l_bOK = true; }
                            else { callaza_l_bOK = false; }
                        }
                    }
                }

                if (callaza_l_bOK)
                {
                    //Проверка "TDSC" не более DPP символов
                    String callaza_l_sTDSC = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_TDSC").ToString();
                    // ZV requires TDSC to be empty. Other types may have a longer text only after
                    // confirmation: with CALLAZA_p_DPP at 40, a 40-character text passes silently
                    // and a 41-character one prompts the question.
                    if (a_sTD == "ZV")
                    {
                        if (callaza_l_sTDSC != "")
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_07");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            callaza_l_bOK = false;
                        }
                    }
                    else if (callaza_l_sTDSC.Length > CALLAZA_p_DPP)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_03");
                        // The comparison becomes the result directly: Yes returns 1 and keeps
                        // true, and any other button makes it false.
                        callaza_l_bOK = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1);
                    }
                }

                // Runs only when every earlier step passed and the global token is "D". The year
                // test is nested, so a_sRok is parsed only in that case. It must hold an integer
                // string, or int.Parse throws and the exception leaves through the rethrowing
                // catch.
                if (callaza_l_bOK && CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D")
                {
                    // The test is strictly greater than 2021, so for a_sRok "2021" the EIDOP check
                    // is skipped, and for "2022" it runs.
                    if (int.Parse(a_sRok) > 2021)
                    {
                        String callaza_l_sEIDOP = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EIDOP").ToString();
                        if (CALLAZA_m_EmptyItem(callaza_l_sEIDOP))
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_04");
                            // An empty EIDOP is not refused outright. The user may accept it, and
                            // No makes the whole test return false.
                            callaza_l_bOK = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1); //Text: Да
                            if (callaza_l_bOK)
                            {
                                // Accepting writes the fixed value QV999999999999 into the EIDOP
                                // item, so this validation changes the form as a side effect.
                                CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EIDOP", "QV999999999999");
                            }
                        }
                    }
                }
            }
            catch (Exception callaza_l_clsException) { throw callaza_l_clsException; }
            // Any exception from form access, queries or parsing is rethrown by the catch above
            // rather than turned into false, so callers have to handle it themselves.
            return callaza_l_bOK;
        }//CALLAZA_m_TestPOLU3

        /// <summary>
        /// Тестирует данные типа перемещения ПОЛ (CZ1)
        /// </summary>
        /// <param name="callaza_a_sboForm">Ссылка на SAP-форму</param>        
        /// <returns>Результат тестирования</returns>
        public Boolean CALLAZA_m_TestPOLCZ1(SAPbouiCOM.Form callaza_a_sboForm, String callaza_a_sTD, String a_sRok)
        {
            // Unlike the other tests, this one does not stop at the first problem. Every check
            // runs, appends its message to errTxt or warningTxt, and the collected texts are shown
            // together at the end.
            Boolean callaza_l_bOK = true;
            String errTxt = "";
            // Collects messages for fields that MZ expects to be empty but finds filled. They are
            // reported as warnings, yet they still make the method return false.
            String warningTxt = "";

            try
            {
                //дополнительный код
                if (CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD").ToString() == "")
                {
                    // EKOD is compared with the empty string directly rather than through
                    // CALLAZA_m_EmptyItem, and an empty code is an error for every type, MZ
                    // included.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_01");
                    errTxt += callaza_i_sErrMsg;
                }

                String callaza_l_sCISELNIK = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CCLST").ToString();
                // CCLST is required for every type, regardless of MZ.
                if (CALLAZA_m_EmptyItem(callaza_l_sCISELNIK))
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_03");
                    errTxt += callaza_i_sErrMsg;
                }

                String callaza_l_sDOA = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOA").ToString();
                String callaza_l_sDOB = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOB").ToString();
                // For types other than MZ only EDOA is required, and EDOB is not looked at. For MZ
                // the rule is reversed and widened: EDOA or EDOB being filled adds a warning. A
                // non-MZ type with EDOA empty adds an error, and MZ with only EDOB filled adds a
                // warning.
                if ((CALLAZA_m_EmptyItem(callaza_l_sDOA) && callaza_a_sTD != "MZ") || ((!CALLAZA_m_EmptyItem(callaza_l_sDOA) || !CALLAZA_m_EmptyItem(callaza_l_sDOB)) && callaza_a_sTD == "MZ"))
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_02");
                    // The same message key goes to errTxt or warningTxt depending only on whether
                    // the type is MZ. The EDP, EDOPR and CKPOV checks below follow the same
                    // pattern.
                    if (callaza_a_sTD != "MZ") errTxt += callaza_i_sErrMsg;
                    else warningTxt += callaza_i_sErrMsg;
                }

                String callaza_l_sDPP = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDP").ToString();
                // EDP must be filled for non-MZ types and empty for MZ.
                if ((CALLAZA_m_EmptyItem(callaza_l_sDPP) && callaza_a_sTD != "MZ") || (!CALLAZA_m_EmptyItem(callaza_l_sDPP) && callaza_a_sTD == "MZ"))
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_04");
                    if (callaza_a_sTD != "MZ") errTxt += callaza_i_sErrMsg;
                    else warningTxt += callaza_i_sErrMsg;
                }

                String callaza_l_sEDOPR = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOPR").ToString();
                // EDOPR follows the same inverted rule: required unless MZ, and expected empty for
                // MZ.
                if ((CALLAZA_m_EmptyItem(callaza_l_sEDOPR) && callaza_a_sTD != "MZ") || (!CALLAZA_m_EmptyItem(callaza_l_sEDOPR) && callaza_a_sTD == "MZ"))
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_05");
                    if (callaza_a_sTD != "MZ") errTxt += callaza_i_sErrMsg;
                    else warningTxt += callaza_i_sErrMsg;
                }

                if (CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString() == "")
                {
                    // EDATF is required for every type, MZ included, and is compared with the
                    // empty string directly.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_06");
                    errTxt += callaza_i_sErrMsg;
                }

                // CKPOV is checked when the global token is "A" in any year, or "D" with a year
                // after 2021, and skipped for any other token. Through short-circuit evaluation
                // int.Parse(a_sRok) runs only for token "D", so a non-numeric year throws only
                // then.
                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A" || (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && int.Parse(a_sRok) > 2021))
                {
                    String callaza_l_sCKPOV = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CKPOV").ToString();
                    if ((CALLAZA_m_EmptyItem(callaza_l_sCKPOV) && callaza_a_sTD != "MZ") || (!CALLAZA_m_EmptyItem(callaza_l_sCKPOV) && callaza_a_sTD == "MZ"))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_07");
                        if (callaza_a_sTD != "MZ") errTxt += callaza_i_sErrMsg;
                        else warningTxt += callaza_i_sErrMsg;
                    }

                }

                String callaza_l_sEREG = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EREG").ToString();
                // EREG is checked only for MZ, where a filled value adds a warning. Other types
                // may leave it empty or fill it.
                if (!CALLAZA_m_EmptyItem(callaza_l_sEREG) && callaza_a_sTD == "MZ")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_11");
                    warningTxt += callaza_i_sErrMsg;
                }


                // The _08 header text is placed before all collected errors, and everything is
                // shown in one box. Message texts are joined exactly as CALLAZA_Lang returns them,
                // with no separator added here.
                if (errTxt != "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_08");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + errTxt, 1, "", "", "");
                    callaza_l_bOK = false;
                }

                // Warnings get their own box after the errors, so one call can show two boxes. A
                // warning is only informational, not a question, and it also makes the result
                // false.
                if (warningTxt != "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_10");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + warningTxt, 1, "", "", "");
                    callaza_l_bOK = false;
                }
            }
            catch (Exception callaza_l_clsException) { throw callaza_l_clsException; }

            return callaza_l_bOK;
        }//CALLAZA_m_TestPOLCZ1

        /// <summary>
        /// Тестирует данные типа перемещения ПОЛ (CZ2)
        /// </summary>
        /// <param name="callaza_a_sboForm">Ссылка на SAP-форму</param>        
        /// <returns>Результат тестирования</returns>
        public Boolean CALLAZA_m_TestPOLCZ2(SAPbouiCOM.Form callaza_a_sboForm, String callaza_a_sPlatnostCiselnika, String callaza_a_sTD, String a_sRok, String a_sMes)
        {
            // Starts true. The date and SUMF checks always run, so both messages can appear, while
            // each later group runs only if the result is still true.
            Boolean callaza_l_bOK = true;

            try
            {
                // Called before any numeric item is parsed, so ESUMF, EMNOZ and EHMOT below are
                // converted under the culture this call sets.
                this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                //Datum usk.pln F ve tvaru YYYYMM
                String callaza_l_sEDATF = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString();
                // An empty EDATF is not checked here; CALLAZA_m_TestPOLCZ1 is the test that
                // reports it as missing.
                if (callaza_l_sEDATF != "")
                {
                    callaza_l_sEDATF = CALLAZA_m_ConvertDateSapToSql(callaza_l_sEDATF, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    // After conversion the first four characters are read as the year and the next
                    // two as the month, so a_sMes must be two digits. A converted value beginning
                    // 202403 passes for a_sRok "2024" and a_sMes "03", but fails for a_sMes "3". A
                    // converted string shorter than six characters makes Substring throw.
                    if ((!(callaza_l_sEDATF.Substring(0, 4) == a_sRok)) || (!(callaza_l_sEDATF.Substring(4, 2) == a_sMes)))
                    {
                        callaza_l_bOK = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_07");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                //SUMF
                Decimal callaza_l_decFakturovanaHodnota = CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMF").ToString()));
                // ESUMF goes through CALLAZA_m_ConvertNumberSapToSql and then
                // CALLAZA_m_ParseDecimal. Only exactly zero is rejected, and any other value
                // passes this check.
                if (callaza_l_decFakturovanaHodnota == decimal.Zero)
                {
                    callaza_l_bOK = false;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ2_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }

                //Первое контрольное условие
                String callaza_l_sSql = "";
                String callaza_l_sCSPRV = "";
                if (callaza_l_bOK)
                {
                    //Существует ли переданный код единицы?
                    callaza_l_sCSPRV = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMJ").ToString();
                    // Uses the two-argument CALLAZA_m_EmptyItem overload with "MJ". A filled EMJ
                    // must exist in the unit lookup and then needs a non-zero EMNOZ. An empty EMJ
                    // needs EMNOZ to be zero, so EMJ empty with EMNOZ 5 fails with _06.
                    if (!CALLAZA_m_EmptyItem(callaza_l_sCSPRV, "MJ"))
                    {
                        // Only the unit code is escaped, and the validity value is inserted as
                        // passed in by the caller.
                        callaza_l_sSql = callaza_i_sSelectExistsIOMJ.Replace("callaza_parameter(U_CALLAZA_KOD)", CALLAZA_m_EscapeSql(callaza_l_sCSPRV)).Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                        if (CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSql) == "0")
                        {
                            callaza_l_bOK = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ2_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        //Kontrola vyplneni mnozstvi
                        else if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMNOZ").ToString())) == decimal.Zero)
                        {
                            callaza_l_bOK = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ2_03");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                    //Mnozstvi se nevyplňuje, jestliže se nevyplňuje i kód zboží
                    else if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMNOZ").ToString())) != decimal.Zero)
                    {
                        callaza_l_bOK = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ2_06");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }

                //Druhé kontrolní podmínky
                if (callaza_l_bOK)
                {
                    // EDOA and EDOB are read once for both branches. For non-MZ types both go into
                    // a single query, and a first value of "0" rejects the pair with _04.
                    String callaza_l_sKODA = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOA").ToString();
                    String callaza_l_sKODB = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOB").ToString();
                    if (callaza_a_sTD == "MZ")
                    {
                        if (!CALLAZA_m_EmptyItem(callaza_l_sKODA) || !CALLAZA_m_EmptyItem(callaza_l_sKODB))
                        {
                            callaza_l_bOK = false;
                            //ERROR
                        }
                    }
                    //Kontrola existence kodu dopravy
                    else
                    {
                        string callaza_l_sQuery = callaza_i_sSelectExistsIODO.Replace("callaza_parameter(U_CALLAZA_KODA)", CALLAZA_m_EscapeSql(callaza_l_sKODA)).Replace("callaza_parameter(U_CALLAZA_KODB)", CALLAZA_m_EscapeSql(callaza_l_sKODB)).Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                        if (CALLAZA_m_GetFirstValueFromRecord(callaza_l_sQuery) == "0")
                        {
                            callaza_l_bOK = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ2_04");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                }

                //Třetí kontrolní podmínky 
                if (callaza_l_bOK)
                {
                    // Here CKPOV is checked for every token and year, unlike in
                    // CALLAZA_m_TestPOLCZ1, where the global token and year decide.
                    String callaza_l_sKPOV = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CKPOV").ToString();
                    if (callaza_a_sTD == "MZ")
                    {
                        if (!CALLAZA_m_EmptyItem(callaza_l_sKPOV))
                        {
                            callaza_l_bOK = false;
                            //ERROR
                        }
                    }
                    //Kontrola existence kodu povahu
                    else if (CALLAZA_m_GetFirstValueFromRecord(_sSelectExistsIOST.Replace("callaza_parameter(U_CALLAZA_KOD)", CALLAZA_m_EscapeSql(callaza_l_sKPOV)).Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika)) == "0")
                    {
                        callaza_l_bOK = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ2_10");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }

                //Desáté kontrolní podmínky 
                if (callaza_l_bOK)
                {
                    // EHMOT must be non-zero for non-MZ types and zero for MZ. MZ with 0 passes,
                    // MZ with 1.5 fails with _08, and any other type with 0 fails with _05.
                    Decimal callaza_l_decNKPONAD = CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EHMOT").ToString()));
                    if (callaza_a_sTD == "MZ")
                    {
                        if (callaza_l_decNKPONAD != decimal.Zero)
                        {
                            callaza_l_bOK = false;
                            //ERROR
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ2_08");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                    else if (callaza_l_decNKPONAD == decimal.Zero)
                    {
                        callaza_l_bOK = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ2_05");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }

                // The supplier id check runs only for global token "D", in every year, and is
                // skipped when EIDOP is null or empty.
                if (callaza_l_bOK && CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D")
                {
                    String callaza_l_sIdDodavatele = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EIDOP").ToString();
                    if (!String.IsNullOrEmpty(callaza_l_sIdDodavatele))
                    {
                        // Result codes: 1 passes. 2 means the service check failed and left a
                        // message in callaza_i_sErrMsg, and the user may override it. 3 is a
                        // failure that the user can only acknowledge.
                        int vatService_check;

                        // Ids of two characters or fewer get code 3 without calling anything.
                        // Longer ids are split after the second character, so CZ12345678 gives
                        // country CZ and number 12345678.
                        if (callaza_l_sIdDodavatele.Length > 2)
                        {
                            // When m_IsEmptyICDPH returns true for "CZ" and this id, the service
                            // is not called and the id is accepted with code 1.
                            if (this.m_IsEmptyICDPH("CZ", callaza_l_sIdDodavatele))
                            {
                                vatService_check = 1;
                            }
                            else
                            {
                                CALLAZA.Base.VatService.CALLAZA_VatService callaza_l_clsVatService = new CALLAZA.Base.VatService.CALLAZA_VatService();
                                //Hodnota DIC 
                                string callaza_l_sZeme = callaza_l_sIdDodavatele.Substring(0, 2);
                                string callaza_l_sDIC = callaza_l_sIdDodavatele.Substring(2);

                                // callaza_i_sErrMsg is passed by reference. After a failed call
                                // its content decides the code: non-empty gives 2, empty gives 3.
                                if (callaza_l_clsVatService.m_CheckVatService(callaza_l_sZeme, callaza_l_sDIC, ref callaza_i_sErrMsg))
                                {
                                    vatService_check = 1;
                                }
                                else if (callaza_i_sErrMsg != "")
                                {
                                    vatService_check = 2;
                                }
                                else
                                {
                                    vatService_check = 3;
                                }
                            }
                        }
                        else
                        {
                            vatService_check = 3;
                        }

                        // Codes 2 and 3 both first set the result to false, and only code 2 can
                        // restore it through the question below.
                        if (vatService_check > 1)
                        {
                            callaza_l_bOK = false;

                            // This replaces the text left by the service with the localized _09
                            // text. The service message only chooses the code and is never shown.
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ2_09");
                            // CALLAZA_m_TestPOLCZ2_09 holds several texts separated by ';'. Code 2
                            // takes the first part and code 3 takes the second, so the order of
                            // those parts must match these codes. Adding a code above 3 needs a
                            // third part, or the index goes out of range.
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Split(';')[vatService_check - 2];

                            // Code 2 asks Yes/No, so the user can accept an id the service did not
                            // confirm. Code 3 only informs, and the result stays false.
                            if (vatService_check == 2)
                            {
                                callaza_l_bOK = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1);
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                    }
                }

            }
            catch (Exception callaza_l_clsException) { throw callaza_l_clsException; }

            return callaza_l_bOK;
        }//CALLAZA_m_TestPOLCZ2

        /// <summary>
        /// Тестирует данные типа перемещения ПОЛ (CZ3)
        /// </summary>
        /// <param name="callaza_a_sboForm">Ссылка на SAP-форму</param>        
        /// <returns>Результат тестирования</returns>
        public Boolean CALLAZA_m_TestPOLCZ3(SAPbouiCOM.Form callaza_a_sboForm, String callaza_a_sPlatnostCiselnika, String callaza_a_sTD, String a_sRok)
        {
            // Follows the same sequence as CALLAZA_m_TestPOLU3, but keyed on type MZ instead of
            // ZV. It adds the SZ range queries and turns the unknown-code error into a question.
            Boolean callaza_l_bOK = true;

            try
            {
                #region testing code
                String callaza_l_sEKOD = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD").ToString();
                String callaza_l_sSQL, callaza_l_sSQLMJ;
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                {
                    callaza_l_sSQL = callaza_i_sSelectExistsIOCS_CZ.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_EscapeSql(callaza_l_sEKOD)).Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                    callaza_l_sSQLMJ = callaza_i_sSelectExistsIOCS_MJ_CZ.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_EscapeSql(callaza_l_sEKOD)).Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                }
                else
                {
                    callaza_l_sSQL = callaza_i_sSelectExistsIOCS_SK.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_EscapeSql(callaza_l_sEKOD)).Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                    callaza_l_sSQLMJ = callaza_i_sSelectExistsIOCS_MJ_SK.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_EscapeSql(callaza_l_sEKOD)).Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                }

                //Пересылка ЗВ                  
                if (callaza_a_sTD == "MZ")
                {
                    // For MZ, EKOD must be exactly 99500000, and the lookup query is run only for
                    // other types.
                    if (callaza_l_sEKOD != "99500000")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_06");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        callaza_l_bOK = false;
                    }
                }
                //остальные ТД
                else if (CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQL) == "0")
                {
                    // A code missing from the lookup and not of the eight-character 9960 form
                    // prompts Yes/No here. Yes continues with the remaining checks even though the
                    // code was not found.
                    if ((callaza_l_sEKOD.Length != 8) || (callaza_l_sEKOD.Substring(0, 4) != "9960"))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_01");
                        if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1) //Text: Да
                        { callaza_l_bOK = true; }
                        else { callaza_l_bOK = false; }
                    }
                }

                if (callaza_l_bOK)
                {
                    //Проверка "EMJ"                
                    String callaza_l_sCisMJ = CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQLMJ);
                    String callaza_l_sEMJ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMJ").ToString();
                    if (callaza_l_sCisMJ != callaza_l_sEMJ)
                    {
                        // MZ fails outright when the lookup's first value differs from EMJ, while
                        // other types get the choice to continue.
                        if (callaza_a_sTD == "MZ")
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_07");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            callaza_l_bOK = false;
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_02");
                            if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1) { callaza_l_bOK = true; } //Text: Да
                            else { callaza_l_bOK = false; }
                        }
                    }
                }

                // Skipped when EKOD is empty, since both SZ queries are keyed on that code through
                // the KN placeholder.
                if (callaza_l_bOK && callaza_l_sEKOD != "")
                {
                    #region testing min and max values of СЗ attribute
                    // Set when the first SZ query returns "0", whatever the user then answers.
                    bool callaza_l_bSZ = false;
                    // ESZ is escaped like EKOD before it is substituted into both SZ templates.
                    String callaza_l_sSZ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESZ").ToString();
                    String callaza_l_sQuery = callaza_i_sSelectIOSZ1.Replace("callaza_parameter(U_CALLAZA_KN)", CALLAZA_m_EscapeSql(callaza_l_sEKOD));
                    callaza_l_sQuery = callaza_l_sQuery.Replace("callaza_parameter(SZ)", CALLAZA_m_EscapeSql(callaza_l_sSZ));
                    // The first query fails when the value is outside what callaza_i_sSelectIOSZ1
                    // accepts for this code. Once the user confirms it, callaza_l_bSZ skips the
                    // second query so that only one warning is shown.
                    if (CALLAZA_m_GetFirstValueFromRecord(callaza_l_sQuery) == "0")
                    {
                        callaza_l_bSZ = true;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_04");
                        if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1) { callaza_l_bOK = true; } //Text: Да
                        else { callaza_l_bOK = false; }//Text: Нет
                    }
                    if (callaza_l_bOK && !callaza_l_bSZ)
                    {
                        // The second template takes the validity value through the token
                        // callaza_parameter(PLATNOST), not callaza_parameter(PlatnostCiselnika) as
                        // the other templates do. It must contain that exact token, or the value
                        // is never inserted.
                        callaza_l_sQuery = callaza_i_sSelectIOSZ2.Replace("callaza_parameter(U_CALLAZA_KN)", CALLAZA_m_EscapeSql(callaza_l_sEKOD));
                        callaza_l_sQuery = callaza_l_sQuery.Replace("callaza_parameter(SZ)", CALLAZA_m_EscapeSql(callaza_l_sSZ));
                        callaza_l_sQuery = callaza_l_sQuery.Replace("callaza_parameter(PLATNOST)", callaza_a_sPlatnostCiselnika);
                        if (CALLAZA_m_GetFirstValueFromRecord(callaza_l_sQuery) == "0")
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_05");
                            if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1) { callaza_l_bOK = true; } //Text: Да
                            else { callaza_l_bOK = false; }//Text: Нет
                        }
                    }
                    #endregion
                }

                if (callaza_l_bOK)
                {
                    //Проверка "TDSC" не более DPP символов
                    String callaza_l_sTDSC = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_TDSC").ToString();
                    // For MZ the description must be empty. Other types may exceed CALLAZA_p_DPP
                    // only after confirmation.
                    if (callaza_a_sTD == "MZ")
                    {
                        if (callaza_l_sTDSC != "")
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_08");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            callaza_l_bOK = false;
                        }
                    }
                    else if (callaza_l_sTDSC.Length > CALLAZA_p_DPP)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_03");
                        // Same rule as in CALLAZA_m_TestPOLU3: Yes keeps the result, and any other
                        // button ends it false.
                        callaza_l_bOK = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1);
                    }
                }

                // Token and year sit in one condition here, but short-circuit evaluation still
                // parses a_sRok only after the token equals "D".
                if (callaza_l_bOK && CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && int.Parse(a_sRok) > 2021)
                {
                    // sEIDOP holds whether EIDOP is empty, not the item value itself.
                    bool sEIDOP = CALLAZA_m_EmptyItem(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EIDOP").ToString());

                    // A non-MZ type with empty EIDOP is asked, and Yes writes the fixed value
                    // QV123 into the form. MZ with a filled EIDOP is an error. The remaining two
                    // combinations pass without a message.
                    if (sEIDOP && callaza_a_sTD != "MZ")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_09");
                        callaza_l_bOK = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1); //Text: Да

                        if (callaza_l_bOK)
                        {
                            CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EIDOP", "QV123");
                        }
                    }
                    else if (!sEIDOP && callaza_a_sTD == "MZ")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ3_10");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        callaza_l_bOK = false;
                    }
                }

                #endregion
            }
            catch (Exception callaza_l_clsException) { throw callaza_l_clsException; }
            // Exceptions are rethrown as in the other tests, so a failure surfaces to the caller
            // instead of returning false.
            return callaza_l_bOK;
        }//CALLAZA_m_TestPOLCZ3

        /// <summary>
        /// Экранирует апострофы в значении, подставляемом в SQL-запрос
        /// </summary>
        private static String CALLAZA_m_EscapeSql(String callaza_a_sValue)
        {
            // Doubles every apostrophe so the value can sit inside a quoted SQL literal, e.g. a'b
            // becomes a''b. A null value is returned unchanged.
            return callaza_a_sValue == null ? callaza_a_sValue : callaza_a_sValue.Replace("'", "''");
        }//CALLAZA_m_EscapeSql
        #endregion

        #region methods of calculations
        /// <summary>
        /// Преобразует валюту в документе и производит расчет сумм
        /// </summary>
        /// <param name="callaza_a_clsForm">Ссылка на callaza-форму</param>
        /// <param name="callaza_a_sboForm">Ссылка на SAP-форму</param>
        /// <param name="callaza_a_iSumDec">Количество десятичных знаков в суммах</param>
        public void CALLAZA_m_ConvertCurrency(CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Form callaza_a_sboForm, Int32 callaza_a_iSumDec)
        {
            try
            {
                // Freezing suspends redrawing while the rate and sums change, and Freeze(false)
                // followed by Update and Refresh repaints the form once at the end.
                callaza_a_sboForm.Freeze(true);
                // An empty string from CALLAZA_m_GetCurrencyRate skips the sum calculation and
                // leaves the amounts as they were. The form is still unfrozen and refreshed either
                // way.
                if (CALLAZA_m_GetCurrencyRate(callaza_a_clsForm, callaza_a_sboForm) != "")
                {
                    // callaza_a_iSumDec is passed through unchanged, so the number of decimals is
                    // decided by the caller.
                    CALLAZA_m_CalculateSum(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec);
                }
                callaza_a_sboForm.Freeze(false);
                callaza_a_sboForm.Update();
                callaza_a_sboForm.Refresh();
            }
            catch (Exception callaza_l_clsException)
            {
                throw callaza_l_clsException;
            }
        }//CALLAZA_m_ConvertCurrency
        #endregion


        #endregion

    }
}
