using System;
using SAPbouiCOM;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;

namespace CALLAZA.INTRASTAT
{
  public partial class CALLAZA_FZCIS : CALLAZA_Form
  {
    public CALLAZA_FZCIS(CALLAZA_AddOn callaza_a_clsAddOn,string callaza_a_sFormName,object callaza_a_ParentObject)
    : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn,callaza_a_sFormName,callaza_a_ParentObject)
    {
      callaza_i_sFormName      = "CALLAZA_FZCIS";           // Nazov formulara
      callaza_i_sErrMsg        = String.Empty;          // Hlasenie o chybe
      callaza_i_sUserTableName = "";                    // Pouzivatelska tabulka ciselnika
      callaza_i_sNameSpace     = "CALLAZA_";                // Namespace prefix
      callaza_i_sKodCiselnika  = "";                    // Kod ciselnika
      callaza_i_sWhereCiselnika = "";                   // Podmienka Where pre vyber riadkov zdrojoveho formulara
      callaza_i_sUnionCiselnika = "";                   // Doplnkove riadky pre zdrojovy formular (musia mat rovnaky format - pocet stlpcov)
      callaza_i_sMtxUID        = "";                    // UID pouzivatelskej matice ciselnika
      callaza_i_sIDCiselnik    = "";                    // ID polozky v matici ciselniku
      callaza_i_sKODCiselnik   = "";                    // Kod polozky v matici ciselniku
      callaza_i_sPlatnostCiselnika = "";                // Platnost riadku ciselnika ku dnesnemu datumu
      callaza_i_sSelectMatrix  = "";                    // Prikaz SQL na nacitanie zaznamov do matice

      // Has to be set before the selects are built, because CALLAZA_p_Bussiness reads through this
      // add-on object.
      callaza_i_clsAddOn = callaza_a_clsAddOn;

      // Rozparsovanie rodicovskeho objektu
      CALLAZA_m_SettingParentObjects();

      // Rozparsovanie SQL selectu podla kodu ciselnika
      CALLAZA_m_SettingFormSelects();
    }

    #region Inicializacia formulara
    // -----------------------------------------------------------------------------------------------------
    // Rozparsovanie dat z volajuceho formulara
    //
    // Datum      : 11.08.2017
    //
    // Vstupne parametre   :
    // - ziadne
    //
    // Vystupne parametre  :
    // - ziadne
    // -----------------------------------------------------------------------------------------------------
    private void CALLAZA_m_SettingParentObjects()
    {
      if (CALLAZA_p_ParentObject != null)
      {
        // The dispatch uses the full type name as a string, so renaming or moving any caller class
        // silently leaves the code empty and no select gets chosen.
        switch (((object)CALLAZA_p_ParentObject).GetType().FullName)
        {
          case "CALLAZA.INTRASTAT.CALLAZA_SAPMENU":
            callaza_i_clsSAPMENU = (CALLAZA_SAPMENU)((object)CALLAZA_p_ParentObject);
            callaza_i_sKodCiselnika = callaza_i_clsSAPMENU.CALLAZA_p_KodCiselnika;
            break;
          case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU":
            callaza_i_clsFDPOLU = (CALLAZA_FDPOLU)((object)CALLAZA_p_ParentObject);
            callaza_i_sKodCiselnika = callaza_i_clsFDPOLU.CALLAZA_p_KodCiselnika;
            break;
          case "CALLAZA.INTRASTAT.CALLAZA_FDVZP":
            callaza_i_clsFDVZP = (CALLAZA_FDVZP)((object)CALLAZA_p_ParentObject);
            callaza_i_sKodCiselnika = callaza_i_clsFDVZP.CALLAZA_p_KodCiselnika;
            break;
          // Only this caller supplies extra WHERE and UNION text; the other callers leave both
          // empty.
          case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ": // CR0018_2021
            callaza_i_clsFDPOLCZ = (CALLAZA_FDPOLCZ)((object)CALLAZA_p_ParentObject);
            callaza_i_sKodCiselnika   = callaza_i_clsFDPOLCZ.CALLAZA_p_KodCiselnika;
            callaza_i_sWhereCiselnika = callaza_i_clsFDPOLCZ.CALLAZA_p_WhereCiselnika;
            callaza_i_sUnionCiselnika = callaza_i_clsFDPOLCZ.CALLAZA_p_UnionCiselnika;
            break;
        }
      }
    }



