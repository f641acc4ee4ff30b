/*
 * Collects report parameters on a form and opens a report viewer on a separate thread. The
 * constructor reads the parent object, and if that parent is the SAP menu object it takes the code
 * that picks the form's behaviour; "POLV" is the only code acted on. On load that code sets the
 * title, fills the combo boxes and marks six items mandatory. Pressing item "3" runs the mandatory
 * check, then the month-range check, then fills the shared report fields and starts the thread.
 * Closing is refused while that thread's flag is set.
 */
using System;
using System.Collections;
using System.Threading;
using System.Data.SqlClient;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base.Form;
using CALLAZA.Base;

namespace CALLAZA.INTRASTAT
{
    public class CALLAZA_FTLAC : CALLAZA_Form
    {
        // Z SAP
        private CALLAZA_AddOn                      callaza_i_clsAddOn;
        /// <summary>
        /// Set to true by CALLAZA_m_ThreadTlac when the report starts and back to false in its
        /// finally block. The close handler reads it on the UI thread to keep the form open while a
        /// report is running.
        /// </summary>
        private bool   callaza_i_bThread;

        /// <summary>
        /// Stays null unless the parent object is exactly CALLAZA_SAPMENU, in which case
        /// callaza_i_sKodTlace also stays "".
        /// </summary>
        private CALLAZA_SAPMENU callaza_i_clsSAPMENU;

        // Premenne
        private string callaza_i_sFormName = "CALLAZA_FTLAC";
        private string callaza_i_sErrMsg = String.Empty;

        // Premenne formulara
        private string callaza_i_sKodTlace = "";
        /// <summary>
        /// These three fields and the hashtable are written by CALLAZA_m_TlacPOLV before the thread
        /// starts, and read later by CALLAZA_m_ThreadTlac.
        /// </summary>
        private string callaza_i_sNameRpt  = "";
        private string callaza_i_sLocation = "";
        private Hashtable callaza_i_htParams = new Hashtable();

        /// <summary>
        /// SQL text for the month combos (query 1) and the year combo (query 2), loaded once in the
        /// constructor and used by CALLAZA_m_LoadForm.
        /// </summary>
        private string callaza_i_sSelectVV_Mes = "";
        private string callaza_i_sSelectVV_Rok = "";

        /// <summary>
        /// Parent settings are read before the queries, and both are done before the load event,
        /// which depends on the code and the query text.
        /// </summary>
        public CALLAZA_FTLAC(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            CALLAZA_m_SettingParentObjects();
            CALLAZA_m_SettingFormSelects();
        }

        #region SETTINGS

