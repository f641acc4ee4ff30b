/*
 * Checks and maintains declaration records for a SAP Business One add-on. It reads values from SBO
 * form items, fills SQL text templates by replacing placeholder tokens with values passed through
 * CALLAZA_m_SqlLiteral, and runs them through inherited helpers that return a first value or a
 * DataTable. Counts per function code N, O, M and D decide whether a whole declaration is deleted
 * by a stored procedure or reported as a nil declaration. The item tests CALLAZA_m_TestPOLU1 to
 * CALLAZA_m_TestPOLU3 each return false after showing their own message box. Every error lookup
 * overwrites the shared callaza_i_sErrMsg field, and the static CALLAZA_GlobalVars supplies the
 * global type values the queries and tests compare against.
 */
using System;
using System.Data;
using System.Collections;

using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.StoredProcs;
using CALLAZA.INTRASTAT;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Business layer class for AddOn
    /// </summary>
    public class CALLAZA_Bussiness : Base.Bussiness.CALLAZA_Bussiness
    {

        #region Public metody
        /// <summary>
        /// Returns the line count of declaration EOHLA from the count template, using the first
        /// value of the first record.
        /// </summary>
        public int CALLAZA_m_GetPocetPoloziek(string callaza_a_sEOHLA)
        {
            int vystup = 0;
            string callaza_f_sSql = "";

            try
            {
                // The single placeholder "callaza_parameter" is replaced everywhere it occurs, so
                // the template may use it more than once.
                callaza_f_sSql = callaza_i_sSelectPOCP_Count.Replace("callaza_parameter", CALLAZA_m_SqlLiteral(callaza_a_sEOHLA));
                // Gives the line count of declaration EOHLA, as parsed by CALLAZA_m_ParseInt.
                vystup = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(callaza_f_sSql));
                
                return vystup;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same pattern as CALLAZA_m_GetPocetPoloziek, but runs the callaza_i_sSelectPocetKum
        /// template and returns its first value parsed as an int.
        /// </summary>
        public int CALLAZA_m_GetPocetKumPoloziek(string callaza_a_sEOHLA)
        {
            int vystup = 0;
            string callaza_f_sSql = "";
            
            try
            {
                callaza_f_sSql = callaza_i_sSelectPocetKum.Replace("callaza_parameter", CALLAZA_m_SqlLiteral(callaza_a_sEOHLA));
                vystup = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(callaza_f_sSql));
                
                return vystup;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the first value of the function code query as raw text, without parsing, so
        /// callers compare it as a string.
        /// </summary>
        public string CALLAZA_m_GetFunkcnyKod(string callaza_a_sEOHLA)
        {
            string vystup = "";
            string callaza_f_sSql = "";

            try
            {
                callaza_f_sSql = callaza_i_sSelectFunkcnyKod.Replace("callaza_parameter", CALLAZA_m_SqlLiteral(callaza_a_sEOHLA));
                vystup = CALLAZA_m_GetFirstValueFromRecord(callaza_f_sSql);

                return vystup;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Recounts the lines of declaration EOHLA and writes the number as text into form item
        /// CALLAZA_EPOCP, so the form shows the value the database holds at the moment of the call.
        /// </summary>
        public void CALLAZA_m_RefreshPocetPoloziek(Form callaza_a_sboForm, string callaza_a_sEOHLA)
        {
            try
            {
                int pocetPoloziek = CALLAZA_m_GetPocetPoloziek(callaza_a_sEOHLA);
                CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EPOCP", pocetPoloziek.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes a declaration through a stored procedure when the per-code counts for the same
        /// period show it conflicts with other declarations. It works only when status
        /// CALLAZA_CSTAV is "R", function code CALLAZA_CFC is "N" and the declaration number
        /// CALLAZA_EOHLA@ is filled; otherwise it returns without doing anything.
        /// </summary>
        public void CALLAZA_m_TestSpravnostiNH(Form callaza_a_sboForm)
        {
            string typHlasenia;
            string callaza_f_sEOHLA;
            string callaza_f_sEOSJ;
            string callaza_f_sCMES;
            string callaza_f_sCROK;
            string callaza_f_sSql;
            bool callaza_f_bPokracovat;
            int callaza_f_NCNT, callaza_f_OCNT, callaza_f_MCNT, callaza_f_DCNT;
            string callaza_f_sSP_NAME;
            System.Data.DataTable callaza_f_DataTable;

            try
            {
                // Each guard below is an exact string match, so a status of "r" or " R" skips the
                // whole method.
                if (CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CSTAV").ToString() == "R")
                {
                    typHlasenia = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CFC").ToString();

                    if (typHlasenia == "N")
                    {
                        callaza_f_sEOHLA = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOHLA@").ToString();

                        // An empty number means the declaration has not been saved yet, so there
                        // is nothing to count or delete.
                        if (callaza_f_sEOHLA != "")
                        {
                            callaza_f_sEOSJ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOSJ").ToString();
                            callaza_f_sCMES = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CMES").ToString();
                            callaza_f_sCROK = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString();

                            // The count query is keyed by EOSJ, the global type, month and year,
                            // plus the current declaration number as parameter0.
                            callaza_f_sSql = callaza_i_sSelectCountFC.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_f_sEOSJ));
                            // The global type value is inserted as it is, not through
                            // CALLAZA_m_SqlLiteral, so the template must supply any quoting it
                            // needs.
                            callaza_f_sSql = callaza_f_sSql.Replace("callaza_parameter2", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
                            callaza_f_sSql = callaza_f_sSql.Replace("callaza_parameter3", CALLAZA_m_SqlLiteral(callaza_f_sCMES));
                            callaza_f_sSql = callaza_f_sSql.Replace("callaza_parameter4", CALLAZA_m_SqlLiteral(callaza_f_sCROK));
                            callaza_f_sSql = callaza_f_sSql.Replace("callaza_parameter0", CALLAZA_m_SqlLiteral(callaza_f_sEOHLA));

                            // The result must hold one row per code N, O, M and D with a cnt
                            // column; a missing code makes the [0] index below throw, and the
                            // exception goes to the caller.
                            callaza_f_DataTable = CALLAZA_m_GetDataTable(callaza_f_sSql);

                            if (callaza_f_DataTable.Rows.Count > 0)
                            {
                                callaza_f_bPokracovat = false;
                                callaza_f_NCNT = CALLAZA_m_ParseInt(callaza_f_DataTable.Select("fc='N'")[0]["cnt"].ToString());
                                callaza_f_OCNT = CALLAZA_m_ParseInt(callaza_f_DataTable.Select("fc='O'")[0]["cnt"].ToString());
                                callaza_f_MCNT = CALLAZA_m_ParseInt(callaza_f_DataTable.Select("fc='M'")[0]["cnt"].ToString());
                                callaza_f_DCNT = CALLAZA_m_ParseInt(callaza_f_DataTable.Select("fc='D'")[0]["cnt"].ToString());

                                // Deletion is considered only when N or D has no count. Example:
                                // N=1, D=0 leads to message _01; N=0, O=2 leads to message _02;
                                // N=1, D=1 or all four at 0 leads to nothing.
                                if (callaza_f_NCNT <= 0 || callaza_f_DCNT <= 0) //nie je odoslane hlaseni alebo svetlutho hlasenia
                                {
                                    if (callaza_f_NCNT > 0)
                                    {
                                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestSpravnostiNH_01");
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                                        // The message box has a single OK button, so its result is
                                        // not read and the deletion always follows the message.
                                        callaza_f_bPokracovat = true;
                                    }
                                    else if (callaza_f_OCNT + callaza_f_MCNT + callaza_f_DCNT > 0)
                                    {
                                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestSpravnostiNH_02");
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                                        callaza_f_bPokracovat = true;
                                    }
                                }

                                // Stays false when neither message was shown, so the stored
                                // procedure runs only after one of the two messages.
                                if (callaza_f_bPokracovat)
                                {

                                    callaza_f_sSP_NAME = "";
                                    if (typHlasenia == "M" || typHlasenia == "D")
                                        callaza_f_sSP_NAME = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprHlasenia";
                                    else
                                        callaza_f_sSP_NAME = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieHlasenia";

                                    // The procedure name is built from "sp_", the add-on prefix
                                    // namespace and the add-on code, and the declaration number is
                                    // its only parameter.
                                    CALLAZA_StoredProc callaza_f_StoredProc = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                                    ArrayList callaza_f_Parameters = new ArrayList();
                                    callaza_f_Parameters.Add(callaza_f_sEOHLA);
                                    CALLAZA_ResultSP callaza_f_ResultSP = callaza_f_StoredProc.CALLAZA_m_RunSP(callaza_f_sSP_NAME, callaza_f_Parameters);

                                    // On failure the procedure's own error text is shown and the
                                    // form list is not refreshed.
                                    if (callaza_f_ResultSP.CALLAZA_p_IsError)
                                    {
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_f_ResultSP.CALLAZA_p_ErrorMsg, 1, "", "", "");
                                    }
                                    else
                                    {
                                        // The success message and the refresh of FZHLA run only
                                        // after the procedure reports no error.
                                        CALLAZA_m_SetMessageBox(10);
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
        /// Returns true when the same counts as in CALLAZA_m_TestSpravnostiNH mark the current
        /// declaration as a nil declaration, after showing message 3 or 4. Unlike the deletion test
        /// it has no status or function code guard.
        /// </summary>
        public bool CALLAZA_m_TestNulovehoHlasenia(Form callaza_a_sboForm)
        {
            bool callaza_f_bIsNullove = false;
            string callaza_f_sEOHLA;
            string callaza_f_sEOSJ;
            string callaza_f_sCMES;
            string callaza_f_sCROK;
            string callaza_f_sSql;
            int callaza_f_NCNT, callaza_f_OCNT, callaza_f_MCNT, callaza_f_DCNT;
            System.Data.DataTable callaza_f_DataTable;

            try
            {
                callaza_f_sEOHLA = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOHLA@").ToString();
                // musime rozpoznat ci je doplnove hlasenie, ked uz niesu ziadne polozky!
                callaza_f_sEOHLA = (callaza_f_sEOHLA == "") ? "0" : callaza_f_sEOHLA;
                callaza_f_sEOSJ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOSJ").ToString();
                callaza_f_sCMES = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CMES").ToString();
                callaza_f_sCROK = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString();
                // Same query and parameters as in CALLAZA_m_TestSpravnostiNH, so the same
                // one-row-per-code precondition applies.
                callaza_f_sSql = callaza_i_sSelectCountFC.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_f_sEOSJ));
                callaza_f_sSql = callaza_f_sSql.Replace("callaza_parameter2", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
                callaza_f_sSql = callaza_f_sSql.Replace("callaza_parameter3", CALLAZA_m_SqlLiteral(callaza_f_sCMES));
                callaza_f_sSql = callaza_f_sSql.Replace("callaza_parameter4", CALLAZA_m_SqlLiteral(callaza_f_sCROK));
                callaza_f_sSql = callaza_f_sSql.Replace("callaza_parameter0", CALLAZA_m_SqlLiteral(callaza_f_sEOHLA));

                callaza_f_DataTable = CALLAZA_m_GetDataTable(callaza_f_sSql);

                if (callaza_f_DataTable.Rows.Count > 0)
                {
                    // Each cnt is parsed with CALLAZA_m_ParseInt before the comparisons below.
                    callaza_f_NCNT = CALLAZA_m_ParseInt(callaza_f_DataTable.Select("fc='N'")[0]["cnt"].ToString());
                    callaza_f_OCNT = CALLAZA_m_ParseInt(callaza_f_DataTable.Select("fc='O'")[0]["cnt"].ToString());
                    callaza_f_MCNT = CALLAZA_m_ParseInt(callaza_f_DataTable.Select("fc='M'")[0]["cnt"].ToString());
                    callaza_f_DCNT = CALLAZA_m_ParseInt(callaza_f_DataTable.Select("fc='D'")[0]["cnt"].ToString());

                    // Only M and D are summed in the second branch, not O. Example: N=0, O=3, M=0,
                    // D=0 returns false; N=0, M=1 shows message 4 and returns true; N=2, D=0 shows
                    // message 3 and returns true.
                    if (callaza_f_NCNT <= 0 || callaza_f_DCNT <= 0) //nie je odoslane hlaseni alebo svetlutho hlasenia
                    {
                        if (callaza_f_NCNT > 0)
                        {
                            CALLAZA_m_SetMessageBox(3);
                            callaza_f_bIsNullove = true;
                        }
                        else if (callaza_f_MCNT + callaza_f_DCNT > 0)
                        {
                            CALLAZA_m_SetMessageBox(4);
                            callaza_f_bIsNullove = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // False is also returned when the query gives no rows or when N and D are both
            // positive.
            return callaza_f_bIsNullove;
        }

        /// <summary>
        /// Checks that the current declaration fits the previous one in the same period and returns
        /// false after a message if it does not. Declarations with sequence number ECISH empty or
        /// not above 1 have no predecessor and pass without a query.
        /// </summary>
        public bool CALLAZA_m_TestPredoslychHlaseni(Form callaza_a_sboForm)
        {
            bool vystup = true;
            string callaza_f_ECISH;
            string callaza_f_EOSJ;
            string callaza_f_CMES;
            string callaza_f_CROK;
            string callaza_f_sqlSelect;

            System.Data.DataTable callaza_f_DataTableHlavicka;
            string callaza_f_EOZPredoslehoHlasenia, callaza_f_sTypHlasenia;
            bool callaza_f_bIsNullove;
            try
            {
                callaza_f_ECISH = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ECISH").ToString();
                // najprv test ci je previedne hlasenie alebo nie
                if (callaza_f_ECISH != "" && CALLAZA_m_ParseInt(callaza_f_ECISH) > 1) //musi existovat predchadzajuce hlasenie
                {
                    // The predecessor is looked up by EOSJ, global type, month, year and the
                    // current ECISH, and only the first returned row is read.
                    callaza_f_EOSJ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOSJ").ToString();
                    callaza_f_CMES = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CMES").ToString();
                    callaza_f_CROK = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString();

                    callaza_f_sqlSelect = callaza_i_sSelectPredosleHlas.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_f_EOSJ));
                    callaza_f_sqlSelect = callaza_f_sqlSelect.Replace("callaza_parameter2", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
                    callaza_f_sqlSelect = callaza_f_sqlSelect.Replace("callaza_parameter3", CALLAZA_m_SqlLiteral(callaza_f_CMES));
                    callaza_f_sqlSelect = callaza_f_sqlSelect.Replace("callaza_parameter4", CALLAZA_m_SqlLiteral(callaza_f_CROK));
                    callaza_f_sqlSelect = callaza_f_sqlSelect.Replace("callaza_parameter5", CALLAZA_m_SqlLiteral(callaza_f_ECISH));

                    // No rows leaves vystup true, so a missing predecessor does not block the
                    // declaration.
                    callaza_f_DataTableHlavicka = CALLAZA_m_GetDataTable(callaza_f_sqlSelect);

                    if (callaza_f_DataTableHlavicka.Rows.Count > 0)
                    {
                        // U_CALLAZA_OZ is compared with form item CALLAZA_EOZ, and U_CALLAZA_ZJED
                        // with the global declaration type.
                        callaza_f_EOZPredoslehoHlasenia = callaza_f_DataTableHlavicka.Rows[0]["U_CALLAZA_OZ"].ToString();
                        callaza_f_sTypHlasenia = callaza_f_DataTableHlavicka.Rows[0]["U_CALLAZA_ZJED"].ToString();

                        // test ci to nie je nulka lebo testoval som uz v predoslom kroku alebo z prvej podmienky by som nevytupil
                        callaza_f_bIsNullove = CALLAZA_m_TestNulovehoHlasenia(callaza_a_sboForm);
                        // The nil test shows its own message 3 or 4, so this branch adds none; the
                        // later checks run only when it returns false.
                        if (callaza_f_bIsNullove)
                        {
                            vystup = false;
                        }
                        else if (callaza_f_EOZPredoslehoHlasenia != CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOZ").ToString())
                        {
                            // The values are compared as exact strings, so a difference in case or
                            // spacing also gives message 6.
                            CALLAZA_m_SetMessageBox(6);
                            vystup = false;
                        }
                        else if (callaza_f_sTypHlasenia == "1" && CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "2") // ak som neodoslal ziadny prichod tak nemozem odoslat vyrobu
                        {
                            // Type "1" on the predecessor with global type "2" gives message 7;
                            // the reverse pair gives message 8; any other pair passes.
                            CALLAZA_m_SetMessageBox(7);
                            vystup = false;
                        }
                        else if (callaza_f_sTypHlasenia == "2" && CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "1") // ak som neodoslal ziadnu vyrobu tak nemozem odoslat prichod
                        {
                            CALLAZA_m_SetMessageBox(8);
                            vystup = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // True unless one of the branches above set it to false.
            return vystup;
        }

        /// <summary>
        /// Prints the declaration whose number is in CALLAZA_EOHLA@. The passed business object,
        /// not this instance, is handed to the printer, and any exception is shown to the user
        /// instead of being rethrown.
        /// </summary>
        public void CALLAZA_m_TlacHlasenia(Form callaza_a_sboForm, CALLAZA_Bussiness callaza_a_clsBussiness)
        {
            string callaza_f_sEOHLA;

            try
            {
                // The printer is created before the number is read, so a failure in either step
                // ends in the same message box.
                CALLAZA_TlacHlasenia callaza_f_TlacHlasenia = new CALLAZA_TlacHlasenia(callaza_a_clsBussiness);
                callaza_f_sEOHLA = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOHLA@").ToString();
                callaza_f_TlacHlasenia.CALLAZA_m_TlacHlasenie(callaza_f_sEOHLA);
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Loads add-on settings from the first row of the settings table into instance fields that
        /// later checks read. Every exception is swallowed, so fields assigned before a failure
        /// keep their new values and the rest keep their old ones.
        /// </summary>
        public void CALLAZA_m_GetAddOnSettings()
        {
            System.Data.DataTable dtNastavenia = null;

            try
            {
                // Extra rows are ignored; with no rows no field is changed.
                dtNastavenia = base.CALLAZA_m_GetNastavenia();
                if(dtNastavenia.Rows.Count > 0)
                {
                    // An empty DPP gives 0. CALLAZA_p_DPP is compared with the description length
                    // in CALLAZA_m_TestPOLU3.
                    if (dtNastavenia.Rows[0]["U_CALLAZA_DPP"].ToString() != "")
                        this.callaza_i_iDPP = base.CALLAZA_m_ParseInt(dtNastavenia.Rows[0]["U_CALLAZA_DPP"].ToString());
                    else
                        this.callaza_i_iDPP = 0;

                    // TYPD, ANP, KPCS, DO, DP and DOPR are stored as raw text without checks.
                    this.callaza_i_sTYPD = dtNastavenia.Rows[0]["U_CALLAZA_TYPD"].ToString();
                    this.callaza_i_sANP = dtNastavenia.Rows[0]["U_CALLAZA_ANP"].ToString();
                    // LPP is read through CALLAZA_m_ParseInt, so an empty or non-numeric value
                    // does not stop the later fields from loading.
                    this.callaza_i_iLPP = base.CALLAZA_m_ParseInt(dtNastavenia.Rows[0]["U_CALLAZA_LPP"].ToString());
                    this.callaza_i_sKPCS = dtNastavenia.Rows[0]["U_CALLAZA_KPCS"].ToString();
                    this._sDO = dtNastavenia.Rows[0]["U_CALLAZA_DO"].ToString();
                    this._sDP = dtNastavenia.Rows[0]["U_CALLAZA_DP"].ToString();
                    this._sDOPR = dtNastavenia.Rows[0]["U_CALLAZA_DOPR"].ToString();
                    // Only the exact text "Y" gives true; "y", "N" or an empty value give false.
                    this._bDRFH = (dtNastavenia.Rows[0]["U_CALLAZA_DRFH"].ToString() == "Y");
                    this._bORFH = (dtNastavenia.Rows[0]["U_CALLAZA_ORFH"].ToString() == "Y");
                }
            }
            catch
            {
                //nothing
            }
            finally
            {
                // The table is released on every path, including after a swallowed exception.
                base.CALLAZA_m_ReleaseDataTable(dtNastavenia);
            }
        }

        /// <summary>
        /// Returns the local currency recorded for declaration IHLA, falling back to the add-on's
        /// local currency when the query gives an empty value.
        /// </summary>
        public string CALLAZA_m_GetDocLocalCurrency(string callaza_a_sIHLA)
        {
            string vystup = "";
            string callaza_f_sSQL;

            try
            {
                callaza_f_sSQL = callaza_i_sSelectLocalCurrency.Replace("callaza_parameter", CALLAZA_m_SqlLiteral(callaza_a_sIHLA));
                vystup = CALLAZA_m_GetFirstValueFromRecord(callaza_f_sSQL);
                // Example: a query result of "" returns CALLAZA_p_LocalCurrency instead.
                if (vystup == "")
                {
                    vystup = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
                }
            }
            catch
            {
                //nothing
            }

            // When an exception is swallowed, the return is whatever vystup held at that point,
            // which is "" if the query itself failed.
            return vystup;
        }

        /// <summary>
        /// Counts records for the given old local currency, year and month, parsed from the first
        /// value of the query.
        /// </summary>
        public int CALLAZA_m_AddonRecordsSKKCount(string callaza_a_sLCOld, string callaza_a_sRok, string callaza_a_sMes)
        {
            int vystup = 0;
            string callaza_f_sSQL = "";

            try
            {
                // The placeholders are replaced in the order 1, 2, 3, each with its value passed
                // through CALLAZA_m_SqlLiteral.
                callaza_f_sSQL = callaza_i_sSelectAddonRecordsSKK.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_a_sLCOld));
                callaza_f_sSQL = callaza_f_sSQL.Replace("callaza_parameter2", CALLAZA_m_SqlLiteral(callaza_a_sRok));
                callaza_f_sSQL = callaza_f_sSQL.Replace("callaza_parameter3", CALLAZA_m_SqlLiteral(callaza_a_sMes));
                vystup = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(callaza_f_sSQL));
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return vystup;
        }
        #endregion

        #region Polozky
        #region Odoslane prijemky / dodavky
        /// <summary>
        /// Checks that the required item fields are filled and collects every missing one into a
        /// single message. It returns false after showing that message, or true when all checks
        /// pass.
        /// </summary>
        public bool CALLAZA_m_TestPOLU1(Form callaza_a_sboForm)
        {
            bool vystup = true;
            string callaza_f_CDOPR;
            string callaza_f_CKPOV;
            string callaza_f_NMC;
            string callaza_f_sMsg = "";

            try
            {
                //NMC
                callaza_f_NMC = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD").ToString();
                // The code field EKOD is checked with a plain empty string comparison, while most
                // other fields go through CALLAZA_m_EmptyItem.
                if (callaza_f_NMC == "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_01");
                    callaza_f_sMsg += callaza_i_sErrMsg;
                }

                //DO
                callaza_f_CDOPR = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOA").ToString();
                // The DO check fails only when both EDOA counts as empty and EDOB is "", so one
                // filled half is enough.
                if (CALLAZA_m_EmptyItem(callaza_f_CDOPR))
                {
                    if (CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOB").ToString() == "")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_03");
                        callaza_f_sMsg += callaza_i_sErrMsg;
                    }
                }

                //COSD
                callaza_f_CDOPR = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CCLST").ToString();
                // The callaza_f_CDOPR variable is reused for each field in turn; it only holds the
                // value of the field checked in that step.
                if (CALLAZA_m_EmptyItem(callaza_f_CDOPR))
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_04");
                    callaza_f_sMsg += callaza_i_sErrMsg;
                }

                //DP
                callaza_f_CDOPR = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CDP").ToString();
                if (CALLAZA_m_EmptyItem(callaza_f_CDOPR))
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_06");
                    callaza_f_sMsg += callaza_i_sErrMsg;
                }

                //DOPR
                callaza_f_CDOPR = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CDOPR").ToString();
                if (CALLAZA_m_EmptyItem(callaza_f_CDOPR))
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_07");
                    callaza_f_sMsg += callaza_i_sErrMsg;
                }

                //DATF
                if ((CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CCURR").ToString() != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency) && CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString() == "")
                {
                    // The date EDATF is required only when currency CCURR differs from the
                    // add-on's local currency; in local currency an empty date passes.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_08");
                    callaza_f_sMsg += callaza_i_sErrMsg;
                }

                

                // KPOV PRE INTRAIMP
                if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A")
                {
                    // KPOV is checked only while the global type is "A"; for any other value the
                    // field is not required.
                    callaza_f_CKPOV = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CKPOV").ToString();
                    if (CALLAZA_m_EmptyItem(callaza_f_CKPOV))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_09");
                        callaza_f_sMsg += callaza_i_sErrMsg;
                    }
                }

                // Example: EKOD and CDP empty gives the header text _10 followed by _01 and _06,
                // shown in one box, and a return of false.
                if (callaza_f_sMsg != "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_10");
                    // The header message goes in front of the collected texts, which are joined
                    // without separators.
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


        /// <summary>
        /// Checks the item against code lists valid for callaza_a_sPlatnostCiselnika. Each step
        /// runs only if the previous ones passed, so at most one message is shown and the first
        /// failure decides the result.
        /// </summary>
        public bool CALLAZA_m_TestPOLU2(Form callaza_a_sboForm, String callaza_a_sPlatnostCiselnika)
        {
            bool vystup = true;
            string callaza_f_sSQL = "";
            string callaza_f_MJ;
            string callaza_f_CDOPR;

            try
            {
                // The US culture is set first so that ConvertNumberSapToSql and ParseDecimal read
                // decimal separators the same way in every later step.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // A total value ESUMF of zero stops the check at once with message _01.
                if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMF").ToString())) == 0)
                {
                    vystup = false;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }

                //MJ - len sa skontroluje ci existuje v ciselniku a pokial je v ciselniku povinna tak obe musia byt vyplnene
                if (vystup == true)
                {
                    callaza_f_MJ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMJ").ToString();
                    // The unit and the quantity go together. Example: unit "KG" known and EMNOZ 0
                    // gives _03; unit empty and EMNOZ 5 gives _06; unit empty and EMNOZ 0 passes.
                    if (CALLAZA_m_EmptyItem(callaza_f_MJ, "MJ") == false)
                    {
                        // Only the exact text "0" from the existence query counts as an unknown
                        // unit; any other first value passes.
                        callaza_f_sSQL = callaza_i_sSelectExistsIOMJ.Replace("callaza_parameter(U_CALLAZA_KOD)", CALLAZA_m_SqlLiteral(callaza_f_MJ));
                        callaza_f_sSQL = callaza_f_sSQL.Replace("callaza_parameter(PlatnostCiselnika)", CALLAZA_m_SqlLiteral(callaza_a_sPlatnostCiselnika));

                        if (CALLAZA_m_GetFirstValueFromRecord(callaza_f_sSQL) == "0")
                        {
                            vystup = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        else
                        {
                           // With a known unit the quantity must be non-zero.
                           if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMNOZ").ToString())) == 0)
                            {
                                vystup = false;
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_03");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                    }
                    else
                    {
                       // With no unit a non-zero quantity is rejected.
                       if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMNOZ").ToString())) != 0)
                        {
                            vystup = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_06");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }

                }

                // JE DO - povinne pole napr. krajina pre odoslane prijemky
                if (vystup == true)
                {
                    // Both halves EDOA and EDOB are sent to one existence query, so they are
                    // checked as a pair against the code list.
                    callaza_f_CDOPR = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOA").ToString();
                    string callaza_f_CDOPR2 = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOB").ToString();
                    callaza_f_sSQL = callaza_i_sSelectExistsIODO.Replace("callaza_parameter(U_CALLAZA_KODA)", CALLAZA_m_SqlLiteral(callaza_f_CDOPR)).Replace("callaza_parameter(U_CALLAZA_KODB)", CALLAZA_m_SqlLiteral(callaza_f_CDOPR2));
                    callaza_f_sSQL = callaza_f_sSQL.Replace("callaza_parameter(PlatnostCiselnika)", CALLAZA_m_SqlLiteral(callaza_a_sPlatnostCiselnika));
                    // Message _04 is shown when the pair is not in the list for the given
                    // validity.
                    if (CALLAZA_m_GetFirstValueFromRecord(callaza_f_sSQL) == "0")
                    {
                        vystup = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_04");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }

              

                //NOMENKLATURA - povinne pole pre Odoslane prijemky / nie je povinne pre Obchod s tretimi krajinami
                if (vystup == true)
                {
                    // The nomenclature code EKOD is looked up in the list for the given validity.
                    callaza_f_CDOPR = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD").ToString();
                    callaza_f_sSQL = callaza_i_sSelectExistsIOVH.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_SqlLiteral(callaza_f_CDOPR));
                   callaza_f_sSQL = callaza_f_sSQL.Replace("callaza_parameter(PlatnostCiselnika)", CALLAZA_m_SqlLiteral(callaza_a_sPlatnostCiselnika));
                    if (CALLAZA_m_GetFirstValueFromRecord(callaza_f_sSQL) == "0")
                    {
                          // An unknown code fails only when the weight EHMOT is also zero; a known
                          // code skips the weight check here.
                          if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EHMOT").ToString())) == 0)
                        {
                            vystup = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_05");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }

            return vystup;
        }


        /// <summary>
        /// Checks the commodity code against the CZ or SK code list and warns on a unit mismatch or
        /// a long description. An unknown code is a hard failure; the two warnings let the user
        /// continue with Yes.
        /// </summary>
        public bool CALLAZA_m_TestPOLU3(Form callaza_a_sboForm, String callaza_a_sPlatnostCiselnika)
        {
            bool vystup = true;
            string callaza_f_sSQL = "";
            string callaza_f_NMC;
            string callaza_f_MJ, callaza_f_MJ_ciselnik;
            string callaza_f_text;

            try
            {
              
                callaza_f_NMC = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD").ToString();
              
                // CLCReq "CZ" picks the CZ templates; any other value, including empty, picks the
                // SK ones.
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                    callaza_f_sSQL = callaza_i_sSelectExistsIOCS_CZ.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_SqlLiteral(callaza_f_NMC));
                else
                    callaza_f_sSQL = callaza_i_sSelectExistsIOCS_SK.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_SqlLiteral(callaza_f_NMC));


                callaza_f_sSQL = callaza_f_sSQL.Replace("callaza_parameter(PlatnostCiselnika)", CALLAZA_m_SqlLiteral(callaza_a_sPlatnostCiselnika));

                // Only the exact text "0" marks the code as missing, which gives message _01 and
                // skips both warnings.
                if (CALLAZA_m_GetFirstValueFromRecord(callaza_f_sSQL) == "0")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_01");
                    vystup = false;
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }

                if (vystup == true)
                {
                    if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                        callaza_f_sSQL = callaza_i_sSelectExistsIOCS_MJ_CZ.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_SqlLiteral(callaza_f_NMC));
                    else
                        callaza_f_sSQL = callaza_i_sSelectExistsIOCS_MJ_SK.Replace("callaza_parameter(U_CALLAZA_NMC)", CALLAZA_m_SqlLiteral(callaza_f_NMC));

                    callaza_f_sSQL = callaza_f_sSQL.Replace("callaza_parameter(PlatnostCiselnika)", CALLAZA_m_SqlLiteral(callaza_a_sPlatnostCiselnika));
                    // The unit expected by the code list for this code and validity is read as
                    // text.
                    callaza_f_MJ_ciselnik = CALLAZA_m_GetFirstValueFromRecord(callaza_f_sSQL);
                    callaza_f_MJ = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMJ").ToString();
                    // The unit is compared as exact text, so "kg" and "KG" differ and the user is
                    // asked.
                    if (callaza_f_MJ != callaza_f_MJ_ciselnik)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_02");
                        // MessageBox returns 1 for the first button, so vystup stays true only
                        // when the user picks Yes.
                        vystup = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1;
                    }
                }

                if (vystup == true)
                {
                    callaza_f_text = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_TDSC").ToString();
                    // The limit is CALLAZA_p_DPP; with DPP 0 loaded from settings, every non-empty
                    // description triggers the warning.
                    if ((callaza_f_text).Length > CALLAZA_p_DPP)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_03");
                        // Example: with DPP 30, a 35-character description asks the user, and No
                        // ends the check with false.
                        vystup = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1;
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


        #endregion
    }
}