    // -----------------------------------------------------------------------------------------------------
    // Rozparsovanie zdrojoveho SQL selectu, selekcia podla kodu ciselnika
    //
    // Datum      : 11.08.2017
    // 
    // Vstupne parametre   :
    // - ziadne
    //
    // Vystupne parametre  :
    // - ziadne
    // -----------------------------------------------------------------------------------------------------
    private void CALLAZA_m_SettingFormSelects()
    {
      switch(callaza_i_sKodCiselnika)
      {
        case "IOMJ": // Ciselnik merne jednotky statistiky
          // Under the "CZ" setting, the unit table uses a different stored select.
          if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
            callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName,11);
          else
            callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName,1);
          break;
        case "IODP": // Ciselnik druh pohybu tovaru
          callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName,2);
          break;
        case "IODD": // Ciselnik druh dopravy
          callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName,3);
          break;
        case "IODO": // Ciselnik druh obchodu
          callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName,4);
          break;
        case "IORG": // Ciselnik regiony
          callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName,5);
          break;
        case "IOVH": // Ciselnik vzduch hranice
          callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName,6);
          break;
        case "IOTD": // Ciselnik typ dodavky
          callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName,7);
          break;
        case "IOSZ": // Ciselnik stat (ich vert. clenenie)
          callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName,8);
          break;
        case "OCK": // Kurzovy listok
          // Only the exchange-rate list is editable. The other code tables skip the validity and
          // placeholder substitution that follows.
          callaza_i_bEdit = true;
          callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName,21);
          break;
        case "IOST": // Skupina tovarov
          callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName,9);
          break;
      }

      if (!callaza_i_bEdit)
      {
        // Doplnove parametre k SQL prikazu
        String lcl_sDate = "";
        // Only reached when not in edit mode. A null parent would throw here, because this switch
        // has no null guard, unlike the one in CALLAZA_m_SettingParentObjects.
        switch (((object)CALLAZA_p_ParentObject).GetType().FullName)
        {
          case "CALLAZA.INTRASTAT.CALLAZA_SAPMENU": // Platnost k dnesnemu dnu
            // This caller and CALLAZA_FDVZP both pass the same placeholder date, and the existing
            // comment reads it as validity as of today.
            lcl_sDate = "00000000";
            break;
          case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU": // Platnost k datumu plneni vyplnaneho riadka ERPF
            // Rows are filtered by validity on the fulfilment date of the row being filled in the
            // calling form, not on today's date.
            lcl_sDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDPOLU.CALLAZA_p_SboForm, "CALLAZA_EDATF").ToString(),false,CALLAZA_p_SboCompany);
            break;
          case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ": // Platnost k datumu plneni vyplnaneho riadka ERPF
            lcl_sDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_clsFDPOLCZ.CALLAZA_p_SboForm, "CALLAZA_EDATF").ToString(), false, CALLAZA_p_SboCompany);
            break;
          case "CALLAZA.INTRASTAT.CALLAZA_FDVZP": // Platnost k dnesnemu dnu - vseobecne vyhladavanie v ciselnikovych tabulkach
            lcl_sDate = "00000000";
            break;
        }

        callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(lcl_sDate);
        // The validity condition and the caller's extra WHERE text are joined with no separator
        // and both go in at the "callaza_parameter" placeholder, so any WHERE text from the
        // calling form has to carry its own leading connector.
        callaza_i_sSelectMatrix = callaza_i_sSelectMatrix.Replace("callaza_parameter", callaza_i_sPlatnostCiselnika + callaza_i_sWhereCiselnika);                          // Platnost ciselnika od - do // CR0018_2021
        // Extra rows from the calling form replace the "callaza_param(empty)" placeholder; they
        // must have the same number of columns as the main select. When no extra rows are given,
        // the placeholder is replaced with an empty string and disappears.
        callaza_i_sSelectMatrix = callaza_i_sSelectMatrix.Replace("callaza_param(empty)", callaza_i_sUnionCiselnika);                                               // CR0018_2021
      }
    }
    #endregion

    #region Vlastne property objektu

    /// <summary>
    /// Property pre objekt Clena
    /// </summary>
    public CALLAZA_AddOn CALLAZA_p_AddOn
    {
      get { return callaza_i_clsAddOn; }
    }

    /// <summary>
    /// Property pre objekt Bussiness
    /// </summary>
    public CALLAZA_Bussiness CALLAZA_p_Bussiness
    {
      get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
    }

    /// <summary>
    /// Kod ciselnika
    /// </summary>
    public String CALLAZA_p_KodCiselnika
    {
      get { return callaza_i_sKodCiselnika; }
    }

    /// <summary>
    /// ID Ciselnika
    /// </summary>
    public String CALLAZA_p_IDCiselnik
    {
      set { callaza_i_sIDCiselnik = value; }
      get { return callaza_i_sIDCiselnik; }
    }

    /// <summary>
    /// Obsluha zvolenia ADD
    /// </summary>
    public Boolean CALLAZA_p_PressedADD
    {
      set { callaza_i_bPressed_ADD = value; }
      get { return callaza_i_bPressed_ADD; }
    }

    /// <summary>
    /// Obsluha zvolenia MODIFY
    /// </summary>
    public Boolean CALLAZA_p_PressedMODIFY
    {
      set { callaza_i_bPressed_MODIFY = value; }
      get { return callaza_i_bPressed_MODIFY; }
    }

    #endregion

    #region Virtual methods and Event handlers
    /// <summary>
    /// Form load event
    /// </summary>
    protected override void CALLAZA_m_FormLoadEvent()
    {
      // Nacitania statickych textov OSP
      CALLAZA_m_LoadForm();

      base.CALLAZA_m_FormLoadEvent();
    }

    protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
    {
      base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // Zvolenie vybraneho riadka
        if (pVal.ItemUID == "CALLAZA_MOCK")
          if (pVal.Row > 0)
            if (pVal.ColUID == "Col0")
            { 
              // Ulozi kluc a popis ciselniku do globalnej premennej, je nutne pre mazanie polozky ciselniku 
              callaza_i_sIDCiselnik = CALLAZA_p_Matrixes.Item(pVal.ItemUID).CALLAZA_m_GetCellValue("Col1", pVal.Row);
              callaza_i_sKODCiselnik = CALLAZA_p_Matrixes.Item(pVal.ItemUID).CALLAZA_m_GetCellValue("Col2", pVal.Row);
            }
      }
      catch { }

      base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }

    protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      if (pVal.Row > 0)
        if (!callaza_i_bEdit)
        { 
          // Zobratie zvoleneho riadka
          if (CALLAZA_p_ModalParent != null)
            switch (callaza_i_sKodCiselnika)
            {
              // These two tables split their value into separate target items; the others copy
              // column S_Col1 as a whole.
              case "IODO": 
              case "IOSZ":
                CALLAZA_m_DetailRiadkaFZCIS(ref pVal);
                break;
              default:
                CALLAZA_p_Bussiness.CALLAZA_m_SetDetailFromMatrixRow(CALLAZA_p_SboForm,pVal.ItemUID,"S_Col1",pVal.Row);
                break;
            }
        }
        else
          if (pVal.ItemUID == "CALLAZA_MOCK")
            if (pVal.ColUID == "Col0")
            { 
              // Modifikacia ciselnikoveho riadku
              CALLAZA_Matrix lcl_clsMatrix = CALLAZA_p_Matrixes.Item(pVal.ItemUID);
              // Clearing the selection stops the highlighted row from staying marked while the
              // detail form is open.
              lcl_clsMatrix.CALLAZA_p_SboMatrix.ClearSelections();

              // Modify needs only the ID, which is refreshed from the double-clicked row rather
              // than taken from the last single click.
              callaza_i_sIDCiselnik = lcl_clsMatrix.CALLAZA_m_GetCellValue("Col1",pVal.Row);
              CALLAZA_m_MODIFYCiselnik();
            }

      base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal,out BubbleEvent);
    }

    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        switch (pVal.ItemUID)
        {
          case "6": // ADD
            // The mode flags are set before the detail form is created, so they already hold the
            // right values while that form is being built.
            callaza_i_bPressed_ADD = true;
            callaza_i_bPressed_MODIFY = false;
            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDCIS",this);
            break;
          case "5": // DELETE
            // Delete acts on the row last clicked in the selector column, not on the current
            // matrix selection.
            CALLAZA_m_DELETECiselnik();
            break;
        }
      }
      catch { }
      base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }

    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
    {
      // Zatvorenie kurzoveho listka
      if (callaza_i_sKodCiselnika == "OCK")
        CALLAZA_p_Bussiness.CALLAZA_p_PressedRates = false;

      base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }
    #endregion

    #region Vlastne metody objektu

    // -----------------------------------------------------------------------------------------------------
    // Nacitanie formulara
    //
    // Datum       : 09.08.2017
    //
    // Vstupne parametre   :
    // - ziadne
    //
    // Vystupne parametre  :
    // - ziadne
    // -----------------------------------------------------------------------------------------------------
    private void CALLAZA_m_LoadForm()
    {
      System.Data.DataTable lcl_dDataTable = null;
      bool      lcl_bFrozen    = false;

      try
      {
        // Zvolene tlacidla ADD/SEARCH
        CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
              
        // Nastavenie menovky v nadpise formulara
        switch (callaza_i_sKodCiselnika)
        {
          case "IOMJ": // Ciselnik merne jednotky statistiky
            CALLAZA_p_Items.Item("CALLAZA_ENAZ").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_LoadForm_01");
            break;
          case "IODP": // Ciselnik druh pohybu tovaru
            CALLAZA_p_Items.Item("CALLAZA_ENAZ").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_LoadForm_02");
            break;
          case "IODD": // Ciselnik druh dopravy
            CALLAZA_p_Items.Item("CALLAZA_ENAZ").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_LoadForm_03");
            break;
          case "IODO": // Ciselnik druh obchodu
            CALLAZA_p_Items.Item("CALLAZA_ENAZ").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_LoadForm_04");
            break;
          case "IORG": // Ciselnik regiony
            CALLAZA_p_Items.Item("CALLAZA_ENAZ").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_LoadForm_05");
            break;
          case "IOVH": // Ciselnik vzduch hranice
            CALLAZA_p_Items.Item("CALLAZA_ENAZ").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_LoadForm_06");
            break;
          case "IOTD": // Ciselnik typ dodavky
            CALLAZA_p_Items.Item("CALLAZA_ENAZ").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_LoadForm_07");
            break;
          case "IOSZ": // Ciselnik stat (ich vert. clenenie)
            CALLAZA_p_Items.Item("CALLAZA_ENAZ").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_LoadForm_08");
            break;
          case "OCK": // Kurzovy listok
            CALLAZA_p_Items.Item("CALLAZA_ENAZ").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_LoadForm_09");
            // The exchange-rate list is shown on pane 1.
            CALLAZA_p_SboForm.PaneLevel = 1;
            break;
          case "IOST": // Skupina tovarov
            CALLAZA_p_Items.Item("CALLAZA_ENAZ").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_LoadForm_10");
            break;
        }

        if (!callaza_i_bEdit)
        { 
          // Do formulara nacitaj zoznam
          CALLAZA_p_SboForm.Freeze(true);
          // This flag ensures the finally block unfreezes the form only if it was actually frozen,
          // so an exception raised before Freeze does not unbalance the freeze.
          lcl_bFrozen = true;

          CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(CALLAZA_p_SboForm, "CALLAZA_MCIS");
          lcl_dDataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectMatrix);

          CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm, "CALLAZA_MCIS", lcl_dDataTable);
          CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(CALLAZA_p_SboForm, "CALLAZA_MCIS");
          CALLAZA_p_Matrixes.Item("CALLAZA_MCIS").CALLAZA_p_SboMatrix.AutoResizeColumns();
        }
        else
        { 
          // Edit ciselnika
          callaza_i_sUserTableName = callaza_i_sNameSpace + CALLAZA_p_AddOn.CALLAZA_p_AddOnPrefix + callaza_i_sKodCiselnika;
          // Edit mode is only switched on for "OCK", so the UID built here is "CALLAZA_MOCK". That
          // is the UID the click handlers compare against, so changing this prefix would stop row
          // picking, modify and delete from working.
          callaza_i_sMtxUID = "CALLAZA_M" + callaza_i_sKodCiselnika;
          // The matrix UID is written to the form settings only when the settings are enabled.
          if (CALLAZA_p_SboForm.Settings.Enabled)
            CALLAZA_p_SboForm.Settings.MatrixUID = callaza_i_sMtxUID;
          CALLAZA_m_Refresh();
        }
      }
      catch(Exception ex)
      {
        throw ex;
      }
      finally
      {
        if (lcl_bFrozen)
        { 
          CALLAZA_p_SboForm.Freeze(false);
          CALLAZA_p_SboForm.Update();
        }

        // Runs on every path; it is also reached with a null table when loading failed early or
        // when in edit mode.
        CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(lcl_dDataTable);
      }
    }


    /// <summary>
    /// Prenos zvoleneho riadka ciselnika do zdrojoveho formulara
    /// </summary>
    /// <param name="pVal"></param>
    private void CALLAZA_m_DetailRiadkaFZCIS(ref ItemEvent pVal)
    {
      Int32  lcl_iRow   = 0;
      String lcl_sValue = "";
      String lcl_sFirst = "";
      String lcl_sPart  = "";

      try
      {
        // The US culture is switched on before any matrix values are read.
        CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

        lcl_iRow = pVal.Row;

        ((Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_MCIS").Specific).GetLineData(lcl_iRow);
        lcl_sValue = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col1").ValueEx;

        if (callaza_i_sKodCiselnika == "IOSZ")
        { 
          // Jediny UID je potrebny
          if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular != "" && CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem != "")
          { 
            // Odparsuj hodnotu z matice 
            // "CZ:CZE"
            if (lcl_sValue.Length == 11)
              lcl_sPart = lcl_sValue.Substring(9, 2);
            else
              lcl_sPart = "";

            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem, lcl_sPart);
            CALLAZA_p_SboForm.Close();
          }
        }
        else
        { 
          // Dva UIDy su potrebne
          if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular  != "" && CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem != "" && CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem1 != "")
          { 
            // Odparsuj hodnotu z matice 
            // kontinent(1znak), podiel(1 znak)
            lcl_sFirst = lcl_sValue.Substring(0,1);
            if (lcl_sValue.Length == 2)
              lcl_sPart = lcl_sValue.Substring(1,1);
            else
              lcl_sPart = "";
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem,  lcl_sFirst);
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem1, lcl_sPart);
            CALLAZA_p_SboForm.Close();
          }
        }
      }
      catch(Exception ex)
      {
        throw ex;
      }
    }


    /// <summary>
    /// Modifikacia zvoleneho riadka ciselnika
    /// </summary>
    private void CALLAZA_m_MODIFYCiselnik()
    {
      callaza_i_bPressed_MODIFY = true;
      callaza_i_bPressed_ADD = false;
      
      // Naplneinia ID
      CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = "";

      if (callaza_i_sIDCiselnik != "")
      {
        CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_i_sIDCiselnik;
    
        // Load ciselnikoveho formulara
        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDCIS",this);
      }
      else
      {
        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_MODIFYCiselnik_01");
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
      }
    }


    /// <summary>
    /// Zmazanie zvoleneho riadka ciselnika
    /// </summary>
    private void CALLAZA_m_DELETECiselnik()
    { 
      // CALLAZA_p_PrimaryKeyItem musi existovat v kazdom formulari
      CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = "";

      // Both the ID and the code must be non-empty; otherwise a message is shown and nothing is
      // deleted.
      if (callaza_i_sIDCiselnik != "" && callaza_i_sKODCiselnik != "")
      {
        try
       {
          CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_i_sIDCiselnik;
          callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_DELETECiselnik_02");

          // Deletion happens only when the first button is chosen. A failed delete shows its error
          // text and does not throw.
          if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,2,CALLAZA_p_Bussiness.CALLAZA_p_MessageYes,CALLAZA_p_Bussiness.CALLAZA_p_MessageNo,"") == 1)
          { 
            CALLAZA_RecordResult lcl_RecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);
            if (lcl_RecordResult.CALLAZA_p_IsError)
              CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(lcl_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
          }
        }
        catch (Exception ex)
        {
          throw ex;
        }
      }
      else
      {
        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_DELETECiselnik_03");
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
      }

      // The refresh and the clearing of the ID and code run whatever the outcome, including a
      // cancelled delete. A further delete therefore needs a new click in the selector column.
      CALLAZA_m_Refresh();
      callaza_i_sIDCiselnik = "";
      callaza_i_sKODCiselnik = "";
    }


    // -----------------------------------------------------------------------------------------------------
    // Refresh formulara (nacita datatable zoznam do matice) 
    //
    // Datum       : 09.08.2017
    // Modifikacia :
    // - 03.10.2017 - preusporiadanie matice
    //
    // Vstupne parametre   :
    // - ziadne
    //
    // Vystupne parametre  :
    // - ziadne
    // -----------------------------------------------------------------------------------------------------
    public void CALLAZA_m_Refresh()
    {

      System.Data.DataTable lcl_dDataTable = null;
      bool      lcl_bFrozen    = false;

      try
      {
        // Uses the edit-mode matrix UID, so this method expects CALLAZA_m_LoadForm to have set
        // that UID beforehand.
        CALLAZA_Matrix lcl_clsMatrix  = CALLAZA_p_Matrixes.Item(callaza_i_sMtxUID);

        // Do formulara nacitaj zoznam
        CALLAZA_p_SboForm.Freeze(true);
        lcl_bFrozen = true;
        
        lcl_clsMatrix.CALLAZA_m_Clear(); 

        lcl_dDataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectMatrix);
        CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm, callaza_i_sMtxUID, lcl_dDataTable);
        lcl_clsMatrix.CALLAZA_p_SboMatrix.AutoResizeColumns(); 
      }
      catch(Exception ex)
      {
        throw ex;
      }
      finally
      {
        // Unfreezes only if the freeze was reached, and then calls Update so the refilled matrix
        // is redrawn.
        if (lcl_bFrozen)
        {
          CALLAZA_p_SboForm.Freeze(false);
          CALLAZA_p_SboForm.Update();
        }

        CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(lcl_dDataTable);
      }
    }

    #endregion
  }
}