        private void CALLAZA_m_SettingParentObjects()
        {
            // With no parent, or a parent of another type, the code stays "". Load then sets
            // nothing, validation returns true, and pressing "3" prints nothing.
            if (base.CALLAZA_p_ParentObject != null)
            {
                // SAP_MENU
                if (base.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.INTRASTAT.CALLAZA_SAPMENU")
                {
                    callaza_i_clsSAPMENU = (CALLAZA_SAPMENU)base.CALLAZA_p_ParentObject;
                    callaza_i_sKodTlace = callaza_i_clsSAPMENU.CALLAZA_p_KodCiselnika;
                }
            }
        }

        private void CALLAZA_m_SettingFormSelects()
        { 
            callaza_i_sSelectVV_Mes = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectVV_Rok = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
        }

        #endregion

        #region GET & SET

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
                return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        #endregion

        #region ************************************************ EVENTS * EVENTS * EVENTS ************************************************
        /// <summary>
        /// The form's own items are set up before the base load event runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Runs after the press for item "3". The mandatory test fills callaza_i_sErrMsg by ref,
        /// and the validation then overwrites it through out, so the message box shows the text
        /// from whichever check failed. The base handler runs in every case and sets BubbleEvent.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // STLACIT
            if (pVal.ItemUID == "3")
            {
                // Test mandatory items neboli povinne polozky nutne vyplnit!
                if (base.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(ref callaza_i_sErrMsg))
                {
                    // Test validate items neboli spravne vypnele
                    if (CALLAZA_m_ValidateItems(out callaza_i_sErrMsg))
                    {
                        // Only "POLV" starts a report. A valid press under any other code does
                        // nothing.
                        switch (callaza_i_sKodTlace)
                        {
                            // POLEVYP
                            case "POLV":
                                CALLAZA_m_TlacPOLV();
                                break;
                        }
                    }
                    else
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Setting BubbleEvent to false cancels the close while the report thread is running. The
        /// base close handling runs only when the close is allowed.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch { }

            //////////////////////////////////////////////////////////////
            /////////////////////////// AKCIA ////////////////////////////
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        #endregion

        #region ME METHODS
        private void CALLAZA_m_LoadForm()
        {
            // Zapnutie tlacidiel z toolbaru
            base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

            // Message key 00 is used as the suffix of the title, after the text for key 01.
            string callaza_l_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_00");
            switch (callaza_i_sKodTlace)
            {
                case "POLV":

                    base.CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                    base.CALLAZA_p_SboForm.Title += callaza_l_sErrMsg;
                    base.CALLAZA_p_SboForm.PaneLevel = 1;

                    // Status and direction get their values from CALLAZA_FDHLCZ. Both month combos
                    // (from and to) share the month query, and the year combo uses the year query.
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CSTAV1"].CALLAZA_p_SboComboBox, "CALLAZA_FDHLCZ", "CALLAZA_CSTAV", false);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CTOK1"].CALLAZA_p_SboComboBox, "CALLAZA_FDHLCZ", "CALLAZA_CTOK", false);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CMOD1"].CALLAZA_p_SboComboBox, callaza_i_sSelectVV_Mes, false);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CMDO1"].CALLAZA_p_SboComboBox, callaza_i_sSelectVV_Mes, false);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CROK1"].CALLAZA_p_SboComboBox, callaza_i_sSelectVV_Rok, false);

                    // Each mandatory combo takes its error text from the caption of its paired
                    // label plus a colon, so a caption X gives "X:".
                    base.CALLAZA_p_Items["CALLAZA_CSJ1"].CALLAZA_p_MandatoryErrMsg = ((StaticText)base.CALLAZA_p_Items["CALLAZA_LSJ1"].CALLAZA_p_SboStaticText).Caption + ":";
                    base.CALLAZA_p_Items["CALLAZA_CSJ1"].CALLAZA_p_Mandatory = true;
                    base.CALLAZA_p_Items["CALLAZA_CSTAV1"].CALLAZA_p_MandatoryErrMsg = ((StaticText)base.CALLAZA_p_Items["CALLAZA_LSTAV1"].CALLAZA_p_SboStaticText).Caption + ":";
                    base.CALLAZA_p_Items["CALLAZA_CSTAV1"].CALLAZA_p_Mandatory = true;
                    base.CALLAZA_p_Items["CALLAZA_CTOK1"].CALLAZA_p_MandatoryErrMsg = ((StaticText)base.CALLAZA_p_Items["CALLAZA_LTOK1"].CALLAZA_p_SboStaticText).Caption + ":";
                    base.CALLAZA_p_Items["CALLAZA_CTOK1"].CALLAZA_p_Mandatory = true;
                    base.CALLAZA_p_Items["CALLAZA_CMOD1"].CALLAZA_p_MandatoryErrMsg = ((StaticText)base.CALLAZA_p_Items["CALLAZA_LMOD1"].CALLAZA_p_SboStaticText).Caption + ":";
                    base.CALLAZA_p_Items["CALLAZA_CMOD1"].CALLAZA_p_Mandatory = true;
                    base.CALLAZA_p_Items["CALLAZA_CMDO1"].CALLAZA_p_MandatoryErrMsg = ((StaticText)base.CALLAZA_p_Items["CALLAZA_LMDO1"].CALLAZA_p_SboStaticText).Caption + ":";
                    base.CALLAZA_p_Items["CALLAZA_CMDO1"].CALLAZA_p_Mandatory = true;
                    base.CALLAZA_p_Items["CALLAZA_CROK1"].CALLAZA_p_MandatoryErrMsg = ((StaticText)base.CALLAZA_p_Items["CALLAZA_LROK1"].CALLAZA_p_SboStaticText).Caption + ":";
                    base.CALLAZA_p_Items["CALLAZA_CROK1"].CALLAZA_p_Mandatory = true;
                    break;
            }
        }

