/*
 * Runs the line-level checks of a declaration entry form in SAP Business One and converts its
 * amounts between currencies. Each Test method reads form items through CALLAZA_m_GetItemValue and
 * fills SQL templates by replacing callaza_parameter(...) placeholders, doubling single quotes in
 * user values. It runs the query through CALLAZA_m_GetFirstValueFromRecord and treats a result of
 * "0" as not found. Failed checks either block the line with an OK box or ask a Yes/No question
 * that lets the user accept the value. All checks write their localized text into the shared field
 * callaza_i_sErrMsg, so its content is only valid right after the lookup that set it. The
 * transaction type passed in ("ZV" in the first check, "MZ" in the CZ checks) reverses most rules:
 * fields that are required for other types must be empty for that type.
 */
using CALLAZA.INTRASTAT;
using System;
using System.Security.Permissions;

namespace       CALLAZA.INTRASTAT
{
    public partial  class   CALLAZA_Bussiness : Base.Bussiness.CALLAZA_Bussiness
    {
        /// <summary>
        /// Checks the commodity code, its unit, the description length and, under one global
        /// setting, the partner ID for a line, and returns false as soon as a stage rejects the
        /// line. Stages after the first run only while lv_bOk is still true, so the user sees at
        /// most one rejection per call. A Yes answer to a confirmation keeps the line valid.
        /// </summary>
        public  bool    CALLAZA_m_TestPOLU3(SAPbouiCOM.Form         callaza_a_sboForm,
                                        string                  callaza_a_sPlatnostCiselnika,
                                        string                  a_sTD,
                                        string                  a_sRok)
        {
            // Starts as true so that a line with no problems passes. Every later stage first
            // checks this flag, so the order of the stages decides which message the user sees.
            bool         lv_bOk            = true;

            try
            {
                // The commodity code is read once and reused for both lookups and the fixed-value
                // comparisons below. Comparisons are exact string matches, so surrounding spaces
                // would make a code fail.
                string  lv_sEKOD    = CALLAZA_m_GetItemValue(callaza_a_sboForm,
                                                         "CALLAZA_EKOD").ToString();
                string  lv_sSub1    = "";
                string  lv_sSub2    = "";

                // CALLAZA_p_CLCReq selects the "_CZ" pair of templates for "CZ" and the "_SK" pair
                // for any other value. Sub1 tests whether the code exists and Sub2 reads its unit.
                // Both are built before the type check even though the "ZV" path uses only Sub2.
                // Doubling quotes turns a value such as 12'3 into 12''3 inside the SQL text.
                if        (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                      {lv_sSub1 = callaza_i_sSelectExistsIOCS_CZ.Replace("callaza_parameter(U_CALLAZA_NMC)", lv_sEKOD.Replace("'", "''"))
                                                            .Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                       lv_sSub2 = callaza_i_sSelectExistsIOCS_MJ_CZ.Replace("callaza_parameter(U_CALLAZA_NMC)", lv_sEKOD.Replace("'", "''"))
                                                               .Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);}
                else  {lv_sSub1 = callaza_i_sSelectExistsIOCS_SK.Replace("callaza_parameter(U_CALLAZA_NMC)", lv_sEKOD.Replace("'", "''"))
                                                            .Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                       lv_sSub2 = callaza_i_sSelectExistsIOCS_MJ_SK.Replace("callaza_parameter(U_CALLAZA_NMC)", lv_sEKOD.Replace("'", "''"))
                                                               .Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);}

                // For "ZV" no lookup runs. The code must be exactly "99500000", and any other
                // value, including an empty one, is rejected with an OK-only box.
                if        (a_sTD == "ZV")
                      {if  (lv_sEKOD != "99500000")
                           {callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                                      callaza_i_sFormName,
                                                                                      "CALLAZA_m_TestPOLU3_05");

                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                            lv_bOk = false;}}
                else  {if       (CALLAZA_m_GetFirstValueFromRecord(lv_sSub1) == "0")
                            {if (lv_sEKOD.Length != 8
                              ||lv_sEKOD.Substring(0,4) != "9960")
                                {callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                           callaza_i_sFormName,
                                                                                           "CALLAZA_m_TestPOLU3_01");

                                 lv_bOk = false;

                                 CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");}}}

                // Runs only if the code stage passed. For an unknown exception code, the unit
                // query still runs and its result is compared with the form's unit.
                if        (lv_bOk == true)
                      {string    lv_sGetMJ = CALLAZA_m_GetFirstValueFromRecord(lv_sSub2);
                       string    lv_sZapYMJ= CALLAZA_m_GetItemValue(callaza_a_sboForm,
                                                                "CALLAZA_EMJ").ToString();

                       // The unit from the code list must equal the EMJ item exactly. For "ZV" a
                       // mismatch blocks the line. For other types the user can accept it, and a
                       // Yes sets lv_bOk back to true explicitly.
                       if        (lv_sGetMJ != lv_sZapYMJ)
                             {if  (a_sTD == "ZV")
                                  {callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                             callaza_i_sFormName,
                                                                                             "CALLAZA_m_TestPOLU3_06");

                                   CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                                   lv_bOk = false;}
                             else {callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                             callaza_i_sFormName,
                                                                                             "CALLAZA_m_TestPOLU3_02");

                                   // A return value of 1 means the first button, labelled
                                   // CALLAZA_p_MessageYes, was pressed. Any other answer rejects
                                   // the line.
                                   if   (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,
                                                                                     2,
                                                                                     CALLAZA_p_MessageYes,
                                                                                     CALLAZA_p_MessageNo,
                                                                                     "") == 1)
                                        {lv_bOk = true;}
                                   else {lv_bOk = false;}}}}

