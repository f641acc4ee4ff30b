using System;
using SBO = SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.SDK;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Formulario de ayudas rápida
    /// </summary>
    public class CALLAZA_FDHLP: CALLAZA_Form
    {
        #region Variables Globales

        CALLAZA_AddOn callaza_i_clsAddOn;
        string callaza_i_sFormName = "CALLAZA_FDHLP";
        string callaza_i_sErrMsg   = string.Empty;
        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Constructor de Clase base para el manejo del Formulario.
        /// </summary>
        public CALLAZA_FDHLP(CALLAZA_AddOn callaza_a_clsAddOn,
                            string callaza_a_sFormName,
                            Object callaza_a_ParentObject): 
            base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {   
            callaza_i_clsAddOn = callaza_a_clsAddOn;
        }


        #endregion

        #region Propiedades

        /// <summary>
        /// Acceder al Servicio de AddOn
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Acceder al Servicio de Negocio
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }
        #endregion

        #region Manejadores de Eventos

        /// <summary>
        /// Evento cuando se esta en la carga del formulario
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's own controls are filled before the base load handler runs, so anything
            // the base does after load already sees the title and help text.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Evento de click: cierra el formulario al pulsar el botón "3"
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref SBO.ItemEvent pVal, out bool BubbleEvent)
        {
            // Only the item with UID "3" closes the window; every other click passes straight to
            // the base handler.
            if (pVal.ItemUID == "3")
            {
                CALLAZA_p_SboForm.Close();
            }
            // The base handler still runs after Close, and it is what sets BubbleEvent.
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Método para cargar el formulario.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar flags are false, so no toolbar button is offered while this help
                // window is active.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                //Set Title
                callaza_i_sErrMsg        = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                // The title is the localized text for key "CALLAZA_m_LoadForm_01" followed by the
                // shared help description; the field holding it is reused only as a scratch string
                // here.
                CALLAZA_p_SboForm.Title  = callaza_i_sErrMsg + CALLAZA_GlobalVars.callaza_glo_FDHLPDescription;

                //Datos del Formulario
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_THLP", CALLAZA_GlobalVars.callaza_glo_FDHLPHelp);
            }
            catch (Exception ex)
            {
                // The exception is rethrown unchanged to the caller.
                throw ex;
            }
        }
        #endregion

    }
}
