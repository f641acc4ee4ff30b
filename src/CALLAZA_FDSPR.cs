using System;
using System.Collections;
using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base.AddOn;
using CALLAZA.Bussiness;
using CALLAZA.Bussiness.Support;
using CALLAZA.Base;
using System.Diagnostics;
using System.IO;

namespace CALLAZA.INTRASTAT
{
	public class CALLAZA_FDSPR: CALLAZA.Base.Form.CALLAZA_Form
	{
		//@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@
		//  MEMBERS
		//@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@

		#region MIEMBROS
		/// <summary>
		/// Miembro interno para el objeto que contiene la información del addon .
		/// </summary>
		private CALLAZA_AddOn callaza_i_clsAddOn;

		/// <summary>
		/// Miembro interno para saber si se va a realizar el ajuste de tamaño del formulario.
		/// </summary>
		private bool callaza_i_bResize;

		/// <summary>
		/// Formulario padre CALLAZA_FZGS
		/// </summary>
		private CALLAZA_FZGS callaza_i_clsFZGS;

		/// <summary>
		/// Formulario padre CALLAZA_FZSPR
		/// </summary>
		private CALLAZA_FZSPR callaza_i_clsFZSPR;

		/// <summary>
		/// Formulario padre CALLAZA_FDHLU
		/// </summary>
		private CALLAZA_FDHLU callaza_i_clsFDHLU;

		/// <summary>
		/// Formulario padre CALLAZA_FDHLCZ
		/// </summary>
		private CALLAZA_FDHLCZ callaza_i_clsFDHLCZ;

		/// <summary>
		/// Formulario padre CALLAZA_FDHLZ
		/// </summary>
		private CALLAZA_FDHLZ callaza_i_clsFDHLZ;
		#endregion
		
		#region VARIABLES
		/// <summary>
		/// Variable de clave única del form
		/// </summary>
		private string callaza_i_sFormName = "CALLAZA_FDSPR";

		/// <summary>
		/// Variable para almacenar los errores del programa
		/// </summary>
		private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// Tabla hash para almacenar la posición de los objetos para el resize del formulario 
        /// </summary>
        private Hashtable callaza_i_htResize = new Hashtable();

		/// <summary>
		/// Consulta de carga de los datos del formulario
		/// </summary>
		private string callaza_i_sSelectSPR = "";
        #endregion


        #region COSNTRUCTOR/DESTRUCTOR
        /// <summary>
		/// Constructor interno
		/// </summary>
		/// <param name="callaza_a_clsAddOn">[CALLAZA_AddOn]Objeto que contiene genericamente toda la información del AddOn.</param>
		/// <param name="callaza_a_sFormName">[string]Name or UID of the form.</param>
		/// <param name="callaza_a_ParentObject">[object]Objeto padre</param>
		public CALLAZA_FDSPR(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject): base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
				// This must be set first: CALLAZA_p_Bussiness, used two lines below, reads through
				// this field.
				callaza_i_clsAddOn = callaza_a_clsAddOn;
                CALLAZA_m_SettingParentForms();
                // Query 1 of the form's SQL source file. It holds the "callaza_parameter"
                // placeholder that CALLAZA_m_LoadForm replaces.
                callaza_i_sSelectSPR = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            }

		private void CALLAZA_m_SettingParentForms()
		{
			if(CALLAZA_p_ParentObject != null)
			{
				// The parent is matched on its full type name. A parent of any other type leaves
				// all five parent fields null, and the form then loads no data.
				switch(CALLAZA_p_ParentObject.GetType().FullName)
				{
					case ("CALLAZA.INTRASTAT.CALLAZA_FZGS"):
						callaza_i_clsFZGS = (CALLAZA_FZGS)CALLAZA_p_ParentObject;
						break;
                    case ("CALLAZA.INTRASTAT.CALLAZA_FZSPR"):
                        callaza_i_clsFZSPR = (CALLAZA_FZSPR)CALLAZA_p_ParentObject;
                        break;
                    case ("CALLAZA.INTRASTAT.CALLAZA_FDHLU"):
                        callaza_i_clsFDHLU = (CALLAZA_FDHLU)CALLAZA_p_ParentObject;
                        break;
                    case ("CALLAZA.INTRASTAT.CALLAZA_FDHLCZ"):
                        callaza_i_clsFDHLCZ = (CALLAZA_FDHLCZ)CALLAZA_p_ParentObject;
                        break;
                    case ("CALLAZA.INTRASTAT.CALLAZA_FDHLZ"):
                        callaza_i_clsFDHLZ = (CALLAZA_FDHLZ)CALLAZA_p_ParentObject;
                        break;
                }
			}
		}
		#endregion


