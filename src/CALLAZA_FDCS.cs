/*
 * Shows a lookup list in the matrix "CALLAZA_MCS" and passes the row the user picks back to the
 * form that opened it. The constructor loads numbered SQL templates from an XML source, and each
 * query fills in the code, the description and a validity condition before it runs. The runtime
 * type of the parent object decides three things: which typed reference is kept, which date builds
 * the validity condition, and where a picked value is written. A single click on a row builds a
 * description text by walking up its parents with template 6. A double click either transfers a
 * row marked "=" or drills into a row marked "+" with template 5. Each drill-down select is pushed
 * onto a list that button "5" pops, and the flag callaza_loc_bPouzitySelect45 tells the next
 * matrix fill whether rows with children get "+".
 */
using System;
using System.Collections;
using System.Data;
using SAPbouiCOM;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;

namespace CALLAZA.INTRASTAT
{
	/// <summary>
	/// Derives from CALLAZA_Form and overrides its load and item-event hooks; each override calls
	/// the base handler after its own work.
	/// </summary>
	public class CALLAZA_FDCS : CALLAZA_Form
	{
		#region			Premenne  

		//  objekt triedy CALLAZA_AddOn
		private CALLAZA_AddOn	   callaza_i_clsAddOn;
		//  retazec pre meno formulara
		private string		    callaza_i_sFormName	  = "CALLAZA_FDCS";
		//  retazec pre text chybovej spravy
		private string		    callaza_i_sErrMsg	   = string.Empty;
		//  boolean premenna true v pripade pouzitia Selectu 45
		private bool		    callaza_loc_bPouzitySelect45;
		//  pole pre ulozenie zoznamu pouzitych selectov
		private ArrayList	     callaza_loc_alZoznamSelectov;	 
		//  pozadavek podla platnosti ciselnika      
		private string		    callaza_i_sPlatnostCiselnika  = "";	
		//  retazcove premenne pre selecty       
		//  vyber celniho sazebniku
		private string		    callaza_i_sSelectCS1  = "";	 
		/// <summary>
		/// Templates 1 to 4 fill the matrix at load, picked by which of code and description are
		/// given; 5 is the "+" drill-down and 6 returns one parent step for the description text.
		/// </summary>
		private string		    callaza_i_sSelectCS2  = "";
		private string		    callaza_i_sSelectCS3  = "";
		private string		    callaza_i_sSelectCS4  = "";
		private string		    callaza_i_sSelectCS5  = "";
		private string		    callaza_i_sSelectCS6  = "";
		//  test existence detailu polozky
		private string		    callaza_i_sSelectPocet  = "";

		/// <summary>
		/// Templates 11 to 17 replace templates 1 to 7 in the constructor when CLCReq is "CZ";
		/// after that swap nothing else in the class reads these fields.
		/// </summary>
		private string		    callaza_i_sSelectCS11  = "";	 
		private string		    callaza_i_sSelectCS12  = "";
		private string		    callaza_i_sSelectCS13  = "";
		private string		    callaza_i_sSelectCS14  = "";
		private string		    callaza_i_sSelectCS15  = "";
		private string		    callaza_i_sSelectCS16  = "";
		//  test existence detailu polozky
		private string		    callaza_i_sSelectPocetCZ  = "";

		//  pouzite formulare
		private CALLAZA_SAPMENU callaza_i_clsSAPMENU;
		/// <summary>
		/// The constructor sets at most one of these references, chosen by the parent's type name,
		/// and the rest stay null; a non-null callaza_i_clsSAPFORM sends a transfer into a grid
		/// cell instead of callaza_glo_FDPOL.
		/// </summary>
		private CALLAZA_FDPOLU callaza_i_clsFDPOLU;
		private CALLAZA_FDPOLCZ callaza_i_clsFDPOLCZ;
		private CALLAZA_FDPOLZ callaza_i_clsFDPOLZ;
		private CALLAZA_FDVZP callaza_i_clsFDVZP;
		private CALLAZA_SAPFORM callaza_i_clsSAPFORM;

		#endregion 

		#region			Metody / funkcie

		#region			Metody / funkcie - konstruktor formulara

