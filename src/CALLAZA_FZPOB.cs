/*
 * Shows a checkbox list whose rows come from a query supplied by the parent form, ticks the rows
 * whose code is already in a selection set, and writes the ticked codes back when the user
 * confirms. The constructor takes a parameter hashtable from one of three parent form types. On
 * load, its "SELECT" entry fills matrix CALLAZA_M, and its "DATA" hashtable decides which Col7
 * boxes start ticked, matched by the Col1 code. Button CALLAZA_B1 rebuilds that same DATA
 * hashtable in place from the ticked rows, sets the parent's CALLAZA_p_ActiveFZPOB to true and
 * closes the form. Button CALLAZA_B2 sets the flag to false and closes without touching the data.
 */
using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base.Sbo;
using CALLAZA.Base.DataProvider;
using CALLAZA.Base.Application;

namespace CALLAZA.INTRASTAT
{
    public class CALLAZA_FZPOB : CALLAZA.Base.Form.CALLAZA_Form
    {
        private CALLAZA_AddOn callaza_i_clsAddOn;

        private SAPbouiCOM.Matrix _sboMatrix;
        private SAPbouiCOM.CheckBox _sboCheckBox;
        private SAPbouiCOM.EditText _sboEditKod;

        /// <summary>
        /// Parameter table taken from the parent; only the keys "SELECT" (query text) and "DATA"
        /// (selection set) are read. It stays null when the parent is not one of the three handled
        /// types.
        /// </summary>
        private Hashtable _htParent_FZPOB;
        /// <summary>
        /// The hashtable stored under "DATA", kept as a reference rather than copied. Its keys are
        /// Col1 codes and its values are never read. Because it is cleared and refilled in place,
        /// anyone holding the same hashtable sees the new selection.
        /// </summary>
        private Hashtable _htData;

        /// <summary>
        /// At most one of these three is set, matching the parent type. The button handlers test
        /// them in this order to decide which parent gets the flag.
        /// </summary>
        private CALLAZA_FDHLCZ _clsFDHLCZ;
        private CALLAZA_FDHLU _clsFDHLU;
        private CALLAZA_FDHLZ _clsFDHLZ;

        private string callaza_i_sErrMsg = string.Empty;

        public CALLAZA_FZPOB(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
        : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Only the three known parent types supply parameters; any other parent leaves
            // _htParent_FZPOB null, and the load step then fails and shows its message box.
            if (callaza_a_ParentObject != null)
            {
                // The match is on the exact full type name, so a subclass of one of these forms
                // has a different name and is not handled.
                string sPObject = this.CALLAZA_p_ParentObject.GetType().FullName;
                switch (sPObject)
                {
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLCZ":
                        this._clsFDHLCZ = (CALLAZA_FDHLCZ)this.CALLAZA_p_ParentObject;
                        this._htParent_FZPOB = this._clsFDHLCZ.CALLAZA_p_FParamsFZPOB;
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLU":
                        this._clsFDHLU = (CALLAZA_FDHLU)this.CALLAZA_p_ParentObject;
                        this._htParent_FZPOB = this._clsFDHLU.CALLAZA_p_FParamsFZPOB;
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLZ":
                        this._clsFDHLZ = (CALLAZA_FDHLZ)this.CALLAZA_p_ParentObject;
                        this._htParent_FZPOB = this._clsFDHLZ.CALLAZA_p_FParamsFZPOB;
                        break;
                }
            }
        }

        #region Properties
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }
        #endregion

