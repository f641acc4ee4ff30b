/*
 * Drives a SAP Business One add-on form that lists codes judged invalid against today's date and
 * lets the user replace them. The constructor reads eight SQL templates from an XML source by
 * index. Every later step fills in their callaza_parameterN placeholders by plain string
 * replacement, using per-user table names, the date, a kind code or a cell value. Loading fetches
 * the valid and invalid sets, binds the CALLAZA_MSK matrix and decides which kind buttons are
 * enabled. The buttons, matrix link and combo events then switch between pane levels 1 to 3 and
 * refill matrices. Replacement rows go one at a time to a stored procedure, and closing the form
 * runs the delete template on both table names.
 */
using System;
using System.Collections;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.DataClasses;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.INTRASTAT
{
	public partial class CALLAZA_FDACS : CALLAZA.Base.Form.CALLAZA_Form
	{
		#region CONSTRUCTOR
		/// <summary>
		/// Reads template indices 1 to 8 in order into the valid, invalid, count, matrix, column
		/// valid-values, delete, item and MJ select fields. The table names stay empty until
		/// CALLAZA_m_LoadForm sets them, so no template may be run from here.
		/// </summary>
		public CALLAZA_FDACS
		(
			CALLAZA_AddOn			callaza_a_clsAddOn,
			string				callaza_a_sFormName,
			Object				callaza_a_ParentObject
		) : base
		(
			callaza_a_clsAddOn,
			callaza_a_sFormName,
			callaza_a_ParentObject
		)
		{
			callaza_i_sFormName = "CALLAZA_FDACS";
			callaza_i_sErrMsg = string.Empty;

			callaza_i_sPlatne = "";
			callaza_i_sNeplatne = "";
			callaza_i_sMessage = "";
			callaza_i_sL3 = "";

			// Because _sTyp starts as "SK", the matrix link handler can run the item query even
			// before any kind button is pressed.
			_sTyp = "SK";

			callaza_i_sSelectPlatne = "";
			callaza_i_sSelectNeplatne = "";
			callaza_i_sSelectPocty = "";
			callaza_i_sSelectMatrix = "";
			callaza_i_sSelectColVV = "";
			callaza_i_sSelectDelete = "";
			callaza_i_sSelectOITM = "";
			_sSelectMJ = "";

			callaza_i_clsAddOn = callaza_a_clsAddOn;

            callaza_i_sSelectPlatne = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectNeplatne = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectPocty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectColVV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectDelete = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectOITM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
            _sSelectMJ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
		}
		#endregion CONSTRUCTOR

		#region PROPERTIES

		/// <summary>
		/// This cast needs callaza_i_clsAddOn to hold a CALLAZA_AddOn, which the constructor
		/// ensures by storing its argument there.
		/// </summary>
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get { return (CALLAZA_AddOn)this.callaza_i_clsAddOn; }
		}

		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
		}

		#endregion

		#region OVERRIDE METHODS

		/// <summary>
		/// Form setup runs before the base handler, so the matrix binding, table names and cached
		/// captions already exist when the base load logic runs.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}

		protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// Acts only on links in Col1 of data rows, which are numbered from 1. The L3
				// caption is rebuilt from the kind label, the original L3 text and the clicked
				// code: labels "A" and "B" with code "X1" give "A B X1", so repeated clicks never
				// stack text.
				if (pVal.ItemUID == "CALLAZA_MSK" && pVal.Row > 0 && pVal.ColUID == "Col1")
				{
					string sK = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, pVal.ItemUID, pVal.ColUID, pVal.Row);
					CALLAZA_p_Items.get_Item("CALLAZA_L3").CALLAZA_p_SboStaticText.Caption = CALLAZA_p_Items.get_Item("CALLAZA_L" + _sTyp).CALLAZA_p_SboStaticText.Caption + " " + callaza_i_sL3 + " " + sK;
					string sSql = "";
					// Only the SK kind has a detail query. For the other kinds sSql stays empty
					// and the pane does not change, even though the caption has already been
					// updated. Single quotes in the code are doubled so that the value stays
					// inside its SQL string literal.
					if (_sTyp == "SK")
						sSql = callaza_i_sSelectOITM.Replace("callaza_parameter1", (sK ?? "").Replace("'", "''"));
					if (sSql != "")
					{
						CALLAZA_p_SboForm.PaneLevel = 3;
						CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(CALLAZA_p_SboForm, "CALLAZA_MSKL");
						CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_MSKL", sSql);
						CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(CALLAZA_p_SboForm, "CALLAZA_MSKL");
					}
				}
			}
			catch
			{
			}
			// Errors above are swallowed so that the base handler always runs; it is the only call
			// here that assigns BubbleEvent.
			base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_NSK":
				case "CALLAZA_NDOC":
				case "CALLAZA_NNH":
				case "CALLAZA_NKT":
					// The kind is the button UID minus its prefix, e.g. "CALLAZA_NDOC" gives
					// "DOC"; the link handler and the L3 caption lookup rely on this value.
					_sTyp = pVal.ItemUID.Replace("CALLAZA_N", "");
					// callaza_parameter3 is the per-user invalid-codes table name, so this must
					// run after CALLAZA_m_LoadForm has set callaza_i_sNeplatne.
					string sSql = callaza_i_sSelectMatrix.Replace("callaza_parameter3", callaza_i_sNeplatne);
					sSql = sSql.Replace("callaza_parameter4", _sTyp);
					CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(CALLAZA_p_SboForm, "CALLAZA_MSK");
					CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_MSK", sSql);
					CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(CALLAZA_p_SboForm, "CALLAZA_MSK");
					this.CALLAZA_p_SboForm.PaneLevel = 2;
					break;
				// Returning to pane 1 recomputes the invalid set and the counts without rebinding
				// the matrix or reloading its Col3 valid values.
				case "CALLAZA_B1":
					this.CALLAZA_p_SboForm.PaneLevel = 1;
					CALLAZA_m_Refresh(false);
					break;
				case "CALLAZA_B2":
					this.CALLAZA_p_SboForm.PaneLevel = 2;
					break;
				// Replacement works on whatever rows CALLAZA_MSK currently holds, which are the
				// rows of the last kind loaded by an N button.
				case "CALLAZA_BMOD":
					CALLAZA_m_ModifyValuesIOCS();
					break;
			}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// Picking a value in Col3, whose choices come from the valid-values query set on
				// the first refresh, looks up the matching MJ value and writes it to Col4 of the
				// same row. Quotes are doubled as in the link handler.
				if (pVal.ItemUID == "CALLAZA_MSK" && pVal.Row > 0 && pVal.ColUID == "Col3")
				{
					string sKod = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, pVal.ItemUID, pVal.ColUID, pVal.Row);
					string sSql = _sSelectMJ.Replace("callaza_parameter(NMC)", (sKod ?? "").Replace("'", "''"));
					string sKod2 = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSql);
					CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(CALLAZA_p_SboForm, pVal.ItemUID, "Col4", pVal.Row, sKod2);
				}
			}
			catch
			{
			}
			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// Both per-user table names go into the delete template. Any failure is ignored so
				// the form still closes through the base handler.
				string sSql = callaza_i_sSelectDelete.Replace("callaza_parameter2", callaza_i_sPlatne);
				sSql = sSql.Replace("callaza_parameter3", callaza_i_sNeplatne);
				CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSql);
			}
			catch
			{
			}
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		#endregion

		#region PRIVATE METHODS

		/// <summary>
		/// Order matters: the table names must be set before the valid-codes query, and
		/// CALLAZA_m_Refresh(true) must run before any button or matrix event uses
		/// callaza_i_sboMatrix.
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			try
			{
				#region 01 Nastavovaci veci formulare
				base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
				// The same warning text is kept in callaza_i_sMessage, shown again by each later
				// CALLAZA_m_Refresh, and cleared from the status bar once the refresh finishes.
				callaza_i_sMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
				base.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sMessage, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
				#endregion 01 Nastavovaci veci formulare
				#region 02 Priprava dat
				string sSql;
				// The designer caption of CALLAZA_L3 is cached before the link handler overwrites
				// it, so each rebuilt caption starts from the original text.
				callaza_i_sL3 = CALLAZA_p_Items.get_Item("CALLAZA_L3").CALLAZA_p_SboStaticText.Caption;

				// The KT fields appear only when @CALLAZA_SKAT has the column CALLAZA_ISN. The
				// same flag becomes the Y/N argument for the invalid query and for the stored
				// procedure.
				_bExistsSKAT = CALLAZA_p_Bussiness.m_ExistsUserColumn("@CALLAZA_SKAT", "CALLAZA_ISN");
				if (_bExistsSKAT)
				{
					CALLAZA_p_Items.get_Item("CALLAZA_LKT").CALLAZA_p_SboItem.Visible = true;
					CALLAZA_p_Items.get_Item("CALLAZA_EKT").CALLAZA_p_SboItem.Visible = true;
				}
				#endregion 02 Priprava dat
				#region 03 Posledni kontroly
				string sDay;
				sDay = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
				CALLAZA_p_Items.get_Item("CALLAZA_EDDO").CALLAZA_p_ValueConverted = sDay;

                // Both names are built from the user reference. They must be set before any
                // template that uses callaza_parameter2 or callaza_parameter3 is filled in.
                callaza_i_sPlatne = "CALLAZA_" + CALLAZA_p_Bussiness.CALLAZA_m_GetUserRef();
                callaza_i_sNeplatne = "CALLAZA_" + CALLAZA_p_Bussiness.CALLAZA_m_GetUserRef();

				// Validity is judged against today's date, which is also shown in CALLAZA_EDDO.
				sSql = callaza_i_sSelectPlatne.Replace("callaza_parameter1", sDay);
				sSql = sSql.Replace("callaza_parameter2", callaza_i_sPlatne);
				callaza_i_dtPlatne = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSql);
				// The first-time refresh is what binds callaza_i_sboMatrix, which
				// CALLAZA_m_ModifyValuesIOCS relies on.
				CALLAZA_m_Refresh(true);

				if (!base.CALLAZA_p_SboForm.Selected)
					base.CALLAZA_p_SboForm.Select();
				base.CALLAZA_p_SboForm.PaneLevel = 1;
				#endregion 03 Posledni kontroly
			}
			catch (Exception ex)
			{
				// Rethrowing stops CALLAZA_m_FormLoadEvent before it calls the base load handler.
				throw ex;
			}
		}

		private void CALLAZA_m_ModifyValuesIOCS()
		{
			// With an empty matrix nothing runs and no message appears.
			if (callaza_i_sboMatrix.RowCount > 0)
			{
				int iCount = 0;
				int iOKcount = 0;
				string sKod1 = "";
				string sKod2 = "";
				string sMJ = "";
				CALLAZA_ResultSP rs;
				UserDataSource udKod1 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Kod1");
				UserDataSource udKod2 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Kod2");
				UserDataSource udMJ = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_MJ");
				ArrayList alist = new ArrayList();
				for (int i = 1; i <= callaza_i_sboMatrix.RowCount; i++)
				{
					// GetLineData copies row i into the bound user data sources S_Kod1, S_Kod2 and
					// S_MJ, which are read back below. Rows whose trimmed S_Kod2 is empty are
					// skipped and not counted.
					callaza_i_sboMatrix.GetLineData(i);
					sKod2 = udKod2.ValueEx.Trim();
					if (sKod2 != "")
					{
						iCount += 1;
						sKod1 = udKod1.ValueEx.Trim();
						sMJ = udMJ.ValueEx.Trim();
						CALLAZA_StoredProc sp = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
						// Arguments are passed by position in this order: Kod1, Kod2, MJ, the
						// invalid-codes table name and the SKAT flag.
						alist.Clear();
						alist.Add(sKod1);
						alist.Add(sKod2);
						alist.Add(sMJ);
						alist.Add(callaza_i_sNeplatne);
						alist.Add((_bExistsSKAT) ? "Y" : "N");
						rs = sp.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_ReplaceValuesCS", alist);
						if (rs.CALLAZA_p_IsError)
						{
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rs.CALLAZA_p_ErrorCode + rs.CALLAZA_p_ErrorMsg + "\r\n" + sKod1, 1, "", "", "");
							// The first failure stops the loop, so later rows are neither sent nor
							// counted. With three non-empty rows and a failure on the second,
							// iCount is 2 and iOKcount is 1.
							break;
						}
						else
						{
							iOKcount += 1;
						}
					}
				}
				// The summary puts the success count into %par1% and the attempted count into
				// %par2%. If the very first sent row fails, no summary is shown.
				if (iOKcount > 0)
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ModifyValuesIOCS_01");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", iOKcount.ToString());
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", iCount.ToString());
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				}
			}
		}

		/// <summary>
		/// Recomputes the invalid set and the counts. On the first call it also binds
		/// callaza_i_sboMatrix and loads the Col3 valid values, which later calls reuse. Errors are
		/// shown in a message box instead of being thrown.
		/// </summary>
		private void CALLAZA_m_Refresh(bool callaza_a_bFirstTime)
		{
			if (!callaza_a_bFirstTime)
				base.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sMessage, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);
			try
			{
				string sSql = callaza_i_sSelectNeplatne.Replace("callaza_parameter2", callaza_i_sPlatne);
				sSql = sSql.Replace("callaza_parameter3", callaza_i_sNeplatne);
				sSql = sSql.Replace("callaza_parameter4", (_bExistsSKAT) ? "Y" : "N");

				callaza_i_dtNeplatne = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSql);
				if (callaza_a_bFirstTime)
					callaza_i_sboMatrix = (SAPbouiCOM.Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_MSK").Specific;
				if (callaza_a_bFirstTime)
				{
					sSql = callaza_i_sSelectColVV.Replace("callaza_parameter2", callaza_i_sPlatne);
					base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "Col3", sSql, false);
				}
				#region S urceni poctu radku matice
				sSql = callaza_i_sSelectPocty.Replace("callaza_parameter2", callaza_i_sPlatne);
				sSql = sSql.Replace("callaza_parameter3", callaza_i_sNeplatne);
				// The counts query feeds the form data supply, which moves to its first record.
				// CALLAZA_ESK is read right after, so it reflects that record.
				base.CALLAZA_p_FormDataSupply.CALLAZA_p_AlwaysRefreshRecord = true;
				base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(sSql);
				base.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
				// The DOC, NH and KT buttons are enabled only when CALLAZA_ESK shows "0";
				// CALLAZA_NSK is never changed here.
				if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESK").ToString() == "0")
				{
					CALLAZA_p_SboForm.Items.Item("CALLAZA_NDOC").Enabled = true;
					CALLAZA_p_SboForm.Items.Item("CALLAZA_NNH").Enabled = true;
					CALLAZA_p_SboForm.Items.Item("CALLAZA_NKT").Enabled = true;
				}
				else
				{
					CALLAZA_p_SboForm.Items.Item("CALLAZA_NDOC").Enabled = false;
					CALLAZA_p_SboForm.Items.Item("CALLAZA_NNH").Enabled = false;
					CALLAZA_p_SboForm.Items.Item("CALLAZA_NKT").Enabled = false;
				}
				#endregion S urceni poctu radku matice
				#region 04 Aktualizace matrice a text
				// Clears the warning shown at the start of the refresh or by the form load.
				base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
				#endregion 04 Aktualizace matrice a text
			}
			catch (Exception ex)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
		}
		#endregion PRIVATE METHODS
	}
}