        /// <summary>
        /// Builds the report name and a new parameter table from the converted values of six items
        /// under keys ending in "@". It then starts the viewer thread and returns without waiting
        /// for it.
        /// </summary>
        private void CALLAZA_m_TlacPOLV()
        {
            try
            {
                callaza_i_sNameRpt = "PolVypisCZ";
                callaza_i_sLocation = "";
                callaza_i_htParams = new Hashtable();
                callaza_i_htParams.Add("SJ@",     base.CALLAZA_p_Items["CALLAZA_CSJ1"].CALLAZA_p_ValueConverted);
                callaza_i_htParams.Add("STAV@",   base.CALLAZA_p_Items["CALLAZA_CSTAV1"].CALLAZA_p_ValueConverted);
                callaza_i_htParams.Add("SMER@",   base.CALLAZA_p_Items["CALLAZA_CTOK1"].CALLAZA_p_ValueConverted);
                callaza_i_htParams.Add("OD@",     base.CALLAZA_p_Items["CALLAZA_CMOD1"].CALLAZA_p_ValueConverted);
                callaza_i_htParams.Add("DO@",     base.CALLAZA_p_Items["CALLAZA_CMDO1"].CALLAZA_p_ValueConverted);
                callaza_i_htParams.Add("ROK@",    base.CALLAZA_p_Items["CALLAZA_CROK1"].CALLAZA_p_ValueConverted);

                Thread thread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                // The apartment state has to be set before Start. The viewer runs in a
                // single-threaded apartment.
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.Start();
            }
            catch (Exception callaza_l_excError)
            {
                throw callaza_l_excError;
            }
            finally
            {
                // Runs as soon as the thread has been started, or when building the parameters
                // failed, not when the report closes.
                base.CALLAZA_m_LoadingEnd();
            }
        }

        /// <summary>
        /// Body of the report thread. It sets the busy flag, shows the report named in
        /// callaza_i_sNameRpt with the stored location and parameters, and reports any exception in
        /// a message box prefixed with the form name. The finally block clears the flag, so the
        /// form can close again even after a failure.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                callaza_i_bThread = true;
                CALLAZA_ReportView callaza_l_clsReportView = new CALLAZA_ReportView(this.CALLAZA_p_AddOn);
                callaza_l_clsReportView.CALLAZA_m_ShowReport(callaza_i_sNameRpt, callaza_i_sLocation, callaza_i_htParams);
            }
            catch (Exception callaza_l_excError)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + callaza_l_excError.Message, 1, "", "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// For "POLV" the month-to value parsed as an int must be at least the month-from value.
        /// For example, from 3 to 5 passes, 4 to 4 passes, and 5 to 3 fails. Any other code returns
        /// true with an empty message.
        /// </summary>
        private bool CALLAZA_m_ValidateItems(out string callaza_a_sErrMsg)
        {
            bool callaza_l_bRes = true;
            callaza_a_sErrMsg = "";
            switch (callaza_i_sKodTlace)
            {
                case "POLV":
                    callaza_l_bRes = (base.CALLAZA_m_ParseInt(base.CALLAZA_p_Items["CALLAZA_CMDO1"].CALLAZA_p_ValueConverted) >= base.CALLAZA_m_ParseInt(base.CALLAZA_p_Items["CALLAZA_CMOD1"].CALLAZA_p_ValueConverted));
                    if (!callaza_l_bRes && callaza_a_sErrMsg.IndexOf(((StaticText)base.CALLAZA_p_Items["CALLAZA_LMDO1"].CALLAZA_p_SboStaticText).Caption + ":") == -1)
                    {
                        callaza_a_sErrMsg += ((StaticText)base.CALLAZA_p_Items["CALLAZA_LMDO1"].CALLAZA_p_SboStaticText).Caption + ":";
                    }
                    break;
            }

            if (!callaza_l_bRes)
            {
                // On failure the localized text for key 01 is put in front of the month-to label
                // caption, giving something like "<text><caption>:".
                callaza_a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateItems_01") + callaza_a_sErrMsg.ToString();
            }

            return callaza_l_bRes;
        }
        #endregion
    }
}
