/*
 * Shows the lines of one header record in the CALLAZA_MKUM matrix and lets the user edit amount,
 * currency and date, recomputing the local-currency sum into Col7 from an exchange rate. The
 * header key callaza_i_sIdPOL comes from the parent form picked in the constructor, and
 * CALLAZA_m_LoadForm must set it before CALLAZA_m_RefreshFDPOL runs the queries. Every SQL text is
 * loaded by index from the form's XML source, and values are put in by string replacement after
 * quotes are doubled. Edited rows collect in callaza_FZKUM_alRowsChanged, which is reset on load.
 * On save those rows are checked, written to the second user table, then the header totals are
 * recomputed into the first table and the matrix is reloaded.
 */
using CALLAZA.Base.Record;
using System;
using System.Data;
using System.Collections;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;

namespace CALLAZA.INTRASTAT
{
	public partial class CALLAZA_FZKUM : CALLAZA_Form
	{
		#region -- Constructors --
		/// <summary>
		/// Sets the table names and blank defaults, then loads the five SQL texts by index. Index 1
		/// refills the matrix, 2 feeds the form data supply, 3 and 4 are the two rate lookups, and
		/// 5 sums the lines for the header.
		/// </summary>
		public CALLAZA_FZKUM(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			this.callaza_i_sUserTableName1 = "CALLAZA_IHLA1";
			this.callaza_i_sUserTableName2 = "CALLAZA_IHLA2";
			this.callaza_i_sIdPOL = "";
			this.callaza_i_sSumDec = "";

			this.callaza_i_sSelectKUMX = "";
			this.callaza_i_sSelectKUM = "";
			this.callaza_i_sSelectCurrencyRate = "";
			this.callaza_i_sSelectCurrencyRateCZ = "";
			this.callaza_i_sSelectSumKum = "";
			
			// Must precede the lookups below: CALLAZA_p_Bussiness reads through CALLAZA_p_AddOn,
			// which returns this field, so it would still be null here without this assignment.
			this.callaza_i_clsAddOn = callaza_a_clsAddOn;
			
			this.callaza_i_sSelectKUMX = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
			this.callaza_i_sSelectKUM = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
			this.callaza_i_sSelectCurrencyRate = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
			this.callaza_i_sSelectCurrencyRateCZ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 4);
			this.callaza_i_sSelectSumKum = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 5);
			
