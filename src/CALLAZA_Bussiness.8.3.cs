/*
 * Reads its inputs from _htOverenieICDPHparam and loads the distinct U_CALLAZA_IDOP values for one
 * U_CALLAZA_OHLA key. It sorts each value into the caller's valid, invalid or unverified
 * ArrayList, using m_IsEmptyICDPH and CALLAZA_VatService.m_CheckVatService. While it runs, it
 * disables a set of form buttons and advances the progress bar through the callaza_Inserting
 * event. It then colors the matching grid column and shows a summary message, which can write the
 * invalid and unverified codes to a numbered text file named by m_SetPath. The static flag
 * _bThreadOverenieICDPH is set together with the form's p_ThreadOverenieICDPH; once it is false,
 * the loops stop and the finally block skips restoring the form, and m_RefreshICDPH later resets
 * the coloring and empties the lists.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using SAPbouiCOM;
using System.Collections;
using System.Diagnostics;

using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.VatService;
using System.Timers;




namespace CALLAZA.INTRASTAT {
	/// <summary>
	/// Zakladna business trieda pre CALLAZA_INTRASTAT pre p_overenie_ICDPH
	/// Obsahuje prepojenie na business triedy ostatnych oblati
	/// </summary>
	public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness {

		//------------------------ overenieICDPHBussiness --------------------------------------

		#region m_ThreadOverenieICDPH

		/// <summary>
		/// Overenie platnosti ICDPH
		/// </summary>
		private void m_ThreadOverenieICDPH() {
			
			System.Data.DataTable	callaza_dataTableICDPH;
			SAPbouiCOM.Grid		callaza_sboGridResult;
			CALLAZA_Form			callaza_sboForm = null;
            CALLAZA_FDHLU			callaza_FDHLU = null;
            CALLAZA_FDHLCZ          callaza_FDHLCZ = null;
			SAPbouiCOM.Form		callaza_sboFormICDPH = null;
			String				sGridName;
			String				sGridColumn;
			string				sOHLA;	

			callaza_dataTableICDPH		= null;

			SAPbouiCOM.DataTable	callaza_sboDataTableResult = null;
			Hashtable				callaza_htGridMapping = null;
			String					callaza_sSQLQuery;
			System.Collections.ArrayList	callaza_alPlatne;
			System.Collections.ArrayList	callaza_alNePlatne;
			System.Collections.ArrayList	callaza_alNeoverene;
			Int64					iProgressMaxValue;
			Int64					iProgressCurrentValue;
			String					sOutputFile;
			Boolean bPlatne;
			Boolean bNeoverene;
			Boolean bNeplatne;
            System.Collections.ArrayList alDisabledBtns = new ArrayList();
		
			try {
				// All inputs come from _htOverenieICDPHparam, which must already hold clsFORM,
				// sboFORM, sGRID, sCOLUMN, sOHLA, htMAPPING and the three result lists; a missing
				// string key makes ToString throw and the run ends in the catch block.
				callaza_sboForm				= (CALLAZA_Form)_htOverenieICDPHparam["clsFORM"];
				// Any form name other than CALLAZA_FDHLU is cast to CALLAZA_FDHLCZ, so only these
				// two form types may be passed in.
				if (callaza_sboForm.CALLAZA_p_FormName == "CALLAZA_FDHLU") {
					callaza_FDHLU			=	(CALLAZA_FDHLU)callaza_sboForm;
					callaza_FDHLU.p_ThreadOverenieICDPH	= true;
				}
				else {
					callaza_FDHLCZ			=	(CALLAZA_FDHLCZ)callaza_sboForm;
					callaza_FDHLCZ.p_ThreadOverenieICDPH	= true;
				}
				// Set before any work; the loops below check it on each pass, and the finally
				// block only restores the form when it is still true.
				_bThreadOverenieICDPH	= true;
				callaza_sboFormICDPH		= (SAPbouiCOM.Form)_htOverenieICDPHparam["sboFORM"];
				sGridName				= _htOverenieICDPHparam["sGRID"].ToString();
				sGridColumn				= _htOverenieICDPHparam["sCOLUMN"].ToString();
				sOHLA					= _htOverenieICDPHparam["sOHLA"].ToString();
				callaza_htGridMapping		= (Hashtable)_htOverenieICDPHparam["htMAPPING"];

				// The result lists belong to the caller and are filled in place, not replaced, so
				// values from an earlier run stay in them until m_RefreshICDPH clears them.
				callaza_alPlatne			= (System.Collections.ArrayList)_htOverenieICDPHparam["alPLATNE"];
				callaza_alNePlatne			= (System.Collections.ArrayList)_htOverenieICDPHparam["alNEPLATNE"];
				callaza_alNeoverene			= (System.Collections.ArrayList)_htOverenieICDPHparam["alNEOVERENE"];
				
				
				#region overenie platnosti a zobrazenie informacie
				callaza_dataTableICDPH = null;
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_04"),
					SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

				//odstranenie moznosti menit funkcie pdo,pdp...
                if (callaza_sboFormICDPH.Items.Item("CALLAZA_BKIP").Enabled)
                {
                    // Each button is disabled only if it was enabled, and its id is remembered in
                    // alDisabledBtns so the finally block re-enables exactly those and leaves
                    // already-disabled ones as they were.
                    alDisabledBtns.Add("CALLAZA_BKIP");
                    callaza_sboFormICDPH.Items.Item("CALLAZA_BKIP").Enabled = false;
                }
				if (callaza_sboFormICDPH.Items.Item("CALLAZA_BTST").Enabled) {
                    alDisabledBtns.Add("CALLAZA_BTST");
					callaza_sboFormICDPH.Items.Item("CALLAZA_BTST").Enabled = false;
				}
				if (callaza_sboFormICDPH.Items.Item("5").Enabled ) {
					alDisabledBtns.Add("5");
					callaza_sboFormICDPH.Items.Item("5").Enabled = false;
				}
				if (callaza_sboFormICDPH.Items.Item("11").Enabled) {
					alDisabledBtns.Add("11");
					callaza_sboFormICDPH.Items.Item("11").Enabled = false;
				}
				if (callaza_sboFormICDPH.Items.Item("6").Enabled) {
					alDisabledBtns.Add("6");
					callaza_sboFormICDPH.Items.Item("6").Enabled = false;
				}
				if (callaza_sboFormICDPH.Items.Item("13").Enabled) {
					alDisabledBtns.Add("13");
					callaza_sboFormICDPH.Items.Item("13").Enabled = false;
				}
				if (callaza_sboFormICDPH.Items.Item("7").Enabled) {
					alDisabledBtns.Add("7");
					callaza_sboFormICDPH.Items.Item("7").Enabled = false;
				}

				// Before the query runs, the placeholder callaza_parameter(OHLA) is replaced. A
				// value that parses as Int64 goes in bare, so "12" gives U_CALLAZA_OHLA=12; any
				// other value is quoted with its single quotes doubled, so A'B becomes 'A''B'.
				// Empty or null U_CALLAZA_IDOP rows are excluded, and DISTINCT collapses
				// duplicates.
				callaza_sSQLQuery = @" SELECT DISTINCT U_CALLAZA_IDOP FROM ""@CALLAZA_IHLA1"" WHERE U_CALLAZA_OHLA=callaza_parameter(OHLA) AND IFNULL(U_CALLAZA_IDOP,'')!='' ORDER BY 1";
                Int64 iOHLA;
                if (Int64.TryParse(sOHLA, out iOHLA))
                    callaza_sSQLQuery	= callaza_sSQLQuery.Replace("callaza_parameter(OHLA)", sOHLA);
                else
                    callaza_sSQLQuery	= callaza_sSQLQuery.Replace("callaza_parameter(OHLA)", "'" + sOHLA.Replace("'", "''") + "'");
				// This table is released in the finally block on every exit.
				callaza_dataTableICDPH = CALLAZA_m_GetDataTable(callaza_sSQLQuery);
			

				
				#region iniciacia objekty progressbar

				// With no rows, the progress bar, the event subscription and all checks are
				// skipped, and the lists keep whatever they already held.
				if( callaza_dataTableICDPH != null
					&& callaza_dataTableICDPH.Rows.Count > 0 ) {
					//	Inicialize ProgressBar
					_clsProgressBar = new CALLAZA_ProgressBar(callaza_sboFormICDPH,"CALLAZA_EPB");
					//	Inicializuj zoznam poloziek, ktore sa nachadzaju
					m_InitItems(ref callaza_sboFormICDPH);
					// The bar's maximum is the number of distinct codes and each checked code adds
					// one, so a table of 4 rows steps the bar through 1, 2, 3 and 4.
					iProgressMaxValue		= callaza_dataTableICDPH.Rows.Count;
					iProgressCurrentValue	= 0;
					m_ProgressMessage(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_04"));
					/****   Add subscribe  ****/
					callaza_Inserting += new CALLAZA.INTRASTAT.callaza_InsertingEventHandler(m_OnOverenieICDPH);


					CALLAZA_VatService callaza_clsVatSer = new CALLAZA_VatService();
					string sKrajina, sIC;
					System.Collections.ArrayList alICDPH = new ArrayList();

					foreach (DataRow callaza_Row in callaza_dataTableICDPH.Rows)
					{
						alICDPH.Add(callaza_Row["U_CALLAZA_IDOP"]);
					}

					foreach (String ICDPH in alICDPH)
					{
						// A cleared flag stops checking early; codes not reached yet end up in
						// none of the three lists.
						if (!_bThreadOverenieICDPH) break;
						// Codes of two characters or fewer are marked invalid without a service
						// call. Longer codes are split into a two-letter prefix and the rest, so
						// SK1234567890 gives SK and 1234567890.
						if (ICDPH.Length > 2)
						{
							sKrajina = ICDPH.Substring(0, 2);
							sIC = ICDPH.Substring(2);
							// Placeholder codes from m_IsEmptyICDPH count as valid without calling
							// the service. Otherwise, a true result is valid. A false result with
							// a non-empty callaza_i_sErrMsg means the check could not be done, so
							// the code goes to the unverified list. A false result with an empty
							// message is invalid.
							if (m_IsEmptyICDPH(CALLAZA_p_AddOn.CALLAZA_p_CLCReq, ICDPH) || callaza_clsVatSer.m_CheckVatService(sKrajina, sIC, out callaza_i_sErrMsg))
							{
								callaza_alPlatne.Add(ICDPH);
							}
							else if (callaza_i_sErrMsg != "")
							{
								//neoverene kvoli nedostupnosti servisu
								callaza_alNeoverene.Add(ICDPH);
							}
							else
							{
								callaza_alNePlatne.Add(ICDPH);
							}
						}
						else
						{
							callaza_alNePlatne.Add(ICDPH);
						}
						iProgressCurrentValue++;

						CALLAZA_InsertingEventArgs e = new CALLAZA_InsertingEventArgs(iProgressMaxValue, iProgressCurrentValue);
						// Raises callaza_Inserting, which m_OnOverenieICDPH handles by advancing
						// the progress bar.
						m_OnInserting(e);
					}

				}

                // These flags record which colors were used in the grid, not what the lists
                // contain, and they decide which summary message follows.
                bPlatne = false;
                bNeoverene = false;
                bNeplatne = false;
                // Coloring runs whenever any list is non-empty, including entries left from an
                // earlier run.
                if (callaza_alPlatne.Count + callaza_alNePlatne.Count + callaza_alNeoverene.Count > 0)
                {
                    //presun vysledkov do gridu aj s vyznacenim
                    callaza_sboFormICDPH.Freeze(true);
                    callaza_sboGridResult = (SAPbouiCOM.Grid)callaza_sboFormICDPH.Items.Item(sGridName).Specific;
                    callaza_sboDataTableResult = callaza_sboFormICDPH.DataSources.DataTables.Item(sGridName);
                    // sGridColumn is a key into htGridMapping, which yields the data table column
                    // name; if no column has that name, iColIndex stays 0 and the first column is
                    // colored.
                    sGridColumn = callaza_htGridMapping[sGridColumn].ToString();
                    int iColIndex = 0;
                    for (int i = 0; i < callaza_sboDataTableResult.Columns.Count; i++)
                    {
                        if (callaza_sboDataTableResult.Columns.Item(i).Name == sGridColumn)
                        {
                            iColIndex = i;
                            break;
                        }
                    }
                    // Color.Red has R=255, G=0 and B=0, so the OR gives 255, and Color.Black gives
                    // 0. m_RefreshICDPH builds the same three values and must match them to find
                    // the cells it resets.
                    int iRedColor = Color.Red.R | Color.Red.G | Color.Red.B;
                    int iMagentaColor = 886527;
                    int iBlackColor = Color.Black.R | Color.Black.G | Color.Black.B;
                    // Grid cell settings are addressed from 1 here, so data table row i and column
                    // iColIndex map to i + 1 and iColIndex + 1. Empty cells are left uncolored.
                    for (int i = 0; i < callaza_sboDataTableResult.Rows.Count; i++)
                    {
                        sOHLA = callaza_sboDataTableResult.GetValue(iColIndex, i).ToString();
                        if (sOHLA != "")
                        {
                            if (!_bThreadOverenieICDPH) break;
                            // A non-empty cell found in neither the valid nor the unverified list
                            // is colored red, even if this run never checked it.
                            if (callaza_alPlatne.Contains(sOHLA))
                            {
                                bPlatne = true;
                                callaza_sboGridResult.CommonSetting.SetCellFontColor(i + 1, iColIndex + 1, iBlackColor);
                            }
                            else if (callaza_alNeoverene.Contains(sOHLA))
                            {
                                bNeoverene = true;
                                callaza_sboGridResult.CommonSetting.SetCellFontColor(i + 1, iColIndex + 1, iMagentaColor);
                            }
                            else
                            {
                                bNeplatne = true;
                                callaza_sboGridResult.CommonSetting.SetCellFontColor(i + 1, iColIndex + 1, iRedColor);
                            }
                        }
                    }
                }
                // m_SetPath is called on every run that reaches here, so it may delete older
                // report files even when nothing is written. The name is built from the reports
                // directory, the form name, _ICDPH_ and a three-digit number, for example
                // _ICDPH_007.txt.
                sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + callaza_i_sFormName + "_ICDPH_";
                sOutputFile = m_SetPath(sOutputFile, "txt");
				//zapisat do suboru IC-DPH odberatelov, ktory su neplatny

                if (!bNeplatne & bPlatne && _bThreadOverenieICDPH && !bNeoverene)
                {
                    //# Neboli nájdené neplatné IČ DPH, neboli nájdené IČ DPH ktoré sa nepodarilo overiť.#
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_02");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par5%" , callaza_sboFormICDPH.Title);
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageOK, "", "");
                }
                else if (bNeplatne | bNeoverene && _bThreadOverenieICDPH)
                {
                    // Message 01 is assembled from parts. %par3% gets the invalid text from
                    // message 07 only when invalid codes were colored, and %par4% gets the
                    // unverified text from message 08 only when unverified codes were. %par1%
                    // becomes a line break and %par2% becomes the output file path.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_01");
                    if (bNeplatne)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_07").Replace("%par5%", callaza_sboFormICDPH.Title));
                    }
                    else
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", "");
                    }
                    if (bNeoverene)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_08").Replace("%par5%", callaza_sboFormICDPH.Title));
                    }
                    else
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", "");
                    }
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", sOutputFile);

                    // MessageBox returns 1 for the first button, Yes, and only then is the file
                    // written and opened.
                    if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
                    {
                        //#zapisat neplatne do suboru
                        m_ZapisDoSuboruICDPH(sOutputFile, ref callaza_alNePlatne, ref callaza_alNeoverene);						
						//#Zobrazit subor (notepad)
						try
						{
							// The path is wrapped in quotes so that spaces in the reports
							// directory keep it one argument; any failure to start notepad is
							// ignored, since the file is already written.
							Process.Start("notepad.exe", "\"" + sOutputFile + "\"");
						}
						catch	
						{
						}
                    }
                }
                else if (_bThreadOverenieICDPH)
                {
                    // Reached when the run is still active but no code was colored, for example
                    // when the query returned no rows and the lists were empty.
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_06"), 1, CALLAZA_p_MessageOK, "", "");
                }
				#endregion
				
				return;
			}
			
		
			catch( Exception e ) {
				// Any failure is rethrown as a new Exception whose message is prefixed with the
				// form name and method name, and the finally block still runs.
				throw new Exception(callaza_i_sFormName + ".m_ThreadOverenieICDPH:: " + e.Message);
			}
			
			finally {
				CALLAZA_m_ReleaseDataTable(callaza_dataTableICDPH);
				// If the flag was cleared during the run, this block does not restore the buttons,
				// the progress items, the freeze state or the form flag.
				if (_bThreadOverenieICDPH)
				{
					callaza_sboFormICDPH.Items.Item("CALLAZA_EPS").Visible	= false;
					callaza_sboFormICDPH.Items.Item("CALLAZA_EPB").Visible	= false;
					callaza_sboFormICDPH.Freeze(false);
					_bThreadOverenieICDPH = false;
                    if (alDisabledBtns.Count > 0)
                    {
                        if (alDisabledBtns.Contains("CALLAZA_BKIP"))
                        {
                            callaza_sboFormICDPH.Items.Item("CALLAZA_BKIP").Enabled = true;
                        }
                        if (alDisabledBtns.Contains("CALLAZA_BTST"))
                        {
                            callaza_sboFormICDPH.Items.Item("CALLAZA_BTST").Enabled = true;
                        }
                        if (alDisabledBtns.Contains("5"))
                        {
                            callaza_sboFormICDPH.Items.Item("5").Enabled = true;
                        }
                        if (alDisabledBtns.Contains("11"))
                        {
                            callaza_sboFormICDPH.Items.Item("11").Enabled = true;
                        }
                        if (alDisabledBtns.Contains("6"))
                        {
                            callaza_sboFormICDPH.Items.Item("6").Enabled = true;
                        }
                        if (alDisabledBtns.Contains("13"))
                        {
                            callaza_sboFormICDPH.Items.Item("13").Enabled = true;
                        }
                        if (alDisabledBtns.Contains("7"))
                        {
                            callaza_sboFormICDPH.Items.Item("7").Enabled = true;
                        }
                    }
                    // Uses the same form object cast at the start, so that form's
                    // p_ThreadOverenieICDPH goes back to false.
                    if (callaza_sboForm.CALLAZA_p_FormName == "CALLAZA_FDHLU")
                    {
                        callaza_FDHLU.p_ThreadOverenieICDPH = false;
                    }
                    else
                    {
                        callaza_FDHLCZ.p_ThreadOverenieICDPH = false;
                    }
				}
				// The status text and the event subscription are cleared on every exit, whether or
				// not the flag was still set; removing a handler that was never added does
				// nothing.
				CALLAZA_p_SboApplication.StatusBar.SetText("",SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
				callaza_Inserting -= new CALLAZA.INTRASTAT.callaza_InsertingEventHandler(m_OnOverenieICDPH);
			}
		}
		#endregion
		
		#region m_RefreshICDPH
		/// <summary>
		/// Resets the marks left by m_ThreadOverenieICDPH. In the mapped column, cells colored 255
		/// or the iMagentaColor value go back to 0, and the caller's three lists are cleared.
		/// Nothing happens when both the invalid and unverified lists are empty, so lists that hold
		/// only valid codes keep their contents.
		/// </summary>
		public void m_RefreshICDPH(SAPbouiCOM.Form a_sboForm, string a_sGridName, ref Hashtable a_htGridMapping, String a_sColUid, 
                                        ref System.Collections.ArrayList a_alPlatneICDPH, ref System.Collections.ArrayList a_alNEPlatneICDPH, ref System.Collections.ArrayList a_alNEOvereneICDPH)
		{
			a_sboForm.Freeze(true);
			try
			{
				if(a_alNEPlatneICDPH.Count + a_alNEOvereneICDPH.Count > 0)
				{
					int iColIndex = 0;
					SAPbouiCOM.Grid callaza_sboGridResult = (SAPbouiCOM.Grid)a_sboForm.Items.Item(a_sGridName).Specific;
					SAPbouiCOM.DataTable callaza_sboDataTableResult = a_sboForm.DataSources.DataTables.Item(a_sGridName);
					
					// a_sColUid is a key into a_htGridMapping, as in m_ThreadOverenieICDPH; if no
					// column has the mapped name, index 0 is used.
					string sColUid = a_htGridMapping[a_sColUid].ToString();
					for( int i=0; i<callaza_sboDataTableResult.Columns.Count; i++ )
						if(callaza_sboDataTableResult.Columns.Item(i).Name ==   sColUid)
					{
						iColIndex = i;
						break;
					}
					int iRedColor = Color.Red.R | Color.Red.G | Color.Red.B;
					int iMagentaColor = 886527;
					int iBlackColor = Color.Black.R | Color.Black.G | Color.Black.B;
					for(int i = 0; i < callaza_sboDataTableResult.Rows.Count; i++)
					{
						if((callaza_sboGridResult.CommonSetting.GetCellFontColor(i + 1, iColIndex + 1) == iRedColor)
							|| (callaza_sboGridResult.CommonSetting.GetCellFontColor(i + 1, iColIndex + 1) == iMagentaColor))
						{
							callaza_sboGridResult.CommonSetting.SetCellFontColor(i + 1, iColIndex + 1, iBlackColor);
						}
					}
					// The check only adds to these lists, so clearing them here lets the next
					// check start empty.
					a_alPlatneICDPH.Clear();			
					a_alNEPlatneICDPH.Clear();
					a_alNEOvereneICDPH.Clear();
				}

				return;
			}
		
			catch( Exception e ) 
			{
				throw e;
			}
			finally 
			{
				// The form is unfrozen on every exit, including when an exception is rethrown.
				a_sboForm.Freeze(false);
			}
		}
		#endregion

		/// <summary>
		/// Vyhlada unikatny nazov suboru s priponou
		/// </summary>
		/// <param name="callaza_a_sFile"></param>
		/// <returns></returns>
		private string m_SetPath(string callaza_a_sFile, string callaza_a_sFTOutput)
		{
			string sTyp , suborVystup;
			try
			{
				sTyp = "." + callaza_a_sFTOutput.ToString();
				suborVystup = "";
				int i = 0;
				// Tries the suffixes 000 to 100 in order, padded to three digits, and stops at the
				// first name that does not exist. For example, with 000 to 006 present and 007
				// missing, the result ends in 007.txt.
				for (; i <= 100; i++)
				{
					if (i < 100)
					{
						if (i < 10)
						{
							suborVystup = callaza_a_sFile + "00" + i.ToString() + sTyp;
						}
						else
						{
							suborVystup = callaza_a_sFile + "0" + i.ToString() + sTyp;
						}
					}
					else
					{
						suborVystup = callaza_a_sFile + i.ToString() + sTyp;
					}
					if (!System.IO.File.Exists(suborVystup))
					{
						// When 050 is the free slot chosen, files 091 to 100 are deleted if they
						// exist.
						if (i == 50)
						{
							string suborVystupTemp = "";
							for (int e = 91; e <= 100; e++)
							{
								if (e < 100)
								{
									suborVystupTemp = callaza_a_sFile + "0" + e.ToString() + sTyp;
								}
								else
								{
									suborVystupTemp = callaza_a_sFile + e.ToString() + sTyp;
								}
								if (System.IO.File.Exists(suborVystupTemp))
								{
									System.IO.File.Delete(suborVystupTemp);
								}
							}
						}
						break;
					}
				}
				// i is 100 only when 000 to 099 all exist and 100 is free; in that case files 000
				// to 090 are deleted and 000 is returned. If all 101 names exist, the loop ends
				// with i at 101 and the name ending in 100 is returned as built.
				if (i == 100)
				{
					for (int e = 0; e <= 90; e++)
					{
						if (e < 10)
						{
							suborVystup = callaza_a_sFile + "00" + e.ToString() + sTyp;
						}
						else
						{
							suborVystup = callaza_a_sFile + "0" + e.ToString() + sTyp;
						}
						if (System.IO.File.Exists(suborVystup))
						{
							System.IO.File.Delete(suborVystup);
						}
					}
					suborVystup = callaza_a_sFile + "000" + sTyp;
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			return suborVystup;
		}

		/// <summary>
		/// Writes the invalid codes and then the unverified codes. Each group gets its heading text
		/// from message 09 or 10, and a heading is written only when its group is not empty. The
		/// StreamWriter overwrites any file already at the path.
		/// </summary>
		private void m_ZapisDoSuboruICDPH(string a_sOutputFile, ref System.Collections.ArrayList a_alNeplatne, ref System.Collections.ArrayList a_alNeoverene)
        {
            System.IO.StreamWriter callaza_File = null;
            try
            {
                callaza_File = new System.IO.StreamWriter(a_sOutputFile);
                string sOut;
                if (a_alNeplatne.Count > 0)
                {
                    //#DIČ - IČ DPH uvedené vo faktúre nie je pridelené v SR#
                    sOut = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_09");
                    callaza_File.WriteLine(sOut);
                }
                for (int i = 0; i < a_alNeplatne.Count; i++)
                {
                    sOut = a_alNeplatne[i].ToString();
                    callaza_File.WriteLine(sOut);
                }

                if (a_alNeoverene.Count > 0)
                {
                    //#IČ DPH z iného štátu nebolo možné overiť s dostupnými informáciami.#
                    sOut = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_10");
                    callaza_File.WriteLine(sOut);
                }
                for (int i = 0; i < a_alNeoverene.Count; i++)
                {
                    sOut = a_alNeoverene[i].ToString();
                    callaza_File.WriteLine(sOut);
                }
				return;
			}
			catch (Exception e)
			{
				throw new Exception("m_ZapisDoSuboruICDPH :: " + e.Message);
			}
            finally
            {
                if (callaza_File != null)
                {
                    // Close runs on every exit, so the file is flushed and released even when a
                    // write fails.
                    callaza_File.Close();
                }
            }
        }

		/// <summary>
		/// Must run after _clsProgressBar is created, since it calls CALLAZA_m_Restore on it. It
		/// also sets _sboEPS, which m_ProgressMessage writes to. Both progress items are cleared
		/// and shown here, and the finally block of m_ThreadOverenieICDPH hides them again.
		/// </summary>
		private void m_InitItems(ref SAPbouiCOM.Form a_sboForm)
		{
			try
			{
				_sboEPS						= (SAPbouiCOM.EditText)a_sboForm.Items.Item("CALLAZA_EPS").Specific;
				_sboEPS.String				= "";
				_clsProgressBar.CALLAZA_m_Restore();
				CALLAZA_m_SetItemValue(a_sboForm, "CALLAZA_EPB", "");
				a_sboForm.Items.Item("CALLAZA_EPS").Visible	= true;
				a_sboForm.Items.Item("CALLAZA_EPB").Visible	= true;
			}
			catch( Exception e ) {
				throw e;
			}
		}

		/// <summary>
		/// Handler for callaza_Inserting: copies the maximum and current values from the event args
		/// into the progress bar and redraws it.
		/// </summary>
		private void m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs) 
		{
			try
			{
				_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
				_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
				_clsProgressBar.CALLAZA_m_Refresh();
				return;
			}
			catch(Exception e)
			{
				throw e;
			}
			finally 
			{
				sender = null;
				// A full garbage collection is forced after every progress step, which means once
				// per checked code.
				GC.Collect();
			}
		}

		/// <summary>
		/// m_InitItems must have set _sboEPS before this is called.
		/// </summary>
		private void m_ProgressMessage(String callaza_a_sMessage) {
			_sboEPS.String			= callaza_a_sMessage;
		}

		/// <summary>
		/// Returns true for fixed placeholder codes that count as valid without a service check.
		/// When a_sCLC is "CZ", only QV123 matches; for any other a_sCLC, only the three listed
		/// 14-character codes match. The comparison is exact and case-sensitive.
		/// </summary>
		private bool m_IsEmptyICDPH(String a_sCLC, String a_sKod)
		{
			bool bResult = false;
			if (a_sCLC == "CZ")
			{
				bResult = a_sKod == "QV123";
			}
			else
			{
				bResult = ((a_sKod == "QV999999999999") || (a_sKod == "QT999999999999") || (a_sKod == "QN999999999999"));
			}
			return bResult;
		}

		/// <summary>
		/// Raises callaza_Inserting only when it has subscribers; m_ThreadOverenieICDPH adds
		/// m_OnOverenieICDPH before its loop and removes it in its finally block.
		/// </summary>
		private void m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs) {
			if(callaza_Inserting != null) callaza_Inserting(this, callaza_EventArgs);
		}


		#endregion

	}
}
