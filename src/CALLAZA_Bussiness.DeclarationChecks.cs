/*
 * Runs the checks and lookups behind this add-on's declaration forms. Each method reads values
 * from items of a SAP Business One UI form and splices them into a stored SQL template by
 * replacing its callaza_parameter placeholders. It then runs the query through the base class and
 * either writes the first value back into a form item or turns the result into a pass or fail
 * answer. The Test methods show their own message boxes and only report the outcome, so a caller
 * just decides whether to go on. The instance field callaza_i_sErrMsg is reused as scratch space
 * for message text by most checks, and CALLAZA_m_GetAddOnSettings copies one settings row into
 * instance fields.
 */
using System;
using SAPbouiCOM;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Forms;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base;
using CALLAZA.INTRASTAT;
using System.Data;
using SAPbobsCOM;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_Bussiness:Base.Bussiness.CALLAZA_Bussiness
    {
      
            /// <summary>
            /// Doubles every single quote so the value stays inside a quoted SQL literal of a
            /// template, e.g. O'Neil becomes O''Neil. Null is returned as null; string.Replace with
            /// a null replacement removes the placeholder from the SQL text.
            /// </summary>
            private static string CALLAZA_m_EscapeSql(string callaza_a_sValue)
            {
                return callaza_a_sValue == null ? null : callaza_a_sValue.Replace("'", "''");
            }

            public void CALLAZA_m_SetCisloHlasenia(SAPbouiCOM.Form callaza_a_sboForm)
            {
                try
                {
                    // Receives the out flag of CALLAZA_m_ManageZjedHlas, which runs before the
                    // number is computed and only for the CALLAZA_FDHLZ form when the year item
                    // parses to 2013 or later.
                    bool callaza_l_bContinue = true;
                    //parse rok
                    if (callaza_a_sboForm.TypeEx == "CALLAZA_FDHLZ" && CALLAZA_m_ParseInt(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString()) >= 2013)
                        CALLAZA_m_ManageZjedHlas(false, true, true, out callaza_l_bContinue);

                    // Every placeholder value except the global type is passed through
                    // CALLAZA_m_EscapeSql before being spliced into the SQL text.
                    string callaza_l_sSql = callaza_i_sSelectCISH.Replace("callaza_parameter1", CALLAZA_m_EscapeSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOSJ").ToString()));
                    callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter2", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
                    callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter3", CALLAZA_m_EscapeSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CMES").ToString()));
                    callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter4", CALLAZA_m_EscapeSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString()));


                    // Only the first value of the query result is used; the reporting unit, global
                    // type, month and year from the form select which declarations it looks at.
                    string callaza_l_sCISH = CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSql);

                    // An empty result starts numbering at 1; any other value is parsed and
                    // incremented, e.g. "3" becomes "4", and the result is written back as text.
                    callaza_l_sCISH = (callaza_l_sCISH == "") ? "1" : (CALLAZA_m_ParseInt(callaza_l_sCISH) + 1).ToString();
                    CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_ECISH", callaza_l_sCISH);

                    // Redraws the form so the newly written number shows at once.
                    callaza_a_sboForm.Refresh();

                }
                catch (Exception callaza_l_oEx)
                {
                    throw callaza_l_oEx;
                }
            }


            /// <summary>
            /// Vrati pocet poloziek
            /// </summary>
            /// <param name="callaza_a_sEOHLA"></param>
            /// <returns></returns>
            public int CALLAZA_m_GetPocetPoloziek(string callaza_a_sEOHLA)
            {
                // Stays 0 unless the query succeeds; the count is the first value returned by the
                // POCP count template, with the declaration key escaped into its single
                // placeholder.
                int callaza_l_ipocet = 0;
                try
                {

                    // A template with one placeholder, so a plain Replace of "callaza_parameter"
                    // is enough here.
                    string callaza_l_sSql = callaza_i_sSelectPOCP_Count.Replace("callaza_parameter", CALLAZA_m_EscapeSql(callaza_a_sEOHLA));
                    callaza_l_ipocet = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSql));
                }
                catch (Exception callaza_l_oEx)
                {
                    throw callaza_l_oEx;
                }
                return callaza_l_ipocet;
            }


            /// <summary>
            /// Vrati pocet poloziek, kum chain od transkatu
            /// </summary>
            /// <param name="callaza_a_sEOHLA"></param>
            /// <returns></returns>
            public int CALLAZA_m_GetPocetKumPoloziek(string callaza_a_sEOHLA)
            {
                // Same pattern as CALLAZA_m_GetPocetPoloziek, but reads the first value of the
                // cumulation count template instead.
                int callaza_l_ipocet = 0;
                try
                {

                    string callaza_l_sSql = callaza_i_sSelectPocetKum.Replace("callaza_parameter", CALLAZA_m_EscapeSql(callaza_a_sEOHLA));
                    callaza_l_ipocet = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSql));
                }
                catch (Exception callaza_l_oEx)
                {
                    throw callaza_l_oEx;
                }
                return callaza_l_ipocet;
            }


            /// <summary>
            /// Vrati funkcny kod
            /// </summary>
            /// <param name="callaza_a_sEOHLA"></param>
            /// <returns></returns>
            public string CALLAZA_m_GetFunkcnyKod(string callaza_a_sEOHLA)
            {
                // An empty string is returned when the query gives no value, so callers comparing
                // against a code letter see no match rather than an exception.
                string callaza_l_sFC = "";
                try
                {

                    string callaza_l_sSql = callaza_i_sSelectFunkcnyKod.Replace("callaza_parameter", CALLAZA_m_EscapeSql(callaza_a_sEOHLA));
                    callaza_l_sFC = CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSql);
                }
                catch (Exception callaza_l_oEx)
                {
                    throw callaza_l_oEx;
                }
                return callaza_l_sFC;
            }


            /// <summary>
            /// Refresh POCP
            /// </summary>
            /// <param name="callaza_a_sboForm"></param>
            /// <param name="callaza_a_sEOHLA"></param>
            public void CALLAZA_m_RefreshPocetPoloziek(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sEOHLA)
            {

                try
                {
                    // Reuses CALLAZA_m_GetPocetPoloziek and writes the count into CALLAZA_EPOCP as
                    // text, the same item CALLAZA_m_TestSpravnostiNH later compares with "0".
                    int callaza_l_ipocet = CALLAZA_m_GetPocetPoloziek(callaza_a_sEOHLA);
                    CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EPOCP", callaza_l_ipocet.ToString());
                }
                catch (Exception callaza_l_oEx)
                {
                    throw callaza_l_oEx;
                }
            }

            /// <summary>
            /// Refresh SUMH
            /// </summary>
            /// <param name="a_sboForm"></param>
            /// <param name="a_sEOHLA"></param>
            public void m_RefreshSUMH(SAPbouiCOM.Form a_sboForm, string a_sEOHLA)
            {
                try
                {
                    
                    // The total is parsed as a decimal, formatted with the invariant culture (SQL
                    // number format) and then converted to the form's number format before it is
                    // written.
                    string callaza_l_sSql = _sSelectSUMH.Replace("callaza_parameter", CALLAZA_m_EscapeSql(a_sEOHLA));
                    // Reads the first value of the SUMH template for the declaration key.
                    decimal callaza_l_dSUMA = CALLAZA_m_ParseDecimal(CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSql));
                    CALLAZA_m_SetItemValue(a_sboForm, "CALLAZA_ESUMH", CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dSUMA.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }


            /// <summary>
            /// Test spravnosti nulveho hlasenia
            /// </summary>
            /// <param name="callaza_a_sboForm"></param>
            public void CALLAZA_m_TestSpravnostiNH(SAPbouiCOM.Form callaza_a_sboForm)
            {

                try
                {

                    if (CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CSTAV").ToString() == "R") //kontrolujeme iba schvalene hlasenia
                    {
                        // The form's own function code decides both whether the check runs and,
                        // later, which delete procedure is used.
                        string callaza_l_sFC = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CFC").ToString();
                        bool callaza_l_bChybaHlasenia = false;

                        // The check continues only when the function code is N or the item count
                        // shown on the form is the text "0".
                        if (callaza_l_sFC == "N" || CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EPOCP").ToString() == "0")
                        {
                            string callaza_l_sEOHLA = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOHLA@").ToString();

                            // Without a key there is nothing to query or delete, so the method
                            // ends without a message.
                            if (callaza_l_sEOHLA != "")
                            {
                                string callaza_l_sEOSJ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOSJ").ToString();
                                string callaza_l_sMES = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CMES").ToString();
                                string callaza_l_sROK = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString();
                                // The count template takes the unit, global type, month, year and
                                // the key itself in parameter0, and its rows are read through the
                                // columns fc and cnt.
                                string callaza_l_sSqlCheckFC = callaza_i_sSelectCountFC.Replace("callaza_parameter1", CALLAZA_m_EscapeSql(callaza_l_sEOSJ));
                                callaza_l_sSqlCheckFC = callaza_l_sSqlCheckFC.Replace("callaza_parameter2", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
                                callaza_l_sSqlCheckFC = callaza_l_sSqlCheckFC.Replace("callaza_parameter3", CALLAZA_m_EscapeSql(callaza_l_sMES));
                                callaza_l_sSqlCheckFC = callaza_l_sSqlCheckFC.Replace("callaza_parameter4", CALLAZA_m_EscapeSql(callaza_l_sROK));
                                callaza_l_sSqlCheckFC = callaza_l_sSqlCheckFC.Replace("callaza_parameter0", CALLAZA_m_EscapeSql(callaza_l_sEOHLA));
                                // The result is loaded into a DataTable so each code's count can
                                // be picked with DataTable.Select below.
                                System.Data.DataTable callaza_l_oRST_FC = CALLAZA_m_GetDataTable(callaza_l_sSqlCheckFC);
                                if (callaza_l_oRST_FC.Rows.Count > 0)
                                {

                                    // DataTable.Select must find a row for each of N, O, M and D;
                                    // a code with no row makes the [0] index throw, and that
                                    // exception reaches the caller.
                                    int callaza_l_iPocNFC = CALLAZA_m_ParseInt(callaza_l_oRST_FC.Select("fc='N'")[0]["cnt"].ToString());
                                    int callaza_l_iPocOFC = CALLAZA_m_ParseInt(callaza_l_oRST_FC.Select("fc='O'")[0]["cnt"].ToString());
                                    int callaza_l_iPocMFC = CALLAZA_m_ParseInt(callaza_l_oRST_FC.Select("fc='M'")[0]["cnt"].ToString());
                                    int callaza_l_iPocDFC = CALLAZA_m_ParseInt(callaza_l_oRST_FC.Select("fc='D'")[0]["cnt"].ToString());

                                    // Error when there is no N declaration, or no D one while this
                                    // declaration is not itself D. Example: N=1, D=0, FC=O shows
                                    // message _01; N=0, O=2 shows _02; N=0 with D and O both 0
                                    // shows nothing.
                                    if (callaza_l_iPocNFC <= 0 || (callaza_l_iPocDFC <= 0 && callaza_l_sFC != "D"))
                                    {
                                        if (callaza_l_iPocNFC > 0)
                                        {
                                            // The message text is looked up by add-on code, form
                                            // name and key, then shown in an OK-only box.
                                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestSpravnostiNH_01");
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

                                            callaza_l_bChybaHlasenia = true;
                                        }
                                        else if (callaza_l_iPocDFC + callaza_l_iPocOFC > 0)
                                        {
                                            // Reached only when no N declaration exists but D or O
                                            // declarations do.
                                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestSpravnostiNH_02");
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

                                            callaza_l_bChybaHlasenia = true;
                                        }
                                    }

                                    // On either error the saved declaration is deleted through a
                                    // stored procedure chosen by its function code.
                                    if (callaza_l_bChybaHlasenia)
                                    {
                                        string callaza_l_spName = "";
                                        // Corrective codes M and D use the VymazanieOprHlasenia
                                        // procedure and every other code uses VymazanieHlasenia;
                                        // both names are built as "sp_" followed by the prefix,
                                        // the add-on code and the suffix.
                                        if (callaza_l_sFC == "M" || callaza_l_sFC == "D")
                                        {
                                            callaza_l_spName = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprHlasenia";
                                        }
                                        else
                                        {
                                            callaza_l_spName = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieHlasenia";
                                        }
                                        // A procedure runner is built for this call from the
                                        // add-on and its company connection.
                                        Base.StoredProcs.CALLAZA_StoredProc callaza_l_oStP = new Base.StoredProcs.CALLAZA_StoredProc((Base.AddOn.CALLAZA_AddOn)CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                                        System.Collections.ArrayList callaza_l_oParameters = new System.Collections.ArrayList();
                                        // The procedure receives a single parameter, the
                                        // declaration key.
                                        callaza_l_oParameters.Add(callaza_l_sEOHLA);

                                        Base.StoredProcs.CALLAZA_ResultSP callaza_l_spResult = callaza_l_oStP.CALLAZA_m_RunSP(callaza_l_spName, callaza_l_oParameters);
                                        // A failed call only shows the procedure's error text; the
                                        // declaration list is refreshed only after a successful
                                        // delete.
                                        if (callaza_l_spResult.CALLAZA_p_IsError)
                                        {
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_spResult.CALLAZA_p_ErrorMsg, 1, "", "", "");
                                        }
                                        else
                                        {
                                            // Shows message 10 through CALLAZA_m_SetMessageBox and
                                            // then reloads the list with CALLAZA_m_RefreshFZHLA.
                                            CALLAZA_m_SetMessageBox(10, 1, "", "", "");
                                            CALLAZA_m_RefreshFZHLA();
                                        }
                                    }
                                }
                            }
                        }
                    }


                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }


            /// <summary>
            /// Test nulveho hlasenia
            /// </summary>
            /// <param name="callaza_a_sboForm"></param>
            public bool CALLAZA_m_TestNulovehoHlasenia(SAPbouiCOM.Form callaza_a_sboForm)
            {
                // Returns true when the N and D counts are in conflict, the opposite sense from
                // the other Test methods, which return true to continue.
                bool callaza_l_bChybaHlasenia = false;
                try
                {
                    string callaza_l_sEOHLA = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOHLA@").ToString();
                    // An empty key is replaced by "0" so parameter0 still receives a value;
                    // CALLAZA_m_TestSpravnostiNH instead stops when the key is empty.
                    callaza_l_sEOHLA = (callaza_l_sEOHLA == "") ? "0" : callaza_l_sEOHLA;
                    string callaza_l_sEOSJ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOSJ").ToString();
                    string callaza_l_sMES = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CMES").ToString();
                    string callaza_l_sROK = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString();
                    string callaza_l_sSqlCheckFC = callaza_i_sSelectCountFC.Replace("callaza_parameter1", CALLAZA_m_EscapeSql(callaza_l_sEOSJ));
                    callaza_l_sSqlCheckFC = callaza_l_sSqlCheckFC.Replace("callaza_parameter2", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
                    callaza_l_sSqlCheckFC = callaza_l_sSqlCheckFC.Replace("callaza_parameter3", CALLAZA_m_EscapeSql(callaza_l_sMES));
                    callaza_l_sSqlCheckFC = callaza_l_sSqlCheckFC.Replace("callaza_parameter4", CALLAZA_m_EscapeSql(callaza_l_sROK));
                    callaza_l_sSqlCheckFC = callaza_l_sSqlCheckFC.Replace("callaza_parameter0", CALLAZA_m_EscapeSql(callaza_l_sEOHLA));
                    // The same count template and placeholders as in CALLAZA_m_TestSpravnostiNH,
                    // filled from the same form items.
                    System.Data.DataTable callaza_l_oRST_FC = CALLAZA_m_GetDataTable(callaza_l_sSqlCheckFC);
                    if (callaza_l_oRST_FC.Rows.Count > 0)
                    {

                        // Each code needs its own row in the result, as in
                        // CALLAZA_m_TestSpravnostiNH, or the [0] index throws.
                        int callaza_l_iPocNFC = CALLAZA_m_ParseInt(callaza_l_oRST_FC.Select("fc='N'")[0]["cnt"].ToString());
                        CALLAZA_m_ParseInt(callaza_l_oRST_FC.Select("fc='O'")[0]["cnt"].ToString());
                        CALLAZA_m_ParseInt(callaza_l_oRST_FC.Select("fc='M'")[0]["cnt"].ToString());
                        int callaza_l_iPocDFC = CALLAZA_m_ParseInt(callaza_l_oRST_FC.Select("fc='D'")[0]["cnt"].ToString());

                        // Unlike CALLAZA_m_TestSpravnostiNH, the form's own function code is not
                        // considered. Example: N=1, D=0 shows message 3; N=0, D=2 shows message 4;
                        // N and D both present, or both zero, passes.
                        if (callaza_l_iPocNFC <= 0 || callaza_l_iPocDFC <= 0)
                        {
                            if (callaza_l_iPocNFC > 0)
                            {
                                // The message is shown here, so callers that get true do not need
                                // to show one themselves.
                                CALLAZA_m_SetMessageBox(3, 1, "", "", "");
                                callaza_l_bChybaHlasenia = true;
                            }
                            else if (callaza_l_iPocDFC > 0)
                            {
                                CALLAZA_m_SetMessageBox(4, 1, "", "", "");
                                callaza_l_bChybaHlasenia = true;
                            }
                        }
                    }


                }
                catch (Exception ex)
                {
                    throw ex;
                }
                return callaza_l_bChybaHlasenia;
            }

            /// <summary>
            /// TEst predchadzajuceho hlasenia
            /// </summary>
            /// <param name="callaza_a_sboForm"></param>
            public bool CALLAZA_m_TestPredoslychHlaseni(SAPbouiCOM.Form callaza_a_sboForm)
            {
                // Starts true, so a declaration with an empty number or number 1 passes without
                // any query.
                bool callaza_l_bCanContinue = true;
                try
                {

                    //kontrola ci prave hlasenie nie je prvym v poradi
                    string callaza_l_sCISH = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ECISH").ToString();
                    // Only declarations numbered 2 or higher are compared with an earlier one; a
                    // non-numeric number is handed to CALLAZA_m_ParseInt before the comparison.
                    if (callaza_l_sCISH != "" && CALLAZA_m_ParseInt(callaza_l_sCISH) > 1)
                    {
                        string callaza_l_sEOSJ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOSJ").ToString();
                        string callaza_l_sMES = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CMES").ToString();
                        string callaza_l_sROK = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString();
                        string callaza_l_sSqlPredHlas = callaza_i_sSelectPredosleHlas.Replace("callaza_parameter1", CALLAZA_m_EscapeSql(callaza_l_sEOSJ));
                        callaza_l_sSqlPredHlas = callaza_l_sSqlPredHlas.Replace("callaza_parameter2", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
                        callaza_l_sSqlPredHlas = callaza_l_sSqlPredHlas.Replace("callaza_parameter3", CALLAZA_m_EscapeSql(callaza_l_sMES));
                        callaza_l_sSqlPredHlas = callaza_l_sSqlPredHlas.Replace("callaza_parameter4", CALLAZA_m_EscapeSql(callaza_l_sROK));
                        // The current declaration number goes into parameter5, alongside the unit,
                        // global type, month and year.
                        callaza_l_sSqlPredHlas = callaza_l_sSqlPredHlas.Replace("callaza_parameter5", CALLAZA_m_EscapeSql(callaza_l_sCISH));
                        System.Data.DataTable callaza_l_oRST_PH = CALLAZA_m_GetDataTable(callaza_l_sSqlPredHlas);
                        if (callaza_l_oRST_PH.Rows.Count > 0)
                        {
                            // Only the first row of the result is compared; with no rows the
                            // method returns true.
                            string callaza_l_sOZ = callaza_l_oRST_PH.Rows[0]["U_CALLAZA_OZ"].ToString();
                            string callaza_l_sZJED = callaza_l_oRST_PH.Rows[0]["U_CALLAZA_ZJED"].ToString();

                            //kontrola ci nie sme v stave nehlasil
                            if (CALLAZA_m_TestNulovehoHlasenia(callaza_a_sboForm))
                            {
                                // CALLAZA_m_TestNulovehoHlasenia has already shown its own
                                // message, so none is shown here.
                                callaza_l_bCanContinue = false;
                            }
                            else
                            {
                                //kontrola ci OZ der. hlasenia sa zhoduje s OZ pre prave hlasenie
                                if (callaza_l_sOZ != CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOZ").ToString())
                                {
                                    // Message 6 is shown when the OZ value of the earlier
                                    // declaration differs from the CALLAZA_EOZ item on this form.
                                    CALLAZA_m_SetMessageBox(6, 1, "", "", "");
                                    callaza_l_bCanContinue = false;
                                }
                                else if (callaza_l_sZJED == "1") // normalne hlasenie
                                {
                                    //kontrola podaroc
                                    if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "2")
                                    {
                                        CALLAZA_m_SetMessageBox(7, 1, "", "", "");
                                        callaza_l_bCanContinue = false;
                                    }
                                }
                                else if (callaza_l_sZJED == "2")
                                {
                                    //kontrola nasobny
                                    if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "1")
                                    {
                                        CALLAZA_m_SetMessageBox(8, 1, "", "", "");
                                        callaza_l_bCanContinue = false;
                                    }
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    throw ex;
                }
                return callaza_l_bCanContinue;
            }

            /// <summary>
            /// Volanie Crystal tlace sablony
            /// </summary>
            /// <param name="callaza_a_sboForm"></param>
            /// <param name="callaza_a_clsBussiness"></param>
            public void CALLAZA_m_TlacHlasenia(SAPbouiCOM.Form callaza_a_sboForm, CALLAZA_Bussiness callaza_a_clsBussiness)
            {
                try
                {
                    // A new print helper is built from the business object passed in, not from
                    // this instance.
                    CALLAZA_TlacHlasenia callaza_l_sTlac = new CALLAZA_TlacHlasenia(callaza_a_clsBussiness);
                    string callaza_l_sDOCKEY = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOHLA@").ToString();
                    // The print call is given the declaration key from CALLAZA_EOHLA@.
                    callaza_l_sTlac.CALLAZA_m_TlacHlasenie(callaza_l_sDOCKEY);
                }
                catch (Exception ex)
                {
                    // A print failure is shown to the user in a message box instead of being
                    // rethrown, so the caller carries on normally.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
                }
            }

        /// <summary>
        /// Nacitanie hodnot doplnku INTRASTAT
        /// </summary>
        public void CALLAZA_m_GetAddOnSettings()
        {
            // Declared outside the try so the finally block can release it, including after the
            // early return in the catch.
            System.Data.DataTable callaza_l_dNastavenia = null;
            try
            {                
                // Only the first row of the settings table is read; any further rows are ignored.
                callaza_l_dNastavenia = CALLAZA_m_GetNastavenia();

                // With no settings row the fields keep whatever values they already had.
                if (callaza_l_dNastavenia.Rows.Count > 0)
                {
                    if(callaza_l_dNastavenia.Rows[0]["U_CALLAZA_DPP"].ToString()!="")
                    {
                        // An empty DPP is stored as 0 explicitly; a non-empty one goes through
                        // CALLAZA_m_ParseInt.
                        callaza_i_iDPP = CALLAZA_m_ParseInt(callaza_l_dNastavenia.Rows[0]["U_CALLAZA_DPP"].ToString());
                    }
                    else
                    {
                        callaza_i_iDPP = 0;
                    }
                    // Text settings are copied as is, so an empty column gives an empty string.
                    callaza_i_sTYPD = callaza_l_dNastavenia.Rows[0]["U_CALLAZA_TYPD"].ToString();
                    callaza_i_sANP = callaza_l_dNastavenia.Rows[0]["U_CALLAZA_ANP"].ToString();
                    // LPP is read through CALLAZA_m_ParseInt, so an empty or non-numeric value
                    // gives 0 and does not stop the later fields from loading. LZV and LRH use
                    // int.Parse: an empty or non-numeric value throws, which the silent catch
                    // below turns into an early return.
                    callaza_i_iLPP = CALLAZA_m_ParseInt(callaza_l_dNastavenia.Rows[0]["U_CALLAZA_LPP"].ToString());
                    callaza_i_sKPCS = callaza_l_dNastavenia.Rows[0]["U_CALLAZA_KPCS"].ToString();
                    

                    _sDO = callaza_l_dNastavenia.Rows[0]["U_CALLAZA_DO"].ToString();
                    _sDP = callaza_l_dNastavenia.Rows[0]["U_CALLAZA_DP"].ToString();
                    _sDOPR = callaza_l_dNastavenia.Rows[0]["U_CALLAZA_DOPR"].ToString();
                    // Each flag is true only for exactly "Y"; empty, "N" or lowercase "y" all give
                    // false.
                    _bDRFH = callaza_l_dNastavenia.Rows[0]["U_CALLAZA_DRFH"].ToString() == "Y" ? true : false;
                    _bORFH = callaza_l_dNastavenia.Rows[0]["U_CALLAZA_ORFH"].ToString() == "Y" ? true : false;
                    _bAZV = callaza_l_dNastavenia.Rows[0]["U_CALLAZA_AZV"].ToString() == "Y" ? true : false;
                    _iLZV = int.Parse(callaza_l_dNastavenia.Rows[0]["U_CALLAZA_LZV"].ToString());
                    _iLRH = int.Parse(callaza_l_dNastavenia.Rows[0]["U_CALLAZA_LRH"].ToString());
                }
            }
            catch
            {
                //Ak nenajdem nastavenie v CALLAZA_OSET, tak pouzijem defaultne hodnoty 
                return;
            }
            finally
            {
                // Runs after a full load, after a partial load cut short by an exception, and when
                // the settings query itself fails.
                CALLAZA_m_ReleaseDataTable(callaza_l_dNastavenia);
            }
        }

            /// <summary>
            /// Ziska sa lokalna mena dokumentu
            /// </summary>
            /// <param name="callaza_a_sIHLA"></param>
            /// <returns></returns>
            public string CALLAZA_m_GetDocLocalCurrency(string callaza_a_sIHLA)
            {
                string callaza_l_sLocalCurrency = "";
                try
                {
                    // The document key is escaped into the single placeholder and the first value
                    // of the result is taken as the currency.
                    string callaza_l_sSql = callaza_i_sSelectLocalCurrency.Replace("callaza_parameter", CALLAZA_m_EscapeSql(callaza_a_sIHLA));
                    callaza_l_sLocalCurrency = CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSql);

                    // A document whose query returns no currency falls back to the add-on's local
                    // currency.
                    if (callaza_l_sLocalCurrency == "")
                    {
                        callaza_l_sLocalCurrency = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
                    }

                }
                catch
                {

                }
                // Exceptions are swallowed, so a failed query returns an empty string and the
                // caller gets no error.
                return callaza_l_sLocalCurrency;
            }
            

            /// <summary>
            /// Porovnanie LCOld opien en addon records v SKK dok.
            /// </summary>
            /// <param name="callaza_a_sLCOld"></param>
            /// <param name="callaza_a_sRok"></param>
            /// <param name="callaza_a_sMes"></param>
            /// <returns></returns>
            public int CALLAZA_m_AddonRecordsSKKCount(string callaza_a_sLCOld, string callaza_a_sRok, string callaza_a_sMes)
            {
                int callaza_l_iPocetZaznamov = 0;
                try
                {

                    // Three placeholders are filled in order: the old local currency code, then
                    // the year, then the month.
                    string callaza_l_sql = callaza_i_sSelectAddonRecordsSKK.Replace("callaza_parameter1", CALLAZA_m_EscapeSql(callaza_a_sLCOld));
                    callaza_l_sql = callaza_l_sql.Replace("callaza_parameter2", CALLAZA_m_EscapeSql(callaza_a_sRok));
                    callaza_l_sql = callaza_l_sql.Replace("callaza_parameter3", CALLAZA_m_EscapeSql(callaza_a_sMes));
                    // The first value of the result is parsed as the record count.
                    callaza_l_iPocetZaznamov = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(callaza_l_sql));
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                return callaza_l_iPocetZaznamov;
            }


            /// <summary>
            /// Test pred ulozenim pre FormPriznakyZvazneho
            /// </summary>
            /// <param name="callaza_a_sboForm"></param>
            /// <param name="a_sTD"></param>
            /// <param name="a_sRok"></param>
            /// <returns></returns>
            public bool CALLAZA_m_TestPOLU1(SAPbouiCOM.Form callaza_a_sboForm, string a_sTD, string a_sRok)
            {
                // Starts true and becomes false when either message bucket is non-empty, so both
                // boxes can appear in one call.
                bool callaza_l_bCanContinue = true;
                // Collects texts for values that are missing: the commodity code, customs
                // procedure and date always, and the other fields only when a_sTD is not ZV.
                string callaza_l_sErrMsgZV = "";
                // Collects texts for values that must stay empty when a_sTD is ZV.
                string callaza_l_sErrMsgJZ = "";
                try
                {

                    //test kod
                    if (CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD").ToString() == "")
                    {
                        // Each failed check appends its text to a bucket instead of showing it, so
                        // all problems are listed together at the end.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_01");
                        callaza_l_sErrMsgZV += callaza_i_sErrMsg;
                    }

                    //TEst celni postup
                    string callaza_l_sJZ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CCLST").ToString();
                    if (CALLAZA_m_EmptyItem(callaza_l_sJZ))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_04");
                        callaza_l_sErrMsgZV += callaza_i_sErrMsg;
                    }

                    //TEst druh obchodu
                    callaza_l_sJZ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOA").ToString();
                    string callaza_l_sJZ2 = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOB").ToString();
                    // For types other than ZV only EDOA is required and EDOB is not checked; for
                    // ZV a value in either item is an error. Example: a_sTD=ZV, EDOA empty, EDOB
                    // filled lands in the JZ bucket.
                    if ((CALLAZA_m_EmptyItem(callaza_l_sJZ) && a_sTD != "ZV") || ((!CALLAZA_m_EmptyItem(callaza_l_sJZ) || !CALLAZA_m_EmptyItem(callaza_l_sJZ2)) && a_sTD == "ZV"))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_03");
                        if (a_sTD != "ZV")
                        {
                            callaza_l_sErrMsgZV += callaza_i_sErrMsg;
                        }
                        else
                        {
                            callaza_l_sErrMsgJZ += callaza_i_sErrMsg;
                        }
                    }

                    //test povahy obchodu
                    callaza_l_sJZ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CDP").ToString();
                    // Same rule shape as the transaction-nature check: the item is required for
                    // types other than ZV and must be empty for ZV.
                    if ((CALLAZA_m_EmptyItem(callaza_l_sJZ) && a_sTD != "ZV") || (!CALLAZA_m_EmptyItem(callaza_l_sJZ) && a_sTD == "ZV"))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_06");
                        if (a_sTD != "ZV")
                        {
                            callaza_l_sErrMsgZV += callaza_i_sErrMsg;
                        }
                        else
                        {
                            callaza_l_sErrMsgJZ += callaza_i_sErrMsg;
                        }
                    }

                    //TEst povahy obchodu z hladiska prepravy
                    callaza_l_sJZ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CDOPR").ToString();
                    // Same required or forbidden rule, applied to the transport-related
                    // transaction code in CALLAZA_CDOPR.
                    if ((CALLAZA_m_EmptyItem(callaza_l_sJZ) && a_sTD != "ZV") || (!CALLAZA_m_EmptyItem(callaza_l_sJZ) && a_sTD == "ZV"))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_07");
                        if (a_sTD != "ZV")
                        {
                            callaza_l_sErrMsgZV += callaza_i_sErrMsg;
                        }
                        else
                        {
                            callaza_l_sErrMsgJZ += callaza_i_sErrMsg;
                        }
                    }

                    //test vykonu
                    if (CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString() == "")
                    {
                        // The date is always required here, whatever a_sTD is.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_08");
                        callaza_l_sErrMsgZV += callaza_i_sErrMsg;
                    }

                    //test statu povodu
                    if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A" || (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && int.Parse(a_sRok) > 2021))
                    {
                        // Country of origin is checked only for global type A, or type D from year
                        // 2022 on; int.Parse of a_sRok runs only in the D case because of
                        // short-circuit evaluation, and throws there if the year is not numeric.
                        callaza_l_sJZ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CKPOV").ToString();
                        if ((CALLAZA_m_EmptyItem(callaza_l_sJZ) && a_sTD != "ZV") || (!CALLAZA_m_EmptyItem(callaza_l_sJZ) && a_sTD == "ZV"))
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_09");
                            if (a_sTD != "ZV")
                            {
                                callaza_l_sErrMsgZV += callaza_i_sErrMsg;
                            }
                            else
                            {
                                callaza_l_sErrMsgJZ += callaza_i_sErrMsg;
                            }
                        }

                    }

                    //test konsignacie
                    callaza_l_sJZ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CREG").ToString();
                    // The consignment region is only forbidden for ZV; for other types it is not
                    // required.
                    if ((!CALLAZA_m_EmptyItem(callaza_l_sJZ) && a_sTD == "ZV"))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_05");
                        callaza_l_sErrMsgJZ += callaza_i_sErrMsg;
                    }

                    if (callaza_l_sErrMsgZV != "")
                    {
                        // Each bucket gets its own header text (_10 or _11) in front of the
                        // collected texts and is shown in a separate box.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_10");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_l_sErrMsgZV, 1, "", "", "");
                        callaza_l_bCanContinue = false;
                    }

                    if (callaza_l_sErrMsgJZ != "")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_11");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_l_sErrMsgJZ, 1, "", "", "");
                        callaza_l_bCanContinue = false;
                    }

                }
                catch (Exception ex)
                {
                    throw ex;
                }
                return callaza_l_bCanContinue;
            }


            /// <summary>
            /// Test pred ulozenim pre FormPriznakyZvazneho
            /// </summary>
            /// <param name="callaza_a_sboForm"></param>
            /// <param name="callaza_a_sPlatnostCiselnika"></param>
            /// <returns></returns>
            public bool CALLAZA_m_TestPOLU2(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sPlatnostCiselnika,string a_sTD,string a_sRok,string a_sMes)
            {
                // Checks run one after another, and each needs callaza_l_bCanContinue still true,
                // so at most one message box is shown per call.
                bool callaza_l_bCanContinue = true;

                try
                {
                    // Called before any number below is converted or parsed.
                    CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                    //testovanie DATF - ma byt v roku a mesiaci dane uctovnym obdobim
                    string callaza_l_sDATF = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString();
                    // An empty date skips the period check; CALLAZA_m_TestPOLU1 reports a missing
                    // date separately.
                    if (callaza_l_sDATF != "")
                    {
                        callaza_l_sDATF = CALLAZA_m_ConvertDateSapToSql(callaza_l_sDATF, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                        // The converted date is read as year in its first four characters and
                        // month in the next two, so a_sMes must be two digits. Example: 20240315
                        // passes for a_sRok "2024" and a_sMes "03" but fails for "3".
                        if (callaza_l_sDATF.Substring(0, 4) != a_sRok || callaza_l_sDATF.Substring(4, 2) != a_sMes)
                        {
                            callaza_l_bCanContinue = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_07");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }

                    //testovanie SUMF
                    if (callaza_l_bCanContinue && CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMF").ToString())) == 0)
                    {
                        // An invoice sum that parses to 0 blocks saving with message _01.
                        callaza_l_bCanContinue = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }

                    //testovanie MJ pri MNOZ
                    string callaza_l_sMJ = "";
                    if (callaza_l_bCanContinue)
                    {
                        callaza_l_sMJ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMJ").ToString();
                        // A filled unit must exist in the unit list valid for
                        // callaza_a_sPlatnostCiselnika and then needs a non-zero quantity; an
                        // empty unit needs quantity 0. Example: unit filled with quantity 0 gives
                        // _03; no unit with quantity 5 gives _06.
                        if (!CALLAZA_m_EmptyItem(callaza_l_sMJ, "MJ"))
                        {
                            // The existence query is taken as failed only when it returns the text
                            // "0"; any other value counts as found.
                            if (CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectExistsIOMJ.Replace("callaza_parameter(U_CALLAZA_KOD)", CALLAZA_m_EscapeSql(callaza_l_sMJ)).Replace("callaza_parameter(PlatnostCiselnika)", CALLAZA_m_EscapeSql(callaza_a_sPlatnostCiselnika))) == "0")
                            {
                                callaza_l_bCanContinue = false;
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_02");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                            else if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMNOZ").ToString())) == 0)
                            {
                                callaza_l_bCanContinue = false;
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_03");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        else if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMNOZ").ToString())) != 0)
                        {
                            callaza_l_bCanContinue = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_06");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }

                    //testovanie ciselnika DO
                    if (callaza_l_bCanContinue)
                    {
                        // Both parts of the transaction-nature code are read together because the
                        // code list is checked for the pair.
                        string callaza_l_sEDOA = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOA").ToString();
                        string callaza_l_sEDOB = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOB").ToString();
                        // For ZV both parts must be empty, and failure shows no message here;
                        // CALLAZA_m_TestPOLU1 has its own message for the same case.
                        if (a_sTD == "ZV")
                        {
                            if (!CALLAZA_m_EmptyItem(callaza_l_sEDOA) || !CALLAZA_m_EmptyItem(callaza_l_sEDOB))
                            {
                                callaza_l_bCanContinue = false;
                            }
                        }
                        else if (CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectExistsIODO.Replace("callaza_parameter(U_CALLAZA_KODA)", CALLAZA_m_EscapeSql(callaza_l_sEDOA)).Replace("callaza_parameter(U_CALLAZA_KODB)", CALLAZA_m_EscapeSql(callaza_l_sEDOB)).Replace("callaza_parameter(PlatnostCiselnika)", CALLAZA_m_EscapeSql(callaza_a_sPlatnostCiselnika))) == "0")
                        {
                            // For other types the EDOA and EDOB pair must exist together in the
                            // code list for the validity date.
                            callaza_l_bCanContinue = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_04");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }

                    //testovanie ciselnika statu puvodu = KPOV
                    if (callaza_l_bCanContinue)
                    {
                        string callaza_l_sKPOV = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CKPOV").ToString();
                        // For ZV the country of origin must be empty, again without a message;
                        // otherwise it must exist in the country list for the validity date.
                        if (a_sTD == "ZV")
                        {
                            if (!CALLAZA_m_EmptyItem(callaza_l_sKPOV))
                            {
                                callaza_l_bCanContinue = false;
                            }
                        }
                        else if (CALLAZA_m_GetFirstValueFromRecord(_sSelectExistsIOST.Replace("callaza_parameter(U_CALLAZA_KOD)", CALLAZA_m_EscapeSql(callaza_l_sKPOV)).Replace("callaza_parameter(PlatnostCiselnika)", CALLAZA_m_EscapeSql(callaza_a_sPlatnostCiselnika))) == "0")
                        {
                            callaza_l_bCanContinue = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_09");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }

                    //testovanie transport costs - Are the Transport Costs included in statist.value of goods?
                    //- Ano/Nie EHMOT, kde Ano -> 1
                    if (callaza_l_bCanContinue)
                    {
                        // EHMOT is read as a number; a non-zero value stands for Yes.
                        decimal callaza_l_dEHMOT = CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EHMOT").ToString()));
                        // For ZV the EHMOT value must be 0. Otherwise it must be non-zero only
                        // when the commodity code from EKOD is not found by the IOVH query: a
                        // found code passes with any value, and a missing code with EHMOT 0 gives
                        // _05.
                        if (a_sTD == "ZV")
                        {
                            if (callaza_l_dEHMOT != 0)
                            {
                                callaza_l_bCanContinue = false;
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_10");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        else if (CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectExistsIOVH.Replace("callaza_parameter(U_CALLAZA_NMC)" , CALLAZA_m_EscapeSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD").ToString())).Replace("callaza_parameter(PlatnostCiselnika)", CALLAZA_m_EscapeSql(callaza_a_sPlatnostCiselnika))) == "0")
                        {
                            if (callaza_l_dEHMOT == 0)
                            {
                                callaza_l_bCanContinue = false;
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_05");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                    }

                    // testovanie EIDOP - IDENTIFIKATOR OSOBY VYKAZANA OBCHODNIKOM (ICDPHNT = DIC nového odosielateľa) len pre SK
                    if (callaza_l_bCanContinue && CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D")
                    {
                        // Runs only for global type D; an empty identifier passes.
                        string callaza_l_sIDOP = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EIDOP").ToString();
                        if (!CALLAZA_m_EmptyItem(callaza_l_sIDOP))
                        {
                            int callaza_l_iTest = 0;
                            //1-OK; 1 parameter=OK, 2 parameter=continue prompt, 3parameter=Err,err
                            if (callaza_l_sIDOP.Length > 2)
                            {
                                // Identifiers longer than two characters are first tested with
                                // m_IsEmptyICDPH for SK, and a match counts as result 1; shorter
                                // ones go straight to result 3.
                                if (m_IsEmptyICDPH("SK", callaza_l_sIDOP))
                                {
                                    //nevyplneny DIC - OK
                                    callaza_l_iTest = 1;
                                }
                                else
                                {
                                    //testovat ci DIC je v EU
                                    Base.VatService.CALLAZA_VatService callaza_l_oService = new Base.VatService.CALLAZA_VatService();
                                    // Example: SK1234567890 splits into country SK and number
                                    // 1234567890 for the VAT service.
                                    string callaza_l_sKodStatu = callaza_l_sIDOP.Substring(0,2);
                                    string callaza_l_sNumVAT = callaza_l_sIDOP.Substring(2);

                                    // The service writes its message into the shared
                                    // callaza_i_sErrMsg. On failure a non-empty message selects
                                    // result 2, which asks the user, and an empty one selects
                                    // result 3, which rejects.
                                    if (callaza_l_oService.m_CheckVatService(callaza_l_sKodStatu, callaza_l_sNumVAT, out callaza_i_sErrMsg))
                                    {
                                        //je v EU - OK
                                        callaza_l_iTest = 1;
                                    }
                                    else
                                    {
                                        if (callaza_i_sErrMsg != "")
                                        {
                                            //nema v EU alebo chyba WS, ale zadal prazdny IDOP - ChybaDIC;ChybaWSDIC
                                            callaza_l_iTest = 2;                                           
                                        }
                                        else
                                        {
                                            //nema v EU a zadal nenuly IDOP - ChybaDIC
                                            callaza_l_iTest = 3;                                           
                                        }

                                    }
                                }
                            }
                            else
                            {
                                callaza_l_iTest = 3;
                            }

                            //parse
                            if(callaza_l_iTest > 1)
                            {
                                // Results 2 and 3 both start as blocking; only the prompt for
                                // result 2 can turn the flag back to true.
                                callaza_l_bCanContinue = false;

                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_08");
                                // The _08 text holds two parts separated by ';': result 2 takes
                                // the first part and result 3 the second, through index
                                // callaza_l_iTest - 2.
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Split(new char[] { ';' })[callaza_l_iTest - 2];
                                if (callaza_l_iTest == 2)
                                {

                                    // Result 2 lets the user override: the box returns 1 for the
                                    // first button (Yes), which sets the flag back to true.
                                    callaza_l_bCanContinue = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1;
                                    
                                }
                                else
                                {
                                    // Result 3 shows an OK-only box and leaves the flag false.
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }

                        }
                    }

                }
                catch (Exception ex)
                {
                    throw ex;
                }
                return callaza_l_bCanContinue;
            }


        
        /// <summary>
        /// Unlike CALLAZA_m_EscapeSql, null becomes an empty string before the quotes are doubled,
        /// so the placeholder is replaced by nothing.
        /// </summary>
        private static string CALLAZA_m_SqlLiteral(string callaza_a_sValue)
        {
            return (callaza_a_sValue ?? "").Replace("'", "''");
        }
        public void CALLAZA_m_RefreshMatrix(Form callaza_a_sboForm, String callaza_a_sEOHLA, String callaza_a_sMatrix)
        {
            String callaza_f_sSelect = "";

            try
            {
                // The declaration key is quoted with CALLAZA_m_SqlLiteral, and the add-on's local
                // currency goes into parameter2 without escaping.
                callaza_f_sSelect = callaza_i_sSelectPolozky.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_a_sEOHLA));
                callaza_f_sSelect = callaza_f_sSelect.Replace("callaza_parameter2", CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                // The matrix is filled from the finished query, and
                // CALLAZA_m_TestKumulaciePoloziek then runs on the form after the refill.
                CALLAZA_m_FillMatrixFromSelect(callaza_a_sboForm, callaza_a_sMatrix, callaza_f_sSelect);
                CALLAZA_m_TestKumulaciePoloziek(callaza_a_sboForm);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        #region Odoslane vyrobky
        /// <summary>
        /// Simpler than CALLAZA_m_TestPOLU1: it checks only the commodity code, COSD and the date
        /// for a foreign currency.
        /// </summary>
        public bool CALLAZA_m_TestPOLZ1(Form callaza_a_sboForm)
        {
            // Collects every missing-field text first and shows them together under the _04
            // header, returning false if any were found.
            bool vystup = true;
            string callaza_f_NMC;
            string callaza_f_sMsg = "";

            try
            {
                //NMC
                callaza_f_NMC = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD").ToString();
                // An empty commodity code adds the _01 text.
                if (callaza_f_NMC == "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLZ1_01");
                    callaza_f_sMsg += callaza_i_sErrMsg;
                }

                //COSD
                string callaza_f_CDOPR = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CCLST").ToString();
                // The customs procedure is tested with CALLAZA_m_EmptyItem, as in
                // CALLAZA_m_TestPOLU1.
                if (CALLAZA_m_EmptyItem(callaza_f_CDOPR))
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLZ1_02");
                    callaza_f_sMsg += callaza_i_sErrMsg;
                }

                //DATF
                if ((CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CCURR").ToString() != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency) && CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString() == "")
                {
                    // The date is required only when the currency in CALLAZA_CCURR differs from
                    // the add-on's local currency.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLZ1_03");
                    callaza_f_sMsg += callaza_i_sErrMsg;
                }

                if (callaza_f_sMsg != "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLZ1_04");
                    // The header is placed in front of the collected texts, so a single box lists
                    // every problem.
                    callaza_f_sMsg = callaza_i_sErrMsg + callaza_f_sMsg;
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_f_sMsg, 1, "", "", "");
                    vystup = false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return vystup;
        }

        public bool CALLAZA_m_TestPOLZ2(Form callaza_a_sboForm)
        {
            bool vystup = true;

            try
            {
                // Called before the invoice sum is converted and parsed.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // Only the invoice sum is checked; a value that parses to 0 blocks saving with
                // _01.
                if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMF").ToString())) == 0)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLZ2_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    vystup = false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return vystup;
        }

        public bool CALLAZA_m_TestPOLZ3(Form callaza_a_sboForm, String callaza_a_sPlatnostCiselnika)
        {
            bool vystup = true;
            string callaza_f_sSQL = "";
            string callaza_f_NMC;

            try
            {
                callaza_f_NMC = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD").ToString();
                
                // A CLCReq of "CZ" selects the CZ commodity query; any other value uses the SK
                // query.
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                    callaza_f_sSQL = callaza_i_sSelectExistsIOCS_CZ.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_SqlLiteral(callaza_f_NMC));
                else
                    callaza_f_sSQL = callaza_i_sSelectExistsIOCS_SK.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_SqlLiteral(callaza_f_NMC));

                // The validity date is filled in after the country-specific template is chosen,
                // because both templates use the same placeholder.
                callaza_f_sSQL = callaza_f_sSQL.Replace("callaza_parameter(PlatnostCiselnika)", CALLAZA_m_SqlLiteral(callaza_a_sPlatnostCiselnika));

                // An unknown commodity code does not block outright: Yes in the prompt continues
                // and No stops. A found code, meaning any result other than "0", passes without a
                // prompt.
                if (CALLAZA_m_GetFirstValueFromRecord(callaza_f_sSQL) == "0")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLZ3_01");
                    if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
                    {//ano
                        vystup = true;
                    }
                    else
                    {
                        //nie
                        vystup = false;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return vystup;
        }
        #endregion
    }
}
