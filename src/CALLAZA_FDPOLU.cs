/*
 * Runs an SAP Business One add-on form that creates, edits, checks and deletes one line of a
 * report, opened from either of two parent form classes. The constructor picks the parent by its
 * runtime type and loads SQL templates. The load event reads the report id, year and month from
 * that parent, fills the form for an existing or a new line, and then sets the code-list validity
 * condition, the enabled items and the mode. Item-press handlers send OK, check, delete and lookup
 * presses to private procedures. These write through the base record layer or stored procedures,
 * then push the line count and function code back to the parent.
 */
using System;
using System.Data;
using System.Collections;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Record;
using CALLAZA.Base.Grid;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;
using SAPbobsCOM;

namespace CALLAZA.INTRASTAT
{
  /// <summary>
  /// Builds on the base CALLAZA_Form, which supplies the SBO form, item wrappers, data supply and
  /// record processing. Per-window state lives in the instance fields below. Anything other forms
  /// read goes through CALLAZA_GlobalVars or the add-on object.
  /// </summary>
  public class CALLAZA_FDPOLU: CALLAZA_Form
  {
    #region Data Declaration

    // Referencie na globalne objekty
    private CALLAZA_AddOn callaza_i_clsAddOn;

    // Nazov datovej tabulky definovanej pouzivatelom
    private string callaza_i_sUserTableName = "CALLAZA_IHLA1";

    // Nazov formulara
    private string callaza_i_sFormName = "CALLAZA_FDPOLU";
    
    // Chybova hlaska
    private string callaza_i_sErrMsg = string.Empty;

    // Kolekcia pomocna pri realizacii resize formulara
    private Hashtable callaza_i_htResize = new Hashtable();
    /// <summary>
    /// Becomes true once the first resize event has stored the layout offsets in
    /// callaza_i_htResize. Until then a resize only measures; afterwards it repositions.
    /// </summary>
    private bool callaza_i_bResize;

    // Nazov datovej tabulky hlavicky hlasenia
    private string callaza_i_sUserTableNameParent = "CALLAZA_IOHLA";

    // Systemove reference
    private CALLAZA_FDHLU callaza_i_clsFDHLU;
    /// <summary>
    /// At most one of these two references is set, chosen in the constructor by the parent's full
    /// type name. Which one is non-null decides how the load event finds the report id, year and
    /// month.
    /// </summary>
    private CALLAZA_FDOH callaza_i_clsFDOH;

    // Lokalne premenne
    private string callaza_FDPOL_sIDHLA = "";

    /// <summary>
    /// Holds "U" or "I" when an OK press failed CALLAZA_m_Test in update or add mode. The
    /// after-action press handler reads it, puts the form back into that mode and resets it to
    /// empty.
    /// </summary>
    private string callaza_i_sPriznak = "";
    /// <summary>
    /// UniqueID of the parent form. CALLAZA_m_LoadFormExist and CALLAZA_m_DisableItems search its
    /// text for the parent form type name to pick their branch.
    /// </summary>
    private string callaza_i_sParentFormUID = "";

    /// <summary>
    /// Condition text built from the CALLAZA_EDATF date and passed to the second and third line
    /// tests. It is rebuilt on load and whenever CALLAZA_EDATF is validated with a change.
    /// </summary>
    private string callaza_i_sPlatnostCiselnika = "";
    /// <summary>
    /// False until the first changed validation of CALLAZA_EDATF. That first validation only
    /// rebuilds the condition; later ones also rerun the currency conversion.
    /// </summary>
    private bool callaza_i_bInitDATF = false;
    /// <summary>
    /// Line key copied from CALLAZA_EHLA1@ just before the CALLAZA_FZKUM form is created, and
    /// exposed read-only through CALLAZA_p_IdPOLU.
    /// </summary>
    private string callaza_i_sIdPOLU = "";
    /// <summary>
    /// Set to true in CALLAZA_m_DisableItems when the parent reports accumulated lines. Both delete
    /// procedures then choose the Kum stored procedure instead of the plain one.
    /// </summary>
    private bool _bKUM = false;

    // Kod ciselnika
    private string callaza_i_sKodCiselnika = "";

    // Deklaracia ICO
    private string _sRok = "";
    /// <summary>
    /// Year and month of the report, taken from the parent form items or from the parent table row.
    /// The year is parsed with int.Parse for the pane setup and passed as text to the line tests.
    /// </summary>
    private string _sMes = "";

    // Kolekcie pre validaciu deklaracie ICO
    private ArrayList _alPlatneICDPH = new ArrayList();
    /// <summary>
    /// Replaced in the load event by the FDHLU parent's lists, then passed by ref to m_RefreshGrid
    /// whenever the parent grid is refreshed.
    /// </summary>
    private ArrayList _alNEPlatneICDPH = new ArrayList();
    private ArrayList _alNEOvereneICDPH = new ArrayList();

    // Pocet desatinnych miest
    private string callaza_i_sSumDec = "";

    // Selecty
    private string callaza_i_sSelectPOL = "";
    /// <summary>
    /// Only this template comes from the shared business SQL file; the others come from this form's
    /// own SQL file.
    /// </summary>
    private string callaza_i_sSelectMtx = "";
    private string callaza_i_sSelectInfoPreOH = "";
    private string callaza_i_sSelectVV_KPOV = "";
    private string callaza_i_sSelectSkrDokl = "";
    private string callaza_i_sSelectDocNum = "";
    /// <summary>
    /// Each template is filled with String.Replace on a callaza_parameter placeholder right before
    /// it runs, so the placeholder text in the SQL file must match the text used in the Replace
    /// calls.
    /// </summary>
    private string callaza_i_sSelectTok = "";
    private string callaza_i_sSelectPocetRiadkov = "";
    private string callaza_i_sSelectInfoPol = "";
    private string callaza_i_sSelectPocetPoloziek = "";
    #endregion
    #region Initialize

