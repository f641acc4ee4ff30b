/*
 * Shows a settings form in one of two panes, chosen at load by the code taken from a SAP menu
 * parent: pane 1 edits the company-wide record in CALLAZA_INAS, and pane 2 edits the current
 * user's record in CALLAZA_IONAS. The constructor loads SQL templates from the form's XML source,
 * and the load and save methods fill their callaza_parameter placeholder with a date filter, a
 * length or the quoted user name. Pressing OK in update mode saves the active pane. Pane 2 decides
 * between update and insert by asking whether the user already has a record, and it reports
 * success through callaza_i_bNASOk, which becomes the press result. Folder buttons open a dialog
 * on a separate STA thread that writes the chosen path into the form and switches it to update
 * mode, while callaza_i_bThread keeps the form from closing. The first resize measures item
 * positions into callaza_i_htResize, and later resizes reapply them relative to the new client
 * size.
 */
using System;
using System.Collections;
using System.Threading;
using System.Data;

using CALLAZA.Base;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FDNAS : CALLAZA_Form
	{
		/// <summary>
		/// Add-on handed to the constructor. CALLAZA_p_AddOn and CALLAZA_p_Bussiness both read
		/// through this field, so it must be assigned before any of the query templates are loaded.
		/// </summary>
		private CALLAZA_AddOn callaza_i_clsAddOn;
		/// <summary>
		/// Set only when the parent object is the SAP menu class. Otherwise it stays null and the
		/// pane code stays empty.
		/// </summary>
		private CALLAZA_SAPMENU callaza_i_clsSAPMENU;
		/// <summary>
		/// callaza_i_sUserTableName is chosen by the pane's load method and is the table that every
		/// insert and update writes to. callaza_i_sKodCiselnika holds "1" or "2" to pick the pane,
		/// and it is empty when no menu parent was given.
		/// </summary>
		private string callaza_i_sFormName, callaza_i_sErrMsg, callaza_i_sUserTableName, callaza_i_sKodCiselnika;
		/// <summary>
		/// SQL templates read from the XML source. Those containing callaza_parameter are completed
		/// with a value just before they run.
		/// </summary>
		private string callaza_i_sSelectNastavenia, callaza_i_sSelectNASUser, callaza_i_sSelectExistsNASUser, callaza_i_sSelectOtherNASUser;
		private string callaza_i_sSelectVV_DO, callaza_i_sSelectVV_DP, callaza_i_sSelectVV_DD, _sSelectDocFieldNameC;
		/// <summary>
		/// Layout offsets captured on the first resize. Keys ending in _T, _L and _W hold a top,
		/// left or width. For items anchored to the bottom or right edge, the stored value is the
		/// distance from that client edge instead of the raw coordinate.
		/// </summary>
		private Hashtable callaza_i_htResize;
		/// <summary>
		/// callaza_i_bResize turns true once the offsets are captured. callaza_i_bThread is true
		/// while a folder dialog thread is running, and the close handler checks it.
		/// </summary>
		private bool callaza_i_bResize, callaza_i_bThread;

		#region ConfigureForm
        /// <summary>
        /// The base constructor runs before this body, so the base properties used below are
        /// already available. The body resets all state, takes the pane code from a menu parent and
        /// loads the query templates.
        /// </summary>
        public CALLAZA_FDNAS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_sFormName = "CALLAZA_FDNAS";
			callaza_i_sErrMsg = string.Empty;
			callaza_i_sUserTableName = "";
			callaza_i_htResize = new Hashtable();
			callaza_i_sKodCiselnika = "";

			callaza_i_sSelectNastavenia = "";
			callaza_i_sSelectNASUser = "";
			callaza_i_sSelectExistsNASUser = "";
			callaza_i_sSelectOtherNASUser = "";
			_sSelectDocFieldNameC = "";
			callaza_i_sSelectVV_DO = "";
			callaza_i_sSelectVV_DP = "";
			callaza_i_sSelectVV_DD = "";

			callaza_i_clsAddOn = callaza_a_clsAddOn;

			// The type is compared by its full name, so only that exact class matches. Any other
			// parent leaves the pane code empty.
			if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.INTRASTAT.CALLAZA_SAPMENU")
			{
				callaza_i_clsSAPMENU = (CALLAZA_SAPMENU)CALLAZA_p_ParentObject;
				callaza_i_sKodCiselnika = callaza_i_clsSAPMENU.CALLAZA_p_KodCiselnika;
			}

			// CALLAZA_p_Bussiness reaches through callaza_i_clsAddOn, which is why that field is
			// assigned above. Each index picks one query. Indices 2, 3 and 4 later receive the
			// quoted user name, 5 receives a length, and 91 to 93 receive the date filter built in
			// CALLAZA_m_LoadForm1.
			callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
			callaza_i_sSelectNASUser = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
			callaza_i_sSelectExistsNASUser = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
			callaza_i_sSelectOtherNASUser = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
			_sSelectDocFieldNameC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
			callaza_i_sSelectVV_DO = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 91);
			callaza_i_sSelectVV_DP = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 92);
			callaza_i_sSelectVV_DD = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 93);
		}
        #endregion

        #region Properties

        /// <summary>
        /// Result of the last pane 2 save. CALLAZA_m_DataManipulate clears it first, and only a
        /// successful insert or update sets it true. The OK handler then uses it as BubbleEvent.
        /// </summary>
        private bool callaza_i_bNASOk;

        public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get { return callaza_i_clsAddOn; }
		}


		/// <summary>
		/// Pass-through to the add-on's business object, used for item reads and writes, queries
		/// and data tables.
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
		}
        #endregion

        #region Events

        /// <summary>
        /// All toolbar icons are switched off before a pane loads. A pane code other than "1" or
        /// "2" loads no pane, and the base load event runs in every case.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
		{
			CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

			if (callaza_i_sKodCiselnika == "1")
			{
				CALLAZA_m_LoadForm1();
			}
			else if (callaza_i_sKodCiselnika == "2")
			{
				CALLAZA_m_LoadForm2();
			}

			base.CALLAZA_m_FormLoadEvent();
		}

		/// <summary>
		/// The first call measures the current layout, and each later call applies the stored
		/// values to the new client size. Only the items of the pane active at that first call are
		/// measured, so the stored keys belong to that pane.
		/// </summary>
		protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				if (callaza_i_bResize)
				{
					if (CALLAZA_p_SboForm.PaneLevel == 1)
					{
						// This item is anchored to the bottom edge. Example: with client height
						// 400 and a label top of 370 at capture, 30 is stored. At height 500 the
						// label then moves to 470.
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_LOUT_T"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Left = (int)callaza_i_htResize["CALLAZA_LOUT_L"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Width = (int)callaza_i_htResize["CALLAZA_LOUT_W"];

						CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_BOUT_T"];
						// This button is anchored to the right edge. If 60 was stored, a client
						// width of 800 places the button at left 740.
						CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Left = CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_BOUT_L"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Width = (int)callaza_i_htResize["CALLAZA_BOUT_W"];

						CALLAZA_p_SboForm.Items.Item("CALLAZA_EOUT").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_EOUT_T"];
						// The edit fills the gap between the label and the button, so it must be
						// placed after both. Example: label left 10 and width 100 with button left
						// 740 give an edit left of 110 and a width of 630.
						CALLAZA_p_SboForm.Items.Item("CALLAZA_EOUT").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Width;
						CALLAZA_p_SboForm.Items.Item("CALLAZA_EOUT").Width = CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Left - CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Left - CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Width;

						// The upper block keeps its captured tops. Every item in it takes LDPP's
						// captured left as a shared left margin, which is why only LDPP_L is
						// stored for lefts.
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LDPP").Top = (int)callaza_i_htResize["CALLAZA_LDPP_T"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LDPP").Left = (int)callaza_i_htResize["CALLAZA_LDPP_L"];

						CALLAZA_p_SboForm.Items.Item("CALLAZA_LTYPD").Top = (int)callaza_i_htResize["CALLAZA_LTYPD_T"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LTYPD").Left = (int)callaza_i_htResize["CALLAZA_LDPP_L"];

						CALLAZA_p_SboForm.Items.Item("CALLAZA_LDO").Top = (int)callaza_i_htResize["CALLAZA_LDO_T"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LDO").Left = (int)callaza_i_htResize["CALLAZA_LDPP_L"];

						CALLAZA_p_SboForm.Items.Item("CALLAZA_LDP").Top = (int)callaza_i_htResize["CALLAZA_LDP_T"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LDP").Left = (int)callaza_i_htResize["CALLAZA_LDPP_L"];

						CALLAZA_p_SboForm.Items.Item("CALLAZA_LDOPR").Top = (int)callaza_i_htResize["CALLAZA_LDOPR_T"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LDOPR").Left = (int)callaza_i_htResize["CALLAZA_LDPP_L"];

						CALLAZA_p_SboForm.Items.Item("CALLAZA_HANP").Top = (int)callaza_i_htResize["CALLAZA_HANP_T"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_HANP").Left = (int)callaza_i_htResize["CALLAZA_LDPP_L"];

						CALLAZA_p_SboForm.Items.Item("CALLAZA_HVEDL").Top = (int)callaza_i_htResize["CALLAZA_HVEDL_T"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_HVEDL").Left = (int)callaza_i_htResize["CALLAZA_LDPP_L"];

						CALLAZA_p_SboForm.Items.Item("CALLAZA_HPRR").Top = (int)callaza_i_htResize["CALLAZA_HPRR_T"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_HPRR").Left = (int)callaza_i_htResize["CALLAZA_LDPP_L"];

						CALLAZA_p_SboForm.Items.Item("CALLAZA_HRAB").Top = (int)callaza_i_htResize["CALLAZA_HRAB_T"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_HRAB").Left = (int)callaza_i_htResize["CALLAZA_LDPP_L"];

						CALLAZA_p_SboForm.Items.Item("CALLAZA_HPKUS").Top = (int)callaza_i_htResize["CALLAZA_HPKUS_T"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_HPKUS").Left = (int)callaza_i_htResize["CALLAZA_LDPP_L"];

						CALLAZA_p_SboForm.Items.Item("CALLAZA_HKPCS").Top = (int)callaza_i_htResize["CALLAZA_HKPCS_T"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_HKPCS").Left = (int)callaza_i_htResize["CALLAZA_LDPP_L"];

						CALLAZA_p_SboForm.Items.Item("CALLAZA_LNULC").Top = (int)callaza_i_htResize["CALLAZA_LNULC_T"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LNULC").Left = (int)callaza_i_htResize["CALLAZA_LDPP_L"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LNULC").Width = (int)callaza_i_htResize["CALLAZA_LNULC_W"];

						// The combo shares its label's captured top and starts right after the
						// label's right end.
						CALLAZA_p_SboForm.Items.Item("CALLAZA_CNULC").Top = (int)callaza_i_htResize["CALLAZA_LNULC_T"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_CNULC").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LNULC").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LNULC").Width;
					}
					else
					{
						// The SJ, Z and KO rows all follow one pattern. The label sits at a fixed
						// left, the NO button follows the label, the B button is anchored to the
						// right edge, and the edit fills the space between NO and B. Only lefts
						// and widths change, so the rows keep their tops.
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LSJ").Left = (int)callaza_i_htResize["CALLAZA_LSJ_L"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LSJ").Width = (int)callaza_i_htResize["CALLAZA_LSJ_W"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_NOSJ").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LSJ").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LSJ").Width;
						CALLAZA_p_SboForm.Items.Item("CALLAZA_BSJ").Left = CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_BSJ_L"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_BSJ").Width = (int)callaza_i_htResize["CALLAZA_BSJ_W"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_ESJ").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_NOSJ").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_NOSJ").Width;
						// Example: NO ends at 150 and B is at 700, so the edit spans 550 units
						// starting at 150.
						CALLAZA_p_SboForm.Items.Item("CALLAZA_ESJ").Width = CALLAZA_p_SboForm.Items.Item("CALLAZA_BSJ").Left - (CALLAZA_p_SboForm.Items.Item("CALLAZA_NOSJ").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_NOSJ").Width);
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LZ").Left = (int)callaza_i_htResize["CALLAZA_LZ_L"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LZ").Width = (int)callaza_i_htResize["CALLAZA_LZ_W"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_NOZ").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LZ").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LZ").Width;
						CALLAZA_p_SboForm.Items.Item("CALLAZA_BZ").Left = CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_BZ_L"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_BZ").Width = (int)callaza_i_htResize["CALLAZA_BZ_W"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_EZ").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_NOZ").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_NOZ").Width;
						CALLAZA_p_SboForm.Items.Item("CALLAZA_EZ").Width = CALLAZA_p_SboForm.Items.Item("CALLAZA_BZ").Left - (CALLAZA_p_SboForm.Items.Item("CALLAZA_NOZ").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_NOZ").Width);
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LKO").Left = (int)callaza_i_htResize["CALLAZA_LKO_L"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LKO").Width = (int)callaza_i_htResize["CALLAZA_LKO_W"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_NOKO").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LKO").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LKO").Width;
						CALLAZA_p_SboForm.Items.Item("CALLAZA_BKO").Left = CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_BKO_L"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_BKO").Width = (int)callaza_i_htResize["CALLAZA_BKO_W"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_EKO").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_NOKO").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_NOKO").Width;
						CALLAZA_p_SboForm.Items.Item("CALLAZA_EKO").Width = CALLAZA_p_SboForm.Items.Item("CALLAZA_BKO").Left - (CALLAZA_p_SboForm.Items.Item("CALLAZA_NOKO").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_NOKO").Width);
						// The folder edit is anchored to the bottom edge and stretches to the
						// client width minus a 10-unit margin.
						CALLAZA_p_SboForm.Items.Item("CALLAZA_EDIR").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_EDIR_T"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_EDIR").Left = (int)callaza_i_htResize["CALLAZA_EDIR_L"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_EDIR").Width = CALLAZA_p_SboForm.ClientWidth - 10;
						// The folder label sits 15 units above the edit and shares its left.
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LDIR").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_EDIR").Top - 15;
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LDIR").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_EDIR").Left;
						// BDIRZ uses the offset captured from BDIR, so both buttons share one row.
						// BDIRZ is aligned with the edit's right end, and BDIR sits 5 units to its
						// left. Example: edit left 5, width 790 and BDIRZ width 80 place BDIRZ at
						// 715.
						CALLAZA_p_SboForm.Items.Item("CALLAZA_BDIRZ").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_BDIR_T"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_BDIRZ").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_EDIR").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_EDIR").Width - CALLAZA_p_SboForm.Items.Item("CALLAZA_BDIRZ").Width;
						CALLAZA_p_SboForm.Items.Item("CALLAZA_BDIR").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_BDIRZ").Top;
						CALLAZA_p_SboForm.Items.Item("CALLAZA_BDIR").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_BDIRZ").Left - 5 - CALLAZA_p_SboForm.Items.Item("CALLAZA_BDIR").Width;
					}
				}
				else
				{
					// Capture branch. Right-anchored items store ClientWidth minus their left and
					// bottom-anchored items store ClientHeight minus their top. Hashtable.Add
					// throws on a key that already exists, so this branch must run only once, and
					// the flag set below ensures that.
					if (CALLAZA_p_SboForm.PaneLevel == 1)
					{
						callaza_i_htResize.Add("CALLAZA_LOUT_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Top);
						callaza_i_htResize.Add("CALLAZA_LOUT_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Left);
						callaza_i_htResize.Add("CALLAZA_LOUT_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Width);

						callaza_i_htResize.Add("CALLAZA_EOUT_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_EOUT").Top);

						callaza_i_htResize.Add("CALLAZA_BOUT_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Top);
						callaza_i_htResize.Add("CALLAZA_BOUT_L", CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Left);
						callaza_i_htResize.Add("CALLAZA_BOUT_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Width);

						callaza_i_htResize.Add("CALLAZA_LDPP_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LDPP").Left);
						callaza_i_htResize.Add("CALLAZA_LDPP_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LDPP").Top);

						callaza_i_htResize.Add("CALLAZA_LTYPD_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LTYPD").Top);

						callaza_i_htResize.Add("CALLAZA_LDO_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LDO").Top);

						callaza_i_htResize.Add("CALLAZA_LDP_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LDP").Top);

						callaza_i_htResize.Add("CALLAZA_LDOPR_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LDOPR").Top);

						callaza_i_htResize.Add("CALLAZA_HANP_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_HANP").Top);

						callaza_i_htResize.Add("CALLAZA_HVEDL_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_HVEDL").Top);

						callaza_i_htResize.Add("CALLAZA_HPRR_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_HPRR").Top);

						callaza_i_htResize.Add("CALLAZA_HRAB_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_HRAB").Top);

						callaza_i_htResize.Add("CALLAZA_HPKUS_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_HPKUS").Top);

						callaza_i_htResize.Add("CALLAZA_HKPCS_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_HKPCS").Top);

						callaza_i_htResize.Add("CALLAZA_LNULC_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_LNULC").Width);
						callaza_i_htResize.Add("CALLAZA_LNULC_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LNULC").Top);
					}
					else
					{
						callaza_i_htResize.Add("CALLAZA_LSJ_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LSJ").Left);
						callaza_i_htResize.Add("CALLAZA_LSJ_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_LSJ").Width);
						callaza_i_htResize.Add("CALLAZA_BSJ_L", CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_SboForm.Items.Item("CALLAZA_BSJ").Left);
						callaza_i_htResize.Add("CALLAZA_BSJ_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_BSJ").Width);

						callaza_i_htResize.Add("CALLAZA_LZ_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LZ").Left);
						callaza_i_htResize.Add("CALLAZA_LZ_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_LZ").Width);
						callaza_i_htResize.Add("CALLAZA_BZ_L", CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_SboForm.Items.Item("CALLAZA_BZ").Left);
						callaza_i_htResize.Add("CALLAZA_BZ_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_BZ").Width);

						callaza_i_htResize.Add("CALLAZA_LKO_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LKO").Left);
						callaza_i_htResize.Add("CALLAZA_LKO_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_LKO").Width);
						callaza_i_htResize.Add("CALLAZA_BKO_L", CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_SboForm.Items.Item("CALLAZA_BKO").Left);
						callaza_i_htResize.Add("CALLAZA_BKO_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_BKO").Width);

						// Only the folder edit and BDIR are measured vertically in pane 2. The
						// label and BDIRZ are positioned relative to them on later resizes.
						callaza_i_htResize.Add("CALLAZA_EDIR_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_EDIR").Top);
						callaza_i_htResize.Add("CALLAZA_EDIR_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_EDIR").Left);

						callaza_i_htResize.Add("CALLAZA_BDIR_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_BDIR").Top);
					}

					// Reached only when every capture above succeeded.
					callaza_i_bResize = true;
				}
			}
			catch
			{
				// Any error while measuring or placing items is ignored, so the base resize
				// handler below still runs.
				;
			}

			base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// The changed flag feeds the changed-items collection that the save methods pass to the
		/// record update, so only edited fields are written.
		/// </summary>
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemChanged)
				CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// The changed flag is set first so that a combo selection is saved like a typed value.
		/// </summary>
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemChanged)
				CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            switch (pVal.ItemUID)
            {
                case "CALLAZA_CSH":
                    // HAZV is allowed only when CSH holds "H". Any other value forces HAZV to "N"
                    // and disables it. CALLAZA_m_LoadForm1 applies the same rule after loading.
                    if (CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_ValueConverted != "H")
                    {
                        CALLAZA_p_Items["CALLAZA_HAZV"].CALLAZA_p_ValueConverted = "N";
                        CALLAZA_p_Items["CALLAZA_HAZV"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                        CALLAZA_p_Items["CALLAZA_HAZV"].CALLAZA_p_SboItem.Enabled = true;
                    break;
            }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Item "1" is the OK button, and it saves only in update mode. Clearing BubbleEvent
		/// cancels the press, and the base handler is then skipped.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			switch (pVal.ItemUID)
			{
				case "1":
					{
						if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
						{
                            // Pane 1 writes its result straight into BubbleEvent. Pane 2 takes it
                            // from callaza_i_bNASOk after the save.
                            if (CALLAZA_p_SboForm.PaneLevel == 1)
                                CALLAZA_m_AktualizujNastavenie(out BubbleEvent);
                            else if (CALLAZA_p_SboForm.PaneLevel == 2)
                            {
                                // A failed save cancels the OK, so the form stays in update mode.
                                CALLAZA_m_DataManipulate();
                                BubbleEvent = callaza_i_bNASOk;
                            }
                        }
					}
					break;

				// Both checkboxes share one rule. Joining the two values gives one string per
				// combination, and only ANP "N" with VEDL "Y", which gives "NY", resets VEDL to
				// "N".
				case "CALLAZA_HANP":
				case "CALLAZA_HVEDL":
					{
						string callaza_l_sANP = CALLAZA_p_Items["CALLAZA_HANP"].CALLAZA_p_ValueConverted;
						string callaza_l_sVEDL = CALLAZA_p_Items["CALLAZA_HVEDL"].CALLAZA_p_ValueConverted;

						if ((callaza_l_sANP + callaza_l_sVEDL == "NY"))
						{
							CALLAZA_p_Items["CALLAZA_HVEDL"].CALLAZA_p_ValueConverted = "N";
						}
					}
					break;

			}
			// A failed save leaves BubbleEvent false, and the base handler is then skipped.
			if (BubbleEvent)
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}


		/// <summary>
		/// Records this form as the source first. Child forms read their inputs from
		/// CALLAZA_GlobalVars, so each case sets those globals before calling CALLAZA_m_CreateForm.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = pVal.FormUID;
			// Checkboxes whose IDs start with CALLAZA_H are marked as changed on every press, even
			// when SAP does not report ItemChanged.
			if (pVal.ItemUID.StartsWith("CALLAZA_H") || pVal.ItemChanged)
				CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

			switch (pVal.ItemUID)
			{
				// BSJ and BZ open the same child form. They differ only in the
				// callaza_FDSJ_sZastupca flag, which is "N" here and "Y" for BZ.
				case "CALLAZA_BSJ":
					{
						CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = CALLAZA_p_SboForm.UniqueID;
						CALLAZA_GlobalVars.callaza_FDSJ_sZastupca = "N";
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZSJ", this);
					}
					break;

				case "CALLAZA_BZ":
					{
						CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = CALLAZA_p_SboForm.UniqueID;
						CALLAZA_GlobalVars.callaza_FDSJ_sZastupca = "Y";
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZSJ", this);
					}
					break;

				case "CALLAZA_BKO":
					{
						CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = CALLAZA_p_SboForm.UniqueID;
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZKO", this);

					}
					break;

				// The add-on's current form is set to this one before the dialog thread starts.
				// The call returns at once and the thread fills the folder later.
				case "CALLAZA_BDIR":
					{
						CALLAZA_p_AddOn.CALLAZA_p_CurrentForm = this;
						CALLAZA_m_GetFolderToXML();
					}
					break;

				case "CALLAZA_BDIRZ":
					{
						// Copying the folder to all users runs only in OK mode, meaning no unsaved
						// edits remain. Otherwise a message is shown and nothing is written.
						if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_OK_MODE)
						{
							CALLAZA_m_SetFolderToXMLForAll();
						}
						else
						{
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
						}

					}
					break;

				// NOSJ and NOZ both open FDSJ. Each passes the code held in its own edit (EOSJ or
				// EOZ) and sets the matching callaza_FDSJ_sZastupca flag.
				case "CALLAZA_NOSJ":
					{
						CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = CALLAZA_p_SboForm.UniqueID;
						CALLAZA_GlobalVars.callaza_FDSJ_sZastupca = "N";
						CALLAZA_GlobalVars.callaza_FDSJ_sOSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOSJ").ToString();
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSJ", this);
					}
					break;

				case "CALLAZA_NOZ":
					{
						CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = CALLAZA_p_SboForm.UniqueID;
						CALLAZA_GlobalVars.callaza_FDSJ_sZastupca = "Y";
						CALLAZA_GlobalVars.callaza_FDSJ_sOSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOZ").ToString();
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSJ", this);
					}
					break;

				// Passes the code from EOKO to the FDKO child form through a global.
				case "CALLAZA_NOKO":
					{
						CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = CALLAZA_p_SboForm.UniqueID;
						CALLAZA_GlobalVars.CALLAZA_FDKO_sOKO = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOKO").ToString();
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKO", this);
					}
					break;

				// Pane 1 output folder button. It starts the dialog thread and returns
				// immediately.
				case "CALLAZA_BOUT":
					{
						CALLAZA_m_SetFolder();
					}
					break;
			}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}


		/// <summary>
		/// While a folder dialog thread is running, the close is cancelled and the base handler is
		/// skipped. The thread clears the flag in its finally block, and then the form can be
		/// closed.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			try
			{
				if (callaza_i_bThread)
				{
					BubbleEvent = false;
				}

			}
			catch
			{
				;
			}

			if (BubbleEvent)
				base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// After the form closes, the source-form global is cleared so no child form refers back to
		/// it.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = "";
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}


		#endregion

		#region Methods


		/// <summary>
		/// Collects the captions of empty required fields, one per line, and shows them after a
		/// localized header. Example: ESJ and EKO both empty give the header, then the LSJ caption
		/// and then the LKO caption on separate lines. It returns false when any field is empty,
		/// and the message has already been shown, so callers only need the result.
		/// </summary>
		private bool CALLAZA_m_TestNAS()
		{
			bool callaza_l_bOk = true;
			string callaza_l_sErrMsg = "";
			try
			{
				
				if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESJ").ToString() == "")
					callaza_l_sErrMsg = "\r\n" + CALLAZA_p_Items["CALLAZA_LSJ"].CALLAZA_p_SboStaticText.Caption;

                if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EKO").ToString() == "")
                    callaza_l_sErrMsg = callaza_l_sErrMsg + "\r\n" + CALLAZA_p_Items["CALLAZA_LKO"].CALLAZA_p_SboStaticText.Caption;

                if (callaza_l_sErrMsg != "")
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestNAS_01");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_l_sErrMsg, 1);
					callaza_l_bOk = false;
				}

			}
			catch (Exception exc)
			{
				throw exc;
			}

			return callaza_l_bOk;
		}

		private void CALLAZA_m_LoadForm1()
		{
			try
			{
				// Pane 1 holds the company-wide settings, stored in table CALLAZA_INAS.
				CALLAZA_p_SboForm.PaneLevel = 1;
				CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm1_01");
				callaza_i_sUserTableName = "CALLAZA_INAS";

                // Builds a validity filter for today: a row counts when its start date is on or
                // before today and its end date is on or after today or is unset. The same filter
                // is placed into all three combo queries.
                string callaza_l_sDate = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                string callaza_l_sParameter = "(U_CALLAZA_DAS<=TO_DATE('" + callaza_l_sDate + "','YYYYMMDD')) AND ((U_CALLAZA_DAE>=TO_DATE('" + callaza_l_sDate + "','YYYYMMDD')) OR (U_CALLAZA_DAE IS NULL))";
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CDO"].CALLAZA_p_SboComboBox, callaza_i_sSelectVV_DO.Replace("callaza_parameter", callaza_l_sParameter), false);
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CDP"].CALLAZA_p_SboComboBox, callaza_i_sSelectVV_DP.Replace("callaza_parameter", callaza_l_sParameter), false);
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CDOPR"].CALLAZA_p_SboComboBox, callaza_i_sSelectVV_DD.Replace("callaza_parameter", callaza_l_sParameter), false);

                // These two combos take their values by form name and item ID rather than from a
                // query template.
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CNULC"].CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CNULC", false);
				CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_SboComboBox, callaza_i_sFormName, "CALLAZA_CSH", false);
				// The document field combo is filled from query 5 with 10 placed into the
				// template.
				m_IsValidDocField((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CIDOP").Specific, 10);

                // With DisplayDesc off, these combos show the value codes rather than the
                // descriptions.
                CALLAZA_p_Items["CALLAZA_CTYPD"].CALLAZA_p_SboItem.DisplayDesc = false;
                CALLAZA_p_Items["CALLAZA_CDO"].CALLAZA_p_SboItem.DisplayDesc = false;
                CALLAZA_p_Items["CALLAZA_CDP"].CALLAZA_p_SboItem.DisplayDesc = false;
                CALLAZA_p_Items["CALLAZA_CDOPR"].CALLAZA_p_SboItem.DisplayDesc = false;
                CALLAZA_p_Items["CALLAZA_CIDOP"].CALLAZA_p_SboItem.DisplayDesc = false;
                // For the CZ localization, HIDOZ and the LRH label and edit are hidden. Every
                // other localization gives HIDOZ a localized description in which %par1% becomes a
                // line break.
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                {
                    CALLAZA_p_Items["CALLAZA_HIDOZ"].CALLAZA_p_SboItem.Description = "";
                    CALLAZA_p_Items["CALLAZA_HIDOZ"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_LLRH"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_ELRH"].CALLAZA_p_SboItem.Visible = false;
                }
                else
                    CALLAZA_p_Items["CALLAZA_HIDOZ"].CALLAZA_p_SboItem.Description = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm1_02").Replace("%par1%", "\r\n");


                // Loads the settings row and copies record 0 into the items. The HAZV rule then
                // runs, because it depends on the CSH value just loaded.
                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);
				CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);

				if (CALLAZA_p_Items["CALLAZA_CSH"].CALLAZA_p_ValueConverted != "H")
				{
					CALLAZA_p_Items["CALLAZA_HAZV"].CALLAZA_p_ValueConverted = "N";
					CALLAZA_p_Items["CALLAZA_HAZV"].CALLAZA_p_SboItem.Enabled = false;
				}



                // Loading ends in OK mode. The OK handler saves only in update mode, so nothing is
                // written until the user edits something.
                CALLAZA_m_ModeOk();
            }
			catch (Exception exc)
			{
				throw exc;
			}
		}

		private void CALLAZA_m_LoadForm2()
		{
			try
			{
				// Pane 2 holds the current user's defaults, stored in table CALLAZA_IONAS.
				CALLAZA_p_SboForm.PaneLevel = 2;
				CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm2_01");
				callaza_i_sUserTableName = "CALLAZA_IONAS";

				// The user name goes into query 2 with its single quotes doubled, so a name such
				// as O'Neil stays inside the SQL literal. EUSER is set directly whether or not a
				// record exists.
				CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNASUser.Replace("callaza_parameter", CALLAZA_GlobalVars.callaza_glo_sPouzivatel.Replace("'", "''")));
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EUSER", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);

				// When the user has a record, the first one is shown. BDIRZ is disabled when there
				// is no record or when the record has no folder.
				if (CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
				{
					CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

					if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDIR").ToString() == "")
						CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "CALLAZA_BDIRZ");
				}
				else
					CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(CALLAZA_p_SboForm, "CALLAZA_BDIRZ");

                CALLAZA_m_ModeOk();
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

		/// <summary>
		/// Creates a new record for the current user. The new key is established first, then the
		/// changed items are written together with U_CALLAZA_USER. EONAS@ receives the key only
		/// when the write succeeds, so a later save updates this record instead of inserting
		/// another one.
		/// </summary>
		private void CALLAZA_m_InsertNAS()
		{
			string callaza_l_sEONAS = "";

			try
			{
				// AdditiveValues is shared with the folder copy, so it is cleared before the user
				// column is added.
				CALLAZA_p_AdditiveValues.Clear();

				// The key of the new record comes back through the ref argument. The update below
				// uses that key to write the field values.
				CALLAZA_RecordResult callaza_l_clsRecord = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, ref callaza_l_sEONAS);
				if (!callaza_l_clsRecord.CALLAZA_p_IsError)
				{
					CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_l_sEONAS;
					// U_CALLAZA_USER is not a form edit, so it is passed as an additive value to
					// tie the new record to the current user.
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_EUSER", callaza_i_sUserTableName, "U_CALLAZA_USER", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);

					callaza_l_clsRecord = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, CALLAZA_p_Items.CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
					if (callaza_l_clsRecord.CALLAZA_p_IsError)
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecord.CALLAZA_p_ErrorDescription, 1);
					else
					{
						CALLAZA_p_Items["CALLAZA_EONAS@"].CALLAZA_p_ValueConverted = callaza_l_sEONAS;
						callaza_i_bNASOk = true;
					}
				}
				else
				{
					// If the key cannot be established, nothing is written and callaza_i_bNASOk
					// stays false, so the OK press is cancelled.
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecord.CALLAZA_p_ErrorDescription, 1);

				}

			}
			catch (Exception exc)
			{
				throw exc;
			}
		}

		/// <summary>
		/// Updates the user's existing record under the key held in EONAS@, which either the pane 2
		/// load or an earlier insert supplied. The data supply is refreshed whether the update
		/// failed or not, and callaza_i_bNASOk turns true only on success.
		/// </summary>
		private void CALLAZA_m_UpdateNAS()
		{
			string callaza_l_sEONAS = "";

			try
			{
				// Cleared so that no leftover folder value from the copy to all users is written
				// into this record.
				CALLAZA_p_AdditiveValues.Clear();

				callaza_l_sEONAS = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EONAS@").ToString();
				CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_l_sEONAS;

				CALLAZA_RecordResult callaza_l_clsRecord = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, CALLAZA_p_Items.CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
				CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
				if (callaza_l_clsRecord.CALLAZA_p_IsError)
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecord.CALLAZA_p_ErrorDescription, 1);
				else
					callaza_i_bNASOk = true;
			}

			catch (Exception exc)
			{
				throw exc;
			}
		}

		/// <summary>
		/// Pane 1 save. The mandatory check runs first, and if it fails, its message is shown and
		/// the out flag stays false, which cancels the OK press.
		/// </summary>
		private void CALLAZA_m_AktualizujNastavenie(out bool callaza_a_bOK)
		{
			callaza_a_bOK = false;

			string callaza_l_sErrMsg = "";
			if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(ref callaza_l_sErrMsg))
			{
				// No additive values are passed, so only the edited items reach the settings
				// record.
				CALLAZA_RecordResult callaza_l_clsRecord = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, CALLAZA_p_ItemsChanged, null);
				if (callaza_l_clsRecord.CALLAZA_p_IsError)
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecord.CALLAZA_p_ErrorDescription, 1);
				else
				{
					callaza_a_bOK = true;
					// Changing the output folder also triggers the add-on's user report handling,
					// but only after a successful write.
					if (CALLAZA_p_Items["CALLAZA_EOUT"].CALLAZA_p_ValueChanged)
						CALLAZA_p_AddOn.CALLAZA_m_HandleUserReports();
				}

				// The data is reloaded and the add-on settings are read again after both success
				// and failure of the update. This keeps the form and the add-on in step with what
				// is stored.
				CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
				CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
				CALLAZA_p_Bussiness.CALLAZA_m_GetAddOnSettings();
			}
			else
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg, 1);
		}

		/// <summary>
		/// Pane 2 save. It validates, clears EOZ when EZ is empty, and asks query 3 whether this
		/// user already has a record. A result of 1 updates that record, and any other number
		/// inserts a new one.
		/// </summary>
		private void CALLAZA_m_DataManipulate()
		{
			callaza_i_bNASOk = false;
			try
			{
				if (CALLAZA_m_TestNAS())
				{
					// When EZ is empty, its code EOZ is blanked too, so the two are stored
					// together.
					if (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EZ").ToString() == "")
					{
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOZ", "");
                    }

					string callaza_l_sSQL = callaza_i_sSelectExistsNASUser.Replace("callaza_parameter", CALLAZA_GlobalVars.callaza_glo_sPouzivatel.Replace("'", "''"));
					if (int.Parse(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQL)) == 1)
						CALLAZA_m_UpdateNAS();
					else
						CALLAZA_m_InsertNAS();
				}
			}
			catch (Exception exc)
			{
				throw exc;
			}

		}

		/// <summary>
		/// The folder dialog runs on a new single-threaded apartment thread, as Windows shell
		/// dialogs need. This method returns before the user picks anything.
		/// </summary>
		private void CALLAZA_m_GetFolderToXML()
		{
			try
			{
				Thread callaza_l_th = new Thread(new ThreadStart(CALLAZA_m_ThreadGetFolderToXML));
				callaza_l_th.SetApartmentState(ApartmentState.STA);
				callaza_l_th.Start();
			}
			catch (Exception exc)
			{
				throw exc;
			}
		}

		/// <summary>
		/// Runs on the worker thread. The flag set here keeps the form open until the dialog
		/// returns.
		/// </summary>
		private void CALLAZA_m_ThreadGetFolderToXML()
		{
			try
			{
				callaza_i_bThread = true;

				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ThreadGetFolderToXML_01");
				string callaza_l_sDir = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_FolderBrowserDialog(System.Environment.SpecialFolder.Desktop, callaza_i_sErrMsg);
				// An empty result means the dialog was cancelled, and the form is left unchanged.
				if (callaza_l_sDir != "")
				{
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDIR", callaza_l_sDir);
					CALLAZA_p_Items["CALLAZA_EDIR"].CALLAZA_p_ValueChanged = true;
					CALLAZA_p_Bussiness.CALLAZA_m_EnableItem(CALLAZA_p_SboForm, "CALLAZA_BDIRZ", false);

					// Update mode makes the new folder saveable with OK. BDIRZ accepts presses
					// only in OK mode, so the folder must be saved before it can be copied to
					// other users.
					CALLAZA_m_ModeUpdate();
				}
			}
			catch (Exception exc)
			{
				// Errors are shown in a message rather than thrown, because nothing on this worker
				// thread would catch them.
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadGetFolderToXML :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
			}
			finally
			{
				// Cleared on success, on cancel and on error alike, so closing is allowed again.
				callaza_i_bThread = false;
			}
		}

		/// <summary>
		/// Writes this user's folder into the CALLAZA_DIR column of every other user's record, one
		/// update per key returned by query 4. Only that additive value is written, because the
		/// changed-items argument is null. A failing row shows its error and the loop goes on, and
		/// the success message appears only if every row succeeded. If no other users exist,
		/// nothing is shown.
		/// </summary>
		private void CALLAZA_m_SetFolderToXMLForAll()
		{
			// The folder copied to other users is the value currently in EDIR, and the OK mode
			// check ensures it has been saved.
			string callaza_l_sDir = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDIR").ToString();
			// Query 4 receives this user's name with quotes doubled. Each row's first column is
			// used as a record key.
			string callaza_l_sSQL = callaza_i_sSelectOtherNASUser.Replace("callaza_parameter", CALLAZA_GlobalVars.callaza_glo_sPouzivatel.Replace("'", "''"));

			try
			{
				System.Data.DataTable callaza_l_dtTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSQL);
				if (callaza_l_dtTable.Rows.Count > 0)
				{
					CALLAZA_p_AdditiveValues.Clear();
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_DIR", "CALLAZA_IONAS", "U_CALLAZA_DIR", callaza_l_sDir);

					bool callaza_l_bOk = true;
					string callaza_l_sEOVZ ;
					// The loop reuses the shared primary key item, so this user's own key is kept
					// here and restored after the loop.
					string callaza_l_sEONAS = CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value;
					for (int i = 0; i < callaza_l_dtTable.Rows.Count; i++)
					{
						callaza_l_sEOVZ = callaza_l_dtTable.Rows[i][0].ToString();
						CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_l_sEOVZ;
						// Passing null for the changed items means only the CALLAZA_DIR additive
						// value is written. Example: keys A and B both get the folder, and if B
						// fails, B's error is shown and the success message is skipped.
						CALLAZA_RecordResult callaza_l_clsRecord = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, null, CALLAZA_p_AdditiveValues);
						if (callaza_l_clsRecord.CALLAZA_p_IsError)
						{ 
							callaza_l_bOk = false;
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecord.CALLAZA_p_ErrorCode + callaza_l_clsRecord.CALLAZA_p_ErrorMsg, 1);
						}
					}
					// Restoring the key makes later saves on this form target the user's own
					// record again.
					CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_l_sEONAS;

					if (callaza_l_bOk)
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SetFolderToXMLForAll_01");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
					}
				}
			}
			catch (Exception exc)
			{
				throw exc;
			}

		}

		/// <summary>
		/// Pane 1 output folder picker. It uses the same STA thread pattern as
		/// CALLAZA_m_GetFolderToXML and returns before the dialog closes.
		/// </summary>
		private void CALLAZA_m_SetFolder()
		{
			try
			{
				Thread callaza_l_th = new Thread(new ThreadStart(CALLAZA_m_ThreadSetFolder));
				callaza_l_th.SetApartmentState(ApartmentState.STA);
				callaza_l_th.Start();
			}
			catch (Exception exc)
			{
				throw exc;
			}
		}

		private void CALLAZA_m_ThreadSetFolder()
		{
			try
			{
				// The form cannot close while this flag is set. The finally block below clears it.
				callaza_i_bThread = true;

				// The caption of the LOUT label serves as the dialog's prompt text.
				string callaza_l_sDir = CALLAZA_p_AddOn.CALLAZA_m_FolderBrowserDialog(System.Environment.SpecialFolder.Desktop, CALLAZA_p_Items["CALLAZA_LOUT"].CALLAZA_p_SboStaticText.Caption);
				// An empty result means the dialog was cancelled, and the form is left unchanged.
				// A chosen folder is marked changed and update mode is switched on for OK.
				if (callaza_l_sDir != "")
				{
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOUT", callaza_l_sDir);
					CALLAZA_p_Items["CALLAZA_EOUT"].CALLAZA_p_ValueChanged = true;
					CALLAZA_m_ModeUpdate();
				}
			}
			catch (Exception exc)
			{
				// Errors are shown in a message because nothing on this thread would catch a
				// thrown exception.
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFolder :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
			}
			finally
			{
				callaza_i_bThread = false;
			}
		}

		/// <summary>
		/// Fills the given combo from query 5 after putting the length, as text, into its
		/// placeholder. Example: a length of 10 becomes "10" in the SQL.
		/// </summary>
		private bool m_IsValidDocField(SAPbouiCOM.ComboBox a_sboComboBox, int a_iLen)
		{
			bool callaza_l_bOk = false;

			try
			{
				string lc_tstr = _sSelectDocFieldNameC.Replace("callaza_parameter", a_iLen.ToString());
				CALLAZA_m_SetItemValidValuesDB(a_sboComboBox, lc_tstr, true);
			}
			catch (Exception exc )
			{
				throw exc;
			}

			return callaza_l_bOk;
		}


		#endregion
	}
}
