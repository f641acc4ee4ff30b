/*
 * Extends SAP Business One document forms and their user-defined-field panels: it fills header and
 * row UDF values from the business partner and item cards, computes per-row weights and
 * quantities, and checks entered codes against validity-dated code tables before a document is
 * saved. CALLAZA_SAPFORM receives UI events through overrides of its CALLAZA_Form base. Most
 * handlers first pass the gate in CALLAZA_m_EnabledAction and then test the event's form type
 * against four parallel lists built on the first FORM_LOAD. FORM_ACTIVATE caches the active
 * document form, its UDF panel and its row matrix "38", and the LOST_FOCUS, VALIDATE, COMBO_SELECT
 * and ITEM_PRESSED handlers work on those cached references, so a document form must be activated
 * before they can act on it. Values that travel between forms, such as a picked code handed to a
 * picker form and back, live in hashtables on the shared add-on object.
 */
namespace CALLAZA.INTRASTAT
{
  using System;
  using System.Collections;
  using System.Data;
  using System.Runtime.InteropServices;
  using CALLAZA.Base;
  using CALLAZA.Base.AddOn;
  using CALLAZA.Base.Form;
  using SAPbouiCOM;
  using INTRASTAT;

  public class CALLAZA_SAPFORM : CALLAZA_Form
  {
    /// <summary>
    /// Form name passed to CALLAZA_Lang when error texts are looked up, so the message keys used
    /// below resolve under this name.
    /// </summary>
    private string callaza_i_sFormName = "CALLAZA_SAPFORM";
    /// <summary>
    /// Last composed error text; every method that shows a message reuses it as scratch space.
    /// </summary>
    private string callaza_i_sErrMsg = string.Empty;
    private CALLAZA_AddOn callaza_i_clsAddOn;
    /// <summary>
    /// Validation date in the SQL form returned by CALLAZA_m_ConvertDateSapToSql; "00000000" marks
    /// that no date is known. FORM_DATA_LOAD and COMBO_SELECT set it, and CALLAZA_m_SetWeightItems
    /// reads it when it builds the code table validity condition.
    /// </summary>
    private string callaza_i_sValidationDate = "00000000";
    /// <summary>
    /// True when the partner on the cached document has a non-empty U_CALLAZA_CLST that differs
    /// from the add-on's home country; see CALLAZA_m_IntrastatDoklad.
    /// </summary>
    private bool callaza_i_bIntrastatDoklad;
    /// <summary>
    /// This flag enables row filling and the save check. It narrows callaza_i_bIntrastatDoklad to
    /// add mode, or to form types "142", "149" and "139", depending on which handler set it.
    /// </summary>
    private bool callaza_i_bIntrastatDokladMod;
    /// <summary>
    /// Set when item "49" is pressed on form "425" while the flag above is true; the next
    /// FORM_ACTIVATE of a listed document clears it and clicks item "4".
    /// </summary>
    private bool _bCopyFrom;
    /// <summary>
    /// Validity condition text built for the current validation date and substituted for
    /// callaza_parameter2 in the IOVHcnt template.
    /// </summary>
    private string callaza_i_sPlatnostCiselnika = "";

    /// <summary>
    /// Cached references: FORM_ACTIVATE refreshes them and FORM_CLOSE clears them. The row handlers
    /// assume they point at the form that raised the event.
    /// </summary>
    private Form callaza_i_sboFormDoc;
    private Form callaza_i_sboFormDocUDF;
    private Matrix callaza_i_sboMatrix38;
    /// <summary>
    /// Item UDF panels of forms "150" and "1473000075". They are cached on load, activation and
    /// focus loss, and cleared on close. The save-time code check on those forms runs only while
    /// the matching reference is non-null.
    /// </summary>
    private Form callaza_i_sboForm150UDF;
    private Form _sboForm1473000075UDF;

    /// <summary>
    /// Four index-aligned lists: the form type, its UDF panel type (the negative value), an "N" or
    /// "P" flag that chooses between the N and P SQL templates, and object type codes compared with
    /// the selection in combo "10000329". An index found in the first list is used directly on the
    /// others, so every insert or remove must touch all four lists at the same position.
    /// </summary>
    private ArrayList callaza_i_alFormsToOperate = new ArrayList();
    private ArrayList callaza_i_alFormsToOperateUDF = new ArrayList();
    private ArrayList callaza_i_alFormsToOperateNP = new ArrayList();
    private ArrayList callaza_i_alFormsToOperateObjType = new ArrayList();

    private Hashtable callaza_i_htCS_Params = new Hashtable();
    private bool callaza_i_bCS_Activated = false;

    /// <summary>
    /// Form type of the picker form currently open for POL or DOC codes, "" when none.
    /// m_HandleFormPickerSet records it and m_HandleFormPickerGet clears it.
    /// </summary>
    private string _sPickerFormPOL = "";
    private string _sPickerFormDOC = "";

    /// <summary>
    /// SQL templates. "callaza_parameter1" is replaced by an item code, a code value or a weight
    /// unit number. The IOVHcnt template also takes "callaza_parameter2", the validity condition.
    /// </summary>
    private string callaza_i_sSelectPlatnost       = "";
    private string callaza_i_sSelectPlatnostHodnoty = "";
    private string callaza_i_sSelectOITMvaluesN    = "";
    private string callaza_i_sSelectOITMvaluesP    = "";
    private string callaza_i_sSelectOITMhmotN      = "";
    private string callaza_i_sSelectOITMhmotP      = "";
    private string callaza_i_sSelectIOCSmjSK       = "";
    private string callaza_i_sSelectIOCSmjCZ       = "";
    private string callaza_i_sSelectIOVHcnt        = "";
    private string callaza_i_sSelectOWGT           = "";

