/*
 * Runs the period export for a chosen month, year and reporting unit. The form lists that period's
 * declarations in the CALLAZA_MHLA matrix, and pressing item "5" checks them, then writes either
 * one semicolon-separated CSV file (when CLCReq is "CZ") or one XML file per envelope. SQL
 * templates are loaded once in the constructor and filled by string Replace on placeholder tokens.
 * The steps share instance fields: the selected period, the header table callaza_FZGS_dtIOHLAInfo,
 * the DataSet callaza_FZGS_dsDataOut and the running index callaza_FZGS_iPorCisPol. They must run
 * in the order the generate methods call them, and each written file is recorded as a message row
 * linked to its declarations.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;

namespace CALLAZA.INTRASTAT
{
	/// <summary>
	/// Form class for the export screen. Its fields carry one export's state from step to step, so
	/// each export resets what it needs. _alSpravy is cleared on each press, and every XML envelope
	/// and the CSV run start with a fresh DataSet and a zeroed line index.
	/// </summary>
	public class CALLAZA_FZGS : CALLAZA_Form
	{
		/// <summary>
		/// Returns the add-on object that the constructor stores. CALLAZA_p_Bussiness and the other
		/// add-on lookups read through it.
		/// </summary>
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get
			{
				return this.callaza_i_clsAddOn;
			}
		}

		/// <summary>
		/// The SQL queries, item reads and matrix helpers in this class go through this business
		/// object of the add-on.
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get
			{
				return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
			}
		}

		/// <summary>
		/// Text form of the key of the message record inserted by CALLAZA_m_DataManipulation. It
		/// has a meaning only after an export has inserted that record, which is when CALLAZA_FDSPR
		/// is opened with this form as its parent.
		/// </summary>
		public string CALLAZA_p_IdOSPR
		{
			get
			{
				return this.callaza_FZGS_iMaxIDSprav.ToString();
			}
		}

		/// <summary>
		/// Sets the working strings to empty, keeps the add-on and loads the SQL templates by index
		/// from the file named by CALLAZA_p_SqlSourceFileName. Each index picks one template. None
		/// of the templates runs here; later methods fill in their placeholders and execute them.
		/// </summary>
		public CALLAZA_FZGS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			this.callaza_i_sFormName = "CALLAZA_FZGS";
			this.callaza_i_sErrMsg = string.Empty;
			this.callaza_i_sUserTableName = "CALLAZA_IOSPR";
			this.callaza_i_sUserTableNameFK = "CALLAZA_IOHLA";
			this.callaza_i_htResize = new System.Collections.Hashtable();
			// Only a starting value. CALLAZA_m_LoadForm replaces it with the first value of the
			// _sSelectNAS query, and that value then picks the XSD and the fill branches of the
			// XML export.
			this._sSchema = "2";
			// Stays true until CALLAZA_m_LoadForm finishes, so the combo values that load sets by
			// code do not each trigger a matrix query.
			this.callaza_FZGS_bLoadFromMenu = true;
			this.callaza_FZGS_sPocetHlaseni = "";
			this.callaza_FZGS_sIDSJ = "";
			this.callaza_FZGS_sMaxIDSprav = "";
			this.callaza_FZGS_sMaxCisloSprav = "";
			this.callaza_FZGS_sVerziaAddon = "";
			this.callaza_FZGS_sNazovSpravy = "";
			this.callaza_FZGS_sPocetPoloziekPredKumulaciou = "";
			this.callaza_FZGS_sFileName = "";
			this.callaza_FZGS_sExportFileName = "";
			this.callaza_i_sRok = "";
			this.callaza_i_sMes = "";
			this._sDir = "";
			this._alSpravy = new System.Collections.ArrayList();
			this.callaza_i_sSelectList = "";
			this.callaza_i_sSelectIONAS_SJ = "";
			this.callaza_i_sSelectIONAS_Dir = "";
			this.callaza_i_sSelectTestCount = "";
			this.callaza_i_sSelectZistiINFO = "";
			this.callaza_i_sSelectPocPolKum = "";
			this.callaza_i_sSelectPocPol = "";
			this.callaza_i_sSelectPol = "";
			this.callaza_i_sSelectPrijOdosSJ = "";
			this._sSelectInfoHlav = "";
			this._sSelectNAS = "";
			this.callaza_i_sSelectSJID = "";
			this.callaza_i_sSelectHLA1 = "";
			this.callaza_i_sSelectVV_OSJ_SK = "";
			this.callaza_i_sSelectVV_OSJ_CZ = "";
			// CALLAZA_p_Bussiness reaches the business object through this field, so it is
			// assigned before the template lookups below use that property.
			this.callaza_i_clsAddOn = callaza_a_clsAddOn;
			// The templates contain placeholder tokens such as "callaza_parameter1" or
			// "callaza_parameter(U_CALLAZA_OSJ)". Callers substitute these with string Replace, so
			// a template and its caller must agree on the exact token text or the token stays in
			// the SQL.
			this.callaza_i_sSelectList = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
			this.callaza_i_sSelectIONAS_SJ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
			this.callaza_i_sSelectIONAS_Dir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
			this.callaza_i_sSelectTestCount = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
			this.callaza_i_sSelectZistiINFO = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
			this.callaza_i_sSelectPocPolKum = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 9);
			this.callaza_i_sSelectPocPol = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 10);
			this.callaza_i_sSelectPol = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 11);
			this.callaza_i_sSelectPrijOdosSJ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 12);
			this._sSelectInfoHlav = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 13);
			this._sSelectNAS = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 14);
			this.callaza_i_sSelectSJID = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 21);
			this.callaza_i_sSelectHLA1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 25);
			this.callaza_i_sSelectVV_OSJ_SK = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 26);
			this.callaza_i_sSelectVV_OSJ_CZ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 27);
		}

		/// <summary>
		/// The combos receive their valid values before CALLAZA_m_LoadForm selects values in them.
		/// The base load handler runs last, after the matrix has been filled.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			// The global holds this form's UniqueID while it is open. Activation sets it again,
			// closing clears it, and the focus handler tracks items only while it is non-empty.
			CALLAZA_GlobalVars.callaza_glo_FZGS = base.CALLAZA_p_SboForm.UniqueID;
			base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.get_Item("CALLAZA_CMES").CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CMES", false);
			// Any CLCReq value other than "CZ" fills the unit combo from the SK query.
			if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
			{
				base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.get_Item("CALLAZA_CSJ").CALLAZA_p_SboComboBox, this.callaza_i_sSelectVV_OSJ_CZ, false);
			}
			else
			{
				base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.get_Item("CALLAZA_CSJ").CALLAZA_p_SboComboBox, this.callaza_i_sSelectVV_OSJ_SK, false);
			}
			this.CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}

		/// <summary>
		/// The first resize event records the original positions of the month and year labels.
		/// Every later resize puts both labels back in place and sets each combo right after its
		/// label. Exceptions are caught so the base resize handler still runs.
		/// </summary>
		protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				if (this.callaza_i_bResize)
				{
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LMES").Top = (int)this.callaza_i_htResize["CALLAZA_LMES_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LMES").Left = (int)this.callaza_i_htResize["CALLAZA_LMES_L"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_CMES").Top = (int)this.callaza_i_htResize["CALLAZA_LMES_T"];
					// The combo starts where its label ends. For example, a label at Left 10 with
					// Width 80 puts the combo at Left 90.
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_CMES").Left = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LMES").Left + base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LMES").Width;
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LROK").Top = (int)this.callaza_i_htResize["CALLAZA_LMES_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LROK").Left = (int)this.callaza_i_htResize["CALLAZA_LROK_L"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_CROK").Top = (int)this.callaza_i_htResize["CALLAZA_LMES_T"];
					base.CALLAZA_p_SboForm.Items.Item("CALLAZA_CROK").Left = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LROK").Left + base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LROK").Width;
				}
				else
				{
					// The first event only records positions. callaza_i_bResize then switches
					// later events to the restore branch, which also keeps Hashtable.Add from
					// meeting the same keys a second time.
					this.callaza_i_htResize.Add("CALLAZA_LMES_T", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LMES").Top);
					this.callaza_i_htResize.Add("CALLAZA_LMES_L", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LMES").Left);
					this.callaza_i_htResize.Add("CALLAZA_LROK_L", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LROK").Left);
					this.callaza_i_bResize = true;
				}
			}
			catch
			{
			}
			base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Setting the global again here makes it point at whichever instance of this form was
		/// activated last.
		/// </summary>
		protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			CALLAZA_GlobalVars.callaza_glo_FZGS = base.CALLAZA_p_SboForm.UniqueID;
			base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Once the global is empty, the focus handler stops recording the focused item.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			CALLAZA_GlobalVars.callaza_glo_FZGS = "";
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			string itemUID;
			// Combo changes refresh the matrix only after loading. During CALLAZA_m_LoadForm the
			// combos are set by code, and the matrix is refreshed once at the end.
			if (((itemUID = pVal.ItemUID) != null && (itemUID == "CALLAZA_CMES" || itemUID == "CALLAZA_CROK" || itemUID == "CALLAZA_CSJ")) && !this.callaza_FZGS_bLoadFromMenu)
			{
				this.CALLAZA_m_RefreshMatrix();
			}
			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Only item "5" starts an export. Every other pressed item goes straight to the base
		/// handler.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemUID == "5")
			{
				this._alSpravy.Clear();
				// The conditions short-circuit in this order. CALLAZA_m_TestCount sets the
				// declaration count tested next, the checks can ask the user and stop the export,
				// and the line limit check fills _alSpravy. _alSpravy is cleared first so that a
				// second press does not keep the envelopes from the previous press.
				if (this.CALLAZA_m_TestCount() && this.callaza_FZGS_sPocetHlaseni != "0" && this.CALLAZA_m_KontrolaHlaseni() && this.m_TestLimitRiadkov())
				{
					// CALLAZA_m_GenerateXML and CALLAZA_m_GenerateCSV put the exception text on
					// the status bar and rethrow it. This catch stops it there, so the base
					// handler below still runs and the form stays as the failing step left it.
					try
					{
						if (this.m_VerifyDir())
						{
							// CALLAZA_m_GenerateXML iterates _alSpravy, which m_TestLimitRiadkov
							// fills only when CLCReq is "SK". The CSV path does not use _alSpravy
							// and covers every declaration of the period in one file.
							if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
							{
								this.CALLAZA_m_GenerateCSV();
							}
							else
							{
								this.CALLAZA_m_GenerateXML();
							}
						}
					}
					catch
					{
					}
				}
			}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Rows numbered zero or less are skipped, so only data rows open a detail. The Col1 value
		/// of the clicked row is passed to CALLAZA_m_OpenFDHL together with this form.
		/// </summary>
		protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemUID == "CALLAZA_MHLA" && pVal.Row > 0)
			{
				string value = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(base.CALLAZA_p_SboForm, pVal.ItemUID, "Col1", pVal.Row);
				this.CALLAZA_p_Bussiness.CALLAZA_m_OpenFDHL(value, this);
			}
			base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// The focused item is recorded only while the global shows this form as registered.
		/// </summary>
		protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			if (CALLAZA_GlobalVars.callaza_glo_FZGS != "")
			{
				base.CALLAZA_p_FocusedItem = base.CALLAZA_p_Items.get_Item(pVal.ItemUID);
			}
			base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Prepares the form in this order: toolbar icons off, form frozen, default period set,
		/// unit taken from the current user's record, schema read, matrix filled once, then the
		/// form is unfrozen and redrawn. Exceptions are rethrown to the load event.
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			string itemValue = "";
			try
			{
				base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
				base.CALLAZA_p_SboForm.Freeze(true);
				this.callaza_i_sMes = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_VratAktaulnyMesiacMinus1();
				// When the returned month is "12", the year is the current year minus one, so
				// month "12" is always paired with the preceding year and not with a future
				// December.
				if (this.callaza_i_sMes == "12")
				{
					this.callaza_i_sRok = (this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_VratAktualnyRok() - 1).ToString();
				}
				else
				{
					this.callaza_i_sRok = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_VratAktualnyRok().ToString();
				}
				this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CMES", this.callaza_i_sMes);
				this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CROK", this.callaza_i_sRok);
				// The user name is pasted into SQL text, so it passes through m_EscapeSql. The
				// first value returned becomes the default reporting unit in CALLAZA_CSJ.
				string sQuery = this.callaza_i_sSelectIONAS_SJ.Replace("callaza_parameter1", this.m_EscapeSql(CALLAZA_GlobalVars.callaza_glo_sPouzivatel));
				itemValue = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sQuery);
				this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CSJ", itemValue);
				sQuery = this._sSelectNAS;
				// Any value here other than "2" or "1", an empty result included, makes
				// CALLAZA_m_VytvorStrukturuXML read intrastatSprava.xsd.
				this._sSchema = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sQuery);
				this.CALLAZA_m_RefreshMatrix();
				base.CALLAZA_p_SboForm.Freeze(false);
				base.CALLAZA_p_SboForm.Update();
				// Cleared only after every step above succeeded. If one of them throws, combo
				// changes keep being ignored for this form.
				this.callaza_FZGS_bLoadFromMenu = false;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Fills the matrix for the period and unit currently shown in the combos. The month and
		/// year it reads are stored in the shared fields that the count test, header lookups and
		/// file names use later, so an export always uses the period last loaded into the matrix.
		/// </summary>
		private void CALLAZA_m_RefreshMatrix()
		{
			string sQuery = "";
			try
			{
				// These fields are the only place the later steps get month and year from, so a
				// refresh must happen before an export. CALLAZA_m_LoadForm and every combo change
				// after loading provide it.
				this.callaza_i_sMes = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CMES").ToString();
				this.callaza_i_sRok = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CROK").ToString();
				sQuery = this.callaza_i_sSelectList.Replace("callaza_parameter1", this.CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
				sQuery = sQuery.Replace("callaza_parameter2", this.callaza_i_sMes);
				sQuery = sQuery.Replace("callaza_parameter3", this.callaza_i_sRok);
				// The unit value passes through m_EscapeSql, which doubles single quotes for use
				// inside a quoted SQL literal. Month and year are inserted as read from the
				// combos.
				sQuery = sQuery.Replace("callaza_parameter4", this.m_EscapeSql(this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CSJ").ToString()));
				// The matrix is cleared first so that rows from the previous period do not remain
				// when the new query returns fewer rows.
				this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(base.CALLAZA_p_SboForm, "CALLAZA_MHLA");
				this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(base.CALLAZA_p_SboForm, "CALLAZA_MHLA", sQuery);
				this.CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(base.CALLAZA_p_SboForm, "CALLAZA_MHLA");
				base.CALLAZA_p_Matrixes.get_Item("CALLAZA_MHLA").CALLAZA_p_SboMatrix.AutoResizeColumns();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Writes one XML file and one message record per entry of _alSpravy. Button "5" is
		/// disabled first so that a second press cannot start another run. After all envelopes the
		/// form closes. Errors go to the status bar and are rethrown.
		/// </summary>
		private void CALLAZA_m_GenerateXML()
		{
			try
			{
				this.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(base.CALLAZA_p_SboForm, "5");
				// With an empty _alSpravy nothing is written, and the form stays open with the
				// button disabled.
				if (this._alSpravy.Count > 0)
				{
					for (int i = 0; i < this._alSpravy.Count; i++)
					{
						this.callaza_FZGS_iPorCisPol = 0;
						System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
						arrayList.Clear();
						// Each envelope entry is a "|"-joined list of items, each made of a count
						// padded to seven digits, a colon and a declaration code, as built by
						// m_TestLimitRiadkov.
						string[] array = this._alSpravy[i].ToString().Split(new char[]
						{
							'|'
						});
						for (int j = 0; j < array.Length; j++)
						{
							// Substring(8) skips the seven count digits and the colon, so
							// "0000120:42" yields the code "42".
							arrayList.Add(array[j].Substring(8));
						}
						// Narrows the header table to this envelope's declarations and resets
						// callaza_FZGS_sPocetHlaseni to their number, which the later steps use as
						// their loop count.
						this.CALLAZA_m_ZistiIDHlaseni(ref arrayList);
						// Runs again for each envelope after the previous envelope's records were
						// written, so the message numbers are re-read from the database and not
						// carried over in memory.
						this.CALLAZA_m_ZistiINFO();
						this.CALLAZA_m_VytvorStrukturuXML();
						this.CALLAZA_m_NaplnHlavickuSpravy();
						this.CALLAZA_m_OpakujPreKazdeHlasenie();
						this.CALLAZA_m_DataManipulation();
						if (this.CALLAZA_m_VytvorXMLSubor())
						{
							// Runs only after the file was written, so that U_CALLAZA_SUB receives
							// the path of the file just created. The message record itself was
							// already inserted in CALLAZA_m_DataManipulation.
							this.CALLAZA_m_UpdateZaznamOSprave();
							// Clears the progress text that CALLAZA_m_OpakujPreKazdeHlasenie left
							// on the status bar.
							base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
							this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_GenerateXML_01");
							// With several envelopes the message gets the 1-based envelope number,
							// for example " #2" for the second one. A single envelope gets a full
							// stop instead.
							if (this._alSpravy.Count > 1)
							{
								this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + " #" + (i + 1).ToString();
							}
							else
							{
								this.callaza_i_sErrMsg += ".";
							}
							this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
							// Opened once per written envelope. At this moment CALLAZA_p_IdOSPR of
							// this form holds the key of the message record that was just
							// inserted.
							this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSPR", this);
						}
					}
					// Closing fires the close handler, which clears the global form id.
					base.CALLAZA_p_SboForm.Close();
				}
			}
			catch (Exception ex)
			{
				base.CALLAZA_p_SboApplication.StatusBar.SetText(ex.Message, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Error);
				throw ex;
			}
		}

		/// <summary>
		/// Counts the declarations of the selected unit and period. Only the exact text "0" counts
		/// as none: it shows a message and returns false, and any other result returns true. Month
		/// and year come from the last matrix refresh.
		/// </summary>
		private bool CALLAZA_m_TestCount()
		{
			bool result = true;
			try
			{
				string sQuery = this.callaza_i_sSelectTestCount.Replace("callaza_parameter(U_CALLAZA_OSJ)", this.m_EscapeSql(this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CSJ").ToString()));
				sQuery = sQuery.Replace("callaza_parameter(U_CALLAZA_MES)", this.callaza_i_sMes);
				sQuery = sQuery.Replace("callaza_parameter(U_CALLAZA_ROK)", this.callaza_i_sRok);
				// Stored as text. This count drives the export until CALLAZA_m_ZistiIDHlaseni or
				// CALLAZA_m_ZistiIDHlaseniCSV changes it.
				this.callaza_FZGS_sPocetHlaseni = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sQuery);
				if (this.callaza_FZGS_sPocetHlaseni == "0")
				{
					result = false;
					this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_TestCount_01");
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return result;
		}

		/// <summary>
		/// Checks every declaration listed in the matrix, asks the user whether to go on, and
		/// returns true only when the user confirms. For some units from year 2013 on, it also
		/// requires a further step in CALLAZA_m_ManageZjedHlas. Exceptions are rethrown, and the
		/// unit table is released in every case.
		/// </summary>
		private bool CALLAZA_m_KontrolaHlaseni()
		{
			bool flag = true;
			DataTable dataTable = null;
			bool result;
			try
			{
				int num = 0;
				int num2 = 0;
				System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
				// Matrix rows are 1-based, so the loop runs from 1 to the row count inclusive.
				for (int i = 1; i <= base.CALLAZA_p_Matrixes.get_Item(0).CALLAZA_m_RowsCount(); i++)
				{
					string text = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(base.CALLAZA_p_SboForm, base.CALLAZA_p_Matrixes.get_Item(0).CALLAZA_p_MatrixUID, "Col1", i);
					// Each Col1 code is tested through m_TestX, and one false result makes flag
					// false. When callaza_glo_FDKON is non-empty after a failing row, the form it
					// names is remembered, its title gets the row number, and its CALLAZA_MKON
					// rows are counted as "CH" in num or as anything else in num2.
					bool flag2 = this.CALLAZA_p_Bussiness.m_TestX(text, "0", "H", false);
					flag &= flag2;
					if (!flag2 && CALLAZA_GlobalVars.callaza_glo_FDKON != "")
					{
						arrayList.Add(CALLAZA_GlobalVars.callaza_glo_FDKON);
						Form form = base.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDKON);
						form.Title = form.Title + " #" + i.ToString();
						Matrix callaza_MKON = (Matrix)base.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDKON).Items.Item("CALLAZA_MKON").Specific;
						for (int j = 1; j <= callaza_MKON.RowCount; j++)
						{
							if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_MKON, "Col2", j) == "CH")
							{
								num++;
							}
							else
							{
								num2++;
							}
						}
					}
				}
				// Three prompts are possible. If all checks passed, only the _01 confirmation is
				// shown. If checks failed and a "CH" row was counted, _02 is asked first and _01
				// follows. Otherwise _03 is asked first and _01 follows. A No to the first of two
				// questions leaves flag false.
				if (flag)
				{
					this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_KontrolaHlaseni_01");
					flag = (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1);
				}
				else
				{
					// For example, two result rows with Col2 "CH" give num = 2, which selects
					// message _02.
					if (num > 0)
					{
						this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_KontrolaHlaseni_02");
						if (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
						{
							this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_KontrolaHlaseni_01");
							flag = (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1);
						}
					}
					else
					{
						this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_KontrolaHlaseni_03");
						if (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
						{
							this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_KontrolaHlaseni_01");
							flag = (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1);
						}
					}
					// The remembered result forms are closed only after the user has confirmed.
					// Each Close is wrapped on its own, so a form that is already gone does not
					// stop the others from closing.
					if (flag)
					{
						for (int i = 0; i < arrayList.Count; i++)
						{
							try
							{
								base.CALLAZA_p_SboApplication.Forms.Item(arrayList[i].ToString()).Close();
							}
							catch
							{
							}
						}
					}
				}
				// flag is true here either because every check passed and the user confirmed, or
				// because the user confirmed despite failed checks.
				if (flag)
				{
					string text2 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CSJ").ToString();
					dataTable = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectPrijOdosSJ.Replace("callaza_parameter(U_CALLAZA_OSJ)", this.m_EscapeSql(text2)));
					// From 2013 on, a unit with U_CALLAZA_PRIJ or U_CALLAZA_ODOS equal to "2" gets
					// an extra step through CALLAZA_m_ManageZjedHlas, whose outcome can still stop
					// the export.
					if (dataTable != null && dataTable.Rows.Count > 0 && (dataTable.Rows[0]["U_CALLAZA_PRIJ"].ToString() == "2" || dataTable.Rows[0]["U_CALLAZA_ODOS"].ToString() == "2") && base.CALLAZA_m_ParseInt(this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CROK").ToString()) >= 2013)
					{
						// The out parameter replaces flag, so the result of this step alone
						// decides whether the export goes on.
						this.CALLAZA_p_Bussiness.CALLAZA_m_ManageZjedHlas(false, true, true, out flag);
					}
				}
				result = flag;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Runs whether or not the unit table was fetched, so dataTable may still be null
				// when it is released.
				this.CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dataTable);
			}
			return result;
		}

		/// <summary>
		/// Finds the unit id for the selected period, loads all declaration headers of that unit
		/// and period into callaza_FZGS_dtIOHLAInfo, and removes every header whose U_CALLAZA_OHLA
		/// is not in a_alOHLA. If no unit id is found, a message is shown and the header table is
		/// left as it was.
		/// </summary>
		private void CALLAZA_m_ZistiIDHlaseni(ref System.Collections.ArrayList a_alOHLA)
		{
			try
			{
				string text = "";
				text = this.callaza_i_sSelectSJID.Replace("callaza_parameter(U_CALLAZA_MES)", this.callaza_i_sMes);
				text = text.Replace("callaza_parameter(U_CALLAZA_ROK)", this.callaza_i_sRok);
				text = text.Replace("callaza_parameter(U_CALLAZA_OSJ)", this.m_EscapeSql(this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CSJ").ToString()));
				this.callaza_FZGS_sIDSJ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(text);
				if (this.callaza_FZGS_sIDSJ != "")
				{
					this.callaza_FZGS_dtIOHLAInfo = new DataTable();
					text = this._sSelectInfoHlav.Replace("callaza_parameter(U_CALLAZA_MES)", this.callaza_i_sMes);
					text = text.Replace("callaza_parameter(U_CALLAZA_ROK)", this.callaza_i_sRok);
					text = text.Replace("callaza_parameter(U_CALLAZA_OSJ)", this.callaza_FZGS_sIDSJ);
					this.callaza_FZGS_dtIOHLAInfo = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(text);
					// Maps each declaration code to its row index, so the rows outside the
					// envelope can be found without scanning the table again.
					System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
					if (this.callaza_FZGS_dtIOHLAInfo != null && this.callaza_FZGS_dtIOHLAInfo.Rows.Count > 0)
					{
						for (int i = 0; i < this.callaza_FZGS_dtIOHLAInfo.Rows.Count; i++)
						{
							// The key is U_CALLAZA_OHLA. Hashtable.Add throws on a duplicate key,
							// so the header query must return each declaration only once.
							hashtable.Add(this.callaza_FZGS_dtIOHLAInfo.Rows[i]["U_CALLAZA_OHLA"].ToString(), i);
						}
						// Rows are collected first and removed afterwards because the hashtable
						// values are row indexes. Removing rows inside the loop would shift the
						// later rows, and the stored indexes would then point at the wrong row.
						System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
						foreach (System.Collections.DictionaryEntry dictionaryEntry in hashtable)
						{
							// The match is on exact text: the codes taken from Col1 of the matrix
							// must equal U_CALLAZA_OHLA as returned by the header query. For
							// example, headers "10", "11" and "12" with an envelope list of "10"
							// and "12" leave two rows, and the count becomes "2".
							if (!a_alOHLA.Contains(dictionaryEntry.Key))
							{
								arrayList.Add(this.callaza_FZGS_dtIOHLAInfo.Rows[int.Parse(dictionaryEntry.Value.ToString())]);
							}
						}
						foreach (DataRow dataRow in arrayList)
						{
							this.callaza_FZGS_dtIOHLAInfo.Rows.Remove(dataRow);
						}
						// After filtering, the declaration count reflects only this envelope. It
						// feeds numberOfDeclarations, the per-declaration loops and the
						// U_CALLAZA_POCH value written later.
						this.callaza_FZGS_sPocetHlaseni = this.callaza_FZGS_dtIOHLAInfo.Rows.Count.ToString();
					}
				}
				else
				{
					this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ZistiIDHlaseni_01");
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Reads the highest message id, the highest message number and the add-on version for the
		/// unit, then builds the envelope name. The name is "AA" followed by the next message
		/// number brought to five characters by CALLAZA_m_DoplnNaPocetZnakov.
		/// </summary>
		private void CALLAZA_m_ZistiINFO()
		{
			DataTable dataTable = null;
			try
			{
				// The culture is set first, so the values read below are parsed and formatted
				// under the US culture.
				this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
				string sQuery = this.callaza_i_sSelectZistiINFO.Replace("callaza_parameter(U_CALLAZA_OSJ)", this.callaza_FZGS_sIDSJ);
				dataTable = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sQuery);
				// If no row comes back, the three fields keep the values of the previous call or
				// the empty strings set by the constructor.
				if (dataTable != null && dataTable.Rows.Count > 0)
				{
					this.callaza_FZGS_sMaxIDSprav = dataTable.Rows[0]["maxIDspr"].ToString();
					this.callaza_FZGS_sMaxCisloSprav = dataTable.Rows[0]["maxCISS"].ToString();
					this.callaza_FZGS_sVerziaAddon = dataTable.Rows[0]["ver"].ToString();
				}
				// For example, maxCISS "41" gives 42. CALLAZA_m_DataManipulation derives the
				// stored number from the same field, so the envelope name and U_CALLAZA_CISS
				// agree.
				int a_iInt = base.CALLAZA_m_ParseInt(this.callaza_FZGS_sMaxCisloSprav) + 1;
				this.callaza_FZGS_sNazovSpravy = "AA" + this.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(a_iInt.ToString(), 5);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				this.CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dataTable);
			}
		}

		/// <summary>
		/// A new DataSet is created for each envelope, so no rows from an earlier envelope remain.
		/// Its tables and relations come from the XSD: "2" selects instat62_new.xsd, "1" selects
		/// instat62.xsd and any other value selects intrastatSprava.xsd.
		/// </summary>
		private void CALLAZA_m_VytvorStrukturuXML()
		{
			try
			{
				this.callaza_FZGS_dsDataOut = new DataSet();
				if (!(this._sSchema == "2"))
				{
					if (!(this._sSchema == "1"))
					{
						// The file name is appended directly to CALLAZA_p_SchemaDirectoryPath, so
						// that path must already end with a directory separator.
						this.callaza_FZGS_dsDataOut.ReadXmlSchema(this.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "intrastatSprava.xsd");
					}
					else
					{
						this.callaza_FZGS_dsDataOut.ReadXmlSchema(this.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "instat62.xsd");
					}
				}
				else
				{
					this.callaza_FZGS_dsDataOut.ReadXmlSchema(this.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "instat62_new.xsd");
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Adds the single Envelope row and its sender Party, Address and DateTime rows, all taken
		/// from the first header row. callaza_FZGS_dtIOHLAInfo must hold at least one row here,
		/// because Rows[0] throws on an empty table.
		/// </summary>
		private void CALLAZA_m_NaplnHlavickuSpravy()
		{
			try
			{
				// The two branches differ in the software text. Schema "2" writes organizationUnit
				// only for party type "PSI", while the other schemas always write it.
				if (this._sSchema == "2")
				{
					DataRow dataRow = this.callaza_FZGS_dsDataOut.Tables["Envelope"].NewRow();
					dataRow["envelopeId"] = this.callaza_FZGS_sNazovSpravy;
					dataRow["softwareUsed"] = "SW=SAP BO Add-on AB1A/INTRASTAT; v" + this.callaza_FZGS_sVerziaAddon;
					dataRow["numberOfDeclarations"] = this.callaza_FZGS_sPocetHlaseni;
					this.callaza_FZGS_dsDataOut.Tables["Envelope"].Rows.Add(dataRow);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["PartyEnv"].NewRow();
					dataRow["partyId"] = this.callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyID"].ToString();
					if (this.callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyType"].ToString() == "PSI")
					{
						dataRow["organizationUnit"] = this.callaza_FZGS_dtIOHLAInfo.Rows[0]["OrganizationUnit"].ToString();
					}
					dataRow["partyName"] = this.callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyName"].ToString();
					dataRow["partyType"] = this.callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyType"].ToString();
					dataRow["partyRole"] = "sender";
					this.callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows.Add(dataRow);
					// The DataSet is new for each envelope, so Rows[0] of each table is the row
					// just added, and the sender rows hang under the only Envelope row.
					this.callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows[0].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Envelope"].Rows[0]);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["AddressPartyEnv"].NewRow();
					dataRow["streetName"] = this.callaza_FZGS_dtIOHLAInfo.Rows[0]["StreetName"].ToString();
					dataRow["postalCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[0]["PostalCode"].ToString();
					dataRow["cityName"] = this.callaza_FZGS_dtIOHLAInfo.Rows[0]["CityName"].ToString();
					this.callaza_FZGS_dsDataOut.Tables["AddressPartyEnv"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["AddressPartyEnv"].Rows[0].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows[0]);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["DateTime"].NewRow();
					// Date and time are taken from the clock when the header is built, not from
					// the message record written later.
					dataRow["date"] = DateTime.Now.ToString("yyyy-MM-dd");
					dataRow["time"] = DateTime.Now.ToString("HH:mm:ss");
					this.callaza_FZGS_dsDataOut.Tables["DateTime"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["DateTime"].Rows[0].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Envelope"].Rows[0]);
				}
				else
				{
					DataRow dataRow = this.callaza_FZGS_dsDataOut.Tables["Envelope"].NewRow();
					dataRow["envelopeId"] = this.callaza_FZGS_sNazovSpravy;
					dataRow["softwareUsed"] = "SW=SAP BO AddOn Intrastat, ver. " + this.callaza_FZGS_sVerziaAddon;
					dataRow["numberOfDeclarations"] = this.callaza_FZGS_sPocetHlaseni;
					this.callaza_FZGS_dsDataOut.Tables["Envelope"].Rows.Add(dataRow);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["PartyEnv"].NewRow();
					dataRow["partyId"] = this.callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyID"].ToString();
					dataRow["organizationUnit"] = this.callaza_FZGS_dtIOHLAInfo.Rows[0]["OrganizationUnit"].ToString();
					dataRow["partyName"] = this.callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyName"].ToString();
					dataRow["partyType"] = this.callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyType"].ToString();
					dataRow["partyRole"] = "sender";
					this.callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows[0].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Envelope"].Rows[0]);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["AddressPartyEnv"].NewRow();
					dataRow["streetName"] = this.callaza_FZGS_dtIOHLAInfo.Rows[0]["StreetName"].ToString();
					dataRow["postalCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[0]["PostalCode"].ToString();
					dataRow["cityName"] = this.callaza_FZGS_dtIOHLAInfo.Rows[0]["CityName"].ToString();
					this.callaza_FZGS_dsDataOut.Tables["AddressPartyEnv"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["AddressPartyEnv"].Rows[0].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows[0]);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["DateTime"].NewRow();
					dataRow["date"] = DateTime.Now.ToString("yyyy-MM-dd");
					dataRow["time"] = DateTime.Now.ToString("HH:mm:ss");
					this.callaza_FZGS_dsDataOut.Tables["DateTime"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["DateTime"].Rows[0].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Envelope"].Rows[0]);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Adds a Declaration subtree for each header row up to callaza_FZGS_sPocetHlaseni. A
		/// declaration with lines gets one Item per line. A declaration without lines goes to
		/// CALLAZA_m_NaplnPrazdnuPolozkuHlasenia.
		/// </summary>
		private void CALLAZA_m_OpakujPreKazdeHlasenie()
		{
			try
			{
				string callaza_a_sMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_OpakujPreKazdeHlasenie_01");
				// The count is parsed again on each pass from the shared text field.
				// CALLAZA_m_ZistiIDHlaseni set it to the number of header rows kept, so rows 0 to
				// count-1 all exist.
				for (int i = 0; i < base.CALLAZA_m_ParseInt(this.callaza_FZGS_sPocetHlaseni); i++)
				{
					// The status text shows the 1-based number of the declaration being built, for
					// example the base message followed by "3" for the third one.
					base.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_a_sMessage + (i + 1).ToString(), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
					this.CALLAZA_m_NaplnHlavickuHlasenia(i);
					if (this.CALLAZA_m_NajdiPolozkyHlasenia(i) != 0)
					{
						this.CALLAZA_m_OpakujPreKazduPolozkuHlasenia(i);
					}
					else
					{
						if (this._sSchema == "0")
						{
							// Only schema "0" writes a placeholder Item row for a declaration
							// without lines. The running index therefore advances only here,
							// keeping it equal to the Item row count that
							// CALLAZA_m_NaplnPrazdnuPolozkuHlasenia indexes by.
							this.callaza_FZGS_iPorCisPol++;
						}
						// For any schema other than "0" this call adds nothing, so a declaration
						// without lines is written with its header only.
						this.CALLAZA_m_NaplnPrazdnuPolozkuHlasenia();
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Adds one Declaration row for header row callaza_a_iRow, together with its PartyDecl,
		/// AddressPartyDecl, ContactPerson, AddressContactPerson and Function rows. Each new row is
		/// linked to the last row of its parent table, which is the one just added, so the rows
		/// must be added in exactly this order.
		/// </summary>
		private void CALLAZA_m_NaplnHlavickuHlasenia(int callaza_a_iRow)
		{
			DataTable dataTable = null;
			try
			{
				string text = "";
				DataRow dataRow;
				if (this._sSchema == "2")
				{
					dataRow = this.callaza_FZGS_dsDataOut.Tables["Declaration"].NewRow();
					dataRow["declarationId"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_CISH"];
					dataRow["referencePeriod"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_ROK"] + "-" + this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MES"];
					dataRow["PSIId"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PartyID"];
					dataRow["organizationUnit"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["OrganizationUnit"];
					dataRow["declarationTypeCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_ZJED"];
					dataRow["flowCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_TOK"];
					dataRow["currencyCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_LC"];
					string text2 = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FC"].ToString();
					// In schema "2" the line totals are written only for function codes "M" and
					// "O". In the other branch they are always written.
					if (text2 == "M" || text2 == "O")
					{
						dataRow["totalNumberLines"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_POCP"];
						int num = 0;
						int num2 = 0;
						text = this.callaza_i_sSelectPocPolKum.Replace("callaza_parameter(U_CALLAZA_OHLA)", this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OHLA"].ToString());
						dataTable = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(text);
						if (dataTable != null && dataTable.Rows.Count > 0)
						{
							num = base.CALLAZA_m_ParseInt(dataTable.Rows[0]["pocet1"].ToString());
							num2 = base.CALLAZA_m_ParseInt(dataTable.Rows[0]["pocet2"].ToString());
						}
						// The detailed line count is the sum of the two columns. For example,
						// pocet1 7 and pocet2 3 give "10". If the query returns no row, the value
						// written is "0".
						num += num2;
						this.callaza_FZGS_sPocetPoloziekPredKumulaciou = num.ToString();
						dataRow["totalNumberDetailedLines"] = this.callaza_FZGS_sPocetPoloziekPredKumulaciou;
					}
					this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Add(dataRow);
					// A Declaration always hangs under Envelope row 0, which
					// CALLAZA_m_NaplnHlavickuSpravy created for this DataSet.
					this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Envelope"].Rows[0]);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].NewRow();
					dataRow["partyId"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PartyID"];
					dataRow["organizationUnit"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["OrganizationUnit"];
					dataRow["partyName"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PartyName"];
					dataRow["partyType"] = "PSI";
					dataRow["partyRole"] = "PSI";
					this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Count - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1]);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].NewRow();
					dataRow["streetName"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["StreetName"];
					dataRow["postalCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PostalCode"];
					dataRow["cityName"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["CityName"];
					this.callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].Rows[this.callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].Rows.Count - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Count - 1]);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["ContactPerson"].NewRow();
					// The contact name is U_CALLAZA_MENO and U_CALLAZA_PRIE joined by one space.
					dataRow["contactPersonName"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MENO"] + " " + this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_PRIE"];
					this.callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows[this.callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows.Count - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Count - 1]);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].NewRow();
					// The contact address is written as one text, "U_CALLAZA_UL, U_CALLAZA_PSC
					// U_CALLAZA_OBEC". The phone field takes U_CALLAZA_TEL and falls back to
					// U_CALLAZA_MOB only when the former is empty.
					dataRow["streetName"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_UL"] + ", " + this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_PSC"] + " " + this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OBEC"];
					if (this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_TEL"].ToString() != "")
					{
						dataRow["phoneNumber"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_TEL"];
					}
					else
					{
						dataRow["phoneNumber"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MOB"];
					}
					dataRow["faxNumber"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FAX"];
					dataRow["e-mail"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MAIL"];
					this.callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].Rows[this.callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].Rows.Count - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows[this.callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows.Count - 1]);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["Function"].NewRow();
					dataRow["functionCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FC"];
					// In schema "2", previousDeclarationId is set only for function codes "M" and
					// "D" and is left unset otherwise. The other branch writes an empty string
					// instead.
					if (text2 == "M" || text2 == "D")
					{
						dataRow["previousDeclarationId"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OPR"];
					}
					this.callaza_FZGS_dsDataOut.Tables["Function"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["Function"].Rows[this.callaza_FZGS_dsDataOut.Tables["Function"].Rows.Count - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1]);
				}
				else
				{
					dataRow = this.callaza_FZGS_dsDataOut.Tables["Declaration"].NewRow();
					dataRow["declarationId"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_CISH"];
					dataRow["referencePeriod"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_ROK"] + "-" + this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MES"];
					dataRow["PSIId"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PartyID"];
					dataRow["PSIorganizationUnit"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["OrganizationUnit"];
					dataRow["declarationTypeCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_ZJED"];
					dataRow["flowCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_TOK"];
					dataRow["currencyCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_LC"];
					// Outside schema "2", the line totals are written for every function code.
					dataRow["totalNumberLines"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_POCP"];
					int num = 0;
					int num2 = 0;
					text = this.callaza_i_sSelectPocPolKum.Replace("callaza_parameter(U_CALLAZA_OHLA)", this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OHLA"].ToString());
					dataTable = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(text);
					if (dataTable != null && dataTable.Rows.Count > 0)
					{
						num = base.CALLAZA_m_ParseInt(dataTable.Rows[0]["pocet1"].ToString());
						num2 = base.CALLAZA_m_ParseInt(dataTable.Rows[0]["pocet2"].ToString());
					}
					num += num2;
					this.callaza_FZGS_sPocetPoloziekPredKumulaciou = num.ToString();
					dataRow["totalNumberDetailedLines"] = this.callaza_FZGS_sPocetPoloziekPredKumulaciou;
					this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Envelope"].Rows[0]);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].NewRow();
					// The suffixed column names in this branch are written back under their plain
					// element names by the rename switch in CALLAZA_m_VytvorXMLSubor.
					dataRow["partyId1"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PartyID"];
					dataRow["organizationUnit1"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["OrganizationUnit"];
					dataRow["partyName1"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PartyName"];
					dataRow["partyType"] = "PSI";
					dataRow["partyRole"] = "PSI";
					this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Count - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1]);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].NewRow();
					dataRow["streetName1"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["StreetName"];
					dataRow["postalCode1"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PostalCode"];
					dataRow["cityName1"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["CityName"];
					this.callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].Rows[this.callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].Rows.Count - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Count - 1]);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["ContactPerson"].NewRow();
					dataRow["contactPersonName"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MENO"] + " " + this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_PRIE"];
					this.callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows[this.callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows.Count - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Count - 1]);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].NewRow();
					dataRow["streetName2"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_UL"] + ", " + this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_PSC"] + " " + this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OBEC"];
					if (this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_TEL"].ToString() != "")
					{
						dataRow["phoneNumber"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_TEL"];
					}
					else
					{
						dataRow["phoneNumber"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MOB"];
					}
					dataRow["faxNumber"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FAX"];
					dataRow["e-mail"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MAIL"];
					this.callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].Rows[this.callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].Rows.Count - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows[this.callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows.Count - 1]);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["Function"].NewRow();
					dataRow["functionCode"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FC"];
					// An empty previousDeclarationId is written for every function code other than
					// "D" and "M".
					if (this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FC"].ToString() == "D" || this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FC"].ToString() == "M")
					{
						dataRow["previousDeclarationId"] = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OPR"];
					}
					else
					{
						dataRow["previousDeclarationId"] = "";
					}
					this.callaza_FZGS_dsDataOut.Tables["Function"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["Function"].Rows[this.callaza_FZGS_dsDataOut.Tables["Function"].Rows.Count - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1]);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				this.CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dataTable);
			}
		}

		/// <summary>
		/// Returns the number of lines of declaration row callaza_a_iRow, parsed by the business
		/// ParseInt from the first value of the count query. The caller picks between the lines
		/// branch and the empty-declaration branch on whether this value is zero.
		/// </summary>
		private int CALLAZA_m_NajdiPolozkyHlasenia(int callaza_a_iRow)
		{
			int result = 0;
			try
			{
				string sQuery = this.callaza_i_sSelectPocPol.Replace("callaza_parameter(U_CALLAZA_OHLA)", this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OHLA"].ToString());
				result = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseInt(this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sQuery));
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return result;
		}

		/// <summary>
		/// Writes an Item with empty fields and its three empty child rows, and does so only for
		/// schema "0". The caller has already advanced callaza_FZGS_iPorCisPol, so that value minus
		/// one is the position of the new Item row.
		/// </summary>
		private void CALLAZA_m_NaplnPrazdnuPolozkuHlasenia()
		{
			try
			{
				if (this._sSchema == "0")
				{
					DataRow dataRow = this.callaza_FZGS_dsDataOut.Tables["Item"].NewRow();
					dataRow["itemNumber"] = "";
					dataRow["goodsDescription"] = "";
					dataRow["MSConsDestCode"] = "";
					dataRow["invoicedAmount"] = "";
					dataRow["regionCode"] = "";
					dataRow["netMass"] = "";
					dataRow["countryOfOriginCode"] = "";
					dataRow["modeOfTransportCode"] = "";
					dataRow["quantityInSU"] = "";
					this.callaza_FZGS_dsDataOut.Tables["Item"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["Item"].Rows[this.callaza_FZGS_dsDataOut.Tables["Item"].Rows.Count - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1]);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["CN8"].NewRow();
					dataRow["CN8Code"] = "";
					dataRow["SUCode"] = "";
					this.callaza_FZGS_dsDataOut.Tables["CN8"].Rows.Add(dataRow);
					// The child rows are linked by the running index, not by Rows.Count - 1. This
					// holds only while every Item added so far came with exactly one CN8, one
					// NatureOfTransaction and one DeliveryTerms row.
					this.callaza_FZGS_dsDataOut.Tables["CN8"].Rows[this.callaza_FZGS_iPorCisPol - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Item"].Rows[this.callaza_FZGS_iPorCisPol - 1]);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["NatureOfTransaction"].NewRow();
					dataRow["natureOfTransactionACode"] = "";
					dataRow["natureOfTransactionBCode"] = "";
					this.callaza_FZGS_dsDataOut.Tables["NatureOfTransaction"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["NatureOfTransaction"].Rows[this.callaza_FZGS_iPorCisPol - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Item"].Rows[this.callaza_FZGS_iPorCisPol - 1]);
					dataRow = this.callaza_FZGS_dsDataOut.Tables["DeliveryTerms"].NewRow();
					dataRow["TODCode"] = "";
					this.callaza_FZGS_dsDataOut.Tables["DeliveryTerms"].Rows.Add(dataRow);
					this.callaza_FZGS_dsDataOut.Tables["DeliveryTerms"].Rows[this.callaza_FZGS_iPorCisPol - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Item"].Rows[this.callaza_FZGS_iPorCisPol - 1]);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Loads the lines of one declaration into callaza_FZGS_dtIOHLA1, the table that
		/// CALLAZA_m_NaplnPolozkuHlasenia reads by row index, and builds one Item per line.
		/// </summary>
		private void CALLAZA_m_OpakujPreKazduPolozkuHlasenia(int callaza_a_iRow)
		{
			try
			{
				string sQuery = this.callaza_i_sSelectPol.Replace("callaza_parameter(U_CALLAZA_OHLA)", this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OHLA"].ToString());
				// The shared field is replaced for each declaration, so the line rows of the
				// previous declaration are gone once this returns.
				this.callaza_FZGS_dtIOHLA1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sQuery);
				int count = this.callaza_FZGS_dtIOHLA1.Rows.Count;
				for (int i = 0; i < count; i++)
				{
					// The index is 1-based and is incremented before the row is filled, so inside
					// CALLAZA_m_NaplnPolozkuHlasenia the value minus one is the new Item row's
					// position.
					this.callaza_FZGS_iPorCisPol++;
					this.CALLAZA_m_NaplnPolozkuHlasenia(i, callaza_a_iRow);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Builds one Item with its CN8, NatureOfTransaction and DeliveryTerms rows. callaza_a_iRow
		/// indexes the line table and callaza_a_iRowIOHLA indexes the declaration header.
		/// </summary>
		private void CALLAZA_m_NaplnPolozkuHlasenia(int callaza_a_iRow, int callaza_a_iRowIOHLA)
		{
			try
			{
				bool flag = false;
				// For schema "2", a line marked U_CALLAZA_DEL = "Y" in a declaration with function
				// code "M" is written with zero amount and zero mass, no partner id and no
				// quantity.
				if (this._sSchema == "2" && this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_FC"].ToString() == "M" && this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DEL"].ToString() == "Y")
				{
					flag = true;
				}
				// For a line of type "ZV", the fields below are overwritten with empty values or
				// zero at the end. The CN8 unit code and the transaction and delivery codes are
				// also left empty.
				bool flag2 = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_TD"].ToString() == "ZV";
				DataRow dataRow = this.callaza_FZGS_dsDataOut.Tables["Item"].NewRow();
				dataRow["itemNumber"] = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_CISR"];
				dataRow["goodsDescription"] = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DSC"];
				dataRow["MSConsDestCode"] = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_CLST"];
				decimal decimalData;
				// EUR amounts go through CALLAZA_m_ZaokruhliNaCeleHore, and every other currency
				// goes through CALLAZA_m_ZaokruhliNaCeleDole.
				if (this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_LC"].ToString() == "EUR")
				{
					decimalData = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliNaCeleHore(base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_SUMS"].ToString()));
				}
				else
				{
					decimalData = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliNaCeleDole(base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_SUMS"].ToString()));
				}
				// Whatever the rounding gives, a value below 1 is written as 1. For example, a
				// rounded 0 becomes 1.
				if (decimalData < 1m)
				{
					decimalData = 1m;
				}
				dataRow["invoicedAmount"] = decimalData;
				// An empty or "-" region is written as an empty element.
				if (this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_REG"].ToString() == "" || this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_REG"].ToString() == "-")
				{
					dataRow["regionCode"] = "";
				}
				else
				{
					dataRow["regionCode"] = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_REG"];
				}
				// A mass below 1 is written as 1. Otherwise it is rounded to zero decimals by
				// CALLAZA_m_ZaokruhliMatematicky, so 0.4 becomes 1 and larger values lose their
				// fraction by rounding.
				if (base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_HMOT"].ToString()) < 1m)
				{
					dataRow["netMass"] = 1;
				}
				else
				{
					dataRow["netMass"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_HMOT"].ToString()), 0);
				}
				// The country of origin is written for flow "A" in every year, and for flow "D"
				// only when the selected year is above 2021. The year comes from the combo, and
				// int.Parse throws if it is not numeric.
				if (this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_TOK"].ToString() == "A" || (this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_TOK"].ToString() == "D" && int.Parse(this.callaza_i_sRok) > 2021))
				{
					dataRow["countryOfOriginCode"] = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_KPOV"];
				}
				else
				{
					dataRow["countryOfOriginCode"] = "";
				}
				// A partner id is written only for flow "D" in schema "2" with a selected year
				// above 2020. An empty U_CALLAZA_IDOP is replaced by the fixed value given here.
				if (this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_TOK"].ToString() == "D" && this._sSchema == "2" && int.Parse(this.callaza_i_sRok) > 2020)
				{
					if (this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_IDOP"].ToString() != "")
					{
						dataRow["partnerId"] = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_IDOP"];
					}
					else
					{
						dataRow["partnerId"] = "QV999999999999";
					}
				}
				dataRow["modeOfTransportCode"] = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DOPR"];
				// A quantity is written only when the unit code is present and is not "-" or
				// "ZZZ", and only for lines not marked by flag. It is rounded with
				// CALLAZA_m_ZaokruhliNaCeleHore and raised to at least 1. In the other cases the
				// column stays unset.
				if (this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "" && this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "-" && this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "ZZZ" && !flag)
				{
					decimal d = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliNaCeleHore(base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MNOZ"].ToString()));
					if (d < 1m)
					{
						d = 1m;
					}
					dataRow["quantityInSU"] = d;
				}
				// These overrides come after the computed values, so a deleted line under "M"
				// keeps its description and codes but has zero amount and mass and an empty
				// partner id.
				if (flag)
				{
					dataRow["invoicedAmount"] = 0;
					dataRow["netMass"] = 0;
					dataRow["partnerId"] = "";
				}
				// Applied last, so for a "ZV" line these values win over both the computed ones
				// and the flag overrides. quantityInSU becomes 0 even where no unit code was
				// present.
				if (flag2)
				{
					dataRow["goodsDescription"] = "";
					dataRow["regionCode"] = "";
					dataRow["netMass"] = 0;
					dataRow["countryOfOriginCode"] = "";
					dataRow["modeOfTransportCode"] = "";
					dataRow["quantityInSU"] = 0;
				}
				this.callaza_FZGS_dsDataOut.Tables["Item"].Rows.Add(dataRow);
				this.callaza_FZGS_dsDataOut.Tables["Item"].Rows[this.callaza_FZGS_dsDataOut.Tables["Item"].Rows.Count - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[this.callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1]);
				dataRow = this.callaza_FZGS_dsDataOut.Tables["CN8"].NewRow();
				// Only the first eight characters of the code are kept. For example, "1234567890"
				// is written as "12345678", and shorter codes are kept as they are.
				string text = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_KOD"].ToString();
				int length = text.Length;
				if (length > 8)
				{
					text = text.Remove(8, length - 8);
				}
				dataRow["CN8Code"] = text;
				// The unit code follows the same three exclusions as the quantity. A "ZV" line
				// gets an empty unit code even when one is present.
				if (this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "" && this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "-" && this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "ZZZ")
				{
					dataRow["SUCode"] = ((!flag2) ? this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"] : "");
				}
				else
				{
					dataRow["SUCode"] = "";
				}
				this.callaza_FZGS_dsDataOut.Tables["CN8"].Rows.Add(dataRow);
				// callaza_FZGS_iPorCisPol - 1 equals the index of the Item row added above only
				// while every earlier Item got its three child rows. Because of this pairing, an
				// Item without children would shift the links of all later rows.
				this.callaza_FZGS_dsDataOut.Tables["CN8"].Rows[this.callaza_FZGS_iPorCisPol - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Item"].Rows[this.callaza_FZGS_iPorCisPol - 1]);
				dataRow = this.callaza_FZGS_dsDataOut.Tables["NatureOfTransaction"].NewRow();
				dataRow["natureOfTransactionACode"] = ((!flag2) ? this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DOA"] : "");
				dataRow["natureOfTransactionBCode"] = ((!flag2) ? this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DOB"] : "");
				this.callaza_FZGS_dsDataOut.Tables["NatureOfTransaction"].Rows.Add(dataRow);
				this.callaza_FZGS_dsDataOut.Tables["NatureOfTransaction"].Rows[this.callaza_FZGS_iPorCisPol - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Item"].Rows[this.callaza_FZGS_iPorCisPol - 1]);
				dataRow = this.callaza_FZGS_dsDataOut.Tables["DeliveryTerms"].NewRow();
				dataRow["TODCode"] = ((!flag2) ? this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DP"] : "");
				this.callaza_FZGS_dsDataOut.Tables["DeliveryTerms"].Rows.Add(dataRow);
				this.callaza_FZGS_dsDataOut.Tables["DeliveryTerms"].Rows[this.callaza_FZGS_iPorCisPol - 1].SetParentRow(this.callaza_FZGS_dsDataOut.Tables["Item"].Rows[this.callaza_FZGS_iPorCisPol - 1]);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Inserts the message record into CALLAZA_IOSPR, fills its number, name, date, time,
		/// version, declaration count and user, and then marks each declaration of the envelope
		/// with the message key and state "O". Record errors are shown in a message box and not
		/// thrown, so the caller still writes the file afterwards.
		/// </summary>
		private void CALLAZA_m_DataManipulation()
		{
			try
			{
				// The culture is set again because this method also runs on the CSV path, where
				// the values it parses and formats must follow the US culture.
				this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
				// num is the next message number. The padded copy is used in the file name, and
				// the unpadded value is stored in U_CALLAZA_CISS.
				int num = base.CALLAZA_m_ParseInt(this.callaza_FZGS_sMaxCisloSprav) + 1;
				// After this assignment the field holds the padded number used in the file name,
				// for example "41" becomes 42 and then the five-character form of 42.
				this.callaza_FZGS_sMaxCisloSprav = this.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(num.ToString(), 5);
				string text = "";
				// The record is built from the form items and the current additive values. Its key
				// comes back through the out parameter and is used both for the update below and
				// as the message id.
				CALLAZA_RecordResult callaza_RecordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(this.callaza_i_sUserTableName, out text, base.CALLAZA_p_Items, base.CALLAZA_p_AdditiveValues);
				if (!callaza_RecordResult.CALLAZA_p_IsError)
				{
					// The key returned by RecordEstablish becomes the message id that is stored on
					// each declaration in U_CALLAZA_OSPR and exposed through CALLAZA_p_IdOSPR.
					this.callaza_FZGS_iMaxIDSprav = base.CALLAZA_m_ParseInt(text);
					// The additive values are cleared so that the update sends only the message
					// fields listed next, plus the items the form marks as changed.
					base.CALLAZA_p_AdditiveValues.Clear();
					base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CISS", this.callaza_i_sUserTableName, "U_CALLAZA_CISS", num.ToString());
					base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_NAZS", this.callaza_i_sUserTableName, "U_CALLAZA_NAZS", this.callaza_FZGS_sNazovSpravy);
					base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_DATE", this.callaza_i_sUserTableName, "U_CALLAZA_DATE", this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL("-"));
					base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_TIME", this.callaza_i_sUserTableName, "U_CALLAZA_TIME", this.CALLAZA_p_Bussiness.CALLAZA_m_GetTime(true));
					base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_VER", this.callaza_i_sUserTableName, "U_CALLAZA_VER", "SAP BO AddOn Intrastat, ver." + this.callaza_FZGS_sVerziaAddon);
					base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_POCH", this.callaza_i_sUserTableName, "U_CALLAZA_POCH", this.callaza_FZGS_sPocetHlaseni);
					base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_USER", this.callaza_i_sUserTableName, "U_CALLAZA_USER", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);
					callaza_RecordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableName, text, base.CALLAZA_p_Items.CALLAZA_p_ItemsChanged, base.CALLAZA_p_AdditiveValues);
					// If the message record update fails, no declaration is linked to the message.
					// The method then only shows the error.
					if (callaza_RecordResult.CALLAZA_p_IsError)
					{
						this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
					}
					else
					{
						for (int i = 0; i < base.CALLAZA_m_ParseInt(this.callaza_FZGS_sPocetHlaseni); i++)
						{
							base.CALLAZA_p_AdditiveValues.Clear();
							// The same message key is written to each declaration of this
							// envelope, which is how the declarations are tied to the file written
							// next.
							base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_OSPR", this.callaza_i_sUserTableNameFK, "U_CALLAZA_OSPR", this.callaza_FZGS_iMaxIDSprav.ToString());
							base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_STAV", this.callaza_i_sUserTableNameFK, "U_CALLAZA_STAV", "O");
							// Header row i is the declaration updated here. This relies on the
							// rows filtered for the envelope matching callaza_FZGS_sPocetHlaseni.
							string text2 = this.callaza_FZGS_dtIOHLAInfo.Rows[i]["U_CALLAZA_OHLA"].ToString();
							callaza_RecordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableNameFK, text2, base.CALLAZA_p_Items.CALLAZA_p_ItemsChanged, base.CALLAZA_p_AdditiveValues);
							// A failed declaration update is reported and the loop goes on with
							// the next declaration, so some declarations may be linked while
							// others are not.
							if (callaza_RecordResult.CALLAZA_p_IsError)
							{
								this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
							}
						}
					}
				}
				else
				{
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Writes the DataSet as XML into a subfolder named after the selected year and month under
		/// _sDir. Table and column names are renamed to the element names of the output, and
		/// wrapper elements are dropped. It returns true when writing finishes; any exception is
		/// rethrown, so a false result never reaches the caller.
		/// </summary>
		private bool CALLAZA_m_VytvorXMLSubor()
		{
			bool result = true;
			try
			{
				// The file name is year, month, the day and time of writing, and the padded
				// message number, for example year-month-dd_HHmmss_ followed by the five-character
				// number and ".xml". Two writes in the same second for the same number would give
				// the same name.
				this.callaza_FZGS_sFileName = string.Concat(new string[]
				{
					this.callaza_i_sRok,
					"-",
					this.callaza_i_sMes,
					"-",
					DateTime.Now.ToString("dd_HHmmss"),
					"_",
					this.callaza_FZGS_sMaxCisloSprav,
					".xml"
				});
				string text = this.callaza_i_sRok + "-" + this.callaza_i_sMes;
				// _sDir is set by m_VerifyDir, which runs before any generation. The period
				// subfolder is created when it is missing.
				if (!Directory.Exists(this._sDir + "\\" + text))
				{
					Directory.CreateDirectory(this._sDir + "\\" + text);
				}
				this.callaza_FZGS_sExportFileName = string.Concat(new string[]
				{
					this._sDir,
					"\\",
					text,
					"\\",
					this.callaza_FZGS_sFileName
				});
				// An empty namespace manager gives the reader a context, so GetXml's text can be
				// read as an element fragment without a document declaration.
				XmlNamespaceManager nsmgr = new XmlNamespaceManager(new NameTable());
				XmlParserContext context = new XmlParserContext(null, nsmgr, null, XmlSpace.None);
				XmlTextReader xmlTextReader = new XmlTextReader(this.callaza_FZGS_dsDataOut.GetXml(), XmlNodeType.Element, context);
				// The writer encodes the file as ISO-8859-2, and the declaration written by
				// WriteStartDocument names the same encoding.
				XmlTextWriter xmlTextWriter = new XmlTextWriter(this.callaza_FZGS_sExportFileName, Encoding.GetEncoding("ISO-8859-2"));
				xmlTextWriter.Namespaces = true;
				xmlTextWriter.WriteStartDocument();
				// Line breaks are written raw after the declaration and after each closed element,
				// so every element ends its own line.
				xmlTextWriter.WriteRaw("\r\n");
				while (xmlTextReader.Read())
				{
					switch (xmlTextReader.NodeType)
					{
					case XmlNodeType.Element:
						// The three wrapper names are skipped at both start and end, so only their
						// content is copied. "Untitled-schema" is compared with exact case, while
						// the other two names are compared in lower case.
						if (xmlTextReader.Name != "Untitled-schema" && xmlTextReader.Name.ToLower() != "newdataset" && xmlTextReader.Name.ToLower() != "tabform")
						{
							string name = xmlTextReader.Name;
							string text2 = name;
							switch (text2)
							{
							case "Envelope":
								// For every schema other than "0", an INSTAT element carrying an
								// xsi:noNamespaceSchemaLocation attribute that names instat62.xsd
								// is opened around Envelope. Schema "0" writes Envelope alone.
								if (this._sSchema != "0")
								{
									xmlTextWriter.WriteStartElement("INSTAT");
									xmlTextWriter.WriteAttributeString("xsi", "noNamespaceSchemaLocation", "http://www.w3.org/2001/XMLSchema-instance", "instat62.xsd");
									xmlTextWriter.WriteStartElement(xmlTextReader.Name);
								}
								else
								{
									xmlTextWriter.WriteStartElement(xmlTextReader.Name);
								}
								break;
							case "INSTAT":
								xmlTextWriter.WriteStartElement(xmlTextReader.Name);
								xmlTextWriter.WriteAttributeString("xsi", "noNamespaceSchemaLocation", "http://www.w3.org/2001/XMLSchema-instance", "instat62.xsd");
								break;
							// The attributes of a Party element come from the first row of the
							// Party table in the DataSet, whichever Party element is being
							// written.
							case "Party":
								xmlTextWriter.WriteStartElement("Party");
								xmlTextWriter.WriteAttributeString("partyType", this.callaza_FZGS_dsDataOut.Tables["Party"].Rows[0]["partyType"].ToString());
								xmlTextWriter.WriteAttributeString("partyRole", this.callaza_FZGS_dsDataOut.Tables["Party"].Rows[0]["partyRole"].ToString());
								break;
							case "PartyEnv":
								xmlTextWriter.WriteStartElement("Party");
								xmlTextWriter.WriteAttributeString("partyType", this.callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows[0]["partyType"].ToString());
								xmlTextWriter.WriteAttributeString("partyRole", this.callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows[0]["partyRole"].ToString());
								break;
							// All three address tables are written as plain Address elements.
							// Their parent element tells them apart in the output.
							case "AddressPartyEnv":
							case "AddressPartyDecl":
							case "AddressContactPerson":
								xmlTextWriter.WriteStartElement("Address");
								break;
							// Every PartyDecl element gets the attributes of row 0. This matches
							// each declaration because CALLAZA_m_NaplnHlavickuHlasenia writes
							// "PSI" for both values in every PartyDecl row.
							case "PartyDecl":
								xmlTextWriter.WriteStartElement("Party");
								xmlTextWriter.WriteAttributeString("partyType", this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[0]["partyType"].ToString());
								xmlTextWriter.WriteAttributeString("partyRole", this.callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[0]["partyRole"].ToString());
								break;
							// The suffixed names from the non-"2" branch of
							// CALLAZA_m_NaplnHlavickuHlasenia, and PSIorganizationUnit, are mapped
							// back to their plain element names here.
							case "partyId1":
								xmlTextWriter.WriteStartElement("partyId");
								break;
							case "organizationUnit1":
							case "PSIorganizationUnit":
								xmlTextWriter.WriteStartElement("organizationUnit");
								break;
							case "partyName1":
								xmlTextWriter.WriteStartElement("partyName");
								break;
							case "streetName1":
							case "streetName2":
								xmlTextWriter.WriteStartElement("streetName");
								break;
							case "postalCode1":
								xmlTextWriter.WriteStartElement("postalCode");
								break;
							case "cityName1":
								xmlTextWriter.WriteStartElement("cityName");
								break;
							default:
								xmlTextWriter.WriteStartElement(xmlTextReader.Name);
								break;
							}
							// The reader reports no end node for an element written as empty, so
							// the writer closes such an element right away. Otherwise the elements
							// that follow would nest inside it.
							if (xmlTextReader.IsEmptyElement)
							{
								xmlTextWriter.WriteEndElement();
								xmlTextWriter.WriteRaw("\r\n");
							}
						}
						break;
					// Text goes through WriteString, which escapes markup characters such as "&"
					// and "<".
					case XmlNodeType.Text:
						xmlTextWriter.WriteString(xmlTextReader.Value);
						break;
					case XmlNodeType.EndElement:
						// End tags of the wrapper elements are skipped with the same name tests as
						// their start tags, so the two stay balanced.
						if (xmlTextReader.Name != "Untitled-schema" && xmlTextReader.Name.ToLower() != "newdataset" && xmlTextReader.Name.ToLower() != "tabform")
						{
							xmlTextWriter.WriteEndElement();
							xmlTextWriter.WriteRaw("\r\n");
						}
						break;
					}
				}
				xmlTextWriter.Flush();
				xmlTextReader.Close();
				xmlTextWriter.Close();
			}
			catch (Exception ex)
			{
				result = false;
				throw ex;
			}
			return result;
		}

		/// <summary>
		/// Stores the export path on the message record. The code is maxIDspr + 1, padded to 8
		/// characters, so it assumes the record inserted in CALLAZA_m_DataManipulation received
		/// exactly that code.
		/// </summary>
		private void CALLAZA_m_UpdateZaznamOSprave()
		{
			try
			{
				// For example, maxIDspr "17" gives the code 18, brought to eight characters by
				// CALLAZA_m_DoplnNaPocetZnakov. The value comes from CALLAZA_m_ZistiINFO, not from
				// the key returned when the record was inserted.
				decimal callaza_NumerLang = base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_sMaxIDSprav) + 1m;
				CALLAZA_Record callaza_Record = new CALLAZA_Record(this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany, "CALLAZA_IOSPR");
				callaza_Record.CALLAZA_p_Code = this.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_NumerLang.ToString(), 8);
				callaza_Record.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_SUB", this.callaza_FZGS_sExportFileName);
				CALLAZA_RecordResult callaza_RecordResult = callaza_Record.CALLAZA_m_Update();
				if (callaza_RecordResult.CALLAZA_p_IsError)
				{
					// A failed update shows the error code and message but is not thrown, so the
					// success message for the file still follows in the caller.
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_RecordResult.CALLAZA_p_ErrorCode + callaza_RecordResult.CALLAZA_p_ErrorMsg, 1, "", "", "");
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Writes one CSV file for all declarations of the selected unit and period, with no
		/// envelope split. Header and line rows are built as text lines in a one-column table, the
		/// message record is stored, and the file is written. On success the form closes before
		/// CALLAZA_FDSPR opens. Errors go to the status bar and are rethrown.
		/// </summary>
		private void CALLAZA_m_GenerateCSV()
		{
			try
			{
				string text = "";
				this.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(base.CALLAZA_p_SboForm, "5");
				this.callaza_FZGS_iPorCisPol = 0;
				// If no unit id is found, nothing more runs, and the button stays disabled.
				if (this.CALLAZA_m_ZistiIDHlaseniCSV())
				{
					this.CALLAZA_m_ZistiINFO();
					this.CALLAZA_m_VytvorStrukturuCSV();
					string text2 = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_OpakujPreKazdeHlasenie_01");
					int num = 0;
					for (int i = 0; i < base.CALLAZA_m_ParseInt(this.callaza_FZGS_sPocetHlaseni); i++)
					{
						base.CALLAZA_p_SboApplication.StatusBar.SetText(text2 + (i + 1).ToString(), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
						// The line count comes from the count query, but the rows come from the
						// CALLAZA_m_NaplnPolozkuHlaseniaCSV line query. That query must return at
						// least this many rows, or the row index inside the loop goes out of
						// range.
						num = this.CALLAZA_m_NajdiPolozkyHlasenia(i);
						if (num == 0)
						{
							// A declaration without lines still produces one CSV line, built from
							// its header only.
							this.CALLAZA_m_NaplnPrazdnuPolozkuHlaseniaCSV(i);
						}
						else
						{
							text = this.callaza_i_sSelectHLA1.Replace("callaza_parameter(U_CALLAZA_OHLA)", this.callaza_FZGS_dtIOHLAInfo.Rows[i]["U_CALLAZA_OHLA"].ToString());
							this.callaza_FZGS_dtIOHLA1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(text);
							for (int j = 0; j < num; j++)
							{
								// The running index is advanced for each line as in the XML path,
								// although the CSV rows are appended in order and are not linked
								// by it.
								this.callaza_FZGS_iPorCisPol++;
								this.CALLAZA_m_NaplnPolozkuHlaseniaCSV(j, i);
							}
						}
					}
					// The message record and the declaration links are written before the file, as
					// in the XML path.
					this.CALLAZA_m_DataManipulation();
					if (this.CALLAZA_m_VytvorCSVSubor())
					{
						this.CALLAZA_m_UpdateZaznamOSprave();
						base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
						this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_GenerateCSV_01");
						this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
						base.CALLAZA_p_SboForm.Close();
						this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSPR", this);
					}
				}
			}
			catch (Exception ex)
			{
				base.CALLAZA_p_SboApplication.StatusBar.SetText(ex.Message, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Error);
				throw ex;
			}
		}

		/// <summary>
		/// CSV variant of CALLAZA_m_ZistiIDHlaseni. It keeps all declarations of the period and
		/// returns false, after a message, when no reporting-unit id is found.
		/// </summary>
		private bool CALLAZA_m_ZistiIDHlaseniCSV()
		{
			// result stays false unless a unit id was found and the header table was loaded. The
			// header table may have zero rows even when true is returned.
			bool result = false;
			try
			{
				string text = "";
				text = this.callaza_i_sSelectSJID.Replace("callaza_parameter(U_CALLAZA_MES)", this.callaza_i_sMes);
				text = text.Replace("callaza_parameter(U_CALLAZA_ROK)", this.callaza_i_sRok);
				text = text.Replace("callaza_parameter(U_CALLAZA_OSJ)", this.m_EscapeSql(this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CSJ").ToString()));
				this.callaza_FZGS_sIDSJ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(text);
				if (this.callaza_FZGS_sIDSJ != "")
				{
					this.callaza_FZGS_dtIOHLAInfo = new DataTable();
					text = this._sSelectInfoHlav.Replace("callaza_parameter(U_CALLAZA_MES)", this.callaza_i_sMes);
					text = text.Replace("callaza_parameter(U_CALLAZA_ROK)", this.callaza_i_sRok);
					text = text.Replace("callaza_parameter(U_CALLAZA_OSJ)", this.callaza_FZGS_sIDSJ);
					this.callaza_FZGS_dtIOHLAInfo = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(text);
					result = true;
				}
				else
				{
					this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ZistiIDHlaseniCSV_01");
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return result;
		}

		/// <summary>
		/// A single table "Item" with one text column "line". Each row becomes one output line in
		/// CALLAZA_m_VytvorCSVSubor.
		/// </summary>
		private void CALLAZA_m_VytvorStrukturuCSV()
		{
			try
			{
				this.callaza_FZGS_dsDataOut = new DataSet();
				DataTable dataTable = new DataTable("Item");
				dataTable.Columns.Add("line", typeof(string));
				this.callaza_FZGS_dsDataOut.Tables.Add(dataTable);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Builds the CSV line for a declaration without lines: month, year, the party id, the flow
		/// code, a run of empty fields, "NN", more empty fields, a fixed closing text and "*".
		/// Fields are joined by ";". This method uses the year of the header row, not the combo
		/// year.
		/// </summary>
		private void CALLAZA_m_NaplnPrazdnuPolozkuHlaseniaCSV(int callaza_a_iRowIOHLA)
		{
			try
			{
				int num = int.Parse(this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_ROK"].ToString());
				string text = ";";
				string text2 = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_TOK"].ToString();
				// For years up to 2021 the flow code is written as "1" for "A" and "2" for any
				// other value. Later years keep the stored code.
				if (num <= 2021)
				{
					if (text2 == "A")
					{
						text2 = "1";
					}
					else
					{
						text2 = "2";
					}
				}
				string text3 = "";
				text3 += this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_MES"];
				text3 += text;
				text3 += this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_ROK"];
				text3 += text;
				string text4 = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["PartyID"].ToString();
				// A party id longer than ten characters loses its first two characters. For
				// example, a 12-character id is written as its last ten.
				if (text4.Length > 10)
				{
					text4 = text4.Substring(2);
				}
				text3 = text3 + text4 + text;
				text3 = text3 + text2 + text;
				// The extra empty field comes after the flow code for years above 2021 and before
				// the closing text for years up to 2021, so both layouts have the same number of
				// fields.
				if (num > 2021)
				{
					text3 += "";
					text3 += text;
				}
				text3 += "";
				text3 += text;
				text3 += "";
				text3 += text;
				text3 += "";
				text3 += text;
				text3 += "";
				text3 += text;
				text3 += "";
				text3 += text;
				text3 += "";
				text3 += text;
				text3 += "NN";
				text3 += text;
				text3 += "";
				text3 += text;
				text3 += "";
				text3 += text;
				text3 += "";
				text3 += text;
				text3 += "";
				text3 += text;
				text3 += "";
				text3 += text;
				text3 += "";
				text3 += text;
				if (num <= 2021)
				{
					text3 += "";
					text3 += text;
				}
				text3 += "NEGATIVNÍ";
				text3 += text;
				text3 += "*";
				DataRow dataRow = this.callaza_FZGS_dsDataOut.Tables["Item"].NewRow();
				dataRow["line"] = text3;
				this.callaza_FZGS_dsDataOut.Tables["Item"].Rows.Add(dataRow);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Builds one CSV line for line callaza_a_iRow of declaration callaza_a_iRowIOHLA. The
		/// field layout depends on whether the combo year is above 2021. Fields are joined by ";"
		/// and the line ends with "*".
		/// </summary>
		private void CALLAZA_m_NaplnPolozkuHlaseniaCSV(int callaza_a_iRow, int callaza_a_iRowIOHLA)
		{
			try
			{
				string text = ";";
				string text2 = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_TOK"].ToString();
				string value = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_FC"].ToString();
				// Lines of type "MZ" get empty country of origin, transaction, transport,
				// delivery, mass and quantity fields. The codes, the amount and the correction
				// marker are still written.
				bool flag = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_TD"].ToString() == "MZ";
				string text3 = "";
				// From year 2022 on, the layout adds a partner id after the flow code, and keeps
				// the stored flow code.
				if (int.Parse(this.callaza_i_sRok) > 2021)
				{
					text3 += this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_MES"];
					text3 += text;
					text3 += this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_ROK"];
					text3 += text;
					string text4 = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["PartyID"].ToString();
					if (text4.Length > 10)
					{
						text4 = text4.Substring(2);
					}
					text3 = text3 + text4 + text;
					text3 = text3 + text2 + text;
					// The partner id is written only for flow "D" and is left empty for any other
					// flow.
					text3 += ((text2 == "D") ? this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_IDOP"].ToString() : "");
					text3 += text;
					text3 += this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_CLST"].ToString();
					text3 += text;
					text3 += "";
					text3 += text;
					text3 += (flag ? "" : this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_KPOV"].ToString());
					text3 += text;
					text3 += (flag ? "" : this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DO"].ToString());
					text3 += text;
					text3 += (flag ? "" : this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DOPR"].ToString());
					text3 += text;
					text3 += (flag ? "" : this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DP"].ToString());
					text3 += text;
					string text5 = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_TD"].ToString();
					// An empty line type is written as "ST".
					text5 = ((text5 == "") ? "ST" : text5);
					text3 += text5;
					text3 += text;
					text3 += this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_KOD"].ToString();
					text3 += text;
					text3 += this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_SZ"].ToString();
					text3 += text;
					text3 += "";
					text3 += text;
					// The mass is never written below 0.001. Values under 1 keep three decimals,
					// and larger values are rounded to whole numbers, then always formatted with
					// three decimals. For example, 0.0004 becomes 0.001 and 0.12345 becomes 0.123.
					decimal a = base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_HMOT"].ToString());
					if (a < 0.001m)
					{
						a = 0.001m;
					}
					else if (a < 1m)
					{
						a = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(a, 3);
					}
					else
					{
						a = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(a, 0);
					}
					text3 += (flag ? "" : this.CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(a, 3));
					text3 += text;
					a = base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MNOZ"].ToString());
					// The quantity is rounded the same way as the mass only when a unit code is
					// present and is not "-" or "ZZZ". Otherwise the raw value is formatted as
					// read.
					if (this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "" && this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "-" && this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "ZZZ")
					{
						if (a < 0.001m)
						{
							a = 0.001m;
						}
						else if (a < 1m)
						{
							a = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(a, 3);
						}
						else
						{
							a = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(a, 0);
						}
					}
					text3 += (flag ? "" : this.CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(a, 3));
					text3 += text;
					// The amount is raised to the next whole number when adding 0.49 changes the
					// rounded result. If CALLAZA_m_ZaokruhliMatematicky rounds to the nearest
					// whole number, 10.2 gives 11 because 10.69 rounds to 11, while 10.0 stays 10
					// because 10.49 rounds to 10.
					a = base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_SUMS"].ToString());
					if (this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(a + 0.49m, 0) > this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(a, 0))
					{
						a = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(a + 0.49m, 0);
					}
					else
					{
						a = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(a, 0);
					}
					text3 += this.CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(a, 0);
					text3 += text;
					// Function code "M" marks the line with the fixed correction text, and every
					// other code leaves the field empty.
					text3 += ((value == "M") ? "OPRAVA" : "");
					text3 += text;
					text3 += "*";
				}
				else
				{
					// Up to 2021, flow "A" becomes "1" and every other flow becomes "2". The value
					// "1" then decides whether the country of origin is written.
					if (text2 == "A")
					{
						text2 = "1";
					}
					else
					{
						text2 = "2";
					}
					text3 += this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_MES"];
					text3 += text;
					text3 += this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_ROK"];
					text3 += text;
					string text4 = this.callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["PartyID"].ToString();
					if (text4.Length > 10)
					{
						text4 = text4.Substring(2);
					}
					text3 = text3 + text4 + text;
					text3 = text3 + text2 + text;
					text3 += this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_CLST"].ToString();
					text3 += text;
					text3 += "";
					text3 += text;
					text3 += (flag ? "" : ((text2 == "1") ? this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_KPOV"].ToString() : ""));
					text3 += text;
					text3 += (flag ? "" : this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DO"].ToString());
					text3 += text;
					text3 += (flag ? "" : this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DOPR"].ToString());
					text3 += text;
					text3 += (flag ? "" : this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DP"].ToString());
					text3 += text;
					string text5 = this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_TD"].ToString();
					text5 = ((text5 == "") ? "ST" : text5);
					text3 += text5;
					text3 += text;
					text3 += this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_KOD"].ToString();
					text3 += text;
					text3 += this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_SZ"].ToString();
					text3 += text;
					text3 += "";
					text3 += text;
					decimal a = base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_HMOT"].ToString());
					if (a < 0.001m)
					{
						a = 0.001m;
					}
					else if (a < 1m)
					{
						a = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(a, 3);
					}
					else
					{
						a = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(a, 0);
					}
					text3 += (flag ? "" : this.CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(a, 3));
					text3 += text;
					// Up to 2021 the quantity is written unrounded, and an extra empty field
					// follows the amount.
					a = base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MNOZ"].ToString());
					text3 += (flag ? "" : this.CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(a, 3));
					text3 += text;
					a = base.CALLAZA_m_ParseDecimal(this.callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_SUMS"].ToString());
					if (this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(a + 0.49m, 0) > this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(a, 0))
					{
						a = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(a + 0.49m, 0);
					}
					else
					{
						a = this.CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(a, 0);
					}
					text3 += this.CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(a, 0);
					text3 += text;
					text3 += "";
					text3 += text;
					text3 += ((value == "M") ? "OPRAVA" : "");
					text3 += text;
					text3 += "*";
				}
				DataRow dataRow = this.callaza_FZGS_dsDataOut.Tables["Item"].NewRow();
				dataRow["line"] = text3;
				this.callaza_FZGS_dsDataOut.Tables["Item"].Rows.Add(dataRow);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Writes each row of the "Item" table as one line into the period subfolder under _sDir.
		/// The naming matches the XML file except for the ".csv" extension. It returns true when
		/// writing finishes; exceptions are rethrown.
		/// </summary>
		private bool CALLAZA_m_VytvorCSVSubor()
		{
			bool result = true;
			try
			{
				this.callaza_FZGS_sFileName = string.Concat(new string[]
				{
					this.callaza_i_sRok,
					"-",
					this.callaza_i_sMes,
					"-",
					DateTime.Now.ToString("dd_HHmmss"),
					"_",
					this.callaza_FZGS_sMaxCisloSprav,
					".csv"
				});
				string text = this.callaza_i_sRok + "-" + this.callaza_i_sMes;
				if (!Directory.Exists(string.Concat(new string[]
				{
					this._sDir,
					"\\",
					text
				})))
				{
					Directory.CreateDirectory(string.Concat(new string[]
					{
						this._sDir,
						"\\",
						text
					}));
				}
				this.callaza_FZGS_sExportFileName = string.Concat(new string[]
				{
					this._sDir,
					"\\",
					text,
					"\\",
					this.callaza_FZGS_sFileName
				});
				// The second argument false makes the writer replace an existing file with the
				// same name. The text is encoded with Encoding.Default of the running process, not
				// with a fixed code page like the XML writer.
				StreamWriter streamWriter = new StreamWriter(this.callaza_FZGS_sExportFileName, false, Encoding.Default);
				// Rows are written in the order they were added, so declarations appear in header
				// order with their lines grouped after each other. Each row ends with the writer's
				// NewLine.
				foreach (DataRow dataRow in this.callaza_FZGS_dsDataOut.Tables["Item"].Rows)
				{
					streamWriter.WriteLine(dataRow["line"].ToString());
				}
				streamWriter.Flush();
				streamWriter.Close();
			}
			catch (Exception ex)
			{
				result = false;
				throw ex;
			}
			return result;
		}

		/// <summary>
		/// Reads the export directory from the current user's record, creates it when missing, and
		/// stores it in _sDir. It returns true only when a non-empty directory exists or could be
		/// created. Every failure shows a message and returns false, and no exception leaves this
		/// method.
		/// </summary>
		private bool m_VerifyDir()
		{
			bool result = false;
			try
			{
				// _sDir is reset first, so a failed check cannot leave the directory of an earlier
				// export in place.
				this._sDir = "";
				string sQuery = this.callaza_i_sSelectIONAS_Dir.Replace("callaza_parameter1", this.m_EscapeSql(CALLAZA_GlobalVars.callaza_glo_sPouzivatel));
				string text = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sQuery);
				// An empty result means no directory is configured for the user, and message _01
				// is shown.
				if (text == "")
				{
					this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_VerifyDir_01");
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
				}
				else
				{
					try
					{
						// If the directory cannot be created, the inner catch shows message _02
						// together with the path, and _sDir stays empty.
						if (!Directory.Exists(text))
						{
							Directory.CreateDirectory(text);
						}
						this._sDir = text;
						result = true;
					}
					catch
					{
						this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_VerifyDir_02");
						this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg + "\r\n" + text, 1, "", "", "");
					}
				}
			}
			catch (Exception ex)
			{
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			return result;
		}

		/// <summary>
		/// Fills _alSpravy with envelopes whose Col4 line counts stay within p_LRH, and only when
		/// CLCReq is "SK". For other values it returns true and leaves _alSpravy empty. A
		/// declaration whose own count exceeds p_LRH stops the export with a message naming its
		/// Col2 and Col3 values. Exceptions are shown and the current flag is returned.
		/// </summary>
		private bool m_TestLimitRiadkov()
		{
			bool flag = true;
			try
			{
				if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "SK")
				{
					System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
					long num = 0L;
					for (int i = 1; i <= base.CALLAZA_p_Matrixes.get_Item(0).CALLAZA_m_RowsCount(); i++)
					{
						// Col4 is read as the line count of each declaration, and Col1 as its
						// code.
						long num2 = base.CALLAZA_m_ParseInt64(this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(base.CALLAZA_p_SboForm, base.CALLAZA_p_Matrixes.get_Item(0).CALLAZA_p_MatrixUID, "Col4", i));
						if (num2 > this.CALLAZA_p_Bussiness.p_LRH)
						{
							flag = false;
							string matrixCellValue = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(base.CALLAZA_p_SboForm, base.CALLAZA_p_Matrixes.get_Item(0).CALLAZA_p_MatrixUID, "Col2", i);
							string matrixCellValue2 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(base.CALLAZA_p_SboForm, base.CALLAZA_p_Matrixes.get_Item(0).CALLAZA_p_MatrixUID, "Col3", i);
							this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_TestLimitRiadkov_01");
							this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", matrixCellValue + " / " + matrixCellValue2);
							this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
							break;
						}
						// Padding to seven digits puts the count and the code at fixed positions
						// for the later Substring calls. It also makes string order match number
						// order. For example, a count of 123 with code "45" becomes "0000123:45".
						arrayList.Add(num2.ToString().PadLeft(7, '0') + ":" + this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(base.CALLAZA_p_SboForm, base.CALLAZA_p_Matrixes.get_Item(0).CALLAZA_p_MatrixUID, "Col1", i));
						num += num2;
					}
					// This branch runs only when every declaration fits on its own but together
					// they exceed p_LRH.
					if (flag && num > this.CALLAZA_p_Bussiness.p_LRH)
					{
						// After sorting and reversing, the largest counts come first, so each pass
						// places the biggest remaining declarations first.
						arrayList.Sort();
						arrayList.Reverse();
						System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
						System.Collections.Hashtable hashtable2 = new System.Collections.Hashtable();
						// Each outer pass starts a new envelope and adds, largest first, every
						// unassigned declaration that still fits. hashtable keeps assigned codes
						// across passes. For example, with p_LRH 100 and counts 70, 50, 40 and 20,
						// pass one takes 70 and 20, pass two takes 50 and 40, and the remaining
						// passes add nothing.
						for (int i = 0; i < arrayList.Count; i++)
						{
							num = 0L;
							hashtable2.Clear();
							for (int j = 0; j < arrayList.Count; j++)
							{
								long num2 = base.CALLAZA_m_ParseInt64(arrayList[j].ToString().Substring(0, 7));
								string text = arrayList[j].ToString().Substring(8);
								// Substring(0, 7) reads the padded count, and Substring(8) reads
								// the code after the colon.
								if (!hashtable.ContainsKey(text) && num + num2 <= this.CALLAZA_p_Bussiness.p_LRH)
								{
									hashtable.Add(text, "");
									num += num2;
									if (hashtable2.Count == 0)
									{
										hashtable2.Add(i, arrayList[j].ToString());
									}
									else
									{
										hashtable2[i] = hashtable2[i].ToString() + "|" + arrayList[j].ToString();
									}
								}
							}
							// A pass that placed nothing adds no entry, so _alSpravy holds only
							// non-empty envelopes.
							if (hashtable2.Count > 0)
							{
								this._alSpravy.Add(hashtable2[i]);
							}
						}
						this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_TestLimitRiadkov_02");
						this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
					}
					else
					{
						// Builds a single envelope holding every matrix row. This branch is also
						// reached after a declaration exceeded the limit; the list is then built,
						// but the false result stops the export.
						this._alSpravy.Add("");
						for (int i = 1; i <= base.CALLAZA_p_Matrixes.get_Item(0).CALLAZA_m_RowsCount(); i++)
						{
							long num2 = base.CALLAZA_m_ParseInt64(this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(base.CALLAZA_p_SboForm, base.CALLAZA_p_Matrixes.get_Item(0).CALLAZA_p_MatrixUID, "Col4", i));
							this._alSpravy[0] = string.Concat(new string[]
							{
								this._alSpravy[0].ToString(),
								num2.ToString().PadLeft(7, '0'),
								":",
								this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(base.CALLAZA_p_SboForm, base.CALLAZA_p_Matrixes.get_Item(0).CALLAZA_p_MatrixUID, "Col1", i),
								"|"
							});
						}
						// The loop appends "|" after each entry, so the trailing separator is
						// removed here. Otherwise Split in CALLAZA_m_GenerateXML would produce an
						// empty last element, and Substring(8) would throw on it.
						if (this._alSpravy[0].ToString().EndsWith("|"))
						{
							this._alSpravy[0] = this._alSpravy[0].ToString().Substring(0, this._alSpravy[0].ToString().Length - 1);
						}
					}
				}
			}
			catch (Exception ex)
			{
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			return flag;
		}

		/// <summary>
		/// Returns the value with each single quote doubled, and an empty string for null. For
		/// example, "a'b" becomes "a''b". Callers put the result inside a quoted SQL literal.
		/// </summary>
		private string m_EscapeSql(string a_sValue)
		{
			return (a_sValue ?? "").Replace("'", "''");
		}
	}
}
