/*
 * Validates the fields of one line on an SAP Business One INTRASTAT form before the line is
 * accepted. Each public check reads item values from the form and looks codes up in code lists. It
 * does this by filling placeholders in query templates with quoted values and reading the first
 * value of the result. Failures show localized messages through the application's MessageBox, and
 * the check returns false. Some failures let the user continue by answering Yes. All checks share
 * the callaza_i_sErrMsg field, which is overwritten by every message lookup and by the VAT service
 * call. CALLAZA_m_TestPOLU2 and CALLAZA_m_TestPOLU3 stop at the first failure, while
 * CALLAZA_m_TestPOLCZ1 gathers all missing or forbidden fields into at most two messages.
 */
using System;
using CALLAZA.Base;

using CALLAZA.Base.VatService;

namespace CALLAZA.INTRASTAT {
    /// <summary>
    /// Class for base INTRASTAT AddOn functions
    /// </summary>
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness {

        #region Public subroutines

        /// <summary>
        /// Runs its checks in a fixed order, and each block after the first only runs while bRET is
        /// still true, so at most one message is shown. a_sRok and a_sMes are compared as strings,
        /// and a_sTD switches several checks to the rules for type "ZV".
        /// callaza_a_sPlatnostCiselnika is passed to every code-list query.
        /// </summary>
        public bool CALLAZA_m_TestPOLU2(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sPlatnostCiselnika, string a_sTD, string a_sRok, string a_sMes) {
            bool bRET = true;

            try { 
                // Called before the date and number conversions below, which parse form values.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                String sDATF = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString();
                // An empty invoice date skips the period check entirely; only a filled date must
                // fall in the reported month.
                if (sDATF != "") {
                    sDATF = CALLAZA_m_ConvertDateSapToSql(sDATF, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    // The converted date is read as four year characters followed by two month
                    // characters. For example, a converted value starting with 202304 passes only
                    // when a_sRok is "2023" and a_sMes is "04"; a month passed as "4" never
                    // matches.
                    if (sDATF.Substring(0, 4) != a_sRok || sDATF.Substring(4, 2) != a_sMes) {
                        bRET = false;
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_07");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }
                }

                // The amount text is converted from the SAP number format before parsing, so any
                // amount that parses to 0 fails.
                if (bRET && CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMF")).ToString())) == 0) {
                    bRET = false;
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }

                if (bRET) {
                    String sKOMPM = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMJ")).ToString();
                    // When a unit code is filled, it must be found in the unit code list and a
                    // quantity must be given. When the unit is empty, the quantity must be zero.
                    if (!CALLAZA_m_EmptyItem(sKOMPM, "MJ")) {
                        // The placeholders in the template are replaced with values whose quotes
                        // are doubled. A first result value of "0" is treated as not found.
                        if (CALLAZA_m_SqlLiteralValue(callaza_i_sSelectExistsIOMJ.Replace("callaza_parameter(U_CALLAZA_KOD)", CALLAZA_m_EscapeSqlValue(sKOMPM)).Replace("callaza_parameter(PlatnostCiselnika)", CALLAZA_m_EscapeSqlValue(callaza_a_sPlatnostCiselnika))) == "0") {
                            bRET = false;
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        } else if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMNOZ")).ToString())) == 0) {
                            bRET = false;
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_03");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                    } else {
                        if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMNOZ")).ToString())) != 0) {
                            bRET = false;
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_06");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                    }
                }

                if (bRET) {
                    String sDOA = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOA")).ToString();
                    String sDOB = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOB")).ToString();
                    // For type "ZV" both delivery-term codes must be empty; a filled code fails
                    // without showing a message. For other types the pair must exist in the code
                    // list valid for callaza_a_sPlatnostCiselnika.
                    if (a_sTD == "ZV") {
                        if (!CALLAZA_m_EmptyItem(sDOA) || !CALLAZA_m_EmptyItem(sDOB)) {
                            bRET = false; 
                        }
                    } else {
                        // For types other than "ZV", both delivery-term codes are substituted,
                        // even when empty, so the query decides whether an empty pair is valid.
                        if (CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectExistsIODO.Replace("callaza_parameter(U_CALLAZA_KODA)", CALLAZA_m_EscapeSqlValue(sDOA)).Replace("callaza_parameter(U_CALLAZA_KODB)", CALLAZA_m_EscapeSqlValue(sDOB)).Replace("callaza_parameter(PlatnostCiselnika)", CALLAZA_m_EscapeSqlValue(callaza_a_sPlatnostCiselnika))) == "0") {
                            bRET = false;
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_04");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                    }
                }

                if (bRET) {
                    String sCKPOV = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CKPOV")).ToString();
                    // Same pattern as the delivery-term codes: a filled code for type "ZV" fails
                    // without a message, and other types must find the code through
                    // _sSelectExistsIOST.
                    if (a_sTD == "ZV") {
                        if (!CALLAZA_m_EmptyItem(sCKPOV)) {
                            bRET = false;
                        }
                    } else {
                        if (CALLAZA_m_GetFirstValueFromRecord(_sSelectExistsIOST.Replace("callaza_parameter(U_CALLAZA_KOD)", CALLAZA_m_EscapeSqlValue(sCKPOV)).Replace("callaza_parameter(PlatnostCiselnika)", CALLAZA_m_EscapeSqlValue(callaza_a_sPlatnostCiselnika))) == "0") {
                            bRET = false;
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_09");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                    }
                }

                if (bRET) {
                    // Parsed before branching because both branches test whether the mass is zero.
                    decimal nHMOT = CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EHMOT")).ToString()));
                    if (a_sTD == "ZV") {
                        if (nHMOT != 0) {
                            bRET = false;
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_10");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                    } else {
                        String sKOD = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD")).ToString();
                        // The net mass may be zero only when the commodity code appears in the
                        // list queried by callaza_i_sSelectExistsIOVH. For type "ZV" the mass must
                        // always be zero.
                        if (CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectExistsIOVH.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_EscapeSqlValue(sKOD)).Replace("callaza_parameter(PlatnostCiselnika)", CALLAZA_m_EscapeSqlValue(callaza_a_sPlatnostCiselnika))) == "0" && nHMOT == 0) {
                            bRET = false;
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_05");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                    }
                }

                // The VAT ID check runs only when the global token is "D", and an empty VAT ID
                // field passes without any check.
                if (bRET && CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D") {
                    string sIDOPRE = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EIDOP")).ToString();
                    if (!CALLAZA_m_EmptyItem(sIDOPRE)) {
                        // 1 means passed; 2 means the service rejected the ID and gave a message;
                        // 3 means rejected without a message, or the ID is too short to split.
                        int nVatCheckResult = 0;
                        // An ID of two characters or fewer has no country prefix plus number, so
                        // it is set to 3 without calling the service.
                        if (sIDOPRE.Length > 2) {
                            // When m_IsEmptyICDPH returns true for "SK" and this ID, the online
                            // check is skipped and the ID counts as passed.
                            if (m_IsEmptyICDPH("SK", sIDOPRE)) {
                                nVatCheckResult = 1;
                            } else {
                                CALLAZA_VatService callaza_svcVat = new CALLAZA_VatService();

                                // The first two characters are the country and the rest is the
                                // number; for example, "DE123456789" gives "DE" and "123456789".
                                String sCountry = sIDOPRE.Substring(0, 2);
                                String sIcDph = sIDOPRE.Substring(2);

                                // The out parameter overwrites callaza_i_sErrMsg, and whether that
                                // text is empty is what separates result 2 from result 3.
                                if (callaza_svcVat.m_CheckVatService(
                                    sCountry,
                                    sIcDph,
                                    out callaza_i_sErrMsg))
                                {
                                    nVatCheckResult = 1;
                                } else {
                                    if (callaza_i_sErrMsg != "") {
                                        nVatCheckResult = 2;
                                    } else {
                                        nVatCheckResult = 3;
                                    }
                                }
                            }

                        } else {
                            nVatCheckResult = 3;
                        }

                        if (nVatCheckResult > 1) {
                            bRET = false;
                            // The _08 text holds ';'-separated variants; result 2 takes the first
                            // part and result 3 the second, so the localized text needs at least
                            // two parts.
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_08");
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Split(new char[] { ';' })[nVatCheckResult - 2];
                            // For result 2 the user may answer Yes to accept the line anyway;
                            // result 3 only informs the user and fails.
                            if (nVatCheckResult == 2) {
                                bRET = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo) == 1;
                            } else {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                            }
                        }
                    }
                }
            } catch (Exception e) {
                throw e;
            }
            return bRET;
        }

        /// <summary>
        /// Checks the commodity code, its unit, the description and the presence of a VAT ID. Each
        /// step runs only while bRET is true, and several failures can be overridden by answering
        /// Yes. sHMOT holds the commodity code read from CALLAZA_EKOD. When the last step passes,
        /// it may write to the form.
        /// </summary>
        public bool CALLAZA_m_TestPOLU3(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sPlatnostCiselnika, string a_sTD, string a_sRok) {
            bool bRET = true;
            try {
                string sHMOT = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD")).ToString();
                string sSelectExistsIOCS;
                string sSelectExistsIOCS_MJ;
                // Only the value "CZ" selects the CZ query pair; any other value uses the SK
                // templates.
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ") {
                    sSelectExistsIOCS = callaza_i_sSelectExistsIOCS_CZ.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_EscapeSqlValue(sHMOT)).Replace("callaza_parameter(PlatnostCiselnika)", CALLAZA_m_EscapeSqlValue(callaza_a_sPlatnostCiselnika));
                    sSelectExistsIOCS_MJ = callaza_i_sSelectExistsIOCS_MJ_CZ.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_EscapeSqlValue(sHMOT)).Replace("callaza_parameter(PlatnostCiselnika)", CALLAZA_m_EscapeSqlValue(callaza_a_sPlatnostCiselnika));
                } else {
                    sSelectExistsIOCS = callaza_i_sSelectExistsIOCS_SK.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_EscapeSqlValue(sHMOT)).Replace("callaza_parameter(PlatnostCiselnika)", CALLAZA_m_EscapeSqlValue(callaza_a_sPlatnostCiselnika));
                    sSelectExistsIOCS_MJ = callaza_i_sSelectExistsIOCS_MJ_SK.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_EscapeSqlValue(sHMOT)).Replace("callaza_parameter(PlatnostCiselnika)", CALLAZA_m_EscapeSqlValue(callaza_a_sPlatnostCiselnika));
                }
                // Type "ZV" needs exactly the fixed commodity code and skips the code-list lookup.
                if (a_sTD == "ZV") {
                    if (sHMOT != "99500000") {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_05");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        bRET = false;
                    }
                } else {
                    if (CALLAZA_m_GetFirstValueFromRecord(sSelectExistsIOCS) == "0") {
                        // A code not found in the list is still accepted if it has eight
                        // characters and starts with "9960". For example, "99601234" passes, while
                        // "9960123" or "12345678" fails.
                        if (sHMOT.Length != 8 || sHMOT.Substring(0, 4) != "9960") {
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_01");
                            bRET = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                    }
                }
                if (bRET) {
                    // The unit from the code list is compared with the form's unit as exact
                    // strings, so an empty list result matches only an empty form unit.
                    string sMJ = CALLAZA_m_GetFirstValueFromRecord(sSelectExistsIOCS_MJ);
                    string sKOMPM = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMJ")).ToString();
                    if (sMJ != sKOMPM) {
                        if (a_sTD == "ZV") {
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_06");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                            bRET = false;
                        } else {
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_02");
                            // Button 1 is Yes, which keeps the line valid despite the unit
                            // mismatch; any other answer fails it.
                            if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo) == 1) {
                                bRET = true;
                            } else {
                                bRET = false;
                            }
                        }
                    }
                }
                if (bRET) {
                    String sNPKON = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_TDSC")).ToString();
                    if (a_sTD == "ZV") {
                        if (sNPKON != "") {
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_07");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                            bRET = false;
                        }
                    } else {
                        // A description longer than CALLAZA_p_DPP characters needs user
                        // confirmation; for type "ZV" any description fails.
                        if (sNPKON.Length > CALLAZA_p_DPP) {
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_03");
                            bRET = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo) == 1;
                        }
                    }
                }
                // The year is parsed only after the preceding conditions hold; a non-numeric
                // a_sRok then throws a FormatException that reaches the caller.
                if (bRET && CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && Int32.Parse(a_sRok) > 2021) {
                    string sIDOPRE = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EIDOP")).ToString();
                    if (CALLAZA_m_EmptyItem(sIDOPRE)) {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_04");
                        bRET = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo) == 1;
                        if (bRET) {
                            // The fixed value is written back into the form, so later reads of
                            // CALLAZA_EIDOP see a filled field.
                            CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EIDOP", "QV999999999999");
                        }
                    }
                }
            } catch (Exception e) {
                throw e;
            }
            return bRET;
        }

        /// <summary>
        /// Unlike the checks above, this does not stop at the first problem. Missing required
        /// fields collect in sMessageReqMZ, and fields that must stay empty for type "MZ" collect
        /// in sMessageReqOL. Each non-empty buffer is then shown in its own message box with a
        /// heading, and either one makes the result false.
        /// </summary>
        public bool CALLAZA_m_TestPOLCZ1(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sTD, string a_sRok) {
            bool bRET = true;
            String sMessageReqMZ = "";
            String sMessageReqOL = "";
            try { 
                String ekdph = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD")).ToString();
                // Compared directly with "" rather than through CALLAZA_m_EmptyItem, unlike most
                // fields below.
                if (ekdph == "") {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_01");
                    sMessageReqMZ = sMessageReqMZ + callaza_i_sErrMsg;
                }
              
                // CALLAZA_CCLST, like the code and invoice date, is required for every type,
                // including "MZ".
                String sCCLST = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CCLST")).ToString();
                if (CALLAZA_m_EmptyItem(sCCLST))
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_03");
                    sMessageReqMZ = sMessageReqMZ + callaza_i_sErrMsg;
                }

                String ndic = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOA")).ToString();
                String cdod = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOB")).ToString();

                // && binds tighter than ||, so this reads as (EDOA empty and type not "MZ") or
                // (either code filled and type "MZ"). For other types only EDOA is required. For
                // example, type "MZ" with only EDOB filled adds _02 to the "must be empty" buffer.
                if (CALLAZA_m_EmptyItem(ndic) && callaza_a_sTD != "MZ" || (!CALLAZA_m_EmptyItem(ndic) || !CALLAZA_m_EmptyItem(cdod)) && callaza_a_sTD == "MZ") {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_02");
                    if (callaza_a_sTD != "MZ") {
                        sMessageReqMZ = sMessageReqMZ + callaza_i_sErrMsg;
                    } else {
                        sMessageReqOL = sMessageReqOL + callaza_i_sErrMsg;
                    }
                }
                
                String dop = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDP")).ToString();
                // Same required-or-forbidden pattern as the delivery terms: for type "EX", an
                // empty EDP adds _04 to the required list, while for type "MZ" a filled EDP adds
                // it to the other list.
                if (CALLAZA_m_EmptyItem(dop) && callaza_a_sTD != "MZ" || (!CALLAZA_m_EmptyItem(dop) && callaza_a_sTD == "MZ"))
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_04"); ;
                    if (callaza_a_sTD != "MZ")
                    {
                        sMessageReqMZ = sMessageReqMZ + callaza_i_sErrMsg;
                    }
                    else
                    {
                        sMessageReqOL = sMessageReqOL + callaza_i_sErrMsg;
                    }
                }
                
                String dodpr = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOPR")).ToString();
                if (CALLAZA_m_EmptyItem(dodpr) && callaza_a_sTD != "MZ" || (!CALLAZA_m_EmptyItem(dodpr) && callaza_a_sTD == "MZ"))
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_05");
                    if (callaza_a_sTD != "MZ")
                    {
                        sMessageReqMZ = sMessageReqMZ + callaza_i_sErrMsg;
                    }
                    else
                    {
                        sMessageReqOL = sMessageReqOL + callaza_i_sErrMsg;
                    }
                }
                
                String sDATF = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF")).ToString();
                if (sDATF == "") {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_06");
                    sMessageReqMZ = sMessageReqMZ + callaza_i_sErrMsg;
                }

                // The CKPOV rule applies only for global token "A", or for "D" with a year past
                // the threshold; with any other token, the year is not parsed.
                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A" || (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && Int32.Parse(a_sRok) > 2021)) {
                    String dopm = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CKPOV")).ToString();
                    if (CALLAZA_m_EmptyItem(dopm) && callaza_a_sTD != "MZ" || (!CALLAZA_m_EmptyItem(dopm) && callaza_a_sTD == "MZ"))
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_07");
                        if (callaza_a_sTD != "MZ")
                        {
                            sMessageReqMZ = sMessageReqMZ + callaza_i_sErrMsg;
                        }
                        else
                        {
                            sMessageReqOL = sMessageReqOL + callaza_i_sErrMsg;
                        }
                    }
                }

                String sRegNrOS = ((string)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EREG")).ToString();
                // The registration number is only checked for type "MZ", where it must be empty;
                // other types accept any value.
                if (!CALLAZA_m_EmptyItem(sRegNrOS) && callaza_a_sTD == "MZ")
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_11");
                    sMessageReqOL = sMessageReqOL + callaza_i_sErrMsg;
                }

                // The heading message is fetched into callaza_i_sErrMsg and the collected texts
                // are appended directly, so each localized text must carry its own separators.
                if (sMessageReqMZ != "") {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_08");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + sMessageReqMZ);
                    bRET = false;
                }

                // Shown after the required-fields box, so both boxes can appear for one
                // validation.
                if (sMessageReqOL != "") {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLCZ1_10");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + sMessageReqOL);
                    bRET = false;
                }
            
            } catch (Exception e) { 
                throw e; 
            }
            return bRET;
        }
        #endregion

        #region Private subroutines

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal in the
        /// templates; for example, "O'B" becomes "O''B". A null value is returned unchanged.
        /// </summary>
        private static string CALLAZA_m_EscapeSqlValue(string a_sValue) {
            return a_sValue == null ? a_sValue : a_sValue.Replace("'", "''");
        }

        /// <summary>
        /// Delegates to CALLAZA_m_GetFirstValueFromRecord, so it also returns only the first value
        /// of the query result.
        /// </summary>
        private string CALLAZA_m_SqlLiteralValue(string a_sQuery) {
            return CALLAZA_m_GetFirstValueFromRecord(a_sQuery);
        }

        #endregion

    }
}
