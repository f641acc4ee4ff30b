/*
 * Runs a search form that lists rows in a matrix and copies the values of a chosen row into an
 * open declaration form. On load it reads two select statements from the form's SQL source file
 * and preselects filters from the declaration form whose unique ID is held in a global. It then
 * runs a first search. Each search turns the filter items into SQL fragments kept in fields,
 * appends them to the list select, stores the result in a global and fills the matrix from it. A
 * click remembers a row, a double-click opens a detail form, and button "6" writes the chosen
 * row's data into the declaration form and closes this one.
 */
using System;
using System.Data;

using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Each overridden event handler here does its own work first and then passes the event on to
    /// the base form handler.
    /// </summary>
    public class CALLAZA_FZVZP : CALLAZA.Base.Form.CALLAZA_Form
    {

        #region Atributy --------------------------------------------------------

        /// <summary>
        /// The add-on instance passed to the constructor; the business helper used throughout is
        /// reached through it.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// False until the first resize event has recorded the original layout in
        /// callaza_i_htResize; after that, resize events reposition items instead of recording.
        /// </summary>
        private bool callaza_i_bResize = false;
        /// <summary>
        /// The parent form, set only when the parent object is of this type; at most one of the
        /// three parent fields is ever set.
        /// </summary>
        private CALLAZA_FDPOLU callaza_i_clsFDPOLU;
        private CALLAZA_FDPOLCZ callaza_i_clsFDPOLCZ;
        private CALLAZA_FDVZP callaza_i_clsFDVZP;
        /// <summary>
        /// Matrix row last clicked in CALLAZA_MVZP. Zero means no row is chosen, and button "6"
        /// then does nothing.
        /// </summary>
        private int callaza_i_iRow;
        /// <summary>
        /// Original Top, Left and Height values captured on the first resize, keyed by item ID plus
        /// a suffix, and read back on every later resize.
        /// </summary>
        private System.Collections.Hashtable callaza_i_htResize = new System.Collections.Hashtable();
        /// <summary>
        /// The first select from the SQL source file, used as the head of every search query.
        /// </summary>
        private string callaza_i_sSelectList = "";
        /// <summary>
        /// The second select from the SQL source file; it holds the text "callaza_parameter", which
        /// is replaced by the chosen row key when data is copied.
        /// </summary>
        private string callaza_i_sSelectInfo = "";
        /// <summary>
        /// SQL filter fragments built by CALLAZA_m_NastavPremenne, each starting with " AND" or
        /// empty. They are kept between searches, so an untouched option group keeps its last
        /// filter.
        /// </summary>
        private string callaza_FZVZPloc_OTYP = "";
        private string callaza_FZVZPloc_OTOK = "";
        private string callaza_FZVZPloc_EPOP = "";
        private string callaza_FZVZPloc_EKOD = "";
        private string callaza_FZVZPloc_CCLST = "";
        private string callaza_FZVZPloc_CUSER = "";

        #endregion

        public CALLAZA_FZVZP(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentForms();

            // Both statements are read once here, so changes to the source file take effect only
            // for newly created forms.
            callaza_i_sSelectList = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectInfo = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
        }

        #region Metody --------------------------------------------------------------

        private void CALLAZA_m_SettingParentForms()
        {
            if (this.CALLAZA_p_ParentObject != null)
            {
                // The parent is matched by its full type name, and any other parent type leaves
                // all three parent fields null.
                switch (this.CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU":
                        callaza_i_clsFDPOLU = (CALLAZA_FDPOLU)this.CALLAZA_p_ParentObject; break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ":
                        callaza_i_clsFDPOLCZ = (CALLAZA_FDPOLCZ)this.CALLAZA_p_ParentObject; break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDVZP":
                        callaza_i_clsFDVZP = (CALLAZA_FDVZP)this.CALLAZA_p_ParentObject; break;
                    default: break;
                }
            }
        }

        #endregion



        #region properties ----------------------------------------------------------

        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }

        #endregion


        #region CALLAZA_m_Events --------------------------------------------------------

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The global holds this form's unique ID while it is open. It is set again on activate
            // and cleared on close.
            CALLAZA_GlobalVars.callaza_glo_FZVZP = this.CALLAZA_p_SboForm.UniqueID;
            // Filters are preset and the first search runs before the base load handler is called.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Every resize after the first rebuilds the layout from the recorded values, so
                // items never drift from their designed top and left positions.
                if (callaza_i_bResize)
                {
                    // The label, its edit field and search button "5" are kept in one row at the
                    // recorded position, each placed right after the previous item's width.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Top = Convert.ToInt32(callaza_i_htResize["CALLAZA_LPOP_T"]);
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Left = Convert.ToInt32(callaza_i_htResize["CALLAZA_LPOP_L"]);
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPOP").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Top;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPOP").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Width;
                    this.CALLAZA_p_SboForm.Items.Item("5").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Top;
                    this.CALLAZA_p_SboForm.Items.Item("5").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPOP").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPOP").Width;

                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Top = Convert.ToInt32(callaza_i_htResize["CALLAZA_R1_T"]);
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Left = Convert.ToInt32(callaza_i_htResize["CALLAZA_R1_L"]);
                    // The two rectangles split the client width minus three 10-pixel margins. For
                    // example, a ClientWidth of 620 gives R1 a width of 300 and puts R2's left at
                    // R1.Left + 310.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Width = (this.CALLAZA_p_SboForm.ClientWidth - 10 - 10) / 2;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Height = Convert.ToInt32(callaza_i_htResize["CALLAZA_R1_H"]);
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Top = Convert.ToInt32(callaza_i_htResize["CALLAZA_R1_T"]);
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Width + 10;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Width = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Width;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Height = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Height;

                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LTOK").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LTYP").Top;
                    // The flow label keeps its original offset from R2's left edge, so it moves
                    // with R2 when the form widens.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LTOK").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Left + Convert.ToInt32(callaza_i_htResize["CALLAZA_LTOK_L"]);

                    // Each flow option is aligned vertically with one type option and horizontally
                    // with the flow label.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_OTOKA").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_OTYP1").Top;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_OTOKD").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_OTYP2").Top;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_OTOKV").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_OTYPV").Top;

                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_OTOKA").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LTOK").Left;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_OTOKD").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LTOK").Left;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_OTOKV").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LTOK").Left;

                    this.CALLAZA_p_Matrixes["CALLAZA_MVZP"].CALLAZA_p_SboMatrix.AutoResizeColumns();
                }
                else
                {
                    // Captured on the first resize only. The label's offset inside R2 is stored as
                    // a difference so it can be reapplied to R2's new left.
                    callaza_i_htResize.Add("CALLAZA_LPOP_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Top);
                    callaza_i_htResize.Add("CALLAZA_LPOP_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Left);

                    callaza_i_htResize.Add("CALLAZA_R1_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Top);
                    callaza_i_htResize.Add("CALLAZA_R1_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Left);
                    callaza_i_htResize.Add("CALLAZA_R1_H", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Height);

                    callaza_i_htResize.Add("CALLAZA_LTOK_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LTOK").Left - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Left);

                    callaza_i_bResize = true;
                }
            }
            catch { }
            // Any error while positioning items is caught and ignored, and the base resize handler
            // still runs.
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FZVZP = this.CALLAZA_p_SboForm.UniqueID;
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Clearing the ID here tells other code that no search form is open.
            CALLAZA_GlobalVars.callaza_glo_FZVZP = "";
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // The form is frozen during the search so the matrix refill is not redrawn row by
                // row; the finally block unfreezes it even if the search throws.
                case "5":
                    try
                    {
                        this.CALLAZA_p_SboForm.Freeze(true);
                        CALLAZA_m_NajdiVzory();
                    }
                    finally
                    {
                        this.CALLAZA_p_SboForm.Freeze(false);
                    }
                    break;
                case "6":
                    // Copies the data of the last clicked row into the declaration form.
                    CALLAZA_m_ShiftDataToFDPOL(); break;
                default: break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only positive row numbers open a detail, so a zero row never leads to a data line
            // being read.
            if (pVal.Row > 0) { CALLAZA_m_DetailRiadkaFZVZP(ref pVal); }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "CALLAZA_MVZP")
            {
                if (pVal.Row > 0)
                {
                    // Only clicks on the result matrix with a positive row update the remembered
                    // row; clicks elsewhere leave it as it was.
                    callaza_i_iRow = pVal.Row;
                }
            }
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region faunkcie formulara --------------------------------------------------

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off for this form.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                if (CALLAZA_GlobalVars.callaza_glo_FDPOL == "")
                {
                    // Without an open declaration form there is nowhere to copy data to, so button
                    // "6" is disabled.
                    CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(this.CALLAZA_p_SboForm, "6");
                }
                else if (CALLAZA_GlobalVars.callaza_glo_FDPOL != "")
                {
                    // The open declaration form's unique ID is matched by substring to preselect
                    // the matching type option. Note that "CALLAZA_FDPOLCZ" also contains
                    // "CALLAZA_FDPOLZ", so the second branch catches it before the third.
                    if (CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDPOLU") != -1)
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTYP1", true);
                    }
                    else if (CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDPOLZ") != -1)
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTYP2", true);
                    }
                    else if (CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDPOLCZ") != -1)
                    {
                        // An ID containing "CALLAZA_FDPOLCZ" contains neither of the two earlier
                        // substrings, so it reaches this branch.
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTYPY", true);
                    }

                    // The code filter starts from the declaration form's current EKOD value. This
                    // makes the first search a prefix match on it.
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EKOD", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDPOL, "CALLAZA_EKOD").ToString());

                    // A global flow of "A" or "D" picks the matching pane and flow option. Any
                    // other value leaves both untouched.
                    if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A")
                    {
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTOKA", true);
                    }
                    else if (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D")
                    {
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTOKD", true);
                    }

                    // The declaration form's CCLST value is copied only when it is not empty, so
                    // an empty value leaves this form's default.
                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDPOL, "CALLAZA_CCLST").ToString() != "")
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CCLST", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDPOL, "CALLAZA_CCLST").ToString());
                    }
                }

                // A "-" entry is added to both combos. In CALLAZA_m_NastavPremenne, "-" means no
                // filter on that column.
                CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_PridajHodnotuCB(this.CALLAZA_p_SboForm, "CALLAZA_CCLST", "-", "-");
                CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_PridajHodnotuCB(this.CALLAZA_p_SboForm, "CALLAZA_CUSER", "-", "-");
                // The user filter starts at the current user, so the first search shows only that
                // user's rows unless "-" is chosen.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CUSER", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);

                // The first search runs with the filters set above.
                CALLAZA_m_NajdiVzory();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The fields must be rebuilt before the select is assembled, because
        /// CALLAZA_m_NastavSelect only concatenates them.
        /// </summary>
        private void CALLAZA_m_NajdiVzory()
        {
            try
            {
                CALLAZA_m_NastavPremenne();
                CALLAZA_m_NastavSelect();
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(this.CALLAZA_p_SboForm, "CALLAZA_MVZP");
                // The refilled list has no clicked row until the user clicks one again.
                callaza_i_iRow = 0;
                // The matrix is filled from the global select string built by
                // CALLAZA_m_NastavSelect, not from a local value.
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(this.CALLAZA_p_SboForm, "CALLAZA_MVZP", CALLAZA_GlobalVars.callaza_glo_sSelectFZVZP);
                CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(this.CALLAZA_p_SboForm, "CALLAZA_MVZP");
                this.CALLAZA_p_Matrixes["CALLAZA_MVZP"].CALLAZA_p_SboMatrix.AutoResizeColumns();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_NastavSelect()
        {
            try
            {
                // The fragments are appended in a fixed order after a space, so the stored list
                // select must accept trailing " AND ..." conditions. For example, with type 1,
                // flow A and empty text fields the tail is " AND U_CALLAZA_TYP='1' AND
                // U_CALLAZA_TOK='A' AND U_CALLAZA_POP LIKE N'%%' AND U_CALLAZA_KOD LIKE '%'" plus
                // the combo filters.
                CALLAZA_GlobalVars.callaza_glo_sSelectFZVZP = this.callaza_i_sSelectList + " " + callaza_FZVZPloc_OTYP + callaza_FZVZPloc_OTOK + callaza_FZVZPloc_EPOP + callaza_FZVZPloc_EKOD +
                    callaza_FZVZPloc_CCLST + callaza_FZVZPloc_CUSER;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_NastavPremenne()
        {
            string sCCLST = "";
            string sUSER = "";

            try
            {

                // The four type options and the three flow options are each checked in turn, and
                // a later match overrides an earlier one. The "V" option in each group adds no
                // condition, so every type or flow is shown. If no option in a group is on, that
                // group's filter stays as it was on the previous search.
                if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTYP1"))
                {
                    callaza_FZVZPloc_OTYP = " AND U_CALLAZA_TYP='1'";
                }

                if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTYP2"))
                {
                    callaza_FZVZPloc_OTYP = " AND U_CALLAZA_TYP='2'";
                }

                if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTYPY"))
                {
                    callaza_FZVZPloc_OTYP = " AND U_CALLAZA_TYP='Y'";
                }

                if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTYPV"))
                {
                    callaza_FZVZPloc_OTYP = " ";
                }

                if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTOKA"))
                {
                    callaza_FZVZPloc_OTOK = " AND U_CALLAZA_TOK='A'";
                }

                if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTOKD"))
                {
                    callaza_FZVZPloc_OTOK = " AND U_CALLAZA_TOK='D'";
                }

                if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTOKV"))
                {
                    callaza_FZVZPloc_OTOK = " ";
                }

                // POP is matched anywhere in the text and KOD only as a prefix. For example, "85"
                // gives LIKE '85%'. An empty field gives '%%' or '%', which still leaves the
                // condition in the query.
                callaza_FZVZPloc_EPOP = " AND U_CALLAZA_POP LIKE N'%" + Convert.ToString(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EPOP")).Replace("'", "''") + "%'";
                callaza_FZVZPloc_EKOD = " AND U_CALLAZA_KOD LIKE '" + Convert.ToString(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EKOD")).Replace("'", "''") + "%'";

                sCCLST = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CCLST").ToString();
                // The cluster filter is dropped for both "-" and an empty value. Single quotes are
                // doubled, so O'K becomes O''K.
                if (sCCLST != "-" && sCCLST != "") { callaza_FZVZPloc_CCLST = " AND U_CALLAZA_CLST='" + sCCLST.Replace("'", "''") + "'"; } else { callaza_FZVZPloc_CCLST = ""; }

                sUSER = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CUSER").ToString();
                // Only "-" drops the user filter; any other value, empty included, adds an
                // equality condition.
                if (sUSER != "-") { callaza_FZVZPloc_CUSER = " AND U_CALLAZA_USER=N'" + sUSER.Replace("'", "''") + "'"; } else { callaza_FZVZPloc_CUSER = ""; }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_DetailRiadkaFZVZP(ref ItemEvent pVal)
        {
            int iRow = 0;
            try
            {
                // The double-clicked row comes from the event, not from the remembered click row.
                iRow = pVal.Row;

                ((SAPbouiCOM.Matrix)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MVZP").Specific).GetLineData(iRow);

                // GetLineData loads the clicked row into the bound data sources, so this reads
                // that row's S_CALLAZA_HLA3 value for the detail form.
                CALLAZA_GlobalVars.callaza_FDVZP_EHLA3 = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_HLA3").ValueEx;

                // The detail form is created with this form as its parent object and reads the
                // global set just above.
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVZP", this, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_ShiftDataToFDPOL()
        {
            System.Data.DataTable dtFDPOL;

            SAPbouiCOM.Form oForm = null;

            try
            {
                // Nothing happens unless a matrix row has been clicked and a declaration form ID
                // is held in the global.
                if (callaza_i_iRow != 0 && CALLAZA_GlobalVars.callaza_glo_FDPOL != "")
                {
                    // The add-on culture is switched to US before the SQL values below are read
                    // and converted.
                    CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                    // The template key is taken from Col1 of the row last clicked and pasted in
                    // place of the text "callaza_parameter" in the second stored select. Unlike
                    // the filters, it is inserted without doubling quotes.
                    var sqlQuery = callaza_i_sSelectInfo.Replace("callaza_parameter", CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MVZP", "Col1", callaza_i_iRow));
                    // Only the first row of the result is used. If the query returns no row,
                    // indexing Rows[0] throws and the exception is rethrown.
                    dtFDPOL = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sqlQuery);

                    // The declaration form is looked up by the unique ID in the global and frozen
                    // while its items are set.
                    oForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDPOL);
                    oForm.Freeze(true);

                    string sHodnota = "";

                    System.Collections.ArrayList alPolozky = new System.Collections.ArrayList();

                    alPolozky.Add("CALLAZA_CCURR");
                    alPolozky.Add("CALLAZA_CCLST");
                    alPolozky.Add("CALLAZA_EDATF");
                    alPolozky.Add("CALLAZA_ESUMF");
                    alPolozky.Add("CALLAZA_EKOD");
                    alPolozky.Add("CALLAZA_ESUMS");

                    // Each item ID is mapped to a result column by
                    // CALLAZA_m_ConvertItemUID_ToFieldName. The date goes through the SQL-to-SAP
                    // date conversion, the two sums go through the number conversion, and empty
                    // values are skipped for combo items starting with "CALLAZA_C". EKOD, the only
                    // remaining item, is passed as the raw cell object.
                    foreach (string item in alPolozky)
                    {
                        if (item == "CALLAZA_EDATF")
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(oForm, item, CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(dtFDPOL.Rows[0][CALLAZA_p_Bussiness.CALLAZA_m_ConvertItemUID_ToFieldName(item)].ToString()));
                        }
                        else if (item == "CALLAZA_ESUMF" || item == "CALLAZA_ESUMS")
                        {
                            sHodnota = dtFDPOL.Rows[0][CALLAZA_p_Bussiness.CALLAZA_m_ConvertItemUID_ToFieldName(item)].ToString();
                            sHodnota = CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(sHodnota);
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(oForm, item, sHodnota);
                        }
                        else if (item.StartsWith("CALLAZA_C"))
                        {
                            sHodnota = dtFDPOL.Rows[0][CALLAZA_p_Bussiness.CALLAZA_m_ConvertItemUID_ToFieldName(item)].ToString();
                            if (sHodnota != "")
                            {
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(oForm, item, sHodnota);
                            }
                        }
                        else
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(oForm, item, dtFDPOL.Rows[0][CALLAZA_p_Bussiness.CALLAZA_m_ConvertItemUID_ToFieldName(item)]);
                        }
                    }


                    // The second group is copied only when the declaration form ID contains
                    // "CALLAZA_FDPOLU" or "CALLAZA_FDPOLCZ"; other declaration forms receive only
                    // the first group.
                    if (CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDPOLU") != -1 || CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDPOLCZ") != -1)
                    {
                        System.Collections.ArrayList alPolozky1 = new System.Collections.ArrayList();

                        alPolozky1.Add("CALLAZA_CREG");
                        alPolozky1.Add("CALLAZA_CKPOV");
                        alPolozky1.Add("CALLAZA_CDP");
                        alPolozky1.Add("CALLAZA_CDOPR");
                        alPolozky1.Add("CALLAZA_EHMOT");
                        alPolozky1.Add("CALLAZA_EMNOZ");
                        alPolozky1.Add("CALLAZA_EMJ");
                        alPolozky1.Add("CALLAZA_EDOA");
                        alPolozky1.Add("CALLAZA_EDOB");
                        alPolozky1.Add("CALLAZA_TDSC");

                        foreach (string item in alPolozky1)
                        {
                            // Weight and quantity go through the number conversion. Every other
                            // item in this group is written only when its text is not empty, so
                            // the combo and plain branches act the same way.
                            if (item == "CALLAZA_EHMOT" || item == "CALLAZA_EMNOZ")
                            {
                                sHodnota = dtFDPOL.Rows[0][CALLAZA_p_Bussiness.CALLAZA_m_ConvertItemUID_ToFieldName(item)].ToString();
                                sHodnota = CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(sHodnota);
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(oForm, item, sHodnota);
                            }
                            else if (item.StartsWith("CALLAZA_C"))
                            {
                                sHodnota = dtFDPOL.Rows[0][CALLAZA_p_Bussiness.CALLAZA_m_ConvertItemUID_ToFieldName(item)].ToString();
                                if (sHodnota != "")
                                {
                                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(oForm, item, sHodnota);
                                }
                            }
                            else
                            {
                                sHodnota = dtFDPOL.Rows[0][CALLAZA_p_Bussiness.CALLAZA_m_ConvertItemUID_ToFieldName(item)].ToString();
                                if (sHodnota != "")
                                {
                                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(oForm, item, sHodnota);
                                }
                            }
                        }
                    }

                    // The declaration form is unfrozen and updated before this form closes.
                    // Closing runs the close handler, which clears the global ID.
                    oForm.Freeze(false);
                    oForm.Update();

                    this.CALLAZA_p_SboForm.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        #endregion

    }
}
