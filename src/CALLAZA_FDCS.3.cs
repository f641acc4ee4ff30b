using System;
using System.Collections;
using System.Data;

// ReSharper disable EmptyGeneralCatchClause
// ReSharper disable EmptyNamespace
// ReSharper disable FunctionComplexityOverflow
namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FDCS : Base.Form.CALLAZA_Form
    {
        #region CONSTRUCTOR

        public CALLAZA_FDCS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName = "CALLAZA_FDCS";

            callaza_i_sErrMsg = string.Empty;                                                                              //Inicializacia premennej pre ukladanie chybovych hlasok
            callaza_i_sPlatnostCiselnika = "";                                                                             //Inicializacia premennej pre platnost ciselnikov EK a EP
            callaza_i_sSelectCS1 = "";                                                                                     //Inicializacia premennej pre ukladanie CS1
            callaza_i_sSelectCS2 = "";                                                                                     //Inicializacia premennej pre ukladanie CS2
            callaza_i_sSelectCS3 = "";                                                                                     //Inicializacia premennej pre ukladanie CS3
            callaza_i_sSelectCS4 = "";                                                                                     //Inicializacia premennej pre ukladanie CS4
            callaza_i_sSelectCS5 = "";                                                                                     //Inicializacia premennej pre ukladanie CS5
            callaza_i_sSelectCS6 = "";                                                                                     //Inicializacia premennej pre ukladanie CS6
            callaza_i_sSelectPocet = "";                                                                                   //Inicializacia premennej pre ukladanie selectu z XML suboru pre zistenie rozpoznania, ci ide o vetev
            callaza_i_sSelectCS11 = "";                                                                                    //Inicializacia premennej pre ukladanie CS11
            callaza_i_sSelectCS12 = "";                                                                                    //Inicializacia premennej pre ukladanie CS12
            callaza_i_sSelectCS13 = "";                                                                                    //Inicializacia premennej pre ukladanie CS13
            callaza_i_sSelectCS14 = "";                                                                                    //Inicializacia premennej pre ukladanie CS14
            callaza_i_sSelectCS15 = "";                                                                                    //Inicializacia premennej pre ukladanie CS15
            callaza_i_sSelectCS16 = "";                                                                                    //Inicializacia premennej pre ukladanie CS16
            callaza_i_sSelectPocetCZ = "";                                                                                 //Inicializacia premennej pre ukladanie selectu z XML suboru pre zistenie rozpoznania, ci ide o vetev pre CZ
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Must run before any parent-specific field is used; it stores the caller in the one
            // field matching its runtime type.
            CALLAZA_m_SettingParentObjects();

            callaza_i_sSelectCS1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);                  //Ulozenie selectu 1 do premennej sSelectCS1
            callaza_i_sSelectCS2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);                  //Ulozenie selectu 2 do premennej sSelectCS2
            callaza_i_sSelectCS3 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);                  //Ulozenie selectu 3 do premennej sSelectCS3
            callaza_i_sSelectCS4 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);                  //Ulozenie selectu 4 do premennej sSelectCS4
            callaza_i_sSelectCS5 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);                  //Ulozenie selectu 5 do premennej sSelectCS5
            callaza_i_sSelectCS6 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);                  //Ulozenie selectu 6 do premennej sSelectCS6
            callaza_i_sSelectPocet = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);                //Ulozenie selectu 7 zo suboru XML do premennej sSelectPocet
            callaza_i_sSelectCS11 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);                //Ulozenie selectu 11 do premennej sSelectCS11 (CZECH)
            callaza_i_sSelectCS12 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 12);                //Ulozenie selectu 12 do premennej sSelectCS12 (CZECH)
            callaza_i_sSelectCS13 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 13);                //Ulozenie selectu 13 do premennej sSelectCS13 (CZECH)
            callaza_i_sSelectCS14 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 14);                //Ulozenie selectu 14 do premennej sSelectCS14 (CZECH)
            callaza_i_sSelectCS15 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 15);                //Ulozenie selectu 15 do premennej sSelectCS15 (CZECH)
            callaza_i_sSelectCS16 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 16);                //Ulozenie selectu 16 do premennej sSelectCS16 (CZECH)
            callaza_i_sSelectPocetCZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 17);             //Ulozenie selectu 17 zo suboru XML do premennej sSelectPocetCZ (CZECH)

            //Ak ide o formular CZ tak sa zaradia specificke selekty do spolocnych poloziek
            if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
            {
                // For the Czech variant the Czech queries replace the common slots, so the rest of
                // the form uses queries 1 to 6 and the count query without checking the country
                // again.
                callaza_i_sSelectCS1 = callaza_i_sSelectCS11;
                callaza_i_sSelectCS2 = callaza_i_sSelectCS12;
                callaza_i_sSelectCS3 = callaza_i_sSelectCS13;
                callaza_i_sSelectCS4 = callaza_i_sSelectCS14;
                callaza_i_sSelectCS5 = callaza_i_sSelectCS15;
                callaza_i_sSelectCS6 = callaza_i_sSelectCS16;
                callaza_i_sSelectPocet = callaza_i_sSelectPocetCZ;
            }
        }

        private void CALLAZA_m_SettingParentObjects()
        {
            // A null parent leaves every typed parent field null; loading the form then fails,
            // because the date lookup reads the parent's type.
            if (CALLAZA_p_ParentObject == null)
                return;

            string parent = CALLAZA_p_ParentObject.GetType().FullName;

            // The match is on the full type name, so a derived or renamed caller type sets none of
            // the fields.
            switch (parent)
            {
                case "CALLAZA.INTRASTAT.CALLAZA_SAPMENU":
                    callaza_i_clsSAPMENU = (CALLAZA_SAPMENU)CALLAZA_p_ParentObject;
                    break;
                case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU":
                    callaza_i_clsFDPOLU = (CALLAZA_FDPOLU)CALLAZA_p_ParentObject;
                    break;
                case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ":
                    callaza_i_clsFDPOLCZ = (CALLAZA_FDPOLCZ)CALLAZA_p_ParentObject;
                    break;
                case "CALLAZA.INTRASTAT.CALLAZA_FDVZP":
                    callaza_i_clsFDVZP = (CALLAZA_FDVZP)CALLAZA_p_ParentObject;
                    break;
                case "CALLAZA.INTRASTAT.CALLAZA_SAPFORM":
                    callaza_i_clsSAPFORM = (CALLAZA_SAPFORM)CALLAZA_p_ParentObject;
                    break;
            }
        }

        #endregion

        #region PROPERTIES

        public CALLAZA_AddOn CALLAZA_p_AddOn => callaza_i_clsAddOn;

        public CALLAZA_Bussiness CALLAZA_p_Bussiness => CALLAZA_p_AddOn.CALLAZA_p_Bussiness;

        #endregion

        #region OVERRIDE

        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_VytvorALZoznamSelectov();                                                                            //Vytvorenie ArrayListu pre zaznamenavanie prechadzajucich selectov
            CALLAZA_m_LoadForm();                                                                                          //Metoda pre vykreslenie formulara pri otvoreni (+ zobrazenie kodov / popisov polozok zaslanych volajucim formularom)

            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Releases the document form's flag so it can open the code list again after this form
            // closes.
            if (callaza_i_clsSAPFORM != null)
            {
                callaza_i_clsSAPFORM.CALLAZA_p_CS_Activated = false;
            }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_MCS":                                                                                        //Ak sa klikne do matice
                    {
                        // Row 0 is the header; only data rows load a description.
                        if (pVal.Row > 0)
                        {
                            try
                            {
                                // The form is frozen while the description is loaded and unfrozen
                                // in finally even if a query fails.
                                CALLAZA_p_SboForm.Freeze(true);
                                CALLAZA_m_DetailRiadkaFDCS(ref pVal);                                                      //Metoda pre nacitanie detailu (Popisu) ciselnika pre Riadok FDCS
                            }
                            finally
                            {
                                CALLAZA_p_SboForm.Freeze(false);
                            }
                        }
                    }
                    break;
                // Button "5" steps back one level in the list history.
                case "5":
                    {
                        try
                        {
                            CALLAZA_m_LoadingBegin(CALLAZA_p_LoadingMessage);
                            CALLAZA_p_SboForm.Freeze(true);
                            CALLAZA_m_NaplnMaticuPredchadzajucimSelectom();                                                //Metoda pre vlozenie predchadzajucich zobrazovacich dat zo stacku
                        }
                        finally
                        {
                            CALLAZA_p_SboForm.Freeze(false);
                            CALLAZA_m_LoadingEnd();
                        }
                    }
                    break;
            }

            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "CALLAZA_MCS" && pVal.Row > 0)                                                             //Ak sa dvojklikne do matice
            {
                // No finally here: the called method lifts the freeze and the loading message
                // itself, including when it closes the form.
                CALLAZA_m_LoadingBegin(CALLAZA_p_LoadingMessage);
                CALLAZA_p_SboForm.Freeze(true);

                CALLAZA_m_PrenosUdajovDoFDPOL(ref pVal);                                                                   //Prenos udajov do formulara, ktory vyvolal toto okno, alebo naplnenie matice dalsou urovnou
            }

            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Metoda pre vykreslenie formulara. Platnost ciselnika sa vypocita na zaklade datumu, potom sa vykona select podla zadaneho kodu a popisu.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            bool bFreeze = false;
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);                                    //Vypnutie vsetkych tlacidiel

                string sDate = "";                                                                                     //Inicializacia premennej 
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.INTRASTAT.CALLAZA_SAPMENU":
                        // Callers without a document date pass "00000000", so the validity
                        // condition is built from that fixed value.
                        sDate = "00000000";
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU":
                        sDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDPOLU.CALLAZA_p_SboForm, "CALLAZA_EDATF").ToString(), false, CALLAZA_p_SboCompany);
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ":
                        sDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDPOLCZ.CALLAZA_p_SboForm, "CALLAZA_EDATF").ToString(), false, CALLAZA_p_SboCompany);
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDVZP":
                        sDate = "00000000";
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_SAPFORM":
                        // The SAP document path supplies the date through the parameter dictionary
                        // under "DAT".
                        sDate = callaza_i_clsSAPFORM.CALLAZA_p_CS_Params["DAT"].ToString();
                        break;
                }

                // The validity condition comes from the document date and is substituted as
                // parameter 3 into every query on this form, so all levels and details use the
                // same code list version.
                callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(sDate);                   //Platnost ciselnika sa vypocitava na zaklade datumu

                CALLAZA_p_SboForm.Freeze(true);
                bFreeze = true;
                // Starts false so that only the top-level list gets "+" markers.
                callaza_loc_bPouzitySelect45 = false;
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EKOD", CALLAZA_GlobalVars.callaza_FDCS_EKod);
                // The description is only copied from the item forms; other callers show just the
                // code.
                if (CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDPOLU") != -1 || CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDPOLCZ") != -1)
                {
                    // Cut to 100 characters to fit the description field.
                    string sPopis = CALLAZA_GlobalVars.callaza_FDCS_EPopis.Length > 100 ? CALLAZA_GlobalVars.callaza_FDCS_EPopis.Substring(0, 100) : CALLAZA_GlobalVars.callaza_FDCS_EPopis;
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EPOP", sPopis);       //Prenos popisu (max. 100 znakov) z formulara poloziek
                }

                // Starting query by input: no code and no description opens the top level and
                // records it as the first history entry; code only uses query 1, description only
                // query 2, both query 3. Only the top-level start is stored, so going back is
                // possible only when browsing began from the top.
                if (CALLAZA_GlobalVars.callaza_FDCS_EKod == "")
                {
                    if (CALLAZA_GlobalVars.callaza_FDCS_EPopis == "")
                    {
                        callaza_loc_bPouzitySelect45 = true;
                        CALLAZA_m_PridajSelectDoZoznamuSelectov(CALLAZA_m_Select(4));                                          //Metoda pre vlozenie noveho selectu do zoznamu stacku selectov
                    }
                    else
                        CALLAZA_m_Select(2);
                }
                else
                {
                    if (CALLAZA_GlobalVars.callaza_FDCS_EPopis == "")
                        CALLAZA_m_Select(1);
                    else
                        CALLAZA_m_Select(3);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The form is unfrozen only if it was frozen, so an error before the freeze does
                // not unbalance Freeze calls.
                if (bFreeze)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                }
            }
        }

        /// <summary>
        /// Metoda pre nacitanie selectu dat z DB na zaklade UID selectu. Parametre sa dopracuju, volanie CALLAZA_m_NaplnMaticuZoSelectu.
        /// </summary>
        /// <param name="callaza_a_iSelectUID">UID selectu na zaklade ktoreho sa spravi vykonanie selectu na DB</param>
        /// <returns>string</returns>
        private string CALLAZA_m_Select(int callaza_a_iSelectUID)
        {
            string sSelect = "";
            // Single quotes are doubled because the values are pasted straight into the SQL text.
            string sKod = (CALLAZA_GlobalVars.callaza_FDCS_EKod ?? "").Replace("'", "''");
            string sPopis = (CALLAZA_GlobalVars.callaza_FDCS_EPopis ?? "").Replace("'", "''");
            try
            {
                switch (callaza_a_iSelectUID)
                {
                    case 1:
                        {
                            sSelect = callaza_i_sSelectCS1;
                        }
                        break;
                    case 2:
                        {
                            sSelect = callaza_i_sSelectCS2;
                        }
                        break;
                    case 3:
                        {
                            sSelect = callaza_i_sSelectCS3;
                        }
                        break;
                    case 4:
                        {
                            sSelect = callaza_i_sSelectCS4;
                        }
                        break;
                    case 5:
                        {
                            sSelect = callaza_i_sSelectCS5;
                        }
                        break;
                    case 6:
                        {
                            sSelect = callaza_i_sSelectCS6;
                        }
                        break;
                    // Only queries 1 to 6 exist; any other number is a programming error and is
                    // reported with the form's error text.
                    default:
                        {
                            callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_Select_01");
                            throw new Exception(callaza_i_sErrMsg);
                        }
                }

                // The queries from the XML file carry callaza_parameter1..3 placeholders for code,
                // description and validity condition; Replace changes every occurrence.
                sSelect = sSelect.Replace("callaza_parameter1", sKod);
                sSelect = sSelect.Replace("callaza_parameter2", sPopis);
                sSelect = sSelect.Replace("callaza_parameter3", callaza_i_sPlatnostCiselnika);
                CALLAZA_m_NaplnMaticuZoSelectu(CALLAZA_p_SboForm, "CALLAZA_MCS", sSelect);                                             //Volanie metody pre naplnenie data sources z vysledku selectu

                return sSelect;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Metoda pre naplnenie matice podla Selectu
        /// </summary>
        /// <param name="callaza_a_sboForm">Form, v ktorom sa naplna matica</param>
        /// <param name="callaza_a_sItemName">Nazov objektu</param>
        /// <param name="callaza_a_sSelect">String pre Select na zaklade ktoreho sa matica naplni</param>
        public void CALLAZA_m_NaplnMaticuZoSelectu(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemName, string callaza_a_sSelect)
        {
            SAPbouiCOM.Matrix sboMatrix = null;
            SAPbouiCOM.Columns sboColumns = null;
            SAPbouiCOM.UserDataSources sboDataSources = null;
            SAPbouiCOM.UserDataSource sboDataSource = null;
            ArrayList alColumn = new ArrayList();
            ArrayList alDataSources = new ArrayList();
            ArrayList alAlias = new ArrayList();

            string sAlias = "";
            string sPolST = "";
            string sPolUzols = "";
            string sPolUroven = "";
            string sCheckSelectString = "";

            try
            {
                sboDataSources = callaza_a_sboForm.DataSources.UserDataSources;

                sboMatrix = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sItemName).Specific;            //Priradi do objektu formu novu maticu
                sboColumns = sboMatrix.Columns;                                             //Priradi vsetky stlpce k objektu z formu
                // Clearing the matrix first means a failing query leaves an empty list rather than
                // stale rows.
                sboMatrix.Clear();                                                          //Vymaze vsetky riadky v matici

                DataTable dsRecords = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelect);

                //Pomocny cyklus pre vytvorenie listu s pouzitymi data sources na zaklade data aliasov pouzitych stlpcoch
                foreach (SAPbouiCOM.Column cColumn in sboColumns)
                {
                    // Only data-bound columns take part; their position in alColumn is the index
                    // used both for the alias and for the data source below, so the three lists
                    // stay aligned.
                    if (cColumn.DataBind.DataBound)
                    {
                        alColumn.Add(cColumn);                                              //Pridanie stlpca do zoznamu
                        sAlias = cColumn.DataBind.Alias;                                     //Ziskanie data alias-u pouzitehon v select-e
                        alAlias.Add(sAlias);                                                //Data aliasy si vlozi do alAlias
                        sboDataSource = sboDataSources.Item(sAlias);                         //Vrati UserDataSource k Data Aliasu
                        alDataSources.Add(sboDataSource);
                    }
                }

                // Each result row becomes one matrix row; column 1 and column 2 values are read
                // first because the marker in column 0 is computed from them before any cell is
                // written.
                foreach (DataRow drReader in dsRecords.Rows)
                {
                    // Relies on the bound columns keeping their matrix order: index 1 holds the
                    // node key and index 2 the level that the count query takes as parameters 1
                    // and 2. A matrix with fewer than three bound columns leaves them empty.
                    foreach (SAPbouiCOM.Column cColumn in alColumn)
                    {
                        int iIndex = alColumn.IndexOf(cColumn);
                        switch (iIndex)
                        {
                            case 1:
                                sPolUzols = drReader[alAlias[1].ToString()].ToString();
                                break;
                            case 2:
                                sPolUroven = drReader[alAlias[2].ToString()].ToString();
                                break;
                        }

                        if (iIndex == 2)
                        {
                            break;
                        }
                    }

                    foreach (SAPbouiCOM.Column cColumn in alColumn)                                                            //Naplnenie dat Matice z DataSources
                    {
                        int i = alColumn.IndexOf(cColumn);
                        sboDataSource = (SAPbouiCOM.UserDataSource)alDataSources[i];

                        // Column 0 is not read from the row but set to a marker: "=" when the
                        // count query returns "0" (no children, a final code), otherwise "+" for a
                        // branch that can be opened, or empty when the load did not come from a
                        // drill-down query.
                        if (i == 0)
                        {
                            sCheckSelectString = callaza_i_sSelectPocet.Replace("callaza_parameter1", sPolUzols);
                            sCheckSelectString = sCheckSelectString.Replace("callaza_parameter2", sPolUroven);
                            sCheckSelectString = sCheckSelectString.Replace("callaza_parameter3", callaza_i_sPlatnostCiselnika);

                            // One extra database query runs per displayed row, so a list of 500
                            // codes costs 501 round trips.
                            if (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sCheckSelectString) == "0")
                                sboDataSource.ValueEx = "=";
                            else
                                sboDataSource.ValueEx = callaza_loc_bPouzitySelect45 ? "+" : "";
                        }
                        else
                            sboDataSource.ValueEx = drReader[alAlias[i].ToString()].ToString();
                    }

                    sboMatrix.AddRow();
                }

                // Selection mode is set after the rows exist, so a click highlights the whole row.
                sboMatrix.SelectionMode = SAPbouiCOM.BoMatrixSelect.ms_Auto;                                               //Nova vlastnost verzia 8

                // The flag is consumed by one fill only; every caller that wants "+" markers must
                // set it again right before filling.
                callaza_loc_bPouzitySelect45 = false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Metoda pre nacitanie detailneho popisu polozky (riadok formulara FDCS) z DB.
        /// </summary>
        /// <param name="callaza_a_parameter1">Parameter pre Select1</param>
        /// <param name="callaza_a_parameter2">Parameter pre Select2</param>
        private void CALLAZA_m_DetailPolozky(string callaza_a_parameter1, string callaza_a_parameter2)
        {
            string sSelectCS = "";
            string sTextPopisCiastkovy = "";

            try
            {
                sSelectCS = callaza_i_sSelectCS6;
                sSelectCS = sSelectCS.Replace("callaza_parameter1", callaza_a_parameter1);
                sSelectCS = sSelectCS.Replace("callaza_parameter2", callaza_a_parameter2);
                sSelectCS = sSelectCS.Replace("callaza_parameter3", callaza_i_sPlatnostCiselnika);

                DataTable dtSelect = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelectCS);

                // Walks up the hierarchy one parent per query, prepending each partial
                // description, so the top level ends up first and the clicked row last; for
                // example three levels give "Chapter\r\nHeading\r\nRow\r\n".
                while (dtSelect.Rows.Count > 0)
                {
                    callaza_a_parameter1 = dtSelect.Rows[0]["RodicKod"].ToString();
                    callaza_a_parameter2 = dtSelect.Rows[0]["RodicPL"].ToString();

                    sTextPopisCiastkovy = dtSelect.Rows[0]["PopisCiastkovy"] + "\r\n" + sTextPopisCiastkovy;

                    sSelectCS = callaza_i_sSelectCS6;
                    sSelectCS = sSelectCS.Replace("callaza_parameter1", callaza_a_parameter1);
                    sSelectCS = sSelectCS.Replace("callaza_parameter2", callaza_a_parameter2);
                    sSelectCS = sSelectCS.Replace("callaza_parameter3", callaza_i_sPlatnostCiselnika);

                    //Slucka
                    if (dtSelect.Rows[0]["RodicKod"].ToString() == "" || dtSelect.Rows[0]["RodicPL"].ToString() == "")
                        break;
                    dtSelect = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelectCS);
                }

                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_TPOL", sTextPopisCiastkovy);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Metoda pre nacitanie detailneho popisu polozky (riadok formulara FDCS) z DB.
        /// </summary>
        /// <param name="callaza_a_parameter1">Parameter pre Select1</param>
        /// <param name="callaza_a_parameter2">Parameter pre Select2</param>
        private void CALLAZA_m_DalsiDetailPolozky(string callaza_a_parameter1, string callaza_a_parameter2)
        {
            string sSelectCS = "";
            string sTextPopisCiastkovy = "";

            try
            {
                sSelectCS = callaza_i_sSelectCS6;
                sSelectCS = sSelectCS.Replace("callaza_parameter1", callaza_a_parameter1);
                sSelectCS = sSelectCS.Replace("callaza_parameter2", callaza_a_parameter2);
                sSelectCS = sSelectCS.Replace("callaza_parameter3", callaza_i_sPlatnostCiselnika);
                DataTable dtSelect = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelectCS);
                // Only the clicked row's own partial description is shown, without its ancestors;
                // an empty result throws here on Rows[0].
                sTextPopisCiastkovy += dtSelect.Rows[0]["PopisCiastkovy"] + "\r\n";

                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_TPOL", sTextPopisCiastkovy);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Metoda pre nacitanie detailneho popisu polozky (riadok formulara FDCS) z DB (okolo riadku).
        /// </summary>
        /// <param name="pVal"></param>
        private void CALLAZA_m_DetailRiadkaFDCS(ref SAPbouiCOM.ItemEvent pVal)
        {
            int iRow = 0;
            string sParameter1 = "";
            string sParameter2 = "";

            try
            {
                // GetLineData copies the clicked row into the user data sources, which are then
                // read as S_Col1 (code) and S_Col2 (level).
                iRow = pVal.Row;
                ((SAPbouiCOM.Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_MCS").Specific).GetLineData(iRow);

                //Zistenie hondot parametrov podla kliknutia do riadku matice
                sParameter1 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col1").ValueEx;
                sParameter2 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col2").ValueEx;

                CALLAZA_m_DetailPolozky(sParameter1, sParameter2);                                                             //Metoda pre nacitanie detailu (Popisu) ciselnika pre Podriadkovy FDPOL
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Metoda pre nacitanie detailneho popisu polozky (riadok formulara FDCS) z DB (okolo riadku).
        /// </summary>
        /// <param name="pVal"></param>
        private void CALLAZA_m_DalsiPopisDetailuPolozky(ref SAPbouiCOM.ItemEvent pVal)
        {
            int iRow = 0;
            string sParameter1 = "";
            string sParameter2 = "";

            try
            {
                iRow = pVal.Row;
                ((SAPbouiCOM.Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_MCS").Specific).GetLineData(iRow);

                //Zistenie hondot parametrov podla kliknutia do riadku matice
                sParameter1 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col1").ValueEx;
                sParameter2 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col2").ValueEx;

                CALLAZA_m_DalsiDetailPolozky(sParameter1, sParameter2);                                                        //Metoda pre nacitanie detailu (Popisu) ciselnika pre Dalsi Podriadkovy FDPOL
            }
            catch (Exception ex)
            {
                // Errors carrying the "[66000-31]" code are swallowed so a drill-down still
                // finishes when the detail lookup fails with that message; any other error
                // propagates.
                if (ex.Message.IndexOf("[66000-31]") < 0)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Metoda pre prenos koda a popisu FDPOL od klikania do poli matice vo FDCS
        /// </summary>
        /// <param name="pVal">ItemEvent Buble</param>
        private void CALLAZA_m_PrenosUdajovDoFDPOL(ref SAPbouiCOM.ItemEvent pVal)
        {
            SAPbouiCOM.UserDataSource sboDataSource = null;
            int iRow = 0;
            bool isException = false;

            try
            {
                iRow = pVal.Row;
                ((SAPbouiCOM.Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_MCS").Specific).GetLineData(iRow);

                // The "#" data source holds the marker written into column 0 during the fill,
                // which decides whether a double click picks the code or opens the next level.
                sboDataSource = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("#");
                //KONCOVY LIST
                if (sboDataSource.ValueEx == "=")
                {
                    // Without a modal parent there is nowhere to return a value, so a final code
                    // is only browsed; the form stays open and the freeze set by the caller is
                    // lifted here.
                    if (CALLAZA_p_ModalParent == null)
                    {
                        CALLAZA_p_SboForm.Freeze(false);
                        CALLAZA_m_LoadingEnd();
                        return;
                    }

                    //EXKOD
                    sboDataSource = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col1");
                    //SAPFORM
                    if (callaza_i_clsSAPFORM != null)
                    {
                        // The SAP document path passes its target matrix and row through the
                        // parameter dictionary; the row is unboxed as int, so the caller must
                        // store an int there.
                        SAPbouiCOM.Matrix sboMTX = (SAPbouiCOM.Matrix)callaza_i_clsSAPFORM.CALLAZA_p_CS_Params["MTX"];
                        CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(sboMTX, "U_CALLAZA_KOD", (int)callaza_i_clsSAPFORM.CALLAZA_p_CS_Params["ROW"], sboDataSource.ValueEx);

                        // The unit is written only where the document column allows editing, so a
                        // read-only unit column keeps its value.
                        if (sboMTX.Columns.Item("U_CALLAZA_MJ").Editable)
                        {
                            sboDataSource = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col5");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(sboMTX, "U_CALLAZA_MJ", (int)callaza_i_clsSAPFORM.CALLAZA_p_CS_Params["ROW"], sboDataSource.ValueEx);
                        }

                        // Cleared before closing so the document form can open a new code list
                        // later; the close handler clears it too.
                        callaza_i_clsSAPFORM.CALLAZA_p_CS_Activated = false;
                    }

                    else
                    {
                        // For the add-on's own forms the target is addressed by the form
                        // identifier kept in the global, not through the parent object.
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDPOL, "CALLAZA_EKOD", sboDataSource.ValueEx);

                        if (CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDPOLU") != -1 || CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDPOLCZ") != -1 || CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDVZP") != -1)
                        {
                            sboDataSource = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col5");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDPOL, "CALLAZA_EMJ", sboDataSource.ValueEx);
                            //Pocas nastavovania akcie "UPDATE" chceme u poloziek aj text pre popis KN
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDPOL, "CALLAZA_TDSC", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_TPOL"));
                        }
                    }

                    // After Close the form object can no longer be unfrozen, so isException tells
                    // the finally block to skip Freeze(false).
                    CALLAZA_m_LoadingEnd();
                    CALLAZA_p_SboForm.Close();
                    isException = true;
                }
                // MIESTNY LIST
                else if (sboDataSource.ValueEx == "+")
                {
                    // The chosen row becomes the new search code and description, so the level
                    // query receives it as parameters 1 and 2.
                    CALLAZA_GlobalVars.callaza_FDCS_EKod = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col1").ValueEx;
                    CALLAZA_GlobalVars.callaza_FDCS_EPopis = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col2").ValueEx;

                    callaza_loc_bPouzitySelect45 = true;
                    // The level query string is pushed onto the history so button "5" can return
                    // to it.
                    CALLAZA_m_PridajSelectDoZoznamuSelectov(CALLAZA_m_Select(5));               //Metoda pre vlozenie noveho selectu do zoznamu stacku selectov
                    CALLAZA_m_DalsiPopisDetailuPolozky(ref pVal);                           //Metoda pre nacitanie detailu (Popisu) ciselnika pre Dalsi Podriadkovy FDPOL
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (!isException)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                }
                CALLAZA_m_LoadingEnd();
            }
        }

        /// <summary>
        /// Metoda pre pridanie aktualneho selectu do zoznamu stacku selectov
        /// </summary>
        /// <param name="callaza_a_sSelect">Pridavany select</param>
        private void CALLAZA_m_PridajSelectDoZoznamuSelectov(string callaza_a_sSelect)
        {
            try
            {
                callaza_loc_alZoznamSelectov.Add(callaza_a_sSelect);
                // The back button only appears once there is an earlier level to return to; the
                // first entry is the starting list.
                if (callaza_loc_alZoznamSelectov.Count > 1)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_VisibleItem(CALLAZA_p_SboForm, "5");     //Spravi viditelnym tlacidlo 5
                    CALLAZA_p_SboForm.Update();                                             //Prerefreshovanie formulara
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Metoda pre odstranenie selectu zo zoznamu stacku selectov
        /// </summary>
        /// <param name="callaza_a_iIndexOfAL">Odstranovany index v stack-u selectov</param>
        private void CALLAZA_m_OdstranSelectZoZoznamuSelectov(int callaza_a_iIndexOfAL)
        {
            try
            {
                callaza_loc_alZoznamSelectov.RemoveAt(callaza_a_iIndexOfAL);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Metoda pre vytvorenie ArrayListu pre zaznamenavanie prechadzajucich selectov
        /// </summary>
        private void CALLAZA_m_VytvorALZoznamSelectov()
        {
            try
            {
                callaza_loc_alZoznamSelectov = new ArrayList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Metoda pre naplnenie matice predchadzajucim selectom zo stacku selectov
        /// </summary>
        private void CALLAZA_m_NaplnMaticuPredchadzajucimSelectom()
        {
            int i = 0;
            string sPredchadzajuciSelect = "";
            try
            {
                // The history's last entry is the list currently shown, so going back re-runs the
                // entry before it (Count - 2). With a single entry the same list is simply
                // reloaded.
                i = callaza_loc_alZoznamSelectov.Count;

                if (i == 1)
                {
                    sPredchadzajuciSelect = callaza_loc_alZoznamSelectov[0].ToString();
                }
                else if (i > 1)
                {
                    sPredchadzajuciSelect = callaza_loc_alZoznamSelectov[i - 2].ToString();
                }

                // Every entry in the history is a drill-down list, so branch rows get "+" markers
                // again.
                callaza_loc_bPouzitySelect45 = true;

                //Volanie metody pre naplnenie tabulky predchadzajucim selectom
                CALLAZA_m_NaplnMaticuZoSelectu(CALLAZA_p_SboForm, "CALLAZA_MCS", sPredchadzajuciSelect);

                // With an empty history i is 0 and RemoveAt(-1) throws; this only happens if the
                // back button is clicked before any list was stored.
                CALLAZA_m_OdstranSelectZoZoznamuSelectov(i - 1);                                  //Odstranenie naposledy pouziteho selectu zo zoznamu selectov

                // Hides the back button once only the starting list remains.
                if (callaza_loc_alZoznamSelectov.Count == 1)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_UnVisibleItem(CALLAZA_p_SboForm, "5");   //Spravi neviditelnym tlacidlo 5
                    CALLAZA_p_SboForm.Update();                                           //Prerefreshovanie formulara
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