    /// <summary>
    /// Resolves the parent reference by the runtime type name and loads all SQL templates once. The
    /// templates are later filled by plain text replacement of callaza_parameter placeholders.
    /// </summary>
    public CALLAZA_FDPOLU(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
    {
      // Nastavenie globalnych objektov
      callaza_i_clsAddOn = callaza_a_clsAddOn;

      // Definovanie systemovych referencii
      if (base.CALLAZA_p_ParentObject != null) 
      {
        // Only the two listed full type names are recognised. Any other parent type, or a null
        // parent, leaves both references null, so the load event then reads no report id, year or
        // month.
        switch (base.CALLAZA_p_ParentObject.GetType().FullName) 
        {
           case "CALLAZA.INTRASTAT.CALLAZA_FDHLU": callaza_i_clsFDHLU = (CALLAZA_FDHLU) base.CALLAZA_p_ParentObject; break;
           case "CALLAZA.INTRASTAT.CALLAZA_FDOH" : callaza_i_clsFDOH  = (CALLAZA_FDOH)  base.CALLAZA_p_ParentObject; break;
        }
      }

      // Naplnenie selectov
      callaza_i_sSelectPOL           = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
      // Index 9 here is read from the shared business SQL file, built from the add-on's SQL
      // directory and extension. It is a different entry from index 9 of this form's file, which
      // goes into callaza_i_sSelectPocetRiadkov.
      callaza_i_sSelectMtx           = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_Bussiness" + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 9);
         
      callaza_i_sSelectInfoPreOH     = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
      callaza_i_sSelectVV_KPOV       = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
      callaza_i_sSelectSkrDokl       = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
      callaza_i_sSelectDocNum        = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
      callaza_i_sSelectTok           = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
      callaza_i_sSelectPocetRiadkov  = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);
      callaza_i_sSelectInfoPol       = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 10);
      callaza_i_sSelectPocetPoloziek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);
    }

    #endregion

    #region Public Properties
    public CALLAZA_AddOn CALLAZA_p_AddOn 
    {
      get{ return callaza_i_clsAddOn; }
    }

    public CALLAZA_Bussiness CALLAZA_p_Bussiness 
    {
      get{ return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
    }

    /// <summary>
    /// Returns the line key stored by CALLAZA_m_ActiveFormFZKUM, or empty until item 12 has been
    /// pressed.
    /// </summary>
    public string CALLAZA_p_IdPOLU 
    {
      get{ return callaza_i_sIdPOLU; }
    }

    /// <summary>
    /// Returns IOMJ or IODO, set by the two lookup buttons, or empty before either was pressed.
    /// </summary>
    public string CALLAZA_p_KodCiselnika 
    {
      get{ return callaza_i_sKodCiselnika; }
    }
    #endregion

    #region Form Event Handlers
    /// <summary>
    /// Runs once when the form opens. It registers the window in the globals, resets the picker
    /// parameters, reads report data from whichever parent is set, loads an existing or new line,
    /// and then enables items. The mode is set only after all values have been written, and the
    /// base load event runs last.
    /// </summary>
    protected override void CALLAZA_m_FormLoadEvent()
    {
      // Stays null unless the FDOH branch queries the report row. The finally block passes it to
      // CALLAZA_m_ReleaseDataTable on every path.
      System.Data.DataTable callaza_l_oRecord = null;

      try
      {
        // Globalna premenna pre ukladanie sloziek konkretneho otvoreneho okna formulara
        CALLAZA_GlobalVars.callaza_glo_FDPOLU = base.CALLAZA_p_SboForm.UniqueID;

        // Skrytie polozky CALLAZA_BCS
        base.CALLAZA_p_Items["CALLAZA_BCS"].CALLAZA_p_SboItem.Visible = false;

        // Inizializacia premennych pre pouzitie SAP Picker-a
        CALLAZA_p_AddOn.p_PickerParamPOL["Init"]     = "";
        // All picker keys are cleared and Row is set to -1, so no values from an earlier picker
        // use remain. The picker handler fills them again only for CALLAZA_EKOD.
        CALLAZA_p_AddOn.p_PickerParamPOL["Form"]     = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["Value"]    = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"]      = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"]   = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"]    = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["Row"]      = -1;

        // Zistenie poctu desatinnych miest
        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_i_sSumDec);

        // Rozlisovanie, kde bol dany formular spusteny
        if (callaza_i_clsFDHLU != null) 
        {
          // For an FDHLU parent everything is read from its open form items: the report id from
          // CALLAZA_EOHLA@, and the year and month from CALLAZA_CROK and CALLAZA_CMES.
          callaza_i_sParentFormUID  = callaza_i_clsFDHLU.CALLAZA_p_FormUID;
          callaza_FDPOL_sIDHLA      = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_EOHLA@").ToString();

          // Deklaracia ICO
          _sRok        = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_CROK").ToString();
          _sMes        = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_CMES").ToString();

          // Kolekcie pre validaciu deklaracie ICO
          _alPlatneICDPH    = callaza_i_clsFDHLU.p_PlatneICDPH;
          // These lists are taken from the FDHLU parent only; with an FDOH parent the fields keep
          // the empty lists created at construction.
          _alNEPlatneICDPH  = callaza_i_clsFDHLU.p_NEPlatneICDPH;
          _alNEOvereneICDPH = callaza_i_clsFDHLU.p_NEOvereneICDPH;
        }
        else if (callaza_i_clsFDOH != null) 
        {
          // The FDOH parent supplies only the report id, from CALLAZA_EIDPH. Year and month come
          // from the first row of the report query and stay empty when it returns no row.
          callaza_i_sParentFormUID  = callaza_i_clsFDOH.CALLAZA_p_FormUID;
          callaza_FDPOL_sIDHLA      = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_EIDPH").ToString();

          // Vyhladanie dalsich potrebnych udajov z tabulky CALLAZA_IOHLA
          string callaza_l_sSQL  = callaza_i_sSelectInfoPreOH.Replace("callaza_parameter1", callaza_FDPOL_sIDHLA);
          callaza_l_oRecord = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSQL);

          if (callaza_l_oRecord.Rows.Count > 0)
          {
            _sRok = callaza_l_oRecord.Rows[0]["U_CALLAZA_ROK"].ToString();
            _sMes = callaza_l_oRecord.Rows[0]["U_CALLAZA_MES"].ToString();
          }
        }

        // Zistenie, ci je treba spustit metodu pre nacitanie POLozky alebo nie
        bool callaza_l_bCreateForm = false;
        // A non-empty callaza_FDHL_sDetailRiadka names an existing line to open.
        // CALLAZA_m_LoadFormExist clears it at its end, so a later window opened without setting
        // it starts a new line.
        if (CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka != "")
        {
          // Load data based on DetailRiadka parameter
          CALLAZA_m_LoadFormExist();
        }
        else
        {
          // Default operation - create a new POLozka
          callaza_l_bCreateForm = true;
          // On the new-line path the flag makes the form end in add mode instead of OK mode.
          CALLAZA_m_LoadFormNew();
        }

        // Platnost ciselnika
        string callaza_l_sDATF = base.CALLAZA_p_Items["CALLAZA_EDATF"].CALLAZA_p_ValueConverted;
        // Read after loading, so the condition reflects the date loaded from the record or the
        // current date written for a new line.
        if (callaza_l_sDATF != "")
        {
          callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(callaza_l_sDATF);
        }
        else
        {
          // An empty date is replaced by eight zeros before the condition is built, the same as in
          // the validate handler.
          callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");
        }
  
        // Sprava funkcnych moznosti formulara
        CALLAZA_m_DisableItems();

        // Zmena modu formulara
        if (callaza_l_bCreateForm)
        {
          base.CALLAZA_m_ModeAdd();
        }
        else
        {
          base.CALLAZA_m_ModeOk();
        }
      }
      catch (Exception callaza_l_oException)
      {
        // A failed setup is shown; the form still opens.
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_oException.Message, 1, "", "", "");
      }
      finally
      {
        // Runs whether setup succeeded or failed, so the table read in the FDOH branch is always
        // handed back.
        CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_oRecord);
      }

      // The base load event is called after the local setup on every path, because exceptions
      // above are caught and shown.
      base.CALLAZA_m_FormLoadEvent();
    }


    /// <summary>
    /// Uses a two-phase layout. The first resize after load only records the grid top, the gap
    /// below the grid, and the button position measured from the bottom; later resizes stretch the
    /// grid and move the buttons from those values. Example: client height 400, grid top 50 and
    /// grid height 300 give a bottom gap of 50, so at client height 500 the grid height becomes 500
    /// - 50 - 50 = 400.
    /// </summary>
    protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // Zmena rozmeru formulara
        if (callaza_i_bResize)
        {
          SAPbouiCOM.Item callaza_l_sboItemCALLAZA_RPOLU = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU");
          SAPbouiCOM.Item callaza_l_sboItemCALLAZA_LL    = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LL");

          // Zmena rozmeru GRID-u
          callaza_l_sboItemCALLAZA_RPOLU.Top    = (int)callaza_i_htResize["CALLAZA_RPOLU_T"];
          // The grid width always leaves 10 units of the client width free, while its top stays at
          // the stored value.
          callaza_l_sboItemCALLAZA_RPOLU.Width  = base.CALLAZA_p_SboForm.ClientWidth - 10;
          callaza_l_sboItemCALLAZA_RPOLU.Height = base.CALLAZA_p_SboForm.ClientHeight - callaza_l_sboItemCALLAZA_RPOLU.Top - (int)callaza_i_htResize["CALLAZA_RPOLU_H"];

          // Premiestnenie tlacidiel
          callaza_l_sboItemCALLAZA_LL.Top  = base.CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_LL_T"];
          // The button item keeps its distance from the bottom while its left stays fixed. With a
          // stored distance of 30 and a client height of 500, its top becomes 470.
          callaza_l_sboItemCALLAZA_LL.Left = (int)callaza_i_htResize["CALLAZA_LL_L"];
        }
        else
        {
          // Vypocitanie 
          callaza_i_htResize.Add("CALLAZA_RPOLU_T", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Top);
          // Hashtable.Add throws on an existing key, so these four Adds rely on the flag being set
          // only after all of them have succeeded. Any exception here is caught and ignored.
          callaza_i_htResize.Add("CALLAZA_RPOLU_H", base.CALLAZA_p_SboForm.ClientHeight - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Top -
                                                                                                  base.CALLAZA_p_SboForm.Items.Item("CALLAZA_RPOLU").Height);

          callaza_i_htResize.Add("CALLAZA_LL_T", base.CALLAZA_p_SboForm.ClientHeight - base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Top);
          callaza_i_htResize.Add("CALLAZA_LL_L", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LL").Left);

          callaza_i_bResize = true;
        }
      }
      catch
      {
      }

      // The base handler is called after the try block on every path, and it is what sets
      // BubbleEvent.
      base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }


    /// <summary>
    /// Each time the window becomes active it takes over callaza_glo_FDPOLU and clears the picker
    /// parameters, so those globals refer to the window in use.
    /// </summary>
    protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // Obnovenie formulara
        base.CALLAZA_p_SboForm.Refresh();
        
        // Globalna premenna pre ukladanie sloziek konkretneho otvoreneho okna formulara
        CALLAZA_GlobalVars.callaza_glo_FDPOLU = base.CALLAZA_p_SboForm.UniqueID;

        // Inizializacia premennych pre pouzitie SAP Picker-a
        CALLAZA_p_AddOn.p_PickerParamPOL["Init"]     = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["Form"]     = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["Value"]    = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"]      = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"]   = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"]    = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = "";
        CALLAZA_p_AddOn.p_PickerParamPOL["Row"]      = -1;
      }
      catch
      {
      }

      base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }


    /// <summary>
    /// Tracks the focused item only while callaza_glo_FDPOLU is non-empty. That holds from load or
    /// activate until this form's close handler clears it.
    /// </summary>
    protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // Urcenie aktualne aktivneho Item-u
        if (CALLAZA_GlobalVars.callaza_glo_FDPOLU != "")
        {
          base.CALLAZA_p_FocusedItem = base.CALLAZA_p_Items[pVal.ItemUID]; 
        }
      }
      catch
      {
      }

      base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }


    protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // Leaving the amount item or the currency item reruns the currency conversion. It rounds
        // with the decimal count read from TotalsAccuracy in the load event.
        if (pVal.ItemUID == "CALLAZA_ESUMF" || pVal.ItemUID == "CALLAZA_CCURR")
        {
          CALLAZA_p_Bussiness.CALLAZA_m_ConvertCurrency(this, base.CALLAZA_p_SboForm, base.CALLAZA_m_ParseInt(callaza_i_sSumDec));
        }
      }
      catch 
      {
      }

      base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }


    /// <summary>
    /// Handles only the picker on CALLAZA_EKOD. It records the form id, the current code and
    /// description, and the item ids for code, unit and description, with Mtx empty and Row -1.
    /// </summary>
    protected override void CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // Kod polozky
        if (pVal.ItemUID == "CALLAZA_EKOD") 
        {
          // Typ pouzitia
          CALLAZA_p_AddOn.p_PickerParamPOL["Init"]     = "IS_KOD_POL";
          CALLAZA_p_AddOn.p_PickerParamPOL["Form"]     = base.CALLAZA_p_SboForm.UniqueID;
          CALLAZA_p_AddOn.p_PickerParamPOL["Value"]    = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, pVal.ItemUID).ToString();

          // Parametre Grid-u
          CALLAZA_p_AddOn.p_PickerParamPOL["Mtx"]      = "";
          CALLAZA_p_AddOn.p_PickerParamPOL["ColKOD"]   = "CALLAZA_EKOD";
          CALLAZA_p_AddOn.p_PickerParamPOL["ColMJ"]    = "CALLAZA_EMJ";
          CALLAZA_p_AddOn.p_PickerParamPOL["ColPOPIS"] = "CALLAZA_TDSC";
          CALLAZA_p_AddOn.p_PickerParamPOL["ValuePOPIS"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_TDSC").ToString();
          CALLAZA_p_AddOn.p_PickerParamPOL["Row"]      = -1;
        }
      }
      catch (Exception callaza_l_oException)
      {
        // An exception here propagates out of the handler, and the base handler below is then not
        // reached.
        throw callaza_l_oException;
      }

      base.CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }


    protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // Incicializacia premennej, ze doslo k zmene
        if (pVal.ItemChanged)
        {
          // CALLAZA_m_UpdatePOL saves only CALLAZA_p_ItemsChanged; this flag marks the combo item
          // as changed for that save.
          base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
        }
      }
      catch
      {
      }

      // Povolenie pokracovania
      base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent); 
    }

    protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // Incicializacia premennej, ze doslo k zmene
        if (pVal.ItemChanged)
        {
          // Any changed, validated item is marked the same way, so a later update writes it.
          base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

          // A changed CALLAZA_EDATF always rebuilds the validity condition. The conversion is
          // skipped on the first such change and runs on every later one, because
          // callaza_i_bInitDATF is set only after the check.
          if (pVal.ItemUID == "CALLAZA_EDATF")
          {
            string callaza_l_sDATF = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted;
            if (callaza_l_sDATF != "")
            {
              callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(callaza_l_sDATF);
            }
            else
            {
              callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika("00000000");
            }

            if (callaza_i_bInitDATF)
            {
              CALLAZA_p_Bussiness.CALLAZA_m_ConvertCurrency(this, base.CALLAZA_p_SboForm, base.CALLAZA_m_ParseInt(callaza_i_sSumDec));
            }

            callaza_i_bInitDATF = true;
          }
        }
      }
      catch
      {
      }

      // Povolenie pokracovania
      base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent); 
    }


    /// <summary>
    /// Runs before SBO acts on the press. Item 1 in update mode saves the changes once
    /// CALLAZA_m_Test passes. In add mode it also needs CALLAZA_DEMO.CALLAZA_m_CheckDemo to pass
    /// before inserting. A failed test only records callaza_i_sPriznak for the after-action
    /// handler.
    /// </summary>
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // Set only by the two lookup cases that freeze the form, so the finally block unfreezes the
      // form exactly when this handler froze it.
      bool callaza_l_bFreeze = false;

      try
      {
        // Podla ID polozky sa rozhodne, ktora cast kodu sa spusti
        switch (pVal.ItemUID)
        {
          // Tlacidlo OK
          case "1":
            if (pVal.FormMode == (int) SAPbouiCOM.BoFormMode.fm_UPDATE_MODE) 
            {
              if (CALLAZA_m_Test())
              {
                CALLAZA_m_UpdatePOL();
              }
              else
              {
                // Kvoli skipu validate, sa bude v tejto oblasti riesit len test a zmena modusu na davku
                callaza_i_sPriznak = "U";
              }
            }
            else if (pVal.FormMode == (int) SAPbouiCOM.BoFormMode.fm_ADD_MODE)
            {
              if (CALLAZA_m_Test())
              {
                string callaza_l_sErrMsg = "";
                // When the check fails, the form is set to OK mode before the returned message is
                // shown, and CALLAZA_m_InsertPOL is not called.
                if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sErrMsg))
                {
                  CALLAZA_m_InsertPOL();
                  // The form closes after the insert only when the insert put it into OK mode.
                  // After a reported error it stays open in add mode with the entered data.
                  if (base.CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_OK_MODE)
                  {
                    base.CALLAZA_p_SboForm.Close();
                  }
                  else
                  {
                    callaza_i_sPriznak = "I";
                  }
                }
                else
                {
                  base.CALLAZA_m_ModeOk();
                  CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg, 1, "", "", "");
                }
              }
              else
              {
                // Kvoli skipu validate, sa bude v tejto oblasti riesit len test a zmena modusu na davku
                callaza_i_sPriznak = "I";
              }
            }
            break;

          // Kontrola polozky
          case "5":
            // Item 5 only runs the tests and shows a confirmation when all of them pass; nothing
            // else is shown here when a test fails.
            if (CALLAZA_m_Test())
            {
              callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
              CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            break;
            
          // Vymazanie POLozky 
          case "6":
            // Both confirmations, and the choice between deleting only the line or the line with
            // its report, happen inside CALLAZA_m_DeletePOL.
            CALLAZA_m_DeletePOL();
            break;

          // Spustenie Vzorov zaznamov
          case "7":

            // Vyvolanie formulara
            CALLAZA_GlobalVars.callaza_glo_FDPOL = base.CALLAZA_p_SboForm.UniqueID;
            // The window id is stored in callaza_glo_FDPOL before the sample-record form is
            // created; this form's close handler clears it again.
            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZVZP", this, true);
            break;

          // Ulozenie vzoroveho zaznamu
          case "8":

            // Globalna premenna pre ukladanie sloziek konkretneho otvoreneho okna formulara
            CALLAZA_GlobalVars.callaza_FDVZP_Zdroj = "CALLAZA_FDPOL";
            // The source name, the window id and the save-as-sample flag are all set before
            // CALLAZA_FDVZP is created.
            CALLAZA_GlobalVars.callaza_glo_FDPOL   = base.CALLAZA_p_SboForm.UniqueID;

            // Vyvolanie formulara
            CALLAZA_GlobalVars.callaza_FDVZP_UlozitAkoVzor = true;
            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVZP", this, true);
            break;
            
          // Navigacna lupa Merna jednotka
          case "CALLAZA_BC1":
            // The form stays frozen while the code-list form opens, and the finally block
            // unfreezes it. The code IOMJ becomes visible through CALLAZA_p_KodCiselnika. The
            // source form and item globals are written after CALLAZA_FZCIS is created.
            base.CALLAZA_p_SboForm.Freeze(true);
            callaza_l_bFreeze   = true;
            callaza_i_sKodCiselnika = "IOMJ";
            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true); 
            CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID; 
            CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_EMJ";
            break;

          // Navigacna lupa Pôvod/Určenie
          case "CALLAZA_BC2":
            base.CALLAZA_p_SboForm.Freeze(true);
            callaza_l_bFreeze   = true;
            // Same flow as CALLAZA_BC1, with code IODO and two target items, CALLAZA_EDOA and
            // CALLAZA_EDOB.
            callaza_i_sKodCiselnika = "IODO";
            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this, true); 
            CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID; 
            CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "CALLAZA_EDOA";
            CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem1 = "CALLAZA_EDOB";
            break;

          // Zobrazenie formulara "Kumulacie poloziek"
          case "12":
            // Item 12 is made visible and enabled only in CALLAZA_m_DisableItems, and only when
            // CALLAZA_HKUM reads TRUE.
            CALLAZA_m_ActiveFormFZKUM();
            break;
        }

        // Navigacna lupa v pravej casti formulara
        switch (pVal.ItemUID)
        {
          // Form na zaklade global premennej
          case "CALLAZA_NOHLA":
            // The current callaza_glo_FDHLU is saved, cleared while CALLAZA_m_OpenFDHL runs, and
            // then restored. The open call therefore sees an empty value, and this window's later
            // parent refreshes still use the original id.
            string callaza_l_sFormUID = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOHLA").ToString();
            string callaza_l_sUIDtmp = CALLAZA_GlobalVars.callaza_glo_FDHLU;
            if (CALLAZA_GlobalVars.callaza_glo_FDHLU != "")
            {
              CALLAZA_GlobalVars.callaza_glo_FDHLU = "";
            }

            CALLAZA_p_Bussiness.CALLAZA_m_OpenFDHL(callaza_l_sFormUID, this);
            CALLAZA_GlobalVars.callaza_glo_FDHLU = callaza_l_sUIDtmp;
            break;

          case "CALLAZA_NINVN":
            // The text of CALLAZA_EINVN, which CALLAZA_m_LoadFormExist fills with the document
            // reference, is passed on with the pressed item id.
            string callaza_l_sDE = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EINVN").ToString();
            CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_OpenAndSetMarketingDocuments(base.CALLAZA_p_SboForm, pVal.ItemUID, callaza_l_sDE);
            break;
        }

        // Every item whose id contains "CALLAZA_BH" is a help button for this form.
        if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1) 
        {
          CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp("CALLAZA_FDPOLU", pVal.ItemUID);
        }
      }
      catch
      {
      }
      finally
      {
        // Odmrazenie ovladacich prvkov formulara 
        if (callaza_l_bFreeze) 
        {
          base.CALLAZA_p_SboForm.Freeze(false);
        }
      }

      // Povolenie pokracovania
      base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent); 
    }

    /// <summary>
    /// Runs after SBO has processed the press. It puts the form back into the mode recorded by a
    /// failed OK test and clears the flag, so the entered data can be corrected and saved again.
    /// </summary>
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // Obnovenie modusu formulara po neuspesnom teste

        // Zmena modusu
        if (callaza_i_sPriznak == "U")
        {
          base.CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
          callaza_i_sPriznak = "";
        }
        else if (callaza_i_sPriznak == "I")
        {
          base.CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_ADD_MODE;
          callaza_i_sPriznak = "";
        }
      }
      catch
      {
      }

      // Povolenie pokracovania
      base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent); 
    }


    /// <summary>
    /// Clears both window globals, then refreshes the parent without force. That updates the parent
    /// only when this form is in OK mode and the parent is in update mode.
    /// </summary>
    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // Vycistenie globalnej premmenej pre ovladanie formularov
        CALLAZA_GlobalVars.callaza_glo_FDPOLU = "";    
        CALLAZA_GlobalVars.callaza_glo_FDPOL  = "";    

        // Refresh formulara FDHL
        CALLAZA_m_RefreshFDHL(false);
      }
      catch
      {
      }
        
      // Povolenie pokracovania
      base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }
    #endregion

    #region Local Procedures
    //
    // Load Data based on DetailRiadka parameter
    private void CALLAZA_m_LoadFormExist()
    {
      // Loads the line named by callaza_FDHL_sDetailRiadka. The steps are the document reference
      // shown in CALLAZA_EINVN and CALLAZA_EDE, then the line record itself, then the pane, the
      // title suffix and the asterisk markers chosen by parent type and report flow, and finally
      // the valid values of CALLAZA_CKPOV.
      string callaza_l_sForm  = "";
      string callaza_l_sSQL   = "";

      string callaza_l_sSkrDokl  = "";
      string callaza_l_sTabDokl  = "";
      string callaza_l_sDocEntry = "";
      string callaza_l_sDocNum   = "";

      try
      {
        // Identifikator riadka
        string callaza_l_sDetailRiadka = CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka;

        // Test na cislo faktury
        callaza_l_sSQL = callaza_i_sSelectSkrDokl.Replace("callaza_parameter", callaza_l_sDetailRiadka);

        CALLAZA_DataSupply callaza_l_clsDataSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_l_sSQL);
        // With no row, the table name, prefix and entry all stay empty, and no document number is
        // queried.
        if (callaza_l_clsDataSupply.CALLAZA_p_Rows.Count > 0)
        {
          callaza_l_sTabDokl  = callaza_l_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["TabDokl"].CALLAZA_p_Value;
          callaza_l_sSkrDokl  = callaza_l_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["SkrDokl"].CALLAZA_p_Value;
          callaza_l_sDocEntry = callaza_l_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["DocEntry"].CALLAZA_p_Value;
        }

        if (callaza_l_sTabDokl.Length != 0)
        {
          // The (Table) and (DocEntry) placeholders are replaced separately, each by its full
          // bracketed text.
          callaza_l_sSQL = callaza_i_sSelectDocNum.Replace  ("callaza_parameter(Table)", callaza_l_sTabDokl);
          callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(DocEntry)", callaza_l_sDocEntry);

          callaza_l_sDocNum = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQL);
        }

        // The shown reference is the prefix followed by the document number; for example, prefix
        // AB and number 123 give AB123. When no row was found both parts are empty and an empty
        // string is written, since only "0" and null are excluded.
        callaza_l_sSkrDokl += callaza_l_sDocNum;
        if (callaza_l_sSkrDokl != "0" && callaza_l_sSkrDokl != null)
        {
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EINVN", callaza_l_sSkrDokl);
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EDE"  , callaza_l_sDocEntry);
        }

        // Ziskanie dalsich udajov pre plnenie formularu
        callaza_l_sSQL = callaza_i_sSelectPOL.Replace("callaza_parameter", callaza_l_sDetailRiadka);
        // The form's data supply is reloaded with the line query and moved to its first row, and
        // that row provides the record being edited.
        base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_l_sSQL);
        base.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

        // Urcenie pouzitia stranky
        StaticText callaza_l_oStaticText = (StaticText)base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LKPOV").Specific;
        
        // OH formulara FDHL
        if (callaza_i_sParentFormUID.IndexOf("CALLAZA_FDHLU") != -1) 
        {
          // For an FDHLU parent, the flow is read from CALLAZA_CTOK on the window named by
          // callaza_glo_FDHLU. Flow D gets the first title suffix and pane 2, and puts asterisks
          // on CALLAZA_LKPOV and CALLAZA_LIDOP only for years above 2021. Any other flow gets the
          // second suffix, pane 1 and an asterisk on CALLAZA_LKPOV only.
          if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_CTOK").ToString() == "D")
          {
            string callaza_l_sTitle = base.CALLAZA_p_SboForm.Title;
            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadFormExist_01");
            base.CALLAZA_p_SboForm.Title = callaza_l_sTitle.Trim() + " - " + callaza_i_sErrMsg;

            // int.Parse throws on an empty or non-numeric year. The exception reaches the load
            // event, which shows it in a message box.
            if (int.Parse(_sRok) > 2021)
            {
              callaza_l_oStaticText.Caption = callaza_l_oStaticText.Caption + "*";
              callaza_l_oStaticText = (StaticText)base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LIDOP").Specific;
              callaza_l_oStaticText.Caption = callaza_l_oStaticText.Caption + "*";
            }

            base.CALLAZA_p_SboForm.PaneLevel = 2;
          }
          else
          {
            string callaza_l_sTitle = base.CALLAZA_p_SboForm.Title;
            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadFormExist_02");
            base.CALLAZA_p_SboForm.Title = callaza_l_sTitle.Trim() + " - " + callaza_i_sErrMsg;

            callaza_l_oStaticText.Caption = callaza_l_oStaticText.Caption + "*";
            base.CALLAZA_p_SboForm.PaneLevel = 1;
          }

          // Linkovanie Hlavicky dokumentu s tlacivom ICH
          string callaza_l_sHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_ECISH").ToString();
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EHLA", callaza_l_sHLA);
        }
        // Formular FDOH
        else if (callaza_i_sParentFormUID.IndexOf("CALLAZA_FDOH") != -1) 
        {
          // Zistenie toku hlasenia
          string callaza_l_sIDHLA = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOHLA").ToString();
          // The FDOH branch reads the flow and the value for CALLAZA_EHLA from the first row of
          // the flow query, so Rows[0] throws when no row comes back. Flow A mirrors the non-D
          // branch above, and every other flow mirrors the D branch.
          System.Data.DataTable callaza_l_oResult = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectTok.Replace("callaza_parameter", callaza_l_sIDHLA));
          if (callaza_l_oResult.Rows[0]["U_CALLAZA_TOK"].ToString() == "A")
          {
            callaza_l_oStaticText.Caption = callaza_l_oStaticText.Caption + "*";
            base.CALLAZA_p_SboForm.PaneLevel = 1;
          }
          else
          {
            if (int.Parse(_sRok) > 2021)
            {
              callaza_l_oStaticText.Caption = callaza_l_oStaticText.Caption + "*";
              callaza_l_oStaticText = (StaticText)base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LIDOP").Specific;
              callaza_l_oStaticText.Caption = callaza_l_oStaticText.Caption + "*";
            }

            base.CALLAZA_p_SboForm.PaneLevel = 2;
          }

          string callaza_l_sOHLA = callaza_l_oResult.Rows[0]["U_CALLAZA_OHLA"].ToString();
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EHLA", callaza_l_sOHLA);
        }

        // Vyprazdnenie globalnej premennej pre DetailRiadka
        CALLAZA_GlobalVars.callaza_FDHL_sDetailRiadka = "";

        // Validne hodnoty ciselnika 
        base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CKPOV"].CALLAZA_p_SboComboBox, callaza_i_sSelectVV_KPOV, false);
      }
      catch (Exception callaza_l_oException)
      {
        throw callaza_l_oException;
      }
    }

    /// <summary>
    /// Prepares a new line. It sets the pane and markers from the global flow, today's date, the
    /// local currency, the next row number, the report ids and currency, and the valid values of
    /// CALLAZA_CKPOV. When a grid line is selected in the parent, it also copies values from that
    /// line.
    /// </summary>
    private void CALLAZA_m_LoadFormNew()
    {
      try
      {
        // Rozlisenie pouzitia stranky
        StaticText callaza_l_oStaticText = (StaticText)base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LKPOV").Specific;
        // The global flow D selects pane 2 and marks CALLAZA_LKPOV and CALLAZA_LIDOP only for
        // years above 2021. Any other flow selects pane 1 and always marks CALLAZA_LKPOV. An empty
        // _sRok makes int.Parse throw in the D branch.
        if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D")
        {
          if (int.Parse(_sRok) > 2021)
          {
            callaza_l_oStaticText.Caption = callaza_l_oStaticText.Caption + "*";
            callaza_l_oStaticText = (StaticText)base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LIDOP").Specific;
            callaza_l_oStaticText.Caption = callaza_l_oStaticText.Caption + "*";
          }

          base.CALLAZA_p_SboForm.PaneLevel = 2;
        }
        else
        {
          callaza_l_oStaticText.Caption = callaza_l_oStaticText.Caption + "*";
          base.CALLAZA_p_SboForm.PaneLevel = 1;
        }

        // Inicializacia specifickych udajov hlavicky riadka na prvotne udaje
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EDATF", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP());
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CCURR", CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

        // Cislo riadka
        int callaza_l_iRiadok;
        // The row number is the count returned by the row-count query plus one. With 4 existing
        // rows the new line gets 5; with 0 rows it gets 1.
        callaza_l_iRiadok = base.CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectPocetRiadkov.Replace("callaza_parameter", callaza_FDPOL_sIDHLA)));
        callaza_l_iRiadok += 1;
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_ECISR", callaza_l_iRiadok.ToString());

        // CALLAZA_EHLA comes from the global callaza_FDHLO_sCISHLA. CALLAZA_EOHLA gets the report
        // id that the load event read from the parent.
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EHLA", CALLAZA_GlobalVars.callaza_FDHLO_sCISHLA);
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOHLA", callaza_FDPOL_sIDHLA);
          
        // Mena dokumentu hlasenia
        string callaza_l_sRate = CALLAZA_p_Bussiness.CALLAZA_m_GetDocLocalCurrency(callaza_FDPOL_sIDHLA);
        // The value returned by CALLAZA_m_GetDocLocalCurrency for this report id is written into
        // CALLAZA_ECURS.
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_ECURS", callaza_l_sRate);

        // Validne hodnoty ciselnika 
        base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CKPOV"].CALLAZA_p_SboComboBox, callaza_i_sSelectVV_KPOV, false);
        
        // Prenos udajov z oznaceneho riadka
        if (CALLAZA_p_Bussiness.m_IsSelectedGridLine(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_GHLU"))
        {
          // Copying runs only when the parent grid CALLAZA_GHLU has a selected line, and only
          // after the valid values of CALLAZA_CKPOV are loaded.
          CALLAZA_m_PrenesUdaje();
        }
      }
      catch (Exception callaza_l_oException)
      {
        throw callaza_l_oException;
      }
    }


    // Prenesenie udajov z oznaceneho riadka do noveho
    private void CALLAZA_m_PrenesUdaje()
    {
      try
      {
        // Reads the first row of the line-info query for the key in callaza_FDHLU_sEHLA1 and
        // copies its columns by position. Columns 0 to 6 go into CALLAZA_CCLST, CALLAZA_CREG,
        // CALLAZA_CKPOV, CALLAZA_CDP, CALLAZA_CDOPR, CALLAZA_EDOA and CALLAZA_EDOB. Then column 8
        // goes into CALLAZA_CTD, before column 7 goes into CALLAZA_EIDOP. The query's column order
        // must match these indexes, and no row makes Rows[0] throw.
        System.Data.DataTable callaza_l_oData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectInfoPol.Replace("callaza_parameter", CALLAZA_GlobalVars.callaza_FDHLU_sEHLA1));
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CCLST", callaza_l_oData.Rows[0].ItemArray.GetValue(0).ToString());
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CREG" , callaza_l_oData.Rows[0].ItemArray.GetValue(1).ToString());
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CKPOV", callaza_l_oData.Rows[0].ItemArray.GetValue(2).ToString());
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CDP"  , callaza_l_oData.Rows[0].ItemArray.GetValue(3).ToString());
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CDOPR", callaza_l_oData.Rows[0].ItemArray.GetValue(4).ToString());
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EDOA" , callaza_l_oData.Rows[0].ItemArray.GetValue(5).ToString());
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EDOB" , callaza_l_oData.Rows[0].ItemArray.GetValue(6).ToString());

        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CTD", callaza_l_oData.Rows[0].ItemArray.GetValue(8).ToString());

        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EIDOP", callaza_l_oData.Rows[0].ItemArray.GetValue(7).ToString());
      }
      catch (Exception callaza_l_oException)
      {
        throw callaza_l_oException;
      }
    }


    // Activate FZKUM
    private void CALLAZA_m_ActiveFormFZKUM()
    {
      try
      {
        // The source form id and the line key are both stored before CALLAZA_FZKUM is created, so
        // they are already in place while that form is being built.
        CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = base.CALLAZA_p_SboForm.UniqueID;
        callaza_i_sIdPOLU = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString();
        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZKUM", this, true);
      }
      catch (Exception callaza_l_oException)
      {
        throw callaza_l_oException;
      }
    }


    // Locking and shutting down the items
    private void CALLAZA_m_DisableItems()
    { 
      try
      {
        // Builds the list of item ids to enable. Item 2, every item whose id contains CALLAZA_N
        // and every item containing CALLAZA_BH are always in it. Other items are added by parent
        // type, lock status, function code and line flags. The list is applied by disabling every
        // item and then enabling the listed ones.
        ArrayList callaza_l_alItems = new ArrayList();

        callaza_l_alItems.Add("2");
        foreach (SAPbouiCOM.Item callaza_l_oItem in base.CALLAZA_p_SboForm.Items)
        {
          if (callaza_l_oItem.UniqueID.IndexOf("CALLAZA_N") > -1)
          {
            callaza_l_alItems.Add(callaza_l_oItem.UniqueID);
          }
        }

        foreach (SAPbouiCOM.Item callaza_l_oItem in base.CALLAZA_p_SboForm.Items)
        {
          if (callaza_l_oItem.UniqueID.IndexOf("CALLAZA_BH") != -1)
          {
            callaza_l_alItems.Add(callaza_l_oItem.UniqueID);
          }
        }

        // OH formulara FDHL
        if (callaza_i_sParentFormUID.IndexOf("CALLAZA_FDHLU") != -1) 
        {
          // Zamknutie hlasenia polozky
          if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sParentFormUID, "CALLAZA_CSTAV").ToString() == "O")
          {
            // Parent status O disables everything and re-enables only the base list, plus item 12
            // when CALLAZA_HKUM is TRUE. Item 1 is not enabled in this case.
            base.CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(base.CALLAZA_p_Items), false);

            // Button FZKUM
            if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_HKUM").ToString().ToUpper() == "TRUE")
            {
              base.CALLAZA_p_Items["12"].CALLAZA_p_SboItem.Visible = true;
              callaza_l_alItems.Add("12");
            }

            base.CALLAZA_m_SwitchItemsEnable(callaza_l_alItems, true);
          }
          // Hlasenie nie je uzamknute
          else
          {
            // For a report without status O, item 1 is enabled and the parent's function code
            // decides the rest.
            callaza_l_alItems.Add("1");
            // A function code other than M, D, O or N adds nothing beyond the base list and item
            // 1.
            switch (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_CFC").ToString())
            {
              // Codes M and D always enable item 6. Buttons 5, 7 and 8 and all listed edit items
              // are enabled only while CALLAZA_EDEL is not Y.
              case "M":  // Riadne
              case "D":
              {
                callaza_l_alItems.Add("6");

                if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EDEL").ToString() != "Y")
                {
                  callaza_l_alItems.Add("5");
                  callaza_l_alItems.Add("7");
                  callaza_l_alItems.Add("8");
                  callaza_l_alItems.Add("CALLAZA_BCS");
                  callaza_l_alItems.Add("CALLAZA_EKOD");
                  callaza_l_alItems.Add("CALLAZA_CCLST");
                  callaza_l_alItems.Add("CALLAZA_CTD");
                  callaza_l_alItems.Add("CALLAZA_CREG");
                  callaza_l_alItems.Add("CALLAZA_CKPOV");
                  callaza_l_alItems.Add("CALLAZA_EIDOP");
                  callaza_l_alItems.Add("CALLAZA_BC1");
                  callaza_l_alItems.Add("CALLAZA_BC2");
                  callaza_l_alItems.Add("CALLAZA_CDP");
                  callaza_l_alItems.Add("CALLAZA_CDOPR");
                  callaza_l_alItems.Add("CALLAZA_TDSC");
                  callaza_l_alItems.Add("CALLAZA_ESUMF");
                  callaza_l_alItems.Add("CALLAZA_CCURR");
                  callaza_l_alItems.Add("CALLAZA_EDATF");
                  callaza_l_alItems.Add("CALLAZA_EHMOT");
                  callaza_l_alItems.Add("CALLAZA_EMNOZ");
                }

                break;
              }
              
              // Codes O and N always enable buttons 5, 6 and 8 and the items from CALLAZA_BCS
              // through CALLAZA_CDOPR. Button 7 is enabled only when the parent has no accumulated
              // lines. With CALLAZA_HKUM TRUE, button 12 is shown and CALLAZA_TDSC, CALLAZA_ESUMF,
              // CALLAZA_CCURR, CALLAZA_EDATF, CALLAZA_EHMOT and CALLAZA_EMNOZ stay disabled.
              case "O":
              case "N": 
              {
                callaza_l_alItems.Add("5");
                callaza_l_alItems.Add("8");
                callaza_l_alItems.Add("CALLAZA_BCS");
                callaza_l_alItems.Add("CALLAZA_EKOD");
                callaza_l_alItems.Add("CALLAZA_CCLST");
                callaza_l_alItems.Add("CALLAZA_CTD");
                callaza_l_alItems.Add("CALLAZA_CREG");
                callaza_l_alItems.Add("CALLAZA_CKPOV");
                callaza_l_alItems.Add("CALLAZA_EIDOP");
                callaza_l_alItems.Add("CALLAZA_BC1");
                callaza_l_alItems.Add("CALLAZA_BC2");
                callaza_l_alItems.Add("CALLAZA_CDP");
                callaza_l_alItems.Add("CALLAZA_CDOPR");

                // Test kumulacie poloziek
                if (CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(base.CALLAZA_p_SboApplication.Forms.Item(callaza_i_sParentFormUID)) > 0)
                {
                  // A positive result from the accumulation test on the parent SBO form sets
                  // _bKUM, which later selects the Kum delete procedure.
                  _bKUM = true;
                  callaza_l_alItems.Add("6");
                }
                else
                {
                  callaza_l_alItems.Add("6");
                  callaza_l_alItems.Add("7");
                }

                if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_HKUM").ToString().ToUpper() == "TRUE") 
                {
                  base.CALLAZA_p_Items["12"].CALLAZA_p_SboItem.Visible = true;
                  callaza_l_alItems.Add("12");
                }
                else 
                {
                  callaza_l_alItems.Add("CALLAZA_TDSC");
                  callaza_l_alItems.Add("CALLAZA_ESUMF");
                  callaza_l_alItems.Add("CALLAZA_CCURR");
                  callaza_l_alItems.Add("CALLAZA_EDATF");
                  callaza_l_alItems.Add("CALLAZA_EHMOT");
                  callaza_l_alItems.Add("CALLAZA_EMNOZ");
                }

                break;
              }
            }

            // Disabling all items first and enabling the list second leaves only the listed items
            // usable; reversing the two calls would leave everything disabled.
            base.CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(base.CALLAZA_p_Items), false);
            base.CALLAZA_m_SwitchItemsEnable(callaza_l_alItems, true);
          }
        }
        // Formular FDOH
        else if (callaza_i_sParentFormUID.IndexOf("CALLAZA_FDOH") != -1) 
        {
          // With an FDOH parent only the base list is enabled: item 2 and the items whose ids
          // contain CALLAZA_N or CALLAZA_BH. A parent id matching neither type changes no item
          // state, and only the toolbar icons are switched off.
          base.CALLAZA_m_SwitchItemsEnable(CALLAZA_p_Bussiness.CALLAZA_m_AllItems(base.CALLAZA_p_Items), false);
          base.CALLAZA_m_SwitchItemsEnable(callaza_l_alItems, true);
        }

        // Zmena pouzitia tool-baru pre formular
        base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
      }
      catch (Exception callaza_l_oException)
      {
        throw callaza_l_oException;
      }
    }


    // Funkcia, ktora prida novy zaznam
    private void CALLAZA_m_InsertPOL()
    {
      // Inserting takes two steps. CALLAZA_m_RecordEstablish creates the record and returns its
      // key by ref, and the key goes into the primary key item. CALLAZA_m_RecordUpdate then writes
      // all form items to that record. Either error shows its description and leaves the mode
      // unchanged, and the press handler uses that to keep the form open.
      try
      {
        // Vytvorenie parametrov
        string callaza_l_sKey = "";

        // Akcia
        CALLAZA_RecordResult callaza_l_sResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName
                                                                                      , ref callaza_l_sKey
                                                                                      , null
                                                                                      , null
                                                                                      );

        // Zistenie chyby v definovani zaznamu
        if (callaza_l_sResult.CALLAZA_p_IsError)
        {
          CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
        }
        else
        {
          // Naplnenie kodu dokukumentu
          base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = callaza_l_sKey;

          // Nastavenie dalsich hodnot zaznamu
          base.CALLAZA_p_AdditiveValues.Clear();

          // Additive values are cleared before the update, so none left over from an earlier save
          // are written with this record.
          callaza_l_sResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName
                                                                        , base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted
                                                                        , base.CALLAZA_p_Items
                                                                        , base.CALLAZA_p_AdditiveValues
                                                                        );

          // Zistenie chyby pri tvorbe zaznamu
          if (callaza_l_sResult.CALLAZA_p_IsError)
          {
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
          }
          else
          {
            // OK mode is set before the forced parent refresh. The press handler closes the form
            // only when it finds OK mode.
            base.CALLAZA_m_ModeOk();
            CALLAZA_m_RefreshFDHL(true);
          }
        }
      }
      catch (Exception callaza_l_oException)
      {
        throw callaza_l_oException;
      }
    }


    // Uprava existujucej polozky
    private void CALLAZA_m_UpdatePOL()
    {
      // The key comes from CALLAZA_EHLA1@, and only CALLAZA_p_ItemsChanged are written, so the
      // items marked in the combo and validate handlers decide what is saved.
      try
      {
        // Nastavenie udajov pre editaciu
        string callaza_l_sKey = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString();
        base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = callaza_l_sKey;

        // Nastavenie dalsich hodnot zaznamu
        base.CALLAZA_p_AdditiveValues.Clear();

        // Ulozenie udajov
        CALLAZA_RecordResult callaza_l_sResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName
                                                                                   , base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted
                                                                                   , base.CALLAZA_p_Items.CALLAZA_p_ItemsChanged
                                                                                   , base.CALLAZA_p_AdditiveValues
                                                                                   );
        // The data supply is reloaded whether or not the update reported an error.
        base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();

        // Zistenie chyby pri tvorbe zaznamu
        if (callaza_l_sResult.CALLAZA_p_IsError)
        {
          CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
        }
        else
        {
          base.CALLAZA_m_ModeOk();
          CALLAZA_m_RefreshFDHL(true);
        }
      }
      catch (Exception callaza_l_oException)
      {
        throw callaza_l_oException;
      }
    }


    // Vymazanie POLozky 
    private void CALLAZA_m_DeletePOL()
    {
      // Counts the report's lines first; with a count of 0 nothing happens. After a Yes, a count
      // of 1 asks a second question and then deletes the line and the report together, while a
      // count above 1 deletes only this line. MessageBox returns 1 for the first button, the Yes
      // text here. The forced parent refresh follows either deletion.
      try
      {
        // Pozicie volby Ano/Nie
        int callaza_l_iSelectedButton;
    
        // Cislo POLozky
        int callaza_l_iPOCP;
        callaza_l_iPOCP = base.CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectPocetPoloziek.Replace("callaza_parameter", callaza_FDPOL_sIDHLA)));

        // Test na platnost cisla POLozky
        if (callaza_l_iPOCP != 0)
        {
          callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeletePOL_01");
          callaza_l_iSelectedButton = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, ""); 
          if (callaza_l_iSelectedButton == 1) // Yes
          {
            // Ak sa jedna iba o jeden riadok
            if (callaza_l_iPOCP == 1)
            {
              callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeletePOL_02");
              callaza_l_iSelectedButton = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, ""); 
              
              if (callaza_l_iSelectedButton == 1) // Yes
              {
                CALLAZA_m_VymazPolozkuAjHlasenie();

                // Aktualizacia udajov
                CALLAZA_m_RefreshFDHL(true);
              }
            }
            // Viac riadkov
            else if (callaza_l_iPOCP > 1)
            {
              CALLAZA_m_VymazLenPolozku(callaza_l_iPOCP);

              // Aktualizacia udajov
              CALLAZA_m_RefreshFDHL(true);
            }
          }
        }
      }
      catch (Exception callaza_l_oException)
      {
        throw callaza_l_oException;
      }
    }


    // Vymazanie POLozky aj hlasenia
    private void CALLAZA_m_VymazPolozkuAjHlasenie()
    {
      // Procedure names are sp_ plus the add-on namespace prefix, the add-on code and a suffix
      // chosen by the parent function code. M or D use the two Opr procedures, with target code D.
      // Any other code uses the plain report procedure and the Kum or plain line procedure
      // depending on _bKUM, with target code N.
      try
      {
        // Parametre pre zostavenie stored procedure
        string callaza_l_sFC = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_CFC").ToString();
        string callaza_l_sFC_New = "";
        string callaza_l_sSP = "";
        string callaza_l_sSP1 = "";

        if (callaza_l_sFC == "M" || callaza_l_sFC == "D")
        {
          callaza_l_sSP  = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprHlasenia";
          callaza_l_sSP1 = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprPolozky";
          callaza_l_sFC_New = "D";
        }
        else
        {
          callaza_l_sSP  = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieHlasenia";

          if (_bKUM)
          {
            callaza_l_sSP1 = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieKumPolozky";
          }
          else
          {
            callaza_l_sSP1 = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazaniePolozky";
          }

          callaza_l_sFC_New   = "N";
        }

        // Zlozenie parametrov pre vymazanie POLozky
        CALLAZA_StoredProc callaza_l_StoreProcedures = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
        ArrayList        callaza_l_ParamList       = new ArrayList();
        // The line procedure gets the line key from CALLAZA_EHLA1@ as an integer and the flag N.
        // The report procedure runs only after the line procedure succeeds, and its only parameter
        // is the report id.
        callaza_l_ParamList.Add(base.CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString()));
        callaza_l_ParamList.Add("N");
        CALLAZA_ResultSP callaza_l_ResultSP = callaza_l_StoreProcedures.CALLAZA_m_RunSP(callaza_l_sSP1, callaza_l_ParamList);
        if (callaza_l_ResultSP.CALLAZA_p_IsError)
        {
          callaza_i_sErrMsg = CALLAZA_p_Bussiness.m_GetSPErrorMsg(callaza_l_ResultSP.CALLAZA_p_ErrorCode, callaza_l_ResultSP.CALLAZA_p_ErrorMsg, false);
          CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); 
        }
        else
        {
          // Spustenie sp pre vymazanie hlasenia
          callaza_l_ResultSP = null;

          // Nastavenie parametrov stored procedure
          callaza_l_ParamList.Clear();
          callaza_l_ParamList.Add(base.CALLAZA_m_ParseInt(callaza_FDPOL_sIDHLA));

          // Vykonanie sp
          callaza_l_ResultSP = callaza_l_StoreProcedures.CALLAZA_m_RunSP(callaza_l_sSP, callaza_l_ParamList);

          // Vyhodnotenie vysledku
          if (callaza_l_ResultSP.CALLAZA_p_IsError)
          {
            // When the report procedure fails after the line was removed, the parent gets 0 lines
            // and the target function code, and a message is shown. This form then closes, and a
            // second message adds the procedure's error text.
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_EPOCP", "0");
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_CFC", callaza_l_sFC_New);
            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VymazPolozkuAjHlasenie_01");
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); 

            // Zatvorenie formulara
            base.CALLAZA_p_SboForm.Close();

            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VymazPolozkuAjHlasenie_02");
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + callaza_l_ResultSP.CALLAZA_p_ErrorMsg, 1, "", "", ""); 
          }
          else
          {
            // Zatvorenie formularov
            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VymazPolozkuAjHlasenie_03");
            // On success the message comes first. Then this form closes, followed by the parent
            // window named by callaza_glo_FDHLU.
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); 
            base.CALLAZA_p_SboForm.Close();
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDHLU).Close();
          }
        }
      }
      catch (Exception callaza_l_oException)
      {
        throw callaza_l_oException;
      }
    }


    // Vymazanie len POLozky
    private void CALLAZA_m_VymazLenPolozku(int callaza_a_iPOCP)
    {
      // Deletes one line of a report that has several. M or D use the Opr procedure with flag N
      // and target code D. Other codes use the Kum or plain procedure, chosen by _bKUM, with flag
      // Y and target code N.
      try
      {
        // Parametre pre zostavenie stored procedure
        string callaza_l_sFC = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_CFC").ToString();
        string callaza_l_sSP = "";
        string callaza_l_sPrvaPolozka = "";
        string callaza_l_sFC_New = "";
        if (callaza_l_sFC == "M" || callaza_l_sFC == "D")
        {
          callaza_l_sSP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieOprPolozky";
          callaza_l_sPrvaPolozka = "N";
          callaza_l_sFC_New = "D";
        }
        else 
        {
          if (_bKUM)
          {
            callaza_l_sSP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazanieKumPolozky";
          }
          else
          {
            callaza_l_sSP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VymazaniePolozky";
          }

          callaza_l_sPrvaPolozka = "Y";
          callaza_l_sFC_New = "N";
        }

        // Zlozenie parametrov pre vymazanie POLozky
        CALLAZA_StoredProc callaza_l_StoreProcedures = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
        ArrayList        callaza_l_ParamList       = new ArrayList();
        callaza_l_ParamList.Add(base.CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString()));
        callaza_l_ParamList.Add(callaza_l_sPrvaPolozka);
        CALLAZA_ResultSP callaza_l_ResultSP = callaza_l_StoreProcedures.CALLAZA_m_RunSP(callaza_l_sSP, callaza_l_ParamList);
        if (callaza_l_ResultSP.CALLAZA_p_IsError)
        {
          callaza_i_sErrMsg = CALLAZA_p_Bussiness.m_GetSPErrorMsg(callaza_l_ResultSP.CALLAZA_p_ErrorCode, callaza_l_ResultSP.CALLAZA_p_ErrorMsg, false);
          CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); 
        }
        else
        {
          // Znizenie poctu poloziek
          callaza_a_iPOCP--;
          // The parent's CALLAZA_EPOCP receives the count minus one; for example, 3 becomes 2. The
          // function code changes only when the count reaches 0.
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_EPOCP", callaza_a_iPOCP.ToString());
          if (callaza_a_iPOCP == 0)
          {
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDHLU, "CALLAZA_CFC", callaza_l_sFC_New);
          }

          callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VymazLenPolozku_01");
          CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); 

          // The form closes after the message. The caller's forced refresh then updates the parent
          // from the stored data.
          base.CALLAZA_p_SboForm.Close();
        }
      }
      catch (Exception callaza_l_oException)
      {
        throw callaza_l_oException;
      }
    }


    // Refresh rodicovskeho formulara
    private void CALLAZA_m_RefreshFDHL(bool callaza_a_bForce)
    {
      // Updates the parent only when callaza_glo_FDHLU is set and the parent's item 1 is enabled.
      // Even then it needs force, or this form in OK mode while the parent is in update mode. It
      // refreshes the parent grid, reads the line count and function code, writes them with a
      // timestamp, and reruns the accumulation test on the parent.
      try
      {
        // Refresh parent formularu
        if (CALLAZA_GlobalVars.callaza_glo_FDHLU != "")
        {
          SAPbouiCOM.Form callaza_l_sboParentForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDHLU);
          if (callaza_l_sboParentForm.Items.Item("1").Enabled)
          {
            if (callaza_a_bForce || (base.CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_OK_MODE 
              && callaza_l_sboParentForm.Mode == SAPbouiCOM.BoFormMode.fm_UPDATE_MODE))
            {
              // Obnovenie Grid-u hlavicky hlasenia
              CALLAZA_p_Bussiness.m_RefreshGrid(callaza_l_sboParentForm, callaza_FDPOL_sIDHLA, "CALLAZA_GHLU", 1, callaza_i_clsFDHLU.p_DataTable, callaza_i_clsFDHLU.p_GridParam
                                            , ref _alPlatneICDPH, ref _alNEPlatneICDPH, ref _alNEOvereneICDPH);

              // Pocet poloziek a funkcny kod
              int callaza_l_iPOCP = CALLAZA_p_Bussiness.CALLAZA_m_GetPocetPoloziek(callaza_FDPOL_sIDHLA);
              string callaza_l_sFC = CALLAZA_p_Bussiness.CALLAZA_m_GetFunkcnyKod(callaza_FDPOL_sIDHLA);
              // A report that has lines but still has code N is written as O. For example, 2 lines
              // with code N store O, while 0 lines keep N.
              if (callaza_l_iPOCP > 0 && callaza_l_sFC == "N")
              {
                callaza_l_sFC = "O";
              }

              CALLAZA_m_RefreshFDHL_Form(callaza_l_sboParentForm, callaza_l_iPOCP.ToString(), callaza_l_sFC);
              CALLAZA_p_Bussiness.CALLAZA_m_TestKumulaciePoloziek(callaza_l_sboParentForm);
            }
          }
        }
      }
      catch (Exception callaza_l_oException)
      {
        throw callaza_l_oException;
      }
    }

  
    // Refresh parent formularu, hlavickova cast
    private void CALLAZA_m_RefreshFDHL_Form(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sPOCP, string callaza_a_sFC)
    {
      // Writes the line count, the function code and the last-change date, time and seconds into
      // the parent table through the parent object's additive values. Null items means only these
      // values are written. Success reloads the parent's data and sets it to OK mode. An error
      // puts the parent in update mode and shows the description.
      try
      {
        // The parent's primary key item is set to this report id before the update, and its
        // additive values are cleared so none from the parent's own last save are written.
        callaza_i_clsFDHLU.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = callaza_FDPOL_sIDHLA;
        callaza_i_clsFDHLU.CALLAZA_p_AdditiveValues.Clear();

        callaza_i_clsFDHLU.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_POCP", callaza_i_sUserTableNameParent,  "U_CALLAZA_POCP", callaza_a_sPOCP);
        callaza_i_clsFDHLU.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_FC",   callaza_i_sUserTableNameParent,  "U_CALLAZA_FC", callaza_a_sFC);

        // Datum a cas poslednej zmeny
        callaza_i_clsFDHLU.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_DAU",  callaza_i_sUserTableNameParent, "U_CALLAZA_DAU", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL("-"));
        callaza_i_clsFDHLU.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_TIU",  callaza_i_sUserTableNameParent, "U_CALLAZA_TIU", CALLAZA_p_Bussiness.CALLAZA_m_GetTime(true));
        callaza_i_clsFDHLU.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_SCU",  callaza_i_sUserTableNameParent, "U_CALLAZA_SCU", CALLAZA_p_Bussiness.CALLAZA_m_GetSeconds());

        CALLAZA_RecordResult callaza_l_sResult = callaza_i_clsFDHLU.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameParent
                                                                                             , callaza_i_clsFDHLU.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted
                                                                                             , null
                                                                                             , callaza_i_clsFDHLU.CALLAZA_p_AdditiveValues
                                                                                             );

        if (callaza_l_sResult.CALLAZA_p_IsError)
        {
          callaza_a_sboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
          CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
        }
        else
        {
          callaza_i_clsFDHLU.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
          callaza_i_clsFDHLU.CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
          callaza_a_sboForm.Mode = SAPbouiCOM.BoFormMode.fm_OK_MODE;
        }
      }
      catch (Exception callaza_l_oException)
      {
        throw callaza_l_oException;
      }
    }


    // Zakladne testy, ktorym musi POLozka vyhovovat
    private bool CALLAZA_m_Test()
    {
      // Returns true only when all four checks pass, and && stops at the first one that fails, so
      // later checks do not run. The value of CALLAZA_CTD and the year go to all three line tests,
      // and the month only to the second. The currency check uses the decimal count read at load.
      bool callaza_l_bOK = false;

      try
      {
        string callaza_l_sTD = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CTD").ToString();
        if (CALLAZA_p_Bussiness.CALLAZA_m_TestPOLU1(base.CALLAZA_p_SboForm, callaza_l_sTD, _sRok)
          && CALLAZA_p_Bussiness.CALLAZA_m_TestPOLU2(base.CALLAZA_p_SboForm, callaza_i_sPlatnostCiselnika, callaza_l_sTD, _sRok, _sMes)
          && CALLAZA_p_Bussiness.CALLAZA_m_TestPOLU3(base.CALLAZA_p_SboForm, callaza_i_sPlatnostCiselnika, callaza_l_sTD, _sRok)
          && CALLAZA_p_Bussiness.CALLAZA_m_TestCurrency(this, base.CALLAZA_p_SboForm, base.CALLAZA_m_ParseInt(callaza_i_sSumDec))
          )
        {
          callaza_l_bOK = true;
        }
      }
      catch (Exception callaza_l_oException)
      {
        throw callaza_l_oException;
      }
      return callaza_l_bOK;
    }
    #endregion

    #region Public Procedures

    // Metoda pre refresh formulara pomocou formularov ciselnikov
    public void CALLAZA_m_RefreshFromChildForm()
    {
      // Reloads the record, copies its current values into the items, updates the SBO form and
      // then forces a parent refresh, in that order.
      base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
      base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshCurrentItemsValues();
      base.CALLAZA_p_SboForm.Update();
      CALLAZA_m_RefreshFDHL(true);
    }
    #endregion
  }
}
