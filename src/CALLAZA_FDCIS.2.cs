/*
 * Lets the user add or change one record of a user table from a parent form of type CALLAZA_FZCIS.
 * The constructor first finds that parent, then loads three SQL templates when the parent's list
 * code is OCK. Form load sets up the input items, builds the table name and either fills the items
 * from the stored record or sets defaults. Pressing item "1" calls the add or modify routine,
 * chosen by the parent's flags and the form mode. Each routine checks required items, runs a
 * duplicate query with quote-escaped values in its placeholders, writes the record, refreshes the
 * parent, clears the parent's flags and closes the form.
 */
using System;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.DL;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.DI;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using CALLAZA.Base.Report;
using CALLAZA.INTRASTAT;
namespace CALLAZA.INTRASTAT
{
	public partial class CALLAZA_FDCIS : CALLAZA_Form
	{
		/* Propertes */
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			// Returns the add-on object that was passed to the constructor.
			get {return callaza_i_clsAddOn;}
		}

		/// <summary>
		/// Reads the business layer from the add-on each time. This form uses it to read SQL
		/// templates from XML and to run queries.
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get {return callaza_i_clsAddOn.CALLAZA_p_Bussiness;}
		}

		/* Methodes */
		public CALLAZA_FDCIS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject): base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			// The KodUID fields stay empty until form load sets them. The add and modify routines
			// skip any that are still empty.
			callaza_i_sFormName = "CALLAZA_FDCIS";
			callaza_i_sErrMsg = string.Empty;
			callaza_i_sUserTableName = "";
			callaza_i_sNameSpace = "CALLAZA_";
			callaza_i_sKodUID = "";
			callaza_i_sKodUID2 = "";
			callaza_i_sKodUID3 = "";
			callaza_i_sKodUID4 = "";
			callaza_i_sKodUID5 = "";
			callaza_i_sSelectPocet = "";
			callaza_i_sSelectPolozky = "";
			callaza_i_sSelectExistPolozka = "";

			// This must be set before the two setup calls below, because the template lookup
			// reaches the business layer through this field.
			callaza_i_clsAddOn = callaza_a_clsAddOn;

			// The parent has to be found first, since SettingFormSelects reads the list code from
			// callaza_i_clsFZCIS.
			CALLAZA_m_SettingParentObjects();
			CALLAZA_m_SettingFormSelects();
		}

		private void CALLAZA_m_SettingParentObjects()
		{
			// Only a parent whose exact full type name matches is kept. With any other parent,
			// callaza_i_clsFZCIS stays null, so form load and the item "1" handler do nothing.
			if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.INTRASTAT.CALLAZA_FZCIS")
			{
				callaza_i_clsFZCIS = (CALLAZA_FZCIS) CALLAZA_p_ParentObject;
			}
		}

		private void CALLAZA_m_SettingFormSelects()
		{
			// Templates 1, 2 and 3 of the SQL source file go into callaza_i_sSelectPocet,
			// callaza_i_sSelectPolozky and callaza_i_sSelectExistPolozka. For any other list code
			// all three stay empty strings.
			if (callaza_i_clsFZCIS != null && callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika == "OCK")
			{
				this.callaza_i_sSelectPocet = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
				this.callaza_i_sSelectPolozky = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
				this.callaza_i_sSelectExistPolozka = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
			}
		}

		/// <summary>
		/// Doubles every single quote so the value can sit inside a quoted SQL literal, for example
		/// ab'c becomes ab''c. A null value is returned as null.
		/// </summary>
		private static string CALLAZA_m_SqlValue(string sValue)
		{
			return sValue == null ? sValue : sValue.Replace("'", "''");
		}

		protected override void CALLAZA_m_FormLoadEvent()
		{
			// The items are set up before the base load handler runs.
			CALLAZA_m_LoadForm();

			base.CALLAZA_m_FormLoadEvent();
		}

		/// <summary>
		/// Marks the item as changed when the selection changed its value. Any lookup error is
		/// ignored, so the base handler always runs and sets BubbleEvent.
		/// </summary>
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
		{
			try
			{
				if (pVal.ItemChanged)
				{
					CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
				}
			}
			catch {}

			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Remembers the last focused item. Errors, such as a UID that is not in the item
		/// collection, are ignored before the base handler runs.
		/// </summary>
		protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
		{
			try
			{
				// Items whose UID contains CALLAZA_M are not remembered as the focused item.
				if (CALLAZA_p_Items.Count > 0 && pVal.ItemUID.IndexOf("CALLAZA_M") == -1)
				{
					CALLAZA_p_FocusedItem = CALLAZA_p_Items.Item(pVal.ItemUID);
				}
			}
			catch {}

			base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Works like the combo handler: an item whose value changed is flagged as changed before
		/// the base handler runs.
		/// </summary>
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
		{
			try
			{
				if (pVal.ItemChanged)
				{
					CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
				}
			}
			catch {}

			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out Boolean BubbleEvent)
		{

			try
			{
				// Before item "1" acts, the parent's flag must match the form mode. ADD needs add
				// mode and MODIFY needs update mode; a flag without its mode does nothing. Errors
				// from the routines are ignored, so the base handler still runs.
				if(pVal.ItemUID == "1" && callaza_i_clsFZCIS != null)
				{
					if (callaza_i_clsFZCIS.CALLAZA_p_PressedADD && pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
					{
						CALLAZA_m_ADDCiselnik();
					}
					else if (callaza_i_clsFZCIS.CALLAZA_p_PressedMODIFY && pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
					{
						CALLAZA_m_MODIFYCiselnik();
					}
				}
			}
			catch {}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{

			// Drops the link to the calling form before the base close handler runs.
			CALLAZA_p_CallerForm = null;

			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/* Methodes */
		private void CALLAZA_m_LoadForm()
		{
			try
			{
				// Turns off all six toolbar switches while this form is open.
				base.CALLAZA_m_SwitchToolBarIcons(false, false ,false ,false ,false, false);

				if (callaza_i_clsFZCIS != null)
				{
					if (callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika == "OCK")
					{
						// For OCK, five items get their UIDs and their messages 101 to 105. Items
						// 2 to 5 are made mandatory here, and the key item at the shared step
						// below.
						callaza_i_sKodUID = "CALLAZA_CKOD1";
						CALLAZA_p_Items.Item(callaza_i_sKodUID).CALLAZA_p_MandatoryErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_101");

						callaza_i_sKodUID2 = "CALLAZA_EKOE1";
						CALLAZA_p_Items.Item(callaza_i_sKodUID2).CALLAZA_p_MandatoryErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_102");
						CALLAZA_p_Items.Item(callaza_i_sKodUID2).CALLAZA_p_Mandatory = true;

						callaza_i_sKodUID3 = "CALLAZA_EKUR1";
						CALLAZA_p_Items.Item(callaza_i_sKodUID3).CALLAZA_p_MandatoryErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_103");
						CALLAZA_p_Items.Item(callaza_i_sKodUID3).CALLAZA_p_Mandatory = true;

						callaza_i_sKodUID4 = "CALLAZA_EDAS1";
						CALLAZA_p_Items.Item(callaza_i_sKodUID4).CALLAZA_p_MandatoryErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_104");
						CALLAZA_p_Items.Item(callaza_i_sKodUID4).CALLAZA_p_Mandatory = true;

						callaza_i_sKodUID5 = "CALLAZA_EDAE1";
						CALLAZA_p_Items.Item(callaza_i_sKodUID5).CALLAZA_p_MandatoryErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_105");
						CALLAZA_p_Items.Item(callaza_i_sKodUID5).CALLAZA_p_Mandatory = true;

						// Shows the controls placed on pane 1.
						CALLAZA_p_SboForm.PaneLevel = 1;

					}
					// The table name joins the namespace, the add-on prefix and the list code. For
					// example, CALLAZA_ plus prefix XY plus OCK gives CALLAZA_XYOCK.
					callaza_i_sUserTableName = callaza_i_sNameSpace + CALLAZA_p_AddOn.CALLAZA_p_AddOnPrefix + callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika;

					// The key item is mandatory for every list code.
					CALLAZA_p_Items.Item(callaza_i_sKodUID).CALLAZA_p_Mandatory = true;

					// MODIFY is checked before ADD, so it wins if both flags are set.
					if (callaza_i_clsFZCIS.CALLAZA_p_PressedMODIFY)
					{
						// Fills the items from the record query, filtered by the parent's escaped
						// IDCiselnik, then switches the form to update mode.
						string sSelectRecord = callaza_i_sSelectPolozky.Replace("callaza_parameter1", CALLAZA_m_SqlValue(callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik));
						CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(sSelectRecord);

						CALLAZA_m_ModeUpdate();
					}

					else if (callaza_i_clsFZCIS.CALLAZA_p_PressedADD)
					{
						if (callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika == "OCK")
						{
							// In add mode the second item starts at "1", which passes the add
							// check that it parses to at least 1.
							CALLAZA_p_Items.Item(callaza_i_sKodUID2).CALLAZA_p_ValueConverted = "1";
						}

						CALLAZA_m_ModeAdd();
					}
				}
			}
			catch(Exception CALLAZA_Ex)
			{
			 	throw CALLAZA_Ex;
			}
		}

		/// <summary>
		/// Runs when item "1" is pressed in add mode. It stops at the first failed check and closes
		/// the form only after a write attempt.
		/// </summary>
		private void CALLAZA_m_ADDCiselnik()
		{
			string sMessage = "";

			// If a mandatory item is empty, the check's own message is shown and nothing is
			// written.
			if(CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out sMessage))
			{
				try
				{
					string sPrimaryKey = CALLAZA_p_Items.Item(callaza_i_sKodUID).CALLAZA_p_ValueConverted;

					string sKod2 = "";
					string sKod3 = "";
					string sKod4 = "";
					string sKod5 = "";

					// A code whose UID is still empty keeps the value "" and goes into the query
					// as an empty placeholder.
					if (callaza_i_sKodUID2 != "")
					{
						sKod2 = CALLAZA_p_Items.Item(callaza_i_sKodUID2).CALLAZA_p_ValueConverted;
					}
					if (callaza_i_sKodUID3 != "")
					{
						sKod3 = CALLAZA_p_Items.Item(callaza_i_sKodUID3).CALLAZA_p_ValueConverted;
					}
					if (callaza_i_sKodUID4 != "")
					{
						sKod4 = CALLAZA_p_Items.Item(callaza_i_sKodUID4).CALLAZA_p_ValueConverted;
					}
					if (callaza_i_sKodUID5 != "")
					{
						sKod5 = CALLAZA_p_Items.Item(callaza_i_sKodUID5).CALLAZA_p_ValueConverted;
					}

					// With an empty key nothing is written and no message is shown.
					if (sPrimaryKey != "")
					{
						bool isSave = true;

						// For OCK, sKod2 must parse to 1 or more and sKod3 must be above 0. For
						// example, sKod3 "0" fails and the method returns without any message.
						if (callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika == "OCK")
						{
							isSave &= CALLAZA_m_ParseInt(sKod2) >= 1;
							isSave &= CALLAZA_m_ParseDecimal(sKod3) > 0;

							if (!isSave)
							{
								return;
							}
						}
						else
						{
							isSave = false;
						}

						string sSelect;
						string sRecord;
						int iPolozka = 0;

						// Builds the count query by putting the escaped key and codes into
						// callaza_parameter1 to 5. The first value of the result is parsed as an
						// int.
						sSelect = callaza_i_sSelectPocet.Replace("callaza_parameter1", CALLAZA_m_SqlValue(sPrimaryKey));
						sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlValue(sKod2));
						sSelect = sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlValue(sKod3));
						sSelect = sSelect.Replace("callaza_parameter4", CALLAZA_m_SqlValue(sKod4));
						sSelect = sSelect.Replace("callaza_parameter5", CALLAZA_m_SqlValue(sKod5));

						sRecord = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
						int iExist = CALLAZA_m_ParseInt(sRecord);

						// A save happens only when the count is 0. For example, a count of 2 shows
						// message ADDCiselnik_01 instead.
						isSave = callaza_i_clsFZCIS != null && iExist == 0;

						if (isSave)
						{
							CALLAZA_RecordResult CALLAZA_p_RecordResult;

							if (iPolozka == 0)
							{
								string sPrimaryKeyValue = "";
								// The insert writes the changed items, and the new key comes back
								// through sPrimaryKeyValue. The parent is refreshed only on
								// success.
								CALLAZA_p_RecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableName, out sPrimaryKeyValue, CALLAZA_p_ItemsChanged);

								if (CALLAZA_p_RecordResult.CALLAZA_p_IsError)
								{
									CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
								}
								else
								{
									CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = sPrimaryKeyValue;

									if (callaza_i_clsFZCIS != null)
									{
										callaza_i_clsFZCIS.CALLAZA_m_Refresh();
										callaza_i_clsFZCIS.CALLAZA_m_ModeOk();
									}
								}

								// The ADD flag is cleared and the form closes after a failed
								// insert as well, once its error message has been shown.
								if (callaza_i_clsFZCIS != null)
								{
									callaza_i_clsFZCIS.CALLAZA_p_PressedADD = false;
									callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik = "";
								}
								
								CALLAZA_p_SboForm.Close();
							}
							else
							{
								// Gets the key of the existing matching record, then updates only
								// the changed items of that record.
								sSelect = callaza_i_sSelectExistPolozka.Replace("callaza_parameter1", CALLAZA_m_SqlValue(sPrimaryKey));
								sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlValue(sKod2));
								sSelect = sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlValue(sKod3));
								sSelect = sSelect.Replace("callaza_parameter4", CALLAZA_m_SqlValue(sKod4));
								sSelect = sSelect.Replace("callaza_parameter5", CALLAZA_m_SqlValue(sKod5));

								sRecord = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
								CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = sRecord;

								CALLAZA_p_AdditiveValues.Clear();

								CALLAZA_p_RecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, CALLAZA_p_ItemsChanged);
								if (CALLAZA_p_RecordResult.CALLAZA_p_IsError)
								{
									CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
								}
								else
								{
									if (callaza_i_clsFZCIS != null)
									{
										callaza_i_clsFZCIS.CALLAZA_m_Refresh();
										callaza_i_clsFZCIS.CALLAZA_m_ModeOk();
									}
								}
								if (callaza_i_clsFZCIS != null)
								{
									callaza_i_clsFZCIS.CALLAZA_p_PressedMODIFY = false;
									callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik = "";
								}
								
								CALLAZA_p_SboForm.Close();
							}
						}
						else
						{
							// Shown when the count query found matching records.
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ADDCiselnik_01");
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
						}
					}
				}
				catch(Exception CALLAZA_Ex)
				{
				 	throw CALLAZA_Ex;
				}
			}
			else 
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", "");
			}
		}

		/// <summary>
		/// Runs when item "1" is pressed in update mode. It uses the parent's IDCiselnik as the key
		/// of the record being edited.
		/// </summary>
		private void CALLAZA_m_MODIFYCiselnik()
		{
			Boolean isSave = true;
			string sMessage = "";

			// The key is set before the checks, because the duplicate query and the comparison
			// below both use it.
			CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik;

			if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out sMessage))
			{
				try
				{
					string sPrimaryKey = CALLAZA_p_Items.Item(callaza_i_sKodUID).CALLAZA_p_ValueConverted;
					string sKod2 = "";
					string sKod3 = "";
					string sKod4 = "";
					string sKod5 = "";

					if (callaza_i_sKodUID2 != "")
					{
						sKod2 = CALLAZA_p_Items.Item(callaza_i_sKodUID2).CALLAZA_p_ValueConverted;
					}
					if (callaza_i_sKodUID3 != "")
					{
						sKod3 = CALLAZA_p_Items.Item(callaza_i_sKodUID3).CALLAZA_p_ValueConverted;
					}
					if (callaza_i_sKodUID4 != "")
					{
						sKod4 = CALLAZA_p_Items.Item(callaza_i_sKodUID4).CALLAZA_p_ValueConverted;
					}
					if (callaza_i_sKodUID5 != "")
					{
						sKod5 = CALLAZA_p_Items.Item(callaza_i_sKodUID5).CALLAZA_p_ValueConverted;
					}

					if (sPrimaryKey != "")
					{
						if (callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika == "OCK")
						{
							isSave &= CALLAZA_m_ParseInt(sKod2) >= 1;
							isSave &= CALLAZA_m_ParseDecimal(sKod3) > 0;

							if (!isSave)
							{
								return;
							}
						}

						// callaza_parameter0 is the record's own key, and callaza_parameter1 to 5
						// are the key item and the codes, all escaped.
						string sSelect = callaza_i_sSelectExistPolozka.Replace("callaza_parameter0", CALLAZA_m_SqlValue(CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted));
						sSelect = sSelect.Replace("callaza_parameter1", CALLAZA_m_SqlValue(sPrimaryKey));
						sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_m_SqlValue(sKod2));
						sSelect = sSelect.Replace("callaza_parameter3", CALLAZA_m_SqlValue(sKod3));
						sSelect = sSelect.Replace("callaza_parameter4", CALLAZA_m_SqlValue(sKod4));
						sSelect = sSelect.Replace("callaza_parameter5", CALLAZA_m_SqlValue(sKod5));

						CALLAZA_DataSupply clsData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(sSelect);
						// The record counts as a duplicate when the first row's first column
						// differs from the record's own key. For example, editing key 5 when the
						// query returns 7 shows message 01, but a result of 5 or no rows allows
						// the save.
						if (clsData.CALLAZA_p_Rows.Count > 0 && clsData.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value != CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted)
						{
							isSave = false;
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MODIFYCiselnik_01");
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
						}

						if (isSave)
						{
							CALLAZA_p_AdditiveValues.Clear();
							// The update also writes the record's own key into the U_ field named
							// after the list code. For example, list OCK gets U_CALLAZA_OCK.
							CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_" + callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika, callaza_i_sUserTableName, "U_" + callaza_i_sNameSpace + callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted);

							// Unlike the add path, this passes all items plus the extra value, not
							// just the changed items.
							CALLAZA_RecordResult CALLAZA_p_RecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, CALLAZA_p_Items, CALLAZA_p_AdditiveValues);
							if (CALLAZA_p_RecordResult.CALLAZA_p_IsError)
							{
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
							}
							else
							{
								callaza_i_clsFZCIS.CALLAZA_m_Refresh();
								callaza_i_clsFZCIS.CALLAZA_m_ModeOk();
							}

							// This is reached only when the save was attempted. After a duplicate
							// message the form stays open and the parent's flags are kept.
							callaza_i_clsFZCIS.CALLAZA_p_PressedMODIFY = false;
							callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik = "";

							CALLAZA_p_SboForm.Close();
						}
					}
				}
				catch(Exception CALLAZA_Ex)
				{
				 	throw CALLAZA_Ex;
				}
			}
			else 
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", "");
			}
		}
	}
}
