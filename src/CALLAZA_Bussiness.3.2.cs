/*
 * Extends the base add-on business class with report helpers for SAPbouiCOM forms. Most lookups
 * take an instance SQL template, replace its callaza_parameter placeholders with form or argument
 * values (text values escaped by CALLAZA_m_SqlText), and read either the first value of the first
 * record or a DataTable. Results are written back into form items, shown as message boxes, or
 * returned as flags to the calling form. CALLAZA_m_OpenFDHL stores the report number and type in
 * CALLAZA_GlobalVars before opening a form, and CALLAZA_m_TestPredoslychHlaseni later reads that
 * type. callaza_i_sErrMsg is reused as scratch space for each localized message.
 */
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base;
using baseCALLAZA = CALLAZA.Base;
using baseAPP = CALLAZA.Base.Application;
using baseFORM = CALLAZA.Base.Form;
using baseSTORED = CALLAZA.Base.StoredProcs;

namespace CALLAZA.INTRASTAT
{
	/// <summary>
	/// Adds report lookups, form checks and settings loading on top of the base business class,
	/// sharing its query helpers, message helpers and add-on references.
	/// </summary>
	public class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
	{
		/// <summary>
		/// Doubles every single quote so the value can sit inside an SQL string literal, e.g. a'b
		/// becomes a''b; null is returned unchanged.
		/// </summary>
		private static string CALLAZA_m_SqlText(string callaza_a_sValue)
		{
			return (callaza_a_sValue == null) ? callaza_a_sValue : callaza_a_sValue.Replace("'", "''");
		}

		/// <summary>
		/// Linear scan over the data supply rows that returns the index of the first row whose
		/// named column value equals the given string with ==. Returns -1 when no row matches or
		/// there are no rows.
		/// </summary>
		public int CALLAZA_m_GetDataSupplyRecordNumber(baseFORM.CALLAZA_FormDataSupply callaza_a_clsFormDataSupply, string callaza_a_sColumnName, string callaza_a_sColumnValue)
		{
			int iRecord = -1;
			for (int i = 0; i < callaza_a_clsFormDataSupply.CALLAZA_p_DataSupply.CALLAZA_p_Rows.Count; i++)
			{
				if (callaza_a_clsFormDataSupply.CALLAZA_p_DataSupply.CALLAZA_p_Rows[i].CALLAZA_p_Columns[callaza_a_sColumnName].CALLAZA_p_Value == callaza_a_sColumnValue)
				{
					iRecord = i;
					break;
				}
			}
			return iRecord;
		}

		/// <summary>
		/// Puts the escaped date into callaza_i_sSelectPlatnost and returns whatever the first
		/// value of the query result is.
		/// </summary>
		public string CALLAZA_m_PodmienkaPlatnostiCiselnika(string callaza_a_sDate)
		{
			string sTemp = "";

			try
			{
				string sSelect = callaza_i_sSelectPlatnost.Replace("callaza_parameter", CALLAZA_m_SqlText(callaza_a_sDate));
				sTemp = this.CALLAZA_m_GetFirstValueFromRecord(sSelect);
			}
			catch (Exception er)
			{
				throw er;
			}

			return sTemp;
		}

		/// <summary>
		/// Builds the validity query from a caller-supplied template with four placeholders. Table
		/// and field go in as given, while value and date are quote-escaped. Only a first result of
		/// exactly "1" counts as valid, so an empty or other result gives false.
		/// </summary>
		public bool CALLAZA_m_JePlatnyCiselnik(string callaza_a_sSelectPlatnostHodnoty, string callaza_a_sTable, string callaza_a_sField, string callaza_a_sValue, string callaza_a_sDate, bool callaza_a_bMsg)
		{
			bool bTemp = false;

			try
			{
				string sSelect = callaza_a_sSelectPlatnostHodnoty.Replace("callaza_parameter1", callaza_a_sTable);
				sSelect = sSelect.Replace("callaza_parameter2", callaza_a_sField);
				sSelect = sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlText(callaza_a_sValue));
				sSelect = sSelect.Replace("callaza_parameter4", CALLAZA_m_SqlText(callaza_a_sDate));
				if (this.CALLAZA_m_GetFirstValueFromRecord(sSelect) == "1")
				{
					bTemp = true;
				}
			}
			catch (Exception er)
			{
				throw er;
			}

