/*
 * Runs the add-on's stored procedures for bulk import, item combining, its reversal, item checks
 * and report reduction, and keeps a per-report lock flag and a few per-user and period checks.
 * Every procedure call goes through CALLAZA_m_RunSP, which builds a CALL statement from an
 * ArrayList of arguments and returns a CALLAZA_ResultSP holding either a result table or an error
 * code and message. The bulk methods take their inputs from instance ArrayList fields and build
 * the text they show in the shared field callaza_i_sErrMsg. Each bulk method passes the first
 * element of one of its lists to CALLAZA_m_BlokujHlasenie in its finally block, so the lock flag
 * is set to N even when the procedure fails or throws. Shown texts are looked up by key through
 * CALLAZA_Lang, and %par1% or %par2% placeholders are filled afterwards.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using CALLAZA.Base;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.StoredProcs;
using CALLAZA.INTRASTAT;
using SAPbobsCOM;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;

namespace CALLAZA.INTRASTAT
{
	public partial class CALLAZA_Bussiness : global::CALLAZA.Base.Bussiness.CALLAZA_Bussiness
	{
		/// <summary>
		/// Runs the bulk document-line import, writes a per-line log file and reports the counts.
		/// The report named by the first element of callaza_i_alBulkImportPar2 is unlocked in the
		/// finally block, whatever the outcome.
		/// </summary>
		private void CALLAZA_m_ExecuteSP_DokladyPolozkyBulk()
		{
			try
			{
				DataTable dt = null;
				// The procedure name is sp_ plus the namespace prefix, the add-on code and a
				// suffix, with callaza_i_alBulkImportPar1 as its arguments; a failed call comes
				// back as an error result rather than an exception, so this branch is the normal
				// failure path.
				CALLAZA_ResultSP resultSP = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DokladyPolozky", callaza_i_alBulkImportPar1);
				if (resultSP.CALLAZA_p_IsError)
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(resultSP.CALLAZA_p_ErrorCode + resultSP.CALLAZA_p_ErrorMsg);
				}
				else
				{
					dt = resultSP.CALLAZA_p_ResultTable;
					// Without rows, or without an S_IDD2 column, no log is written and message _01
					// is shown; the lock is still cleared by the finally block.
					if (dt.Rows.Count > 0 && dt.Columns.Contains("S_IDD2"))
					{
						// Directory, prefix, date and time are joined with no separator added, so
						// the log lands inside the reports directory only when that path already
						// ends with one.
						string filePath = callaza_i_clsAddOn.CALLAZA_p_ReportsDirectoryPath;
						filePath += "BULKIMPORT";
						filePath += "_" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
						filePath += "_" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentTimeForSQL();
						filePath += ".log";
						// The append argument is false, so an existing file of the same name is
						// overwritten.
						StreamWriter sw = new StreamWriter(filePath, false, Encoding.UTF8);
						sw.WriteLine("This Log File  = " + filePath);
						sw.WriteLine("Add-on.Segment = " + callaza_i_clsAddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName + "." + callaza_i_clsAddOn.CALLAZA_p_AddOnName);
						sw.WriteLine("Company Name   = " + CALLAZA_p_SboCompany.CompanyName);
						sw.WriteLine("User SAP       = " + CALLAZA_p_SboCompany.UserName);
						sw.WriteLine("");
						sw.WriteLine(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_DokladyPolozkyBulk_05"));
						sw.WriteLine("---------------------------------------------");
						int idx = 0;
						int idx2 = 0;
						// Rows whose CALLAZA_LogErrCode is "99" are left out of both the log and
						// the counts; idx numbers the logged rows and idx2 counts those whose
						// CALLAZA_ErrCode is not "0".
						foreach (DataRow dr in dt.Rows)
						{
							if (dr["CALLAZA_LogErrCode"].ToString() != "99")
							{
								idx++;
								// Each line holds the running number padded to 4, S_CISD2 to 12,
								// S_LN to 7 and S_IDD2 right-aligned to 8, then either OK or an
								// asterisk and the translated error.
								sw.Write(idx.ToString().PadLeft(4) + " " + dr["S_CISD2"].ToString().PadRight(12) + " " + dr["S_LN"].ToString().PadRight(7) + " " + dr["S_IDD2"].ToString().PadLeft(8) + " : ");
								if (dr["CALLAZA_ErrCode"].ToString() != "0")
								{
									idx2++;
									// CALLAZA_ErrMsg holds a message key, optionally followed by
									// one ';' and extra text; the key is translated from the
									// CALLAZA_SP group, and the extra text is appended only when
									// the split gives exactly two parts, so "KEY;X" prints the
									// translation of KEY followed by X.
									string[] lo = dr["CALLAZA_ErrMsg"].ToString().Split(';');
									string c = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", lo[0]);
									if (lo.Length == 2)
									{
										c += lo[1];
									}
									sw.WriteLine("* " + c);
								}
								else
								{
									sw.WriteLine("OK");
								}
							}
						}
						// All logged rows OK gives _02, some OK gives _03, and none OK gives _04,
						// which also covers every row being skipped as "99". Example: 10 logged
						// rows with 3 failures picks _03, then %par1% becomes 10 and %par2%
						// becomes 7.
						if (idx > 0 && idx2 == 0)
						{
							callaza_i_sErrMsg = "CALLAZA_m_ExecuteSP_DokladyPolozkyBulk_02";
						}
						else if (idx > idx2)
						{
							callaza_i_sErrMsg = "CALLAZA_m_ExecuteSP_DokladyPolozkyBulk_03";
						}
						else
						{
							callaza_i_sErrMsg = "CALLAZA_m_ExecuteSP_DokladyPolozkyBulk_04";
						}
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_i_sErrMsg);
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", idx.ToString());
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", (idx - idx2).ToString());
						// The lock is cleared before the message box, so it is already released
						// while the box waits; the finally block clears it again.
						CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkImportPar2[0].ToString(), false);
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
						if (sw != null)
						{
							sw.WriteLine("---------------------------------------------");
							sw.WriteLine(callaza_i_sErrMsg);
							sw.Flush();
							sw.Close();
							sw.Dispose();
							sw = null;
							// After the summary is written and the file closed, a second box shows
							// message _06 followed by the log path.
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_DokladyPolozkyBulk_06");
							callaza_i_sErrMsg += ":\r\n" + filePath;
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
							filePath = "";
						}
					}
					else
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_DokladyPolozkyBulk_01");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
					}
				}
			}
			catch (Exception ex)
			{
				// This runs on a worker thread, where a rethrown exception would end the whole
				// process; the error is shown in a message box instead.
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
			}
			finally
			{
				CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkImportPar2[0].ToString(), false);
			}
		}

		/// <summary>
		/// Runs item combining for a report. Error message _03 from the procedure still allows the
		/// reduction step to follow. For SK, the reduction procedure runs only when the value from
		/// callaza_i_sSelectPOCP exceeds p_LRH.
		/// </summary>
		private void CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk()
		{
			try
			{
				bool boCanKumulation = false;
				bool boWasError = false;
				// Success, or a failure whose message is exactly the key
				// sp_CALLAZA_IS_KumulaciaPoloziekHlasenia_03, lets the reduction check run; any
				// other failure stops after showing its message.
				CALLAZA_ResultSP resultSP = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KumulaciaPoloziekHlasenia", callaza_i_alBulkKumulPar);
				if (resultSP.CALLAZA_p_IsError)
				{
					boWasError = true;
					if (resultSP.CALLAZA_p_ErrorMsg == "sp_CALLAZA_IS_KumulaciaPoloziekHlasenia_03")
					{
						boCanKumulation = true;
					}
					// boWasError stays true after a _03 failure and changes which texts are shown
					// later.
					callaza_i_sErrMsg = m_GetSPErrorMsg(resultSP.CALLAZA_p_ErrorCode, resultSP.CALLAZA_p_ErrorMsg, true);
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
				}
				else
				{
					boCanKumulation = true;
				}
				if (boCanKumulation)
				{
					// The report key, with single quotes doubled, replaces callaza_parameter in
					// the callaza_i_sSelectPOCP query, and the first value of its result is read
					// as text.
					string stemp = CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectPOCP.Replace("callaza_parameter", callaza_i_alBulkKumulPar[0].ToString().Replace("'", "''")));
					// Example: with CALLAZA_p_CLCReq "SK", a value of 120 and p_LRH 100, the
					// reduction procedure runs with the report key as its only argument; at 100 or
					// less, or for any other code, it does not.
					if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "SK" && CALLAZA_m_ParseInt(stemp) > p_LRH)
					{
						ArrayList alSPParams = new ArrayList();
						alSPParams.Add(callaza_i_alBulkKumulPar[0].ToString());
						resultSP = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_RedukciaHlaseniaX", alSPParams);
						if (resultSP.CALLAZA_p_IsError)
						{
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk_01");
							string sSPError = m_GetSPErrorMsg(resultSP.CALLAZA_p_ErrorCode, resultSP.CALLAZA_p_ErrorMsg, true);
							// After an earlier _03 failure only the reduction error is shown;
							// otherwise message _01 comes first and the reduction error follows on
							// a new line.
							if (boWasError)
							{
								callaza_i_sErrMsg = sSPError;
							}
							else
							{
								callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n" + sSPError;
							}
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
						}
						else
						{
							// On success the text is _03 after an earlier failure and _02
							// otherwise, with %par1% turned into a line break.
							if (boWasError)
							{
								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk_03");
							}
							else
							{
								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk_02");
							}
							callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
							CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkKumulPar[0].ToString(), false);
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
						}
					}
					else
					{
						// Without reduction, message _01 is shown only when combining succeeded;
						// after a _03 failure the box already shown is the only one.
						if (!boWasError)
						{
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk_01");
							CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkKumulPar[0].ToString(), false);
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
						}
					}
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
			}
			finally
			{
				CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkKumulPar[0].ToString(), false);
			}
		}

		/// <summary>
		/// Reverses item combining for the report named by callaza_i_alBulkRozKumulPar[0]: an error
		/// shows the procedure's message, success shows message _01, and the lock is cleared on
		/// success and again in finally.
		/// </summary>
		private void CALLAZA_m_ExecuteSP_OdKumulaciaPoloziekHlaseniaBulk()
		{
			try
			{
				CALLAZA_ResultSP resultSP = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_OdKumulaciaPoloziekHlasenia", callaza_i_alBulkRozKumulPar);
				if (resultSP.CALLAZA_p_IsError)
				{
					callaza_i_sErrMsg = m_GetSPErrorMsg(resultSP.CALLAZA_p_ErrorCode, resultSP.CALLAZA_p_ErrorMsg, true);
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
				}
				else
				{
					callaza_i_sErrMsg = "CALLAZA_m_ExecuteSP_OdKumulaciaPoloziekHlaseniaBulk_01";
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_i_sErrMsg);
					CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkRozKumulPar[0].ToString(), false);
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
			}
			finally
			{
				CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkRozKumulPar[0].ToString(), false);
			}
		}

		/// <summary>
		/// Runs the item check. An empty result adds message _02 only when the flag in
		/// callaza_i_alBulkTestPar2[0] is true. When rows come back, the report form opens filtered
		/// to the report, and the check results open in a second form.
		/// </summary>
		private void CALLAZA_m_ExecuteSP_KontrolaPoloziekBulk()
		{
			try
			{
				CALLAZA_ResultSP resultSP = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KontrolaPoloziek", callaza_i_alBulkTestPar1);
				if (resultSP.CALLAZA_p_IsError)
				{
					callaza_i_sErrMsg = m_GetSPErrorMsg(resultSP.CALLAZA_p_ErrorCode, resultSP.CALLAZA_p_ErrorMsg, true);
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
				}
				else
				{
					callaza_i_sErrMsg = "CALLAZA_m_ExecuteSP_KontrolaPoloziekBulk_01";
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_i_sErrMsg);
					// With no rows and the flag false, only _01 is shown; the cast needs
					// callaza_i_alBulkTestPar2[0] to be a boxed bool and throws otherwise, which
					// the catch turns into a message box.
					if (resultSP.CALLAZA_p_ResultTable.Rows.Count == 0 && (bool)callaza_i_alBulkTestPar2[0])
					{
						callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KontrolaPoloziekBulk_02");
					}
					else if (resultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
					{
						callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KontrolaPoloziekBulk_03");
					}
					CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkTestPar1[0].ToString(), false);
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
					if (resultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
					{
						// The global auto-open flag and filter are set before CALLAZA_FZHLA is
						// created.
						CALLAZA_GlobalVars.callaza_FZHLA_AutoOpen = true;
						// The report key from callaza_i_alBulkTestPar1[0] is put into the filter
						// text without quotes.
						CALLAZA_GlobalVars.callaza_glo_sConditions = " AND T0.U_CALLAZA_OHLA=" + callaza_i_alBulkTestPar1[0].ToString();
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZHLA", this, true);
						// Each S_POPCH value is a message key, replaced in place by its CALLAZA_SP
						// translation before the table is copied into matrix CALLAZA_MKON of the
						// form held in CALLAZA_GlobalVars.callaza_glo_FDKON.
						foreach(DataRow dr in resultSP.CALLAZA_p_ResultTable.Rows) {
							dr["S_POPCH"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", dr["S_POPCH"].ToString());
						}
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKON", this);
						CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_GlobalVars.callaza_glo_FDKON, "CALLAZA_MKON", resultSP.CALLAZA_p_ResultTable);
					}
				}
			}
			catch (Exception ex)
			{
				CALLAZA_GlobalVars.callaza_FZHLA_AutoOpen = true;
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
			}
			finally
			{
				CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkTestPar1[0].ToString(), false);
			}
		}

		/// <summary>
		/// Runs the reduction procedure for one report key and returns true only when the call
		/// reports no error. A warning stays in the status bar while it runs; on failure the bar is
		/// cleared and the procedure error shown, on success the warning becomes message
		/// m_LoadX_01. Exceptions are rethrown to the caller.
		/// </summary>
		public bool m_RedukujHlasenie(string a_sOHLA)
		{
			bool blnOK = false;
			try
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_RedukujHlasenie_01");
				CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
				ArrayList alSPParams = new ArrayList();
				alSPParams.Add(a_sOHLA);

				CALLAZA_ResultSP resultSP = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_RedukciaHlaseniaX", alSPParams);
				if (resultSP.CALLAZA_p_IsError)
				{
					CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
					callaza_i_sErrMsg = m_GetSPErrorMsg(resultSP.CALLAZA_p_ErrorCode, resultSP.CALLAZA_p_ErrorMsg, false);
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
				}
				else
				{
					blnOK = true;
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_LoadX_01");
					CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return blnOK;
		}

		/// <summary>
		/// Sets the report lock flag to Y or N. The form field CALLAZA_EBLK is updated only when a
		/// form is given and the SQL command succeeded.
		/// </summary>
		public void CALLAZA_m_BlokujHlasenie(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sKey, bool callaza_a_sBlokuj)
		{
			try
			{
				string sErr = "";
				// The key has single quotes doubled and null becomes an empty key;
				// callaza_parameter1 takes the key and callaza_parameter2 takes Y or N in the
				// callaza_i_sSelectUpdateBLK template. Passing no form, as the bulk methods do,
				// updates only the database.
				string sSql = callaza_i_sSelectUpdateBLK.Replace("callaza_parameter1", (callaza_a_sKey ?? "").Replace("'", "''"));
				sSql = sSql.Replace("callaza_parameter2", callaza_a_sBlokuj ? "Y" : "N");
				if (CALLAZA_m_ExecSQLCommand(sSql, ref sErr))
				{
					if (callaza_a_sboForm != null)
					{
						CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EBLK", callaza_a_sBlokuj ? "Y" : "N");
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Returns true and shows message _01 only when the value is exactly "Y"; any other value,
		/// including null or lower case, returns false with no message.
		/// </summary>
		public bool CALLAZA_m_BlokovaneHlasenie(string callaza_a_sValue)
		{
			bool blnOK = true;
			if (callaza_a_sValue != "Y")
			{
				blnOK = false;
			}
			else
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BlokovaneHlasenie_01");
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
			}
			return blnOK;
		}

		public bool CALLAZA_m_IsBlokovaneHlasenie()
		{
			bool blnOK = false;
			try
			{
				// Any first value of callaza_i_sSelectBLK other than the text "0" counts as
				// locked.
				blnOK = CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectBLK) != "0";
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return blnOK;
		}

		/// <summary>
		/// Checks whether message number a_iMsg is already recorded for the current user: the user
		/// name, quotes doubled, and the number fill the two template parameters, and any first
		/// value other than "0" means yes. CALLAZA_m_UpdateDisplayedMessage fills the same
		/// parameters in its own template to record it.
		/// </summary>
		public bool CALLAZA_m_IsDisplayedMessage(int a_iMsg)
		{
			bool blnOK = false;
			try
			{
				string sqlSelect = callaza_i_sSelectMsgDisp.Replace("callaza_parameter1", (CALLAZA_p_SboCompany.UserName ?? "").Replace("'", "''"));
				sqlSelect = sqlSelect.Replace("callaza_parameter2", a_iMsg.ToString());
				blnOK = CALLAZA_m_GetFirstValueFromRecord(sqlSelect) != "0";
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return blnOK;
		}

		public void CALLAZA_m_UpdateDisplayedMessage(int a_iMsg)
		{
			try
			{
				string sqlSelect = callaza_i_sSelectMsgDispUpdate.Replace("callaza_parameter1", (CALLAZA_p_SboCompany.UserName ?? "").Replace("'", "''"));
				sqlSelect = sqlSelect.Replace("callaza_parameter2", a_iMsg.ToString());
				CALLAZA_m_ExecSQLCommand(sqlSelect);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void CALLAZA_m_ManageZjedHlas(bool a_bEnabled, bool a_bAsk, bool a_bWWW, out bool a_bContinue)
		{
			// Every path that returns normally overwrites this start value, either with the prompt
			// result or with false.
			a_bContinue = a_bEnabled;
			try
			{
				int iMesVS = 1;
				bool boVolanieAsk;
				bool boVolanieWWW2;
				// The current date is read as one integer and compared with two fixed cut-offs;
				// both ranges up to the later cut-off give the same flags, and after it neither
				// the prompt nor the page is offered.
				int idate = CALLAZA_m_ParseInt(CALLAZA_m_GetCurrentDateForSQL(false));
				bool blnIsDisplayedMessage = CALLAZA_m_IsDisplayedMessage(iMesVS);

				if (a_bEnabled)
				{
					if (idate > 20141231)
					{
						boVolanieAsk = false;
						boVolanieWWW2 = false;
					}
					else if (idate > 20131231)
					{
						boVolanieAsk = a_bAsk;
						boVolanieWWW2 = a_bWWW && (!blnIsDisplayedMessage);
					}
					else
					{
						boVolanieAsk = a_bAsk;
						boVolanieWWW2 = a_bWWW && (!blnIsDisplayedMessage);
					}
				}
				else
				{
					boVolanieAsk = false;
					if (idate > 20141231)
					{
						boVolanieWWW2 = false;
					}
					else if (idate > 20131231)
					{
						boVolanieWWW2 = a_bWWW && (!blnIsDisplayedMessage);
					}
					else
					{
						boVolanieWWW2 = a_bWWW && (!blnIsDisplayedMessage);
					}
				}
				// The page is opened with msedge.exe, falling back to iexplore.exe; message 1 is
				// recorded for the user only when a start call does not throw, and if both fail
				// the error is ignored and the page is offered again next time.
				if (boVolanieWWW2)
				{
					try {
						System.Diagnostics.Process.Start("msedge.exe", "http://sap.vendor.example");
						CALLAZA_m_UpdateDisplayedMessage(iMesVS);
					} catch {
						try {
							System.Diagnostics.Process.Start("iexplore.exe", "http://sap.vendor.example");
							CALLAZA_m_UpdateDisplayedMessage(iMesVS);
						} catch {}
					}
				}
				if (boVolanieAsk)
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ManageZjedHlas_02");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
					// Only the first button returns 1, so a_bContinue is true only for that
					// answer.
					a_bContinue = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1;
				}
				else
				{
					// Without the prompt, which includes every call with a_bEnabled false, message
					// _01 is shown and a_bContinue ends false.
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ManageZjedHlas_01");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
					a_bContinue = false;
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Returns true for a period before a fixed year and month: any year below the cut-off year
		/// qualifies whatever the month, in the cut-off year only months below 8 do, and later
		/// years return false.
		/// </summary>
		public bool CALLAZA_m_ManageColnyKurz(string a_sRok, string a_sMes)
		{
			bool blnOK = false;
			try
			{
				int iRok = CALLAZA_m_ParseInt(a_sRok);
				int iMes = CALLAZA_m_ParseInt(a_sMes);
				if (iRok < 2016)
				{
					blnOK = true;
				}
				else if (iRok == 2016 && iMes < 8)
				{
					blnOK = true;
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return blnOK;
		}

		/// <summary>
		/// Looks up a_sNameSP, quotes doubled, among procedures of the current schema in the
		/// SYS.OBJECTS catalog; returns true when a row exists and otherwise shows message _01 with
		/// the name in %par1%. Exceptions are rethrown with a prefix, and the data supply object is
		/// disposed in finally.
		/// </summary>
		private bool CALLAZA_m_VerifySP(string callaza_a_sNameSP)
		{
			bool blnOK = false;
			CALLAZA_DataSupply clsDS = null;
			try
			{
				string sSql = "SELECT * FROM SYS.OBJECTS WHERE SCHEMA_NAME=CURRENT_SCHEMA AND OBJECT_TYPE='PROCEDURE' AND OBJECT_NAME=N'callaza_parameter'";
				sSql = sSql.Replace("callaza_parameter", (callaza_a_sNameSP ?? "").Replace("'", "''"));
				clsDS = CALLAZA_m_GetDataSupply(sSql);
				if (clsDS.CALLAZA_p_Rows.Count > 0)
				{
					blnOK = true;
				}
				else
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VerifySP_01");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sNameSP);
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
				}
			}
			catch (Exception ex)
			{
				throw new Exception("CALLAZA_Bussiness :: VerifySP :: " + ex.Message);
			}
			finally
			{
				if (clsDS != null)
				{
					clsDS.Dispose();
				}
			}
			return blnOK;
		}

		private CALLAZA_ResultSP CALLAZA_m_RunSP(string callaza_a_sNameSP, ArrayList callaza_a_alParams)
		{
			CALLAZA_ResultSP clsResult = null;
			Recordset rs = null;
			Type paramType = null;
			string callParams = "";
			string commaParams = "";
			string spExecuteCommand = string.Empty;
			try
			{
				rs = (Recordset) CALLAZA_p_AddOn.CALLAZA_p_SboCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
				// The count runs down as arguments are read, so only the last one gets no trailing
				// comma. Example: ["A'B", 5] gives CALL "name" ('A''B', 5). Only String and Int32
				// values are written; values of other types add nothing to the list.
				int iSPParamLen = callaza_a_alParams.Count;
				foreach (object callaza_a_alParam in callaza_a_alParams)
				{
					iSPParamLen--;
					paramType = callaza_a_alParam.GetType();
					if (iSPParamLen == 0)
					{
						commaParams = "";
					}
					else
					{
						commaParams = ", ";
					}
					switch (paramType.Name)
					{
						case "String":
							callParams += "'" + callaza_a_alParam.ToString().Replace("'", "''") + "'" + commaParams;
							break;
						case "Int32":
							callParams += callaza_a_alParam + commaParams;
							break;
					}
				}
				callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();
				spExecuteCommand = "CALL \"" + callaza_a_sNameSP + "\" (" + callParams + ")";
				rs.DoQuery(spExecuteCommand);
				// The recordset rows are copied into a DataTable wrapped with code "0"; an
				// exception instead yields code "CALLAZA_ERROR !!! ", message _02 with the
				// procedure name in braces plus the exception text, and an empty table, so a
				// failed call returns an error result instead of throwing.
				DataTable dt = CALLAZA_m_GetDataTableFromRecordSet(rs);
				clsResult = CALLAZA_m_GenerateResultSP("0", dt);
			}
			catch (Exception ex)
			{
				clsResult = new CALLAZA_ResultSP();
				clsResult.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";
				string msgErrSP = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_RunSP_02");
				clsResult.CALLAZA_p_ErrorMsg = msgErrSP + " {" + callaza_a_sNameSP + "} : " + "\r\n" + ex.Message;
				clsResult.CALLAZA_p_ResultTable = new DataTable();
			}
			finally
			{
				if (rs != null)
				{
					// The COM recordset is released in finally whether the query worked or not.
					if (System.Runtime.InteropServices.Marshal.IsComObject(rs)) System.Runtime.InteropServices.Marshal.ReleaseComObject(rs);
					rs = null;
				}
			}
			return clsResult;
		}
	} 
}
