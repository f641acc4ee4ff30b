using CALLAZA.Base;
using CALLAZA.Base.Form;

using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;
using System.Runtime.InteropServices;
using DataTable = System.Data.DataTable;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Class : CALLAZA_SAPFORM
    /// </summary>
    public partial class CALLAZA_SAPFORM : CALLAZA_Form
    {
        #region CALLAZA-ATRIBUTES

        /// <summary>
        /// Validity condition built by CALLAZA_m_PodmienkaPlatnostiCiselnika from
        /// callaza_i_sValidationDate. CALLAZA_m_SetWeightItems rebuilds it before each weight
        /// lookup and substitutes it for callaza_parameter2 in the IOVHcnt template.
        /// </summary>
        private string callaza_i_sPlatnostCiselnika;
        /// <summary>
        /// Form type of the open POL picker. m_HandleFormPickerSet records it and
        /// m_HandleFormPickerGet clears it. ITEM_PRESSED, DOUBLE_CLICK and FORM_CLOSE compare the
        /// event's form type with it to route picker events.
        /// </summary>
        private string _sPickerFormPOL;
        /// <summary>
        /// Form type of the open DOC picker, with the same record, compare and clear cycle as the
        /// POL field above.
        /// </summary>
        private string _sPickerFormDOC;
        /// <summary>
        /// SQL template at index 0 of the XML source, loaded in the constructor like the other
        /// templates.
        /// </summary>
        private string callaza_i_sSelectPlatnost;
        /// <summary>
        /// Template at index 1. It is passed to CALLAZA_m_JePlatnyCiselnik for every code-table
        /// validity check in this class, both for documents and for item UDF forms.
        /// </summary>
        private string callaza_i_sSelectPlatnostHodnoty;
        /// <summary>
        /// Item-values templates at indexes 2 (N) and 3 (P). The N one is used when the document's
        /// NP flag is "N" and the P one otherwise, with the escaped item code replacing
        /// callaza_parameter1. The result row feeds both the Intrastat column fill and the
        /// qualification test in CALLAZA_m_IntrastatPolozka.
        /// </summary>
        private string callaza_i_sSelectOITMvaluesN;
        private string callaza_i_sSelectOITMvaluesP;
        /// <summary>
        /// Weight templates at indexes 4 (N) and 5 (P), used by the save-time overload of
        /// CALLAZA_m_HandleHmot. The first result row feeds CALLAZA_m_SetWeightItems.
        /// </summary>
        private string callaza_i_sSelectOITMhmotN;
        private string callaza_i_sSelectOITMhmotP;
        /// <summary>
        /// MJ lookup templates at indexes 6 (SK) and 7 (CZ). The CZ one is used when
        /// CALLAZA_p_CLCReq is "CZ", otherwise the SK one; the entered KOD replaces
        /// callaza_parameter1.
        /// </summary>
        private string callaza_i_sSelectIOCSmjSK;
        private string callaza_i_sSelectIOCSmjCZ;
        /// <summary>
        /// Template at index 8. In CALLAZA_m_SetWeightItems, a first value other than "0" from this
        /// query makes the item weight count as zero.
        /// </summary>
        private string callaza_i_sSelectIOVHcnt;
        /// <summary>
        /// Template at index 9. The item's WUnit replaces callaza_parameter1, and the first value
        /// returned is the factor used in CALLAZA_m_GetWeightsProUnitInKGM.
        /// </summary>
        private string callaza_i_sSelectOWGT;

        #endregion CALLAZA-ATRIBUTES

        /// <summary>
        /// Resets all per-instance state to empty values and loads ten SQL templates (indexes 0 to
        /// 9) from the add-on's SQL source file. The form-type lists are only created here, not
        /// filled; the first handled FORM_LOAD seeds them.
        /// </summary>
        public CALLAZA_SAPFORM(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // initialization

            callaza_i_sFormName = "CALLAZA_SAPFORM";

            // The validation date starts at "00000000" and goes back to it whenever no document
            // date can be determined. Weight lookups pass it to
            // CALLAZA_m_PodmienkaPlatnostiCiselnika.
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sValidationDate = "00000000";

            callaza_i_sPlatnostCiselnika = "";

            // Four ArrayLists indexed in parallel: entry i of each describes the same document
            // form (form type, UDF form type, NP flag, object type). Any add or remove must touch
            // all four at the same index, or the BinarySearch index lookups would read another
            // form's NP flag.
            callaza_i_alFormsToOperate = new ArrayList();
            callaza_i_alFormsToOperateUDF = new ArrayList();
            callaza_i_alFormsToOperateNP = new ArrayList();
            callaza_i_alFormsToOperateObjType = new ArrayList();

            callaza_i_htCS_Params = new Hashtable();

            _sPickerFormPOL = "";
            _sPickerFormDOC = "";

            callaza_i_sSelectPlatnost = "";
            callaza_i_sSelectPlatnostHodnoty = "";
            callaza_i_sSelectOITMvaluesN = "";
            callaza_i_sSelectOITMvaluesP = "";
            callaza_i_sSelectOITMhmotN = "";
            callaza_i_sSelectOITMhmotP = "";
            callaza_i_sSelectIOCSmjSK = "";
            callaza_i_sSelectIOCSmjCZ = "";
            callaza_i_sSelectIOVHcnt = "";
            callaza_i_sSelectOWGT = "";

            // Set here so that CALLAZA_p_Bussiness, which reads through CALLAZA_p_AddOn and
            // therefore this field, resolves for the template loads below.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The index fixes each template's meaning. Reordering the selects in the XML source
            // would hand a query to the wrong field without any error here.
            callaza_i_sSelectPlatnost = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 0);
            callaza_i_sSelectPlatnostHodnoty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectOITMvaluesN = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectOITMvaluesP = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectOITMhmotN = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectOITMhmotP = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectIOCSmjSK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectIOCSmjCZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 7);
            callaza_i_sSelectIOVHcnt = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 8);
            callaza_i_sSelectOWGT = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 9);
        }

        #region CALLAZA-FUNCTIONS

        /// <summary>
        /// Add-on this form belongs to. CALLAZA_p_Bussiness, the SBO application and the shared
        /// picker hashtables are all reached through it.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Business helper of the add-on. It does all item and matrix reads and writes, SQL reads,
        /// date and number conversion and code-table checks used in this class.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        public bool CALLAZA_p_CS_Activated
        {
            set { callaza_i_bCS_Activated = value; }
            get { return callaza_i_bCS_Activated; }
        }

        /// <summary>
        /// Parameter table created empty in the constructor. Callers receive the same instance, so
        /// entries they add are shared with this form.
        /// </summary>
        public Hashtable CALLAZA_p_CS_Params
        {
            get { return callaza_i_htCS_Params; }
        }

        #endregion CALLAZA-FUNCTIONS

        #region INTERCEPT-EVENT-VOID

        /// <summary>
        /// Runs after a form has loaded and sets it up by type. Document forms get hidden UDF-bound
        /// items and a reset DOC picker state. UDF side forms get combos that show values, item UDF
        /// forms are cached, and form 866 and the IOCS table form get special layout. Otherwise a
        /// pending picker request is served. The first matching branch wins, so picker requests are
        /// only served on forms that no type branch matches.
        /// </summary>
        protected override void CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Every handler is gated by CALLAZA_m_EnabledAction(false). Nothing is done, and
                // no message is shown, unless the add-on is active and CALLAZA_p_AddOnWasAllOK is
                // true.
                if (this.CALLAZA_m_EnabledAction(false) == true)
                {
                    // initialization
                    if (callaza_i_alFormsToOperate.Count == 0)
                    {
                        // Seeded only on the first handled load, because the constructor leaves
                        // the lists empty. The values go in ascending string order, and the
                        // BinarySearch lookups in the row handlers rely on that order to find a
                        // form type's index.
                        callaza_i_alFormsToOperate.Add("133");  // faktura vystavená
                        callaza_i_alFormsToOperate.Add("139");  // dobropis vystavený
                        callaza_i_alFormsToOperate.Add("140");  // faktura prijatá
                        callaza_i_alFormsToOperate.Add("141");  // dobropis prijatý
                        callaza_i_alFormsToOperate.Add("142");  // dodací list
                        callaza_i_alFormsToOperate.Add("143");  // vratka dodávky
                        callaza_i_alFormsToOperate.Add("149");  //  ponuka vystavená
                        callaza_i_alFormsToOperate.Add("179");  // zálohová faktúra - vystavená
                        callaza_i_alFormsToOperate.Add("180");  // zálohová faktúra - prijatá
                        callaza_i_alFormsToOperate.Add("181");  // zálohový dobropis - prijatá
                        callaza_i_alFormsToOperate.Add("182");  // zálohový dobropis - vystavená

                        // UDF side-form types. Each is the document form type with a leading
                        // minus, at the same index as its document form.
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

                        // NP flag per document form, which picks the N or P variant of the item
                        // and weight queries. For example index 3 ("141") maps to "N" and index 0
                        // ("133") to "P".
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

                        // Object type per document form. COMBO_SELECT matches it against the value
                        // or description chosen in combo 10000329.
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

                    // Runs after seeding, so the optional 60091 and 60092 entries are appended
                    // after the fixed ones. This keeps the four lists aligned, and the string
                    // order stays ascending because both sort after "182".
                    this.m_RFH();

                    // Main document form. Hidden items bound to the header UDFs are added on each
                    // load of such a form, and the DOC picker state is cleared so a request left
                    // from an earlier form is not served here.
                    if (callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx) == true)
                    {
                        // FA vystaveny, FA prijata, DL vystaveny, DL prijaty,DB vystaveny,DB prijaty, PO vystavena

                        this.CALLAZA_m_CreateUDFRefItems(pVal);

                        // Row is stored as an int and reset to -1, because m_HandleFormPickerGet
                        // reads it back with an (Int32) cast; a string value there would make that
                        // cast throw.
                        CALLAZA_p_AddOn.p_PickerParamDOC["Init"] = "";
                        CALLAZA_p_AddOn.p_PickerParamDOC["Form"] = "";
                        CALLAZA_p_AddOn.p_PickerParamDOC["Value"] = "";
                        CALLAZA_p_AddOn.p_PickerParamDOC["Mtx"] = "";
                        CALLAZA_p_AddOn.p_PickerParamDOC["ColKOD"] = "";
                        CALLAZA_p_AddOn.p_PickerParamDOC["ColMJ"] = "";
                        CALLAZA_p_AddOn.p_PickerParamDOC["ColPOPIS"] = "";
                        CALLAZA_p_AddOn.p_PickerParamDOC["ValuePOPIS"] = "";
                        CALLAZA_p_AddOn.p_PickerParamDOC["Row"] = -1;
                    }
                    else if (callaza_i_alFormsToOperateUDF.Contains(pVal.FormTypeEx) == true)
                    {
                        Form callaza_l_SboForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                        // DisplayDesc false makes these combos show the stored value instead of
                        // its description. The same six fields are set again on activation through
                        // the cached UDF form.
                        callaza_l_SboForm.Items.Item("U_CALLAZA_TYPD").DisplayDesc = false;
                        callaza_l_SboForm.Items.Item("U_CALLAZA_CLST").DisplayDesc = false;
                        callaza_l_SboForm.Items.Item("U_CALLAZA_DO").DisplayDesc = false;
                        callaza_l_SboForm.Items.Item("U_CALLAZA_DP").DisplayDesc = false;
                        callaza_l_SboForm.Items.Item("U_CALLAZA_DOPR").DisplayDesc = false;
                        callaza_l_SboForm.Items.Item("U_CALLAZA_TD").DisplayDesc = false;
                    }
                    else if (pVal.FormTypeEx == "-134")
                    {
                        Form callaza_l_SboForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                        // Form -134 gets only these four fields; TYPD and TD are not touched for
                        // it.
                        callaza_l_SboForm.Items.Item("U_CALLAZA_CLST").DisplayDesc = false;
                        callaza_l_SboForm.Items.Item("U_CALLAZA_DO").DisplayDesc = false;
                        callaza_l_SboForm.Items.Item("U_CALLAZA_DP").DisplayDesc = false;
                        callaza_l_SboForm.Items.Item("U_CALLAZA_DOPR").DisplayDesc = false;
                    }
                    else if (pVal.FormTypeEx == "-150")
                    {
                        // Cached so that LOST_FOCUS and the item-pressed check for form 150 can
                        // reach the UDF fields of this item form. FORM_CLOSE sets it back to null.
                        callaza_i_sboForm150UDF = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                        callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_KPOV").DisplayDesc = false;
                        callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_REG").DisplayDesc = false;
                        callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_MJ").DisplayDesc = false;
                        callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_SZ").DisplayDesc = false;

                        // MAT picker state is cleared when an item UDF form opens, so only a
                        // picker click made afterwards is served.
                        CALLAZA_p_AddOn.p_PickerParamMAT["Init"] = "";
                        CALLAZA_p_AddOn.p_PickerParamMAT["Form"] = "";
                        CALLAZA_p_AddOn.p_PickerParamMAT["Value"] = "";
                    }
                    else if (pVal.FormTypeEx == "-1473000075")
                    {
                        // Same handling as the -150 branch for form type -1473000075, with its own
                        // cached form field.
                        _sboForm1473000075UDF = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                        _sboForm1473000075UDF.Items.Item("U_CALLAZA_KPOV").DisplayDesc = false;
                        _sboForm1473000075UDF.Items.Item("U_CALLAZA_REG").DisplayDesc = false;
                        _sboForm1473000075UDF.Items.Item("U_CALLAZA_MJ").DisplayDesc = false;
                        _sboForm1473000075UDF.Items.Item("U_CALLAZA_SZ").DisplayDesc = false;

                        CALLAZA_p_AddOn.p_PickerParamMAT["Init"] = "";
                        CALLAZA_p_AddOn.p_PickerParamMAT["Form"] = "";
                        CALLAZA_p_AddOn.p_PickerParamMAT["Value"] = "";
                    }
                    else if (pVal.FormTypeEx == "866")
                    {
                        // Form 866 is filled from CALLAZA_p_RatesParams only when it opens on
                        // behalf of one of the caller forms listed in CALLAZA_m_HandleForm866.
                        this.CALLAZA_m_HandleForm866(pVal);
                    }
                    else if (pVal.FormTypeEx == CALLAZA_p_AddOn.CALLAZA_p_FormTypeUDT_IOCS)
                    {
                        // The expected type is cleared before handling, so the layout change
                        // applies only to the first matching form that loads.
                        CALLAZA_p_AddOn.CALLAZA_p_FormTypeUDT_IOCS = "";
                        this.CALLAZA_m_HandleFormUDT_IOCS(pVal);
                    }
                    else if (CALLAZA_p_AddOn.p_PickerParamPOL["Init"].ToString() == "IS_KOD_POL")
                    {
                        // A pending POL request is consumed by clearing Init before it is served,
                        // so it runs once. m_HandleFormPickerSet records the picker's form type
                        // for the later write-back.
                        CALLAZA_p_AddOn.p_PickerParamPOL["Init"] = "";
                        this.m_HandleFormPickerSet("IS_KOD_POL", ref pVal);
                    }
                    else if (CALLAZA_p_AddOn.p_PickerParamDOC["Init"].ToString() == "IS_KOD_DOC")
                    {
                        // Set by a picker click on matrix 38 column U_CALLAZA_KOD. It is served by
                        // the next form load that no earlier branch matches.
                        CALLAZA_p_AddOn.p_PickerParamDOC["Init"] = "";
                        this.m_HandleFormPickerSet("IS_KOD_DOC", ref pVal);
                    }
                    else if (CALLAZA_p_AddOn.p_PickerParamMAT["Init"].ToString() == "IS_KOD_MAT")
                    {
                        // MAT requests only preset the start value. No MAT picker form type is
                        // recorded, so m_HandleFormPickerGet never writes a MAT result back.
                        CALLAZA_p_AddOn.p_PickerParamMAT["Init"] = "";
                        this.m_HandleFormPickerSet("IS_KOD_MAT", ref pVal);
                    }
                }
            }
            catch { }
            // Called outside the try, so the base handler runs and sets BubbleEvent even when the
            // code above throws.
            base.CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Refreshes the cached document form, its UDF side form and matrix 38 whenever a handled
        /// document form gets focus. This way, later row and header handlers work on the document
        /// in front. It also replays a pending copy-from click and re-caches item UDF forms.
        /// </summary>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (this.CALLAZA_m_EnabledAction(false) == true)
                {
                    // Activating a 60091 or 60092 form re-reads p_ORFH and p_DRFH, so a change of
                    // either takes effect before the list check below.
                    if (pVal.FormTypeEx == "60091" || pVal.FormTypeEx == "60092")
                    {
                        this.m_RFH();
                    }

                    // The cached form and matrix are refreshed to the activated document in every
                    // mode.
                    if (callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx) == true)
                    {
                        // FA vystaveny, FA prijata, DL vystaveny, DL prijaty,DB vystaveny,DB prijaty,PO vystavena

                        callaza_i_sboFormDoc = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                        // An empty UDFFormUID means the UDF side form is not open. The cached UDF
                        // form is then set to null, and the header writers use the main form or
                        // skip the UDF write.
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

                        // Matrix 38 holds the document rows. Every row handler and both save
                        // checks work on this cached instance, not on the event's form.
                        callaza_i_sboMatrix38 = (Matrix)callaza_i_sboFormDoc.Items.Item("38").Specific;

                        callaza_i_sboMatrix38.Columns.Item("U_CALLAZA_KPOV").DisplayDesc = false;
                        callaza_i_sboMatrix38.Columns.Item("U_CALLAZA_REG").DisplayDesc = false;
                        callaza_i_sboMatrix38.Columns.Item("U_CALLAZA_MJ").DisplayDesc = false;
                        callaza_i_sboMatrix38.Columns.Item("U_CALLAZA_SZ").DisplayDesc = false;

                        // Set by the OK button (49) of form 425 while the current document is in
                        // Intrastat mode. The flag is cleared before item 4 is clicked, so the
                        // click happens only once, on the next activation.
                        if (_bCopyFrom == true)
                        {
                            _bCopyFrom = false;
                            callaza_i_sboFormDoc.Items.Item("4").Click(BoCellClickType.ct_Regular);
                        }
                    }
                    else if (pVal.FormTypeEx == "-150")
                    {
                        // Re-cached on activation because more than one item form may be open, and
                        // the cached one must be the active form.
                        callaza_i_sboForm150UDF = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                    }
                    else if (pVal.FormTypeEx == "-1473000075")
                    {
                        _sboForm1473000075UDF = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                    }
                }
            }
            catch { }
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// After a document is loaded, recomputes whether it is an Intrastat document. For form
        /// types 142, 149 and 139 only, it takes the validation date from the hidden CALLAZA_EDATF
        /// item; every other handled document resets the date to "00000000".
        /// </summary>
        protected override void CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
        {
            try
            {
                if (this.CALLAZA_m_EnabledAction(false) == true &&
                    callaza_i_alFormsToOperate.Contains(BusinessObjectInfo.FormTypeEx) == true)
                {
                    String CLST = "";
                    callaza_i_bIntrastatDoklad = this.CALLAZA_m_IntrastatDoklad(ref CLST);
                    // Mod (row handling enabled) is true here only for Intrastat documents of form
                    // types 142, 149 or 139. Other loaded documents get no row handling in
                    // LOST_FOCUS or ITEM_PRESSED until a header change in add mode sets Mod again.
                    callaza_i_bIntrastatDokladMod = ((callaza_i_bIntrastatDoklad) && (BusinessObjectInfo.FormTypeEx == "142" || BusinessObjectInfo.FormTypeEx == "149" || BusinessObjectInfo.FormTypeEx == "139"));
                    if (callaza_i_bIntrastatDokladMod == true)
                    {
                        String CALLAZA_EDATF = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(BusinessObjectInfo.FormUID, "CALLAZA_EDATF").ToString();

                        if (CALLAZA_EDATF != "")
                        {
                            // The validation date comes from the hidden CALLAZA_EDATF edit created
                            // in CALLAZA_m_CreateUDFRefItems.
                            callaza_i_sValidationDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_EDATF, false, this.CALLAZA_p_SboCompany);
                        }
                        else
                        {
                            callaza_i_sValidationDate = "00000000";
                        }
                    }
                    else
                    {
                        callaza_i_sValidationDate = "00000000";
                    }
                }
            }
            catch { }
            base.CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref BusinessObjectInfo, out BubbleEvent);
        }

        /// <summary>
        /// Reacts to leaving a field. In matrix 38 it refills Intrastat columns or recomputes one
        /// row's weights, depending on the column. On header items 4 and 54 it re-evaluates the
        /// document and, in add mode, rewrites the hidden header items and fills rows. On item UDF
        /// forms it looks up the MJ for the entered KOD.
        /// </summary>
        protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (this.CALLAZA_m_EnabledAction(false) == true)
                {
                    if (callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx) == true)
                    {
                        // Row handling needs Mod and a U_CALLAZA_INTR column that is both editable
                        // and visible.
                        if (callaza_i_bIntrastatDokladMod == true &&
                          pVal.ItemUID == "38")
                        {
                            // Matice dokladu

                            if (this.CALLAZA_m_GetMatrix38ItemEditable("U_CALLAZA_INTR") == true)
                            {
                                String CLST = "";
                                // Called only to refresh CLST from the BP; the Intrastat flags
                                // computed on load or on header change are kept as they are.
                                this.CALLAZA_m_IntrastatDoklad(ref CLST);

                                CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_INTR", pVal.Row);

                                // Columns 1, 3, 4 and 2 trigger a standard fill of all rows whose
                                // U_CALLAZA_INTR is empty. Columns 11, 12 and 213 only recompute
                                // weight and quantity of the row that was left, and only if it is
                                // already marked "I".
                                switch (pVal.ColUID)
                                {
                                    case "1":       // #
                                    case "3":       // Item Code
                                    case "4":       // Reverse ch. control
                                    case "2":       // Item description
                                        this.CALLAZA_m_HandleMatrix38Rows(true, CLST);
                                        break;
                                    case "11":      // Množstvo
                                    case "12":      // Unit
                                    case "213":     // Packing unit
                                        this.CALLAZA_m_HandleMatrix38Row(pVal.Row, CLST);
                                        break;
                                }
                            }
                        }
                        else if ((pVal.ItemUID == "4" || pVal.ItemUID == "54") && (callaza_i_sboFormDoc != null))
                        {
                            // Card code, Customer
                            // Dátum potreby, Transakčný dátum

                            String CLST = "";

                            callaza_i_bIntrastatDoklad = this.CALLAZA_m_IntrastatDoklad(ref CLST);
                            // Here Mod is also true in add mode, so any Intrastat document being
                            // created gets row handling whatever its form type.
                            callaza_i_bIntrastatDokladMod = ((callaza_i_bIntrastatDoklad) && (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE || pVal.FormTypeEx == "142" || pVal.FormTypeEx == "149" || pVal.FormTypeEx == "139"));

                            // Header items and row defaults are written only in add mode; for
                            // existing documents only the two flags are refreshed.
                            if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                            {
                                this.CALLAZA_m_SetItemsHead(CLST);

                                if (callaza_i_bIntrastatDokladMod == true)
                                {
                                    // The non-standard fill goes through CALLAZA_m_SetItemsRowI
                                    // with all columns, which fills only empty cells and so keeps
                                    // codes the user already typed.
                                    this.CALLAZA_m_HandleMatrix38Rows(false, CLST);
                                }
                            }
                        }
                    }
                    else if (pVal.FormTypeEx == "-150" && pVal.ItemUID == "U_CALLAZA_KOD")
                    {
                        callaza_i_sboForm150UDF = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                        // Cached before the call because CALLAZA_m_HandleCS150 reads the form from
                        // this field, not from the event.
                        this.CALLAZA_m_HandleCS150(pVal);
                    }
                    else if (pVal.FormTypeEx == "-1473000075" && pVal.ItemUID == "U_CALLAZA_KOD")
                    {
                        _sboForm1473000075UDF = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                        this.m_HandleCS1473000075(pVal);
                    }
                }
            }
            catch { }
            base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Records the target of a code picker before SAP opens it. For matrix 38 column
        /// U_CALLAZA_KOD it stores form, matrix, columns, row and current value in
        /// p_PickerParamDOC; for the item UDF forms it stores form and value in p_PickerParamMAT.
        /// An empty current code stores nothing, so no preset or write-back is arranged.
        /// </summary>
        protected override void CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID == "38" && (pVal.ColUID == "U_CALLAZA_KOD"))
                {
                    String KOD = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID), pVal.ItemUID, pVal.ColUID, pVal.Row).ToString();
                    if (KOD != "")
                    {
                        // Init is the request marker that the next FORM_LOAD looks for. ColPOPIS
                        // and ValuePOPIS stay empty, and DOC write-back uses only the KOD and MJ
                        // columns.
                        CALLAZA_p_AddOn.p_PickerParamDOC["Init"] = "IS_KOD_DOC";
                        CALLAZA_p_AddOn.p_PickerParamDOC["Form"] = pVal.FormUID;
                        CALLAZA_p_AddOn.p_PickerParamDOC["Value"] = KOD;
                        CALLAZA_p_AddOn.p_PickerParamDOC["Mtx"] = pVal.ItemUID;
                        CALLAZA_p_AddOn.p_PickerParamDOC["ColKOD"] = "U_CALLAZA_KOD";
                        CALLAZA_p_AddOn.p_PickerParamDOC["ColMJ"] = "U_CALLAZA_MJ";
                        CALLAZA_p_AddOn.p_PickerParamDOC["ColPOPIS"] = "";
                        CALLAZA_p_AddOn.p_PickerParamDOC["ValuePOPIS"] = "";
                        // Row is stored as the event's int row number, matching the (Int32) cast
                        // in m_HandleFormPickerGet.
                        CALLAZA_p_AddOn.p_PickerParamDOC["Row"] = pVal.Row;
                    }
                }
                else if (pVal.FormTypeEx == "-150" && pVal.ItemUID == "U_CALLAZA_KOD")
                {
                    // Číselník Materiálu, Kód

                    String KOD = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID), pVal.ItemUID).ToString();
                    if (KOD != "")
                    {
                        CALLAZA_p_AddOn.p_PickerParamMAT["Init"] = "IS_KOD_MAT";
                        CALLAZA_p_AddOn.p_PickerParamMAT["Form"] = pVal.FormUID;
                        CALLAZA_p_AddOn.p_PickerParamMAT["Value"] = KOD;
                    }
                }
                else if (pVal.FormTypeEx == "-1473000075" && pVal.ItemUID == "U_CALLAZA_KOD")
                {
                    String KOD = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID), pVal.ItemUID).ToString();

                    if (KOD != "")
                    {
                        CALLAZA_p_AddOn.p_PickerParamMAT["Init"] = "IS_KOD_MAT";
                        CALLAZA_p_AddOn.p_PickerParamMAT["Form"] = pVal.FormUID;
                        CALLAZA_p_AddOn.p_PickerParamMAT["Value"] = KOD;
                    }
                }
            }
            catch (System.Exception callaza_er_e)
            {
                String pozriet = callaza_er_e.Message;
            }

            base.CALLAZA_m_PICKER_CLICKED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Keeps U_CALLAZA_DATF and the validation date in step with the selected TYPD, either from
        /// the UDF side form or from the hidden combo on the main form. It also handles combo
        /// 10000329 on document forms.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (this.CALLAZA_m_EnabledAction(false) == true)
                {
                    // On the UDF side form, a change of U_CALLAZA_TYPD picks which document item
                    // becomes U_CALLAZA_DATF: P takes item 10, V item 12, T item 46, D item 1000,
                    // and any other value an empty date.
                    if (callaza_i_alFormsToOperateUDF.Contains(pVal.FormTypeEx) == true &&
                        pVal.ItemUID == "U_CALLAZA_TYPD")
                    {
                        // FA vystaveny, FA prijata, DL vystaveny, DL prijaty,DB vystaveny,DB prijaty,PO vystavena - UDFko

                        String TYPD = "";
                        // The value is read from the cached UDF form when one exists, otherwise
                        // from the event's form.
                        if (callaza_i_sboFormDocUDF != null)
                        {
                            TYPD = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDocUDF, pVal.ItemUID).ToString();
                        }
                        else
                        {
                            TYPD = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(pVal.FormUID, pVal.ItemUID).ToString();
                        }

                        String CALLAZA_EDATF = "";
                        switch (TYPD)
                        {
                            case "P":
                                CALLAZA_EDATF = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDoc, "10").ToString();
                                break;
                            case "V":
                                CALLAZA_EDATF = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDoc, "12").ToString();
                                break;
                            case "T":
                                CALLAZA_EDATF = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDoc, "46").ToString();
                                break;
                            case "D":
                                CALLAZA_EDATF = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDoc, "1000").ToString();
                                break;
                            default:
                                CALLAZA_EDATF = "";
                                break;
                        }

                        if (callaza_i_sboFormDocUDF != null)
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDocUDF, "U_CALLAZA_DATF", CALLAZA_EDATF);
                        }
                        else
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(pVal.FormUID, "U_CALLAZA_DATF", CALLAZA_EDATF);
                        }

                        // The validation date follows the new DATF: it is converted to SQL form
                        // when set and becomes "00000000" when empty.
                        if (CALLAZA_EDATF != "")
                        {
                            callaza_i_sValidationDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_EDATF, false, this.CALLAZA_p_SboCompany);
                        }
                        else
                        {
                            callaza_i_sValidationDate = "00000000";
                        }
                    }

                    // Same mapping as above, but here the value comes from the hidden combo on the
                    // main document form that is bound to U_CALLAZA_TYPD.
                    if (callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx) == true &&
                        pVal.ItemUID == "CALLAZA_CTYPD")
                    {
                        // FA vystaveny, FA prijata, DL vystaveny, DL prijaty,DB vystaveny,DB prijaty,PO vystavena - standard

                        String TYPD = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDoc, pVal.ItemUID).ToString();

                        String CALLAZA_EDATF = "";
                        switch (TYPD)
                        {
                            case "P":
                                CALLAZA_EDATF = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDoc, "10").ToString();
                                break;
                            case "V":
                                CALLAZA_EDATF = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDoc, "12").ToString();
                                break;
                            case "T":
                                CALLAZA_EDATF = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDoc, "46").ToString();
                                break;
                            case "D":
                                CALLAZA_EDATF = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboFormDoc, "1000").ToString();
                                break;
                            default:
                                CALLAZA_EDATF = "";
                                break;
                        }

                        // Without a cached UDF form, U_CALLAZA_DATF is not written in this branch;
                        // only the validation date changes.
                        if (callaza_i_sboFormDocUDF != null)
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDocUDF, "U_CALLAZA_DATF", CALLAZA_EDATF);
                        }

                        if (CALLAZA_EDATF != "")
                        {
                            callaza_i_sValidationDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_EDATF, false, this.CALLAZA_p_SboCompany);
                        }
                        else
                        {
                            callaza_i_sValidationDate = "00000000";
                        }
                    }

                    // When the entry selected in combo 10000329 names one of the handled object
                    // types by value or by description, and the cached document form has a
                    // different type than the event's form, item 4 of the cached document is
                    // clicked.
                    if (pVal.ItemUID == "10000329")
                    {
                        // Objekt - Zmena aktuálnej obrazovky

                        ValidValue SFORM_Type_o = ((ComboBox)CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item(pVal.ItemUID).Specific).Selected;
                        if (callaza_i_alFormsToOperateObjType.Contains(SFORM_Type_o.Description) == true ||
                            callaza_i_alFormsToOperateObjType.Contains(SFORM_Type_o.Value) == true)
                        {
                            // FA vystaveny, FA prijata, DL vystaveny, DL prijaty,DB vystaveny,DB prijaty,PO vystavena

                            if (callaza_i_sboFormDoc != null)
                            {
                                // The matrix check makes sure the cached document was fully set up
                                // by FORM_ACTIVATE before it is clicked.
                                if (callaza_i_sboFormDoc.TypeEx != pVal.FormTypeEx && callaza_i_sboMatrix38 != null)
                                {
                                    callaza_i_sboFormDoc.Items.Item("4").Click(BoCellClickType.ct_Regular);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// In add mode, validating header items 4 or 54 re-evaluates the Intrastat flags and fills
        /// row columns without overwriting user values. Unlike LOST_FOCUS, it does not rewrite the
        /// hidden header items.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (this.CALLAZA_m_EnabledAction(false) == true &&
                    callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx) == true &&
                    pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                {
                    // Add mode

                    if (pVal.ItemUID == "4" || pVal.ItemUID == "54")
                    {
                        // Card code, Customer
                        // Dátum potreby, Transakčný dátum

                        if (callaza_i_sboFormDoc != null)
                        {
                            String CLST = "";
                            callaza_i_bIntrastatDoklad = this.CALLAZA_m_IntrastatDoklad(ref CLST);
                            // The outer condition already requires add mode, so Mod here always
                            // equals callaza_i_bIntrastatDoklad.
                            callaza_i_bIntrastatDokladMod = ((callaza_i_bIntrastatDoklad) && (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE || pVal.FormTypeEx == "142" || pVal.FormTypeEx == "149" || pVal.FormTypeEx == "139"));

                            if (callaza_i_bIntrastatDokladMod == true)
                            {
                                this.CALLAZA_m_HandleMatrix38Rows(false, CLST);
                            }
                        }
                    }
                }
            }
            catch { }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Runs before an item press. On a document, button 1 with Mod set and an editable
        /// U_CALLAZA_INTR column runs CALLAZA_m_TestSpravnostiVyplneniaUDF, and a false result
        /// cancels the press. It also checks item UDF codes on add or update, remembers copy-from,
        /// and routes picker buttons to m_HandleFormPickerGet. The base handler is not called from
        /// here.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Starts true, so the press goes ahead unless the check returns false. An exception
            // caught below also leaves it true.
            BubbleEvent = true;
            try
            {
                if (this.CALLAZA_m_EnabledAction(false) == true)
                {
                    if (callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx) == true)
                    {
                        // Both conditions on the document are rechecked on every press, so hiding
                        // or locking U_CALLAZA_INTR turns the save check off.
                        if (callaza_i_bIntrastatDokladMod == true &&
                            pVal.ItemUID == "1" &&
                            this.CALLAZA_m_GetMatrix38ItemEditable("U_CALLAZA_INTR") == true)
                        {
                            // Matice dokladu
                            if (this.CALLAZA_m_TestSpravnostiVyplneniaUDF() == false)
                            {
                                BubbleEvent = false;
                            }
                        }
                    }
                    else if (pVal.FormTypeEx == "150")
                    {
                        // The item-form check only shows a message. BubbleEvent stays true, so the
                        // press goes ahead even when codes fail.
                        if (pVal.ItemUID == "1" &&
                            (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE ||
                            pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE) &&
                            callaza_i_sboForm150UDF != null)
                        {
                            this.CALLAZA_m_SuPlatneCiselniky150();
                        }
                    }
                    else if (pVal.FormTypeEx == "1473000075")
                    {
                        if (pVal.ItemUID == "1" &&
                            (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE ||
                            pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE) &&
                            _sboForm1473000075UDF != null)
                        {
                            this.m_SuPlatneCiselniky1473000075();
                        }
                    }
                    else if (pVal.FormTypeEx == "425")
                    {
                        // Copy from

                        if (pVal.ItemUID == "49")
                        {
                            // OK button

                            if (callaza_i_bIntrastatDokladMod == true)
                            {
                                // Formulár je editovatelný prípadom možného kopirovania

                                _bCopyFrom = true;
                            }
                            else
                            {
                                // An OK on form 425 while the document is not in Intrastat mode
                                // clears any pending click.
                                _bCopyFrom = false;
                            }
                        }
                    }
                    else if (pVal.FormTypeEx == _sPickerFormPOL)
                    {
                        // Both buttons go through m_HandleFormPickerGet; it writes back only when
                        // OK finds a selected row with a code, and both reset the shared state.
                        if (pVal.ItemUID == "1" ||              // button vybrat 
                            pVal.ItemUID == "2")                // button zrusit
                        {
                            this.m_HandleFormPickerGet("IS_KOD_POL", ref pVal);
                        }
                    }
                    else if (pVal.FormTypeEx == _sPickerFormDOC)
                    {
                        if (pVal.ItemUID == "1" ||              // button vybrat 
                        pVal.ItemUID == "2")                    // button zrusit
                        {
                            this.m_HandleFormPickerGet("IS_KOD_DOC", ref pVal);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// A double-click on a recorded picker form goes to m_HandleFormPickerGet. That method acts
        /// only on item 4 and takes the code of the clicked row.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (this.CALLAZA_m_EnabledAction(false) == true)
                {
                    if (pVal.FormTypeEx == _sPickerFormPOL)
                    {
                        this.m_HandleFormPickerGet("IS_KOD_POL", ref pVal);
                    }
                    else if (pVal.FormTypeEx == _sPickerFormDOC)
                    {
                        this.m_HandleFormPickerGet("IS_KOD_DOC", ref pVal);
                    }
                }
            }
            catch (System.Exception callaza_er_e)
            {
                String pozriet = callaza_er_e.Message;
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Sets the cached forms back to null when their forms close, so later handlers test null
        /// and do not use a closed form. Closing a recorded picker form counts as finishing the
        /// picker.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (this.CALLAZA_m_EnabledAction(false) == true)
                {
                    switch (pVal.FormTypeEx)
                    {
                        case "-150":
                            callaza_i_sboForm150UDF = null;
                            break;

                        case "-1473000075":
                            _sboForm1473000075UDF = null;
                            break;
                    }

                    // The cached document is cleared when any handled document form closes, even
                    // one that was not the cached form.
                    if (callaza_i_alFormsToOperate.Contains(pVal.FormTypeEx) == true)
                    {
                        // FA vystaveny, FA prijata, DL vystaveny, DL prijaty,DB vystaveny,DB prijaty,PO vystavena

                        callaza_i_sboFormDoc = null;
                        callaza_i_sboFormDocUDF = null;
                        callaza_i_sboMatrix38 = null;
                    }

                    // Closing the picker ends the round trip without a chosen code;
                    // m_HandleFormPickerGet only resets the shared parameters.
                    if (pVal.FormTypeEx == _sPickerFormPOL)
                    {
                        this.m_HandleFormPickerGet("IS_KOD_POL", ref pVal);
                    }
                    else if (pVal.FormTypeEx == _sPickerFormDOC)
                    {
                        this.m_HandleFormPickerGet("IS_KOD_DOC", ref pVal);
                    }
                }
            }
            catch { }
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion INTERCEPT-EVENT-VOID

        #region CALLAZA-VOID

        /// <summary>
        /// Doubles single quotes before a value is substituted into an SQL template, for example
        /// O'K becomes O''K.
        /// </summary>
        private static String m_EscapeSql(String a_sValue)
        {
            return a_sValue == null ? null : a_sValue.Replace("'", "''");
        }

        /// <summary>
        /// Returns true only when CALLAZA_p_AddOnActive and CALLAZA_p_AddOnWasAllOK are both true.
        /// If the add-on is active but not all OK, it returns false and, when asked, shows a
        /// message with the main add-on's name in place of %par1%. An inactive add-on returns false
        /// silently. Every call in this class passes false.
        /// </summary>
        private bool CALLAZA_m_EnabledAction(Boolean callaza_a_bMessageBox)
        {
            Boolean callaza_l_bEnabledAction = false;

            try
            {
                if (CALLAZA_p_AddOn.CALLAZA_p_AddOnActive == true && CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK == true)
                {
                    callaza_l_bEnabledAction = true;
                }
                else if (CALLAZA_p_AddOn.CALLAZA_p_AddOnActive == true && CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK == false)
                {
                    if (callaza_a_bMessageBox == true)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_EnabledAction_01");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName);
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (System.Exception callaza_x_e)
            {
                throw callaza_x_e;
            }

            return callaza_l_bEnabledAction;
        }

        /// <summary>
        /// a_bStandard chooses between overwriting all Intrastat columns (CALLAZA_m_SetItemsRow)
        /// and filling only empty cells (CALLAZA_m_SetItemsRowI). Rows without an item and rows
        /// that already have any U_CALLAZA_INTR value are skipped.
        /// </summary>
        private void CALLAZA_m_HandleMatrix38Rows(Boolean a_bStandard, String a_sCLST)
        {
            try
            {
                // BinarySearch finds the cached document's form type in the sorted list; the same
                // index then selects its NP flag. If the type is not found, the negative index
                // makes the indexer throw, and the catch below shows the message.
                Int32 callaza_l_iIndex = callaza_i_alFormsToOperate.BinarySearch(callaza_i_sboFormDoc.TypeEx); // pozicia v arrayListe
                String callaza_l_sNakupPredaj = callaza_i_alFormsToOperateNP[callaza_l_iIndex].ToString();

                String callaza_l_sItemCode = "";

                // Each row has its own try, so one row that fails to fill does not stop the rows
                // after it.
                for (int callaza_p_iRow = 1; callaza_p_iRow <= callaza_i_sboMatrix38.RowCount; callaza_p_iRow++)
                {
                    try
                    {
                        // Matice dokladu

                        callaza_l_sItemCode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "1", callaza_p_iRow);  // #

                        if ((callaza_l_sItemCode != "") &&
                            (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_INTR", callaza_p_iRow) == ""))
                        {
                            if (a_bStandard)
                            {
                                this.CALLAZA_m_SetItemsRow(callaza_p_iRow, callaza_l_sItemCode, callaza_l_sNakupPredaj, a_sCLST);
                            }
                            else
                            {
                                this.CALLAZA_m_SetItemsRowI(callaza_p_iRow, callaza_l_sItemCode, callaza_l_sNakupPredaj, true, a_sCLST);
                            }
                        }
                    }
                    catch { }
                }
            }
            catch (System.Exception callaza_er_e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_er_e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Used after a quantity or unit change. Only a row already marked "I" is touched, and only
        /// its weight and quantity are recomputed, through CALLAZA_m_SetItemsRowI with
        /// a_bAllColumns false.
        /// </summary>
        private void CALLAZA_m_HandleMatrix38Row(int a_iRow, String a_sCLST)
        {
            try
            {
                Int32 callaza_l_iIndex = callaza_i_alFormsToOperate.BinarySearch(callaza_i_sboFormDoc.TypeEx); // pozicia v arrayListe
                String callaza_l_sNakupPredaj = callaza_i_alFormsToOperateNP[callaza_l_iIndex].ToString();

                String callaza_l_sItemCode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "1", a_iRow);    // #

                if ((callaza_l_sItemCode != "") &&
                    (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_INTR", a_iRow) == "I"))
                {
                    this.CALLAZA_m_SetItemsRowI(a_iRow, callaza_l_sItemCode, callaza_l_sNakupPredaj, false, a_sCLST);
                }
            }
            catch (System.Exception callaza_er_e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_er_e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Row-data overload: recomputes weights from an item row that was already fetched, always
        /// overwriting what the user entered.
        /// </summary>
        private void CALLAZA_m_HandleHmot(int callaza_a_iRow, DataRow a_drOITM)
        {
            try
            {
                this.CALLAZA_m_SetWeightItems(callaza_a_iRow, a_drOITM, true);
            }
            catch (System.Exception callaza_er_e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_er_e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Save-time overload. It fetches the item's weight data with the N or P weight query and
        /// recomputes with a_bComputeAlways false, which keeps non-zero user entries on qualifying
        /// non-inventory items. When the query returns no row, the matrix row is left unchanged.
        /// </summary>
        private void CALLAZA_m_HandleHmot(int callaza_a_iRow, String callaza_a_sNakupPredaj)
        {
            DataTable callaza_l_dtTemp = null;

            try
            {
                String callaza_l_sItemCode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "1", callaza_a_iRow);  // #

                String callaza_l_sSelect;

                if (callaza_a_sNakupPredaj == "N")
                {
                    callaza_l_sSelect = callaza_i_sSelectOITMhmotN;
                }
                else
                {
                    callaza_l_sSelect = callaza_i_sSelectOITMhmotP;
                }

                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", m_EscapeSql(callaza_l_sItemCode));

                callaza_l_dtTemp = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);

                if (callaza_l_dtTemp.Rows.Count > 0)
                {
                    this.CALLAZA_m_SetWeightItems(callaza_a_iRow, callaza_l_dtTemp.Rows[0], false);
                }
            }
            catch (System.Exception callaza_er_e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_er_e.Message, 1, "", "", "");
            }
            finally
            {
                // The table is disposed even when the lookup or the weight write throws.
                if (callaza_l_dtTemp != null)
                {
                    callaza_l_dtTemp.Dispose();
                    callaza_l_dtTemp = null;
                }
            }
        }

        /// <summary>
        /// After KOD is left on the -150 item UDF form, looks up the matching MJ with the CZ or SK
        /// query and writes it to U_CALLAZA_MJ. Nothing happens when the MJ field is disabled, and
        /// an empty lookup result leaves MJ as it was.
        /// </summary>
        private void CALLAZA_m_HandleCS150(ItemEvent pVal)
        {
            Boolean callaza_l_bFrozen = false;
            try
            {
                // Číselník Materiálu, Mernej jednotky

                if (callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_MJ").Enabled == true)
                {
                    // Mernej jednotky

                    String callaza_l_sKOD = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboForm150UDF, pVal.ItemUID).ToString();

                    String callaza_l_sSelectIOCSmj;

                    if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                    {
                        callaza_l_sSelectIOCSmj = callaza_i_sSelectIOCSmjCZ;
                    }
                    else
                    {
                        callaza_l_sSelectIOCSmj = callaza_i_sSelectIOCSmjSK;
                    }

                    callaza_l_sSelectIOCSmj = callaza_l_sSelectIOCSmj.Replace("callaza_parameter1", m_EscapeSql(callaza_l_sKOD));
                    String callaza_l_sRowValue = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelectIOCSmj);
                    if (callaza_l_sRowValue != "")
                    {
                        // The form is frozen around the write so it redraws once. The flag lets
                        // finally unfreeze it if the write throws.
                        callaza_i_sboForm150UDF.Freeze(true);
                        callaza_l_bFrozen = true;
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboForm150UDF, "U_CALLAZA_MJ", callaza_l_sRowValue);
                        callaza_i_sboForm150UDF.Freeze(false);
                        callaza_i_sboForm150UDF.Update();
                    }
                }
            }
            catch (System.Exception callaza_er_e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_er_e.Message, 1, "", "", "");
            }
            finally
            {
                if (callaza_l_bFrozen)
                {
                    callaza_i_sboForm150UDF.Freeze(false);
                }
            }
        }

        /// <summary>
        /// Same as CALLAZA_m_HandleCS150, for the -1473000075 form and its cached field.
        /// </summary>
        private void m_HandleCS1473000075(ItemEvent pVal)
        {
            Boolean callaza_l_bFrozen = false;
            try
            {
                // Číselník Materiálu, Mernej jednotky

                if (_sboForm1473000075UDF.Items.Item("U_CALLAZA_MJ").Enabled == true)
                {
                    // Mernej jednotky

                    String callaza_l_sKOD = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(_sboForm1473000075UDF, pVal.ItemUID).ToString();

                    String callaza_l_sSelectIOCSmj;

                    if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                    {
                        callaza_l_sSelectIOCSmj = callaza_i_sSelectIOCSmjCZ;
                    }
                    else
                    {
                        callaza_l_sSelectIOCSmj = callaza_i_sSelectIOCSmjSK;
                    }

                    callaza_l_sSelectIOCSmj = callaza_l_sSelectIOCSmj.Replace("callaza_parameter1", m_EscapeSql(callaza_l_sKOD));
                    String callaza_l_sRowValue = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelectIOCSmj);
                    if (callaza_l_sRowValue != "")
                    {
                        _sboForm1473000075UDF.Freeze(true);
                        callaza_l_bFrozen = true;
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(_sboForm1473000075UDF, "U_CALLAZA_MJ", callaza_l_sRowValue);
                        _sboForm1473000075UDF.Freeze(false);
                        _sboForm1473000075UDF.Update();
                    }
                }
            }
            catch (System.Exception callaza_er_e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_er_e.Message, 1, "", "", "");
            }
            finally
            {
                if (callaza_l_bFrozen)
                {
                    _sboForm1473000075UDF.Freeze(false);
                }
            }
        }

        /// <summary>
        /// Adjusts the IOCS user-table form that the add-on asked to open. It selects the form,
        /// shortens its title, moves Cancel, gives focus to a hidden edit, disables matrix 3 and
        /// hides columns.
        /// </summary>
        private void CALLAZA_m_HandleFormUDT_IOCS(ItemEvent pVal)
        {
            try
            {
                Form callaza_l_SboForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                if (!callaza_l_SboForm.Selected)
                {
                    callaza_l_SboForm.Select();
                }

                String callaza_l_sCaption = callaza_l_SboForm.Title.ToString();
                // The title is cut after the first underscore, so "AB_Codes" becomes "Codes". A
                // title without an underscore is kept as it is.
                int callaza_l_ipolohazn = callaza_l_sCaption.IndexOf("_");
                if (callaza_l_ipolohazn >= 0)
                {
                    callaza_l_SboForm.Title = (String)callaza_l_sCaption.Substring(callaza_l_ipolohazn + 1);
                }

                callaza_l_SboForm.Items.Item("2").Left = callaza_l_SboForm.Items.Item("1").Left;  // tl. Cancel sa nachadza pod tl. OK

                // The click below gives focus to this hidden edit before item 3 is disabled, so no
                // matrix cell keeps focus.
                Item callaza_l_sboItem = callaza_l_SboForm.Items.Add("CALLAZA_EIOCS", BoFormItemTypes.it_EDIT);
                callaza_l_sboItem.Top = 0;      // musí byť 0 - 2018-05-05
                callaza_l_sboItem.Left = 2000;  // vpravo, aby nespôsobovala problémy pri zmene veľkosti okna s maticou
                callaza_l_sboItem.Width = 1;    // neviditelná, aby nespôsobovala problémy pri zmene veľkosti okna s maticou
                callaza_l_sboItem.Height = 1;   // neviditelná, aby nespôsobovala problémy pri zmene veľkosti okna s maticou
                callaza_l_SboForm.Items.Item("CALLAZA_EIOCS").Click(BoCellClickType.ct_Regular);

                callaza_l_SboForm.Items.Item("3").Enabled = false;

                Matrix callaza_l_sboMatrix = (Matrix)callaza_l_SboForm.Items.Item("3").Specific;

                callaza_l_sboMatrix.Columns.Item("U_CALLAZA_OCS").Visible = false;
                callaza_l_sboMatrix.Columns.Item("U_CALLAZA_PL").Visible = false;
                callaza_l_sboMatrix.Columns.Item("U_CALLAZA_INDT").Visible = false;
                callaza_l_sboMatrix.Columns.Item("U_CALLAZA_IM").Visible = false;
                callaza_l_sboMatrix.Columns.Item("U_CALLAZA_EX").Visible = false;
                callaza_l_sboMatrix.Columns.Item("U_CALLAZA_PNMC").Visible = false;
                callaza_l_sboMatrix.Columns.Item("U_CALLAZA_PPL").Visible = false;

                callaza_l_sboMatrix.Columns.Item("2").Visible = false;
                callaza_l_sboMatrix.Columns.Item("Code").Visible = false;
                callaza_l_sboMatrix.Columns.Item("Name").Visible = false;
            }
            catch (System.Exception callaza_er_e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_er_e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Save check for an Intrastat document. If no row is marked "I", only the code-table
        /// checks of CALLAZA_m_SuPlatneCiselniky decide. Otherwise it recomputes weights of "I"
        /// rows whose column 40 is "O" and resolves the document date that TYPD selects. It writes
        /// that date to CALLAZA_EDATF when it differs from DATF, and fails with a message when TYPD
        /// or the date is empty. Returns false on any failure.
        /// </summary>
        private Boolean CALLAZA_m_TestSpravnostiVyplneniaUDF()
        {
            // Kontrola spravnosti udajov pred pridavanim dokladu

            Boolean callaza_l_bOK = true;

            String callaza_l_TYPD = "";                     // T/D/P/-
            String callaza_l_CALLAZA_EDATF = "";
            String callaza_l_CALLAZA_EDATP = "";
            String callaza_l_CALLAZA_EDATD = "";
            String callaza_l_CALLAZA_EDATu = "";

            int callaza_l_iCountRows;

            Boolean callaza_l_bEditForIntrastat = false;

            try
            {
                callaza_l_iCountRows = callaza_i_sboMatrix38.RowCount;
                for (Int32 callaza_l_iActRow = 1; callaza_l_iActRow <= callaza_l_iCountRows; callaza_l_iActRow++)
                {
                    // The first "I" row is enough to switch on the steps below.
                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_INTR", callaza_l_iActRow) == "I")
                    {
                        callaza_l_bEditForIntrastat = true;
                        break;
                    }
                }

                if (callaza_l_bEditForIntrastat)
                {
                    // Frozen during the tab switch and the weight writes. Finally unfreezes and
                    // updates only when the form was frozen here, which the same flag tracks.
                    callaza_i_sboFormDoc.Freeze(true);

                    // The form is put on pane 1 for the weight recomputation and returned to the
                    // user's pane afterwards.
                    int callaza_l_TabNumber = callaza_i_sboFormDoc.PaneLevel;
                    if (callaza_l_TabNumber != 1)
                    {
                        // Zmena tabu

                        callaza_i_sboFormDoc.PaneLevel = 1;
                    }

                    // Same sorted-list lookup as in the row handlers; the NP flag picks the weight
                    // query for every row below.
                    String callaza_l_NP = callaza_i_alFormsToOperateNP[callaza_i_alFormsToOperate.BinarySearch(callaza_i_sboFormDoc.TypeEx)].ToString();

                    callaza_l_iCountRows = callaza_i_sboMatrix38.RowCount;
                    for (Int32 callaza_l_iActRow = 1; callaza_l_iActRow <= callaza_l_iCountRows; callaza_l_iActRow++)
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "40", callaza_l_iActRow) == "O" &&
                            CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_INTR", callaza_l_iActRow) == "I")
                        {
                            this.CALLAZA_m_HandleHmot(callaza_l_iActRow, callaza_l_NP);
                        }
                    }

                    if (callaza_l_TabNumber != 1)
                    {
                        // Navrat do tabu

                        callaza_i_sboFormDoc.PaneLevel = callaza_l_TabNumber;
                    }

                    // Kontrola

                    DBDataSource Dbs = callaza_i_sboFormDoc.DataSources.DBDataSources.Item(0);

                    // Header values are read from data source 0, the document table, not from the
                    // hidden items on the form.
                    callaza_l_TYPD = Dbs.GetValue("U_CALLAZA_TYPD", 0).Trim();
                    callaza_l_CALLAZA_EDATF = Dbs.GetValue("U_CALLAZA_DATF", 0).Trim();
                    if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_TYPD) == true)
                    {
                        // An empty TYPD falls back to the add-on's default CALLAZA_p_TYPD. If that
                        // is empty too, error _02 is shown and the result is false.
                        callaza_l_TYPD = CALLAZA_p_Bussiness.CALLAZA_p_TYPD;
                    }

                    if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_TYPD) == false)
                    {
                        switch (callaza_l_TYPD)
                        {
                            case "P":
                                // P selects DocDate, V DocDueDate, T TaxDate and D VatDate as the
                                // document date to check.
                                callaza_l_CALLAZA_EDATD = "DocDate";
                                break;
                            case "V":
                                callaza_l_CALLAZA_EDATD = "DocDueDate";
                                break;
                            case "T":
                                callaza_l_CALLAZA_EDATD = "TaxDate";
                                break;
                            case "D":
                                callaza_l_CALLAZA_EDATD = "VatDate";
                                break;
                        }

                        callaza_l_CALLAZA_EDATu = Dbs.GetValue(callaza_l_CALLAZA_EDATD, 0).Trim();
                        if (callaza_l_CALLAZA_EDATu != "")
                        {
                            // The date field picked by the type wins over a stored U_CALLAZA_DATF
                            // that differs from it. The hidden edit is then rewritten below in SAP
                            // format.
                            if (callaza_l_CALLAZA_EDATF != callaza_l_CALLAZA_EDATu)
                            {
                                callaza_l_CALLAZA_EDATP = callaza_l_CALLAZA_EDATu;
                            }
                            else
                            {
                                callaza_l_CALLAZA_EDATP = callaza_l_CALLAZA_EDATF;
                            }
                        }
                        else
                        {
                            // An empty chosen date fails with error _01.
                            callaza_l_bOK = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestSpravnostiVyplneniaUDF_01");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                    else
                    {
                        callaza_l_bOK = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestSpravnostiVyplneniaUDF_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }

                    // Written only when the chosen date differs from DATF. For example, with DATF
                    // d1 and the TYPD-selected date d2, d2 is written in SAP format; with both
                    // equal, nothing is written.
                    if (callaza_l_bOK == true &&
                        CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_CALLAZA_EDATP) == false)
                    {
                        if (callaza_l_CALLAZA_EDATF != callaza_l_CALLAZA_EDATP)
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_EDATF", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_CALLAZA_EDATP));

                            if (callaza_i_sboFormDocUDF != null)
                            {
                                callaza_i_sboFormDocUDF.Update();
                            }
                        }
                    }
                }
            }
            catch (System.Exception callaza_er_e)
            {
                throw callaza_er_e;
            }
            finally
            {
                if (callaza_l_bEditForIntrastat == true)
                {
                    callaza_i_sboFormDoc.Freeze(false);
                    callaza_i_sboFormDoc.Update();  // ak doslo ku zmene
                }
            }

            // Code-table checks run only after the date checks pass, so a date failure and a code
            // failure never show together.
            if (callaza_l_bOK == true)
            {
                callaza_l_bOK = this.CALLAZA_m_SuPlatneCiselniky();
            }

            return callaza_l_bOK;
        }

        /// <summary>
        /// Writes header Intrastat defaults into the hidden bound items in add mode. For an
        /// Intrastat document, DO, DP and DOPR come from the BP, then the add-on defaults, then
        /// "-". TYPD is always the add-on default, and the date is the document date that default
        /// selects. Otherwise every field becomes "-" and the date is emptied.
        /// </summary>
        private void CALLAZA_m_SetItemsHead(String callaza_a_sCLST)
        {
            try
            {
                if (callaza_i_sboFormDocUDF != null)
                {
                    callaza_i_sboFormDocUDF.Freeze(true);
                }

                DBDataSource Dbs = null;

                if (callaza_i_bIntrastatDoklad == true)
                {
                    String callaza_l_TYPD = CALLAZA_p_Bussiness.CALLAZA_p_TYPD;     // T/D/P/-

                    Dbs = callaza_i_sboFormDoc.DataSources.DBDataSources.Item("OCRD");  // BP

                    String callaza_l_CALLAZA_DO = Dbs.GetValue("U_CALLAZA_DO", 0).Trim();
                    if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_CALLAZA_DO) == true)
                    {
                        // Fallback chain: BP value, then CALLAZA_p_Bussiness.p_DO, then "-". For
                        // example, an empty BP field and an empty default give "-". DP and DOPR
                        // below follow the same chain.
                        callaza_l_CALLAZA_DO = CALLAZA_p_Bussiness.p_DO;
                    }

                    if (callaza_l_CALLAZA_DO == "")
                    {
                        callaza_l_CALLAZA_DO = "-";
                    }

                    String callaza_l_CALLAZA_DP = Dbs.GetValue("U_CALLAZA_DP", 0).Trim();
                    if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_CALLAZA_DP) == true)
                    {
                        callaza_l_CALLAZA_DP = CALLAZA_p_Bussiness.p_DP;
                    }

                    if (callaza_l_CALLAZA_DP == "")
                    {
                        callaza_l_CALLAZA_DP = "-";
                    }

                    String callaza_l_CALLAZA_DOPR = Dbs.GetValue("U_CALLAZA_DOPR", 0).Trim();
                    if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_CALLAZA_DOPR) == true)
                    {
                        callaza_l_CALLAZA_DOPR = CALLAZA_p_Bussiness.p_DOPR;
                    }

                    if (callaza_l_CALLAZA_DOPR == "")
                    {
                        callaza_l_CALLAZA_DOPR = "-";
                    }

                    // Switches from the OCRD source to data source 0 to read the document dates.
                    Dbs = callaza_i_sboFormDoc.DataSources.DBDataSources.Item(0);

                    String callaza_l_CALLAZA_EDATF = "";

                    switch (callaza_l_TYPD)
                    {
                        case "P":
                            callaza_l_CALLAZA_EDATF = Dbs.GetValue("DocDate", 0).Trim();
                            break;
                        case "V":
                            callaza_l_CALLAZA_EDATF = Dbs.GetValue("DocDueDate", 0).Trim();
                            break;
                        case "T":
                            callaza_l_CALLAZA_EDATF = Dbs.GetValue("TaxDate", 0).Trim();
                            break;
                        case "D":
                            callaza_l_CALLAZA_EDATF = Dbs.GetValue("VatDate", 0).Trim();
                            break;
                        default:
                            callaza_l_CALLAZA_EDATF = "";
                            break;
                    }

                    // Written into hidden items bound to the header UDFs, so the values reach the
                    // document fields and the UDF side form.
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_CCLST", callaza_a_sCLST);
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_CDO", callaza_l_CALLAZA_DO);
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_CDP", callaza_l_CALLAZA_DP);
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_CDOPR", callaza_l_CALLAZA_DOPR);
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_CTYPD", callaza_l_TYPD);

                    // The date comes from the data source in SQL form and is converted to SAP
                    // format before it is set in the edit.
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboFormDoc, "CALLAZA_EDATF", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_CALLAZA_EDATF));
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
            catch (System.Exception callaza_er_e)
            {
                throw callaza_er_e;
            }
            finally
            {
                // The UDF side form is unfrozen and updated so it shows the new header values,
                // even when a write above threw.
                if (callaza_i_sboFormDocUDF != null)
                {
                    callaza_i_sboFormDocUDF.Freeze(false);
                    callaza_i_sboFormDocUDF.Update();
                }
            }
        }

        /// <summary>
        /// Overwrites every Intrastat column of the row with the item's values. It sets "I" only if
        /// the flag is still empty, so an existing flag is kept. Items that fail
        /// CALLAZA_m_IntrastatPolozka are left untouched.
        /// </summary>
        private void CALLAZA_m_SetItemsRow(int callaza_a_iRow, String callaza_a_sItemCode, String callaza_a_sNakupPredaj, String a_sCLST)
        {
            try
            {
                String callaza_l_sSelect;

                if (callaza_a_sNakupPredaj == "N")
                {
                    callaza_l_sSelect = callaza_i_sSelectOITMvaluesN;
                }
                else
                {
                    callaza_l_sSelect = callaza_i_sSelectOITMvaluesP;
                }

                // callaza_parameter1 in the template is replaced by the escaped item code; N or P
                // decides which template is used.
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", m_EscapeSql(callaza_a_sItemCode));
                DataTable callaza_l_dtTemp = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);

                if (callaza_l_dtTemp.Rows.Count > 0)
                {
                    if (this.CALLAZA_m_IntrastatPolozka(callaza_l_dtTemp.Rows[0]))
                    {
                        String callaza_l_String;

                        callaza_l_String = callaza_l_dtTemp.Rows[0]["U_CALLAZA_KOD"].ToString();
                        CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_KOD", callaza_a_iRow, callaza_l_String);

                        callaza_l_String = callaza_l_dtTemp.Rows[0]["U_CALLAZA_MJ"].ToString();
                        CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_MJ", callaza_a_iRow, callaza_l_String);

                        callaza_l_String = callaza_l_dtTemp.Rows[0]["U_CALLAZA_KPOV"].ToString();
                        // KPOV fallback: an empty item KPOV becomes the BP's CLST only when
                        // CALLAZA_p_KPCS is "Y" and CLST is set. For example, an empty KPOV with
                        // KPCS "Y" and CLST "AB" writes "AB"; otherwise the empty value is
                        // written.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_String))
                        {
                            if (CALLAZA_p_Bussiness.CALLAZA_p_KPCS == "Y")
                            {
                                if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(a_sCLST))
                                {
                                    callaza_l_String = a_sCLST;
                                }
                            }
                        }
                        CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_KPOV", callaza_a_iRow, callaza_l_String);

                        callaza_l_String = callaza_l_dtTemp.Rows[0]["U_CALLAZA_REG"].ToString();
                        CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_REG", callaza_a_iRow, callaza_l_String);

                        // SZ is copied only when CALLAZA_p_CLCReq is "CZ"; otherwise the cell is
                        // left as it is.
                        if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                        {
                            callaza_l_String = callaza_l_dtTemp.Rows[0]["U_CALLAZA_SZ"].ToString();
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_SZ", callaza_a_iRow, callaza_l_String);
                        }

                        if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_INTR", callaza_a_iRow) == "")
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_INTR", callaza_a_iRow, "I");
                        }

                        // Weights are then recomputed from the item row already fetched,
                        // overwriting user values.
                        this.CALLAZA_m_HandleHmot(callaza_a_iRow, callaza_l_dtTemp.Rows[0]);
                    }
                }
            }
            catch (System.Exception callaza_er_e)
            {
                // Rethrown; CALLAZA_m_HandleMatrix38Rows catches it for that row only.
                throw callaza_er_e;
            }
        }

        /// <summary>
        /// With a_bAllColumns true it fills only empty Intrastat cells and then marks the row "I".
        /// With false it leaves the columns alone. In both cases, for a qualifying item, weight and
        /// quantity are recomputed and overwrite any earlier values.
        /// </summary>
        private void CALLAZA_m_SetItemsRowI(int callaza_a_iRow, String callaza_a_sItemCode, String callaza_a_sNakupPredaj, Boolean a_bAllColumns, String a_sCLST)
        {
            try
            {
                String callaza_l_sSelect;

                if (callaza_a_sNakupPredaj == "N")
                {
                    callaza_l_sSelect = callaza_i_sSelectOITMvaluesN;
                }
                else
                {
                    callaza_l_sSelect = callaza_i_sSelectOITMvaluesP;
                }

                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", m_EscapeSql(callaza_a_sItemCode));
                DataTable callaza_l_dtTemp = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);

                if (callaza_l_dtTemp.Rows.Count > 0)
                {
                    if (this.CALLAZA_m_IntrastatPolozka(callaza_l_dtTemp.Rows[0]))
                    {
                        if (a_bAllColumns)
                        {
                            String callaza_l_String;

                            if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_KOD", callaza_a_iRow) == "")
                            {
                                callaza_l_String = callaza_l_dtTemp.Rows[0]["U_CALLAZA_KOD"].ToString();
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_KOD", callaza_a_iRow, callaza_l_String);
                            }

                            if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_MJ", callaza_a_iRow) == "")
                            {
                                callaza_l_String = callaza_l_dtTemp.Rows[0]["U_CALLAZA_MJ"].ToString();
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_MJ", callaza_a_iRow, callaza_l_String);
                            }

                            if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_KPOV", callaza_a_iRow) == "")
                            {
                                callaza_l_String = callaza_l_dtTemp.Rows[0]["U_CALLAZA_KPOV"].ToString();
                                if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_String))
                                {
                                    if (CALLAZA_p_Bussiness.CALLAZA_p_KPCS == "Y")
                                    {
                                        if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(a_sCLST))
                                        {
                                            callaza_l_String = a_sCLST;
                                        }
                                    }
                                }
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_KPOV", callaza_a_iRow, callaza_l_String);
                            }

                            if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_REG", callaza_a_iRow) == "")
                            {
                                callaza_l_String = callaza_l_dtTemp.Rows[0]["U_CALLAZA_REG"].ToString();
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_REG", callaza_a_iRow, callaza_l_String);
                            }

                            if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                            {
                                if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_SZ", callaza_a_iRow) == "")
                                {
                                    callaza_l_String = callaza_l_dtTemp.Rows[0]["U_CALLAZA_SZ"].ToString();
                                    CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_SZ", callaza_a_iRow, callaza_l_String);
                                }
                            }

                            // Unlike CALLAZA_m_SetItemsRow, the flag is written without checking
                            // the current value.
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_INTR", callaza_a_iRow, "I");
                        }

                        this.CALLAZA_m_HandleHmot(callaza_a_iRow, callaza_l_dtTemp.Rows[0]);
                    }
                }
            }
            catch (System.Exception callaza_er_e)
            {
                throw callaza_er_e;
            }
        }

        /// <summary>
        /// Computes net weight (U_CALLAZA_HMOT) and supplementary quantity (U_CALLAZA_MNOZ) for one
        /// row. With a_bComputeAlways false, a non-zero value entered by the user on a
        /// non-inventory item whose TreeType is not "S" is kept.
        /// </summary>
        private void CALLAZA_m_SetWeightItems(int callaza_a_iRow, DataRow callaza_a_drOITM, Boolean a_bComputeAlways)
        {
            // Matrix numbers are converted from SAP to SQL format before parsing. In spite of its
            // name, callaza_l_decItemNetWeight holds column 11, the row quantity; column 213 is
            // the packing unit and NumInBS comes from the item row.
            Decimal callaza_l_decItemNetWeight = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "11", callaza_a_iRow)));                   // Množstvo
            Decimal callaza_l_decItemWeightQuantity = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "213", callaza_a_iRow)));    // Packing unit
            Decimal callaza_l_decNumInBS = CALLAZA_m_ParseDecimal(callaza_a_drOITM["NumInBS"].ToString());                                                                                          // Package qty.

            // Čistá hmotnost

            Boolean callaza_l_bExeptException = false;
            Decimal callaza_l_decHMOT;

            if (a_bComputeAlways == false)
            {
                // The user value is kept only when the item is non-inventory, its TreeType is not
                // "S", and the cell already holds a non-zero weight.
                if (callaza_a_drOITM["InvntItem"].ToString() == "N" && callaza_a_drOITM["TreeType"].ToString() != "S")
                {
                    if (CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_HMOT", callaza_a_iRow))) != 0)
                    {
                        // pouzivatel vyplnil - standard
                        callaza_l_bExeptException = true;
                    }
                }
            }

            if (callaza_l_bExeptException == false)
            {
                callaza_l_decHMOT = 0;

                Decimal callaza_l_decItemWeight = CALLAZA_m_ParseDecimal(callaza_a_drOITM["Weight"].ToString());                                                                                          // Weight1

                if (callaza_l_decItemWeight != 0)
                {
                    // The goods code is taken from the row's U_CALLAZA_KOD and falls back to the
                    // item's own code.
                    String callaza_l_sItemCode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_KOD", callaza_a_iRow);

                    if (callaza_l_sItemCode == "")
                    {
                        callaza_l_sItemCode = callaza_a_drOITM["U_CALLAZA_KOD"].ToString();
                    }

                    if (callaza_l_sItemCode != "")
                    {
                        // The validity condition is rebuilt from the current validation date
                        // before each lookup.
                        callaza_i_sPlatnostCiselnika = CALLAZA_p_Bussiness.CALLAZA_m_PodmienkaPlatnostiCiselnika(callaza_i_sValidationDate);

                        String callaza_l_sSelect = callaza_i_sSelectIOVHcnt.Replace("callaza_parameter1", m_EscapeSql(callaza_l_sItemCode));
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", callaza_i_sPlatnostCiselnika);

                        // A first value other than "0" from the IOVHcnt query sets the item weight
                        // to zero, so HMOT is written as 0.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect) != "0")
                        {
                            callaza_l_decItemWeight = 0;                                                                                                                                            // Weight1
                        }
                    }

                    if (callaza_l_decItemWeight != 0)
                    {
                        Int32 callaza_l_iItemWeightUnit = CALLAZA_m_ParseInt(callaza_a_drOITM["WUnit"].ToString());                                                                                             // Unit1

                        // Example: weight 2 in a unit whose factor is 1000000 gives 2 * 1000000 /
                        // 1000000 = 2. With NumInBS 4, packing unit 2 and quantity 10, HMOT = 2 /
                        // 4 * 2 * 10 = 10.
                        CALLAZA_m_GetWeightsProUnitInKGM(callaza_l_decItemWeight, callaza_l_iItemWeightUnit, out callaza_l_decHMOT);

                        callaza_l_decHMOT = (callaza_l_decHMOT / callaza_l_decNumInBS) * callaza_l_decItemWeightQuantity * callaza_l_decItemNetWeight;
                    }
                }

                // Written even when zero, so a recomputation clears an earlier weight.
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_HMOT", callaza_a_iRow, callaza_l_decHMOT.ToString());
            }

            // Suppl. measurement unit quantity

            callaza_l_bExeptException = false;
            Decimal callaza_l_decMNOZ;

            if (!a_bComputeAlways)
            {
                if (callaza_a_drOITM["InvntItem"].ToString() == "N" && callaza_a_drOITM["TreeType"].ToString() != "S")
                {
                    if (CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_MNOZ", callaza_a_iRow))) != 0)
                    {
                        // pouzivatel vyplnil - standard
                        callaza_l_bExeptException = true;
                    }
                }
            }

            if (callaza_l_bExeptException == false)
            {
                callaza_l_decMNOZ = 0;

                String callaza_l_sItemMeasureUnit = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_MJ", callaza_a_iRow);           // UNIT

                // The unit is taken from the row, else from the item; EmptyItem with "MJ" decides
                // whether it counts as empty.
                if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_sItemMeasureUnit, "MJ") == true)
                {
                    callaza_l_sItemMeasureUnit = callaza_a_drOITM["U_CALLAZA_MJ"].ToString();
                }

                if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_sItemMeasureUnit, "MJ") == false)
                {
                    // MNOZ = U_CALLAZA_HDMJ * packing unit * quantity, for example 0.5 * 2 * 10 =
                    // 10. Without a unit it is written as 0.
                    callaza_l_decMNOZ = CALLAZA_m_ParseDecimal(callaza_a_drOITM["U_CALLAZA_HDMJ"].ToString()) * callaza_l_decItemWeightQuantity * callaza_l_decItemNetWeight;
                }

                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(callaza_i_sboMatrix38, "U_CALLAZA_MNOZ", callaza_a_iRow, callaza_l_decMNOZ.ToString());
            }
        }

        /// <summary>
        /// Scales a weight by the factor that the OWGT query returns for the weight unit, then
        /// divides by 1000000. A zero weight skips the query, and a zero factor leaves the result
        /// at 0.
        /// </summary>
        private void CALLAZA_m_GetWeightsProUnitInKGM(Decimal callaza_a_dHmot, Int32 callaza_a_iHmotMJ, out Decimal callaza_a_dHmotKGM)
        {
            callaza_a_dHmotKGM = 0;

            if (callaza_a_dHmot != 0)
            {
                String callaza_l_sSelect = callaza_i_sSelectOWGT.Replace("callaza_parameter1", callaza_a_iHmotMJ.ToString());
                Decimal callaza_l_decHmotKGPR = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect));
                if (callaza_l_decHmotKGPR != 0)
                {
                    // Example: weight 3 with factor 500000 gives 3 * 500000 / 1000000 = 1.5.
                    callaza_a_dHmotKGM = callaza_a_dHmot * callaza_l_decHmotKGPR / 1000000;
                }
            }
        }

        /// <summary>
        /// Returns false when no document matrix is cached; a failed column lookup shows the error
        /// in a message box and also returns false.
        /// </summary>
        private Boolean CALLAZA_m_GetMatrix38ItemEditable(String callaza_a_sColumn)
        {
            Boolean callaza_l_bEnabled = false;

            try
            {
                if (callaza_i_sboMatrix38 != null)
                {
                    // A column counts as usable only if it is both editable and visible, so hiding
                    // U_CALLAZA_INTR turns off all Intrastat row handling.
                    callaza_l_bEnabled = (callaza_i_sboMatrix38.Columns.Item(callaza_a_sColumn).Editable && callaza_i_sboMatrix38.Columns.Item(callaza_a_sColumn).Visible);
                }
            }
            catch (System.Exception callaza_er_e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_er_e.Message, 1, "", "", "");
            }

            return callaza_l_bEnabled;
        }

        /// <summary>
        /// Decides from the BP data source whether the document is an Intrastat document. The
        /// result is true only when a card code is set and U_CALLAZA_CLST is non-empty and differs
        /// from CALLAZA_p_HomeCountry. CLST is returned through the ref parameter even when the
        /// result is false, and stays "" when no BP is loaded.
        /// </summary>
        private Boolean CALLAZA_m_IntrastatDoklad(ref String callaza_a_sCLST)
        {
            Boolean callaza_l_bIntrastat = false;
            callaza_a_sCLST = "";

            try
            {
                DBDataSource Dbs = callaza_i_sboFormDoc.DataSources.DBDataSources.Item("OCRD");

                if (Dbs.Size > 0)
                {
                    if (Dbs.GetValue("CardCode", 0).Trim() != "")
                    {
                        callaza_a_sCLST = Dbs.GetValue("U_CALLAZA_CLST", 0).Trim();
                        callaza_l_bIntrastat = (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_a_sCLST) && (callaza_a_sCLST != CALLAZA_p_AddOn.CALLAZA_p_HomeCountry));
                    }
                }
            }
            catch (SystemException callaza_er_e)
            {
                throw callaza_er_e;
            }

            return callaza_l_bIntrastat;
        }

        private Boolean CALLAZA_m_IntrastatPolozka(DataRow callaza_a_drTemp)
        {
            Boolean callaza_l_bIntrastatPolozka = false;

            try
            {
                if (callaza_a_drTemp["U_CALLAZA_ISIM"].ToString() == "Y")
                {
                    if (callaza_a_drTemp["ItemType"].ToString() == "I" || callaza_a_drTemp["ItemType"].ToString() == "F")
                    {
                        if (callaza_a_drTemp["InvntItem"].ToString() == "Y" ||
                            (callaza_a_drTemp["InvntItem"].ToString() == "N" && (callaza_a_drTemp["TreeType"].ToString() == "S" || !String.IsNullOrEmpty(callaza_a_drTemp["U_CALLAZA_KOD"].ToString()))))
                        {
                            callaza_l_bIntrastatPolozka = true;
                        }
                    }
                }
            }
            catch { }

            return callaza_l_bIntrastatPolozka;
        }

        /// <summary>
        /// Checks header and row codes against the code tables, using the U_CALLAZA_DATF date. All
        /// failures are collected and shown in one message, and any failure returns false.
        /// </summary>
        private Boolean CALLAZA_m_SuPlatneCiselniky()
        {
            // kontrola spravnosti udajov v ciselnikoch (na zaklade nastaveneho datumového rozpetia platnosti naraduje cielový interval intrastatu so svojou hodnotou
            // pri nie naradeni vracia false

            Boolean callaza_l_bOK = true;
            Int32 callaza_l_CountRows = callaza_i_sboMatrix38.RowCount;
            String callaza_l_LevelCode;
            ArrayList callaza_l_alRetVal = new ArrayList();

            try
            {
                DBDataSource Dbs = callaza_i_sboFormDoc.DataSources.DBDataSources.Item(0);

                // All checks below use U_CALLAZA_DATF from the document table as the validity
                // date.
                String callaza_l_sValidDate = Dbs.GetValue("U_CALLAZA_DATF", 0).Trim();

                // Hlavicka

                String callaza_l_sDO = Dbs.GetValue("U_CALLAZA_DO", 0).Trim();         // Code
                if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_sDO))
                {
                    // A two-character DO is checked with the column argument
                    // "U_CALLAZA_KODA||U_CALLAZA_KODB", any other length with "U_CALLAZA_KODA".
                    // Header failures are listed by table description only.
                    if (CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IODO]", callaza_l_sDO.Length == 2 ? "U_CALLAZA_KODA||U_CALLAZA_KODB" : "U_CALLAZA_KODA", callaza_l_sDO, callaza_l_sValidDate, false) == false)
                    {
                        callaza_l_alRetVal.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IODO"));
                    }
                }

                String callaza_l_sDP = Dbs.GetValue("U_CALLAZA_DP", 0).Trim();         // Code
                if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_sDP))
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IODP]", "U_CALLAZA_KOD", callaza_l_sDP, callaza_l_sValidDate, false) == false)
                    {
                        callaza_l_alRetVal.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IODP"));
                    }
                }

                String callaza_l_sDOPR = Dbs.GetValue("U_CALLAZA_DOPR", 0).Trim();     // Code
                if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_sDOPR))
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IODD]", "U_CALLAZA_KOD", callaza_l_sDOPR, callaza_l_sValidDate, false) == false)
                    {
                        callaza_l_alRetVal.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IODD"));
                    }
                }

                // Matica

                if (callaza_l_CountRows > 1)
                {
                    // With one row or fewer no row is checked. Row failures are tagged with their
                    // row number, for example "R2=" followed by the table description.
                    for (Int32 callaza_l_iActRow = 1; callaza_l_iActRow < callaza_l_CountRows; callaza_l_iActRow++)     // skip last line - empty one
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_INTR", callaza_l_iActRow) == "I")
                        {
                            // IOCS

                            callaza_l_LevelCode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_KOD", callaza_l_iActRow);           // Kód tovaru
                            if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_LevelCode))
                            {
                                if (CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOCS]", "U_CALLAZA_NMC", callaza_l_LevelCode, callaza_l_sValidDate, false) == false)
                                {
                                    callaza_l_alRetVal.Add("R" + callaza_l_iActRow.ToString() + "=" + CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOCS"));
                                }
                            }

                            // IOMJ

                            callaza_l_LevelCode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_MJ", callaza_l_iActRow);            // Doplnková měrná jednotka
                            if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_LevelCode))
                            {
                                if (CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOMJ]", "U_CALLAZA_KOD", callaza_l_LevelCode, callaza_l_sValidDate, false) == false)
                                {
                                    callaza_l_alRetVal.Add("R" + callaza_l_iActRow.ToString() + "=" + CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOMJ"));
                                }
                            }

                            // IORG

                            callaza_l_LevelCode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_REG", callaza_l_iActRow);            // Regiónový kód
                            if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_LevelCode))
                            {
                                if (CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IORG]", "U_CALLAZA_KOD", callaza_l_LevelCode, callaza_l_sValidDate, false) == false)
                                {
                                    callaza_l_alRetVal.Add("R" + callaza_l_iActRow.ToString() + "=" + CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IORG"));
                                }
                            }

                            // IOST

                            callaza_l_LevelCode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix38, "U_CALLAZA_KPOV", callaza_l_iActRow);           // Kód povahy transakcie
                            if (!CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_LevelCode))
                            {
                                if (CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOST]", "U_CALLAZA_KOD", callaza_l_LevelCode, callaza_l_sValidDate, false) == false)
                                {
                                    callaza_l_alRetVal.Add("R" + callaza_l_iActRow.ToString() + "=" + CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOST"));
                                }
                            }
                        }
                    }
                }

                // Message format: the localized text, a newline, then all failures joined by "|".
                // For example, failures A and R1=B give "text\nA|R1=B"; the Substring removes the
                // trailing "|".
                if (callaza_l_alRetVal.Count > 0)
                {
                    callaza_l_bOK = false;

                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SuPlatneCiselniky_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg + "\n";
                    for (Int32 callaza_m_i = 0; callaza_m_i < callaza_l_alRetVal.Count; callaza_m_i++)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg + callaza_l_alRetVal[callaza_m_i].ToString() + "|";
                    }
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Substring(0, callaza_i_sErrMsg.Length - 1);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (SystemException callaza_er_e)
            {
                throw callaza_er_e;
            }

            return callaza_l_bOK;
        }

        /// <summary>
        /// Checks the codes on the -150 item UDF form against the code tables for today's date,
        /// skipping disabled fields and empty values, and shows all failures in one message. It
        /// returns nothing, so its caller cannot cancel the press.
        /// </summary>
        private void CALLAZA_m_SuPlatneCiselniky150()
        {
            String callaza_l_sValidDate = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);

            String callaza_l_ItemLevelCode;

            ArrayList callaza_l_alRetVal = new ArrayList();

            try
            {
                // IOCS

                if (callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_KOD").Enabled == true)
                {
                    callaza_l_ItemLevelCode = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboForm150UDF, "U_CALLAZA_KOD").ToString();
                    if (callaza_l_ItemLevelCode != "")
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOCS]", "U_CALLAZA_NMC", callaza_l_ItemLevelCode, callaza_l_sValidDate, false) == false)
                        {
                            callaza_l_alRetVal.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOCS"));
                        }
                    }
                }

                // IOMJ

                if (callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_MJ").Enabled == true)
                {
                    callaza_l_ItemLevelCode = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboForm150UDF, "U_CALLAZA_MJ").ToString();
                    if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_ItemLevelCode) == false)
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOMJ]", "U_CALLAZA_KOD", callaza_l_ItemLevelCode, callaza_l_sValidDate, false) == false)
                        {
                            callaza_l_alRetVal.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOMJ"));
                        }
                    }
                }

                // IOST

                if (callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_KPOV").Enabled == true)
                {
                    callaza_l_ItemLevelCode = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboForm150UDF, "U_CALLAZA_KPOV").ToString();
                    if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_ItemLevelCode) == false)
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOST]", "U_CALLAZA_KOD", callaza_l_ItemLevelCode, callaza_l_sValidDate, false) == false)
                        {
                            callaza_l_alRetVal.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOST"));
                        }
                    }
                }

                // IORG

                if (callaza_i_sboForm150UDF.Items.Item("U_CALLAZA_REG").Enabled == true)
                {
                    callaza_l_ItemLevelCode = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_i_sboForm150UDF, "U_CALLAZA_REG").ToString();
                    if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_ItemLevelCode) == false)
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IORG]", "U_CALLAZA_KOD", callaza_l_ItemLevelCode, callaza_l_sValidDate, false) == false)
                        {
                            callaza_l_alRetVal.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IORG"));
                        }
                    }
                }

                if (callaza_l_alRetVal.Count > 0)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SuPlatneCiselniky150_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg + "\n";
                    for (Int32 callaza_m_i = 0; callaza_m_i < callaza_l_alRetVal.Count; callaza_m_i++)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg + callaza_l_alRetVal[callaza_m_i].ToString() + "|";
                    }
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Substring(0, callaza_i_sErrMsg.Length - 1);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (SystemException callaza_er_e)
            {
                throw callaza_er_e;
            }
        }

        /// <summary>
        /// Same check as CALLAZA_m_SuPlatneCiselniky150, for the -1473000075 form; it uses the same
        /// message key.
        /// </summary>
        private void m_SuPlatneCiselniky1473000075()
        {
            String callaza_l_sValidDate = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);

            String callaza_l_ItemLevelCode;

            ArrayList callaza_l_alRetVal = new ArrayList();

            try
            {
                // IOCS

                if (_sboForm1473000075UDF.Items.Item("U_CALLAZA_KOD").Enabled == true)
                {
                    callaza_l_ItemLevelCode = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(_sboForm1473000075UDF, "U_CALLAZA_KOD").ToString();
                    if (callaza_l_ItemLevelCode != "")
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOCS]", "U_CALLAZA_NMC", callaza_l_ItemLevelCode, callaza_l_sValidDate, false) == false)
                        {
                            callaza_l_alRetVal.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOCS"));
                        }
                    }
                }

                // IOMJ

                if (_sboForm1473000075UDF.Items.Item("U_CALLAZA_MJ").Enabled == true)
                {
                    callaza_l_ItemLevelCode = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(_sboForm1473000075UDF, "U_CALLAZA_MJ").ToString();
                    if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_ItemLevelCode) == false)
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOMJ]", "U_CALLAZA_KOD", callaza_l_ItemLevelCode, callaza_l_sValidDate, false) == false)
                        {
                            callaza_l_alRetVal.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOMJ"));
                        }
                    }
                }

                // IOST

                if (_sboForm1473000075UDF.Items.Item("U_CALLAZA_KPOV").Enabled == true)
                {
                    callaza_l_ItemLevelCode = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(_sboForm1473000075UDF, "U_CALLAZA_KPOV").ToString();
                    if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_ItemLevelCode) == false)
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IOST]", "U_CALLAZA_KOD", callaza_l_ItemLevelCode, callaza_l_sValidDate, false) == false)
                        {
                            callaza_l_alRetVal.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IOST"));
                        }
                    }
                }

                // IORG

                if (_sboForm1473000075UDF.Items.Item("U_CALLAZA_REG").Enabled == true)
                {
                    callaza_l_ItemLevelCode = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(_sboForm1473000075UDF, "U_CALLAZA_REG").ToString();
                    if (CALLAZA_p_Bussiness.CALLAZA_m_EmptyItem(callaza_l_ItemLevelCode) == false)
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_JePlatnyCiselnik(callaza_i_sSelectPlatnostHodnoty, "[@CALLAZA_IORG]", "U_CALLAZA_KOD", callaza_l_ItemLevelCode, callaza_l_sValidDate, false) == false)
                        {
                            callaza_l_alRetVal.Add(CALLAZA_p_Bussiness.CALLAZA_m_GetTableDescr("CALLAZA_IORG"));
                        }
                    }
                }

                if (callaza_l_alRetVal.Count > 0)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SuPlatneCiselniky150_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg + "\n";
                    for (Int32 callaza_m_i = 0; callaza_m_i < callaza_l_alRetVal.Count; callaza_m_i++)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg + callaza_l_alRetVal[callaza_m_i].ToString() + "|";
                    }
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Substring(0, callaza_i_sErrMsg.Length - 1);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (SystemException callaza_er_e)
            {
                throw callaza_er_e;
            }
        }

        /// <summary>
        /// When form 866 opens for one of the listed caller forms and CALLAZA_p_PressedRates is
        /// set, fills it from CALLAZA_p_RatesParams. Index 0 goes into item 12 and index 1 selects
        /// a 1-based position in combo 13. Then the cell at row index 2 is clicked in the matrix-4
        /// column whose title equals index 3.
        /// </summary>
        private void CALLAZA_m_HandleForm866(ItemEvent pVal)
        {
            if (this.CALLAZA_p_CallerForm != null)
            {
                String callaza_l_sActualForm = this.CALLAZA_p_CallerForm.CALLAZA_p_FormName;
                if (callaza_l_sActualForm == "CALLAZA_FDOH" || callaza_l_sActualForm == "CALLAZA_FDPOLU" || callaza_l_sActualForm == "CALLAZA_FDPOLZ" || callaza_l_sActualForm == "CALLAZA_FDPOLCZ" || callaza_l_sActualForm == "CALLAZA_FDVZP" || callaza_l_sActualForm == "CALLAZA_FZKUM")
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_p_PressedRates)
                    {
                        try
                        {
                            Form callaza_l_SboForm = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                            // The combo position is 1-based in RatesParams, so "3" selects index
                            // 2.
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_l_SboForm, "12", CALLAZA_p_Bussiness.CALLAZA_p_RatesParams[0].ToString());
                            ((ComboBox)callaza_l_SboForm.Items.Item("13").Specific).Select(CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_p_RatesParams[1].ToString()) - 1, BoSearchKey.psk_Index);

                            // Columns are matched by title, and the first match wins.
                            foreach (Column SColumn in ((Matrix)callaza_l_SboForm.Items.Item("4").Specific).Columns)
                            {
                                if (SColumn.Title == CALLAZA_p_Bussiness.CALLAZA_p_RatesParams[3].ToString())
                                {
                                    SColumn.Cells.Item(CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_p_RatesParams[2].ToString())).Click(SAPbouiCOM.BoCellClickType.ct_Regular, 0);
                                    break;
                                }
                            }
                        }
                        catch (System.Exception callaza_er_e)
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_er_e.Message, 1, "", "", "");
                        }
                        finally
                        {
                            // Cleared in finally so that a failed fill is not repeated on the next
                            // form 866.
                            CALLAZA_p_Bussiness.CALLAZA_p_PressedRates = false;
                            this.CALLAZA_p_CallerForm = null;
                        }
                    }
                    else
                    {
                        // Without pressed rates, only the caller is cleared; a caller outside the
                        // list is left set.
                        this.CALLAZA_p_CallerForm = null;
                    }
                }
            }
        }

        /// <summary>
        /// Serves a pending picker request on the newly loaded form. It selects the form and takes
        /// the stored start value, clearing it. For POL and DOC it records the form type for the
        /// later write-back, and it writes the value into item 3 when non-empty. The form's COM
        /// object is released in finally.
        /// </summary>
        private void m_HandleFormPickerSet(String a_sMode, ref ItemEvent pVal)
        {
            SAPbouiCOM.Form callaza_l_SboForm = null;

            try
            {
                callaza_l_SboForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                if (!callaza_l_SboForm.Selected)
                {
                    callaza_l_SboForm.Select();
                }

                String callaza_l_sValue = "";

                switch (a_sMode)
                {
                    case "IS_KOD_POL":
                        callaza_l_sValue = CALLAZA_p_AddOn.p_PickerParamPOL["Value"].ToString();
                        CALLAZA_p_AddOn.p_PickerParamPOL["Value"] = "";

                        _sPickerFormPOL = pVal.FormTypeEx;

                        break;

                    case "IS_KOD_DOC":
                        callaza_l_sValue = CALLAZA_p_AddOn.p_PickerParamDOC["Value"].ToString();
                        CALLAZA_p_AddOn.p_PickerParamDOC["Value"] = "";

                        _sPickerFormDOC = pVal.FormTypeEx;

                        break;

                    case "IS_KOD_MAT":
                        callaza_l_sValue = CALLAZA_p_AddOn.p_PickerParamMAT["Value"].ToString();
                        CALLAZA_p_AddOn.p_PickerParamMAT["Value"] = "";
                        break;
                }

                if (callaza_l_sValue != "")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_l_SboForm, "3", callaza_l_sValue);
                }
            }
            catch (System.Exception callaza_er_e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_er_e.Message, 1, "", "", "");
            }
            finally
            {
                if (callaza_l_SboForm != null)
                {
                    Marshal.ReleaseComObject(callaza_l_SboForm);
                    callaza_l_SboForm = null;
                }
            }
        }

        /// <summary>
        /// Finishes a picker round trip. It first clears the recorded picker form type. It then
        /// reads COL1 to COL3 (KOD, MJ, POPIS) of the double-clicked row, or of the first selected
        /// row on OK, from matrix 4. Finally it writes them back to the stored target form, matrix
        /// and row. Cancel, close or no row still reset the shared hashtable, but other
        /// double-clicks do not.
        /// </summary>
        private void m_HandleFormPickerGet(String a_sMode, ref ItemEvent pVal)
        {
            SAPbouiCOM.Matrix callaza_l_SboMatrix = null;

            try
            {
                Boolean callaza_l_bRun = false;

                String callaza_l_sKOD = "";
                String callaza_l_sMJ = "";
                String callaza_l_sPOPIS = "";

                Hashtable callaza_l_ht = new Hashtable();
                switch (a_sMode)
                {
                    case "IS_KOD_POL":
                        callaza_l_ht = CALLAZA_p_AddOn.p_PickerParamPOL;
                        _sPickerFormPOL = "";
                        break;
                    case "IS_KOD_DOC":
                        callaza_l_ht = CALLAZA_p_AddOn.p_PickerParamDOC;
                        _sPickerFormDOC = "";
                        break;
                }

                if (pVal.EventType == BoEventTypes.et_DOUBLE_CLICK)
                {
                    // Only matrix 4 finishes the picker on double-click. Row 0 leaves the code
                    // empty, so nothing is written but the state is still reset.
                    if (pVal.ItemUID == "4")
                    {
                        // Matica

                        if (pVal.Row != 0)
                        {
                            callaza_l_SboMatrix = (Matrix)(CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item(pVal.ItemUID).Specific);

                            callaza_l_sKOD = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_l_SboMatrix, "COL1", pVal.Row);
                            callaza_l_sMJ = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_l_SboMatrix, "COL2", pVal.Row);
                            callaza_l_sPOPIS = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_l_SboMatrix, "COL3", pVal.Row);
                        }

                        callaza_l_bRun = true;
                    }
                }
                else if (pVal.EventType == BoEventTypes.et_ITEM_PRESSED)
                {
                    if (pVal.ItemUID == "1")
                    {
                        // Button OK

                        callaza_l_SboMatrix = (Matrix)(CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item("4").Specific);
                        // First selected row in selection order; a value of 0 or less means
                        // nothing is selected and no code is written.
                        Int32 callaza_l_iRow = callaza_l_SboMatrix.GetNextSelectedRow(0, BoOrderType.ot_SelectionOrder);
                        if (callaza_l_iRow > 0)
                        {
                            callaza_l_sKOD = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_l_SboMatrix, "COL1", callaza_l_iRow);
                            callaza_l_sMJ = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_l_SboMatrix, "COL2", callaza_l_iRow);
                            callaza_l_sPOPIS = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_l_SboMatrix, "COL3", callaza_l_iRow);
                        }

                        callaza_l_bRun = true;
                    }
                    else if (pVal.ItemUID == "2")
                    {
                        // Button Cancel

                        callaza_l_bRun = true;
                    }
                }
                else if (pVal.EventType == BoEventTypes.et_FORM_CLOSE)
                {
                    callaza_l_bRun = true;
                }

                if (callaza_l_bRun == true)
                {
                    // Write-back happens only when a code was picked; otherwise only the reset
                    // below runs.
                    if (callaza_l_sKOD != "")
                    {
                        // Hodnota vybrana

                        String callaza_l_sFormUID = callaza_l_ht["Form"].ToString();
                        String callaza_l_sMtx = callaza_l_ht["Mtx"].ToString();

                        String callaza_l_sColKOD = callaza_l_ht["ColKOD"].ToString();
                        String callaza_l_sColMJ = callaza_l_ht["ColMJ"].ToString();
                        String callaza_l_sColPOPIS = callaza_l_ht["ColPOPIS"].ToString();
                        String callaza_l_sValuePOPIS = callaza_l_ht["ValuePOPIS"].ToString();

                        Int32 callaza_l_iRow = (Int32)callaza_l_ht["Row"];

                        // DOC writes with the WV variant, MJ before KOD. Other modes first write
                        // the description when ColPOPIS is set and ValuePOPIS is empty, then MJ
                        // and KOD.
                        if (callaza_l_sMtx != "")
                        {
                            // Matica

                            if (a_sMode == "IS_KOD_DOC")
                            {
                                // Only IS_KOD_DOC

                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(CALLAZA_p_SboApplication.Forms.Item(callaza_l_sFormUID), callaza_l_sMtx, callaza_l_sColMJ, callaza_l_iRow, callaza_l_sMJ);  // MJ
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValueWV(CALLAZA_p_SboApplication.Forms.Item(callaza_l_sFormUID), callaza_l_sMtx, callaza_l_sColKOD, callaza_l_iRow, callaza_l_sKOD);  // KOD
                            }
                            else
                            {
                                if (callaza_l_sColPOPIS != "" && callaza_l_sValuePOPIS == "")
                                {
                                    // Suppl. measurement unit - support

                                    CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(CALLAZA_p_SboApplication.Forms.Item(callaza_l_sFormUID), callaza_l_sMtx, callaza_l_sColPOPIS, callaza_l_iRow, callaza_l_sPOPIS);
                                }
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(CALLAZA_p_SboApplication.Forms.Item(callaza_l_sFormUID), callaza_l_sMtx, callaza_l_sColMJ, callaza_l_iRow, callaza_l_sMJ);  // MJ
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(CALLAZA_p_SboApplication.Forms.Item(callaza_l_sFormUID), callaza_l_sMtx, callaza_l_sColKOD, callaza_l_iRow, callaza_l_sKOD);  // KOD
                            }
                        }
                        else
                        {
                            // Without a matrix, the stored column names are item IDs on the target
                            // form.
                            if (callaza_l_sColPOPIS != "" && callaza_l_sValuePOPIS == "")
                            {
                                // Suppl. measurement unit - support

                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboApplication.Forms.Item(callaza_l_sFormUID), callaza_l_sColPOPIS, callaza_l_sPOPIS);
                            }
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboApplication.Forms.Item(callaza_l_sFormUID), callaza_l_sColMJ, callaza_l_sMJ);  // MJ
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboApplication.Forms.Item(callaza_l_sFormUID), callaza_l_sColKOD, callaza_l_sKOD);  // KOD
                        }
                    }

                    // The reset uses the same shape as FORM_LOAD, with Row as the int -1, so later
                    // casts and Init checks see a clean state.
                    callaza_l_ht["Init"] = "";
                    callaza_l_ht["Form"] = "";
                    callaza_l_ht["Value"] = "";
                    callaza_l_ht["Mtx"] = "";
                    callaza_l_ht["ColKOD"] = "";
                    callaza_l_ht["ColMJ"] = "";
                    callaza_l_ht["ColPOPIS"] = "";
                    callaza_l_ht["ValuePOPIS"] = "";
                    callaza_l_ht["Row"] = -1;
                }
            }
            catch (System.Exception callaza_er_e)
            {
                throw callaza_er_e;
            }
            finally
            {
                // The picker matrix's COM object is released even when the write-back throws.
                if (callaza_l_SboMatrix != null)
                {
                    Marshal.ReleaseComObject(callaza_l_SboMatrix);
                    callaza_l_SboMatrix = null;
                }
            }
        }

        /// <summary>
        /// Adds a hidden 0x0 item for each header UDF, bound to the document table, so header code
        /// can read and write these fields on the main form. E.g. U_CALLAZA_TYPD becomes combo
        /// CALLAZA_CTYPD, and U_CALLAZA_DATF becomes edit CALLAZA_EDATF.
        /// </summary>
        private void CALLAZA_m_CreateUDFRefItems(ItemEvent pVal)
        {
            try
            {
                Form callaza_l_SboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                DBDataSource callaza_l_sboDataSource_OINV = callaza_l_SboForm.DataSources.DBDataSources.Item(0);

                ArrayList _alUFDs = new ArrayList();
                _alUFDs.Add("U_CALLAZA_TYPD;C");
                _alUFDs.Add("U_CALLAZA_CLST;C");
                _alUFDs.Add("U_CALLAZA_DO;C");
                _alUFDs.Add("U_CALLAZA_DP;C");
                _alUFDs.Add("U_CALLAZA_DOPR;C");
                _alUFDs.Add("U_CALLAZA_DATF;E");
                foreach (object _in in _alUFDs)
                {
                    // Each entry is "alias;type": C gives a combo, anything else an edit. For
                    // example, "U_CALLAZA_DO;C" adds combo CALLAZA_CDO.
                    String[] _sUFD = ((String)_in).Split(';');

                    String _sUFDAlias = _sUFD[0];
                    String _sUFDType = _sUFD[1];

                    Item _oItem;
                    if (_sUFDType == "C")
                    {
                        _oItem = callaza_l_SboForm.Items.Add(_sUFDAlias.Replace("U_CALLAZA_", "CALLAZA_C"), BoFormItemTypes.it_COMBO_BOX);
                    }
                    else
                    {
                        _oItem = callaza_l_SboForm.Items.Add(_sUFDAlias.Replace("U_CALLAZA_", "CALLAZA_E"), BoFormItemTypes.it_EDIT);
                    }
                    // AffectsFormMode false keeps writes through these items from switching the
                    // form into update mode. The 0x0 size at 0,0 keeps them out of sight while
                    // Visible stays true.
                    _oItem.AffectsFormMode = false;
                    _oItem.Top = 0;
                    _oItem.Left = 0;
                    _oItem.Height = 0;
                    _oItem.Width = 0;
                    _oItem.Enabled = true;
                    _oItem.Visible = true;
                    // Binding to the table of data source 0 ties each item to the header UDF of
                    // the same alias, so reading or setting the item reads or sets the field.
                    if (_sUFDType == "C")
                    {
                        ((ComboBox)_oItem.Specific).DataBind.SetBound(true, callaza_l_sboDataSource_OINV.TableName, _sUFDAlias);
                    }
                    else
                    {
                        ((EditText)_oItem.Specific).DataBind.SetBound(true, callaza_l_sboDataSource_OINV.TableName, _sUFDAlias);
                    }
                }
            }
            catch (System.Exception callaza_er_e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_er_e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Adds or removes the optional form types 60091 and 60092 according to p_ORFH and p_DRFH.
        /// All four parallel lists are changed at the same index so they stay aligned. Repeated
        /// calls change nothing once the lists match the flags.
        /// </summary>
        private void m_RFH()
        {
            // Special treatment for Polish localized version

            if (CALLAZA_p_Bussiness.p_ORFH == true && !callaza_i_alFormsToOperate.Contains("60091"))
            {
                // Add

                callaza_i_alFormsToOperate.Add("60091");        // FA
                callaza_i_alFormsToOperateUDF.Add("-60091");    // FA
                callaza_i_alFormsToOperateNP.Add("P");          // FA
                callaza_i_alFormsToOperateObjType.Add("13");    // FA
            }
            else if (CALLAZA_p_Bussiness.p_ORFH == false && callaza_i_alFormsToOperate.Contains("60091"))
            {
                // The index found in the form-type list is used for all four lists, which relies
                // on them being aligned.
                Int32 callaza_p_i = callaza_i_alFormsToOperate.IndexOf("60091");

                callaza_i_alFormsToOperate.RemoveAt(callaza_p_i);
                callaza_i_alFormsToOperateUDF.RemoveAt(callaza_p_i);
                callaza_i_alFormsToOperateNP.RemoveAt(callaza_p_i);
                callaza_i_alFormsToOperateObjType.RemoveAt(callaza_p_i);
            }

            if (CALLAZA_p_Bussiness.p_DRFH == true && !callaza_i_alFormsToOperate.Contains("60092"))
            {
                // Add

                callaza_i_alFormsToOperate.Add("60092");        // KO
                callaza_i_alFormsToOperateUDF.Add("-60092");    // KO
                callaza_i_alFormsToOperateNP.Add("N");          // KO
                callaza_i_alFormsToOperateObjType.Add("18");    // KO
            }
            else if (CALLAZA_p_Bussiness.p_DRFH == false && callaza_i_alFormsToOperate.Contains("60092"))
            {
                Int32 callaza_p_i = callaza_i_alFormsToOperate.IndexOf("60092");

                callaza_i_alFormsToOperate.RemoveAt(callaza_p_i);
                callaza_i_alFormsToOperateUDF.RemoveAt(callaza_p_i);
                callaza_i_alFormsToOperateNP.RemoveAt(callaza_p_i);
                callaza_i_alFormsToOperateObjType.RemoveAt(callaza_p_i);
            }
        }

        #endregion CALLAZA-VOID
    }
}
