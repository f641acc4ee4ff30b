/*
 * Sets up a small form of the INTRASTAT add-on. On load it passes false for all six toolbar-icon
 * flags, sets the window title and fills item "CALLAZA_THLP" with text from CALLAZA_GlobalVars. A
 * click on item "3" closes the form. The form name set in the constructor is the key that the load
 * step uses to look up its message text.
 */
using System;
using CALLAZA.Base;
using CALLAZA.INTRASTAT;
using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
    public class CALLAZA_FDHLP : Base.Form.CALLAZA_Form
    {
        #region SINGLETON
        public CALLAZA_FDHLP(CALLAZA_AddOn callaza_a_clsAddOn
                            , string callaza_a_sFormName
                            , object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn
                        , callaza_a_sFormName
                        , callaza_a_ParentObject)
        {
            // The name is set after the base constructor has run, and CALLAZA_m_LoadForm later
            // uses it to find its language message.
            this.callaza_i_sFormName = "CALLAZA_FDHLP";
            this.callaza_i_sErrMsg = String.Empty;
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
        }
        #endregion

        public CALLAZA_AddOn CALLAZA_p_AddOn
        { get { return this.callaza_i_clsAddOn; } }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        { get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }

        #region MANEJO DE FORMA
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's own content is filled before the base load handling runs.
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        #endregion

        #region HANDLERS ACTION
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "3")
            {
                this.CALLAZA_p_SboForm.Close();
            }
            // The base handler is still called after a close, so it sets BubbleEvent.
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region METODOS DE APOYO
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                                                                    , this.callaza_i_sFormName
                                                                    , "CALLAZA_m_LoadForm_01");

                // The title joins the looked-up message and the global description with no
                // separator between them.
                this.CALLAZA_p_SboForm.Title = this.callaza_i_sErrMsg + CALLAZA_GlobalVars.callaza_glo_FDHLPDescription;
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm
                                                            , "CALLAZA_THLP"
                                                            , CALLAZA_GlobalVars.callaza_glo_FDHLPHelp);
            }
            catch (Exception e)
            { throw e; }
        }
        #endregion
    }
}
