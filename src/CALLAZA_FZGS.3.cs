/*
 * Runs an intrastat export form on the SAP Business One UI API. A matrix lists the declaration
 * headers for the month, year and unit chosen in three combos. Pressing item "5" checks them and
 * writes an XML message for "SK" or a CSV file for "CZ". The press handler calls
 * CALLAZA_m_TestCount, CALLAZA_m_KontrolaHlaseni, m_TestLimitRiadkov and m_VerifyDir in that order
 * and stops at the first failure. Generation then fills shared fields in a fixed order: header
 * rows, message numbers, the output DataSet and the item counter. It ends by inserting a message
 * record and linking the exported declarations to it.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using SAPbouiCOM;
using CALLAZA.Base.Record;


namespace CALLAZA.INTRASTAT
{
	public partial class CALLAZA_FZGS : CALLAZA.Base.Form.CALLAZA_Form
	{
		/// <summary>
		/// Sets the table names and form state, then loads every SQL template once from the
		/// add-on's SQL source file by its index. Later methods never change these templates; they
		/// copy one and fill its placeholders with Replace before running it.
		/// </summary>
		public CALLAZA_FZGS(CALLAZA.INTRASTAT.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_sFormName = "CALLAZA_FZGS";
			callaza_i_sErrMsg = String.Empty;
			// The first table receives one new message record per export in
			// CALLAZA_m_DataManipulation. The second holds the declaration headers, which that
			// method updates with the new message id.
			callaza_i_sUserTableName = "CALLAZA_IOSPR";
			callaza_i_sUserTableNameFK = "CALLAZA_IOHLA";

			// Filled on the first resize event with the original label positions; later resize
			// events read it back.
			callaza_i_htResize = new Hashtable();

			// Schema "2" is only the starting value; CALLAZA_m_LoadForm replaces it with the one
			// read from the database.
			_sSchema = "2";

			// Stays true until CALLAZA_m_LoadForm finishes, so combo changes made while the form
			// loads don't reload the matrix again.
			callaza_FZGS_bLoadFromMenu = true;

			// These strings are filled during generation by CALLAZA_m_TestCount,
			// CALLAZA_m_ZistiIDHlaseni and CALLAZA_m_ZistiINFO. They keep their values between
			// exports made from the same form instance.
			callaza_FZGS_sPocetHlaseni = "";
			callaza_FZGS_sIDSJ = "";
			callaza_FZGS_sMaxIDSprav = "";
			callaza_FZGS_sMaxCisloSprav = "";
			callaza_FZGS_sVerziaAddon = "";
			callaza_FZGS_sNazovSpravy = "";
			callaza_FZGS_sPocetPoloziekPredKumulaciou = "";
			callaza_FZGS_sFileName = "";
			callaza_FZGS_sExportFileName = "";

			callaza_i_sRok = "";
			callaza_i_sMes = "";
			_sDir = "";

			// Each entry describes one message to generate as a '|'-joined list of "NNNNNNN:id"
			// strings, built by m_TestLimitRiadkov and consumed by CALLAZA_m_GenerateXML.
			_alSpravy = new ArrayList();

			callaza_i_sSelectList = "";
			callaza_i_sSelectIONAS_SJ = "";
			callaza_i_sSelectIONAS_Dir = "";
			callaza_i_sSelectTestCount = "";
			callaza_i_sSelectZistiINFO = "";
			callaza_i_sSelectPocPolKum = "";
			callaza_i_sSelectPocPol = "";
			callaza_i_sSelectPol = "";
			callaza_i_sSelectPrijOdosSJ = "";
			_sSelectInfoHlav = "";
			_sSelectNAS = "";
			callaza_i_sSelectSJID = "";
			callaza_i_sSelectHLA1 = "";
			callaza_i_sSelectVV_OSJ_SK = "";
			callaza_i_sSelectVV_OSJ_CZ = "";

			callaza_i_clsAddOn = callaza_a_clsAddOn;

			// The list query takes placeholders callaza_parameter1 to callaza_parameter4. Most
			// other templates use the callaza_parameter(U_CALLAZA_...) form, so each caller must
			// use the placeholder spelling of its own template.
			callaza_i_sSelectList = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
			callaza_i_sSelectIONAS_SJ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
			callaza_i_sSelectIONAS_Dir = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
			callaza_i_sSelectTestCount = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
			callaza_i_sSelectZistiINFO = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
			callaza_i_sSelectPocPolKum = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);
			callaza_i_sSelectPocPol = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 10);
			callaza_i_sSelectPol = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);
			callaza_i_sSelectPrijOdosSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 12);
			_sSelectInfoHlav = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 13);
			_sSelectNAS = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 14);			
			callaza_i_sSelectSJID = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 21);
			callaza_i_sSelectHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 25);
			callaza_i_sSelectVV_OSJ_SK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 26);
			callaza_i_sSelectVV_OSJ_CZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 27);
		}
			

		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get
			{
				return callaza_i_clsAddOn;
			}
		}

		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get
			{
				// Every SQL helper and form helper in this class goes through this property, so
				// the add-on must have its business object set before the form loads.
				return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
			}
		}

		/// <summary>
		/// Id of the message record created by the last export; it is zero until
		/// CALLAZA_m_DataManipulation has stored one.
		/// </summary>
		public string CALLAZA_p_IdOSPR
		{
			get
			{
				return callaza_FZGS_iMaxIDSprav.ToString();
			}
		}

		//hodnota vkladana do SQL prikazu (zdvojene apostrofy)
		private static string m_EscapeSql(string a_sValue)
		{
			// Doubles each apostrophe so a value can be pasted inside a quoted SQL literal; for
			// example ab'c becomes ab''c. A null value becomes an empty string. Every value
			// substituted into a template in this class passes through here first.
			return a_sValue == null ? "" : a_sValue.Replace("'", "''");
		}


		//************************************
		//UDALOST FORM_LOAD

		protected override void CALLAZA_m_FormLoadEvent()
		{
			// Registers this form's UniqueID globally; GOT_FOCUS only tracks focus while it is
			// set, and FORM_CLOSE clears it.
			CALLAZA_GlobalVars.callaza_glo_FZGS = CALLAZA_p_SboForm.UniqueID;

			//nastavit hodnoty do cboCMES VV_CMES
			CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CMES").CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CMES", false);
			
			// The country setting picks which unit list fills the CSJ combo; the same setting
			// later decides between CSV and XML output.
			if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
			{
				CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CSJ").CALLAZA_p_SboComboBox, callaza_i_sSelectVV_OSJ_CZ, false);	
			} 
			else
			{
				CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CSJ").CALLAZA_p_SboComboBox, callaza_i_sSelectVV_OSJ_SK, false);	
			}
			
			// The combos must already hold their valid values before CALLAZA_m_LoadForm sets the
			// default month, year and unit in them.
			CALLAZA_m_LoadForm();

			base.CALLAZA_m_FormLoadEvent();
		}


		//***********************************
		//UDALOST ITEM_PRESSED

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemUID == "5") //"Na export"
			{
				// Cleared on every press so a repeated export does not reuse messages planned by
				// an earlier press.
				_alSpravy.Clear();

				// The && chain short-circuits, so later checks and their dialogs only appear when
				// earlier ones pass. CALLAZA_m_TestCount sets callaza_FZGS_sPocetHlaseni, which
				// the second test reads. m_TestLimitRiadkov must run last because it fills
				// _alSpravy for the XML path.
				if (CALLAZA_m_TestCount() &&
					callaza_FZGS_sPocetHlaseni != "0" &&
					CALLAZA_m_KontrolaHlaseni() &&
					m_TestLimitRiadkov())
				{
					//vypitnat adresar kde sa ma export spravy ulozit
					try
					{
						// m_VerifyDir stores the target directory in _sDir, which both file
						// writers use as the root folder.
						if (m_VerifyDir())
						{
							//generating the SPRAVA
							if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
							{
								CALLAZA_m_GenerateCSV();
							}
							else
							{
								CALLAZA_m_GenerateXML();
							}
						}
					}
					catch
					{
						//pravdepodobne pouzivatel nema strukturu adresarov alebo subor a pod
					}
				}
			}

			// The base handler runs whether or not an export happened, so BubbleEvent is always
			// set by the base class.
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		//***********************************
		//UDALOST COMBO_SELECT

		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// A change to any of the three filter combos rebuilds the matrix with the new period
			// or unit.
			switch (pVal.ItemUID)
			{
				case "CALLAZA_CMES":
				case "CALLAZA_CROK":
				case "CALLAZA_CSJ":
					// Reloading the matrix is skipped while the form is still loading from the
					// menu, because CALLAZA_m_LoadForm reloads it once at the end.
					if (!callaza_FZGS_bLoadFromMenu) //v etape nacitania z menu netreba refreshovat lebo je to zbytocne nejakou dobu trva
					{
						CALLAZA_m_RefreshMatrix();
					}
					break;
			}

			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		//***********************************
		//UDALOST FORM_ACTIVATE

		protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Re-registers the form on activation, so the global id points to whichever instance
			// was activated last.
			CALLAZA_GlobalVars.callaza_glo_FZGS = CALLAZA_p_SboForm.UniqueID;

			base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		//***********************************
		//UDALOST FORM_CLOSE

		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Clearing the id stops GOT_FOCUS from recording focus for a form that is closing.
			CALLAZA_GlobalVars.callaza_glo_FZGS = "";

			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		//***********************************
		//UDALOST FORM_RESIZE

		protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// The first resize only records positions. Every later resize restores the labels
				// and puts each combo directly right of its label; for example, a label at Left 10
				// with Width 60 places its combo at Left 70.
				if (callaza_i_bResize)
				{
					// All four items take the stored Top of CALLAZA_LMES, so they stay on one row.
					CALLAZA_p_SboForm.Items.Item("CALLAZA_LMES").Top = (int)callaza_i_htResize["CALLAZA_LMES_T"];
					CALLAZA_p_SboForm.Items.Item("CALLAZA_LMES").Left = (int)callaza_i_htResize["CALLAZA_LMES_L"];

					CALLAZA_p_SboForm.Items.Item("CALLAZA_CMES").Top = (int)callaza_i_htResize["CALLAZA_LMES_T"];
					CALLAZA_p_SboForm.Items.Item("CALLAZA_CMES").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LMES").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LMES").Width; 

					CALLAZA_p_SboForm.Items.Item("CALLAZA_LROK").Top = (int)callaza_i_htResize["CALLAZA_LMES_T"];
					CALLAZA_p_SboForm.Items.Item("CALLAZA_LROK").Left = (int)callaza_i_htResize["CALLAZA_LROK_L"];

					CALLAZA_p_SboForm.Items.Item("CALLAZA_CROK").Top = (int)callaza_i_htResize["CALLAZA_LMES_T"];
					CALLAZA_p_SboForm.Items.Item("CALLAZA_CROK").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LROK").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LROK").Width; 
				}
				else
				{
					// Hashtable.Add would throw on a second add with the same key. That can't
					// happen here, because callaza_i_bResize turns true right after these adds.
					callaza_i_htResize.Add("CALLAZA_LMES_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LMES").Top);
					callaza_i_htResize.Add("CALLAZA_LMES_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LMES").Left);

					callaza_i_htResize.Add("CALLAZA_LROK_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LROK").Left);

					callaza_i_bResize = true;
				}
			}
			catch
			{
			}

			base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		//***********************************
		//UDALOST DOUBLE_CLICK

		protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Row 0 is excluded so a double click on the column header opens nothing.
			if (pVal.ItemUID == "CALLAZA_MHLA" &&
				pVal.Row > 0) //hlavickove hlasenia
			{
				// The Col1 value of the clicked row is passed to CALLAZA_m_OpenFDHL as the form
				// name to open.
				string sFormName = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, pVal.ItemUID, "Col1", pVal.Row);
				CALLAZA_p_Bussiness.CALLAZA_m_OpenFDHL(sFormName, this);
			}

			base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		//***********************************
		//UDALOST GOT_FOCUS

		protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			if (CALLAZA_GlobalVars.callaza_glo_FZGS != "")
			{
				// Remembers the focused item only while this form is registered globally.
				CALLAZA_p_FocusedItem = CALLAZA_p_Items.Item(pVal.ItemUID);
			}

			base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}


		//***********************************
		//ZAKLADNE PROCEDURY

		//aktivuj toolbar, naplnenie comboboxov, nastavenie zakladnych hodnot v comboboxoch, naplnenie matrixu
		private void CALLAZA_m_LoadForm()
		{
			string sValue = "";

			try
			{
				// Turns off all six toolbar icons while this form is in use.
				CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

				// Freezing the form keeps combo and matrix updates from repainting one by one; the
				// matching Freeze(false) follows the matrix refresh.
				CALLAZA_p_SboForm.Freeze(true);

				//najst mesiac a rok
				callaza_i_sMes = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_VratAktaulnyMesiacMinus1();
				if (callaza_i_sMes == "12")
				{
					callaza_i_sRok = (CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_VratAktualnyRok() - 1).ToString();
				}
				else
				{
					callaza_i_sRok = CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_VratAktualnyRok().ToString();
				}

				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CMES", callaza_i_sMes);
				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CROK", callaza_i_sRok);

				//defaultna obchodna jednotka
				string sSelect = callaza_i_sSelectIONAS_SJ.Replace("callaza_parameter1", m_EscapeSql(CALLAZA_GlobalVars.callaza_glo_sPouzivatel));
				sValue = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CSJ", sValue);

				//zisti schemu, ktora sa pouzije
				sSelect = _sSelectNAS;
				// The schema value read here decides which XSD is loaded and which field layout is
				// used in every later XML step. Empty or unknown values fall to the default case
				// of CALLAZA_m_VytvorStrukturuXML.
				_sSchema = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);

				CALLAZA_m_RefreshMatrix();

				CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_SboForm.Update();

				// From here on, combo changes reload the matrix through the COMBO_SELECT handler.
				callaza_FZGS_bLoadFromMenu = false;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		//naplni matrix
		private void CALLAZA_m_RefreshMatrix()
		{
			string sSelect = "";

			try
			{
				// Rereading the combos here keeps callaza_i_sMes and callaza_i_sRok in step with
				// the screen. The count, id and file-name steps all read these fields, not the
				// combos.
				callaza_i_sMes = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CMES").ToString();
				callaza_i_sRok = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CROK").ToString();

				// String.Replace substitutes every occurrence, so a placeholder used twice in the
				// template is filled twice.
				sSelect = callaza_i_sSelectList.Replace("callaza_parameter1", m_EscapeSql(CALLAZA_p_AddOn.CALLAZA_p_MessagesLng));
				sSelect = sSelect.Replace("callaza_parameter2", m_EscapeSql(callaza_i_sMes));
				sSelect = sSelect.Replace("callaza_parameter3", m_EscapeSql(callaza_i_sRok));
				sSelect = sSelect.Replace("callaza_parameter4", m_EscapeSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CSJ").ToString()));

				//naplnit zoznam vyznamov
				CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(CALLAZA_p_SboForm, "CALLAZA_MHLA");
				CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_MHLA", sSelect);

				// Sets the selection mode and fits the column widths to the new data.
				CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(CALLAZA_p_SboForm, "CALLAZA_MHLA");
				((SAPbouiCOM.Matrix)(CALLAZA_p_Matrixes.Item("CALLAZA_MHLA").CALLAZA_p_SboMatrix)).AutoResizeColumns();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		//***********************************
		//PROCEDURY PRE ZACIATOK TVORENIA XML

		//spustit proces tvorby XML pre vsetky hlavicky hlasenia (hlasenia musia byt vybrane v ponuke)
		private void CALLAZA_m_GenerateXML()
		{
			try
			{
				// Item "5" stays disabled for the rest of the form's life, which blocks a second
				// export from the same form.
				CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "5");

				if (_alSpravy.Count > 0)
				{
					//prejdi kazdy retazec v kazdom elemente pola
					//kazdy retazec obsahuje zaznamy pre jednu spravu

					string[] iPole;
					ArrayList alOHLA = new ArrayList();

					for (int i = 0; i < _alSpravy.Count; i++)
					{
						// The counter restarts per message because each message gets a new
						// DataSet, whose Item, CN8, NatureOfTransaction and DeliveryTerms tables
						// start empty.
						callaza_FZGS_iPorCisPol = 0;
						alOHLA.Clear();

						// Each part has the form "NNNNNNN:id"; Substring(8) drops the seven-digit
						// count and the colon. For example, "0000045:00000012|0000003:00000013"
						// yields the ids "00000012" and "00000013".
						iPole = _alSpravy[i].ToString().Split('|');
						for (int j = 0; j < iPole.Length; j++)
						{
							//osekat prvych 8 znakov mcislicu:idhla -> idhla
							alOHLA.Add(iPole[j].Substring(8));
						}

						// Narrows callaza_FZGS_dtIOHLAInfo to the ids of this message and resets
						// callaza_FZGS_sPocetHlaseni to that count. Every later step indexes rows
						// 0 to count-1 of that table.
						CALLAZA_m_ZistiIDHlaseni(ref alOHLA);

						// The order below is required. INFO supplies the numbers used by the
						// envelope, the structure must exist before rows are added, and
						// DataManipulation increments the message number that the file name uses.
						CALLAZA_m_ZistiINFO();

						CALLAZA_m_VytvorStrukturuXML();

						CALLAZA_m_NaplnHlavickuSpravy();

						CALLAZA_m_OpakujPreKazdeHlasenie();

						CALLAZA_m_DataManipulation();

						// The record and declaration updates in CALLAZA_m_DataManipulation are
						// already written when the file is created; only the file path update
						// depends on the file.
						if (CALLAZA_m_VytvorXMLSubor())
						{
							CALLAZA_m_UpdateZaznamOSprave();

							CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
							callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerateXML_01");

							// When the export was split into several messages, the confirmation
							// names the message's position, e.g. " #2"; a single message just ends
							// with a period.
							if (_alSpravy.Count > 1)
							{
								callaza_i_sErrMsg += " #" + (i + 1).ToString();
							}
							else
							{
								callaza_i_sErrMsg += ".";
							}

							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
							// Opens the message form once per created file.
							CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSPR", this);
						}
					}

					// The form closes after the last message, whether or not each file was
					// created.
					CALLAZA_p_SboForm.Close();
				}
			}
			catch(Exception ex)
			{
				// Shows the error in the status bar before passing it up to the event code.
				CALLAZA_p_SboApplication.StatusBar.SetText(ex.Message, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Error);
				throw ex;
			}
		}

		//ziskat pocet hlasenni pre vybrane obdobie a org jednotku
		private bool CALLAZA_m_TestCount()
		{
			bool bReturnValue = true;
			try
			{
				// The unit comes from the combo, while month and year come from the fields
				// CALLAZA_m_RefreshMatrix last stored.
				string sSelect = callaza_i_sSelectTestCount.Replace("callaza_parameter(U_CALLAZA_OSJ)", m_EscapeSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CSJ").ToString()));
				sSelect = sSelect.Replace("callaza_parameter(U_CALLAZA_MES)", m_EscapeSql(callaza_i_sMes));
				sSelect = sSelect.Replace("callaza_parameter(U_CALLAZA_ROK)", m_EscapeSql(callaza_i_sRok));

				callaza_FZGS_sPocetHlaseni = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);

				// Only the exact text "0" fails this test; any other result, including an empty
				// one, lets the export continue.
				if (callaza_FZGS_sPocetHlaseni == "0")
				{
					bReturnValue = false;
					callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestCount_01");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return bReturnValue;
		}

		//skontrolovat hlasenia ohladom chyby vo forme zadavania
		private bool CALLAZA_m_KontrolaHlaseni()
		{
			bool bReturnValue = true;

			DataTable dtData = null;

			try
			{
				string sHLAOUID;
				bool bZakoreni;

				// Counts checker rows marked "CH" and all other rows separately; the choice of
				// warning text later depends on whether any "CH" row was seen.
				int iKontrolaPvky = 0;		//ak sa bude FALSE vykytovat s fieldom CH 
				int iKontrolaReferencie = 0;

				//Ak sa zadali hlasenia je treba ich skontrolovat ci neobsahuju chyby
				//	alBazaUID by mal obsahovat UID tych formov kde je chybna kontrola

				ArrayList alBazaUID = new ArrayList();

				// Matrix rows are 1-based. The loop checks every listed declaration of the form's
				// first matrix, even after one has failed, so every failing checker form is
				// opened.
				for (int i = 1; i <= CALLAZA_p_Matrixes.Item(0).CALLAZA_m_RowsCount(); i++)
				{
					sHLAOUID = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, CALLAZA_p_Matrixes.Item(0).CALLAZA_p_MatrixUID, "Col1", i);

					// Each failing check leaves its checker form open and registered in
					// callaza_glo_FDKON. Its id is kept, so the form can be closed once the user
					// decides to continue.
					bZakoreni = CALLAZA_p_Bussiness.m_TestX(sHLAOUID, "0", "H", false);

					// The &= keeps the result false once any declaration fails, without stopping
					// the loop.
					bReturnValue &= bZakoreni;

					// A checker form id is only collected when the check failed and a form was
					// actually registered.
					if (!bZakoreni && CALLAZA_GlobalVars.callaza_glo_FDKON != "")
					{
						alBazaUID.Add(CALLAZA_GlobalVars.callaza_glo_FDKON);
						// Appending the matrix row number to the checker's title lets the user
						// match each open checker form to its declaration.
						CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDKON).Title += " #" + i.ToString(); 

						SAPbouiCOM.Matrix oMatrixKON; 
						oMatrixKON = (SAPbouiCOM.Matrix)CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDKON).Items.Item("CALLAZA_MKON").Specific;
						// Each row of the checker's CALLAZA_MKON matrix is counted by its Col2
						// value: "CH" goes to the first counter, anything else to the second.
						for (int j = 1; j <= oMatrixKON.RowCount; j++)
						{
							if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(oMatrixKON, "Col2", j) == "CH")
							{
								iKontrolaPvky++;
							}
							else
							{
								iKontrolaReferencie++;
							}
						}
					}
				}

				//ak su vsetky hlasenia bez chyb, zobrazi sa dotaz ci pokracovat
				if (bReturnValue)
				{
					callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_KontrolaHlaseni_01");
					// MessageBox returns the 1-based index of the pressed button, so 1 means the
					// first (Yes) button.
					bReturnValue = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1;
				}
				else
				{
					//v hlaseniach sa nasli chyby, dotaz zavisi od toho ci je aspon 1 so stavom CH

					if (iKontrolaPvky > 0)
					{
						callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_KontrolaHlaseni_02");
						if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
						{
							callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_KontrolaHlaseni_01");
							bReturnValue = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1;
						}
					}
					else
					{
						callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_KontrolaHlaseni_03");
						if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
						{
							callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_KontrolaHlaseni_01");
							bReturnValue = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1;
						}
					}

					//ak sa bude pokracovat zatvori forms ktore boli otvorene 
					if (bReturnValue)
					{
						//zatvorit 		alBazaUID
						for (int i = 0; i < alBazaUID.Count; i++)
						{
							try
							{
								CALLAZA_p_SboApplication.Forms.Item(alBazaUID[i].ToString()).Close();
							}
							catch { }
						}
					}					
				}

				//doplnit o kontrolu MJ a MNOZ
				if (bReturnValue)
				{
					// This extra check reads the unit's U_CALLAZA_PRIJ and U_CALLAZA_ODOS settings
					// for the unit in the combo.
					string sOSJJID = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CSJ").ToString();
					string sSelect = callaza_i_sSelectPrijOdosSJ.Replace("callaza_parameter(U_CALLAZA_OSJ)", m_EscapeSql(sOSJJID));
					dtData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);

					// If the unit has no settings row, the check is skipped and the earlier result
					// stands.
					if (dtData != null && dtData.Rows.Count > 0)
					{
						if (dtData.Rows[0]["U_CALLAZA_PRIJ"].ToString() == "2" || dtData.Rows[0]["U_CALLAZA_ODOS"].ToString() == "2")
						{
							// The year comes from the combo here, not from callaza_i_sRok, so it
							// reflects the current selection.
							if (CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CROK").ToString()) >= 2013)
							{
								// CALLAZA_m_ManageZjedHlas sets the result through its out
								// parameter, so its answer replaces the user's earlier Yes.
								CALLAZA_p_Bussiness.CALLAZA_m_ManageZjedHlas(false, true, true, out bReturnValue);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Runs on success and failure; dtData is still null when the extra check did not
				// run.
				CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtData);
			}

			return bReturnValue;
		}

		//korekcia kvoli ramcovej zmluve a odoslanym dodavkam, ktore uz su vypisane vo formulari
		private void CALLAZA_m_ZistiIDHlaseni(ref ArrayList a_alOHLA)
		{
			try
			{
				string sSelect = "";

				//zistit jedinecne id z IONAS na zaklade OSJ a MESROK
				sSelect = callaza_i_sSelectSJID.Replace("callaza_parameter(U_CALLAZA_MES)", m_EscapeSql(callaza_i_sMes));
				sSelect = sSelect.Replace("callaza_parameter(U_CALLAZA_ROK)", m_EscapeSql(callaza_i_sRok));
				sSelect = sSelect.Replace("callaza_parameter(U_CALLAZA_OSJ)", m_EscapeSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CSJ").ToString()));
				// Resolves the unit's id for the period; this id, not the combo value, is the unit
				// parameter of the header query below.
				callaza_FZGS_sIDSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);

				if (callaza_FZGS_sIDSJ != "")
				{
					callaza_FZGS_dtIOHLAInfo = new DataTable();
					sSelect = _sSelectInfoHlav.Replace("callaza_parameter(U_CALLAZA_MES)", m_EscapeSql(callaza_i_sMes));
					sSelect = sSelect.Replace("callaza_parameter(U_CALLAZA_ROK)", m_EscapeSql(callaza_i_sRok));
					sSelect = sSelect.Replace("callaza_parameter(U_CALLAZA_OSJ)", m_EscapeSql(callaza_FZGS_sIDSJ));
					callaza_FZGS_dtIOHLAInfo = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);

					Hashtable htOHLA = new Hashtable();
					//obsahujue zoznam ohla
					if (callaza_FZGS_dtIOHLAInfo != null && callaza_FZGS_dtIOHLAInfo.Rows.Count > 0)
					{
						for (int i = 0; i < callaza_FZGS_dtIOHLAInfo.Rows.Count; i++)
						{
							// Keys the header rows by their U_CALLAZA_OHLA id. The query must
							// return each id at most once, since Hashtable.Add throws on a
							// repeated key.
							htOHLA.Add(callaza_FZGS_dtIOHLAInfo.Rows[i]["U_CALLAZA_OHLA"].ToString(), callaza_FZGS_dtIOHLAInfo.Rows[i]);
						}

						// Only the DataTable is changed during this loop, not the hashtable being
						// iterated. Headers whose id is not in this message's list are removed,
						// and the match is exact string equality with the matrix's Col1 values.
						foreach (DictionaryEntry de in htOHLA)
						{
							if (!a_alOHLA.Contains(de.Key))
							{
								callaza_FZGS_dtIOHLAInfo.Rows.Remove((DataRow)de.Value);
							}
						}

						//prepisat
						callaza_FZGS_sPocetHlaseni = callaza_FZGS_dtIOHLAInfo.Rows.Count.ToString();
					}															 
				}
				else
				{
					// When no unit id is found, callaza_FZGS_dtIOHLAInfo keeps its earlier value.
					callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ZistiIDHlaseni_01");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		//zistit informacie ktore su ohladom spravy
		private void CALLAZA_m_ZistiINFO()
		{
			DataTable dtData = null;

			try
			{
				// Calls CALLAZA_m_SetCultureInfoUS before reading the numbers, as
				// CALLAZA_m_DataManipulation also does.
				CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

				string sSelect = callaza_i_sSelectZistiINFO.Replace("callaza_parameter(U_CALLAZA_OSJ)", m_EscapeSql(callaza_FZGS_sIDSJ));
				dtData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);

				if (dtData != null && dtData.Rows.Count > 0)
				{
					// If the query returns no row, the three fields keep their earlier values,
					// which are empty strings on a new form.
					callaza_FZGS_sMaxIDSprav = dtData.Rows[0]["maxIDspr"].ToString();
					callaza_FZGS_sMaxCisloSprav = dtData.Rows[0]["maxCISS"].ToString();
					callaza_FZGS_sVerziaAddon = dtData.Rows[0]["ver"].ToString();
				}

				// The envelope name is "AA" plus the next message number, padded to five
				// characters by CALLAZA_m_DoplnNaPocetZnakov. For example, maxCISS 41 gives 42.
				// The stored maximum is not changed here; CALLAZA_m_DataManipulation computes the
				// same 42 again.
				int iMaxCisloSpr = CALLAZA_m_ParseInt(callaza_FZGS_sMaxCisloSprav) + 1;
				callaza_FZGS_sNazovSpravy = "AA" + CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(iMaxCisloSpr.ToString(), 5);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtData);
			}
		}

		//sablona pre vytvorenie DataRow pre tabulky v DataSet (dvorce ktore budu skopirovane do DataSetu nizsie v kode)
		private void CALLAZA_m_VytvorStrukturuXML()
		{
			try
			{
				// A new DataSet per message means its tables come only from the XSD read below and
				// start without rows.
				callaza_FZGS_dsDataOut = new DataSet();

				// "2" loads instat62_new.xsd and "1" loads instat62.xsd; any other value loads
				// intrastatSprava.xsd. Only the value "0" switches on the branches written for
				// intrastatSprava elsewhere in this class.
				switch (_sSchema)
				{
					case "2":
						callaza_FZGS_dsDataOut.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "instat62_new.xsd");
						break;

                    case "1":
                        callaza_FZGS_dsDataOut.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "instat62.xsd");
                        break;

                    default:
                        callaza_FZGS_dsDataOut.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "intrastatSprava.xsd");
						break;
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		//naplnenie hladiciek v trieme Envelope
		private void CALLAZA_m_NaplnHlavickuSpravy()
		{
			try
			{
				DataRow drRow;

				// The two branches differ only in the software text and in schema "2" writing
				// organizationUnit solely for a "PSI" party type.
				if (_sSchema == "2")
				{
					//Envelope fields
					drRow = callaza_FZGS_dsDataOut.Tables["Envelope"].NewRow();
					drRow["envelopeId"] = callaza_FZGS_sNazovSpravy;
					drRow["softwareUsed"] = "SW=SAP BO Add-on QUAMEZO/INTRASTAT; v" + callaza_FZGS_sVerziaAddon;
					drRow["numberOfDeclarations"] = callaza_FZGS_sPocetHlaseni;
					callaza_FZGS_dsDataOut.Tables["Envelope"].Rows.Add(drRow);


					//PartyEnv fields
					drRow = callaza_FZGS_dsDataOut.Tables["PartyEnv"].NewRow();
					// The sender data comes from the first remaining header row, so at least one
					// header must be left after filtering or this indexing throws.
					drRow["partyId"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyID"].ToString();
					if (callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyType"].ToString() == "PSI")
					{
						drRow["organizationUnit"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["OrganizationUnit"].ToString();
					}
					drRow["partyName"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyName"].ToString();
					drRow["partyType"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyType"].ToString();
					drRow["partyRole"] = "sender";
					callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows.Add(drRow);							
					// SetParentRow ties the child to its parent through the relation defined in
					// the loaded schema, which places it under that parent in the DataSet's XML.
					callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows[0].SetParentRow(callaza_FZGS_dsDataOut.Tables["Envelope"].Rows[0]);	//nastav child row

					//AddressPartyEnv fields
					drRow = callaza_FZGS_dsDataOut.Tables["AddressPartyEnv"].NewRow();
					drRow["streetName"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["StreetName"].ToString();
					drRow["postalCode"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["PostalCode"].ToString();
					drRow["cityName"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["CityName"].ToString();
					callaza_FZGS_dsDataOut.Tables["AddressPartyEnv"].Rows.Add(drRow);
					callaza_FZGS_dsDataOut.Tables["AddressPartyEnv"].Rows[0].SetParentRow(callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows[0]);	//nastav child row

					//DateTime fields
					drRow = callaza_FZGS_dsDataOut.Tables["DateTime"].NewRow();
					// Date and time come from the local clock at generation time.
					drRow["date"] = DateTime.Now.ToString("yyyy-MM-dd");
					drRow["time"] = DateTime.Now.ToString("HH:mm:ss");
					callaza_FZGS_dsDataOut.Tables["DateTime"].Rows.Add(drRow);
					callaza_FZGS_dsDataOut.Tables["DateTime"].Rows[0].SetParentRow(callaza_FZGS_dsDataOut.Tables["Envelope"].Rows[0]);	//nastav child row
				}
				else
				{
					//Envelope fields
					drRow = callaza_FZGS_dsDataOut.Tables["Envelope"].NewRow();
					drRow["envelopeId"] = callaza_FZGS_sNazovSpravy;
					drRow["softwareUsed"] = "SW=SAP BO AddOn Intrastat, ver. " + callaza_FZGS_sVerziaAddon;
					drRow["numberOfDeclarations"] = callaza_FZGS_sPocetHlaseni;
					callaza_FZGS_dsDataOut.Tables["Envelope"].Rows.Add(drRow);
			
					//PartyEnv fields
					drRow = callaza_FZGS_dsDataOut.Tables["PartyEnv"].NewRow();
					drRow["partyId"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyID"].ToString();
					drRow["organizationUnit"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["OrganizationUnit"].ToString();
					drRow["partyName"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyName"].ToString();
					drRow["partyType"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["PartyType"].ToString();
					drRow["partyRole"] = "sender";
					callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows.Add(drRow);							
					callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows[0].SetParentRow(callaza_FZGS_dsDataOut.Tables["Envelope"].Rows[0]);	//nastav child row

					//AddressPartyEnv fields
					drRow = callaza_FZGS_dsDataOut.Tables["AddressPartyEnv"].NewRow();
					drRow["streetName"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["StreetName"].ToString();
					drRow["postalCode"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["PostalCode"].ToString();
					drRow["cityName"] = callaza_FZGS_dtIOHLAInfo.Rows[0]["CityName"].ToString();
					callaza_FZGS_dsDataOut.Tables["AddressPartyEnv"].Rows.Add(drRow);
					callaza_FZGS_dsDataOut.Tables["AddressPartyEnv"].Rows[0].SetParentRow(callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows[0]);	//nastav child row

					//DateTime fields
					drRow = callaza_FZGS_dsDataOut.Tables["DateTime"].NewRow();
					drRow["date"] = DateTime.Now.ToString("yyyy-MM-dd");
					drRow["time"] = DateTime.Now.ToString("HH:mm:ss");
					callaza_FZGS_dsDataOut.Tables["DateTime"].Rows.Add(drRow);
					callaza_FZGS_dsDataOut.Tables["DateTime"].Rows[0].SetParentRow(callaza_FZGS_dsDataOut.Tables["Envelope"].Rows[0]);	//nastav child row				
				}	
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		//naplnat dataset, ktory sa bude nasledne zapisovat do XML
		private void CALLAZA_m_OpakujPreKazdeHlasenie()
		{
			try
			{
				string sMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OpakujPreKazdeHlasenie_01");

				// Row i of callaza_FZGS_dtIOHLAInfo is the i-th declaration of this message; the
				// status bar shows its 1-based number.
				for (int i = 0; i < CALLAZA_m_ParseInt(callaza_FZGS_sPocetHlaseni); i++)
				{
					CALLAZA_p_SboApplication.StatusBar.SetText(sMessage + (i + 1), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

					CALLAZA_m_NaplnHlavickuHlasenia(i);

					// A declaration without items gets a placeholder item. For schema "0" the
					// counter is raised first, because the placeholder's CN8 and other rows are
					// linked by index callaza_FZGS_iPorCisPol - 1.
					if(CALLAZA_m_NajdiPolozkyHlasenia(i) == 0)
					{
						//hlavickove hlasenie nema polozky						
						//iba pre schemu intrastatSprava
						if (_sSchema == "0")
						{
							callaza_FZGS_iPorCisPol++;
						}
						CALLAZA_m_NaplnPrazdnuPolozkuHlasenia();
					}
					else
					{
						CALLAZA_m_OpakujPreKazduPolozkuHlasenia(i);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}


		//***********************************
		//PROCEDURY ZO ZACIATKU DataSet

		//naplnit atributy v uzle Declaration, Party, Address, ContactPerson a Function v DataSetu
		private void CALLAZA_m_NaplnHlavickuHlasenia(int callaza_a_iRow)
		{
			DataTable dtData = null;

			try
			{
				string sSelect = "";

				DataRow drRow;
				if (_sSchema == "2")
				{
					//Declaration fields
					drRow = callaza_FZGS_dsDataOut.Tables["Declaration"].NewRow();
					// Fills one Declaration row per header; referencePeriod joins U_CALLAZA_ROK
					// and U_CALLAZA_MES with "-".
					drRow["declarationId"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_CISH"];
					drRow["referencePeriod"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_ROK"] + "-" + callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MES"];
					drRow["PSIId"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PartyID"];
					drRow["organizationUnit"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["OrganizationUnit"];
					drRow["declarationTypeCode"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_ZJED"];
					drRow["flowCode"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_TOK"];
					drRow["currencyCode"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_LC"];

					//ak je funkcny kod M alebo O tak sa vyplnaju nasledujuce polozky
					string sFC = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FC"].ToString(); //zistit funkcny kod
					// In schema "2", line totals are written only for function code "M" or "O";
					// the other schema writes them for every declaration.
					if (sFC == "M" || sFC == "O")
					{
						drRow["totalNumberLines"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_POCP"];	//celkovo poloziek v hlasenni

						//najst aky je sucet poloziek bez ZJED a s ZJED ak to je DC ktore nie je kumulovane
						int iPocet1 = 0;
						int iPocet2 = 0;

						sSelect = callaza_i_sSelectPocPolKum.Replace("callaza_parameter(U_CALLAZA_OHLA)", m_EscapeSql(callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OHLA"].ToString()));
						dtData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
						if (dtData != null && dtData.Rows.Count > 0)
						{
							iPocet1 = CALLAZA_m_ParseInt(dtData.Rows[0]["pocet1"].ToString());
							iPocet2 = CALLAZA_m_ParseInt(dtData.Rows[0]["pocet2"].ToString());
						}

						// The detailed line count is pocet1 plus pocet2 from the same query row;
						// missing values from an empty result leave both at 0.
						iPocet1 = iPocet1 + iPocet2;

						callaza_FZGS_sPocetPoloziekPredKumulaciou = iPocet1.ToString();
						drRow["totalNumberDetailedLines"] = callaza_FZGS_sPocetPoloziekPredKumulaciou;
					}
						
					callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Add(drRow);
					// Each new Declaration is the last row of its table and is attached to the
					// single Envelope row.
					callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Envelope"].Rows[0]);	//nastav child row


					//PartyDecl fields
					drRow = callaza_FZGS_dsDataOut.Tables["PartyDecl"].NewRow();
					drRow["partyId"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PartyID"];
					drRow["organizationUnit"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["OrganizationUnit"];
					drRow["partyName"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PartyName"];
					// Both attributes are the constant "PSI" for every declaration party;
					// CALLAZA_m_VytvorXMLSubor reads them from row 0 when writing every Party
					// element.
					drRow["partyType"] = "PSI";
					drRow["partyRole"] = "PSI";
					callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Add(drRow);
					callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1]);	//nastav child row

					//AddressPartyDecl fields
					drRow = callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].NewRow();
					drRow["streetName"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["StreetName"];
					drRow["postalCode"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PostalCode"];
					drRow["cityName"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["CityName"];
					callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].Rows.Add(drRow);
					callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].Rows[callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Count - 1]);	//nastav child row


					//ContactPerson fields
					drRow = callaza_FZGS_dsDataOut.Tables["ContactPerson"].NewRow();
					// The contact name is the first and last name joined by one space.
					drRow["contactPersonName"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MENO"] + " " + callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_PRIE"];
					callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows.Add(drRow);
					callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows[callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Count - 1]);	//nastav child row

					//AddressContactPerson fields
					drRow = callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].NewRow();
					// Street, postal code and town are packed into a single streetName value as
					// "street, code town".
					drRow["streetName"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_UL"] + ", " + callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_PSC"] + " " + callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OBEC"];
					// The landline number is used when present; otherwise the mobile number fills
					// phoneNumber.
					if (callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_TEL"].ToString() != "")
					{
						drRow["phoneNumber"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_TEL"];
					}
					else
					{
						drRow["phoneNumber"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MOB"];
					}					
					drRow["faxNumber"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FAX"];
					drRow["e-mail"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MAIL"];
					callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].Rows.Add(drRow);
					callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].Rows[callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows[callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows.Count - 1]);	//nastav child row

					//Function fields
					drRow = callaza_FZGS_dsDataOut.Tables["Function"].NewRow();
					drRow["functionCode"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FC"];

					// In schema "2", previousDeclarationId is set only for codes "M" and "D" and
					// is left unset otherwise. The other branch writes an empty string instead.
					if (sFC == "M" || sFC == "D")
					{
						drRow["previousDeclarationId"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OPR"];
					}	
					
					callaza_FZGS_dsDataOut.Tables["Function"].Rows.Add(drRow);
					callaza_FZGS_dsDataOut.Tables["Function"].Rows[callaza_FZGS_dsDataOut.Tables["Function"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1]);	//nastav child row

				}
				else
				{
					//Declaration fields
					drRow = callaza_FZGS_dsDataOut.Tables["Declaration"].NewRow();
					// The non-"2" schemas use renamed columns such as PSIorganizationUnit,
					// partyId1 and streetName1. CALLAZA_m_VytvorXMLSubor maps them back to the
					// plain element names when writing.
					drRow["declarationId"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_CISH"];
					drRow["referencePeriod"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_ROK"] + "-" + callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MES"];
					drRow["PSIId"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PartyID"];
					drRow["PSIorganizationUnit"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["OrganizationUnit"];
					drRow["declarationTypeCode"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_ZJED"];
					drRow["flowCode"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_TOK"];
					drRow["currencyCode"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_LC"];
					drRow["totalNumberLines"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_POCP"];

					//najst aky je sucet poloziek bez ZJED a s ZJED ak to je DC
					int iPocet1 = 0;
					int iPocet2 = 0;

					sSelect = callaza_i_sSelectPocPolKum.Replace("callaza_parameter(U_CALLAZA_OHLA)", m_EscapeSql(callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OHLA"].ToString()));
					dtData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
					if (dtData != null && dtData.Rows.Count > 0)
					{
						iPocet1 = CALLAZA_m_ParseInt(dtData.Rows[0]["pocet1"].ToString());
						iPocet2 = CALLAZA_m_ParseInt(dtData.Rows[0]["pocet2"].ToString());
					}

					iPocet1 = iPocet1 + iPocet2;

					callaza_FZGS_sPocetPoloziekPredKumulaciou = iPocet1.ToString();
					drRow["totalNumberDetailedLines"] = callaza_FZGS_sPocetPoloziekPredKumulaciou;
						
					callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Add(drRow);
					callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Envelope"].Rows[0]);	//nastav child row


					//PartyDecl fields
					drRow = callaza_FZGS_dsDataOut.Tables["PartyDecl"].NewRow();
					drRow["partyId1"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PartyID"];
					drRow["organizationUnit1"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["OrganizationUnit"];
					drRow["partyName1"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PartyName"];
					drRow["partyType"] = "PSI";
					drRow["partyRole"] = "PSI";
					callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Add(drRow);
					callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1]);	//nastav child row

					//AddressPartyDecl fields
					drRow = callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].NewRow();
					drRow["streetName1"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["StreetName"];
					drRow["postalCode1"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["PostalCode"];
					drRow["cityName1"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["CityName"];
					callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].Rows.Add(drRow);
					callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].Rows[callaza_FZGS_dsDataOut.Tables["AddressPartyDecl"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Count - 1]);	//nastav child row


					//ContactPerson fields
					drRow = callaza_FZGS_dsDataOut.Tables["ContactPerson"].NewRow();
					drRow["contactPersonName"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MENO"] + " " + callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_PRIE"];
					callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows.Add(drRow);
					callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows[callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows.Count - 1]);	//nastav child row

					//AddressContactPerson fields
					drRow = callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].NewRow();
					drRow["streetName2"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_UL"] + ", " + callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_PSC"] + " " + callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OBEC"];
					if (callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_TEL"].ToString() != "")
					{
						drRow["phoneNumber"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_TEL"];
					}
					else
					{
						drRow["phoneNumber"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MOB"];
					}	

					drRow["faxNumber"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FAX"];
					drRow["e-mail"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_MAIL"];
					callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].Rows.Add(drRow);
					callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].Rows[callaza_FZGS_dsDataOut.Tables["AddressContactPerson"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows[callaza_FZGS_dsDataOut.Tables["ContactPerson"].Rows.Count - 1]);	//nastav childrow

					//Function fields
					drRow = callaza_FZGS_dsDataOut.Tables["Function"].NewRow();
					drRow["functionCode"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FC"];

					if (callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FC"].ToString() == "D" ||
						callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_FC"].ToString() == "M")
					{
						drRow["previousDeclarationId"] = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OPR"];
					}
					else
					{
						drRow["previousDeclarationId"] = "";
					}
					callaza_FZGS_dsDataOut.Tables["Function"].Rows.Add(drRow);
					callaza_FZGS_dsDataOut.Tables["Function"].Rows[callaza_FZGS_dsDataOut.Tables["Function"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1]);	//nastav childrow
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtData);
			}
		}

		//ziskat pocet poloziek v hlaseni
		private int CALLAZA_m_NajdiPolozkyHlasenia(int callaza_a_iRow)
		{
			int iReturnValue = 0;

			try
			{
				//ziskat pocet poloziek
				string sSelect = callaza_i_sSelectPocPol.Replace("callaza_parameter(U_CALLAZA_OHLA)", m_EscapeSql(callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OHLA"].ToString()));
				// Used by both the XML and the CSV path; the count decides between a placeholder
				// item and the item loop.
				iReturnValue = CALLAZA_p_Bussiness.CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect));
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return iReturnValue;
		}

		//ak nenajdem polozky hlasenia, tak vytvorim prazdnu polozku aby bola splnena XML schema
		private void CALLAZA_m_NaplnPrazdnuPolozkuHlasenia()
		{
			try
			{
				DataRow drRow;

				// Only intrastatSprava needs a placeholder; the other schemas get no Item row for
				// an item-less declaration.
				if (_sSchema == "0") //iba ak je to schema pre intrastatSprava.xsd
				{
					//Item fields
					drRow = callaza_FZGS_dsDataOut.Tables["Item"].NewRow();
					drRow["itemNumber"] = "";
					drRow["goodsDescription"] = "";
					drRow["MSConsDestCode"] = "";
					drRow["invoicedAmount"] = "";
					drRow["regionCode"] = "";
					drRow["netMass"] = "";
					drRow["countryOfOriginCode"] = "";
					drRow["modeOfTransportCode"] = "";
					drRow["quantityInSU"] = "";
					callaza_FZGS_dsDataOut.Tables["Item"].Rows.Add(drRow);
					callaza_FZGS_dsDataOut.Tables["Item"].Rows[callaza_FZGS_dsDataOut.Tables["Item"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1]);

					//CN8 fields
					drRow = callaza_FZGS_dsDataOut.Tables["CN8"].NewRow();
					drRow["CN8Code"] = "";
					drRow["SUCode"] = "";
					callaza_FZGS_dsDataOut.Tables["CN8"].Rows.Add(drRow);
					// CN8, NatureOfTransaction and DeliveryTerms are linked by the counter, not by
					// Rows.Count. This relies on callaza_FZGS_iPorCisPol equalling the number of
					// Item rows; for the third item, index 2 is used in all four tables.
					callaza_FZGS_dsDataOut.Tables["CN8"].Rows[callaza_FZGS_iPorCisPol - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Item"].Rows[callaza_FZGS_iPorCisPol - 1]);


					//NatureOfTransaction fields
					drRow = callaza_FZGS_dsDataOut.Tables["NatureOfTransaction"].NewRow();
					drRow["natureOfTransactionACode"] = "";
					drRow["natureOfTransactionBCode"] = "";
					callaza_FZGS_dsDataOut.Tables["NatureOfTransaction"].Rows.Add(drRow);
					callaza_FZGS_dsDataOut.Tables["NatureOfTransaction"].Rows[callaza_FZGS_iPorCisPol - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Item"].Rows[callaza_FZGS_iPorCisPol - 1]);

					//DeliveryTerms fields
					drRow = callaza_FZGS_dsDataOut.Tables["DeliveryTerms"].NewRow();
					drRow["TODCode"] = "";
					callaza_FZGS_dsDataOut.Tables["DeliveryTerms"].Rows.Add(drRow);
					callaza_FZGS_dsDataOut.Tables["DeliveryTerms"].Rows[callaza_FZGS_iPorCisPol - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Item"].Rows[callaza_FZGS_iPorCisPol - 1]);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		//ziskat vsetky riadky v uzle Item
		private void CALLAZA_m_OpakujPreKazduPolozkuHlasenia(int callaza_a_iRow)
		{
			try
			{
				string sSelect = callaza_i_sSelectPol.Replace("callaza_parameter(U_CALLAZA_OHLA)", m_EscapeSql(callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRow]["U_CALLAZA_OHLA"].ToString()));

				// The item rows stay in callaza_FZGS_dtIOHLA1 and are read by
				// CALLAZA_m_NaplnPolozkuHlasenia. The counter is not reset per declaration, so it
				// numbers items across the whole message.
				callaza_FZGS_dtIOHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
					
				int iPolCount = callaza_FZGS_dtIOHLA1.Rows.Count;
				for (int i = 0; i < iPolCount; i++)
				{
					callaza_FZGS_iPorCisPol++;
					CALLAZA_m_NaplnPolozkuHlasenia(i, callaza_a_iRow);
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		//naplnit atributy v uzle Item, CN8, NatureOfTransaction a DeliveryTerms v DataSetu
		private void CALLAZA_m_NaplnPolozkuHlasenia(int callaza_a_iRow, int callaza_a_iRowIOHLA)
		{
			try
			{
				bool bDEL = false;
				// bDEL marks an item flagged U_CALLAZA_DEL "Y" in a correction ("M") declaration
				// under schema "2"; its amounts are zeroed further down.
				if (_sSchema == "2" &&
					callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_FC"].ToString() == "M" &&
					callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DEL"].ToString() == "Y")
				{
					bDEL = true;
				}

				// In this XML path a TD value of "ZV" marks the item whose descriptive fields are
				// cleared below; the CSV path tests for "MZ" instead.
				bool bSP = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_TD"].ToString() == "ZV";

				//Item fields
				DataRow drRow = callaza_FZGS_dsDataOut.Tables["Item"].NewRow();
				drRow["itemNumber"] = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_CISR"];
				drRow["goodsDescription"] = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DSC"];
				drRow["MSConsDestCode"] = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_CLST"];

				decimal dZaokruhleneCislo;
				if (callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_LC"].ToString() == "EUR")
				{
					// EUR amounts are rounded up with CALLAZA_m_ZaokruhliNaCeleHore and other
					// currencies rounded down. In both cases the result is then raised to at least
					// 1, so an amount that rounds to 0 is written as 1.
					dZaokruhleneCislo = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliNaCeleHore(CALLAZA_m_ParseDecimal(callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_SUMS"].ToString()));
				}
				else
				{
					//ak sa jedna o ine ako EUR pouzije sa "otupeni"
					dZaokruhleneCislo = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliNaCeleDole(CALLAZA_m_ParseDecimal(callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_SUMS"].ToString()));
				}

				if (dZaokruhleneCislo < 1)
				{
					dZaokruhleneCislo = 1;
				}

				drRow["invoicedAmount"] = dZaokruhleneCislo;

				// Both an empty region and "-" are written as an empty regionCode.
				if (callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_REG"].ToString() == "" ||
					callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_REG"].ToString() == "-")
				{
					drRow["regionCode"] = "";
				}
				else
				{
					drRow["regionCode"] = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_REG"];
				}
						

				// Net mass below 1 is written as 1; larger values are rounded to whole units by
				// CALLAZA_m_ZaokruhliMatematicky.
				if (CALLAZA_m_ParseDecimal(callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_HMOT"].ToString()) < 1)
				{
					drRow["netMass"] = 1;
				}
				else
				{
					drRow["netMass"] = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(CALLAZA_m_ParseDecimal(callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_HMOT"].ToString()), 0);
				}

				// Country of origin is written for flow "A" in any year and for flow "D" only when
				// the period year is above 2021. int.Parse throws if callaza_i_sRok is not a
				// number.
				if (callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_TOK"].ToString() == "A" ||
					(callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_TOK"].ToString() == "D" && int.Parse(callaza_i_sRok) > 2021))
				{
					drRow["countryOfOriginCode"] = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_KPOV"];
				}
				else
				{
					drRow["countryOfOriginCode"] = "";
				}

				// partnerId is added only for flow "D" under schema "2" with a year above 2020. An
				// empty U_CALLAZA_IDOP is replaced by the fixed literal.
				if (callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_TOK"].ToString() == "D" &&
					_sSchema == "2" && 
					int.Parse(callaza_i_sRok) > 2020)
				{
					if (callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_IDOP"].ToString() != "")
					{
						drRow["partnerId"] = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_IDOP"];
					}
					else
					{
						drRow["partnerId"] = "QV999999999999";
					}
				}

				drRow["modeOfTransportCode"] = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DOPR"];

				// quantityInSU is set only for a real unit (not empty, "-" or "ZZZ") and not for a
				// bDEL item. It is rounded up and kept at least 1; otherwise the column stays
				// unset.
				if (callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "" &&
					callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "-" &&
					callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "ZZZ" && 
					!bDEL) //ak sa nejedna o odoslane dodavky
				{
					dZaokruhleneCislo = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliNaCeleHore(CALLAZA_m_ParseDecimal(callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MNOZ"].ToString()));
					if (dZaokruhleneCislo < 1)
					{
						dZaokruhleneCislo = 1;
					}

					drRow["quantityInSU"] = dZaokruhleneCislo;
				}

				//ak sa jedna o odoslane dodavky tak si zde prepisem par. polozky a zahodim ich
				if (bDEL)
				{
					// Runs after the normal values are set, so a bDEL item always leaves with zero
					// amount and mass and an empty partner id.
					drRow["invoicedAmount"] = 0;
					drRow["netMass"] = 0;
					drRow["partnerId"] = "";
				}

				//ak sa jedna o vratenie tak prepisem     (nacitaju sa v selecte!!!)
				if (bSP)
				{
					// These overrides come last, so they win over every value set above for the
					// same columns.
					drRow["goodsDescription"] = "";
					drRow["regionCode"] = "";
					drRow["netMass"] = 0;
					drRow["countryOfOriginCode"] = "";
					drRow["modeOfTransportCode"] = "";
					drRow["quantityInSU"] = 0;
				}

				callaza_FZGS_dsDataOut.Tables["Item"].Rows.Add(drRow);
				callaza_FZGS_dsDataOut.Tables["Item"].Rows[callaza_FZGS_dsDataOut.Tables["Item"].Rows.Count - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Declaration"].Rows[callaza_FZGS_dsDataOut.Tables["Declaration"].Rows.Count - 1]);


				//CN8 fields
				drRow = callaza_FZGS_dsDataOut.Tables["CN8"].NewRow();

				//skratit kod ak je dlhsi ako 8 znakov
				string sCN8 = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_KOD"].ToString();
				int iCN8Dlzka = sCN8.Length;
				if (iCN8Dlzka > 8)
				{
					// Keeps the first eight characters; a ten-character code such as 8471300000
					// becomes 84713000.
					sCN8 = sCN8.Remove(8, iCN8Dlzka - 8);	
				}

				drRow["CN8Code"] = sCN8;

				if (callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "" &&
					callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "-" &&
					callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "ZZZ")
				{
					// The unit code uses the same valid-unit rule as quantityInSU, but is blanked
					// for a bSP item.
					drRow["SUCode"] = bSP ? "" : callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"];
				}
				else
				{
					drRow["SUCode"] = "";
				}
				
				callaza_FZGS_dsDataOut.Tables["CN8"].Rows.Add(drRow);
				callaza_FZGS_dsDataOut.Tables["CN8"].Rows[callaza_FZGS_iPorCisPol - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Item"].Rows[callaza_FZGS_iPorCisPol - 1]);


				//NatureOfTransaction fields
				drRow = callaza_FZGS_dsDataOut.Tables["NatureOfTransaction"].NewRow();
				drRow["natureOfTransactionACode"] = bSP ? "" : callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DOA"];
				drRow["natureOfTransactionBCode"] = bSP ? "" : callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DOB"];
				callaza_FZGS_dsDataOut.Tables["NatureOfTransaction"].Rows.Add(drRow);
				callaza_FZGS_dsDataOut.Tables["NatureOfTransaction"].Rows[callaza_FZGS_iPorCisPol - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Item"].Rows[callaza_FZGS_iPorCisPol - 1]);

			
				//DeliveryTerms fields
				drRow = callaza_FZGS_dsDataOut.Tables["DeliveryTerms"].NewRow();
				drRow["TODCode"] = bSP ? "" : callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DP"];
				callaza_FZGS_dsDataOut.Tables["DeliveryTerms"].Rows.Add(drRow);
				callaza_FZGS_dsDataOut.Tables["DeliveryTerms"].Rows[callaza_FZGS_iPorCisPol - 1].SetParentRow(callaza_FZGS_dsDataOut.Tables["Item"].Rows[callaza_FZGS_iPorCisPol - 1]);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}


			//***********************************
			//PROCEDURY PO TVORENI DataSetu ZAPISATELNEHO DO XML

			//zapisat spravu a prepojit na nu hlasenia
			private void CALLAZA_m_DataManipulation()
			{
				try
				{
					CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

					//zvysit poradove cislo o 1 aby bolo toto v novej sprave o 1 vyssie ako bolo v MAX-CISS
					int iMaxCisloSpr = CALLAZA_m_ParseInt(callaza_FZGS_sMaxCisloSprav) + 1;
					// The incremented number replaces the stored maximum in padded form. The file
					// name and the U_CALLAZA_CISS field both use this value, which matches the
					// number in the envelope name.
					callaza_FZGS_sMaxCisloSprav = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(iMaxCisloSpr.ToString(), 5);

					//naplnit Userform
					string sLogCode = "";

					// Creates the message record from the form's items and additive values. The
					// new record's code is returned through sLogCode and becomes the id exposed by
					// CALLAZA_p_IdOSPR.
					CALLAZA_RecordResult clsRecResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, out sLogCode, CALLAZA_p_Items, CALLAZA_p_AdditiveValues);

					if (!clsRecResult.CALLAZA_p_IsError)
					{
						callaza_FZGS_iMaxIDSprav = CALLAZA_m_ParseInt(sLogCode);

						// The additive values are cleared and refilled because the same collection
						// carried the insert's values and is reused for each update below.
						CALLAZA_p_AdditiveValues.Clear();
						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CISS", callaza_i_sUserTableName, "U_CALLAZA_CISS", iMaxCisloSpr.ToString());
						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_NAZS", callaza_i_sUserTableName, "U_CALLAZA_NAZS", callaza_FZGS_sNazovSpravy);
						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_DATE", callaza_i_sUserTableName, "U_CALLAZA_DATE", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL("-"));
						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_TIME", callaza_i_sUserTableName, "U_CALLAZA_TIME", CALLAZA_p_Bussiness.CALLAZA_m_GetTime(true));
						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_VER", callaza_i_sUserTableName, "U_CALLAZA_VER", "SAP BO AddOn Intrastat, ver." + callaza_FZGS_sVerziaAddon);

						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_POCH", callaza_i_sUserTableName, "U_CALLAZA_POCH", callaza_FZGS_sPocetHlaseni);
						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_USER", callaza_i_sUserTableName, "U_CALLAZA_USER", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);

						clsRecResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, sLogCode, CALLAZA_p_Items.CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);

						if (clsRecResult.CALLAZA_p_IsError)
						{
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRecResult.CALLAZA_p_ErrorDescription);
						}
						else
						{
							//UPDATE IOHLA
							string sLogCodeIOHLA;
							// The loop covers the callaza_FZGS_sPocetHlaseni rows in
							// callaza_FZGS_dtIOHLAInfo, the same filtered rows that were exported.
							for (int i = 0; i < CALLAZA_m_ParseInt(callaza_FZGS_sPocetHlaseni); i++)
							{
								CALLAZA_p_AdditiveValues.Clear();
								CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_OSPR", callaza_i_sUserTableNameFK, "U_CALLAZA_OSPR", callaza_FZGS_iMaxIDSprav.ToString());
								CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_STAV", callaza_i_sUserTableNameFK, "U_CALLAZA_STAV", "O");

								sLogCodeIOHLA = callaza_FZGS_dtIOHLAInfo.Rows[i]["U_CALLAZA_OHLA"].ToString();

								clsRecResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameFK, sLogCodeIOHLA, CALLAZA_p_Items.CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);

								if (clsRecResult.CALLAZA_p_IsError)
								{
									CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRecResult.CALLAZA_p_ErrorDescription);
								}
							}
						}
					}
					else
					{
						// On an insert error only the message is shown; the caller still goes on
						// to write the export file.
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRecResult.CALLAZA_p_ErrorDescription);
					}
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}

			//vytvorit xml subor na disku
			private bool CALLAZA_m_VytvorXMLSubor()
			{
				bool bReturnValue = true;

				try
				{
					//FileName = rok-mesiac-den_cas_cislo.xml
					callaza_FZGS_sFileName = callaza_i_sRok + "-" + callaza_i_sMes + "-" + DateTime.Now.ToString("dd_HHmmss") + "_" + callaza_FZGS_sMaxCisloSprav + ".xml";

					//ak neexistuje folder s mesiacom a rokom v ktorom sa ma ulozit, tak to vytvorim
					string sChildDir = callaza_i_sRok + "-" + callaza_i_sMes;
					// Files are grouped in a "year-month" subfolder under _sDir, which is created
					// on first use.
					if (!Directory.Exists(_sDir + "\\" + sChildDir))
					{
						Directory.CreateDirectory(_sDir + "\\" + sChildDir);
					}

					callaza_FZGS_sExportFileName = _sDir+ "\\" + sChildDir + "\\" + callaza_FZGS_sFileName;

					//ulozit XML subor
					XmlNamespaceManager oNameSpaceManage = new XmlNamespaceManager(new NameTable());
					XmlParserContext oParserContext = new XmlParserContext(null, oNameSpaceManage, null, XmlSpace.None);

					// The DataSet's XML is read back as a fragment and copied node by node, so
					// element names can be changed and the DataSet's own root element dropped.
					XmlTextReader oReader = new XmlTextReader(callaza_FZGS_dsDataOut.GetXml(), XmlNodeType.Element, oParserContext);
					// The writer encodes the file as ISO-8859-2, and the XML declaration from
					// WriteStartDocument names that encoding.
					XmlTextWriter oWriter = new XmlTextWriter(callaza_FZGS_sExportFileName, Encoding.GetEncoding("ISO-8859-2"));
						
					oWriter.Namespaces = true;
					oWriter.WriteStartDocument();
					oWriter.WriteRaw("\r\n");

					while (oReader.Read())
					{
						switch (oReader.NodeType)
						{
							case XmlNodeType.Element:
								// Elements named after the DataSet root ("Untitled-schema", and
								// "NewDataSet" or "tabForm" in any case) are skipped both here and
								// at their end tags, so only their content is written.
								if (oReader.Name != "Untitled-schema" && oReader.Name.ToLower() != "newdataset" && oReader.Name.ToLower() != "tabform")
								{
									switch (oReader.Name)
									{
										case "Envelope":
											// For schemas other than "0", the Envelope is wrapped
											// in an INSTAT element carrying the
											// xsi:noNamespaceSchemaLocation attribute.
											if (_sSchema != "0")
											{
												//napisat hlavicku a nastavenie obvalky instat XML
												oWriter.WriteStartElement("INSTAT");
												oWriter.WriteAttributeString("xsi", "noNamespaceSchemaLocation", "http://www.w3.org/2001/XMLSchema-instance", "instat62.xsd");
												oWriter.WriteStartElement(oReader.Name);
											}
											else
											{
												oWriter.WriteStartElement(oReader.Name);
											}
											break;

										case "INSTAT":
											oWriter.WriteStartElement(oReader.Name);
											oWriter.WriteAttributeString("xsi", "noNamespaceSchemaLocation", "http://www.w3.org/2001/XMLSchema-instance", "instat62.xsd");
											break;

										case "Party":
											oWriter.WriteStartElement("Party");
											// Every Party, PartyEnv and PartyDecl element takes
											// its two attributes from row 0 of its table, so all
											// elements of one kind get the same values.
											oWriter.WriteAttributeString("partyType", callaza_FZGS_dsDataOut.Tables["Party"].Rows[0]["partyType"].ToString());
											oWriter.WriteAttributeString("partyRole", callaza_FZGS_dsDataOut.Tables["Party"].Rows[0]["partyRole"].ToString());
											break;

										case "PartyEnv":
											oWriter.WriteStartElement("Party");
											oWriter.WriteAttributeString("partyType", callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows[0]["partyType"].ToString());
											oWriter.WriteAttributeString("partyRole", callaza_FZGS_dsDataOut.Tables["PartyEnv"].Rows[0]["partyRole"].ToString());
											break;

										case "AddressPartyEnv":
											oWriter.WriteStartElement("Address");
											break;

										case "PartyDecl":
											oWriter.WriteStartElement("Party");
											oWriter.WriteAttributeString("partyType", callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[0]["partyType"].ToString());
											oWriter.WriteAttributeString("partyRole", callaza_FZGS_dsDataOut.Tables["PartyDecl"].Rows[0]["partyRole"].ToString());
											break;

										case "AddressPartyDecl":
											oWriter.WriteStartElement("Address");
											break;

										case "AddressContactPerson":
											oWriter.WriteStartElement("Address");
											break;

										//korekcia kvoli odlisnm nazvom stlpcov v prislusnych tabulkach
										case "partyId1":
											oWriter.WriteStartElement("partyId");
											break;
										case "organizationUnit1":
											oWriter.WriteStartElement("organizationUnit");
											break;
										case "PSIorganizationUnit":
											oWriter.WriteStartElement("organizationUnit");
											break;
										case "partyName1":
											oWriter.WriteStartElement("partyName");
											break;
										case "streetName1":
											oWriter.WriteStartElement("streetName");
											break;
										case "postalCode1":
											oWriter.WriteStartElement("postalCode");
											break;
										case "cityName1":
											oWriter.WriteStartElement("cityName");
											break;
										case "streetName2":
											oWriter.WriteStartElement("streetName");
											break;

										default:
											oWriter.WriteStartElement(oReader.Name);
											break;
									}
									
									//ak je isEmpty tak mozem povedat ukoncenie a xml line navyse (nemusi sa to robit ak sa XML bude len validovat ale potom nlide to citat takham)
									if (oReader.IsEmptyElement)
									{
										oWriter.WriteEndElement();
										oWriter.WriteRaw("\r\n");
									}
								}
								break;

							case XmlNodeType.Text:
								// WriteString escapes markup characters in the text value.
								oWriter.WriteString(oReader.Value);
								break;

							case XmlNodeType.EndElement:
								if (oReader.Name != "Untitled-schema" && oReader.Name.ToLower() != "newdataset" && oReader.Name.ToLower() != "tabform")
								{
									// Each closing tag is followed by a line break, giving one
									// element per line in the output.
									oWriter.WriteEndElement();
									oWriter.WriteRaw("\r\n");
								}
								break;
						}
					}	
				
					oWriter.Flush();
					oReader.Close();
					oWriter.Close();
				}
				catch (Exception ex)
				{
					// The catch rethrows, so callers see either true or an exception, never false.
					bReturnValue = false;
					throw ex;
				}

				return bReturnValue;
			}

			//zapsat k nazov subora sprava v xl_sprava a pocet hlaseni v spravach
			private void CALLAZA_m_UpdateZaznamOSprave()
			{
				try
				{
					// The record code is rebuilt from the maxIDspr read in CALLAZA_m_ZistiINFO
					// plus one, padded to eight characters. For example, 118 gives the code for
					// record 119.
					decimal dMaxId = CALLAZA_m_ParseDecimal(callaza_FZGS_sMaxIDSprav) + 1;

					CALLAZA_Record clsRecord = new CALLAZA_Record(CALLAZA_p_AddOn.CALLAZA_p_SboCompany, "CALLAZA_IOSPR");
					clsRecord.CALLAZA_p_Code = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(dMaxId.ToString(), 8);
					// Stores the full path of the written file on the message record.
					clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_SUB", callaza_FZGS_sExportFileName);
					CALLAZA_RecordResult clsRR = clsRecord.CALLAZA_m_Update();
					if (clsRR.CALLAZA_p_IsError)
					{
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRR.CALLAZA_p_ErrorCode + clsRR.CALLAZA_p_ErrorMsg);
					}
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			

		//***********************************
		//PROCEDURY PRE ZACIATOK TVORENIA CSV

			//spustit proces tvorby CSV pre vsetky hlavicky hlasenia (hlasenia musia byt vybrane v ponuke)
			private void CALLAZA_m_GenerateCSV()
			{
				try
				{
					CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "5");

					string sSelect = "";

					// The CSV path writes a single message, so the counter is reset once for all
					// declarations.
					callaza_FZGS_iPorCisPol = 0;
							
					//ziskat id hlaseni
					if (CALLAZA_m_ZistiIDHlaseniCSV())
					{
						//ziskat info
						CALLAZA_m_ZistiINFO();

						//vytvorit strukturu
						CALLAZA_m_VytvorStrukturuCSV();
						

						string sMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OpakujPreKazdeHlasenie_01");
						int iCountCSV = 0;

						// The bound is callaza_FZGS_sPocetHlaseni from CALLAZA_m_TestCount,
						// because the CSV path does not filter or recount the headers. Row i of
						// callaza_FZGS_dtIOHLAInfo must exist for each index.
						for (int i = 0; i < CALLAZA_m_ParseInt(callaza_FZGS_sPocetHlaseni); i++)
						{
							CALLAZA_p_SboApplication.StatusBar.SetText(sMessage + (i + 1), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

							//ziskat pocet poloziek
							iCountCSV = CALLAZA_m_NajdiPolozkyHlasenia(i);
							if(iCountCSV == 0)
							{
								//hlavickove hlasenie nema polozky						
								CALLAZA_m_NaplnPrazdnuPolozkuHlaseniaCSV(i);
							}
							else
							{
								//najdem polozky
								sSelect = callaza_i_sSelectHLA1.Replace("callaza_parameter(U_CALLAZA_OHLA)", m_EscapeSql(callaza_FZGS_dtIOHLAInfo.Rows[i]["U_CALLAZA_OHLA"].ToString()));
								// The CSV items come from a separate template, and at least
								// iCountCSV rows must come back for the loop below.
								callaza_FZGS_dtIOHLA1 = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
					
								for (int j = 0; j < iCountCSV; j++)
								{
									callaza_FZGS_iPorCisPol++;
									CALLAZA_m_NaplnPolozkuHlaseniaCSV(j, i);								
								}
							}
						}
						
						//manipulation	
						CALLAZA_m_DataManipulation();

						//vytvorit CSV subor
						if (CALLAZA_m_VytvorCSVSubor())
						{
							//zapsat k nazov subora sprava v xl_sprava
							CALLAZA_m_UpdateZaznamOSprave();

							CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
							callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerateCSV_01");
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);

							// The form closes before the message form opens.
							CALLAZA_p_SboForm.Close();
							CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSPR", this);
						}
					}
				}
				catch (Exception ex)
				{
					CALLAZA_p_SboApplication.StatusBar.SetText(ex.Message, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Error);
					throw ex;
				}
			}

			//ziskat id hlaseni pre dany mesiac a rok
			private bool CALLAZA_m_ZistiIDHlaseniCSV()
			{
				bool bReturnValue = false;
				try
				{
					string sSelect = "";

					//zistit jedinecne id z IONAS na zaklade OSJ a MESROK
					sSelect = callaza_i_sSelectSJID.Replace("callaza_parameter(U_CALLAZA_MES)", m_EscapeSql(callaza_i_sMes));
					sSelect = sSelect.Replace("callaza_parameter(U_CALLAZA_ROK)", m_EscapeSql(callaza_i_sRok));
					sSelect = sSelect.Replace("callaza_parameter(U_CALLAZA_OSJ)", m_EscapeSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CSJ").ToString()));
					// The same unit id lookup as in CALLAZA_m_ZistiIDHlaseni, but all headers of
					// the period are kept and the bool result reports whether an id was found.
					callaza_FZGS_sIDSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);

					if (callaza_FZGS_sIDSJ != "")
					{
						callaza_FZGS_dtIOHLAInfo = new DataTable();
						sSelect = _sSelectInfoHlav.Replace("callaza_parameter(U_CALLAZA_MES)", m_EscapeSql(callaza_i_sMes));
						sSelect = sSelect.Replace("callaza_parameter(U_CALLAZA_ROK)", m_EscapeSql(callaza_i_sRok));
						sSelect = sSelect.Replace("callaza_parameter(U_CALLAZA_OSJ)", m_EscapeSql(callaza_FZGS_sIDSJ));
						callaza_FZGS_dtIOHLAInfo = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);

						bReturnValue = true;
					}
					else
					{
						callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ZistiIDHlaseniCSV_01");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
					}
				}
				catch (Exception ex)
				{
					throw ex;
				}

				return bReturnValue;
			}

			//vytvorit strukturu DataSetu
			private void CALLAZA_m_VytvorStrukturuCSV()
			{
				try
				{
					callaza_FZGS_dsDataOut = new DataSet();

					DataTable dtTable = new DataTable("Item");
					dtTable.Columns.Add("line", typeof(string));
					callaza_FZGS_dsDataOut.Tables.Add(dtTable);
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}

			//ak nenajdem polozky hlasenia, tak vytvorim prazdny (negativny) riadok CSV
			private void CALLAZA_m_NaplnPrazdnuPolozkuHlaseniaCSV(int callaza_a_iRowIOHLA)
			{
				try
				{
					// The empty line's layout follows the header row's own year, parsed with
					// int.Parse.
					int iRok = int.Parse(callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_ROK"].ToString());
					string sOddelovac = ";"; //v obchode je ; ale nekedy zacinajo pouzivat aj |
					string sx;

					string sTOK = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_TOK"].ToString();
					// For years up to 2021, flow "A" is written as "1" and every other flow as
					// "2"; later years keep the flow code as stored.
					if (iRok <= 2021)
					{
						if (sTOK == "A")
						{
							sTOK = "1";
						}
						else
						{
							sTOK = "2";
						}
					}

					string sRetazec = "";

					sx = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_MES"].ToString(); //period   
					sRetazec += sx + sOddelovac;
					sx = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_ROK"].ToString(); //year
					sRetazec += sx + sOddelovac;
					sx = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["PartyID"].ToString(); //ICO bez SK/CZ
					// An id longer than ten characters loses its first two; for example a
					// twelve-character "XX1234567890" becomes "1234567890".
					if (sx.Length > 10)
					{
						sx = sx.Substring(2); //prve dva znaky su SK/CZ
					}
					sRetazec += sx + sOddelovac;
					sx = sTOK;  //TOKCode
					sRetazec += sx + sOddelovac;
					// The LCC column exists only after 2021 and the SP column only up to 2021, so
					// the field count stays the same in both layouts.
					if (iRok > 2021)
					{
						sx = "";  //LCC
						sRetazec += sx + sOddelovac;
					}
					sx = "";  //MSCode
					sRetazec += sx + sOddelovac;
					sx = "";  //intrPriv
					sRetazec += sx + sOddelovac;
					sx = ""; //POCode
					sRetazec += sx + sOddelovac;
					sx = ""; //regionCode
					sRetazec += sx + sOddelovac;
					sx = ""; //transMode
					sRetazec += sx + sOddelovac;
					sx = ""; //TerCode
					sRetazec += sx + sOddelovac;
					// The empty line carries "NN" in NOTCode and the literal NEGATIVNÍ marker,
					// with all goods fields left empty.
					sx = "NN"; //NOTCode
					sRetazec += sx + sOddelovac;
					sx = ""; //CN8
					sRetazec += sx + sOddelovac;
					sx = "";  //weightrate
					sRetazec += sx + sOddelovac;
					sx = ""; //supUnitCode
					sRetazec += sx + sOddelovac;
					sx = "";  //netMass
					sRetazec += sx + sOddelovac;
					sx = ""; //supUnitqTy
					sRetazec += sx + sOddelovac;
					sx = ""; //invoicedAmount
					sRetazec += sx + sOddelovac;
					if (iRok <= 2021)
					{
						sx = "";  //SP
						sRetazec += sx + sOddelovac;
					}
					sx = "NEGATIVNÍ";
					sRetazec += sx + sOddelovac;			
					sx = "*";  //koniec
					// Every line ends with "*" right after its last separator.
					sRetazec = sRetazec + sx;


					DataRow drRow;
					drRow = callaza_FZGS_dsDataOut.Tables["Item"].NewRow();
					drRow["line"] = sRetazec;
					callaza_FZGS_dsDataOut.Tables["Item"].Rows.Add(drRow);
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}

			//naplnit riadok CSV pre polozku hlasenia
			private void CALLAZA_m_NaplnPolozkuHlaseniaCSV(int callaza_a_iRow, int callaza_a_iRowIOHLA)
			{
				try
				{
					string sOddelovac = ";"; //v obchode je ; ale nekedy zacinajo pouzivat aj |
					string sx;
					decimal dDatum;

					string sTOK = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_TOK"].ToString();
					string sFC = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_FC"].ToString();
					
					// In the CSV path a TD value of "MZ" marks the line whose goods detail fields
					// are left empty.
					bool bSP = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_TD"].ToString() == "MZ";

					string sRetazec = "";
						
					// This branch tests callaza_i_sRok, while the empty-row method tests the row's
					// own year.
					if (int.Parse(callaza_i_sRok) > 2021)
					{
						sx = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_MES"].ToString(); //period   
						sRetazec += sx + sOddelovac;
						sx = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_ROK"].ToString(); //year
						sRetazec += sx + sOddelovac;
						sx = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["PartyID"].ToString(); //ICO bez SK/CZ
						if (sx.Length > 10)
						{
							sx = sx.Substring(2); //prve dva znaky su SK/CZ
						}
						sRetazec += sx + sOddelovac;
						sx = sTOK;  //TOKCode
						sRetazec += sx + sOddelovac;
						// partnerId is filled only for flow "D"; other flows leave the field
						// empty.
						if (sTOK == "D")
						{
							sx = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_IDOP"].ToString();  //partnerId
						}
						else
						{
							sx = "";
						}
						sRetazec += sx + sOddelovac;
						sx = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_CLST"].ToString(); //MSCode
						sRetazec += sx + sOddelovac;
						sx = "";  //intrPriv
						sRetazec += sx + sOddelovac;
						sx = "";  
						if (!bSP)
						{
							sx = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_KPOV"].ToString(); //POCode
						}
						sRetazec += sx + sOddelovac;
						sx = "";
						if (!bSP)
						{
							sx = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DO"].ToString(); //regionCode
						}
						sRetazec += sx + sOddelovac;
						sx = "";
						if (!bSP)
						{
							sx = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DOPR"].ToString(); //transMode
						}
						sRetazec += sx + sOddelovac;
						sx = "";
						if (!bSP)
						{
							sx = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DP"].ToString(); //TerCode	
						}
						sRetazec += sx + sOddelovac;
						sx = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_TD"].ToString();
						// An empty U_CALLAZA_TD is written as "ST".
						sx = sx == "" ? "ST" : sx;  //Nature of transaction category
						sRetazec += sx + sOddelovac;
						sx = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_KOD"].ToString();   //CN8
						sRetazec += sx + sOddelovac;
						sx = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_SZ"].ToString(); //weightrate
						sRetazec += sx + sOddelovac;
						sx = "";  //supUnitCode
						sRetazec += sx + sOddelovac;
						dDatum = CALLAZA_m_ParseDecimal(callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_HMOT"].ToString());
						// Net mass below 0.001 becomes 0.001, values below 1 are rounded to three
						// places, and larger values to none; for example 0.4567 keeps three
						// decimals and 12.6 keeps none.
						if (dDatum < 0.001m)
						{
							dDatum = 0.001m;
						}
						else if(dDatum < 1)
						{
							dDatum = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(dDatum, 3);
						}
						else
						{
							dDatum = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(dDatum, 0);
						}
						sx = bSP ? "" : CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(dDatum, 3); //netMass
						sRetazec += sx + sOddelovac;
						dDatum = CALLAZA_m_ParseDecimal(callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MNOZ"].ToString());
						// Quantity uses the same rounding only for a real unit; without one the
						// raw value is written with three decimals.
						if (callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "" &&
							callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "-" &&
							callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MJ"].ToString() != "ZZZ")
						{
							if (dDatum < 0.001m)
							{
								dDatum = 0.001m;
							}
							else if (dDatum < 1)
							{
								dDatum = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(dDatum, 3);
							}
							else
							{
								dDatum = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(dDatum, 0);
							}
						} 
						sx = bSP ? "" : CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(dDatum, 3); //supUnitqTy
						sRetazec += sx + sOddelovac;
						dDatum = CALLAZA_m_ParseDecimal(callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_SUMS"].ToString());
						// Adding 0.49 before rounding turns most fractional amounts upward. For
						// 10.2, 10.69 rounds to 11, which exceeds 10, so 11 is used. For 10.0,
						// 10.49 rounds to 10, so the amount stays 10.
						if (CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(dDatum + 0.49m, 0) > CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(dDatum, 0))
						{
							dDatum = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(dDatum + 0.49m, 0);
						}
						else
						{
							dDatum = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(dDatum, 0);
						}
						sx = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(dDatum, 0); //invoicedAmount
						sRetazec += sx + sOddelovac;
						// A correction declaration (function code "M") writes the literal OPRAVA
						// in the last field before the "*".
						if (sFC == "M") //ak je to korekcia napisat nazov typu korekcie
						{
							sx = "OPRAVA";
						}
						else
						{
							sx = "";
						} 
						sRetazec += sx + sOddelovac;
						sx = "*";  //koniec
						sRetazec = sRetazec + sx;
					}
					else
					{
						// In the layout up to 2021, the country-of-origin field is filled only for
						// flow "1" and only when the line is not bSP.
						if (sTOK == "A")
						{
							sTOK = "1";
						}
						else
						{
							sTOK = "2";
						}
						sx = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_MES"].ToString(); //period   
						sRetazec += sx + sOddelovac;
						sx = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["U_CALLAZA_ROK"].ToString(); //year
						sRetazec += sx + sOddelovac;
						sx = callaza_FZGS_dtIOHLAInfo.Rows[callaza_a_iRowIOHLA]["PartyID"].ToString(); //ICO bez SK/CZ
						if (sx.Length > 10)
						{
							sx = sx.Substring(2); //prve dva znaky su SK/CZ
						}
						sRetazec += sx + sOddelovac;
						sx = sTOK;  //TOKCode
						sRetazec += sx + sOddelovac;
						sx = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_CLST"].ToString(); //MSCode
						sRetazec += sx + sOddelovac;
						sx = "";  //intrPriv
						sRetazec += sx + sOddelovac;
						if (bSP)
						{
							sx = "";
						} 
						else if (sTOK == "1")
						{
							sx = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_KPOV"].ToString(); //POCode
						}
						else
						{
							sx = "";
						}
						sRetazec += sx + sOddelovac;
						sx = bSP ? "" : callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DO"].ToString(); //regionCode
						sRetazec += sx + sOddelovac;
						sx = bSP ? "" : callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DOPR"].ToString(); //transMode
						sRetazec += sx + sOddelovac;
						sx = bSP ? "" : callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_DP"].ToString(); //TerCode	
						sRetazec += sx + sOddelovac;
						sx = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_TD"].ToString();
						sx = sx == "" ? "ST" : sx;  //Nature of transaction category
						sRetazec += sx + sOddelovac;
						sx = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_KOD"].ToString();   //CN8
						sRetazec += sx + sOddelovac;
						sx = callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_SZ"].ToString(); //weightrate
						sRetazec += sx + sOddelovac;
						sx = "";  //supUnitCode
						sRetazec += sx + sOddelovac;
						dDatum = CALLAZA_m_ParseDecimal(callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_HMOT"].ToString());
						if (dDatum < 0.001m)
						{
							dDatum = 0.001m;
						}
						else if (dDatum < 1)
						{
							dDatum = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(dDatum, 3);
						}
						else
						{
							dDatum = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(dDatum, 0);
						}
						sx = bSP ? "" : CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(dDatum, 3); //netMass
						sRetazec += sx + sOddelovac;
						// In the older layout, quantity is written without the rounding used after
						// 2021.
						dDatum = CALLAZA_m_ParseDecimal(callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_MNOZ"].ToString());
						sx = bSP ? "" : CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(dDatum, 3); //supUnitqTy
						sRetazec += sx + sOddelovac;
						dDatum = CALLAZA_m_ParseDecimal(callaza_FZGS_dtIOHLA1.Rows[callaza_a_iRow]["U_CALLAZA_SUMS"].ToString());
						if (CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(dDatum + 0.49m, 0) > CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(dDatum, 0))
						{
							dDatum = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(dDatum + 0.49m, 0);
						}
						else
						{
							dDatum = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(dDatum, 0);
						}
						sx = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(dDatum, 0); //invoicedAmount
						sRetazec += sx + sOddelovac;
						// The layout up to 2021 has this extra empty column before the correction
						// field.
						sx = "";	//Delivery of water or gas when the price includes cost of the distribution service 
						sRetazec += sx + sOddelovac;
						if (sFC == "M") //ak je to korekcia napisat nazov typu korekcie
						{
							sx = "OPRAVA";
						}
						else
						{
							sx = "";
						} 
						sRetazec += sx + sOddelovac;
						sx = "*";  //koniec
						sRetazec = sRetazec + sx;
					}

					DataRow drRow;
					drRow = callaza_FZGS_dsDataOut.Tables["Item"].NewRow();
					drRow["line"] = sRetazec;
					callaza_FZGS_dsDataOut.Tables["Item"].Rows.Add(drRow);
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}

			//zapisat dataset do CSV
			private bool CALLAZA_m_VytvorCSVSubor()
			{
				bool bReturnValue = true;

				try
				{
					//export file sa prejde
					callaza_FZGS_sFileName = callaza_i_sRok + "-" + callaza_i_sMes + "-" + DateTime.Now.ToString("dd_HHmmss") + "_" + callaza_FZGS_sMaxCisloSprav + ".csv";

					//ak neexistuje folder s mesiacom a rokom v ktorom sa ma ulozit, tak to vytvorim
					string sChildDir = callaza_i_sRok + "-" + callaza_i_sMes;
					if (!Directory.Exists(_sDir + "\\" + sChildDir))
					{
						Directory.CreateDirectory(_sDir + "\\" + sChildDir);
					}

					callaza_FZGS_sExportFileName = _sDir + "\\" + sChildDir + "\\" + callaza_FZGS_sFileName;

					//ulozit CSV subor
					StreamWriter oWrite = new StreamWriter(callaza_FZGS_sExportFileName, false, Encoding.Default);

					foreach (DataRow drRow in callaza_FZGS_dsDataOut.Tables["Item"].Rows)
					{
						// Each DataRow of the Item table becomes one line of the file, in
						// insertion order.
						oWrite.WriteLine(drRow["line"].ToString());
					}					

					oWrite.Flush();
					oWrite.Close();
				}
				catch (Exception ex)
				{
					bReturnValue = false;
					// As in the XML writer, false is set only before a rethrow, so a normal return
					// is true.
					throw ex;
				}

				return bReturnValue;
			}


			//***********************************
			//PROCEDURY PRE OVERENIE MIESTA ULOZENIA SPRAV

			private bool m_VerifyDir()
			{
				bool bReturnValue = false;

				try
				{
					// Reset first, so every path that fails leaves _sDir empty and returns false.
					_sDir = "";

					// The export folder is stored per user and read with the user name escaped
					// into callaza_parameter1.
					string sSelect = callaza_i_sSelectIONAS_Dir.Replace("callaza_parameter1", m_EscapeSql(CALLAZA_GlobalVars.callaza_glo_sPouzivatel));
					string sDir = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);

					if (sDir == "")
					{
						callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_VerifyDir_01");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
					}
					else
					{
						try
						{
							// A missing folder is created. If creation fails, the user sees
							// message 02 followed by the path and the method returns false.
							if (!Directory.Exists(sDir))
							{
								Directory.CreateDirectory(sDir);
							}
							_sDir = sDir;
							bReturnValue = true;
						}
						catch
						{
							callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_VerifyDir_02");
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + sDir);
						}
					}
				}
				catch (Exception ex)
				{
					// Unexpected errors are shown and end with a false result; they are not
					// rethrown.
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
				}

				return bReturnValue;
			}

			/// <summary>
			/// rozdeli hlasenia do sprav tak, aby ziadna sprava nepresiahla limit riadkov p_LRH (iba SK)
			/// </summary>
			/// <returns>true ak je vsetko ok</returns>
			private bool m_TestLimitRiadkov()
			{
				bool bReturnValue = true;

				try
				{
					// Outside "SK" the method returns true without filling _alSpravy, so
					// CALLAZA_m_GenerateXML finds no message to build.
					if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "SK")
					{
						ArrayList  alPomSpravy = new ArrayList();

						long lCelkovyPocetRiadkov = 0;
						long lPocetNaRiadku;
						string sIDOHLA = "";
						string sCisOrgJedn = "";

						for (int i = 1; i <= CALLAZA_p_Matrixes.Item(0).CALLAZA_m_RowsCount(); i++)
						{	
							// Col4 holds the line count of each listed declaration, compared with
							// the per-message limit p_LRH.
							lPocetNaRiadku = CALLAZA_m_ParseInt64(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, CALLAZA_p_Matrixes.Item(0).CALLAZA_p_MatrixUID, "Col4", i));

							// A single declaration above the limit cannot fit in any message, so
							// the whole export is refused.
							if (lPocetNaRiadku > CALLAZA_p_Bussiness.p_LRH)
							{
								//ukoncit cyklus ak sa tu najde hlasenie s max poctom riadkov ktore je vacsie ako je mozne vyplnit do spravy
								bReturnValue = false;
								sIDOHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, CALLAZA_p_Matrixes.Item(0).CALLAZA_p_MatrixUID, "Col2", i);
								sCisOrgJedn  = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, CALLAZA_p_Matrixes.Item(0).CALLAZA_p_MatrixUID, "Col3", i);
								callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_TestLimitRiadkov_01");
								callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", sIDOHLA + " / " + sCisOrgJedn);
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
								break;
							}

							//str ref. (cislo);value
							alPomSpravy.Add(lPocetNaRiadku.ToString().PadLeft(7, '0') + ":" + CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, CALLAZA_p_Matrixes.Item(0).CALLAZA_p_MatrixUID, "Col1", i));
							lCelkovyPocetRiadkov = lCelkovyPocetRiadkov + lPocetNaRiadku;
						}

						// Splitting happens only when the total is above the limit; otherwise all
						// declarations go into one message.
						if (bReturnValue && lCelkovyPocetRiadkov > CALLAZA_p_Bussiness.p_LRH)
						{					
							// Sort followed by Reverse orders the entries from the largest line
							// count to the smallest.
							alPomSpravy.Sort();
							//otocit tak aby boli retzce zoradene od najvacsich po najmensie hlasenia
							alPomSpravy.Reverse();
	
							Hashtable htReferencie = new Hashtable();
							Hashtable htPom = new Hashtable();

							string sOID;
							// Greedy first fit: each outer pass opens a new message and adds every
							// unused entry that still fits. With limit 100 and counts 70, 50, 40,
							// 20, pass 0 takes 70 and 20 and pass 1 takes 50 and 40. The later
							// passes find nothing and add no message.
							for (int i = 0; i < alPomSpravy.Count; i++)
							{
								lCelkovyPocetRiadkov = 0;
								// htPom holds at most one key, the current pass index, whose value
								// is this message's '|'-joined entry list.
								htPom.Clear();

								//prejdi vsetky retazce
								for (int j = 0; j < alPomSpravy.Count; j++)
								{
									lPocetNaRiadku = CALLAZA_m_ParseInt64(alPomSpravy[j].ToString().Substring(0, 7));
									sOID = alPomSpravy[j].ToString().Substring(8);					

									//ak neexistuje referencia a aktualny retazec nepresiahne limit riadkov tak ho ulozi a uloz referenciu do hashtable
									if (!htReferencie.ContainsKey(sOID) && (lCelkovyPocetRiadkov + lPocetNaRiadku <= CALLAZA_p_Bussiness.p_LRH))
									{
										htReferencie.Add(sOID, "");
										lCelkovyPocetRiadkov = lCelkovyPocetRiadkov + lPocetNaRiadku;

										if (htPom.Count == 0)
										{
											htPom.Add(i, alPomSpravy[j].ToString());
										}
										else
										{
											htPom[i] = htPom[i].ToString() + "|" + alPomSpravy[j].ToString();
										}
									}
								}

								// Passes that found nothing left to place add no entry.
								if (htPom.Count > 0)
								{
									_alSpravy.Add(htPom[i]);
								}
							}
							
							// Tells the user that the export was split into several messages.
							callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_TestLimitRiadkov_02");
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
						}
						else
						{
							//celkovy pocet riadkov je mensi ako limit
							//vsetky hlasenia mozu ist do jednej spravy
							_alSpravy.Add("");
							for (int i = 1; i <= CALLAZA_p_Matrixes.Item(0).CALLAZA_m_RowsCount(); i++)
							{
								lPocetNaRiadku = CALLAZA_m_ParseInt64(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, CALLAZA_p_Matrixes.Item(0).CALLAZA_p_MatrixUID, "Col4", i));
								_alSpravy[0] = _alSpravy[0].ToString() + lPocetNaRiadku.ToString().PadLeft(7, '0') + ":" + CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, CALLAZA_p_Matrixes.Item(0).CALLAZA_p_MatrixUID, "Col1", i) + "|";
							}
							if (_alSpravy[0].ToString().EndsWith("|"))
							{
								_alSpravy[0] = _alSpravy[0].ToString().Substring(0, _alSpravy[0].ToString().Length - 1);
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Errors are shown but not rethrown; the method then returns the result it
					// held when the error occurred.
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
				}

				return bReturnValue;
			}
	}
}
