/*
 * Validates a report form and keeps some of its items up to date. Most methods read item values
 * from a SAPbouiCOM Form through CALLAZA_m_GetItemValue, fill placeholder tokens in SQL templates
 * held in class fields, and run the SQL with CALLAZA_m_GetFirstValueFromRecord or
 * CALLAZA_m_GetDataTable. Substituted values pass through m_EscapeSql, except the global token
 * from CALLAZA_GlobalVars, which is inserted unchanged. Results are written back to form items,
 * shown in message boxes whose texts come from CALLAZA_Lang by key, or returned as a bool. When
 * the header counts per fc code do not match, a stored procedure runs with the report key and
 * CALLAZA_m_RefreshFZHLA follows. Each message lookup overwrites the shared field
 * callaza_i_sErrMsg, and most methods rethrow exceptions, while CALLAZA_m_TlacHlasenia shows them
 * and CALLAZA_m_GetDocLocalCurrency swallows them.
 */
using System;
using System.Data;
using System.Collections;
using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.DataInterface;
using CALLAZA.Base.AddOn;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        /// <summary>
        /// Zdvojenie apostrofov v hodnote vkladanej do SQL prikazu
        /// </summary>
        private string m_EscapeSql(string a_sValue)
        {
            // Doubles each apostrophe so the value can sit inside a quoted SQL literal. For
            // example, O'Neil becomes O''Neil. A null input is returned as null, and a value
            // without apostrophes comes back unchanged.
            return a_sValue == null ? a_sValue : a_sValue.Replace("'", "''");
        }

        /// <summary>
        /// Refreshnutie poctu poloziek na NH
        /// </summary>
        public void CALLAZA_m_RefreshPocetPoloziek(Form callaza_a_sboForm, String callaza_a_sEOHLA)
        {
            try
            {
                // The count from CALLAZA_m_GetPocetPoloziek is written as plain integer text.
                // CALLAZA_m_TestSpravnostiNH later compares the item CALLAZA_EPOCP against the
                // string "0", so the two depend on this format.
                int callaza_l_iCount = CALLAZA_m_GetPocetPoloziek(callaza_a_sEOHLA);
                CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EPOCP", callaza_l_iCount.ToString());

            }
            catch (System.Exception ex)
            {
                // Any failure is rethrown to the caller, and no message is shown here.
                throw ex;
            }
        }

        /// <summary>
        /// Refreshnutie BoxSUM na NH
        /// </summary>
        public void m_RefreshSUMH(Form a_sboForm, String a_sEOHLA)
        {
            try
            {
                // The SQL template must contain the placeholder "callaza_parameter". The key is
                // escaped before it is inserted.
                string callaza_l_sSQLComm = this._sSelectSUMH.Replace("callaza_parameter", m_EscapeSql(a_sEOHLA));
                // The value returned by CALLAZA_m_GetFirstValueFromRecord is parsed as a decimal.
                // CALLAZA_m_ConvertNumberSqlToSap then converts it, so CALLAZA_ESUMH receives the
                // number in the form's number format rather than the SQL one.
                decimal l_dSUMH = this.CALLAZA_m_ParseDecimal(this.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQLComm));
                CALLAZA_m_SetItemValue(a_sboForm, "CALLAZA_ESUMH", CALLAZA_m_ConvertNumberSqlToSap(l_dSUMH.ToString()));

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Test poctu poloziek voci vyplnenyk polam na NH
        /// </summary>
        public void CALLAZA_m_TestSpravnostiNH(Form callaza_a_sboForm)
        {
            try
            {            
                // Nothing is checked unless the status item CALLAZA_CSTAV holds exactly "R". Any
                // other status, including an empty one, leaves the form untouched.
                if (CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CSTAV").ToString() == "R")      //Lubovolny stav dokladu bez ZRUSENE a STORNO
                {
                    string callaza_l_sHodnotaCFC = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CFC").ToString();
                    // The count test runs only when the type item CALLAZA_CFC is "N", or when the
                    // count item CALLAZA_EPOCP, as filled by CALLAZA_m_RefreshPocetPoloziek, is
                    // exactly the text "0".
                    if ((callaza_l_sHodnotaCFC == "N" || CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EPOCP").ToString() == "0"))
                    {
                        // This is the report key. An empty key means there is no stored report to
                        // count or pass to the stored procedure, so the check ends here.
                        string callaza_l_sEOHLA = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOHLA@").ToString();
                        if(callaza_l_sEOHLA!="")
                        {   //Pocet poloziek vsetkych(FC = N, O, M, D)
                            string callaza_l_sSkod_hlas = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOSJ").ToString();
                            string callaza_l_sMES = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CMES").ToString();
                            string callaza_l_sROK = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString();

                            // The count query is built from the reporting unit, the global token,
                            // month and year, plus the key. The global token is inserted without
                            // m_EscapeSql.
                            string callaza_l_sSQLComm = callaza_i_sSelectCountFC.Replace("callaza_parameter1", m_EscapeSql(callaza_l_sSkod_hlas));
                            callaza_l_sSQLComm = callaza_l_sSQLComm.Replace("callaza_parameter2", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
                            callaza_l_sSQLComm = callaza_l_sSQLComm.Replace("callaza_parameter3", m_EscapeSql(callaza_l_sMES));
                            callaza_l_sSQLComm = callaza_l_sSQLComm.Replace("callaza_parameter4", m_EscapeSql(callaza_l_sROK));
                            // parameter0 is replaced last. If it were replaced first, a key
                            // containing text such as "callaza_parameter1" could be rewritten by
                            // the later replacements, and the same holds for the other substituted
                            // values.
                            callaza_l_sSQLComm = callaza_l_sSQLComm.Replace("callaza_parameter0", m_EscapeSql(callaza_l_sEOHLA));

                            // The template is expected to return rows with columns fc and cnt. The
                            // four lookups below need a row for each of N, O, M and D. If one is
                            // missing, indexing [0] throws and the exception propagates.
                            System.Data.DataTable callaza_l_dFC = CALLAZA_m_GetDataTable(callaza_l_sSQLComm);


                            // An empty result skips the whole test, so no message is shown and no
                            // stored procedure runs.
                            if (callaza_l_dFC.Rows.Count > 0)
                            {
                                bool chyba = false;
                                int callaza_l_iFC_N = CALLAZA_m_ParseInt(callaza_l_dFC.Select("fc='N'")[0]["cnt"].ToString());
                                int callaza_l_iFC_O = CALLAZA_m_ParseInt(callaza_l_dFC.Select("fc='O'")[0]["cnt"].ToString());
                                int callaza_l_iFC_M = CALLAZA_m_ParseInt(callaza_l_dFC.Select("fc='M'")[0]["cnt"].ToString());
                                int callaza_l_iFC_D = CALLAZA_m_ParseInt(callaza_l_dFC.Select("fc='D'")[0]["cnt"].ToString());

                                //TEST: Ak je pocet poloziek FC = N, D = 0 ==> Nahlasuju sa iba obchodne spravy
                                //TEST: Ak je pocet poloziek FC = D, N = 0 a aktualny FC != “D” ==> Nahlasuju sa iba dopravne spravy 
                                if (callaza_l_iFC_N <= 0 || (callaza_l_iFC_D <= 0 && callaza_l_sHodnotaCFC != "D"))
                                {
                                    // Traced: with N=3, D=0 and CFC "N", the outer condition holds
                                    // and this branch shows message key 01. With N=0, O=2, D=0,
                                    // the next branch shows key 02. With N=0, O=0, D=0, neither
                                    // branch fires and chyba stays false. With CFC "D", D=0 and
                                    // N=5, the outer condition is false, so nothing happens.
                                    if (callaza_l_iFC_N > 0)
                                    {
                                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestSpravnostiNH_01");
                                        // Shows the text with a single OK button. chyba then marks
                                        // that the stored procedure below must run.
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                                        chyba = true;
                                    }
                                    else if ((callaza_l_iFC_D + callaza_l_iFC_O) > 0)
                                    {
                                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestSpravnostiNH_02");
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                                        chyba = true;
                                    }
                                }

                                // Only a failed count test reaches the stored procedure, and this
                                // method itself changes no item on the form.
                                if (chyba == true)
                                {
                                    String sSP_name = "";
                                    // Types M and D use the procedure ending in
                                    // _VymazanieOprHlasenia. Every other type value, including an
                                    // empty one, uses _VymazanieHlasenia. With prefix "AB" and
                                    // add-on code "IS", the name would be
                                    // sp_ABIS_VymazanieHlasenia.
                                    if (callaza_l_sHodnotaCFC == "M" || callaza_l_sHodnotaCFC == "D")
                                    {
                                        sSP_name = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprHlasenia";
                                    }
                                    else
                                    {
                                        sSP_name = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieHlasenia";
                                    }

                                    // The procedure receives exactly one parameter: the report key
                                    // from CALLAZA_EOHLA@, passed as it is through CALLAZA_m_RunSP
                                    // rather than placed into SQL text here.
                                    CALLAZA.Base.StoredProcs.CALLAZA_StoredProc callaza_l_clsStoredProcedura = new CALLAZA.Base.StoredProcs.CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                                    System.Collections.ArrayList callaza_l_dParametersList = new System.Collections.ArrayList();
                                    callaza_l_dParametersList.Add(callaza_l_sEOHLA);
                                    CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_l_clsSPResult = callaza_l_clsStoredProcedura.CALLAZA_m_RunSP(sSP_name, callaza_l_dParametersList);

                                    // On failure, the error text from the procedure result is
                                    // shown and no refresh follows. On success,
                                    // CALLAZA_m_SetMessageBox(10) is shown first and
                                    // CALLAZA_m_RefreshFZHLA runs afterwards.
                                    if (callaza_l_clsSPResult.CALLAZA_p_IsError)
                                    {
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsSPResult.CALLAZA_p_ErrorMsg);
                                    }
                                    else
                                    {
                                        CALLAZA_m_SetMessageBox(10);

                                        CALLAZA_m_RefreshFZHLA();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Test --> Nulova sprava NH
        /// </summary>
        public bool CALLAZA_m_TestNulovehoHlasenia(Form callaza_a_sboForm)
        {
            // Here true means a one-sided count was found and a message was already shown. False
            // covers no rows, a balanced count and a count that is zero on both sides.
            bool chyba = false;
            try
            {
                //Ak je 0 alebo NULL tak je to Nulova sprava
                string callaza_l_sEOHLA = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOHLA@").ToString();
                // An empty key is replaced by "0" so the placeholder callaza_parameter0 still
                // receives a value. Unlike CALLAZA_m_TestSpravnostiNH, the query runs anyway.
                callaza_l_sEOHLA = (callaza_l_sEOHLA == "") ? "0" : callaza_l_sEOHLA;
                string callaza_l_sSkod_hlas = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOSJ").ToString();
                string callaza_l_sMES = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CMES").ToString();
                string callaza_l_sROK = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString();

                // Uses the same count template and replacement order as
                // CALLAZA_m_TestSpravnostiNH, so the same precondition holds: the result needs a
                // row for each fc code N, O, M and D.
                string callaza_l_sSQLComm = callaza_i_sSelectCountFC.Replace("callaza_parameter1", m_EscapeSql(callaza_l_sSkod_hlas));
                callaza_l_sSQLComm = callaza_l_sSQLComm.Replace("callaza_parameter2", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
                callaza_l_sSQLComm = callaza_l_sSQLComm.Replace("callaza_parameter3", m_EscapeSql(callaza_l_sMES));
                callaza_l_sSQLComm = callaza_l_sSQLComm.Replace("callaza_parameter4", m_EscapeSql(callaza_l_sROK));
                callaza_l_sSQLComm = callaza_l_sSQLComm.Replace("callaza_parameter0", m_EscapeSql(callaza_l_sEOHLA));

                System.Data.DataTable callaza_l_dFC = CALLAZA_m_GetDataTable(callaza_l_sSQLComm);

                // No rows means no counts to compare, and the method returns false.
                if(callaza_l_dFC.Rows.Count>0)
                {
                    int callaza_l_iFC_N = CALLAZA_m_ParseInt(callaza_l_dFC.Select("fc='N'")[0]["cnt"].ToString());
                    int callaza_l_iFC_O = CALLAZA_m_ParseInt(callaza_l_dFC.Select("fc='O'")[0]["cnt"].ToString());
                    int callaza_l_iFC_M = CALLAZA_m_ParseInt(callaza_l_dFC.Select("fc='M'")[0]["cnt"].ToString());
                    int callaza_l_iFC_D = CALLAZA_m_ParseInt(callaza_l_dFC.Select("fc='D'")[0]["cnt"].ToString());

                    //TEST: Nulova sprava
                    if (callaza_l_iFC_N <= 0 || callaza_l_iFC_D <= 0)
                    {
                        // Traced: N=4, D=0 gives CALLAZA_m_SetMessageBox(3) and true. N=0, D=2
                        // gives message 4 and true. N=0, D=0 and N=4, D=2 both leave chyba false.
                        // Only the N and D counts decide the outcome.
                        if (callaza_l_iFC_N > 0)
                        {
                            CALLAZA_m_SetMessageBox(3);
                            chyba = true;
                        }
                        else if (callaza_l_iFC_D > 0)
                        {
                            CALLAZA_m_SetMessageBox(4);
                            chyba = true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            // The flag is returned after the try block. An exception skips this return and reaches
            // the caller instead.
            return chyba;
        }

        /// <summary>
        /// Test --> Validnost poradoveho cisla pri prerusenom poradi
        /// </summary>
        public bool CALLAZA_m_TestPredoslychHlaseni(Form callaza_a_sboForm)
        {
            // Starts as valid. Only the branches below set it to false, each after its own message
            // or after CALLAZA_m_TestNulovehoHlasenia has shown one.
            bool callaza_l_bTestValid = true;
            try
            {
                string callaza_l_sECISH = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ECISH").ToString();
                // The continuity check applies only from sequence number 2 upward. An empty value
                // or 1 skips it and the result stays valid. A non-numeric value goes through
                // CALLAZA_m_ParseInt.
                if (callaza_l_sECISH != "" && CALLAZA_m_ParseInt(callaza_l_sECISH) > 1)
                {
                    string callaza_l_sSkod_hlas = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOSJ").ToString();
                    string callaza_l_sMES = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CMES").ToString();
                    string callaza_l_sROK = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString();

                    // The query for earlier reports uses the same unit, token, month and year as
                    // the count query, plus the sequence number as parameter5. The first returned
                    // row supplies the U_CALLAZA_OZ and U_CALLAZA_ZJED values compared below.
                    string callaza_l_sSQLComm = callaza_i_sSelectPredosleHlas.Replace("callaza_parameter1", m_EscapeSql(callaza_l_sSkod_hlas));
                    callaza_l_sSQLComm = callaza_l_sSQLComm.Replace("callaza_parameter2", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
                    callaza_l_sSQLComm = callaza_l_sSQLComm.Replace("callaza_parameter3", m_EscapeSql(callaza_l_sMES));
                    callaza_l_sSQLComm = callaza_l_sSQLComm.Replace("callaza_parameter4", m_EscapeSql(callaza_l_sROK));
                    callaza_l_sSQLComm = callaza_l_sSQLComm.Replace("callaza_parameter5", m_EscapeSql(callaza_l_sECISH));
                    System.Data.DataTable callaza_l_dDT = CALLAZA_m_GetDataTable(callaza_l_sSQLComm);

                    // If no earlier report is found, there is nothing to compare and the sequence
                    // number is accepted.
                    if (callaza_l_dDT.Rows.Count > 0)
                    {
                        string callaza_l_sHodnota_OZ = callaza_l_dDT.Rows[0]["U_CALLAZA_OZ"].ToString(); ;
                        string callaza_l_sHodnota_ZJED = callaza_l_dDT.Rows[0]["U_CALLAZA_ZJED"].ToString();



                        // This call recounts for the key on the current form and shows message 3
                        // or 4 itself, so this branch sets the result to false without a message
                        // of its own. Because it runs before the OZ comparison, the two problems
                        // are never reported together.
                        if (CALLAZA_m_TestNulovehoHlasenia(callaza_a_sboForm) == true)      //Posledna sprava bola nulova, kod neplatny
                        {
                            callaza_l_bTestValid = false;
                        }
                        else if (callaza_l_sHodnota_OZ != CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOZ").ToString()) //Nahlasenie v inej organizacii
                        {
                            // The U_CALLAZA_OZ value of the earlier report must equal the form
                            // item CALLAZA_EOZ as text. Any difference, including case or spacing,
                            // gives message 6.
                            CALLAZA_m_SetMessageBox(6);
                            callaza_l_bTestValid = false;
                        }
                        else//Kod predosleho hlasenia je platny
                        {
                            //Predchadzajuce hlasenie bolo v ZJED= “1” => Aktualne hlasenie ZJED= “1”
                            if (callaza_l_sHodnota_ZJED == "1")
                            {
                                //Predchadzajuce hlasenie bolo poslane z ZJED= “1” => Aktualne hlasenie nemoze posielat z ZJED= “0”
                                if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "2")
                                {
                                    // ZJED "1" on the earlier report conflicts only with global
                                    // report type "2". Any other type value passes.
                                    CALLAZA_m_SetMessageBox(7);
                                    callaza_l_bTestValid = false;
                                }
                            }
                            else if (callaza_l_sHodnota_ZJED == "2")
                            {
                                //Predchadzajuce hlasenie bolo v ZJED= “2” => Aktualne hlasenie nemoze posielat z ZJED= “1”
                                if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "1")
                                {
                                    // ZJED "2" conflicts only with type "1". A ZJED other than "1"
                                    // or "2" passes without any type check.
                                    CALLAZA_m_SetMessageBox(8);
                                    callaza_l_bTestValid = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return callaza_l_bTestValid;
        }

        /// <summary>
        /// Tlacitko na tlac hlasenia
        /// </summary>
        public void CALLAZA_m_TlacHlasenia(Form callaza_a_sboForm, CALLAZA_Bussiness callaza_a_clsBussiness)
        {
            try
            {
                // The print helper is built from the business object passed in, not from this
                // instance. It receives only the report key from CALLAZA_EOHLA@.
                CALLAZA_TlacHlasenia callaza_l_clsTlacCrystal = new CALLAZA_TlacHlasenia(callaza_a_clsBussiness);
                string callaza_l_sCiselnyKodHlasenia = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOHLA@").ToString();

                callaza_l_clsTlacCrystal.CALLAZA_m_TlacHlasenie(callaza_l_sCiselnyKodHlasenia);
            }
            catch (System.Exception ex)
            {
                // Unlike the other methods, failures while printing are shown to the user here and
                // not rethrown.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
        }


        /// <summary>
        /// Tuzmeny z konkretneho dokumentu
        /// </summary>
        public string CALLAZA_m_GetDocLocalCurrency(string callaza_a_sIHLA)
        {
            // Stays empty unless the query returns a value or the fallback below applies.
            string callaza_l_sLocalCurrency = "";
            try
            {
                string callaza_l_sSQLComm = callaza_i_sSelectLocalCurrency.Replace("callaza_parameter", m_EscapeSql(callaza_a_sIHLA));
                callaza_l_sLocalCurrency = CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQLComm);

                // When the query yields no currency, the add-on's CALLAZA_p_LocalCurrency is used
                // instead.
                if (callaza_l_sLocalCurrency == "")
                {
                    callaza_l_sLocalCurrency = this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
                }
            }
            catch
            {
            }

            // The empty catch swallows any failure. The fallback runs only on an empty value, so
            // an exception always leaves the result as empty text.
            return callaza_l_sLocalCurrency;
        }

        /// <summary>
        /// Pocet zmien v SKK
        /// </summary>
        /// <returns>Pocet zaznamov so zmenami v SKK</returns>
        public int CALLAZA_m_AddonRecordsSKKCount(string callaza_a_sLCOld, string callaza_a_sRok, string callaza_a_sMes)
        {
            int callaza_l_iReturn = 0;
            try
            {
                //Select to skontroluje v SKK ci niekde nastali nejake zmeny
                string callaza_l_sSQLComm = callaza_i_sSelectAddonRecordsSKK.Replace("callaza_parameter1", m_EscapeSql(callaza_a_sLCOld));
                callaza_l_sSQLComm = callaza_l_sSQLComm.Replace("callaza_parameter2", m_EscapeSql(callaza_a_sRok));
                callaza_l_sSQLComm = callaza_l_sSQLComm.Replace("callaza_parameter3", m_EscapeSql(callaza_a_sMes));

                // callaza_a_sLCOld fills parameter1, the year fills parameter2 and the month fills
                // parameter3, each escaped. The first returned value is parsed as an int and
                // returned as the count of changed records.
                callaza_l_iReturn = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQLComm));
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return callaza_l_iReturn;
        }

        /// <summary>
        /// Test povinnych poloziek v prvej casti POLU
        /// </summary>
        public bool CALLAZA_m_TestPOLU1(Form callaza_a_sboForm, string a_sTD, string a_sRok)
        {
            // Here true means the form passes. The flag becomes false as soon as either error list
            // below is non-empty.
            bool chyba = true;
            // Collects the texts of missing required items, reported together in one message box.
            string callaza_l_sError1 = "";
            // Collects the texts of items that must stay empty when the type a_sTD is "ZV",
            // reported in a second box.
            string callaza_l_sError2 = "";
            try
            {
                // CALLAZA_EKOD is required for every type, including "ZV", and is compared with ""
                // directly.
                if (CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD").ToString() == "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU1_01");
                    {
                        callaza_l_sError1 = callaza_l_sError1 + callaza_i_sErrMsg;
                    }
                }

                // CALLAZA_CCLST is also required for every type. Emptiness is judged by
                // CALLAZA_m_EmptyItem rather than by comparison with "".
                string l_sCKRZ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CCLST").ToString();
                if (CALLAZA_m_EmptyItem(l_sCKRZ))
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU1_04");
                    callaza_l_sError1 = callaza_l_sError1 + callaza_i_sErrMsg;
                }

                string callaza_l_sValue1 = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOA").ToString();
                string callaza_l_sValue2 = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOB").ToString();

                //VAROVANIE: Branie HP z RA v doplnku Intrastat - zisti sa z SKK a preda do HR
                if (CALLAZA_m_EmptyItem(callaza_l_sValue1) && a_sTD != "ZV" || (!CALLAZA_m_EmptyItem(callaza_l_sValue1) || !CALLAZA_m_EmptyItem(callaza_l_sValue2)) && a_sTD == "ZV")
                {
                    // Because && binds tighter than ||, the condition reads: EDOA empty for a type
                    // other than "ZV", or EDOA or EDOB filled for "ZV". For other types only EDOA
                    // is required, and for "ZV" both must stay empty. One message key covers both
                    // cases and goes to the list that matches the type.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU1_03");
                    if (a_sTD != "ZV")
                    {
                        callaza_l_sError1 = callaza_l_sError1 + callaza_i_sErrMsg;
                    }
                    else
                    {
                        callaza_l_sError2 = callaza_l_sError2 + callaza_i_sErrMsg;
                    }
                }

                // CDP, CDOPR and, below, CKPOV follow the same pattern: required for any type
                // other than "ZV", forbidden for "ZV".
                callaza_l_sValue1 = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CDP").ToString();
                if (CALLAZA_m_EmptyItem(callaza_l_sValue1) && a_sTD != "ZV" || !CALLAZA_m_EmptyItem(callaza_l_sValue1) && a_sTD == "ZV")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU1_06");
                    if (a_sTD != "ZV")
                    {
                        callaza_l_sError1 = callaza_l_sError1 + callaza_i_sErrMsg;
                    }
                    else
                    {
                        callaza_l_sError2 = callaza_l_sError2 + callaza_i_sErrMsg;
                    }
                }

                callaza_l_sValue1 = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CDOPR").ToString();
                if (CALLAZA_m_EmptyItem(callaza_l_sValue1) && a_sTD != "ZV" || !CALLAZA_m_EmptyItem(callaza_l_sValue1) && a_sTD == "ZV")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU1_07");
                    if (a_sTD != "ZV")
                    {
                        callaza_l_sError1 = callaza_l_sError1 + callaza_i_sErrMsg;
                    }
                    else
                    {
                        callaza_l_sError2 = callaza_l_sError2 + callaza_i_sErrMsg;
                    }
                }

                // The date item CALLAZA_EDATF is required for every type and is compared with ""
                // directly.
                if (CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString() == "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU1_08");
                    callaza_l_sError1 = callaza_l_sError1 + callaza_i_sErrMsg;
                }

                //Od 2022 povinne okrem Zasielky mimo CR
                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A" || (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && int.Parse(a_sRok) > 2021))
                {
                    // CKPOV is checked only when the global token is "A", or when it is "D" and
                    // the year is after 2021. For example, token "D" with year "2021" skips the
                    // check, while "2022" applies it. int.Parse runs only for token "D", and a
                    // non-numeric year then throws FormatException to the caller.
                    callaza_l_sValue1 = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CKPOV").ToString();
                    if (CALLAZA_m_EmptyItem(callaza_l_sValue1) && a_sTD != "ZV" || !CALLAZA_m_EmptyItem(callaza_l_sValue1) && a_sTD == "ZV")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU1_09");
                        if (a_sTD != "ZV")
                        {
                            callaza_l_sError1 = callaza_l_sError1 + callaza_i_sErrMsg;                        
                        }
                        else
                        {
                            callaza_l_sError2 = callaza_l_sError2 + callaza_i_sErrMsg;
                        }
                    }                      
                }

                    
                //POPR od 2023
                callaza_l_sValue1 = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CREG").ToString();
                // CALLAZA_CREG is never required. It adds to the second list only when it is
                // filled for "ZV".
                if (!CALLAZA_m_EmptyItem(callaza_l_sValue1) && a_sTD == "ZV")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU1_05");
                    callaza_l_sError2 = callaza_l_sError2 + callaza_i_sErrMsg;
                }

                // Each non-empty list is shown after its own header text. When both lists have
                // entries, the user sees two boxes: first the required items, then the forbidden
                // ones.
                if (callaza_l_sError1 != "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU1_10");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_l_sError1);
                    chyba = false;
                }

                if (callaza_l_sError2 != "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU1_11");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_l_sError2);
                    chyba = false;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            // The flag is returned once, after both boxes. Nothing is shown when it is true.
            return chyba;
        }

        /// <summary>
        /// Test hodnot v druhej casti POLU
        /// </summary>
        public bool CALLAZA_m_TestPOLU2(Form callaza_a_sboForm, string callaza_a_sPlatnostCiselnika, string a_sTD, string a_sRok, string a_sMes)
        {
            // Here true means the form passes. Each later block is guarded by this flag, so
            // testing stops at the first failure and at most one message box appears.
            bool chyba = true;
            try
            {
                // Switches the add-on to US culture before the dates and numbers below are
                // converted and parsed. This method does not switch it back.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                //Test hodnot DAT a ROK,MES z UserTable
                string callaza_l_sValueSapDate = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString();
                // An empty date skips this test. CALLAZA_m_TestPOLU1 reports a missing
                // CALLAZA_EDATF.
                if (callaza_l_sValueSapDate != "")
                {
                    string callaza_l_sValueSqlDate = CALLAZA_m_ConvertDateSapToSql(callaza_l_sValueSapDate, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    // The converted date is read as the year in its first four characters and the
                    // month in the next two, compared as text. For example, "20240315" passes with
                    // a_sRok "2024" and a_sMes "03" but fails with a_sMes "3". A converted value
                    // shorter than six characters makes Substring throw.
                    if (!(callaza_l_sValueSqlDate.Substring(0, 4) == a_sRok && callaza_l_sValueSqlDate.Substring(4, 2) == a_sMes))
                    {
                        chyba = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU2_07");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }
                }

                //Test Fakturovana castka
                if (chyba && CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMF").ToString())) == 0)
                {
                    // A zero amount in CALLAZA_ESUMF fails the form with message key 01. The value
                    // is converted to SQL number format before parsing.
                    chyba = false;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU2_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }

                //Test hodnot um_“MJ”, um_ MNOZ
                string callaza_l_sValue1 = "";
                if (chyba)
                {
                    callaza_l_sValue1 = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMJ").ToString();
                    // If the unit item CALLAZA_EMJ counts as filled under the "MJ" overload of
                    // CALLAZA_m_EmptyItem, the unit must exist in the code list valid for
                    // callaza_a_sPlatnostCiselnika, and the quantity must be non-zero. A returned
                    // "0" means the unit was not found. If the unit counts as empty, the quantity
                    // must be zero instead.
                    if (!CALLAZA_m_EmptyItem(callaza_l_sValue1, "MJ"))
                    {
                        //Cielova hodnota validity prveho testu
                        if (CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectExistsIOMJ.Replace("callaza_parameter(U_CALLAZA_KOD)", m_EscapeSql(callaza_l_sValue1)).Replace("callaza_parameter(PlatnostCiselnika)", m_EscapeSql(callaza_a_sPlatnostCiselnika))) == "0")
                        {
                            chyba = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU2_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                        else if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMNOZ").ToString())) == 0)
                        {
                            chyba = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU2_03");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                    }
                    else if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMNOZ").ToString())) != 0)
                    {
                        // Traced: an empty unit with quantity 5 gives key 06. Unit "KG" found with
                        // quantity 0 gives key 03. An unknown unit gives key 02 before the
                        // quantity is read.
                        chyba = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU2_06");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }
                }

                //Test hodnot od_“A”, do_“B”
                if (chyba)
                {
                    string callaza_l_sValue2 = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOA").ToString();
                    string callaza_l_sValue3 = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOB").ToString();

                    // For "ZV", either code being filled fails the form without a message box
                    // here. CALLAZA_m_TestPOLU1 reports the same condition with its key 03.
                    if (a_sTD == "ZV")
                    {
                        if (!CALLAZA_m_EmptyItem(callaza_l_sValue2) || !CALLAZA_m_EmptyItem(callaza_l_sValue3))
                        {
                            chyba = false;
                        }
                    }
                    else
                    {
                        // For other types the pair of codes EDOA and EDOB is checked against the
                        // code list valid for callaza_a_sPlatnostCiselnika. A count of "0" means
                        // the pair is unknown.
                        string l_sCodeLable = CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectExistsIODO.Replace("callaza_parameter(U_CALLAZA_KODA)", m_EscapeSql(callaza_l_sValue2)).Replace("callaza_parameter(U_CALLAZA_KODB)", m_EscapeSql(callaza_l_sValue3)).Replace("callaza_parameter(PlatnostCiselnika)", m_EscapeSql(callaza_a_sPlatnostCiselnika)));
                        if (l_sCodeLable == "0")
                        {
                            chyba = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU2_04");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                    }
                }

                //Test hodnoty KPOV
                if (chyba)
                {
                    string callaza_l_sValue4 = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CKPOV").ToString();
                    // For "ZV", a filled CKPOV fails silently, as above. For other types it is
                    // looked up in the code list even when empty, regardless of the token and year
                    // condition used in CALLAZA_m_TestPOLU1.
                    if (a_sTD == "ZV")
                    {
                        if (!CALLAZA_m_EmptyItem(callaza_l_sValue4))
                        {
                            chyba = false;
                        }
                    }
                    else
                    {                        
                        if (CALLAZA_m_GetFirstValueFromRecord(this._sSelectExistsIOST.Replace("callaza_parameter(U_CALLAZA_KOD)", m_EscapeSql(callaza_l_sValue4)).Replace("callaza_parameter(PlatnostCiselnika)", m_EscapeSql(callaza_a_sPlatnostCiselnika))) == "0")
                        {
                            chyba = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU2_09");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                    }
                }

                //Test EKOD a EHMOT 
                if (chyba)
                {
                    // The value of CALLAZA_EHMOT is read once and used by both branches.
                    decimal l_dValue1 = CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EHMOT").ToString()));
                    if (a_sTD == "ZV")
                    {
                        // For "ZV", any non-zero CALLAZA_EHMOT fails the form with message key 10.
                        if (l_dValue1 != 0)
                        {
                            chyba = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU2_10");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                    }
                    else
                    {
                        string callaza_l_sValue6 = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD").ToString();
                        // For other types, the form fails only when CALLAZA_EKOD is not found in
                        // the code list and the mass is zero. For example, an unknown code with
                        // mass 12.5 passes, while an unknown code with mass 0 gives key 05.
                        if (CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectExistsIOVH.Replace("callaza_parameter(U_CALLAZA_NMC)", m_EscapeSql(callaza_l_sValue6)).Replace("callaza_parameter(PlatnostCiselnika)", m_EscapeSql(callaza_a_sPlatnostCiselnika))) == "0" && l_dValue1 == 0)
                        {
                            chyba = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU2_05");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                    }
                }

                // The CALLAZA_EIDOP check runs only for global token "D" and only when every
                // earlier test passed. An empty item passes.
                if (chyba && CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D")
                {
                    callaza_l_sValue1 = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EIDOP").ToString();
                    if (!CALLAZA_m_EmptyItem(callaza_l_sValue1))
                    {
                        // Outcome state: 1 means accepted, 2 means the service returned an error
                        // text, and 3 means rejected.
                        int l_iEmptyIC = 0;
                        // At least three characters are needed to split off a two-letter country
                        // prefix. Shorter values go straight to state 3.
                        if (callaza_l_sValue1.Length > 2)
                        {
                            // A value that m_IsEmptyICDPH accepts for "SK" becomes state 1 without
                            // calling the service.
                            if (this.m_IsEmptyICDPH("SK", callaza_l_sValue1))
                            {
                                l_iEmptyIC = 1;
                            }
                            else
                            {
                                CALLAZA.Base.VatService.CALLAZA_VatService callaza_l_clsVatService = new CALLAZA.Base.VatService.CALLAZA_VatService();
                                // For example, "SK1234567890" is sent as country "SK" and number
                                // "1234567890".
                                string callaza_l_sCountry = callaza_l_sValue1.Substring(0, 2);
                                string callaza_l_sValueModify = callaza_l_sValue1.Substring(2);
                                // The service writes its error text into callaza_i_sErrMsg by ref.
                                // An empty text after a negative answer means the number was
                                // rejected, while a non-empty one means the check could not be
                                // completed.
                                if (callaza_l_clsVatService.m_CheckVatService(callaza_l_sCountry, callaza_l_sValueModify, ref callaza_i_sErrMsg))
                                {
                                    l_iEmptyIC = 1;
                                }
                                else if (callaza_i_sErrMsg != "")
                                {
                                    l_iEmptyIC = 2;
                                }
                                else
                                {
                                    l_iEmptyIC = 3;
                                }
                            }
                        }
                        else
                        {
                            l_iEmptyIC = 3;
                        }

                        // State 1 leaves the flag true. States 2 and 3 pick a part of the key
                        // TestPOLU2_08 text split at ';': state 2 takes part 0 and state 3 takes
                        // part 1. The text therefore needs at least one ';', or state 3 throws
                        // IndexOutOfRangeException. The service's own error text in
                        // callaza_i_sErrMsg is overwritten.
                        if (l_iEmptyIC > 1)
                        {
                            chyba = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestPOLU2_08");
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Split(';')[l_iEmptyIC - 2];
                            if (l_iEmptyIC == 2)
                            {
                                // State 2 asks a two-button question. Choosing button 1 sets the
                                // flag back to true, so the user can accept an identifier the
                                // service could not check.
                                chyba = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_MessageYes, this.CALLAZA_p_MessageNo, "") == 1;
                            }
                            else
                            {
                                // State 3 shows a plain message, and the flag stays false.
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            // Returned only when no exception occurred. Exceptions from the lookups or conversions
            // are rethrown to the caller.
            return chyba;
        }
    }
}
