/*
 * Runs the add-on's bulk stored procedures for a declaration (document-line import, cumulation,
 * de-cumulation, item check and reduction), shows their results in message boxes and clears the
 * declaration's lock flag afterwards. Each procedure name is "sp_" plus the prefix namespace, the
 * add-on code and a suffix. CALLAZA_m_RunSP turns an ArrayList of parameters into an EXEC
 * statement, runs it through a SAP Recordset and copies the rows into a DataTable.
 * CALLAZA_m_GenerateResultSP then reads the first cell of the first row as the status code and the
 * second cell as the message. Smaller helpers read or set per-user and per-declaration flags
 * through stored SQL templates with placeholder text, decide whether a notice page is opened, test
 * a year and month against a fixed cutoff, and join '|'-separated values into a comma list.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using CALLAZA.Base;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
		#region METHODS

			#region METHOD-D

        #region DOKLADY_POLOZKY

        /// <summary>
        /// Runs the bulk document-line import procedure, writes a per-row log file when the result
        /// carries an S_IDD2 column, and reports totals to the user. The declaration key is taken
        /// from callaza_i_alBulkImportPar2[0], so that list must hold at least one item, or the
        /// finally block fails with an index error.
        /// </summary>
        private void CALLAZA_m_ExecuteSP_DokladyPolozkyBulk()
        {
            // The lock is cleared before the totals message box and again in finally. It is
            // therefore released on every branch, including the plain success and error branches
            // that never clear it themselves.
            try
            {
                DataTable oTable;
                // The parameters come from callaza_i_alBulkImportPar1 and are quoted or written
                // bare by CALLAZA_m_RunSP according to their type.
                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP oSPResult = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DokladyPolozky", callaza_i_alBulkImportPar1);
                if (oSPResult.CALLAZA_p_IsError)
                {
                    // The code and message are joined with no separator. When the EXEC itself
                    // failed, the code is the fixed "CALLAZA_ERROR !!! " text set in
                    // CALLAZA_m_RunSP.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox((oSPResult.CALLAZA_p_ErrorCode + oSPResult.CALLAZA_p_ErrorMsg), 1, "", "", "");
                }
                else
                {
                    // CALLAZA_m_GenerateResultSP reads the first column of the first row as the
                    // status. A per-row result therefore gets here only when that cell is "0", and
                    // the same table then supplies the log rows.
                    oTable = oSPResult.CALLAZA_p_ResultTable;
                    // A log is written only for a non-empty result that has an S_IDD2 column. Any
                    // other successful result gets the plain _01 message in the else branch, and
                    // no file is created.
                    if ((oTable.Rows.Count > 0) && oTable.Columns.Contains("S_IDD2"))
                    {
                        // The reports directory path is joined directly to the file name with no
                        // separator, giving directory + "BULKIMPORT_" + date + "_" + time +
                        // ".log".
                        string sLogFile = callaza_i_clsAddOn.CALLAZA_p_ReportsDirectoryPath;
                        sLogFile += "BULKIMPORT";
                        sLogFile = sLogFile + "_" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                        sLogFile = sLogFile + "_" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentTimeForSQL();
                        sLogFile += ".log";

                        // Opens the file with append set to false, so a file of the same name is
                        // overwritten. It is written as UTF-8.
                        StreamWriter oLogFile = new StreamWriter(sLogFile, false, Encoding.UTF8);
                        oLogFile.WriteLine("This Log File  = " + sLogFile);
                        oLogFile.WriteLine("Add-on.Segment = " + callaza_i_clsAddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName + "." + callaza_i_clsAddOn.CALLAZA_p_AddOnName);
                        oLogFile.WriteLine("Company Name   = " + this.CALLAZA_p_SboCompany.CompanyName);
                        oLogFile.WriteLine("User SAP       = " + this.CALLAZA_p_SboCompany.UserName);
                        oLogFile.WriteLine("");
                        // The header line under the dashes is a language-table text looked up
                        // under this form's name.
                        oLogFile.WriteLine(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_DokladyPolozkyBulk_05"));
                        oLogFile.WriteLine("---------------------------------------------");

                        // iCountRec counts the rows that are written to the log. iCountErr counts
                        // those among them whose CALLAZA_ErrCode is not "0".
                        int iCountRec = 0;
                        int iCountErr = 0;
                        foreach (DataRow oRow in oTable.Rows)
                        {
                            // Rows whose CALLAZA_LogErrCode is "99" are skipped completely. They
                            // are neither numbered, logged nor counted in the totals.
                            if (oRow["CALLAZA_LogErrCode"].ToString() != "99")
                            {
                                iCountRec = iCountRec + 1;
                                // Each entry starts with fixed-width columns: the counter padded
                                // left to 4, S_CISD2 padded right to 12, S_LN padded right to 7,
                                // S_IDD2 padded left to 8, then " : ". The status that follows
                                // finishes the same line. For example, the third counted row
                                // starts with "   3 ".
                                oLogFile.Write(iCountRec.ToString().PadLeft(4) + " " + oRow["S_CISD2"].ToString().PadRight(12) + " " + oRow["S_LN"].ToString().PadRight(7) + " " + oRow["S_IDD2"].ToString().PadLeft(8) + " : ");
                                // ak je chyba
                                if (oRow["CALLAZA_ErrCode"].ToString() != "0")
                                {
                                    iCountErr = iCountErr + 1;
                                    // The error text is "key;suffix". The key is looked up in the
                                    // language table under the "CALLAZA_SP" form name. The suffix
                                    // is appended only when there is exactly one ';'. With two or
                                    // more, everything after the key is dropped.
                                    string[] sMsg = oRow["CALLAZA_ErrMsg"].ToString().Split(';');
                                    string sTmp = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", sMsg[0]);
                                    if (sMsg.Length == 2)
                                    {
                                        sTmp += sMsg[1];
                                    }
                                    oLogFile.WriteLine("* " + sTmp);
                                }
                                else
                                {
                                    oLogFile.WriteLine("OK");
                                }
                            }
                        }

                        // Picks the summary key. For example, 10 counted with 0 errors gives _02,
                        // and 10 with 3 errors gives _03. If every row was "99", iCountRec is 0,
                        // so both tests fail and _04 is used; all rows failing also gives _04.
                        if ((iCountRec > 0) && (iCountErr == 0))
                        {
                            callaza_i_sErrMsg = "CALLAZA_m_ExecuteSP_DokladyPolozkyBulk_02";
                        }
                        else if (iCountRec > iCountErr)
                        {
                            callaza_i_sErrMsg = "CALLAZA_m_ExecuteSP_DokladyPolozkyBulk_03";
                        }
                        else
                        {
                            callaza_i_sErrMsg = "CALLAZA_m_ExecuteSP_DokladyPolozkyBulk_04";
                        }
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_i_sErrMsg);
                        // %par1% becomes the count of logged rows and %par2% the rows without
                        // error. For 10 rows with 3 errors they become 10 and 7.
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", iCountRec.ToString());
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", (iCountRec - iCountErr).ToString());

                        // Odblokujem Hlasenie
                        CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkImportPar2[0].ToString(), false);

                        // The summary is shown before the log file is finished. The same text is
                        // then appended as the last line of the file.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                        // Appends the summary, flushes and closes the file, then shows a second
                        // message that gives the log path after a colon and a line break.
                        if (oLogFile != null)
                        {
                            oLogFile.WriteLine("---------------------------------------------");
                            oLogFile.WriteLine(callaza_i_sErrMsg);

                            oLogFile.Flush();
                            oLogFile.Close();
                            oLogFile.Dispose();
                            oLogFile = null;

                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_DokladyPolozkyBulk_06");
                            callaza_i_sErrMsg = callaza_i_sErrMsg + ":\r\n" + sLogFile;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            sLogFile = "";
                        }
                    }
                    else
                    {
                        // Reached when the procedure succeeded but returned no rows or no S_IDD2
                        // column.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_DokladyPolozkyBulk_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception oEx)
            {
                // Rethrowing still runs the finally block, so the lock is cleared even when the
                // procedure call or the file writing throws.
                throw oEx;
            }
            finally
            {
                // Odblokujem Hlasenie
                CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkImportPar2[0].ToString(), false);
            }
        }
        #endregion
        
        #region KUMULACIA_POLOZIEK_HLASENIA

        /// <summary>
        /// Runs bulk cumulation of declaration items. If that succeeds, or fails only with the
        /// tolerated code, it may also run the reduction procedure. The declaration key is
        /// callaza_i_alBulkKumulPar[0].
        /// </summary>
        private void CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk()
        {
            try
            {
                // bIsOKKum allows the reduction step to be considered. bIsError records that
                // cumulation reported any error, the tolerated one included. The pair selects
                // which message follows.
                bool bIsOKKum = false;
                bool bIsError = false;
                // Bulk kumulacia
                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP oSPResult = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KumulaciaPoloziekHlasenia", callaza_i_alBulkKumulPar);
                if (oSPResult.CALLAZA_p_IsError)
                {
                    bIsError = true;
                    // The error key sp_CALLAZA_IS_KumulaciaPoloziekHlasenia_03 is still reported,
                    // but it counts as a finished cumulation, so the reduction step runs anyway.
                    // This comparison is exact, so the procedure has to return exactly this key
                    // for the step to run.
                    if (oSPResult.CALLAZA_p_ErrorMsg == "sp_CALLAZA_IS_KumulaciaPoloziekHlasenia_03")
                    {
                        bIsOKKum = true;
                    }
                    // The cumulation error is shown even when it is the tolerated key. Later
                    // messages then replace or extend callaza_i_sErrMsg depending on bIsError.
                    callaza_i_sErrMsg = m_GetSPErrorMsg(oSPResult.CALLAZA_p_ErrorCode, oSPResult.CALLAZA_p_ErrorMsg, true);
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    bIsOKKum = true;
                }

                // Ak je kumulacia prebehla bez chyby pokr. spustim redukciu poloziek a dat s nulovymi kmenovymi dat.
                if (bIsOKKum)
                {
                    // Reads the item count for the declaration by putting the escaped key into the
                    // stored select text. A non-numeric or empty result depends on how
                    // CALLAZA_m_ParseInt treats it, and it must come out at or below p_LRH to skip
                    // the reduction.
                    string sPOCP = CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectPOCP.Replace("callaza_parameter", callaza_i_alBulkKumulPar[0].ToString().Replace("'", "''")));
                    // Reduction runs only when the required country code is "SK" and the parsed
                    // item count is strictly above p_LRH. For example, if p_LRH were 100, a count
                    // of 150 would run it and a count of 100 would not.
                    if ((this.CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "SK") && (CALLAZA_m_ParseInt(sPOCP) > this.p_LRH))
                    {
                        // The reduction procedure takes a single string parameter, the declaration
                        // key, so the call becomes EXEC ... 'key'.
                        ArrayList alTmp = new ArrayList();
                        alTmp.Add(callaza_i_alBulkKumulPar[0].ToString());
                        oSPResult = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_RedukciaHlaseniaX", alTmp);
                        if (oSPResult.CALLAZA_p_IsError)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk_01");
                            string sTmp = m_GetSPErrorMsg(oSPResult.CALLAZA_p_ErrorCode, oSPResult.CALLAZA_p_ErrorMsg, true);
                            // After the tolerated cumulation error, only the reduction error is
                            // shown. After a clean cumulation, the _01 text is followed by the
                            // reduction error on a new line.
                            if (bIsError)
                            {
                                callaza_i_sErrMsg = sTmp;
                            }
                            else
                            {
                                callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n" + sTmp;
                            }
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        else
                        {
                            // A successful reduction shows _03 when cumulation had reported the
                            // tolerated error, and _02 otherwise. In both cases %par1% is replaced
                            // by a line break.
                            if (bIsError)
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk_03");
                            }
                            else
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk_02");                        
                            }
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                            // Odblokujem Hlasenie
                            CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkKumulPar[0].ToString(), false);

                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                    else if (!bIsError)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk_01");
                        // Odblokujem Hlasenie
                        CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkKumulPar[0].ToString(), false);
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception oEx)
            {
                throw oEx;
            }
            finally
            {
                // Odblokujem Hlasenie
                CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkKumulPar[0].ToString(), false);
            }
        }

        /// <summary>
        /// Runs de-cumulation for the declaration in callaza_i_alBulkRozKumulPar[0]. On success it
        /// releases the lock before showing the result. On error the lock is released only in the
        /// finally block, after the message box is closed.
        /// </summary>
        private void CALLAZA_m_ExecuteSP_OdKumulaciaPoloziekHlaseniaBulk()
        {
            try
            {
                // The parameter list callaza_i_alBulkRozKumulPar is passed unchanged. Its first
                // item is also the key whose lock is cleared.
                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP oSPResult = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_OdKumulaciaPoloziekHlasenia", callaza_i_alBulkRozKumulPar);
                if (oSPResult.CALLAZA_p_IsError)
                {
                    // The final true argument to m_GetSPErrorMsg is the same one the other bulk
                    // methods pass. m_RedukujHlasenie passes false.
                    callaza_i_sErrMsg = m_GetSPErrorMsg(oSPResult.CALLAZA_p_ErrorCode, oSPResult.CALLAZA_p_ErrorMsg, true);
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    // Only the fixed key _01 is shown on success. The procedure's result rows are
                    // not read.
                    callaza_i_sErrMsg = "CALLAZA_m_ExecuteSP_OdKumulaciaPoloziekHlaseniaBulk_01";
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_i_sErrMsg);

                    // Odblokujem Hlasenie
                    CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkRozKumulPar[0].ToString(), false);

                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception oEx)
            {
                throw oEx;
            }
            finally
            {
                // Odblokujem Hlasenie
                CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkRozKumulPar[0].ToString(), false);
            }
        }
        #endregion

        #region KONTROLA_POLOZIEK
        /// <summary>
        /// Runs the item check for the declaration in callaza_i_alBulkTestPar1[0]. Each result row
        /// is a finding. The method shows a summary, clears the lock, and when there are findings
        /// opens the CALLAZA_FZHLA form and a CALLAZA_FDKON form filled with them. An exception
        /// also sets the CALLAZA_FZHLA auto-open flag before it is rethrown.
        /// </summary>
        private void CALLAZA_m_ExecuteSP_KontrolaPoloziekBulk()
        {
            try
            {
                // Vykonam SP pre bulkove vykonanie
                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP oSPResult = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KontrolaPoloziek", callaza_i_alBulkTestPar1);
                // On a procedure error no forms are opened, and the lock is cleared only in
                // finally.
                if (oSPResult.CALLAZA_p_IsError)
                {
                    callaza_i_sErrMsg = m_GetSPErrorMsg(oSPResult.CALLAZA_p_ErrorCode, oSPResult.CALLAZA_p_ErrorMsg, true);
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    // The _01 text always starts the message. A line is added when there are
                    // findings, or when there are none and the flag in callaza_i_alBulkTestPar2[0]
                    // is set.
                    callaza_i_sErrMsg = "CALLAZA_m_ExecuteSP_KontrolaPoloziekBulk_01";
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_i_sErrMsg);
                    
                    // callaza_i_alBulkTestPar2[0] must be a boxed bool, or this cast throws.
                    // Because of && it is evaluated only when there are no rows. When it is true,
                    // a clean check adds the extra _02 line.
                    if ((oSPResult.CALLAZA_p_ResultTable.Rows.Count == 0) && (bool)callaza_i_alBulkTestPar2[0])
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KontrolaPoloziekBulk_02");
                    }
                    else if(oSPResult.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KontrolaPoloziekBulk_03");
                    }
                    
                    // Odblokujem Hlasenie
                    CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkTestPar1[0].ToString(), false);

                    // The lock is already cleared here, so the declaration is released while the
                    // user reads the message and the forms open.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                    // Zobrazim formular so zoznamom chyb
                    if (oSPResult.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        // Sets the shared globals before the form is created: the auto-open flag,
                        // and an SQL condition fragment that limits T0.U_CALLAZA_OHLA to this
                        // declaration. Quotes in the key are doubled so it stays one string
                        // literal.
                        CALLAZA_GlobalVars.callaza_FZHLA_AutoOpen = true;
                        CALLAZA_GlobalVars.callaza_glo_sConditions = " AND T0.U_CALLAZA_OHLA='" + callaza_i_alBulkTestPar1[0].ToString().Replace("'", "''") + "'";
                        // Creates CALLAZA_FZHLA with this business object and true as the third
                        // argument. The CALLAZA_FDKON call below passes only two.
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZHLA", this, true);

                        // Replaces each S_POPCH code in the DataTable with its text from the
                        // language table under "CALLAZA_SP". This is done before the matrix is
                        // filled, so the form shows text rather than codes.
                        foreach (DataRow oRow in oSPResult.CALLAZA_p_ResultTable.Rows)
                        {
                            oRow["S_POPCH"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", oRow["S_POPCH"].ToString());
                        }

                        // The error form must be created first, because
                        // CALLAZA_GlobalVars.callaza_glo_FDKON is used as the fill target on the
                        // next line.
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKON", this);
                        // naplnim data z datatable do maticovych poloziek
                        this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_GlobalVars.callaza_glo_FDKON, "CALLAZA_MKON", oSPResult.CALLAZA_p_ResultTable);
                    }
                }
            }
            catch (Exception oEx)
            {
                // Ak bola chyba otvorim vzdy kvoli logovaniu poloziek
                CALLAZA_GlobalVars.callaza_FZHLA_AutoOpen = true;
                throw oEx;
            }
            finally
            {
                // Odblokujem Hlasenie
                CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkTestPar1[0].ToString(), false);
            }
        }
        #endregion

        #region H_P_L_O_Z_K_A
        /// <summary>
        /// Runs the reduction procedure for the given declaration key with a warning-style status
        /// bar message around it. It returns true only when the procedure reports no error. A
        /// reported error returns false after a message box, and exceptions are rethrown. The
        /// method never touches the lock flag.
        /// </summary>
        public bool m_RedukujHlasenie(string a_sOHLA)
        {
            bool bIsOk = false;
            try
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_RedukujHlasenie_01");
                CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                ArrayList alTmp = new ArrayList();
                alTmp.Add(a_sOHLA);

                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP oSPResult = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_RedukciaHlaseniaX", alTmp);
                if (oSPResult.CALLAZA_p_IsError)
                {
                    // Clears the status bar first so the earlier "running" text does not stay
                    // behind the error box.
                    CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                    callaza_i_sErrMsg = m_GetSPErrorMsg(oSPResult.CALLAZA_p_ErrorCode, oSPResult.CALLAZA_p_ErrorMsg, false);
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    bIsOk = true;
                    // On success the status bar shows the m_LoadX_01 text, not a text keyed to
                    // this method.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_LoadX_01");
                    CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                }
            }
            catch (Exception oEx)
            {
                throw oEx;
            }

            return bIsOk;
        }
        #endregion

        #region BLOKOVANIE_HLASENIA
        /// <summary>
        /// Nastavenie blokovania Hlasenia
        /// </summary>
        public void CALLAZA_m_BlokujHlasenie(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sKey, bool callaza_a_sBlokuj)
        {
            try
            {
                string sText = "";
                // Fills the callaza_i_sSelectUpdateBLK template. callaza_parameter1 becomes the
                // key with single quotes doubled, and callaza_parameter2 becomes "Y" to lock or
                // "N" to unlock.
                string sSQLAct = callaza_i_sSelectUpdateBLK.Replace("callaza_parameter1", callaza_a_sKey.Replace("'", "''"));
                sSQLAct = sSQLAct.Replace("callaza_parameter2", (callaza_a_sBlokuj ? "Y" : "N"));
                // The CALLAZA_EBLK form field is set only when the command succeeds and a form is
                // passed. Every call in this class passes null, so they change only the database.
                if (this.CALLAZA_m_ExecSQLCommand(sSQLAct, out sText))
                {
                    if (callaza_a_sboForm != null)
                    {
                        this.CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EBLK", (callaza_a_sBlokuj ? "Y" : "N"));
                    }
                }
            }
            catch (Exception oEx)
            {
                throw oEx;
            }
        }

        /// <summary>
        /// Overenie blokovania Hlasenia
        /// </summary>
        public bool CALLAZA_m_BlokovaneHlasenie(string callaza_a_sValue)
        {
            // Only the exact value "Y" counts as locked and shows the blocked message. Any other
            // value, such as "N" or lowercase "y", returns false without a message.
            bool bValue = true;
            if (callaza_a_sValue != "Y")
            {
                bValue = false;
            }
            else
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BlokovaneHlasenie_01");
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            return bValue;

        }

        /// <summary>
        /// Overenie blokovania Hlasenia
        /// </summary>
        public bool CALLAZA_m_IsBlokovaneHlasenie()
        {
            // Zistujem blokovanie Hlasenia
            bool bIsOK = false;
            try
            {
                // Returns true when the first value from the callaza_i_sSelectBLK query is
                // anything but the exact text "0". The query text is used as stored, with no
                // placeholders replaced.
                bIsOK = CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectBLK) != "0";
            }
            catch (Exception oEx)
            {
                throw oEx;
            }
            return bIsOK;
        }
        #endregion

        #region H_L_A_S_E_N_I_E_ W_W_W
        /// <summary>
        /// Overenie stavu spravy o kupone
        /// </summary>
        public bool CALLAZA_m_IsDisplayedMessage(int a_iMsg)
        {
            bool bIsOK = false;
            try
            {
                // Builds a per-user query: the current SAP user name with quotes doubled replaces
                // callaza_parameter1, and the message number replaces callaza_parameter2. Any
                // first value other than "0" counts as already shown.
                string sSQLAct = callaza_i_sSelectMsgDisp.Replace("callaza_parameter1", this.CALLAZA_p_SboCompany.UserName.Replace("'", "''"));
                sSQLAct = sSQLAct.Replace("callaza_parameter2", a_iMsg.ToString());
                bIsOK = CALLAZA_m_GetFirstValueFromRecord(sSQLAct) != "0";
            }
            catch (Exception oEx)
            {
                throw oEx;
            }
            return bIsOK;

        }

        /// <summary>
        /// Aktualizacia stavu spravy o kupone
        /// </summary>
        public void CALLAZA_m_UpdateDisplayedMessage(int a_iMsg)
        {
            try
            {
                // Uses the same two placeholders as CALLAZA_m_IsDisplayedMessage, so both address
                // the same user and message number.
                string sSQLAct = callaza_i_sSelectMsgDispUpdate.Replace("callaza_parameter1", this.CALLAZA_p_SboCompany.UserName.Replace("'", "''"));
                sSQLAct = sSQLAct.Replace("callaza_parameter2", a_iMsg.ToString());
                this.CALLAZA_m_ExecSQLCommand(sSQLAct);
            }
            catch (Exception oEx)
            {
                throw oEx;
            }
        }

        /// <summary>
        /// Decides whether to show a notice page and whether to ask the user to continue. Although
        /// a_bContinue is first set to a_bEnabled, every path that returns normally overwrites it.
        /// It ends up true only when the Yes/No question is shown and the first button is chosen;
        /// otherwise it is false.
        /// </summary>
        public void CALLAZA_m_ManageZjedHlas(bool a_bEnabled, bool a_bAsk, bool a_bWWW, out bool a_bContinue)
        {
            a_bContinue = a_bEnabled;
            try
            {
                // Message number 1 is used both to test the flag and to set it, so one stored flag
                // per user controls the page.
                int iMsg = 1;
                bool bIsDisplayed, bAsk, bShowWWW;
                // This assumes CALLAZA_m_GetCurrentDateForSQL(false) gives a yyyyMMdd string, so
                // dates compare as whole numbers. For example, 20150102 is greater than 20141231.
                int iDate = CALLAZA_m_ParseInt(CALLAZA_m_GetCurrentDateForSQL(false));
                // The flag is read before the cutoff test, even though it is used only before the
                // cutoff.
                bIsDisplayed = CALLAZA_m_IsDisplayedMessage(iMsg);
                if (a_bEnabled)
                {
                    // After the cutoff, neither the question nor the page is shown, so the
                    // informational _01 message is shown and a_bContinue becomes false. Before it,
                    // the question follows a_bAsk, and the page opens only when a_bWWW is set and
                    // the flag is unset.
                    if (iDate > 20141231)
                    {
                        bAsk = false;
                        bShowWWW = false;
                    }
                    else
                    {
                        bAsk = a_bAsk;
                        bShowWWW = a_bWWW && !bIsDisplayed;
                    }
                }
                else
                {
                    bAsk = false;
                    if (iDate > 20141231)
                    {
                        bShowWWW = false;
                    }
                    else
                    {
                        bShowWWW = a_bWWW && !bIsDisplayed;
                    }
                }

                // Tries one browser executable, and a second if the first fails to start. The flag
                // is set only after a successful start. If both fail, the error is swallowed and
                // the flag stays unset, so the page is tried again on the next call.
                if (bShowWWW)
                {
                    try
                    {
                        System.Diagnostics.Process.Start("msedge.exe", "http://addon-news.example");
                        CALLAZA_m_UpdateDisplayedMessage(iMsg);
                    }
                    catch
                    {
                        try
                        {
                            System.Diagnostics.Process.Start("iexplore.exe", "http://addon-news.example");
                            CALLAZA_m_UpdateDisplayedMessage(iMsg);
                        }
                        catch
                        {
                        }
                    }
                }

                if (bAsk)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ManageZjedHlas_02");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    // The SAP MessageBox returns the 1-based index of the chosen button, so 1
                    // means the first (Yes) button and continuing.
                    a_bContinue = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1;
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ManageZjedHlas_01");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    a_bContinue = false;
                }
            }
            catch (Exception oEx)
            {
                throw oEx;
            }
        }
        #endregion

        #region K_O_L_N_Y_ K_U_R_Z
        /// <summary>
        /// Manazment kolonky kurz
        /// </summary>
        public bool CALLAZA_m_ManageColnyKurz(string a_sRok, string a_sMes)
        {
            bool bIsOK = false;
            try
            {
                // Returns true for any year below the cutoff year, or for the cutoff year with a
                // month below 8. For example, month 7 of the cutoff year gives true, and month 8
                // or any later year gives false.
                int iRok = CALLAZA_m_ParseInt(a_sRok);
                int iMes = CALLAZA_m_ParseInt(a_sMes);
                if (iRok < 2016)
                {
                    bIsOK = true;
                }
                else if ((iRok == 2016) && (iMes < 8))
                {
                    bIsOK = true;
                }
            }
            catch (Exception oEx)
            {
                throw oEx;
            }
            return bIsOK;
        }
        #endregion

        #region RUN_STORED_PROCEDURE
        /// <summary>
        /// Verify if the stored procedure exist
        /// </summary>
        /// <param name="callaza_a_sNameSP"> Name of the stored procedure </param>
        /// <returns> Return true if the stored procedure is OK, if not return false </returns>
        private bool CALLAZA_m_VerifySP(string callaza_a_sNameSP)
        {
            bool bIsOK = false;
            CALLAZA.Base.DataSupply.CALLAZA_DataSupply oTable = null;
            try
            {
                // Looks in dbo.sysobjects for an object in the dbo schema with this name that is a
                // procedure. The name is placed inside both the N'...' literal and the brackets,
                // with quotes doubled.
                string sSQLSP = "select * from dbo.sysobjects where id = object_id(N'[dbo].[callaza_parameter]') and OBJECTPROPERTY(id, N'IsProcedure') = 1";
                sSQLSP = sSQLSP.Replace("callaza_parameter", callaza_a_sNameSP.Replace("'", "''"));
                oTable = this.CALLAZA_m_GetDataSupply(sSQLSP);
                if (oTable.CALLAZA_p_Rows.Count > 0)
                {
                    bIsOK = true;
                }
                else
                {
                    // When no row is found, the user sees a message with the procedure name in
                    // place of %par1% and the method returns false.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VerifySP_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sNameSP);
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception oEx)
            {
                // Every exception is rethrown as a new Exception carrying only the prefixed
                // message text.
                throw new Exception("CALLAZA_Bussiness :: VerifySP :: " + oEx.Message);
            }
            finally
            {
                if (oTable != null)
                {
                    // The data supply object is disposed on both the success and the failure path.
                    oTable.Dispose();
                }
            }
            return bIsOK;
        }

        /// <summary>
        /// Execute the stored procedure
        /// </summary>
        /// <param name="callaza_a_sNameSP"> Name of the stored procedure</param>
        /// <param name="callaza_a_alParams"> ArrayList containing the parameters of the procedure</param>
        private CALLAZA.Base.StoredProcs.CALLAZA_ResultSP CALLAZA_m_RunSP(string callaza_a_sNameSP, ArrayList callaza_a_alParams)
        {
            // Builds "EXEC name" followed by the parameter text. For example, the list ["K1", 5]
            // gives " 'K1', 5", so the statement is EXEC name 'K1', 5. An empty list leaves just
            // "EXEC name ".
            CALLAZA.Base.StoredProcs.CALLAZA_ResultSP oSPReturn = null;
            SAPbobsCOM.Recordset oRecordSet = null;
            Type oType = null;
            string sParams = " ";
            string sSep = "";
            string sTmp = string.Empty;
            try
            {
                oRecordSet = (SAPbobsCOM.Recordset)this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                int iCount = 0;
                int iCountTotal = callaza_a_alParams.Count;
                foreach (object item in callaza_a_alParams)
                {
                    iCount = iCount + 1;
                    oType = item.GetType();
                    // Every item except the last one is followed by ", ".
                    if (iCount == iCountTotal)
                    {
                        sSep = "";
                    }
                    else
                    {
                        sSep = ", ";
                    }
                    // Only String items (quoted, with quotes doubled) and Int32 items (written
                    // bare) add text. Items of any other type add neither a value nor a separator.
                    switch (oType.Name)
                    {
                        case "String":
                            sParams = sParams + "'" + item.ToString().Replace("'", "''") + "'" + sSep;
                            break;
                        case "Int32":
                            sParams = sParams + item.ToString() + sSep;
                            break;
                    }

                }

                callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();

                // Execute SP
                string sSQLAct = "EXEC " + callaza_a_sNameSP + sParams;
                // Any failure here, or earlier such as a null list or item, is caught below and
                // turned into an error result instead of an exception.
                oRecordSet.DoQuery(sSQLAct);

                // Save the ResultSet in a DataTable.
                DataTable dtResult = this.CALLAZA_m_GetDataTableFromRecordSet(oRecordSet);
                // The return code "0" is always passed, so CALLAZA_m_GenerateResultSP always reads
                // the status from the table.
                oSPReturn = this.CALLAZA_m_GenerateResultSP("0", dtResult);
            }
            catch (Exception oEx)
            {
                // The error result gets an empty DataTable, so callers that read Rows.Count get 0
                // rather than a null reference.
                oSPReturn = new CALLAZA.Base.StoredProcs.CALLAZA_ResultSP();
                // The error result leaves CALLAZA_p_IsError unset, so callers relying on IsError
                // depend on the default of CALLAZA_ResultSP.
                oSPReturn.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";
                sTmp = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_RunSP_02");
                // The message is the language text, then the procedure name in braces, a colon, a
                // new line and the exception text.
                oSPReturn.CALLAZA_p_ErrorMsg = sTmp + " {" + callaza_a_sNameSP + "} : " + Environment.NewLine + oEx.Message;
                oSPReturn.CALLAZA_p_ResultTable = new DataTable();
            }
            finally
            {
                if (oRecordSet != null)
                {
                    // The COM Recordset is released in finally, on both the success and the error
                    // path.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oRecordSet);
                    oRecordSet = null;
                }
            }
            return oSPReturn;
        }

        /// <summary>
        /// Generate a DataTable from SAP ResultSet
        /// </summary>
        /// <param name="callaza_a_SboRecordSet">SAP ResultSet</param>
        private DataTable CALLAZA_m_GetDataTableFromRecordSet(SAPbobsCOM.Recordset callaza_a_SboRecordSet)
        {
            // Every column is added by field name only, so all columns are string columns and each
            // value is stored as text.
            DataTable dtResult = new DataTable();
            SAPbobsCOM.Fields oFields = null;
            try
            {
                callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();

                oFields = callaza_a_SboRecordSet.Fields;
                foreach (SAPbobsCOM.Field oField in oFields)
                {
                    dtResult.Columns.Add(oField.Name);
                }
                // RecordCount is read once and the loop counts up to it after MoveFirst. With no
                // records the table keeps its columns but has no rows.
                if (callaza_a_SboRecordSet.RecordCount > 0)
                {
                    int iRecords = callaza_a_SboRecordSet.RecordCount;
                    callaza_a_SboRecordSet.MoveFirst();
                    for (int i = 0; i < iRecords; i++)
                    {
                        DataRow oRow = dtResult.NewRow();
                        string sTmp;
                        foreach (SAPbobsCOM.Field oField in oFields)
                        {
                            if (oField.Type == SAPbobsCOM.BoFieldTypes.db_Numeric)
                            {
                                // Numeric fields go through Convert.ToDecimal before ToString, so
                                // their text is that of a decimal formatted with the current
                                // culture.
                                sTmp = Convert.ToDecimal(oField.Value).ToString();
                            }
                            else
                            {
                                sTmp = oField.Value.ToString();
                            }
                            oRow[oField.Name] = sTmp;
                        }
                        dtResult.Rows.Add(oRow);
                        // Avance del recordset SAP
                        callaza_a_SboRecordSet.MoveNext();
                    }
                }
            }
            catch (Exception oEx)
            {
                // Rethrown as a new Exception with a prefix and the original message text.
                throw new Exception("CALLAZA_Bussiness :: GetDataTableFromRecordSet :: " + oEx.Message);
            }
            finally
            {
                //Liberar los objetos SAP.
                if (oFields != null)
                {
                    // Each field in the collection is released before the collection itself,
                    // including when the conversion failed.
                    foreach (SAPbobsCOM.Field oField in oFields)
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(oField);
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oFields);
                    oFields = null;
                }
            }

            return dtResult;
        }

        /// <summary>
        /// Create the return ResultSP object
        /// </summary>
        private CALLAZA.Base.StoredProcs.CALLAZA_ResultSP CALLAZA_m_GenerateResultSP(string callaza_a_sSboReturnCode, DataTable callaza_a_dtResult)
        {
            // The first row is read as (status, message). A row ("0", ...) means no error. A row
            // ("5", "text") gives IsError true, code "5" and message "text". An empty table counts
            // as no error.
            CALLAZA.Base.StoredProcs.CALLAZA_ResultSP oSPr = new CALLAZA.Base.StoredProcs.CALLAZA_ResultSP();
            oSPr.CALLAZA_p_SboReturnCode = callaza_a_sSboReturnCode;
            // With any return code other than "0", only the code and the table are set.
            // CALLAZA_m_RunSP always passes "0".
            if (callaza_a_sSboReturnCode == "0")
            {
                if (callaza_a_dtResult.Rows.Count != 0)
                {
                    oSPr.CALLAZA_p_ErrorCode = callaza_a_dtResult.Rows[0][0].ToString();
                    if (oSPr.CALLAZA_p_ErrorCode == "0")
                    {
                        oSPr.CALLAZA_p_IsError = false;
                    }
                    else
                    {
                        oSPr.CALLAZA_p_IsError = true;
                        oSPr.CALLAZA_p_ErrorMsg = callaza_a_dtResult.Rows[0][1].ToString();
                    }
                    // This flag is set to false only when there are rows. An empty table leaves it
                    // at the object's default.
                    oSPr.CALLAZA_p_IsResultTableNullRows = false;
                }
                else
                {
                    oSPr.CALLAZA_p_IsError = false;
                }

            }
            oSPr.CALLAZA_p_ResultTable = callaza_a_dtResult;

            return oSPr;
        }
        #endregion

        #region F_O_R_M_U_L_A_R_Z_Y_F_Z_P_O_B
        #region .....XpY.....
        /// <summary>
        /// Metoda pre naplnenie Hash　　tabulky x-mi parametrami y-mi hodnotami
        /// </summary>
        public string m_SetValueFZPOB(string a_sTmp, ref Hashtable a_htTmp)
        {
            // Clears the table, splits the text on '|', adds each non-empty part as a key with an
            // empty value, and then joins the keys with the other overload. For example, "A|B||C"
            // adds A, B and C. An empty input returns an empty string with the table cleared.
            string sResult = "";
            a_htTmp.Clear();
            try
            {
                if (a_sTmp != "")
                {
                    string[] sPol = a_sTmp.Split('|');
                    for (int i = 0; i < sPol.Length; i++)
                    {
                        if (sPol[i] != "")
                        {
                            // A duplicate part makes Hashtable.Add throw. The catch shows the
                            // message and returns an empty string, and the keys added before the
                            // duplicate stay in the table.
                            a_htTmp.Add(sPol[i], "");
                        }
                    }
                    sResult = m_SetValueFZPOB(a_htTmp);
                }
            }
            catch (Exception oEx)
            {
                this.CALLAZA_p_SboApplication.MessageBox(oEx.Message, 1, "", "", "");
            }
            return sResult;
        }

        /// <summary>
        /// Metoda pre naplnenie fomularovych poloziek x-mi parametrami y-mi hodnotami
        /// </summary>
        public string m_SetValueFZPOB(Hashtable a_htTmp)
        {
            // Joins the keys in the Hashtable's enumeration order, which need not match the order
            // in which they were added. Each key is followed by a comma and the last comma is
            // removed, so three keys give "A,B,C". An empty table gives an empty string.
            string sResult = "";
            try
            {
                string sText, sPos;
                if (a_htTmp.Count > 0)
                {
                    foreach (DictionaryEntry oEntry in a_htTmp)
                    {
                        sText = oEntry.Key.ToString();
                        sPos = sText + ",";
                        sResult = sResult + sPos;
                    }
                    if (sResult != "")
                    {
                        sResult = (sResult.Substring(0, sResult.Length - 1));
                    }
                }
            }
            catch (Exception oEx)
            {
                this.CALLAZA_p_SboApplication.MessageBox(oEx.Message, 1, "", "", "");
            }
            return sResult;
        }
        #endregion
        #endregion
			#endregion
		#endregion
    }
}