        #region Event Handler
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            //=======================================================
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Handles the two buttons before the press is processed. Any exception from either branch
        /// is caught and dropped, and the base handler still runs afterward.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_B1":
                        // Runs before Close because it reads the matrix cells. If it throws, the
                        // flag is not set and the form stays open.
                        this.m_GetMatrix();
                        if (this._clsFDHLCZ != null)
                        {
                            this._clsFDHLCZ.CALLAZA_p_ActiveFZPOB = true;
                        }
                        else if (this._clsFDHLU != null)
                        {
                            this._clsFDHLU.CALLAZA_p_ActiveFZPOB = true;
                        }
                        else if (this._clsFDHLZ != null)
                        {
                            this._clsFDHLZ.CALLAZA_p_ActiveFZPOB = true;
                        }
                        this.CALLAZA_p_SboForm.Close();
                        break;
                    // Cancel path: the DATA hashtable keeps whatever it held before this form
                    // opened.
                    case "CALLAZA_B2":
                        if (this._clsFDHLCZ != null)
                        {
                            this._clsFDHLCZ.CALLAZA_p_ActiveFZPOB = false;
                        }
                        else if (this._clsFDHLU != null)
                        {
                            this._clsFDHLU.CALLAZA_p_ActiveFZPOB = false;
                        }
                        else if (this._clsFDHLZ != null)
                        {
                            this._clsFDHLZ.CALLAZA_p_ActiveFZPOB = false;
                        }
                        this.CALLAZA_p_SboForm.Close();
                        break;
                }
            }
            catch (Exception) { }
            //=======================================================
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Methods
        /// <summary>
        /// If the parent supplied no parameters, the indexer on the null table throws, and the
        /// catch below turns it into a message box. The toolbar set-up before it has already run.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                //Nastavenie Toolbar
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                string sSelect = this._htParent_FZPOB["SELECT"].ToString();
                this._htData = (Hashtable)_htParent_FZPOB["DATA"];
                this._sboMatrix = (SAPbouiCOM.Matrix)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_M").Specific;

                // The matrix must be filled before m_SetMatrix, which walks the rows that this
                // call creates.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(this.CALLAZA_p_SboForm, "CALLAZA_M", sSelect);
                m_SetMatrix();

                this._sboMatrix.AutoResizeColumns();
                if (!this.CALLAZA_p_SboForm.Selected)
                {
                    this.CALLAZA_p_SboForm.Select();
                }

                // The form is put into OK mode only after the boxes are ticked, so the initial
                // ticks are not treated as user edits.
                this.CALLAZA_m_ModeOk();
            }
            catch (Exception Exc)
            {
                this.CALLAZA_p_SboApplication.MessageBox(Exc.Message);
            }
        }

        /// <summary>
        /// Ticks Col7 in every row whose Col1 code is a key of DATA. For example, if DATA holds
        /// "A1" and row 3 shows "A1" in Col1, row 3 gets ticked. Rows are numbered from 1. Other
        /// rows are left as loaded and are never unticked. An empty DATA skips the loop entirely.
        /// </summary>
        private void m_SetMatrix()
        {
            string sKod = "";
            try
            {
                if (this._htData.Count > 0)
                {
                    for (int i = 1; i <= this._sboMatrix.RowCount; i++)
                    {
                        this._sboEditKod = (SAPbouiCOM.EditText)this._sboMatrix.Columns.Item("Col1").Cells.Item(i).Specific;
                        sKod = this._sboEditKod.Value;

                        if (this._htData.ContainsKey(sKod))
                        {
                            this._sboCheckBox = (SAPbouiCOM.CheckBox)this._sboMatrix.Columns.Item("Col7").Cells.Item(i).Specific;
                            this._sboCheckBox.Checked = true;
                        }
                    }
                }
            }
            catch (Exception Exc)
            {
                throw Exc;
            }
        }

        /// <summary>
        /// Clears DATA and adds one key per ticked row. Hashtable.Add throws on a duplicate key, so
        /// two ticked rows with the same Col1 code end the loop early. The press handler then drops
        /// that exception, leaving DATA with only the codes added so far.
        /// </summary>
        private void m_GetMatrix()
        {
            string sKod = "";
            try
            {
                this._htData.Clear();
                for (int i = 1; i <= this._sboMatrix.RowCount; i++)
                {
                    this._sboCheckBox = (SAPbouiCOM.CheckBox)this._sboMatrix.Columns.Item("Col7").Cells.Item(i).Specific;
                    if (this._sboCheckBox.Checked)
                    {
                        this._sboEditKod = (SAPbouiCOM.EditText)this._sboMatrix.Columns.Item("Col1").Cells.Item(i).Specific;
                        sKod = this._sboEditKod.Value;
                        this._htData.Add(sKod, "");
                    }
                }
            }
            catch (Exception Exc)
            {
                throw Exc;
            }
        }
        #endregion
    }
}
