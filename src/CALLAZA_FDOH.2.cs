/*
 * Drives a form for editing a correction record that is based on an earlier record. The upper
 * matrix lists the earlier record's items and the lower matrix lists the correction's items. The
 * matrix pair is chosen by pane level 1, 2 or 3, and that level comes from the parent form.
 * Buttons call stored procedures with the correction ID or the selected row, then reload the
 * header text and the lower matrix from SQL templates held in XML files. Edits to the lower matrix
 * are tracked by row number in callaza_FDOH_alRowsChanged; amount, currency and date edits
 * recompute a converted sum from a rate found by currency and date, and a date change can reload
 * the date-filtered combo lists. On OK in update mode the tracked rows are written to
 * CALLAZA_IHLA1 and checked, and callaza_i_sPriznak carries a failure to the after-action handler,
 * which keeps the form in update mode.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using SAPbouiCOM;
using SAPbobsCOM;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Record;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using CrystalDecisions.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace CALLAZA.INTRASTAT
{
	public partial class CALLAZA_FDOH: CALLAZA_Form
	{
		#region Constructor
		/// <summary>
		/// Copies the add-on, takes the pane number from the parent and caches the SQL templates
		/// that later handlers only fill in. The parent's pane is used only when the parent's
		/// runtime type name is exactly CALLAZA.INTRASTAT.CALLAZA_FZHLA; with any other parent, or
		/// none, callaza_i_iPane is left as it was and FormLoad applies that value.
		/// </summary>
		public CALLAZA_FDOH( CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject):base((CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			// callaza_i_sFormName is the key passed to CALLAZA_Lang.CALLAZA_m_GetErrMsgForm, so
			// every localized message in this class is looked up under CALLAZA_FDOH.
			callaza_i_sFormName = "CALLAZA_FDOH";
			callaza_i_sErrMsg = String.Empty;
			callaza_i_sAno= String.Empty;
			callaza_i_sNie = String.Empty;
			// Stays empty until the first resize event stores the form's original layout in it.
			callaza_i_htResize = new Hashtable();
			// The combo-list condition and its Old copy both start empty; the validate handler
			// compares them to decide whether date-filtered lists must be reloaded.
			callaza_i_sPlatnostCiselnika = "";
			callaza_i_sPlatnostCiselnikaOld = "";
			// callaza_i_sPriznak carries "U" from the before-action press handler to the
			// after-action one.
			callaza_i_sPriznak = "";
			callaza_i_sSumDec = "";
			callaza_i_sSelectPlatnost = "";
			callaza_i_sSelectOprHlas = "";
			callaza_i_sSelectCurrencyRate = "";
			callaza_i_sSelectCurrencyRateCZ = "";
			callaza_i_sSelectPocetRiadkov = "";
			callaza_i_sSelectPocetPoloziek = "";
			callaza_i_sSelectObdobie = "";
			// Must be set before the query templates below are read, because this class's
			// CALLAZA_p_Bussiness property goes through CALLAZA_p_AddOn, which returns this field.
			callaza_i_clsAddOn = callaza_a_clsAddOn;
			if (CALLAZA_p_ParentObject != null)
			{
				if ( CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.INTRASTAT.CALLAZA_FZHLA")
				{
					callaza_i_clsFZHLA = (CALLAZA_FZHLA)CALLAZA_p_ParentObject;
					callaza_i_iPane = callaza_i_clsFZHLA.CALLAZA_p_PaneOH;
				}
			}
			// Each template is read once, by position, from the form's SQL source file. Callers
			// copy it with String.Replace on placeholders such as callaza_parameter, so the cached
			// text itself never changes.
			callaza_i_sSelectPlatnost = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 0);
			callaza_i_sSelectOprHlas = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
			callaza_i_sSelectCurrencyRate = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 10);
			callaza_i_sSelectCurrencyRateCZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 11);
			callaza_i_sSelectPocetRiadkov = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 12);
			callaza_i_sSelectPocetPoloziek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 13);
			callaza_i_sSelectObdobie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 14);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Declared new, so code that holds a CALLAZA_FDOH gets the add-on passed to the
		/// constructor, not the base property.
		/// </summary>
		public new CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get { return callaza_i_clsAddOn; }
		}

		/// <summary>
		/// Resolved through the add-on on every read, so it always follows the business object that
		/// the add-on holds at that moment.
		/// </summary>
		public new CALLAZA_Bussiness CALLAZA_p_Bussiness 
		{
			get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
		}
		#endregion

		#region CALLAZA_m_FormLoadEvent
		/// <summary>
		/// Sets up per-open state. The pane level is applied first because it decides which upper
		/// and lower matrix every later handler works on.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			try
			{
				CALLAZA_p_SboForm.PaneLevel = callaza_i_iPane;
				// Records this form's UniqueID in a global; the activate handler writes it again
				// and the close handler clears it.
				CALLAZA_GlobalVars.callaza_glo_FDOH = CALLAZA_p_SboForm.UniqueID;
				// All six toolbar flags are turned off while this form loads.
				CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

				// Starts a fresh list of lower-matrix row numbers to save and check; the combo,
				// validate and delete paths add or remove entries.
				callaza_FDOH_alRowsChanged = new ArrayList();

				//Filtrovanie ciselnikov podla platnosti
				callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");
				// Clears the shared picker parameters, with Row -1 meaning no row, so values left
				// from an earlier picker do not point at this form. The picker-click handler fills
				// them again.
				CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "";
				CALLAZA_p_AddOn.p_PickerParamPOL["Form"] = "";
				CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = "";
				CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"] = "";
				CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"] = "";
				CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"] = "";
				CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "";
				CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = "";
				CALLAZA_p_AddOn.p_PickerParamPOL["Row"] = -1;
				// TotalsAccuracy is later parsed as an integer and used as the number of decimal
				// places when converted sums are rounded.
				CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", out callaza_i_sSumDec);
				// Panes 1, 2 and 3 each select their own upper and lower matrix pair; any other
				// level leaves both names unset.
				switch(CALLAZA_p_SboForm.PaneLevel)
				{
					case 1:
						callaza_i_sMatrix = "CALLAZA_MPHU";
						callaza_i_sMatrixOH = "CALLAZA_MOHU";
						break;
					case 2:
						callaza_i_sMatrix = "CALLAZA_MPHZ";
						callaza_i_sMatrixOH = "CALLAZA_MOHZ";
						break;
					case 3:
						callaza_i_sMatrix = "CALLAZA_MPHCZ";
						callaza_i_sMatrixOH = "CALLAZA_MOHCZ";
						break;
				}
				// Points the form's settings at the upper matrix.
				CALLAZA_p_SboForm.Settings.MatrixUID = callaza_i_sMatrix;
			}
			catch
			{
			}
			// The base load still runs if a step above threw, because the catch is empty.
			base.CALLAZA_m_FormLoadEvent();
		}
		#endregion
		
		#region CALLAZA_m_FORM_RESIZE_BeforeActionFALSE
		/// <summary>
		/// The first call records the layout and each later call restores it. Tops, lefts and the
		/// upper matrix's height stay fixed while its width follows the window. Example: a client
		/// width of 800 with a 700-wide matrix stores a margin of 100, so at a client width of 1000
		/// the matrix becomes 900 wide.
		/// </summary>
		protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// callaza_i_bResize is set only after all eight keys are added, because
				// Hashtable.Add throws on a key that already exists.
				if (callaza_i_bResize == true)
				{
					CALLAZA_p_SboForm.Items.Item("CALLAZA_LPH").Top = (int)callaza_i_htResize["CALLAZA_LPH_T"];
					CALLAZA_p_SboForm.Items.Item("CALLAZA_LPH").Left = (int)callaza_i_htResize["CALLAZA_LPH_L"];
					CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix).Top = (int)callaza_i_htResize["CALLAZA_MPH_T"];
					CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix).Left = (int)callaza_i_htResize["CALLAZA_MPH_L"];
					CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix).Height = (int)callaza_i_htResize["CALLAZA_MPH_H"];
					CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix).Width = (int)CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_MPH_W"];
					CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrixOH).Top = (int)callaza_i_htResize["CALLAZA_MOH_T"];
					CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrixOH).Left = (int)callaza_i_htResize["CALLAZA_MOH_L"];
					// Both matrices refit their columns after the move and resize.
					CALLAZA_p_Matrixes[callaza_i_sMatrix].CALLAZA_p_SboMatrix.AutoResizeColumns();
					CALLAZA_p_Matrixes[callaza_i_sMatrixOH].CALLAZA_p_SboMatrix.AutoResizeColumns();
				}
				else
				{
					// The width is stored as a right-hand margin rather than as a size, so the gap
					// to the window edge is kept when the window grows or shrinks.
					callaza_i_htResize.Add("CALLAZA_LPH_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LPH").Top);
					callaza_i_htResize.Add("CALLAZA_LPH_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LPH").Left);
					callaza_i_htResize.Add("CALLAZA_MPH_T", CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix).Top);
					callaza_i_htResize.Add("CALLAZA_MPH_L", CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix).Left);
					callaza_i_htResize.Add("CALLAZA_MPH_H", CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix).Height);
					callaza_i_htResize.Add("CALLAZA_MPH_W", (int)CALLAZA_p_SboForm.ClientWidth - (int)CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix).Width);
					callaza_i_htResize.Add("CALLAZA_MOH_T", CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrixOH).Top);
					callaza_i_htResize.Add("CALLAZA_MOH_L", CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrixOH).Left);
					callaza_i_bResize = true;
				}
			}
			catch
			{
			}
			base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE
		/// <summary>
		/// Runs each time the form gets focus. It publishes the UniqueID again and clears the
		/// picker parameters, so a picker opened from here starts without another form's values.
		/// </summary>
		protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				CALLAZA_GlobalVars.callaza_glo_FDOH = CALLAZA_p_SboForm.UniqueID;
				CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "";
				CALLAZA_p_AddOn.p_PickerParamPOL["Form"] = "";
				CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = "";
				CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"] = "";
				CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"] = "";
				CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"] = "";
				CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "";
				CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = "";
				CALLAZA_p_AddOn.p_PickerParamPOL["Row"] = -1;
			}
			catch
			{
			}
			base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion
		
		#region CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE
		/// <summary>
		/// Only a data row (Row &gt; 0) in the lower matrix's Col3 fills the shared picker
		/// parameters. These are the form, the matrix, the code column Col3 with its partner
		/// columns Col14 and Col4, the current code and Col4 values, and the row number. Any other
		/// click leaves the parameters as the activate handler set them.
		/// </summary>
		protected override void CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				if (pVal.ItemUID == callaza_i_sMatrixOH && pVal.ColUID == "Col3" && pVal.Row > 0)
				{
					CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "IS_KOD_POL";
					CALLAZA_p_AddOn.p_PickerParamPOL["Form"] = CALLAZA_p_SboForm.UniqueID;
					CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, pVal.ItemUID, pVal.ColUID, pVal.Row).ToString();
					CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"] = pVal.ItemUID;
					CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"] = "Col3";
					CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"] = "Col14";
					CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "Col4";
					CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, pVal.ItemUID, "Col4", pVal.Row).ToString();
					CALLAZA_p_AddOn.p_PickerParamPOL["Row"] = pVal.Row;
				}
			}
			catch(Exception e)
			{
				// Unlike the other handlers, an exception here leaves the method, so the base call
				// is skipped.
				throw e;
			}
			base.CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}
		#endregion
		

		#region CALLAZA_m_COMBO_SELECT_BeforeActionFALSE
		/// <summary>
		/// Fires after a combo value changes in a lower matrix. Only the currency combo triggers a
		/// conversion, and only when the form is in update mode.
		/// </summary>
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					case "CALLAZA_MOHU" :
					case "CALLAZA_MOHZ" :
					case "CALLAZA_MOHCZ" :

						//Fill callaza_FDOH_alRowsChanged
						if (!callaza_FDOH_alRowsChanged.Contains(pVal.Row))
						{
							// The Contains check keeps each row number once, so a row is saved and
							// checked only once per save.
							callaza_FDOH_alRowsChanged.Add(pVal.Row);
						}

						if (pVal.ItemUID == "CALLAZA_MOHU")
						{
							// In MOHU (pane 1) the currency combo is Col6.
							if (pVal.ColUID == "Col6" && pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
							{
								//Convert Currency
								CALLAZA_m_ConvertCurrency(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(CALLAZA_p_SboForm, pVal.ItemUID, pVal.Row), pVal.Row);
							}
						}
						else if (pVal.ItemUID == "CALLAZA_MOHCZ")
						{
							// MOHCZ also uses Col6. _bColnyKurz, set when CALLAZA_EIDPH is
							// validated, chooses between the normal and the CZ rate lookup.
							if (pVal.ColUID == "Col6" && pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
							{
								//Convert Currency
								if (_bColnyKurz == false)
								{
									CALLAZA_m_ConvertCurrency(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(CALLAZA_p_SboForm, pVal.ItemUID, pVal.Row), pVal.Row);
								}
								else
								{
									CALLAZA_m_ConvertCurrencyCZ(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(CALLAZA_p_SboForm, pVal.ItemUID, pVal.Row), pVal.Row);
								}
							}
						}
						else
						{
							// In MOHZ (pane 2) the currency combo is Col5, one column left of the
							// other two matrices.
							if (pVal.ColUID == "Col5" && pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
							{
								//Convert Currency
								CALLAZA_m_ConvertCurrency(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(CALLAZA_p_SboForm, pVal.ItemUID, pVal.Row), pVal.Row);
							}
						}
						break;
				}
			}
			catch
			{
			}
			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region CALLAZA_m_VALIDATE_BeforeActionFALSE
		/// <summary>
		/// Tracks lower-matrix edits and recomputes the converted sum when the amount or date cell
		/// is left; a changed date can also reload the date-filtered lists. On pane 3, leaving
		/// CALLAZA_EIDPH decides which rate source the CZ matrix uses.
		/// </summary>
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Set only when this handler froze the form itself, so the finally block releases
			// exactly that freeze.
			bool l_bLockscreen = false;
			try
			{
				switch (pVal.ItemUID)
				{
					case "CALLAZA_MOHU" :
					case "CALLAZA_MOHZ" :
					case "CALLAZA_MOHCZ" :
						//Fill callaza_FDOH_alRowsChanged
						if (!callaza_FDOH_alRowsChanged.Contains(pVal.Row))
						{
							callaza_FDOH_alRowsChanged.Add(pVal.Row);
						}
						if (pVal.ItemUID == "CALLAZA_MOHU" || pVal.ItemUID == "CALLAZA_MOHCZ")
						{
							// In MOHU and MOHCZ, Col5 holds the amount and Col8 the date, both
							// inputs of the rate lookup and the sum.
							if ((pVal.ColUID == "Col5" || pVal.ColUID == "Col8") && pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
							{
								//Convert Currency
								DataTable l_dtChangedRow = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(CALLAZA_p_SboForm, pVal.ItemUID, pVal.Row);
								if (pVal.ItemUID == "CALLAZA_MOHU")
								{
									CALLAZA_m_ConvertCurrency(l_dtChangedRow, pVal.Row);
								}
								else if ( _bColnyKurz == false )
								{
									CALLAZA_m_ConvertCurrency(l_dtChangedRow, pVal.Row);
								}
								else
								{
									CALLAZA_m_ConvertCurrencyCZ(l_dtChangedRow, pVal.Row);
								}

								// ItemChanged restricts the list reload to a real date change, not
								// just leaving the cell.
								if (pVal.ColUID == "Col8" && pVal.ItemChanged == true)
								{
									string l_sDatFak = l_dtChangedRow.Rows[0][pVal.ColUID].ToString();
									// An empty date falls back to the same condition FormLoad
									// starts with.
									if (l_sDatFak != "")
									{
										callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(l_sDatFak);
									}
									else
									{
										callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");
									}
									// Old starts empty, so the first date change always reloads;
									// after that, only a date giving a different condition does.
									// Old is updated before the refill, so repeating an edit with
									// the same result does not reload again.
									if (callaza_i_sPlatnostCiselnika != callaza_i_sPlatnostCiselnikaOld)
									{
										callaza_i_sPlatnostCiselnikaOld = callaza_i_sPlatnostCiselnika;
										CALLAZA_p_SboForm.Freeze(true);
										l_bLockscreen = true;
										// Refills the date-filtered combos, and on pane 3 filters
										// Col20 by this row's Col3.
										CALLAZA_m_FillCBRefresh(pVal.Row);
									}
								}
							}
						}
						else
						{
							// In MOHZ the amount is Col4 and the date Col7, each one column left
							// of the other matrices.
							if (pVal.ColUID == "Col4" || pVal.ColUID == "Col7")
							{
								if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
								{
									//Convert Currency
									DataTable l_dtChangedRow = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(CALLAZA_p_SboForm, pVal.ItemUID, pVal.Row);
									CALLAZA_m_ConvertCurrency(l_dtChangedRow, pVal.Row);

									if (pVal.ColUID == "Col7" && pVal.ItemChanged == true)
									{
										string l_sDatFak = l_dtChangedRow.Rows[0][pVal.ColUID].ToString();
										if (l_sDatFak != "")
										{
											callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(l_sDatFak);
										}
										else
										{
											callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");
										}
										if (callaza_i_sPlatnostCiselnika != callaza_i_sPlatnostCiselnikaOld)
										{
											callaza_i_sPlatnostCiselnikaOld = callaza_i_sPlatnostCiselnika;
											CALLAZA_p_SboForm.Freeze(true);
											l_bLockscreen = true;
											CALLAZA_m_FillCBRefresh(pVal.Row);
										}
									}
								}
							}
						}
						
						break;
					case "CALLAZA_EIDPH" :
						// Only the CZ pane reacts. The period of the original record, found
						// through CALLAZA_EIDPH, sets _bColnyKurz, which later picks the rate
						// lookup for MOHCZ.
						if (CALLAZA_p_SboForm.PaneLevel == 3)
						{
							DataTable l_dtCisObdobie;
							string l_sSelectObdobie;
							l_dtCisObdobie = null;
							try
							{
								// The original record ID is quoted with CALLAZA_m_SqlText before
								// it is put into the period query.
								l_sSelectObdobie = callaza_i_sSelectObdobie.Replace("callaza_parameter(OHLA)", CALLAZA_m_SqlText(CALLAZA_m_GetIDPovodnehoHlasenia()));
								l_dtCisObdobie = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(l_sSelectObdobie);
								if (l_dtCisObdobie != null && l_dtCisObdobie.Rows.Count > 0)
								{
									// Year and month come from the first row only; when no row is
									// found, the flag keeps its previous value.
									_bColnyKurz = CALLAZA_p_Bussiness.CALLAZA_m_ManageColnyKurz(l_dtCisObdobie.Rows[0]["U_CALLAZA_ROK"].ToString(), l_dtCisObdobie.Rows[0]["U_CALLAZA_MES"].ToString());
								}
							}
							finally
							{
								// Runs even when the query threw, so l_dtCisObdobie may still be
								// null here.
								CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(l_dtCisObdobie);
							}
						}
						break;
				}
			}
			catch
			{
			}
			finally
			{
				// Unfreezes and redraws only if a combo reload above froze the form.
				if (l_bLockscreen == true)
				{
					CALLAZA_p_SboForm.Freeze(false);
					CALLAZA_p_SboForm.Update();
				}
			}
			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion
		
		#region CALLAZA_m_CLICK_BeforeActionFALSE
		/// <summary>
		/// Remembers the last clicked data row of each matrix. Row 0 is the column header and is
		/// ignored, so a header click keeps the earlier selection. Buttons 5, 6 and 9 depend on
		/// these values.
		/// </summary>
		protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					case "CALLAZA_MPHU" :
					case "CALLAZA_MPHZ" :
					case "CALLAZA_MPHCZ" :
						if (pVal.Row > 0)
						{
							callaza_i_iRow = pVal.Row;
						}
						break;
					case "CALLAZA_MOHU" :
					case "CALLAZA_MOHZ" :
					case "CALLAZA_MOHCZ" :
						if (pVal.Row > 0)
						{
							callaza_i_iRowOH = pVal.Row;
							// Col20's list depends on the row's Col3 value, so it is rebuilt on
							// every click into that column.
							if (pVal.ItemUID == "CALLAZA_MOHCZ" && pVal.ColUID == "Col20")
							{
								CALLAZA_m_FillCBItem(10, callaza_i_sMatrixOH, "Col20", CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, callaza_i_sMatrixOH, "Col3", callaza_i_iRowOH));
							}
						}
						break;
				}
			}
			catch
			{
			}
			base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion
		
		#region CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE
		/// <summary>
		/// Double-clicking a data row stores its Col1 value in a global and opens the detail form
		/// for the current pane, with this form as parent.
		/// </summary>
		protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					case "CALLAZA_MPHU" :
						if (pVal.Row > 0)
						{
							CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, pVal.ItemUID, "Col1", pVal.Row);
							CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLU", this);
						}
						break;
					case "CALLAZA_MPHZ" :
						if (pVal.Row > 0)
						{
							CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, pVal.ItemUID, "Col1", pVal.Row);
							CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLZ", this);
						}
						break;
					case "CALLAZA_MPHCZ" :
						if (pVal.Row > 0)
						{
							CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, pVal.ItemUID, "Col1", pVal.Row);
							CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOLCZ", this);
						}
						break;
				}
			}
			catch
			{
			}
			base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}
		#endregion
		
		#region CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE
		/// <summary>
		/// Handles the form buttons before their action runs; l_bLockscreen works the same way as
		/// in the validate handler.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			bool l_bLockscreen = false;
			try
			{
				switch (pVal.ItemUID)
				{
					#region btn OK
					case "1" :
						// Rows are saved first, so changed rows are written even if the checks
						// that follow fail. A failed CALLAZA_m_Kontrola, or a passed one followed
						// by a failed CALLAZA_m_Test, sets callaza_i_sPriznak to "U", which the
						// after-action handler turns back into update mode.
						if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
						{
							CALLAZA_m_UpdateFDOH();
							if (CALLAZA_m_Kontrola() == true)
							{
								if (CALLAZA_m_Test() == false)
								{
									callaza_i_sPriznak = "U";
								}
							}
							else
							{
								callaza_i_sPriznak = "U";
							}
						}
						break;
					#endregion
					#region btn Nezrovnalosti PH
					case "5" :
						// Needs a selected upper-matrix row, and CALLAZA_m_TestPriznaku must
						// report no conflicts for mode M.
						if (callaza_i_iRow != 0)
						{
							if (CALLAZA_m_TestPriznaku("M") == true)
							{
								try
								{
									string l_sEIDOH = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EIDOH")).ToString();
									// With no correction yet, one is created and its ID written to
									// CALLAZA_EIDOH, where the refresh methods read it. The item
									// is then added and the header and matrix reloaded under one
									// freeze. Old is cleared so the next date edit reloads the
									// lists, and item 8 is disabled once a correction exists.
									if (l_sEIDOH == "")
									{
										l_sEIDOH = CALLAZA_m_OpravneHlasenie(CALLAZA_m_GetIDPovodnehoHlasenia(), "M");
										CALLAZA_p_SboForm.Freeze(true);
										l_bLockscreen = true;
										CALLAZA_m_SetDOH(l_sEIDOH);
										CALLAZA_m_OpravneHlaseniePolozka(l_sEIDOH, "M", false);
										CALLAZA_m_RefreshTOH();
										CALLAZA_m_RefreshMOH();
										callaza_i_sPlatnostCiselnikaOld = "";
										CALLAZA_m_FillCB();
										CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "8");
									}
									else
									{
										// With a correction already open, the item is added and
										// the called method does its own refresh.
										CALLAZA_m_OpravneHlaseniePolozka(l_sEIDOH, "M", true);
									}
									// Clearing the selection means the row must be clicked again
									// before the next press.
									callaza_i_iRow = 0;
								}
								catch
								{
								}
								finally
								{
									if (l_bLockscreen == true)
									{
										CALLAZA_p_SboForm.Freeze(false);
										CALLAZA_p_SboForm.Update();
									}
								}
							}
						}
						else
						{
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
						}
						break;
					#endregion
					#region btn Duplicity v PH
					case "6" :
						if (callaza_i_iRow != 0)
						{
							// Same flow as button 5, but the check uses mode D and the item is
							// added with type D; the record itself is still created with mode M.
							if (CALLAZA_m_TestPriznaku("D") == true)
							{
								try
								{
									string l_sEIDOH = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EIDOH")).ToString();
									if (l_sEIDOH == "")
									{
										l_sEIDOH = CALLAZA_m_OpravneHlasenie(CALLAZA_m_GetIDPovodnehoHlasenia(), "M");
										CALLAZA_p_SboForm.Freeze(true);
										l_bLockscreen = true;
										CALLAZA_m_SetDOH(l_sEIDOH);
										CALLAZA_m_OpravneHlaseniePolozka(l_sEIDOH, "D", false);
										CALLAZA_m_RefreshTOH();
										CALLAZA_m_RefreshMOH();
										callaza_i_sPlatnostCiselnikaOld = "";
										CALLAZA_m_FillCB();
										CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "8");
									}
									else
									{
										CALLAZA_m_OpravneHlaseniePolozka(l_sEIDOH, "D", true);
									}
									callaza_i_iRow = 0;
								}
								catch
								{
								}
								finally
								{
									if (l_bLockscreen == true)
									{
										CALLAZA_p_SboForm.Freeze(false);
										CALLAZA_p_SboForm.Update();
									}
								}
							}
						}
						else
						{
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_02");
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
						}
						break;
					#endregion
					#region btn Dlhopis
					case "8" :
						try
						{
							string l_sEIDOH = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EIDOH")).ToString();
							if (l_sEIDOH == "")
							{
								// Runs only when no correction exists yet. It creates one with
								// mode D and closes this form before reporting. The new ID is
								// never written to CALLAZA_EIDOH, so
								// CALLAZA_m_KontrolaPrazdnejMatice, which runs on close, finds no
								// ID and skips this record.
								l_sEIDOH = CALLAZA_m_OpravneHlasenie(CALLAZA_m_GetIDPovodnehoHlasenia(), "D");
								CALLAZA_p_SboForm.Close();
								CALLAZA_m_MsgOpravneHlasenie(l_sEIDOH);	
							}
						}
						catch
						{
						}
						break;
					#endregion
					#region btn Vymazat
					case "9" :
						// Needs a selected lower-matrix row; if that row's Col1 is empty, nothing
						// happens.
						if (callaza_i_iRowOH != 0)
						{
							try
							{
								string l_sIDPolozkyOH;
								l_sIDPolozkyOH = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, callaza_i_sMatrixOH, "Col1", callaza_i_iRowOH);
								if (l_sIDPolozkyOH != "")
								{
									CALLAZA_m_VymazaniePolozkyOpravnehoHlasenia(l_sIDPolozkyOH);
									if (callaza_FDOH_alRowsChanged.Contains(callaza_i_iRowOH))
									{
										// Drops the boxed row number from the list; the
										// stored-procedure method below then rebuilds the whole
										// list after reloading the matrix.
										callaza_FDOH_alRowsChanged.Remove(callaza_i_iRowOH);
									}
									callaza_i_iRowOH = 0;
								}
							}
							catch
							{
							}
						}
						else
						{
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_03");
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
						}
						break;
					#endregion
					#region btn Storno
					case "7" :
						// Runs CALLAZA_m_Kontrola on the current correction only in OK mode, that
						// is, when there are no pending edits.
						if (CALLAZA_p_SboForm.Mode == BoFormMode.fm_OK_MODE)
						{
							CALLAZA_m_Kontrola();
						}
						break;
					#endregion
				}
			}
			catch (Exception e)
			{
				// Only an exception from the save path shows its message and keeps the form in
				// update mode; exceptions from the other buttons are dropped here.
				if (pVal.ItemUID == "1" && pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
				{
					callaza_i_sPriznak = "U";
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
				}
			}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE
		/// <summary>
		/// Runs after any item press. A pending "U" puts the form back into update mode, so a
		/// failed save can be retried, and is then cleared.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				if (callaza_i_sPriznak == "U")
				{
					CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;
					callaza_i_sPriznak = "";
				}
			}
			catch
			{
			}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion
		
		#region CALLAZA_m_FORM_CLOSE_BeforeActionFALSE
		/// <summary>
		/// Clears the global form ID and runs the empty-record check for the open correction.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				CALLAZA_GlobalVars.callaza_glo_FDOH = "";
				CALLAZA_m_KontrolaPrazdnejMatice();
			}
			catch
			{
			}
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region CALLAZA_m_GetIDPovodnehoHlasenia
		/// <summary>
		/// Returns the raw value of CALLAZA_EIDPH, the ID of the record this correction is based
		/// on; callers quote it with CALLAZA_m_SqlText where it goes into SQL text.
		/// </summary>
		private string CALLAZA_m_GetIDPovodnehoHlasenia()
		{
			return (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EIDPH")).ToString();
		}
		#endregion
		
		#region CALLAZA_m_GetCisloPolozkyPovodnehoHlasenia
		/// <summary>
		/// Returns Col2 of the selected upper row, or an empty string when callaza_i_iRow is 0.
		/// </summary>
		private string CALLAZA_m_GetCisloPolozkyPovodnehoHlasenia()
		{
			string l_sCislo = "";
			try
			{
				if (callaza_i_iRow != 0)
				{
					l_sCislo = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, callaza_i_sMatrix, "Col2", callaza_i_iRow);
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			return l_sCislo;
		}
		#endregion
		
		#region CALLAZA_m_OpravneHlasenie
		/// <summary>
		/// Builds the procedure name from sp_, the namespace prefix, the add-on code and
		/// _OpravneHlasenie. It passes the source ID, the mode, the current user and the local
		/// currency in that order. On a reported error the message is shown and an empty ID is
		/// returned; otherwise the ID is IDoprHla from the first result row.
		/// </summary>
		private string CALLAZA_m_OpravneHlasenie(string callaza_a_sEIDPH, string callaza_a_sFC)
		{
			string l_sEIDOH = "";
			CALLAZA_ResultSP callaza_l_clsResultSP;
			try
			{
				CALLAZA_StoredProc l_clsStoredProc = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
				ArrayList l_alParameter = new ArrayList();
				l_alParameter.Add(callaza_a_sEIDPH);
				l_alParameter.Add(callaza_a_sFC);
				l_alParameter.Add(CALLAZA_GlobalVars.callaza_glo_sPouzivatel);
				l_alParameter.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
				callaza_l_clsResultSP = l_clsStoredProc.CALLAZA_m_RunSP("sp_"+CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace+CALLAZA_p_AddOn.CALLAZA_p_AddOnCode+"_OpravneHlasenie", l_alParameter);
				if (callaza_l_clsResultSP.CALLAZA_p_IsError == true)
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResultSP.CALLAZA_p_ErrorMsg, 1, "", "", "");
				}
				else
				{
					l_sEIDOH = callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["IDoprHla"].ToString();
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				callaza_l_clsResultSP = null;
				GC.Collect();
			}
			return l_sEIDOH;
		}
		#endregion

		#region CALLAZA_m_VymazaniePolozkyOpravnehoHlasenia
		/// <summary>
		/// Passes the item ID as an integer, plus the fixed flag "N", to the _VymazanieOprPolozky
		/// procedure. After success the header and lower matrix are reloaded, which renumbers rows,
		/// so the changed-row list is rebuilt to hold every row. Example: with five rows and the
		/// third removed, the reload leaves four and the list becomes 1, 2, 3, 4, so the next save
		/// writes every remaining row.
		/// </summary>
		private void CALLAZA_m_VymazaniePolozkyOpravnehoHlasenia(string callaza_a_sIDPolozkyOH)
		{
			try
			{
				CALLAZA_StoredProc l_clsStoredProc = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
				ArrayList l_alParameter = new ArrayList();
				l_alParameter.Add(base.CALLAZA_m_ParseInt(callaza_a_sIDPolozkyOH));
				l_alParameter.Add("N");
				CALLAZA_ResultSP l_clsResultSP = l_clsStoredProc.CALLAZA_m_RunSP("sp_"+CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace+CALLAZA_p_AddOn.CALLAZA_p_AddOnCode+"_VymazanieOprPolozky", l_alParameter);
				if (l_clsResultSP.CALLAZA_p_IsError == true)
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(l_clsResultSP.CALLAZA_p_ErrorMsg, 1, "", "", "");
				}
				else
				{
					CALLAZA_m_RefreshTOH();
					CALLAZA_m_RefreshMOH();
					callaza_FDOH_alRowsChanged.Clear();
					int l_iRowCount = ((SAPbouiCOM.Matrix)CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrixOH).Specific).RowCount;
					for (int l_iI = 1; l_iI <= l_iRowCount; l_iI++)
					{
						callaza_FDOH_alRowsChanged.Add(l_iI);
					}
					// Clears the selection that CALLAZA_m_RefreshMOH has just set to the last row.
					callaza_i_iRowOH = 0;
				}
				return;
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				GC.Collect();
			}
		}
		#endregion
		
		#region CALLAZA_m_OpravneHlaseniePolozka
		/// <summary>
		/// Sends the correction ID, the Col1 value of the upper row in callaza_i_iRow and the item
		/// type to the _OpravneHlaseniePolozka procedure, so callaza_i_iRow must still be set. When
		/// callaza_a_bRefresh is false the caller reloads, which lets the create path do it inside
		/// its own freeze.
		/// </summary>
		private void CALLAZA_m_OpravneHlaseniePolozka(string callaza_a_sEIDOH, string callaza_a_sTypPol, bool callaza_a_bRefresh)
		{
			try
			{
				CALLAZA_StoredProc l_clsStoredProc = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
				ArrayList l_alParameter = new ArrayList();
				l_alParameter.Add(callaza_a_sEIDOH);
				l_alParameter.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, callaza_i_sMatrix, "Col1", callaza_i_iRow));
				l_alParameter.Add(callaza_a_sTypPol);
				CALLAZA_ResultSP l_clsResultSP = l_clsStoredProc.CALLAZA_m_RunSP("sp_"+CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace+CALLAZA_p_AddOn.CALLAZA_p_AddOnCode+"_OpravneHlaseniePolozka", l_alParameter);
				if (l_clsResultSP.CALLAZA_p_IsError == true)
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(l_clsResultSP.CALLAZA_p_ErrorMsg, 1, "", "", "");
				}
				else
				{
					if (callaza_a_bRefresh == true)
					{
						CALLAZA_m_RefreshTOH();
						CALLAZA_m_RefreshMOH();
						CALLAZA_p_SboForm.Update();
					}
				}
				return;
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				GC.Collect();
			}
		}
		#endregion

		#region CALLAZA_m_RefreshTOH
		/// <summary>
		/// The localized text for CALLAZA_m_RefreshTOH_01 must hold at least three ';'-separated
		/// parts to fill %par1% to %par3%; fewer parts throw IndexOutOfRangeException. The language
		/// code and correction ID are substituted as well, and the first value of the result
		/// becomes the CALLAZA_TOH text.
		/// </summary>
		private void CALLAZA_m_RefreshTOH()
		{
			string l_sSelect = "";
			string l_sRecord = "";
			string l_sEIDOH = "";
			try
			{
				l_sEIDOH = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EIDOH")).ToString();
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_RefreshTOH_01");
				string[] l_sTexts = callaza_i_sErrMsg.Split(';');
				l_sSelect = callaza_i_sSelectOprHlas.Replace("%par1%", l_sTexts[0]);
				l_sSelect = l_sSelect.Replace("%par2%", l_sTexts[1]);
				l_sSelect = l_sSelect.Replace("%par3%", l_sTexts[2]);
				l_sSelect = l_sSelect.Replace("callaza_parameter1", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
				l_sSelect = l_sSelect.Replace("callaza_parameter(S_EIDOH@)", l_sEIDOH);
				l_sRecord = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(l_sSelect);
				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_TOH", l_sRecord);
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		#endregion

		#region CALLAZA_m_SetDOH
		/// <summary>
		/// CALLAZA_EIDOH is where every other method reads the current correction ID, so it must be
		/// set before the refresh calls.
		/// </summary>
		private void CALLAZA_m_SetDOH(string callaza_a_sEIDOH)
		{
			try
			{
				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EIDOH", callaza_a_sEIDOH);
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		#endregion
		
		#region CALLAZA_m_RefreshMOH
		/// <summary>
		/// Picks query 5, 6 or 9 by pane, fills in the current correction ID and reloads the lower
		/// matrix from scratch. callaza_i_iRowOH ends at RowCount, so the last row counts as
		/// selected: three rows give 3, an empty matrix gives 0.
		/// </summary>
		private void CALLAZA_m_RefreshMOH()
		{
			string l_sSelect = "";
			string l_sEIDOH = "";
			try
			{
				switch (CALLAZA_p_SboForm.PaneLevel)
				{
					case 1 :
						l_sSelect = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
						break;
					case 2 :
						l_sSelect = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
						break;
					case 3 :
						l_sSelect = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 9);
						break;
				}
				l_sEIDOH = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EIDOH")).ToString();
				l_sSelect = l_sSelect.Replace("callaza_parameter(S_EIDOH@)", l_sEIDOH);
				CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(CALLAZA_p_SboForm, callaza_i_sMatrixOH);
				CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, callaza_i_sMatrixOH, l_sSelect);
				CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(CALLAZA_p_SboForm, callaza_i_sMatrixOH);
				CALLAZA_p_Matrixes[callaza_i_sMatrixOH].CALLAZA_p_SboMatrix.AutoResizeColumns();
				callaza_i_iRowOH = CALLAZA_p_Matrixes[callaza_i_sMatrixOH].CALLAZA_p_SboMatrix.RowCount;
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		#endregion
		
		#region CALLAZA_m_FillCB
		/// <summary>
		/// Fills the lists that do not depend on the date. On panes 1 and 3, queries 1 to 3 fill
		/// Col6, Col9 and Col11; on pane 2, queries 1 and 2 fill Col5 and Col8. It then reloads the
		/// date-filtered lists for the row in callaza_i_iRowOH.
		/// </summary>
		private void CALLAZA_m_FillCB()
		{
			try
			{
				if (CALLAZA_p_SboForm.PaneLevel == 1)
				{
					CALLAZA_m_FillCBItem(1, callaza_i_sMatrixOH, "Col6");
					CALLAZA_m_FillCBItem(2, callaza_i_sMatrixOH,"Col9");
					CALLAZA_m_FillCBItem(3, callaza_i_sMatrixOH,"Col11");
				}
				else if (CALLAZA_p_SboForm.PaneLevel == 3)
				{
					CALLAZA_m_FillCBItem(1, callaza_i_sMatrixOH,"Col6");
					CALLAZA_m_FillCBItem(2, callaza_i_sMatrixOH,"Col9");
					CALLAZA_m_FillCBItem(3, callaza_i_sMatrixOH,"Col11");
				}
				else
				{
					CALLAZA_m_FillCBItem(1, callaza_i_sMatrixOH,"Col5");
					CALLAZA_m_FillCBItem(2, callaza_i_sMatrixOH,"Col8");
				}
				CALLAZA_m_FillCBRefresh(callaza_i_iRowOH);
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		#endregion

		#region CALLAZA_m_FillCBRefresh
		/// <summary>
		/// Reloads the lists filtered by callaza_i_sPlatnostCiselnika. On panes 1 and 3, queries 4
		/// to 8 fill Col10 and Col14 to Col17; pane 3 also fills Col19 from query 9 and Col20 from
		/// query 10, filtered by the given row's Col3. Pane 2 has no such lists, so nothing happens
		/// there.
		/// </summary>
		private void CALLAZA_m_FillCBRefresh(int callaza_a_iRow)
		{
			try
			{
				if (CALLAZA_p_SboForm.PaneLevel == 1)
				{
					CALLAZA_m_FillCBItem(4, callaza_i_sMatrixOH,"Col10");
					CALLAZA_m_FillCBItem(5, callaza_i_sMatrixOH,"Col14");
					CALLAZA_m_FillCBItem(6, callaza_i_sMatrixOH,"Col15");
					CALLAZA_m_FillCBItem(7, callaza_i_sMatrixOH,"Col16");
					CALLAZA_m_FillCBItem(8, callaza_i_sMatrixOH,"Col17");
				}
				else if (CALLAZA_p_SboForm.PaneLevel == 3)
				{
					CALLAZA_m_FillCBItem(4, callaza_i_sMatrixOH,"Col10");
					CALLAZA_m_FillCBItem(5, callaza_i_sMatrixOH,"Col14");
					CALLAZA_m_FillCBItem(6, callaza_i_sMatrixOH,"Col15");
					CALLAZA_m_FillCBItem(7, callaza_i_sMatrixOH,"Col16");
					CALLAZA_m_FillCBItem(8, callaza_i_sMatrixOH,"Col17");
					CALLAZA_m_FillCBItem(9, callaza_i_sMatrixOH,"Col19");
					CALLAZA_m_FillCBItem(10, callaza_i_sMatrixOH,"Col20", CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, callaza_i_sMatrixOH, "Col3", callaza_a_iRow));
				}
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		#endregion

		#region CALLAZA_m_FillCBItem
		/// <summary>
		/// The query number picks a statement from CALLAZA_CISELNIKY.xml. Every occurrence of
		/// callaza_parameter is replaced, so a statement used here must contain only the bare
		/// placeholder; a callaza_parameter1 would keep its trailing 1.
		/// </summary>
		private void CALLAZA_m_FillCBItem(int callaza_a_iCisloSelectu, string callaza_a_sMatrixToFill, string callaza_a_sColumnToFill)
		{
			string l_sSelect = "";
			DataTable l_dtRecordset = null;
			try
			{
				l_sSelect = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_CISELNIKY.xml", callaza_a_iCisloSelectu);
				l_sSelect = l_sSelect.Replace("callaza_parameter", callaza_i_sPlatnostCiselnika);
				l_dtRecordset = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(l_sSelect);
				CALLAZA_p_Bussiness.CALLAZA_m_FillComboBoxInMatrix(CALLAZA_p_SboForm, callaza_a_sMatrixToFill, callaza_a_sColumnToFill, l_dtRecordset);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		/// <summary>
		/// Two-placeholder form: callaza_parameter1 gets the validity condition unquoted, and
		/// callaza_parameter2 gets the extra value quoted by CALLAZA_m_SqlText.
		/// </summary>
		private void CALLAZA_m_FillCBItem(int callaza_a_iCisloSelectu, string callaza_a_sMatrixToFill, string callaza_a_sColumnToFill, string callaza_a_sCond2)
		{
			string l_sSelect = "";
			DataTable l_dtRecordset = null;
			try
			{
				l_sSelect = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_CISELNIKY.xml", callaza_a_iCisloSelectu);
				l_sSelect = l_sSelect.Replace("callaza_parameter1", callaza_i_sPlatnostCiselnika);
				l_sSelect = l_sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlText(callaza_a_sCond2));
				l_dtRecordset = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(l_sSelect);
				CALLAZA_p_Bussiness.CALLAZA_m_FillComboBoxInMatrix(CALLAZA_p_SboForm, callaza_a_sMatrixToFill, callaza_a_sColumnToFill, l_dtRecordset);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		#endregion

		#region CALLAZA_m_SqlText
		/// <summary>
		/// Doubles each single quote so the value fits inside a quoted SQL literal, e.g. a'b
		/// becomes a''b; null gives an empty string.
		/// </summary>
		private static string CALLAZA_m_SqlText(string callaza_a_sValue)
		{
			return callaza_a_sValue == null ? "" : callaza_a_sValue.Replace("'", "''");
		}
		#endregion
		
		#region CALLAZA_m_ConvertCurrency
		/// <summary>
		/// Converts only when a rate exists; an empty rate, after the rate list has been opened,
		/// leaves the sum cell untouched. The rate is looked up again inside CALLAZA_m_GetSumS. The
		/// freeze is released in finally whether or not an exception occurs.
		/// </summary>
		private void CALLAZA_m_ConvertCurrency(DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
		{
			try
			{
				CALLAZA_p_SboForm.Freeze(true);
				if (CALLAZA_m_GetCurrencyRate(callaza_a_dtChangedRow.Rows[0]) != "")
				{
					CALLAZA_m_CalculateSum(callaza_a_dtChangedRow, callaza_a_iRow);
				}
				return;
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_SboForm.Update();
			}
		}
		#endregion
		
		#region CALLAZA_m_ConvertCurrencyCZ
		/// <summary>
		/// Works like CALLAZA_m_ConvertCurrency but uses the CZ rate lookup and the MOHCZ sum
		/// writer.
		/// </summary>
		private void CALLAZA_m_ConvertCurrencyCZ(DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
		{
			try
			{
				CALLAZA_p_SboForm.Freeze(true);
				if (CALLAZA_m_GetCurrencyRateCZ(callaza_a_dtChangedRow.Rows[0]) != "")
				{
					CALLAZA_m_CalculateSumCZ(callaza_a_dtChangedRow, callaza_a_iRow);
				}
				return;
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_SboForm.Update();
			}
		}
		#endregion
		
		#region CALLAZA_m_GetCurrencyRate
		/// <summary>
		/// Finds the currency and date columns by caption, because column names differ between
		/// matrices. Both captions must exist, since indexing a DataRow by an empty name throws.
		/// Local currency returns "1" without a query. Otherwise the query result is returned; an
		/// empty result makes this form the caller and opens the rate list for that currency and
		/// date.
		/// </summary>
		private string CALLAZA_m_GetCurrencyRate(DataRow callaza_a_drChangedRow)
		{
			string l_sKurz = "";
			try
			{
				string l_sMena = "";
				string l_sDat = "";
				foreach(DataColumn l_dcItem in callaza_a_drChangedRow.Table.Columns)
				{
					if (l_dcItem.Caption == "S_CURR")
					{
						l_sMena = l_dcItem.ColumnName;
					}
					if (l_dcItem.Caption == "S_DATF")
					{
						l_sDat = l_dcItem.ColumnName;
					}
				}
				l_sMena = callaza_a_drChangedRow[l_sMena].ToString();
				if (l_sMena != this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
				{
					l_sDat = callaza_a_drChangedRow[l_sDat].ToString();
					string l_sSelect = callaza_i_sSelectCurrencyRate.Replace("callaza_parameter1", CALLAZA_m_SqlText(l_sMena));
					l_sSelect = l_sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlText(l_sDat));
					l_sKurz = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(l_sSelect);
					if (l_sKurz == "")
					{
						base.CALLAZA_p_CallerForm = this;
						CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListok(l_sMena, l_sDat);
					}
				}
				else
				{
					l_sKurz = "1";
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			return l_sKurz;
		}
		#endregion
		
		#region CALLAZA_m_GetCurrencyRateCZ
		/// <summary>
		/// CZ rate lookup. Besides currency and date, the first four characters of the date fill
		/// callaza_parameter3 and the next two fill callaza_parameter4, so the date needs at least
		/// six characters. With direct rates the result is KURZ divided by KOEF, e.g. 2550 / 100
		/// gives 25.5, and a zero KOEF throws DivideByZeroException. If no row is found, the rate
		/// stays empty and the CZ rate list opens.
		/// </summary>
		private string CALLAZA_m_GetCurrencyRateCZ(DataRow callaza_a_drChangedRow)
		{
			string l_sKurz = "";
			try
			{
				string l_sMena = "";
				string l_sDat = "";
				foreach(DataColumn l_dcItem in callaza_a_drChangedRow.Table.Columns)
				{
					if (l_dcItem.Caption == "S_CURR")
					{
						l_sMena = l_dcItem.ColumnName;
					}
					if (l_dcItem.Caption == "S_DATF")
					{
						l_sDat = l_dcItem.ColumnName;
					}
				}
				l_sMena = callaza_a_drChangedRow[l_sMena].ToString();
				if (l_sMena != this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
				{
					l_sDat = callaza_a_drChangedRow[l_sDat].ToString();
					string l_sSelect = callaza_i_sSelectCurrencyRateCZ.Replace("callaza_parameter1", CALLAZA_m_SqlText(l_sMena));
					l_sSelect = l_sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlText(l_sDat));
					l_sSelect = l_sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlText(l_sDat.Substring(0, 4)));
					l_sSelect = l_sSelect.Replace("callaza_parameter4", CALLAZA_m_SqlText(l_sDat.Substring(4, 2)));
					DataTable l_dtVysledok = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(l_sSelect);
					if (l_dtVysledok.Rows.Count > 0)
					{
						if (this.CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
						{
							decimal l_dKurz = base.CALLAZA_m_ParseDecimal(l_dtVysledok.Rows[0]["U_CALLAZA_KURZ"].ToString());
							decimal l_dKoef = base.CALLAZA_m_ParseDecimal(l_dtVysledok.Rows[0]["U_CALLAZA_KOEF"].ToString());
							l_sKurz = (l_dKurz / l_dKoef).ToString();
						}
						else
						{
							l_sKurz = l_dtVysledok.Rows[0]["U_CALLAZA_KURZ"].ToString();
						}
					}
					if (l_sKurz == "")
					{
						CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListokCZ();
					}
				}
				else
				{
					l_sKurz = "1";
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			return l_sKurz;
		}
		#endregion
		
		#region CALLAZA_m_CalculateSum
		/// <summary>
		/// Writes the converted sum to Col7 on panes 1 and 3 and to Col6 on pane 2; if no rate was
		/// found, the empty string is written.
		/// </summary>
		private void CALLAZA_m_CalculateSum(DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
		{
			try
			{
				switch(CALLAZA_p_SboForm.PaneLevel)
				{
					case 1 :
					case 3 :
						CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(CALLAZA_p_SboForm, callaza_i_sMatrixOH, "Col7", callaza_a_iRow, CALLAZA_m_GetSumS(callaza_a_dtChangedRow.Rows[0]));
						break;
					case 2 :
						CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(CALLAZA_p_SboForm, callaza_i_sMatrixOH, "Col6", callaza_a_iRow, CALLAZA_m_GetSumS(callaza_a_dtChangedRow.Rows[0]));
						break;
				}
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		#endregion
		
		#region CALLAZA_m_CalculateSumCZ
		/// <summary>
		/// Always targets Col7 of CALLAZA_MOHCZ, whatever the pane level.
		/// </summary>
		private void CALLAZA_m_CalculateSumCZ(DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
		{
			string l_sMatrix = "";
			try
			{
				l_sMatrix = "CALLAZA_MOHCZ";
				CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(CALLAZA_p_SboForm, l_sMatrix, "Col7", callaza_a_iRow, CALLAZA_m_GetSumSCZ(callaza_a_dtChangedRow.Rows[0]));
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		#endregion
		
		#region CALLAZA_m_GetSumS
		/// <summary>
		/// Switches to US culture so amounts and rates parse and print with '.' as the decimal
		/// mark. The amount is Col5 on panes 1 and 3 and Col4 on pane 2. Direct rates multiply and
		/// others divide: 120 at a direct rate of 25 gives 3000, and 120 at an indirect rate of
		/// 0.04 also gives 3000. The result is rounded to TotalsAccuracy places; with no rate an
		/// empty string is returned.
		/// </summary>
		private string CALLAZA_m_GetSumS(DataRow callaza_a_drChangedRow)
		{
			string l_sSumS = "";
			try
			{
				CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
				string l_sKurz = CALLAZA_m_GetCurrencyRate(callaza_a_drChangedRow);
				if (l_sKurz != "")
				{
					string l_sSuma = "";
					switch (CALLAZA_p_SboForm.PaneLevel)
					{
						case 1 :
						case 3 :
							l_sSuma = callaza_a_drChangedRow["Col5"].ToString();
							break;
						case 2 :
							l_sSuma = callaza_a_drChangedRow["Col4"].ToString();
							break;
					}
					decimal l_dSumS;
					if (this.CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
					{
						l_dSumS = base.CALLAZA_m_ParseDecimal(l_sSuma) * base.CALLAZA_m_ParseDecimal(l_sKurz);
					}
					else
					{
						l_dSumS = base.CALLAZA_m_ParseDecimal(l_sSuma) / base.CALLAZA_m_ParseDecimal(l_sKurz);
					}
					l_dSumS = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(l_dSumS, base.CALLAZA_m_ParseInt(callaza_i_sSumDec));
					l_sSumS = l_dSumS.ToString();
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			return l_sSumS;
		}
		#endregion
		
		#region CALLAZA_m_GetSumSCZ
		/// <summary>
		/// Same as CALLAZA_m_GetSumS but with the CZ rate, and the amount is always Col5.
		/// </summary>
		private string CALLAZA_m_GetSumSCZ(DataRow callaza_a_drChangedRow)
		{
			string l_sSumS = "";
			try
			{
				CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
				string l_sKurz = CALLAZA_m_GetCurrencyRateCZ(callaza_a_drChangedRow);
				if (l_sKurz != "")
				{
					string l_sSuma = callaza_a_drChangedRow["Col5"].ToString();
					decimal l_dSumS;
					if (this.CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
					{
						l_dSumS = base.CALLAZA_m_ParseDecimal(l_sSuma) * base.CALLAZA_m_ParseDecimal(l_sKurz);
					}
					else
					{
						l_dSumS = base.CALLAZA_m_ParseDecimal(l_sSuma) / base.CALLAZA_m_ParseDecimal(l_sKurz);
					}
					l_dSumS = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(l_dSumS, base.CALLAZA_m_ParseInt(callaza_i_sSumDec));
					l_sSumS = l_dSumS.ToString();
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			return l_sSumS;
		}
		#endregion

		#region CALLAZA_m_UpdateFDOH
		/// <summary>
		/// Saves only the rows listed in callaza_FDOH_alRowsChanged, one update each, using Col1
		/// padded to 8 characters as the record code. Rows whose S_DEL column holds Y are skipped.
		/// The table must have an S_DEL column, because an empty name cannot index the row.
		/// </summary>
		private void CALLAZA_m_UpdateFDOH()
		{
			try
			{
				CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
				string l_sDel = "";
				DataTable l_dtDataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecords(CALLAZA_p_SboForm, callaza_i_sMatrixOH, callaza_FDOH_alRowsChanged);
				foreach(DataColumn l_dcItem in l_dtDataTable.Columns)
				{
					if (l_dcItem.Caption == "S_DEL")
					{
						l_sDel = l_dcItem.ColumnName;
						break;
					}
				}
				// One CALLAZA_Record for CALLAZA_IHLA1 serves all rows; each row sets its code and
				// fields before CALLAZA_m_Update.
				CALLAZA_Record l_clsRecord = new CALLAZA_Record(CALLAZA_p_AddOn.CALLAZA_p_SboCompany, "CALLAZA_IHLA1");
				foreach(DataRow l_drRow in l_dtDataTable.Rows)
				{
					if (l_drRow[l_sDel].ToString() != "Y")
					{
						l_clsRecord.CALLAZA_p_Code = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(l_drRow["Col1"].ToString(), 8);
						// Each column maps to a user field by its caption. S_DATF is converted
						// from SQL to SAP date form and back through the company settings, S_DO is
						// split, and any caption containing # is skipped.
						foreach(DataColumn l_dcItem in l_drRow.Table.Columns)
						{
							string l_sField;
							if (l_dcItem.Caption == "S_DATF")
							{
								l_sField = this.CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(l_dcItem.Caption);
								string l_sDate = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(l_drRow[l_dcItem].ToString());
								l_sDate = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(l_sDate, true, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
								
								l_clsRecord.CALLAZA_m_SetUserFieldAndValue(l_sField, l_sDate);
							}
							else if (l_dcItem.Caption == "S_DO")
							{
								// On panes 1 and 3, S_DO is split into its first two characters:
								// "" gives two empties, "5" gives 5 and 0, "53" gives 5 and 3, and
								// any further characters are dropped. On pane 2 this column is not
								// saved.
								if (CALLAZA_p_SboForm.PaneLevel == 1 || CALLAZA_p_SboForm.PaneLevel == 3)
								{
									string l_sItemValue = l_drRow[l_dcItem].ToString();
									string l_sDOC;
									string l_sDOD;
									
									l_sDOC = "";
									l_sDOD = "";

									switch (l_sItemValue.Length)
									{
										case 0:
											l_sDOC = "";
											l_sDOD = "";
											break;
										case 1:
											l_sDOC = l_sItemValue.Substring(0,1);
											l_sDOD = "0";
											break;
										default:
											l_sDOC = l_sItemValue.Substring(0,1);
											l_sDOD = l_sItemValue.Substring(1,1);
											break;
									}
									l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_DOA", l_sDOC);
									l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_DOB", l_sDOD);
								}
							}
							else if (l_dcItem.Caption.IndexOf("#") == -1)
							{
								// The field name comes from the caption, so S_SUMF is stored in
								// U_CALLAZA_SUMF.
								l_sField = this.CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(l_dcItem.Caption);
								l_clsRecord.CALLAZA_m_SetUserFieldAndValue(l_sField, l_drRow[l_dcItem].ToString());
							}
						}
						CALLAZA_RecordResult l_clsRecordResult;
						l_clsRecordResult = l_clsRecord.CALLAZA_m_Update();
						// A failed row shows its message and the loop goes on with the next row.
						if (l_clsRecordResult.CALLAZA_p_IsError == true)
						{
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(l_clsRecordResult.CALLAZA_p_ErrorMsg, 1, "", "", "");
						}
					}
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		#endregion
		
		#region CALLAZA_m_Kontrola
		/// <summary>
		/// Returns false when no correction exists yet, which on OK keeps the form in update mode.
		/// Otherwise it returns what m_TestX reports for the ID with the arguments 0, H and true.
		/// </summary>
		private bool CALLAZA_m_Kontrola()
		{
			bool l_bResult = false;
			try
			{
				string l_sEIDOH = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EIDOH")).ToString();
				if (l_sEIDOH != "")
				{
					l_bResult = CALLAZA_p_Bussiness.m_TestX(l_sEIDOH,"0","H",true);
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			return l_bResult;
		}
		#endregion
		
		#region CALLAZA_m_KontrolaPrazdnejMatice
		/// <summary>
		/// Runs on close. It counts the rows of the open correction with the cached count query
		/// and, when the count is 0, tells the user and passes the ID to the _VymazanieOprHlasenia
		/// procedure. Without an ID nothing is checked.
		/// </summary>
		private void CALLAZA_m_KontrolaPrazdnejMatice()
		{
			try
			{
				
				string l_sEIDOH = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EIDOH")).ToString();
				if (l_sEIDOH != "")
				{
					string l_sSelect;
					int l_iPocetRiadkov;
					
					l_sSelect = callaza_i_sSelectPocetRiadkov.Replace("callaza_parameter", l_sEIDOH);
					
					l_iPocetRiadkov = base.CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(l_sSelect));
					if (l_iPocetRiadkov == 0)
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_KontrolaPrazdnejMatice_01");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
						CALLAZA_m_VymazanieHlasenia(l_sEIDOH);
					}
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		#endregion
		
		#region CALLAZA_m_VymazanieHlasenia
		private void CALLAZA_m_VymazanieHlasenia(string callaza_a_sEIDOH)
		{
			try
			{
				CALLAZA_StoredProc l_clsStoredProc = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
				ArrayList l_alParameter = new ArrayList();
				l_alParameter.Add(callaza_a_sEIDOH);
				CALLAZA_ResultSP l_clsResultSP = l_clsStoredProc.CALLAZA_m_RunSP("sp_"+CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace+CALLAZA_p_AddOn.CALLAZA_p_AddOnCode+"_VymazanieOprHlasenia", l_alParameter);
				if (l_clsResultSP.CALLAZA_p_IsError == true)
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(l_clsResultSP.CALLAZA_p_ErrorMsg, 1, "", "", "");
				}
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		#endregion

		#region CALLAZA_m_MsgOpravneHlasenie
		/// <summary>
		/// l_sSelect holds the item count returned for the new record, not a query. The count fills
		/// %par1% of the message, and then the record is opened through CALLAZA_m_OpenFDHL with
		/// this form as caller.
		/// </summary>
		private void CALLAZA_m_MsgOpravneHlasenie(string callaza_a_sEIDOH)
		{
			try
			{
				string l_sSelect = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectPocetPoloziek.Replace("callaza_parameter", callaza_a_sEIDOH));
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MsgOpravneHlasenie_01");
				callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", l_sSelect);
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				CALLAZA_p_Bussiness.CALLAZA_m_OpenFDHL(callaza_a_sEIDOH, this);
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		#endregion
		
		#region CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName
		/// <summary>
		/// Takes the part after the last underscore, adds the U_CALLAZA_ prefix and drops any @.
		/// Example: S_EIDOH@ becomes U_CALLAZA_EIDOH; a caption with no underscore is used whole.
		/// </summary>
		private string CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(string callaza_a_sItemUID)
		{
			int l_iPos = callaza_a_sItemUID.LastIndexOf("_");
			string l_sReturnValue = ("U_CALLAZA_" + callaza_a_sItemUID.Substring(l_iPos + 1)).Replace("@", "");
			
			return l_sReturnValue;
		}
		#endregion
		
		#region CALLAZA_m_TestPriznaku
		/// <summary>
		/// Looks up existing entries for the selected original item with query 7 and builds a key
		/// from each row's mode, OPER and U_CALLAZA_STAV. Example: mode M with OPER D and state O
		/// gives MDO, which maps to message 01. Combinations outside the listed keys add no
		/// message. If any message was built, all are shown in one box and the result is false;
		/// with none, the result is true.
		/// </summary>
		private bool CALLAZA_m_TestPriznaku(string a_sMode)
		{
			bool l_bResult = true;
			DataTable l_dtPolozky = null;
			try
			{
				string l_sSelect = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 7);
				l_sSelect = l_sSelect.Replace("callaza_parameter(S_EIDPH@)", CALLAZA_m_SqlText(CALLAZA_m_GetIDPovodnehoHlasenia()));
				l_sSelect = l_sSelect.Replace("callaza_parameter(S_CPPH)", CALLAZA_m_GetCisloPolozkyPovodnehoHlasenia());
				ArrayList l_alMessages = new ArrayList();
				l_dtPolozky = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(l_sSelect);
				if (l_dtPolozky != null && l_dtPolozky.Rows.Count > 0)
				{
					foreach(DataRow l_drRow in l_dtPolozky.Rows)
					{
						string l_sMsgKey = "";
						switch (a_sMode + l_drRow["OPER"].ToString() + l_drRow["U_CALLAZA_STAV"].ToString())
						{
							case "MDO" :
								l_sMsgKey = "CALLAZA_m_TestPriznaku_01";
								break;
							case "DDO" :
								l_sMsgKey = "CALLAZA_m_TestPriznaku_02";
								break;
							case "MMR" :
							case "DMR" :
								l_sMsgKey = "CALLAZA_m_TestPriznaku_03";
								break;
							case "MDR" :
							case "DDR" :
								l_sMsgKey = "CALLAZA_m_TestPriznaku_04";
								break;
						}
						if (l_sMsgKey != "")
						{
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, l_sMsgKey);
							callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", l_drRow["U_CALLAZA_CISH"].ToString());
							callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", l_drRow["U_CALLAZA_OPR"].ToString());
							l_alMessages.Add(callaza_i_sErrMsg);
						}
					}
				}
				if (l_alMessages.Count > 0)
				{
					l_bResult = false;
					string l_sMessage = "";
					foreach(string l_sItem in l_alMessages)
					{
						// %% marks the separators. The last two characters are trimmed before the
						// marks become CRLF, so A%%B%% ends as A and B on two lines.
						l_sMessage = l_sMessage + l_sItem + "%%";
					}
					if (l_sMessage != "")
					{
						l_sMessage = l_sMessage.Substring(0, l_sMessage.Length - 2);
					}
					callaza_i_sErrMsg = l_sMessage.Replace("%%", "\r\n");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				// Releases the query result even when the lookup threw.
				CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(l_dtPolozky);
			}
			return l_bResult;
		}
		#endregion
		
		#region CALLAZA_m_TestRow
		/// <summary>
		/// Checks one saved row and picks the rate the same way as the edit handlers, but treats
		/// "0" as no rate. With no rate, the matching rate list opens and the row fails. Otherwise
		/// the sum is recomputed and rounded as in CALLAZA_m_GetSumS and compared with S_SUMS.
		/// </summary>
		private bool CALLAZA_m_TestRow(DataRow callaza_a_drRow, int callaza_a_iRow)
		{
			bool l_bResult = true;
			string l_sSUMF = "";
			string l_sSUMS = "";
			string l_sDatum = "";
			string l_sMena = "";
			string l_sKurz = "";
			decimal l_dSumS;
			l_dSumS = new decimal();
			try
			{
				foreach(DataColumn l_dcItem in callaza_a_drRow.Table.Columns)
				{
					if (l_dcItem.Caption == "S_SUMF")
					{
						l_sSUMF = l_dcItem.ColumnName;
					}
					if (l_dcItem.Caption == "S_SUMS")
					{
						l_sSUMS = l_dcItem.ColumnName;
					}
					if (l_dcItem.Caption == "S_DATF")
					{
						l_sDatum = l_dcItem.ColumnName;
					}
					if (l_dcItem.Caption == "S_CURR")
					{
						l_sMena = l_dcItem.ColumnName;
					}
				}
				l_sSUMF = callaza_a_drRow[l_sSUMF].ToString();
				l_sSUMS = callaza_a_drRow[l_sSUMS].ToString();
				l_sDatum = callaza_a_drRow[l_sDatum].ToString();
				l_sMena = callaza_a_drRow[l_sMena].ToString();
				if (CALLAZA_p_SboForm.PaneLevel == 3)
				{
					if (_bColnyKurz == false)
					{
						l_sKurz = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrencyRate(l_sDatum, l_sMena);
					}
					else
					{
						l_sKurz = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrencyRateCZ(l_sDatum, l_sMena, l_sDatum.Substring(0, 4), l_sDatum.Substring(4, 2));
					}
				}
				else
				{
					l_sKurz = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrencyRate(l_sDatum, l_sMena);
				}

				if (l_sKurz == "0")
				{
					this.CALLAZA_p_CallerForm = this;
					if (CALLAZA_p_SboForm.PaneLevel == 3)
					{
						if (_bColnyKurz == false)
						{
							CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListok(l_sMena, l_sDatum);
						}
						else
						{
							CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListokCZ();
						}
					}
					else
					{
						CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListok(l_sMena, l_sDatum);
					}
					l_bResult = false;
				}
				else
				{
					if (this.CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
					{
						l_dSumS = base.CALLAZA_m_ParseDecimal(l_sSUMF) * base.CALLAZA_m_ParseDecimal(l_sKurz);
					}
					else
					{
						l_dSumS = base.CALLAZA_m_ParseDecimal(l_sSUMF) / base.CALLAZA_m_ParseDecimal(l_sKurz);
					}
					l_dSumS = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(l_dSumS, base.CALLAZA_m_ParseInt(callaza_i_sSumDec));
					// Taken together, the branches fail a row only when the recomputed sum is 0
					// and the stored one is not. Amount 0 against a stored 5 fails, while a
					// recomputed 100 against a stored 90 passes.
					if (l_dSumS != base.CALLAZA_m_ParseDecimal(l_sSUMS))
					{
						if (l_dSumS == 0)
						{
							l_bResult = false;
						}
					}
                    else if (l_dSumS == 0 && base.CALLAZA_m_ParseDecimal(l_sSUMS) != 0)
                    {
                        l_bResult = false;
                    }
                }
			}
			catch(Exception e)
			{
				throw e;
			}
			return l_bResult;
		}
		#endregion
		
		#region CALLAZA_m_Test
		/// <summary>
		/// Checks the changed rows in order and stops at the first failure; an empty list passes.
		/// </summary>
		private bool CALLAZA_m_Test()
		{
			bool l_bResult = true;
			try
			{
				DataTable l_dtMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecords(CALLAZA_p_SboForm, callaza_i_sMatrixOH, callaza_FDOH_alRowsChanged);
				int l_iRow = 0;
				foreach(DataRow l_drRow in l_dtMatrix.Rows)
				{
					l_bResult = CALLAZA_m_TestRow(l_drRow, l_iRow);
					l_iRow++;
					if (l_bResult == false)
					{
						break;
					}
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			return l_bResult;
		}
		#endregion
	}
}
