/*
 * Validation and lookup helpers for INTRASTAT report forms, built on the base business class. They
 * read values from form items, put them into query templates held elsewhere in the class, and run
 * the queries through the shared record and data table helpers. The TestPOLU methods check the
 * header and the item fields in stages and return false at the first blocking problem.
 * TestSpravnostiNH and TestNulovehoHlasenia count existing reports by the fc code to find
 * inconsistent sets, and TestSpravnostiNH can delete a report through a stored procedure. Settings
 * loaded by CALLAZA_m_GetAddOnSettings go into instance fields that other members of the class
 * read.
 */
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base.StoredProcs;
using SAPbobsCOM;



namespace CALLAZA.INTRASTAT
{
	/// <summary>
	/// Most methods wrap their body in try/catch and rethrow, so errors reach the caller. The
	/// exceptions are CALLAZA_m_TlacHlasenia, CALLAZA_m_GetAddOnSettings and
	/// CALLAZA_m_GetDocLocalCurrency, which handle their own errors.
	/// </summary>
	public class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
	{
        
        #region UDF INTRASTAT

		/// <summary>
		/// Returns the count that callaza_i_sSelectPOCP_Count reports for one report id, read from
		/// the first value of the result and converted with CALLAZA_m_ParseInt.
		/// </summary>
		public int CALLAZA_m_GetPocetPoloziek(string callaza_a_sEOHLA)
		{
			

			int vysledok = 0;
			try
			{
				// Apostrophes in the id are doubled before it replaces the single placeholder, so
				// the value stays inside a quoted SQL literal.
				string dotaz = callaza_i_sSelectPOCP_Count.Replace("callaza_parameter", CALLAZA_m_EscapeSqlValue(callaza_a_sEOHLA));
				vysledok = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(dotaz));
			}
			catch(Exception ex)
			{	
				throw ex;
			}
			finally
			{
		
			}

			return vysledok;
		}


		/// <summary>
		/// Works like CALLAZA_m_GetPocetPoloziek but runs the callaza_i_sSelectPocetKum template
		/// against the same report id.
		/// </summary>
		public int CALLAZA_m_GetPocetKumPoloziek(string callaza_a_sEOHLA)
		{
			

			int vysledok = 0;
			try
			{
				string dotaz = callaza_i_sSelectPocetKum.Replace("callaza_parameter", CALLAZA_m_EscapeSqlValue(callaza_a_sEOHLA));
				vysledok = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(dotaz));
			}
			catch(Exception ex)
			{	
				throw ex;
			}
			finally
			{
		
			}