		/// <summary>
		/// konstruktor formulara
		/// </summary>
		/// <param name="callaza_a_clsAddOn">
		/// objekt CALLAZA_AddOn
		/// </param>		
		/// <param name="callaza_a_sFormName">
		/// meno formulara v8 sboapplication
		///  </param>		
		/// <param name="callaza_a_ParentObject">
		/// objekt formulara, z ktoreho je volany detail ciselnika
		///  </param>		
		public CALLAZA_FDCS (CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base (
			callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			// Must be assigned before any template is read, because CALLAZA_p_Bussiness goes
			// through CALLAZA_p_AddOn, which returns this field and would be null until now.
			callaza_i_clsAddOn   = callaza_a_clsAddOn;

			// Runs in the constructor because CALLAZA_m_LoadForm and the event handlers read the
			// typed parent references set here.
			CALLAZA_m_SettingParentObjects();

			// Each template is fetched by its numeric id and still holds the placeholders
			// callaza_parameter1 to callaza_parameter3, which are replaced later for each query.
			callaza_i_sSelectCS1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml (CALLAZA_p_SqlSourceFileName, 1);	 
			callaza_i_sSelectCS2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml (CALLAZA_p_SqlSourceFileName, 2);
			callaza_i_sSelectCS3 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml (CALLAZA_p_SqlSourceFileName, 3);
			callaza_i_sSelectCS4 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml (CALLAZA_p_SqlSourceFileName, 4);
			callaza_i_sSelectCS5 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml (CALLAZA_p_SqlSourceFileName, 5);
			callaza_i_sSelectCS6 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml (CALLAZA_p_SqlSourceFileName, 6);

			// Template 7 is the count query that decides, row by row, which marker goes in the
			// first matrix column.
			callaza_i_sSelectPocet 
					= CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml (CALLAZA_p_SqlSourceFileName, 7);

			callaza_i_sSelectCS11 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml (CALLAZA_p_SqlSourceFileName, 11);	 
			callaza_i_sSelectCS12 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml (CALLAZA_p_SqlSourceFileName, 12);
			callaza_i_sSelectCS13 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml (CALLAZA_p_SqlSourceFileName, 13);
			callaza_i_sSelectCS14 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml (CALLAZA_p_SqlSourceFileName, 14);
			callaza_i_sSelectCS15 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml (CALLAZA_p_SqlSourceFileName, 15);
			callaza_i_sSelectCS16 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml (CALLAZA_p_SqlSourceFileName, 16);

			callaza_i_sSelectPocetCZ 
				= CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml (CALLAZA_p_SqlSourceFileName, 17);


			// Only the exact value "CZ" swaps the set; any other value, including an empty one,
			// keeps templates 1 to 7.
			if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
			{
				callaza_i_sSelectCS1 = callaza_i_sSelectCS11;	 
				callaza_i_sSelectCS2 = callaza_i_sSelectCS12;
				callaza_i_sSelectCS3 = callaza_i_sSelectCS13;
				callaza_i_sSelectCS4 = callaza_i_sSelectCS14;
				callaza_i_sSelectCS5 = callaza_i_sSelectCS15;
				callaza_i_sSelectCS6 = callaza_i_sSelectCS16;

				callaza_i_sSelectPocet = callaza_i_sSelectPocetCZ;
			}
		}

		/// <summary>
		/// nastavenie odkazu na formular, z ktoreho je volany ciselnik
		/// </summary>
		private void CALLAZA_m_SettingParentObjects()
		{
			// A null parent leaves every typed reference null.
			if (CALLAZA_p_ParentObject != null)
			{
				// Matching is by full type-name string, so a subclass of one of these forms falls
				// to default and sets nothing.
				switch (CALLAZA_p_ParentObject.GetType().FullName)
				{
					case "CALLAZA.INTRASTAT.CALLAZA_SAPMENU":
						callaza_i_clsSAPMENU = (CALLAZA_SAPMENU)(object)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU":
						callaza_i_clsFDPOLU = (CALLAZA_FDPOLU)(object)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ":
						callaza_i_clsFDPOLCZ = (CALLAZA_FDPOLCZ)(object)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.INTRASTAT.CALLAZA_FDPOLZ":
						callaza_i_clsFDPOLZ = (CALLAZA_FDPOLZ)(object)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.INTRASTAT.CALLAZA_FDVZP":
						callaza_i_clsFDVZP = (CALLAZA_FDVZP)(object)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.INTRASTAT.CALLAZA_SAPFORM":
						callaza_i_clsSAPFORM = (CALLAZA_SAPFORM)(object)CALLAZA_p_ParentObject;
						break;
					default:
						break;
				}
			}
		}
		
		#endregion 

		#region			Metody / funkcie - property funkcie
		/// <summary>
		/// Returns the add-on object given to the constructor; CALLAZA_p_Bussiness below reads
		/// through it.
		/// </summary>
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get {return(callaza_i_clsAddOn);}
		}	

		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get {return(CALLAZA_p_AddOn.CALLAZA_p_Bussiness);}
		}
		#endregion 

		#region			Metody / funkcie - predefinovane funkcie rodicovskeho objektu
		/// <summary>
		/// The select list must exist before CALLAZA_m_LoadForm, which may push the first select
		/// onto it; the base handler runs only after the matrix is filled.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			CALLAZA_m_VytvorALZoznamSelectov();
			CALLAZA_m_LoadForm();