                // For "ZV" the description item TDSC must be empty. For other types only its
                // length is limited, and a description that is too long can still be accepted by
                // the user.
                if        (lv_bOk == true)
                      {string    lv_sTDSC = CALLAZA_m_GetItemValue(callaza_a_sboForm,
                                                               "CALLAZA_TDSC").ToString();

                       if        (a_sTD == "ZV")
                             {if  (lv_sTDSC != "")
                                  {callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                             callaza_i_sFormName,
                                                                                             "CALLAZA_m_TestPOLU3_07");

                                   CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                                   lv_bOk = false;}}
                       else  {if (lv_sTDSC.Length > CALLAZA_p_DPP)
                                  {callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                             callaza_i_sFormName,
                                                                                             "CALLAZA_m_TestPOLU3_03");

                                   lv_bOk = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,
                                                                                         2,
                                                                                         CALLAZA_p_MessageYes,
                                                                                         CALLAZA_p_MessageNo,
                                                                                         "") == 1);}}}

                // This stage runs only when the global token is "D". Because of short-circuit
                // evaluation, a_sRok is parsed only in that case, so a non-numeric year throws
                // only then, and the exception is rethrown to the caller.
                if        (lv_bOk == true
                        && CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D"
                        && int.Parse(a_sRok) > 2021)
                      {string    lv_sDOP  = CALLAZA_m_GetItemValue(callaza_a_sboForm,
                                                              "CALLAZA_EIDOP").ToString();

                       // An empty partner ID asks the user. A Yes fills EIDOP with a fixed
                       // placeholder value, so the item is no longer empty and this line passes
                       // the same check later.
                       if        (CALLAZA_m_EmptyItem(lv_sDOP) == true)
                             {callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                                    callaza_i_sFormName,
                                                                                    "CALLAZA_m_TestPOLU3_04");

                              lv_bOk = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,
                                                                                    2,
                                                                                    CALLAZA_p_MessageYes,
                                                                                    CALLAZA_p_MessageNo,
                                                                                    "") == 1);

                              if      (lv_bOk == true)
                                      {CALLAZA_m_SetItemValue(callaza_a_sboForm,
                                                          "CALLAZA_EIDOP",
                                                          "QV999999999999");}}}
            }
            catch(Exception   e)
            {throw e;}

            // The result is false if any stage rejected the line or the user answered No to a
            // confirmation.
            return lv_bOk;
        }


        /// <summary>
        /// Checks that required line items are filled, or for "MZ" that the items unused by that
        /// type are empty. Unlike the other checks, it gathers all problems before showing
        /// anything, in up to two message boxes.
        /// </summary>
        public  bool    CALLAZA_m_TestPOLCZ1(SAPbouiCOM.Form        callaza_a_sboForm,
                                         string                 callaza_a_sTD,
                                         string                 a_sRok)
        {
            bool         lv_bOk            = true;
            // Two buckets collect message texts. The first holds missing values that are required
            // for any type or for non-"MZ" lines. The second holds values that an "MZ" line must
            // not have. Each bucket gets its own heading text and box.
            string       lv_sMsgMGMR       = "";
            string       lv_sMsgOthers     = "";

            try
            {
                // The code and the date are compared with "" directly, while the other items go
                // through CALLAZA_m_EmptyItem, so what counts as empty can differ between these
                // two groups.
                string lv_sZP = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD").ToString();

                if        (lv_sZP == "")
                      {callaza_i_sErrMsg  = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                  callaza_i_sFormName,
                                                                                  "CALLAZA_m_TestPOLCZ1_01");

                       lv_sMsgMGMR  += callaza_i_sErrMsg;}

                string lv_sCalcTyp  = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CCLST").ToString();

                if        (CALLAZA_m_EmptyItem(lv_sCalcTyp) == true)
                      {callaza_i_sErrMsg  = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                  callaza_i_sFormName,
                                                                                  "CALLAZA_m_TestPOLCZ1_03");

                       lv_sMsgMGMR  += callaza_i_sErrMsg;}

                string lv_sDA   = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOA").ToString();
                string lv_sDB   = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOB").ToString();

                // For types other than "MZ", only EDOA has to be filled and EDOB is not checked.
                // For "MZ", the error fires when either of them holds a value. For example, type
                // "MZ" with EDOA empty and EDOB "X" adds this text to the second bucket.
                if        ((CALLAZA_m_EmptyItem(lv_sDA) == true && callaza_a_sTD != "MZ" )
                        || ((CALLAZA_m_EmptyItem(lv_sDA) == false || CALLAZA_m_EmptyItem(lv_sDB) == false) && callaza_a_sTD == "MZ"))
                      {callaza_i_sErrMsg  = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                  callaza_i_sFormName,
                                                                                  "CALLAZA_m_TestPOLCZ1_02");

                       if (callaza_a_sTD != "MZ")
                              {lv_sMsgMGMR    += callaza_i_sErrMsg;}
                       else   {lv_sMsgOthers  += callaza_i_sErrMsg;}}

                string lv_sDP   = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDP" ) .ToString();

                // && binds tighter than ||, so this reads as (empty and not "MZ") or (filled and
                // "MZ"). The same pattern is used for EDOPR and CKPOV below, with the bucket
                // chosen by the type.
                if        (CALLAZA_m_EmptyItem(lv_sDP) == true && callaza_a_sTD != "MZ"
                        || (CALLAZA_m_EmptyItem(lv_sDP) == false && callaza_a_sTD == "MZ"))
                      {callaza_i_sErrMsg  = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                  callaza_i_sFormName,
                                                                                  "CALLAZA_m_TestPOLCZ1_04");

                       if (callaza_a_sTD != "MZ")
                              {lv_sMsgMGMR    += callaza_i_sErrMsg;}
                       else   {lv_sMsgOthers  += callaza_i_sErrMsg;}}

                string lv_sDOP  = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOPR").ToString();

                if        (CALLAZA_m_EmptyItem(lv_sDOP) == true && callaza_a_sTD != "MZ"
                        || (CALLAZA_m_EmptyItem(lv_sDOP) == false && callaza_a_sTD == "MZ"))
                      {callaza_i_sErrMsg  = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                  callaza_i_sFormName,
                                                                                  "CALLAZA_m_TestPOLCZ1_05");

                       if (callaza_a_sTD != "MZ")
                              {lv_sMsgMGMR    += callaza_i_sErrMsg;}
                       else   {lv_sMsgOthers  += callaza_i_sErrMsg;}}

                string lv_sEDATF  = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString();

                if        (lv_sEDATF == "")
                      {callaza_i_sErrMsg  = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                  callaza_i_sFormName,
                                                                                  "CALLAZA_m_TestPOLCZ1_06");

                       lv_sMsgMGMR  += callaza_i_sErrMsg;}

                // CKPOV is checked when the global token is "A", or when it is "D" and the year is
                // after 2021. The year is parsed only for "D", so for "A" a non-numeric a_sRok is
                // never parsed.
                if        (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A"
                        ||(CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D"
                         &&int.Parse(a_sRok) > 2021))
                      {string    lv_sCKPOV = CALLAZA_m_GetItemValue(callaza_a_sboForm,
                                                                "CALLAZA_CKPOV").ToString();

                       if        (CALLAZA_m_EmptyItem(lv_sCKPOV) == true
                               && callaza_a_sTD != "MZ"
                               || (CALLAZA_m_EmptyItem(lv_sCKPOV) == false && callaza_a_sTD == "MZ"))
                                {callaza_i_sErrMsg  = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                           callaza_i_sFormName,
                                                                                           "CALLAZA_m_TestPOLCZ1_07");

                                 if (callaza_a_sTD != "MZ")
                                        {lv_sMsgMGMR    += callaza_i_sErrMsg;}
                                 else   {lv_sMsgOthers  += callaza_i_sErrMsg;}}}

                string lv_sEREG = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EREG")  .ToString();

                // EREG has no required-value rule here. It is only rejected when an "MZ" line has
                // a value in it.
                if        ((CALLAZA_m_EmptyItem(lv_sEREG) == false)
                            && (callaza_a_sTD == "MZ"))
                      {callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                            callaza_i_sFormName,
                                                                            "CALLAZA_m_TestPOLCZ1_11");
                       lv_sMsgOthers += callaza_i_sErrMsg;}

                // The heading text is prefixed to the collected texts, and the two boxes are
                // independent. A line with both kinds of problem shows two boxes and returns
                // false.
                if        (lv_sMsgMGMR != "")
                      {callaza_i_sErrMsg    = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                    callaza_i_sFormName,
                                                                                    "CALLAZA_m_TestPOLCZ1_08");

                       CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + lv_sMsgMGMR, 1, "", "", "");

                       lv_bOk = false;}

                if        (lv_sMsgOthers != "")
                      {callaza_i_sErrMsg    = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                    callaza_i_sFormName,
                                                                                    "CALLAZA_m_TestPOLCZ1_10");

                       CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + lv_sMsgOthers, 1, "", "", "");

                       lv_bOk = false;}
            }
            catch(Exception   e)
            {throw e;}

            return lv_bOk;
        }
        

        /// <summary>
        /// Checks the date, amount, unit and quantity, the two location codes, the CKPOV code and a
        /// further amount against the code lists for the given year and month. Under the global
        /// token "D" it also validates the partner VAT ID through the VAT service. It runs the same
        /// stages for every type, but the "MZ" branches require the opposite emptiness.
        /// </summary>
        public  bool    CALLAZA_m_TestPOLCZ2(SAPbouiCOM.Form    callaza_a_sboForm,
                                                string          callaza_a_sPlatnostCiselnika,
                                                string          callaza_a_sTD,
                                                string          a_sRok,
                                                string          a_sMes)
        {
            bool         lv_bOk            = true;

            try
            {
                // Runs before the date and number conversions below, so they use whatever culture
                // this call sets.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                string  lv_sDatum   = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString();

                // An empty date is skipped here, because CALLAZA_m_TestPOLCZ1 already reports it
                // as missing. Otherwise the SAP date is converted to the SQL form before its parts
                // are compared.
                if        (lv_sDatum != "")
                      {lv_sDatum = CALLAZA_m_ConvertDateSapToSql(lv_sDatum,
                                                             false,
                                                             CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                       // The converted text is read as four year digits followed by two month
                       // digits. For "20240315" the parts are "2024" and "03", so a_sMes must be
                       // given with two digits, because "3" would not match "03".
                       if        (lv_sDatum.Substring(0,4) != a_sRok
                               ||lv_sDatum.Substring(4,2) != a_sMes)
                             {lv_bOk = false;

                              callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                                    callaza_i_sFormName,
                                                                                    "CALLAZA_m_TestPOLU2_07");

                              CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");}}

                // This amount check is not gated by lv_bOk, so a wrong date and a zero amount each
                // show their own box in the same call.
                string lv_sSumaFAV  = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMF").ToString();
                    lv_sSumaFAV     = CALLAZA_m_ConvertNumberSapToSql(lv_sSumaFAV);

                decimal    lv_iSumaFAV = CALLAZA_m_ParseDecimal(lv_sSumaFAV);

                // The amount goes through the SAP-to-SQL number conversion before it is parsed. An
                // exact zero rejects the line.
                if        (lv_iSumaFAV == Decimal.Zero)
                      {lv_bOk         = false;

                       callaza_i_sErrMsg  = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                  callaza_i_sFormName,
                                                                                  "CALLAZA_m_TestPOLCZ2_01");

                       CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");}

                // When a unit is entered, it must exist in the unit list for the given validity,
                // and the EMNOZ quantity must then be non-zero. When no unit is entered, the
                // quantity must be zero. The quantity item is read and parsed again in each
                // branch.
                if        (lv_bOk == true)
                      {string    lv_sMJ       = CALLAZA_m_GetItemValue(callaza_a_sboForm,
                                                                   "CALLAZA_EMJ" ).ToString();

                       if        (CALLAZA_m_EmptyItem(lv_sMJ, "MJ") == false)
                             {string    lv_ssMJ     = callaza_i_sSelectExistsIOMJ.Replace("callaza_parameter(U_CALLAZA_KOD)", lv_sMJ.Replace("'", "''"))
                                                                            .Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                              string    lv_sGetMJ   = CALLAZA_m_GetFirstValueFromRecord(lv_ssMJ);

                              // A query result of "0" means the unit was not found, and the
                              // quantity is then not checked.
                              if        (lv_sGetMJ == "0")
                                    {lv_bOk = false;

                                     callaza_i_sErrMsg    = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                                  callaza_i_sFormName,
                                                                                                  "CALLAZA_m_TestPOLCZ2_02");

                                     CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");}
                              else if   (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMNOZ").ToString())) == Decimal.Zero)
                                    {lv_bOk = false;

                                     callaza_i_sErrMsg    = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                                  callaza_i_sFormName,
                                                                                                  "CALLAZA_m_TestPOLCZ2_03");

                                     CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");}}
                       else if   (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMNOZ").ToString())) != Decimal.Zero)
                                    {lv_bOk = false;

                                     callaza_i_sErrMsg    = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                                  callaza_i_sFormName,
                                                                                                  "CALLAZA_m_TestPOLCZ2_06");

                                     CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");}}

                // For "MZ" both location codes must be empty, and no lookup runs. For other types,
                // the pair EDOA/EDOB is looked up together in one query, so each code can be valid
                // on its own and the pair can still fail.
                if        (lv_bOk == true)
                      {string    lv_sDA  = CALLAZA_m_GetItemValue(callaza_a_sboForm,
                                                              "CALLAZA_EDOA").ToString();

                       string    lv_sDB  = CALLAZA_m_GetItemValue(callaza_a_sboForm,
                                                              "CALLAZA_EDOB").ToString();

                       if        (callaza_a_sTD == "MZ")
                             {if  (CALLAZA_m_EmptyItem(lv_sDA) == false
                                 ||CALLAZA_m_EmptyItem(lv_sDB) == false)
                                  {lv_bOk = false;}}
                       else {string    lv_ssDO = callaza_i_sSelectExistsIODO.Replace("callaza_parameter(U_CALLAZA_KODA)", lv_sDA.Replace("'", "''"))
                                                                        .Replace("callaza_parameter(U_CALLAZA_KODB)", lv_sDB.Replace("'", "''"))
                                                                        .Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);

                            if  (CALLAZA_m_GetFirstValueFromRecord(lv_ssDO) == "0")
                                {lv_bOk = false;

                                 callaza_i_sErrMsg    = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                              callaza_i_sFormName,
                                                                                              "CALLAZA_m_TestPOLCZ2_04");

                                 CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");}}}

                // The CKPOV code follows the same pattern as the location codes: it must be empty
                // for "MZ" and exist in the code list for other types. It uses the
                // _sSelectExistsIOST template.
                if        (lv_bOk == true)
                      {string    lv_sST   = CALLAZA_m_GetItemValue(callaza_a_sboForm,
                                                               "CALLAZA_CKPOV").ToString();

                       if        (callaza_a_sTD == "MZ")
                             {if  (CALLAZA_m_EmptyItem(lv_sST) == false)
                                  {lv_bOk = false;}}
                       else  {string    lv_ssST = _sSelectExistsIOST.Replace("callaza_parameter(U_CALLAZA_KOD)", lv_sST.Replace("'", "''"))
                                                                    .Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);

                              if        (CALLAZA_m_GetFirstValueFromRecord(lv_ssST) == "0")
                                    {lv_bOk = false;

                                     callaza_i_sErrMsg    = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                                  callaza_i_sFormName,
                                                                                                  "CALLAZA_m_TestPOLCZ2_10");

                                     CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");}}}

                // The EHMOT amount must be zero for "MZ" and non-zero for every other type. It is
                // parsed the same way as the sums above.
                if        (lv_bOk == true)
                      {decimal   lv_iHM  = CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EHMOT").ToString()));

                       if        (callaza_a_sTD == "MZ")
                             {if  (lv_iHM != Decimal.Zero)
                                  {lv_bOk = false;

                                   callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                                         callaza_i_sFormName,
                                                                                         "CALLAZA_m_TestPOLCZ2_08");

                                   CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");}}
                       else  {if  (lv_iHM == Decimal.Zero)
                                  {lv_bOk = false;

                                   callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                                         callaza_i_sFormName,
                                                                                         "CALLAZA_m_TestPOLCZ2_05");

                                   CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");}}}

                // Runs only under the global token "D" and only when EIDOP has a value. iRet
                // records the outcome (1 passes, 2 or 3 fail) and is then used to pick the
                // message.
                if        (lv_bOk == true)
                      {if       (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D")
                             {string    lv_sDOP  = CALLAZA_m_GetItemValue(callaza_a_sboForm,
                                                                     "CALLAZA_EIDOP").ToString();

                              if        (CALLAZA_m_EmptyItem(lv_sDOP) == false)
                                    {int iRet = 0;
                                     // The first two characters are taken as the country prefix,
                                     // so an ID of two characters or fewer goes straight to
                                     // outcome 3 and the service is not called.
                                     if(lv_sDOP.Length > 2)
                                     {
                                         // When this helper returns true for the "CZ" prefix case,
                                         // the ID is accepted without contacting the VAT service.
                                         if((m_IsEmptyICDPH("CZ", lv_sDOP)))
                                         {
                                             iRet = 1;
                                         }
                                         else 
                                         {
                                         Base.VatService.CALLAZA_VatService lv_VatService = new Base.VatService.CALLAZA_VatService();
                                         // For "CZ12345678" the service receives the country "CZ"
                                         // and the number "12345678".
                                         string lv_sICcontry = lv_sDOP.Substring(0, 2);
                                         string lv_sICdph = lv_sDOP.Substring(2);
                                         // iRet outcomes: 1 means the VIES check passed, 2 means
                                         // it failed and returned an error text, 3 means it failed
                                         // with no error text. The out parameter overwrites
                                         // callaza_i_sErrMsg here.
                                         bool lv_bCheckVIES = lv_VatService.m_CheckVatService(lv_sICcontry, lv_sICdph, out callaza_i_sErrMsg);
                                         if (lv_bCheckVIES)
                                         {
                                             iRet = 1;
                                         }
                                         else if(callaza_i_sErrMsg != "")
                                         {
                                             iRet = 2;
                                         }
                                         else
                                         {
                                             iRet = 3;
                                         }
                                         }
                                    }
                                     else
                                     {
                                         iRet = 3;
                                     }
                                     // For both failure outcomes, the text returned by the service
                                     // is replaced by the localized text fetched next. The service
                                     // text only decides between outcomes 2 and 3.
                                     if(iRet > 1 )
                                     {
                                        lv_bOk          = false;
                                        callaza_i_sErrMsg   = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                                callaza_i_sFormName,
                                                                                                "CALLAZA_m_TestPOLCZ2_09");
                                       // The localized text must hold at least two parts separated
                                       // by ';'. Outcome 2 uses part 0 and outcome 3 uses part 1,
                                       // so a text with no ';' would make index 1 throw for
                                       // outcome 3.
                                       callaza_i_sErrMsg = callaza_i_sErrMsg.Split(';')[iRet-2];
                                       // Only outcome 2, a failed check that reported an error,
                                       // lets the user keep the ID by answering Yes. Outcome 3
                                       // shows an OK box and the line stays rejected.
                                       if (iRet == 2)
                                       {
                                           lv_bOk = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1;
                                       }
                                       else
                                       {
                                           CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); 
                                       }
                                     }
                                    }}}
            }
            catch(Exception   e)
            {throw e;}

            // The result is false if any stage failed and was not confirmed. The date and amount
            // stages cannot be overridden by the user.
            return lv_bOk;
        }


        /// <summary>
        /// Variant of the commodity checks in CALLAZA_m_TestPOLU3 for "MZ" lines. An unknown code
        /// and a unit mismatch can be confirmed by the user here, and the commodity code is also
        /// checked against the list of special movement codes (ESZ).
        /// </summary>
        public  bool    CALLAZA_m_TestPOLCZ3(SAPbouiCOM.Form    callaza_a_sboForm,
                                                string          callaza_a_sPlatnostCiselnika,
                                                string          callaza_a_sTD,
                                                string          a_sRok)
        {
            // Starts as true. Each later stage runs only while it is still true, and a Yes answer
            // puts it back to true.
            bool         lv_bOk            = true;

            try
            {
                string  lv_sSub1    = "";
                string  lv_sSub2    = "";
                string  lv_sEKOD    = CALLAZA_m_GetItemValue(callaza_a_sboForm,
                                                         "CALLAZA_EKOD").ToString();

                // Chooses the code-list templates the same way as CALLAZA_m_TestPOLU3: the "_CZ"
                // pair for "CZ" and the "_SK" pair for any other value.
                if        (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                      {lv_sSub1 = callaza_i_sSelectExistsIOCS_CZ.Replace("callaza_parameter(U_CALLAZA_NMC)", lv_sEKOD.Replace("'", "''"))
                                                            .Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                       lv_sSub2 = callaza_i_sSelectExistsIOCS_MJ_CZ.Replace("callaza_parameter(U_CALLAZA_NMC)", lv_sEKOD.Replace("'", "''"))
                                                               .Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);}
                else  {lv_sSub1 = callaza_i_sSelectExistsIOCS_SK.Replace("callaza_parameter(U_CALLAZA_NMC)", lv_sEKOD.Replace("'", "''"))
                                                            .Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                       lv_sSub2 = callaza_i_sSelectExistsIOCS_MJ_SK.Replace("callaza_parameter(U_CALLAZA_NMC)", lv_sEKOD.Replace("'", "''"))
                                                               .Replace("callaza_parameter(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);}
                                                   
                // For "MZ" the code must be exactly "99500000", and no lookup or confirmation is
                // offered.
                if        (callaza_a_sTD == "MZ")
                      {if  (lv_sEKOD != "99500000")
                           {callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                                         callaza_i_sFormName,
                                                                                         "CALLAZA_m_TestPOLCZ3_06");

                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                            lv_bOk = false;}}
                else  {if       (CALLAZA_m_GetFirstValueFromRecord(lv_sSub1) == "0")
                            {if (lv_sEKOD.Length != 8
                               ||lv_sEKOD.Substring(0,4) != "9960")
                                {callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                           callaza_i_sFormName,
                                                                                           "CALLAZA_m_TestPOLCZ3_01");

                                 if     (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,
                                                                               2,
                                                                               CALLAZA_p_MessageYes,
                                                                               CALLAZA_p_MessageNo,
                                                                               "") == 1)
                                              {lv_bOk = true;}
                                        else {lv_bOk = false;}}}}

                // The unit from the code list must equal EMJ. It is rejected outright for "MZ" and
                // can be confirmed for other types.
                if        (lv_bOk == true)
                      {string    lv_sGetMJ = CALLAZA_m_GetFirstValueFromRecord(lv_sSub2);
                       string    lv_sZapYMJ= CALLAZA_m_GetItemValue(callaza_a_sboForm,
                                                                "CALLAZA_EMJ").ToString();

                       if        (lv_sGetMJ != lv_sZapYMJ)
                             {if  (callaza_a_sTD == "MZ")
                                  {callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                             callaza_i_sFormName,
                                                                                             "CALLAZA_m_TestPOLCZ3_07");

                                   CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                                   lv_bOk = false;}
                             else {callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                             callaza_i_sFormName,
                                                                                             "CALLAZA_m_TestPOLCZ3_02");

                                   if   (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,
                                                                                     2,
                                                                                     CALLAZA_p_MessageYes,
                                                                                     CALLAZA_p_MessageNo,
                                                                                     "") == 1)
                                              {lv_bOk = true;}
                                        else {lv_bOk = false;}}}}

                // The special-movement check is skipped for an empty commodity code. It also runs
                // for "MZ" lines that reached this point.
                if        (lv_bOk == true
                        && lv_sEKOD != "")
                      {bool      lv_bzEKO = false;
                       string    lv_sSZ   = CALLAZA_m_GetItemValue(callaza_a_sboForm,
                                                               "CALLAZA_ESZ").ToString();
                       // The first query uses only the commodity code and the ESZ value. Both are
                       // quote-doubled before they are inserted.
                       string    lv_ssSZ  = callaza_i_sSelectIOSZ1.Replace("callaza_parameter(U_CALLAZA_KN)", lv_sEKOD.Replace("'", "''"));
                                 lv_ssSZ  = lv_ssSZ.Replace("callaza_parameter(SZ)", lv_sSZ.Replace("'", "''"));

                       // A "0" here marks the pair as not found. The user may accept it, but
                       // lv_bzEKO stays true and the second query below is skipped.
                       if        (CALLAZA_m_GetFirstValueFromRecord(lv_ssSZ) == "0")
                             {lv_bzEKO  = true;

                              callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                        callaza_i_sFormName,
                                                                                        "CALLAZA_m_TestPOLCZ3_04");

                              if    (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,
                                                                                 2,
                                                                                 CALLAZA_p_MessageYes,
                                                                                 CALLAZA_p_MessageNo, "") == 1)
                                        {lv_bOk = true;}
                              else      {lv_bOk = false;}}

                       // The second query adds the validity value. It runs only when the first
                       // query found the pair and the line is still valid, so at most one of the
                       // two questions is asked.
                       if        (lv_bOk == true && lv_bzEKO == false)
                             {lv_ssSZ     = callaza_i_sSelectIOSZ2.Replace("callaza_parameter(U_CALLAZA_KN)", lv_sEKOD.Replace("'", "''"));
                              lv_ssSZ     = lv_ssSZ.Replace("callaza_parameter(SZ)", lv_sSZ.Replace("'", "''"));
                              // Only this query doubles quotes in the validity value; the other
                              // queries insert callaza_a_sPlatnostCiselnika unchanged.
                              lv_ssSZ     = lv_ssSZ.Replace("callaza_parameter(PLATNOST)", callaza_a_sPlatnostCiselnika.Replace("'", "''"));

                              if        (CALLAZA_m_GetFirstValueFromRecord(lv_ssSZ) == "0")
                                    {callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                               callaza_i_sFormName,
                                                                                               "CALLAZA_m_TestPOLCZ3_05");

                                     if  (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,
                                                                                      2,
                                                                                      CALLAZA_p_MessageYes,
                                                                                      CALLAZA_p_MessageNo, "") == 1)
                                              {lv_bOk = true;}
                                        else  {lv_bOk = false;}}}}
                if        (lv_bOk == true)
                      {string    lv_sDSC = CALLAZA_m_GetItemValue(callaza_a_sboForm,
                                                               "CALLAZA_TDSC").ToString();

                       // Same description rule as CALLAZA_m_TestPOLU3: it must be empty for "MZ",
                       // and for other types it can be longer than CALLAZA_p_DPP only if the user
                       // confirms.
                       if        (callaza_a_sTD == "MZ")
                             {if  (lv_sDSC != "")
                                  {callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                             callaza_i_sFormName,
                                                                                             "CALLAZA_m_TestPOLCZ3_08");

                                   CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                                   lv_bOk = false;}}
                       else  {if (lv_sDSC.Length > CALLAZA_p_DPP)
                                  {callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn .CALLAZA_p_AddOnCode,
                                                                                             callaza_i_sFormName,
                                                                                             "CALLAZA_m_TestPOLCZ3_03");

                                   lv_bOk = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,
                                                                                         2,
                                                                                         CALLAZA_p_MessageYes,
                                                                                         CALLAZA_p_MessageNo, "") == 1);}}}

                // Under the global token "D" with a year after 2021, the partner ID is required
                // for types other than "MZ" and forbidden for "MZ". a_sRok is parsed only when the
                // token is "D".
                if        (lv_bOk == true
                        && CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D"
                        && int.Parse(a_sRok) > 2021)
                      {bool      lv_bDop  = CALLAZA_m_EmptyItem(CALLAZA_m_GetItemValue(callaza_a_sboForm,
                                                                               "CALLAZA_EIDOP").ToString());

                       // A missing ID asks the user. A Yes writes a fixed placeholder into EIDOP,
                       // so the next run of this check finds the item filled.
                       if        (lv_bDop == true && callaza_a_sTD != "MZ")
                             {callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                                         callaza_i_sFormName,
                                                                                         "CALLAZA_m_TestPOLCZ3_09");

                              lv_bOk = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,
                                                                                      2,
                                                                                      CALLAZA_p_MessageYes,
                                                                                      CALLAZA_p_MessageNo, "") == 1);

                              if        (lv_bOk == true)
                                    {CALLAZA_m_SetItemValue(callaza_a_sboForm,
                                                        "CALLAZA_EIDOP",
                                                        "QV123");}}
                       else if   
                               (lv_bDop == false
                               && callaza_a_sTD == "MZ")
                             {callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                                        callaza_i_sFormName,
                                                                                        "CALLAZA_m_TestPOLCZ3_10");

                              // An "MZ" line that has a partner ID is blocked with an OK-only box,
                              // and no confirmation is offered.
                              CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                              lv_bOk = false;}}
            }
            catch(Exception   e)
            {throw e;}

            return lv_bOk;
        }

        /// <summary>
        /// Recalculates the form's amounts in the target currency. It freezes the form, fetches the
        /// rate and calculates the sums with callaza_a_iSumDec decimals.
        /// </summary>
        public  void    CALLAZA_m_ConvertCurrency(Base.Form.CALLAZA_Form    callaza_a_clsForm,
                                                  SAPbouiCOM.Form       callaza_a_sboForm,
                                                  int                   callaza_a_iSumDec)
        {
            try
            {
                // Freezing the form keeps it from redrawing while several items are rewritten.
                callaza_a_sboForm.Freeze(true);

                // An empty rate string means no rate was found, and the sums are then left
                // unchanged.
                if        (CALLAZA_m_GetCurrencyRate(callaza_a_clsForm, callaza_a_sboForm) != "")
                      {CALLAZA_m_CalculateSum(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec);}

                // The form is unfrozen before Update and Refresh, so the recalculated values are
                // drawn in one pass.
                callaza_a_sboForm.Freeze(false);
                callaza_a_sboForm.Update();
                callaza_a_sboForm.Refresh();
            }
            catch(Exception   e)
            {throw e;}
        }


        /// <summary>
        /// Same conversion as CALLAZA_m_ConvertCurrency, but when CALLAZA_m_ManageColnyKurz returns
        /// true it uses the rate lookup and sum calculation for the given year and month.
        /// </summary>
        public  void    CALLAZA_m_ConvertCurrencyCZ(Base.Form.CALLAZA_Form  callaza_a_clsForm,
                                                    SAPbouiCOM.Form     callaza_a_sboForm,
                                                    int                 callaza_a_iSumDec,
                                                    string              callaza_a_sRok,
                                                    string              callaza_a_sMes)
        {
            try
            {
                // Freezes the form for the whole conversion, whichever of the two paths is taken.
                callaza_a_sboForm.Freeze(true);

                // When CALLAZA_m_ManageColnyKurz returns false, the general conversion is used.
                // Otherwise the period-specific rate for the given year and month is applied. The
                // nested call freezes and unfreezes the form itself, so the form is already
                // unfrozen before the outer Freeze(false) runs.
                if        (CALLAZA_m_ManageColnyKurz(callaza_a_sRok.ToString(), callaza_a_sMes.ToString()) == false)
                             {CALLAZA_m_ConvertCurrency(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec);}
                else      {if(CALLAZA_m_GetCurrencyRateCZ(callaza_a_clsForm, callaza_a_sboForm, callaza_a_sRok, callaza_a_sMes) != "")
                            {CALLAZA_m_CalculateSumCZ(callaza_a_clsForm, callaza_a_sboForm, callaza_a_iSumDec, callaza_a_sRok, callaza_a_sMes);}}

                // Update and Refresh run after either path. On the general path they run a second
                // time, after the nested call has already run them.
                callaza_a_sboForm.Freeze(false);
                callaza_a_sboForm.Update();
                callaza_a_sboForm.Refresh();
            }
            catch(Exception   e)
            {throw e;}
        }
    }
}