			return vysledok;
		}


		/// <summary>
		/// Returns the first value of callaza_i_sSelectFunkcnyKod for the given report id as a
		/// string. The value is not converted.
		/// </summary>
		public string CALLAZA_m_GetFunkcnyKod(string callaza_a_sEOHLA)
		{
			

			string kod = "";
			try
			{
				string dotaz = callaza_i_sSelectFunkcnyKod.Replace("callaza_parameter", CALLAZA_m_EscapeSqlValue(callaza_a_sEOHLA));
				kod = CALLAZA_m_GetFirstValueFromRecord(dotaz);
			}
			catch(Exception ex)
			{	
				throw ex;
			}
			finally
			{
		
			}

			return kod;
		}


		

		/// <summary>
		/// Writes the current item count of a report into CALLAZA_EPOCP. CALLAZA_m_TestSpravnostiNH
		/// later compares that field with "0", so this refresh should run before the check.
		/// </summary>
		public void CALLAZA_m_RefreshPocetPoloziek(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sEOHLA)
		{
			

			try
			{
				int pocetPoloziek = CALLAZA_m_GetPocetPoloziek(callaza_a_sEOHLA);
				// The count is stored as text, so an empty report shows as "0".
				CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EPOCP", pocetPoloziek.ToString());
			}
			catch(Exception ex)
			{	
				throw ex;
			}
			finally
			{
		
			}
			
		}


		/// <summary>
		/// For a form in status "R", checks whether the set of reports for the same unit, period
		/// and global token is consistent. If it is not, the method shows a message and deletes the
		/// current report through a stored procedure.
		/// </summary>
		public void CALLAZA_m_TestSpravnostiNH(SAPbouiCOM.Form callaza_a_sboForm)
		{
			

			try
			{
				// Only forms whose CALLAZA_CSTAV is "R" are checked. Any other status leaves the
				// method without effect.
				if(CALLAZA_m_GetItemValue(callaza_a_sboForm,"CALLAZA_CSTAV").ToString() == "R")
				{
					string cfc = CALLAZA_m_GetItemValue(callaza_a_sboForm,"CALLAZA_CFC").ToString();
					// The check runs only when the report's fc code is "N" or when it has no
					// items, that is, CALLAZA_EPOCP equals "0".
					if(cfc == "N" || CALLAZA_m_GetItemValue(callaza_a_sboForm,"CALLAZA_EPOCP").ToString() == "0")
					{
						string sIOHLA = CALLAZA_m_GetItemValue(callaza_a_sboForm,"CALLAZA_EOHLA@").ToString();
						// An empty report id means there is no stored report yet, so there is
						// nothing to count or delete.
						if(sIOHLA != "")
						{
							string siO = CALLAZA_m_GetItemValue(callaza_a_sboForm,"CALLAZA_EOSJ").ToString();
							string rok = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CMES").ToString();
							string mesiac = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString();

							// Placeholders 1 to 4 receive unit, token, year and month, and
							// placeholder 0 receives the report id. CALLAZA_m_TestNulovehoHlasenia
							// fills the same template in the same order.
							string dotaz = callaza_i_sSelectCountFC.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(siO));
							dotaz = dotaz.Replace("callaza_parameter2", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
							dotaz = dotaz.Replace("callaza_parameter3", CALLAZA_m_EscapeSqlValue(rok));
							dotaz = dotaz.Replace("callaza_parameter4", CALLAZA_m_EscapeSqlValue(mesiac));
							dotaz = dotaz.Replace("callaza_parameter0", CALLAZA_m_EscapeSqlValue(sIOHLA));
							DataTable tabulka = CALLAZA_m_GetDataTable(dotaz);
							// Each Select below takes row [0] of the rows matching one fc value,
							// so the query result needs a row for each of N, O, M and D.
							if(tabulka.Rows.Count > 0)
							{
								bool chybaZaznamu = false;
								int cntN = CALLAZA_m_ParseInt(tabulka.Select("fc='N'")[0]["cnt"].ToString());
								int cntO = CALLAZA_m_ParseInt(tabulka.Select("fc='O'")[0]["cnt"].ToString());
								int cntM = CALLAZA_m_ParseInt(tabulka.Select("fc='M'")[0]["cnt"].ToString());
								int cntD = CALLAZA_m_ParseInt(tabulka.Select("fc='D'")[0]["cnt"].ToString());

								

								// An error is possible only when no N report exists, or when no D
								// report exists and this report is not itself a D. Example:
								// cntN=1, cntD=0, cfc="N" gives the first message; cntN=0, cntO=2
								// gives the second; all counts zero gives no error.
								if(cntN <= 0 || (cntD <= 0 && cfc != "D"))
								{
									if(cntN > 0)
									{
										// Case of an N report with no D report: message _01 is
										// shown and the report is marked for deletion.
										callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestSpravnostiNH_01");
										CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,1,"OK","","");
										chybaZaznamu = true;
									}
									else if(cntD + cntO > 0)
									{
										// Case with no N report but some O or D reports: message
										// _02 is shown and the report is marked for deletion.
										callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestSpravnostiNH_02");
										CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,1,"OK","","");
										chybaZaznamu = true;
									}
								}

								if(chybaZaznamu)
								{
									string sp = "";
									// The fc code picks the procedure. M and D reports use the
									// _VymazanieOprHlasenia procedure, every other code uses
									// _VymazanieHlasenia. Both names start with "sp_" and the
									// add-on prefix and code.
									if(cfc == "M" || cfc == "D")
									{
										sp = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprHlasenia";
									}
									else
									{
										sp = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieHlasenia";
									}
									// The procedure receives one parameter, the report id taken
									// from CALLAZA_EOHLA@.
									CALLAZA.Base.StoredProcs.CALLAZA_StoredProc spvymazanie = new CALLAZA.Base.StoredProcs.CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
									ArrayList pamspola = new ArrayList();
									pamspola.Add(sIOHLA);
									CALLAZA_ResultSP rvs = spvymazanie.CALLAZA_m_RunSP(sp, pamspola);

									// A failed procedure shows its own error text. On success,
									// message 10 is shown and CALLAZA_m_RefreshFZHLA reloads the
									// form data.
									if(rvs.CALLAZA_p_IsError)
									{
										CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rvs.CALLAZA_p_ErrorMsg,1,"","","");
									}	
									else
									{
										CALLAZA_m_SetMessageBox(10, 1, "", "", "");
										CALLAZA_m_RefreshFZHLA();
									}
								}

							}

						}
					}		
				}
			}
			catch(Exception ex)
			{	
				throw ex;
			}
			finally
			{
		
			}
			
		}


		
		/// <summary>
		/// Counts reports by fc for the form's unit, period and token, and returns true after it
		/// has shown a warning about an N report without a D report or the reverse. It returns
		/// false when both kinds exist or neither does.
		/// </summary>
		public bool CALLAZA_m_TestNulovehoHlasenia(SAPbouiCOM.Form callaza_a_sboForm)
		{

			bool vysledok = false;
			try
			{
				string sIOHLA = CALLAZA_m_GetItemValue(callaza_a_sboForm,"CALLAZA_EOHLA@").ToString();
				// An empty report id becomes "0" so that placeholder 0 always receives a value,
				// even for a report that is not saved yet.
				sIOHLA = (sIOHLA == "" ? "0" : sIOHLA);
				string siO = CALLAZA_m_GetItemValue(callaza_a_sboForm,"CALLAZA_EOSJ").ToString();
				string rok = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CMES").ToString();
				string mesiac = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString();

				string dotaz = callaza_i_sSelectCountFC.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(siO));
				dotaz = dotaz.Replace("callaza_parameter2", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
				dotaz = dotaz.Replace("callaza_parameter3", CALLAZA_m_EscapeSqlValue(rok));
				dotaz = dotaz.Replace("callaza_parameter4", CALLAZA_m_EscapeSqlValue(mesiac));
				dotaz = dotaz.Replace("callaza_parameter0", CALLAZA_m_EscapeSqlValue(sIOHLA));
				DataTable tabulka = CALLAZA_m_GetDataTable(dotaz);
				if(tabulka.Rows.Count > 0)
				{
					int cntN = CALLAZA_m_ParseInt(tabulka.Select("fc='N'")[0]["cnt"].ToString());
					int cntO = CALLAZA_m_ParseInt(tabulka.Select("fc='O'")[0]["cnt"].ToString());
					int cntM = CALLAZA_m_ParseInt(tabulka.Select("fc='M'")[0]["cnt"].ToString());
					int cntD = CALLAZA_m_ParseInt(tabulka.Select("fc='D'")[0]["cnt"].ToString());


					// Example: cntN=2, cntD=0 shows message 3 and returns true; cntN=0, cntD=1
					// shows message 4 and returns true; cntN=1, cntD=1 returns false.
					if(cntN <= 0 || cntD <= 0)
					{
						if(cntN > 0)
						{
							CALLAZA_m_SetMessageBox(3, 1, "", "", "");
							vysledok = true;
							
						}
						else if(cntD > 0)
						{
							CALLAZA_m_SetMessageBox(4, 1, "", "", "");
							vysledok = true;
						}

					}

				}

			}
			catch(Exception ex)
			{	
				throw ex;
			}
			finally
			{
		
			}

			return vysledok;
		}


		/// <summary>
		/// Compares the current report with the previous report of the same unit and period. It
		/// returns false after showing a message when the two do not match, and true in all other
		/// cases, including the first report.
		/// </summary>
		public bool CALLAZA_m_TestPredoslychHlaseni(SAPbouiCOM.Form callaza_a_sboForm)
		{

			bool vysledok = true;
			try
			{
				string cish = CALLAZA_m_GetItemValue(callaza_a_sboForm,"CALLAZA_ECISH").ToString();
				// Runs only when CALLAZA_ECISH is above 1. An empty value or a value of 1 means
				// there is no previous report, and the method returns true.
				if(cish != "" && CALLAZA_m_ParseInt(cish) > 1)
				{

					string siO = CALLAZA_m_GetItemValue(callaza_a_sboForm,"CALLAZA_EOSJ").ToString();
					string rok = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CMES").ToString();
					string mesiac = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CROK").ToString();

					string dotaz = callaza_i_sSelectPredosleHlas.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(siO));
					dotaz = dotaz.Replace("callaza_parameter2", CALLAZA_GlobalVars.callaza_glo_sGlobalTok);
					dotaz = dotaz.Replace("callaza_parameter3", CALLAZA_m_EscapeSqlValue(rok));
					dotaz = dotaz.Replace("callaza_parameter4", CALLAZA_m_EscapeSqlValue(mesiac));
					dotaz = dotaz.Replace("callaza_parameter5", CALLAZA_m_EscapeSqlValue(cish));
					DataTable tabulka = CALLAZA_m_GetDataTable(dotaz);

					if(tabulka.Rows.Count > 0)
					{
						// Only the first returned row is compared, so the template decides which
						// earlier report counts as the previous one.
						string vozPredosle = tabulka.Rows[0]["U_CALLAZA_OZ"].ToString();
						string typPredosle = tabulka.Rows[0]["U_CALLAZA_ZJED"].ToString();


						// The count check runs first. If it fails it has already shown its own
						// message, and the OZ and type checks below are skipped.
						if(CALLAZA_m_TestNulovehoHlasenia(callaza_a_sboForm))
						{
							vysledok = false;
						}
						else if(vozPredosle != CALLAZA_m_GetItemValue(callaza_a_sboForm,"CALLAZA_EOZ").ToString())
						{
							// The OZ value of the previous report differs from CALLAZA_EOZ on the
							// form.
							CALLAZA_m_SetMessageBox(6, 1, "", "", "");
							vysledok = false;
						}
						else if(typPredosle == "1")
						{
							// A previous report of type "1" conflicts only with the global report
							// type "2". Any other global type passes.
							if(CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "2")
							{
								CALLAZA_m_SetMessageBox(7, 1, "", "", "");
								vysledok = false;
							}

						}
						else if(typPredosle == "2" && CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "1")
						{
							// The reverse conflict: a previous report of type "2" and the global
							// type "1". Other type pairs reach no branch and keep the result true.
							CALLAZA_m_SetMessageBox(8, 1, "", "", "");
							vysledok = false;
						}


					}


				}
			}
			catch(Exception ex)
			{	
				throw ex;
			}
			finally
			{
		
			}

			return vysledok;
		}

        /// <summary>
        /// Prints the report whose id is in CALLAZA_EOHLA@ through a CALLAZA_TlacHlasenia built on
        /// the given business instance. Any exception is shown in a message box and is not rethrown
        /// to the caller.
        /// </summary>
        public void CALLAZA_m_TlacHlasenia(SAPbouiCOM.Form callaza_a_sboForm, CALLAZA_Bussiness callaza_a_clsBussiness)
        {
            try
            {
                CALLAZA_TlacHlasenia clsTlac = new CALLAZA_TlacHlasenia(callaza_a_clsBussiness);
                string iHLA_ID = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOHLA@").ToString();
                clsTlac.CALLAZA_m_TlacHlasenie(iHLA_ID);
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        

        /// <summary>
        /// Loads the add-on settings from the first row of CALLAZA_m_GetNastavenia into instance
        /// fields. An empty table leaves all fields unchanged.
        /// </summary>
        public void CALLAZA_m_GetAddOnSettings()
        {

            DataTable datatable = null;
            try
            {
                datatable = CALLAZA_m_GetNastavenia();

                if (datatable.Rows.Count > 0)
                {
                    // An empty DPP setting becomes 0. Any other value goes through
                    // CALLAZA_m_ParseInt.
                    if (datatable.Rows[0]["U_CALLAZA_DPP"].ToString() != "")
                    {
                        callaza_i_iDPP = CALLAZA_m_ParseInt(datatable.Rows[0]["U_CALLAZA_DPP"].ToString());
                    }
                    else
                    {
                        callaza_i_iDPP = 0;
                    }

                    callaza_i_sTYPD = datatable.Rows[0]["U_CALLAZA_TYPD"].ToString();
                    callaza_i_sANP = datatable.Rows[0]["U_CALLAZA_ANP"].ToString();
                    // LPP uses int.Parse, so an empty or non-numeric value throws. The empty catch
                    // swallows that exception, and KPCS, DO, DP, DOPR, DRFH and ORFH then keep
                    // their earlier values.
                    callaza_i_iLPP = int.Parse(datatable.Rows[0]["U_CALLAZA_LPP"].ToString());
                    callaza_i_sKPCS = datatable.Rows[0]["U_CALLAZA_KPCS"].ToString();
                    _sDO = datatable.Rows[0]["U_CALLAZA_DO"].ToString();
                    _sDP = datatable.Rows[0]["U_CALLAZA_DP"].ToString();
                    _sDOPR = datatable.Rows[0]["U_CALLAZA_DOPR"].ToString();
                    // These flags are true only for the exact value "Y". Any other text, including
                    // an empty value, gives false.
                    _bDRFH = (datatable.Rows[0]["U_CALLAZA_DRFH"].ToString() == "Y");
                    _bORFH = (datatable.Rows[0]["U_CALLAZA_ORFH"].ToString() == "Y");

                }
            }
            catch
            {
                
            }
            finally
            {

                // The table is released in finally, so this happens after both success and a
                // swallowed failure. The variable starts as null and stays null if
                // CALLAZA_m_GetNastavenia itself throws.
                CALLAZA_m_ReleaseDataTable(datatable);

            }



        }

        /// <summary>
        /// Returns the local currency recorded for a report. It falls back to the add-on's local
        /// currency when the query returns an empty value. Exceptions are swallowed, and if the
        /// query fails the result is "".
        /// </summary>
        public string CALLAZA_m_GetDocLocalCurrency(string callaza_a_sIHLA)
        {

            string vysledok = ""; 

            try
            {
                string dotaz = callaza_i_sSelectLocalCurrency.Replace("callaza_parameter", CALLAZA_m_EscapeSqlValue(callaza_a_sIHLA));
                vysledok = CALLAZA_m_GetFirstValueFromRecord(dotaz);
                // Example: an empty query result returns CALLAZA_p_LocalCurrency, while a stored
                // currency code is returned unchanged.
                if (vysledok == "") vysledok = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
            }
            catch
            {

            }
  
            return vysledok; 

        }



        /// <summary>
        /// Counts add-on records for a given old local currency, year and month, using
        /// callaza_i_sSelectAddonRecordsSKK. Each of the three values is escaped and goes into
        /// placeholders 1 to 3 in that order.
        /// </summary>
        public int CALLAZA_m_AddonRecordsSKKCount(string callaza_a_sLCOld, string callaza_a_sRok, string callaza_a_sMes)
        {


            int vysledok = 0;
            try
            {
                string dotaz = callaza_i_sSelectAddonRecordsSKK.Replace("callaza_parameter1", CALLAZA_m_EscapeSqlValue(callaza_a_sLCOld));
                dotaz = dotaz.Replace("callaza_parameter2", CALLAZA_m_EscapeSqlValue(callaza_a_sRok));
                dotaz = dotaz.Replace("callaza_parameter3", CALLAZA_m_EscapeSqlValue(callaza_a_sMes));
                
                vysledok = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(dotaz));
            }
            catch (Exception ex)
            {
                throw ex;
            }


            return vysledok;

        }



        /// <summary>
        /// Test povinných polí na organizačnej jednotke
        /// </summary>
        /// <param name="callaza_a_sboForm">Formulár, ktoré sa má testovať</param>
        /// <returns>TRUE - ak je test OK, FALSE - ak je nejaká chyba</returns>
		public bool CALLAZA_m_TestPOLU1(SAPbouiCOM.Form callaza_a_sboForm, string a_sRok)
		{
			// Unlike TestPOLU2 and TestPOLU3, this method checks every field. It appends each
			// error text to sChyba and shows them together in one message box.
			bool vysledok = true;
            string sChyba = "";
			try
			{
				
				// Message _01 applies when CALLAZA_EKOD is exactly empty. The other fields are
				// tested with CALLAZA_m_EmptyItem instead.
				if(CALLAZA_m_GetItemValue(callaza_a_sboForm,"CALLAZA_EKOD").ToString() == "")
				{
					callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_01");
                    sChyba = sChyba + callaza_i_sErrMsg;
				}

                string po = ((object)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOA")).ToString();
                // The pair of codes fails only when both are missing. Example: empty EDOA with a
                // filled EDOB passes.
                if (CALLAZA_m_EmptyItem(po) && CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOB").ToString() == "")
				{
					callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_03");
                    sChyba = sChyba + callaza_i_sErrMsg;
				}

                po = ((object)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CCLST")).ToString();
                if (CALLAZA_m_EmptyItem(po))
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_04");
                    sChyba = sChyba + callaza_i_sErrMsg;
                }

                po = ((object)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CDP")).ToString();
				if(CALLAZA_m_EmptyItem(po))
                {
					callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_06");
                    sChyba = sChyba + callaza_i_sErrMsg;
                }


				po = ((object)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CDOPR")).ToString();
				if(CALLAZA_m_EmptyItem(po))
                {
					callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_07");
                    sChyba = sChyba + callaza_i_sErrMsg;
                }


				if(CALLAZA_m_GetItemValue(callaza_a_sboForm,"CALLAZA_EDATF").ToString() == "")
				{
					callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_08");
                    sChyba = sChyba + callaza_i_sErrMsg;
				}

                // CALLAZA_CKPOV is required when the token is "A", or when it is "D" and the year
                // is above 2021. Year "2021" with "D" skips the check and "2022" applies it. The
                // year is parsed only on the "D" path, and int.Parse throws there on non-numeric
                // text.
                if(CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A" || (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && int.Parse(a_sRok) > 2021))
                {
                    po = ((object)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CKPOV")).ToString();
                    if (CALLAZA_m_EmptyItem(po))
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_09");
                        sChyba = sChyba + callaza_i_sErrMsg;
                    }
                }

                // The _10 text comes first in the message, followed by all the collected errors.
                // The method returns false if at least one check failed.
                if (sChyba != "")
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU1_10");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + sChyba, 1, "", "", "");
                    vysledok = false;
                }
			
			}
			catch(Exception ex)
			{	
				throw ex;
			}
			finally
			{
		
			}

			return vysledok;
		}


        /// <summary>
        /// Test povinných polí na položkách
        /// </summary>
        /// <param name="callaza_a_sboForm">Formulár, ktoré sa má testovať</param>
        /// <returns>TRUE - ak je test OK, FALSE - ak je nejaká chyba</returns>
        public bool CALLAZA_m_TestPOLU2(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sPlatnostCiselnika, string a_sRok, string a_sMes)
		{
			// The checks run in sequence, and each stage runs only while vysledok is still true.
			// So at most one blocking message is shown per call, except where a Yes/No question
			// decides the result.
			bool vysledok = true;
			try
			{
                // Switches the culture before any date or number conversion below. The reset
                // belongs to the add-on object.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                string dtp = ((object)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDATF")).ToString();
                if (dtp != "")
                {
                    dtp = CALLAZA_m_ConvertDateSapToSql(dtp, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    // The converted date is read as year in characters 0 to 3 and month in 4 to 5.
                    // Example: "20230315" matches a_sRok "2023" and a_sMes "03", so the month must
                    // be passed as two digits.
                    if(!(dtp.Substring(0,4) == a_sRok && dtp.Substring(4, 2) == a_sMes))
                    {
                        vysledok = false;
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_07");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }

                if (vysledok)
                {
                    // A total of zero in CALLAZA_ESUMF blocks the line with message _01.
                    if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_ESUMF").ToString())) == 0)
                    {
                        vysledok = false;
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }

                string dot = "";   
				string vysl = "";
                string kod = "";
                if (vysledok)
                {
                    kod = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMJ").ToString();
                    // With a unit filled in, the unit must exist in the code list valid for
                    // callaza_a_sPlatnostCiselnika (a count of "0" means it does not) and the
                    // quantity must be nonzero. With no unit, the quantity must be zero. The
                    // validity value goes into the query unescaped, as given.
                    if (!CALLAZA_m_EmptyItem(kod, "MJ"))
                    {
                        dot = callaza_i_sSelectExistsIOMJ.Replace("callaza_parameter" + "(U_CALLAZA_KOD)", CALLAZA_m_EscapeSqlValue(kod)) ;
                        dot = dot.Replace("callaza_parameter" + "(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);

                        vysl = CALLAZA_m_GetFirstValueFromRecord(dot);
                        // Only the exact text "0" counts as not found. Any other first value is
                        // taken as a match.
                        if (vysl == "0")
                        {
                            vysledok = false;
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        else
                        {
                            if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMNOZ").ToString())) == 0)
                            {
                                vysledok = false;
                                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_03");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }

                    }
                    else
                    {
                        // No unit with a nonzero CALLAZA_EMNOZ is rejected with message _06.
                        if (CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EMNOZ").ToString())) != 0)
                        {
                            vysledok = false;
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_06");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }

                }

				if(vysledok) 
				{
                    string povkod = ((object)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOA")).ToString();
                    string vlkod = ((object)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EDOB")).ToString();

                    // The pair of delivery codes is checked together against the list valid for
                    // callaza_a_sPlatnostCiselnika.
                    dot = callaza_i_sSelectExistsIODO.Replace("callaza_parameter" + "(U_CALLAZA_KODA)", CALLAZA_m_EscapeSqlValue(povkod));
					dot = dot.Replace("callaza_parameter"+ "(U_CALLAZA_KODB)", CALLAZA_m_EscapeSqlValue(vlkod));
					dot = dot.Replace("callaza_parameter" + "(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);

					// A count of "0" means the EDOA and EDOB combination is not in the list.
					vysl = CALLAZA_m_GetFirstValueFromRecord(dot);
					if(vysl == "0")
					{
						vysledok = false;
						callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_04");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					}

				}

				if(vysledok) 
				{
                    string kodost = ((object)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CKPOV")).ToString();

                    // This template comes from the _sSelectExistsIOST field, which is not one of
                    // the callaza_i_ fields. It checks CALLAZA_CKPOV against the same validity
                    // value.
                    dot = _sSelectExistsIOST.Replace("callaza_parameter" + "(U_CALLAZA_KOD)", CALLAZA_m_EscapeSqlValue(kodost));
                    dot = dot.Replace("callaza_parameter" + "(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);

					vysl = CALLAZA_m_GetFirstValueFromRecord(dot);
					if(vysl == "0")
					{
						vysledok = false;
						callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_09");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					}

				}

                string nm = "";
                if (vysledok) 
				{
					nm= ((object)CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD")).ToString();
					dot = callaza_i_sSelectExistsIOVH.Replace("callaza_parameter" + "(U_CALLAZA_NMC)", CALLAZA_m_EscapeSqlValue(nm));
					dot = dot.Replace("callaza_parameter" + "(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
					vysl = CALLAZA_m_GetFirstValueFromRecord(dot);
					// A code missing from the list queried by callaza_i_sSelectExistsIOVH is not
					// rejected by itself. It is rejected only when CALLAZA_EHMOT is also zero.
					if(vysl == "0")
					{	

						if(CALLAZA_m_ParseDecimal(CALLAZA_m_ConvertNumberSapToSql(CALLAZA_m_GetItemValue(callaza_a_sboForm,"CALLAZA_EHMOT").ToString())) == 0)
						{
							vysledok = false;
							callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_05");
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
						}

					}

				}

                // The partner identifier is checked only for token "D" and only when CALLAZA_EIDOP
                // is filled in. vatcheckresult is 1 for accepted, 2 for a failed service check
                // that returned error text, and 3 for a failed check without text or an identifier
                // of 2 characters or fewer.
                if(vysledok && CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D")
                {
                    string idop = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EIDOP").ToString();
                    if(!CALLAZA_m_EmptyItem(idop))
                    {
                        

                        int vatcheckresult = 0;
                        if (idop.Length > 2)
                        {
                            // When m_IsEmptyICDPH("SK", idop) returns true, the identifier is
                            // accepted without calling the VAT service.
                            if(m_IsEmptyICDPH("SK", idop))
                            {
                                vatcheckresult = 1;
                            }
                            else
                            {
                                CALLAZA.Base.VatService.CALLAZA_VatService vatInterface = new CALLAZA.Base.VatService.CALLAZA_VatService();
                                string countryCode = idop.Substring(0, 2);
                                // The first two characters form the country code and the rest is
                                // the number, because Length - (Length - 2) equals 2. Example:
                                // "SK1234567890" gives "SK" and "1234567890".
                                string vatnumber = idop.Substring(idop.Length - (idop.Length-2));

                                if (vatInterface.m_CheckVatService(countryCode, vatnumber, out callaza_i_sErrMsg))
                                {
                                    vatcheckresult = 1;
                                }
                                else if (callaza_i_sErrMsg != "")
                                {
                                    vatcheckresult = 2;
                                }
                                else
                                {
                                    vatcheckresult = 3;
                                }

                            }
                            

                        }
                        else
                        {
                            vatcheckresult = 3;
                        }


                        if(vatcheckresult > 1)
                        {
                            vysledok = false;
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU2_08");
                            
                            // The _08 text holds two parts separated by ';'. Result 2 uses part
                            // [0] and result 3 uses part [1]. A text without ';' makes result 3
                            // throw IndexOutOfRangeException.
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Split(';')[vatcheckresult - 2];

                            if(vatcheckresult == 2)
                            {
                                // Case 2 lets the user continue by answering Yes (button 1). Case
                                // 3 only informs the user and keeps the line blocked.
                                vysledok = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1;
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                    }
                }

			}
			catch(Exception ex)
			{	
				throw ex;
			}
			finally
			{
		
			}

			return vysledok;
		}

        public bool CALLAZA_m_TestPOLU3(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sPlatnostCiselnika, string a_sRok)
		{
			// Checks the line's commodity code against the CZ or SK code lists, its unit against
			// the code's unit, the description length, and for token "D" after 2021 the partner
			// identifier. The last three checks can be overridden by the user answering Yes.
			bool vysledok = true;
			try
			{
				  
                string cs = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EKOD").ToString();
                string dot, dot2;
                // CALLAZA_p_CLCReq "CZ" selects the CZ query pair. Every other value uses the SK
                // pair. dot counts matches of the code, and dot2 returns the code's unit.
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                {
                    dot = callaza_i_sSelectExistsIOCS_CZ.Replace("callaza_parameter" + "(U_CALLAZA_NMC)", CALLAZA_m_EscapeSqlValue(cs));
                    dot = dot.Replace("callaza_parameter" + "(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                    dot2 = callaza_i_sSelectExistsIOCS_MJ_CZ.Replace("callaza_parameter" + "(U_CALLAZA_NMC)", CALLAZA_m_EscapeSqlValue(cs));
                    dot2 = dot2.Replace("callaza_parameter" + "(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                } 
                else
                {
                    dot = callaza_i_sSelectExistsIOCS_SK.Replace("callaza_parameter" + "(U_CALLAZA_NMC)", CALLAZA_m_EscapeSqlValue(cs));
                    dot = dot.Replace("callaza_parameter" + "(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                    dot2 = callaza_i_sSelectExistsIOCS_MJ_SK.Replace("callaza_parameter" + "(U_CALLAZA_NMC)", CALLAZA_m_EscapeSqlValue(cs));
                    dot2 = dot2.Replace("callaza_parameter" + "(PlatnostCiselnika)", callaza_a_sPlatnostCiselnika);
                }

                if (CALLAZA_m_GetFirstValueFromRecord(dot) == "0")
				{
                    // A code not found is still accepted when it is 8 characters long and starts
                    // with "9960". Any other unknown code is rejected with _01.
                    if(!(cs.Length == 8 && cs.Substring(0, 4) == "9960"))
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_01");
                        vysledok = false;
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
				}	

                if(vysledok)
                {
                    string mj = CALLAZA_m_GetFirstValueFromRecord(dot2);
                    string mje = CALLAZA_m_GetItemValue(callaza_a_sboForm,"CALLAZA_EMJ").ToString();
                    // The unit from dot2 must equal CALLAZA_EMJ exactly. A mismatch asks the user,
                    // and Yes keeps the line valid.
                    if(mj != mje)
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_02");
                        if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1) vysledok = true;
                        else vysledok = false;
                    }

                }

                if(vysledok)
                {
                    string popis = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_TDSC").ToString();
                    // A description longer than CALLAZA_p_DPP needs the user's confirmation to
                    // continue.
                    if (popis.Length > CALLAZA_p_DPP)
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_03");
                        vysledok = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1;
                    }
                }

                // Same year rule as TestPOLU1: token "D" and a year above 2021. The year is parsed
                // only after vysledok and the token check pass.
                if(vysledok && CALLAZA_GlobalVars.callaza_glo_sGlobalTok =="D" && int.Parse(a_sRok) > 2021)
                {
                    string idop = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EIDOP").ToString();
                    if(CALLAZA_m_EmptyItem(idop))
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPOLU3_04");
                        vysledok = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1;
                        if(vysledok)
                        {
                            // After the user answers Yes for an empty partner identifier, the
                            // fixed value shown is written into CALLAZA_EIDOP, so the form is
                            // saved with that value.
                            CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EIDOP", "QV999999999999");
                        }
                    }
                }
			}
			catch(Exception ex)
			{	
				throw ex;
			}
			finally
			{
		
			}

			return vysledok;
		}

        /// <summary>
        /// Zdvojí apostrofy v hodnote vkladanej do SQL dotazu
        /// </summary>
        private static string CALLAZA_m_EscapeSqlValue(string callaza_a_sValue)
        {
            // Null passes through unchanged. Otherwise each apostrophe is doubled, so "a'b"
            // becomes "a''b" and stays one SQL string literal when placed between quotes.
            if (callaza_a_sValue == null) return null;
            return callaza_a_sValue.Replace("'", "''");
        }
        #endregion

	}
}
