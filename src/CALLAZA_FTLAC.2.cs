/*
 * Runs a form whose mode comes from a CALLAZA_SAPMENU parent's CALLAZA_p_KodCiselnika, and only
 * the code "POLV" does anything form-specific. For "POLV", loading sets the title, fills five
 * combos and marks them mandatory. Pressing item "3" tests the mandatory items, then checks that
 * CALLAZA_CMDO1 is not below CALLAZA_CMOD1, then copies the combo values into a parameter table. A
 * separate STA thread then shows report "PolVypisCZ". The fields callaza_i_sNameRpt,
 * callaza_i_sLocation and callaza_i_htParams pass data from the UI thread to that worker, and
 * callaza_i_bThread blocks closing the form while the worker runs.
 */
using System;
using System.Collections;
using System.Threading;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Data;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FTLAC : CALLAZA_Form
    {
        #region Konštruktor

        /// <summary>
        /// Every working field is reset to empty before the parent and the queries are read, so a
        /// non-"POLV" or parentless form keeps callaza_i_sKodTlace as "".
        /// </summary>
        public CALLAZA_FTLAC(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName = "CALLAZA_FTLAC";
            callaza_i_sErrMsg = string.Empty;

            callaza_i_sKodTlace = "";
            callaza_i_sNameRpt = "";
            callaza_i_sLocation = "";
            callaza_i_htParams = new Hashtable();
            callaza_i_sSelectVV_Mes = "";
            callaza_i_sSelectVV_Rok = "";

            // Must precede CALLAZA_m_SettingFormSelects, because CALLAZA_p_Bussiness reaches the
            // business object through CALLAZA_p_AddOn, which returns this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentObjects();
            CALLAZA_m_SettingFormSelects();
        }
        /// <summary>
        /// Takes the mode code only from a parent whose exact runtime type name is
        /// CALLAZA.INTRASTAT.CALLAZA_SAPMENU; a subclass or any other parent leaves the code empty.
        /// </summary>
        private void CALLAZA_m_SettingParentObjects()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.INTRASTAT.CALLAZA_SAPMENU")
                {
                    callaza_i_clsSAPMENU = (CALLAZA_SAPMENU)CALLAZA_p_ParentObject;
                    callaza_i_sKodTlace = callaza_i_clsSAPMENU.CALLAZA_p_KodCiselnika;
                }
            }
        }
        /// <summary>
        /// Query 1 from the form's SQL source file fills the month combos and query 2 fills the
        /// year combo. Both are read before the form loads, so they are ready for
        /// CALLAZA_m_LoadForm.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            callaza_i_sSelectVV_Mes = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectVV_Rok = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
        }

        #endregion

        #region Properties

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        /// <summary>
        /// Resolved again on every access through the add-on, so it is usable only after
        /// callaza_i_clsAddOn is set.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        #endregion

        #region Udalosti formulára
        /// <summary>
        /// The form is set up before the base load handler runs, so combo values and mandatory
        /// flags already exist when it does.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// For item "3", each step runs only if the previous one passed, and the first failure's
        /// message is shown in a message box. If both checks pass but the mode is not "POLV",
        /// nothing is launched.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "3")
            {
                if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_i_sErrMsg))
                {
                    if (CALLAZA_m_ValidateItems(out callaza_i_sErrMsg))
                    {
                        if (callaza_i_sKodTlace == "POLV")
                        {
                            CALLAZA_m_TlacPOLV();
                        }
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
                }
            }

            // The base handler runs for every press, including failed ones, and it supplies
            // BubbleEvent.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Vetoes closing while the report thread is running, by returning BubbleEvent false
        /// without calling the base handler.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                // callaza_i_bThread is true from the start of CALLAZA_m_ThreadTlac's body until
                // its finally block.
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch
            { }
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        #endregion

        #region Pomocné metódy formulára

        /// <summary>
        /// Turns all six toolbar icons off. In "POLV" mode it builds the title from language
        /// resource "_01" followed by resource "_00".
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

            string sCaption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_00");
            if (callaza_i_sKodTlace == "POLV")
            {
                base.CALLAZA_p_SboForm.Title = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                base.CALLAZA_p_SboForm.Title += sCaption;
                base.CALLAZA_p_SboForm.PaneLevel = 1;
                // The status and direction combos take values by the names CALLAZA_FDHLCZ and
                // field. The two month combos share the month query and the year combo uses the
                // year query, both read in the constructor.
                base.CALLAZA_m_SetItemValidValuesDB(((CALLAZA_ItemEdittext)base.CALLAZA_p_Items.Item("CALLAZA_CSTAV1")).CALLAZA_p_SboComboBox, "CALLAZA_FDHLCZ", "CALLAZA_CSTAV", false);
                base.CALLAZA_m_SetItemValidValuesDB(((CALLAZA_ItemEdittext)base.CALLAZA_p_Items.Item("CALLAZA_CTOK1")).CALLAZA_p_SboComboBox, "CALLAZA_FDHLCZ", "CALLAZA_CTOK", false);
                base.CALLAZA_m_SetItemValidValuesDB(((CALLAZA_ItemEdittext)base.CALLAZA_p_Items.Item("CALLAZA_CMOD1")).CALLAZA_p_SboComboBox, callaza_i_sSelectVV_Mes, false);
                base.CALLAZA_m_SetItemValidValuesDB(((CALLAZA_ItemEdittext)base.CALLAZA_p_Items.Item("CALLAZA_CMDO1")).CALLAZA_p_SboComboBox, callaza_i_sSelectVV_Mes, false);
                base.CALLAZA_m_SetItemValidValuesDB(((CALLAZA_ItemEdittext)base.CALLAZA_p_Items.Item("CALLAZA_CROK1")).CALLAZA_p_SboComboBox, callaza_i_sSelectVV_Rok, false);

                //vyplňovanie povinných poloziek
                (base.CALLAZA_p_Items.Item("CALLAZA_CSJ1")).CALLAZA_p_MandatoryErrMsg = ((CALLAZA_ItemStatic)(base.CALLAZA_p_Items.Item("CALLAZA_LSJ1"))).CALLAZA_p_SboStaticText.Caption + ":";
                // Each mandatory message is the matching label's caption plus a colon, e.g. a
                // label "Rok" gives "Rok:". This is the same text CALLAZA_m_ValidateItems appends
                // for CALLAZA_LMDO1.
                base.CALLAZA_p_Items.Item("CALLAZA_CSJ1").CALLAZA_p_Mandatory = true;
                (base.CALLAZA_p_Items.Item("CALLAZA_CSTAV1")).CALLAZA_p_MandatoryErrMsg = ((CALLAZA_ItemStatic)(base.CALLAZA_p_Items.Item("CALLAZA_LSTAV1"))).CALLAZA_p_SboStaticText.Caption + ":";
                base.CALLAZA_p_Items.Item("CALLAZA_CSTAV1").CALLAZA_p_Mandatory = true;
                (base.CALLAZA_p_Items.Item("CALLAZA_CTOK1")).CALLAZA_p_MandatoryErrMsg = ((CALLAZA_ItemStatic)(base.CALLAZA_p_Items.Item("CALLAZA_LTOK1"))).CALLAZA_p_SboStaticText.Caption + ":";
                base.CALLAZA_p_Items.Item("CALLAZA_CTOK1").CALLAZA_p_Mandatory = true;
                (base.CALLAZA_p_Items.Item("CALLAZA_CMOD1")).CALLAZA_p_MandatoryErrMsg = ((CALLAZA_ItemStatic)(base.CALLAZA_p_Items.Item("CALLAZA_LMOD1"))).CALLAZA_p_SboStaticText.Caption + ":";
                base.CALLAZA_p_Items.Item("CALLAZA_CMOD1").CALLAZA_p_Mandatory = true;
                (base.CALLAZA_p_Items.Item("CALLAZA_CMDO1")).CALLAZA_p_MandatoryErrMsg = ((CALLAZA_ItemStatic)(base.CALLAZA_p_Items.Item("CALLAZA_LMDO1"))).CALLAZA_p_SboStaticText.Caption + ":";
                base.CALLAZA_p_Items.Item("CALLAZA_CMDO1").CALLAZA_p_Mandatory = true;
                (base.CALLAZA_p_Items.Item("CALLAZA_CROK1")).CALLAZA_p_MandatoryErrMsg = ((CALLAZA_ItemStatic)(base.CALLAZA_p_Items.Item("CALLAZA_LROK1"))).CALLAZA_p_SboStaticText.Caption + ":";
                base.CALLAZA_p_Items.Item("CALLAZA_CROK1").CALLAZA_p_Mandatory = true;
            }
        }
        /// <summary>
        /// Parameter keys end in "@" and values are each combo's CALLAZA_p_ValueConverted;
        /// "Schema@" is the company database name. A fresh Hashtable per press keeps repeated
        /// presses from hitting Hashtable.Add's duplicate-key exception.
        /// </summary>
        private void CALLAZA_m_TlacPOLV()
        {
            try
            {
                callaza_i_sNameRpt = "PolVypisCZ";
                callaza_i_sLocation = "";
                callaza_i_htParams = new Hashtable();
                callaza_i_htParams.Add("Schema@", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                callaza_i_htParams.Add("SJ@", ((CALLAZA_ItemEdittext)base.CALLAZA_p_Items.Item("CALLAZA_CSJ1")).CALLAZA_p_ValueConverted);
                callaza_i_htParams.Add("STAV@", ((CALLAZA_ItemEdittext)base.CALLAZA_p_Items.Item("CALLAZA_CSTAV1")).CALLAZA_p_ValueConverted);
                callaza_i_htParams.Add("SMER@", ((CALLAZA_ItemEdittext)base.CALLAZA_p_Items.Item("CALLAZA_CTOK1")).CALLAZA_p_ValueConverted);
                callaza_i_htParams.Add("OD@", ((CALLAZA_ItemEdittext)base.CALLAZA_p_Items.Item("CALLAZA_CMOD1")).CALLAZA_p_ValueConverted);
                callaza_i_htParams.Add("DO@", ((CALLAZA_ItemEdittext)base.CALLAZA_p_Items.Item("CALLAZA_CMDO1")).CALLAZA_p_ValueConverted);
                callaza_i_htParams.Add("ROK@", ((CALLAZA_ItemEdittext)base.CALLAZA_p_Items.Item("CALLAZA_CROK1")).CALLAZA_p_ValueConverted);
                // The method returns right after starting the thread and does not wait for the
                // report.
                Thread th = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                // The apartment state can only be set before Start, so this order is required.
                th.SetApartmentState(ApartmentState.STA);
                th.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs once the thread has been started or has failed to start, not when the
                // report finishes.
                CALLAZA_m_LoadingEnd();
            }
        }
        /// <summary>
        /// Worker body that shows the report from the fields filled by CALLAZA_m_TlacPOLV.
        /// Exceptions are reported as "&lt;form name&gt;.CALLAZA_m_ThreadTlac: &lt;message&gt;"
        /// instead of propagating.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                callaza_i_bThread = true;
                CALLAZA_ReportView clsReportView = new CALLAZA_ReportView(CALLAZA_p_AddOn);
                clsReportView.CALLAZA_m_ShowReport(callaza_i_sNameRpt, callaza_i_sLocation, callaza_i_htParams);
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message, 1);
            }
            finally
            {
                // Cleared even after an exception, so the form can be closed again.
                callaza_i_bThread = false;
            }
        }
        /// <summary>
        /// Only "POLV" mode checks anything; other modes return true with an empty message.
        /// Example: from-month 3 and to-month 1 give 1 &gt;= 3, which is false, so the message
        /// becomes resource "_01" followed by the CALLAZA_LMDO1 caption and a colon.
        /// </summary>
        private bool CALLAZA_m_ValidateItems(out string callaza_a_sErrMsg)
        {
            bool bRet = true;

            callaza_a_sErrMsg = "";
            if (callaza_i_sKodTlace == "POLV")
            {
                bRet = (CALLAZA_m_ParseInt(base.CALLAZA_p_Items.Item("CALLAZA_CMDO1").CALLAZA_p_ValueConverted) >= CALLAZA_m_ParseInt(base.CALLAZA_p_Items.Item("CALLAZA_CMOD1").CALLAZA_p_ValueConverted));
                if (!bRet)
                {
                    // The message was just reset to "", so the label text is appended exactly once
                    // here.
                    if (callaza_a_sErrMsg.IndexOf(((CALLAZA_ItemStatic)(base.CALLAZA_p_Items.Item("CALLAZA_LMDO1"))).CALLAZA_p_SboStaticText.Caption + ":") == -1)
                    {
                        callaza_a_sErrMsg += ((CALLAZA_ItemStatic)(base.CALLAZA_p_Items.Item("CALLAZA_LMDO1"))).CALLAZA_p_SboStaticText.Caption + ":";
                    }
                }
            }
            if (!bRet)
            {
                callaza_a_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateItems_01") + callaza_a_sErrMsg;
            }
            return bRet;
        }
        #endregion
    }
}
