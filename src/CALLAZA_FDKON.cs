/*
 * Handles the events of a form that shows the CALLAZA_MKON matrix. On load and on each activation
 * it stores the form's UniqueID in a shared global, and on close it clears that global to an empty
 * string, so the global holds this form's ID from load until close. A link press on a Col5 data
 * row is handled here: the cell value is passed to the business layer, which opens the linked
 * document. All other events go to the base form.
 */
#region Using directives

using System.Windows.Forms;
using CALLAZA.Base;
using SAPbouiCOM;

using CrystalDecisions;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;

#endregion

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Form listing linked documents in the CALLAZA_MKON matrix.
    /// </summary>
    public class CALLAZA_FDKON : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region GLOBAL VARIABLES

        /// <summary>
        /// Typed as the INTRASTAT add-on so CALLAZA_p_Bussiness can reach its business layer;
        /// assigned once, in the constructor.
        /// </summary>
        CALLAZA_AddOn callaza_i_clsAddOn = null;

        #endregion

        #region CONSTRUCTORS

        public CALLAZA_FDKON(CALLAZA.INTRASTAT.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
        }

        #endregion

        #region PROPERTIES

        public CALLAZA.INTRASTAT.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        public CALLAZA.INTRASTAT.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        #endregion

        #region EVENTS

        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_GlobalVars.callaza_glo_FDKON = this.CALLAZA_p_SboForm.UniqueID;
            this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
            this.CALLAZA_p_Matrixes["CALLAZA_MKON"].CALLAZA_p_SboMatrix.AutoResizeColumns();

            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Set again on activation because the global holds only one ID; with several of these
            // forms open, the one activated last wins.
            CALLAZA_GlobalVars.callaza_glo_FDKON = this.CALLAZA_p_SboForm.UniqueID;

            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            #region Mostrar documento

            try
            {
                string ItemUID = pVal.ItemUID;

                // Row 0 is excluded, so only data rows (1 and up) open a document; other items or
                // columns go to the base handler.
                if (ItemUID == "CALLAZA_MKON" && pVal.Row > 0 && pVal.ColUID == "Col5")
                {
                    // Cleared before the lookup, so even if the lookup throws and the empty catch
                    // swallows it, the base link handler is still skipped.
                    BubbleEvent = false;

                    string callaza_Value = this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MKON", "Col5", pVal.Row);
                    // Passes the Col5 value along with the Col5_1 column name and the CALLAZA_NDEB
                    // and CALLAZA_EDEB identifiers; how they are used is decided in the business
                    // layer.
                    this.CALLAZA_p_Bussiness.CALLAZA_m_OpenAndSetMarketingDocuments(this.CALLAZA_p_SboForm, "CALLAZA_MKON", "Col5_1", pVal.Row, callaza_Value, "CALLAZA_NDEB", "CALLAZA_EDEB");
                }
            }
            catch
            { }

            #endregion

            if (BubbleEvent)
            { base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent); }
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FDKON = "";
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion
    }
}