    /// <summary>
    /// Loads the ten SQL templates once, by position, from the add-on's SQL source file. Each
    /// template carries "callaza_parameter" placeholders that are replaced before it is run.
    /// </summary>
    public CALLAZA_SAPFORM(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) :
      base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
    {
      callaza_i_clsAddOn = callaza_a_clsAddOn;

      // The numeric argument is the statement's position in the SQL source file, so the order of
      // entries in that file must match these ten assignments.
      callaza_i_sSelectPlatnost        = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 0);
      callaza_i_sSelectPlatnostHodnoty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
      callaza_i_sSelectOITMvaluesN     = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
      callaza_i_sSelectOITMvaluesP     = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
      callaza_i_sSelectOITMhmotN       = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
      callaza_i_sSelectOITMhmotP       = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
      callaza_i_sSelectIOCSmjSK        = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
      callaza_i_sSelectIOCSmjCZ        = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
      callaza_i_sSelectIOVHcnt         = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
      callaza_i_sSelectOWGT            = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);
    }

    public CALLAZA_AddOn CALLAZA_p_AddOn
    {
      get { return callaza_i_clsAddOn; }
    }

    /// <summary>
    /// Delegates to the add-on on every access, so it always returns the add-on's current business
    /// object.
    /// </summary>
    public CALLAZA_Bussiness CALLAZA_p_Bussiness
    {
      get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
    }

    public bool CALLAZA_p_CS_Activated
    {
      get { return callaza_i_bCS_Activated; }
      set { callaza_i_bCS_Activated = value; }
    }

    public Hashtable CALLAZA_p_CS_Params
    {
      get { return callaza_i_htCS_Params; }
    }

    /// <summary>
    /// Runs after a form has loaded. It builds the form lists once, syncs the optional forms
    /// through m_RFH on every load, and then handles the loaded form by its type. The last three
    /// branches hand a picker value to a newly opened picker form. They sit after the type checks,
    /// so only a form not matched earlier can receive a picker value. Exceptions are swallowed so
    /// the base handler still runs.
    /// </summary>
    protected override void CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // Every handler that checks CALLAZA_m_EnabledAction leaves the forms untouched when the
        // add-on is inactive or its start-up checks failed.
        if (CALLAZA_m_EnabledAction(false))
        {
          // The lists are filled only while empty, so later loads do not add duplicate entries.
          if (callaza_i_alFormsToOperate.Count == 0)
          {
            // This list must stay in ascending ordinal string order, because BinarySearch is used
            // to find a form's index. The optional "60091" and "60092" entries added by m_RFH
            // still sort after these.
            callaza_i_alFormsToOperate.Add("133");
            callaza_i_alFormsToOperate.Add("139");
            callaza_i_alFormsToOperate.Add("140");
            callaza_i_alFormsToOperate.Add("141");
            callaza_i_alFormsToOperate.Add("142");
            callaza_i_alFormsToOperate.Add("143");
            callaza_i_alFormsToOperate.Add("149");
            callaza_i_alFormsToOperate.Add("179");
            callaza_i_alFormsToOperate.Add("180");
            callaza_i_alFormsToOperate.Add("181");
            callaza_i_alFormsToOperate.Add("182");

            callaza_i_alFormsToOperateUDF.Add("-133");
            callaza_i_alFormsToOperateUDF.Add("-139");
            callaza_i_alFormsToOperateUDF.Add("-140");
            callaza_i_alFormsToOperateUDF.Add("-141");
            callaza_i_alFormsToOperateUDF.Add("-142");
            callaza_i_alFormsToOperateUDF.Add("-143");
            callaza_i_alFormsToOperateUDF.Add("-149");
            callaza_i_alFormsToOperateUDF.Add("-179");
            callaza_i_alFormsToOperateUDF.Add("-180");
            callaza_i_alFormsToOperateUDF.Add("-181");
            callaza_i_alFormsToOperateUDF.Add("-182");

            // Entry i of each of the following lists belongs to entry i of
            // callaza_i_alFormsToOperate. For example, index 3 pairs "141" with "-141", "N" and
            // "18".
            callaza_i_alFormsToOperateNP.Add("P");
            callaza_i_alFormsToOperateNP.Add("P");
            callaza_i_alFormsToOperateNP.Add("P");
            callaza_i_alFormsToOperateNP.Add("N");
            callaza_i_alFormsToOperateNP.Add("N");
            callaza_i_alFormsToOperateNP.Add("N");
            callaza_i_alFormsToOperateNP.Add("P");
            callaza_i_alFormsToOperateNP.Add("P");
            callaza_i_alFormsToOperateNP.Add("P");
            callaza_i_alFormsToOperateNP.Add("N");
            callaza_i_alFormsToOperateNP.Add("N");

            callaza_i_alFormsToOperateObjType.Add("13");
            callaza_i_alFormsToOperateObjType.Add("17");
            callaza_i_alFormsToOperateObjType.Add("15");
            callaza_i_alFormsToOperateObjType.Add("18");
            callaza_i_alFormsToOperateObjType.Add("22");
            callaza_i_alFormsToOperateObjType.Add("20");
            callaza_i_alFormsToOperateObjType.Add("23");
            callaza_i_alFormsToOperateObjType.Add("14");
            callaza_i_alFormsToOperateObjType.Add("16");
            callaza_i_alFormsToOperateObjType.Add("19");
            callaza_i_alFormsToOperateObjType.Add("21");
          }

          // Runs on every load, so a change in the company settings read by m_RFH takes effect at
          // the next form load.
          m_RFH();

          if (callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx))
          {
						// Adds the hidden bound controls before anything writes to the
						// "CALLAZA_C..." items or "CALLAZA_EDATF". Without them,
						// CALLAZA_m_SetItemsHead and CALLAZA_m_TestSpravnostiVyplneniaUDF would
						// address items that do not exist.
						CALLAZA_m_CreateUDFRefItems(pVal);
						// A newly loaded document form drops any pending document picker request,
						// so a stale "IS_KOD_DOC" cannot fill a later picker form.
						CALLAZA_p_AddOn.p_PickerParamDOC["Init"]       = "";
						CALLAZA_p_AddOn.p_PickerParamDOC["Form"]       = "";
						CALLAZA_p_AddOn.p_PickerParamDOC["Value"]      = "";
						CALLAZA_p_AddOn.p_PickerParamDOC["Mtx"]        = "";
						CALLAZA_p_AddOn.p_PickerParamDOC["ColKOD"]     = "";
						CALLAZA_p_AddOn.p_PickerParamDOC["ColMJ"]      = "";
						CALLAZA_p_AddOn.p_PickerParamDOC["ColPOPIS"]   = "";
						CALLAZA_p_AddOn.p_PickerParamDOC["ValuePOPIS"] = "";
						CALLAZA_p_AddOn.p_PickerParamDOC["Row"]        = -1;
          }
          else if (callaza_i_alFormsToOperateUDF.Contains(pVal.FormTypeEx))
          {
            // UDF panel of a listed document form. Its combos are switched to show the stored
            // value instead of the description.
            Form sboUDF = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            sboUDF.Items.Item("U_CALLAZA_TYPD").DisplayDesc = false;
            sboUDF.Items.Item("U_CALLAZA_CLST").DisplayDesc = false;
            sboUDF.Items.Item("U_CALLAZA_DO").DisplayDesc = false;
            sboUDF.Items.Item("U_CALLAZA_DP").DisplayDesc = false;
            sboUDF.Items.Item("U_CALLAZA_DOPR").DisplayDesc = false;
            sboUDF.Items.Item("U_CALLAZA_TD").DisplayDesc = false;
          }
          else if (pVal.FormTypeEx == "-134")
          {
            // Panel "-134" gets the same treatment for its four partner combos; it has no TYPD or
            // TD items.
            Form sboUDF = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

            sboUDF.Items.Item("U_CALLAZA_CLST").DisplayDesc = false;
            sboUDF.Items.Item("U_CALLAZA_DO").DisplayDesc = false;
            sboUDF.Items.Item("U_CALLAZA_DP").DisplayDesc = false;
            sboUDF.Items.Item("U_CALLAZA_DOPR").DisplayDesc = false;
          }
          else if (pVal.FormTypeEx == "-150")
          {
            // Caching the panel on load lets the ITEM_PRESSED check on form "150" run before the
            // panel is ever activated.
            callaza_i_sboForm150UDF = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_KPOV").DisplayDesc = false;
            callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_REG").DisplayDesc = false;
            callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_MJ").DisplayDesc = false;
            callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_SZ").DisplayDesc = false;

            // Clears any pending material picker request; the PICKER_CLICKED handler sets it again
            // when a non-empty code is picked.
            CALLAZA_p_AddOn.p_PickerParamMAT["Init"]  = "";
            CALLAZA_p_AddOn.p_PickerParamMAT["Form"]  = "";
            CALLAZA_p_AddOn.p_PickerParamMAT["Value"] = "";
          }
          else if (pVal.FormTypeEx == "-1473000075")
          {
            _sboForm1473000075UDF = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            _sboForm1473000075UDF.Items.Item("U_CALLAZA_KPOV").DisplayDesc = false;
            _sboForm1473000075UDF.Items.Item("U_CALLAZA_REG").DisplayDesc = false;
            _sboForm1473000075UDF.Items.Item("U_CALLAZA_MJ").DisplayDesc = false;
            _sboForm1473000075UDF.Items.Item("U_CALLAZA_SZ").DisplayDesc = false;

            CALLAZA_p_AddOn.p_PickerParamMAT["Init"]  = "";
            CALLAZA_p_AddOn.p_PickerParamMAT["Form"]  = "";
            CALLAZA_p_AddOn.p_PickerParamMAT["Value"] = "";
          }
          else if (pVal.FormTypeEx == "866")
          {
            // Applies pending rate parameters when the form was opened from one of the add-on's
            // own forms; see CALLAZA_m_HandleForm866.
            CALLAZA_m_HandleForm866(pVal);
          }
          else if (pVal.FormTypeEx == CALLAZA_p_AddOn.CALLAZA_p_FormTypeUDT_IOCS)
          {
            // The requested form type is cleared before handling, so only the first load of that
            // type after the request is adjusted.
            CALLAZA_p_AddOn.CALLAZA_p_FormTypeUDT_IOCS = "";
            CALLAZA_m_HandleFormUDT_IOCS(pVal);
          }
          else if (CALLAZA_p_AddOn.p_PickerParamPOL["Init"].ToString() == "IS_KOD_POL")
          {
            // The Init marker is consumed here, so only the next form load that no earlier branch
            // matched receives the pending value.
            CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "";
            m_HandleFormPickerSet("IS_KOD_POL", ref pVal);
          }
          else if (CALLAZA_p_AddOn.p_PickerParamDOC["Init"].ToString() == "IS_KOD_DOC")
          {
            CALLAZA_p_AddOn.p_PickerParamDOC["Init"] = "";
            m_HandleFormPickerSet("IS_KOD_DOC", ref pVal);
          }
          else if (CALLAZA_p_AddOn.p_PickerParamMAT["Init"].ToString() == "IS_KOD_MAT")
          {
            CALLAZA_p_AddOn.p_PickerParamMAT["Init"] = "";
            m_HandleFormPickerSet("IS_KOD_MAT", ref pVal);
          }
        }
      }
      catch 
      { }

      // The base handler is always called, even after an exception was swallowed.
      base.CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Refreshes the cached document form, its UDF panel and its row matrix whenever a document
    /// form gains focus, in any mode. The other handlers work only on these cached
    /// references.
    /// </summary>
    protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        if (CALLAZA_m_EnabledAction(false))
        {
          // Activating one of the optional forms re-syncs the list entries, so a setting change
          // also applies when a form is only reactivated.
          if (pVal.FormTypeEx == "60091" || pVal.FormTypeEx == "60092")
          {
            m_RFH();
          }

          if (callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx))
          {
            // Each activation overwrites the cache, so later handlers operate on the document form
            // that was activated last.
            callaza_i_sboFormDoc = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

            // An empty UDFFormUID means the side panel is not open. The cached panel then becomes
            // null, and the handlers that use it either skip it or use the event's own form.
            if (callaza_i_sboFormDoc.UDFFormUID != "")
            {
              callaza_i_sboFormDocUDF = CALLAZA_p_SboApplication.Forms.Item(callaza_i_sboFormDoc.UDFFormUID);
              callaza_i_sboFormDocUDF.Items.Item("U_CALLAZA_TYPD").DisplayDesc = false;
              callaza_i_sboFormDocUDF.Items.Item("U_CALLAZA_CLST").DisplayDesc = false;
              callaza_i_sboFormDocUDF.Items.Item("U_CALLAZA_DO").DisplayDesc = false;
              callaza_i_sboFormDocUDF.Items.Item("U_CALLAZA_DP").DisplayDesc = false;
              callaza_i_sboFormDocUDF.Items.Item("U_CALLAZA_DOPR").DisplayDesc = false;
              callaza_i_sboFormDocUDF.Items.Item("U_CALLAZA_TD").DisplayDesc = false;
            }
            else
            {
              callaza_i_sboFormDocUDF = null;
            }

            // The four row combos also show stored values instead of descriptions.
            callaza_i_sboMatrix38 = (Matrix)callaza_i_sboFormDoc.Items.Item("38").Specific;
            callaza_i_sboMatrix38.Columns.Item("U_CALLAZA_KPOV").DisplayDesc = false;
            callaza_i_sboMatrix38.Columns.Item("U_CALLAZA_REG").DisplayDesc = false;
            callaza_i_sboMatrix38.Columns.Item("U_CALLAZA_MJ").DisplayDesc = false;
            callaza_i_sboMatrix38.Columns.Item("U_CALLAZA_SZ").DisplayDesc = false;

            // One-shot: the flag is cleared before the click on item "4", so the click happens
            // once. It moves focus to that item, so leaving the item later reaches the item "4"
            // branch of the LOST_FOCUS handler.
            if (_bCopyFrom)
            {
              _bCopyFrom = false;
              callaza_i_sboFormDoc.Items.Item("4").Click(BoCellClickType.ct_Regular);
            }
          }
          else if (pVal.FormTypeEx == "-150")
          {
            callaza_i_sboForm150UDF = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
          }
          else if (pVal.FormTypeEx == "-1473000075")
          {
            _sboForm1473000075UDF = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
          }
        }
      }
      catch 
      { }

      base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Runs after a document is loaded from the database and recomputes both flags and the cached
    /// validation date from the loaded data.
    /// </summary>
    protected override void CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
    {
      try
      {
        if (CALLAZA_m_EnabledAction(false))
        {
          if (callaza_i_alFormsToOperate.Contains(BusinessObjectInfo.FormTypeEx))
          {
            // OBCHODNY PARTNER
            string callaza_lc_sCLST = "";
            callaza_i_bIntrastatDoklad = CALLAZA_m_IntrastatDoklad(ref callaza_lc_sCLST);
            // Unlike the LOST_FOCUS and VALIDATE handlers, this test does not include add mode: a
            // loaded document keeps the flag only on form types "142", "149" and "139".
            callaza_i_bIntrastatDokladMod = (callaza_i_bIntrastatDoklad && (BusinessObjectInfo.FormTypeEx == "142" || BusinessObjectInfo.FormTypeEx == "149" || BusinessObjectInfo.FormTypeEx == "139"));

            if (callaza_i_bIntrastatDokladMod)
            {
              // The stored date is read through the hidden edit "CALLAZA_EDATF", which
              // CALLAZA_m_CreateUDFRefItems binds to U_CALLAZA_DATF.
              string callaza_lc_sValue = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(BusinessObjectInfo.FormUID, "CALLAZA_EDATF")).ToString();
              if (callaza_lc_sValue != "")
              {
                callaza_i_sValidationDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_lc_sValue, callaza_a_sboCompany: CALLAZA_p_SboCompany);
              }
              else
              {
                // An empty stored date resets the cache to "00000000", so a date from a previously
                // loaded document is not reused.
                callaza_i_sValidationDate = "00000000";
              }
            }
            else
            {
              callaza_i_sValidationDate = "00000000";
            }
          }
        }
      }
      catch
      { }
      base.CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref BusinessObjectInfo, out BubbleEvent);
    }

    /// <summary>
    /// Reacts to focus leaving a field. Matrix "38" cells refresh rows. Partner fields "4" and "54"
    /// refresh the flags, and in add mode also the header and rows. Field U_CALLAZA_KOD on the two
    /// item panels fills the unit.
    /// </summary>
    protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        if (CALLAZA_m_EnabledAction(false))
        {
          if (callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx))
          {
            if (callaza_i_bIntrastatDokladMod && pVal.ItemUID == "38") //Items
            {
              // Row work runs only while column U_CALLAZA_INTR is both editable and visible; see
              // CALLAZA_m_GetMatrix38ItemEditable.
              if (CALLAZA_m_GetMatrix38ItemEditable("U_CALLAZA_INTR"))
              {
                string callaza_lc_sCLST = "";
                // Called only to refresh the partner's U_CALLAZA_CLST into callaza_lc_sCLST; the
                // flag it returns is not stored here.
                CALLAZA_m_IntrastatDoklad(ref callaza_lc_sCLST);

                string callaza_lc_sINTR = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_INTR", pVal.Row);

                // Columns "1", "3", "4" and "2" start a pass over all rows that fills rows whose
                // U_CALLAZA_INTR is still empty. Columns "11", "12" and "213" only recompute the
                // weights of the edited row, and only when that row is marked "I".
                switch (pVal.ColUID)
                {
                  case "1":
                    {
                      CALLAZA_m_HandleMatrix38Rows(true, callaza_lc_sCLST);
                      break;
                    }
                  case "3":
                    {
                      CALLAZA_m_HandleMatrix38Rows(true, callaza_lc_sCLST);
                      break;
                    }
                  case "4":
                    {
                      CALLAZA_m_HandleMatrix38Rows(true, callaza_lc_sCLST);
                      break;
                    }
                  case "2":
                    {
                      CALLAZA_m_HandleMatrix38Rows(true, callaza_lc_sCLST);
                      break;
                    }
                  case "11":
                    {
                      CALLAZA_m_HandleMatrix38Row(pVal.Row, callaza_lc_sCLST);
                      break;
                    }
                  case "12":
                    {
                      CALLAZA_m_HandleMatrix38Row(pVal.Row, callaza_lc_sCLST);
                      break;
                    }
                  case "213":
                    {
                      CALLAZA_m_HandleMatrix38Row(pVal.Row, callaza_lc_sCLST);
                      break;
                    }
                  default:
                    {
                      //Nothing
                      break;
                    }
                }
              }
            }
            else if ((pVal.ItemUID == "4" || pVal.ItemUID == "54") && callaza_i_sboFormDoc != null) //Business Partner
            {
              // This branch requires a cached document form, because CALLAZA_m_IntrastatDoklad
              // reads that form's "OCRD" data source.
              string callaza_lc_sCLST = "";
              callaza_i_bIntrastatDoklad = CALLAZA_m_IntrastatDoklad(ref callaza_lc_sCLST);
              // Add mode alone is enough here: a new document with a foreign partner enables
              // filling on every listed form type.
              callaza_i_bIntrastatDokladMod = (callaza_i_bIntrastatDoklad && (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE || (pVal.FormTypeEx == "142" || pVal.FormTypeEx == "149" || pVal.FormTypeEx == "139")));

              // Outside add mode, leaving the partner field only updates the two flags.
              if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
              {
                // The header is written first, with the partner's UDF values and the validation
                // date. The empty rows are then filled in the mode that keeps values the user
                // entered.
                CALLAZA_m_SetItemsHead(callaza_lc_sCLST);

                if (callaza_i_bIntrastatDokladMod)
                {
                  CALLAZA_m_HandleMatrix38Rows(false, callaza_lc_sCLST);
                }
              }
            }
          }
          else if (pVal.FormTypeEx == "-150" && pVal.ItemUID == "U_CALLAZA_KOD")
          {
            // The panel is re-read from the event, because focus may leave the field on a panel
            // other than the cached one.
            callaza_i_sboForm150UDF = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            CALLAZA_m_HandleCS150(pVal);
          }
          else if (pVal.FormTypeEx == "-1473000075" && pVal.ItemUID == "U_CALLAZA_KOD")
          {
            _sboForm1473000075UDF = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            m_HandleCS1473000075(pVal);
          }
        }
      }
      catch 
      { }

      base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Runs before a field's picker opens and only records what the picker was opened from; the
    /// FORM_LOAD picker branches handle the picker form itself. This handler skips the
    /// CALLAZA_m_EnabledAction gate.
    /// </summary>
    protected override void CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // For a document row, the hashtable keeps the source form, matrix, row and target columns,
        // so m_HandleFormPickerGet can later write the chosen code and unit back into the same
        // row.
        if (pVal.ItemUID == "38" && pVal.ColUID == "U_CALLAZA_KOD") //Items
        {
          string callaza_lc_sItem = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID), pVal.ItemUID, pVal.ColUID, pVal.Row).ToString();
          // An empty cell leaves the request as it is, so no picker value is handed on.
          if (callaza_lc_sItem != "")
          {
						CALLAZA_p_AddOn.p_PickerParamDOC["Init"]       = "IS_KOD_DOC";
						CALLAZA_p_AddOn.p_PickerParamDOC["Form"]       = pVal.FormUID;
						CALLAZA_p_AddOn.p_PickerParamDOC["Value"]      = callaza_lc_sItem;
						CALLAZA_p_AddOn.p_PickerParamDOC["Mtx"]        = pVal.ItemUID;
						CALLAZA_p_AddOn.p_PickerParamDOC["ColKOD"]     = "U_CALLAZA_KOD";
						CALLAZA_p_AddOn.p_PickerParamDOC["ColMJ"]      = "U_CALLAZA_MJ";
						CALLAZA_p_AddOn.p_PickerParamDOC["ColPOPIS"]   = "";
						CALLAZA_p_AddOn.p_PickerParamDOC["ValuePOPIS"] = "";
						CALLAZA_p_AddOn.p_PickerParamDOC["Row"]        = pVal.Row;
          }
        }
        else if (pVal.FormTypeEx == "-150" && pVal.ItemUID == "U_CALLAZA_KOD")
        {
          string callaza_lc_sItem = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID), pVal.ItemUID)).ToString();
          if (callaza_lc_sItem != "")
          {
            // Material requests carry only the form and the value; no write-back target is stored
            // for them.
            CALLAZA_p_AddOn.p_PickerParamMAT["Init"] = "IS_KOD_MAT";
            CALLAZA_p_AddOn.p_PickerParamMAT["Form"] = pVal.FormUID;
            CALLAZA_p_AddOn.p_PickerParamMAT["Value"] = callaza_lc_sItem;
          }
        }
        else if (pVal.FormTypeEx == "-1473000075" && pVal.ItemUID == "U_CALLAZA_KOD")
        {
          string callaza_lc_sItem = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID), pVal.ItemUID)).ToString();
          if (callaza_lc_sItem != "")
          {
            CALLAZA_p_AddOn.p_PickerParamMAT["Init"] = "IS_KOD_MAT";
            CALLAZA_p_AddOn.p_PickerParamMAT["Form"] = pVal.FormUID;
            CALLAZA_p_AddOn.p_PickerParamMAT["Value"] = callaza_lc_sItem;
          }
        }
      }
      catch (Exception ex)
      {
        string callaza_lc_sException = ex.Message;
      }

      base.CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Keeps U_CALLAZA_DATF and the cached validation date in step with the selected TYPD, taken
    /// either from the UDF panel combo or from the hidden "CALLAZA_CTYPD" combo on the document. It
    /// also re-triggers the partner refresh when combo "10000329" selects a listed object type.
    /// </summary>
    protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        if (CALLAZA_m_EnabledAction(false))
        {
          if (callaza_i_alFormsToOperateUDF.Contains(pVal.FormTypeEx))
          {
            if (pVal.ItemUID == "U_CALLAZA_TYPD")
            {
              string callaza_lc_sValue = "";
              if (callaza_i_sboFormDocUDF != null)
              {
                callaza_lc_sValue = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDocUDF, pVal.ItemUID).ToString();
              }
              else
              {
                callaza_lc_sValue = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(pVal.FormUID, pVal.ItemUID)).ToString();
              }

              string callaza_lc_sValidationDate = "";
              // Each TYPD value picks a date item on the cached document: "P" uses "10", "V" "12",
              // "T" "46" and "D" "1000". This is the same type order as the DocDate, DocDueDate,
              // TaxDate and VatDate fields in CALLAZA_m_SetItemsHead. "", "-" and any other value
              // leave the date empty.
              switch (callaza_lc_sValue)
              {
                case "P":
                  {
                    callaza_lc_sValidationDate = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDoc, "10").ToString();
                    break;
                  }
                case "V":
                  {
                    callaza_lc_sValidationDate = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDoc, "12").ToString();
                    break;
                  }
                case "T":
                  {
                    callaza_lc_sValidationDate = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDoc, "46").ToString();
                    break;
                  }
                case "D":
                  {
                    callaza_lc_sValidationDate = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDoc, "1000").ToString();
                    break;
                  }
                case "":
                  {
                    callaza_lc_sValidationDate = "";
                    break;
                  }
                case "-":
                  {
                    callaza_lc_sValidationDate = "";
                    break;
                  }
                default:
                  {
                    //nemoze sa nic stat
                    break;
                  }
              }

              // The date goes to the panel when it is open, otherwise to the form that raised the
              // event.
              if (callaza_i_sboFormDocUDF != null)
              {
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDocUDF, "U_CALLAZA_DATF", callaza_lc_sValidationDate);
              }
              else
              {
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(pVal.FormUID, "U_CALLAZA_DATF", callaza_lc_sValidationDate);
              }

              // Example: selecting "-" writes "" into U_CALLAZA_DATF and sets the cached date to
              // "00000000".
              if (callaza_lc_sValidationDate != "")
              {
                callaza_i_sValidationDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_lc_sValidationDate, callaza_a_sboCompany: CALLAZA_p_SboCompany);
              }
              else
              {
                callaza_i_sValidationDate = "00000000";
              }
            }
          }

          if (callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx))
          {
            if (pVal.ItemUID == "CALLAZA_CTYPD")
            {
              string callaza_lc_sValue = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDoc, pVal.ItemUID)).ToString();

              string callaza_lc_sValidationDate = "";
              switch (callaza_lc_sValue)
              {
                case "P":
                  {
                    callaza_lc_sValidationDate = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDoc, "10").ToString();
                    break;
                  }
                case "V":
                  {
                    callaza_lc_sValidationDate = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDoc, "12").ToString();
                    break;
                  }
                case "T":
                  {
                    callaza_lc_sValidationDate = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDoc, "46").ToString();
                    break;
                  }
                case "D":
                  {
                    callaza_lc_sValidationDate = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDoc, "1000").ToString();
                    break;
                  }
                case "":
                  {
                    callaza_lc_sValidationDate = "";
                    break;
                  }
                case "-":
                  {
                    callaza_lc_sValidationDate = "";
                    break;
                  }
                default:
                  {
                    //nemoze sa nic stat
                    break;
                  }
              }

              // This path writes U_CALLAZA_DATF only through an open panel; with no panel, only
              // the cached date changes.
              if (callaza_i_sboFormDocUDF != null)
              {
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDocUDF, "U_CALLAZA_DATF", callaza_lc_sValidationDate);
              }

              if (callaza_lc_sValidationDate != "")
              {
                callaza_i_sValidationDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_lc_sValidationDate, callaza_a_sboCompany: CALLAZA_p_SboCompany);
              }
              else
              {
                callaza_i_sValidationDate = "00000000";
              }
            }
          }

          if (pVal.ItemUID == "10000329") //Document Type Adapter
          {
            // Either the value or the description of the chosen entry may hold the object type, so
            // both are compared with the list.
            ValidValue valValue = ((ComboBox)CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item(pVal.ItemUID).Specific).Selected;
            if (callaza_i_alFormsToOperateObjType.Contains(valValue.Description) || callaza_i_alFormsToOperateObjType.Contains(valValue.Value))
            {
              // Acts only when the combo sits on a form other than the cached document. Clicking
              // item "4" moves focus there, so a later focus loss reruns the partner branch for
              // the cached document.
              if (callaza_i_sboFormDoc != null && callaza_i_sboFormDoc.TypeEx != pVal.FormTypeEx && callaza_i_sboMatrix38 != null)
              {
                callaza_i_sboFormDoc.Items.Item("4").Click(BoCellClickType.ct_Regular);                
              }
            }
          }
        }
      }
      catch
      { }
      base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// When a partner field is validated in add mode, this recomputes the flags and fills empty
    /// rows without overwriting user entries. Unlike LOST_FOCUS, it does not rewrite the header.
    /// </summary>
    protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        if (CALLAZA_m_EnabledAction(false))
        {
          if (callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx))
          {
            if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
            {
              if (pVal.ItemUID == "4" || pVal.ItemUID == "54") //Business Partner
              {
                if (callaza_i_sboFormDoc != null)
                {
                  string callaza_lc_sCLST = "";
                  callaza_i_bIntrastatDoklad = CALLAZA_m_IntrastatDoklad(ref callaza_lc_sCLST);
                  // The enclosing test already requires add mode, so this reduces to
                  // callaza_i_bIntrastatDoklad.
                  callaza_i_bIntrastatDokladMod = (callaza_i_bIntrastatDoklad && (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE || (pVal.FormTypeEx == "142" || pVal.FormTypeEx == "149" || pVal.FormTypeEx == "139")));

                  if (callaza_i_bIntrastatDokladMod)
                  {
                    CALLAZA_m_HandleMatrix38Rows(false, callaza_lc_sCLST);
                  }
                }
              }
            }
          }
        }
      }
      catch
      { }
      base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Runs before a button press takes effect, and setting BubbleEvent to false cancels the press.
    /// On a listed document, pressing "1" runs the UDF check. On forms "150" and "1473000075" the
    /// codes are checked, but the press is never cancelled.
    /// </summary>
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      BubbleEvent = true;
      try
      {
        if (CALLAZA_m_EnabledAction(false))
        {
          if (callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx))
          {
            if (callaza_i_bIntrastatDokladMod && pVal.ItemUID == "1")
            {
              if (CALLAZA_m_GetMatrix38ItemEditable("U_CALLAZA_INTR"))
              {
                // A false result blocks the press, so the document stays open showing the messages
                // the check already displayed.
                if (CALLAZA_m_TestSpravnostiVyplneniaUDF() == false)
                {
                  BubbleEvent = false;
                }
              }
            }
          }
          else if (pVal.FormTypeEx == "150")
          {
            if (pVal.ItemUID == "1" && (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE || pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE) && callaza_i_sboForm150UDF != null)
            {
              CALLAZA_m_SuPlatneCiselniky150();
            }
          }
          else if (pVal.FormTypeEx == "1473000075")
          {
            if (pVal.ItemUID == "1" && (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE || pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE) && _sboForm1473000075UDF != null)
            {
              m_SuPlatneCiselniky1473000075();
            }
          }
          else if (pVal.FormTypeEx == "425")
          {
            // Records whether the current document had its flag set when "49" was pressed, so the
            // refresh click is done only for such documents.
            if (pVal.ItemUID == "49")
            {
              if (callaza_i_bIntrastatDokladMod)
              {
                _bCopyFrom = true;
              }
              else
              {
                _bCopyFrom = false;
              }
            }
          }
          else if(pVal.FormTypeEx == _sPickerFormPOL)
          {
            if (pVal.ItemUID == "1" || pVal.ItemUID == "2")
            {
              m_HandleFormPickerGet("IS_KOD_POL", ref pVal);
            }
          }
          else if (pVal.FormTypeEx == _sPickerFormDOC)
          {
            if (pVal.ItemUID == "1" || pVal.ItemUID == "2")
            {
              m_HandleFormPickerGet("IS_KOD_DOC", ref pVal);
            }
          }
        }
      }
      catch
      { }
    }

    /// <summary>
    /// A double click in an open picker form may choose a row; m_HandleFormPickerGet checks the
    /// item and the row.
    /// </summary>
    protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        if (CALLAZA_m_EnabledAction(false))
        {
          if (pVal.FormTypeEx == _sPickerFormPOL)
          {
            m_HandleFormPickerGet("IS_KOD_POL", ref pVal);
          }
          else if (pVal.FormTypeEx == _sPickerFormDOC)
          {
            m_HandleFormPickerGet("IS_KOD_DOC", ref pVal);
          }
        }
      }
      catch (Exception ex)
      {
        string callaza_lc_sException = ex.Message;
      }

      base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Drops cached references when their form closes, so later handlers do not touch a closed
    /// form. It also ends an open picker without a value.
    /// </summary>
    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        if (CALLAZA_m_EnabledAction(false))
        {
          switch (pVal.FormTypeEx)
          {
            case "-150":
              {
                callaza_i_sboForm150UDF = null;
                break;
              }
            case "-1473000075":
              {
                _sboForm1473000075UDF = null;
                break;
              }
          }

          if (callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx))
          {
            callaza_i_sboFormDoc = null;
            callaza_i_sboFormDocUDF = null;
            callaza_i_sboMatrix38 = null;
          }

          // Closing a picker form whose request is still open resets the shared picker hashtable.
          if (pVal.FormTypeEx == _sPickerFormPOL)
          {
            m_HandleFormPickerGet("IS_KOD_POL", ref pVal);
          }
          else if (pVal.FormTypeEx == _sPickerFormDOC)
          {
            m_HandleFormPickerGet("IS_KOD_DOC", ref pVal);
          }
        }
      }
      catch
      { }
      base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    #region PRIVATE PROCEDURES

    /// <summary>
    /// Returns true only when the add-on is active and its start-up checks passed. The message
    /// appears only for an active add-on that failed those checks, and only when requested; every
    /// call in this file passes false.
    /// </summary>
    private bool CALLAZA_m_EnabledAction(bool callaza_a_bMessageBox)
    {
      bool callaza_lc_bEnabled = false;

      try
      {
        if (CALLAZA_p_AddOn.CALLAZA_p_AddOnActive && CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK)
        {
          callaza_lc_bEnabled = true;
        }
        else if (CALLAZA_p_AddOn.CALLAZA_p_AddOnActive && !CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK)
        {
          if (callaza_a_bMessageBox)
          {
            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_EnabledAction_01");
            // "%par1%" in the language text is replaced by the main add-on's name.
            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName);
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
          }
        }
      }
      catch (Exception ex)
      { throw ex; }

      return callaza_lc_bEnabled;
    }

    /// <summary>
    /// Walks all rows of the cached matrix and fills those that have an item code in column "1" and
    /// an empty U_CALLAZA_INTR. Rows already marked keep their values.
    /// </summary>
    private void CALLAZA_m_HandleMatrix38Rows(bool a_bStandard, string a_sCLST) //True - Standard, False - Indiv
    {
      try
      {
        // BinarySearch is valid only while callaza_i_alFormsToOperate stays sorted. A form type
        // that is not found gives a negative index, and indexing with it throws, which the outer
        // handler shows as a message.
        int callaza_lc_iIndex = callaza_i_alFormsToOperate.BinarySearch(callaza_i_sboFormDoc.TypeEx);
        // The "N" or "P" entry for this form type chooses which pair of SQL templates the row
        // writers use.
        string callaza_lc_sNakupPredaj = callaza_i_alFormsToOperateNP[callaza_lc_iIndex].ToString();

        string callaza_lc_sItemCode = "";
        for (int callaza_lc_iRow = 1; callaza_lc_iRow <= callaza_i_sboMatrix38.RowCount; callaza_lc_iRow++)
        {
          // A failing row is skipped silently, so the remaining rows are still processed.
          try
          {
            callaza_lc_sItemCode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "1", callaza_lc_iRow);

            if (callaza_lc_sItemCode != "" && CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_INTR", callaza_lc_iRow) == "")
            {
              // Standard mode overwrites the row with the card values; the other mode fills only
              // empty cells.
              if (a_bStandard)
              {
                CALLAZA_m_SetItemsRow(callaza_lc_iRow, callaza_lc_sItemCode, callaza_lc_sNakupPredaj, a_sCLST);
              }
              else
              {
                CALLAZA_m_SetItemsRowI(callaza_lc_iRow, callaza_lc_sItemCode, callaza_lc_sNakupPredaj, true, a_sCLST);
              }
            }
          }
          catch
          { }
        }
      }
      catch (Exception ex)
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
      }
    }

    /// <summary>
    /// Single-row counterpart used when columns "11", "12" or "213" change. Only a row already
    /// marked "I" gets its weights recomputed; its other columns are left alone.
    /// </summary>
    private void CALLAZA_m_HandleMatrix38Row(int a_iRow, string a_sCLST)
    {
      try
      {
        int callaza_lc_iIndex = callaza_i_alFormsToOperate.BinarySearch(callaza_i_sboFormDoc.TypeEx);
        string callaza_lc_sNakupPredaj = callaza_i_alFormsToOperateNP[callaza_lc_iIndex].ToString();

        string callaza_lc_sItemCode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "1", a_iRow);

        if (callaza_lc_sItemCode != "" && CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_INTR", a_iRow) == "I")
        {
          CALLAZA_m_SetItemsRowI(a_iRow, callaza_lc_sItemCode, callaza_lc_sNakupPredaj, false, a_sCLST);
        }
      }
      catch (Exception ex)
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
      }
    }

    /// <summary>
    /// Recomputes both weight columns unconditionally from an item row the caller has already read.
    /// </summary>
    private void CALLAZA_m_HandleHmot(int callaza_a_iRow, DataRow a_drOITM)
    {
      try
      {
        CALLAZA_m_SetWeightItems(callaza_a_iRow, a_drOITM, true);
      }
      catch (Exception ex)
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
      }
    }

    /// <summary>
    /// Reads the item through the N or P weight template and recomputes the weights. Values the
    /// user entered on non-inventory items are kept, because a_bComputeAlways is false.
    /// </summary>
    private void CALLAZA_m_HandleHmot(int callaza_a_iRow, string callaza_a_sNakupPredaj) //ak je neupraveny hmot
    {
      System.Data.DataTable callaza_lc_dtbTemp = null;
      try
      {
        string callaza_lc_sItemCode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "1", callaza_a_iRow);

        string callaza_lc_sSQL;
        if (callaza_a_sNakupPredaj == "N")
        {
          callaza_lc_sSQL = callaza_i_sSelectOITMhmotN;
        }
        else
        {
          callaza_lc_sSQL = callaza_i_sSelectOITMhmotP;
        }
        // Single quotes are doubled so the item code stays inside its quoted literal in the
        // template.
        callaza_lc_sSQL = callaza_lc_sSQL.Replace("callaza_parameter1", callaza_lc_sItemCode.Replace("'", "''"));
        callaza_lc_dtbTemp = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lc_sSQL);
        // If the query returns no row for the item, the weight columns stay unchanged.
        if (callaza_lc_dtbTemp.Rows.Count > 0)
        {
          CALLAZA_m_SetWeightItems(callaza_a_iRow, callaza_lc_dtbTemp.Rows[0], false);
        }
      }
      catch (Exception ex)
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
      }
      finally
      {
        if (callaza_lc_dtbTemp != null)
        {
          callaza_lc_dtbTemp.Dispose();
          callaza_lc_dtbTemp = null;
        }
      }
    }

    /// <summary>
    /// When the unit field is enabled, looks up the unit for the code in U_CALLAZA_KOD and writes
    /// it into U_CALLAZA_MJ. The CZ template is used when CALLAZA_p_CLCReq is "CZ", and the SK
    /// template for any other value.
    /// </summary>
    private void CALLAZA_m_HandleCS150(ItemEvent pVal)
    {
      bool callaza_lc_bModeChanged = false;

      try
      {
        if (callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_MJ").Enabled)
        {
          string callaza_lc_sMJKod = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboForm150UDF, pVal.ItemUID)).ToString();

          string callaza_lc_sSQL;
          if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
          {
            callaza_lc_sSQL = callaza_i_sSelectIOCSmjCZ;
          }
          else
          {
            callaza_lc_sSQL = callaza_i_sSelectIOCSmjSK;
          }

          callaza_lc_sSQL = callaza_lc_sSQL.Replace("callaza_parameter1", callaza_lc_sMJKod.Replace("'", "''"));
          // An empty result means no unit was found, and the field is left as it is.
          string callaza_lc_sMJValue = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_lc_sSQL);

          if (callaza_lc_sMJValue != "")
          {
            // The flag is set right after freezing, so the finally block can unfreeze the panel if
            // the write throws.
            callaza_i_sboForm150UDF.Freeze(true);
            callaza_lc_bModeChanged = true;
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboForm150UDF, "U_CALLAZA_MJ", callaza_lc_sMJValue);
            callaza_i_sboForm150UDF.Freeze(false);
            callaza_i_sboForm150UDF.Update();
          }
        }
      }
      catch (Exception ex)
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
      }
      finally
      {
        if (callaza_lc_bModeChanged)
        {
          callaza_i_sboForm150UDF.Freeze(false);
        }
      }
    }

    /// <summary>
    /// The same unit fill-in as CALLAZA_m_HandleCS150, for form 1473000075.
    /// </summary>
    private void m_HandleCS1473000075(ItemEvent pVal)
    {
      bool callaza_lc_bModeChanged = false;

      try
      {
        if (_sboForm1473000075UDF.Items.Item("U_CALLAZA_MJ").Enabled)
        {
          string callaza_lc_sMJKod = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(_sboForm1473000075UDF, pVal.ItemUID)).ToString();

          string callaza_lc_sSQL;
          if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
          {
            callaza_lc_sSQL = callaza_i_sSelectIOCSmjCZ;
          }
          else
          {
            callaza_lc_sSQL = callaza_i_sSelectIOCSmjSK;
          }

          callaza_lc_sSQL = callaza_lc_sSQL.Replace("callaza_parameter1", callaza_lc_sMJKod.Replace("'", "''"));
          string callaza_lc_sMJValue = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_lc_sSQL);

          if (callaza_lc_sMJValue != "")
          {
            _sboForm1473000075UDF.Freeze(true);
            callaza_lc_bModeChanged = true;
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(_sboForm1473000075UDF, "U_CALLAZA_MJ", callaza_lc_sMJValue);
            _sboForm1473000075UDF.Freeze(false);
            _sboForm1473000075UDF.Update();
          }
        }
      }
      catch (Exception ex)
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
      }
      finally
      {
        if (callaza_lc_bModeChanged)
        {
          _sboForm1473000075UDF.Freeze(false);
        }
      }
    }

    /// <summary>
    /// Adjusts the code table form the add-on asked to open: it shortens the title, rearranges the
    /// buttons, disables matrix "3" and hides several of its columns.
    /// </summary>
    private void CALLAZA_m_HandleFormUDT_IOCS(ItemEvent pVal)
    {
      try
      {
        Form sbo_lc_callazaFormUDT_IOCS = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

        if (!sbo_lc_callazaFormUDT_IOCS.Selected)
        {
          sbo_lc_callazaFormUDT_IOCS.Select();
        }

        //Change Title
        string callaza_lc_sOldTitle = sbo_lc_callazaFormUDT_IOCS.Title;
        // Example: a title "X_Name" becomes "Name"; a title without "_" is kept unchanged.
        int callaza_lc_iIndex = callaza_lc_sOldTitle.IndexOf("_");
        if (callaza_lc_iIndex >= 0)
        {
          sbo_lc_callazaFormUDT_IOCS.Title = callaza_lc_sOldTitle.Substring(callaza_lc_iIndex + 1);
        }

        //"Ok", "Cancel"
        sbo_lc_callazaFormUDT_IOCS.Items.Item("2").Left = sbo_lc_callazaFormUDT_IOCS.Items.Item("1").Left;
        Item sbo_lc_Item;
        // Button "2" has just taken the left position of "1". The new 1x1 edit, placed far to the
        // right, receives the click, so focus sits on it and not on the matrix that is disabled
        // below.
        sbo_lc_Item = sbo_lc_callazaFormUDT_IOCS.Items.Add("CALLAZA_EIOCS", BoFormItemTypes.it_EDIT);
        sbo_lc_Item.Top = 0;
        sbo_lc_Item.Left = 2000;
        sbo_lc_Item.Width = 1;
        sbo_lc_Item.Height = 1;
        sbo_lc_callazaFormUDT_IOCS.Items.Item("CALLAZA_EIOCS").Click();

        //Matrix a jej stlpce
        sbo_lc_callazaFormUDT_IOCS.Items.Item("3").Enabled = false; //Matrix1
        Matrix sbo_lc_Matrix1 = (Matrix)sbo_lc_callazaFormUDT_IOCS.Items.Item("3").Specific;
        sbo_lc_Matrix1.Columns.Item("U_CALLAZA_OCS").Visible = false;
        sbo_lc_Matrix1.Columns.Item("U_CALLAZA_PL").Visible = false;
        sbo_lc_Matrix1.Columns.Item("U_CALLAZA_INDT").Visible = false;
        sbo_lc_Matrix1.Columns.Item("U_CALLAZA_IM").Visible = false;
        sbo_lc_Matrix1.Columns.Item("U_CALLAZA_EX").Visible = false;
        sbo_lc_Matrix1.Columns.Item("U_CALLAZA_PNMC").Visible = false;
        sbo_lc_Matrix1.Columns.Item("U_CALLAZA_PPL").Visible = false;

        sbo_lc_Matrix1.Columns.Item("2").Visible = false;
        sbo_lc_Matrix1.Columns.Item("Code").Visible = false;
        sbo_lc_Matrix1.Columns.Item("Name").Visible = false;
      }
      catch (Exception ex)
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
      }
    }

    /// <summary>
    /// Save check for the document. When at least one row is marked "I", it recomputes the weights
    /// of marked rows that have "O" in column "40". It then derives the validation date from the
    /// header field that TYPD selects and writes the date to CALLAZA_EDATF if it changed. A missing
    /// TYPD or a missing date fails the check with a message. While the result is still true,
    /// CALLAZA_m_SuPlatneCiselniky then validates the codes, even when no row is marked.
    /// </summary>
    private bool CALLAZA_m_TestSpravnostiVyplneniaUDF()
    {
      bool callaza_lc_bTest = true;
      string callaza_lc_sUDFDate = "";
      string callaza_lc_sBPPostingDate = "";
      string callaza_lc_sBPPostingDateField = "";
      string callaza_lc_sValidationDate = "";

      bool callaza_lc_bIOCSNotEmpty = false;

      try
      {
        // This first pass only looks for a row marked "I"; without one, the form is not frozen and
        // the date part is skipped.
        int callaza_lc_Rows = callaza_i_sboMatrix38.RowCount;
        for (int callaza_lc_iRow = 1; callaza_lc_iRow <= callaza_lc_Rows; callaza_lc_iRow++)
        {
          if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_INTR", callaza_lc_iRow) == "I")
          {
            callaza_lc_bIOCSNotEmpty = true;
            break;
          }
        }

        if (callaza_lc_bIOCSNotEmpty)
        {
          callaza_i_sboFormDoc.Freeze(true);

          int callaza_lc_PaneLevel = callaza_i_sboFormDoc.PaneLevel;
          if (callaza_lc_PaneLevel != 1)
          {
            //Ak ho nenastavim na prvy tab, tak sa v niektorych situaciach v SAP (Copy to..., Ponuka->zakazka...) obcas nenastavi datum validacie
            callaza_i_sboFormDoc.PaneLevel = 1;
          }

          // The index of the form type selects the "N" or "P" entry, as in
          // CALLAZA_m_HandleMatrix38Rows.
          string callaza_lc_sNakupPredaj = callaza_i_alFormsToOperateNP[callaza_i_alFormsToOperate.BinarySearch(callaza_i_sboFormDoc.TypeEx)].ToString();

          callaza_lc_Rows = callaza_i_sboMatrix38.RowCount;
          for (int callaza_lc_iRow = 1; callaza_lc_iRow <= callaza_lc_Rows; callaza_lc_iRow++)
          {
            // Only rows that have "O" in column "40" and are marked "I" get their weights
            // recomputed.
            if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "40", callaza_lc_iRow) == "O")
            {
              if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_INTR", callaza_lc_iRow) == "I")
              {
                CALLAZA_m_HandleHmot(callaza_lc_iRow, callaza_lc_sNakupPredaj);
              }
            }
          }

          // The user's tab is restored after the rows are processed.
          if (callaza_lc_PaneLevel != 1)
          {
            callaza_i_sboFormDoc.PaneLevel = callaza_lc_PaneLevel;
          }

          DBDataSource callaza_lc_dbdTemp = callaza_i_sboFormDoc.DataSources.DBDataSources.Item(0);
          callaza_lc_sUDFDate             = callaza_lc_dbdTemp.GetValue("U_CALLAZA_DATF", 0).Trim();
          string sTypDokladu          = callaza_lc_dbdTemp.GetValue("U_CALLAZA_TYPD", 0).Trim();

          // An empty TYPD on the document falls back to the business default.
          if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sTypDokladu))
          {
            sTypDokladu = CALLAZA_p_Bussiness.CALLAZA_p_TYPD;
          }

          if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(sTypDokladu))
          {
            // Maps TYPD to the header field that holds its date. A value other than "P", "V", "T"
            // or "D" leaves the field name empty.
            switch (sTypDokladu)
            {
              case "P":
                {
                  callaza_lc_sBPPostingDateField = "DocDate";  //datum zauctovania, pozadovany dodavatel (nepouzivam DeliveryDate atribut)
                  break;
                }
              case "V":
                {
                  callaza_lc_sBPPostingDateField = "DocDueDate"; //datum splatnosti
                  break;
                }
              case "T":
                {
                  callaza_lc_sBPPostingDateField = "TaxDate";  //datum dokladu
                  break;
                }
              case "D":
                {
                  callaza_lc_sBPPostingDateField = "VatDate";  //datum dane
                  break;
                }
            }

            callaza_lc_sBPPostingDate = callaza_lc_dbdTemp.GetValue(callaza_lc_sBPPostingDateField, 0).Trim();

            // Both branches yield the partner's date: if it differs from the stored date it
            // replaces it, and if they are equal nothing changes. Example: with TYPD "P", an empty
            // stored date and DocDate set, the DocDate value becomes the validation date and is
            // written back below.
            if (callaza_lc_sBPPostingDate != "")
            {
              if (callaza_lc_sUDFDate != callaza_lc_sBPPostingDate)
              {
                callaza_lc_sValidationDate = callaza_lc_sBPPostingDate;
              }
              else
              {
                callaza_lc_sValidationDate = callaza_lc_sUDFDate;
              }
            }
            else
            {
              callaza_lc_bTest = false;
              callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestSpravnostiVyplneniaUDF_01");
              CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
          }
          else
          {
            callaza_lc_bTest = false;
            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestSpravnostiVyplneniaUDF_02");
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
          }

          // The date is written only when it differs from the stored one, converted back to SAP
          // form through the hidden edit.
          if (callaza_lc_bTest && !CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sValidationDate) && callaza_lc_sUDFDate != callaza_lc_sValidationDate)
          {
            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_EDATF", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_lc_sValidationDate));

            if (callaza_i_sboFormDocUDF != null)
            {
              callaza_i_sboFormDocUDF.Update();
            }
          }
        }
      }
      catch (Exception ex)
      { throw ex; }
      finally
      {
        // Unfreezes only when the form was frozen above, so a document without marked rows is not
        // touched.
        if (callaza_lc_bIOCSNotEmpty)
        {
          callaza_i_sboFormDoc.Freeze(false);
          callaza_i_sboFormDoc.Update();
        }
      }

      // Code validity is checked only after the date part has passed.
      if (callaza_lc_bTest)
      {
        callaza_lc_bTest = CALLAZA_m_SuPlatneCiselniky();
      }

      return callaza_lc_bTest;
    }

    /// <summary>
    /// Writes the header UDF values through the hidden bound controls. For a flagged document, DO,
    /// DP and DOPR come from the partner, falling back to the business defaults and then to "-";
    /// TYPD is the business default, and the validation date comes from the matching header field.
    /// Otherwise "-" is written everywhere and the date is cleared. The method reads
    /// callaza_i_bIntrastatDoklad, so the caller must set it first.
    /// </summary>
    private void CALLAZA_m_SetItemsHead(string callaza_a_sCLST)
    {
      try
      {
        if (callaza_i_sboFormDocUDF != null)
        {
          callaza_i_sboFormDocUDF.Freeze(true);
        }

        DBDataSource callaza_lc_DBDHead = null;

        if (callaza_i_bIntrastatDoklad)
        {
          //Definicia p.preprav.prost.
          string callaza_lc_sTYPD = CALLAZA_p_Bussiness.CALLAZA_p_TYPD;

          //dopravny spravca
          callaza_lc_DBDHead = callaza_i_sboFormDoc.DataSources.DBDataSources.Item("OCRD");

          string callaza_lc_sDO = callaza_lc_DBDHead.GetValue("U_CALLAZA_DO", 0).Trim();
          if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sDO))
          {
            callaza_lc_sDO = CALLAZA_p_Bussiness.p_DO;
          }
          // Example: an empty partner DO combined with an empty p_DO default gives "-".
          if (callaza_lc_sDO == "")
          {
            callaza_lc_sDO = "-";
          }

          //dopravca
          string callaza_lc_sDP = callaza_lc_DBDHead.GetValue("U_CALLAZA_DP", 0).Trim();
          if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sDP))
          {
            callaza_lc_sDP = CALLAZA_p_Bussiness.p_DP;
          }
          if (callaza_lc_sDP == "")
          {
            callaza_lc_sDP = "-";
          }

          //doprava pre pokus a aj predavacieho
          string callaza_lc_sDOPR = callaza_lc_DBDHead.GetValue("U_CALLAZA_DOPR", 0).Trim();
          if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sDOPR))
          {
            callaza_lc_sDOPR = CALLAZA_p_Bussiness.p_DOPR;
          }
          if (callaza_lc_sDOPR == "")
          {
            callaza_lc_sDOPR = "-";
          }


          //Datum vypoctu
          callaza_lc_DBDHead = callaza_i_sboFormDoc.DataSources.DBDataSources.Item(0);
          // This switch mirrors the TYPD switch in CALLAZA_m_TestSpravnostiVyplneniaUDF, except
          // that "" and "-" give an empty date here.
          string callaza_lc_sValidationDate = "";
          switch (callaza_lc_sTYPD)
          {
            case "P":
              {
                callaza_lc_sValidationDate = callaza_lc_DBDHead.GetValue("DocDate", 0).Trim();
                break;
              }
            case "V":
              {
                callaza_lc_sValidationDate = callaza_lc_DBDHead.GetValue("DocDueDate", 0).Trim();
                break;
              }
            case "T":
              {
                callaza_lc_sValidationDate = callaza_lc_DBDHead.GetValue("TaxDate", 0).Trim();
                break;
              }
            case "D":
              {
                callaza_lc_sValidationDate = callaza_lc_DBDHead.GetValue("VatDate", 0).Trim();
                break;
              }
            case "":
              {
                callaza_lc_sValidationDate = "";
                break;
              }
            case "-":
              {
                callaza_lc_sValidationDate = "";
                break;
              }
            default:
              {
                //nemoze sa nic stat
                break;
              }
          }

          // a_sCLST is the partner's U_CALLAZA_CLST, which the caller read through
          // CALLAZA_m_IntrastatDoklad.
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_CCLST", callaza_a_sCLST);
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_CDO", callaza_lc_sDO);
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_CDP", callaza_lc_sDP);
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_CDOPR", callaza_lc_sDOPR);
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_CTYPD", callaza_lc_sTYPD);
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_EDATF", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_lc_sValidationDate));
        }
        else
        {
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_CCLST", "-");
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_CDO", "-");
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_CDP", "-");
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_CDOPR", "-");
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_CTYPD", "-");
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_EDATF", "");
        }
      }
      catch (Exception ex)
      { throw ex; }
      finally
      {
        // The panel is unfrozen and refreshed even after a failure; otherwise the freeze applied
        // in the try block would remain.
        if (callaza_i_sboFormDocUDF != null)
        {
          callaza_i_sboFormDocUDF.Freeze(false);
          callaza_i_sboFormDocUDF.Update();
        }
      }
    }

    /// <summary>
    /// Overwrites the row's statistics fields from the item card. Only items that pass
    /// CALLAZA_m_IntrastatPolozka are written. Rows for other items are left unchanged.
    /// </summary>
    private void CALLAZA_m_SetItemsRow(int callaza_a_iRow, string callaza_a_sItemCode, string callaza_a_sNakupPredaj, string a_sCLST)
    {
      try
      {
        string callaza_lc_sSQL;
        if (callaza_a_sNakupPredaj == "N")
        {
          callaza_lc_sSQL = callaza_i_sSelectOITMvaluesN;
        }
        else
        {
          callaza_lc_sSQL = callaza_i_sSelectOITMvaluesP;
        }
        // Same quoting rule as in CALLAZA_m_HandleHmot.
        callaza_lc_sSQL = callaza_lc_sSQL.Replace("callaza_parameter1", callaza_a_sItemCode.Replace("'", "''"));

        System.Data.DataTable callaza_lc_dtbTemp = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lc_sSQL);

        //Vypln udaje len ak su zaevidovane v Card
        if (callaza_lc_dtbTemp.Rows.Count > 0 && CALLAZA_m_IntrastatPolozka(callaza_lc_dtbTemp.Rows[0]))
        {
          string callaza_lc_sValue = callaza_lc_dtbTemp.Rows[0]["U_CALLAZA_KOD"].ToString();
          CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_KOD", callaza_a_iRow, callaza_lc_sValue);
          callaza_lc_sValue = callaza_lc_dtbTemp.Rows[0]["U_CALLAZA_MJ"].ToString();
          CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_MJ", callaza_a_iRow, callaza_lc_sValue);
          callaza_lc_sValue = callaza_lc_dtbTemp.Rows[0]["U_CALLAZA_KPOV"].ToString();
          // An empty card KPOV is replaced by the partner's U_CALLAZA_CLST when CALLAZA_p_KPCS is
          // "Y" and that value is not empty. Otherwise the card value is written, even when it is
          // empty.
          if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sValue) && CALLAZA_p_Bussiness.CALLAZA_p_KPCS == "Y" && !CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(a_sCLST))
          {
            callaza_lc_sValue = a_sCLST;
          }
          CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_KPOV", callaza_a_iRow, callaza_lc_sValue);
          callaza_lc_sValue = callaza_lc_dtbTemp.Rows[0]["U_CALLAZA_REG"].ToString();
          CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_REG", callaza_a_iRow, callaza_lc_sValue);
          // U_CALLAZA_SZ is written only when CALLAZA_p_CLCReq is "CZ".
          if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
          {
            callaza_lc_sValue = callaza_lc_dtbTemp.Rows[0]["U_CALLAZA_SZ"].ToString();
            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_SZ", callaza_a_iRow, callaza_lc_sValue);
          }

          if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_INTR", callaza_a_iRow) == "")
          {
            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_INTR", callaza_a_iRow, "I");
          }

          // Weights are recomputed from the same item row and overwrite any earlier values.
          CALLAZA_m_HandleHmot(callaza_a_iRow, callaza_lc_dtbTemp.Rows[0]);
        }
      }
      catch (Exception ex)
      { throw ex; }
    }

    /// <summary>
    /// Like CALLAZA_m_SetItemsRow, but it never overwrites a cell the user filled in. With
    /// a_bAllColumns false it only recomputes the weights.
    /// </summary>
    private void CALLAZA_m_SetItemsRowI(int callaza_a_iRow, string callaza_a_sItemCode, string callaza_a_sNakupPredaj, bool a_bAllColumns, string a_sCLST)
    {
      try
      {
        string callaza_lc_sSQL;
        if (callaza_a_sNakupPredaj == "N")
        {
          callaza_lc_sSQL = callaza_i_sSelectOITMvaluesN;
        }
        else
        {
          callaza_lc_sSQL = callaza_i_sSelectOITMvaluesP;
        }
        callaza_lc_sSQL = callaza_lc_sSQL.Replace("callaza_parameter1", callaza_a_sItemCode.Replace("'", "''"));
        System.Data.DataTable callaza_lc_dtbTemp = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lc_sSQL);

        //Najskor vypln udaje zo zaevidovane v Card aj ked INTR nie je zaskrtnute
        if (callaza_lc_dtbTemp.Rows.Count > 0 && CALLAZA_m_IntrastatPolozka(callaza_lc_dtbTemp.Rows[0]))
        {
          // With a_bAllColumns true, each column is filled only when its cell is empty. Example: a
          // U_CALLAZA_KOD typed by the user stays, while an empty U_CALLAZA_MJ takes the card
          // value.
          if (a_bAllColumns)
          {
            string callaza_lc_sValue;
            if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_KOD", callaza_a_iRow) == "")
            {
              callaza_lc_sValue = callaza_lc_dtbTemp.Rows[0]["U_CALLAZA_KOD"].ToString();
              CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_KOD", callaza_a_iRow, callaza_lc_sValue);
            }
            if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_MJ", callaza_a_iRow) == "")
            {
              callaza_lc_sValue = callaza_lc_dtbTemp.Rows[0]["U_CALLAZA_MJ"].ToString();
              CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_MJ", callaza_a_iRow, callaza_lc_sValue);
            }
            if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_KPOV", callaza_a_iRow) == "")
            {
              callaza_lc_sValue = callaza_lc_dtbTemp.Rows[0]["U_CALLAZA_KPOV"].ToString();
              if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sValue) && CALLAZA_p_Bussiness.CALLAZA_p_KPCS == "Y" && !CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(a_sCLST))
              {
                callaza_lc_sValue = a_sCLST;
              }
              CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_KPOV", callaza_a_iRow, callaza_lc_sValue);
            }
            if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_REG", callaza_a_iRow) == "")
            {
              callaza_lc_sValue = callaza_lc_dtbTemp.Rows[0]["U_CALLAZA_REG"].ToString();
              CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_REG", callaza_a_iRow, callaza_lc_sValue);
            }
            if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ" && CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_SZ", callaza_a_iRow) == "")
            {
              callaza_lc_sValue = callaza_lc_dtbTemp.Rows[0]["U_CALLAZA_SZ"].ToString();
              CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_SZ", callaza_a_iRow, callaza_lc_sValue);
            }

            // The row is marked "I" in any case, so later checks and weight updates include it.
            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_INTR", callaza_a_iRow, "I");
          }

          // Weights use the always-recompute mode here as well.
          CALLAZA_m_HandleHmot(callaza_a_iRow, callaza_lc_dtbTemp.Rows[0]);
        }
      }
      catch (Exception ex)
      { throw ex; }
    }

    /// <summary>
    /// Computes U_CALLAZA_HMOT and U_CALLAZA_MNOZ for a row from the item row and the row's columns
    /// "11" and "213". A value is kept instead of recomputed when a_bComputeAlways is false, the
    /// item's InvntItem is "N", its TreeType is not "S" and the current cell is non-zero.
    /// </summary>
    private void CALLAZA_m_SetWeightItems(int callaza_a_iRow, DataRow callaza_a_drOITM, bool a_bComputeAlways)
    {
      decimal callaza_lc_dWeight1 = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "11", callaza_a_iRow)));
      decimal callaza_lc_dQuantity = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "213", callaza_a_iRow)));
      decimal callaza_lc_dNumInBuy = CALLAZA_m_ParseDecimal(callaza_a_drOITM["NumInBS"].ToString());

      bool bComputed = false;
      if (!a_bComputeAlways && callaza_a_drOITM["InvntItem"].ToString() == "N" && callaza_a_drOITM["TreeType"].ToString() != "S" && CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_HMOT", callaza_a_iRow))) != 0)
      {
        bComputed = true;
      }

      if (!bComputed)
      {
        decimal callaza_lc_d2;

        callaza_lc_d2 = 0;
        decimal callaza_lc_dWeight = CALLAZA_m_ParseDecimal(callaza_a_drOITM["Weight"].ToString());

        // A non-zero item weight drops to 0 when the count query for the code, valid at
        // callaza_i_sValidationDate, returns anything other than "0". The row's code takes
        // precedence over the card's code.
        if (callaza_lc_dWeight != 0)
        {
          string callaza_lc_sNCM_Code = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_KOD", callaza_a_iRow);
          if (callaza_lc_sNCM_Code == "")
          {
            callaza_lc_sNCM_Code = callaza_a_drOITM["U_CALLAZA_KOD"].ToString();
          }

          if(callaza_lc_sNCM_Code != "")
          {
            callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(callaza_i_sValidationDate);

            string callaza_lc_sSQL = callaza_i_sSelectIOVHcnt.Replace("callaza_parameter1", callaza_lc_sNCM_Code.Replace("'", "''"));
            callaza_lc_sSQL = callaza_lc_sSQL.Replace("callaza_parameter2", callaza_i_sPlatnostCiselnika);

            if (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_lc_sSQL) != "0")
            {
              callaza_lc_dWeight = 0;
            }
          }
        }

        // Worked example: Weight 2.5 converted to 2.5, NumInBS 1, column "213" 4 and column "11" 3
        // give 2.5 / 1 * 4 * 3 = 30. A NumInBS of 0 makes the decimal division throw, and the
        // calling CALLAZA_m_HandleHmot shows that as a message.
        if (callaza_lc_dWeight != 0)
        {
          int callaza_lc_iHmotMJ = CALLAZA_m_ParseInt(callaza_a_drOITM["WUnit"].ToString());
          CALLAZA_m_GetWeightsProUnitInKGM(callaza_lc_dWeight, callaza_lc_iHmotMJ, out callaza_lc_d2);

          callaza_lc_d2 = (callaza_lc_d2 / callaza_lc_dNumInBuy) * callaza_lc_dQuantity * callaza_lc_dWeight1;
        }

        // A zero weight still writes "0", overwriting the cell.
        CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_HMOT", callaza_a_iRow, callaza_lc_d2.ToString());
      }

      bool bComputed1 = false;
      if (!a_bComputeAlways && callaza_a_drOITM["InvntItem"].ToString() == "N" && callaza_a_drOITM["TreeType"].ToString() != "S" && CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_MNOZ", callaza_a_iRow))) != 0)
      {
        bComputed1 = true;
      }

      if (!bComputed1)
      {
        decimal callaza_lc_d3 = 0;

        // The row's unit takes precedence over the card's. When both count as empty for
        // CALLAZA_m_EmptyItem with "MJ", the quantity is 0.
        string callaza_lc_sMJ = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_MJ", callaza_a_iRow);
        if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sMJ, "MJ"))
        {
          callaza_lc_sMJ = callaza_a_drOITM["U_CALLAZA_MJ"].ToString();
        }

        if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sMJ, "MJ"))
        {
          // Example: U_CALLAZA_HDMJ 0.5, column "213" 4 and column "11" 3 give 0.5 * 4 * 3 = 6.
          callaza_lc_d3 = (CALLAZA_m_ParseDecimal(callaza_a_drOITM["U_CALLAZA_HDMJ"].ToString())) * callaza_lc_dQuantity * callaza_lc_dWeight1;
        }

        CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_MNOZ", callaza_a_iRow, callaza_lc_d3.ToString());
      }
    }

    /// <summary>
    /// Converts a weight in unit number callaza_a_iHmotMJ using the factor read with the OWGT
    /// template: result = weight * factor / 1000000. Example: weight 2.5 and factor 1000000 give
    /// 2.5. A zero weight or factor gives 0.
    /// </summary>
    private void CALLAZA_m_GetWeightsProUnitInKGM(decimal callaza_a_dHmot, int callaza_a_iHmotMJ, out decimal callaza_a_dHmotKGM)
    {
      callaza_a_dHmotKGM = 0;
      if (callaza_a_dHmot != 0)
      {
        string callaza_lc_sSQL = callaza_i_sSelectOWGT.Replace("callaza_parameter1", callaza_a_iHmotMJ.ToString());
        decimal callaza_lc_dConv = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_lc_sSQL));

        if (callaza_lc_dConv != 0)
        {
          callaza_a_dHmotKGM = (callaza_a_dHmot * callaza_lc_dConv) / 1000000;
        }
      }
    }

    /// <summary>
    /// False when no matrix is cached or when the column is hidden or read-only. An error is shown
    /// and also gives false.
    /// </summary>
    private bool CALLAZA_m_GetMatrix38ItemEditable(string callaza_a_sColumn)
    {
      bool callaza_lc_bEditable = false;

      try
      {
        if (callaza_i_sboMatrix38 != null)
        {
          callaza_lc_bEditable = (callaza_i_sboMatrix38.Columns.Item(callaza_a_sColumn).Editable && callaza_i_sboMatrix38.Columns.Item(callaza_a_sColumn).Visible);
        }
      }
      catch (Exception ex)
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
      }
      return callaza_lc_bEditable;
    }

    /// <summary>
    /// Reads the partner from the cached document's "OCRD" data source. Returns true when a partner
    /// is set and its U_CALLAZA_CLST is non-empty and differs from CALLAZA_p_HomeCountry.
    /// callaza_a_sCLST receives that value, or "" when no partner is set. Example: a value equal to
    /// the home country returns false but is still passed out.
    /// </summary>
    private bool CALLAZA_m_IntrastatDoklad(ref string callaza_a_sCLST)
    {
      bool callaza_lc_bIntr = false;
      callaza_a_sCLST = "";

      try
      {
        // OBCHODNY PARTNER
        DBDataSource callaza_lc_dbdTemp = callaza_i_sboFormDoc.DataSources.DBDataSources.Item("OCRD");
        if (callaza_lc_dbdTemp.Size > 0 && callaza_lc_dbdTemp.GetValue("CardCode", 0).Trim() != "")
        {
          //Krajina
          callaza_a_sCLST = callaza_lc_dbdTemp.GetValue("U_CALLAZA_CLST", 0).Trim();
          callaza_lc_bIntr = (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_a_sCLST) && callaza_a_sCLST != CALLAZA_p_AddOn.CALLAZA_p_HomeCountry);
        }
      }
      catch (Exception ex)
      { throw ex; }

      return callaza_lc_bIntr;
    }

    /// <summary>
    /// Accepts an item row when U_CALLAZA_ISIM is "Y", ItemType is "I" or "F", and the item is
    /// either an inventory item or a non-inventory item with TreeType "S" or a non-empty
    /// U_CALLAZA_KOD. Example: InvntItem "N" with another TreeType and an empty code gives false.
    /// Any exception, such as a missing column, also gives false.
    /// </summary>
    private bool CALLAZA_m_IntrastatPolozka(DataRow callaza_a_drTemp)
    {
      bool callaza_lc_bIntr = false;
      try
      {
        if (callaza_a_drTemp["U_CALLAZA_ISIM"].ToString() == "Y")
        {
          if (callaza_a_drTemp["ItemType"].ToString() == "I" || callaza_a_drTemp["ItemType"].ToString() == "F")
          {
            if (callaza_a_drTemp["InvntItem"].ToString() == "Y" || (callaza_a_drTemp["InvntItem"].ToString() == "N" && (callaza_a_drTemp["TreeType"].ToString() == "S" || !string.IsNullOrEmpty(callaza_a_drTemp["U_CALLAZA_KOD"].ToString()))))
            {
              callaza_lc_bIntr = true;
            }
          }
        }
      }
      catch
      { }
      return callaza_lc_bIntr;
    }

    /// <summary>
    /// Checks header codes, and the codes of rows marked "I", against their code tables at the date
    /// in U_CALLAZA_DATF using CALLAZA_m_JePlatnyCiselnik. Failing tables are collected into one
    /// message, and the method returns false when any check failed. Empty values are not checked.
    /// </summary>
    private bool CALLAZA_m_SuPlatneCiselniky()
    {
      bool callaza_lc_bTest = true;
      int callaza_lc_Rows = callaza_i_sboMatrix38.RowCount;
      string callaza_lc_sValueForValidation;
      ArrayList callaza_lc_alCLS = new ArrayList();

      try
      {
        DBDataSource callaza_lc_dbdTemp = callaza_i_sboFormDoc.DataSources.DBDataSources.Item(0);
        string callaza_lc_ValidationDate = callaza_lc_dbdTemp.GetValue("U_CALLAZA_DATF", 0).Trim();

        //DO, DP, DOPR
        string callaza_lc_sValue = callaza_lc_dbdTemp.GetValue("U_CALLAZA_DO", 0).Trim();
        if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sValue))
        {
          // A two-character DO is matched against the concatenation of U_CALLAZA_KODA and
          // U_CALLAZA_KODB; a DO of any other length is matched against U_CALLAZA_KODA alone.
          if (!CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IODO]", callaza_lc_sValue.Length == 2 ? "U_CALLAZA_KODA||U_CALLAZA_KODB" : "U_CALLAZA_KODA", callaza_lc_sValue, callaza_lc_ValidationDate, false))
          {
            callaza_lc_alCLS.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IODO"));
          }
        }
        callaza_lc_sValue = callaza_lc_dbdTemp.GetValue("U_CALLAZA_DP", 0).Trim();
        if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sValue) && !CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IODP]", "U_CALLAZA_KOD", callaza_lc_sValue, callaza_lc_ValidationDate, false))
        {
          callaza_lc_alCLS.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IODP"));
        }
        callaza_lc_sValue = callaza_lc_dbdTemp.GetValue("U_CALLAZA_DOPR", 0).Trim();
        if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sValue) && !CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IODD]", "U_CALLAZA_KOD", callaza_lc_sValue, callaza_lc_ValidationDate, false))
        {
          callaza_lc_alCLS.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IODD"));
        }

        //Items - IOCS,MJ,REG,POV (SZ C)
        for (int callaza_lc_iRow = 1; callaza_lc_iRow < callaza_lc_Rows; callaza_lc_iRow++)
        {
          if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_INTR", callaza_lc_iRow) == "I")
          {
            callaza_lc_sValue = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_KOD", callaza_lc_iRow);
            if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sValue) && !CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOCS]", "U_CALLAZA_NMC", callaza_lc_sValue, callaza_lc_ValidationDate, false))
            {
              // Row failures carry the row number, for example "R2=" followed by the table
              // description.
              callaza_lc_alCLS.Add("R" + callaza_lc_iRow.ToString() + "=" + CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOCS"));
            }

            callaza_lc_sValue = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_MJ", callaza_lc_iRow);
            if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sValue) && !CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOMJ]", "U_CALLAZA_KOD", callaza_lc_sValue, callaza_lc_ValidationDate, false))
            {
              callaza_lc_alCLS.Add("R" + callaza_lc_iRow.ToString() + "=" + CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOMJ"));
            }

            callaza_lc_sValue = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_REG", callaza_lc_iRow);
            if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sValue) && !CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IORG]", "U_CALLAZA_KOD", callaza_lc_sValue, callaza_lc_ValidationDate, false))
            {
              callaza_lc_alCLS.Add("R" + callaza_lc_iRow.ToString() + "=" + CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IORG"));
            }

            callaza_lc_sValue = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_KPOV", callaza_lc_iRow);
            if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sValue) && !CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOST]", "U_CALLAZA_KOD", callaza_lc_sValue, callaza_lc_ValidationDate, false))
            {
              callaza_lc_alCLS.Add("R" + callaza_lc_iRow.ToString() + "=" + CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOST"));
            }
          }
        }

        if (callaza_lc_alCLS.Count > 0)
        {
          callaza_lc_bTest = false;
          callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SuPlatneCiselniky_01");
          callaza_i_sErrMsg += "\n";

          for (int i = 0; i < callaza_lc_alCLS.Count; i++)
          {
            callaza_i_sErrMsg = callaza_i_sErrMsg + callaza_lc_alCLS[i].ToString() + "|";
          }
          // Entries are joined with "|" and the trailing separator is cut off. Example: failures A
          // and B give the header text, a newline, then "A|B".
          callaza_i_sErrMsg = callaza_i_sErrMsg.Substring(0, callaza_i_sErrMsg.Length - 1);
          CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
        }
      }
      catch (Exception ex)
      { throw ex; }

      return callaza_lc_bTest;
    }

    /// <summary>
    /// Checks the enabled code fields on the item panel against the current date instead of a
    /// document date. Failures only produce a message; the save is not blocked.
    /// </summary>
    private void CALLAZA_m_SuPlatneCiselniky150()
    {
      string callaza_lc_sal = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
      ArrayList callaza_lc_alCLS150 = new ArrayList();

      try
      {
        if (callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_KOD").Enabled)
        {
          string callaza_lc_sCS150 = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboForm150UDF, "U_CALLAZA_KOD")).ToString();
          // The KOD field is skipped only when it is exactly "", while the other fields use
          // CALLAZA_m_EmptyItem.
          if (callaza_lc_sCS150 != "" && !CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOCS]", "U_CALLAZA_NMC", callaza_lc_sCS150, callaza_lc_sal, false))
          {
            callaza_lc_alCLS150.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOCS"));
          }
        }
        if (callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_MJ").Enabled)
        {
          string callaza_lc_sMJKod = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboForm150UDF, "U_CALLAZA_MJ")).ToString();
          if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sMJKod) && !CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOMJ]", "U_CALLAZA_KOD", callaza_lc_sMJKod, callaza_lc_sal, false))
          {
            callaza_lc_alCLS150.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOMJ"));
          }
        }
        if (callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_KPOV").Enabled)
        {
          string callaza_lc_sValue = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboForm150UDF, "U_CALLAZA_KPOV")).ToString();
          if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sValue) && !CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOST]", "U_CALLAZA_KOD", callaza_lc_sValue, callaza_lc_sal, false))
          {
            callaza_lc_alCLS150.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOST"));
          }
        }
        if (callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_REG").Enabled)
        {
          string callaza_lc_sValue = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboForm150UDF, "U_CALLAZA_REG")).ToString();
          if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sValue) && !CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IORG]", "U_CALLAZA_KOD", callaza_lc_sValue, callaza_lc_sal, false))
          {
            callaza_lc_alCLS150.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IORG"));
          }
        }

        if (callaza_lc_alCLS150.Count > 0)
        {
          callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SuPlatneCiselniky150_01");
          callaza_i_sErrMsg += "\n";

          for (int i = 0; i < callaza_lc_alCLS150.Count; i++)
          {
            callaza_i_sErrMsg = callaza_i_sErrMsg + callaza_lc_alCLS150[i].ToString() + "|";
          }
          callaza_i_sErrMsg = callaza_i_sErrMsg.Substring(0, callaza_i_sErrMsg.Length - 1);
          CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
        }
      }
      catch (Exception ex)
      { throw ex; }
    }

    /// <summary>
    /// The same check as CALLAZA_m_SuPlatneCiselniky150, for form 1473000075. It reuses the _150
    /// message key.
    /// </summary>
    private void m_SuPlatneCiselniky1473000075()
    {
      string callaza_lc_sal = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
      ArrayList callaza_lc_alCLS150 = new ArrayList();

      try
      {
        if (_sboForm1473000075UDF.Items.Item("U_CALLAZA_KOD").Enabled)
        {
          string callaza_lc_sCS150 = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(_sboForm1473000075UDF, "U_CALLAZA_KOD")).ToString();
          if (callaza_lc_sCS150 != "" && !CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOCS]", "U_CALLAZA_NMC", callaza_lc_sCS150, callaza_lc_sal, false))
          {
            callaza_lc_alCLS150.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOCS"));
          }
        }
        if (_sboForm1473000075UDF.Items.Item("U_CALLAZA_MJ").Enabled)
        {
          string callaza_lc_sMJKod = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(_sboForm1473000075UDF, "U_CALLAZA_MJ")).ToString();
          if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sMJKod) && !CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOMJ]", "U_CALLAZA_KOD", callaza_lc_sMJKod, callaza_lc_sal, false))
          {
            callaza_lc_alCLS150.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOMJ"));
          }
        }
        if (_sboForm1473000075UDF.Items.Item("U_CALLAZA_KPOV").Enabled)
        {
          string callaza_lc_sValue = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(_sboForm1473000075UDF, "U_CALLAZA_KPOV")).ToString();
          if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sValue) && !CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOST]", "U_CALLAZA_KOD", callaza_lc_sValue, callaza_lc_sal, false))
          {
            callaza_lc_alCLS150.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOST"));
          }
        }
        if (_sboForm1473000075UDF.Items.Item("U_CALLAZA_REG").Enabled)
        {
          string callaza_lc_sValue = (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(_sboForm1473000075UDF, "U_CALLAZA_REG")).ToString();
          if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_lc_sValue) && !CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IORG]", "U_CALLAZA_KOD", callaza_lc_sValue, callaza_lc_sal, false))
          {
            callaza_lc_alCLS150.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IORG"));
          }
        }

        if (callaza_lc_alCLS150.Count > 0)
        {
          callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SuPlatneCiselniky150_01");
          callaza_i_sErrMsg += "\n";

          for (int i = 0; i < callaza_lc_alCLS150.Count; i++)
          {
            callaza_i_sErrMsg = callaza_i_sErrMsg + callaza_lc_alCLS150[i].ToString() + "|";
          }
          callaza_i_sErrMsg = callaza_i_sErrMsg.Substring(0, callaza_i_sErrMsg.Length - 1);
          CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
        }
      }
      catch (Exception ex)
      { throw ex; }
    }

    /// <summary>
    /// When form 866 opens from one of the listed add-on forms and CALLAZA_p_PressedRates is set,
    /// the form is filled from CALLAZA_p_RatesParams: [0] goes into item "12", [1] is a 1-based
    /// index for combo "13", [2] is the row and [3] the column title in matrix "4". Once the caller
    /// matches, the caller reference is cleared whether or not the flag was set.
    /// </summary>
    private void CALLAZA_m_HandleForm866(ItemEvent pVal)
    {
      if (this.CALLAZA_p_CallerForm != null)
      {
        string callaza_lc_sCallerForm = this.CALLAZA_p_CallerForm.CALLAZA_p_FormName;

        if (callaza_lc_sCallerForm == "CALLAZA_FDOH" ||
            callaza_lc_sCallerForm == "CALLAZA_FDPOLU" ||
            callaza_lc_sCallerForm == "CALLAZA_FDPOLZ" ||
            callaza_lc_sCallerForm == "CALLAZA_FDPOLCZ" ||
            callaza_lc_sCallerForm == "CALLAZA_FDVZP" ||
            callaza_lc_sCallerForm == "CALLAZA_FZKUM")
        {
          if (CALLAZA_p_Bussiness.CALLAZA_p_PressedRates)
          {
            try
            {
              Form callaza_lc_sboForm = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

              // On the next line, RatesParams[1] "3" selects combo index 2, because psk_Index
              // counts from zero.
              CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_lc_sboForm, "12", CALLAZA_p_Bussiness.CALLAZA_p_RatesParams[0].ToString());
              ((ComboBox)callaza_lc_sboForm.Items.Item("13").Specific).Select(CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_p_RatesParams[1].ToString()) - 1, BoSearchKey.psk_Index);

              foreach (SAPbouiCOM.Column callaza_lc_col in ((Matrix)callaza_lc_sboForm.Items.Item("4").Specific).Columns)
              {
                // Only the first column whose title matches gets the click; if none matches, no
                // cell is clicked.
                if (callaza_lc_col.Title == CALLAZA_p_Bussiness.CALLAZA_p_RatesParams[3].ToString())
                {
                  callaza_lc_col.Cells.Item(CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_p_RatesParams[2].ToString())).Click();
                  break;
                }
              }
            }
            catch (Exception ex)
            {
              this.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
              // Runs whether the fill succeeded or failed, so the parameters are applied at most
              // once.
              CALLAZA_p_Bussiness.CALLAZA_p_PressedRates = false;
              this.CALLAZA_p_CallerForm = null;
            }
          }
          else
          {
            this.CALLAZA_p_CallerForm = null;
          }
        }
      }
    }

    /// <summary>
    /// Fills item "3" of a just-loaded picker form with the pending value and clears that value.
    /// For POL and DOC it also records the form type, so later button, double-click and close
    /// events on that form reach m_HandleFormPickerGet.
    /// </summary>
    private void m_HandleFormPickerSet(string a_sMode, ref ItemEvent pVal)
    {
      Form callaza_lc_sboForm = null;
      try
      {
        callaza_lc_sboForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

        if (!callaza_lc_sboForm.Selected)
        {
          callaza_lc_sboForm.Select();
        }
        string callaza_lc_sValue = "";
        switch (a_sMode)
        {
          case "IS_KOD_POL":
            {
              callaza_lc_sValue = CALLAZA_p_AddOn.p_PickerParamPOL["Value"].ToString();
							CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = "";
              _sPickerFormPOL = pVal.FormTypeEx;
              break;
            }
          case "IS_KOD_DOC":
            {
              callaza_lc_sValue = CALLAZA_p_AddOn.p_PickerParamDOC["Value"].ToString();
							CALLAZA_p_AddOn.p_PickerParamDOC["Value"] = "";
              _sPickerFormDOC = pVal.FormTypeEx;
              break;
            }
          case "IS_KOD_MAT":
            {
              callaza_lc_sValue = CALLAZA_p_AddOn.p_PickerParamMAT["Value"].ToString();
              CALLAZA_p_AddOn.p_PickerParamMAT["Value"] = "";
              break;
            }
        }
        // An empty value leaves item "3" unchanged.
        if (callaza_lc_sValue != "")
        {
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_lc_sboForm, "3", callaza_lc_sValue);
        }
      }
      catch (Exception ex)
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
      }
      finally
      {
        // Releases the COM reference held by this local variable.
        if (callaza_lc_sboForm != null)
        {
          if (Marshal.IsComObject(callaza_lc_sboForm)) Marshal.ReleaseComObject(callaza_lc_sboForm);
          callaza_lc_sboForm = null;
        }
      }
    }

    /// <summary>
    /// Ends a POL or DOC picker. It reads code, unit and description from COL1, COL2 and COL3 of
    /// matrix "4", writes them back to the target recorded when the picker was clicked, and resets
    /// the shared hashtable. The form type is forgotten first, so the close that follows a press of
    /// "1" or "2" is not handled a second time.
    /// </summary>
    private void m_HandleFormPickerGet(string a_sMode, ref ItemEvent pVal)
    {
      Matrix callaza_lc_sboMat = null;
      try
      {
        bool lc_bOk = false;
        string callaza_lc_sKode = "";
        string callaza_lc_sMJ = "";
        string callaza_lc_POPIS = "";

        Hashtable callaza_lc_htPicker = new Hashtable();
        switch (a_sMode)
        {
          case "IS_KOD_POL":
            {
              callaza_lc_htPicker = CALLAZA_p_AddOn.p_PickerParamPOL;
              _sPickerFormPOL = "";
              break;
            }
          case "IS_KOD_DOC":
            {
              callaza_lc_htPicker = CALLAZA_p_AddOn.p_PickerParamDOC;
              _sPickerFormDOC = "";
              break;
            }
        }
        // Only a double click on matrix "4" counts. Example: a double click with Row 0 ends the
        // picker, resets the request and writes nothing.
        if (pVal.EventType == BoEventTypes.et_DOUBLE_CLICK)
        {
          if (pVal.ItemUID == "4")
          {
            if (pVal.Row != 0)
            {
              callaza_lc_sboMat = (Matrix)CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item(pVal.ItemUID).Specific;

              callaza_lc_sKode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_lc_sboMat, "COL1", pVal.Row);
              callaza_lc_sMJ = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_lc_sboMat, "COL2", pVal.Row);
              callaza_lc_POPIS = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_lc_sboMat, "COL3", pVal.Row);
            }
            lc_bOk = true;
          }
        }
        else if (pVal.EventType == BoEventTypes.et_ITEM_PRESSED)
        {
          if (pVal.ItemUID == "1")
          {
            callaza_lc_sboMat = (Matrix)CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item("4").Specific;
            // With no row selected the result is not above 0, so pressing "1" ends the picker
            // without a value, just like "2".
            int callaza_lc_iRow = callaza_lc_sboMat.GetNextSelectedRow(0, BoOrderType.ot_RowOrder);

            if (callaza_lc_iRow > 0)
            {
              callaza_lc_sKode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_lc_sboMat, "COL1", callaza_lc_iRow);
              callaza_lc_sMJ = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_lc_sboMat, "COL2", callaza_lc_iRow);
              callaza_lc_POPIS = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_lc_sboMat, "COL3", callaza_lc_iRow);
            }
            lc_bOk = true;
          }
          else if (pVal.ItemUID == "2")
          {
            lc_bOk = true;
          }
        }
        else if (pVal.EventType == BoEventTypes.et_FORM_CLOSE)
        {
          lc_bOk = true;
        }

        if (lc_bOk)
        {
          // Nothing is written back when the chosen code is empty, but the request is still reset
          // below.
          if (callaza_lc_sKode != "")
          {
            string callaza_lc_sFormUID      =  callaza_lc_htPicker["Form"].ToString();
            string callaza_lc_sMtx          =  callaza_lc_htPicker["Mtx"].ToString();
            string callaza_lc_sColKOD       =  callaza_lc_htPicker["ColKOD"].ToString();
            string callaza_lc_sColMJ        =  callaza_lc_htPicker["ColMJ"].ToString();
            string callaza_lc_sColPOPIS     =  callaza_lc_htPicker["ColPOPIS"].ToString();
            string callaza_lc_sValuePOPIS   =  callaza_lc_htPicker["ValuePOPIS"].ToString();
            int callaza_lcm_iRow            = (int)callaza_lc_htPicker["Row"];
            
            // With a target matrix, the values go into the stored row; otherwise the column names
            // are used as item IDs on the target form. In both cases the unit is written before
            // the code.
            if (callaza_lc_sMtx != "")
            {
              if (a_sMode == "IS_KOD_DOC")
              {
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(CALLAZA_p_SboApplication.Forms.Item(callaza_lc_sFormUID), callaza_lc_sMtx, callaza_lc_sColMJ, callaza_lcm_iRow, callaza_lc_sMJ);
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(CALLAZA_p_SboApplication.Forms.Item(callaza_lc_sFormUID), callaza_lc_sMtx, callaza_lc_sColKOD, callaza_lcm_iRow, callaza_lc_sKode);
              }
              else
              {
                // The description is copied only when a description column exists and the request
                // did not already carry a description value.
                if (callaza_lc_sColPOPIS != "" && callaza_lc_sValuePOPIS == "")
                {
                  CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(CALLAZA_p_SboApplication.Forms.Item(callaza_lc_sFormUID), callaza_lc_sMtx, callaza_lc_sColPOPIS, callaza_lcm_iRow, callaza_lc_POPIS);
                }
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(CALLAZA_p_SboApplication.Forms.Item(callaza_lc_sFormUID), callaza_lc_sMtx, callaza_lc_sColMJ, callaza_lcm_iRow, callaza_lc_sMJ);
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(CALLAZA_p_SboApplication.Forms.Item(callaza_lc_sFormUID), callaza_lc_sMtx, callaza_lc_sColKOD, callaza_lcm_iRow, callaza_lc_sKode);
              }
            }
            else
            {
              if (callaza_lc_sColPOPIS != "" && callaza_lc_sValuePOPIS == "")
              {
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboApplication.Forms.Item(callaza_lc_sFormUID), callaza_lc_sColPOPIS, callaza_lc_POPIS);
              }
              CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboApplication.Forms.Item(callaza_lc_sFormUID), callaza_lc_sColMJ, callaza_lc_sMJ);
              CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboApplication.Forms.Item(callaza_lc_sFormUID), callaza_lc_sColKOD, callaza_lc_sKode);
            }
          }

          //Po definitivnom odchode som tak zresetujem 
          callaza_lc_htPicker["Init"]       = "";
          callaza_lc_htPicker["Form"]       = "";
          callaza_lc_htPicker["Value"]      = "";
          callaza_lc_htPicker["Mtx"]        = "";
          callaza_lc_htPicker["ColKOD"]     = "";
          callaza_lc_htPicker["ColMJ"]      = "";
          callaza_lc_htPicker["ColPOPIS"]   = "";
          callaza_lc_htPicker["ValuePOPIS"] = "";
          callaza_lc_htPicker["Row"]        = -1;
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
      finally
      {
        if (callaza_lc_sboMat != null)
        {
          if (Marshal.IsComObject(callaza_lc_sboMat)) Marshal.ReleaseComObject(callaza_lc_sboMat);
          callaza_lc_sboMat = null;
        }
      }
    }

    /// <summary>
    /// Adds zero-size controls bound to the document's UDF columns, so that header values can be
    /// set and read through item IDs even when the side panel is closed. "U_CALLAZA_X;C" becomes
    /// combo "CALLAZA_CX", and ";E" becomes an edit "CALLAZA_EX".
    /// </summary>
    private void CALLAZA_m_CreateUDFRefItems(ItemEvent pVal)
    {
      try
      {
				Form sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
				// Binding uses data source 0, the same one CALLAZA_m_TestSpravnostiVyplneniaUDF
				// reads U_CALLAZA_DATF and U_CALLAZA_TYPD from.
				DBDataSource sboUDFDBD = sboForm.DataSources.DBDataSources.Item(0);

					ArrayList alTemp = new ArrayList();
					alTemp.Add("U_CALLAZA_TYPD;C");
					alTemp.Add("U_CALLAZA_CLST;C");
					alTemp.Add("U_CALLAZA_DO;C");
					alTemp.Add("U_CALLAZA_DP;C");
					alTemp.Add("U_CALLAZA_DOPR;C");
					alTemp.Add("U_CALLAZA_DATF;E");

					Item sboItem;
					string callaza_lc_sBindedUDFRef;
					foreach (object sbotemp in alTemp)
					{
						// Example: "U_CALLAZA_TYPD;C" splits into the field name and "C", giving
						// combo "CALLAZA_CTYPD", which COMBO_SELECT and CALLAZA_m_SetItemsHead
						// address.
						string[] callaza_lc_sArr      = sbotemp.ToString().Split(';');
            callaza_lc_sBindedUDFRef      = callaza_lc_sArr[0];
						string callaza_lc_sUDFControl = callaza_lc_sArr[1];

						if (callaza_lc_sUDFControl == "C")
						{
							sboItem = sboForm.Items.Add(callaza_lc_sBindedUDFRef.Replace("U_CALLAZA_", "CALLAZA_C"), SAPbouiCOM.BoFormItemTypes.it_COMBO_BOX);
						}
						else
						{
							sboItem = sboForm.Items.Add(callaza_lc_sBindedUDFRef.Replace("U_CALLAZA_", "CALLAZA_E"), SAPbouiCOM.BoFormItemTypes.it_EDIT);
						}
						// Writing to these controls does not change the form mode.
						sboItem.AffectsFormMode = false;
						sboItem.Top = 0;
						sboItem.Left = 0;
						sboItem.Height = 0;
						sboItem.Width = 0;
						sboItem.Enabled = true;
						sboItem.Visible = true;
						if (callaza_lc_sUDFControl == "C")
						{
							((ComboBox)(sboItem.Specific)).DataBind.SetBound(true, sboUDFDBD.TableName, callaza_lc_sBindedUDFRef);
						}
						else
						{
							((EditText)(sboItem.Specific)).DataBind.SetBound(true, sboUDFDBD.TableName, callaza_lc_sBindedUDFRef);
						}
					}
				}
      catch (Exception ex)
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
      }
    }

    /// <summary>
    /// Adds or removes forms 60091 and 60092 from the parallel lists according to the company
    /// settings. One index across all four lists keeps them aligned. "60091" is inserted at its
    /// sorted place (before "60092"), "60092" is appended, so the list keeps the order that
    /// BinarySearch needs.
    /// </summary>
    private void m_RFH()
    {
      //Nastavia sa podla pouzitia v firme
      if (CALLAZA_p_Bussiness.p_ORFH && !callaza_i_alFormsToOperate.Contains("60091"))
      {
        // Worked example: with the 11 base entries and no "60092", BinarySearch returns ~11, so
        // the insert goes to index 11, the end. With "60092" already at index 11, it also returns
        // ~11, and "60091" lands before it.
        int callazaIndex = ~callaza_i_alFormsToOperate.BinarySearch("60091");
        callaza_i_alFormsToOperate.Insert(callazaIndex, "60091");
        callaza_i_alFormsToOperateUDF.Insert(callazaIndex, "-60091");
        callaza_i_alFormsToOperateNP.Insert(callazaIndex, "P"); //Nakup/predaj
        callaza_i_alFormsToOperateObjType.Insert(callazaIndex, "13"); //ObjType z dialoga povodnoj formy
      }
      else if (CALLAZA_p_Bussiness.p_ORFH == false && callaza_i_alFormsToOperate.Contains("60091"))
      {
        // Removal uses the same index in all four lists, so the pairing stays intact.
        int callazaIndex = callaza_i_alFormsToOperate.IndexOf("60091");
        callaza_i_alFormsToOperate.RemoveAt(callazaIndex);
        callaza_i_alFormsToOperateUDF.RemoveAt(callazaIndex);
        callaza_i_alFormsToOperateNP.RemoveAt(callazaIndex);
        callaza_i_alFormsToOperateObjType.RemoveAt(callazaIndex);
      }

      if (CALLAZA_p_Bussiness.p_DRFH && !callaza_i_alFormsToOperate.Contains("60092"))
      {
        // Appending keeps the order, because "60092" sorts after every other entry.
        callaza_i_alFormsToOperate.Add("60092");
        callaza_i_alFormsToOperateUDF.Add("-60092");
        callaza_i_alFormsToOperateNP.Add("N");
        callaza_i_alFormsToOperateObjType.Add("18"); //ObjType z dialoga povodnoj formy
      }
      else if (CALLAZA_p_Bussiness.p_DRFH == false && callaza_i_alFormsToOperate.Contains("60092"))
      {
        int callazaIndex = callaza_i_alFormsToOperate.IndexOf("60092");
        callaza_i_alFormsToOperate.RemoveAt(callazaIndex);
        callaza_i_alFormsToOperateUDF.RemoveAt(callazaIndex);
        callaza_i_alFormsToOperateNP.RemoveAt(callazaIndex);
        callaza_i_alFormsToOperateObjType.RemoveAt(callazaIndex);
      }
    }

    #endregion
  }
}