			// The message appears only for an invalid value and only when the caller asks for it;
			// %par1% in the localized text becomes the table name.
			if (!bTemp && callaza_a_bMsg)
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_JePlatnyCiselnik_01");
				callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sTable);
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
			}

			return bTemp;
		}

		/// <summary>
		/// Looks up the type of the given report. An empty result opens nothing.
		/// </summary>
		public void CALLAZA_m_OpenFDHL(string callaza_a_sEOHLA, baseFORM.CALLAZA_Form callaza_a_clsParent)
		{
			try
			{
				string sSelect = callaza_i_sSelectTypHlasenia.Replace("callaza_parameter", CALLAZA_m_SqlText(callaza_a_sEOHLA));
				string sTemp = this.CALLAZA_m_GetFirstValueFromRecord(sSelect);
				if (sTemp != "")
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_LoadX_01");
					this.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
					// The globals are set before CALLAZA_m_CreateForm runs, so they already hold
					// this report's number, type and source flag while the form is created.
					CALLAZA_GlobalVars.callaza_glo_sCisloHlasenia = callaza_a_sEOHLA;
					CALLAZA_GlobalVars.callaza_glo_TypHlasenia = sTemp;
					CALLAZA_GlobalVars.callaza_FZHLA_sZdroj = true;
					// Type "1" opens form CALLAZA_FDHLU; every other type opens CALLAZA_FDHLCZ.
					if (sTemp == "1") CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDHLU", callaza_a_clsParent, true);
					else CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDHLCZ", callaza_a_clsParent, true);
				}
			}
			catch (Exception er)
			{
				throw er;
			}
		}

		/// <summary>
		/// Computes the next sequence number for a report and writes it into CALLAZA_ECISH.
		/// </summary>
		public void CALLAZA_m_SetCisloHlasenia(SAPbouiCOM.Form callaza_a_sboForm)
		{
			try
			{
				bool bOK = true;
				// From 2013 on, reports of form CALLAZA_FDHLZ first run CALLAZA_m_ManageZjedHlas;
				// its bOK result is not checked here.
				if (callaza_a_sboForm.TypeEx == "CALLAZA_FDHLZ" && CALLAZA_m_ParseInt(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString()) >= 2013)
				{
					CALLAZA_m_ManageZjedHlas(false, true, true, out bOK);
				}
				// The query is keyed by CALLAZA_EOSJ, the global tok, month and year. The global
				// tok goes in without escaping.
				string sSelect = callaza_i_sSelectCISH.Replace("callaza_parameter1", CALLAZA_m_SqlText(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOSJ").ToString()));
				sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
				sSelect = sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlText(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CMES").ToString()));
				sSelect = sSelect.Replace("callaza_parameter4", CALLAZA_m_SqlText(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString()));
				string sTemp = this.CALLAZA_m_GetFirstValueFromRecord(sSelect);
				// An empty result means no earlier report, so numbering starts at "1"; otherwise
				// the value is incremented, e.g. "3" becomes "4".
				sTemp = (sTemp == "") ? "1" : (CALLAZA_m_ParseInt(sTemp) + 1).ToString();
				CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_ECISH", sTemp);
				callaza_a_sboForm.Refresh();
			}
			catch (Exception er)
			{
				throw er;
			}
		}

		/// <summary>
		/// Returns the item count of a report from callaza_i_sSelectPOCP_Count.
		/// </summary>
		public int CALLAZA_m_GetPocetPoloziek(string callaza_a_sEOHLA)
		{
			int iTemp = 0;
			try
			{
				string sSelect = callaza_i_sSelectPOCP_Count.Replace("callaza_parameter", CALLAZA_m_SqlText(callaza_a_sEOHLA));
				// A null or empty count is whatever CALLAZA_m_ParseInt makes of it.
				iTemp = CALLAZA_m_ParseInt(this.CALLAZA_m_GetFirstValueFromRecord(sSelect));
			}
			catch (Exception er)
			{
				throw er;
			}

			return iTemp;
		}

		/// <summary>
		/// Same pattern as the item count, using the cumulative-item template
		/// callaza_i_sSelectPocetKum.
		/// </summary>
		public int CALLAZA_m_GetPocetKumPoloziek(string callaza_a_sEOHLA)
		{
			int iTemp = 0;
			try
			{
				string sSelect = callaza_i_sSelectPocetKum.Replace("callaza_parameter", CALLAZA_m_SqlText(callaza_a_sEOHLA));
				iTemp = CALLAZA_m_ParseInt(this.CALLAZA_m_GetFirstValueFromRecord(sSelect));
			}
			catch (Exception er)
			{
				throw er;
			}

			return iTemp;
		}

		/// <summary>
		/// Returns the report's function code as the raw first value of
		/// callaza_i_sSelectFunkcnyKod.
		/// </summary>
		public string CALLAZA_m_GetFunkcnyKod(string callaza_a_sEOHLA)
		{
			string sTemp = "";
			try
			{
				string sSelect = callaza_i_sSelectFunkcnyKod.Replace("callaza_parameter", CALLAZA_m_SqlText(callaza_a_sEOHLA));
				sTemp = this.CALLAZA_m_GetFirstValueFromRecord(sSelect);
			}
			catch (Exception er)
			{
				throw er;
			}

			return sTemp;
		}

		/// <summary>
		/// Writes the current item count into CALLAZA_EPOCP. CALLAZA_m_TestSpravnostiNH later
		/// treats the text "0" there as an empty report.
		/// </summary>
		public void CALLAZA_m_RefreshPocetPoloziek(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sEOHLA)
		{
			try
			{
				int iTemp = CALLAZA_m_GetPocetPoloziek(callaza_a_sEOHLA);
				CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EPOCP", iTemp.ToString());
			}
			catch (Exception er)
			{
				throw er;
			}
		}

		/// <summary>
		/// Reads the report total as a decimal and converts it from SQL to SAP number format before
		/// putting it into CALLAZA_ESUMH.
		/// </summary>
		public void m_RefreshSUMH(SAPbouiCOM.Form a_sboForm, string a_sEOHLA)
		{
			try
			{
				string sSelect = this._sSelectSUMH.Replace("callaza_parameter", CALLAZA_m_SqlText(a_sEOHLA));
				decimal decTemp = CALLAZA_m_ParseDecimal(this.CALLAZA_m_GetFirstValueFromRecord(sSelect));
				CALLAZA_m_SetItemValue(a_sboForm, "CALLAZA_ESUMH", CALLAZA_m_ConvertNumberSqlToSap(decTemp.ToString()));
			}
			catch (Exception er)
			{
				throw er;
			}
		}

		/// <summary>
		/// Checks a report and may delete it. This only happens when CALLAZA_CSTAV is "R", the
		/// function code CALLAZA_CFC is "N" or the item count is "0", and a report number is
		/// present.
		/// </summary>
		public void CALLAZA_m_TestSpravnostiNH(SAPbouiCOM.Form callaza_a_sboForm)
		{
			try
			{
				if (CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CSTAV").ToString() == "R")
				{
					string sTemp = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CFC").ToString();

					if (sTemp == "N" || CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EPOCP").ToString() == "0")
					{
						string sEOHLA = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOHLA@").ToString();
						if (sEOHLA != "")
						{
							string sTok = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOSJ").ToString();
							string sMes = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CMES").ToString();
							string sRok = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString();
							string sSelect = callaza_i_sSelectCountFC.Replace("callaza_parameter1", CALLAZA_m_SqlText(sTok));
							sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
							sSelect = sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlText(sMes));
							sSelect = sSelect.Replace("callaza_parameter4", CALLAZA_m_SqlText(sRok));
							sSelect = sSelect.Replace("callaza_parameter0", CALLAZA_m_SqlText(sEOHLA));
							// The result must hold a row for each code N, O, M and D, because each
							// Select(...)[0] below indexes its first match; a missing code throws
							// and the exception is rethrown.
							DataTable dtFC = this.CALLAZA_m_GetDataTable(sSelect);
							if (dtFC.Rows.Count > 0)
							{
								bool bOK = false;
								int iCntN = CALLAZA_m_ParseInt(dtFC.Select("fc='N'")[0]["cnt"].ToString());
								int iCntO = CALLAZA_m_ParseInt(dtFC.Select("fc='O'")[0]["cnt"].ToString());
								int iCntM = CALLAZA_m_ParseInt(dtFC.Select("fc='M'")[0]["cnt"].ToString());
								int iCntD = CALLAZA_m_ParseInt(dtFC.Select("fc='D'")[0]["cnt"].ToString());
								// Deletion is skipped when N reports exist together with either D
								// reports or a form code of "D". Example: N=1, D=0, code "N" shows
								// message 01 and deletes. N=0 with D+O>0 shows message 02 and
								// deletes. With N, D and O all 0 nothing happens.
								if (!(iCntN > 0 && (iCntD > 0 || sTemp == "D")))
								{
									if (iCntN > 0)
									{
										callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestSpravnostiNH_01");
										CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
										bOK = true;
									}
									else if (iCntD + iCntO > 0)
									{
										callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestSpravnostiNH_02");
										CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
										bOK = true;
									}
								}
								if (bOK)
								{
									string sSP = "";
									// Form codes "M" and "D" call the corrective-report procedure;
									// any other code calls the plain one. Both names are built
									// from the add-on prefix and code, and the report number is
									// the single parameter.
									if (sTemp == "M" || sTemp == "D") sSP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprHlasenia";
									else sSP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieHlasenia";
									CALLAZA.Base.StoredProcs.CALLAZA_StoredProc clsSP = new CALLAZA.Base.StoredProcs.CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
									ArrayList alParams = new ArrayList();
									alParams.Add(sEOHLA);
									CALLAZA.Base.StoredProcs.CALLAZA_ResultSP clsResSP = clsSP.CALLAZA_m_RunSP(sSP, alParams);
									// On failure the procedure's own error text is shown. Only on
									// success is message 10 shown and FZHLA refreshed.
									if (clsResSP.CALLAZA_p_IsError)
									{
										CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsResSP.CALLAZA_p_ErrorMsg, 1, "", "", "");
									}
									else
									{
										this.CALLAZA_m_SetMessageBox(10, 1, "", "", "");
										this.CALLAZA_m_RefreshFZHLA();
									}
								}
							}
						}
					}
				}
			}
			catch (Exception er)
			{
				throw er;
			}
		}

		/// <summary>
		/// Returns true when a message about the function-code counts was shown. Only the N and D
		/// counts decide the result.
		/// </summary>
		public bool CALLAZA_m_TestNulovehoHlasenia(SAPbouiCOM.Form callaza_a_sboForm)
		{
			bool bTemp = false;
			try
			{
				string sEOHLA = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOHLA@").ToString();
				// An empty report number becomes "0" so the query still gets a value for
				// callaza_parameter0.
				sEOHLA = (sEOHLA == "")? "0": sEOHLA;
				string sTok = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOSJ").ToString();
				string sMes = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CMES").ToString();
				string sRok = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString();
				string sSelect = callaza_i_sSelectCountFC.Replace("callaza_parameter1", CALLAZA_m_SqlText(sTok));
				sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
				sSelect = sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlText(sMes));
				sSelect = sSelect.Replace("callaza_parameter4", CALLAZA_m_SqlText(sRok));
				sSelect = sSelect.Replace("callaza_parameter0", CALLAZA_m_SqlText(sEOHLA));
				DataTable dtFC = this.CALLAZA_m_GetDataTable(sSelect);
				if (dtFC.Rows.Count > 0)
				{
					int iCntN = CALLAZA_m_ParseInt(dtFC.Select("fc='N'")[0]["cnt"].ToString());
					int iCntO = CALLAZA_m_ParseInt(dtFC.Select("fc='O'")[0]["cnt"].ToString());
					int iCntM = CALLAZA_m_ParseInt(dtFC.Select("fc='M'")[0]["cnt"].ToString());
					int iCntD = CALLAZA_m_ParseInt(dtFC.Select("fc='D'")[0]["cnt"].ToString());
					// N>0 with D=0 gives message 3 and true; N=0 with D>0 gives message 4 and
					// true. When both are positive or both are zero, the result is false.
					if (!(iCntN > 0 && iCntD > 0))
					{
						if (iCntN > 0)
						{
							this.CALLAZA_m_SetMessageBox(3, 1, "", "", "");
							bTemp = true;
						}
						else if (iCntD > 0)
						{
							this.CALLAZA_m_SetMessageBox(4, 1, "", "", "");
							bTemp = true;
						}
					}
				}
			}
			catch (Exception er)
			{
				throw er;
			}

			return bTemp;
		}

		/// <summary>
		/// Returns true unless a later report in a sequence conflicts with the earlier one.
		/// Sequence number "1" or empty skips every check, e.g. ECISH "1" returns true without a
		/// query.
		/// </summary>
		public bool CALLAZA_m_TestPredoslychHlaseni(SAPbouiCOM.Form callaza_a_sboForm)
		{
			bool bTemp = true;
			try
			{
				string sECISH = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ECISH").ToString();
				if (sECISH != "" && CALLAZA_m_ParseInt(sECISH) > 1)
				{
					string sTok = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOSJ").ToString();
					string sMes = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CMES").ToString();
					string sRok = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString();
					string sSelect = callaza_i_sSelectPredosleHlas.Replace("callaza_parameter1", CALLAZA_m_SqlText(sTok));
					sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
					sSelect = sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlText(sMes));
					sSelect = sSelect.Replace("callaza_parameter4", CALLAZA_m_SqlText(sRok));
					sSelect = sSelect.Replace("callaza_parameter5", CALLAZA_m_SqlText(sECISH));
					// The query uses the sequence number as callaza_parameter5, and only the first
					// returned row is compared.
					DataTable dtPrHl = this.CALLAZA_m_GetDataTable(sSelect);
					if (dtPrHl.Rows.Count > 0)
					{
						string sOZ = dtPrHl.Rows[0]["U_CALLAZA_OZ"].ToString();
						string sZJED = dtPrHl.Rows[0]["U_CALLAZA_ZJED"].ToString();
						// The order of checks matters. The zero-report test runs first and shows
						// its own message, then a CALLAZA_EOZ mismatch gives message 6.
						if (CALLAZA_m_TestNulovehoHlasenia(callaza_a_sboForm))
						{
							bTemp = false;
						}
						else if (sOZ != CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOZ").ToString())
						{
							this.CALLAZA_m_SetMessageBox(6, 1, "", "", "");
							bTemp = false;
						}
						else if (sZJED == "1")
						{
							if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "2")
							{
								this.CALLAZA_m_SetMessageBox(7, 1, "", "", "");
								bTemp = false;
							}
						}
						else if (sZJED == "2")
						{
							if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "1")
							{
								this.CALLAZA_m_SetMessageBox(8, 1, "", "", "");
								bTemp = false;
							}
						}
					}
				}
			}
			catch (Exception er)
			{
				throw er;
			}

			return bTemp;
		}

		/// <summary>
		/// Prints the report named in CALLAZA_EOHLA@ through a CALLAZA_TlacHlasenia built on the
		/// given business object. Unlike the other methods, errors are shown in a message box
		/// rather than rethrown.
		/// </summary>
		public void CALLAZA_m_TlacHlasenia(SAPbouiCOM.Form callaza_a_sboForm, CALLAZA_Bussiness callaza_a_clsBussiness)
		{
			try
			{
				CALLAZA_TlacHlasenia clsTlac = new CALLAZA_TlacHlasenia(callaza_a_clsBussiness);
				string sEOHLA = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOHLA@").ToString();
				clsTlac.CALLAZA_m_TlacHlasenie(sEOHLA);
			}
			catch (Exception er)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(er.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Loads add-on settings from the first settings row into instance fields. If no row
		/// exists, the fields stay unchanged.
		/// </summary>
		public void CALLAZA_m_GetAddOnSettings()
		{
			DataTable dtTemp = null;
			try
			{
				dtTemp = this.CALLAZA_m_GetNastavenia();
				if (dtTemp.Rows.Count > 0)
				{
					// Only DPP defaults to 0 when empty. LPP, LZV and LRH use int.Parse, so an
					// empty or non-numeric value throws, and the catch returns silently with the
					// fields assigned so far kept.
					this.callaza_i_iDPP = (dtTemp.Rows[0]["U_CALLAZA_DPP"].ToString()!="")? CALLAZA_m_ParseInt(dtTemp.Rows[0]["U_CALLAZA_DPP"].ToString()) : 0;
					this.callaza_i_sTYPD = dtTemp.Rows[0]["U_CALLAZA_TYPD"].ToString();
					this.callaza_i_sANP = dtTemp.Rows[0]["U_CALLAZA_ANP"].ToString();
					this.callaza_i_iLPP = int.Parse(dtTemp.Rows[0]["U_CALLAZA_LPP"].ToString());
					this.callaza_i_sKPCS = dtTemp.Rows[0]["U_CALLAZA_KPCS"].ToString();
					this._sDO = dtTemp.Rows[0]["U_CALLAZA_DO"].ToString();
					this._sDP = dtTemp.Rows[0]["U_CALLAZA_DP"].ToString();
					this._sDOPR = dtTemp.Rows[0]["U_CALLAZA_DOPR"].ToString();
					// Flags are true only for the exact text "Y"; any other value gives false.
					this._bDRFH = dtTemp.Rows[0]["U_CALLAZA_DRFH"].ToString() == "Y";
					this._bORFH = dtTemp.Rows[0]["U_CALLAZA_ORFH"].ToString() == "Y";
					this._bAZV = dtTemp.Rows[0]["U_CALLAZA_AZV"].ToString() == "Y";
					this._iLZV = int.Parse(dtTemp.Rows[0]["U_CALLAZA_LZV"].ToString());
					this._iLRH = int.Parse(dtTemp.Rows[0]["U_CALLAZA_LRH"].ToString());
				}
			}
			catch
			{
				return;
			}
			finally
			{
				// Runs on both the normal and the failing path, so the table is always handed to
				// CALLAZA_m_ReleaseDataTable.
				this.CALLAZA_m_ReleaseDataTable(dtTemp);
			}
		}

		/// <summary>
		/// Returns the report's currency, or the add-on's local currency when the query gives an
		/// empty string. Exceptions are swallowed, so the result is whatever sTemp held at that
		/// point.
		/// </summary>
		public string CALLAZA_m_GetDocLocalCurrency(string callaza_a_sIHLA)
		{
			string sTemp = "";
			try
			{
				string sSelect = callaza_i_sSelectLocalCurrency.Replace("callaza_parameter", CALLAZA_m_SqlText(callaza_a_sIHLA));
				sTemp = this.CALLAZA_m_GetFirstValueFromRecord(sSelect);
				if (sTemp == "")
				{
					sTemp = this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
				}
			}
			catch
			{
			}

			return sTemp;
		}

		/// <summary>
		/// Counts add-on records in the given old local currency for one year and month.
		/// </summary>
		public int CALLAZA_m_AddonRecordsSKKCount(string callaza_a_sLCOld, string callaza_a_sRok, string callaza_a_sMes)
		{
			int iTemp = 0;
			try
			{
				string sSelect = callaza_i_sSelectAddonRecordsSKK.Replace("callaza_parameter1", CALLAZA_m_SqlText(callaza_a_sLCOld));
				sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlText(callaza_a_sRok));
				sSelect = sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlText(callaza_a_sMes));
				iTemp = this.CALLAZA_m_ParseInt(this.CALLAZA_m_GetFirstValueFromRecord(sSelect));
			}
			catch (Exception er)
			{
				throw er;
			}
			return iTemp;
		}

		/// <summary>
		/// Validates a report item for document type a_sTD and year a_sRok. sErr1 collects values
		/// that are missing, and sErr2 collects values that must stay empty for type "ZV". Each
		/// list is shown in its own message box after a header, and either one makes the result
		/// false.
		/// </summary>
		public bool CALLAZA_m_TestPOLU1(SAPbouiCOM.Form callaza_a_sboForm, string a_sTD, string a_sRok)
		{
			bool bOK = true;
			string sErr1 = "", sErr2 = "", sTemp = "";

			try
			{
				//-- Zakladne
				if (CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD").ToString() == "")
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_01");
					sErr1 += callaza_i_sErrMsg;
				}

				sTemp = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CCLST").ToString();
				if (CALLAZA_m_EmptyItem(sTemp))
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_04");
					sErr1 += callaza_i_sErrMsg;
				}

				sTemp = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOA").ToString();
				string sTempB = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOB").ToString();
				// For type "ZV" both CALLAZA_EDOA and CALLAZA_EDOB must be empty; for other types
				// CALLAZA_EDOA is required. Missing values go to the first error list, forbidden
				// ones to the second.
				if ((CALLAZA_m_EmptyItem(sTemp) && a_sTD != "ZV") || ((!CALLAZA_m_EmptyItem(sTemp) || !CALLAZA_m_EmptyItem(sTempB)) && a_sTD == "ZV"))
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_03");
					if (a_sTD != "ZV")
					{
						sErr1 += callaza_i_sErrMsg;
					}
					else
					{
						sErr2 += callaza_i_sErrMsg;
					}
				}

				sTemp = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CDP").ToString();
				if ((CALLAZA_m_EmptyItem(sTemp) && a_sTD != "ZV") || (!CALLAZA_m_EmptyItem(sTemp) && a_sTD == "ZV"))
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_06");
					if (a_sTD != "ZV")
					{
						sErr1 += callaza_i_sErrMsg;
					}
					else
					{
						sErr2 += callaza_i_sErrMsg;
					}
				}

				sTemp = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CDOPR").ToString();
				if ((CALLAZA_m_EmptyItem(sTemp) && a_sTD != "ZV") || (!CALLAZA_m_EmptyItem(sTemp) && a_sTD == "ZV"))
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_07");
					if (a_sTD != "ZV")
					{
						sErr1 += callaza_i_sErrMsg;
					}
					else
					{
						sErr2 += callaza_i_sErrMsg;
					}
				}

				if (CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF").ToString() == "")
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_08");
					sErr1 += callaza_i_sErrMsg;
				}

				// CALLAZA_CKPOV is checked only when the global tok is "A", or when it is "D" and
				// the year is above 2021. Example: "2022" with "D" is checked and "2021" is not.
				// int.Parse throws on a non-numeric year, but only when the tok is "D".
				if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A" || (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && int.Parse(a_sRok) > 2021))
				{
					sTemp = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CKPOV").ToString();
					if ((CALLAZA_m_EmptyItem(sTemp) && a_sTD != "ZV") || (!CALLAZA_m_EmptyItem(sTemp) && a_sTD == "ZV"))
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_09");
						if (a_sTD != "ZV")
						{
							sErr1 += callaza_i_sErrMsg;
						}
						else
						{
							sErr2 += callaza_i_sErrMsg;
						}
					}
				}

				// CALLAZA_CREG is never required; it is only reported when filled on a "ZV" item.
				sTemp = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CREG").ToString();
				if (!CALLAZA_m_EmptyItem(sTemp) && a_sTD == "ZV")
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_05");
					sErr2 += callaza_i_sErrMsg;
				}

				//-- Msg
				if (sErr1 != "")
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_10");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + sErr1, 1, "", "", "");
					bOK = false;
				}

				if (sErr2 != "")
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_11");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + sErr2, 1, "", "", "");
					bOK = false;
				}

			}
			catch (Exception er)
			{
				throw er;
			}

			return bOK;
		}
	}
}
