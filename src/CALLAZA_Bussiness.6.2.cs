/*
 * Runs the add-on's stored procedures and report-locking SQL through the SBO DI API, and turns
 * their results into user messages and forms. Each procedure call goes through CALLAZA_m_RunSP. It
 * builds a CALL statement from an ArrayList of string and int arguments and copies the recordset
 * into a DataTable of strings. CALLAZA_m_GenerateResultSP then wraps that table, reading the first
 * cell as an error code. m_GetSPErrorMsg expands the encoded error text into translated messages.
 * Most methods share the instance field callaza_i_sErrMsg as a scratch message buffer, and SQL
 * templates held in fields have their callaza_parameter placeholders replaced before they run.
 */
using System;
using SAPbobsCOM;
using SAPbouiCOM;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.AddOnXml;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// The base class has the same simple name, so it is written with global:: to tell it apart
    /// from this class.
    /// </summary>
    public class CALLAZA_Bussiness : global::CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {

		// Vykoná SP pre hromadnú kontrolu položiek

		private void CALLAZA_m_ExecuteSP_KontrolaPoloziekBulk()
		{
            try
            {
                // Calls the item-check procedure with callaza_i_alBulkTestPar1. Its first element
                // is also the report key used for unlocking and in the form filter below, so that
                // list must hold at least one element, even for the finally block.
                CALLAZA_ResultSP callaza_l_clsResultSP = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KontrolaPoloziek", callaza_i_alBulkTestPar1);

                if (callaza_l_clsResultSP.CALLAZA_p_IsError)
                {
                    // With the prefix flag set, the decoded text starts with the main add-on name,
                    // a dot, this add-on's name and a colon.
                    callaza_i_sErrMsg = m_GetSPErrorMsg(callaza_l_clsResultSP.CALLAZA_p_ErrorCode, callaza_l_clsResultSP.CALLAZA_p_ErrorMsg, true);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    // The key is assigned first, then replaced by its translation for this add-on
                    // and form; the lines below append further translated lines with CRLF.
                    callaza_i_sErrMsg = "CALLAZA_m_ExecuteSP_KontrolaPoloziekBulk_01";
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_i_sErrMsg);

                    // An empty result produces the extra message only when the first flag in
                    // callaza_i_alBulkTestPar2 is set; with rows present the other message is
                    // always added.
                    if (callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows.Count == 0 && ((bool)callaza_i_alBulkTestPar2[0]))
                    {
                        callaza_i_sErrMsg += "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KontrolaPoloziekBulk_02");
                    }
                    else if (callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        callaza_i_sErrMsg += "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KontrolaPoloziekBulk_03");
                    }

                    // The report is unlocked with flag 'N' before the message box, and again in
                    // finally. So it ends unlocked whether the check found rows, returned an
                    // error, or threw; with a null form, only the database is updated.
                    CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkTestPar1[0].ToString(), false);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                    if (callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        // On findings, the global auto-open flag and a filter on U_CALLAZA_OHLA
                        // equal to the report key are set before CALLAZA_FZHLA is created. The key
                        // is appended without quotes.
                        CALLAZA_GlobalVars.callaza_FZHLA_AutoOpen = true;
                        CALLAZA_GlobalVars.callaza_glo_sConditions = " AND T0.U_CALLAZA_OHLA=" + callaza_i_alBulkTestPar1[0].ToString();
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZHLA", this, true);

                        // Each S_POPCH cell arrives as a message key and is overwritten in place
                        // by its CALLAZA_SP translation. This happens before the table fills the
                        // CALLAZA_MKON matrix of the CALLAZA_FDKON form, so the result table must
                        // have an S_POPCH column.
                        foreach (DataRow callaza_l_DR in callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows)
                            callaza_l_DR["S_POPCH"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_DR["S_POPCH"].ToString());

                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKON", this);
                        CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_GlobalVars.callaza_glo_FDKON, "CALLAZA_MKON", callaza_l_clsResultSP.CALLAZA_p_ResultTable);
                    }
                }
            }
            catch (Exception e)
            {
                // The auto-open flag is also set when the check fails, before the exception is
                // rethrown; the finally block still unlocks the report.
                CALLAZA_GlobalVars.callaza_FZHLA_AutoOpen = true;
                throw e;
            }
            finally
            {
                CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkTestPar1[0].ToString(), false);
            }
        }

		// Redukcia hlásenia

		public bool m_RedukujHlasenie(string a_sOHLA)
		{
			bool ret = false;
			
			try
			{
                // Shows a long warning in the status bar while the reduction procedure runs with
                // the report key as its only string argument. Returns true only when the result
                // carries no error.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_RedukujHlasenie_01");
                CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                ArrayList param = new ArrayList();
				param.Add(a_sOHLA);

				CALLAZA_ResultSP result = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_RedukciaHlaseniaX", param);

				if (result.CALLAZA_p_IsError)
				{
                    // On error, the pending status text is cleared before the decoded message is
                    // shown without the add-on prefix.
                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                    callaza_i_sErrMsg = m_GetSPErrorMsg(result.CALLAZA_p_ErrorCode, result.CALLAZA_p_ErrorMsg, false);
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				}
				else
				{
					ret = true;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_LoadX_01");
                    CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			return ret;
		}

		// Blokovanie hlasenia

		public void CALLAZA_m_BlokujHlasenie(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sKey, bool callaza_a_sBlokuj)
		{
			try
			{
				string callaza_l_sTmpMessage = "";
				// Fills the update template: parameter1 gets the key with single quotes doubled
				// (null becomes empty), and parameter2 gets 'Y' to lock or 'N' to unlock.
				string callaza_l_sTmpSelect = callaza_i_sSelectUpdateBLK.Replace("callaza_parameter1", (callaza_a_sKey ?? "").Replace("'", "''"));
				callaza_l_sTmpSelect = callaza_l_sTmpSelect.Replace("callaza_parameter2", (callaza_a_sBlokuj ? "Y" : "N"));
				// The form's CALLAZA_EBLK item mirrors the flag only when a form is given and the
				// command reports success.
				if (CALLAZA_m_ExecSQLCommand(callaza_l_sTmpSelect, ref callaza_l_sTmpMessage) == true)
					if (callaza_a_sboForm != null)
						CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EBLK", (callaza_a_sBlokuj ? "Y" : "N"));
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		// Blokovane hlasenie

		public bool CALLAZA_m_BlokovaneHlasenie(string callaza_a_sValue)
		{
			// Returns true and warns the user only for exactly "Y", case-sensitive; any other
			// value, null included, returns false with no message.
			bool ret = true;

			if (callaza_a_sValue != "Y")
			{
				ret = false;
			}
			else
			{
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BlokovaneHlasenie_01");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
			}

			return ret;
		}

		// Is Blokovane hlasenie

		public bool CALLAZA_m_IsBlokovaneHlasenie()
		{
			bool ret = false;

			try
			{
				// Only the string "0" counts as unlocked; any other first value, such as "1",
				// makes the report count as locked.
				string strIsBlk = CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectBLK);
				if (strIsBlk == "0")
					ret = false;
				else
					ret = true;
			}
			catch (Exception e)
			{
				throw e;
			}
			return ret;
		}

		// Is displayed message

		public bool CALLAZA_m_IsDisplayedMessage(int a_iMsg)
		{
			bool ret = false;

			try
			{
				// The check is keyed by the current SBO user name, with quotes doubled, and the
				// message id. A result of "0" means not yet shown, and anything else means shown.
				string callazaDisplayedMessage = callaza_i_sSelectMsgDisp.Replace("callaza_parameter1", (CALLAZA_p_SboCompany.UserName ?? "").Replace("'", "''"));
				callazaDisplayedMessage = callazaDisplayedMessage.Replace("callaza_parameter2", a_iMsg.ToString());
				string strIsMsgDisp = CALLAZA_m_GetFirstValueFromRecord(callazaDisplayedMessage);
				if (strIsMsgDisp == "0")
					ret = false;
				else
					ret = true;
			}
			catch (Exception e)
			{
				throw e;
			}
			return ret;
		}

		// Update displayed message

		public void CALLAZA_m_UpdateDisplayedMessage(int a_iMsg)
		{
			try
			{
				// Records the message as shown for the current user, using the same user and id
				// substitution as CALLAZA_m_IsDisplayedMessage.
				string callazaDisplayedMessage = callaza_i_sSelectMsgDispUpdate.Replace("callaza_parameter1", (CALLAZA_p_SboCompany.UserName ?? "").Replace("'", "''"));
				callazaDisplayedMessage = callazaDisplayedMessage.Replace("callaza_parameter2", a_iMsg.ToString());
				CALLAZA_m_ExecSQLCommand(callazaDisplayedMessage);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		// Slovensky zjednodusenie hlasenia

		public void CALLAZA_m_ManageZjedHlas(bool a_bEnabled, bool a_bAsk, bool a_bWWW, out bool a_bContinue)
		{
			// a_bContinue starts as a_bEnabled, but every path that finishes normally overwrites
			// it below.
			a_bContinue = a_bEnabled;
			try
			{
				
				// Id 1 is the key under which this notice's display is tracked per user.
				int iMsg = 1; // Message id

				bool callazaDisplayedMessage = CALLAZA_m_IsDisplayedMessage(iMsg);
				
				// The current date is turned into an integer and compared against the two
				// thresholds below.
				int iDnesnyDatInt = CALLAZA_m_ParseInt(CALLAZA_m_GetCurrentDateForSQL(false));
				bool bAsk;
				bool bShow;
				
				// After the later threshold, neither the question nor the web page appears. Up to
				// it, asking follows a_bAsk only when a_bEnabled is set. The page opens only when
				// a_bWWW is set and the user has not yet seen message 1; both earlier ranges apply
				// this same rule.
				if (a_bEnabled == true)
				{
					if (iDnesnyDatInt > 20141231)
					{
						bAsk = false;
						bShow = false;
					}
					else if (iDnesnyDatInt > 20131231)
					{
						bAsk = a_bAsk;
						if (a_bWWW && (callazaDisplayedMessage == false))
						{
							bShow = true;
						}
						else
						{
							bShow = false;
						}
					}
					else
					{
						bAsk = a_bAsk;
						if (a_bWWW && (callazaDisplayedMessage == false))
						{
							bShow = true;
						}
						else
						{
							bShow = false;
						}
					}

				}
				else
				{
					bAsk = false;
					if (iDnesnyDatInt > 20141231)
					{
						bShow = false;
					}
					else if (iDnesnyDatInt > 20131231)
					{
						if (a_bWWW && (callazaDisplayedMessage == false))
						{
							bShow = true;
						}
						else
						{
							bShow = false;
						}
					}
					else
					{
						if (a_bWWW && (callazaDisplayedMessage == false))
						{
							bShow = true;
						}
						else
						{
							bShow = false;
						}
					}
				}

				if (bShow)
				{
					try
					{
                        // The page is launched with a first executable and, if that throws, with a
                        // second. The message is recorded only after a launch succeeds, and a
                        // failure of both is swallowed so the dialog below still runs.
                        System.Diagnostics.Process.Start("msedge.exe", "http://sap.vendor.example");
                        CALLAZA_m_UpdateDisplayedMessage(iMsg);

                    }
					catch
					{
						try
						{
                            System.Diagnostics.Process.Start("iexplore.exe", "http://sap.vendor.example");
							CALLAZA_m_UpdateDisplayedMessage(iMsg);
						}
						catch
						{
						}
					}
				}

                // When asking, a two-button box sets a_bContinue true only for the first (Yes)
                // button. Otherwise an information box is shown and a_bContinue becomes false, so
                // a disabled call never continues.
                if (bAsk)
				{
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ManageZjedHlas_02");
					// %par1% in the translated question becomes a line break.
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
					a_bContinue = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1);
				}
				else
				{
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ManageZjedHlas_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					a_bContinue = false;
				}
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		// Slovenky kolny kurz

		public bool CALLAZA_m_ManageColnyKurz(string a_sRok, string a_sMes)
		{
			bool ret = false;
			try
			{

				// Both strings are parsed to integers. A year below the cut-off year returns true
				// whatever the month; in the cut-off year, only months below 8 return true; every
				// later period returns false.
				int iRok = CALLAZA_m_ParseInt(a_sRok);
				int iMes = CALLAZA_m_ParseInt(a_sMes);
				
				if (iRok < 2016)
				{
					ret = true;
				}
				else if (iRok == 2016 && iMes < 8)
				{
					ret = true;
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			return ret;
		}

		// Verify stored procedure

		private bool CALLAZA_m_VerifySP(string callaza_a_sNameSP)
		{
			bool ret = false;
			CALLAZA_DataSupply callaza_l_clsSupply = null;

			try
			{
				// Looks the procedure up among the current schema's objects, inserting the name
				// with single quotes doubled into the N'' literal.
				string callaza_l_sSelect = "SELECT * FROM SYS.OBJECTS WHERE SCHEMA_NAME=CURRENT_SCHEMA AND OBJECT_TYPE='PROCEDURE' AND OBJECT_NAME=N'callaza_parameter'";
				callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter", (callaza_a_sNameSP ?? "").Replace("'", "''"));
				callaza_l_clsSupply = CALLAZA_m_GetDataSupply(callaza_l_sSelect);
				// Any matching row means found. Otherwise the user sees a message naming the
				// missing procedure, and false is returned.
				if (callaza_l_clsSupply.CALLAZA_p_Rows.Count > 0)
				{
					ret = true;
				}
				else
				{
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VerifySP_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sNameSP);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				}
			}
			catch (Exception e)
			{
				// Errors are rethrown with a method prefix; the finally block still disposes the
				// data supply.
				throw new Exception("CALLAZA_Bussiness :: VerifySP :: " + e.Message);
			}
			finally
			{
				if (callaza_l_clsSupply != null)
					callaza_l_clsSupply.Dispose();
			}

			return ret;
		}

		// Run Stored Procedure

		private CALLAZA_ResultSP CALLAZA_m_RunSP(string callaza_a_sNameSP, ArrayList callaza_a_alParams)
		{
			CALLAZA_ResultSP callaza_l_clsResult = null;
			Recordset callaza_l_clsRecordSet = null;
			Type callaza_l_clsType = null;
			string callaza_l_sTmpParameters = "";
			string callaza_l_sTmpComma = "";

			try
			{
				// Builds the argument list: strings become quoted literals with single quotes
				// doubled, and Int32 values are written as digits. For example, ["A'B", 5] gives
				// 'A''B', 5; elements of other types add no text of their own.
				callaza_l_clsRecordSet = (Recordset)CALLAZA_p_AddOn.CALLAZA_p_SboCompany.GetBusinessObject(BoObjectTypes.BoRecordset);

				int callaza_l_iBeginI = 0;
				int callaza_l_iCountI = callaza_a_alParams.Count;
				foreach (object o in callaza_a_alParams)
				{
					callaza_l_iBeginI++;
					// A null element throws here, and the catch turns it into an error result.
					callaza_l_clsType = o.GetType();

					// The separator depends on position, so only the last element is written
					// without a trailing ", ".
					if (callaza_l_iBeginI == callaza_l_iCountI) callaza_l_sTmpComma = "";
					else callaza_l_sTmpComma = ", ";

					switch (callaza_l_clsType.Name)
					{
						case "String":
							callaza_l_sTmpParameters = callaza_l_sTmpParameters + "'" + o.ToString().Replace("'", "''") + "'" + callaza_l_sTmpComma;
							break;
						case "Int32":
							callaza_l_sTmpParameters = callaza_l_sTmpParameters + o.ToString() + callaza_l_sTmpComma;
							break;
					}
				}

                callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();
                // The name is double-quoted, e.g. CALL "sp_X" ('A', 5); an empty list gives CALL
                // "sp_X" ().
                string callaza_l_sSQL = "CALL \"" + callaza_a_sNameSP + "\" (" + callaza_l_sTmpParameters + ")";
				callaza_l_clsRecordSet.DoQuery(callaza_l_sSQL);
				DataTable callaza_l_dtResult = CALLAZA_m_GetDataTableFromRecordSet(callaza_l_clsRecordSet);
				// A completed query always gets return code "0", so success or error depends only
				// on the first row of the returned table.
				callaza_l_clsResult = CALLAZA_m_GenerateResultSP("0", callaza_l_dtResult);
			}
			catch (Exception e)
			{
				// Exceptions do not reach the caller. They become a result with a fixed error
				// code, a translated text naming the procedure plus the exception message, and an
				// empty table.
				callaza_l_clsResult = new CALLAZA_ResultSP();
				callaza_l_clsResult.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_RunSP_02");
                callaza_l_clsResult.CALLAZA_p_ErrorMsg = callaza_i_sErrMsg + " {" + callaza_a_sNameSP + "} : \r\n" + e.Message;
                callaza_l_clsResult.CALLAZA_p_ResultTable = new DataTable();
			}
			finally
			{
				if (callaza_l_clsRecordSet != null)
				{
					// The COM recordset is released whether the call succeeded or failed.
					System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_clsRecordSet);
					callaza_l_clsRecordSet = null;
				}
			}

			return callaza_l_clsResult;
		}

		// Get DataTable From RecordSet Object

		private DataTable CALLAZA_m_GetDataTableFromRecordSet(Recordset callaza_a_SboRecordSet)
		{
			// Each field becomes a column of the same name, and every value is stored as text.
			// Float fields go through decimal first, so they are formatted by Decimal.ToString
			// under the current culture.
			DataTable callaza_l_dtTable = new DataTable();
			Fields callaza_l_clsFields = null;

			try
			{
                callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();

				callaza_l_clsFields = callaza_a_SboRecordSet.Fields;

				foreach (Field callaza_l_clsField in callaza_l_clsFields)
				{
					callaza_l_dtTable.Columns.Add(callaza_l_clsField.Name);
				}

				// Rows are read by record count, starting at MoveFirst and advancing with
				// MoveNext; an empty recordset yields a table with columns but no rows.
				int iCountRS = callaza_a_SboRecordSet.RecordCount;
				if (iCountRS > 0)
				{
					callaza_a_SboRecordSet.MoveFirst();


					DataRow callaza_l_dataRow;
					for (int callaza_l_iRecord = 0; callaza_l_iRecord < iCountRS; callaza_l_iRecord++)
					{
                        callaza_l_dataRow = callaza_l_dtTable.NewRow();
                        foreach (Field callaza_l_clsField in callaza_l_clsFields)
						{
                            if (callaza_l_clsField.Type == BoFieldTypes.db_Float)
                            {
								callaza_l_dataRow[callaza_l_clsField.Name] = Convert.ToDecimal(callaza_l_clsField.Value).ToString();
                                
							}
							else
							{

								callaza_l_dataRow[callaza_l_clsField.Name] = callaza_l_clsField.Value.ToString();
							}


						}

						callaza_l_dtTable.Rows.Add(callaza_l_dataRow);

						callaza_a_SboRecordSet.MoveNext();
					}
				}
			}
			catch (Exception e)
			{
				throw new Exception("CALLAZA_Bussiness :: GetDataTableFromRecordSet :: " + e.Message);
			}
			finally
			{
				if (callaza_l_clsFields != null)
				{
					// Every Field COM object and the Fields collection are released after the
					// copy, even when it fails.
					foreach (Field o in callaza_l_clsFields)
					{
						System.Runtime.InteropServices.Marshal.ReleaseComObject(o);
					}
					System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_clsFields);
					callaza_l_clsFields = null;
				}
			}

			return callaza_l_dtTable;
		}

		// Generate New CALLAZA_ResultSP

		private CALLAZA_ResultSP CALLAZA_m_GenerateResultSP(string callaza_a_sSboReturnCode, DataTable callaza_a_dtResult)
		{
			// The first cell is the error code: "0" means success, and anything else marks an
			// error whose text is the second cell. For example, a row ("-5", "sp_CALLAZA_X|%1abc")
			// gives IsError true with that message. An empty table means no error.
			CALLAZA_ResultSP callaza_l_clsResult = new CALLAZA_ResultSP();
			callaza_l_clsResult.CALLAZA_p_SboReturnCode = callaza_a_sSboReturnCode;
			if (callaza_a_sSboReturnCode == "0")
			{
				if (callaza_a_dtResult.Rows.Count != 0)
				{
					callaza_l_clsResult.CALLAZA_p_ErrorCode = callaza_a_dtResult.Rows[0][0].ToString();
					if (callaza_l_clsResult.CALLAZA_p_ErrorCode == "0")
					{
						callaza_l_clsResult.CALLAZA_p_IsError = false;
					}
					else
					{
						callaza_l_clsResult.CALLAZA_p_IsError = true;
						callaza_l_clsResult.CALLAZA_p_ErrorMsg = callaza_a_dtResult.Rows[0][1].ToString();
					}
					// IsResultTableNullRows is set to false only when rows exist; with no rows it
					// keeps its initial value.
					callaza_l_clsResult.CALLAZA_p_IsResultTableNullRows = false;
				}
				else
				{
					callaza_l_clsResult.CALLAZA_p_IsError = false;
				}
			}
			// The table is attached for any return code, but error fields are filled only for "0".
			callaza_l_clsResult.CALLAZA_p_ResultTable = callaza_a_dtResult;
			return callaza_l_clsResult;
		}

		// Set Value To ZFPOB HashTable

		public string m_SetValueFZPOB(string a_sTmp, ref Hashtable a_htTmp)
		{
			string sFZPOB = "";

			// Clears the table even for empty input, then adds each non-empty '|'-separated part
			// as a key. A repeated part makes Hashtable.Add throw, which is shown and returns an
			// empty string; "a|b|a" gives "".
			a_htTmp.Clear();
			try
			{
				if (a_sTmp != "")
				{
					string[] arrTmp = a_sTmp.Split('|');
					for (int i = 0; i < arrTmp.Length; i++)
					{
						if (arrTmp[i] != "")
							a_htTmp.Add(arrTmp[i], "");
					}
					sFZPOB = m_SetValueFZPOB(a_htTmp);
				}
			}
			catch (Exception e)
			{
				CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
			}

			return sFZPOB;
		}

		// Set Value To ZFPOB HashTable

		public string m_SetValueFZPOB(Hashtable a_htTmp)
		{
			string sFZPOB = "";

			try
			{
				if (a_htTmp.Count > 0)
				{
					string sTmp;
					// Keys are joined in hashtable order, not input order, and the final comma is
					// cut; keys a and b give "a,b" or "b,a".
					foreach (DictionaryEntry d in a_htTmp)
					{
						sTmp = d.Key.ToString();
						sTmp = sTmp + ",";
						sFZPOB = sFZPOB + sTmp;
					}
					if (sFZPOB != "") sFZPOB = sFZPOB.Substring(0, (sFZPOB.Length - 1));
				}
			}
			catch (Exception e)
			{
				CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
			}

			return sFZPOB;
		}

		// Get SP Error Message

		public string m_GetSPErrorMsg(string a_sResultSP_ErrorCode, string a_sResultSP_ErrorMsg, bool a_bPrefix)
		{
			string callaza_l_sMsg = "";
            // The prefix is the main add-on name, a dot, this add-on's name and ": ".
            string callaza_l_sPrefix = CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName + "." + CALLAZA_p_AddOn.CALLAZA_p_AddOnName + ": ";

			try
			{
				if (!a_bPrefix) callaza_l_sPrefix = "";

				// The message is a "||"-separated list of items, each a "|"-separated list of
				// tokens. Tokens starting with "sp_CALLAZA_" are replaced by a translated text,
				// tokens such as "%1abc" substitute "abc" for "%par1%" in the text built so far,
				// and any other token is copied as it is.
				string[] callaza_l_arrMsg = a_sResultSP_ErrorMsg.Split(new string[] { "||" },StringSplitOptions.RemoveEmptyEntries);
				string callaza_l_sMsg2 = "";
				string callaza_l_sTmp = "";
				string callaza_l_sTplMsg = "";

				foreach (string callaza_l_sItemMsg in callaza_l_arrMsg)
				{
					callaza_l_sTplMsg = "";
					string[] callaza_l_arrItemMsg = callaza_l_sItemMsg.Split('|');

					for (int i = 0; i < callaza_l_arrItemMsg.Length; i++)
					{
						callaza_l_sTmp = "";
						string callaza_l_sCallazaTmp = callaza_l_arrItemMsg[i];

						if (callaza_l_sCallazaTmp.StartsWith("sp_CALLAZA_"))
						{
                            callaza_l_sTmp = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sCallazaTmp);
						}
						else if (callaza_l_sCallazaTmp.StartsWith("%"))
						{
							// The character after % picks the placeholder and the rest is the
							// value, so "%2xy" turns "%par2%" into "xy". It only affects text
							// earlier in the same item, and a bare "%" throws into the fallback.
							string callaza_l_sPar = "%par" + callaza_l_sCallazaTmp[1].ToString() + "%";
							string sToReplace = callaza_l_sCallazaTmp.Substring(2);
							callaza_l_sTplMsg = callaza_l_sTplMsg.Replace(callaza_l_sPar, sToReplace);
						}
						else
						{
							callaza_l_sTmp = callaza_l_sCallazaTmp;
						}

						// The %-branch applies the substitution to the template in place and
						// leaves nothing further to append.
						callaza_l_sTplMsg = callaza_l_sTplMsg + callaza_l_sTmp;
					}

					// Decoded items are concatenated with no separator between them.
					callaza_l_sMsg2 = callaza_l_sMsg2 + callaza_l_sTplMsg;
				}

				callaza_l_sMsg = callaza_l_sPrefix + callaza_l_sMsg2;
			}
			catch
			{
				// Any decoding failure falls back to the prefix, the error code, a space and the
				// raw message.
				callaza_l_sMsg = callaza_l_sPrefix + a_sResultSP_ErrorCode + " " + a_sResultSP_ErrorMsg;
			}

			return callaza_l_sMsg;
		}

		// Verify if user column exists

		public bool m_ExistsUserColumn(string a_sTable, string a_sColumn)
		{
			bool ret = false;

			try
			{
				// Counts entries in the user-field catalog CUFD for the table and alias, both with
				// quotes doubled; only a result of exactly "1" returns true.
				string callazaSQL = "SELECT COUNT(*) FROM \"CUFD\" WHERE \"TableID\"='callaza_parameter(table)' AND \"AliasID\"='callaza_parameter(column)'";
				callazaSQL = callazaSQL.Replace("callaza_parameter(table)", (a_sTable ?? "").Replace("'", "''"));
				callazaSQL = callazaSQL.Replace("callaza_parameter(column)", (a_sColumn ?? "").Replace("'", "''"));

				ret = (CALLAZA_m_GetFirstValueFromRecord(callazaSQL) == "1");
			}
			catch (Exception e)
			{
				throw e;
			}
			return ret;
		}
	}
}
