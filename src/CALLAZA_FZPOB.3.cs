/*
 * Lets the user tick codes in a matrix and hands the ticked set back to the form that opened it.
 * The parent, a CALLAZA_FDHLCZ or CALLAZA_FDHLU, supplies a Hashtable whose "SELECT" entry is the
 * query that fills the matrix and whose "DATA" entry holds the codes to pre-tick. Loading fills
 * the matrix and ticks the matching rows. Button CALLAZA_B1 rewrites "DATA" from the ticked rows,
 * sets the parent's CALLAZA_p_ActiveFZPOB to true and closes. CALLAZA_B2 sets that flag to false
 * and closes without touching the codes.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FZPOB : CALLAZA_Form
    {
        #region Constructor

        public CALLAZA_FZPOB(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) 
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = String.Empty;
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            if (callaza_a_ParentObject != null)
            {
                // The switch is on the parent's runtime full type name. Only the two listed forms
                // are recognised; for any other parent, both parent references stay null and this
                // constructor does not assign _htParent_FZPOB.
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLCZ":
                        _clsFDHLCZ = (CALLAZA_FDHLCZ)CALLAZA_p_ParentObject;
                        // Only the reference to the parent's parameter table is kept, so later
                        // reads of "SELECT" and "DATA" see whatever the parent put there.
                        _htParent_FZPOB = _clsFDHLCZ.CALLAZA_p_FParamsFZPOB;
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLU":
                        _clsFDHLU = (CALLAZA_FDHLU)CALLAZA_p_ParentObject;
                        _htParent_FZPOB = _clsFDHLU.CALLAZA_p_FParamsFZPOB;
                        break;
                }
            }
        }

        #endregion Constructor

        #region Properties

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        #endregion Properties

        #region Methods - Load Form

        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        #endregion

        #region Methods - Region Events

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(
            ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_B1":
                        // The ticked codes are read before Close, while the matrix cells can still
                        // be read. An exception here skips setting the flag and closing, because
                        // the empty catch below swallows it.
                        m_GetMatrix();
                        if (_clsFDHLCZ != null) { _clsFDHLCZ.CALLAZA_p_ActiveFZPOB = true; }
                        else if (_clsFDHLU != null) { _clsFDHLU.CALLAZA_p_ActiveFZPOB = true; }
                        base.CALLAZA_p_SboForm.Close();
                        break;
                    // Cancel leaves "DATA" exactly as the parent passed it. The parent can tell
                    // the two exits apart only by CALLAZA_p_ActiveFZPOB.
                    case "CALLAZA_B2":
                        if (_clsFDHLCZ != null) { _clsFDHLCZ.CALLAZA_p_ActiveFZPOB = false; }
                        else if (_clsFDHLU != null) { _clsFDHLU.CALLAZA_p_ActiveFZPOB = false; }
                        base.CALLAZA_p_SboForm.Close();
                        break;
                }
            }
            catch {}

            // The base handler runs after both buttons and after any swallowed exception.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region Methods - Load Form

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar switches are off, so this picker shows none of the base form's
                // toolbar actions.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                string select = _htParent_FZPOB["SELECT"].ToString();
                // _htData is the same Hashtable object the parent holds under "DATA", because a
                // cast of a reference type makes no copy. Clearing and adding entries in
                // m_GetMatrix therefore changes the parent's data directly.
                _htData = (Hashtable)_htParent_FZPOB["DATA"];

                _sboMatrix = (SAPbouiCOM.Matrix)base.CALLAZA_p_SboForm.Items.Item("CALLAZA_M").Specific;
                // The matrix has to be filled from the query before m_SetMatrix runs, because
                // m_SetMatrix only visits rows that already exist.
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(base.CALLAZA_p_SboForm, "CALLAZA_M", select);
                m_SetMatrix();
                // Column widths are fitted after the rows and tick marks are in place.
                _sboMatrix.AutoResizeColumns();

                if (!base.CALLAZA_p_SboForm.Selected) base.CALLAZA_p_SboForm.Select();

                CALLAZA_m_ModeOk();
            }
            catch (Exception e)
            {
                // Load errors, including a missing "SELECT" or "DATA" entry, are shown in a
                // message box instead of being passed on to the caller.
                base.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
        }


        /// <summary>
        /// Ticks the Col7 checkbox of every row whose Col1 code is a key in _htData. Rows are
        /// numbered from 1 to RowCount. Boxes are only ever set, never cleared. Example: keys
        /// {"A","C"} and rows A, B, C tick rows 1 and 3 and leave row 2 as filled.
        /// </summary>
        private void m_SetMatrix()
        {
            try
            {
                // With no stored codes, the row loop is skipped entirely.
                if (_htData.Count > 0)
                {
                    string kod = "";
                    for (int i = 1; i <= _sboMatrix.RowCount; i++)
                    {
                        _sboEditKod = (SAPbouiCOM.EditText)_sboMatrix.Columns.Item("Col1").Cells.Item(i).Specific;
                        kod = _sboEditKod.Value;
                        if (_htData.ContainsKey(kod))
                        {
                            _sboCheckBox = (SAPbouiCOM.CheckBox)_sboMatrix.Columns.Item("Col7").Cells.Item(i).Specific;
                            _sboCheckBox.Checked = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Rebuilds _htData from the matrix, using each ticked row's Col1 code as the key and an
        /// empty string as the value; only the keys carry meaning.
        /// </summary>
        private void m_GetMatrix()
        {
            try
            {
                // Clearing first drops codes whose rows were unticked, so afterwards the table
                // holds exactly the ticked set.
                _htData.Clear();
                string kod = "";
                for (int i = 1; i <= _sboMatrix.RowCount; i++)
                {
                    _sboCheckBox = (SAPbouiCOM.CheckBox)_sboMatrix.Columns.Item("Col7").Cells.Item(i).Specific;
                    if (_sboCheckBox.Checked)
                    {
                        _sboEditKod = (SAPbouiCOM.EditText)_sboMatrix.Columns.Item("Col1").Cells.Item(i).Specific;
                        kod = _sboEditKod.Value;
                        // Hashtable.Add throws on a duplicate key. If two ticked rows share a
                        // code, the copy stops there and the press handler neither sets the flag
                        // nor closes the form.
                        _htData.Add(kod, "");
                    }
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
