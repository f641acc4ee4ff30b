/*
 * Lets the user pick option 1, 2 or 3 on one of four panes and passes the pick back to whichever
 * of the three known parent forms opened the dialog. The constructor finds the parent by its
 * runtime type and keeps it typed, along with its ParamGET table. On load, that table's "code"
 * entry chooses the pane and preselects its first option. Pressing CALLAZA_BDO writes the choice
 * and closes the form. Closing the form any other way records a cancellation. Both paths act only
 * while the parent's ActivatedGET flag is true, and both clear it.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base;
using CALLAZA.Base.Crystal;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using CALLAZA.DataBase;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Option dialog opened by CALLAZA_FDHLU, CALLAZA_FDHLCZ or CALLAZA_FDHLZ. It hands its result
    /// back through the parent's ParamGET table: "value" holds "1", "2" or "3" on a choice and an
    /// empty string on cancellation, with SelectedGET or CanceledGET set to match.
    /// </summary>
    public class CALLAZA_FDGET : CALLAZA_Form
    {
        #region "PROPIEDADES INTERNAS"
        /// <summary>
        /// Kept from the constructor argument and exposed through CALLAZA_p_AddOn.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// The parent's own ParamGET table, held by reference, so entries read here are the ones
        /// the parent wrote. It stays null when the parent is null or of another type.
        /// </summary>
        private Hashtable _htParam;
        /// <summary>
        /// At most one of the three parent fields is set, and it is the one matching the parent's
        /// type; the handlers test them in this order.
        /// </summary>
        private CALLAZA_FDHLU callaza_i_clsFDHLU;
        private CALLAZA_FDHLCZ callaza_i_clsFDHLCZ;
        private CALLAZA_FDHLZ callaza_i_clsFDHLZ;
        /// <summary>
        /// Not read or written anywhere in this class.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        #endregion
        #region "CONSTRUCTOR"
        /// <summary>
        /// The parent is passed to the base class and then read back through CALLAZA_p_ParentObject
        /// to be classified.
        /// </summary>
        public CALLAZA_FDGET(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            if (this.CALLAZA_p_ParentObject != null)
            {
                // Matches on the full type name, so a subclass of one of these parents falls
                // through to default.
                switch(this.CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLU":
                        callaza_i_clsFDHLU = (CALLAZA_FDHLU)this.CALLAZA_p_ParentObject;
                        _htParam = callaza_i_clsFDHLU.CALLAZA_p_ParamGET;
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLCZ":
                        callaza_i_clsFDHLCZ = (CALLAZA_FDHLCZ)this.CALLAZA_p_ParentObject;
                        _htParam = callaza_i_clsFDHLCZ.CALLAZA_p_ParamGET;
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLZ":
                        callaza_i_clsFDHLZ = (CALLAZA_FDHLZ)this.CALLAZA_p_ParentObject;
                        _htParam = callaza_i_clsFDHLZ.CALLAZA_p_ParamGET;
                        break;
                    // An unrecognised parent leaves every parent field and _htParam null. Loading
                    // then selects no pane, and the handlers write nothing.
                    default:
                        break;
                }
            }
        }
        #endregion
        #region "PROPIEDADES PUBLICAS"
        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
        /// <summary>
        /// Delegates to the add-on, so it is only usable when a non-null add-on was passed in.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }
        #endregion
        #region "EVENTOS"
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Sets the pane and default option before the base load handling runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// Both the chosen option and a failure are reported to the parent here. The base handler
        /// runs afterwards in every case.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_BDO":
                        {
                            // Stays empty if the pane level is outside 1 to 4, for example when
                            // the load code was not one of the four known letters.
                            string callaza_l_sOptionUID = "";
                            // Pane levels 1 to 4 mirror the "I", "K", "R" and "C" codes set in
                            // CALLAZA_m_LoadForm; each pane has its own option group with the
                            // suffixes 1, 2 and 3.
                            switch (this.CALLAZA_p_SboForm.PaneLevel)
                            {
                                case 1:
                                    callaza_l_sOptionUID = "CALLAZA_OTI";
                                    break;
                                case 2:
                                    callaza_l_sOptionUID = "CALLAZA_OTK";
                                    break;
                                case 3:
                                    callaza_l_sOptionUID = "CALLAZA_OTR";
                                    break;
                                case 4:
                                    callaza_l_sOptionUID = "CALLAZA_OTC";
                                    break;
                                default:
                                    break;
                            }
                            // The three branches do the same thing for different parent types, and
                            // only the first non-null parent is used.
                            if (callaza_i_clsFDHLU != null)
                            {
                                if (callaza_i_clsFDHLU.CALLAZA_p_ActivatedGET == true)
                                {
                                    // The flag is cleared before Close so that the close handler,
                                    // which acts only while the flag is true, cannot overwrite
                                    // this choice with a cancellation.
                                    callaza_i_clsFDHLU.CALLAZA_p_ActivatedGET = false;
                                    callaza_i_clsFDHLU.CALLAZA_p_SelectedGET = true;
                                    // "1" is the fallback: option 2 is checked first, then option
                                    // 3, and if neither is selected the value stays "1".
                                    callaza_i_clsFDHLU.CALLAZA_p_ParamGET["value"] = "1";
                                    // For example, on pane 2 with the third button selected,
                                    // CALLAZA_OTK2 is not selected, CALLAZA_OTK3 is, and the value
                                    // becomes "3".
                                    if (this.CALLAZA_p_Items[callaza_l_sOptionUID + "2"].CALLAZA_p_SboOptionButton.Selected)
                                    {
                                        callaza_i_clsFDHLU.CALLAZA_p_ParamGET["value"] = "2";
                                    }
                                    else if (this.CALLAZA_p_Items[callaza_l_sOptionUID + "3"].CALLAZA_p_SboOptionButton.Selected)
                                    {
                                        callaza_i_clsFDHLU.CALLAZA_p_ParamGET["value"] = "3";
                                    }
                                    // Closing happens only after the result and flags are written,
                                    // so the parent sees a complete result.
                                    this.CALLAZA_p_SboForm.Close();
                                }
                            }
                            else if (callaza_i_clsFDHLCZ != null)
                            {
                                if (callaza_i_clsFDHLCZ.CALLAZA_p_ActivatedGET == true)
                                {
                                    callaza_i_clsFDHLCZ.CALLAZA_p_ActivatedGET = false;
                                    callaza_i_clsFDHLCZ.CALLAZA_p_SelectedGET = true;
                                    callaza_i_clsFDHLCZ.CALLAZA_p_ParamGET["value"] = "1";
                                    if (this.CALLAZA_p_Items[callaza_l_sOptionUID + "2"].CALLAZA_p_SboOptionButton.Selected)
                                    {
                                        callaza_i_clsFDHLCZ.CALLAZA_p_ParamGET["value"] = "2";
                                    }
                                    else if (this.CALLAZA_p_Items[callaza_l_sOptionUID + "3"].CALLAZA_p_SboOptionButton.Selected)
                                    {
                                        callaza_i_clsFDHLCZ.CALLAZA_p_ParamGET["value"] = "3";
                                    }
                                    this.CALLAZA_p_SboForm.Close();
                                }
                            }
                            else if (callaza_i_clsFDHLZ != null && callaza_i_clsFDHLZ.CALLAZA_p_ActivatedGET)
                            {
                                callaza_i_clsFDHLZ.CALLAZA_p_ActivatedGET = false;
                                callaza_i_clsFDHLZ.CALLAZA_p_SelectedGET = true;
                                // Same precedence as the other branches: "2" if option 2 is
                                // selected, otherwise "3" if option 3 is, otherwise "1".
                                callaza_i_clsFDHLZ.CALLAZA_p_ParamGET["value"] = this.CALLAZA_p_Items[callaza_l_sOptionUID + "2"].CALLAZA_p_SboOptionButton.Selected ? "2" : this.CALLAZA_p_Items[callaza_l_sOptionUID + "3"].CALLAZA_p_SboOptionButton.Selected ? "3" : "1";
                                this.CALLAZA_p_SboForm.Close();
                            }
                        }
                        break;
                }
            }
            catch
            {
                // Any exception in the button handling, such as a failed item lookup, is reported
                // to the parent as a cancellation. The ActivatedGET flag is not checked first, and
                // the form is left open.
                if (callaza_i_clsFDHLU != null)
                {
                    callaza_i_clsFDHLU.CALLAZA_p_ActivatedGET = false;
                    callaza_i_clsFDHLU.CALLAZA_p_CanceledGET = true;
                    callaza_i_clsFDHLU.CALLAZA_p_ParamGET["value"] = "";
                }
                else if (callaza_i_clsFDHLCZ != null)
                {
                    callaza_i_clsFDHLCZ.CALLAZA_p_ActivatedGET = false;
                    callaza_i_clsFDHLCZ.CALLAZA_p_CanceledGET = true;
                    callaza_i_clsFDHLCZ.CALLAZA_p_ParamGET["value"] = "";
                }
                else if (callaza_i_clsFDHLZ != null)
                {
                    callaza_i_clsFDHLZ.CALLAZA_p_ActivatedGET = false;
                    callaza_i_clsFDHLZ.CALLAZA_p_CanceledGET = true;
                    callaza_i_clsFDHLZ.CALLAZA_p_ParamGET["value"] = "";
                }
            }
            // BubbleEvent is set only by the base handler, so its decision applies after either
            // path.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Covers every close that did not come from a successful choice; a choice has already
        /// cleared ActivatedGET, so this block is skipped for it.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // A parent that has already received a result, with ActivatedGET false, is left
                // untouched.
                if (callaza_i_clsFDHLU != null)
                {
                    if (callaza_i_clsFDHLU.CALLAZA_p_ActivatedGET == true)
                    {
                        callaza_i_clsFDHLU.CALLAZA_p_ActivatedGET = false;
                        callaza_i_clsFDHLU.CALLAZA_p_CanceledGET = true;
                        callaza_i_clsFDHLU.CALLAZA_p_ParamGET["value"] = "";
                    }
                }
                else if (callaza_i_clsFDHLCZ != null)
                {
                    if (callaza_i_clsFDHLCZ.CALLAZA_p_ActivatedGET == true)
                    {
                        callaza_i_clsFDHLCZ.CALLAZA_p_ActivatedGET = false;
                        callaza_i_clsFDHLCZ.CALLAZA_p_CanceledGET = true;
                        callaza_i_clsFDHLCZ.CALLAZA_p_ParamGET["value"] = "";
                    }
                }
                else if (callaza_i_clsFDHLZ != null && callaza_i_clsFDHLZ.CALLAZA_p_ActivatedGET)
                {
                    callaza_i_clsFDHLZ.CALLAZA_p_ActivatedGET = false;
                    callaza_i_clsFDHLZ.CALLAZA_p_CanceledGET = true;
                    callaza_i_clsFDHLZ.CALLAZA_p_ParamGET["value"] = "";
                }
            }
            catch
            {
                
            }
            // Errors while writing the cancellation are swallowed so that the base close handling
            // still runs.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion
        #region "METODOS PRIVADOS"
        /// <summary>
        /// Called from the load event. The "code" entry decides which of the four panes is shown,
        /// and the first option on that pane starts out selected.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six flags are false, which presumably turns off the toolbar actions for this
                // dialog.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // With no recognised parent there is no table to read, so the pane level and
                // option selection keep their form defaults.
                if (_htParam != null)
                {
                    // A missing "code" entry makes the indexer return null, and ToString then
                    // throws; the exception reaches the catch below and is thrown again to the
                    // load event. A code other than the four letters changes nothing.
                    switch(_htParam["code"].ToString())
                    {
                        case "I":
                            this.CALLAZA_p_SboForm.PaneLevel = 1;
                            this.CALLAZA_p_Items["CALLAZA_OTI1"].CALLAZA_p_SboOptionButton.Selected = true;
                            break;
                        case "K":
                            this.CALLAZA_p_SboForm.PaneLevel = 2;
                            this.CALLAZA_p_Items["CALLAZA_OTK1"].CALLAZA_p_SboOptionButton.Selected = true;
                            break;
                        case "R":
                            this.CALLAZA_p_SboForm.PaneLevel = 3;
                            this.CALLAZA_p_Items["CALLAZA_OTR1"].CALLAZA_p_SboOptionButton.Selected = true;
                            break;
                        case "C":
                            this.CALLAZA_p_SboForm.PaneLevel = 4;
                            this.CALLAZA_p_Items["CALLAZA_OTC1"].CALLAZA_p_SboOptionButton.Selected = true;
                            break;
                    }
                }
            }
            catch(System.Exception exc)
            {
                throw exc;
            }            
        }
        #endregion
    }
}
