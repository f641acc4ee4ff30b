/*
 * Lists stored rows in the matrix CALLAZA_MVZP, filtered by radio, edit and combo items, and
 * copies a chosen row's values into the open form whose UniqueID is held in
 * CALLAZA_GlobalVars.callaza_glo_FDPOL. On load and on button "5", CALLAZA_m_NastavPremenne turns
 * each filter item into an SQL fragment, CALLAZA_m_NastavSelect appends them to the first XML
 * select, and the matrix is filled from that global select. A click on a data row records its
 * index; button "6" then runs the second XML select for that row and writes the result into the
 * target form. A double click opens CALLAZA_FDVZP with this form as parent, and the form's
 * UniqueID is published in a global while it is loaded or active.
 */
using System;
using System.Data;
using System.Collections;
using SAPbouiCOM;
using CALLAZA;
using CALLAZA.Base;
using CALLAZA.Base.Const;
using CALLAZA.Base.Common;
using CALLAZA.Base.Event;
using CALLAZA.Base.Table;
using CALLAZA.Base.Message;
using CALLAZA.Base.Form;
using CALLAZA.Base.SQL;

namespace CALLAZA.INTRASTAT
{
    // Forma: Výber z príkladm®
    public class CALLAZA_FZVZP : CALLAZA_Form
    {
        /// <summary>
        /// Original Top, Left and Height values captured on the first resize event, keyed by item
        /// ID plus the suffix _T, _L or _H; later resizes lay the items out again from these
        /// values.
        /// </summary>
        protected Hashtable callaza_i_htResize;
        /// <summary>
        /// False until the first resize has filled callaza_i_htResize; it switches the resize
        /// handler from capturing positions to laying items out.
        /// </summary>
        protected bool callaza_i_bResize;
        /// <summary>
        /// Index of the last clicked data row of CALLAZA_MVZP, where 0 means no row is chosen.
        /// </summary>
        protected int callaza_i_iRow;

        /// <summary>
        /// First select read from the XML source, used as the base to which the filter fragments
        /// are appended.
        /// </summary>
        private string callaza_i_sSelectList;
        /// <summary>
        /// Second select read from the XML source; its text callaza_parameter is replaced by the
        /// chosen row's Col1 value during the copy.
        /// </summary>
        private string callaza_i_sSelectInfo;

        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Parent form cast to its concrete type by CALLAZA_m_SettingParentForms, so at most one of
        /// these three fields is set.
        /// </summary>
        private CALLAZA_FDPOLU callaza_i_clsFDPOLU;
        private CALLAZA_FDPOLCZ callaza_i_clsFDPOLCZ;
        private CALLAZA_FDVZP callaza_i_clsFDVZP;

        //Premenne FZVZP
        private string callaza_FZVZPloc_OTYP;
        /// <summary>
        /// Together with callaza_FZVZPloc_OTYP, each field holds one SQL condition beginning with "
        /// AND ", a single space, or an empty string; CALLAZA_m_NastavSelect joins them in
        /// declaration order.
        /// </summary>
        private string callaza_FZVZPloc_OTOK;
        private string callaza_FZVZPloc_EPOP;
        private string callaza_FZVZPloc_EKOD;
        private string callaza_FZVZPloc_CCLST;
        private string callaza_FZVZPloc_CUSER;

		#region Konstruktor Destruktor
        /// <summary>
        /// Sets every filter fragment to empty, resolves the parent form, then reads both selects
        /// once, so they stay fixed for the life of this form instance.
        /// </summary>
        public CALLAZA_FZVZP(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
            callaza_i_htResize = new Hashtable();

            callaza_i_sSelectList = "";
            callaza_i_sSelectInfo = "";

            callaza_FZVZPloc_OTYP = "";
            callaza_FZVZPloc_OTOK = "";
            callaza_FZVZPloc_EPOP = "";
            callaza_FZVZPloc_EKOD = "";
            callaza_FZVZPloc_CCLST = "";
            callaza_FZVZPloc_CUSER = "";

            // Must be assigned before the selects are read below, because CALLAZA_p_Bussiness goes
            // through this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentForms();

            callaza_i_sSelectList = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectInfo = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
        }