			base.CALLAZA_m_FormLoadEvent ();
		}
		#endregion

		#region			Metody / funkcie - udalosti formulara
		/// <summary>
		/// Clears the CS_Activated flag on a SAPFORM caller whenever this form closes, so the flag
		/// is reset even when no row was transferred.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE (ref ItemEvent pVal, out bool BubbleEvent)
		{
			if (callaza_i_clsSAPFORM != null)
			{
				callaza_i_clsSAPFORM.CALLAZA_p_CS_Activated = false;
			}

			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE (ref pVal, out BubbleEvent);	
		}

		protected override void  CALLAZA_m_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_MCS":	// matica ciselnika
					// Only rows numbered above zero are handled; row 0 is not a data row of the
					// matrix.
					if (pVal.Row > 0)
					{
						try
						{
							// Freezing stops repaints while the description text is rebuilt;
							// finally releases it even if a query throws.
							CALLAZA_p_SboForm.Freeze (true);
							CALLAZA_m_DetailRiadkaFDCS(ref pVal);
						}
						finally
						{
							CALLAZA_p_SboForm.Freeze (false);
						}
					}
					break;
				// CALLAZA_m_PridajSelectDoZoznamuSelectov shows this button once the list holds
				// two or more selects, and CALLAZA_m_NaplnMaticuPredchadzajucimSelectom hides it
				// when one is left.
				case "5": // tlacidlo nastavenia predchadzajuceho Selectu
					try
					{
						// The loading indicator and the freeze are both undone in finally, so a
						// failed query does not leave the form frozen.
						CALLAZA_m_LoadingBegin (CALLAZA_p_LoadingMessage);
						CALLAZA_p_SboForm.Freeze (true);

						CALLAZA_m_NaplnMaticuPredchadzajucimSelectom();
					}
					finally
					{
						CALLAZA_p_SboForm.Freeze (false);
						CALLAZA_m_LoadingEnd ();	
					}
					break;
				default:
					break;
			}

			// The base handler runs for every item after any local handling; only it sets
			// BubbleEvent.
			base.CALLAZA_m_CLICK_BeforeActionTRUE (ref pVal, out BubbleEvent);	
		}

		protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemUID == "CALLAZA_MCS")
			{
				if (pVal.Row > 0)
				{
					// There is no finally here; Freeze(false) and CALLAZA_m_LoadingEnd for this
					// path run in the finally block of CALLAZA_m_PrenosUdajovDoFDPOL.
					CALLAZA_m_LoadingBegin (CALLAZA_p_LoadingMessage);
					CALLAZA_p_SboForm.Freeze (true);

					CALLAZA_m_PrenosUdajovDoFDPOL (ref pVal);
				}
			}
			
			base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE (ref pVal, out BubbleEvent);	
		}

		#endregion

		#region			Metody / funkcie - formularove metody

		/// <summary>
		/// startovacia procedura pre formular CALLAZA_FDCS
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			// Becomes true only once the form is frozen, so the finally block unfreezes only what
			// this method froze.
			bool					callaza_loc_bToolBarOff  = false;
			string					callaza_loc_sDatum 		= "";
			
			try
			{
				//  vypneme tlacidla v toolbare
				CALLAZA_m_SwitchToolBarIcons (false, false, false, false, false, false);

				// The validity date depends on the caller. Menu and free-text callers pass
				// "00000000"; declaration forms use their CALLAZA_EDATF field converted to SQL
				// form; item rows pass the "DAT" parameter.
				switch (CALLAZA_p_ParentObject.GetType().FullName)
				{
					// Eight zeros are passed on unchanged to
					// CALLAZA_m_PodmienkaPlatnostiCiselnika, like a real date.
					case "CALLAZA.INTRASTAT.CALLAZA_SAPMENU":	 // ciselniky zadavane z menu
						callaza_loc_sDatum = "00000000";
						break;
					case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU": // ciselniky zadavane z intrastatu SK
						callaza_loc_sDatum 
							= CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql (
							CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue (callaza_i_clsFDPOLU.CALLAZA_p_SboForm, "CALLAZA_EDATF").ToString(), false, CALLAZA_p_SboCompany);
						break;
					case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ": // ciselniky zadavane z intrastatu CZ
						callaza_loc_sDatum 
							= CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql (
							CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue (callaza_i_clsFDPOLCZ.CALLAZA_p_SboForm, "CALLAZA_EDATF").ToString(), false, CALLAZA_p_SboCompany);
						break;
					case "CALLAZA.INTRASTAT.CALLAZA_FDPOLZ": // ciselniky zadavane zo zjednoduseneho intrastatu SK
						callaza_loc_sDatum 
							= CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql (
							CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue (callaza_i_clsFDPOLZ.CALLAZA_p_SboForm, "CALLAZA_EDATF").ToString(), false, CALLAZA_p_SboCompany);
						break;
					case "CALLAZA.INTRASTAT.CALLAZA_FDVZP": // ciselniky zadavane z voleneho textu
						callaza_loc_sDatum = "00000000";
						break;
					case "CALLAZA.INTRASTAT.CALLAZA_SAPFORM": // zoznam tovaru
						// CS_Params must hold a "DAT" entry, or the lookup fails before any query
						// runs.
						callaza_loc_sDatum = callaza_i_clsSAPFORM.CALLAZA_p_CS_Params["DAT"].ToString();
						break;
					default:
						break;
				}

				// This condition is inserted raw as callaza_parameter3, without quote doubling.
				callaza_i_sPlatnostCiselnika 
					= CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika (callaza_loc_sDatum);

				CALLAZA_p_SboForm.Freeze (true);
				callaza_loc_bToolBarOff = true;

				// Reset before a template is chosen; only the case with both code and description
				// empty sets it again.
				callaza_loc_bPouzitySelect45 = false;

				//  nastavenie pociatocnych hodnot ciselniku
				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue (CALLAZA_p_SboForm, "CALLAZA_EKOD",	// EKOD
					CALLAZA_GlobalVars.callaza_FDCS_EKod);			
		
				// The description is prefilled only when callaza_glo_FDPOL contains one of these
				// two form names; code is prefilled for every caller.
				if (CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf ("CALLAZA_FDPOLU") 
					!= -1 || CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf ("CALLAZA_FDPOLCZ") != -1)
				{
					string callaza_loc_sTemp = CALLAZA_GlobalVars.callaza_FDCS_EPopis;

					// Only the displayed text is cut to 100 characters, so a 130-character
					// description shows its first 100; CALLAZA_m_Select still uses the full global
					// value as callaza_parameter2.
					if (callaza_loc_sTemp.Length > 100)
					{
						callaza_loc_sTemp = CALLAZA_GlobalVars.callaza_FDCS_EPopis.Substring (0, 100);
					}

					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue (CALLAZA_p_SboForm, "CALLAZA_EPOP",	// EPOP
						callaza_loc_sTemp);
				}

				//  naplnenie matice ciselnika zodpovedajucim selectom podla stavu
				if (CALLAZA_GlobalVars.callaza_FDCS_EKod == "")			
				{
					// Both empty gives template 4, only a description gives 2, only a code gives
					// 1, and both give 3. Only template 4's select is pushed, making it the base
					// that button "5" returns to.
					if (CALLAZA_GlobalVars.callaza_FDCS_EPopis == "")
					{
						callaza_loc_bPouzitySelect45 = true;
						// The flag is set before the fill so rows with children show "+" and can
						// be drilled into.
						CALLAZA_m_PridajSelectDoZoznamuSelectov (CALLAZA_m_Select (4));
					}
					else
					{
						CALLAZA_m_Select (2);	
					}
				}
				else
				{
					if (CALLAZA_GlobalVars.callaza_FDCS_EPopis == "")			
					{
						CALLAZA_m_Select (1);
					}
					else
					{
						CALLAZA_m_Select (3);
					}	
				}
			}

			catch (Exception callaza_loc_err)
			{
				throw (callaza_loc_err);
			}

			finally
			{
				// Update after unfreezing redraws the matrix and fields set while the form was
				// frozen.
				if (callaza_loc_bToolBarOff)
				{
					CALLAZA_p_SboForm.Freeze (false);
					CALLAZA_p_SboForm.Update();	 
				}
			}
		}

		/// <summary>
		/// zdvojenie apostrofov v hodnote vkladanej do selectu
		/// </summary>
		private static string CALLAZA_m_SqlHodnota (string callaza_a_sHodnota)
		{
			// A null value becomes an empty string, so its placeholder is replaced by nothing.
			if (callaza_a_sHodnota == null)
			{
				return ("");
			}

			// Doubles each single quote for a single-quoted SQL literal, so O'Brien becomes
			// O''Brien.
			return (callaza_a_sHodnota.Replace ("'", "''"));
		}

		/// <summary>
		/// Cast procedury formulara, ktora sa stara o SELECT v zavislosti 
		/// od aktualnych parametrov jeho platnosti
		/// </summary>
		private string CALLAZA_m_Select (int callaza_a_iSelectUID)

		{
			string 	callaza_loc_sSelect 	= "";
			// Parameters come from the global values, not from arguments, so callers set
			// callaza_FDCS_EKod and callaza_FDCS_EPopis first, as the "+" branch does.
			string	callaza_loc_sParameter1	= CALLAZA_GlobalVars.callaza_FDCS_EKod;
			string	callaza_loc_sParameter2	= CALLAZA_GlobalVars.callaza_FDCS_EPopis;
			

			try
			{
				// Only ids 1 to 6 are accepted; any other id throws with the language message
				// stored under the key "CALLAZA_m_Select_01".
				switch (callaza_a_iSelectUID)
				{
					case 1:
						callaza_loc_sSelect = callaza_i_sSelectCS1;
						break;
					case 2:
						callaza_loc_sSelect = callaza_i_sSelectCS2;
						break;
					case 3:
						callaza_loc_sSelect = callaza_i_sSelectCS3;
						break;
					case 4:
						callaza_loc_sSelect = callaza_i_sSelectCS4;
						break;
					case 5:
						callaza_loc_sSelect = callaza_i_sSelectCS5;
						break;
					case 6:
						callaza_loc_sSelect = callaza_i_sSelectCS6;
						break;
					default:
						callaza_i_sErrMsg   = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm 
							(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_Select_01");
						throw new Exception (callaza_i_sErrMsg);
				}

				// Replace substitutes every occurrence of a placeholder, so one template may use
				// the same parameter more than once.
				callaza_loc_sSelect 
					= callaza_loc_sSelect.Replace ("callaza_parameter1", CALLAZA_m_SqlHodnota (callaza_loc_sParameter1));

				callaza_loc_sSelect 
					= callaza_loc_sSelect.Replace ("callaza_parameter2", CALLAZA_m_SqlHodnota (callaza_loc_sParameter2));

				callaza_loc_sSelect 
					= callaza_loc_sSelect.Replace ("callaza_parameter3", callaza_i_sPlatnostCiselnika);

				// The matrix is filled here as a side effect; the substituted SQL is also returned
				// so callers can push it and button "5" can run it again.
				CALLAZA_m_NaplnMaticuZoSelectu (CALLAZA_p_SboForm, "CALLAZA_MCS", callaza_loc_sSelect);
			}
			catch (Exception callaza_loc_err)
			{
				throw (callaza_loc_err);
			}

			return (callaza_loc_sSelect);
		}

		/// <summary>
		/// Procedura formulara, ktora naplna svoju maticu podla parametra datasetu
		/// </summary>
		/// <param name="callaza_a_sboForm">odkaz na objekt formulara z ktoreho sa vola</param>
		/// <param name="callaza_a_sItemName">nazov polozky matice, ktoru naplnam</param>
		/// <param name="callaza_a_sSelect">parameter SELECT, vrati dataset</param>
		public void CALLAZA_m_NaplnMaticuZoSelectu (Form callaza_a_sboForm, string callaza_a_sItemName, string callaza_a_sSelect)
		{
			Matrix				callaza_loc_objMatrix 		= null;
			Columns				callaza_loc_col		 		= null;
			UserDataSources		callaza_loc_UDS				= null;		
			UserDataSource		callaza_loc_oUDS			= null;

			ArrayList			callaza_loc_alColumnInMatrix = new ArrayList();
			ArrayList			callaza_loc_alUDS			= new ArrayList();
			ArrayList			callaza_loc_alNazovUDS 		= new ArrayList();


			string	callaza_i_sAliasNameInDataset = "";

			string	callaza_loc_sKodParameter	= "";
			string	callaza_loc_sPopisParameter	= "";

			string	callaza_loc_sSelectTest	= "";

			try
			{
				// The matrix columns are bound to user data sources of the same form, so values
				// reach a row through those sources.
				callaza_loc_UDS 		= callaza_a_sboForm.DataSources.UserDataSources;
				callaza_loc_objMatrix 	= (Matrix)callaza_a_sboForm.Items.Item (callaza_a_sItemName).Specific;
				callaza_loc_col 		= callaza_loc_objMatrix.Columns;
				// Cleared first so the matrix shows only this query's rows.
				callaza_loc_objMatrix.Clear();

				//  naplnenie datasetu
				System.Data.DataTable	 callaza_loc_dt 
						= CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable (callaza_a_sSelect);

				//  naplnenie pola objektami stlpcov matrixu
				foreach (Column callaza_loc_oColumnInMatrix in callaza_loc_col)
				{
					// Data-bound columns are collected in column order. Their position in this
					// list is the index used below: 0 is the marker column, 1 the code and 2 the
					// description.
					if (callaza_loc_oColumnInMatrix.DataBind.DataBound)
					{
						callaza_loc_alColumnInMatrix.Add (callaza_loc_oColumnInMatrix);
						// The alias names both the user data source and the DataTable column to
						// read, so the query must return columns with the same names.
						callaza_i_sAliasNameInDataset 
							= callaza_loc_oColumnInMatrix.DataBind.Alias;

						callaza_loc_alNazovUDS.Add (callaza_i_sAliasNameInDataset);

						// The form must define a user data source for every bound alias, or Item
						// throws.
						callaza_loc_oUDS = callaza_loc_UDS.Item (callaza_i_sAliasNameInDataset);

						callaza_loc_alUDS.Add (callaza_loc_oUDS);
					}
				}

			
				//  naplnenie matrixu hodnotami z datasetu
				foreach (DataRow callaza_loc_drRecord in callaza_loc_dt.Rows)
				{
					
					//  zistenie kodu a popisu polozky pre test existencie detailu
					foreach (Column callaza_loc_col1 in callaza_loc_alColumnInMatrix)
					{
						// Picks the code from position 1 and the description from position 2, then
						// stops, because the count query for the marker needs both.
						int	callaza_loc_iIndex 
							= callaza_loc_alColumnInMatrix.IndexOf (callaza_loc_col1);

						if (callaza_loc_iIndex == 1)
						{
							// These two values stay set from row to row, but each row overwrites
							// them before its count query runs.
							callaza_loc_sKodParameter = callaza_loc_drRecord[callaza_loc_alNazovUDS[1].ToString()].ToString();
						}
						else if (callaza_loc_iIndex == 2)
						{
							callaza_loc_sPopisParameter = callaza_loc_drRecord[callaza_loc_alNazovUDS[2].ToString()].ToString();
							break;
						}
					}

					foreach (Column callaza_loc_col2 in callaza_loc_alColumnInMatrix)
					{
						int	callaza_loc_iIndex 
								= callaza_loc_alColumnInMatrix.IndexOf (callaza_loc_col2);

						// Each value is written into the data source bound to its column, not into
						// a matrix cell; AddRow then copies them into a row.
						callaza_loc_oUDS 
							= (UserDataSource)(callaza_loc_alUDS[callaza_loc_iIndex]);

						// Position 0 gets a marker instead of query data. A count of "0" gives
						// "=", meaning no children and transfer on double click; any other result
						// gives "+" when the flag is set, otherwise empty.
						if (callaza_loc_iIndex == 0) // ak je stlpec so znakmi # alebo +
						{
							// The count query gets the same three substitutions as the list query,
							// so both use the same validity condition.
							callaza_loc_sSelectTest = callaza_i_sSelectPocet.Replace ("callaza_parameter1", CALLAZA_m_SqlHodnota (callaza_loc_sKodParameter));
							callaza_loc_sSelectTest = callaza_loc_sSelectTest.Replace ("callaza_parameter2", CALLAZA_m_SqlHodnota (callaza_loc_sPopisParameter));
							callaza_loc_sSelectTest = callaza_loc_sSelectTest.Replace ("callaza_parameter3", callaza_i_sPlatnostCiselnika);

							// The result is compared as text with "0", so only that exact string
							// marks a row "=".
							if (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord (callaza_loc_sSelectTest) == "0")
							{
								callaza_loc_oUDS.ValueEx = "=";
							}
							else
							{
								if (callaza_loc_bPouzitySelect45)
								{
									callaza_loc_oUDS.ValueEx = "+";
								}
								else
								{
									callaza_loc_oUDS.ValueEx = "";
								}
							}
						}
						else
						{
							callaza_loc_oUDS.ValueEx = callaza_loc_drRecord[callaza_loc_alNazovUDS[callaza_loc_iIndex].ToString()].ToString();
						}
					}

					// AddRow(1, -1) appends one row at the end from the values just written to the
					// bound sources, which is why every value is set before this call.
					callaza_loc_objMatrix.AddRow (1, -1);
				}

				// Single selection is set after the rows are added, and at most one row can be
				// selected.
				callaza_loc_objMatrix.SelectionMode 
					= SAPbouiCOM.BoMatrixSelect.ms_Single;

				// The fill uses up the flag, so the next fill shows no "+" unless a caller sets
				// the flag again.
				callaza_loc_bPouzitySelect45 = false;
		}
			catch (Exception callaza_loc_err)
			{
				throw (callaza_loc_err);
			}
		}

		/// <summary>
		/// Rekurzivna procedura, ktora nasla vsetky rodicovske polozky ciselnika a prida dole popis
		/// </summary>
		/// <param name="callaza_a_parameter1">EKOD</param>
		/// <param name="callaza_a_parameter2">EPL</param>
		private void CALLAZA_m_DetailPolozky(string callaza_a_parameter1, 
			string callaza_a_parameter2)
		{
			string callaza_loc_sSelect 	= "";
			string callaza_loc_sTPOL 	= "";

			try
			{
				// The walk starts from the clicked row's code and EPL pair.
				callaza_loc_sSelect = callaza_i_sSelectCS6;
				callaza_loc_sSelect = callaza_loc_sSelect.Replace ("callaza_parameter1", CALLAZA_m_SqlHodnota (callaza_a_parameter1));
				callaza_loc_sSelect = callaza_loc_sSelect.Replace ("callaza_parameter2", CALLAZA_m_SqlHodnota (callaza_a_parameter2));
				callaza_loc_sSelect = callaza_loc_sSelect.Replace ("callaza_parameter3", 
					callaza_i_sPlatnostCiselnika);

				// Each pass climbs one level. Template 6 returns the parent code (RodicKod), the
				// parent EPL (RodicPL) and a partial text (PopisCiastkovy). Each partial text is
				// put in front of what was built so far, so the highest level ends up first.
				while (true)
				{
					System.Data.DataTable	 callaza_loc_dt 
						= CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable (callaza_loc_sSelect);

					if (callaza_loc_dt.Rows.Count > 0)
					{	 
						callaza_a_parameter1 
							= callaza_loc_dt.Rows[0]["RodicKod"].ToString();

						callaza_a_parameter2 
							= callaza_loc_dt.Rows[0]["RodicPL"].ToString();

						// Example: a row whose parent has an empty RodicKod takes two passes and
						// ends as "parent text\r\nrow text\r\n".
						callaza_loc_sTPOL = callaza_loc_dt.Rows[0]["PopisCiastkovy"] 
							+ "\r\n" + callaza_loc_sTPOL;

						callaza_loc_sSelect  = callaza_i_sSelectCS6;
						callaza_loc_sSelect  
							= callaza_loc_sSelect.Replace ("callaza_parameter1", 
							CALLAZA_m_SqlHodnota (callaza_a_parameter1));
						callaza_loc_sSelect  
							= callaza_loc_sSelect.Replace ("callaza_parameter2", 
							CALLAZA_m_SqlHodnota (callaza_a_parameter2));
						callaza_loc_sSelect = callaza_loc_sSelect.Replace ("callaza_parameter3", 
							callaza_i_sPlatnostCiselnika);

					}
					else
					{
						break;
					}
	
					// The walk stops after including a row whose parent code or parent EPL is
					// empty; it also stops when a query returns no row.
					if ((callaza_loc_dt.Rows[0]["RodicKod"].ToString() == "") 
						|| (callaza_loc_dt.Rows[0]["RodicPL"].ToString() == ""))
					{
						break;
					}
				}

				// Replaces the field's content; if the first query returns no row, the field is
				// set to an empty string.
				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue (CALLAZA_p_SboForm, "CALLAZA_TPOL",  callaza_loc_sTPOL); // TPOL
			}
			catch (Exception callaza_loc_err)
			{
				throw (callaza_loc_err);
			}
		}
														
		/// <summary>
		/// Procedura, ktora samostatne prida dalsi riadok na detail polozky 
		/// pri znaku '+'
		/// </summary>
		/// <param name="callaza_a_parameter1">EKOD</param>
		/// <param name="callaza_a_parameter2">EPL</param>
		private void CALLAZA_m_DalsiDetailPolozky(string callaza_a_parameter1, 
			string callaza_a_parameter2)
		{
			string callaza_loc_sSelect 	= "";
			string callaza_loc_sTPOL 	= "";

			try
			{
				callaza_loc_sSelect = callaza_i_sSelectCS6;
				callaza_loc_sSelect = callaza_loc_sSelect.Replace ("callaza_parameter1", CALLAZA_m_SqlHodnota (callaza_a_parameter1));
				callaza_loc_sSelect = callaza_loc_sSelect.Replace ("callaza_parameter2", CALLAZA_m_SqlHodnota (callaza_a_parameter2));
				callaza_loc_sSelect = callaza_loc_sSelect.Replace ("callaza_parameter3", 
					callaza_i_sPlatnostCiselnika);

				// Runs template 6 once for the given row only, with no climb. Rows[0] is read
				// directly, so an empty result throws, and the caller filters that.
				System.Data.DataTable	 callaza_loc_dt 
					= CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable (callaza_loc_sSelect);

				// callaza_loc_sTPOL starts empty, so the field gets only this row's partial text
				// plus a line break, replacing any earlier text.
				callaza_loc_sTPOL = callaza_loc_sTPOL + callaza_loc_dt.Rows[0]["PopisCiastkovy"] 
					+ "\r\n";

				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue (CALLAZA_p_SboForm, "CALLAZA_TPOL",  callaza_loc_sTPOL); // TPOL
			}
			catch (Exception callaza_loc_err)
			{
				throw (callaza_loc_err);
			}
		}

		/// <summary>
		/// Procedura ktora zavola Selecty a Datatable pre vybraty riadok polozky ciselnika
		/// </summary>
		/// <param name="pVal">
		/// parameter click
		/// </param>		
		private void CALLAZA_m_DetailRiadkaFDCS(ref ItemEvent pVal)
		{
			int 			callaza_loc_iRow 	= 0;
			string callaza_loc_sEKOD = "";
			string callaza_loc_sEPL 	= "";

			try
			{
				callaza_loc_iRow = pVal.Row;

				//  naplnenie kurzoru hodnotou riadku v matici
				((SAPbouiCOM.Matrix)CALLAZA_p_SboForm.Items.Item ("CALLAZA_MCS").Specific).GetLineData (callaza_loc_iRow);

				// GetLineData has just copied the clicked row into the bound user data sources, so
				// S_Col1 and S_Col2 now hold its code and EPL.
				callaza_loc_sEKOD = CALLAZA_p_SboForm.DataSources.UserDataSources.Item ("S_Col1").ValueEx;
				callaza_loc_sEPL = CALLAZA_p_SboForm.DataSources.UserDataSources.Item ("S_Col2").ValueEx;

				CALLAZA_m_DetailPolozky (callaza_loc_sEKOD, callaza_loc_sEPL);
			}
			catch (Exception callaza_loc_err)
			{
				throw (callaza_loc_err);
			}
		}

		/// <summary>
		/// Procedura ktora zavola Selecty a Datatable pre vybraty riadok polozky ciselnika pri pridani dalsieho riadku na detail polozky ciselnika
		/// </summary>
		/// <param name="pVal">
		/// parameter double-click
		/// </param>		
		private void CALLAZA_m_DalsiPopisDetailuPolozky(ref ItemEvent pVal)
		{
			int 			callaza_loc_iRow 	= 0;
			string callaza_loc_sEKOD = "";
			string callaza_loc_sEPL 	= "";

			try
			{
				callaza_loc_iRow = pVal.Row;

				//  naplnenie kurzoru hodnotou riadku v matici
				((SAPbouiCOM.Matrix)CALLAZA_p_SboForm.Items.Item ("CALLAZA_MCS").Specific).GetLineData (callaza_loc_iRow);

				// As in CALLAZA_m_DetailRiadkaFDCS, these values are read from the data sources
				// after GetLineData, not from the matrix cells.
				callaza_loc_sEKOD = CALLAZA_p_SboForm.DataSources.UserDataSources.Item ("S_Col1").ValueEx;
				callaza_loc_sEPL = CALLAZA_p_SboForm.DataSources.UserDataSources.Item ("S_Col2").ValueEx;

				CALLAZA_m_DalsiDetailPolozky (callaza_loc_sEKOD, callaza_loc_sEPL);
			}
			catch (Exception callaza_loc_err)
			{
				// Only an exception whose message contains the text "[66000-31]" is swallowed; any
				// other error propagates.
				if (callaza_loc_err.Message.IndexOf ("[66000-31]") < 0)
				{
					throw (callaza_loc_err);
				}
				// operator je na hladine 2 a je vybrany text s priznakom +, potom ignorujem chybu, nech 
				// si uzivatel vybere sam ziaduci popis
				
			}
		}
		
		/// <summary>
		/// double click na maticu ciselnika, spusti vyber prislusnej udajovej casti do formularu
		/// </summary>
		private void CALLAZA_m_PrenosUdajovDoFDPOL(ref ItemEvent pVal)
		{
			UserDataSource   callaza_loc_UDS;
			int 			 callaza_loc_iRow = 0;
			bool			 callaza_loc_bCloseForm = false;

			try
			{
				callaza_loc_iRow = pVal.Row;

				//  naplnenie kurzoru hodnotou riadku v matici
				((SAPbouiCOM.Matrix)CALLAZA_p_SboForm.Items.Item ("CALLAZA_MCS").Specific).GetLineData (callaza_loc_iRow);

				// The "#" data source holds the marker written by CALLAZA_m_NaplnMaticuZoSelectu
				// for this row.
				callaza_loc_UDS = CALLAZA_p_SboForm.DataSources.UserDataSources.Item ("#");

				// "=" transfers the row and "+" drills down; an empty marker does nothing except
				// the finally block.
				if (callaza_loc_UDS.ValueEx == "=")
				{
					// With no modal parent, nothing is transferred and the form stays open; the
					// return still runs finally.
					if (CALLAZA_p_ModalParent == null)
					{
						CALLAZA_p_SboForm.Freeze (false);
						CALLAZA_m_LoadingEnd ();
						return;
					}

					callaza_loc_UDS = CALLAZA_p_SboForm.DataSources.UserDataSources.Item ("S_Col1");

					// A SAPFORM caller gets the code, and the unit if that column is editable, in
					// its grid cell. Other callers get values in the form named by
					// callaza_glo_FDPOL.
					if (callaza_i_clsSAPFORM != null)
					{
						// CS_Params must hold a Matrix under "MTX" and an int under "ROW"; the
						// casts throw otherwise.
						SAPbouiCOM.Matrix callaza_loc_MTX = (SAPbouiCOM.Matrix)callaza_i_clsSAPFORM.CALLAZA_p_CS_Params["MTX"];
						CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue (callaza_loc_MTX, "U_CALLAZA_KOD", (int)callaza_i_clsSAPFORM.CALLAZA_p_CS_Params["ROW"], callaza_loc_UDS.ValueEx);
						if (((SAPbouiCOM.Column)callaza_loc_MTX.Columns.Item ("U_CALLAZA_MJ")).Editable)
						{
							callaza_loc_UDS = CALLAZA_p_SboForm.DataSources.UserDataSources.Item ("S_Col5");
							CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue (callaza_loc_MTX, "U_CALLAZA_MJ", (int)callaza_i_clsSAPFORM.CALLAZA_p_CS_Params["ROW"], callaza_loc_UDS.ValueEx);
						}
						callaza_i_clsSAPFORM.CALLAZA_p_CS_Activated = false;
					}
					else
					{
						CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue (CALLAZA_GlobalVars.callaza_glo_FDPOL, "CALLAZA_EKOD",  callaza_loc_UDS.ValueEx); // EKOD
		
						// Only these three callers also receive the unit (S_Col5) and the long
						// text; any other caller gets only the code.
						if (CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf ("CALLAZA_FDPOLU") != -1 
							|| CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf ("CALLAZA_FDPOLCZ") != -1
							|| CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf ("CALLAZA_FDVZP") != -1)
						{
							callaza_loc_UDS = CALLAZA_p_SboForm.DataSources.UserDataSources.Item ("S_Col5");
							CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue (CALLAZA_GlobalVars.callaza_glo_FDPOL, "CALLAZA_EMJ",  callaza_loc_UDS.ValueEx); // EMJ

							// TDSC receives the text that earlier single clicks built in
							// CALLAZA_TPOL; without such a click it gets whatever the field holds.
							CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue (CALLAZA_GlobalVars.callaza_glo_FDPOL, "CALLAZA_TDSC", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue (CALLAZA_p_SboForm, "CALLAZA_TPOL")); // TDSC vyplnenie textu dlheho popisu podla TPOL z Ciselnika
						}
					}

					CALLAZA_m_LoadingEnd ();
					CALLAZA_p_SboForm.Close();
					// Set after Close so the finally block does not freeze or unfreeze a form that
					// is already closed.
					callaza_loc_bCloseForm = true;
				}
				else if (callaza_loc_UDS.ValueEx == "+")
				{ // pridanie dalsieho pola
					// The chosen row's code and description become the global values that
					// CALLAZA_m_Select reads for template 5.
					CALLAZA_GlobalVars.callaza_FDCS_EKod  
						= CALLAZA_p_SboForm.DataSources.UserDataSources.Item ("S_Col1").ValueEx;
					CALLAZA_GlobalVars.callaza_FDCS_EPopis 
						= CALLAZA_p_SboForm.DataSources.UserDataSources.Item ("S_Col2").ValueEx;

					// Setting the flag marks drill-down rows that have children with "+". Pushing
					// the select lets button "5" step back to the previous list.
					callaza_loc_bPouzitySelect45 = true;
					CALLAZA_m_PridajSelectDoZoznamuSelectov (CALLAZA_m_Select (5));

					// After the drill-down, the description field shows the clicked row's own
					// partial text.
					CALLAZA_m_DalsiPopisDetailuPolozky (ref pVal);
				}
			}

			catch (Exception callaza_loc_err)
			{
				throw (callaza_loc_err);
			}

			finally 
			{
				if (!callaza_loc_bCloseForm)
				{ 
					CALLAZA_p_SboForm.Freeze (false);
				} 

				CALLAZA_m_LoadingEnd ();
			}
		}
		#endregion
		
		#region			Metody / funkcie - zoznam vyberov ciselnika

		/// <summary>
		/// Procedura ktora prida vyber medzi pouzite selecty
		/// </summary>
		private void CALLAZA_m_PridajSelectDoZoznamuSelectov (string callaza_a_sSelect)
		{
			try
			{
				// Selects are added at the end and removed from the end, so the list behaves as a
				// stack: template 4 at load, then one entry per drill-down.
				callaza_loc_alZoznamSelectov.Add (callaza_a_sSelect);

				// The back button is shown only when there is a previous list to return to, that
				// is, two or more entries.
				if (callaza_loc_alZoznamSelectov.Count > 1)
				{
					CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_VisibleItem (CALLAZA_p_SboForm, "5");
					CALLAZA_p_SboForm.Update();
				}
			}
			catch (Exception callaza_loc_err)
			{
				throw (callaza_loc_err);
			}
		}

		/// <summary>
		/// Procedura ktora odstrani vyber zo zoznamu pouzitych selectov
		/// </summary>
		private void CALLAZA_m_OdstranSelectZoZoznamuSelectov (int callaza_a_iIndexOfAL)
		{
			try
			{
				// RemoveAt throws ArgumentOutOfRangeException for an index outside the list.
				callaza_loc_alZoznamSelectov.RemoveAt (callaza_a_iIndexOfAL);
			}
			catch (Exception callaza_loc_err)
			{
				throw (callaza_loc_err);
			}
		} 

		/// <summary>
		/// Procedura ktora vytvori arraylist pre pouzite selecty
		/// </summary>
		private void CALLAZA_m_VytvorALZoznamSelectov()
		{
			try
			{
				// The list is created anew on each form load, so no history carries over from an
				// earlier opening.
				callaza_loc_alZoznamSelectov = new ArrayList();
			}
			catch (Exception callaza_loc_err)
			{
				throw (callaza_loc_err);
			}
		}
		
		/// <summary>
		/// procedura, ktora naplni maticu ciselnika v intrastate predchadzajucim 
		/// zobrazenim polozky CN pred vstupom do detailove CN
		/// </summary>
		private void CALLAZA_m_NaplnMaticuPredchadzajucimSelectom()
		{
			int 		callaza_loc_iPocetSelectov 	= 0;
			string	callaza_loc_sSelectNaposledy	= "";

			try
			{
				// The last entry is the list on screen, so the previous one is at Count-2.
				// Example: [S4, S5a, S5b] re-runs S5a and removes S5b, leaving [S4, S5a].
				callaza_loc_iPocetSelectov = callaza_loc_alZoznamSelectov.Count;
	
				if (callaza_loc_iPocetSelectov == 1)
				{
					callaza_loc_sSelectNaposledy = callaza_loc_alZoznamSelectov[0].ToString();					
				}
				else if (callaza_loc_iPocetSelectov > 1)
				{
					callaza_loc_sSelectNaposledy = callaza_loc_alZoznamSelectov[callaza_loc_iPocetSelectov-2].ToString();	
				}

				// The flag is set so restored rows with children show "+" again, as they did when
				// first listed.
				callaza_loc_bPouzitySelect45 = true;
				CALLAZA_m_NaplnMaticuZoSelectu (CALLAZA_p_SboForm, "CALLAZA_MCS", callaza_loc_sSelectNaposledy);

				CALLAZA_m_OdstranSelectZoZoznamuSelectov (callaza_loc_iPocetSelectov - 1);

				// When only the base select is left there is nothing to go back to, so the button
				// is hidden.
				if (callaza_loc_alZoznamSelectov.Count == 1)
				{
					CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_UnVisibleItem (CALLAZA_p_SboForm, "5");
					CALLAZA_p_SboForm.Update();
				}
			}
			catch (Exception callaza_loc_err)
			{
				throw (callaza_loc_err);
			}
		}
		
		#endregion
		#endregion
	}
}
