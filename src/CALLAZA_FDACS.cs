/*
 * Drives a form that loads SQL text templates from an XML file by position, fills their
 * callaza_parameterN placeholders with plain string replacement, and runs them through the
 * add-on's business layer. On load it sets per-user work table names, runs the first query, then
 * refreshes the counts record and the matrix on pane 1. The type buttons fill matrix CALLAZA_MSK
 * on pane 2; a Col1 link of an SK row fills CALLAZA_MSKL on pane 3. CALLAZA_BMOD sends each filled
 * matrix row to a stored procedure, and closing the form runs the delete template. The handlers
 * share _sTyp, the table names and the matrix reference set during load.
 */
using System;
using System.Collections;
using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base.Utilities;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.INTRASTAT
{
	/// <summary>
	/// CALLAZA_FDACS SBO formulář ASP
	/// </summary>
	public class CALLAZA_FDACS : CALLAZA.Base.Form.CALLAZA_Form
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public CALLAZA_FDACS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) 
			:base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			// This must be assigned before the SQL templates below are read, because
			// CALLAZA_p_Bussiness goes through this field.
			callaza_i_clsAddOn = callaza_a_clsAddOn;
			
			//A. načteme všechny SQL z xml souboru
			//data
			callaza_i_sSelectPlatne = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
			// Each template is picked by its position number in the same XML file, so the numbers
			// 1 to 8 must match the order of the statements there.
			callaza_i_sSelectNeplatne = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
			callaza_i_sSelectPocty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
			callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
			callaza_i_sSelectColVV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
			callaza_i_sSelectDelete = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
			callaza_i_sSelectOITM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
			// Unlike the other templates, this one is filled by replacing the literal placeholder
			// callaza_parameter(NMC), in the combo handler.
			_sSelectMJ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
		}

        #region Properties

        /// <summary>
        /// Základní služby AddOnu, vrací hodnotu
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }


        /// <summary>
        /// Obchodní služby AddOnu, získá hodnotu
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }


        #endregion Properties


        #region Public methods

		#region Base overrides

		/// <summary>
		/// Událost po načítání formuláře
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			// Form setup runs before the base load handling; LoadForm rethrows its exceptions, so
			// a failure there skips the base call below.
			CALLAZA_m_LoadForm();

            //nakonec to volat na konci!
			base.CALLAZA_m_FormLoadEvent();
		}


        /// <summary>
        /// Událost po linku (vybírání z číselníků atd.)
        /// </summary>
        /// <param name="pVal">identifikátor události</param>
        /// <param name="BubbleEvent">příznak, zda bublati události dál</param>
        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Any exception in this block is discarded, so the base handler below still runs and
            // assigns BubbleEvent.
            try
            {
                string callaza_l_sItem = pVal.ItemUID;

                //matrix
                if (callaza_l_sItem == "CALLAZA_MSK")
                {
                    // Data rows are numbered from 1; header clicks and other non-positive rows are
                    // ignored.
                    if (pVal.Row > 0)
                    {
                        if (pVal.ColUID == "Col1")
                        {
                            // The clicked Col1 value feeds both the label and the query. With
                            // _sTyp "SK" and value X, CALLAZA_L3 becomes the CALLAZA_LSK caption,
                            // a space, the L3 caption saved at load, a space and X. Starting from
                            // the saved caption keeps repeated clicks from piling text onto the
                            // label.
                            string callaza_l_sValue = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, pVal.ItemUID, pVal.ColUID, pVal.Row);

                            //naplníme popisek
                            CALLAZA_p_Items["CALLAZA_L3"].CALLAZA_p_SboStaticText.Caption = CALLAZA_p_Items["CALLAZA_L" + _sTyp].CALLAZA_p_SboStaticText.Caption
                                + " " + callaza_i_sL3 + " " + callaza_l_sValue;

                            string callaza_l_sSql = "";
                            // The item variable is reused to hold the current type; only "SK"
                            // produces a query, so links for other types change only the label.
                            callaza_l_sItem = _sTyp;
                            switch (callaza_l_sItem)
                            {
                                case "SK":
                                    // Apostrophes in the cell value are doubled before the value
                                    // goes into the item query.
                                    callaza_l_sSql = callaza_i_sSelectOITM.Replace("callaza_parameter1", CALLAZA_m_SqlEscape(callaza_l_sValue));
                                    break;
                            }
                            if (callaza_l_sSql != "")
                            {
                                // The pane switches to 3 first; the detail matrix is then cleared,
                                // filled from the query and given automatic selection mode, in
                                // that order.
                                CALLAZA_p_SboForm.PaneLevel = 3;

                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(CALLAZA_p_SboForm, "CALLAZA_MSKL");
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_MSKL", callaza_l_sSql);
                                CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(CALLAZA_p_SboForm, "CALLAZA_MSKL");
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            //aktuální metoda
            base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// Událost po kliknutí na objekt formuláře
        /// </summary>
        /// <param name="pVal">identifikátor události</param>
        /// <param name="BubbleEvent">příznak, zda bublati události dál</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_NSK":
                case "CALLAZA_NDOC":
                case "CALLAZA_NNH":
                case "CALLAZA_NKT":
                    // The type is the button UID without its prefix: "CALLAZA_NDOC" becomes "DOC".
                    // It then serves as callaza_parameter4 in the matrix query and as the suffix
                    // of the label "CALLAZA_L" + type that the link handler reads.
                    _sTyp = pVal.ItemUID.Replace("CALLAZA_N", "");

                    // The matrix query is filled with the per-user table name (callaza_parameter3)
                    // and the type taken from the button UID (callaza_parameter4).
                    string callaza_l_sSqlMatrix = callaza_i_sSelectMatrix.Replace("callaza_parameter3", callaza_i_sNeplatne);
                    callaza_l_sSqlMatrix = callaza_l_sSqlMatrix.Replace("callaza_parameter4", _sTyp);

                    CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(CALLAZA_p_SboForm, "CALLAZA_MSK");
                    CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_MSK", callaza_l_sSqlMatrix);
                    CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(CALLAZA_p_SboForm, "CALLAZA_MSK");
                    // The filled matrix is shown by moving to pane 2 only after loading has
                    // finished.
                    CALLAZA_p_SboForm.PaneLevel = 2;
                    break;

                case "CALLAZA_B1":
                    CALLAZA_p_SboForm.PaneLevel = 1;

                    // A non-first refresh shows the load status message, reruns the second table
                    // query and the counts, and re-evaluates the type buttons without fetching the
                    // matrix or its Col3 valid values again.
                    CALLAZA_m_Refresh(false);
                    break;

                case "CALLAZA_B2":
                    CALLAZA_p_SboForm.PaneLevel = 2;
                    break;

                case "CALLAZA_BMOD":
                    // Runs the stored procedure for every matrix row whose S_Kod2 value is filled.
                    CALLAZA_m_ModifyValuesIOCS();
                    break;
            }

			// The base handler runs for every item UID, including ones not listed above.
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE (ref pVal, out BubbleEvent);
		}


        /// <summary>
        /// Událost po zvolení comba v populaci
        /// </summary>
        /// <param name="pVal">identifikátor události</param>
        /// <param name="BubbleEvent">příznak, zda bublati události dál</param>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                string callaza_l_sItem = pVal.ItemUID;

                //matrix
                if (callaza_l_sItem == "CALLAZA_MSK")
                {
                    if (pVal.Row > 0)
                    {
                        if (pVal.ColUID == "Col3")
                        {
                            // Reads the code chosen in the Col3 combo of the same row; the options
                            // come from the valid values loaded in the first refresh.
                            string callaza_l_sCode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, pVal.ItemUID, pVal.ColUID, pVal.Row);
                            string callaza_l_sSql = _sSelectMJ.Replace("callaza_parameter(NMC)", CALLAZA_m_SqlEscape(callaza_l_sCode));
                            // The escaped code replaces the placeholder, and the first field of
                            // the first returned record is written into Col4 of the same row. For
                            // code C, Col4 receives whatever the MJ query returns first for C.
                            string callaza_l_sValue = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSql);

                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(CALLAZA_p_SboForm, pVal.ItemUID, "Col4", pVal.Row, callaza_l_sValue);
                        }
                    }
                }
            }
            catch
            {
            }

            //aktuální metoda
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// Událost po zavření formuláře
        /// </summary>
        /// <param name="pVal">identifikátor události</param>
        /// <param name="BubbleEvent">příznak, zda bublati události dál</param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The delete template gets both per-user table names; if it fails, the error is
            // ignored and the base close handling still runs.
            try
            {
                //délete
                string callaza_l_sSql = callaza_i_sSelectDelete.Replace("callaza_parameter2", callaza_i_sPlatne);
                callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter3", callaza_i_sNeplatne);
                CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSql);
            }
            catch
            {
            }

            //nakonec to volat na konci!
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

		#endregion Base overrides

        #endregion Public methods


        #region Private methods

        /// <summary>
        /// Inicializace CALLAZA formuláře
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                #region A. pracovní prostředí
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // This message is kept in a field because CALLAZA_m_Refresh(false) shows it again
                // on the status bar.
                callaza_i_sMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sMessage, BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                #endregion Pracovní prostředí

                #region B. Nastavení labelu
                // The original caption is saved once here; the link handler always builds the L3
                // text from it.
                callaza_i_sL3 = CALLAZA_p_Items["CALLAZA_L3"].CALLAZA_p_SboStaticText.Caption;
                #endregion Nastavení

                #region D. výchozí hodnoty
                //tabulka SKAT
                _bExistsSKAT = CALLAZA_p_Bussiness.m_ExistsUserColumn("@CALLAZA_SKAT", "CALLAZA_ISN");
                // The SKAT label and edit field appear only when the user column exists in
                // @CALLAZA_SKAT. Otherwise they keep the visibility defined in the form.
                if (_bExistsSKAT)
                {
                    CALLAZA_p_Items["CALLAZA_LKT"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_EKT"].CALLAZA_p_SboItem.Visible = true;
                }

                //datum odeslání
                string callaza_l_sCurrentDate = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                // The SQL-formatted current date is shown in CALLAZA_EDDO and also fills
                // callaza_parameter1 of the first query below.
                CALLAZA_p_Items["CALLAZA_EDDO"].CALLAZA_p_ValueConverted = callaza_l_sCurrentDate;

                // The working table names are built from the current user's reference and pasted
                // straight into the SQL as identifiers.
                // They must be set before any query below, because every query template has its
                // callaza_parameter2 or callaza_parameter3 replaced by these names.
                callaza_i_sPlatne = "CALLAZA_" + CALLAZA_p_Bussiness.CALLAZA_m_GetUserRef();
                callaza_i_sNeplatne = "CALLAZA_" + CALLAZA_p_Bussiness.CALLAZA_m_GetUserRef();

                //tabulka s platnými kódy
                string callaza_l_sSql = callaza_i_sSelectPlatne.Replace("callaza_parameter1", callaza_l_sCurrentDate);
                // The first template needs the date as callaza_parameter1 and the table name as
                // callaza_parameter2; its rows are kept in callaza_i_dtPlatne.
                callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter2", callaza_i_sPlatne);

                callaza_i_dtPlatne = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSql);
                #endregion D. Nastavení

                // The first refresh must follow the table name assignment, because it fills the
                // same placeholders and also takes the matrix reference used by the other
                // handlers.
                CALLAZA_m_Refresh(true);

                // The form is brought into focus only if it is not already selected.
                if (!this.CALLAZA_p_SboForm.Selected)
                {
                    this.CALLAZA_p_SboForm.Select();
                }

                // Loading always ends on pane 1, whatever pane the refresh or earlier steps left.
                CALLAZA_p_SboForm.PaneLevel = 1;
            }

            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Hromadná oprava hodnot objektů - commodity
        /// </summary>
        private void CALLAZA_m_ModifyValuesIOCS()
        {
            // callaza_i_sboMatrix is only assigned in CALLAZA_m_Refresh(true). This method
            // therefore depends on the form having finished loading first.
            if (callaza_i_sboMatrix.RowCount > 0)
            {
                // Checked counts rows with a non-empty S_Kod2; updated counts the rows whose
                // procedure call returned no error. With three filled rows and an error on the
                // second, the result is checked 2, updated 1.
                int callaza_l_iUpdatedCount = 0;
                int callaza_l_iCheckedCount = 0;

                string callaza_l_sValue = "";
                string callaza_l_sCode = "";
                string callaza_l_sValue2 = "";
                // These user data sources are bound to matrix columns; GetLineData(i) copies row i
                // into them, and the values are read back through ValueEx.
                UserDataSource S_Kod1 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Kod1");
                UserDataSource S_Kod2 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Kod2");
                UserDataSource S_MJ = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_MJ");
                CALLAZA_ResultSP callaza_l_dfxresultSP;
                ArrayList callaza_l_alParams = new ArrayList();
                // Matrix rows are 1-based, so the loop runs from 1 up to and including RowCount.
                for (int i = 1; i <= callaza_i_sboMatrix.RowCount; i++)
                {
                    callaza_i_sboMatrix.GetLineData(i);

                    callaza_l_sValue = S_Kod2.ValueEx.Trim();
                    if (callaza_l_sValue != "")
                    {
                        callaza_l_iCheckedCount++;

                        callaza_l_sCode = S_Kod1.ValueEx.Trim();
                        callaza_l_sValue2 = S_MJ.ValueEx.Trim();

                        // A new procedure object is built for each row, while the one parameter
                        // list is cleared and refilled, so stale values never carry over.
                        CALLAZA_StoredProc callaza_l_dsp = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                        callaza_l_alParams.Clear();
                        callaza_l_alParams.Add(callaza_l_sCode);
                        callaza_l_alParams.Add(callaza_l_sValue);
                        callaza_l_alParams.Add(callaza_l_sValue2);
                        callaza_l_alParams.Add(callaza_i_sNeplatne);
                        // The procedure takes five values in this order: code, new value, MJ
                        // value, per-user table name, and "Y" or "N" from the SKAT column check.
                        callaza_l_alParams.Add(_bExistsSKAT ? "Y" : "N");
                        // The procedure name is "sp_" followed by the add-on prefix namespace, the
                        // add-on code and "_ReplaceValuesCS".
                        callaza_l_dfxresultSP = callaza_l_dsp.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_ReplaceValuesCS", callaza_l_alParams);

                        if(callaza_l_dfxresultSP.CALLAZA_p_IsError)
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dfxresultSP.CALLAZA_p_ErrorCode 
                                + callaza_l_dfxresultSP.CALLAZA_p_ErrorMsg
                                + "\r\n" + callaza_l_sCode, 1, "", "", ""); 
                            // The first error shows its code, message and the row code, then ends
                            // the loop, so later rows are not sent.
                            break;
                        }

                        callaza_l_iUpdatedCount++;
                    }
                }

                // The summary appears only when at least one row succeeded; %par1% becomes the
                // updated count and %par2% the checked count.
                if (callaza_l_iUpdatedCount > 0)
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ModifyValuesIOCS_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_iUpdatedCount.ToString());
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_l_iCheckedCount.ToString());

                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
        }

        /// <summary>
        /// Aktualizace
        /// </summary>
        private void CALLAZA_m_Refresh(bool callaza_a_bFirstTime)
        {
            // Only refreshes after load show the status message; it is cleared at the end of a
            // successful refresh.
            if (!callaza_a_bFirstTime)
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sMessage, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);
            }

            try
            {
                string callaza_l_sSql = callaza_i_sSelectNeplatne.Replace("callaza_parameter2", callaza_i_sPlatne);
                callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter3", callaza_i_sNeplatne);
                callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter4", _bExistsSKAT ? "Y" : "N");
                // The second template needs both table names and the SKAT flag "Y" or "N"; the
                // result is stored in callaza_i_dtNeplatne.
                callaza_i_dtNeplatne = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSql);

                if (callaza_a_bFirstTime) 
                {
                    // The matrix object is fetched once, during load, and kept for
                    // CALLAZA_m_ModifyValuesIOCS.
                    callaza_i_sboMatrix = (Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_MSK").Specific;
                }

                if (callaza_a_bFirstTime) 
                {
                    // Col3 combo valid values come from the ColVV template with the table name as
                    // callaza_parameter2 and are set only on the first refresh.
                    callaza_l_sSql = callaza_i_sSelectColVV.Replace("callaza_parameter2", callaza_i_sPlatne);
                    base.CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "Col3", callaza_l_sSql, false);
                }

                callaza_l_sSql = callaza_i_sSelectPocty.Replace("callaza_parameter2", callaza_i_sPlatne);
                callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter3", callaza_i_sNeplatne);
                // The counts query is read into the form data supply and moved to its first
                // record. This has to happen before CALLAZA_ESK is read below, because that field
                // shows the count from this query.
                CALLAZA_p_FormDataSupply.CALLAZA_p_AlwaysRefreshRecord = true;
                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_l_sSql);
                CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                // While the count in CALLAZA_ESK is not "0", the other three types stay disabled,
                // so rows of type SK have to be resolved first.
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

                // On an exception this line is skipped; the status message stays and the exception
                // text is shown in a message box instead.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }

            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Zdvojení apostrofů v hodnotě vkládané do SQL
        /// </summary>
        private static string CALLAZA_m_SqlEscape(string callaza_a_sValue)
        {
            // A null value is passed back unchanged, since calling Replace on null would throw.
            if (callaza_a_sValue == null)
            {
                return null;
            }
            // Each apostrophe is doubled, so a'b becomes a''b inside a quoted SQL literal.
            return callaza_a_sValue.Replace("'", "''");
        }
        #endregion Private methods

        #region Global Variables

        //Objekty
        private CALLAZA_AddOn callaza_i_clsAddOn = null;

        //SBO objekty
        SAPbouiCOM.Matrix callaza_i_sboMatrix;

        /// <summary>
        /// Form key used, with the add-on code, to look up the localized message texts.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FDACS";
		private string callaza_i_sErrMsg = string.Empty;

		/// <summary>
		/// Per-user work table names stay empty until CALLAZA_m_LoadForm fills them.
		/// </summary>
		private string callaza_i_sPlatne = "";
        private string callaza_i_sNeplatne = "";
        private System.Data.DataTable callaza_i_dtPlatne;
        private System.Data.DataTable callaza_i_dtNeplatne;
		private string callaza_i_sMessage = "";

		private string callaza_i_sL3 = "";

		/// <summary>
		/// Starts as "SK", so the link handler can read the CALLAZA_LSK label before any type
		/// button has been pressed.
		/// </summary>
		private string _sTyp = "SK";
		private bool _bExistsSKAT;

        /// <summary>
        /// SQL templates read once in the constructor and filled again by string replacement each
        /// time they are used.
        /// </summary>
        private string callaza_i_sSelectPlatne = "";
        private string callaza_i_sSelectNeplatne = "";
        private string callaza_i_sSelectPocty = "";
        private string callaza_i_sSelectMatrix = "";
        private string callaza_i_sSelectColVV = "";
        private string callaza_i_sSelectDelete = "";

        private string callaza_i_sSelectOITM = "";
        private string _sSelectMJ = "";

        #endregion Global Variables
    }

}
