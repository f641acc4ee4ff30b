/*
 * Checks the ICDPH codes stored for one report header with CALLAZA_VatService on a background
 * thread, then colours the grid cells and reports the outcome. m_OverenieICDPH can ask for
 * confirmation first. It puts its arguments into the shared _htOverenieICDPHparam table and starts
 * m_ThreadOverenieICDPH, which reads that table and disables the form's buttons. The thread sorts
 * each distinct code into the caller's valid, invalid and unverified lists, colours the grid and
 * offers to write the failures to a numbered text file chosen by m_SetPath. Progress travels
 * through the callaza_Inserting event to m_OnOverenieICDPH, and m_RefreshICDPH later turns red and
 * orange cells back to black and empties the lists.
 */
using System;
using System.Collections;
using System.Linq;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.VatService;
using CALLAZA.INTRASTAT;
using CALLAZA.INTRASTAT.Datasrv;
using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
	public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
	{
        // premenne CALLAZA_AddOnu
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Used as the lookup key for every localized message in this file, as the prefix of the
        /// report file name and in the error message box.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_Bussiness";
        /// <summary>
        /// Shared scratch text: holds the message being built and also receives the service's out
        /// error message during the check, so each step overwrites it.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;

        // Vseobecne spravy
        private string callaza_i_sMessageBOF = "";
        private string callaza_i_sMessageEOF = "";
        private string callaza_i_sMessageYes = "";
        private string callaza_i_sMessageNo = "";
        private string callaza_i_sMessageOK = "";
        private string callaza_i_sMessageCancel = "";
        private string callaza_i_sMessageContinue = "";
        private ArrayList callaza_i_alRatesParams = new ArrayList();

        private bool callaza_i_bPressedRates;
        private ArrayList callaza_i_alBulkImportPar1 = new ArrayList();
        private ArrayList callaza_i_alBulkImportPar2 = new ArrayList();
        private ArrayList callaza_i_alBulkKumulPar = new ArrayList();
        private ArrayList callaza_i_alBulkRozKumulPar = new ArrayList();
        private ArrayList callaza_i_alBulkTestPar1 = new ArrayList();
        private ArrayList callaza_i_alBulkTestPar2 = new ArrayList();
        /// <summary>
        /// Hands the arguments from m_OverenieICDPH to the worker thread, keyed by clsFORM,
        /// sboFORM, sGRID, sCOLUMN, sOHLA, htMAPPING and the three result lists.
        /// </summary>
        private Hashtable _htOverenieICDPHparam = new Hashtable();
        /// <summary>
        /// True while a check runs. The worker's loops break once it is false, and its finally
        /// block restores the form only while it is still true, then clears it.
        /// </summary>
        private bool _bThreadOverenieICDPH = false;

        // ProgressBar
        private CALLAZA_ProgressBar _clsProgressBar;
        /// <summary>
        /// Status text box of the progress area, set by m_InitItems and written by
        /// m_ProgressMessage.
        /// </summary>
        private SAPbouiCOM.EditText _sboEPS;


        // Sady selectov
        private string callaza_i_sPlatnostSJaKO = "(CONVERT(VARCHAR(10),U_CALLAZA_DAS,112) <= CONVERT(VARCHAR(10),GETDATE(),112)) AND ((CONVERT(VARCHAR(10),U_CALLAZA_DAE,112) >= CONVERT(VARCHAR(10),GETDATE(),112)) OR (U_CALLAZA_DAE IS NULL))";
        private string callaza_i_sSelectPlatnost = "";
        private string callaza_i_sSelectONAS = "";
        private string callaza_i_sSelectLocalCurrency = "";
        private string callaza_i_sSelectTableDescr = "";
        private string callaza_i_sSelectCISH = "";
        private string callaza_i_sSelectFC = "";
        private string callaza_i_sSelectPOCP = "";
        private string callaza_i_sSelectPOCP_Count = "";
        private string callaza_i_sSelectPolozky = "";
        private string callaza_i_sSelectNuloveHlas = "";
        private string callaza_i_sSelectPredosleHlas = "";
        private string callaza_i_sSelectPocetKum = "";
        private string callaza_i_sSelectCurrencyRate = "";
        private string callaza_i_sSelectCurrencyRateCZ = "";
        private string callaza_i_sSelectTypHlasenia = "";
        private string callaza_i_sSelectFunkcnyKod = "";
        private string callaza_i_sSelectCountFC = "";
        private string callaza_i_sSelectUDTInfo = "";
        private string callaza_i_sSelectFSInfo = "";
        private string callaza_i_sSelectUpdateBLK = "";
        private string callaza_i_sSelectBLK = "";
        private string callaza_i_sSelectIOSZ1 = "";
        private string callaza_i_sSelectIOSZ2 = "";
        private string callaza_i_sSelectSJZjed = "";
        private string callaza_i_sSelectMsgDisp = "";
        private string callaza_i_sSelectMsgDispUpdate = "";
        private string callaza_i_sSelectExistsIOMJ = "";
        private string callaza_i_sSelectExistsIODO = "";
        private string callaza_i_sSelectExistsIOVH = "";
        private string callaza_i_sSelectExistsIOCS_SK = "";
        private string callaza_i_sSelectExistsIOCS_CZ = "";
        private string callaza_i_sSelectExistsIOCS_MJ_SK = "";
        private string callaza_i_sSelectExistsIOCS_MJ_CZ = "";
        private string callaza_i_sSelectHlav = "";
        private string _sSelectUvolni = "";
        private string _sSelectExistsIOST = "";
        private string _sSelectLastCISH = "";
        private string _sSelectSUMH = "";
        private string callaza_i_sSelectAddonRecordsSKK = "";
        private string callaza_i_sSelectAddonRecordsEUR = "";
		static int callaza_i_iDPP = 0;
		static string callaza_i_sTYPD = "";
		static string callaza_i_sANP = "";
		static int callaza_i_iLPP = 0;
		static string callaza_i_sKPCS = "";
  
		static string _sDO = ""; 
		static string _sDP = "";
		static string _sDOPR = "";
		static bool _bDRFH = false;
		static bool _bORFH = false;
		static bool _bAZV = false;
		static int _iLZV = 0;
		static int _iLRH = 0;
		/// <summary>
		/// Finds the grid by form UID and item UID and returns false only when no row is selected.
		/// A missing form or item raises from the SAP UI API and is rethrown.
		/// </summary>
		public bool m_IsSelectedGridLine(string a_sForm, string a_sGrid)
		{
			bool functionReturnValue = true;
			try
			{
				if (((Grid)CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(a_sForm).Items.Item(a_sGrid).Specific).Rows.SelectedRows.Count == 0)
				{
					functionReturnValue = false;
				}
			}
			catch (Exception excErr)
			{
				throw excErr;
			}
			return functionReturnValue;
		}

		#region OverenieICDPH

		/// <summary>
		/// Starts the check and returns at once. The three lists are emptied first, even when the
		/// user answers No. The worker thread fills them later because the same ArrayList objects
		/// are stored in _htOverenieICDPHparam. a_sColUid must be a key of a_htGridMapping whose
		/// value is the data-table column name that holds the codes.
		/// </summary>
		public void m_OverenieICDPH(CALLAZA_Form a_clsForm, SAPbouiCOM.Form a_sboForm, string a_sGridName, string a_sOHLA, ref Hashtable a_htGridMapping, 
				string a_sColUid, ref ArrayList a_alPlatneICDPH, ref ArrayList a_alNEPlatneICDPH, ref ArrayList a_alNEOvereneICDPH, bool a_bMsg)
		{
			a_alPlatneICDPH.Clear();
			a_alNEPlatneICDPH.Clear();
			a_alNEOvereneICDPH.Clear();

			try
			{
				// Starts at 1 so the check runs without asking when a_bMsg is false. MessageBox
				// returns 1 for its first button, here Yes.
				int iSelected = 1;

				if (a_bMsg)
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_03");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par5%", a_sboForm.Title);
					iSelected = CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo);
				}

				if (iSelected == 1)
				{
					// Cleared before the Add calls because Hashtable.Add throws on a key still
					// present from the previous run.
					_htOverenieICDPHparam.Clear();

					_htOverenieICDPHparam.Add("clsFORM", a_clsForm);
					_htOverenieICDPHparam.Add("sboFORM", a_sboForm);
					_htOverenieICDPHparam.Add("sGRID", a_sGridName);
					_htOverenieICDPHparam.Add("sCOLUMN", a_sColUid);
					_htOverenieICDPHparam.Add("sOHLA", a_sOHLA);
					_htOverenieICDPHparam.Add("htMAPPING", a_htGridMapping);
					_htOverenieICDPHparam.Add("alPLATNE", a_alPlatneICDPH);
					_htOverenieICDPHparam.Add("alNEPLATNE", a_alNEPlatneICDPH);
					_htOverenieICDPHparam.Add("alNEOVERENE", a_alNEOvereneICDPH);

					Thread tResult = new Thread(new ThreadStart(m_ThreadOverenieICDPH));
					// The apartment state has to be set before Start, since it cannot be changed
					// once the thread runs.
					tResult.SetApartmentState(ApartmentState.STA);
					tResult.Start();
				}
			}
			catch (Exception excErr)
			{
				throw excErr;
			}
		}

		/// <summary>
		/// Worker body: reads its inputs only from _htOverenieICDPHparam and reports results only
		/// through the shared lists, grid colours and message boxes, because a thread entry point
		/// takes no arguments and returns nothing.
		/// </summary>
		private void m_ThreadOverenieICDPH()
		{
			System.Data.DataTable dtKody = null;
			CALLAZA_Form clsForm = null;
			SAPbouiCOM.Form sboSource = null;
			ArrayList alDisabled = new ArrayList();
			CALLAZA_FDHLCZ form = null;
			try
			{
				clsForm = (CALLAZA_Form)_htOverenieICDPHparam["clsFORM"];
				// The form is marked busy through whichever of the two form classes it is. Every
				// other name is cast to CALLAZA_FDHLCZ.
				if (clsForm.CALLAZA_p_FormName == "CALLAZA_FDHLU")
				{
					((CALLAZA_FDHLU)clsForm).p_ThreadOverenieICDPH = true;
					_bThreadOverenieICDPH = true;
				}
				else
				{
					// Kept in form so the finally block clears the busy flag on the same object.
					form = (CALLAZA_FDHLCZ)clsForm;
					form.p_ThreadOverenieICDPH = true;
					_bThreadOverenieICDPH = true;
				}

				sboSource = (SAPbouiCOM.Form)_htOverenieICDPHparam["sboFORM"];
				string loc_sGridName = _htOverenieICDPHparam["sGRID"].ToString();
				string loc_sColUid = _htOverenieICDPHparam["sCOLUMN"].ToString();
				string loc_sOHLA = _htOverenieICDPHparam["sOHLA"].ToString();
				Hashtable loc_htGridMapping = (Hashtable)_htOverenieICDPHparam["htMAPPING"];
				ArrayList loc_alPlatneICDPH = (ArrayList)_htOverenieICDPHparam["alPLATNE"];
				ArrayList loc_alNEPlatneICDPH = (ArrayList)_htOverenieICDPHparam["alNEPLATNE"];
				ArrayList loc_alNEOvereneICDPH = (ArrayList)_htOverenieICDPHparam["alNEOVERENE"];

				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_04"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

				// A button is disabled only if it was enabled, and its UID is remembered in
				// alDisabled. The finally block then re-enables exactly those and leaves buttons
				// that were already disabled as they were.
				if (sboSource.Items.Item("CALLAZA_BKIP").Enabled)
				{
					alDisabled.Add("CALLAZA_BKIP");
					sboSource.Items.Item("CALLAZA_BKIP").Enabled = false;
				}
				if (sboSource.Items.Item("CALLAZA_BTST").Enabled)
				{
					alDisabled.Add("CALLAZA_BTST");
					sboSource.Items.Item("CALLAZA_BTST").Enabled = false;
				}
				if (sboSource.Items.Item("5").Enabled)
				{
					alDisabled.Add("5");
					sboSource.Items.Item("5").Enabled = false;
				}
				if (sboSource.Items.Item("11").Enabled)
				{
					alDisabled.Add("11");
					sboSource.Items.Item("11").Enabled = false;
				}
				if (sboSource.Items.Item("6").Enabled)
				{
					alDisabled.Add("6");
					sboSource.Items.Item("6").Enabled = false;
				}
				if (sboSource.Items.Item("13").Enabled)
				{
					alDisabled.Add("13");
					sboSource.Items.Item("13").Enabled = false;
				}
				if (sboSource.Items.Item("7").Enabled)
				{
					alDisabled.Add("7");
					sboSource.Items.Item("7").Enabled = false;
				}

				string lcSelect = "SELECT DISTINCT U_CALLAZA_IDOP FROM \"@CALLAZA_IHLA1\" WHERE U_CALLAZA_OHLA=callaza_parameter(OHLA) AND IFNULL(U_CALLAZA_IDOP,'')!='' ORDER BY 1";
				// OHLA is parsed as a long with invariant culture before it goes into the SQL
				// text, so only a whole number is substituted. For example "0042" becomes 42, and
				// text that is not an integer throws and ends the run in the catch block.
				long loc_lOHLA = long.Parse(loc_sOHLA, NumberStyles.Integer, CultureInfo.InvariantCulture);
				lcSelect = lcSelect.Replace("callaza_parameter(OHLA)", loc_lOHLA.ToString(CultureInfo.InvariantCulture));
				dtKody = base.CALLAZA_m_GetDataTable(lcSelect);

				if (dtKody != null && dtKody.Rows.Count > 0)
				{
					// The progress bar must exist before m_InitItems, which calls
					// CALLAZA_m_Restore on it and sets _sboEPS for m_ProgressMessage.
					_clsProgressBar = new CALLAZA_ProgressBar(sboSource, "CALLAZA_EPB");
					m_InitItems(ref sboSource);
					long lMaxValue = dtKody.Rows.Count;
					long lCurrValue = 0;

					m_ProgressMessage(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_04"));

					// Routes each m_OnInserting call below to m_OnOverenieICDPH. The finally block
					// removes it with a new delegate instance, which matches because delegates
					// compare by target and method.
					callaza_Inserting += new callaza_InsertingEventHandler(m_OnOverenieICDPH);
					CALLAZA_VatService svVat = new CALLAZA_VatService();
					string sDPHprefix;
					string sDPHcislo;
					ArrayList alRows = new ArrayList();

					// The query leaves out null and empty codes, so each value can be cast to
					// string in the loop below.
					foreach (DataRow dr in dtKody.Rows)
					{
						alRows.Add(dr["U_CALLAZA_IDOP"]);
					}
					foreach (string sKod in alRows)
					{
						if (!_bThreadOverenieICDPH)
						{
							break;
						}
						// Codes of one or two characters go straight to the invalid list. Longer
						// ones are split after the second character, e.g. "AB123" into prefix "AB"
						// and number "123".
						if (sKod.Length > 2)
						{
							sDPHprefix = sKod.Substring(0, 2);
							sDPHcislo = sKod.Substring(2);
							// Placeholder codes recognised by m_IsEmptyICDPH count as valid
							// without a service call, because || stops at the first true.
							// Otherwise a false result is sorted by the out message: a non-empty
							// message puts the code in the unverified list, an empty one in the
							// invalid list.
							if (m_IsEmptyICDPH(CALLAZA_p_AddOn.CALLAZA_p_CLCReq, sKod) || svVat.m_CheckVatService(sDPHprefix, sDPHcislo, out callaza_i_sErrMsg))
							{
								loc_alPlatneICDPH.Add(sKod);
							}
							else
							{
								if (callaza_i_sErrMsg != "")
								{
									loc_alNEOvereneICDPH.Add(sKod);
								}
								else
								{
									loc_alNEPlatneICDPH.Add(sKod);
								}

							}
						}
						else
						{
							loc_alNEPlatneICDPH.Add(sKod);
						}

						// Counts checked codes, so with 8 codes the bar reaches 8 of 8 after the
						// last one; a break leaves it short.
						lCurrValue++;
						CALLAZA_InsertingEventArgs e = new CALLAZA_InsertingEventArgs(lMaxValue, lCurrValue);
						m_OnInserting(e);
					}
				}

				bool bMozne = false;
				bool bOvereneNemozne = false;
				bool bNemozne = false;
				if (loc_alPlatneICDPH.Count + loc_alNEPlatneICDPH.Count + loc_alNEOvereneICDPH.Count > 0)
				{
					sboSource.Freeze(true);
					Grid sboGridSource = (Grid)sboSource.Items.Item(loc_sGridName).Specific;
					SAPbouiCOM.DataTable dtSource = sboSource.DataSources.DataTables.Item(loc_sGridName);
					string sIDOP = "";
					int iColIDOP = 0;
					// The grid column is found by name through the mapping. If no name matches,
					// iColIDOP stays 0 and the first column is coloured.
					string sKeyColIDOP = loc_htGridMapping[loc_sColUid].ToString();
					for (int iCol = 0; iCol < dtSource.Columns.Count; iCol++)
					{
						if (dtSource.Columns.Item(iCol).Name == sKeyColIDOP)
						{
							iColIDOP = iCol;
							break;
						}
					}

					// Colours are packed as R | G<<8 | B<<16, so red is 255 and black is 0.
					// m_RefreshICDPH compares against the same values, so both places must change
					// together.
					int iRed = Color.Red.R | Color.Red.G << 8 | Color.Red.B << 16;
					int iOrange = 886527;
					int iBlack = Color.Black.R | Color.Black.G << 8 | Color.Black.B << 16;
					for (int iRow = 0; iRow < dtSource.Rows.Count; iRow++)
					{
						// Rows with an empty code are left uncoloured. Cell calls take 1-based row
						// and column numbers, hence iRow + 1 and iColIDOP + 1.
						sIDOP = dtSource.GetValue(iColIDOP, iRow).ToString();
						if (sIDOP != "")
						{
							if (!_bThreadOverenieICDPH)
							{
								break;
							}
							// Valid codes turn black and unverified ones orange. Anything else
							// turns red, including invalid codes and any code the loop above did
							// not reach before a break.
							if (loc_alPlatneICDPH.Contains(sIDOP))
							{
								bNemozne = true;
								sboGridSource.CommonSetting.SetCellFontColor(iRow + 1, iColIDOP + 1, iBlack);
							}
							else
							{
								if (loc_alNEOvereneICDPH.Contains(sIDOP))
								{
									bOvereneNemozne = true;
									sboGridSource.CommonSetting.SetCellFontColor(iRow + 1, iColIDOP + 1, iOrange);
								}
								else
								{
									bMozne = true;
									sboGridSource.CommonSetting.SetCellFontColor(iRow + 1, iColIDOP + 1, iRed);
								}
							}
						}
					}
				}
				// The report name is chosen before any message so the question text can show the
				// path through %par2%.
				string sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + callaza_i_sFormName + "_ICDPH_";
				sOutputFile = m_SetPath(sOutputFile, "txt");

				// If the grid rows hold only valid codes, the OK message 02 is shown. Any red or
				// orange cell gives message 01, with its red part (07) and orange part (08) filled
				// or blanked, and offers to write the file. No coded rows at all gives message 06,
				// and a cleared flag shows nothing.
				if (!bMozne & bNemozne & _bThreadOverenieICDPH & !bOvereneNemozne)
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_02");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par5%", sboSource.Title);
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageOK);
				}
				else if ((bMozne | bOvereneNemozne) && _bThreadOverenieICDPH)
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_01");
					if (bMozne)
					{
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_07").Replace("%par5%", sboSource.Title));
					}
					else
					{
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", "");
					}
					if (bOvereneNemozne)
					{
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_08").Replace("%par5%", sboSource.Title));
					}
					else
					{
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", "");
					}
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", sOutputFile);
					if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo) == 1)
					{
						this.m_ZapisDoSuboruICDPH(sOutputFile, ref loc_alNEPlatneICDPH, ref loc_alNEOvereneICDPH);
						try
						{
							// Opening the file in Notepad is optional. A launch failure is
							// ignored, and the written file stays as the result.
							System.Diagnostics.Process.Start("notepad.exe", "\"" + sOutputFile + "\"");
						}
						catch
						{
						}
					}
				}
				else if (_bThreadOverenieICDPH)
				{
					CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_06"), 1, CALLAZA_p_MessageOK);
				}

			}
			catch (Exception excErr)
			{
				// This runs on its own thread, where a rethrown exception would end the whole
				// process; the error is shown in a message box instead.
				CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".m_ThreadOverenieICDPH:: " + excErr.Message, 1, CALLAZA_p_MessageOK);
			}
			finally
			{
				// Runs on every exit path. The progress items, freeze, buttons and the form's busy
				// flag are restored only when _bThreadOverenieICDPH is still true.
				base.CALLAZA_m_ReleaseDataTable(dtKody);

				if (_bThreadOverenieICDPH)
				{
					sboSource.Items.Item("CALLAZA_EPS").Visible = false;
					sboSource.Items.Item("CALLAZA_EPB").Visible = false;
					sboSource.Freeze(false);
					_bThreadOverenieICDPH = false;
					if (alDisabled.Count > 0)
					{
						if (alDisabled.Contains("CALLAZA_BKIP"))
						{
							sboSource.Items.Item("CALLAZA_BKIP").Enabled = true;
						}
						if (alDisabled.Contains("CALLAZA_BTST"))
						{
							sboSource.Items.Item("CALLAZA_BTST").Enabled = true;
						}
						if (alDisabled.Contains("5"))
						{
							sboSource.Items.Item("5").Enabled = true;
						}
						if (alDisabled.Contains("11"))
						{
							sboSource.Items.Item("11").Enabled = true;
						}
						if (alDisabled.Contains("6"))
						{
							sboSource.Items.Item("6").Enabled = true;
						}
						if (alDisabled.Contains("13"))
						{
							sboSource.Items.Item("13").Enabled = true;
						}
						if (alDisabled.Contains("7"))
						{
							sboSource.Items.Item("7").Enabled = true;
						}

					}
					if (clsForm.CALLAZA_p_FormName == "CALLAZA_FDHLU")
					{
						((CALLAZA_FDHLU)clsForm).p_ThreadOverenieICDPH = false;
					}
					else
					{
						form.p_ThreadOverenieICDPH = false;
					}
				}
				// The status bar text and the event subscription are cleared whatever the flag.
				CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
				callaza_Inserting -= new callaza_InsertingEventHandler(m_OnOverenieICDPH);
			}
		}

		/// <summary>
		/// Returns the grid to its unchecked look, but only when some codes were invalid or
		/// unverified. In that case every red or orange cell in the code column is set to black and
		/// all three lists are emptied; otherwise lists and cells stay as they are. The form is
		/// frozen for the repaint and unfrozen in finally, even on error.
		/// </summary>
		public void m_RefreshICDPH(SAPbouiCOM.Form a_sboForm, string a_sGridName, ref Hashtable a_htGridMapping, 
				string a_sColUid, ref ArrayList a_alPlatneICDPH, ref ArrayList a_alNEPlatneICDPH, ref ArrayList a_alNEOvereneICDPH)
		{
			int iRed;
			int iOrange;
			int iBlack;

			a_sboForm.Freeze(true);
			try
			{
				if (a_alNEPlatneICDPH.Count + a_alNEOvereneICDPH.Count > 0)
				{
					int iColIDOP = 0;
					Grid sboGridSource = (Grid)a_sboForm.Items.Item(a_sGridName).Specific;
					SAPbouiCOM.DataTable dtSource = a_sboForm.DataSources.DataTables.Item(a_sGridName);
					string sKeyColIDOP = a_htGridMapping[a_sColUid].ToString();
					for (int iCol = 0; iCol < dtSource.Columns.Count; iCol++)
					{
						if (dtSource.Columns.Item(iCol).Name == sKeyColIDOP)
						{
							iColIDOP = iCol;
							break;
						}
					}

					iRed = Color.Red.R | Color.Red.G << 8 | Color.Red.B << 16;
					iOrange = 886527;
					iBlack = Color.Black.R | Color.Black.G << 8 | Color.Black.B << 16;
					for (int iRow = 0; iRow < dtSource.Rows.Count; iRow++)
					{
						if (sboGridSource.CommonSetting.GetCellFontColor(iRow + 1, iColIDOP + 1) == iRed || sboGridSource.CommonSetting.GetCellFontColor(iRow + 1, iColIDOP + 1) == iOrange)
						{
							sboGridSource.CommonSetting.SetCellFontColor(iRow + 1, iColIDOP + 1, iBlack);
						}
					}
					a_alPlatneICDPH.Clear();
					a_alNEPlatneICDPH.Clear();
					a_alNEOvereneICDPH.Clear();
				}

			}
			catch (Exception excErr)
			{
				throw excErr;
			}
			finally
			{
				a_sboForm.Freeze(false);
			}
		}


		# region private

		/// <summary>
		/// Returns the first free name made of prefix + three-digit counter + extension; with
		/// prefix P and "txt", the result is P + "007.txt" when 000 to 006 exist. The files rotate.
		/// When the free slot is 050, files 091 to 100 are deleted so that range is free later.
		/// When the free slot is 100, files 000 to 090 are deleted and 000 is returned, so
		/// numbering restarts.
		/// </summary>
		private string m_SetPath(string callaza_a_sFile, string callaza_a_sFTOutput)
		{
			string functionReturnValue = "";
			try
			{
				string lcExt = "." + callaza_a_sFTOutput.ToString();
				string lcfile = "";
				int liCnt = 0;

				for (liCnt = 0; liCnt <= 100; liCnt++)
				{
					if (liCnt < 100)
					{
						if (liCnt < 10)
						{
							lcfile = callaza_a_sFile + "00" + Convert.ToString(liCnt) + lcExt;
						}
						else
						{
							lcfile = callaza_a_sFile + "0" + Convert.ToString(liCnt) + lcExt;
						}
					}
					else
					{
						lcfile = callaza_a_sFile + Convert.ToString(liCnt) + lcExt;
					}
					if (!File.Exists(lcfile))
					{
						if (liCnt == 50)
						{
							string lcfileold = "";
							for (int liCntold = 91; liCntold <= 100; liCntold++)
							{
								if (liCntold < 100)
								{
									lcfileold = callaza_a_sFile + "0" + Convert.ToString(liCntold) + lcExt;
								}
								else
								{
									lcfileold = callaza_a_sFile + Convert.ToString(liCntold) + lcExt;
								}

								if (File.Exists(lcfileold))
								{
									File.Delete(lcfileold);
								}
							}
						}
						break;
					}
				}
				if (liCnt == 100)
				{
					liCnt = 0;
					string lcfileold = "";
					for (liCnt = 0; liCnt <= 90; liCnt++)
					{
						if (liCnt < 10)
						{
							lcfileold = callaza_a_sFile + "00" + Convert.ToString(liCnt) + lcExt;
						}
						else
						{
							lcfileold = callaza_a_sFile + "0" + Convert.ToString(liCnt) + lcExt;
						}

						if (File.Exists(lcfileold))
						{
							File.Delete(lcfileold);
						}
					}
					lcfile = callaza_a_sFile + "000" + lcExt;
				}


				functionReturnValue = lcfile;
			}
			catch (Exception excErr)
			{
				throw excErr;
			}
			return functionReturnValue;
		}

		/// <summary>
		///     Funckia zapise do suboru nekompletne zaznamy
		/// </summary>
		/// <param name="a_sOutputFile">Nazov vystupneho suboru</param>
		/// <param name="a_alNeplatne">Pole s ICDPH, ktore ma zly format</param>
		/// <param name="a_alNeoverene">Pole s ICDPH, ktore nevieme overit</param>
		private void m_ZapisDoSuboruICDPH(string a_sOutputFile,
			ref ArrayList a_alNeplatne, ref ArrayList a_alNeoverene)
		{
			StreamWriter callaza_swStream = null;

			try
			{
				// A StreamWriter built from a path creates or overwrites the file, so a reused
				// rotation slot loses its old contents. Each header (texts 09 and 10) is written
				// only when its list has entries, followed by one code per line.
				callaza_swStream = new StreamWriter(a_sOutputFile);

				string lcVetaZapisu;
				if (a_alNeplatne.Count > 0)
				{
					lcVetaZapisu = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_09");
					callaza_swStream.WriteLine(lcVetaZapisu);
				}
				for (int liCol = 0; liCol < a_alNeplatne.Count; liCol++)
				{
					lcVetaZapisu = a_alNeplatne[liCol].ToString();
					callaza_swStream.WriteLine(lcVetaZapisu);
				}
				if (a_alNeoverene.Count > 0)
				{
					lcVetaZapisu = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_10");
					callaza_swStream.WriteLine(lcVetaZapisu);
				}
				for (int liCol = 0; liCol < a_alNeoverene.Count; liCol++)
				{
					lcVetaZapisu = a_alNeoverene[liCol].ToString();
					callaza_swStream.WriteLine(lcVetaZapisu);
				}

			}
			catch (Exception excErr)
			{
				// Rethrown with the method name in front, so the catch in m_ThreadOverenieICDPH
				// shows where it failed. The writer is closed in finally so the file is flushed
				// and released either way.
				throw new Exception("m_ZapisDoSuboruICDPH :: " + excErr.Message);
			}
			finally
			{
				if (callaza_swStream != null)
				{
					callaza_swStream.Close();
				}
			}

		}

		/// <summary>
		/// Prepares the progress area: stores the status text box in _sboEPS, clears it and the
		/// bar, then makes both items visible. _clsProgressBar must already be created for this
		/// form.
		/// </summary>
		private void m_InitItems(ref SAPbouiCOM.Form a_sboForm)
		{
			try
			{
				_sboEPS = (EditText)a_sboForm.Items.Item("CALLAZA_EPS").Specific;
				_sboEPS.String = "";
				_clsProgressBar.CALLAZA_m_Restore();
				base.CALLAZA_m_SetItemValue(a_sboForm, "CALLAZA_EPB", "");
				a_sboForm.Items.Item("CALLAZA_EPS").Visible = true;
				a_sboForm.Items.Item("CALLAZA_EPB").Visible = true;
			}
			catch (Exception excErr)
			{
				throw excErr;
			}
		}

		/// <summary>
		/// Handler for callaza_Inserting: copies the maximum and current counts into the progress
		/// bar and redraws it. An exception here is rethrown through m_OnInserting into the
		/// checking loop.
		/// </summary>
		private void m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
		{
			try
			{
				_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
				_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
				_clsProgressBar.CALLAZA_m_Refresh();
			}
			catch (Exception excErr)
			{
				throw excErr;
			}
			finally
			{
				sender = null;
				GC.Collect();
			}
		}

		/// <summary>
		/// Depends on m_InitItems having set _sboEPS first.
		/// </summary>
		private void m_ProgressMessage(string callaza_a_sMessage)
		{
			_sboEPS.String = callaza_a_sMessage;
		}

		/// <summary>
		/// Returns true for fixed placeholder codes that pass without a service check: one code
		/// when a_sCLC is "CZ", three other codes for any other value. The match is exact and
		/// case-sensitive.
		/// </summary>
		private bool m_IsEmptyICDPH(string a_sCLC, string a_sKod)
		{
			bool bRet = false;
			if (a_sCLC == "CZ")
			{
				bRet = a_sKod == "QV123";
			}
			else
			{
				bRet = a_sKod == "QV999999999999" || a_sKod == "QT999999999999" || a_sKod == "QN999999999999";
			}
			return bRet;
		}

		#endregion


		#endregion


		/// <summary>
		/// Raises callaza_Inserting synchronously on the calling thread. The null check skips the
		/// call when no handler is subscribed, which would otherwise throw.
		/// </summary>
		private void m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
		{
			if (callaza_Inserting != null)
			{
				callaza_Inserting(this, callaza_EventArgs);
			}
		}

	} //end class
	/// <summary>
	/// Signature for progress handlers such as m_OnOverenieICDPH; the event args carry the maximum
	/// and current progress values.
	/// </summary>
	public delegate void callaza_InsertingEventHandler(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs);
}