			// Runs in the constructor so CALLAZA_m_LoadForm can already read the header key from
			// the parent.
			CALLAZA_m_SettingParentForms();
		}
		#endregion
		#region -- Propertes for Variables --
		/// <summary>
		/// Matches the parent by full type name. A null parent or any other type leaves both parent
		/// fields null, so callaza_i_sIdPOL stays "" and nothing is refreshed on close.
		/// </summary>
		private void CALLAZA_m_SettingParentForms()
		{
			if (base.CALLAZA_p_ParentObject != null)
			{
				switch (base.CALLAZA_p_ParentObject.GetType().FullName)
				{
					case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU":
						this.callaza_i_clsFDPOLU = (CALLAZA_FDPOLU)base.CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ":
						this.callaza_i_clsFDPOLCZ = (CALLAZA_FDPOLCZ)base.CALLAZA_p_ParentObject;
						break;
				} //switch (base.CALLAZA_p_ParentObject.GetType().FullName)
			} //if (base.CALLAZA_p_ParentObject != null)
		}

		/// <summary>
		/// Hides the base member and returns the add-on given to the constructor.
		/// </summary>
		public new CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get { return this.callaza_i_clsAddOn; }
		}

		public new CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
		}
		#endregion
		#region -- Overrided Events --
		protected override void CALLAZA_m_FormLoadEvent()
		{
			// TotalsAccuracy is read before the load and later gives the number of decimal places
			// used when rounding sums in CALLAZA_m_GetSumS, CALLAZA_m_GetSumSCZ and
			// CALLAZA_m_TestRow.
			this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_i_sSumDec);
			this.CALLAZA_m_LoadForm();
			
			base.CALLAZA_m_FormLoadEvent();
		}
		
		
		/// <summary>
		/// A link in Col10 of a data row opens the source document. Its object type comes from
		/// Col11 and its key from Col12 of the same row. Any exception here is swallowed, and the
		/// base handler still runs.
		/// </summary>
		protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				if (pVal.ItemUID == "CALLAZA_MKUM")
				{
					if (pVal.Row > 0)
					{
						if (pVal.ColUID == "Col10")
						{
							string vDocEntry, vObjType;
							SAPbouiCOM.BoLinkedObject vBoObject;
							
							vObjType = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MKUM", "Col11", pVal.Row);
							vDocEntry = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MKUM", "Col12", pVal.Row);
		
							vBoObject = SAPbouiCOM.BoLinkedObject.lf_Invoice;
		
							// The switch tests the object type read from Col11; any other value keeps
							// the AR invoice default set above.
							switch (vObjType)
							{
								case "13": //AR Invoice
									vBoObject = SAPbouiCOM.BoLinkedObject.lf_Invoice;
									break;
								case "14": //AR Credit Memo
									vBoObject = SAPbouiCOM.BoLinkedObject.lf_InvoiceCreditMemo;
									break;
								case "15": //Delivery
									vBoObject = SAPbouiCOM.BoLinkedObject.lf_DeliveryNotes;
									break;
								case "16": //Return
									vBoObject = SAPbouiCOM.BoLinkedObject.lf_DeliveryNotesReturns;
									break;
								case "21": // Returns
									vBoObject = SAPbouiCOM.BoLinkedObject.lf_GoodsReturns;
									break;
								case "18": //AP Invoice
									vBoObject = SAPbouiCOM.BoLinkedObject.lf_PurchaseInvoice;
									break;
								case "19": //Credit Memo
									vBoObject = SAPbouiCOM.BoLinkedObject.lf_PurchaseInvoiceCreditMemo;
									break;
								case "20": //Goods Receipt PO
									vBoObject = SAPbouiCOM.BoLinkedObject.lf_GoodsReceiptPO;
									break;
							} //switch (vObjType)
		
							// The document key is written into CALLAZA_EDEB before the link is set
							// and clicked, so the link button sees it when it opens the document.
							this.CALLAZA_p_Items.get_Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = vDocEntry;
							this.CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(this.CALLAZA_p_SboForm, "CALLAZA_NDEB", vBoObject, vObjType);
							this.CALLAZA_p_Items.get_Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(SAPbouiCOM.BoCellClickType.ct_Linked);
						} //if (pVal.ColUID = "Col10")
					} //if (pVal.Row > 0)
				} //if (pVal.ItemUID == "CALLAZA_MKUM")
			}
			catch
			{
			}
			base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		 
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Row 0 is skipped. The list holds boxed ints, so Contains compares row numbers by
			// value.
			if (pVal.Row > 0)
			{
				// Each matrix row is recorded once; only rows in this list are later checked by
				// CALLAZA_m_Test and written by CALLAZA_m_UpdateFZKUM, so a row edited without
				// firing validate is never saved.
				if (!this.callaza_FZKUM_alRowsChanged.Contains(pVal.Row))
				{
					this.callaza_FZKUM_alRowsChanged.Add(pVal.Row);
				} //if (!callaza_FZKUM_alRowsChanged.Contains(pVal.Row))

				#region Conversion Currency
				// Only the amount, currency and date columns feed the sum, and only in update
				// mode, so other edits leave Col7 as it was.
				if ((pVal.ColUID == "Col4")
					|| (pVal.ColUID == "Col5")
					|| (pVal.ColUID == "Col6")
					)
				{
					if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
					{
						// With report type "Y" the rate source depends on _bColnyKurz, which is
						// set only on the header load in CALLAZA_m_RefreshFDPOL; any other report
						// type always uses the exchange rate.
						if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y")
						{
							if (!_bColnyKurz)
							{
								// The row's current cell values are read back as a one-row
								// DataTable, and only its first row is used further down.
								CALLAZA_m_ConvertCurrency(this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(this.CALLAZA_p_SboForm, "CALLAZA_MKUM", pVal.Row),pVal.Row);
							}
							else
							{
								CALLAZA_m_ConvertCurrencyCZ(this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(this.CALLAZA_p_SboForm, "CALLAZA_MKUM", pVal.Row),pVal.Row);
							}
						}
						else
						{
							CALLAZA_m_ConvertCurrency(this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(this.CALLAZA_p_SboForm, "CALLAZA_MKUM", pVal.Row),pVal.Row);
						}
					} //if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
				} //if ((pVal.ColUID == "Col4")
				#endregion
			} //if (pVal.Row > 0)

			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		

		/// <summary>
		/// Item "1" is the form's main button. The lines are saved before the header because the
		/// sum query in CALLAZA_m_UpdateIHLA1 reads the stored lines. The reload with false keeps
		/// the Col7 caption and _bColnyKurz from the first load.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemUID == "1")
			{
				if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
				{
					if (this.CALLAZA_m_Test())
					{
						this.CALLAZA_m_UpdateFZKUM();
						this.CALLAZA_m_UpdateIHLA1();
						this.CALLAZA_m_RefreshFDPOL(false);
					}
					else
					{
						// When a changed row fails the check, nothing is written and the form is
						// kept in update mode.
						this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;
					}
				} //if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
			} //if (pVal.ItemUID == "1")
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Only one parent is set by CALLAZA_m_SettingParentForms, so at most one parent is
			// refreshed on close.
			if (this.callaza_i_clsFDPOLU != null)
			{
				this.callaza_i_clsFDPOLU.CALLAZA_m_RefreshFromChildForm();
			}
			else if (this.callaza_i_clsFDPOLCZ != null)
			{
				this.callaza_i_clsFDPOLCZ.CALLAZA_m_RefreshFromChildForm();
			}

			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		
		#endregion
		#region LOAD FORM
		/// <summary>
		/// Turns off the toolbar icons, clears the changed-row list, takes the header key from the
		/// parent and loads data. It then sets which columns can be edited and shown for the status
		/// and report type.
		/// </summary>
		void CALLAZA_m_LoadForm()
		{
			try
			{
				this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
				
				this.callaza_FZKUM_alRowsChanged = new ArrayList();
				
				if (this.callaza_i_clsFDPOLU != null)
				{
					this.callaza_i_sIdPOL = this.callaza_i_clsFDPOLU.CALLAZA_p_IdPOLU;
				}
				else if (this.callaza_i_clsFDPOLCZ != null)
				{
					this.callaza_i_sIdPOL = this.callaza_i_clsFDPOLCZ.CALLAZA_p_IdPOLCZ;
				}
				
				// Must come after the key is set, because both queries in CALLAZA_m_RefreshFDPOL
				// take callaza_i_sIdPOL. The header load also sets _bColnyKurz.
				this.CALLAZA_m_RefreshFDPOL(true);

				// Status "O" makes every column read-only, so validate never fires for edits and
				// CALLAZA_m_UpdateFZKUM would write only Col7.
				if (this.CALLAZA_p_Items.get_Item("CALLAZA_ESTAV").CALLAZA_p_ValueConverted == "O")
				{
					foreach (Column vColumn in this.CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns)
					{
						vColumn.Editable = false;
					}
				} //if (this.CALLAZA_p_Items.get_Item("CALLAZA_ESTAV").CALLAZA_p_ValueConverted == "O")
				else
				{
					// These flags also choose which columns CALLAZA_m_UpdateFZKUM writes back,
					// since it keeps only editable columns plus Col7.
					this.CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns.Item("Col4").Editable = true;
					this.CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns.Item("Col5").Editable = true;
					this.CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns.Item("Col6").Editable = true;
					this.CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns.Item("Col8").Editable = true;
					this.CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns.Item("Col9").Editable = true;
				} //if (this.CALLAZA_p_Items.get_Item("CALLAZA_ESTAV").CALLAZA_p_ValueConverted == "O") else

				// Report types "1" and "Y" show pane 1 and keep Col8 and Col9. For any other type
				// those two columns are hidden, but the editable flags set above stay.
				if ((CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "1")
					|| (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y"))
				{
					this.CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(this.CALLAZA_p_SboForm, 1);
				}
				else
				{
					this.CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns.Item("Col8").Visible = false;
					this.CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns.Item("Col9").Visible = false;
				} //if ((CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "1") || (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y")) else
				this.CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.AutoResizeColumns();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		#endregion
		#region FORM METHODS
		/// <summary>
		/// Recomputes the header totals from the stored lines and writes them to the first user
		/// table. The key is read from item CALLAZA_EHLA1@. The values come from the first row of
		/// the sum query, so that query must return at least one row or Rows[0] throws.
		/// </summary>
		void CALLAZA_m_UpdateIHLA1()
		{
			string vPrimaryKeyValue = "";
			DataTable vDataTable;
			CALLAZA_Items vFormItems = null;

			try
			{
				this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
				vPrimaryKeyValue = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString();
				vDataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectSumKum.Replace("callaza_parameter", CALLAZA_m_EscapeSql(vPrimaryKeyValue)));
		
				// CALLAZA_p_AdditiveValues is shared form state, so it is cleared to keep values
				// from an earlier update out of this one.
				this.CALLAZA_p_AdditiveValues.Clear();
				this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_SUMS", this.callaza_i_sUserTableName1, "U_CALLAZA_SUMS", vDataTable.Rows[0]["U_CALLAZA_SUMS"].ToString());
				// U_CALLAZA_SUMF is filled from the U_CALLAZA_SUMS column of the query, so both
				// header fields get the same value.
				this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_SUMF", this.callaza_i_sUserTableName1, "U_CALLAZA_SUMF", vDataTable.Rows[0]["U_CALLAZA_SUMS"].ToString());
				this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_HMOT", this.callaza_i_sUserTableName1, "U_CALLAZA_HMOT", vDataTable.Rows[0]["U_CALLAZA_HMOT"].ToString());
				this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_MNOZ", this.callaza_i_sUserTableName1, "U_CALLAZA_MNOZ", vDataTable.Rows[0]["U_CALLAZA_MNOZ"].ToString());
				
				this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = vPrimaryKeyValue;
				CALLAZA_RecordResult decv_r_Result = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableName1, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, vFormItems, this.CALLAZA_p_AdditiveValues);
				// The data supply is refreshed before the error check, so it runs even when the
				// update reports an error.
				this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
				if (decv_r_Result.CALLAZA_p_IsError)
				{
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(decv_r_Result.CALLAZA_p_ErrorDescription, 1, "", "", "");
				} //if (decv_r_Result.CALLAZA_p_IsError)
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Writes each changed row to the second user table, keyed by the Col1 value. The field
		/// name comes from each DataTable column's Caption through
		/// CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName. An error on one row is shown in a message
		/// box and the loop goes on with the next row.
		/// </summary>
		void CALLAZA_m_UpdateFZKUM()
		{
			string vPrimaryKeyValue = "", vColumnName;
			DataTable vDataRows;
			try
			{
				this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
				vDataRows = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecords(this.CALLAZA_p_SboForm,"CALLAZA_MKUM", this.callaza_FZKUM_alRowsChanged);
				foreach(DataRow vRow in vDataRows.Rows)
				{
					vPrimaryKeyValue = vRow["Col1"].ToString();
					// Cleared for each row so one row's update carries none of the previous row's
					// values.
					this.CALLAZA_p_AdditiveValues.Clear();
					foreach(DataColumn vColumn in vRow.Table.Columns)
					{
						// Col7 is not made editable in CALLAZA_m_LoadForm, so it is named here to
						// make sure the recomputed local sum is saved.
						if ((this.CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns.Item(vColumn.ColumnName).Editable)
							|| (vColumn.ColumnName == "Col7"))
						{
							if (vColumn.ColumnName == "Col6")
							{
								vColumnName = CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(vColumn.Caption);
								// The date column gets a separate conversion before it is written.
								// The "#" caption column in the next branch is never written.
								string v_DateSeparated = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSqlSeparated(vRow[vColumn].ToString());
								this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_" + vColumnName, this.callaza_i_sUserTableName2, vColumnName, v_DateSeparated);
							}
							else if (vColumn.Caption != "#")
							{
								vColumnName = CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(vColumn.Caption);
								this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_" + vColumnName, this.callaza_i_sUserTableName2, vColumnName, vRow[vColumn].ToString());
							}
						} //if ((this.CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns.Item(vColumn.ColumnName).Editable)...
					} //foreach(DataColumn vColumn in vRow.Table.Columns)

					CALLAZA_RecordResult decv_r_Result = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableName2, vPrimaryKeyValue, null, this.CALLAZA_p_AdditiveValues);
					if (decv_r_Result.CALLAZA_p_IsError)
					{
						this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(decv_r_Result.CALLAZA_p_ErrorDescription, 1, "", "", "");
					} //if (decv_r_Result.CALLAZA_p_IsError)
				} //foreach (DataRow vRow in vDataRows.Rows)
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		
		/// <summary>
		/// Recomputes Col7 for one edited row while the form is frozen, then unfreezes, updates and
		/// refreshes the form.
		/// </summary>
		void CALLAZA_m_ConvertCurrency(DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
		{
			try
			{
				this.CALLAZA_p_SboForm.Freeze(true);
				// The rate is looked up once here and again inside CALLAZA_m_GetSumS, so a missing
				// rate opens the exchange-rate window; Col7 is only changed when a rate exists.
				if (CALLAZA_m_GetCurrencyRate(callaza_a_dtChangedRow.Rows[0]) != "")
				{
					CALLAZA_m_CalculateSum(callaza_a_dtChangedRow, callaza_a_iRow);
				} //if (CALLAZA_m_GetCurrencyRate(callaza_a_dtChangedRow.Rows[0]) != "")
				this.CALLAZA_p_SboForm.Freeze(false);
				this.CALLAZA_p_SboForm.Update();
				this.CALLAZA_p_SboForm.Refresh();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		
		/// <summary>
		/// Same as CALLAZA_m_ConvertCurrency but with the rate from the second table. The form is
		/// unfrozen in finally, so it also unfreezes when the lookup throws.
		/// </summary>
		void CALLAZA_m_ConvertCurrencyCZ(DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
		{
			try
			{
				this.CALLAZA_p_SboForm.Freeze(true);
				if (CALLAZA_m_GetCurrencyRateCZ(callaza_a_dtChangedRow.Rows[0]) != "")
				{
					CALLAZA_m_CalculateSumCZ(callaza_a_dtChangedRow, callaza_a_iRow);
				} //if (CALLAZA_m_GetCurrencyRateCZ(callaza_a_dtChangedRow.Rows[0]) != "")
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				this.CALLAZA_p_SboForm.Freeze(false);
				this.CALLAZA_p_SboForm.Update();
				this.CALLAZA_p_SboForm.Refresh();
			}
		}
		
		/// <summary>
		/// Returns "1" for the local currency, so the sum equals the amount. Otherwise it returns
		/// the first value of the rate query for the currency and date from Col5 and Col6. An empty
		/// result opens the rate window with this form as caller and returns "".
		/// </summary>
		string CALLAZA_m_GetCurrencyRate(DataRow callaza_a_drChangedRow)
		{
			string v_Result = "";
			try
			{
				string v_Currency = callaza_a_drChangedRow["Col5"].ToString();
				if (v_Currency != this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
				{
					string v_DateFrom = callaza_a_drChangedRow["Col6"].ToString();
					string v_Sql = this.callaza_i_sSelectCurrencyRate.Replace("callaza_parameter1", CALLAZA_m_EscapeSql(v_Currency));
					v_Sql = v_Sql.Replace("callaza_parameter2", CALLAZA_m_EscapeSql(v_DateFrom));
					v_Result = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(v_Sql);
					if (v_Result == "")
					{
						this.CALLAZA_p_CallerForm = this;
						this.CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListok(v_Currency, v_DateFrom);
					} //if (v_Result == "")
				} //if (v_Currency != this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
				else
				{
					v_Result = "1";
				} //if (v_Currency != this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency) else
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return v_Result;
		}
		
		/// <summary>
		/// Builds the rate from the second rate query. parameter3 gets the first four characters of
		/// the date string and parameter4 the next two, so a date shorter than six characters
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		string CALLAZA_m_GetCurrencyRateCZ(DataRow callaza_a_drChangedRow)
		{
			string v_Result = "";
			try
			{
				string v_Currency = callaza_a_drChangedRow["Col5"].ToString();
				if (v_Currency != this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
				{
					string v_DateFrom = callaza_a_drChangedRow["Col6"].ToString();
					string v_Sql = this.callaza_i_sSelectCurrencyRateCZ.Replace("callaza_parameter1", CALLAZA_m_EscapeSql(v_Currency));
					v_Sql = v_Sql.Replace("callaza_parameter2", CALLAZA_m_EscapeSql(v_DateFrom));
					v_Sql = v_Sql.Replace("callaza_parameter3", CALLAZA_m_EscapeSql(v_DateFrom.Substring(0,4)));
					v_Sql = v_Sql.Replace("callaza_parameter4", CALLAZA_m_EscapeSql(v_DateFrom.Substring(4, 2)));
					DataTable vDataTable = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(v_Sql);
					if (vDataTable.Rows.Count > 0)
					{
						// With direct rates the result is KURZ divided by KOEF, for example 2550 /
						// 100 gives 25.5. A KOEF of zero throws DivideByZeroException. Without
						// direct rates KURZ is returned as it is.
						if (this.CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
						{
							decimal vKurz = CALLAZA_m_ParseDecimal(vDataTable.Rows[0]["U_CALLAZA_KURZ"].ToString());
							decimal vKoef = CALLAZA_m_ParseDecimal(vDataTable.Rows[0]["U_CALLAZA_KOEF"].ToString());
							v_Result = (vKurz / vKoef).ToString();
						} //if (this.CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
						else
						{
							v_Result = vDataTable.Rows[0]["U_CALLAZA_KURZ"].ToString();
						} //if (this.CALLAZA_p_AddOn.CALLAZA_p_DirectRate) else
					} //if (vDataTable.Rows.Count > 0)
					// No row or an empty KURZ leaves the result "", so the rate window opens and
					// Col7 is not recalculated.
					if (v_Result == "")
					{
						this.CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListokCZ();
					} //if (v_Result == "")
				} //if (v_Currency != this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)				
				else
				{
					v_Result = "1";
				} //if (v_Currency != this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)	else
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return v_Result;
		}
		
		void CALLAZA_m_CalculateSum(DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
		{
			try
			{
				this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MKUM", "Col7", callaza_a_iRow, CALLAZA_m_GetSumS(callaza_a_dtChangedRow.Rows[0]));
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		
		void CALLAZA_m_CalculateSumCZ(DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
		{
			try
			{
				this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MKUM", "Col7", callaza_a_iRow, CALLAZA_m_GetSumSCZ(callaza_a_dtChangedRow.Rows[0]));
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		
		/// <summary>
		/// Turns the Col4 amount into local currency and rounds it to the TotalsAccuracy places.
		/// With direct rates it multiplies, for example 100 at 25.5 gives 2550. Otherwise it
		/// divides, for example 100 at 0.04 gives 2500. A missing rate returns "".
		/// </summary>
		string CALLAZA_m_GetSumS(DataRow callaza_a_drChangedRow)
		{
			string v_Result = "";
			decimal v_CurrencyRate;
			
			try
			{
				this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
				string v_Sum = CALLAZA_m_GetCurrencyRate(callaza_a_drChangedRow);
				if (v_Sum != "")
				{
					if (this.CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
					{
						v_CurrencyRate = this.CALLAZA_m_ParseDecimal(callaza_a_drChangedRow["Col4"].ToString()) * CALLAZA_m_ParseDecimal(v_Sum);
					} //if (this.CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
					else
					{
						v_CurrencyRate = this.CALLAZA_m_ParseDecimal(callaza_a_drChangedRow["Col4"].ToString()) / CALLAZA_m_ParseDecimal(v_Sum);
					} //if (this.CALLAZA_p_AddOn.CALLAZA_p_DirectRate) else
					v_CurrencyRate = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(v_CurrencyRate, this.CALLAZA_m_ParseInt(this.callaza_i_sSumDec));
					v_Result = v_CurrencyRate.ToString();
				} //if (v_Sum != "")
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return v_Result;
		}
		
		/// <summary>
		/// Same calculation with the rate from CALLAZA_m_GetCurrencyRateCZ. With direct rates that
		/// rate is already KURZ/KOEF, so 100 at KURZ 2550 and KOEF 100 gives 2550.
		/// </summary>
		string CALLAZA_m_GetSumSCZ(DataRow callaza_a_drChangedRow)
		{
			string v_Result = "";
			decimal v_CurrencyRate;
			
			try
			{
				this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
				string v_Sum = CALLAZA_m_GetCurrencyRateCZ(callaza_a_drChangedRow);
				if (v_Sum != "")
				{
					if (this.CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
					{
						v_CurrencyRate = this.CALLAZA_m_ParseDecimal(callaza_a_drChangedRow["Col4"].ToString()) * CALLAZA_m_ParseDecimal(v_Sum);
					} //if (this.CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
					else
					{
						v_CurrencyRate = this.CALLAZA_m_ParseDecimal(callaza_a_drChangedRow["Col4"].ToString()) / CALLAZA_m_ParseDecimal(v_Sum);
					} //if (this.CALLAZA_p_AddOn.CALLAZA_p_DirectRate) else
					v_CurrencyRate = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(v_CurrencyRate, this.CALLAZA_m_ParseInt(this.callaza_i_sSumDec));
					v_Result = v_CurrencyRate.ToString();
				} //if (v_Sum != "")
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return v_Result;
		}
		
		/// <summary>
		/// Checks one changed row before saving, picking the rate source by report type and
		/// _bColnyKurz in the same way as the validate handler. The row index argument is not read.
		/// </summary>
		bool CALLAZA_m_TestRow(DataRow callaza_a_drRow, int callaza_a_iRow)
		{
			bool v_Result = true;
			string v_Sum = "", v_SumS = "", v_DateFrom = "", v_Currency = "", v_CurrencyRate = "";
			decimal v_CurrencyRateN = 0;
			
			try
			{
				v_Sum = callaza_a_drRow["Col4"].ToString();
				v_SumS = callaza_a_drRow["Col7"].ToString();
				v_DateFrom = callaza_a_drRow["Col6"].ToString();
				v_Currency = callaza_a_drRow["Col5"].ToString();
				if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y")
				{
					if (!_bColnyKurz)
					{
						v_CurrencyRate = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrencyRate(v_DateFrom, v_Currency);
					} //if (!_bColnyKurz)
					else
					{
						v_CurrencyRate = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrencyRateCZ(v_DateFrom, v_Currency, v_DateFrom.Substring(0, 4), v_DateFrom.Substring(4,2));
					} //if (!_bColnyKurz) else
				} //if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y")
				else
				{
					v_CurrencyRate = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrencyRate(v_DateFrom, v_Currency);
				} //if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y") else

				// A rate of "0" from the business layer counts as missing. The matching rate
				// window opens and the row fails, which stops the save.
				if (v_CurrencyRate == "0")
				{
					this.CALLAZA_p_CallerForm = this;
					if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y")
					{
						if (!_bColnyKurz)
						{
							this.CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListok(v_Currency, v_DateFrom);
						} //if (!_bColnyKurz)
						else
						{
							this.CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListokCZ();
						} //if (!_bColnyKurz) else
					} //if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y")
					else
					{
						this.CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListok(v_Currency, v_DateFrom);
					} //if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y") else
					
					v_Result = false;
				} //if (v_CurrencyRate == "0")
				else
				{
					if (this.CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
					{
						v_CurrencyRateN = this.CALLAZA_m_ParseDecimal(v_Sum) * this.CALLAZA_m_ParseDecimal(v_CurrencyRate);
					} //if (this.CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
					else
					{
						v_CurrencyRateN = this.CALLAZA_m_ParseDecimal(v_Sum) / this.CALLAZA_m_ParseDecimal(v_CurrencyRate);
					} //if (this.CALLAZA_p_AddOn.CALLAZA_p_DirectRate) else
					v_CurrencyRateN = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(v_CurrencyRateN, this.CALLAZA_m_ParseInt(this.callaza_i_sSumDec));
						
					// Both branches fail the row only when the recomputed sum is zero, for example
					// a Col4 amount of 0. A nonzero result passes whether or not it equals the
					// Col7 value.
					if (v_CurrencyRateN != this.CALLAZA_m_ParseDecimal(v_SumS))
					{
						if (v_CurrencyRateN == 0)
						{
							v_Result = false;
						} //if (v_CurrencyRateN == 0)
					} //if (v_CurrencyRateN != this.CALLAZA_m_ParseDecimal(v_SumS))
					else
					{
						if (v_CurrencyRateN == 0)
						{
							v_Result = false;
						} //if (v_CurrencyRateN == 0)
					} //if (v_CurrencyRateN != this.CALLAZA_m_ParseDecimal(v_SumS)) else
				} //if (v_CurrencyRate == "0") else
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return v_Result;
		} 
		
		/// <summary>
		/// Checks the changed rows in order and stops at the first that fails. With no changed rows
		/// the result stays true, and the save goes on with nothing to write for the lines.
		/// </summary>
		bool CALLAZA_m_Test()
		{
			bool v_Result = true;
			int vRow;
			DataTable vDataRows;
			
			try
			{
				vDataRows = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecords(this.CALLAZA_p_SboForm, "CALLAZA_MKUM", this.callaza_FZKUM_alRowsChanged);
				vRow = 0;
				// The counter starts at 0 and counts positions in the changed-row table, not
				// matrix row numbers.
				foreach(DataRow vDataRow in vDataRows.Rows)
				{
					v_Result = CALLAZA_m_TestRow(vDataRow, vRow);
					vRow += 1;
					if (!v_Result)
					{
						break;
					}
				} //foreach(DataRow vDataRow in vDataRows.Rows)
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return v_Result;
		}
		
		/// <summary>
		/// With true it also fixes the Col7 caption, loads the header data supply and, for report
		/// type "Y", sets _bColnyKurz. The matrix is cleared and refilled from the line query on
		/// every call.
		/// </summary>
		void CALLAZA_m_RefreshFDPOL(bool callaza_a_bHeader)
		{
			try
			{
				string vSql = "";
				if (callaza_a_bHeader)
				{
					string vLocalCurrency;
					Matrix vMatrix;
					string vColumn7Name;
					
					vLocalCurrency = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDocLocalCurrency(this.callaza_i_sIdPOL);
					vMatrix = (Matrix)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MKUM").Specific;
					vColumn7Name = vMatrix.Columns.Item("Col7").TitleObject.Caption;
					// Putting the document's local currency into the caption replaces the "#par#"
					// token, so later header loads on this form find no token to replace.
					vColumn7Name = vColumn7Name.Replace("#par#", vLocalCurrency);
					vMatrix.Columns.Item("Col7").TitleObject.Caption = vColumn7Name;

					vSql = this.callaza_i_sSelectKUM.Replace("callaza_parameter", CALLAZA_m_EscapeSql(this.callaza_i_sIdPOL));
					CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(vSql);
					CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
					
					if (CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y")
					{
						// The year and month items are read after the data supply has moved to its
						// first record.
						this._bColnyKurz = CALLAZA_p_Bussiness.CALLAZA_m_ManageColnyKurz(this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EROK").ToString(), 
																				 this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EMES").ToString());
					}
				} //if (callaza_a_bHeader)
				
				// This query's placeholder is the whole literal
				// "callaza_parameter(CALLAZA_EHLA1@)", not the plain "callaza_parameter" used by
				// the other queries.
				vSql = this.callaza_i_sSelectKUMX.Replace("callaza_parameter(CALLAZA_EHLA1@)", CALLAZA_m_EscapeSql(this.callaza_i_sIdPOL));
				CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(this.CALLAZA_p_SboForm, "CALLAZA_MKUM");
				CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(this.CALLAZA_p_SboForm, "CALLAZA_MKUM", vSql);
				CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(this.CALLAZA_p_SboForm, "CALLAZA_MKUM");
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		
		/// <summary>
		/// Without an underscore, LastIndexOf gives -1 and Substring(0) keeps the whole caption, so
		/// "ABC" becomes "U_CALLAZA_ABC".
		/// </summary>
		string CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(string callaza_a_sItemUID)
		{
			int vPos;
			
			vPos = callaza_a_sItemUID.LastIndexOf("_");
			// The part after the last underscore becomes the field name with any "@" removed:
			// "CALLAZA_ESUMS@" gives "U_CALLAZA_SUMS".
			return ("U_CALLAZA_" + callaza_a_sItemUID.Substring(vPos + 1)).Replace("@", "");
		}	

		/// <summary>
		/// Doubles single quotes before a value is put into SQL text, so "a'b" becomes "a''b". A
		/// null value is returned as null, and string.Replace with a null replacement removes the
		/// placeholder.
		/// </summary>
		string CALLAZA_m_EscapeSql(string callaza_a_sValue)
		{
			return callaza_a_sValue == null ? callaza_a_sValue : callaza_a_sValue.Replace("'", "''");
		}
		#endregion
	} //public class CALLAZA_FZKUM   
} //namespace CALLAZA.INTRASTAT
