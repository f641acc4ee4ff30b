using System;
using System.Collections;
using System.IO;
using System.Diagnostics;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Formulario con los datos para mostrar detalle de un SPR
    /// </summary>
    public class CALLAZA_FDSPR : Base.Form.CALLAZA_Form
    {
        private CALLAZA_AddOn callaza_i_clsAddOn;

        private Hashtable callaza_i_htResize;

        private CALLAZA_FZGS callaza_i_clsFZGS;
        private CALLAZA_FZSPR callaza_i_clsFZSPR;
        private CALLAZA_FDHLU callaza_i_clsFDHLU;
        private CALLAZA_FDHLCZ callaza_i_clsFDHLCZ;

        string callaza_i_sSelectSPR;

        /// <summary>
        /// Constructor parametrizado
        /// </summary>
        public CALLAZA_FDSPR(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName = "CALLAZA_FDSPR";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_htResize = new Hashtable();
            callaza_i_sSelectSPR = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentForms();

            // This loads the first select from the form's SQL source. It is a template whose text
            // "callaza_parameter" is replaced by the declaration id in CALLAZA_m_LoadForm.
            callaza_i_sSelectSPR = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
        }
        /// <summary>
        /// Guarda los formularios padre desde los que se le abre a este formulario
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                // Parents are matched by exact full type name. A parent of any other type, or a
                // null parent, leaves all four references null, so the select stays empty and no
                // data is loaded.
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.INTRASTAT.CALLAZA_FZGS":
                        callaza_i_clsFZGS = (CALLAZA_FZGS)CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FZSPR":
                        callaza_i_clsFZSPR = (CALLAZA_FZSPR)CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLU":
                        callaza_i_clsFDHLU = (CALLAZA_FDHLU)CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLCZ":
                        callaza_i_clsFDHLCZ = (CALLAZA_FDHLCZ)CALLAZA_p_ParentObject;
                        break;
                }
            }
        }
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }
        /// <summary>
        /// Acceso a la clase de lógica de negocio desde el AddOn
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }
        /// <summary>
        /// Se ejecuta en el evento CALLAZA_e_FormLoad
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The global holds the UniqueID of the open instance of this form, and an empty string
            // means none is open. It is set again on activate and cleared on close, and the
            // GOT_FOCUS handler checks it.
            CALLAZA_GlobalVars.callaza_glo_FDSPR = CALLAZA_p_SboForm.UniqueID;
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// Se ejecuta en el evento ItemEvent en fase FALSE en eventos típicos programados
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // After the first event, each resize restores the saved top and left of the label
                // and realigns the field and the button to it.
                if (callaza_i_bResize == true)
                {
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUB").Top = (int)callaza_i_htResize["CALLAZA_LSUB_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUB").Left = (int)callaza_i_htResize["CALLAZA_LSUB_L"];

                    CALLAZA_p_SboForm.Items.Item("6").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUB").Top;
                    CALLAZA_p_SboForm.Items.Item("6").Left = CALLAZA_p_SboForm.ClientWidth - ((int)callaza_i_htResize["6_L"]);

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUB").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUB").Top;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUB").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUB").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUB").Width;
                    // The path field fills the gap between the end of its label and the button, so
                    // it grows and shrinks with the form width.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUB").Width = CALLAZA_p_SboForm.Items.Item("6").Left - CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUB").Left;
                }
                else
                {
                    // The first resize event only records the original layout. The flag is set
                    // after all three Adds, so Hashtable.Add, which throws on a duplicate key,
                    // runs only once per instance.
                    callaza_i_htResize.Add("CALLAZA_LSUB_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUB").Top);
                    callaza_i_htResize.Add("CALLAZA_LSUB_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUB").Left);

                    // This stores the button's distance from the right edge rather than its Left,
                    // so the button stays anchored to the right. For example, with ClientWidth 600
                    // and Left 520 the value is 80, and after widening to 800 the button is moved
                    // to Left 720.
                    callaza_i_htResize.Add("6_L", CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_SboForm.Items.Item("6").Left);

                    callaza_i_bResize = true;
                }
            }
            catch { }
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Se ejecuta en el evento ItemEvent en fase FALSE 
        /// </summary>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FDSPR = CALLAZA_p_SboForm.UniqueID;
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Se ejecuta en el evento ItemEvent en fase FALSE al cerrar los formularios
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FDSPR = "";
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Se ejecuta en el evento ItemEvent en fase FALSE al hacer clic en un botón en eventos del tipo botón
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "5")
            {
                // The filter is passed to the child form through a global and must be set before
                // CALLAZA_m_CreateForm. It begins with " AND" so it can be appended to an existing
                // WHERE clause.
                CALLAZA_GlobalVars.callaza_glo_sConditions = " AND U_CALLAZA_OSPR=" + CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOSPR@");
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZHLA", this, true);
            }
            else if (pVal.ItemUID == "6")
            {
                try
                {
                    callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                    CALLAZA_m_LoadingBegin(callaza_i_sErrMsg);

                    // Only when CALLAZA_p_CLCReq is "CZ" is the file treated as CSV; every other
                    // value opens it as XML.
                    if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                        CALLAZA_m_OpenCSVFile();
                    else
                        CALLAZA_m_OpenXMLFile();
                }
                finally
                {
                    // The finally block ends the loading indicator even when opening the file
                    // throws.
                    CALLAZA_m_LoadingEnd();
                }
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Se ejecuta en el evento ItemEvent en fase FALSE en el GOT_FOCUS
        /// </summary>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (CALLAZA_GlobalVars.callaza_glo_FDSPR != "")
                CALLAZA_p_FocusedItem = CALLAZA_p_Items.Item(pVal.ItemUID);
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Método para cargar el formulario
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                string sSelect = "";
                // Only one of these references is set by the constructor, so this order decides
                // nothing in practice. Each parent supplies the declaration id that replaces the
                // placeholder.
                if (callaza_i_clsFZGS != null)
                    sSelect = callaza_i_sSelectSPR.Replace("callaza_parameter", callaza_i_clsFZGS.CALLAZA_p_IdOSPR);
                else if (callaza_i_clsFZSPR != null)
                    sSelect = callaza_i_sSelectSPR.Replace("callaza_parameter", callaza_i_clsFZSPR.CALLAZA_p_IdOSPR); 
                else if (callaza_i_clsFDHLU != null)
                    sSelect = callaza_i_sSelectSPR.Replace("callaza_parameter", callaza_i_clsFDHLU.CALLAZA_p_IdOSPR);
                else if (callaza_i_clsFDHLCZ != null)
                    sSelect = callaza_i_sSelectSPR.Replace("callaza_parameter", callaza_i_clsFDHLCZ.CALLAZA_p_IdOSPR);

                if (sSelect != "")
                {
                    CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(sSelect);
                    CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();
                }
            }
            catch (Exception Ex) { throw Ex; }
        }
        private void CALLAZA_m_OpenXMLFile()
        {
            try
            {
                // The path is quoted so that paths with spaces reach the browser as a single
                // argument. If starting Edge throws, Internet Explorer is tried next.
                Process.Start("msedge.exe", "\"" + CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUB").ToString() + "\"");
            }
            catch
            {
                try
                {
                    Process.Start("iexplore.exe", "\"" + CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUB").ToString() + "\"");  // Esto abre el fichero directamente en explorer.
                }
                catch (Exception ex)
                {
                    // The message is shown only when both browsers fail to start, and the
                    // exception is then rethrown to the caller.
                    callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OpenXMLFile_01");
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    throw ex;
                }
            }
        }
        private void CALLAZA_m_OpenCSVFile()
        {
            try
            {
                string callaza_lo_sPath = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUB").ToString();

                // A missing file produces a message instead of an exception, so the catch below
                // only handles failures while reading the field or checking the path.
                if (File.Exists(callaza_lo_sPath)==true)
                {
                    try
                    {
                        // A failure to start Notepad is ignored, and no message is shown.
                        Process.Start("notepad.exe", "\"" + callaza_lo_sPath + "\"");  // Esto abre el fichero directamente en bloc de notas.
                    }
                    catch
                    {
                    }
                }
                else
                {
                    callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OpenCSVFile_02");
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch (Exception Ex)
            {
                callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OpenCSVFile_01");
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                throw Ex;
            }
        }
    }
}