		//@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@
		//	PROPERTIES
		//@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@

		#region PROPIEDADES
		/// <summary>
		/// Expone la implementación de CALLAZA_AddOn de acceso a las características generales de la aplicación.
		/// </summary>
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get {return callaza_i_clsAddOn;}
		}

		/// <summary>
		/// Expone la implementación de CALLAZA_Bussiness de acceso a las características de negocio de nuestra aplicación.
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get {return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;}
		}
		#endregion 

		#region PLANTILLA

		#region FORM_LOAD

		protected override void CALLAZA_m_FormLoadEvent()
		{
            // The global holds this form's UID while it is open. It is set on load and on
            // activate, and cleared on close.
            CALLAZA_GlobalVars.callaza_glo_FDSPR = CALLAZA_p_SboForm.UniqueID;
            CALLAZA_m_LoadForm();

            // The base load runs after the data has been loaded.
            base.CALLAZA_m_FormLoadEvent();
		}
		#endregion

		#region FORM_RESIZE

		/// <summary>
		/// Evento FORM_RESIZE - (Después de) 
		/// Metodo virtual - Sobreescribir en el caso de heredar y sobreescribir el evento/s en clases derivadas.
		/// </summary>
		/// <param name="pVal">[ItemEvent] Información del evento.</param>
		/// <param name="BubbleEvent">[bool] Determinar si el evento se propaga o lo interceptamos.</param>
		protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{

            try
            { 
            if (callaza_i_bResize)
                {
                    // The first resize only records the layout and the later ones reapply it, so
                    // positions are always measured from the layout the form had on its first
                    // resize.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUB").Top = (int)callaza_i_htResize["CALLAZA_LSUB_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUB").Left = (int)callaza_i_htResize["CALLAZA_LSUB_L"];
                    CALLAZA_p_SboForm.Items.Item("6").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUB").Top;
                    // Keeps button 6 a fixed distance from the right edge. With ClientWidth 600
                    // and button Left 520, "6_L" is 80; when widened to 800, Left becomes 720.
                    CALLAZA_p_SboForm.Items.Item("6").Left = CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["6_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUB").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUB").Top;
                    // The path field starts where its label ends and stretches up to button 6.
                    // With label Left 10 and Width 140, the field starts at 150; with the button
                    // at 720 its width is 570.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUB").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUB").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUB").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUB").Width = CALLAZA_p_SboForm.Items.Item("6").Left - CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUB").Left;
                }
                else
                {
                    // Hashtable.Add throws on a key that already exists. The flag set below
                    // ensures these keys are added only once.
                    callaza_i_htResize.Add("CALLAZA_LSUB_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUB").Top);
                    callaza_i_htResize.Add("CALLAZA_LSUB_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUB").Left);
                    callaza_i_htResize.Add("6_L", CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_SboForm.Items.Item("6").Left);
                    callaza_i_bResize = true;
                }
            }
            catch { }
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region FORM_ACTIVATE

		/// <summary>
		/// Evento FORM_ACTIVATE - (Después de) 
		/// Metodo virtual - Sobreescribir en el caso de heredar y sobreescribir el evento/s en clases derivadas.
		/// </summary>
		/// <param name="pVal">[ItemEvent] Información del evento.</param>
		/// <param name="BubbleEvent">[bool] Determinar si el evento se propaga o lo interceptamos.</param>
		protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
            CALLAZA_GlobalVars.callaza_glo_FDSPR = CALLAZA_p_SboForm.UniqueID;
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion
		#region FORM_CLOSE

		/// <summary>
		/// Evento FORM_CLOSE - (Después de) 
		/// Metodo virtual - Sobreescribir en el caso de heredar y sobreescribir el evento/s en clases derivadas.
		/// </summary>
		/// <param name="pVal">[ItemEvent] Información del evento.</param>
		/// <param name="BubbleEvent">[bool] Determinar si el evento se propaga o lo interceptamos.</param>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
            // Clearing the UID stops CALLAZA_m_GOT_FOCUS_BeforeActionFALSE from recording focused
            // items once the form closes.
            CALLAZA_GlobalVars.callaza_glo_FDSPR = "";
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region ITEM_PRESSED

		/// <summary>
		/// Evento ITEM_PRESSED - (Después de) 
		/// Metodo virtual - Sobreescribir en el caso de heredar y sobreescribir el evento/s en clases derivadas.
		/// </summary>
		/// <param name="pVal">[ItemEvent] Información del evento.</param>
		/// <param name="BubbleEvent">[bool] Determinar si el evento se propaga o lo interceptamos.</param>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
            if (pVal.ItemUID == "5")
            {
                // The filter is stored globally before the lines form is created, so that form can
                // read it when it loads. It is a text fragment starting with " AND ", appended to
                // that form's query.
                CALLAZA_GlobalVars.callaza_glo_sConditions = " AND U_CALLAZA_OSPR=" + CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOSPR@").ToString();
                // This form is passed as the parent of the lines form.
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZHLA", this, true);
            }
            else if (pVal.ItemUID == "6")
            {
                try
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                    // The loading indicator is closed in the finally block, so it ends even when
                    // opening the file throws.
                    CALLAZA_m_LoadingBegin(callaza_i_sErrMsg);
                    // Only the "CZ" format is shown as text in Notepad. Every other format is
                    // opened in a browser.
                    if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                        CALLAZA_m_OpenCSVFile();
                    else
                        CALLAZA_m_OpenXMLFile();
                }
                finally
                {
                    CALLAZA_m_LoadingEnd();
                }
            }
            
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion
		#region GOT_FOCUS

		/// <summary>
		/// Evento GOT_FOCUS - (Después de) 
		/// Metodo virtual - Sobreescribir en el caso de heredar y sobreescribir el evento/s en clases derivadas.
		/// </summary>
		/// <param name="pVal">[ItemEvent] Información del evento.</param>
		/// <param name="BubbleEvent">[bool] Determinar si el evento se propaga o lo interceptamos.</param>
		protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
            // The focused item is tracked only while the global UID is non-empty, that is, between
            // load or activate and close.
            if (CALLAZA_GlobalVars.callaza_glo_FDSPR != "")
			    CALLAZA_p_FocusedItem = CALLAZA_p_Items[pVal.ItemUID];
			base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion
		#endregion 
		//@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@
		//  METHODS
		//@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@

		#region METODOS
		private void CALLAZA_m_LoadForm()
		{
			try 
			{
				// All six toolbar icons are disabled, since this form only displays a declaration.
				CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                string condiciones = "";

                // If more than one parent field were set, the first in this order wins. In
                // practice the switch in CALLAZA_m_SettingParentForms sets at most one.
                if (callaza_i_clsFZGS != null)
                    condiciones = callaza_i_sSelectSPR.Replace("callaza_parameter", callaza_i_clsFZGS.CALLAZA_p_IdOSPR);
                else if (callaza_i_clsFZSPR != null)
                    condiciones = callaza_i_sSelectSPR.Replace("callaza_parameter", callaza_i_clsFZSPR.CALLAZA_p_IdOSPR);
                else if (callaza_i_clsFDHLU != null)
                    condiciones = callaza_i_sSelectSPR.Replace("callaza_parameter", callaza_i_clsFDHLU.CALLAZA_p_IdOSPR);
                else if (callaza_i_clsFDHLCZ != null)
                    condiciones = callaza_i_sSelectSPR.Replace("callaza_parameter", callaza_i_clsFDHLCZ.CALLAZA_p_IdOSPR);
                else if (callaza_i_clsFDHLZ != null)
                    condiciones = callaza_i_sSelectSPR.Replace("callaza_parameter", callaza_i_clsFDHLZ.CALLAZA_p_IdOSPR);

                // Stays empty when no known parent opened the form, and then the data supply is
                // neither queried nor positioned.
                if (condiciones != "")
                {
                    CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(condiciones);
                    CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
                }
            }
			catch(System.Exception l_e) 
			{
                // Se lanza la excepción para que la trace el método llamante.
                throw l_e;
			}
		}

        private void CALLAZA_m_OpenXMLFile()
        {
            try
            {
                // The path is wrapped in quotes so a path with spaces reaches the browser as one
                // argument.
                System.Diagnostics.Process.Start("msedge.exe", "\"" + CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUB").ToString() + "\"");
            }
            catch
            {
                // Internet Explorer is tried only when starting Edge threw. If both fail, the user
                // sees a message and the exception propagates to the caller.
                try
                {
                    System.Diagnostics.Process.Start("iexplore.exe", "\"" + CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUB").ToString() + "\"");
                }
                catch (System.Exception l_e)
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OpenXMLFile_01");
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    throw l_e;
                }
            }
        }

        private void CALLAZA_m_OpenCSVFile()
        {
            try
            {
                string sFile = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUB").ToString();
                // A missing file only produces a message and does not raise an exception.
                if (File.Exists(sFile))
                {
                    try
                    {
                        // A failure to start Notepad is silently ignored, with no message.
                        System.Diagnostics.Process.Start("notepad.exe", sFile);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OpenCSVFile_02");
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch (System.Exception l_e)
            {
                // Errors other than the Notepad start, such as reading the field value, are
                // reported to the user and then rethrown.
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OpenCSVFile_01");
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                throw l_e;
            }
        }

        #endregion
    }
}
