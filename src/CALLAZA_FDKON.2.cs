/*
 * Runs a SAP Business One form built around the matrix CALLAZA_MKON. On load, every toolbar button
 * is switched off and the matrix columns are sized to their content. The form's unique ID is kept
 * in CALLAZA_GlobalVars.callaza_glo_FDKON while it is loaded or active, and cleared on close. Link
 * presses in column Col5 are handled here instead of by the base handler.
 */
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FDKON : CALLAZA_Form
    {
        public CALLAZA_FDKON(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Stored here because both properties below read the add-on from this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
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
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_GlobalVars.callaza_glo_FDKON = base.CALLAZA_p_SboForm.UniqueID;
            CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
            base.CALLAZA_p_Matrixes["CALLAZA_MKON"].CALLAZA_p_SboMatrix.AutoResizeColumns();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FDKON = base.CALLAZA_p_SboForm.UniqueID;
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// A link press on a data row (Row above 0) in Col5 passes the cell value as DocEntry,
        /// together with column Col5_1 and items CALLAZA_NDEB and CALLAZA_EDEB, to
        /// CALLAZA_m_OpenAndSetMarketingDocuments. BubbleEvent is set to false first, so the base
        /// handler is skipped even if that call throws, because the empty catch swallows the error.
        /// </summary>
        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                if (pVal.ItemUID == "CALLAZA_MKON" && pVal.Row > 0 && pVal.ColUID == "Col5")
                {
                    BubbleEvent = false;
                    string callaza_a_sDocEntry = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(base.CALLAZA_p_SboForm, "CALLAZA_MKON", "Col5", pVal.Row);
                    CALLAZA_p_Bussiness.CALLAZA_m_OpenAndSetMarketingDocuments(base.CALLAZA_p_SboForm, "CALLAZA_MKON", "Col5_1", pVal.Row, callaza_a_sDocEntry, "CALLAZA_NDEB", "CALLAZA_EDEB");
                }
            }
            catch { }
            if (BubbleEvent)
            {
                base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FDKON = "";
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
    }
}
