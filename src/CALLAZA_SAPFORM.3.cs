/*
 * Handles SAP Business One form and data events for the add-on's Intrastat user fields (the
 * U_CALLAZA_ fields) on document forms, their UDF side forms, item master and nomenclature side
 * forms, a rates form, a user-table form and code-picker forms. The first FORM_LOAD builds four
 * aligned form-type lists, and m_RFH extends them with two optional types; membership in these
 * lists decides which forms count as documents. FORM_ACTIVATE caches the document in front, its
 * side form and matrix 38, and most other handlers work through that single cache. Head values
 * come from the partner record through hidden bound items; row values, weights and quantities come
 * from item queries loaded from XML in the constructor. Picker requests pass through shared
 * hashtables on the add-on: PICKER_CLICKED stores a request, the next FORM_LOAD consumes it, and
 * OK, Cancel, double click or close writes the choice back and resets it.
 */
namespace CALLAZA.INTRASTAT
{
  using System;
  using System.Collections;
  using System.Data;
  using System.Runtime.InteropServices;
  using SAPbouiCOM;

  using CALLAZA.Base;
  using CALLAZA.Base.AddOn;
  using CALLAZA.Base.Form;

  public partial class CALLAZA_SAPFORM : CALLAZA_Form
  {
    //***************************************************************************
    // Property v hlavnej triede udalosti SAP B1
    //***************************************************************************
    public CALLAZA_AddOn CALLAZA_p_AddOn
    {
      // Returns the add-on object that the constructor stores; CALLAZA_p_Bussiness and every
      // message box in this class reach the application through it, so it must be set before
      // either is used.
      get
      {
        return this.callaza_i_clsAddOn;
      }
    }

    /// <summary>
    /// Resolved on every access through CALLAZA_p_AddOn rather than cached, so it only works once
    /// callaza_i_clsAddOn is assigned; the constructor keeps that order before it loads the SQL
    /// texts.
    /// </summary>
    public CALLAZA_Bussiness CALLAZA_p_Bussiness
    {
      get
      {
        return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
      }
    }

    /// <summary>
    /// Plain get/set wrapper over callaza_i_bCS_Activated with no validation or side effects.
    /// </summary>
    public bool CALLAZA_p_CS_Activated
    {
      set
      {
        this.callaza_i_bCS_Activated = value;
      }
      get
      {
        return this.callaza_i_bCS_Activated;
      }
    }

    /// <summary>
    /// Returns the Hashtable created in the constructor itself, not a copy, so callers that add or
    /// remove keys change the one shared instance; there is no setter, so that instance is never
    /// replaced.
    /// </summary>
    public Hashtable CALLAZA_p_CS_Params
    {
      get
      {
        return this.callaza_i_htCS_Params;
      }
    }