        /// <summary>
        /// Matches the parent's full type name against three names and casts it; a null parent or
        /// any other type leaves all three parent fields null.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU":
                        callaza_i_clsFDPOLU = (CALLAZA_FDPOLU)CALLAZA_p_ParentObject;
                        break;

                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ":
                        callaza_i_clsFDPOLCZ = (CALLAZA_FDPOLCZ)CALLAZA_p_ParentObject;
                        break;

                    case "CALLAZA.INTRASTAT.CALLAZA_FDVZP":
                        callaza_i_clsFDVZP = (CALLAZA_FDVZP)CALLAZA_p_ParentObject;
                        break;
                }
        }
        }
        #endregion

        #region Properties
        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }
        #endregion

        #region Eventy formy
		#region Sprava Formy

		/// <summary>
		/// Publishes the form's UniqueID before loading items and filling the matrix, and calls the
		/// base handler last.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
            CALLAZA_GlobalVars.callaza_glo_FZVZP = this.CALLAZA_p_SboForm.UniqueID;
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
		}

        /// <summary>
        /// The first resize event only records original positions. Each later one lays out the
        /// items again: LPOP, EPOP and button "5" on one row, R1 and R2 side by side, and the OTOK
        /// radios under the LTOK label. Any exception is swallowed, and the base handler still
        /// runs.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (callaza_i_bResize)
                {
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Top = (int)callaza_i_htResize["CALLAZA_LPOP_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Left = (int)callaza_i_htResize["CALLAZA_LPOP_L"];

                    // EPOP takes LPOP's top and starts at LPOP's right edge, so the label, edit
                    // and button "5" keep their left-to-right order.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EPOP").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Top;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EPOP").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Width;

                    CALLAZA_p_SboForm.Items.Item("5").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Top;
                    CALLAZA_p_SboForm.Items.Item("5").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_EPOP").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_EPOP").Width;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Top = (int)callaza_i_htResize["CALLAZA_R1_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Left = (int)callaza_i_htResize["CALLAZA_R1_L"];
                    // R1 takes half the client width minus two 10 px margins: a ClientWidth of 610
                    // gives (610 - 20) / 2 = 295.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Width = (CALLAZA_p_SboForm.ClientWidth - 10 - 10) / 2;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Height = (int)callaza_i_htResize["CALLAZA_R1_H"];

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Top = (int)callaza_i_htResize["CALLAZA_R1_T"];
                    // R2 starts 10 px right of R1 and copies R1's size; with R1 at Left 5 and
                    // Width 295, R2 gets Left 310.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Width + 10;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Width = CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Height = CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Height;

                    // LTOK is aligned with LTYP's top, and its Left is rebuilt from R2's new Left
                    // plus the stored offset.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LTOK").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_LTYP").Top;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LTOK").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Left + (int)callaza_i_htResize["CALLAZA_LTOK_L"];

                    // Each OTOK radio sits on the same row as its OTYP counterpart and lines up on
                    // the left with the LTOK label.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_OTOKA").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_OTYP1").Top;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_OTOKD").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_OTYP2").Top;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_OTOKV").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_OTYPV").Top;

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_OTOKA").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LTOK").Left;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_OTOKD").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LTOK").Left;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_OTOKV").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LTOK").Left;

                    CALLAZA_p_Matrixes.Item("CALLAZA_MVZP").CALLAZA_p_SboMatrix.AutoResizeColumns();
                }
                else
                {
                    callaza_i_htResize.Add("CALLAZA_LPOP_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Top);
                    callaza_i_htResize.Add("CALLAZA_LPOP_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOP").Left);
                    callaza_i_htResize.Add("CALLAZA_R1_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Top);
                    callaza_i_htResize.Add("CALLAZA_R1_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Left);
                    callaza_i_htResize.Add("CALLAZA_R1_H", CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Height);
                    // Stored as an offset from CALLAZA_R2 rather than an absolute Left, so the
                    // label moves with R2 when R2 is shifted to the right half.
                    callaza_i_htResize.Add("CALLAZA_LTOK_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LTOK").Left - CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Left);
                    // Set only after all six values are stored, so layout never reads a missing
                    // key.
                    callaza_i_bResize = true;
                }
            }
            catch 
            {
            };

            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

		/// <summary>
		/// Republishes the UniqueID on each activation, so the global names the form that was
		/// activated most recently.
		/// </summary>
		protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
            CALLAZA_GlobalVars.callaza_glo_FZVZP = CALLAZA_p_SboForm.UniqueID;
			base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // An empty value marks that no form of this kind is open.
            CALLAZA_GlobalVars.callaza_glo_FZVZP = "";
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

		#endregion

		#region Sprava Suborov

		/// <summary>
		/// Button "5" reruns the search and button "6" copies the chosen row into the target form;
		/// other items pass straight to the base handler.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
                case "5":
                    // Freezing prevents a redraw for each matrix change, and finally unfreezes the
                    // form even if the search throws.
                    try { CALLAZA_p_SboForm.Freeze(true); CALLAZA_m_NajdiVzory(); } finally { CALLAZA_p_SboForm.Freeze(false); }
                    break;

                case "6":
                    CALLAZA_m_ShiftDataToFDPOL();
                    break;
            }

			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

        /// <summary>
        /// Opens the detail for any event with Row above 0, whichever item raised it; header clicks
        /// report row 0 or below and are ignored.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.Row > 0) CALLAZA_m_DetailRiadkaFZVZP(ref pVal);
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// Only data rows of CALLAZA_MVZP update the chosen row, so clicks elsewhere keep the
        /// previous choice.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if(pVal.ItemUID == "CALLAZA_MVZP" && pVal.Row > 0)
            {
                callaza_i_iRow = pVal.Row;
            }

            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

		#endregion
		#endregion

        #region Sprava Formy FZVZP
        /// <summary>
        /// Turns off the toolbar icons. With no target form open it disables button "6"; otherwise
        /// it presets the filters from the target: the type radio, the EKOD value, the pane and
        /// OTOK radio taken from callaza_glo_sGlobalTok, and a non-empty CCLST. Then it adds a "-"
        /// entry to two combos, preselects the current user and runs the first search.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                if (CALLAZA_GlobalVars.callaza_glo_FDPOL == "")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(this.CALLAZA_p_SboForm, "6");
                }
                else if (CALLAZA_GlobalVars.callaza_glo_FDPOL != "")
                {
                    // The target kind is read from substrings of its UniqueID; an ID containing
                    // none of the three names leaves the type radios unchanged.
                    if (CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDPOLU") != -1)
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTYP1", true);
                    }
                    else if (CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDPOLZ") != -1)
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTYP2", true);
                    }
                    else if(CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDPOLCZ") != -1)
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTYPY", true);
                    }

                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EKOD", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDPOL, "CALLAZA_EKOD").ToString());

                    // "A" selects pane 1 and "D" selects pane 2; any other value leaves the pane
                    // and the OTOK radios as they are.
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

                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDPOL, "CALLAZA_CCLST").ToString() != "")
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CCLST", CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_GlobalVars.callaza_glo_FDPOL, "CALLAZA_CCLST").ToString());
                    }
                }

                // The "-" entry is the combo value that CALLAZA_m_NastavPremenne treats as no
                // filter.
                CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_PridajHodnotuCB(this.CALLAZA_p_SboForm, "CALLAZA_CCLST", "-", "-");
                CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_PridajHodnotuCB(this.CALLAZA_p_SboForm, "CALLAZA_CUSER", "-", "-");
                // Preselecting the current user filters the first list to that user's rows unless
                // "-" is chosen.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CUSER", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);

                CALLAZA_m_NajdiVzory();
            }
            catch (Exception callaza_ax_Exception)
            {
                throw(callaza_ax_Exception);
            }
        }

        /// <summary>
        /// Rebuilds the fragments and the select, clears and refills the matrix, then resizes its
        /// columns. The select reaches the fill call through the global callaza_glo_sSelectFZVZP,
        /// which is why CALLAZA_m_NastavSelect must run first.
        /// </summary>
        private void CALLAZA_m_NajdiVzory()
        {
            try
            {
                CALLAZA_m_NastavPremenne();
                CALLAZA_m_NastavSelect();

                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(this.CALLAZA_p_SboForm, "CALLAZA_MVZP");
                // Resetting the row stops button "6" from copying with an index that belonged to
                // the previous result.
                callaza_i_iRow = 0;
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(this.CALLAZA_p_SboForm, "CALLAZA_MVZP", CALLAZA_GlobalVars.callaza_glo_sSelectFZVZP);
                CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(this.CALLAZA_p_SboForm, "CALLAZA_MVZP");

                CALLAZA_p_Matrixes.Item("CALLAZA_MVZP").CALLAZA_p_SboMatrix.AutoResizeColumns();
            }
            catch (Exception callaza_ax_Exception)
            {
                throw (callaza_ax_Exception);
            }
        }

        /// <summary>
        /// Example: with OTYP1 and OTOKA checked, EPOP "ab", EKOD "84", and both combos "-", the
        /// select ends " AND U_CALLAZA_TYP='1' AND U_CALLAZA_TOK='A' AND U_CALLAZA_POP LIKE N'%ab%'
        /// AND U_CALLAZA_KOD LIKE '84%'". The XML select must therefore end where AND conditions
        /// can follow.
        /// </summary>
        private void CALLAZA_m_NastavSelect()
        {
            try
            {
                CALLAZA_GlobalVars.callaza_glo_sSelectFZVZP = callaza_i_sSelectList + " " + callaza_FZVZPloc_OTYP +
                                                      callaza_FZVZPloc_OTOK + callaza_FZVZPloc_EPOP + callaza_FZVZPloc_EKOD +
                                                      callaza_FZVZPloc_CCLST + callaza_FZVZPloc_CUSER;
            }
            catch (Exception callaza_ax_Exception)
            {
                throw (callaza_ax_Exception);
            }
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside an SQL string literal: O'Neil becomes
        /// O''Neil, and null gives an empty string. The characters % and _ are left unchanged, so
        /// they still act as LIKE wildcards.
        /// </summary>
        private static string CALLAZA_m_EscapeSql(object callaza_a_Value)
        {
            if (callaza_a_Value == null) return "";
            return callaza_a_Value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Within each radio group the last checked test wins. If no radio in a group is checked,
        /// that fragment keeps its value from the previous search. The V radios set a single space,
        /// which adds no condition.
        /// </summary>
        private void CALLAZA_m_NastavPremenne()
        {
            string sCLST = "";
            string sUSER = "";

            try
            {
                if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTYP1")) callaza_FZVZPloc_OTYP = " AND U_CALLAZA_TYP='1'";
                if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTYP2")) callaza_FZVZPloc_OTYP = " AND U_CALLAZA_TYP='2'";
                if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTYPV")) callaza_FZVZPloc_OTYP = " ";

                if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTOKA")) callaza_FZVZPloc_OTOK = " AND U_CALLAZA_TOK='A'";
                if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTOKD")) callaza_FZVZPloc_OTOK = " AND U_CALLAZA_TOK='D'";
                if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_OTOKV")) callaza_FZVZPloc_OTOK = " ";

                // The text is matched anywhere in the field; an empty EPOP yields LIKE N'%%',
                // which matches every non-null value.
                callaza_FZVZPloc_EPOP = " AND U_CALLAZA_POP LIKE N'%" + CALLAZA_m_EscapeSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EPOP")) + "%'";

                // The code is matched as a prefix: "84" becomes LIKE '84%'.
                callaza_FZVZPloc_EKOD = " AND U_CALLAZA_KOD LIKE '" + CALLAZA_m_EscapeSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EKOD")) + "%'";

                sCLST = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CCLST").ToString();

                // Both "-" and an empty selection drop the CLST condition.
                if ((sCLST != "-") && (sCLST != ""))
                {
                    callaza_FZVZPloc_CCLST = " AND U_CALLAZA_CLST='" + CALLAZA_m_EscapeSql(sCLST) + "'";
                }
                else
                {
                    callaza_FZVZPloc_CCLST = "";
                }

                sUSER = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_CUSER").ToString();

                // Only "-" drops the user condition; an empty value still produces
                // U_CALLAZA_USER=N''.
                if (sUSER != "-")
                {
                    callaza_FZVZPloc_CUSER = " AND U_CALLAZA_USER=N'" + CALLAZA_m_EscapeSql(sUSER) + "'";
                }
                else
                {
                    callaza_FZVZPloc_CUSER = "";
                }
            }
            catch (Exception callaza_ax_Exception)
            {
                throw (callaza_ax_Exception);
            }
        }

        /// <summary>
        /// Copies the double-clicked row into the matrix's bound data sources with GetLineData,
        /// which must happen before S_CALLAZA_HLA3 is read. It then stores that value in a global
        /// and creates CALLAZA_FDVZP with this form as parent.
        /// </summary>
        private void CALLAZA_m_DetailRiadkaFZVZP(ref ItemEvent pVal)
        {
            int iRow = 0;

            try
            {
                iRow = pVal.Row;

                ((Matrix)(this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MVZP").Specific)).GetLineData(iRow);

                CALLAZA_GlobalVars.callaza_FDVZP_EHLA3 = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_HLA3").ValueEx;

                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVZP", this, true);
            }
            catch (Exception callaza_ax_Exception)
            {
                throw (callaza_ax_Exception);
            }
        }

        /// <summary>
        /// Switches to US culture, runs the second select for the chosen row's Col1 value and uses
        /// only the first result row. An empty result makes Rows[0] throw, and the exception is
        /// rethrown to the caller. It copies six items into every target, plus ten more for FDPOLU
        /// and FDPOLCZ targets, then updates the target and closes this form.
        /// </summary>
        private void CALLAZA_m_ShiftDataToFDPOL()
        {
            string sSQL = "";
            System.Data.DataTable dtTMP;

            SAPbouiCOM.Form callaza_d_sboForm = null;

            try
            {
                // callaza_i_iRow stays 0 until a data row of the matrix is clicked, so the copy
                // does nothing until a template is chosen and a target form is open.
                if (callaza_i_iRow != 0 && CALLAZA_GlobalVars.callaza_glo_FDPOL != "")
                {
                    CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                    // The placeholder callaza_parameter is replaced textually with the row's Col1
                    // value after its quotes are doubled.
                    sSQL = callaza_i_sSelectInfo.Replace("callaza_parameter", CALLAZA_m_EscapeSql(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.CALLAZA_p_SboForm, "CALLAZA_MVZP", "Col1", callaza_i_iRow)));
                    dtTMP = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSQL);

                    callaza_d_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDPOL);
                    callaza_d_sboForm.Freeze(true);

                    string sTMP = "";

                    // These six items are copied to every target kind; each item ID is mapped to
                    // its result column by CALLAZA_m_ConvertItemUID_ToFieldName.
                    ArrayList callaza_al_ZhodneItems = new ArrayList();
                    callaza_al_ZhodneItems.Add("CALLAZA_CCURR");
                    callaza_al_ZhodneItems.Add("CALLAZA_CCLST");
                    callaza_al_ZhodneItems.Add("CALLAZA_EDATF");
                    callaza_al_ZhodneItems.Add("CALLAZA_ESUMF");
                    callaza_al_ZhodneItems.Add("CALLAZA_EKOD");
                    callaza_al_ZhodneItems.Add("CALLAZA_ESUMS");

                    // Values are converted by kind. The date goes from SQL to SAP format, and the
                    // sums go through the number conversion. Combo values ("CALLAZA_C…") are set
                    // only when non-empty, so an empty template value keeps the target's current
                    // choice.
                    foreach (string callaza_al_Item in callaza_al_ZhodneItems)
                    {
                        if (callaza_al_Item == "CALLAZA_EDATF")
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_d_sboForm, callaza_al_Item, CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(dtTMP.Rows[0][CALLAZA_p_Bussiness.CALLAZA_m_ConvertItemUID_ToFieldName(callaza_al_Item)].ToString()));
                        }
                        else if (callaza_al_Item == "CALLAZA_ESUMF" || callaza_al_Item == "CALLAZA_ESUMS")
                        {
                            sTMP = dtTMP.Rows[0][CALLAZA_p_Bussiness.CALLAZA_m_ConvertItemUID_ToFieldName(callaza_al_Item)].ToString();
                            sTMP = CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(sTMP);
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_d_sboForm, callaza_al_Item, sTMP);
                        }
                        else if (callaza_al_Item.StartsWith("CALLAZA_C"))
                        {
                            sTMP = dtTMP.Rows[0][CALLAZA_p_Bussiness.CALLAZA_m_ConvertItemUID_ToFieldName(callaza_al_Item)].ToString();
                            if (sTMP != "") CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_d_sboForm, callaza_al_Item, sTMP);
                        }
                        else
                        {
                            // Only CALLAZA_EKOD reaches this branch, and its raw cell value is
                            // passed through unconverted.
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_d_sboForm, callaza_al_Item, dtTMP.Rows[0][CALLAZA_p_Bussiness.CALLAZA_m_ConvertItemUID_ToFieldName(callaza_al_Item)]);
                        }
                    }

                    // The extra items are copied only when the target's ID contains FDPOLU or
                    // FDPOLCZ, so FDPOLZ targets receive only the six common items.
                    if (CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDPOLU") != -1 || CALLAZA_GlobalVars.callaza_glo_FDPOL.IndexOf("CALLAZA_FDPOLCZ") != -1)
                    {
                        ArrayList callaza_al_ZhodneItemsU = new ArrayList();
                        callaza_al_ZhodneItemsU.Add("CALLAZA_CREG");
                        callaza_al_ZhodneItemsU.Add("CALLAZA_CKPOV");
                        callaza_al_ZhodneItemsU.Add("CALLAZA_CDP");
                        callaza_al_ZhodneItemsU.Add("CALLAZA_CDOPR");
                        callaza_al_ZhodneItemsU.Add("CALLAZA_EHMOT");
                        callaza_al_ZhodneItemsU.Add("CALLAZA_EMNOZ");
                        callaza_al_ZhodneItemsU.Add("CALLAZA_EMJ");
                        callaza_al_ZhodneItemsU.Add("CALLAZA_EDOA");
                        callaza_al_ZhodneItemsU.Add("CALLAZA_EDOB");
                        callaza_al_ZhodneItemsU.Add("CALLAZA_TDSC");

                        foreach (string callaza_al_Item in callaza_al_ZhodneItemsU)
                        {
                            // Mass and quantity go through number conversion and are always
                            // written, so an empty value is passed through the conversion rather
                            // than skipped.
                            if (callaza_al_Item == "CALLAZA_EHMOT" || callaza_al_Item == "CALLAZA_EMNOZ")
                            {
                                string sHodnota = dtTMP.Rows[0][CALLAZA_p_Bussiness.CALLAZA_m_ConvertItemUID_ToFieldName(callaza_al_Item)].ToString();
                                sHodnota = CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(sHodnota);

                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_d_sboForm, callaza_al_Item, sHodnota);
                            }
                            else if (callaza_al_Item.StartsWith("CALLAZA_C"))
                            {
                                sTMP = dtTMP.Rows[0][CALLAZA_p_Bussiness.CALLAZA_m_ConvertItemUID_ToFieldName(callaza_al_Item)].ToString();
                                if (sTMP != "") CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_d_sboForm, callaza_al_Item, sTMP);
                            }
                            else
                            {
                                // The remaining items follow the combo rule: an empty value keeps
                                // whatever the target already shows.
                                sTMP = dtTMP.Rows[0][CALLAZA_p_Bussiness.CALLAZA_m_ConvertItemUID_ToFieldName(callaza_al_Item)].ToString();
                                if (sTMP != "") CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_d_sboForm, callaza_al_Item, sTMP);
                            }
                        }
                    }

                    // The target is unfrozen before Update, so it redraws once with all the copied
                    // values.
                    callaza_d_sboForm.Freeze(false);
                    callaza_d_sboForm.Update();

                    // This form closes only after a successful copy; an exception earlier in the
                    // method leaves it open.
                    this.CALLAZA_p_SboForm.Close();
                }
            }
            catch (Exception callaza_ax_Exception)
            {
                throw (callaza_ax_Exception);
            }
        }

        #endregion
    }
}
