/*
 * Builds month-boundary dates as text for SQL and starts four long-running stored-procedure jobs
 * for the key in callaza_a_sOHLA. Each public Bulk method asks the user to confirm
 * (CALLAZA_m_BulkTest can skip the question) and checks its procedure with CALLAZA_m_VerifySP. It
 * then fills instance ArrayLists with the arguments, sets the form's CALLAZA_EBULK item to "Y",
 * closes the form and starts a worker thread. The workers shown here pass those shared lists to
 * CALLAZA_m_RunSP, report the outcome in SAP Business One message boxes and call
 * CALLAZA_m_BlokujHlasenie with false in their finally block. The lists must be complete before
 * the thread starts, and a declined confirmation calls CALLAZA_m_BlokujHlasenie at once.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Threading;

using CALLAZA.Base;
using CALLAZA.Base.StoredProcs;

using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
/// <summary>
/// Summary description for CALLAZA_Bussiness.
/// </summary>
public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
{
	/// <summary>
	/// Builds the text by concatenation, with no DateTime involved. The month is padded to two
	/// digits and the day is always "01", so month 3 gives year + ".03.01" with the separator and
	/// year + "0301" without it. The month is not checked: month 13 produces "...1301" without any
	/// error, and the year is not padded.
	/// </summary>
	public string CALLAZA_m_GetFirstDayOfMonthForSQL(int callaza_a_iYear, int callaza_a_iMonth, bool callaza_a_bOutputDateSeparator)
	{
		string callaza_l_sFirstDayOfMonthForSQL = "";
		try
		{
			if (callaza_a_bOutputDateSeparator) {
				callaza_l_sFirstDayOfMonthForSQL = callaza_a_iYear.ToString() + "." + callaza_a_iMonth.ToString().PadLeft(2, '0') + ".01";
			} else {
				callaza_l_sFirstDayOfMonthForSQL = callaza_a_iYear.ToString() + callaza_a_iMonth.ToString().PadLeft(2, '0') + "01";
			}
		}
		catch (Exception callaza_error)
		{
			throw callaza_error;
		}

		return callaza_l_sFirstDayOfMonthForSQL;
	}	// CALLAZA_m_GetFirstDayOfMonthForSQL()

	/// <summary>
	/// Takes the separator-free form from the bool overload and cuts it at fixed positions: year
	/// 0-3, month 4-5 and day 6-7. A separator of "-" therefore gives "yyyy-MM-01". The slicing
	/// assumes a four-digit year. A shorter year shifts every part, and a three-digit year makes
	/// Substring(6, 2) throw, because the text is only seven characters long.
	/// </summary>
	public string CALLAZA_m_GetFirstDayOfMonthForSQL(int callaza_a_iYear, int callaza_a_iMonth, string callaza_a_sOutputDateSeparator)
	{
		string callaza_l_sFirstDayOfMonthForSQL = "";
		try
		{
			string callaza_l_sFirstDay = CALLAZA_m_GetFirstDayOfMonthForSQL(callaza_a_iYear, callaza_a_iMonth, false);
			string callaza_l_sY = callaza_l_sFirstDay.Substring(0, 4);
			string callaza_l_sM = callaza_l_sFirstDay.Substring(4, 2);
			string callaza_l_sD = callaza_l_sFirstDay.Substring(6, 2);
			callaza_l_sFirstDayOfMonthForSQL = callaza_l_sY + callaza_a_sOutputDateSeparator + callaza_l_sM + callaza_a_sOutputDateSeparator + callaza_l_sD;
		}
		catch (Exception callaza_error)
		{
			throw callaza_error;
		}

		return callaza_l_sFirstDayOfMonthForSQL;
	}	// CALLAZA_m_GetFirstDayOfMonthForSQL()

	/// <summary>
	/// Gets the last day by moving to the first day of the next month and stepping back one day, so
	/// DateTime supplies month lengths and leap years. For example, February of a leap year yields
	/// day 29. Month 12 rolls over to January of the next year, and month 0 becomes January and so
	/// yields the last day of December of the previous year. A month of 13 or more becomes 14 or
	/// more, and ParseExact then throws a FormatException.
	/// </summary>
	public string CALLAZA_m_GetLastDayOfMonthForSQL(int callaza_a_iYear, int callaza_a_iMonth, bool callaza_a_bOutputDateSeparator)
	{
		string callaza_l_sLastDayOfMonthForSQL = "";
		try
		{
			if (callaza_a_iMonth == 12) {
				callaza_a_iYear = callaza_a_iYear + 1;
				callaza_a_iMonth = 1;
			} else {
				callaza_a_iMonth = callaza_a_iMonth + 1;
			}
			DateTime callaza_l_dFirstDay = DateTime.ParseExact(	callaza_a_iYear.ToString() + callaza_a_iMonth.ToString().PadLeft(2, '0') + "01", "yyyyMMdd", null);
			callaza_l_dFirstDay = callaza_l_dFirstDay.AddDays(-1);
			// In a custom DateTime format the "." is copied literally, and "yyyy" always writes
			// four digits, so both outputs have a fixed width.
			if (callaza_a_bOutputDateSeparator) {
				callaza_l_sLastDayOfMonthForSQL = callaza_l_dFirstDay.ToString("yyyy.MM.dd");
			} else {
				callaza_l_sLastDayOfMonthForSQL = callaza_l_dFirstDay.ToString("yyyyMMdd");
			}
		}
		catch (Exception callaza_error)
		{
			throw callaza_error;
		}

		return callaza_l_sLastDayOfMonthForSQL;
	}	// CALLAZA_m_GetLastDayOfMonthForSQL()

	/// <summary>
	/// Slices the eight-character "yyyyMMdd" result from the bool overload and joins the parts with
	/// the given separator. Because DateTime.ToString("yyyy") always writes four digits, the fixed
	/// positions hold for every year that DateTime accepts.
	/// </summary>
	public string CALLAZA_m_GetLastDayOfMonthForSQL(int callaza_a_iYear, int callaza_a_iMonth, string callaza_a_sOutputDateSeparator)
	{
		string callaza_l_sLastDayOfMonthForSQL = "";
		try
		{
			string callaza_l_sLastDay = CALLAZA_m_GetLastDayOfMonthForSQL(callaza_a_iYear, callaza_a_iMonth, false);
			string callaza_l_sY = callaza_l_sLastDay.Substring(0, 4);
			string callaza_l_sM = callaza_l_sLastDay.Substring(4, 2);;
			string callaza_l_sD = callaza_l_sLastDay.Substring(6, 2);;
			callaza_l_sLastDayOfMonthForSQL = callaza_l_sY + callaza_a_sOutputDateSeparator + callaza_l_sM + callaza_a_sOutputDateSeparator + callaza_l_sD;
		}
		catch (Exception callaza_error)
		{
			throw callaza_error;
		}

		return callaza_l_sLastDayOfMonthForSQL;
	}	// CALLAZA_m_GetLastDayOfMonthForSQL()

	/// <summary>
	/// Runs only when the user answers the first button. It needs both procedures: the second is
	/// checked only if the first one passes. If either check fails, the method returns without a
	/// message, without starting a thread and without calling CALLAZA_m_BlokujHlasenie. The work
	/// itself runs on CALLAZA_m_ExecuteSP_DokladyPolozkyBulk, so this method returns before the
	/// import finishes.
	/// </summary>
	public void CALLAZA_m_BulkImport(string callaza_a_sOHLA, string callaza_a_sTok, string callaza_a_sMes, string callaza_a_sRok, Form callaza_a_sboForm)
	{
		try
		{
			// danger
			callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(	callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_01"); // Chces naimportovat polozky ?
			if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
			{
				bool callaza_l_bProcOK = CALLAZA_m_VerifySP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DokladyPolozky"); if (callaza_l_bProcOK) {
				callaza_l_bProcOK = CALLAZA_m_VerifySP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_ImportPolozkyDokladuBulk"); }
				if (callaza_l_bProcOK)
				{
					// The SBO user name is put into the query text as a literal, so single quotes
					// are doubled, and a null name becomes an empty string.
					string callaza_l_ONASSQL = callaza_i_sSelectONAS.Replace("callaza_parameter", (CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName ?? "").Replace("'", "''"));
					string callaza_l_ONAS = CALLAZA_m_GetFirstValueFromRecord(callaza_l_ONASSQL);
					// An empty first value, for example when the query returns no row, is treated
					// as "N".
					if (callaza_l_ONAS == "") {
						callaza_l_ONAS = "N"; }
					string callaza_l_FZPOBV = "";
					Hashtable callaza_l_htFZPOB = new Hashtable();
					// Both form values are turned into text, and the CALLAZA_HPob check ignores
					// case, so "True" and "TRUE" also count.
					string callaza_l_HPOB = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_HPob").ToString();
					string callaza_l_EPOB = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EPob").ToString();
					// The FZPOB value is built only when the CALLAZA_HPob item reads "true", in
					// any case. Otherwise an empty string is passed.
					if (callaza_l_HPOB.ToLower() == "true") { callaza_l_FZPOBV = m_SetValueFZPOB(callaza_l_EPOB, ref callaza_l_htFZPOB); }
					// The worker passes this list unchanged to CALLAZA_m_RunSP, so its nine
					// entries must stay in this order: the two fixed texts, callaza_a_sTok,
					// callaza_a_sMes, callaza_a_sRok, the ONAS flag, the local currency, the FZPOB
					// value and callaza_a_sOHLA.
					callaza_i_alBulkImportPar1.Clear();
					callaza_i_alBulkImportPar1.Add("X");
					callaza_i_alBulkImportPar1.Add("XX");
					callaza_i_alBulkImportPar1.Add(callaza_a_sTok);
					callaza_i_alBulkImportPar1.Add(callaza_a_sMes);
					callaza_i_alBulkImportPar1.Add(callaza_a_sRok);
					callaza_i_alBulkImportPar1.Add(callaza_l_ONAS);
					callaza_i_alBulkImportPar1.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
					callaza_i_alBulkImportPar1.Add(callaza_l_FZPOBV);
					callaza_i_alBulkImportPar1.Add(callaza_a_sOHLA);
					
					// Entry [0] must be callaza_a_sOHLA, because the worker reads it to call
					// CALLAZA_m_BlokujHlasenie. The direct-rate setting is stored as "Y" or "N".
					callaza_i_alBulkImportPar2.Clear();
					callaza_i_alBulkImportPar2.Add(callaza_a_sOHLA);
					callaza_i_alBulkImportPar2.Add(callaza_l_ONAS);
					callaza_i_alBulkImportPar2.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
					callaza_i_alBulkImportPar2.Add((CALLAZA_p_AddOn.CALLAZA_p_DirectRate ? "Y" : "N"));

					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_02"); // Import sa prave spustil.
					// The message box is modal, so the form stays open and the thread is not
					// started until the user dismisses the notice.
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

					// CALLAZA_EBULK is set to "Y" before the form closes. The lock is released
					// only by the worker thread, not by closing the form.
					CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EBULK", "Y");
					callaza_a_sboForm.Close();
					callaza_a_sboForm = null;

					// A new Thread is a foreground thread by default, so the process keeps running
					// until the import ends, even if the add-on's main loop has stopped.
					Thread callaza_l_tID2 = new Thread(new ThreadStart(CALLAZA_m_ExecuteSP_DokladyPolozkyBulk));
					callaza_l_tID2.Start();
				}
			}
			else
			{
				// This branch is reached only when the user declines. It passes the live form to
				// CALLAZA_m_BlokujHlasenie, unlike the workers, which pass null.
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(	callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_03"); // Nechces naimportovat polozky
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

				CALLAZA_m_BlokujHlasenie(callaza_a_sboForm, callaza_a_sOHLA, false);
			}
		}
		catch (Exception callaza_error)
		{
			throw callaza_error;
		}
	}	// CALLAZA_m_BulkImport()

	/// <summary>
	/// Same flow as the import, but it merges the declaration's lines. It also closes the first
	/// open CALLAZA_FZHLA form and the first open CALLAZA_FVHLA form before the worker starts.
	/// </summary>
	public void CALLAZA_m_BulkKumul(string callaza_a_sOHLA, Form callaza_a_sboForm)
	{
		try
		{
			// danger
			callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(	callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkKumul_01"); // Chces spustit kumulaciu polozek hlasenia ?
			if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
			{
				// Only the one procedure is checked. A failed check returns silently, without
				// calling CALLAZA_m_BlokujHlasenie.
				bool callaza_l_bProcOK = CALLAZA_m_VerifySP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KumulaciaPoloziekHlasenia"); if (callaza_l_bProcOK) {
				if (callaza_l_bProcOK)
				{
					// The list is cleared first because it is an instance field reused by every
					// run. Its contents are read later by the worker thread.
					callaza_i_alBulkKumulPar.Clear();
					callaza_i_alBulkKumulPar.Add(callaza_a_sOHLA);
					callaza_i_alBulkKumulPar.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

					// Reuses the start-notice key from the import, so all bulk jobs show the same
					// text.
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_02"); // Import sa prave spustil.
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

					CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EBULK", "Y");
					callaza_a_sboForm.Close();
					callaza_a_sboForm = null;

					// close forms
					try
					{
						// Only the first form with this TypeEx is closed, because break stops the
						// loop after the first match. The empty catch makes any failure while
						// listing or closing forms non-fatal, so the worker still starts.
						foreach (Form callaza_form in CALLAZA_p_SboApplication.Forms)
						{
							if (callaza_form.TypeEx == "CALLAZA_FZHLA")
							{
								callaza_form.Close();
								break;
							}
						}
					}
					catch {}
					// Kept in its own try block, so an exception in the first loop cannot stop the
					// second form type from being closed.
					try
					{
						foreach (Form callaza_form in CALLAZA_p_SboApplication.Forms)
						{
							if (callaza_form.TypeEx == "CALLAZA_FVHLA")
							{
								callaza_form.Close();
								break;
							}
						}
					}
					catch {}

					// The job runs on CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk, which
					// reads callaza_i_alBulkKumulPar and makes the follow-up decision after the
					// procedure returns.
					Thread callaza_l_tID2 = new Thread(new ThreadStart(CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk));
					callaza_l_tID2.Start();
				}
				}
			}
			else
			{
				// On a declined confirmation the form is not closed. CALLAZA_m_BlokujHlasenie is
				// called with the form and false, as in the import.
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(	callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_03"); // Nechces naimportovat polozky
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

				CALLAZA_m_BlokujHlasenie(callaza_a_sboForm, callaza_a_sOHLA, false);
			}
		}
		catch (Exception callaza_error)
		{
			throw callaza_error;
		}
	}	// CALLAZA_m_BulkKumul()

	/// <summary>
	/// Follows the same confirm, check, close and thread sequence as CALLAZA_m_BulkKumul. It uses
	/// the _OdKumulaciaPoloziekHlasenia procedure and passes only callaza_a_sOHLA to it.
	/// </summary>
	public void CALLAZA_m_BulkRozKumul(string callaza_a_sOHLA, Form callaza_a_sboForm)
	{
		try
		{
			// danger
			callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(	callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkRozKumul_01"); // Chces odkumulovat polozky hlasenia ?
			if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
			{
				bool callaza_l_bProcOK = CALLAZA_m_VerifySP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_OdKumulaciaPoloziekHlasenia"); if (callaza_l_bProcOK) {
				if (callaza_l_bProcOK)
				{
					// Holds a single entry, so the worker's index [0] is the declaration key.
					callaza_i_alBulkRozKumulPar.Clear();
					callaza_i_alBulkRozKumulPar.Add(callaza_a_sOHLA);

					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_02"); // Import sa prave spustil.
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

					CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EBULK", "Y");
					callaza_a_sboForm.Close();
					callaza_a_sboForm = null;

					// close forms
					try
					{
						// Closes the first CALLAZA_FZHLA form and then the first CALLAZA_FVHLA
						// form. Each loop has its own empty catch, so neither loop can stop the
						// thread from starting.
						foreach (Form callaza_form in CALLAZA_p_SboApplication.Forms)
						{
							if (callaza_form.TypeEx == "CALLAZA_FZHLA")
							{
								callaza_form.Close();
								break;
							}
						}
					}
					catch {}
					try
					{
						foreach (Form callaza_form in CALLAZA_p_SboApplication.Forms)
						{
							if (callaza_form.TypeEx == "CALLAZA_FVHLA")
							{
								callaza_form.Close();
								break;
							}
						}
					}
					catch {}

					// The thread runs CALLAZA_m_ExecuteSP_OdKumulaciaPoloziekHlaseniaBulk.
					Thread callaza_l_tID2 = new Thread(new ThreadStart(CALLAZA_m_ExecuteSP_OdKumulaciaPoloziekHlaseniaBulk));
					callaza_l_tID2.Start();
				}
				}
			}
			else
			{
				// Reached only when the user declines. The declined text is the import's _03
				// message.
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(	callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_03"); // Nechces naimportovat polozky
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

				CALLAZA_m_BlokujHlasenie(callaza_a_sboForm, callaza_a_sOHLA, false);
			}
		}
		catch (Exception callaza_error)
		{
			throw callaza_error;
		}
	}	// CALLAZA_m_BulkRozKumul()

	/// <summary>
	/// Checks the lines. When callaza_a_bMsg is false, the question and the start notice are
	/// skipped, so the check starts without asking the user.
	/// </summary>
	public void CALLAZA_m_BulkTest(string callaza_a_sOHLA, string callaza_a_sIDPol, string callaza_a_sPriznak, bool callaza_a_bMsg, Form callaza_a_sboForm)
	{
		try
		{
			// danger
			callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkTest_01");
			// Because of the || short-circuit, MessageBox is not called at all when callaza_a_bMsg
			// is false, and the check always goes ahead.
			if (!callaza_a_bMsg || CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
			{
				bool callaza_l_bProcOK = CALLAZA_m_VerifySP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KontrolaPoloziek"); if (callaza_l_bProcOK) {
				if (callaza_l_bProcOK)
				{
					// Four text entries in this order: callaza_a_sOHLA, callaza_a_sIDPol,
					// callaza_a_sPriznak and callaza_i_iDPP.
					callaza_i_alBulkTestPar1.Clear();
					callaza_i_alBulkTestPar1.Add(callaza_a_sOHLA);
					callaza_i_alBulkTestPar1.Add(callaza_a_sIDPol);
					callaza_i_alBulkTestPar1.Add(callaza_a_sPriznak);
					// callaza_i_iDPP is passed as text in the fourth position.
					callaza_i_alBulkTestPar1.Add(callaza_i_iDPP.ToString());

					// The flag is stored as a boxed bool, not as text. This lets the thread method
					// know whether the run was started with messages.
					callaza_i_alBulkTestPar2.Clear();
					callaza_i_alBulkTestPar2.Add(callaza_a_bMsg);

					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_02");
					// The start notice appears only in the interactive mode. A silent run closes
					// the form and starts the thread without stopping.
					if (callaza_a_bMsg) {
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); }

					// The form is marked and closed whether or not messages are shown.
					CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EBULK", "Y");
					callaza_a_sboForm.Close();
					callaza_a_sboForm = null;

					// close forms
					try
					{
						foreach (Form callaza_form in CALLAZA_p_SboApplication.Forms)
						{
							if (callaza_form.TypeEx == "CALLAZA_FZHLA")
							{
								callaza_form.Close();
								break;
							}
						}
					}
					catch {}
					try
					{
						foreach (Form callaza_form in CALLAZA_p_SboApplication.Forms)
						{
							if (callaza_form.TypeEx == "CALLAZA_FVHLA")
							{
								callaza_form.Close();
								break;
							}
						}
					}
					catch {}

					// The check runs on CALLAZA_m_ExecuteSP_KontrolaPoloziekBulk and uses
					// callaza_i_alBulkTestPar1 and callaza_i_alBulkTestPar2.
					Thread callaza_l_tID2 = new Thread(new ThreadStart(CALLAZA_m_ExecuteSP_KontrolaPoloziekBulk));
					callaza_l_tID2.Start();
				}
				}
			}
			else
			{
				// This branch is reached only when callaza_a_bMsg is true and the user answered
				// the second button.
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(	callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkImport_03"); // Nechces naimportovat polozky
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

				CALLAZA_m_BlokujHlasenie(callaza_a_sboForm, callaza_a_sOHLA, false);
			}
		}
		catch (Exception callaza_error)
		{
			throw callaza_error;
		}
	}	// CALLAZA_m_BulkTest()

	// THREAD
	private void CALLAZA_m_ExecuteSP_DokladyPolozkyBulk()
	{
		try
		{
			// Runs on a worker thread and reads its arguments from callaza_i_alBulkImportPar1,
			// which CALLAZA_m_BulkImport fills just before starting the thread. A second bulk
			// start before this finishes would overwrite those lists while they are in use.
			CALLAZA_ResultSP callaza_l_result = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DokladyPolozky", callaza_i_alBulkImportPar1); // _IS_
			// On a procedure error, the code and the message are joined with nothing between them
			// and shown. No log file is created, and the finally block still releases the lock.
			if (callaza_l_result.CALLAZA_p_IsError)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_result.CALLAZA_p_ErrorCode + callaza_l_result.CALLAZA_p_ErrorMsg, 1, "", "", "");
			}
			else
			{
				DataTable callaza_l_dtLog = callaza_l_result.CALLAZA_p_ResultTable;
				// A log is written only when the result has rows and an S_IDD2 column. Otherwise
				// the _01 message is shown, and the lock is released only by the finally block.
				if (callaza_l_dtLog.Rows.Count > 0 && callaza_l_dtLog.Columns.Contains("S_IDD2"))
				{
					// log start [start]
					string callaza_l_LogFile = callaza_i_clsAddOn.CALLAZA_p_ReportsDirectoryPath;
					callaza_l_LogFile += "BULKIMPORT";
					callaza_l_LogFile += "_" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
					callaza_l_LogFile += "_" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentTimeForSQL();
					callaza_l_LogFile += ".log";

					// The second argument, false, overwrites any file with the same name, and the
					// text is written as UTF-8.
					StreamWriter callaza_l_LogData = new StreamWriter(callaza_l_LogFile, false, System.Text.Encoding.UTF8);

					callaza_l_LogData.WriteLine("This Log File  = " + callaza_l_LogFile);
					callaza_l_LogData.WriteLine("Add-on.Segment = " + callaza_i_clsAddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName + "." + callaza_i_clsAddOn.CALLAZA_p_AddOnName);
					callaza_l_LogData.WriteLine("Company Name   = " + CALLAZA_p_SboCompany.CompanyName);
					callaza_l_LogData.WriteLine("User SAP       = " + CALLAZA_p_SboCompany.UserName);
					callaza_l_LogData.WriteLine("");
					callaza_l_LogData.WriteLine(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_DokladyPolozkyBulk_05")); // Import issues
					callaza_l_LogData.WriteLine("---------------------------------------------");
					// log start [end]

					int callaza_l_iCountAll = 0;
					int callaza_l_iCountErr = 0;
					foreach (DataRow callaza_l_drLog in callaza_l_dtLog.Rows)
					{
						// Rows whose CALLAZA_LogErrCode is "99" are skipped completely. They are
						// neither counted nor written to the log.
						if (callaza_l_drLog["CALLAZA_LogErrCode"].ToString() != "99")
						{
							callaza_l_iCountAll += 1;

							// log add [start]
							callaza_l_LogData.Write(callaza_l_iCountAll.ToString().PadLeft(4) + " " + 
								callaza_l_drLog["S_CISD2"].ToString().PadRight(12) + " " +
								callaza_l_drLog["S_LN"].ToString().PadRight(7) + " " +
								callaza_l_drLog["S_IDD2"].ToString().PadLeft(8) + " : ");
							// log add [end]

							if (callaza_l_drLog["CALLAZA_ErrCode"].ToString() != "0")
							{
								callaza_l_iCountErr += 1;
								// error

								string [] callaza_l_asErrMsgPar = callaza_l_drLog["CALLAZA_ErrMsg"].ToString().Split(';');
								// Error text has the form "key;suffix". The key is translated
								// through the "CALLAZA_SP" message table. The raw suffix is
								// appended only when there is exactly one ';', so "K01;123"
								// becomes the translated K01 text followed by "123".
								string callaza_l_sErrMsgPar = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(	callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_asErrMsgPar[0]);
								if (callaza_l_asErrMsgPar.Length == 2)
								{
									callaza_l_sErrMsgPar += callaza_l_asErrMsgPar[1];
								}

								// log add [start]
								callaza_l_LogData.WriteLine("* " + callaza_l_sErrMsgPar);
								// log add [end]
							}
							else
							{
								// log add [start]
								callaza_l_LogData.WriteLine("OK");
								// log add [end]
							}
						}
					}

					// Example counts: 10 rows with 0 errors choose _02, 10 rows with 3 errors
					// choose _03, and 10 rows with 10 errors choose _04. When every row was a "99"
					// row, the total is 0, neither test passes, and _04 is used.
					if (callaza_l_iCountAll > 0 && callaza_l_iCountErr == 0)
					{
						callaza_i_sErrMsg = "CALLAZA_m_ExecuteSP_DokladyPolozkyBulk_02"; // vsetko v poriadku
					}
					else if (callaza_l_iCountAll > callaza_l_iCountErr)
					{
						callaza_i_sErrMsg = "CALLAZA_m_ExecuteSP_DokladyPolozkyBulk_03"; // niektore sa nepodarilo
					}
					else
					{
						callaza_i_sErrMsg = "CALLAZA_m_ExecuteSP_DokladyPolozkyBulk_04"; // nepodarlioch sa naimportovat doklady s polozkami
					}

					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_i_sErrMsg);
					// %par1% becomes the number of counted rows and %par2% the number without
					// errors. With 10 rows and 3 errors these are 10 and 7.
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_iCountAll.ToString());
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", (callaza_l_iCountAll - callaza_l_iCountErr).ToString());

					// The lock is released before the modal summary box, so the key is unblocked
					// while the user reads it. The finally block releases it again with the same
					// key.
					CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkImportPar2[0].ToString(), false);
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

					// log stop [start]
					if (callaza_l_LogData != null)
					{
						// The summary is appended and the file is closed before its path is shown,
						// so the log is complete when the user opens it.
						callaza_l_LogData.WriteLine("---------------------------------------------");
						callaza_l_LogData.WriteLine(callaza_i_sErrMsg);
						callaza_l_LogData.Flush();
						callaza_l_LogData.Close();
						callaza_l_LogData.Dispose();
						callaza_l_LogData = null;

						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_DokladyPolozkyBulk_06"); // Import issues
						callaza_i_sErrMsg += ":\r\n" + callaza_l_LogFile;
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

						callaza_l_LogFile = "";
					}
					// log stop [end]
				}
				else
				{
					// Covers both an empty result and a result without the S_IDD2 column.
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_DokladyPolozkyBulk_01"); // sp vrati prazdny recordset
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				}
			}
		}
		catch (Exception callaza_error)
		{
			// This runs on a worker thread, where a rethrown exception would end the whole process;
			// the error is shown in a message box instead.
			CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_error.Message, 1, "", "", "");
		}
		finally
		{
			// This runs on every exit path, including a stored procedure error or an exception. It
			// reads the declaration key from callaza_i_alBulkImportPar2[0], so that list must
			// still hold the entry added by CALLAZA_m_BulkImport.
			CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkImportPar2[0].ToString(), false);
		}
	}	// CALLAZA_m_ExecuteSP_DokladyPolozkyBulk()

	// THREAD
	private void CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk()
	{
		try
		{
			// callaza_l_bSKIENCompleted allows the follow-up step, and callaza_l_bSKError records
			// that the procedure reported an error.
			bool callaza_l_bSKIENCompleted = false;
			bool callaza_l_bSKError = false;
			// Uses callaza_i_alBulkKumulPar: [0] is the declaration key and [1] is the local
			// currency, both filled by CALLAZA_m_BulkKumul.
			CALLAZA_ResultSP callaza_l_result = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KumulaciaPoloziekHlasenia", callaza_i_alBulkKumulPar); // _IS_
			if (callaza_l_result.CALLAZA_p_IsError)
			{
				callaza_l_bSKError = true;
				// This single procedure message is treated as an error that still lets the run
				// continue: it is shown to the user, and the follow-up step is still considered.
				if (callaza_l_result.CALLAZA_p_ErrorMsg == "sp_CALLAZA_IS_KumulaciaPoloziekHlasenia_03")
				{
					callaza_l_bSKIENCompleted = true;
				}

				// The message box for the error is shown at once, before the follow-up decision,
				// so the user may see two messages in one run.
				callaza_i_sErrMsg = m_GetSPErrorMsg(callaza_l_result.CALLAZA_p_ErrorCode, callaza_l_result.CALLAZA_p_ErrorMsg, true);
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
			}
			else
			{
				callaza_l_bSKIENCompleted = true;
			}

			if (callaza_l_bSKIENCompleted == true)
			{
				// The key is put into the callaza_i_sSelectPOCP query as a literal with its single
				// quotes doubled, and the first value read back is the count compared below.
				string callaza_l_sPOCPSQL = callaza_i_sSelectPOCP.Replace("callaza_parameter", callaza_i_alBulkKumulPar[0].ToString().Replace("'", "''"));
				string callaza_l_sPOCPH = CALLAZA_m_GetFirstValueFromRecord(callaza_l_sPOCPSQL);
				// The reduction runs only for country "SK" and only when the line count read back
				// through callaza_i_sSelectPOCP is above p_LRH. A count that is empty or not a
				// number goes through CALLAZA_m_ParseInt.
				if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "SK" && CALLAZA_m_ParseInt(callaza_l_sPOCPH) > p_LRH)
				{
					// The reduction procedure gets a new list holding only the key, so
					// callaza_i_alBulkKumulPar stays unchanged for the finally block.
					ArrayList callaza_l_alBulkRedPar = new ArrayList();
					callaza_l_alBulkRedPar.Add(callaza_i_alBulkKumulPar[0].ToString());

					callaza_l_result = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_RedukciaHlaseniaX", callaza_l_alBulkRedPar);
					// If the reduction fails after an error was already shown, only the reduction
					// error is shown. Otherwise the _01 text is shown, then a line break and the
					// reduction error.
					if (callaza_l_result.CALLAZA_p_IsError)
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(	callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk_01");
						string callaza_l_sRedError = m_GetSPErrorMsg(callaza_l_result.CALLAZA_p_ErrorCode, callaza_l_result.CALLAZA_p_ErrorMsg, true);
						if (callaza_l_bSKError)
						{
							callaza_i_sErrMsg = callaza_l_sRedError;
						}
						else
						{
							callaza_i_sErrMsg += "\r\n" + callaza_l_sRedError;
						}
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					}
					else
					{
						// After a successful reduction, _03 is used when the first procedure
						// reported its tolerated error, and _02 otherwise. %par1% in either text
						// becomes a line break.
						if (callaza_l_bSKError)
						{
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(	callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk_03");
						}
						else
						{
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(	callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk_02");
						}  
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

						CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkKumulPar[0].ToString(), false);
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					}
				}
				else
				{
					// With no reduction, a completion message appears only when the first
					// procedure succeeded. After the tolerated error, its message was already
					// shown and nothing more is added.
					if (callaza_l_bSKError == false)
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(	callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk_01"); // Import hlaseni je ukoncen	
						CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkKumulPar[0].ToString(), false);
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					}
				}
			}
		}
		catch (Exception callaza_error)
		{
			CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_error.Message, 1, "", "", "");
		}
		finally
		{
			// Releases the declaration lock whatever the outcome, using the key in
			// callaza_i_alBulkKumulPar[0].
			CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkKumulPar[0].ToString(), false);
		}
	}	// CALLAZA_m_ExecuteSP_KumulaciaPoloziekHlaseniaBulk()

	// THREAD
	private void CALLAZA_m_ExecuteSP_OdKumulaciaPoloziekHlaseniaBulk()
	{
		try
		{
			// Uses callaza_i_alBulkRozKumulPar, whose only entry [0] is the declaration key set by
			// CALLAZA_m_BulkRozKumul.
			CALLAZA_ResultSP callaza_l_result = CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_OdKumulaciaPoloziekHlasenia", callaza_i_alBulkRozKumulPar); // _IS_
			// On a procedure error, the text comes from m_GetSPErrorMsg, and this branch does not
			// call CALLAZA_m_BlokujHlasenie. The release happens only in the finally block.
			if (callaza_l_result.CALLAZA_p_IsError)
			{
				callaza_i_sErrMsg = m_GetSPErrorMsg(callaza_l_result.CALLAZA_p_ErrorCode, callaza_l_result.CALLAZA_p_ErrorMsg, true);
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
			}
			else
			{
				// On success, the lock is released before the modal completion message, so the key
				// is free while the message is open.
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExecuteSP_OdKumulaciaPoloziekHlaseniaBulk_01"); // Import hlaseni je ukoncen	
				CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkRozKumulPar[0].ToString(), false);
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
			}
		}
		catch (Exception callaza_error)
		{
			CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_error.Message, 1, "", "", "");
		}
		finally
		{
			// Runs on every exit path, including an exception thrown by CALLAZA_m_RunSP, so the
			// key in callaza_i_alBulkRozKumulPar[0] is always passed to CALLAZA_m_BlokujHlasenie
			// with false.
			CALLAZA_m_BlokujHlasenie(null, callaza_i_alBulkRozKumulPar[0].ToString(), false);
		}
	}	// CALLAZA_m_ExecuteSP_OdKumulaciaPoloziekHlaseniaBulk()
}	// public class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
}	// namespace CALLAZA.INTRASTAT