    //**************************************************************************
    // Vytvorenie hlavnej triedy udalosti pre SAP B1
    //**************************************************************************
    public CALLAZA_SAPFORM(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : 
        base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
    {
      // This name is the form key passed to CALLAZA_Lang.CALLAZA_m_GetErrMsgForm, so every error
      // text in this class is looked up under it together with the add-on code and a message key.
      this.callaza_i_sFormName = "CALLAZA_SAPFORM";
      // Every message path below overwrites this before showing it, so it only ever holds the most
      // recent message text.
      this.callaza_i_sErrMsg = string.Empty;

      // "00000000" is the sentinel for no validation date; the handlers fall back to it whenever
      // the chosen date is empty, and CALLAZA_m_SetWeightItems passes whatever is here to
      // CALLAZA_m_PodmienkaPlatnostiCiselnika.
      this.callaza_i_sValidationDate = "00000000";
      this.callaza_i_sPlatnostCiselnika = "";

      // Four parallel lists indexed together: entry i of the form-type list pairs with entry i of
      // the UDF form-type, NP-flag and object-type lists. They start empty here, are filled on the
      // first FORM_LOAD, and m_RFH adds or removes at the same index in all four to keep the
      // pairing.
      this.callaza_i_alFormsToOperate = new ArrayList();
      this.callaza_i_alFormsToOperateUDF = new ArrayList();
      this.callaza_i_alFormsToOperateNP = new ArrayList();
      this.callaza_i_alFormsToOperateObjType = new ArrayList();

      this.callaza_i_htCS_Params = new Hashtable();

      // Empty means no picker form is being tracked; m_HandleFormPickerSet stores the picker's
      // form type here and m_HandleFormPickerGet clears it, while ITEM_PRESSED, DOUBLE_CLICK and
      // FORM_CLOSE compare incoming form types against it.
      this._sPickerFormPOL = "";
      this._sPickerFormDOC = "";

      this.callaza_i_sSelectPlatnost = "";
      this.callaza_i_sSelectPlatnostHodnoty = "";
      this.callaza_i_sSelectOITMvaluesN = "";
      this.callaza_i_sSelectOITMvaluesP = "";
      this.callaza_i_sSelectOITMhmotN = "";
      this.callaza_i_sSelectOITMhmotP = "";
      this.callaza_i_sSelectIOCSmjSK = "";
      this.callaza_i_sSelectIOCSmjCZ = "";
      this.callaza_i_sSelectIOVHcnt = "";
      this.callaza_i_sSelectOWGT = "";

      // Must come before the loads below: CALLAZA_p_Bussiness reads through CALLAZA_p_AddOn, which
      // returns this field, so a later assignment would leave the business object out of reach for
      // the SQL loads.
      this.callaza_i_clsAddOn = callaza_a_clsAddOn;

      // Loads ten SQL templates by position 0 to 9 from the same XML source; the index is the only
      // link between a field and its query, so reordering the XML entries changes which query each
      // handler runs. The templates carry a callaza_parameter1 placeholder (the count query also
      // callaza_parameter2) that later code fills by plain string Replace.
      this.callaza_i_sSelectPlatnost = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 0);
      this.callaza_i_sSelectPlatnostHodnoty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
      // Item-value queries in two variants; CALLAZA_m_SetItemsRow and CALLAZA_m_SetItemsRowI use
      // the N text when the document's NP flag is "N" and the P text for any other flag.
      this.callaza_i_sSelectOITMvaluesN = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
      this.callaza_i_sSelectOITMvaluesP = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
      // Weight queries in the same two variants, picked the same way by the string overload of
      // CALLAZA_m_HandleHmot during the save check.
      this.callaza_i_sSelectOITMhmotN = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
      this.callaza_i_sSelectOITMhmotP = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
      // Unit lookups by code; CALLAZA_m_HandleCS150 and m_HandleCS1473000075 use the CZ text when
      // CALLAZA_p_CLCReq is "CZ" and the SK text for any other setting.
      this.callaza_i_sSelectIOCSmjSK = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
      this.callaza_i_sSelectIOCSmjCZ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 7);
      // The count query lets CALLAZA_m_SetWeightItems decide whether a row's code suppresses the
      // weight; the next one (index 9) supplies the unit factor read by
      // CALLAZA_m_GetWeightsProUnitInKGM.
      this.callaza_i_sSelectIOVHcnt = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 8);
      this.callaza_i_sSelectOWGT = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 9);
    }

    //**************************************************************************
    // Zachytenie udalosti FORM_LOAD - BeforeAction = False
    //**************************************************************************
    protected override void CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // Runs once per loaded form and dispatches on FormTypeEx in a fixed order: document forms,
      // their UDF side forms, side forms -134, -150 and -1473000075, form 866, the user-table type
      // stored on the add-on, and last the three pending picker requests. Because this is an
      // else-if chain, a picker request is consumed only by a form whose type matched none of the
      // earlier branches. Any exception is swallowed and the base handler still runs afterwards,
      // so a failure here never stops the event.
      try
      {
        // While the add-on is inactive or not fully initialised nothing is prepared, not even the
        // form lists, so every list test in other handlers then sees empty lists.
        if (this.CALLAZA_m_EnabledAction(false))
        {
          //--------------------------------------------------------------------
          // Naplnenie ArrayList-ov formularov
          //--------------------------------------------------------------------
          if (this.callaza_i_alFormsToOperate.Count == 0)
          {
            // Filled only while empty, so later loads keep the same order and never add
            // duplicates. Positions line up across all four lists: position 3 is "141" here,
            // "-141" in the UDF list, "N" in the NP list and "18" in the object-type list. The
            // types go in ascending string order, as the BinarySearch lookups need.
            this.callaza_i_alFormsToOperate.Add("133");      // Standardny dokument
            this.callaza_i_alFormsToOperate.Add("139");      // Dobropis
            this.callaza_i_alFormsToOperate.Add("140");      // Marketingovy dokument
            this.callaza_i_alFormsToOperate.Add("141");      // Marketingovy dokument PL
            this.callaza_i_alFormsToOperate.Add("142");      // Marketingovy dobropis
            this.callaza_i_alFormsToOperate.Add("143");      // Odpisove doklady
            this.callaza_i_alFormsToOperate.Add("149");      // Predajna ponuka
            this.callaza_i_alFormsToOperate.Add("179");      // FA do nemciny
            this.callaza_i_alFormsToOperate.Add("180");      // FA cenova ponuka do nemciny
            this.callaza_i_alFormsToOperate.Add("181");      // FA odpisove doklady do nemciny
            this.callaza_i_alFormsToOperate.Add("182");      // Marketing document in foreign currency
            //--------------------------------------------------------------------
            this.callaza_i_alFormsToOperateUDF.Add("-133");  // Standardny dokument
            // The side-form types are the document types with a leading minus; FORM_LOAD and
            // COMBO_SELECT test side forms against this list, never against the main list.
            this.callaza_i_alFormsToOperateUDF.Add("-139");  // Dobropis
            this.callaza_i_alFormsToOperateUDF.Add("-140");  // Marketingovy dokument
            this.callaza_i_alFormsToOperateUDF.Add("-141");  // Marketingovy dokument PL
            this.callaza_i_alFormsToOperateUDF.Add("-142");  // Marketingovy dobropis
            this.callaza_i_alFormsToOperateUDF.Add("-143");  // Odpisove doklady
            this.callaza_i_alFormsToOperateUDF.Add("-149");  // Predajna ponuka
            this.callaza_i_alFormsToOperateUDF.Add("-179");  // FA do nemciny
            this.callaza_i_alFormsToOperateUDF.Add("-180");  // FA cenova ponuka do nemciny
            this.callaza_i_alFormsToOperateUDF.Add("-181");  // FA odpisove doklady do nemciny
            this.callaza_i_alFormsToOperateUDF.Add("-182");  // Marketing document in foreign currency
            //--------------------------------------------------------------------
            this.callaza_i_alFormsToOperateNP.Add("P");      // Standardny dokument
            // The NP flag per form type only chooses between the N and P query variants in the
            // row-fill and weight code; it does not affect which forms are handled.
            this.callaza_i_alFormsToOperateNP.Add("P");      // Dobropis
            this.callaza_i_alFormsToOperateNP.Add("P");      // Marketingovy dokument
            this.callaza_i_alFormsToOperateNP.Add("N");      // Marketingovy dokument PL
            this.callaza_i_alFormsToOperateNP.Add("N");      // Marketingovy dobropis
            this.callaza_i_alFormsToOperateNP.Add("N");      // Odpisove doklady - dobropis - sprievodka oleja
            this.callaza_i_alFormsToOperateNP.Add("P");      // Predajna ponuka
            this.callaza_i_alFormsToOperateNP.Add("P");      // FA do nemciny
            this.callaza_i_alFormsToOperateNP.Add("P");      // FA cenova ponuka do nemciny
            this.callaza_i_alFormsToOperateNP.Add("N");      // FA odpisove doklady do nemciny
            this.callaza_i_alFormsToOperateNP.Add("N");      // Marketing document in foreign currency
            //--------------------------------------------------------------------
            this.callaza_i_alFormsToOperateObjType.Add("13");  // Standardny dokument
            // These object types are compared in COMBO_SELECT with the entry chosen in combo
            // 10000329, by its description or by its value.
            this.callaza_i_alFormsToOperateObjType.Add("17");  // Dobropis
            this.callaza_i_alFormsToOperateObjType.Add("15");  // Marketingovy dokument
            this.callaza_i_alFormsToOperateObjType.Add("18");  // Marketingovy dokument PL
            this.callaza_i_alFormsToOperateObjType.Add("22");  // Marketingovy dobropis
            this.callaza_i_alFormsToOperateObjType.Add("20");  // Odpisove doklady - dobropis - sprievodka oleja
            this.callaza_i_alFormsToOperateObjType.Add("23");  // Predajna ponuka
            this.callaza_i_alFormsToOperateObjType.Add("14");  // FA do nemciny
            this.callaza_i_alFormsToOperateObjType.Add("16");  // FA cenova ponuka do nemciny
            this.callaza_i_alFormsToOperateObjType.Add("19");  // FA odpisove doklady do nemciny
            this.callaza_i_alFormsToOperateObjType.Add("21");  // Marketing document in foreign currency
          }

          //--------------------------------------------------------------------
          // volanie vnutornej pouzivatelskej metody m_RFH
          //--------------------------------------------------------------------
          this.m_RFH();

          //--------------------------------------------------------------------
          // Standardny form
          //--------------------------------------------------------------------
          if (this.callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx))
          {
            //------------------------------------------------------------------
            // volanie vnutornej pouzivatelskej metody CALLAZA_m_CreateUDFRefItems
            //------------------------------------------------------------------
            this.CALLAZA_m_CreateUDFRefItems(pVal);

            //------------------------------------------------------------------
            // Inicializacia parametrov noveho (ciselnikoveho) formu
            //------------------------------------------------------------------
            this.CALLAZA_p_AddOn.p_PickerParamDOC["Init"] = "";
            // The document picker parameters are reset each time a document form loads, so a
            // request left over from an earlier picker click cannot be taken by a later form. Row
            // goes back to -1, meaning no target row, and stays an int because
            // m_HandleFormPickerGet unboxes it with (int).
            this.CALLAZA_p_AddOn.p_PickerParamDOC["Form"] = "";
            this.CALLAZA_p_AddOn.p_PickerParamDOC["Value"] = "";
            this.CALLAZA_p_AddOn.p_PickerParamDOC["Mtx"] = "";
            this.CALLAZA_p_AddOn.p_PickerParamDOC["ColKOD"] = "";
            this.CALLAZA_p_AddOn.p_PickerParamDOC["ColMJ"] = "";
            this.CALLAZA_p_AddOn.p_PickerParamDOC["ColPOPIS"] = "";
            this.CALLAZA_p_AddOn.p_PickerParamDOC["ValuePOPIS"] = "";
            this.CALLAZA_p_AddOn.p_PickerParamDOC["Row"] = -1;
          }

            //--------------------------------------------------------------------
            // UDF form standardneho dokumentu
            //--------------------------------------------------------------------
            else if (this.callaza_i_alFormsToOperateUDF.Contains(pVal.FormTypeEx))
            {
              //------------------------------------------------------------------
              SAPbouiCOM.Form sboFormDocUDF = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
              //------------------------------------------------------------------
              sboFormDocUDF.Items.Item("U_CALLAZA_TYPD").DisplayDesc = false;
              // DisplayDesc false makes the side form's combos show the stored values instead of
              // their descriptions; FORM_ACTIVATE repeats the same list each time the document
              // comes to the front.
              sboFormDocUDF.Items.Item("U_CALLAZA_CLST").DisplayDesc = false;
              sboFormDocUDF.Items.Item("U_CALLAZA_DO").DisplayDesc = false;
              sboFormDocUDF.Items.Item("U_CALLAZA_DP").DisplayDesc = false;
              sboFormDocUDF.Items.Item("U_CALLAZA_DOPR").DisplayDesc = false;
              sboFormDocUDF.Items.Item("U_CALLAZA_TD").DisplayDesc = false;
            }

            //------------------------------------------------------------------
            // BP form
            //------------------------------------------------------------------
            else if (pVal.FormTypeEx == "-134")
            {
              //------------------------------------------------------------------
              SAPbouiCOM.Form sboForm134UDF = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
              //------------------------------------------------------------------
              sboForm134UDF.Items.Item("U_CALLAZA_CLST").DisplayDesc = false;
              // For side form -134 only CLST, DO, DP and DOPR are switched; TYPD and TD are not
              // touched on this form.
              sboForm134UDF.Items.Item("U_CALLAZA_DO").DisplayDesc = false;
              sboForm134UDF.Items.Item("U_CALLAZA_DP").DisplayDesc = false;
              sboForm134UDF.Items.Item("U_CALLAZA_DOPR").DisplayDesc = false;
            }

            //------------------------------------------------------------------
            // Skladova karta
            //------------------------------------------------------------------
            else if (pVal.FormTypeEx == "-150")
            {
              //------------------------------------------------------------------
              this.callaza_i_sboForm150UDF = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
              //------------------------------------------------------------------
              this.callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_KPOV").DisplayDesc = false;
              // The side form is cached in callaza_i_sboForm150UDF; ITEM_PRESSED on main form 150
              // validates through this cache and skips the check while it is null, and FORM_CLOSE
              // of -150 sets it back to null.
              this.callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_REG").DisplayDesc = false;
              this.callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_MJ").DisplayDesc = false;
              this.callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_SZ").DisplayDesc = false;
              //------------------------------------------------------------------
              // Inicializacia parametrov noveho (ciselnikoveho) formu
              //------------------------------------------------------------------
              CALLAZA_p_AddOn.p_PickerParamMAT["Init"] = "";
              // The material picker uses only Init, Form and Value, here and in PICKER_CLICKED; it
              // has no matrix, column or row keys.
              CALLAZA_p_AddOn.p_PickerParamMAT["Form"] = "";
              CALLAZA_p_AddOn.p_PickerParamMAT["Value"] = "";
            }

            //------------------------------------------------------------------
            // Nomenklatura
            //------------------------------------------------------------------
            else if (pVal.FormTypeEx == "-1473000075")
            {
              // Same setup as the -150 branch, kept in its own field so that an item master side
              // form and a nomenclature side form can be cached at the same time.
              this._sboForm1473000075UDF = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
              //------------------------------------------------------------------
              this._sboForm1473000075UDF.Items.Item("U_CALLAZA_KPOV").DisplayDesc = false;
              this._sboForm1473000075UDF.Items.Item("U_CALLAZA_REG").DisplayDesc = false;
              this._sboForm1473000075UDF.Items.Item("U_CALLAZA_MJ").DisplayDesc = false;
              this._sboForm1473000075UDF.Items.Item("U_CALLAZA_SZ").DisplayDesc = false;
              //------------------------------------------------------------------
              // Inicializacia parametrov noveho (ciselnikoveho) formu
              //------------------------------------------------------------------
              CALLAZA_p_AddOn.p_PickerParamMAT["Init"] = "";
              CALLAZA_p_AddOn.p_PickerParamMAT["Form"] = "";
              CALLAZA_p_AddOn.p_PickerParamMAT["Value"] = "";
            }

            //--------------------------------------------------------------------
            // Rychle kurzy
            //--------------------------------------------------------------------
            else if (pVal.FormTypeEx == "866")
            {
              //------------------------------------------------------------------
              // volanie vnutornej pouzivatelskej metody CALLAZA_m_HandleForm866
              //------------------------------------------------------------------
              this.CALLAZA_m_HandleForm866(pVal);
            }

            //--------------------------------------------------------------------
            // Formular pouzivatelskej tabulky IOCS
            //--------------------------------------------------------------------
            else if (pVal.FormTypeEx == this.CALLAZA_p_AddOn.CALLAZA_p_FormTypeUDT_IOCS)
            {
              //------------------------------------------------------------------
              this.CALLAZA_p_AddOn.CALLAZA_p_FormTypeUDT_IOCS = "";
              //------------------------------------------------------------------
              // volanie vnutornej pouzivatelskej metody CALLAZA_m_HandleFormUDT_IOCS
              //------------------------------------------------------------------
              this.CALLAZA_m_HandleFormUDT_IOCS(pVal);
            }

            //--------------------------------------------------------------------
            // Ciselnikovy form - Polozka
            //--------------------------------------------------------------------
            else if (this.CALLAZA_p_AddOn.p_PickerParamPOL["Init"].ToString() == "IS_KOD_POL")
            {
              //------------------------------------------------------------------
              this.CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "";
              //------------------------------------------------------------------
              // volanie vnutornej pouzivatelskej metody CALLAZA_m_HandleFormPickerSet
              //------------------------------------------------------------------
              this.m_HandleFormPickerSet("IS_KOD_POL", ref pVal);
            }

            //--------------------------------------------------------------------
            // Ciselnikovy form - Doklad
            //--------------------------------------------------------------------
            else if (this.CALLAZA_p_AddOn.p_PickerParamDOC["Init"].ToString() == "IS_KOD_DOC")
            {
              //------------------------------------------------------------------
              this.CALLAZA_p_AddOn.p_PickerParamDOC["Init"] = "";
              //------------------------------------------------------------------
              // volanie vnutornej pouzivatelskej metody CALLAZA_m_HandleFormPickerSet
              //------------------------------------------------------------------
              this.m_HandleFormPickerSet("IS_KOD_DOC", ref pVal);
            }

            //--------------------------------------------------------------------
            // Ciselnikovy form - Material
            //--------------------------------------------------------------------
            else if (this.CALLAZA_p_AddOn.p_PickerParamMAT["Init"].ToString() == "IS_KOD_MAT")
            {
              //------------------------------------------------------------------
              this.CALLAZA_p_AddOn.p_PickerParamMAT["Init"] = "";
              //------------------------------------------------------------------
              // volanie vnutornej pouzivatelskej metody CALLAZA_m_HandleFormPickerSet
              //------------------------------------------------------------------
              this.m_HandleFormPickerSet("IS_KOD_MAT", ref pVal);
            }

          //--------------------------------------------------------------------
        }
      }
      catch
      {
      }

      // Called after the try block, so the base handler always runs and sets BubbleEvent, even
      // when the add-on is disabled or the code above failed.
      base.CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    //**************************************************************************
    // Zachytenie udalosti FORM_ACTIVATE - BeforeAction = False
    //**************************************************************************
    protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // Refreshes the single document cache whenever a document form comes to the front, so after
      // switching windows the other handlers act on the document the user is in. Forms 60091 and
      // 60092 first re-run m_RFH, so their membership in the lists follows the current p_ORFH and
      // p_DRFH flags before the membership test below.
      try
      {
        if (this.CALLAZA_m_EnabledAction(false))
        {
          //--------------------------------------------------------------------
          // su to zoznamy slubnych / nemocenskych dni alebo tarifnych rozdielov
          //--------------------------------------------------------------------
          if (pVal.FormTypeEx == "60091" ||
              pVal.FormTypeEx == "60092")
          {
              //----------------------------------------------------------------
              // volanie vnutornej pouzivatelskej metody m_RFH
              //----------------------------------------------------------------
              this.m_RFH();
          }

          //--------------------------------------------------------------------
          // Standardny form
          //--------------------------------------------------------------------
          if (this.callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx))
          {
            // The document form, its UDF side form and matrix "38" are cached here, in every
            // mode. The other handlers use the last activated document.
            this.callaza_i_sboFormDoc = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

            //------------------------------------------------------------------
            // je tam form UDF standardneho dokumentu?
            //------------------------------------------------------------------
            if (this.callaza_i_sboFormDoc.UDFFormUID != "")
            {
              // The side form is found through the UID the document form reports; with no side
              // form open the cache becomes null, and code that writes head values then falls back
              // to the hidden bound items or to the event's own form.
              this.callaza_i_sboFormDocUDF = this.CALLAZA_p_SboApplication.Forms.Item(this.callaza_i_sboFormDoc.UDFFormUID);
              //----------------------------------------------------------------
              this.callaza_i_sboFormDocUDF.Items.Item("U_CALLAZA_TYPD").DisplayDesc = false;
              this.callaza_i_sboFormDocUDF.Items.Item("U_CALLAZA_CLST").DisplayDesc = false;
              this.callaza_i_sboFormDocUDF.Items.Item("U_CALLAZA_DO").DisplayDesc = false;
              this.callaza_i_sboFormDocUDF.Items.Item("U_CALLAZA_DP").DisplayDesc = false;
              this.callaza_i_sboFormDocUDF.Items.Item("U_CALLAZA_DOPR").DisplayDesc = false;
              this.callaza_i_sboFormDocUDF.Items.Item("U_CALLAZA_TD").DisplayDesc = false;
            }
            else
              this.callaza_i_sboFormDocUDF = null;

            //------------------------------------------------------------------
            this.callaza_i_sboMatrix38 = this.callaza_i_sboFormDoc.Items.Item("38").Specific;
            //------------------------------------------------------------------
            this.callaza_i_sboMatrix38.Columns.Item("U_CALLAZA_KPOV").DisplayDesc = false;
            // The matrix is taken from the cached document on every activation, so the cached
            // matrix always belongs to the cached document; its code columns are switched to show
            // values just like the side form.
            this.callaza_i_sboMatrix38.Columns.Item("U_CALLAZA_REG").DisplayDesc = false;
            this.callaza_i_sboMatrix38.Columns.Item("U_CALLAZA_MJ").DisplayDesc = false;
            this.callaza_i_sboMatrix38.Columns.Item("U_CALLAZA_SZ").DisplayDesc = false;

            //------------------------------------------------------------------
            // skontrolovat len pri kopirovani dokladu
            //------------------------------------------------------------------
            if (this._bCopyFrom)
            {
              // The flag is cleared before the click so the click happens once per copy; it is set
              // only in ITEM_PRESSED for form 425 item 49 while the document was in Intrastat edit
              // mode. Focusing item 4 means the item-4 branch of LOST_FOCUS runs when the user
              // leaves it, which refills head and rows in add mode.
              this._bCopyFrom = false;
              //----------------------------------------------------------------
              this.callaza_i_sboFormDoc.Items.Item("4").Click();
            }
          }

          //--------------------------------------------------------------------
          // UDF forms
          //--------------------------------------------------------------------
          else if (pVal.FormTypeEx == "-150")
          {
            // Activation refreshes the cached side form too, since another item master window may
            // now be in front.
            this.callaza_i_sboForm150UDF = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
          }
          else if (pVal.FormTypeEx == "-1473000075")
          {
            this._sboForm1473000075UDF = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
          }

        }
      }
      catch
      {
      }

      base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    //**************************************************************************
    // Zachytenie udalosti FORM_DATA_LOAD - BeforeAction = False
    //**************************************************************************
    protected override void CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
    {
      // Runs after a record is loaded into a document form from callaza_i_alFormsToOperate. It
      // recomputes whether the loaded document is Intrastat from the cached document's partner
      // record and sets the validation date from the hidden CALLAZA_EDATF item, which
      // CALLAZA_m_CreateUDFRefItems binds to U_CALLAZA_DATF.
      try
      {
        if (this.CALLAZA_m_EnabledAction(false) &&
            this.callaza_i_alFormsToOperate.Contains(BusinessObjectInfo.FormTypeEx))
        {
          string sCLST = "";
          //--------------------------------------------------------------------
          // volanie prislusnej pouzivatelskej metody a zrusenie priznaku
          //--------------------------------------------------------------------
          this.callaza_i_bIntrastatDoklad = this.CALLAZA_m_IntrastatDoklad(out sCLST);
          // On a loaded record, edit mode is granted only to types 142, 149 and 139; unlike
          // LOST_FOCUS and VALIDATE there is no add-mode alternative. Example: a loaded 133
          // document with a foreign CLST gets bIntrastatDoklad true but bIntrastatDokladMod false,
          // so the validation date drops to "00000000".
          this.callaza_i_bIntrastatDokladMod =
            callaza_i_bIntrastatDoklad &&
            (BusinessObjectInfo.FormTypeEx == "142" ||
            BusinessObjectInfo.FormTypeEx == "149" ||
            BusinessObjectInfo.FormTypeEx == "139");
          //--------------------------------------------------------------------
          // Stiahnutie konfigu z BusinessObject Info
          //--------------------------------------------------------------------
          if (this.callaza_i_bIntrastatDokladMod)
          {
            // Reads the hidden edit item, so the value arrives in the form's SAP date format and
            // is converted to the SQL form that the code-list validity conditions use.
            string sEDATF = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(BusinessObjectInfo.FormUID, "CALLAZA_EDATF")).ToString();

            // An empty hidden date sets the sentinel instead of sending an empty string to the
            // converter.
            if (sEDATF != "")
              this.callaza_i_sValidationDate = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(sEDATF, false, this.CALLAZA_p_SboCompany);
            else
              this.callaza_i_sValidationDate = "00000000";
          }
          else
          {
            this.callaza_i_sValidationDate = "00000000";
          }

        }
      }
      catch
      {
      }

      base.CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref BusinessObjectInfo, out BubbleEvent);
    }

    //**************************************************************************
    // Zachytenie udalosti LOST_FOCUS - BeforeAction = False
    //**************************************************************************
    protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // Reacts when focus leaves matrix 38 or items 4 and 54 on a document form, or the code field
      // on the -150 or -1473000075 side forms. The matrix branch needs Intrastat edit mode and a
      // usable U_CALLAZA_INTR column; the head branch recomputes the mode itself and, in add mode
      // only, rewrites the hidden head items and then fills the empty rows.
      try
      {
        if (this.CALLAZA_m_EnabledAction(false))
        {
          //--------------------------------------------------------------------
          // Standardny form
          //--------------------------------------------------------------------
          if (this.callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx))
          {
            //------------------------------------------------------------------
            // Matica na standardnom forme
            //------------------------------------------------------------------
            if (this.callaza_i_bIntrastatDokladMod &&
                pVal.ItemUID == "38")
            {
              //----------------------------------------------------------------
              // Kontrola editovatelnosti UDF stlpca
              //----------------------------------------------------------------
              if (this.CALLAZA_m_GetMatrix38ItemEditable("U_CALLAZA_INTR"))
              {
                //--------------------------------------------------------------
                string sCLST = "";
                //--------------------------------------------------------------
                // volanie prislusnych pouzivatelskych metod a zrusenie priznakov
                //--------------------------------------------------------------
                this.CALLAZA_m_IntrastatDoklad(out sCLST);
                //--------------------------------------------------------------
                string sUDF_INTR = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_INTR", pVal.Row);

                // Columns 1 to 4 refill every row with an item and an empty INTR cell through
                // CALLAZA_m_HandleMatrix38Rows(true), which overwrites the code columns; columns
                // 11, 12 and 213 only recompute weight and quantity for the current row, and only
                // when it is already marked "I". Any other column does nothing. Only sCLST from
                // the call above is used here, so the cached mode flags keep their earlier values.
                switch (pVal.ColUID)
                {
                  case "1":
                  case "2":
                  case "3":
                  case "4":
                    //----------------------------------------------------------
                    // Skompletizovanie UDF stlpcov
                    //----------------------------------------------------------
                    this.CALLAZA_m_HandleMatrix38Rows(true, sCLST);
                    break;

                  case "11":
                  case "12":
                  case "213":
                    //----------------------------------------------------------
                    // Skompletizovanie UDF stlpcov
                    //----------------------------------------------------------
                    this.CALLAZA_m_HandleMatrix38Row(pVal.Row, sCLST);
                    break;
                }
              }

            } // Matica na standardnom forme

              //--------------------------------------------------------------------
              // TextBox/Combobox na standardnom forme
              //--------------------------------------------------------------------
            else if ((pVal.ItemUID == "4" || pVal.ItemUID == "54") &&
                      (this.callaza_i_sboFormDoc != null))
            {
              //----------------------------------------------------------------
              string sCLST = "";
              //----------------------------------------------------------------
              this.callaza_i_bIntrastatDoklad = this.CALLAZA_m_IntrastatDoklad(out sCLST);
              // Unlike DATA_LOAD, edit mode here is also granted to any document type in add mode.
              // Example: a new 133 document for a partner whose CLST differs from the home country
              // gives true, while the same document in OK mode gives false.
              this.callaza_i_bIntrastatDokladMod = this.callaza_i_bIntrastatDoklad &&
                                               (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE ||
                                               (pVal.FormTypeEx == "142" ||
                                               pVal.FormTypeEx == "149" ||
                                               pVal.FormTypeEx == "139"));

              //----------------------------------------------------------------
              if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
              {
                // The head items are rewritten in add mode even for a non-Intrastat document;
                // CALLAZA_m_SetItemsHead then writes "-" to the codes and an empty date.
                this.CALLAZA_m_SetItemsHead(sCLST);

                if (this.callaza_i_bIntrastatDokladMod)
                {
                  // Passing false completes rows through CALLAZA_m_SetItemsRowI in fill-empty-only
                  // mode, so codes already in a row are kept.
                  this.CALLAZA_m_HandleMatrix38Rows(false, sCLST);
                }
              }
            } // TextBox/Combobox na standardnom forme

          } // Standardny form

            //--------------------------------------------------------------------
            // Skladova karta
            //--------------------------------------------------------------------
          else if (pVal.FormTypeEx == "-150" &&
                   pVal.ItemUID == "U_CALLAZA_KOD")
          {
            // The side form is fetched again instead of taken from the cache because
            // CALLAZA_m_HandleCS150 reads and writes through callaza_i_sboForm150UDF and must act
            // on the window that just lost focus.
            this.callaza_i_sboForm150UDF = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            //------------------------------------------------------------------
            // metoda na osetrenie UDF pre formu 150
            //------------------------------------------------------------------
            this.CALLAZA_m_HandleCS150(pVal);
          }

            //--------------------------------------------------------------------
            // Nomenklatura
            //--------------------------------------------------------------------
          else if (pVal.FormTypeEx == "-1473000075" &&
                   pVal.ItemUID == "U_CALLAZA_KOD")
          {
            // Same refresh as for -150, so m_HandleCS1473000075 works on the nomenclature window
            // that lost focus.
            this._sboForm1473000075UDF = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            //------------------------------------------------------------------
            // metoda na osetrenie UDF pre formu 1473000075
            //------------------------------------------------------------------
            this.m_HandleCS1473000075(pVal);
          }

          //--------------------------------------------------------------------
        }
      }
      catch
      {
      }

      base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    //**************************************************************************
    // Zachytenie udalosti PICKER_CLICKED - BeforeAction = True
    //**************************************************************************
    protected override void CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // Not gated by CALLAZA_m_EnabledAction, so requests are recorded even while the add-on is
      // inactive. It only stores a request in the add-on's shared hashtables; the picker itself is
      // handled when it loads (FORM_LOAD) and when it finishes (m_HandleFormPickerGet). The matrix
      // branch tests item 38 and column U_CALLAZA_KOD without checking the form type, so it
      // applies to any form with that matrix and column.
      try
      {
        //--------------------------------------------------------------------
        // Standardny form
        //--------------------------------------------------------------------
        if (pVal.ItemUID == "38" &&
            pVal.ColUID == "U_CALLAZA_KOD")
        {
          //------------------------------------------------------------------
          string sValue = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID),
                                                                         pVal.ItemUID,
                                                                         pVal.ColUID,
                                                                         pVal.Row)).ToString();

          //------------------------------------------------------------------
          // Odoslanie parametrov na novy (ciselnikovy) form
          //------------------------------------------------------------------
          if (sValue != "")
          {
            // An empty cell records nothing, so a picker that opens then is neither prefilled nor
            // sends a value back. The request names the source form, matrix, code and unit target
            // columns and the row; the description keys stay empty because the DOC write-back uses
            // only the code and unit columns.
            this.CALLAZA_p_AddOn.p_PickerParamDOC["Init"] = "IS_KOD_DOC";
            this.CALLAZA_p_AddOn.p_PickerParamDOC["Form"] = pVal.FormUID;
            this.CALLAZA_p_AddOn.p_PickerParamDOC["Value"] = sValue;
            this.CALLAZA_p_AddOn.p_PickerParamDOC["Mtx"] = pVal.ItemUID;
            this.CALLAZA_p_AddOn.p_PickerParamDOC["ColKOD"] = "U_CALLAZA_KOD";
            this.CALLAZA_p_AddOn.p_PickerParamDOC["ColMJ"] = "U_CALLAZA_MJ";
            this.CALLAZA_p_AddOn.p_PickerParamDOC["ColPOPIS"] = "";
            this.CALLAZA_p_AddOn.p_PickerParamDOC["ValuePOPIS"] = "";
            // Row is stored as an int, which the (int) unboxing in m_HandleFormPickerGet requires;
            // any other boxed type would make that cast throw.
            this.CALLAZA_p_AddOn.p_PickerParamDOC["Row"] = pVal.Row;
          }
        }

          //--------------------------------------------------------------------
          // Skladova karta
          //--------------------------------------------------------------------
        else if (pVal.FormTypeEx == "-150" &&
                 pVal.ItemUID == "U_CALLAZA_KOD")
        {
          //------------------------------------------------------------------
          string sValue = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID),
                                                                   pVal.ItemUID)).ToString();

          //------------------------------------------------------------------
          // Odoslanie parametrov na novy (ciselnikovy) form
          //------------------------------------------------------------------
          if (sValue != "")
          {
            // m_HandleFormPickerSet later copies Value into the picker's item 3 when the picker
            // loads; Form is set but no later code in this class writes a MAT choice back.
            this.CALLAZA_p_AddOn.p_PickerParamMAT["Init"] = "IS_KOD_MAT";
            this.CALLAZA_p_AddOn.p_PickerParamMAT["Form"] = pVal.FormUID;
            this.CALLAZA_p_AddOn.p_PickerParamMAT["Value"] = sValue;
          }

        }

          //--------------------------------------------------------------------
          // Nomenklatura
          //--------------------------------------------------------------------
        else if (pVal.FormTypeEx == "-1473000075" &&
                 pVal.ItemUID == "U_CALLAZA_KOD")
        {
          //------------------------------------------------------------------
          string sValue = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID),
                                                                   pVal.ItemUID)).ToString();

          //------------------------------------------------------------------
          // Odoslanie parametrov na novy (ciselnikovy) form
          //------------------------------------------------------------------
          if (sValue != "")
          {
            // Uses the same MAT parameter table as form -150, so a pending request from either
            // side form is taken by the next picker that loads.
            this.CALLAZA_p_AddOn.p_PickerParamMAT["Init"] = "IS_KOD_MAT";
            this.CALLAZA_p_AddOn.p_PickerParamMAT["Form"] = pVal.FormUID;
            this.CALLAZA_p_AddOn.p_PickerParamMAT["Value"] = sValue;
          }

        }

        //--------------------------------------------------------------------
      }
      catch (Exception exc)
      {
        // The message is only kept in a local; the exception goes no further and the base handler
        // still runs.
        string sEx = exc.Message;
      }

      base.CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }

    //**************************************************************************
    // Zachytenie udalosti COMBO_SELECT - BeforeAction = False
    //**************************************************************************
    protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // Three independent tests run in turn, not as else-if: the TYPD combo on a UDF side form,
      // the hidden CALLAZA_CTYPD combo on the document form, and combo 10000329 on any form. The
      // first two turn the chosen type code into a date from the cached document's header and
      // refresh the validation date; the third may re-trigger head processing on the cached
      // document.
      try
      {
        if (this.CALLAZA_m_EnabledAction(false))
        {
          //--------------------------------------------------------------------
          // UDF form pre standardny dokument
          //--------------------------------------------------------------------
          if (this.callaza_i_alFormsToOperateUDF.Contains(pVal.FormTypeEx) &&
              pVal.ItemUID == "U_CALLAZA_TYPD")
          {
            // TYPD is read from the cached side form when there is one, otherwise from the form
            // that raised the event.
            string sTYPD = "";
            if (this.callaza_i_sboFormDocUDF != null)
              sTYPD = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_sboFormDocUDF,
                                                               pVal.ItemUID)).ToString();
            else
              sTYPD = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(pVal.FormUID,
                                                               pVal.ItemUID)).ToString();

            string sDATF = "";
            // The type code picks a header item of the cached document: P item 10, V item 12, T
            // item 46, D item 1000. Empty or "-" clear the date, and any other code also leaves
            // sDATF empty because there is no default case.
            switch (sTYPD)
            {
              case "P":
                sDATF = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_sboFormDoc,
                                                                 "10")).ToString();
                break;
              case "V":
                sDATF = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_sboFormDoc,
                                                                 "12")).ToString();
                break;
              case "T":
                sDATF = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_sboFormDoc,
                                                                 "46")).ToString();
                break;
              case "D":
                sDATF = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_sboFormDoc,
                                                                 "1000")).ToString();
                break;
              case "":
              case "-":
                sDATF = "";
                break;
            }

            // The found date, or an empty string, goes to U_CALLAZA_DATF on the cached side form
            // or, without one, on the form that raised the event.
            if (this.callaza_i_sboFormDocUDF != null)
              this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_sboFormDocUDF,
                                                      "U_CALLAZA_DATF",
                                                      sDATF);
            else
              this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(pVal.FormUID,
                                                      "U_CALLAZA_DATF",
                                                      sDATF);
            // Converts the SAP-formatted date to the SQL form kept in callaza_i_sValidationDate;
            // with no date the sentinel "00000000" is used instead.
            if (sDATF != "")
              this.callaza_i_sValidationDate = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(sDATF, false, this.CALLAZA_p_SboCompany);
            else
              this.callaza_i_sValidationDate = "00000000";
          }

          //--------------------------------------------------------------------
          // Standardny form pre standardny dokument
          //--------------------------------------------------------------------
          if (this.callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx) &&
              pVal.ItemUID == "CALLAZA_CTYPD")
          {
            // Here the combo is the hidden CALLAZA_CTYPD item that CALLAZA_m_CreateUDFRefItems
            // puts on the document form, so its value is read from the cached document; the
            // mapping to header items is the same as above.
            string sTYPD = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_sboFormDoc,
                                                                    pVal.ItemUID)).ToString();

            string sDATF = "";
            switch (sTYPD)
            {
              case "P":
                sDATF = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_sboFormDoc,
                                                                 "10")).ToString();
                break;
              case "V":
                sDATF = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_sboFormDoc,
                                                                 "12")).ToString();
                break;
              case "T":
                sDATF = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_sboFormDoc,
                                                                 "46")).ToString();
                break;
              case "D":
                sDATF = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_sboFormDoc,
                                                                 "1000")).ToString();
                break;
              case "":
              case "-":
                sDATF = "";
                break;
            }

            // The date is written only when a side form is open, with no fallback to the event's
            // form, but the validation date is updated either way.
            if (this.callaza_i_sboFormDocUDF != null)
              this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_sboFormDocUDF,
                                                      "U_CALLAZA_DATF",
                                                      sDATF);
            if (sDATF != "")
              this.callaza_i_sValidationDate = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(sDATF, false, this.CALLAZA_p_SboCompany);
            else
              this.callaza_i_sValidationDate = "00000000";
          }

          //--------------------------------------------------------------------
          // Standardny form
          //--------------------------------------------------------------------
          if (pVal.ItemUID == "10000329")
          {
            // The selected entry is matched against the object-type list by its description first
            // and then by its value; either match is enough.
            ValidValue sboValidValue = ((ComboBox)(this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item(pVal.ItemUID).Specific)).Selected;
            //------------------------------------------------------------------
            // Je to jeden z povolenych formularov na doklad?
            //------------------------------------------------------------------
            if (this.callaza_i_alFormsToOperateObjType.Contains(sboValidValue.Description) ||
                this.callaza_i_alFormsToOperateObjType.Contains(sboValidValue.Value))
            {
              //----------------------------------------------------------------
              if (this.callaza_i_sboFormDoc != null &&
                  this.callaza_i_sboFormDoc.TypeEx != pVal.FormTypeEx &&
                  this.callaza_i_sboMatrix38 != null)
              {
                // Only when the cached document is a different form type from the form raising the
                // event and a matrix is cached; clicking item 4 moves focus there, so leaving it
                // later runs the item-4 branch of LOST_FOCUS on the cached document.
                this.callaza_i_sboFormDoc.Items.Item("4").Click(SAPbouiCOM.BoCellClickType.ct_Regular);
              }
            }
          }

        }
      }
      catch
      {
      }

      base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    //**************************************************************************
    // Zachytenie udalosti VALIDATE - BeforeAction = False
    //**************************************************************************
    protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // Runs only in add mode for document forms and only for items 4 and 54. Since add mode is
      // already required, the mode expression below reduces to the Intrastat test alone, so any
      // Intrastat document has its empty rows filled whatever its type.
      try
      {
        if (this.CALLAZA_m_EnabledAction(false) &&
            this.callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx) &&
            pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
        {
          //--------------------------------------------------------------------
          // Standardny form
          //--------------------------------------------------------------------
          if (pVal.ItemUID == "4" || pVal.ItemUID == "54")
          {
            //------------------------------------------------------------------
            if (this.callaza_i_sboFormDoc != null)
            {
              //----------------------------------------------------------------
              string sCLST = "";
              //----------------------------------------------------------------
              this.callaza_i_bIntrastatDoklad = this.CALLAZA_m_IntrastatDoklad(out sCLST);
              // Unlike the LOST_FOCUS branch for the same items, the hidden head items are not
              // rewritten here; only rows whose INTR cell is empty are filled, through
              // CALLAZA_m_HandleMatrix38Rows(false).
              this.callaza_i_bIntrastatDokladMod = this.callaza_i_bIntrastatDoklad &&
                                               (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE ||
                                               (pVal.FormTypeEx == "142" ||
                                               pVal.FormTypeEx == "149" ||
                                               pVal.FormTypeEx == "139"));

              //----------------------------------------------------------------
              if (this.callaza_i_bIntrastatDokladMod)
              {
                //--------------------------------------------------------------
                // Skompletizovanie UDF stlpcov
                //--------------------------------------------------------------
                this.CALLAZA_m_HandleMatrix38Rows(false, sCLST);
              }

            } // Standardny form
          } // TextBox/Combobox na standardnom forme
        }
      }
      catch
      {
      }

      base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    //**************************************************************************
    // Zachytenie udalosti ITEM_PRESSED - BeforeAction = True
    // Uvedomenie:
    // v tomto kode sa BubbleEvent nastavuje ako:
    // BubbleEvent = true
    //**************************************************************************
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // Set before the try so that an exception in any check below, swallowed by the empty catch,
      // still lets the press through. Only the document check can set it to false; the item master
      // and nomenclature checks report problems but never cancel. On a tracked picker form, items
      // 1 and 2 hand over to m_HandleFormPickerGet, the POL picker being tested before the DOC
      // picker.
      BubbleEvent = true;

      try
      {
        if (this.CALLAZA_m_EnabledAction(false))
        {
          //--------------------------------------------------------------------
          // Standardny form
          //--------------------------------------------------------------------
          if (this.callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx))
          {
            // Item 1 on a document form is checked only in Intrastat edit mode and while the INTR
            // column is editable and visible; a false result from
            // CALLAZA_m_TestSpravnostiVyplneniaUDF cancels the press.
            if (this.callaza_i_bIntrastatDokladMod &&
                pVal.ItemUID == "1" &&
                this.CALLAZA_m_GetMatrix38ItemEditable("U_CALLAZA_INTR"))
            {
              //--------------------------------------------------------------
              if (!this.CALLAZA_m_TestSpravnostiVyplneniaUDF())
                BubbleEvent = false;
              //--------------------------------------------------------------
            }

          } // Standardny form

            //--------------------------------------------------------------------
            // Skladova karta
            //--------------------------------------------------------------------
          else if (pVal.FormTypeEx == "150")
          {
            // Main form type 150, not side form -150; the check runs through the cached side form,
            // so it is skipped while no -150 form has been loaded or after FORM_CLOSE has cleared
            // it.
            if (pVal.ItemUID == "1" &&
                (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE ||
                 pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE) &&
                this.callaza_i_sboForm150UDF != null)
            {
              //--------------------------------------------------------------
              // metoda na test platnosti ciselnikov na forme 150
              //--------------------------------------------------------------
              this.CALLAZA_m_SuPlatneCiselniky150();
            }
          }

            //--------------------------------------------------------------------
            // Nomenklatura
            //--------------------------------------------------------------------
          else if (pVal.FormTypeEx == "1473000075")
          {
            // Same rule for main form 1473000075, checked through the cached nomenclature side
            // form.
            if (pVal.ItemUID == "1" &&
                (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE ||
                 pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE) &&
                this._sboForm1473000075UDF != null)
            {
              //--------------------------------------------------------------
              // metoda na test platnosti ciselnikov na formulari 1473000075
              //--------------------------------------------------------------
              this.m_SuPlatneCiselniky1473000075();
            }
          }

            //--------------------------------------------------------------------
            // Kopirovanie dokladu
            //--------------------------------------------------------------------
          else if (pVal.FormTypeEx == "425")
          {
            // Item 49 on form 425 records whether the current document was in Intrastat edit mode;
            // FORM_ACTIVATE of the document form reads and clears this flag.
            if (pVal.ItemUID == "49")
            {
              if (this.callaza_i_bIntrastatDokladMod)
                this._bCopyFrom = true;
              else
                this._bCopyFrom = false;
            }
          }

            //--------------------------------------------------------------------
            // Ciselnikovy form - Polozka
            //--------------------------------------------------------------------
          else if (pVal.FormTypeEx == _sPickerFormPOL)
          {
            //------------------------------------------------------------------
            // OK, Cancel
            //------------------------------------------------------------------
            if (pVal.ItemUID == "1" ||
                pVal.ItemUID == "2")
            {
              //----------------------------------------------------------------
              // volanie vnutornej pouzivatelskej metody CALLAZA_m_HandleFormPickerGet
              //----------------------------------------------------------------
              this.m_HandleFormPickerGet("IS_KOD_POL", ref pVal);
            }

          }

            //--------------------------------------------------------------------
            // Ciselnikovy form - Doklad
            //--------------------------------------------------------------------
          else if (pVal.FormTypeEx == _sPickerFormDOC)
          {
            //------------------------------------------------------------------
            // OK, Cancel
            //------------------------------------------------------------------
            if (pVal.ItemUID == "1" ||
                pVal.ItemUID == "2")
            {
              //----------------------------------------------------------------
              // volanie vnutornej pouzivatelskej metody CALLAZA_m_HandleFormPickerGet
              //----------------------------------------------------------------
              this.m_HandleFormPickerGet("IS_KOD_DOC", ref pVal);
            }

          } // Ciselnikovy form - Doklad

          //--------------------------------------------------------------------
        }
      }
      catch
      {
      }
    }

    //**************************************************************************
    // Zachytenie udalosti DOUBLE_CLICK - BeforeAction = True
    //**************************************************************************
    protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // A double click anywhere on a tracked picker form goes to m_HandleFormPickerGet, which
      // takes a value only when the click was on a data row of matrix 4; the POL picker is tested
      // before the DOC picker.
      try
      {
        if (this.CALLAZA_m_EnabledAction(false))
        {
          //--------------------------------------------------------------------
          // Ciselnikovy form - Polozka
          //--------------------------------------------------------------------
          if (pVal.FormTypeEx == _sPickerFormPOL)
          {
            //------------------------------------------------------------------
            // volanie vnutornej pouzivatelskej metody CALLAZA_m_HandleFormPickerGet
            //------------------------------------------------------------------
            this.m_HandleFormPickerGet("IS_KOD_POL", ref pVal);
          }

            //--------------------------------------------------------------------
            // Ciselnikovy form - Doklad
            //--------------------------------------------------------------------
          else if (pVal.FormTypeEx == _sPickerFormDOC)
          {
            //------------------------------------------------------------------
            // volanie vnutornej pouzivatelskej metody CALLAZA_m_HandleFormPickerGet
            //------------------------------------------------------------------
            this.m_HandleFormPickerGet("IS_KOD_DOC", ref pVal);
          }
        }
      }
      catch (Exception exc)
      {
        string sEx = exc.Message;
      }

      base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }

    //**************************************************************************
    // Zachytenie udalosti FORM_CLOSE - BeforeAction = False
    //**************************************************************************
    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // Drops cached COM references when their form closes so no handler keeps using a closed
      // window. The document cache holds one form, so closing any document-type form clears it
      // until the next FORM_ACTIVATE refills it. Closing a tracked picker also goes through
      // m_HandleFormPickerGet, which then only resets the shared parameters because no row is
      // taken.
      try
      {
        if (this.CALLAZA_m_EnabledAction(false))
        {
          // Only side forms -150 and -1473000075 clear their own caches; other types fall through
          // to the tests below.
          switch (pVal.FormTypeEx)
          {
            //------------------------------------------------------------------
            // Skladova karta
            //------------------------------------------------------------------
            case "-150":
              this.callaza_i_sboForm150UDF = null;
              break;

            //------------------------------------------------------------------
            // Nomenklatura
            //------------------------------------------------------------------
            case "-1473000075":
              this._sboForm1473000075UDF = null;
              break;
          }


          //--------------------------------------------------------------------
          // Standardny form
          //--------------------------------------------------------------------
          if (this.callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx))
          {
            // The three are cleared together so the document, its side form and matrix never come
            // from different windows.
            this.callaza_i_sboFormDoc = null;
            this.callaza_i_sboFormDocUDF = null;
            this.callaza_i_sboMatrix38 = null;
          }

          //--------------------------------------------------------------------
          // Parametre noveho (ciselnikoveho) formu
          //--------------------------------------------------------------------
          if (pVal.FormTypeEx == _sPickerFormPOL)
          {
            //----------------------------------------------------------------
            // volanie vnutornej pouzivatelskej metody CALLAZA_m_HandleFormPickerGet
            //----------------------------------------------------------------
            this.m_HandleFormPickerGet("IS_KOD_POL", ref pVal);
          }
          else if (pVal.FormTypeEx == _sPickerFormDOC)
          {
            //----------------------------------------------------------------
            // volanie vnutornej pouzivatelskej metody CALLAZA_m_HandleFormPickerGet
            //----------------------------------------------------------------
            this.m_HandleFormPickerGet("IS_KOD_DOC", ref pVal);
          }

        }
      }
      catch
      {
      }

      base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_EnabledAction
    //**************************************************************************
    private bool CALLAZA_m_EnabledAction(bool callaza_a_bMessageBox)
    {
      //------------------------------------------------------------------------
      // Len, ak je CALLAZA_AddOn aktivny a bol inicializavany
      //------------------------------------------------------------------------
      bool callaza_l_bResult = false;
      // Returns true only when the add-on is both active and fully initialised; every other
      // combination returns false. A message box appears only for active but not initialised with
      // the flag set, and the event handlers above pass false, so they get the answer silently.
      // Exceptions are rethrown to the caller.
      try
      {
        //----------------------------------------------------------------------
        if (this.CALLAZA_p_AddOn.CALLAZA_p_AddOnActive &&
            this.CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK)
        {
          callaza_l_bResult = true;
        }
          //----------------------------------------------------------------------
        else if (this.CALLAZA_p_AddOn.CALLAZA_p_AddOnActive &&
                 !this.CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK)
        {
          // Example: active but not initialised with callaza_a_bMessageBox true shows the
          // CALLAZA_m_EnabledAction_01 text with %par1% replaced by the main add-on name, and the
          // method still returns false.
          if (callaza_a_bMessageBox)
          {
            //--------------------------------------------------------------------
            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                              this.callaza_i_sFormName,
                                                              "CALLAZA_m_EnabledAction_01");
            //--------------------------------------------------------------------
            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%",
                                                            this.CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName);
            //--------------------------------------------------------------------
            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            //--------------------------------------------------------------------
          }
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }

      return callaza_l_bResult;
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_HandleMatrix38Rows
    //**************************************************************************
    private void CALLAZA_m_HandleMatrix38Rows(bool a_bStandard, string a_sCLST)
    {
      // Walks every row of the cached matrix 38 and completes those with an item code and an empty
      // U_CALLAZA_INTR cell; rows already marked are left alone. a_bStandard true overwrites the
      // code columns from the item record, false only fills empty cells. The NP flag of the cached
      // document's form type decides which query variant the row methods use.
      try
      {
        //--------------------------------------------------------------------
        // NP
        //--------------------------------------------------------------------
        int iIndex = this.callaza_i_alFormsToOperate.BinarySearch(this.callaza_i_sboFormDoc.TypeEx);
        // A failed lookup ends the method here with a message box, before any row is processed.
        string sNP = this.callaza_i_alFormsToOperateNP[iIndex].ToString();

        //--------------------------------------------------------------------
        string sItemCode = "";
        //--------------------------------------------------------------------
        for (int iR = 1; iR <= this.callaza_i_sboMatrix38.RowCount; iR++)
        {
          //--------------------------------------------------------------------
          try
          {
              // Each row has its own try with an empty catch, so a row that fails is skipped and
              // the loop goes on; matrix rows are 1-based, up to and including RowCount.
              sItemCode = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "1", iR);

            //--------------------------------------------------------------------
            if (sItemCode != "" &&
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_INTR", iR) == "")
            {
              // true: CALLAZA_m_SetItemsRow replaces KOD, MJ, KPOV, REG and, for CZ, SZ with the
              // item's values; false: CALLAZA_m_SetItemsRowI with a_bAllColumns true fills only
              // empty cells. Both mark Intrastat items "I", so a later pass skips those rows.
              if (a_bStandard)
              {
                //----------------------------------------------------------------
                // Skompletizovanie prislusnych UDF stlpcov
                //----------------------------------------------------------------
                this.CALLAZA_m_SetItemsRow(iR, sItemCode, sNP, a_sCLST);
              }
              else
              {
                //----------------------------------------------------------------
                // Vyplnit len UDF stlpce, ktore systemove reaguju na validate
                //----------------------------------------------------------------
                this.CALLAZA_m_SetItemsRowI(iR, sItemCode, sNP, true, a_sCLST);
              }

            } // if (sItemCode != "")

          }
          catch
          {
              // nekontrolovat
          }
        } // for (int iR = 1; iR <= RowCount; iR++)
      }
      catch (Exception exc)
      {
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_HandleMatrix38Row
    //**************************************************************************
    private void CALLAZA_m_HandleMatrix38Row(int a_iRow, string a_sCLST)
    {
      try
      {
        //--------------------------------------------------------------------
        // NP
        //--------------------------------------------------------------------
        int iIndex = this.callaza_i_alFormsToOperate.BinarySearch(this.callaza_i_sboFormDoc.TypeEx);
        // Same BinarySearch lookup as in HandleMatrix38Rows. It needs callaza_i_alFormsToOperate
        // to stay in ascending order and the form type to be present, else the index is negative
        // and the NP lookup throws.
        string sNP = this.callaza_i_alFormsToOperateNP[iIndex].ToString();

        // Acts only on a row already marked "I"; CALLAZA_m_SetItemsRowI with a_bAllColumns false
        // leaves the code columns untouched and only recomputes weight and quantity.
        string sItemCode = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "1", a_iRow);
        //--------------------------------------------------------------------
        if (sItemCode != "" &&
            this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_INTR", a_iRow) == "I")
        {
          //----------------------------------------------------------------
          // Vyplnit len UDF stlpce, ktore systemove reaguju na validate
          //----------------------------------------------------------------
          this.CALLAZA_m_SetItemsRowI(a_iRow, sItemCode, sNP, false, a_sCLST);

        } // if (sItemCode != "")
      }
      catch (Exception exc)
      {
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_HandleHmot
    //**************************************************************************
    private void CALLAZA_m_HandleHmot(int callaza_a_iRow, DataRow a_drOITM)
    {
      // Overload used right after a row's item record was read: it recomputes weight and quantity
      // unconditionally (a_bComputeAlways true) and turns any error into a message box instead of
      // passing it on.
      try
      {
        this.CALLAZA_m_SetWeightItems(callaza_a_iRow, a_drOITM, true);
      }
      catch (Exception exc)
      {
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_HandleHmot
    //**************************************************************************
    private void CALLAZA_m_HandleHmot(int callaza_a_iRow, string callaza_a_sNakupPredaj)
    {
      // Overload used by the save check: it reads the item record itself with the weight query for
      // the NP flag ("N", or P for anything else) and recomputes with a_bComputeAlways false, so a
      // non-inventory item that is not TreeType "S" and already has a weight or quantity keeps it.
      // No matching record leaves the row unchanged; the DataTable is disposed in finally in every
      // case.
      System.Data.DataTable dtTemp = null;
      //------------------------------------------------------------------------
      try
      {
        string sItemCode = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "1", callaza_a_iRow);
        string sSELECT;

        //--------------------------------------------------------------------
        if (callaza_a_sNakupPredaj == "N")
        {
          sSELECT = this.callaza_i_sSelectOITMhmotN;
        }
        else
        {
          sSELECT = this.callaza_i_sSelectOITMhmotP;
        }
        //--------------------------------------------------------------------
        sSELECT = sSELECT.Replace("callaza_parameter1", m_SqlText(sItemCode));
        // The item code is quote-doubled by m_SqlText before it replaces callaza_parameter1, and
        // only the first returned row is used.
        dtTemp = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSELECT);

        //--------------------------------------------------------------------
        if (dtTemp.Rows.Count > 0)
        {
          //------------------------------------------------------------------
          // Priradenie parametrov poloziek
          //------------------------------------------------------------------
          this.CALLAZA_m_SetWeightItems(callaza_a_iRow, dtTemp.Rows[0], false);
        }
      }
      catch (Exception exc)
      {
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
      }
      finally
      {
        if (dtTemp != null)
        {
          dtTemp.Dispose();
          dtTemp = null;
        }
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_HandleCS150
    //**************************************************************************
    private void CALLAZA_m_HandleCS150(ItemEvent pVal)
    {
      // Fills the unit field of the item master side form from the code just entered: the value in
      // the item that lost focus is looked up with the CZ or SK unit query, and a non-empty first
      // value is written to U_CALLAZA_MJ. Nothing happens while U_CALLAZA_MJ is disabled.
      bool bReleaseCOM = false;
      try
      {
        if (this.callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_MJ").Enabled)
        {
          //----------------------------------------------------------------------
          string sPICK = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_sboForm150UDF,
                                                                  pVal.ItemUID)).ToString();

          string sSELECT;

          //--------------------------------------------------------------------
          if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
          {
            sSELECT = this.callaza_i_sSelectIOCSmjCZ;
          }
          else
          {
            sSELECT = this.callaza_i_sSelectIOCSmjSK;
          }
          //--------------------------------------------------------------------
          sSELECT = sSELECT.Replace("callaza_parameter1", m_SqlText(sPICK));
          // An empty result, for example an unknown code, leaves the unit as it was.
          string sVALUE = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSELECT);

          //----------------------------------------------------------------------
          if (sVALUE != "")
          {
            // bReleaseCOM marks that the form was frozen, so finally unfreezes it if writing the
            // value throws; on success Freeze(false) runs here and again in finally.
            this.callaza_i_sboForm150UDF.Freeze(true);
            bReleaseCOM = true;

            this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_sboForm150UDF, "U_CALLAZA_MJ", sVALUE);

            this.callaza_i_sboForm150UDF.Freeze(false);
            this.callaza_i_sboForm150UDF.Update();
          }
        }
      }
      catch (Exception exc)
      {
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
      }
      finally
      {
        if (bReleaseCOM)
        {
          this.callaza_i_sboForm150UDF.Freeze(false);
        }
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda m_HandleCS1473000075
    //**************************************************************************
    private void m_HandleCS1473000075(ItemEvent pVal)
    {
      // bReleaseCOM marks that the form was frozen, so finally can unfreeze it after a failed
      // write.
      bool bReleaseCOM = false;
      try
      {
        // Same flow as CALLAZA_m_HandleCS150, for the nomenclature form.
        if (this._sboForm1473000075UDF.Items.Item("U_CALLAZA_MJ").Enabled)
        {
          //----------------------------------------------------------------------
          string sPICK = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this._sboForm1473000075UDF,
                                                                  pVal.ItemUID)).ToString();

          string sSELECT;

          //--------------------------------------------------------------------
          if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
          {
            sSELECT = this.callaza_i_sSelectIOCSmjCZ;
          }
          else
          {
            sSELECT = this.callaza_i_sSelectIOCSmjSK;
          }
          //--------------------------------------------------------------------
          sSELECT = sSELECT.Replace("callaza_parameter1", m_SqlText(sPICK));
          string sVALUE = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSELECT);

          //----------------------------------------------------------------------
          if (sVALUE != "")
          {
            this._sboForm1473000075UDF.Freeze(true);
            bReleaseCOM = true;

            this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this._sboForm1473000075UDF, "U_CALLAZA_MJ", sVALUE);

            this._sboForm1473000075UDF.Freeze(false);
            this._sboForm1473000075UDF.Update();
          }
        }
      }
      catch (Exception exc)
      {
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
      }
      finally
      {
        if (bReleaseCOM)
        {
          this._sboForm1473000075UDF.Freeze(false);
        }
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_HandleFormUDT_IOCS
    //**************************************************************************
    private void CALLAZA_m_HandleFormUDT_IOCS(ItemEvent pVal)
    {
      //------------------------------------------------------------------------
      try
      {
        //----------------------------------------------------------------------
        // aby bol v popredi si vyziada zamerany
        //----------------------------------------------------------------------
        SAPbouiCOM.Form sboForm = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

        //----------------------------------------------------------------------
        if (!sboForm.Selected)
          sboForm.Select();

        //----------------------------------------------------------------------
        // odstranit kod obchodneho partnera
        //----------------------------------------------------------------------
        string sTitle = sboForm.Title;
        // Prepares the user-table form whose type the add-on stored in CALLAZA_p_FormTypeUDT_IOCS
        // as a view-only window: it brings it to the front, shortens the title, moves focus to a
        // hidden field, disables matrix 3 and hides the listed columns. Example: a title "K1_Name"
        // becomes "Name"; a title without an underscore is kept; only the first underscore counts.
        int iPos = sTitle.IndexOf("_");

        if (iPos >= 0)
        {
          sboForm.Title = sTitle.Substring(iPos + 1);
        }

        //----------------------------------------------------------------------
        // prejst na tlacidlo Delete
        // pridat pomocne polde "CALLAZA_EIOCS"
        //----------------------------------------------------------------------
        sboForm.Items.Item("2").Left = sboForm.Items.Item("1").Left;
        // Item 2 takes item 1's left position; the new 1×1 edit at left 2000 lies outside the
        // visible area, and clicking it takes focus off matrix 3 before that item is disabled.
        SAPbouiCOM.Item sboItem = sboForm.Items.Add("CALLAZA_EIOCS", SAPbouiCOM.BoFormItemTypes.it_EDIT);
        sboItem.Top = 0;
        sboItem.Left = 2000;
        sboItem.Width = 1;
        sboItem.Height = 1;
        sboForm.Items.Item("CALLAZA_EIOCS").Click(BoCellClickType.ct_Regular);
        //----------------------------------------------------------------------
        // zamietnut pridavanie, editaciu alebo vymazovanie
        //----------------------------------------------------------------------
        sboForm.Items.Item("3").Enabled = false;
        //----------------------------------------------------------------------
        // skryt vsetky stlpce
        //----------------------------------------------------------------------
        SAPbouiCOM.Matrix sboMatrix = sboForm.Items.Item("3").Specific;
        //----------------------------------------------------------------------
        sboMatrix.Columns.Item("U_CALLAZA_OCS").Visible = false;
        // Only the columns named here are hidden; any other column of matrix 3 stays visible.
        sboMatrix.Columns.Item("U_CALLAZA_PL").Visible = false;
        sboMatrix.Columns.Item("U_CALLAZA_INDT").Visible = false;
        sboMatrix.Columns.Item("U_CALLAZA_IM").Visible = false;
        sboMatrix.Columns.Item("U_CALLAZA_EX").Visible = false;
        sboMatrix.Columns.Item("U_CALLAZA_PNMC").Visible = false;
        sboMatrix.Columns.Item("U_CALLAZA_PPL").Visible = false;
        sboMatrix.Columns.Item("2").Visible = false;
        sboMatrix.Columns.Item("Code").Visible = false;
        sboMatrix.Columns.Item("Name").Visible = false;
        //----------------------------------------------------------------------
      }
      catch (Exception exc)
      {
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_TestSpravnostiVyplneniaUDF
    //**************************************************************************
    private bool CALLAZA_m_TestSpravnostiVyplneniaUDF()
    {
      //------------------------------------------------------------------------
      bool callaza_l_bResult = true;
      //------------------------------------------------------------------------
      string sCLST = "";
      // Decides whether pressing item 1 on the cached document may proceed. If any row is marked
      // "I", it recomputes weights, requires a type and its document date, and copies that date
      // into CALLAZA_EDATF when it changed; then, if nothing failed, CALLAZA_m_SuPlatneCiselniky
      // checks every code against its code list. A document without an "I" row skips the first
      // part but still goes through the code-list check.
      string sTYPD = "";
      string sDATFa = "";
      string sDATF = "";
      string sDATFb = "";
      bool bIntrastatDokladMod = false;

      try
      {
        //----------------------------------------------------------------------
        int iRowCount = this.callaza_i_sboMatrix38.RowCount;
        //----------------------------------------------------------------------
        for (int iR = 1; iR <= iRowCount; iR++)
        {
          // Stops at the first "I" row; only the presence of one matters.
          if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_INTR", iR) == "I")
          {
            bIntrastatDokladMod = true;
            break;
          }
        }

        //----------------------------------------------------------------------
        if (bIntrastatDokladMod)
        {
          //--------------------------------------------------------------------
          this.callaza_i_sboFormDoc.Freeze(true);
          // The form stays frozen until finally; the pane is switched to 1 for the weight pass and
          // put back afterwards.
          int iPaneLevel = this.callaza_i_sboFormDoc.PaneLevel;
          if (iPaneLevel != 1)
          {
            this.callaza_i_sboFormDoc.PaneLevel = 1;
          }

          //--------------------------------------------------------------------
          // NP
          //--------------------------------------------------------------------
          int iIndex = this.callaza_i_alFormsToOperate.BinarySearch(this.callaza_i_sboFormDoc.TypeEx);
          string sNP = this.callaza_i_alFormsToOperateNP[iIndex].ToString();

          //--------------------------------------------------------------------
          // Hmotnost v matici
          //--------------------------------------------------------------------
          iRowCount = this.callaza_i_sboMatrix38.RowCount;
          //--------------------------------------------------------------------
          for (int iR = 1; iR <= iRowCount; iR++)
          {
            // Only rows with "O" in column 40 and INTR "I" get their weight and quantity
            // recomputed.
            if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "40", iR) == "O" &&
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_INTR", iR) == "I")
            {
              this.CALLAZA_m_HandleHmot(iR, sNP);
            }
          }

          //--------------------------------------------------------------------
          if (iPaneLevel != 1)
          {
            // Restored only on the normal path; an exception in the weight pass leaves the form on
            // pane 1.
            this.callaza_i_sboFormDoc.PaneLevel = iPaneLevel;
          }
          //--------------------------------------------------------------------
          // TYPD and DATF
          //--------------------------------------------------------------------
          DBDataSource dbDS = this.callaza_i_sboFormDoc.DataSources.DBDataSources.Item(0);
          //--------------------------------------------------------------------
          sDATFb = dbDS.GetValue("U_CALLAZA_DATF", 0).Trim();
          // TYPD comes from the document's data source; when empty, the business default
          // CALLAZA_p_TYPD is used, and without either the press is refused with message _02.
          sTYPD = dbDS.GetValue("U_CALLAZA_TYPD", 0).Trim();
          if (this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sTYPD))
            sTYPD = this.CALLAZA_p_Bussiness.CALLAZA_p_TYPD;

          if (!this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sTYPD))
          {
            string sDATE = "";

            // Same type-to-field mapping as CALLAZA_m_SetItemsHead, read from the data source
            // fields rather than from header items.
            switch (sTYPD)
            {
              case "P":
                sDATE = "DocDate";
                break;
              case "V":
                sDATE = "DocDueDate";
                break;
              case "T":
                sDATE = "TaxDate";
                break;
              case "D":
                sDATE = "VatDate";
                break;
            }

            sDATF = dbDS.GetValue(sDATE, 0).Trim();
            //----------------------------------------------------------------------
            if (sDATF != "")
            {
              // Both branches give sDATFa the value of sDATF, so sDATFa always equals the date
              // chosen by TYPD; the later comparison with sDATFb decides whether the stored date
              // is replaced.
              if (sDATFb != sDATF)
              {
                sDATFa = sDATF;
              }
              else
              {
                sDATFa = sDATFb;
              }
            }
            //----------------------------------------------------------------------
            else
            {
              // An empty document date refuses the press with message _01.
              callaza_l_bResult = false;
              //------------------------------------------------------------------
              // Datum pre platnost ciselnikov vo formulari <%par1%> nie je vyplnene
              //------------------------------------------------------------------
              this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                this.callaza_i_sFormName,
                                                                "CALLAZA_m_TestSpravnostiVyplneniaUDF_01");
              this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
              //------------------------------------------------------------------
            }
          }
          //----------------------------------------------------------------------
          else
          {
            callaza_l_bResult = false;
            //------------------------------------------------------------------
            // Pre vyplnenie zoznamu Polozky pre intrastat vo formulari <%par1%> musi byt vyplneny atribut <Intrastat = Typ| %par S65704_13%>
            //------------------------------------------------------------------
            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                              this.callaza_i_sFormName,
                                                              "CALLAZA_m_TestSpravnostiVyplneniaUDF_02");
            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            //------------------------------------------------------------------
          }

          //----------------------------------------------------------------------
          if (callaza_l_bResult)
          {
            // Writes through the hidden CALLAZA_EDATF item, converted to SAP format, only when the
            // stored U_CALLAZA_DATF differs from the chosen date; an open side form is then
            // refreshed so it shows the new value.
            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sDATFa) &&
                sDATFb != sDATFa)
            {
              this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_sboFormDoc, "CALLAZA_EDATF", this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(sDATFa));
              if (this.callaza_i_sboFormDocUDF != null)
                this.callaza_i_sboFormDocUDF.Update();
            }
          }
        }
      }
      catch (Exception exc)
      {
        // Rethrown to ITEM_PRESSED, whose empty catch lets the press continue because BubbleEvent
        // is already true there.
        throw exc;
      }
      finally
      {
        //----------------------------------------------------------------------
        if (bIntrastatDokladMod)
        {
          // Unfreezes and redraws only when the form was frozen above, also after an exception.
          this.callaza_i_sboFormDoc.Freeze(false);
          this.callaza_i_sboFormDoc.Update();
        }
      }

      //------------------------------------------------------------------------
      // m_SuPlatneCiselniky
      //------------------------------------------------------------------------
      if (callaza_l_bResult)
      {
        // The code-list check runs only when nothing failed so far, and its result becomes the
        // final answer.
        callaza_l_bResult = this.CALLAZA_m_SuPlatneCiselniky();
      }
      //------------------------------------------------------------------------

      return callaza_l_bResult;
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_SetItemsHead
    //**************************************************************************
    private void CALLAZA_m_SetItemsHead(string callaza_a_sCLST)
    {
      //------------------------------------------------------------------------
      try
      {
        //----------------------------------------------------------------------
        // pre vypis UDF pri kazdom jednom obchodnom partnerovi s mutaciou
        // ale aj bez nej (napr. skopirovanim dokladu)
        //----------------------------------------------------------------------
        if (this.callaza_i_sboFormDocUDF != null)
          this.callaza_i_sboFormDocUDF.Freeze(true);

        //----------------------------------------------------------------------
        DBDataSource dbDS = null;

        //----------------------------------------------------------------------
        if (this.callaza_i_bIntrastatDoklad)
        {
          //--------------------------------------------------------------------
          // TYPD and DATF
          //--------------------------------------------------------------------
          string sTYPD = this.CALLAZA_p_Bussiness.CALLAZA_p_TYPD;

          // Writes the head values into the hidden items created by CALLAZA_m_CreateUDFRefItems,
          // based on callaza_i_bIntrastatDoklad, which the caller has just set. For an Intrastat
          // document DO, DP and DOPR come from the partner's OCRD record, then business defaults,
          // then "-"; TYPD is always the business default, and the date is the document field that
          // TYPD selects. A non-Intrastat document gets "-" everywhere and an empty date. The side
          // form is frozen during the writes and refreshed in finally.
          dbDS = this.callaza_i_sboFormDoc.DataSources.DBDataSources.Item("OCRD");

          // Example: a partner DO that CALLAZA_m_EmptyItem treats as empty and an empty p_DO give
          // "-"; with p_DO set, p_DO is used.
          string sDO = (dbDS.GetValue("U_CALLAZA_DO", 0)).Trim();
          if (this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sDO))
            sDO = this.CALLAZA_p_Bussiness.p_DO;
          if (sDO == "")
            sDO = "-";

          string sDP = (dbDS.GetValue("U_CALLAZA_DP", 0)).Trim();
          if (this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sDP))
            sDP = this.CALLAZA_p_Bussiness.p_DP;
          if (sDP == "")
            sDP = "-";

          string sDOPR = (dbDS.GetValue("U_CALLAZA_DOPR", 0)).Trim();
          if (this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sDOPR))
            sDOPR = this.CALLAZA_p_Bussiness.p_DOPR;
          if (sDOPR == "")
            sDOPR = "-";

          // Item(0) is the document's main data source, where the date fields are read.
          dbDS = this.callaza_i_sboFormDoc.DataSources.DBDataSources.Item(0);

          // An unknown TYPD leaves sDATF empty, so CALLAZA_EDATF receives the conversion of an
          // empty string.
          string sDATF = "";
          switch (sTYPD)
          {
            case "P":
              sDATF = (dbDS.GetValue("DocDate", 0)).Trim();
              break;
            case "V":
              sDATF = (dbDS.GetValue("DocDueDate", 0)).Trim();
              break;
            case "T":
              sDATF = (dbDS.GetValue("TaxDate", 0)).Trim();
              break;
            case "D":
              sDATF = (dbDS.GetValue("VatDate", 0)).Trim();
              break;
            case "":
            case "-":
              sDATF = "";
              break;
          }

          //--------------------------------------------------------------------
          this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_sboFormDoc, "CALLAZA_CCLST", callaza_a_sCLST);
          // Writing these bound items sets the document's U_CALLAZA_ fields; they were created
          // with AffectsFormMode false, so these writes do not by themselves switch the form into
          // update mode.
          this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_sboFormDoc, "CALLAZA_CDO", sDO);
          this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_sboFormDoc, "CALLAZA_CDP", sDP);
          this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_sboFormDoc, "CALLAZA_CDOPR", sDOPR);
          this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_sboFormDoc, "CALLAZA_CTYPD", sTYPD);
          this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_sboFormDoc, "CALLAZA_EDATF", this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(sDATF));
        }
        else
        {
          //--------------------------------------------------------------------
          this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_sboFormDoc, "CALLAZA_CCLST", "-");
          this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_sboFormDoc, "CALLAZA_CDO", "-");
          this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_sboFormDoc, "CALLAZA_CDP", "-");
          this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_sboFormDoc, "CALLAZA_CDOPR", "-");
          this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_sboFormDoc, "CALLAZA_CTYPD", "-");
          this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.callaza_i_sboFormDoc, "CALLAZA_EDATF", "");
        }
      }
      catch (Exception exc)
      {
        throw exc;
      }
      finally
      {
        //----------------------------------------------------------------------
        if (this.callaza_i_sboFormDocUDF != null)
        {
          //--------------------------------------------------------------------
          this.callaza_i_sboFormDocUDF.Freeze(false);
          this.callaza_i_sboFormDocUDF.Update();
        }
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_SetItemsRow
    //**************************************************************************
    private void CALLAZA_m_SetItemsRow(int callaza_a_iRow, string callaza_a_sItemCode, string callaza_a_sNakupPredaj, string a_sCLST)
    {
      //------------------------------------------------------------------------
      try
      {
        // Completes one matrix row from the item record: the item is queried (N or P variant), and
        // when CALLAZA_m_IntrastatPolozka accepts it, KOD, MJ, KPOV and REG are overwritten, SZ
        // too for the CZ setting, INTR is marked "I" if empty, and weight and quantity are
        // recomputed. A non-Intrastat item or a missing record leaves the row unchanged; errors
        // are rethrown.
        string sSELECT;
        //--------------------------------------------------------------------
        if (callaza_a_sNakupPredaj == "N")
        {
          sSELECT = this.callaza_i_sSelectOITMvaluesN;
        }
        else
        {
          sSELECT = this.callaza_i_sSelectOITMvaluesP;
        }
        //--------------------------------------------------------------------
        sSELECT = sSELECT.Replace("callaza_parameter1", m_SqlText(callaza_a_sItemCode));
        System.Data.DataTable dtTemp = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSELECT);

        //--------------------------------------------------------------------
        if (dtTemp.Rows.Count > 0)
        {
          //------------------------------------------------------------------
          // Priradenie parametrov poloziek
          //------------------------------------------------------------------
          if (this.CALLAZA_m_IntrastatPolozka(dtTemp.Rows[0]))
          {
            string sValue;

            //----------------------------------------------------------------
            sValue = dtTemp.Rows[0]["U_CALLAZA_KOD"].ToString();
            this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(this.callaza_i_sboMatrix38, "U_CALLAZA_KOD", callaza_a_iRow, sValue);

            //----------------------------------------------------------------
            sValue = dtTemp.Rows[0]["U_CALLAZA_MJ"].ToString();
            this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(this.callaza_i_sboMatrix38, "U_CALLAZA_MJ", callaza_a_iRow, sValue);

            //----------------------------------------------------------------
            sValue = dtTemp.Rows[0]["U_CALLAZA_KPOV"].ToString();
            // KPOV falls back to the partner value a_sCLST only when the item has none, the
            // business flag KPCS is "Y" and a_sCLST is not empty. Example: empty item KPOV, KPCS
            // "Y", a_sCLST "AB" writes "AB"; with KPCS "N" the empty item value is written.
            if (this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sValue) &&
                this.CALLAZA_p_Bussiness.CALLAZA_p_KPCS == "Y" && !this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(a_sCLST))
            {
              sValue = a_sCLST;
            }
            this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(this.callaza_i_sboMatrix38, "U_CALLAZA_KPOV", callaza_a_iRow, sValue);

            //----------------------------------------------------------------
            sValue = dtTemp.Rows[0]["U_CALLAZA_REG"].ToString();
            this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(this.callaza_i_sboMatrix38, "U_CALLAZA_REG", callaza_a_iRow, sValue);

            //----------------------------------------------------------------
            if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
            {
              // SZ is written only for the CZ setting; for any other setting the column is not
              // touched.
              sValue = dtTemp.Rows[0]["U_CALLAZA_SZ"].ToString();
              this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(this.callaza_i_sboMatrix38, "U_CALLAZA_SZ", callaza_a_iRow, sValue);
            }

            //------------------------------------------------------------------
            if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_INTR", callaza_a_iRow) == "")
            {
              // An existing INTR value is kept; only an empty cell becomes "I".
              this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(this.callaza_i_sboMatrix38, "U_CALLAZA_INTR", callaza_a_iRow, "I");
            }

            //----------------------------------------------------------------
            this.CALLAZA_m_HandleHmot(callaza_a_iRow, dtTemp.Rows[0]);
          }
        }
      }

      catch (Exception exc)
      {
        throw exc;
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_SetItemsRowI
    //**************************************************************************
    private void CALLAZA_m_SetItemsRowI(int callaza_a_iRow, string callaza_a_sItemCode, string callaza_a_sNakupPredaj,
                                    bool a_bAllColumns, string a_sCLST)
    {
      //------------------------------------------------------------------------
      try
      {
        // Variant of CALLAZA_m_SetItemsRow that respects values already in the row. With
        // a_bAllColumns true each of KOD, MJ, KPOV, REG (and SZ for CZ) is filled only when its
        // cell is empty, and INTR is set to "I" regardless of its current value; with false no
        // column is written and only weight and quantity are recomputed. Both cases require the
        // item to pass CALLAZA_m_IntrastatPolozka.
        string sSELECT;
        //--------------------------------------------------------------------
        if (callaza_a_sNakupPredaj == "N")
        {
          sSELECT = this.callaza_i_sSelectOITMvaluesN;
        }
        else
        {
          sSELECT = this.callaza_i_sSelectOITMvaluesP;
        }
        //--------------------------------------------------------------------
        sSELECT = sSELECT.Replace("callaza_parameter1", m_SqlText(callaza_a_sItemCode));
        System.Data.DataTable dtTemp = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSELECT);

        //--------------------------------------------------------------------
        if (dtTemp.Rows.Count > 0)
        {
          //------------------------------------------------------------------
          // Priradenie parametrov poloziek
          //------------------------------------------------------------------
          if (this.CALLAZA_m_IntrastatPolozka(dtTemp.Rows[0]))
          {
            //------------------------------------------------------------------
            if (a_bAllColumns)
            {
              string sValue;

              //------------------------------------------------------------------
              if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_KOD", callaza_a_iRow) == "")
              {
                sValue = dtTemp.Rows[0]["U_CALLAZA_KOD"].ToString();
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(this.callaza_i_sboMatrix38, "U_CALLAZA_KOD", callaza_a_iRow, sValue);
              }

              //------------------------------------------------------------------
              if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_MJ", callaza_a_iRow) == "")
              {
                sValue = dtTemp.Rows[0]["U_CALLAZA_MJ"].ToString();
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(this.callaza_i_sboMatrix38, "U_CALLAZA_MJ", callaza_a_iRow, sValue);
              }

              //------------------------------------------------------------------
              if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_KPOV", callaza_a_iRow) == "")
              {
                sValue = dtTemp.Rows[0]["U_CALLAZA_KPOV"].ToString();
                // Same KPOV fallback as in CALLAZA_m_SetItemsRow, applied only to an empty cell.
                if (this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sValue) &&
                    this.CALLAZA_p_Bussiness.CALLAZA_p_KPCS == "Y" && !this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(a_sCLST))
                {
                  sValue = a_sCLST;
                }
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(this.callaza_i_sboMatrix38, "U_CALLAZA_KPOV", callaza_a_iRow, sValue);
              }

              //------------------------------------------------------------------
              if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_REG", callaza_a_iRow) == "")
              {
                sValue = dtTemp.Rows[0]["U_CALLAZA_REG"].ToString();
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(this.callaza_i_sboMatrix38, "U_CALLAZA_REG", callaza_a_iRow, sValue);
              }

              //------------------------------------------------------------------
              if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
              {
                //----------------------------------------------------------------
                if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_SZ", callaza_a_iRow) == "")
                {
                  sValue = dtTemp.Rows[0]["U_CALLAZA_SZ"].ToString();
                  this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(this.callaza_i_sboMatrix38, "U_CALLAZA_SZ", callaza_a_iRow, sValue);
                }
              }

              //------------------------------------------------------------------
              this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(this.callaza_i_sboMatrix38, "U_CALLAZA_INTR", callaza_a_iRow, "I");
            }

            //------------------------------------------------------------------
            this.CALLAZA_m_HandleHmot(callaza_a_iRow, dtTemp.Rows[0]);
          }

        }
      }

      catch (Exception exc)
      {
        throw exc;
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_SetWeightItems
    //**************************************************************************
    private void CALLAZA_m_SetWeightItems(int callaza_a_iRow, DataRow callaza_a_drOITM, bool a_bComputeAlways)
    {
      //----------------------------------------------------------------------
      decimal dQuantity = this.CALLAZA_m_ParseDecimal(this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "11", callaza_a_iRow)));
      // Computes the row's weight (U_CALLAZA_HMOT) and statistical quantity (U_CALLAZA_MNOZ) from
      // the item record and two line quantity columns. With a_bComputeAlways false, a
      // non-inventory item (InvntItem "N") that is not TreeType "S" keeps a non-zero value already
      // in the row; in every other case the value is recomputed and overwritten, possibly with 0.
      decimal dOpenCreQty = this.CALLAZA_m_ParseDecimal(this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "213", callaza_a_iRow)));
      // NumInBS is the divisor in the weight formula; when a weight is computed, a zero value
      // makes the decimal division throw DivideByZeroException, which both CALLAZA_m_HandleHmot
      // overloads catch and show.
      decimal dNumInBuy = this.CALLAZA_m_ParseDecimal(callaza_a_drOITM["NumInBS"].ToString());

      //----------------------------------------------------------------------
      bool bIsWeight = false;
      //----------------------------------------------------------------------
      if (!a_bComputeAlways &&
          callaza_a_drOITM["InvntItem"].ToString() == "N" &&
          callaza_a_drOITM["TreeType"].ToString() != "S" &&
          this.CALLAZA_m_ParseDecimal(this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_HMOT", callaza_a_iRow))) != 0)
      {
        bIsWeight = true;
      }

      //----------------------------------------------------------------------
      if (!bIsWeight)
      {
        //--------------------------------------------------------------------
        // Vyplnenie predmetov
        //--------------------------------------------------------------------
        decimal dHmot = 0;
        // A zero item weight skips the code lookup and leaves dHmot at 0, which is written to the
        // row.
        decimal dItemWeight = this.CALLAZA_m_ParseDecimal(callaza_a_drOITM["Weight"].ToString());

        //--------------------------------------------------------------------
        if (dItemWeight != 0)
        {
          //------------------------------------------------------------------
          string sCode_TUV = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_KOD", callaza_a_iRow);
          //------------------------------------------------------------------
          if (sCode_TUV == "")
            sCode_TUV = callaza_a_drOITM["U_CALLAZA_KOD"].ToString();
          //------------------------------------------------------------------
          if (sCode_TUV != "")
          {
            //------------------------------------------------------------------
            this.callaza_i_sPlatnostCiselnika = this.CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(this.callaza_i_sValidationDate);
            // The row's code is used, falling back to the item's own code, and the count query
            // runs with the validity condition built for callaza_i_sValidationDate. Any result
            // other than "0", including an empty one, suppresses the weight so 0 is written.
            // Example: count "0" keeps the weight, count "2" zeroes it.
            string sSELECT = this.callaza_i_sSelectIOVHcnt.Replace("callaza_parameter1", m_SqlText(sCode_TUV));
            sSELECT = sSELECT.Replace("callaza_parameter2", this.callaza_i_sPlatnostCiselnika);
            //------------------------------------------------------------------
            string sValue = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSELECT);
            if (sValue != "0")
              dItemWeight = 0;
          }

          //------------------------------------------------------------------
          if (dItemWeight != 0)
          {
            int iHMJ = this.CALLAZA_m_ParseInt(callaza_a_drOITM["WUnit"].ToString());
            decimal dHmotKGM;
            this.CALLAZA_m_GetWeightsProUnitInKGM(dItemWeight, iHMJ, out dHmotKGM);
            // Example: a converted weight of 2, NumInBS 4, column 213 at 1 and column 11 at 10
            // give (2 / 4) × 1 × 10 = 5.
            dHmot = (dHmotKGM / dNumInBuy) * dOpenCreQty * dQuantity;
          }
        }

        this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(this.callaza_i_sboMatrix38, "U_CALLAZA_HMOT", callaza_a_iRow, dHmot.ToString());
      }

      //----------------------------------------------------------------------
      bool bIsQty = false;
      //----------------------------------------------------------------------
      if (!a_bComputeAlways &&
          callaza_a_drOITM["InvntItem"].ToString() == "N" &&
          callaza_a_drOITM["TreeType"].ToString() != "S" &&
          this.CALLAZA_m_ParseDecimal(this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_MNOZ", callaza_a_iRow))) != 0)
      {
        bIsQty = true;
      }

      //----------------------------------------------------------------------
      if (!bIsQty)
      {
        //--------------------------------------------------------------------
        // Vyplnenie predmetov
        //--------------------------------------------------------------------
        decimal dMnoz = 0;
        // The row's unit wins over the item's unit, and only the presence of a unit matters; its
        // value is not part of the computation.
        string sHMJ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_MJ", callaza_a_iRow);
        //--------------------------------------------------------------------
        if (this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sHMJ, "MJ"))
          sHMJ = callaza_a_drOITM["U_CALLAZA_MJ"].ToString();
        //--------------------------------------------------------------------
        if (!this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sHMJ, "MJ"))
        {
          // Statistical quantity is the item's U_CALLAZA_HDMJ times the two line quantity columns.
          // Example: HDMJ 2, column "213" at 1 and column "11" at 3 give 6. It is written as 0
          // when no unit is found on the row or the item.
          dMnoz = this.CALLAZA_m_ParseDecimal(callaza_a_drOITM["U_CALLAZA_HDMJ"].ToString()) * dOpenCreQty * dQuantity;
        }

        //--------------------------------------------------------------------
        this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(this.callaza_i_sboMatrix38, "U_CALLAZA_MNOZ", callaza_a_iRow, dMnoz.ToString());
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_GetWeightsProUnitInKGM
    //**************************************************************************
    private void CALLAZA_m_GetWeightsProUnitInKGM(decimal callaza_a_dHmot, int callaza_a_iHmotMJ, out decimal callaza_a_dHmotKGM)
    {
      //----------------------------------------------------------------------
      callaza_a_dHmotKGM = 0;

      //----------------------------------------------------------------------
      if (callaza_a_dHmot != 0)
      {
        //------------------------------------------------------------------
        string sSELECT = callaza_i_sSelectOWGT.Replace("callaza_parameter1", callaza_a_iHmotMJ.ToString());
        // Converts an item weight by looking up a factor for unit number callaza_a_iHmotMJ with
        // the OWGT query and computing weight × factor / 1,000,000. Example: weight 500 and factor
        // 1000 give 0.5. A zero weight skips the query, and a factor that parses to 0 leaves the
        // result at 0, which the caller writes as the row weight.
        decimal dMnoz = this.CALLAZA_m_ParseDecimal(this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSELECT));

        //------------------------------------------------------------------
        if (dMnoz != 0)
        {
          //----------------------------------------------------------------
          callaza_a_dHmotKGM = (callaza_a_dHmot * dMnoz) / 1000000;
        }
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_GetMatrix38ItemEditable
    //**************************************************************************
    private bool CALLAZA_m_GetMatrix38ItemEditable(string callaza_a_sColumn)
    {
      //----------------------------------------------------------------------
      bool sResult = false;

      //----------------------------------------------------------------------
      try
      {
        //----------------------------------------------------------------------
        if (this.callaza_i_sboMatrix38 != null)
        {
          // True only when matrix 38 is cached and the column is both editable and visible; no
          // cache gives false, and any error, such as an unknown column ID, shows a message box
          // and gives false. Callers use it to gate Intrastat work on whether the INTR column is
          // usable.
          sResult = this.callaza_i_sboMatrix38.Columns.Item(callaza_a_sColumn).Editable &&
                    this.callaza_i_sboMatrix38.Columns.Item(callaza_a_sColumn).Visible;
        }
      }
      catch (Exception exc)
      {
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
      }

      return sResult;
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_IntrastatDoklad
    //**************************************************************************
    private bool CALLAZA_m_IntrastatDoklad(out string callaza_a_sCLST)
    {
      //------------------------------------------------------------------------
      bool sIntrastatDoklad = false;

      //----------------------------------------------------------------------
      callaza_a_sCLST = "";

      //----------------------------------------------------------------------
      try
      {
        //--------------------------------------------------------------------
        DBDataSource dbDS = this.callaza_i_sboFormDoc.DataSources.DBDataSources.Item("OCRD");

        //--------------------------------------------------------------------
        if (dbDS.Size > 0 && dbDS.GetValue("CardCode", 0).Trim() != "")
        {
          // Decides from the partner record (OCRD data source) on the cached document whether the
          // document is Intrastat: it needs a loaded partner with a non-empty CardCode and a CLST
          // value that is not empty and differs from CALLAZA_p_HomeCountry. sCLST is returned
          // whenever a partner is loaded, even when the result is false. With no cached document
          // the access fails and the exception is rethrown.
          callaza_a_sCLST = dbDS.GetValue("U_CALLAZA_CLST", 0).Trim();
          // Example: with home country "SK", CLST "SK" gives false and CLST "CZ" gives true; in
          // both cases the out parameter holds the CLST value.
          sIntrastatDoklad = !this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_a_sCLST) && (callaza_a_sCLST != CALLAZA_p_AddOn.CALLAZA_p_HomeCountry);
        }
      }
      catch (Exception exc)
      {
        throw exc;
      }

      return sIntrastatDoklad;
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_IntrastatPolozka
    //**************************************************************************
    private bool CALLAZA_m_IntrastatPolozka(DataRow callaza_a_drTemp)
    {
      //------------------------------------------------------------------------
      bool sIntrastatPolozka = false;

      // Accepts an item record as Intrastat only when U_CALLAZA_ISIM is "Y", ItemType is "I" or
      // "F", and it is either an inventory item or a non-inventory item with TreeType "S" or a
      // U_CALLAZA_KOD value. Example: ISIM "Y", ItemType "I", InvntItem "N", TreeType "N" and an
      // empty code give false; the same with a code gives true. A missing column ends in the empty
      // catch and gives false.
      try
      {
        //----------------------------------------------------------------------
        if (callaza_a_drTemp["U_CALLAZA_ISIM"].ToString() == "Y")
        {
          if (callaza_a_drTemp["ItemType"].ToString() == "I" || callaza_a_drTemp["ItemType"].ToString() == "F")
          {
            if (callaza_a_drTemp["InvntItem"].ToString() == "Y" ||
               (callaza_a_drTemp["InvntItem"].ToString() == "N" && (callaza_a_drTemp["TreeType"].ToString() == "S" || !string.IsNullOrEmpty(callaza_a_drTemp["U_CALLAZA_KOD"].ToString()))
                    ))
            {
              sIntrastatPolozka = true;
            }
          }
        }
      }
      catch
      {
      }

      return sIntrastatPolozka;
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_SuPlatneCiselniky
    //**************************************************************************
    private bool CALLAZA_m_SuPlatneCiselniky()
    {
      //----------------------------------------------------------------------
      bool callaza_l_bResult = true;

      //----------------------------------------------------------------------
      int iRowCount = this.callaza_i_sboMatrix38.RowCount;
      // Checks each Intrastat code on the cached document against its code-list table for the date
      // in U_CALLAZA_DATF: head values DO, DP and DOPR, then KOD, MJ, REG and KPOV of each row
      // marked "I". Values CALLAZA_m_EmptyItem treats as empty are not checked. Each invalid value
      // adds its table description to a list, row values prefixed with "R<row>="; a non-empty list
      // produces one message box and a false result.
      string sITEM_PICK;

      //----------------------------------------------------------------------
      ArrayList alResult = new ArrayList();

      //----------------------------------------------------------------------
      try
      {
        //--------------------------------------------------------------------
        // TYPD and DATF
        //--------------------------------------------------------------------
        DBDataSource dbDS = this.callaza_i_sboFormDoc.DataSources.DBDataSources.Item(0);
        //--------------------------------------------------------------------
        string sDATF = dbDS.GetValue("U_CALLAZA_DATF", 0).Trim();

        //--------------------------------------------------------------------
        // Form Document - Header - UDF
        //--------------------------------------------------------------------
        string sDATA = dbDS.GetValue("U_CALLAZA_DO", 0).Trim();
        if (!this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sDATA))
        {
          // A two-character DO value is checked against the concatenated KODA||KODB columns, a
          // value of any other length against KODA alone.
          if (!this.CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(this.callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IODO]", sDATA.Length == 2 ? "U_CALLAZA_KODA||U_CALLAZA_KODB" : "U_CALLAZA_KODA", sDATA, sDATF, false))
          {
            alResult.Add(this.CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IODO"));
          }
        }
        //--------------------------------------------------------------------
        sDATA = dbDS.GetValue("U_CALLAZA_DP", 0).Trim();
        if (!this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sDATA))
        {
          if (!this.CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(this.callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IODP]", "U_CALLAZA_KOD", sDATA, sDATF, false))
          {
            alResult.Add(this.CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IODP"));
          }
        }
        //--------------------------------------------------------------------
        sDATA = dbDS.GetValue("U_CALLAZA_DOPR", 0).Trim();
        if (!this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sDATA))
        {
          if (!this.CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(this.callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IODD]", "U_CALLAZA_KOD", sDATA, sDATF, false))
          {
            alResult.Add(this.CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IODD"));
          }
        }

        //--------------------------------------------------------------------
        // Form Document - Matrix - UDF
        //--------------------------------------------------------------------
        for (int iR = 1; iR < iRowCount; iR++)
        {
          // The loop runs while iR < iRowCount, so rows 1 to RowCount − 1 are checked and the last
          // matrix row is not.
          if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_INTR", iR) == "I")
          {
            //------------------------------------------------------------------
            sDATA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_KOD", iR);
            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sDATA))
            {
              sITEM_PICK = "[@CALLAZA_IOCS]";
              if (!this.CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(this.callaza_i_sSelectPlatnostHodnoty, sITEM_PICK, "U_CALLAZA_NMC", sDATA, sDATF, false))
              {
                // Example: an invalid code on row 2 adds "R2=" followed by the IOCS table
                // description.
                alResult.Add("R" + iR.ToString() + "=" + this.CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOCS"));
              }
            }
            //------------------------------------------------------------------
            sDATA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_MJ", iR);
            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sDATA))
            {
              sITEM_PICK = "[@CALLAZA_IOMJ]";
              if (!this.CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(this.callaza_i_sSelectPlatnostHodnoty, sITEM_PICK, "U_CALLAZA_KOD", sDATA, sDATF, false))
              {
                alResult.Add("R" + iR.ToString() + "=" + this.CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOMJ"));
              }
            }
            //------------------------------------------------------------------
            sDATA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_REG", iR);
            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sDATA))
            {
              sITEM_PICK = "[@CALLAZA_IORG]";
              if (!this.CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(this.callaza_i_sSelectPlatnostHodnoty, sITEM_PICK, "U_CALLAZA_KOD", sDATA, sDATF, false))
              {
                alResult.Add("R" + iR.ToString() + "=" + this.CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IORG"));
              }
            }
            //------------------------------------------------------------------
            sDATA = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix38, "U_CALLAZA_KPOV", iR);
            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sDATA))
            {
              sITEM_PICK = "[@CALLAZA_IOST]";
              if (!this.CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(this.callaza_i_sSelectPlatnostHodnoty, sITEM_PICK, "U_CALLAZA_KOD", sDATA, sDATF, false))
              {
                alResult.Add("R" + iR.ToString() + "=" + this.CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOST"));
              }
            }
            //------------------------------------------------------------------
          }
        } // for (int iR = 1; iR < iRowCount; iR++)

        //--------------------------------------------------------------------
        if (alResult.Count > 0)
        {
          // A single invalid code is enough to return false, which cancels the item-1 press in
          // ITEM_PRESSED.
          callaza_l_bResult = false;

          //------------------------------------------------------------------
          this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                            this.callaza_i_sFormName,
                                                            "CALLAZA_m_SuPlatneCiselniky_01");
          //------------------------------------------------------------------
          this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + "\n";
          for (int i = 0; i < alResult.Count; i++)
          {
            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + alResult[i].ToString() + "|";
          }
          // Every entry is followed by "|" and the last character is cut off. Example: entries A
          // and R3=B give the message text, a line break, then "A|R3=B".
          this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Substring(0, this.callaza_i_sErrMsg.Length - 1);
          //------------------------------------------------------------------
          this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
          //------------------------------------------------------------------
        }
      }

      catch (Exception exc)
      {
        throw exc;
      }

      return callaza_l_bResult;
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_SuPlatneCiselniky150
    //**************************************************************************
    private void CALLAZA_m_SuPlatneCiselniky150()
    {
      //------------------------------------------------------------------------
      // TYPD and DATF
      //------------------------------------------------------------------------
      string sDATF = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);

      //----------------------------------------------------------------------
      string sDATA;

      //----------------------------------------------------------------------
      ArrayList alResult = new ArrayList();

      //----------------------------------------------------------------------
      try
      {
        //--------------------------------------------------------------------
        // Form Item - Master data - UDF
        //--------------------------------------------------------------------
        if (this.callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_KOD").Enabled)
        {
          // Checks the code fields of the item master side form against their code lists using
          // today's date from CALLAZA_m_GetCurrentDateForSQL. Only enabled fields are read: KOD
          // when not an empty string, against IOCS by NMC; then MJ, KPOV and REG when
          // CALLAZA_m_EmptyItem finds a value. Failures go into one message box; the method
          // returns nothing, so the press that called it goes on.
          sDATA = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_sboForm150UDF,
                                                           "U_CALLAZA_KOD")).ToString();
          //------------------------------------------------------------------
          if (sDATA != "")
          {
            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(this.callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOCS]", "U_CALLAZA_NMC", sDATA, sDATF, false))
            {
              alResult.Add(this.CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOCS"));
            }
          }
        }
        //--------------------------------------------------------------------
        if (this.callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_MJ").Enabled)
        {
          sDATA = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_sboForm150UDF,
                                                           "U_CALLAZA_MJ")).ToString();
          //------------------------------------------------------------------
          if (!this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sDATA))
          {
            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(this.callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOMJ]", "U_CALLAZA_KOD", sDATA, sDATF, false))
            {
              alResult.Add(this.CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOMJ"));
            }
          }
        }
        //--------------------------------------------------------------------
        if (this.callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_KPOV").Enabled)
        {
          sDATA = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_sboForm150UDF,
                                                           "U_CALLAZA_KPOV")).ToString();
          //------------------------------------------------------------------
          if (!this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sDATA))
          {
            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(this.callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOST]", "U_CALLAZA_KOD", sDATA, sDATF, false))
            {
              alResult.Add(this.CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOST"));
            }
          }
        }

        //--------------------------------------------------------------------
        if (this.callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_REG").Enabled)
        {
          sDATA = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.callaza_i_sboForm150UDF,
                                                           "U_CALLAZA_REG")).ToString();
          //------------------------------------------------------------------
          if (!this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sDATA))
          {
            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(this.callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IORG]", "U_CALLAZA_KOD", sDATA, sDATF, false))
            {
              alResult.Add(this.CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IORG"));
            }
          }
        }
        //--------------------------------------------------------------------
        if (alResult.Count > 0)
        {
          //--------------------------------------------------------------------
          this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                            this.callaza_i_sFormName,
                                                            "CALLAZA_m_SuPlatneCiselniky150_01");
          //------------------------------------------------------------------
          this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + "\n";
          for (int i = 0; i < alResult.Count; i++)
          {
            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + alResult[i].ToString() + "|";
          }
          // Same joining as in CALLAZA_m_SuPlatneCiselniky, without row prefixes.
          this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Substring(0, this.callaza_i_sErrMsg.Length - 1);
          //------------------------------------------------------------------
          this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
          //------------------------------------------------------------------
        }
      }

      catch (Exception exc)
      {
        throw exc;
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda m_SuPlatneCiselniky1473000075
    //**************************************************************************
    private void m_SuPlatneCiselniky1473000075()
    {
      //------------------------------------------------------------------------
      // TYPD and DATF
      //------------------------------------------------------------------------
      string sDATF = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);

      //----------------------------------------------------------------------
      string sDATA;

      //----------------------------------------------------------------------
      ArrayList alResult = new ArrayList();

      //----------------------------------------------------------------------
      try
      {
        //--------------------------------------------------------------------
        // Form Item - Master data - UDF
        //--------------------------------------------------------------------
        if (this._sboForm1473000075UDF.Items.Item("U_CALLAZA_KOD").Enabled)
        {
          // Same checks, date and message key (CALLAZA_m_SuPlatneCiselniky150_01) as
          // CALLAZA_m_SuPlatneCiselniky150, applied to the cached nomenclature side form.
          sDATA = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this._sboForm1473000075UDF,
                                                           "U_CALLAZA_KOD")).ToString();
          //------------------------------------------------------------------
          if (sDATA != "")
          {
            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(this.callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOCS]", "U_CALLAZA_NMC", sDATA, sDATF, false))
            {
              alResult.Add(this.CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOCS"));
            }
          }
        }
        //--------------------------------------------------------------------
        if (this._sboForm1473000075UDF.Items.Item("U_CALLAZA_MJ").Enabled)
        {
          sDATA = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this._sboForm1473000075UDF,
                                                           "U_CALLAZA_MJ")).ToString();
          //------------------------------------------------------------------
          if (!this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sDATA))
          {
            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(this.callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOMJ]", "U_CALLAZA_KOD", sDATA, sDATF, false))
            {
              alResult.Add(this.CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOMJ"));
            }
          }
        }
        //--------------------------------------------------------------------
        if (this._sboForm1473000075UDF.Items.Item("U_CALLAZA_KPOV").Enabled)
        {
          sDATA = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this._sboForm1473000075UDF,
                                                           "U_CALLAZA_KPOV")).ToString();
          //------------------------------------------------------------------
          if (!this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sDATA))
          {
            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(this.callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOST]", "U_CALLAZA_KOD", sDATA, sDATF, false))
            {
              alResult.Add(this.CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOST"));
            }
          }
        }

        //--------------------------------------------------------------------
        if (this._sboForm1473000075UDF.Items.Item("U_CALLAZA_REG").Enabled)
        {
          sDATA = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this._sboForm1473000075UDF,
                                                           "U_CALLAZA_REG")).ToString();
          //------------------------------------------------------------------
          if (!this.CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sDATA))
          {
            if (!this.CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(this.callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IORG]", "U_CALLAZA_KOD", sDATA, sDATF, false))
            {
              alResult.Add(this.CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IORG"));
            }
          }
        }
        //--------------------------------------------------------------------
        if (alResult.Count > 0)
        {
          //--------------------------------------------------------------------
          this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                            this.callaza_i_sFormName,
                                                            "CALLAZA_m_SuPlatneCiselniky150_01");
          //------------------------------------------------------------------
          this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + "\n";
          for (int i = 0; i < alResult.Count; i++)
          {
            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + alResult[i].ToString() + "|";
          }
          this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Substring(0, this.callaza_i_sErrMsg.Length - 1);
          //------------------------------------------------------------------
          this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
          //------------------------------------------------------------------
        }
      }

      catch (Exception exc)
      {
        throw exc;
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_HandleForm866
    //**************************************************************************
    private void CALLAZA_m_HandleForm866(ItemEvent pVal)
    {
      //------------------------------------------------------------------------
      if (this.CALLAZA_p_CallerForm != null)
      {
        //----------------------------------------------------------------------
        switch (this.CALLAZA_p_CallerForm.CALLAZA_p_FormName)
        {
          // Applies pending rate parameters to form 866 when it loads and the caller form is one
          // of the listed names: item 12 gets RatesParams[0], combo 13 is selected by the 1-based
          // position in RatesParams[1], and in matrix 4 the first column titled RatesParams[3] has
          // its cell at row RatesParams[2] clicked. The flag and caller are reset in finally
          // whether this succeeds or not; a caller outside the list, or none, leaves everything as
          // it is.
          case "CALLAZA_FDOH":
          case "CALLAZA_FDPOLU":
          case "CALLAZA_FDPOLZ":
          case "CALLAZA_FDPOLCZ":
          case "CALLAZA_FDVZP":
          case "CALLAZA_FZKUM":

            //--------------------------------------------------------------------
            if (this.CALLAZA_p_Bussiness.CALLAZA_p_PressedRates)
            {
              try
              {
                //------------------------------------------------------------------
                SAPbouiCOM.Form sboForm = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                //------------------------------------------------------------------
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(sboForm,
                                                        "12",
                                                        this.CALLAZA_p_Bussiness.CALLAZA_p_RatesParams[0].ToString());
                //------------------------------------------------------------------
                ((ComboBox)(sboForm.Items.Item("13").Specific)).Select(
                                                                          this.CALLAZA_m_ParseInt(this.CALLAZA_p_Bussiness.CALLAZA_p_RatesParams[1].ToString()) - 1,
                                                                          BoSearchKey.psk_Index
                                                                      );
                //------------------------------------------------------------------
                foreach (SAPbouiCOM.Column sboColumn in ((SAPbouiCOM.Matrix)(sboForm.Items.Item("4").Specific)).Columns)
                {
                  //--------------------------------------------------------------
                  if (sboColumn.Title == this.CALLAZA_p_Bussiness.CALLAZA_p_RatesParams[3].ToString())
                  {
                    // Example: RatesParams[1] "3" selects combo index 2, and RatesParams[2] "5"
                    // clicks row 5 of the matching column.
                    sboColumn.Cells.Item(this.CALLAZA_m_ParseInt(this.CALLAZA_p_Bussiness.CALLAZA_p_RatesParams[2].ToString())).Click(
                                                                                                                            SAPbouiCOM.BoCellClickType.ct_Regular,
                                                                                                                            0
                                                                                                                         );
                    // Only the first column whose title matches is clicked.
                    break;
                    //--------------------------------------------------------------
                  }
                }
                //------------------------------------------------------------------
              }
              catch (Exception exc)
              {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
              }
              finally
              {
                this.CALLAZA_p_Bussiness.CALLAZA_p_PressedRates = false;
                this.CALLAZA_p_CallerForm = null;
              }
            }
            else
            {
              // Without the flag the caller is still cleared, so the next 866 load does nothing
              // until a caller is set again.
              this.CALLAZA_p_CallerForm = null;
            }
            break;

          //--------------------------------------------------------------------
        } // switch(CALLAZA_p_CallerForm.CALLAZA_p_FormName)
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda m_HandleFormPickerSet
    //**************************************************************************
    private void m_HandleFormPickerSet(string a_sMode, ref ItemEvent pVal)
    {
      //---------------------------------------------------------------------------
      SAPbouiCOM.Form sboForm = null;

      //---------------------------------------------------------------------------
      try
      {
        //-------------------------------------------------------------------------
        sboForm = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

        //-------------------------------------------------------------------------
        if (!sboForm.Selected)
          sboForm.Select();

        //-------------------------------------------------------------------------
        string sValue = "";

        //-------------------------------------------------------------------------
        switch (a_sMode)
        {
          //------------------------------------------------------------------------
          case "IS_KOD_POL":
            // Called from FORM_LOAD for the form that takes a pending picker request. It brings
            // the picker to the front, takes the requested value and blanks it in the shared
            // hashtable, remembers the picker's form type for POL and DOC so later events reach
            // m_HandleFormPickerGet, and puts a non-empty value into the picker's item 3. The form
            // reference is released in finally.
            sValue = this.CALLAZA_p_AddOn.p_PickerParamPOL["Value"].ToString();
            this.CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = "";
            this._sPickerFormPOL = pVal.FormTypeEx;
            break;

          //------------------------------------------------------------------------
          case "IS_KOD_DOC":
            sValue = this.CALLAZA_p_AddOn.p_PickerParamDOC["Value"].ToString();
            this.CALLAZA_p_AddOn.p_PickerParamDOC["Value"] = "";
            this._sPickerFormDOC = pVal.FormTypeEx;
            break;

          //------------------------------------------------------------------------
          case "IS_KOD_MAT":
            // MAT requests record no picker form type, so no later event hands a MAT picker to
            // m_HandleFormPickerGet.
            sValue = this.CALLAZA_p_AddOn.p_PickerParamMAT["Value"].ToString();
            this.CALLAZA_p_AddOn.p_PickerParamMAT["Value"] = "";
            break;
        }

        //--------------------------------------------------------------------
        if (sValue != "")
          this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(sboForm, "3", sValue);
      }

      catch (Exception exc)
      {
        // A failure shows a message; the form reference is still released in finally.
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
      }
      finally
      {
        if (sboForm != null)
        {
          Marshal.ReleaseComObject(sboForm);
          sboForm = null;
        }
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda m_HandleFormPickerGet
    //**************************************************************************
    private void m_HandleFormPickerGet(string a_sMode, ref ItemEvent pVal)
    {
      //---------------------------------------------------------------------------
      SAPbouiCOM.Matrix sboMatrix = null;

      //---------------------------------------------------------------------------
      try
      {
        //-------------------------------------------------------------------------
        bool bClose = false;
        //-------------------------------------------------------------------------
        string sCOL1 = "";
        // Finishes a picker: it takes the shared parameter table for the mode and clears the
        // tracked picker type at once, so the FORM_CLOSE after an OK or Cancel press no longer
        // matches. A double click on a data row of matrix 4, or OK with a selected row, reads COL1
        // to COL3; OK, Cancel, any double click on matrix 4 and form close end the request. On
        // end, a non-empty COL1 is written back to the source form and all parameters are reset.
        string sCOL2 = "";
        string sCOL3 = "";
        //-------------------------------------------------------------------------
        Hashtable htPickerParam = new Hashtable();
        //-------------------------------------------------------------------------
        switch (a_sMode)
        {
          //------------------------------------------------------------------------
          case "IS_KOD_POL":
            // The add-on's own instance is used, so the reset at the end changes the shared
            // parameters; any other mode works on the fresh local table instead.
            htPickerParam = this.CALLAZA_p_AddOn.p_PickerParamPOL;
            this._sPickerFormPOL = "";
            break;

          //------------------------------------------------------------------------
          case "IS_KOD_DOC":
            htPickerParam = this.CALLAZA_p_AddOn.p_PickerParamDOC;
            this._sPickerFormDOC = "";
            break;
        }

        //--------------------------------------------------------------------
        if (pVal.EventType == BoEventTypes.et_DOUBLE_CLICK)
        {
          //----------------------------------------------------------------
          // Matrix
          //----------------------------------------------------------------
          if (pVal.ItemUID == "4")
          {
            //------------------------------------------------------------
            if (pVal.Row != 0)
            {
              //----------------------------------------------------------
              sboMatrix = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item(pVal.ItemUID).Specific;

              //----------------------------------------------------------
              sCOL1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(sboMatrix, "COL1", pVal.Row);
              sCOL2 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(sboMatrix, "COL2", pVal.Row);
              sCOL3 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(sboMatrix, "COL3", pVal.Row);
            }

            //---------------------------------------------------------------
            bClose = true;
            //---------------------------------------------------------------
          }

        } // if(pVal.EventType == BoEventTypes.et_DOUBLE_CLICK)

          //--------------------------------------------------------------------
        else if (pVal.EventType == BoEventTypes.et_ITEM_PRESSED)
        {
          // For OK the first selected row in selection order is used; with no selection the
          // request still ends, with nothing written back.
          if (pVal.ItemUID == "1")
          {
            //------------------------------------------------------------------
            sboMatrix = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item("4").Specific;
            //------------------------------------------------------------------
            int iRow = sboMatrix.GetNextSelectedRow(0, BoOrderType.ot_SelectionOrder);
            //------------------------------------------------------------------
            if (iRow > 0)
            {
              sCOL1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(sboMatrix, "COL1", iRow);
              sCOL2 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(sboMatrix, "COL2", iRow);
              sCOL3 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(sboMatrix, "COL3", iRow);
            }
            //------------------------------------------------------------------
            bClose = true;
            //------------------------------------------------------------------
          }

            //--------------------------------------------------------------------
          else if (pVal.ItemUID == "2")
          {
            // Cancel ends the request without reading the matrix, so nothing is written back and
            // the parameters are reset.
            bClose = true;
          }

        } // if(pVal.EventType == BoEventTypes.et_ITEM_PRESSED) 

          //--------------------------------------------------------------------
        else if (pVal.EventType == BoEventTypes.et_FORM_CLOSE)
        {
          //----------------------------------------------------------------
          bClose = true;
          //----------------------------------------------------------------
        }

        //--------------------------------------------------------------------
        if (bClose)
        {
          //------------------------------------------------------------------
          if (sCOL1 != "")
          {
            //--------------------------------------------------------------
            string sFormUID = htPickerParam["Form"].ToString();
            //--------------------------------------------------------------
            string sItemUID = htPickerParam["Mtx"].ToString();
            //--------------------------------------------------------------
            string sColKOD = htPickerParam["ColKOD"].ToString();
            // An empty Mtx means the target is a plain item on the source form rather than a
            // matrix cell; DOC requests from PICKER_CLICKED always name matrix 38 and a row, and
            // in DOC mode the unit (COL2) is written before the code (COL1) with the WV setter.
            string sColMJ = htPickerParam["ColMJ"].ToString();
            string sColPOPIS = htPickerParam["ColPOPIS"].ToString();
            string sValuePOPIS = htPickerParam["ValuePOPIS"].ToString();
            // Row is unboxed as int; FORM_LOAD, PICKER_CLICKED and the reset below all store it as
            // an int.
            int iRow = (int)htPickerParam["Row"];

            //--------------------------------------------------------------
            if (sItemUID != "")
            {
              //--------------------------------------------------------------
              if (a_sMode == "IS_KOD_DOC")
              {
                //----------------------------------------------------------
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(this.CALLAZA_p_SboApplication.Forms.Item(sFormUID), sItemUID, sColMJ, iRow, sCOL2);
                //----------------------------------------------------------
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(this.CALLAZA_p_SboApplication.Forms.Item(sFormUID), sItemUID, sColKOD, iRow, sCOL1);
                //----------------------------------------------------------
              }
              else
              {
                //----------------------------------------------------------
                if (sColPOPIS != "" && sValuePOPIS == "")
                {
                  // For non-DOC modes a description is written only when a description column is
                  // named and no description was passed in; these writes use
                  // CALLAZA_m_SetMatrixCellValue, not the WV variant used for DOC.
                  this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(this.CALLAZA_p_SboApplication.Forms.Item(sFormUID), sItemUID, sColPOPIS, iRow, sCOL3);
                }
                //----------------------------------------------------------
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(this.CALLAZA_p_SboApplication.Forms.Item(sFormUID), sItemUID, sColMJ, iRow, sCOL2);
                //----------------------------------------------------------
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(this.CALLAZA_p_SboApplication.Forms.Item(sFormUID), sItemUID, sColKOD, iRow, sCOL1);
                //----------------------------------------------------------
              }
            }

            //--------------------------------------------------------------
            else
            {
              // ak by text popisu bol v Userfieldi
              if (sColPOPIS != "" && sValuePOPIS == "")
              {
                //----------------------------------------------------------
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboApplication.Forms.Item(sFormUID), sColPOPIS, sCOL3);
              }
              //--------------------------------------------------------------
              this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboApplication.Forms.Item(sFormUID), sColMJ, sCOL2);
              //--------------------------------------------------------------
              this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboApplication.Forms.Item(sFormUID), sColKOD, sCOL1);
              //--------------------------------------------------------------
            }
          }

          //------------------------------------------------------------------      
          htPickerParam["Init"] = "";
          // The reset runs only when the request ended, so a click that does not finish the picker
          // keeps the request alive; Row returns to -1 as an int.
          htPickerParam["Form"] = "";
          htPickerParam["Value"] = "";
          htPickerParam["Mtx"] = "";
          htPickerParam["ColKOD"] = "";
          htPickerParam["ColMJ"] = "";
          htPickerParam["ColPOPIS"] = "";
          htPickerParam["ValuePOPIS"] = "";
          htPickerParam["Row"] = -1;
        }
      }
      catch (Exception exc)
      {
        throw exc;
      }
      finally
      {
        if (sboMatrix != null)
        {
          Marshal.ReleaseComObject(sboMatrix);
          sboMatrix = null;
        }
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda CALLAZA_m_CreateUDFRefItems
    //**************************************************************************
    private void CALLAZA_m_CreateUDFRefItems(ItemEvent pVal)
    {
      // Adds hidden, zero-size items to a document form, each bound to one U_CALLAZA_ field of the
      // form's main data source, so head values can be read and written on the document form
      // itself without the UDF side form. CALLAZA_m_SetItemsHead, DATA_LOAD, COMBO_SELECT and the
      // save check rely on the resulting IDs such as CALLAZA_CTYPD and CALLAZA_EDATF.
      try
      {
        SAPbouiCOM.Form sboForm = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

        DBDataSource dbDS = sboForm.DataSources.DBDataSources.Item(0);

        // Each entry is "field;type". "C" adds a combo named CALLAZA_C<suffix>, anything else adds
        // an edit named CALLAZA_E<suffix>. Example: "U_CALLAZA_DATF;E" becomes CALLAZA_EDATF.
        ArrayList _alFields = new ArrayList();
        _alFields.Add("U_CALLAZA_TYPD;C");
        _alFields.Add("U_CALLAZA_CLST;C");
        _alFields.Add("U_CALLAZA_DO;C");
        _alFields.Add("U_CALLAZA_DP;C");
        _alFields.Add("U_CALLAZA_DOPR;C");
        _alFields.Add("U_CALLAZA_DATF;E");

        SAPbouiCOM.Item sboItem;
        string sTableField;
        foreach (var _callaza_l_sField in _alFields)
        {
          string[] callaza_l_sFields = ((string)_callaza_l_sField).Split(';');
          sTableField = callaza_l_sFields[0];
          string _sType = callaza_l_sFields[1];

          if (_sType == "C")
          {
            sboItem = sboForm.Items.Add(sTableField.Replace("U_CALLAZA_", "CALLAZA_C"), BoFormItemTypes.it_COMBO_BOX);
          }
          else
          {
            sboItem = sboForm.Items.Add(sTableField.Replace("U_CALLAZA_", "CALLAZA_E"), BoFormItemTypes.it_EDIT);
          }
          // AffectsFormMode false keeps changes to these items from switching the form into update
          // mode; zero size at 0,0 keeps them out of sight while they stay enabled and visible for
          // binding.
          sboItem.AffectsFormMode = false;
          sboItem.Top = 0;
          sboItem.Left = 0;
          sboItem.Height = 0;
          sboItem.Width = 0;
          sboItem.Enabled = true;
          sboItem.Visible = true;

          // Combos and edits need their own Specific type to reach DataBind; both bind to the
          // table of data source 0 under the field name from the entry.
          if (_sType == "C")
          {
            ((SAPbouiCOM.ComboBox)sboItem.Specific).DataBind.SetBound(true, dbDS.TableName, sTableField);
          }
          else
          {
            ((SAPbouiCOM.EditText)sboItem.Specific).DataBind.SetBound(true, dbDS.TableName, sTableField);
          }
        } // foreach (var _callaza_l_sField in _alFields)
      }
      catch (Exception exc)
      {
        // A failure stops the loop at that entry; items already added stay on the form.
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda m_RFH
    //**************************************************************************
    private void m_RFH()
    {
      //------------------------------------------------------------------------
      // Pridat
      //------------------------------------------------------------------------
      if (this.CALLAZA_p_Bussiness.p_ORFH &&
          !this.callaza_i_alFormsToOperate.Contains("60091"))
      {
        // Keeps the optional types 60091 and 60092 in the form lists in step with the business
        // flags p_ORFH and p_DRFH: with a flag on and the type missing, one entry is appended to
        // each of the four lists; with it off and present, the entry is removed at the same index
        // from all four. Calling it again with unchanged flags changes nothing.
        this.callaza_i_alFormsToOperate.Add("60091");      // Zoznam slubnych dni
        this.callaza_i_alFormsToOperateUDF.Add("-60091");  // Zoznam slubnych dni
        this.callaza_i_alFormsToOperateNP.Add("P");        // Zoznam slubnych dni
        // 60091 takes NP "P" and object type "13", the same pair as form 133.
        this.callaza_i_alFormsToOperateObjType.Add("13");  // Zoznam slubnych dni
      }

      //------------------------------------------------------------------------
      // Odstranit
      //------------------------------------------------------------------------
      else if (!this.CALLAZA_p_Bussiness.p_ORFH &&
                this.callaza_i_alFormsToOperate.Contains("60091"))
      {
        // The position from the main list is used for all four lists, which holds only while they
        // stay aligned.
        int iIndex = this.callaza_i_alFormsToOperate.IndexOf("60091");

        this.callaza_i_alFormsToOperate.RemoveAt(iIndex);       // Zoznam slubnych dni
        this.callaza_i_alFormsToOperateUDF.RemoveAt(iIndex);    // Zoznam slubnych dni
        this.callaza_i_alFormsToOperateNP.RemoveAt(iIndex);     // Zoznam slubnych dni
        this.callaza_i_alFormsToOperateObjType.RemoveAt(iIndex);  // Zoznam slubnych dni
      }

      //------------------------------------------------------------------------
      // Pridat
      //------------------------------------------------------------------------
      if (this.CALLAZA_p_Bussiness.p_DRFH &&
          !this.callaza_i_alFormsToOperate.Contains("60092"))
      {
        // 60092 takes NP "N" and object type "18", the same pair as form 141.
        this.callaza_i_alFormsToOperate.Add("60092");      // Zoznam tarifnych rozdielov
        this.callaza_i_alFormsToOperateUDF.Add("-60092");  // Zoznam tarifnych rozdielov
        this.callaza_i_alFormsToOperateNP.Add("N");        // Zoznam tarifnych rozdielov
        this.callaza_i_alFormsToOperateObjType.Add("18");  // Zoznam tarifnych rozdielov
      }

      //------------------------------------------------------------------------
      // Odstranit
      //------------------------------------------------------------------------
      else if (!this.CALLAZA_p_Bussiness.p_DRFH &&
                this.callaza_i_alFormsToOperate.Contains("60092"))
      {
        int iIndex = this.callaza_i_alFormsToOperate.IndexOf("60092");

        this.callaza_i_alFormsToOperate.RemoveAt(iIndex);
        this.callaza_i_alFormsToOperateUDF.RemoveAt(iIndex);    // Zoznam tarifnych rozdielov
        this.callaza_i_alFormsToOperateNP.RemoveAt(iIndex);     // Zoznam tarifnych rozdielov
        this.callaza_i_alFormsToOperateObjType.RemoveAt(iIndex);  // Zoznam tarifnych rozdielov
      }
    }

    //**************************************************************************
    // Pouzivatelska metoda m_SqlText
    //**************************************************************************
    private static string m_SqlText(string a_sValue)
    {
      // Makes a value fit inside a single-quoted SQL literal by doubling each apostrophe; null
      // becomes an empty string. Example: ab'c becomes ab''c.
      return (a_sValue ?? "").Replace("'", "''");
    }

    //**************************************************************************
  }
}
